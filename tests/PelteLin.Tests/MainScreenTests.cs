using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The main screen's unit cards and their controls, each from the phone's start (log in as test01, group 매장).</summary>
[Collection("phone")]
public class MainScreenTests
{
	const string Gw1 = "00.1A.2B.3C.4D.01", Gw2 = "00.1A.2B.3C.4D.02", List = "home_recyclerview_group_list";

	/// <summary>A backend whose group 매장 also holds a timed relay, IR units, a motor, a PC, sensors and schedule cards.</summary>
	static Backend Start(Action<Backend> change = null)
	{
		var b = Backend.Start();
		lock (b.Gate)
		{
			void Add(string table, string fields)
			{
				var r = new JObject();
				foreach (var kv in fields.Split('|')) r[kv.Split('=')[0]] = kv.Split('=', 2)[1];
				b.T(table).Add(b.Complete(table, r));
			}
			void Card(string ct, string id, string type, string name, string more = "", bool unit = true)
			{
				if (unit) Add("units", $"create_time={ct}|mac_address={Gw1}|device_id={id}|unit_type={type}|device_name={name}" + more);
				Add("group_units", $"group_id=1|create_time={ct}|position={b.T("group_units").Count}|mac_address={Gw1}|device_id={id}|unit_type={type}|device_name={name}");
			}
			Card("2024-03-02 10:00:01", "4", "RELAY", "자동문", "|io_toggle_time=5|relay_state_desc=020|use_confirm=Y");
			Card("2024-03-02 10:00:02", "2", "IR", "TV 전원", "|ir_code=1001|ir_num=1|use_confirm=Y");
			Card("2024-03-02 10:00:03", "5", "IR_1CH", "IR 수신기", "|ir_code=1002|func=3|reg_addr=1");
			Card("2024-03-02 10:00:04", "3", "MOTOR_CONTROL", "차양막", "|relay_state_desc=030|purpose=030|io_toggle_time=30|func=3|reg_addr=1|use_confirm=Y");
			Card("2024-03-02 10:00:05", "4", "PC_CONTROL", "카운터 PC", "|purpose=020|io_toggle_time=5|unit_correction_value=3|func=3|reg_addr=1");
			Card("2024-03-02 10:00:06", "6", "RS_CO2_N01_2", "CO2", "|func=3|reg_addr=2|reg_val=850");
			Card("2024-03-02 10:00:07", "7", "WIND_DIRECTION", "풍향", "|func=3|reg_val=900");
			Card("2024-03-02 10:00:08", "8", "WIND_SPEED", "풍속", "|func=3|reg_val=350");
			Card("2024-03-01 12:10:01", "2024-03-01 12:10:01", "SCHEDULE_RELAY", "간판 켜기", unit: false);
			Card("2024-03-02 12:30:01", "2024-03-02 12:30:01", "SCHEDULE_IR", "TV 켜기", unit: false);
			Card("2024-03-01 12:20:01", "5001", "SCHEDULE_UNIT485", "냉난방기 아침 가동", unit: false);
			Add("sched_ir", $"create_time=2024-03-02 12:30:01|mac={Gw1}|ir_code=1001|ir_num=1");
			const string G = "code_type=CTRL_485_TYPE|sub_group=";
			Add("code_groups", G + "COMMAND|code_key=MOTOR_CONTROL|sub_key=UP_STOP_S|value1={0},16,1|value2=1,{0}");
			Add("code_groups", G + "COMMAND|code_key=MOTOR_CONTROL|sub_key=DOWN_STOP_S|value1={0},16,1|value2=2,{0}");
			Add("code_groups", G + "COMMAND|code_key=PC_CONTROL|sub_key=ACTION_STOP_100MS|value1={0},6,2|value2={0}");
			foreach (var (key, name) in new[] { ("0", "북"), ("4", "동"), ("8", "남"), ("12", "서") })
				Add("code_groups", G + $"DIRECTION|code_key=WIND_DIRECTION|sub_key={key}|description={name}");
			b.Find("units", "device_name", "매장 조명")["use_confirm"] = "Y";
			change?.Invoke(b);
		}
		return b;
	}

