/// <summary>
/// The game's shared settings and the state handed between screens (the level being played, where the
/// player came from, which services are on).
/// </summary>
public class Constants
{
	public static Constants instance = new Constants ();

	public static string AppVersion = "1.0.0";

	// The level being played: its number in each mode and its file name.
	public static string levelName = "1";
	public static string LevelNo = "1";
	public static string CurrentSpecialLevelNo = "1";
	public static string CurrentEventLevelNo = "1";
	public static string LevelType = "Reguler";

	// Screen flow.
	public static bool closeFromBoost;
	public static bool isReturnedToEpisode;
	public static bool toggle;
	public static int isRescueUsed;

	// Device shape, set by CanvasScaleSetter.
	public static bool SquareDevice;
	public static bool DeviceTall;

	// Services.
	public static bool AWSSync = true;
	public static bool isFirebaseEnable;
	public static bool isOneSignalEnable;
	public static bool isGameAnalyticsEnable;

	// Events and modes.
	public static bool IsSpecialModeEnabled = true;
	public static int LevelTournament_MinLevel = 10;
	public static int GiftTournament_MinLevel = 10;
	public static int TrophyTournamentMinlevel = 20;
	public int SpecialEventUnlockLevels = 20;
	public string spotAdGame = string.Empty;

	/// <summary>Seconds to wait for a server answer before giving up.</summary>
	public static float DefaultThresoldTime = 10f;
	public static string GameSpeed = "1";

	public static string FBSTORELINK = "https://play.google.com/store/apps/details?id=com.example.match3";
	public static string TWITTERLINK = "https://play.google.com/store/apps/details?id=com.example.match3";
}
