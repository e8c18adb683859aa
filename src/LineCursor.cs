using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using net.obrenor.MediaEntity;

/// <summary>
/// Cursor over records parsed from an asset file, with the start position of each group and a
/// layered pipeline that loads the current record.
/// </summary>
internal sealed class LineCursor
{
    private int _currentIndex;
    public bool Wrapped;
    /// <summary>
    /// The same provider serves buffers to the HTTP handlers and the file cache.
    /// </summary>
    private readonly ByteSegmentProvider _provider = new ByteSegmentProvider(1048576);
    private readonly BatchedQuery<IDisposable> _query = new BatchedQuery<IDisposable>();
    private IList<CacheKey> _records;
    private IList<int> _groupStarts;

    #region State
    /// <summary>
    /// Layout, 5 bytes: byte 0 is the wrapped flag (93 or 0), bytes 1 to 4 the index in
    /// BitConverter's platform byte order; e.g. wrapped at index 3 on little-endian gives
    /// 93,3,0,0,0.
    /// </summary>
    public byte[] GetState()
    {
        var state = new byte[5];
        state[0] = Wrapped ? (byte)93 : (byte)0x00;
        Array.Copy(BitConverter.GetBytes(GetCurrentIndex()), 0, state, 1, 4);
        return state;
    }

    public void LoadState(byte[] rawData)
    {
        // Any other length, including empty, resets to the first record.
        if (rawData.Length != 5)
        {
            Wrapped = false;
            _currentIndex = 0;
            return;
        }
        // Any non-zero first byte counts as wrapped, not only 93.
        Wrapped = (rawData[0] > 0);
        _currentIndex = BitConverter.ToInt32(rawData, 1);
        // Records must be loaded first; an index outside them falls back to 0.
        if (GetCurrentIndex() < 0 || GetCurrentIndex() >= GetRecords().Count)
            _currentIndex = 0;
    }
    #endregion

    public bool IsLastIndex()
    {
        return GetCurrentIndex() == GetRecords().Count - 1;
    }

    public IList<CacheKey> GetRecords()
    {
        return _records;
    }

    private void SetRecords(IList<CacheKey> value)
    {
        _records = value;
    }

    public IList<int> GetGroupStarts()
    {
        return _groupStarts;
    }

    private void SetGroupStarts(IList<int> value)
    {
        _groupStarts = value;
    }

    public int GetCurrentIndex()
    {
        return _currentIndex;
    }

    public void SetCurrentIndex(int value)
    {
        // The upper bound needs records loaded.
        if (value < 0 || value >= GetRecords().Count)
            throw new IndexOutOfRangeException();

        _currentIndex = value;
    }

    public CacheKey GetCurrent()
    {
        return GetRecords()[GetCurrentIndex()];
    }

    /// <summary>
    /// Returns false at the end of the records. When not wrapped, entering a record with another
    /// sequence number also returns false, but the cursor has already moved onto it.
    /// </summary>
    public bool SkipForward()
    {
        int sequence = GetCurrent().GetSequenceNumber();
        try
        {
            SetCurrentIndex(GetCurrentIndex() + 1);
        }
        catch (IndexOutOfRangeException)
        {
            return false;
        }

        if (Wrapped)
        {
            // Wrapped: versioned records are passed over across groups. Not wrapped: pinned
            // records are passed over within the group. Each skipped record adds one level of
            // recursion.
            if (GetCurrent().IsVersioned())
                return SkipForward();
        }
        else
        {
            if (GetCurrent().GetSequenceNumber() != sequence)
                return false;
            if (GetCurrent().IsPinned())
                return SkipForward();
        }
        return true;
    }

    public bool SkipBack()
    {
        int sequence = GetCurrent().GetSequenceNumber();
        try
        {
            SetCurrentIndex(GetCurrentIndex() - 1);
        }
        catch (IndexOutOfRangeException)
        {
            return false;
        }

        if (Wrapped)
        {
            if (GetCurrent().IsVersioned())
                return SkipBack();
        }
        else
        {
            if (GetCurrent().GetSequenceNumber() != sequence)
            {
                // Returns to the starting record; the false from SkipForward here only reflects
                // the change of sequence and is ignored.
                SkipForward();
                return false;
            }
            if (GetCurrent().IsPinned())
                return SkipBack();
        }
        // Published records are always passed over going back, wrapped or not; SkipForward has no
        // such check.
        if (GetCurrent().IsPublished())
            return SkipBack();
        return true;
    }

