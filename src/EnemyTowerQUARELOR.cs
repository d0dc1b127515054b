/*
 * Runs a stationary tower enemy that spins and fires red volleys from all of its bulletSpawn
 * points, with faster volleys and spin as its health changes. TOWER2 adds a towerHead that looks
 * at the target and fires green shots every 1.5 s. TOWER3 adds super bombs every 10 seconds. Each
 * weapon has its own cool-off timer, while reloadTime is a shared scratch value overwritten just
 * before each timer is set. With INFO_ROOM set, all enabled weapons fire on their timers with no
 * target. Otherwise they fire only while the nearest player is within SIGHT_FIELD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTowerQUARELOR : MonoBehaviour {

	public GameObject bulletPrefab;
	public Transform[] bulletSpawn;
	
	public GameObject[] listOfPlayers;
	public GameObject playerToAttack;
	private float coolOffTime;
	public bool playerInSight;
	/// <summary>
	/// This value is read every frame for spin speed and fire interval, so the object needs a
	/// HealthQUARELOR component.
	/// </summary>
	private HealthQUARELOR myHealth;

	public bool HAVE_GIFT;
	public GameObject gift;

	public GameObject giftFX;
	public GameObject deathFX;
	public float distance = 1000.0f;
	/// <summary>
	/// Every branch assigns reloadTime before using it, so the 5 set here is never used as an
	/// interval.
	/// </summary>
	private float reloadTime = 5.0f;
	public float SIGHT_FIELD = 15.0f;
	public bool TOWER2;
	public GameObject towerHead;
	public Transform[] towerHeadBulletSpawn;
	/// <summary>
	/// Time.time before which the head may not fire again; it is separate from the body's
	/// coolOffTime.
	/// </summary>
	private float towerCoolOffTime;

	public bool TOWER3;
	public Transform[] towerHeadSuperBomb;
	/// <summary>
	/// Time.time before which no new super bomb may launch.
	/// </summary>
	private float superBombCoolOffTime;
	public GameObject SuperBombPrefab;
	public bool INFO_ROOM;
	
	// Use this for initialization
	void Start () {
		playerInSight = false;
		myHealth = this.GetComponent <HealthQUARELOR> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (INFO_ROOM) {
			transform.Rotate (Vector3.up, 1);
			if (TOWER2 && towerCoolOffTime < Time.time) {
				reloadTime = 1.5f;
				CmdTowerFire ();
				towerCoolOffTime = Time.time + reloadTime;
			}

			if (coolOffTime < Time.time) {
				// The interval is health times frame time: at 100 health and 60 fps (deltaTime ≈
				// 0.0167), volleys come every ≈1.67 s, and lower health fires faster.
				reloadTime = myHealth.currentHealth * Time.deltaTime;
				CmdFire ();
				coolOffTime = Time.time + reloadTime;
			}
			
			if (TOWER3 && superBombCoolOffTime < Time.time) {
				reloadTime = 10;
				CmdFireSuperBomb ();
				superBombCoolOffTime = Time.time + reloadTime;
			}
			return;
		}

		// Degrees per frame equal (currentHealth + 1) × deltaTime: at 100 health that is about 101
		// degrees per second, whatever the frame rate.
		transform.Rotate (Vector3.up, myHealth.currentHealth * Time.deltaTime + Time.deltaTime);
		
		listOfPlayers = GameObject.FindGameObjectsWithTag ("Player");
		if (listOfPlayers.Length > 0) {
			// find the closest one 
			float tmpDistance = 100;
			
			foreach (GameObject player in listOfPlayers) {
				float dist = Vector3.Distance (this.transform.position, player.transform.position);
				if (dist < tmpDistance) {
					tmpDistance = dist;
					playerToAttack = player;
				}
			}
			
			Vector3 toTarget = Vector3.zero;
			if (playerToAttack != null) {
				if (TOWER2) {
					// LookAt turns only the head; the body keeps its own spin.
					towerHead.transform.LookAt (playerToAttack.transform);
				}
				
				float playerToEnemyDistance = Vector3.Distance (transform.position, playerToAttack.transform.position);
				
				// Unlike the mobile enemies, firing here does not wait on playerInSight, only on
				// range.
				if (playerToEnemyDistance < SIGHT_FIELD) {
					if (TOWER2) {
						Debug.DrawRay (towerHead.transform.position, toTarget.normalized * 10, Color.magenta);
						RaycastHit hit;
						if (Physics.Raycast (towerHead.transform.position, toTarget.normalized * 10, out hit)) {
							if (hit.collider.gameObject.tag.Equals ("Player")) {
								playerInSight = true;
								playerToAttack = hit.collider.gameObject;
							} else {
								playerInSight = false;
							}
						}
					}
					if (TOWER2 && towerCoolOffTime < Time.time) {
						reloadTime = 1.5f;
						CmdTowerFire ();
						towerCoolOffTime = Time.time + reloadTime;
					}
					
					if (coolOffTime < Time.time) {
						reloadTime = myHealth.currentHealth * Time.deltaTime;
						CmdFire ();
						coolOffTime = Time.time + reloadTime;
					}
					
					if (TOWER3 && superBombCoolOffTime < Time.time) {
						reloadTime = 10;
						CmdFireSuperBomb ();
						superBombCoolOffTime = Time.time + reloadTime;
					}
				}
			}
		}
	}

	void CmdFire () {
		// All spawn points fire in the same frame at 6 units per second, so the spinning body
		// sprays the shots around the tower.
		for (int i = 0; i < bulletSpawn.Length; i++) {
			var bullet = Instantiate (bulletPrefab, bulletSpawn [i].position, bulletSpawn [i].rotation);
			bullet.GetComponent <Rigidbody> ().velocity = bullet.transform.forward * 6.0f;
			bullet.GetComponent <MeshRenderer> ().material.color = Color.red;
			Destroy (bullet, 2.0f);
		}
	}
	
	void CmdTowerFire () {
		// Only the first head spawn point is used, so the array needs at least one element when
		// TOWER2 is set.
		var bullet = Instantiate (bulletPrefab, towerHeadBulletSpawn [0].position, towerHeadBulletSpawn [0].rotation);
		bullet.GetComponent <Rigidbody> ().velocity = bullet.transform.forward * 13.0f;
		bullet.GetComponent <MeshRenderer> ().material.color = Color.green;
		Destroy (bullet, 2.0f);
	}
	
	void CmdFireSuperBomb () {
		for (int i = 0; i < towerHeadSuperBomb.Length; i++) {
			var bullet = Instantiate (SuperBombPrefab, towerHeadSuperBomb [i].position, towerHeadSuperBomb [i].rotation);
			bullet.GetComponent <Rigidbody> ().velocity = bullet.transform.forward * 13.0f;
			// SuperBombPrefab must carry SuperBombQUARELOR, and its INFO_ROOM flag is copied from
			// the tower.
			SuperBombQUARELOR superBomb = bullet.GetComponent <SuperBombQUARELOR> ();
			superBomb.INFO_ROOM = INFO_ROOM;
			// Bombs live 5 seconds, longer than the 2 seconds given to ordinary bullets.
			Destroy (bullet, 5.0f);
		}
	}

	IEnumerator WaitFor () {
		yield return new WaitForSeconds (2.0f);
	}

	public void Death() {
		Instantiate (deathFX, transform.position, transform.rotation);
		if (HAVE_GIFT) {
			Instantiate (giftFX, new Vector3(transform.position.x, 1, transform.position.z), transform.rotation);
			GameObject giftObject = Instantiate (gift, transform.position, transform.rotation);
			PlayerDroneQUARELOR giftDrone = giftObject.GetComponent <PlayerDroneQUARELOR> ();
			giftDrone.GIFT = true;
		}
	}
}
