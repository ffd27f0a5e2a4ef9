using UnityEngine;

/// <summary>
/// Adds up how far the mouse has moved in screen pixels while it is over this object's 2D collider.
/// </summary>
public class TickleMouseTracker : MonoBehaviour
{
    private Collider2D myCollider;
    private bool isMouseInThisCollider;
    private Vector3 lastMousePosition;
    public float totalDistance;

    void Start()
    {
        // 2D Collider2D 컴포넌트 가져오기
        myCollider = GetComponent<Collider2D>();

        // With no collider the component disables itself, so Update never runs.
        if (myCollider == null)
        {
            enabled = false; // 스크립트 비활성화
            return;
        }
    }

    void Update()
    {
        // 마우스 위치를 2D 월드 좌표로 변환
        Vector2 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // 2D 물리 시스템에서 마우스가 이 Collider 안에 있는지 검사 (OverlapPoint 사용)
        if (myCollider.OverlapPoint(mouseWorldPosition))
        {
            // When the mouse enters, the start point is reset so the jump from outside the
            // collider isn't counted.
            if (!isMouseInThisCollider)
            {
                isMouseInThisCollider = true;
                lastMousePosition = Input.mousePosition;
            }

            // 마우스 이동 거리 계산 (2D Distance 사용)
            Vector3 currentMousePosition = Input.mousePosition;
            // Screen-space distance, so the total depends on resolution and not on world units.
            float distance = Vector2.Distance(lastMousePosition, currentMousePosition);

            // 누적 거리 업데이트
            totalDistance += distance;

            // 마지막 마우스 위치 갱신
            lastMousePosition = currentMousePosition;
        }
        else
        {
            if (isMouseInThisCollider)
            {
                isMouseInThisCollider = false;
            }
        }
    }

    public float GetTotalDistance()
    {
        return totalDistance;
    }
}
