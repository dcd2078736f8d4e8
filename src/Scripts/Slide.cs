using UnityEngine;

public class Slide : MonoBehaviour
{
	public Spline spline;
	
	// Use this for initialization
	private void Start() 
	{
	}
	
	// Update is called once per frame
	private void Update() 
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		MainCharacter player = other.GetComponent<MainCharacter>();
		if(player != null)
		{
			player.UseSlide(this);
		}
	}

	public virtual float MoveAlongSlide(float amount, float initialT, out Vector3 slideMovement)
	{
		// Calculate the total lenght ratio
		float tOffset = amount / spline.splineLength;
		float finalT = Mathf.Clamp01(initialT + tOffset);
		
		// Calculate the movement from t to the new t
		Vector3 initialPos = GetSlidePos(initialT);
		Vector3 finalPos = GetSlidePos(finalT);
		slideMovement = finalPos - initialPos;
		
		return finalT;
	}
	
	public virtual Vector3 GetSlidePos(float t)
	{
		// Get the position from the spline
		Vector3 pos = spline.GetPositionOnSpline(t);
		
		// Done!
		return pos;
	}

	public virtual Vector3 GetPlayerSlidePos(float t, MainCharacter player)
	{
		// Calculate the player position for a given t along the slide
		Vector3 pos = GetSlidePos(t);
		pos.z = player.transform.position.z;
		pos.y += 0.5f*player.Height;
		return pos;
	}

	public virtual float GetSlideT(Vector3 pos)
	{
		// Find the closest to the spline
		float t = spline.GetClosestPoint(pos, 8);
		t = Mathf.Clamp01(t);
		return t;
	}
}
