/*
 * Drives the unit list (List2) and its add, change, copy and delete form through a Phone. It
 * checks the list text, the units the backend stores, its recorded requests and the gateway
 * commands. Each test runs in On on a Backend of its own, because saves, deletes and relay
 * switching change its tables. OpenList logs in and must land on List2. Row finds a card's row
 * number from the screen text so that taps follow a name. Unit, Sent, Cmds and P read backend
 * state, Unit and the lists under its Gate lock. After act_apply the tests wait 4.5 s so the save
 * and the list reload finish first.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The units: the list (List2) and its add/change/copy/delete form (Unit.Add), each from the phone's start on a backend of its own.</summary>
[Collection("phone")]
public class UnitsTests
{
	/// <summary>Logs in and opens the unit list from the main menu.</summary>
	static Phone OpenList(Backend backend, string user = "test01", string dataDir = null)
	{
		// A dataDir from an earlier phone reuses its preferences, which is how the remembered
		// gateway is checked.
		var phone = StartTests.LogIn(backend, dataDir: dataDir, user: user);
		phone.Send("tap menu_left");
		Assert.Contains("[PelteLin.SubActivity.Unit.List2]", phone.Send("dialog 제어 장치 관리"));
		return phone;
	}

	/// <summary>Runs a job on a backend of its own (the jobs change its state).</summary>
	static void On(Action<Backend> job)
	{
		var b = Backend.Start();
		try { job(b); } finally { b.Stop(); }
	}

	static List<JObject> Sent(Backend b, string path) { lock (b.Gate) return b.Requests.Where(r => ((string)r["path"]) == path).ToList(); }
	static List<string> Cmds(Backend b) { lock (b.Gate) return b.Commands.Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}").ToList(); }
	/// <summary>
	/// Tests use a null result to show that a unit has been removed.
	/// </summary>
	static JObject Unit(Backend b, string name) { lock (b.Gate) return b.Find("units", "device_name", name); }
	static string P(JObject request, string key) => (string)request["params"][key];

	[Fact]
	public void ListShowsVersionsSortsSavesTheDraggedOrderAndRemembersTheGateway()
	{
		On(b =>
		{
			string data;
			using (var phone = OpenList(b, "setup01"))
			{
				data = phone.DataDir;
				// The motor reports no version yet: it is asked (CTRL_485, its VERSION command) and shows it after a refresh.
				Assert.Contains("CTRL_485 3,3,100 1", Cmds(b));
				// The pulled list must show the version v1.02 after the motor's MAC text.
				Assert.Matches("\"창문 모터\"\\s+txt_mac_address TextView: \"2B.3C.4D.01 v1.02 \"", phone.Send("pull list2_swipe"));

				phone.Send("tap layout_sort");
				// Sorting by name descending relabels the sort button and puts 환풍기 above 간판.
				var sorted = phone.Send("dialog 이름 ↓");
				Assert.Contains("backup_btnBackup TextView: \"장치명 ↓\"", sorted);
				Assert.True(sorted.IndexOf("\"환풍기\"") < sorted.IndexOf("\"간판\""));

				// Row 0 is dragged to position 2. Leaving with back then sends the group-unit
				// list, whose first three create_time values must follow the new order.
				var dragged = phone.Send("drag list2_recyclerView1 0 2");
				Assert.True(dragged.IndexOf("\"풍향계\"") < dragged.IndexOf("\"환풍기\""));
				Assert.Contains("[PelteLin.MainActivity]", phone.Send("back"));
				var order = Sent(b, "GROUP/SET_GROUP_UNIT_LIST/").Last()["data"].Select(r => (string)r["create_time"]).ToList();
				Assert.Equal(["2024-03-03 10:00:08", "2024-03-01 10:00:15", "2024-03-01 10:00:03"], order.Take(3));

				phone.Send("tap menu_left");
				phone.Send("dialog 제어 장치 관리");
				// Gateway 1 lists its own units. Reopening with the same data directory must show
				// that gateway again, so the choice is kept in the phone's data.
				var other = phone.Send("select groupunit_spinnerGateway 1");
				Assert.Contains("\"보일러\"", other);
				Assert.DoesNotContain("\"간판\"", other);
			}
			using var again = OpenList(b, "setup01", data);
			Assert.Contains("groupunit_spinnerGateway Spinner: \"창고 제어기\"", again.Send("screen"));
		});
	}

	[Fact]
	public void AddRelayAndClimateSensor()
	{
		On(b =>
		{
			lock (b.Gate)
			{
				// A clone of 매장 습도 with type CWT_SAQ at register 2 gives the relay a reference
				// device to follow. It is added under Gate before the phone starts, so the form
				// lists it.
				var alarm = (JObject)Unit(b, "매장 습도").DeepClone();
				alarm["device_id"] = "5"; alarm["unit_type"] = "CWT_SAQ"; alarm["device_name"] = "공기질 경보"; alarm["reg_addr"] = "2"; alarm["create_time"] = "2024-03-01 10:00:30";
				b.Tables["units"].Add(alarm);
			}
			using var phone = OpenList(b);
			phone.Send("tap actionbar_menuRight");
			phone.Send("select cboUnitLocation 0");
			// The reference spinner index is taken from the form text by the device's label, not
			// from a fixed position.
			var form = phone.Send("select cboRelayAction 1");
			// A CO2 alarm state is read as a tenth of its register, so the typed reference value is stored ten times over.
			phone.Send("select cboRelayRefMac " + System.Text.RegularExpressions.Regex.Match(form, @"\( \) (\d+): 매장 제어기/공기질 경보").Groups[1].Value);
			phone.Send("type edtRefValue 2");
			// Tapping the name field fills in a name made from the relay number.
			Assert.Contains("edtUnitName EditText: \"릴레이 4 릴레이\"", phone.Send("tap txtUnitName"));
			phone.Send("tap act_apply");
			Assert.Contains("\"릴레이 4 릴레이\"", phone.Send("wait 4500"));
			var u = Unit(b, "릴레이 4 릴레이");
			Assert.Equal("20", (string)u["ref_value"]);
			Assert.Equal(("Y", "070", "NC", "500"), ((string)u["use_flag"], (string)u["purpose"], (string)u["io_type"], (string)u["io_toggle_time"]));
			// A button-on NC relay is switched on (relay 4 = bit 4 = 8), then the gateway reloads.
			Assert.Equal(["SET_IO 8 1", "RECONNECT 0 0"], Cmds(b));
			// Only the new relay turns on, and 환풍기 keeps state 0.
			Assert.Equal(("1", "0"), ((string)u["relay_state"], (string)Unit(b, "환풍기")["relay_state"]));

			// A climate sensor on slot 91 also writes its purpose into the gateway's first temp_humi_type place.
			phone.Send("tap actionbar_menuRight");
			phone.Send("select cboUnitLocation 0");
			phone.Send("select cboUnitType 3");
			phone.Send("select cboPurposeOfUse 1");
			phone.Send("type edtUnitName 매장 온습도");
			phone.Send("tap act_apply");
			Assert.Contains("\"매장 온습도\"", phone.Send("wait 4500"));
			// Assert.Single demands exactly one env-sensor update. The unit itself is stored at
			// device id 91 with purpose 020.
			Assert.Equal("1000", P(Assert.Single(Sent(b, "GATEWAY/UPDATE_ENV_SENSOR/")), "temp_humi_type"));
			Assert.Equal(("91", "020"), ((string)Unit(b, "매장 온습도")["device_id"], (string)Unit(b, "매장 온습도")["purpose"]));
		});
	}

	[Fact]
	public void AddIRFillsTheRemoteSpinnersTestsTheSignalAndAddsIt()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			phone.Send("tap actionbar_menuRight");
			phone.Send("select cboUnitLocation 0");
			var form = phone.Send("select cboUnitType 1");
			// The IR type fills both spinners with their first entries. The test button then sends
			// exactly one SEND_IR for signal 1001 before anything is saved.
			Assert.Contains("cboIRRemocon Spinner: \"기본 리모컨\"", form);
			Assert.Contains("cboIRSignal Spinner: \"에어컨 전원\"", form);
			Assert.Contains("toast: IR 전송 완료", phone.Send("tap btnIRTest"));
			Assert.Equal("SEND_IR 1001 1", Assert.Single(Cmds(b)));
			phone.Send("type edtUnitName 매장 에어컨");
			phone.Send("tap act_apply");
			Assert.Contains("\"매장 에어컨\"", phone.Send("wait 4500"));
			Assert.Equal(("IR", "1001"), ((string)Unit(b, "매장 에어컨")["unit_type"], (string)Unit(b, "매장 에어컨")["ir_code"]));
			// The new remote is added through IR/ADD_IR_FROM_INFO exactly once.
			Assert.Single(Sent(b, "IR/ADD_IR_FROM_INFO/"));
		});
	}

	[Fact]
	public void Add485UnitAndSetTheNorthOfAWindVane()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			phone.Send("tap actionbar_menuRight");
			phone.Send("select cboUnitType 2");
			// The default name joins address 4 with the measured quantity, so choosing the
			// humidity request changes it from 온도 to 습도.
			Assert.Contains("edtUnitName EditText: \"#4 온도\"", phone.Send("tap txtUnitName"));
			// A climate meter asking humidity is stored with that request's function and register, and listed as humidity.
			phone.Send("select cboUnitType 3");
			phone.Send("select cboRequestAction 1");
			Assert.Contains("edtUnitName EditText: \"#4 습도\"", phone.Send("tap txtUnitName"));
			phone.Send("tap act_apply");
			var list = phone.Send("wait 4500");
			Assert.Contains("text_view TextView: \"485 기기#4/온습도계/습도\"", list);
			var u = Unit(b, "#4 습도");
			Assert.Equal(("CONOTEC_TEMP_HUMI", "4", "3", "72", "1"), ((string)u["unit_type"], (string)u["device_id"], (string)u["func"], (string)u["reg_addr"], (string)u["reg_len"]));

			// The wind vane points east (900 / 225 = 4); "북향설정" reads it and makes that north.
			phone.Send("item list2_recyclerView1 " + Row(list, "풍향계") + " img_action_menu");
			Assert.Contains("btnSettingNorth Button: \"북향설정 - 동\"", phone.Send("dialog 설정"));
			Assert.Contains("btnSettingNorth Button: \"북향설정 - 북\"", phone.Send("tap btnSettingNorth"));
			phone.Send("tap act_apply");
			phone.Send("wait 4500");
			// After saving, the stored correction is the step count from the comment above.
			Assert.Equal("4", (string)Unit(b, "풍향계")["unit_correction_value"]);
		});
	}

	[Fact]
	public void AddA485IrSenderWithTheChosenSignal()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			phone.Send("select groupunit_spinnerGateway 2"); // 냉장 제어기 (LoRa) offers the 485 IR sender
			var form = phone.Send("tap actionbar_menuRight");
			// The sender's spinner index is read from the form by its label, as in
			// AddRelayAndClimateSensor.
			phone.Send("select cboUnitType " + System.Text.RegularExpressions.Regex.Match(form, @"\( \) (\d+): 485 IR 송신기").Groups[1].Value);
			phone.Send("select cboIRProduct 1");
			phone.Send("type edtUnitName 쇼케이스 TV");
			Assert.Contains("toast: 통신UNIT 등록 완료", phone.Send("tap act_apply"));
			var u = Unit(b, "쇼케이스 TV");
			// The unit is stored under that gateway's MAC, with IR code 1002 from product 1.
			Assert.Equal(("IR_1CH", "00.1A.2B.3C.4D.03", "1002"), ((string)u["unit_type"], (string)u["mac_address"], (string)u["ir_code"]));
		});
	}

	[Fact]
	public void Change485UnitCopyItAndDeleteTheCopy()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			// Row 6 is a 485 unit. The setting dialog opens the change form, and saving sends
			// exactly one UNIT485/UPDATE.
			phone.Send("item list2_recyclerView1 6 img_action_menu");
			Assert.Contains("Menu_title_text TextView: \"제어장치 수정\"", phone.Send("dialog 설정"));
			phone.Send("type edtUnitName 냉난방기 A");
			phone.Send("tap act_apply");
			Assert.Contains("\"냉난방기 A\"", phone.Send("wait 4500"));
			Assert.Single(Sent(b, "UNIT485/UPDATE/"));

			phone.Send("item list2_recyclerView1 6 img_action_menu");
			phone.Send("dialog 복사");
			// The copy keeps the type RELAY_CONTROL, and address index 3 gives it device_id 4.
			phone.Send("select cboAddress 3");
			phone.Send("type edtUnitName 냉난방기 B");
			phone.Send("tap act_apply");
			var list = phone.Send("wait 4500");
			Assert.Contains("\"냉난방기 B\"", list);
			Assert.Equal(("RELAY_CONTROL", "4"), ((string)Unit(b, "냉난방기 B")["unit_type"], (string)Unit(b, "냉난방기 B")["device_id"]));

			phone.Send("item list2_recyclerView1 " + Row(list, "냉난방기 B") + " img_action_menu");
			var delete = phone.Send("dialog 삭제");
			Assert.Contains("Menu_title_text TextView: \"제어장치 삭제\"", delete);
			// The delete form shows the name disabled. Applying it removes only the copy, so 냉난방기
			// A stays.
			Assert.Contains("edtUnitName EditText (disabled): \"냉난방기 B\"", delete);
			phone.Send("tap act_apply");
			Assert.DoesNotContain("\"냉난방기 B\"", phone.Send("wait 4500"));
			Assert.Null(Unit(b, "냉난방기 B"));
			Assert.NotNull(Unit(b, "냉난방기 A"));
		});
	}

	[Fact]
	public void ChangeAPcControllerAskedForItsVersion()
	{
		On(b =>
		{
			// Its form asks the controller's version (its VERSION command); saved, it keeps its register and version.
			using var phone = OpenList(b);
			phone.Send("item list2_recyclerView1 " + Row(phone.Send("screen"), "카운터 PC") + " img_action_menu");
			Assert.Contains("cboUnitType Spinner: \"PC 전원 제어기\"", phone.Send("dialog 설정"));
			// Opening the form sends exactly one command: the version read, function 3 at register
			// 100, to address 11.
			Assert.Equal("CTRL_485 11,3,100 1", Assert.Single(Cmds(b)));
			phone.Send("type edtUnitName 카운터 PC 2");
			phone.Send("tap act_apply");
			Assert.Contains("\"카운터 PC 2\"", phone.Send("wait 4500"));
			var u = Unit(b, "카운터 PC 2");
			// The save keeps device 11, register 1 and version 1.00.
			Assert.Equal(("PC_CONTROL", "11", "1", "1.00"), ((string)u["unit_type"], (string)u["device_id"], (string)u["reg_addr"], (string)u["unit_ver"]));
		});
	}

	[Fact]
	public void ChangeIRThenDeleteItAndARelay()
	{
		On(b =>
		{
			// The seeded IR remote opens as IR; saving changes it alone.
			using var phone = OpenList(b);
			phone.Send("item list2_recyclerView1 " + Row(phone.Send("screen"), "에어컨 전원") + " img_action_menu");
			var form = phone.Send("dialog 설정");
			Assert.Contains("cboUnitType Spinner: \"적외선 리모컨\"", form);
			Assert.Contains("cboIRSignal Spinner: \"에어컨 전원\"", form);
			phone.Send("type edtUnitName 에어컨 2");
			phone.Send("tap act_apply");
			var list = phone.Send("wait 4500");
			Assert.Contains("\"에어컨 2\"", list);
			// Saving the IR unit sends one IR/UPDATE and no RELAY/UPDATE, and the relay 매장 조명 is
			// untouched.
			Assert.Single(Sent(b, "IR/UPDATE/"));
			Assert.Empty(Sent(b, "RELAY/UPDATE/"));
			Assert.NotNull(Unit(b, "매장 조명"));

			phone.Send("item list2_recyclerView1 " + Row(list, "에어컨 2") + " img_action_menu");
			phone.Send("dialog 삭제");
			phone.Send("tap act_apply");
			Assert.DoesNotContain("\"에어컨 2\"", phone.Send("wait 4500"));
			Assert.Null(Unit(b, "에어컨 2"));

			// A relay is not removed: its slot is kept with use flag N and leaves the lists.
			phone.Send("item list2_recyclerView1 1 img_action_menu");
			phone.Send("dialog 삭제");
			phone.Send("tap act_apply");
			Assert.DoesNotContain("\"간판\"", phone.Send("wait 4500"));
			Assert.Equal("N", (string)Unit(b, "간판")["use_flag"]);
			// By the end of the test exactly three RECONNECT 0 0 commands must have been recorded.
			Assert.Equal(3, Cmds(b).Count(c => c == "RECONNECT 0 0"));
		});
	}

	[Fact]
	public void EditingOneOfTwoSensorsAtAnAddressChangesOnlyIt()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			phone.Send("item list2_recyclerView1 " + Row(phone.Send("screen"), "매장 습도") + " img_action_menu");
			Assert.Contains("cboRequestAction Spinner: \"습도\"", phone.Send("dialog 설정"));
			phone.Send("type edtUnitName 매장 습도 B");
			phone.Send("tap act_apply");
			phone.Send("wait 4500");
			// Only the edited humidity unit is renamed and keeps register 72. The temperature unit
			// at the same address keeps 84.
			Assert.Equal(("72", "84"), ((string)Unit(b, "매장 습도 B")["reg_addr"], (string)Unit(b, "매장 온도")["reg_addr"]));
		});
	}

	[Fact]
	public void AButtonRelaySavedAsFiveTenthsFlipsBackAfterHalfASecond()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			phone.Send("item list2_recyclerView1 " + Row(phone.Send("screen"), "환풍기") + " img_action_menu");
			phone.Send("dialog 설정");
			phone.Send("select cboRelayAction 1"); // 버튼 켜기, 5 x 0.1초
			phone.Send("tap act_apply");
			phone.Send("wait 4500");
			phone.Send("back");
			// WidgetTests.Row finds the card on the main screen. A tap switches the relay, and
			// within a second IO_TOGGLE_TO_TOGGLE 3 500 is sent (5 x 0.1 s = 500 ms) and the state
			// is back at 0.
			phone.Send("item home_recyclerview_group_list " + WidgetTests.Row(phone.Send("screen"), "환풍기"));
			phone.Send("wait 1000");
			Assert.Contains("IO_TOGGLE_TO_TOGGLE 3 500", Cmds(b));
			Assert.Equal("0", (string)Unit(b, "환풍기")["relay_state"]);
		});
	}

	[Fact]
	public void APcUnitMadeInTheFormKeepsItsOnIntervalOnItsCardAndInTheForm()
	{
		On(b =>
		{
			using var phone = OpenList(b);
			phone.Send("tap actionbar_menuRight");
			phone.Send("select cboUnitType 5"); // PC 전원 제어기: On 2, Off 70
			phone.Send("type edtUnitName 계산대 PC");
			phone.Send("tap act_apply");
			var list = phone.Send("wait 4500");
			// The card shows On 0.2 s and Off 7 s, which are the form's On 2 and Off 70 counted in
			// tenths of a second.
			Assert.Contains("PC 전원 제어기/초 단위 동작(On:0.2초 Off:7초)", list);
			// its edit form reopens on its On interval (a hidden field for a user who is no developer), and saves it again
			phone.Send("item list2_recyclerView1 " + Row(list, "계산대 PC") + " img_action_menu");
			phone.Send("dialog 설정");
			phone.Send("tap act_apply");
			phone.Send("wait 4500");
			// Re-saving without changes must still send unit_wait_time 2.
			Assert.Equal("2", P(Sent(b, "UNIT485/UPDATE/").Last(), "unit_wait_time"));

			// placed in 매장, its On sends the On interval
			phone.Send("back");
			phone.Send("tap menu_left");
			var edit = phone.Send("menu menu_main_edit");
			// The regex takes the last #n card label before the final imgActionAdd text, and that
			// card's add button is tapped.
			phone.Send("item home_recyclerview_group_list " + System.Text.RegularExpressions.Regex.Matches(edit[..edit.LastIndexOf("imgActionAdd")], @"#(\d+)").Last().Groups[1].Value + " imgActionAdd");
			phone.Send("item recycler_control " + Row(phone.Send("dialog 0"), "계산대 PC") + " chk_selected");
			phone.Send("item home_recyclerview_group_list " + WidgetTests.Row(phone.Send("tap menu_right"), "계산대 PC") + " buttonON_grouplist");
			phone.Send("dialog ok");
			// The On button writes the On interval 2 to register 3 of address 4.
			Assert.Contains("CTRL_485 4,6,3 2", Cmds(b));
		});
	}

	/// <summary>The row number of the card titled name.</summary>
	static int Row(string screen, string name)
	{
		// Cuts the screen text at the card's title, then parses the digits after the last # up to
		// the line end. A missing name makes IndexOf -1, and the slice throws.
		var before = screen[..screen.IndexOf("txt_title_left TextView: \"" + name + "\"")];
		return int.Parse(before[(before.LastIndexOf('#') + 1)..].Split('\n')[0]);
	}

	[Fact]
	public void FormRefusesATooLongTimeAndAnIRWithoutSignal()
	{
		On(b =>
		{
			// The development flag shows the relay time field, which is hidden for other users.
			lock (b.Gate) b.Find("users", "user_id", "test01")["development"] = "Y";
			using var phone = OpenList(b);
			phone.Send("tap actionbar_menuRight");
			phone.Send("select cboUnitLocation 0");
			phone.Send("select cboRelayAction 1");
			// 300 is outside 0 to 250, so a toast appears and the field is emptied.
			var time = phone.Send("type edtRelayActionTime 300");
			Assert.Contains("toast: 0 - 250 사이의 값만 입력 가능합니다.", time);
			Assert.Contains("edtRelayActionTime EditText: \"\"", time);

			phone.Send("select cboUnitType 1");
			// Product 2 leaves the signal spinner empty, so the test tap and the save send nothing
			// and add no IR unit.
			Assert.Contains("cboIRSignal Spinner: \"\"", phone.Send("select cboIRProduct 2"));
			phone.Send("tap btnIRTest");
			var refused = phone.Send("tap act_apply");
			Assert.Contains("제어장치 추가에 실패하였습니다.", refused);
			Assert.Empty(Cmds(b));
			Assert.Empty(Sent(b, "IR/ADD_IR_FROM_INFO/"));
		});
	}
}
