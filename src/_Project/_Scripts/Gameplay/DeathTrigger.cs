/*
 * Kill zone: any MainCharacter entering calls Die() when respawnTime is negative, otherwise
 * Die(respawnTime).
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    public float respawnTime = -1.0f;

	LevelManager levelMgr;

	void Start () {
		levelMgr = FindObjectOfType(typeof(LevelManager)) as LevelManager;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	private void OnTriggerEnter(Collider other) 
	{
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
            if (respawnTime < 0.0f)
            {
			    player.Die();
            }
            else
            {
                player.Die(respawnTime);
            }
		}
	}
}
