using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class GroundEnemy : BaseEnemy
{
    public const int LayerMaskForEnemies = 2147480831;

    public float speed = 5;
    public float gravity = 50;
    public bool killPlayerWhileKO;
    public Collider triggerVol; // this is kind of hackish. This volume kills the character if the enemy touches it.

    Vector2 velocity = new Vector2(0, 0);
    bool onGround = false;
    Vector3 lastPos;

    public float timeToCheckOnTheGround = 0.5f;
    float groundCheckTimer;

	// Use this for initialization
	void Start ()
    {
        Init();
	}

    void FixedUpdate ()
    {
        if (IsActive())
        {
            float deltaTime = Time.fixedDeltaTime;
            UpdateState(deltaTime);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Vector3 normal = collision.contacts[0].normal;
        if(Mathf.Abs(Vector3.Dot(normal, new Vector3(0, 1, 0))) > 0.5f)
        {
            velocity.y = 0;
            onGround = true;
        }
    }

    protected override void Init()
    {
        base.Init();
        lastPos = transform.position;
    }

    public override void PlayerStepOnEnemy(MainCharacter player)
    {
        State = EnemyState.KO; // not exwactly the behaviour proposed in the game design (it's just the state, it re-alerts quickly)
        timer = koTime;
        player.EnemyJump();
    }

    protected override void UpdateIdle(float deltaTime)
    {
        if (waypoints.Length > 0)
        {
            base.UpdateIdle(deltaTime); // go to move
        }
    }

    protected override void UpdateMove(float deltaTime)
    {
        base.UpdateMove(deltaTime);

        groundCheckTimer += deltaTime;
        if (groundCheckTimer > timeToCheckOnTheGround)
        {
            groundCheckTimer = 0;
            onGround = IsOnGround();
        }

        Vector3 offset;
        Vector3 speedDiff = transform.position - lastPos;
        float actualSpeed = speedDiff.magnitude;
        float minSpeed = 25 * speed * deltaTime;
        if (actualSpeed > minSpeed) // can't use lastPos because we would stop after some time
        {
            // we are hitting something, so the enemy can hardly move but we still try to fix it
            offset = lastPos - transform.position;
            offset.y += 0.01f;
            onGround = false; // need to go down
            velocity = new Vector2(0, 0);
        }
        else
        {
            // Walk towards the next waypoint
            Vector3 posDiff = NextWaypoint.transform.position - transform.position;
            float sgn = Mathf.Sign(posDiff.x);
            velocity.x = sgn * speed;
            if (!onGround)
            {
                velocity.y -= gravity * deltaTime;
            }
            offset = new Vector3(velocity.x * deltaTime, velocity.y * deltaTime, 0);
            lastPos = transform.position;
        }

        rigidbody.MovePosition(transform.position + offset);
        rigidbody.velocity = new Vector3(0, 0, 0); // Nullify derived velocity (otherwise it trembels as if we had applied a velocity twice)
        animManager.SwapX = offset.x < 0;
        triggerVol.rigidbody.MovePosition(transform.position);
    }

    protected override void UpdateKO(float deltaTime)
    {
        collider.enabled = false;
        triggerVol.enabled = false;
        base.UpdateKO(deltaTime); // must not proceed if KO
        if(state != EnemyState.KO) // is the KO timer finished?
        {
            collider.enabled = true;
            triggerVol.enabled = true;
        }
    }

    protected bool IsOnGround()
    {
        RaycastHit hit;
        float distDown = 1.25f * collider.bounds.extents.y; // remember we have slightly decreased the collider's size (Hack! Must be solved)
        bool onTheGround = Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, distDown, LayerMaskForEnemies);
        return onTheGround;
    }

}
