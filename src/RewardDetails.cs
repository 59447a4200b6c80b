using System;

/// <summary>One reward of an event or a purchase: its type and amount.</summary>
[Serializable]
public class RewardDetails
{
	public GameRewardType Id;
	public int Value;

	public RewardDetails (GameRewardType id, int value)
	{
		Id = id;
		Value = value;
	}
}
