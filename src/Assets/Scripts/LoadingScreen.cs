using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Init data
		int numCircles = loadingCircles.Length;
		circlesAngles = new float[numCircles];
		circlesAngVels = new float[numCircles];
		
		for(int i=0; i<numCircles; i++)
		{
			circlesAngles[i] = 0.0f;
			circlesAngVels[i] = 0.0f;
		}
		
		// Load the chosen level
		Application.LoadLevel(GameSetupInfo.Instance.nextLevel);
	}
	
	// Update is called once per frame
	void Update ()
	{
		int numCircles = loadingCircles.Length;
		for(int i=numCircles-1; i>=0; i--)
		{
			UpdateCircle(i);
		}
	}
	
	//
	// Body methods
	//
	
	private void UpdateCircle(int index)
	{
		float deltaTime = Time.deltaTime;
		
		// Apply damping
		float scaleFactor = 1.0f - Mathf.Min(1.0f, angularDamping * deltaTime);
		circlesAngVels[index] = circlesAngVels[index] * scaleFactor;
		
		// Check wheter to apply the angular accel or not
		bool accelerate = false;
		if(index == 0)
		{
			// Don't start a new turn until every circle is back at the start
			if(circlesAngles[index] != 0.0f || IsEveryCircleAtStart())
			{
				accelerate = (circlesAngles[index] < Mathf.PI) ;
			}
		}
		else
		{
			float circleAngleOffset = circlesAngles[index-1] - circlesAngles[index];
			
			// Get positive offset
			if(circleAngleOffset < 0)
			{
				circleAngleOffset += 2.0f * Mathf.PI;
			}
			
			// Start rotating only if the previous one has enough angle offset
			accelerate = (circleAngleOffset > minAngleOffsetToAccel) && 
				  (circlesAngles[index] < Mathf.PI);
		}
		
		if(accelerate)
		{
			circlesAngVels[index] += angularAccel * deltaTime;
		}
		
		// Update angles and position
		circlesAngles[index] += circlesAngVels[index] * deltaTime;
		
		if(circlesAngles[index] > 2.0f * Mathf.PI)
		{
			circlesAngles[index] = 0.0f;
			circlesAngVels[index] = 0.0f;
		}
		
		float sinAngle = Mathf.Sin(circlesAngles[index]);
		float cosAngle = Mathf.Cos(circlesAngles[index]);
		
		// Get position and update it
		float posX = loadingAnimRadius * sinAngle;
		float posY = loadingAnimRadius * cosAngle;
		Vector3 localPos = loadingAnimCenter + new Vector3(posX, posY, 0.0f);
		loadingCircles[index].transform.localPosition = localPos;
	}
	
	private bool IsEveryCircleAtStart()
	{
		bool result = true;
		for(int i=0; i<circlesAngles.Length && result; i++)
		{
			result = circlesAngles[i] == 0.0f;
		}
		
		return result;
	}
	
	//
	// Data
	//
	
	// Loading circles
	public UISprite[] loadingCircles;

	// Animation control
	private float[] circlesAngles;
	private float[] circlesAngVels;
	public Vector3 loadingAnimCenter = new Vector3(0, 0, 0);
	public float loadingAnimRadius = 50.0f;
	public float angularAccel = 6.00f;
	public float angularDamping = 0.5f;
	public float minAngleOffsetToAccel = 0.1f;
}
