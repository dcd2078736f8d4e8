/*
 * Drives the player character as a state machine on top of a Unity CharacterController. Update
 * reads keyboard or mobile inputs each frame and turns them into jumps, shots and action calls on
 * a nearby usable object. FixedUpdate then builds the velocity, moves the controller and runs the
 * current state's update, which picks the next state from grounding and input. Every change of
 * state goes through the State property, which calls the old state's exit handler, switches state,
 * calls the new state's enter handler and plays the matching animation. Ladders, ropes, slides and
 * death slides are entered from outside through public methods and share the path parameter
 * ladderT and the movement flags that the handlers toggle.
 */
using UnityEngine;
using System;

/// <summary>
/// Signature for events that report this character, such as PlayerJump.
/// </summary>
public delegate void MainCharacterDelegate(MainCharacter character);

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AnimationManager))]
public class MainCharacter : MonoBehaviour
{
    public const float MinBowAngle = -0.5235988f; // -30 degrees
    public const float MaxBowAngle = 1.0471976f;  // 60 degrees
    /// <summary>
    /// Radians per second that the bow rises while shoot is held, so sweeping from MinBowAngle to
    /// MaxBowAngle (90 degrees at 60 degrees per second) takes 1.5 s.
    /// </summary>
    public const float BowAngleChangePerSec = 1.0471976f;
    /// <summary>
    /// Size of the pooled arrow ring; the eleventh shot reuses the first arrow object.
    /// </summary>
    public const int NumArrowsCached = 10;

    /// <summary>
    /// Seconds after letting go of a rope before CanTraverseRope allows a rope to be grabbed again.
    /// </summary>
    private const float TimeBetweenRopeCatches = 1.0f;
    /// <summary>
    /// Seconds an action-sensitive object stays registered after its last assignment through
    /// ActionSensitiveObj; UpdateActionSensitive drops it after that.
    /// </summary>
    private const float TimeToForgetActionSensitiveObj = 0.15f;

    /// <summary>
    /// Values double as indices into animationNames; Count is a sentinel that sizes that array and
    /// is never a real state.
    /// </summary>
    public enum PlayerState {
        Idle,
        Run,
        PrepareJump,
        Jump,
        Falling,
        ClimbingLadder,
        TraversingRope,
        UseSlide,
        UseDeathSlide,
        Shooting,
        Swim,
        Dying,
        Win,
        Count
    }

    /// <summary>
    /// Raised after Jump, EnemyJump or SpringJump has switched to the Jump state and set the upward
    /// speed.
    /// </summary>
    public event MainCharacterDelegate PlayerJump;

    /// <summary>
    /// Per-frame input snapshot that UpdateInputs writes from the axes or from the mobile controls;
    /// action is derived from vertical input, not read from a button.
    /// </summary>
    public class Inputs
    {
        public float horizontal = 0.0f;
        public float vertical = 0.0f;
        public bool jump = false;
        public bool shoot = false;
        public bool action = false;

        /// <summary>
        /// Used while inputs are unavailable (Dying, Win), so no stale jump or shoot press keeps
        /// firing.
        /// </summary>
        public void Reset()
        {
            horizontal = 0.0f;
            vertical = 0.0f;
            jump = false;
            shoot = false;
            action = false;
        }
    };

	/// <summary>
	/// Speeds are world units per second and accelerations are units per second squared; all can be
	/// tuned in the Inspector.
	/// </summary>
	public float runSpeed                   = 20.0f;
    public float accelerationOnTheGround    = 100.0f;
    public float accelerationInAir		    = 25.0f;
    public float gravity                    = 60.0f;
	public float initialJumpVel			    = 25.0f;
    /// <summary>
    /// Zero skips the PrepareJump state and jumps at once.
    /// </summary>
    public float prepareJumpTime            = 0.0f;
	public float ladderSpeed			    = 10.0f;
    public float ropeSpeed                  = 10.0f;
    public float slidesSpeed                = 30.0f;
    public float slidesAcceleration         = 30.0f;
    public float defaultRespawnTimeWhenDying = 1.0f;
    public float swimSpeed                  = 15.0f;
    public float accelerationInWater        = 40.0f;
    /// <summary>
    /// Upward speed added to the current velocity when leaving the Swim state.
    /// </summary>
    public float extraJumpWhenOutOfTheWater = 15.0f;
    /// <summary>
    /// Seconds after Respawn during which Die is ignored.
    /// </summary>
    public float invulnerabilityTimeAfterRespawn = 2.0f;

    /// <summary>
    /// Animation names, mapped to states by SetupAnimations; by default falling reuses the jump
    /// animation.
    /// </summary>
    public string idleAnimation             = "Idle";
    public string runAnimation              = "Run";
    public string prepareJumpAnimation      = "PrepareJump";
    public string jumpAnimation             = "Jump";
    public string fallAnimation             = "Jump";
    public string dyingAnimation            = "Dying";
    public string winAnimation              = "Win";
    public string climbingLadderAnimation   = "ClimbingLadder";
    public string traversingRopeAnimation   = "TraversingRope";
    public string useDeathSlideAnimation    = "UseDeathSlide";
    public string useSlideAnimation         = "UseSlide";
    public string shootingAnimation         = "Shooting";
    public string swimAnimation             = "Swim";

    public GameObject arrowPrefab;
    
    public AudioClip jumpClip;
    public AudioClip springJumpClip;
    public AudioClip dinoJumpClip;
    public AudioClip collectFootprintClip;
    public AudioClip deathClip;
    public AudioClip splashWaterClip;
    public AudioClip shootArrowClip;
    public AudioClip enterLadderClip;
    public AudioClip enterSlideClip;
    public AudioClip checkpointClip;

    /// <summary>
    /// The velocity the character makes itself, before UpdateMovement adds any moving-platform
    /// speed.
    /// </summary>
    public Vector2 LocalVelocity { get { return localVelocity; } }

    private LevelManager levelManager;
    private CharacterController controller;
    private AnimationManager animManager;
    private HUDScreen hud;

