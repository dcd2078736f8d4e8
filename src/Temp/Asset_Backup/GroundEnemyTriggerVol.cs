using UnityEngine;


public class GroundEnemyTriggerVol : MonoBehaviour
{
    public GroundEnemy enemy;

    // Use this for initialization
    void Start ()
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        MainCharacter player = other.GetComponent<MainCharacter>();
        if (player != null)
        {
            /*
             * The character's position is measured from the center, so there must be the character's
             * height subtracted. The enemy's height added is optional (expressed as a scale). Division by 2.0f was 
             * simplified. We must found a value slightly lower than the result of the formula for killing the player.
             */
            Vector3 playerDist = player.transform.position - transform.position;
            bool killTheCharacter = playerDist.y > 0.5f * Mathf.Sqrt(3); // ACTUALLY this is almost impossible in our game (the placement of the player at the bottom of the volume never hits this condition)
            if (killTheCharacter && player.LocalVelocity.y < 0)
            {
                // If the enemy is not a player killer, we must find what to do next.
                enemy.PlayerStepOnEnemy(player);
            }
            else
            { 
                if (enemy.killPlayerWhileKO || enemy.State != BaseEnemy.EnemyState.KO)
                {
                    player.Die();
                }
            }
        }
    }
}
