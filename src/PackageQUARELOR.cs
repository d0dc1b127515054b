/*
 * Acts as a health pickup on the first collision with an object tagged for it. With PLAYER_PACKAGE
 * set, only a Player is healed. Otherwise an Enemy is healed, while a Player loses HEALTH instead.
 * The package is destroyed only when one of those tags is hit.
 */
using UnityEngine;

public class PackageQUARELOR : MonoBehaviour {

	public bool PLAYER_PACKAGE;
	public GameObject healFX;
	
	public int HEALTH = 10 ;

	void OnCollisionEnter (Collision collision) {
		PackageQUARELOR package = new PackageQUARELOR();
		package.HEALTH = HEALTH;
		if (PLAYER_PACKAGE) {
			if (collision.transform.tag.Equals ("Player")) {
				Instantiate (healFX, collision.transform.position, collision.transform.rotation);
				HealthQUARELOR health = collision.transform.GetComponent <HealthQUARELOR> ();
				health.PickUpPackage (package);
				Destroy (transform.gameObject);
			}
		} else if (collision.transform.tag.Equals ("Enemy")) {
			HealthQUARELOR health = collision.transform.GetComponent <HealthQUARELOR> ();
			health.PickUpPackage (package);
			Destroy (transform.gameObject);
		}  else if (collision.transform.tag.Equals ("Player")) {
			Instantiate (healFX, collision.transform.position, collision.transform.rotation);
			package.HEALTH = -HEALTH;
			HealthQUARELOR health = collision.transform.GetComponent <HealthQUARELOR> ();
			health.PickUpPackage (package);
			Destroy (transform.gameObject);
		} 
	}
}
