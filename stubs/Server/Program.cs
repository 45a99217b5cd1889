// Stand-in for the outside servers the game asks (no network here): the time page and the two channel config files.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Program
{
    private static TimeSpan clockOffset = TimeSpan.Zero;

    /// <summary>
    /// Options: --port N (default 8086; 0 picks a free one), --config DIR (the config files, default
    /// ChannelConfig beside the program), --time INSTANT (the time page's clock starts there, e.g.
    /// 2026-01-01T07:59:00Z, and runs on; default the machine's clock). Prints the address, then
    /// answers until stopped.
    /// </summary>
    public static void Main(string[] args)
    {
        int port = 8086;
        string config = Path.Combine(AppContext.BaseDirectory, "ChannelConfig");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (args[i] == "--config") config = args[i + 1];
            if (args[i] == "--time") clockOffset = DateTimeOffset.Parse(args[i + 1]) - DateTimeOffset.UtcNow;
        }
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            Answer(listener.GetContext(), config);
        }
    }

    /// <summary>
    /// The time page: two characters, then the epoch milliseconds. Any other path: the config file of
    /// its last segment's name (".../GameConfig" is GameConfig.json), a JSON map keyed by version.
    /// </summary>
    private static void Answer(HttpListenerContext context, string config)
    {
        string name = Path.GetFileName(context.Request.Url.AbsolutePath);
        string file = Path.Combine(config, name + ".json");
        string body = null;
        if (name == "time5a.pr")
        {
            body = "0=" + (DateTimeOffset.UtcNow + clockOffset).ToUnixTimeMilliseconds();
        }
        else if (name.Length > 0 && File.Exists(file))
        {
            body = File.ReadAllText(file);
        }
        context.Response.StatusCode = body == null ? 404 : 200;
        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
