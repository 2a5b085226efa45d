/*
 * Drives the game end to end through Program.Start and Program.Do. Each test writes key=value
 * prefs to a temporary file, loads scene 1 (or the splash), then presses, waits and drives by
 * command. It checks what is shown through activeInHierarchy, what was said through Engine.Log,
 * and what was saved through PlayerPrefs. Engine, PlayerPrefs, Time.timeScale, Advertisement and
 * LevelSelectionPanel's static fields are shared, so each Play reopens prefs, clears the log and
 * rebuilds the scene. Waits count 0.02 s frames, so each timing check brackets a moment between
 * two frame counts.
 */
using System;
using System.IO;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>The game's jobs, played through the example's scenes and commands.</summary>
public class JobTests
{
	/// <summary>
	/// A full lap of any track: the three checkpoints in order, then the finish.
	/// </summary>
	static readonly string[] race = { "drive Checkpoint1", "drive Checkpoint2", "drive Checkpoint3", "drive Finish" };

	/// <summary>Opens a saved game of these key=value words, loads scene 1 and carries out the commands.</summary>
	static void Play (string prefs, params string[] commands)
	{
		string file = Path.GetTempFileName ();
		// Spaces become line breaks, so "Coins=5 Car1=1" gives two pairs, and "" gives an empty
		// file with no keys.
		File.WriteAllText (file, prefs.Replace (' ', '\n'));
		PlayerPrefs.Open (file);
		// The log is cleared before the scene loads, so Said sees the loading's own lines but none
		// from earlier tests.
		Engine.Log.Clear ();
		// Starting at scene 1 skips the splash.
		Program.Start (1);
		Do (commands);
	}

	static void Do (params string[] commands)
	{
		foreach (var command in commands)
			Program.Do (command);
	}

	/// <summary>
	/// Goes through car and level selection to a running level. wait 6 is 300 frames, past the
	/// roughly 5.74 s after the click at which the level manager shows in
	/// ChosenLevelStartsAfterTheLoadingScreen.
	/// </summary>
	static string[] ToLevel (int number) => new[] { "click Play", "click Next", "click Level" + number, "wait 6" };
	static GameObject Find (string name) => Engine.Find (name);
	/// <summary>
	/// Uses activeInHierarchy, so a panel under a hidden parent counts as hidden; Find prefers the
	/// active one of two objects with the same name.
	/// </summary>
	static bool Shown (string name) => Find (name).activeInHierarchy;
	static bool Said (string line) => Engine.Log.Contains (line);
	static string Label (string name) => Find (name).GetComponent<Text> ().text;
	/// <summary>
	/// Child 0 of a marked button is the Mark image that Program.Press adds.
	/// </summary>
	static bool Marked (string name) => Find (name).transform.GetChild (0).GetComponent<Image> ().enabled;
	/// <summary>
	/// A missing key reads 0, so tests that must tell a saved 0 from no key call GetInt with a
	/// default of 1 instead.
	/// </summary>
	static int Pref (string key) => PlayerPrefs.GetInt (key);

	/// <summary>
	/// Compares the arrow's forward axis with the unit vector from the arrow to the target, to
	/// three decimals. For a target at (160, 0, 200) seen from the origin, that vector is about
	/// (0.625, 0, 0.781).
	/// </summary>
	static void AssertFacing (Vector3 target)
	{
		var arrow = Find ("Arrow").transform;
		var to = target - arrow.position;
		float length = MathF.Sqrt (to.x * to.x + to.y * to.y + to.z * to.z);
		Assert.Equal (to.x / length, arrow.forward.x, 3);
		Assert.Equal (to.y / length, arrow.forward.y, 3);
		Assert.Equal (to.z / length, arrow.forward.z, 3);
	}

