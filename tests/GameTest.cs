using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Loads the example's scenes and plays them with the example's commands, as the player does.
public abstract class GameTest {
	protected readonly StringWriter output = new StringWriter ();

	protected GameTest () {
		PlayerPrefs.DeleteAll ();
		Console.SetOut (output);
		Scenes.Register ();
	}

	protected static void Play (params string[] commands) {
		foreach (string command in commands)
			Commands.Run (command);
	}

	protected static bool Shown (string name) {
		return GameObject.Find (name) != null;
	}

	protected static T Find<T> () {
		return UnityEngine.Object.FindObjectOfType<T> ();
	}

	protected static MainMenu OpenMenu () {
		SceneManager.LoadScene (GameConstants.MainMenuScene);
		return Find<MainMenu> ();
	}

	// Opens a level as the menu does, before its first frame.
	protected static Gameplay Load (int level) {
		PlayerPrefs.SetInt (GameConstants.LevelSelected, level);
		SceneManager.LoadScene (GameConstants.GamePlayScene);
		return Find<Gameplay> ();
	}

	// Opens a level and dismisses its objective dialog.
	protected static Gameplay Start (int level) {
		Gameplay game = Load (level);
		Play ("wait 1.1", "tap OK", "wait 0.1");
		return game;
	}
}
