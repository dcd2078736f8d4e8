using UnityEngine;

public delegate void ShootingTargetDelegate(ShootingTarget target);

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(AnimationManager))]
public class ShootingTarget : BaseReactOnShot
{
	public bool oneShotUse = true;
	public BaseTriggerableObject[] receivers;
	public string idleAnimation = "TargetIdle";
	public string shotAnimation = "TargetShot";
	public AudioClip shotSound;
	public event ShootingTargetDelegate TargetShot;
	
	private AnimationManager animManager;
	private AudioSource audioSource;
	private bool activated = false;
	
	// Use this for initialization
	private void Start()
	{
		animManager = GetComponent<AnimationManager>();
		audioSource = gameObject.AddComponent<AudioSource>();
		animManager.Play(idleAnimation);
	}
	
	// Update is called once per frame
	private void Update()
	{
	}
	
	// Helpers
	private void CommunicatePressToReceivers()
	{
		foreach(BaseTriggerableObject receiver in receivers)
		{
			receiver.OnTriggered();
		}
		
		if(TargetShot != null)
		{
			TargetShot(this);
		}
	}
	
	public override void OnShot()
	{
		Debug.Log("Target shot!");
		
		// Do the actions for this first shot
		if(activated && oneShotUse)
		{
			return;
		}
		
		// Set the status of the target and inform the stuff around
		activated = true;
		animManager.Play(shotAnimation);
		if(shotSound != null)
		{
			if (!MusicController.muteSounds) audioSource.PlayOneShot(shotSound);
		}
		CommunicatePressToReceivers();		
	}
}
