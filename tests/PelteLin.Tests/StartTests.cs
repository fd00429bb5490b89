/*
 * Covers the app's start: consent, the no-phone-number and empty-code-table alerts, log in with
 * and without keeping it, auto-login, and the main screen's group cards. Unlike the other test
 * classes shown, it shares one Backend from the fixture across its tests. A test that changes data
 * therefore restores it in a finally, and the empty-code-table test starts a Backend of its own.
 * The public LogIn and Open helpers are also what Schedule485Tests and Unit485SettingsTests use to
 * reach the main screen or a menu entry.
 */
using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The start: checks, log in, auto-login and the main screen, each from the phone's start.</summary>
[Collection("phone")]
public class StartTests(BackendFixture fixture)
{
	/// <summary>
	/// Shared across this class's tests, so any change a test makes to its tables must be undone
	/// before the test ends.
	/// </summary>
	readonly Backend mBackend = fixture.Backend;

	/// <summary>Consents and logs in as test01; returns the phone on the main screen.</summary>
	public static Phone LogIn(Backend backend, bool keep = false, string dataDir = null, string user = "test01", Dictionary<string, string> settings = null)
	{
		// The first dialog ok answers the consent prompt. dataDir and settings are passed straight
		// to the Phone.
		var phone = new Phone(backend, dataDir, settings);
		phone.Send("dialog ok");
		phone.Send("type edtLoginID " + user);
		phone.Send("type edtLoginPassword 1234");
		// Keeping the login stores the id and the password hash in the preferences, which the
		// auto-login tests rely on.
		if (keep) phone.Send("check chkLoginKeep");
		var main = phone.Send("tap btnLogin");
		Assert.Contains("[PelteLin.MainActivity]", main);
		return phone;
	}

	/// <summary>Logs in (as LogIn) and opens the main menu's entry titled ENTRY.</summary>
	public static Phone Open(Backend backend, string entry, string user = "test01", Dictionary<string, string> settings = null)
	{
		var phone = LogIn(backend, user: user, settings: settings);
		phone.Send("tap menu_left");
		Assert.Contains("* open ", phone.Send("dialog " + entry));
		return phone;
	}

	[Fact]
	public void FirstStartAsksConsentThenLoadsAndOpensLogin()
	{
		using var phone = new Phone(mBackend);
		// Phone.Start holds the text of the first screen, before any command is sent.
		Assert.Contains("txtVersion TextView: \"Version 1.0\"", phone.Start);
		Assert.Contains("button ok: 허용", phone.Start);
		var login = phone.Send("dialog ok");
		Assert.Contains("[PelteLin.SubActivity.User.Login]", login);
		// Accepting writes PrivacyPolicy "C" to the preferences, while the refusal test finds no
		// PrivacyPolicy entry at all.
		Assert.Contains("\"PrivacyPolicy\": \"C\"", phone.Preferences);
		lock (mBackend.Gate)
		{
			// Requests is read under Gate. EndsWith lets each path carry any prefix, and the start
			// must have fetched the countries, codes and code groups and updated the token.
			var paths = mBackend.Requests.Select(r => (string)r["path"]).ToList();
			foreach (var p in new[] { "INFO/COUNTRY/", "INFO/CODE/", "INFO/CODE_GROUP/", "FCM/UPDATE_TOKEN/" })
				Assert.Contains(paths, x => x.EndsWith(p));
		}
	}

	[Fact]
	public void RefusingConsentShowsItsAlertAndEndsTheApp()
	{
		using var phone = new Phone(mBackend);
		var alert = phone.Send("dialog cancel");
		Assert.Contains("title: 알림", alert);
		Assert.Contains("(app not running)", phone.Send("dialog ok"));
		Assert.DoesNotContain("PrivacyPolicy", phone.Preferences);
	}

	[Fact]
	public void NoPhoneNumberShowsItsAlertAndEndsTheApp()
	{
		// With number, IMEI and Android id all blank, the first dialog ok brings the
		// no-phone-number alert instead of the login screen.
		using var phone = new Phone(mBackend, settings: new() { ["PHONE_NUMBER"] = "", ["PHONE_IMEI"] = "", ["PHONE_ANDROID_ID"] = "" });
		var alert = phone.Send("dialog ok");
		Assert.Contains("[ 전화번호(유심카드)가 없음 ]", alert);
		Assert.Contains("(app not running)", phone.Send("dialog ok"));
	}

