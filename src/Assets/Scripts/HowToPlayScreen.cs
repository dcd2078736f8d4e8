/*
 * Main-menu instructions screen. After Init it sends the back button to the main menu. Each
 * optional HUD sprite that is assigned gets a different sprite name and has its scale reshaped to
 * fit that image. Sprites left unassigned are skipped.
 */
using System;
using UnityEngine;

public class HowToPlayScreen : BaseScreen
{
	public override ScreenType Type
	{
		get { return ScreenType.HowToPlay; }
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		UIEventListener.Get(backButton.gameObject).onClick += OnGoToMenu;
		
		// Init iPad sprites
		if(arrowsSprite != null)
		{
			arrowsSprite.spriteName = "Mov_Izda_Dcha";
			Vector3 scale = arrowsSprite.transform.localScale;
			// Height shrinks to two thirds and width becomes three times the new height, giving a
			// 3:1 shape; e.g. a 30 by 30 scale ends as 60 by 20.
			scale.y *= 2.0f / 3.0f;
			scale.x = 3.0f * scale.y;
			arrowsSprite.transform.localScale = scale;
		}
		
		if(jumpSprite != null)
		{
			jumpSprite.spriteName = "Din_Boton_iOs_Salto";
			Vector3 scale = jumpSprite.transform.localScale;
			// Copying height into width makes the button sprite square, whatever width it had
			// before.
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
	public void OnGoToMenu(GameObject obj)
	{
		manager.ChangeScreen(ScreenType.MainMenu);
	}
	
	// Join the buttons
	public UIButton backButton;
	
	// HUD sprites
	public UISprite arrowsSprite;
	public UISprite jumpSprite;
	public UISprite shootSprite;
}
