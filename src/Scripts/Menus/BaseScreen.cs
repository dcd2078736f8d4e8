/*
 * Base for frontend menu screens: each subclass reports its screen type and can look up the
 * frontend manager.
 */
using UnityEngine;

public abstract class BaseScreen : MonoBehaviour
{
	public abstract ScreenType Type {get;}
	
	protected FrontendManager manager;
	
	protected virtual void Init()
	{
		// The manager field stays null until a subclass calls Init.
		manager = FindObjectOfType(typeof(FrontendManager)) as FrontendManager;
		DebugUtils.Assert(manager != null, "Couldn't find the frontend manager?");
	}
}
