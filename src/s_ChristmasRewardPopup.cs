using UnityEngine;

/// <summary>
/// The special-theme milestone reward popup (p_ChristmasRewardNew); the flag set by the map tells
/// which milestone (special level 10, 20 or 30) was reached.
/// </summary>
public class s_ChristmasRewardPopup : MonoBehaviour
{
	public bool FirstReward;
	public bool SecondReward;
	public bool ThirdReward;
}
