/*
 * Moves an arrow by hand in FixedUpdate. Gravity bends the velocity, the rigidbody is moved by the
 * step's offset and turned to face the velocity, and a ray cast over that same step finds what the
 * arrow hits. PrepareForShoot places and aims the arrow at the character without launching it and
 * leaves the collider off. Shoot does the same, then enables the collider and sets the velocity. A
 * hit stops the arrow and notifies any BaseReactOnShot on the struck object, and leaving the level
 * limits deactivates the arrow.
 */
using UnityEngine;


[RequireComponent (typeof(Collider))]
[RequireComponent (typeof (Rigidbody))]
public class Arrow : MonoBehaviour
{
    public const int LayerMaskForArrows = 2147482879;

    LevelManager levelManager;
    bool flying;
    Vector3 velocity = new Vector3(0, 0, 0);
    public float shootImpulse = 10.0f;
    public float initialDistToPlayer = 1.0f;
    public float gravity = 98.0f; // Not realistic, but feels better for a game
    float arrowHeadPosX = 0.5f; // we must know the sprite's size if there's no tile renderer attached

    void Start ()
	{
        levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        TileRenderer tr = GetComponent<TileRenderer>();
        // When a TileRenderer is present, the head offset is taken from its width.
        if(tr != null) arrowHeadPosX = tr.size.x;
	}
	
	void FixedUpdate ()
	{
        if (flying)
        {
            float deltaTime = Time.fixedDeltaTime;

            // Move according to the velocity
            velocity += new Vector3(0, -deltaTime * gravity, 0);
            // Example: a gravity of 98 and a 0.02 s step lower velocity.y by 1.96 on each step.
            Vector3 offset = deltaTime * velocity;
            rigidbody.MovePosition(transform.position + offset);
            
            // rotate in the velocity's direction
            float angle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
            Quaternion newQ = Quaternion.Euler(0, 0, angle);
            rigidbody.MoveRotation(newQ);

            Collider hitObj;
            if (CheckHits(offset, out hitObj))
            {
                OnHit(hitObj);
            }
            else if (!levelManager.PointInsideLimits(transform.position))
            {
                // Stop if outside the limits
                flying = false;
                gameObject.active = false;
            }
        }
	}

    public void PrepareForShoot (Vector2 dir, MainCharacter character)
    {
        gameObject.active = true;
        collider.enabled = false;
        flying = false;

        Vector3 dir3 = new Vector3(dir.x, dir.y, 0);
        dir3.Normalize();

        transform.position = character.transform.position + initialDistToPlayer * dir3;
        
        float angle = Mathf.Rad2Deg * Mathf.Atan2(dir3.y, dir3.x);
        transform.eulerAngles = new Vector3(0, 0, angle);
    }

	public void Shoot (Vector2 dir, MainCharacter character)
	{
        gameObject.active = true;
        collider.enabled = true;
        flying = true;

        Vector3 dir3 = new Vector3(dir.x, dir.y, 0);
        dir3.Normalize();

        transform.position = character.transform.position + initialDistToPlayer * dir3;

        float angle = Mathf.Rad2Deg * Mathf.Atan2(dir3.y, dir3.x);
        transform.eulerAngles = new Vector3(0, 0, angle);

        // Speed uses dir as given, not normalised, so the length of dir scales the launch: dir
        // (0.5, 0) with an impulse of 10 gives a speed of 5.
        velocity = new Vector3(shootImpulse * dir.x, shootImpulse * dir.y, 0);
    }

     bool CheckHits(Vector3 offset, out Collider hitObj)
     {
         // Raycast (sphere cast would be more realistic, but we know the direction of the velocity)
         float distAhead = offset.magnitude;
         Vector3 dir = (1.0f / distAhead) * offset;
         // The ray starts at the arrow head and reaches exactly as far as this step moved, so it
         // covers the path the head travels.
         Ray ray = new Ray(transform.position + arrowHeadPosX * dir, dir);

         RaycastHit hit;
         bool somethingHit = Physics.Raycast(ray, out hit, distAhead, LayerMaskForArrows);
         hitObj = hit.collider;

         // Triggers are out, also
         if (somethingHit && hit.collider != null && hit.collider.isTrigger) return false;

         return somethingHit;
     }

     void OnHit (Collider hitObj)
     {
         // The arrow stays active where it hit. With flying off, FixedUpdate leaves it alone.
         collider.enabled = false;
         velocity = new Vector3(0, 0, 0);
         flying = false;

         BaseReactOnShot br = hitObj.GetComponent<BaseReactOnShot>();
         if (br != null)
         {
             br.OnShot();
         }
     }
}
