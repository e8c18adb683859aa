/*
 * Unit tests for the helper extensions: file-name edits, text splitting, async file calls, list
 * operations, IndexedList, task timeouts and cancellation, AppException, the settings singleton
 * and thread affinity. Each test builds its own inputs and checks exact results, so the expected
 * values show how edge cases are treated, such as a dot in a folder name or a missing path. The
 * nested Item, Reader and Settings types supply an index holder, a value source and a platform
 * proxy whose calls return null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Late = System.TimeoutException;

public class HelperTests
{
    [Fact]
    public void FileNamesGetSuffixPrefixAndExtensionsChanged()
    {
        string dir = Path.Combine("cache", "fr");
        // The suffix goes before the extension and the folder part is kept; a name with no
        // extension just gets the suffix appended.
        Assert.Equal(Path.Combine(dir, "Note-tel.png"), Path.Combine(dir, "Note.png").AddFileNameSuffix("-tel"));
        Assert.Equal("Note-tel", "Note".AddFileNameSuffix("-tel"));
        Assert.Equal(Path.Combine(dir, "fr3-Note.png"), Path.Combine(dir, "Note.png").AddFileNamePrefix("fr3-"));
        // Only the text after the last dot is the extension, so "a.tar.gz" keeps ".tar" when the
        // extension is changed.
        Assert.Equal("gz", "a.tar.gz".GetExtension());
        Assert.Equal("a.tar.bin", "a.tar.gz".ChangeExtension("bin"));
        // The dot in the folder name cache.v2 must not be read as an extension: with no dot in the
        // file name itself, the suffix and the new extension both go on the end.
        string versioned = Path.Combine("cache.v2", "Note");
        Assert.Equal(versioned + "-tel", versioned.AddFileNameSuffix("-tel"));
        Assert.Equal(versioned + ".bin", versioned.ChangeExtension("bin"));
    }

    [Fact]
    public void TextSplitsAndKeepsAllowedChars()
    {
        // Whitespace runs come back as items of their own, with tabs and line breaks turned into
        // spaces; a string that starts with a word gets an empty first item, as the next case
        // shows.
        Assert.Equal(new[] { "   ", "ab", " ", "c" }, " \t ab c".SplitWords());
        Assert.Equal(new[] { "", "ab", "  ", "cd", " " }, "ab \ncd ".SplitWords());
        // Seven characters in chunks of 3 leave a last chunk of 1.
        Assert.Equal(new[] { "abc", "def", "g" }, "abcdefg".SplitIntoChunks(3));
        var lower = UnicodeCategory.LowercaseLetter;
        // Lowercase letters form the pieces and other characters separate them, so "1ab22c" gives
        // an empty piece before "ab" and one between the two digits; RemoveEmptyEntries drops
        // both.
        Assert.Equal(new[] { "", "ab", "", "c" }, "1ab22c".SplitByCategory(lower, StringSplitOptions.None));
        Assert.Equal(new[] { "ab", "c" }, "1ab22c".SplitByCategory(lower, StringSplitOptions.RemoveEmptyEntries));
        // Every character not in the lookup is dropped, and a repeated character in the lookup
        // string does no harm.
        Assert.Equal("abba", "a-b_b.a!".KeepChars("aab".ToCharLookup()));
    }

    [Fact]
    public async Task FileCallsWorkAndFailWithIOExceptionOnMissingPaths()
    {
        string dir = Run.NewFolder(), file = Path.Combine(dir, "fr3-1.n"), gone = Path.Combine(dir, "none"), moved = dir + "-moved";
        Directory.CreateDirectory(dir);
        File.WriteAllText(file, "abc");
        Assert.Equal(new[] { file }, await dir.GetFilesAsync());
        // FileExistsAsync is false for a folder, while PathExistsAsync is true for it.
        Assert.True(await file.FileExistsAsync() && !await dir.FileExistsAsync());
        Assert.True(await dir.PathExistsAsync() && !await gone.PathExistsAsync());
        Assert.Equal(3, (await file.GetFileInfoAsync()).Length);

        // Each call on a missing path must fault with IOException or a type derived from it, which
        // ThrowsAnyAsync accepts.
        await Assert.ThrowsAnyAsync<IOException>(() => gone.GetFileInfoAsync());
        await Assert.ThrowsAnyAsync<IOException>(() => gone.GetFilesAsync());
        await Assert.ThrowsAnyAsync<IOException>(() => Path.Combine(gone, "x").DeleteFileAsync());
        await Assert.ThrowsAnyAsync<IOException>(() => gone.MoveDirectoryAsync(moved));

        // Deleting a file that is already gone succeeds, unlike deleting inside a missing folder
        // above.
        await file.DeleteFileAsync();
        await file.DeleteFileAsync();
        Assert.False(File.Exists(file));
        await dir.MoveDirectoryAsync(moved);
        Assert.True(Directory.Exists(moved) && !Directory.Exists(dir));
    }

    [Fact]
    public void ListsSwapResizeMoveFillAndTakeFromTheEnds()
    {
        // Trace: Swap gives c,b,a; MoveToFront(2) gives a,c,b; Resize(5) pads with two nulls.
        IList<string> list = new List<string> { "a", "b", "c" };
        list.Swap(0, 2);
        list.MoveToFront(2);
        list.Resize(5);
        Assert.Equal(new[] { "a", "c", "b", null, null }, list);
        // Shrinking to 2 leaves a,c, then ResizeUsing pads with values from Reader.Read, here "r".
        list.Resize(2);
        list.ResizeUsing(4, new Reader());
        Assert.Equal(new[] { "a", "c", "r", "r" }, list);
        // ResizeUsing(1) leaves a, AddRange gives a,x,y,z, Truncate(9) exceeds the count and
        // changes nothing, and Truncate(3) cuts to a,x,y.
        list.ResizeUsing(1, new Reader());
        ListExtensions.AddRange(list, new[] { "x", "y", "z" });
        list.Truncate(9);
        list.Truncate(3);
        Assert.Equal(new[] { "a", "x", "y" }, list);
        // With the comparer, "X" matches "x" at index 1.
        Assert.Equal(1, list.IndexOf("X", StringComparer.OrdinalIgnoreCase));

        string[] array = ListExtensions.ToArray(list);
        Assert.Equal(list, array);
        // AsArray hands back the same instance for an array but a new array for a List.
        Assert.Same(array, ((IList<string>)array).AsArray());
        Assert.NotSame(list, list.AsArray());

        // PeekLast leaves the list as it is; PopLast and DequeueFirst remove from each end,
        // leaving one item that Fill overwrites.
        Assert.Equal("y", list.PeekLast());
        Assert.Equal("y", list.PopLast());
        Assert.Equal("a", list.DequeueFirst());
        list.Fill("f");
        Assert.Equal(new[] { "f" }, list);
        IList<Item> items = new List<Item> { null, null };
        // FillWithNew puts a distinct new instance in each slot, and FillWithDefault puts null
        // back.
        items.FillWithNew();
        Assert.True(items[0] != null && items[1] != null && items[0] != items[1]);
        items.FillWithDefault();
        Assert.Equal(new Item[2], items);
    }

    [Fact]
    public void IndexedListKeepsEachItemsIndexThroughChanges()
    {
        Item a = new Item(), b = new Item(), c = new Item(), d = new Item(), e = new Item();
        // The list keeps each item's position in the item's own Index through IMutableValue, as
        // the e.Index check below shows.
        var list = new IndexedList<Item> { a, b };
        list.AddRange(new[] { c });
        list.Insert(1, d);
        Assert.Equal(new[] { a, d, b, c }, list);
        list.RemoveAt(0);
        list[1] = e;
        Assert.Equal(new[] { d, e, c }, list);
        Assert.Equal(1, list.IndexOf(e));

        Assert.True(list.Remove(c));
        Assert.True(!list.Contains(c) && list.IndexOf(c) == -1 && !list.Remove(c));
        Assert.True(list.Remove(d));
        Assert.True(!list.Contains(d) && list.IndexOf(d) == -1 && !list.Remove(d));
        // An item whose Index is -1 is not in the list; Contains, IndexOf and Remove must report
        // that rather than fail.
        var unlisted = new Item { Index = -1 };
        Assert.True(!list.Contains(unlisted) && list.IndexOf(unlisted) == -1 && !list.Remove(unlisted));
        Assert.Equal(new[] { e }, list);
        // After d and c are removed, e has moved to position 0 and its Index field follows it.
        Assert.Equal(0, e.Index);
        // Adding an item that is already in the list must throw.
        Assert.ThrowsAny<Exception>(() => list.Add(e));
    }

    [Fact]
    public async Task TasksTimeOutAreCancelledAndGiveTheFirstResult()
    {
        // never stays pending and failed is already faulted, which gives the timeout case and the
        // error pass-through case.
        var never = new TaskCompletionSource<int>().Task;
        Task<int> failed = Task.FromException<int>(new InvalidDataException());

        // WithTimeout returns the result if the task ends within the limit in milliseconds, throws
        // the named exception type (Late) once the limit passes, and rethrows the task's own
        // exception if it faults.
        Assert.Equal(5, await Task.FromResult(5).WithTimeout<int, Late>(5000));
        Assert.Equal(6, await Task.Delay(20).ContinueWith(_ => 6).WithTimeout<int, Late>(5000));
        await Assert.ThrowsAsync<Late>(() => never.WithTimeout<int, Late>(30));
        await Assert.ThrowsAsync<InvalidDataException>(() => failed.WithTimeout<int, Late>(5000));
        await Task.Delay(20).WithTimeout<Late>(5000);
        await Assert.ThrowsAsync<Late>(() => ((Task)never).WithTimeout<Late>(30));
        await Assert.ThrowsAsync<InvalidDataException>(() => ((Task)failed).WithTimeout<Late>(5000));

        // With a default token, which cannot be cancelled, WithCancellation hands back the same
        // task.
        Assert.Same(never, never.WithCancellation(default));
        Assert.Same((Task)never, ((Task)never).WithCancellation(default));
        using (var cancel = new CancellationTokenSource())
        {
            Assert.Equal(7, await Task.FromResult(7).WithCancellation(cancel.Token));
            await Task.Delay(20).WithCancellation(cancel.Token);
            Task<int> waiting = never.WithCancellation(cancel.Token);
            Task waitingTask = ((Task)never).WithCancellation(cancel.Token);
            // Cancelling ends both waits with OperationCanceledException, although the underlying
            // task never completes.
            cancel.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waiting);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waitingTask);
        }

        // WhenAnyResult takes the first task to finish: its result, or its exception if it faults;
        // while none has finished, it stays pending.
        Assert.Equal(3, await TaskExtensions.WhenAnyResult(new[] { never, Task.FromResult(3) }));
        var later = new TaskCompletionSource<int>();
        Task<int> first = TaskExtensions.WhenAnyResult(new[] { never, later.Task });
        Assert.False(first.IsCompleted);
        later.SetResult(4);
        Assert.Equal(4, await first);
        await Assert.ThrowsAsync<InvalidDataException>(() => TaskExtensions.WhenAnyResult(new[] { never, failed }));
    }

    [Fact]
    public void AppExceptionSettingsAndThreadAffinityKeepTheirRules()
    {
        IUserSettings platform = DispatchProxy.Create<IUserSettings, Settings>();
        var error = new AppException(platform, new IOException());
        // Built from an inner exception, AppException gets a fixed message and keeps the inner
        // exception and the platform; built from a string, it uses that string as the message.
        Assert.True(error.Message == "The platform failed." && error.InnerException is IOException && error.GetPlatform() == platform);
        Assert.Equal("gone", new AppException(platform, "gone").Message);

        // GetInstance returns one shared instance until ResetInstance, after which a new one is
        // built.
        Assert.True(SettingsProvider.IsRegistered());
        IAppSettings settings = SettingsProvider.GetInstance();
        Assert.Same(settings, SettingsProvider.GetInstance());
        SettingsProvider.ResetInstance();
        Assert.NotSame(settings, SettingsProvider.GetInstance());

        // EnsureCapturedThread passes on the thread that called CaptureThreadId and throws on
        // another. The other thread catches the exception so it can be asserted here.
        ThreadAffinity.CaptureThreadId();
        ThreadAffinity.EnsureCapturedThread();
        Exception thrown = null;
        var other = new Thread(() => { try { ThreadAffinity.EnsureCapturedThread(); } catch (Exception x) { thrown = x; } });
        other.Start();
        other.Join();
        Assert.NotNull(thrown);

        // RestoreContext sets SynchronizationContext.Current; the saved context is restored
        // afterwards so code that runs later on this thread sees it again.
        SynchronizationContext saved = ThreadAffinity.GetCurrentContext(), context = new SynchronizationContext();
        ThreadAffinity.RestoreContext(context);
        Assert.Same(context, SynchronizationContext.Current);
        ThreadAffinity.RestoreContext(saved);
    }

    /// <summary>
    /// Item exposes its Index field through IMutableValue, which IndexedList reads and writes.
    /// </summary>
    public sealed class Item : IMutableValue<int>
    {
        public int Index = 1000;
        public int ReadValue() => Index;
        public void WriteValue(int value) => Index = value;
    }

    sealed class Reader : IValueReader<string> { public string Read() => "r"; }

    public class Settings : DispatchProxy { protected override object Invoke(MethodInfo method, object[] args) => null; }
}
