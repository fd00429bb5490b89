/*
 * Drives the phone through the second rule form, in which one condition and several actions are
 * saved as event rows that share an event_group_id. Own starts a backend for each test on a given
 * firmware and seeds group 700 with rows 701 and 702 beside the original rule (key 1). The
 * firmware decides the endpoints: on "7.52" saves go to SET_UPDATE_LIST and deletes to DELETE,
 * while on "8.30" they go to SET_UPDATE_NEW_LIST and DELETE_NEW_GROUP. Backend state is read while
 * holding Gate, and each test stops its backend in a finally block.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Rule groups, second form (AutoList2, AutoAdd2: one condition, several actions), each from the phone's start.</summary>
[Collection("phone")]
public class RuleGroupTests
{
	/// <summary>
	/// The gateway address expected in the RECONNECT command after a group is saved.
	/// </summary>
	const string Mac = "00.1A.2B.3C.4D.01";

	/// <summary>A backend of its own on the given firmware, with group 700: two rows (the air conditioner's button for 3 s, the sign on: relay 2, the number of the air conditioner's unit too).</summary>
	static Backend Own(string firmware, Action<Backend> edit = null)
	{
		var b = Backend.Start();
		lock (b.Gate)
		{
			// Only the first gateway gets the firmware, and that is the one the phone opens on.
			b.Tables["gateways"][0]["firm_ver"] = firmware;
			foreach (var key in new[] { "701", "702" })
			{
				var r = (JObject)b.Tables["events"][0].DeepClone();
				// Both rows are cloned from the seeded rule and share the name, group 700 and
				// section ACTION. The list therefore shows two cards: the seeded rule and one for
				// the group.
				r["pos"] = r["schedule_key"] = key; r["action_name"] = "환풍기 그룹"; r["event_group_id"] = "700"; r["event_group_section"] = "ACTION";
				// Only 701 gets the button fields. 702 keeps the cloned action columns.
				if (key == "701") { r["action_type"] = "3"; r["action_num"] = "2"; r["action_value"] = "6"; r["action_value2"] = "794113"; r["action_reg_addr"] = "12"; r["action_reg_len"] = "1"; r["action_reg_value"] = "7681"; }
				b.Tables["events"].Add(r);
			}
			// The edit runs after the group rows exist and still inside the lock, so it can change
			// them too.
			edit?.Invoke(b);
		}
		return b;
	}

	static List<JObject> Calls(Backend b, string path)
	{
		lock (b.Gate) return b.Requests.Where(r => ((string)r["path"]).EndsWith(path)).ToList();
	}

	/// <summary>
	/// First throws when no row has the key, so the key must exist in the events table.
	/// </summary>
	static string Flag(Backend b, string key) { lock (b.Gate) return (string)b.Tables["events"].First(r => (string)r["schedule_key"] == key)["use_flag"]; }

	static Phone Open(Backend b, string user = "test01", string number = null)
	{
		// The entry name selects the second form. A given number is passed as PHONE_NUMBER.
		return StartTests.Open(b, "자동 동작 설정2", user, number == null ? null : new() { ["PHONE_NUMBER"] = number });
	}

	[Fact]
	public void GroupListShowsOneCardAGroupSwitchesTheGroupAndSavesTheOrder()
	{
		var b = Own("7.52");
		try
		{
			using var phone = Open(b, "setup01");
			Assert.Contains("mRecyclerView RecyclerView: 2 items", phone.Send("screen"));
			var found = phone.Send("type edtSearch ㅎㅍ");
			Assert.Contains("1 items", found);
			Assert.Contains("환풍기 그룹", found);
			Assert.Contains("2 items", phone.Send("type edtSearch"));

			phone.Send("item mRecyclerView 1 swUse");
			phone.Send("wait 3000");
			Assert.Single(Calls(b, "EVENT/UPDATE_USE_FLAG_GROUP/"));
			// One UPDATE_USE_FLAG_GROUP call turns off both rows of the group and leaves the
			// seeded rule on.
			Assert.Equal(("N", "N", "Y"), (Flag(b, "701"), Flag(b, "702"), Flag(b, "1")));

			phone.Send("drag mRecyclerView 0 1");
			Assert.Contains("자동 모드 추가", phone.Send("tap btnMenuRight"));
			Assert.Contains("[PelteLin.SubActivity.Mode.AutoAdd2]", phone.Send("menu mnuEvent"));
			// The switch used the group endpoint, so this plain call is the only one. The group is
			// listed under its first key, 701.
			var order = Assert.Single(Calls(b, "EVENT/UPDATE_USE_FLAG/"));
			Assert.Equal(["701", "1"], order["data"].Select(r => (string)r["schedule_key"]));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void AddingAGroupSavesOneRowPerActionAndListsIt()
	{
		var b = Own("7.52");
		try
		{
			using var phone = Open(b);
			phone.Send("tap btnMenuRight");
			phone.Send("select cboUnitConditionHow 1");
			phone.Send("type edtKeepSecond 5");
			phone.Send("select cboCycleMinute 1");
			var cycle = phone.Send("type edtCycleMinute 400");
			// 400 is above 360, so the toast appears and the cycle comment gets no blank number.
			Assert.Contains("toast: 0 - 360 사이의 값만 입력 가능합니다.", cycle);
			Assert.DoesNotContain("부터 분 마다", cycle);
			phone.Send("select cboCycleMinute 0");
			// Rows scrolled off and back are bound again on their recycled holders; a typed value still runs its check once.
			phone.Send("fling recyclerViewAction 7");
			phone.Send("fling recyclerViewAction 0");
			// Row 1 is the relay action and row 4 the button. The fling above scrolls past and
			// returns before they are set.
			phone.Send("item recyclerViewAction 1 cboCommand");
			phone.Send("dialog 켜짐");
			phone.Send("item recyclerViewAction 4 cboCommand");
			phone.Send("dialog 버튼 켜기");
			var keep = phone.Send("type edtUnitActionHowKeep 300");
			Assert.Contains("toast: 1 - 250 사이의 값만 입력 가능합니다.", keep);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(keep, "toast: 1 - 250"));
			phone.Send("type edtUnitActionHowKeep 30");
			phone.Send("type edtModeName 문 열리면 냉난방기");
			// Tapping imgViewMode shows the confirmation with the condition sentence.
			Assert.Contains("출입문(센서)가 열림 상태로 5초간 유지되면", phone.Send("tap imgViewMode"));
			phone.Send("dialog ok");
			var list = phone.Send("wait 4500");
			Assert.Contains("toast: 자동 동작 설정이 정상적으로 전달 되었습니다.", list);
			// The three cards are the seeded rule, group 700 and the new group.
			Assert.Contains("3 items", list);
			Assert.Contains("문 열리면 냉난방기", list);

			// old firmware: SET_UPDATE_LIST; one JSON row per action (a plain relay: its unit number and state), the group named by its first key
			var rows = Assert.Single(Calls(b, "EVENT/SET_UPDATE_LIST/"))["data"].Cast<JObject>().ToList();
			// Two actions were set, so two rows are sent.
			Assert.Equal(2, rows.Count);
			Assert.Equal(("2", "2", "1"), ((string)rows[0]["action_type"], (string)rows[0]["action_num"], (string)rows[0]["action_value"]));
			var row = rows[1];
			Assert.Equal(("3", "2", "1", "5", "ACTION"), ((string)row["action_type"], (string)row["action_num"], (string)row["order_type"], (string)row["order_keep_sec"], (string)row["event_group_section"]));
			Assert.All(rows, r => Assert.Equal((string)rows[0]["schedule_key"], (string)r["event_group_id"]));
			// The hold is kept in bits 8 to 15 of action_value2. For example, 30 stored there
			// gives 30 << 8 = 7680, and (7680 >> 8) & 0xff gives back 30.
			Assert.Equal(30, (int.Parse((string)row["action_value2"]) >> 8) & 0xff);
			// Firmware "7.52" must not use the new list endpoint.
			Assert.Empty(Calls(b, "EVENT/SET_UPDATE_NEW_LIST/"));
			lock (b.Gate) Assert.Contains(b.Commands, c => (string)c["command"] == "RECONNECT" && (string)c["mac_address"] == Mac);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void ACo2ThresholdIsSavedAsTyped()
	{
		var b = Own("7.52");
		try
		{
			using var phone = Open(b);
			phone.Send("tap btnMenuRight");
			// Index 5 is expected to be the CO2 unit, which is why the ppm label must appear.
			Assert.Contains("ppm", phone.Send("select cboUnitCondition 5"));
			phone.Send("type edtUnitConditionHow 1200");
			phone.Send("item recyclerViewAction 1 cboCommand");
			phone.Send("dialog 켜짐");
			phone.Send("type edtModeName 환기");
			phone.Send("tap imgViewMode");
			phone.Send("dialog ok");
			phone.Send("wait 4500");
			var row = (JObject)Assert.Single(Calls(b, "EVENT/SET_UPDATE_LIST/"))["data"][0];
			Assert.Equal("1200", (string)row["order_reg_val"]);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void CopyMakesANewGroupEditKeepsItsKeysAndDeleteTakesTheWholeGroup()
	{
		// On "8.30" the copy, the edit and the delete all go through the new endpoints.
		var b = Own("8.30");
		try
		{
			using var phone = Open(b);
			phone.Send("item mRecyclerView 1 imgActionMenu");
			var copy = phone.Send("dialog 복사");
			Assert.Contains("edtModeName EditText: \"환풍기 그룹\"", copy);
			// The copied form must show both seeded actions: the button with its hold of 30 and
			// the relay on.
			Assert.Contains("cboCommand Spinner: \"버튼 켜기\"", copy);
			Assert.Contains("edtUnitActionHowKeep EditText: \"30\"", copy);
			Assert.Contains("cboCommand Spinner: \"켜짐\"", copy);
			phone.Send("type edtModeName 환풍기 그룹 사본");
			phone.Send("tap imgViewMode");
			phone.Send("dialog ok");
			Assert.Contains("3 items", phone.Send("wait 4500"));
			// both actions come back: the relay (its unit number and state) and the button with its hold time
			var copied = Assert.Single(Calls(b, "EVENT/SET_UPDATE_NEW_LIST/"))["data"].Cast<JObject>().ToList();
			Assert.Equal(("2", "2", "1"), ((string)copied[0]["action_type"], (string)copied[0]["action_num"], (string)copied[0]["action_value"]));
			var saved = copied[1];
			// The copy gets new keys, and every row's group id is its own first key.
			Assert.NotEqual("701", (string)saved["schedule_key"]);
			Assert.All(copied, r => Assert.Equal((string)copied[0]["schedule_key"], (string)r["event_group_id"]));
			Assert.Equal(30, (int.Parse((string)saved["action_value2"]) >> 8) & 0xff);
			// The original group keeps its name, so the copy did not write over 701.
			lock (b.Gate) Assert.Equal("환풍기 그룹", (string)b.Tables["events"].First(r => (string)r["schedule_key"] == "701")["action_name"]);

			phone.Send("item mRecyclerView 1 imgActionMenu");
			Assert.Contains("자동 동작 설정 - 변경", phone.Send("dialog 수정"));
			// Opening the editor reloads the group's rows by asking EVENT/LIST for group 700.
			Assert.Contains(Calls(b, "EVENT/LIST/"), r => (string)r["params"]["event_group_id"] == "700");
			phone.Send("type edtModeName 환풍기 그룹 2");
			phone.Send("tap imgViewMode");
			phone.Send("dialog ok");
			phone.Send("wait 4500");
			// The copy sent the first SET_UPDATE_NEW_LIST call, so the edit is the last one.
			var edits = Calls(b, "EVENT/SET_UPDATE_NEW_LIST/").Last()["data"].Cast<JObject>().ToList();
			Assert.Equal(("702", "700", "2", "1"), ((string)edits[0]["schedule_key"], (string)edits[0]["event_group_id"], (string)edits[0]["action_num"], (string)edits[0]["action_value"]));
			var edit = edits[1];
			// The edit keeps keys 701 and 702 and group 700, and changes only the name.
			Assert.Equal(("701", "700", "환풍기 그룹 2", 30), ((string)edit["schedule_key"], (string)edit["event_group_id"], (string)edit["action_name"], (int.Parse((string)edit["action_value2"]) >> 8) & 0xff));

			phone.Send("item mRecyclerView 1 imgActionMenu");
			phone.Send("dialog 삭제");
			phone.Send("type EditText 5678");
			Assert.Contains("이벤트가 정상적으로 삭제 되었습니다.", phone.Send("dialog ok"));
			Assert.Equal("700", (string)Assert.Single(Calls(b, "EVENT/DELETE_NEW_GROUP/"))["params"]["event_group_id"]);
			lock (b.Gate) Assert.DoesNotContain(b.Tables["events"], r => (string)r["event_group_id"] == "700");
			// Counting the rows: seeded 1 + group 700's two + the copy's two = 5. Removing group
			// 700 leaves 3.
			lock (b.Gate) Assert.Equal(3, b.Tables["events"].Count);
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void OnOldFirmwareDeletingAGroupTakesAllItsRows()
	{
		var b = Own("7.52");
		try
		{
			using var phone = Open(b);
			phone.Send("item mRecyclerView 1 imgActionMenu");
			phone.Send("dialog 삭제");
			phone.Send("type EditText 5678");
			Assert.DoesNotContain("환풍기 그룹", phone.Send("dialog ok"));
			// On old firmware a single DELETE naming the first key, 701, is expected to remove
			// every row of group 700.
			Assert.Equal("701", (string)Assert.Single(Calls(b, "EVENT/DELETE/"))["params"]["schedule_key"]);
			lock (b.Gate) Assert.DoesNotContain(b.Tables["events"], r => (string)r["event_group_id"] == "700");
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void AnActionClearedInAnEditIsGone()
	{
		var b = Own("7.52");
		try
		{
			using var phone = Open(b);
			phone.Send("item mRecyclerView 1 imgActionMenu");
			phone.Send("dialog 수정");
			phone.Send("item recyclerViewAction 4 cboCommand");
			// Choosing "0" clears the button action, so after the save only 702 stays in the
			// group.
			phone.Send("dialog 0");
			phone.Send("tap imgViewMode");
			phone.Send("dialog ok");
			phone.Send("wait 4500");
			lock (b.Gate) Assert.Equal(["702"], b.Tables["events"].Where(r => (string)r["event_group_id"] == "700").Select(r => (string)r["schedule_key"]));
		}
		finally { b.Stop(); }
	}

	[Fact]
	public void AManagersGroupOpensReadOnlyForOthers()
	{
		// Every row, the seeded one included, is marked as a manager's.
		var b = Own("7.52", x => { foreach (var r in x.Tables["events"]) r["manager"] = "Y"; });
		try
		{
			using var phone = Open(b, number: "01055556666");
			var info = phone.Send("item mRecyclerView 1 imgActionMenu");
			Assert.True(info.Contains("[PelteLin.SubActivity.Mode.AutoAdd2]") && info.Contains("txtMenuTitle TextView: \"자동 동작 정보\""), info);
			// The read-only form refuses a save with the no-permission message. Its ok goes back
			// to AutoList2, and no save call is sent.
			Assert.Contains("데이터를 관리 할 수 있는 권한이 없습니다..", phone.Send("tap imgViewMode"));
			Assert.Contains("[PelteLin.SubActivity.Mode.AutoList2]", phone.Send("dialog ok"));
			Assert.Empty(Calls(b, "EVENT/SET_UPDATE_LIST/"));
		}
		finally { b.Stop(); }
	}
}
