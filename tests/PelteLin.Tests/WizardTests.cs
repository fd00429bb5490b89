using System.Text;
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The gateway set-up wizards against the board and backend stand-ins, each from the phone's start on its own backend.</summary>
[Collection("phone")]
public class WizardTests
{
	/// <summary>The board's own loopback address (the code fixes port 4000), so no other run's board answers.</summary>
	const string BoardIp = "127.0.0.6";
	/// <summary>
	/// A scripted scan of three networks separated by ";", each one given as name, MAC and two
	/// numbers joined by "|"; the last board is picked with row 1.
	/// </summary>
	const string TwoBoards = "PelteLin-Shop|11:22:33:44:55:66|2437|-45;RMPW-0A1B2C_7|66:55:44:33:22:11|2412|-40;RMPW-0D0E0F_5|66:55:44:33:22:12|2462|-60";

	static void With(Action<Backend> job)
	{
		var b = Backend.Start();
		try { job(b); } finally { b.Stop(); }
	}

	/// <summary>Logs in as test01 and picks the main menu's ENTRY.</summary>
	static Phone Open(Backend b, string entry, string wifi = null)
	{
		var settings = new Dictionary<string, string> { ["REMOTESHOP_BOARD_IP"] = BoardIp };
		if (wifi != null) settings["PHONE_WIFI"] = wifi;
		return StartTests.Open(b, entry, settings: settings);
	}

	/// <summary>Waits until the phone has printed TEXT (scans and the board's pauses run off the UI queue); returns what it printed.</summary>
	static string Until(Phone phone, string text, string so = "")
	{
		// Output already passed in through so counts, so no wait is sent when the text is there;
		// otherwise it sends up to 60 "wait 500" commands and gathers what they print.
		for (int i = 0; i < 60 && !so.Contains(text); i++) so += phone.Send("wait 500");
		Assert.Contains(text, so);
		return so;
	}

	/// <summary>The internet page: Wi-Fi, the shop network and its password.</summary>
	static string ShopWifi(Phone phone, string radio)
	{
		// Checking the radio starts the scan, and the shop network then takes row 0 of the list.
		var scan = Until(phone, "PelteLin-Shop (11:22:33:44:55:66)", phone.Send("check " + radio));
		phone.Send("item lvwWifi 0");
		phone.Send("type edtWifiPassword shop1234");
		return scan;
	}

	/// <summary>The board page: picks row ROW, joins its network in the Wi-Fi settings, sends the set-up and goes back to the shop network.</summary>
	static string SetUp(Phone phone, string ssid, int row = 0)
	{
		phone.Send($"item lvwWifi {row}");
		Assert.Contains("title: Wi-Fi", phone.Send("tap btn_next"));
		// The Wi-Fi settings screen is answered with the network to join, and the later dialog
		// answer rejoins the shop network.
		phone.Send("dialog " + ssid);
		var sent = Until(phone, "INTERNET_CONNECTIVITY", phone.Send("tap btn_next"));
		phone.Send("dialog PelteLin-Shop");
		return sent;
	}

	/// <summary>
	/// Locks the board's Received list itself, not the backend's Gate.
	/// </summary>
	static List<string> Got(Backend b) { lock (b.Board.Received) return b.Board.Received.ToList(); }
	static List<JObject> Sent(Backend b, string ep) { lock (b.Gate) return b.Requests.Where(r => (string)r["path"] == ep).ToList(); }

	[Fact]
	public void AddWizardSetsUpTheBoardOverTcpAndRegistersIt()
	{
		With(b =>
		{
			b.StartBoard(4000, BoardIp);
			using var phone = Open(b, "게이트웨이 관리");
			Assert.Contains("webView WebView: https://www.shop-portal.example/remoteshop/WebView/AddReady/", phone.Send("tap btnMenuRight"));
			phone.Send("tap btn_next");
			var scan = ShopWifi(phone, "radSetupApp");
			// The shop-network list leaves out 5G entries and board networks, which only show on
			// the next page.
			Assert.DoesNotContain("5G", scan);
			Assert.DoesNotContain("RMPW", scan);
			Assert.Contains("RMPW-0A1B2C_7 (66:55:44:33:22:11)", phone.Send("tap btn_next"));
			Assert.Contains("\"SSID_PASSWORD\": \"shop1234\"", phone.Preferences);
			Assert.Contains("toast: 보드에 WiFi 접속 정보를 전달하였습니다.", SetUp(phone, "RMPW-0A1B2C_7"));
			// The settings line is sent first, then RSET.
			Assert.Equal(new[] { "APIF SSID=PelteLin-Shop PWD=shop1234 TARGET_DOMAIN=remotecounter.example NET_TYPE=W DHCP=Y", "RSET" }, Got(b));
			Until(phone, "기기 등록이 정상적으로 완료 되었습니다.");
			Assert.Contains("txtGatewayName TextView: \"4433\"", phone.Send("dialog ok"));
			var ip = (JObject)Sent(b, "INFO/REMOTEIP/").Last()["params"];
			Assert.Equal("test01", (string)ip["user_id"]);
			Assert.Equal(10, ip.Count); // the auth keys only, none left from an earlier request
			// The colon MAC from the scan, 66:55:44:33:22:11, is sent with dots as
			// 66.55.44.33.22.11.
			Assert.Equal("66.55.44.33.22.11", (string)Sent(b, "GATEWAY/SEARCH_CONTROLLER/").Last()["params"]["install_mac"]);
			JObject gw;
			lock (b.Gate) gw = b.Gw("66.55.44.33.22.11");
			Assert.Equal(("1", "4433", "W", "PelteLin-Shop"), ((string)gw["store_id"], (string)gw["controller_name"], (string)gw["net_type"], (string)gw["wifi_ssid"]));
			Assert.NotEqual("", (string)gw["install_address"]);
		});
	}