	[Fact]
	public void SplashLoadsTheMenuAfterThreeSeconds ()
	{
		// A fresh temporary file, so no saved value carries over.
		PlayerPrefs.Open (Path.GetTempFileName ());
		Program.Start (0);
		// 2.96 s is 148 frames and the splash is still there. 0.06 s adds 3 frames, and by frame
		// 151 the menu scene has replaced it, so the switch falls at about 3 s.
		Do ("wait 2.96");
		Assert.NotNull (Find ("PrivacyPolicy"));
		Do ("wait 0.06");
		Assert.Null (Find ("PrivacyPolicy"));
		Assert.NotNull (Find ("MainMenu"));
	}

	[Fact]
	public void MainMenuShowsCoinsAndSetsUpAFirstRun ()
	{
		// Set away from 1 beforehand so that the check below shows the menu resets it.
		Time.timeScale = 0.1f;
		// wait 0 runs no frame, only the pending Starts.
		Play ("Coins=40", "wait 0");
		Assert.Equal ("40", Label ("Coins"));
		Assert.Equal ("40", Label ("CarCoins"));
		Assert.Equal (1, Pref ("LevelCompleted"));
		Assert.Equal (1, Pref ("Car0"));
		Assert.Equal (1f, Time.timeScale);
		Assert.True (Shown ("LiveMenu") && Shown ("MainPanel"));
		Assert.True (Said ("ads ShowCenterBanner"));
	}

	[Fact]
	public void MenuPanelsOpenAndCloseWithTheirSounds ()
	{
		Play ("", "click SettingPanel");
		Assert.True (Shown ("Settings") && Shown ("SettingsCamera") && !Shown ("MainPanel") && Said ("sound settings"));
		Do ("click backToMainMenu");
		Assert.True (!Shown ("Settings") && Shown ("MainPanel") && Said ("sound back"));
		Do ("click OpenMore", "click backToMainMenu");
		Assert.False (Shown ("MorePanel"));
		Do ("click ShowPackagesPanel");
		Assert.True (Shown ("Packages"));
		Do ("click closePackagesPanel");
		Assert.False (Shown ("Packages"));
		// Opened by hand, since only a finished video opens it.
		Find ("RewardedPanel").SetActive (true);
		Do ("click CloseRewardedPanel");
		Assert.True (!Shown ("RewardedPanel") && Said ("sound click"));
		Do ("click showQuitPanel");
		Assert.True (Shown ("QuitPanel") && Shown ("QuitCamera") && !Shown ("MainPanel"));
		Do ("click No");
		Assert.True (!Shown ("QuitPanel") && Shown ("MainPanel"));
		Do ("click showQuitPanel", "click Yes");
		// After a quit, Play still works because Program.Start clears Quit and builds scene 1
		// again.
		Assert.True (Engine.Quit);
		Play ("", "click Play");
		Assert.True (Shown ("CarSelectionPanel") && Shown ("CarSelection") && Shown ("CarSelectionCamera"));
		Assert.True (!Shown ("MainPanel") && !Shown ("LiveMenu"));
	}

	[Fact]
	public void SoundAndMusicSwitchesSetVolumesAndMarkTheChoice ()
	{
		Play ("", "click SettingPanel", "click SoundOFF");
		Assert.Equal (0f, AudioListener.volume);
		// The default of 1 lets a saved 0 be told apart from a missing key.
		Assert.Equal (0, PlayerPrefs.GetInt ("Sound", 1));
		Assert.True (Marked ("SoundOFF") && !Marked ("SoundON"));
		Do ("click SoundON");
		Assert.Equal (1f, AudioListener.volume);
		Assert.Equal (1, Pref ("Sound"));
		Assert.True (Marked ("SoundON") && !Marked ("SoundOFF"));
		Do ("click BGMusicOFF");
		Assert.Equal (0f, Find ("Music").GetComponent<AudioSource> ().volume);
		Assert.Equal (0, PlayerPrefs.GetInt ("Music", 1));
		Assert.True (Marked ("BGMusicOFF") && !Marked ("BGMusicON"));
		Do ("click BGMusicON");
		Assert.Equal (1f, Find ("Music").GetComponent<AudioSource> ().volume);
		Assert.Equal (1, Pref ("Music"));
		Assert.True (Marked ("BGMusicON") && !Marked ("BGMusicOFF"));
	}

