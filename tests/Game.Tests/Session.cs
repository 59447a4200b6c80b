using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start program as a player does: a fresh device folder, commands on standard input, the
/// log on standard output.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly string DataDir = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N"));

	public Session ()
	{
		Directory.CreateDirectory (DataDir);
	}

	public string Run (params string[] commands)
	{
		var start = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "start.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		start.Environment ["GAME_DATA_DIR"] = DataDir;
		using (var p = Process.Start (start)) {
			var error = p.StandardError.ReadToEndAsync ();
			p.StandardInput.Write (string.Join ("\n", commands) + "\nquit\n");
			p.StandardInput.Close ();
			string output = p.StandardOutput.ReadToEnd ();
			p.WaitForExit ();
			return output + error.Result;
		}
	}

	public void Dispose ()
	{
		try { Directory.Delete (DataDir, true); } catch (IOException) { }
	}
}