    public MobileControls mobileControls;
    /// <summary>
    /// Working copy of the mobile button layout; each change is pushed back through
    /// SetButtonConfig.
    /// </summary>
    public MobileControls.ButtonConfig mobileButtonsConfig = MobileControls.ButtonConfig.DefaultConfig;
    private bool useMobileInputs;
    private Inputs inputs = new Inputs();
    /// <summary>
    /// localVelocity is the self-driven velocity carried from step to step; velocity is what the
    /// last step actually applied, which is localVelocity plus the platform's horizontal speed.
    /// </summary>
    private Vector2 localVelocity = new Vector2(0.0f, 0.0f);
    private Vector2 velocity = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Flags toggled by the enter and exit handlers: canMoveHorizontal forces horizontal speed to
    /// zero, useGravity stops gravity, and movementRestricted skips UpdateMovement so the slide
    /// updates can move the controller themselves.
    /// </summary>
    private bool canMoveHorizontal = true;
    private bool useGravity = true;
    private bool movementRestricted = false;
    /// <summary>
    /// True from Swim() until the Swim state is left; selects swim movement and the rotated facing
    /// logic.
    /// </summary>
    private bool swimming = false;
    /// <summary>
    /// Radians, kept between MinBowAngle and MaxBowAngle while shooting.
    /// </summary>
    private float bowAngle = MinBowAngle;

    private string[] animationNames;
    private IUsable actionSensitiveObj;
    /// <summary>
    /// Seconds since ActionSensitiveObj was last assigned, advanced by frame time.
    /// </summary>
    private float timeSinceLastActionSensitiveObj = 0.0f;

    /// <summary>
    /// Objects register here to receive OnExecuteAction and must keep reassigning within
    /// TimeToForgetActionSensitiveObj or they are dropped. The mobile up/down buttons show only
    /// while the object is a Ladder.
    /// </summary>
    public IUsable ActionSensitiveObj
    {
        get { return actionSensitiveObj;  }
        set
        {
            actionSensitiveObj = value;
            timeSinceLastActionSensitiveObj = 0.0f;
            // The as-cast yields null for a null value and for any object that is not a Ladder, so
            // clearing the property also hides the buttons.
            if (value as Ladder == null)
                mobileButtonsConfig.upDown = false;
            else
                mobileButtonsConfig.upDown = true;
            mobileControls.SetButtonConfig(mobileButtonsConfig);
        }
    }

    public float Height
    {
        get { return controller.height; }
    }

    /// <summary>
    /// ExitState runs while the old state is still current and is told the new one; EnterState runs
    /// after the switch and is told the old one. Assigning the current value does nothing, so no
    /// handler reruns and the animation is not restarted. Setting State inside a handler nests a
    /// second transition.
    /// </summary>
    public PlayerState State
    {
        get { return state; }
        set
        {
            if (state != value)
            {
                ExitState(value);
                PlayerState oldState = state;
                state = value;
                EnterState(oldState);
                // Needs animationNames, which SetupAnimations fills, so no state change may happen
                // before Start.
                animManager.Play(animationNames[(int)state]);
            }
        }
    }
    private PlayerState state = PlayerState.Idle;

    private Ladder ladder;
    /// <summary>
    /// Normalised position along the active ladder, rope, slide or death slide; all four share it
    /// and each exit resets it to 0.
    /// </summary>
    private float ladderT = 0.0f;
    /// <summary>
    /// Set when leaving a ladder, rope, slide or death slide, and it blocks grabbing a ladder, rope
    /// or death slide until vertical input returns to exactly zero.
    /// </summary>
    private bool justClimbedDownALadder = false;

    private Rope rope;

    private DeathSlide deathSlide;

    private Slide slide;
    private float currSlideSpeed = 0.0f;

    /// <summary>
    /// Counts down each fixed step; a rope may be grabbed again once it is zero or below.
    /// </summary>
    private float timeToGrabRopeAgain = 0.0f;

    /// <summary>
    /// Counts up each fixed step from zero, so the invulnerability window also covers the first
    /// seconds after the scene starts.
    /// </summary>
    private float timeSinceLastRespawn = 0.0f;

	private CollisionFlags collisionFlags; 
	/// <summary>
	/// Last collider touched with a floor-like normal; used to find a moving platform under the
	/// character.
	/// </summary>
	private Collider lastGround;
    private AudioSource audioSource;

    private Arrow[] arrows = new Arrow[NumArrowsCached];
    /// <summary>
    /// Index of the arrow that the next shot uses and that UpdateShooting aims.
    /// </summary>
    private int nextArrow = 0;
    private bool canUseBow = false;

    /// <summary>
    /// Countdown shared by PrepareJump (jump delay) and Dying (respawn delay), which are never
    /// active at the same time.
    /// </summary>
    private float timer = 0.0f;
    private int numFootprints = 0;

    /// <summary>
    /// The HUD is refreshed only when the count actually changes.
    /// </summary>
    public int NumFootprints
    {
        get { return numFootprints; }
        set 
        {
            if (value != numFootprints)
            {
                numFootprints = value;
                UpdateHUD();
            }
        }
    }

