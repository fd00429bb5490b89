/*
 * Exercises the history screens opened from the main menu: work history, phone alarm history, and
 * sensor data with both a chart and an event list. All of it runs against the fixture's shared
 * backend. Range sets a from/to pair through two date-picker dialogs. Export taps a send button,
 * types a mail address and confirms. LastPost returns the params of the latest request to a path,
 * so a test can check what the screen queried or mailed.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The histories from the main menu: work history, alarm history, sensor data (chart and event list), each from the phone's start.</summary>
[Collection("phone")]
public class HistoryTests(BackendFixture fixture)
{
	readonly Backend mBackend = fixture.Backend;

	/// <summary>
	/// The default ids belong to the sensor data screen, and the other screens pass their own.
	/// </summary>
	static string Range(Phone phone, string from, string to, string fromId = "btn_dtp_from", string toId = "btn_dtp_to")
	{
		phone.Send("tap " + fromId);
		phone.Send("dialog " + from);
		phone.Send("tap " + toId);
		return phone.Send("dialog " + to);
	}

	string Export(Phone phone, string button)
	{
		phone.Send("tap " + button);
		phone.Send("type EditText me@shop.kr");
		return phone.Send("dialog ok");
	}

	JObject LastPost(string path)
	{
		// Last throws InvalidOperationException if no request to that path was recorded.
		lock (mBackend.Gate) return (JObject)mBackend.Requests.Last(r => (string)r["path"] == path)["params"];
	}

	[Fact]
	public void WorkHistoryShowsTheCommandsSentFiltersByWorkTypeAndMailsThem()
	{
		// A command is posted straight to the backend first, so that today's work history has an
		// entry to show.
		mBackend.Handle("POST", "GATEWAY/COMMAND/", "user_id=test01&mac_address=00.1A.2B.3C.4D.01&command=SET_IO&command_num=4&command_value=1");
		using var phone = StartTests.Open(mBackend, "동작 내역 조회");
		var today = phone.Send("tap btn_Search");
		Assert.Contains("history_txtWork TextView: \"SET_IO 4 1\"", today);
		Assert.Contains("history_txtName TextView: \"test01\"", today);
		Assert.Contains("데이터를 보내는데 성공하였습니다.", Export(phone, "btn_Send"));
		// Mailing is recorded in the backend's mails table, along with the endpoint and the
		// address.
		lock (mBackend.Gate) Assert.Contains(mBackend.T("mails"), m => (string)m["path"] == "STORE/SEND_MANAGER_HISTORY/" && (string)m["send_mail"] == "me@shop.kr");
		phone.Send("dialog ok");

		// Work type index 1 filters alarms, which shows up below as work_type_condition "ALARM".
		phone.Send("select cbo_동작조건_동작종류 1");
		// With no alarms in the current range, the send is refused before any mail goes out.
		Assert.Contains("message: 보낼 내역이 없습니다.", Export(phone, "btn_Send"));
		phone.Send("dialog ok");
		Range(phone, "2024-02-15", "2024-03-05", "날짜_from", "날짜_to");
		// 2024-02-15 to 2024-03-05 spans more than 14 days, so the search is refused.
		Assert.Contains("toast: 최대 14일까지 조회 가능", phone.Send("tap btn_Search"));
		Range(phone, "2024-03-01", "2024-03-05", "날짜_from", "날짜_to");
		var alarms = phone.Send("tap btn_Search");
		Assert.Contains("recyclerView RecyclerView: 2 items", alarms);
		Assert.Contains("history_txtWork TextView: \"출입문 열림\"", alarms);
		// The last list request carries the chosen work type.
		Assert.Equal("ALARM", (string)LastPost("STORE/LIST_MANAGER_HISTORY/")["work_type_condition"]);
	}

	[Fact]
	public void AlarmHistoryListsTheStoresAlarmsOfTheRange()
	{
		using var phone = StartTests.Open(mBackend, "스마트폰 알림 내역");
		Range(phone, "2024-03-01", "2024-03-01", "날짜_from", "날짜_to");
		var list = phone.Send("tap btn_Search");
		Assert.Contains("recyclerView RecyclerView: 1 items", list);
		Assert.Contains("history_txtWork TextView: \"고온 알림\"", list);
		Assert.Contains("history_txtName TextView: \"매장 온도가 30℃를 넘었습니다.\"", list);
		// The query is made for store 1.
		Assert.Equal("1", (string)LastPost("STORE/LIST_ALARM_HISTORY/")["store_id"]);
	}

	[Fact]
	public void SensorDataChartsReadingsListsEventsAndMailsBoth()
	{
		using var phone = StartTests.Open(mBackend, "데이터 이력 조회");
		Range(phone, "2024-03-01", "2024-03-03");
		// The chart shows one daily average per day of the range.
		Assert.Contains("line_chart LineChart: 평균: 03/01=50, 03/02=51, 03/03=52", phone.Send("tap btn_search"));
		// Ticking chk_max adds a maximum series, which is listed before the average.
		Assert.Contains("최고: 03/01=55, 03/02=56, 03/03=57; 평균:", phone.Send("check chk_max"));
		Assert.Contains("데이터를 보내는데 성공하였습니다.", Export(phone, "btn_data_send"));
		phone.Send("dialog ok");
		var sent = LastPost("STORE/SEND_HISTORY_DATA/");
		Assert.Equal(("DAY", "72", "HM", "매장 습도(습도)"), ((string)sent["period_unit"], (string)sent["value_index"], (string)sent["value_type"], (string)sent["unit_name"]));

		// Unit index 2 is an input with event states, so the search shows an event list instead of
		// the chart.
		phone.Send("select cbo_unit 2");
		var events = phone.Send("tap btn_search");
		Assert.Contains("list_view RecyclerView: 2 items", events);
		Assert.True(events.IndexOf("\"닫힘\"") < events.IndexOf("\"열림\""));
		// The sort button toggles the direction and shows it in its text.
		var sorted = phone.Send("tap btn_sort_menu");
		Assert.Contains("btn_sort_menu TextView: \"이력 ↑\"", sorted);
		Assert.True(sorted.IndexOf("\"열림\"") < sorted.IndexOf("\"닫힘\""));
		Assert.Contains("데이터를 보내는데 성공하였습니다.", Export(phone, "btn_data_send"));
		Assert.Equal("DI", (string)LastPost("STORE/SEND_HISTORY_DATA2/")["value_type"]);
	}

	[Fact]
	public void SetupUserGetsTheWholeGatewayEntriesAndAnOverLongRangeIsTrimmedBeforeTheQuery()
	{
		using var phone = StartTests.Open(mBackend, "데이터 이력 조회", "setup01");
		var screen = Range(phone, "2024-02-20", "2024-03-03");
		// For setup01, the unit spinner starts at the whole-output entry.
		Assert.Contains("cbo_unit Spinner: \"전체(출력)\"", screen);
		Assert.Contains("( ) 0: 전체", screen);
		var list = phone.Send("tap btn_search");
		// Output queries are capped at 10 days. For 2024-02-20 to 2024-03-03, the start moves to
		// 2024-02-22, ten days before the end date (2024 is a leap year).
		Assert.Contains("toast: 출력 조회는 최대 10일까지 조회 가능", list);
		Assert.Contains("btn_dtp_from Button: \"2024-02-22\"", list);
		Assert.Contains("tv_list_item_name TextView: \"test01\"", list);
		var post = LastPost("STORE/LIST_HISTORY_DATA2/");
		// The trimmed start date is what gets queried, in yyyyMMdd form.
		Assert.Equal(("20240222", "OUT"), ((string)post["from"], (string)post["value_type"]));
	}
}
