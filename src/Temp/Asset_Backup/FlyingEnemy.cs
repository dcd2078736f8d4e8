/*
 * An enemy that flies straight at its current waypoint at a fixed speed and runs its state machine
 * in FixedUpdate only while IsActive allows it. Landing on it kills the player instead of knocking
 * it out.
 */
using UnityEngine;


[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class FlyingEnemy : BaseEnemy
{
    public float speed = 5;

    Vector2 velocity = new Vector2(0, 0);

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

    public override void PlayerStepOnEnemy(MainCharacter player)
    {
        // Kill the player
        player.Die();
    }

    protected override void UpdateIdle(float deltaTime)
    {
        // With no waypoints it stays idle, because Move indexes waypoints.
        if (waypoints.Length > 0)
        {
            base.UpdateIdle(deltaTime); // go to move
        }
    }

    protected override void UpdateMove(float deltaTime)
    {
        base.UpdateMove(deltaTime);

        Vector3 posDiff = NextWaypoint.transform.position - transform.position;
        Vector2 toWaypoint = new Vector2(posDiff.x, posDiff.y);
        // Within about 0.32 units (a squared distance under 0.1), it moves on to the next waypoint
        // and aims there.
        if (toWaypoint.sqrMagnitude < 0.1f)
        {
            SelectNextWaypoint();
            posDiff = NextWaypoint.transform.position - transform.position;
            toWaypoint = new Vector2(posDiff.x, posDiff.y);
        }

        toWaypoint.Normalize();
        velocity = toWaypoint * speed;

        Vector3 offset = new Vector3(velocity.x * deltaTime, velocity.y * deltaTime, 0);
        rigidbody.MovePosition(transform.position + offset);
        // Mirrors the sprite while moving left.
        animManager.SwapX = offset.x < 0;
    }
}
