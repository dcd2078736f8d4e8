/*
 * Owns the in-game screens and keeps exactly one of them active, while also setting Time.timeScale
 * to pause or resume play. Start collects every BaseInGameScreen under this object, inactive ones
 * included, and files each in a slot by its Type, leaving only slot 0 active. ChangeScreen
 * deactivates the current slot and activates the requested one. Escape and application pause
 * switch between the pause screen and resumed play, using the paused flag.
 */
using System;
using UnityEngine;

public class InGameMenusManager : MonoBehaviour 
{
	public BaseInGameScreen CurrentScreen 
	{
		get { return screens[currScreenIndex]; }
	}

	public bool FinalScreenFinished
	{
		get { return finalScreenFinished; }
		set { finalScreenFinished = value; }
	}

	void Start ()
	{
		BaseInGameScreen[] screens = GetComponentsInChildren<BaseInGameScreen>(true);
		currScreenIndex = 0;
		
		// Init the screens array
		this.screens = new BaseInGameScreen[6];
		// Slots are indexed by enum value, so every InGameScreenType must be below 6. Each type
		// that is switched to needs a child screen, and when two children share a type the later
		// one wins.
		for(int i=0; i<screens.Length; i++)
		{
			InGameScreenType type = screens[i].Type;
			this.screens[(int)type] = screens[i];
			
			// Slot 0 is the starting screen; Exit also expects slot 0 to hold the HUDScreen.
			bool isActive = ((int)type == currScreenIndex);
			this.screens[(int)type].gameObject.SetActiveRecursively(isActive);
		}
		
		// Time is running for the menus
		Time.timeScale = 1.0f;
		paused = false;
	}
	
	void Update() 
	{
		// Check escape
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(!paused)
			{
				GoToPause();
			}
			else
			{
				ResumeGame();
			}
		}
	}
	
	void OnApplicationPause(bool focus) 
	{
		// Unity passes true when the application is being paused. Play pauses only if slot 0 is
		// showing and play isn't already paused, so a menu that is already open stays as it is.
		if(focus && !paused && (currScreenIndex == 0))
		{
			Debug.Log("Losing focus!");
			GoToPause();
		}
	}

	public void ChangeScreen(InGameScreenType newScreen)
	{
		screens[currScreenIndex].gameObject.SetActiveRecursively(false);
		currScreenIndex = (int)newScreen;
		screens[currScreenIndex].gameObject.SetActiveRecursively(true);
	}
	
	public void GoToPause()
	{
		ChangeScreen(InGameScreenType.Pause);
		
		// Time stops for the menus
		Time.timeScale = 0.0f;
		paused = true;
	}
	
	public void ResumeGame()
	{
		ChangeScreen(InGameScreenType.HUD);
		
		// The game can continue
		Time.timeScale = 1.0f;
		paused = false;
	}
	
	public void ShowDinosaursInfo(int level)
	{
		ChangeScreen(InGameScreenType.DinosaurInfo);
		
		// CurrentScreen reads the slot that ChangeScreen just activated, so the cast targets the
		// dinosaur info screen.
		DinosaurInfoScreen screen = CurrentScreen as DinosaurInfoScreen;
		DebugUtils.Assert(screen != null, "WTF!? This should be a valid dinosaur info screen!");
		
		screen.ShowDinosaurInfo(level);
		
		// Time stops for the menus
		Time.timeScale = 0.0f;
		paused = true;
	}
	
	public void Exit()
	{
		// The current screen is hidden without changing the index, and the HUD is marked finished
		// so its timer stops updating.
		screens[currScreenIndex].gameObject.SetActiveRecursively(false);
		HUDScreen hud = screens[0] as HUDScreen;
		hud.Finished = true;
	}
		
	private bool paused;
	private BaseInGameScreen[] screens;
	private int currScreenIndex;
	/// <summary>
	/// FinishedLevelScreen sets this flag when its continue button is pressed; this class only
	/// stores it.
	/// </summary>
	private bool finalScreenFinished;
}
