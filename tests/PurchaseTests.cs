/*
 * Checks purchases through Store.Calls, which records each purchases query, details lookup and buy
 * in order. A paid episode opens the purchase page until one of its offers is bought, and offline
 * it shows the offline page instead. The settings page restores purchases.
 */
using net.obrenor.MediaEntity;
using Xunit;

public class PurchaseTests
{
    const string EpisodeLabel = "_labelUnEpisode", AllLabel = "_labelTousEpisodes";

    [Fact]
    public void APaidEpisodeShowsThePurchasePageUntilItIsBought()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("webView4 PictureView picture");
            // Before either label is tapped, the page has already queried purchases and both
            // offers' details.
            emulator.Tap("webView4", EpisodeLabel + " Label text=\" Dans ce magazine:5 0,99 \"");
            emulator.Phone.See(AllLabel + " Label text=\" FCFA 8,99 \"");
            emulator.Tap(EpisodeLabel, "PageAcceuil");
            emulator.Tap("webView4", "PageAchat");
            emulator.Tap(AllLabel, "PageAcceuil");
            // Each visit repeats the query and the details lookup, and a label tap buys its own
            // offer. Neither buy marks the episode bought, since the next tap opens the purchase
            // page again.
            Assert.Equal(new[] { "purchases", "details /api/achat/offre/5,/api/achat/offre/tous-les-episodes", "buy /api/achat/offre/5",
                "purchases", "details /api/achat/offre/5,/api/achat/offre/tous-les-episodes", "buy /api/achat/offre/tous-les-episodes" }, Store.Calls);
            emulator.Tap("webView4", "PageAchat");
            emulator.Tap("_pictureImage", "PageAcceuil");
            // Only after MarkBought does the same tile open the reader.
            Store.MarkBought("/api/achat/offre/5");
            emulator.Tap("webView4", "_pictureImage PictureView picture=stream 113x60");
        }
        // An offline start on a new data folder shows the offline page instead of the purchase
        // page.
        using (var emulator = Run.Start(offline: true))
        {
            emulator.Phone.See("webView4 PictureView picture");
            emulator.Tap("webView4", "OfflinePage");
        }
    }

    [Fact]
    public void SettingsRestorePurchasesThenGoHome()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("PageAcceuil");
            emulator.Phone.Invoke(() => PageNavigator.Current().SetRootPage(new PageSettings()));
            emulator.Phone.See("labelAide Label text=\"Restaurer les achats");
            // Restoring makes one purchases query and goes home; with the store unreachable, it
            // shows the offline page.
            emulator.Tap("restaurer", "PageAcceuil");
            Assert.Equal(new[] { "purchases" }, Store.Calls);
            emulator.Phone.Invoke(() => PageNavigator.Current().SetRootPage(new PageSettings()));
            emulator.Tap("pictureView", "PageAcceuil");
            emulator.Phone.Invoke(() => PageNavigator.Current().SetRootPage(new PageSettings()));
            Store.Reachable = false;
            emulator.Tap("restaurer", "OfflinePage");
        }
    }
}
