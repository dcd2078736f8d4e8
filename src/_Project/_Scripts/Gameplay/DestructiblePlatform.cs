/*
 * Platform that crumbles after being touched. The first touch starts a countdown during which it
 * shakes; then it swaps to a destroyed texture and falls under physics on a separate layer. On
 * player respawn, ResetAfterRespawn restores its position, texture, layer, visibility and frozen
 * body.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Collider))]
public class DestructiblePlatform : BaseReseteable, IReactOnTouch 
{
    public enum State
    {
        Initial,
        Destroying,
        Destroyed,
    }
     
    /// <summary>
    /// Initial waits for a touch, Destroying counts down and shakes, and Destroyed does nothing
    /// until reset.
    /// </summary>
    State state = State.Initial;    
    
    public float timeToDisappear = 0.5f;
    public float shakeStrength = 0.05f;
    public float destructionInitialFallSpeed = 5.0f;
    
    /// <summary>
    /// Seconds left while Destroying; -1 when idle.
    /// </summary>
    float timer = -1.0f;
    Vector3 initialPos;
    
	TileRenderer tileRenderer;
    
    public Texture2D normalTexture;
    public Texture2D destroyedTexture;
    
    // Use this for initialization
    void Start ()
    {
        state = State.Initial;
        initialPos = transform.position;
        
        // Needed because this Start takes the place of the base class Start that would subscribe
        // to respawns.
        RegisterRespawnEvent();
        
		tileRenderer=GetComponent<TileRenderer>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        switch (state)
        {
            case State.Destroying:
                UpdateDestroying();
                break;
            default:
                break;
                
        }
    }
    
    
    public override void ResetAfterRespawn()
    {
        state = State.Initial;
        
        timer = -1.0f;
        transform.position = initialPos;
		tileRenderer.texture = normalTexture;
		tileRenderer.offset = new Vector3(0.0f, 0.0f, 0.0f);
		tileRenderer.RegenerateGeometry();
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        gameObject.layer = LayerMask.NameToLayer("Default");
        
        renderer.enabled = true;
        collider.enabled = true;
    }

    void UpdateDestroying()
    {
        timer -= Time.deltaTime;
        // Example: timeToDisappear 0.5 at 60 frames per second gives about 30 shaking frames
        // before the fall.
        if (timer <= 0.0f)
        {
            state = State.Destroyed;
			// force the position back to center
			tileRenderer.offset = new Vector3(0.0f, 0.0f, 0.0f);
			tileRenderer.texture = destroyedTexture;
			tileRenderer.RegenerateGeometry();
            
            // Frees movement but keeps rotation locked, so it falls without tumbling.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            gameObject.layer = LayerMask.NameToLayer("Destroyed Platform");
            
            rigidbody.velocity = new Vector3(0.0f, -destructionInitialFallSpeed, 0.0f);
		}
        else
        {
            // Picks a random direction each frame at a fixed radius of shakeStrength around the
            // rest position.
            float randomAngle = Random.Range(0.0f, Mathf.PI * 2.0f);
            float x = Mathf.Cos(randomAngle);
            float y = Mathf.Sin(randomAngle);
            tileRenderer.offset = new Vector3(shakeStrength * x, shakeStrength * y, 0.0f);
			tileRenderer.RegenerateGeometry();
        }
    }
    
    public virtual void OnTouched(MainCharacter player)
    {
		if(player != null)
		{
			// Only the first touch starts the countdown; later touches do not restart it.
			if(state == State.Initial)
			{
				state = State.Destroying;
				timer = timeToDisappear;
			}
		}
    }
    
}
