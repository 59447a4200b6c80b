/// <summary>
/// One section of the level-tournament map, as VirtualEpisodeContent is for the main map; its buttons are
/// built by EpisodeScrollManager_Tournament.
/// </summary>
[System.Serializable]
public class VirtualEpisodeContent_Tournament : VirtualEpisodeContent
{
	public override void InitVirtialEpisode ()
	{
		if (!isInitialized) {
			EpisodeScrollManager_Tournament.Instance.InitializeEpisodeContent (this);
			isInitialized = true;
		}
	}
}
