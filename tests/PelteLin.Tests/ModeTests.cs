/*
 * Drives a separate phone process through the automatic-rule list and editor and the phone-alarm
 * screens, then checks both what the phone printed and what reached a backend started for that one
 * test. Each test builds its backend with Own, opens a main-menu entry through StartTests.Open,
 * sends typed commands, and reads the recorded requests with Calls. The tests read the backend's
 * Tables, Requests and Commands while holding its Gate lock. Each test stops its backend in a
 * finally block, so a failed assertion still shuts it down.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Automatic rules and phone alarms (AutoList, AlarmList, AutoAdd), each from the phone's start.</summary>
[Collection("phone")]
public class ModeTests
{
	/// <summary>
	/// The gateway address that the adding test expects in the backend's RECONNECT command once a
	/// rule has been saved.
	/// </summary>
	const string Mac = "00.1A.2B.3C.4D.01";

	/// <summary>A backend of its own (the jobs change its rules); edit shapes its state first.</summary>
	static Backend Own(Action<Backend> edit = null)
	{
		var b = Backend.Start();
		// The edit runs while Gate is held, and it runs before any phone is started, so the
		// phone's first request already sees the shaped tables.
		lock (b.Gate) edit?.Invoke(b);
		return b;
	}

	static JObject Rule(Backend b, string key, string name, Action<JObject> edit = null)
	{
		// Cloning the first events row gives the new rule every column the phone reads, so the
		// events table must hold at least one row. Rule takes no lock itself: callers run it
		// inside Own's edit, which holds Gate.
		var r = (JObject)b.Tables["events"][0].DeepClone();
		// pos and schedule_key both get the key. The edit runs after this line, so it can still
		// override them along with any other column.
		r["pos"] = key; r["schedule_key"] = key; r["action_name"] = name;
		edit?.Invoke(r);
		b.Tables["events"].Add(r);
		return r;
	}

	static List<JObject> Calls(Backend b, string path)
	{
		// The match is on the path's ending, so "EVENT/ADD/" does not match ".../EVENT/ADD_NEW/".
		// The new-firmware test relies on this to tell the two endpoints apart. The list is copied
		// under the lock, so later requests do not change it.
		lock (b.Gate) return b.Requests.Where(r => ((string)r["path"]).EndsWith(path)).ToList();
	}

	/// <summary>Logs in (on another phone number when given) and opens the main menu's entry.</summary>
	static Phone Open(Backend b, string entry, string number = null)
	{
		// A given number goes into the settings as PHONE_NUMBER, which the Phone constructor
		// copies into the phone process's environment.
		return StartTests.Open(b, entry, settings: number == null ? null : new() { ["PHONE_NUMBER"] = number });
	}

	[Fact]
	public void RuleListShowsCardsSearchesSwitchesAndSavesTheOrder()
	{
		// Together with the seeded rule (key 1), this gives the two cards the list must show.
		var b = Own(x => Rule(x, "2", "환풍기 끄기", r => { r["order_type"] = "3"; r["order_num"] = "6"; })); // a 485 unit the board no longer has
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			var list = phone.Send("screen");
			Assert.Contains("recyclerView RecyclerView: 2 items", list);
			Assert.Contains("txtCondition TextView: \"매일 00:00 ~ 23:59\"", list);
			Assert.Contains("txtConditionValue TextView: \"매장 조명이(가) 켜짐 상태이면\"", list);
			Assert.Contains("txtActionValue TextView: \"간판 켜짐\"", list);
			// The search text matches only the added rule's name. That card's action text comes
			// from the cloned row, which is why it still reads the seeded action.
			var found = phone.Send("type edt_search ㅎㅍ");
			Assert.Contains("1 items", found);
			Assert.Contains("환풍기 끄기", found);
			Assert.Contains("txtActionValue TextView: \"간판 켜짐\"", found);
			// Typing with no text clears the search, and both cards come back.
			Assert.Contains("2 items", phone.Send("type edt_search"));

			phone.Send("item recyclerView 0 switchUse");
			// The wait gives the switch's request time to reach the backend before Calls reads
			// Requests.
			phone.Send("wait 3000");
			var flag = Assert.Single(Calls(b, "EVENT/UPDATE_USE_FLAG/"));
			Assert.Equal("N", (string)flag["data"][0]["use_flag"]);
			// Row 0 is the seeded rule (key 1), so turning it off must change that row in the
			// backend as well as send use_flag N.
			lock (b.Gate) Assert.Equal("N", (string)b.Tables["events"].First(r => (string)r["schedule_key"] == "1")["use_flag"]);

			phone.Send("drag recyclerView 0 1");
			phone.Send("tap btn_menu_left");
			// The switch above already sent one UPDATE_USE_FLAG call, so the order sent by
			// btn_menu_left is the last one. After the drag, key 2 comes before key 1.
			var order = Calls(b, "EVENT/UPDATE_USE_FLAG/").Last();
			Assert.Equal(["2", "1"], order["data"].Select(r => (string)r["schedule_key"]));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ARuleOnTheThirdSensorShowsThatSensor()
	{
		var b = Own(x =>
		{
			var sensor = (JObject)x.Find("units", "device_name", "출입문").DeepClone();
			// The copy gets a new id, name and creation time. The rule below, with order_num 3, is
			// expected to name this sensor.
			sensor["device_id"] = "84"; sensor["device_name"] = "창고문"; sensor["create_time"] = "2024-03-01 10:00:30";
			x.Tables["units"].Add(sensor);
			Rule(x, "2", "창고문 알림", r => { r["order_type"] = "1"; r["order_num"] = "3"; });
		});
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			Assert.Contains("txtConditionValue TextView: \"창고문(센서)가", phone.Send("screen"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void RuleListWithoutAFittingBoardSaysSoAndCloses()
	{
		// With every gateway on firmware "2.41", the list is expected to report that no board
		// fits. Confirming the message goes back to MainActivity.
		var b = Own(x => { foreach (var g in x.Tables["gateways"]) g["firm_ver"] = "2.41"; });
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			Assert.Contains("등록 할 수 있는 보드가 존재하지 않습니다.", phone.Send("screen"));
			Assert.Contains("[PelteLin.MainActivity]", phone.Send("dialog ok"));
		}
		finally { b.Stop(); }
	}

	/// <summary>Fills a new rule: door sensor opens for 5 s, then the sign goes on; name from the label.</summary>
	static void FillDoorRule(Phone phone)
	{
		// The indexes are positions in the phone's spinners. The adding test shows what they turn
		// into: condition-how 1 reads as the open state, action 2 becomes action_num "2", and
		// action-how 1 becomes action_value "1".
		phone.Send("select cbo_unit_condition_how 1");
		phone.Send("type edt_keep_second 5");
		phone.Send("select cbo_unit_action 2");
		phone.Send("select cbo_action_how 1");
		// Tapping the label fills the rule name, which is sent as action_name.
		phone.Send("tap txt_action_name");
	}

	[Fact]
	public void AddingARuleSavesWhatWasEnteredAndListsIt()
	{
		var b = Own();
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			phone.Send("tap btn_menu_right");
			FillDoorRule(phone);
			phone.Send("check toggle_day_of_week_all");
			phone.Send("check rad_service_time");
			phone.Send("type timepicker_start_time 07:05");
			phone.Send("type timepicker_end_time 20:15");
			// menu_right only shows a confirmation holding the cycle and the condition sentence.
			// Nothing is sent until the dialog's ok.
			var confirm = phone.Send("tap menu_right");
			Assert.Contains("매일 07:05 ~ 20:15", confirm);
			Assert.Contains("출입문(센서)가 열림 상태로 5초간 유지되면 간판 켜짐", confirm);
			phone.Send("dialog ok");
			// The wait covers the save and the list's reload, so its output holds both the toast
			// and the new card.
			var list = phone.Send("wait 4500");
			Assert.Contains("자동 동작 설정이 정상적으로 전달 되었습니다.", list);
			Assert.Contains("txtConditionValue TextView: \"출입문(센서)가 열림 상태로 5초간 유지되면\"", list);

			var add = (JObject)Assert.Single(Calls(b, "EVENT/ADD/"))["params"];
			// The values trace back to FillDoorRule: keep 5 becomes order_keep_sec "5", action 2
			// becomes action_num "2", and action-how 1 becomes action_value "1".
			Assert.Equal(("간판 켜짐", "1", "1", "5", "2", "1", "N"), ((string)add["action_name"], (string)add["order_num"], (string)add["order_value"],
				(string)add["order_keep_sec"], (string)add["action_num"], (string)add["action_value"], (string)add["alarm_only"]));
			Assert.StartsWith("매일 07:05 ~ 20:15", (string)add["comment"]);
			// A saved rule must also leave a RECONNECT command for the gateway.
			lock (b.Gate) Assert.Contains(b.Commands, c => (string)c["command"] == "RECONNECT" && (string)c["mac_address"] == Mac);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ATypedStartTimeIsInTheCycleComment()
	{
		var b = Own();
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			phone.Send("tap btn_menu_right");
			phone.Send("check rad_service_time");
			phone.Send("check toggle_day_of_week_all");
			phone.Send("select cbo_cycle_minute 1");
			// The asserted text shows that cycle index 1 stands for 30 minutes and that typing the
			// start time refreshes the comment at once.
			Assert.Contains("txt_cycle_comment TextView: \"09:05 부터 30분 마다 비교합니다.\"", phone.Send("type timepicker_start_time 09:05"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void NewFirmwareSavesThroughTheNewEndpoint()
	{
		var b = Own();
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			phone.Send("select spn_gateway 2"); // 신형 제어기, firmware 10.1
			phone.Send("tap btn_menu_right");
			FillDoorRule(phone);
			phone.Send("tap menu_right");
			phone.Send("dialog ok");
			phone.Send("wait 4500");
			// On this gateway the rule goes to ADD_NEW and never to ADD. The suffix match in Calls
			// keeps the two endpoints apart.
			Assert.Equal("5", (string)Assert.Single(Calls(b, "EVENT/ADD_NEW/"))["params"]["order_keep_sec"]);
			Assert.Empty(Calls(b, "EVENT/ADD/"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ACo2ThresholdIsSavedAsTyped()
	{
		var b = Own();
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			phone.Send("select spn_gateway 2");
			var add = phone.Send("tap btn_menu_right");
			// The CO2 entry's index is read from the printed spinner listing ("( ) N: label")
			// rather than fixed, so the test follows the list's order.
			var index = System.Text.RegularExpressions.Regex.Match(add, @"\( \) (\d+): 이산화탄소\(CO2\)").Groups[1].Value;
			Assert.Contains("ppm", phone.Send("select cbo_unit_condition " + index));
			phone.Send("type edt_unit_condition_how 1200");
			FillDoorRule(phone);
			phone.Send("tap menu_right");
			phone.Send("dialog ok");
			phone.Send("wait 4500");
			// The typed threshold arrives unchanged as order_reg_val.
			Assert.Equal("1200", (string)Assert.Single(Calls(b, "EVENT/ADD_NEW/"))["params"]["order_reg_val"]);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ASensorThresholdOnOldFirmwareShowsItsConditionAndReopensWithIt()
	{
		var b = Own();
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			var add = phone.Send("tap btn_menu_right");
			phone.Send("select cbo_unit_condition " + System.Text.RegularExpressions.Regex.Match(add, @"\( \) (\d+): 매장 온도\(온도\)").Groups[1].Value);
			// Index 2 is expected to show as the "이상" sign when the rule is reopened.
			phone.Send("select cbo_inequality_sign 2");
			phone.Send("type edt_unit_condition_how 28");
			phone.Send("type edt_keep_second 30");
			phone.Send("select cbo_unit_action 2");
			phone.Send("select cbo_action_how 1");
			phone.Send("tap txt_action_name");
			phone.Send("tap menu_right");
			phone.Send("dialog ok");
			const string Condition = "매장 온도(온도)가 28도 이상 상태로 30초간 유지되면";
			// WidgetTests.Row finds the card by its condition text in the reloaded list, so the
			// test does not depend on the card's position.
			phone.Send("item recyclerView " + WidgetTests.Row(phone.Send("wait 4500"), Condition) + " imgActionMenu");
			var edit = phone.Send("dialog 수정");
			Assert.Contains("edt_unit_condition_how EditText: \"28\"", edit);
			Assert.Contains("cbo_inequality_sign Spinner: \"이상\"", edit);
			Assert.Contains("edt_keep_second EditText: \"30\"", edit);
			// With the default gateway this save is expected to use the old ADD endpoint.
			Assert.NotEmpty(Calls(b, "EVENT/ADD/"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void EditingLoadsAMorningRuleAndDeleteAsksThePhoneDigits()
	{
		// AutoAdd saves times unpadded ("905"); the rule model pads them, so such a rule loads and saves back unchanged.
		var b = Own(x => { var r = x.Tables["events"][0]; r["start_time"] = "905"; r["end_time"] = "1800"; });
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			phone.Send("item recyclerView 0 imgActionMenu");
			// Opening the editor must load the padded times: the service-time radio is checked and
			// always is unchecked.
			var edit = phone.Send("dialog 수정");
			Assert.Contains("자동 동작 설정 - 변경", edit);
			Assert.Contains("rad_service_time RadioButton: [x]", edit);
			Assert.Contains("rad_always RadioButton: [ ]", edit);
			Assert.Contains("edt_action_name EditText: \"조명 켜지면 간판 켜기\"", edit);
			phone.Send("tap menu_right");
			phone.Send("dialog ok");
			phone.Send("wait 4500");
			var update = (JObject)Assert.Single(Calls(b, "EVENT/UPDATE/"))["params"];
			// Saving without changes sends the stored "905", "1800" and key 1 back unchanged.
			Assert.Equal(("905", "1800", "1"), ((string)update["start_time"], (string)update["end_time"], (string)update["schedule_key"]));

			phone.Send("item recyclerView 0 imgActionMenu");
			phone.Send("dialog 삭제");
			phone.Send("type EditText 0000");
			// Wrong digits are refused with a message, and no DELETE is sent. The second ok
			// dismisses the message.
			Assert.Contains("전화번호가 틀립니다.", phone.Send("dialog ok"));
			phone.Send("dialog ok");
			Assert.Empty(Calls(b, "EVENT/DELETE/"));
			phone.Send("item recyclerView 0 imgActionMenu");
			phone.Send("dialog 삭제");
			// 5678 is the accepted input. The list and the backend table both end up empty, since
			// the seeded rule was the only row.
			phone.Send("type EditText 5678");
			Assert.Contains("이벤트가 정상적으로 삭제 되었습니다.", phone.Send("dialog ok"));
			Assert.Contains("0 items", phone.Send("screen"));
			Assert.Single(Calls(b, "EVENT/DELETE/"));
			lock (b.Gate) Assert.Empty(b.Tables["events"]);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void AManagersAlarmOpensReadOnlyForOthers()
	{
		// The only rule is turned into a manager's alarm-only row, and the phone is opened under a
		// different number.
		var b = Own(x => { var r = x.Tables["events"][0]; r["manager"] = "Y"; r["alarm_only"] = "Y"; });
		try
		{
			using var phone = Open(b, "스마트폰 알림 설정", "01055556666");
			// The alarm list shows nothing until swManager is checked.
			Assert.Contains("0 items", phone.Send("screen"));
			phone.Send("check swManager");
			var info = phone.Send("item recyclerView 0 imgActionMenu");
			Assert.True(info.Contains("menu_title TextView: \"스마트폰 알림 정보\""), info);
			// The information view goes back to AlarmList without sending an update.
			Assert.Contains("[PelteLin.SubActivity.Mode.AlarmList]", phone.Send("tap menu_right"));
			Assert.Empty(Calls(b, "EVENT/UPDATE/"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void AlarmRuleSavesItsGroupAndCameraAndAlarmListShowsIt()
	{
		var b = Own();
		try
		{
			using var phone = Open(b, "스마트폰 알림 설정");
			phone.Send("tap topMenuRight");
			phone.Send("select cbo_unit_condition_how 1");
			// Choosing alarm group 1 loads that group's cameras into the camera spinner.
			var cameras = phone.Send("select cbo_alarm_group 1");
			Assert.Contains("cbo_alarm_group_cctv Spinner: \"창고 내부\"", cameras);
			phone.Send("tap txt_action_name");
			phone.Send("tap menu_right");
			phone.Send("dialog ok");
			var list = phone.Send("wait 4500");
			Assert.Contains("[PelteLin.SubActivity.Mode.AlarmList]", list);
			Assert.Contains("txtConditionValue TextView: \"출입문(센서)가 열림 상태이면\"", list);

			var add = (JObject)Assert.Single(Calls(b, "EVENT/ADD/"))["params"];
			Assert.Equal("Y", (string)add["alarm_only"]);
			Assert.NotEqual("", (string)add["group_id"]);
			Assert.NotEqual("", (string)add["cctv_id"]);
			// The saved group_id must be one the phone asked LIST_CCTV about.
			Assert.Contains(Calls(b, "GROUP/LIST_CCTV/"), r => (string)r["params"]["group_id"] == (string)add["group_id"]);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void OutOfRangeValuesAndAFullGatewayAreRefused()
	{
		// Keys 2 to 32 add 31 rules to the seeded one, so the gateway holds 32, the limit named in
		// the toast.
		var b = Own(x => { for (int i = 2; i <= 32; i++) Rule(x, i.ToString(), "규칙 " + i); });
		try
		{
			using var phone = Open(b, "자동 동작 설정");
			phone.Send("tap btn_menu_right");
			// 40000 is above 32400, so the toast appears.
			var range = phone.Send("type edt_keep_second 40000");
			Assert.Contains("toast: 0 - 32400 사이의 값만 입력 가능합니다.", range);
			phone.Send("select cbo_unit_action 5");
			phone.Send("select cbo_action_how 2");
			// 0 is below the lower bound of 1.
			Assert.Contains("toast: 1 - 250 사이의 값만 입력 가능합니다.", phone.Send("type edt_action_how_keep 0"));
			phone.Send("select cbo_cycle_minute 1");
			phone.Send("type edt_cycle_minute 10");
			// Clearing the cycle minutes must not leave the cycle comment with a blank number.
			Assert.DoesNotContain("부터 분 마다", phone.Send("type edt_cycle_minute"));
			FillDoorRule(phone);
			var full = phone.Send("tap menu_right");
			// The full gateway refuses the save before any ADD is sent.
			Assert.True(full.Contains("toast: 자동 동작 등록은 Gateway당 최대 32개까지만 가능합니다."), full);
			Assert.Empty(Calls(b, "EVENT/ADD/"));
		}
		finally { b.Stop(); }
	}
}
