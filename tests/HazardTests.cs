using UnityEngine;
using Xunit;

public class HazardTests : GameTest
{
	static GameObject Thing(string name, float x, float y, float w, float h, bool trigger, params string[] anims)
	{
		GameObject go = Scenes.Box(name, new Vector3(x, y, 0.0f), new Vector3(w, h, 1.0f), trigger);
		if(anims.Length > 0)
		{
			Scenes.Animate(go, anims);
		}
		return go;
	}

	static string Anim(Component c)
	{
		return c.GetComponent<AnimationManager>().CurrentAnim.name;
	}

	static void Up()
	{
		Axis("Vertical", 1.0f);
		Engine.Run(0.05f);
		Axis("Vertical", 0.0f);
		Engine.Run(0.05f);
	}

	static void Hold(string button, float seconds)
	{
		GameObject go = Find("MobileControls/" + button);
		Engine.Press(go, true);
		Engine.Run(seconds);
		Engine.Press(go, false);
		Engine.Run(0.05f);
	}

	static RemoteDoor Door(float x, bool canClose)
	{
		RemoteDoor door = Thing("Door" + x, x, 1.0f, 1.0f, 2.0f, false, "Open", "Close").AddComponent<RemoteDoor>();
		door.canClose = canClose;
		door.door = new GameObject("Panel").transform;
		door.door.parent = door.transform;
		return door;
	}

	static Button Lever(float x, float w)
	{
		return Thing("Button", x, 1.0f, w, 2.0f, true, "ButtonUnpressed", "ButtonPressed").AddComponent<Button>();
	}

	[Fact]
	public void BowAreaShowsShootButtonAndArrowHitsTargetThatOpensDoor()
	{
		Application.platform = RuntimePlatform.Android;
		RemoteDoor door = null;
		ShootingTarget target = null;
		Arena(() =>
		{
			Thing("BowArea", 5.0f, 1.0f, 4.0f, 2.0f, true).AddComponent<BowUsageArea>();
			door = Door(20.0f, false);
			target = Thing("Target", 7.0f, 1.5f, 1.0f, 3.0f, false, "TargetIdle", "TargetShot").AddComponent<ShootingTarget>();
			target.receivers = new BaseTriggerableObject[] { door };
		});
		Assert.False(Live("MobileControls/shoot"));
		Hold("right", 0.2f);
		Engine.Run(0.3f);
		Assert.True(Live("MobileControls/shoot"));
		Assert.Equal("TargetIdle", Anim(target));

		Hold("shoot", 0.5f);
		Engine.Run(0.2f);

		Assert.Equal("TargetShot", Anim(target));
		Assert.False(door.collider.enabled);
	}

	[Fact]
	public void ButtonPressedInItsAreaOpensTheDoorBlockingThePlayer()
	{
		Button button = null;
		RemoteDoor door = null;
		Arena(() =>
		{
			button = Lever(5.0f, 4.0f);
			door = Door(8.0f, true);
			button.receivers = new BaseTriggerableObject[] { door };
		});
		Up();
		Assert.Equal("ButtonUnpressed", Anim(button));
		Walk(1.0f, 1.0f);
		Engine.Run(0.3f);
		Assert.Equal(7.0f, Player.transform.position.x, 2);

		Up();
		Assert.Equal("ButtonPressed", Anim(button));
		Assert.False(door.collider.enabled);
		Engine.Run(0.5f);
		Assert.InRange(door.door.localPosition.y, 0.5f, 1.5f);
		Engine.Run(0.5f);
		Assert.Equal(door.doorOpenPos, door.door.localPosition);
		Up();
		Assert.False(door.collider.enabled);
		Walk(1.0f, 0.5f);
		Assert.True(Player.transform.position.x > 10.0f);
	}

	[Fact]
	public void DoorClosesOnASecondTriggerOnlyIfItMay()
	{
		Button button = null;
		RemoteDoor stays = null, closes = null;
		Arena(() =>
		{
			button = Lever(0.0f, 2.0f);
			button.canBeUnpressed = true;
			stays = Door(10.0f, false);
			closes = Door(12.0f, true);
			button.receivers = new BaseTriggerableObject[] { stays, closes };
		});
		Up();
		Engine.Run(1.0f);
		Assert.Equal(closes.doorOpenPos, closes.door.localPosition);
		Up();
		Engine.Run(1.0f);
		Assert.Equal("ButtonUnpressed", Anim(button));
		Assert.False(stays.collider.enabled);
		Assert.Equal(stays.doorOpenPos, stays.door.localPosition);
		Assert.True(closes.collider.enabled);
		Assert.Equal(closes.doorClosePos, closes.door.localPosition);
	}

