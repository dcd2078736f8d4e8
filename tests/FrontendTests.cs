/*
 * Drives the game's menu scene through the engine in stubs. Each test loads the menu, clicks UI
 * objects found by their hierarchy path, and asserts which screens are live, what labels read and
 * what was saved. Progress is seeded in one of two ways: Finished writes best results directly,
 * and AfterLevel fills GameSetupInfo the way a level would before the menu loads. Environment
 * variables such as FACEBOOK_USER_ID are set only around a click by With, and the social buttons
 * are expected to succeed or fail accordingly. The private helpers at the end read checkbox,
 * button, sprite and music-mute state from the objects found.
 */
using System;
using UnityEngine;
using Xunit;

public class FrontendTests : GameTest
{
	/// <summary>
	/// Hierarchy path prefixes of the splash, main menu, options and level results screens; a
	/// control's name is appended to them.
	/// </summary>
	const string S = "Frontend/SplashScreen/";
	const string M = "Frontend/MainMenuScreen/";
	const string O = "Frontend/OptionsScreen/";
	const string R = "Frontend/LevelResultsScreen/";

	[Fact]
	public void SplashScreenLeadsToMainMenuWithOnlyLevelOneOpen()
	{
		Load(GameConstants.MenuLevelName);
		Assert.True(Live("Frontend/SplashScreen/playButton"));
		Assert.False(Live("Frontend/MainMenuScreen"));

		Click("Frontend/SplashScreen/playButton");

		Assert.False(Live("Frontend/SplashScreen"));
		// With no progress recorded, only levelButtons0, the first level, is expected to be
		// enabled.
		Assert.True(Find("Frontend/MainMenuScreen/levelButtons0").GetComponent<UIButton>().isEnabled);
		Assert.False(Find("Frontend/MainMenuScreen/levelButtons1").GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void SplashCheckboxesSetMusicAndSounds()
	{
		Load(GameConstants.MenuLevelName);
		Assert.True(Checked(S + "musicCheckbox"));
		Click(S + "musicCheckbox");
		Click(S + "soundsCheckbox");

		UserInfo user = GameSetupInfo.Instance.user;
		Assert.False(user.music);
		Assert.True(MusicMuted);
		Assert.False(user.sounds);
		Assert.True(MusicController.muteSounds);
		Click(S + "musicCheckbox");
		Assert.True(user.music);
		Assert.False(MusicMuted);
	}

	[Fact]
	public void FacebookLogInEntersUnderTheAccountOrStaysOnSplash()
	{
		Load(GameConstants.MenuLevelName);
		// A null value removes the variable for the click, and the log-in is then expected to
		// leave the splash screen up.
		With("FACEBOOK_USER_ID", null, () => Click(S + "facebookLogInButton"));
		Assert.True(Live("Frontend/SplashScreen"));

		// The nested With calls set both variables only for the length of the click.
		With("FACEBOOK_USER_ID", "10001", () => With("FACEBOOK_USER_NAME", "Ana", () => Click(S + "facebookLogInButton")));
		Assert.False(Live("Frontend/SplashScreen"));
		Assert.True(Live("Frontend/MainMenuScreen"));
		Assert.Equal("10001", GameSetupInfo.Instance.user.Id);
		Assert.Equal("Ana", PlayerPrefs.GetString("UserName", ""));
	}

	[Fact]
	public void MainMenuOpensCreditsOptionsAndHowToPlayAndTheirBackButtonsReturn()
	{
		Menu();
		Click(M + "dallaLinButton");
		Assert.True(Live("Frontend/MainMenuScreen"));
		foreach(string screen in new[] { "Credits", "Options", "HowToPlay" })
		{
			// Lowers the first letter, so "Credits" gives "creditsButton" and "HowToPlay" gives
			// "howToPlayButton".
			Click(M + Char.ToLower(screen[0]) + screen.Substring(1) + "Button");
			Assert.False(Live("Frontend/MainMenuScreen"));
			Assert.True(Live("Frontend/" + screen + "Screen"));
			Click("Frontend/" + screen + "Screen/backButton");
			Assert.False(Live("Frontend/" + screen + "Screen"));
			Assert.True(Live("Frontend/MainMenuScreen"));
		}
		Click(M + "creditsButton");
		Click("Frontend/CreditsScreen/ecliseGamesButton");
		Click("Frontend/CreditsScreen/selbeLiaButton");
		Assert.True(Live("Frontend/CreditsScreen/backButton"));
	}

	[Fact]
	public void LaboratoryButtonLoadsTheLaboratoryThroughTheLoadingScreen()
	{
		Menu();
		// Engine.Click is called directly here. The test expects the intermediate "loading" level
		// first and the laboratory level only after one frame.
		Engine.Click(Find(M + "laboratoryButton"));
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.True(Live("LoadingScreen"));
		Engine.Frame(1.0f / 60.0f);
		Assert.Equal(GameConstants.LaboratoryLevelName, Application.loadedLevelName);
		Assert.True(Live("LabComputer"));
	}

	[Fact]
	public void OptionsSetMusicSoundsAndLanguageAndBackSavesThem()
	{
		Finished(0, 100, 3);
		Menu();
		Click(M + "optionsButton");
		Click(O + "musicCheckbox");
		Click(O + "soundsCheckbox");
		Assert.True(MusicMuted);
		Assert.True(MusicController.muteSounds);
		// The language button switches language: one press gives Spanish, and the second press
		// below brings the English title back.
		Click(O + "languageButton");
		Click(O + "backButton");
		// A default of 1 is passed, so reading back 0 shows the unticked boxes were saved.
		Assert.Equal(0, PlayerPrefs.GetInt("UserMusic", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("UserSounds", 1));
		Assert.Equal("Spanish", PlayerPrefs.GetString("UserLanguage", ""));
		Click(M + "levelResultsButtons0");
		Assert.Equal("Nivel 1", Label(R + "titleLabel"));

		Click(R + "backButton");
		Click(M + "optionsButton");
		Click(O + "languageButton");
		Click(O + "backButton");
		Click(M + "levelResultsButtons0");
		Assert.Equal("Level 1", Label(R + "titleLabel"));
	}

	[Fact]
	public void ResultsButtonShowsTheLevelsResultsAndBackReturns()
	{
		Finished(0, 50, 3);
		Finished(1, 50, 3);
		Finished(2, 125, 2);
		Menu();
		Click(M + "levelResultsButtons2");
		Assert.False(Live("Frontend/MainMenuScreen"));
		Assert.Equal("Level 3", Label(R + "titleLabel"));
		// Level index 2 is titled "Level 3"; 125 s shows as 02:05, with 2 of 3 footprints.
		Assert.Equal("2", Label(R + "numFootprintsLabel"));
		Assert.Equal("3", Label(R + "totalFootprintsLabel"));
		Assert.Equal("02:05", Label(R + "numTimeLabel"));
		Assert.Equal("05:00", Label(R + "targetTimeLabel"));
		Click(R + "backButton");
		Assert.True(Live("Frontend/MainMenuScreen"));
	}

	[Fact]
	public void ResultsPostToFacebookAndTweetAfterConnecting()
	{
		Finished(0, 50, 3);
		Menu();
		Click(M + "levelResultsButtons0");
		With("FACEBOOK_USER_ID", "10001", () => Click(R + "facebookButton"));
		Assert.Equal("Posted on Facebook!", Label(R + "postMsgLabel"));
		Assert.False(Button(R + "facebookButton"));

		// Each run gets a fresh random user name. The first twitter click is expected to keep the
		// earlier message and leave the button enabled; only the second click, followed by one
		// frame, posts the tweet.
		With("TWITTER_USER", "user" + Guid.NewGuid().ToString("N"), () =>
		{
			Click(R + "twitterButton");
			Assert.Equal("Posted on Facebook!", Label(R + "postMsgLabel"));
			Assert.True(Button(R + "twitterButton"));
			Click(R + "twitterButton");
			Engine.Frame(1.0f / 60.0f);
		});
		Assert.Equal("Tweet posted!", Label(R + "postMsgLabel"));
		Assert.False(Button(R + "twitterButton"));
	}

	[Fact]
	public void NewspaperAfterTheLastLevelLeadsToItsResults()
	{
		Load(GameConstants.MenuLevelName);
		// Index 6 is the seventh and last level, finished in 200 s, which shows as 03:20.
		AfterLevel(6, true, 200);
		Assert.True(Live("Frontend/NewspaperScreen"));
		Assert.False(Live("Frontend/LevelResultsScreen"));
		Assert.Equal("winMusic", Find("Music").GetComponent<AudioSource>().clip.name);

		Click("Frontend/NewspaperScreen/backButton");
		Assert.False(Live("Frontend/NewspaperScreen"));
		Assert.Equal("Level 7", Label(R + "titleLabel"));
		Assert.Equal("03:20", Label(R + "numTimeLabel"));
	}

	[Fact]
	public void LevelsUnlockWhenThePreviousOneIsFinished()
	{
		Finished(0, 100, 3);
		Finished(3, 100, 3);
		Menu();
		for(int i = 0; i < 7; i++)
		{
			// Level one is always open, and a finished level opens the next. Finishing 0 and 3
			// therefore opens 0, 1 and 4, and result buttons are enabled only for 0 and 3.
			Assert.Equal(i <= 1 || i == 4, Button(M + "levelButtons" + i));
			Assert.Equal(i == 0 || i == 3, Button(M + "levelResultsButtons" + i));
		}
		// Clicking the disabled levelButtons2 keeps the menu loaded. levelButtons4 loads "level5"
		// because scene names count from one while levelIndex counts from zero.
		Click(M + "levelButtons2");
		Assert.Equal(GameConstants.MenuLevelName, Application.loadedLevelName);
		Click(M + "levelButtons4");
		Assert.Equal("level5", Application.loadedLevelName);
		Assert.Equal(4, GameSetupInfo.Instance.levelIndex);
	}

	[Fact]
	public void BestResultsKeepTheLowestTimeAndTheMostFootprints()
	{
		// The runs are 200 s with 3 footprints, 250 s with 1 and 180 s with 2. Best results are
		// kept per measure: the lowest time, 180 s (03:00), and the most footprints, 3, though no
		// single run had both.
		Finished(0, 200, 3);
		Finished(0, 250, 1);
		Finished(0, 180, 2);
		Menu();
		Click(M + "levelResultsButtons0");
		Assert.Equal("03:00", Label(R + "numTimeLabel"));
		Assert.Equal("3", Label(R + "numFootprintsLabel"));
	}

	[Fact]
	public void PlayGivesTheUserAnIdMadeFromTheName()
	{
		UserInfo user = GameSetupInfo.Instance.user;
		Func<string, string, string> play = (name, id) =>
		{
			user.name = name;
			user.SetUserId(id);
			ShowSplashAgain();
			Menu();
			return user.Id;
		};
		// An empty id is expected to become an id longer than four characters, made from the name
		// and stored under UserId. The same name with the four-character id "abcd" is expected to
		// give the same id again, another name a different id, and "fb-12345" to be kept as it is.
		string ana = play("Ana", "");
		Assert.True(ana.Length > 4);
		Assert.Equal(ana, PlayerPrefs.GetString("UserId", ""));
		Assert.Equal(ana, play("Ana", "abcd"));
		Assert.NotEqual(ana, play("Bob", ""));
		Assert.Equal("fb-12345", play("Ana", "fb-12345"));
	}

	[Fact]
	public void StarOnlyWithAllFootprintsAndRayOnlyWithinTheTargetTime()
	{
		// Level one at 300 s with all 3 footprints is expected to earn both star and ray. Level
		// two at 301 s with 2 of 3 is expected to earn neither, so 300 s counts as within the
		// target time and 301 s as beyond it.
		Finished(0, 300, 3);
		Finished(1, 301, 2);
		Menu();
		Click(M + "levelResultsButtons0");
		Assert.True(Shown(R + "starSprite") && !Shown(R + "emptyStarSprite"));
		Assert.True(Shown(R + "raySprite") && !Shown(R + "emptyRaySprite"));
		Click(R + "backButton");
		Click(M + "levelResultsButtons1");
		Assert.True(!Shown(R + "starSprite") && Shown(R + "emptyStarSprite"));
		Assert.True(!Shown(R + "raySprite") && Shown(R + "emptyRaySprite"));
	}

	[Fact]
	public void FailedFacebookPostShowsTheErrorAndEnablesTheButtonAgain()
	{
		Finished(0, 50, 3);
		Menu();
		Click(M + "levelResultsButtons0");
		With("FACEBOOK_USER_ID", null, () => Click(R + "facebookButton"));
		Assert.Equal("Couldn't post on Facebook. Please try again.", Label(R + "postMsgLabel"));
		Assert.True(Button(R + "facebookButton"));
	}

	[Fact]
	public void MenuShowsTheResultsAfterALevelAndTheMainMenuAfterLeavingOne()
	{
		Load(GameConstants.MenuLevelName);
		AfterLevel(1, true, 100);
		Assert.True(Live("Frontend/LevelResultsScreen"));
		Assert.False(Live("Frontend/MainMenuScreen"));
		Assert.Equal("Level 2", Label(R + "titleLabel"));
		Assert.Equal("01:40", Label(R + "numTimeLabel"));

		// Leaving a level unfinished (even the last) lands on the main menu
		AfterLevel(6, false, 0);
		Assert.False(Live("Frontend/NewspaperScreen"));
		Assert.False(Live("Frontend/LevelResultsScreen"));
		Assert.True(Live(M + "levelButtons0"));
	}

	[Fact]
	public void ProgressAndSettingsAreThereInTheNextRun()
	{
		Finished(0, 90, 3);
		Load(GameConstants.MenuLevelName);
		Click(S + "musicCheckbox");
		Click(S + "playButton");
		Click(M + "optionsButton");
		Click(O + "languageButton");
		Click(O + "backButton");

		// After Engine.Reset the splash and menu are loaded afresh. The checks that follow expect
		// the unticked music box, Spanish and the 90 s best time (01:30) to come back from
		// PlayerPrefs.
		Engine.Reset();
		ShowSplashAgain();
		Load(GameConstants.MenuLevelName);
		Assert.False(Checked(S + "musicCheckbox"));
		Assert.True(MusicMuted);
		Click(S + "playButton");
		Assert.True(Button(M + "levelButtons1"));
		Click(M + "levelResultsButtons0");
		Assert.Equal("Nivel 1", Label(R + "titleLabel"));
		Assert.Equal("01:30", Label(R + "numTimeLabel"));
	}

	private static void Menu()
	{
		Load(GameConstants.MenuLevelName);
		Click(S + "playButton");
	}

	private static void Finished(int level, float time, int footprints)
	{
		// Records a finished run out of 3 footprints directly into the user's best results,
		// without playing the level.
		GameSetupInfo.Instance.user.UpdateBestResults(level, new GameResults { finished = true, timeInSecs = time, numFootprints = footprints, totalFootprints = 3 });
	}

	// Back in the menu from a level, as the level leaves GameSetupInfo
	private static void AfterLevel(int index, bool finished, float time)
	{
		GameSetupInfo setup = GameSetupInfo.Instance;
		setup.levelIndex = index;
		setup.results = new GameResults { finished = finished, timeInSecs = time, numFootprints = 3, totalFootprints = 3 };
		// Only a finished run is recorded as a best result, the same way Finished records one.
		if(finished) setup.user.UpdateBestResults(index, setup.results);
		Load(GameConstants.MenuLevelName);
		// One frame runs after the menu load and before the caller's asserts.
		Engine.Frame(1.0f / 60.0f);
	}

	private static void With(string name, string value, Action act)
	{
		// The old value is restored in finally even if act throws. A null old value deletes the
		// variable again, since SetEnvironmentVariable removes a variable when given null.
		string old = Environment.GetEnvironmentVariable(name);
		Environment.SetEnvironmentVariable(name, value);
		try
		{
			act();
		}
		finally
		{
			Environment.SetEnvironmentVariable(name, old);
		}
	}

	private static bool MusicMuted
	{
		// Reads the mute flag of the AudioSource on the object named Music.
		get { return Find("Music").GetComponent<AudioSource>().mute; }
	}

	private static bool Checked(string path)
	{
		return Find(path).GetComponent<UICheckbox>().isChecked;
	}

	private static bool Button(string path)
	{
		return Find(path).GetComponent<UIButton>().isEnabled;
	}

	private static bool Shown(string path)
	{
		return Find(path).GetComponent<UISprite>().enabled;
	}
}
