using System;
using UnityEngine;

public class FinishedLevelScreen : BaseInGameScreen 
{
	public override InGameScreenType Type
	{
		get { return InGameScreenType.FinishedLevelScreen; }
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		UIEventListener.Get(resumeButton.gameObject).onClick += OnExit;
		UIEventListener.Get(dallaLinButton.gameObject).onClick += OnDallaLin;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	//
	// Callbacks
	//
		
	public void OnExit(GameObject obj)
	{
		manager.FinalScreenFinished = true;
		manager.ChangeScreen(InGameScreenType.HUD);
	}
	
	public void OnDallaLin(GameObject obj)
	{
		Application.OpenURL("http://www.fossil-park.example");
	}
	
	// The button to continue
	public UIButton resumeButton;
	public UIButton dallaLinButton;
}