    /// <summary>
    /// Also toggles the mobile shoot button; setting the same value leaves the controls alone.
    /// </summary>
    public bool CanUseBow
    {
        get { return canUseBow;  }
        set 
        {
            if (canUseBow != value)
            {
                canUseBow = value;
                mobileButtonsConfig.shoot = value;
                mobileControls.SetButtonConfig(mobileButtonsConfig);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // RequireComponent on the class guarantees these two components; an AudioSource is added
        // at runtime if none exists.
        controller = GetComponent<CharacterController>();
        animManager = GetComponent<AnimationManager>();
            
		audioSource = GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}

        // Found by type in the scene; respawning and HUD updates go through these later.
        levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        hud = FindObjectOfType(typeof(HUDScreen)) as HUDScreen;

        // Must run before any State assignment, because the State setter indexes animationNames.
        SetupAnimations();
        SetupArrows();
        SetupInput();

        DebugUtils.Assert(levelManager != null, "Some of the necessary objects couldn't be found. The player may crash"
            + " the game or not behave as expected");
    }

    void Update ()
    {
		// While paused, inputs are not sampled, so presses made during the pause are not acted on.
		if (Time.timeScale == 0.0f)
		{
			return;
		}

        UpdateInputs();
    }

    void FixedUpdate()
    {
        // Movement runs before the state update, so the grounding checks see the result of this
        // step's Move.
        float deltaTime = Time.fixedDeltaTime;

        UpdateMovement(deltaTime);
        UpdateState(deltaTime);
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // 0.7071067 is cos 45 degrees, so only surfaces whose normal is within 45 degrees of
        // straight up count as ground.
        if (hit.normal.y > 0.7071067f)
        {
            lastGround = hit.collider;
        }

        GameObject gameObj = hit.gameObject;
        // A destructible platform is notified when touched from any side, not only when stood on.
        DestructiblePlatform platform = gameObj.GetComponent<DestructiblePlatform>();
        if (platform != null)
        {
            platform.OnTouched(this);
        }
    }

    /// <summary>
    /// Runs the current state's update, which may change State; facing, the rope cooldown and the
    /// respawn timer still advance afterwards in the same step.
    /// </summary>
    private void UpdateState(float deltaTime)
    {
        switch (state)
        {
            case PlayerState.Idle:
                UpdateIdle(deltaTime);
                break;
            case PlayerState.Run:
                UpdateRun(deltaTime);
                break;
            case PlayerState.PrepareJump:
                UpdatePrepareJump(deltaTime);
                break;
            case PlayerState.Jump:
                UpdateJump(deltaTime);
                break;
            case PlayerState.Falling:
                UpdateFalling(deltaTime);
                break;
            case PlayerState.ClimbingLadder:
                UpdateClimbingLadder(deltaTime);
                break;
            case PlayerState.TraversingRope:
                UpdateTraversingRope(deltaTime);
                break;
            case PlayerState.UseSlide:
                UpdateUseSlide(deltaTime);
                break;
            case PlayerState.UseDeathSlide:
                UpdateUseDeathSlide(deltaTime);
                break;
            case PlayerState.Shooting:
                UpdateShooting(deltaTime);
                break;
            case PlayerState.Swim:
                UpdateSwim(deltaTime);
                break;
            case PlayerState.Dying:
                UpdateDying(deltaTime);
                break;
            case PlayerState.Win:
                UpdateWin(deltaTime);
                break;
            default:
                DebugUtils.Assert(false, "Error! Unknown player state: " + state);
                Debug.LogError("Error! Unknown player state: " + state);
                break;
        }

        UpdateAnimDirection();

        // Keeps going below zero; CanTraverseRope only checks for zero or below.
        timeToGrabRopeAgain -= deltaTime;

        timeSinceLastRespawn += deltaTime;
    }

    private void UpdateAnimDirection()
    {
        // Facing changes only while moving, so it stays as it was when the character stops.
        // Normally SwapX set means moving right; while swimming the body is turned 90 degrees, so
        // SwapY makes the same choice.
        if (localVelocity.x != 0.0f)
        {
            if (!swimming)
            {
                animManager.SwapX = localVelocity.x >= 0.0f;
                animManager.SwapY = false;
            }
            else
            {
                animManager.SwapY = localVelocity.x >= 0.0f;
                animManager.SwapX = false;
            }
        }
    }

    /// <summary>
    /// Only states with setup work have an entry handler; the others need none.
    /// </summary>
    private void EnterState(PlayerState oldState)
    {
        switch(state)
        {
            case PlayerState.ClimbingLadder:
                EnterClimbingLadderState(oldState);
                break;
            case PlayerState.TraversingRope:
                EnterTraversingRopeState(oldState);
                break;
            case PlayerState.UseSlide:
                EnterUseSlideState(oldState);
                break;
            case PlayerState.UseDeathSlide:
                EnterUseDeathSlideState(oldState);
                break;
            case PlayerState.Shooting:
                EnterShootingState(oldState);
                break;
            case PlayerState.Swim:
                EnterSwimState(oldState);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called before the state changes, so this switch is on the state being left.
    /// </summary>
    private void ExitState(PlayerState newState)
    {
        switch (state)
        {
            case PlayerState.ClimbingLadder:
                ExitClimbingLadderState(newState);
                break;
            case PlayerState.TraversingRope:
                ExitTraversingRopeState(newState);
                break;
            case PlayerState.UseSlide:
                ExitUseSlideState(newState);
                break;
            case PlayerState.UseDeathSlide:
                ExitUseDeathSlideState(newState);
                break;
            case PlayerState.Shooting:
                ExitShootingState(newState);
                break;
            case PlayerState.Swim:
                ExitSwimState(newState);
                break;
            default:
                break;
        }
    }
    
    private void SetupAnimations()
    {
        // Sized by the Count sentinel, so each real state has one slot.
        animationNames = new string[(int)PlayerState.Count];
        animationNames[(int)PlayerState.Idle] = idleAnimation;
        animationNames[(int)PlayerState.Run] = runAnimation;
        animationNames[(int)PlayerState.PrepareJump] = prepareJumpAnimation;
        animationNames[(int)PlayerState.Jump] = jumpAnimation;
        animationNames[(int)PlayerState.Falling] = fallAnimation;
        animationNames[(int)PlayerState.ClimbingLadder] = climbingLadderAnimation;
        animationNames[(int)PlayerState.TraversingRope] = traversingRopeAnimation;
        animationNames[(int)PlayerState.UseSlide] = useSlideAnimation;
        animationNames[(int)PlayerState.UseDeathSlide] = useDeathSlideAnimation;
        animationNames[(int)PlayerState.Shooting] = shootingAnimation;
        animationNames[(int)PlayerState.Swim] = swimAnimation;
        animationNames[(int)PlayerState.Dying] = dyingAnimation;
        animationNames[(int)PlayerState.Win] = winAnimation;
    }

    private void SetupArrows()
    {
        // Pools NumArrowsCached arrows, spawned inactive at the character under a new container
        // object, so shooting never instantiates.
        GameObject arrowContainer = new GameObject("ArrowContainer");
        for (int i = 0; i < NumArrowsCached; i++)
        {
            GameObject arrow = GameObject.Instantiate(arrowPrefab, transform.position, transform.rotation) as GameObject;
            arrow.transform.parent = arrowContainer.transform;
            arrows[i] = arrow.GetComponent<Arrow>();
            arrow.active = false;
            DebugUtils.Assert(arrows[i] != null, "Error! Our arrow prefab doesn't have an Arrow component?!");
        }
    }

    private void SetupInput()
    {
        // Mobile controls are used only on Android and iOS players; elsewhere the Input axes are
        // read.
        useMobileInputs = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        mobileControls = FindObjectOfType(typeof(MobileControls)) as MobileControls;

        DebugUtils.Assert(!useMobileInputs || mobileControls != null, "Couldn't find the mobile controls!");
    }

    private void UpdateInputs()
    {
        // Holds the previous frame's action flag, so OnExecuteAction fires only on the frame
        // vertical input first passes 0.5 in size, not on every frame it is held.
        bool lastActionUpdated = inputs.action;

        if (InputsAvailableInState(state))
        {
            if (!useMobileInputs)
            {
                inputs.horizontal = Input.GetAxisRaw("Horizontal");
                inputs.vertical = Input.GetAxisRaw("Vertical");
                // Buttons are read as held, so StartJump and StartShooting are called on every
                // frame they are held, and their own state checks stop repeats.
                inputs.jump = Input.GetAxisRaw("Jump") > 0.5f;
                inputs.shoot = Input.GetAxisRaw("Fire1") > 0.5f;
            }
            else
            {
                mobileControls.FillInputs(inputs);
            }

            // Example: vertical 0.8 or -0.8 sets action, while 0.3 does not.
            inputs.action = inputs.vertical > 0.5f || inputs.vertical < -0.5f;
        }
        else
        {
            inputs.Reset();
        }

        if (inputs.jump)
        {
            StartJump();
        }
        if (inputs.shoot)
        {
            StartShooting();
        }

        if (actionSensitiveObj != null && inputs.action && !lastActionUpdated)
        {
            actionSensitiveObj.OnExecuteAction(this);
        }
        UpdateActionSensitive();
    }

    private bool InputsAvailableInState(PlayerState state)
    {
        bool available = state != PlayerState.Dying && state != PlayerState.Win;
        return available;
    }

    private void UpdateActionSensitive()
    {
        // Cleared once vertical input is exactly zero; after that it stays false until an exit
        // handler sets it again.
        justClimbedDownALadder = justClimbedDownALadder && inputs.vertical != 0.0f;

        // Uses frame time because this runs from Update, not FixedUpdate.
        timeSinceLastActionSensitiveObj += Time.deltaTime;
        if (timeSinceLastActionSensitiveObj > TimeToForgetActionSensitiveObj)
        {
            // Only a Ladder shows the up/down buttons, so only its expiry hides them.
            if (actionSensitiveObj as Ladder != null)
            {
                mobileButtonsConfig.upDown = false;
                mobileControls.SetButtonConfig(mobileButtonsConfig);
            }
            actionSensitiveObj = null;
        }
    }

    private void UpdateIdle(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Idle, "Calling the wrong update function!");

        // Both checks run, so if the character leaves the ground while starting to move, the later
        // Jump or Falling assignment overrides Run.
        if (localVelocity.x != 0.0f)
        {
            State = PlayerState.Run;
        }
		if (!controller.isGrounded)
		{
            // Airborne and rising means Jump, otherwise Falling.
            if (velocity.y > 0.0f)
            {
			    State = PlayerState.Jump;
            }
            else
            {
                State = PlayerState.Falling;
            }
		}
    }

    private void UpdateRun(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Run, "Calling the wrong update function!");

        if (localVelocity.x == 0.0f)
        {
            State = PlayerState.Idle;
        }
		if (!controller.isGrounded)
		{
            if (localVelocity.y > 0.0f)
            {
			    State = PlayerState.Jump;
            }
            else
            {
			    State = PlayerState.Falling;
            }
		}
    }

    /// <summary>
    /// On the ground, jumps start from Idle, Run or PrepareJump; off the ground, they are allowed
    /// only to leap off a rope, ladder, slide or death slide.
    /// </summary>
    public bool CanJump()
    {
        bool canJump;
        if (controller.isGrounded)
            canJump = state == PlayerState.Idle || state == PlayerState.Run || state == PlayerState.PrepareJump;
        else
            canJump = state == PlayerState.TraversingRope || state == PlayerState.ClimbingLadder || state == PlayerState.UseDeathSlide || state == PlayerState.UseSlide;
        return canJump;
    }

    /// <summary>
    /// Bounces from springs and enemies work in any state, mid-air included, except Win and Dying.
    /// </summary>
    public bool CanDoSpringJump()
    {
        bool canJump = state != PlayerState.Win && state != PlayerState.Dying;
        return canJump;
    }

    protected void StartJump()
    {
		// Leaving out PrepareJump stops a held jump button from restarting the timer on every
		// frame. Example: with prepareJumpTime 0.2 the state becomes PrepareJump, and
		// UpdatePrepareJump calls Jump 0.2 s later.
		if (CanJump() && state != PlayerState.PrepareJump)
		{
            if (prepareJumpTime > 0.0f)
            {
                State = PlayerState.PrepareJump;
                timer = prepareJumpTime;
            }
            else
            {
                Jump();
            }
		}
    }
	
	public void Jump()
	{
		if (CanJump()) 
		{
			// The state changes before the speed is set, so exit handlers that alter
			// localVelocity, such as leaving Swim, are overridden by the jump speed.
			State = PlayerState.Jump;
			// With the defaults (25 up, gravity 60) the rise lasts about 0.42 s and peaks about
			// 5.2 units higher, since 25 squared over 120 is about 5.2.
			localVelocity.y = initialJumpVel;
			if (jumpClip != null && !MusicController.muteSounds)
			{
				audioSource.PlayOneShot(jumpClip);
			}

            if (PlayerJump != null)
                PlayerJump(this);
        }
	}

	public void EnemyJump()
	{
        if (CanDoSpringJump()) 
		{
			// Same launch speed as a normal jump, but it skips CanJump and plays its own sound.
			State = PlayerState.Jump;
			localVelocity.y = initialJumpVel;
			if (dinoJumpClip != null && !MusicController.muteSounds) 
			{
				audioSource.PlayOneShot(dinoJumpClip);
			}

            if (PlayerJump != null)
                PlayerJump(this);
		}
	}

	public void SpringJump(float initialSpeed)
	{
		if (CanDoSpringJump())
		{
			State = PlayerState.Jump;
			// The caller supplies the launch speed.
			localVelocity.y = initialSpeed;
			if (springJumpClip != null && !MusicController.muteSounds) 
			{
				audioSource.PlayOneShot(springJumpClip);
			}

            if (PlayerJump != null)
                PlayerJump(this);
		}
	}

	private void UpdatePrepareJump(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.PrepareJump, "Calling the wrong update function!");

        // Jump checks CanJump again, so the leap happens only if it is still allowed when the
        // timer runs out.
        timer -= deltaTime;
        if (timer <= 0.0f)
        {
            Jump();
        }
    }

