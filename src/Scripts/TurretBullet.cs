using UnityEngine;

[RequireComponent(typeof(TileRenderer))]
public class TurretBullet : MonoBehaviour 
{
	public bool swapX;
	public float lifeTime = 5.0f;
	public Vector3 dir = new Vector3(1.0f, 0.0f, 0.0f);
	public float speed = 10.0f;
	
	private TileRenderer tileRender;

	// Use this for initialization
	private void Start() 
	{
	}
	
	// Update is called once per physics step
	private void FixedUpdate() 
	{
		// Update the bullet life
		float deltaTime = Time.fixedDeltaTime;
		lifeTime -= deltaTime;
		
		// Update the position
		Vector3 offset = deltaTime * speed * dir;
		transform.position += offset;		
		
		// Check for hits or expire
		Collider hitObj;
		if(CheckHits(offset, out hitObj))
		{
			OnHit(hitObj);
		}
		else if(lifeTime <= 0.0f)
		{
			// Just expired
			gameObject.active = false;
		}
	}

	public void Shoot(Vector3 pos, Vector3 dir, float speed, float lifeTime, bool swapX)
	{
		// Restart everything
		transform.position = pos;
		this.dir = dir;
		this.speed = speed;
		this.lifeTime = lifeTime;
		this.swapX = swapX;

		// Make the bullet visible so that we can see it
		gameObject.active = true;
		
		// Update the animation
		tileRender = GetComponent<TileRenderer>();
		if(tileRender != null)
		{
			// Manage the UVs (no other management of the "animation" foreseen for the moment)
			if(swapX)
			{
				tileRender.uMin = 1.0f;
				tileRender.uMax = 0.0f;
			}
			else
			{
				tileRender.uMin = 0.0f;
				tileRender.uMax = 1.0f;
			}
		}
	}
	
	// Helpers
	private bool CheckHits(Vector3 offset, out Collider hitObj)
	{
		// Setup the offset and ray
		float rayLength = offset.magnitude;
		Vector3 dir = 1.0f/rayLength * offset;
		Ray ray = new Ray(transform.position, dir);
		
		// Use the raycast for test. Put the hit info in the out parameter
		RaycastHit hit;
		bool hits = Physics.Raycast(ray, out hit, rayLength);
		hitObj = hit.collider;
		if(hits && hit.collider != null && hit.collider.isTrigger)
		{
			return false;
		}		
		
		// Done!
		return hits;
	}
	
	private void OnHit(Collider hitObj)
	{
		// Deactivate this bullet
		gameObject.active = false;
		
		// Check if the player is being hitted
		MainCharacter player = hitObj.GetComponent<MainCharacter>();
		if(player != null)
		{
			Debug.Log("Player hit by a turret bullet");
			player.Die();
		}
	}
}
