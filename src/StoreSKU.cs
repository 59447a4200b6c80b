using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This component stores the SKU for a button.
/// </summary>
public class StoreSKU : MonoBehaviour
{
	public string sku;
	/// <summary>
	/// Whether the product can be bought more than once.
	/// </summary>
	public bool isConsumable;
}
