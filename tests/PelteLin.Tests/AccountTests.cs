using System.Text.RegularExpressions;
using PelteLin.Common;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>Accounts, settings, phone permissions, app history and notices, each from the phone's start.
/// The jobs that change accounts run on a backend of their own.</summary>
[Collection("phone")]
public class AccountTests(BackendFixture fixture)
{
	readonly Backend mBackend = fixture.Backend;

	/// <summary>
	/// Each job gets a fresh backend that is stopped even when the job throws, so new accounts,
	/// changed passwords and reordered phones never reach the shared fixture backend the other
	/// tests read.
	/// </summary>
	static void OnOwnBackend(Action<Backend> job)
	{
		var b = Backend.Start();
		try { job(b); } finally { b.Stop(); }
	}

	/// <summary>
	/// The request log is copied under the backend's gate, so assertions never enumerate it while
	/// requests are being added.
	/// </summary>
	static List<string> Paths(Backend b) { lock (b.Gate) return b.Requests.Select(r => (string)r["path"]).ToList(); }
	static string Col(Backend b, string table, string key, string value, string col) { lock (b.Gate) return Backend.S(b.Find(table, key, value), col); }

	static Phone Open(Backend b, string menuTitle)
	{
		var phone = StartTests.LogIn(b);
		phone.Send("tap menu_left");
		phone.Send("dialog " + menuTitle);
		return phone;
	}

	[Fact]
	public void SignUpStoresTheAccountThatThenLogsIn() => OnOwnBackend(b =>
	{
		using var phone = new Phone(b);
		phone.Send("dialog ok");
		Assert.Contains("[PelteLin.SubActivity.User.Signup]", phone.Send("tap txtSignUp"));
		Assert.Contains("message: 아이디를 입력하세요.", phone.Send("tap buttonSignup"));
		phone.Send("dialog ok");
		phone.Send("type email shop77");
		Assert.Contains("message: 이름을 입력하세요.", phone.Send("tap buttonSignup"));
		phone.Send("dialog ok");
		phone.Send("type name 새점주");
		phone.Send("type password1 abcd");
		phone.Send("type password2 abcd");
		phone.Send("select cboAgencyCode 1");
		Assert.Contains("message: 계정 만들기가 완료되었습니다.", phone.Send("tap buttonSignup"));
		Assert.Contains("[PelteLin.SubActivity.User.Login]", phone.Send("dialog ok"));
		// Only the SHA-256 hash of the typed password is stored.
		Assert.Equal(Backend.Sha256("abcd"), Col(b, "users", "user_id", "shop77", "password"));
		Assert.Equal("SEOUL", Col(b, "users", "user_id", "shop77", "agency_code"));
		Assert.Contains("서울특별시", Col(b, "users", "user_id", "shop77", "signup_address"));
		phone.Send("type edtLoginID shop77");
		phone.Send("type edtLoginPassword abcd");
		Assert.Contains("[PelteLin.MainActivity]", phone.Send("tap btnLogin"));
	});

	[Fact]
	public void ResetPasswordTakesOnlyTheNotifiedCode() => OnOwnBackend(b =>
	{
		using var phone = new Phone(b);
		phone.Send("dialog ok");
		phone.Send("tap txtFindPassword");
		phone.Send("type userId test01");
		phone.Send("type password 9876");
		phone.Send("type repassword 9876");
		var sent = phone.Send("tap requestAuth");
		// The code is read from the notification text and must equal the auth_code stored for the
		// account.
		var code = Regex.Match(sent, @"notification: 인증코드 CODE : (\d+)").Groups[1].Value;
		Assert.Equal(Col(b, "users", "user_id", "test01", "auth_code"), code);
		phone.Send("dialog ok");
		phone.Send("type etAuthCode 000000");
		Assert.Contains("message: 인증코드가 올바르지 않습니다.", phone.Send("tap reset_password"));
		// A wrong code is turned away on the phone, before any reset request reaches the backend.
		Assert.DoesNotContain("USER/RESET_PASSWORD/", Paths(b));
		phone.Send("dialog ok");
		phone.Send("type etAuthCode " + code);
		Assert.Contains("message: 비밀번호가 재 설정 되었습니다.", phone.Send("tap reset_password"));
		phone.Send("dialog ok");
		phone.Send("type edtLoginID test01");
		phone.Send("type edtLoginPassword 9876");
		Assert.Contains("[PelteLin.MainActivity]", phone.Send("tap btnLogin"));
	});

