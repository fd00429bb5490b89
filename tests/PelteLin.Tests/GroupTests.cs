/*
 * Covers the group list screen and the main screen's edit mode, where units, schedules and cameras
 * are placed into a group, all driven by the scripted phone. Tests that change groups run through
 * Own on a private backend that is stopped in finally. The refused-delete test uses the fixture's
 * shared backend, because its delete never reaches the server. Posted matches request paths by
 * suffix, and Rows reads one column of a backend table under the Gate lock with Backend.S.
 * Assertions compare the returned screen dumps with the recorded request bodies and tables.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Groups: the list, add / rename / delete, and filling a group with units and cameras from the main screen's edit mode.</summary>
[Collection("phone")]
public class GroupTests(BackendFixture fixture)
{
	/// <summary>
	/// The shared backend is used only by the test that leaves it unchanged.
	/// </summary>
	readonly Backend mBackend = fixture.Backend;

	static List<JObject> Posted(Backend b, string ep)
	{
		// This is a suffix match, unlike the exact match in the other test classes, so any path
		// that ends in ep counts.
		lock (b.Gate) return b.Requests.Where(r => ((string)r["path"]).EndsWith(ep)).ToList();
	}

	static List<string> Rows(Backend b, string table, string key, Func<JObject, bool> where)
	{
		// Backend.S reads each row's key as a string. The order follows the table, which lets the
		// tests check the saved group order.
		lock (b.Gate) return b.Tables[table].Where(where).Select(r => Backend.S(r, key)).ToList();
	}

	/// <summary>Runs a test on a backend of its own (the test changes the groups).</summary>
	static void Own(Action<Backend> test)
	{
		var b = Backend.Start();
		try { test(b); }
		finally { b.Stop(); }
	}

	[Fact]
	public void GroupListShowsTheCardsAndSavesTheDraggedOrderOnLeaving() => Own(b =>
	{
		using var phone = StartTests.LogIn(b);
		// The side menu leads to the group list.
		phone.Send("tap menu_left");
		var list = phone.Send("menu menu_main_group");
		Assert.Contains("[PelteLin.SubActivity.Group.List]", list);
		// The groups are listed in their stored order, 매장 before 창고.
		Assert.True(list.IndexOf("\"매장\"") < list.IndexOf("\"창고\""));
		Assert.Single(Posted(b, "GROUP/LIST_DEVICE_TYPE_COUNT/"));
		phone.Send("drag recyclerView 0 1");
		// Leaving the screen is what saves the dragged order, and the main spinner shows the new
		// order straight away.
		var main = phone.Send("back");
		Assert.Contains(") 0: 창고", main);
		Assert.Contains(") 1: 매장", main);
		Assert.Equal(["2", "1"], Posted(b, "GROUP/SET_GROUP_LIST/").Last()["data"].Select(r => (string)r["group_id"]));
		// The stored table order follows the save, so group 2 now comes first for test01.
		Assert.Equal(["2", "1"], Rows(b, "groups", "group_id", g => Backend.S(g, "user_id") == "test01"));
	});

	[Fact]
	public void GroupsAreAddedRenamedDeletedOneAndSeveralAndTheMainSpinnerFollows() => Own(b =>
	{
		using var phone = StartTests.LogIn(b);
		phone.Send("tap menu_left");
		phone.Send("menu menu_main_group");
		foreach (var name in new[] { "A1", "A2" })
		{
			// On this screen, btn_qr opens the add dialog.
			Assert.Contains("\"대시보드 추가\"", phone.Send("tap btn_qr"));
			phone.Send("type edtGroupName " + name);
			Assert.Contains("toast: 그룹을 등록하였습니다.", phone.Send("tap btnMenuRight"));
		}
		var added = (JObject)Posted(b, "GROUP/ADD/")[0]["params"];
		// The two new groups get addr 3 and 4 in turn, after the two existing groups. The rename
		// below keeps A2's 4.
		Assert.Equal(("3", "A1"), ((string)added["addr"], (string)added["group_name"]));

		// Row 3 is A2, the fourth card after the two existing groups and A1.
		phone.Send("item recyclerView 3 imgAction_menu");
		Assert.Contains("edtGroupName EditText: \"A2\"", phone.Send("dialog 수정"));
		phone.Send("type edtGroupName B2");
		Assert.Contains("txtView_name TextView: \"B2\"", phone.Send("tap btnMenuRight"));
		var update = (JObject)Posted(b, "GROUP/UPDATE/").Single()["params"];
		Assert.Equal("4", (string)update["addr"]);

		phone.Send("item recyclerView 0 imgAction_menu");
		phone.Send("dialog 삭제");
		// The delete confirmation title shows the group's index and name.
		Assert.Contains("title: 1  :  매장", phone.Send("tap btnMenuRight"));
		phone.Send("type EditText 5678");
		Assert.Contains("toast: 그룹을 삭제하였습니다.", phone.Send("dialog ok"));

		phone.Send("item recyclerView 0 imgAction_menu");
		// 순서 변경 switches the list to multi-select mode. Here btn_qr deletes the ticked rows after
		// the phone digits.
		phone.Send("dialog 순서 변경");
		// After 매장 was deleted, rows 1 and 2 are A1 and B2.
		phone.Send("item recyclerView 1 checkBox_selected");
		phone.Send("item recyclerView 2 checkBox_selected");
		phone.Send("tap btn_qr");
		phone.Send("type EditText 5678");
		Assert.Contains("toast: 그룹 정보를 성공적으로 제거 하였습니다.", phone.Send("dialog ok"));
		Assert.Equal(["A1", "B2"], Posted(b, "GROUP/DEL_GROUP_LIST/").Single()["data"].Select(r => (string)r["group_name"]));
		// Only group 2 (창고) is left for test01.
		Assert.Equal(["2"], Rows(b, "groups", "group_id", g => Backend.S(g, "user_id") == "test01"));

		var main = phone.Send("back");
		Assert.Contains("cboGroup Spinner: \"창고\"", main);
		// The main spinner now holds a single group, so no "1: " entry remains.
		Assert.DoesNotContain("1: ", main);
	});

	[Fact]
	public void WrongPhoneDigitsRefuseTheDelete()
	{
		// Runs on the shared backend, which stays unchanged because the delete is refused.
		using var phone = StartTests.LogIn(mBackend);
		phone.Send("tap menu_left");
		phone.Send("menu menu_main_group");
		phone.Send("item recyclerView 0 imgAction_menu");
		phone.Send("dialog 삭제");
		phone.Send("tap btnMenuRight");
		phone.Send("type EditText 1111");
		Assert.Contains("message: 전화번호가 틀립니다.", phone.Send("dialog ok"));
		Assert.Empty(Posted(mBackend, "GROUP/DELETE/"));
	}

	[Fact]
	public void EditModePlacesTheTickedUnitsNotYetInTheGroup() => Own(b =>
	{
		lock (b.Gate)
		{
			// Shapes the data so that 간판 and 환풍기 are no longer in group 1, and three other units
			// disappear. This leaves the picker with exactly these two units and the schedule.
			b.Tables["group_units"].RemoveAll(m => Backend.S(m, "group_id") == "1" && Backend.S(m, "device_name") is "간판" or "환풍기");
			b.Tables["units"].RemoveAll(u => Backend.S(u, "device_name") is "창문 모터" or "풍향계" or "에어컨 전원");
		}
		using var phone = StartTests.LogIn(b);
		phone.Send("tap menu_left");
		var edit = phone.Send("menu menu_main_edit");
		Assert.Contains("빈 공간", edit);
		// The last row of the grid is the add cell, so its index is the item count minus one.
		int items = int.Parse(System.Text.RegularExpressions.Regex.Match(edit, @"home_recyclerview_group_list RecyclerView: (\d+) items").Groups[1].Value);
		Assert.Contains("1: CCTV 배치", phone.Send($"item home_recyclerview_group_list {items - 1} imgActionAdd"));
		// Dialog option 0 places control units, and option 1 places cameras.
		var pick = phone.Send("dialog 0");
		Assert.Contains("[매장]에 배치할 제어 장치 선택", pick);
		Assert.Contains("recycler_control RecyclerView: 3 items", pick); // and the gateway's schedule not in the group
		// By default the units are listed in ascending name order, and the sort menu reverses it.
		Assert.True(pick.IndexOf("\"간판\"") < pick.IndexOf("\"환풍기\""));
		phone.Send("tap btnSortMenu");
		var sorted = phone.Send("menu itemSortNameDesc");
		Assert.True(sorted.IndexOf("\"환풍기\"") < sorted.IndexOf("\"간판\""));
		// After the descending sort, rows 0 and 2 are 환풍기 and 간판, and they are ticked in that
		// order.
		phone.Send("item recycler_control 0 chk_selected");
		phone.Send("item recycler_control 2 chk_selected");
		// Saving returns to the main screen, and the placeholder card is gone.
		var main = phone.Send("tap menu_right");
		Assert.Contains("[PelteLin.MainActivity]", main);
		Assert.Contains("RecyclerView: 20 items", main);
		Assert.True(main.IndexOf("\"냉난방기\"") < main.IndexOf("\"환풍기\"") && main.IndexOf("\"환풍기\"") < main.IndexOf("\"간판\""));
		Assert.DoesNotContain("빈 공간", main);
		var set = Posted(b, "GROUP/SET_GROUP_UNIT_LIST/").Single()["data"];
		Assert.Equal(18, set.Count());
		var add = Posted(b, "GROUP/ADD_GROUP_UNIT_LIST/").Single()["data"];
		// New memberships are added in tick order, each with group 1.
		Assert.Equal(["환풍기:1", "간판:1"], add.Select(r => $"{r["device_name"]}:{r["group_id"]}"));
	});

	[Fact]
	public void EditModePlacesAScheduleWhoseCardRunsIt() => Own(b =>
	{
		using var phone = StartTests.LogIn(b);
		phone.Send("select cboGroup 1");
		phone.Send("tap menu_left");
		var edit = phone.Send("menu menu_main_edit");
		// The regex finds the row number of the last '#n' marker before the final imgActionAdd,
		// which is the add cell of the group that the spinner selected.
		phone.Send("item home_recyclerview_group_list " + System.Text.RegularExpressions.Regex.Matches(edit[..edit.LastIndexOf("imgActionAdd")], @"#(\d+)").Last().Groups[1].Value + " imgActionAdd");
		var pick = phone.Send("dialog 0");
		// The picker shows a schedule with its repeat time instead of a reading.
		Assert.Contains("text_view TextView: \"매일 18:00\"", pick);
		phone.Send("item recycler_control " + WidgetTests.Row(pick, "간판 켜기") + " chk_selected");
		// Tapping the placed schedule card runs the schedule immediately.
		phone.Send("item home_recyclerview_group_list " + WidgetTests.Row(phone.Send("tap menu_right"), "간판 켜기"));
		phone.Send("wait 2500");
		Assert.Equal("2024-03-01 12:10:01", (string)Posted(b, "SCHEDULE/RELAY_IMMEDIATELY/").Single()["params"]["create_time"]);
		// Running the schedule switches 간판's relay on in the backend.
		Assert.Equal(["1"], Rows(b, "units", "relay_state", u => Backend.S(u, "device_name") == "간판"));
	});

	[Fact]
	public void EditModePlacesTheCamerasInTickOrderAndRefreshShowsNewOnes() => Own(b =>
	{
		using var phone = StartTests.LogIn(b);
		phone.Send("tap menu_left");
		var edit = phone.Send("menu menu_main_edit");
		int items = int.Parse(System.Text.RegularExpressions.Regex.Match(edit, @"home_recyclerview_group_list RecyclerView: (\d+) items").Groups[1].Value);
		phone.Send($"item home_recyclerview_group_list {items - 1} imgActionAdd");
		var pick = phone.Send("dialog 1");
		Assert.Contains("[매장]에 보여줄 CCTV 선택", pick);
		// The camera already in the group starts ticked, with order 1.
		Assert.Contains("checkSelected CheckBox: [x]\n        txtOrder TextView: \"1\"\n        txtCCTVName TextView: \"매장 입구\"", pick);
		Assert.Contains("checkSelected CheckBox: [ ]\n        txtCCTVName TextView: \"창고 내부\"", pick);

		// A camera added straight into the backend table shows up only after the pull refresh.
		lock (b.Gate) b.Tables["cctvs"].Add(b.Complete("cctvs", new JObject { ["user_id"] = "test01", ["cr_time"] = "2024-03-02 09:00:00", ["cctv_name"] = "주차장", ["cctv_address"] = "127.0.0.1" }));
		Assert.Contains("\"주차장\"", phone.Send("pull swipeRefreshLayout"));
		// Row 0 (매장 입구) is unticked, then row 2 (주차장) is ticked and gets 1, then row 0 is ticked
		// again and gets 2. Row 1 (창고 내부) is ticked next and gets 3.
		foreach (var row in new[] { 0, 2, 0 }) phone.Send($"item recyclerViewCCTV {row} checkSelected");
		var ticked = phone.Send("item recyclerViewCCTV 1 checkSelected");
		Assert.Contains("txtOrder TextView: \"3\"\n        txtCCTVName TextView: \"창고 내부\"", ticked);
		Assert.Contains("txtOrder TextView: \"1\"\n        txtCCTVName TextView: \"주차장\"", ticked);
		phone.Send("tap btnMenuRight");
		// cctv_seq carries the tick order, not the row order.
		Assert.Equal(["매장 입구:2", "창고 내부:3", "주차장:1"], Posted(b, "GROUP/ADD_GROUP_CCTV_LIST/").Single()["data"].Select(r => $"{r["cctv_name"]}:{r["cctv_seq"]}"));
		var strip = phone.Send("wait 1500");
		Assert.Contains("home_recyclerview_cctv_group RecyclerView: 3 items", strip);
		// The camera strip on the main screen is sorted by that sequence.
		Assert.True(strip.IndexOf("\"주차장\"") < strip.IndexOf("\"매장 입구\"") && strip.IndexOf("\"매장 입구\"") < strip.IndexOf("\"창고 내부\""));

		// A save that fails (the backend is gone) says so and keeps the screen with its ticks.
		phone.Send("tap menu_left");
		phone.Send("menu menu_main_edit");
		phone.Send($"item home_recyclerview_group_list {items - 1} imgActionAdd");
		phone.Send("dialog 1");
		// Stopping the backend makes the next save fail.
		b.Stop();
		var failed = phone.Send("tap btnMenuRight");
		Assert.Contains("message: CCTV 배치에 실패하였습니다.", failed);
		Assert.Contains("[PelteLin.SubActivity.Group.AddGroupCCTV]", failed);
		// The failed save keeps the page open with the saved ticks, so 창고 내부 still shows 3.
		Assert.Contains("checkSelected CheckBox: [x]\n        txtOrder TextView: \"3\"\n        txtCCTVName TextView: \"창고 내부\"", failed);
	});
}