    public async Task<SharedResource<IDisposable>> OpenAsync()
    {
        // Sequence numbers above 4 need the user's confirmation; a refusal throws
        // UnauthorizedAccessException.
        if (GetCurrent().GetSequenceNumber() > 4)
        {
            if (!await App.csInstanceUnique_a.navigationHub.ConfirmAsync(new[] { GetCurrent().BuildDisplayName(), StringTable.Get(-1799262083) }))
                throw new UnauthorizedAccessException();
        }
        // The pipeline key is the record index, not the record.
        return await _query.HandleAsync(GetCurrentIndex(), CacheApi.ReadMode.Default);
    }

    public async Task PrefetchCurrentAsync()
    {
        // Only warms the caches: the handle is disposed at once and I/O failures are ignored.
        try
        {
            (await _query.HandleAsync(GetCurrentIndex(), CacheApi.ReadMode.Prefetch)).Dispose();
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Same base address and 8093 ms timeout as the record pipeline.
    /// </summary>
    public async Task LoadSourcesAsync()
    {
        var output = new BitmapRequestHandler<string>
        {
            Source = new Packet<string>(StringTable.Get(-1799262104), new HttpResourceHandler
            {
                Pool = _provider,
                BaseUrl = StringTable.Get(-1799262188),
                TimeoutMs = 8093
            })
        };
        // Files load one after the other; one failing line ends the whole load.
        await LoadFileAsync(StringTable.Get(-1799262172), output);
        await LoadFileAsync(StringTable.Get(-1799261745), output);
    }

    private async Task LoadFileAsync(string fileName, BitmapRequestHandler<string> output)
    {
        using (var reader = new StreamReader(MainActivity2.Current().Assets.Open(fileName), new System.Text.UTF8Encoding(false)))
        {
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                try
                {
                    (await output.HandleAsync(line, CacheApi.ReadMode.Prefetch)).Dispose();
                }
                catch (Exception e)
                {
                    // The failing line becomes the message, so it can be identified.
                    throw new IOException(line, e);
                }
            }
        }
    }

    public async Task LoadRecordsAsync()
    {
        // Raw lines are kept so the pipeline can map a record index back to its line.
        var lines = new List<string>();
        string fileName = App.csInstanceUnique_a.cAjouteLangueA_s(StringTable.Get(-1799261706));
        using (var reader = new StreamReader(MainActivity2.Current().Assets.Open(fileName), new System.Text.UTF8Encoding(false)))
        {
            SetRecords(new List<CacheKey>());
            // Group starts begin with 0 and the group counter with 1, so the first record must
            // have sequence 1.
            SetGroupStarts(new List<int>(new [] { 0 }));
            int group = 1;
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                lines.Add(line);
                var record = new CacheKey();
                record.ParseKey(line);
                // Sequence numbers must rise by one between groups; e.g. 1,1,2,2,3 gives starts
                // 0,2,4.
                if (record.GetSequenceNumber() != group)
                {
                    group++;
                    GetGroupStarts().Add(GetRecords().Count);
                }
                GetRecords().Add(record);
            }
        }

        // Outermost first: last 2 results in memory, BitmapRequestHandler, batches of 12, last 14
        // byte buffers in memory, index to line, file cache, then HTTP. Each ChainedAsyncLoader
        // stores into its Sink what its Source returns.
        _query.Inner = new ChainedAsyncLoader<IDisposable, int>
        {
            Sink = new IBatchFetcher<IDisposable, int>(2),
            Source = new BitmapRequestHandler<int>
            {
                Source = new BatchedQuery<ArraySegment<byte>>
                {
                    BatchSize = 12,
                    Inner = new ChainedAsyncLoader<ArraySegment<byte>, int>
                    {
                        Sink = new IBatchFetcher<ArraySegment<byte>, int>(14),
                        Source = new Packet<int>(StringTable.Get(-1799262104), new ComposedPipeline<ArraySegment<byte>, int, string>
                        {
                            Selector = index =>
                            {
                                // An index past the last line fails with IOException.
                                if (index < lines.Count)
                                    return lines[index];
                                throw new IOException();
                            },
                            Inner = new ChainedAsyncLoader<ArraySegment<byte>, string>
                            {
                                Sink = new FileCacheStore { Pool = _provider },
                                Source = new HttpResourceHandler
                                {
                                    Pool = _provider,
                                    BaseUrl = StringTable.Get(-1799262188),
                                    TimeoutMs = 8093
                                }
                            }
                        })
                    }
                }
            }
        };
    }
}
