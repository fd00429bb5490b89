// Stand-in for the app's backend (not the real one): the endpoint table and the endpoints that need their own logic.
using Newtonsoft.Json.Linq;

namespace PelteLin.Stubs.Server;

public partial class Backend
{
    const string Ev = "mac_address:mac,order_reg_val:order_reg_value,action_reg_val:action_reg_value";
    const string Relay = "relay_seq:device_id,relay_name:device_name,relay_type:io_type,relay_toggle_time:io_toggle_time,relay_name_font_size:font_size";
    const string U485 = "unit_addr:device_id,unit_name:device_name,unit_group:device_group,unit_func:func,unit_reg_addr:reg_addr,unit_wait_time:io_toggle_time";

    /// <summary>Endpoints served by the generic table path (see Spec).</summary>
    public static readonly Dictionary<string, Spec> Specs = new Dictionary<string, string>
    {
        ["INFO/CODE/"] = "L codes code_type,code_key", ["INFO/CODE_GROUP/"] = "L code_groups code_type,code_key,sub_group",
        ["INFO/CODE_SUB/"] = "L code_subs code_type,code_key", ["EVENT/LIST/"] = "L events mac,schedule_key,alarm_only,event_group_id~ " + Ev, ["EVENT/LIST2/"] = "L events mac,schedule_key,alarm_only " + Ev,
        ["EVENT/ADD/"] = "A events - " + Ev, ["EVENT/ADD_NEW/"] = "A events - " + Ev,
        ["EVENT/UPDATE/"] = "U events pos " + Ev, ["EVENT/UPDATE_NEW/"] = "U events pos " + Ev,
        ["EVENT/DELETE_NEW/"] = "D events mac,schedule_key " + Ev,
        ["EVENT/SET_UPDATE_LIST/"] = "P events mac,schedule_key " + Ev, ["EVENT/SET_UPDATE_NEW_LIST/"] = "P events mac,schedule_key " + Ev,
        ["EVENT/UPDATE_USE_FLAG/"] = "O events mac,schedule_key " + Ev, ["EVENT/UPDATE_USE_FLAG_NEW/"] = "O events mac,schedule_key " + Ev,
        ["EXT_DEVICE/LIST/"] = "L ext_devices mac mac_address:mac", ["EXT_DEVICE/SET_GATEWAY_LIST/"] = "O ext_devices mac mac_address:mac",
        ["EXT_DEVICE/LIST_ENTER_AUTH/"] = "L enter_auth mac mac_address:mac", ["EXT_DEVICE/INSERT_ENTER_AUTH/"] = "A enter_auth mac,auth_code",
        ["EXT_DEVICE/UPDATE_ENTER_AUTH/"] = "U enter_auth mac,create_time", ["EXT_DEVICE/UPDATE_ENTER_AUTH_DELEGATE/"] = "U enter_auth mac,create_time delegate:manager",
        ["EXT_DEVICE/DELETE_ENTER_AUTH/"] = "D enter_auth mac,create_time", ["EXT_DEVICE/SET_ENTER_AUTH_LIST/"] = "O enter_auth mac,create_time mac_address:mac",
        ["GATEWAY/DELETE/"] = "D gateways mac mac_address:mac", ["GATEWAY/DEL_GATEWAY_LIST/"] = "X gateways mac mac_address:mac",
        ["GATEWAY/SET_GATEWAY_LIST/"] = "O gateways mac mac_address:mac", ["GATEWAY/ADD/"] = "A gateways mac mac_address:mac,controller_addr:addr",
        ["GATEWAY/UPDATE/"] = "U gateways mac mac_address:mac,controller_addr:addr", ["GATEWAY/UPDATE_ENV_SENSOR/"] = "U gateways mac mac_address:mac",
        ["GATEWAY/UPDATE_MEMO/"] = "U gateways mac", ["GATEWAY/UPDATE_POWER_ON_CHECK_VALUE/"] = "U gateways mac mac_address:mac,power_on_check_value:ir_board_power_on_chk_value",
        ["GATEWAY/SALES_REGISTRATION/"] = "U gateways mac mac_address:mac,install_date:install_time,as_date:as_start",
        ["GATEWAY/INFO_SALES_REGISTRATION/"] = "L gateways mac mac_address:mac", ["GATEWAY/UPDATE_FIRMWARE_LIST/"] = "L firmware firmware_type",
        ["GATEWAY/LIST_WIFI_HISTORY/"] = "L wifi_history mac mac_address:mac", ["QRCODE/ADD/"] = "A qrcodes reg_serial",
        ["GROUP/LIST/"] = "L groups group_id", ["GROUP/ADD/"] = "A groups -", ["GROUP/UPDATE/"] = "U groups group_id addr:list_addr",
        ["GROUP/DELETE/"] = "D groups group_id", ["GROUP/SET_GROUP_LIST/"] = "O groups group_id", ["GROUP/DEL_GROUP_LIST/"] = "X groups group_id",
        ["GROUP/DELETE_DEVICE/"] = "D group_units group_id,create_time", ["GROUP/ADD_GROUP_UNIT_LIST/"] = "P group_units group_id,create_time",
        ["GROUP/SET_GROUP_UNIT_LIST/"] = "O group_units group_id,create_time", ["GROUP/DELETE_CCTV/"] = "D group_cctvs group_id,cr_time", ["GROUP/ADD_GROUP_CCTV_LIST/"] = "P group_cctvs group_id,cr_time",
        ["USER/ADD_CCTV/"] = "A cctvs -", ["USER/UPDATE_CCTV/"] = "U cctvs cr_time", ["USER/DELETE_CCTV/"] = "D cctvs cr_time", ["USER/SET_CCTV_LIST/"] = "O cctvs cr_time",
        ["USER/LIST_AUTH/"] = "L auth -", ["USER/INSERT_AUTH/"] = "A auth phone auth_phone:phone", ["USER/UPDATE_AUTH/"] = "U auth phone auth_phone:phone",
        ["USER/UPDATE_AUTH_DELEGATE/"] = "U auth phone auth_phone:phone", ["USER/DELETE_AUTH/"] = "D auth phone auth_phone:phone",
        ["USER/SET_USER_LIST/"] = "O auth phone", ["USER/INFO/"] = "L users user_id", ["USER/UPDATE_MEMO/"] = "U users user_id", ["USER/UPDATE_EMAIL/"] = "U users user_id",
        ["USER/UPDATE_NICK_NAME/"] = "U users user_id nick_name:nick",
        ["USER/SETTING/"] = "U users user_id setting_cctv_view:setting_cctv,setting_is_alarm:is_auto_alarm,setting_is_siren:is_siren",
        ["SCHEDULE/RELAY_LIST/"] = "L sched_relay register_mode",
        ["SCHEDULE/RELAY_ADD/"] = "A sched_relay - mac_address:mac", ["SCHEDULE/RELAY_UPDATE/"] = "U sched_relay create_time",
        ["SCHEDULE/RELAY_DELETE/"] = "D sched_relay create_time",
        ["SCHEDULE/IR_ADD/"] = "A sched_ir - mac_address:mac", ["SCHEDULE/IR_DELETE/"] = "D sched_ir mac,create_time mac_address:mac",
        ["SCHEDULE/UNIT485_LIST/"] = "L sched_485 schedule_key,mac mac_address:mac", ["SCHEDULE/UNIT485_ADD/"] = "A sched_485 schedule_key mac_address:mac,manager:use_manager",
        ["SCHEDULE/UNIT485_DELETE/"] = "D sched_485 schedule_key",
        ["SCHEDULE/UNIT485_ADD_SUB/"] = "A sched_485_sub - mac_address:mac", ["SCHEDULE/UNIT485_ADD_SUB2/"] = "P sched_485_sub schedule_key,pos mac_address:mac",
        ["IR/LIST_IR_INFO/"] = "L ir_info ir_product,ir_maker,ir_remocon,ir_code", ["IR/LIST_IR_ADC_TEMPORARILY/"] = "L ir_adc mac mac_address:mac",
        ["IR/DELETE_IR_ADC_TEMPORARILY/"] = "D ir_adc mac mac_address:mac",
        ["IR/UPDATE/"] = "U units mac_address,create_time ir_name:device_name,ir_name_font_size:font_size", ["IR/DELETE/"] = "D units mac_address,create_time",
        ["UNIT485/ADD/"] = "A units mac_address,device_id,func,reg_addr " + U485, ["UNIT485/DELETE/"] = "D units mac_address,device_id,func,reg_addr " + U485,
        ["UNIT485/FIND_ADDR/"] = "L find_addr mac,addr,reg_addr mac_address:mac", ["UNIT485/FIND_ADDR_DELETE/"] = "D find_addr mac,addr?,reg_addr? mac_address:mac",
        ["UNIT485/FIND_ADDR_DELETE_TYPE/"] = "D find_addr mac,addr? mac_address:mac",
        ["LOGIC/LIST/"] = "L logic mac,seq mac_address:mac", ["NOTICE/LIST/"] = "L notices -",
    }.ToDictionary(kv => kv.Key, kv => new Spec(kv.Value));

