/*
 * Drives the main menu. Start counts launches to show the rating dialog every third one, starts a
 * banner ad after two seconds and locks level buttons beyond the unlocked count in PlayerPrefs.
 * Button handlers open dialogs, page through levels and start purchases, and purchase results come
 * back through the interface this class implements and are saved in PlayerPrefs. Choosing a level
 * stores it and shows the loading screen, and Update notices that screen to start one async load
 * of the gameplay scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IGSS;
using PELDERIX;

public class MainMenu : MonoBehaviour,IGSSInAppPurchases {


	/// <summary>
	/// One privacy-policy link per publisher, chosen by PrivacyPolicy from the app's bundle
	/// identifier.
	/// </summary>
	[System.Serializable]
	public class PrivacyPolicies
	{
		public string PELDERIX = "http://studio-one.example/privacy-policy/";
		public string ELRITRO = "http://studio-two.example/privacy-policy/";
		public string VG = "http://studio-three.example/privacy-policy/";
		public string IXVORIO = "http://studio-four.example/privacy/";
		public string MELROVIK = "http://studio-five.example/privacy-policy";
		public string SELVATIX = "http://studio-six.example/privacy-policy/";
	}


	//Following is used just to store variables, as the methods below are called from the buttons themselves,
	//to keep the general control of the game, we have just used "MainMenu.cs" script at top.
	public GameObject mainMenuObj;
	public GameObject levelSelectionObj;
	public GameObject levels;
	public GameObject loadingScreenObj;
	public GameObject rateUsDialogObj;
	public GameObject aboutUsDialogObj;
	public GameObject LeftButton;
	public GameObject RightButton;
	public GameObject UnlockAllObj;
	public GameObject RemoveAdsObj;
	public PELDERIXInAppPurchases pelderixInApp;
	public Image imageLoader;
	/// <summary>
	/// Index of the level page shown by Left and Right; Update hides the arrows at 0 and at
	/// NumberOfLevels - 1, which keeps it in range.
	/// </summary>
	int levelVisible;


	[SerializeField]
	public PrivacyPolicies policies;

	/// <summary>
	/// Lets Update start the scene load only once per level choice.
	/// </summary>
	public bool shouldLoadScene = true;




	IEnumerator ShowRateUsDialog()
	{
		yield return new WaitForSeconds (1.0f);
		RateUsDialog ();
	}


	void Start () {
		Time.timeScale = 1;
		// The counter reads 0 when unset, so the first launch stores 1 and the dialog appears on
		// launches 3, 6, 9 and so on until RateUs sets its flag.
		PlayerPrefs.SetInt (GameConstants.RateUsCounter, PlayerPrefs.GetInt (GameConstants.RateUsCounter) + 1);
		if (PlayerPrefs.GetInt (GameConstants.RateUsCounter) % 3 == 0 && PlayerPrefs.GetInt (GameConstants.RateUs) == 0)
			StartCoroutine (ShowRateUsDialog ());
		StartCoroutine (ShowBannerAd ());
		if (PlayerPrefs.GetInt (GameConstants.RemoveAds, 0) == 1)
			RemoveAdsObj.SetActive (false);
		// The unlock-all purchase writes the level count, so all levels are unlocked.
		if (PlayerPrefs.GetInt (GameConstants.LevelsUnlocked, 1) == GameConstants.NumberOfLevels)
			UnlockAllObj.SetActive (false);
		mainMenuObj.SetActive (true);
		int levelsUnlocked = PlayerPrefs.GetInt (GameConstants.LevelsUnlocked, 1);
		// Child i stands for level i: with 3 unlocked, children 0 to 2 hide their own first child
		// and the rest are made non-interactable.
		for (int i = 0; i < levels.transform.childCount; i++) {
			if (i < levelsUnlocked) {
				levels.transform.GetChild (i).transform.GetChild (0).gameObject.SetActive (false);
			} else {
				levels.transform.GetChild (i).GetComponent<Button> ().interactable = false;
			}
		}
	}

	IEnumerator ShowBannerAd()
	{
		yield return new WaitForSeconds (2.0f);
		ConsoliPELDERIXUtills.showBanner ();
		ConsoliPELDERIXUtills.logScreen ("Main Menu");
	}

	public void PlayGame()
	{
		levelSelectionObj.SetActive (true);
	}

	public void RateUs()
	{
		Application.OpenURL (ConsoliAds.Instance.RateUsURL ());
		PlayerPrefs.SetInt (GameConstants.RateUs, 1);
	}

	public void MoreApps()
	{
		Application.OpenURL (ConsoliAds.Instance.MoreFunURL ());
	}

	public void RateUsDialog()
	{
		rateUsDialogObj.SetActive (!rateUsDialogObj.activeInHierarchy );
	}

	public void AboutUsDialog()
	{
		aboutUsDialogObj.SetActive (!aboutUsDialogObj.activeInHierarchy );
	}

	public void PrivacyPolicy()
	{
		// Prefixes are tested in order and the first match opens its link; a bundle that matches
		// none opens nothing.
		string bundle = ConsoliAds.Instance.bundleIdentifier;
		if (bundle.Contains ("com.pelderix")) {
			Application.OpenURL (policies.PELDERIX);
		} else if (bundle.Contains ("com.ixvorio")) {
			Application.OpenURL (policies.IXVORIO);
		} else if (bundle.Contains ("com.vg")) {
			Application.OpenURL (policies.VG);
		} else if (bundle.Contains ("com.elritro")) {
			Application.OpenURL (policies.ELRITRO);
		} else if (bundle.Contains ("com.melrovik")) {
			Application.OpenURL (policies.MELROVIK);
		} else if (bundle.Contains ("com.ids")) {
			Application.OpenURL (policies.SELVATIX);
		}
	}

	public void LevelSelected(int val)
	{
		// The load itself starts in Update once it sees the loading screen active.
		PlayerPrefs.SetInt (GameConstants.LevelSelected, val);
		loadingScreenObj.SetActive (true);
		shouldLoadScene = true;
	}

	public void Back()
	{
		ConsoliPELDERIXUtills.showAd (1);
		if (levelSelectionObj.activeInHierarchy) {
			levelSelectionObj.SetActive (false);
		}
	}

	public void Left()
	{
		levels.transform.GetChild (levelVisible).gameObject.SetActive (false);
		levelVisible -= 1;
		levels.transform.GetChild (levelVisible).gameObject.SetActive (true);
	}

	public void Right()
	{
		levels.transform.GetChild (levelVisible).gameObject.SetActive (false);
		levelVisible += 1;
		levels.transform.GetChild (levelVisible).gameObject.SetActive (true);
	}

	public void InAppButtonClicked(int no)
	{
		// This object is passed as the receiver of PurchaseSuccessful or PurchaseCanceled; index 0
		// is the remove-ads item and index 1 unlocks all levels.
		PELDERIXInAppPurchases.PurchaseItem (pelderixInApp.SKUS [no].ID, this);
	}

	public void PurchaseCanceled(string Id)
	{
		if (pelderixInApp.SKUS [0].ID.Equals (Id)) {
			Debug.Log ("######################## Remove Ads InApp Canceled ###########################");
		}
		if (pelderixInApp.SKUS [1].ID.Equals (Id)) {
			Debug.Log ("######################## Unlock All(Levels) InApp Canceled ###########################");
		}
	}

	public void PurchaseSuccessful(string Id)
	{
		// Both IDs are checked independently, and an unknown ID changes nothing.
		if (Id.Equals (pelderixInApp.SKUS [0].ID)) {
			ConsoliPELDERIXUtills.logScreen ("Remove Ads In Apps Purchased Successfully");
			ConsoliPELDERIXUtills.removeAds ();
			PlayerPrefs.SetInt (GameConstants.RemoveAds, 1);
			RemoveAdsObj.SetActive (false);
		}
		if (Id.Equals (pelderixInApp.SKUS [1].ID)) {
			ConsoliPELDERIXUtills.logScreen ("Unlock All(Levels) In Apps Purchased Successfully");
			// Storing the level count unlocks every level and matches the check in Start that
			// hides this button; Save writes the prefs to disk at once.
			PlayerPrefs.SetInt (GameConstants.LevelsUnlocked, GameConstants.NumberOfLevels);
			PlayerPrefs.Save ();
			UnlockAllObj.SetActive (false);
		}
	}

	void Update () {

		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
		   ConsoliPELDERIXUtills.showAd (0);
		}
		LeftButton.SetActive(levelVisible == 0 ? false:true);
		RightButton.SetActive(levelVisible == GameConstants.NumberOfLevels - 1 ? false:true);
		if (loadingScreenObj.activeInHierarchy && shouldLoadScene) {
			StartCoroutine(LoadTheScene());
			shouldLoadScene = false;
		}
	}

	IEnumerator LoadTheScene ()
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync (GameConstants.GamePlayScene);
		operation.allowSceneActivation = false;
		// Same progress mapping as the gameplay loader, but the scene activates as soon as loading
		// reaches 0.9, with no extra wait.
		while (operation.progress < 0.9f) {
			imageLoader.fillAmount = operation.progress / 0.9f;
			yield return null;
		}
		operation.allowSceneActivation = true;
	}



}
