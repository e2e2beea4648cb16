/*
 * Runs one scene of a ten-level game. Start reads the saved "Quest" value from PlayerPrefs, turns
 * on the matching level object and picks the player: the preset Character, ManPlayer or Robots[2].
 * It places that player and points the camera, map and joystick at it. Update counts the level
 * timer down and turns the win and damage flags into success or lose sequences; their coroutines
 * end by freezing Time.timeScale until a button handler acts. Most public methods are UI callbacks
 * that toggle the HUD, the joystick and the car controls. Two balances are kept: spendable "score"
 * and the static TotalScore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.AI;

public class GameManager : MonoBehaviour
{
	public GameObject fire8;
	public GameObject pandrop8;
	public GameObject pan8;
	public GameObject robo3pan;
	public GameObject robo3broom;
	public GameObject watchvideobtn;
	public bool robobool;
	public GameObject robotbuylvl5;
	public GameObject lvl4fire;
	public GameObject lvl4pan;
	public GameObject lvl4broom1;
	public GameObject lvl4broom2;
	public GameObject lvl4robo1;
	public GameObject lvl4robo2;
	public GameObject lvl4panrobo1;
	public GameObject lvl4panrobo2;
	public GameObject panrobo1;
	public GameObject panrobo2;
	public GameObject pan;
	public GameObject panplace;
	public GameObject fire;
	public GameObject broom1;
	public GameObject broom2;
	public GameObject lvl3robo1;
	public GameObject lvl3robo2;
	public GameObject robo1btn;
	public GameObject robo2btn;
	public GameObject robotBuyBtn;
	public Transform level2playerPos;
	public GameObject dummy;
	public GameObject ManPlayer;
	/// <summary>
	/// Robots[2] becomes the player in levels 6 to 9.
	/// </summary>
	public GameObject[] Robots;
	public Text scoreText;
	public GameObject ScoreBox;
	public GameObject DialogueBox;
	public Text DialogueText;
	public GameObject CutScenePannel;
	public Transform[] busPos;
	public GameObject SprintBtn;
	/// <summary>
	/// CutScene1 on this object is started from Start in most levels and again from tutorialEnd.
	/// </summary>
	public AllCutScens cutscneObject;
	public GameObject timeUpImage;
	public GameObject MainCamera;
	/// <summary>
	/// Update reads this each frame; setting it true from anywhere starts the success sequence, but
	/// only while damage is false.
	/// </summary>
	public bool win;
	public GameObject youLoose;
	public Canvas rccCanvas;
	/// <summary>
	/// Indexed by Level - 1; child 0 of the current level object is destroyed and re-enabled by the
	/// robot-select methods.
	/// </summary>
	public GameObject[] levels;
	public GameObject[] playerCar;
	public GameObject info;
	/// <summary>
	/// One above the stored "Quest" value; Start, Update and the text methods handle 1 to 10.
	/// </summary>
	public int Level;
	public GameObject timerBackImage;
	public GameObject pauseImage;
	public GameObject winGameImage;
	public Text timeLeft;
	/// <summary>
	/// Seconds left in the level; Update counts it down in scaled time unless stopTime is set.
	/// </summary>
	public float timer;
	public GameObject carDamageBackground;
	public GameObject timesupBackground;
	public bool levelUp;
	public GameObject rateUsPopup;
	/// <summary>
	/// When true and the level is not won, Update shows the lose screen and starts damageWait.
	/// </summary>
	public bool damage;
	public GameObject instructionOne;
	public Text instructionText;
	public bool carloose;
	/// <summary>
	/// Freezes the countdown; set on a win and on time-out.
	/// </summary>
	public bool stopTime;
	public bool playerWin;
	/// <summary>
	/// Static and reloaded from "TotalScore" in every Start, so it always restarts from the saved
	/// value.
	/// </summary>
	private static int TotalScore;
	/// <summary>
	/// Fixed reward added to TotalScore by winWait on each win.
	/// </summary>
	private int SuccessScore;
	private int ScorePoints;
	public GameObject SkipLevel;
	public bool timerOver;
	/// <summary>
	/// Start and StartLevel read the entry at Level - 1 for the player's spawn position and
	/// rotation.
	/// </summary>
	public GameObject[] LevelPositions;
	public GameObject pauseButton;
	public GameObject TutorialPanel;
	public GameObject Tutorialtxt1;
	public GameObject Tutorialtxt2;
	public GameObject Tutorialtxt3;
	public GameObject Tutorialtxt4;
	public GameObject Tutorialtxt5;
	public GameObject map;
	public Text resumeCounter;
	public GameObject skipLevel2;
	public AudioClip click;
	public int j;

	/// <summary>
	/// Static, so the level 1 tutorial shows only on the first load of that level while the app
	/// keeps running.
	/// </summary>
	public static bool tutorialSeen;
	public GameObject tutorialBtn;
	public GameObject tutorialbtn2;
	public GameObject infoBtn;
	public GameObject Character;
	public GameObject JoyStick;
	public GameObject[] CarPositions;
	public GameObject house;
	public GameObject houseInside;
	public GameObject School;
	public Image f_image;
	public GameObject InfoInstruction;
	public Text InfoText;
	public float winPauseTime = 2f;

	void Start ()
	{
		// The HUD, joystick and car engine start disabled; startOk, InfoOk or resumeGame turn them
		// on later.
		infoBtn.SetActive (false);
		playerCar [0].GetComponent<RCC_CarControllerV3> ().engineRunning = false;

		f_image.enabled = false;
		f_image.gameObject.SetActive (false);
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		SprintBtn.SetActive (false);

		skipLevel2.SetActive (false);
		map.SetActive (true);
		TutorialPanel.SetActive (false);
		dummy.SetActive (false);

		win = false;
		pauseButton.SetActive (false);
		timerOver = false;
		SkipLevel.SetActive (false);
      
		// ShowScore displays the "score" balance, not TotalScore.
		TotalScore = PlayerPrefs.GetInt("TotalScore");
		ShowScore ();
		SuccessScore = 500;
		ScoreBox.SetActive (false);

		timer = 3f;
		levelUp = false;
		damage = false;
		carloose = false;
		stopTime = false;
		playerWin = false;

		instructionOne.gameObject.SetActive (false);
		timeUpImage.gameObject.SetActive (false);
		timerBackImage.SetActive (false);
		youLoose.gameObject.SetActive (false);
		rateUsPopup.gameObject.SetActive (false);
		rccCanvas.enabled = false;
		info.gameObject.SetActive (false);
		pauseImage.gameObject.SetActive (false);
		winGameImage.gameObject.SetActive (false);
		timesupBackground.gameObject.SetActive (false);
		carDamageBackground.gameObject.SetActive (false);

		// End screens in this class leave timeScale at 0 or 0.5 before a scene load, so it is
		// reset here.
		Time.timeScale = 1;
		MainCamera.GetComponent<SuccessCamera> ().enabled = false;

		// GetInt returns 0 for a missing key, so a fresh save starts at Level 1. A value above 10
		// still activates levels[Level - 1] but matches no branch below.
		Level = PlayerPrefs.GetInt ("Quest");
		Level = Level + 1;

		if (Level > 0)
		{
			levels [Level - 1].SetActive (true);
		}

		// Level 1 keeps the Character set in the Inspector and only re-places it; the car is
		// placed at busPos[0].
		if (Level == 1)
		{
			timerBackImage.SetActive (false);
			timer = 300;
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			playerCar [0].SetActive (true);
			playerCar [0].transform.position = busPos [0].position;

			// First visit runs the tutorial; tutorialEnd later starts the same CutScene1 that the
			// else branch starts directly.
			if (!tutorialSeen)
			{
				print ("tutorial");
				Tutorial ();
				tutorialSeen = true;
			} else
			{
				MainCamera.SetActive (true);

				cutscneObject.CutScene1 ();
			}

		} else if (Level == 2)
		{
			// Levels 2 to 5 and 10 switch control to ManPlayer, deactivating the previous
			// Character first so only one is active.
			timer = 250f;
			Character.SetActive (false);
			Character = ManPlayer;
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = ManPlayer.transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = ManPlayer.transform;
			cutscneObject.CutScene1 ();
			playerCar [0].SetActive (true);
			playerCar [0].transform.position = busPos [0].position;

		} else if (Level == 3)
		{
			Character.SetActive (false);
			Character = ManPlayer;
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = ManPlayer.transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = ManPlayer.transform;
			cutscneObject.CutScene1 ();
			timer = 200;
		} else if (Level == 4)
		{
			Character.SetActive (false);
			Character = ManPlayer;
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = ManPlayer.transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = ManPlayer.transform;
			cutscneObject.CutScene1 ();
			timer = 200;
		} else if (Level == 5)
		{
			timer = 250f;

			Character.SetActive (false);
			Character = ManPlayer;
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = ManPlayer.transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = ManPlayer.transform;
			playerCar [0].SetActive (true);
			playerCar [0].transform.position = busPos [0].position;

			// Level 5 is the only level that starts with the instruction panel instead of
			// CutScene1.
			StartCoroutine (instructions ());

		} else if (Level == 6)
		{
			Character.SetActive (false);
			// Levels 6 to 9 switch control to Robots[2]; levels 6 and 7 also show its broom.
			Character = Robots [2];
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = Robots [2].transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = Robots [2].transform;
			cutscneObject.CutScene1 ();
			robo3broom.SetActive (true);
			timer = 200;
		} else if (Level == 7)
		{
			Character.SetActive (false);
			Character = Robots [2];
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = Robots [2].transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = Robots [2].transform;
			cutscneObject.CutScene1 ();
			robo3broom.SetActive (true);
			timer = 200;
		} else if (Level == 8)
		{
			Character.SetActive (false);
			Character = Robots [2];
			Character.SetActive (true);
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = Robots [2].transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = Robots [2].transform;
			cutscneObject.CutScene1 ();
			timer = 200;
		} else if (Level == 9)
		{
			Character.SetActive (false);
			Character = Robots [2];
			Character.SetActive (true);
			timerBackImage.SetActive (false);
			timer = 300;
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = Robots [2].transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = Robots [2].transform;
			playerCar [0].SetActive (true);
			playerCar [0].transform.position = busPos [0].position;
			cutscneObject.CutScene1 ();
		} else if (Level == 10)
		{
			Character.SetActive (false);
			Character = ManPlayer;
			Character.SetActive (true);
			timerBackImage.SetActive (false);
			timer = 300;
			Character.transform.position = LevelPositions [Level - 1].transform.position;
			Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
			MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
			map.GetComponent<MapCanvasController> ().playerTransform = Character.transform;
			JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = ManPlayer.transform;
			JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = ManPlayer.transform;
			playerCar [0].SetActive (true);
			playerCar [0].transform.position = busPos [0].position;
			cutscneObject.CutScene1 ();
		}
	}

	/// <summary>
	/// Each AdN waits 1.5 s of scaled time, then shows interstitial placement 5 + N, so Ad1 shows 6
	/// and Ad5 shows 10.
	/// </summary>
	IEnumerator Ad1 ()
	{

		Debug.Log ("add1");
		yield return new WaitForSeconds (1.5f);
		ConsoliAds.Instance.ShowInterstitial (6);
	}

	IEnumerator Ad2 ()
	{

		Debug.Log ("add2");
		yield return new WaitForSeconds (1.5f);
		ConsoliAds.Instance.ShowInterstitial (7);
	}

	IEnumerator Ad3 ()
	{
		Debug.Log ("add3");
		yield return new WaitForSeconds (1.5f);
		ConsoliAds.Instance.ShowInterstitial (8);
	}

	IEnumerator Ad4 ()
	{
		Debug.Log ("add4");
		yield return new WaitForSeconds (1.5f);
		ConsoliAds.Instance.ShowInterstitial (9);
	}

	IEnumerator Ad5 ()
	{
		Debug.Log ("add5");
		yield return new WaitForSeconds (1.5f);
		ConsoliAds.Instance.ShowInterstitial (10);
	}

	void Update ()
	{
		if (Input.GetKey (KeyCode.Escape))
		{
		}

		// Levels 6 to 10 reuse Ad1 to Ad5, so interstitial placements 6 to 10 repeat every five
		// levels.
		if (Level == 1)
		{
			// This block runs before the win block below clears win, so it still sees the flag in
			// the frame it is set.
			if (win)
			{
				StartCoroutine (Ad1 ());
			}
		} else if (Level == 2)
		{
			if (win)
			{
				StartCoroutine (Ad2 ());
			}
		} else if (Level == 3)
		{
			if (win)
			{
				StartCoroutine (Ad3 ());
				// Level 3 also shows the rate-us popup 6 s later, before winWait freezes time at 7
				// s.
				StartCoroutine (ratelevelthree ());
			}
		} else if (Level == 4)
		{
			if (win)
			{
				StartCoroutine (Ad4 ());
			}
		} else if (Level == 5)
		{
			if (win)
			{
				StartCoroutine (Ad5 ());
			}
		} else if (Level == 6)
		{
			if (win)
			{
				StartCoroutine (Ad1 ());
			}
		} else if (Level == 7)
		{
			if (win)
			{
				StartCoroutine (Ad2 ());
			}
		}else if (Level == 8)
		{
			if (win)
			{
				StartCoroutine (Ad3 ());
			}
		}else if (Level == 9)
		{
			if (win)
			{
				StartCoroutine (Ad4 ());
			}
		}else if (Level == 10)
		{
			if (win)
			{
				StartCoroutine (Ad5 ());
			}
		}

		// The lose screen goes up in the first pass, so damageWait starts only once.
		if (!win && damage && !youLoose.activeSelf)
		{
			infoBtn.SetActive (false);
			SprintBtn.SetActive (false);
			MainCamera.GetComponent<VehicleCamera> ().enabled = false;
			JoyStick.GetComponent<EasyJoystick> ().enable = false;
			map.SetActive (false);
			// Person exposes its Animator as anim; idle is set here, and damageWait switches it to
			// cry a second later.
			Character.GetComponent<Person> ().anim.SetBool ("walk", false);
			Character.GetComponent<Person> ().anim.SetBool ("run", false);
			Character.GetComponent<Person> ().anim.SetBool ("idle", true);
			MainCamera.GetComponent<SuccessCamera> ().enabled = true;
			StartCoroutine (damageWait ());
		}

		if (win)
		{
			// Stopping the clock fixes the timer value that is banked below as the reward.
			stopTime = true;

			if (!damage)
			{
				infoBtn.SetActive (false);
				// Time left is the reward: 123.6 s remaining adds 124 to "score". This is the
				// balance buyRobot spends, separate from "TotalScore", which winWait() raises by 500
				// per win.
				PlayerPrefs.SetInt ("score", PlayerPrefs.GetInt ("score") + Mathf.RoundToInt (timer));
				scoreText.text = Mathf.RoundToInt (timer).ToString ();
				ScoreBox.SetActive (false);
				dummy.SetActive (false);
				JoyStick.GetComponent<EasyJoystick> ().enable = false;
				map.SetActive (false);
				// In levels 1, 9 and 10 SuccessCamera keeps whatever Player it already has.
				if (Level != 1 && Level != 9 && Level != 10)
				{
					MainCamera.GetComponent<SuccessCamera> ().Player = Character.transform;
				}
				MainCamera.GetComponent<VehicleCamera> ().enabled = false;
				MainCamera.GetComponent<SuccessCamera> ().enabled = true;
				if (Level != 1)
				{
					MainCamera.transform.position += new Vector3 (0, 1, 0);
				}
				pauseButton.gameObject.SetActive (false);
				SprintBtn.SetActive (false);
				timerBackImage.SetActive (false);
				rccCanvas.enabled = false;
				map.SetActive (false);
				StartCoroutine (winWait ());
				// Clearing win here keeps this block from running again next frame; winWait clears
				// it as well.
				win = false;

		
			}

		}
		

		// Holding B sets win, so the success sequence can be started from the keyboard.
		if (Input.GetKey (KeyCode.B))
		{
			win = true;
		}
		if (timer > 0 && !stopTime)
		{
			
			// Time.deltaTime is 0 while timeScale is 0, so pause and instruction screens also halt
			// the countdown.
			timer -= Time.deltaTime;

		}
	
		// For example, 125.4 s gives minutes 2 and seconds 5.4, shown as "02:05"; the whole seconds
		// are taken down, so 299.6 s shows "04:59", never ":60". The leading "0" is hard-coded, not
		// padding.
		float minutes = Mathf.Floor (timer / 60);

		float seconds = timer % 60;

		timeLeft.text = "0" + minutes + ":" + Mathf.FloorToInt (seconds).ToString ("D2");
	
		// Setting the timer back to 1 and stopping it keeps this check false after the first pass.
		// The half-speed timeScale also makes the 2 s wait in timeroverwait take about 4 real seconds.
		if (!win && timer <= 0.5f)
		{
			timer = 1f;
			stopTime = true;
			print (Level + "is not win");
			carloose = true;
			timeUpImage.gameObject.SetActive (true);
			StartCoroutine (timeroverwait ());
			map.SetActive (false);
			Time.timeScale = 0.5f;
			guiHide ();

			pauseButton.gameObject.SetActive (false);
			timerBackImage.gameObject.SetActive (false);
			ScoreBox.SetActive (false);
			dummy.SetActive (false);
			rccCanvas.enabled = false;
			SprintBtn.SetActive (false);


		}
	
	}

	/// <summary>
	/// Hands control to the car: the camera follows playerCar[0] with a longer chase distance, the
	/// engine starts, the walking Character is hidden and the car canvas replaces the joystick.
	/// manCam reverses each step.
	/// </summary>
	public void carCamChange ()
	{
		MainCamera.GetComponent<VehicleCamera> ().target = playerCar [0].transform;
		MainCamera.GetComponent<VehicleCamera> ().distance = 8.2f;
		MainCamera.GetComponent<VehicleCamera> ().height = -0.04f;
		MainCamera.GetComponent<VehicleCamera> ().Angle = 25.58f;
		// resumeGame, startOk and InfoOk infer the mode from Character.activeSelf, which depends
		// on this method hiding the Character.
		playerCar [0].GetComponent<RCC_CarControllerV3> ().engineRunning = true;
		Character.SetActive (false);	
		rccCanvas.enabled = true;
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
	}

	public void manCam ()
	{
		MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
		MainCamera.GetComponent<VehicleCamera> ().distance = 2.3f;
		MainCamera.GetComponent<VehicleCamera> ().height = 1.25f;
		MainCamera.GetComponent<VehicleCamera> ().Angle = 20f;
		playerCar [0].GetComponent<RCC_CarControllerV3> ().engineRunning = false;
		Character.SetActive (true);
		rccCanvas.enabled = false;
		JoyStick.GetComponent<EasyJoystick> ().enable = true;
	}

	public void mapOff ()
	{
		StartCoroutine (MapOff ());
	}

	/// <summary>
	/// The 0.1 s wait is in scaled time, so it does not finish while timeScale is 0.
	/// </summary>
	public IEnumerator MapOff ()
	{
		yield return new WaitForSeconds (0.1f);
		map.SetActive (false);
	}

	/// <summary>
	/// Shows placement 3 and freezes time; both walking and car controls are turned off, and
	/// resumeGame restores only the mode in use.
	/// </summary>
	public void pauseMenu ()
	{
		ButtonClick ();
		ConsoliAds.Instance.ShowInterstitial (3);
		Time.timeScale = 0;
		infoBtn.SetActive (false);
		SprintBtn.SetActive (false);
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		playerCar [0].GetComponent<RCC_CarControllerV3> ().engineRunning = false;
		pauseImage.gameObject.SetActive (true);
		pauseButton.gameObject.SetActive (false);
		rccCanvas.enabled = false;
		map.SetActive (false);
		timerBackImage.gameObject.SetActive (false);
		ScoreBox.SetActive (false);
	}

	public void resumeGame ()
	{
		ButtonClick ();
		// An inactive Character means the player is in the car, so car controls are restored
		// instead of the joystick.
		if (Character.gameObject.activeSelf)
		{
			JoyStick.GetComponent<EasyJoystick> ().enable = true;
			SprintBtn.SetActive (true);
		} else
		{
			rccCanvas.enabled = true;
			playerCar [0].GetComponent<RCC_CarControllerV3> ().engineRunning = true;
		}
		infoBtn.SetActive (true);
		Time.timeScale = 1;
		pauseImage.gameObject.SetActive (false);
		pauseButton.gameObject.SetActive (true);
		map.SetActive (true);
		timerBackImage.gameObject.SetActive (true);
		ScoreBox.SetActive (true);

	}

	public void restart ()
	{
		ButtonClick ();
		ConsoliAds.Instance.ShowInterstitial (4);
		Application.LoadLevel ("MainScene");
		// LoadLevel takes effect at the end of the frame, so this line still runs; the new scene's
		// Start also resets timeScale.
		Time.timeScale = 1;
	}

	public void Home ()
	{
		ButtonClick ();
		// Shows placement 5 before going to the menu; progress is not recorded here, unlike
		// HomeSuccess.
		ConsoliAds.Instance.ShowInterstitial (5);
		Application.LoadLevel ("MainMenu");
	}

	public void nextLevel ()
	{
		ButtonClick ();
		// A clean start for the fail counter, so the next level's first failure shows the plain
		// fail screen again.
		failCounter = 1;

		if (Level < 10)
		{
			// Level 10 records nothing; for lower levels CLProgress stores Level - 1 under
			// "Quest", and the stored value decides what Start loads next.
			GetComponent<CLProgress> ().updateLevel ("Quest", Level - 1);
		}

		Application.LoadLevel ("Loading");
	}

	/// <summary>
	/// Closes the intro panel opened by instructions, shows placement 12 and restores the HUD and
	/// controls for the current mode.
	/// </summary>
	public void startOk ()
	{
		ConsoliAds.Instance.ShowInterstitial (12);

		if (Character.gameObject.activeSelf)
		{
			JoyStick.GetComponent<EasyJoystick> ().enable = true;
			SprintBtn.SetActive (true);
		} else
		{
			rccCanvas.enabled = true;
		}
		ButtonClick ();
		map.SetActive (true);
		// The dummy object stays hidden in levels 2, 3, 4, 5 and 10 and is shown in the rest;
		// roboswitch also shows it.
		if (Level == 2 || Level == 3 || Level == 4 || Level == 5 || Level == 10)
		{
			dummy.SetActive (false);
		} else
		{
			dummy.SetActive (true);
		}

		infoBtn.SetActive (true);
		ScoreBox.SetActive (true);
		pauseButton.gameObject.SetActive (true);
		timerBackImage.SetActive (true);
		info.gameObject.SetActive (false);
		Time.timeScale = 1;

	}

	public void Instructions ()
	{
		StartCoroutine (instructions ());
	}

	/// <summary>
	/// Waits 2 s of scaled time, shows the goal for the current level, then freezes time until
	/// startOk resumes it.
	/// </summary>
	IEnumerator instructions ()
	{
		yield return new WaitForSeconds (2f);
		info.gameObject.SetActive (true);
		instructionOne.gameObject.SetActive (true);
		// These texts repeat the ones in Info, so a wording change has to be made in both methods.
		if (Level == 1)
		{
			instructionText.text = "Children are waiting in the car drive them to school with your robot";
		} else if (Level == 2)
		{
			instructionText.text = "you need another robot. Go to the showroom and buy another robot";
		} else if (Level == 3)
		{
			instructionText.text = "select the robot and cook food. Previously used robot is low on charge";
		} else if (Level == 4)
		{
			instructionText.text = "select the robot and clean. Previously used robot is low on charge";
		} else if (Level == 5)
		{
			instructionText.text = "buy the super robot";
		} else if (Level == 6)
		{
			instructionText.text = "clean with super robot";
		} else if (Level == 7)
		{
			instructionText.text = "clean kitchen with super robot";
		} else if (Level == 8)
		{
			instructionText.text = "cook food with super robot";
		} else if (Level == 9)
		{
			instructionText.text = "Drive to school with super robot";
		}else if (Level == 10)
		{
			instructionText.text = "go to office in your car";
		}
		Time.timeScale = 0;

	}

	/// <summary>
	/// Opens the goal panel on demand and freezes time; InfoOk closes it and restores the controls
	/// for the current mode.
	/// </summary>
	public void Info ()
	{
		SprintBtn.SetActive (false);
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		info.gameObject.SetActive (true);
		InfoInstruction.gameObject.SetActive (true);
		if (Level == 1)
		{
			InfoText.text = "Children are waiting in the car drive them to school with your robot";
		} else if (Level == 2)
		{
			InfoText.text = "you need another robot. Go to the showroom and buy another robot";
		} else if (Level == 3)
		{
			InfoText.text = "select the robot and cook food. Previously used robot is low on charge";
		} else if (Level == 4)
		{
			InfoText.text = "select the robot and clean. Previously used robot is low on charge";
		} else if (Level == 5)
		{
			InfoText.text = "buy the super robot";
		} else if (Level == 6)
		{
			InfoText.text = "clean with super robot";
		} else if (Level == 7)
		{
			InfoText.text = "clean kitchen with super robot";
		} else if (Level == 8)
		{
			InfoText.text = "cook food with super robot";
		} else if (Level == 9)
		{
			InfoText.text = "Drive to school with super robot";
		}else if (Level == 10)
		{
			InfoText.text = "go to office in your car";
		}
		Time.timeScale = 0;
	}

	public void InfoOk ()
	{
		if (Character.gameObject.activeSelf)
		{
			JoyStick.GetComponent<EasyJoystick> ().enable = true;
			SprintBtn.SetActive (true);
		} else
		{
			rccCanvas.enabled = true;
		}
		InfoInstruction.gameObject.SetActive (false);
		info.gameObject.SetActive (false);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Hides the car canvas, timer and score box but leaves the joystick and pause button alone.
	/// </summary>
	public void guiOff ()
	{
		rccCanvas.enabled = false;
		timerBackImage.gameObject.SetActive (false);
		ScoreBox.SetActive (false);
	}

	IEnumerator ratelevelthree ()
	{
		// Started together with winWait on level 3; at 6 s it comes up just before winWait freezes
		// time at 7 s.
		yield return new WaitForSeconds (6);
		rateUsPopup.gameObject.SetActive (true);
		Time.timeScale = 0;
	}

	public void rateUs ()
	{
		ButtonClick ();
		Application.OpenURL ("market://details?id=" + Adids.PACKAGE_NAME);
		rateUsPopup.gameObject.SetActive (false);
		Time.timeScale = 1;
	}

	public void noRate ()
	{
		ButtonClick ();
		rateUsPopup.gameObject.SetActive (false);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Timeline after a win: the map hides at 0.1 s; at 6 s the cutscene and dialogue close and 500
	/// is added to TotalScore and saved, for example 1500 becomes 2000. The win image appears, and
	/// time freezes 1 s later.
	/// </summary>
	IEnumerator winWait ()
	{
		win = false;
		mapOff ();
		yield return new WaitForSeconds (6f);
		CutScenePannel.SetActive (false);
		DialogueBox.SetActive (false);
		UpdateScore (SuccessScore);
		PlayerPrefs.SetInt ("TotalScore", ScorePoints);

		winGameImage.gameObject.SetActive (true);
		yield return new WaitForSeconds (1f);
		Time.timeScale = 0;

		// Level 3 and level 6 wins set the "car1" and "car2" keys to 1.
		if (Level == 3)
		{
			PlayerPrefs.SetInt ("car1", 1);
		} else if (Level == 6)
		{
			PlayerPrefs.SetInt ("car2", 1);
		}
		

	}

	/// <summary>
	/// The lose panel shows at once, the cry animation starts after 1 s, and after 3 more seconds
	/// the fail or skip panel appears and time freezes.
	/// </summary>
	IEnumerator damageWait ()
	{
		youLoose.SetActive (true);
		CutScenePannel.SetActive (false);
		pauseButton.gameObject.SetActive (false);
		infoBtn.SetActive (false);
		timerBackImage.SetActive (false);
		ScoreBox.SetActive (false);
		map.SetActive (false);
		yield return new WaitForSeconds (1f);
		Character.GetComponent<Person> ().anim.SetBool ("idle", false);
		Character.GetComponent<Person> ().anim.SetBool ("cry", true);
		yield return new WaitForSeconds (3f);
		// failCounter is shared with FailCount. The first failure of either kind shows the plain
		// panel and raises the counter to 2, and each later one shows a skip panel.
		if (failCounter >= 2)
		{
			skipLevel2.SetActive (true);
		} else
		{
			carDamageBackground.gameObject.SetActive (true);
			failCounter++;

		}

		// Clearing damage ends the lose state; youLoose is left active.
		damage = false;
		Time.timeScale = 0;
	}

	IEnumerator timeroverwait ()
	{
		// Update set timeScale to 0.5 before starting this, so the 2 s wait takes about 4 real
		// seconds.
		yield return new WaitForSeconds (2f);
		rccCanvas.enabled = false;
		CutScenePannel.SetActive (false);

		FailCount ();
	}

	/// <summary>
	/// The time-out counterpart of the failCounter check in damageWait; it uses SkipLevel, while
	/// damage uses skipLevel2.
	/// </summary>
	public void FailCount ()
	{
		if (failCounter >= 2)
		{
			SkipLevel.SetActive (true);
		} else
		{
			timesupBackground.gameObject.SetActive (true);
			failCounter++;
		}
		Time.timeScale = 0;
	}

	IEnumerator maincamOn ()
	{
		yield return new WaitForSeconds (4f);
		Time.timeScale = 0;
	}

	/// <summary>
	/// Resumes time and shows the timer; the HUD and controls are left as they are.
	/// </summary>
	public void startButton ()
	{
		Time.timeScale = 1;

		timerBackImage.gameObject.SetActive (true);
	}

	public void ShowScore ()
	{
		// Shows the spendable "score" balance, which wins raise by the seconds left and buyRobot
		// lowers.
		scoreText.text = PlayerPrefs.GetInt ("score").ToString ();
	}

	/// <summary>
	/// ScorePoints mirrors the running total so that winWait() can save it.
	/// </summary>
	public void UpdateScore (int points)
	{
		// The sum is only saved when winWait writes ScorePoints to "TotalScore".
		TotalScore = TotalScore + points;
		ScorePoints = TotalScore;
	}

	/// <summary>
	/// Starts at 1 and is static, so restart keeps it and a failure after a restart offers the
	/// skip. Only nextLevel puts it back to 1.
	/// </summary>
	public static int failCounter = 1;

	/// <summary>
	/// Closes whichever skip panel is open and shows its matching fail screen; failCounter is left
	/// unchanged.
	/// </summary>
	public void NoSkip ()
	{
		ButtonClick ();
		if (SkipLevel.activeSelf)
		{
			SkipLevel.SetActive (false);
			timesupBackground.SetActive (true);
		} else
		{
			skipLevel2.SetActive (false);
			carDamageBackground.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The panel stays up until tutorialEnd, which closes it, resumes time, fades the screen and
	/// starts CutScene1.
	/// </summary>
	public void Tutorial ()
	{
		cutscneObject.tutorialObjects.SetActive (true);

		TutorialPanel.SetActive (true);
		
	}

	public void tutorialEnd ()
	{
		ButtonClick ();
		Tutorialtxt5.SetActive (false);
		TutorialPanel.SetActive (false);
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		Time.timeScale = 1;
		ImageFade ();
		cutscneObject.CutScene1 ();
	}

	IEnumerator End_T ()
	{
		yield return new WaitForSeconds (1);
		Character.SetActive (true);
		MainCamera.SetActive (true);
	}

	/// <summary>
	/// Puts the current Character back on its level spawn point and makes the camera follow it.
	/// </summary>
	public void StartLevel ()
	{
		Character.transform.position = LevelPositions [Level - 1].transform.position;
		Character.transform.rotation = LevelPositions [Level - 1].transform.rotation;
		MainCamera.GetComponent<VehicleCamera> ().target = Character.transform;
		MainCamera.SetActive (true);
	}

	public void ButtonClick ()
	{
		// Needs an AudioSource on this object; the click plays at 0.7 volume.
		GetComponent<AudioSource> ().PlayOneShot (click, 0.7f);
	}

	IEnumerator JoyStickOn ()
	{
		yield return new WaitForSeconds (1);
		JoyStick.GetComponent<EasyJoystick> ().enable = true;

		Character.GetComponent<Person> ().anim.SetBool ("downPick", false);
		Character.GetComponent<Person> ().anim.SetBool ("pick", false);
		Character.GetComponent<Person> ().anim.SetBool ("idle", true);
	}

	public void ImageFade ()
	{

		StartCoroutine (CutSceneStarted ());
	}

	/// <summary>
	/// Waits one frame, then raises alpha by deltaTime * 4 per step. That is about 0.25 s at normal
	/// speed, and ImageUnFade then holds 1 s before fading out at the same rate. With timeScale 0
	/// the alpha would not change.
	/// </summary>
	IEnumerator CutSceneStarted ()
	{
		yield return null;
		f_image.gameObject.SetActive (true);
		f_image.enabled = true;

		CanvasGroup canvasGroup = f_image.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 0f;

		while (canvasGroup.alpha < 1)
		{
			canvasGroup.alpha += Time.deltaTime * 4;
			yield return new WaitForSeconds (0.01f);
		}

		StartCoroutine (ImageUnFade ());
	}

	IEnumerator ImageUnFade ()
	{
		yield return new WaitForSeconds (1f);
		CanvasGroup canvasGroup = f_image.GetComponent<CanvasGroup> ();
		canvasGroup.alpha = 1;

		print (canvasGroup.alpha);

		while (canvasGroup.alpha > 0)
		{

			canvasGroup.alpha -= Time.deltaTime * 4;
			yield return new WaitForSeconds (0.01f);

		}

		// The image is switched off once fully clear, so it no longer covers the screen.
		f_image.enabled = false;
		f_image.gameObject.SetActive (false);
	}

	/// <summary>
	/// Opens the dialogue and, on success, sets win so Update runs the success sequence and banks
	/// the seconds left.
	/// </summary>
	public void buyRobot ()
	{
		DialogueBox.SetActive (true);
		if (Level == 2)
		{
			// Level 2 costs 100; a balance of 80, for example, gives 80 - 100 = -20 and shows the
			// refusal text.
			if (PlayerPrefs.GetInt ("score") - 100 >= 0)
			{
				DialogueText.text = "Congratulations";

				PlayerPrefs.SetInt ("score", PlayerPrefs.GetInt ("score") - 100);
				ShowScore ();
				robotBuyBtn.SetActive (false);
				win = true;
			} else
			{
				DialogueText.text = "Play the previous level and complete it more quickly to earn points";
			}
		} else
		{
			DialogueText.text = "Congratulations";

			// Every level other than 2 takes 5000 from the balance here.
			PlayerPrefs.SetInt ("score", PlayerPrefs.GetInt ("score") - 5000);
			ShowScore ();
			robotbuylvl5.SetActive (false);
			win = true;

		}
	}

	/// <summary>
	/// Disables the joystick and starts the fade after 0.5 s; the switch comes 1 s later while the
	/// screen is still covered. Level 3 uses the lvl3 robots and any other level the lvl4 ones.
	/// </summary>
	IEnumerator robo1co ()
	{
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		yield return new WaitForSeconds (0.5f);
		ImageFade ();
		yield return new WaitForSeconds (1f);
		if (Level == 3)
		{
			roboswitch (lvl3robo1, lvl3robo2);
			broom2.SetActive (true);
		} else
		{
			roboswitch (lvl4robo1, lvl4robo2);
			lvl4broom1.SetActive (true);
			lvl4panrobo2.SetActive (true);
		}
	}

	public void robo1select ()
	{
		if (Level == 3)
		{
			// Level 3 leaves only 15 s after choosing this robot.
			timer = 15f;
		}
		
		robobool = true;
		// Destroy runs at the end of the frame, so when roboswitch later re-enables child 0 it
		// reaches the level's former second child.
		Destroy (levels [Level - 1].transform.GetChild (0).gameObject);
		robo1btn.SetActive (false);
		StartCoroutine (robo1co ());
	}

	IEnumerator robo2co ()
	{
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		yield return new WaitForSeconds (0.5f);
		ImageFade ();
		yield return new WaitForSeconds (1f);
		if (Level == 3)
		{
			roboswitch (lvl3robo2, lvl3robo1);
			broom1.SetActive (true);
		} else
		{
			roboswitch (lvl4robo2, lvl4robo1);
			lvl4broom2.SetActive (true);
			lvl4panrobo1.SetActive (true);
		}
	}

	public void robo2select ()
	{
		// Level 4 leaves only 10 s after choosing this robot.
		if (Level == 4)
		{
			timer = 10f;
		}
		robo2btn.SetActive (false);
		Destroy (levels [Level - 1].transform.GetChild (0).gameObject);
		StartCoroutine (robo2co ());
	}

	/// <summary>
	/// Makes robo the player: its Person and JoystickEvent are enabled, its AI disabled and its tag
	/// set to "Player". The map, camera and joystick are pointed at it and Character is swapped,
	/// and the other robot's NavMeshAgent is turned on.
	/// </summary>
	void roboswitch (GameObject robo, GameObject AIrobo)
	{
		robo.GetComponent<Person> ().enabled = true;
		robo.gameObject.tag = "Player";
		robo.GetComponent<JoystickEvent> ().enabled = true;
		robo.GetComponent<AI> ().enabled = false;
		
		map.GetComponent<MapCanvasController> ().playerTransform = robo.transform;
		MainCamera.GetComponent<VehicleCamera> ().target = robo.transform;
		JoyStick.GetComponent<EasyJoystick> ().XAxisTransform = robo.transform;
		JoyStick.GetComponent<EasyJoystick> ().YAxisTransform = robo.transform;
		Character.SetActive (false);
		Character = robo;
		Character.SetActive (true);
		
		AIrobo.GetComponent<NavMeshAgent> ().enabled = true;
		levels [Level - 1].transform.GetChild (0).gameObject.SetActive (true);
		JoyStick.GetComponent<EasyJoystick> ().enable = true;
		dummy.SetActive (true);
	}

	/// <summary>
	/// Reads the Animator directly from the Character's root, while other methods go through
	/// Person.anim.
	/// </summary>
	public void guiHide ()
	{
		JoyStick.GetComponent<EasyJoystick> ().enable = false;
		Character.GetComponent<Animator> ().SetBool ("walk", false);
		Character.GetComponent<Animator> ().SetBool ("run", false);
		pauseButton.SetActive (false);
		infoBtn.SetActive (false);
		SprintBtn.SetActive (false);
	}

	/// <summary>
	/// Re-enables only the joystick controls and buttons, not the car canvas.
	/// </summary>
	public void showGui ()
	{
		JoyStick.GetComponent<EasyJoystick> ().enable = true;
		pauseButton.SetActive (true);
		infoBtn.SetActive (true);
		SprintBtn.SetActive (true);
	}

	public void watchVideo ()
	{
		GetComponent<watchvideo> ().watchVideo ();
	}

	/// <summary>
	/// Like Home, but it records progress the way nextLevel does; there is no click sound and
	/// failCounter is not reset.
	/// </summary>
	public void HomeSuccess ()
	{
		ConsoliAds.Instance.ShowInterstitial (5);

		if (Level < 10)
		{
			GetComponent<CLProgress> ().updateLevel ("Quest", Level - 1);
		}

		Application.LoadLevel ("MainMenu");
	}

}
