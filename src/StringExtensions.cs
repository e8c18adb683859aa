/*
 * Extension methods on strings for Windows short paths, file-system access run off the calling
 * thread, path-name edits and text splitting. Each file-system call runs inside
 * AsyncBridge.Offload wrapped by TaskExtensions.WithTimeout with the value 9300. Other failures
 * are rewrapped as IOException, or as ArgumentException in the directory walk, so callers can
 * catch one type. VisitFilesAsync builds on GetExtension and GetFileInfoAsync. The path helpers
 * judge an extension by the last dot after the last Path.DirectorySeparatorChar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public static class StringExtensions
{
    #region Get short path name

    /// <summary>
    /// Win32 import; SetLastError lets a caller read the error code after a failed call.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GetShortPathNameW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern uint GetShortPathName(
        string path,
        StringBuilder shortPath,
        uint bufferLength);

    public static async Task<string> GetShortPathAsync(
        this string path)
    {
        await AsyncBridge.QueuedYield;

        // A call with a null buffer and size 0 returns the buffer length needed, including the
        // terminating null, or 0 on failure.
        var length = GetShortPathName(
            path,
            null,
            0);

        var shortPath =
            new StringBuilder((int)length);

        GetShortPathName(
            path,
            shortPath,
            length);

        // If either call fails, for example on a missing path, the builder stays empty and an
        // IOException with no message is thrown.
        if (shortPath.Length <= 0)
        {
            throw new IOException();
        }

        return shortPath.ToString();
    }

    #endregion

    #region Async File Operations

    public static Task MoveDirectoryAsync(
        this string path,
        string targetPath)
    {
        // An IOException is rethrown unchanged so its subtype survives; anything else is wrapped
        // with an empty message.
        return TaskExtensions.WithTimeout<IOException>(
            AsyncBridge.Offload(() =>
            {
                try
                {
                    Directory.Move(
                        path,
                        targetPath);
                }
                catch (IOException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new IOException(string.Empty, exception);
                }
            }), 9300);
    }

    public static Task DeleteFileAsync(
        this string path)
    {
        return TaskExtensions.WithTimeout<IOException>(
            AsyncBridge.Offload(() =>
            {
                try
                {
                    File.Delete(path);
                }
                catch (ArgumentException) { }
                catch (NotSupportedException) { }
                catch (PathTooLongException) { }
                catch (IOException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new IOException(string.Empty, exception);
                }
            }), 9300);
    }

    public static Task<string[]> GetFilesAsync(
        this string path)
    {
        return TaskExtensions.WithTimeout<string[], IOException>(
            AsyncBridge.Offload<string[]>(() =>
            {
                try
                {
                    return Directory.GetFiles(path);
                }
                catch (IOException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new IOException(string.Empty, exception);
                }
            }), 9300);
    }

    public static Task<bool> FileExistsAsync(
        this string path)
    {
        return TaskExtensions.WithTimeout<bool, IOException>(
            AsyncBridge.Offload<bool>(() =>
            {
                try
                {
                    return File.Exists(path);
                }
                catch (IOException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new IOException(string.Empty, exception);
                }
            }), 9300);
    }

    public static Task<bool> PathExistsAsync(
        this string path)
    {
        return TaskExtensions.WithTimeout<bool, IOException>(
            AsyncBridge.Offload<bool>(() =>
            {
                try
                {
                    // A directory is tested first; a file at the path also counts.
                    return Directory.Exists(path) ||
                        File.Exists(path);
                }
                catch (IOException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new IOException(string.Empty, exception);
                }
            }), 9300);
    }

    #endregion

    #region Get FileSystemInfos

    /// <summary>
    /// Walks a tree depth-first, one entry at a time, and calls callback with state for each file
    /// whose extension (without the dot) is a key of results, or for every file if results is null.
    /// Unreadable, missing or overlong directories are skipped without error.
    /// </summary>
    public static async Task VisitFilesAsync<T>(
        this string path,
        Action<FileInfo, object> callback,
        object state,
        SortedDictionary<string, T> results,
        CancellationToken cancellationToken)
    {
        string[] entries = null;

        var isFile = false;

        try
        {
            await TaskExtensions.ToAwaitable(TaskExtensions.WithTimeout<ArgumentException>(
                AsyncBridge.Offload(() =>
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    try
                    {
                        // entries is set inside the offloaded lambda and read after the await; it
                        // stays null only on paths that return early.
                        entries = Directory.GetFileSystemEntries(
                            path.EndsWith(StringTable.Get(-1799261197)) ? path + StringTable.Get(-1799261205) : path);
                    }
                    catch (UnauthorizedAccessException exception)
                    {
                        throw new ArgumentException(string.Empty, exception);
                    }
                    catch (DirectoryNotFoundException exception)
                    {
                        throw new ArgumentException(string.Empty, exception);
                    }
                    catch (PathTooLongException exception)
                    {
                        throw new ArgumentException(string.Empty, exception);
                    }
                }), 9300));
        }
        catch (ArgumentException)
        {
            return;
        }
        catch (IOException)
        {
            isFile = true;
        }

        if (isFile)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // The filter is looked up without the dot: "a\\b.txt" is checked against the key
            // "txt".
            if (results != null &&
                !results.ContainsKey(path.GetExtension()))
            {
                return;
            }

            try
            {
                var fileInfo =
                    await TaskExtensions.ToAwaitable(path.GetFileInfoAsync());

                cancellationToken.ThrowIfCancellationRequested();

                callback(fileInfo, state);
            }
            catch (IOException) { }

            return;
        }

        for (var index = 0; index < entries.Length; index++)
        {
            var entry = entries[index];

            cancellationToken.ThrowIfCancellationRequested();

            // Each child is awaited before the next starts, so callbacks run one after another in
            // the order GetFileSystemEntries returned.
            await TaskExtensions.ToAwaitable(
                VisitFilesAsync<T>(
                    entry,
                    callback,
                    state,
                    results,
                    cancellationToken));
        }
    }

    public static Task<FileInfo> GetFileInfoAsync(
        this string path)
    {
        return TaskExtensions.WithTimeout<FileInfo, IOException>(
            AsyncBridge.Offload<FileInfo>(() =>
            {
                try
                {
                    var fileInfo =
                        new FileInfo(path);

                    // A FileInfo for a missing path does not throw, so absence is turned into an
                    // IOException here.
                    if (!fileInfo.Exists)
                    {
                        throw new IOException();
                    }

                    return fileInfo;
                }
                catch (SecurityException exception)
                {
                    throw new IOException(string.Empty, exception);
                }
                catch (UnauthorizedAccessException exception)
                {
                    throw new IOException(string.Empty, exception);
                }
                catch (PathTooLongException exception)
                {
                    throw new IOException(string.Empty, exception);
                }
            }), 9300);
    }

    #endregion

    public static string AddFileNamePrefix(
        this string path,
        string prefix) =>
        Path.Combine(
            path.GetDirectoryName(),
            prefix + path.GetFileName());

    /// <summary>
    /// Inserts suffix before the extension: "d\\name.txt" with "_x" gives "d\\name_x", then the
    /// StringTable separator, then "txt". A path with no extension just gets suffix appended.
    /// </summary>
    public static string AddFileNameSuffix(
        this string path,
        string suffix)
    {
        var name =
            path.RemoveExtension() +
            suffix;

        var extension =
            path.GetExtension();

        return extension.Length > 0 ?
            name + StringTable.Get(-1799261213) + extension :
            name;
    }

    public static string GetExtension(this string path)
    {
        var index = path.LastIndexOf('.');

        // A dot only counts if it comes after the last separator. "a.b\\c" has its dot at 1 and
        // separator at 3, so it yields empty; "d\\f.txt" yields "txt". With no dot, -1 > -1 is
        // false. Only Path.DirectorySeparatorChar is checked.
        return index > path.LastIndexOf(Path.DirectorySeparatorChar) ?
            path.Substring(index + 1) :
            string.Empty;
    }

    public static string RemoveExtension(this string path)
    {
        int index = path.LastIndexOf('.');

        return index > path.LastIndexOf(Path.DirectorySeparatorChar) ?
            path.Substring(0, index) : path;
    }

    public static string GetFileName(this string path) =>
        Path.GetFileName(path);

    public static string GetDirectoryName(this string path) =>
        Path.GetDirectoryName(path);

    /// <summary>
    /// Unlike AddFileNameSuffix, the separator and extension are appended even when extension is
    /// empty.
    /// </summary>
    public static string ChangeExtension(this string path, string extension) =>
        path.RemoveExtension() + StringTable.Get(-1799261213) + extension;

    public static string CombinePath(this string path, string child) =>
        Path.Combine(path, child);

    /// <summary>
    /// Returns alternating separator and word entries, always starting with a separator, which is
    /// "" when text begins with a word. Each whitespace run becomes that many spaces, so tabs and
    /// newlines are lost. "ab  c" gives ["", "ab", "  ", "c"] and "a " gives ["", "a", " "]. Empty
    /// text gives an empty list.
    /// </summary>
    public static List<string> SplitWords(this string text)
    {
        var parts = new List<string>();

        var builder = new StringBuilder();

        for (var index = 0; index < text.Length; )
        {
            if (char.IsWhiteSpace(text, index))
            {
                builder.Clear();

                builder.Append(' ');

                while (++index < text.Length && char.IsWhiteSpace(text, index))
                {
                    builder.Append(' ');
                }

                parts.Add(builder.ToString());
            }
            else
            {
                parts.Add(string.Empty);
            }

            // Reached when text ends in whitespace, so no empty word follows the last separator.
            if (index >= text.Length)
            {
                return parts;
            }

            builder.Clear();

            builder.Append(text[index]);

            while (++index < text.Length && !char.IsWhiteSpace(text, index))
            {
                builder.Append(text[index]);
            }

            parts.Add(builder.ToString());
        }

        return parts;
    }

    public static string SubstringFrom(this string text, int startIndex) =>
        text.Substring(startIndex, text.Length - startIndex);

    /// <summary>
    /// pattern is a regular expression, not literal text, and matches do not overlap: "aaa" with
    /// "aa" counts 1.
    /// </summary>
    public static uint CountOccurrences(
        this string text,
        string pattern) =>
        (uint)Regex.Matches(text, pattern).Count;

    public static uint CountOccurrences(
        this string text,
        char character)
    {
        uint count = 0;

        foreach (var current in text)
        {
            if (current == character)
            {
                count++;
            }
        }

        return count;
    }

    public static CharLookup<char> ToCharLookup(
        this string text)
    {
        var lookup = new CharLookup<char>();

        foreach (var character in text)
        {
            // Only key presence matters to KeepChars; the stored value is never read there.
            lookup[character] = false;
        }

        return lookup;
    }

    public static string KeepChars(
        this string text,
        CharLookup<char> allowedChars)
    {
        var builder = new StringBuilder();

        foreach (var current in text)
        {
            if (allowedChars.ContainsKey(current))
            {
                builder.Append(current);
            }
        }

        return builder.ToString();
    }

    public static void SplitAtLast(
        this string text,
        char character,
        out string head,
        out string tail)
    {
        // Splits at the last occurrence and drops that character: "a.b.c" on '.' gives "a.b" and
        // "c". Without the character, all of text goes to head.
        var index = text.LastIndexOf(character);

        if (index < 0)
        {
            head = text;

            tail = string.Empty;
        }
        else
        {
            head = text.Substring(0, index);

            tail = text.Substring(index + 1);
        }
    }

    public static string Join(
        IEnumerable<string> values,
        string separator)
    {
        // An empty sequence gives ""; otherwise separator goes only between values, never at the
        // ends.
        var enumerator = values.GetEnumerator();

        if (!enumerator.MoveNext())
        {
            return string.Empty;
        }

        var builder = new StringBuilder(enumerator.Current);

        while (enumerator.MoveNext())
        {
            builder.Append(separator + enumerator.Current);
        }

        return builder.ToString();
    }

    public static string NormalizeEncoding(this string text)
    {
        // Round-trips text through the encoding named by the StringTable entry. Characters it
        // cannot encode come back as whatever that encoding's fallback produces.
        var encoding = Encoding.GetEncoding(StringTable.Get(-1799261285));

        var bytes = encoding.GetBytes(text);

        return encoding.GetString(bytes, 0, bytes.Length);
    }

    public static List<string> SplitTrimmed(
        this string text,
        char[] separators)
    {
        var parts = new List<string>();

        // Parts that are empty or whitespace only after trimming are dropped, so "a, ,b" split on
        // ',' gives ["a", "b"].
        foreach (var part in text.Split(separators))
        {
            var trimmed = part.Trim();

            if (trimmed.Length > 0)
            {
                parts.Add(trimmed);
            }
        }

        return parts;
    }

    public static List<string> SplitIntoChunks(
        this string text,
        int chunkSize)
    {
        var remaining = text.Length;

        var offset = 0;

        var chunks = new List<string>();

        while (remaining > 0)
        {
            remaining -= chunkSize;

            // The last chunk may be shorter. "abcde" in chunks of 2: remaining goes 5 to 3 ("ab"),
            // then 1 ("cd"), then -1, giving length 2 + -1 = 1 ("e"). Empty text gives an empty
            // list.
            chunks.Add(text.Substring(offset, remaining < 0 ? chunkSize + remaining : chunkSize));

            offset += chunkSize;
        }

        return chunks;
    }

    /// <summary>
    /// Collects runs of characters in category. Any other character ends the current part and is
    /// itself dropped. For lowercase letters, "ab,,c" gives ["ab", "", "c"]. With
    /// RemoveEmptyEntries the empty part is skipped: ["ab", "c"].
    /// </summary>
    public static List<string> SplitByCategory(
        this string text,
        UnicodeCategory category,
        StringSplitOptions options)
    {
        var parts = new List<string>();

        var builder = new StringBuilder();

        foreach (var character in text)
        {
            if (char.GetUnicodeCategory(character) == category)
            {
                builder.Append(character);
            }
            else if (options != StringSplitOptions.RemoveEmptyEntries || builder.Length > 0)
            {
                parts.Add(builder.ToString());
                builder.Clear();
            }
        }

        // Flushes the trailing run; without RemoveEmptyEntries a text ending in a non-matching
        // character adds a final "".
        if (options != StringSplitOptions.RemoveEmptyEntries || builder.Length > 0)
        {
            parts.Add(builder.ToString());
        }

        return parts;
    }
}
