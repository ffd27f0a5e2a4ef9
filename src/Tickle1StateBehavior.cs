using UnityEngine;

/// <summary>
/// Tickle1 state: only caches the controller reference and does nothing per frame.
/// </summary>
public class Tickle1StateBehavior : StateMachineBehaviour
{
    CharacterController characterController;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cached on the first entry so later entries skip GetComponent.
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
