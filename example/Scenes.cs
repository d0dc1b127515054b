// The host's part of Unity: builds each scene of the game in code, where Unity would load the editor's scene file.
// Every public field the scripts read is set; prefabs are inactive objects of the scene. A text is named after
// the button method it stands for, so that the player knows what to click.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scenes are built in code because Unity would load them from scene files. Every public field the
/// scripts read is set here, and prefabs are inactive objects of the scene.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Shared templates that Tank, Tower, Player and the others wire into their scripts. Prefabs
	/// rebuilds them at the start of each combat scene, so it must run before those helpers, or
	/// they read the previous scene's objects or null.
	/// </summary>
	static GameObject effect, bullet, superBomb, drone;

	/// <summary>
	/// Must run before any scene is loaded, since Engine looks builders up by name. It adds eight:
	/// main_menu, enemy_types, training (Level 0) and level_1 to level_5.
	/// </summary>
	public static void Register () {
		Engine.RegisterScene ("main_menu", MainMenu);
		Engine.RegisterScene ("enemy_types", EnemyTypes);
		Engine.RegisterScene ("training", () => Level (0));
		for (int i = 1; i <= 5; i++) {
			// A fresh copy on each pass. A C# for variable is one shared variable, so lambdas that
			// captured i directly would all build Level (6) once the loop ends.
			int level = i;
			Engine.RegisterScene ("level_" + level, () => Level (level));
		}
	}

	static void MainMenu () {
		// The menu builds no prefabs, so the shared template fields are not rebuilt here.
		GameObject master = Make ("GameMaster", Vector3.zero);
		master.AddComponent<AudioSource> ();
		master.AddComponent<GameMaster> ();
		Label ("StartGame", null, "Start");
		Label ("ExitGame", null, "Exit");
	}

	static void EnemyTypes () {
		// Prefabs comes first because Tank, HeavyTank, Tower and AirTank read bullet, drone,
		// effect and superBomb.
		Prefabs ();
		GameObject room = Make ("SpawnPoint", Vector3.zero);
		room.AddComponent<AudioSource> ();
		SpawnPoint spawn = room.AddComponent<SpawnPoint> ();
		spawn.myCamera = Make ("Camera", new Vector3 (0, 5, -10));
		spawn.spawnLocation = Make ("SpawnLocation", Vector3.zero);
		spawn.camPosition1 = Make ("CamPosition1", new Vector3 (0, 5, -10)).transform;
		spawn.camPosition2 = Make ("CamPosition2", new Vector3 (0, 8, -16)).transform;
		spawn.rotateCamera = true;
		// Each unit is built live at the origin. The loop below deactivates all six, and Engine's
		// LoadScene wakes objects only after the builder returns, so these are never woken.
		spawn.prefab = new [] { Tank (Vector3.zero), HeavyTank (Vector3.zero), Tower ("Tower", Vector3.zero),
			Tower ("TowerWithHead", Vector3.zero), Tower ("TowerWithSuperBombs", Vector3.zero), AirTank (Vector3.zero) };
		foreach (GameObject prefab in spawn.prefab) {
			prefab.SetActive (false);
		}
		// One description per prefab, matched by index: entry 0 belongs to Tank and entry 5 to
		// AirTank. Keep both arrays in the same order.
		spawn.prefabDescription = new [] {
			"Tank: chases you within 15 m and fires a red bullet every second.",
			"Heavy tank: fires a burst from both barrels every 3 seconds, 20 damage a bullet; it leaves a drone as a gift.",
			"Tower: spins, and fires from every side when you come near.",
			"Tower with head: its head aims at you and fires a fast green bullet.",
			"Tower with super bombs: its head fires super bombs every 10 seconds.",
			"Air tank: hovers, and fires fast green bullets from 25 m." };
		spawn.txtPrefabDescription = Label ("Description", null, "");
		// Clip names follow the prefab names in the same order: voice_Tank, voice_HeavyTank,
		// voice_Tower, voice_TowerWithHead, voice_TowerWithSuperBombs, voice_AirTank.
		spawn.prefabClips = spawn.prefab.Select (p => Clip ("voice_" + p.name)).ToArray ();
		spawn.PLAY_VOICE_OVER = true;
		Label ("PreviousItem", null, "<");
		Label ("NextItem", null, ">");
		Label ("EndInfoRoom", null, "Training");
		Label ("GotoMainMenu", null, "Main menu");
	}

	// training (0) has one tank and a tutorial; the levels add a tower, then a heavy tank, an air tank and the two upgraded towers
	static void Level (int level) {
		Prefabs ();
		// Player reads bullet and drone, so it follows Prefabs. Enemies sit 25 m apart along z:
		// level 3 gives a tank at 20, a tower at 45, a heavy tank at 70 and an air tank at 95, 1 m
		// higher.
		PlayerControllerQUARELOR player = Player ();
		Tank (new Vector3 (0, 0.25f, 20));
		// Training stops after the tutorial, so it gets no tower, health package or barricade.
		if (level == 0) {
			Tutorial (player);
			return;
		}
		Tower ("Tower", new Vector3 (0, 0.25f, 45));
		if (level >= 2) {
			HeavyTank (new Vector3 (0, 0.25f, 70));
		}
		if (level >= 3) {
			AirTank (new Vector3 (0, 1.25f, 95));
		}
		if (level >= 4) {
			Tower ("TowerWithHead", new Vector3 (0, 0.25f, 120));
		}
		if (level >= 5) {
			Tower ("TowerWithSuperBombs", new Vector3 (0, 0.25f, 145));
		}
		GameObject package = Make ("HealthPackage", new Vector3 (-3, 0.25f, 10));
		// The package is not a trigger, so Engine sends OnCollisionEnter when the player's 1 m
		// sphere comes within 1.5 m of its centre.
		Sphere (package, 0.5f, false);
		PackageQUARELOR heal = package.AddComponent<PackageQUARELOR> ();
		heal.PLAYER_PACKAGE = true;
		heal.healFX = effect;
		heal.HEALTH = 25;
		// A 2 m trigger zone. The barricade it is given is a bare object 2 m nearer the start,
		// with no collider.
		GameObject zone = Make ("BarricadeZone", new Vector3 (-8, 0.25f, 8));
		Sphere (zone, 2, true);
		zone.AddComponent<PlayerBaracadeQUARELOR> ().barracade = Make ("Barricade", new Vector3 (-8, 0.25f, 6));
	}

	static void Prefabs () {
		// effect and bullet are built first because superBomb and drone take them.
		effect = Prefab ("Effect");
		bullet = Bullet ("Bullet", 10);
		superBomb = Prefab ("SuperBomb");
		// Tagged like an ordinary bullet, but it carries SuperBombQUARELOR and has no
		// MeshRenderer.
		superBomb.tag = "Bullet";
		Sphere (superBomb, 0.4f, false);
		superBomb.AddComponent<Rigidbody> ();
		superBomb.AddComponent<SuperBombQUARELOR> ().superBombFX = effect;
		drone = Prefab ("Drone");
		Sphere (drone, 0.5f, false);
		drone.AddComponent<NavMeshAgent> ().speed = 5;
		PlayerDroneQUARELOR playerDrone = drone.AddComponent<PlayerDroneQUARELOR> ();
		playerDrone.bulletPrefab = bullet;
		// The drone fires from 1 m ahead, which clears its own 0.5 m radius plus the bullet's 0.2
		// m.
		playerDrone.bulletSpawn = Spawn (drone.transform, new Vector3 (0, 0, 1), 0);
	}

	static PlayerControllerQUARELOR Player () {
		// The player's health does not destroy it on death, unlike every enemy Unit.
		GameObject tank = Unit ("Player", new Vector3 (0, 0.25f, 0), "Player", 1, false);
		PlayerControllerQUARELOR player = tank.AddComponent<PlayerControllerQUARELOR> ();
		player.bulletPrefab = bullet;
		player.bulletSpawn = Spawn (tank.transform, new Vector3 (0, 0, 1.6f), 0);
		player.dronePrefab = drone;
		player.playerDroneSP = Spawn (tank.transform, new Vector3 (2.5f, 0, 0), 0);
		player.soundFX = new [] { Clip ("hit"), Clip ("hit_low_health"), Clip ("engine_idle"), Clip ("engine_moving") };
		player.txtCurrentLevel = Label ("Level", null, "");
		player.txtNumberOfLifes = Label ("Lives", null, "");
		player.txtLevelTime = Label ("Time", null, "");
		player.txtNumberofEnemyTanks = Label ("Tanks", null, "");
		player.txtNumberOfEnemyTowers = Label ("Towers", null, "");
		player.txtScore = Label ("Kills", null, "");
		player.txtDied = Label ("Deaths", null, "");
		player.txtNumberOfBombsUsed = Label ("Bombs", null, "");
		player.txtBulletReloadTime = Label ("Reload", null, "");
		// Four root objects, Rank1 to Rank4, each with an Image and a Text showing *. Only the
		// Images go to imgRank1 to imgRank4, in order.
		Image[] ranks = Enumerable.Range (1, 4).Select (i => new GameObject ("Rank" + i, typeof (RectTransform), typeof (Image), typeof (Text))).Select (r => {
			r.GetComponent<Text> ().text = "*";
			return r.GetComponent<Image> ();
		}).ToArray ();
		player.imgRank1 = ranks [0];
		player.imgRank2 = ranks [1];
		player.imgRank3 = ranks [2];
		player.imgRank4 = ranks [3];
		// The Controls panel starts inactive, and so do its child labels. The Objective, Settings
		// and PlayAgain panels below start active.
		player.panelAndoird = Panel ("Controls", false);
		Label ("ReleaseDrone", player.panelAndoird, "Drones");
		player.txtNumberofDronesAvailable = Label ("DronesLeft", player.panelAndoird, "");
		Label ("ReleaseBomb", player.panelAndoird, "Bomb");
		Label ("PauseGame", player.panelAndoird, "Pause");
		// Button gives an object named CallForHelpButton. Its child label, named CallForHelp,
		// carries the text.
		player.butHelp = Button ("CallForHelp", "Call for help");
		player.butBomber = Button ("DeployBomber", "");
		player.bomber = Prefab ("Bomber");
		// The bomber's bomb is its own bullet template with damage 50, against 10 for the shared
		// bullet.
		player.bomber.AddComponent<BomberController> ().bombPrefab = Bullet ("Bomb", 50);
		player.panelObjective = Panel ("ObjectivePanel", true);
		player.lblLevelObjective = Label ("Objective", player.panelObjective, "");
		player.txtOKButton = Label ("StartLevel", player.panelObjective, "OK");
		player.panelSettings = Panel ("SettingsPanel", true);
		Label ("ResumeGame", player.panelSettings, "Resume");
		Label ("GotoMainMenu", player.panelSettings, "Main menu");
		Label ("ExitGame", player.panelSettings, "Exit");
		player.panelPlayAgain = Panel ("PlayAgainPanel", true);
		Label ("ReStartLevel", player.panelPlayAgain, "No lives left: play again");
		return player;
	}

	static void Tutorial (PlayerControllerQUARELOR player) {
		player.TutorialController = Make ("TutorialController", Vector3.zero);
		TutorialControllerQUARELOR tutorial = player.TutorialController.AddComponent<TutorialControllerQUARELOR> ();
		tutorial.panelInfo = Panel ("TutorialPanel", false);
		tutorial.lblInfo = Label ("Tutorial", tutorial.panelInfo, "");
		// The trigger lies 5 m ahead of the player, before the tank at 20 m. With radii of 1 and
		// 1, the player sets off OnTriggerEnter within 2 m of it.
		GameObject trigger = Make ("TUTORIAL_DRIVE", new Vector3 (0, 0.25f, 5));
		Sphere (trigger, 1, true);
		trigger.AddComponent<TutorialQUARELOR> ().information = "Tilt forward to drive, left or right to turn, tap to fire. Destroy the tank ahead!";
		Label ("QuitTraining", null, "Skip training");
	}

	static GameObject Tank (Vector3 at) {
		GameObject tank = Unit ("Tank", at, "Enemy", 1, true);
		tank.AddComponent<NavMeshAgent> ();
		EnemyControllerQUARELOR enemy = tank.AddComponent<EnemyControllerQUARELOR> ();
		enemy.bulletPrefab = bullet;
		// The spawn is 1.6 m ahead, beyond the tank's 1 m radius plus the bullet's 0.2 m, so a new
		// shot does not overlap its own tank.
		enemy.bulletSpawn = Spawn (tank.transform, new Vector3 (0, 0, 1.6f), 0);
		enemy.soundFX = new [] { Clip ("hit") };
		return tank;
	}

	static GameObject HeavyTank (Vector3 at) {
		// Radius 1.2. Both barrels sit 0.5 m to each side and 1.8 m ahead, about 1.87 m from the
		// centre, which clears 1.2 + 0.2.
		GameObject tank = Unit ("HeavyTank", at, "Enemy", 1.2f, true);
		tank.AddComponent<NavMeshAgent> ();
		EnemyControllerQUARELOR2 enemy = tank.AddComponent<EnemyControllerQUARELOR2> ();
		enemy.bulletPrefab = bullet;
		enemy.bulletSpawn = new [] { Spawn (tank.transform, new Vector3 (-0.5f, 0, 1.8f), 0), Spawn (tank.transform, new Vector3 (0.5f, 0, 1.8f), 0) };
		enemy.HAVE_GIFT = true;
		enemy.gift = drone;
		enemy.giftFX = effect;
		enemy.deathFX = effect;
		return tank;
	}

	static GameObject AirTank (Vector3 at) {
		// Built like Tank but with EnemyAirTankControllerQUARELOR. Its height comes from the y
		// that Level passes in.
		GameObject tank = Unit ("AirTank", at, "Enemy", 1, true);
		tank.AddComponent<NavMeshAgent> ();
		EnemyAirTankControllerQUARELOR enemy = tank.AddComponent<EnemyAirTankControllerQUARELOR> ();
		enemy.bulletPrefab = bullet;
		enemy.bulletSpawn = Spawn (tank.transform, new Vector3 (0, 0, 1.6f), 0);
		enemy.soundFX = new [] { Clip ("hit") };
		return tank;
	}

	// a plain tower leaves a gift; "TowerWithHead" aims its head, "TowerWithSuperBombs" fires super bombs from it too
	static GameObject Tower (string name, Vector3 at) {
		GameObject tower = Unit (name, at, "EnemyTower", 1.5f, true);
		EnemyTowerQUARELOR enemy = tower.AddComponent<EnemyTowerQUARELOR> ();
		enemy.bulletPrefab = bullet;
		// Four outward spawns 2 m from the centre, each turned by its yaw: yaw 90 rotates (0, 0,
		// 2) to (2, 0, 0). 2 m clears the 1.5 m radius plus 0.2 m.
		enemy.bulletSpawn = new [] { 0, 90, 180, 270 }.Select (yaw => Spawn (tower.transform, Quaternion.Euler (0, yaw, 0) * new Vector3 (0, 0, 2), yaw)).ToArray ();
		// The head and the super bomb spawns are built for every name, and only the flags differ:
		// HAVE_GIFT only for Tower, TOWER2 for the other two, TOWER3 only for TowerWithSuperBombs.
		enemy.HAVE_GIFT = name == "Tower";
		enemy.gift = drone;
		enemy.giftFX = effect;
		enemy.deathFX = effect;
		enemy.TOWER2 = name != "Tower";
		// The head is a child 1 m above the tower's centre, so its spawns move and turn with the
		// head.
		enemy.towerHead = Make ("Head", new Vector3 (0, 1, 0), tower.transform);
		enemy.towerHeadBulletSpawn = new [] { Spawn (enemy.towerHead.transform, new Vector3 (0, 0, 2), 0) };
		enemy.TOWER3 = name == "TowerWithSuperBombs";
		enemy.towerHeadSuperBomb = new [] { Spawn (enemy.towerHead.transform, new Vector3 (-0.6f, 0, 2), 0), Spawn (enemy.towerHead.transform, new Vector3 (0.6f, 0, 2), 0) };
		enemy.SuperBombPrefab = superBomb;
		return tower;
	}

	// a sphere with health and a health bar
	static GameObject Unit (string name, Vector3 at, string tag, float radius, bool destroyOnDeath) {
		GameObject unit = Make (name, at);
		unit.tag = tag;
		Sphere (unit, radius, false);
		unit.AddComponent<AudioSource> ();
		HealthQUARELOR health = unit.AddComponent<HealthQUARELOR> ();
		health.destroyOnDeath = destroyOnDeath;
		// The cast holds because the object is created with a RectTransform. The bar is sized
		// maxHealth wide and 10 high.
		health.healthBar = (RectTransform)new GameObject ("HealthBar", typeof (RectTransform)).transform;
		health.healthBar.parent = unit.transform;
		health.healthBar.sizeDelta = new Vector2 (HealthQUARELOR.maxHealth, 10);
		return unit;
	}

	static GameObject Bullet (string name, int damage) {
		GameObject shot = Prefab (name);
		shot.tag = "Bullet";
		Sphere (shot, 0.2f, false);
		shot.AddComponent<Rigidbody> ();
		shot.AddComponent<MeshRenderer> ();
		BulletQUARELOR script = shot.AddComponent<BulletQUARELOR> ();
		// Each call makes its own MissEffect and HitEffect templates, so Bullet and Bomb do not
		// share them.
		script.rainBowFX = Prefab ("MissEffect");
		script.chaosFX = Prefab ("HitEffect");
		script.DAMAGE = damage;
		return shot;
	}

	static GameObject Make (string name, Vector3 localPosition, Transform parent = null) {
		GameObject go = new GameObject (name);
		// The parent is set before the position, so the position is local to the parent; with a
		// null parent it is a world position.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Prefab (string name) {
		GameObject prefab = Make (name, Vector3.zero);
		// Inactive, so Engine never wakes or updates it. Copies made by Engine.Instantiate come
		// out active.
		prefab.SetActive (false);
		return prefab;
	}

	static Transform Spawn (Transform parent, Vector3 localPosition, float yaw) {
		Transform spawn = Make ("BulletSpawn", localPosition, parent).transform;
		// yaw is in degrees about the y axis, relative to the parent.
		spawn.localRotation = Quaternion.Euler (0, yaw, 0);
		return spawn;
	}

	static void Sphere (GameObject go, float radius, bool trigger) {
		// In this engine every Collider is a sphere. On overlap, a trigger gives OnTriggerEnter
		// and a non-trigger gives OnCollisionEnter.
		Collider sphere = go.AddComponent<Collider> ();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
	}

	static AudioClip Clip (string name) {
		// A clip with only a name and no sound data.
		return new AudioClip { name = name };
	}

	static Text Label (string name, Transform parent, string text) {
		GameObject label = new GameObject (name, typeof (RectTransform), typeof (Text));
		// A null parent leaves the label as a root object.
		label.transform.parent = parent;
		label.GetComponent<Text> ().text = text;
		return label.GetComponent<Text> ();
	}

	static RectTransform Panel (string name, bool active) {
		GameObject panel = new GameObject (name, typeof (RectTransform));
		panel.SetActive (active);
		return (RectTransform)panel.transform;
	}

	static Button Button (string method, string text) {
		// The object is named method + "Button" and has an Animator. Its child label takes the
		// bare method name.
		GameObject button = new GameObject (method + "Button", typeof (RectTransform), typeof (Button), typeof (Animator));
		Label (method, button.transform, text);
		return button.GetComponent<Button> ();
	}
}
