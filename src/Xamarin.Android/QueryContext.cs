public enum QueryContext
{
    InAppPurchase
}
