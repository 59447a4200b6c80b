using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Settles who the player is before the online services start: a Live player (the store build), a
/// Local one (the team's test devices, which use the test servers) or NotFetched until the device is
/// online. No address service or time server is reached from here, so every player is Live and the
/// server time is the device clock (isLocalTimeUsed).
/// </summary>
public class IpAddressManager : Singleton<IpAddressManager>
{
	public enum GameUser
	{
		NotFetched,
		Live,
		Local
	}

	public GameUser gameUserType = GameUser.NotFetched;
	public bool isLocalTimeUsed = true;

	public static event Action OnIpAddressReceived;

	void Start ()
	{
		StartCoroutine (FetchUserType ());
	}

	/// <summary>Waits for the network, then settles the user type and tells the listeners.</summary>
	IEnumerator FetchUserType ()
	{
		while (Application.internetReachability == NetworkReachability.NotReachable)
			yield return new WaitForSeconds (5f);
		gameUserType = GameUser.Live;
		Debug.Log ("IpAddressManager: user type " + gameUserType);
		if (OnIpAddressReceived != null)
			OnIpAddressReceived ();
	}

	/// <summary>Runs the callback with the user type once it is settled.</summary>
	public IEnumerator CheckForLocalUser (Action<GameUser> callback)
	{
		while (gameUserType == GameUser.NotFetched)
			yield return null;
		callback (gameUserType);
	}

	public DateTime GetCurrentServerTime ()
	{
		return DateTime.Now;
	}
}