	[Fact]
	public void ControlsChoiceIsStoredAndShownInTheLevel ()
	{
		Play ("", "click SettingPanel", "click WheelControl");
		Assert.Equal (1, Pref ("Controls"));
		Assert.True (Marked ("WheelControl") && !Marked ("ButtonControl"));
		Do ("click backToMainMenu");
		Do (ToLevel (1));
		Assert.True (Shown ("Wheel") && !Shown ("Arrows"));
		// This run starts with wheel control saved (Controls=1) to check the switch back to
		// buttons (0).
		Play ("Controls=1", "click SettingPanel", "click ButtonControl");
		Assert.Equal (0, Pref ("Controls"));
		Assert.True (Marked ("ButtonControl") && !Marked ("WheelControl"));
		Do ("click backToMainMenu");
		Do (ToLevel (1));
		Assert.True (Shown ("Arrows") && !Shown ("Wheel"));
	}

	[Fact]
	public void OnlyAFinishedVideoPaysCoinsAndGameTimeWaitsForIt ()
	{
		// Five frames pass while the video shows, and timeScale stays 0; one frame after Skipped
		// it is 1 again.
		Play ("Coins=10", "click ShowPackagesPanel", "click ShowAd", "wait 0.1");
		Assert.Equal (0f, Time.timeScale);
		Do ("ad Skipped", "wait 0.02");
		Assert.Equal (1f, Time.timeScale);
		Do ("click ShowAd", "ad Failed");
		Assert.Equal (10, Pref ("Coins"));
		Assert.False (Shown ("RewardedPanel"));
		// Only Finished pays: 10 + 250 = 260, shown on both coin labels.
		Do ("click ShowAd", "ad Finished");
		Assert.Equal (260, Pref ("Coins"));
		Assert.Equal ("260", Label ("Coins"));
		Assert.Equal ("260", Label ("CarCoins"));
		Assert.True (Shown ("RewardedPanel") && !Shown ("Packages"));
	}

	[Fact]
	public void VideoNotReadyShowsTheNoticeAndHidesThePackages ()
	{
		Play ("", "click ShowPackagesPanel");
		// Called directly with a placement that Advertisement.IsReady rejects (only rewardedVideo
		// is ready), so the not-ready path runs and no video starts.
		Find ("MainMenu").GetComponent<MainMenuScript> ().ShowAd ("otherPlacement");
		Assert.True (Shown ("VideoNotReady") && !Shown ("Packages"));
		Assert.False (Advertisement.isShowing);
	}

	[Fact]
	public void LinksOpenTheirAddresses ()
	{
		Play ("", "click More", "click RateUs", "click MoreLink");
		Assert.True (Said ("open https://studio.example/privacy-policy/"));
		Assert.True (Said ("open https://play.google.com/store/apps/details?id=YOUR_APP_ID"));
		Assert.True (Said ("open https://studio.example/more-games/"));
	}

	[Fact]
	public void LevelSelectUnlocksOnlyReachedLevels ()
	{
		// LevelCompleted=3 unlocks indices 0 to 2 (levels 1 to 3); index 3 stays locked, grey and
		// not interactable.
		Play ("LevelCompleted=3", "click Play", "click Next");
		var panel = Find ("LevelSelect").GetComponent<LevelSelectionPanel> ();
		for (int i = 0; i < 4; i++) {
			bool reached = i < 3;
			Assert.Equal (reached, panel._levels [i].GetComponent<Button> ().interactable);
			Assert.Equal (reached, !panel._lockImages [i].activeSelf);
			Assert.Equal (reached, panel._levelTexts [i].color.Equals (panel._color));
		}
		Assert.Equal (174f, panel._content.anchoredPosition.x);
		Assert.True (Said ("ads ShowCenterBanner"));
		// Do skips a button that isn't interactable, so LevelNumber keeps the 0 of a missing key.
		Do ("click Level4");
		Assert.Equal (0, Pref ("LevelNumber"));
		Do ("click Back");
		Assert.True (Shown ("CarSelectionPanel") && !Shown ("LevelSelect"));
	}

