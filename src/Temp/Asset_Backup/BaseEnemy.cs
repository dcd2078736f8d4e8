using UnityEngine;


[RequireComponent (typeof(AnimationManager))]
public class BaseEnemy : MonoBehaviour
{
    public enum EnemyState
    {
        Idle = 0,
        Move,
        KO,
        Count
    }

    // Setup before starting the game

    public string idleAnimation = "Idle";
    public string moveAnimation = "Run";
    public string koAnimation = "KO";
    public EnemyWaypoint[] waypoints;
    public float koTime = 3;
    public float dinoSoundPeriod = 10.0f;
    public float distanceToPlayerToDeactivate = 50;
    public AudioClip dinoSound;

    // For internal use only

    protected AnimationManager animManager;
    protected EnemyState state;
    protected string[] stateAnimations;
    protected float timer; // For KO timer, stun timer... If needed, add specific timers to derived or add a list of timers
    protected int nextWaypoint;
    protected float soundTimer;
    protected AudioSource audioSource;
    protected MainCharacter player;
    protected bool firstTick = true;

    // Properties
    public EnemyState State { 
        get { return state; }
        protected set 
        {
            if (state != value)
            {
                state = value;
                animManager.Play(stateAnimations[(int)value]); // Animation name with the same index as its state
            }
        }
    }

    protected EnemyWaypoint NextWaypoint
    {
        get { return waypoints[nextWaypoint]; }
    }

    void Start()
    {
        Init();
    }

    void OnTriggerEnter(Collider other)
    {
        MainCharacter player = other.GetComponent<MainCharacter>();
        if (player != null)
        {
            /*
             * The character's position is measured from the center, so there must be the character's
             * height subtracted. The enemy's height added is optional (expressed as a scale). Division by 2.0f was 
             * simplified. We must found a value slightly lower than the result of the formula for killing the player.
             */
            Vector3 playerDist = player.transform.position - transform.position;
            bool killTheCharacter = playerDist.y <= 0.5f * Mathf.Sqrt(3);
            if (killTheCharacter)
            {
                player.Die();
            }
            else
            {
                // If the enemy is not a player killer, we must find what to do next.
                PlayerStepOnEnemy(player);
            }
        }
    }

    protected virtual void Init()
    {
        animManager = GetComponent<AnimationManager>();
        player = FindObjectOfType(typeof(MainCharacter)) as MainCharacter;
        SetupAnimations();
        animManager.Play(idleAnimation);
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.clip = dinoSound;
        audioSource.volume = 1.0f;
    }

    protected virtual void SetupAnimations()
    {
        stateAnimations = new string[(int)EnemyState.Count];
        stateAnimations[(int)EnemyState.Idle] = idleAnimation;
        stateAnimations[(int)EnemyState.Move] = moveAnimation;
        stateAnimations[(int)EnemyState.KO] = koAnimation;
    }

    public virtual void OnWaypointReached(EnemyWaypoint waypoint)
    {
        if(waypoint == NextWaypoint)
        {
            SelectNextWaypoint();
        }
    }

    protected bool IsActive()
    {
        bool active = true;
        if (player != null && !firstTick)
        {
            // Deactivate the enemy if the player is not close
            float dist = (player.transform.position - transform.position).sqrMagnitude;
            active = dist <= distanceToPlayerToDeactivate * distanceToPlayerToDeactivate;
        }
        firstTick = false;
        return active;
    }

    protected virtual void SelectNextWaypoint()
    {
        nextWaypoint = (nextWaypoint + 1) % waypoints.Length; // Round the number of waypoints
    }

    public virtual void PlayerStepOnEnemy(MainCharacter player)
    {
        // Do nothing (not a killer enemy, must be overriden by subclasses)
    }

    protected virtual void UpdateState(float deltaTime)
    {
        switch (state)
        {
            case (EnemyState.Idle):
                UpdateIdle(deltaTime);
                break;
            case (EnemyState.Move):
                UpdateMove(deltaTime);
                break;
            case (EnemyState.KO):
                UpdateKO(deltaTime);
                break;
            default:
                DebugUtils.Assert(false, "Invalid state! " + state);
                break;
        }
    }

    protected virtual void UpdateIdle(float deltaTime)
    {
        DebugUtils.Assert(state == EnemyState.Idle, "Wrong state!");
        State = EnemyState.Move;
    }

    protected virtual void UpdateMove(float deltaTime)
    {
        DebugUtils.Assert(state == EnemyState.Move, "Wrong state!");
        UpdateSound(deltaTime);
    }

    protected virtual void UpdateKO(float deltaTime)
    {
        DebugUtils.Assert(state == EnemyState.KO, "Wrong state!");
        timer -= deltaTime;
        if (timer <= 0)
        {
            State = EnemyState.Idle;
        }
    }

    protected virtual void UpdateSound(float deltaTime)
    {
        soundTimer += deltaTime;

        // Play the sound if time elapsed
        if (soundTimer >= dinoSoundPeriod)
        {
            soundTimer = 0;

            if (dinoSound != null && !MusicController.muteSounds)
            {
                audioSource.loop = false; // Ensure the sound doesn't loop
                audioSource.Play();
            }
        }
    }
}
