// Stand-in for the store's billing service (not rebuilt): it answers unpaid. Product details come from catalogue.txt for
// the ids asked; there are no purchases and a purchase attempt is not paid. Only a test's own call to MarkBought marks an id
// as bought. When Reachable is false (the offline start), the store can't be connected.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(Store))]

public sealed class Store : IDataSession
{
    internal static readonly HashSet<string> bought = new HashSet<string>();
    public static bool Reachable = true;
    public static readonly List<string> Calls = new List<string>();
    private bool open;

    public static void MarkBought(string id)
    {
        lock (bought) bought.Add(id);
    }

    public bool IsOpen() => open;

    public void SetTransactional(bool value) => throw new NotSupportedException();

    public Task<bool> BeginAsync()
    {
        open = Reachable;
        return Task.FromResult(open);
    }

    public Task CommitAsync()
    {
        open = false;
        return Task.CompletedTask;
    }

    private void Called(string call)
    {
        if (!open)
            throw new IOException();
        lock (Calls) Calls.Add(call);
    }

    public Task<IEnumerable<RequestState>> QueryAsync(QueryContext context, string[] fields)
    {
        Called("details " + string.Join(",", fields));
        Dictionary<string, string> prices = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "catalogue.txt")).Where(line => !line.StartsWith("#"))
            .Select(line => line.Split('\t')).ToDictionary(item => item[0], item => item[1]);
        var details = new List<RequestState>();
        foreach (string id in fields.Where(prices.ContainsKey))
        {
            var state = new RequestState();
            state.SetPath(id);
            state.SetToken(prices[id]);
            details.Add(state);
        }
        return Task.FromResult<IEnumerable<RequestState>>(details);
    }

    public Task<IEnumerable<ReportEntry>> QueryWithPermissionAsync(QueryContext context, IAccessChecker accessChecker)
    {
        Called("purchases");
        lock (bought)
            return Task.FromResult<IEnumerable<ReportEntry>>(bought.Select(id => Entry(id, PurchaseState.Purchased)).ToList());
    }

    public Task<ReportEntry> FindAsync(string key, QueryContext context, string field, IAccessChecker accessChecker)
    {
        Called("buy " + key);
        return Task.FromResult(Entry(key, PurchaseState.Failed));
    }

    private static ReportEntry Entry(string id, PurchaseState state)
    {
        var entry = new ReportEntry();
        entry.SetTitle(id);
        entry.SetPrimaryItem(state);
        return entry;
    }

    public Task<ReportEntry> LookupAsync(string key, string token) => throw new NotSupportedException();

    public Task<ReportEntry> LookupWithPermissionAsync(string key, QueryContext context, string field, IAccessChecker accessChecker) => throw new NotSupportedException();

    public void Dispose() => open = false;
}
