/*
 * Spawns characters from a list of prefabs looked up by name and keeps them under one anchor. A
 * spawn appears at the mouse's world position and can reset its active skin's position. It is then
 * named after its prefab, given a depth offset, resized to the saved character size and saved. A
 * single persistent instance is reached through the static instance field.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterRosterManager : MonoBehaviour
{
    public static CharacterRosterManager instance;
    public List<GameObject> characterPrefabs;
    public GameObject characterAnchor;

    List<GameObject> activeCharacters = new List<GameObject>();

    void Awake()
    {
        // The first instance survives scene loads; any later copy destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public GameObject AddNewCharacter(string characterName, bool pullBall = true)
    {
        // Finds the first prefab whose name matches. Duplicate prefab names resolve to whichever
        // comes first in the list.
        GameObject characterPrefab = characterPrefabs.Find(c => c.name == characterName);
        if (characterPrefab != null)
        {
            Vector2 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject newCharacter = Instantiate(characterPrefab, mouseWorldPosition, Quaternion.identity, characterAnchor.transform);
            foreach (Transform child in newCharacter.transform)
            {
                GameObject childObj = child.gameObject;
                // Only active Player-tagged children are reset, and only when pullBall is true.
                // Loading passes false.
                if (childObj.CompareTag("Player") && childObj.activeSelf && pullBall){
                    childObj.GetComponent<CharacterManager>().ResetCharacterPosition();
                }
            }
            // Naming the instance after its prefab drops Unity's "(Clone)" suffix, so the saved
            // characterId matches a prefab name when it is loaded again.
            newCharacter.name = characterPrefab.name;
            activeCharacters.Add(newCharacter);
            // 각 캐릭터의 Z값을 조정하여 z-sorting을 구현
            ReorderCharacter();
            // Resizes every character, not only the new one. The size setting is read here without
            // a default value.
            UIManager.instance.OnCharacterSizeChanged(PlayerPrefs.GetFloat("CharacterSize"));
            SaveLoadManager.instance.SaveGame();
            return newCharacter;
        }
        else
        {
            Debug.LogWarning("Character prefab with name " + characterName + " not found.");
            return null;
        }
    }

    public GameObject AddNewCharacter(GameObject characterObj, bool pullBall = true)
    {
        // Matches on the given object's name only; the object itself is not used as the template.
        GameObject characterPrefab = characterPrefabs.Find(c => c.name == characterObj.name);
        if (characterPrefab != null)
        {
            Vector2 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject newCharacter = Instantiate(characterPrefab, mouseWorldPosition, Quaternion.identity, characterAnchor.transform);
            foreach (Transform child in newCharacter.transform)
            {
                GameObject childObj = child.gameObject;
                if (childObj.CompareTag("Player") && childObj.activeSelf && pullBall){
                    childObj.GetComponent<CharacterManager>().ResetCharacterPosition();
                }
            }
            newCharacter.name = characterPrefab.name;
            activeCharacters.Add(newCharacter);
            // 각 캐릭터의 Z값을 조정하여 z-sorting을 구현
            ReorderCharacter();
            UIManager.instance.OnCharacterSizeChanged(PlayerPrefs.GetFloat("CharacterSize"));
            SaveLoadManager.instance.SaveGame();
            return newCharacter;
        }
        else
        {
            Debug.LogWarning("Character prefab with name " + characterObj.name + " not found.");
            return null;
        }
    }
    public void ReorderCharacter()
    {
        for (int i = 0; i < characterAnchor.transform.childCount; i++)
        {
            Transform child = characterAnchor.transform.GetChild(i);
            Vector3 localPos = child.localPosition;
            // Each later child is pushed a little further along negative z: children 0, 1 and 2
            // get z = 0, -0.1 and -0.2. This keeps their draw order stable.
            localPos.z = -i * 0.1f; // Z-sorting을 위해 Z값 조정
            child.localPosition = localPos;
        }
    }
}
