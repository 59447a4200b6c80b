using DG.Tweening;
using UnityEngine;

/// <summary>
/// A level-gift-event box on its map node, named "LevelGiftBox_&lt;type&gt;-&lt;gift level&gt;". It
/// bounces when it lands, then idles; a tap opens the box's info popup.
/// </summary>
public class LevelGiftButton : MonoBehaviour
{
	public void OnFallDownComplete ()
	{
		transform.DOPunchScale (new Vector3 (0.2f, -0.2f, 0f), 0.4f, 1, 0f);
		SetIdleAnimation ();
	}

	public void SetIdleAnimation ()
	{
		GetComponent<Animator> ().Play ("Idle");
	}

	public void OnGiftBoxPressed (Transform box)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (box, true);
			GameObject popup = GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/LevelGiftEventScreen", false, true);
			popup.GetComponent<LevelGiftEventScreen> ().levelNo = name.Substring (name.LastIndexOf ('-') + 1);
		}
	}
}
