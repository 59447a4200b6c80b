/*
 * Holds one friend's score on one level, keyed by Facebook id and level number.
 */
using UnityEngine;

public class FriendsLevelData
{
	public FriendsLevelData ()
	{
	}

	public FriendsLevelData (string facebook_id, int levelNo, int levelScore)
	{
		FB_Id = facebook_id;
		LevelNo = levelNo;
		LevelScore = levelScore;
	}

	/// <summary>
	/// Same as the three-argument form but also records Unique_Id, which otherwise stays null.
	/// </summary>
	public FriendsLevelData (string facebook_id, int levelNo, int levelScore, string unique_id)
	{
		FB_Id = facebook_id;
		LevelNo = levelNo;
		LevelScore = levelScore;
		Unique_Id = unique_id;
	}

	public string FB_Id {get;set;}
	public int LevelNo {get;set;}
	public int LevelScore {get;set;}
	public string Unique_Id {get;set;}
}
