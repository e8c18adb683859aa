/// <summary>
/// Records whether an item has been consumed. NotConsumed is the default value, 0.
/// </summary>
public enum SecondaryItemInfo
{
    NotConsumed, Consumed
}
