// Stand-in for the blast tournament's PHP API (tournamentchk.php, tournament_time.php,
// tournament_scoreudp.php, tournament_scorelist.php, userclaim.php under any path): an HTTP listener on
// 127.0.0.1 over the file <GAME_DATA_DIR>/gameserver.json, the tournament as a person writes it:
// {"Id":1,"StartTime":"2025-06-01T00:00:00Z","EndTime":"2025-06-08T00:00:00Z","SlotSize":50,
//  "Players":[{"Id":"u1","Name":"Ann","SlotNo":1,"Score":1200,"Claimed":false}]}
// No file (or Id 0) means no tournament; outside StartTime..EndTime none is running to join.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

/// <summary>
/// Start takes a free loopback port by briefly opening a TcpListener on port 0, then serves it with
/// an HttpListener in a background task. Serve handles one request at a time and passes the page's
/// file name and the form fields to Answer. Answer rereads gameserver.json on every call and writes
/// it back only after a successful join, score or claim reply. The options object is also the lock
/// that keeps Start and each Answer from running at the same time.
/// </summary>
public static class GameServer
{
	class Tournament
	{
		public int Id, SlotSize = 50;
		public DateTimeOffset StartTime, EndTime;
		public List<Player> Players = new List<Player>();
	}

	class Player
	{
		public string Id, Name;
		public int SlotNo = 1, Score;
		public bool Claimed;
	}

	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
	static readonly object fail = new { Message = false };
	static string address;

	/// <summary>Starts the listener (once per process) on a free port; returns "127.0.0.1:port".</summary>
	public static string Start()
	{
		lock (options)
		{
			if (address != null) return address;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(() => Serve(listener));
			return address = "127.0.0.1:" + port;
		}
	}

	static async Task Serve(HttpListener listener)
	{
		while (true)
		{
			var c = await listener.GetContextAsync();
			string reply;
			try
			{
				var form = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
				lock (options) reply = Answer(Path.GetFileName(c.Request.Url.AbsolutePath), form);
				c.Response.StatusCode = reply == null ? 404 : 200;
			}
			catch (Exception e) { reply = "GameServer: " + e.Message; Console.Error.WriteLine(reply); c.Response.StatusCode = 500; }
			c.Response.ContentType = "application/json";
			try { c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply ?? "Not Found")); c.Response.Close(); }
			catch (Exception) { }
		}
	}

	static string Answer(string page, NameValueCollection f)
	{
		string file = Path.Combine(UnityEngine.Application.DataDir, "gameserver.json");
		var t = File.Exists(file) ? JsonSerializer.Deserialize<Tournament>(File.ReadAllText(file), options) : null;
		if (t != null && t.Id == 0) t = null;
		var now = DateTimeOffset.Now;
		bool running = t != null && t.StartTime <= now && now < t.EndTime;
		var p = t?.Players.Find(x => x.Id == f["uid"]);
		if (page != "tournamentchk.php" && f["tournamentid"] != t?.Id.ToString()) p = null;
		object reply = fail;
		bool save = true;
		switch (page)
		{
			case "tournamentchk.php":
				if (!running) break;
				if (p == null) t.Players.Add(p = new Player { Id = f["uid"], Name = f["username"], SlotNo = t.Players.Count / Math.Max(1, t.SlotSize) + 1 });
				reply = Entry(t, p);
				break;
			case "tournament_time.php":
				if (p != null) reply = Entry(t, p);
				save = false;
				break;
			case "tournament_scoreudp.php":
				if (p == null || !running || !int.TryParse(f["score"], out p.Score)) break;
				p.Name = f["username"] ?? p.Name;
				reply = new { Message = true };
				break;
			case "tournament_scorelist.php":
				save = false;
				var slot = t != null && t.Id.ToString() == f["tournamentid"] ? t.Players.Where(x => x.SlotNo.ToString() == f["slotno"]) : new Player[0];
				reply = new
				{
					data = slot.OrderByDescending(x => x.Score).Select(x => new Dictionary<string, object>
					{
						["Unique_Id"] = new { S = x.Id }, ["Tournament_Id"] = new { N = t.Id.ToString() },
						["SlotNo"] = new { N = x.SlotNo.ToString() }, ["Score"] = new { N = x.Score.ToString() },
						["UserName"] = new { S = x.Name ?? "Guest User" }
					})
				};
				break;
			case "userclaim.php":
				if (p == null || now < t.EndTime || p.Claimed) break;
				p.Claimed = true;
				reply = new { Message = true };
				break;
			default: return null;
		}
		if (save && reply != fail) File.WriteAllText(file, JsonSerializer.Serialize(t, options));
		return JsonSerializer.Serialize(reply);
	}

	/// <summary>The player's entry: ids, the tournament's times and the time left as HH:MM:SS.</summary>
	static object Entry(Tournament t, Player p)
	{
		var left = t.EndTime - DateTimeOffset.Now;
		if (left < TimeSpan.Zero) left = TimeSpan.Zero;
		return new Dictionary<string, object>
		{
			["Message"] = true, ["Tournament_Id"] = t.Id, ["SlotNo"] = p.SlotNo, ["Score"] = p.Score, ["isClaim"] = p.Claimed ? 1 : 0,
			["StartTime"] = t.StartTime.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
			["EndTime"] = t.EndTime.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
			["CompletionTime"] = ((int)left.TotalHours).ToString("00") + ":" + left.ToString("mm\\:ss")
		};
	}
}
