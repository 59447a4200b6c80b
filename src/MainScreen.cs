using UnityEngine;

/// <summary>
/// The title screen. After the age notice it asks for the player's region, which decides the
/// consent rules that apply.
/// </summary>
public class MainScreen : MonoBehaviour
{
	public void callRegionPopupNew ()
	{
		GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/p_RegionPopup", false, true);
	}
}
