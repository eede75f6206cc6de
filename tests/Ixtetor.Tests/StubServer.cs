using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Ixtetor.Tests;

/// <summary>
/// python3 -m http.server serving a folder on 127.0.0.1, on a free port.
/// </summary>
internal sealed class StubServer : IDisposable
{
    private readonly Process m_process;

    public StubServer(string Folder)
    {
        // Port 0 makes the system pick a free port, and the listener is stopped at once so python3
        // can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        m_process = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory \"{Folder}\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        });
        BaseAddress = $"http://127.0.0.1:{port}";

        var deadline = DateTime.Now.AddSeconds(20);
        while (true)
        {
            // Retries every 100 ms while the server is not yet listening. Once the 20-second
            // deadline passes, the filter is false and the SocketException propagates out of the
            // constructor.
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                return;
            }
            catch (SocketException) when (DateTime.Now < deadline)
            {
                Thread.Sleep(100);
            }
        }
    }

    public string BaseAddress { get; }

    /// <summary>
    /// The folder of the server's answers that stubs/ ships.
    /// </summary>
    public static string ShippedAnswers()
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "server")))
        {
            folder = folder.Parent;
        }
        return Path.Combine(folder.FullName, "stubs", "server");
    }

    public void Dispose()
    {
        m_process.Kill();
        m_process.Dispose();
    }
}
