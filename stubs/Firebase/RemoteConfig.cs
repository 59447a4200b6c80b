// Stand-in for Firebase Remote Config, the static legacy API (Firebase.RemoteConfig.FirebaseRemoteConfig).
// The "server" is a local file of `key = value` lines, <GAME_DATA_DIR>/remoteconfig.txt (a missing file is an
// empty config). FetchAsync reads it (it fails, as offline, when GAME_OFFLINE=1); ActivateFetched makes the
// fetched values the ones GetValue and Keys answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus { Success, Failure, Pending }

	public enum FetchFailureReason { Error, Throttled }

	public class ConfigInfo
	{
		public LastFetchStatus LastFetchStatus { get; internal set; }
		public FetchFailureReason LastFetchFailureReason { get; internal set; }
	}

	public struct ConfigValue
	{
		static readonly string[] yes = { "1", "true", "t", "yes", "y", "on" }, no = { "0", "false", "f", "no", "n", "off", "" };

		internal ConfigValue(string value) { StringValue = value; }

		public string StringValue { get; }

		public bool BooleanValue
		{
			get
			{
				var v = (StringValue ?? "").ToLowerInvariant();
				if (yes.Contains(v)) return true;
				if (no.Contains(v)) return false;
				throw new FormatException("Remote config value \"" + StringValue + "\" is not a boolean");
			}
		}

		public long LongValue { get { return Convert.ToInt64(StringValue, CultureInfo.InvariantCulture); } }

		public double DoubleValue { get { return Convert.ToDouble(StringValue, CultureInfo.InvariantCulture); } }

		public IEnumerable<byte> ByteArrayValue { get { return Encoding.UTF8.GetBytes(StringValue ?? ""); } }
	}

	public static class FirebaseRemoteConfig
	{
		static Dictionary<string, string> fetched, active = new Dictionary<string, string>();

		public static ConfigInfo Info { get; } = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

		public static IEnumerable<string> Keys { get { return active.Keys.ToList(); } }

		/// <summary>
		/// cacheExpiration is ignored: every call rereads the file, whereas the SDK serves cached
		/// values until they are older than that age.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Info.LastFetchStatus = LastFetchStatus.Failure;
				Info.LastFetchFailureReason = FetchFailureReason.Error;
				Debug.Log("Firebase remote config: fetch failed (offline)");
				return Task.CompletedTask;
			}
			var file = Path.Combine(Application.DataDir, "remoteconfig.txt");
			fetched = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (var line in File.ReadAllLines(file))
				{
					int eq = line.IndexOf('=');
					if (eq > 0) fetched[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			Info.LastFetchStatus = LastFetchStatus.Success;
			Debug.Log("Firebase remote config: fetched " + fetched.Count + " values");
			return Task.CompletedTask;
		}

		public static bool ActivateFetched()
		{
			if (fetched == null) return false;
			active = fetched;
			fetched = null;
			return true;
		}

		public static ConfigValue GetValue(string key)
		{
			string v;
			return new ConfigValue(active.TryGetValue(key, out v) ? v : "");
		}
	}
}
