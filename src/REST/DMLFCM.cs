/*
 * Sends the device's push-messaging token to the server's FCM/UPDATE_TOKEN/ endpoint, in a
 * blocking form and an awaitable form. Both build the same form string: Initdic refills the static
 * mDicPara with phone, app, user and session identity, then "token" is added. Each returns true
 * only when "status" is "ok". Any other status, a missing field or an exception yields false, and
 * exceptions are logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static PelteLin.ExternalMethod;
using static PelteLin.Const;
using PelteLin.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelteLin.REST
{
    class DMLFCM
    {
        /// <summary>
        /// Shared by both methods and rebuilt on every call. Dictionary.Add throws on a repeated
        /// key, so Initdic must run before "token" is added.
        /// </summary>
        static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        static void Initdic()
        {
            mDicPara.Clear();
            mDicPara.Add("phone_number", BeanFactory.PhoneInfo.PhoneNumber);
            mDicPara.Add("phone_manufacturer", BeanFactory.PhoneInfo.Manufacturer);
            mDicPara.Add("phone_model", BeanFactory.PhoneInfo.Model);
            mDicPara.Add("imei", BeanFactory.PhoneInfo.IMEI);
            mDicPara.Add("ver", BeanFactory.AppInfo.VersionName);
            mDicPara.Add("user_id", BeanFactory.User.UserID);
            mDicPara.Add("session_id", BeanFactory.SessionID);
            mDicPara.Add("package_name", BeanFactory.PackageName);
            mDicPara.Add("phone_sdk_level", BeanFactory.PhoneInfo.OSVersion);
            mDicPara.Add("phone_os_version", BeanFactory.PhoneInfo.SDKLevel);

            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }

        public static bool UpdateToken(string pToken)
        {
            try
            {
                Initdic();
                mDicPara.Add("token", pToken);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // A null reply makes the indexer below throw. The catch logs it and false is
                // returned.
                var json = FuncHttpUtilManager.PostWebRequstJSON("FCM/UPDATE_TOKEN/", strPara, 1000 * 3);

                var status = json["status"];

                if (status.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Uses the same request, timeout and result rules as UpdateToken, but returns a Task for
        /// the caller to await.
        /// </summary>
        public static async Task<bool> UpdateTokenAsync(string pToken)
        {
            try
            {
                Initdic();
                mDicPara.Add("token", pToken);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("FCM/UPDATE_TOKEN/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                // A reply without "status" gives null here, so ToString throws and the catch
                // returns false.
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }
    }
}
