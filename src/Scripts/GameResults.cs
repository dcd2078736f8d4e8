using UnityEngine;

public class GameResults
{
	public bool finished;
	public int numFootprints;
	public int totalFootprints;
	public float timeInSecs;
	
	public void Clear()
	{
		finished = false;
		numFootprints = 0;
		totalFootprints = 0;
		timeInSecs = 0.0f;
	}
}
