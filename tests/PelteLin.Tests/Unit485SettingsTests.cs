using Newtonsoft.Json.Linq;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The RS-485 device settings screens, each opened from the unit list's row menu "485 장치 설정" on a backend of its own.</summary>
[Collection("phone")]
public class Unit485SettingsTests
{
	/// <summary>Logs in as the Setup user, lists a gateway's units (the warehouse's, else the cold room's with firmware 8.61) and opens the device settings of one.</summary>
	static Phone Open(Backend b, string name, string screen, int gateway = 1)
	{
		var phone = StartTests.Open(b, "제어 장치 관리", "setup01");
		OpenRow(phone, name, screen, gateway);
		return phone;
	}

	static void OpenRow(Phone phone, string name, string screen, int gateway)
	{
		var list = phone.Send("select groupunit_spinnerGateway " + gateway);
		if (!list.Contains("\"" + name + "\"")) list = phone.Send("screen"); // already selected: nothing changed
		var before = list[..list.IndexOf("txt_title_left TextView: \"" + name + "\"")];
		phone.Send("item list2_recyclerView1 " + before[(before.LastIndexOf('#') + 1)..].Split('\n')[0] + " img_action_menu");
		Assert.Contains("[PelteLin.SubActivity.Unit485." + screen + "]", phone.Send("menu popup_setting_unit_485"));
	}

	static void On(Action<Backend> job, Action<Backend> edit = null)
	{
		var b = Backend.Start();
		lock (b.Gate) edit?.Invoke(b);
		try { job(b); } finally { b.Stop(); }
	}

	static List<string> Cmds(Backend b) { lock (b.Gate) return b.Commands.Select(c => $"{c["command"]} {c["command_num"]} {c["command_value"]}").ToList(); }
	static string Field(string screen, string id) => System.Text.RegularExpressions.Regex.Match(screen, id + " Button: \"([^\"]*)\"").Groups[1].Value;

	[Fact]
	public void ReadsScaledValuesWritesOneAndFollowsTheNewAddress()
	{
		On(b =>
		{
			using var phone = Open(b, "환경 온습도", "SettingSHT20Modbus");
			phone.Send("tap btnReadData");
			var read = phone.Send("wait 10000");
			Assert.Equal(("10", "1.5", "-1"), (Field(read, "edtAddr"), Field(read, "edtCorrectionTemp"), Field(read, "edtCorrectionHumi")));

			phone.Send("tap edtCorrectionTemp");
			phone.Send("type EditText -2.5");
			phone.Send("dialog ok");
			phone.Send("tap btnCorrectionTemp");
			Assert.Equal("-2.5", Field(phone.Send("wait 5500"), "edtCorrectionTemp"));
			Assert.Contains("CTRL_485 10,6,259 65511", Cmds(b));

			phone.Send("tap edtAddr");
			phone.Send("type EditText 21");
			phone.Send("dialog ok");
			phone.Send("tap btnAddr");
			var moved = phone.Send("wait 5500");
			Assert.Contains("spinner_numeric Spinner: \"21\"", moved);
			Assert.Equal("21", Field(moved, "edtAddr"));
			Assert.Contains("CTRL_485_FIND 21,3,257 1", Cmds(b));

			// A negative display value is written as unsigned and shown again as entered.
			phone.Send("back");
			OpenRow(phone, "전광판 4자리", "SettingFND_4Digit", 1);
			phone.Send("tap edtFndValue");
			phone.Send("type EditText -5");
			phone.Send("dialog ok");
			phone.Send("tap btnFndValue");
			Assert.Equal("-5", Field(phone.Send("wait 6000"), "edtFndValue"));
			Assert.Contains("CTRL_485 15,6,308 65531", Cmds(b));
		});
	}

