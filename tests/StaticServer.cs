/*
 * Gives tests a throwaway HTTP file server. The constructor picks a free loopback port, starts an
 * HttpListener on it and answers requests on a background task until Dispose stops the listener.
 */
using System.Net;
using System.Net.Sockets;

/// <summary>Serves the files of a folder over HTTP on 127.0.0.1; anything else is 404.</summary>
public sealed class StaticServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    public readonly string Url;

    public StaticServer(string root)
    {
        // Binding to port 0 lets the OS choose a free port. The probe is stopped again so that
        // HttpListener can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                // Stopping the listener makes the pending GetContextAsync throw, and that ends the
                // loop.
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                // The path is unescaped and its leading slash dropped, so it combines relative to
                // root: /a%20b.png maps to root/a b.png.
                var file = Path.Combine(root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/'));
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes);
                }
                else
                {
                    // A missing file gets a 404 with an empty body.
                    ctx.Response.StatusCode = 404;
                }
                ctx.Response.Close();
            }
        });
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
