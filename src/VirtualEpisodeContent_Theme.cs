using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One section of the special-theme map, as VirtualEpisodeContent is for the main map: its backgrounds,
/// level buttons, level range and the scroll range in which it is shown.
/// </summary>
[System.Serializable]
public class VirtualEpisodeContent_Theme
{
	public string episodeNo;
	public List<GameObject> episodeBg = new List<GameObject> ();
	public int startLevel, endLevel;
	public float velocityStartRange, velocityEndRange;
	[HideInInspector]
	public bool isActive = false;
	public List<GameObject> levelButtons = new List<GameObject> ();
	[HideInInspector]
	public bool isInitialized = false;

	public void ActivateEpisode ()
	{
		if (!isActive) {
			InitVirtialEpisode ();
			episodeBg.ForEach (o => o.SetActive (true));
			levelButtons.ForEach (o => o.SetActive (true));
			isActive = true;
		}
	}

	public void DeActivateEpisode ()
	{
		if (isActive) {
			episodeBg.ForEach (o => o.SetActive (false));
			levelButtons.ForEach (o => o.SetActive (false));
			isActive = false;
		}
	}

	public void InitVirtialEpisode ()
	{
		if (!isInitialized) {
			EpisodeScrollManager_Theme.Instance.InitializeEpisodeContent (this);
			isInitialized = true;
		}
	}
}
