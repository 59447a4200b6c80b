/// <summary>Where a queued popup (PopupQueue) goes in the queue; no popup is queued in this version.</summary>
public enum PopupPriority
{
}
