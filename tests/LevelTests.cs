/*
 * Plays the game through Program.Run, the same text commands the console host takes, and checks
 * GameManager's fields, PlayerPrefs and Time.timeScale after each step. Play resets the saved keys
 * and GameManager's static failCounter and tutorialSeen, saves Quest and loads MainScene; Playing
 * then waits out the opening and clicks startOk so the clock runs. The engine lists, PlayerPrefs,
 * timeScale and Scene.manager are static and shared by every test, which is why the assembly
 * attribute turns off parallel runs. Each wait is a whole number of 0.02 s frames, so timers are
 * checked within small ranges where float sums drift.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each job of shared/JOBS.md played through example/'s commands, then the rules those jobs rest on.
/// </summary>
public class LevelTests
{
	/// <summary>
	/// Read anew each time, because every MainScene build makes a new GameManager, and Scene.Build
	/// sets it to null for any scene other than MainScene or Loading.
	/// </summary>
	static GameManager Game
	{
		get { return Scene.manager; }
	}

	/// <summary>
	/// The outputs are joined in order, so a test can look for a line written by any of the
	/// commands.
	/// </summary>
	static string Run (params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
		{
			output += Program.Run (command);
		}
		return output;
	}

	/// <summary>
	/// A new run of the game with "Quest" saved as quest, MainScene loaded, then the commands.
	/// </summary>
	static string Play (int quest, params string[] commands)
	{
		// Clears every saved key, so score, TotalScore, car1 and car2 left by an earlier test read
		// as 0 again.
		PlayerPrefs.DeleteAll ();
		// Both statics outlive scene loads and earlier tests, so they are set here; tutorialSeen
		// true keeps the tutorial panel away except in the test that clears it.
		GameManager.failCounter = 1;
		GameManager.tutorialSeen = true;
		// Quest is saved before the load so the new scene starts on it; quest N plays Level N + 1.
		Run ("prefs Quest " + quest, "load MainScene");
		return Run (commands);
	}

	/// <summary>
	/// Past the opening and the instructions, with time running.
	/// </summary>
	static string Playing (int quest, params string[] commands)
	{
		// 8 s is 400 frames, long enough for each opening to reach its instructions; startOk then
		// sets timeScale back to 1.
		Play (quest, "wait 8", "click startOk");
		return Run (commands);
	}

	[Theory]
	[InlineData (0, "Character", 300, true)]
	[InlineData (1, "ManPlayer", 250, true)]
	[InlineData (2, "ManPlayer", 200, false)]
	[InlineData (3, "ManPlayer", 200, false)]
	[InlineData (4, "ManPlayer", 250, true)]
	[InlineData (5, "Robots[2]", 200, false)]
	[InlineData (6, "Robots[2]", 200, false)]
	[InlineData (7, "Robots[2]", 200, false)]
	[InlineData (8, "Robots[2]", 300, true)]
	[InlineData (9, "ManPlayer", 300, true)]
	public void LevelStartPlacesTheLevelsCharacterAndTimer (int quest, string character, float timer, bool carParked)
	{
		// Play has already loaded once; the score is saved after that load, so a second load is
		// needed for scoreText to show 42.
		Play (quest, "prefs score 42", "load MainScene");
		Assert.Equal (quest + 1, Game.Level);
		Assert.True (Game.levels [quest].activeSelf);
		Assert.Equal (character, Game.Character.name);
		Assert.True (Game.Character.activeSelf);
		Assert.Equal (Game.LevelPositions [quest].transform.position, Game.Character.transform.position);
		Assert.Same (Game.Character.transform, Game.MainCamera.GetComponent<VehicleCamera> ().target);
		// A range rather than an exact value leaves room for the frames already run since the
		// level started.
		Assert.InRange (Game.timer, timer - 0.1f, timer);
		Assert.Equal (carParked, Game.playerCar [0].activeSelf);
		if (carParked)
		{
			Assert.Equal (Game.busPos [0].position, Game.playerCar [0].transform.position);
		}
		Assert.Equal ("42", Game.scoreText.text);
	}

	[Fact]
	public void TutorialShowsOnceAndItsEndRunsTheCutScene ()
	{
		Play (0);
		GameManager.tutorialSeen = false;
		Run ("load MainScene");
		Assert.True (Game.TutorialPanel.activeSelf);
		Assert.True (Game.cutscneObject.tutorialObjects.activeSelf);
		// The short wait lets one frame run so the objects tutorialEnd asks for are in place.
		Run ("click tutorialEnd", "wait 0.1");
		Assert.False (Game.TutorialPanel.activeSelf);
		Assert.True (Game.f_image.gameObject.activeSelf);
		Assert.True (Game.CutScenePannel.activeSelf);
		Run ("wait 7.1");
		Assert.Equal ("Children are waiting in the car drive them to school with your robot", Game.instructionText.text);
		// The second load shows the cut scene but no tutorial, so having seen it is remembered
		// across the load.
		Run ("load MainScene");
		Assert.False (Game.TutorialPanel.activeSelf);
		Assert.True (Game.CutScenePannel.activeSelf);
	}

	[Fact]
	public void OpeningRunsTheCutSceneThenTheInstructionsThenPlay ()
	{
		// At 6 s the 5 s cut scene is over but the instructions are not up yet; they appear within
		// the next 1.1 s.
		Play (1, "wait 6");
		Assert.False (Game.CutScenePannel.activeSelf);
		Assert.True (Game.MainCamera.activeSelf);
		Assert.False (Game.info.activeSelf);
		Run ("wait 1.1");
		Assert.True (Game.instructionOne.activeSelf);
		Assert.Equal ("you need another robot. Go to the showroom and buy another robot", Game.instructionText.text);
		Assert.Equal (0, Time.timeScale);
		string output = Run ("click startOk");
		Assert.Contains ("ConsoliAds interstitial 12", output);
		Assert.True (Game.JoyStick.GetComponent<EasyJoystick> ().enable);
		Assert.True (Game.SprintBtn.activeSelf);
		Assert.False (Game.dummy.activeSelf);
		Assert.True (Game.timerBackImage.activeSelf);
		Assert.Equal (1, Time.timeScale);

		// Level 5 has no cut scene: its instructions are already showing after 2.1 s.
		Play (4, "wait 2.1");
		Assert.False (Game.CutScenePannel.activeSelf);
		Assert.Equal ("buy the super robot", Game.instructionText.text);
		Playing (5);
		Assert.True (Game.dummy.activeSelf);
	}

	[Fact]
	public void CountdownRunsAndShowsWholeSeconds ()
	{
		Playing (1);
		float start = Game.timer;
		// 10 s is 500 frames of 0.02 s at timeScale 1, so the timer falls by 10 give or take float
		// drift.
		Run ("wait 10");
		Assert.InRange (Game.timer, start - 10.05f, start - 9.95f);
		// The frame runs before the text is read: 125.42 less 0.02 is 125.40, shown as 02:05, and
		// 240.01 less 0.02 is 239.99, which is 3 minutes and 59 whole seconds, so 03:59.
		Run ("set timer 125.42", "wait 0.02");
		Assert.Equal ("02:05", Game.timeLeft.text);
		Run ("set timer 240.01", "wait 0.02");
		Assert.Equal ("03:59", Game.timeLeft.text);
	}

	[Fact]
	public void TimeOutShowsTimeUpThenTheRetryPanel ()
	{
		// Once timeScale is 0.5 each 0.02 s frame adds only 0.01 s of scaled time, so the 4.2 s
		// wait after this is about 2.1 s of scaled time.
		Playing (1, "set timer 0.6", "wait 0.2");
		Assert.True (Game.timeUpImage.activeSelf);
		Assert.Equal (0.5f, Time.timeScale);
		Assert.False (Game.timerBackImage.activeSelf);
		Assert.False (Game.pauseButton.activeSelf);
		Run ("wait 4.2");
		Assert.True (Game.timesupBackground.activeSelf);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void DamageShowsTheLoseScreenThenTheRetryPanel ()
	{
		Playing (1, "set damage true", "wait 0.1");
		Assert.True (Game.youLoose.activeSelf);
		Assert.True (Game.Character.GetComponent<Person> ().anim.GetBool ("idle"));
		Run ("wait 4.1");
		Assert.True (Game.Character.GetComponent<Person> ().anim.GetBool ("cry"));
		Assert.True (Game.carDamageBackground.activeSelf);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void FailuresShareOneCountThatOnlyNextLevelSetsBack ()
	{
		// The first failure, by damage, shows the plain retry panel.
		Playing (1, "set damage true", "wait 4.2");
		Assert.True (Game.carDamageBackground.activeSelf);
		// The 0.02 s wait after restart lets the pending MainScene load run, so the timer is then
		// set on the new GameManager; this second failure, a time out, offers SkipLevel instead,
		// so both kinds share one count.
		Run ("click restart", "wait 0.02", "set timer 0.6", "wait 4.5");
		Assert.True (Game.SkipLevel.activeSelf);
		Assert.False (Game.timesupBackground.activeSelf);
		// Declining the skip falls back to the time out panel.
		Run ("click NoSkip");
		Assert.False (Game.SkipLevel.activeSelf);
		Assert.True (Game.timesupBackground.activeSelf);
		Run ("click restart", "wait 0.02", "set damage true", "wait 4.2");
		Assert.True (Game.skipLevel2.activeSelf);
		Assert.False (Game.carDamageBackground.activeSelf);
		Run ("click NoSkip");
		Assert.False (Game.skipLevel2.activeSelf);
		Assert.True (Game.carDamageBackground.activeSelf);
		// After nextLevel a time out shows timesupBackground with no skip offer, so the count was
		// set back.
		Run ("click nextLevel", "wait 0.02", "set timer 0.6", "wait 4.5");
		Assert.True (Game.timesupBackground.activeSelf);
	}

	[Fact]
	public void WinAddsTheRoundedTimeLeftAndShowsTheWinImage ()
	{
		// score is saved as 10 after startOk, so only the win adds to it.
		Play (5, "prefs TotalScore 100", "load MainScene", "wait 8", "click startOk", "prefs score 10", "set timer 123.6");
		// Holding B for one frame wins level 6: 123.6 less that frame's 0.02 is 123.58, which
		// rounds to 124; added to the saved 10 that makes 134.
		string output = Run ("key B", "wait 0.02");
		Assert.Equal (134, PlayerPrefs.GetInt ("score"));
		Assert.Equal ("124", Game.scoreText.text);
		Assert.True (Game.MainCamera.GetComponent<SuccessCamera> ().enabled);
		Assert.Same (Game.Character.transform, Game.MainCamera.GetComponent<SuccessCamera> ().Player);
		Assert.False (Game.MainCamera.GetComponent<VehicleCamera> ().enabled);
		// The outputs of both runs are kept, so the interstitial written during the wait is found.
		output += Run ("wait 6.1");
		Assert.Contains ("ConsoliAds interstitial 6", output);
		Assert.True (Game.winGameImage.activeSelf);
		Assert.Equal (600, PlayerPrefs.GetInt ("TotalScore"));
		Run ("wait 1.1");
		Assert.Equal (0, Time.timeScale);
	}

	[Theory]
	[InlineData (2, 1, 0, true)]
	[InlineData (3, 0, 0, false)]
	[InlineData (5, 0, 1, false)]
	public void WinUnlocksCarsAndAsksForARatingOnTheirLevelsOnly (int quest, int car1, int car2, bool rate)
	{
		// set win true ends the level as won without playing it; 7 s passes what follows the win.
		Playing (quest, "set win true", "wait 7");
		Assert.Equal (rate, Game.rateUsPopup.activeSelf);
		// The popup is closed first, since it leaves timeScale at 0 and the 2 s wait would not
		// advance.
		Run ("click noRate", "wait 2");
		Assert.Equal (car1, PlayerPrefs.GetInt ("car1"));
		Assert.Equal (car2, PlayerPrefs.GetInt ("car2"));
	}

	[Fact]
	public void RateUsOpensTheStorePageAndLetsTimeRun ()
	{
		Playing (2, "set win true", "wait 7");
		// While the rating popup shows, time is frozen.
		Assert.Equal (0, Time.timeScale);
		string output = Run ("click rateUs");
		Assert.Contains ("OpenURL market://details?id=" + Adids.PACKAGE_NAME, output);
		Assert.False (Game.rateUsPopup.activeSelf);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void DrivingAndWalkingSwitchCameraEngineAndControls ()
	{
		// Switching to the car moves the camera onto it, starts its engine and hides the
		// character.
		Playing (1, "click carCamChange");
		RCC_CarControllerV3 car = Game.playerCar [0].GetComponent<RCC_CarControllerV3> ();
		Assert.Same (Game.playerCar [0].transform, Game.MainCamera.GetComponent<VehicleCamera> ().target);
		Assert.True (car.engineRunning);
		Assert.False (Game.Character.activeSelf);
		Assert.True (Game.rccCanvas.enabled);
		// Pausing stops the car's engine and resuming starts it again while still driving.
		Run ("click pauseMenu");
		Assert.False (car.engineRunning);
		Run ("click resumeGame");
		Assert.True (car.engineRunning);
		Assert.True (Game.rccCanvas.enabled);
		Run ("click manCam");
		Assert.Same (Game.Character.transform, Game.MainCamera.GetComponent<VehicleCamera> ().target);
		Assert.False (car.engineRunning);
		Assert.True (Game.Character.activeSelf);
		Assert.True (Game.JoyStick.GetComponent<EasyJoystick> ().enable);
	}

	[Fact]
	public void PauseFreezesAndResumeLetsTimeRun ()
	{
		string output = Playing (1, "click pauseMenu");
		Assert.Contains ("ConsoliAds interstitial 3", output);
		Assert.Contains ("PlayOneShot click", output);
		Assert.True (Game.pauseImage.activeSelf);
		float timer = Game.timer;
		// At timeScale 0 each frame's deltaTime is 0, so the timer stays exactly equal, not just
		// close.
		Run ("wait 1");
		Assert.Equal (timer, Game.timer);
		Run ("click resumeGame", "wait 1");
		Assert.False (Game.pauseImage.activeSelf);
		Assert.True (Game.timer < timer);
	}

	[Fact]
	public void InfoShowsTheLevelsTextFrozen ()
	{
		Playing (6, "click Info");
		Assert.Equal ("clean kitchen with super robot", Game.InfoText.text);
		Assert.True (Game.info.activeSelf);
		Assert.Equal (0, Time.timeScale);
		Run ("click InfoOk");
		Assert.False (Game.info.activeSelf);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void LeavingTheLevelLoadsTheSceneAskedFor ()
	{
		Playing (3, "click pauseMenu");
		GameManager old = Game;
		// Restart reloads MainScene with Quest unchanged, so the new GameManager is on the same
		// level.
		Assert.Contains ("LoadLevel MainScene", Run ("click restart", "wait 0.02"));
		Assert.NotSame (old, Game);
		Assert.Equal (4, Game.Level);
		Assert.Equal (1, Time.timeScale);
		// Any scene but MainScene or Loading leaves Scene.manager null.
		Assert.Contains ("LoadLevel MainMenu", Run ("click Home", "wait 0.02"));
		Assert.Null (Game);

		Playing (3, "set damage true", "wait 4.2");
		// Loading asks for MainScene in turn, and the engine loads both within one frame, so after
		// nextLevel saves Quest 4 the new scene is already on Level 5.
		Assert.Contains ("LoadLevel Loading", Run ("click nextLevel", "wait 0.02"));
		Assert.Equal (4, PlayerPrefs.GetInt ("Quest"));
		Assert.Equal (5, Game.Level);
		Assert.Equal (1, GameManager.failCounter);

		Playing (3, "set damage true", "wait 4.2");
		// HomeSuccess saves the progress too but, unlike nextLevel, leaves the count that the one
		// failure raised from 1 to 2.
		Assert.Contains ("LoadLevel MainMenu", Run ("click HomeSuccess"));
		Assert.Equal (4, PlayerPrefs.GetInt ("Quest"));
		Assert.Equal (2, GameManager.failCounter);
	}

	[Fact]
	public void NextLevelOnLevelTenWritesNoProgress ()
	{
		// On level 10, quest 9, Quest stays 9.
		Playing (9, "click nextLevel");
		Assert.Equal (9, PlayerPrefs.GetInt ("Quest"));
	}

	[Fact]
	public void BuyRobotSpendsTheScoreAndWins ()
	{
		// On level 2 the robot costs 100: 150 leaves 50.
		Playing (1, "prefs score 150", "click buyRobot");
		Assert.Equal ("Congratulations", Game.DialogueText.text);
		Assert.Equal (50, PlayerPrefs.GetInt ("score"));
		Assert.False (Game.robotBuyBtn.activeSelf);
		// The win's camera switch shows only after a frame has run.
		Run ("wait 0.02");
		Assert.True (Game.MainCamera.GetComponent<SuccessCamera> ().enabled);

		// On level 5 it costs 5000: 6000 leaves 1000, and the level is won at once.
		Playing (4, "prefs score 6000", "click buyRobot");
		Assert.Equal (1000, PlayerPrefs.GetInt ("score"));
		Assert.False (Game.robotbuylvl5.activeSelf);
		Assert.True (Game.win);
	}

	[Fact]
	public void BuyRobotOnLevelTwoNeedsOneHundredPoints ()
	{
		// 99 is one short of the 100 needed, so nothing is spent and no win follows.
		Playing (1, "prefs score 99", "click buyRobot", "wait 0.02");
		Assert.Equal ("Play the previous level and complete it more quickly to earn points", Game.DialogueText.text);
		Assert.Equal (99, PlayerPrefs.GetInt ("score"));
		Assert.True (Game.robotBuyBtn.activeSelf);
		Assert.False (Game.MainCamera.GetComponent<SuccessCamera> ().enabled);
	}

	[Theory]
	[InlineData (2, "robo1select", "lvl3robo1", "lvl3robo2", "broom2", 15)]
	[InlineData (2, "robo2select", "lvl3robo2", "lvl3robo1", "broom1", 0)]
	[InlineData (3, "robo1select", "lvl4robo1", "lvl4robo2", "lvl4broom1", 0)]
	[InlineData (3, "robo2select", "lvl4robo2", "lvl4robo1", "lvl4broom2", 10)]
	public void ChoosingARobotHandsItControl (int quest, string click, string chosen, string other, string tool, float cut)
	{
		Playing (quest, "click " + click);
		// Two of the four choices also set the timer to a fixed value; the others leave it well
		// above 150.
		if (cut > 0)
		{
			Assert.Equal (cut, Game.timer);
		} else
		{
			Assert.True (Game.timer > 150);
		}
		// f_image shows within 0.7 s; control is handed over within 1 s more.
		Run ("wait 0.7");
		Assert.True (Game.f_image.gameObject.activeSelf);
		Run ("wait 1");
		// The robots are read by reflection because their field names come from the test data.
		GameObject robot = (GameObject)typeof (GameManager).GetField (chosen).GetValue (Game);
		GameObject aiRobot = (GameObject)typeof (GameManager).GetField (other).GetValue (Game);
		Assert.Same (robot, Game.Character);
		Assert.Equal ("Player", robot.tag);
		Assert.True (robot.GetComponent<JoystickEvent> ().enabled);
		Assert.False (robot.GetComponent<AI> ().enabled);
		Assert.Same (robot.transform, Game.MainCamera.GetComponent<VehicleCamera> ().target);
		Assert.Same (robot.transform, Game.map.GetComponent<MapCanvasController> ().playerTransform);
		Assert.True (aiRobot.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled);
		// child 1 has left the level object, so child 2 is now at index 0.
		Assert.Equal ("level " + (quest + 1) + " child 2", Game.levels [quest].transform.GetChild (0).gameObject.name);
		Assert.True (Game.levels [quest].transform.GetChild (0).gameObject.activeSelf);
		Assert.True (((GameObject)typeof (GameManager).GetField (tool).GetValue (Game)).activeSelf);
	}

	[Fact]
	public void GuiButtonsHideAndShowTheHud ()
	{
		// guiOff hides only timer and score, guiHide hides the controls, and showGui brings the
		// controls back.
		Playing (1, "click guiOff");
		Assert.False (Game.timerBackImage.activeSelf);
		Assert.False (Game.ScoreBox.activeSelf);
		Run ("click guiHide");
		Assert.False (Game.JoyStick.GetComponent<EasyJoystick> ().enable);
		Assert.False (Game.pauseButton.activeSelf);
		Assert.False (Game.infoBtn.activeSelf);
		Run ("click showGui");
		Assert.True (Game.JoyStick.GetComponent<EasyJoystick> ().enable);
		Assert.True (Game.pauseButton.activeSelf);
		Assert.True (Game.SprintBtn.activeSelf);
	}

	[Fact]
	public void WatchVideoAsksForARewardedVideo ()
	{
		// The ad stub writes the rewarded video request as a line, which is what is looked for.
		Assert.Contains ("ConsoliAds rewarded video", Playing (1, "click watchVideo"));
	}
}
