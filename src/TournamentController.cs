/*
 * Keeps a player's timed online tournament in step with a server and with PlayerPrefs.
 * InitTournament restores the saved tournament and then starts one of two coroutines:
 * CheckTournamentEntry when no tournament id is stored, or CheckForTournamentTime to resume a
 * stored one. Both copy the server's reply into the public fields and PlayerPrefs, start the
 * shared timer and call GetUsersList, which merges the leaderboard into
 * lstTournamentPlayersDetails. Once isTournamentCompleted is set, by CheckForTournamentTime or by
 * CallAfterTimerStop, the next list fetch ranks the player and raises a Win or Close screen
 * through static events. ClaimReward and every rejected server reply end in ResetTournamentData,
 * which clears both the fields and PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

// Tournament data in serialized PlayerPrefs 

/*
 * 
 * TournamentId
 * TournamentSlotId
 * TournamentStartTime
 * TournamentRewardClaimStatus
 * TournamentTotalScore
 * 
 * */


public class TournamentController : Singleton<TournamentController> {

    /// <summary>
    /// Base address that every request appends its script name to; InitTournament may replace it,
    /// so it must run before any request is sent.
    /// </summary>
    private string API_URL = "http://api.example/games/balloonparadise/bp_api/";

    [HideInInspector]
    public int TournamentId;

    [HideInInspector]
    public int TournamentSlotId;

    [HideInInspector]
    public string TournamentStartTime = string.Empty;

    [HideInInspector]
    public int TournamentRewardClaimStatus;

    [HideInInspector]
    public int TournamentTotalScore;

    [HideInInspector]
    public bool isTournamentCompleted;

    [HideInInspector]
    public bool doShowRewardScreen;

    [HideInInspector]
    public bool doShowStartScreen;

    [HideInInspector]
    public bool doShowCloseScreen;

    [HideInInspector]
    public int UserRank;

    [HideInInspector]
    public bool isTournamentStarted;

    [HideInInspector]
    public string UserName = string.Empty;

    public List<TournamentPlayersDetails> lstTournamentPlayersDetails = new List<TournamentPlayersDetails>();

    [HideInInspector]
    public bool isRewardpopupViewed = true;

    [HideInInspector]
    public bool isTournamentAvailable = true;

    /// <summary>
    /// Raised with true when a running tournament is found and with false when it ends or is reset.
    /// </summary>
    public static event Action<bool> OnTournamentDataFetched;
    public static event Action OnTournamentUserListFetched;
    public static event Action<TournamentScreen> OnTournamentScreenStatus;

    /// <summary>
    /// Screen that OnTournamentScreenStatus asks listeners to show; the matching doShow flag is set
    /// as well, so a listener that subscribes later can still read it.
    /// </summary>
    public enum TournamentScreen
    {
        Start,
        Close,
        Win
    }

