/*
 * Drives gameplay levels through the example's commands and checks the objective, countdown,
 * stunts, completion, failure, pause, settings, loading, driving inputs, minimap and sound. Each
 * test opens a level with GameTest's Load or Start and moves time with "wait", whose frames are
 * 1/30 s each, so short waits round to whole frames. Level indices are 0-based, while the level
 * objects are named from "Level 1".
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : GameTest {

	static controlHub Hub () {
		return Find<controlHub> ();
	}

	static void Stunts () {
		for (int i = 0; i < 3; i++)
			Play ("tap BunnyHop", "wait 0.7");
	}

	// Plays a level to its complete dialog, doing the stunts first on a stunt level.
	static Gameplay Complete (int level) {
		Gameplay game = Start (level);
		// Odd indices are treated as stunt levels: after three stunts, a new objective dialog
		// needs another OK before the destination can be reached.
		if (level % 2 == 1) {
			Stunts ();
			Play ("wait 1.1", "tap OK", "wait 0.1");
		}
		Play ("enter Destination", "wait 4.5");
		return game;
	}

	[Fact]
	public void G1_LevelStartShowsTheDeliveryObjectiveAfterOneSecondAndPauses () {
		// Index 2 shows "Level 3", starts at x 20 and asks for 30 + 5 × 2 = 40 seconds. The
		// objective is still hidden after 27 frames and shown after 33, with time nearly stopped.
		Gameplay game = Load (2);
		Play ("wait 0.9");
		Assert.True (Shown ("Level 3") && Shown ("BikeButtons"));
		Assert.False (Shown ("Level 1") || Shown ("Level 4") || Shown ("Objective"));
		Assert.Equal (20, game.Bike.transform.position.x);
		Assert.False (Find<keyboardControls> ().enabled);
		Play ("wait 0.2");
		Assert.Matches ("^Hey[ A-Za-z]*! Deliver (Newspaper|Grocery|Fruits|Vegetables|Stationery Items) to the target location in 40 seconds$", game.objectiveText.text);
		Assert.True (Shown ("Objective"));
		Assert.Equal (0.00001f, Time.timeScale);
		Assert.False (Shown ("BikeButtons") || Shown ("StuntsButtons") || Shown ("Map Canvas"));
	}

	[Fact]
	public void G2_CountdownRunsAfterOkAndFailsTheLevelAtAQuarterSecond () {
		Start (0);
		Assert.Equal (1, Time.timeScale);
		// The countdown shows 28 after 2 s. About 29.6 s after OK the level has not yet failed;
		// 1.3 s later it has, and the failure is logged once.
		Play ("wait 2");
		Assert.Equal ("28", GameObject.Find ("Timer").GetComponent<Text> ().text);
		Assert.True (Shown ("Destination"));
		Play ("wait 27.5");
		Assert.False (Shown ("Level Failed"));
		Play ("wait 1.3");
		Assert.True (Shown ("Level Failed"));
		Assert.Single (Regex.Matches (output.ToString (), "Screen: Level 0 Failed"));
	}

	[Fact]
	public void LevelWithoutCountdownShowsNoTimerAndNeverRunsOut () {
		// The time is changed after Load but before the first frame, so the level starts without a
		// countdown.
		Load (0).levels[0].LevelTime = -1;
		Play ("wait 1.1", "tap OK", "wait 40");
		Assert.False (Shown ("Timer") || Shown ("Level Failed"));
	}

	[Fact]
	public void StuntLevelWithoutCountdownShowsTheDestinationAfterTheStunts () {
		Load (1).levels[1].LevelTime = -1;
		Play ("wait 1.1", "tap OK", "wait 0.1");
		Stunts ();
		Play ("wait 1.1", "tap OK", "wait 0.1", "enter Destination", "wait 4.5");
		Assert.True (Shown ("Level Complete"));
	}

	[Fact]
	public void G3_ThreeStuntsTurnAStuntLevelIntoADeliveryOnce () {
		Gameplay game = Load (1);
		Play ("wait 1.1");
		Assert.Equal ("Go perform any 3 stunts before you get your next job", game.objectiveText.text);
		Play ("tap OK", "wait 0.1");
		Assert.False (Shown ("Destination") || Shown ("Flip360"));
		// The flip counts only once inStunt goes back to false and the 0.6 s wait passes, though
		// the voice-over already plays during the flip.
		Play ("tap Flip180", "hub inStunt true", "wait 1");
		Assert.Contains (game.soundManager.SoundAudioSource.clip, game.soundManager.voiceOverSounds);
		Assert.True (game.soundManager.SoundAudioSource.isPlaying);
		Assert.Equal (0, game.Flip180Count);
		Play ("hub inStunt false", "wait 0.6");
		Assert.Equal (1, game.Flip180Count);
		Assert.True (Shown ("Appreciation"));
		Play ("tap BunnyHop");
		Assert.False (Shown ("BunnyHop"));
		Play ("wait 1.8");
		Assert.False (Shown ("Objective"));
		// Lifting the bike to y 3 and running one frame (0.04 s rounds to 1) lets tap find
		// Flip360, which tap reaches only while the button is active.
		Play ("move 0 3 0", "wait 0.04", "tap Flip360", "wait 0.7");
		Assert.Equal (1, game.BunnyHopCount);
		Assert.Equal (1, game.Flip360Count);
		Play ("wait 1.1");
		Assert.StartsWith ("Hey", game.objectiveText.text);
		Play ("tap OK", "wait 2");
		Assert.True (Shown ("Destination") && Shown ("Timer"));
		Assert.False (Shown ("Objective"));
	}

	[Fact]
	public void TappingAFlipAgainDuringItCountsItOnce () {
		Gameplay game = Start (1);
		Play ("move 0 3 0", "wait 0.04", "tap Flip360", "tap Flip180", "wait 0.04", "tap Flip360", "tap Flip180", "hub inStunt true", "wait 1", "hub inStunt false", "wait 0.7");
		Assert.Equal (1, game.Flip360Count);
		Assert.Equal (1, game.Flip180Count);
	}

	[Fact]
	public void CrashedStuntIsNotCounted () {
		Gameplay game = Start (1);
		// A crash during the flip still shows the appreciation text but adds no count.
		Play ("tap Flip180", "hub crashed true", "wait 3");
		Assert.Equal (0, game.Flip180Count);
		Assert.True (Shown ("Appreciation"));
	}

	[Fact]
	public void G4_ArrivalCompletesTheLevelAndUnlocksTheNext () {
		Gameplay game = Start (0);
		Play ("enter Destination", "wait 0.1");
		// Arrival slows time below half speed before the complete dialog appears. With no saved
		// key, finishing index 0 stores 2 unlocked levels.
		Assert.True (Time.timeScale < 0.5f);
		Play ("wait 4.4");
		Assert.True (Shown ("Level Complete"));
		Assert.Same (game.soundManager.levelCompleteMusic, game.soundManager.MusicAudioSource.clip);
		Assert.Equal (2, PlayerPrefs.GetInt (GameConstants.LevelsUnlocked));
	}

	[Fact]
	public void NextLevelIsUnlockedOnlyFromTheHighestUnlockedOne () {
		// With 3 unlocked (indices 0 to 2), finishing index 0 leaves the count at 3, and finishing
		// index 2 raises it to 4.
		PlayerPrefs.SetInt (GameConstants.LevelsUnlocked, 3);
		Complete (0);
		Assert.Equal (3, PlayerPrefs.GetInt (GameConstants.LevelsUnlocked));
		Complete (2);
		Assert.Equal (4, PlayerPrefs.GetInt (GameConstants.LevelsUnlocked));
	}

	[Fact]
	public void ArrivingBeforeTheStuntsDoesNotCount () {
		// The rider reaches the stunt level's destination while it would still be hidden.
		Start (1).levels[1].endingLocation.gameObject.SetActive (true);
		Play ("wait 0.04", "enter Destination");
		Stunts ();
		Play ("wait 1.1", "tap OK", "wait 5");
		Assert.False (Shown ("Level Complete"));
	}

	[Fact]
	public void G5_CrashFailsTheLevelAndArrivalNoLongerCompletes () {
		Gameplay game = Start (0);
		// After a crash, a later arrival neither completes the level nor logs a second failure.
		Play ("hub crashed true", "wait 4.5");
		Assert.True (Shown ("Level Failed"));
		Assert.Same (game.soundManager.levelFailedMusic, game.soundManager.MusicAudioSource.clip);
		Play ("enter Destination", "wait 5");
		Assert.False (Shown ("Level Complete"));
		Assert.Single (Regex.Matches (output.ToString (), "Screen: Level 0 Failed"));
	}

	[Fact]
	public void CrashAfterArrivalDoesNotFail () {
		Start (0);
		Play ("enter Destination", "wait 0.1", "hub crashed true", "wait 5");
		Assert.True (Shown ("Level Complete"));
		Assert.False (Shown ("Level Failed"));
	}

	[Fact]
	public void G6_PauseStopsTimeAndResumeRestoresTheDrivingButtons () {
		Start (0);
		Play ("tap Pause");
		Assert.True (Shown ("Pause Menu"));
		Assert.False (Shown ("BikeButtons") || Shown ("StuntsButtons"));
		Assert.Equal (0.00001f, Time.timeScale);
		Play ("wait 2.1");
		// The pause logs interstitial 3 and then the paused screen, on consecutive lines.
		Assert.Contains ("Ad: interstitial 3\nScreen: Level 0 Paused", output.ToString ());
		Play ("tap Resume", "wait 0.04");
		Assert.True (Shown ("BikeButtons") && Shown ("StuntsButtons"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void G7_SettingsShowAndToggleMusicAndSoundWithMissingKeysOn () {
		Gameplay game = Start (0);
		Play ("tap Pause", "tap Settings");
		// With both keys missing, the switches show ON; a tap writes 0 for off, and a second tap
		// writes 1.
		Assert.Same (game.ON, game.musicImage.sprite);
		Assert.Same (game.ON, game.soundImage.sprite);
		Play ("tap Music", "tap Sound");
		Assert.Same (game.OFF, game.musicImage.sprite);
		Assert.Same (game.OFF, game.soundImage.sprite);
		Assert.Equal (0, PlayerPrefs.GetInt (GameConstants.Music, 1));
		Play ("tap Music", "tap Close");
		Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.Music));
		Assert.False (Shown ("Settings Menu"));
	}

	[Fact]
	public void G8_HomeShowsTheLoaderAndOpensTheMenuAfterAboutASecondOfScaledTime () {
		Gameplay game = Start (0);
		Play ("tap Pause", "tap Home", "wait 0.07");
		Assert.True (Shown ("Loading"));
		// Two frames in (0.07 s rounds to 2), the engine's load stands at 0.6, which matches a
		// fill of 0.6 / 0.9 = 2/3.
		Assert.Equal (2 / 3f, game.imageLoader.fillAmount, 3);
		Play ("wait 2");
		Assert.NotNull (Find<Gameplay> ());
		Play ("wait 0.4");
		Assert.NotNull (Find<MainMenu> ());
	}

	[Theory]
	[InlineData (0, 1)]
	[InlineData (9, 0)]
	public void NextGoesToTheNextLevelAndWrapsAfterTheLast (int level, int next) {
		Complete (level);
		Play ("tap Next", "wait 3");
		Assert.Equal (next, Find<Gameplay> ().currentLevel);
	}

	[Fact]
	public void G9_DrivingButtonsSetTheBikeController () {
		Start (0);
		Play ("hold Gas");
		// Gas gives 1/1.112 and Reverse gives −1.112. Holding Right after releasing Left gives 1,
		// and Brake sets the rear brake only while held.
		Assert.Equal (1 / 1.112f, Hub ().Vertical);
		Play ("release Gas", "hold Reverse");
		Assert.Equal (-1.112f, Hub ().Vertical);
		Play ("hold Left");
		Assert.Equal (-1, Hub ().Horizontal);
		Play ("release Left", "hold Right", "hold Brake");
		Assert.Equal (1, Hub ().Horizontal);
		Assert.True (Hub ().rearBrakeOn);
		Play ("release Brake");
		Assert.False (Hub ().rearBrakeOn);
	}

	[Fact]
	public void G10_MinimapPlacesAndClampsIconsAndZoomsWithSpeed () {
		Gameplay game = Start (0);
		Vector3 bike = GameObject.Find ("Bike Icon(Clone)").transform.position;
		Vector3 target = GameObject.Find ("Target Icon(Clone)").transform.position;
		// The bike starts at z −50: (−50/166 + 0.5) × 200 − 100 = −60.24. The target at x 40, z 60
		// gives 48.19 and 72.29 the same way, spread over the 200-wide canvas.
		Assert.Equal (-60.24f, bike.y, 2);
		Assert.Equal (48.19f, target.x, 2);
		Assert.Equal (72.29f, target.y, 2);
		Play ("move 500 0 -500", "wait 0.04");
		bike = GameObject.Find ("Bike Icon(Clone)").transform.position;
		// Far outside the view, the icon stops at the canvas edge, 100 from its centre.
		Assert.Equal (100, bike.x);
		Assert.Equal (-100, bike.y);
		Play ("hold Gas", "hub bikeSpeed 10", "wait 2.5");
		// Zoom is 150 while gas is held at speed, stays 150 at speed 0 while gas is still held,
		// and returns to 83 after release.
		Assert.Equal (150, game.MapCamera.orthographicSize);
		Play ("hub bikeSpeed 0", "wait 2.5");
		Assert.Equal (150, game.MapCamera.orthographicSize);
		Play ("release Gas", "wait 2.5");
		Assert.Equal (83, game.MapCamera.orthographicSize);
		Load (0);
		Play ("wait 0.04");
		// Two entries remain, the bike and the one active destination, because dropping the first
		// scene sent OnDestroy to its MapObjects.
		Assert.Equal (2, MapManager.mapObjs.Count);
	}

	[Fact]
	public void G11_GameplaySoundIsSilentWhenTurnedOff () {
		PlayerPrefs.SetInt (GameConstants.Music, 0);
		PlayerPrefs.SetInt (GameConstants.Sound, 0);
		Gameplay game = Start (0);
		Play ("tap Flip180", "hub crashed true", "wait 1.5");
		// With both switches off, neither source plays after a flip and a crash.
		Assert.False (game.soundManager.SoundAudioSource.isPlaying || game.soundManager.MusicAudioSource.isPlaying);
	}
}
