/*
 * Keeps a single GameMaster alive across scene loads, offers menu actions to start the game or
 * quit, and lowers the attached audio's volume in the enemy_types scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMaster : MonoBehaviour {

	public bool VIRTUAL_JOY_STICK;
	public int LEVEL;
	private AudioSource audioSource;

	public static GameMaster instance = null;

	void Awake() {

		// Runs before the duplicate check, so a second copy is first made persistent and then
		// destroyed.
		DontDestroyOnLoad (this);
		audioSource = this.GetComponent<AudioSource> ();
		if (instance == null) {
			instance = this;
			// LEVEL is reset only when the first instance registers; later copies leave it
			// untouched.
			instance.LEVEL = 0;
		} else if (instance != this) {
			Destroy (gameObject);
		} 

	}
	
	void OnLevelWasLoaded() {
		if (SceneManager.GetActiveScene ().name.Equals ("enemy_types")) {
			audioSource.volume = 0.5f;
		} else {
			audioSource.volume = 1.0f;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void StartGame() {
		SceneManager.LoadScene ("enemy_types");
	}

	public void ExitGame() {
		Application.Quit ();
	}
}
