/*
 * Android binder contract for an in-app billing service. It checks whether billing is supported,
 * builds buy and upgrade intents as bundles, lists purchases with a continuation token, and
 * consumes a purchase by its token.
 */
using Android.OS;

internal interface IBillingServiceBinder : IInterface
{
    int IsBillingSupported(int apiVersion, string packageName, string type);
    Bundle GetBuyIntent(int apiVersion, string packageName, string type, Bundle skusBundle);
    Bundle GetBuyIntentForUpgrade(int apiVersion, string packageName, string sku, string type, string developerPayload);
    Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken);
    int ConsumePurchase(int apiVersion, string packageName, string purchaseToken);
}
