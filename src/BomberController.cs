/*
 * Each frame flies the bomber at its own height toward the point above tankPosition, or above
 * enemyPosition while FLY_OVER is set; on reaching the enemy it drops one bomb and heads back.
 */
using UnityEngine;

public class BomberController : MonoBehaviour {

	public Transform tankPosition;
	public Transform enemyPosition;
	public bool FLY_OVER;
	public GameObject bombPrefab;
	public float speed = 20.0f;

	// Update is called once per frame
	void Update () {
		// A lost enemy cancels the run, so the bomber returns to the tank.
		if (FLY_OVER && enemyPosition == null) {
			FLY_OVER = false;
		}
		Transform target = FLY_OVER ? enemyPosition : tankPosition;
		if (target == null) {
			return;
		}
		// fly at this height to above the target
		Vector3 above = new Vector3 (target.position.x, transform.position.y, target.position.z);
		transform.position = Vector3.MoveTowards (transform.position, above, speed * Time.deltaTime);
		if (FLY_OVER && Vector3.Distance (transform.position, above) < 0.1f) {
			CmdDropBomb ();
			FLY_OVER = false;
		}
	}

	void CmdDropBomb () {
		var bomb = Instantiate (bombPrefab, transform.position, transform.rotation);
		bomb.GetComponent <Rigidbody> ().velocity = Vector3.down * 20.0f;
		Destroy (bomb, 2.0f);
	}
}
