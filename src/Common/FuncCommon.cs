/*
 * Reads one key of a JSON token as text, giving an empty string whenever the lookup fails.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json.Linq;

namespace PelteLin.Common
{
    public class FuncCommon
    {
        public static string getTokenValue(JToken pJToken, string pKey)
        {
            try
            {
                // A missing key yields null, so ToString throws and the catch returns an empty
                // string.
                return pJToken[pKey].ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }
    }
}
