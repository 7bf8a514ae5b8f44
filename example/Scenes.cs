// The engine's part for the two scenes: builds "MainMenu" and "Gameplay" in code as the scene files
// would, with every field that the scripts use filled and the buttons wired to their handlers.
using System;
using PELDERIX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds both scenes out of new GameObjects, so a scene is whatever its builder leaves in
/// Engine.Objects. Register has to run before any LoadScene, because loading looks the builder up
/// by name.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Calling it again, as each test does, only overwrites the same two entries. The bundle
	/// identifier feeds the store URLs that ConsoliAds builds.
	/// </summary>
	public static void Register () {
		ConsoliAds.Instance.bundleIdentifier = "com.pelderix.bikerider";
		Engine.Scenes[GameConstants.MainMenuScene] = MainMenuScene;
		Engine.Scenes[GameConstants.GamePlayScene] = GameplayScene;
	}

	/// <summary>
	/// An object made inactive stays in Engine.Objects, but GameObject.Find, the commands and Start
	/// all skip it and its descendants until something activates it.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true) {
		GameObject o = new GameObject (name);
		o.transform.parent = parent?.transform;
		o.SetActive (active);
		return o;
	}

	static GameObject Button (string name, GameObject parent, Action click, bool active = true) {
		GameObject o = Make (name, parent, active);
		o.AddComponent<Button> ().onClick.AddListener (click);
		return o;
	}

	static void Hold (string name, GameObject parent, Action down, Action up) {
		HoldButton button = Make (name, parent).AddComponent<HoldButton> ();
		button.down = down;
		button.up = up;
	}

	static Image Image (string name, GameObject parent) {
		return Make (name, parent).AddComponent<Image> ();
	}

	static AudioSource Source (string name, GameObject parent) {
		return Make (name, parent).AddComponent<AudioSource> ();
	}

	static AudioClip Clip (string name) {
		return new AudioClip { name = name, length = 1 };
	}

	static void MainMenuScene () {
		GameObject root = Make ("Main Menu Manager");
		MainMenu menu = root.AddComponent<MainMenu> ();
		MainMenuSoundManager sound = root.AddComponent<MainMenuSoundManager> ();
		sound.MusicAudioSource = Source ("Music Source", root);
		sound.SoundAudioSource = Source ("Sound Source", root);
		sound.menuMusic = Clip ("Menu Music");
		sound.buttonClickSound = Clip ("Click");
		sound.Bell = Clip ("Bell");
		menu.pelderixInApp = root.AddComponent<PELDERIXInAppPurchases> ();
		// Remove Ads passes 0 and Unlock All passes 1 to InAppButtonClicked, which are the
		// positions of these two items.
		menu.pelderixInApp.SKUS = new[] { new PELDERIXInAppPurchases.Item { ID = "remove_ads" }, new PELDERIXInAppPurchases.Item { ID = "unlock_all_levels" } };
		menu.policies = new MainMenu.PrivacyPolicies ();
		// Wraps a handler so the click sound (0) plays first; the level buttons play sound 1
		// instead.
		Func<Action, Action> clicked = handler => () => {
			sound.PlaySound (0);
			handler ();
		};

		// Only the main menu panel starts active; every other panel is built inactive.
		menu.mainMenuObj = Make ("Main Menu");
		Button ("Play", menu.mainMenuObj, clicked (menu.PlayGame));
		Button ("Rate Us", menu.mainMenuObj, clicked (menu.RateUsDialog));
		Button ("About Us", menu.mainMenuObj, clicked (menu.AboutUsDialog));
		Button ("More Apps", menu.mainMenuObj, clicked (menu.MoreApps));
		Button ("Privacy Policy", menu.mainMenuObj, clicked (menu.PrivacyPolicy));
		menu.RemoveAdsObj = Button ("Remove Ads", menu.mainMenuObj, clicked (() => menu.InAppButtonClicked (0)));
		menu.UnlockAllObj = Button ("Unlock All", menu.mainMenuObj, clicked (() => menu.InAppButtonClicked (1)));

		menu.levelSelectionObj = Make ("Level Selection", null, false);
		menu.levels = Make ("Levels", menu.levelSelectionObj);
		for (int i = 0; i < GameConstants.NumberOfLevels; i++) {
			// Copies the loop index so each button's handler keeps its own level. If i were
			// captured, every handler would see 10 after the loop.
			int level = i;
			// Buttons are named from 1, while LevelSelected gets the 0-based index. Only the first
			// button is active, and each has a Lock child.
			Make ("Lock", Button ("Level " + (i + 1), menu.levels, () => {
				sound.PlaySound (1);
				menu.LevelSelected (level);
			}, i == 0));
		}
		menu.LeftButton = Button ("Left", menu.levelSelectionObj, clicked (menu.Left));
		menu.RightButton = Button ("Right", menu.levelSelectionObj, clicked (menu.Right));
		Button ("Back", menu.levelSelectionObj, clicked (menu.Back));

		menu.loadingScreenObj = Make ("Loading", null, false);
		menu.imageLoader = Image ("Loader", menu.loadingScreenObj);
		menu.rateUsDialogObj = Make ("Rate Us Dialog", null, false);
		// Rate calls RateUs and then RateUsDialog, the handler that Later calls on its own.
		Button ("Rate", menu.rateUsDialogObj, clicked (() => {
			menu.RateUs ();
			menu.RateUsDialog ();
		}));
		Button ("Later", menu.rateUsDialogObj, clicked (menu.RateUsDialog));
		menu.aboutUsDialogObj = Make ("About Us Dialog", null, false);
		Button ("Close", menu.aboutUsDialogObj, clicked (menu.AboutUsDialog));
	}

	static void GameplayScene () {
		Gameplay game = Make ("Gameplay Manager").AddComponent<Gameplay> ();
		GameObject bike = Make ("Bike");
		// The bike carries the controller and keyboard scripts, and its child "Boy 1" holds the
		// collider that the enter command sends into triggers.
		bike.tag = GameConstants.PlayerTag;
		bike.AddComponent<controlHub> ();
		bike.AddComponent<keyboardControls> ();
		Make ("Boy 1", bike).AddComponent<Collider> ();
		GameObject mapCamera = Make ("Map Camera");
		mapCamera.tag = GameConstants.MapCamera;
		// Camera.WorldToViewportPoint divides the offset by 2 × 83 = 166 and adds 0.5, so this
		// camera spans world x and z from −83 to 83.
		mapCamera.transform.position = new Vector3 (0, 100, 0);
		mapCamera.AddComponent<Camera> ().orthographicSize = 83;
		Make ("Player Icon").tag = "PlayerIcon";
		// Inactive, as prefabs are out of the scene; the map's copies of them are active.
		GameObject prefabs = Make ("Prefabs", null, false);
		// The bike's icon and the shared target icon live under the inactive Prefabs; the tests
		// find their copies as "Bike Icon(Clone)" and "Target Icon(Clone)".
		bike.AddComponent<MapObject> ().icon = Image ("Bike Icon", prefabs);
		Image targetIcon = Image ("Target Icon", prefabs);

		game.levels = new Gameplay.Level[GameConstants.NumberOfLevels];
		// Level i starts at (10i, 0, −50) and ends at (10i + 40, 0, 60) with 30 + 5i seconds, so
		// level 2 starts at x 20 with 40 seconds.
		for (int i = 0; i < game.levels.Length; i++) {
			GameObject level = Make ("Level " + (i + 1));
			GameObject start = Make ("Start", level);
			start.transform.position = new Vector3 (10 * i, 0, -50);
			GameObject destination = Make ("Destination", level);
			destination.transform.position = new Vector3 (10 * i + 40, 0, 60);
			destination.AddComponent<Collider> ();
			// The destination's Collider and LevelFinisher are what the enter command triggers.
			destination.AddComponent<LevelFinisher> ();
			destination.AddComponent<MapObject> ().icon = targetIcon;
			game.levels[i] = new Gameplay.Level { levelObject = level, startingLocation = start.transform, endingLocation = destination.transform, LevelTime = 30 + 5 * i };
		}

		SoundManager sound = Make ("Sound Manager").AddComponent<SoundManager> ();
		sound.MusicAudioSource = Source ("Music Source", sound.gameObject);
		sound.SoundAudioSource = Source ("Sound Source", sound.gameObject);
		sound.levelFailedMusic = Clip ("Level Failed Music");
		sound.levelCompleteMusic = Clip ("Level Complete Music");
		sound.voiceOverSounds = new[] { Clip ("Wow"), Clip ("Awesome"), Clip ("Superb") };

		game.MapCanvas = Make ("Map Canvas");
		RectTransform canvas = game.MapCanvas.AddComponent<RectTransform> ();
		// A 200 by 200 canvas: its corners lie 100 either side of its position, which are the
		// bounds the tests see map icons clamped to.
		canvas.rect = new Rect { width = 200, height = 200 };
		game.MapCanvas.AddComponent<MapManager> ().mapCanvas = game.MapCanvas;
		game.BikeButtons = Make ("BikeButtons");
		// Each hold button sets its input on down and resets it to 0 or false on up, so releasing
		// one input leaves the others as they are.
		Hold ("Gas", game.BikeButtons, () => game.Accelerate (1), () => game.Accelerate (0));
		Hold ("Reverse", game.BikeButtons, () => game.Accelerate (-1), () => game.Accelerate (0));
		Hold ("Left", game.BikeButtons, () => game.Steer (-1), () => game.Steer (0));
		Hold ("Right", game.BikeButtons, () => game.Steer (1), () => game.Steer (0));
		Hold ("Brake", game.BikeButtons, () => game.Brake (true), () => game.Brake (false));
		game.StuntsButtons = Make ("StuntsButtons");
		game.Flip360 = Button ("Flip360", game.StuntsButtons, game.DoAFlip360);
		game.Flip180 = Button ("Flip180", game.StuntsButtons, game.DoAFlip180);
		game.BunnyHop = Button ("BunnyHop", game.StuntsButtons, game.DoABunnyHop);
		// Pause sits at the root, outside the bike and stunt button groups.
		Button ("Pause", null, game.PauseButtonPressed);
		game.TimerText = Make ("Timer");
		game.TimerText.AddComponent<Text> ();
		game.AppreciationTextObj = Make ("Appreciation", null, false);
		game.AppreciationTextObj.AddComponent<Text> ().text = "Awesome!";

		// Several panels reuse the names Home and Restart. GameObject.Find returns the first
		// active match in creation order, so a tap reaches whichever panel is showing, or the one
		// built first if several are.
		game.PauseMenu = Make ("Pause Menu", null, false);
		Button ("Resume", game.PauseMenu, game.ResumeButtonPressed);
		Button ("Settings", game.PauseMenu, game.SettingsClicked);
		Button ("Home", game.PauseMenu, game.HomeClicked);
		Button ("Restart", game.PauseMenu, game.RestartClicked);
		game.Settings = Make ("Settings Menu", null, false);
		// Music and Sound are buttons that also carry the Image whose sprite switches between the
		// ON and OFF sprites below.
		game.musicImage = Button ("Music", game.Settings, game.toggleMusic).AddComponent<Image> ();
		game.soundImage = Button ("Sound", game.Settings, game.toggleSound).AddComponent<Image> ();
		Button ("Close", game.Settings, game.HideSettings);
		game.ON = new Sprite { name = "ON" };
		game.OFF = new Sprite { name = "OFF" };
		game.levelObjective = Make ("Objective", null, false);
		game.objectiveText = Make ("Objective Text", game.levelObjective).AddComponent<Text> ();
		Button ("OK", game.levelObjective, game.HideObjectiveDialog);
		game.levelComplete = Make ("Level Complete", null, false);
		Button ("Next", game.levelComplete, game.NextLevelClicked);
		Button ("Home", game.levelComplete, game.HomeClicked);
		Button ("Restart", game.levelComplete, game.RestartClicked);
		game.levelFailed = Make ("Level Failed", null, false);
		Button ("Restart", game.levelFailed, game.RestartClicked);
		Button ("Home", game.levelFailed, game.HomeClicked);
		game.loadingScreen = Make ("Loading", null, false);
		game.imageLoader = Image ("Loader", game.loadingScreen);
	}
}
