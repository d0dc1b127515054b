/*
 * Shows the barracade object for coolOff seconds after an Enemy-tagged collider enters this
 * trigger; each new entry restarts the timer.
 */
using UnityEngine;

public class PlayerBaracadeQUARELOR : MonoBehaviour {
	
	public GameObject barracade;
	private float coolOffTime;
	public float coolOff = 10.0f;
	
	// Use this for initialization
	void Start () {
		// It is hidden at start, so it appears only when triggered.
		barracade.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (barracade.activeSelf && coolOffTime < Time.time) {
			barracade.SetActive (false);
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.transform.tag.Equals ("Enemy")) {
			Debug.Log("Creating the barracade ...");
			barracade.SetActive (true);
			coolOffTime = Time.time + coolOff;
		}
	}
}
