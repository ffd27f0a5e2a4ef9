/*
 * While the animator is in this state, the character is held within ballStretchLimit of a
 * kinematic anchor that follows the mouse, and a Spine bone is moved to the mouse. Entering
 * creates the anchor and sets up a DistanceJoint2D to it. If the character stands on a platform,
 * entering also pins it there with a breakable FixedJoint2D. Exit destroys the joints, the anchor
 * object and any Rigidbody2D this class added to the platform.
 */
using UnityEngine;

public class BallStateBehavior : StateMachineBehaviour
{
    /// <summary>
    /// With maxDistanceOnly set, the joint only stops the distance growing past this value and lets
    /// it shrink freely.
    /// </summary>
    public float ballStretchLimit = 0.2f;
    Rigidbody2D mouseAnchorRb;
    DistanceJoint2D distanceJoint;
    FixedJoint2D fixedJoint;
    Rigidbody2D addedPlatformBody;

    /// <summary>
    /// Scaled by the character's localScale.z, so a z of 0.5 gives a break force and torque of
    /// 5000.
    /// </summary>
    [SerializeField]
    private float fixedJointBreakBaseForce = 10000f;
    
    AnimatorCharacterController characterController;

    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        if (characterController == null)
        {
            // cache reference
            characterController = animator.GetComponent<AnimatorCharacterController>();
        }

        GameObject mouseAnchorObject = new GameObject("Mouse Anchor");
        mouseAnchorObject.transform.SetParent(animator.transform);
        mouseAnchorObject.transform.localPosition = characterController.initialBallLocalPosition;
        mouseAnchorRb = mouseAnchorObject.AddComponent<Rigidbody2D>();
        // Kinematic so that MovePosition alone drives the anchor and the joint cannot pull it back
        // toward the character.
        mouseAnchorRb.isKinematic = true;

        distanceJoint = animator.GetComponent<DistanceJoint2D>();
        if(distanceJoint == null)
        {
            distanceJoint = animator.gameObject.AddComponent<DistanceJoint2D>();
        }
        distanceJoint.connectedBody = mouseAnchorRb;
        distanceJoint.autoConfigureDistance = false;
        distanceJoint.distance = ballStretchLimit;
        distanceJoint.maxDistanceOnly = true;

        if( characterController.platformStandingOn != null)
        {
            // A FixedJoint2D needs a body to connect to; only a body created here is stored, so
            // exit removes that one.
            if (characterController.platformStandingOn.GetComponent<Rigidbody2D>() == null)
            {
                addedPlatformBody = characterController.platformStandingOn.AddComponent<Rigidbody2D>();
            }
            // Kinematic keeps the platform from being dragged by the character through the joint.
            characterController.platformStandingOn.GetComponent<Rigidbody2D>().isKinematic = true;

            fixedJoint = animator.GetComponent<FixedJoint2D>();
            if (fixedJoint == null)
            {
                fixedJoint = animator.gameObject.AddComponent<FixedJoint2D>();
            }
            fixedJoint.connectedBody = characterController.platformStandingOn.GetComponent<Rigidbody2D>();
            fixedJoint.breakForce = fixedJointBreakBaseForce * animator.transform.localScale.z;
            fixedJoint.breakTorque = fixedJointBreakBaseForce * animator.transform.localScale.z;
        }
        


        // The anchor point is ballRoot's local position moved 2 units along the character's local
        // negative x.
        distanceJoint.anchor = characterController.ballRoot.transform.localPosition + Vector3.left * 2;
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (mouseAnchorRb != null) mouseAnchorRb.MovePosition(characterController.mainCamera.ScreenToWorldPoint(Input.mousePosition));
        

        Spine.Bone ballMoveBone = characterController.skeletonAnimationStanding.skeleton.FindBone("Character_Ball_Move");
        // Converting to Vector2 drops the camera's z.
        Vector2 mousePosition = characterController.mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // The bone is set in ballRoot's local space.
        Vector2 localMousePosition = characterController.ballRoot.transform.InverseTransformPoint(mousePosition);

        ballMoveBone.X = localMousePosition.x;
        ballMoveBone.Y = localMousePosition.y;
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(distanceJoint != null)
        {
            Destroy(distanceJoint);
            // The anchor is destroyed only inside this check, together with the distance joint.
            Destroy(mouseAnchorRb.gameObject);
        }

        if(fixedJoint != null)
        {
            Destroy(fixedJoint);
            // Removes the Rigidbody2D that OnStateEnter added to the platform when the pin is
            // released; a body the platform had of its own stays.
            if(addedPlatformBody != null) Destroy(addedPlatformBody);
        }
    }
}