	[Fact]
	public void SettingsSaveAfterThePhoneDigitsAndComeBackOnTheNextLogin() => OnOwnBackend(b =>
	{
		using (var phone = Open(b, "환경 설정"))
		{
			Assert.Contains("web: https://www.shopservice.example/PrivacyProtection/", phone.Send("tap txtPrivacyPolicy"));
			phone.Send("back");
			phone.Send("check swSirenUse");
			// A wrong four-digit entry blocks the save and sends no settings request; only 5678
			// lets it through.
			phone.Send("tap btnMenuRight");
			phone.Send("type EditText 1111");
			Assert.Contains("message: 입력번호가 틀립니다.", phone.Send("dialog ok"));
			Assert.DoesNotContain("USER/SETTING/", Paths(b));
			phone.Send("dialog ok");
			phone.Send("tap btnMenuRight");
			phone.Send("type EditText 5678");
			Assert.Contains("toast: 환경 설정이 정상적으로 업데이트 되었습니다.", phone.Send("dialog ok"));
			Assert.Equal("Y", Col(b, "users", "user_id", "test01", "is_siren"));
		}
		// A second login shows the switch still on, so the value is read back from the backend,
		// not kept on the phone.
		using var again = Open(b, "환경 설정");
		Assert.Contains("swSirenUse Switch: [x]", again.Send("screen"));
	});

	[Fact]
	public void ProfileScreensChangeNicknameEmailPasswordAndMemo() => OnOwnBackend(b =>
	{
		using var phone = Open(b, "환경 설정");
		phone.Send("tap BtnChangeNickName");
		phone.Send("type edtNickName 박점주");
		Assert.Contains("닉네임이 정상적으로 업데이트 되었습니다.", phone.Send("tap btnConfirmNickName"));
		phone.Send("dialog ok");
		phone.Send("tap BtnChangeEmail");
		phone.Send("type edtEmail shop@example.com");
		Assert.Contains("이메일이 정상적으로 업데이트 되었습니다.", phone.Send("tap btnConfirmEmail"));
		var setting = phone.Send("dialog ok");
		Assert.Contains("nickname TextView: \"박점주\"", setting);
		Assert.Contains("email TextView: \"shop@example.com\"", setting);
		Assert.Equal("박점주", Col(b, "users", "user_id", "test01", "nick"));

		// toolbar path: checks the current password first; menu path also texts the account's other phones
		phone.Send("tap BtnChangePassword");
		phone.Send("type edtPasswordCurrent 1111");
		phone.Send("type edtPassword 4321");
		phone.Send("type edtPasswordConfirm 4321");
		Assert.Contains("기존 비밀번호가 올바르지 않습니다.", phone.Send("tap btnMenuRight"));
		phone.Send("dialog ok");
		phone.Send("type edtPasswordCurrent 1234");
		Assert.Contains("비밀번호가 정상적으로 업데이트 되었습니다.", phone.Send("tap btnMenuRight"));
		Assert.Equal(Backend.Sha256("4321"), Col(b, "users", "user_id", "test01", "password"));
		phone.Send("dialog ok");
		// This puts the password back to 1234 through the menu path, which also sends the texts.
		phone.Send("tap BtnChangePassword");
		phone.Send("type edtPasswordCurrent 4321");
		phone.Send("type edtPassword 1234");
		phone.Send("type edtPasswordConfirm 1234");
		var sms = phone.Send("menu action_confirm");
		Assert.Contains("sms to 01055556666: 리모트샵 아이디(test01)의 비밀번호가 변경되었습니다.", sms);
		Assert.DoesNotContain("sms to 01012345678", sms);
		phone.Send("dialog ok");
		phone.Send("back");

		phone.Send("tap menu_left");
		var memo = phone.Send("dialog 아이디 메모");
		Assert.Contains("edtMemo EditText: \"강남점 점주\"", memo);
		Assert.Contains("txtCurrentAddress TextView: \"대한민국 서울특별시", memo);
		phone.Send("type edtMemo2 금고 번호 1234");
		Assert.Contains("copied: 금고 번호 1234", phone.Send("tap txtMemo2Title"));
		phone.Send("type edtMemo 역삼점 점주");
		phone.Send("tap btnConfirm");
		phone.Send("dialog ok");
		Assert.Equal("역삼점 점주", Col(b, "users", "user_id", "test01", "memo"));
		phone.Send("tap menu_left");
		Assert.Contains("nickname TextView: \"박점주\"", phone.Send("dialog 환경 설정"));
	});

