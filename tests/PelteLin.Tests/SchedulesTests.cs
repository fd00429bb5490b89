/*
 * Drives the app through a text-command phone harness against a backend started fresh for each
 * test, covering relay schedules, IR schedules and IR learning, and checks both the screen dumps
 * the phone returns and what the backend recorded. Each test starts a Backend, reaches its screen
 * through Open, sends commands and stops the backend in a finally block, so a failed assertion
 * still shuts it down. The Post, Sent and Unit helpers read the backend's requests, commands and
 * tables under its Gate lock, because the backend may be handling phone requests while the test
 * reads them.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Relay and IR schedules and IR learning from the main menu, each from the phone's start, on a backend of its own.</summary>
[Collection("phone")]
public class SchedulesTests
{
	/// <summary>
	/// Logs in, opens the left menu and picks the given menu entry, returning the phone on the
	/// screen that entry opens.
	/// </summary>
	static Phone Open(Backend backend, string entry)
	{
		var phone = StartTests.LogIn(backend);
		phone.Send("tap menu_left");
		Assert.DoesNotContain("SuperNotCalledException", phone.Send("dialog " + entry)); // the screen's OnResume calls base before it returns
		return phone;
	}

	/// <summary>Saves the open editor with the phone's last four digits.</summary>
	static string Save(Phone phone, string digits = "5678")
	{
		// The right menu button opens a prompt for the phone's digits, and confirming it returns
		// the next screen, so callers can look for the toast or error message in the result.
		phone.Send("tap btn_menu_right");
		phone.Send("type EditText " + digits);
		return phone.Send("dialog ok");
	}

	/// <summary>
	/// Returns the params of the most recent request to the path, or null when none was made, which
	/// is how tests prove that nothing was sent.
	/// </summary>
	static JObject Post(Backend b, string path) { lock (b.Gate) return (JObject)b.Requests.LastOrDefault(r => (string)r["path"] == path)?["params"]; }
	/// <summary>
	/// True if any recorded command matches both the gateway's MAC and the command name, whenever
	/// it was sent.
	/// </summary>
	static bool Sent(Backend b, string mac, string command) { lock (b.Gate) return b.Commands.Any(c => (string)c["mac_address"] == mac && (string)c["command"] == command); }
	/// <summary>
	/// Reads one field of the unit row found by its device_name.
	/// </summary>
	static string Unit(Backend b, string name, string key) { lock (b.Gate) return Backend.S(b.Find("units", "device_name", name), key); }

	[Fact]
	public void RelayScheduleIsAddedEditedRunAndDeleted()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Open(b, "전원 스케줄 설정");
			Assert.Contains("tv_toobar_title TextView: \"매일 저녁 6시\"", phone.Send("screen"));
			phone.Send("tap iv_menu_right");
			// Picks the second gateway, so the relay rows listed come from that gateway.
			var relays = phone.Send("select cboGateway 1");
			Assert.Contains("txtUnitName TextView: \"2. 보일러\"", relays);
			phone.Send("item recyclerview_list_relay_update 0 toggleOn");
			phone.Send("item recyclerview_list_relay_update 1 toggleOff");
			phone.Send("check tg_day_of_sat_schedule_relay_update");
			phone.Send("type timePicker 07:05");
			phone.Send("type edt_comment_schedule_update 창고 아침");
			// Worked example for the assertion below: relay 1 on and relay 2 off give relay_nums
			// "1,2" and relay_state "10", 07:05 becomes "0705", and Saturday alone gives
			// "0000001", with Saturday in the last of seven places.
			var list = Save(phone);
			Assert.Contains("toast: 차단기 스케줄이 정상적으로 등록 되었습니다.", list);
			Assert.Contains("tv_list_schedule_action_time TextView: \"07 : 05\"", list);
			var add = Post(b, "SCHEDULE/RELAY_ADD/");
			Assert.Equal(("00.1A.2B.3C.4D.02", "1,2", "10", "0705", "0000001", "N"),
				((string)add["mac_address"], (string)add["relay_nums"], (string)add["relay_state"], (string)add["action_time"], (string)add["day_of_week"], (string)add["register_mode"]));

			// A card opens the stored schedule; only its comment can change.
			var edit = phone.Send("item my_recycler_view 1 card_view");
			// The editor shows the stored time and relay states with the toggles disabled, as the
			// two patterns below check.
			Assert.Contains("timePicker TimePicker: 07:05", edit);
			Assert.Matches("창고 조명\"\\s+toggleNotUse ToggleButton \\(disabled\\): \\[ \\] \"미사용\"\\s+toggleOn ToggleButton \\(disabled\\): \\[x\\]", edit);
			Assert.Matches("보일러\"\\s+toggleNotUse[^\\n]+\\n\\s+toggleOn[^\\n]+\\[ \\][^\\n]+\\n\\s+toggleOff ToggleButton \\(disabled\\): \\[x\\]", edit);
			phone.Send("type edt_comment_schedule_update 창고 아침 준비");
			Assert.Contains("tv_toobar_title TextView: \"창고 아침 준비\"", Save(phone));
			// The update carries the create_time from the add, and the backend uses it to identify
			// the schedule.
			Assert.Equal((string)add["create_time"], (string)Post(b, "SCHEDULE/RELAY_UPDATE/")["create_time"]);

			// Long-press on the first card (the seeded one, relay 2 of the shop gateway on) runs it now; on the second card deletes the one added.
			phone.Send("long card_view");
			phone.Send("menu action_schedule_gateway_shop_execute");
			Assert.Contains("toast: 매일 저녁 6시 요청", phone.Send("dialog ok"));
			// Running the seeded schedule turns the relay of the unit named 간판 on in the backend's
			// units table.
			Assert.Equal("1", Unit(b, "간판", "relay_state"));
			phone.Send("long my_recycler_view 1 card_view");
			phone.Send("menu action_schedule_gateway_shop_delete");
			phone.Send("type EditText 5678");
			var left = phone.Send("dialog ok");
			Assert.Contains("toast: 차단기 스케줄이 정상적으로 삭제 되었습니다.", left);
			// After the delete only the seeded schedule is left, at position #0.
			Assert.Matches("my_recycler_view RecyclerView: 1 items[^#]+#0[^#]+\"매일 저녁 6시\"", left);
			Assert.Equal((string)add["create_time"], (string)Post(b, "SCHEDULE/RELAY_DELETE/")["create_time"]);
			Assert.True(Sent(b, "00.1A.2B.3C.4D.02", "RELAY_SCHEDULE"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void IRScheduleIsAddedUpdatedInPlaceAndDeleted()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Open(b, "리모컨 스케줄 설정");
			// The seeded schedule sends two remotes of the IR board.
			var seeded = phone.Send("item recyclerView 0 cardView");
			Assert.Matches("IR 제어기 / TV 전원\"[^#]+Switch: \\[x\\][\\s\\S]+IR 제어기 / 벽걸이 에어컨\"[^#]+Switch: \\[x\\]", seeded);
			phone.Send("back");
			var rows = phone.Send("tap mMenuRight");
			Assert.Contains("txt_title_1 TextView: \"매장 제어기 / 에어컨 전원\"", rows);
			Assert.Contains("sw_useflag_schedule_ir_list Switch: [ ]", rows);
			phone.Send("item recyclerview_list_ir_update 0 sw_useflag_schedule_ir_list");
			phone.Send("type timePicker 21:30");
			phone.Send("check tg_day_of_fri_schedule_ir_update");
			phone.Send("type edt_comment_schedule_update 에어컨 끄기");
			var list = Save(phone);
			Assert.Contains("toast: IR 스케줄이 정상적으로 등록 되었습니다.", list);
			Assert.Contains("mActionTime TextView: \"21 : 30\"", list);
			var first = Post(b, "SCHEDULE/IR_ADD/");
			// Friday alone gives "0000010", one place before Saturday in the same seven-place
			// string as the relay test.
			Assert.Equal(("00.1A.2B.3C.4D.01", "1", "1001", "0000010"), ((string)first["mac_address"], (string)first["ir_seq"], (string)first["ir_code"], (string)first["day_of_week"]));

			// A card opens the schedule; saving deletes the old one (by its gateway and time) and adds it anew.
			var edit = phone.Send("item recyclerView 1 cardView");
			Assert.Contains("timePicker TimePicker: 21:30", edit);
			Assert.Contains("sw_useflag_schedule_ir_list Switch: [x]", edit);
			// Saved with no remote on, the schedule stays as it was.
			phone.Send("item recyclerview_list_ir_update 0 sw_useflag_schedule_ir_list");
			// Saving with every remote switched off is refused with a message, and the next
			// assertion shows no delete request was made, so the old schedule stays.
			Assert.Contains("message: IR 스케줄이 정상적으로 등록 되지 않았습니다.", Save(phone));
			phone.Send("dialog ok");
			Assert.Null(Post(b, "SCHEDULE/IR_DELETE/"));
			phone.Send("item recyclerview_list_ir_update 0 sw_useflag_schedule_ir_list");
			phone.Send("type timePicker 22:15");
			var updated = Save(phone);
			Assert.Contains("recyclerView RecyclerView: 2 items", updated);
			Assert.Contains("mActionTime TextView: \"22 : 15\"", updated);
			var deleted = Post(b, "SCHEDULE/IR_DELETE/");
			// The delete names the gateway and the create_time of the first add, and the list
			// still shows two items because the schedule was added again at 22:15.
			Assert.Equal(("00.1A.2B.3C.4D.01", (string)first["create_time"]), ((string)deleted["mac_address"], (string)deleted["create_time"]));

			phone.Send("long cardView");
			phone.Send("menu item_yet_delete");
			phone.Send("type EditText 5678");
			var gone = phone.Send("dialog ok");
			Assert.Contains("toast: IR 스케줄이 정상적으로 삭제 되었습니다.", gone);
			Assert.Contains("recyclerView RecyclerView: 1 items", gone);
			Assert.True(Sent(b, "00.1A.2B.3C.4D.04", "IR_SCHEDULE"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void WrongPhoneDigitsChangeNothing()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Open(b, "전원 스케줄 설정");
			phone.Send("tap iv_menu_right");
			phone.Send("item recyclerview_list_relay_update 0 toggleOn");
			// Digits other than the phone's last four are refused, both when saving and when
			// deleting below.
			Assert.Contains("message: 전화번호가 틀립니다.", Save(phone, "1111"));
			phone.Send("dialog ok");
			phone.Send("tap btn_menu_left");
			phone.Send("long card_view");
			phone.Send("menu action_schedule_gateway_shop_delete");
			phone.Send("type EditText 1111");
			Assert.Contains("message: 전화번호가 틀립니다.", phone.Send("dialog ok"));
			Assert.Null(Post(b, "SCHEDULE/RELAY_ADD/"));
			Assert.Null(Post(b, "SCHEDULE/RELAY_DELETE/"));
			// The sched_relay table still holds exactly one row, the seeded schedule, so neither
			// refusal reached the table.
			lock (b.Gate) Assert.Single(b.T("sched_relay"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void IRLearningCapturesTestsAndAddsTheSignalAndBackStopsIt()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Open(b, "리모컨 학습");
			Assert.Contains("message: IR 감지 대기 중", phone.Send("tap btnIRReqLearning"));
			// The wait gives the capture time to arrive, and afterwards the history shows one
			// signal with no dialog left open.
			phone.Send("wait 7000");
			var captured = phone.Send("screen");
			Assert.Contains("listHistory ListView: 1 items", captured);
			Assert.DoesNotContain("[dialog]", captured);
			string seq;
			// The captured signal's seq is read from ir_temp, and the test command below must
			// carry it as command_num.
			lock (b.Gate) seq = Backend.S(b.T("ir_temp").Single(), "seq");

			phone.Send("item listHistory 0 img_more");
			Assert.Contains("toast: IR 전송 완료", phone.Send("menu action_menu_test"));
			lock (b.Gate) Assert.Contains(b.Commands, c => (string)c["command"] == "TEST_IR" && (string)c["command_num"] == seq && (string)c["command_value"] == "15");
			phone.Send("item listHistory 0 img_more");
			phone.Send("menu action_menu_add");
			phone.Send("type EditText 거실 에어컨");
			Assert.Contains("toast: IR 등록 완료", phone.Send("dialog ok"));
			// Adding the signal creates a unit of type IR on the first gateway, named as typed.
			Assert.Equal(("IR", "00.1A.2B.3C.4D.01"), (Unit(b, "거실 에어컨", "unit_type"), Unit(b, "거실 에어컨", "mac_address")));

			// Back while the board waits for a signal: the first closes the wait dialog, the second stops learning.
			phone.Send("tap btnIRReqLearning");
			phone.Send("back");
			phone.Send("back");
			// The second back sends IR_DETECT_STOP to the board, and the cancel message appears
			// only after the wait.
			Assert.True(Sent(b, "00.1A.2B.3C.4D.01", "IR_DETECT_STOP"));
			phone.Send("wait 3500");
			Assert.Contains("message: IR 신호 대기를 취소하였습니다.", phone.Send("screen"));
			// No captured signal remains in ir_temp at the end.
			lock (b.Gate) Assert.Empty(b.T("ir_temp"));
		}
		finally { b.Stop(); }
	}
}
