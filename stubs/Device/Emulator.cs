// Stand-in start of the app on the emulated device: the phone, the content server (unless offline) and the store, the
// app's HTTP sent to the content server the way a device's proxy setting would.
using System;
using System.Net;
using System.Net.Sockets;
using Android.Device;

public sealed class Emulator : IDisposable
{
    public readonly Phone Phone;
    public readonly ContentServer Server;

    public Emulator(string dataFolder, bool offline = false, string locale = null, bool tablet = false)
    {
        Store.Reachable = !offline;
        lock (Store.bought) Store.bought.Clear();
        lock (Store.Calls) Store.Calls.Clear();
        Server = offline ? null : new ContentServer();
        WebRequest.DefaultWebProxy = new WebProxy(offline ? ClosedPort() : Server.Address);
        Phone = new Phone(dataFolder, locale, tablet);
        Phone.Launch(typeof(net.obrenor.MediaEntity.App).Assembly);
    }

    // An address on this machine where nothing listens: connections are refused, as with no network.
    private static Uri ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var address = new Uri("http://" + listener.LocalEndpoint);
        listener.Stop();
        return address;
    }

    public void Dispose()
    {
        Phone.Dispose();
        Server?.Dispose();
    }
}
