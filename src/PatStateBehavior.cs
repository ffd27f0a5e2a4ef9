using UnityEngine;

/// <summary>
/// Pat state: only caches the controller reference and does nothing per frame.
/// </summary>
public class PatStateBehavior : StateMachineBehaviour
{
    CharacterController characterController;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Filled on the first entry only; later entries reuse the cached reference.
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
