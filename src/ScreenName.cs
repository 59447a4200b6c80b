/// <summary>The screens reported to analytics (the member name is the screen name sent).</summary>
public enum ScreenName
{
	main_screen,
	daily_rewards
}
