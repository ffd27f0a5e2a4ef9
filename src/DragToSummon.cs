using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Roster button: a leftward horizontal drag summons the character, and other drags are passed on
/// to the parent ScrollRect.
/// </summary>
public class DragToSummon : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public string characterName; // 이 버튼이 해당하는 캐릭터의 이름
    public GameObject characterObj;
    private ScrollRect parentScrollRect; // 부모 UI 코드 참조
    private Vector2 dragStartPos;
    private bool isDragging;
    private bool isSummoned;
    /// <summary>
    /// Negative threshold: the drag has to go more than 100 px to the left.
    /// </summary>
    private const float MIN_DRAG_DISTANCE = -100f; // 캐릭터 소환을 안하고 넘길 때 수치

    void Awake()
    {
        // 부모 UI 찾기 (버튼 코드가 있는 UI 요소)
        parentScrollRect = GetComponentInParent<ScrollRect>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        dragStartPos = eventData.position;
        isDragging = true;
        isSummoned = false;

        // ScrollRect에게도 이벤트를 위임
        if (parentScrollRect != null)
        {
            parentScrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only one character is summoned per press, and the next pointer down re-arms it.
        if (!isDragging || isSummoned)
            return;

        Vector2 dragDelta = eventData.position - dragStartPos;

        // 드래그 방향 판단
        if (Mathf.Abs(dragDelta.x) > Mathf.Abs(dragDelta.y))
        {
            // 좌로 드래그 => 캐릭터 소환
            if (dragDelta.x < MIN_DRAG_DISTANCE)
            {
                isSummoned = true;
                isDragging = false;                
                // characterObj takes priority, and its name is used for the prefab lookup.
                if (characterObj != null)
                {
                    CharacterRosterManager.instance.AddNewCharacter(characterObj);
                }else
                {
                    CharacterRosterManager.instance.AddNewCharacter(characterName);
                }

            }
        }
        else
        {
            // 위로 또는 아래로 드래그 => 스크롤
            if (parentScrollRect != null)
            {
                parentScrollRect.OnDrag(eventData);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDragging = false;

        if (parentScrollRect != null)
        {
            parentScrollRect.OnEndDrag(eventData);
        }
    }
}
