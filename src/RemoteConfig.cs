/*
 * Loads Firebase Remote Config values into public fields that start out with built-in defaults. On
 * FirebaseController's initialization event it fetches. After a successful fetch it activates the
 * values, caches the key list, copies each setting into its field, stores the limited-offer cap in
 * PlayerPrefs and runs the forced-update check. All of this happens before FirebaseController
 * raises the remote-config-ready event. A failed or pending fetch changes nothing and raises no
 * event.
 */
using Firebase.Extensions;
using Firebase.RemoteConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public class RemoteConfig : MonoBehaviour
{
    #region Serializable Variables
    /// <summary>
    /// Cache expiration passed to FetchAsync: values fetched within the last 12 hours are reused
    /// instead of being requested again.
    /// </summary>
    TimeSpan dataRefreshTimeSpan = new TimeSpan(12, 0, 0);

    /// <summary>
    /// These defaults apply until a successful fetch. InitializeAdFrequency then overwrites each
    /// field with the remote value, falling back to the same numbers for absent keys.
    /// </summary>
    public int life_ads_per_session = 5;
    public int boost_ads_per_session = 2;
    public int rescue_ads_per_session = 1;
    public int onfire_ads_per_session = 2;
    public int levelretry_ads_count = 4;
    public int video_ads_cap_level = 12;
    public int inter_ads_cap_level = 20;
    public string fix_inter_ads_levels = "2,5,8";
    public int inter_ads_interval = 3;
    public string gameupdate_coin = "0-0";
    /// <summary>
    /// After a fetch this list is parsed from fix_inter_ads_levels; until then it holds its own
    /// copy of the default.
    /// </summary>
    public List<int> inter_ads_fix_levels = new List<int> { 2, 5, 8 };
    public string levelcomplete_rateus_freq = "20,36,58,77,84,99,105,116,131,153,172,193,223,248,260,275,295,313,336,351,372,391,408,427,449,468,494";
    public List<int> levelcomplete_rateus_freq_lst = new List<int> { 20, 36, 58, 77, 84, 99, 105, 116, 131, 153, 172, 193, 223, 248, 260, 275, 295, 313, 336, 351, 372, 391, 408, 427, 449, 468, 494 };
    public string show_ad_on_first_session = "true";
    #endregion

    #region Private Variables
    /// <summary>
    /// Null until FetchAllKeys runs after a successful fetch; the getters read it, so they must not
    /// be called before then.
    /// </summary>
    List<string> remoteConfigKeys;
    #endregion

    #region Public Variables
    [NonSerialized]
    [HideInInspector]
    public bool isServiceReady = false;
    #endregion

    #region Mono Behaviour Callbacks

    private void OnEnable()
    {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    private void OnDisable()
    {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }
    #endregion

    #region Event Callbacks
    void OnFirebaseInitialized()
    {
        InitializeFirebaseRemoteConfig();
    }
    #endregion

    #region Private Methods
    void InitializeFirebaseRemoteConfig()
    {
        FetchDataAsync();
    }

    #region Fetch
    public Task FetchDataAsync()
    {
        System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(dataRefreshTimeSpan);
        // FetchComplete runs on the main thread whether the fetch succeeded or failed. It checks
        // LastFetchStatus instead of the task.
        return fetchTask.ContinueWithOnMainThread(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Values are activated first so that FetchAllKeys and the field updates read them;
                // readiness is announced afterwards.
                FirebaseRemoteConfig.ActivateFetched();
                FetchAllKeys();

                //Remote Config Service is Ready.
                FirebaseController.Instance.SetRemoteConfigServiceReady();
                break;
            // A failure, whatever its reason, or a pending fetch leaves the defaults in place and
            // raises no ready event.
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        break;
                    case FetchFailureReason.Throttled:
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                break;
        }
    }
    #endregion

    #region Getter Methods
    public string GetStringValue(string key, string defaultValue = "")
    {
        // A key absent from the cached list returns defaultValue without asking Firebase; the
        // other getters work the same way.
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).StringValue;
        }
        else
        {
            return defaultValue;
        }
    }

    public bool GetBoolValue(string key, bool defaultValue = false)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).BooleanValue;
        }
        else
        {
            return defaultValue;
        }
    }

    public long GetLongValue(string key, long defaultValue = 0)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).LongValue;
        }
        else
        {
            return defaultValue;
        }
    }

    public double GetDoubleValue(string key, double defaultValue = 0)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).DoubleValue;
        }
        else
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Returns null for an absent key.
    /// </summary>
    public IEnumerable GetByteArrayValue(string key)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).ByteArrayValue;
        }
        else
        {
            return null;
        }
    }
    #endregion

    public void FetchAllKeys()
    {
        remoteConfigKeys = FirebaseRemoteConfig.Keys.ToList<string>();
        // The flag is set before the fields are filled, and InitializeAdFrequency runs right after
        // within the same call.
        isServiceReady = true;
        InitializeAdFrequency();
    }
    #endregion

    private void InitializeAdFrequency()
    {

        // Reads through the static FirebaseController.remoteConfig, which Awake points at this
        // same component; long values are cast to int.
        life_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("life_ads_per_session", 5);
        boost_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("boost_ads_per_session", 2);
        rescue_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("rescue_ads_per_session", 1);
        onfire_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("onfire_ads_per_session", 2);
        levelretry_ads_count = (int)FirebaseController.remoteConfig.GetLongValue("levelretry_ads_count", 4);
        video_ads_cap_level = (int)FirebaseController.remoteConfig.GetLongValue("video_ads_cap_level", 12);
        inter_ads_cap_level = (int)FirebaseController.remoteConfig.GetLongValue("inter_ads_cap_level", 20);
        fix_inter_ads_levels = FirebaseController.remoteConfig.GetStringValue("fix_inter_ads_levels", "2,5,8");
        inter_ads_interval = (int)FirebaseController.remoteConfig.GetLongValue("inter_ads_interval", 3);
        levelcomplete_rateus_freq = FirebaseController.remoteConfig.GetStringValue("levelcomplete_rateus_freq", "20,36,58,77,84,99,105,116,131,153,172,193,223,248,260,275,295,313,336,351,372,391,408,427,449,468,494");
        // Blank items (an empty list, a trailing comma or space) are skipped. A non-numeric item
        // throws FormatException and stops the rest of this method.
        inter_ads_fix_levels = fix_inter_ads_levels.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        levelcomplete_rateus_freq_lst = levelcomplete_rateus_freq.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        gameupdate_coin = FirebaseController.remoteConfig.GetStringValue("gameupdate_coin", "0-0");
        show_ad_on_first_session= FirebaseController.remoteConfig.GetStringValue("show_ad_on_first_session","true");

        var limitoffertime = 14;
        // The cap is stored in PlayerPrefs rather than in a field, with a default of 14.
        limitoffertime = (int)FirebaseController.remoteConfig.GetLongValue("limited_offer_cap_limit", 14);

        PlayerPrefs.SetInt("LimitedOfferCapLimit", limitoffertime);

        CheckForForceUpdate();
    }

    /// <summary>
    /// Expects gameupdate_coin in the form "version-coins". The coin part goes to
    /// DoAllowForceFullyUpdateCoins. The version is compared part by part with
    /// Constants.AppVersion, and a higher remote version sets DoAllowForceFullyUpdate. Example:
    /// "1.4.2-500" against 1.3.9 has equal majors and minor 4 above 3, so the flag is set.
    /// </summary>
    private void CheckForForceUpdate()
    {
        var gamecoinvalue = gameupdate_coin;
        var splitvalue = gamecoinvalue.Split('-');

        // A coin part that does not parse becomes 0.
        int.TryParse(splitvalue[1], out GameDataManager.instance.DoAllowForceFullyUpdateCoins);

        var cMajor = 0;
        var cMinor = 0;
        var cBuilt = 0;

        var cSplit = splitvalue[0].Split('.');

        int.TryParse(cSplit[0], out cMajor);
        // Minor and build are read only when the major is above 0, so the default "0-0" compares
        // as 0.0.0. A positive major needs three dot-separated parts.
        if (cMajor > 0)
        {
            int.TryParse(cSplit[0], out cMajor);
            int.TryParse(cSplit[1], out cMinor);
            int.TryParse(cSplit[2], out cBuilt);
        }



        var nMajor = 0;
        var nMinor = 0;
        var nBuilt = 0;

        // The app version must have at least three dot-separated parts.
        var nSplit = Constants.AppVersion.Split('.');

        int.TryParse(nSplit[0], out nMajor);
        int.TryParse(nSplit[1], out nMinor);
        int.TryParse(nSplit[2], out nBuilt);

        // Major decides first, then minor, then build. An equal or lower remote version leaves the
        // flag as it was.
        if (cMajor > nMajor)
        {
            GameDataManager.instance.DoAllowForceFullyUpdate = true;
        }
        else if (cMajor == nMajor && cMinor > nMinor)
        {
            GameDataManager.instance.DoAllowForceFullyUpdate = true;
        }
        else if (cMajor == nMajor && cMinor == nMinor && cBuilt > nBuilt)
        {
            GameDataManager.instance.DoAllowForceFullyUpdate = true;
        }

        // When no update is required and a DoAllowForceFullyUpdate key is stored, the coin amount
        // is passed to UpdateCollectedRewards. Deleting the key first means later checks do not
        // pay it again.
        if (!GameDataManager.instance.DoAllowForceFullyUpdate)
        {
            if (PlayerPrefs.HasKey("DoAllowForceFullyUpdate"))
            {
                PlayerPrefs.DeleteKey("DoAllowForceFullyUpdate");
                GameDataManager.instance.UpdateCollectedRewards(GameRewardType.Coin, GameDataManager.instance.DoAllowForceFullyUpdateCoins, false);
            }
        }
    }
}
