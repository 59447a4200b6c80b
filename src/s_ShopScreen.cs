using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop popup (ShopScreen). Its openers tell it where it was opened from and which power
/// purchase, if any, is pending. Each product button's StoreSKU names a product of the store's
/// catalogue, shown with its description and the price the store reports; the button buys it.
/// </summary>
public class s_ShopScreen : MonoBehaviour
{
	public string LastOpenedScreen = string.Empty;
	public int lastPowerPurchaseId;

	void OnEnable ()
	{
		foreach (StoreSKU product in gameObject.GetComponentsInChildren<StoreSKU> ()) {
			SkuData data = InAppDataManager.Instance.GetSkuDataForKey (product.sku);
			product.transform.Find ("txt-description").GetComponent<Text> ().text = data.inappdescription;
			product.transform.Find ("txt-price").GetComponent<Text> ().text = data.price;
		}
	}

	/// <summary>Opened from the rescue popup (too few coins), closing brings the rescue back, so the level goes on to a rescue or fails.</summary>
	void OnDisable ()
	{
		if (LastOpenedScreen == "LevelTournament_Rescue")
			GamePlayController.instance.OnLevelRescue ();
	}

	public void OnProductPressed (Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			InAppDataManager.Instance.PurchaseProduct (clickedButton.GetComponent<StoreSKU> ().sku);
		}
	}

	public void OnRestorePressed (Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			InAppDataManager.Instance.RestoreInAppData ();
		}
	}

	public void OnClosePressed (Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			GameController.instance.OnCloseButtonPressed (true);
		}
	}
}
