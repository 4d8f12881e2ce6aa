/// <summary>
/// Holds the PlayerPrefs key names that the other classes read and write, such as the coin total,
/// the music volume and the ad opt-out key, so every reader and writer of a setting must use the
/// same constant. Changing a value here leaves data saved under the old key unread, and ShowBanner
/// and ShowInterstitial spell the opt-out key as a literal, so both must change together. It also
/// holds two coin amounts and per-platform leaderboard identifiers.
/// </summary>
public class Const
{

	public const string prefMapStageClear = "MapStageClear";
	public const string prefVibration = "Vibration";
	public const string prefBgmVolume = "BgmVolume";
	public const string prefMode = "Mode";
	public const string prefColCount = "ColCount";

	public const string prefHighScore = "HighScore";//for ios
	public const string prefHighLevel = "HighLevel";//for ios

	public const string prefTutorial = "Tutorial";
	public const string prefPlayCount = "PlayCount";
	public const string prefTotalPlayTime = "PlayTime";
	public const string prefSave = "Save";
	public const string prefTreasureTutorial = "TreasureTutorial";
	public const string prefContinued = "Continued";
	public const string prefPresentGacha = "PresentGacha";
	public const string prefDailyBonusDate = "DailyBonusDate";
	public const string prefDailyBonus = "DailyBonus";

	public const string prefDailyWeaponID = "DailyWeaponID";
	public const string prefRoboDesign = "RoboDesign";

	public const string prefWeaponDesign = "WeaponDesign";

	public const string prefCoinCount = "CoinCount";
	public const string prefInventory = "Inventory";

	public const string prefNoAds = "NoAds";

	public const int reawardedCoin = 35;
	public const int gachaCost = 300;

	public const string androidTopStageLeaderBoardId = "YOUR_ANDROID_TOP_STAGE_LEADERBOARD_ID";
	public const string androidHighScoreLeaderBoardId = "YOUR_ANDROID_HIGH_SCORE_LEADERBOARD_ID";


	public const string iosTopStageLeaderBoardId = "RoboGunner.HighLevel";
	public const string iosHighScoreLeaderBoardId = "RoboGunner.HighScore";

}
