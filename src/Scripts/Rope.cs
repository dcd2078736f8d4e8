using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Rope : Ladder
{
	public bool grabOnTriggerBox = true;
	
	private void Start()
	{
		// Get the length of the rope from the extremes
		length = Vector3.Distance(up.position, down.position);
	}
	
	// Update is called once per frame
	private void Update()
	{
	}

	private void OnTriggerStay(Collider other)
	{
		MainCharacter player = other.GetComponent<MainCharacter>();
		if(player != null)
		{
			if(grabOnTriggerBox)
			{
				OnExecuteAction(player);
			}
			else
			{
				player.ActionSensitiveObj = this;
			}
		}
	}

	public override Vector3 GetPlayerLadderPos(float t, MainCharacter player)
	{
		// Calculate the ladder position
		Vector3 pos = GetLadderPos(t);
		
		// Adjust the z position according to the player
		pos.z = player.transform.position.z;
		pos.y -= 0.5f*player.Height;
		
		// Done!
		return pos;
	}
	
	public override void OnExecuteAction(MainCharacter player)
	{
		// Get the t parameter along the rope for this player (though this should be constant)
		Vector3 playerLowPos = player.transform.position - new Vector3(0.0f, 0.5f*player.Height, 0.0f);
		float rT = GetLadderT(playerLowPos);
		
		// Tell the player to start rope action
		player.TraverseRope(this, rT);
	}	
}
