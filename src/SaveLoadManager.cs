/*
 * Saves the roster to a JSON file in persistentDataPath and rebuilds it on start. Each child of
 * characterRoaster becomes one entry of its object name and active skin name. Loading spawns each
 * saved character through CharacterRosterManager, then sets its dropdown to the saved skin.
 */
using UnityEngine;
using System.IO;

public class SaveLoadManager : MonoBehaviour
{
    public Transform characterRoaster;
    private string saveFileName = "character_data.json";
    private string savePath;

    public static SaveLoadManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // Only the surviving instance sets savePath.
            savePath = Path.Combine(Application.persistentDataPath, saveFileName);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        LoadGame();
    }

    public void SaveGame()
    {
        GameData data = new GameData();

        foreach (Transform child in characterRoaster)
        {
            GameObject character = child.gameObject;
            CharacterInstance charData = new CharacterInstance();
            charData.characterId = character.name;
            // Every child of characterRoaster must carry a CharacterContextMenu with an
            // activeSkin, or this line throws.
            charData.skinId = character.GetComponent<CharacterContextMenu>().activeSkin.name;
            data.allCharacters.Add(charData);
        }

        string json = JsonUtility.ToJson(data);
        File.WriteAllText(savePath, json);
        Debug.Log("게임 데이터가 저장되었습니다: " + savePath + "이름" + json);
    }

    public GameData LoadGame()
    {
        if (File.Exists(savePath))
        {
            string json = File.ReadAllText(savePath);
            // The file is fully read before the loop, so the saves set off by each AddNewCharacter
            // call do not change the data being loaded.
            GameData data = JsonUtility.FromJson<GameData>(json);

            foreach (CharacterInstance character in data.allCharacters)
            {
                Debug.Log("Character ID: " + character.characterId + ", Skin ID: " + character.skinId);
                GameObject newCharacter = CharacterRosterManager.instance.AddNewCharacter(character.characterId, false);
                if (newCharacter != null)
                {
                    // Setting value fires onValueChanged when the index changes, which runs
                    // OnSkinSelected to switch the skin. FindIndex gives -1 when no option has the
                    // saved name.
                    newCharacter.GetComponent<CharacterContextMenu>().skinDropdown.value = newCharacter.GetComponent<CharacterContextMenu>().skinDropdown.options.FindIndex(option => option.text == character.skinId);
                }

            }

            Debug.Log("게임 데이터가 로드되었습니다.");
            return data;
        }
        else
        {
            Debug.LogWarning("저장 파일이 존재하지 않습니다. 새로운 데이터를 생성합니다.");
            // When there is no file, nothing is spawned and an empty GameData is returned.
            return new GameData();
        }
    }
}
