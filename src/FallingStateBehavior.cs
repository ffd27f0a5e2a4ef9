using UnityEngine;

/// <summary>
/// Falling state: only caches the controller reference and does nothing per frame.
/// </summary>
public class FallingStateBehavior : StateMachineBehaviour
{
    CharacterController characterController;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Filled only on the first entry and reused on later entries.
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
