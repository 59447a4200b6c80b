// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): nothing is sent; each call is logged.
using GameAnalyticsSDK.Setup;
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
	public class Settings
	{
		public bool InfoLogEditor, InfoLogBuild, SubmitErrors;
	}
}

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Both enums are empty here, unlike the SDK's (Start, Complete, Fail; Source, Sink).
	/// </summary>
	public enum GAProgressionStatus { }

	public enum GAResourceFlowType { }

	public static class GameAnalytics
	{
		public static Settings SettingsGA { get; } = new Settings();

		public static void SetCustomId(string id) { Debug.Log("GameAnalytics: custom id " + id); }

		public static void SetFacebookId(string id) { Debug.Log("GameAnalytics: Facebook id " + id); }

		public static void SetCustomDimension01(string value) { Debug.Log("GameAnalytics: custom dimension 01 = " + value); }

		public static void SetCustomDimension02(string value) { Debug.Log("GameAnalytics: custom dimension 02 = " + value); }

		public static void SetCustomDimension03(string value) { Debug.Log("GameAnalytics: custom dimension 03 = " + value); }
	}
}
