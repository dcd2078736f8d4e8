/*
 * Follows a target each physics step while keeping the orthographic view inside the LevelManager's
 * bounds, with z fixed at camZ.
 */
using UnityEngine;

public class CameraPlatformer : MonoBehaviour {
	public Transform target;

	private LevelManager levelManager;
    private MainCharacter mainCharacter;
	
	public float camZ = -10.0f;
    
    // Use this for initialization
    private void Start() 
    {
		levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        DebugUtils.Assert(levelManager != null, "The camera needs the level to exist to work");
		
        mainCharacter = target.GetComponent<MainCharacter>();
        DebugUtils.Assert(mainCharacter != null, "Aren't we targetting a character?!");
	}

    private void FixedUpdate()
    {
        Vector3 pos = target.position;
        transform.position = EnsurePositionInBounds(pos);
    }
    
    /// <summary>
    /// The view's half-height is orthographicSize and its half-width is that times aspect. The
    /// centre is clamped so neither edge crosses the bounds. Example: size 5, aspect 1.6 and bounds
    /// x 0 to 40 keep centre x within 8 to 32.
    /// </summary>
    private Vector3 EnsurePositionInBounds(Vector3 pos)
    {
        float vertExtent = camera.orthographicSize;    
        float horzExtent = camera.aspect * vertExtent;

        Vector2 minLimits = new Vector2(levelManager.boundsMin.x + horzExtent, levelManager.boundsMin.y + vertExtent);
        Vector2 maxLimits = new Vector2(levelManager.boundsMax.x - horzExtent, levelManager.boundsMax.y - vertExtent);

        Vector3 res = pos;
        res.x = Mathf.Clamp(res.x, minLimits.x, maxLimits.x);
        res.y = Mathf.Clamp(res.y, minLimits.y, maxLimits.y);
        res.z = camZ;
        
        return res;
    }
}
