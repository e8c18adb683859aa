/*
 * Checks reading on the reader page. Taps on the lower corner images step back and forth one panel
 * at a time, and the end of an episode returns home scrolled to the next tile. Panels read once
 * are served from the disk cache when offline.
 */
using Xunit;

public class ReadingTests
{
    const string Right = "_pictureImageCoinBasDroite", Left = "_pictureImageCoinBasGauche";

    [Fact]
    public void ReadsAnEpisodePanelByPanelThenGoesHomeScrolledToTheNext()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("webView0 PictureView picture");
            emulator.Tap("webView0", "_pictureImage PictureView picture=stream 101x60");
            emulator.Tap(Right, "_pictureImage PictureView picture=stream 102x60");
            emulator.Tap(Right, "_pictureImage PictureView picture=stream 103x60");
            emulator.Tap(Left, "_pictureImage PictureView picture=stream 102x60");
            emulator.Tap(Right, "_pictureImage PictureView picture=stream 103x60");
            // Past the first episode's last panel, the reader returns home scrolled to the next
            // tile, and the progress tile goes on with the following panel.
            emulator.Tap(Right, "scrollView ScrollView scrolled-to=webView1");
            emulator.Tap("progressionView", "_pictureImage PictureView picture=stream 104x60");
            emulator.Tap("_pictureImageCoinBasVersHome", "PageAcceuil");
            emulator.Tap("premiereView", "_pictureImage PictureView picture=stream 101x60");
            emulator.Tap(Right, "102x60");
            emulator.Tap(Right, "103x60");
            emulator.Tap(Right, "_pictureImage PictureView picture=stream 104x60");
        }
    }

    [Fact]
    public void ReadsFromTheDiskCacheOfflineAndShowsTheOfflinePageWithout()
    {
        string data = Run.NewFolder();
        // The first run reads one panel online into the data folder. The second runs offline on
        // the same folder and shows that panel from the cache. The third runs offline on a new
        // folder, has nothing cached, and shows the offline picture.
        using (var emulator = Run.Start(data: data))
        {
            emulator.Phone.See("webView0 PictureView picture");
            emulator.Tap("webView0", "_pictureImage PictureView picture=stream 101x60");
        }
        using (var emulator = Run.Start(offline: true, data: data))
        {
            emulator.Phone.See("webView0 PictureView picture");
            emulator.Tap("webView0", "_pictureImage PictureView picture=stream 101x60");
        }
        using (var emulator = Run.Start(offline: true))
        {
            emulator.Phone.See("webView0 PictureView picture");
            emulator.Tap("webView0", "picture PictureView picture=asset:HorsLigne-tel-fr.png");
            emulator.Tap("picture", "PageAcceuil");
        }
    }
}
