using UnityEngine;

/// <summary>
/// The popup a special-theme gift button opens (p_ChristmasRewardClick); the flag set by the button
/// tells which milestone reward (special level 10, 20 or 30) it shows.
/// </summary>
public class ChristmasRewardClicked : MonoBehaviour
{
	public bool isRewardFirst;
	public bool isRewardSecond;
	public bool isRewardThird;
}
