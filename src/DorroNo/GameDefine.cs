/*
 * Game-wide constants: level caps, a nickname change price, a title tap delay, limits on using
 * candy and fever potions in a row, build output and config file paths, and app identifiers.
 * NamedMethod holds method names as strings for broadcast calls.
 */
using UnityEngine;

public static class GameDefine
{
	public const int kMaxUnitLevel = 50;
	public const int kMaxHeroLevel = 1200;
	public const int kMaxDrillLevel = 1100;
	public const int kChangeNickCashPrice = 700;
	public const float kTitleTapDelay = 0.25f;
	/// <summary>
	/// CandyController refuses a candy once the remaining stack reaches this value minus one.
	/// </summary>
	public const int kMaxCandyContinuosUse = 20;
	public const int kMaxFeverPotionContinuosUse = 20;
	public const string kAssetBundleBuildOutput = "Patch/Android";

	/// <summary>
	/// Built from Application.dataPath, so the path is fixed when the class is first initialized.
	/// </summary>
	public static readonly string FBAndroidConfig = Application.dataPath + "/Editor Default Resources/google-services-live.json";
	public static readonly string FBiOSConfig = Application.dataPath + "/Editor Default Resources/GoogleService-Info-live.plist";
	public const string FBDatabaseUrl = "https://YOUR_DATABASE.firebaseio.example/";
	public static readonly string FacebookAppID = "YOUR_FACEBOOK_APP_ID";
	public static readonly string ProductName = "DigLand";
	public static readonly string ApplicationIdentifier = "com.obterel.digland";
}

namespace DorroNo
{
    public class NamedMethod
    {
        public static readonly string UserMethod = "UserMethod";
		public static readonly string UpdateStamina = "UpdateStamina";
        /// <summary>
        /// GameApp broadcasts this name through UIRoot after every scene load.
        /// </summary>
        public static readonly string ApplyFont = "ApplyFont";
    }
}
