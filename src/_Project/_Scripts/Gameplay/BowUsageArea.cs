/*
 * Trigger zone that lets the player use the bow only while inside: entering sets CanUseBow true
 * and leaving sets it false.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BowUsageArea : MonoBehaviour {
  
    private void OnTriggerEnter(Collider other) 
    {
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
            player.CanUseBow = true;
        }
    }
    
    private void OnTriggerExit(Collider other) 
    {
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player && player !=null)
		{
            player.CanUseBow = false;
        }
    }
}
