/// <summary>
/// Values start at 1, so an unset field's default of 0 matches no member.
/// </summary>
public enum sortingLayers {
	Episodescreen = 1,
	Default = 2
}
