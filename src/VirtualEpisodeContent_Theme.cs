/// <summary>
/// One section of the special-theme map, as VirtualEpisodeContent is for the main map; its buttons are
/// built by EpisodeScrollManager_Theme.
/// </summary>
[System.Serializable]
public class VirtualEpisodeContent_Theme : VirtualEpisodeContent
{
	public override void InitVirtialEpisode ()
	{
		if (!isInitialized) {
			EpisodeScrollManager_Theme.Instance.InitializeEpisodeContent (this);
			isInitialized = true;
		}
	}
}
