using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Cameras: the list, add / test / edit / copy / delete, the main screen's strip, full screen and
/// pan/tilt/zoom, against the backend and the camera stand-ins.</summary>
[Collection("phone")]
public class CameraTests(BackendFixture fixture)
{
	/// <summary>
	/// The shared fixture backend is used only by the template test, which never taps
	/// view_menuRight (the save button in the add test). Every test that saves runs on its own
	/// backend through Own.
	/// </summary>
	readonly Backend mBackend = fixture.Backend;

	/// <summary>Runs a test on a backend of its own with the camera stand-in started.</summary>
	static void Own(Action<Backend, Camera> test)
	{
		// Each test gets a fresh backend, so saved cameras and reordering cannot leak into other
		// tests. The finally block stops it even when an assertion throws.
		var b = Backend.Start();
		try { test(b, b.StartCamera()); }
		finally { b.Stop(); }
	}

	static Phone OpenList(Backend b)
	{
		var phone = StartTests.LogIn(b);
		phone.Send("tap menu_left");
		return phone;
	}

	/// <summary>The screen after the players had time to start.</summary>
	static string Later(Phone p, int ms) { p.Send("wait " + ms); return p.Send("screen"); }

	static List<JObject> Got(Camera c) { lock (c.Gate) return c.Got.ToList(); }
	/// <summary>
	/// Read under the backend's Gate, as the camera table can change while the phone is saving.
	/// </summary>
	static List<string> Names(Backend b) { lock (b.Gate) return b.Tables["cctvs"].Select(r => Backend.S(r, "cctv_name")).ToList(); }

	[Fact]
	public void CameraListShowsTheCamerasAndSavesTheDraggedOrder() => Own((b, cam) =>
	{
		using var phone = OpenList(b);
		var list = phone.Send("dialog CCTV 관리");
		Assert.Contains("[PelteLin.SubActivity.CCTV.List]", list);
		Assert.True(list.IndexOf("\"매장 입구\"") < list.IndexOf("\"창고 내부\""));
		phone.Send("drag myrecyclerview 0 1");
		// Leaving and reopening the list makes the second check read the order back from the
		// backend.
		phone.Send("back");
		phone.Send("tap menu_left");
		list = phone.Send("dialog CCTV 관리");
		Assert.True(list.IndexOf("\"창고 내부\"") < list.IndexOf("\"매장 입구\""));
	});

	[Fact]
	public void AddedCameraIsTestedSavedEditedCopiedAndDeleted() => Own((b, cam) =>
	{
		using var phone = OpenList(b);
		phone.Send("dialog CCTV 관리");
		Assert.Contains("CCTV RTSP 추가", phone.Send("tap menu_right"));
		phone.Send("type edt_cctvName 계산대");
		phone.Send("type edt_cctvUrl 0.0.0.0:" + cam.Port);
		Assert.Contains($"edt_cctvUrl EditText: \"127.0.0.1:{cam.Port}\"", phone.Send("select cboGateway 1"));
		phone.Send("type edt_cctvUserID admin");
		phone.Send("type edt_cctvUserPassword pw77");
		phone.Send("type edt_channel 3");
		phone.Send("type edt_commandUrl " + cam.Host);
		// The address is built from the typed fields: user admin, pwd pw77 and ch=3 from
		// edt_channel.
		var url = $"http://{cam.Host}/videostream.cgi?user=admin&pwd=pw77&ch=3";
		Assert.Contains($"edtCCTVAddressMain EditText: \"{url}\"", phone.Send("tap buttonOk"));
		phone.Send("tap buttonMoitor");
		// 2500 ms gives both monitor players time to start before the screen is read.
		var test = Later(phone, 2500);
		Assert.Contains("videoView VideoView: playing " + url, test);
		Assert.Contains("videoView2 VideoView: playing " + url, test);
		phone.Send("tap btnLeft");
		// On this camera type, btnLeft sends command=4 as a GET with the typed credentials.
		Assert.Contains(Got(cam), g => (string)g["path"] == $"/decoder_control.cgi?command=4&user=admin&pwd=pw77" && (string)g["method"] == "GET");
		Assert.Contains("toast: 등록 완료", phone.Send("tap view_menuRight"));
		lock (b.Gate) Assert.Equal(url, Backend.S(b.Find("cctvs", "cctv_name", "계산대"), "cctv_address2"));

		// The new camera is row 2, after the two seeded ones. Editing renames it, copying adds a
		// second "계산대2", and deleting row 3 removes the copy.
		phone.Send("item myrecyclerview 2 imgActionMenu");
		phone.Send("menu action_popup_menu_editing");
		phone.Send("type edt_cctvName 계산대2");
		phone.Send("tap view_menuRight");
		phone.Send("item myrecyclerview 2 imgActionMenu");
		phone.Send("menu action_popup_menu_copy");
		phone.Send("tap view_menuRight");
		Assert.Equal(2, Names(b).Count(n => n == "계산대2"));
		phone.Send("item myrecyclerview 3 imgActionMenu");
		phone.Send("menu action_popup_menu_delete");
		phone.Send("tap view_menuRight");
		// 5678 is the number the delete dialog asks for. GatewayTests shows 1234 being refused.
		phone.Send("type EditText 5678");
		Assert.Contains("toast: CCTV 정보를 삭제하는데 성공 하였습니다.", phone.Send("dialog ok"));
		Assert.Single(Names(b), n => n == "계산대2");
	});

