/*
 * Runs a three-box level gift event. AssignLevelGiftEvent picks wood, silver and gold target
 * levels ahead of the last unlocked level and starts the countdown. InitLevelGiftEvent rebuilds
 * the boxes from PlayerPrefs on later runs and finds boxes that were passed but not claimed. State
 * is kept twice: in lstLevelGiftDetails and in GiftEventLevels, whose three comma-separated slots
 * keep wood, silver, gold order with "0" for a claimed box. CheckIfGiftLevelCompleted marks a box
 * as pending in rewardForLevel, ClaimLevelGift pays it out, CallOnGiftTimerComplete wipes
 * everything, and static events let the screens react.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelGiftEventController : Singleton<LevelGiftEventController>
{
	public static event Action OnLevelGiftTimerStopped;
	public static event Action OnLevelGiftEventStarted;
	public static event Action OnLevelGiftEventCompleted;
	public static event Action<string> OnLevelGiftCollected;

	/// <summary>
	/// Set only once a countdown has been started here; CheckIfGiftLevelCompleted ignores finished
	/// levels while it is false.
	/// </summary>
	bool doCheckGiftEvent = false;

	[HideInInspector]
	public bool doShowRewardScreen = false;

	public bool doShowCloseScreen = false;

	[HideInInspector]
	public bool doShowStartScreen = false;

	[SerializeField]
	public List<LevelGiftEventRewards> lstLevelGiftDetails = new List<LevelGiftEventRewards> ();

	[HideInInspector]
	public string GiftEventCompletionTime = string.Empty;

	/// <summary>
	/// Three comma-separated target levels in wood, silver, gold order, e.g. "22,28,40"; a claimed
	/// box becomes "0" so the other slots keep their index, and an empty string means no event is
	/// assigned.
	/// </summary>
	public string GiftEventLevels = string.Empty;
	/// <summary>
	/// Reward groups per box are separated by ';', items within a group by ',', and each item is
	/// written as RewardTypeName_count.
	/// </summary>
	public string GiftEventRewards = string.Empty;

	/// <summary>
	/// Level, as text, of the box whose reward is waiting to be shown and claimed.
	/// </summary>
	string rewardForLevel = "0";

	/// <summary>
	/// Wood, Silver and Gold go with the first, second and third level slot and reward group.
	/// </summary>
	public enum GiftboxType
	{
		Wood = 0,
		Silver = 1,
		Gold = 2
	}

	void OnEnable ()
	{
		GiftEventLevels = PlayerPrefs.GetString ("GiftEventLevels", string.Empty);
		GiftEventCompletionTime = PlayerPrefs.GetString ("GiftEventCompleteTime", string.Empty);
		// The default reward string applies only while the key is absent; once
		// CallOnGiftTimerComplete has stored an empty string, that empty string is what loads
		// here.
		GiftEventRewards = PlayerPrefs.GetString ("GiftEventRewards", "Bomb_1;Rainbow_1,OnFire_1;Bomb_1,Movesplus_1,Hammer_1");
	}

	/// <summary>
	/// Each Level_CapLimit argument is "min_max", and a string without '_' makes the [1] index
	/// throw. Nothing is assigned while GiftEventLevels already holds an event.
	/// </summary>
	public void AssignLevelGiftEvent (string Level_CapLimit_1, string Level_CapLimit_2, string Level_CapLimit_3, int GiftEventId, double duration, bool doAllowGift = false)
	{
		if (GameController.LastUnlockedLevel > Constants.GiftTournament_MinLevel || doAllowGift) {
			if (string.IsNullOrEmpty (GiftEventLevels)) {
				
				string[] smallRewards = GiftEventRewards.Split (new char[]{ ';' });

				lstLevelGiftDetails = new List<LevelGiftEventRewards> ();

				#region Giftbox_Level_Assignment
				int minLimit = (Level_CapLimit_1.Split (new char[]{ '_' })[0]).TryParseInt (2);
				int maxLimit = (Level_CapLimit_1.Split (new char[]{ '_' })[1]).TryParseInt (4);

				// Random.Range on ints excludes the max, so with LastUnlockedLevel 20 and "2_4"
				// the wood box lands on level 22 or 23.
				int giftboxLevel_1 = GameController.LastUnlockedLevel + UnityEngine.Random.Range (minLimit, maxLimit);

				minLimit = (Level_CapLimit_2.Split (new char[]{ '_' })[0]).TryParseInt (7);
				maxLimit = (Level_CapLimit_2.Split (new char[]{ '_' })[1]).TryParseInt (10);

				int giftboxLevel_2 = GameController.LastUnlockedLevel + UnityEngine.Random.Range (minLimit, maxLimit);

				// A silver level of 29 or 30 is moved to 31.
				if (giftboxLevel_2 == 29 || giftboxLevel_2 == 30)
					giftboxLevel_2 = 31;
				
				minLimit = (Level_CapLimit_3.Split (new char[]{ '_' })[0]).TryParseInt (15);
				maxLimit = (Level_CapLimit_3.Split (new char[]{ '_' })[1]).TryParseInt (18);

				int giftboxLevel_3 = GameController.LastUnlockedLevel + UnityEngine.Random.Range (minLimit, maxLimit);
				#endregion

				// Boxes are created only when the gold level is at most 1484; otherwise the list
				// and GiftEventLevels stay empty.
				if (IsLastGiftLevelInEpisode (giftboxLevel_3)) {
					lstLevelGiftDetails.Add (new LevelGiftEventRewards (giftboxLevel_1, LevelGiftEventController.GiftboxType.Wood, GetLevelRewards (smallRewards [0].Split (new char[]{ ',' }))));
					lstLevelGiftDetails.Add (new LevelGiftEventRewards (giftboxLevel_2, LevelGiftEventController.GiftboxType.Silver, GetLevelRewards (smallRewards [1].Split (new char[]{ ',' }))));
					lstLevelGiftDetails.Add (new LevelGiftEventRewards (giftboxLevel_3, LevelGiftEventController.GiftboxType.Gold, GetLevelRewards (smallRewards [2].Split (new char[]{ ',' }))));

					GiftEventLevels = giftboxLevel_1 + "," + giftboxLevel_2 + "," + giftboxLevel_3;

					DateTime unbiasedTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();

					// TryParse overwrites unbiasedTime even when it fails, setting it to
					// DateTime.MinValue, so an empty or unreadable completion time gives a
					// negative timer and no event.
					DateTime.TryParse (GiftEventCompletionTime, out unbiasedTime);

					TimeSpan timer = (unbiasedTime - Singleton<IpAddressManager>.Instance.GetCurrentServerTime ());

					bool doPlayTournament = false;

					if (Singleton<IpAddressManager>.Instance.gameUserType.Equals (IpAddressManager.GameUser.Local)) {
						doPlayTournament = timer.TotalSeconds > 0 ? true : false;
					} else {
						// Local users may start with any time left; other users need at least two
						// hours left.
						doPlayTournament = (timer.TotalSeconds > 0 && timer.TotalHours >= 2) ? true : false;
					}

					if (doPlayTournament) {
						// The countdown uses the server-time difference, while the end time saved
						// below is local unbiased UTC now plus duration hours, which
						// InitLevelGiftEvent reads later.
						Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = timer.TotalSeconds;
						Singleton<LevelGiftEventTimerController>.Instance.StartTimer ();
						doCheckGiftEvent = true;

						/// Adding Tournament participation
						DataBaseManager.instance.UpdateUserTournamentCount ("Gift_Tournament");

						/// Adding Tournament participation UserCount 
						DataBaseManager.instance.UpdateGiftEventUserCount (GiftEventId);
						
						doShowStartScreen = true;
						if (OnLevelGiftEventStarted != null)
							OnLevelGiftEventStarted ();
                        
						PlayerPrefs.SetString ("GiftEventLevels", GiftEventLevels);
						PlayerPrefs.SetString ("GiftEventCompleteTime", GiftEventCompletionTime);
						PlayerPrefs.SetString ("GiftEventRewards", GiftEventRewards);

						DateTime gameunBiasedTime = UnbiasedTime.Instance.Now().ToUniversalTime ();
						gameunBiasedTime = gameunBiasedTime.AddHours (duration);

						PlayerPrefs.SetString ("GiftEventCompleteUnbiased", gameunBiasedTime.ToString ());
					}
					else if (!doShowRewardScreen) {
						// With no time left, the event is wiped at once unless a reward screen is
						// still pending.
						CallOnGiftTimerComplete ();
					}
				}
            }
		}
	}

	/// <summary>
	/// Needs at least three slots and three reward groups, or the indexing throws. A slot at or
	/// above LastUnlockedLevel is still ahead and is kept; a lower slot that is not "0" was passed
	/// but not claimed and becomes the pending reward, and only the latest such box is kept.
	/// Example: LastUnlockedLevel 30 with "22,28,40" first marks 22 pending; silver then clears the
	/// list, writes "0" into the wood slot and marks 28 pending; 40 is added, leaving [28, 40],
	/// saved as "0,28,40".
	/// </summary>
	public void InitLevelGiftEvent ()
	{
		if (!string.IsNullOrEmpty (GiftEventLevels)) {
			string[] smallRewards = GiftEventRewards.Split (new char[]{ ';' });
			string[] levelNames = GiftEventLevels.Split (new char[]{ ',' });

			lstLevelGiftDetails = new List<LevelGiftEventRewards> ();

			#region Giftbox_Level_Assignment

			if (levelNames [0].TryParseInt () >= GameController.LastUnlockedLevel) {
				lstLevelGiftDetails.Add (new LevelGiftEventRewards (levelNames [0].TryParseInt (), LevelGiftEventController.GiftboxType.Wood, GetLevelRewards (smallRewards [0].Split (new char[]{ ',' }))));
			}
			else if (levelNames [0] != "0") {
				doShowRewardScreen = true;
				rewardForLevel = levelNames[0];
				lstLevelGiftDetails.Add (new LevelGiftEventRewards (levelNames [0].TryParseInt (), LevelGiftEventController.GiftboxType.Wood, GetLevelRewards (smallRewards [0].Split (new char[]{ ',' }))));
			}

			if (levelNames [1].TryParseInt () >= GameController.LastUnlockedLevel) {
				lstLevelGiftDetails.Add (new LevelGiftEventRewards (levelNames [1].TryParseInt (), LevelGiftEventController.GiftboxType.Silver, GetLevelRewards (smallRewards [1].Split (new char[]{ ',' }))));
			}
			else if (levelNames [1] != "0") {
				if (doShowRewardScreen) {
					levelNames [0] = "0";
					lstLevelGiftDetails = new List<LevelGiftEventRewards> ();
				} else {
					doShowRewardScreen = true;
				}
				rewardForLevel = levelNames[1];
				lstLevelGiftDetails.Add (new LevelGiftEventRewards (levelNames [1].TryParseInt (), LevelGiftEventController.GiftboxType.Silver, GetLevelRewards (smallRewards [1].Split (new char[]{ ',' }))));
			}

			if (levelNames [2].TryParseInt () >= GameController.LastUnlockedLevel) {
				lstLevelGiftDetails.Add (new LevelGiftEventRewards (levelNames [2].TryParseInt (), LevelGiftEventController.GiftboxType.Gold, GetLevelRewards (smallRewards [2].Split (new char[]{ ',' }))));
			}
			else if (levelNames [2] != "0") {
				if (doShowRewardScreen) {
					lstLevelGiftDetails = new List<LevelGiftEventRewards> ();
				} else {
					doShowRewardScreen = true;
				}
				rewardForLevel = levelNames[2];
				lstLevelGiftDetails.Add (new LevelGiftEventRewards (levelNames [2].TryParseInt (), LevelGiftEventController.GiftboxType.Gold, GetLevelRewards (smallRewards [2].Split (new char[]{ ',' }))));
			}

			#endregion
			if (lstLevelGiftDetails.Count > 0) {
				PlayerPrefs.SetString ("GiftEventLevels", levelNames [0] + "," + levelNames [1] + "," + levelNames [2]);
				GiftEventLevels = levelNames [0] + "," + levelNames [1] + "," + levelNames [2];

				// Only a positive remaining time restarts the countdown and enables
				// CheckIfGiftLevelCompleted.
				DateTime unbiasedTime = GameDataManager.instance.GetEventCompletionTime (GiftEventCompletionTime, "GiftEventCompleteUnbiased");
				DateTime gameunBiasedTime = GameDataManager.instance.GetCurrentTime ();

				TimeSpan timer = unbiasedTime - gameunBiasedTime;

				if (timer.TotalSeconds > 0) {
					Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = timer.TotalSeconds;
					Singleton<LevelGiftEventTimerController>.Instance.StartTimer ();
					doCheckGiftEvent = true;
				}
				else if (!doShowRewardScreen) {
					// Time ran out with no reward waiting, so the close screen is flagged rather
					// than the event being wiped here.
					doShowCloseScreen = true;
				}
			}
			else {
				if (!doShowRewardScreen)
					CallOnGiftTimerComplete ();
			}
		}
	}

	/// <summary>
	/// An empty levelNo falls back to rewardForLevel. Matching compares Level.ToString() text, so
	/// "05" would not match level 5; null is returned when no box matches.
	/// </summary>
	public LevelGiftEventRewards GetCompletedLevelRewardDetails (string levelNo = "")
	{
		int index = -1;

		if (string.IsNullOrEmpty (levelNo))
			index = lstLevelGiftDetails.FindIndex (f => f.Level.ToString () == rewardForLevel);
		else
			index = lstLevelGiftDetails.FindIndex (f => f.Level.ToString () == levelNo);
		if (index > -1)
			return lstLevelGiftDetails [index];

		return null;
	}

	/// <summary>
	/// Turns items such as "Bomb_1" into RewardDetails; Enum.Parse throws on a name not in
	/// GameRewardType, and an item without '_' makes the [1] index throw.
	/// </summary>
	List<RewardDetails> GetLevelRewards (string[] rewards)
	{
		List<RewardDetails> listRewards = new List<RewardDetails> ();

		foreach (var item in rewards) {
			listRewards.Add (new RewardDetails ((GameRewardType)System.Enum.Parse (typeof(GameRewardType), item.Split (new char[]{ '_' })[0]), item.Split (new char[]{ '_' })[1].TryParseInt (1)));
		}

		return listRewards;
	}

	/// <summary>
	/// True when lastGiftLevel is at most 1484: 1484 gives true, 1485 gives false.
	/// </summary>
	bool IsLastGiftLevelInEpisode (int lastGiftLevel)
	{
		if (lastGiftLevel + 1 > 1485)
			return false;
		else
			return true;
	}


	/// <summary>
	/// LevelGiftEventTimerController calls this when its countdown reaches zero with boxes left,
	/// after it sets doShowCloseScreen. The timer-stopped event always fires; the completed event
	/// fires only while boxes remain.
	/// </summary>
	public void OnTimerStopped ()
	{
		if (OnLevelGiftTimerStopped != null)
			OnLevelGiftTimerStopped ();

		if (lstLevelGiftDetails.Count > 0) {
			if (OnLevelGiftEventCompleted != null)
				OnLevelGiftEventCompleted ();
		}
	}

	/// <summary>
	/// Works only while a countdown is active; a finished level that holds a box becomes the
	/// pending reward for the reward screen.
	/// </summary>
	public void CheckIfGiftLevelCompleted (int levelNo)
	{
		if (doCheckGiftEvent) {
			int index = lstLevelGiftDetails.FindIndex (f => f.Level == levelNo);
			if (index > -1) {
				doShowRewardScreen = true;
				rewardForLevel = lstLevelGiftDetails [index].Level.ToString ();
			}
		}
	}

	/// <summary>
	/// Pays out the pending box, adds one to CompletedGifts and removes the box. If boxes remain,
	/// its slot becomes "0" instead of being removed, so InitLevelGiftEvent's indexes still line
	/// up: claiming 28 from "22,28,40" saves "22,0,40". Claiming the last box wipes the event, and
	/// the collected event still receives rewardForLevel because the wipe leaves it alone.
	/// </summary>
	public void ClaimLevelGift ()
	{
		int itemIndex = lstLevelGiftDetails.FindIndex (f => f.Level == rewardForLevel.TryParseInt ());

		if (itemIndex > -1) {
			foreach (var rewardItem in lstLevelGiftDetails[itemIndex].Rewards) {
				GameDataManager.instance.UpdateCollectedRewards (rewardItem.Id, rewardItem.Value);
			}

			int giftCount = PlayerPrefs.GetInt ("CompletedGifts", 0);

			giftCount++;
			PlayerPrefs.SetInt ("CompletedGifts", giftCount);

			lstLevelGiftDetails.RemoveAt (itemIndex);

			if (lstLevelGiftDetails.Count == 0) {
				CallOnGiftTimerComplete ();
			} else {
				string[] giftEventLevels = GiftEventLevels.Split (new char[]{ ',' });
				string giftLevels = string.Empty;
				for (int i = 0; i < giftEventLevels.Length; i++)
				{
					if (giftEventLevels [i] == rewardForLevel)  // Remove rewards giftbox
						giftEventLevels [i] = "0";

					if (giftLevels == string.Empty)
						giftLevels = giftEventLevels [i];
					else
						giftLevels = giftLevels + "," + giftEventLevels [i];
				}
				
				GiftEventLevels = giftLevels;
				PlayerPrefs.SetString ("GiftEventLevels", GiftEventLevels);
			}

			if (OnLevelGiftCollected != null) {
				OnLevelGiftCollected (rewardForLevel);
			}
		}
	}

	/// <summary>
	/// Clears the stored levels and rewards and every in-memory field and flag, but not the saved
	/// completion-time keys. Setting RemainingTime to 0 does not stop the repeating tick: the next
	/// tick goes below zero, clamps to 0 and cancels, and with the list empty it flags no close
	/// screen. Completion is reported only if CompletedGifts is above zero, and that count is not
	/// reset here.
	/// </summary>
	public void CallOnGiftTimerComplete ()
	{
		PlayerPrefs.SetString ("GiftEventLevels", string.Empty);
		PlayerPrefs.SetString ("GiftEventRewards", string.Empty);
		
		lstLevelGiftDetails = new List<LevelGiftEventRewards> ();
		
		GiftEventCompletionTime = string.Empty;
		GiftEventLevels = string.Empty;
		GiftEventRewards = string.Empty;
		
		doCheckGiftEvent = false;

		doShowCloseScreen = false;
		doShowRewardScreen = false;
		doShowStartScreen = false;
		
		Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = 0;

		// LevelGiftEventScreen closes itself on this event.
		if (OnLevelGiftTimerStopped != null)
			OnLevelGiftTimerStopped ();

        if (PlayerPrefs.GetInt("CompletedGifts", 0) > 0) {

            DataBaseManager.instance.UpdateGiftEventCompleteUser(PlayerPrefs.GetString("GiftEventId", "0"), false);
        }
	}

	public bool CheckIfGiftLevel (int levelNo)
	{
		int index = lstLevelGiftDetails.FindIndex (f => f.Level == levelNo);
		if (index > -1)
			return true;

		return false;
	}
}

/// <summary>
/// One gift box: its target level, its tier and the rewards it grants.
/// </summary>
[Serializable]
public class LevelGiftEventRewards
{
	public int Level;
	public LevelGiftEventController.GiftboxType GiftType;
	public List<RewardDetails> Rewards = new List<RewardDetails> ();

	public LevelGiftEventRewards (int _level, LevelGiftEventController.GiftboxType _type, List<RewardDetails> _rewards)
	{
		Level = _level;
		GiftType = _type;
		Rewards = _rewards;
	}
}
