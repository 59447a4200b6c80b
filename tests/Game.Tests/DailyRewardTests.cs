/*
 * Checks the daily reward box popup on the map and the free gift boxes along the level path. Most
 * tests boot in process and inspect s_Energy, GameDataManager, PlayerPrefs and the scene directly.
 * The free gift test runs offline out of process and reads the saved GameData.xml. Whether the
 * daily reward is due rests on the PlayerPrefs keys LastDailyRewardCollectedDay and
 * LastDailyRewardCollectedYear, which the tests set to move the last collection in time.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Issue 12: the daily reward (job 8) and the free gifts on the map (job 9).</summary>
[Collection ("InProcess")]
public class DailyRewardTests
{
	const string TwitterCoin = "DailyRewards/Main-Content/Bottom-Panel/btn-TW-share/container/img-coin";

	static long InfiniteLifeLeft ()
	{
		// Seconds of infinite life left: the stored InfiniteEnergy field, parsed as a long, minus
		// the current timestamp. A fresh half-hour grant reads about 1800, so the ranges below
		// allow up to ten seconds of delay.
		return long.Parse (GameDataManager.instance.getGameDataField ("InfiniteEnergy")) - s_Energy.instance.GetCurrentTimeStamp ();
	}

	[Fact]
	public void TheMapOffersTheDailyRewardOnceADayAndABoxGrantsIt ()
	{
		using (var session = new Session ().Boot ()) {
			session.Do ("wait 12");
			Assert.True (s_Energy.instance.ShowDailyBonus);
			session.Do ("tap X-3", "wait 4");
			// On a first collection the X-3 box gives about half an hour of infinite life.
			Assert.InRange (InfiniteLifeLeft (), 1790, 1800);
			Assert.Equal (DateTime.Now.DayOfYear, PlayerPrefs.GetInt ("LastDailyRewardCollectedDay"));
			string log = session.Do ("tap btn-FB-share", "wait 1", "tap btn-TW-share", "wait 1");
			Assert.Contains ("Facebook: login refused", log);
			Assert.Contains ("Twitter: login refused", log);
			// Refused logins leave both share buttons, and the coin on the Twitter button, in
			// place.
			Assert.True (GameObject.Find ("btn-FB-share") != null && GameObject.Find (TwitterCoin) != null);
			session.Do ("tap btn-close", "wait 1");
			Assert.False (s_Energy.instance.ShowDailyBonus);

			session.Boot ().Do ("wait 12");
			Assert.Null (GameObject.Find ("DailyRewards"));
			// Moving the last collection back one day makes the reward due again on the next boot.
			PlayerPrefs.SetInt ("LastDailyRewardCollectedDay", DateTime.Now.DayOfYear - 1);
			session.Boot ().Do ("wait 12");
			Assert.True (GameObject.Find ("DailyRewards") != null);
		}
	}

	[Fact]
	public void ADayBeforeInAnEarlierYearIsDueButNotAClockThatWentBack ()
	{
		using (var session = new Session ().Boot ()) {
			// Day 366 of last year counts as an earlier day and is due; the same day in the
			// current year lies after today, as it would after a clock was set back, and is not
			// due.
			PlayerPrefs.SetInt ("LastDailyRewardCollectedDay", 366);
			PlayerPrefs.SetInt ("LastDailyRewardCollectedYear", DateTime.Now.Year - 1);
			session.Boot ();
			Assert.True (DailyRewardManager.Instance.DailyRewardAvailable ());
			PlayerPrefs.SetInt ("LastDailyRewardCollectedYear", DateTime.Now.Year);
			session.Boot ();
			Assert.False (DailyRewardManager.Instance.DailyRewardAvailable ());
		}
	}

	[Fact]
	public void TheFirstDaysLifeAlternatesHalfAndWholeHoursAndAnEarlierTwitterShareHidesItsCoin ()
	{
		using (var session = new Session ().Boot ()) {
			// IsInfiniteLife at 1 selects the whole-hour grant, and the grant resets the flag to 0
			// so that the next grant is half an hour.
			PlayerPrefs.SetInt ("IsInfiniteLife", 1);
			// A Twitter share made earlier hides the coin on the Twitter button.
			PlayerPrefs.SetInt ("TWDailySpinShare", 1);
			session.Do ("wait 12", "tap X-1", "wait 4");
			Assert.InRange (InfiniteLifeLeft (), 3590, 3600);
			Assert.Equal (0, PlayerPrefs.GetInt ("IsInfiniteLife"));
			Assert.Null (GameObject.Find (TwitterCoin));
		}
	}

	[Fact]
	public void AfterALevelCompleteTheBoxGivesTenCoinsAndLeavesTheDayOpen ()
	{
		using (var session = new Session ().Boot ()) {
			session.Do ("wait 12");
			// Coming from a completed level turns the box into a ten-coin gift, which clears this
			// flag and leaves the day uncollected.
			EpisodeScreenManager.instance.isFromLevelComplete = true;
			session.Do ("tap X-2", "wait 4");
			Assert.Equal (10, GameController.Coins);
			Assert.False (EpisodeScreenManager.instance.isFromLevelComplete);
			Assert.False (PlayerPrefs.HasKey ("LastDailyRewardCollectedDay"));
		}
	}

	[Fact]
	public void ReachingTheGiftLevelsOpensTheFreeGiftOnceAndPassedBoxesGo ()
	{
		string today = "{\"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + "}";
		// With four levels reached, the coin gift opens: FreeCoinsGiven becomes 2 and GameData.xml
		// keeps 20 coins, and a second run must not reopen the popup.
		using (var session = new Session ().Levels (4).Write ("PlayerPrefs.json", today)) {
			session.Environment ["GAME_OFFLINE"] = "1";
			string log = session.Run ("wait 18", "show FreeGiftRewardPopup", "tap btn-ok", "wait 1", "prefs FreeCoinsGiven");
			Assert.Contains ("txt-title \"Congratulations!\"", log);
			Assert.Contains ("FreeCoinsGiven = 2", log);
			log = session.Run ("wait 18", "show FreeGiftRewardPopup");
			Assert.Contains ("no active object FreeGiftRewardPopup", log);
			Assert.Contains ("Coins=\"20\"", session.Read ("GameData.xml"));
		}
		using (var session = new Session ().Levels (6).Write ("PlayerPrefs.json", today)) {
			session.Environment ["GAME_OFFLINE"] = "1";
			string log = session.Run ("wait 18", "show FreeGiftRewardPopup", "show Level-6", "show Level-11");
			Assert.Contains ("txt-power \"Stripe and Bomb\"", log);
			Assert.DoesNotContain ("FreeGiftBox", Session.Shown (log, "show Level-6"));
			// At six levels the power gift opens, the box on Level-6 is gone because that level
			// has been passed, and the box on Level-11 stays.
			Assert.Contains ("FreeGiftBox", Session.Shown (log, "show Level-11"));
		}
	}
}
