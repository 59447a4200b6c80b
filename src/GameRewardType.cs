/// <summary>
/// What a reward gives. A power's value is its power id in the game data (Power_&lt;id&gt; on the
/// boost screens); the names are also the names of the reward icons. Bomb, Rainbow and Hammer
/// are named by the level-gift fallback rewards.
/// </summary>
public enum GameRewardType
{
	Coin,
	Wrap = 1,
	Swap = 2,
	Scissor = 4,
	Dartpower = 5,
	Pluspower = 6,
	Movesplus = 7,
	Bombstripe = 8,
	OnFire = 9,
	Plusbomb = 11,
	InfiniteLife,
	Bomb,
	Rainbow,
	Hammer
}
