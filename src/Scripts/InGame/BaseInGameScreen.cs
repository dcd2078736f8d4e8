/*
 * Base for in-game screens: each subclass reports its screen type and can look up the menus
 * manager.
 */
using UnityEngine;

public abstract class BaseInGameScreen : MonoBehaviour
{
	public abstract InGameScreenType Type {get;}
	
	protected InGameMenusManager manager;
	
	protected virtual void Init()
	{
		// The manager field stays null until a subclass calls Init.
		manager = FindObjectOfType(typeof(InGameMenusManager)) as InGameMenusManager;
		DebugUtils.Assert(manager != null, "Couldn't find the in-game menus manager?");
	}
}
