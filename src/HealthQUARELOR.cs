/*
 * Tracks hit points for players and enemies and keeps healthBar's width equal to currentHealth.
 * When health reaches 0, TakeDamage destroys objects marked destroyOnDeath after calling their
 * Death handler. Any other object is treated as a player: it respawns at the origin with full
 * health and one life fewer. PickUpPackage heals by passing a negative amount to TakeDamage and
 * then caps health at maxHealth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealthQUARELOR : MonoBehaviour {

	public const int maxHealth = 100;
	public RectTransform healthBar;
	public bool destroyOnDeath;
	
	public int currentHealth = maxHealth;

	// Use this for initialization
	public void Start () {

	}
	
	// Update is called once per frame
	public void Update () {
		// Bar width in UI units equals current health, so 100 health gives a bar 100 wide.
		healthBar.sizeDelta = new Vector2 (currentHealth, healthBar.sizeDelta.y);
	}

	public void TakeDamage(int amount) {
		currentHealth -= amount;

		if (currentHealth <= 0) {

			if (destroyOnDeath) {

				// Death spawns effects and gifts from the dying object's position, so it runs
				// before Destroy.
				if (transform.GetComponent <EnemyTowerQUARELOR> () != null) {
					transform.GetComponent <EnemyTowerQUARELOR> ().Death ();
					StartCoroutine(WaitFor());
				}
				if (transform.GetComponent <EnemyControllerQUARELOR2> () != null) {
					transform.GetComponent <EnemyControllerQUARELOR2> ().Death ();
				}
				
				Destroy(gameObject);
			}

			else {
				currentHealth = maxHealth;
				PlayerControllerQUARELOR player = transform.GetComponent<PlayerControllerQUARELOR> ();
				// Objects without destroyOnDeath must carry PlayerControllerQUARELOR.
				player.NUM_OF_LIFE--;
				player.numberOfDeath++;

				transform.position = new Vector3(0, 0.25f, 0);
			}
		}

		healthBar.sizeDelta = new Vector2 (currentHealth, healthBar.sizeDelta.y);
	}

	IEnumerator WaitFor () {
		yield return new WaitForSeconds (1.0f);
	}

	public void PickUpPackage(PackageQUARELOR p) {
		TakeDamage (-p.HEALTH);
		if (currentHealth >= maxHealth) {
			currentHealth = maxHealth;
		}
		healthBar.sizeDelta = new Vector2 (currentHealth, healthBar.sizeDelta.y);
	}
}
