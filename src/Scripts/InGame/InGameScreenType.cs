using UnityEngine;

public enum InGameScreenType
{
	HUD,
	Pause,
	ConfirmExit,
	HowToPlay,
	DinosaurInfo,
	FinishedLevelScreen,
}
