/*
 * Toggle switch the player works with the action key. While the player overlaps it, it registers
 * itself as their action object, and OnExecuteAction flips it between pressed and unpressed. Each
 * change plays an animation and an optional sound. It then calls OnTriggered on every receiver and
 * raises ButtonPressed with the new state.
 */
using UnityEngine;

public delegate void ButtonDelegate(Button but, bool pressed);
    
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(AnimationManager))]
public class Button : MonoBehaviour, IUsable
{
    /// <summary>
    /// When false, the first press is permanent and later actions do nothing.
    /// </summary>
    public bool canBeUnpressed;
	public BaseTriggerableObject[] receivers;
    
    public AudioClip pressSound;
    public AudioClip unpressSound;
	
	AnimationManager animManager;

	AudioSource audioSource;
    
    public string unpressAnimation = "ButtonUnpressed";
    public string pressAnimation = "ButtonPressed";

	bool pressed = false;
    
    public event ButtonDelegate ButtonPressed;
    
	// Use this for initialization
	void Start () 
    {
		animManager = GetComponent<AnimationManager>();
		audioSource = gameObject.AddComponent<AudioSource>();

		animManager.Play(unpressAnimation);
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

	/// <summary>
	/// Repeats each physics step while overlapping, keeping this button registered as the player's
	/// action object.
	/// </summary>
	private void OnTriggerStay(Collider other) 
    {
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
            player.ActionSensitiveObj = this;
        }
	}

    private void Press()
    {
        pressed = true;
        animManager.Play(pressAnimation);
        if (pressSound != null && !MusicController.muteSounds)
        {
			audioSource.PlayOneShot(pressSound);
        }
        
        CommunicatePressToReceivers();
    }

    private void Unpress()
    {
        if (!canBeUnpressed)
        {
            return;
        }
        
        pressed = false;
        animManager.Play(unpressAnimation);
        if (unpressSound != null && !MusicController.muteSounds)
        {
			audioSource.PlayOneShot(unpressSound);
        }
        
        CommunicatePressToReceivers();
    }
    
    /// <summary>
    /// Receivers are triggered on both press and unpress, and listeners get the already updated
    /// state, so true means just pressed.
    /// </summary>
    private void CommunicatePressToReceivers()
    {
		foreach (BaseTriggerableObject b in receivers)
        {
            b.OnTriggered();
        }
        
        if (ButtonPressed != null)
        {
            ButtonPressed(this, pressed);
        }
    }
    
    public virtual void OnExecuteAction(MainCharacter player)
    {
        if (!pressed)
        {
            Press();
        }
        else
        {
            Unpress();
        }
    }
}
