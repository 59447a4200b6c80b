/// <summary>The items a currency is spent on, as analytics names them: a rescue's extra moves.</summary>
public enum VirtualItem
{
	Rescue
}
