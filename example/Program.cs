// The start: opens the main menu, as the engine does at launch, then plays the game from the
// commands read one a line (see README), and saves PlayerPrefs at the end as the engine does at quit.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {

	public static void Main () {
		Scenes.Register ();
		SceneManager.LoadScene (GameConstants.MainMenuScene);
		string line;
		while ((line = Console.ReadLine ()) != null)
			Commands.Run (line);
		PlayerPrefs.Save ();
	}
}
