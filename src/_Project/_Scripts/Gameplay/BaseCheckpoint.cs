/*
 * Base for checkpoints: any collider carrying a MainCharacter that enters the trigger is passed to
 * OnActivated, which each subclass must override.
 */
using UnityEngine;

public class BaseCheckpoint : MonoBehaviour 
{
	public AudioClip checkpointSound;

	protected LevelManager levelMgr;
	protected bool activated;

	private void OnTriggerEnter(Collider other) 
    {
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
			OnActivated(player);
		}
	}
	
	protected virtual void OnActivated(MainCharacter player)
	{
		DebugUtils.Assert(false,"You should override this function!");
	}
}
