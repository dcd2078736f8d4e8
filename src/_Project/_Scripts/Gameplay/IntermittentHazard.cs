/*
 * Hazard that cycles Idle, StartingDanger, Dangerous, EndingDanger and back to Idle, killing the
 * player only while Dangerous. Idle and Dangerous last a timed duration. The two transition states
 * wait for their one-shot animation to end, or pass at once if it is absent. Setting State plays
 * the matching animation and switches particle effects, and the danger sound runs from
 * StartingDanger until EndingDanger.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
[RequireComponent(typeof(Collider))]
public class IntermittentHazard : MonoBehaviour 
{
	public enum HazardState
    {
        Idle = 0,
        StartingDanger = 1,
        Dangerous =  2,
        EndingDanger = 3,
        
        /// <summary>
        /// Used only to size stateAnims; enum values index that array, so their order must match
        /// the assignments in Start.
        /// </summary>
        Count
	}
	
	public float idleTime = 2.0f;
	public float dangerTime = 3.0f;
	public string idleAnim = "Idle";
	public string startDangerAnim = "StartDanger";
	public string dangerLoopAnim = "DangerLoop";
	public string endDangerAnim = "EndDanger";
	public bool startIdle = true;
	/// <summary>
	/// Length of the first phase only; later phases use idleTime and dangerTime.
	/// </summary>
	public float initialTimer = 0.0f;
    public float respawnTime = -1.0f;
    
    public ParticleSystem idleEffect;
    public ParticleSystem dangerEffect;
	
	public AudioClip dangerSound;
	AnimationManager animManager;
	AudioSource audioSource;

	HazardState state;

	/// <summary>
	/// Filled in Start before the first State assignment, since the setter reads it.
	/// </summary>
	string[] stateAnims = new string[(int)HazardState.Count];

	float timer;

    HazardState State
    {
        get { return state; }
        set 
        {
            state = value;
            animManager.Play(stateAnims[(int)state]);
            
            // Effects switch only on entering StartingDanger or EndingDanger, so starting directly
            // in Dangerous leaves them as they are.
            if (state == HazardState.StartingDanger)
            {
                if (idleEffect != null)
                {
                    idleEffect.Stop();
                }
                if (dangerEffect != null && !dangerEffect.isPlaying)
                {
                    dangerEffect.Play();
                }
            }
            else if (state == HazardState.EndingDanger)
            {
                if (idleEffect != null && !idleEffect.isPlaying)
                {
                    idleEffect.Play();
                }
                if (dangerEffect != null)
                {
                    dangerEffect.Stop();
                }
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
		animManager = GetComponent<AnimationManager>();
		audioSource = gameObject.AddComponent<AudioSource>();
		
		stateAnims[0] = idleAnim;
		stateAnims[1] = startDangerAnim;
		stateAnims[2] = dangerLoopAnim;
		stateAnims[3] = endDangerAnim;
		
		
		
		if (startIdle)
		{
            State = HazardState.Idle;
		}
		else
		{
            State = HazardState.Dangerous;
		}
		
        // Example: with startIdle and initialTimer 0, the first Update moves straight to
        // StartingDanger.
        timer = initialTimer;
	}
	
	// Update is called once per frame
	void Update ()
    {
		float delta = Time.deltaTime;
		
		switch(state)
		{
			case HazardState.Idle:
				UpdateIdle(delta);
				break;
			case HazardState.StartingDanger:
				UpdateStartDanger(delta);
				break;
			case HazardState.Dangerous:
				UpdateDanger(delta);
				break;
			case HazardState.EndingDanger:
				UpdateEndDanger(delta);
				break;
			default:
				DebugUtils.Assert(false, "Unknown state " + state);
				break;
		}
	}

    private void OnTriggerStay(Collider other) 
    {
		if (state != HazardState.Dangerous)
		{
            return;
        }
        
		MainCharacter player = other.GetComponent<MainCharacter>();
		if (player !=null)
		{
            // Runs each physics step while overlapping, so a player already inside when danger
            // begins also dies.
            if (respawnTime < 0)
            {
			    player.Die();
            }
            else
            {
                player.Die(respawnTime);
            }
		}
	}

    private void UpdateIdle(float deltaTime)
	{
		timer -= deltaTime;
		if (timer <= 0.0f)
		{
			State = HazardState.StartingDanger;
		}
	}

	void UpdateStartDanger(float deltaTime)
	{
		DebugUtils.Assert(!animManager.Exists(startDangerAnim) || !animManager.FindAnimation(startDangerAnim).loopByDefault, "The start animation should NOT be looped");
		// Moves on once the one-shot clip stops playing, or at once when the hazard has no such
		// clip.
		if (!animManager.CurrentAnim.Playing || !animManager.Exists(startDangerAnim))
		{
			State = HazardState.Dangerous;
			timer = dangerTime;
		}

		// Checked after the transition, so the sound also starts on the frame the state becomes
		// Dangerous. During StartingDanger it is started again whenever it stops.
		if (!audioSource.isPlaying)
		{
			audioSource.clip = dangerSound;
			audioSource.Play();
		}
	}
	
	void UpdateDanger(float deltaTime)
	{
		timer -= deltaTime;
 		if (timer <= 0.0f)
		{
			State = HazardState.EndingDanger;
		}
	}

	void UpdateEndDanger(float deltaTime)
	{
        DebugUtils.Assert(!animManager.Exists(endDangerAnim) || !animManager.FindAnimation(endDangerAnim).loopByDefault, "The end animation should NOT be looped");
		if (!animManager.CurrentAnim.Playing || !animManager.Exists(endDangerAnim))
		{
			State = HazardState.Idle;
			timer = idleTime;
		}
		// Stopped on every frame of the ending phase, which ends the danger sound.
		audioSource.Stop();
	}

}
