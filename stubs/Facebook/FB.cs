// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB), a sign-in service not rebuilt here: nobody is
// logged in, a login is refused (the result carries an error) and a share dialog comes back cancelled, as
// the SDK reports with no signed-in user. Results arrive on the next frame, like the SDK's callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult { }

	class Result : ILoginResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return false; } }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("Facebook: login refused (sign-in is not available here)");
			Loop.Post(() => callback?.Invoke(new Result { Error = "Facebook sign-in is not available" }));
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Debug.Log("Facebook: share cancelled (nobody is logged in)");
			Loop.Post(() => callback?.Invoke(new Result { Cancelled = true }));
		}
	}
}
