/*
 * Hands the linked slide to any main character that enters this trigger volume.
 */
using UnityEngine;

public class SlideTriggerVol : MonoBehaviour 
{
	public Slide slide;
	
	private void OnTriggerEnter(Collider other)
	{
		MainCharacter player = other.GetComponent<MainCharacter>();
		if(player != null)
		{
			player.UseSlide(slide);
		}
	}
}
