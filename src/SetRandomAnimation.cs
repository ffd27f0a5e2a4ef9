using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Plays a random Spine animation on a roster item's preview.
/// </summary>
public class SetRandomAnimation : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic; // Spine SkeletonGraphic 컴포넌트
    private List<string> animationNames; // 애니메이션 이름 리스트

    void Awake()
    {
        // Expects the SkeletonGraphic three levels down through first children.
        skeletonGraphic = transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SkeletonGraphic>();
        animationNames = new List<string>();
        // SkeletonGraphic에 있는 애니메이션 이름 가져오기
        foreach (var animation in skeletonGraphic.Skeleton.Data.Animations)
        {
            animationNames.Add(animation.Name);
        }
    }

    void Start()
    {
    }

    public void SetRandomAnimationUI()
    {
        // 설정된 애니메이션 이름 중 하나를 랜덤으로 선택
        skeletonGraphic.AnimationState.SetAnimation(0, animationNames[Random.Range(0, animationNames.Count)], true);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
