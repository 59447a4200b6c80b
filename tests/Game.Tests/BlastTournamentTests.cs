using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Issue 16: the blast tournament (job 12) over the game server's stand-in.</summary>
[Collection ("InProcess")]
public class BlastTournamentTests
{
	/// <summary>
	/// A device (today's daily reward taken) whose game server holds tournament 7, ending that many
	/// seconds from now, with these players; with none, the player is named Zed.
	/// </summary>
	static Session Tournament (int seconds, params (string id, int score)[] players)
	{
		// EndTime is UtcNow plus the given seconds in round-trip "o" form, so a negative count, as
		// Ended passes, writes a tournament that is already over; each player's id also serves as
		// its Name.
		return new Session ().Write ("PlayerPrefs.json", "{\"GameUserName\": \"" + (players.Length == 0 ? "Zed" : "Guest User") +
			"\", \"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + "}")
			.Write ("gameserver.json", "{\"Id\":7,\"StartTime\":\"2025-06-01T00:00:00Z\",\"EndTime\":\"" + DateTime.UtcNow.AddSeconds (seconds).ToString ("o") +
			"\",\"Players\":[" + string.Join (",", players.Select (p => "{\"Id\":\"" + p.id + "\",\"Name\":\"" + p.id + "\",\"Score\":" + p.score + "}")) + "]}");
	}

	static int Timer (string log, string command)
	{
		// The first txt-timer value in the shown block is parsed as hours:minutes:seconds and
		// returned as whole seconds, e.g. "00:01:25" gives 85; a block with no timer leaves an
		// empty group, which TimeSpan.Parse rejects with an exception.
		return (int)TimeSpan.Parse (Regex.Match (Session.Shown (log, command), "txt-timer \"([0-9:]+)\"").Groups [1].Value).TotalSeconds;
	}

	static bool Open (string log, string popup)
	{
		// The show of an object that is not up prints "no active object"; because Shown takes the
		// last such show, Open gives the popup's state at that point in the log.
		return !Session.Shown (log, "show " + popup).Contains ("no active object");
	}

	[Fact]
	public void AGuestJoinsNamesHimselfSeesTheRanksAndWinsAtTheEnd ()
	{
		// A 90-second tournament, so the closing "wait 90" carries the run past its end.
		using (var s = Tournament (90, ("Ann", 1200), ("Bob", 1200))) {
			string log = s.Run ("wait 12", "show TournamentStartScreen", "tap btn-close", "wait 2", "show TournamentSetName", "type input-name Zed", "tap btn-send", "wait 2",
				"show UICanvas/EpisodeScreen/common_elements/BlastTournamentContainer", "wait 5", "show BlastTournamentContainer", "tap BlastTournamentContainer", "wait 2", "show Tournament/list", "prefs", "wait 90", "show Tournament_Winner");
			Assert.Contains ("The blast tournament has started!", Session.Shown (log, "show TournamentStartScreen"));
			Assert.Contains ("input-name", Session.Shown (log, "show TournamentSetName"));
			// prefs prints each saved key as "key = value"; the trailing newline keeps a value
			// such as 70 from passing for 7.
			Assert.Contains ("TournamentId = 7\n", log);
			Assert.Contains ("TournamentSlotId = 1\n", log);
			Assert.Contains ("GameUserName = Zed\n", log);
			// Zed is not among the players written, so this entry can only come from the name
			// sent; the space after the colon is the server's formatting, unlike the compact JSON
			// Tournament writes.
			Assert.Contains ("\"Name\": \"Zed\"", s.Read ("gameserver.json"));
			// The container is shown by two different paths, so Shown finds each show separately;
			// they are five seconds apart, so the timer must drop by exactly 5, e.g. 75 then 70.
			Assert.Equal (5, Timer (log, "show UICanvas/EpisodeScreen/common_elements/BlastTournamentContainer") - Timer (log, "show BlastTournamentContainer"));
			// Whitespace is collapsed so a row's children can be matched as one line.
			string board = Regex.Replace (Session.Shown (log, "show Tournament/list"), "\\s+", " ");
			Assert.Matches ("badge-1 txt-badge \"1\" img-frame \\[tournament-gift-1\\] txt-name \"Ann\" reward-panel txt-reward \"1200\"", board);
			// Ann and Bob tie at 1200 and share rank 1 and gift 1; Zed, with no score, comes next
			// as rank 3 rather than 2, with 0 on his reward panel.
			Assert.Matches ("badge-1 txt-badge \"1\" img-frame \\[tournament-gift-1\\] txt-name \"Bob\" .*PlayerContainer badge-3 txt-badge \"3\" img-frame \\[tournament-gift-3\\] txt-name \"Zed\" reward-panel txt-reward \"0\"", board);
			Assert.True (Open (log, "Tournament_Winner"));
		}
	}

