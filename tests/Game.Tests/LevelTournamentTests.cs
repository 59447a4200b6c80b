/*
 * Drives the level tournament end to end through a scripted Session. Each test seeds save files
 * and a server table row with Event, boots, plays taps and waits, and then checks the shown UI
 * trees, static game state and PlayerPrefs. Win and Complete skip real play: one lowers the order
 * count, the other writes scores straight into the event-level data, so later checks see a won
 * level or a finished event. The tests read and write process-wide statics and singletons, and the
 * InProcess collection keeps xUnit from running them in parallel with its other members.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 15: the level tournament (job 11): start, event map, boost screen, repeat rounds, restore, closing.</summary>
[Collection ("InProcess")]
public class LevelTournamentTests
{
	/// <summary>
	/// UI path prefix of the five-level event map's nodes; a node name such as Level-1 is appended
	/// to it for show commands and lookups.
	/// </summary>
	const string Map5 = "EpisodeScreen-Content-1-Level_5/EpisodeContainer/LevelContainer/";

	/// <summary>A player at that level with those coins, no startup offer or daily reward due, and a running event row of that type.</summary>
	static Session Event (string type, int level = 15, int coins = 100)
	{
		// The event ends 72 hours from now, so it is running at boot; the restore test expects the
		// timer to stay between 71 and 72 hours because of this.
		string end = DateTime.Now.AddHours (72).ToString ("yyyy-MM-dd HH:mm:ss");
		// The prefs mark a purchase as done, the update popup as seen and today's daily reward as
		// collected, so boot leads straight to the tournament popup. GameData gives the coins, 5
		// lives and eleven power rows with count 0, so any booster a test uses is paid for with
		// coins.
		return new Session ().Levels (level)
			.Write ("PlayerPrefs.json", "{\"AnyInAppDone\": 1, \"AppUpdated_Christmas_1.0.0\": 1, \"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + "}")
			.Write ("GameData.xml", "<GameData Coins=\"" + coins + "\" Energy=\"5\">" + string.Concat (new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }.Select (i => "<Power id=\"" + i + "\" status=\"1\" count=\"0\" />")) + "</GameData>")
			.Write ("dynamodb/bp_level_tournament.json", "[{\"Id\": 7, \"StartDate\": \"2024-05-01 00:00:00\", \"EndDate\": \"" + end + "\", \"EventType\": \"" + type + "\", \"Rewards\": \"Coin_50,InfiniteLife_2\"}]");
	}

	/// <summary>The slot's first levels fix their start: this swap makes a run of the order's candy, here enough to win.</summary>
	static void Win (Session session)
	{
		// Lowering the first order to 3 makes the single swap below meet it; the wait lets the
		// board settle and the level end.
		GamePlay.instance.orderCount [0] = 3;
		session.Settle ("tap Block-0-2", "tap Block-1-2", "wait 3");
	}

	/// <summary>
	/// Runs one show command and returns only that command's part of the log.
	/// </summary>
	static string Show (Session session, string path)
	{
		return Session.Shown (session.Do ("show " + path), "show " + path);
	}

	[Fact]
	public void TheStartPopupOpensTheEventMapWhoseLevelsAreBoostedPlayedWonAndQuit ()
	{
		using (var session = Event ("Level_5")) {
			// OK on the start popup opens the event map; Level-1 opens its boost screen, where
			// Power_9 is bought before Play.
			string log = session.Boot ().Do ("wait 12", "show LevelTournament_5_Start", "tap btn-ok", "wait 4", "show " + Map5 + "Level-1",
				"tap Level-1", "wait 2", "show ObjectiveContainer", "tap Power_9", "wait 1", "show Power_9", "tap btn-Play", "wait 4");
			// The start popup shows the seeded reward row Coin_50,InfiniteLife_2, as a 50 and a 2
			// hr label.
			Assert.Contains ("Text \"50\"", Session.Shown (log, "show LevelTournament_5_Start"));
			Assert.Contains ("Text \"2 hr\"", Session.Shown (log, "show LevelTournament_5_Start"));
			Assert.Contains ("enable [level-current]", Session.Shown (log, "show " + Map5 + "Level-1"));
			Assert.Contains ("txt-Count \"x11\"", Session.Shown (log, "show ObjectiveContainer"));
			Assert.Contains ("Check", Session.Shown (log, "show Power_9"));
			// 100 starting coins less the 25 the test expects the Power_9 booster to cost.
			Assert.Equal (75, GameController.Coins);

			Win (session);
			// Winning level 1 shows the tournament's level-complete popup, and btn-next there
			// starts level 2 straight away.
			Assert.NotNull (GameObject.Find ("LevelTournament10_LevelComplete"));
			session.Do ("tap btn-next", "wait 8", "tap btn-Play", "wait 4");
			Win (session);
			// Two back buttons and the device back key leave level 2 for the main map, and the
			// event button reopens the event map, where progress has reached level 3.
			session.Do ("tap btn-back", "wait 8", "tap btn-back", "wait 4", "back", "wait 1", "tap Level5Event-container", "wait 8");
			Assert.Contains ("enable [level-current]", Show (session, Map5 + "Level-3"));

			// Quitting level 3 through back and confirming with yes counts as a failure.
			session.Do ("tap Level-3", "wait 2", "tap btn-Play", "wait 4", "back", "wait 2", "tap btn-yes", "wait 2");
			Assert.NotNull (GameObject.Find ("LevelTournament_LevelFailed"));
			session.Do ("tap btn-menu", "wait 8");
			// After the failure the map's current-level particle sits on Level-1 again, so a
			// failed level sends the run back to its start.
			Assert.Contains ("current-particle", Show (session, Map5 + "Level-1"));
		}
	}

	[Fact]
	public void AfterTheRewindOfAFailedFiveLevelEventRetryAndTheMapOpenLevelOnesBoostScreen ()
	{
		using (var session = Event ("Level_5")) {
			session.Boot ().Do ("wait 12", "tap btn-ok", "wait 4", "tap Level-1", "wait 2", "tap btn-Play", "wait 4");
			Win (session);
			session.Do ("tap btn-next", "wait 8", "tap btn-Play", "wait 4");
			Win (session);
			// Level 3 is quit and confirmed as failed, then retried; the retry opens level 1's
			// boost screen, not level 3's, because the failure rewound the event.
			session.Do ("tap btn-next", "wait 8", "tap btn-Play", "wait 4", "back", "wait 2", "tap btn-yes", "wait 2", "tap btn-retry", "wait 10");
			Assert.Contains ("txt-Count \"x11\"", Show (session, "LevelTournament_5_Boost/PopUpBox/objectives"));
			// Closing the boost screen and tapping Level-1 opens the same boost screen, and the
			// current event level number is back to 1.
			session.Do ("tap btn-close", "wait 3", "tap Level-1", "wait 3");
			Assert.Contains ("txt-Count \"x11\"", Show (session, "LevelTournament_5_Boost/PopUpBox/objectives"));
			Assert.Equal ("1", Constants.CurrentEventLevelNo);
		}
	}

	[Fact]
	public void BoostersBoughtOnTheBoostScreenAreOnTheBoardOnceTheLevelOpens ()
	{
		// The player is at level 20 with the default 100 coins.
		using (var session = Event ("Level_5", 20)) {
			session.Boot ().Do ("wait 12", "tap btn-ok", "wait 4", "tap Level-1", "wait 2", "tap Power_7", "wait 1", "tap Power_8", "wait 1", "tap btn-Play", "wait 4");
			// Collects the candy tag of every block across all board rows.
			var tags = GamePlay.instance._BlockList.SelectMany (l => l).Select (b => b._Candy.tag).ToList ();
			// The test expects the two bought boosters to show as 25 moves and as exactly one
			// candy tagged 1 or 2 and one tagged 3.
			Assert.Contains ("txt-Moves \"25\"", Show (session, "Moves-Container"));
			Assert.Equal (1, tags.Count (t => t == "1" || t == "2"));
			Assert.Equal (1, tags.Count (t => t == "3"));
			// Once the boosters are on the board, the list of booster data to send is empty.
			Assert.Empty (LevelTournament_Boost.powerDataToSend);
		}
	}

	[Fact]
	public void AfterARestartTheEventButtonShowsTheLevelsLeft ()
	{
		using (var session = Event ("Level_5")) {
			session.Run ("wait 12", "tap btn-ok", "wait 4");
			// The file is written between two runs to stand for a restart. Both rows have status
			// 1, but only level 1 has a score and rating.
			session.Write ("EventLevels.xml", "<EventLevels><level id=\"1\" category=\"Level_5\" status=\"1\" score=\"1300\" ratings=\"1\" retry=\"0\" /><level id=\"2\" category=\"Level_5\" status=\"1\" score=\"0\" ratings=\"0\" retry=\"0\" /></EventLevels>");
			// The button reads 4 of 5 levels left, so the row with score 0 is not counted as
			// passed.
			Assert.Contains ("txt-levels \"4 Level Left\"", Session.Shown (session.Run ("wait 12", "show Level5Event-container"), "show Level5Event-container"));
		}
	}

	[Fact]
	public void TooFewCoinsOpenTheShopAndTheSlotFollowsTheProgress ()
	{
		// A Level_10 event for a player at level 60 with 5 coins, too few for a booster.
		using (var session = Event ("Level_10", 60, 5)) {
			session.Boot ().Do ("wait 12");
			// For a level-60 player the saved details begin with the type and the numbers 10 and
			// 2; at level 15 the slot lookup below gives 1, so the slot depends on the unlocked
			// level.
			Assert.StartsWith ("Level_10:10:2:", PlayerPrefs.GetString ("LevelTournamentDetails"));
			session.Do ("tap btn-ok", "wait 4", "tap Level-1", "wait 2", "tap Power_8", "wait 1");
			// Buying Power_8 with 5 coins opens the shop instead of the boost screen and takes no
			// coins.
			Assert.NotNull (GameObject.Find ("ShopScreen"));
			Assert.Null (GameObject.Find ("LevelTournament_10_Boost"));
			Assert.Equal (5, GameController.Coins);

			// Setting the unlocked level directly lets the slot lookup be checked without another
			// boot.
			GameController.LastUnlockedLevel = 15;
			Assert.Equal ("1", TournamentManager.Instance.GetNewLevelSlotId (TournamentTypes.Level_5));
		}
	}

	[Fact]
	public void AFinishedEventQueuesARepeatRoundOnlyWithTimeLeftAndFewerThanThreeRounds ()
	{
		using (var session = Event ("Level_5")) {
			session.Boot ().Do ("wait 12", "tap btn-ok", "wait 4");
			// The first finish grants the Coin_50 reward (100 to 150), counts one repeat round and
			// picks five distinct random levels for it.
			Complete ();
			Assert.Equal (1, TournamentManager.Instance.RepeatModeCount);
			Assert.Equal (150, GameController.Coins);
			Assert.Equal (5, TournamentManager.Instance.RandomlevelDetails.Values.Distinct ().Count ());
			// The repeat timer is expected to sit in this narrow window just after the finish.
			Assert.InRange (LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat, 8900, 8940);
			// While a repeat round is queued, the event button opens the rematch popup.
			session.Do ("tap Level5Event-container", "wait 1");
			Assert.NotNull (GameObject.Find ("LevelTournament_5_Rematch"));

			// A reboot keeps the same five random levels.
			session.Boot ().Do ("wait 12");
			Assert.Equal (5, TournamentManager.Instance.RandomlevelDetails.Values.Distinct ().Count ());
			// Forcing the repeat timer to 2 seconds and waiting 3 lets it run out. The repeat key
			// is removed, a new Level_5 round is saved, and its start popup opens.
			LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat = 2;
			session.Do ("wait 3");
			Assert.False (PlayerPrefs.HasKey ("LevelTournamentDetails_Repeat"));
			Assert.StartsWith ("Level_5:5:1:", PlayerPrefs.GetString ("LevelTournamentDetails"));
			Assert.NotNull (GameObject.Find ("LevelTournament_5_Start"));

			session.Do ("tap btn-close", "wait 1");
			// At three rounds no repeat is queued. Finishing now clears the active tournaments and
			// removes the event button, and the main timer's end then runs without an exception in
			// the log.
			TournamentManager.Instance.RepeatModeCount = 3;
			Complete ();
			Assert.False (PlayerPrefs.HasKey ("LevelTournamentDetails_Repeat"));
			Assert.Empty (TournamentManager.Instance.CurrentActiveTournaments);
			Assert.Null (GameObject.Find ("Level5Event-container"));
			LevelTournamentTimer.Instance.RemainingTime = 2;
			Assert.DoesNotContain ("Exception", session.Do ("wait 3"));
		}
	}

	/// <summary>All five event levels passed, then the event map: its complete popup, closed with OK.</summary>
	static void Complete ()
	{
		// Starts the tournament levels, then gives each of the five Level_5 event levels a score
		// of 3000, creating its node where none exists.
		LevelTournamentManager.Instance.StartTournamentLevels ();
		for (int i = 1; i <= 5; i++)
			(GameDataManager.instance.GetEventlevelNode (i, "Level_5") ?? GameDataManager.instance.CreateEventLevelNode (i, 1, "Level_5")).SetAttributeValue ("score", 3000);
		// Reloads the event details from the edited nodes before the map's StateManager coroutine
		// is restarted; the coroutine then shows the complete popup.
		GameDataManager.instance.GetEventLevelDetails ("Level_5");
		EpisodeScreenManager.instance.StartCoroutine ("StateManager");
		Player.Execute ("wait 8");
		Assert.NotNull (GameObject.Find ("LevelTournament_5_Complete"));
		Player.Execute ("tap btn-ok");
		Player.Execute ("wait 3");
	}

	[Fact]
	public void ARestartRestoresTheRunningEventWithItsDatesItsTimeCountsOnceOutOfFocusAndItsEndShowsTheClosedPopup ()
	{
		using (var session = Event ("Level_5")) {
			// The first run saves the event locally. Deleting the server table afterwards shows
			// that the reboot restores the event, with its start date, from local data alone.
			session.Run ("wait 12");
			System.IO.File.Delete (System.IO.Path.Combine (session.DataDir, "dynamodb/bp_level_tournament.json"));
			session.Boot ().Do ("wait 12");
			Assert.NotNull (GameObject.Find ("Level5Event-container"));
			// About 72 hours remain, from the end date set in Event.
			Assert.InRange (LevelTournamentTimer.Instance.RemainingTime, 71 * 3600, 72 * 3600);
			Assert.Equal ("2024-05-01 00:00:00", LevelTournamentManager.Instance.CurrentTournamentDetails.startTime);

			// Focus lost without a pause: the ticks go on, and focus back takes nothing more off.
			double left = LevelTournamentTimer.Instance.RemainingTime;
			// SendMessage calls the timer's OnApplicationFocus handler directly, as losing focus
			// would.
			LevelTournamentTimer.Instance.SendMessage ("OnApplicationFocus", false);
			session.Do ("wait 10");
			LevelTournamentTimer.Instance.SendMessage ("OnApplicationFocus", true);
			// Ten seconds of waiting took 9 to 11 seconds off, which allows for frame timing.
			Assert.InRange (left - LevelTournamentTimer.Instance.RemainingTime, 9, 11);

			session.Do ("tap Level5Event-container", "wait 4");
			// The timer runs out while the event map is open.
			LevelTournamentTimer.Instance.RemainingTime = 2;
			session.Do ("wait 3");
			// The closed popup shows the level-5 image. Closing it leaves no running level
			// tournament name and returns to the main map.
			Assert.Contains ("img-level5", Show (session, "LevelTournament_Closed"));
			session.Do ("tap btn-close", "wait 4");
			Assert.Equal (string.Empty, TournamentManager.Instance.GetCurrentRunningLevelTournamentName ());
			Assert.NotNull (GameObject.Find ("EpisodeScreen-Content-1"));
		}
	}
}
