// One test a feature of the game, started as the game starts it, on the scenes that the example builds.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FeatureTests {

	/// <summary>
	/// Program.Run calls the first matching public method on an active behaviour, then steps one
	/// frame, so each assertion sees the scene that the click loaded.
	/// </summary>
	[Fact]
	public void MainMenuKeepsOneGameMasterAndSetsTheMusicForEachScene () {
		Game.Load ("main_menu");
		GameMaster master = GameMaster.instance;
		Program.Run ("click StartGame");
		Assert.Equal ("enemy_types", Game.Scene);
		Assert.Equal (0.5f, master.GetComponent<AudioSource> ().volume);
		Program.Run ("click GotoMainMenu");
		Assert.Equal (1.0f, master.GetComponent<AudioSource> ().volume);
		// Coming back to main_menu must leave exactly one GameMaster, and the same instance kept
		// from the start.
		Assert.Single (Engine.Objects, o => o.GetComponent<GameMaster> () != null);
		Assert.Same (master, GameMaster.instance);
		Program.Run ("click ExitGame");
		Assert.True (Engine.quitRequested);
	}

	[Fact]
	public void InfoRoomShowsEachEnemyInDemoModeAndWrapsAround () {
		// The info room opens on the Tank; PreviousItem from it wraps round to the air tank, and
		// two NextItem clicks later wrap back to the Tank.
		Game.Load ("enemy_types");
		SpawnPoint room = Game.Find<SpawnPoint> ();
		Assert.True (Game.Find<EnemyControllerQUARELOR> ().INFO_ROOM);
		Assert.Contains ("Description: Tank:", Game.Screen);
		Program.Run ("click PreviousItem");
		// Wait(0.1) runs five more frames so the newly shown enemy and the camera have updated.
		Game.Wait (0.1f);
		EnemyAirTankControllerQUARELOR airTank = Game.Find<EnemyAirTankControllerQUARELOR> ();
		Assert.True (airTank.INFO_ROOM);
		Assert.Equal (1, airTank.transform.position.y, 3);
		Assert.Contains ("Description: Air tank:", Game.Screen);
		Assert.Equal ("voice_AirTank", room.GetComponent<AudioSource> ().clip.name);
		Assert.InRange (Vector3.Distance (room.camPosition1.position, room.myCamera.transform.position), 0, 0.5f);
		Program.Run ("click PreviousItem");
		Game.Wait (0.1f);
		Assert.True (Game.Find<EnemyTowerQUARELOR> ().TOWER3);
		Transform camera = room.myCamera.transform;
		Assert.Equal (room.camPosition2.position.y, camera.position.y, 3);
		Assert.Equal (room.camPosition2.position.magnitude, camera.position.magnitude, 3);
		// A dot product near 1 between the camera's forward and the direction to the origin means
		// it looks at the origin.
		Assert.InRange (Vector3.Dot (camera.forward, (Vector3.zero - camera.position).normalized), 0.99f, 1.01f);
		Program.Run ("click NextItem");
		Program.Run ("click NextItem");
		Game.Wait (0.1f);
		Assert.Contains ("Description: Tank:", Game.Screen);
		// After nine seconds the camera is expected to have moved 12 to 16 units away from
		// camPosition1.
		Game.Wait (9);
		Assert.InRange (Vector3.Distance (room.camPosition1.position, camera.position), 12, 16);
		Program.Run ("click EndInfoRoom");
		Assert.Equal ("training", Game.Scene);
	}

	[Fact]
	public void LevelStartsPausedOnItsObjectiveWithTheAdsExtraLives () {
		// Load stops before StartLevel, so the objective panel is up and time is frozen.
		Game.Load ("level_2");
		PlayerControllerQUARELOR player = Game.Find<PlayerControllerQUARELOR> ();
		Assert.Equal (2, player.LEVEL);
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("Objective: Level 2: Your objective is to destroy all enemy targets. There are <b>2</b> tank(s) and <b>1</b> towers.", Game.Screen);
		Assert.Equal (6, player.NUM_OF_LIFE);
		Program.Run ("click StartLevel");
		Assert.Equal (1, Time.timeScale);
		string screen = Game.Screen;
		// StartLevel hides the objective and shows the HUD with the level's name, lives, time and
		// the 3 drones left.
		Assert.DoesNotContain ("Objective:", screen);
		Assert.Contains ("Level: Level 2", screen);
		Assert.Contains ("Lives: 6", screen);
		Assert.Contains ("Time: 0 sec", screen);
		Assert.Contains ("DronesLeft: <b>3</b>", screen);
	}

	[Fact]
	public void TiltDrivesAndTurnsAndSpaceFiresABlueBulletEveryHalfSecond () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		AudioSource engine = player.GetComponent<AudioSource> ();
		Assert.Equal ("engine_idle", engine.clip.name);
		// Each malformed command returns the usage text before any frame runs: no method, a tilt
		// without Z, a wait that is not a number.
		Assert.StartsWith ("commands:", Program.Run ("click"));
		Assert.StartsWith ("commands:", Program.Run ("tilt 0"));
		Assert.StartsWith ("commands:", Program.Run ("wait x"));
		// A Z tilt of -1 drives forward; 26 frames (one from Run, 25 from Wait) should bring the
		// player 4.3 to 4.9 units along Z.
		Program.Run ("tilt 0 -1");
		Game.Wait (0.5f);
		Assert.InRange (player.transform.position.z, 4.3f, 4.9f);
		Assert.Equal ("engine_moving", engine.clip.name);
		Assert.True (engine.isPlaying);
		// An X tilt of 0.1 turns the player; after 51 frames its forward should point 0.7 to 0.9
		// along X.
		Program.Run ("tilt 0.1 0");
		Game.Wait (1);
		Assert.InRange (player.transform.forward.x, 0.7f, 0.9f);
		Program.Run ("tilt 0 0");
		// Two fires one frame apart give one bullet, the second falling within the half-second
		// cool-off; the third, half a second later, is counted.
		Program.Run ("fire");
		Program.Run ("fire");
		GameObject bullet = Assert.Single (Engine.Objects, o => o.name == "Bullet" && o.activeSelf);
		Assert.Equal (Color.blue, bullet.GetComponent<MeshRenderer> ().material.color);
		Assert.InRange (Vector3.Distance (player.transform.forward * 13, bullet.GetComponent<Rigidbody> ().velocity), 0, 0.01f);
		Game.Wait (0.5f);
		Program.Run ("fire");
		Assert.Equal (2, player.NumberOfBullets);
	}

	[Fact]
	public void HudCountsTargetsKillsAndDeathsRanksTheShareAndReadiesTheBomber () {
		// The HUD shows targets left out of the total: level_2 holds two tanks and one tower, and
		// here one tank and the player take 100 damage.
		PlayerControllerQUARELOR player = Game.Play ("level_2");
		Assert.Contains ("DeployBomber: 30 sec", Game.Screen);
		Game.Find<HealthQUARELOR> ("Tank").TakeDamage (100);
		player.GetComponent<HealthQUARELOR> ().TakeDamage (100);
		Game.Wait (0.1f);
		string screen = Game.Screen;
		Assert.Contains ("Tanks: 1/2", screen);
		Assert.Contains ("Towers: 1/1", screen);
		Assert.Contains ("Kills: Kills: 1", screen);
		Assert.Contains ("Deaths: Died: 1", screen);
		Assert.Contains ("Rank1: *", screen);
		Assert.DoesNotContain ("Rank2", screen);
		// The saved score is the share of targets destroyed, 1 of 3, compared to three decimals.
		Assert.Equal (1f / 3, float.Parse (PlayerPrefs.GetString ("score")), 3);
		Game.Wait (30);
		Assert.Contains ("DeployBomber: READY!", Game.Screen);
	}

	/// <summary>
	/// Each level, once cleared, leads by StartLevel to the next, and level_5 back to main_menu.
	/// </summary>
	[Theory]
	[InlineData ("training", "level_1")]
	[InlineData ("level_1", "level_2")]
	[InlineData ("level_2", "level_3")]
	[InlineData ("level_3", "level_4")]
	[InlineData ("level_4", "level_5")]
	[InlineData ("level_5", "main_menu")]
	public void ClearedLevelShowsTheScorePausedAndStartLevelLoadsTheNext (string scene, string next) {
		PlayerControllerQUARELOR player = Game.Play (scene);
		Program.Run ("fire");
		player.GetComponent<HealthQUARELOR> ().TakeDamage (30);
		int targets = Game.KillAll ();
		Game.Wait (0.1f);
		// The expected score is the seconds since load times the number of targets, less 1 + 30
		// for this test's one shot and 30 damage taken.
		float score = Time.timeSinceLevelLoad * targets - (1 + 30);
		Assert.Equal (score, player.MySCore, 3);
		Assert.Contains (string.Format ("Objective: Congratulations all enemy targets have been destroyed! Your Score={0:0}", score), Game.Screen);
		Assert.Equal (0, Time.timeScale);
		Program.Run ("click StartLevel");
		Assert.Equal (next, Game.Scene);
	}

	[Fact]
	public void BulletsDamageWhatHasHealthAndADestroyedTowerLeavesItsEffectAndGift () {
		PlayerControllerQUARELOR player = Game.Play ("level_2");
		HealthQUARELOR tank = Game.Find<HealthQUARELOR> ("Tank");
		Program.Run ("fire");
		// In 1.5 s the shot reaches the Tank: 10 damage, a health bar of the same 90 width, one
		// HitEffect and no bullet left.
		Game.Wait (1.5f);
		Assert.Equal (90, tank.currentHealth);
		Assert.Equal (90, tank.healthBar.sizeDelta.x);
		Assert.Equal (1, Game.Count ("HitEffect"));
		Assert.Equal (0, Game.Count ("Bullet"));
		// The remaining 90 kills the Tank; the Tower at 10 health dies to one bullet fired from
		// the new spot.
		tank.TakeDamage (90);
		Game.Find<HealthQUARELOR> ("Tower").currentHealth = 10;
		player.transform.position = new Vector3 (0, 0.25f, 25);
		Program.Run ("fire");
		Game.Wait (2);
		Assert.Equal (0, Game.Count ("Tank") + Game.Count ("Tower"));
		// The test expects two Effect objects and a gift drone once the Tank and Tower are gone.
		Assert.Equal (2, Game.Count ("Effect"));
		Assert.True (Game.Find<PlayerDroneQUARELOR> ("Drone").GIFT);
		Program.Run ("fire");
		Game.Wait (2);
		Assert.Equal (1, Game.Count ("MissEffect"));
	}

	[Fact]
	public void LosingTheLastLifeInALevelOffersToPlayItAgain () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		HealthQUARELOR health = player.GetComponent<HealthQUARELOR> ();
		player.transform.position = new Vector3 (5, 0.25f, 5);
		// A lethal hit with lives left costs one of the 6 lives, restores 100 health and respawns
		// the player at (0, 0.25, 0).
		health.TakeDamage (100);
		Assert.Equal (100, health.currentHealth);
		Assert.Equal (new Vector3 (0, 0.25f, 0), player.transform.position);
		Assert.Equal (5, player.NUM_OF_LIFE);
		Assert.Equal (1, player.numberOfDeath);
		// On the last life the same hit ends the level instead, pausing it behind ReStartLevel,
		// which reloads level_1 with 6 lives again.
		player.NUM_OF_LIFE = 1;
		health.TakeDamage (100);
		Game.Wait (0.1f);
		Assert.Contains ("ReStartLevel: No lives left", Game.Screen);
		Assert.Equal (0, Time.timeScale);
		Program.Run ("click ReStartLevel");
		Assert.Equal ("level_1", Game.Scene);
		Assert.Equal (6, Game.Find<PlayerControllerQUARELOR> ().NUM_OF_LIFE);
	}

	[Fact]
	public void CallForHelpShowsItsMessageThenTheAdGivesThreeLives () {
		// Training starts with 3 lives and no CallForHelp button; it appears once the player has
		// died.
		PlayerControllerQUARELOR player = Game.Play ("training");
		Assert.DoesNotContain ("CallForHelp", Game.Screen);
		player.GetComponent<HealthQUARELOR> ().TakeDamage (100);
		Game.Wait (0.1f);
		Assert.Contains ("CallForHelp: Call for help", Game.Screen);
		// The ad service here finishes every ad, so the click pauses on its message; StartLevel
		// then gives the 2 lives left plus 3, which is 5.
		Program.Run ("click CallForHelp");
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("Objective: You called for help!", Game.Screen);
		Assert.Contains ("StartLevel: Got It!", Game.Screen);
		Program.Run ("click StartLevel");
		Assert.Equal (5, player.NUM_OF_LIFE);
		Assert.Equal (1, Time.timeScale);
		player.NUM_OF_LIFE = 2;
		// Without another death the button stays hidden for 59 seconds and is back by 61.
		Game.Wait (59);
		Assert.DoesNotContain ("CallForHelp", Game.Screen);
		Game.Wait (2);
		Assert.Contains ("CallForHelp", Game.Screen);
	}

	[Fact]
	public void ReleasedDroneHuntsAndDestroysTheEnemyTank () {
		// One drone released leaves 2 of 3, and within 15 seconds it destroys training's only
		// tank.
		Game.Play ("training");
		Program.Run ("click ReleaseDrone");
		Assert.Contains ("DronesLeft: <b>2</b>", Game.Screen);
		Game.Wait (15);
		Assert.Contains ("Tanks: 0/1", Game.Screen);
	}

	[Fact]
	public void BomberComesAfterItsCoolOffBombsTheFirstTowerAndFliesBack () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		// Two ReleaseBomb clicks one frame apart fire one bullet only, and DeployBomber before its
		// 30-second cool-off sends no bomber.
		Program.Run ("click ReleaseBomb");
		Program.Run ("click ReleaseBomb");
		Assert.Single (Engine.Objects, o => o.name == "Bullet" && o.activeSelf);
		Program.Run ("click DeployBomber");
		Assert.Equal (0, Game.Count ("Bomber"));
		Game.Wait (30);
		Program.Run ("click DeployBomber");
		BomberController bomber = Game.Find<BomberController> ();
		Assert.InRange (Vector3.Distance (bomber.transform.position, new Vector3 (50, 20, 20)), 0, 0.5f);
		Game.Wait (4.5f);
		// By 4.5 seconds the bomb has taken 50 from the first Tower; three seconds later the
		// bomber is expected over the player, height ignored.
		Assert.Equal (50, Game.Find<HealthQUARELOR> ("Tower").currentHealth);
		Game.Wait (3);
		Vector3 offset = bomber.transform.position - player.transform.position;
		Assert.InRange (new Vector3 (offset.x, 0, offset.z).magnitude, 0, 0.5f);
	}

	[Fact]
	public void PauseResumeMainMenuQuitTrainingAndExitButtonsReportTheirEvents () {
		// Debug.Log writes to standard error, which carries the analytics events; it is captured
		// here and restored before the log is checked.
		TextWriter console = Console.Error;
		var log = new StringWriter ();
		Console.SetError (log);
		Game.Play ("training");
		Program.Run ("click PauseGame");
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("ResumeGame: Resume", Game.Screen);
		Program.Run ("click ResumeGame");
		Assert.Equal (1, Time.timeScale);
		Assert.DoesNotContain ("ResumeGame", Game.Screen);
		Program.Run ("click QuitTraining");
		Assert.Equal ("level_1", Game.Scene);
		Program.Run ("click PauseGame");
		// GotoMainMenu from a paused game must set the time scale back to 1.
		Program.Run ("click GotoMainMenu");
		Assert.Equal ("main_menu", Game.Scene);
		Assert.Equal (1, Time.timeScale);
		Game.Play ("level_1");
		Program.Run ("click ExitGame");
		Assert.True (Engine.quitRequested);
		Console.SetError (console);
		foreach (string analyticsEvent in new [] { "GAME_PAUSE", "GAME_RESUME", "GAME_QUIT_TRAINING", "GAME_EXIT" }) {
			Assert.Contains ("Analytics: " + analyticsEvent, log.ToString ());
		}
	}

	[Fact]
	public void DrivingIntoTheTutorialTriggerShowsItsInformation () {
		Game.Play ("training");
		// Driving forward about half a second reaches the trigger, which shows its text and is
		// expected to leave no object whose name starts with TUTORIAL.
		Program.Run ("tilt 0 -1");
		Game.Wait (0.5f);
		Assert.Contains ("Tutorial: Tilt forward to drive", Game.Screen);
		Assert.DoesNotContain (Engine.Objects, o => o.name.StartsWith ("TUTORIAL"));
	}

	[Fact]
	public void EnemyTankTurnsToThePlayerChasesToFiveAndFiresRedEverySecond () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		EnemyControllerQUARELOR tank = Game.Find<EnemyControllerQUARELOR> ();
		// After one second the tank faces the player at the origin, along -Z, and is still at z
		// 20.
		Game.Wait (1);
		Assert.True (tank.transform.forward.z < -0.99f);
		Assert.Equal (20, tank.transform.position.z);
		// Moved to z 10, the player is chased to about 5 units, and the tank fires three red
		// bullets in three seconds.
		player.transform.position = new Vector3 (0, 0.25f, 10);
		Game.Wait (3);
		Assert.InRange (Vector3.Distance (tank.transform.position, player.transform.position), 3.5f, 5.2f);
		var shots = Game.Shots (3);
		Assert.Equal (3, shots.Count);
		Assert.All (shots, b => Assert.Equal (Color.red, b.GetComponent<MeshRenderer> ().material.color));
		Program.Run ("fire");
		Game.Wait (0.5f);
		Assert.Equal ("hit", tank.GetComponent<AudioSource> ().lastOneShot.name);
	}

	[Fact]
	public void HeavyTankFiresABurstOfTwentyDamageBulletsEveryThreeSeconds () {
		PlayerControllerQUARELOR player = Game.Play ("level_2");
		HealthQUARELOR health = player.GetComponent<HealthQUARELOR> ();
		// From z 74, after 2.9 s and a health reset, the next second should hold two bullets
		// taking 40, then two quiet seconds, then one more bullet within 0.2 s.
		player.transform.position = new Vector3 (0, 0.25f, 74);
		Game.Wait (2.9f);
		health.currentHealth = 100;
		Assert.Equal (2, Game.Shots (1).Count);
		Assert.Equal (60, health.currentHealth);
		Assert.Empty (Game.Shots (2));
		Assert.Single (Game.Shots (0.2f));
	}

	[Fact]
	public void AirTankFiresAFastGreenBulletEveryTwoSecondsFromTwentyFive () {
		// From z 115 two green bullets at 23 units a second come in four seconds, and the player
		// is expected at 80 health.
		PlayerControllerQUARELOR player = Game.Play ("level_3");
		HealthQUARELOR health = player.GetComponent<HealthQUARELOR> ();
		player.transform.position = new Vector3 (0, 0.25f, 115);
		Game.Wait (1);
		health.currentHealth = 100;
		var shots = Game.Shots (4);
		Assert.Equal (2, shots.Count);
		Assert.All (shots, b => Assert.Equal (Color.green, b.GetComponent<MeshRenderer> ().material.color));
		Assert.Equal (23, shots [0].GetComponent<Rigidbody> ().velocity.magnitude, 3);
		Assert.Equal (80, health.currentHealth);
	}

	[Fact]
	public void TowerWithSuperBombsFiresFromEverySideItsHeadAndItsBombs () {
		PlayerControllerQUARELOR player = Game.Play ("level_5");
		EnemyTowerQUARELOR tower = Engine.Objects.Select (o => o.GetComponent<EnemyTowerQUARELOR> ()).Single (t => t != null && t.TOWER3);
		HealthQUARELOR health = player.GetComponent<HealthQUARELOR> ();
		// 1000 health keeps the player alive 6 units from the TOWER3 tower.
		health.currentHealth = 1000;
		player.transform.position = tower.transform.position + new Vector3 (0, 0, 6);
		// Within five frames the tower fires four red bullets and one green, and two SuperBomb
		// objects exist.
		var shots = Game.Shots (0.1f);
		Assert.Equal (4, shots.Count (b => b.GetComponent<MeshRenderer> ().material.color.Equals (Color.red)));
		Assert.Single (shots, b => b.GetComponent<MeshRenderer> ().material.color.Equals (Color.green));
		Assert.Equal (2, Game.Count ("SuperBomb"));
		Game.Wait (1);
		Assert.InRange (health.currentHealth, 1000 - 100, 1000 - 70);
		Game.Wait (8.5f);
		// The bombs are gone by 9.5 seconds and two new ones appear within 0.6 more.
		Assert.Equal (0, Game.Count ("SuperBomb"));
		Game.Wait (0.6f);
		Assert.Equal (2, Game.Count ("SuperBomb"));
	}

	[Fact]
	public void HealthPackageHealsThePlayerWhoRunsIntoIt () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		HealthQUARELOR health = player.GetComponent<HealthQUARELOR> ();
		health.currentHealth = 50;
		player.transform.position = new Vector3 (-3, 0.25f, 9);
		Game.Wait (0.1f);
		Assert.Equal (75, health.currentHealth);
		Assert.Equal (0, Game.Count ("HealthPackage"));
	}

	[Fact]
	public void EnemyEnteringTheZoneRaisesTheBarricadeForItsCoolOff () {
		Game.Play ("level_1");
		// First, because an inactive barricade is still in Engine.Objects while Game.Find only
		// looks at active ones.
		GameObject barricade = Engine.Objects.First (o => o.name == "Barricade");
		Assert.False (barricade.activeSelf);
		// Moving the enemy tank into the zone raises the barricade; ten seconds later it is down
		// again.
		Game.Find<EnemyControllerQUARELOR> ().transform.position = new Vector3 (-8, 0.25f, 9);
		Game.Wait (0.1f);
		Assert.True (barricade.activeSelf);
		Game.Wait (10);
		Assert.False (barricade.activeSelf);
	}
}
