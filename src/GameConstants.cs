/// <summary>
/// PlayerPrefs keys, tags, scene names and the level count shared by the menu and the gameplay.
/// </summary>
public static class GameConstants {

	public const string LevelSelected = "LevelSelected";
	public const string LevelsUnlocked = "LevelsUnlocked";
	public const string Music = "Music";
	public const string Sound = "Sound";
	public const string RateUs = "RateUs";
	public const string RateUsCounter = "RateUsCounter";
	public const string RemoveAds = "RemoveAds";

	public const string PlayerTag = "Player";
	public const string MapCamera = "MapCamera";

	public const string MainMenuScene = "MainMenu";
	public const string GamePlayScene = "Gameplay";

	public const int NumberOfLevels = 10;
}
