/*
 * Drives the player's tank in a level: phone tilt steers and moves it, taps fire shells, and
 * buttons release drones, call a bomber or ask for help through a rewarded ad. Awake loads saved
 * preferences and starts the ad service; OnLevelWasLoaded counts the tagged enemies, sets LEVEL
 * from the scene name and shows the objective panel; Start then sets up the HUD and freezes time
 * with Time.timeScale = 0. StartLevel, wired to the panel's OK button, unfreezes play, and after a
 * win it reports the leaderboard time and loads the next scene. FixedUpdate refreshes counters
 * each physics step, detects the win, computes the score and rank badges, and handles running out
 * of lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;


public class PlayerControllerQUARELOR : MonoBehaviour
{
    public GameObject tankCanon;
    public GameObject bulletPrefab;
    public Transform bulletSpawn;
    public GameObject dronePrefab;
    /// <summary>
    /// Cap on drones released in one level; AddDones raises it, and the end-of-level score divides
    /// by it.
    /// </summary>
    public int MAX_DRONES = 3;
    /// <summary>
    /// Every drone ReleaseDrone creates is added here, and this class never removes entries, so the
    /// cap counts drones released rather than drones alive.
    /// </summary>
    ArrayList playerDroneList;
    public Transform playerDroneSP;
    /// <summary>
    /// Time.time before which firing is blocked; each shot sets it 0.5 s ahead.
    /// </summary>
    public float coolOffTime;
    public float myAngle;
    /// <summary>
    /// Clip slots used here: 0 and 1 are hit sounds at high or low health, 2 is the idle loop and 3
    /// the moving loop, so the array needs at least four entries.
    /// </summary>
    public AudioClip[] soundFX;
    AudioSource myAudio;
    HealthQUARELOR myHealth;
    public Text txtNumberofEnemyTanks;
    public GameObject[] enemyTankList;
    public Text txtNumberOfEnemyTowers;
    public GameObject[] enemyTowerList;
    public Text txtNumberofDronesAvailable;
    public float deltaTimeForBulletRefill = 10.0f;
    float timeForBulletRefillCoolOff;
    public GameObject barracadePrefab;
    public Transform barracadeDropOff;
    /// <summary>
    /// Indexed by LEVEL, so entry 0 is the training text and entries 1 to 6 match scenes level_1 to
    /// level_6.
    /// </summary>
    public static string[] LEVEL_OBJECTIVE = { "Here you will learn how to control your vehicle. To move forward you will need to tilt your phone forward away from you, and to move in reverse, you will need to tilt the phone backwards towards you. For turning left or right, you will need to tilt the phone to the left or to the right.",
                                               "Level 1: Your objective is to destroy all enemy targets.",
                                              "Level 2: Your objective is to destroy all enemy targets.",
                                              "Level 3: Your objective is to destroy all enemy targets.",
                                              "Level 4: Your objective is to destroy all enemy targets.",
                                             "Level 5: Your objective is to destroy all enemy targets.",
                                             "Level 6: Your objective is to destroy all enemy targets." };
    public RectTransform panelObjective;
    public Text lblLevelObjective;
    public Text txtOKButton;
    public RectTransform panelAndoird;
    public RectTransform panelSettings;
    public GameObject TutorialController;
    TutorialControllerQUARELOR ttc;
    public Button butHelp;
    float timeForHelpCoolOff;
    public float deltaTimeforHelp = 60.0f;
    /// <summary>
    /// Objective panel display time in seconds.
    /// </summary>
    float timeToDisplayObjectiveWindow = 7.0f;
    public int LEVEL;
    int totalNumberOfEnemyTanks;
    int totalNumberOfEnemyTowers;
    public Text txtNumberOfLifes;
    /// <summary>
    /// Lives left; the help ad adds 3, and reaching 0 triggers PlayerIsDead from FixedUpdate.
    /// </summary>
    public int NUM_OF_LIFE = 3;
    public Text txtLevelTime;
    public Transform panelPlayAgain;
    public Text txtCurrentLevel;

    public Image imgRank1, imgRank2, imgRank3, imgRank4;
    public float score;
    public float savedScore;

    /// <summary>
    /// Set in the Inspector to wipe every saved PlayerPrefs key when this object wakes.
    /// </summary>
    public bool CLEAR_PLAYER_PREFABS;

    private void Awake()
    {
        // Runs before the score check below, so a wipe makes the next lines write a fresh score
        // entry.
        if (CLEAR_PLAYER_PREFABS)
        {
            PlayerPrefs.DeleteAll();
        }


        Advertisement.Initialize("ADS_GAME_ID_PLACEHOLDER", false);
        // The score is stored as a string; the first run writes the current field value, and later
        // runs parse it back through decimal into savedScore.
        if (!PlayerPrefs.HasKey("score"))
        {
            PlayerPrefs.SetString("score", score.ToString());
        }
        else
        {
            savedScore = (float)System.Convert.ToDecimal(PlayerPrefs.GetString("score"));
        }
    }

    /// <summary>
    /// Unity calls this when a scene finishes loading; it resets the HUD and takes the enemy totals
    /// the kill counters and score later divide by.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (panelPlayAgain != null)
        {
            panelPlayAgain.gameObject.SetActive(false);
        }
        if (txtLevelTime != null)
        {
            txtLevelTime.text = string.Format("{0:0} sec", Time.timeSinceLevelLoad);
        }
        if (txtNumberOfLifes != null)
        {
            txtNumberOfLifes.text = NUM_OF_LIFE.ToString();
        }
        enemyTankList = GameObject.FindGameObjectsWithTag("Enemy");
        // Totals are fixed here, so both numbers on the counter are equal now; FixedUpdate later
        // lowers only the first as enemies are destroyed.
        totalNumberOfEnemyTanks = enemyTankList.Length;
        txtNumberofEnemyTanks.text = string.Format("{0}/{1}", enemyTankList.Length, totalNumberOfEnemyTanks);

        enemyTowerList = GameObject.FindGameObjectsWithTag("EnemyTower");
        totalNumberOfEnemyTowers = enemyTowerList.Length;
        txtNumberOfEnemyTowers.text = string.Format("{0}/{1}", enemyTowerList.Length, totalNumberOfEnemyTowers);
        // A scene name not listed leaves LEVEL at its Inspector value, and LEVEL must stay within
        // 0 to 6 because Start indexes LEVEL_OBJECTIVE with it.
        switch (SceneManager.GetActiveScene().name)
        {
            case "level_1":
                LEVEL = 1;
                break;
            case "level_2":
                LEVEL = 2;
                break;
            case "level_3":
                LEVEL = 3;
                break;
            case "level_4":
                LEVEL = 4;
                break;
            case "level_5":
                LEVEL = 5;
                break;
            case"level_6":
                LEVEL = 6;
                break;
            case "training":
                LEVEL = 0;
                break;


        }
        panelObjective.gameObject.SetActive(true);
        txtNumberOfBombsUsed.gameObject.SetActive(false);
        txtBulletReloadTime.gameObject.SetActive(false);

    }

    /// <summary>
    /// Resets the header text and hides all four rank badges, then shows the first badge again when
    /// the stored score is above 1.
    /// </summary>
    void InitializeHeaderInfo()
    {

        if (txtCurrentLevel != null)
        {
            txtCurrentLevel.text = string.Format("Level {0}", LEVEL);
        }
        txtScore.text = string.Format("Killed: {0}", finalScore);
        txtDied.text = string.Format("Died: {0}", numberOfDeath);
        if (imgRank1 != null)
        {
            imgRank1.gameObject.SetActive(false);
        }
        if (imgRank2 != null)
        {
            imgRank2.gameObject.SetActive(false);
        }
        if (imgRank3 != null)
        {
            imgRank3.gameObject.SetActive(false);
        }
        if (imgRank4 != null)
        {
            imgRank4.gameObject.SetActive(false);
        }

        if (PlayerPrefs.HasKey("score"))
        {
            savedScore = PlayerPrefs.GetInt("score");
            if (savedScore > 1)
            {
                imgRank1.gameObject.SetActive(true);
            }

        }
    }

    // Use this for initialization
    void Start()
    {

        // Per-level usage counters that feed the score penalty in FixedUpdate.
        numberOfBullets = 0;
        numberOfDrones = 0;
        numberOfHelp = 0;
        // The bomber is unavailable for deltaTimeForBomberCall seconds (30 by default) after the
        // level starts.
        timeForBomberCoolOff = Time.time + deltaTimeForBomberCall;

        if (TutorialController != null)
        {

            ttc = TutorialController.GetComponent<TutorialControllerQUARELOR>();
        }
        if (butHelp != null)
        {
            butHelp.gameObject.SetActive(false);
        }

        if (panelSettings != null)
        {
            panelSettings.gameObject.SetActive(false);
        }

        // Levels above 0 show an interstitial ad at start; training (0) does not. Its result goes
        // to the same handler as the help ad, so finishing it also grants 3 lives.
        if (LEVEL > 0)
        {
            var options = new ShowOptions();

            options.resultCallback = AdCallbackhandler;
            StartCoroutine(ShowAdWhenReady(string.Empty, options));

        }


        myAudio = GetComponent<AudioSource>();
        myHealth = GetComponent<HealthQUARELOR>();
        playerDroneList = new ArrayList();
        txtNumberofDronesAvailable.text = string.Format("<b>{0}</b>", MAX_DRONES - playerDroneList.Count);
        // Relies on the enemy totals already set in OnLevelWasLoaded, so with 2 tanks and 1 tower
        // the text ends "There are 2 tank(s) and 1 towers."
        lblLevelObjective.text = string.Format("{0} There are <b>{1}</b> tank(s) and <b>{2}</b> towers. Good Luck!", LEVEL_OBJECTIVE[LEVEL], totalNumberOfEnemyTanks, totalNumberOfEnemyTowers);
        panelAndoird.gameObject.SetActive(true);
        // Tilt reading at start becomes the neutral pose, so forward and back motion in Update is
        // measured relative to how the phone was held here.
        initAcc.z = Input.acceleration.z;
        initAcc.x = Input.acceleration.x;

        InitializeHeaderInfo();
        // The level starts frozen behind the objective panel; StartLevel sets the scale back to 1.
        // FixedUpdate does not run while the scale is 0.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Only x and z are filled, in Start; y stays 0 and is never read.
    /// </summary>
    public Vector3 initAcc = Vector3.zero;

    void Update()
	{
		// Any nonzero tilt on x or z counts as moving and picks the engine loop; an exactly zero
		// reading picks the idle loop.
		if (Input.acceleration.x != 0 || Input.acceleration.z != 0) {
			myAudio.clip = soundFX [3];
			myAudio.loop = true;
			if (!myAudio.isPlaying) {
				myAudio.Play ();
			}
		} else {
			myAudio.clip = soundFX [2];
			myAudio.loop = true;
			if (!myAudio.isPlaying) {
				myAudio.Play ();
			}
		}

		// Sideways tilt turns the tank; at 60 fps a tilt of 0.5 gives 0.5 × 0.0167 × 550 ≈ 4.6
		// degrees per frame. Scaling by deltaTime also means nothing turns while time is frozen.
		float x = Input.acceleration.x * Time.deltaTime * 550.0f;

		float y;
		// Forward motion comes from the change in z since Start; the comparison below picks a
		// slower factor (9) or a faster one (19).
		var delta = Input.acceleration.z - initAcc.z;

		// Example: with initAcc.z = -0.5 and a reading of -0.8, delta is -0.3, which is not below
		// -0.5, so factor 19 gives y = 0.3 × deltaTime × 19, a positive step forward.
		if (delta < initAcc.z)
		{
			y = -delta * Time.deltaTime * 9.0f;
		}
		else
		{
			y = -delta * Time.deltaTime * 19.0f;
		}

		transform.Rotate (0, x, 0);
		// Translate moves along the tank's own forward axis, so it drives in the direction the
		// Rotate above has just turned it.
		transform.Translate (0, 0, y);

		if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
		{
			// Firing is limited to one shell per 0.5 s, and only shells from this path and
			// DeployBomber add to the bullet penalty; ReleaseBomb fires without counting.
			if (coolOffTime < Time.time)
			{
				CmdFire ();
				coolOffTime = Time.time + 0.5f;
				numberOfBullets++;
			}
		}
	}

    /// <summary>
    /// Read-only views of the usage counters for other scripts.
    /// </summary>
    public int NumberOfBullets
    {
        get { return numberOfBullets; }
    }

    public int NumberOfDrones
    {
        get { return numberOfDrones; }
    }
    int numberOfBullets;
    int numberOfDrones;
    int numberOfHelp;
    public int numberOfDeath;
    public Text txtNumberOfBombsUsed;
    public Text txtScore;
    public Text txtDied;
    public Text txtBulletReloadTime;
    public GameObject bomber;
    GameObject myBomber;
    public Button butBomber;
    float timeForBomberCoolOff;
    public float deltaTimeForBomberCall = 30.0f;
    float x, y;

    /// <summary>
    /// These return the values copied into the score fields when the level is won; before that they
    /// are 0.
    /// </summary>
    public float NumberOfBulletsUsed
    {
        get { return scoreBullets; }
    }
    public float NumberOfDonesUsed
    {
        get { return scoreDrones; }
    }

    public float NumberOfHealth
    {
        get { return scoreHealth; }
    }

    float scoreBullets, scoreDrones, scoreHealth, scoreSum;
    float finalScore;

    public float MySCore
    {
        get { return finalScore; }
    }
    bool CALL_FOR_HELP;
    /// <summary>
    /// Runs each physics step: re-finds tagged enemies to update the counters, handles the bomber
    /// countdown, detects the win and scores it, updates rank badges and lives, and shows the help
    /// button.
    /// </summary>
    void FixedUpdate()
    {
        enemyTankList = GameObject.FindGameObjectsWithTag("Enemy");
        txtNumberofEnemyTanks.text = string.Format("{0}/{1}", enemyTankList.Length, totalNumberOfEnemyTanks);
        enemyTowerList = GameObject.FindGameObjectsWithTag("EnemyTower");
        txtNumberOfEnemyTowers.text = string.Format("{0}/{1}", enemyTowerList.Length, totalNumberOfEnemyTowers);
        // Kills are the drop from each starting total, so 3 tanks with 1 left plus 2 towers with 2
        // left shows "Kills: 2".
        txtScore.text = string.Format("Kills: {0}", (totalNumberOfEnemyTanks - enemyTankList.Length) + (totalNumberOfEnemyTowers - enemyTowerList.Length));
        txtDied.text = string.Format("Died: {0}", numberOfDeath);

        float bomberCoolOff = timeForBomberCoolOff - Time.time;
        if (bomberCoolOff <= 0)
        {
            butBomber.GetComponent<Animator>().enabled = true;
            butBomber.gameObject.GetComponentInChildren<Text>().text = string.Format("READY!");
        }

        else
        {
            butBomber.GetComponent<Animator>().enabled = false;
            Vector3 actualScale = butBomber.gameObject.GetComponent<RectTransform>().localScale;
            RectTransform rt = butBomber.gameObject.GetComponent<RectTransform>();
            // Adding (1 − current) to each axis sets the scale to exactly 1, undoing whatever size
            // the disabled pulse animation left behind.
            rt.localScale += new Vector3(1.0f - actualScale.x, 1.0f - actualScale.y, 1.0f - actualScale.z);

            butBomber.gameObject.GetComponentInChildren<Text>().text = string.Format("{0:0} sec", timeForBomberCoolOff - Time.time);
        }

        // Win condition: no objects tagged Enemy or EnemyTower remain.
        if (enemyTankList.Length < 1 && enemyTowerList.Length < 1)
        {
            scoreBullets = numberOfBullets;
            // Both operands are ints, so this is integer division: 2 drones of 3 gives 0, and 3 of
            // 3 gives 1. The fallback 3 only avoids dividing by zero.
            scoreDrones = numberOfDrones / (MAX_DRONES != 0 ? MAX_DRONES : 3);
            scoreHealth = HealthQUARELOR.maxHealth - myHealth.currentHealth;
            scoreSum = scoreBullets + scoreDrones + scoreHealth + numberOfHelp + numberOfDeath;
            // Example: won after 100 s with 4 targets gives 400, minus 20 shells, 30 health lost,
            // 0 helps and 1 death (drones 0), for a final score of 349.
            finalScore = Time.timeSinceLevelLoad * (totalNumberOfEnemyTanks + totalNumberOfEnemyTowers) - scoreSum;
            panelObjective.gameObject.SetActive(true);
            lblLevelObjective.text = string.Format("Congratulations all enemy targets have been destroyed! Your Score={0:0}", finalScore);
            txtOKButton.text = "OK";
            // Freezing time stops FixedUpdate, so this block and its achievement reports run once;
            // StartLevel, through the OK button, carries on from here.
            Time.timeScale = 0f;
            switch (LEVEL)
            {
                case 1:
                    // Levels 1 to 3 report only when the local user is signed in; levels 4 to 6
                    // report without that check.
                    if (Social.localUser.authenticated)
                    {
                        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL1_COMPLETE", 100, (bool success) =>
                        {
                            // handle success or failure
                        });
                    }
                    break;
                case 2:
                    if (Social.localUser.authenticated)
                    {
                        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL2_COMPLETE", 100, (bool success) =>
                        {
                            // handle success or failure
                        });
                    }
                    break;
                case 3:
                  if (Social.localUser.authenticated)
                    {
                        Social.ReportProgress("ACHIEVEMENT_ID_LEVEL3_COMPLETE", 100, (bool success) =>
                        {
                            // handle success or failure
                        });
                    }
                    break;
                case 4:
                    Social.ReportProgress("ACHIEVEMENT_ID_LEVEL4_COMPLETE", 100, (bool success) =>
                    {
                        // handle success or failure
                    });
                    break;
                case 5:
                    Social.ReportProgress("ACHIEVEMENT_ID_LEVEL5_COMPLETE", 100, (bool success) =>
                        {
                            // handle success or failure
                        });
                    break;
                case 6:
                    Social.ReportProgress("ACHIEVEMENT_ID_LEVEL6_COMPLETE", 100, (bool success) =>
                        {
                            // handle success or failure
                        });
                    break;

            }
        }
        // Fraction of targets destroyed, recomputed and saved every step: with 4 targets and 1
        // left it is 1 − 1/4 = 0.75.
        score = 1f - ((float)(enemyTankList.Length + enemyTowerList.Length) / (totalNumberOfEnemyTanks + totalNumberOfEnemyTowers));
        Debug.Log(score);
        PlayerPrefs.SetString("score", score.ToString());
        // Thresholds stack: 0.75 turns on badges 1 to 3, and each badge only turns on here, none
        // turns off.
        if (score >= 0.1f)
        {
            imgRank1.gameObject.SetActive(true);
        }

        if (score >= 0.35f)
        {
            imgRank2.gameObject.SetActive(true);
        }

        if (score >= 0.6f)
        {
            imgRank3.gameObject.SetActive(true);
        }

        if (score >= 0.9f)
        {
            imgRank4.gameObject.SetActive(true);
        }

        if (txtLevelTime != null)
        {
            txtLevelTime.text = string.Format("{0:0} sec", Time.timeSinceLevelLoad);
        }
        if (txtNumberOfLifes != null)
        {
            txtNumberOfLifes.text = NUM_OF_LIFE.ToString();
        }
        if (NUM_OF_LIFE <= 0)
        {
            PlayerIsDead();
        }

        // The help button appears once the player has fewer than 3 lives and the help cooldown has
        // passed; the cooldown starts at 0, so the first offer is immediate.
        if (NUM_OF_LIFE < 3 && timeForHelpCoolOff < Time.time && butHelp != null)
        {
            butHelp.gameObject.SetActive(true);
        }

        if (LEVEL < 1)
        {
            if (txtCurrentLevel != null)
            {
                txtCurrentLevel.text = string.Format("Training");
            }
        }
        else
        {
            if (txtCurrentLevel != null)
            {
                txtCurrentLevel.text = string.Format("Level {0}", LEVEL);
            }
        }
    }


    /// <summary>
    /// Spawns a blue shell at the muzzle moving forward at 13 units per second, destroyed after 2
    /// s, so it covers at most about 26 units.
    /// </summary>
    void CmdFire()
    {
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawn.position, bulletSpawn.rotation);
        bullet.GetComponent<Rigidbody>().velocity = bullet.transform.forward * 13;
        bullet.GetComponent<MeshRenderer>().material.color = Color.blue;
        Destroy(bullet, 2.0f);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag.Equals("Bullet"))
        {

            // Health above 50 plays hit clip 0, otherwise clip 1; the damage itself is handled
            // elsewhere.
            if (myHealth.currentHealth > 50)
            {
                myAudio.PlayOneShot(soundFX[0], 0.5f);
            }
            else
            {
                myAudio.PlayOneShot(soundFX[1], 0.5f);
            }

        }
    }

    /// <summary>
    /// Does nothing once the cap is reached; the HUD shows the cap minus drones released.
    /// </summary>
    public void ReleaseDrone()
    {
        if (playerDroneList.Count < MAX_DRONES)
        {
            GameObject playerDrone = Instantiate(dronePrefab, playerDroneSP.transform.position, playerDroneSP.transform.rotation);
            playerDroneList.Add(playerDrone);
            txtNumberofDronesAvailable.text = string.Format("<b>{0}</b>", MAX_DRONES - playerDroneList.Count);
            numberOfDrones++;
        }

    }

    /// <summary>
    /// Fires under the same 0.5 s cooldown as a tap but does not raise numberOfBullets, so these
    /// shots add no score penalty.
    /// </summary>
    public void ReleaseBomb()
    {
        if (coolOffTime < Time.time)
        {
            CmdFire();
            coolOffTime = Time.time + 0.5f;
        }
    }

    public void QuitTraining()
    {
        Analytics.CustomEvent("GAME_QUIT_TRAINING", new Dictionary<string, object>
        {
            { "TIME", Time.time }
        });
        SceneManager.LoadScene("level_1");
    }
    /// <summary>
    /// Only shows the explanation and pauses; the ad itself starts when the player dismisses the
    /// panel, and StartLevel checks this flag first.
    /// </summary>
    public void CallForHelp()
    {
        CALL_FOR_HELP = true;
        lblLevelObjective.text = string.Format("You called for help! After you dismiss this window, an Ad will display. Watch the full Ad to receive +3 lives!!!");
        txtOKButton.text = string.Format("Got It!");
        Time.timeScale = 0;
        numberOfHelp++;
        panelObjective.gameObject.SetActive(true);

    }
    /// <summary>
    /// Handles the panel's OK button in three cases: a pending help ad, a won level that moves to
    /// the next scene, or the opening objective that just resumes play.
    /// </summary>
    public void StartLevel()
    {
        panelObjective.gameObject.SetActive(false);
        Analytics.CustomEvent("GAME_CURRENT_LEVEL", new Dictionary<string, object>
        {
            { "LEVEL", LEVEL }
        });

        if (CALL_FOR_HELP)
        {
            CALL_FOR_HELP = false;
            var options = new ShowOptions();
            options.resultCallback = AdCallbackhandler;
            // The rewarded ad's Finished result adds 3 lives through AdCallbackhandler. The early
            // return skips the win check so a help request never changes the scene.
            StartCoroutine(ShowAdWhenReady("rewardedVideo", options));
            Time.timeScale = 1;
            butHelp.gameObject.SetActive(false);
            timeForHelpCoolOff = Time.time + deltaTimeforHelp;
            return;
        }

        // The enemy lists are those from the last physics step, the same ones that triggered the
        // win panel in FixedUpdate.
        if (enemyTankList.Length < 1 && enemyTowerList.Length < 1)
        {
            switch (LEVEL)
            {
                case 1:
                    if (Social.localUser.authenticated)
                    {
                        // Leaderboards take the level time in whole milliseconds: 83.456 s is
                        // reported as 83456.
                        Social.ReportScore(((long)System.Math.Floor(Time.timeSinceLevelLoad * 1000)), "LEADERBOARD_ID_LEVEL1", (bool success) =>
                           {
                               // handle success or failure
                           });
                    }
                    SceneManager.LoadScene("level_2");
                    break;
                case 2:
                    if (Social.localUser.authenticated)
                    {
                        Social.ReportScore(((long)System.Math.Floor(Time.timeSinceLevelLoad * 1000)), "LEADERBOARD_ID_LEVEL2", (bool success) =>
                        {
                            // handle success or failure
                        });
                    }
                    SceneManager.LoadScene("level_3");
                    break;
                case 3:
                    if (Social.localUser.authenticated)
                    {

                        Social.ReportScore(((long)System.Math.Floor(Time.timeSinceLevelLoad * 1000)), "LEADERBOARD_ID_LEVEL3", (bool success) =>
                       {
                           // handle success or failure
                       });
                    }
                    SceneManager.LoadScene("level_4");
                    break;
                case 4:
                    if (Social.localUser.authenticated)
                    {
                        Social.ReportScore(((long)System.Math.Floor(Time.timeSinceLevelLoad * 1000)), "LEADERBOARD_ID_LEVEL4", (bool sucess) =>
                        {

                        });
                    }
                    SceneManager.LoadScene("level_5");
                    break;
               case 5:
                    Social.ReportScore(((long)System.Math.Floor(Time.timeSinceLevelLoad * 1000)), "LEADERBOARD_ID_LEVEL5", (bool sucess) =>
                   {
                   });
                    // Levels 5 and 6 return to the main menu rather than loading another level.
                    SceneManager.LoadScene("main_menu");
                    break;
                case 6:
                    Social.ReportScore(((long)System.Math.Floor(Time.timeSinceLevelLoad * 1000)), "LEADERBOARD_ID_LEVEL6", (bool sucess) =>
                       {
          
                        });
                    SceneManager.LoadScene("main_menu");
                    break;
                case 0:
                    // Finishing training leads into level 1.
                    SceneManager.LoadScene("level_1");
                    break;


            }
        }
        // Reached on the first dismiss and after a win; when a scene load was requested above,
        // this also sets the speed the next scene starts with.
        Time.timeScale = 1;
    }

    /// <summary>
    /// Raises the drone cap and refreshes the remaining count; a larger cap also lowers the drone
    /// penalty in the score.
    /// </summary>
    public void AddDones(int num)
    {
        MAX_DRONES += num;
        txtNumberofDronesAvailable.text = string.Format("<b>{0}</b>", MAX_DRONES - playerDroneList.Count);
    }

    /// <summary>
    /// In a level, out of lives freezes play and offers the play-again panel; in training the lives
    /// are just refilled to 3.
    /// </summary>
    void PlayerIsDead()
    {
        if (LEVEL > 0)
        {
            Time.timeScale = 0;
            panelPlayAgain.gameObject.SetActive(true);
        }
        else
        {
            NUM_OF_LIFE = 3;
        }
    }

    /// <summary>
    /// Reloads the current scene, which resets all fields of this component to their scene values.
    /// </summary>
    public void ReStartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void PauseGame()
    {
        Analytics.CustomEvent("GAME_PAUSE", new Dictionary<string, object>
        {
            { "LEVEL", LEVEL }
        });
        Time.timeScale = 0;
        panelSettings.gameObject.SetActive(true);
    }

    public void ResumeGame()
    {
        Analytics.CustomEvent("GAME_RESUME", new Dictionary<string, object>
        {
            { "LEVEL", LEVEL }
        });
        panelSettings.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    public void ExitGame()
    {
        Analytics.CustomEvent("GAME_EXIT", new Dictionary<string, object>
        {
            { "LEVEL", LEVEL }
        });
        Application.Quit();
    }
    public void GotoMainMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("main_menu");
    }

    /// <summary>
    /// Launches the bomber after the cooldown, then also fires a normal counted shell under its own
    /// cooldown, whether the bomber went or not.
    /// </summary>
    public void DeployBomber()
    {
        if (bomber != null && timeForBomberCoolOff < Time.time)
        {
            // Only one bomber instance is ever created and later calls reuse it, each time giving
            // it a new target and setting FLY_OVER.
            if (myBomber == null)
            {
                myBomber = Instantiate(bomber, new Vector3(50, 20, 20), Quaternion.identity);
            }
            BomberController bc = myBomber.GetComponent<BomberController>();
            bc.tankPosition = this.gameObject.transform;
            // Towers come before tanks as the target; when neither remains, the bomber keeps its
            // previous target.
            if (enemyTowerList.Length > 0)
            {
                bc.enemyPosition = enemyTowerList[0].gameObject.transform;
            }
            else if (enemyTankList.Length > 0)
            {
                bc.enemyPosition = enemyTankList[0].gameObject.transform;
            }
            bc.FLY_OVER = true;
            timeForBomberCoolOff = Time.time + deltaTimeForBomberCall;
        }
        if (coolOffTime < Time.time)
        {
            CmdFire();
            coolOffTime = Time.time + 0.5f;
            numberOfBullets++;
        }
    }

    /// <summary>
    /// Every trigger the tank enters is destroyed; ones whose name contains "TUTORIAL" first send
    /// their text to the tutorial panel, which needs TutorialController set.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        Debug.Log(string.Format("Collided with {0}", collision.name));
        if (collision.name.Contains("TUTORIAL"))
        {
            TutorialQUARELOR tt = collision.gameObject.GetComponent<TutorialQUARELOR>();
            if (ttc != null)
            {
                ttc.OpenPanelInfo(tt.information);
            }
        }

        Destroy(collision.gameObject);
    }

    /// <summary>
    /// Shared by the start-of-level ad and the help ad; only a finished ad changes anything, and it
    /// always adds 3 lives.
    /// </summary>
    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                NUM_OF_LIFE += 3;
                break;
            case ShowResult.Skipped:

                break;
            case ShowResult.Failed:

                break;

        }

    }

    /// <summary>
    /// Polls once per frame until the ad service is ready, then shows the given placement; yield
    /// return null keeps polling even while Time.timeScale is 0.
    /// </summary>
    IEnumerator ShowAdWhenReady(string zone, ShowOptions options)
    {
        while (!Advertisement.IsReady())
            yield return null;

        Advertisement.Show(zone, options);
    }
}
