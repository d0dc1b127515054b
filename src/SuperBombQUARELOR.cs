/*
 * On a collision it hurts any HealthQUARELOR hit by DAMAGE unless INFO_ROOM is set, then spawns
 * its effect at the first contact and destroys itself.
 */
using UnityEngine;

public class SuperBombQUARELOR : MonoBehaviour {

	public GameObject superBombFX;
	public int DAMAGE = 30 ;
	public bool INFO_ROOM;

	void OnCollisionEnter (Collision collision) {
		HealthQUARELOR health = collision.gameObject.GetComponent <HealthQUARELOR> ();
		if (health != null && !INFO_ROOM) {
			health.TakeDamage (DAMAGE);
		}
		Instantiate (superBombFX, collision.contacts[0].point, collision.transform.rotation);
		Destroy (gameObject);
	}
}
