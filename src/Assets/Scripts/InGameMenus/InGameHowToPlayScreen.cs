using System;
using UnityEngine;

public class InGameHowToPlayScreen : BaseInGameScreen 
{
	public override InGameScreenType Type
	{
		get { return InGameScreenType.HowToPlay; }
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		UIEventListener.Get(backButton.gameObject).onClick += OnGoBack;
		
		// Init iPad sprites
		if(arrowsSprite != null)
		{
			arrowsSprite.spriteName = "Mov_Izda_Dcha";
			Vector3 scale = arrowsSprite.transform.localScale;
			scale.y *= 2.0f / 3.0f;
			scale.x = 3.0f * scale.y;
			arrowsSprite.transform.localScale = scale;
		}
		
		if(jumpSprite != null)
		{
			jumpSprite.spriteName = "Din_Boton_iOs_Salto";
			Vector3 scale = jumpSprite.transform.localScale;
			scale.x = scale.y;
			jumpSprite.transform.localScale = scale;
		}
		
		if(shootSprite != null)
		{
			shootSprite.spriteName = "Din_Boton_iOs_Disparo";
			Vector3 scale = shootSprite.transform.localScale;
			scale.x = scale.y;
			shootSprite.transform.localScale = scale;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	//
	// Callbacks
	//
	
	public void OnGoBack(GameObject obj)
	{
		// Go to pause menu
		manager.ChangeScreen(InGameScreenType.Pause);
	}	
	
	// Join the buttons
	public UIButton backButton;
	
	// HUD sprites
	public UISprite arrowsSprite;
	public UISprite jumpSprite;
	public UISprite shootSprite;
}
