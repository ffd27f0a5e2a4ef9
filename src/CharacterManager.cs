/*
 * Drives one character as a state machine. Each frame, Update turns a left click on the
 * character's own Ball, Pat or Tickle collider into a state change, then runs the update method
 * for currentState, and those methods call ChangeState to move on. ChangeState sets the animation
 * and audio for the state being entered. Several states then wait for the length of whatever clip
 * the audio source holds plus a fixed margin, so the audio calls made on entry set their timing.
 * currentTime is advanced in FixedUpdate and reset by ChangeState. The idle, wandering,
 * pointer-following and eating states pick their next state at random when their time runs out,
 * while the ball drag, the pat and the F5 reset move Spine bones and add joints that tie the body
 * to the pointer and the platform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Spine;
using Spine.Unity;

/// <summary>
/// Awake looks up what it needs: a Rigidbody2D on this object, two SkeletonAnimation children in a
/// fixed order, an AudioSource on the parent and a TickleMouseTracker below this object.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Seconds spent in the current state. FixedUpdate adds the physics step, and ChangeState
    /// zeroes it by default, even when the state does not actually change.
    /// </summary>
    [SerializeField] private float currentTime = 0f;

    /// <summary>
    /// Public and serialized, so a scene can set the starting state; assigning it directly skips
    /// all the entry work in ChangeState.
    /// </summary>
    [SerializeField] public CharacterState currentState = CharacterState.Idle;

    /// <summary>
    /// Set and cleared by the collision callbacks for objects tagged Platform; Falling waits for it
    /// to become true.
    /// </summary>
    private bool isTouchingPlatform = false;
    /// <summary>
    /// Bones are read and moved only on the Standing skeleton. Animations play on the InGame
    /// skeleton when it has one of that name, and otherwise on Standing.
    /// </summary>
    [Header("Character Animation")]
    [SerializeField] private SkeletonAnimation skeletonAnimationStanding;
    [SerializeField] private SkeletonAnimation skeletonAnimationInGame;
    /// <summary>
    /// Each list is drawn from at random on entering the matching state; an empty list leaves the
    /// current animation unchanged.
    /// </summary>
    [SerializeField] private List<AnimationReferenceAsset> idleAnimations;
    [SerializeField] private List<AnimationReferenceAsset> moveAnimations;
    [SerializeField] private List<AnimationReferenceAsset> fallAnimations;
    [SerializeField] private List<AnimationReferenceAsset> rollAnimations;
    [SerializeField] private List<AnimationReferenceAsset> recoveringAnimations;
    [SerializeField] private List<AnimationReferenceAsset> eatAnimations;

    /// <summary>
    /// Voices take the shared source's clip slot, so the chosen clip's length sets how long timed
    /// states last. An empty list leaves the previous clip in place, and timing then follows that
    /// older clip.
    /// </summary>
    [Header("Character Sounds")]
    public AudioSource audioSource;
    [SerializeField] private List<AudioClip> idleSounds;
    [SerializeField] private List<AudioClip> moveSounds;
    [SerializeField] private List<AudioClip> fallSounds;
    [SerializeField] private List<AudioClip> rollSounds;
    [SerializeField] private List<AudioClip> recoveringSounds;
    [SerializeField] private List<AudioClip> eatSounds;
    [SerializeField] private List<AudioClip> ballEndSounds;
    [SerializeField] private List<AudioClip> patEndSounds;
    [SerializeField] private List<AudioClip> smashSounds;
    [SerializeField] private List<AudioClip> smashEndSounds;
    [SerializeField] private List<AudioClip> tickle1Sounds;
    [SerializeField] private List<AudioClip> tickle2Sounds;

    /// <summary>
    /// Effects go through PlayOneShot, which does not take the clip slot.
    /// </summary>
    [Header("Common Audio")]
    [SerializeField] private AudioClip ballSFX;
    [SerializeField] private AudioClip ballEndSFX;
    [SerializeField] private AudioClip patSFX;
    [SerializeField] private AudioClip patEndSFX;
    [SerializeField] private AudioClip smash1SFX;
    [SerializeField] private AudioClip smash2SFX;
    [SerializeField] private AudioClip tickleSFX;
    [SerializeField] private AudioClip emptySound;

    /// <summary>
    /// Counts Smash entries since the last SmashEnd; from the tenth on, the second smash effect
    /// plays instead of the first.
    /// </summary>
    private int smashCounter = 0;


    /// <summary>
    /// Only the x sign matters; it is drawn at random each time Wandering is entered.
    /// </summary>
    private Vector2 wanderingDirection = Vector2.zero;
    private float stuckCheckTimer = 0f;
    private float stuckDistanceThreshold = 0.1f;
    private float stuckCheckInterval = 0.5f;
    /// <summary>
    /// Reset by every collision-stay callback, so it grows only between contacts. Idle turns to
    /// Falling once it passes 0.25 without platform contact.
    /// </summary>
    private float fallTimer = 0f;
    /// <summary>
    /// Position recorded at the last stuck check that found movement; it is not updated when the
    /// character reverses.
    /// </summary>
    private Vector2 lastPosition = Vector2.zero;


    private Rigidbody2D rb;
    private Camera mainCamera;

    /// <summary>
    /// Scaled by the size preference and the frame time in UpdateRecoveringState; a larger value
    /// rights the body faster.
    /// </summary>
    [SerializeField] public float recoveryBaseTorque = 35f;

    /// <summary>
    /// ballStretchLimit has no SerializeField, so it is not stored with the scene and stays 0.5. It
    /// caps the ball bone's offset from its rest point in ballRoot's space. Multiplied by size, it
    /// also sets the longest length of the distance joint: 0.2 at the default size of 0.4.
    /// </summary>
    [Header("Ball Pull Settings")]
    [Tooltip("볼이 최대로 늘어나는 거리 (이 거리를 넘으면 몸이 끌려옵니다)")]
    private float ballStretchLimit = 0.5f;
    /// <summary>
    /// Multiplied by size for both the force and the torque limit of the platform joint, giving
    /// 4000 at size 0.4; higher values keep the character pinned longer while the ball is pulled.
    /// </summary>
    [SerializeField] private float fixedJointBreakBaseForce = 10000f;
    [SerializeField] private GameObject ball;
    /// <summary>
    /// Bone rest positions read once in Start. They are the centres for the drag clamps and the
    /// values that BallEnd and PatEnd write back.
    /// </summary>
    private Vector2 initialBallLocalPosition;
    private Vector2 initialPatLocalPosition;

    /// <summary>
    /// Kinematic body created on each Ball entry and moved to the pointer in FixedUpdate; the
    /// distance joint hangs the character from it.
    /// </summary>
    private Rigidbody2D mouseAnchorRb;
    private DistanceJoint2D distanceJoint;

    /// <summary>
    /// Reference frames used to convert the pointer into bone-local coordinates for the ball and
    /// the pat.
    /// </summary>
    public GameObject ballRoot;
    public GameObject patRoot;

    /// <summary>
    /// Last object tagged Platform that the character touched, or null after leaving one; Ball
    /// entry pins the character to it.
    /// </summary>
    [SerializeField] private GameObject platformStandingOn;
    private FixedJoint2D fixedJoint;
    /// <summary>
    /// Holds a body only when Ball entry had to add one to the platform, so release and reset
    /// remove only a body this code added.
    /// </summary>
    private Rigidbody2D addedPlatformBody;

    /// <summary>
    /// Its totalDistance is zeroed on each tickle click and compared against a threshold in
    /// Tickle1.
    /// </summary>
    private TickleMouseTracker tickleMouseTracker;


    /// <summary>
    /// The Standing skeleton must be the first child and the InGame skeleton the second. The
    /// AudioSource is taken from the parent object, not from this one.
    /// </summary>
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        mainCamera = Camera.main;

        skeletonAnimationStanding = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        skeletonAnimationInGame = transform.GetChild(1).GetComponent<SkeletonAnimation>();

        audioSource = transform.parent.GetComponent<AudioSource>();

        tickleMouseTracker = GetComponentInChildren<TickleMouseTracker>();
    }

    void Start()
    {
        isTouchingPlatform = false;
        currentTime = 0f;
        // Starts full, so the first stuck check waits a whole interval of wandering.
        stuckCheckTimer = stuckCheckInterval;

        skeletonAnimationStanding = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        skeletonAnimationInGame = transform.GetChild(1).GetComponent<SkeletonAnimation>();

        // Read before any drag has moved the bones, so these are the rest points.
        initialBallLocalPosition = skeletonAnimationStanding.skeleton.FindBone("Character_Ball_Move").GetLocalPosition();
        initialPatLocalPosition = skeletonAnimationStanding.skeleton.FindBone("Character_Pat").GetLocalPosition();
    }

    void Update()
    {
        Vector2 mouseWorldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            // A zero-length ray tests only the point under the pointer and returns every
            // overlapping collider. Only colliders parented directly to this object count, so
            // several hits may each change state and the last one wins.
            RaycastHit2D[] hitArray = Physics2D.RaycastAll(mouseWorldPos, Vector2.zero);
            foreach (RaycastHit2D hit in hitArray)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.CompareTag("Ball") && hit.collider.transform.parent.gameObject == gameObject)
                    {
                        ChangeState(CharacterState.Ball);
                    }
                    else if (hit.collider.CompareTag("Pat") && hit.collider.transform.parent.gameObject == gameObject)
                    {
                        ChangeState(CharacterState.PrePatSmash);
                    }
                    else if (hit.collider.CompareTag("Tickle") && hit.collider.transform.parent.gameObject == gameObject)
                    {
                        // The tickle counter is reset on every tickle click, even while already in
                        // Tickle1, where ChangeState then only restarts the timer.
                        FirstTickleState();
                        ChangeState(CharacterState.Tickle1);
                    }
                }
            }
        }

        // Runs after the click test, so a state entered by this frame's click gets its first
        // update in the same frame.
        switch (currentState)
        {
            case CharacterState.Idle:
                UpdateIdleState();
                break;
            case CharacterState.Wandering:
                UpdateWanderingState();
                break;
            case CharacterState.MoveTowardMouse:
                UpdateMoveTowardMouseState();
                break;
            case CharacterState.Falling:
                UpdateFallingState();
                break;
            case CharacterState.Rolling:
                UpdateRollingState();
                break;
            case CharacterState.Recovering:
                UpdateRecoveringState();
                break;
            case CharacterState.Eat:
                UpdateEatState();
                break;
            case CharacterState.Ball:
                UpdateBallState();
                break;
            case CharacterState.BallEnd:
                UpdateBallEndState();
                break;
            case CharacterState.PrePatSmash:
                UpdatePrePatSmashState();
                break;
            case CharacterState.Pat:
                UpdatePatState();
                break;
            case CharacterState.PatEnd:
                UpdatePatEndState();
                break;
            case CharacterState.Smash:
                UpdateSmashState();
                break;
            case CharacterState.SmashEnd:
                UpdateSmashEndState();
                break;
            case CharacterState.Tickle1:
                UpdateTickle1State();
                break;
            case CharacterState.Tickle2:
                UpdateTickle2State();
                break;
            case CharacterState.TickleEnd:
                UpdateTickleEndState();
                break;
        }

        if(Input.GetKeyDown(KeyCode.F5))
        {
            ResetCharacterPosition();
        }
    }

    void FixedUpdate()
    {
        // State timers count physics time, while the state checks themselves run once per rendered
        // frame.
        currentTime += Time.fixedDeltaTime;

        // Unity makes a destroyed object compare equal to null, so this stops once the anchor is
        // destroyed on release.
        if (mouseAnchorRb != null)
        {
            mouseAnchorRb.MovePosition(mainCamera.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    /// <summary>
    /// With resetCurrentTime false, the timer keeps running across the change. forceChange
    /// re-enters the same state and repeats its entry work, which the random picks use so Eat and
    /// Idle play a new clip.
    /// </summary>
    public void ChangeState(CharacterState newState, bool resetCurrentTime = true, bool forceChange = false)
    {
        if (resetCurrentTime)
        {
            currentTime = 0f;
        }

        // Rotation is unfrozen on every call, even one that then returns early; Wandering and
        // MoveTowardMouse freeze it again each frame.
        rb.freezeRotation = false;

        // Without forceChange, a repeated request does nothing beyond the lines above. For
        // example, Wandering picked again while wandering keeps its old direction.
        if (currentState == newState && !forceChange)
        {
            return;
        }
        else
        {
            currentState = newState;
        }

        // PrePatSmash has no entry case, so it keeps the previous animation and sound until Pat or
        // Smash is chosen.
        switch (currentState)
        {
            case CharacterState.Idle:
                SetRandomAnimation(idleAnimations);
                PlayRandomVoice(idleSounds, false);
                break;
            case CharacterState.Wandering:
                // Gives (-1, 0) or (1, 0) depending on the sign drawn; a draw of exactly 0
                // normalizes to zero and the character stands still.
                wanderingDirection = (Vector2.right * Random.Range(-1f, 1f)).normalized;
                SetRandomAnimation(moveAnimations);
                PlayRandomVoice(moveSounds, false);
                break;
            case CharacterState.Falling:
                SetRandomAnimation(fallAnimations);
                PlayRandomVoice(fallSounds, false);
                break;
            case CharacterState.MoveTowardMouse:
                SetRandomAnimation(moveAnimations);
                PlayRandomVoice(moveSounds, false);
                break;
            case CharacterState.Rolling:
                SetRandomAnimation(rollAnimations);
                PlayRandomVoice(rollSounds, false);
                break;
            case CharacterState.Recovering:
                SetRandomAnimation(recoveringAnimations);
                PlayRandomVoice(recoveringSounds, false);
                break;
            case CharacterState.Eat:
                SetRandomAnimation(eatAnimations);
                PlayRandomVoice(eatSounds, false);
                break;
            case CharacterState.Ball:
                // Joints are set up before the animation and sound, so a forced re-entry rebuilds
                // them even when the character is already in Ball.
                FirstBallState();
                SetAnimation("Touch_Idle");
                PlaySFX(ballSFX);
                break;
            case CharacterState.BallEnd:
                SetAnimation("Touch_End");
                // The effect clears the clip slot and the voice after it fills it again. BallEnd
                // therefore waits the voice length plus 1 s, or just 1 s when ballEndSounds is
                // empty.
                PlaySFX(ballEndSFX);
                PlayRandomVoice(ballEndSounds, false);
                break;
            case CharacterState.Pat:
                SetAnimation("Pat_Idle");
                PlaySFX(patSFX);
                break;
            case CharacterState.PatEnd:
                SetAnimation("Pat_End");
                PlaySFX(patEndSFX);
                PlayRandomVoice(patEndSounds, false);
                break;
            case CharacterState.Smash:
                SetAnimation("Smash_End_1");
                smashCounter++;

                // Each quick tap re-enters Smash through PrePatSmash and restarts its 1 s timer,
                // so only an unbroken run of taps reaches the tenth, which plays the second
                // effect.
                if (smashCounter < 10)
                {
                    PlaySFX(smash1SFX);
                }
                else
                {
                    PlaySFX(smash2SFX);
                }
                PlayRandomVoice(smashSounds, false);
                break;
            case CharacterState.SmashEnd:
                // Reset here, so the count covers only one run of taps.
                smashCounter = 0;
                SetAnimation("Smash_End_2");
                PlayRandomVoice(smashEndSounds, false);
                break;
            case CharacterState.Tickle1:
                SetAnimation("Tickle_Idle_1");
                PlaySFX(tickleSFX);
                PlayRandomVoice(tickle1Sounds, false);
                break;
            case CharacterState.Tickle2:
                SetAnimation("Tickle_Idle_2");
                PlayRandomVoice(tickle2Sounds, false);
                break;
            case CharacterState.TickleEnd:
                SetAnimation("Tickle_End");
                break;
        }
    }

    #region Update State

    /// <summary>
    /// Each check below can call ChangeState, and a later call overrides an earlier one in the same
    /// frame. A tilted body with no platform contact therefore ends up Falling rather than
    /// Recovering.
    /// </summary>
    void UpdateIdleState()
    {
        float targetAngle = 0f;

        // DeltaAngle gives the signed shortest difference, so 359° counts as 1° and the character
        // stays Idle.
        if (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle)) > 2.5f)
        {
            ChangeState(CharacterState.Recovering);
        }


        fallTimer += Time.fixedDeltaTime;
        if (!isTouchingPlatform && fallTimer > 0.25f)
        {
            ChangeState(CharacterState.Falling);
        }

        // For example, with a 2 s idle voice the pick happens after 5 s; with no clip in the slot,
        // it happens after 3 s.
        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;

            // Below 0.1 follows the pointer, 0.1 to 0.2 wanders, 0.2 to 0.3 eats, and 0.3 to 0.5
            // idles again. For 0.5 and above the state is left as it is and the timer starts over,
            // so about half the rolls change nothing.
            float rand = Random.Range(0f, 1f);

            if (rand < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (rand < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (rand < 0.3f)
            {
                // Forced so that a repeated Eat or Idle replays with a new random animation and
                // voice.
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (rand < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }

    }

    void UpdateWanderingState()
    {
        if (wanderingDirection.x > 0)
        {
            // Moving right mirrors the sprite on x. The scale is rebuilt from the size preference
            // every frame, so a size change applies at once.
            transform.localScale = new Vector3(-1f, 1f, 1f) * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f) * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        }

        // Frozen while walking so the velocity push does not tip the body over; any ChangeState
        // unfreezes it.
        rb.freezeRotation = true;

        // Move the character in the wanderingDirection
        Vector2 velocity = rb.velocity;
        // localScale.z equals the size preference, so the speed is 9 × size: 3.6 units per second
        // at the default 0.4.
        velocity.x = wanderingDirection.x * 9f * transform.localScale.z;
        rb.velocity = velocity;


        // Looks 1 unit straight down from the pivot; no collider, or one not tagged Platform,
        // means the ground has ended.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 1f);

        if (hit.collider == null || !hit.collider.CompareTag("Platform"))
        {
            rb.freezeRotation = false;
            ChangeState(CharacterState.Falling);
        }


        // Check if the character is stuck
        stuckCheckTimer -= Time.fixedDeltaTime;
        if (stuckCheckTimer <= 0f)
        {
            // Every 0.5 s the character checks how far it moved. It reverses when it moved less
            // than 0.1 units.
            if (Vector2.Distance(transform.position, lastPosition) < stuckDistanceThreshold)
            {
                // On reversal lastPosition is kept, so the next check measures from the same older
                // point.
                wanderingDirection *= -1f;
                stuckCheckTimer = stuckCheckInterval;
            }
            else
            {
                lastPosition = transform.position;
                stuckCheckTimer = stuckCheckInterval;
            }
        }

        // Same timed pick as in UpdateIdleState; a Wandering result is not forced, so the current
        // direction stays.
        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;

            float rand = Random.Range(0f, 1f);

            if (rand < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (rand < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (rand < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (rand < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    /// <summary>
    /// Any platform contact ends the fall, upright or not, and Rolling then waits for the spin to
    /// settle.
    /// </summary>
    void UpdateFallingState()
    {
        if (isTouchingPlatform)
        {
            ChangeState(CharacterState.Rolling);
        }
    }

    void UpdateMoveTowardMouseState()
    {
        Vector2 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // Only the horizontal sign is used, so the pointer's height makes no difference.
        Vector2 direction = new Vector2((mousePosition.x - rb.position.x), 0f).normalized;
        if (direction.x > 0)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f) * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        }
        else if (direction.x < 0)
        {
            transform.localScale = new Vector3(1f, 1f, 1f) * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        }

        rb.freezeRotation = true;

        // Within 1 unit of the pointer horizontally, it stops and returns to Idle, which unfreezes
        // the rotation again.
        if (Mathf.Abs(mousePosition.x - rb.position.x) < 1f)
        {
            direction.x = 0f;
            ChangeState(CharacterState.Idle);
        }

        // Move the character toward the mouse
        Vector2 velocity = rb.velocity;
        // direction.x was set to 0 if the pointer is within reach, so this line also stops
        // horizontal motion in the same frame.
        velocity.x = direction.x * 9f * transform.localScale.z;
        rb.velocity = velocity;


        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 1f);

        if (hit.collider == null || !hit.collider.CompareTag("Platform"))
        {
            rb.freezeRotation = false;
            ChangeState(CharacterState.Falling);
        }

        // Same timed pick; a MoveTowardMouse result here does nothing but restart the timer, since
        // the state does not change.
        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;

            float rand = Random.Range(0f, 1f);

            if (rand < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (rand < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (rand < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (rand < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    void UpdateRollingState()
    {

        // angularVelocity is in degrees per second. The spin must stay within ±0.1 for more than 1
        // s of physics time, and any faster spin restarts that count.
        if (rb.angularVelocity < 0.1f && rb.angularVelocity > -0.1f)
        {
            if (currentTime > 1f)
            {
                currentTime = 0f;
                ChangeState(CharacterState.Recovering);
            }
        }
        else
        {
            currentTime = 0f;
        }

    }

    void UpdateRecoveringState()
    {
        float targetAngle = 0f;

        float angle = Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle);

        // Torque is proportional to the signed shortest angle in the range -180..180 and to the
        // frame's time, so it adds up the same at any frame rate. For example, 30° × 35 × 0.4 ×
        // 0.02 = 8.4 in a 0.02 s frame, pushing back toward upright.
        rb.AddTorque(angle * recoveryBaseTorque * PlayerPrefs.GetFloat("CharacterSize", 0.4f) * Time.deltaTime);

        // The 2.5° limit matches Idle's tilt check, so the body is left still and inside the range
        // Idle accepts.
        if (Mathf.Abs(angle) < 2.5f)
        {
            rb.angularVelocity = 0f;
            rb.velocity = Vector2.zero;
            ChangeState(CharacterState.Idle);
        }
    }

    void UpdateEatState()
    {
        // Eat only waits out its clip plus 3 s, then makes the same random pick as the walking
        // states.
        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;

            float rand = Random.Range(0f, 1f);

            if (rand < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (rand < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (rand < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (rand < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    void FirstBallState()
    {
        // A forced re-entry, as F5 makes while the ball is held, replaces the old anchor.
        if (mouseAnchorRb != null)
        {
            Destroy(mouseAnchorRb.gameObject);
        }

        // The anchor is a child of the character, placed at the ball bone's rest coordinates;
        // FixedUpdate moves it to the pointer from the next physics step on.
        GameObject mouseAnchor = new GameObject("Mouse Anchor");
        mouseAnchor.transform.SetParent(transform);
        mouseAnchor.transform.localPosition = initialBallLocalPosition;

        mouseAnchorRb = mouseAnchor.AddComponent<Rigidbody2D>();
        // Kinematic, so the joint pulls only the character and never the anchor.
        mouseAnchorRb.isKinematic = true;

        // Distance Joint 설정
        distanceJoint = gameObject.GetComponent<DistanceJoint2D>();
        if (distanceJoint == null)
        {
            distanceJoint = gameObject.AddComponent<DistanceJoint2D>();
        }

        distanceJoint.connectedBody = mouseAnchorRb;
        // With maxDistanceOnly the joint acts like a rope: the character is pulled only when it is
        // farther than 0.5 × size (0.2 at size 0.4) from the anchor.
        distanceJoint.autoConfigureDistance = false;
        distanceJoint.distance = ballStretchLimit * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        distanceJoint.maxDistanceOnly = true;

        // Without a platform the character only hangs from the pointer; on a platform it is also
        // pinned there until the pull exceeds the fixed joint's limits.
        if (platformStandingOn != null)
        {
            // A platform without a body gets one so the joint has something to connect to, and
            // that body is remembered for removal. A platform that already had a body has it set
            // kinematic too.
            if (platformStandingOn.GetComponent<Rigidbody2D>() == null)
            {
                addedPlatformBody = platformStandingOn.AddComponent<Rigidbody2D>();
            }

            platformStandingOn.GetComponent<Rigidbody2D>().isKinematic = true;

            fixedJoint = gameObject.GetComponent<FixedJoint2D>();
            if (fixedJoint == null)
            {
                fixedJoint = gameObject.AddComponent<FixedJoint2D>();
            }

            fixedJoint.connectedBody = platformStandingOn.GetComponent<Rigidbody2D>();
            fixedJoint.breakForce = fixedJointBreakBaseForce * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
            fixedJoint.breakTorque = fixedJointBreakBaseForce * PlayerPrefs.GetFloat("CharacterSize", 0.4f);
        }

        // Anchor 포인트 설정
        distanceJoint.anchor = ballRoot.transform.localPosition + Vector3.left * 2f;
    }

    void FirstSmashState()
    {

    }

    /// <summary>
    /// The pointer is taken into ballRoot's space, and the bone's rest point is shifted 0.5 to the
    /// left. For example, a pointer 1.5 units from that shifted point puts the bone 0.5 along the
    /// same direction.
    /// </summary>
    void UpdateBallState()
    {
        Bone ballBone = skeletonAnimationStanding.skeleton.FindBone("Character_Ball_Move");
        Vector2 mouseWorldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 ballBoneLocalPos = ballRoot.transform.InverseTransformPoint(mouseWorldPos);


        float offsetDistance = Vector2.Distance(ballBoneLocalPos, (initialBallLocalPosition + Vector2.left * 0.5f));


        if (offsetDistance > ballStretchLimit)
        {
            ballBoneLocalPos = (ballBoneLocalPos - (initialBallLocalPosition + Vector2.left * 0.5f)).normalized * ballStretchLimit + initialBallLocalPosition + Vector2.left * 0.5f;
        }


        // Writes the clamped result straight into the ball bone's local X and Y on the Standing
        // skeleton.
        ballBone.X = ballBoneLocalPos.x;
        ballBone.Y = ballBoneLocalPos.y;


        // On release, the state changes before the joints are destroyed. The platform body added
        // in FirstBallState is removed along with the fixed joint; a platform's own body stays.
        if (Input.GetMouseButtonUp(0))
        {
            if (distanceJoint != null)
            {
                ChangeState(CharacterState.BallEnd);

                Destroy(distanceJoint);
                Destroy(mouseAnchorRb.gameObject);
            }

            if (fixedJoint != null)
            {
                Destroy(fixedJoint);
                if (addedPlatformBody != null)
                {
                    Destroy(addedPlatformBody);
                }
            }
        }
    }

    void UpdateBallEndState()
    {
        // Puts the ball bone back at its rest position on every frame of BallEnd.
        skeletonAnimationStanding.skeleton.FindBone("Character_Ball_Move").SetLocalPosition(initialBallLocalPosition);

        // From Falling, the character goes through Rolling and Recovering and back to Idle once it
        // has landed.
        if (currentTime > ClipLength() + 1f)
        {
            ChangeState(CharacterState.Falling);
        }
    }

    void UpdatePrePatSmashState()
    {
        // currentTime was reset on entry, so a release within 0.2 s of the press counts as a smash
        // tap, and holding longer becomes a pat.
        if (currentTime < 0.2f)
        {
            if (Input.GetMouseButtonUp(0))
            {
                ChangeState(CharacterState.Smash);
            }
        }
        else
        {
            ChangeState(CharacterState.Pat);
        }

    }

    void UpdatePatState()
    {
        Bone patBone = skeletonAnimationStanding.skeleton.FindBone("Character_Pat");
        Vector2 mouseWorldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 patBoneLocalPos = patRoot.transform.InverseTransformPoint(mouseWorldPos);


        float offsetDistance = Vector2.Distance(patBoneLocalPos, initialPatLocalPosition);


        // Same clamp as the ball, but with a fixed 0.6 radius around the unshifted rest point.
        if (offsetDistance > 0.6f)
        {
            patBoneLocalPos = (patBoneLocalPos - initialPatLocalPosition).normalized * 0.6f + initialPatLocalPosition;
        }


        patBone.X = patBoneLocalPos.x;
        patBone.Y = patBoneLocalPos.y;


        if (Input.GetMouseButtonUp(0))
        {
            ChangeState(CharacterState.PatEnd);
        }
    }

    void UpdatePatEndState()
    {
        skeletonAnimationStanding.skeleton.FindBone("Character_Pat").SetLocalPosition(initialPatLocalPosition);

        // PatEnd lasts its voice plus 1 s, or just 1 s without one, then returns to Idle.
        if (currentTime > ClipLength() + 1f)
        {
            ChangeState(CharacterState.Idle);
        }
    }

    void UpdateSmashState()
    {
        // A fixed 1 s, whatever the clip; a new tap before then restarts it through PrePatSmash.
        if (currentTime > 1f)
        {
            ChangeState(CharacterState.SmashEnd);
        }
    }

    void UpdateSmashEndState()
    {
        // SmashEnd waits for its voice plus 1 s.
        if (currentTime > ClipLength() + 1f)
        {
            ChangeState(CharacterState.Idle);
        }
    }

    void FirstTickleState()
    {
        tickleMouseTracker.totalDistance = 0f;
    }

    void UpdateTickle1State()
    {
        // Tickle1 continues while its first clip's length (0 s with none) has not passed or the
        // button is held. It advances once the tracked distance exceeds 2000 × size, which is 800
        // at 0.4.
        if (currentTime < (tickle1Sounds.Count > 0 ? tickle1Sounds[0].length : 0f) || Input.GetMouseButton(0))
        {
            if (tickleMouseTracker.totalDistance > 2000f * PlayerPrefs.GetFloat("CharacterSize", 0.4f))
            {
                ChangeState(CharacterState.Tickle2);
            }
        }
        else
        {
            ChangeState(CharacterState.Idle);
        }
    }

    void UpdateTickle2State()
    {
        // Tickle2 ends only after its first clip's length (0 s with none) and once the button is
        // released.
        if (currentTime >= (tickle2Sounds.Count > 0 ? tickle2Sounds[0].length : 0f) && !Input.GetMouseButton(0))
        {
            ChangeState(CharacterState.TickleEnd);
        }
    }

    void UpdateTickleEndState()
    {
        // A fixed 4 s, independent of any audio.
        if (currentTime > 4f)
        {
            ChangeState(CharacterState.Idle);
        }
    }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Both SetAnimation overloads and SetRandomAnimation prefer the InGame skeleton and show only
    /// the renderer of the skeleton that plays. The animation loops on track 0, so timers, not the
    /// end of an animation, decide when a state moves on.
    /// </summary>
    void SetAnimation(AnimationReferenceAsset animation)
    {
        // Uses the asset object's name as the animation name.
        if (skeletonAnimationInGame.skeleton.Data.FindAnimation(animation.name) != null)
        {
            SetCharacterMode("InGame");
            skeletonAnimationInGame.AnimationState.SetAnimation(0, animation.name, true);
        }
        else
        {
            SetCharacterMode("Standing");
            skeletonAnimationStanding.AnimationState.SetAnimation(0, animation.name, true);
        }
    }

    /// <summary>
    /// An empty list leaves the current animation and the visible renderer unchanged.
    /// </summary>
    void SetRandomAnimation(List<AnimationReferenceAsset> animations)
    {
        if (animations.Count > 0)
        {
            int index = Random.Range(0, animations.Count);

            if (skeletonAnimationInGame.skeleton.Data.FindAnimation(animations[index].name) != null)
            {
                SetCharacterMode("InGame");
                skeletonAnimationInGame.AnimationState.SetAnimation(0, animations[index].name, true);
            }
            else
            {
                SetCharacterMode("Standing");
                skeletonAnimationStanding.AnimationState.SetAnimation(0, animations[index].name, true);
            }
        }
    }

    void SetAnimation(string animationName)
    {
        if (skeletonAnimationInGame.skeleton.Data.FindAnimation(animationName) != null)
        {
            SetCharacterMode("InGame");
            skeletonAnimationInGame.AnimationState.SetAnimation(0, animationName, true);
        }
        else
        {
            SetCharacterMode("Standing");
            skeletonAnimationStanding.AnimationState.SetAnimation(0, animationName, true);
        }
    }

    void PlayRandomVoice(List<AudioClip> audioClips, bool loop = false)
    {
        // An empty list leaves the previous clip in the slot, and ClipLength keeps reporting that
        // clip.
        if (audioClips.Count > 0)
        {
            int index = Random.Range(0, audioClips.Count);
            audioSource.loop = loop;
            audioSource.clip = audioClips[index];
            audioSource.Play();
        }
    }

    /// <summary>
    /// The length of the source's clip, or 0 when it has none: PlaySFX clears it, and a source may
    /// start without one.
    /// </summary>
    float ClipLength()
    {
        return audioSource.clip != null ? audioSource.clip.length : 0f;
    }

    void PlaySFX(AudioClip audioClip)
    {
        // Clearing the slot first makes ClipLength read 0 unless a voice is set afterwards;
        // PlayOneShot does not set the clip.
        audioSource.clip = null;

        if (audioClip != null)
        {
            audioSource.PlayOneShot(audioClip);
        }
    }

    /// <summary>
    /// Any string other than the two below changes nothing.
    /// </summary>
    void SetCharacterMode(string mode)
    {
        if (mode == "Standing")
        {
            skeletonAnimationStanding.gameObject.GetComponent<MeshRenderer>().enabled = true;
            skeletonAnimationInGame.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
        else if (mode == "InGame")
        {
            skeletonAnimationStanding.gameObject.GetComponent<MeshRenderer>().enabled = false;
            skeletonAnimationInGame.gameObject.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// fallTimer is reset by contact with anything, but only contact with a Platform-tagged object
    /// marks the character as grounded. The flag is set again on every physics step of that
    /// contact.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        fallTimer = 0f;
        if (collision.gameObject.CompareTag("Platform"))
        {
            platformStandingOn = collision.gameObject;
            isTouchingPlatform = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving one platform clears the flag even while another is still touched, until that
        // contact's next stay callback sets it again.
        if (collision.gameObject.CompareTag("Platform"))
        {
            platformStandingOn = null;
            isTouchingPlatform = false;
        }
    }

    /// <summary>
    /// Forced into Ball first so the anchor and joints are rebuilt for the current platform. The
    /// fixed joint and any added platform body are then removed, leaving the character hanging from
    /// the pointer until the next button release.
    /// </summary>
    public void ResetCharacterPosition()
    {
        ChangeState(CharacterState.Ball, true, true);

        // 레이어에서 이탈하는 경우를 방지하기 위해 속도와 회전 초기화
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;
        rb.rotation = 0f;


        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Assigning a Vector2 sets z to 0, and the move happens after all motion has been zeroed.
        transform.position = mousePosition;

        if (fixedJoint != null)
        {
            Destroy(fixedJoint);
            if (addedPlatformBody != null)
            {
                Destroy(addedPlatformBody);
            }
        }
    }

    #endregion

    /// <summary>
    /// Unity stores serialized enum fields by number, so these explicit values keep saved
    /// currentState settings pointing at the same states; renumbering them would change what a
    /// saved value means.
    /// </summary>
    public enum CharacterState
    {
        Idle = 0,
        Wandering = 1,
        Falling = 2,
        MoveTowardMouse = 3,
        Rolling = 4,
        Recovering = 5,
        Eat = 6,
        Ball = 7,
        BallEnd = 8,
        PrePatSmash = 9,
        Pat = 10,
        PatEnd = 11,
        Smash = 12,
        SmashEnd = 13,
        Tickle1 = 14,
        Tickle2 = 15,
        TickleEnd = 16,
    }
}
