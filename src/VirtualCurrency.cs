/// <summary>The game's currencies as analytics names them.</summary>
public enum VirtualCurrency
{
	Coin
}
