/*
 * In-game panel that shows the picture for a finished level. ShowDinosaurInfo picks a sprite name
 * from dinoInfoSprites by level index, and the back button asks the manager to resume play.
 */
using System;
using UnityEngine;

public class DinosaurInfoScreen : BaseInGameScreen 
{
	public override InGameScreenType Type
	{
		get { return InGameScreenType.DinosaurInfo; }
	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
		
		UIEventListener.Get(backButton.gameObject).onClick += OnGoBack;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	//
	// Callbacks
	//
	public void ShowDinosaurInfo(int levelFinished)
	{
		levelIndex = levelFinished;
		
		// An out-of-range index, negative included, keeps the previously shown sprite, although
		// levelIndex is still stored.
		if(levelFinished >= 0 && levelFinished < dinoInfoSprites.Length)
		{
			dinoImage.spriteName = dinoInfoSprites[levelFinished];
		}
	}
	
	public void OnGoBack(GameObject obj)
	{
		manager.ResumeGame();
	}	
	
	public UIButton backButton;
	public UISprite dinoImage;
	
	public string[] dinoInfoSprites;

	private int levelIndex;
}
