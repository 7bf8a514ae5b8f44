/*
 * Runs one gameplay level. Awake reads the selected level from PlayerPrefs and activates only that
 * level's object, and Start places the bike and shows the first objective. Each frame, Update
 * checks whether the objective, the countdown, the destination or a crash ends the level.
 * Even-numbered levels are deliveries whose objective counts as met at once, while odd ones first
 * need three stunts counted by the stunt coroutines. Buttons call the public methods, which feed
 * the shared control hub and change Time.timeScale to pause, slow or resume play, and two one-shot
 * flags keep the objective dialog and the level outcome from firing twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IGSS;


public class Gameplay : MonoBehaviour {

	/// <summary>
	/// Per-level settings from the Inspector; a LevelTime of -1 means the level has no countdown,
	/// and the hidden fields are filled at runtime by Update, CheckLevelObjectiveCompleted,
	/// GenerateObjective and LevelFinisher.
	/// </summary>
	[System.Serializable]
	public class Level
	{
		public Transform startingLocation;
		public Transform endingLocation;
		public GameObject levelObject;
		public float LevelTime = -1;
		[HideInInspector]
		public bool objectiveCompleted;
		[HideInInspector]
		public bool reachedDestination;

		[HideInInspector]
		public string ObjectiveText;
	}


	//Following is used just to store variables, as the methods below are called from the buttons themselves,
	//to keep the general control of the game, we have just used "Gameplay.cs" script at top.
	public GameObject mainCamera;
	public GameObject BikeButtons;
	public GameObject StuntsButtons;
	public GameObject PauseMenu;
	public GameObject levelComplete;
	public GameObject levelFailed;
	public GameObject loadingScreen;
	public GameObject levelObjective;
	public GameObject Settings;
	public GameObject Bike;
	public GameObject Flip360;
	public GameObject Flip180;
	public GameObject BunnyHop;
	public GameObject AppreciationTextObj;
    public GameObject MapCanvas;

	public Sprite ON;
	public Sprite OFF;
	public Image imageLoader;
	public Image musicImage;
	public Image soundImage;
	public Text objectiveText;
	public GameObject TimerText;
	[SerializeField]
	public Level [] levels;


	/// <summary>
	/// Set only by HideObjectiveDialog and cleared by Update while the objective is unmet, so the
	/// countdown and destination wait until the player dismisses the delivery objective.
	/// </summary>
	bool startTimer;


	[HideInInspector]
	public string[] levelIntroductorySentences = {"Hey Rider! ","Hey Champ! ","Hey Buddy! ","Hey! "} ;
	[HideInInspector]
	public string[] deliveryItems = {"Newspaper","Grocery","Fruits","Vegetables","Stationery Items"};
	[HideInInspector]
	public int currentLevel;
	[HideInInspector]
	public keyboardControls keyControls;
	[HideInInspector]
	public controlHub hub;
	[HideInInspector]
	public int Flip360Count;
	[HideInInspector]
	public int Flip180Count;
	[HideInInspector]
	public int BunnyHopCount;
	[HideInInspector]
	public Animator playerAnimator;
	[HideInInspector]
	public float LevelTimer;
	[HideInInspector]
	public Camera MapCamera;
	[HideInInspector]
	public SoundManager soundManager;

   

    /// <summary>
    /// One-shot guard so that Update regenerates and shows the objective only the first time the
    /// objective is met.
    /// </summary>
    bool shouldCall = true;
	/// <summary>
	/// One-shot guard shared by completion, timeout and crash, so whichever happens first is the
	/// only outcome shown.
	/// </summary>
	bool shouldCallCompleteOrFailed = true;
	/// <summary>
	/// Hides the 360 button until its flip is resolved, as the other stunt buttons hide themselves.
	/// </summary>
	bool flip360Running;

   
	void Awake () {
		// Time.timeScale carries over between scenes, and this scene can be entered from a pause
		// or a loading scale below 1.
		Time.timeScale = 1;
		currentLevel = PlayerPrefs.GetInt (GameConstants.LevelSelected,0);
		// Other levels are deactivated only when the stored index fits the array.
		if (currentLevel < levels.Length) {
			for(int i=0;i<levels.Length;i++)
			{
				levels [i].levelObject.SetActive (i == currentLevel ? true : false);
			}
		}
		keyControls = FindObjectOfType<keyboardControls> ();
		hub = FindObjectOfType<controlHub> ();
		keyControls.enabled = false;
		BikeButtons.SetActive (true);
		Bike = GameObject.FindGameObjectWithTag (GameConstants.PlayerTag);
		TimerText.SetActive (false);
		MapCamera = GameObject.FindGameObjectWithTag (GameConstants.MapCamera).GetComponent<Camera> ();
		soundManager = FindObjectOfType<SoundManager> ();
	}




	IEnumerator showBannerAd()
	{
		yield return new WaitForSeconds (2.0f);
	}



	//Changes the MapCamera sise according to bike speed
	IEnumerator MapZoomManager()
	{
		// Each inner loop runs to its limit before speed is checked again: above speed 5 the map
		// zooms out one unit per frame up to 150, and with no forward throttle it zooms back to
		// 83, so a full zoom-out from 83 takes 67 frames.
		while (true) 
		{
			if (hub.bikeSpeed > 5) 
			{
				while (MapCamera.orthographicSize < 150) {
					MapCamera.orthographicSize += 1;
					yield return null;
				}

			} else if (hub.Vertical <= 0) {
				while (MapCamera.orthographicSize > 83) {
					MapCamera.orthographicSize -= 1;
					yield return null;
				}
			}
			yield return null;
		}
	}


	void Start () {
		Debug.Log ("Current Level: " + currentLevel);
		StartCoroutine(showLevelObjective ());
		StartCoroutine (MapZoomManager ());

		Bike.transform.position = levels [currentLevel].startingLocation.position;
		Bike.transform.rotation = levels [currentLevel].startingLocation.rotation;

		// Must run before the dialog appears one scaled second later, since showLevelObjective
		// reads the text this sets.
		GenerateObjective ();

		// Stunt levels hide the destination until three stunts are done; Update re-enables it
		// once the delivery objective is dismissed.
		if(currentLevel%2 == 1)
		{
			levels [currentLevel].endingLocation.gameObject.SetActive(false);
		}
	}

	void GenerateObjective()
	{
		//if level is delivery level
		if (currentLevel % 2 == 0)
		{
			// Random.Range with ints excludes the upper bound, so every sentence and item can be
			// picked; with LevelTime 60 the text may read "Hey Buddy! Deliver Fruits to the target
			// location in 60 seconds".
			levels [currentLevel].ObjectiveText = levelIntroductorySentences [UnityEngine.Random.Range (0, levelIntroductorySentences.Length)] + "Deliver " + deliveryItems [UnityEngine.Random.Range (0, deliveryItems.Length)] + " to the target location in " + levels [currentLevel].LevelTime + " seconds";
		} 
		//if level is stunt level
		else 
		{
			// On a stunt level this runs twice: from Start with the stunt task, then from Update
			// once three stunts are counted, which swaps in a delivery text.
			if (!levels [currentLevel].objectiveCompleted)
				levels [currentLevel].ObjectiveText = "Go perform any 3 stunts before you get your next job";
			else
				levels [currentLevel].ObjectiveText = levelIntroductorySentences [UnityEngine.Random.Range (0, levelIntroductorySentences.Length)] + "Deliver " + deliveryItems [UnityEngine.Random.Range (0, deliveryItems.Length)] + " to the target location in " + levels [currentLevel].LevelTime + " seconds";
		}
	}

	void Update () {

		// Runs first so the checks below see this frame's objective state.
		CheckLevelObjectiveCompleted ();
		if(!levels [currentLevel].objectiveCompleted)
		{
			startTimer = false;
		}
		//Timer Logic
		if (levels [currentLevel].LevelTime != -1 && Time.timeScale==1 && levels [currentLevel].objectiveCompleted && startTimer) {
			LevelTimer -= Time.deltaTime;
			// Failing at 0.25 rather than 0 matches the rounded timer text, which already shows 0
			// at that point.
			if (LevelTimer <= 0.25f && shouldCallCompleteOrFailed) {
				StartCoroutine (LevelFailed ());
				shouldCallCompleteOrFailed = false;
            }
		}
		// Also on a level with no countdown, so its destination can be reached.
		if (Time.timeScale==1 && levels [currentLevel].objectiveCompleted && startTimer)
			levels [currentLevel].endingLocation.gameObject.SetActive (true);

		//Level Complete Logic
		if (levels [currentLevel].objectiveCompleted && shouldCallCompleteOrFailed && levels[currentLevel].reachedDestination) {
			// Both coroutines run together: time drops to 0.25 within three frames, so
			// LevelComplete's one-second scaled wait lasts about four real seconds.
			StartCoroutine (LevelComplete ());
			StartCoroutine (SlowDownTime ());
			shouldCallCompleteOrFailed = false;
		}

		//Level Objective Completed Logic
		if (levels [currentLevel].objectiveCompleted && shouldCall) {
			// Regenerating the text lets a stunt level now show its delivery task, and the dialog
			// reloads LevelTimer from LevelTime.
			GenerateObjective ();
			StartCoroutine (showLevelObjective ());
			shouldCall = false;
		}

		//Level Failed Logic
		if (hub.crashed) {
			if (shouldCallCompleteOrFailed) {
				StartCoroutine (LevelFailed ());
				StartCoroutine (SlowDownTime ());
				shouldCallCompleteOrFailed = false;
			}
		}

		// Arriving at the destination before the objective is met is discarded, so LevelFinisher's
		// flag only counts afterwards.
		if (!levels [currentLevel].objectiveCompleted && levels [currentLevel].reachedDestination) {
			levels [currentLevel].reachedDestination = false;
		}

		
		// Hidden below half speed, which covers the 0.00001 pause and dialog scale, the 0.25 end
		// of SlowDownTime and the 0.45 used while loading.
		MapCanvas.SetActive ((Time.timeScale >= 0.5f ? true:false));
		BikeButtons.SetActive ((Time.timeScale >= 0.5f ? true:false));
		StuntsButtons.SetActive ((Time.timeScale >= 0.5f ? true:false));

		// The 360 flip is offered only above a height of 2.5 and while no earlier 360 flip is
		// still being resolved.
		Flip360.SetActive (Bike.transform.position.y > 2.5f && !flip360Running ? true : false);
		TimerText.GetComponentInChildren<Text> ().text = (Mathf.Round(LevelTimer)).ToString ();
		// Shown only while the countdown is actually running and no loading screen is up.
		TimerText.SetActive ((levels [currentLevel].LevelTime != -1 && Time.timeScale == 1 && !loadingScreen.activeInHierarchy && levels [currentLevel].objectiveCompleted && startTimer) ? true : false);
	}
		
	/// <summary>
	/// Stunt levels need more than two stunts of any mix, e.g. two 180 flips and one bunny hop;
	/// delivery levels count as met every frame. Nothing here clears the flag, so once met it stays
	/// met.
	/// </summary>
	void CheckLevelObjectiveCompleted()
	{
		//if not delivery level
		if (currentLevel % 2 == 1) 
		{
			if (Flip180Count + Flip360Count + BunnyHopCount > 2)
				levels [currentLevel].objectiveCompleted = true;
		} 
		else 
		{
			levels [currentLevel].objectiveCompleted = true;
		}
	}


	/// <summary>
	/// The countdown is reset before the wait; the one-second wait is in scaled time, and the
	/// 0.00001 scale set afterwards freezes play while the dialog is up.
	/// </summary>
	IEnumerator showLevelObjective ()
	{
		LevelTimer = levels [currentLevel].LevelTime;
		yield return new WaitForSeconds (1.0f);
		objectiveText.text = levels [currentLevel].ObjectiveText;
		levelObjective.SetActive (true);
		Time.timeScale = 0.00001f;
	}
		
	/// <summary>
	/// Dismissing the dialog is what lets Update run the countdown and show the destination.
	/// </summary>
	public void HideObjectiveDialog()
	{
		levelObjective.SetActive (false);
		Time.timeScale = 1;
		startTimer = true;
		TimerText.SetActive ((levels [currentLevel].LevelTime == -1) ? false : true);
    }

	public void SettingsClicked()
	{
		Settings.SetActive (true);
		// Music and sound count as on (1) when no preference is stored.
		musicImage.sprite = PlayerPrefs.GetInt(GameConstants.Music,1) == 1 ? ON : OFF;
		soundImage.sprite = PlayerPrefs.GetInt(GameConstants.Sound,1) == 1 ? ON : OFF;
	}

	public void HideSettings()
	{
		Settings.SetActive (false);
	}


	public void toggleMusic()
	{
		// Any non-zero stored value becomes 0 and 0 becomes 1; the icon is then refreshed from the
		// stored value.
		PlayerPrefs.SetInt (GameConstants.Music, PlayerPrefs.GetInt (GameConstants.Music, 1) != 0 ? 0 : 1);
		musicImage.sprite = PlayerPrefs.GetInt(GameConstants.Music,1) == 1 ? ON : OFF;

	}

	public void toggleSound()
	{
		PlayerPrefs.SetInt (GameConstants.Sound, PlayerPrefs.GetInt (GameConstants.Sound, 1) != 0 ? 0 : 1);
		soundImage.sprite = PlayerPrefs.GetInt(GameConstants.Sound,1) == 1 ? ON : OFF;
	}

	IEnumerator showTheAds(int id,string functionName)
	{
		// The wait is in scaled time: when a caller sets the 0.00001 scale right after starting
		// this, 0.00002 scaled seconds last about two real seconds.
		yield return new WaitForSeconds (0.00002f);
		ConsoliPELDERIXUtills.showAd (id);
		ConsoliPELDERIXUtills.logScreen ("Level " + currentLevel + " " + functionName);
	}

	public void PauseButtonPressed()
	{
		StartCoroutine (showTheAds (3, "Paused"));
		PauseMenu.SetActive (true);
		BikeButtons.SetActive (false);
		StuntsButtons.SetActive (false);
		// At this scale Update also hides the map and controls, and the countdown stops because it
		// needs a scale of exactly 1.
		Time.timeScale = 0.00001f;
	}

	public void ResumeButtonPressed()
	{
		PauseMenu.SetActive (false);
		BikeButtons.SetActive (true);
		StuntsButtons.SetActive (true);
		Time.timeScale = 1;
	}

	public void HomeClicked()
	{
		StartCoroutine (showTheAds (3, "Home Pressed"));
		loadingScreen.SetActive (true);
		// Activation is held back until ActivateScene releases it, so the loading bar can fill
		// first.
		AsyncOperation operation = SceneManager.LoadSceneAsync (GameConstants.MainMenuScene);
		operation.allowSceneActivation = false;
		StartCoroutine (ActivateScene (operation));
	}

	public void RestartClicked()
	{
		StartCoroutine (showTheAds (3, "Restarted"));
		loadingScreen.SetActive (true);
		AsyncOperation operation = SceneManager.LoadSceneAsync (GameConstants.GamePlayScene);
		operation.allowSceneActivation = false;
		StartCoroutine (ActivateScene (operation));
	}

	IEnumerator SlowDownTime()
	{
		// Steps 1 to 0.75 to 0.5 to 0.25, one step per frame, and stops at 0.25 because that is
		// not above 0.26.
		while (Time.timeScale > 0.26f) {
			Time.timeScale -=0.25f;
			yield return null;
		}
	}
	IEnumerator LevelComplete()
	{
		yield return new WaitForSeconds (1.0f);
		// Unlocks the next level only when this is the highest unlocked one: with 3 unlocked,
		// finishing index 2 raises the count to 4, while replaying index 0 changes nothing.
		if (currentLevel + 1 == PlayerPrefs.GetInt (GameConstants.LevelsUnlocked, 1)) {
			PlayerPrefs.SetInt (GameConstants.LevelsUnlocked, PlayerPrefs.GetInt (GameConstants.LevelsUnlocked, 1) + 1);
		}
		StartCoroutine (showTheAds (3, "Completed"));
		soundManager.PlayMusic (3);
		Time.timeScale = 0.00001f;
		levelComplete.SetActive ( true);
		BikeButtons.SetActive (false);
		StuntsButtons.SetActive (false);
	}
	IEnumerator LevelFailed()
	{
		StartCoroutine (showTheAds (3, "Failed"));
		soundManager.PlayMusic (2);
		// Audio starts at once, but the panel appears one scaled second later: about four real
		// seconds after a crash, where SlowDownTime runs alongside, and one second after a
		// timeout, where the scale stays 1.
		yield return new WaitForSeconds (1.0f);
		Time.timeScale = 0.00001f;
		levelFailed.SetActive ( true);
		BikeButtons.SetActive (false);
		StuntsButtons.SetActive (false);
	}



	public void NextLevelClicked()
	{
		loadingScreen.SetActive (true);
		// Advances the selection and wraps after the last level, e.g. with NumberOfLevels at 10
		// the selection goes from 9 back to 0.
		if (PlayerPrefs.GetInt (GameConstants.LevelSelected, 0) + 1 < GameConstants.NumberOfLevels)
		{
			PlayerPrefs.SetInt(GameConstants.LevelSelected,PlayerPrefs.GetInt(GameConstants.LevelSelected,1) + 1);
		}
		else
		{
			PlayerPrefs.SetInt(GameConstants.LevelSelected,0);
		}
		AsyncOperation operation = SceneManager.LoadSceneAsync (GameConstants.GamePlayScene);
		operation.allowSceneActivation = false;
		StartCoroutine(ActivateScene(operation));
	}

	IEnumerator ActivateScene (AsyncOperation operation)
	{
		// At 0.45 Update hides the map and controls, and the one-second wait below lasts about 2.2
		// real seconds.
		Time.timeScale = 0.45f;
		// Unity reports progress only up to 0.9 while activation is held, so dividing by 0.9 maps
		// it onto a full 0 to 1 bar.
		while (operation.progress < 0.9f) {
			imageLoader.fillAmount = operation.progress / 0.9f;
			yield return null;
		}
		yield return new WaitForSeconds (1);
		operation.allowSceneActivation = true;
	}

	public void Accelerate (float val)
	{
		// Forward input is scaled down and reverse scaled up by the same factor: 1 becomes about
		// 0.9 and -1 becomes -1.112.
		if (val > 0)
			hub.Vertical = val/1.112f;
		else
			hub.Vertical = val * 1.112f;
	}

	public void Brake (bool val)
	{
		hub.rearBrakeOn = val;
	}

	public void Steer (float val)
	{
		hub.Horizontal = val;
	}

	public void DoAFlip360()
	{
		// The 360 button is hidden through this flag, not SetActive, because Update sets its
		// visibility every frame and would show it again.
		flip360Running = true;
		StartCoroutine (CheckFlip360Finish ());
		soundManager.PlayVoiceOverSound();
	}

	public void DoAFlip180()
	{
		// Like the hop button, a flip button is hidden until its flip is resolved, so one flip is
		// counted once.
		Flip180.SetActive (false);
		StartCoroutine (CheckFlip180Finish ());
		soundManager.PlayVoiceOverSound();
	}

	public void DoABunnyHop()
	{
		BunnyHop.SetActive (false);
		StartCoroutine (CheckBunnyHopFinish ());
		soundManager.PlayVoiceOverSound();
	}
		
	IEnumerator CheckBunnyHopFinish()
	{
		// The 0.1-second wait gives the hub time to report the stunt before the loop polls it; the
		// hop counts only if the bike has not crashed half a second after the stunt ends, though
		// the praise text shows either way.
		yield return new WaitForSeconds (0.1f);
		while (hub.inStunt) {
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);
		if(!hub.crashed)
		BunnyHopCount += 1;
		AppreciationTextObj.SetActive (true);
		BunnyHop.SetActive (true);
	}

	IEnumerator CheckFlip360Finish()
	{
		// Same steps as CheckBunnyHopFinish, ending by clearing the flag so Update offers the 360
		// button again.
		yield return new WaitForSeconds (0.1f);
		while (hub.inStunt) {
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);
		if(!hub.crashed)
			Flip360Count += 1;
		AppreciationTextObj.SetActive (true);
		flip360Running = false;
	}

	IEnumerator CheckFlip180Finish()
	{
		yield return new WaitForSeconds (0.1f);
		while (hub.inStunt) {
			yield return null;
		}
		yield return new WaitForSeconds (0.5f);
		if(!hub.crashed)
		Flip180Count += 1;
		AppreciationTextObj.SetActive(true);
		Flip180.SetActive (true);
	}
}
