using System;

/// <summary>
/// A power on a boost screen: its id, status and count from the game data, its coin price and
/// whether it is selected. The screen changes it through its reference.
/// </summary>
[Serializable]
public class powerDetails
{
	public int powerId;
	public int powerStatus;
	public int powerCount;
	public int originalCount;
	public int powerValue;
	public bool isSelected;

	public powerDetails (int id, int status, int count)
	{
		powerId = id;
		powerStatus = status;
		powerCount = count;
	}

	public powerDetails (int id, int status, int count, int price, bool selected) : this (id, status, count)
	{
		powerValue = price;
		isSelected = selected;
	}
}