	[Fact]
	public void ChosenLevelStartsAfterTheLoadingScreen ()
	{
		// 0.66 s is 33 frames: the level is saved, but loading is not yet shown; 3 more frames
		// (36) show it. After 245 more frames (281 in all, 5.62 s) the manager is still hidden,
		// and 6 more (287, 5.74 s) show it.
		Play ("", "click Play", "click Next", "click Level1", "wait 0.66");
		Assert.Equal (1, Pref ("LevelNumber"));
		Assert.True (Said ("ads ShowAdmob"));
		Assert.False (Shown ("Loading"));
		Do ("wait 0.06");
		Assert.True (Shown ("Loading") && !Shown ("LevelSelect") && !Shown ("CarSelection"));
		Do ("wait 4.9");
		Assert.False (Shown ("LevelManager"));
		Do ("wait 0.12");
		Assert.True (Shown ("LevelManager") && !Shown ("Loading"));
	}

	[Fact]
	public void LevelSetupActivatesOnlyTheChosenLevelAndCar ()
	{
		// SelectedCar=2 and level 3 both map to index 2 of their arrays.
		Play ("SelectedCar=2 LevelCompleted=3", ToLevel (3));
		Assert.True (Said ("analytics Level3 Level=3"));
		var manager = Find ("LevelManager").GetComponent<LevelManager> ();
		Assert.Equal (new[] { 2 }, Enumerable.Range (0, 15).Where (i => manager._levels [i].activeSelf));
		Assert.Equal (new[] { 2 }, Enumerable.Range (0, 5).Where (i => manager.PlayerVehicles [i].activeSelf));
		var car = manager.PlayerVehicles [2].transform;
		Assert.Equal (manager.PlayerPositions [2].position, car.position);
		var camera = Find ("CarCamera").transform;
		Assert.Equal (manager.CamerPositions [2].position, camera.position);
		Assert.Equal (manager.CamerPositions [2].rotation, camera.rotation);
		var follow = camera.GetComponent<VehicleCameraController> ();
		Assert.Same (car, follow.target);
		Assert.Same (car.GetChild (0), follow.attachTo.attachTarget);
		Assert.True (Shown ("CarCamera") && Shown ("321Canvas") && Shown ("321Panel"));
		var checkpoints = manager._levels [2].transform.GetChild (0);
		// Child 2 of each checkpoint is its Marker: at the start only the first one shows, while
		// all three colliders are on.
		Assert.Equal (new[] { true, false, false }, Enumerable.Range (0, 3).Select (i => checkpoints.GetChild (i).GetChild (2).gameObject.activeSelf));
		Assert.All (Enumerable.Range (0, 3), i => Assert.True (checkpoints.GetChild (i).GetComponent<BoxCollider> ().enabled));
	}

	[Fact]
	public void CheckpointsCountOnceAndTheFinishPaysAndUnlocks ()
	{
		// Coins start at 5, so the finish's 250 gives 255.
		Play ("Coins=5", ToLevel (1));
		Assert.Equal ("0/3", Label ("CheckpointText"));
		// The second drive into the same checkpoint must not count again.
		Do ("drive Checkpoint1", "drive Checkpoint1", "wait 0.02");
		Assert.Equal ("1/3", Label ("CheckpointText"));
		var checkpoints = Find ("Checkpoints").transform;
		Assert.False (checkpoints.GetChild (0).GetChild (2).gameObject.activeSelf);
		Assert.False (checkpoints.GetChild (0).GetComponent<BoxCollider> ().enabled);
		Assert.True (checkpoints.GetChild (1).GetChild (2).gameObject.activeSelf);
		AssertFacing (checkpoints.GetChild (1).position);
		Do ("drive Checkpoint2", "drive Checkpoint3", "wait 0.02");
		Assert.Equal ("3/3", Label ("CheckpointText"));
		AssertFacing (Find ("Finish").transform.position);
		// 0.18 s is 9 frames, when timeScale is still 1; by 11 frames (0.04 s more) it has dropped
		// to 0.1.
		Do ("drive Finish", "wait 0.18");
		Assert.Equal (2, Pref ("LevelCompleted"));
		Assert.Equal (255, Pref ("Coins"));
		Assert.True (Shown ("CompletePanel") && !Shown ("ControlPanel") && Shown ("Fireworks"));
		Assert.Equal (1f, Time.timeScale);
		Do ("wait 0.04");
		Assert.Equal (0.1f, Time.timeScale);
	}

