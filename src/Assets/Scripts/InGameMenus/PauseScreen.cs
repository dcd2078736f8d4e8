/*
 * Pause menu. After Init it wires the resume, exit-confirmation and instructions buttons to
 * manager calls. Two checkboxes write the user's music and sound choices into GameSetupInfo's user
 * and apply them immediately. Start also copies the stored choices into the checkboxes and finds
 * any MusicController in the scene.
 */
using System;
using UnityEngine;

public class PauseScreen : BaseInGameScreen 
{
	public override InGameScreenType Type
	{
		get { return InGameScreenType.Pause; }
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		UIEventListener.Get(resumeButton.gameObject).onClick += OnResume;
		UIEventListener.Get(goToMenuButton.gameObject).onClick += OnGoToMenu;
		UIEventListener.Get(howToPlayButton.gameObject).onClick += OnHowToPlay;
		UIEventListener.Get(musicCheckbox.gameObject).onClick += OnMusicCheckbox;
		UIEventListener.Get(soundsCheckbox.gameObject).onClick += OnSoundsCheckbox;
		
		// Customize
		UserInfo user = GameSetupInfo.Instance.user;
		// Seeding the checkboxes from the stored settings means the first click toggles away from
		// the saved value.
		musicCheckbox.isChecked = user.music;
		soundsCheckbox.isChecked = user.sounds;
		
		musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	//
	// Callbacks
	//
	public void OnResume(GameObject obj)
	{
		manager.ResumeGame();
	}
	
	public void OnGoToMenu(GameObject obj)
	{
		manager.ChangeScreen(InGameScreenType.ConfirmExit);
	}
	
	public void OnHowToPlay(GameObject obj)
	{
		manager.ChangeScreen(InGameScreenType.HowToPlay);
	}
	
	public void OnMusicCheckbox(GameObject obj)
	{
		UserInfo user = GameSetupInfo.Instance.user;
		user.music = musicCheckbox.isChecked;
		
		// With no MusicController in the scene, the music setting is still stored but nothing is
		// muted.
		if(musicController != null)
		{
			musicController.Mute = !user.music;
		}
	}
	
	public void OnSoundsCheckbox(GameObject obj)
	{
		UserInfo user = GameSetupInfo.Instance.user;
		user.sounds = soundsCheckbox.isChecked;
		
		// Sounds are silenced in two places: the static flag that LevelResultsScreen checks before
		// PlayOneShot, and NGUI's global sound volume, which is set to 1 or 0.
		MusicController.muteSounds = !user.sounds;
		NGUITools.soundVolume = user.sounds ? 1.0f : 0.0f;
	}
	
	// Join the buttons
	public UIButton resumeButton;
	public UIButton goToMenuButton;
	public UIButton howToPlayButton;
	public UICheckbox musicCheckbox;
	public UICheckbox soundsCheckbox;
	
	// Music controller
	private MusicController musicController;
}
