/*
 * Checks sleep and restart. The reader saves its position to files/reprise.bin, and a later start
 * on the same data folder resumes there from the progress tile. A picture page goes home on sleep,
 * and a locale change makes the resume start over from the splash. Startup deletes cache files
 * whose name prefix differs from the current one.
 */
using System.IO;
using System.Threading;
using Xunit;

public class SleepTests
{
    [Fact]
    public void SleepInTheReaderSavesThePositionThatTheNextStartContinues()
    {
        string data = Run.NewFolder();
        using (var emulator = Run.Start(data: data))
        {
            emulator.Phone.See("webView1 PictureView picture");
            emulator.Tap("webView1", "104x60");
            emulator.Tap("_pictureImageCoinBasDroite", "_pictureImage PictureView picture=stream 105x60");
            emulator.Phone.Sleep();
            // The file may appear only after Sleep returns, so the test polls for up to 5 seconds.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(data, "files", "reprise.bin")), 5000));
            emulator.Phone.Resume();
            emulator.Phone.See("_barreBasScroll Grid\n");
        }
        using (var emulator = Run.Start(data: data))
        {
            emulator.Phone.See("progressionView PictureView picture");
            emulator.Tap("progressionView", "_pictureImage PictureView picture=stream 105x60");
        }
    }

    [Fact]
    public void SleepOnAPicturePageGoesHomeAndALanguageChangeStartsOver()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("noteView PictureView picture");
            emulator.Tap("noteView", "NotePageImage");
            emulator.Phone.Sleep();
            emulator.Phone.See("PageAcceuil");
            // Changing the locale while asleep makes the resume start over from the splash, now
            // with English tile pictures.
            emulator.Phone.SetLocale("en-US");
            emulator.Phone.Resume();
            emulator.Phone.See("splashPicture");
            emulator.Phone.See("premiereView PictureView picture=asset:PremiereNonVisio-EN");
        }
    }

    [Fact]
    public void TheStartDeletesCachedPanelsOfOtherLanguagesOrVersions()
    {
        string data = Run.NewFolder(), cache = Path.Combine(data, "cache");
        Directory.CreateDirectory(cache);
        foreach (string name in new[] { "EN3-201612011200000101.n", "fr2-201612011200000101.n", "fr3-201612011200000101.n" })
            File.WriteAllText(Path.Combine(cache, name), "");
        using (var emulator = Run.Start(data: data))
        {
            // Of the three files, only the one with the current prefix is kept; the deletion may
            // finish after the start, hence the poll.
            Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(cache).Length == 1, 5000));
            Assert.True(File.Exists(Path.Combine(cache, "fr3-201612011200000101.n")));
        }
    }
}
