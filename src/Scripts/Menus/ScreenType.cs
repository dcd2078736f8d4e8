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
	
	// A finished level shows its results, and after the last level the newspaper is shown
	LevelSelection = LevelResults,
	LevelSelectionFinal = Newspaper,
}