	[Fact]
	public void TurretBulletsFlyMirroredAndKillThePlayer()
	{
		Arena(() =>
		{
			GameObject bullet = new GameObject("Bullet");
			bullet.AddComponent<TurretBullet>().GetComponent<TileRenderer>().texture = new Texture2D(8, 8);
			bullet.SetActive(false);
			foreach(float x in new float[] { 25.0f, -5.0f })
			{
				ShootingTurret turret = Thing("Turret", x, x < 0.0f ? 10.0f : 1.0f, 1.0f, 1.0f, false, "Idle", "Shoot").AddComponent<ShootingTurret>();
				turret.bulletObj = bullet;
				turret.shootRight = x < 0.0f;
			}
		});
		TurretBullet[] bullets = Find("TurretBulletsContainer").GetComponentsInChildren<TurretBullet>(true);
		Engine.Run(2.0f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Assert.True(bullets[0].transform.position.x < 5.0f);
		Engine.Run(0.5f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Assert.False(bullets[0].gameObject.active);
		Assert.Equal(1.0f, bullets[0].GetComponent<MeshFilter>().mesh.uv[0].x);
		Assert.Equal(new int[] { 0, 2, 1, 1, 2, 3 }, bullets[0].GetComponent<MeshFilter>().mesh.triangles);
		Assert.True(bullets[4].gameObject.active);
		Assert.Equal(0.0f, bullets[4].GetComponent<MeshFilter>().mesh.uv[0].x);
	}

	static EnemyWaypoint Waypoint(float x, float y)
	{
		return Thing("Waypoint", x, y, 1.0f, 2.0f, true).AddComponent<EnemyWaypoint>();
	}

	static GroundEnemy Walker(float x, params EnemyWaypoint[] waypoints)
	{
		GroundEnemy enemy = Thing("Walker", x, 0.5f, 1.0f, 1.0f, false, "Idle", "Run", "KO").AddComponent<GroundEnemy>();
		enemy.rigidbody.useGravity = false;
		GameObject vol = Thing("Vol", x, 0.5f, 1.4f, 1.4f, true);
		vol.AddComponent<Rigidbody>().isKinematic = true;
		vol.AddComponent<GroundEnemyTriggerVol>().enemy = enemy;
		enemy.triggerVol = vol.collider;
		enemy.waypoints = waypoints;
		return enemy;
	}

	[Fact]
	public void GroundEnemyPatrolsAndFlyingEnemyKillsThePlayer()
	{
		GroundEnemy walker = null;
		FlyingEnemy flyer = null;
		Arena(() =>
		{
			walker = Walker(25.0f, Waypoint(30.0f, 1.0f), Waypoint(20.0f, 1.0f));
			flyer = Thing("Flyer", 14.0f, 1.0f, 1.0f, 1.0f, true, "Idle", "Run", "KO").AddComponent<FlyingEnemy>();
			flyer.rigidbody.isKinematic = true;
			flyer.waypoints = new EnemyWaypoint[] { Waypoint(-5.0f, 1.0f), Waypoint(14.0f, 1.0f) };
		});
		Engine.Run(0.8f);
		Assert.InRange(walker.transform.position.x, 28.5f, 29.5f);
		Engine.Run(1.0f);
		Assert.InRange(walker.transform.position.x, 23.5f, 24.5f);
		Assert.Equal(0.5f, walker.transform.position.y, 2);
		Engine.Run(1.0f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
	}

	[Fact]
	public void EnemyStompedFromAboveIsKnockedOutButTouchedFromTheSideKills()
	{
		GroundEnemy stomped = null, touched = null;
		Arena(() =>
		{
			stomped = Walker(9.0f);
			touched = Walker(30.0f);
		});
		Engine.Run(2.0f);
		Axis("Horizontal", 1.0f);
		Axis("Jump", 1.0f);
		Engine.Run(0.1f);
		Axis("Jump", 0.0f);
		Engine.Run(0.8f);
		Assert.Equal(BaseEnemy.EnemyState.KO, stomped.State);
		Assert.Equal(MainCharacter.PlayerState.Jump, Player.State);
		Assert.True(Player.transform.position.y > 3.0f);
		Engine.Run(1.2f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Assert.Equal(BaseEnemy.EnemyState.Idle, touched.State);
	}

	[Fact]
	public void EnemyTriggerSparesAPlayerLandingOnItAndKillsOneWalkingIntoIt()
	{
		Arena(() =>
		{
			Thing("Enemy", 9.0f, 0.5f, 1.0f, 1.0f, true, "Idle", "Run", "KO").AddComponent<BaseEnemy>();
			Thing("Enemy", 20.0f, 0.5f, 1.0f, 1.0f, true, "Idle", "Run", "KO").AddComponent<BaseEnemy>();
		});
		Engine.Run(2.0f);
		Axis("Horizontal", 1.0f);
		Axis("Jump", 1.0f);
		Engine.Run(0.1f);
		Axis("Jump", 0.0f);
		Engine.Run(1.0f);
		Assert.Equal(MainCharacter.PlayerState.Run, Player.State);
		Assert.True(Player.transform.position.x > 10.0f);
		Engine.Run(0.8f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
	}

	[Fact]
	public void CrumblingPlatformDropsThePlayerAndComesBackAfterRespawn()
	{
		DestructiblePlatform platform = null;
		Arena(() =>
		{
			GameObject go = Thing("Platform", 10.0f, 3.0f, 14.0f, 1.0f, false);
			go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			platform = go.AddComponent<DestructiblePlatform>();
			platform.normalTexture = go.AddComponent<TileRenderer>().texture = new Texture2D(8, 8);
			platform.destroyedTexture = new Texture2D(8, 8);
			Thing("Pit", 25.0f, 1.0f, 1.0f, 2.0f, true).AddComponent<DeathTrigger>();
		});
		Axis("Horizontal", 1.0f);
		Axis("Jump", 1.0f);
		Engine.Run(0.1f);
		Axis("Jump", 0.0f);
		Engine.Run(0.3f);
		Axis("Horizontal", 0.0f);
		Engine.Run(0.5f);
		Assert.Equal(4.5f, Player.transform.position.y, 2);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Engine.Run(1.0f);
		Assert.Equal(1.0f, Player.transform.position.y, 2);
		Assert.Equal(LayerMask.NameToLayer("Destroyed Platform"), platform.gameObject.layer);
		Assert.True(platform.transform.position.y < 1.0f);
		Walk(1.0f, 1.0f);
		Engine.Run(1.3f);
		Assert.Equal(new Vector3(10.0f, 3.0f, 0.0f), platform.transform.position);
		Assert.Equal(0, platform.gameObject.layer);
		Assert.Equal(platform.normalTexture, platform.GetComponent<TileRenderer>().texture);
	}

	[Fact]
	public void DangerousHazardKillsThePlayerWhoRespawnsAfterItsTime()
	{
		IntermittentHazard hazard = null;
		Arena(() =>
		{
			hazard = Thing("Hazard", 6.0f, 1.0f, 2.0f, 2.0f, true, "Idle", "StartDanger", "DangerLoop", "EndDanger").AddComponent<IntermittentHazard>();
			hazard.startIdle = false;
			hazard.initialTimer = 10.0f;
			hazard.respawnTime = 0.5f;
		});
		Engine.Run(2.0f);
		Walk(1.0f, 0.3f);
		Engine.Run(0.1f);
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Engine.Run(0.45f);
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Assert.Equal(new Vector3(0.0f, 1.0f, 0.0f), Player.transform.position);
	}

	[Fact]
	public void HazardCyclesAndKillsOnlyWhileDangerous()
	{
		IntermittentHazard hazard = null;
		Arena(() =>
		{
			AnimationManager anims = Scenes.Animate(Thing("Hazard", 0.0f, 1.0f, 2.0f, 2.0f, true), "Idle", "StartDanger", "DangerLoop", "EndDanger");
			anims.animations[1].loopByDefault = anims.animations[3].loopByDefault = false;
			hazard = anims.gameObject.AddComponent<IntermittentHazard>();
			hazard.idleTime = hazard.dangerTime = 1.0f;
			hazard.initialTimer = 2.5f;
		});
		Engine.Run(2.3f);
		Assert.Equal("Idle", Anim(hazard));
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Engine.Run(0.2f);
		Assert.Equal("StartDanger", Anim(hazard));
		Assert.Equal(MainCharacter.PlayerState.Idle, Player.State);
		Engine.Run(0.15f);
		Assert.Equal("DangerLoop", Anim(hazard));
		Assert.Equal(MainCharacter.PlayerState.Dying, Player.State);
		Engine.Run(1.05f);
		Assert.Equal("EndDanger", Anim(hazard));
		Engine.Run(0.3f);
		Assert.Equal("Idle", Anim(hazard));
	}
}
