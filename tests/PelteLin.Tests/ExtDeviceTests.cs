using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Door-code devices: the list, QR registration, the device menu and the entry codes, each from the phone's start on its own backend.</summary>
[Collection("phone")]
public class ExtDeviceTests
{
	/// <summary>
	/// NewMac is the address the backend assigns to code PL-DOOR-0002, checked after registration.
	/// </summary>
	const string Mac1 = "00.1A.2B.3C.5E.01", Mac3 = "00.1A.2B.3C.5E.03", NewMac = "00.1A.2B.3C.5E.02";

	static void With(Action<Backend> job)
	{
		// A fresh backend per test. It is stopped in finally even when an assertion throws.
		var b = Backend.Start();
		try { job(b); } finally { b.Stop(); }
	}

	/// <summary>Logs in and opens ExtDevice.List from the main screen's menu.</summary>
	static Phone Devices(Backend b, string user = "test01")
	{
		return StartTests.Open(b, "출입통제기 관리", user);
	}

	/// <summary>
	/// Requests are copied under the Gate, because the phone may still be posting while assertions
	/// run.
	/// </summary>
	static List<JObject> Sent(Backend b, string ep) { lock (b.Gate) return b.Requests.Where(r => (string)r["path"] == ep).ToList(); }
	/// <summary>
	/// Deep clones under the Gate, so later saves cannot change rows an assertion is holding.
	/// </summary>
	static List<JObject> Rows(Backend b, string table) { lock (b.Gate) return b.T(table).Select(r => (JObject)r.DeepClone()).ToList(); }

	[Fact]
	public void ListShowsTheDevicesAndSavesTheDraggedOrder()
	{
		With(b =>
		{
			using var phone = Devices(b);
			var list = phone.Send("screen");
			Assert.Contains("txtGatewayName TextView: \"정문 출입통제기\"", list);
			Assert.Contains("txtGatewayValue TextView: \"SYVEDOR - v1.20\"", list);
			phone.Send("drag recyclerViewGateway 0 1");
			// Leaving the list is what sends the dragged order. Exactly one SET_GATEWAY_LIST
			// request is expected, with Mac3 first.
			phone.Send("back");
			Assert.Equal(new[] { Mac3, Mac1 }, Sent(b, "EXT_DEVICE/SET_GATEWAY_LIST/").Single()["data"].Select(d => (string)d["mac_address"]));
			Assert.Equal(new[] { Mac3, Mac1 }, Rows(b, "ext_devices").Select(r => (string)r["mac"]));
		});
	}

	[Fact]
	public void QrCodeRegistersTheDeviceAndTheMainScreenShowsItsGroup()
	{
		With(b =>
		{
			using var phone = Devices(b);
			Assert.Contains("btnInput Button: \"직접 입력\"", phone.Send("tap menu_right"));
			// A URL with a mac= query is scanned here and a bare code further down. Both reach the
			// name dialog, and the code after mac= becomes reg_serial.
			var name = phone.Send("scan https://qr.example/reg?mac=PL-DOOR-0002");
			Assert.Contains("title: 대시보드 이름 입력", name);
			Assert.Contains("EditText: \"후문\"", name);
			phone.Send("dialog ok");
			var main = phone.Send("wait 1500");
			Assert.Contains("[PelteLin.MainActivity]", main);
			Assert.Contains("cboGroup Spinner: \"후문\"", main);
			Assert.Equal("PL-DOOR-0002", (string)Sent(b, "GATEWAY/QRCODE_INFO/").Single()["params"]["reg_serial"]);
			Assert.Contains(Rows(b, "ext_devices"), r => (string)r["mac"] == NewMac && (string)r["controller_name"] == "후문 출입통제기");
		});
	}

	/// <summary>An unknown code (typed on the scanner's overlay) and a dashboard name already in use are refused.</summary>
	[Fact]
	public void QrCodeRefusesAnUnknownCodeAndAUsedName()
	{
		With(b =>
		{
			using var phone = Devices(b);
			phone.Send("tap menu_right");
			Assert.Contains("title: 제품 코드 입력", phone.Send("tap btnInput"));
			phone.Send("type EditText PL-NONE-9999");
			Assert.Contains("등록 할 수 없는 제품 코드 입니다.", phone.Send("dialog ok"));
			phone.Send("dialog ok");
			phone.Send("tap menu_right");
			phone.Send("scan PL-DOOR-0002");
			// "매장" is already a dashboard name, so it is refused. Cancelling afterwards must leave
			// ADD_QRCODE unsent.
			phone.Send("type EditText 매장");
			Assert.Contains("이미 사용 중인 대시보드 이름입니다.", phone.Send("dialog ok"));
			phone.Send("dialog ok");
			Assert.Contains("제품 등록이 취소되었습니다.", phone.Send("dialog cancel"));
			Assert.Empty(Sent(b, "EXT_DEVICE/ADD_QRCODE/"));
		});
	}

