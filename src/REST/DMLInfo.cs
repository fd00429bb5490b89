/*
 * Wraps a set of INFO/ endpoints of the app's REST backend as static calls that return plain
 * strings or NodeCode lists, or update the current user's permission flags. Every public method
 * first calls Initdic to refill the shared static parameter dictionary with device, app and
 * session fields. It then adds its own request fields, encodes the dictionary with
 * FuncHttpUtilManager.http_build_query and posts it. A reply's "result" is read only after its
 * "status" reads "ok". Any exception, from the post or from a missing JSON key, is logged through
 * FuncLog and turned into an empty string or an empty or partly filled list rather than thrown.
 */
using Android.Locations;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.REST
{
    /// <summary>
    /// Holds no instance state; every member is static and shares the two dictionaries below.
    /// </summary>
    class DMLInfo
    {
        /// <summary>
        /// Request fields sent with every call and shared by all methods, so at any moment it holds
        /// whatever the last Initdic call plus that method's own extra keys put there.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Holds mDicPara under the key "auth"; it is cleared and refilled together with it in
        /// Initdic.
        /// </summary>
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();


        /// <summary>
        /// Must run before each request. Clearing mDicPara keeps the Add calls below, and each
        /// method's extra Add calls such as code_type or code_key, from throwing ArgumentException
        /// on keys left over from the previous request. Values are read fresh from BeanFactory each
        /// time, so a changed user or session is sent on the next call.
        /// </summary>
        private static void Initdic()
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

        /// <summary>
        /// Synchronously posts only the auth fields to INFO/REMOTEIP/ and returns the remote_ip
        /// value of the first row of result. It returns an empty string when status is not "ok" or
        /// on any exception, including an empty result array, where result[0] throws.
        /// </summary>
        public static string RemoteIP()
        {
            try
            {
                Initdic();
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = FuncHttpUtilManager.PostWebRequstJSONConfirm("INFO/REMOTEIP/", jsonData, 3000);
                var result = status["status"];
                // The comparison is on the token's text, so a status of "OK" or any other value
                // falls through to the empty-string return.
                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    return result[0]["remote_ip"].ToString();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return "";
        }

        /// <summary>
        /// Awaited counterpart for INFO/COUNTRY/ that returns the first result row's country, with
        /// the same empty-string fallback as RemoteIP.
        /// </summary>
        public static async Task<string> RemoteCountryAsync()
        {
            try
            {
                Initdic();
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("INFO/COUNTRY/", jsonData, 3000, false);
                var result = status["status"];
                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    return result[0]["country"].ToString();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return "";
        }

        /// <summary>
        /// Adds the device's address, latitude and longitude to the auth fields and posts them to
        /// INFO/LOCATION/. It returns an empty string on every path.
        /// </summary>
        public static async Task<string> RemoteLocation()
        {
            try
            {
                Initdic();
                var mLocationInfo = string.Empty;
                Location l = null;
                // Uses the main activity as the context for FuncGPS when one exists, otherwise the
                // loading activity; mLocationInfo receives the address text through the ref
                // parameter.
                if(BeanFactory.Current.MainActivity != null)
                {
                    l = FuncGPS.CurrentLocation(BeanFactory.Current.MainActivity,ref mLocationInfo);
                }else
                {
                    l = FuncGPS.CurrentLocation(BeanFactory.Current.LoadingActivity, ref mLocationInfo);
                }

                // Newlines are stripped from the address before it is sent. If FuncGPS returns no
                // location, reading l.Latitude throws, the catch logs it, and nothing is posted.
                mDicPara.Add("install_address", mLocationInfo.Replace("\n", ""));
                mDicPara.Add("install_latitude", l.Latitude.ToString()); //위도
                mDicPara.Add("install_longitude", l.Longitude.ToString());//경도
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("INFO/LOCATION/", jsonData, 3000, false);
                var result = status["status"];
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return "";
        }

        /// <summary>
        /// Fetches the code list for one code type from INFO/CODE/ and maps each result row to a
        /// NodeCode whose first argument is its position in the returned list. With AllSeleted set,
        /// a placeholder row labelled "전체" is put first at index 0, with sort -1 and true in the
        /// two places that real rows fill from use_flag and default_set. Server rows then shift by
        /// one, so three rows get indices 1, 2 and 3. A non-"ok" status gives an empty list; if a
        /// row lacks a key read below, the exception is logged and the rows built so far are
        /// returned.
        /// </summary>
        public static List<NodeCode> CodeDictionary(string pCodeType = "", bool AllSeleted= false)
        {
            List<NodeCode> lstNodes = new List<NodeCode>();
            try
            {
                Initdic();
                mDicPara.Add("code_type", pCodeType);
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = FuncHttpUtilManager.PostWebRequstJSONConfirm("INFO/CODE/", jsonData, 3000);
                var result = status["status"];
                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    int StartIdx = 0;

                    if(AllSeleted)
                    {
                        lstNodes.Add(new NodeCode(0, "", "", "", "", "", "", "", "","", "전체", -1, "", true, true,"", ""));
                        StartIdx = 1;
                    }

                    for (int ix = 0; ix < result.Count(); ix++)
                    {
                        // The two empty strings after code_key, and the last two, are not filled
                        // from this endpoint. Sort goes through FuncMath.Vali, and use_flag and
                        // default_set go through FuncMath.ValBool.
                        lstNodes.Add(new NodeCode(ix + StartIdx, result[ix]["code_type"].ToString(), result[ix]["code_key"].ToString(), "", "", result[ix]["code_group_type"].ToString(), result[ix]["code_group_key"].ToString(), result[ix]["code_value"].ToString(), result[ix]["code_value2"].ToString(), result[ix]["code_value3"].ToString(), result[ix]["code_desc"].ToString(), FuncMath.Vali(result[ix]["sort"].ToString()), result[ix]["memo"].ToString(), FuncMath.ValBool(result[ix]["use_flag"].ToString()), FuncMath.ValBool(result[ix]["default_set"].ToString()),"",""));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }
        /// <summary>
        /// Awaited form of CodeDictionary, with the same request fields, placeholder rule and row
        /// mapping; only the post itself is awaited.
        /// </summary>
        public static async Task<List<NodeCode>> CodeDictionaryAsync(string pCodeType = "", bool AllSeleted = false)
        {
             List<NodeCode> lstNodes = new List<NodeCode>();
            try
            {
                Initdic();
                mDicPara.Add("code_type", pCodeType);
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("INFO/CODE/", jsonData, 3000, false);
                var result = status["status"];
                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    int StartIdx = 0;

                    if (AllSeleted)
                    {
                        lstNodes.Add(new NodeCode(0, "", "", "", "", "", "", "", "", "","전체", -1, "", true, true,"", ""));
                        StartIdx = 1;
                    }

                    for (int ix = 0; ix < result.Count(); ix++)
                    {
                        lstNodes.Add(new NodeCode(ix + StartIdx, result[ix]["code_type"].ToString(), result[ix]["code_key"].ToString(), "", "" ,result[ix]["code_group_type"].ToString(), result[ix]["code_group_key"].ToString(), result[ix]["code_value"].ToString(), result[ix]["code_value2"].ToString(), result[ix]["code_value3"].ToString(),result[ix]["code_desc"].ToString(), FuncMath.Vali(result[ix]["sort"].ToString()), result[ix]["memo"].ToString(), FuncMath.ValBool(result[ix]["use_flag"].ToString()), FuncMath.ValBool(result[ix]["default_set"].ToString()), "", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }
        /// <summary>
        /// Sends the enum member's name as the code type string, so the member name has to equal
        /// the server's code_type value.
        /// </summary>
        public static List<NodeCode> CodeDictionary(Const.eCodeType pCodeType, bool AllSeleted = false)
        {
            return CodeDictionary(pCodeType.ToString(), AllSeleted);
        }

        /// <summary>
        /// Works like CodeDictionary but also posts code_key, sends the request to INFO/CODE_SUB/
        /// and fills the fourth NodeCode argument from code_sub_key. For example, AllSeleted false
        /// with two rows gives indices 0 and 1.
        /// </summary>
        public static List<NodeCode> CodeDictionarySub(string pCodeType, string pCodeKey, bool AllSeleted = false)
        {
            List<NodeCode> lstNodes = new List<NodeCode>();
            try
            {
                Initdic();
                mDicPara.Add("code_type", pCodeType);
                mDicPara.Add("code_key", pCodeKey);
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = FuncHttpUtilManager.PostWebRequstJSONConfirm("INFO/CODE_SUB/", jsonData, 3000);
                var result = status["status"];

                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    int StartIdx = 0;

                    if (AllSeleted)
                    {
                        lstNodes.Add(new NodeCode(0, "", "", "", "", "", "", "", "", "", "전체",-1, "", true, true, "", ""));
                        StartIdx = 1;
                    }

                    for (int ix = 0; ix < result.Count(); ix++)
                    {
                        lstNodes.Add(new NodeCode(ix + StartIdx, result[ix]["code_type"].ToString(), result[ix]["code_key"].ToString(), result[ix]["code_sub_key"].ToString(), "", result[ix]["code_group_type"].ToString(), result[ix]["code_group_key"].ToString(), result[ix]["code_value"].ToString(), result[ix]["code_value2"].ToString(), result[ix]["code_value3"].ToString(), result[ix]["code_desc"].ToString(), FuncMath.Vali(result[ix]["sort"].ToString()), result[ix]["memo"].ToString(), FuncMath.ValBool(result[ix]["use_flag"].ToString()), FuncMath.ValBool(result[ix]["default_set"].ToString()), "", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }

        /// <summary>
        /// Posts code_type, code_key and sub_group to INFO/CODE_GROUP/, whose rows carry a
        /// different field set (sub_key, sub_key_action, value1 to value4, description) than the
        /// other code endpoints. Omitted arguments are sent as empty strings, not left out of the
        /// request.
        /// </summary>
        public static List<NodeCode> CodeDictionaryGroup(string pCodeType = "", string pCodeKey = "",string pSubGroup="" , bool AllSeleted = false)
        {
            List<NodeCode> lstNodes = new List<NodeCode>();
            try
            {
                Initdic();
                mDicPara.Add("code_type", pCodeType);
                mDicPara.Add("code_key", pCodeKey);
                mDicPara.Add("sub_group", pSubGroup);
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = FuncHttpUtilManager.PostWebRequstJSONConfirm("INFO/CODE_GROUP/", jsonData, 3000);
                var result = status["status"];

                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    int StartIdx = 0;

                    if(AllSeleted)
                    {
                        lstNodes.Add(new NodeCode(0, "", "", "", "", "", "", "", "", "", "전체", -1, "", true, true, "", ""));
                        StartIdx = 1;
                    }

                    for (int ix = 0; ix < result.Count(); ix++)
                    {
                        // sub_key fills both the fourth and the seventh arguments, and value1 to
                        // value4 are followed by description in order.
                        lstNodes.Add(new NodeCode(ix + StartIdx, result[ix]["code_type"].ToString(), result[ix]["code_key"].ToString(), result[ix]["sub_key"].ToString(), result[ix]["sub_key_action"].ToString(), result[ix]["sub_group"].ToString(), result[ix]["sub_key"].ToString(), result[ix]["value1"].ToString(), result[ix]["value2"].ToString(), result[ix]["value3"].ToString(), result[ix]["value4"].ToString(), result[ix]["description"].ToString(), FuncMath.Vali(result[ix]["sort"].ToString()), result[ix]["memo"].ToString(), FuncMath.ValBool(result[ix]["use_flag"].ToString()), FuncMath.ValBool(result[ix]["default_set"].ToString()), "", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }

        /// <summary>
        /// Awaited version of CodeDictionaryGroup with the same parameters, placeholder rule and
        /// row mapping.
        /// </summary>
        public static async Task<List<NodeCode>> CodeDictionaryGroupAsync(string pCodeType = "", string pCodeKey = "", string pSubGroup = "", bool AllSeleted = false)
        {
            List<NodeCode> lstNodes = new List<NodeCode>();
            try
            {
                Initdic();
                mDicPara.Add("code_type", pCodeType);
                mDicPara.Add("code_key", pCodeKey);
                mDicPara.Add("sub_group", pSubGroup);
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("INFO/CODE_GROUP/", jsonData, 3000, false);
                var result = status["status"];

                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    int StartIdx = 0;

                    if(AllSeleted)
                    {
                        lstNodes.Add(new NodeCode(0, "", "", "", "", "", "", "", "", "", "전체", -1, "", true, true, "", ""));
                        StartIdx = 1;
                    }

                    for (int ix = 0; ix < result.Count(); ix++)
                    {
                        lstNodes.Add(new NodeCode(ix + StartIdx, result[ix]["code_type"].ToString(), result[ix]["code_key"].ToString(), result[ix]["sub_key"].ToString(), result[ix]["sub_key_action"].ToString(), result[ix]["sub_group"].ToString(), result[ix]["sub_key"].ToString(), result[ix]["value1"].ToString(), result[ix]["value2"].ToString(), result[ix]["value3"].ToString(), result[ix]["value4"].ToString(), result[ix]["description"].ToString(), FuncMath.Vali(result[ix]["sort"].ToString()), result[ix]["memo"].ToString(), FuncMath.ValBool(result[ix]["use_flag"].ToString()), FuncMath.ValBool(result[ix]["default_set"].ToString()), "", ""));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }

        /// <summary>
        /// Posts a code type and description to INFO/CODE_SEQUENCE/ and returns the whole result
        /// token as text. A plain JSON string or number comes back bare, while an object or array
        /// comes back as its JSON text. It returns an empty string on a non-"ok" status or an
        /// error.
        /// </summary>
        public static string CodeSequence(string pCodeType, string pDescription)
        {
            try
            {
                Initdic();
                mDicPara.Add("code_type", pCodeType);
                mDicPara.Add("description", pDescription);
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = FuncHttpUtilManager.PostWebRequstJSONConfirm("INFO/CODE_SEQUENCE/", jsonData, 3000);
                var result = status["status"];
                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    return result.ToString();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return "";
        }

        /// <summary>
        /// Loads the current user's permission flags from INFO/MANAGER/ into BeanFactory.User. A
        /// new NodeUserAuth replaces the old one only after an "ok" reply, so a failed post or
        /// other status leaves the previous flags in place. Each row overwrites the same fields, so
        /// with several rows the last row's values remain. With zero rows, UserAuth is a fresh
        /// NodeUserAuth, and Developer, Setup and Test keep their old values.
        /// </summary>
        public static async Task ManagerInfo()
        {
            try
            {
                Initdic();
                string jsonData = FuncHttpUtilManager.http_build_query(mDicPara);
                var status = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("INFO/MANAGER/", jsonData, 3000, false);
                var result = status["status"];
                if (result.ToString() == "ok")
                {
                    result = status["result"];
                    BeanFactory.User.UserAuth = new NodeUserAuth();
                    for (int ix = 0; ix < result.Count(); ix++)
                    {
                        BeanFactory.User.Developer = result[ix]["development"].ToString().ToBool();
                        BeanFactory.User.Setup = result[ix]["setup"].ToString().ToBool();
                        BeanFactory.User.Test = result[ix]["test"].ToString().ToBool();
                        BeanFactory.User.UserAuth.Manager = result[ix]["setup"].ToString().ToBool();
                        BeanFactory.User.UserAuth.Operation = result[ix]["setup"].ToString().ToBool();
                        BeanFactory.User.UserAuth.settingCCTVView = result[ix]["setting_cctv"].ToString().ToBool();
                        BeanFactory.User.UserAuth.IsAutoAlarm = result[ix]["alarm"].ToString().ToBool();
                        BeanFactory.User.UserAuth.IsSiren = result[ix]["siren"].ToString().ToBool();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
