// Stand-in for a network camera (not a real one): HTTP on 127.0.0.1; serves a small generated video and records the PTZ commands it gets.
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PelteLin.Stubs.Server;

/// <summary>
/// A GET whose path names a stream ("stream"/"video" in it) gets a two-minute 32x24 YUV4MPEG2 video at 5 frames a second
/// (libvlc's rawvid demuxer plays it); any other request is a command: without credentials (Basic, or user= in the query) it gets
/// the 401 Basic challenge a camera gives, with them it is recorded in Got (method, path with query, body, user) and answered "OK".
/// </summary>
public class Camera
{
    public int Port { get; private set; }
    public string Host => "127.0.0.1:" + Port;
    public List<JObject> Got { get; } = new();
    /// <summary>Streams served: path with query.</summary>
    public List<string> Streams { get; } = new();
    public readonly object Gate = new();
    HttpListener listener;

    public static Camera Start(int port = 0)
    {
        var c = new Camera();
        for (int i = 0; ; i++)
        {
            int p = port != 0 ? port : Backend.FreePort();
            var l = new HttpListener();
            l.Prefixes.Add($"http://127.0.0.1:{p}/");
            try { l.Start(); c.listener = l; c.Port = p; break; }
            catch (Exception) when (port == 0 && i < 5) { l.Close(); }
        }
        Task.Run(async () =>
        {
            while (c.listener.IsListening)
            {
                HttpListenerContext x;
                try { x = await c.listener.GetContextAsync(); } catch (Exception) { return; }
                new Thread(() => c.Serve(x)) { IsBackground = true }.Start(); // a stream holds its thread for minutes: not the pool's
            }
        });
        return c;
    }

    public void Stop() { try { listener.Stop(); listener.Close(); } catch (Exception) { } }

    void Serve(HttpListenerContext c)
    {
        try
        {
            var q = c.Request;
            string path = q.Url.PathAndQuery, body;
            using (var r = new StreamReader(q.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            if (q.HttpMethod == "GET" && (path.Contains("stream", StringComparison.OrdinalIgnoreCase) || path.Contains("video", StringComparison.OrdinalIgnoreCase)))
            {
                lock (Gate) Streams.Add(path);
                Video(c.Response);
                return;
            }
            string auth = q.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Basic ") && q.QueryString["user"] == null)
            {
                c.Response.StatusCode = 401;
                c.Response.AddHeader("WWW-Authenticate", "Basic realm=\"camera\"");
                c.Response.Close();
                return;
            }
            string user = auth.StartsWith("Basic ") ? Encoding.ASCII.GetString(Convert.FromBase64String(auth.Substring(6))).Split(':')[0] : q.QueryString["user"];
            lock (Gate) Got.Add(new JObject { ["method"] = q.HttpMethod, ["path"] = path, ["body"] = body, ["user"] = user });
            Console.WriteLine($"camera got {q.HttpMethod} {path} {body}".TrimEnd());
            var ok = Encoding.ASCII.GetBytes("OK");
            c.Response.ContentLength64 = ok.Length;
            c.Response.OutputStream.Write(ok, 0, ok.Length);
            c.Response.Close();
        }
        catch (Exception) { try { c.Response.Abort(); } catch (Exception) { } }
    }

    /// <summary>Writes two minutes of frames, paced, until the player goes away or the camera stops: a bright bar moving over grey.</summary>
    void Video(HttpListenerResponse res)
    {
        const int W = 32, H = 24;
        res.ContentType = "application/octet-stream";
        var head = Encoding.ASCII.GetBytes($"YUV4MPEG2 W{W} H{H} F5:1 Ip A1:1 C420jpeg\n");
        var frame = Encoding.ASCII.GetBytes("FRAME\n").Concat(new byte[W * H + W * H / 2]).ToArray();
        res.ContentLength64 = head.Length + 600L * frame.Length; // two minutes; libvlc's y4m reader fails on a chunked reply
        var o = res.OutputStream;
        try
        {
            for (int n = 0; n < 600 && listener.IsListening; n++)
            {
                for (int y = 0; y < H; y++)
                    for (int x = 0; x < W; x++) frame[6 + y * W + x] = (byte)(x / 4 == n % (W / 4) ? 235 : 100);
                for (int i = 6 + W * H; i < frame.Length; i++) frame[i] = 128;
                if (n == 0) o.Write(head, 0, head.Length);
                o.Write(frame, 0, frame.Length);
                o.Flush();
                if (n >= 100) Thread.Sleep(200); // the first 20 s at once: with less buffered libvlc fails to read the y4m header
            }
        }
        catch (Exception) { }
        try { res.Abort(); } catch (Exception) { }
    }
}
