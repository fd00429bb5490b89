using System;
using System.Linq;
using Android.Content.Res;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace PelteLin
{
    public static class ExternalMethod
    {

        /// <summary>
        /// Exchanges two elements in place: for [a, b, c], Swap(0, 2) leaves [c, b, a], and equal
        /// indexes change nothing. Both reads happen before the first write, so an out-of-range
        /// index throws from the indexer and leaves the list unchanged.
        /// </summary>
        public static void Swap<T>(this List<T> list, int indexA, int indexB)
        {
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }

        /// <summary>
        /// A null token and any exception from FuncMath.Vali both give 0, so a failed read cannot
        /// be told apart from a real zero.
        /// </summary>
        public static int ToInt(this JToken jToken)
        {
            try
            {
                if (jToken != null)
                {
                    return Common.FuncMath.Vali((jToken.ToString()));
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Newtonsoft's JObject indexer gives null for a missing property, so the following
        /// ToString throws and the catch returns an empty string; a null token, or a token type
        /// that rejects a string key, ends the same way.
        /// </summary>
        public static string ToString(this JToken jToken, string pName)
        {
            try
            {
                if (jToken != null)
                {
                    return jToken[pName].ToString();
                }
                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Has no try block, unlike ToInt, so an exception from the FuncMath calls reaches the
        /// caller; only a null token maps to 0.
        /// </summary>
        public static double ToDouble(this JToken jToken, int pDecimal)
        {
            if (jToken != null)
            {
                return Common.FuncMath.Round(Common.FuncMath.ValDouble(jToken.ToString()), pDecimal);
            }
            return 0;
        }

        public static double ToDouble(this JToken jToken)
        {
            if (jToken != null)
            {
                return Common.FuncMath.ValDouble(jToken.ToString());
            }
            return 0;
        }


        public static int ToInt(this double pValue)
        {
            return Common.FuncMath.Vali(pValue);
        }

        public static int ToInt(this string pValue)
        {
            return Common.FuncMath.Vali(pValue);
        }
        public static short ToShort(this string pValue)
        {
            return Common.FuncMath.ValShort(pValue);
        }

        public static int ToInt(this bool pValue)
        {
            if (pValue)
            {
                return 1;
            }
            return 0;
        }

        public static string ToStringYN(this bool pValue)
        {
            if (pValue)
            {
                return "Y";
            }
            return "N";
        }

        public static long ToLong(this string pValue)
        {
            return Common.FuncMath.Val(pValue);
        }

        public static bool ToBool(this string pValue)
        {
            return Common.FuncMath.ValBool(pValue);
        }

        public static double ToDouble(this string pValue)
        {
            return Common.FuncMath.ValDouble(pValue);
        }

        public static double Round(this double pValue, int decimals)
        {
            return Common.FuncMath.Round(pValue, decimals);
        }

        /// <summary>
        /// Matches member names case-insensitively, so "red" finds Red, and Enum.Parse also accepts
        /// a numeric string. A null, empty or unknown name gives the value 0 cast to T, whether or
        /// not T defines a member for 0; if T is not an enum, the Enum.ToObject call in the catch
        /// throws as well.
        /// </summary>
        public static T ParseEnum<T>(this string pValue)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), pValue, true);
            }
            catch (Exception ex)
            {
                return (T)Enum.ToObject(typeof(T), 0);
            }
        }

        /// <summary>
        /// Enum.ToObject does not check that the number names a defined member, so 99 becomes (T)99
        /// rather than the fallback.
        /// </summary>
        public static T ParseEnum<T>(this int pValue)
        {
            try
            {
                return (T)Enum.ToObject(typeof(T), pValue);
            }
            catch (Exception ex)
            {
                return (T)Enum.ToObject(typeof(T), 0);
            }
        }

        /// <summary>
        /// BitConverter.GetBytes uses the machine's byte order, so on a little-endian device 258
        /// (0x00000102) yields bytes 02-01-00-00, which are reversed to "00-00-01-02". Any failure
        /// in the inner try returns an empty string.
        /// </summary>
        public static string ToHexReserve(this int pSource)
        {
            try
            {

                string _ret = string.Empty;
                try
                {
                    _ret = BitConverter.ToString(BitConverter.GetBytes(pSource).Reverse().ToArray());
                }
                catch
                {
                    return string.Empty;
                }
                return _ret;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Parses decimal text as a 16-bit integer and prints at least two uppercase hex digits:
        /// "10" gives "0A", "255" gives "FF", and "-1" gives "FFFF". Non-numeric text or a value
        /// outside -32768..32767 gives an empty string, and Convert.ToInt16 treats null as 0,
        /// giving "00".
        /// </summary>
        public static string ToHex(this string pSource)
        {
            try
            {
                string _ret = string.Empty;
                try
                {
                    _ret = String.Format("{0:X2}", Convert.ToInt16(pSource));
                }
                catch
                {
                    return string.Empty;
                }
                return _ret;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// "ABCDE".Right(2) is "DE". A negative length, one longer than the string, or a null
        /// string makes Substring fail; the exception is written to the console and an empty string
        /// is returned.
        /// </summary>
        public static string Right(this string pString, int pLength)
        {
            try
            {
                return pString.Substring(pString.Length - pLength, pLength);
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
            return "";
        }

        public static int Vali(this string pValue)
        {
            return Common.FuncMath.Vali(pValue);
        }

        public static double ValDouble(this string pValue)
        {
            return Common.FuncMath.ValDouble(pValue);
        }

        public static bool ValBool(this string pValue)
        {
            return Common.FuncMath.ValBool(pValue);
        }

        /// <summary>
        /// "{0}-{1}".FormatWith(1, 2) gives "1-2"; a placeholder index with no matching argument
        /// throws FormatException.
        /// </summary>
        public static string FormatWith(this string pFormat, params object[] pArgs)
        {
            return string.Format(pFormat, pArgs);
        }

        /// <summary>
        /// "HHmm" (0730) -> "HH:mm" (07:30). Shorter text is returned as it is.
        /// </summary>
        public static string getString2HourMinute(this string pTime)
        {
            // A null time gives an empty string rather than null.
            if (pTime == null || pTime.Length < 4) return pTime ?? "";
            // Only the first four characters are used, so "073015" becomes "07:30"; they are not
            // checked to be digits.
            return string.Format("{0}:{1}", pTime.Substring(0, 2), pTime.Substring(2, 2));
        }
    
        /// <summary>
        /// These one-line members add no logic and pass every argument through, so behaviour on
        /// null or failure is that of the Common helpers; each CommandControlHolding pair differs
        /// only by the extra pCmdValueData2 argument.
        /// </summary>
        public static void LogWrite(this Exception pEx) { Common.FuncLog.LogWrite(pEx); }
        public static bool IsRestartApp(this Android.Content.Context pContext) { return Common.FuncSystem.IsRestartApp(pContext); }
        public static void Vibrator(this Android.Content.Context pContext, int pMiliseconds) { Common.FuncSystem.Vibrator(pContext, pMiliseconds); }
        public static System.Threading.Tasks.Task<bool> CommandControlHoldingAsync(this string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData) { return Common.FuncCommand.CommandControlHoldingAsync(pMacAddress, pUnitAddress, pCmdNum, pFunc, pCmdValue, pCmdValueData); }
        public static System.Threading.Tasks.Task<bool> CommandControlHoldingAsync(this string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData, string pCmdValueData2) { return Common.FuncCommand.CommandControlHoldingAsync(pMacAddress, pUnitAddress, pCmdNum, pFunc, pCmdValue, pCmdValueData, pCmdValueData2); }
        public static System.Threading.Tasks.Task<bool> CommandControlHoldingFindAsync(this string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData) { return Common.FuncCommand.CommandControlHoldingFindAsync(pMacAddress, pUnitAddress, pCmdNum, pFunc, pCmdValue, pCmdValueData); }
        public static System.Threading.Tasks.Task<bool> CommandControlHoldingFindAsync(this string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData, string pCmdValueData2) { return Common.FuncCommand.CommandControlHoldingFindAsync(pMacAddress, pUnitAddress, pCmdNum, pFunc, pCmdValue, pCmdValueData, pCmdValueData2); }
        public static System.Threading.Tasks.Task<int> AlertNumberAsync(this Android.Content.Context pContext, string pTitle, string pMessage, int minValue, int maxValue, int value) { return Common.FuncWidgets.AlertNumberAsync(pContext, pTitle, pMessage, minValue, maxValue, value); }
        public static System.Threading.Tasks.Task<double> AlertDoubleAsync(this Android.Content.Context pContext, string pTitle, string pMessage, double minValue, double maxValue, double value) { return Common.FuncWidgets.AlertDoubleAsync(pContext, pTitle, pMessage, minValue, maxValue, value); }
        public static System.Threading.Tasks.Task<double[]> AlertDoubleAsync_Value2_ex(this Android.Content.Context pContext, string pTitle, string pMessage, string pTitleInput, string pTitleInput2, double minValue, double maxValue, double value, double value2) { return Common.FuncWidgets.AlertDoubleAsync_Value2_ex(pContext, pTitle, pMessage, pTitleInput, pTitleInput2, minValue, maxValue, value, value2); }
        public static System.Threading.Tasks.Task<Models.NodeCode> AlertListNodeCodeAsync(this Android.Content.Context pContext, string pTitle, string pMessage, List<Models.NodeCode> lstNode, string value) { return Common.FuncWidgets.AlertListNodeCodeAsync(pContext, pTitle, pMessage, lstNode, value); }
}
}
