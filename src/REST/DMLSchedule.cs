/*
 * Wraps the server's schedule endpoints, plus one relay listing endpoint, for plain, RS-485 unit,
 * relay and infrared schedules: listing them, adding, updating, deleting and running them at once.
 * Each method that builds a request first calls Initdic, which resets two shared static
 * dictionaries to the device, user and session authentication fields. The method then adds its own
 * keys. Most methods form-encode mDicPara with http_build_query. The batch senders instead
 * serialize mListDic, an auth object beside a data array, to JSON. Every response is judged by
 * comparing its status token with ProjectConst.REST_RESULT_OK, and list readers map each element
 * of result onto a node object. Exceptions are logged through FuncLog and surface to callers as an
 * empty or partial list, null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.REST
{
    /// <summary>
    /// Holds no instance state; every member is static, and all request methods read and write the
    /// two dictionaries below, whose contents reflect only the most recent call to Initdic.
    /// </summary>
    class DMLSchedule
    {
        /// <summary>
        /// Flat request parameters: the auth fields written by Initdic plus each method's own keys.
        /// Dictionary.Add throws on a duplicate key, so per-call keys may only be added after
        /// Initdic has cleared it; adding create_time twice in one call would throw and end in the
        /// caller's catch.
        /// </summary>
        static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Envelope for JSON batch requests. Key auth holds mDicPara and key data holds the
        /// converted node list, so serialization gives {"auth": {...}, "data": [...]}. Query-string
        /// methods reset it but never read it.
        /// </summary>
        static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// パラメータ初期化
        /// </summary>
        static void Initdic()
        {
            // Clearing first is what lets every method re-add the same keys on each call; without
            // it the second request of the session would throw ArgumentException on phone_number.
            mDicPara.Clear();
            // Device, user, app and session values are read from BeanFactory on every call, so a
            // new session ID or user is sent with the next request without any other reset.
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
            // mListDic is reset as well, so a data entry left by an earlier batch call is gone
            // before the next batch call adds its own; otherwise that second Add("data", ...)
            // would throw.
            mListDic.Clear();
            // The dictionary object itself is stored, not a copy, so keys a method adds to
            // mDicPara after Initdic also appear under auth when mListDic is serialized.
            mListDic.Add("auth", mDicPara);
        }

        #region スケジュール
        /// <summary>
        /// スケジュールリスト取得
        /// </summary>
        /// <returns></returns>
        public static List<NodeSchedule> GetList()
        {
            // This list is returned on every path. It is filled on success, empty when the status
            // isn't OK, and holds only the nodes already built if an exception interrupts the
            // loop.
            List<NodeSchedule> mListNode = new List<NodeSchedule>();

            try
            {
                // Only the auth fields are sent to this endpoint; no filter key is added.
                Initdic();
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // Reads in this class go through the Confirm variant. The third argument, 3000, is
                // the same value every request in this class passes.
                var objJson = FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                // Any status other than REST_RESULT_OK skips the loop. The caller then gets an
                // empty list with nothing logged, which looks the same as a successful empty
                // result.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    // Count() is the LINQ extension over the result tokens, and elements are read
                    // by integer position from 0, so result is used as an array.
                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Each field is looked up by name and turned into text with ToString(). If
                        // a field is missing, the lookup gives null and ToString() throws. The
                        // catch then returns the nodes built for earlier elements, for example two
                        // nodes when the third element lacks action_time.
                        NodeSchedule node = new NodeSchedule(token_result[i]["list_addr"].ToString(),
                                                             token_result[i]["create_time"].ToString(),
                                                             token_result[i]["schedule_name"].ToString(),
                                                             token_result[i]["day_of_week"].ToString(),
                                                             token_result[i]["action_time"].ToString());
                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                // Failures in the request, the JSON access or node construction are logged and
                // swallowed; execution falls through to return whatever the list holds.
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }
        /// <summary>
        /// スケジュールデータリスト取得
        /// </summary>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static List<NodeScheduleData> GetDataList(string pCreateTime)
        {
            // Same result contract as GetList: filled, empty on a non-OK status, or partial after
            // an exception.
            List<NodeScheduleData> mListNode = new List<NodeScheduleData>();

            try
            {
                Initdic();
                // Added after Initdic so it cannot collide with an auth key; the caller's
                // create_time is the only key sent beyond the auth fields.
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // Same request pattern as GetList, but against the data-list endpoint, which
                // returns the per-unit detail rows.
                var objJson = FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/DATA_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Unlike GetList, the first constructor argument is the element's position
                        // i in the result array (0, 1, 2, ...), not a server field, so that value
                        // follows the order in which the server returns rows.
                        NodeScheduleData node = new NodeScheduleData(i,
                                                             token_result[i]["create_time"].ToString(),
                                                             token_result[i]["schedule_name"].ToString(),
                                                             token_result[i]["day_of_week"].ToString(),
                                                             token_result[i]["action_time"].ToString(),
                                                             token_result[i]["mac"].ToString(),
                                                             token_result[i]["register_time"].ToString(),
                                                             token_result[i]["schedule_type"].ToString(),
                                                             token_result[i]["unit_name"].ToString(),
                                                             token_result[i]["unit_type"].ToString(),
                                                             token_result[i]["purpose"].ToString(),
                                                             token_result[i]["relay_state"].ToString(),
                                                             token_result[i]["func"].ToString(),
                                                             token_result[i]["reg_addr"].ToString(),
                                                             token_result[i]["reg_val"].ToString(),
                                                             token_result[i]["ir_code"].ToString(),
                                                             token_result[i]["ir_num"].ToString());

                        mListNode.Add(node);
                    }
                }
                // Reached only when no exception occurred; the return after the catch handles the
                // failure path with the same list.
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }

        #region スケジュール設定
        /// <summary>
        /// スケジュールリスト
        /// </summary>
        /// <param name="pListNode"></param>
        /// <returns></returns>
        public static bool SetScheduleList(List<NodeSchedule> pListNode)
        {
            try
            {
                // Initdic also clears mListDic, so the data key added below starts fresh for this
                // call.
                Initdic();
                List<Dictionary<string, string>> dicPara = new List<Dictionary<string, string>>();
                // FuncDictionary turns each NodeSchedule into a string dictionary; the empty list
                // created on the line before is replaced straight away.
                dicPara = FuncDictionary<NodeSchedule>.GetJSON(pListNode);
                // Putting data beside auth sends the credentials and the rows in one JSON object
                // rather than as form fields.
                mListDic.Add("data", dicPara);

                // The whole envelope is serialized as indented JSON and posted with
                // PostWebRequstJSON in place of a form-encoded query.
                var vJSON = JsonConvert.SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                var objJson = FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/SET_SCHEDULE_LIST/", vJSON, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                // Only an OK status leads to true. Any other status returns false, and an
                // exception returns false after logging.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
                return false;
            }
            return true;
        }
        #endregion
        #endregion

        #region 485設定
        /// <summary>
        /// スケジュールリスト取得
        /// </summary>
        /// <param name="pStoreID"></param>
        /// <param name="pGroupID"></param>
        /// <returns></returns>
        public static List<NodeScheduleUnit485> GetUnit485Schedule(string pStoreID, string pGroupID, string pScheduleKey = "", string pMacAddress = "")
        {
            // Result contract matches the other list readers: filled, empty, or partial after an
            // exception.
            List<NodeScheduleUnit485> mListNode = new List<NodeScheduleUnit485>();

            try
            {
                // All four filters are always sent, even when empty. GetUnitScheduleInformation
                // calls this with empty store and group IDs and narrows the search by schedule key
                // and MAC address.
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("schedule_key", pScheduleKey);
                mDicPara.Add("mac_address", pMacAddress);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // The UNIT485_LIST endpoint returns one summary row per schedule; the fuller rows
                // come from UNIT485_DATA_LIST in GetUnit485ScheduleDataList.
                var objJson = FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/UNIT485_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Only some fields come from the response: the times, controller_name,
                        // mac, schedule_key, comments and the two use_ flags. The rest of the
                        // constructor arguments are fixed literals, so those fields on these nodes
                        // carry no server data.
                        NodeScheduleUnit485 node = new NodeScheduleUnit485(i,
                                                                            token_result[i]["create_time"].ToString(),
                                                                            token_result[i]["controller_name"].ToString(),
                                                                            token_result[i]["mac"].ToString(),
                                                                            token_result[i]["day_of_week"].ToString(),
                                                                            token_result[i]["action_time"].ToString(),
                                                                            token_result[i]["schedule_key"].ToString(),
                                                                            "",
                                                                            0,
                                                                            0,
                                                                            2,
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            "6",
                                                                            "1",
                                                                            "1",                                                                            
                                                                            "0",
                                                                            "",
                                                                            "",
                                                                            token_result[i]["comments"].ToString(),
                                                                            "",
                                                                            "",
                                                                            0,
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            token_result[i]["use_confirm"].ToString(),
                                                                            token_result[i]["use_manager"].ToString(),
                                                                            "");
                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }

        /// <summary>
        /// スケジュールリスト
        /// </summary>
        /// <returns></returns>
        public static NodeScheduleUnit485 GetUnitScheduleInformation(string pMacAddress, string pScheduleKey)
        {
            try
            {
                // GetUnit485Schedule logs its own errors and always returns a list, so a failure
                // there reaches this method as an empty list, not as an exception.
                var lstScheduleUnit = GetUnit485Schedule("", "", pScheduleKey, pMacAddress);

                // Only the first match is returned. With no match, or on any failure, the result
                // is null, so callers must check for null before use.
                if (lstScheduleUnit.Count > 0)
                {
                    return lstScheduleUnit[0];
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return null;
        }

        /// <summary>
        /// スケジュールデータリスト
        /// </summary>
        /// <returns></returns>
        public static List<NodeScheduleUnit485> GetUnit485ScheduleDataList(string pStoreID, string pScheduleKey = "")
        {
            // Same result contract as the other list readers.
            List<NodeScheduleUnit485> mListNode = new List<NodeScheduleUnit485>();

            try
            {
                // Unlike GetUnit485Schedule, neither group_id nor mac_address is sent.
                // schedule_key defaults to an empty string but is still sent.
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("schedule_key", pScheduleKey);

                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // The data-list endpoint supplies the register-level fields (addr, func, reg_addr,
                // reg_val) that the plain list lacks.
                var objJson = FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/UNIT485_DATA_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // This endpoint names the controller field ctrl_name, where UNIT485_LIST
                        // uses controller_name. The three schedule_ref values pass through the
                        // ToInt extension on their string form, while unit_wait_time applies ToInt
                        // to the token directly. Two literal empty strings fill positions for
                        // which this response has no field.
                        NodeScheduleUnit485 node = new NodeScheduleUnit485(i,
                                                                            token_result[i]["create_time"].ToString(),
                                                                            token_result[i]["ctrl_name"].ToString(),                // 遠端控制點
                                                                            token_result[i]["mac"].ToString(),
                                                                            token_result[i]["day_of_week"].ToString(),
                                                                            token_result[i]["action_time"].ToString(),
                                                                            token_result[i]["schedule_key"].ToString(),
                                                                            token_result[i]["schedule_ref_mac"].ToString(),
                                                                            token_result[i]["schedule_ref_info"].ToString().ToInt(),
                                                                            token_result[i]["schedule_ref_value"].ToString().ToInt(),
                                                                            token_result[i]["schedule_ref_over"].ToString().ToInt(),
                                                                            token_result[i]["unit_type_key"].ToString(),
                                                                            "",
                                                                            token_result[i]["addr"].ToString(),
                                                                            token_result[i]["func"].ToString(),
                                                                            token_result[i]["req_reg_addr"].ToString(),
                                                                            token_result[i]["reg_addr"].ToString(),
                                                                            token_result[i]["reg_val"].ToString(),
                                                                            token_result[i]["unit_name"].ToString(),
                                                                            "",
                                                                            token_result[i]["comments"].ToString(),
                                                                            token_result[i]["ref_mac"].ToString(),
                                                                            token_result[i]["ref_mac_need_state"].ToString(),
                                                                            token_result[i]["unit_wait_time"].ToInt(),
                                                                            token_result[i]["purpose"].ToString(),
                                                                            token_result[i]["unit_state_desc"].ToString(),
                                                                            token_result[i]["on_desc"].ToString(),
                                                                            token_result[i]["off_desc"].ToString(),
                                                                            token_result[i]["ex_desc"].ToString(),
                                                                            token_result[i]["unit_correction_value"].ToString(),
                                                                            token_result[i]["use_confirm"].ToString(),
                                                                            token_result[i]["use_manager"].ToString(),
                                                                            token_result[i]["unit_ver"].ToString());

                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }
        #endregion

        #region リレー
        /// <summary>
        /// スケジュールリスト取得
        /// </summary>
        /// <returns></returns>
        public static List<NodeScheduleRelay> GetRelaySchedule(string pStoreID, string pGroupID, bool pCommandUse = false)
        {
            // Same result contract as the other list readers.
            List<NodeScheduleRelay> mListNode = new List<NodeScheduleRelay>();

            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("group_id", pGroupID);
                // The bool is sent as "Y" or "N", so the default false sends register_mode=N.
                mDicPara.Add("register_mode", pCommandUse ? "Y" : "N");
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Read through the Confirm variant with the store, group and register-mode
                // filters.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/RELAY_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Twelve-argument form. The eighth position is an empty string here;
                        // GetRelayScheduleDataList and GetRelayDataListNew fill it from
                        // relay_type. register_mode is read back from each row rather than copied
                        // from the request flag.
                        NodeScheduleRelay node = new NodeScheduleRelay(i,
                                                                       token_result[i]["create_time"].ToString(),
                                                                       token_result[i]["controller_addr"].ToString(),
                                                                       token_result[i]["controller_name"].ToString(),
                                                                       token_result[i]["mac"].ToString(),
                                                                       token_result[i]["day_of_week"].ToString(),
                                                                       token_result[i]["action_time"].ToString(),
                                                                       "",
                                                                       token_result[i]["relay_state"].ToString(),
                                                                       token_result[i]["relay_nums"].ToString(),
                                                                       token_result[i]["comments"].ToString(),
                                                                       token_result[i]["register_mode"].ToString());
                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }




        /// <summary>
        /// Async twin of GetRelaySchedule: same parameters, keys and mapping, but it awaits
        /// PostWebRequstJSONConfirmAsync and passes an extra false argument.
        /// </summary>
        public static async Task<List<NodeScheduleRelay>> GetRelayScheduleAsync(string pStoreID, string pGroupID, bool pCommandUse = false)
        {
            List<NodeScheduleRelay> lstScheduleInfo = new List<NodeScheduleRelay>();

            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("register_mode", pCommandUse ? "Y" : "N");
                // The shared mDicPara is encoded into strPara before the await. Another call that
                // rebuilds the static dictionaries while this request is in flight therefore
                // doesn't change what was sent.
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var objJson = await Common.FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("SCHEDULE/RELAY_LIST/", strPara, 3000, false);

                // ステータスチェック
                var token_status = objJson["status"];
                // There is no return inside the try. Success, a non-OK status and an exception all
                // reach the single return after the catch.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        NodeScheduleRelay node = new NodeScheduleRelay(i,
                                                                       token_result[i]["create_time"].ToString(),
                                                                       token_result[i]["controller_addr"].ToString(),
                                                                       token_result[i]["controller_name"].ToString(),
                                                                       token_result[i]["mac"].ToString(),
                                                                       token_result[i]["day_of_week"].ToString(),
                                                                       token_result[i]["action_time"].ToString(),
                                                                       "",
                                                                       token_result[i]["relay_state"].ToString(),
                                                                       token_result[i]["relay_nums"].ToString(),
                                                                       token_result[i]["comments"].ToString(),
                                                                       token_result[i]["register_mode"].ToString());
                        lstScheduleInfo.Add(node);
                    }
                }
            }
            catch (Exception ec)
            {
                // An exception after the await, including one while reading a row, is logged here,
                // and the rows added so far are returned.
                FuncLog.LogWrite(ec);
            }

            return lstScheduleInfo;
        }




        #region スケジュールリスト取得
        /// <summary>
        /// スケジュールデータリスト取得
        /// </summary>
        /// <param name="pStoreID"></param>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static List<NodeScheduleRelay> GetRelayScheduleDataList(string pStoreID, string pCreateTime = "")
        {
            // Same result contract as the other list readers.
            List<NodeScheduleRelay> mListNode = new List<NodeScheduleRelay>();

            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                // pCreateTime defaults to empty and is always sent as create_time alongside
                // store_id.
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // The data-list endpoint returns per-relay detail rows, not schedule summaries.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/RELAY_DATA_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Twenty-argument form carrying the per-relay detail: sequence, name,
                        // io_toogle_time, reference MAC, the use flags and proc_server. The index
                        // i again records the row's position in result.
                        NodeScheduleRelay node = new NodeScheduleRelay(i,
                                                                        token_result[i]["create_time"].ToString(),
                                                                        token_result[i]["controller_addr"].ToString(),
                                                                        token_result[i]["controller_name"].ToString(),
                                                                        token_result[i]["mac"].ToString(),
                                                                        token_result[i]["day_of_week"].ToString(),
                                                                        token_result[i]["action_time"].ToString(),
                                                                        token_result[i]["relay_type"].ToString(),
                                                                        token_result[i]["relay_state"].ToString(),
                                                                        token_result[i]["relay_nums"].ToString(),
                                                                        token_result[i]["comments"].ToString(),
                                                                        token_result[i]["relay_seq"].ToString(),
                                                                        token_result[i]["relay_name"].ToString(),
                                                                        token_result[i]["io_toogle_time"].ToString(),
                                                                        token_result[i]["ref_mac"].ToString(),
                                                                        token_result[i]["relay_use_flag"].ToString(),
                                                                        token_result[i]["schedule_use_flag"].ToString(),
                                                                        token_result[i]["relay_state"].ToString(),
                                                                        token_result[i]["register_mode"].ToString(),
                                                                        token_result[i]["proc_server"].ToString());

                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }

        /// <summary>
        /// スケジュールデータリスト
        /// </summary>
        /// <returns></returns>
        public static NodeScheduleRelay GetRelayScheduleDataInformation(string pStoreID, string pCreateTime = "")
        {
            try
            {
                // The list call logs and absorbs its own failures, so an error shows up here as an
                // empty list and therefore a null result.
                var lstScheduleRelay = GetRelayScheduleDataList(pStoreID, pCreateTime);
                // Only the first row is used, even when the server returns several.
                if (lstScheduleRelay.Count > 0)
                {
                    return lstScheduleRelay[0];
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// ユーザが利用できるリレーリストを取得する
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static List<NodeScheduleRelay> GetRelayDataListNew(string pMacAddress)
        {
            // Always returned: empty when the status isn't OK or when an exception occurs before
            // the first row is added.
            var lstScheduleRelay = new List<NodeScheduleRelay>();
            try
            {
                Initdic();
                // Queries the RELAY/LIST endpoint rather than a schedule one, filtered by MAC
                // address and with use_flag fixed to Y.
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("use_flag", "Y");
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("RELAY/LIST/", strPara, 3000);
                var token_status = objJson["status"];
                // This reader has no comment before its status check, but it applies the same
                // rule: any status other than OK leaves the list empty.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Fields tied to a schedule (create time, weekday, action time, state,
                        // count, comments) are empty strings, and the trailing positions are fixed
                        // literals. The third position, used for controller_addr elsewhere, is
                        // filled from addr here.
                        lstScheduleRelay.Add(new NodeScheduleRelay(
                            i,
                            "",
                            token_result[i]["addr"].ToString(),
                            token_result[i]["controller_name"].ToString(),
                            token_result[i]["mac"].ToString(),
                            "",
                            "",
                            token_result[i]["relay_type"].ToString(),
                            "",
                            "",
                            "",
                            token_result[i]["relay_seq"].ToString(),
                            token_result[i]["relay_name"].ToString(),
                            "0",
                            "",
                            token_result[i]["use_flag"].ToString(),
                            "N",
                            "N",
                            "N",
                            "Y")
                        );
                    }
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return lstScheduleRelay;
        }
        #region リレー追加
        /// <summary>
        /// リレー追加
        /// </summary>
        /// <param name="pMacAddres"></param>
        /// <param name="pCreateTime"></param>
        /// <param name="pRelayState"></param>
        /// <param name="pRegisterMode"></param>
        /// <param name="pActionTime"></param>
        /// <param name="pRelayNums"></param>
        /// <param name="pDayOfWeek"></param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public static bool AddRelay(string pCreateTime, string pMacAddres, string pRelayState, string pRegisterMode, string pActionTime,
            string pRelayNums, string pDayOfWeek, string pComments)
        {
            try
            {
                // Each argument is sent exactly as given, empty strings included; nothing is
                // validated before posting.
                Initdic();
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("mac_address", pMacAddres);
                mDicPara.Add("day_of_week", pDayOfWeek);
                mDicPara.Add("action_time", pActionTime);
                mDicPara.Add("relay_nums", pRelayNums);
                mDicPara.Add("relay_state", pRelayState);
                mDicPara.Add("register_mode", pRegisterMode);
                mDicPara.Add("comments", pComments);

                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Writes use PostWebRequstJSON with the form-encoded string, while ExecuteRelay
                // uses the Confirm variant.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/RELAY_ADD/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                // true only for REST_RESULT_OK; any other status, or an exception, gives false.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        #endregion
        #region 通常時点灯リレー削除
        /// <summary>
        /// 通常時点灯リレー削除
        /// </summary>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static bool DeleteRelay(string pCreateTime)
        {
            try
            {
                Initdic();
                // create_time is the only key beyond the auth fields. UpdateRelay and ExecuteRelay
                // send the same key.
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted through PostWebRequstJSON, as AddRelay and UpdateRelay are.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/RELAY_DELETE/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        #endregion
        #region 通常時点灯リレー更新
        /// <summary>
        /// 通常時点灯リレー更新
        /// </summary>
        /// <param name="pComment"></param>
        /// <returns></returns>
        public static bool UpdateRelay(string pCreateTime, string pRegisterMode, string pComment)
        {
            try
            {
                Initdic();
                // Only register mode and comments are sent as changes, so other relay fields
                // cannot be updated through this method.
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("register_mode", pRegisterMode);
                mDicPara.Add("comments", pComment);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/RELAY_UPDATE/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        #endregion
        #region スケジュール設定即時実行
        /// <summary>
        /// リレースケジュール即時実行
        /// </summary>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static bool ExecuteRelay(string pCreateTime)
        {
            try
            {
                Initdic();
                // The relay schedule is picked by create_time alone, with no MAC or store key.
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted through the Confirm variant, like the read methods, unlike the other
                // relay writes.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/RELAY_IMMEDIATELY/", strPara, 3000);
                                                                                                                                   // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }

        #endregion
        #endregion

        #region 赤外線スケジュール
        /// <summary>
        /// スケジュールリスト取得
        /// </summary>
        /// <param name="pStoreID"></param>
        /// <param name="pMacAddress"></param>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static List<NodeScheduleIR> GetIRSchedule(string pStoreID, string pMacAddress ="", string pCreateTime = "")
        {
            // Same result contract as the other list readers.
            List<NodeScheduleIR> mListNode = new List<NodeScheduleIR>();

            try
            {
                Initdic();
                // All three filters are sent even when left at their empty defaults.
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/IR_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // Eight-argument form without IR code detail. GetIRScheduleDataList uses
                        // the longer form, which adds the sequence, code and product fields.
                        NodeScheduleIR node = new NodeScheduleIR(i,
                                                                 token_result[i]["create_time"].ToString(),
                                                                 token_result[i]["controller_addr"].ToString(),
                                                                 token_result[i]["controller_name"].ToString(),
                                                                 token_result[i]["mac"].ToString(),
                                                                 token_result[i]["day_of_week"].ToString(),
                                                                 token_result[i]["action_time"].ToString(),
                                                                 token_result[i]["comments"].ToString());
                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }

        #region スケジュールデータリスト取得
        /// <summary>
        /// スケジュールデータリスト取得
        /// </summary>
        /// <param name="pStoreID"></param>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static List<NodeScheduleIR> GetIRScheduleDataList(string pStoreID, string pCreateTime = "")
        {
            // Same result contract as the other list readers.
            List<NodeScheduleIR> mListNode = new List<NodeScheduleIR>();

            try
            {
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                // Unlike GetIRSchedule, no mac_address is sent here.
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/IR_DATA_LIST/", strPara, 3000);

                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];

                    for (int i = 0; i < token_result.Count(); i++)
                    {
                        // seq and ir_seq are separate response fields passed to separate
                        // positions, and the position index i is independent of both.
                        NodeScheduleIR node = new NodeScheduleIR(i,
                                                                 token_result[i]["create_time"].ToString(),
                                                                 token_result[i]["controller_addr"].ToString(),
                                                                 token_result[i]["controller_name"].ToString(),
                                                                 token_result[i]["mac"].ToString(),
                                                                 token_result[i]["day_of_week"].ToString(),
                                                                 token_result[i]["action_time"].ToString(),
                                                                 token_result[i]["seq"].ToString(),
                                                                 token_result[i]["ir_seq"].ToString(),
                                                                 token_result[i]["ir_code"].ToString(),
                                                                 token_result[i]["ir_num"].ToString(),
                                                                 token_result[i]["ir_name"].ToString(),
                                                                 token_result[i]["action_ir_name"].ToString(),
                                                                 token_result[i]["ir_product_name"].ToString(),
                                                                 token_result[i]["ir_maker_name"].ToString(),
                                                                 token_result[i]["ir_model_name"].ToString(),
                                                                 token_result[i]["ir_function_name"].ToString(),
                                                                 token_result[i]["comments"].ToString(),
                                                                 token_result[i]["register_use_flag"].ToString());
                        mListNode.Add(node);
                    }
                }
                return mListNode;
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return mListNode;
        }
        #endregion

        #region 赤外線追加
        /// <summary>
        /// 赤外線追加
        /// </summary>
        /// <param name="pCreateTime"></param>
        /// <param name="pMacAddres"></param>
        /// <param name="pIR_seq"></param>
        /// <param name="pIR_Code"></param>
        /// <param name="pDayOfWeek"></param>
        /// <param name="pActionTime"></param>
        /// <param name="pIRNum"></param>
        /// <param name="pIRQty"></param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public static bool AddIR(string pCreateTime, string pMacAddres, int pIR_seq, int pIR_Code, string pDayOfWeek, string pActionTime,
            int pIRNum, int pIRQty, string pComments)
        {
            try
            {
                Initdic();
                // The integer parameters below are turned into strings because mDicPara holds only
                // strings; for example, pIR_seq 3 is sent as "3".
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("mac_address", pMacAddres);
                mDicPara.Add("ir_seq", pIR_seq.ToString());
                mDicPara.Add("ir_code", pIR_Code.ToString());
                mDicPara.Add("day_of_week", pDayOfWeek);
                mDicPara.Add("action_time", pActionTime);
                mDicPara.Add("ir_num", pIRNum.ToString());
                // ir_qty is sent alongside ir_num; both come from integer parameters.
                mDicPara.Add("ir_qty", pIRQty.ToString());
                mDicPara.Add("comments", pComments);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted through PostWebRequstJSON, as the other add methods are.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/IR_ADD/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                // true only for REST_RESULT_OK; a different status or an exception yields false.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        #endregion
        #region 赤外線削除
        /// <summary>
        /// 赤外線削除
        /// </summary>
        /// <param name="pMacAddres"></param>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static bool DeleteIR(string pMacAddres, string pCreateTime)
        {
            try
            {
                Initdic();
                // Unlike DeleteRelay, this deletion sends both MAC address and create_time and
                // goes through the Confirm variant.
                mDicPara.Add("mac_address", pMacAddres);
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/IR_DELETE/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        #endregion

        #region 赤外線スケジュール設定即時実行
        /// <summary>
        /// IR即時実行
        /// </summary>
        /// <param name="pCreateTime"></param>
        /// <returns></returns>
        public static bool ExecuteIR(string pCreateTime)
        {
            try
            {
                Initdic();
                // The IR schedule is picked by create_time alone, as in ExecuteRelay.
                mDicPara.Add("create_time", pCreateTime);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted through the Confirm variant, like ExecuteRelay.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/IR_IMMEDIATELY/", strPara, 3000);
                                                                                                                              // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }

        #endregion
        #endregion

        #region 485スケジュール
        #region 485追加
        /// <summary>
        /// 485追加
        /// </summary>
        /// <param name="pScheduleKey"></param>
        /// <param name="pMacAddres"></param>
        /// <param name="pDayOfWeek"</param>
        /// <param name="pActionTime"</param>
        /// <param name="pRegisterMode"></param>
        /// <param name="pComments"></param>        
        /// <param name="pUseConfirm"></param> 
        /// <param name="pManager"></param> 
        /// <param name="pScheduleRefMac"></param>
        /// <param name="pScheduleRefInfo"</param>
        /// <param name="pScheduleRefValue"</param>
        /// <param name="pScheduleRefOver"</param>
        /// <returns></returns>
        public static bool AddUnit485(string pScheduleKey, string pMacAddres, string pDayOfWeek, string pActionTime, string pRegisterMode, 
            string pComments, string pUseConfirm, string pManager, string pScheduleRefMac, int pScheduleRefInfo, int pScheduleRefValue, 
            int pScheduleRefOver)
        {
            try
            {
                Initdic();
                // Twelve keys follow the auth fields, and all of them are always sent.
                mDicPara.Add("schedule_key", pScheduleKey);
                mDicPara.Add("mac_address", pMacAddres);
                mDicPara.Add("day_of_week", pDayOfWeek);
                mDicPara.Add("action_time", pActionTime);
                mDicPara.Add("register_mode", pRegisterMode);
                mDicPara.Add("comments", pComments);
                mDicPara.Add("use_confirm", pUseConfirm);
                // The key sent here is manager, while the list responses carry use_manager.
                mDicPara.Add("manager", pManager);
                mDicPara.Add("schedule_ref_mac", pScheduleRefMac);
                // The three schedule_ref integers are stringified with ToString(), as in AddIR.
                mDicPara.Add("schedule_ref_info", pScheduleRefInfo.ToString());
                mDicPara.Add("schedule_ref_value", pScheduleRefValue.ToString());
                mDicPara.Add("schedule_ref_over", pScheduleRefOver.ToString());

                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted through PostWebRequstJSON; only an OK status yields true.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/UNIT485_ADD/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        /// <summary>
        /// 485追加(冷蔵庫一括データ)
        /// </summary>
        /// <param name="pScheduleKey"></param>
        /// <param name="pMacAddres"></param>
        /// <param name="addr"</param>
        /// <param name="func"</param>
        /// <param name="regAddr"></param>
        /// <param name="regVal"</param>
        /// <param name="pComments"</param>
        /// <returns></returns>
        public static bool AddUnit485Sub(string pScheduleKey, string pMacAddres, int addr, int func, int regAddr, int regVal, string pComments)
        {
            try
            {
                Initdic();
                // Sends one register write per call; the list overload below sends many rows in
                // one request.
                mDicPara.Add("schedule_key", pScheduleKey);
                mDicPara.Add("mac_address", pMacAddres);
                // addr, func, reg_addr and reg_val are integers stringified with ToString(),
                // matching the field names read back by GetUnit485ScheduleDataList.
                mDicPara.Add("addr", addr.ToString());
                mDicPara.Add("func", func.ToString());
                mDicPara.Add("reg_addr", regAddr.ToString());
                mDicPara.Add("reg_val", regVal.ToString());
                mDicPara.Add("comments", pComments);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted to UNIT485_ADD_SUB; true only for an OK status.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/UNIT485_ADD_SUB/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }

        /// <summary>
        /// 485追加(冷蔵庫一括データ)
        /// </summary>
        /// <param name="pListNode"></param>
        /// <returns></returns>
        public static bool AddUnit485Sub(List<NodeScheduleUnit485> pListNode)
        {
            try
            {
                // This overload sends the whole list in one JSON request to UNIT485_ADD_SUB2,
                // instead of one form request per row. Initdic also clears any old data entry.
                Initdic();
                List<Dictionary<string, string>> dicPara = new List<Dictionary<string, string>>();
                // FuncDictionary<NodeScheduleUnit485> converts each node to a string dictionary,
                // and the result replaces the empty list created above.
                dicPara = FuncDictionary<NodeScheduleUnit485>.GetJSON(pListNode);
                mListDic.Add("data", dicPara);

                // The envelope holds the auth fields and the data rows and is serialized as
                // indented JSON.
                var vJSON = JsonConvert.SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);

                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/UNIT485_ADD_SUB2/", vJSON, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                // Only REST_RESULT_NG and exceptions return false. A status equal to neither OK
                // nor NG falls through and returns true, whereas SetScheduleList treats every
                // non-OK status as failure.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];
                }
                else if (token_status.ToString() == ProjectConst.REST_RESULT_NG)
                {
                    return false;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
                return false;
            }
            return true;
        }

        #endregion

        #region 485削除
        /// <summary>
        /// 通常時点灯485削除
        /// </summary>
        /// <param name="pScheduleKey"></param>
        /// <returns></returns>
        public static bool DeleteUnit485(string pScheduleKey)
        {
            try
            {
                Initdic();
                // schedule_key is the only key beyond auth; the same key drives UpdateUnit and
                // ExecuteUnit485.
                mDicPara.Add("schedule_key", pScheduleKey);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Posted through PostWebRequstJSON; true only for an OK status.
                var objJson = FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/UNIT485_DELETE/", strPara, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }
        #endregion
        #region 通常時点灯リレー更新
        /// <summary>
        /// ユニット更新
        /// </summary>
        /// <param name="pScheduleKey"></param>
        /// <param name="pRegisterMode"></param>
        /// <param name="pComment"></param>
        /// <returns></returns>
        public static bool UpdateUnit(string pScheduleKey, string pRegisterMode, string pComment)
        {
            try
            {
                Initdic();
                // Only register mode and comments change; the schedule is picked by schedule_key.
                mDicPara.Add("schedule_key", pScheduleKey); 
                mDicPara.Add("register_mode", pRegisterMode);
                mDicPara.Add("comments", pComment);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                // Sent to UNIT_UPDATE through the Confirm variant, unlike the other unit writes.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/UNIT_UPDATE/", strPara, 3000);
                                                                                                                            // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }

        #endregion
        #region スケジュール設定即時実行
        /// <summary>
        /// リレースケジュール即時実行
        /// </summary>
        /// <param name="pScheduleKey"></param>
        /// <returns></returns>
        public static bool ExecuteUnit485(string pScheduleKey)
        {
            try
            {
                Initdic();
                // The RS-485 schedule is picked by schedule_key.
                mDicPara.Add("schedule_key", pScheduleKey);
                var strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // Posted through the Confirm variant, like the other execute methods.
                var objJson = Common.FuncHttpUtilManager.PostWebRequstJSONConfirm("SCHEDULE/UNIT485_IMMEDIATELY/", strPara, 3000);
                                                                                                                                    // ステータスチェック
                var token_status = objJson["status"];
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    return true;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
            }

            return false;
        }

        #endregion

        #region 485情報更新
        /// <summary>
        /// リストのメンバーのみ更新する
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool Unit485UpdateFlag(NodeScheduleUnit485 node)
        {
            try
            {
                // The node is wrapped in a one-element list and passed to Unit485UpdateFlagList,
                // which calls Initdic again and builds the envelope itself; this method returns
                // that method's result.
                Initdic();
                List<NodeScheduleUnit485> listScheduleNode = new List<NodeScheduleUnit485>();
                listScheduleNode.Add(node);
                return Unit485UpdateFlagList(listScheduleNode);
            }
            catch (Exception ec)
            {
                // Reached only if building the list or the nested call throws; the nested method
                // already catches its own exceptions.
                FuncLog.LogWrite(ec);
            }
            return false;
        }

        /// <summary>
        /// リストのメンバーのみ更新する
        /// </summary>
        /// <param name="pListNodeTimer"></param>
        /// <returns></returns>
        public static bool Unit485UpdateFlagList(List<NodeScheduleUnit485> pListNodeTimer)
        {
            try
            {
                Initdic();
                List<Dictionary<string, string>> dicPara = new List<Dictionary<string, string>>();
                // GetJSON is called through FuncDictionary<NodeUnit> with the NodeScheduleUnit485
                // list and a second argument of true, which the other batch senders don't pass.
                dicPara = FuncDictionary<NodeUnit>.GetJSON(pListNodeTimer, true);
                mListDic.Add("data", dicPara);

                var vJSON = JsonConvert.SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);

                // The body is the indented auth-and-data envelope, posted to the flag-list
                // endpoint through PostWebRequstJSON.
                var objJson = FuncHttpUtilManager.PostWebRequstJSON("SCHEDULE/UNIT485_UPDATE_FLAG_LIST/", vJSON, 3000);
                // ステータスチェック
                var token_status = objJson["status"];
                // Same rule as the list form of AddUnit485Sub: only NG or an exception gives
                // false, and any other non-OK status still returns true.
                if (token_status.ToString() == ProjectConst.REST_RESULT_OK)
                {
                    var token_result = objJson["result"];
                }
                else if (token_status.ToString() == ProjectConst.REST_RESULT_NG)
                {
                    return false;
                }
            }
            catch (Exception ec)
            {
                FuncLog.LogWrite(ec);
                return false;
            }
            return true;
        }
        #endregion

        #endregion
    }
}