    readonly Dictionary<string, Func<Req, JObject>> api = new();
    /// <summary>How far the server's clock (CHECK/DATE_TIME) is off the real time.</summary>
    public TimeSpan Clock;
    const string IrKeys = "ir_product,ir_maker,ir_model,ir_function,ir_remocon";

    Backend()
    {
        var a = api;
        a["CHECK/DATE_TIME/"] = a["CHECK/DATE_TIME2/"] = q => new JObject { ["status"] = "ok", ["result"] = (DateTime.Now + Clock).ToString("yyyy-MM-dd HH:mm:ss") };
        a["INFO/COUNTRY/"] = q => Ok(new JArray(new JObject { ["country"] = "KR" }));
        a["INFO/REMOTEIP/"] = q => Ok(new JArray(new JObject { ["remote_ip"] = "127.0.0.1" }));
        a["INFO/CODE_SEQUENCE/"] = q =>
        {
            var r = Find("sequences", "code_type", q["code_type"]) ?? Insert("sequences", new JObject { ["code_type"] = q["code_type"], ["value"] = "1000" });
            r["value"] = (I(S(r, "value")) + 1).ToString();
            return new JObject { ["status"] = "ok", ["result"] = S(r, "value") };
        };
        a["INFO/MANAGER/"] = q => User(q) is JObject u ? Ok(new JArray(Pick(u, "development,setup,test,setting_cctv,alarm=is_auto_alarm,siren=is_siren"))) : Ok();
        a["FCM/UPDATE_TOKEN/"] = q =>
        {
            var r = T("tokens").FirstOrDefault(x => S(x, "imei") == q["imei"] && S(x, "phone_number") == q["phone_number"]) ?? Insert("tokens", new JObject { ["imei"] = q["imei"], ["phone_number"] = q["phone_number"] });
            r["token"] = q["token"]; r["user_id"] = q["user_id"];
            if (User(q) is JObject u) u["token"] = q["token"];
            return Ok();
        };

        // accounts: passwords are kept as lower-case hex SHA-256; login and the password checks post it hashed, signup posts it typed
        a["USER/LOGIN/"] = q =>
        {
            var u = User(q);
            if (!Same(u, "password", q["user_password"])) return Ng("아이디 또는 비밀번호가 일치하지 않습니다.");
            u["session_id"] = Guid.NewGuid().ToString("N");
            if (q["token"] != "") u["token"] = q["token"];
            Insert("app_history", new JObject { ["phone"] = q["phone_number"], ["user_id"] = S(u, "user_id"), ["action1"] = "LOGIN", ["data"] = q["install_address"], ["ver"] = q["ver"] });
            return Ok(new JArray(Pick(u, "session_id,setup,login,test,development")));
        };
        a["USER/SIGNUP/"] = q =>
        {
            if (q["user_id"].Trim() == "" || q["password"] == "") return Ng("아이디와 비밀번호를 입력하세요.");
            if (User(q) != null) return Ng("이미 사용 중인 아이디입니다.");
            Insert("users", new JObject { ["user_id"] = q["user_id"].Trim(), ["password"] = Sha256(q["password"]), ["nick"] = q["nick"], ["email"] = q["email"], ["agency_code"] = q["agency_code"], ["signup_address"] = q["address"] });
            Insert("auth", new JObject { ["user_id"] = q["user_id"].Trim(), ["phone"] = q["phone_number"], ["nick"] = q["nick"], ["delegate"] = "Y" });
            return Ok(null, "계정을 만들었습니다.");
        };
        a["USER/PASSWORD_INFO/"] = q => Same(User(q), "password", q["user_password"]) ? Ok() : Ng("비밀번호가 일치하지 않습니다.");
        a["USER/UPDATE_PASSWORD/"] = q =>
        {
            if (!Same(User(q), "password", q["current_password"])) return Ng("현재 비밀번호가 일치하지 않습니다.");
            User(q)["password"] = q["change_password"].ToLowerInvariant();
            return Ok(null, "비밀번호를 변경했습니다.");
        };
        a["USER/GET_AUTH_CODE/"] = q =>
        {
            if (User(q) is not JObject u) return Ng("존재하지 않는 아이디입니다.");
            var o = Ok(null, "인증번호를 보냈습니다.");
            o["auth_code"] = u["auth_code"] = Random.Shared.Next(100000, 1000000).ToString();
            return o;
        };
        a["USER/RESET_PASSWORD/"] = q =>
        {
            if (User(q) is not JObject u) return Ng("존재하지 않는 아이디입니다.");
            if (!Same(u, "auth_code", q["auth_code"])) return Ng("인증번호가 일치하지 않습니다.");
            u["password"] = q["change_password"].ToLowerInvariant(); u["auth_code"] = "";
            return Ok(null, "비밀번호를 변경했습니다.");
        };
        a["USER/LIST_FROM_PHONE/"] = q => Rows(T("auth").Where(x => S(x, "phone") == q["phone_number"]).Select(x => (x, u: Find("users", "user_id", S(x, "user_id"))))
            .Where(p => p.u != null).Select(p => Pick(p.x, "phone", Pick(p.u, "user_id,nick,memo,manager"))));
        a["USER/LIST_FROM_GATEWAY/"] = q => Rows(T("store_auth").Where(x => S(x, "store_id") == S(Gw(q["mac_address"]), "store_id"))
            .Select(x => S(x, "user_id")).Distinct().Select(id => new JObject { ["user_id"] = id }));
        a["USER/LIST_AUTH_PHONE/"] = AuthStores;
        a["USER/LIST_APP_HISTORY/"] = q => Rows(T("app_history").Where(h => Pass(q, h, "search_user_id=user_id")
            && string.CompareOrdinal(S(h, "txn_time").Replace("-", "")[..8], q["from"]) >= 0 && string.CompareOrdinal(S(h, "txn_time").Replace("-", "")[..8], q["to"]) <= 0));
        a["USER/LIST_CCTV/"] = q =>
        {
            // with a group posted, cctv_seq is the camera's place in that group (0: not in it)
            var mine = T("group_cctvs").Where(m => S(m, "group_id") == q["group_id"]).ToDictionary(m => S(m, "cr_time"), m => S(m, "cctv_seq"));
            return Rows(T("cctvs").Where(c => S(c, "user_id") == q["user_id"] && Pass(q, c, "cr_time")).Select(c => Set(Set((JObject)c.DeepClone(),
                "group_id", mine.ContainsKey(S(c, "cr_time")) ? q["group_id"] : ""), "cctv_seq", q["group_id"] == "" ? S(c, "cctv_seq") : mine.GetValueOrDefault(S(c, "cr_time"), "0"))));
        };
        a["GROUP/LIST_CCTV/"] = q => Rows(T("group_cctvs").Where(m => Pass(q, m, "group_id")).OrderBy(m => I(S(m, "cctv_seq"))).Select(m => (m, c: Find("cctvs", "cr_time", S(m, "cr_time"))))
            .Where(p => p.c != null).Select(p => Pick(p.m, "group_id,addr", (JObject)p.c.DeepClone())));
        // the ticked cameras (auth.group_id) become the group's cameras
        a["GROUP/ADD_GROUP_CCTV_LIST/"] = q => { T("group_cctvs").RemoveAll(m => S(m, "group_id") == q["group_id"]); return Generic(Specs[q.Ep], q); };

        // rule groups (event_group_id; a rule without one is a group of its own): LIST2 gives one card per group, the group calls act on all its rows
        bool InGroup(JObject r, string mac, string grp, string key) => S(r, "mac") == mac && (grp != "" && grp != "0" ? S(r, "event_group_id") == grp : S(r, "schedule_key") == key);
        a["EVENT/LIST2/"] = q => { var o = Generic(Specs[q.Ep], q); o["result"] = new JArray(o["result"].GroupBy(r => S((JObject)r, "event_group_id") is var g && g != "0" && g != "" ? g : "-" + S((JObject)r, "schedule_key")).Select(x => x.First())); return o; };
        // old firmware deletes a group by its first row's key, and posts the condition's register packed in order_value2 (address << 16 | value)
        a["EVENT/DELETE/"] = q => { var g = S(T("events").FirstOrDefault(r => S(r, "mac") == q["mac_address"] && S(r, "schedule_key") == q["schedule_key"]), "event_group_id"); T("events").RemoveAll(r => InGroup(r, q["mac_address"], g, q["schedule_key"])); return Ok(null, "삭제했습니다."); };
        a["EVENT/ADD/"] = a["EVENT/UPDATE/"] = q => { int v = I(q["order_value2"]); q.P["order_reg_addr"] = (v >> 16 & 0xffff).ToString(); q.P["order_reg_val"] = (v & 0xffff).ToString(); return Generic(Specs[q.Ep], q); };
        // the rows posted are the whole group: its rows not posted are dropped
        a["EVENT/SET_UPDATE_LIST/"] = a["EVENT/SET_UPDATE_NEW_LIST/"] = q =>
        {
            var d = q.Data.OfType<JObject>().ToList();
            T("events").RemoveAll(r => d.Any(x => InGroup(r, S(x, "mac_address"), S(x, "event_group_id"), S(x, "schedule_key"))) && !d.Any(x => S(x, "schedule_key") == S(r, "schedule_key")));
            return Generic(Specs[q.Ep], q);
        };
        a["EVENT/DELETE_NEW_GROUP/"] = q => { T("events").RemoveAll(r => InGroup(r, q["mac_address"], q["event_group_id"], q["schedule_key"])); return Ok(null, "삭제했습니다."); };
        a["EVENT/UPDATE_USE_FLAG_GROUP/"] = a["EVENT/UPDATE_USE_FLAG_NEW_GROUP/"] = q =>
        {
            foreach (var d in q.Data.OfType<JObject>())
                foreach (var r in T("events").Where(r => InGroup(r, S(d, "mac_address"), S(d, "event_group_id"), S(d, "schedule_key")))) r["use_flag"] = S(d, "use_flag");
            return Ok(null, "저장했습니다.");
        };

        // stores, groups, gateways and the units' live state
        a["STORE/LIST/"] = q => Rows(MyStores(q).Where(s => Pass(q, s, "store_id")).Select(s => Set(Set((JObject)s.DeepClone(),
            "mac_count", T("gateways").Count(g => S(g, "store_id") == S(s, "store_id")).ToString()), "cctv_count", T("cctvs").Count(c => S(c, "user_id") == q["user_id"]).ToString())));
        a["GROUP/VIEW_LIST_UNIT_CURRENT/"] = q => Ok(Units(q, true));
        a["STORE/LIST_UNIT/"] = q => Ok(Units(q, false));
        a["GATEWAY/VIEW_LIST_CURRENT/"] = a["GROUP/VIEW_LIST_UNIT/"] = a["GROUP/VIEW_LIST_UNIT2/"] = q => Ok(Units(q, false, true));
        a["GROUP/LIST_DEVICE_TYPE_COUNT/"] = q => Rows(T("groups").Where(g => S(g, "user_id") == q["user_id"]).SelectMany(g =>
            T("group_units").Where(m => S(m, "group_id") == S(g, "group_id")).GroupBy(m => S(UnitOf(m), "unit_type"))
                .Select(t => (name: CodeDesc("UNIT_TYPE", t.Key), n: t.Count())).DefaultIfEmpty((name: "", n: 0))
                .Select(t => Set(Set(Pick(g, "group_id,create_time,list_addr,group_name"), "device_name", t.name), "device_count", t.n.ToString()))));
        // a board restarted after its set-up (Board) is found by its access point's MAC, and only such a board can be added
        a["GATEWAY/SEARCH_CONTROLLER/"] = q => Rows(T("standby").Where(r => S(r, "mac").Equals(q["install_mac"], StringComparison.OrdinalIgnoreCase)).Select(r => Pick(r, "mac")));
        a["GATEWAY/ADD/"] = q => Find("standby", "mac", q["mac_address"]) == null ? Ng("서버에 접속하지 않은 기기입니다.") : Generic(Specs[q.Ep], q);
        a["GATEWAY/LIST/"] = q => Rows(MyGateways(q).Concat(T("ext_devices").Where(e => S(e, "mac") == q["mac_address"]).Select(e => Complete("gateways", (JObject)e.DeepClone()))).Where(g => Pass(q, g, "mac_address=mac")).Select(g => Set(Set((JObject)g.DeepClone(), "relay_state", RelayBits(S(g, "mac")).ToString()),
            "is_validation_expiration", DateTime.TryParse(S(g, "date_expiration"), out var e) && e.Date < DateTime.Today ? "N" : "Y"))); // valid through its expiry date
        a["GATEWAY/INFO_DIC/"] = q => Gw(q["mac_address"]) is JObject g
            ? Ok(new JArray(Pick(g, "ctrl_name=controller_name,install_address,mac,memo,net_type,store_grp_id,store_id,wifi_ssid,wifi_password"))) : Ng("등록되지 않은 제어기입니다.");
        a["GATEWAY/QRCODE_INFO/"] = q => Find("qrcodes", "reg_serial", q["reg_serial"]) is JObject r
            ? Ok(new JArray(r.DeepClone())) : new JObject { ["status"] = "null", ["description"] = "등록되지 않은 QR 코드입니다.", ["result"] = new JArray() };
        a["EXT_DEVICE/ADD_QRCODE/"] = AddQr;
        // an entry code's period comes as yyyyMMddHHmmss and more digits; kept as a date-time, as the list gives it
        a["EXT_DEVICE/INSERT_ENTER_AUTH/"] = a["EXT_DEVICE/UPDATE_ENTER_AUTH/"] = q =>
        {
            foreach (var k in new[] { "start_dttm", "end_dttm" })
                if (q[k].Length >= 14 && DateTime.TryParseExact(q[k][..14], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out var d)) q.P[k] = d.ToString("yyyy-MM-dd HH:mm:ss");
            return Generic(Specs[q.Ep], q);
        };
        a["GATEWAY/SALES_REGISTRATION/"] = q => // the dates come as yyyyMMdd[HHmmssfff] and are kept as date columns
        {
            foreach (var k in new[] { "sales_date", "install_date", "date_start", "date_expiration", "as_date" })
                if (DateTime.TryParseExact(q[k], new[] { "yyyyMMdd", "yyyyMMddHHmmssfff" }, null, System.Globalization.DateTimeStyles.None, out var d)) q.P[k] = d.ToString(q[k].Length > 8 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd");
            return Generic(Specs[q.Ep], q);
        };
        a["GATEWAY/OPEN_API_KEY_CREATE/"] = q =>
        {
            if (Gw(q["mac_address"]) is not JObject g) return Ng("등록되지 않은 제어기입니다.");
            g["client_id"] = "pl-" + S(g, "mac").Replace(".", "").ToLowerInvariant();
            g["client_secret"] = Guid.NewGuid().ToString("N");
            return Ok(new JArray(Pick(g, "client_id,client_secret")), "API 키를 만들었습니다.");
        };
        a["GATEWAY/OPEN_API_KEY_GET/"] = q => Ok(Gw(q["mac_address"]) is JObject g && S(g, "client_id") != "" ? new JArray(Pick(g, "client_id,client_secret")) : new JArray());
        a["RELAY/LIST/"] = q => Rows(UnitsOf(q, "").Where(u => Io(S(u, "unit_type")) && Pass(q, u, "use_flag") && (q["io_seq_min"] == "" || I(S(u, "device_id")) >= I(q["io_seq_min"]))
            && (q["io_seq_max"] == "" || I(S(u, "device_id")) <= I(q["io_seq_max"]))).Select(RelayView));
        a["IR/LIST/"] = q => Rows(UnitsOf(q, "IR").Where(u => Pass(q, u, "ir_seq=device_id,create_time")).Select(IrView));
        a["UNIT485/LIST/"] = a["UNIT485/LIST_CURRENT/"] = q => Rows(UnitsOf(q, null).Where(u => Pass(q, u, "addr=device_id,create_time")).Select(View485));
        a["RELAY/UPDATE/"] = q =>
        {
            var u = UnitsOf(q, "").FirstOrDefault(x => Io(S(x, "unit_type")) && S(x, "device_id") == q["relay_seq"]);
            if (u == null) return Ng("수정할 입출력 단자를 찾을 수 없습니다.");
            var s = new Spec("U units - " + Relay);
            Put(s, u, In(s, q.P), false);
            return Ok(null, "수정했습니다.");
        };
        a["UNIT485/UPDATE/"] = q =>
        {
            // the unit as the app keys it: its gateway, address (unit_id), function and register
            var u = T("units").FirstOrDefault(x => S(x, "mac_address") == q["mac_address"] && S(x, "device_id") == q["unit_id"] && S(x, "func") == q["func"] && S(x, "reg_addr") == q["reg_addr"] && !Board485(S(x, "unit_type")));
            if (u == null) return Ng("수정할 기기를 찾을 수 없습니다.");
            var s = new Spec("U units - " + U485);
            Put(s, u, In(s, q.P), true);
            return Ok(null, "수정했습니다.");
        };
        a["IR/ADD_IR_FROM_INFO/"] = q =>
        {
            var u = Pick(Find("ir_info", "ir_code", q["ir_code"]) ?? new JObject(), IrKeys, Pick(q.P, "mac_address,device_group=unit_group,device_name=ir_name,ir_code,ir_value,ir_action_name=ir_name,use_confirm,ref_mac,ref_info,ref_calc,ref_value"));
            u["unit_type"] = q["uinit_type"] != "" ? q["uinit_type"] : "IR";
            u["ir_num"] = q["addr"] != "" ? q["addr"] : "1";
            u["device_id"] = (UnitsOf(q, "IR", true).Select(x => I(S(x, "device_id"))).DefaultIfEmpty(0).Max() + 1).ToString();
            return Ok(new JArray(Insert("units", u)), "IR 기기를 등록했습니다.");
        };
        // the captures the gateway left while learning; none yet is "ng", which the learning screen polls past
        a["IR/LIST_IR_TEMPORARILY/"] = q => T("ir_temp").Where(x => S(x, "mac") == q["mac_address"]).Select(x => (JObject)x.DeepClone()).ToList() is var caps && caps.Count > 0
            ? Rows(caps) : Ng("학습한 IR 신호가 없습니다.");
        // a learned capture becomes an IR signal (ir_info) and the IR unit on its gateway that sends it
        a["IR/ADD_IR_FROM_TEMPORARILY/"] = q =>
        {
            var cap = T("ir_temp").FirstOrDefault(x => S(x, "mac") == q["mac_address"] && S(x, "seq") == q["seq"]);
            if (cap == null) return Ng("학습한 IR 신호가 없습니다.");
            var r = Pick(cap, "ir_values", Pick(q.P, "store_id,ir_name,comments=ir_value," + IrKeys));
            foreach (var k in IrKeys.Split(',')) r[k + "_name"] = CodeDesc(k.ToUpperInvariant(), q[k]);
            q.P["ir_code"] = S(Insert("ir_info", r), "ir_code");
            return a["IR/ADD_IR_FROM_INFO/"](q);
        };
        // a schedule's rows are one per IR unit of the store: its own, or blank ones to pick from (register_use_flag "" as from an outer join)
        a["SCHEDULE/IR_DATA_LIST/"] = q => Rows(UnitsOf(q, "IR").Select(u =>
        {
            var s = T("sched_ir").FirstOrDefault(x => q["create_time"] != "" && S(x, "create_time") == q["create_time"] && S(x, "mac") == S(u, "mac_address") && S(x, "ir_seq") == S(u, "device_id"));
            return Pick(IrView(u), "controller_addr=addr,controller_name,mac,ir_seq,ir_code,ir_name,action_ir_name=ir_action_name,ir_product_name,ir_maker_name,ir_model_name,ir_function_name",
                (JObject)s?.DeepClone() ?? new JObject { ["create_time"] = "", ["day_of_week"] = "", ["action_time"] = "", ["seq"] = "", ["comments"] = "", ["ir_num"] = S(u, "ir_num"), ["register_use_flag"] = "" });
        }));
        // one card per schedule (its rows share create_time and mac)
        a["SCHEDULE/IR_LIST/"] = q =>
        {
            var macs = MyGateways(q).Select(g => S(g, "mac")).ToHashSet();
            return Rows(T("sched_ir").Where(x => macs.Contains(S(x, "mac")) && Pass(q, x, "mac_address=mac,create_time")).GroupBy(x => S(x, "create_time") + S(x, "mac")).Select(g => View(g.First())));
        };
        // a relay schedule's rows: one per relay of its gateway, in use or not, with the state the schedule sets
        a["SCHEDULE/RELAY_DATA_LIST/"] = q => Find("sched_relay", "create_time", q["create_time"]) is not JObject sr ? Ng("예약 정보를 찾을 수 없습니다.")
            : Rows(T("units").Where(u => S(u, "mac_address") == S(sr, "mac") && S(u, "unit_type") == "RELAY" && S(u, "use_flag") == "Y").Select(u =>
            {
                var set = RelaySet(sr).Where(x => x.seq == I(S(u, "device_id"))).ToList();
                var o = Pick(u, "relay_seq=device_id,relay_name=device_name,relay_type=io_type,io_toogle_time=io_toggle_time,ref_mac,relay_use_flag=use_flag", View(sr));
                o["schedule_use_flag"] = set.Count > 0 ? "Y" : "N";
                o["relay_state"] = set.Any(x => x.on) ? "1" : "0";
                o["proc_server"] = "N";
                return o;
            }));
        // no key (a new schedule): one row for each 485 unit of the store, to pick commands for
        a["SCHEDULE/UNIT485_DATA_LIST/"] = q => Rows((q["schedule_key"] != "" ? T("sched_485_sub").Where(x => Pass(q, x, "schedule_key")) : UnitsOf(q, null).Select((u, i) => Pick(u, "mac=mac_address,addr=device_id,func,req_reg_addr=reg_addr,reg_addr,ref_mac",
            new JObject { ["schedule_key"] = "", ["pos"] = i.ToString(), ["ctrl_name"] = S(Gw(S(u, "mac_address")) ?? new JObject(), "controller_name"), ["reg_val"] = "", ["ref_mac_need_state"] = "0", ["comments"] = "" }))).Select(x =>
        {
            var u = T("units").FirstOrDefault(y => S(y, "mac_address") == S(x, "mac") && S(y, "device_id") == S(x, "addr") && S(y, "reg_addr") == S(x, "reg_addr"))
                ?? T("units").FirstOrDefault(y => S(y, "mac_address") == S(x, "mac") && S(y, "device_id") == S(x, "addr")) ?? new JObject();
            var st = Code("UNIT_STATE_DESC", S(u, "unit_state_desc") != "" ? S(u, "unit_state_desc") : S(u, "relay_state_desc")) ?? new JObject();
            var o = Pick(Find("sched_485", "schedule_key", S(x, "schedule_key")) ?? new JObject(), "create_time,day_of_week,action_time,schedule_ref_mac,schedule_ref_info,schedule_ref_value,schedule_ref_over,use_confirm,use_manager,comments", View(x));
            return Pick(st, "on_desc=code_value,off_desc=code_value2,ex_desc=code_value3", Pick(u, "unit_type_key=unit_type,unit_name=device_name,unit_wait_time=io_toggle_time,purpose,unit_state_desc,unit_correction_value,unit_ver", o));
        }));
        // the list's dragged order: the schedules (one row per gateway) take the posted positions
        a["SCHEDULE/UNIT485_UPDATE_FLAG_LIST/"] = q => { var t = T("sched_485"); Reorder(t, q.Data.OfType<JObject>().OrderBy(d => I(S(d, "pos"))).SelectMany(d => t.Where(r => S(r, "schedule_key") == S(d, "schedule_key") && S(r, "mac") == S(d, "mac_address"))).ToList()); return Ok(null, "저장했습니다."); };
        Histories(a);
        a["NOTICE/READ/"] = q => { foreach (var n in T("notices").Where(n => S(n, "notice_dttm") == q["notice_dttm"])) n["read_yn"] = "Y"; return Ok(); };

        // commands to the gateways
        foreach (var ep in new[] { "GATEWAY/COMMAND/", "GATEWAY/COMMAND_CUSTOM/", "GATEWAY/COMMAND_485_SEND_TIME/", "GATEWAY/STATE_CHECK/", "GATEWAY/UPDATE_FIRMWARE_STATE/", "EXT_DEVICE/COMMAND/", "EXT_DEVICE/ADD_ID_MANAGER/" })
            a[ep] = Command;
        a["SCHEDULE/RELAY_IMMEDIATELY/"] = q => RunSchedule(q, "sched_relay", "create_time");
        a["SCHEDULE/IR_IMMEDIATELY/"] = q => RunSchedule(q, "sched_ir", "create_time");
        a["SCHEDULE/UNIT485_IMMEDIATELY/"] = q => RunSchedule(q, "sched_485", "schedule_key");
    }

    // ---- lookups and views ----
    /// <summary>Copies keys from a row into a new (or the given) row: "k" keeps the name, "k=src" renames.</summary>
    public static JObject Pick(JObject from, string spec, JObject into = null)
    {
        into ??= new JObject();
        foreach (var k in spec.Split(',')) into[k.Split('=')[0]] = S(from, k.Split('=').Last());
        return into;
    }
    static JObject Pick(Dictionary<string, string> from, string spec, JObject into = null) => Pick(JObject.FromObject(from), spec, into);
    static JObject Set(JObject o, string k, string v) { o[k] = v; return o; }
    static JObject Rows(IEnumerable<JObject> rows) => Ok(new JArray(rows));
    static bool Same(JObject r, string k, string v) => r != null && S(r, k) != "" && S(r, k).Equals(v, StringComparison.OrdinalIgnoreCase);
    /// <summary>Each posted filter ("post" or "post=col") that is not empty must equal the row's value.</summary>
    static bool Pass(Req q, JObject r, string spec) => spec.Split(',').All(k => q[k.Split('=')[0]] == "" || S(r, k.Split('=').Last()) == q[k.Split('=')[0]]);

    public JObject Find(string table, string key, string value) => T(table).FirstOrDefault(r => S(r, key) == value);
    public JObject Gw(string mac) => mac == "" ? null : Find("gateways", "mac", mac) ?? Find("ext_devices", "mac", mac);
    JObject User(Req q) => Find("users", "user_id", q["user_id"]);
    JObject Code(string type, string key) => T("codes").FirstOrDefault(c => S(c, "code_type") == type && S(c, "code_key") == key);
    string CodeDesc(string type, string key) => S(Code(type, key) ?? T("codes").FirstOrDefault(c => S(c, "code_type") == type && S(c, "code_value") == key), "code_desc") is var d && d != "" ? d : key;

    /// <summary>Stores the user may see (store_auth); all stores when no user is posted.</summary>
    IEnumerable<JObject> MyStores(Req q)
    {
        var ids = T("store_auth").Where(x => S(x, "user_id") == q["user_id"]).Select(x => S(x, "store_id")).ToHashSet();
        return T("stores").Where(s => q["user_id"] == "" || ids.Contains(S(s, "store_id")));
    }

    IEnumerable<JObject> MyGateways(Req q)
    {
        var ids = MyStores(q).Select(s => S(s, "store_id")).ToHashSet();
        return T("gateways").Where(g => ids.Contains(S(g, "store_id")) && Pass(q, g, "store_id"));
    }

    /// <summary>USER/LIST_AUTH_PHONE: the user's store rights as granted to this phone (else to any of the user's phones), ordered by phone.</summary>
    JObject AuthStores(Req q)
    {
        var u = User(q) ?? new JObject();
        var rows = T("store_auth").Where(x => S(x, "user_id") == q["user_id"]).ToList();
        if (rows.Any(x => S(x, "phone") == q["phone_number"])) rows = rows.Where(x => S(x, "phone") == q["phone_number"]).ToList();
        return Rows(rows.OrderBy(x => S(x, "phone")).Select(x =>
            Pick(T("auth").FirstOrDefault(y => S(y, "user_id") == S(x, "user_id") && S(y, "phone") == S(x, "phone")) ?? new JObject(), "delegate",
            Pick(Find("stores", "store_id", S(x, "store_id")) ?? new JObject(), "addr,store_name",
            Pick(u, "nick,user_email=email,setting_cctv,is_auto_alarm,is_alarm_alarm,is_siren", Pick(x, "store_id,store_auth_view,store_auth_manager,user_id,phone"))))));
    }

    int RelayBits(string mac) => T("units").Where(u => S(u, "mac_address") == mac && S(u, "unit_type") == "RELAY" && S(u, "relay_state") == "1")
        .Select(u => I(S(u, "device_id"))).Where(d => d >= 1 && d <= 31).Aggregate(0, (m, d) => m | 1 << (d - 1));

    /// <summary>Units on the gateway's own board; the rest hang on its RS-485 line.</summary>
    /// <summary>The board's input/output slots (RELAY/LIST, RELAY/UPDATE): relays 1-, contacts 80-, climate sensors 91-; a free slot has use_flag N.</summary>
    static bool Io(string t) => t is "RELAY" or "SENSOR" or "ENVIRONMENT_SENSOR" or "EXT";
    static bool Board485(string t) => t is "RELAY" or "IR" or "SENSOR" or "ENVIRONMENT_SENSOR" or "EXT" or "SYVEDOR" || Virtual(t);

    const string GwLive = "temp,temp2,temp3,temp4,humidity1,humidity2,humidity3,humidity4,door_state,fire_state,lock_state";

    /// <summary>A unit card row (NodeUnit): the unit, its gateway's live values, the group it is shown in.</summary>
    JObject Cur(JObject u, string gid, int pos)
    {
        var g = Gw(S(u, "mac_address")) ?? new JObject();
        var o = Pick(g, "board_name,state,store_id,firm_ver,ac_sensor," + GwLive, (JObject)u.DeepClone());
        o["group_id"] = gid;
        o["list_addr"] = pos;
        o["server_time"] = Now();
        o["is_timeout"] = S(g, "state") == "Y" && S(u, "is_timeout") != "Y" ? "N" : "Y"; // a unit row may be marked timed out (a 485 device that stopped answering)
        foreach (var k in new[] { "unit485_send_time", "unit485_update_time" }) if (S(o, k) == "") o[k] = Now();
        return o;
    }

    /// <summary>A group member as a unit: the unit itself, or for cards that are not units (schedules, rules) the stored member row.</summary>
    JObject UnitOf(JObject m) => Find("units", "create_time", S(m, "create_time")) ?? Complete("units", (JObject)m.DeepClone());

    JArray Units(Req q, bool byGroup, bool schedules = false)
    {
        var src = byGroup && q["group_id"] != ""
            ? T("group_units").Where(m => S(m, "group_id") == q["group_id"]).Select(UnitOf) : UnitsOf(q, "", true).Concat(schedules ? Schedules(q) : []);
        return new JArray(src.Where(u => S(u, "use_flag") != "N" && Pass(q, u, "mac_address,unit_type,unit_id=device_id,create_time,func,reg_addr")).Select((u, i) => Cur(u, byGroup ? q["group_id"] : "", i)));
    }

    /// <summary>The user's relay and 485 schedules as cards (their days and time), as a group holds them: device_id is the key the run-now call posts (create_time, schedule_key).</summary>
    IEnumerable<JObject> Schedules(Req q)
    {
        var macs = MyGateways(q).Select(g => S(g, "mac")).ToHashSet();
        JObject Card(JObject s, string type, string key, string name) => Complete("units", Pick(s, "create_time,mac_address=mac,day_of_week,action_time", new JObject { ["device_id"] = key, ["unit_type"] = type, ["device_name"] = name }));
        return T("sched_relay").Select(s => Card(s, "SCHEDULE_RELAY", S(s, "create_time"), S(s, "schedule_name")))
            .Concat(T("sched_485").Select(s => Card(s, "SCHEDULE_UNIT485", S(s, "schedule_key"), S(s, "comments")))).Where(u => macs.Contains(S(u, "mac_address")));
    }

    /// <summary>Units of a type ("" any, null RS-485) on the gateways the user may see, narrowed by the posted mac_address and group_id.</summary>
    IEnumerable<JObject> UnitsOf(Req q, string type, bool anyGroup = false)
    {
        var macs = MyGateways(q).Select(g => S(g, "mac")).ToHashSet();
        var inGroup = T("group_units").Where(m => S(m, "group_id") == q["group_id"]).Select(m => S(m, "create_time")).ToHashSet();
        return T("units").Where(u => (type == null ? !Board485(S(u, "unit_type")) : type == "" || S(u, "unit_type") == type) && macs.Contains(S(u, "mac_address"))
            && Pass(q, u, "mac_address") && (anyGroup || q["group_id"] == "" || inGroup.Contains(S(u, "create_time"))));
    }

    JObject RelayView(JObject u)
    {
        var g = Gw(S(u, "mac_address")) ?? new JObject();
        var st = Code("UNIT_STATE_DESC", S(u, "relay_state_desc")) ?? new JObject();
        var o = Pick(u, "mac=mac_address,relay_seq=device_id,relay_name=device_name,relay_type=io_type,relay_toggle_time=io_toggle_time,relay_state,ref_mac,comments,use_flag,use_confirm,relay_state_desc,io_name_font_size=font_size,purpose,create_time",
            Pick(g, "controller_name,firm_ver,state,addr," + GwLive, Pick(st, "relay_state_on=code_value,relay_state_off=code_value2")));
        o["relay_seq_name"] = "릴레이 " + S(u, "device_id");
        o["relay_state_all"] = RelayBits(S(u, "mac_address")).ToString();
        return o;
    }

    JObject IrView(JObject u)
    {
        var info = Find("ir_info", "ir_code", S(u, "ir_code")) ?? new JObject();
        var o = Pick(u, "create_time,mac=mac_address,ir_seq=device_id,ir_name=device_name,ir_action_name,ir_code,ir_value,comments,use_confirm,ir_name_font_size=font_size",
            Pick(Gw(S(u, "mac_address")) ?? new JObject(), "controller_name,firm_ver,state,addr,temp,door_state,fire_state,new_state,ir_board_power_on_chk_value", Pick(info, "ir_info_comment=comments")));
        foreach (var k in IrKeys.Split(','))
        {
            o[k] = S(u, k) != "" ? S(u, k) : S(info, k);
            o[k + "_name"] = CodeDesc(k.ToUpperInvariant(), S(o, k));
        }
        return o;
    }

    JObject View485(JObject u)
    {
        var g = Gw(S(u, "mac_address")) ?? new JObject();
        var o = Pick(u, "create_time,addr=device_id,mac=mac_address,unit_name=device_name,unit_type_key=unit_type,unit_address=device_id,unit_function=func,unit_start_address=reg_addr,reg_addr,"
            + "unit_start_address_length=reg_len,unit_value=reg_val,wait_time=unit485_wait_time,next_command=unit485_next_reg_val,cmd_num,cmd_value,send_time=unit485_send_time,"
            + "update_time=unit485_update_time,unit_wait_time=io_toggle_time,unit_correction_value,unit_state_desc,purpose,use_confirm", Pick(g, "ctrl_name=controller_name,state"));
        o["unit_type_name"] = CodeDesc("UNIT_TYPE", S(u, "unit_type"));
        o["server_time"] = Now();
        o["is_timeout"] = S(g, "state") == "Y" ? "N" : "Y";
        return o;
    }

    /// <summary>EXT_DEVICE/ADD_QRCODE: registers the device the QR code names, and the group it goes in.</summary>
    JObject AddQr(Req q)
    {
        var qr = Find("qrcodes", "reg_serial", q["reg_serial"]);
        if (qr == null) return Ng("등록되지 않은 QR 코드입니다.");
        if (Gw(S(qr, "mac")) != null) return Ng("이미 등록된 기기입니다.");
        Insert("ext_devices", Pick(qr, "mac,controller_name=ctrl_name", Pick(q.P, "store_id,install_address")));
        string name = q["group_name"] != "" ? q["group_name"] : S(qr, "group_name");
        var grp = T("groups").FirstOrDefault(x => S(x, "user_id") == q["user_id"] && S(x, "group_name") == name) ?? Insert("groups", new JObject { ["user_id"] = q["user_id"], ["group_name"] = name });
        return Ok(new JArray(Pick(grp, "group_id,group_name", Pick(qr, "mac"))), "기기를 등록했습니다.");
    }
}
