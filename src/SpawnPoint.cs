/*
 * Drives a viewer scene that shows one prefab at a time with its description, voice clip and a
 * camera aimed at it. The ship field indexes prefab, prefabDescription and prefabClips together,
 * so all three arrays must be at least as long as prefab. NextItem and PreviousItem change ship
 * and destroy the current model; Update then finds visual null and spawns the new one. Each
 * spawned enemy gets INFO_ROOM set, so it spins and fires in place instead of hunting players.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpawnPoint : MonoBehaviour {

	public GameObject myCamera;
	public GameObject[] prefab;
	public GameObject spawnLocation;
	/// <summary>
	/// Index of the prefab on show; it starts at 0.
	/// </summary>
	private int ship;
	private GameObject visual;
	public bool rotateCamera;
	public string[] prefabDescription;
	public Text txtPrefabDescription;

	// for the virtual camera
	public Transform camPosition1;
	public Transform camPosition2;

	public AudioClip[] prefabClips;
	private AudioSource myAudio;
	public bool PLAY_VOICE_OVER;
	/// <summary>
	/// The value -1 matches no index, so the first frame with voice over on plays a clip.
	/// </summary>
	private int voicedShip = -1;
	private float cameraAngle;

	// Use this for initialization
	void Start () {
		myAudio = GetComponent <AudioSource> ();
		visual = Instantiate(prefab[ship], spawnLocation.transform.position, spawnLocation.transform.rotation);
		// Only the first controller type found in this chain gets INFO_ROOM set.
		if (visual.GetComponent <EnemyControllerQUARELOR> () != null) {
			EnemyControllerQUARELOR enemy = visual.GetComponent <EnemyControllerQUARELOR> ();
			enemy.INFO_ROOM = true;
		} else if (visual.GetComponent <EnemyControllerQUARELOR2> () != null) {
			EnemyControllerQUARELOR2 enemy2 = visual.GetComponent <EnemyControllerQUARELOR2> ();
			enemy2.INFO_ROOM = true;
		}
		else if (visual.GetComponent <EnemyTowerQUARELOR> () != null) {
			EnemyTowerQUARELOR tower = visual.GetComponent <EnemyTowerQUARELOR> ();
			tower.INFO_ROOM = true;
		}
		else if (visual.GetComponent <EnemyAirTankControllerQUARELOR> () != null) {
			EnemyAirTankControllerQUARELOR airTank = visual.GetComponent <EnemyAirTankControllerQUARELOR> ();
			airTank.INFO_ROOM = true;
			
		}
		txtPrefabDescription.text = prefabDescription [ship];
	}
	
	// Update is called once per frame
	void Update () {
		// Index 4 uses the second camera position. The camera is put back at a fixed spot every
		// frame before the optional orbit below.
		if (ship == 4) {
			myCamera.transform.position = camPosition2.position;
			myCamera.transform.LookAt (Vector3.zero);
		} else {
			myCamera.transform.position = camPosition1.position;
			myCamera.transform.LookAt (Vector3.zero);
		}
		if (visual == null) {
			// Index 5 is spawned one unit higher than the others.
			if (ship == 5) {
				visual = Instantiate(prefab[ship], spawnLocation.transform.position + Vector3.up, spawnLocation.transform.rotation);
			} else {
				visual = Instantiate(prefab[ship], spawnLocation.transform.position , spawnLocation.transform.rotation);
			}

			if (visual.GetComponent <EnemyControllerQUARELOR> () != null) {
				EnemyControllerQUARELOR enemy = visual.GetComponent <EnemyControllerQUARELOR> ();
				enemy.INFO_ROOM = true;
			} else if (visual.GetComponent <EnemyControllerQUARELOR2> () != null) {
				EnemyControllerQUARELOR2 enemy2 = visual.GetComponent <EnemyControllerQUARELOR2> ();
				enemy2.INFO_ROOM = true;
			}
			else if (visual.GetComponent <EnemyTowerQUARELOR> () != null) {
				EnemyTowerQUARELOR tower = visual.GetComponent <EnemyTowerQUARELOR> ();
				tower.INFO_ROOM = true;
			}
			else if (visual.GetComponent <EnemyAirTankControllerQUARELOR> () != null) {
				EnemyAirTankControllerQUARELOR airTank = visual.GetComponent <EnemyAirTankControllerQUARELOR> ();
				airTank.INFO_ROOM = true;
				
			}

			txtPrefabDescription.text = prefabDescription [ship];
		}
		if (PLAY_VOICE_OVER) {
			// The clip is reassigned every frame, but Play runs only when ship changes, so a
			// playing clip is not restarted.
			myAudio.clip = prefabClips [ship];
			myAudio.loop = false;
			if (voicedShip != ship) {
				voicedShip = ship;
				myAudio.Play ();
			}
		}

		if (rotateCamera) {
			// Since the camera is reset to its fixed position each frame, cameraAngle is the total
			// orbit angle, giving a steady 10 degrees per second around the model.
			cameraAngle += 10 * Time.deltaTime;
			myCamera.transform.RotateAround (visual.transform.position, Vector3.up, cameraAngle);
		}
	}

	public void EndInfoRoom() {
		SceneManager.LoadScene ("training");
	}

	public void GotoMainMenu() {
		SceneManager.LoadScene ("main_menu");
	}

	public void NextItem() {
		ship++;
		// With 6 prefabs, NextItem goes from 5 to 0 and PreviousItem goes from 0 to 5.
		if (ship >= prefab.Length) {
			ship = 0;
		}
		// Destroying visual is what makes Update spawn the newly selected item.
		Destroy(visual);
	}

	public void PreviousItem() {
		ship--;
		if (ship < 0) {
			ship = prefab.Length - 1;
		}
		Destroy(visual);
	}
}
