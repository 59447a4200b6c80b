// Stand-in for Twitter Kit for Unity (TwitterKit.Unity), a sign-in service not rebuilt here: nobody is
// logged in, a login is refused and a post dialog fails for want of a session. The calls are the ones the
// game makes on FacebookHelper.twitterInstance; answers arrive on the next frame, like the kit's callbacks.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
	public class TwitterSession { }

	public class Twitter
	{
		public bool isUserLoggin() { return false; }

		public void Login(Action<bool> callback) { Login((ok, session) => callback(ok)); }

		public void Login(Action<bool, TwitterSession> callback)
		{
			Debug.Log("Twitter: login refused (sign-in is not available here)");
			Loop.Post(() => callback(false, null));
		}

		public void PostDialog(string message, Action<bool> callback) { PostDialog(message, null, callback); }

		public void PostDialog(string message, TwitterSession session, Action<bool> callback)
		{
			Debug.Log("Twitter: post failed (nobody is logged in): " + message);
			Loop.Post(() => callback(false));
		}
	}
}
