using UnityEngine;

public class FrontendManager : MonoBehaviour
{
	public string[] levelNames = new string[7];
	public string laboratoryLevelName = GameConstants.LaboratoryLevelName;
	
	private BaseScreen[] screens;
	
	private int currScreenIndex = (int)ScreenType.SplashScreen;
	protected BaseScreen CurrentScreen
	{
		get { return screens[currScreenIndex]; }
	}
	
	private static bool splashScreenShowed = false;
	
	// Use this for initialization
	private void Start() 
	{
		// Get the child screens
		BaseScreen[] childScreens = GetComponentsInChildren<BaseScreen>(true);
		
		// Get the user data
		GameSetupInfo gameSetup = GameSetupInfo.Instance;
		GameResults dummy = gameSetup.results;
		
		// Maybe we'll show the results from the game, or we'll go to the level selection screen
		if (splashScreenShowed) {
			if(gameSetup.results.finished)
			{
				currScreenIndex = (gameSetup.levelIndex == 6)? (int)ScreenType.LevelSelectionFinal : (int)ScreenType.LevelSelection;
			}
			else
			{
				currScreenIndex = (int)ScreenType.MainMenu;
			}
		}
		else {
			currScreenIndex = (int)ScreenType.SplashScreen;
			
			// Starting the game
			splashScreenShowed = true;
		}
		
		// Place the reference to the screens
		screens = new BaseScreen[(int)ScreenType.Count];
		for(int i = 0; i < childScreens.Length; i++)
		{
			ScreenType type = childScreens[i].Type;
			screens[(int)type] = childScreens[i];
			bool isCurrent = (int)type == currScreenIndex;
			screens[(int)type].gameObject.SetActiveRecursively(isCurrent);
		}
		
		// Check if we have to show the results
		if(currScreenIndex == (int)ScreenType.LevelSelection)
		{
			ShowResultsScreen(gameSetup.levelIndex, dummy);
		}
					
		// Restore time scale in case we've just come from in-game
		Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
	private void Update() 
	{
	}
	
	public void PlayLevel(int index)
	{
		DebugUtils.Assert(index >= 0 && index < levelNames.Length, "Index for a level out of bounds! " + index);
		
		GameSetupInfo gameSetup = GameSetupInfo.Instance;
		gameSetup.levelIndex = index;
		gameSetup.levelName = levelNames[index];
		gameSetup.results.Clear();
		
		gameSetup.nextLevel = levelNames[index];
		
		Application.LoadLevel("loading");
	}
	
	public void PlayLaboratory()
	{
		GameSetupInfo gameSetup = GameSetupInfo.Instance;
		gameSetup.nextLevel = laboratoryLevelName;
		
		Application.LoadLevel("loading");
	}
	
	// Utils to load the data on each screen
	public void ShowResultsScreen(int levelIndex)
	{
		ChangeScreen(ScreenType.LevelResults);
		
		// Setup the results screen
		LevelResultsScreen resultsScreen = CurrentScreen as LevelResultsScreen;	
		DebugUtils.Assert(resultsScreen != null, "Unable to find the results screen!");
		resultsScreen.UpdateWithLevelResults(levelIndex);
	}
	
	public void ShowResultsScreen(int levelIndex, GameResults results)
	{
		ChangeScreen(ScreenType.LevelResults);
		
		// Setup the results screen
		LevelResultsScreen resultsScreen = CurrentScreen as LevelResultsScreen;	
		DebugUtils.Assert(resultsScreen != null, "Unable to find the results screen!");
		resultsScreen.UpdateWithLevelResults(levelIndex, results);
	}
	
	// Toggle the screens on and off
	public void ChangeScreen(ScreenType newScreen)
	{
		// Disable the active screen
		screens[currScreenIndex].gameObject.SetActiveRecursively(false);
		
		// Enable the new one
		currScreenIndex = (int)newScreen;
		screens[currScreenIndex].gameObject.SetActiveRecursively(true);
	}
}
