using System;
using UnityEngine;

public class ConfirmExitScreen : BaseInGameScreen 
{
	public override InGameScreenType Type
	{
		get { return InGameScreenType.ConfirmExit; }
	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
		
		UIEventListener.Get(yesButton.gameObject).onClick += OnGoToMenu;
		UIEventListener.Get(noButton.gameObject).onClick += OnGoBack;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	//
	// Callbacks
	//
	
	public void OnGoToMenu(GameObject obj)
	{
		manager.Exit();
		
		GameSetupInfo info = GameSetupInfo.Instance;
		info.nextLevel = GameConstants.MenuLevelName;

		Application.LoadLevel("loading");
	}
	
	public void OnGoBack(GameObject obj)
	{
		manager.ChangeScreen(InGameScreenType.Pause);
	}
	
	// The only buttons are yes and no
	public UIButton yesButton;
	public UIButton noButton;
}
