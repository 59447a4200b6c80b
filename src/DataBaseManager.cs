/*
 * Syncs the player's level progress with DynamoDB tables and starts the server-side features that
 * depend on it. Awake fixes the player's id once in PlayerPrefs. Start waits for the user-type
 * check, then GetUserServerLevels reads the player's level rows page by page. After the last page,
 * CompareServerLevels merges them with the local XML levels, writes the winning scores locally,
 * uploads in batches the levels the server lacks or is behind on, and starts tournaments, banners
 * and analytics ids, while UpdateUserData writes the profile row. Friend lookups read the profile
 * table through its FB_Id index and the level table per friend, counting finished answers in
 * shared counters until every friend has replied. The remaining members add to gift-event counters
 * and show or hide one shared loading overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Reflection;

/// <summary>
/// The player's data on the game's DynamoDB server: at launch the player's levels are fetched and
/// merged with the local ones, then the server's events are looked up (level tournament, level gift
/// event, blast tournament) and the cross-promotion banners; also the counters the events keep
/// there, the friends' levels and scores, and the common loading overlay.
/// </summary>
public partial class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and used by other classes to reach the manager; if a second instance wakes, it
    /// replaces the first.
    /// </summary>
    public static DataBaseManager instance;
    /// <summary>The player's id on the server ("region:guid"), made once on this device.</summary>
    public static string UniqueId = string.Empty;
    /// <summary>Seconds a request may take before it is given up.</summary>
    public static float DefaultRequestTime = 10f;
    /// <summary>A newer version of the game is out.</summary>
    public static event Action OnUpdateAvailable;

    public enum RequestStatus { Success, Exception }
    public enum AdResponse { Completed, Failed }

    /// <summary>
    /// Every request in this class goes through this one client, and its config also supplies the
    /// region name that prefixes a newly made UniqueId.
    /// </summary>
    IAmazonDynamoDB Client = new LocalDynamoDBClient();
    /// <summary>One row a level: key Unique_Id (hash) and LevelNo (range).</summary>
    string UserLevelTableName = "bp_userlevels";

    /// <summary>
    /// Filled across all pages by GetUserServerLevels and read by CompareServerLevels; Start clears
    /// it before a sync so rows from an earlier read are not merged twice.
    /// </summary>
    public List<LevelData> lstUserServerLevelsData = new List<LevelData>();
    /// <summary>
    /// Highest LevelNo in the local level details before the merge. It is compared with the merged
    /// maximum to decide whether the map is rebuilt and whether FirstLevelOnLaunch is set; with no
    /// local levels it keeps its previous value, 0 on the first run.
    /// </summary>
    int lastUnlockedBeforeSync;
    /// <summary>Another player's data came onto this device (the map is rebuilt after the sync).</summary>
    public bool isUserChanged;
    /// <summary>
    /// Friends whose profile query has finished its last page. GetFriendsLastUnlockedLevels resets
    /// it, and the fetched event fires when it equals the number of friends asked.
    /// </summary>
    int totalFetchedFriendsCounter;
    /// <summary>
    /// Friends whose level-score query has finished its last page; reset in
    /// GetUserFriendsLevelsScore and compared with the number of friends asked.
    /// </summary>
    int fetchedFriendsScoreCounter;
    List<LevelTournamentDetails> lstLevelTournamentEvents = new List<LevelTournamentDetails>();
    string levelTournamentExcludeVersion = string.Empty;
    List<EpisodeLevelEventDetails> lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();
    string giftExcludeVersion = string.Empty;
    /// <summary>The cross-promotion games whose images are shown.</summary>
    public int numberOfImagesToDownload;
    /// <summary>
    /// The overlay spawned by EnableCommonLoading, kept so that a second call reuses it and
    /// DisableCommonLoading can destroy it.
    /// </summary>
    GameObject commonLoading;

    void Awake()
    {
        instance = this;
        // The id is created only when PlayerPrefs has none, so the same device keeps reading and
        // writing the same server rows across sessions; clearing PlayerPrefs produces a new id.
        if (!PlayerPrefs.HasKey("UniqueId"))
        {
            // Region system name, a colon, then a new Guid, e.g. "us-east-1:" followed by a
            // 36-character guid; GetShortUniqueId depends on this colon and on the guid's dashes.
            PlayerPrefs.SetString("UniqueId", Client.Config.RegionEndpoint.SystemName + ":" + Guid.NewGuid());
        }
        UniqueId = PlayerPrefs.GetString("UniqueId");
    }

    /// <summary>The sync starts once the player's user type is known.</summary>
    void Start()
    {
        // The callback runs once the user-type check finishes, whatever type it reports; the level
        // read itself only needs AWSSync and a connection.
        StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
        {
            if (Constants.AWSSync && GameController.instance.isInternetAvailable())
            {
                // Cleared so the paged read starts from nothing and the merge sees only this
                // sync's rows.
                lstUserServerLevelsData.Clear();
                // A null start key asks DynamoDB for the first page.
                GetUserServerLevels(null);
            }
        }));
    }

    /// <summary>Reads the player's levels from the server, page by page, then merges them.</summary>
    void GetUserServerLevels(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        // Queries every row whose hash key is this player's id. A null ExclusiveStartKey reads
        // from the start, and a key carried over from the previous page continues after it.
        var request = new QueryRequest
        {
            TableName = UserLevelTableName,
            KeyConditionExpression = "Unique_Id = :v_id",
            ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":v_id", new AttributeValue { S = UniqueId } } },
            ExclusiveStartKey = lastKeyEvaluated
        };
        Client.QueryAsync(request, (result) =>
        {
            // A failed page ends the sync. Rows already gathered stay in the list, but neither the
            // merge nor the profile write runs.
            if (result.Exception != null)
            {
                DebugLogs("GetUserServerLevels", result.Exception.Message);
                return;
            }
            foreach (var item in result.Response.Items)
            {
                lstUserServerLevelsData.Add(FillLevelData(item));
            }
            // DynamoDB returns a non-empty LastEvaluatedKey while rows remain. Each page recurses
            // with it, so pages are read one after another, never in parallel.
            if (result.Response.LastEvaluatedKey != null && result.Response.LastEvaluatedKey.Count > 0)
            {
                GetUserServerLevels(result.Response.LastEvaluatedKey);
            }
            else
            {
                // The merge runs before the profile write because CompareServerLevels sets
                // GameController.LastUnlockedLevel, which UpdateUserData then writes as the
                // player's level.
                CompareServerLevels();
                UpdateUserData();
            }
        });
    }

    /// <summary>A level row of the server: each attribute into the LevelData field of that name.</summary>
    LevelData FillLevelData(Dictionary<string, AttributeValue> attributeList)
    {
        // The owner ids are set first and then overwritten by the row's own Unique_Id and FB_Id
        // attributes when present, which is why friends' rows read through here keep the friend's
        // ids.
        LevelData levelData = new LevelData { Unique_Id = UniqueId, FB_Id = FacebookHelper.instance.MeId };
        foreach (var attribute in attributeList)
        {
            // Attributes are matched to public fields by exact name through reflection. Attributes
            // with no such field are ignored, so renaming a LevelData field quietly stops it being
            // filled.
            FieldInfo field = typeof(LevelData).GetField(attribute.Key);
            if (field != null)
            {
                // An int field gets the N string parsed with fallback 0, so a missing or malformed
                // number becomes 0. Every other field gets S, so a string field whose attribute
                // was stored as a number ends up null.
                field.SetValue(levelData, field.FieldType == typeof(int) ? (object)attribute.Value.N.TryParseInt(0) : attribute.Value.S);
            }
        }
        return levelData;
    }

    #region OTHERS
    /// <summary>
    /// Merges the server rows with the local XML progress. For each level the higher score wins and
    /// is written locally, and levels the server is missing or behind on stay queued in
    /// lstLocalLevels for upload. Zero-score levels below the last unlocked one get a default
    /// score. Afterwards it caps the last unlocked level, rebuilds the map when progress moved, and
    /// starts the rest of the launch work.
    /// </summary>
    void CompareServerLevels()
    {
        // Becomes true only for a server row given a default score, and keeps that level in the
        // upload queue further down.
        bool isAllLevelsSaved = false;

        // Local progress rebuilt from the level XML for levels 1 to LastUnlockedLevel, stamped
        // with the current server time.
        List<LevelData> lstCurrentLocalData = new List<LevelData>();

        // Sorted by LevelNo. Placeholder rows added below go on the end, so the list is no longer
        // fully sorted after that.
        List<LevelData> lstFetchedServerData = lstUserServerLevelsData.OrderBy(f => f.LevelNo).ToList();

        // Level numbers whose merged score and stars must be written back into the local XML by
        // Update_Level_Data.
        List<int> lstUpdatedLocalLevelNo = new List<int>();

        // Guarded because Max throws on an empty list.
        if (GameDataManager.LevelDetails.Count > 0)
        {
            lastUnlockedBeforeSync = GameDataManager.LevelDetails.Max(o => o.LevelNo);
        }

        // Local data
        for (int i = 1; i <= GameController.LastUnlockedLevel; i++)
        {
            // Levels without an XML node are skipped, so lstCurrentLocalData can have gaps in its
            // level numbers.
            XElement levelnode = GameDataManager.instance.getlevelNode(i);

            if (levelnode != null)
            {
                LevelData levelData = new LevelData()
                {
                    Unique_Id = UniqueId,
                    FB_Id = FacebookHelper.instance.MeId,
                    LevelNo = i,
                    LevelRetry = levelnode.Attribute("retry").Value.TryParseInt(0),
                    LevelScore = levelnode.Attribute("score").Value.TryParseInt(0),
                    LevelStar = levelnode.Attribute("ratings").Value.TryParseInt(0),
                    LevelType = levelnode.Attribute("LevelType").Value,
                    RemainingMoves = levelnode.Attribute("RemainingMoves").Value.TryParseInt(0),
                    RemainingObjectives = levelnode.Attribute("RemainingObjectives").Value,
                    TotalBoostPowerUsed = levelnode.Attribute("TotalBoostPowerUsed").Value.TryParseInt(0),
                    TotalInGamePowerUsed = levelnode.Attribute("TotalInGamePowerUsed").Value.TryParseInt(0),
                    TotalMultiRescueCount = levelnode.Attribute("TotalMultiRescueCount").Value.TryParseInt(0),
                    TotalRescueCount = levelnode.Attribute("TotalRescueCount").Value.TryParseInt(0),
                    TotalSpentCoins = levelnode.Attribute("TotalSpentCoins").Value.TryParseInt(0),
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                };

                lstCurrentLocalData.Add(levelData);
            }
        }

        //duplicate level insertion by defaut
        List<int> lstLocalLevels = new List<int>();

        // The queue starts with every local level number. A level is removed once the server is
        // known to hold an equal or better score, and what remains is uploaded.
        for (int i = 0; i < lstCurrentLocalData.Count; i++)
        {
            lstLocalLevels.Add(lstCurrentLocalData[i].LevelNo);
        }

        // When the server has fewer rows than unlocked levels, each missing level number gets a
        // placeholder row with score 0, so the loop below also visits levels the server never
        // stored. Example: LastUnlockedLevel 5 with server rows 1 and 2 adds placeholders 3, 4 and
        // 5.
        if (lstFetchedServerData.Count < GameController.LastUnlockedLevel)
        {
            for (int i = 1; i <= GameController.LastUnlockedLevel; i++)
            {
                int index = lstFetchedServerData.FindIndex(f => f.LevelNo == i);
                if (index < 0)
                {
                    LevelData levelData = new LevelData()
                    {
                        Unique_Id = UniqueId,
                        FB_Id = FacebookHelper.instance.MeId,
                        LevelNo = i,
                        LevelScore = 0,
                    };

                    lstFetchedServerData.Add(levelData);
                }
            }
        }

        // Each server row falls into one of three cases: a local level with the same number, a
        // level at or below LastUnlockedLevel with no local node, or a level above
        // LastUnlockedLevel.
        for (int i = 0; i < lstFetchedServerData.Count; i++)
        {
            int clientIndex = lstCurrentLocalData.FindIndex(f => f.LevelNo == lstFetchedServerData[i].LevelNo);
            if (clientIndex > -1)
            {
                // A higher server score replaces the local row, is written locally and is removed
                // from the upload queue. When the local score is higher, no branch matches, so the
                // level stays queued and the local row is uploaded.
                if (lstFetchedServerData[i].LevelScore > lstCurrentLocalData[clientIndex].LevelScore)
                {
                    lstUpdatedLocalLevelNo.Add(lstFetchedServerData[i].LevelNo);
                    lstCurrentLocalData[clientIndex] = lstFetchedServerData[i];
                    int serverLevelIndex = lstLocalLevels.FindIndex(f => f == lstCurrentLocalData[clientIndex].LevelNo);
                    if (serverLevelIndex > -1)
                    {
                        lstLocalLevels.RemoveAt(serverLevelIndex);
                    }
                }
                else if (lstFetchedServerData[i].LevelScore == lstCurrentLocalData[clientIndex].LevelScore)
                {
                    // Equal positive scores are already in step, so the level is removed from the
                    // upload queue.
                    if (lstFetchedServerData[i].LevelScore > 0)
                    {
                        int serverLevelIndex = lstLocalLevels.FindIndex(f => f == lstCurrentLocalData[clientIndex].LevelNo);
                        if (serverLevelIndex > -1)
                        {
                            lstLocalLevels.RemoveAt(serverLevelIndex);
                        }
                    }
                    else if (lstFetchedServerData[i].LevelNo != GameController.LastUnlockedLevel)
                    {
                        // Both scores are 0 on a level other than the last unlocked one, which may
                        // still be unplayed. A default score and stars are put into both copies
                        // and written locally, and the level stays queued so the default also
                        // reaches the server.
                        if (lstCurrentLocalData[clientIndex].LevelScore == 0)
                        {
                            // Only levels up to 1485 get a default; the same limit caps the merged
                            // maximum further down.
                            if (lstCurrentLocalData[clientIndex].LevelNo <= 1485 && lstCurrentLocalData[clientIndex].LevelNo < GameController.LastUnlockedLevel)
                            {
                                // Reset_Server_Score gives the level's default score, and
                                // CalculateRatings turns that score into its star count.
                                int DefaultScore = GameDataManager.instance.Reset_Server_Score(lstCurrentLocalData[clientIndex].LevelNo);
                                int DefaultStar = GameDataManager.instance.CalculateRatings(lstCurrentLocalData[clientIndex].LevelNo, DefaultScore);
                                lstCurrentLocalData[clientIndex].LevelScore = DefaultScore;
                                lstCurrentLocalData[clientIndex].LevelStar = DefaultStar;
                                lstFetchedServerData[i].LevelScore = DefaultScore;
                                lstFetchedServerData[i].LevelStar = DefaultStar;
                                lstUpdatedLocalLevelNo.Add(lstCurrentLocalData[clientIndex].LevelNo);
                            }
                        }
                    }
                }
            }
            else if (lstFetchedServerData[i].LevelNo <= GameController.LastUnlockedLevel)
            {
                // Reset for each row because it decides, a few lines below, whether this level
                // stays in the upload queue.
                isAllLevelsSaved = false;
                // A zero score below the last unlocked level gets a default, is added locally and
                // is queued for upload. Above 1485 such a row is not added locally at all, so
                // Update_Level_Data later skips it.
                if (lstFetchedServerData[i].LevelScore == 0 && lstFetchedServerData[i].LevelNo != GameController.LastUnlockedLevel)
                {
                    if (lstFetchedServerData[i].LevelNo <= 1485)
                    {
                        isAllLevelsSaved = true;
                        int DefaultScore = GameDataManager.instance.Reset_Server_Score(lstFetchedServerData[i].LevelNo);
                        int DefaultStar = GameDataManager.instance.CalculateRatings(lstFetchedServerData[i].LevelNo, DefaultScore);
                        LevelData levelData = lstFetchedServerData[i];
                        levelData.LevelScore = DefaultScore;
                        levelData.LevelStar = DefaultStar;
                        lstCurrentLocalData.Add(levelData);
                        lstLocalLevels.Add(lstFetchedServerData[i].LevelNo);
                    }
                }
                else if (lstFetchedServerData[i].LevelNo != GameController.LastUnlockedLevel)
                {
                    // A scored server row for a level without a local node is taken as it is and
                    // written locally.
                    lstCurrentLocalData.Add(lstFetchedServerData[i]);
                }
                else
                {
                    // The last unlocked level coming from the server is taken locally and also
                    // kept queued for upload.
                    lstCurrentLocalData.Add(lstFetchedServerData[i]);
                    int serverLevelIndex = lstLocalLevels.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (serverLevelIndex < 0)
                    {
                        lstLocalLevels.Add(lstFetchedServerData[i].LevelNo);
                    }
                }

                // Every row in this branch is marked for a local write; numbers that never reached
                // lstCurrentLocalData are skipped by Update_Level_Data.
                lstUpdatedLocalLevelNo.Add(lstFetchedServerData[i].LevelNo);
                // The level is dequeued unless it received a default score or is the last unlocked
                // level.
                if (!isAllLevelsSaved)
                {
                    if (lstFetchedServerData[i].LevelNo != GameController.LastUnlockedLevel)
                    {
                        int serverLevelIndex = lstLocalLevels.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                        if (serverLevelIndex > -1)
                        {
                            lstLocalLevels.RemoveAt(serverLevelIndex);
                        }
                    }
                }
            }
            else
            {
                // Server levels beyond LastUnlockedLevel are added locally and written through
                // Update_Level_Data, but they are not queued for upload.
                lstUpdatedLocalLevelNo.Add(lstFetchedServerData[i].LevelNo);
                lstCurrentLocalData.Add(lstFetchedServerData[i]);
            }
        }

        // Sorted so the local writes go in ascending level order.
        lstUpdatedLocalLevelNo = lstUpdatedLocalLevelNo.OrderBy(f => f).ToList();
        lstCurrentLocalData = lstCurrentLocalData.OrderBy(f => f.LevelNo).ToList();

        // The local writes happen before the upload starts, and the upload reads from the same
        // merged list.
        Update_Level_Data(lstUpdatedLocalLevelNo, lstCurrentLocalData);

        // The upload call returns at once; its batches continue in the client's callbacks.
        if (lstLocalLevels.Count > 0)
        {
            UploadUserLevelData(lstLocalLevels, lstCurrentLocalData);
        }

        // Looks up the entry numbered by the count of level details. When the player has unlocked
        // exactly that many levels and has already scored on that level, it is queued and merged,
        // and a node for LastUnlockedLevel + 1 is created.
        LevelData lastLevelData = GameDataManager.instance.GetLevelData(GameDataManager.LevelDetails.Count, string.Empty);
        if (lastLevelData != null)
        {
            if (GameController.LastUnlockedLevel == GameDataManager.LevelDetails.Count && lastLevelData.LevelScore > 0)
            {
                int index = lstLocalLevels.FindIndex(f => f == lastLevelData.LevelNo);
                if (index < 0)
                {
                    lstLocalLevels.Add(lastLevelData.LevelNo);
                }

                index = lstCurrentLocalData.FindIndex(f => f.LevelNo == lastLevelData.LevelNo);
                if (index < 0)
                {
                    lstCurrentLocalData.Add(lastLevelData);
                }

                GameDataManager.instance.CreateNode(GameController.LastUnlockedLevel + 1, 1);
            }
        }

        // Max throws on an empty LevelDetails. The result is capped at 1485, so for example 1490
        // becomes 1485 and 37 stays 37.
        int maxLevel = GameDataManager.LevelDetails.Max(o => o.LevelNo);
        maxLevel = maxLevel >= 1485 ? 1485 : maxLevel;

        // This merged value is the level UpdateUserData writes to the profile row once this method
        // returns.
        GameController.LastUnlockedLevel = maxLevel;

        GameDataManager.instance.Update_Power_Status();

        GameDataManager.instance.CommitLevelManagerXML();

        // A merged level of 4 or more sets these three first-time flags, also when the progress
        // came from the server rather than from play on this device.
        if (maxLevel >= 4)
        {
            PlayerPrefs.SetInt("FreeCoinsGiven", 2);
            PlayerPrefs.SetInt("FreeBoost_Intro", 1);
            PlayerPrefs.SetInt("IsNewUser", 1);
        }

        // The map is refreshed only when another player's data arrived or the merge raised the
        // last unlocked level; isUserChanged is cleared either way.
        if (isUserChanged || maxLevel > lastUnlockedBeforeSync)
        {
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeInHierarchy)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                // The coroutine is started by its name, so renaming StateManager breaks this call
                // without a compile error.
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
              
                if (EpisodeScrollManager.Instance != null)
                {
                    EpisodeScrollManager.Instance.SyncMapProgress(true);
                    EpisodeScrollManager.Instance.SetcurrentUnlockParticle_sync();
                }

                // Invoke also calls by name with a one-second delay, so a rename of the target
                // method likewise goes unnoticed by the compiler.
                Invoke("DestroyPreviousGiftsifAny", 1f);
            }
        }
        isUserChanged = false;

        // These run after every completed merge, whether or not the map was refreshed; the
        // tournament and banner calls start server requests of their own.
        EnableWifiSuccess();
        FillUserLocalLevels();
        CheckForTournaments();
        CheckForSpotAdBanners();
        CheckIfDirectoryExists();

        // Set to 2 only when the merge moved the player past the level they had before the sync.
        if (lastUnlockedBeforeSync < maxLevel) { PlayerPrefs.SetInt("FirstLevelOnLaunch", 2); }

        // Analytics, Firebase and the ad counts use the same UniqueId that keys the server rows.
        GameAnalyticsController.Instance.SetUserID(UniqueId);
        FirebaseHandler.Instance.Firebase_setUserId(UniqueId);
        AdMobController.Instance.UpdateVideoAdCounts();
    }
    /// <summary>
    /// Runs a second after a map refresh and passes the merged LastUnlockedLevel to the map's free
    /// gift box check.
    /// </summary>
    void DestroyPreviousGiftsifAny()
    {
        if (EpisodeScrollManager.Instance != null)
        {
            EpisodeScrollManager.Instance.CheckForFreeGiftBox(GameController.LastUnlockedLevel);
        }
    }
    /// <summary>
    /// Copies the player's own progress into the friend lists. The player's entry in
    /// lstServerFriendData gets the merged LastUnlockedLevel, and each local level adds or updates
    /// the player's row in lstPlayingFriendLevelData.
    /// </summary>
    public void FillUserLocalLevels()
    {
        // This aliases GameDataManager.LevelDetails.
        List<LevelData> lstUserLocalLevelsData = GameDataManager.LevelDetails;

        //FillUserData
        int userIndex = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FacebookHelper.instance.MeId);
        // When the player has no entry in the friend list, no rows are added for them, but rows
        // already carrying their id are still updated below.
        if (userIndex > -1)
        {
            FacebookHelper.instance.lstServerFriendData[userIndex].LastUnlockLevel = GameController.LastUnlockedLevel;
        }

        for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
        {
            int userLevelIndex = FacebookHelper.instance.lstPlayingFriendLevelData.FindIndex(f => f.id == FacebookHelper.instance.MeId && f.level == lstUserLocalLevelsData[i].LevelNo);
            if (userLevelIndex == -1)
            {
                if (userIndex > -1)
                {
                    FacebookHelper.instance.lstPlayingFriendLevelData.Add(new FacebookHelper.PlayingFriendsLevelData(FacebookHelper.instance.MeId, userIndex, lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore));
                }
            }
            else
            {
                // id and level are written back with the values just matched, so only the score
                // actually changes.
                FacebookHelper.instance.lstPlayingFriendLevelData[userLevelIndex].id = FacebookHelper.instance.MeId;
                FacebookHelper.instance.lstPlayingFriendLevelData[userLevelIndex].level = lstUserLocalLevelsData[i].LevelNo;
                FacebookHelper.instance.lstPlayingFriendLevelData[userLevelIndex].score = lstUserLocalLevelsData[i].LevelScore;
            }
        }
    }
    /// <summary>
    /// Writes the score and stars of each listed level number into the local level data. Numbers
    /// with no row in lstCurrentLocalData are skipped, and for a duplicated number the first row
    /// wins.
    /// </summary>
    public void Update_Level_Data(List<int> lstUpdatedLocalLevelNo, List<LevelData> lstCurrentLocalData)
    {
        for (int i = 0; i < lstUpdatedLocalLevelNo.Count; i++)
        {
            int index = lstCurrentLocalData.FindIndex(f => f.LevelNo == lstUpdatedLocalLevelNo[i]);
            if (index > -1)
            {
                LevelData levelData = lstCurrentLocalData.Find(f => f.LevelNo == lstUpdatedLocalLevelNo[i]);
                GameDataManager.instance.Update_Level_Data(levelData.LevelNo, levelData.LevelScore, levelData.LevelStar);
            }
        }
    }
    void UploadUserLevelData(List<int> lstserverLevelNo, List<LevelData> lstLocalData)
    {
        // Duplicates are dropped while keeping the order of first appearance, e.g. 3, 5, 3 becomes
        // 3, 5; the upload then starts at index 0.
        lstserverLevelNo = lstserverLevelNo.GroupBy(f => f).Select(x => x.FirstOrDefault()).ToList();
        UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, 0);
    }
    /// <summary>
    /// Uploads in slices of at most 25 levels, the BatchWriteItem limit, and each slice is sent
    /// only after the previous one succeeded.
    /// </summary>
    void UploadUserLevelDataHelper(List<int> lstserverLevelNo, List<LevelData> lstLocalData, int loopStart)
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
        {
            List<WriteRequest> myPlayerLevelRequest = new List<WriteRequest>();
            // Example: 60 queued levels go out as indexes 0 to 24, 25 to 49, then 50 to 59.
            int loopEnd = loopStart + 25;
            if (loopEnd > lstserverLevelNo.Count)
            {
                loopEnd = lstserverLevelNo.Count;
            }
            for (int i = loopStart; i < loopEnd; i++)
            {
                // Level numbers with no merged row, and level 0, are left out, so a slice can hold
                // fewer than 25 puts.
                int levelIndex = lstLocalData.FindIndex(f => f.LevelNo == lstserverLevelNo[i] && f.LevelNo != 0);
                if (levelIndex > -1)
                {
                    LevelData data = lstLocalData.FindAll(f => f.LevelNo == lstserverLevelNo[i]).FirstOrDefault();
                    // Every attribute is written, so each put replaces the whole server row for
                    // that Unique_Id and LevelNo. Empty text values are replaced by "0" or "NA",
                    // and the dates are stamped at upload time from the server clock.
                    var levelItem = new Dictionary<string, AttributeValue>
                    {
                        { "Unique_Id", new AttributeValue { S = data.Unique_Id.ToString() } },
                        { "FB_Id",new AttributeValue { S = data.FB_Id.ToString() } },
                        { "LevelNo",new AttributeValue { N = data.LevelNo.ToString() } },
                        { "CompTime", new AttributeValue { S = string.IsNullOrEmpty(data.CompTime.ToString()) ? "0" : data.CompTime.ToString()} },
                        { "LevelRetry", new AttributeValue { N =data.LevelRetry.ToString()} },
                        { "LevelScore", new AttributeValue { N =data.LevelScore.ToString() } },
                        { "LevelStar",new AttributeValue { N =data.LevelStar.ToString() } },
                        { "LevelType", new AttributeValue { S = string.IsNullOrEmpty(data.LevelType.ToString()) ? "0" : data.LevelType.ToString() } },
                        { "RemainingMoves", new AttributeValue { N =data.RemainingMoves.ToString() } },
                        { "RemainingObjectives", new AttributeValue { S = string.IsNullOrEmpty(data.RemainingObjectives) ? "NA" : data.RemainingObjectives } },
                        { "StartTime", new AttributeValue { S = string.IsNullOrEmpty(data.StartTime.ToString()) ? "0" : data.StartTime.ToString()} },
                        { "TotalRescueCount", new AttributeValue { N =data.TotalRescueCount.ToString() } },
                        { "TotalMultiRescueCount", new AttributeValue { N =data.TotalMultiRescueCount.ToString() } },
                        { "TotalBoostPowerUsed", new AttributeValue { N =data.TotalBoostPowerUsed.ToString() } },
                        { "TotalInGamePowerUsed", new AttributeValue { N =data.TotalInGamePowerUsed.ToString() } },
                        { "TotalSpentCoins", new AttributeValue { N =data.TotalSpentCoins.ToString() } },
                        { "UpdatedDate",new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd") } },
                        { "UpdatedDateTime",new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")} },
                   };

                    PutRequest userLevelRequest = new PutRequest
                    {
                        Item = levelItem
                    };
                    WriteRequest levelRequest = new WriteRequest
                    {
                        PutRequest = userLevelRequest
                    };
                    myPlayerLevelRequest.Add(levelRequest);
                }
            }

            BatchWriteItemRequest writeUserLevelData = new BatchWriteItemRequest
            {
                RequestItems = new Dictionary<string, List<WriteRequest>>
                 {
                     {UserLevelTableName, myPlayerLevelRequest }
                 }
            };

            // Only RequestItems is passed on to the client. A failed slice ends the chain, so
            // later slices are not sent.
            Client.BatchWriteItemAsync(writeUserLevelData.RequestItems, (result) =>
            {
                if (result.Exception == null)
                {
                    // loopEnd is captured by the callback, so the next call resumes right after
                    // this slice.
                    if (loopEnd < lstserverLevelNo.Count)
                    {
                        UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopEnd);
                    }
                    else
                    {
                        DebugLogs("Uploaded Successfully", null);
                    }
                }
                else
                {
                    DebugLogs("UploadUserLevelDataHelper", result.Exception.Message);
                }
            });
        }
        else
        {
            // Until the user type reads Live, the check runs first and then the same slice is
            // retried. If it settles as another type, nothing is uploaded.
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
            {
                if (type == IpAddressManager.GameUser.Live)
                {
                    UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopStart);
                }
            }));
        }
    }
    #endregion

    #region FRIENDS Data
    public static event Action OnFriendsLastUnlockedLevelFetched;

    /// <summary>
    /// Starts one profile query per friend other than the player, all at once. Each friend that
    /// finishes raises totalFetchedFriendsCounter, and OnFriendsLastUnlockedLevelFetched fires when
    /// it equals the number of friends.
    /// </summary>
    public void GetFriendsLastUnlockedLevels()
    {
        if (Constants.AWSSync && GameController.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
            {
                // The list can include the player's own entry, which is filtered out below; with
                // no other friends, no query is made and the event is not raised.
                if (FacebookHelper.instance.isUserLoggedIn() && FacebookHelper.instance.lstServerFriendData.Count > 1)
                {
                    totalFetchedFriendsCounter = 0;
                    List<FacebookHelper.ServerFriendsData> lstConnectedFriendData = FacebookHelper.instance.lstServerFriendData.FindAll(f => f.id != FacebookHelper.instance.MeId);
                    int totalFriends = lstConnectedFriendData.Count;

                    if (totalFriends > 0)
                    {
                        for (int i = 0; i < lstConnectedFriendData.Count; i++)
                        {
                            // Each friend gets a fresh QueryRequest because the helper changes and
                            // reuses the one it receives across pages.
                            GetFriendsLastUnlockedLevelsHelper(new QueryRequest(), null, lstConnectedFriendData[i].id, totalFriends);
                        }
                    }
                }
            }
            else
            {
                // When the type is not yet Live, the check runs and, if it reports Live, the whole
                // method starts over.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
                {
                    if (type == IpAddressManager.GameUser.Live)
                    {
                        GetFriendsLastUnlockedLevels();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Pages through the profile rows that carry this Facebook id on the FB_Id-index, in descending
    /// sort-key order. It then takes the row with the highest LastUnlockedLevel, more coins
    /// breaking a tie, as the friend's level and unique id.
    /// </summary>
    public void GetFriendsLastUnlockedLevelsHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id, int totalFriends, List<FriendsAllData> lstFriendProfileData = null)
    {
        // A later page adds to the profiles of the pages before it.
        lstFriendProfileData = lstFriendProfileData ?? new List<FriendsAllData>();
        request.TableName = "bp_userprofile";
        request.IndexName = "FB_Id-index";
        string keyConditionExpress;
        var attrvalues = new Dictionary<string, AttributeValue> { };

        keyConditionExpress = "FB_Id = :v_id";
        attrvalues.Add(@":v_id", new AttributeValue { S = FB_Id });
        request.KeyConditionExpression = keyConditionExpress;
        request.ExpressionAttributeValues = attrvalues;
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastKeyEvaluated;
        // This only asks DynamoDB to report the capacity used; the reported value is not read
        // here.
        request.ReturnConsumedCapacity = "TOTAL";

        Client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    lstFriendProfileData.Add(FillFriendsLastUnlockedLevels(item));
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetFriendsLastUnlockedLevelsHelper(request, result.Response.LastEvaluatedKey, FB_Id, totalFriends, lstFriendProfileData);
                }
                else
                {
                    totalFetchedFriendsCounter++;
                    // Several profile rows can carry one Facebook id, since each device writes its
                    // own Unique_Id row with FB_Id. Example: rows at levels 40 and 55 give 55, and
                    // two rows at 55 go to the one with more coins.
                    lstFriendProfileData = lstFriendProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Coin).ToList();
                    if (lstFriendProfileData.Count > 0)
                    {
                        // Matched by the winning row's FB_Id. The uniqueId set here is the key
                        // GetUserFriendsLevelsScore later queries by.
                        int index = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == lstFriendProfileData[0].FB_Id);
                        if (index > -1)
                        {
                            FacebookHelper.instance.lstServerFriendData[index].LastUnlockLevel = lstFriendProfileData[0].LastUnlockedLevel;
                            FacebookHelper.instance.lstServerFriendData[index].id = lstFriendProfileData[0].FB_Id;
                            FacebookHelper.instance.lstServerFriendData[index].uniqueId = lstFriendProfileData[0].Unique_Id;
                        }
                    }

                    // Only friends whose last page arrived are counted, so a failed query keeps
                    // the counter below the total and the event does not fire for that round.
                    if (totalFetchedFriendsCounter == totalFriends)
                    {
                        if (OnFriendsLastUnlockedLevelFetched != null)
                        {
                            OnFriendsLastUnlockedLevelFetched();

                        }
                    }
                }
            }
            else
            {
                // The error is logged only when the user type is not Live.
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetFriendsLastUnlockedLevelsHelper Query", result.Exception.Message);
                }
            }
        });
    }

    /// <summary>
    /// Only these four attributes are read. N values are parsed with fallback 0, and anything else
    /// on the row is ignored.
    /// </summary>
    FriendsAllData FillFriendsLastUnlockedLevels(Dictionary<string, AttributeValue> attributeList)
    {
        FriendsAllData friendData = new FriendsAllData();

        foreach (var attribute in attributeList)
        {
            string attributeName = attribute.Key;
            AttributeValue value = attribute.Value;

            switch (attributeName)
            {
                case "FB_Id":
                    friendData.FB_Id = value.S;
                    break;
                case "Unique_Id":
                    friendData.Unique_Id = value.S;
                    break;
                case "LastUnlockedLevel":
                    friendData.LastUnlockedLevel = value.N.TryParseInt(0);
                    break;
                case "Coin":
                    friendData.Coin = value.N.TryParseInt(0);
                    break;
            }
        }

        return friendData;
    }
    /// <summary>
    /// Asks each friend who has reached levelNo for their score on it. CallOnLevelScoreFetched is
    /// raised at once when there is nobody to ask or the player is not logged in, and otherwise
    /// after the last friend's answer.
    /// </summary>
    public void GetUserFriendsLevelsScore(int levelNo)
    {
        if (Constants.AWSSync && GameController.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
            {
                if (FacebookHelper.instance.isUserLoggedIn() && FacebookHelper.instance.lstServerFriendData.Count > 1)
                {
                    fetchedFriendsScoreCounter = 0;
                    // LastUnlockLevel and uniqueId come from the profile fetch in
                    // GetFriendsLastUnlockedLevels, so friends not fetched there are left out when
                    // their uniqueId is empty.
                    List<FacebookHelper.ServerFriendsData> lstConnectedFriendData = FacebookHelper.instance.lstServerFriendData.FindAll(f => f.LastUnlockLevel >= levelNo && f.uniqueId != string.Empty && f.id != FacebookHelper.instance.MeId);
                    int totalFriends = lstConnectedFriendData.Count;

                    if (totalFriends > 0)
                    {
                        foreach (var item in lstConnectedFriendData)
                        {
                            // A fresh QueryRequest per friend, since the helper reuses the one it
                            // gets for later pages.
                            GetUserFriendsLevelsScoreHelper(new QueryRequest(), null, item.uniqueId, levelNo, totalFriends);
                        }
                    }
                    else
                    {
                        FacebookHelper.instance.CallOnLevelScoreFetched();
                    }
                }
                else
                {
                    FacebookHelper.instance.CallOnLevelScoreFetched();
                }
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
                {
                    if (type == IpAddressManager.GameUser.Live)
                    {
                        GetUserFriendsLevelsScore(levelNo);
                    }
                }));
            }
        }
    }
    #endregion

    #region HELPERS
    public void DebugLogs(string method, string message)
    {
        Debug.Log("DataBaseManager " + method + " : " + message);
    }

    /// <summary>The first part of the id's guid, e.g. "us-east-1:3f2a9c1e-..." gives "3f2a9c1e".</summary>
    public string GetShortUniqueId(string uniqueId)
    {
        // Without a ':' IndexOf gives -1 and the whole string is split, so an id with no region
        // prefix returns the part before its first dash.
        return uniqueId.Substring(uniqueId.IndexOf(':') + 1).Split('-')[0];
    }

    /// <summary>Rewards written "Type_count,Type_count", e.g. "Coin_50,InfiniteLife_2".</summary>
    public List<RewardDetails> GetRewardsList(string[] rewards)
    {
        List<RewardDetails> lstRewards = new List<RewardDetails>();
        // Empty entries are skipped, such as the one left by a trailing comma. Enum.Parse throws
        // on an unknown type name, an entry without '_' throws on the second part, and a count
        // that does not parse becomes 1, e.g. "Coin_x" gives one coin.
        foreach (string reward in rewards.Where(r => r != string.Empty))
        {
            lstRewards.Add(new RewardDetails((GameRewardType)Enum.Parse(typeof(GameRewardType), reward.Split('_')[0]), reward.Split('_')[1].TryParseInt(1)));
        }
        return lstRewards;
    }

    /// <summary>The sync is done.</summary>
    void EnableWifiSuccess()
    {
        DebugLogs("Sync", "levels synced for " + UniqueId);
    }

    /// <summary>The events run on the server: a saved level tournament is resumed before a new one is looked for.</summary>
    void CheckForTournaments()
    {
        Singleton<LevelTournamentManager>.Instance.InitLevelTournament();
        GetLevelTournamentDetails();
        GetEpisodeLevelEventDetails();
        Singleton<TournamentController>.Instance.InitTournament();
    }

    /// <summary>The maker's other games to promote (table other_game_banner).</summary>
    void CheckForSpotAdBanners()
    {
        // A scan with no start key reads only one page, so if DynamoDB splits the answer, just the
        // first page's banners are used.
        Client.ScanAsync(new ScanRequest { TableName = "other_game_banner" }, (result) =>
        {
            if (result.Exception != null)
            {
                DebugLogs("CheckForSpotAdBanners", result.Exception.Message);
                return;
            }
            List<OtherGamesBanner> banners = result.Response.Items.Select(item => new OtherGamesBanner
            {
                GameName = item.ContainsKey("GameName") ? item["GameName"].S : null,
                PackageName = item.ContainsKey("PackageName") ? item["PackageName"].S : null,
                OtherGamePriority = item.ContainsKey("OtherGamePriority") ? item["OtherGamePriority"].S ?? item["OtherGamePriority"].N : null
            }).ToList();
            numberOfImagesToDownload = banners.Count;
            GameDataManager.instance.SetSpotAds(banners);
        });
    }

    /// <summary>The folder of the images the Facebook shares post.</summary>
    void CheckIfDirectoryExists()
    {
        // CreateDirectory returns without error when the folder already exists, so this can run
        // after every sync.
        Directory.CreateDirectory(FacebookHelper.instance.FBPost_Image_Path);
    }

    /// <summary>Writes the player's profile row (bp_userprofile), which friends read: name, level, coins and Facebook id.</summary>
    public void UpdateUserData()
    {
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // UpdateItem creates the row when this Unique_Id has none yet, and otherwise changes
            // only the named attributes. #n stands for Name because Name is a DynamoDB reserved
            // word.
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_userprofile",
                Key = new Dictionary<string, AttributeValue> { { "Unique_Id", new AttributeValue { S = UniqueId } } },
                UpdateExpression = "SET #n = :name, LastUnlockedLevel = :level, Coin = :coin",
                ExpressionAttributeNames = new Dictionary<string, string> { { "#n", "Name" } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    { ":name", new AttributeValue { S = GameDataManager.instance.GetUserName() } },
                    { ":level", new AttributeValue { N = GameController.LastUnlockedLevel.ToString() } },
                    { ":coin", new AttributeValue { N = GameController.Coins.ToString() } }
                }
            };
            // An empty FB_Id cannot go into the FB_Id-index, so it is written only when logged in.
            if (FacebookHelper.instance.MeId != string.Empty)
            {
                updateItemRequest.UpdateExpression += ", FB_Id = :fb";
                updateItemRequest.ExpressionAttributeValues.Add(":fb", new AttributeValue { S = FacebookHelper.instance.MeId });
            }
            // A failure is only logged, and no retry follows.
            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    DebugLogs("UpdateUserData", result.Exception.Message);
                }
            });
        }
    }

    /// <summary>Counts a rewarded video watched or failed on the player's profile row.</summary>
    public void UpdateAdViewData(AdResponse response)
    {
        // The attribute name is built from the enum member, e.g. AdResponse.Completed gives
        // "VideoAd_Completed", so renaming a member changes the counter written.
        UpdateUserTournamentCount("VideoAd_" + response);
    }

    public void UpdateGiftEventUserCount(int eventId)
    {
        // The number is passed as text; AddToGiftEvent drops ids that do not parse to a value
        // above 0.
        AddToGiftEvent(eventId.ToString(), "TotalUsers", null);
    }

    public void UpdateGiftButtonClick(string eventId)
    {
        // Ids such as "0" or "abc" make no request, because AddToGiftEvent needs a value that
        // parses above 0.
        AddToGiftEvent(eventId, "GiftButtonClick", null);
    }

    /// <summary>With doCheckForEvent, the next gift event is looked for once the completion is counted.</summary>
    public void UpdateGiftEventCompleteUser(string eventId, bool doCheckForEvent)
    {
        // onDone runs only after the count was added, so a failed update does not start the search
        // for the next event.
        AddToGiftEvent(eventId, "Total_Completed", () =>
        {
            if (doCheckForEvent)
            {
                GetEpisodeLevelEventDetails();
            }
        });
    }

    /// <summary>Adds 1 to a counter of the gift event (bp_gift_tournament_details).</summary>
    void AddToGiftEvent(string eventId, string attribute, Action onDone)
    {
        // An id that does not parse to a number above 0 is dropped without a request.
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_gift_tournament_details",
                Key = new Dictionary<string, AttributeValue> { { "Id", new AttributeValue { N = eventId } } },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string> { { "#a", attribute } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue> { { ":val", new AttributeValue { N = "1" } } }
            };
            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    DebugLogs("AddToGiftEvent " + attribute, result.Exception.Message);
                }
                else if (onDone != null)
                {
                    onDone();
                }
            });
        }
    }

    /// <summary>
    /// One friend's score on the level (their row of the user-levels table), into
    /// FacebookHelper.lstPlayingFriendLevelData; once every friend's answer is in, the listeners hear.
    /// </summary>
    void GetUserFriendsLevelsScoreHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string uniqueId, int levelNo, int totalFriends)
    {
        request.TableName = UserLevelTableName;
        // Both key parts are fixed, so at most one row matches and the paging below normally ends
        // after the first page.
        request.KeyConditionExpression = "Unique_Id = :v_id AND LevelNo = :v_level";
        request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>
        {
            { ":v_id", new AttributeValue { S = uniqueId } },
            { ":v_level", new AttributeValue { N = levelNo.ToString() } }
        };
        request.ExclusiveStartKey = lastKeyEvaluated;
        Client.QueryAsync(request, (result) =>
        {
            if (result.Exception != null)
            {
                DebugLogs("GetUserFriendsLevelsScoreHelper", result.Exception.Message);
                return;
            }
            FacebookHelper helper = FacebookHelper.instance;
            foreach (var item in result.Response.Items)
            {
                LevelData levelData = FillLevelData(item);
                // The friend's Facebook id comes from the friend list by uniqueId, falling back to
                // the row's own FB_Id when the friend is not listed.
                int friendIndex = helper.lstServerFriendData.FindIndex(f => f.uniqueId == uniqueId);
                string friendId = friendIndex > -1 ? helper.lstServerFriendData[friendIndex].id : levelData.FB_Id;
                int index = helper.lstPlayingFriendLevelData.FindIndex(f => f.id == friendId && f.level == levelNo);
                if (index > -1)
                {
                    helper.lstPlayingFriendLevelData[index].score = levelData.LevelScore;
                }
                else
                {
                    helper.lstPlayingFriendLevelData.Add(new FacebookHelper.PlayingFriendsLevelData(friendId, friendIndex, levelNo, levelData.LevelScore));
                }
            }
            if (result.Response.LastEvaluatedKey != null && result.Response.LastEvaluatedKey.Count > 0)
            {
                GetUserFriendsLevelsScoreHelper(request, result.Response.LastEvaluatedKey, uniqueId, levelNo, totalFriends);
            }
            else if (++fetchedFriendsScoreCounter == totalFriends)
            {
                helper.CallOnLevelScoreFetched();
            }
        });
    }

    /// <summary>The common loading overlay, with touch off, while a store or server answer is awaited.</summary>
    public void EnableCommonLoading(bool underCanvas)
    {
        // Spawned once and reused, so repeated calls share one overlay, while touch is turned off
        // on every call.
        if (commonLoading == null)
        {
            commonLoading = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LoadingBar", underCanvas);
        }
        GameController.instance.DisableTouch();
    }

    public void DisableCommonLoading()
    {
        // One call removes the overlay for every earlier Enable call, and touch is turned back on
        // even when there was no overlay.
        if (commonLoading != null)
        {
            Destroy(commonLoading);
            commonLoading = null;
        }
        GameController.instance.EnableTouch();
    }
    #endregion
}