	private void UpdateJump(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Jump, "Calling the wrong update function!");

        // Both checks run in order: once descending the state becomes Falling, and touching ground
        // then overrides that with Idle in the same step.
        if (state == PlayerState.Jump && velocity.y < 0.0f)
        {
            State = PlayerState.Falling;
        }
        if (controller.isGrounded)
		{
			State = PlayerState.Idle;
		}
	}
	
	private void UpdateFalling(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Falling, "Calling the wrong update function!");

        if (controller.isGrounded)
		{
			State = PlayerState.Idle;
		}
	}

    public bool CanClimbLadder()
    {
        // A ladder can be caught from the ground or in mid-air, but not while on a rope, slide or
        // another ladder.
        bool canClimb = state == PlayerState.Idle || state == PlayerState.Run || state == PlayerState.Falling || state == PlayerState.Jump;
        return canClimb && !justClimbedDownALadder;
    }

    public void ClimbLadder(Ladder ladder, float t)
    {
        if (!CanClimbLadder())
            return;

        // The entry handler clears velocity and switches off gravity and horizontal control before
        // the ladder fields are set.
        State = PlayerState.ClimbingLadder;
        this.ladder = ladder;
        ladderT = t;

        Vector3 ladderPos = ladder.GetPlayerLadderPos(t, this);
        ladderPos.z = transform.position.z;
        // Raised by half the controller height above the point the ladder returns.
        ladderPos.y += 0.5f * controller.height;
        transform.position = ladderPos;

        // Play the audio
        if (enterLadderClip != null && !MusicController.muteSounds)
        {
            audioSource.PlayOneShot(enterLadderClip);
        }
    }

    private void UpdateClimbingLadder(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.ClimbingLadder, "Calling the wrong update function!");
        
        // Pressing down at the bottom or up at the top steps off; the comparisons are exact, so
        // they fire only when ladderT is exactly 0 or 1.
        if ((ladderT == 0.0f && inputs.vertical < 0.0f)
            || (ladderT == 1.0f && inputs.vertical > 0.0f))
        {
            State = PlayerState.Idle;
            return;
        }

        // Example: vertical 1, ladderSpeed 10 and a 0.02 s step give 0.2, which MoveAlongLadder
        // applies to the current ladderT to return the new one.
        float climbingSpeed = inputs.vertical * ladderSpeed;
        float climbingSpeedT = climbingSpeed * deltaTime;
        ladderT = ladder.MoveAlongLadder(climbingSpeedT, ladderT);
        Vector3 pos = ladder.GetPlayerLadderPos(ladderT, this);

        // The climb animation pauses while there is no vertical input, so the character holds its
        // pose.
        if (climbingSpeed == 0.0f)
        {
            animManager.CurrentAnim.Stop();
        }
        else
        {
            animManager.CurrentAnim.Play();
        }

        // The position is set directly rather than through the controller's Move, so colliders do
        // not block climbing.
        transform.position = pos;
    }

    private void EnterClimbingLadderState(PlayerState oldState)
    {
        DebugUtils.Assert(state == PlayerState.ClimbingLadder, "Calling the wrong exit state function!");

        localVelocity = new Vector2(0.0f, 0.0f);
        velocity = new Vector2(0.0f, 0.0f);
        canMoveHorizontal = false;
        useGravity = false;
    }

    private void ExitClimbingLadderState(PlayerState newState)
    {
        DebugUtils.Assert(state == PlayerState.ClimbingLadder, "Calling the wrong exit state function!");

        canMoveHorizontal = true;
        useGravity = true;

		// Uses ladder and ladderT before they are cleared below; puts the character 0.1 above the
		// ladder point, without the half-height lift used on entry.
		Vector3 ladderPos = ladder.GetPlayerLadderPos(ladderT, this);
		ladderPos.y += 0.1f;
		transform.position = ladderPos;
        
        ladder = null;
        ladderT = 0.0f;

        // Blocks an instant regrab until vertical input is released; see UpdateActionSensitive.
        justClimbedDownALadder = true;
    }

    public bool CanTraverseRope()
    {
        bool canTraverse = state == PlayerState.Idle || state == PlayerState.Run || state == PlayerState.Falling || state == PlayerState.Jump;
        // Needs the rope cooldown to have run out as well as the ladder block to be clear.
        canTraverse = canTraverse && timeToGrabRopeAgain <= 0.0f;
        return canTraverse && !justClimbedDownALadder;
    }

    public void TraverseRope(Rope rope, float t)
    {
        if (!CanTraverseRope())
            return;

        State = PlayerState.TraversingRope;
        this.rope = rope;
        // Ropes reuse ladderT and the ladder-style position query.
        ladderT = t;

        Vector3 ropePos = rope.GetPlayerLadderPos(t, this);
        ropePos.z = transform.position.z;
        // Hangs the character half its height below the rope point.
        ropePos.y -= 0.5f * controller.height;
        transform.position = ropePos;
    }

    private void UpdateTraversingRope(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.TraversingRope, "Calling the wrong update function!");

        // Pressing down lets go of the rope.
        if (inputs.vertical < -0.5f)
        {
            State = PlayerState.Idle;
            return;
        }

        // Ropes are traversed with horizontal input, unlike ladders.
        float traversingSpeed = inputs.horizontal * ropeSpeed;
        float traversingSpeedT = traversingSpeed * deltaTime;
        float lastLadderT = ladderT;
        ladderT = rope.MoveAlongLadder(traversingSpeedT, ladderT);
        Vector3 pos = rope.GetPlayerLadderPos(ladderT, this);

        transform.position = pos;

        // Pushing outward while pinned at an end (t was and stays at exactly 0 or 1) drops the
        // character off; otherwise the animation pauses while there is no horizontal input.
        if ((lastLadderT == 1.0f && ladderT == 1.0f && traversingSpeed > 0.0f)
            || (lastLadderT == 0.0f && ladderT == 0.0f && traversingSpeed < 0.0f))
        {
            State = PlayerState.Idle;
        }
        else if (traversingSpeed == 0.0f)
        {
            animManager.CurrentAnim.Stop();
        }
        else
        {
            animManager.CurrentAnim.Play();
        }

        // Faces the input direction, since localVelocity is zero here and UpdateAnimDirection
        // leaves facing alone.
        if (inputs.horizontal != 0.0f)
        {
            animManager.SwapX = inputs.horizontal > 0.0f;
        }
    }

    private void EnterTraversingRopeState(PlayerState oldState)
    {
        DebugUtils.Assert(state == PlayerState.TraversingRope, "Calling the wrong exit state function!");

        localVelocity = new Vector2(0.0f, 0.0f);
        velocity = new Vector2(0.0f, 0.0f);
        canMoveHorizontal = false;
        useGravity = false;
    }

    private void ExitTraversingRopeState(PlayerState newState)
    {
        DebugUtils.Assert(state == PlayerState.TraversingRope, "Calling the wrong exit state function!");

        canMoveHorizontal = true;
        useGravity = true;

        // Starts the rope cooldown, which UpdateState counts down.
        timeToGrabRopeAgain = TimeBetweenRopeCatches;

        rope = null;
        ladderT = 0.0f;

        justClimbedDownALadder = true;
    }

    public bool CanUseSlide()
    {
        // Slides accept entry from mid-air as well as from the ground, and ignore
        // justClimbedDownALadder.
        bool canUse = state == PlayerState.Idle || state == PlayerState.Run || state == PlayerState.Falling || state == PlayerState.Jump;
        return canUse;
    }

    public void UseSlide(Slide slide)
    {
        if (!CanUseSlide())
            return;

        this.slide = slide;
        State = PlayerState.UseSlide;
        ladderT = 0.0f;

        // The entry point on the slide comes from the character's current position, so it can join
        // partway along.
        ladderT = slide.GetSlideT(transform.position);
        Vector3 ladderPos = slide.GetPlayerSlidePos(ladderT, this);
        transform.position = ladderPos;

        if (enterSlideClip != null && !MusicController.muteSounds)
        {
            audioSource.PlayOneShot(enterSlideClip);
        }
    }

    private void UpdateUseSlide(float deltaTime)
    {
        // Speed ramps up by slidesAcceleration until it is capped at slidesSpeed. Example:
        // entering at 10 with acceleration 30 and a 0.02 s step gives 10.6, then 11.2, up to 30.
        currSlideSpeed += slidesAcceleration * deltaTime;
        currSlideSpeed = Mathf.Min(currSlideSpeed, slidesSpeed);

        float climbingSpeedT = currSlideSpeed * deltaTime;
        Vector3 dir;
        // MoveAlongSlide returns the new t and, through dir, this step's displacement, which is
        // applied as it is.
        ladderT = slide.MoveAlongSlide(climbingSpeedT, ladderT, out dir);
        controller.Move(dir);

        // The displacement is rescaled to the current speed and stored, so the character keeps
        // that momentum once UpdateMovement takes over after the slide.
        dir.Normalize();
        dir *= currSlideSpeed;
        localVelocity = new Vector2(dir.x, dir.y);

        // Reaching the end (exactly 1) drops into Falling.
        if (ladderT == 1.0f)
        {
            State = PlayerState.Falling;
        }
    }

    private void EnterUseSlideState(PlayerState oldState)
    {
        DebugUtils.Assert(state == PlayerState.UseSlide, "Calling the wrong exit state function!");

        // Read before velocity is cleared below, so the entry speed carries into the slide.
        currSlideSpeed = velocity.magnitude;

        localVelocity = new Vector2(0.0f, 0.0f);
        velocity = new Vector2(0.0f, 0.0f);
        canMoveHorizontal = false;
        useGravity = false;
        // While set, UpdateMovement is skipped and the slide update moves the controller itself.
        movementRestricted = true;
    }

    private void ExitUseSlideState(PlayerState newState)
    {
        DebugUtils.Assert(state == PlayerState.UseSlide, "Calling the wrong exit state function!");

        canMoveHorizontal = true;
        useGravity = true;
        movementRestricted = false;

        slide = null;
        ladderT = 0.0f;

        justClimbedDownALadder = true;
    }

    public bool CanUseDeathSlide()
    {
        // Only from the ground (Idle or Run), and not right after leaving a ladder, rope or slide.
        bool canUse = state == PlayerState.Idle || state == PlayerState.Run;
        return canUse && !justClimbedDownALadder;
    }

    public void UseDeathSlide(DeathSlide slide)
    {
        if (!CanUseDeathSlide())
            return;

        State = PlayerState.UseDeathSlide;
        deathSlide = slide;
        ladderT = 0.0f;

        // The ride starts at the beginning of the death slide wherever it was touched.
        Vector3 startingPos = deathSlide.GetPlayerSlidePos(0.0f, this);
        transform.position = startingPos;
    }

    private void UpdateUseDeathSlide(float deltaTime)
    {
        // Pressing down lets go mid-ride.
        if (inputs.vertical < -0.5f)
        {
            State = PlayerState.Falling;
            return;
        }

        currSlideSpeed += slidesAcceleration * deltaTime;
        currSlideSpeed = Mathf.Min(currSlideSpeed, slidesSpeed);

        float climbingSpeedT = currSlideSpeed * deltaTime;
        Vector3 dir;
        ladderT = deathSlide.MoveAlongSlide(climbingSpeedT, ladderT, out dir);
        controller.Move(dir);
        
        dir.Normalize();
        dir *= currSlideSpeed;
        localVelocity = new Vector2(dir.x, dir.y);

        if (ladderT == 1.0f)
        {
            State = PlayerState.Falling;
        }
    }

    private void EnterUseDeathSlideState(PlayerState oldState)
    {
        DebugUtils.Assert(state == PlayerState.UseDeathSlide, "Calling the wrong exit state function!");

        localVelocity = new Vector2(0.0f, 0.0f);
        velocity = new Vector2(0.0f, 0.0f);
        // Unlike a slide, a death slide starts from rest.
        currSlideSpeed = 0.0f;
        canMoveHorizontal = false;
        useGravity = false;
        movementRestricted = true;
    }

    private void ExitUseDeathSlideState(PlayerState newState)
    {
        DebugUtils.Assert(state == PlayerState.UseDeathSlide, "Calling the wrong exit state function!");

        canMoveHorizontal = true;
        useGravity = true;
        movementRestricted = false;

        deathSlide = null;
        ladderT = 0.0f;

        justClimbedDownALadder = true;
    }

    public bool CanShoot()
    {
        // Shooting starts only from Idle.
        bool canShoot = state == PlayerState.Idle;
        return canShoot;
    }

    public void StartShooting()
    {
        if (!CanShoot())
            return;

        State = PlayerState.Shooting;

        // Each draw starts at the lowest aim.
        bowAngle = MinBowAngle;
    }

    private void ShootArrow()
    {
        // The ring index advances per shot; after the arrow at index 9 the next one is index 0.
        Arrow arrow = arrows[nextArrow];
        nextArrow = (nextArrow + 1) % NumArrowsCached;

        // SwapX set means facing right; example: bowAngle 0 while facing left gives direction (-1,
        // 0).
        float horDir = animManager.SwapX ? 1.0f : -1.0f;
        Vector2 dir = new Vector2(horDir * Mathf.Cos(bowAngle), Mathf.Sin(bowAngle));
        arrow.Shoot(dir, this);
        State = PlayerState.Idle;

        if (shootArrowClip != null && !MusicController.muteSounds)
        {
            audioSource.PlayOneShot(shootArrowClip);
        }
    }

    private void UpdateShooting(float deltaTime)
    {
        // Releasing shoot fires at the current angle and returns to Idle.
        if (!inputs.shoot)
        {
            ShootArrow();
            return;
        }

        // Example: holding for 0.5 s raises the angle from -30 to 0 degrees.
        bowAngle += deltaTime * BowAngleChangePerSec;
        bowAngle = Mathf.Min(bowAngle, MaxBowAngle);

        Arrow arrow = arrows[nextArrow];

        float horDir = animManager.SwapX ? 1.0f : -1.0f;
        Vector2 dir = new Vector2(horDir * Mathf.Cos(bowAngle), Mathf.Sin(bowAngle));
        // Poses the next arrow on each step to show the current aim.
        arrow.PrepareForShoot(dir, this);
    }

    private void EnterShootingState(PlayerState oldState)
    {
        DebugUtils.Assert(state == PlayerState.Shooting, "Calling the wrong exit state function!");

        // Horizontal speed is held at zero while drawing, so facing stays as it was.
        canMoveHorizontal = false;
    }

    private void ExitShootingState(PlayerState newState)
    {
        DebugUtils.Assert(state == PlayerState.Shooting, "Calling the wrong exit state function!");

        canMoveHorizontal = true;
    }

    public bool CanSwim()
    {
        bool canSwim = state != PlayerState.Win && state != PlayerState.Dying;
        return canSwim;
    }

    public void Swim()
    {
        // The flag stops re-entry while already swimming.
        if (!CanSwim() || swimming)
            return;

        swimming = true;
        State = PlayerState.Swim;
    }

    public void StopSwimming()
    {
        if (state == PlayerState.Swim)
        {
            // Leaving the water goes to Jump, and ExitSwimState adds the upward boost.
            State = PlayerState.Jump;
        }
    }

    /// <summary>
    /// Nothing to do here: UpdateSwimmingMovement handles the motion, and another transition such
    /// as StopSwimming leaves this state.
    /// </summary>
    private void UpdateSwim(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Swim, "Calling the wrong update function!");
    }

    private void EnterSwimState(PlayerState oldState)
    {
        DebugUtils.Assert(state == PlayerState.Swim, "Calling the wrong exit state function!");

        // The body is turned 90 degrees around z while swimming, and SwapY shows facing instead.
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
        animManager.SwapX = false;

        // The mobile layout swaps the jump button for up/down while in the water.
        mobileButtonsConfig.upDown = true;
        mobileButtonsConfig.jump = false;
        mobileControls.SetButtonConfig(mobileButtonsConfig);

        if (splashWaterClip != null && !MusicController.muteSounds)
        {
            audioSource.PlayOneShot(splashWaterClip);
        }
    }

    private void ExitSwimState(PlayerState newState)
    {
        DebugUtils.Assert(state == PlayerState.Swim, "Calling the wrong exit state function!");

        // Clearing the flag here means any way of leaving Swim, death included, returns to normal
        // movement.
        swimming = false;
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        animManager.SwapY = false;

        mobileButtonsConfig.upDown = false;
        mobileButtonsConfig.jump = true;
        mobileControls.SetButtonConfig(mobileButtonsConfig);

        // Added rather than assigned, so the current upward swim speed is kept; example: rising at
        // 5 leaves the water at 20 with the default boost of 15.
        localVelocity += new Vector2(0.0f, extraJumpWhenOutOfTheWater);

        if (splashWaterClip != null && !MusicController.muteSounds)
        {
            audioSource.PlayOneShot(splashWaterClip);
        }
    }

    public void Die()
    {
        Die(defaultRespawnTimeWhenDying);
    }

    public void Die(float respawnTime)
    {
        // Ignored for invulnerabilityTimeAfterRespawn seconds after Respawn, and while already
        // dying.
        if (timeSinceLastRespawn < invulnerabilityTimeAfterRespawn)
            return;

        if (state != PlayerState.Dying)
        {
            State = PlayerState.Dying;
            timer = respawnTime;
            if (deathClip != null && !MusicController.muteSounds)
            {
                audioSource.PlayOneShot(deathClip);
            }
        } 
    }

    private void UpdateDying(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Dying, "Calling the wrong update function!");
        // Once the timer runs out, respawning is requested from the level manager on each step
        // until the state leaves Dying, for example through Respawn.
        timer -= deltaTime;
        if (timer <= 0.0f)
        {
            levelManager.RespawnPlayer();
        }
    }

    public void Win()
    {
        // Inputs are reset in Win and its update does nothing, so the character stays put until an
        // outside call changes the state.
        State = PlayerState.Win;
    }

    private void UpdateWin(float deltaTime)
    {
        DebugUtils.Assert(state == PlayerState.Win, "Calling the wrong update function!");
    }

	// Update the movement.
	// NOTE: Take into account the moving platforms that we're in.
	private void UpdateMovement(float deltaTime)
	{
        // Skipped on slides, whose updates move the controller themselves.
        if (!movementRestricted)
        {
            if (!swimming)
            {
                UpdateHorizontalVel(deltaTime);
                UpdateJumpVel(deltaTime);
            }
            else
            {
                UpdateSwimmingMovement(deltaTime);
            }
            // Copied before the platform speed is added, so that speed applies per step and never
            // builds up in localVelocity.
            velocity = localVelocity;

            UpdateMovingPlatform(deltaTime);

            Vector2 movement = deltaTime * velocity;
            collisionFlags = controller.Move(new Vector3(movement.x, movement.y, 0));
        }
	}

    private void UpdateHorizontalVel(float deltaTime)
    {
        if (!canMoveHorizontal)
        {
            localVelocity.x = 0.0f;
            return;
        }

        // Moves toward the target speed by at most acceleration times the step, snapping onto it
        // rather than overshooting. Example: target 20, current 0, ground acceleration 100 and a
        // 0.02 s step give 2 per step, reaching 20 after 10 steps; in the air it is 0.5 per step.
        float mainVel = inputs.horizontal * runSpeed;
        float acceleration = controller.isGrounded ? accelerationOnTheGround : accelerationInAir;
        float delta = mainVel - localVelocity.x;
        float dVel = Mathf.Sign(delta) * acceleration * deltaTime;
        if (Mathf.Abs(dVel) >= Mathf.Abs(delta))
        {
            dVel = delta;
        }

        localVelocity.x += dVel;
    }

    private void UpdateJumpVel(float deltaTime)
    {
        // Landing cancels fall speed, so it does not build up while standing.
        if (controller.isGrounded && localVelocity.y < 0.0f)
        {
            localVelocity.y = 0.0f;
        }
        // Gravity still applies on the ground, leaving a small downward speed (60 times 0.02 is
        // 1.2 at a 0.02 s step) that keeps the controller pressed to the floor so isGrounded stays
        // true.
        if(useGravity)
        {
            float jumpVel = localVelocity.y;
            jumpVel -= gravity * deltaTime;
            localVelocity.y = jumpVel;
        }
    }

    private void UpdateSwimmingMovement(float deltaTime)
    {
        DebugUtils.Assert(swimming, "Updating the swimming movement but we're not swimming?!");

        // The target velocity in both axes comes from input; gravity is not applied while
        // swimming.
        Vector2 swimVel = new Vector2(inputs.horizontal * swimSpeed, inputs.vertical * swimSpeed);

        float acceleration = accelerationInWater;

        // Update the horizontal vel of the character
        float deltaHor = swimVel.x - velocity.x;
        // Each axis is measured against last step's applied velocity and moves toward its target
        // by at most accelerationInWater times the step, without overshooting.
        float dVelHor = Mathf.Sign(deltaHor) * acceleration * deltaTime;
        if(Mathf.Abs(dVelHor) > Mathf.Abs(deltaHor))
        {
            dVelHor = deltaHor;
        }

        // Update the vertical vel of the character
        float deltaVert = swimVel.y - velocity.y;
        float dVelVert = Mathf.Sign(deltaVert) * acceleration * deltaTime;
        if (Mathf.Abs(dVelVert) > Mathf.Abs(deltaVert))
        {
            dVelVert = deltaVert;
        }

        // The change is added to localVelocity, which UpdateMovement copies into velocity.
        localVelocity += new Vector2(dVelHor, dVelVert);
    }

    private void UpdateMovingPlatform(float deltaTime)
    {
        // Check if we are in a moving platform
        if (controller.isGrounded && lastGround != null)
        {
            // The platform's horizontal speed joins this step's velocity, while its vertical
            // motion is applied at once with a separate Move so the character rides up and down
            // with it.
            MovingPlatform platform = lastGround.GetComponent<MovingPlatform>();
            if (platform != null)
            {
                velocity += new Vector2(platform.LinearVel.x, 0.0f);

                Vector3 movement = new Vector3(0.0f, platform.LinearVel.y * deltaTime, 0.0f);
                controller.Move(movement);
            }
        }
    }

    public void Respawn(Vector3 pos)
    {
        // Sets the position directly, restarts the invulnerability window and returns to Idle
        // through the current state's exit handler.
        transform.position = pos;
        timeSinceLastRespawn = 0.0f;
        State = PlayerState.Idle;
    }

    public void UpdateHUD()
    {
        // Writes to the HUDScreen found in Start.
        hud.NumFootprints = numFootprints;
    }

    public void PlaySound(AudioClip clip)
    {
        // Plays on this character's AudioSource unless sounds are muted.
        if (!MusicController.muteSounds)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
