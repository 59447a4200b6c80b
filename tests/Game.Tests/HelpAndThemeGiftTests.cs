/*
 * Checks two screens reached from the map: the settings help page with its close and back paths,
 * and the milestone gift button on the special Christmas map. Today marks the daily reward as
 * taken, so its popup stays out of the way.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 24: the settings slider's help page and the special map's milestone gift buttons.</summary>
[Collection ("InProcess")]
public class HelpAndThemeGiftTests
{
	static readonly string Today = "{\"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + "}";

	[Fact]
	public void TheHelpPageShowsTheTutorialsHelpAndItsCloseOrBackLeavesNoBlackBackground ()
	{
		using (var session = new Session ().Write ("PlayerPrefs.json", Today)) {
			string log = session.Boot ().Do ("wait 12", "tap btn-settings", "wait 1.5", "tap btn-help", "wait 1.5", "show HelpAll", "tap btn-close", "wait 1");
			Assert.Contains ("help21 \"Match 4 candies in a row to make a striped candy.\"", Session.Shown (log, "show HelpAll"));
			Assert.Null (GameObject.Find ("help-bg"));
			// Closing must remove not only the help-bg background but also the HelpAll component
			// added to the Cameras object.
			Assert.Null (GameObject.Find ("Cameras").GetComponent<HelpAll> ());
			session.Do ("tap btn-settings", "wait 1.5", "tap btn-help", "wait 1.5");
			Assert.True (GameObject.Find ("help-bg") != null);
			// The back key must remove both the page and its background, the same way the close
			// button does.
			session.Do ("back", "wait 1");
			Assert.Null (GameObject.Find ("HelpAll"));
			Assert.Null (GameObject.Find ("help-bg"));
		}
	}

	[Fact]
	public void TheSpecialMapsLevel10GiftOpensItsRewardUntilLevel10IsReached ()
	{
		const string Node = "EpisodeScreen-Content-1-SPL/EpisodeContainer/LevelContainer/Level-10";
		using (var session = new Session ().Levels (21).Write ("PlayerPrefs.json", Today)) {
			string log = session.Run ("wait 12", "tap btn-Christmas", "wait 4", "tap Level-10/btnGiftReward", "wait 1", "show p_ChristmasRewardClick");
			Assert.DoesNotContain ("no active object", Session.Shown (log, "show p_ChristmasRewardClick"));
			// Levels 1 to 9 done with 2000 points each, and level 10 open with none, put the
			// special map at level 10.
			session.Write ("SpecialLevels.xml", "<SpecialLevels>" + string.Concat (Enumerable.Range (1, 10).Select (i =>
				"<level id=\"" + i + "\" category=\"Christmas\" status=\"1\" score=\"" + (i < 10 ? 2000 : 0) + "\" ratings=\"" + (i < 10 ? 1 : 0) + "\" retry=\"0\" />")) + "</SpecialLevels>");
			log = session.Run ("wait 12", "tap btn-Christmas", "wait 4", "show " + Node);
			Assert.Contains ("Level-Content", Session.Shown (log, "show " + Node));
			// Once level 10 is reached, its node shows the normal content and no gift button.
			Assert.DoesNotContain ("btnGiftReward", Session.Shown (log, "show " + Node));
		}
	}
}
