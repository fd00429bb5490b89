/*
 * Checks the main screen's unit cards for group 매장 and, after the spinner switch, for the other
 * group: how a tap, a long press or a mode change turns into backend commands and the new card
 * text. Start builds a private backend and runs an optional change under its Gate lock before the
 * phone logs in. Run logs in, runs the job and always stops the backend afterwards. Card splits
 * the latest screen dump into numbered rows and returns the last row that contains the title, and
 * Tap sends an item command at that row. MainScreenRulesTests checks the pure helpers that the
 * cards use.
 */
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
	/// <summary>
	/// The gateway MACs used by the tests, and the id of the main screen's card list.
	/// </summary>
	const string Gw1 = "00.1A.2B.3C.4D.01", Gw2 = "00.1A.2B.3C.4D.02", Gw3 = "00.1A.2B.3C.4D.03", List = "home_recyclerview_group_list";

	/// <summary>A backend of its own; change shapes its state first.</summary>
	static Backend Start(Action<Backend> change = null)
	{
		var b = Backend.Start();
		// The change runs under the lock and before any phone connects, so the first screen
		// already reflects it.
		lock (b.Gate) change?.Invoke(b);
		return b;
	}

	/// <summary>
	/// Writes into the row that Find returns, so the backend sees the change on its next reply.
	/// </summary>
	static void Set(Backend b, string table, string key, string value, string field, string to) { lock (b.Gate) b.Find(table, key, value)[field] = to; }

	/// <summary>
	/// The list is copied under the lock so that later commands don't change a snapshot already
	/// taken.
	/// </summary>
	static List<JObject> Commands(Backend b) { lock (b.Gate) return b.Commands.ToList(); }

	static int Count(Backend b, string path) { lock (b.Gate) return b.Requests.Count(r => (string)r["path"] == path); }

	/// <summary>The card with this title on the phone's latest screen: its row and its text.</summary>
	static (int row, string text) Card(Phone phone, string title)
	{
		var screen = phone.Send("screen");
		// Each match is a '#n' line followed by lines up to the next line starting with '#digit'.
		// If several cards hold the title, Last picks the lowest one on the screen.
		var card = Regex.Matches(screen, @"#(\d+)\r?\n((?:(?!\s*#\d).*\r?\n)*)").Last(m => m.Groups[2].Value.Contains($"TextView: \"{title}\""));
		return (int.Parse(card.Groups[1].Value), card.Groups[2].Value);
	}

	/// <summary>
	/// Without a button, the command would end in a space, so TrimEnd removes it.
	/// </summary>
	static string Tap(Phone phone, string title, string button = "") => phone.Send($"item {List} {Card(phone, title).row} {button}".TrimEnd());

	static void Run(Backend backend, Action<Phone> job)
	{
		// The phone is disposed at the end of the try block, before the backend stops.
		try { using var phone = StartTests.LogIn(backend); job(phone); }
		finally { backend.Stop(); }
	}

	[Fact]
	public void LongPressOpensTheEditorOfTheUnitOrTheSchedule()
	{
		Run(Start(), phone =>
		{
			// A long press on a unit card opens the unit editor, and on a schedule card it opens
			// the schedule editor.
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
		// use_confirm "Y" makes this relay card ask for confirmation first.
		var b = Start(b => b.Find("units", "device_name", "매장 조명")["use_confirm"] = "Y");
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
			// The cards send SET_IO for a relay and IO_TOGGLE_TO_TOGGLE for 자동문, in tap order.
			Assert.Equal(["SET_IO 1 0 ok", "IO_TOGGLE_TO_TOGGLE 3 5 ok", "SET_IO 2 1 ok"], sent);

			// The gateway state is changed after the cards loaded, and the next tap ends in the
			// control failure toast.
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
			// The IR card and the IR receiver card send different commands for the same code.
			Assert.Equal(["SEND_IR 1002 1", "SEND_485_IR 1002 32"], Commands(b).Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}"));

			phone.Send("wait 1500");
			Set(b, "gateways", "mac", Gw3, "state", "N");
			Assert.Contains("toast: IR 송신 실패", Tap(phone, "IR 수신기"));
			// After a failure, no progress bar is left on the screen.
			Assert.DoesNotContain("progressBar", phone.Send("screen"));

			// A position mover's failed command stops there too: no wait, no reload.
			Set(b, "gateways", "mac", "00.1A.2B.3C.4D.05", "state", "N");
			// The reload count is taken before the tap, to prove that a failed move triggers no
			// reload.
			var reloads = Count(b, "GROUP/VIEW_LIST_UNIT_CURRENT/");
			Assert.Contains("toast: 제어 실패", Tap(phone, "위치이동기"));
			Assert.DoesNotContain("progressBar", phone.Send("wait 1500"));
			Assert.Equal(reloads, Count(b, "GROUP/VIEW_LIST_UNIT_CURRENT/"));
		});
	}

	[Fact]
	public void Rs485RelayCardsOfEachTypeWriteTheirRegisterAndShowTheNewState()
	{
		var b = Start();
		Run(b, phone =>
		{
			// The card's text changes from 정지 to 가동 with the tap. It stays 가동 after the pull, so
			// the state comes from the backend.
			Assert.Contains("TextView: \"정지\"", Card(phone, "냉난방기").text);
			Tap(phone, "냉난방기");
			Assert.Contains("TextView: \"가동\"", Card(phone, "냉난방기").text);
			phone.Send("pull home_swipe_group");
			Assert.Contains("TextView: \"가동\"", Card(phone, "냉난방기").text);

			phone.Send("select cboGroup 1");
			foreach (var unit in new[] { "릴레이 모듈", "릴레이 모듈 2", "모터 제어기 220" })
			{
				Tap(phone, unit);
				// Waiting between taps lets each command and reload finish before the next card is
				// tapped.
				phone.Send("wait 1200");
			}
			Tap(phone, "모터 AC", "buttonUp_grouplist");
			phone.Send("pull home_swipe_group");
			foreach (var (unit, text) in new[] { ("릴레이 모듈", "꺼짐"), ("릴레이 모듈 2", "켜짐"), ("모터 제어기 220", "가동") })
				Assert.Contains($"TextView: \"{text}\"", Card(phone, unit).text);
			// Only CTRL_485 commands are compared, in tap order: 냉난방기 first, then the three units,
			// then the motor's up button.
			Assert.Equal(["CTRL_485 2,6,1 1", "CTRL_485 14,6,1 0", "CTRL_485 24,6,256 1", "CTRL_485 25,6,1 1", "CTRL_485 19,6,1 1"],
				Commands(b).Where(c => (string)c["command"] == "CTRL_485").Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}"));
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
			// Right after the up command, the stop button counts down from 30 seconds.
			Assert.Matches(@"buttonStop_grouplist Button: ""(2\d|30)초후 정지""", Card(phone, "차양막").text);
			// Going up records the motor command and a send-time entry for unit 7.
			Assert.Equal(["GATEWAY/COMMAND/ 7,16,1 1,30,1", "GATEWAY/COMMAND_485_SEND_TIME/ 7"], Commands(b).Select(c => $"{c["path"]} {c["command_num"]}{c["unit_id"]} {c["command_value"]}".Trim()));
			phone.Send("pull home_swipe_group");
			// After a reload, stop sends a third command, and the button goes back to plain "정지".
			Tap(phone, "차양막", "buttonStop_grouplist");
			phone.Send("wait 500");
			Assert.Contains("buttonStop_grouplist Button: \"정지\"", Card(phone, "차양막").text);
			Assert.Equal("7,6,1 0", $"{Commands(b)[2]["command_num"]} {Commands(b)[2]["command_value"]}");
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
			// ON sends 5 and OFF sends 3. Reset sends 3 and, after the wait, 5, so four commands
			// in all.
			Assert.Equal(["11,6,2 5", "11,6,2 3", "11,6,2 3", "11,6,2 5"], Commands(b).Select(c => $"{c["command_num"]} {c["command_value"]}"));
		});
	}

	[Fact]
	public void ScheduleCardsRunTheirScheduleNow()
	{
		var b = Start();
		Run(b, phone =>
		{
			Tap(phone, "간판 켜기");
			Tap(phone, "개점 준비");
			Tap(phone, "냉난방기 아침 가동");
			phone.Send("wait 2500");
			// Each schedule type goes to its own immediate-run endpoint, in tap order.
			Assert.Equal(["SCHEDULE/RELAY_IMMEDIATELY/ ok", "SCHEDULE/IR_IMMEDIATELY/ ok", "SCHEDULE/UNIT485_IMMEDIATELY/ ok"], Commands(b).Select(c => $"{c["path"]} {c["result"]}"));
			Assert.Contains("TextView: \"켜짐\"", Card(phone, "간판").text);
			Assert.Contains("TextView: \"가동\"", Card(phone, "냉난방기").text);
		});
	}

	[Fact]
	public void SensorCardsShowTheirReadings()
	{
		// A unit linked to another board makes the page fetch the current units too: the cards must still show.
		var b = Start(b =>
		{
			// Linking 냉난방기 to another board's MAC makes the page also fetch the current units.
			b.Find("units", "device_name", "냉난방기")["ref_mac"] = Gw2;
			// A thermometer read at an address it shows nothing for.
			foreach (var table in new[] { "units", "group_units" })
			{
				var row = (JObject)b.Find(table, "device_name", "매장 습도").DeepClone();
				// A copy of 매장 습도 with reg_addr 90 becomes a card that is expected to show an
				// empty reading.
				row["create_time"] = "2024-03-01 10:00:20"; row["device_name"] = "매장 기압"; row["reg_addr"] = "90";
				b.T(table).Add(row);
			}
		});
		Run(b, phone =>
		{
			foreach (var (title, text) in new[] { ("매장 온도", "23.5℃"), ("매장 습도", "55％"), ("환기 CO2", "850ppm"), ("풍향계", "동"), ("풍속", "3.5 m/s"), ("출입문", "닫힘") })
				Assert.Contains($"TextView: \"{text}\"", Card(phone, title).text);
			Assert.Contains("txtActionView_grouplist TextView: \"\"", Card(phone, "매장 기압").text);
		});
	}

	[Fact]
	public void CardsOfADisconnectedBoardATimedOutUnitOrAnExpiredGatewaySendNothing()
	{
		var b = Start(b =>
		{
			// One gateway is disconnected and another has expired, so the cards below refuse with
			// different messages.
			b.Find("gateways", "mac", Gw2)["state"] = "N";
			b.Find("gateways", "mac", Gw1)["date_expiration"] = "2020-01-01 00:00:00";
		});
		Run(b, phone =>
		{
			Assert.Contains("message: 사용 기한이 종료 되었습니다.", Tap(phone, "매장 조명"));
			phone.Send("dialog ok");
			Assert.Contains("message: 접속되지 않은 기기는 제어 할 수 없습니다.", Tap(phone, "보조 냉방기"));
			phone.Send("dialog ok");
			phone.Send("select cboGroup 1");
			Assert.Contains("message: 접속되지 않은 보드는 제어 할 수 없습니다.", Tap(phone, "창고 조명"));
			// None of the refused taps sent a command.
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
			// Edit mode adds an empty placeholder card, and a tap there sends no command.
			Assert.Contains("\"빈 공간\"", phone.Send("screen"));
			Tap(phone, "간판");
			phone.Send("tap menu_left");
			phone.Send("menu menu_main_delete");
			Assert.Contains("imgActionDelete", Card(phone, "간판").text);
			Assert.Contains("message: 등록된 UNIT 정보를 제거 하시겠습니까?", Tap(phone, "간판", "imgActionDelete"));
			// Wrong digits refuse the unit delete.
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
			// Exactly one device delete went out, and 간판's membership in group 1 is gone.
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
			// The two pulls check that refreshing does not add extra timers.
			phone.Send("pull home_swipe_group");
			phone.Send("pull home_swipe_group");
			Set(b, "units", "device_name", "환기 CO2", "reg_val", "900");
			int before = Count(b, "GROUP/VIEW_LIST_UNIT_CURRENT/");
			phone.Send("wait 10500");
			// A 10.5 s wait at one reload every 5 s gives 2 reloads, and 3 are allowed when a tick
			// falls on a boundary.
			Assert.InRange(Count(b, "GROUP/VIEW_LIST_UNIT_CURRENT/") - before, 2, 3);
			Assert.Contains("TextView: \"900ppm\"", Card(phone, "환기 CO2").text);
			// While auto refresh is on, the menu offers to turn it off.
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
		// IntFromBinSeq(n, 12) sets bit n-1: 1→1, 3→4, 12→2048. Anything outside 1..12, such as 0
		// or 13, gives 0.
		Assert.Equal([1, 4, 2048, 0, 0], new[] { 1, 3, 12, 0, 13 }.Select(n => FuncBinary.IntFromBinSeq(n, 12)));
	}

	[Fact]
	public void StateTextsScaleTheRegisters()
	{
		// Replaces the shared code list with a single entry, so that the wind-direction lookup
		// below has only one match.
		BeanFactory.Info.listCodeGroup = [new NodeCode(0, "CTRL_485_TYPE", "WIND_DIRECTION", "14", "", "DIRECTION", "14", "", "", "", "북서", 0, "", true, false)];
		// The direction text comes from the code group entry for WIND_DIRECTION.
		Assert.Equal("북서", FuncStateString.UnitWindDirection(new NodeUnit { unit_type = "WIND_DIRECTION", reg_val = 225, unit_correction_value = 3 }));
		// The signed register is scaled by a tenth, so -25 gives -2.5.
		Assert.Equal(-2.5, FuncStateString.UnitConotecTemp(new NodeUnit { reg_val_signed = -25 }));
	}
}
