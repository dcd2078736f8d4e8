using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void LevelStartsFadingWithThePlayerAtTheFirstCheckpoint()
	{
		Application.LoadLevel("level1");
		Player.transform.position = new Vector3(30.0f, 5.0f, 0.0f);
		Engine.Run(0.5f);

		Assert.Equal(0.0f, Player.transform.position.x, 2);
		Assert.Equal(1.0f, Player.transform.position.y, 1);
		Assert.True(Live("FadeEffect"));
		Assert.InRange(GUI.color.a, 0.5f, 0.95f);
		Assert.True(Live("LevelBoundaries/Right Limit Box") && Live("LevelBoundaries/Top Limit Box"));
		Assert.NotNull(Find("LevelBoundaries/Bottom Death Box").GetComponent<DeathTrigger>());
		Assert.Equal("Tyrannosaurus Forest", Label("InGameMenus/HUDScreen/messageLabel"));
		Assert.Equal("0", Label("InGameMenus/HUDScreen/numFootprintsLabel"));
		Assert.Equal(3, GameSetupInfo.Instance.results.totalFootprints);
		Engine.Run(2.0f);
		Assert.Equal("00:02", Label("InGameMenus/HUDScreen/timeLabel"));
		// Off the start the player falls along the left limit box onto the bottom death box, then starts again
		Axis("Horizontal", -1.0f);
		Engine.Run(2.5f);
		Axis("Horizontal", 0.0f);
		Assert.Equal(-39.5f, Player.transform.position.x, 1);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Engine.Run(1.0f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Assert.Equal(1.0f, Player.transform.position.y, 1);
	}

	[Fact]
	public void KeyboardRunsAndJumpsWithTheTouchButtonsHidden()
	{
		PlayLevel(0);
		Assert.False(Live("MobileControls/left") || Live("MobileControls/right") || Live("MobileControls/jump"));

		Axis("Horizontal", 1.0f);
		Engine.Run(0.5f);
		Assert.Equal(MainCharacter.PlayerState.Run, Player.State);
		Assert.InRange(Player.transform.position.x, 7.0f, 9.0f);

		Axis("Horizontal", 0.0f);
		Axis("Jump", 1.0f);
		Engine.Run(0.3f);
		Axis("Jump", 0.0f);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Assert.True(Player.transform.position.y > 4.0f);
		Engine.Run(1.0f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Assert.Equal(1.0f, Player.transform.position.y, 1);
	}

	[Fact]
	public void TouchButtonsMoveAndJumpOnPhones()
	{
		Application.platform = RuntimePlatform.Android;
		PlayLevel(0);
		Assert.False(Live("MobileControls/up") || Live("MobileControls/shoot"));

		// The interface's buttons are out of the play area: back from the left of the start, the player runs past them
		Engine.Press(Find("MobileControls/left"), true);
		Engine.Run(0.15f);
		Engine.Press(Find("MobileControls/left"), false);
		Assert.True(Player.transform.position.x < -1.0f);
		Engine.Press(Find("MobileControls/right"), true);
		Engine.Run(0.7f);
		Assert.True(Player.transform.position.x > 7.0f);
		Engine.Press(Find("MobileControls/right"), false);
		Engine.Press(Find("MobileControls/left"), true);
		Engine.Run(0.5f);
		Assert.True(Player.transform.position.x < 7.0f);
		Engine.Press(Find("MobileControls/left"), false);

		Engine.Press(Find("MobileControls/jump"), true);
		Engine.Run(0.3f);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Assert.True(Player.transform.position.y > 4.0f);
	}

	[Fact]
	public void FootprintsCountOnTheHUD()
	{
		PlayLevel(0);
		Axis("Horizontal", 1.0f);
		Engine.Run(0.8f);
		Assert.Equal("1", Label("InGameMenus/HUDScreen/numFootprintsLabel"));
		Assert.False(Live("Footprint1"));
		Engine.Run(1.0f);
		Assert.Equal("3", Label("InGameMenus/HUDScreen/numFootprintsLabel"));
	}

	[Fact]
	public void DyingAfterAMiddleCheckpointRespawnsThere()
	{
		Arena(() =>
		{
			LevelManager levelManager = (LevelManager)Object.FindObjectOfType(typeof(LevelManager));
			Checkpoint middle = Scenes.Box("Middle", new Vector3(20.0f, 1.0f, 0.0f), new Vector3(1.0f, 2.0f, 1.0f), true).AddComponent<Checkpoint>();
			levelManager.checkpoints = new BaseCheckpoint[] { levelManager.checkpoints[0], middle, levelManager.checkpoints[1] };
			Scenes.Box("Death", new Vector3(30.0f, 1.0f, 0.0f), new Vector3(1.0f, 2.0f, 1.0f), true).AddComponent<DeathTrigger>();
		});
		Engine.Run(1.0f);
		Axis("Horizontal", 1.0f);
		Engine.Run(1.8f);
		Axis("Horizontal", 0.0f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Engine.Run(1.0f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Assert.Equal(20.0f, Player.transform.position.x, 1);
	}

	[Fact]
	public void FallingOffTheLevelKillsAndRespawnResetsTheCrumbledPlatform()
	{
		Arena(() =>
		{
			GameObject platform = Scenes.Box("Platform", new Vector3(72.0f, -0.5f, 0.0f), new Vector3(4.0f, 1.0f, 1.0f), false);
			platform.AddComponent<TileRenderer>().texture = new Texture2D(16, 16);
			platform.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			platform.AddComponent<DestructiblePlatform>();
		});
		Axis("Horizontal", 1.0f);
		Engine.Run(3.6f);
		Axis("Horizontal", 0.0f);
		Engine.Run(1.15f);
		Assert.True(Find("Platform").transform.position.y < -1.0f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Engine.Run(0.5f);
		Assert.Equal(0.0f, Player.transform.position.x, 1);
		Assert.Equal(1.0f, Player.transform.position.y, 1);
		Assert.Equal(-0.5f, Find("Platform").transform.position.y, 2);
		Assert.Equal(0, Find("Platform").layer);
	}

	[Fact]
	public void FinishingALevelSavesItsResultsAndOpensTheLaboratory()
	{
		PlayLevel(0);
		Axis("Horizontal", 1.0f);
		Engine.Run(3.2f);
		Assert.Equal(MainCharacter.PlayerState.Win, Player.State);
		Assert.False(Live("InGameMenus/HUDScreen"));
		Engine.Run(4.0f);
		Assert.Equal("level1", Application.loadedLevelName);

		Continue();
		Assert.Equal("laboratory", Application.loadedLevelName);
		Engine.Reset();
		UserInfo saved = new UserInfo();
		saved.Load();
		Assert.True(saved.GetResults(0).finished);
		Assert.Equal(3, saved.GetResults(0).numFootprints);
		Assert.Equal(3, saved.GetResults(0).totalFootprints);
		Assert.InRange(saved.GetResults(0).timeInSecs, 3.0f, 4.0f);
		Assert.True(saved.IsLevelUnlocked(1));
		Assert.False(saved.IsLevelUnlocked(2));
	}

	[Fact]
	public void AfterTheLastLevelTheMenuComesNext()
	{
		GameSetupInfo.Instance.user.UpdateBestResults(5, new GameResults { finished = true });
		PlayLevel(6);
		Assert.Equal("level7", Application.loadedLevelName);
		Axis("Horizontal", 1.0f);
		Engine.Run(3.2f);
		Continue();
		Assert.Equal(GameConstants.MenuLevelName, Application.loadedLevelName);
		Assert.True(Live("Frontend/NewspaperScreen"));
		Assert.True(GameSetupInfo.Instance.user.GetResults(6).finished);
	}

	[Fact]
	public void LaboratoryShowsTheDinosaurThenTheMenuShowsTheLevelResults()
	{
		PlayLevel(0);
		Axis("Horizontal", 1.0f);
		Engine.Run(3.2f);
		Continue();
		Assert.Equal("Laboratory", Label("InGameMenus/HUDScreen/messageLabel"));

		Axis("Horizontal", 1.0f);
		Engine.Run(1.7f);
		Assert.Equal("Dinosaur_level1", Find("InGameMenus/DinosaurInfoScreen/dinoImage").GetComponent<UISprite>().spriteName);
		Assert.Equal(0.0f, Time.timeScale);
		float x = Player.transform.position.x;
		Engine.Run(0.5f);
		Assert.Equal(x, Player.transform.position.x);

		Click("InGameMenus/DinosaurInfoScreen/backButton");
		Assert.Equal(1.0f, Time.timeScale);
		Assert.True(Live("InGameMenus/HUDScreen"));
		Engine.Run(2.0f);
		Assert.Equal(MainCharacter.PlayerState.Win, Player.State);
		Assert.False(Live("InGameMenus/FinishedLevelScreen"));
		Engine.Run(3.5f);
		Assert.Equal(GameConstants.MenuLevelName, Application.loadedLevelName);
		Assert.Equal("3", Label("Frontend/LevelResultsScreen/numFootprintsLabel"));
		Assert.EndsWith(" 1", Label("Frontend/LevelResultsScreen/titleLabel"));
	}

	[Fact]
	public void PauseMenuStopsTheGameAndLeavesThroughTheConfirmation()
	{
		PlayLevel(0);
		Engine.Broadcast("OnApplicationPause", true);
		Engine.Frame(1.0f / 60.0f);
		Assert.Equal(0.0f, Time.timeScale);
		Click("InGameMenus/PauseScreen/resumeButton");
		Assert.Equal(1.0f, Time.timeScale);
		Assert.True(Live("InGameMenus/HUDScreen"));

		Escape();
		Assert.False(Live("InGameMenus/HUDScreen"));
		Axis("Horizontal", 1.0f);
		Engine.Run(0.5f);
		Assert.Equal(0.0f, Player.transform.position.x, 2);
		Escape();
		Assert.Equal(1.0f, Time.timeScale);
		Escape();
		Assert.Equal(0.0f, Time.timeScale);

		Click("InGameMenus/PauseScreen/howToPlayButton");
		Click("InGameMenus/InGameHowToPlayScreen/backButton");
		Click("InGameMenus/PauseScreen/musicCheckbox");
		Assert.True(Find("Music").GetComponent<AudioSource>().mute);
		Click("InGameMenus/PauseScreen/soundsCheckbox");
		Assert.True(MusicController.muteSounds);
		Click("InGameMenus/PauseScreen/goToMenuButton");
		Click("InGameMenus/ConfirmExitScreen/noButton");
		Click("InGameMenus/PauseScreen/goToMenuButton");
		Click("InGameMenus/ConfirmExitScreen/yesButton");
		Engine.Run(0.1f);
		Assert.Equal(GameConstants.MenuLevelName, Application.loadedLevelName);
		Assert.True(Live("Frontend/MainMenuScreen/levelButtons0"));
		Assert.False(Live("Frontend/LevelResultsScreen"));
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void CharacterJumpsOnlyFromTheGroundAndNeverWhileDyingOrWinning()
	{
		Arena(() =>
		{
			Scenes.Box("Death", new Vector3(15.0f, 1.0f, 0.0f), new Vector3(1.0f, 2.0f, 1.0f), true).AddComponent<DeathTrigger>();
			GameObject.Find("End").transform.position = new Vector3(-6.0f, 1.0f, 0.0f);
		});
		Engine.Run(2.0f);
		Axis("Jump", 1.0f);
		Assert.InRange(Peak(1.2f), 5.5f, 6.3f);
		Axis("Jump", 0.0f);
		Engine.Run(1.0f);

		Axis("Horizontal", 1.0f);
		Engine.Run(1.0f);
		Axis("Horizontal", 0.0f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Axis("Jump", 1.0f);
		Assert.InRange(Peak(0.3f), 0.9f, 1.1f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Axis("Jump", 0.0f);
		Engine.Run(1.0f);

		Axis("Horizontal", -1.0f);
		Engine.Run(0.6f);
		Axis("Horizontal", 0.0f);
		Assert.Equal(MainCharacter.PlayerState.Win, Player.State);
		Axis("Jump", 1.0f);
		Assert.InRange(Peak(0.3f), 0.9f, 1.1f);
	}

	[Fact]
	public void DeathIsIgnoredForTwoSecondsAfterARespawn()
	{
		Arena(() => Scenes.Box("Death", new Vector3(3.0f, 1.0f, 0.0f), new Vector3(1.0f, 2.0f, 1.0f), true).AddComponent<DeathTrigger>());
		Axis("Horizontal", 1.0f);
		Engine.Run(0.6f);
		Assert.Equal(MainCharacter.PlayerState.Run, Player.State);
		Assert.True(Player.transform.position.x > 6.0f);
		Axis("Horizontal", 0.0f);
		Engine.Run(1.5f);

		Axis("Horizontal", -1.0f);
		Engine.Run(0.6f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Axis("Horizontal", 0.0f);
		Engine.Run(1.0f);
		Assert.Equal(0.0f, Player.transform.position.x, 1);

		Axis("Horizontal", 1.0f);
		Engine.Run(0.6f);
		Assert.Equal(MainCharacter.PlayerState.Run, Player.State);
		Assert.True(Player.transform.position.x > 6.0f);
	}

	private static float Peak(float seconds)
	{
		float peak = Player.transform.position.y;
		for(int i = 0; i < seconds * 60.0f; i++)
		{
			Engine.Frame(1.0f / 60.0f);
			peak = Mathf.Max(peak, Player.transform.position.y);
		}
		return peak;
	}

	private static void Continue()
	{
		Axis("Horizontal", 0.0f);
		Click("InGameMenus/FinishedLevelScreen/resumeButton");
		Engine.Run(3.5f);
	}

	private static void Escape()
	{
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Frame(1.0f / 60.0f);
	}
}
