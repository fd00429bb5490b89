// Stand-in for the app's backend (not the real one): what the gateways do with the commands relayed to them.
using Newtonsoft.Json.Linq;

namespace PelteLin.Stubs.Server;

public partial class Backend
{
    /// <summary>Records the command and, for GATEWAY/COMMAND, applies it to the unit state the *_CURRENT lists show.</summary>
    JObject Command(Req q)
    {
        var rec = new JObject { ["time"] = Now(), ["path"] = q.Ep, ["user_id"] = q["user_id"] };
        foreach (var k in new[] { "mac_address", "command", "command_num", "command_value", "comments" }) rec[k] = q[k];
        foreach (var k in new[] { "cmd_text", "unit_id", "command_custom", "auth_code" }) if (q.P.ContainsKey(k)) rec[k] = q[k];
        Commands.Add(rec);
        var g = Gw(q["mac_address"]);
        string err = g == null ? "등록되지 않은 제어기입니다." : S(g, "state") != "Y" ? "제어기가 연결되어 있지 않습니다." : null;
        if (err == null && q.Ep == "GATEWAY/COMMAND/") err = Apply(q["mac_address"], q["command"], q["command_num"], q["command_value"]);
        if (err == null && q.Ep == "GATEWAY/UPDATE_FIRMWARE_STATE/") { g["update_flag"] = "0"; g["update_percent"] = "0"; }
        rec["result"] = err ?? "ok";
        if (err != null) return Ng(err);
        g["cmd_last_send_time"] = Now();
        Insert("history", new JObject { ["mac"] = S(g, "mac"), ["ctrl_name"] = S(g, "controller_name"), ["store_id"] = S(g, "store_id"), ["work_type"] = "CONTROL", ["fore_color"] = "#000000",
            ["work"] = (q["command"] != "" ? q["command"] : q.Ep.Split('/')[1]) + " " + q["command_num"] + " " + q["command_value"], ["comments1"] = q["user_id"] });
        return Ok(null, "명령을 전달했습니다.");
    }

    /// <summary>The gateway's part of a command: relays, RS-485 registers, the read-back mailbox, IR learning captures.</summary>
    string Apply(string mac, string cmd, string num, string val)
    {
        var relays = T("units").Where(u => S(u, "mac_address") == mac && S(u, "unit_type") == "RELAY").ToList();
        switch (cmd)
        {
            case "SET_IO":
                int mask = I(num);
                foreach (var u in relays.Where(u => I(S(u, "device_id")) is int d && d >= 1 && d <= 31 && (mask >> (d - 1) & 1) == 1))
                    u["relay_state"] = I(val) != 0 ? "1" : "0";
                return null;
            case "IO_TOGGLE_TO_TOGGLE":
                var r = relays.FirstOrDefault(u => I(S(u, "device_id")) == I(num));
                if (r == null) return "릴레이가 없습니다: " + num;
                Flip(r);
                int ms = I(val); // milliseconds, as the unit editor saves them
                if (ms > 0) _ = Task.Delay(ms).ContinueWith(_ => { lock (Gate) Flip(r); });
                return null;
            case "CTRL_485":
                {
                    var (addr, func, reg) = Target(mac, num);
                    var v = val.Split(',');
                    if (func == 3 || func == 4) { ReadVersion(mac, addr, reg); return null; }
                    if (func == 16 || func == 15) for (int i = 0; i < v.Length; i++) SetReg(mac, addr, reg + i, I(v[i]));
                    else { SetReg(mac, addr, reg, v.Length == 2 ? I(v[0]) << 8 | I(v[1]) & 0xFF : I(v[0])); Readdress(mac, addr, reg, I(v[0])); } // two values: the high and low byte of one register
                    return null;
                }
            case "CTRL_485_FIND":
                {
                    var (addr, func, reg) = Target(mac, num);
                    int count = Math.Clamp(I(val.Split(',')[0]), 1, 32);
                    bool known = T("units").Any(u => S(u, "mac_address") == mac && I(S(u, "device_id")) == addr) || T("regs").Any(x => S(x, "mac") == mac && I(S(x, "addr")) == addr);
                    for (int i = 0; i < count; i++)
                    {
                        var box = T("find_addr").FirstOrDefault(x => S(x, "mac") == mac && I(S(x, "addr")) == addr && I(S(x, "reg_addr")) == reg + i)
                            ?? Insert("find_addr", new JObject { ["mac"] = mac, ["addr"] = addr.ToString(), ["reg_addr"] = (reg + i).ToString() });
                        box["reg_val"] = known ? Reg(mac, addr, reg + i).ToString() : "";
                        box["reg_val2"] = known ? Reg(mac, addr, reg + i + 1).ToString() : "";
                        box["server_time"] = box["update_time"] = Now();
                        box["err_desc"] = known ? "" : "응답 없음";
                    }
                    return null;
                }
            case "IR_DETECT":
                {
                    // a new learning empties the board's buffer; the remote is pointed at the board and pressed:
                    // the capture arrives a moment later, unless learning is stopped first
                    T("ir_temp").RemoveAll(x => S(x, "mac") == mac);
                    var run = irDetect[mac] = new object();
                    _ = Task.Delay(3000).ContinueWith(_ =>
                    {
                        lock (Gate) if (irDetect.GetValueOrDefault(mac) == run && irDetect.Remove(mac))
                            Insert("ir_temp", new JObject { ["mac"] = mac, ["ir_values"] = "9000,4500,560,560,560,1690,560,560,560,1690,560,40000" });
                    });
                    return null;
                }
            case "IR_DETECT_STOP":
                irDetect.Remove(mac);
                return null;
            case "UPDATE": // the board downloads the firmware (type*100+version), reporting its progress, then runs it
                {
                    var g = Gw(mac);
                    int v = I(num);
                    g["update_flag"] = "1"; g["update_percent"] = "0";
                    _ = Task.Run(async () =>
                    {
                        for (int p = 25; p <= 100; p += 25) { await Task.Delay(700); lock (Gate) g["update_percent"] = p.ToString(); }
                        lock (Gate) { g["update_flag"] = "2"; if (v > 0) g["firm_ver"] = $"{v / 100}.{v % 100:00}"; }
                    });
                    return null;
                }
            case "GET_ADC_VALUE":
                for (int i = 0; i < 8; i++) Insert("ir_adc", new JObject { ["mac"] = mac, ["adc_value"] = (512 + i * 37 % 200).ToString() });
                return null;
        }
        return null;
    }

