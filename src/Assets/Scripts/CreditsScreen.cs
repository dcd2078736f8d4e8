/*
 * Credits screen in the main menu. Start calls Init and then wires four buttons. The back button
 * asks the inherited manager to switch to the main menu. Each of the other three opens a fixed web
 * address in the external browser through Application.OpenURL.
 */
using System;
using UnityEngine;

public class CreditsScreen : BaseScreen 
{
	public override ScreenType Type
	{
		get { return ScreenType.Credits; }
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		// Every button field must be assigned in the Inspector, because reading gameObject through
		// an unassigned field throws when Start runs.
		UIEventListener.Get(backButton.gameObject).onClick += OnGoBackToMenu;
		UIEventListener.Get(ecliseGamesButton.gameObject).onClick += OnLordeTia;
		UIEventListener.Get(selbeLiaButton.gameObject).onClick += OnSelbeLia;
		UIEventListener.Get(dallaLinButton.gameObject).onClick += OnDallaLin;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	//
	// Callbacks
	//
	public void OnGoBackToMenu(GameObject obj)
	{
		manager.ChangeScreen(ScreenType.MainMenu);
	}
	
	public void OnLordeTia(GameObject obj)
	{
		Application.OpenURL("http://www.game-studio.example");
	}
	
	public void OnSelbeLia(GameObject obj)
	{
		Application.OpenURL("http://www.regional-tourism.example/");
	}
	
	public void OnDallaLin(GameObject obj)
	{
		Application.OpenURL("http://www.fossil-park.example");
	}
	
	// Join the buttons
	public UIButton backButton;
	public UIButton ecliseGamesButton;
	public UIButton selbeLiaButton;
	public UIButton dallaLinButton;
}
