/*
 * Turns GameAnalytics tracking on when the component is enabled, unless editor-creator mode is
 * active, and stores the result in the shared Constants.isGameAnalyticsEnable flag. Every public
 * method checks that flag first, so calls made while it is false do nothing.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GameAnalyticsController : Singleton<GameAnalyticsController> {

	void OnEnable () {
		Init ();
	}

	void OnDisable () {

	}

	void Init () {

		// Defaults to on each time the component is enabled; only GameEditor.withCreator turns it
		// off.
		Constants.isGameAnalyticsEnable = true;
		if (GameEditor.withCreator) {
			Constants.isGameAnalyticsEnable = false;

		}

		if (Constants.isGameAnalyticsEnable) {
			EnableGameAnalytics ();
		}
	}

	void EnableGameAnalytics () {

		if (Constants.isGameAnalyticsEnable)
		{
			// Silences SDK info logging in both the editor and builds while still submitting
			// errors.
			GameAnalytics.SettingsGA.InfoLogEditor = false;
			GameAnalyticsSDK.GameAnalytics.SettingsGA.InfoLogBuild = false;
			GameAnalytics.SettingsGA.SubmitErrors = true;
		}
		else{
			GameAnalytics.SettingsGA.SubmitErrors = false;
		}
	}

	void Start () {

	}

	//Set User ID

	public void SetUserID (string UserId) {

			if (Constants.isGameAnalyticsEnable) {
				GameAnalyticsSDK.GameAnalytics.SetCustomId (UserId);
			}
	}

	//Set User Facebook ID
	public void SetUserFBID (string UserId) {
		
			// Sends the value to the SDK's Facebook identifier, separate from the custom id set by
			// SetUserID.
			if (Constants.isGameAnalyticsEnable) {
			GameAnalyticsSDK.GameAnalytics.SetFacebookId(UserId);
			}
	}

	public void InAppTracking (string itemType,string itemId,string cardType,string basePrice, string receipt = null, string signature = null) {

		if (Constants.isGameAnalyticsEnable) {
		}
	}

	public void UserProgressDetails (GameAnalyticsSDK.GAProgressionStatus status, int levelNo,int score){

		if (Constants.isGameAnalyticsEnable) {
		}
	}

	public void UserResourceDetails (GameAnalyticsSDK.GAResourceFlowType flowtype,string resourceCurrency, int currency, string resourceType, string resourceId){

		if (Constants.isGameAnalyticsEnable) {
		}
	}

    public void UserCustomDimension(int id, string value)
    {
        if (Constants.isGameAnalyticsEnable)
        {
            // Ids 1 to 3 pick the matching SDK slot, so id 2 with "gold" calls
            // SetCustomDimension02("gold"); any other id is ignored.
            switch (id)
            {
                case 1:
                    GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(value);
                    break;
                case 2:
                    GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(value);
                    break;
                case 3:
                    GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(value);
                    break;
                default:
                    break;
            }
        }
    }

}
