/*
 * Plays each level's tutorial through its guided moves and checks the overlay text at every stage
 * and its removal at the end. Start boots a player at the level, opens and plays it, then sets the
 * first order to 99 so that guided matches never end the level. Play takes a step list that
 * alternates expected text with ';'-joined commands, and Ended checks that the overlay object and
 * its component are gone and that input is back. Tests that assert on logged tutorial events write
 * GDPRComply before boot.
 */
using UnityEngine;
using Xunit;

/// <summary>Issue 11: the tutorials on their levels (job 6): the overlay shows, its guided moves advance it, it clears itself.</summary>
[Collection ("InProcess")]
public class TutorialTests
{
	/// <summary>The level on the GamePlay screen, its order out of reach (the level does not end under the test).</summary>
	static Session Start (int level, Session session = null)
	{
		// A session is passed in when its prefs must be written before boot.
		session = session ?? new Session ();
		session.Levels (level).Boot ().Do ("wait 12", "tap Level-" + level, "wait 1", "tap btn-Play", "wait 3");
		// The order is raised only after play starts; 99 keeps it out of reach of any guided
		// match.
		GamePlay.instance.orderCount [0] = 99;
		return session;
	}

	static string Shown (Session session, string help)
	{
		return Session.Shown (session.Do ("show " + help), "show " + help);
	}

	static void Ended (string help)
	{
		Assert.Null (GameObject.Find (help));
		// GetComponent(string) looks a component up by type name, so the tutorial component with
		// the overlay's name must also be gone from GamePlay.
		Assert.Null (GamePlay.instance.gameObject.GetComponent (help));
		Assert.False (GamePlay.instance.helpIsOn);
		// Input must be on again and swiping allowed.
		Assert.True (GamePlay.instance.gameInput && GamePlay.instance.canBeSwiped ());
	}

	/// <summary>
	/// Plays the level: the overlay shows the first text; then each guided move (commands split by ';',
	/// each followed by the time the board takes to settle) is followed by the next stage's text, and the
	/// last one clears the tutorial. "set Block-i-j colour[-tag]" fixes what a later guided swap needs
	/// after the random refill, as the level's Candy rows fix the start.
	/// </summary>
	static void Play (int level, string help, params string[] steps)
	{
		using (var session = Start (level)) {
			Assert.Contains (steps [0], Shown (session, help));
			// Odd indexes hold command groups and the even index after each holds the next
			// expected text. A list ending on commands has no text after its last move, which
			// leaves the check to Ended.
			for (int i = 1; i < steps.Length; i += 2) {
				foreach (string c in steps [i].Split (';')) {
					// Splitting on space and dash turns "set Block-3-3 1-4" into set, Block, 3, 3,
					// 1, 4: the two block indexes, the colour and an optional tag, which defaults
					// to "0".
					string[] set = c.Split (' ', '-');
					if (set [0] == "set")
						BoardTests.Set (int.Parse (set [2]), int.Parse (set [3]), int.Parse (set [4]), set.Length > 5 ? set [5] : "0");
					else
						session.Settle (c);
				}
				// The last command group has no text after it, hence the bound check.
				if (i + 1 < steps.Length)
					Assert.Contains (steps [i + 1], Shown (session, help));
			}
			Ended (help);
		}
	}

	[Fact]
	public void Stripe ()
	{
		Play (11, "helpNewStripe", "Match 4 candies in a row", "tap Block-1-3;tap Block-2-3;wait 6", "A striped candy clears", "tap Block-2-3;wait 6");
	}

	[Fact]
	public void Bomb ()
	{
		Play (12, "helpNewBomb", "L or T shape", "tap Block-0-5;tap Block-1-5;wait 6", "A wrapped candy explodes", "tap Block-3-5;wait 6");
	}

	[Fact]
	public void Rainbow ()
	{
		// "set Block-3-3 1-4" fixes colour 1 with tag 4 on the cell the next guided tap uses,
		// since the refill is random.
		Play (4, "helpNewRainbow", "Match 5 candies", "tap Block-2-3;tap Block-3-3;wait 6", "Swap the butterfly with a candy to clear",
			"set Block-3-3 1-4;tap Block-3-3;wait 1", "Swap the butterfly with a candy next to it", "tap Block-3-3;tap Block-3-4;wait 12");
	}

	[Fact]
	public void RainbowCombination ()
	{
		Play (13, "helpNewRainbowCombination", "Swap the butterfly with a candy to clear", "tap Block-1-3;wait 1",
			"Swap the butterfly with a special candy", "tap Block-1-4;tap Block-1-3;wait 12");
	}

	[Fact]
	public void Gift ()
	{
		Play (14, "helpNewGift", "Match the surprise gift", "tap Block-2-4;tap Block-3-4;wait 6", "A surprise gift turns into", "tap btnPurple(Clone);wait 6");
	}

