// The start: does the engine player's part. It names the project's layers, registers the scenes, loads
// the menu and plays the game from typed commands, one a line, in place of a keyboard, mouse and screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int platform = Array.IndexOf(args, "--platform");
		if(platform >= 0 && platform + 1 < args.Length)
		{
			Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[platform + 1]);
		}
		Setup();
		Application.LoadLevel(GameConstants.MenuLevelName);
		Engine.Frame(1.0f / 60.0f);

		string line;
		while((line = Console.ReadLine()) != null)
		{
			string error = Execute(line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries));
			if(error != null) Console.WriteLine("error: " + error);
		}
		Engine.Broadcast("OnApplicationQuit");
	}

	// The project's settings: its layers and which of them don't collide, and its scenes
	public static void Setup()
	{
		Engine.SetLayerName(8, "Player");
		Engine.SetLayerName(9, "Arrows");
		Engine.SetLayerName(11, "Destroyed Platform");
		Physics.IgnoreLayerCollision(8, 11, true);
		Scenes.Register();
	}

	// One command; a click, a press, a release, a key or a change of focus takes the frame it happens in
	private static string Execute(string[] words)
	{
		if(words.Length == 0) return null;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		float value;
		switch(words[0])
		{
		case "click":
		case "press":
		case "release":
			GameObject go = GameObject.Find(arg);
			if(go == null) return "no object at '" + arg + "'";
			if(words[0] == "click") Engine.Click(go); else Engine.Press(go, words[0] == "press");
			break;
		case "axis":
			string[] axis = arg.Split(' ');
			if(axis.Length != 2 || !float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return "usage: axis NAME VALUE";
			Input.SetAxis(axis[0], value);
			return null;
		case "key":
			KeyCode key;
			if(!Enum.TryParse(arg, out key)) return "unknown key '" + arg + "'";
			Input.ReleaseKey(key);
			break;
		case "wait":
			if(!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return "usage: wait SECONDS";
			Engine.Run(value);
			return null;
		case "focus":
			if(arg != "off" && arg != "on") return "usage: focus off|on";
			Engine.Broadcast("OnApplicationPause", arg == "off");
			break;
		case "show":
			Show();
			return null;
		default:
			return "unknown command '" + words[0] + "'";
		}
		Engine.Frame(1.0f / 60.0f);
		return null;
	}

	// What the screen would show: the scene, each live widget, and in a level the player
	private static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach(MonoBehaviour widget in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			string what = null;
			if(widget is UILabel) what = "label \"" + ((UILabel)widget).text + "\"";
			else if(widget is UISprite) what = "sprite " + ((UISprite)widget).spriteName;
			else if(widget is UIButton) what = "button " + (((UIButton)widget).isEnabled ? "enabled" : "disabled");
			else if(widget is UICheckbox) what = "checkbox " + (((UICheckbox)widget).isChecked ? "checked" : "unchecked");
			if(what != null && widget.enabled) Console.WriteLine("  " + PathOf(widget.transform) + ": " + what);
		}
		MainCharacter player = UnityEngine.Object.FindObjectOfType(typeof(MainCharacter)) as MainCharacter;
		if(player != null)
		{
			Console.WriteLine("player: " + player.State + " at " + player.transform.position + ", animation " + player.GetComponent<AnimationManager>().CurrentAnim.name);
		}
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
