/*
 * Checks how a level ends: a win and its result screen, running out of moves or time, quitting
 * with back, replaying a finished level, and the rescue offered in an event level. Each test boots
 * in process and reaches a level through taps. It then forces the outcome by writing GamePlay
 * fields such as orderCount and moveCounter before Swap makes the one scripted move. Results are
 * read from the scene, from GameController and from the saved LevelData.xml or EventLevels.xml.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 10: the end of a level (jobs 4 and 5): win, out of moves, quit, and the result screens.</summary>
[Collection ("InProcess")]
public class LevelEndTests
{
	const string Nodes = "EpisodeScreen-Content-1/EpisodeContainer/LevelContainer/";
	static readonly string Today = "{\"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + "}";

	/// <summary>
	/// Boots on the map, closes the special mode's popup and plays level 1 (its file fixes the board:
	/// Block-0-2 and Block-1-2 swap into three Candy_1).
	/// </summary>
	static Session PlayLevel1 (Session session)
	{
		session.Write ("PlayerPrefs.json", Today).Boot ().Do ("wait 12", "back", "wait 1", "tap Level-1", "wait 1", "tap btn-Play", "wait 2");
		return session;
	}

	static string Swap (Session session)
	{
		return session.Settle ("tap Block-0-2", "tap Block-1-2", "wait 6");
	}

	[Fact]
	public void WinningLevel1ShowsTheResultThenTheMapUnlocksLevel2AndKeepsIt ()
	{
		using (var session = PlayLevel1 (new Session ())) {
			// An order of 3 is met by the swap's three candies, so this one move wins the level.
			GamePlay.instance.orderCount [0] = 3;
			Swap (session);
			Assert.True (GameObject.Find ("LevelComplete") != null);
			Assert.Null (GameObject.Find ("GamePlay"));
			session.Do ("tap btn-map", "wait 8");
			Assert.Equal (2, GameController.LastUnlockedLevel);
			Vector3 marker = GameObject.Find (Nodes + "MovingObject").transform.position;
			// The moving marker must sit at Level-2's height, which shows it travelled to the
			// newly unlocked level.
			Assert.Equal (GameObject.Find (Nodes + "Level-2").transform.position.y, marker.y);
			Assert.True (GameObject.Find (Nodes + "Level-1/Level-Content/enable/star/1") != null);

			session.Boot ();
			Assert.Equal (2, GameController.LastUnlockedLevel);
			Assert.Contains ("<level id=\"2\"", session.Read ("LevelData.xml"));
		}
	}

	[Fact]
	public void OutOfMovesShowsTheFailedScreenAndRetryPlaysTheLevelAgainThroughItsPopup ()
	{
		using (var session = PlayLevel1 (new Session ())) {
			// One move left and an order of 99 that cannot be met make this swap the last move, so
			// the level fails.
			GamePlay.instance.moveCounter = 1;
			GamePlay.instance.orderCount [0] = 99;
			Swap (session);
			Assert.True (GameObject.Find ("LevelFailed") != null);
			session.Do ("tap btn-retry", "wait 1");
			// Retry goes through the loading indicator, which records levelFailed as the screen it
			// came from.
			Assert.Equal ("levelFailed", GameObject.Find ("Loading_indicator_boost").GetComponent<LoadingIndicator> ().LastScreen);
			session.Do ("tap btn-Play", "wait 2");
			Assert.True (GameObject.Find ("GamePlay") != null);
			Assert.Null (GameObject.Find ("LevelFailed"));
			// The replay starts over with a full 20 moves and records the retry in LevelData.xml.
			Assert.Equal (20, GamePlay.instance.moveCounter);
			Assert.Contains ("retry=\"1\"", session.Read ("LevelData.xml"));
		}
	}

	[Fact]
	public void BackDuringPlayAsksToQuitAndYesReturnsToTheMap ()
	{
		using (var session = PlayLevel1 (new Session ())) {
			session.Do ("back", "wait 2");
			Assert.True (GameObject.Find ("LevelTournament_QuitConfirmLevel") != null);
			// No closes the confirm popup and leaves play running; yes, further below, returns to
			// the map.
			session.Do ("tap btn-no", "wait 1");
			Assert.Null (GameObject.Find ("LevelTournament_QuitConfirmLevel"));
			Assert.True (GameObject.Find ("GamePlay") != null);
			session.Do ("back", "wait 2", "tap btn-yes", "wait 2");
			Assert.True (GameObject.Find ("EpisodeScreen") != null);
			Assert.Null (GameObject.Find ("GamePlay"));
		}
	}

	[Fact]
	public void AReplayedLevelKeepsItsBestScoreUnlocksNothingAndNextOpensTheNextLevel ()
	{
		// Levels(3, 5000) seeds three levels with a best score of 5000, so the win keeps that
		// score and unlocks no level 4.
		using (var session = PlayLevel1 (new Session ().Levels (3, 5000))) {
			GamePlay.instance.orderCount [0] = 3;
			Swap (session);
			Assert.True (GameObject.Find ("LevelComplete") != null);
			Assert.Equal (3, GameController.LastUnlockedLevel);
			Assert.Contains ("<level id=\"1\" status=\"1\" score=\"5000\"", session.Read ("LevelData.xml"));
			Assert.DoesNotContain ("<level id=\"4\"", session.Read ("LevelData.xml"));
			session.Do ("tap btn-next", "wait 1");
			Assert.Equal ("levelComplete", GameObject.Find ("Loading_indicator_boost").GetComponent<LoadingIndicator> ().LastScreen);
			// Next on level 1's result sets LevelNo to 2.
			Assert.Equal ("2", Constants.LevelNo);
		}
	}

	/// <summary>A player at level 15 with those coins and a running 10-level event plays the event's level 1.</summary>
	static Session EventLevel (int coins)
	{
		string end = DateTime.Now.AddHours (72).ToString ("yyyy-MM-dd HH:mm:ss");
		// Replace splices two extra members into Today, right after the opening brace.
		Session session = new Session ().Levels (15).Write ("PlayerPrefs.json", Today.Replace ("{", "{\"AnyInAppDone\": 1, \"AppUpdated_Christmas_1.0.0\": 1, "))
			.Write ("GameData.xml", "<GameData Coins=\"" + coins + "\" Energy=\"5\" />")
			.Write ("dynamodb/bp_level_tournament.json", "[{\"Id\": 7, \"StartDate\": \"2024-05-01 00:00:00\", \"EndDate\": \"" + end + "\", \"EventType\": \"Level_10\", \"Rewards\": \"Coin_50\"}]");
		session.Boot ().Do ("wait 12", "tap btn-ok", "wait 4", "tap Level-1", "wait 2", "tap btn-Play", "wait 3");
		return session;
	}

	[Fact]
	public void TooFewCoinsForTheRescueOpenTheShopWhoseCloseBringsTheRescueBackAndClosedTheLevelFails ()
	{
		using (var session = EventLevel (5)) {
			OutOfMoves (session);
			// With only 5 coins the rescue cannot be bought, so the shop opens and records the
			// rescue as the screen to return to.
			session.Do ("tap btn-rescue", "wait 2");
			Assert.Null (GameObject.Find ("LevelTournament_Rescue"));
			Assert.Equal ("LevelTournament_Rescue", GameObject.Find ("ShopScreen").GetComponent<s_ShopScreen> ().LastOpenedScreen);

			session.Do ("back", "wait 1");
			Assert.Null (GameObject.Find ("ShopScreen"));
			Assert.True (GameObject.Find ("LevelTournament_Rescue") != null);
			session.Do ("tap btn-close", "wait 1");
			Assert.True (GameObject.Find ("LevelTournament_LevelFailed") != null);
			// Nothing was spent, so the 5 coins remain.
			Assert.Equal (5, GameController.Coins);
		}
	}

	[Fact]
	public void ATimeLevelCountsItsSecondsDownAndRunningOutFailsIt ()
	{
		using (var session = new Session ().Levels (7).Write ("PlayerPrefs.json", Today)) {
			session.Boot ().Do ("wait 12", "tap Level-7", "wait 1", "tap btn-Play", "wait 2");
			TextMesh time = GameObject.Find ("GamePlay/GamePlayUI/Moves-Container/txt-Moves").GetComponent<TextMesh> ();
			// On a time level the moves counter holds seconds, so after a five-second wait it must
			// read 5 less.
			int left = int.Parse (time.text);
			session.Do ("wait 5");
			Assert.Equal (left - 5, int.Parse (time.text));
			// Waiting out the remaining seconds fails the level, which is saved with score 0, no
			// stars and one retry.
			session.Do ("wait " + left);
			Assert.True (GameObject.Find ("LevelFailed") != null);
			Assert.Contains ("<level id=\"7\" status=\"1\" score=\"0\" ratings=\"0\" retry=\"1\"", session.Read ("LevelData.xml"));
		}
	}

	/// <summary>Every cell a plain candy in a pattern no swap matches, but Block-0-2 and Block-1-2 swap into three Candy_3.</summary>
	static void OneRun ()
	{
		var cells = GamePlay.instance._BlockList;
		for (int i = 0; i < cells.Count; i++)
			for (int j = 0; j < cells [i].Count; j++) {
				// Cells (0,0), (0,1) and (1,2) get colour 3, because for them exactly one of i ==
				// 0 and j == 2 holds. Every other cell gets 1 + (i + 2j) % 4, so (1,0) gets 2,
				// (0,2) gets 1 and (2,0) gets 3.
				int colour = i < 2 && j < 3 && (i == 0) != (j == 2) ? 3 : 1 + (i + 2 * j) % 4;
				cells [i] [j]._Candy.name = "Candy_" + colour;
				cells [i] [j]._Candy.tag = "0";
			}
	}

	static void OutOfMoves (Session session)
	{
		GamePlay.instance.moveCounter = 1;
		GamePlay.instance.orderCount [0] = 99;
		OneRun ();
		Swap (session);
		// In an event level, running out of moves opens the rescue popup instead of the failed
		// screen.
		Assert.True (GameObject.Find ("LevelTournament_Rescue") != null);
	}

	[Fact]
	public void AnEventLevelOutOfMovesOffersTheRescueWhoseCoinsBuyFiveMovesAndClosedTheLevelFails ()
	{
		using (var session = EventLevel (100)) {
			OutOfMoves (session);
			session.Do ("tap btn-rescue", "wait 2");
			Assert.Null (GameObject.Find ("LevelTournament_Rescue"));
			Assert.Equal ("5", GameObject.Find ("GamePlay/GamePlayUI/Moves-Container/txt-Moves").GetComponent<TextMesh> ().text);
			// The rescue took 12 of the 100 coins and set the moves to 5.
			Assert.Equal (88, GameController.Coins);

			// Running out a second time offers the rescue again; closing it fails the level and
			// marks a retry in EventLevels.xml.
			OutOfMoves (session);
			session.Do ("tap btn-close", "wait 1");
			Assert.True (GameObject.Find ("LevelTournament_LevelFailed/background/ObjectiveContainer/objBg1") != null);
			Assert.Contains ("retry=\"1\"", session.Read ("EventLevels.xml"));
		}
	}
}
