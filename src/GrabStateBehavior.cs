using UnityEngine;

/// <summary>
/// Grab state: only caches the controller reference and does nothing per frame.
/// </summary>
public class GrabStateBehavior : StateMachineBehaviour
{
    CharacterController characterController;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The lookup runs only while the cache is null, so later entries skip it.
        if (characterController == null)
        {
            // cache reference
            characterController = animator.GetComponent<CharacterController>();
        }
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }
}