	[Fact]
	public void DeviceMenuReconnectsSetsTheManagerCodeAndOpensTheGatewayScreens()
	{
		With(b =>
		{
			using var phone = Devices(b);
			string Menu(string id) { phone.Send("item recyclerViewGateway 0 imgActionMenu"); return phone.Send("menu " + id); }
			Menu("menu_connect");
			phone.Send("type EditText 5678");
			Assert.Contains("대상 출입 통제기 재접속 요청", phone.Send("dialog ok"));
			Menu("menu_managerSetting");
			phone.Send("type EditText 4321");
			phone.Send("dialog ok");
			Assert.Contains("비밀번호를 설정하였습니다.", phone.Send("wait 2500"));
			phone.Send("dialog ok");
			// Each command log row shows its command, or its auth_code when the command is missing
			// or empty. The order is reconnect, then the 4321 manager code, then ADD_MANAGER_ID.
			lock (b.Gate) Assert.Equal(new[] { "EXT_DEVICE/COMMAND/ RECONNECT", "EXT_DEVICE/ADD_ID_MANAGER/ 4321", "EXT_DEVICE/COMMAND/ ADD_MANAGER_ID" },
				b.Commands.Where(c => (string)c["mac_address"] == Mac1).Select(c => c["path"] + " " + (c["command"] + "" != "" ? c["command"] : c["auth_code"])));
			Assert.Contains("edtControllerName EditText: \"정문 출입통제기\"", Menu("menu_edit"));
			phone.Send("type edtControllerName 정문 도어");
			Assert.Contains("txtGatewayName TextView: \"정문 도어\"", phone.Send("tap imgMenuRight"));
			Assert.Contains("txtControllerName TextView: \"정문 도어\"", Menu("menu_memo"));
			phone.Send("back");
			Assert.Contains("edtMacAddress EditText: \"" + Mac1 + "\"", Menu("menu_Funrun"));
			phone.Send("back");
			Assert.Contains("[PelteLin.SubActivity.ExtDevice.EnterManagement]", Menu("menu_ExitProgram"));
		});
	}

	[Fact]
	public void EntryCodesAddEditSetDelegateDeleteAndSaveTheDraggedOrder()
	{
		With(b =>
		{
			using var phone = Devices(b);
			phone.Send("item recyclerViewGateway 0 imgActionMenu");
			var codes = phone.Send("menu menu_ExitProgram");
			Assert.Contains("textView TextView: \"1004(잠시 열기)\"", codes);
			Assert.Contains("txtTitleLeft TextView: \"2024/03/01 ~ 2099/12/31\"", codes);
			// Row 0 holds the main code: delete is disabled and there is no delegate entry.
			var main = phone.Send("item cardView 0 imgActionMenu"); // the main code: no delete, no delegate entry
			Assert.Contains("1: 삭제 (disabled)", main);
			Assert.DoesNotContain("대리인", main);
			phone.Send("back");
			Assert.Contains("txtTitle TextView: \"사용자 등록\"", phone.Send("item cardView 2 imgActionAdd"));
			phone.Send("type edtAuthName 매니저");
			phone.Send("type edtAuthCode 7777");
			// Action index 3 shows as "잠김 모드". The from date defaults to today, as the next check
			// shows.
			phone.Send("select cboAuthAction 3");
			phone.Send("tap dtpTo");
			phone.Send("dialog 2030-01-31");
			var added = phone.Send("tap btnApply");
			Assert.Contains("textView TextView: \"7777(잠김 모드)\"", added);
			Assert.Contains("txtTitleLeft TextView: \"" + DateTime.Today.ToString("yyyy/MM/dd") + " ~ 2030/01/31\"", added);
			phone.Send("item cardView 2 imgActionMenu");
			var edit = phone.Send("menu update");
			Assert.Contains("dtpTo Button: \"2030-01-31\"", edit);
			phone.Send("type edtAuthCode 7878");
			Assert.Contains("textView TextView: \"7878(잠김 모드)\"", phone.Send("tap btnApply"));
			phone.Send("item cardView 1 imgActionMenu");
			phone.Send("menu delegate_set");
			phone.Send("tap btnApply");
			// delegate_set on row 1 marks code 2580 as manager "Y".
			Assert.Equal("Y", (string)Rows(b, "enter_auth").Single(r => (string)r["auth_code"] == "2580")["manager"]);
			phone.Send("item cardView 2 imgActionMenu");
			phone.Send("menu delete");
			var confirm = phone.Send("tap btnApply");
			Assert.Contains("매니저(7878) 출입 인증 번호를 삭제 하시겠습니까?", confirm);
			phone.Send("type EditText 5678");
			Assert.Contains("출입 인증 번호를 삭제하였습니다.", phone.Send("dialog ok"));
			// The drag is saved on the pull. Only 2 codes remain because 7878 was deleted.
			phone.Send("drag cardView 0 1");
			phone.Send("pull swipeRefreshLayout");
			Assert.Equal(new[] { "2580", "1004" }, Rows(b, "enter_auth").Select(r => (string)r["auth_code"]));
			Assert.Equal(2, Sent(b, "EXT_DEVICE/SET_ENTER_AUTH_LIST/").Single()["data"].Count());
		});
	}
}