	[Fact]
	public void EmptyCodeTablesShowTheAlertAndEndTheApp()
	{
		// Uses a backend of its own, because clearing the shared codes table would break the other
		// tests. The table is emptied under Gate before the phone starts.
		var empty = Backend.Start();
		try
		{
			lock (empty.Gate) empty.Tables["codes"].Clear();
			using var phone = new Phone(empty);
			var alert = phone.Send("dialog ok");
			Assert.Contains("ICT서버와 통신이 원활하지 않습니다.", alert);
			Assert.Contains("(app not running)", phone.Send("dialog ok"));
		}
		finally { empty.Stop(); }
	}

	[Fact]
	public void LogInOpensTheMainScreenAndKeepsTheLogin()
	{
		using var phone = LogIn(mBackend, keep: true);
		var prefs = JObject.Parse(phone.Preferences);
		Assert.Equal("test01", (string)prefs["USER_ID"]);
		// The password is kept as its SHA-256 hash, not as it was typed.
		Assert.Equal(Backend.Sha256("1234"), (string)prefs["USER_PASSWORD"]);
	}

	[Fact]
	public void WrongPasswordShowsTheFailureAndStays()
	{
		using var phone = new Phone(mBackend);
		phone.Send("dialog ok");
		phone.Send("type edtLoginID test01");
		phone.Send("type edtLoginPassword 9999");
		var answer = phone.Send("tap btnLogin");
		Assert.Contains("toast: 아이디 또는 비밀번호를 다시 확인하세요.", answer);
		Assert.DoesNotContain("MainActivity", answer);
	}

	[Fact]
	public void KeptLoginStartsStraightOnTheMainScreen()
	{
		string data;
		// Only the data directory outlives the first phone, and a second Phone on it starts
		// straight on the main screen.
		using (var phone = LogIn(mBackend, keep: true)) data = phone.DataDir;
		using var again = new Phone(mBackend, data);
		Assert.Contains("[PelteLin.MainActivity]", again.Start);
		Assert.DoesNotContain("Login", again.Start);
	}

	[Fact]
	public void RefusedAutoLoginOpensLogin()
	{
		string data;
		using (var phone = LogIn(mBackend, keep: true)) data = phone.DataDir;
		var prefsFile = Directory.GetFiles(data, "prefs_*.json").Single();
		var prefs = JObject.Parse(File.ReadAllText(prefsFile));
		// Storing another password's hash makes the auto-login fail, so the start falls back to
		// the login screen.
		prefs["USER_PASSWORD"] = Backend.Sha256("changed");
		File.WriteAllText(prefsFile, prefs.ToString());
		using var again = new Phone(mBackend, data);
		Assert.Contains("[PelteLin.SubActivity.User.Login]", again.Start);
	}

	[Fact]
	public void MainScreenShowsTheGroupsAndTheirCards()
	{
		using var phone = LogIn(mBackend);
		var screen = phone.Send("screen");
		Assert.Contains("cboGroup Spinner: \"매장\"", screen);
		Assert.Matches("\"간판\"[^#]*txtActionView_grouplist TextView: \"꺼짐\"", screen);
		Assert.Contains("txtActionView_grouplist TextView: \"23.5℃\"", screen);
		var other = phone.Send("select cboGroup 1");
		Assert.Contains("viewPager ViewPager2: page 1 of 2", other);
		Assert.Contains("\"창고 조명\"", other);

		// A change on the backend shows after pull-to-refresh.
		lock (mBackend.Gate) mBackend.Find("units", "device_name", "창고 조명")["relay_state"] = "1";
		// The finally sets the state back to 0 even when the assertion fails, keeping the shared
		// backend as it was seeded.
		try
		{
			var pulled = phone.Send("pull home_swipe_group");
			Assert.Matches("\"창고 조명\"[^#]*txtActionView_grouplist TextView: \"켜짐\"", pulled);
		}
		finally { lock (mBackend.Gate) mBackend.Find("units", "device_name", "창고 조명")["relay_state"] = "0"; }
	}
}
