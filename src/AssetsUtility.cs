/*
 * Implements the file-storage service on Android, registered with the Xamarin.Forms
 * DependencyService, and adds a static bitmap loader for the assets folder. Saving and reading run
 * on the thread pool through Task.Run. A name is formatted into a string fetched from StringTable
 * by number.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;

[assembly: Dependency(typeof(AssetsUtility))]

public sealed class AssetsUtility : IFileStorage
{
    /// <summary>
    /// 写入文件
    /// </summary>
    /// <param name="sourceStream"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public async Task SaveStreamAsync(MemoryStream sourceStream, string filePath)
    {
        await Task.Run(async () =>
        {
            // FileMode.Create truncates an existing file, and FileShare.None blocks other opens
            // until the write finishes.
            using (var fileStream = new FileStream(filePath, System.IO.FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Copying starts at the source's current Position, so callers should rewind first.
                // The buffer equals the stream length, e.g. 10 bytes gives one 10-byte pass; an
                // empty stream uses 1 because the buffer size must be positive.
                await sourceStream.CopyToAsync(fileStream, Math.Max(1, (int)sourceStream.Length));
            }
        });
    }

    /// <summary>
    /// 从Android的assets目录读取文件
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static Bitmap LoadBitmapFromAssets(string fileName)
    {
        Bitmap bitmap = null;
        using (var assetStream = MainActivity2.Current().Assets.Open(fileName))
        {
            // The asset stream is disposed after decoding; DecodeStream returns null for
            // undecodable data.
            bitmap = BitmapFactory.DecodeStream(assetStream);
        }
        return bitmap;
    }

    /// <summary>
    /// 读取文件到内存流
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="targetStream"></param>
    public async Task ReadStreamAsync(string filePath, MemoryStream targetStream)
    {
        await Task.Run(async () =>
        {
            try
            {
                using (var fileStream = new FileStream(filePath, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Bytes are written at targetStream's current Position, which is not rewound
                    // afterwards.
                    await fileStream.CopyToAsync(targetStream);
                }
            }
            catch (IOException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Non-IO failures are wrapped with an empty message, so callers only need to catch
                // IOException.
                throw new IOException(string.Empty, ex);
            }
        });
    }

    /// <summary>
    /// 获取商店页面地址
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public string GetStoreUri(string fileName)
    {
        return FormatStoreUri(fileName);
    }

    /// <summary>
    /// 商店页面地址
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public string FormatStoreUri(string fileName)
    {
        return string.Format(StringTable.Get(-1799259359), fileName);
    }
}
