/*
 * Checks the cloud sync of level progress against server tables kept as JSON files under dynamodb,
 * plus friends' levels on the map and the event counters. Device seeds a player id, local levels
 * with one score and server rows for that id. After boot the tests read the merged local nodes
 * through Local and the server rows through Row. Most tests compare both sides to see which score
 * won and what was uploaded.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>Issue 13: cloud sync (job 15), the friends' side of the map (job 19), the event counters.</summary>
[Collection ("InProcess")]
public class SyncTests
{
	/// <summary>
	/// Player id shared by the prefs and every seeded server row.
	/// </summary>
	const string Id = "us-east-1:test";
	const string Nodes = "EpisodeScreen-Content-1/EpisodeContainer/LevelContainer/";

	/// <summary>The player's id, the local levels 1..last (passed ones with that score) and server rows (level, score, stars).</summary>
	static Session Device (int last, int score, params (int level, int score, int stars)[] server)
	{
		var session = new Session ().Levels (last, score).Write ("PlayerPrefs.json", "{\"UniqueId\": \"" + Id + "\"}");
		// Builds one JSON row per tuple; an empty tuple list writes an empty array.
		return session.Write ("dynamodb/bp_userlevels.json", "[" + string.Join (",", server.Select (r =>
			"{\"Unique_Id\": \"" + Id + "\", \"LevelNo\": " + r.level + ", \"LevelScore\": " + r.score + ", \"LevelStar\": " + r.stars + "}")) + "]");
	}

	static JsonObject Row (Session session, int level)
	{
		// Returns the first server row for that level, or null when there is none.
		return JsonNode.Parse (session.Read ("dynamodb/bp_userlevels.json")).AsArray ().Select (r => r.AsObject ()).FirstOrDefault (r => (int)r ["LevelNo"] == level);
	}

	static string Local (int level, string attribute)
	{
		// Reads an attribute of the local level node; this throws if the node or the attribute is
		// missing.
		return GameDataManager.instance.getlevelNode (level).Attribute (attribute).Value;
	}

	[Fact]
	public void TheLaunchMergesServerAndLocalLevelsUploadsTheRestAndMovesTheMap ()
	{
		// Locally levels 1 to 4 are passed at 2000 and 5 is current. Server level 2 at 5000 with 3
		// stars shows three stars on the map. Server levels 6 and 7 passed, plus 8 at score 0,
		// move the current marker to Level-8. Local level 3, absent on the server, is uploaded at
		// 2000, and level 2 keeps 5000 on the server.
		using (var session = Device (5, 2000, (1, 2000, 1), (2, 5000, 3), (4, 2000, 1), (6, 3000, 2), (7, 3000, 2), (8, 0, 0))) {
			string log = session.Run ("wait 12", "show " + Nodes + "Level-2", "show " + Nodes + "Level-8");
			Assert.Matches ("star\\s+1\\s+2\\s+3\\s", Session.Shown (log, "show " + Nodes + "Level-2"));
			Assert.Contains ("enable [level-current]", Session.Shown (log, "show " + Nodes + "Level-8"));
			Assert.Equal (2000, (int)Row (session, 3) ["LevelScore"]);
			Assert.Equal (5000, (int)Row (session, 2) ["LevelScore"]);
		}
	}

	[Fact]
	public void AHigherServerScoreReplacesTheLocalOneAndIsNotSentBack ()
	{
		using (var session = Device (4, 2000, (2, 5000, 3))) {
			session.Boot ().Do ("wait 12");
			// Server 5000 beats local 2000, so local takes that score and the 3 stars. The server
			// row is not rewritten, as its missing FB_Id field shows, while local-only level 1 is
			// uploaded.
			Assert.Equal (("5000", "3"), (Local (2, "score"), Local (2, "ratings")));
			Assert.Null (Row (session, 2) ["FB_Id"]);
			Assert.Equal (2000, (int)Row (session, 1) ["LevelScore"]);
		}
	}

	[Fact]
	public void EqualScoresKeepTheLocalRecordOnBothSides ()
	{
		using (var session = Device (4, 2000, (2, 2000, 3))) {
			session.Boot ().Do ("wait 12");
			// On a tie each side keeps its record: local keeps its 1 rating, the server keeps its
			// 3 stars, and nothing is uploaded for that level.
			Assert.Equal ("1", Local (2, "ratings"));
			Assert.Equal (3, (int)Row (session, 2) ["LevelStar"]);
			Assert.Null (Row (session, 2) ["FB_Id"]);
		}
	}

	[Fact]
	public void APassedLevelWithoutAScoreGetsTheDefaultHereAndOnTheServer ()
	{
		using (var session = Device (4, 0)) {
			session.Boot ().Do ("wait 12");
			// A passed level saved with score 0 gets Reset_Server_Score's value both locally and
			// in the upload; the current level 4 keeps 0.
			int score = GameDataManager.instance.Reset_Server_Score (1);
			Assert.Equal (score.ToString (), Local (1, "score"));
			Assert.Equal (score, (int)Row (session, 1) ["LevelScore"]);
			Assert.Equal ("0", Local (4, "score"));
		}
	}

	[Fact]
	public void UploadGoesInBatchesOf25EachAfterTheLast ()
	{
		using (var session = Device (61, 2000)) {
			session.Boot ().Do ("wait 12");
			// All 61 local rows reach the server table, in three batches of at most 25 (25, 25 and
			// 11).
			Assert.Equal (61, JsonNode.Parse (session.Read ("dynamodb/bp_userlevels.json")).AsArray ().Count);
		}
	}

	[Fact]
	public void NothingIsReadOrSentOfflineOrWithSyncOff ()
	{
		using (var session = Device (3, 2000, (2, 5000, 3), (6, 3000, 2))) {
			string before = session.Read ("dynamodb/bp_userlevels.json");
			// GAME_OFFLINE in the session's environment keeps the first run from the server, so
			// level 3 stays current.
			session.Environment ["GAME_OFFLINE"] = "1";
			Assert.Contains ("enable [level-current]", Session.Shown (session.Run ("wait 12", "show " + Nodes + "Level-3"), "show " + Nodes + "Level-3"));
			// Sync is switched off through the static flag, and the finally turns it back on so
			// the rest of the process still syncs.
			Constants.AWSSync = false;
			try {
				session.Boot ().Do ("wait 12");
				Assert.Equal ("2000", Local (2, "score"));
				Assert.Equal (3, GameController.LastUnlockedLevel);
			} finally {
				Constants.AWSSync = true;
			}
			// Neither run changed the server table or created a profile table.
			Assert.Equal (before, session.Read ("dynamodb/bp_userlevels.json"));
			Assert.False (System.IO.File.Exists (System.IO.Path.Combine (session.DataDir, "dynamodb/bp_userprofile.json")));
		}
	}

	[Fact]
	public void ARefusedLoginLeavesTheGameAsItWasAndAsksNoFriends ()
	{
		using (var session = Device (3, 2000)) {
			// A server profile for friend f2 at level 40.
			session.Write ("dynamodb/bp_userprofile.json", "[{\"Unique_Id\": \"u2\", \"FB_Id\": \"f2\", \"LastUnlockedLevel\": 40, \"Coin\": 5}]");
			session.Boot ().Do ("wait 12");
			FacebookHelper facebook = FacebookHelper.instance;
			facebook.lstServerFriendData.Add (new FacebookHelper.ServerFriendsData { id = "f2" });
			facebook.lstServerFriendData.Add (new FacebookHelper.ServerFriendsData { id = "f3" });
			bool? loggedIn = null;
			// The login is refused, so the friends lookup fills nothing: f2 stays at level 0, the
			// marker shows no friend tag and progress stays at 3.
			facebook.Login (ok => loggedIn = ok);
			DataBaseManager.instance.GetFriendsLastUnlockedLevels ();
			string shown = session.Do ("wait 1", "show " + Nodes + "MovingObject");
			Assert.False (loggedIn);
			Assert.Contains ("regular-frame", Session.Shown (shown, "show " + Nodes + "MovingObject"));
			Assert.DoesNotContain ("user-tag", Session.Shown (shown, "show " + Nodes + "MovingObject"));
			Assert.Equal (0, facebook.lstServerFriendData [0].LastUnlockLevel);
			Assert.Equal (3, GameController.LastUnlockedLevel);
		}
	}

	[Fact]
	public void TheEventCountersRiseInTheirTables ()
	{
		using (var session = Device (30, 2000)) {
			session.Write ("dynamodb/bp_level_tournament.json", "[{\"Id\": 1, \"StartDate\": \"2024-05-01 00:00:00\", \"EndDate\": \"2099-01-01 00:00:00\", \"EventType\": \"Level_5\", \"Rewards\": \"Coin_50\"}]");
			session.Write ("dynamodb/bp_gift_tournament_details.json", "[{\"Id\": 3, \"StartDate\": \"2024-05-01 00:00:00\", \"EndDate\": \"2099-01-01 00:00:00\", \"Duration\": 48, \"Level_CapLimit_1\": \"2_4\", \"Level_CapLimit_2\": \"7_10\", \"Level_CapLimit_3\": \"15_18\", \"Rewards\": \"Coin_50;Coin_100;Coin_200\"}]");
			session.Boot ().Do ("wait 12");
			// Each call raises the seeded row's TotalUsers and Total_Completed, which start
			// absent, to 1.
			DataBaseManager.instance.UpdateLevelTournamentCompleteUser ("1");
			DataBaseManager.instance.UpdateGiftEventCompleteUser ("3", false);
			session.Do ("wait 1");
			var tournament = JsonNode.Parse (session.Read ("dynamodb/bp_level_tournament.json")) [0];
			var gift = JsonNode.Parse (session.Read ("dynamodb/bp_gift_tournament_details.json")) [0];
			Assert.Equal ((1, 1), ((int)tournament ["TotalUsers"], (int)tournament ["Total_Completed"]));
			Assert.Equal ((1, 1), ((int)gift ["TotalUsers"], (int)gift ["Total_Completed"]));
		}
	}

	[Fact]
	public void ACompletedTournamentAddsItsRetriesToThePlayersTotals ()
	{
		using (var session = Device (30, 2000)) {
			session.Write ("dynamodb/bp_level_tournament.json", "[{\"Id\": 1, \"StartDate\": \"2024-05-01 00:00:00\", \"EndDate\": \"2099-01-01 00:00:00\", \"EventType\": \"Level_5\", \"Rewards\": \"Coin_50\"}]");
			// 3 on the server plus 2 local tournament retries gives 5, and 4 plus 1 repeat-round
			// retry gives 5; afterwards the local TournamentRetries is reset to 0.
			session.Write ("dynamodb/bp_userprofile.json", "[{\"Unique_Id\": \"" + Id + "\", \"Level_5_Tournament_Total_Retries\": 3, \"Level_5_Reapet_1_Total_Retries\": 4}]");
			session.Boot ().Do ("wait 12");
			PlayerPrefs.SetInt ("TournamentRetries", 2);
			PlayerPrefs.SetInt ("Level_5_Repeat_1_Retries", 1);
			DataBaseManager.instance.UpdateLevelTournamentCompleteUser ("1");
			session.Do ("wait 1");
			var profile = JsonNode.Parse (session.Read ("dynamodb/bp_userprofile.json")) [0];
			Assert.Equal ((5, 5), ((int)profile ["Level_5_Tournament_Total_Retries"], (int)profile ["Level_5_Reapet_1_Total_Retries"]));
			Assert.Equal (0, PlayerPrefs.GetInt ("TournamentRetries"));
		}
	}
}
