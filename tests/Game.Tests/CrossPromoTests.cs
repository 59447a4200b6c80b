/*
 * Checks the cross-promotion spot ad button and its popup, and the ad-watch analytics, partly by
 * running the game in process and reading game singletons and PlayerPrefs directly. Device seeds
 * PlayerPrefs so that today's daily reward counts as taken, which keeps that popup out of the way.
 * Watcher builds on Device with consent, a session count and an ad-watch history of session,count
 * pairs separated by semicolons. The tests then compare the AdWatcher user property and the
 * rewritten history against these seeds.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Issue 18: cross-promotion spot ads (job 16) and analytics (job 17).</summary>
[Collection ("InProcess")]
public class CrossPromoTests
{
	const string Popup = "p_SpotBannerClicked/";

	/// <summary>A device with today's daily reward taken and these PlayerPrefs (JSON members) besides.</summary>
	static Session Device (string prefs = "")
	{
		// The extra prefs text is pasted in just before the closing brace, so it must begin with a
		// comma, as Watcher's does.
		return new Session ().Write ("PlayerPrefs.json", "{\"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + prefs + "}");
	}

	/// <summary>Consent given, this many launches before, and the ad-watch history started 15 days ago.</summary>
	static Session Watcher (string history)
	{
		// The start of the watch history is written in the yyyy-MM-dd HH:mm:ss form, fifteen days
		// before now.
		return Device (", \"GDPRComply\": 1, \"SessionCount\": 6, \"fbase_AdWatchers\": \"" + DateTime.Now.AddDays (-15).ToString ("yyyy-MM-dd HH:mm:ss") + "\", \"fbase_AdSessionCount\": \"" + history + "\"");
	}

	[Fact]
	public void TheSpotAdButtonShowsTheFirstGameAndItsPopupSlidesStepsAndOpensTheStore ()
	{
		using (var session = Device ()) {
			// PuzzleGame has priority 2 and WordGame has 1; the button is expected to show
			// WordGame, so the lower priority number comes first.
			session.Write ("dynamodb/other_game_banner.json", "[{\"GameName\": \"PuzzleGame\", \"OtherGamePriority\": \"2\"}, {\"GameName\": \"WordGame\", \"OtherGamePriority\": \"1\"}]");
			string log = session.Run ("wait 12", "show btn-spotad", "tap btn-spotad", "wait 7", "show " + Popup + "pages",
				"drag " + Popup + "banners/banner-2 -200 0", "wait 1", "show " + Popup + "pages", "tap " + Popup + "banners/banner-3", "wait 1", "show p_SpotBannerClicked",
				"tap btn-spotad/comment", "wait 1", "show TryOtherGameScreen");
			Assert.Contains ("msg [WordGame]", Session.Shown (log, "show btn-spotad"));
			// page-2 must be the lit page before the drag and page-3 after it, so a leftward drag
			// of 200 units moves one slide on.
			Assert.Matches ("page-2 \\[page-on\\][\\s\\S]*> drag[\\s\\S]*page-3 \\[page-on\\]", log);
			// The store link must open within the single one-second wait that follows the tap on
			// the third banner.
			Assert.Matches ("> tap " + Popup + "banners/banner-3\\s+> wait 1\\s+OpenURL: market://details\\?id=", log);
			Assert.Contains ("no active object p_SpotBannerClicked", log);
			Assert.Contains ("TryOtherGameScreen", Session.Shown (log, "show TryOtherGameScreen"));
		}
	}

	[Fact]
	public void WithoutBannerRowsTheSpotAdButtonStaysHidden ()
	{
		using (var session = Device ()) {
			Assert.Contains ("no active object btn-spotad", session.Run ("wait 12", "show btn-spotad"));
		}
	}

	[Fact]
	public void AfterConsentTheAdWatcherGroupAndThePlayedLevelAreSent ()
	{
		using (var session = Watcher ("1,-1;2,3;3,4")) {
			session.Boot ().Do ("wait 12", "tap Level-1", "wait 1", "tap btn-Play", "wait 2");
			// The first order is cut to 3, so the one three-candy swap below finishes level 1.
			GamePlay.instance.orderCount [0] = 3;
			string log = session.Settle ("tap Block-0-2", "tap Block-1-2", "wait 6");
			// History 1,-1;2,3;3,4 with SessionCount 6 yields the group >2, and the history is
			// rewritten to just 7,-1: the new session, with no watch yet.
			Assert.Contains ("Firebase user property: AdWatcher=>2", log);
			Assert.Equal ("7,-1", PlayerPrefs.GetString ("fbase_AdSessionCount"));
			Assert.Contains ("Firebase event: level_start level=1 level_name=Level_1", log);
			Assert.Contains ("Firebase event: level_end level=1 level_name=Level_1", log);
		}
	}

	[Fact]
	public void TheAdWatcherGroupLooksNoFurtherThanTheSessionsAroundTheFirstWatch ()
	{
		using (var session = Watcher ("1,9;2,9;3,1;4,-1;5,-1;6,-1")) {
			// This history, with counts 9, 9 and 1 followed by three -1 entries, must give the
			// group <2 instead.
			Assert.Contains ("Firebase user property: AdWatcher=<2", session.Run ("wait 5"));
		}
	}

	[Fact]
	public void AWatchedVideoCountsAgainstTheSessionCapAndInTheAdWatchHistory ()
	{
		using (var session = Device (", \"GDPRComply\": 1")) {
			session.Boot ().Do ("wait 5");
			int sessionNumber = SessionManager.Instance.SessionCount;
			Ads.RewardedVideo.Give ();
			Assert.True (AdMobController.Instance.IsAdAvailable (AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video));
			// Granting a reward before any video is shown leaves the current session's entry at 0
			// watches.
			Assert.Equal (sessionNumber + ",0", PlayerPrefs.GetString ("fbase_AdSessionCount"));
			AdMobController.Instance.ShowRewardedVideo (AdMobController.AdPlacement.Rescue);
			session.Do ("wait 1");
			// Showing the rescue video raises that session's entry to 1.
			Assert.Equal (sessionNumber + ",1", PlayerPrefs.GetString ("fbase_AdSessionCount"));
			Ads.RewardedVideo.Give ();
			// After one watched video, the Rescue video is no longer available in the same
			// session.
			Assert.False (AdMobController.Instance.IsAdAvailable (AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video));
			Ads.RewardedVideo.Show (watched => { });
		}
	}
}
