/// <summary>The player properties set in analytics (the member name is the property name sent).</summary>
public enum UserProperty
{
	current_level,
	AdWatcher
}
