/*
 * Fetches a date-time value from the server by GET request and parses it into a DateTime. Both
 * public methods take the same path. They request an endpoint and read the "status" field. On "ok"
 * they pass the "result" text to FuncDateTime.getDateTime. Any other status, or any exception from
 * the request or the parsing, ends in the default DateTime value (DateTime.MinValue), so callers
 * must test for that value rather than catch errors. The two methods differ only in the endpoint
 * path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static PelteLin.Const;
using static PelteLin.ExternalMethod;

namespace PelteLin.REST
{
    public class DMLCheck
    {

        //리턴정상 : {"status" : "ok", "result" : "2023-03-13 23:56:00"}

        static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        static void Initdic()
        {
            mDicPara.Clear();
            mDicPara.Add("phone_number", BeanFactory.PhoneInfo.PhoneNumber);
            mDicPara.Add("phone_manufacturer", BeanFactory.PhoneInfo.Manufacturer);
            mDicPara.Add("phone_model", BeanFactory.PhoneInfo.Model);
            mDicPara.Add("imei", BeanFactory.PhoneInfo.IMEI);
            mDicPara.Add("user_id", BeanFactory.User.UserID);
            mDicPara.Add("ver", BeanFactory.AppInfo.VersionName);
            mDicPara.Add("session_id", BeanFactory.SessionID);
            mDicPara.Add("package_name", BeanFactory.PackageName);
            mDicPara.Add("phone_sdk_level", BeanFactory.PhoneInfo.OSVersion);
            mDicPara.Add("phone_os_version", BeanFactory.PhoneInfo.SDKLevel);

            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }


        /// <summary>
        /// pTimeOut goes straight to the HTTP helper. The default 1000 * 5 is 5000, on the same
        /// scale as the 1000 * 3 that the device calls describe as three seconds.
        /// </summary>
        public static async Task<DateTime> GetDateTimeAsync(int pTimeOut = 1000 * 5)
        {
            try
            {
                var task1 = FuncHttpUtilManager.GetWebRequstJSONAsync("CHECK/DATE_TIME/", pTimeOut);
                JObject results1 = await task1;
                var resp1 = results1;

                // A reply without "status" makes st1 null, so the ToString below throws. The catch
                // turns that into the default return as well.
                var st1 = resp1["status"];

                if (st1.ToString() == "ok")
                {
                    st1 = resp1["result"]; // As.Rows
                    string ret = st1.ToString();
                    return FuncDateTime.getDateTime(ret);
                }
            }
            catch (Exception ex)
            {
            }

            return new DateTime();
        }

        /// <summary>
        /// Same flow and the same fallback as GetDateTimeAsync, sent to CHECK/DATE_TIME2/ instead.
        /// </summary>
        public static async Task<DateTime> GetDateTimeAsync2(int pTimeOut=1000 * 5)
        {
            try
            {
                var task1 = FuncHttpUtilManager.GetWebRequstJSONAsync("CHECK/DATE_TIME2/", pTimeOut);
                JObject results1 = await task1;
                var resp1 = results1;

                var st1 = resp1["status"];

                if (st1.ToString() == "ok")
                {
                    st1 = resp1["result"]; // As.Rows
                    string ret = st1.ToString();
                    return FuncDateTime.getDateTime(ret);
                }
            }
            catch (Exception ex)
            {
            }

            return new DateTime();
        }


    }


}
