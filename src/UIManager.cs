/*
 * Runs the settings and roster panels as a persistent singleton. Start rebuilds the monitor list
 * and applies the monitor, character size and volume saved in PlayerPrefs. It then sets the
 * matching controls to those values. Each change handler applies its setting and writes it back to
 * PlayerPrefs. F1 and F2 toggle the panels, and opening the roster gives each entry a random
 * animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public List<Transform> platformAnchors;

    [SerializeField] GameObject characterAnchor;
    [SerializeField] GameObject settingsPanel;
    [SerializeField] GameObject characterPanel;
    public MonitorManager monitorManager;
    [SerializeField] private Slider characterSizeSlider;
    [SerializeField] private TextMeshProUGUI characterSizeText;
    [SerializeField] private Slider volumeSlider;
    [SerializeField] private TextMeshProUGUI volumeText;
    [SerializeField] private TMP_Dropdown monitorDropdown;

    public static UIManager instance;

    void Awake()
    {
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

    void Start()
    {
        float characterSize = PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        float volume = PlayerPrefs.GetFloat("Volume1", 0.5f);

        // Monitor Dropdown 초기화
        monitorDropdown.ClearOptions();
        for (int i = 0; i < UnityEngine.Display.displays.Length; i++)
        {
            // Labels are 1-based while the stored index is 0-based: display 0 shows as "1번 모니터".
            monitorDropdown.options.Add(new TMP_Dropdown.OptionData((i + 1).ToString() + "번 모니터"));
        }
        // A saved index beyond the last display falls back to the first monitor.
        if (PlayerPrefs.GetInt("Monitor") > UnityEngine.Display.displays.Length - 1)
        {
            PlayerPrefs.SetInt("Monitor", 0);
        }
        // The monitor is switched before the dropdown value is set.
        OnMonitorChanged(PlayerPrefs.GetInt("Monitor"));
        monitorDropdown.value = PlayerPrefs.GetInt("Monitor");

        // Character Size Slider 초기화
        OnCharacterSizeChanged(characterSize);
        // Reads the value OnCharacterSizeChanged just stored, so the slider matches the size
        // applied.
        characterSizeSlider.value = PlayerPrefs.GetFloat("CharacterSize");
        characterSizeText.text = PlayerPrefs.GetFloat("CharacterSize").ToString("F2");

        // Volume Slider 초기화
        OnVolumeChanged(volume);
        volumeSlider.value = PlayerPrefs.GetFloat("Volume1");
        volumeText.text = PlayerPrefs.GetFloat("Volume1").ToString("F2");
    }


    public void OnCharacterSizeChanged(float size)
    {
        // Scales the Player-tagged children of each character under the anchor, covering inactive
        // skins as well, so a later skin switch keeps the size.
        foreach (Transform character in characterAnchor.transform)
        {
            foreach (Transform child in character)
            {
                GameObject skin = child.gameObject;
                if (skin.CompareTag("Player"))
                {
                    skin.transform.localScale = new Vector3(size, size, size);
                    if (skin.GetComponent<BoxCollider2D>())
                    {
                        // The box collider's edge radius is set to the same value as the scale.
                        skin.GetComponent<BoxCollider2D>().edgeRadius = size;
                    }
                }
            }

        }
        characterSizeText.text = size.ToString("F2");
        PlayerPrefs.SetFloat("CharacterSize", size);
    }

    public void OnVolumeChanged(float volume)
    {
        AudioListener.volume = volume;
        volumeText.text = volume.ToString("F2");
        PlayerPrefs.SetFloat("Volume1", volume);
    }

    public void OnMonitorChanged(int index)
    {
        PlayerPrefs.SetInt("Monitor", index);
        monitorManager.SetMonitor(index);
    }

    // Update is called once per frame
    void Update()
    {
        // 설정 UI 토글
        if (Input.GetKeyDown(KeyCode.F1))
        {
            settingsPanel.SetActive(!settingsPanel.activeSelf);
        }
        // 캐릭터 로스터 UI 토글
        if (Input.GetKeyDown(KeyCode.F2))
        {
            characterPanel.SetActive(!characterPanel.activeSelf);
            // Every item under the panel's first grandchild must have a SetRandomAnimation
            // component. The animations are rerolled on each F2 press, whether the panel opens or
            // closes.
            foreach (RectTransform item in characterPanel.transform.GetChild(0).GetChild(0))
            {
                item.GetComponent<SetRandomAnimation>().SetRandomAnimationUI();
            }
        }
    }

    public void CloseSettingsPanel()
    {
        settingsPanel.SetActive(false);
    }
    public void TogglePlatformVisibility(bool isVisible)
    {
        foreach (var platform in platformAnchors)
        {
            foreach (Transform renderer in platform)
            {
                // Each direct child of every platform anchor must have a MeshRenderer. Only
                // rendering is toggled; colliders are left as they are.
                renderer.GetComponent<MeshRenderer>().enabled = isVisible;
            }
        }
    }
}
