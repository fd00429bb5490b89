// Stand-in for the app's backend (not the real one): the histories (work, alarms, sensor data) and the reports it e-mails.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace PelteLin.Stubs.Server;

public partial class Backend
{
    void Histories(Dictionary<string, Func<Req, JObject>> a)
    {
        a["STORE/LIST_MANAGER_HISTORY/"] = q => Rows(Work(q).Select(View));
        a["STORE/SEND_MANAGER_HISTORY/"] = q => Mail(q, Work(q).Count());
        a["STORE/LIST_ALARM_HISTORY/"] = q => Rows(InDays("alarm_history", q).Where(r => Pass(q, r, "store_id")).Select(View));
        a["STORE/LIST_HISTORY_DATA2/"] = q => Rows(Events(q).Select(r => Set(View(r), "txn_time", DateTime.Parse(S(r, "txn_time"), CultureInfo.InvariantCulture).ToString("yy-MM-dd HH:mm:ss"))));
        a["STORE/SEND_HISTORY_DATA2/"] = q => Mail(q, Events(q).Count());
        a["STORE/LIST_HISTORY_DATA/"] = q => Ok(new JArray(Buckets(q)));
        a["STORE/SEND_HISTORY_DATA/"] = q => Mail(q, Buckets(q).Count());
    }

    /// <summary>Rows whose txn_time falls on the posted days ("from".."to", yyyyMMdd, both included), newest first.</summary>
    IEnumerable<JObject> InDays(string table, Req q)
    {
        static DateTime Day(string s, DateTime d) => DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : d;
        DateTime from = Day(q["from"], DateTime.MinValue), to = Day(q["to"], DateTime.Today).AddDays(1);
        return T(table).Select(r => (r, t: DateTime.TryParse(S(r, "txn_time"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : DateTime.MinValue))
            .Where(x => x.t >= from && x.t < to).OrderByDescending(x => x.t).Select(x => x.r);
    }

    /// <summary>Work history: the commands recorded and the gateways' events, by store, gateway ("" all) and work type.</summary>
    IEnumerable<JObject> Work(Req q) => InDays("history", q).Where(r => Pass(q, r, "store_id,mac_address=mac,work_type_condition=work_type"));

    /// <summary>A unit's events (LIST_HISTORY_DATA2 sends txn_time as yy-MM-dd HH:mm:ss: the list shows its first 14 characters): ALL, the outputs (OUT: commands), the inputs (IN: alarms), both (INOUT), else the unit's own rows (board inputs count from 81).</summary>
    IEnumerable<JObject> Events(Req q)
    {
        string unit = q["addr"] != "0" && q["addr"] != "" ? q["addr"] : (80 + I(q["value_index"])).ToString();
        return InDays("history", q).Where(r => Pass(q, r, "mac_address=mac") && q["value_type"] switch
        {
            "ALL" => true, "INOUT" => S(r, "work_type") is "CONTROL" or "ALARM",
            "OUT" => S(r, "work_type") == "CONTROL", "IN" => S(r, "work_type") == "ALARM",
            _ => S(r, "io_seq_ir_code") == unit,
        });
    }

    /// <summary>STORE/LIST_HISTORY_DATA: the unit's readings in time buckets of the posted period, oldest first, with start/end/max/min/avg.</summary>
    IEnumerable<JObject> Buckets(Req q)
    {
        var (min, fmt) = q["period_unit"] switch { "MIN" => (1, "yyyyMMddHHmm"), "TICK" => (0, "yyyyMMddHHmmss"), "MIN10" => (10, "yyyyMMddHHmm"), "MIN30" => (30, "yyyyMMddHHmm"), "DAY" => (1440, "yyyyMMdd"), _ => (60, "yyyyMMddHH") };
        return InDays("readings", q).Where(r => Pass(q, r, "mac_address=mac,addr,value_index")).Reverse()
            .Select(r => (t: DateTime.Parse(S(r, "txn_time"), CultureInfo.InvariantCulture), v: double.Parse(S(r, "value"), CultureInfo.InvariantCulture)))
            .GroupBy(x => min == 0 ? x.t : new DateTime(x.t.Ticks - x.t.Ticks % TimeSpan.FromMinutes(min).Ticks))
            .Select(g => new JObject
            {
                ["txn_time"] = g.Key.ToString("yyyy-MM-dd HH:mm:ss"), ["time_division"] = g.Key.ToString(fmt), ["srt_value"] = g.First().v, ["end_value"] = g.Last().v,
                ["max_value"] = g.Max(x => x.v), ["min_value"] = g.Min(x => x.v), ["avg_value"] = Math.Round(g.Average(x => x.v), 2),
            });
    }

    /// <summary>The STORE/SEND_* reports: the server mails the rows it found (kept in "mails"); none found is refused.</summary>
    JObject Mail(Req q, int n)
    {
        if (n == 0) return Ng("보낼 내역이 없습니다.");
        Insert("mails", new JObject { ["send_mail"] = q["send_mail"], ["path"] = q.Ep, ["rows"] = n });
        return Ok(null, $"{n}건을 {q["send_mail"]}(으)로 보냈습니다.");
    }
}