	[Fact]
	public void ANonManagerPhoneCannotOpenTheProfileScreens()
	{
		// The shared backend is enough here because nothing is changed; this second phone of the
		// account must get no update screen.
		using var phone = new Phone(mBackend, settings: new() { ["PHONE_NUMBER"] = "01055556666" });
		phone.Send("dialog ok");
		phone.Send("type edtLoginID test01");
		phone.Send("type edtLoginPassword 1234");
		phone.Send("tap btnLogin");
		phone.Send("tap menu_left");
		phone.Send("dialog 환경 설정");
		Assert.DoesNotContain("open UpdateNickName", phone.Send("tap BtnChangeNickName"));
		Assert.DoesNotContain("open UpdatePassword", phone.Send("tap BtnChangePassword"));
	}

	[Fact]
	public void PhonePermissionsAddEditRolesDeleteAndReorder() => OnOwnBackend(b =>
	{
		using var phone = Open(b, "사용자 관리");
		Assert.Contains("textView1 TextView: \"010-5555-6666\"", phone.Send("screen"));
		phone.Send("item m_recycler 2 imgActionAdd");
		phone.Send("type idUserName 알바 폰");
		phone.Send("type idUserPhone 010-7777-8888");
		Assert.Contains("textView1 TextView: \"010-7777-8888\"", phone.Send("tap idBtnApply"));
		phone.Send("item m_recycler 2 imgActionMenu");
		phone.Send("dialog 수정");
		phone.Send("type idUserName 점장 폰");
		Assert.Contains("textViewType TextView: \"점장 폰\"", phone.Send("tap idBtnApply"));
		phone.Send("item m_recycler 2 imgActionMenu");
		phone.Send("dialog 운영자 설정");
		// Granting the operator role moves the operator title onto that row and stores delegate
		// "M".
		Assert.Matches("txtTitleLeft TextView: \"운영자\"\\s+imgActionMenu ImageView\\s+textView1 TextView: \"010-7777-8888\"", phone.Send("tap idBtnApply"));
		Assert.Equal("M", Col(b, "auth", "phone", "01077778888", "delegate"));

		phone.Send("item m_recycler 2 imgActionMenu");
		phone.Send("dialog 삭제");
		// Deleting asks for the last four digits of the number being removed; 1111 leaves the row
		// in place.
		var pin = phone.Send("tap idBtnApply");
		Assert.Contains("title: 사용자 삭제", pin);
		Assert.Contains("EditText: \"\" (hint: 전화번호 마지막 4자리)", pin);
		phone.Send("type EditText 1111");
		Assert.Contains("message: 전화번호가 틀립니다.", phone.Send("dialog ok"));
		Assert.Equal("01077778888", Col(b, "auth", "phone", "01077778888", "phone"));
		phone.Send("dialog ok");
		phone.Send("tap idBtnApply");
		phone.Send("type EditText 5678");
		Assert.Contains("toast: 사용자를 삭제하였습니다.", phone.Send("dialog ok"));
		Assert.Equal("", Col(b, "auth", "phone", "01077778888", "phone"));

		// Dragging row 1 to the top only changes the stored order once imgMenuLeft sends the list.
		phone.Send("drag m_recycler 1 0");
		phone.Send("tap imgMenuLeft");
		Assert.Contains("USER/SET_USER_LIST/", Paths(b));
		lock (b.Gate) Assert.Equal(["01055556666", "01012345678"], b.Tables["auth"].Where(a => Backend.S(a, "user_id") == "test01").Select(a => Backend.S(a, "phone")));
	});

