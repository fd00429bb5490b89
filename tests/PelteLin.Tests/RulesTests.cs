/*
 * Checks, with no phone and no backend, the helpers the app's start uses: FuncDictionary lookups
 * over the code lists in BeanFactory.Info, server date parsing, http_build_query and the password
 * hash. The first test overwrites BeanFactory.Info's lists, which are shared static state, so the
 * class has its own "rules" collection.
 */
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.Tests;

/// <summary>The rules the start rests on: code-table lookups, date parsing, the query string, the password hash.</summary>
[Collection("rules")]
public class RulesTests
{
	/// <summary>
	/// Only type, key, group and value are filled. The description is the key followed by " 설명".
	/// </summary>
	static NodeCode Code(string type, string key, string group = "", string value = "") => new(0, type, key, "", "", group, "", value, "", "", key + " 설명", 0, "", true, false);

	[Fact]
	public void CodeLookupsFilterByTypeKeyAndGroup()
	{
		BeanFactory.Info.listCode = [Code("UNIT_TYPE", "RELAY"), Code("UNIT_LOCATION", "RELAY"), Code("UNIT_TYPE", "IR")];
		BeanFactory.Info.listCodeGroup = [Code("UNIT_TYPE", "RELAY", "COMMAND", "a"), Code("UNIT_TYPE", "RELAY", "HOLDING", "b"), Code("UNIT_TYPE", "IR", "COMMAND", "c")];

		Assert.Equal("UNIT_TYPE", FuncDictionary.InfoCode(Const.eCodeType.UNIT_TYPE, "RELAY").codeType);
		Assert.Null(FuncDictionary.InfoCode(Const.eCodeType.UNIT_TYPE, "NOPE"));

		var all = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, true);
		// true adds a leading empty entry. The UNIT_LOCATION row is left out, and positions number
		// the result from 0.
		Assert.Equal(["", "RELAY", "IR"], all.Select(c => c.Key));
		Assert.Equal([0, 1, 2], all.Select(c => c.position));

		var group = FuncDictionary.InfoCodeGroupList(Const.eCodeType.UNIT_TYPE, "RELAY", Const.eCodeTypeGroup.COMMAND);
		Assert.Equal("a", Assert.Single(group).codeValue);
	}

	[Fact]
	public void ServerTimeParsesAndBadTextGivesNoTime()
	{
		Assert.Equal(new DateTime(2026, 12, 13, 8, 9, 10), "2026-12-13 08:09:10".getDateTime());
		// Unparsable text gives default(DateTime) rather than an exception.
		Assert.Equal(default, "not a date".getDateTime());
	}

	[Fact]
	public void QueryStringLowersKeysEncodesValuesAndDropsNulls()
	{
		var query = FuncHttpUtilManager.http_build_query(new Dictionary<string, string> { ["User_ID"] = "a b/c", ["session_id"] = null, ["nick"] = "가" });
		// Worked example: User_ID becomes user_id, "a b/c" becomes a+b%2Fc, and the null
		// session_id is dropped.
		Assert.Equal("user_id=a+b%2Fc&nick=%EA%B0%80", query);
	}

	[Fact]
	public void PasswordHashIsLowerHexSha256()
	{
		Assert.Equal("03ac674216f3e15c761ee1a5e255f067953623c8b388b4459e13f978d7c846f4", FuncCryptography.SHA256Hash("1234"));
	}
}
