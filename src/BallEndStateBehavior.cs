/*
 * Animator state behaviour that holds the character's ball bone at its rest position every frame
 * of the state, and after the controller's voice clip plus 1 s jumps the Animator to its Falling
 * state.
 */
using UnityEngine;
using Spine.Unity;

public class BallEndStateBehavior : StateMachineBehaviour
{
    /// <summary>
    /// Found once on the first entry and kept across entries; the controller must sit on the
    /// Animator's own GameObject.
    /// </summary>
    private AnimatorCharacterController characterController;

    private float currentTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterController == null)
        {
            characterController = animator.GetComponent<AnimatorCharacterController>();
        }

        // Restarted on every entry, so each pass waits the full time again.
        currentTime = 0f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        currentTime += Time.deltaTime;
        characterController.skeletonAnimationStanding.skeleton.FindBone("Character_Ball_Move")
            .SetLocalPosition(characterController.initialBallLocalPosition);
        
        // After the current voice clip (none counts as 0 s) plus 1 s, jumps the animator to its
        // Falling state.
        if (currentTime > (characterController.audioSource.clip != null ? characterController.audioSource.clip.length : 0f) + 1f)
        {
            animator.Play("Falling");
        }
    }
}
