using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
	static Transform Point(GameObject parent, float x, float y)
	{
		Transform t = new GameObject("p").transform;
		t.parent = parent.transform;
		t.position = new Vector3(x, y, 0.0f);
		return t;
	}

	static Ladder AddLadder(float x, float height)
	{
		Ladder ladder = Scenes.Box("Ladder", new Vector3(x, 0.5f * height, 0.0f), new Vector3(1.0f, height, 1.0f), true).AddComponent<Ladder>();
		ladder.down = Point(ladder.gameObject, x, 0.0f);
		ladder.up = Point(ladder.gameObject, x, height);
		return ladder;
	}

	static Rope AddRope()
	{
		Rope rope = Scenes.Box("Rope", new Vector3(3.0f, 4.5f, 0.0f), new Vector3(10.0f, 1.0f, 1.0f), true).AddComponent<Rope>();
		rope.down = Point(rope.gameObject, -2.0f, 4.5f);
		rope.up = Point(rope.gameObject, 8.0f, 4.5f);
		return rope;
	}

	static T Curve<T>(float x, float y, float w, float h, params float[] xy) where T : Component
	{
		GameObject go = Scenes.Box(typeof(T).Name, new Vector3(x, y, 0.0f), new Vector3(w, h, 1.0f), true);
		go.AddComponent<Spline>();
		for(int i = 0; i < xy.Length; i += 2)
		{
			Point(go, xy[i], xy[i + 1]);
		}
		return go.AddComponent<T>();
	}

	static void Jump()
	{
		Axis("Jump", 1.0f);
		Engine.Frame(1.0f / 60.0f);
		Axis("Jump", 0.0f);
	}

	static void Is(MainCharacter.PlayerState state, float x, float y)
	{
		Assert.Equal(state, Player.State);
		Assert.InRange(Player.transform.position.x, x - 0.25f, x + 0.25f);
		Assert.InRange(Player.transform.position.y, y - 0.25f, y + 0.25f);
	}

	[Fact]
	public void PlayerClimbsALadderUpToTheLedge()
	{
		Arena(() =>
		{
			AddLadder(4.0f, 6.0f);
			Scenes.Box("Ledge", new Vector3(8.0f, 5.5f, 0.0f), new Vector3(8.2f, 1.0f, 1.0f), false);
		});
		Walk(1.0f, 0.2f);
		Engine.Run(0.2f);
		Axis("Vertical", 1.0f);
		Engine.Run(0.3f);
		Is(MainCharacter.PlayerState.ClimbingLadder, 4.0f, 3.8f);
		Axis("Vertical", 0.0f);
		Jump();
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Engine.Run(1.0f);
		Axis("Vertical", 1.0f);
		Engine.Run(0.8f);
		Axis("Vertical", 0.0f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Walk(1.0f, 0.3f);
		Engine.Run(0.3f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Assert.True(Player.transform.position.x > 6.0f);
		Assert.Equal(7.0f, Player.transform.position.y, 1);
	}

	[Fact]
	public void PlayerJumpsToARopeTraversesItAndDrops()
	{
		Arena(() => AddRope());
		Jump();
		Engine.Run(0.2f);
		Is(MainCharacter.PlayerState.TraversingRope, 0.0f, 3.5f);
		Walk(1.0f, 0.3f);
		Is(MainCharacter.PlayerState.TraversingRope, 3.0f, 3.5f);
		Axis("Vertical", -1.0f);
		Engine.Run(0.5f);
		Is(MainCharacter.PlayerState.Idle, 3.0f, 1.0f);
	}

	[Fact]
	public void SlideCarriesThePlayerAlongItsCurve()
	{
		Arena(() =>
		{
			Slide slide = Curve<Slide>(3.0f, 1.0f, 1.0f, 2.0f, 3.0f, 0.0f, 11.0f, 4.0f);
			slide.spline = slide.GetComponent<Spline>();
		});
		Walk(1.0f, 0.3f);
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.UseSlide, Player.State);
		Vector3 pos = Player.transform.position;
		Assert.True(pos.x > 4.0f);
		Assert.Equal(1.0f + 0.5f * (pos.x - 3.0f), pos.y, 1);
		Engine.Run(0.4f);
		Assert.Equal(MainCharacter.PlayerState.Falling, Player.State);
		Assert.True(Player.transform.position.x > 11.0f);
	}

	[Fact]
	public void ZipLineCarriesThePlayerFromItsStartToItsEnd()
	{
		Arena(() =>
		{
			DeathSlide zip = Curve<DeathSlide>(3.0f, 2.0f, 1.0f, 4.0f, 3.0f, 4.5f, 13.0f, 2.5f);
			zip.spline = zip.GetComponent<Spline>();
			DeathSlide level = Curve<DeathSlide>(20.0f, 2.0f, 1.0f, 4.0f, 20.0f, 4.5f, 30.0f, 4.5f);
			level.spline = level.GetComponent<Spline>();
		});
		Walk(1.0f, 0.25f);
		Is(MainCharacter.PlayerState.UseDeathSlide, 3.0f, 3.5f);
		Engine.Run(0.5f);
		Vector3 pos = Player.transform.position;
		Assert.Equal(MainCharacter.PlayerState.UseDeathSlide, Player.State);
		Assert.True(pos.x > 5.0f);
		Assert.Equal(3.5f - 0.2f * (pos.x - 3.0f), pos.y, 1);
		Engine.Run(1.0f);
		Assert.NotEqual(MainCharacter.PlayerState.UseDeathSlide, Player.State);
		Assert.True(Player.transform.position.x > 12.0f);

		// A level line lets go with a jump too
		Walk(1.0f, 0.6f);
		Is(MainCharacter.PlayerState.UseDeathSlide, Player.transform.position.x, 3.5f);
		Jump();
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
	}

	[Fact]
	public void SpringThrowsThePlayerHigherThanAJump()
	{
		Arena(() =>
		{
			GameObject spring = Scenes.Box("Spring", new Vector3(4.0f, 0.25f, 0.0f), new Vector3(1.0f, 0.5f, 1.0f), true);
			Scenes.Animate(spring, "Idle", "Jump");
			spring.AddComponent<Spring>().jumpSpeed = 40.0f;
		});
		Walk(1.0f, 0.3f);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Engine.Run(0.6f);
		Assert.True(Player.transform.position.y > 12.0f);
	}

	[Fact]
	public void PlayerSwimsInWaterAndJumpsOutOfIt()
	{
		Arena(() => Scenes.Box("Water", new Vector3(8.0f, 2.0f, 0.0f), new Vector3(6.0f, 4.0f, 1.0f), true).AddComponent<Water>());
		Walk(1.0f, 0.35f);
		Assert.Equal(MainCharacter.PlayerState.Swim, Player.State);
		float x = Player.transform.position.x;
		Axis("Vertical", 1.0f);
		Engine.Run(0.3f);
		Assert.Equal(MainCharacter.PlayerState.Swim, Player.State);
		Assert.True(Player.transform.position.y > 2.0f);
		Engine.Run(0.3f);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Assert.True(Player.transform.position.y > 5.0f);
		Assert.True(Player.transform.position.x > x);
	}

	[Fact]
	public void MovingPlatformCarriesThePlayerStandingOnIt()
	{
		MovingPlatform platform = null, still = null;
		Arena(() =>
		{
			platform = Scenes.Box("Platform", new Vector3(0.0f, 0.0f, 0.0f), new Vector3(6.0f, 0.5f, 1.0f), false).AddComponent<MovingPlatform>();
			platform.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			GameObject path = new GameObject("Path");
			platform.trajectory = new Transform[] { Point(path, 6.0f, 1.75f), Point(path, 20.0f, 1.75f) };
			platform.velocity = 3.0f;
			still = Scenes.Box("Still", new Vector3(0.0f, 0.0f, 0.0f), new Vector3(2.0f, 0.5f, 1.0f), false).AddComponent<MovingPlatform>();
			still.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			still.trajectory = new Transform[] { Point(path, 40.0f, 5.0f), Point(path, 40.0f, 5.0f) };
		});
		Axis("Horizontal", 0.5f);
		Jump();
		Engine.Run(0.75f);
		Axis("Horizontal", 0.0f);
		Engine.Run(0.25f);
		Vector3 start = platform.transform.position;
		float onIt = Player.transform.position.x - start.x;
		Engine.Run(1.0f);
		Assert.Equal(start.x + 3.0f, platform.transform.position.x, 1);
		Assert.Equal(1.75f, platform.transform.position.y, 2);
		Is(MainCharacter.PlayerState.Idle, platform.transform.position.x + onIt, 3.0f);
		Assert.Equal(new Vector3(40.0f, 5.0f, 0.0f), still.transform.position);
	}

	[Fact]
	public void CameraFollowsThePlayerInsideTheBoundsAndTheBackgroundScrollsSlower()
	{
		Camera camera = null;
		Transform background = null;
		Arena(() =>
		{
			GameObject go = new GameObject("Main Camera");
			go.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
			camera = go.AddComponent<Camera>();
			camera.orthographicSize = 12.0f;
			go.AddComponent<CameraPlatformer>().target = Player.transform;
			BackgroundRenderer back = new GameObject("Background").AddComponent<BackgroundRenderer>();
			back.transform.position = new Vector3(2.0f, 3.0f, 10.0f);
			back.scaleX = 0.5f;
			back.scaleY = 0.25f;
			background = back.transform;
		});
		float left = -10.0f + camera.aspect * 12.0f;
		Assert.Equal(new Vector3(left, 2.0f, -10.0f), camera.transform.position);
		Walk(1.0f, 0.8f);
		Jump();
		Engine.Run(0.3f);
		Vector3 cam = camera.transform.position;
		Vector3 player = Player.transform.position;
		Assert.True(player.x > left && player.y > 3.0f);
		Assert.Equal(new Vector3(player.x, player.y, -10.0f), cam);
		Assert.Equal(2.0f + 0.5f * cam.x, background.position.x, 3);
		Assert.Equal(3.0f + 0.75f * cam.y, background.position.y, 3);
		Assert.Equal(10.0f, background.position.z, 3);
	}

	static UIAtlas Atlas()
	{
		UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		atlas.texture = new Texture2D(256, 256);
		Rect rect = new Rect(64.0f, 32.0f, 32.0f, 64.0f);
		atlas.spriteList.Add(new UIAtlas.Sprite { name = "Rock", outer = rect, inner = rect });
		return atlas;
	}

	static TileAtlasRenderer Tile(UIAtlas atlas, GameObject parent, float x, float y)
	{
		TileAtlasRenderer tile = new GameObject("Tile").AddComponent<TileAtlasRenderer>();
		tile.transform.parent = parent == null ? null : parent.transform;
		tile.transform.position = new Vector3(x, y, 0.0f);
		tile.atlas = atlas;
		tile.texture = "Rock";
		tile.size = new Vector2(2.0f, 1.0f);
		tile.uMax = 0.5f;
		return tile;
	}

	[Fact]
	public void TileBuildsItsQuadFromTheAtlasSprite()
	{
		TileAtlasRenderer tile = null;
		Arena(() => tile = Tile(Atlas(), null, 3.0f, 4.0f));
		Mesh mesh = tile.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector3(-2.0f, -1.0f, 0.0f), mesh.vertices[0]);
		Assert.Equal(new Vector3(2.0f, 1.0f, 0.0f), mesh.vertices[3]);
		Assert.Equal(new Vector2(0.25f, 0.625f), mesh.uv[0]);
		Assert.Equal(new Vector2(0.3125f, 0.875f), mesh.uv[3]);
		Assert.Equal(new int[] { 0, 2, 1, 1, 2, 3 }, mesh.triangles);
		Assert.Same(tile.atlas.texture, tile.renderer.material.mainTexture);
	}

	[Fact]
	public void BatchMergesTheChildTilesOfItsAtlasIntoOneMesh()
	{
		BatchTileAtlasRenderer batch = null;
		TileAtlasRenderer[] tiles = null;
		Arena(() =>
		{
			UIAtlas atlas = Atlas();
			batch = new GameObject("Tiles").AddComponent<BatchTileAtlasRenderer>();
			batch.transform.position = new Vector3(10.0f, 0.0f, 0.0f);
			batch.atlas = atlas;
			tiles = new TileAtlasRenderer[] { Tile(atlas, batch.gameObject, 10.0f, 0.0f), Tile(atlas, batch.gameObject, 15.0f, 2.0f), Tile(Atlas(), batch.gameObject, 20.0f, 0.0f) };
		});
		Mesh mesh = batch.GetComponent<MeshFilter>().mesh;
		Assert.Equal(8, mesh.vertices.Length);
		Assert.Equal(new Vector3(7.0f, 3.0f, 0.0f), mesh.vertices[7]);
		Assert.Equal(new Vector2(0.3125f, 0.875f), mesh.uv[7]);
		Assert.Equal(new int[] { 0, 2, 1, 1, 2, 3, 4, 6, 5, 5, 6, 7 }, mesh.triangles);
		Assert.Same(batch.atlas.texture, batch.renderer.material.mainTexture);
		Assert.False(tiles[0].enabled || tiles[0].renderer.enabled || tiles[1].enabled || tiles[1].renderer.enabled);
		Assert.True(tiles[2].enabled && tiles[2].renderer.enabled);
	}

	[Fact]
	public void AnimationsShowTheirFramesInTimeMirroredAsTheCharacterFaces()
	{
		AnimationManager torch = null;
		Arena(() =>
		{
			torch = Scenes.Animate(new GameObject("Torch"), "Flame", "Burst");
			torch.atlas.spriteList[1].inner = new Rect(128.0f, 0.0f, 64.0f, 100.0f);
			torch.animations[0].framesPerSec = 2.0f;
			torch.animations[1].framesPerSec = 4.0f;
			torch.animations[1].loopByDefault = false;
		});
		Mesh mesh = torch.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector2(0.0f, 1.0f - 50.0f / 256.0f), mesh.uv[0]);
		Engine.Run(0.5f);
		Assert.Equal(new Vector2(0.5f, 1.0f - 100.0f / 256.0f), mesh.uv[0]);
		Assert.Equal(new Vector3(1.28f, 3.0f, 0.0f), mesh.vertices[3]);
		torch.SwapX = true;
		Engine.Frame(1.0f / 60.0f);
		Assert.Equal(0.75f, mesh.uv[0].x);
		Assert.Equal(0.5f, mesh.uv[1].x);

		int finished = 0;
		torch.CurrentAnimationFinished += anim => finished++;
		torch.Play("Burst");
		Engine.Run(0.4f);
		Assert.True(finished == 0 && torch.CurrentAnim.Playing);
		Engine.Run(0.5f);
		Assert.Equal(1, finished);
		Assert.False(torch.CurrentAnim.Playing);

		Mesh player = Player.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new int[] { 0, 2, 1, 1, 2, 3 }, player.triangles);
		Walk(1.0f, 0.2f);
		Assert.True(player.uv[0].x > player.uv[1].x);
		Walk(-1.0f, 0.4f);
		Assert.True(player.uv[0].x < player.uv[1].x);
	}

	[Fact]
	public void FadeToBlackCallsBackOnceWhenDone()
	{
		Arena(() => { });
		int calls = 0;
		FadeEffect.Instance.StartFadeToBlack(0.5f, toColor => { Assert.True(toColor); calls++; });
		Engine.Run(0.4f);
		Assert.Equal(0, calls);
		Engine.Run(0.2f);
		Assert.Equal(1, calls);
		Engine.Run(0.5f);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void TouchUpAndDownButtonsShowBesideALadderOnPhones()
	{
		Application.platform = RuntimePlatform.Android;
		Arena(() => AddLadder(4.0f, 6.0f));
		Assert.False(Live("MobileControls/up") || Live("MobileControls/down"));
		GameObject right = Find("MobileControls/right");
		Engine.Press(right, true);
		Engine.Run(0.2f);
		Engine.Press(right, false);
		Engine.Run(0.2f);
		Assert.True(Live("MobileControls/up") && Live("MobileControls/down"));
		Engine.Press(Find("MobileControls/up"), true);
		Engine.Run(0.3f);
		Assert.Equal(MainCharacter.PlayerState.ClimbingLadder, Player.State);
		Engine.Press(Find("MobileControls/up"), false);
		Engine.Press(Find("MobileControls/down"), true);
		Engine.Run(0.5f);
		Engine.Press(Find("MobileControls/down"), false);
		Is(MainCharacter.PlayerState.Idle, 4.0f, 1.0f);
		Engine.Press(right, true);
		Engine.Run(0.4f);
		Assert.True(Player.transform.position.x > 6.0f);
		Assert.False(Live("MobileControls/up") || Live("MobileControls/down"));
		Assert.True(Live("MobileControls/left"));
	}

	[Fact]
	public void LadderIsTakenInTheAirButNotWhileShootingNorRightAfterClimbingDown()
	{
		Arena(() => AddLadder(4.0f, 6.0f));
		Walk(1.0f, 0.2f);
		Engine.Run(0.2f);
		Axis("Fire1", 1.0f);
		Engine.Run(0.1f);
		Axis("Vertical", 1.0f);
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.Shooting, Player.State);
		Axis("Fire1", 0.0f);
		Axis("Vertical", 0.0f);
		Engine.Run(0.1f);
		Jump();
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Axis("Vertical", 1.0f);
		Engine.Frame(1.0f / 60.0f);
		Assert.Equal(MainCharacter.PlayerState.ClimbingLadder, Player.State);
		Axis("Vertical", -1.0f);
		Engine.Run(0.6f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Axis("Vertical", 0.3f);
		Engine.Run(0.1f);
		Axis("Vertical", 1.0f);
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Axis("Vertical", 0.0f);
		Engine.Run(0.1f);
		Axis("Vertical", 1.0f);
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.ClimbingLadder, Player.State);
	}

	[Fact]
	public void RopeIsNotGrabbedAgainWithinASecondOfLeavingIt()
	{
		Arena(() => AddRope());
		Jump();
		Engine.Run(0.2f);
		Axis("Vertical", -1.0f);
		Engine.Run(0.5f);
		Axis("Vertical", 0.0f);
		Jump();
		Engine.Run(0.2f);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Assert.True(Player.transform.position.y > 4.0f);
		Engine.Run(0.5f);
		Is(MainCharacter.PlayerState.TraversingRope, 0.0f, 3.5f);
	}

	[Fact]
	public void WaterDoesNotTakeADyingOrWinningPlayer()
	{
		Transform water = null;
		Arena(() => water = Scenes.Box("Water", new Vector3(30.0f, 2.0f, 0.0f), new Vector3(4.0f, 4.0f, 1.0f), true).AddComponent<Water>().transform);
		Engine.Run(2.0f);
		Player.Die();
		water.position = Player.transform.position;
		Engine.Run(0.2f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		water.position = new Vector3(30.0f, 2.0f, 0.0f);
		Engine.Run(1.0f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		water.position = Player.transform.position;
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.Swim, Player.State);
		water.position = new Vector3(30.0f, 2.0f, 0.0f);
		Engine.Run(0.1f);
		Player.Win();
		water.position = Player.transform.position;
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.Win, Player.State);
	}
}
