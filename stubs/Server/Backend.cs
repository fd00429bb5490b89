// Stand-in for the app's backend (not the real one): in-memory state, HTTP plumbing and the generic table path.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelteLin.Stubs.Server;

/// <summary>
/// The backend stand-in. Every call is served under one lock, from the tables seeded from seed.json.
/// A served call always answers 200 with {"status":"ok",...} or {"status":"ng","description":...}.
/// </summary>
public partial class Backend
{
    public const string Prefix = "/RemoteShop/RemoteShop2_v1/";
    public int Port { get; private set; }
    public string UrlPrex => $"http://127.0.0.1:{Port}/RemoteShop/RemoteShop2_v1";
    /// <summary>The state: table name to rows (users, auth, store_auth, stores, groups, group_units, gateways, units, cctvs, group_cctvs, codes, code_groups, code_subs, events, sched_*, find_addr, regs, ...).</summary>
    public Dictionary<string, List<JObject>> Tables { get; } = new();
    /// <summary>Every key each table's rows carry (from seed.json "columns").</summary>
    public Dictionary<string, string[]> Columns { get; } = new();
    /// <summary>Device commands as the gateway got them: GATEWAY/COMMAND (mac_address, command, command_num, command_value, comments, result), the other command calls and the schedules run now.</summary>
    public List<JObject> Commands { get; } = new();
    /// <summary>Every call served: path, posted params, JSON data rows.</summary>
    public List<JObject> Requests { get; } = new();
    /// <summary>The board stand-in when started with StartBoard.</summary>
    public Board Board { get; private set; }
    public readonly object Gate = new();

    readonly Dictionary<string, JObject> defaults = new();
    HttpListener listener;
    DateTime lastStamp;

