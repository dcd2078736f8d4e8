using UnityEngine;

public enum ScreenType
{
	SplashScreen,
	MainMenu,
	Options,
	Credits,
	HowToPlay,
	LevelResults,
	Newspaper,
	
	Count,
	
	// The levels are selected on the main menu, and after the last level the newspaper is shown
	LevelSelection = MainMenu,
	LevelSelectionFinal = Newspaper,
}
