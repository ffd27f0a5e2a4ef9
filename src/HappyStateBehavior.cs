using UnityEngine;

/// <summary>
/// Happy state: only caches the controller reference and does nothing per frame.
/// </summary>
public class HappyStateBehavior : StateMachineBehaviour
{
    CharacterController characterController;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Filled on the first entry and kept for the lifetime of this behaviour instance.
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
