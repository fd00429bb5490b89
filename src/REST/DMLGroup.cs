/*
 * Wraps the group, device, unit and camera requests to a remote service in static methods. Each
 * method rebuilds a shared parameter set, posts it, and turns the JSON reply into model objects or
 * a success flag. Initdic clears and refills the static mDicPara with phone, app, user and session
 * values, and stores that same dictionary under "auth" in mListDic. Read and simple write methods
 * flatten mDicPara with http_build_query; the list uploads serialize mListDic with an added "data"
 * array, so the auth values travel nested. Each reply is judged by its "status" field: "ok" parses
 * or succeeds, "ng" mostly gives an empty list, null or false, and exceptions are logged through
 * FuncLog.
 */
using System;
using System.Collections.Generic;
using PelteLin.Models;
using Android.Content;
using PelteLin.Common;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using static Newtonsoft.Json.JsonConvert;

namespace PelteLin.REST
{
    public class DMLGroup
    {
        /// <summary>
        /// Flat request parameters, refilled by Initdic and then extended by each method with its
        /// own keys. Adding a key that is already present makes Dictionary.Add throw, which the
        /// method's catch turns into its failure result.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Top-level JSON body for the list uploads. "auth" refers to the very mDicPara instance,
        /// so keys added to mDicPara after Initdic also appear under "auth". The upload methods add
        /// "data" beside it.
        /// </summary>
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();




        /// <summary>
        /// Must run first in every request. Clear drops the keys left by the previous call, so the
        /// following Add calls don't hit duplicates. The values are read from BeanFactory at call
        /// time, so they reflect the current phone, user and session.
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
            // mListDic is reset as well; without this, a second upload's Add("data", ...) would
            // throw because the key would already exist.
            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }


