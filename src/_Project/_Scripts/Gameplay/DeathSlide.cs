/*
 * Slide the player rides along a spline. On contact it either grabs the player at once or waits
 * for the action key, then hands itself to UseDeathSlide. It provides helpers that map distances
 * and parameters to spline positions.
 */
using UnityEngine;

    
public class DeathSlide : MonoBehaviour, IUsable
{
    public Spline spline;
    public bool grabOnTriggerBox = true;
	
	// Use this for initialization
	void Start ()
    {  
	}
	
	// Update is called once per frame
	void Update ()
    {  
	}
	
	void OnTriggerStay(Collider other) 
    {
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
            if (grabOnTriggerBox)
            {
                OnExecuteAction(player);
            }
            else
            {
                player.ActionSensitiveObj = this;
            }
        }
	}
    
    
    
    /// <summary>
    /// Converts a distance into a change of the spline parameter using the spline's length, clamps
    /// it to 0..1 and returns the world step. Example: length 20, amount 2 and t 0.5 give t 0.6.
    /// </summary>
    public virtual float MoveAlongSlide(float amount, float initialT, out Vector3 slideMovement)
    {
        float deltaT = amount / spline.splineLength;
        
        float newT = Mathf.Clamp01(initialT + deltaT);

        Vector3 initialPos = GetSlidePos(initialT);
        Vector3 newPos = GetSlidePos(newT);
        
		slideMovement = newPos - initialPos;
        
        return newT;
    }
    
    public virtual Vector3 GetSlidePos(float t)
    {
        Vector3 pos = spline.GetPositionOnSpline(t);
        return pos;
    }
    
    /// <summary>
    /// Places the player half their height below the spline point, at the player's own depth.
    /// </summary>
    public virtual Vector3 GetPlayerSlidePos(float t, MainCharacter player)
    {
        Vector3 ret = GetSlidePos(t);
        ret.z = player.transform.position.z;
        ret.y -= 0.5f * player.Height;
        return ret;
    }
    
    public virtual void OnExecuteAction(MainCharacter player)
    {
        player.UseDeathSlide(this);
    }
}
