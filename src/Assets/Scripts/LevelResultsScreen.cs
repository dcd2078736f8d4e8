/*
 * Results screen for a finished level. It shows the footprints collected against the level total
 * and the level time against a per-level target. A star is animated when every footprint was
 * found, and a ray when the time met the target. UpdateWithLevelResults fills the labels and calls
 * CheckStarsStates, which shows the earned sprites at zero scale; Update then plays the star
 * animation, and the ray animation only after the star's has ended. The post buttons send a
 * localized summary through the social managers and disable themselves to limit repeat posts.
 */
using System;
using UnityEngine;

public class LevelResultsScreen : BaseScreen
{
	/// <summary>
	/// This is a localization key; the 1-based level number is appended after a space, so level
	/// index 2 shows the localized title followed by 3.
	/// </summary>
	private const string TitleStr = "Results_Level";
	
	public override ScreenType Type
	{
		get { return ScreenType.LevelResults; }
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		audioSource = GetComponent<AudioSource>();
		// An existing AudioSource on the object is reused, otherwise one is added, so PlayOneShot
		// always has a source.
		if(audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		
		// Events
		UIEventListener.Get(backButton.gameObject).onClick += OnGoBackToMenu;
		UIEventListener.Get(facebookButton.gameObject).onClick += OnPostToFacebook;
		
		if(twitterButton != null)
		{ UIEventListener.Get(twitterButton.gameObject).onClick += OnTweet; }
		
		// A zero time means no results were pushed in before Start, so the stored results for
		// level are loaded; level is 0 if it was never set.
		if(levelTimeInSecs == 0)
		{
			UpdateWithLevelResults(level);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(starAnimActive)
		{
			UpdateStarAnim();
		}
		
		// The ray waits until the star animation has finished, so the two play one after the
		// other.
		if(rayAnimActive && !starAnimActive)
		{
			UpdateRayAnim();
		}
	}
	
	public void UpdateWithLevelResults(int levelIndex)
	{
		UserInfo user = GameSetupInfo.Instance.user;
		GameResults results = user.GetResults(levelIndex);
		UpdateWithLevelResults(levelIndex, results);
	}
	
	public void UpdateWithLevelResults(int levelIndex, GameResults results)
	{
		level = levelIndex;
		levelTimeInSecs = (int)results.timeInSecs;
		levelFootprints = results.numFootprints;
		totalFootprints = results.totalFootprints;

		// targetTimes is indexed by level, so the level must be within its length, which is seven
		// entries by default.
		int targetTime = (int)targetTimes[level];
				
		// Fill the labels
		string levelStr = Localization.instance.Get(TitleStr) + " " + (level+1).ToString();
		titleLabel.text = levelStr;
		
		numFootprintsLabel.text = levelFootprints.ToString();
		
		totalFootprintsLabel.text = totalFootprints.ToString();
		
		// e.g. 125 seconds gives 2 minutes and 5 seconds, shown as 02:05; the target time below
		// uses the same format.
		int timeInMins = levelTimeInSecs / 60;
		int secsLeft = levelTimeInSecs % 60;
		numTimeLabel.text = string.Format("{0:00}:{1:00}", timeInMins, secsLeft);
		
		timeInMins = targetTime / 60;
		secsLeft = targetTime % 60;
		targetTimeLabel.text = string.Format("{0:00}:{1:00}", timeInMins, secsLeft);
		
		// Set button to be able to upload a result
		facebookButton.isEnabled = true;
		
		// Check which stars are visible
		CheckStarsStates();
	}
	
	private void CheckStarsStates()
	{
		// A zero scale means the original sizes haven't been captured yet. They are read once,
		// before the sprites are shrunk to zero below, so later calls never store a zero scale.
		if(starInitSize.sqrMagnitude == 0.0f)
		{
			starInitSize = starSprite.transform.localScale;
			rayInitSize = raySprite.transform.localScale;
		}
		
		// The star is earned only when every footprint was found. The ray is earned when the time
		// is at or under the target, e.g. 300 seconds against a 300-second target.
		starSprite.enabled = (levelFootprints == totalFootprints);
		starAnimActive = starSprite.enabled;
		emptyStarSprite.enabled = !starSprite.enabled;

		raySprite.enabled = (levelTimeInSecs <= (int)targetTimes[level]);
		rayAnimActive = raySprite.enabled;
		emptyRaySprite.enabled = !raySprite.enabled;
		
		// Set the star to appear animatedly
		if(starAnimActive)
		{
			// Zero scale hides the earned sprite until UpdateStarAnim grows it.
			starSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
		
		// Set the ray to appear animatedly
		if(rayAnimActive)
		{
			raySprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}
	
	private void UpdateStarAnim()
	{
		// A zero timer marks the first frame, so the sound plays once per animation unless sounds
		// are muted.
		if(starAnimTime == 0.0f && starSound != null && !MusicController.muteSounds)
		{
			audioSource.PlayOneShot(starSound);
		}
		
		starAnimTime += Time.deltaTime;
		float angle = 0.0f;
		float sizeFactor = 1.0f;
		
		// Once totalAnimTime has passed, the timer resets and the star is left at factor 1 and
		// angle 0, its final pose.
		if(starAnimTime > totalAnimTime)
		{
			starAnimTime = 0.0f;
			starAnimActive = false;
		}
		else
		{
			// The sprite makes one full turn over the length of the animation.
			angle = (360.0f * starAnimTime) / totalAnimTime;
			
			// Simulate growing and some kind of bouncing at the end
			if(starAnimTime < 0.85f * totalAnimTime)
			{
				// For the first 85 percent of the time, the scale grows linearly to 1.2; it then
				// eases back to 1.0. With totalAnimTime 1, the factor is 0.6 at 0.425 seconds and
				// 1.1 at 0.925 seconds.
				sizeFactor = 1.2f * (starAnimTime / (0.85f * totalAnimTime));
			}
			else
			{
				sizeFactor = Mathf.Lerp(1.2f, 1.0f, (starAnimTime - 0.85f * totalAnimTime) / (0.15f * totalAnimTime));
			}
		}
		
		starSprite.transform.localScale = starInitSize * sizeFactor;
		starSprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
	}
	
	private void UpdateRayAnim()
	{
		if(rayAnimTime == 0.0f && raySound != null && !MusicController.muteSounds)
		{
			audioSource.PlayOneShot(raySound);
		}
		
		rayAnimTime += Time.deltaTime;
		float angle = 0.0f;
		float sizeFactor = 1.0f;
		
		// Uses the same timing and scale curve as the star, driven by its own timer and initial
		// size.
		if(rayAnimTime > totalAnimTime)
		{
			rayAnimTime = 0.0f;
			rayAnimActive = false;
		}
		else
		{
			angle = (360.0f * rayAnimTime) / totalAnimTime;
			
			// Simulate growing and some kind of bouncing at the end
			if(rayAnimTime < 0.85f * totalAnimTime)
			{
				sizeFactor = 1.2f * (rayAnimTime / (0.85f * totalAnimTime));
			}
			else
			{
				sizeFactor = Mathf.Lerp(1.2f, 1.0f, (rayAnimTime - 0.85f * totalAnimTime) / (0.15f * totalAnimTime));
			}
		}
		
		raySprite.transform.localScale = rayInitSize * sizeFactor;
		raySprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
	}
	
	//
	// Callbacks
	//
	public void OnGoBackToMenu(GameObject obj)
	{
		manager.ChangeScreen(ScreenType.MainMenu);
	}
	
	public void OnPostToFacebook(GameObject obj)
	{
		UserInfo userInfo = GameSetupInfo.Instance.user;
		string userName = userInfo.name;
		// Values are read from the labels, so the time is sent as the formatted mm:ss text.
		string numFootprints = numFootprintsLabel.text;
		string numTime = numTimeLabel.text;
		string levelNum = (level+1).ToString();
		
		string msg = Localization.instance.Get("Facebook_Level_Msg");
		// The localized template takes user name, level number, time and footprints as
		// placeholders 0 to 3.
		string wallMsg = string.Format(msg, userName, levelNum, numTime, numFootprints);
		
		// The post runs asynchronously, and its outcome arrives through the success or failure
		// callback.
		FacebookMgr.Instance.AsyncPostToWall(wallMsg, OnFacebookPostSucceded, OnFacebookPostFailed);
		
		// Prevent spamming - re-enabled when the user completes another level
		facebookButton.isEnabled = false;
	}
	
	public void OnTweet(GameObject obj)
	{
		// As it can be 2 consecutive server calls, we've to do this little dance
		// to prevent the user to input data twice
		TwitterMgr twitter = TwitterMgr.Instance;
		// The connection check runs first; its callback either starts authentication or posts.
		twitter.AsyncIsUserConnected(OnUserConnectedPostTweet);
	}
	
	public void OnUserConnectedPostTweet(TwitterMgr twitter)
	{
		TwitterMgr twitterMgr = TwitterMgr.Instance;
		
		// When the user isn't connected, authentication starts and nothing is posted, so the
		// button must be pressed again afterwards.
		if(!twitterMgr.UserConnected)
		{
			twitterMgr.AsyncAuthenticateUser();
			return;
		}
		
		// Create the message
		UserInfo userInfo = GameSetupInfo.Instance.user;
		string userName = userInfo.name;
		string numFootprints = numFootprintsLabel.text;
		string numTime = numTimeLabel.text;
		string levelNum = (level+1).ToString();

		// The tweet reuses the same localized template as the wall post.
		string msg = Localization.instance.Get("Facebook_Level_Msg");
		string twitterMsg = string.Format(msg, userName, levelNum, numTime, numFootprints);
		
		// Clear any already there
		if(postMsgLabel != null)
		{ postMsgLabel.text = string.Empty; }
		
		twitterMgr.AsyncPostTweet(twitterMsg, OnTwitterPostSucceded, OnTwitterPostFailed);
		
		// Avoid spamming
		twitterButton.isEnabled = false;
	}
	
	public void OnTwitterPostSucceded(TwitterMgr twitter)
	{
		if(postMsgLabel != null)
		{ postMsgLabel.text = Localization.instance.Get("Twitter_Msg_Posted"); }
	}
	
	public void OnTwitterPostFailed(TwitterMgr twitter)
	{
		if(postMsgLabel != null)
		{ 
			postMsgLabel.text = Localization.instance.Get("Error_Twitter_Msg"); 
		}
		// Only failure re-enables the tweet button, so after a successful post it stays disabled
		// on this screen.
		twitterButton.isEnabled = true;
	}
	
	public void OnFacebookPostSucceded(FacebookMgr twitter)
	{
		if(postMsgLabel != null)
		{ postMsgLabel.text = Localization.instance.Get("Facebook_Msg_Posted"); }
	}
	
	public void OnFacebookPostFailed(FacebookMgr twitter)
	{
		if(postMsgLabel != null)
		{ 
			postMsgLabel.text = Localization.instance.Get("Error_Facebook_Msg"); 
		}
		// Failure re-enables the post button; after success it stays off until
		// UpdateWithLevelResults runs again.
		facebookButton.isEnabled = true;
	}
		
	// Join the buttons
	public UIButton backButton;
	public UIButton facebookButton;
	public UIButton twitterButton;
	
	// Level results
	public UILabel titleLabel;
	public UILabel numFootprintsLabel;
	public UILabel totalFootprintsLabel;
	public UILabel numTimeLabel;
	public UILabel targetTimeLabel;
	public UILabel postMsgLabel;
	
	// Footprint images
	public UISprite starSprite;
	public UISprite raySprite;
	public UISprite emptyStarSprite;
	public UISprite emptyRaySprite;
	
	// Sounds
	public AudioClip starSound;
	public AudioClip raySound;
	
	// Level results
	public float totalAnimTime = 1.0f;
	/// <summary>
	/// Target times are in seconds, indexed by level, and default to five minutes each.
	/// </summary>
	public float[] targetTimes = new float[] { 300, 300, 300, 300, 300, 300, 300 };
	
	private int level;
	private int levelTimeInSecs;
	private int levelFootprints;
	private int totalFootprints;
	
	// Animation control
	private bool starAnimActive = false;
	private bool rayAnimActive = false;
	private float starAnimTime = 0.0f;
	private float rayAnimTime = 0.0f;
	/// <summary>
	/// The original scales are captured once by CheckStarsStates and stay zero until then.
	/// </summary>
	private Vector3 starInitSize;
	private Vector3 rayInitSize;
	
	// Sound
	AudioSource audioSource;
}
