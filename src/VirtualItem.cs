/// <summary>The items a currency is spent on, as analytics names them; none is logged in this version.</summary>
public enum VirtualItem
{
}
