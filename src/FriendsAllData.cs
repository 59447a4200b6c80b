/*
 * Holds one friend's record keyed by Facebook id; each constructor fills only part of it, leaving
 * the other properties at their default values.
 */
using UnityEngine;
public class FriendsAllData
{
	public FriendsAllData ()
	{
	}

	public FriendsAllData (string facebook_id, string name)
	{
		FB_Id = facebook_id;
		Name = name;
	}

	public FriendsAllData (string _FB_Id, int _LastUnlockedLevel)
	{
		FB_Id = _FB_Id;
		LastUnlockedLevel = _LastUnlockedLevel;
	}

	public string FB_Id {get;set;}
	public int LastUnlockedLevel {get;set;}
	public string Name {get;set;}
	public string Unique_Id {get;set;}
	public int Coin {get;set;}
}
