using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

// The kind of store items the hub asks for.
public enum NavigationHubMode
{
    Default = QueryContext.InAppPurchase
}

// The app's purchases, asked of the store (IDataSession); a store that can't be reached is an IOException.
public sealed class NavigationHub
{
    private readonly QueryContext context;

    public NavigationHub(NavigationHubMode mode)
    {
        context = (QueryContext)mode;
    }

    private async Task<T> WithSessionAsync<T>(Func<IDataSession, Task<T>> work)
    {
        IDataSession session = DependencyService.Get<IDataSession>();
        if (!await session.BeginAsync())
            throw new IOException();
        try
        {
            return await work(session);
        }
        finally
        {
            await session.CommitAsync();
        }
    }

    // Is any of these ids bought?
    public Task<bool> ConfirmAsync(string[] ids)
    {
        return WithSessionAsync(async session =>
        {
            foreach (ReportEntry purchase in await session.QueryWithPermissionAsync(context, null))
            {
                if (Array.IndexOf(ids, purchase.GetTitle()) >= 0 && purchase.GetPrimaryItem() == PurchaseState.Purchased)
                    return true;
            }
            return false;
        });
    }

    // The product details of these ids, in their order.
    public Task<IEnumerable<RequestState>> RequeteAsync(string[] ids)
    {
        return WithSessionAsync(session => session.QueryAsync(context, ids));
    }

    public Task<ReportEntry> AcheteAsync(string id)
    {
        return WithSessionAsync(session => session.FindAsync(id, context, id, null));
    }

    public Task<IEnumerable<ReportEntry>> RestorePurchasesAsync()
    {
        return WithSessionAsync(session => session.QueryWithPermissionAsync(context, null));
    }
}
