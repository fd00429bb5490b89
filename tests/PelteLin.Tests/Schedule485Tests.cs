/*
 * Drives the app's RS-485 group schedule screens and the 485 command test through a Phone, then
 * checks both the screen text and what the Backend recorded. Each test runs inside On, which
 * starts a fresh Backend and stops it even when an assertion throws, so saved schedules, deleted
 * keys and sent commands from one test never reach another. Open logs in through StartTests.LogIn
 * and picks a main-menu entry. Sent and Cmds copy the backend's recorded requests and gateway
 * commands under its Gate lock. Save taps the right menu button, types the phone digits, confirms
 * and waits.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>RS-485 group schedules (Unit485.Schedule, ScheduleData2) and the 485 command test, each from the phone's start on a backend of its own.</summary>
[Collection("phone")]
public class Schedule485Tests
{
	/// <summary>Logs in and opens a main-menu entry by its title; returns the phone and what the main menu listed.</summary>
	static Phone Open(Backend b, string user, string entry, out string menu, string phoneNumber = null)
	{
		// A given phone number goes in as the PHONE_NUMBER setting, while null keeps LogIn's
		// defaults; this is how the same user is seen as manager on one phone and not on another.
		var phone = StartTests.LogIn(b, user: user, settings: phoneNumber == null ? null : new() { ["PHONE_NUMBER"] = phoneNumber });
		// The main menu's text is handed back through out so a test can check which entries this
		// user is offered.
		menu = phone.Send("tap menu_left");
		// The dialog answer must report an opened screen, so a wrong title fails here and not on
		// some later assertion.
		Assert.Contains("* open ", phone.Send("dialog " + entry));
		return phone;
	}

	static void On(Action<Backend> job)
	{
		var b = Backend.Start();
		try { job(b); } finally { b.Stop(); }
	}

	/// <summary>
	/// Paths are matched exactly, trailing slash included. The list is copied under Gate so the
	/// assertions run without holding the lock.
	/// </summary>
	static List<JObject> Sent(Backend b, string path) { lock (b.Gate) return b.Requests.Where(r => ((string)r["path"]) == path).ToList(); }
	/// <summary>
	/// Each command is flattened to "command num value" text, so an empty value leaves a trailing
	/// space, as in "SCHED_485 5001 ".
	/// </summary>
	static List<string> Cmds(Backend b) { lock (b.Gate) return b.Commands.Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}").ToList(); }
	/// <summary>
	/// Casting a missing parameter to string gives null instead of throwing.
	/// </summary>
	static string P(JObject request, string key) => (string)request["params"][key];

	/// <summary>Saves the open ScheduleData2 with the phone digits typed.</summary>
	static string Save(Phone phone, string digits)
	{
		phone.Send("tap ivMenuRight");
		phone.Send("type EditText " + digits);
		// The confirm answer and the screen after a 4.5 s wait are joined, so callers can find a
		// toast or a list row in either.
		return phone.Send("dialog ok") + phone.Send("wait 4500");
	}

	[Fact]
	public void ListSavesTheDraggedOrderAndHidesManagerSchedulesFromOthersWhoSeeThemReadOnly()
	{
		On(b =>
		{
			using (var phone = Open(b, "test01", "그룹 스케줄 설정", out var menu))
			{
				Assert.DoesNotContain("485 명령 테스트", menu); // Setup users only
				var list = phone.Send("screen");
				// Both seeded schedules must be listed, in this order, with their times and repeat
				// days before anything is dragged.
				Assert.Matches("\"냉난방기 아침 가동\"[\\s\\S]+\"09 : 00\"[\\s\\S]+\"매일\"[\\s\\S]+\"관리자 정지\"[\\s\\S]+\"18 : 30\"[\\s\\S]+\"매주  월, 금요일\"", list);
				// The first row is moved below the second. After the pull, exactly one flag-list
				// request must exist, and it must list 5002 before 5001.
				phone.Send("drag recyclerview 0 1");
				phone.Send("pull swipe_layout");
				var pulled = phone.Send("screen");
				Assert.Equal(["5002", "5001"], Sent(b, "SCHEDULE/UNIT485_UPDATE_FLAG_LIST/").Single()["data"].Select(r => (string)r["schedule_key"]));
				Assert.True(pulled.IndexOf("관리자 정지") < pulled.IndexOf("냉난방기 아침 가동"));
			}
			// the same user on the phone where he is no store manager
			using (var other = Open(b, "test01", "그룹 스케줄 설정", out _, "01055556666"))
			{
				// On the second phone the manager schedule stays hidden until the manager toggle
				// is checked.
				Assert.DoesNotContain("관리자 정지", other.Send("screen"));
				Assert.Contains("관리자 정지", other.Send("check toggle_manager"));
				// Its action menu opens the info view read-only with the manager switch disabled,
				// and the right button goes back to the list without any add request.
				var info = other.Send("item recyclerview 0 img_schedule_unit_action_menu");
				Assert.Contains("txtTitle TextView: \"그룹 스케줄 정보\"", info);
				Assert.Contains("swManagerUse Switch (disabled): [x]", info);
				Assert.Contains("cboCommand Spinner: \"정지\"", info);
				Assert.Contains("[PelteLin.SubActivity.Unit485.Schedule]", other.Send("tap ivMenuRight"));
				Assert.Empty(Sent(b, "SCHEDULE/UNIT485_ADD_SUB2/"));
			}
		});
	}

	[Fact]
	public void AddSavesTheRowsUnderANewKeyAndTheListShowsIt()
	{
		On(b =>
		{
			using var phone = Open(b, "test01", "그룹 스케줄 설정", out _);
			var form = phone.Send("tap Menu_Right");
			Assert.Matches("txtTitle TextView: \"그룹 스케줄 추가\"[\\s\\S]+\"냉난방기\"\\s+cboCommand Spinner: \"전체\"[\\s\\S]+\"창문 모터\"", form);
			Assert.Contains("매장 제어기/간판", form); // reference devices (GROUP/VIEW_LIST_UNIT2)
			phone.Send("select cboCommand 2");
			phone.Send("check toggleMon");
			phone.Send("type edtComment 월요일 정지");
			var list = Save(phone, "5678");
			Assert.Contains("* toast: 동작 스케줄이 정상적으로 전달되었습니다.", list);
			Assert.Matches("\"월요일 정지\"[\\s\\S]+\"매주  월요일\"", list);
			// A new schedule first draws its key from the code sequence with type UNIT_SCHEDULE.
			// The backend answers 1001, which then becomes the key of both the row and the header.
			Assert.Equal("UNIT_SCHEDULE", P(Sent(b, "INFO/CODE_SEQUENCE/").Single(), "code_type"));
			var row = (JObject)Sent(b, "SCHEDULE/UNIT485_ADD_SUB2/").Single()["data"].Single();
			var add = Sent(b, "SCHEDULE/UNIT485_ADD/").Single();
			// Command index 2 for the device at address 2 is stored as function 6 writing value 0
			// to register 1.
			Assert.Equal(("1001", "2", "6", "1", "0"), ((string)row["schedule_key"], (string)row["addr"], (string)row["func"], (string)row["reg_addr"], (string)row["reg_val"]));
			// day_of_week is a seven-place mask. With only Monday checked it is 0100000, so Monday
			// is the second place.
			Assert.Equal(("1001", "0100000", "월요일 정지"), (P(add, "schedule_key"), P(add, "day_of_week"), P(add, "comments")));
		});
	}

	[Fact]
	public void EditCopyRunNowAndDelete()
	{
		On(b =>
		{
			using var phone = Open(b, "test01", "그룹 스케줄 설정", out _);
			phone.Send("item recyclerview 0 img_schedule_unit_action_menu");
			var edit = phone.Send("menu menu_item_edit");
			Assert.Contains("edtComment EditText: \"냉난방기 아침 가동\"", edit);
			Assert.Contains("cboCommand Spinner: \"가동\"", edit);
			phone.Send("type edtComment 아침 켜기");
			Assert.Contains("\"아침 켜기\"", Save(phone, "5678"));
			// An edit deletes the schedule under its own key and adds it again under that same
			// key, so no new key is drawn.
			Assert.Equal("5001", P(Sent(b, "SCHEDULE/UNIT485_DELETE/").Single(), "schedule_key"));
			Assert.Equal("5001", P(Sent(b, "SCHEDULE/UNIT485_ADD/").Single(), "schedule_key"));
			Assert.Empty(Sent(b, "INFO/CODE_SEQUENCE/"));

			// saved anew, the schedule follows the seeded manager schedule
			phone.Send("item recyclerview 1 img_schedule_unit_action_menu");
			// A copy opens as an add form, and saving it draws the new key 1001. The list then
			// holds two rows titled 아침 켜기, so splitting on that title gives three parts.
			Assert.Contains("\"그룹 스케줄 추가\"", phone.Send("menu menu_item_copy"));
			Save(phone, "5678");
			Assert.Equal(3, phone.Send("screen").Split("\"아침 켜기\"").Length);
			Assert.Equal("1001", P(Sent(b, "SCHEDULE/UNIT485_ADD/").Last(), "schedule_key"));

			// Run-now on row 1, confirmed with ok, sends UNIT485_IMMEDIATELY and a SCHED_485
			// command, both for key 5001.
			phone.Send("item recyclerview 1 img_schedule_unit_action_menu");
			phone.Send("menu menu_item_setting");
			phone.Send("dialog ok");
			Assert.Equal("5001", P(Sent(b, "SCHEDULE/UNIT485_IMMEDIATELY/").Single(), "schedule_key"));
			Assert.Contains("SCHED_485 5001 ", Cmds(b));

			// Deleting row 2, the copy with key 1001, asks for the phone digits. Afterwards one 아침
			// 켜기 row remains and an IR_SCHEDULE command is recorded.
			phone.Send("item recyclerview 2 img_schedule_unit_action_menu");
			phone.Send("menu menu_item_delete");
			phone.Send("type EditText 5678");
			var deleted = phone.Send("dialog ok");
			Assert.Contains("* toast: 485기기 스케줄이 정상적으로 삭제 되었습니다.", deleted);
			Assert.Single(deleted.Split("\"아침 켜기\"").Skip(1));
			Assert.Equal("1001", P(Sent(b, "SCHEDULE/UNIT485_DELETE/").Last(), "schedule_key"));
			Assert.Contains(Cmds(b), c => c.StartsWith("IR_SCHEDULE"));
		});
	}

	[Fact]
	public void SaveRefusesWrongPhoneDigitsAndAnEditToNoCommandGetsTheAppsAnswer()
	{
		On(b =>
		{
			using var phone = Open(b, "test01", "그룹 스케줄 설정", out _);
			phone.Send("item recyclerview 0 img_schedule_unit_action_menu");
			phone.Send("menu menu_item_edit");
			// Index 0 leaves the group without a command, so the later save sends an empty row
			// list.
			phone.Send("select cboCommand 0");
			// Wrong digits stop the save before any request, and the next line dismisses the
			// error.
			Assert.Contains("전화번호가 틀립니다.", Save(phone, "1111"));
			phone.Send("dialog ok");
			Assert.Empty(Sent(b, "SCHEDULE/UNIT485_DELETE/"));
			// no row has a command: the backend takes the empty list and the app gives its own answer
			Assert.Contains("* toast: 동작 스케줄이 정상적으로 전달되었습니다.", Save(phone, "5678"));
			Assert.Empty(((JArray)Sent(b, "SCHEDULE/UNIT485_ADD_SUB2/").Single()["data"]));
		});
	}

	[Fact]
	public void CommandTestReadsWritesAndSendsCommands()
	{
		On(b =>
		{
			// Only the setup user's menu lists the 485 command test.
			using var phone = Open(b, "setup01", "485 명령 테스트", out _);
			phone.Send("select cboUnitType 3"); // 온습도계: HOLDING
			phone.Send("tap btnTest");
			Assert.Contains("txtResult TextView: \"235\"", phone.Send("wait 3500"));
			// Function 1 writes the typed 7. Switching back to function 0 reads the same register
			// again, which now shows 7 instead of 235.
			phone.Send("select cboFunc 1");
			phone.Send("type edtActionMethod 7");
			phone.Send("tap btnTest");
			phone.Send("wait 1500");
			phone.Send("select cboFunc 0");
			phone.Send("tap btnTest");
			Assert.Contains("txtResult TextView: \"7\"", phone.Send("wait 3500"));
			phone.Send("select cboUnitType 0"); // 485 릴레이 제어기: COMMAND ON
			phone.Send("tap btnTest");
			phone.Send("wait 1500");
			var cmds = Cmds(b);
			// Four commands in all: the first is the read (CTRL_485_FIND), the second the write
			// (CTRL_485), and two UNIT485/FIND_ADDR requests are recorded.
			Assert.Equal(4, cmds.Count);
			Assert.Equal("CTRL_485_FIND", cmds[0].Split(' ')[0]);
			Assert.StartsWith("CTRL_485 ", cmds[1]);
			Assert.Equal(2, Sent(b, "UNIT485/FIND_ADDR/").Count);
		});
	}
}
