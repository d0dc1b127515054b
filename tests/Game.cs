// Starts the scenes that the example builds and runs their frames as its host does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// All state is static, so tests must not run in parallel; the assembly attribute above turns that
/// off.
/// </summary>
static class Game {

	public static void Load (string scene) {
		// Clears what earlier tests left before loading.
		Engine.Reset ();
		Scenes.Register ();
		SceneManager.LoadScene (scene);
		// One frame after loading, as the example does.
		Engine.Step (Program.FRAME);
	}

	// loads a level and dismisses its objective panel
	public static PlayerControllerQUARELOR Play (string scene) {
		Load (scene);
		Program.Run ("click StartLevel");
		return Find<PlayerControllerQUARELOR> ();
	}

	public static void Wait (float seconds) {
		Shots (seconds);
	}

	// runs the frames; returns the bullets that appeared meanwhile
	public static List<GameObject> Shots (float seconds) {
		// Bullets active before the call are skipped through "before". A bullet living several
		// frames is added only once.
		var bullets = Engine.Objects.Where (o => o.name == "Bullet" && o.activeSelf).ToList ();
		int before = bullets.Count;
		// The same rounding as "wait": 50 frames a second.
		for (int i = 0; i < Math.Round (seconds / Program.FRAME); i++) {
			Engine.Step (Program.FRAME);
			bullets.AddRange (Engine.Objects.Where (o => o.name == "Bullet" && o.activeSelf && !bullets.Contains (o)));
		}
		return bullets.Skip (before).ToList ();
	}

	public static T Find<T> (string name = null) where T : class {
		// The first active match in Engine.Objects order. First throws if there is none.
		return Engine.Objects.Where (o => o.activeInHierarchy && (name == null || o.name == name)).Select (o => o.GetComponent<T> ()).First (c => c != null);
	}

	public static int Count (string name) {
		return Engine.Objects.Count (o => o.activeInHierarchy && o.name == name);
	}

	// every enemy and tower takes a deadly hit; returns how many there were
	public static int KillAll () {
		// The list is taken before any damage, so the count covers every target present at the
		// start.
		var targets = Engine.Objects.Where (o => o.tag == "Enemy" || o.tag == "EnemyTower").ToList ();
		foreach (GameObject target in targets) {
			target.GetComponent<HealthQUARELOR> ().TakeDamage (HealthQUARELOR.maxHealth);
		}
		return targets.Count;
	}

	public static string Screen { get { return Program.Screen (); } }
	public static string Scene { get { return SceneManager.GetActiveScene ().name; } }
}
