using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
[RequireComponent(typeof(Collider))]
public class RemoteDoor : BaseTriggerableObject
{
	public string openAnimation = "Open";
	public string closeAnimation = "Close";
	public bool canClose = false;
	public bool openOnInit = false;
	public Transform door;
	public Vector3 doorOpenPos = new Vector3(0.0f, 2.0f, -0.05f);
	public Vector3 doorClosePos = new Vector3(0.0f, 0.0f, -0.05f);
	public float doorOpeningTime = 1.0f;
	public AudioClip openSound;
	public AudioClip closeSound;

	private bool initialized = false;
	private bool open = false;
	private AnimationManager animManager;
	private AudioSource audioSource;

	private bool movingDoor = false;
	private float doorT = 0.0f;

	// Use this for initialization
	private void Start() 
	{
		animManager = GetComponent<AnimationManager>();
		audioSource = gameObject.AddComponent<AudioSource>();
	}
	
	// Update is called once per frame
	private new void Update() 
	{
		// Check for initialization
		if(!initialized)
		{
			Init();
		}
	
		// Move the door if proceeds
		if(movingDoor)
		{
			// Calculate the amount of traslation of the door for this frame
			float offset;
			if(open)
			{
				offset = Time.deltaTime / doorOpeningTime;
			}
			else
			{
				offset = -Time.deltaTime / doorOpeningTime;
			}
			
			// Move the t parameter in the range [0..1]
			doorT += offset;
			doorT = Mathf.Clamp01(doorT);

			// Check for the end of the door traslation
			if(open && doorT == 1.0f)
			{
				movingDoor = false;
			}
			else if(!open && doorT == 0.0f)
			{
				movingDoor = false;
			}
		}
		
		// Move the door object if requested
		if(door != null)
		{
			Vector3 doorPos = Vector3.Lerp(doorClosePos, doorOpenPos, doorT);
			door.localPosition = doorPos;
		}
	}

	private void Open()
	{
		open = true;
		animManager.Play(openAnimation);
		if(door != null)
		{
			movingDoor = true;
		}
		
		if(openSound != null)
		{
			if (!MusicController.muteSounds) audioSource.PlayOneShot(openSound);
		}
		
		collider.enabled = false;
	}
	
	private void Close(bool forceClose)
	{
		if(!canClose && !forceClose)
		{
			return;
		}
	
		open = false;
		animManager.Play(closeAnimation);
		if(door != null)
		{
			movingDoor = true;
		}
		
		if(closeSound != null)
		{
			if (!MusicController.muteSounds) audioSource.PlayOneShot(closeSound);
		}
		
		collider.enabled = true;
	}

	private void Init()
	{
		// Initial status of the door from the script
		if(openOnInit)
		{
			Open();
		}
		else
		{
			Close(true);
		}

		initialized = true;
	}
	
	public override void OnTriggered()
	{
		// Just open/close the door
		if(!open)
		{
			Open();
		}
		else
		{
			Close(false);
		}
	}
}
