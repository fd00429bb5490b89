using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The home-screen widget: placing it (ActionConfigure2), tapping it (ActionWidget), its popups and the date gate.</summary>
[Collection("phone")]
public class WidgetTests
{
	/// <summary>Logs in, goes home and places a widget for each named unit of the configure list; returns the phone.</summary>
	static Phone Place(Backend b, params string[] units)
	{
		// Each pass opens the configure list again, because a long press on a row places the
		// widget and returns to the home screen.
		var phone = StartTests.LogIn(b);
		Assert.Contains("(home screen)", phone.Send("home"));
		foreach (var unit in units)
		{
			var list = phone.Send("widget add");
			Assert.Contains("[PelteLin.Widget.ActionConfigure2]", list);
			phone.Send("long mListRecyclerView " + Row(list, unit));
		}
		return phone;
	}

	/// <summary>The index of the list row that shows NAME.</summary>
	internal static int Row(string screen, string name)
	{
		// Stays -1 until a "#n" marker line is seen, so a name that appears above the first marker
		// never matches.
		int row = -1;
		foreach (var line in screen.Split('\n'))
		{
			var t = line.Trim();
			// A trimmed line such as "#2" sets the current row to 2, and later lines belong to
			// that row until the next marker.
			if (t.StartsWith('#') && int.TryParse(t.Substring(1), out var n)) row = n;
			// Matches the name in quotes, so "매장 조명" does not match a longer title like "매장 조명 2";
			// the first row that holds it wins.
			if (row >= 0 && t.Contains("\"" + name + "\"")) return row;
		}
		throw new InvalidOperationException("no row " + name);
	}

	/// <summary>
	/// Formats each command as "command num value" and trims it, so a command with no number or
	/// value ends up as just "OPEN" rather than "OPEN  ".
	/// </summary>
	static List<string> Sent(Backend b) { lock (b.Gate) return b.Commands.Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}".Trim()).ToList(); }
	static List<string> Paths(Backend b) { lock (b.Gate) return b.Requests.Select(r => (string)r["path"]).ToList(); }

