using UnityEngine;

/// <summary>
/// The help pages over the map; the settings slider's help button adds it to the "Cameras" object.
/// It shows the help page until the page's close button or the back key closes it, then hides the
/// map's help background and removes itself.
/// </summary>
public class HelpAll : MonoBehaviour
{
	GameObject page;

	void Start ()
	{
		page = GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/HelpAll", false, true);
	}

	void Update ()
	{
		if (page == null) {
			EpisodeScreen_Buttons.instance.Help_BlackBG.gameObject.SetActive (false);
			Destroy (this);
		}
	}
}
