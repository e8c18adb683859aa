using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class RuleTests
{
    static CacheKey Key(string line) { var key = new CacheKey(); key.ParseKey(line); return key; }

    /// <summary>
    /// Line(2, 1, "h-j.s-m") is "fr3-201612011200000201.h-j.s-m": two digits each for episode and
    /// panel, then the kind after the dot.
    /// </summary>
    static string Line(int episode, int panel, string kind) => $"fr3-20161201120000{episode:00}{panel:00}.{kind}";

    [Theory]
    [InlineData("h-j.s-m", 16, true, true, false)]
    [InlineData("h-j.n", 1, true, false, false)]
    [InlineData("s-m", 9, false, true, true)]
    [InlineData("s-s", 2, false, false, true)]
    [InlineData("h-t", 3, false, false, true)]
    [InlineData("h", 4, false, false, true)]
    [InlineData("n", 10, false, false, false)]
    public void ParseKeyReadsTheKindAndTheEpisode(string kind, int episode, bool pinned, bool published, bool versioned)
    {
        var key = Key(Line(2, 1, "h-j.s-m"));
        key.ParseKey(Line(episode, 7, kind)); // a new line on the same key replaces all that the first one set
        Assert.Equal((pinned, published, versioned, episode), (key.IsPinned(), key.IsPublished(), key.IsVersioned(), key.GetSequenceNumber()));
        // The display name is the store id of the episode's offer.
        Assert.Equal("/api/achat/offre/" + episode, key.BuildDisplayName());
    }

    // LoadRecordsAsync reads only the app's asset file: custom lines go in through the private SetRecords.
    static LineCursor Cursor()
    {
        var cursor = new LineCursor();
        typeof(LineCursor).GetMethod("SetRecords", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(cursor, new object[] { new[] { Line(1, 1, "n"), Line(1, 2, "h-j.n"), Line(1, 3, "s-m"), Line(1, 4, "n"),
                Line(2, 1, "h"), Line(2, 2, "h-j.s-m"), Line(2, 3, "n") }.Select(Key).ToList() });
        return cursor;
    }

    [Theory]
    [InlineData(false, true, 0, true, 2)]   // over a pinned panel, stops on a published one
    [InlineData(false, true, 3, false, 4)]  // the episode's end: on to the next one's start, but says no
    [InlineData(false, true, 6, false, 6)]  // the last panel
    [InlineData(false, false, 6, true, 4)]  // back over a pinned panel, stops on a versioned one
    [InlineData(false, false, 4, false, 4)] // the episode's start: stays
    [InlineData(false, false, 3, true, 0)]  // back over a published, then a pinned panel
    [InlineData(false, false, 0, false, 0)] // the first panel
    [InlineData(true, true, 0, true, 1)]    // wrapped: stops on a pinned panel
    [InlineData(true, true, 1, true, 3)]    // wrapped: over a published (versioned) panel
    [InlineData(true, true, 3, true, 5)]    // wrapped: over a versioned panel into the next episode
    [InlineData(true, false, 6, true, 3)]   // wrapped: back over a published pinned and a versioned panel, out of the episode
    [InlineData(true, false, 3, true, 1)]   // wrapped: back over a versioned panel, stops on a pinned one
    public void SkipsFollowTheKindsAndTheEpisodeEdges(bool wrapped, bool forward, int from, bool moved, int to)
    {
        var cursor = Cursor();
        cursor.Wrapped = wrapped;
        cursor.SetCurrentIndex(from);
        Assert.Equal((moved, to), (forward ? cursor.SkipForward() : cursor.SkipBack(), cursor.GetCurrentIndex()));
    }

    [Fact]
    public void TheStateKeepsModeAndPanelAndFallsBackToTheStart()
    {
        var cursor = Cursor();
        cursor.Wrapped = true;
        cursor.SetCurrentIndex(6);
        Assert.True(cursor.IsLastIndex());
        var other = Cursor();
        other.LoadState(cursor.GetState());
        Assert.Equal((true, 6), (other.Wrapped, other.GetCurrentIndex()));
        // Byte 0 holds the mode and bytes 1 to 4 the index, low byte first, so 5,0,0,0 is 5.
        other.LoadState(new byte[] { 0, 5, 0, 0, 0 });
        Assert.Equal((false, 5, false), (other.Wrapped, other.GetCurrentIndex(), other.IsLastIndex()));
        Assert.Equal(new byte[] { 0, 5, 0, 0, 0 }, other.GetState());
        // Index 7 is past the last record (6): the index falls back to 0 and the mode is kept.
        other.LoadState(new byte[] { 93, 7, 0, 0, 0 });
        Assert.Equal((true, 0), (other.Wrapped, other.GetCurrentIndex()));
        // Set away from 0 so that the fallback is seen to overwrite it.
        other.SetCurrentIndex(3);
        other.LoadState(new byte[] { 93, 255, 255, 255, 255 });
        Assert.Equal((true, 0), (other.Wrapped, other.GetCurrentIndex()));
        other.SetCurrentIndex(3);
        // Four bytes are too short, so both mode and index fall back.
        other.LoadState(new byte[] { 93, 3, 0, 0 });
        Assert.Equal((false, 0), (other.Wrapped, other.GetCurrentIndex()));
    }

    [Fact]
    public async Task TheLoadedListStartsAGroupAtEachEpisode()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("PageAcceuil");
            var cursor = new LineCursor();
            await cursor.LoadRecordsAsync();
            Assert.Equal(48, cursor.GetRecords().Count);
            // 16 episodes of three panels each, so the groups start at 0, 3, ... 45.
            Assert.Equal(Enumerable.Range(0, 16).Select(episode => episode * 3), cursor.GetGroupStarts());
        }
    }
}