    /// <summary>A read the gateway reports: the version register (the type's CTRL_485_TYPE VERSION command) becomes the unit's unit_ver (102 = 1.02).</summary>
    void ReadVersion(string mac, int addr, int reg)
    {
        foreach (var u in T("units").Where(x => S(x, "mac_address") == mac && I(S(x, "device_id")) == addr && !Board485(S(x, "unit_type"))))
            if (T("code_groups").FirstOrDefault(c => S(c, "code_type") == "CTRL_485_TYPE" && S(c, "code_key") == S(u, "unit_type") && S(c, "sub_key") == "VERSION") is JObject c
                && Target(mac, S(c, "value1").Replace("{0}", addr.ToString())).reg == reg)
                u["unit_ver"] = (Reg(mac, addr, reg) / 100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }

    readonly Dictionary<string, object> irDetect = new();

    /// <summary>A relay schedule's relays (relay_nums "1,3") and the state each is switched to (relay_state "10", or one state for all).</summary>
    static List<(int seq, bool on)> RelaySet(JObject s)
    {
        var nums = S(s, "relay_nums").Split(new[] { ',', ';', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(I).ToList();
        string st = S(s, "relay_state");
        return nums.Select((n, i) => (n, st.Length == nums.Count && nums.Count > 1 ? st[i] != '0' : I(st) != 0)).ToList();
    }

    /// <summary>A write to the ADDR_CHANGE register of the unit's type moves the device (its units and registers) to the new bus address.</summary>
    void Readdress(string mac, int addr, int reg, int to)
    {
        var us = T("units").Where(u => S(u, "mac_address") == mac && I(S(u, "device_id")) == addr && !Board485(S(u, "unit_type"))).ToList();
        if (to == addr || to < 1 || !us.Any(u => T("code_groups").Any(c => S(c, "code_type") == "CTRL_485_TYPE" && S(c, "code_key") == S(u, "unit_type") && S(c, "sub_key") == "ADDR_CHANGE" && I(S(c, "value3")) == reg))) return;
        foreach (var u in us) u["device_id"] = to.ToString();
        foreach (var x in T("regs").Where(x => S(x, "mac") == mac && I(S(x, "addr")) == addr).ToList()) x["addr"] = to.ToString();
    }

    static void Flip(JObject u) => u["relay_state"] = S(u, "relay_state") == "1" ? "0" : "1";

    /// <summary>command_num "addr,func,reg" or "addr,func,type,reg" (decimal or 0x..); with no register, the first register of the unit at that address.</summary>
    (int addr, int func, int reg) Target(string mac, string num)
    {
        var n = num.Split(',');
        int addr = I(n[0]), func = n.Length > 1 ? I(n[1]) : 3, reg = n.Length > 2 ? I(n[2]) : -1;
        if (n.Length > 3) reg = reg << 8 | I(n[3]); // the FOX pair (87 write, 82 read) "addr,func,type,reg": the register is (type<<8)|reg
        if (reg < 0) reg = I(S(T("units").FirstOrDefault(u => S(u, "mac_address") == mac && I(S(u, "device_id")) == addr), "reg_addr"));
        return (addr, func, reg);
    }

    /// <summary>A device register: the unit showing it, else the stored register map, else 0 (a unit read with function 4 shows an input register, not a holding one).</summary>
    public int Reg(string mac, string addr, int reg) => Reg(mac, I(addr), reg);
    int Reg(string mac, int addr, int reg)
    {
        var u = T("units").FirstOrDefault(x => S(x, "mac_address") == mac && I(S(x, "device_id")) == addr && I(S(x, "reg_addr")) == reg && !Board485(S(x, "unit_type")) && S(x, "func") != "4");
        if (u != null) return I(S(u, "reg_val"));
        return I(S(T("regs").FirstOrDefault(x => S(x, "mac") == mac && I(S(x, "addr")) == addr && I(S(x, "reg_addr")) == reg), "reg_val"));
    }

    void SetReg(string mac, int addr, int reg, int value)
    {
        foreach (var u in T("units").Where(x => S(x, "mac_address") == mac && I(S(x, "device_id")) == addr && !Board485(S(x, "unit_type")) && S(x, "func") != "4"))
        {
            if (I(S(u, "reg_addr")) == reg) { u["reg_val"] = value.ToString(); u["unit485_send_time"] = u["unit485_update_time"] = Now(); }
            if (I(S(u, "reg_addr")) == reg - 1) u["reg_val2"] = value.ToString();
        }
        var r = T("regs").FirstOrDefault(x => S(x, "mac") == mac && I(S(x, "addr")) == addr && I(S(x, "reg_addr")) == reg);
        if (r == null) T("regs").Add(r = new JObject { ["mac"] = mac, ["addr"] = addr.ToString(), ["reg_addr"] = reg.ToString() });
        r["reg_val"] = value.ToString();
    }

    /// <summary>SCHEDULE/*_IMMEDIATELY: runs a stored schedule now, as the gateway would at its time.</summary>
    JObject RunSchedule(Req q, string table, string key)
    {
        var s = Find(table, key, q[key]);
        var subs = T("sched_485_sub").Where(x => S(x, "schedule_key") == q[key] && table == "sched_485").ToList();
        if (s == null && subs.Count == 0) return Ng("예약 정보를 찾을 수 없습니다.");
        string mac = s != null ? S(s, "mac") : S(subs[0], "mac");
        var rec = new JObject { ["time"] = Now(), ["path"] = q.Ep, ["user_id"] = q["user_id"], ["mac_address"] = mac, ["command"] = table.ToUpperInvariant(), ["command_num"] = q[key], ["command_value"] = "", ["comments"] = "" };
        Commands.Add(rec);
        var g = Gw(mac);
        string err = g == null ? "등록되지 않은 제어기입니다." : S(g, "state") != "Y" ? "제어기가 연결되어 있지 않습니다." : null;
        rec["result"] = err ?? "ok";
        if (err != null) return Ng(err);
        if (table == "sched_relay")
        {
            foreach (var (seq, on) in RelaySet(s))
            {
                var u = T("units").FirstOrDefault(x => S(x, "mac_address") == mac && S(x, "unit_type") == "RELAY" && I(S(x, "device_id")) == seq);
                if (u != null) u["relay_state"] = on ? "1" : "0";
            }
            rec["command_value"] = S(s, "relay_nums") + "/" + S(s, "relay_state");
        }
        else if (table == "sched_ir") rec["command_value"] = S(s, "ir_code") + "," + S(s, "ir_num");
        else foreach (var x in subs) SetReg(S(x, "mac") != "" ? S(x, "mac") : mac, I(S(x, "addr")), I(S(x, "reg_addr")), I(S(x, "reg_val")));
        return Ok(null, "예약을 실행했습니다.");
    }
}