    public static Backend Start(int port = 0, string seedFile = null)
    {
        var b = new Backend();
        b.Load(seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        for (int i = 0; ; i++)
        {
            int p = port != 0 ? port : FreePort();
            var l = new HttpListener();
            l.Prefixes.Add($"http://127.0.0.1:{p}/");
            try { l.Start(); b.listener = l; b.Port = p; break; }
            catch (Exception) when (port == 0 && i < 5) { l.Close(); }
        }
        Task.Run(b.Loop);
        return b;
    }

    /// <summary>Starts the board stand-in; restarted by RSET it comes up on the network it was given and waits to be registered (GATEWAY/SEARCH_CONTROLLER finds it by its MAC).</summary>
    public Board StartBoard(int port = 4000, string ip = "127.0.0.1")
    {
        Board = Board.Start(port, ip);
        Board.Restarted = apif => { lock (Gate) (Find("standby", "mac", Board.Mac) ?? Insert("standby", new JObject { ["mac"] = Board.Mac }))["apif"] = apif; };
        return Board;
    }
    /// <summary>The camera stand-in when started with StartCamera.</summary>
    public Camera Camera { get; private set; }

    /// <summary>Starts the camera stand-in; the seeded cameras' "{camera}" addresses become its host.</summary>
    public Camera StartCamera(int port = 0)
    {
        Camera = Camera.Start(port);
        lock (Gate) foreach (var v in T("cctvs").SelectMany(r => r.Properties()).Where(v => v.Value.Type == JTokenType.String && ((string)v.Value).Contains("{camera}")))
            v.Value = ((string)v.Value).Replace("{camera}", Camera.Host);
        return Camera;
    }

    public void Stop()
    {
        try { listener?.Stop(); listener?.Close(); } catch (Exception) { }
        Board?.Stop();
        Camera?.Stop();
    }

    public static int FreePort()
    {
        var t = new TcpListener(IPAddress.Loopback, 0);
        t.Start();
        int p = ((IPEndPoint)t.LocalEndpoint).Port;
        t.Stop();
        return p;
    }

    /// <summary>Loads the seed: {"columns":{table:"k1,k2"}, "defaults":{table:{k:v}}, "tables":{table:[rows]}}.</summary>
    public void Load(string file)
    {
        var seed = JObject.Parse(File.ReadAllText(file));
        foreach (var p in ((JObject)seed["columns"] ?? new JObject()).Properties())
            Columns[p.Name] = p.Value.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (var p in ((JObject)seed["defaults"] ?? new JObject()).Properties())
            defaults[p.Name] = (JObject)p.Value;
        foreach (var p in ((JObject)seed["tables"] ?? new JObject()).Properties())
            Tables[p.Name] = p.Value.Select(r => Complete(p.Name, (JObject)r)).ToList();
    }

    async Task Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
            _ = Task.Run(() => Serve(c));
        }
    }

    void Serve(HttpListenerContext c)
    {
        try
        {
            string body;
            using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            var bytes = Encoding.UTF8.GetBytes(Handle(c.Request.HttpMethod, c.Request.Url.AbsolutePath, body).ToString(Formatting.None));
            c.Response.StatusCode = 200;
            c.Response.ContentType = "application/json; charset=utf-8";
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }
        catch (Exception) { try { c.Response.Abort(); } catch (Exception) { } }
    }

    /// <summary>Serves one call (also usable without HTTP): path like "/RemoteShop/RemoteShop2_v1/GROUP/LIST/" or "GROUP/LIST/".</summary>
    public JObject Handle(string method, string path, string body)
    {
        lock (Gate)
        {
            Req q;
            try { q = new Req(method, path, body); }
            catch (Exception ex) { return Ng("요청 형식이 올바르지 않습니다: " + ex.Message); }
            Requests.Add(new JObject { ["time"] = Now(), ["path"] = q.Ep, ["params"] = JObject.FromObject(q.P), ["data"] = q.Data });
            try
            {
                if (api.TryGetValue(q.Ep, out var f)) return f(q);
                if (Specs.TryGetValue(q.Ep, out var s)) return Generic(s, q);
                return Ng("지원하지 않는 요청입니다: " + q.Ep);
            }
            catch (Exception ex) { return Ng("서버 처리 중 오류가 발생했습니다: " + ex.Message); }
        }
    }

    /// <summary>One call: Ep = "AREA/ACTION/", P = posted fields (form, or the JSON body's "auth"), Data = the JSON body's "data" rows.</summary>
    public class Req
    {
        public string Ep, Method;
        public Dictionary<string, string> P = new(StringComparer.OrdinalIgnoreCase);
        public JArray Data = new();

        public Req(string method, string path, string body)
        {
            Method = method ?? "POST";
            int i = (path ?? "").IndexOf(Prefix, StringComparison.OrdinalIgnoreCase);
            Ep = (i >= 0 ? path.Substring(i + Prefix.Length) : (path ?? "").TrimStart('/')).ToUpperInvariant();
            if (!Ep.EndsWith("/")) Ep += "/";
            body = (body ?? "").Trim();
            if (body.StartsWith("{"))
            {
                var j = JObject.Parse(body);
                foreach (var p in ((j["auth"] as JObject) ?? new JObject()).Properties()) P[p.Name.ToLowerInvariant()] = Str(p.Value);
                Data = j["data"] as JArray ?? new JArray();
            }
            else
            {
                var nv = HttpUtility.ParseQueryString(body);
                foreach (string k in nv.AllKeys) if (k != null) P[k.ToLowerInvariant()] = nv.GetValues(k)?.LastOrDefault() ?? "";
            }
        }

        public string this[string k] => P.TryGetValue(k, out var v) && v != null ? v : "";
    }

    // ---- helpers ----
    public static string Str(JToken t) => t == null || t.Type == JTokenType.Null ? "" : t.ToString();
    public static string S(JObject r, string k) => Str(r?[k]);
    public static int I(string s)
    {
        s = (s ?? "").Trim();
        if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            return int.TryParse(s.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out var h) ? h : 0;
        return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? (int)d : 0;
    }
    public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    public static JObject Ok(JToken result = null, string description = null)
    {
        var o = new JObject { ["status"] = "ok", ["result"] = result ?? new JArray() };
        if (description != null) o["description"] = description;
        return o;
    }
    public static JObject Ng(string description) => new JObject { ["status"] = "ng", ["description"] = description, ["result"] = new JArray() };
    public static string Sha256(string s) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s ?? ""))).ToLowerInvariant();

    public List<JObject> T(string name)
    {
        if (!Tables.TryGetValue(name, out var t)) Tables[name] = t = new List<JObject>();
        return t;
    }
    public string[] Cols(string table) => Columns.TryGetValue(table, out var c) ? c : Array.Empty<string>();
    bool HasCol(string table, string k) => Array.IndexOf(Cols(table), k) >= 0;

    /// <summary>Gives a row every key of its table (seed defaults, else "").</summary>
    public JObject Complete(string table, JObject r)
    {
        defaults.TryGetValue(table, out var d);
        foreach (var c in Cols(table)) if (r[c] == null || r[c].Type == JTokenType.Null) r[c] = d?[c]?.DeepClone() ?? "";
        return r;
    }

    /// <summary>A unique "yyyy-MM-dd HH:mm:ss" (create_time, cr_time are row keys, so no two rows share one).</summary>
    public string Stamp()
    {
        var n = DateTime.Now;
        n = n.AddTicks(-(n.Ticks % TimeSpan.TicksPerSecond));
        if (n <= lastStamp) n = lastStamp.AddSeconds(1);
        lastStamp = n;
        return n.ToString("yyyy-MM-dd HH:mm:ss");
    }

    string NextId(string table, string col) => (T(table).Select(r => I(S(r, col))).DefaultIfEmpty(0).Max() + 1).ToString();

    /// <summary>Server-made keys on insert: numbered ids and time keys.</summary>
    static readonly Dictionary<string, string> Ids = new()
    {
        ["groups"] = "group_id,list_addr", ["events"] = "pos,schedule_key", ["cctvs"] = "cctv_seq,addr", ["stores"] = "store_id",
        ["ir_info"] = "ir_code", ["sched_485"] = "schedule_key", ["ir_temp"] = "seq", ["ir_adc"] = "seq",
        ["auth"] = "position", ["enter_auth"] = "position", ["group_units"] = "position", ["group_cctvs"] = "addr", ["gateways"] = "position",
    };
    static readonly string[] TimeKeys = { "create_time", "cr_time", "txn_time", "notice_dttm" };

    JObject Insert(string table, JObject r)
    {
        if (Ids.TryGetValue(table, out var ids))
            foreach (var k in ids.Split(',')) if (S(r, k) == "") r[k] = NextId(table, k);
        foreach (var k in TimeKeys) if (HasCol(table, k) && S(r, k) == "") r[k] = Stamp();
        T(table).Add(Complete(table, r));
        return r;
    }

    /// <summary>Rows whose owner is another user are not seen (tables with a user_id key).</summary>
    static readonly HashSet<string> Scoped = new() { "groups", "cctvs", "auth", "users", "store_auth" };

    // ---- the generic table path ----
    /// <summary>
    /// "OP table keys aliases [message]". OP: L list (filter by the keys posted non-empty), A add (keys: must be new),
    /// U update, D delete, O apply JSON rows and store their order, P upsert JSON rows, X delete JSON rows, K accept.
    /// Keys: "k" (posted name after aliasing), "k?" optional (empty = any), "k~" as optional but "0" also = any,
    /// "k=v" literal. Aliases "posted:stored" where the write and read names differ.
    /// </summary>
    public class Spec
    {
        public string Op, Table, Msg;
        public string[] Keys = Array.Empty<string>();
        public Dictionary<string, string> Alias = new(StringComparer.OrdinalIgnoreCase);

        public Spec(string s)
        {
            var f = s.Split(' ', 5, StringSplitOptions.RemoveEmptyEntries);
            Op = f[0]; Table = f.Length > 1 ? f[1] : "";
            if (f.Length > 2 && f[2] != "-") Keys = f[2].Split(',');
            if (f.Length > 3 && f[3] != "-") foreach (var a in f[3].Split(',')) Alias[a.Split(':')[0]] = a.Split(':')[1];
            Msg = f.Length > 4 ? f[4] : null;
        }
    }

    Dictionary<string, string> In(Spec s, IEnumerable<KeyValuePair<string, string>> src)
    {
        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var kv in src) if (!s.Alias.ContainsKey(kv.Key)) d[kv.Key] = kv.Value;
        foreach (var kv in src) if (s.Alias.TryGetValue(kv.Key, out var a)) d[a] = kv.Value;
        return d;
    }

    static IEnumerable<KeyValuePair<string, string>> Pairs(JObject o) => o.Properties().Select(p => new KeyValuePair<string, string>(p.Name.ToLowerInvariant(), Str(p.Value)));

    bool Match(Spec s, JObject r, Dictionary<string, string> v, string user, bool filter)
    {
        if (Scoped.Contains(s.Table) && user != "" && S(r, "user_id") != user) return false;
        foreach (var key in s.Keys)
        {
            string k = key.TrimEnd('?', '~'), want;
            if (k.Contains('=')) { want = k.Split('=')[1]; k = k.Split('=')[0]; }
            else
            {
                want = v.TryGetValue(k, out var x) ? x ?? "" : "";
                if ((want == "" || (key.EndsWith("~") && want == "0")) && (filter || key.EndsWith("?") || key.EndsWith("~"))) continue;
                if (filter && r[k] == null && !HasCol(s.Table, k)) continue;
            }
            if (S(r, k) != want) return false;
        }
        return true;
    }

    /// <summary>Copies the fields a table has (keys too when asked) from the posted values into a row.</summary>
    void Put(Spec s, JObject r, Dictionary<string, string> v, bool keys)
    {
        foreach (var kv in v)
        {
            if (!HasCol(s.Table, kv.Key) || kv.Key == "user_id" && r["user_id"] != null && S(r, "user_id") != "") continue;
            if (!keys && (s.Keys.Any(k => k.TrimEnd('?', '~') == kv.Key) || TimeKeys.Contains(kv.Key))) continue;
            r[kv.Key] = kv.Key == "action_time" ? kv.Value.Replace(":", "") : kv.Value; // times are kept as HHmm (the lists read them so)
        }
        foreach (var key in s.Keys.Where(k => k.Contains('='))) r[key.Split('=')[0]] = key.Split('=')[1];
    }

    JObject Generic(Spec s, Req q)
    {
        var v = In(s, q.P);
        // a door-code device (ext_devices) answers the gateway calls that name it (ExtDevice.List opens the gateway screens)
        var t = T(s.Table == "gateways" && v.TryGetValue("mac", out var em) && Find("ext_devices", "mac", em) != null ? "ext_devices" : s.Table);
        string user = q["user_id"];
        switch (s.Op)
        {
            case "L":
                return Ok(new JArray(t.Where(r => Match(s, r, v, user, true)).Select(r => Complete(s.Table, View(r)))));
            case "A":
                {
                    if (s.Keys.Length > 0 && s.Keys.All(k => k.Contains('=') || v.ContainsKey(k.TrimEnd('?', '~')) && v[k.TrimEnd('?', '~')] != "") && t.Any(r => Match(s, r, v, user, false)))
                        return Ng("이미 등록되어 있습니다.");
                    var r = new JObject();
                    Put(s, r, v, true);
                    return Ok(new JArray(Insert(s.Table, r)), s.Msg ?? "등록했습니다.");
                }
            case "U":
                {
                    var rows = t.Where(r => Match(s, r, v, user, false)).ToList();
                    if (rows.Count == 0) return Ng("수정할 대상을 찾을 수 없습니다.");
                    foreach (var r in rows) Put(s, r, v, false);
                    return Ok(null, s.Msg ?? "수정했습니다.");
                }
            case "D":
                t.RemoveAll(r => Match(s, r, v, user, false));
                Prune();
                return Ok(null, s.Msg ?? "삭제했습니다.");
            case "K":
                return Ok(null, s.Msg ?? "처리했습니다.");
        }
        // JSON row writers (O, P, X)
        var done = new List<(int pos, int n, JObject r)>();
        int n = 0;
        foreach (var d in q.Data.OfType<JObject>())
        {
            var row = In(s, Pairs(d));
            var all = new Dictionary<string, string>(v, StringComparer.OrdinalIgnoreCase);
            foreach (var kv in row) all[kv.Key] = kv.Value;
            var hit = t.Where(r => Match(s, r, all, user, false)).ToList();
            if (s.Op == "X") { t.RemoveAll(hit.Contains); continue; }
            if (hit.Count == 0 && s.Op == "P") { var nr = new JObject(); Put(s, nr, all, true); hit.Add(Insert(s.Table, nr)); }
            int pos = row.TryGetValue("position", out var ps) ? I(ps) : row.TryGetValue("pos", out ps) ? I(ps) : n;
            foreach (var r in hit) { if (s.Op == "O") Put(s, r, row, false); else Put(s, r, all, false); done.Add((pos, n++, r)); }
        }
        if (s.Op == "X") Prune();
        else Reorder(t, done.OrderBy(x => x.pos).ThenBy(x => x.n).Select(x => x.r).ToList());
        return Ok(null, s.Msg ?? "저장했습니다.");
    }

    /// <summary>The rows named keep their slots in the table but take the posted order.</summary>
    static void Reorder(List<JObject> t, List<JObject> order)
    {
        var set = new HashSet<JObject>(order);
        var slots = Enumerable.Range(0, t.Count).Where(i => set.Contains(t[i])).ToList();
        order = order.Distinct().ToList();
        for (int i = 0; i < slots.Count && i < order.Count; i++) t[slots[i]] = order[i];
    }

    /// <summary>A list row as sent: a copy, with the gateway's name and address joined in where the row has those keys.</summary>
    JObject View(JObject r)
    {
        var o = (JObject)r.DeepClone();
        var g = Gw(S(r, "mac") != "" ? S(r, "mac") : S(r, "mac_address"));
        if (g != null)
            foreach (var (k, from) in new[] { ("controller_name", "controller_name"), ("ctrl_name", "controller_name"), ("controller_addr", "addr") })
                if (o[k] != null && S(o, k) == "") o[k] = S(g, from);
        return o;
    }

    /// <summary>Drops rows left pointing at deleted gateways, groups, cameras, units and schedules.</summary>
    void Prune()
    {
        var macs = T("gateways").Select(g => S(g, "mac")).ToHashSet();
        T("units").RemoveAll(u => !macs.Contains(S(u, "mac_address")));
        var units = T("units").Select(u => S(u, "create_time")).ToHashSet();
        var groups = T("groups").Select(g => S(g, "group_id")).ToHashSet();
        T("group_units").RemoveAll(m => !groups.Contains(S(m, "group_id")) || !units.Contains(S(m, "create_time")) && !Virtual(S(m, "unit_type")));
        var cams = T("cctvs").Select(c => S(c, "cr_time")).ToHashSet();
        T("group_cctvs").RemoveAll(m => !groups.Contains(S(m, "group_id")) || !cams.Contains(S(m, "cr_time")));
        var keys = T("sched_485").Select(h => S(h, "schedule_key")).ToHashSet();
        T("sched_485_sub").RemoveAll(x => !keys.Contains(S(x, "schedule_key")));
    }

    /// <summary>Group cards that are not units of a gateway (schedules, automatic rules, placeholders).</summary>
    static bool Virtual(string unitType) => unitType.StartsWith("SCHEDULE") || unitType.StartsWith("AUTO") || unitType.StartsWith("BLANK");
}