	[Fact]
	public void ConfigureSavesTheUnitAndTheWidgetShowsIt()
	{
		var b = Backend.Start();
		try
		{
			using var phone = StartTests.LogIn(b);
			phone.Send("home");
			var list = phone.Send("widget add");
			Assert.Contains("cbEventUserList Spinner: \"test01(강남점 점주)\"", list);
			Assert.Contains("txt_title_left TextView: \"매장 조명\"", list);
			phone.Send("tap mSortBtnLayout");
			var desc = phone.Send("menu menu_sort_addr_desc");
			Assert.Matches("IR 수신기[\\s\\S]*릴레이 모듈 2[\\s\\S]*환풍기[\\s\\S]*매장 조명", desc);
			phone.Send("tap mSortBtnLayout");
			phone.Send("menu menu_sort_addr_asc");
			Assert.Contains("toast: 추가할 위젯을 길게 누르세요.", phone.Send("item mListRecyclerView 0"));
			var home = phone.Send("long mListRecyclerView 0");
			Assert.Contains("(home screen)", home);
			Assert.Contains("widget_title_refresh: 매장 조명 [tap]", home);
			Assert.Contains("widget_body_unit485: 켜짐 [tap]", home);
			// A key that is missing from the preferences interpolates as empty, which is why func
			// and reg_addr show as "||" at the end.
			var prefs = JObject.Parse(phone.Preferences);
			Assert.Equal("RELAY|1|00.1A.2B.3C.4D.01||", $"{prefs["widget_unit_type_1"]}|{prefs["widget_key_1"]}|{prefs["widget_mac_address_1"]}|{prefs["widget_func_1"]}|{prefs["widget_reg_addr_1"]}");
			// Leaving the configure screen without a choice places nothing.
			phone.Send("widget add");
			// Leaving by the left menu must not add a second widget to the home screen.
			Assert.DoesNotContain("[widget 2", phone.Send("tap mMenuLeft"));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void TapSendsTheUnitsCommandThenRedraws()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Place(b, "매장 조명", "에어컨 전원", "냉난방기", "위치이동기");
			Assert.Contains("widget_waitprogress_bar", phone.Send("widget tap widget_body_unit485 1"));
			for (int i = 2; i <= 4; i++) phone.Send("widget tap widget_body_unit485 " + i);
			// Widgets 1 to 4 were tapped in order, so each unit's command appears in the same
			// order as its placement.
			Assert.Equal(["SET_IO 1 0", "SEND_IR 1001 1", "CTRL_485 2,6,1 1", "OPEN"], Sent(b));
			// The wait lets the delayed redraw replace the progress bar with the new state.
			var home = phone.Send("wait 3500");
			Assert.Contains("widget_body_unit485: 꺼짐 [tap]", home);
			Assert.DoesNotContain("widget_waitprogress_bar", home);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ConfirmedUnitAsksFirstAndCancelSendsNothing()
	{
		var b = Backend.Start();
		try
		{
			// Turning on confirmation for relay 1 before placing makes a tap open a confirmation
			// popup instead of sending at once.
			b.Handle("POST", "RELAY/UPDATE/", "user_id=test01&mac_address=00.1A.2B.3C.4D.01&relay_seq=1&use_confirm=Y");
			using var phone = Place(b, "매장 조명");
			var ask = phone.Send("widget tap widget_body_unit485");
			Assert.Contains("[PelteLin.Widget.PopupDialog]", ask);
			Assert.Contains("message: 매장 조명의 꺼짐 하시겠습니까?", ask);
			phone.Send("dialog ok");
			var home = phone.Send("wait 1500");
			Assert.Contains("(home screen)", home);
			Assert.Contains("widget_body_unit485: 꺼짐 [tap]", home);
			// Only the confirmed tap reached the backend.
			Assert.Equal(["SET_IO 1 0"], Sent(b));
			Assert.Contains("message: 매장 조명의 켜짐 하시겠습니까?", phone.Send("widget tap widget_body_unit485"));
			phone.Send("dialog cancel");
			Assert.Contains("(home screen)", phone.Send("wait 500"));
			// The cancelled second tap added no command.
			Assert.Single(Sent(b));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ScheduleWidgetRunsItNowAfterTheConfirmation()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Place(b, "냉난방기 아침 가동");
			Assert.Contains("widget_body_unit485: 냉난방기 아침 가동 [tap]", phone.Send("screen"));
			Assert.Contains("message: 냉난방기 아침 가동의 실행 하시겠습니까?", phone.Send("widget tap widget_body_unit485"));
			phone.Send("dialog ok");
			Assert.Contains("(home screen)", phone.Send("wait 2500"));
			Assert.Equal(["SCHED_485 5001"], Sent(b));
			lock (b.Gate) Assert.Equal(1, b.Reg("00.1A.2B.3C.4D.01", "2", 1));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void AfterARestartATapActsForTheKeptUser()
	{
		var b = Backend.Start();
		try
		{
			string data;
			using (var phone = StartTests.LogIn(b, keep: true))
			{
				phone.Send("home");
				phone.Send("long mListRecyclerView " + Row(phone.Send("widget add"), "매장 조명"));
				// The data directory is kept so the restarted phone below reuses this session's
				// preferences and placed widget.
				data = phone.DataDir;
			}
			// The phone restarts to its home screen: the widget gets its update broadcast in a fresh process; nobody logs in.
			using var restarted = new Phone(b, data, new() { ["PHONE_BOOT"] = "home" });
			Assert.Contains("widget_title_refresh: 매장 조명 [tap]", restarted.Send("screen"));
			restarted.Send("widget tap widget_body_unit485");
			// The command carries the kept user's id even though no login happened in the
			// restarted process.
			lock (b.Gate) Assert.Equal(("SET_IO", "test01"), ((string)b.Commands.Last()["command"], (string)b.Commands.Last()["user_id"]));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void MotorPopupSendsUpAndLeavingRedrawsEveryWidget()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Place(b, "풍속", "창문 모터");
			var motor = phone.Send("widget tap widget_body_unit485 2");
			Assert.Contains("txt_title TextView: \"창문 모터 기기 제어\"", motor);
			phone.Send("tap btn_up");
			// Pressing up sends one command at once, before the popup is closed.
			Assert.Equal(["CTRL_485 3,6,1 1"], Sent(b));
			Assert.Contains("cbo_waittime Spinner: \"5\"", phone.Send("select cbo_waittime 5"));
			var home = phone.Send("tap menu_left");
			Assert.Contains("(home screen)", home);
			// Closing the motor popup also redraws widget 1, the wind-speed unit, and not only the
			// motor.
			Assert.Contains("* widget 1 updated", home);
			Assert.Contains("widget_body_unit485: 3.5 m/s [tap]", home);
			Assert.Contains("widget_body_unit485:  상승 동작 중 [tap]", home);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void TitleRefreshesEveryWidgetButNotWhenTheServerDateDiffers()
	{
		var b = Backend.Start();
		try
		{
			using var phone = Place(b, "매장 조명", "매장 온도");
			var redraw = phone.Send("widget tap widget_title_refresh 1");
			Assert.Contains("* widget 1 updated", redraw);
			Assert.Contains("* widget 2 updated", redraw);
			// The backend's clock is moved a day ahead so its date no longer matches the phone's.
			b.Clock = TimeSpan.FromDays(1);
			// Counting first means the check below only looks at requests sent after the clock
			// moved.
			int before = Paths(b).Count;
			phone.Send("widget tap widget_title_refresh 1");
			phone.Send("widget tap widget_body_unit485 1");
			// With the dates apart, both taps only ask for the date and make no other request.
			Assert.All(Paths(b).Skip(before), p => Assert.EndsWith("CHECK/DATE_TIME/", p));
			Assert.Empty(Sent(b));
		}
		finally { b.Stop(); }
	}
}
