/*
 * Checkpoint that reveals itself when touched: its own TileAtlasRenderer stays hidden until
 * activation. An optional rock sprite swaps to its active texture, is resized to the sprite's
 * proportions and slides toward rockOffset. Every touch registers the checkpoint with the level
 * manager, but the sound and the rock change happen only the first time.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Checkpoint : BaseCheckpoint
{
	public TileAtlasRenderer rock;
    public Vector3 rockOffset = new Vector3(1.0f, 0.0f, 0.0f);
    public float rockSpeed = 1.0f;
    
    public string nonActiveRockTexture = string.Empty;
    public string activeRockTexture = string.Empty;
    
    public float rockDefaultSize = 1.0f;
    /// <summary>
    /// Pixel size of the sprite that maps to rockDefaultSize world units.
    /// </summary>
    public int rockDefaultSizePixels = 64;
    
    private TileAtlasRenderer tileRenderer;
    
    private bool movingRock = false;

	private void Start() {
		levelMgr = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		activated = false;

        tileRenderer = GetComponent<TileAtlasRenderer>();
        if (tileRenderer)
        {
            tileRenderer.enabled = false;
            renderer.enabled = false;
        }
        
        if (rock != null)
        {
            ResizeRock();
        }
	}

	private void Update() 
	{
        // Advances the rock along rockOffset's direction and snaps it to rockOffset once its
        // distance from the local origin reaches that length. Example: offset (1,0,0) at speed 1
        // stops after about a second.
        if (movingRock && rock != null)
        {
            Vector3 rockDir = rockOffset.normalized;
            Vector3 increment = rockSpeed * Time.deltaTime * rockDir;
            Vector3 desiredPosition = rock.transform.localPosition + increment;
            
            if (desiredPosition.sqrMagnitude >= rockOffset.sqrMagnitude)
            {
                desiredPosition = rockOffset;
                movingRock = false;
            }
            
            rock.transform.localPosition = desiredPosition;
        }
	}

	protected override void OnActivated(MainCharacter player)
	{
		levelMgr.ActivateCheckpoint(this);

		if (!activated)
		{
			if (rock != null)
			{
				movingRock = true;
				rock.texture = activeRockTexture;
				ResizeRock();
			}
            
			if (checkpointSound != null)
			{
				player.PlaySound(checkpointSound);
			}
			else if (player.checkpointClip != null)
			{
				player.PlaySound(player.checkpointClip);	
			}
		}
		
		if (tileRenderer != null)
        {
            tileRenderer.enabled = true;
            renderer.enabled = true;
        }
        
		activated = true;
	}
    
    /// <summary>
    /// Scales the quad by the sprite's pixel size over rockDefaultSizePixels and raises it by the
    /// height beyond rockDefaultSize. Example: a 64x128 sprite with the defaults gives size 1 by 2
    /// and offset.y 1.
    /// </summary>
    private void ResizeRock()
    {
        UIAtlas.Sprite sprite = rock.atlas.GetSprite(rock.texture);    
        
        if (sprite != null)
        {
            // Keep a rock proportional to a box.
            float width = (sprite.outer.width / rockDefaultSizePixels) * rockDefaultSize;
            float height = (sprite.outer.height / rockDefaultSizePixels) * rockDefaultSize;
            
            float heightOffset = height - rockDefaultSize;
            
            rock.size = new Vector2(width, height);
            rock.offset.y = heightOffset;
        }
        rock.RegenerateGeometry();
    }    
}
