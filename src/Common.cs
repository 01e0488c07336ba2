/*
 * Holds compile-time constants shared across the game: tuning numbers, leaderboard and achievement
 * identifiers, store pack names with their coin and ingot amounts, rotation intervals and limits,
 * and the string keys used to look up settings and progress.
 */
using UnityEngine;

/// <summary>
/// This class contains the application's common variables and constants.
/// </summary>
public class Common {

    /// <summary>
    /// These are const fields, so their values are copied into each using assembly at compile time;
    /// a change takes effect only after those callers are rebuilt.
    /// </summary>
    public const float cMargenVelocidadTransmision = 10f;
    public const float cVeloToVeloKHM = 5.5f;
    public const int cCoin2ToCoin1factor = 1000;
    public const int cFinishedMissionsGPSLogin = 15;
    public const int cTimeGPSLogin = 6;
    public const int cMinSecondsShowRate = 300;
    public const int cMinMissionsShowRate = 10;
    /// <summary>
    /// These are absolute Windows paths written with escaped backslashes, so they name the same
    /// fixed folder whatever platform runs the game.
    /// </summary>
    public const string cSaveFile = "C:\\workspace\\carDrivingData.txt";
	public const string cEncSaveFile = "C:\\workspace\\carDrivingEncData.txt";

    public const string IDLeaderBoard_Score = "YOUR_LEADERBOARD_SCORE_ID";
    public const string IDLeaderBoard_BestDrift = "YOUR_LEADERBOARD_BEST_DRIFT_ID";
    public const string IDLeaderBoard_Distance = "YOUR_LEADERBOARD_DISTANCE_ID";

    public const string IDAchievement_CarWreck = "YOUR_ACHIEVEMENT_CAR_WRECK_ID";
    public const string IDAchievement_CarSmasher = "YOUR_ACHIEVEMENT_CAR_SMASHER_ID";
    public const string IDAchievement_DriftKing = "YOUR_ACHIEVEMENT_DRIFT_KING_ID";
    public const string IDAchievement_Drowned = "YOUR_ACHIEVEMENT_DROWNED_ID";
    public const string IDAchievement_FirstMission = "YOUR_ACHIEVEMENT_FIRST_MISSION_ID";
    public const string IDAchievement_FlawlessMission = "YOUR_ACHIEVEMENT_FLAWLESS_MISSION_ID";

    /// <summary>
    /// Pack names and the amount constants below are paired only by their matching numbers. Nothing
    /// enforces this pairing, so add or remove a pack in both lists together.
    /// </summary>
    public const string PackCoinsOneName = "PackCoins1";
    public const string PackCoinsTwoName = "PackCoins2";
    public const string PackCoinsThreeName = "PackCoins3";
    public const string PackCoinsFourName = "PackCoins4";
    public const string PackCoinsFiveName = "PackCoins5";
    public const string PackCoinsSixName = "PackCoins6";

    public const string PackIngotsOneName = "PackIngots1";
    public const string PackIngotsTwoName = "PackIngots2";
    public const string PackIngotsThreeName = "PackIngots3";
    public const string PackIngotsFourName = "PackIngots4";
    public const string PackIngotsFiveName = "PackIngots5";
    public const string PackIngotsSixName = "PackIngots6";

    public const string ConstantGiftR = "R";
    /// <summary>
    /// The gift marker R is a string while # is a char, so each fits only its own kind of context
    /// without conversion.
    /// </summary>
    public const char ConstantGiftNumeral = '#';

    public const int PackOneCoins = 20000;
    public const int PackTwoCoins = 100000;
    public const int PackThreeCoins = 210000;
    public const int PackFourCoins = 440000;
    public const int PackFiveCoins = 1500000;
    public const int PackSixCoins = 2400000;

    public const int PackOneIngots = 15;
    public const int PackTwoIngots = 45;
    public const int PackThreeIngots = 75;
    public const int PackFourIngots = 150;
    public const int PackFiveIngots = 300;
    public const int PackSixIngots = 80000;

    public const int PackrewardedGold = 1;
    public const int PackrewardedSilver = 2000;

    public const string keyTutorialFinished = "TutorialFinishedAndroid";

    public const int MissionVelocityTimeMultiplier = 150;
    public const int MissionBillsCoinsMultiplier = 100;

    public const int HoursToMissionsRotation = 6;
    public const int HoursToGiftsRotation = 6;

    public const int MaxMissionsFreerideActives = 5;
    public const int MaxSecretGiftsActives = 3;

    /// <summary>
    /// The short codes CP, CS, CE, CW and CU are themselves the key strings. Editing a value
    /// changes which key is read, while renaming an identifier does not.
    /// </summary>
    public const string keyCar = "Car";
    public const string keyCarPaint = "CP";
    public const string keyCarSpoiler = "CS";
    public const string keyCarExhaust = "CE";
    public const string keyCarWheel = "CW";
    public const string keyCarUpgrade = "CU";
    public const string keyDifficult = "Difficult";
    public const string FirstAccessMission = "FirstAccessMission";

    public const string keyLanguague = "Languague";
    public const string keyControls = "Controls";
    public const string keyControlSide = "ControlSide";
    public const string keyIsRandom = "IsRandom";

    public const string keyLastGiftDate = "LastGiftDate";

    /// <summary>
    /// The identifier reads LastGGPSSave but its key string is LastGPSSave. Code refers to the
    /// identifier, and the string is the value actually used as the key.
    /// </summary>
    public const string keyLastGGPSSave = "LastGPSSave" ;
    public const string keyGPSPlayedTime = "GPSPlayedTime";

    public const string keyLastMissionFreerideDate = "LastMissionFreerideDate";

    /// <summary>
    /// The name of the single cloud save slot that Cloud.cs opens.
    /// </summary>
    public const string keyFilenameCloud = "FilenameSaved";
    public const string urlRate = "https://play.google.com/store/apps/details?id=com.quaroteclimited.cardriving_t";
}
