/*
 * Holds one public message string; Scenes sets it on a trigger.
 */
using UnityEngine;

public class TutorialQUARELOR : MonoBehaviour {

	public string information;
}
