/*
 * Wraps the device event and schedule web API. Each public method fills a shared parameter
 * dictionary with device, user and session details, adds its own fields, posts the request and
 * reads the reply's "status" field. Reads and single-record writes send the dictionary as a query
 * string built by http_build_query. The list methods instead serialize a wrapper object holding
 * those parameters under "auth" and the rows under "data" as indented JSON. Every method has to
 * start with Initdic, because both dictionaries are static and still hold the keys of the previous
 * call. Failures are logged through FuncLog and come back as false, null, or an empty or partial
 * list rather than as exceptions.
 */
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelteLin.REST
{
    /// <summary>
    /// The class is static-only and keeps its request state in the two static dictionaries below.
    /// Building and posting one request therefore has to finish before another begins, since
    /// overlapping calls would clear and fill the same collections.
    /// </summary>
    public class DMLAutoMode
    {
        /// <summary>
        /// Holds the flat request parameters as string keys and values. Initdic resets it to the
        /// common identity fields, and each method then adds its own keys with Add. Add throws
        /// ArgumentException when a key is already present, so adding a key twice without a reset
        /// in between ends in the catch block.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Holds the wrapper for JSON bodies. After Initdic it has one entry, "auth"; the list
        /// methods add a "data" entry beside it.
        /// </summary>
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();
        /// <summary>
        /// Rebuilds both dictionaries from the values BeanFactory holds at call time, so a change
        /// of user or session is picked up by the next request.
        /// </summary>
        private static void Initdic()
        {
            // Clearing first is what lets the Add calls below, and those in the callers, succeed
            // on every call after the first.
            mDicPara.Clear();
            // These ten keys go out with every request, either as form fields or under "auth" in
            // JSON bodies.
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
            // Clearing mListDic as well removes any "data" entry left by an earlier list call
            // before the next one adds its own.
            mListDic.Clear();
            // The entry stores a reference to mDicPara, not a copy, so keys a caller adds to
            // mDicPara afterwards still appear under "auth" when mListDic is serialized.
            mListDic.Add("auth", mDicPara);
        }

        #region === 설정값 조회 Read (Select)
        /// <summary>
        /// Fetches event settings from EVENT/LIST/ and maps each element of the reply's "result"
        /// array to a NodeModeSetting. Filters left at their empty-string defaults are still sent,
        /// as empty values.
        /// </summary>
        public static List<NodeModeSetting> GetList(string pUserID = "", string pMacAddress = "", string pScheduleKey = "", string pAlarmOnly = "", int pEventGroupID = 0)
        {
            // The list is created before the try so the failure path can still return it. If
            // parsing stops partway, the rows already added stay: a reply of five rows whose third
            // lacks the "comment" key yields a list of two.
            List<NodeModeSetting> mList = new List<NodeModeSetting> { };
            try
            {
                Initdic();
                // This replaces the user_id set by Initdic only when the caller passes one, and
                // only for this request, since the next Initdic restores it. A null argument also
                // passes the test and replaces the value with null.
                if (pUserID != "") { mDicPara["user_id"] = pUserID; }
                // These keys are not in Initdic's set, so Add succeeds only because Initdic has
                // just cleared the dictionary.
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("schedule_key", pScheduleKey);
                mDicPara.Add("alarm_only", pAlarmOnly);
                // The key is always sent, so a call that omits pEventGroupID sends "0" rather than
                // leaving the key out.
                mDicPara.Add("event_group_id", pEventGroupID.ToString());    // 2024.07.25(DEVICE)  EventGroup 관련 추가

                // Encodes the whole of mDicPara, the identity fields plus the filters above, as
                // the POST body.
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                // Both list reads use the confirm variant, while the write methods call
                // PostWebRequstJSON. Each passes 3000 as the third argument.
                JObject result = FuncHttpUtilManager.PostWebRequstJSONConfirm("EVENT/LIST/", parms, 3000);

                // If the reply is null or has no "status" key, the lookup or the ToString call on
                // the null token throws. The method then ends in the catch block and returns an
                // empty list.
                JToken jToken1 = result["status"];
                // A status other than "ok" is not treated as an error: the method returns the
                // empty list without logging anything.
                if(jToken1.ToString() == "ok")
                {
                    jToken1 = result["result"];
                    // Count() enumerates the children of the "result" token; for an array of three
                    // rows, cnt is 3 and the loop visits indexes 0 to 2. A missing "result" key
                    // gives null, and Count then throws, which the catch block handles.
                    int cnt = jToken1.Count();

                    for (int i = 0; i < cnt; i++)
                    {
                        // Arguments are positional and must stay in the order of NodeModeSetting's
                        // constructor parameters. Only "pos" is converted to int here, through
                        // ExternalMethod.ToInt; every other field is passed as its string text. A
                        // key missing from a row makes its ToString call throw, which ends the
                        // loop.
                        NodeModeSetting node = new NodeModeSetting(
                            ExternalMethod.ToInt(jToken1[i]["pos"].ToString()),
                            jToken1[i]["create_time"].ToString(),
                            jToken1[i]["action_name"].ToString(),
                            jToken1[i]["mac"].ToString(),
                            jToken1[i]["schedule_key"].ToString(),
                            jToken1[i]["use_flag"].ToString(),
                            jToken1[i]["day_of_week"].ToString(),
                            jToken1[i]["start_time"].ToString(),
                            jToken1[i]["end_time"].ToString(),
                            jToken1[i]["cycle_min"].ToString(),
                            jToken1[i]["order_type"].ToString(),
                            jToken1[i]["order_num"].ToString(),
                            jToken1[i]["order_value"].ToString(),
                            jToken1[i]["order_value2"].ToString(),
                            jToken1[i]["order_reg_addr"].ToString(),
                            jToken1[i]["order_reg_len"].ToString(),
                            jToken1[i]["order_reg_value"].ToString(),
                            jToken1[i]["order_over"].ToString(),
                            jToken1[i]["order_keep_sec"].ToString(),
                            jToken1[i]["action_type"].ToString(),
                            jToken1[i]["action_num"].ToString(),
                            jToken1[i]["action_value"].ToString(),
                            jToken1[i]["action_value2"].ToString(),
                            jToken1[i]["action_reg_addr"].ToString(),
                            jToken1[i]["action_reg_len"].ToString(),
                            jToken1[i]["action_reg_value"].ToString(),
                            jToken1[i]["alarm_flag"].ToString(),
                            jToken1[i]["siren_flag"].ToString(),
                            jToken1[i]["alarm_only"].ToString(),
                            jToken1[i]["comment"].ToString(),
                            jToken1[i]["manager"].ToString(),
                            jToken1[i]["setup"].ToString(),
                            jToken1[i]["group_id"].ToString(),
                            jToken1[i]["cctv_id"].ToString(),
                            jToken1[i]["schedule_type"].ToString(),
                            jToken1[i]["alarm_target"].ToString(),
                            jToken1[i]["event_group_id"].ToString(),
                            jToken1[i]["event_group_section"].ToString()
                        );
                        mList.Add(node);
                    }
                }
                // This is the success path. The return after the catch covers failures and carries
                // whatever rows were added before the exception.
                return mList;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers cannot tell a failed
                // request from a reply with no rows.
                FuncLog.LogWrite(ex, null);
            }

            return mList;
        }
        /// <summary>
        /// Makes the same request and row mapping as GetList, but posts to EVENT/LIST2/ and sends
        /// no event_group_id parameter. Rows are still read with event_group_id and
        /// event_group_section keys, so a row lacking either key ends parsing in the catch block.
        /// </summary>
        public static List<NodeModeSetting> GetList2(string pUserID = "", string pMacAddress = "", string pScheduleKey = "", string pAlarmOnly = "")
        {
            List<NodeModeSetting> mList = new List<NodeModeSetting> { };
            try
            {
                Initdic();
                // As in GetList, a non-empty pUserID replaces the session's user id for this
                // request only.
                if (pUserID != "") { mDicPara["user_id"] = pUserID; }
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("schedule_key", pScheduleKey);
                mDicPara.Add("alarm_only", pAlarmOnly);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSONConfirm("EVENT/LIST2/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    jToken1 = result["result"];
                    int cnt = jToken1.Count();

                    for (int i = 0; i < cnt; i++)
                    {
                        // This uses the same positional mapping as GetList, so a change to
                        // NodeModeSetting's constructor affects both methods the same way.
                        NodeModeSetting node = new NodeModeSetting(
                            ExternalMethod.ToInt(jToken1[i]["pos"].ToString()),
                            jToken1[i]["create_time"].ToString(),
                            jToken1[i]["action_name"].ToString(),
                            jToken1[i]["mac"].ToString(),
                            jToken1[i]["schedule_key"].ToString(),
                            jToken1[i]["use_flag"].ToString(),
                            jToken1[i]["day_of_week"].ToString(),
                            jToken1[i]["start_time"].ToString(),
                            jToken1[i]["end_time"].ToString(),
                            jToken1[i]["cycle_min"].ToString(),
                            jToken1[i]["order_type"].ToString(),
                            jToken1[i]["order_num"].ToString(),
                            jToken1[i]["order_value"].ToString(),
                            jToken1[i]["order_value2"].ToString(),
                            jToken1[i]["order_reg_addr"].ToString(),
                            jToken1[i]["order_reg_len"].ToString(),
                            jToken1[i]["order_reg_value"].ToString(),
                            jToken1[i]["order_over"].ToString(),
                            jToken1[i]["order_keep_sec"].ToString(),
                            jToken1[i]["action_type"].ToString(),
                            jToken1[i]["action_num"].ToString(),
                            jToken1[i]["action_value"].ToString(),
                            jToken1[i]["action_value2"].ToString(),
                            jToken1[i]["action_reg_addr"].ToString(),
                            jToken1[i]["action_reg_len"].ToString(),
                            jToken1[i]["action_reg_value"].ToString(),
                            jToken1[i]["alarm_flag"].ToString(),
                            jToken1[i]["siren_flag"].ToString(),
                            jToken1[i]["alarm_only"].ToString(),
                            jToken1[i]["comment"].ToString(),
                            jToken1[i]["manager"].ToString(),
                            jToken1[i]["setup"].ToString(),
                            jToken1[i]["group_id"].ToString(),
                            jToken1[i]["cctv_id"].ToString(),
                            jToken1[i]["schedule_type"].ToString(),
                            jToken1[i]["alarm_target"].ToString(),
                            jToken1[i]["event_group_id"].ToString(),
                            jToken1[i]["event_group_section"].ToString()
                        );
                        mList.Add(node);
                    }
                }
                return mList;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return mList;
        }
        /// <summary>
        /// Looks up one setting by MAC address and schedule key through GetList and returns the
        /// first row, or null.
        /// </summary>
        public static NodeModeSetting GetInformation(string pMacAddress = "", string pScheduleKey = "")
        {
            try
            {
                // Only two filters are passed, so user_id comes from the current session,
                // alarm_only is sent empty and event_group_id is sent as "0".
                List<NodeModeSetting> mList = DMLAutoMode.GetList(pMacAddress: pMacAddress, pScheduleKey: pScheduleKey);
                // When several rows match, the order of the reply decides which row is returned;
                // the others are dropped.
                if (mList.Count > 0)
                    return mList[0];
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            // A null result covers both "no match" and "request failed", because GetList returns
            // an empty list on error rather than throwing.
            return null;
        }
        #endregion

        #region === 설정값 삭제 Write (Delete)
        /// <summary>
        /// Removes a setting identified by MAC address and schedule key via EVENT/DELETE/. It
        /// returns true only on status "ok"; any other status, a missing status or an exception
        /// gives false.
        /// </summary>
        public static bool Delete(string pMacAddress, string pScheduleKey)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("schedule_key", pScheduleKey);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                // Write methods post through PostWebRequstJSON rather than the confirm variant
                // that the list reads use.
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/DELETE/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // As with the other writes, a thrown exception and a non-"ok" status both give
                // false, so callers cannot tell them apart.
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        /// <summary>
        /// Sends the same parameters as Delete, posted to EVENT/DELETE_NEW/.
        /// </summary>
        public static bool Delete_New(string pMacAddress, string pScheduleKey)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("schedule_key", pScheduleKey);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/DELETE_NEW/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        /// <summary>
        /// Adds event_group_id to the Delete_New parameters and posts to EVENT/DELETE_NEW_GROUP/.
        /// The group id is the caller's string as given, unlike GetList, which formats an int.
        /// </summary>
        public static bool Delete_New_Group(string pMacAddress, string pScheduleKey, string pEventGroupID)     // 2024.07.25  EventGroup  추가
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("schedule_key", pScheduleKey);
                mDicPara.Add("event_group_id", pEventGroupID);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/DELETE_NEW_GROUP/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        #endregion

        #region === 설정값 저장 Write (Insert)
        /// <summary>
        /// Creates a setting via EVENT/ADD/ from the fields of nodeTimer. Unlike Update it sends no
        /// pos. It returns true only when the status is "ok".
        /// </summary>
        public static bool Add(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", nodeTimer.macAddress);
                mDicPara.Add("schedule_key", nodeTimer.eventKey);
                // Boolean properties are sent as the text ExternalMethod.ToStringYN returns for
                // them.
                mDicPara.Add("use_flag", ExternalMethod.ToStringYN(nodeTimer.isUse));
                mDicPara.Add("alarm_flag", ExternalMethod.ToStringYN(nodeTimer.isAlarm));
                mDicPara.Add("siren_flag", ExternalMethod.ToStringYN(nodeTimer.isSiren));
                mDicPara.Add("action_name", nodeTimer.actionName);
                mDicPara.Add("start_time", nodeTimer.startTime);
                mDicPara.Add("end_time", nodeTimer.endTime);
                mDicPara.Add("day_of_week", nodeTimer.dayOfWeek.ToString());        // nodeTimer.dayOfWeek ! Binary Set
                mDicPara.Add("cycle_min", nodeTimer.cycleMinute.ToString());

                // Enums are cast to int before ToString, so the numeric value is sent rather than
                // the member name. Renumbering eConditionType, inequaltySign or eActionType
                // therefore changes what the server receives.
                mDicPara.Add("order_type", ((int)nodeTimer.eConditionType).ToString());
                mDicPara.Add("order_num", nodeTimer.orderNum.ToString());
                // Add sends order_value2 and action_value2 and no register fields; Add_New sends
                // register fields in their place.
                mDicPara.Add("order_value", nodeTimer.orderValue.ToString());
                mDicPara.Add("order_value2", nodeTimer.orderValue2.ToString());
                mDicPara.Add("order_over", ((int)nodeTimer.inequaltySign).ToString());
                mDicPara.Add("order_keep_sec", nodeTimer.orderKeepSecond.ToString());

                mDicPara.Add("action_type", ((int)nodeTimer.eActionType).ToString());
                mDicPara.Add("action_num", nodeTimer.actionNum.ToString());
                mDicPara.Add("action_value", nodeTimer.actionValue.ToString());
                mDicPara.Add("action_value2", nodeTimer.actionValue2.ToString());

                // The cast to Object does not change the text, because ToString on a string
                // returns that same string.
                mDicPara.Add("alarm_only", ((Object)ExternalMethod.ToStringYN(nodeTimer.isAlarmOnly)).ToString());
                mDicPara.Add("comment", nodeTimer.comment);
                mDicPara.Add("manager", ExternalMethod.ToStringYN(nodeTimer.isManager));
                mDicPara.Add("setup", ExternalMethod.ToStringYN(nodeTimer.isSetup));
                // String properties are added as they are. A null value is allowed in the
                // dictionary, and how it is encoded is left to http_build_query.
                mDicPara.Add("group_id", nodeTimer.groupID);
                mDicPara.Add("cctv_id", nodeTimer.cctvID);
                mDicPara.Add("alarm_target", nodeTimer.alarmTarget);
                // All the fields are encoded as one form query; the JSON body used by the list
                // methods plays no part here.
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/ADD/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        /// <summary>
        /// A variant of Add that posts to EVENT/ADD_NEW/. It replaces order_value2 and
        /// action_value2 with register address, length and value fields for both the order side and
        /// the action side.
        /// </summary>
        public static bool Add_New(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", nodeTimer.macAddress);
                mDicPara.Add("schedule_key", nodeTimer.eventKey);
                mDicPara.Add("use_flag", ExternalMethod.ToStringYN(nodeTimer.isUse));
                mDicPara.Add("alarm_flag", ExternalMethod.ToStringYN(nodeTimer.isAlarm));
                mDicPara.Add("siren_flag", ExternalMethod.ToStringYN(nodeTimer.isSiren));
                mDicPara.Add("action_name", nodeTimer.actionName);
                mDicPara.Add("start_time", nodeTimer.startTime);
                mDicPara.Add("end_time", nodeTimer.endTime);
                mDicPara.Add("day_of_week", nodeTimer.dayOfWeek.ToString());        // nodeTimer.dayOfWeek ! Binary Set
                mDicPara.Add("cycle_min", nodeTimer.cycleMinute.ToString());

                mDicPara.Add("order_type", ((int)nodeTimer.eConditionType).ToString());
                mDicPara.Add("order_num", nodeTimer.orderNum.ToString());
                mDicPara.Add("order_value", nodeTimer.orderValue.ToString());
                // The request keys here end in _val, whereas GetList parses replies with keys
                // ending in _value. Renaming a key in one place therefore does not carry over to
                // the other.
                mDicPara.Add("order_reg_addr", nodeTimer.orderRegAddr2Byte.ToString());
                mDicPara.Add("order_reg_len", nodeTimer.newOrderRegLength.ToString());
                mDicPara.Add("order_reg_val", nodeTimer.newOrderRegValue.ToString());
                mDicPara.Add("order_over", ((int)nodeTimer.inequaltySign).ToString());
                mDicPara.Add("order_keep_sec", nodeTimer.orderKeepSecond.ToString());

                mDicPara.Add("action_type", ((int)nodeTimer.eActionType).ToString());
                mDicPara.Add("action_num", nodeTimer.actionNum.ToString());
                mDicPara.Add("action_value", nodeTimer.actionValue.ToString());
                mDicPara.Add("action_reg_addr", nodeTimer.actionRegAddr2Byte.ToString());
                mDicPara.Add("action_reg_len", nodeTimer.newActionRegLength.ToString());
                mDicPara.Add("action_reg_val", nodeTimer.actionRegValue2Byte.ToString());

                mDicPara.Add("alarm_only", ((Object)ExternalMethod.ToStringYN(nodeTimer.isAlarmOnly)).ToString());
                mDicPara.Add("comment", nodeTimer.comment);
                mDicPara.Add("manager", ExternalMethod.ToStringYN(nodeTimer.isManager));
                mDicPara.Add("setup", ExternalMethod.ToStringYN(nodeTimer.isSetup));
                mDicPara.Add("group_id", nodeTimer.groupID);
                mDicPara.Add("cctv_id", nodeTimer.cctvID);
                mDicPara.Add("alarm_target", nodeTimer.alarmTarget);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/ADD_NEW/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        #endregion

        #region 설정값변경(Update)
        /// <summary>
        /// Changes an existing setting via EVENT/UPDATE/. It sends the same fields as Add, plus pos
        /// taken from nodeTimer.position, and returns true only on status "ok".
        /// </summary>
        public static bool Update(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                mDicPara.Add("pos", nodeTimer.position.ToString());
                mDicPara.Add("mac_address", nodeTimer.macAddress);
                mDicPara.Add("schedule_key", nodeTimer.eventKey);
                mDicPara.Add("use_flag", ExternalMethod.ToStringYN(nodeTimer.isUse));
                mDicPara.Add("alarm_flag", ExternalMethod.ToStringYN(nodeTimer.isAlarm));
                mDicPara.Add("siren_flag", ExternalMethod.ToStringYN(nodeTimer.isSiren));
                mDicPara.Add("action_name", nodeTimer.actionName);
                mDicPara.Add("start_time", nodeTimer.startTime);
                mDicPara.Add("end_time", nodeTimer.endTime);
                mDicPara.Add("day_of_week", nodeTimer.dayOfWeek.ToString());        // nodeTimer.dayOfWeek ! Binary Set
                mDicPara.Add("cycle_min", nodeTimer.cycleMinute.ToString());
                mDicPara.Add("order_type", ((int)nodeTimer.eConditionType).ToString());
                mDicPara.Add("order_num", nodeTimer.orderNum.ToString());
                mDicPara.Add("order_value", nodeTimer.orderValue.ToString());
                mDicPara.Add("order_value2", nodeTimer.orderValue2.ToString());
                mDicPara.Add("order_over", ((int)nodeTimer.inequaltySign).ToString());
                mDicPara.Add("order_keep_sec", nodeTimer.orderKeepSecond.ToString());
                mDicPara.Add("action_type", ((int)nodeTimer.eActionType).ToString());
                mDicPara.Add("action_num", nodeTimer.actionNum.ToString());
                mDicPara.Add("action_value", nodeTimer.actionValue.ToString());
                mDicPara.Add("action_value2", nodeTimer.actionValue2.ToString());
                mDicPara.Add("alarm_only", ((Object)ExternalMethod.ToStringYN(nodeTimer.isAlarmOnly)).ToString());
                mDicPara.Add("comment", nodeTimer.comment);
                mDicPara.Add("manager", ExternalMethod.ToStringYN(nodeTimer.isManager));
                mDicPara.Add("setup", ExternalMethod.ToStringYN(nodeTimer.isSetup));
                mDicPara.Add("group_id", nodeTimer.groupID);
                mDicPara.Add("cctv_id", nodeTimer.cctvID);
                mDicPara.Add("alarm_target", nodeTimer.alarmTarget);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/UPDATE/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        /// <summary>
        /// Works like Update, including pos, but sends Add_New's register fields instead of
        /// order_value2 and action_value2, and posts to EVENT/UPDATE_NEW/.
        /// </summary>
        public static bool Update_New(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                mDicPara.Add("pos", nodeTimer.position.ToString());
                mDicPara.Add("mac_address", nodeTimer.macAddress);
                mDicPara.Add("schedule_key", nodeTimer.eventKey);
                mDicPara.Add("use_flag", ExternalMethod.ToStringYN(nodeTimer.isUse));
                mDicPara.Add("alarm_flag", ExternalMethod.ToStringYN(nodeTimer.isAlarm));
                mDicPara.Add("siren_flag", ExternalMethod.ToStringYN(nodeTimer.isSiren));
                mDicPara.Add("action_name", nodeTimer.actionName);
                mDicPara.Add("start_time", nodeTimer.startTime);
                mDicPara.Add("end_time", nodeTimer.endTime);
                mDicPara.Add("day_of_week", nodeTimer.dayOfWeek.ToString());        // nodeTimer.dayOfWeek ! Binary Set
                mDicPara.Add("cycle_min", nodeTimer.cycleMinute.ToString());

                mDicPara.Add("order_type", ((int)nodeTimer.eConditionType).ToString());
                mDicPara.Add("order_num", nodeTimer.orderNum.ToString());
                mDicPara.Add("order_value", nodeTimer.orderValue.ToString());
                mDicPara.Add("order_reg_addr", nodeTimer.orderRegAddr2Byte.ToString());
                mDicPara.Add("order_reg_len", nodeTimer.newOrderRegLength.ToString());
                mDicPara.Add("order_reg_val", nodeTimer.newOrderRegValue.ToString());
                mDicPara.Add("order_over", ((int)nodeTimer.inequaltySign).ToString());
                mDicPara.Add("order_keep_sec", nodeTimer.orderKeepSecond.ToString());

                mDicPara.Add("action_type", ((int)nodeTimer.eActionType).ToString());
                mDicPara.Add("action_num", nodeTimer.actionNum.ToString());
                mDicPara.Add("action_value", nodeTimer.actionValue.ToString());
                mDicPara.Add("action_reg_addr", nodeTimer.actionRegAddr2Byte.ToString());
                mDicPara.Add("action_reg_len", nodeTimer.newActionRegLength.ToString());
                mDicPara.Add("action_reg_val", nodeTimer.actionRegValue2Byte.ToString());

                mDicPara.Add("alarm_only", ((Object)ExternalMethod.ToStringYN(nodeTimer.isAlarmOnly)).ToString());
                mDicPara.Add("comment", nodeTimer.comment);
                mDicPara.Add("manager", ExternalMethod.ToStringYN(nodeTimer.isManager));
                mDicPara.Add("setup", ExternalMethod.ToStringYN(nodeTimer.isSetup));
                mDicPara.Add("group_id", nodeTimer.groupID);
                mDicPara.Add("cctv_id", nodeTimer.cctvID);
                mDicPara.Add("alarm_target", nodeTimer.alarmTarget);
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/UPDATE_NEW/", parms, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        #endregion

        #region == Update List ==
        // === Array --> JSon
        public static bool Set_Update_NewList(List<NodeModeSetting> pLstNodeTimer)
        {
            try
            {
                // Sends a whole list in one JSON request to EVENT/SET_UPDATE_NEW_LIST/. The reset
                // has to come first, so that mListDic holds only "auth" and the "data" Add below
                // does not hit a key left from an earlier call.
                Initdic();
                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                List<Dictionary<string, string>> mList = new List<Dictionary<string, string>> { };
                // GetJSON2 with false turns the settings into a list of string dictionaries. The
                // empty list created on the line before is replaced, not filled.
                mList = FuncDictionary<NodeModeSetting>.GetJSON2(pLstNodeTimer, false);
                mListDic.Add("data", mList);
                // Produces an object with "auth" holding the session parameters and "data" holding
                // the converted rows, for example {"auth": {"user_id": ...}, "data": [...]},
                // written indented.
                string strJSON = JsonConvert.SerializeObject(mListDic, Formatting.Indented);
                // The JSON text is passed in the position where the other methods pass the query
                // string.
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/SET_UPDATE_NEW_LIST/", strJSON, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        /// <summary>
        /// Builds the same body shape as Set_Update_NewList, with the same GetJSON2 conversion and
        /// false, and posts it to EVENT/SET_UPDATE_LIST/.
        /// </summary>
        public static bool Set_Update_List(List<NodeModeSetting> pLstNodeTimer)
        {
            try
            {
                Initdic();

                string parms = FuncHttpUtilManager.http_build_query(mDicPara);
                List<Dictionary<string, string>> mList = new List<Dictionary<string, string>> { };
                mList = FuncDictionary<NodeModeSetting>.GetJSON2(pLstNodeTimer, false);        // 2024.12.23 : 추가기입정보
                mListDic.Add("data", mList);
                string strJSON = JsonConvert.SerializeObject(mListDic, Formatting.Indented);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/SET_UPDATE_LIST/", strJSON, 3000);
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        #endregion


        #region 설정값만 변경(UPDATE USE FLAG)
        /// <summary>
        /// Sends one setting's flags by wrapping it in a one-element list for UpdateFlagList, so a
        /// single update and a batch share one request format and one set of result rules.
        /// </summary>
        public static bool UpdateFlag(NodeModeSetting nodeTimer)
        {
            try
            {
                // UpdateFlagList calls Initdic again itself, so this reset has no effect on the
                // request that is sent.
                Initdic();
                List<NodeModeSetting> list = new List<NodeModeSetting> { };
                list.Add(nodeTimer);
                return UpdateFlagList(list);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        /// <summary>
        /// This is the single-setting form of UpdateFlagList_New and follows that method's result
        /// rules, so an unrecognized status returns true.
        /// </summary>
        public static bool UpdateFlag_New(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                List<NodeModeSetting> list = new List<NodeModeSetting> { };
                list.Add(nodeTimer);
                return UpdateFlagList_New(list);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        // === Array --> JSon
        public static bool UpdateFlagList(List<NodeModeSetting> pListNodeTimer)
        {
            // Posts the settings' flags as JSON to EVENT/UPDATE_USE_FLAG/, passing 20000 as the
            // third argument where the other requests in this class pass 3000.
            try
            {
                Initdic();

                List<Dictionary<string, string>> mList = new List<Dictionary<string, string>> { };
                // The list of NodeModeSetting is converted through
                // FuncDictionary<NodeUnit>.GetJSON with true, not the GetJSON2 call that the list
                // updates use. The result goes under "data".
                mList = FuncDictionary<NodeUnit>.GetJSON(pListNodeTimer, true);
                mListDic.Add("data", mList);
                string strJSON = JsonConvert.SerializeObject(mListDic, Formatting.Indented);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/UPDATE_USE_FLAG/", strJSON, 20000);

                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    jToken1 = result["result"];
                    return true;
                }
                else if (jToken1.ToString() == "ng")
                {
                    // An explicit "ng" returns false here. Any other status that is not "ok" also
                    // reaches the final false, so this branch and the fall-through give the same
                    // result.
                    return false;    // 2023-03-23
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            // This line is reached for statuses other than "ok" or "ng", and after a logged
            // exception.
            return false;
        }
        /// <summary>
        /// Same request layout as UpdateFlagList, posting to EVENT/UPDATE_USE_FLAG_NEW/ with 3000 as the
        /// third argument. It returns false when the status is "ng" or on an exception; any other
        /// status returns true.
        /// </summary>
        public static bool UpdateFlagList_New(List<NodeModeSetting> pListNodeTimer)
        {
            try
            {
                Initdic();

                List<Dictionary<string, string>> mList = new List<Dictionary<string, string>> { };
                mList = FuncDictionary<NodeUnit>.GetJSON(pListNodeTimer, true);
                mListDic.Add("data", mList);
                string strJSON = JsonConvert.SerializeObject(mListDic, Formatting.Indented);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/UPDATE_USE_FLAG_NEW/", strJSON, 3000);

                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    jToken1 = result["result"];
                }
                else if (jToken1.ToString() == "ng")
                {
                    return false;    // 2023-03-23
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                // Returning here keeps the final true from covering the exception path.
                return false;
            }

            return true;
        }
        /// <summary>
        /// This is the single-setting form of UpdateFlagList_New_Group. That method resets the
        /// dictionaries again before building its request.
        /// </summary>
        public static bool UpdateFlag_New_Group(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                List<NodeModeSetting> list = new List<NodeModeSetting> { };
                list.Add(nodeTimer);
                return UpdateFlagList_New_Group(list);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        // === Just Array  2024.07.25(DEVICE)  EventGroup 관련 추가
        public static bool UpdateFlagList_New_Group(List<NodeModeSetting> pListNodeTimer)
        {
            try
            {
                // Uses the same request layout and result rules as UpdateFlagList_New, posted to
                // EVENT/UPDATE_USE_FLAG_NEW_GROUP/. It returns false on "ng" or an exception, and
                // true otherwise, even when the status is neither "ok" nor "ng".
                Initdic();

                List<Dictionary<string, string>> mList = new List<Dictionary<string, string>> { };
                mList = FuncDictionary<NodeUnit>.GetJSON(pListNodeTimer, true);
                mListDic.Add("data", mList);
                string strJSON = JsonConvert.SerializeObject(mListDic, Formatting.Indented);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/UPDATE_USE_FLAG_NEW_GROUP/", strJSON, 3000);

                // A missing status throws at ToString and is caught, giving false. A status that
                // is present but neither "ok" nor "ng" falls through to true.
                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    jToken1 = result["result"];
                }
                else if (jToken1.ToString() == "ng")
                {
                    return false;    // 2023-03-23
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                // As in UpdateFlagList_New, this explicit return keeps an exception from reaching
                // the final true.
                return false;
            }

            return true;
        }
        /// <summary>
        /// This is the single-setting form of UpdateFlagList_Group, and the Initdic call here is
        /// repeated inside that method.
        /// </summary>
        public static bool UpdateFlag_Group(NodeModeSetting nodeTimer)
        {
            try
            {
                Initdic();
                List<NodeModeSetting> list = new List<NodeModeSetting> { };
                list.Add(nodeTimer);
                return UpdateFlagList_Group(list);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
        // === Just Array  2024.07.25(DEVICE)  EventGroup 관련 추가
        public static bool UpdateFlagList_Group(List<NodeModeSetting> pListNodeTimer)
        {
            try
            {
                // Follows the same pattern as UpdateFlagList_New_Group, with the same GetJSON call
                // and "data" entry, posted to EVENT/UPDATE_USE_FLAG_GROUP/.
                Initdic();

                List<Dictionary<string, string>> mList = new List<Dictionary<string, string>> { };
                mList = FuncDictionary<NodeUnit>.GetJSON(pListNodeTimer, true);
                mListDic.Add("data", mList);
                string strJSON = JsonConvert.SerializeObject(mListDic, Formatting.Indented);
                JObject result = FuncHttpUtilManager.PostWebRequstJSON("EVENT/UPDATE_USE_FLAG_GROUP/", strJSON, 3000);

                JToken jToken1 = result["status"];
                if (jToken1.ToString() == "ok")
                {
                    jToken1 = result["result"];
                }
                else if (jToken1.ToString() == "ng")
                {
                    return false;    // 2023-03-23
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                return false;
            }

            // Returns true for "ok" and for any status other than "ng". Only "ng", a missing
            // status or an exception give false.
            return true;
        }
        #endregion
    }
}
