/*
 * Plays level 1 in this process and checks the board's rules by building runs cell by cell. Play
 * lays a pattern of colours 1-4, and Set then places colours 5-7, which that pattern never uses,
 * so the runs a test makes come only from the cells it sets. Settle waits after each command until
 * the board accepts swipes again. Tests hold the candy objects before a move, then check that they
 * were destroyed, kept or retagged, and that Full still finds every cell filled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 9: the board of a level (job 4): swaps, runs, special pieces, refill and cascades, moves and score.</summary>
[Collection ("InProcess")]
public class BoardTests
{
	static BlockManager Cell (int i, int j)
	{
		// Cell(i, j) is the block the player commands name Block-i-j.
		return GamePlay.instance._BlockList [i] [j];
	}

	/// <summary>
	/// Level 1 on the GamePlay screen, its cells then set to a pattern of colours 1-4 that no swap
	/// matches, its order out of reach (the level does not end under the test).
	/// </summary>
	static Session Play ()
	{
		var session = new Session ().Boot ();
		session.Do ("wait 12", "tap Level-1", "wait 1", "tap btn-Play", "wait 2");
		for (int i = 0; i < 7; i++)
			for (int j = 0; j < 7; j++)
				Set (i, j, 1 + (i + 2 * j) % 4);
		GamePlay.instance.orderCount [0] = 99;
		return session;
	}

	internal static void Set (int i, int j, int colour, string tag = "0")
	{
		GameObject candy = Cell (i, j)._Candy;
		// A tag other than "0" is added to the name after a comma, e.g. Set(3, 3, 7, "4") names it
		// Candy_7,4, and tag "4" takes the butterflyMain sprite.
		candy.name = "Candy_" + colour + (tag == "0" ? "" : "," + tag);
		candy.tag = tag;
		candy.GetComponent<tk2dSprite> ().SetSprite (tag == "4" ? "butterflyMain" : candy.name);
	}

	static string Moves ()
	{
		return GameObject.Find ("txt-Moves").GetComponent<TextMesh> ().text;
	}

	/// <summary>Every cell holds a candy, shown.</summary>
	static bool Full ()
	{
		// The parent check requires each candy to be back under its own block after swaps and
		// falls.
		return GamePlay.instance._BlockList.SelectMany (l => l).All (b => b._Candy != null && b._Candy.transform.parent == b._Block && b._Candy.activeSelf);
	}

	[Fact]
	public void PlayShowsTheBoardAndAMatchingSwapClearsScoresRefillsAndSpendsAMove ()
	{
		using (var session = new Session ().Boot ()) {
			string before = Session.Shown (session.Do ("wait 12", "tap Level-1", "wait 1", "tap btn-Play", "wait 2", "show GamePlay"), "show GamePlay");
			GamePlay.instance.orderCount [0] = 99; // out of reach: a cascade may collect the nine Candy_1 and win
			string after = Session.Shown (session.Settle ("tap Block-0-2", "tap Block-1-2", "show GamePlay"), "show GamePlay");
			Assert.Contains ("txt-Moves \"20\"", before);
			Assert.Contains ("txt-Score \"0\"", before);
			// Carriage returns are removed so the expected newlines match on any platform.
			Assert.Contains ("img-objective [Candy_1]\n        txt-Count \"9\"", before.Replace ("\r", ""));
			Assert.Contains ("Block-0-2\n      root [tile]\n      Candy_1 [Candy_1]", before.Replace ("\r", ""));
			// The objective image also prints [Candy_1], so 50 occurrences split into 51 pieces;
			// less 2, that leaves 49 = 7 × 7 cells.
			Assert.Equal (49, before.Split ("[Candy_").Length - 2);
			Assert.Contains ("txt-Moves \"19\"", after);
			Assert.DoesNotContain ("txt-Score \"0\"", after);
			Assert.DoesNotContain ("txt-Count \"99\"", after);
			Assert.True (Full ());
		}
	}

	[Fact]
	public void ASwapThatMatchesNothingIsUndoneAndADragThatMakesARunClearsIt ()
	{
		using (var session = Play ()) {
			GameObject a = Cell (2, 2)._Candy, b = Cell (2, 3)._Candy;
			// Under the pattern, (2,2) holds colour 3 and (2,3) colour 1; swapping them makes no
			// run, so both candies return and no move is spent.
			session.Settle ("tap Block-2-2", "tap Block-2-3");
			Assert.Same (a, Cell (2, 2)._Candy);
			Assert.Same (b, Cell (2, 3)._Candy);
			Assert.Equal ("20", Moves ());

			Set (0, 3, 5);
			Set (1, 3, 5);
			Set (2, 4, 5);
			GameObject[] run = { Cell (0, 3)._Candy, Cell (1, 3)._Candy, Cell (2, 4)._Candy };
			// A drag's x moves along j: -0.75 takes the candy at (2,4) to (2,3), beside (0,3) and
			// (1,3), a run of three along i.
			session.Settle ("drag Block-2-4 -0.75 0");
			Assert.All (run, c => Assert.True (c == null));
			Assert.Equal ("19", Moves ());
			// Three cells cleared, so the score must reach at least 75.
			Assert.True (GamePlay.instance.levelScore >= 75);
			Assert.True (Full ());
		}
	}

	[Fact]
	public void FourInALineMakeAStripeAnLAWrapperAndFiveARainbow ()
	{
		using (var session = Play ()) {
			Set (3, 0, 5);
			Set (3, 1, 5);
			Set (3, 3, 5);
			Set (2, 2, 5);
			GameObject stripe = Cell (2, 2)._Candy;
			// The candy dropped into (3,2) completes four along j with (3,0), (3,1) and (3,3), and
			// that moved candy becomes the stripe.
			session.Settle ("tap Block-2-2", "tap Block-3-2");
			Assert.Equal ("1", stripe.tag);
			Assert.Equal ("Candy_5_Stripe_Up", stripe.GetComponent<tk2dSprite> ().spriteName);

			Set (4, 1, 6);
			Set (5, 1, 6);
			Set (6, 2, 6);
			Set (6, 3, 6);
			Set (6, 0, 6);
			GameObject wrapper = Cell (6, 0)._Candy;
			// +0.75 in x moves (6,0) to (6,1), meeting (4,1) and (5,1) along i and (6,2) and (6,3)
			// along j: an L shape.
			session.Settle ("drag Block-6-0 0.75 0");
			Assert.Equal ("3", wrapper.tag);

			foreach (int j in new[] { 0, 1, 3, 4 })
				Set (0, j, 7);
			Set (1, 2, 7);
			GameObject rainbow = Cell (1, 2)._Candy;
			// +0.75 in y moves (1,2) to (0,2), completing five along row 0.
			session.Settle ("drag Block-1-2 0 0.75");
			Assert.Equal ("4", rainbow.tag);
			Assert.Equal ("butterflyMain", rainbow.GetComponent<tk2dSprite> ().spriteName);
			// Three moves spent from the level's 20.
			Assert.Equal ("17", Moves ());
		}
	}

	[Fact]
	public void RefilledCandiesThatMakeARunAreClearedInTheSameMove ()
	{
		using (var session = Play ()) {
			Set (3, 0, 5);
			Set (2, 1, 5);
			Set (2, 2, 5);
			Set (3, 1, 6);
			Set (3, 2, 6);
			Set (3, 3, 7);
			Set (4, 3, 6);
			GameObject[] runs = { Cell (3, 0)._Candy, Cell (2, 1)._Candy, Cell (2, 2)._Candy, Cell (3, 1)._Candy, Cell (3, 2)._Candy, Cell (4, 3)._Candy };
			// The 6 from (4,3) lands at (3,3) and makes a run at (3,1) to (3,3); the 5s at (2,1)
			// and (2,2) fall into (3,1) and (3,2) beside (3,0), a second run cleared within the
			// same move.
			session.Settle ("tap Block-3-3", "tap Block-4-3");
			Assert.All (runs, c => Assert.True (c == null));
			Assert.Equal ("19", Moves ());
			Assert.True (Full ());
		}
	}

	[Fact]
	public void StripesInARunClearTheirLinesAndSetOffTheStripesThereOnce ()
	{
		using (var session = Play ()) {
			Set (3, 2, 5, "2");
			Set (3, 3, 5, "2");
			Set (2, 4, 5);
			Set (3, 0, 4, "1");
			// At k = 4 the list takes (2,4), because that candy is the one swapped into (3,4).
			GameObject[] lines = Enumerable.Range (0, 7).SelectMany (k => new[] { Cell (k == 4 ? 2 : 3, k)._Candy, Cell (k, 0)._Candy }).ToArray ();
			int score = GamePlay.instance.levelScore;
			// The run (3,2) to (3,4) sets off its tag-2 stripes, which clear row i = 3; that row's
			// tag-1 stripe at (3,0) then clears column j = 0.
			session.Settle ("tap Block-2-4", "tap Block-3-4");
			Assert.All (lines, c => Assert.True (c == null));
			// The 7 + 7 cells share (3,0), so 13 cells and three stripes give a bound of 3 × 150 +
			// 13 × 25 = 775.
			Assert.True (GamePlay.instance.levelScore - score >= 3 * 150 + 13 * 25);
			Assert.True (Full ());
		}
	}

	[Fact]
	public void ARainbowSwappedWithACandyClearsEveryCandyOfThatColour ()
	{
		using (var session = Play ()) {
			Set (3, 3, 7, "4");
			Set (3, 4, 5);
			Set (0, 0, 5);
			Set (6, 6, 5);
			Set (5, 1, 5);
			GameObject rainbow = Cell (3, 3)._Candy;
			GameObject[] colour = { Cell (3, 4)._Candy, Cell (0, 0)._Candy, Cell (6, 6)._Candy, Cell (5, 1)._Candy };
			// The rainbow at (3,3) swapped with the colour-5 candy at (3,4) removes all four
			// colour-5 candies and the rainbow itself, for one move.
			session.Settle ("tap Block-3-3", "tap Block-3-4");
			Assert.All (colour, c => Assert.True (c == null));
			Assert.True (rainbow == null);
			Assert.Equal ("19", Moves ());
			Assert.True (Full ());
		}
	}

	[Fact]
	public void ARainbowSwappedWithAWrapperBlastsItsColourAndEveryCellEmptiedIsRefilled ()
	{
		using (var session = Play ()) {
			Set (0, 5, 7, "4");
			Set (0, 6, 5, "3");
			Set (6, 0, 5);
			// Under the pattern, (6,2) holds colour 3 and (4,0) colour 1, so they can only go by a
			// blast around (6,0), two cells away along each line.
			GameObject[] colour = { Cell (0, 6)._Candy, Cell (6, 0)._Candy, Cell (6, 2)._Candy, Cell (4, 0)._Candy };
			session.Settle ("tap Block-0-5", "tap Block-0-6");
			Assert.All (colour, c => Assert.True (c == null));
			Assert.Equal ("19", Moves ());
			Assert.True (Full ());
		}
	}
}
