/*
 * Runs a character's behaviour as a state machine driven by mouse input, physics contacts and a
 * shared timer. Each frame, Update turns a left click into an interaction state chosen by the tag
 * of the collider under the pointer, then calls the update method for the current state.
 * ChangeState zeroes the timer, which FixedUpdate advances, and on entry picks a looping animation
 * on one of two Spine skeletons and plays a voice clip or a sound effect. The idle-type states
 * then pick a random next state once the voice clip has played plus 3 s, and the physics states
 * use the Rigidbody2D together with the platform flag kept by the collision callbacks. Awake and
 * Start must run first, because the update methods use the cached body, camera, skeletons and bone
 * rest positions.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class AnimatorCharacterController : MonoBehaviour
{
    public enum CharacterState
    {
        Idle,
        Wandering,
        Falling,
        MoveTowardMouse,
        Rolling,
        Recovering,
        Eat,
        Ball,
        BallEnd,
        PrePatSmash,
        Pat,
        PatEnd,
        Smash,
        SmashEnd,
        Tickle1,
        Tickle2,
        TickleEnd
    }

    /// <summary>
    /// Seconds spent in the current state, in fixed-step increments; ChangeState zeroes it by
    /// default, and several update methods zero it themselves to restart a wait.
    /// </summary>
    [SerializeField] private float currentTime;

    [SerializeField] private CharacterState currentState;

    /// <summary>
    /// True while a Platform-tagged collider is in contact, kept by the collision callbacks; Idle
    /// and Falling decide on it.
    /// </summary>
    private bool isTouchingPlatform;

    [Header("Character Animation")] 
    [SerializeField] public SkeletonAnimation skeletonAnimationStanding;

    [SerializeField] public SkeletonAnimation skeletonAnimationInGame;
    /// <summary>
    /// SetRandomAnimation picks one entry from these lists, and an empty list leaves the current
    /// animation playing.
    /// </summary>
    [SerializeField] private List<AnimationReferenceAsset> idleAnimations;
    [SerializeField] private List<AnimationReferenceAsset> moveAnimations;
    [SerializeField] private List<AnimationReferenceAsset> fallAnimations;
    [SerializeField] private List<AnimationReferenceAsset> rollAnimations;
    [SerializeField] private List<AnimationReferenceAsset> recoveringAnimations;
    [SerializeField] private List<AnimationReferenceAsset> eatAnimations;
    
    [Header("Character Sounds")]
    public AudioSource audioSource;
    /// <summary>
    /// PlayRandomVoice picks one clip from these lists, and with an empty list the previous clip
    /// stays on the source and still sets the wait read by ClipLength.
    /// </summary>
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
    /// Counts entries into Smash since the last SmashEnd; entries 1 to 9 play smash1SFX and the
    /// 10th onward play smash2SFX, which needs repeated taps that re-enter Smash within its 1 s
    /// window.
    /// </summary>
    private int smashCounter = 0;
    private Vector2 wanderingDirection;

    private float stuckCheckTimer;
    /// <summary>
    /// Zeroed by every collision-stay callback and grown by Idle, so it measures time without
    /// contact of any kind.
    /// </summary>
    private float fallTimer;
    private float stuckDistanceThreshold = 0.1f; // 캐릭터가 "제자리"로 간주될 이동 거리 임계값
    private float stuckCheckInterval = 0.5f; // 제자리 체크 간격
    /// <summary>
    /// Position sampled at the last stuck check in Wandering, compared against the current one.
    /// </summary>
    private Vector2 lastPosition;
    private Rigidbody2D rb;

    public Camera mainCamera;
    /// <summary>
    /// Scales the corrective torque in Recovering, which is also multiplied by the angle left and
    /// the frame time.
    /// </summary>
    public float recoveryBaseTorque = 35f;

    [Header("Ball Pull Settings")] [SerializeField] [Tooltip("볼이 최대로 늘어나는 거리 (이 거리를 넘으면 몸이 끌려옵니다)")]
    private GameObject ball;

    /// <summary>
    /// Rest position of the ball bone, read once in Start; BallEndStateBehavior pins the bone back
    /// to it.
    /// </summary>
    public Vector2 initialBallLocalPosition;

    /// <summary>
    /// Centre of the 0.6-unit circle the pat bone may be dragged within, and the position PatEnd
    /// puts it back to.
    /// </summary>
    public Vector2 initialPatLocalPosition;

    public GameObject ballRoot;
    /// <summary>
    /// Frame in which the pointer is converted to local coordinates before it is written to the pat
    /// bone.
    /// </summary>
    public GameObject patRoot;
    public GameObject platformStandingOn;
    
    /// <summary>
    /// Caches the Rigidbody2D and the main camera; Update and every physics state depend on both
    /// being present.
    /// </summary>
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        mainCamera = Camera.main;
    }

    private void Start()
    {
        isTouchingPlatform = false;
        currentTime = 0f;
        // Starting the countdown full puts the first stuck check 0.5 s into wandering.
        stuckCheckTimer = stuckCheckInterval;

        // Child order matters: child 0 must hold the standing skeleton and child 1 the in-game
        // one.
        skeletonAnimationStanding = transform.GetChild(0).GetComponent<SkeletonAnimation>();
        skeletonAnimationInGame = transform.GetChild(1).GetComponent<SkeletonAnimation>();

        // Spine's FindBone returns null for an unknown name, so both bone names must exist on the
        // standing skeleton or these reads throw.
        initialBallLocalPosition = skeletonAnimationStanding.skeleton.FindBone("Character_Ball_Move")
            .GetLocalPosition();
        
        initialPatLocalPosition = skeletonAnimationStanding.skeleton.FindBone("Character_Pat")
            .GetLocalPosition();
    }

    private void Update()
    {
        // The cast to Vector2 drops the depth so the point can be used for 2D raycasts and
        // horizontal comparisons.
        var mousePosition = (Vector2)mainCamera.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            // A ray with zero direction returns every collider overlapping the pointer; each
            // tagged hit calls ChangeState in turn, so with overlapping tagged colliders the last
            // hit decides the state.
            var hits2d = Physics2D.RaycastAll(mousePosition, Vector2.zero);
            foreach (var hit2d in hits2d)
            {
                if (hit2d.collider != null)
                {
                    if (hit2d.collider.CompareTag("Ball"))
                    {
                        ChangeState(CharacterState.Ball);
                    }
                    else if (hit2d.collider.CompareTag("Pat"))
                    {
                        ChangeState(CharacterState.PrePatSmash);
                    }
                    else if (hit2d.collider.CompareTag("Tickle"))
                    {
                        FirstTickleState();
                        ChangeState(CharacterState.Tickle1);
                    }
                }
            }
        }

        // Runs after any click transition, so a newly entered state gets its first update in the
        // same frame.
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

        // Checked after the state update, so the reset to Ball overrides whatever state this frame
        // produced.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            ResetCharacterPosition();
        }
    }
    private void FixedUpdate()
    {
        currentTime += Time.fixedDeltaTime; // 시간 업데이트 (FixedUpdate 기준)
    }

    /// <summary>
    /// The timer reset and the rotation unfreeze happen even when the call returns early, so asking
    /// for the current state again restarts its wait without replaying animation or sound;
    /// forceChange replays the entry actions, e.g. Idle to Idle picks a new idle animation and
    /// voice.
    /// </summary>
    private void ChangeState(CharacterState newState, bool resetCurrentTime = true, bool forceChange = false)
    {
        if (resetCurrentTime)
        {
            currentTime = 0f; // 시간 초기화 (새 상태 전환 시)
        }
        // States that need a fixed rotation (Wandering, MoveTowardMouse) set freezeRotation again
        // every frame, because any state change releases it here.
        rb.freezeRotation = false;
        if (currentState == newState && !forceChange)
        {
            return;
        }

        currentState = newState;

        switch (currentState)
        {
            case CharacterState.Idle:
                SetRandomAnimation(idleAnimations);
                PlayRandomVoice(idleSounds);
                break;
            case CharacterState.Wandering:
                // Normalising a purely horizontal random vector gives a unit vector pointing left
                // or right, so the speed does not depend on the random magnitude.
                wanderingDirection = new Vector2(Random.Range(-1f, 1f), 0).normalized;
                SetRandomAnimation(moveAnimations);
                PlayRandomVoice(moveSounds);
                break;
            case CharacterState.Falling:
                SetRandomAnimation(fallAnimations);
                PlayRandomVoice(fallSounds);
                break;
            case CharacterState.MoveTowardMouse:
                SetRandomAnimation(moveAnimations);
                PlayRandomVoice(moveSounds);
                break;
            case CharacterState.Rolling:
                SetRandomAnimation(rollAnimations);
                PlayRandomVoice(rollSounds);
                break;
            case CharacterState.Recovering:
                SetRandomAnimation(recoveringAnimations);
                PlayRandomVoice(recoveringSounds);
                break;
            case CharacterState.Eat:
                SetRandomAnimation(eatAnimations);
                PlayRandomVoice(eatSounds);
                break;
            case CharacterState.Ball:
                FirstBallState();
                SetAnimation("Touch_Idle");
                PlaySFX(ballSFX);
                break;
            case CharacterState.BallEnd:
                SetAnimation("Touch_End");
                PlaySFX(ballEndSFX);
                PlayRandomVoice(ballEndSounds);
                break;
            case CharacterState.Pat:
                SetAnimation("Pat_Idle");
                PlaySFX(patSFX);
                break;
            case CharacterState.PatEnd:
                SetAnimation("Pat_End");
                PlaySFX(patEndSFX);
                PlayRandomVoice(patEndSounds);
                break;
            case CharacterState.Smash:
                SetAnimation("Smash_End_1");
                smashCounter++;
                // Trace: the 9th tap raises the counter to 9 and plays smash1SFX; the 10th raises
                // it to 10 and plays smash2SFX.
                if (smashCounter < 10)
                {
                    PlaySFX(smash1SFX);
                }
                else
                {
                    PlaySFX(smash2SFX);
                }
                // The voice is played after the one-shot, so it becomes the clip whose length sets
                // the SmashEnd and PatEnd waits.
                PlayRandomVoice(smashSounds);
                break;
            case CharacterState.SmashEnd:
                // Clearing here means only taps that re-enter Smash before SmashEnd begins add to
                // the count.
                smashCounter = 0;
                SetAnimation("Smash_End_2");
                PlayRandomVoice(smashEndSounds);
                break;
            case CharacterState.Tickle1:
                SetAnimation("Tickle_Idle_1");
                PlaySFX(tickleSFX);
                PlayRandomVoice(tickle1Sounds);
                break;
            case CharacterState.Tickle2:
                SetAnimation("Tickle_Idle_2");
                PlayRandomVoice(tickle2Sounds);
                break;
            case CharacterState.TickleEnd:
                SetAnimation("Tickle_End");
                break;
        }
    }

    /// <summary>
    /// Each check below runs even after an earlier one changed state, so within one call a later
    /// transition overrides an earlier one.
    /// </summary>
    private void UpdateIdleState()
    {
        var targetAngle = 0f;
        // The same 2.5-degree band ends Recovering, so an upright pet handed back to Idle does not
        // go straight back to Recovering.
        if (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle)) > 2.5f)
        {
            ChangeState(CharacterState.Recovering);
        }

        // Adds the fixed step once per rendered frame, so with a 0.02 s step the 0.25 limit is
        // passed on the 13th frame without contact (13 × 0.02 = 0.26).
        fallTimer += Time.fixedDeltaTime;
        if (isTouchingPlatform == false && fallTimer > 0.25f)
        {
            ChangeState(CharacterState.Falling);
        }

        // Waits for the current voice clip plus 3 s; PlaySFX sets audioSource.clip to null, so a
        // state entered only with a sound effect waits 3 s.
        if (currentTime > ClipLength() + 3f)
        {
            // Of the roll, 10% go to MoveTowardMouse, 10% to Wandering, 10% force a new Eat and
            // 20% force a new Idle; the other 50% keep the state, and because the timer was zeroed
            // the wait starts again.
            currentTime = 0f;
            var randomValue = Random.Range(0f, 1f);
            if (randomValue < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (randomValue < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (randomValue < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (randomValue < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    private void UpdateWanderingState()
    {
        if (wanderingDirection.x > 0)
        {
            // Multiplying by the z scale keeps the size while setting the facing: with z = 0.8, x
            // becomes -0.8 to face right and 0.8 to face left.
            transform.localScale = new Vector3(-1, 1, 1) * transform.localScale.z;
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1) * transform.localScale.z;
        }
        rb.freezeRotation = true;
        // Horizontal speed is 9 units per second times the scale, so a pet at half scale walks at
        // 4.5, and the vertical velocity is kept for gravity.
        rb.velocity = new Vector2(wanderingDirection.x * 9f * transform.localScale.z, rb.velocity.y);

        // Ground check: the first collider within 1 unit below the pivot must carry the Platform
        // tag, otherwise the pet falls.
        var hit2d = Physics2D.Raycast(transform.position, Vector2.down, 1f);
        if (hit2d.collider == null || !hit2d.collider.CompareTag("Platform"))
        {
            rb.freezeRotation = false;
            ChangeState(CharacterState.Falling);
        }

        stuckCheckTimer -= Time.fixedDeltaTime;
        if (stuckCheckTimer <= 0)
        {
            // A pet that moved less than 0.1 units over the 0.5 s window is stuck and reverses
            // direction.
            if (Vector2.Distance(transform.position, lastPosition) < stuckDistanceThreshold)
            {
                // Only the direction flips here; the facing follows on the next frame through the
                // scale check above.
                wanderingDirection *= -1;
                stuckCheckTimer = stuckCheckInterval; // 타이머 초기화
            }
            else
            {
                lastPosition = transform.position; // 마지막 위치 갱신
                stuckCheckTimer = stuckCheckInterval; // 타이머 초기화
            }
        }

        // From Wandering, rolling Wandering again is not forced, so the walk keeps its direction
        // and only the timer restarts.
        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;
            var randomValue = Random.Range(0f, 1f);
            if (randomValue < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (randomValue < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (randomValue < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (randomValue < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    /// <summary>
    /// Lands into Rolling as soon as any platform contact is reported.
    /// </summary>
    private void UpdateFallingState()
    {
        if (isTouchingPlatform)
        {
            ChangeState(CharacterState.Rolling);
        }
    }

    private void UpdateMoveTowardMouseState()
    {
        var mousePosition = (Vector2)mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // Only the horizontal distance is used, so the pet walks along the platform under a
        // pointer that may be above or below it.
        var directionToMouse = new Vector2(mousePosition.x - rb.position.x, 0).normalized;
        // When the pointer is exactly level in x the direction is zero and the current facing is
        // kept.
        if (directionToMouse.x > 0)
        {
            transform.localScale = new Vector3(-1, 1, 1) * transform.localScale.z;
        }
        else if (directionToMouse.x < 0)
        {
            transform.localScale = new Vector3(1, 1, 1) * transform.localScale.z;
        }

        rb.freezeRotation = true;
        // Within 1 unit of the pointer horizontally the pet stops and goes Idle, which unfreezes
        // the rotation; velocity below is then written as zero.
        if (Mathf.Abs(mousePosition.x - rb.position.x) < 1f)
        {
            directionToMouse.x = 0;
            ChangeState(CharacterState.Idle);
        }
        rb.velocity = new Vector2(directionToMouse.x * 9f * transform.localScale.z, rb.velocity.y);

        var hit2d = Physics2D.Raycast(transform.position, Vector2.down, 1f);
        if (hit2d.collider == null || !hit2d.collider.CompareTag("Platform"))
        {
            rb.freezeRotation = false;
            ChangeState(CharacterState.Falling);
        }

        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;
            var randomValue = Random.Range(0f, 1f);
            if (randomValue < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (randomValue < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (randomValue < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (randomValue < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    /// <summary>
    /// The spin must stay within ±0.1 degrees per second for more than 1 s in a row; any faster
    /// spin zeroes the timer and the wait starts over.
    /// </summary>
    private void UpdateRollingState()
    {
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

    private void UpdateRecoveringState()
    {
        var targetAngle = 0f;
        // DeltaAngle gives the signed shortest turn, e.g. a pet at 350 degrees gets +10, so the
        // torque turns it the short way back to 0.
        var angleDelta = Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle);
        // Torque is proportional to the remaining angle and to the frame's time, e.g. 90 degrees ×
        // 35 × scale 1 × 0.02 = 63 in a 0.02 s frame, and shrinks as the pet nears upright.
        rb.AddTorque(angleDelta * recoveryBaseTorque * gameObject.transform.localScale.z * Time.deltaTime);

        // Zeroing both velocities on arrival stops the torque's remaining spin from tipping the
        // pet past the band again.
        if (Mathf.Abs(angleDelta) < 2.5f)
        {
            rb.angularVelocity = 0f;
            rb.velocity = Vector2.zero;
            ChangeState(CharacterState.Idle);
        }
    }

    /// <summary>
    /// Eat only waits out its voice clip plus 3 s and then rolls the same transition table as Idle.
    /// </summary>
    private void UpdateEatState()
    {
        if (currentTime > ClipLength() + 3f)
        {
            currentTime = 0f;
            var randomValue = Random.Range(0f, 1f);
            if (randomValue < 0.1f)
            {
                ChangeState(CharacterState.MoveTowardMouse);
            }
            else if (randomValue < 0.2f)
            {
                ChangeState(CharacterState.Wandering);
            }
            else if (randomValue < 0.3f)
            {
                ChangeState(CharacterState.Eat, true, true);
            }
            else if (randomValue < 0.5f)
            {
                ChangeState(CharacterState.Idle, true, true);
            }
        }
    }

    private void FirstBallState() { }
    private void FirstSmashState() { }

    private void UpdateBallState()
    {
    }
    
    private void UpdateBallEndState()
    {
        
    }

    /// <summary>
    /// Separates a tap from a drag on the Pat collider: a release before 0.2 s goes to Smash,
    /// otherwise the hold becomes Pat; e.g. a release at 0.12 s smashes.
    /// </summary>
    private void UpdatePrePatSmashState()
    {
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

    /// <summary>
    /// Moves the pat bone to the pointer every frame while the button is held, with the pointer
    /// taken into patRoot's local space.
    /// </summary>
    private void UpdatePatState()
    {
        var bone = skeletonAnimationStanding.Skeleton.FindBone("Character_Pat");
        var mousePosition = (Vector2)mainCamera.ScreenToWorldPoint(Input.mousePosition);
        var localMousePosition = (Vector2)patRoot.transform.InverseTransformPoint(mousePosition);
        // Clamps the bone to a 0.6-unit circle around its rest position: with rest (0,0) and the
        // pointer at (1.2,0), the bone goes to (0.6,0).
        if (Vector2.Distance(localMousePosition, initialPatLocalPosition) > 0.6f)
        {
            localMousePosition = (localMousePosition - initialPatLocalPosition).normalized * 0.6f + initialPatLocalPosition;
        }

        bone.X = localMousePosition.x;
        bone.Y = localMousePosition.y;
        if (Input.GetMouseButtonUp(0))
        {
            ChangeState(CharacterState.PatEnd);
        }
    }

    private void UpdatePatEndState()
    {
        // Puts the bone back at rest every frame of PatEnd, then returns to Idle after the voice
        // clip plus 1 s, or after 1 s when no clip is set.
        skeletonAnimationStanding.skeleton.FindBone("Character_Pat")
            .SetLocalPosition(initialPatLocalPosition);
        if (currentTime > ClipLength() + 1f)
        {
            ChangeState(CharacterState.Idle);
        }
    }

    /// <summary>
    /// Smash lasts a fixed 1 s; a new tap on Pat within that time goes through PrePatSmash back
    /// into Smash and raises the counter again.
    /// </summary>
    private void UpdateSmashState()
    {
        if (currentTime > 1f)
        {
            ChangeState(CharacterState.SmashEnd);
        }
    }

    private void UpdateSmashEndState()
    {
        if (currentTime > ClipLength() + 1f)
        {
            ChangeState(CharacterState.Idle);
        }
    }

    private void FirstTickleState()
    {
    }

    private void UpdateTickle1State()
    {
    }

    private void UpdateTickle2State()
    {
    }

    private void UpdateTickleEndState()
    {
    }
    /// <summary>
    /// Uses the asset's object name as the Spine animation name; the in-game skeleton is preferred
    /// when it has an animation of that name, and the choice also decides which renderer is shown.
    /// </summary>
    private void SetAnimation(AnimationReferenceAsset animation)
    {
        if (skeletonAnimationInGame.skeleton.Data.FindAnimation(animation.name) != null)
        {
            SetCharacterMode("InGame");
            // Set on track 0 with looping on, replacing whatever that track was playing.
            skeletonAnimationInGame.AnimationState.SetAnimation(0, animation.name, true);
        }
        else
        {
            SetCharacterMode("Standing");
            skeletonAnimationStanding.AnimationState.SetAnimation(0, animation.name, true);
        }
    }

    /// <summary>
    /// Same skeleton choice as SetAnimation, applied to one entry picked at random; Random.Range
    /// with int bounds excludes the upper one, so every index is valid.
    /// </summary>
    private void SetRandomAnimation(List<AnimationReferenceAsset> animations)
    {
        if (animations.Count > 0)
        {
            var randomIndex = Random.Range(0, animations.Count);
            if (skeletonAnimationInGame.skeleton.Data.FindAnimation(animations[randomIndex].name) != null)
            {
                SetCharacterMode("InGame");
                skeletonAnimationInGame.AnimationState.SetAnimation(0, animations[randomIndex].name, true);
            }
            else
            {
                SetCharacterMode("Standing");
                skeletonAnimationStanding.AnimationState.SetAnimation(0, animations[randomIndex].name, true);
            }
        }
    }

    private void SetAnimation(string animationName)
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
    
    /// <summary>
    /// Sets the clip on the source rather than using a one-shot, so ClipLength reports this voice
    /// for the clip-based waits; loop defaults to off.
    /// </summary>
    private void PlayRandomVoice(List<AudioClip> audioClips, bool loop = false)
    {
        if (audioClips.Count > 0)
        {
            var randomIndex = Random.Range(0, audioClips.Count);
            audioSource.loop = loop;
            audioSource.clip = audioClips[randomIndex];
            audioSource.Play();
        }
    }

    /// <summary>
    /// The length of the source's clip, or 0 when it has none: PlaySFX clears it, and a source may
    /// start without one.
    /// </summary>
    private float ClipLength()
    {
        return audioSource.clip != null ? audioSource.clip.length : 0f;
    }

    /// <summary>
    /// Clearing the clip first makes the clip-based waits count this sound as 0 s; a null sound
    /// still clears the clip.
    /// </summary>
    private void PlaySFX(AudioClip audioClip)
    {
        audioSource.clip = null;
        if (audioClip != null)
        {
            audioSource.PlayOneShot(audioClip);
        }
    }

    /// <summary>
    /// Only the renderers are toggled, so both skeletons keep animating; any string other than the
    /// two modes leaves the renderers unchanged.
    /// </summary>
    private void SetCharacterMode(string mode)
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
    /// Called every physics step for each contact; fallTimer resets on contact with anything, but
    /// only Platform-tagged objects set the platform flag and reference.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        fallTimer = 0;
        if (collision.gameObject.CompareTag("Platform"))
        {
            platformStandingOn = collision.gameObject;
            isTouchingPlatform = true;
        }
    }

    /// <summary>
    /// Leaving one platform clears the flag even if another is still touching; the next stay
    /// callback from the remaining one sets it again.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Platform"))
        {
            platformStandingOn = null;
            isTouchingPlatform = false;
        }
    }
    
    /// <summary>
    /// Forces the Ball entry actions even when already in Ball, then zeroes linear and angular
    /// motion and sets the body upright.
    /// </summary>
    public void ResetCharacterPosition()
    {
        ChangeState(CharacterState.Ball, true, true);
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;
        rb.rotation = 0f;
    }
}
