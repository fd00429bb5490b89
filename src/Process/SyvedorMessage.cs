/*
 * Builds a space-separated hex message from a user ID: "10", the ID via ToHexReserve, then twelve
 * "00" fields.
 */
using PelteLin.Common;
using PelteLin.Process;
using Android.Content;
using Android.Preferences;
using Android.OS;
using Android.Util;

namespace PelteLin.Process
{
    public class SyvedorMessage
    {
        public static string AddUserID(int pUserID)
        {
            string Msg = string.Format(@"10 {0}  00 00 00 00 00 00 00 00 00 00 00 00", ExternalMethod.ToHexReserve(pUserID));
            return Msg;
        }
    }
}