	[Fact]
	public void StripPlaysEachGroupsCamerasSubStream() => Own((b, cam) =>
	{
		using var phone = StartTests.LogIn(b);
		Assert.Contains($"cctv_Video_view VideoView: playing http://{cam.Host}/videostream.cgi?user=admin&pwd=cam1234&ch=1", Later(phone, 2000));
		phone.Send("select cboGroup 1");
		// Group 1 is the ISAPI type. Channel 1's sub stream is 102, as channel 2's is 202 in the
		// template test.
		Assert.Contains($"cctv_Video_view VideoView: playing http://{cam.Host}/ISAPI/Streaming/channels/102", Later(phone, 2000));
	});

	[Fact]
	public void SwipingTheStripRestartsItsStreamsAndATappedNotificationJumpsToItsCamera() => Own((b, cam) =>
	{
		lock (b.Gate)
		{
			// The third camera is a clone of the second on channel 202. The two extra group_cctvs
			// rows give group 1 the three strip items asserted below.
			var third = (JObject)b.Tables["cctvs"][1].DeepClone();
			third["cr_time"] = "2024-03-01 11:00:03"; third["cctv_name"] = "창고 출구"; third["cctv_address"] = $"http://{cam.Host}/ISAPI/Streaming/channels/202";
			b.Tables["cctvs"].Add(third);
			foreach (var (t, seq) in new[] { ("2024-03-01 11:00:02", "2"), ("2024-03-01 11:00:03", "3") })
				b.Tables["group_cctvs"].Add(new JObject { ["group_id"] = "1", ["cr_time"] = t, ["addr"] = "0", ["cctv_seq"] = seq, ["cctv_name"] = "" });
		}
		// This counts stream requests for the third camera, so a swipe must fetch the stream again
		// rather than only scroll the view.
		int Served() { lock (cam.Gate) return cam.Streams.Count(s => s.EndsWith("channels/202")); }
		using var phone = StartTests.LogIn(b, keep: true);
		// The line break after "3 items" rules out an ", at #" suffix, so the strip starts at its
		// first item.
		Assert.Contains("home_recyclerview_cctv_group RecyclerView: 3 items" + Environment.NewLine, Later(phone, 2000));
		int before = Served();
		phone.Send("fling home_recyclerview_cctv_group 2");
		var swiped = Later(phone, 2000);
		Assert.Contains("home_recyclerview_cctv_group RecyclerView: 3 items, at #2", swiped);
		Assert.Contains($"cctv_Video_view VideoView: playing http://{cam.Host}/ISAPI/Streaming/channels/202", swiped);
		Assert.True(Served() > before);

		// notify_cctv_id carries a cr_time. The link created at 11:00:02 is expected at strip
		// position #1.
		Assert.Contains("[PelteLin.MainActivity]", phone.Send("push notify_user_id=test01&notify_cctv_id=2024-03-01 11:00:02"));
		Assert.Contains("home_recyclerview_cctv_group RecyclerView: 3 items, at #1", Later(phone, 2000));
	});

	[Fact]
	public void ATappedNotificationOpensItsGroupOnItsCamera() => Own((b, cam) =>
	{
		using var phone = StartTests.LogIn(b, keep: true);
		// notify_group_id=2 also switches the group spinner before the camera is chosen.
		var group = phone.Send("push notify_user_id=test01&notify_group_id=2&notify_cctv_id=2024-03-01 11:00:02");
		Assert.Contains("cboGroup Spinner: \"창고\"", group);
		Assert.Contains($"cctv_Video_view VideoView: playing http://{cam.Host}/ISAPI/Streaming/channels/102", Later(phone, 2000));
	});

