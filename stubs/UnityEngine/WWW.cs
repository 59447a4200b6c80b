// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, a form posted as
// application/x-www-form-urlencoded. GAME_HOSTS="host=127.0.0.1:port,..." points the host names the code
// names at this machine (the path is kept); any other host fails at once as unresolvable, so no request
// leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;

		public string error { get; private set; }

		public string text { get; private set; } = "";

		/// <summary>Posts the form; `yield return` waits until the answer is in (the next frame waits for it).</summary>
		public WWW(string url, WWWForm form)
		{
			var uri = new Uri(url);
			string target = (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',')
				.Select(e => e.Split('=')).Where(e => e.Length == 2 && e[0].Trim() == uri.Host).Select(e => e[1].Trim()).FirstOrDefault();
			if (target == null) { error = "Cannot resolve destination host"; done = true; return; }
			var to = new Uri(uri.Scheme + "://" + target + uri.PathAndQuery);
			Loop.Track(Task.Run(() => Send(to, form)));
		}

		async Task Send(Uri uri, WWWForm form)
		{
			try
			{
				var reply = await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				text = await reply.Content.ReadAsStringAsync();
				if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
			done = true;
		}

		public override bool keepWaiting { get { return !done; } }
	}
}
