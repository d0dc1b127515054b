/*
 * Controls an enemy that tracks the nearest Player like the other controllers but fires a
 * staggered volley from several spawn points and can drop a gift when it dies. When INFO_ROOM is
 * not set, Update checks range against SIGHT_FIELD and line of sight before it chases and starts a
 * volley every reloadTime seconds. CmdFire runs as a coroutine, so shots within one volley are
 * half a second apart. HealthQUARELOR calls Death before it destroys the object, and Death spawns
 * the death effect and, when HAVE_GIFT is set, the gift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyControllerQUARELOR2 : MonoBehaviour {

	public GameObject bulletPrefab;
	public Transform[] bulletSpawn;
	
	public GameObject[] listOfPlayers;
	public GameObject playerToAttack;
	private float coolOffTime;
	public bool playerInSight;
	private HealthQUARELOR myHealth;

	public bool HAVE_GIFT;
	public GameObject gift;
	public GameObject giftFX;
	public GameObject deathFX;

	private NavMeshAgent nav;
	public float distance = 1000.0f;
	public AudioClip[] soundFX;
	private AudioSource myAudio;

	/// <summary>
	/// This is the time from the start of one volley to the start of the next. With eight spawn
	/// points, the last shot comes 3.5 s after the first, after the next volley has already begun.
	/// </summary>
	private float reloadTime = 3.0f;
	public float SIGHT_FIELD = 15.0f;
	public bool INFO_ROOM;

	// Use this for initialization
	void Start () {
		nav = this.GetComponent <NavMeshAgent> ();
		playerInSight = false;
		myAudio = this.GetComponent <AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (INFO_ROOM) {
			transform.Rotate (Vector3.up, 1);
			if (coolOffTime < Time.time) {
				// StartCoroutine is required because CmdFire yields; calling it directly would
				// only create the iterator and fire nothing.
				StartCoroutine (CmdFire ());
				coolOffTime = Time.time + reloadTime;
			}
			return;
		}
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
			
			if (playerToAttack != null) {
				Vector3 toTarget = (playerToAttack.transform.position - transform.position);
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (toTarget), 0.1f);
				float playerToEnemyDistance = Vector3.Distance (transform.position, playerToAttack.transform.position);
				
				// SIGHT_FIELD is set per instance, unlike the fixed ranges in the other enemy
				// controllers.
				if (playerToEnemyDistance < SIGHT_FIELD) {
					Debug.DrawRay (transform.position, toTarget.normalized * 10, Color.magenta);
					RaycastHit hit;
					if (Physics.Raycast (transform.position, toTarget.normalized * 10, out hit)) {
						if (hit.collider.gameObject.tag.Equals ("Player")) {
							playerInSight = true;
							playerToAttack = hit.collider.gameObject;
						} else {
							playerInSight = false;
						}
					}
					if (playerInSight) {			
						if (playerToEnemyDistance > 5.0f) {
							nav.SetDestination (playerToAttack.transform.position);
						}
						else {
							nav.SetDestination (this.transform.position);
						}
						
						
						if (coolOffTime < Time.time) {
							StartCoroutine (CmdFire ());
							coolOffTime = Time.time + reloadTime;
						}
					}
				}
			}
		}
	}
	

	IEnumerator CmdFire () {
		// An empty bulletSpawn array makes the volley fire nothing.
		for (int i = 0; i < bulletSpawn.Length; i++) {
			var bullet = Instantiate (bulletPrefab, bulletSpawn [i].position, bulletSpawn [i].rotation);
			bullet.GetComponent <Rigidbody> ().velocity = bullet.transform.forward * 13.0f;
			bullet.GetComponent <MeshRenderer> ().material.color = Color.green;
			BulletQUARELOR enemyBullet = bullet.GetComponent <BulletQUARELOR> ();
			// Sets DAMAGE on the spawned copy only, so this enemy's bullets hit for 20 whatever
			// the prefab holds.
			enemyBullet.DAMAGE = 20;
			Destroy (bullet, 2.0f);
			yield return new WaitForSeconds (0.5f);
		}
	}

	public void Death() {
		Instantiate (deathFX, transform.position, transform.rotation);
		if (HAVE_GIFT) {
			// The gift effect is placed at a fixed height of 1, while the gift itself spawns at
			// the enemy's own position.
			Instantiate (giftFX, new Vector3(transform.position.x, 1, transform.position.z), transform.rotation);
			GameObject giftObject = Instantiate (gift, transform.position, transform.rotation);
			PlayerDroneQUARELOR giftDrone = giftObject.GetComponent <PlayerDroneQUARELOR> ();
			// The gift prefab must carry PlayerDroneQUARELOR, whose GIFT flag is set here.
			giftDrone.GIFT = true;
		}
	}
}
