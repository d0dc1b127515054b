/*
 * Steers a player drone: each frame it takes the nearest object tagged Enemy or EnemyTower, faces
 * it, has its NavMeshAgent close to 5 units, and fires at most once a second within 15. A gift
 * drone skips all this and only waits for a Player to run into it, then gives one drone.
 */
using System.Linq;
using UnityEngine;

public class PlayerDroneQUARELOR : MonoBehaviour {

	public GameObject bulletPrefab;
	public Transform bulletSpawn;

	public GameObject enemyToAttack;
	/// <summary>
	/// Time.time after which the next shot may fire; it starts at 0, so the first shot goes at
	/// once.
	/// </summary>
	private float coolOffTime;
	private NavMeshAgent nav;
	public bool GIFT;

	// Use this for initialization
	void Start () {
		nav = this.GetComponent <NavMeshAgent> ();
	}

	// Update is called once per frame
	void Update () {
		if (GIFT) {
			return;
		}

		// find the closest enemy or tower
		float tmpDistance = 100;
		enemyToAttack = null;
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag ("Enemy").Concat (GameObject.FindGameObjectsWithTag ("EnemyTower"))) {
			float dist = Vector3.Distance (this.transform.position, enemy.transform.position);
			if (dist < tmpDistance) {
				tmpDistance = dist;
				enemyToAttack = enemy;
			}
		}

		if (enemyToAttack != null) {
			transform.LookAt (enemyToAttack.transform);
			if (tmpDistance > 5.0f) {
				nav.SetDestination (enemyToAttack.transform.position);
			}
			else {
				nav.SetDestination (this.transform.position);
			}

			if (tmpDistance < 15.0f && coolOffTime < Time.time) {
				CmdFire ();
				coolOffTime = Time.time + 1;
			}
		}
	}

	void CmdFire () {
		var bullet = Instantiate (bulletPrefab, bulletSpawn.position, bulletSpawn.rotation);
		bullet.GetComponent <Rigidbody> ().velocity = bullet.transform.forward * 13.0f;
		bullet.GetComponent <MeshRenderer> ().material.color = Color.blue;
		Destroy (bullet, 2.0f);
	}

	// a gift gives the player who runs into it one more drone
	void OnCollisionEnter (Collision collision) {
		if (GIFT && collision.transform.tag.Equals ("Player")) {
			collision.transform.GetComponent <PlayerControllerQUARELOR> ().AddDones (1);
			Destroy (gameObject);
		}
	}
}