	[Fact]
	public void AppHistoryListsTheLoginsOfAtMostSevenDays()
	{
		using var phone = Open(mBackend, "앱 사용 이력");
		var rows = phone.Send("tap btnSearch");
		Assert.Contains("txtAction1 TextView: \"LOGIN\"", rows);
		Assert.Contains("txtUserID TextView: \"test01\"", rows);
		phone.Send("tap dtpFrom");
		// Eight days back is over the limit, so the search is refused without a request being
		// sent.
		phone.Send("dialog " + DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd"));
		int before = Paths(mBackend).Count(p => p == "USER/LIST_APP_HISTORY/");
		Assert.Contains("toast: 최대 7일까지 조회 가능", phone.Send("tap btnSearch"));
		Assert.Equal(before, Paths(mBackend).Count(p => p == "USER/LIST_APP_HISTORY/"));
		phone.Send("tap dtpFrom");
		// Exactly seven days back is still allowed.
		phone.Send("dialog " + DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd"));
		// Choosing another user filters test01's logins out of the results.
		phone.Send("select cboUserID 2");
		phone.Send("tap btnSearch");
		Assert.DoesNotContain("txtUserID TextView: \"test01\"", phone.Send("screen"));
	}

	[Fact]
	public void OpeningAnUnreadNoticeMarksItReadAndShowsItsPage() => OnOwnBackend(b =>
	{
		using var phone = Open(b, "공지사항");
		Assert.Contains("listView ExpandableListView: 2 groups", phone.Send("screen"));
		var open = phone.Send("item listView 0");
		Assert.Contains("web: http://127.0.0.1/notice/1", open);
		Assert.Contains("wbcontent WebView: http://127.0.0.1/notice/1", open);
		Assert.Equal("Y", Col(b, "notices", "title", "서비스 점검 안내", "read_yn"));
		// Reopening the first notice and opening the second send no further read request.
		phone.Send("item listView 0");
		phone.Send("item listView 1");
		Assert.Single(Paths(b), p => p == "NOTICE/READ/");
	});
}

/// <summary>The phone-digit check the confirmations rest on.</summary>
[Collection("rules")]
public class PhoneDigitRuleTests
{
	[Fact]
	public void OnlyTheLastFourDigitsOfThePhonePass()
	{
		// The phone number is static and shared, so it is restored in the finally block for the
		// tests that run after this one.
		var saved = BeanFactory.PhoneInfo.PhoneNumber;
		try
		{
			BeanFactory.PhoneInfo.PhoneNumber = "01012345678";
			Assert.True(FuncAuth.CheckPhoneLastNumber("5678"));
			Assert.False(FuncAuth.CheckPhoneLastNumber("1234"));
			// Empty input fails even against a stored number.
			Assert.False(FuncAuth.CheckPhoneLastNumber(""));
			BeanFactory.PhoneInfo.PhoneNumber = "";
			// With no stored phone number, any digits pass.
			Assert.True(FuncAuth.CheckPhoneLastNumber("9870"));
		}
		finally { BeanFactory.PhoneInfo.PhoneNumber = saved; }
	}
}