	static void Set(Backend b, string table, string key, string value, string field, string to) { lock (b.Gate) b.Find(table, key, value)[field] = to; }

	static List<JObject> Commands(Backend b) { lock (b.Gate) return b.Commands.ToList(); }

	static int Count(Backend b, string path) { lock (b.Gate) return b.Requests.Count(r => (string)r["path"] == path); }

	/// <summary>The card with this title on the phone's latest screen: its row and its text.</summary>
	static (int row, string text) Card(Phone phone, string title)
	{
		var screen = phone.Send("screen");
		var card = Regex.Matches(screen, @"#(\d+)\r?\n((?:(?!\s*#\d).*\r?\n)*)").Last(m => m.Groups[2].Value.Contains($"TextView: \"{title}\""));
		return (int.Parse(card.Groups[1].Value), card.Groups[2].Value);
	}

	static string Tap(Phone phone, string title, string button = "") => phone.Send($"item {List} {Card(phone, title).row} {button}".TrimEnd());

	static void Run(Backend backend, Action<Phone> job)
	{
		try { using var phone = StartTests.LogIn(backend); job(phone); }
		finally { backend.Stop(); }
	}

	[Fact]
	public void LongPressOpensTheEditorOfTheUnitOrTheSchedule()
	{
		Run(Start(), phone =>
		{
			phone.Send($"long {List} {Card(phone, "매장 조명").row}");
			var unit = phone.Send("menu action_unit_edit");
			Assert.Contains("[PelteLin.SubActivity.Unit.Add]", unit);
			Assert.Contains("\"제어장치 수정\"", unit);
			phone.Send("back");
			phone.Send($"long {List} {Card(phone, "냉난방기 아침 가동").row}");
			Assert.Contains("[PelteLin.SubActivity.Unit485.ScheduleData2]", phone.Send("menu action_unit_edit"));
		});
	}

