/*
 * Drives the gateway list screen through a scripted phone and checks both the screen text it
 * returns and what the stub backend recorded, with one test per card-menu job. Each test runs
 * inside With, which starts a private Backend and always stops it, so changes to gateways, units
 * or commands stay out of the other tests in the "phone" collection. Gateways logs in and opens
 * the list. Menu opens one card's action menu and picks an item. Sent and Gw read the backend's
 * request log and gateway rows under its Gate lock, and Gw returns a deep clone so an assertion
 * sees a snapshot.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Gateways: the list and its card menu, each job from the phone's start on its own backend.</summary>
[Collection("phone")]
public class GatewayTests
{
	/// <summary>
	/// Mac1 is the gateway behind card row 0, since edits made from row 0 land on it. Mac2 is the
	/// gateway behind row 1, and IrMac is the IR board behind row 3.
	/// </summary>
	const string Mac1 = "00.1A.2B.3C.4D.01", Mac2 = "00.1A.2B.3C.4D.02", IrMac = "00.1A.2B.3C.4D.04";

	/// <summary>Runs a job against a fresh backend (the jobs change gateways the other tests read).</summary>
	static void With(Action<Backend> job)
	{
		// Each call builds new backend state, so a job may add, change or delete rows without
		// resetting them afterwards.
		var b = Backend.Start();
		// Stop sits in finally so that a failing assertion still shuts the backend down.
		try { job(b); } finally { b.Stop(); }
	}

	/// <summary>Logs in and opens Gateway.List from the main screen's menu.</summary>
	static Phone Gateways(Backend b, string user = "test01")
	{
		// StartTests.Open logs in as user and follows the main-menu label, so the returned Phone
		// starts on Gateway.List. The Wi-Fi command test passes setup01 in place of the default
		// account.
		return StartTests.Open(b, "게이트웨이 관리", user);
	}

	/// <summary>Opens the card menu of row ROW and picks ITEM.</summary>
	static string Menu(Phone phone, int row, string item)
	{
		// Row counts cards from the top as currently shown. After a drag or a delete, the same
		// index can point at a different gateway.
		phone.Send($"item mRecyclerView {row} imgActionMenu");
		// Returns the screen that follows the chosen item, so callers can assert on the opened
		// dialog or page directly.
		return phone.Send("dialog " + item);
	}

	static List<JObject> Sent(Backend b, string ep)
	{
		// The path match is exact, so ep must carry its trailing slash. The lock keeps Requests
		// from changing while it is filtered and copied.
		lock (b.Gate) return b.Requests.Where(r => (string)r["path"] == ep).ToList();
	}

	/// <summary>
	/// b.Gw returns null for a deleted gateway, and DeepClone on that null would throw. The delete
	/// tests therefore call b.Gw directly when they check for null.
	/// </summary>
	static JObject Gw(Backend b, string mac) { lock (b.Gate) return (JObject)b.Gw(mac).DeepClone(); }

	[Fact]
	public void ListShowsCardsSavesTheDraggedOrderAndRefreshesOnPull()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// The list shows one Wi-Fi and one wired connection icon, which proves that both
			// connection types render.
			var list = phone.Send("screen");
			Assert.Contains("txtGatewayName TextView: \"매장 제어기\"", list);
			Assert.Contains("txtGatewayValue TextView: \"GW-485 - v7.52\"", list);
			Assert.Contains("imgRSSI ImageView: <wifi3bar>", list);
			Assert.Contains("imgRSSI ImageView: <lan>", list);
			// Drags card 0 onto position 1. The new order is not sent until the pull below.
			phone.Send("drag mRecyclerView 0 1");
			// The count is taken after the drag, so the comparison below counts only the reload
			// that the pull triggers.
			int before = Sent(b, "GATEWAY/LIST/").Count;
			phone.Send("pull swipeRefreshLayout");
			// Single proves that the pull saves the order exactly once.
			Assert.Single(Sent(b, "GATEWAY/SET_GATEWAY_LIST/"));
			Assert.True(Sent(b, "GATEWAY/LIST/").Count > before);
			// Positions are stored as strings, so they are parsed before comparing. After the
			// drag, the second gateway has the lower position.
			Assert.True(int.Parse((string)Gw(b, Mac2)["position"]) < int.Parse((string)Gw(b, Mac1)["position"]));
		});
	}

	[Fact]
	public void DeleteModeRefusesAWrongNumberAndDeletesTheTickedGateway()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// Switches the list into delete mode, where each card shows a checkbox and
			// btnMenuRight becomes the delete button.
			Menu(phone, 0, "선택 삭제");
			phone.Send("item mRecyclerView 1 checkSelected");
			phone.Send("tap btnMenuRight");
			// The delete needs phone-number digits first. 1234 is refused, and the check below
			// proves that no delete request went out.
			phone.Send("type EditText 1234");
			Assert.Contains("전화번호가 틀립니다.", phone.Send("dialog ok"));
			Assert.Empty(Sent(b, "GATEWAY/DEL_GATEWAY_LIST/"));
			// Closes the error message so that delete mode can be retried with the same tick.
			phone.Send("dialog ok");
			phone.Send("tap btnMenuRight");
			// With 5678 the check passes, and one gateway is removed while the other stays.
			phone.Send("type EditText 5678");
			var after = phone.Send("dialog ok");
			Assert.Contains("toast: 게이트웨이 정보를 성공적으로 제거 하였습니다.", after);
			Assert.DoesNotContain("창고 제어기", after);
			// b.Gw is used here rather than Gw, because Gw would dereference the null row.
			Assert.Null(b.Gw(Mac2));
			Assert.NotNull(b.Gw(Mac1));
		});
	}

	[Fact]
	public void UpdateSavesAddressNameAndReconnectsAndDeleteRemovesTheGateway()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			var edit = Menu(phone, 0, "정보 변경");
			// The address spinner shows index i as address i+1. Index 0 shows 1 and index 253
			// shows 254, and 255 is never offered.
			Assert.Contains("(*) 0: 1", edit);
			Assert.Contains("( ) 253: 254", edit);
			Assert.DoesNotContain(": 255", edit);
			// Picks index 4, which is shown as address 5, and the backend stores "5" as asserted
			// below.
			phone.Send("select cboAddr 4");
			phone.Send("type edtControllerName 매장 제어기2");
			// Saving returns to the list with the new name on card 0.
			Assert.Contains("txtGatewayName TextView: \"매장 제어기2\"", phone.Send("tap imgMenuRight"));
			Assert.Equal("5", (string)Gw(b, Mac1)["addr"]);
			// Saving also triggers a date-time check request and a RECONNECT command for the
			// edited gateway.
			Assert.NotEmpty(Sent(b, "CHECK/DATE_TIME/"));
			lock (b.Gate) Assert.Contains(b.Commands, c => (string)c["command"] == "RECONNECT" && (string)c["mac_address"] == Mac1);
			// The renamed gateway is still card 0, so the delete acts on it.
			Menu(phone, 0, "삭제");
			phone.Send("tap imgMenuRight");
			phone.Send("type EditText 5678");
			Assert.DoesNotContain("매장 제어기2", phone.Send("dialog ok"));
			Assert.Null(b.Gw(Mac1));
		});
	}

	[Fact]
	public void MemoShowsTheGatewayInfoCopiesATitleAndSaves()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// The memo page loads the gateway's stored memo together with its Wi-Fi and address
			// information.
			var memo = Menu(phone, 0, "메모");
			Assert.Contains("edtMemo EditText: \"카운터 아래 분전반 옆\"", memo);
			Assert.Contains("txtWifiInfo TextView: \"W - PelteLin-Shop", memo);
			Assert.Contains("txtCurrentAddress TextView: \"대한민국", memo);
			// Tapping the address title copies that line to the clipboard, which the screen dump
			// reports as "copied:".
			Assert.Contains("copied: 서울특별시 강남구 테헤란로 123", phone.Send("tap txtAddressTitle"));
			phone.Send("type edtMemo 새 메모");
			phone.Send("tap btnConfirm");
			// Confirm, then ok, saves the memo and returns to Gateway.List.
			Assert.Contains("[PelteLin.SubActivity.Gateway.List]", phone.Send("dialog ok"));
			Assert.Equal("새 메모", (string)Gw(b, Mac1)["memo"]);
		});
	}

	[Fact]
	public void SalesRegistrationSavesAndTheDatesComeBackOnReopening()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// Before any edit, the sale date shows the stored date.
			Assert.Contains("btnSalesDate Button: \"2024-03-01\"", Menu(phone, 0, "판매 등록 정보"));
			phone.Send("tap btnSalesDate");
			// The date picker dialog takes the date as typed text.
			phone.Send("dialog 2025-05-01");
			phone.Send("type edtBuyerName 이점주");
			phone.Send("tap imgMenuRight");
			// Saving the sales data needs the phone digits, as the deletes do.
			phone.Send("type EditText 5678");
			Assert.Contains("toast: 성공", phone.Send("dialog ok"));
			// Reopening reloads the data from the backend, which proves the save. The install
			// date, which was not edited, stays as it was.
			var again = Menu(phone, 0, "판매 등록 정보");
			Assert.Contains("btnSalesDate Button: \"2025-05-01\"", again);
			Assert.Contains("btnInstallDate Button: \"2024-03-01\"", again);
			Assert.Contains("edtBuyerName EditText: \"이점주\"", again);
		});
	}

	[Fact]
	public void OpenApiKeyIsCreatedAfterThePhoneNumberAndCopiedOnTap()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// An empty client id means that no key exists yet.
			Assert.Contains("txtOpenAPIClientID TextView: \"\"", Menu(phone, 0, "Open API 관리"));
			phone.Send("tap btnOpenAPI");
			phone.Send("type EditText 5678");
			var made = phone.Send("dialog ok");
			// The expected values are read from the backend after creation, so the test does not
			// depend on how the key is generated.
			var g = Gw(b, Mac1);
			Assert.Contains($"txtOpenAPIClientID TextView: \"{g["client_id"]}\"", made);
			Assert.Contains($"txtOpenAPIClientSecret TextView: \"{g["client_secret"]}\"", made);
			// Tapping the id copies it to the clipboard.
			Assert.Contains($"copied: {g["client_id"]}", phone.Send("tap txtOpenAPIClientID"));
			phone.Send("back");
			// After leaving and reopening, the same id comes back, so the key was stored and not
			// created again.
			Assert.Contains($"txtOpenAPIClientID TextView: \"{g["client_id"]}\"", Menu(phone, 0, "Open API 관리"));
		});
	}

	[Fact]
	public void WifiHistoryListsTimeSignalAndTemperatures()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			var rows = Menu(phone, 0, "Wi-Fi 이력");
			// The history page shows one row per stored record, here three, each with its time, a
			// signal icon and temperatures.
			Assert.Contains("my_recycler_view RecyclerView: 3 items", rows);
			Assert.Contains("txtDateTime TextView: \"2024-03-01 10:00:00\"", rows);
			Assert.Contains("imgNetworkStrength ImageView: <wifi_80_signal_icon>", rows);
			Assert.Contains("txtTemp1 TextView: \"24.5\"", rows);
		});
	}

	[Fact]
	public void FirmwareUpdateShowsThePercentageUntilTheBoardIsDone()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// The firmware screen offers the newer version before anything is chosen.
			Assert.Contains("Ver 7.53", Menu(phone, 0, "펌웨어 업데이트"));
			// Choosing spinner entry 1 asks for the phone digits, and ok starts the update.
			phone.Send("select Spinner 1");
			phone.Send("type EditText 5678");
			phone.Send("dialog ok");
			Assert.Single(Sent(b, "GATEWAY/UPDATE_FIRMWARE_STATE/"));
			// The UPDATE command carries the version as a number without its dot, so 7.53 is sent
			// as "753".
			lock (b.Gate) Assert.Contains(b.Commands, c => (string)c["command"] == "UPDATE" && (string)c["command_num"] == "753");
			// About 2.3 s after the start, the progress message shows a percentage.
			Assert.Matches("펌웨어 업데이트 진행 중입니다. - [0-9]+%", phone.Send("wait 2300"));
			// By about 7.3 s in total, the completion message has replaced the progress.
			var done = phone.Send("wait 5000");
			Assert.Contains("message: 펌웨어 업데이트가 완료되었습니다.", done);
			phone.Send("dialog ok");
			// After ok, and a wait for the list to reload, card 0 shows the new version.
			phone.Send("wait 3500");
			Assert.Contains("GW-485 - v7.53", phone.Send("screen"));
		});
	}

	[Fact]
	public void CardMenuSendsTheGatewayCommandsAfterThePhoneNumber()
	{
		With(b =>
		{
			using var phone = Gateways(b, "setup01");
			// Each of these four items asks for the phone digits and then sends one gateway
			// command.
			foreach (var item in new[] { "네트워크 접속 방법 변경", "Wi-Fi AP 재검색", "재부팅", "Wi-Fi 재접속" })
			{
				Menu(phone, 0, item);
				phone.Send("type EditText 5678");
				phone.Send("dialog ok");
			}
			Menu(phone, 0, "Wi-Fi 설정");
			phone.Send("type EditText NewShop");
			phone.Send("type EditText#2 pw9999");
			phone.Send("type EditText#3 5678");
			Assert.Contains("toast: SSID 변경", phone.Send("dialog ok"));
			lock (b.Gate)
			{
				// Only GATEWAY/COMMAND/ entries are compared, and they must match the menu order
				// of the loop above.
				Assert.Equal(new[] { "NET_TYPE", "REFRESH_AP", "RESET", "RECONNECT" }, b.Commands.Where(c => (string)c["path"] == "GATEWAY/COMMAND/").Select(c => (string)c["command"]));
				// The Wi-Fi settings dialog has three fields, addressed as EditText, #2 and #3.
				// The SSID and password end up together in one custom command text.
				Assert.Contains(b.Commands, c => (string)c["path"] == "GATEWAY/COMMAND_CUSTOM/" && (string)c["cmd_text"] == "APIF SSID=NewShop PWD=pw9999");
			}
		});
	}

	[Fact]
	public void IrBoardCurrentIsMeasuredForRunAndStopAndTheMidpointSaved()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// Row 3 is the IR board's card, where current sensing is offered.
			Menu(phone, 3, "전류 감지");
			// The first 다음 starts the measurement with the device running. The 12.5 s wait lets it
			// finish and shows the prompt to stop the device.
			phone.Send("dialog 다음");
			var stop = phone.Send("wait 12500");
			Assert.Contains("측정 대상 기기를 중지 시킨 후", stop);
			phone.Send("dialog 다음");
			var result = phone.Send("wait 12500");
			// The running and stopped readings are shown side by side.
			Assert.Contains("RUN : 512, STOP : 697", result);
			// The suggested threshold is their integer midpoint: (512 + 697) / 2 = 1209 / 2 = 604.
			Assert.Contains("EditText: \"604\"", result);
			phone.Send("dialog ok");
			// Confirming stores the midpoint as the board's power-on check value.
			Assert.Equal("604", (string)Gw(b, IrMac)["ir_board_power_on_chk_value"]);
			// Both 12.5 s phases together produce exactly 22 temporary ADC reads.
			Assert.Equal(22, Sent(b, "IR/LIST_IR_ADC_TEMPORARILY/").Count);
			// The run current can also be typed by hand, and 650 overwrites the measured 604.
			Menu(phone, 3, "Run 전류 값 등록");
			phone.Send("type EditText 650");
			Assert.Contains("toast: 전류 값 등록 성공", phone.Send("dialog ok"));
			Assert.Equal("650", (string)Gw(b, IrMac)["ir_board_power_on_chk_value"]);
		});
	}

	[Fact]
	public void QrRegistrationAddsTheDialogsFields()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			Menu(phone, 0, "QR코드 등록");
			// The second text field takes the gateway MAC. The saved record also picks up the
			// controller's name.
			phone.Send("type EditText#2 " + Mac1);
			Assert.Contains("toast: QRCode 등록 성공", phone.Send("dialog ok"));
			var add = Sent(b, "QRCODE/ADD/").Single()["params"];
			Assert.Equal(Mac1, (string)add["mac"]);
			Assert.Equal("매장 제어기", (string)add["ctrl_name"]);
			// reg_serial is today's date in yyMMdd followed by "01", so the expected value is
			// built from the test machine's clock.
			Assert.Equal(DateTime.Now.ToString("yyMMdd") + "01", (string)add["reg_serial"]);
		});
	}

	[Fact]
	public void GatewayUnitsAreControlledByTapAndEditedByLongPress()
	{
		With(b =>
		{
			using var phone = Gateways(b, "setup01");
			// Row 1's unit grid opens as Gateway.ListUnit.
			var grid = Menu(phone, 1, "제어 장치 목록");
			Assert.Contains("[PelteLin.SubActivity.Gateway.ListUnit]", grid);
			// each sensor card shows its own reading
			string Caption(string name) => System.Text.RegularExpressions.Regex.Match(grid, "\"" + name + "\"[^#]*?txtActionView_grouplist TextView: \"([^\"]*)\"").Groups[1].Value;
			Assert.Equal(("23.1℃", "35.2％", "5.2A", "-5.5℃", "24.5℃"), (Caption("환경 온습도"), Caption("토양 센서"), Caption("전류 센서"), Caption("디지털 온도 조절기"), Caption("온습도 조절기")));
			// A thermostat card opens its settings screen instead of sending a command.
			Assert.Contains("* open SettingFOX_2001FR_Main", phone.Send("item recyclerView " + WidgetTests.Row(grid, "냉동 온도 조절기")));
			phone.Send("back");
			phone.Send("item recyclerView " + WidgetTests.Row(grid, "창고 조명"));
			// Tapping a relay unit switches it on, which shows up in the backend's units table as
			// relay_state "1".
			lock (b.Gate) Assert.Equal("1", (string)b.Tables["units"].First(u => (string)u["mac_address"] == Mac2 && (string)u["device_name"] == "창고 조명")["relay_state"]);
			// A long press followed by 수정 opens the unit editor and reloads the group's unit list.
			phone.Send("long recyclerView 0");
			Assert.Contains("* open Add", phone.Send("dialog 수정"));
			Assert.NotEmpty(Sent(b, "GROUP/VIEW_LIST_UNIT/"));
		});
	}

	[Fact]
	public void LogicListShowsTheGatewaysRules()
	{
		With(b =>
		{
			using var phone = Gateways(b);
			// The logic list shows the gateway's rules with their step titles and actions.
			var rules = Menu(phone, 0, "자동 동작 목록");
			Assert.Contains("[PelteLin.SubActivity.Logic.LogicList]", rules);
			Assert.Contains("txtTitle TextView: \"1 Step != 1 문 열림 조명\"", rules);
			Assert.Contains("매장 조명 켜짐", rules);
			Assert.Contains("STEP = 2", rules);
		});
	}
}
