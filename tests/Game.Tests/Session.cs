using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the start program as a player does: a device folder of the test's own data, commands on
/// standard input, the log on standard output. Sessions on one device follow each other like
/// restarts of the game.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly string DataDir = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N"));
	public readonly Dictionary<string, string> Environment = new Dictionary<string, string> ();

	public Session ()
	{
		Directory.CreateDirectory (DataDir);
	}

	/// <summary>A file in the device folder (PlayerPrefs.json, saved XML, a stand-in server's table).</summary>
	public Session Write (string name, string content)
	{
		Directory.CreateDirectory (Path.GetDirectoryName (Path.Combine (DataDir, name)));
		File.WriteAllText (Path.Combine (DataDir, name), content);
		return this;
	}

	/// <summary>Saved progress: levels 1..last reached, each passed level with that score.</summary>
	public Session Levels (int last, int score = 2000)
	{
		return Write ("LevelData.xml", "<Levels>" + string.Concat (Enumerable.Range (1, last).Select (i =>
			"<level id=\"" + i + "\" status=\"1\" score=\"" + (i < last ? score : 0) + "\" ratings=\"" + (i < last ? 1 : 0) + "\" retry=\"0\" LevelType=\"Reguler\" RemainingMoves=\"0\" RemainingObjectives=\"\" TotalBoostPowerUsed=\"0\" TotalInGamePowerUsed=\"0\" TotalMultiRescueCount=\"0\" TotalRescueCount=\"0\" TotalSpentCoins=\"0\" />")) + "</Levels>");
	}

	public string Read (string name)
	{
		return File.ReadAllText (Path.Combine (DataDir, name));
	}

	public string Run (params string[] commands)
	{
		var start = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "start.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		start.Environment ["GAME_DATA_DIR"] = DataDir;
		start.Environment.Remove ("GAME_HOSTS"); // an in-process boot pointed it at this process's game server
		foreach (var e in Environment)
			start.Environment [e.Key] = e.Value;
		using (var p = Process.Start (start)) {
			var error = p.StandardError.ReadToEndAsync ();
			p.StandardInput.Write (string.Join ("\n", commands) + "\nquit\n");
			p.StandardInput.Close ();
			string output = p.StandardOutput.ReadToEnd ();
			p.WaitForExit ();
			return output + error.Result;
		}
	}

	/// <summary>
	/// Boots the game in this process on this device folder (tests of the rules, and tests that make
	/// their own calls into the game); its log is kept in Log.
	/// </summary>
	public Session Boot ()
	{
		System.Environment.SetEnvironmentVariable ("GAME_DATA_DIR", DataDir);
		Loop.Reset ();
		Screen.orientation = ScreenOrientation.Portrait;
		UnityEngine.Debug.Out = Log;
		Program.Boot ();
		return this;
	}

	public readonly StringWriter Log = new StringWriter ();

	/// <summary>Player commands in this process.</summary>
	public string Do (params string[] commands)
	{
		foreach (string c in commands)
			Player.Execute (c);
		return Log.ToString ();
	}

	/// <summary>
	/// Player commands in this process, each followed by the time the board takes to settle: a swap's
	/// cascade lasts as long as its random refill makes it.
	/// </summary>
	public string Settle (params string[] commands)
	{
		foreach (string c in commands) {
			Player.Execute (c);
			for (int n = 0; n < 100 && !GamePlay.instance.canBeSwiped (); n++)
				Player.Execute ("wait 0.5");
		}
		return Log.ToString ();
	}

	/// <summary>The lines the last `show` in a log printed, from the line naming that object on.</summary>
	public static string Shown (string log, string command)
	{
		int at = log.LastIndexOf ("> " + command);
		int end = log.IndexOf ("\n> ", at + 1);
		return end < 0 ? log.Substring (at) : log.Substring (at, end - at);
	}

	public void Dispose ()
	{
		try { Directory.Delete (DataDir, true); } catch (IOException) { }
	}
}
