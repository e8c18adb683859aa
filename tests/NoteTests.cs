/*
 * Checks the note flows: tapping the note tile shows its picture, and reading past the last panel
 * of a bought episode leads to the note page. That page's button sends a store intent and shows a
 * toast before going home.
 */
using System.Linq;
using Xunit;

public class NoteTests
{
    [Fact]
    public void TheNoteTileShowsItsPictureWhoseTapGoesHome()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("noteView PictureView picture");
            // The asset name carries "fr", the locale Run.Start uses by default.
            emulator.Tap("noteView", "picture PictureView picture=asset:InviteNote-tel-fr.png");
            emulator.Tap("picture", "PageAcceuil");
        }
    }

    [Fact]
    public void AfterTheLastPanelTheNotePageOpensTheStorePageAndThanks()
    {
        using (var emulator = Run.Start())
        {
            // The all-episodes offer is marked bought first, so the tapped tile opens the reader
            // instead of the purchase page.
            Store.MarkBought("/api/achat/offre/tous-les-episodes");
            emulator.Phone.See("webView15 PictureView picture");
            emulator.Tap("webView15", "146x60");
            emulator.Tap("_pictureImageCoinBasDroite", "147x60");
            emulator.Tap("_pictureImageCoinBasDroite", "148x60");
            emulator.Tap("_pictureImageCoinBasDroite", "NotePageImage");
            emulator.Tap("picture", "pictureView PictureView picture=asset:Note-tel-fr.png");
            emulator.Tap("droite", "PageAcceuil");
            Assert.Contains("intent: android.intent.action.VIEW market://details/?id=net.obrenor.dornelix", emulator.Phone.Log);
            Assert.Contains("toast: Merci pour votre note !", emulator.Phone.Log);
        }
    }
}
