// Stand-in for the content server (can't be had here): plain HTTP on this machine's loopback that serves, for each line
// of the app's panel lists, a blank placeholder picture (100 + its line number pixels wide, 60 high, so panels are told apart)
// encrypted the way the app decrypts it (AesEncryptor, the app's passcode). The device sends the app's HTTP here as a proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class ContentServer : IDisposable
{
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly Dictionary<string, int> panels = new Dictionary<string, int>();

    public ContentServer()
    {
        foreach (string list in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets"), "Cases-*.txt"))
        {
            string[] lines = File.ReadAllLines(list);
            for (int i = 0; i < lines.Length; i++)
                panels[lines[i]] = i + 1;
        }
        listener.Start();
        Task.Run(AcceptAsync);
    }

    public Uri Address => new Uri("http://" + listener.LocalEndpoint);

    private async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (ObjectDisposedException) { return; }
            catch (SocketException) { return; }
            _ = ServeAsync(client);
        }
    }

    private async Task ServeAsync(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (await reader.ReadLineAsync() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            if (request.Length < 2)
                return;
            string key = Uri.UnescapeDataString(new Uri(new Uri("http://server/"), request[1]).AbsolutePath.TrimStart('/'));
            byte[] body = panels.TryGetValue(key, out int number) ? await EncryptAsync(Placeholder(100 + number, 60)) : new byte[0];
            string head = (body.Length > 0 ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
            await stream.WriteAsync(body);
        }
    }

    // A white 24-bit BMP.
    private static byte[] Placeholder(int width, int height)
    {
        int row = (width * 3 + 3) & ~3;
        var bmp = new byte[54 + row * height];
        var w = new BinaryWriter(new MemoryStream(bmp));
        w.Write((byte)'B'); w.Write((byte)'M'); w.Write(bmp.Length); w.Write(0); w.Write(54);
        w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24); w.Write(0); w.Write(row * height);
        for (int i = 54; i < bmp.Length; i++)
            bmp[i] = 0xff;
        return bmp;
    }

    private static async Task<byte[]> EncryptAsync(byte[] data)
    {
        var encryptor = new AesEncryptor();
        encryptor.SetPasscode(StringTable.Get(-1799262104));
        encryptor.DeriveBlockKey(data.Length);
        var target = new BytesWriter();
        await encryptor.Encrypt(new BytesReader(data), target, CancellationToken.None);
        return target.Target.ToArray();
    }

    private sealed class BytesReader : AsyncReader
    {
        private readonly MemoryStream source;
        public BytesReader(byte[] data) { source = new MemoryStream(data); }
        public override Task<int> ReadAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken) =>
            source.ReadAsync(buffer.Array, buffer.Offset, buffer.Count, cancellationToken);
    }

    private sealed class BytesWriter : AsyncWriter
    {
        public readonly MemoryStream Target = new MemoryStream();
        protected override Task WriteSegmentAsync(ArraySegment<byte> segment, CancellationToken cancellationToken) =>
            Target.WriteAsync(segment.Array, segment.Offset, segment.Count, cancellationToken);
        protected override Task FlushCoreAsync(CancellationToken cancellationToken) => Target.FlushAsync(cancellationToken);
    }

    public void Dispose() => listener.Stop();
}
