using UnityEngine;

/// <summary>
/// The shop popup (ShopScreen). Its openers tell it where it was opened from and which power
/// purchase, if any, is pending.
/// </summary>
public class s_ShopScreen : MonoBehaviour
{
	public string LastOpenedScreen = string.Empty;
	public int lastPowerPurchaseId;
}
