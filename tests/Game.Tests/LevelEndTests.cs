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
		return session.Do ("tap Block-0-2", "tap Block-1-2", "wait 6");
	}

	[Fact]
	public void WinningLevel1ShowsTheResultThenTheMapUnlocksLevel2AndKeepsIt ()
	{
		using (var session = PlayLevel1 (new Session ())) {
			GamePlay.instance.orderCount [0] = 3;
			Swap (session);
			Assert.True (GameObject.Find ("LevelComplete") != null);
			Assert.Null (GameObject.Find ("GamePlay"));
			session.Do ("tap btn-map", "wait 8");
			Assert.Equal (2, GameController.LastUnlockedLevel);
			Vector3 marker = GameObject.Find (Nodes + "MovingObject").transform.position;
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
			GamePlay.instance.moveCounter = 1;
			GamePlay.instance.orderCount [0] = 99;
			Swap (session);
			Assert.True (GameObject.Find ("LevelFailed") != null);
			session.Do ("tap btn-retry", "wait 1");
			Assert.Equal ("levelFailed", GameObject.Find ("Loading_indicator_boost").GetComponent<LoadingIndicator> ().LastScreen);
			session.Do ("tap btn-Play", "wait 2");
			Assert.True (GameObject.Find ("GamePlay") != null);
			Assert.Null (GameObject.Find ("LevelFailed"));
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
			session.Do ("tap btn-no", "wait 1");
			Assert.Null (GameObject.Find ("LevelTournament_QuitConfirmLevel"));
			Assert.True (GameObject.Find ("GamePlay") != null);
			session.Do ("back", "wait 2", "tap btn-yes", "wait 2");
			Assert.True (GameObject.Find ("EpisodeScreen") != null);
			Assert.Null (GameObject.Find ("GamePlay"));
		}
	}
}