	[Fact]
	public void ListValueIsWrittenAsItsCodeAndReadBack()
	{
		On(b =>
		{
			// SM_BCT binds its rows although its type has an address-change row it shows no field for.
			using var phone = Open(b, "전류 센서", "SettingSM_BCT");
			phone.Send("tap buttonDataRead");
			var read = phone.Send("wait 13000");
			Assert.Equal(("1.2", "3", "1"), (Field(read, "editTextCorrectionTemp"), Field(read, "editTextCorrectionCurr"), Field(read, "editTextSensorCurr")));

			phone.Send("tap editTextSensorCurr");
			phone.Send("select Spinner 2");
			phone.Send("dialog ok");
			phone.Send("tap buttonSensorCurrSet");
			Assert.Equal("2", Field(phone.Send("wait 5500"), "editTextSensorCurr"));
			Assert.Contains("CTRL_485 13,6,3 2", Cmds(b));

			// A negative current correction is written as unsigned and shown again as entered.
			phone.Send("tap editTextCorrectionCurr");
			phone.Send("type EditText -5");
			phone.Send("dialog ok");
			phone.Send("tap buttonCorrectionCurr");
			Assert.Equal("-5", Field(phone.Send("wait 5500"), "editTextCorrectionCurr"));
			Assert.Contains("CTRL_485 13,6,2 65531", Cmds(b));

			// So is a negative 20 mA value of the analog sensor.
			phone.Send("back");
			OpenRow(phone, "아날로그 센서", "SettingSM_420", 1);
			phone.Send("tap edtDC420Max");
			phone.Send("type EditText -50");
			phone.Send("dialog ok");
			phone.Send("tap btnDC420Max");
			Assert.Equal("-50", Field(phone.Send("wait 6000"), "edtDC420Max"));
			Assert.Contains("CTRL_485 18,6,2 65486", Cmds(b));
		});
	}

	[Fact]
	public void SaveAllWritesEveryModeRegisterWithBothHoldTimes()
	{
		On(b =>
		{
			using var phone = Open(b, "릴레이 모듈", "SettingRM_30L");
			// Nothing read yet: a cancelled hold-time dialog leaves no value to apply.
			phone.Send("select cboOutputType 3");
			phone.Send("tap edtActionTime");
			phone.Send("dialog cancel");
			Assert.Contains("toast: 적용할 데이터가 존재하지 않습니다.", phone.Send("tap btnActionTime"));
			phone.Send("tap btnReadData");
			Assert.Contains("edtActionTime Button: \"On - 5, Off - 3\"", phone.Send("wait 14000"));
			phone.Send("tap edtActionTime");
			phone.Send("type EditText 7");
			phone.Send("dialog ok");
			phone.Send("tap btnSave");
			Assert.Contains("edtActionTime Button: \"On - 7, Off - 3\"", phone.Send("wait 20000"));
			var cmds = Cmds(b);
			Assert.Contains("CTRL_485 14,6,50 20", cmds);
			Assert.Contains("CTRL_485 14,6,52 7,3", cmds);
			Assert.Contains("CTRL_485 14,6,53 1", cmds);
		});
	}

	[Fact]
	public void MeasurementTypeRebindsFieldsAndRegisters()
	{
		On(b =>
		{
			using var phone = Open(b, "온습도 조절기", "SettingZL_7850R");
			Assert.Contains("(hint: 제습, 가습)", phone.Send("select cboMeasurementType 1"));
			phone.Send("tap btnRead");
			var read = phone.Send("wait 17000");
			Assert.Equal(("60", "5"), (Field(read, "edtSetting"), Field(read, "edtHysteresis")));
			phone.Send("tap edtSetting");
			phone.Send("type EditText 55.5");
			phone.Send("dialog ok");
			phone.Send("tap btnSetting");
			Assert.Equal("55.5", Field(phone.Send("wait 5500"), "edtSetting"));
			Assert.Contains("CTRL_485 23,6,33 555", Cmds(b));

			// DSFOX_XR10 binds plain registers; its measurement type picks the control modes offered.
			phone.Send("back");
			OpenRow(phone, "디지털 온도 조절기", "SettingDSFOX_XR10", 1);
			phone.Send("select cboMeasurementType 1");
			var modes = phone.Send("tap edtControl");
			Assert.Contains("가습", modes);
			Assert.DoesNotContain("가열", modes);
		});
	}