    /// <summary>
    /// Entry point; it does nothing once a tournament has started, so calling it again is harmless.
    /// </summary>
    public void InitTournament()
    {
        if(IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            // Non-live user types switch every later request to a second API path.
            API_URL = "http://api.example/games2/balloonparadise/bp_api/";
        }
        if (isTournamentAvailable && !isTournamentStarted)
        {
            // Proceeds if the last unlocked level is below 1485, or below the level saved for the
            // current app version, or if a tournament id is already stored.
            if (GameController.LastUnlockedLevel < 1485 || GameController.LastUnlockedLevel < PlayerPrefs.GetInt("LevelUpdateForVersion_" + Constants.AppVersion) || PlayerPrefs.GetInt("TournamentId", 0) != 0)
            {
                UserName = GameDataManager.instance.GetUserName();
                if(UserName == "Guest User")
                {
                    // The default guest name is replaced by a short form of the unique id so the
                    // leaderboard still shows something distinct.
                    UserName = DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId);
                }
				if (UserName != null && UserName.Length > 0)
				{
					// Restores the saved state; the claim status is read here but only
					// ResetTournamentData ever writes it.
					TournamentId = PlayerPrefs.GetInt("TournamentId", 0);
					TournamentSlotId = PlayerPrefs.GetInt("TournamentSlotId", 0);
					TournamentStartTime = PlayerPrefs.GetString("TournamentStartTime", string.Empty);
					TournamentRewardClaimStatus = PlayerPrefs.GetInt("TournamentRewardClaimStatus", 0);
					TournamentTotalScore = PlayerPrefs.GetInt("TournamentTotalScore", 0);
					if (TournamentId == 0)
					{
						StartCoroutine(CheckTournamentEntry());
					}
					else
					{
						StartCoroutine(CheckForTournamentTime());
					}
				}
			}
        }
    }

    /// <summary>
    /// Asks the server whether the player can join a tournament and, if so, adopts its id, slot,
    /// start time, score and remaining time. A transport error ends the coroutine with no change,
    /// and nothing is reset.
    /// </summary>
    public IEnumerator CheckTournamentEntry(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        bool responseStatus = false;
        string url = API_URL + "tournamentchk.php";
        WWWForm form = new WWWForm();
        form.AddField("uid", DataBaseManager.UniqueId);
        form.AddField("username", UserName);
        WWW www = new WWW(url, form);
        yield return www;

        if (www.error == null)
        {
            // The reply must be a JSON object; the cast throws if MiniJSON returns anything else,
            // and the coroutine then stops.
            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(www.text);
            foreach (KeyValuePair<string, object> kvp in jsonDict)
            {
                switch (kvp.Key)
                {
                    case "CompletionTime":
                        // Sets the timer's remaining seconds before the checks below read it; if
                        // the key is absent, the earlier value stays.
                        CalculateTotalSeconds(kvp.Value.ToString());
                        break;
                    case "StartTime":
                        TournamentStartTime = kvp.Value.ToString();
                        PlayerPrefs.SetString("TournamentStartTime", TournamentStartTime);
                        break;
                    case "EndTime":
                        break;
                    case "Tournament_Id":
                        TournamentId = int.Parse(kvp.Value.ToString());
                        PlayerPrefs.SetInt("TournamentId", TournamentId);
                        break;
                    case "SlotNo":
                        TournamentSlotId = int.Parse(kvp.Value.ToString());
                        PlayerPrefs.SetInt("TournamentSlotId", TournamentSlotId);
                        break;
                    case "Score":
                        TournamentTotalScore = int.Parse(kvp.Value.ToString());
                        PlayerPrefs.SetInt("TournamentTotalScore", TournamentTotalScore);
                        break;
                    case "isClaim":
                        // Unlike the other fields, the claim status is kept only in memory and is
                        // not written to PlayerPrefs here.
                        TournamentRewardClaimStatus = int.Parse(kvp.Value.ToString());
                        break;
                    case "Message":
                        // bool.Parse accepts only "true" or "false" in any case; any other text
                        // throws and ends the coroutine.
                        responseStatus = bool.Parse(kvp.Value.ToString());
                        break;
                }
            }
            if (responseStatus && !isTournamentStarted)
            {
                if (TournamentRewardClaimStatus == 0)
                {
                    // With no time left the tournament is not started, but the list is still
                    // fetched below; isTournamentCompleted stays unchanged, so no rank is
                    // computed.
                    if (TournamentTimerController.Instance.TournamentRemainingTime > 0)
                    {
                        TournamentTimerController.Instance.StartTimer();

                        // Looks up this player's own row so a repeated check updates it instead of
                        // adding a duplicate.
                        int index = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == DataBaseManager.UniqueId);
                        if (index == -1)
                        {

                            // The placeholder name is replaced with UserName once
                            // GetUsersListHelper merges the server's row for this player.
                            lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(DataBaseManager.UniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Guest User"));
                        }
                        else
                        {
                            lstTournamentPlayersDetails[index].Tournament_Id = TournamentId;
                            lstTournamentPlayersDetails[index].SlotNo = TournamentSlotId;
                            lstTournamentPlayersDetails[index].Score = TournamentTotalScore;
                        }

                        lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                        if (OnTournamentDataFetched != null)
                            OnTournamentDataFetched(true);
                        doShowStartScreen = true;
                        if (OnTournamentScreenStatus != null)
                            OnTournamentScreenStatus(TournamentScreen.Start);
                        isTournamentStarted = true;

                        // Clears a separate PlayerPrefs flag each time a tournament starts or
                        // resumes.
                        PlayerPrefs.SetInt("TournamentShowRescue", 0);
                    }
                    GetUsersList();
                }
                else
                {
                    // A reward that is already claimed, or a rejected reply, drops all local
                    // tournament state.
                    ResetTournamentData();
                }
            }
            else
            {
                ResetTournamentData();
            }
        }
    }

    /// <summary>
    /// Turns an "h:m:s" string into seconds for the timer, for example "01:30:15" gives 3600 + 1800
    /// + 15 = 5415. Fewer than three parts leaves the timer as it was, extra parts are ignored, and
    /// non-numeric parts throw.
    /// </summary>
    private void CalculateTotalSeconds(string time)
    {
        if (time.Split(':').Length > 2)
        {
            int hours = int.Parse(time.Split(':')[0]);
            int minutes = int.Parse(time.Split(':')[1]);
            int seconds = int.Parse(time.Split(':')[2]);
            TournamentTimerController.Instance.TournamentRemainingTime = (hours * 3600 + minutes * 60 + seconds);
        }
    }

    /// <summary>
    /// Resumes a stored tournament. Unlike the entry check, it marks the tournament completed when
    /// no time is left, so the following GetUsersList produces the Win or Close screen.
    /// </summary>
    public IEnumerator CheckForTournamentTime()
    {
        bool responseStatus = false;
        string url = API_URL + "tournament_time.php";
        WWWForm form = new WWWForm();
        form.AddField("uid", DataBaseManager.UniqueId);
        form.AddField("tournamentid", TournamentId);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            // The reply is trimmed before parsing, unlike in CheckTournamentEntry.
            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(www.text.Trim());
            foreach (KeyValuePair<string, object> kvp in jsonDict)
            {
                switch (kvp.Key)
                {
                    case "CompletionTime":
                        CalculateTotalSeconds(kvp.Value.ToString());
                        break;
                    case "EndTime":
                        break;
                    case "StartTime":
                        TournamentStartTime = kvp.Value.ToString();
                        PlayerPrefs.SetString("TournamentStartTime", TournamentStartTime);
                        break;
                    case "Tournament_Id":
                        TournamentId = int.Parse(kvp.Value.ToString());
                        PlayerPrefs.SetInt("TournamentId", TournamentId);
                        break;
                    case "SlotNo":
                        TournamentSlotId = int.Parse(kvp.Value.ToString());
                        PlayerPrefs.SetInt("TournamentSlotId", TournamentSlotId);
                        break;
                    case "isClaim":
                        TournamentRewardClaimStatus = int.Parse(kvp.Value.ToString());
                        break;
                    case "Message":
                        responseStatus = bool.Parse(kvp.Value.ToString());
                        break;
                    case "Score":
                        TournamentTotalScore = int.Parse(kvp.Value.ToString());
                        PlayerPrefs.SetInt("TournamentTotalScore", TournamentTotalScore);
                        break;
                }
            }
            
            if (responseStatus)
            {
                if (TournamentRewardClaimStatus == 0)
                {
                    PlayerPrefs.SetInt("TournamentShowRescue", 0);
                    // The remaining time was just refreshed from CompletionTime in the loop above.
                    if (TournamentTimerController.Instance.TournamentRemainingTime > 0)
                    {
                        isTournamentStarted = true;
                        TournamentTimerController.Instance.StartTimer();
                        if (OnTournamentDataFetched != null)
                            OnTournamentDataFetched(true);
                    }
                    else
                    {
                        isTournamentStarted = false;
                        isTournamentCompleted = true;
                    }

                    int index = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == DataBaseManager.UniqueId);
                    if (index == -1)
                    {

                        lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(DataBaseManager.UniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Guest User"));
                    }
                    else
                    {
                        lstTournamentPlayersDetails[index].Tournament_Id = TournamentId;
                        lstTournamentPlayersDetails[index].SlotNo = TournamentSlotId;
                        lstTournamentPlayersDetails[index].Score = TournamentTotalScore;
                        // Also refreshes the display name, which the entry check does not do.
                        lstTournamentPlayersDetails[index].Name = UserName;
                    }
                    
                    lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                    // Runs in both branches above, so an expired tournament still reaches the
                    // ranking step.
                    GetUsersList();
                }
                else
                {
                    ResetTournamentData();
                }
            }
            else
            {
                ResetTournamentData();
            }
        }
        yield return new WaitForSeconds(0f);

    }

    #region updataData
    /// <summary>
    /// Score uploads are skipped offline or when tournaments are off, and they are not queued for
    /// later.
    /// </summary>
    public void CallUpdateTournamentScore()
    {
        if (isTournamentAvailable && GameController.instance.isInternetAvailable())
        {
            StartCoroutine(UpdateTournamentScore());
        }
    }
    /// <summary>
    /// Sends the current score together with id, slot, start time and name; the reply and any error
    /// are ignored.
    /// </summary>
    public IEnumerator UpdateTournamentScore()
    {
        string url = API_URL + "tournament_scoreudp.php";
        WWWForm form = new WWWForm();
        form.AddField("uid", DataBaseManager.UniqueId);
        form.AddField("tournamentid", TournamentId);
        form.AddField("slotno", TournamentSlotId);
        form.AddField("starttime", TournamentStartTime);
        form.AddField("score", TournamentTotalScore);
        form.AddField("username", UserName);
        WWW www = new WWW(url, form);
        yield return www;
        yield return new WaitForSeconds(0f);
    }
    #endregion

    #region get user list
    /// <summary>
    /// Guarded like the score upload; when offline, no ranking or end screen is produced.
    /// </summary>
    public void GetUsersList()
    {
        if (isTournamentAvailable && GameController.instance.isInternetAvailable())
        {
            StartCoroutine(GetUsersListHelper());
        }
    }
    /// <summary>
    /// Fetches the leaderboard, merges it into lstTournamentPlayersDetails by Unique_Id and
    /// re-sorts it; when the tournament is completed, it then ranks the player and raises Win or
    /// Close. The fields sent match those in the score update.
    /// </summary>
    public IEnumerator GetUsersListHelper()
    {

        string url = API_URL + "tournament_scorelist.php";
        WWWForm form = new WWWForm();
        form.AddField("uid", DataBaseManager.UniqueId);
        form.AddField("tournamentid", TournamentId);
        form.AddField("slotno", TournamentSlotId);
        form.AddField("starttime", TournamentStartTime);
        form.AddField("score", TournamentTotalScore);
        form.AddField("username", UserName);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(www.text);
            if (jsonDict.ContainsKey("data"))
            {
                // Each row maps a field name to a nested dictionary that holds the actual value.
                List<object> dataList = (List<object>)jsonDict["data"];
                foreach (Dictionary<string, object> table in dataList)
                {
                    TournamentPlayersDetails playerData = new TournamentPlayersDetails();
                    playerData.Name = "Guest User";
                    foreach (KeyValuePair<string, object> kvp in table)
                    {
                        // The inner dictionary's values are read under the outer key, so when it
                        // holds several entries the last one wins.
                        Dictionary<string, object> attribute = (Dictionary<string, object>)kvp.Value;
                        foreach (KeyValuePair<string, object> typedValue in attribute)
                        {
                            switch (kvp.Key)
                            {
                                case "Unique_Id":
                                    playerData.Unique_Id = typedValue.Value.ToString();
                                    break;
                                case "Tournament_Id":
                                    playerData.Tournament_Id = int.Parse(typedValue.Value.ToString());
                                    break;
                                case "SlotNo":
                                    playerData.SlotNo = int.Parse(typedValue.Value.ToString());
                                    break;
                                case "Score":
                                    playerData.Score = int.Parse(typedValue.Value.ToString());
                                    break;
                                case "UserName":
                                    playerData.Name = typedValue.Value.ToString();
                                    break;
                            }
                        }

                    }

                    // Rows with a Unique_Id already in the list update that entry in place, so
                    // repeated fetches never duplicate players.
                    int index = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == playerData.Unique_Id);
                    if (index == -1)
                    {
                        lstTournamentPlayersDetails.Add(playerData);
                    }
                    else
                    {
                        lstTournamentPlayersDetails[index].Tournament_Id = playerData.Tournament_Id;
                        lstTournamentPlayersDetails[index].SlotNo = playerData.SlotNo;
                        lstTournamentPlayersDetails[index].Score = playerData.Score;
                        if (lstTournamentPlayersDetails[index].Unique_Id != DataBaseManager.UniqueId)
                        {
                            lstTournamentPlayersDetails[index].Name = playerData.Name;
                        }
                        else
                        {
                            // For the player's own row, the local name is kept and the server's
                            // score becomes the local total.
                            lstTournamentPlayersDetails[index].Name = UserName;
                            TournamentTotalScore = playerData.Score;
                        }
                    }
                }
                // Sorting comes before the event and the ranking, and both rely on descending
                // order.
                lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                if (OnTournamentUserListFetched != null)
                    OnTournamentUserListFetched();
            }

            // Runs even when the reply had no "data" key, so the rank then comes from the list
            // already held.
            if (isTournamentCompleted)
            {
                int rank = 1;
                if (lstTournamentPlayersDetails.Count > 0)
                {
                    if (lstTournamentPlayersDetails.Count > 1)
                    {
                        // Distinct keeps first-seen order, so on the sorted list these are the
                        // scores from high to low.
                        List<int> distinctValues = lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
                        int distinctIndex = 0;
                        for (int i = 0; i < lstTournamentPlayersDetails.Count; i++)
                        {
                            // When the score changes, the rank jumps to the position plus one. For
                            // 50, 50, 30 the loop gives 1, 1, then 3 at index 2.
                            if (distinctValues[distinctIndex] != lstTournamentPlayersDetails[i].Score)
                            {
                                distinctIndex++;
                                rank = i + 1;
                            }

                            if (lstTournamentPlayersDetails[i].Unique_Id == DataBaseManager.UniqueId)
                            {
                                UserRank = rank;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With one entry the rank stays 1; the presence check below still decides
                        // whether it counts.
                        rank = 1;
                    }

                }

                // The reward needs the player on the list; rank alone keeps 1 or a stale value
                // when the player is not on it.
                if (rank > 0 && rank < 11 && lstTournamentPlayersDetails.Exists(f => f.Unique_Id == DataBaseManager.UniqueId))
                {
                    // Rank 1 to 10 wins. This also overwrites any UserRank set inside the loop
                    // with the same value.
                    UserRank = rank;
                    doShowRewardScreen = true;
                    if (OnTournamentScreenStatus != null)
                        OnTournamentScreenStatus(TournamentScreen.Win);
                }
                else if (lstTournamentPlayersDetails.Count > 0)
                {
                    doShowCloseScreen = true;
                    if (OnTournamentScreenStatus != null)
                        OnTournamentScreenStatus(TournamentScreen.Close);
                }
                else
                {
                    // An empty leaderboard at the end leaves nothing to show, so the tournament is
                    // cleared.
                    ResetTournamentData();
                }
            }

        }
        yield return new WaitForSeconds(0f);
    }
    #endregion

    /// <summary>
    /// Ends a running tournament when the timer stops, then fetches the list so the completion
    /// branch can rank the player; it does nothing if none was running.
    /// </summary>
    public void CallAfterTimerStop()
    {
        if (isTournamentStarted)
        {
            isTournamentStarted = false;
            isTournamentCompleted = true;

            if (OnTournamentDataFetched != null)
                OnTournamentDataFetched(false);
            GetUsersList();
        }
    }

    #region Claim
    /// <summary>
    /// Any failure reaches the caller as Exception; when tournaments are off, the callback is never
    /// invoked.
    /// </summary>
    public void CallClaim(Action<DataBaseManager.RequestStatus> callback)
    {
        if (isTournamentAvailable)
        {
            StartCoroutine(ClaimReward(status =>
            {
                if (status == DataBaseManager.RequestStatus.Success)
                    callback(DataBaseManager.RequestStatus.Success);
                else
                    callback(DataBaseManager.RequestStatus.Exception);
            }));
        }
    }

    /// <summary>
    /// Reports the claim to the server; only a Message of true counts as success, and it clears all
    /// tournament state before the callback runs.
    /// </summary>
    public IEnumerator ClaimReward(Action<DataBaseManager.RequestStatus> callback)
    {
        bool responseStatus = false;
        string url = API_URL + "userclaim.php";
        WWWForm form = new WWWForm();
        form.AddField("uid", DataBaseManager.UniqueId);
        form.AddField("tournamentid", TournamentId);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(www.text.Trim());
            foreach (KeyValuePair<string, object> kvp in jsonDict)
            {
                switch (kvp.Key)
                {
                    case "Message":
                        responseStatus = bool.Parse(kvp.Value.ToString());
                        break;
                }
            }
            
            if (responseStatus == true)
            {
                doShowRewardScreen = false;
                ResetTournamentData();
                callback(DataBaseManager.RequestStatus.Success);
            }
            else
            {
                callback(DataBaseManager.RequestStatus.Exception);
            }
        }
        else
        {
            callback(DataBaseManager.RequestStatus.Exception);
        }
        yield return new WaitForSeconds(0f);
    }
    #endregion

    #region helpers

    /// <summary>
    /// Returns everything to the no-tournament state in both PlayerPrefs and memory, so the next
    /// InitTournament starts with an entry check. isRewardpopupViewed and UserName are not touched.
    /// </summary>
    public void ResetTournamentData()
    {
        if (isTournamentAvailable)
        {
            PlayerPrefs.SetInt("TournamentId", 0);
            PlayerPrefs.SetInt("TournamentSlotId", 0);
            PlayerPrefs.SetString("TournamentStartTime", string.Empty);
            PlayerPrefs.SetInt("TournamentRewardClaimStatus", 0);
            PlayerPrefs.SetInt("TournamentTotalScore", 0);

            TournamentId = 0;
            TournamentSlotId = 0;
            TournamentRewardClaimStatus = 0;
            TournamentStartTime = string.Empty;
            TournamentTotalScore = 0;
            lstTournamentPlayersDetails.Clear();
            // Sets the shared timer to zero, so any later time check sees no time left until the
            // server sends a new CompletionTime.
            TournamentTimerController.Instance.TournamentRemainingTime = 0;
            isTournamentCompleted = false;
            isTournamentStarted = false;
            doShowRewardScreen = false;
            doShowCloseScreen = false;
            doShowStartScreen = false;
            UserRank = -1;
            if (OnTournamentDataFetched != null)
                OnTournamentDataFetched(false);
        }
    }
    /// <summary>
    /// Adds only while a tournament runs and the device is online; each call uploads the new total
    /// at once.
    /// </summary>
    public void IncreamentTournamentScore(int score)
    {
        if (isTournamentAvailable && isTournamentStarted && GameController.instance.isInternetAvailable())
        {
            TournamentTotalScore += score;
            CallUpdateTournamentScore();
        }
    }
    #endregion

}
