/*
 * Looks up the level tournament and the level gift event that are active right now by scanning two
 * DynamoDB tables with a date-window filter. It pages through the results by following
 * LastEvaluatedKey, and it hands an event to its controller only when exactly one matches. The Get
 * entry points replace lstLevelTournamentEvents or lstEpisodeLevelEvents, the recursive helpers
 * fill that list through the Fill methods, and those Fill methods also set the exclude-version
 * string that the helper checks once the last page arrives. The other methods send atomic ADD or
 * SET updates to the tournament item or the player's profile item. A successful completion update
 * chains the retry uploads, and the total-retries upload zeroes the local counters.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class DataBaseManager : MonoBehaviour
{
    #region Level Tournament

    /// <summary>
    /// Works only when AWS sync is on and the device is online. It decides whether to scan from a
    /// time stored under "LevelTournamentStatus": a stored time later than the current server time
    /// blocks the scan.
    /// </summary>
    public void GetLevelTournamentDetails()
    {
        if (Constants.AWSSync && GameController.instance.isInternetAvailable())
        {
            // The list is replaced here and not in the helper, because the helper runs once per
            // scan page and must add each page to the same list.
            lstLevelTournamentEvents = new List<LevelTournamentDetails>();
            bool fetchData = true;
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)))
            {
                // The out argument of DateTime.TryParse overwrites this starting value. A string
                // that fails to parse gives DateTime.MinValue, which is never later than server
                // time, so fetchData stays true.
                DateTime lastTime = IpAddressManager.Instance.GetCurrentServerTime();
                DateTime.TryParse(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty), out lastTime);
                // For example, a stored time one hour ahead of server time means a tournament
                // window is still recorded as running, so no new scan is made.
                if (lastTime > IpAddressManager.Instance.GetCurrentServerTime())
                {
                    fetchData = false;
                }
            }

            // When no status is stored, fetchData is still true, so in practice this test comes
            // down to fetchData alone.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)) || fetchData)
            {
                // Repeat-mode state and the stored tournament keys are cleared before scanning, so
                // a newly found tournament does not start with values left over from the previous
                // one.
                TournamentManager.Instance.isRepeatMode = false;
                TournamentManager.Instance.RepeatModeCount = 0;
                PlayerPrefs.DeleteKey("LevelTournamentEndTime");
                PlayerPrefs.DeleteKey("LevelTournamentPopup");
                PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
                PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
                PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
                PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
                PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");
                // A null ExclusiveStartKey makes the scan begin at the start of the table.
                GetLevelTournamentDetailsHelper(null);
            }
        }
    }
    /// <summary>
    /// Reads one scan page and calls itself with the returned LastEvaluatedKey until the table is
    /// exhausted. Only on the final page does it decide whether to start a tournament.
    /// </summary>
    public void GetLevelTournamentDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        // The filter compares date strings, so it matches the correct time window only if
        // StartDate and EndDate are stored in this same zero-padded "yyyy-MM-dd HH:mm:ss" form, in
        // which string order equals time order. DynamoDB applies FilterExpression after reading,
        // so a page can hold no items and still return a LastEvaluatedKey.
        var scanRequest = new ScanRequest
        {
            TableName = "bp_level_tournament",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
                        { ":val",new AttributeValue { S = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") }}
                    },
            FilterExpression = "StartDate <= :val AND EndDate > :val"
        };

        // If the call fails, the callback does nothing. Paging stops, and no tournament is started
        // from the items gathered so far.
        Client.ScanAsync(scanRequest, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    FillLevelTournamentData(item);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                // A null or empty key marks the last page. Any other key means more of the table
                // is left to scan.
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    // The server time is read again for each page, so a scan that spans a window
                    // boundary can filter later pages against a slightly later time.
                    GetLevelTournamentDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // A tournament starts only when exactly one active event was found. Zero
                    // events, or two or more events with different Ids, start nothing.
                    if (lstLevelTournamentEvents.Count == 1)
                    {
                        // levelTournamentExcludeVersion holds the GoogleExcludeVersions value of
                        // the event added last, which here is the only event. Contains does a
                        // substring match of the app version against that string.
                        if (levelTournamentExcludeVersion == string.Empty || !levelTournamentExcludeVersion.Contains(Constants.AppVersion))
                        {
                            // The event Id is saved before StartLevelTournament runs, so it is
                            // already in storage when the tournament begins.
                            PlayerPrefs.SetString("LevelTournamentId", lstLevelTournamentEvents[0].Id.ToString());
                            LevelTournamentManager.Instance.StartLevelTournament(lstLevelTournamentEvents[0]);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Copies the attributes it knows by name from a scan item into a new LevelTournamentDetails
    /// and ignores all others. Numeric attributes are read from the N string and string attributes
    /// from S.
    /// </summary>
    public void FillLevelTournamentData(Dictionary<string, AttributeValue> attributeList)
    {
        LevelTournamentDetails eventData = new LevelTournamentDetails();
        foreach (var kvp in attributeList)
        {
            var attributeName = kvp.Key;
            var attribute = kvp.Value;
            switch (attributeName)
            {
                case "Id":
                    eventData.Id = attribute.N.TryParseInt(1);
                    break;
                case "EventType":
                    eventData.EventType = attribute.S;
                    break;
                case "StartDate":
                    eventData.StartDate = attribute.S;
                    break;
                case "EndDate":
                    eventData.EndDate = attribute.S;
                    break;
                case "Rewards":
                    eventData.Rewards = attribute.S;
                    break;
                case "TotalUsers":
                    eventData.TotalUsers = attribute.N.TryParseInt(1);
                    break;
                case "UserLimit":
                    eventData.UserLimit = attribute.N.TryParseInt(1);
                    break;
                case "GoogleExcludeVersions":
                    eventData.GoogleExcludeVersions = attribute.S;
                    break;
                case "AmazonExcludeVersions":
                    eventData.AmazonExcludeVersions = attribute.S;
                    break;
                case "IosExcludeVersions":
                    eventData.IosExcludeVersions = attribute.S;
                    break;
                case "SamsungExcludeVersions":
                    eventData.SamsungExcludeVersions = attribute.S;
                    break;
            }
        }
        // Only the first item with a given Id is kept, and a duplicate changes neither the list
        // nor the exclude-version string.
        int index = lstLevelTournamentEvents.FindIndex(f => f.Id == eventData.Id);
        if (index == -1)
        {
            // Only the Google exclude list is copied into the field the helper checks. The Amazon,
            // iOS and Samsung lists are stored on the event but are not used by the code here.
            levelTournamentExcludeVersion = eventData.GoogleExcludeVersions;
            lstLevelTournamentEvents.Add(eventData);
        }
    }

    /// <summary>
    /// Adds 1 to TotalUsers on the tournament item. DynamoDB's ADD creates the attribute with the
    /// value 1 if it does not exist yet, and concurrent callers do not overwrite each other. An
    /// eventId of zero or less sends nothing.
    /// </summary>
    public void UpdateLevelTournamentUserCount(int eventId)
    {
        if ( GameController.instance.isInternetAvailable() && Constants.AWSSync && eventId > 0)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_level_tournament",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Id",new AttributeValue{N=eventId.ToString()}}
                    },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a","TotalUsers"},
                    },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N="1"}}
                    }
            };

            // A failure is logged only for user types other than Live. A success needs no
            // follow-up.
            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelTournamentUserCount", result.Exception.Message);
                    }
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// eventId arrives as a string. It is parsed only for the greater-than-zero check and is then
    /// sent unchanged as the numeric key.
    /// </summary>
    public void UpdateRepeatLevelTournamentCompleteUser(string eventId, int repeatCount)
    {
        if ( GameController.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_level_tournament",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Id",new AttributeValue{N=eventId}}
                    },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N="1"}}
                    }
            };
            // The counter name is built from repeatCount, so a repeatCount of 2 increments
            // "Repeat_2_Completed". The #a placeholder lets this computed name be used in the
            // expression.
            updateItemRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a","Repeat_" + repeatCount + "_Completed"}
                    };
            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateRepeatLevelTournamentCompleteUser", result.Exception.Message);
                    }
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// Adds 1 to Total_Completed on the tournament item. On success it uploads and then resets the
    /// local retry counters, and it can start a fresh tournament lookup.
    /// </summary>
    public void UpdateLevelTournamentCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_level_tournament",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Id",new AttributeValue{N=eventId}}
                    },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N="1"}}
                    }
            };
            updateItemRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a","Total_Completed"}
                    };
            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelTournamentCompleteUser", result.Exception.Message);
                    }
                }
                else
                {
                    DebugLogs("UpdateLevelTournamentCompleteUser Complated : doCheckForEvent", doCheckForEvent.ToString());
                    // Sets the local "LevelTournamentCompleted" value to 0 after the server has
                    // counted the completion.
                    PlayerPrefs.SetInt("LevelTournamentCompleted", 0);
                    // Both requests read the retry counters from PlayerPrefs while they are being
                    // built, before either one can finish. The SET and the ADD therefore send the
                    // same numbers, even though the ADD's callback later zeroes them.
                    UpdateUserTournamentRetries();
                    UpdateUserTournamentTotalRetries();
                    if (doCheckForEvent)
                    {
                        // The lookup runs again only when the caller asks for it. That lookup is
                        // still subject to the "LevelTournamentStatus" time check.
                        GetLevelTournamentDetails();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Adds 1 to TournamentButtonClick on the tournament item, with the same online, sync and Id
    /// guards as the other tournament counters.
    /// </summary>
    public void UpdateLevelTournamenrtButtonClick(string eventId)
    {
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync && eventId.TryParseInt(0) > 0)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_level_tournament",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Id",new AttributeValue{N=eventId}}
                    },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a","TournamentButtonClick"}
                    },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N="1"}}
                    }
            };

            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelTournamenrtButtonClick", result.Exception.Message);
                    }
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// Adds 1 to the profile attribute named by tournamentType on the item keyed by UniqueId. The
    /// name goes through a placeholder, so any attribute name can be used.
    /// </summary>
    public void UpdateUserTournamentCount(string tournamentType)
    {
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_userprofile",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Unique_Id",new AttributeValue{S=UniqueId}}
                    },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a",tournamentType}
                    },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N="1"}}
                    }
            };

            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateUserTournamentCount", result.Exception.Message);
                    }
                }
                else
                {
                }
            });
        }
    }

    /// <summary>
    /// SET overwrites the four profile fields with the local counters as they are now.
    /// UpdateUserTournamentTotalRetries adds the same values to the four _Total_ fields.
    /// </summary>
    public void UpdateUserTournamentRetries()
    {
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // The profile attribute names are spelled "Reapet" while the PlayerPrefs keys are
            // spelled "Repeat". Each side must keep its own spelling, or reads and writes will use
            // different attributes.
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_userprofile",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Unique_Id",new AttributeValue{S=UniqueId}}
                    },
                UpdateExpression = "SET #a = :val, #b = :val1, #c = :val2, #d = :val3",
                ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a","Level_5_Tournament_Retries"},
                        { "#b", "Level_5_Reapet_1_Retries"},
                        { "#c", "Level_5_Reapet_2_Retries"},
                        { "#d", "Level_5_Reapet_3_Retries"}
                    },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N=PlayerPrefs.GetInt("TournamentRetries", 0).ToString()}},
                        {":val1",new AttributeValue{N=PlayerPrefs.GetInt("Level_5_Repeat_1_Retries", 0).ToString()}},
                        {":val2",new AttributeValue{N=PlayerPrefs.GetInt("Level_5_Repeat_2_Retries", 0).ToString()}},
                        {":val3",new AttributeValue{N=PlayerPrefs.GetInt("Level_5_Repeat_3_Retries", 0).ToString()}}
                    }
            };

            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateUserTournamentRetries", result.Exception.Message);
                    }
                }
                else
                {
                }
            });
        }
    }

    public void UpdateUserTournamentTotalRetries()
    {
        // Unlike the SET call, ADD adds to the server totals. For example, 3 local tournament
        // retries added to a stored total of 10 gives 13. A failed call leaves the local counters
        // as they are, so the same retries are sent again on the next upload.
        if (GameController.instance.isInternetAvailable() && Constants.AWSSync)
        {
            var updateItemRequest = new UpdateItemRequest
            {
                TableName = "bp_userprofile",
                Key = new Dictionary<string, AttributeValue>
                    {
                        {"Unique_Id",new AttributeValue{S=UniqueId}}
                    },
                UpdateExpression = "ADD #a :val, #b :val1, #c :val2, #d :val3",
                ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a","Level_5_Tournament_Total_Retries"},
                        { "#b", "Level_5_Reapet_1_Total_Retries"},
                        { "#c", "Level_5_Reapet_2_Total_Retries"},
                        { "#d", "Level_5_Reapet_3_Total_Retries"}
                    },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        {":val",new AttributeValue{N= PlayerPrefs.GetInt("TournamentRetries", 0).ToString() }},
                        {":val1",new AttributeValue{N=PlayerPrefs.GetInt("Level_5_Repeat_1_Retries", 0).ToString()}},
                        {":val2",new AttributeValue{N=PlayerPrefs.GetInt("Level_5_Repeat_2_Retries", 0).ToString()}},
                        {":val3",new AttributeValue{N=PlayerPrefs.GetInt("Level_5_Repeat_3_Retries", 0).ToString()}}
                    }
            };

            Client.UpdateItemAsync(updateItemRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateUserTournamentTotalRetries", result.Exception.Message);
                    }
                }
                else
                {
                    // The counters are zeroed only after the server has taken the totals. The next
                    // upload then sends only retries made since this point, which stops totals
                    // from being counted twice.
                    PlayerPrefs.SetInt("TournamentRetries", 0);
                    PlayerPrefs.SetInt("Level_5_Repeat_1_Retries", 0);
                    PlayerPrefs.SetInt("Level_5_Repeat_2_Retries", 0);
                    PlayerPrefs.SetInt("Level_5_Repeat_3_Retries", 0);
                }
            });
        }
    }

    #endregion

    #region Level Gift Episode Event Details
    /// <summary>
    /// Works only when AWS sync is on and the device is online. If "GiftEventLevels" is already
    /// stored, the controller is set up from that local data and no scan is made.
    /// </summary>
    public void GetEpisodeLevelEventDetails()
    {
        if (Constants.AWSSync && GameController.instance.isInternetAvailable())
        {
            lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("GiftEventLevels", string.Empty)))
            {
                DateTime lastTime = IpAddressManager.Instance.GetCurrentServerTime();
                // A string that fails to parse gives DateTime.MinValue, which allows the scan. A
                // stored completion time later than server time blocks the scan and only logs both
                // times.
                DateTime.TryParse(PlayerPrefs.GetString("GiftEventCompleteTime", string.Empty), out lastTime);
                if (lastTime > IpAddressManager.Instance.GetCurrentServerTime())
                {
                    DebugLogs("GetEpisodeLevelEventDetails 1 : ", lastTime + " : " + IpAddressManager.Instance.GetCurrentServerTime());
                }
                else
                {
                    DebugLogs("GetEpisodeLevelEventDetails", " Fetching data");
                    GetEpisodeLevelEventDetailsHelper(null);
                }
            }
            else
            {
                LevelGiftEventController.Instance.InitLevelGiftEvent();
            }
        }

    }
    /// <summary>
    /// Uses the same paging scheme as the tournament helper against the gift table. It hands the
    /// event to the gift controller only on the last page and only when exactly one event is
    /// active.
    /// </summary>
    public void GetEpisodeLevelEventDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        var scanRequest = new ScanRequest
        {
            TableName = "bp_gift_tournament_details",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
                        { ":val",new AttributeValue { S = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") }}
                    },
            FilterExpression = "StartDate <= :val AND EndDate > :val"
        };

        // If the call fails, paging stops silently and no gift event is assigned.
        Client.ScanAsync(scanRequest, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    FillEpisodeLevelEventData(item);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetEpisodeLevelEventDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    if (lstEpisodeLevelEvents.Count == 1)
                    {
                        // giftExcludeVersion holds the GoogleExcludeVersions value of the event
                        // added last, and the check is a substring match against the app version.
                        if (giftExcludeVersion == string.Empty || !giftExcludeVersion.Contains(Constants.AppVersion))
                        {
                            DateTime endTime = IpAddressManager.Instance.GetCurrentServerTime();
                            // If EndDate does not parse, endTime becomes DateTime.MinValue. The
                            // remaining time then comes out hugely negative, and the event is
                            // skipped.
                            DateTime.TryParse(lstEpisodeLevelEvents[0].EndDate, out endTime);
                            TimeSpan ts = endTime - IpAddressManager.Instance.GetCurrentServerTime();

                            // An event must have at least this many hours left to be assigned. For
                            // example, an event ending in 1.5 hours is skipped for every user type
                            // except Local, which uses 0 and accepts it.
                            int timespanOffSet = 2;

                            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local) {
                                timespanOffSet = 0;
                            }

                            if (ts.TotalHours >= timespanOffSet)
                            {
                                // Rewards and the completion time are set on the controller before
                                // AssignLevelGiftEvent is called, and the remaining hours are
                                // passed along as ts.TotalHours.
                                PlayerPrefs.SetString("GiftEventId", lstEpisodeLevelEvents[0].Id.ToString());
                                LevelGiftEventController.Instance.GiftEventRewards = lstEpisodeLevelEvents[0].Rewards;
                                LevelGiftEventController.Instance.GiftEventCompletionTime = lstEpisodeLevelEvents[0].EndDate;
                                LevelGiftEventController.Instance.AssignLevelGiftEvent(lstEpisodeLevelEvents[0].Level_CapLimit_1, lstEpisodeLevelEvents[0].Level_CapLimit_2, lstEpisodeLevelEvents[0].Level_CapLimit_3, lstEpisodeLevelEvents[0].Id, ts.TotalHours, false);
                            }
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Copies the attributes it knows by name from a gift-table item into a new
    /// EpisodeLevelEventDetails and ignores all others. Duration is parsed as a float but is not
    /// read by the helper here.
    /// </summary>
    public void FillEpisodeLevelEventData(Dictionary<string, AttributeValue> attributeList)
    {
        EpisodeLevelEventDetails eventData = new EpisodeLevelEventDetails();
        foreach (var kvp in attributeList)
        {
            var attributeName = kvp.Key;
            var attribute = kvp.Value;
            switch (attributeName)
            {
                case "Id":
                    eventData.Id = attribute.N.TryParseInt(1);
                    break;
                case "Duration":
                    eventData.Duration = attribute.N.TryParseFloat(48);
                    break;
                case "StartDate":
                    eventData.StartDate = attribute.S;
                    break;
                case "EndDate":
                    eventData.EndDate = attribute.S;
                    break;
                case "Level_CapLimit_1":
                    eventData.Level_CapLimit_1 = attribute.S;
                    break;
                case "Level_CapLimit_2":
                    eventData.Level_CapLimit_2 = attribute.S;
                    break;
                case "Level_CapLimit_3":
                    eventData.Level_CapLimit_3 = attribute.S;
                    break;
                case "Rewards":
                    eventData.Rewards = attribute.S;
                    break;
                case "TotalUsers":
                    eventData.TotalUsers = attribute.N.TryParseInt(1);
                    break;
                case "UserLimit":
                    eventData.UserLimit = attribute.N.TryParseInt(1);
                    break;
                case "GoogleExcludeVersions":
                    eventData.GoogleExcludeVersions = attribute.S;
                    break;
                case "AmazonExcludeVersions":
                    eventData.AmazonExcludeVersions = attribute.S;
                    break;
                case "IosExcludeVersions":
                    eventData.IosExcludeVersions = attribute.S;
                    break;
                case "SamsungExcludeVersions":
                    eventData.SamsungExcludeVersions = attribute.S;
                    break;
            }
        }
        // Only the first item with a given Id is kept. Adding it also sets the Google exclude list
        // that the helper checks.
        int index = lstEpisodeLevelEvents.FindIndex(f => f.Id == eventData.Id);
        if (index == -1)
        {
            giftExcludeVersion = eventData.GoogleExcludeVersions;
            lstEpisodeLevelEvents.Add(eventData);
        }
    }

    #endregion
}
