using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
public class ShootingTurret : MonoBehaviour
{
	public const int NumBulletsInCache = 4;
	public GameObject bulletObj;
	public bool shootRight = true;
	public float timeBetweenShots = 3.0f;
	public float bulletSpeed = 10.0f;
	public float bulletDuration = 5.0f;
	public float distanceToPlayerToDeactivate = 30.0f;
	public string idleAnimation = "Idle";
	public string shootAnimation = "Shoot";
	public AudioClip shootClip;
	
	private AnimationManager animManager;
	private AudioSource audioSource;

	private TurretBullet[] bullets;
	private int nextBullet;

	private float timer = 0.0f;

	private MainCharacter player;
	private bool firstTick = true;
	
	// Use this for initialization
	private void Start() 
	{
		animManager = GetComponent<AnimationManager>();
		audioSource = gameObject.AddComponent<AudioSource>();
		player = FindObjectOfType(typeof(MainCharacter)) as MainCharacter;
		SetupBulletsCache();

		animManager.SwapX = shootRight;
		animManager.Play(idleAnimation);
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Consider update only if the player is close to the turret
		if(IsActive())
		{
			// Shoot the next bullet if the time is expired
			float deltaTime = Time.deltaTime;
			timer -= deltaTime;
			if(timer <= 0.0f)
			{
				Shoot();
			}
			
			// Check animation
			if(!animManager.CurrentAnim.Playing)
			{
				animManager.Play(idleAnimation);
			}
		}
	}

	// Helpers
	protected bool IsActive()
	{
		bool onRange = true;
		if(player != null && !firstTick)
		{
			float sqrDist = Vector3.SqrMagnitude(player.transform.position - transform.position);
			onRange = sqrDist <= distanceToPlayerToDeactivate*distanceToPlayerToDeactivate;
		}
		firstTick = false;
		return onRange;
	}

	private void SetupBulletsCache()
	{
		// First create the container object
		GameObject bulletsCache = GameObject.Find("TurretBulletsContainer");
		if(bulletsCache == null)
		{
			bulletsCache = new GameObject("TurretBulletsContainer");
		}
		
		// Instantiate several bullets
		bullets = new TurretBullet[NumBulletsInCache];
		for(int i = 0; i < NumBulletsInCache; i++)
		{
			// Instantiate a new bullet
			GameObject bullet = Instantiate(bulletObj) as GameObject;
			
			// Deactivate the bullet
			bullet.SetActive(false);
			
			// Fix the parent
			bullet.transform.parent = bulletsCache.transform;
			
			// Store the bullet component
			bullets[i] = bullet.GetComponent<TurretBullet>();
		}
	}
	
	private void Shoot()
	{
		// Animate a bit
		animManager.Play(shootAnimation);
		
		// Start the next bullet
		Vector3 bulletDir = shootRight? new Vector3(1.0f, 0.0f, 0.0f) : new Vector3(-1.0f, 0.0f, 0.0f);
		bullets[nextBullet].Shoot(transform.position, bulletDir, bulletSpeed, bulletDuration, !shootRight);
		
		// Use the next bullet pool
		nextBullet = (nextBullet + 1) % ShootingTurret.NumBulletsInCache;

		// Play optional sound
		if(shootClip != null)
		{
			if (!MusicController.muteSounds) audioSource.PlayOneShot(shootClip);
		}
		
		// Reset the timer
		timer = timeBetweenShots;
	}
}
