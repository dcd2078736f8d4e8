using UnityEngine;

public class MovingPlatform : MonoBehaviour 
{
	public Transform[] trajectory;
	public float initialT = 0.0f;
	public bool stop = false;
	public float velocity = 1.0f;
	
	private float[] linkLengths;
	private float[] nodeTs;
	private float totalLength;
	
	private float t;
	
	private bool validTrajectory = true;
	private Vector3 vel = new Vector3(0.0f, 0.0f, 0.0f);
	public Vector3 LinearVel { get { return vel; } }

	// Use this for initialization
	private void Start() 
	{
		// Preprocess the trajectory
		validTrajectory = trajectory != null && trajectory.Length >= 2;
		for(int i = 0; validTrajectory && i < trajectory.Length; i++)
		{
			validTrajectory = trajectory[i] != null;
		}
			
		// Some serveillance
		if(validTrajectory)
		{
			// Do some prep work on the trajectory
			PrepareTrajectory();
			
			// Set the initial position
			t = initialT;
			Vector3 pos = CalcPos(t);
			transform.position = pos;
		}
		else
		{
			Debug.LogWarning("Error! Platform " + name + " doesn't have trajectory set up. Even if you're " + 
					"going to leave it still you should put a trajectory!");
		}
	}
		
	// Update is called once per physics step
	private void FixedUpdate() 
	{
		if(!validTrajectory)
		{
			return;
		}
	
		// Calculate the linear offset (along the trajectory) according to the framerate
		float dt = Time.fixedDeltaTime;
		float l = dt*velocity;
		
		// Now calculate the fraction according to the total length
		float tOffset = 0.0f;
		if(totalLength > 0.0f && !stop)
		{
			tOffset = l / totalLength;
		}
		t += tOffset;

		// Validate the final t parameter
		while(t > 1.0f)
		{
			t--;
		}
		while(t < 0.0f)
		{
			t++;
		}
		
		// Calculate the resulting position in that t parameter
		Vector3 newPos = CalcPos(t);
		
		Vector3 prevPos = transform.position;
		rigidbody.MovePosition(newPos);
		
		vel = (1.0f / dt) * (newPos - prevPos);
	}

	// Internal method to calculate the t parameter for each node assuming constant speed along the full curve
	private void PrepareTrajectory()
	{
		DebugUtils.Assert(trajectory.Length > 1, "You need at least 2 points to have a moving platform");
		
		// First measure the length of each link
		linkLengths = new float[trajectory.Length];
		nodeTs = new float[trajectory.Length + 1];
		totalLength = 0.0f;
		for(int i = 0; i < trajectory.Length; i++)
		{
			Vector3 nodePos = trajectory[i].position;
			Vector3 nextPos = (i < trajectory.Length - 1)? trajectory[i + 1].position : trajectory[0].position;
			linkLengths[i] = Vector3.Distance(nodePos, nextPos);
			totalLength += linkLengths[i];
		}
		
		// Now calculate the node t parameter by cumulating the fraction of length travelled
		nodeTs[0] = 0.0f;
		float accLength = 0.0f;
		for(int i = 0; i < trajectory.Length - 1; i++)
		{
			accLength += linkLengths[i];
			nodeTs[i + 1] = totalLength > 0.0f ? accLength / totalLength : (i + 1.0f) / trajectory.Length;
		}

		// Set some constraints in the t parameter (just for security)
		nodeTs[nodeTs.Length - 1] = 1.0f;
	}
	
	public Vector3 CalcPos(float t)
	{
		// Constraint the parameter range
		t = Mathf.Clamp01(t);
		
		// Find to which link the t parameter belongs
		int linkIdx = 0;
		while(t > nodeTs[linkIdx + 1])
		{
			linkIdx++;
		}
		
		// Locate the "local t parameter" in the found link
		float currT = (t - nodeTs[linkIdx])/(nodeTs[linkIdx + 1] - nodeTs[linkIdx]);
		
		// Get the position by interpolating between these 2 nodes
		Vector3 pos1 = trajectory[linkIdx].position;
		Vector3 pos2 = (linkIdx < trajectory.Length - 1)? 
						trajectory[linkIdx + 1].position : 
						trajectory[0].position;
		Vector3 pos = Vector3.Lerp(pos1, pos2, currT);
		
		// Done!
		return pos;
	}
}
