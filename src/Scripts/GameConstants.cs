using UnityEngine;

public static class GameConstants
{
	public const string MenuLevelName = "menu";
	public const string LaboratoryLevelName = "laboratory";
	
	public static string GetLevelName(int index)
	{
		return Localization.instance.Get("Level_" + (index + 1) + "_Name");
	}
}
