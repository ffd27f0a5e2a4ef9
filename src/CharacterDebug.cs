using UnityEngine;
using Spine.Unity;

public class CharacterDebug : MonoBehaviour {

    private SkeletonAnimation skeletonAnimationStanding;
    private Camera mainCamera;

    // Use this for initialization
    void Start () {
        // GetComponent returns null if this object has no SkeletonAnimation; nothing here checks
        // that.
        skeletonAnimationStanding = GetComponent<SkeletonAnimation> ();
        // Camera.main finds the enabled camera tagged MainCamera; null if none exists at Start.
        mainCamera = Camera.main;
    }
	
	// Update is called once per frame
	void Update () {
        
	}
}