	[Fact]
	public void NetworkSettingSendsTheStaticAddressAndWaitsForTheBoard()
	{
		With(b =>
		{
			b.StartBoard(4000, BoardIp);
			using var phone = Open(b, "네트워크 설정");
			Assert.Contains("https://www.shop-service.example/remoteshop/WebView/AddReady/", phone.Send("screen"));
			phone.Send("tap btn_next_AddLincensFragment2");
			ShopWifi(phone, "radWifi");
			Assert.Contains("* vibrate", phone.Send("tap btn_next"));
			phone.Send("check radManual");
			foreach (var t in new[] { "edtIPAddress 192.168.0.50", "edtSubnetMask 255.255.255.0", "edtGateway 192.168.0.1", "edtDNSServer 192.168.0.2" }) phone.Send("type " + t);
			Assert.Contains("RMPW-0A1B2C_7", phone.Send("tap btn_next"));
			SetUp(phone, "RMPW-0A1B2C_7");
			// Manual addressing switches the line to DHCP=N and appends the four typed addresses.
			Assert.Equal(new[] { "APIF SSID=PelteLin-Shop PWD=shop1234 TARGET_DOMAIN=device-gateway.example NET_TYPE=W DHCP=N MY_IP=192.168.0.50 MY_GW=192.168.0.1 MY_DNS=192.168.0.2 MY_MASK=255.255.255.0", "RSET" }, Got(b));
			Until(phone, "인터넷 정보가 정상적으로 등록 되었습니다.");
			Assert.Contains("[PelteLin.MainActivity]", phone.Send("dialog ok"));
			Assert.Contains("\"IP_ADDRESS\": \"192.168.0.50\"", phone.Preferences);
			// This wizard saves the address but registers no gateway.
			Assert.Empty(Sent(b, "GATEWAY/ADD/"));
		});
	}

	[Fact]
	public void ApifCarriesDhcpForAWiredBoardAndOnlyTheNetworkBelowBoard7()
	{
		With(b =>
		{
			b.StartBoard(4000, BoardIp);
			using var phone = Open(b, "네트워크 설정", TwoBoards);
			phone.Send("tap btn_next_AddLincensFragment2");
			phone.Send("tap btn_next");
			// This first pass skips the shop-Wi-Fi page, so the board gets an empty SSID, the
			// default password, NET_TYPE=E and DHCP=Y.
			Until(phone, "RMPW-0D0E0F_5", phone.Send("tap btn_next"));
			SetUp(phone, "RMPW-0A1B2C_7");
			Until(phone, "인터넷 정보가 정상적으로 등록 되었습니다.");
			phone.Send("dialog ok");
			phone.Send("tap menu_left");
			phone.Send("dialog 네트워크 설정");
			phone.Send("tap btn_next_AddLincensFragment2");
			ShopWifi(phone, "radWifi");
			phone.Send("tap btn_next");
			Until(phone, "RMPW-0D0E0F_5", phone.Send("tap btn_next"));
			// For the board on row 1, the settings line ends after TARGET_DOMAIN and carries no
			// NET_TYPE or DHCP.
			SetUp(phone, "RMPW-0D0E0F_5", 1);
			Assert.Equal(new[] { "APIF SSID= PWD=12345 TARGET_DOMAIN=device-gateway.example NET_TYPE=E DHCP=Y", "RSET",
				"APIF SSID=PelteLin-Shop PWD=shop1234 TARGET_DOMAIN=device-gateway.example", "RSET" }, Got(b));
		});
	}

	[Fact]
	public void ASilentBoardIsRetriedThenARefusalIsShownAndNotReset()
	{
		With(b =>
		{
			// No board is started yet, so nothing answers on port 4000 and the phone retries and
			// then fails.
			using var phone = Open(b, "게이트웨이 관리");
			phone.Send("tap btnMenuRight");
			phone.Send("tap btn_next");
			Until(phone, "RMPW-0A1B2C_7 (66", phone.Send("tap btn_next"));
			phone.Send("item lvwWifi 0");
			phone.Send("tap btn_next");
			phone.Send("dialog RMPW-0A1B2C_7");
			var silent = Until(phone, "게이트웨이 수동 접속", phone.Send("tap btn_next"));
			Assert.Contains("toast: 보드 접속 중 - 2", silent);
			Assert.Contains("toast: \"보드 WiFi 접속 정보 전달\"에 실패 하였습니다. [RMPW-0A1B2C_7]", silent);
			phone.Send("dialog ok");
			Assert.Contains("page 2 of 4", phone.Send("dialog cancel"));
			// Once started, the board answers with a refusal, which is shown as a toast.
			b.StartBoard(4000, BoardIp).Answer = "APIF_E BUSY";
			Until(phone, "toast: APIF_E BUSY", phone.Send("tap btn_next"));
			// After the refusal only the settings line was received, with no RSET after it.
			Assert.Equal(new[] { "APIF SSID= PWD=12345 TARGET_DOMAIN=remotecounter.example NET_TYPE=E DHCP=Y" }, Got(b));
			lock (b.Gate) Assert.Empty(b.T("standby"));
		});
	}
}
