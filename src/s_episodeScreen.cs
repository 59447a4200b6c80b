/// <summary>
/// The episode screen's state under its older name: whether the special-theme map is the one shown.
/// </summary>
public static class s_episodeScreen
{
	public static bool IsSpecialMode {
		get { return EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode; }
	}
}
