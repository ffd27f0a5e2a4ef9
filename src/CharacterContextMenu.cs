/*
 * Gives each spawned character a right-click menu for changing its skin or deleting it. Awake
 * records the active child tagged Player as activeSkin and fills the dropdown from the
 * Player-tagged children. Update hides the panel on a left click outside UI, and opens it on a
 * right click that hits one of this character's colliders. Picking a skin moves pose, velocity and
 * state from the old skin onto the new one. Skin changes and deletions both end in a save, which
 * reads activeSkin back by name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class CharacterContextMenu : MonoBehaviour
{
    public string[] skinNames = { "기본 스킨", "전사 스킨", "마법사 스킨" };

    public GameObject contextMenuPanel; // 우클릭 시 나타날 UI 패널
    public TMP_Dropdown skinDropdown; // 스킨 선택 드롭다운
    public Button deleteButton; // 삭제 버튼
    public GameObject activeSkin;

    void Awake()
    {
        // 초기화
        if (contextMenuPanel == null)
        {
            Debug.LogError("Context menu panel is not assigned!");
        }
        // Takes the first active Player-tagged child as the current skin. If none is active,
        // activeSkin stays as set in the inspector.
        foreach (Transform skin in transform)
        {
            GameObject skinObj = skin.gameObject;
            if (skinObj.CompareTag("Player") && skinObj.activeSelf)
            {
                activeSkin = skinObj;
                break;
            }
        }
        UpdateSkinDropdown();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks that land on UI, including the dropdown itself, leave the panel open.
            if (contextMenuPanel.activeSelf == true && EventSystem.current.IsPointerOverGameObject() == false) {
                contextMenuPanel.SetActive(false);
            }
        }
        if (Input.GetMouseButtonDown(1)) // 0: 좌클릭, 1: 우클릭, 2: 가운데 클릭
        {
            // Each right click resets the caption and hides the panel first, so the menu reopens
            // only if this character is hit.
            skinDropdown.captionText.text = gameObject.name + "의 옷장";
            contextMenuPanel.SetActive(false);
            // 현재 마우스 위치에서 Raycast 수행
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero direction makes the cast a point test at the cursor, returning every collider
            // under it.
            RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, Vector2.zero);

            foreach (RaycastHit2D hit in hits)
            {
                // Only colliders on direct children of this object count. Those are the skin
                // objects, so a click on another character does nothing here.
                if (hit.collider != null && hit.collider.transform.parent == transform)
                {
                    ShowContextMenu();
                }
            }
        }
    }

    void ShowContextMenu()
    {
        // 컨텍스트 메뉴 UI 표시
        contextMenuPanel.SetActive(true);
        Vector2 mousePos = Input.mousePosition;

        // UI 크기 가져오기
        RectTransform panelRect = contextMenuPanel.GetComponent<RectTransform>();

        // Panel이 화면을 벗어나지 않도록 조정
        if (mousePos.y - panelRect.sizeDelta.y < 0){
            // Keeps the panel on screen near the bottom edge. Example: with the mouse at y=50 and
            // a panel height of 200, 50-200 is below 0, so the panel is placed at y=250.
            mousePos.y += panelRect.sizeDelta.y;
        }
        contextMenuPanel.transform.position = mousePos;

        // 삭제 버튼 클릭 리스너 등록
        deleteButton.onClick.RemoveAllListeners();
        // Clearing first stops repeated openings from stacking several DeleteCharacter calls on
        // one press.
        deleteButton.onClick.AddListener(DeleteCharacter);
    }

    void UpdateSkinDropdown()
    {
        skinDropdown.ClearOptions();

        foreach (Transform skin in transform){
            GameObject skinObj = skin.gameObject;
            if (skinObj.CompareTag("Player")){
                // Option text is the child's name, so the skin names must match these options
                // exactly for OnSkinSelected and the load step to find them.
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(skinObj.name);
                skinDropdown.options.Add(option);
            }
        }

        skinDropdown.onValueChanged.RemoveAllListeners();
        // The index argument is ignored; OnSkinSelected reads dropdown.value and matches the
        // option text against child names.
        skinDropdown.onValueChanged.AddListener(index => OnSkinSelected(skinDropdown));
    }
    public void OnSkinSelected(TMP_Dropdown dropdown)
    {
        // The rigidbody, transform and state are taken before the loop deactivates every skin, so
        // the new skin can pick up where the old one left off.
        Rigidbody2D rb = activeSkin.GetComponent<Rigidbody2D>();
        Transform oldSkin = activeSkin.transform;
        CharacterManager.CharacterState state = activeSkin.GetComponent<CharacterManager>().currentState;
        foreach (Transform skin in transform)
        {
            GameObject skinObj = skin.gameObject;
            if (skinObj.CompareTag("Player"))
            {
                skinObj.SetActive(false);
                // If no child's name matches, every Player-tagged skin stays inactive and
                // activeSkin keeps the old object.
                if (skinObj.name == dropdown.options[dropdown.value].text)
                {
                    activeSkin = skinObj;
                    activeSkin.SetActive(true);
                    // The new skin is scaled from the saved CharacterSize setting, falling back to
                    // 0.4.
                    activeSkin.transform.localScale = new Vector3(1, 1, 1) * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
                    activeSkin.transform.position = oldSkin.position;
                    activeSkin.transform.rotation = oldSkin.rotation;
                    activeSkin.GetComponent<Rigidbody2D>().velocity = rb.velocity;
                    activeSkin.GetComponent<CharacterManager>().ChangeState(state,true,false);
                }
            }
        }
        SaveLoadManager.instance.SaveGame();
    }
    /// <summary>
    /// Same as the dropdown overload, except that the skin is chosen by a name passed in.
    /// </summary>
    public void OnSkinSelected(string skinName)
    {
        Rigidbody2D rb = activeSkin.GetComponent<Rigidbody2D>();
        Transform oldSkin = activeSkin.transform;
        CharacterManager.CharacterState state = activeSkin.GetComponent<CharacterManager>().currentState;
        foreach (Transform skin in transform)
        {
            GameObject skinObj = skin.gameObject;
            if (skinObj.CompareTag("Player"))
            {
                skinObj.SetActive(false);
                if (skinObj.name == skinName)
                {
                    activeSkin = skinObj;
                    activeSkin.SetActive(true);
                    activeSkin.transform.localScale = new Vector3(1, 1, 1) * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
                    activeSkin.transform.position = oldSkin.position;
                    activeSkin.transform.rotation = oldSkin.rotation;
                    activeSkin.GetComponent<Rigidbody2D>().velocity = rb.velocity;
                    activeSkin.GetComponent<CharacterManager>().ChangeState(state,true,false);
                }
            }
        }
        SaveLoadManager.instance.SaveGame();
    }

    void DeleteCharacter()
    {
        // Destroy only takes effect at the end of the frame. Detaching first removes the character
        // from its parent at once, so the reorder and save below no longer count it.
        gameObject.transform.SetParent(null);
        Debug.Log(gameObject.name + " 캐릭터를 삭제합니다.");
        Destroy(gameObject); // 캐릭터 삭제
        contextMenuPanel.SetActive(false); // UI 숨기기
        CharacterRosterManager.instance.ReorderCharacter();
        SaveLoadManager.instance.SaveGame();
    }
}
