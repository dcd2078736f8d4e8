/*
 * In-game HUD showing the level timer, a footprint count and a message that fades out. Start finds
 * the LevelManager, fills both labels and shows either the level name or a localized laboratory
 * title. Update then reads the play time from the LevelManager each frame until Finished is set,
 * and it drives the message fade. The footprint label is rebuilt only when NumFootprints changes.
 * In the laboratory level, the timer and footprint widgets are hidden on every frame.
 */
using System;
using UnityEngine;

public class HUDScreen : BaseInGameScreen
{
	public override InGameScreenType Type
	{
		get { return InGameScreenType.HUD; }
	}
	
	public int NumFootprints{
		get{ return numFootprints; }
		set{
			// Equal values are ignored, so assigning the same count each frame doesn't rebuild the
			// label text.
			if(value != numFootprints)
			{
				numFootprints = value;
				UpdateFootprintsLabel();
			}
		}
	}
	
	public bool Finished{
		get{ return finished; }
		set{ finished = value; }
	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
		
		levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		
		// Events
		UIEventListener.Get(pauseButton.gameObject).onClick += OnPauseButton;
		
		// Init labels
		UpdateFootprintsLabel();
		UpdateTimeLabel();
		
		// If there are FPS
		if(fpsLabel != null)
		{
			// The FPS label starts hidden, and an FPSCalculator is added to this object only when
			// that label is assigned.
			fpsLabel.enabled = false;
			fpsCalc = gameObject.AddComponent<FPSCalculator>();
		}
		
		// Init level message
		GameSetupInfo info = GameSetupInfo.Instance;
		string msg = string.Empty;
		// The laboratory is recognised by comparing the scene name stored for loading with the
		// laboratory constant, so this depends on GameSetupInfo still holding the name used to
		// load this scene.
		inLaboratory = (info.nextLevel == GameConstants.LaboratoryLevelName);
		
		if(!inLaboratory)
		{
			msg = GameConstants.GetLevelName(info.levelIndex);
		}
		else
		{
			msg = Localization.instance.Get("Laboratory");
		}
		
		ShowMessage(msg);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Once Finished is true, the timer label freezes at the last play time read.
		if(!finished)
		{
			time = levelManager.PlayTime;
			UpdateTimeLabel();
		}
		
		UpdateMessage();
		
		// If in laboratory, hide the items that are not need to be displayed
		if(inLaboratory)
		{
			timeLabel.enabled = false;
			numFootprintsLabel.enabled = false;
			
			if(timeBgSprite != null)
			{ timeBgSprite.enabled = false; }
			
			if(footprintsBgSprite != null)
			{ footprintsBgSprite.enabled = false; }
		}
	}
	
	//
	// Label fill methods
	//
	
	void UpdateFootprintsLabel()
	{
		numFootprintsLabel.text = numFootprints.ToString();
	}
	
	void UpdateTimeLabel()
	{
		// Fractions are truncated; e.g. 125.7 seconds becomes 125, which gives 2 minutes and 5
		// seconds, shown as 02:05.
		int timeInSecs = (int)time;
		int timeInMins = timeInSecs / 60;
		int secsLeft = timeInSecs % 60;
		
		string timeStr = string.Format("{0:00}:{1:00}", timeInMins, secsLeft);
		timeLabel.text = timeStr;
	}
	
	//
	// Message functions
	//
	
	void UpdateMessage()
	{
		messageTimer += Time.deltaTime;
		
		// The message stays opaque white for showTime seconds, then its alpha drops linearly to
		// zero over fadeTime, and then the label is hidden; e.g. with 5 and 1, alpha is 0.5 at 5.5
		// seconds.
		if(messageTimer < showTime)
		{
			messageLabel.color = Color.white;
		}
		else if(messageTimer < showTime + fadeTime)
		{
			float alpha = 1.0f - ((messageTimer - showTime) / fadeTime);
			Color color = new Color(1.0f, 1.0f, 1.0f, alpha);
			messageLabel.color = color;
		}
		else
		{
			messageLabel.enabled = false;
		}
	}
	
	public void ShowMessage(string msg)
	{
		ShowMessage(msg, 5.0f, 1.0f);
	}
	
	public void ShowMessage(string msg, float showTime, float fadeTime)
	{
		messageLabel.enabled = true;
		messageLabel.text = msg;
		this.showTime = showTime;
		this.fadeTime = fadeTime;
		
		// Resetting the timer restarts the show-and-fade cycle for the new text.
		messageTimer = 0.0f;
	}
	
	//
	// Callbacks
	//
	public void OnPauseButton(GameObject obj)
	{
		manager.GoToPause();
	}
	
	// HUD
	public UILabel timeLabel;
	public UILabel numFootprintsLabel;
	public UIButton pauseButton;
	public UILabel messageLabel;
	
	// HUD backgrounds
	public UISprite timeBgSprite;
	public UISprite footprintsBgSprite;
	
	// Debug
	public UILabel fpsLabel;
	
	// Level manager
	private LevelManager levelManager;
	
	// Data
	private int numFootprints;
	private float time;
	
	// Control
	private bool finished;
	
	// Specific level control
	private bool inLaboratory;
	
	// Debug fps
	private FPSCalculator fpsCalc;
	
	// Message control
	private string message = string.Empty;
	private float showTime = 5.0f;
	private float fadeTime = 1.0f;
	private float messageTimer = 10.0f;
}
