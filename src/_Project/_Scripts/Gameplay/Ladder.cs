/*
 * Ladder between two transforms that the player climbs with the action key. Positions are
 * described by t, which is 0 at down and 1 at up. OnExecuteAction projects a point half the
 * player's height below their position onto the ladder, then hands over to ClimbLadder.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Ladder : MonoBehaviour, IUsable
{
    public Transform down;
    public Transform up;
    
    /// <summary>
    /// Distance between the ends, measured once in Start.
    /// </summary>
    protected float length;
    
    // Use this for initialization
    void Start()
    {
        length = Vector3.Distance(up.position, down.position);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.5f, 0, 0, 1);
        Gizmos.DrawWireSphere(down.position, 0.5f);
        Gizmos.DrawWireSphere(up.position, 0.5f);
        Gizmos.DrawLine(down.position, up.position);
    }
    
	void OnTriggerStay(Collider other) 
    {
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
            player.ActionSensitiveObj = this;
        }
	}

    /// <summary>
    /// Turns a distance into a t step. Example: length 4 and amount 1 from t 0.25 give 0.5, clamped
    /// to 0..1.
    /// </summary>
    public virtual float MoveAlongLadder(float amount, float initialT)
    {
        float deltaT = amount / length;
        
        float newT = Mathf.Clamp01(initialT + deltaT);

        return newT;
    }

    public virtual Vector3 GetLadderPos(float t)
    {
        Vector3 pos = Vector3.Lerp(down.position, up.position, t);
        return pos;
    }

    /// <summary>
    /// Adds back the half height that OnExecuteAction subtracted, so the climb starts where the
    /// player stood.
    /// </summary>
    public virtual Vector3 GetPlayerLadderPos(float t, MainCharacter player)
    {
        Vector3 ret = GetLadderPos(t);
        ret.z = player.transform.position.z;
        ret.y += 0.5f * player.Height;
        return ret;
    }
    
    /// <summary>
    /// Projects pos onto the ladder by dividing the dot product by the length squared. Example:
    /// ends at y 0 and 4 and pos y 2 give 8/16 = 0.5.
    /// </summary>
    public virtual float GetLadderT(Vector3 pos)
    {
        Vector3 targetPos = pos - down.position;
        Vector3 length = up.position - down.position;
        float dot = Vector3.Dot(targetPos, length);
        
        float t = Mathf.Clamp01(dot / (this.length * this.length));
        
        return t;
    }
         
    public virtual void OnExecuteAction(MainCharacter player)
    {
        Vector3 pos = player.transform.position - new Vector3(0, 0.5f * player.Height, 0);
        float t = GetLadderT(pos);
        
        player.ClimbLadder(this, t);
    }
    
}