	[Fact]
	public void Combinations ()
	{
		Play (15, "helpNewCombinations", "Combine special candies", "tap Block-0-2;tap Block-0-3;wait 6");
	}

	[Fact]
	public void DiscoMode ()
	{
		Play (16, "helpNewDiscoMode", "Match candies to fill the dragon", "tap Block-2-3;tap Block-3-3;wait 6", "The dragon is ready",
			"tap Dragon;wait 6", "Make matches quickly",
			"set Block-2-3 5;set Block-3-2 5;set Block-3-4 5;tap Block-2-3;tap Block-3-3;wait 6");
		// Disco mode leaves the time scale back at 1 once the tutorial ends.
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void PowerBreaker ()
	{
		Play (17, "helpPowerBreaker", "Hand(Clone)", "tap Block-2-3;tap Block-2-4;wait 6", "HandAnimMove(Clone)", "tap Block-3-4;wait 6");
	}

	[Fact]
	public void ColorGenerator ()
	{
		Play (18, "HelpColorGenerator", "Match next to the spray", "tap Block-4-4;tap Block-4-3;wait 6");
	}

	[Fact]
	public void PositiveArea ()
	{
		Play (19, "HelpPositiveArea", "Match candies on the oasis", "tap Block-3-4;tap Block-4-4;wait 6");
	}

	[Fact]
	public void SpreadJam ()
	{
		Play (20, "HelpSpreadJam", "Match candies on the jam", "tap Block-2-4;tap Block-3-4;wait 6");
	}

	[Fact]
	public void Robot ()
	{
		Play (21, "HelpRobot", "fill its balloon", "tap Block-4-5;tap Block-4-6;wait 6", "adds air",
			"set Block-2-1 2;set Block-2-3 2;set Block-3-2 2;tap Block-3-2;tap Block-2-2;wait 6", "send the bot flying",
			"set Block-4-4 3;set Block-5-5 3;set Block-6-5 3;tap Block-4-4;tap Block-4-5;wait 6");
	}

	[Fact]
	public void Dart ()
	{
		Play (22, "HelpDart", "Tap the dart", "tap btn1;wait 1");
	}

	[Fact]
	public void DuringAStageTheDimSheetTakesTheSwapsOffTheLitCells ()
	{
		using (var session = Start (11)) {
			GameObject a = GamePlay.instance._BlockList [4] [0]._Candy, b = GamePlay.instance._BlockList [5] [0]._Candy;
			// A swap on cells the sheet does not light, plus a drag, moves nothing.
			session.Settle ("tap Block-4-0", "tap Block-5-0", "drag Block-5-0 0 0.75", "wait 6");
			Assert.Same (a, GamePlay.instance._BlockList [4] [0]._Candy);
			Assert.Same (b, GamePlay.instance._BlockList [5] [0]._Candy);
			// The 25 moves are untouched and the first stage text is still shown.
			Assert.Equal (25, GamePlay.instance.moveCounter);
			Assert.Contains ("Match 4 candies in a row", Shown (session, "helpNewStripe"));
		}
	}

	[Fact]
	public void ALastGuidedSwapThatWinsTheLevelStillLogsTheTutorialsEnd ()
	{
		using (var session = new Session ().Write ("PlayerPrefs.json", "{\"GDPRComply\": 1}")) {
			Start (19, session);
			// With the order at 0, the guided swap on level 19 wins at once, and the tutorial's
			// end must still be logged alongside the level-complete screen.
			GamePlay.instance.orderCount [0] = 0;
			session.Settle ("tap Block-3-4", "tap Block-4-4", "wait 2");
			Assert.True (GameObject.Find ("LevelComplete") != null);
			Assert.Contains ("tutorial_complete", session.Log.ToString ());
		}
	}

	[Fact]
	public void SkipEndsTheTutorialAndAnalyticsLogsItsBeginAndEnd ()
	{
		using (var session = new Session ().Write ("PlayerPrefs.json", "{\"GDPRComply\": 1}")) {
			Start (11, session).Do ("tap SkipButton", "wait 2");
			Ended ("helpNewStripe");
			// skipHelp is false again after the skip.
			Assert.False (GamePlay.instance.skipHelp);
			Assert.Contains ("tutorial_begin", session.Log.ToString ());
			Assert.Contains ("tutorial_complete", session.Log.ToString ());
		}
	}

	[Fact]
	public void SkipAtTheSecondStageEndsTheTutorial ()
	{
		using (var session = Start (12)) {
			// The first guided swap leads to the second stage, where the skip also ends the
			// tutorial.
			session.Do ("tap Block-0-5", "tap Block-1-5", "wait 3", "tap SkipButton", "wait 2");
			Ended ("helpNewBomb");
		}
	}
}
