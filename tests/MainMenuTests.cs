/*
 * Drives the main menu end to end through the inherited harness. Each test seeds PlayerPrefs
 * before OpenMenu, then scripts input with Play steps ("wait" seconds, "tap" a named control,
 * "key" a key). It checks visibility with Shown and inspects the text gathered in output, which is
 * where ads, screens and opened URLs become visible.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest {

	[Fact]
	public void M1_OpeningTheMenuLocksLevelsPastTheUnlockedOnesAndShowsTheBannerAfterTwoSeconds () {
		// With 3 levels unlocked, indices 0–2 are interactable and indices from 3 up have their
		// first child active instead.
		PlayerPrefs.SetInt (GameConstants.LevelsUnlocked, 3);
		MainMenu menu = OpenMenu ();
		// 1.9 s is just short of the two-second banner delay; the later 0.2 s step brings the
		// total to 2.1 s and crosses it.
		Play ("wait 1.9");
		// A single opening adds one to the rate-us counter.
		Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.RateUsCounter));
		Assert.True (Shown ("Main Menu") && Shown ("Remove Ads") && Shown ("Unlock All"));
		for (int i = 0; i < GameConstants.NumberOfLevels; i++) {
			Transform level = menu.levels.transform.GetChild (i);
			Assert.Equal (i < 3, level.GetComponent<Button> ().interactable);
			Assert.Equal (i >= 3, level.GetChild (0).gameObject.activeSelf);
		}
		Assert.DoesNotContain ("Ad: banner", output.ToString ());
		Play ("wait 0.2");
		Assert.Contains ("Ad: banner\nScreen: Main Menu", output.ToString ());
	}

	[Fact]
	public void M1_BoughtItemsAreHidden () {
		PlayerPrefs.SetInt (GameConstants.RemoveAds, 1);
		// Together with RemoveAds, this marks both purchases as owned, so neither offer should
		// appear.
		PlayerPrefs.SetInt (GameConstants.LevelsUnlocked, 10);
		OpenMenu ();
		Play ("wait 0.04");
		Assert.False (Shown ("Remove Ads") || Shown ("Unlock All"));
	}

	[Fact]
	public void M2_RateUsOpensTheStorePageAndClosesTheDialog () {
		OpenMenu ();
		Play ("tap Rate Us");
		Assert.True (Shown ("Rate Us Dialog"));
		// "Later" closes the dialog without rating, and "More Apps" opens the first of the two
		// URLs expected below.
		Play ("tap Later", "tap More Apps");
		Assert.False (Shown ("Rate Us Dialog"));
		Play ("tap Rate Us", "tap Rate");
		Assert.False (Shown ("Rate Us Dialog"));
		Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.RateUs));
		Assert.Contains ("OpenURL market://search?q=pub:pelderix\nOpenURL market://details?id=com.pelderix.bikerider", output.ToString ());
	}

	[Fact]
	public void RateUsDialogOpensByItselfOnEveryThirdVisitUntilRated () {
		// Visits 3 and 6 bring the counter to a multiple of 3, so the dialog opens after about one
		// second: absent at 0.9 s, shown at 1.1 s.
		for (int visit = 1; visit <= 6; visit++) {
			OpenMenu ();
			Play ("wait 0.9");
			Assert.False (Shown ("Rate Us Dialog"));
			Play ("wait 0.2");
			Assert.Equal (visit % 3 == 0, Shown ("Rate Us Dialog"));
		}
		Play ("tap Rate");
		// Visit 9 is a multiple of 3, yet the dialog stays closed because Rate has already been
		// tapped.
		for (int visit = 7; visit <= 9; visit++) {
			OpenMenu ();
			Play ("wait 1.1");
			Assert.False (Shown ("Rate Us Dialog"));
		}
	}

	[Fact]
	public void M3_AboutUsToggles () {
		OpenMenu ();
		Play ("tap About Us");
		Assert.True (Shown ("About Us Dialog"));
		Play ("tap Close");
		Assert.False (Shown ("About Us Dialog"));
	}

	[Fact]
	public void M4_PrivacyPolicyOpensTheBundlesPolicy () {
		OpenMenu ();
		Play ("tap Privacy Policy");
		Assert.Contains ("OpenURL http://studio-one.example/privacy-policy/", output.ToString ());
	}

	[Theory]
	[InlineData ("com.vg.com.ixvorio.game", "OpenURL http://studio-four.example/privacy/")]
	[InlineData ("com.other.game", "")]
	public void PrivacyPolicyFirstMatchWinsAndNoMatchOpensNothing (string bundle, string opened) {
		OpenMenu ();
		// The identifier is changed after opening, so the lookup must read it when the button is
		// tapped; a bundle that matches nothing leaves output empty.
		ConsoliAds.Instance.bundleIdentifier = bundle;
		Play ("tap Privacy Policy");
		Assert.Equal (opened, output.ToString ().Trim ());
	}

	[Fact]
	public void M5_ArrowsPageThroughTheLevelsAndBackLeaves () {
		OpenMenu ();
		Play ("tap Play", "wait 0.04");
		Assert.True (Shown ("Level 1") && Shown ("Right"));
		Assert.False (Shown ("Left"));
		for (int i = 0; i < 9; i++)
			Play ("tap Right", "wait 0.04");
		// This tenth tap lands on the last page, where Right is hidden, so Level 10 stays shown.
		Play ("tap Right", "wait 0.04");
		Assert.True (Shown ("Level 10") && Shown ("Left"));
		Assert.False (Shown ("Level 9") || Shown ("Right"));
		Play ("tap Left", "wait 0.04");
		Assert.True (Shown ("Level 9") && Shown ("Right"));
		Play ("tap Back");
		Assert.False (Shown ("Level Selection"));
		// Back from level selection logs interstitial 1, while Escape on the menu logs
		// interstitial 0.
		Assert.Contains ("Ad: interstitial 1", output.ToString ());
	}

	[Fact]
	public void M6_ChoosingALevelLoadsItAndLockedLevelsDoNotReact () {
		PlayerPrefs.SetInt (GameConstants.LevelsUnlocked, 2);
		MainMenu menu = OpenMenu ();
		// Level 3 is locked when only 2 levels are unlocked, so tapping it shows no loading
		// screen.
		Play ("tap Play", "tap Right", "wait 0.04", "tap Right", "wait 0.04", "tap Level 3", "wait 0.1");
		Assert.False (Shown ("Loading"));
		Play ("tap Left", "wait 0.04", "tap Level 2");
		// LevelSelected is zero-based, so Level 2 is stored as 1.
		Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.LevelSelected));
		Assert.True (Shown ("Loading"));
		Play ("wait 0.07");
		// After 0.07 s the loader is one third full; 0.1 s later gameplay is running level 1.
		Assert.Equal (1 / 3f, menu.imageLoader.fillAmount, 3);
		Play ("wait 0.1");
		Assert.Equal (1, Find<Gameplay> ().currentLevel);
	}

	[Fact]
	public void M7_PurchasesAreCancelledByTheStoreAndOnlyItsSuccessCallbackUnlocks () {
		// Removing the saved file resets prefs, so LevelsUnlocked falls back to its default of 1.
		File.Delete ("PlayerPrefs.txt");
		MainMenu menu = OpenMenu ();
		Play ("tap Remove Ads", "tap Unlock All");
		Assert.Contains ("Remove Ads InApp Canceled", output.ToString ());
		Assert.Contains ("Unlock All(Levels) InApp Canceled", output.ToString ());
		Assert.True (Shown ("Remove Ads") && Shown ("Unlock All"));
		Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.LevelsUnlocked, 1));

		// The success callback is called directly with the product ids, since only this path
		// unlocks anything.
		menu.PurchaseSuccessful ("remove_ads");
		menu.PurchaseSuccessful ("unlock_all_levels");
		Assert.False (Shown ("Remove Ads") || Shown ("Unlock All"));
		Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.RemoveAds));
		// A successful unlock is written to the prefs file straight away.
		Assert.Contains ("LevelsUnlocked=10", File.ReadAllText ("PlayerPrefs.txt"));
		Play ("key Escape", "wait 0.04");
		// Once ads are removed, Escape no longer shows an interstitial.
		Assert.DoesNotContain ("Ad: interstitial", output.ToString ());
	}

	[Fact]
	public void M8_BackKeyShowsAnInterstitial () {
		OpenMenu ();
		Play ("key Escape", "wait 0.04");
		Assert.Contains ("Ad: interstitial 0", output.ToString ());
	}

	[Fact]
	public void M9_MenuMusicLoopsAndButtonsClickUnlessTurnedOff () {
		OpenMenu ();
		MainMenuSoundManager sound = Find<MainMenuSoundManager> ();
		Play ("wait 0.04");
		Assert.True (sound.MusicAudioSource.isPlaying && sound.MusicAudioSource.loop);
		Assert.Same (sound.menuMusic, sound.MusicAudioSource.clip);
		Play ("tap About Us", "wait 0.04");
		Assert.Same (sound.buttonClickSound, sound.SoundAudioSource.clip);
		Play ("tap Play", "tap Level 1", "wait 0.04");
		Assert.Same (sound.Bell, sound.SoundAudioSource.clip);
		// Switching these prefs off while the menu is open mutes both sources within 0.04 s.
		PlayerPrefs.SetInt (GameConstants.Music, 0);
		PlayerPrefs.SetInt (GameConstants.Sound, 0);
		Play ("wait 0.04");
		Assert.True (sound.MusicAudioSource.mute && sound.SoundAudioSource.mute);

		// A menu opened with both prefs off plays neither music nor clicks.
		sound = OpenMenu ().GetComponent<MainMenuSoundManager> ();
		Play ("tap About Us", "wait 0.04");
		Assert.False (sound.MusicAudioSource.isPlaying || sound.SoundAudioSource.isPlaying);
	}
}
