using UnityEngine;

public class MobileControls : MonoBehaviour
{
	public struct ButtonConfig
	{
		public bool upDown;
		public bool jump;
		public bool shoot;
		
		public static ButtonConfig DefaultConfig
		{
			get
			{
				ButtonConfig config = new ButtonConfig();
				config.jump = true;
				return config;
			}
		}
	}
	
	public UIButton left;
	public UIButton right;
	public UIButton up;
	public UIButton down;
	public UIButton jump;
	public UIButton shoot;
	
	private bool leftHeld;
	private bool rightHeld;
	private bool upHeld;
	private bool downHeld;
	private bool jumpHeld;
	private bool shootHeld;
	
	// Use this for initialization
	void Start()
	{
		UIEventListener.Get(left.gameObject).onPress += OnButtonPress;
		UIEventListener.Get(right.gameObject).onPress += OnButtonPress;
		UIEventListener.Get(up.gameObject).onPress += OnButtonPress;
		UIEventListener.Get(down.gameObject).onPress += OnButtonPress;
		UIEventListener.Get(jump.gameObject).onPress += OnButtonPress;
		UIEventListener.Get(shoot.gameObject).onPress += OnButtonPress;
		
		SetButtonConfig(ButtonConfig.DefaultConfig);
	}
	
	public void FillInputs(MainCharacter.Inputs inputs)
	{
		inputs.horizontal = (rightHeld ? 1.0f : 0.0f) - (leftHeld ? 1.0f : 0.0f);
		inputs.vertical = (upHeld ? 1.0f : 0.0f) - (downHeld ? 1.0f : 0.0f);
		inputs.jump = jumpHeld;
		inputs.shoot = shootHeld;
	}
	
	public void SetButtonConfig(ButtonConfig config)
	{
		// The buttons are only shown on phones
		bool onPhone = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		bool showUpDown = onPhone && config.upDown;
		bool showJump = onPhone && config.jump;
		bool showShoot = onPhone && config.shoot;
		
		left.gameObject.SetActive(onPhone);
		right.gameObject.SetActive(onPhone);
		up.gameObject.SetActive(showUpDown);
		down.gameObject.SetActive(showUpDown);
		jump.gameObject.SetActive(showJump);
		shoot.gameObject.SetActive(showShoot);
		
		// A hidden button won't get released, so forget its press
		upHeld = upHeld && showUpDown;
		downHeld = downHeld && showUpDown;
		jumpHeld = jumpHeld && showJump;
		shootHeld = shootHeld && showShoot;
	}
	
	//
	// Callbacks
	//
	public void OnButtonPress(GameObject obj, bool pressed)
	{
		if(obj == left.gameObject)
		{
			leftHeld = pressed;
		}
		else if(obj == right.gameObject)
		{
			rightHeld = pressed;
		}
		else if(obj == up.gameObject)
		{
			upHeld = pressed;
		}
		else if(obj == down.gameObject)
		{
			downHeld = pressed;
		}
		else if(obj == jump.gameObject)
		{
			jumpHeld = pressed;
		}
		else if(obj == shoot.gameObject)
		{
			shootHeld = pressed;
		}
	}
}
