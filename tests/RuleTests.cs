// The rules and branches that the features rest on, related cases grouped.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RuleTests {

	/// <summary>
	/// Training gives back 3 lives when the last one is lost, with no pause and no ReStartLevel.
	/// </summary>
	[Fact]
	public void TrainingHasNoAdAndGivesBackThreeLivesWhenTheyRunOut () {
		PlayerControllerQUARELOR player = Game.Play ("training");
		Assert.Equal (3, player.NUM_OF_LIFE);
		Assert.Contains ("Level: Training", Game.Screen);
		player.NUM_OF_LIFE = 1;
		player.GetComponent<HealthQUARELOR> ().TakeDamage (100);
		Game.Wait (0.1f);
		Assert.Equal (3, player.NUM_OF_LIFE);
		Assert.Equal (1, Time.timeScale);
		Assert.DoesNotContain ("ReStartLevel", Game.Screen);
	}

	[Fact]
	public void RankImagesFollowTheShareOfTargetsDestroyed () {
		Game.Play ("level_5");
		var targets = Engine.Objects.Where (o => o.tag == "Enemy" || o.tag == "EnemyTower").Select (o => o.GetComponent<HealthQUARELOR> ()).ToList ();
		// ranks holds how many rank images show after each kill, so level_5 is expected to hold
		// six targets; one of six shows one image, all six show four.
		int[] ranks = { 1, 1, 2, 3, 3, 4 };
		for (int i = 0; i < targets.Count; i++) {
			targets [i].TakeDamage (100);
			Game.Wait (0.1f);
			Assert.Equal (ranks [i], Enumerable.Range (1, 4).Count (r => Game.Screen.Contains ("Rank" + r + ": ")));
		}
	}

	[Fact]
	public void TiltIsReadAgainstTheReadingAtTheStart () {
		// Loaded by hand so the tilt can be set before the first frame, which takes it as the
		// resting reading.
		Engine.Reset ();
		Scenes.Register ();
		SceneManager.LoadScene ("level_1");
		Input.acceleration = new Vector3 (0, 0, -0.5f);
		Engine.Step (Program.FRAME);
		Program.Run ("click StartLevel");
		PlayerControllerQUARELOR player = Game.Find<PlayerControllerQUARELOR> ();
		// Held at that reading the player stays put; only a further tilt to -1 drives it forward.
		Game.Wait (1);
		Assert.Equal (0, player.transform.position.z, 3);
		Program.Run ("tilt 0 -1");
		Game.Wait (0.5f);
		Assert.True (player.transform.position.z > 2);
	}

	[Fact]
	public void TowersSpinFasterWithMoreHealth () {
		Game.Play ("level_1");
		EnemyTowerQUARELOR tower = Game.Find<EnemyTowerQUARELOR> ();
		// Degrees turned in one frame, from the angle between forward before and after; Min keeps
		// rounding above 1 from making Acos return NaN.
		Func<double> turn = () => {
			Vector3 before = tower.transform.forward;
			Engine.Step (Program.FRAME);
			return Math.Acos (Math.Min (1, Vector3.Dot (before, tower.transform.forward))) * 180 / Math.PI;
		};
		// About 2 degrees a frame at full health, 1 at 50 health, to one decimal place.
		Assert.Equal (2.02, turn (), 1);
		tower.GetComponent<HealthQUARELOR> ().currentHealth = 50;
		Assert.Equal (1.02, turn (), 1);
	}

	[Fact]
	public void PackagesHealUpToTheMaximumAndAnEnemyPackageHealsEnemiesButHurtsThePlayer () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		HealthQUARELOR health = player.GetComponent<HealthQUARELOR> ();
		HealthQUARELOR tank = Game.Find<HealthQUARELOR> ("Tank");
		GameObject package = Engine.Objects.First (o => o.name == "HealthPackage");
		// A copy with PLAYER_PACKAGE cleared; the two copies made from it keep it cleared.
		GameObject enemyPackage = UnityEngine.Object.Instantiate (package, new Vector3 (-20, 0.25f, -20), Quaternion.identity);
		enemyPackage.GetComponent<PackageQUARELOR> ().PLAYER_PACKAGE = false;
		UnityEngine.Object.Instantiate (enemyPackage, tank.transform.position + new Vector3 (1.2f, 0, 0), Quaternion.identity);
		GameObject deadlyPackage = UnityEngine.Object.Instantiate (enemyPackage, new Vector3 (20, 0.25f, -20), Quaternion.identity);
		tank.currentHealth = 50;
		health.currentHealth = 90;
		// The player package heals 90 only to 100, and the enemy package next to the tank lifts it
		// from 50 to 75.
		player.transform.position = package.transform.position + new Vector3 (0, 0, -1.2f);
		Game.Wait (0.1f);
		Assert.Equal (100, health.currentHealth);
		Assert.Equal (75, tank.currentHealth);
		// The enemy package takes 25 from the player instead, 100 to 75.
		player.transform.position = enemyPackage.transform.position + new Vector3 (0, 0, -1.2f);
		Game.Wait (0.1f);
		Assert.Equal (75, health.currentHealth);
		health.currentHealth = 20;
		// At 20 health the same 25 is lethal: a life is lost, health is back to 100 and the player
		// respawns.
		player.transform.position = deadlyPackage.transform.position + new Vector3 (0, 0, -1.2f);
		Game.Wait (0.1f);
		Assert.Equal (100, health.currentHealth);
		Assert.Equal (5, player.NUM_OF_LIFE);
		Assert.Equal (new Vector3 (0, 0.25f, 0), player.transform.position);
		// Every package, all four, is used up.
		Assert.Equal (0, Game.Count ("HealthPackage"));
	}

	[Fact]
	public void SuperBombsHurtWhatTheyHitButNothingInTheInfoRoom () {
		Game.Load ("enemy_types");
		// Two PreviousItem clicks show the tower, whose super bomb is copied onto it.
		Program.Run ("click PreviousItem");
		Program.Run ("click PreviousItem");
		Game.Wait (0.1f);
		HealthQUARELOR tower = Game.Find<HealthQUARELOR> ();
		GameObject bomb = Game.Find<SuperBombQUARELOR> ().gameObject;
		Assert.True (bomb.GetComponent<SuperBombQUARELOR> ().INFO_ROOM);
		UnityEngine.Object.Instantiate (bomb, tower.transform.position, Quaternion.identity);
		Game.Wait (0.1f);
		// An INFO_ROOM bomb leaves the tower at 100; the copy made after clearing the flag takes
		// DAMAGE, 30.
		Assert.Equal (100, tower.currentHealth);
		bomb.GetComponent<SuperBombQUARELOR> ().INFO_ROOM = false;
		UnityEngine.Object.Instantiate (bomb, tower.transform.position, Quaternion.identity);
		Game.Wait (0.1f);
		Assert.Equal (70, tower.currentHealth);
	}

	[Fact]
	public void DronesStopAtTheMaximumAndAGiftRunIntoGivesOneMore () {
		PlayerControllerQUARELOR player = Game.Play ("level_1");
		// Four releases leave three drones: the fourth is refused at the maximum.
		for (int i = 0; i < 4; i++) {
			Program.Run ("click ReleaseDrone");
		}
		Assert.Equal (3, Game.Count ("Drone"));
		Assert.Contains ("DronesLeft: <b>0</b>", Game.Screen);
		Game.Find<HealthQUARELOR> ("Tower").TakeDamage (100);
		Game.Wait (1);
		PlayerDroneQUARELOR gift = Engine.Objects.Select (o => o.GetComponent<PlayerDroneQUARELOR> ()).Single (d => d != null && d.GIFT);
		// The tower's gift drone is expected at z 45, and running into it adds one drone and
		// removes it, which gift == null then shows.
		Assert.Equal (45, gift.transform.position.z);
		player.transform.position = gift.transform.position + new Vector3 (0, 0, -1.4f);
		Game.Wait (0.1f);
		Assert.Contains ("DronesLeft: <b>1</b>", Game.Screen);
		Assert.True (gift == null);
	}

	[Fact]
	public void WithNoTowerLeftTheBomberGoesForTheFirstTank () {
		Game.Play ("level_2");
		// With the tower gone the bomber's target is the first tank.
		Game.Find<HealthQUARELOR> ("Tower").TakeDamage (100);
		Game.Wait (30);
		Program.Run ("click DeployBomber");
		Game.Wait (4);
		// the bomb, and the bullet that DeployBomber fires too
		Assert.Equal (100 - 50 - 10, Game.Find<HealthQUARELOR> ("Tank").currentHealth);
	}

	[Fact]
	public void OnlyTowersAndHeavyTanksLeaveTheirDeathEffectAndGift () {
		// A plain Tank leaves no effect or gift, a HeavyTank leaves both.
		Game.Play ("level_2");
		Game.Find<HealthQUARELOR> ("Tank").TakeDamage (100);
		Game.Wait (0.1f);
		Assert.Equal (0, Game.Count ("Effect") + Game.Count ("Drone"));
		Game.Find<HealthQUARELOR> ("HeavyTank").TakeDamage (100);
		Game.Wait (0.1f);
		Assert.Equal (0, Game.Count ("HeavyTank"));
		Assert.Equal (2, Game.Count ("Effect"));
		Assert.True (Game.Find<PlayerDroneQUARELOR> ("Drone").GIFT);
	}
}
