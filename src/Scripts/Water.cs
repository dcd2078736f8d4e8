/*
 * Puts the main character into swimming when it enters this trigger collider and ends swimming
 * when it leaves.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Water : MonoBehaviour
{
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
		// Colliders without a MainCharacter component are ignored on both entry and exit.
		MainCharacter player = other.GetComponent<MainCharacter>();
		if(player != null)
		{
			player.Swim();
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		MainCharacter player = other.GetComponent<MainCharacter>();
		if(player != null)
		{
			player.StopSwimming();
		}
	}
}
