/*
 * Bounce pad: a main character entering its trigger is launched upward with jumpSpeed while the
 * jump animation plays.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
[RequireComponent(typeof(Collider))]
public class Spring : MonoBehaviour
{
	public float jumpSpeed = 100.0f;
	public string idleAnimation = "Idle";
	public string jumpAnimation = "Jump";
	private AnimationManager animManager;
	private AudioSource audioSource;

	// Use this for initialization
	private void Start () 
	{
		animManager = GetComponent<AnimationManager>();
		audioSource = gameObject.AddComponent<AudioSource>();
		animManager.Play(idleAnimation);
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Once the jump animation stops, playback falls back to idle, so each launch shows the
		// jump once.
		if(!animManager.CurrentAnim.Playing)
		{
			animManager.Play(idleAnimation);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		// Colliders without a MainCharacter component are ignored.
		MainCharacter player = other.GetComponent<MainCharacter>();
		if(player != null)
		{
			// jumpSpeed is passed unchanged to SpringJump.
			player.SpringJump(jumpSpeed);
			animManager.Play(jumpAnimation);
		}
	}
}