	[Fact]
	public void BelowTheTopTenThePlayersRowShowsAtTheBottomWithoutAGiftAndTheEndClosesTheTournament ()
	{
		// P1 to P10 score 100 to 1000, all above the new player's 0, which puts him eleventh.
		using (var s = Tournament (60, Enumerable.Range (1, 10).Select (i => ("P" + i, 100 * i)).ToArray ())) {
			string log = s.Run ("wait 12", "tap btn-close", "wait 2", "tap btn-skip", "wait 2", "tap BlastTournamentContainer", "wait 2", "show BottomPanel", "wait 60", "show TournamentClosedScreen", "show Tournament_Winner");
			string bottom = Regex.Replace (Session.Shown (log, "show BottomPanel"), "\\s+", " ");
			// Rank 11 shows on the badge-4 frame, and reward-panel follows it directly with no
			// img-frame gift in between.
			Assert.Contains ("PlayerDetails badge-4 txt-badge \"11\" reward-panel", bottom);
			Assert.True (Open (log, "TournamentClosedScreen"));
			Assert.False (Open (log, "Tournament_Winner"));
		}
	}

	[Fact]
	public void ARestartResumesTheTimeLeftAndATournamentEndedMeanwhileEndsAtOnce ()
	{
		using (var s = Tournament (600, ("Ann", 50))) {
			// The first launch joins the tournament; the next Run is a restart on the same device.
			s.Run ("wait 12");
			string log = s.Run ("wait 12", "show TournamentStartScreen", "show BlastTournamentContainer");
			Assert.False (Open (log, "TournamentStartScreen"));
			// The timer counts down to the stored EndTime, so it is 600 seconds less whatever both
			// launches took; the range allows for that.
			Assert.InRange (Timer (log, "show BlastTournamentContainer"), 450, 590);
			// The pattern needs a space after the colon, so it only matches the file as the server
			// rewrote it; with no match, Replace returns the text unchanged.
			s.Write ("gameserver.json", Regex.Replace (s.Read ("gameserver.json"), "\"EndTime\": \"[^\"]+\"", "\"EndTime\": \"" + DateTime.UtcNow.AddMinutes (-1).ToString ("o") + "\""));
			// The tournament ended while the game was closed; the next launch drops the container
			// and opens the winner popup at once.
			log = s.Run ("wait 12", "show BlastTournamentContainer", "show Tournament_Winner");
			Assert.False (Open (log, "BlastTournamentContainer"));
			Assert.True (Open (log, "Tournament_Winner"));
		}
	}

	/// <summary>
	/// Issue 24: a device in tournament 7 (as "me"), which ended a minute ago with these players and
	/// the player's score.
	/// </summary>
	static Session Ended (int score, params (string id, int score)[] players)
	{
		Session s = Tournament (-60, players.Append (("me", score)).ToArray ());
		// The prefs JSON has a single opening brace, so Replace inserts the enrolment keys once,
		// at its start, making this device the "me" player in tournament 7.
		return s.Write ("PlayerPrefs.json", s.Read ("PlayerPrefs.json").Replace ("{", "{\"UniqueId\": \"me\", \"TournamentId\": 7, \"TournamentSlotId\": 1, "));
	}

	[Fact]
	public void TheWinnerClaimsAndTheNextLaunchJoinsTheNextTournament ()
	{
		// With 500, "me" sits between Ann's 1200 and Bob's 10, which is rank 2.
		using (var s = Ended (500, ("Ann", 1200), ("Bob", 10))) {
			string log = s.Run ("wait 12", "show Tournament_Winner", "tap btn-claim", "wait 2", "show Tournament_Winner");
			// The log is cut before its last "> show", so Shown finds the popup as it was before
			// the claim.
			Assert.Contains ("txt-rank \"2\"", Session.Shown (log.Substring (0, log.LastIndexOf ("> show")), "show Tournament_Winner"));
			Assert.False (Open (log, "Tournament_Winner"));
			Assert.Matches ("\"Id\": \"me\",[^}]*\"Claimed\": true", s.Read ("gameserver.json"));
			// A new tournament 8 with no players that runs for an hour replaces the claimed one.
			s.Write ("gameserver.json", "{\"Id\":8,\"StartTime\":\"2025-06-01T00:00:00Z\",\"EndTime\":\"" + DateTime.UtcNow.AddHours (1).ToString ("o") + "\",\"Players\":[]}");
			log = s.Run ("wait 12", "show Tournament_Winner", "prefs TournamentId");
			Assert.False (Open (log, "Tournament_Winner"));
			Assert.Contains ("TournamentId = 8\n", log);
		}
	}

