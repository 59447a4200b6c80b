/*
 * Checks the progress kept in the game's XML files and PlayerPrefs: level nodes on a fresh install
 * and after a sync, star ratings from scores, granted rewards surviving a reboot, and the life
 * taken by each play. The sync test runs out of process against a dynamodb folder of JSON tables.
 * The other tests boot in process and call GameDataManager and GameController directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 5: progress and inventory kept in the game's XML documents.</summary>
[Collection ("InProcess")]
public class DataTests
{
	const string Level = "EpisodeScreen-Content-1/EpisodeContainer/LevelContainer/Level-";

	[Fact]
	public void AFreshInstallStartsAtLevelOneAndSyncedProgressSurvivesARestart ()
	{
		using (var session = new Session ()) {
			string fresh = session.Run ("wait 12", "show " + Level + "1", "show " + Level + "2");
			Assert.Contains ("enable [level-current]", Session.Shown (fresh, "show " + Level + "1"));
			Assert.Contains ("disable [level-locked]", Session.Shown (fresh, "show " + Level + "2"));

			session.Write ("PlayerPrefs.json", "{\"UniqueId\": \"us-east-1:test\"}");
			// Levels 1 to 4 get 2500 points and 2 stars and level 5 gets none, all under the same
			// Unique_Id as the one in PlayerPrefs.
			session.Write ("dynamodb/bp_userlevels.json", "[" + string.Join (",", Enumerable.Range (1, 5).Select (i =>
				"{\"Unique_Id\": \"us-east-1:test\", \"LevelNo\": " + i + ", \"LevelScore\": " + (i < 5 ? 2500 : 0) + ", \"LevelStar\": " + (i < 5 ? 2 : 0) + "}")) + "]");
			session.Run ("wait 12");
			// The server table is deleted after one synced run, so the restart must show the
			// progress from local storage alone.
			System.IO.File.Delete (System.IO.Path.Combine (session.DataDir, "dynamodb/bp_userlevels.json"));

			string restarted = session.Run ("wait 12", "show " + Level + "4", "show " + Level + "5");
			Assert.Contains ("enable [level-complete]", Session.Shown (restarted, "show " + Level + "4"));
			// Level 4's node must list only stars 1 and 2, matching its two stars.
			Assert.Matches ("star\\s+1\\s+2\\s", Session.Shown (restarted, "show " + Level + "4"));
			Assert.Contains ("enable [level-current]", Session.Shown (restarted, "show " + Level + "5"));
		}
	}

	[Fact]
	public void StarsFollowTheScoreAgainstTheLevelsTarget ()
	{
		using (var session = new Session ().Boot ()) {
			GameDataManager data = GameDataManager.instance;
			Assert.Equal (1100, data.Reset_Server_Score (1));
			// Level 1's target is 1100 and the ratings step at one, two and three times it: 1100
			// gives 1 star, 3300 gives 3, and 99999 stays capped at 3.
			Assert.Equal (new[] { 0, 1, 2, 3, 3 }, new[] { 0, 1100, 2200, 3300, 99999 }.Select (score => data.CalculateRatings (1, score)));
		}
	}

	[Fact]
	public void RewardsAreGrantedShownAndKept ()
	{
		using (var session = new Session ()) {
			session.Boot ().Do ("wait 12");
			GameDataManager.instance.UpdateCollectedRewards (GameRewardType.Coin, 20);
			GameDataManager.instance.UpdateCollectedRewards (GameRewardType.Bombstripe, 2);
			GameDataManager.instance.UpdateCollectedRewards (GameRewardType.InfiniteLife, 1, true);
			Assert.Equal (20, GameController.Coins);
			Assert.True (GameController.instance.CheckForInfiniteEnergy ());

			session.Boot ();
			Assert.Equal (20, GameController.Coins);
			// After the reboot the power reports status 1, and GameData.xml holds a count of 2, so
			// both Bombstripe rewards were written out.
			Assert.Equal (1, GameDataManager.instance.getPowerStatus ((int)GameRewardType.Bombstripe));
			Assert.Contains ("<Power id=\"8\" status=\"1\" count=\"2\"", session.Read ("GameData.xml"));
			Assert.True (GameController.instance.CheckForInfiniteEnergy ());
		}
	}

	[Fact]
	public void APlayTakesOneLifeButNeverBelowNone ()
	{
		using (var session = new Session ().Boot ()) {
			GameController.instance.DeductEnergy ();
			Assert.Equal (s_Energy.Full_Energy - 1, s_Energy.Energy);
			// One play from full energy leaves 4 in GameData.xml, so Full_Energy is 5 here.
			Assert.Contains ("Energy=\"4\"", session.Read ("GameData.xml"));
			GameController.instance.EnergyPlus (3);
			// Adding 3 to 4 stops at Full_Energy instead of reaching 7.
			Assert.Equal (s_Energy.Full_Energy, s_Energy.Energy);

			s_Energy.Energy = 0;
			GameController.instance.DeductEnergy ();
			// At zero energy a play leaves the count at zero.
			Assert.Equal (0, s_Energy.Energy);
		}
	}
}
