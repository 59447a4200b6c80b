// Stand-in for the UnbiasedTime plugin (a clock the user cannot move back): here the device clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("UnbiasedTimeSingleton").AddComponent<UnbiasedTime>();
			return instance;
		}
	}

	public DateTime Now() { return DateTime.Now; }
}
