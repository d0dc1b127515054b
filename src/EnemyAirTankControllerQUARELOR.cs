/*
 * Drives a flying enemy that hunts the nearest object tagged Player. With INFO_ROOM set, each
 * Update only spins the enemy and fires once a second. Otherwise it picks the closest player,
 * turns toward it and, inside 25 units, casts a ray to check line of sight. A visible target is
 * chased to within 5 units and shot every 2 seconds. CmdFire launches a green bullet that lives
 * for 2 seconds, and any collision with a Bullet-tagged object plays the first sound clip.
 */
using UnityEngine;

public class EnemyAirTankControllerQUARELOR : MonoBehaviour {

	public GameObject bulletPrefab;
	public Transform bulletSpawn;
	
	public GameObject[] listOfPlayers;
	public GameObject playerToAttack;
	/// <summary>
	/// Time.time before which no new shot may fire; it starts at 0, so the first check fires at
	/// once.
	/// </summary>
	private float coolOffTime;
	public bool playerInSight;
	private NavMeshAgent nav;
	public float distance = 1000.0f;
	public AudioClip[] soundFX;
	private AudioSource myAudio;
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
				CmdFire ();
				coolOffTime = Time.time + 1;
			}
			return;
		}

		listOfPlayers = GameObject.FindGameObjectsWithTag ("Player");
		if (listOfPlayers.Length > 0) {
			// find the closest one 
			float tmpDistance = 100;
			
			// The search starts at 100, so players 100 units or more away are never picked, and
			// playerToAttack keeps last frame's target when nobody is nearer.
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
				
				if (playerToEnemyDistance < 25.0f) {
					Debug.DrawRay (transform.position, toTarget.normalized * 10, Color.magenta);
					RaycastHit hit;
					// The ray has no maximum distance, so the 10 scaling only sets the drawn
					// length; when nothing is hit, playerInSight keeps its previous value.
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
							// Beyond 5 units the agent heads for the player; closer than that its
							// destination is its own position, which stops it in place.
							nav.SetDestination (playerToAttack.transform.position);
						}
						else {
							nav.SetDestination (this.transform.position);
						}
						
						if (coolOffTime < Time.time) {
							CmdFire ();
							coolOffTime = Time.time + 2;
						}
					}
				}
			}
		}
	}
	
	void CmdFire () {
		var bullet = Instantiate (bulletPrefab, bulletSpawn.position, bulletSpawn.rotation);
		// The bullet flies at 23 units per second along the spawn point's forward axis.
		bullet.GetComponent <Rigidbody> ().velocity = bullet.transform.forward * 23.0f;
		bullet.GetComponent <MeshRenderer> ().material.color = Color.green;
		Destroy (bullet, 2.0f);
	}
	
	void OnCollisionEnter (Collision collision) {
		if (collision.transform.tag.Equals ("Bullet")) {
			myAudio.PlayOneShot (soundFX [0], 0.5f);
		}
	}
}
