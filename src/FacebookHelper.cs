using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The player's Facebook side: login, sharing, and the friends who play (their last unlocked level,
/// photo and level scores, filled by DataBaseManager) for the map. Also holds the Twitter kit used
/// for the Twitter shares.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
	public static FacebookHelper instance;

	/// <summary>A friend's photo (or the player's own) is ready, by Facebook id.</summary>
	public static event Action<string> OnUserInviteImages;
	/// <summary>A login has been answered, whether it succeeded or not.</summary>
	public static event Action OnFBLoginResponse;
	/// <summary>The friends' scores asked for by GetUserFriendsLevelsScore have all come.</summary>
	public static event Action OnLevelScoreFetched;

	/// <summary>The logged-in player's Facebook id ("" when nobody is logged in).</summary>
	public string MeId = string.Empty;
	/// <summary>The player and the friends who play, as the server knows them.</summary>
	public List<ServerFriendsData> lstServerFriendData = new List<ServerFriendsData> ();
	/// <summary>Scores by friend and level.</summary>
	public List<PlayingFriendsLevelData> lstPlayingFriendLevelData = new List<PlayingFriendsLevelData> ();
	/// <summary>Folder of the images the shares post.</summary>
	public string FBPost_Image_Path;
	public bool isTwitterAvaiable = true;
	public TwitterKit.Unity.Twitter twitterInstance = new TwitterKit.Unity.Twitter ();

	public class ServerFriendsData
	{
		public string id;
		public string uniqueId = string.Empty;
		public int LastUnlockLevel;
		public bool isImageLoaded;
		public Sprite SpritePhoto;
	}

	public class PlayingFriendsLevelData
	{
		public string id;
		public int friendIndex;
		public int level;
		public int score;

		public PlayingFriendsLevelData (string id, int friendIndex, int level, int score)
		{
			this.id = id;
			this.friendIndex = friendIndex;
			this.level = level;
			this.score = score;
		}
	}

	void Awake ()
	{
		instance = this;
		FBPost_Image_Path = Application.persistentDataPath + "/FBPost/";
	}

	public bool isUserLoggedIn ()
	{
		return FB.IsLoggedIn;
	}

	public bool isInternetAvailable ()
	{
		return GameController.instance.isInternetAvailable ();
	}

	/// <summary>Asks the player to log in; the callback and OnFBLoginResponse get the answer.</summary>
	public void Login (Action<bool> callback)
	{
		FB.LogInWithReadPermissions (new List<string> { "public_profile", "user_friends" }, result => {
			bool loggedIn = string.IsNullOrEmpty (result.Error) && !result.Cancelled && FB.IsLoggedIn;
			callback (loggedIn);
			if (OnFBLoginResponse != null)
				OnFBLoginResponse ();
		});
	}

	/// <summary>Shares the link with a title, message and image; the callback gets whether it was posted.</summary>
	public void PostMessageDialog (string link, string message, string imagePath, string title, Action<bool> callback)
	{
		FB.ShareLink (new Uri (link), title, message, new Uri (imagePath), result => callback (string.IsNullOrEmpty (result.Error) && !result.Cancelled));
	}

	/// <summary>Fetches the friends' scores on those levels (level numbers as text).</summary>
	public void GetFriendsSingleLevelData (List<string> levels)
	{
		foreach (string level in levels)
			DataBaseManager.instance.GetUserFriendsLevelsScore (level.TryParseInt (1));
	}

	public void CallOnLevelScoreFetched ()
	{
		if (OnLevelScoreFetched != null)
			OnLevelScoreFetched ();
	}
}
