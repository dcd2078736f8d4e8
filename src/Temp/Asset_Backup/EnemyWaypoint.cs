using UnityEngine;


[RequireComponent(typeof(Collider))]
public class EnemyWaypoint : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        collider.isTrigger = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        BaseEnemy enemy = other.GetComponent<BaseEnemy>();
        if (enemy != null)
        {
            enemy.OnWaypointReached(this);
        }
    }
}
