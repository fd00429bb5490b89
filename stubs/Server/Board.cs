// Stand-in for the app's backend side (not the real one): the board's Wi-Fi set-up port (TCP, APIF -> APIF_R, RSET).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PelteLin.Stubs.Server;

/// <summary>A new board in set-up mode: answers "APIF ..." with Answer in one segment and takes "RSET" (then restarts on the network it was given). Records both.</summary>
public class Board
{
    public int Port { get; private set; }
    /// <summary>Its MAC, its access point's BSSID (the phone's RMPW network), in the backend's form.</summary>
    public string Mac = "66.55.44.33.22.11";
    /// <summary>The answer to an APIF line: "APIF_R OK", or what a board that refuses says.</summary>
    public string Answer = "APIF_R OK";
    /// <summary>Called with the APIF line it took once RSET restarted it.</summary>
    public Action<string> Restarted;
    /// <summary>Lines received, in order ("APIF SSID=... PWD=...", "RSET").</summary>
    public List<string> Received { get; } = new();
    TcpListener listener;

    public static Board Start(int port = 4000, string ip = "127.0.0.1")
    {
        var b = new Board { listener = new TcpListener(IPAddress.Parse(ip), port) };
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
                string line, apif = null;
                while ((line = r.ReadLine()) != null)
                {
                    line = line.Trim('\0', ' ', '\r');
                    if (line == "") continue;
                    lock (Received) Received.Add(line);
                    Console.WriteLine("board got " + line);
                    if (line.StartsWith("APIF "))
                    {
                        apif = line;
                        var reply = Encoding.ASCII.GetBytes(Answer + "\r\n");
                        s.Write(reply, 0, reply.Length);
                        s.Flush();
                    }
                    else if (line.StartsWith("RSET")) { if (apif != null) Restarted?.Invoke(apif); break; }
                }
            }
            catch (Exception) { }
        }
    }
}
