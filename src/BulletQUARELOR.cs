/*
 * On its first collision the bullet spawns chaosFX and calls TakeDamage with DAMAGE if the hit
 * object has a HealthQUARELOR; otherwise it spawns rainBowFX. It is destroyed either way.
 */
using UnityEngine;

public class BulletQUARELOR : MonoBehaviour {

	public GameObject rainBowFX;
	public GameObject chaosFX;
	public int DAMAGE = 10 ;

	public void Start () {
		
	}

	void OnCollisionEnter (Collision collision) {
		GameObject other = collision.gameObject;
		HealthQUARELOR health = other.GetComponent <HealthQUARELOR> ();
		if (health != null) {
			// The effect appears at the first contact point and takes the hit object's rotation.
			Instantiate (chaosFX, collision.contacts[0].point, collision.transform.rotation);
			health.TakeDamage (DAMAGE);
		} 
		else {
			Instantiate (rainBowFX, collision.contacts[0].point, collision.transform.rotation);
		}
		Destroy (gameObject);
	}

}