	[Fact]
	public void AClaimThatCannotReachTheServerReportsItsFailure ()
	{
		using (var s = Ended (500, ("Ann", 1200))) {
			// An in-process boot, so the test can make the claim call itself and see its result.
			s.Boot ().Do ("wait 12");
			Assert.NotNull (GameObject.Find ("Tournament_Winner"));
			string hosts = Environment.GetEnvironmentVariable ("GAME_HOSTS");
			DataBaseManager.RequestStatus? status = null;
			try {
				Environment.SetEnvironmentVariable ("GAME_HOSTS", null);
				TournamentController.Instance.CallClaim (r => status = r);
				// The wait lets the game loop hand the result to the callback while the variable
				// is still unset.
				s.Do ("wait 1");
			} finally {
				Environment.SetEnvironmentVariable ("GAME_HOSTS", hosts);
			}
			// A null status here would mean the callback never ran.
			Assert.Equal (DataBaseManager.RequestStatus.Exception, status);
		}
	}

	[Fact]
	public void BelowTheTopTenTheClosedPopupsCloseEndsTheTournament ()
	{
		// A score of 0 behind P1 to P10 puts "me" eleventh, so the ended tournament gives the
		// closed popup.
		using (var s = Ended (0, Enumerable.Range (1, 10).Select (i => ("P" + i, 100 * i)).ToArray ())) {
			string log = s.Run ("wait 12", "show TournamentClosedScreen", "tap btn-close", "wait 2");
			Assert.True (Open (log, "TournamentClosedScreen"));
			log = s.Run ("wait 12", "show TournamentClosedScreen", "prefs TournamentId");
			Assert.False (Open (log, "TournamentClosedScreen"));
			// After that popup's close, the next launch shows no popup and has saved TournamentId
			// 0, so the player has left the tournament.
			Assert.Contains ("TournamentId = 0\n", log);
		}
	}

	/// <summary>
	/// In this process: joins the tournament, closes its popup and plays level 1 with 7 blasts counted
	/// (Block-0-2 and Block-1-2 swap into a match; the refill's cascade may add blasts).
	/// </summary>
	static Session PlayLevel1 (Session session)
	{
		session.Boot ().Do ("wait 12", "tap btn-close", "wait 2", "tap Level-1", "wait 1", "tap btn-Play", "wait 2");
		// The counter starts from a known 7, which the level's blasts then add to.
		GamePlay.instance.TournamentBlastCounter = 7;
		return session;
	}

	[Fact]
	public void AWonLevelSendsItsBlastsToTheTournament ()
	{
		using (var session = PlayLevel1 (Tournament (600))) {
			// With the order cut to 3, one run of the swap can complete the level.
			GamePlay.instance.orderCount [0] = 3;
			session.Settle ("tap Block-0-2", "tap Block-1-2", "wait 6");
			Assert.True (GameObject.Find ("LevelComplete") != null);
			// The cascade may add blasts, so both the total and the score the server saved are
			// compared with the final counter rather than a fixed number.
			Assert.Equal (GamePlay.instance.TournamentBlastCounter, TournamentController.Instance.TournamentTotalScore);
			Assert.Contains ("\"Score\": " + GamePlay.instance.TournamentBlastCounter, session.Read ("gameserver.json"));
		}
	}

	[Fact]
	public void OutOfMovesTheTournamentsRescueShowsTheBlastsAndContinueOffersTheRescue ()
	{
		using (var session = PlayLevel1 (Tournament (600))) {
			// One move left and an order out of reach: the swap spends the last move without
			// winning.
			GamePlay.instance.moveCounter = 1;
			GamePlay.instance.orderCount [0] = 99;
			string log = session.Settle ("tap Block-0-2", "tap Block-1-2", "wait 6", "show TournamentRescueScreen", "tap btn-continue", "wait 2");
			Assert.Contains ("txt-score \"" + GamePlay.instance.TournamentBlastCounter + "\"", Session.Shown (log, "show TournamentRescueScreen"));
			// Continue leads to the tournament's rescue level rather than to LevelFailed.
			Assert.True (GameObject.Find ("LevelTournament_Rescue") != null);
			Assert.Null (GameObject.Find ("LevelFailed"));
		}
	}
}
