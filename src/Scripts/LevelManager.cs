using UnityEngine;

public delegate void LevelMgrDelegate(LevelManager levelMgr);

public class LevelManager : MonoBehaviour 
{
	public Vector2 boundsMin = new Vector2(-100.0f, -10.0f);
	public Vector2 boundsMax = new Vector2(100.0f, 100.0f);
	public float timeWinningBeforeShowingResults = 3.0f;
	public bool bottomKillsOnTouch = true;

	public BaseCheckpoint[] checkpoints;
	
	private InGameMenusManager menusManager;
	private MainCharacter mainCharacter;
	
	private int lastCheckpoint;
	
	public enum LevelState
	{
		Playing,
		WaitingToShowResults,
		ShowingResults,
	
		Count,
	}
	public LevelState State
	{
		get { return state; }
	}
	private LevelState state;
	
	private float playTime;
	public float PlayTime
	{
		get { return playTime; }
	}
	private float timeSinceFinished;
	
	private bool inLaboratory;
	
	public event LevelMgrDelegate LevelFinished;
	public event LevelMgrDelegate ShowResultsScreen;
	public event LevelMgrDelegate PlayerRespawned;

	protected Vector2 Center
	{
		get { return 0.5f*(boundsMin + boundsMax); }
	}

	private void Awake()
	{
		FadeEffect.Instance.StartFadeFromBlack(3.0f, null);
	}
	
	// Use this for initialization
	private void Start ()
	{
		DebugUtils.Assert(checkpoints.Length >= 2, "The checkpoints list must have the start and final points at least!");
		
		// Get the singleton instances or sibling scripts
		menusManager = FindObjectOfType(typeof(InGameMenusManager)) as InGameMenusManager;
		
		// Check whether we're on the Laboratory level
		inLaboratory = (Application.loadedLevelName == GameConstants.LaboratoryLevelName);
		
		// Generate the limit boxes borders
		GenerateLimitBoxes();
		
		// Respawn the main character on the start point
		mainCharacter = FindObjectOfType(typeof(MainCharacter)) as MainCharacter;
		mainCharacter.Respawn(checkpoints[0].transform.position);
		
		// Monitor
		MetricsManager.Instance.LevelStarted(GameSetupInfo.Instance.levelName);
		
		// Set the right level state
		state = LevelState.Playing;
		
		//Count the total number of footprints in the level
		Object[] footprints = FindObjectsOfType(typeof(Footprint));
		if(footprints != null && footprints.Length > 0)
		{
			GameSetupInfo.Instance.results.totalFootprints = footprints.Length;
		}
	}

	private void Update()
	{
		// Select the right method depending on the current level state
		switch(state)
		{
		case LevelState.Playing:
			UpdatePlaying();
			break;
		case LevelState.WaitingToShowResults:
			UpdateWaitingToShowResults();
			break;
		case LevelState.ShowingResults:
			UpdateShowingResults();
			break;
		default:
			DebugUtils.Assert(false, "Unknown level state: " + state);
			break;
		}
	}
	