	[Fact]
	public void FullScreenButtonOpensThePagerAndADoubleTapOpensTheDisplay() => Own((b, cam) =>
	{
		using var phone = StartTests.LogIn(b);
		phone.Send("wait 2000");
		phone.Send("item home_recyclerview_cctv_group 0 cctvfull");
		var pager = Later(phone, 1500);
		Assert.Contains("[PelteLin.SubActivity.CCTV.Display2]", pager);
		Assert.Contains($"videoView VideoView: playing http://{cam.Host}/videostream.cgi", pager);
		Assert.Contains("[PelteLin.MainActivity]", phone.Send("item list_recyclerview_cctv 0 btnMinimize"));
		phone.Send("wait 1500");
		// Two taps on the same view make the double tap. The first send is only its first half.
		phone.Send("item home_recyclerview_cctv_group 0 cctv_Video_view");
		Assert.Contains("[PelteLin.SubActivity.CCTV.Display]", phone.Send("item home_recyclerview_cctv_group 0 cctv_Video_view"));
		Assert.Contains($"mVideoView VideoView: playing http://{cam.Host}/videostream.cgi", Later(phone, 1500));
	});

	[Fact]
	public void HoldingAPtzButtonSendsTheCamerasCommandAndReleasingSendsStop() => Own((b, cam) =>
	{
		using var phone = StartTests.LogIn(b);
		phone.Send("wait 2000");
		phone.Send("item home_recyclerview_cctv_group 0 btnDirectionLeft");
		phone.Send("select cboGroup 1");
		phone.Send("wait 2000");
		phone.Send("item home_recyclerview_cctv_group 0 cctv_Video_view");
		phone.Send("item home_recyclerview_cctv_group 0 cctv_Video_view");
		phone.Send("tap btnZoomIn");
		var got = Got(cam).Select(g => $"{g["method"]} {g["path"]} {g["body"]} {g["user"]}").ToList();
		// Each tap is a press and a release. The GET camera sends command=4, then command=1 to
		// stop. The ISAPI camera sends zoom 10, then pan/tilt 0 to stop. GETs have no body, which
		// leaves the double space before the user.
		Assert.Equal(new[]
		{
			"GET /decoder_control.cgi?command=4&user=admin&pwd=cam1234  admin",
			"GET /decoder_control.cgi?command=1&user=admin&pwd=cam1234  admin",
			"PUT /ISAPI/PTZCtrl/channels/1/continuous <PTZData><zoom>10</zoom></PTZData> admin",
			"PUT /ISAPI/PTZCtrl/channels/1/continuous <PTZData><pan>0</pan><tilt>0</tilt></PTZData> admin",
		}, got);
	});

	[Fact]
	public void CreateUrlBuildsTheStreamAddressesFromTheTypesTemplate()
	{
		using var phone = OpenList(mBackend);
		phone.Send("dialog CCTV 관리");
		phone.Send("tap menu_right");
		phone.Send("select spn_cctvType 1");
		phone.Send("type edt_cctvUrl 127.0.0.1:8080");
		phone.Send("type edt_cctvUserID admin");
		phone.Send("type edt_cctvUserPassword pw");
		phone.Send("type edt_channel 2");
		var hik = phone.Send("tap buttonOk");
		// ISAPI type, channel 2: main is 201 and sub is 202.
		Assert.Contains("edtCCTVAddressMain EditText: \"http://127.0.0.1:8080/ISAPI/Streaming/channels/201\"", hik);
		Assert.Contains("edtCCTVAddressSub EditText: \"http://127.0.0.1:8080/ISAPI/Streaming/channels/202\"", hik);
		phone.Send("select spn_cctvType 0");
		var user = phone.Send("tap buttonOk");
		// The videostream.cgi type uses the same address for main and sub.
		Assert.Contains("edtCCTVAddressMain EditText: \"http://127.0.0.1:8080/videostream.cgi?user=admin&pwd=pw&ch=2\"", user);
		Assert.Contains("edtCCTVAddressSub EditText: \"http://127.0.0.1:8080/videostream.cgi?user=admin&pwd=pw&ch=2\"", user);
	}
}
