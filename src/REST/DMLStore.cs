/*
 * Wraps the STORE/ endpoints of a remote JSON service for an Android app. It lists stores, history
 * rows, alarms and units, edits stores and cameras, and asks the server to mail history reports.
 * Every public method takes the same path: Initdic fills a per-thread dictionary with device, app
 * and session fields from BeanFactory, and the method adds its own keys.
 * FuncHttpUtilManager.http_build_query turns that dictionary into the request body, and a
 * FuncHttpUtilManager post returns a JObject whose "status" decides the outcome. Exceptions are
 * logged through FuncLog and become an empty or partial list, false, or a failed Const.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static PelteLin.Const;
using PelteLin.Common;
using PelteLin.Models;
using System.Threading.Tasks;

namespace PelteLin.REST
{
    /// <summary>
    /// Stateless apart from the two thread-static dictionaries, so every method is static and
    /// callers never hold an instance; each request method must call Initdic before adding keys,
    /// because Dictionary.Add throws on a key already present from an earlier call on the same
    /// thread.
    /// </summary>
    public class DMLStore
    {
        /// <summary>
        /// These are per-thread static state for every request method. They are rebuilt by Initdic at
        /// the start of each call, so each thread builds its request's parameters in its own
        /// dictionary.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        [ThreadStatic]
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();
        /// <summary>
        /// Replaces both thread-static dictionaries with new instances rather than clearing them,
        /// so keys added by the previous request on this thread are dropped and the caller's own
        /// Add calls start from the common auth set of ten keys.
        /// </summary>
        private static void Initdic()
        {
            // A new dictionary is assigned here because a [ThreadStatic] field initializer only
            // runs on the first thread that touches the class; on any other thread the field
            // starts out null, and this assignment is what gives that thread a dictionary.
            mDicPara = new Dictionary<string, string>();
            mDicPara.Add("phone_number", BeanFactory.PhoneInfo.PhoneNumber);
            mDicPara.Add("phone_manufacturer", BeanFactory.PhoneInfo.Manufacturer);
            mDicPara.Add("phone_model", BeanFactory.PhoneInfo.Model);
            mDicPara.Add("imei", BeanFactory.PhoneInfo.IMEI);
            mDicPara.Add("ver", BeanFactory.AppInfo.VersionName);
            // "user_id" is already present after this line, so a method that wants a different
            // user, as GetListUnitAsync does, must overwrite it through the indexer; calling Add
            // with "user_id" again would throw ArgumentException.
            mDicPara.Add("user_id", BeanFactory.User.UserID);
            mDicPara.Add("session_id", BeanFactory.SessionID);
            mDicPara.Add("package_name", BeanFactory.PackageName);
            mDicPara.Add("phone_sdk_level", BeanFactory.PhoneInfo.OSVersion);
            mDicPara.Add("phone_os_version", BeanFactory.PhoneInfo.SDKLevel);
                
            // mListDic holds a reference to the same mDicPara instance under "auth", so keys the
            // request methods add to mDicPara later also appear through mListDic; the requests
            // below serialize only mDicPara.
            mListDic = new Dictionary<string, object>();
            mListDic.Add("auth", mDicPara);
        }

        /// <summary>
        /// Returns one NodeStore per element of "result", numbered from 1, so with three stores the
        /// sequence values are 1, 2 and 3. The return value has three meanings: null when the
        /// server answers with a status other than "ok", a full list on success, and an empty or
        /// partly filled list when an exception is thrown while sending or parsing.
        /// </summary>
        public static List<NodeStore> GetList(string pUserID = "", string pStoreID = "")
        {
            List<NodeStore> lstNodes = new List<NodeStore>();
            try
            {
                Initdic();
                // Only "store_id" is added on top of the auth keys; an empty pStoreID is still
                // sent, as an empty value.
                mDicPara.Add("store_id", pStoreID);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSONConfirm("STORE/LIST/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                // A missing "status" field makes jResult null and ToString throws
                // NullReferenceException, which the catch below logs, so the method then returns
                // the empty list rather than null.
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonData["result"];
                    // Count() enumerates the children of "result"; if "result" is absent the call
                    // throws and the catch turns this into an empty list, and if one element lacks
                    // a field its ToString throws, leaving the earlier stores in the returned
                    // list.
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        lstNodes.Add(new NodeStore(i + 1, jResult[i]["addr"].ToString(),
                            jResult[i]["store_id"].ToString(),
                            jResult[i]["store_name"].ToString(),
                            jResult[i]["mac_count"].ToString(),
                            jResult[i]["cctv_count"].ToString(),
                            jResult[i]["user_id_crct"].ToString(),
                            jResult[i]["store_id_crct"].ToString()));
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Swallowing the exception here means callers cannot tell a network or parse
                // failure from a store list that was simply empty or cut short.
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }
        /// <summary>
        /// Same request, parsing and null-versus-list rules as GetList, but the post is awaited.
        /// All reads and writes of mDicPara happen before the await, so it makes no difference that
        /// the continuation may resume on a thread whose thread-static dictionary is another one;
        /// any use added after the await would reach that other dictionary.
        /// </summary>
        public static async Task<List<NodeStore>> GetListAsync(string pUserID = "", string pStoreID = "")
        {
            List<NodeStore> lstNodes = new List<NodeStore>();
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Unlike the synchronous call, this overload takes a fourth argument, passed here
                // as false and as true by GetListUnitAsync.
                JObject jsonData = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("STORE/LIST/", reqJsonPara, 3000, false);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonData["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        lstNodes.Add(new NodeStore(i + 1, jResult[i]["addr"].ToString(),
                            jResult[i]["store_id"].ToString(),
                            jResult[i]["store_name"].ToString(),
                            jResult[i]["mac_count"].ToString(),
                            jResult[i]["cctv_count"].ToString(),
                            jResult[i]["user_id_crct"].ToString(),
                            jResult[i]["store_id_crct"].ToString()));
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }

        /// <summary>
        /// Returns the history rows of one store as NodeHistory objects. A status other than "ok"
        /// yields an empty list, not null, unlike GetList. The loop stops once it has added the row
        /// with index 501: at i = 501 the row is added and then 501 &gt; 500 breaks, so at most 502
        /// rows are returned however many the server sends.
        /// </summary>
        public static List<NodeHistory> GetListHistory(string pStoreID = "")
        {
            List<NodeHistory> lstNodes = new List<NodeHistory>();
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // History requests pass 20000 as the third argument where the list and edit calls
                // pass 3000.
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSONConfirm("STORE/LIST_HISTORY/", reqJsonPara, 20000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonData["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        // Every one of the ten fields must be present in each row; a missing one
                        // throws on ToString, and the catch returns the rows collected before it.
                        lstNodes.Add(new NodeHistory(
                            jResult[i]["txn_time"].ToString(),
                            jResult[i]["mac"].ToString(),
                            jResult[i]["ctrl_name"].ToString(),
                            jResult[i]["work_type"].ToString(),
                            jResult[i]["fore_color"].ToString(),
                            jResult[i]["work"].ToString(),
                            jResult[i]["io_seq_ir_code"].ToString(),
                            jResult[i]["ir_area"].ToString(),
                            jResult[i]["comments1"].ToString(),
                            jResult[i]["comments2"].ToString()
                            ));

                        // Initdic creates fresh per-thread dictionaries on every call, and each
                        // method then adds its own keys before the request is sent. Calls made
                        // from different threads each fill their own dictionaries.
                        if (i > 500) break;
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }

        /// <summary>
        /// Fetches history for one device address over a from/to range, optionally narrowed by
        /// store and by a work-type condition string, and maps rows exactly as GetListHistory does
        /// but without its 502-row cap. The from and to strings are sent as given, with no parsing
        /// or checking of their order here.
        /// </summary>
        public static List<NodeHistory> GetListManagerHistory(
            string pMacAddress,
            string pFrom,
            string pTo,
            string pStoreID = "",
            string pCondition = ""
            )
        {
            List<NodeHistory> lstNodes = new List<NodeHistory>();
            try
            {
                // The five added keys are all absent from the auth set, so the Add calls cannot
                // collide; an empty pStoreID or pCondition is still sent as an empty value.
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("work_type_condition", pCondition);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSONConfirm("STORE/LIST_MANAGER_HISTORY/", reqJsonPara, 20000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonData["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        lstNodes.Add(new NodeHistory(
                            jResult[i]["txn_time"].ToString(),
                            jResult[i]["mac"].ToString(),
                            jResult[i]["ctrl_name"].ToString(),
                            jResult[i]["work_type"].ToString(),
                            jResult[i]["fore_color"].ToString(),
                            jResult[i]["work"].ToString(),
                            jResult[i]["io_seq_ir_code"].ToString(),
                            jResult[i]["ir_area"].ToString(),
                            jResult[i]["comments1"].ToString(),
                            jResult[i]["comments2"].ToString()
                            ));
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }

        /// <summary>
        /// Asks the server to mail the manager history for the same filters as
        /// GetListManagerHistory, plus the pSendMail value. On "ok" it returns Const.Result(true,
        /// ""); on any other status it returns false with the server's "description" text; if the
        /// request throws, or "description" is missing so its ToString throws, the catch leads to
        /// Const.Result(false, "Error").
        /// </summary>
        public static async Task<Const.Result> SendListManagerHistory(
        string pMacAddress,
        string pFrom,
        string pTo,
        string pStoreID,
        string pCondition,
        string pSendMail)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("work_type_condition", pCondition);
                mDicPara.Add("send_mail", pSendMail);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // This uses PostWebRequstJSONAsync rather than the Confirm variant the list
                // methods call; only the parsed JObject is inspected here.
                JObject jsonData = await FuncHttpUtilManager.PostWebRequstJSONAsync("STORE/SEND_MANAGER_HISTORY/", reqJsonPara, 20000, false);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                    return new Const.Result(true, "");
                else
                    return new Const.Result(false, jsonData["description"].ToString());
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return new Const.Result(false, "Error");
        }

        /// <summary>
        /// Fetches aggregated history values for one device address and value selection over a
        /// from/to range grouped by pPeriodUnit. Each result row becomes a NodeHistoryData whose
        /// sequence starts at 0, so the third row gets 2. The address, value type and value index
        /// come from the arguments rather than from the response, and the unit name is always "".
        /// </summary>
        public static List<NodeHistoryData> GetListHistoryData(
        string pMacAddress,
        string pFrom,
        string pTo,
        string pPeriodUnit,
        string pAddr,
        string pValueIndex,
        string pValueType
        )
        {
            List<NodeHistoryData> lstNodes = new List<NodeHistoryData>();
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                mDicPara.Add("period_unit", pPeriodUnit);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("value_index", pValueIndex);
                mDicPara.Add("value_type", pValueType);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSONConfirm("STORE/LIST_HISTORY_DATA/", reqJsonPara, 20000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonData["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        // pAddr.ToString() and pValueIndex.ToString() are called on string
                        // arguments; if either is null this throws on the first row, and the catch
                        // returns an empty list.
                        lstNodes.Add(new NodeHistoryData(
                            i,                        //int pSeq,               
                            jResult[i]["txn_time"].ToString(),           //string pTxnTime,        
                            jResult[i]["time_division"].ToString(),      //string pTimeDivision,   
                            pMacAddress,                                 //string pMac,            
                            pAddr.ToString(),                                   //string pAddr,           
                            "",                                          //string pUnitName,       
                            pValueType,                                         //string pValueType,      
                            pValueIndex.ToString(),                                    //string pValueIndex,     
                            jResult[i]["srt_value"].ToString(),          //string pStartValue,     
                            jResult[i]["end_value"].ToString(),          //string pEndValue,       
                            jResult[i]["max_value"].ToString(),          //string pMaxValue,       
                            jResult[i]["min_value"].ToString(),          //string pMinValue,       
                            jResult[i]["avg_value"].ToString()          //string pAvgValue        
                            ));
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }

        /// <summary>
        /// Sends the same query as GetListHistoryData plus a controller name and unit name to the
        /// SEND_HISTORY_DATA endpoint so the server mails the report. It returns results under the
        /// same rules as SendListManagerHistory: true with "", false with the server's description,
        /// or false with "Error" after an exception.
        /// </summary>
        public static async Task<Const.Result> SendListHistoryData(
        string pCtrlName,
        string pUnitName,
        string pMacAddress,
        string pFrom,
        string pTo,
        string pPeriodUnit,
        string pAddr,
        string pValueIndex,
        string pValueType,
        string pSendMail)
        {
            try
            {
                Initdic();
                mDicPara.Add("ctrl_name", pCtrlName);
                mDicPara.Add("unit_name", pUnitName);
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                mDicPara.Add("period_unit", pPeriodUnit);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("value_index", pValueIndex);
                mDicPara.Add("value_type", pValueType);
                mDicPara.Add("send_mail", pSendMail);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = await FuncHttpUtilManager.PostWebRequstJSONAsync("STORE/SEND_HISTORY_DATA/", reqJsonPara, 20000, false);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                    return new Const.Result(true, "");
                else
                    return new Const.Result(false, jsonData["description"].ToString());
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return new Const.Result(false, "Error");
        }
        /// <summary>
        /// Same as SendListHistoryData but without the controller and unit names, and posted to
        /// SEND_HISTORY_DATA2.
        /// </summary>
        public static async Task<Const.Result> SendListHistoryData2(
        string pMacAddress,
        string pFrom,
        string pTo,
        string pPeriodUnit,
        string pAddr,
        string pValueIndex,
        string pValueType,
        string pSendMail)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                mDicPara.Add("period_unit", pPeriodUnit);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("value_index", pValueIndex);
                mDicPara.Add("value_type", pValueType);
                mDicPara.Add("send_mail", pSendMail);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = await FuncHttpUtilManager.PostWebRequstJSONAsync("STORE/SEND_HISTORY_DATA2/", reqJsonPara, 20000, false);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                    return new Const.Result(true, "");
                else
                    return new Const.Result(false, jsonData["description"].ToString());
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return new Const.Result(false, "Error");
        }
        /// <summary>
        /// Takes the same parameters as GetListHistoryData, yet posts to LIST_HISTORY_DATA2 and
        /// maps each row into a NodeHistory with the ten fields GetListHistory reads. Rows are not
        /// capped, and a status other than "ok" gives an empty list.
        /// </summary>
        public static List<NodeHistory> GetListHistoryData2(
        string pMacAddress,
        string pFrom,
        string pTo,
        string pPeriodUnit,
        string pAddr,
        string pValueIndex,
        string pValueType
        )
        {
            List<NodeHistory> lstNodes = new List<NodeHistory>();
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                mDicPara.Add("period_unit", pPeriodUnit);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("value_index", pValueIndex);
                mDicPara.Add("value_type", pValueType);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSONConfirm("STORE/LIST_HISTORY_DATA2/", reqJsonPara, 20000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonData["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        lstNodes.Add(new NodeHistory(
                                jResult[i]["txn_time"].ToString(),
                                jResult[i]["mac"].ToString(),
                                jResult[i]["ctrl_name"].ToString(),
                                jResult[i]["work_type"].ToString(),
                                jResult[i]["fore_color"].ToString(),
                                jResult[i]["work"].ToString(),
                                jResult[i]["io_seq_ir_code"].ToString(),
                                jResult[i]["ir_area"].ToString(),
                                jResult[i]["comments1"].ToString(),
                                jResult[i]["comments2"].ToString()
                            ));
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }

        /// <summary>
        /// Lists alarm history for one store between pFrom and pTo. Each row needs all eight fields
        /// read below; a status other than "ok" or an exception yields the rows collected so far,
        /// which is none in the status case.
        /// </summary>
        public static List<NodeAlarmHistory> GetAlarmListHistory(string pStoreID, string pFrom, string pTo)
        {
            List<NodeAlarmHistory> lstNodes = new List<NodeAlarmHistory>();
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("from", pFrom);
                mDicPara.Add("to", pTo);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSONConfirm("STORE/LIST_ALARM_HISTORY/", reqJsonPara, 20000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {

                    jResult = jsonData["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        // The arguments are passed in the order of the response fields: time,
                        // device address, store id, user id, title, content, record id and colour.
                        lstNodes.Add(new NodeAlarmHistory(
                            jResult[i]["txn_time"].ToString(),
                            jResult[i]["mac"].ToString(),
                            jResult[i]["store_id"].ToString(),
                            jResult[i]["user_id"].ToString(),
                            jResult[i]["title"].ToString(),
                            jResult[i]["content"].ToString(),
                            jResult[i]["id"].ToString(),
                            jResult[i]["fore_color"].ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return lstNodes;
        }

        /// <summary>
        /// Deletes one store by id and returns true only when the server answers "ok"; any other
        /// status, a missing status field or a failed request returns false, with exceptions
        /// logged.
        /// </summary>
        public static bool DeleteStore(string pStoreID)
        {
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // The edit calls use PostWebRequstJSON with 3000 as the third argument, not the
                // Confirm variant the list calls use.
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/DELETE/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Creates a store from an address and a name; no id is sent, and the method reports only
        /// success or failure, not the new store's id.
        /// </summary>
        public static bool AddStore(string pAddr, string pStoreName)
        {
            try
            {
                Initdic();
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("store_name", pStoreName);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/ADD/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Sends the id with the new address and name. Both fields are always sent, so a caller
        /// changing one must pass the current value of the other.
        /// </summary>
        public static bool UpdateStore(string pStoreID, string pAddr, string pStoreName)
        {
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("store_name", pStoreName);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/UPDATE/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Updates only the two crct fields of a store; these are the same fields GetList reads
        /// back as user_id_crct and store_id_crct for each NodeStore.
        /// </summary>
        public static bool UpdateStoreCRCT(string pStoreID, string pUserIDCRCT, string pStoreIDCRCT)
        {
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("user_id_crct", pUserIDCRCT);
                mDicPara.Add("store_id_crct", pStoreIDCRCT);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/UPDATE_CRCT/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Deletes one camera identified by both store id and camera sequence; it returns true only
        /// on an "ok" status.
        /// </summary>
        public static bool DeleteCCTV(string pStoreID, string pCCTVSeq)
        {
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("cctv_seq", pCCTVSeq);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/DELETE_CCTV/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Sends every camera setting, including the login id under the key "cctv_id" and the
        /// password, in one request and returns true on "ok". The fourteen keys are distinct from
        /// the auth keys, so no Add call here can throw for a duplicate.
        /// </summary>
        public static bool AddCCTV(string pStoreID, string pAddr, string pCCTVType, string pCCTVURL, string pCCTVAddress, string pCommandURL, string pCommandAddress, string pCCTVUserID, string pCCTVPassword, string pCCTVName, string pCommandLeft, string pCommandRight, string pCommandUp, string pCommandDown)
        {
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("cctv_type", pCCTVType);
                mDicPara.Add("cctv_url", pCCTVURL);
                mDicPara.Add("cctv_address", pCCTVAddress);
                mDicPara.Add("command_url", pCommandURL);
                mDicPara.Add("command_address", pCommandAddress);
                mDicPara.Add("cctv_id", pCCTVUserID);
                mDicPara.Add("cctv_password", pCCTVPassword);
                mDicPara.Add("cctv_name", pCCTVName);
                mDicPara.Add("command_left", pCommandLeft);
                mDicPara.Add("command_right", pCommandRight);
                mDicPara.Add("command_up", pCommandUp);
                mDicPara.Add("command_down", pCommandDown);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/ADD_CCTV/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
                // Writes the whole non-"ok" response to the console before the method falls
                // through to false; this is the only method that prints the server's answer on
                // failure.
                System.Console.Write(jsonData.ToString());
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Same fields as AddCCTV plus the camera sequence that identifies the camera being
        /// changed; all settings are sent each time, so unchanged ones must be passed with their
        /// current values.
        /// </summary>
        public static bool UpdateCCTV(string pStoreID, string pCCTVSeq, string pAddr, string pCCTVType, string pCCTVURL, string pCCTVAddress, string pCommandURL, string pCommandAddress, string pCCTVUserID, string pCCTVPassword, string pCCTVName, string pCommandLeft, string pCommandRight, string pCommandUp, string pCommandDown)
        {
            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("cctv_seq", pCCTVSeq);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("cctv_type", pCCTVType);
                mDicPara.Add("cctv_url", pCCTVURL);
                mDicPara.Add("cctv_address", pCCTVAddress);
                mDicPara.Add("command_url", pCommandURL);
                mDicPara.Add("command_address", pCommandAddress);
                mDicPara.Add("cctv_id", pCCTVUserID);
                mDicPara.Add("cctv_password", pCCTVPassword);
                mDicPara.Add("cctv_name", pCCTVName);
                mDicPara.Add("command_left", pCommandLeft);
                mDicPara.Add("command_right", pCommandRight);
                mDicPara.Add("command_up", pCommandUp);
                mDicPara.Add("command_down", pCommandDown);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonData = FuncHttpUtilManager.PostWebRequstJSON("STORE/UPDATE_CCTV/", reqJsonPara, 3000);

                JToken jResult = jsonData["status"];
                if (jResult.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Lists units for a device address, optionally for another user, unit type and unit id.
        /// Each "result" element is handed whole to the NodeUnit constructor with a 0-based index.
        /// It returns null only when the status is "ng"; "ok" gives the parsed list, while any
        /// other status or an exception gives an empty list. pFunc and pRegAddr are not sent in the
        /// request.
        /// </summary>
        public static async Task<List<NodeUnit>> GetListUnitAsync(
            string pUserID = "",
            string pMacAddress = "",
            string pUnitType = "",
            string pUnitID = "",
            int pFunc = 3,
            int pRegAddr = 0)
        {
            List<NodeUnit> listNodeUnit = new List<NodeUnit>();
            try
            {
                Initdic();
                // An empty pUserID keeps the logged-in user's id that Initdic placed in "user_id";
                // any other value replaces it for this request only, since the next Initdic
                // rebuilds the dictionary.
                if (pUserID != "")
                {
                    // The indexer is needed here because "user_id" already exists; Add would throw
                    // ArgumentException, the catch would log it, and the method would return an
                    // empty list without sending anything.
                    mDicPara["user_id"] = pUserID;
                }

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("unit_type", pUnitType);
                mDicPara.Add("unit_id", pUnitID);
                string reqJsonPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // As in GetListAsync, mDicPara is read only before this await, so the continuation
                // does not depend on which thread it resumes on.
                JObject jsonRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("STORE/LIST_UNIT/", reqJsonPara, 10000, true);

                JToken jResult = jsonRes["status"];
                if (jResult.ToString() == "ok")
                {
                    jResult = jsonRes["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        // Parsing of each element is left entirely to NodeUnit; an exception
                        // thrown there is caught below and leaves the units built before it in the
                        // list.
                        NodeUnit nodeUnit = new NodeUnit(i, jResult[i]);
                        listNodeUnit.Add(nodeUnit);
                    }
                }
                else if (jResult.ToString() == "ng")
                {
                    // "ng" is the only status mapped to null, so callers can treat null as the
                    // server refusing the request and an empty list as no units, a different
                    // status, or a failure.
                    return null;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return listNodeUnit;
        }

    }
}