	private void OnDrawGizmos()
	{
		Vector3 center = new Vector3(0.5f*(boundsMin.x + boundsMax.x), 0.5f*(boundsMin.y + boundsMax.y), 0.0f);
		Vector3 boundsSize = new Vector3(boundsMax.x - boundsMin.x, boundsMax.y - boundsMin.y, 0.0f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(center, boundsSize);
	}

	private void UpdatePlaying()
	{
		// Only count the time in this state
		playTime += Time.deltaTime;
	}

	private void UpdateWaitingToShowResults()
	{
		// Accumulate until the wait time has been passed
		timeSinceFinished += Time.deltaTime;
		if(timeSinceFinished > timeWinningBeforeShowingResults)
		{
			// If we're on the laboratory we just show the normal menu, if not the results
			if(inLaboratory || menusManager.FinalScreenFinished)
			{
				if(ShowResultsScreen != null)
				{
					ShowResultsScreen(this);
				}
				state = LevelState.ShowingResults;
			}
		}
	}

	private void UpdateShowingResults()
	{
		// Save the results (if we're not in the laboratory)
		GameSetupInfo gameSetup = GameSetupInfo.Instance;
		if(!inLaboratory)
		{
			gameSetup.results.finished = true;
			gameSetup.results.numFootprints = mainCharacter.NumFootprints;
			gameSetup.results.timeInSecs = playTime;
			MetricsManager.Instance.LevelFinished(gameSetup.levelName, gameSetup.results.numFootprints, (int)(gameSetup.results.timeInSecs));
			
			UserInfo user = gameSetup.user;
			user.UpdateBestResults(gameSetup.levelIndex, gameSetup.results);
			user.Save();

			if(gameSetup.levelIndex == 6)
			{
				gameSetup.nextLevel = GameConstants.MenuLevelName;
			}
			else
			{
				gameSetup.nextLevel = GameConstants.LaboratoryLevelName;
			}
		}
		else
		{
			gameSetup.nextLevel = GameConstants.MenuLevelName;
		}

		// Show the next screen
		menusManager.Exit();
		Application.LoadLevel("loading");
	}

	private void GenerateLimitBoxes()
	{
		// Create all the game objects containing the limit boxes (positioned outside the boundaries but touching)
		GameObject limitBoxesContainer = new GameObject("LevelBoundaries");			
		Vector2 boundsCenter = Center;

		GameObject leftLimit = GameObject.CreatePrimitive(PrimitiveType.Cube);
		leftLimit.name = "Left Limit Box";
        leftLimit.transform.position = new Vector3(boundsMin.x - 10.0f, boundsCenter.y, 0.0f);
        leftLimit.transform.localScale = new Vector3(20.0f, boundsMax.y - boundsMin.y + 20.0f, 20.0f);
        leftLimit.renderer.enabled = false;
		leftLimit.transform.parent = limitBoxesContainer.transform;

		GameObject rightLimit = GameObject.CreatePrimitive(PrimitiveType.Cube);
		rightLimit.name = "Right Limit Box";
        rightLimit.transform.position = new Vector3(boundsMax.x + 10.0f, boundsCenter.y, 0.0f);
        rightLimit.transform.localScale = new Vector3(20.0f, boundsMax.y - boundsMin.y + 20.0f, 20.0f);
        rightLimit.renderer.enabled = false;
		rightLimit.transform.parent = limitBoxesContainer.transform;

		GameObject topLimit = GameObject.CreatePrimitive(PrimitiveType.Cube);
		topLimit.name = "Top Limit Box";
        topLimit.transform.position = new Vector3(boundsCenter.x, boundsMax.y + 10.0f, 0.0f);
        topLimit.transform.localScale = new Vector3(boundsMax.x - boundsMin.x + 20.0f, 20.0f, 20.0f);
        topLimit.renderer.enabled = false;
		topLimit.transform.parent = limitBoxesContainer.transform;

		GameObject bottomLimit = GameObject.CreatePrimitive(PrimitiveType.Cube);
		bottomLimit.name = "Bottom Death Box";
        bottomLimit.transform.position = new Vector3(boundsCenter.x, boundsMin.y - 10.0f, 0.0f);
        bottomLimit.transform.localScale = new Vector3(boundsMax.x - boundsMin.x + 20.0f, 20.0f, 20.0f);
        bottomLimit.renderer.enabled = false;
		bottomLimit.transform.parent = limitBoxesContainer.transform;
		
		if(bottomKillsOnTouch)
		{
			bottomLimit.collider.isTrigger = true;
			DeathTrigger trigger = bottomLimit.AddComponent<DeathTrigger>();
			trigger.respawnTime = 0.25f;
		}
	}
	
	public void RespawnPlayer()
	{
		// Respawn the player at the last activated checkpoint position
		Vector3 respawnPos = checkpoints[lastCheckpoint].transform.position;
		respawnPos.z = 0.0f;
		mainCharacter.Respawn(respawnPos);
		
		// Communicate the respwaning to potential observers
		if(PlayerRespawned != null)
		{
			PlayerRespawned(this);
		}
	}
	
	public void ActivateCheckpoint(BaseCheckpoint checkpoint)
	{
		// Find the given checkpoint in our listing
		for(int i = 0; i < checkpoints.Length; i++)
		{
			// If we found it, record it as active
			if(checkpoints[i] == checkpoint)
			{
				lastCheckpoint = Mathf.Max(lastCheckpoint, i);
				break;
			}
		}
		
		// If this is the last one, we've actually finished the level
		if(lastCheckpoint == checkpoints.Length - 1)
		{
			mainCharacter.Win();
			if(!inLaboratory)
			{
				menusManager.ChangeScreen(InGameScreenType.FinishedLevelScreen);
			}
			state = LevelState.WaitingToShowResults;
			if(LevelFinished != null)
			{
				LevelFinished(this);
			}
		}
	}
	
	// Utils
	public bool PointInsideLimits(Vector2 pos)
	{
		return PointInsideLimits(pos.x, pos.y);
	}
	public bool PointInsideLimits(Vector3 pos)
	{
		return PointInsideLimits(pos.x, pos.y);
	}
	public bool PointInsideLimits(float x, float y)
	{
		// Just check the bounds values
		bool inX = boundsMin.x <= x && x <= boundsMax.x;
		bool inY = boundsMin.y <= y && y <= boundsMax.y;
		return inX && inY;
	}
}