	[Fact]
	public void FoxPairWritesAndReadsByMeasurementType()
	{
		const string Mac = "00.1A.2B.3C.4D.03";
		On(b =>
		{
			// Offered only on a gateway with firmware 8.61 or later; registers go as (type<<8)|reg with functions 87 (write) and 82 (read).
			using var phone = Open(b, "쇼케이스 온도 조절기", "SettingFOX_2001CC", 2);
			var temp = phone.Send("screen");
			Assert.Equal(("-18", "3분 20초", "쿨링"), (Field(temp, "edtSetting"), Field(temp, "edtOutDelay"), Field(temp, "edtControl")));
			var humi = phone.Send("select cboMeasurementType 1");
			Assert.Equal(("70", "2분 0초", "가습"), (Field(humi, "edtSetting"), Field(humi, "edtOutDelay"), Field(humi, "edtControl")));
			// The humidity delay goes as packed minutes and seconds, as the temperature one does.
			phone.Send("tap btnOutDelay");
			Assert.Equal("2분 0초", Field(phone.Send("wait 7500"), "edtOutDelay"));
			Assert.Contains("CTRL_485 31,87,2,55 512", Cmds(b));
			Assert.Contains("CTRL_485_FIND 31,82,2,55 1", Cmds(b));

			phone.Send("back");
			OpenRow(phone, "냉장 온습도 조절기", "SettingFOX_8300R1", 2);
			phone.Send("tap edtSetting");
			phone.Send("type EditText 4.5");
			phone.Send("dialog ok");
			phone.Send("tap btnSetting");
			Assert.Equal("4.5", Field(phone.Send("wait 7500"), "edtSetting"));
			Assert.Contains("CTRL_485 30,87,1,48 45", Cmds(b));
		}, b =>
		{
			// what an earlier read left in the mailbox
			foreach (var r in b.T("regs").Where(r => (string)r["mac"] == Mac).ToList())
				b.Handle("POST", "GATEWAY/COMMAND/", $"user_id=setup01&mac_address={Mac}&command=CTRL_485_FIND&command_num={r["addr"]},82,{(int)r["reg_addr"] >> 8},{(int)r["reg_addr"] & 0xFF}&command_value=1");
			b.Commands.Clear();
		});
	}

	[Fact]
	public void WindVaneAddressIsReadAndMoved()
	{
		On(b =>
		{
			using var phone = Open(b, "풍향계", "SettingAddress", 0);
			phone.Send("tap btnReadData");
			Assert.Equal("5", Field(phone.Send("wait 5000"), "edtAddr"));
			phone.Send("tap edtAddr");
			phone.Send("type EditText 7");
			phone.Send("dialog ok");
			phone.Send("tap btnAddr");
			var moved = phone.Send("wait 10000");
			Assert.Contains("cboUnitAddr Spinner: \"7\"", moved);
			Assert.Equal("7", Field(moved, "edtAddr"));
			Assert.Contains("CTRL_485 5,0x06,2000 7", Cmds(b));
			Assert.Contains("CTRL_485_FIND 7,0x03,2000 1", Cmds(b));
			lock (b.Gate) Assert.Equal("7", (string)b.Find("units", "device_name", "풍향계")["device_id"]);
		});
	}

	[Fact]
	public void RawHeatingAndTheRefusals()
	{
		// Without its command row the humidity correction button has no command.
		On(b =>
		{
			using var phone = Open(b, "온습도 변환기", "SettingCNT_TM100");
			Assert.Contains("toast: 적용할 데이터가 존재하지 않습니다.", phone.Send("tap btnSensorHeating"));
			phone.Send("tap btnReadData");
			var read = phone.Send("wait 25000");
			Assert.Equal(("1", "-1", "11"), (Field(read, "edtSensorHeating"), Field(read, "edtCorrectionTemp"), Field(read, "edtAddr")));
			Assert.Contains("toast: 명령어가 등록되지 않았습니다.", phone.Send("tap btnCorrectionHumi"));

			// An address out of the dialog's range is refused there: the field keeps its value and nothing is sent.
			int writes = Cmds(b).Count(c => c.StartsWith("CTRL_485 "));
			phone.Send("tap edtAddr");
			phone.Send("type EditText 40");
			phone.Send("dialog ok");
			Assert.Equal("11", Field(phone.Send("screen"), "edtAddr"));
			Assert.Equal(writes, Cmds(b).Count(c => c.StartsWith("CTRL_485 ")));
			// Heating is shown raw, so applying it again writes the same value.
			phone.Send("tap btnSensorHeating");
			phone.Send("wait 5500");
			Assert.Contains("CTRL_485 11,6,1 1", Cmds(b));
		}, b => b.Tables["code_groups"].RemoveAll(c => (string)c["code_key"] == "CNT_TM100" && (string)c["sub_key_action"] == "HUMI" && (string)c["sub_key"] == "CORRECTION"));
	}
}
