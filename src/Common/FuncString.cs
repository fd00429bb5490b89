/*
 * Static string helpers: regex checks on allowed characters and length, a Hangul character count,
 * string reversal, random lowercase letters, and Base64 conversion through a chosen text encoding.
 * The only state the methods share is the static Random that getRandomLetter draws from.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace PelteLin.Common
{
	public class FuncString
	{
		public static Random random = new Random();
		public static bool isPossibleSSID(string pData)
		{
			// Accepts 1 to 100 characters drawn from Hangul syllables, ASCII letters, digits and
			// the listed punctuation. A space is not in the class, so a name containing a space
			// fails. A null pData makes IsMatch throw instead of returning false.
			var regex = new Regex("^[가-힣0-9a-zA-Z\\|\\'\\+\\~\\`\\!\\@\\#\\$%\\^&\\*\\(\\)\\-_\\{\\}\\[\\];\\<\\>\\.\\?/]{1,100}$");
			var result = regex.IsMatch(pData);
			if (!result)
			{
				return false;
			}
			return true;
		}

		public static bool isAlphabetNumeric(string pData)
		{
			var regex = new Regex("^[0-9a-zA-Z]{1,100}$");
			var result = regex.IsMatch(pData);
			if (!result)
			{
				return false;
			}
			return true;
		}

		public static int getCountHangul(string pData)
		{
			// Counts single jamo as well as whole syllables, because the class covers the
			// compatibility jamo as well as the syllable block.
			var hangul = new Regex("[ㄱ-ㅣ가-힣]");
			MatchCollection results = hangul.Matches(pData);
			return results.Count;
		}

		public static string getReserve(string pData)
		{
			string Newdata = pData;
			string results = string.Empty;
		
			foreach (var item in Newdata)
			{
				// Each character is prepended, so "abc" builds "a", then "ba", then "cba". An
				// empty input returns an empty string.
				results = item + results;
			}
			return results;
		}

		public static char getRandomLetter()
		{
			int num = random.Next(0, 26); // Zero to 25 
			// An offset of 0 to 25 from 'a' gives 'a' through 'z'.
			char letter = (char)('a' + num);
			return letter;
		}

		public static string Base64Encoding(string EncodingText, Encoding oEncoding = null)
		{
			if (oEncoding == null)
			{
				oEncoding = Encoding.UTF8;
			}
			// The same encoding must be used to decode. With the UTF-8 default, one Hangul
			// syllable becomes three bytes before Base64.
			byte[] btText = oEncoding.GetBytes(EncodingText);
			return Convert.ToBase64String(btText);
		}

		public static string Base64Decoding(string DecodingText, Encoding oEncoding = null)
		{
			if (oEncoding == null)
			{
				oEncoding = Encoding.UTF8;
			}
			// Input that is not valid Base64 makes FromBase64String throw a FormatException, which
			// reaches the caller.
			byte[] btText = Convert.FromBase64String(DecodingText);
			return oEncoding.GetString(btText);
		}
	}
}
