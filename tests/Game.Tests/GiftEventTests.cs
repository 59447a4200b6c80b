/*
 * Checks the level gift event from its table row through the start popup, the boxes on the map,
 * the countdown, the box info, the winner popup, the claims and the close. Row builds one current
 * event whose end lies the given number of hours ahead. Its Rewards hold three semicolon-separated
 * groups, one per box: Coin_50 for the first, Wrap_1 and OnFire_1 for the second, and Coin_100,
 * Movesplus_1 and Swap_1 for the third. Prefs can add a saved event, so a test can start in the
 * middle of one. GiftEventLevels lists the three box levels; a claimed box turns to 0, and an
 * empty value means the event has ended.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Issue 14: the level gift event (job 10): assignment, start popup, boxes, timer, box info, winner and claim, close.</summary>
[Collection ("InProcess")]
public class GiftEventTests
{
	const string Node = "EpisodeScreen-Content-1/EpisodeContainer/LevelContainer/Level-";
	const string Rewards = "Coin_50;Wrap_1,OnFire_1;Coin_100,Movesplus_1,Swap_1";

	/// <summary>A current event of the stand-in table; with caps "2_3", "7_8", "15_16" the boxes lie 2, 7 and 15 levels ahead.</summary>
	static string Row (double hoursLeft)
	{
		return "[{\"Id\": 3, \"StartDate\": \"2024-01-01 00:00:00\", \"EndDate\": \"" + DateTime.Now.AddHours (hoursLeft).ToString ("yyyy-MM-dd HH:mm:ss") +
			"\", \"Level_CapLimit_1\": \"2_3\", \"Level_CapLimit_2\": \"7_8\", \"Level_CapLimit_3\": \"15_16\", \"Rewards\": \"" + Rewards + "\"}]";
	}

	/// <summary>Today's daily reward taken (its popup would come first); with levels, a saved event.</summary>
	static string Prefs (string levels = "")
	{
		// An empty levels argument adds no event members; otherwise the saved event ends two days
		// from now, apart from the table's own end date.
		return "{\"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year +
			(levels == "" ? "" : ", \"GiftEventId\": \"3\", \"GiftEventLevels\": \"" + levels + "\", \"GiftEventRewards\": \"" + Rewards +
			"\", \"GiftEventCompleteTime\": \"" + DateTime.Now.AddDays (2).ToString ("yyyy-MM-dd HH:mm:ss") + "\"") + "}";
	}

	[Fact]
	public void ACurrentEventShowsItsBoxLevelsDropsTheBoxesAndCountsDown ()
	{
		using (var session = new Session ().Levels (15)) {
			session.Write ("dynamodb/bp_gift_tournament_details.json", Row (72)).Write ("PlayerPrefs.json", Prefs ());
			// The first show of Level-18 comes before the last two-second wait and the second show
			// comes after it, so the two timer readings can be compared.
			string log = session.Run ("wait 12", "show LevelGiftEventStart", "tap btn-ok", "wait 5",
				"drag EpisodeContainer 0 -1000", "wait 2", "show " + Node + "18", "wait 2", "show " + Node + "18", "tap LevelGiftBox_Silver-22", "wait 1", "show LevelGiftEventScreen");
			// With 15 levels, the start popup names 18, 23 and 31 as the box levels.
			Assert.Matches ("txt-gift1 \"Level 18\"\\s+txt-gift2 \"Level 23\"\\s+txt-gift3 \"Level 31\"", Session.Shown (log, "show LevelGiftEventStart"));
			string box = Session.Shown (log, "show " + Node + "18");
			Assert.Contains ("LevelGiftBox_Wood-17 [gift-box-wood]", box);
			// A 72-hour event shows 71:5x:xx after the first seconds of play.
			Assert.Matches ("txt-timer \"71:5\\d:\\d\\d\"", box);
			// Shown reads the latest matching show, so cutting the log before the final wait gives
			// the earlier reading; the two must differ because the timer moved.
			Assert.NotEqual (box, Session.Shown (log.Substring (0, log.LastIndexOf ("> wait 2")), "show " + Node + "18"));
			Assert.Matches ("Wrap\\s+Image\\s+Text \"1\"\\s+OnFire\\s+Image\\s+Text \"1\"", Session.Shown (log, "show LevelGiftEventScreen"));
			string table = session.Read ("dynamodb/bp_gift_tournament_details.json");
			// The assignment adds one user to the table's TotalUsers, and the box tap counts one
			// GiftButtonClick.
			Assert.Contains ("\"TotalUsers\":1", table);
			Assert.Contains ("\"GiftButtonClick\":1", table);
		}
	}

	[Fact]
	public void WinningABoxsLevelOpensTheWinnerOnTheMapAndGrantsItsRewards ()
	{
		using (var session = new Session ()) {
			session.Write ("PlayerPrefs.json", Prefs ("1,22,30")).Boot ().Do ("wait 12", "back", "wait 1", "tap Level-1", "wait 1", "tap btn-Play", "wait 2");
			GamePlay.instance.orderCount [0] = 3;
			string log = session.Settle ("tap Block-0-2", "tap Block-1-2", "wait 6", "tap btn-map", "wait 8", "show LevelGiftEventWinner", "prefs GiftEventLevels");
			Assert.Contains ("Giftbox-1 [gift-box-wood]", Session.Shown (log, "show LevelGiftEventWinner"));
			// Winning level 1, the first box's level, zeroes that entry, and the first box grants
			// its 50 coins.
			Assert.Contains ("GiftEventLevels = 0,22,30", log);
			Assert.Contains ("Coins=\"50\"", session.Read ("GameData.xml"));
		}
	}

	[Fact]
	public void NoEventBelowTheMinimumLevelOrWithLessThanTwoHoursLeft ()
	{
		// Level 10 is below the event's minimum level, and one hour left is under the two-hour
		// limit; either case must keep the player out of the event.
		foreach (var (level, hours) in new[] { (10, 72.0), (15, 1.0) })
			using (var session = new Session ().Levels (level)) {
				session.Write ("dynamodb/bp_gift_tournament_details.json", Row (hours)).Write ("PlayerPrefs.json", Prefs ());
				string log = session.Run ("wait 12", "show LevelGiftEventStart", "prefs GiftEventLevels");
				Assert.Contains ("no active object LevelGiftEventStart", log);
				Assert.DoesNotContain ("GiftEventLevels = 1", log);
				Assert.DoesNotContain ("TotalUsers", session.Read ("dynamodb/bp_gift_tournament_details.json"));
			}
	}

	[Fact]
	public void APassedBoxIsClaimedAtLaunchOnlyTheHighestOneAndTheLastEndsTheEvent ()
	{
		using (var session = new Session ().Levels (24)) {
			session.Write ("dynamodb/bp_gift_tournament_details.json", Row (72)).Write ("PlayerPrefs.json", Prefs ("18,23,31"));
			// At level 24 the boxes at 18 and 23 are both passed; only the higher one, the silver
			// box, is shown and claimed, yet both entries become 0.
			string log = session.Run ("wait 12", "show LevelGiftEventWinner", "tap btn-claim", "wait 1", "prefs GiftEventLevels");
			Assert.Contains ("Giftbox-2 [gift-box-silver]", Session.Shown (log, "show LevelGiftEventWinner"));
			Assert.Contains ("GiftEventLevels = 0,0,31", log);
			string data = session.Read ("GameData.xml");
			// The silver box's group holds no coins, only the two powers checked next.
			Assert.Contains ("Coins=\"0\"", data);
			Assert.Contains ("<Power id=\"1\" status=\"1\" count=\"1\" />", data);
			Assert.Contains ("<Power id=\"9\" status=\"1\" count=\"1\" />", data);

			// Moving to level 32 passes the last box; its claim empties GiftEventLevels and counts
			// one Total_Completed in the table.
			session.Levels (32);
			log = session.Run ("wait 12", "show LevelGiftEventWinner", "tap btn-claim", "wait 1", "prefs GiftEventLevels");
			Assert.Contains ("Giftbox-3 [gift-box-gold]", Session.Shown (log, "show LevelGiftEventWinner"));
			Assert.Contains ("GiftEventLevels = \n", log);
			data = session.Read ("GameData.xml");
			Assert.Contains ("Coins=\"100\"", data);
			Assert.Contains ("<Power id=\"7\" status=\"1\" count=\"1\" />", data);
			Assert.Contains ("\"Total_Completed\":1", session.Read ("dynamodb/bp_gift_tournament_details.json"));
		}
	}

	[Fact]
	public void WhenTheTimeRunsOutTheClosePopupEndsTheEventAndTheBoxesLeave ()
	{
		using (var session = new Session ().Levels (15)) {
			session.Write ("dynamodb/bp_gift_tournament_details.json", Row (72)).Write ("PlayerPrefs.json", Prefs ("17,22,30"));
			session.Boot ().Do ("wait 12", "back", "wait 1");
			Transform nodes = EpisodeScreenManager.instance._container_episodeLevel;
			Assert.True (nodes.Find ("Level-18/LevelGiftBox_Wood-17") != null);
			// Setting the remaining time to 2 seconds lets the timer run out within the next
			// three-second wait.
			LevelGiftEventTimerController.Instance.RemainingTime = 2;
			string log = session.Do ("wait 3", "show LevelGiftEventClose", "prefs GiftEventLevels");
			Assert.DoesNotContain ("no active object LevelGiftEventClose", log);
			Assert.Contains ("GiftEventLevels = \n", log);
			// Once the event ends, the box under Level-18 must be gone from the map.
			Assert.True (nodes.Find ("Level-18/LevelGiftBox_Wood-17") == null);
		}
	}
}