        /// <summary>
        /// Asks the service to remove one device from a group, identified by group id and creation
        /// time. Returns true only for status "ok". "ng", any other status, a missing status field
        /// or an exception all end in false.
        /// </summary>
        public static bool DeleteUnit(string pGroupID, string pCreateTime)
        {
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("create_time", pCreateTime);
                // Builds a form-style body from the flat parameters. Only the JSON upload methods
                // serialize mListDic instead.
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/DELETE_DEVICE/", stringPostData);
                // If the reply has no "status" member this token is null and ToString throws, so
                // the catch logs it and returns false.
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    return true;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Fetches the devices of a group and maps each result row to a NodeGroupUnit, numbered
        /// from 1 in reply order. "ok" gives the filled list, "ng" an empty list, and any other
        /// status or an exception gives null. A caller tells "no devices" from "request failed" by
        /// checking for null.
        /// </summary>
        public static List<NodeGroupUnit> GetListUnit(string pGroupID = "")
        {
            List<NodeGroupUnit> listUnit = new List<NodeGroupUnit>();
            try
            {
                Initdic();
                // An empty pGroupID is still sent, as a group_id key with an empty value.
                mDicPara.Add("group_id", pGroupID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSONConfirm("GROUP/LIST_DEVICE/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    // A missing "result" or a missing field in any row throws on ToString. The
                    // catch then returns null, dropping the rows already built.
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        // The first argument is i + 1, so three rows get sequence numbers 1, 2 and
                        // 3.
                        listUnit.Add(new NodeGroupUnit(
                            i + 1,
                            jsonResultstatus[i]["create_time"].ToString(),
                            jsonResultstatus[i]["group_id"].ToString(),
                            jsonResultstatus[i]["list_addr"].ToString(),
                            jsonResultstatus[i]["device_name"].ToString(),
                            jsonResultstatus[i]["device_group"].ToString(),
                            jsonResultstatus[i]["unit_type"].ToString(),
                            jsonResultstatus[i]["mac_address"].ToString(),
                            jsonResultstatus[i]["device_id"].ToString(),
                            jsonResultstatus[i]["device_icon"].ToString(),
                            jsonResultstatus[i]["drawable"].ToString()));
                    }
                    return listUnit;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return listUnit;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Removes a camera from a group by its cr_time. Only "ok" returns true; "ng", unknown
        /// statuses and exceptions all fall through to false.
        /// </summary>
        public static bool DeleteCCTV(string pGroupID, string pCCTVCrTime)
        {
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("cr_time", pCCTVCrTime);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/DELETE_CCTV/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Loads the whole camera list of the group and picks the entry whose cctvSEQ equals
        /// pCCTVSeq. Find gives null when nothing matches. If GetListCCTV returns null, the Find
        /// call throws, and the catch logs it and falls through to null.
        /// </summary>
        public static NodeCCTV GetCCTV(string pGroupID, int pCCTVSeq)
        {
            List<NodeCCTV> nodeCCTV = new List<NodeCCTV>();
            try
            {
                nodeCCTV = GetListCCTV(pGroupID);
                // Only the first camera with a matching sequence is returned; later duplicates are
                // ignored.
                NodeCCTV node = nodeCCTV.Find(n => n.cctvSEQ == pCCTVSeq);
                return node;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }

        /// <summary>
        /// Fetches the cameras of a group and builds one NodeCCTV per result row, passing an empty
        /// string as the third constructor argument. It follows the same status rules as
        /// GetListUnit: a list on "ok", an empty list on "ng", and null for other statuses or an
        /// exception.
        /// </summary>
        public static List<NodeCCTV> GetListCCTV(string pGroupID)
        {
            List<NodeCCTV> listCCTV = new List<NodeCCTV>();
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSONConfirm("GROUP/LIST_CCTV/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    // From here the same variable holds the result array rather than the status
                    // token.
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        // The arguments are positional, so they must follow the NodeCCTV
                        // constructor's parameter order exactly. Moving a key here silently moves
                        // its value into a different field.
                        listCCTV.Add(new NodeCCTV(
                            jsonResultstatus[i]["addr"].ToString(),
                            jsonResultstatus[i]["group_id"].ToString(),
                            "",
                            jsonResultstatus[i]["cr_time"].ToString(),
                            jsonResultstatus[i]["cctv_url"].ToString(),
                            jsonResultstatus[i]["cctv_url_ref"].ToString(),
                            jsonResultstatus[i]["cctv_address"].ToString(),
                            jsonResultstatus[i]["cctv_address2"].ToString(),
                            jsonResultstatus[i]["cctv_type"].ToString(),
                            jsonResultstatus[i]["cctv_channel"].ToString(),
                            jsonResultstatus[i]["cctv_id"].ToString(),
                            jsonResultstatus[i]["cctv_password"].ToString(),
                            jsonResultstatus[i]["cctv_name"].ToString(),
                            jsonResultstatus[i]["comments"].ToString(),
                            jsonResultstatus[i]["command_url"].ToString(),
                            jsonResultstatus[i]["command_address"].ToString(),
                            jsonResultstatus[i]["command_left"].ToString(),
                            jsonResultstatus[i]["command_right"].ToString(),
                            jsonResultstatus[i]["command_up"].ToString(),
                            jsonResultstatus[i]["command_down"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_zoom_in"].ToString(),
                            jsonResultstatus[i]["command_zoom_out"].ToString()));
                    }
                    return listCCTV;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return listCCTV;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Awaitable twin of GetListCCTV that uses PostWebRequstJSONConfirmAsync. It has the same
        /// field mapping and the same list, empty-list or null results.
        /// </summary>
        public static async Task<List<NodeCCTV>> GetListCCTVAsync(string pGroupID)
        {
            List<NodeCCTV> lstNodes = new List<NodeCCTV>();
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                // The parameter string is complete before this await, so the static dictionaries
                // are not read again while the request is in flight.
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GROUP/LIST_CCTV/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        lstNodes.Add(new NodeCCTV(
                            jsonResultstatus[i]["addr"].ToString(),
                            jsonResultstatus[i]["group_id"].ToString(),
                            "",
                            jsonResultstatus[i]["cr_time"].ToString(),
                            jsonResultstatus[i]["cctv_url"].ToString(),
                            jsonResultstatus[i]["cctv_url_ref"].ToString(),
                            jsonResultstatus[i]["cctv_address"].ToString(),
                            jsonResultstatus[i]["cctv_address2"].ToString(),
                            jsonResultstatus[i]["cctv_type"].ToString(),
                            jsonResultstatus[i]["cctv_channel"].ToString(),
                            jsonResultstatus[i]["cctv_id"].ToString(),
                            jsonResultstatus[i]["cctv_password"].ToString(),
                            jsonResultstatus[i]["cctv_name"].ToString(),
                            jsonResultstatus[i]["comments"].ToString(),
                            jsonResultstatus[i]["command_url"].ToString(),
                            jsonResultstatus[i]["command_address"].ToString(),
                            jsonResultstatus[i]["command_left"].ToString(),
                            jsonResultstatus[i]["command_right"].ToString(),
                            jsonResultstatus[i]["command_up"].ToString(),
                            jsonResultstatus[i]["command_down"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_stop"].ToString(),
                            jsonResultstatus[i]["command_zoom_in"].ToString(),
                            jsonResultstatus[i]["command_zoom_out"].ToString() ));
                    }
                    return lstNodes;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return lstNodes;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Posts the whole camera list as JSON: {"auth": {...}, "data": [...]}. Status "ng" or an
        /// exception returns false.
        /// </summary>
        public static bool SetCCTVList(List<NodeCCTV> pNodeGroups)
        {
            try
            {
                Initdic();
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                // GetJSON turns each camera into a string dictionary; false is passed as its
                // second argument, as in the other Set methods.
                listDic = FuncDictionary<NodeCCTV>.GetJSON(pNodeGroups, false);
                mListDic.Add("data", listDic);
                // Indented formatting only adds whitespace to the body; the keys and values sent
                // are unchanged.
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("USER/SET_CCTV_LIST/", jsonData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            // Reached after "ok" and after any status other than "ng", so an unexpected status
            // still counts as success.
            return true;
        }

        /// <summary>
        /// Uploads the full group list to GROUP/SET_GROUP_LIST/ as a JSON body, with the auth
        /// values under "auth" and one dictionary per NodeGroup under "data". Returns false only
        /// for "ng" or an exception; every other status gives true.
        /// </summary>
        public static bool SetGroupList(List<NodeGroup> pNodeGroups)
        {
            try
            {
                Initdic();
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                // Each NodeGroup becomes one string dictionary in the "data" array, in list order.
                listDic = FuncDictionary<NodeGroup>.GetJSON(pNodeGroups, false);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/SET_GROUP_LIST/", jsonData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Uploads the ordered unit layout of a group after trimming trailing blanks and
        /// renumbering positions. It edits the caller's list in place: trailing blank entries are
        /// removed and each remaining unit's position is overwritten. Returns false for "ng" or an
        /// exception, and true otherwise.
        /// </summary>
        public static bool SetGroupUnitList(List<NodeUnit> pNodeGroupUnits)
        {
            try
            {
                Initdic();
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                // An empty list makes this index -1. That throws, and the catch then returns false.
                NodeUnit node = pNodeGroupUnits[pNodeGroupUnits.Count - 1];
                // Drops up to two trailing placeholders; the second-to-last entry is checked only
                // when the last one was blank. Example: [A, B, BLANK, BLANK_LINE] becomes [A, B],
                // while [A, BLANK, B, BLANK] becomes [A, BLANK, B].
                if (node.eUnitType == Const.eUnitType.BLANK || node.eUnitType == Const.eUnitType.BLANK_LINE)
                {
                    pNodeGroupUnits.Remove(node);
                    // When the list held a single blank, Count is now 0, so this index is -1 and
                    // the throw ends in false.
                    NodeUnit mini = pNodeGroupUnits[pNodeGroupUnits.Count - 1];
                    if (mini.eUnitType == Const.eUnitType.BLANK || mini.eUnitType == Const.eUnitType.BLANK_LINE)
                    {
                        pNodeGroupUnits.Remove(mini);
                    }
                }
                // Positions are rewritten as 0..n-1 in list order after trimming. For [A, B], A
                // gets 0 and B gets 1, whatever they held before.
                int tmpCount = 0;
                foreach (NodeUnit node3 in pNodeGroupUnits)
                {
                    node3.position = tmpCount;
                    tmpCount++;
                }
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                // The trimmed and renumbered list is serialized, so the server receives the same
                // order and positions the caller now holds.
                listDic = FuncDictionary<NodeUnit>.GetJSON(pNodeGroupUnits, false);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/SET_GROUP_UNIT_LIST/", jsonData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Awaitable upload to the same endpoint as SetGroupUnitList, but it trims at most one
        /// trailing entry, and only when that entry is BLANK; a trailing BLANK_LINE is kept.
        /// Example: [A, BLANK_LINE, BLANK] is sent as [A, BLANK_LINE] with positions 0 and 1.
        /// </summary>
        public static async Task<bool> SetGroupUnitListAsync(List<NodeUnit> pNodeGroupUnits)
        {
            try
            {
                Initdic();
                // An empty list throws here and ends with false from the catch path.
                NodeUnit node = pNodeGroupUnits[pNodeGroupUnits.Count - 1];
                if (node.eUnitType == Const.eUnitType.BLANK)
                {
                    pNodeGroupUnits.Remove(node);
                }
                // Renumbers from 0 in list order, overwriting the position on the caller's own
                // unit objects.
                int i = 0;
                foreach(NodeUnit node2 in pNodeGroupUnits)
                {
                    node2.position = i;
                    i++;
                }
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                listDic = FuncDictionary<NodeUnit>.GetJSON(pNodeGroupUnits, false);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                // The JSON body is a finished string before this await, so a later call that
                // reuses the static dictionaries can't change what is sent.
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONAsync("GROUP/SET_GROUP_UNIT_LIST/", jsonData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 유닛 추가
        /// </summary>
        public static async Task<bool> AddGroupUnitListAsync(List<NodeUnit> pNodeGroupUnits)
        {
            try
            {
                Initdic();
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                // Unlike the Set methods, this passes true as GetJSON's second argument.
                listDic = FuncDictionary<NodeUnit>.GetJSON(pNodeGroupUnits, true);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                // Posts to GROUP/ADD_GROUP_UNIT_LIST/ with a third argument of 20000, which the
                // Set methods leave out.
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONAsync("GROUP/ADD_GROUP_UNIT_LIST/", jsonData, 20000);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];   
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            // Reached for "ok" and for any status other than "ng"; only "ng" or a caught exception
            // gives false.
            return true;
        }

        /// <summary>
        /// cctv 추가
        /// </summary>
        public static async Task<bool> AddGroupCCTVListAsync(string pGroupID, List<NodeCCTV> pNodeGroupCCTV)
        {
            try
            {
                Initdic();
                // group_id ends up inside the "auth" object, not at the top level, because
                // mListDic holds the same mDicPara instance that is extended here.
                mDicPara.Add("group_id", pGroupID);
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                // The cameras become the "data" array, again with true as GetJSON's second
                // argument.
                listDic = FuncDictionary<NodeCCTV>.GetJSON(pNodeGroupCCTV, true);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONAsync("GROUP/ADD_GROUP_CCTV_LIST/", jsonData, 20000);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 유닛 삭제
        /// </summary>
        public static async Task<bool> DelGroupUnitList(List<NodeUnit> pNodeGroupUnits)
        {
            try
            {
                // This method returns a Task despite lacking the Async suffix, so callers must
                // await it to get the flag.
                Initdic();
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                // The units to delete are sent as the "data" array. The request does not add a
                // group_id; only the auth values travel with them.
                listDic = FuncDictionary<NodeUnit>.GetJSON(pNodeGroupUnits, true);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONAsync("GROUP/DEL_GROUP_UNIT_LIST/", jsonData, 20000);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up a single device by creation time through the device list endpoint. Only "ng"
        /// returns null. The placeholder built first is returned unchanged when the reply has no
        /// rows, when the status is neither "ok" nor "ng", or when an exception is caught.
        /// </summary>
        public static NodeGroupUnit GetUnit(string pCreateTime = "")
        {
            // 9999 is passed as the constructor's third argument; any row found below replaces
            // this object entirely.
            NodeGroupUnit pNodeUnit = new NodeGroupUnit("", Const.eCardViewState.DATA, 9999);
            try
            {
                Initdic();
                // Unlike GetListUnit, no group_id key is added; only create_time narrows the
                // request.
                mDicPara.Add("create_time", pCreateTime);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSONConfirm("GROUP/LIST_DEVICE/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    // Each row replaces pNodeUnit, so with several rows only the last one is
                    // returned, and always with sequence 0.
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        pNodeUnit = new NodeGroupUnit(
                            0,
                            jsonResultstatus[i]["create_time"].ToString(),
                            jsonResultstatus[i]["group_id"].ToString(),
                            jsonResultstatus[i]["list_addr"].ToString(),
                            jsonResultstatus[i]["device_name"].ToString(),
                            jsonResultstatus[i]["device_group"].ToString(),
                            jsonResultstatus[i]["unit_type"].ToString(),
                            jsonResultstatus[i]["mac_address"].ToString(),
                            jsonResultstatus[i]["device_id"].ToString(),
                            jsonResultstatus[i]["device_icon"].ToString(),
                            jsonResultstatus[i]["drawable"].ToString());
                    }
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return pNodeUnit;
        }

        /// <summary>
        /// Creates a group with the given name and addr, which defaults to "1". Only "ok" gives
        /// true; "ng", other statuses and exceptions give false.
        /// </summary>
        public static bool Add(string pAddr = "1", string pGroupName = "")
        {
            try
            {
                Initdic();
                mDicPara.Add("group_name", pGroupName);
                mDicPara.Add("addr", pAddr);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                // Uses the plain JSON post rather than the Confirm variant that the read methods
                // use.
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/ADD/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    return true;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Changes the addr and name of an existing group, addressed by its id. Only status "ok"
        /// yields true; every other path ends in false.
        /// </summary>
        public static bool Update(string pGroupID, string pAddr, string pGroupName)
        {
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("group_name", pGroupName);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/UPDATE/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Deletes a group by id. Only status "ok" yields true; "ng", unknown statuses and
        /// exceptions all reach false.
        /// </summary>
        public static bool Delete(string pGroupID)
        {
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/DELETE/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Fetches group rows and maps each to a NodeGroup numbered from 1 in reply order. "ok"
        /// returns the list, "ng" an empty list, and any other status or an exception returns null.
        /// </summary>
        public static List<NodeGroup> GetList(string pUserID, string pGroupID = "")
        {
            try
            {
                // The list is created inside the try, so an exception can't leak partial results;
                // the catch returns null instead.
                List<NodeGroup> lstNodes = new List<NodeGroup>();
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                // The user identity sent is the user_id that Initdic read from BeanFactory.
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSONConfirm("GROUP/LIST/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        lstNodes.Add(new NodeGroup(
                            i + 1,
                            jsonResultstatus[i]["create_time"].ToString(),
                            jsonResultstatus[i]["group_id"].ToString(),
                            jsonResultstatus[i]["list_addr"].ToString(),
                            jsonResultstatus[i]["group_name"].ToString()));
                    }

                    return lstNodes;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return lstNodes;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Awaitable version of GetList with the same request, 1-based numbering and the same list,
        /// empty-list or null results.
        /// </summary>
        public static async Task<List<NodeGroup>> GetListAsync(string pUserID, string pGroupID = "")
        {
            try
            {
                List<NodeGroup> lstNodes = new List<NodeGroup>();
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GROUP/LIST/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        lstNodes.Add(new NodeGroup(
                            i + 1,
                            jsonResultstatus[i]["create_time"].ToString(),
                            jsonResultstatus[i]["group_id"].ToString(),
                            jsonResultstatus[i]["list_addr"].ToString(),
                            jsonResultstatus[i]["group_name"].ToString()));
                    }

                    return lstNodes;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return lstNodes;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns the first group GetList gives for this id, or null when GetList failed (returned
        /// null) or found no rows. Any further rows are ignored.
        /// </summary>
        public static NodeGroup GetInfomation(string pUserID, string pGroupID)
        {
            List<NodeGroup> nodeGroupInfos = GetList(pUserID, pGroupID);
            if(nodeGroupInfos != null && nodeGroupInfos.Count > 0)
            {
                return nodeGroupInfos[0];
            }
            return null;
        }

        /// <summary>
        /// Collapses device-type count rows into one NodeGroup per group, appending a (device_name,
        /// count) pair to listDeviceType for each row. Rows are grouped by runs of equal group_id,
        /// so the reply must list each group's rows together. Example: rows for groups A, A, B give
        /// two groups, A with two pairs and B with one, but A, B, A gives three groups.
        /// </summary>
        public static List<NodeGroup> GetUnitTypeCount(string pUserID)
        {
            try
            {
                List<NodeGroup> lstNodes = new List<NodeGroup>();
                Initdic();
                // Only the auth values are sent; no group filter is added to this request.
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSONConfirm("GROUP/LIST_DEVICE_TYPE_COUNT/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    // tmpNode is the group currently being filled. A change of group_id moves it
                    // into lstNodes before the next group starts.
                    jsonResultstatus = jsonObj["result"];
                    NodeGroup tmpNode = null;
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {

                        if (tmpNode != null)
                        {
                            // The comparison is on the group_id string, so ids that differ only in
                            // case or spacing count as different groups.
                            if (tmpNode.groupID != jsonResultstatus[i]["group_id"].ToString())
                            {
                                lstNodes.Add(tmpNode);
                                tmpNode = new NodeGroup(0,
                                jsonResultstatus[i]["create_time"].ToString(),
                                jsonResultstatus[i]["group_id"].ToString(),
                                jsonResultstatus[i]["list_addr"].ToString(),
                                jsonResultstatus[i]["group_name"].ToString());
                            }
                            // Runs for every row once a group is open, including the row that just
                            // started a new group, so that row's own count is kept. The count
                            // string passes through FuncMath.Vali before it is stored.
                            tmpNode.listDeviceType.Add(new KeyValuePair<string, int>(jsonResultstatus[i]["device_name"].ToString(), FuncMath.Vali(jsonResultstatus[i]["device_count"].ToString())));
                        }
                        else
                        {
                            // Handles the first row only: it opens the first group and records
                            // that row's pair.
                            tmpNode = new NodeGroup(0,
                                jsonResultstatus[i]["create_time"].ToString(),
                                jsonResultstatus[i]["group_id"].ToString(),
                                jsonResultstatus[i]["list_addr"].ToString(),
                                jsonResultstatus[i]["group_name"].ToString());
                            tmpNode.listDeviceType.Add(new KeyValuePair<string, int>(jsonResultstatus[i]["device_name"].ToString(), FuncMath.Vali(jsonResultstatus[i]["device_count"].ToString())));
                        }
                    }
                    // The last open group is never added inside the loop, so it is flushed here.
                    // With zero rows tmpNode stays null and the empty list is returned.
                    if(tmpNode != null)
                    {
                        lstNodes.Add(tmpNode);
                    }

                    return lstNodes;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return lstNodes;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Awaitable copy of GetUnitTypeCount, with the same run-based grouping and the same list,
        /// empty-list or null results.
        /// </summary>
        public static async Task<List<NodeGroup>> GetUnitTypeCountAsync(string pUserID)
        {
            try
            {
                List<NodeGroup> lstNodes = new List<NodeGroup>();
                Initdic();
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GROUP/LIST_DEVICE_TYPE_COUNT/", stringPostData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    NodeGroup tmpNode = null;
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {

                        if (tmpNode != null)
                        {
                            // A new group_id closes the current group, exactly as in the
                            // synchronous version.
                            if (tmpNode.groupID != jsonResultstatus[i]["group_id"].ToString())
                            {
                                lstNodes.Add(tmpNode);
                                tmpNode = new NodeGroup(0,
                                jsonResultstatus[i]["create_time"].ToString(),
                                jsonResultstatus[i]["group_id"].ToString(),
                                jsonResultstatus[i]["list_addr"].ToString(),
                                jsonResultstatus[i]["group_name"].ToString());
                            }
                            tmpNode.listDeviceType.Add(new KeyValuePair<string, int>(jsonResultstatus[i]["device_name"].ToString(), FuncMath.Vali(jsonResultstatus[i]["device_count"].ToString())));
                        }
                        else
                        {
                            tmpNode = new NodeGroup(0,
                                jsonResultstatus[i]["create_time"].ToString(),
                                jsonResultstatus[i]["group_id"].ToString(),
                                jsonResultstatus[i]["list_addr"].ToString(),
                                jsonResultstatus[i]["group_name"].ToString());
                            tmpNode.listDeviceType.Add(new KeyValuePair<string, int>(jsonResultstatus[i]["device_name"].ToString(), FuncMath.Vali(jsonResultstatus[i]["device_count"].ToString())));
                        }
                    }
                    // Flushes the final group; with no rows nothing is added.
                    if (tmpNode != null)
                    {
                        lstNodes.Add(tmpNode);
                    }

                    return lstNodes;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return lstNodes;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Fetches current unit values filtered by the given keys, each of which is sent even when
        /// empty. It builds NodeUnit objects straight from each result token, indexed from 0.
        /// Unlike the other list methods, "ng" returns null rather than an empty list, so null here
        /// covers both a refusal and a failure.
        /// </summary>
        public static async Task<List<NodeUnit>> GetViewUserGroupListCurrentAsync(string pGroupID = "", string pMacAddress = "", string pCreateTime = "", string pUnitType = "", string pUnitID = "")
        {
            List<NodeUnit> listNodeUnit = new List<NodeUnit>();
            try
            {
                Initdic();
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("unit_type", pUnitType);
                mDicPara.Add("unit_id", pUnitID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GROUP/VIEW_LIST_UNIT_CURRENT/", stringPostData, 10000, true);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        // The whole row token goes to the NodeUnit constructor, so the field names
                        // are read there rather than here.
                        NodeUnit node = new NodeUnit(i, jsonResultstatus[i]);
                        listNodeUnit.Add(node);
                    }
                    return listNodeUnit;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Narrows the current-value query to one unit by MAC, type and id. Returns the first
        /// match, or null when the call failed, returned "ng" or found nothing.
        /// </summary>
        public static async Task<NodeUnit> GetViewUserGroupUnitCurrentAsync(string pMacAddress, string pUnitType, string pUnitID)
        {
            List<NodeUnit> nodeUnitInfos = new List<NodeUnit>();
            try
            {
                nodeUnitInfos = await GetViewUserGroupListCurrentAsync("", pMacAddress, "", pUnitType, pUnitID);
                if (nodeUnitInfos != null && nodeUnitInfos.Count > 0)
                {
                    return nodeUnitInfos[0];
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }



        /// <summary>
        /// Fetches unit definitions with their settings, sending unit_auto_mode as "Y" or "N". "ng"
        /// returns null, but an exception returns whatever was parsed before it, so a bad field in
        /// row 3 yields rows 0 to 2 rather than null. A status other than "ok" or "ng" returns the
        /// empty list.
        /// </summary>
        public static async Task<List<NodeUnit>> GetViewListUnit2Async(string pUserID = "", string pMacAddress = "", string pUnitType = "", string pUnitID = "", bool pUnitAutoMode = false)
        {
            List<NodeUnit> listNodeUnit = new List<NodeUnit>();
            try
            {
                Initdic();
                // A non-empty pUserID replaces the user_id Initdic took from BeanFactory. The
                // indexer is used because Add would throw on the existing key.
                if (pUserID != "")
                {
                    mDicPara["user_id"] = pUserID;
                }
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("unit_type", pUnitType);
                mDicPara.Add("unit_id", pUnitID);
                // The bool is sent as the single letter "Y" or "N", not as true/false.
                mDicPara.Add("unit_auto_mode", (pUnitAutoMode == true ? "Y" : "N"));
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GROUP/VIEW_LIST_UNIT2/", stringPostData, 10000, true);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        // The positional arguments must stay in the constructor's order. The index
                        // i starts at 0 here, not at 1 as in GetListUnit.
                        NodeUnit node = new NodeUnit(
                            i,
                            jsonResultstatus[i]["mac_address"].ToString(),
                            jsonResultstatus[i]["device_name"].ToString(),
                            jsonResultstatus[i]["unit_type"].ToString(),
                            jsonResultstatus[i]["device_id"].ToString(),
                            jsonResultstatus[i]["func"].ToString(),
                            jsonResultstatus[i]["reg_addr"].ToString(),
                            jsonResultstatus[i]["reg_len"].ToString(),
                            jsonResultstatus[i]["ref_info"].ToString(),
                            jsonResultstatus[i]["ref_calc"].ToString(),
                            jsonResultstatus[i]["ref_value"].ToString(),
                            jsonResultstatus[i]["create_time"].ToString(),
                            jsonResultstatus[i]["font_size"].ToString(),
                            jsonResultstatus[i]["title_font_size"].ToString(),
                            jsonResultstatus[i]["io_type"].ToString(),
                            jsonResultstatus[i]["io_toggle_time"].ToString(),
                            jsonResultstatus[i]["relay_state_desc"].ToString(),
                            jsonResultstatus[i]["use_confirm"].ToString(),
                            jsonResultstatus[i]["purpose"].ToString(),
                            jsonResultstatus[i]["unit_correction_value"].ToString(),
                            jsonResultstatus[i]["data_min"].ToString(),
                            jsonResultstatus[i]["data_max"].ToString(),
                            jsonResultstatus[i]["ir_action_name"].ToString(),
                            jsonResultstatus[i]["day_of_week"].ToString(),
                            jsonResultstatus[i]["action_time"].ToString(),
                            jsonResultstatus[i]["ir_code"].ToString(),
                            jsonResultstatus[i]["ir_num"].ToString(),
                            jsonResultstatus[i]["ref_mac"].ToString(),
                            jsonResultstatus[i]["unit_ver"].ToString(),
                            jsonResultstatus[i]["use_fade_in"].ToString()
                            );
                        listNodeUnit.Add(node);
                    }
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached after a successful parse, after an exception (with the partial list), or
            // after an unrecognized status (with the empty list).
            return listNodeUnit;
        }


        /// <summary>
        /// Sends the same request as GetViewListUnit2Async, minus the unit_auto_mode key, to
        /// GROUP/VIEW_LIST_UNIT/, and maps rows the same way. The results match too: null on "ng",
        /// a partial list after an exception, and the empty list on any other status.
        /// </summary>
        public static async Task<List<NodeUnit>> GetViewListUnitAsync(string pUserID = "", string pMacAddress = "", string pUnitType = "", string pUnitID = "", int pFunc = 3, int pRegAddr = 0)
        {
            List<NodeUnit> listNodeUnit = new List<NodeUnit>();
            try
            {
                Initdic();
                // Overrides the BeanFactory user id in the same way as GetViewListUnit2Async.
                if (pUserID != "")
                {
                    mDicPara["user_id"] = pUserID;
                }
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("unit_type", pUnitType);
                mDicPara.Add("unit_id", pUnitID);
                string stringPostData = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jsonObj = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GROUP/VIEW_LIST_UNIT/", stringPostData, 10000, true);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    jsonResultstatus = jsonObj["result"];
                    for (int i = 0; i < jsonResultstatus.Count(); i++)
                    {
                        NodeUnit node = new NodeUnit(
                            i,
                            jsonResultstatus[i]["mac_address"].ToString(),
                            jsonResultstatus[i]["device_name"].ToString(),
                            jsonResultstatus[i]["unit_type"].ToString(),
                            jsonResultstatus[i]["device_id"].ToString(),
                            jsonResultstatus[i]["func"].ToString(),
                            jsonResultstatus[i]["reg_addr"].ToString(),
                            jsonResultstatus[i]["reg_len"].ToString(),
                            jsonResultstatus[i]["ref_info"].ToString(),
                            jsonResultstatus[i]["ref_calc"].ToString(),
                            jsonResultstatus[i]["ref_value"].ToString(),
                            jsonResultstatus[i]["create_time"].ToString(),
                            jsonResultstatus[i]["font_size"].ToString(),
                            jsonResultstatus[i]["title_font_size"].ToString(),
                            jsonResultstatus[i]["io_type"].ToString(),
                            jsonResultstatus[i]["io_toggle_time"].ToString(),
                            jsonResultstatus[i]["relay_state_desc"].ToString(),
                            jsonResultstatus[i]["use_confirm"].ToString(),
                            jsonResultstatus[i]["purpose"].ToString(),
                            jsonResultstatus[i]["unit_correction_value"].ToString(),
                            jsonResultstatus[i]["data_min"].ToString(),
                            jsonResultstatus[i]["data_max"].ToString(),
                            jsonResultstatus[i]["ir_action_name"].ToString(),
                            jsonResultstatus[i]["day_of_week"].ToString(),
                            jsonResultstatus[i]["action_time"].ToString(),
                            jsonResultstatus[i]["ir_code"].ToString(),
                            jsonResultstatus[i]["ir_num"].ToString(),
                            jsonResultstatus[i]["ref_mac"].ToString(),
                            jsonResultstatus[i]["unit_ver"].ToString(),
                            jsonResultstatus[i]["use_fade_in"].ToString()
                            );
                        listNodeUnit.Add(node);
                    }
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // As in GetViewListUnit2Async, the catch does not return, so rows parsed before an
            // exception are still handed back.
            return listNodeUnit;
        }

        /// <summary>
        /// Sends the groups to delete to GROUP/DEL_GROUP_LIST/ as a JSON "data" array. Only "ok"
        /// gives true; "ng", other statuses and exceptions give false, and an exception is logged
        /// first.
        /// </summary>
        public static bool DeleteGroupList(List<NodeGroup> lstNodeGroup)
        {
            try
            {
                Initdic();
                List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
                listDic = FuncDictionary<NodeGateway>.GetJSON(lstNodeGroup, true);
                mListDic.Add("data", listDic);
                string jsonData = SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);
                JObject jsonObj = FuncHttpUtilManager.PostWebRequstJSON("GROUP/DEL_GROUP_LIST/", jsonData);
                var jsonResultstatus = jsonObj["status"];
                if (jsonResultstatus.ToString() == "ok")
                {
                    return true;
                }
                else if (jsonResultstatus.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached after a logged exception or a status other than "ok" and "ng".
            return false;
        }

    }
}
