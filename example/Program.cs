// The start: it does the host's part. It builds scene 0 (the splash) and scene 1 out of GameObjects
// carrying the game's scripts, wired as the scenes would wire them, and plays them by typed commands.
using System;
using System.Globalization;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Reads the prefs file named by the first argument, else prefs.txt, plays the splash scene,
	/// then runs one command per input line until something calls Application.Quit or input ends.
	/// An exception from one command is printed and the next line is still read, so a bad number
	/// after wait or an unknown ad result does not end the run.
	/// </summary>
	public static void Main (string[] args)
	{
		// Prefs are opened before the first scene is built, because loading a scene runs its
		// scripts' OnEnable, and every SetInt writes to the file opened here.
		PlayerPrefs.Open (args.Length > 0 ? args [0] : "prefs.txt");
		Start (0);
		string line;
		while (!Engine.Quit && (line = Console.ReadLine ()) != null) {
			try {
				Do (line);
			} catch (Exception e) {
				Console.WriteLine (e);
			}
		}
	}

	/// <summary>
	/// BuildScene is set before Load because Load calls it to fill the new scene. Quit is cleared
	/// so that a start after an earlier quit, as the tests do, runs again.
	/// </summary>
	public static void Start (int scene)
	{
		Engine.BuildScene = Build;
		Engine.Quit = false;
		Engine.Load (scene);
	}

	/// <summary>Carries out one command: click NAME, wait SECONDS, drive NAME, ad RESULT or look.</summary>
	public static void Do (string line)
	{
		// The line is split at its first space only: the first word picks the command and the
		// rest, trimmed, is its argument, so "wait 0.1" gives arg "0.1". An empty line leaves
		// words[0] empty and falls through to the help text.
		var words = line.Trim ().Split (' ', 2);
		string arg = words.Length > 1 ? words [1].Trim () : "";
		// What the user sees or presses has had its Start.
		Engine.RunStarts ();
		switch (words [0]) {
		case "click":
			// A press happens only on a found, interactable and visible button. Engine.Find puts
			// active objects first, so of the two buttons named backToMainMenu, the one on the
			// open panel is pressed.
			var button = Engine.Find (arg)?.GetComponent<Button> ();
			if (button != null && button.interactable && button.gameObject.activeInHierarchy)
				button.onClick ();
			break;
		case "wait":
			// Seconds become 0.02 s frames, rounded: wait 6 runs 300 frames, wait 0.1 runs 5, and
			// wait 0 runs none, so only the pending Starts above run. A frame that sets Quit ends
			// the wait early.
			for (int i = (int) Math.Round (double.Parse (arg, CultureInfo.InvariantCulture) / 0.02); i > 0 && !Engine.Quit; i--)
				Engine.Frame ();
			break;
		case "drive":
			// Build puts every car on layer 9, so the first active one is the car that drives into
			// the named trigger. With no active car or no such object, nothing happens.
			var car = Engine.Objects.FirstOrDefault (o => o.layer == 9 && o.activeInHierarchy);
			var target = Engine.Find (arg);
			if (car != null && target != null)
				Engine.Contact (car, target);
			break;
		case "ad":
			// Ends the video that is showing with the named result; the name must match the enum's
			// case. With no video showing, End returns at once, and an unknown name makes
			// Enum.Parse throw.
			Advertisement.End (Enum.Parse<ShowResult> (arg));
			break;
		case "look":
			// Only root objects start a walk, since Look goes down through each one's children
			// itself.
			foreach (var o in Engine.Objects.Where (o => o.transform.parent == null))
				Look (o, "");
			break;
		default:
			Console.WriteLine ("commands: click NAME, wait SECONDS, drive NAME, ad Finished|Skipped|Failed, look");
			break;
		}
	}

	/// <summary>
	/// Prints one line per active object and goes into its children with two more spaces each, so
	/// an inactive object hides its whole branch. A line holds the name, any text in quotes, an
	/// image's sprite name in brackets (x without a sprite, empty brackets when the image is
	/// disabled), (locked) for a button that can't be pressed, and the position of a root object
	/// away from the origin. A locked Level2 button under LevelSelect/Content prints as Level2 "2"
	/// (locked) after four spaces.
	/// </summary>
	static void Look (GameObject o, string indent)
	{
		if (!o.activeSelf)
			return;
		var text = o.GetComponent<Text> ();
		var image = o.GetComponent<Image> ();
		var button = o.GetComponent<Button> ();
		Console.WriteLine (indent + o.name + (text != null ? " \"" + text.text + "\"" : "")
			+ (image != null ? (image.enabled ? " [" + (image.sprite?.name ?? "x") + "]" : " [ ]") : "")
			+ (button != null && !button.interactable ? " (locked)" : "")
			+ (indent == "" && !o.transform.position.Equals (default (Vector3)) ? " at " + o.transform.position : ""));
		for (int i = 0; i < o.transform.childCount; i++)
			Look (o.transform.GetChild (i).gameObject, indent + "  ");
	}

	/// <summary>
	/// The GameObject constructor already adds the object to Engine.Objects. SetActive(false)
	/// during Build only marks the object, since Refresh returns at once while loading; Load
	/// enables the active scripts only after Build has wired every field.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true)
	{
		var o = new GameObject (name);
		if (parent != null)
			o.transform.SetParent (parent.transform);
		o.SetActive (active);
		return o;
	}

	static Text Label (string name, GameObject parent, string text)
	{
		var label = Make (name, parent).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	/// <summary>A button whose child 0 is the image that marks it chosen, when marked.</summary>
	static GameObject Press (string name, GameObject parent, Action onClick, bool marked = false)
	{
		var o = Make (name, parent);
		// onClick is assigned, not added to, so each button runs exactly the one action given here
		// when Do presses it.
		o.AddComponent<Button> ().onClick = onClick;
		// The Mark image is made before any other child, which makes it child 0, where the tests
		// look for it.
		if (marked)
			Make ("Mark", o).AddComponent<Image> ();
		return o;
	}

	/// <summary>
	/// Engine.Contact needs a Collider on both sides and returns early when either one is disabled,
	/// so every drive target is made with a BoxCollider.
	/// </summary>
	static GameObject Trigger (string name, GameObject parent, string tag, Vector3 position)
	{
		var o = Make (name, parent);
		o.tag = tag;
		o.AddComponent<BoxCollider> ();
		o.transform.position = position;
		return o;
	}

	static void Build (int scene)
	{
		// Scene 0 holds only the splash object; any other number builds scene 1.
		if (scene == 0) {
			Make ("PrivacyPolicy").AddComponent<PrivacyPolicy> ();
			return;
		}
		var menu = Make ("MainMenu");
		var mm = menu.AddComponent<MainMenuScript> ();
		menu.AddComponent<AudioSource> ();
		// Each clip has its own name because AudioSource.Play prints the clip name, which is how
		// the settings, back and click sounds are told apart.
		mm._settingPanelAudioClip = new AudioClip { name = "settings" };
		mm._backToMainMenu = new AudioClip { name = "back" };
		mm._buttonClick = new AudioClip { name = "click" };
		mm._bgMusicTrack = Make ("Music").AddComponent<AudioSource> ();
		mm._mainMenuPanelCamera = Make ("MenuCamera");
		mm._settingPanelCamera = Make ("SettingsCamera", null, false);
		mm._quitPanelCamera = Make ("QuitCamera", null, false);
		mm._morePanelCamera = Make ("MoreCamera", null, false);
		mm._carSelectionCamera = Make ("CarSelectionCamera", null, false);
		mm._liveMenu = Make ("LiveMenu", null, false);
		mm._LiveCarSelection = Make ("LiveCarSelection", null, false);
		mm._carSelection = Make ("CarSelection", null, false);
		mm._mainMenuCoinsText = Label ("Coins", menu, "");

		var main = mm._mainMenuPanel = Make ("MainPanel", menu, false);
		Press ("Play", main, mm.Play);
		Press ("SettingPanel", main, mm.SettingPanel);
		Press ("ShowPackagesPanel", main, mm.ShowPackagesPanel);
		// The lambda reads mm._morePanel only when clicked, so it works even though that field is
		// set further down.
		Press ("OpenMore", main, () => mm._morePanel.SetActive (true));
		Press ("More", main, mm.More);
		Press ("RateUs", main, mm.RateUs);
		Press ("MoreLink", main, () => mm.MoreLink ("https://studio.example/more-games/"));
		Press ("showQuitPanel", main, mm.showQuitPanel);

		var settings = mm._settingPanel = Make ("Settings", menu, false);
		// Each choice button gets a Mark child, the image whose enabled state shows which choice
		// is current.
		mm._soundON = Press ("SoundON", settings, mm.SoundON, true);
		mm._soundOFF = Press ("SoundOFF", settings, mm.SoundOFF, true);
		mm._musicON = Press ("BGMusicON", settings, mm.BGMusicON, true);
		mm._musicOFF = Press ("BGMusicOFF", settings, mm.BGMusicOFF, true);
		mm._wheelControlButton = Press ("WheelControl", settings, mm.WheelControl, true);
		mm._arrowControlButton = Press ("ButtonControl", settings, mm.ButtonControl, true);
		Press ("backToMainMenu", settings, mm.backToMainMenu);

		mm._morePanel = Make ("MorePanel", menu, false);
		// This is the second button named backToMainMenu; Find and click pick whichever one is
		// active.
		Press ("backToMainMenu", mm._morePanel, mm.backToMainMenu);
		mm._quitPanel = Make ("QuitPanel", menu, false);
		Press ("Yes", mm._quitPanel, mm.Yes);
		Press ("No", mm._quitPanel, mm.No);
		mm._packagesPanel = Make ("Packages", menu, false);
		Press ("ShowAd", mm._packagesPanel, () => mm.ShowAd (""));
		Press ("closePackagesPanel", mm._packagesPanel, mm.closePackagesPanel);
		mm._rewardVideoIsnotReady = Make ("VideoNotReady", menu, false);
		Press ("closePackagesPanel", mm._rewardVideoIsnotReady, mm.closePackagesPanel);
		mm._rewardedPanel = Make ("RewardedPanel", menu, false);
		Press ("CloseRewardedPanel", mm._rewardedPanel, mm.CloseRewardedPanel);

		var services = Make ("PlayServices").AddComponent<MyGooglePlayServices> ();
		services.dailyRewardCanvas = Make ("DailyReward", null, false);

		var ls = Make ("LevelSelect", null, false);
		var lsp = ls.AddComponent<LevelSelectionPanel> ();
		ls.AddComponent<AudioSource> ();
		// One panel object is stored in both scripts, so a SetActive on it by either script is
		// seen by the other.
		var carPanel = mm._carSelectionPanel = lsp._carSelectionPanel = Make ("CarSelectionPanel", null, false);
		mm._CarSeCoinsText = Label ("CarCoins", carPanel, "");
		// LevelSelect is activated before shopAdvertisement runs, so Engine.Refresh has already
		// called its scripts' OnEnable by then.
		Press ("Next", carPanel, () => {
			carPanel.SetActive (false);
			ls.SetActive (true);
			lsp.shopAdvertisement ();
		});
		// These lines copy references already set on mm above, so they must come after those lines
		// or they would copy null.
		lsp._carSelection = mm._carSelection;
		lsp._carSelectionCamera = mm._carSelectionCamera;
		lsp._content = Make ("Content", ls).AddComponent<RectTransform> ();
		lsp._color = new Color (1, 1, 1, 1);
		lsp._levels = new GameObject [15];
		lsp._lockImages = new GameObject [15];
		lsp._levelTexts = new Text [15];
		// Each level button starts locked: not interactable, with grey text and a Lock child,
		// which is child 0 because the button is not marked.
		for (int i = 0; i < 15; i++) {
			// Each pass gets its own copy, so button k passes k. Lambdas capturing i would all see
			// its final value and pass 16.
			int number = i + 1;
			var level = lsp._levels [i] = Press ("Level" + number, lsp._content.gameObject, () => lsp.LeveSelected (number));
			level.GetComponent<Button> ().interactable = false;
			lsp._levelTexts [i] = level.AddComponent<Text> ();
			lsp._levelTexts [i].text = number.ToString ();
			lsp._levelTexts [i].color = new Color (0.5f, 0.5f, 0.5f, 1);
			lsp._lockImages [i] = Make ("Lock", level);
		}
		Press ("Back", ls, lsp.Back);
		lsp.carShopAd = Make ("CarShop", ls, false);
		Make ("Picture", lsp.carShopAd).AddComponent<Image> ();
		Press ("clickedOnShopCarAd", lsp.carShopAd, lsp.clickedOnShopCarAd);
		Press ("closeShopAdvertisment", lsp.carShopAd, lsp.closeShopAdvertisment);
		// The four sprites carry names so that the offered car can be read back from the Picture
		// image.
		lsp.carShop1 = new Sprite { name = "Car1" };
		lsp.carShop2 = new Sprite { name = "Car2" };
		lsp.carShop3 = new Sprite { name = "Car3" };
		lsp.carShop4 = new Sprite { name = "Car4" };

		var manager = Make ("LevelManager", null, false);
		var lm = manager.AddComponent<LevelManager> ();
		// The loading panel is shared by both menu scripts, and its Loading script holds the level
		// manager object.
		var loading = mm._loadingPanel = lsp._loadingPanel = Make ("Loading", null, false);
		loading.AddComponent<Loading> ()._levelManager = manager;
		// The HUD objects are active children of the inactive manager, so they show as soon as the
		// manager does.
		var controls = Make ("ControlPanel", manager);
		var checkpointText = Label ("CheckpointText", controls, "");
		var arrow = Make ("Arrow", controls);
		lm._arrows = Make ("Arrows", manager, false);
		lm._wheel = Make ("Wheel", manager, false);
		lm._321Canvas = Make ("321Canvas", manager, false);
		lm._321Panel = Make ("321Panel", lm._321Canvas, false);
		var failPanel = Make ("FailPanel", manager, false);
		var completePanel = Make ("CompletePanel", manager, false);
		var camera = lm._carCamera = Make ("CarCamera", null, false);
		// The camera is tagged so that a tag lookup can find it; GameObject.FindGameObjectWithTag
		// returns it only while it is active.
		camera.tag = "MainCamera";
		camera.AddComponent<VehicleCameraController> ();
		camera.AddComponent<AudioSource> ();
		var particles = Make ("FinishParticles", camera, false);

		// Level i's checkpoints, finish and fail zone lie along z at x = 1000 i, each at a place of its own.
		var places = Make ("Places", null, false);
		// Three checkpoints per level, matching the j loop below.
		lm._checkpointsInEachLevel = Enumerable.Repeat (3, 15).ToArray ();
		lm._levels = new GameObject [15];
		lm.PlayerPositions = new Transform [15];
		lm.CamerPositions = new Transform [15];
		for (int i = 0; i < 15; i++) {
			var track = lm._levels [i] = Make ("Track" + (i + 1), null, false);
			var checkpoints = Make ("Checkpoints", track);
			for (int j = 1; j <= 3; j++) {
				// Checkpoint j of track i+1 sits at x = 1000 i + 40 j², z = 100 j, so on track 1
				// the checkpoints are at (40, 0, 100), (160, 0, 200) and (360, 0, 300). Its
				// children are Left, Right and Marker in that order, so Marker is child 2.
				var checkpoint = Trigger ("Checkpoint" + j, checkpoints, "Checkpoint", new Vector3 (1000 * i + 40 * j * j, 0, 100 * j));
				Make ("Left", checkpoint);
				Make ("Right", checkpoint);
				Make ("Marker", checkpoint).transform.position = checkpoint.transform.position;
			}
			// The finish is tagged "finish" in lower case and holds the levelcomplete script; the
			// fail zone lies 50 units along x from the track's start.
			var finish = Trigger ("Finish", track, "finish", new Vector3 (1000 * i, 0, 400));
			finish.AddComponent<AudioSource> ();
			finish.AddComponent<levelcomplete> ();
			Trigger ("Fail", track, "Fail", new Vector3 (1000 * i + 50, 0, 0));
			// The start is at z = -10 on the track's x. The camera place sits 5 up and 20 back,
			// turned along (i, -5, 10).
			lm.PlayerPositions [i] = Make ("Start" + (i + 1), places).transform;
			lm.PlayerPositions [i].position = new Vector3 (1000 * i, 0, -10);
			lm.CamerPositions [i] = Make ("CameraPlace" + (i + 1), places).transform;
			lm.CamerPositions [i].position = new Vector3 (1000 * i, 5, -20);
			lm.CamerPositions [i].rotation = Quaternion.LookRotation (new Vector3 (i, -5, 10));
		}
		lm.PlayerVehicles = new GameObject [5];
		for (int i = 0; i < 5; i++) {
			// Each car is on layer 9 for drive and has a collider for Contact. Its children are
			// Attach (child 0), Body and an inactive Fireworks, and its SlowDownInMud script
			// shares the HUD, panels and particles made above.
			var car = lm.PlayerVehicles [i] = Make ("Car" + i, null, false);
			car.layer = 9;
			car.AddComponent<BoxCollider> ();
			Make ("Attach", car);
			Make ("Body", car);
			Make ("Fireworks", car, false);
			var race = car.AddComponent<SlowDownInMud> ();
			race._checkpointText = checkpointText;
			race._arrow = arrow;
			race._levelManager = lm;
			race._levelFailPanel = failPanel;
			race._levelCompletePanel = completePanel;
			race._controlPanel = controls;
			race._cameraFinishLineParticles = particles;
		}
	}
}
