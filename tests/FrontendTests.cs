using UnityEngine;
using Xunit;

public class FrontendTests : GameTest
{
	[Fact]
	public void SplashScreenLeadsToMainMenuWithOnlyLevelOneOpen()
	{
		Load(GameConstants.MenuLevelName);
		Assert.True(Live("Frontend/SplashScreen/playButton"));
		Assert.False(Live("Frontend/MainMenuScreen"));

		Click("Frontend/SplashScreen/playButton");

		Assert.False(Live("Frontend/SplashScreen"));
		Assert.True(Find("Frontend/MainMenuScreen/levelButtons0").GetComponent<UIButton>().isEnabled);
		Assert.False(Find("Frontend/MainMenuScreen/levelButtons1").GetComponent<UIButton>().isEnabled);
	}
}
