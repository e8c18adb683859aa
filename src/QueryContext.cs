/// <summary>
/// In-app purchase is the only context defined.
/// </summary>
public enum QueryContext
{
    InAppPurchase
}
