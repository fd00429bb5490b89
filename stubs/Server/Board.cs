// Stand-in for the app's backend side (not the real one): the board's Wi-Fi set-up port (TCP, APIF -> APIF_R, RSET).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PelteLin.Stubs.Server;

/// <summary>A new board in set-up mode: answers "APIF ..." with "APIF_R OK" in one segment and takes "RSET". Records both.</summary>
public class Board
{
    public int Port { get; private set; }
    /// <summary>Lines received, in order ("APIF SSID=... PWD=...", "RSET").</summary>
    public List<string> Received { get; } = new();
    TcpListener listener;

    public static Board Start(int port = 4000)
    {
        var b = new Board { listener = new TcpListener(IPAddress.Loopback, port) };
        b.listener.Start();
        b.Port = ((IPEndPoint)b.listener.LocalEndpoint).Port;
        Task.Run(b.Loop);
        return b;
    }

    public void Stop() { try { listener.Stop(); } catch (Exception) { } }

    async Task Loop()
    {
        while (true)
        {
            TcpClient c;
            try { c = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
            _ = Task.Run(() => Talk(c));
        }
    }

    void Talk(TcpClient c)
    {
        using (c)
        {
            try
            {
                c.NoDelay = true;
                var s = c.GetStream();
                var r = new StreamReader(s, Encoding.ASCII);
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    line = line.Trim('\0', ' ', '\r');
                    if (line == "") continue;
                    lock (Received) Received.Add(line);
                    if (line.StartsWith("APIF "))
                    {
                        var reply = Encoding.ASCII.GetBytes("APIF_R OK\r\n");
                        s.Write(reply, 0, reply.Length);
                        s.Flush();
                    }
                    else if (line.StartsWith("RSET")) break;
                }
            }
            catch (Exception) { }
        }
    }
}