	[Fact]
	public void OnlyTheNewestLevelUnlocksTheNextUpToFifteen ()
	{
		// A replay of an older level keeps LevelCompleted at 3 but still pays 250; at level 15 the
		// count stays at 15.
		Play ("LevelCompleted=3", ToLevel (1));
		Do (race);
		Assert.Equal (3, Pref ("LevelCompleted"));
		Assert.Equal (250, Pref ("Coins"));
		Play ("LevelCompleted=15", ToLevel (15));
		Do (race);
		Assert.Equal (15, Pref ("LevelCompleted"));
		Assert.True (Shown ("CompletePanel"));
	}

	[Fact]
	public void FailZoneOpensTheFailPanelOnce ()
	{
		Play ("", ToLevel (1));
		// Assert.Single counts the log lines equal to "ads LevelFailCall", so the second fail must
		// not add another.
		Do ("drive Fail", "drive Fail");
		Assert.True (Shown ("FailPanel") && !Shown ("ControlPanel"));
		Assert.Single (Engine.Log, "ads LevelFailCall");
	}

	[Fact]
	public void FinishPrintsVehicleButCountsOnlyAfterEveryCheckpoint ()
	{
		Play ("", ToLevel (1));
		Do ("drive Finish");
		Assert.True (Said ("vehicle"));
		Assert.False (Shown ("CompletePanel"));
		Assert.Equal (0, Pref ("Coins"));
	}

	[Fact]
	public void ShopPromptOffersTheFirstCarNotOwnedOncePerMilestone ()
	{
		// With Car1 owned at LevelCompleted=5, the offer is Car2 with index 2; at 9 with no car
		// saved, it is Car1.
		Play ("LevelCompleted=5 Car1=1", "click Play", "click Next");
		Assert.True (Shown ("CarShop"));
		Assert.Equal ("Car2", Find ("Picture").GetComponent<Image> ().sprite.name);
		Do ("click clickedOnShopCarAd");
		Assert.True (LevelSelectionPanel.isClickedOnCarAd);
		Assert.Equal (2, LevelSelectionPanel.carIndex);
		Assert.True (Shown ("CarSelectionPanel") && !Shown ("LevelSelect") && !Shown ("CarShop"));
		Do ("click Next");
		Assert.False (Shown ("CarShop"));
		Play ("LevelCompleted=9", "click Play", "click Next");
		Assert.Equal ("Car1", Find ("Picture").GetComponent<Image> ().sprite.name);
		Do ("click closeShopAdvertisment");
		Assert.False (Shown ("CarShop"));
	}

	[Fact]
	public void DailyRewardAndItsBannerOpenOnlyAfterTheTutorial ()
	{
		// At 49 frames (0.98 s) the daily reward shows but its banner does not yet; by 51 frames
		// the banner is there. Without a tutorial key, the reward never opens.
		Play ("tutorial=1", "wait 0.98");
		Assert.True (Shown ("DailyReward"));
		Assert.False (Said ("ads ShowTopRightBanner"));
		Do ("wait 0.04");
		Assert.True (Said ("ads ShowTopRightBanner"));
		Play ("", "wait 0");
		Assert.False (Shown ("DailyReward"));
	}
}
