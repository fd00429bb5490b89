/*
 * Sends notice requests to the server over HTTP POST and turns the JSON replies into results.
 * Every request first calls Initdic to refill the shared static mDicPara with device, app, user
 * and session fields, then adds its own keys, encodes the dictionary with http_build_query and
 * posts it. NoticeRead reports whether the reply status was "ok". The two list methods, one
 * blocking and one awaited, build NodeNotice objects from the result array. Exceptions raised
 * during a request are caught and logged inside each method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Newtonsoft.Json.Linq;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.REST
{
    class DMLNotice
    {
        /// <summary>
        /// Shared request parameters; because both fields are static, each request must start with
        /// Initdic so that keys from the previous request are cleared.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Holds mDicPara under the "auth" key and is refilled on every Initdic.
        /// </summary>
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        private static void Initdic()
        {
            // Clearing first is required because Dictionary.Add throws on a duplicate key, so
            // re-adding these fields without it would fail on the second request.
            mDicPara.Clear();
            mDicPara.Add("phone_number", BeanFactory.PhoneInfo.PhoneNumber);
            mDicPara.Add("phone_manufacturer", BeanFactory.PhoneInfo.Manufacturer);
            mDicPara.Add("phone_model", BeanFactory.PhoneInfo.Model);
            mDicPara.Add("imei", BeanFactory.PhoneInfo.IMEI);
            mDicPara.Add("ver", BeanFactory.AppInfo.VersionName);   // 1.0.0
            mDicPara.Add("user_id", BeanFactory.User.UserID);
            mDicPara.Add("session_id", BeanFactory.SessionID);
            mDicPara.Add("package_name", BeanFactory.PackageName);
            mDicPara.Add("phone_sdk_level", BeanFactory.PhoneInfo.OSVersion);
            mDicPara.Add("phone_os_version", BeanFactory.PhoneInfo.SDKLevel);


            mListDic.Clear();
            mListDic.Add("auth", mDicPara);            
        }


        public static bool NoticeRead(string pNoticeDTTM)
        {
            try
            {
                string strQS;
                JObject jRestRes;

                Initdic();
                // Added after Initdic, so this is the only request-specific key; the value is
                // passed through unchanged.
                mDicPara.Add("notice_dttm", pNoticeDTTM);              
                strQS = FuncHttpUtilManager.http_build_query(mDicPara);

                jRestRes = FuncHttpUtilManager.PostWebRequstJSONConfirm("NOTICE/READ/", strQS.ToString());
                // A reply without a status key makes the indexer return null, so ToString throws
                // and the method returns false through the catch.
                if (jRestRes["status"].ToString() == "ok")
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


        public static List<NodeNotice> GetNoticeList()
        {
            List<NodeNotice> lstNodes = new List<NodeNotice>();

            try
            {
                string strQS;
                JObject jRestRes;                

                Initdic();
                strQS = FuncHttpUtilManager.http_build_query(mDicPara);

                jRestRes = FuncHttpUtilManager.PostWebRequstJSONConfirm("NOTICE/LIST/", strQS.ToString());
                if (jRestRes["status"].ToString() == "ok")
                {
                    JToken jResult = jRestRes["result"];
                    // Each array element must carry all five keys. A missing one throws, and
                    // because the list is returned after the catch, the caller gets only the
                    // notices parsed before the bad element.
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        lstNodes.Add(new NodeNotice(
                            jResult[i]["notice_dttm"].ToString(),
                            jResult[i]["title"].ToString(),
                            jResult[i]["url"].ToString(),
                            jResult[i]["read_yn"].ToString(),
                            jResult[i]["alarm_yn"].ToString()
                        ));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Empty when the status was not ok or the request failed before any element was
            // parsed.
            return lstNodes;
        }


        public async static Task<List<NodeNotice>> GetNoticeListAsync()
        {
            List<NodeNotice> lstNodes = new List<NodeNotice>();

            try
            {
                string strQS;

                Initdic();
                strQS = FuncHttpUtilManager.http_build_query(mDicPara);

                // Initdic and the query string run before this await, so the shared dictionary is
                // only read while the method is still running synchronously.
                var jRestRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("NOTICE/LIST/", strQS.ToString());
                if (jRestRes["status"].ToString() == "ok")
                {
                    JToken jResult = jRestRes["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        lstNodes.Add(new NodeNotice(
                            jResult[i]["notice_dttm"].ToString(),
                            jResult[i]["title"].ToString(),
                            jResult[i]["url"].ToString(),
                            jResult[i]["read_yn"].ToString(),
                            jResult[i]["alarm_yn"].ToString()
                        ));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNodes;
        }
    }    
}
