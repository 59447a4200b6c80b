using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friends on the map: while the player is logged in to Facebook, a photo frame on the node of each
/// friend's last unlocked level.
/// </summary>
public class FacebookEpisodeFriendsData : MonoBehaviour
{
	public GameObject friendFrame;
	List<GameObject> frames = new List<GameObject> ();

	public void ShowFriendsData ()
	{
		frames.ForEach (f => Destroy (f));
		frames.Clear ();
		if (!FacebookHelper.instance.isUserLoggedIn ())
			return;
		foreach (FacebookHelper.ServerFriendsData friend in FacebookHelper.instance.lstServerFriendData) {
			Transform node = EpisodeScreenManager.instance._container_episodeLevel.Find ("Level-" + friend.LastUnlockLevel);
			if (friend.id != FacebookHelper.instance.MeId && node != null) {
				GameObject frame = Instantiate (friendFrame, node);
				frame.SetActive (true);
				frame.AddComponent<FacebookImageUpdator> ().Fb_Id = friend.id;
				frames.Add (frame);
			}
		}
	}
}