	[Fact]
	public void RelayCardConfirmsSendsItsCommandAndShowsTheNewState()
	{
		var b = Start();
		Run(b, phone =>
		{
			var confirm = Tap(phone, "매장 조명");
			Assert.Contains("title: 권한 확인", confirm);
			Assert.Contains("message: 매장 조명의 꺼짐 하시겠습니까?", confirm);
			Assert.Contains("message: 처리 중입니다.", phone.Send("dialog ok"));
			Assert.Contains("TextView: \"꺼짐\"", Card(phone, "매장 조명").text);
			Tap(phone, "자동문");
			phone.Send("dialog ok");
			Tap(phone, "간판");
			Assert.Contains("TextView: \"켜짐\"", Card(phone, "간판").text);
			var sent = Commands(b).Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]} {c["result"]}");
			Assert.Equal(["SET_IO 1 0 ok", "IO_TOGGLE_TO_TOGGLE 4 5 ok", "SET_IO 2 1 ok"], sent);

			Set(b, "gateways", "mac", Gw1, "state", "N");
			Assert.Contains("toast: 차단기 제어 실패", Tap(phone, "간판"));
		});
	}

	[Fact]
	public void IrCardsSendTheirSignalAndAFailureShowsItsToast()
	{
		var b = Start();
		Run(b, phone =>
		{
			Assert.Contains("message: TV 전원의 실행 하시겠습니까?", Tap(phone, "TV 전원"));
			phone.Send("dialog ok");
			Tap(phone, "IR 수신기");
			Assert.Equal(["SEND_IR 1001 1", "SEND_485_IR 1002 5"], Commands(b).Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}"));

			phone.Send("wait 1500");
			Set(b, "gateways", "mac", Gw1, "state", "N");
			Assert.Contains("toast: IR 송신 실패", Tap(phone, "IR 수신기"));
			Assert.DoesNotContain("progressBar", phone.Send("screen"));
		});
	}

	[Fact]
	public void Rs485RelayCardWritesItsRegisterAndShowsTheNewState()
	{
		var b = Start();
		Run(b, phone =>
		{
			Assert.Contains("TextView: \"정지\"", Card(phone, "냉난방기").text);
			Tap(phone, "냉난방기");
			Assert.Contains("TextView: \"가동\"", Card(phone, "냉난방기").text);
			phone.Send("pull home_swipe_group");
			Assert.Contains("TextView: \"가동\"", Card(phone, "냉난방기").text);
			var c = Assert.Single(Commands(b));
			Assert.Equal("CTRL_485 2,6,1 1", $"{c["command"]} {c["command_num"]} {c["command_value"]}");
		});
	}

	[Fact]
	public void MotorCardCountsDownAndStopsForGoodAfterAReload()
	{
		var b = Start();
		Run(b, phone =>
		{
			Assert.Contains("message: 차양막에 \"상승\"를 전달 하시겠습니까?", Tap(phone, "차양막", "buttonUp_grouplist"));
			phone.Send("dialog ok");
			Assert.Matches(@"buttonStop_grouplist Button: ""(2\d|30)초후 정지""", Card(phone, "차양막").text);
			Assert.Equal(["GATEWAY/COMMAND/ 3,16,1 1,30", "GATEWAY/COMMAND_485_SEND_TIME/ 3"], Commands(b).Select(c => $"{c["path"]} {c["command_num"]}{c["unit_id"]} {c["command_value"]}".Trim()));
			phone.Send("pull home_swipe_group");
			Tap(phone, "차양막", "buttonStop_grouplist");
			phone.Send("wait 500");
			Assert.Contains("buttonStop_grouplist Button: \"정지\"", Card(phone, "차양막").text);
			Assert.Equal("3,6,1 0", $"{Commands(b)[2]["command_num"]} {Commands(b)[2]["command_value"]}");
		});
	}

	[Fact]
	public void PcCardSendsTimedTogglesAndResetSendsTwo()
	{
		var b = Start();
		Run(b, phone =>
		{
			Tap(phone, "카운터 PC", "buttonON_grouplist");
			Tap(phone, "카운터 PC", "buttonOFF_grouplist");
			Assert.Contains("message: 처리 중입니다.", Tap(phone, "카운터 PC", "buttonReset_grouplist"));
			phone.Send("wait 4500");
			Assert.Equal(["4,6,2 5", "4,6,2 3", "4,6,2 3", "4,6,2 5"], Commands(b).Select(c => $"{c["command_num"]} {c["command_value"]}"));
		});
	}

	[Fact]
	public void ScheduleCardsRunTheirScheduleNow()
	{
		var b = Start();
		Run(b, phone =>
		{
			Tap(phone, "간판 켜기");
			Tap(phone, "TV 켜기");
			Tap(phone, "냉난방기 아침 가동");
			phone.Send("wait 2500");
			Assert.Equal(["SCHEDULE/RELAY_IMMEDIATELY/ ok", "SCHEDULE/IR_IMMEDIATELY/ ok", "SCHEDULE/UNIT485_IMMEDIATELY/ ok"], Commands(b).Select(c => $"{c["path"]} {c["result"]}"));
			Assert.Contains("TextView: \"켜짐\"", Card(phone, "간판").text);
			Assert.Contains("TextView: \"가동\"", Card(phone, "냉난방기").text);
		});
	}

	[Fact]
	public void SensorCardsShowTheirReadings()
	{
		// A unit linked to another board makes the page fetch the current units too: the cards must still show.
		var b = Start(b => b.Find("units", "device_name", "냉난방기")["ref_mac"] = Gw2);
		Run(b, phone =>
		{
			foreach (var (title, text) in new[] { ("매장 온도", "23.5℃"), ("매장 습도", "55％"), ("CO2", "850ppm"), ("풍향", "동"), ("풍속", "3.5 m/s"), ("출입문", "닫힘") })
				Assert.Contains($"TextView: \"{text}\"", Card(phone, title).text);
		});
	}

	[Fact]
	public void CardsOfADisconnectedBoardATimedOutUnitOrAnExpiredGatewaySendNothing()
	{
		var b = Start(b =>
		{
			b.Find("gateways", "mac", Gw2)["state"] = "N";
			b.Find("gateways", "mac", Gw1)["date_expiration"] = "2020-01-01 00:00:00";
			b.Find("units", "device_name", "냉난방기")["is_timeout"] = "Y";
		});
		Run(b, phone =>
		{
			Assert.Contains("message: 사용 기한이 종료 되었습니다.", Tap(phone, "매장 조명"));
			phone.Send("dialog ok");
			Assert.Contains("message: 접속되지 않은 기기는 제어 할 수 없습니다.", Tap(phone, "냉난방기"));
			phone.Send("dialog ok");
			phone.Send("select cboGroup 1");
			Assert.Contains("message: 접속되지 않은 보드는 제어 할 수 없습니다.", Tap(phone, "창고 조명"));
			Assert.Empty(Commands(b));
		});
	}

	[Fact]
	public void DeleteModeRemovesAUnitAfterThePhoneDigitsAndEditModeSendsNothing()
	{
		var b = Start();
		Run(b, phone =>
		{
			phone.Send("tap menu_left");
			phone.Send("menu menu_main_edit");
			Assert.Contains("\"빈 공간\"", phone.Send("screen"));
			Tap(phone, "간판");
			phone.Send("tap menu_left");
			phone.Send("menu menu_main_delete");
			Assert.Contains("imgActionDelete", Card(phone, "간판").text);
			Assert.Contains("message: 등록된 UNIT 정보를 제거 하시겠습니까?", Tap(phone, "간판", "imgActionDelete"));
			phone.Send("type EditText 1111");
			Assert.Contains("message: 전화번호가 틀립니다.", phone.Send("dialog ok"));
			phone.Send("dialog ok");
			Tap(phone, "간판", "imgActionDelete");
			phone.Send("type EditText 5678");
			Assert.Contains("toast: 성공", phone.Send("dialog ok"));
			Assert.DoesNotContain("\"간판\"", phone.Send("screen"));
			phone.Send("tap menu_left");
			phone.Send("menu menu_main_action");
			Assert.DoesNotContain("imgActionDelete", Card(phone, "매장 조명").text);
			Assert.Empty(Commands(b));
			Assert.Equal(1, Count(b, "GROUP/DELETE_DEVICE/"));
			lock (b.Gate) Assert.DoesNotContain(b.T("group_units"), m => (string)m["group_id"] == "1" && (string)m["device_name"] == "간판");
		});
	}

	[Fact]
	public void AutoRefreshReloadsTheCardsEveryFiveSecondsOnce()
	{
		var b = Start();
		Run(b, phone =>
		{
			phone.Send("tap menu_left");
			phone.Send("menu menu_main_auto_refresh");
			phone.Send("pull home_swipe_group");
			phone.Send("pull home_swipe_group");
			Set(b, "units", "device_name", "CO2", "reg_val", "900");
			int before = Count(b, "GROUP/VIEW_LIST_UNIT_CURRENT/");
			phone.Send("wait 10500");
			Assert.InRange(Count(b, "GROUP/VIEW_LIST_UNIT_CURRENT/") - before, 2, 3);
			Assert.Contains("TextView: \"900ppm\"", Card(phone, "CO2").text);
			Assert.Contains("자동 새로고침 끄기", phone.Send("tap menu_left"));
		});
	}

}

/// <summary>The rules the cards rest on: the relay bit mask and the state texts.</summary>
[Collection("rules")]
public class MainScreenRulesTests
{
	[Fact]
	public void RelayMaskHasOneBitPerRelayAndNoneOutsideTwelve()
	{
		Assert.Equal([1, 4, 2048, 0, 0], new[] { 1, 3, 12, 0, 13 }.Select(n => FuncBinary.IntFromBinSeq(n, 12)));
	}

	[Fact]
	public void StateTextsScaleTheRegisters()
	{
		BeanFactory.Info.listCodeGroup = [new NodeCode(0, "CTRL_485_TYPE", "WIND_DIRECTION", "14", "", "DIRECTION", "14", "", "", "", "북서", 0, "", true, false)];
		Assert.Equal("북서", FuncStateString.UnitWindDirection(new NodeUnit { unit_type = "WIND_DIRECTION", reg_val = 225, unit_correction_value = 3 }));
		Assert.Equal(-2.5, FuncStateString.UnitConotecTemp(new NodeUnit { reg_val_signed = -25 }));
	}
}
