/*
 * Wraps the server's control-box endpoints (GATEWAY paths, plus one POWER_CONTROLLER and one
 * QRCODE path) as static methods, each of which fills a shared parameter set, posts it and turns
 * the JSON reply into a bool, a result object, a dictionary or a list of model nodes. Each method
 * first calls Initdic, which clears the two static dictionaries and reloads the device, app, user
 * and session fields, then adds its own keys. It then encodes the set as a query string or, for
 * the two list uploads, as a JSON body built from mListDic. Replies are judged by their status
 * field, where ok means success; list methods map each element of result to a node, while
 * dictionary methods copy only its first element. Because all methods share the same static
 * dictionaries, each request must be fully built and encoded before another call runs Initdic
 * again. Every method catches and logs its exceptions, so callers see an empty collection, null,
 * false or a failed result object instead of an exception.
 */
using Android.Content;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static PelteLin.ExternalMethod;

namespace PelteLin.REST
{
    /// <summary>
    /// Static-only facade with no instance state; the only state it keeps is the pair of shared
    /// dictionaries below, which every method overwrites.
    /// </summary>
    class DMLGateway
    {
        /// <summary>
        /// Parameters for the request being built. Initdic refills it with the common fields, and
        /// each method then appends its own keys with Add, which throws on a key that is already
        /// present; that is why user_id and reg_serial are set through the indexer where they may
        /// already exist.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Outer object for JSON bodies. Initdic stores mDicPara under auth, and the list-upload
        /// methods add data, so such a body serializes as an object with auth and data members. It
        /// holds a reference to mDicPara, not a copy, so whatever mDicPara contains at
        /// serialization time is what gets sent.
        /// </summary>
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();
        /// <summary>
        /// Resets both dictionaries and loads the fields every endpoint receives. Clearing first is
        /// what lets each method Add its own keys; without it, the second call to any method would
        /// throw on the duplicate mac_address and return its failure value.
        /// </summary>
        static void Initdic()
        {
            mDicPara.Clear();
            mDicPara.Add("phone_number", BeanFactory.PhoneInfo.PhoneNumber);
            mDicPara.Add("phone_manufacturer", BeanFactory.PhoneInfo.Manufacturer);
            mDicPara.Add("phone_model", BeanFactory.PhoneInfo.Model);
            mDicPara.Add("imei", BeanFactory.PhoneInfo.IMEI);
            mDicPara.Add("ver", BeanFactory.AppInfo.VersionName);
            // user_id starts as the signed-in user; GetList and GetListAsync replace it when the
            // caller passes another ID.
            mDicPara.Add("user_id", BeanFactory.User.UserID);
            mDicPara.Add("session_id", BeanFactory.SessionID);
            mDicPara.Add("package_name", BeanFactory.PackageName);
            mDicPara.Add("phone_sdk_level", BeanFactory.PhoneInfo.OSVersion);
            mDicPara.Add("phone_os_version", BeanFactory.PhoneInfo.SDKLevel);

            // mListDic is cleared and auth re-added each time, so auth always points at the
            // freshly filled mDicPara and data from a previous upload is gone.
            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }
        /// <summary>
        /// 制御ボックス情報(Info)取得
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns>Dictionary（Key:Reg_serial, Value:制御ボックス情報）</returns>
        public static Dictionary<string, string> GetInfomationDic(string pMacAddress)
        {
            // Created outside the try, so the caller gets an empty dictionary, never null, when
            // the request or the parsing fails.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            try
            {
                Initdic();
                // Dashes in the MAC become dots before sending, so AA-BB-CC-DD-EE-FF is sent as
                // AA.BB.CC.DD.EE.FF; a null pMacAddress throws here and the empty dictionary is
                // returned.
                mDicPara.Add("mac_address", pMacAddress.Replace("-", "."));
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/INFO_DIC/", strPara, 3000);

                // A reply without status makes node null, so ToString throws and the catch logs
                // it; any status other than ok leaves the dictionary empty.
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    // Only the first element of the result array is read, and each of its
                    // properties becomes one entry, keyed by the property name with the value
                    // turned into text.
                    foreach (JProperty jp in node[0])
                    {
                        dic.Add(jp.Name, jp.Value.ToString());
                    }
                }
             }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return dic;
        }
        /// <summary>
        /// 制御ボックス情報取得Overload
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns>NodeGateway class</returns>
        public static NodeGateway GetInformation(string pMacAddress)
        {
            // Reuses GetList with an empty user ID, so user_id stays the session user and only the
            // MAC narrows the search; the first node is returned, and null means no match or a
            // failed request.
            try
            {
                List<NodeGateway> nodeGateways = GetList("", pMacAddress);
                if (nodeGateways.Count >= 1)
                {
                    return nodeGateways[0];
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }
        /// <summary>
        /// ユーザーの制御ボックスのList取得
        /// </summary>
        /// <param name="pUserID"></param>
        /// <returns>制御ボックス情報List</returns>
        public static List<NodeGateway> GetList(string pUserID = "", string macAddress = "")
        {
            // ret is declared outside the try, so nodes already parsed before an error are still
            // returned together with the logged exception.
            List<NodeGateway> ret = new List<NodeGateway>();
            try
            {
                Initdic();
                // mac_address is always sent, as an empty string when no MAC is given, after the
                // same dash-to-dot conversion as GetInfomationDic.
                mDicPara.Add("mac_address", macAddress.Replace("-", "."));
                // An empty pUserID keeps the session user's ID set by Initdic; any other value
                // overwrites it through the indexer, since Add would throw on the existing key.
                if (pUserID != String.Empty)
                {
                    mDicPara["user_id"] = pUserID;
                }
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                
                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/LIST/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    // node.Count() is evaluated on each pass; for the result array it is the
                    // number of elements, and an empty array yields an empty list.
                    for (int i = 0; i < node.Count(); i++)
                    {
                        // Each field is read by name and turned into text; a missing field yields
                        // null and the resulting exception ends the loop, leaving the nodes built
                        // so far in ret. The index i is the node's first argument, so numbering
                        // follows the order of the server's array.
                        ret.Add(new NodeGateway(i
                                , node[i]["addr"].ToString(), node[i]["mac"].ToString(), node[i]["board_name"].ToString(), node[i]["state"].ToString(), node[i]["controller_name"].ToString()
                                , node[i]["comments"].ToString(), node[i]["temp"].ToString(), node[i]["temp2"].ToString(), node[i]["temp3"].ToString(), node[i]["temp4"].ToString()
                                , node[i]["door_state"].ToString(), node[i]["fire_state"].ToString(), node[i]["lock_state"].ToString(), node[i]["new_state"].ToString()
                                , node[i]["set_net_type"].ToString(), node[i]["net_type"].ToString()
                                , node[i]["relay_def_state"].ToString(), node[i]["relay_state"].ToString()
                                , node[i]["firm_ver"].ToString(), node[i]["rssi"].ToString()
                                , node[i]["cmd_possible"].ToString(), node[i]["cmd_possible_responce_msg"].ToString()
                                , node[i]["update_flag"].ToString(), node[i]["update_percent"].ToString()
                                , node[i]["cmd_last_send_time"].ToString()
                                , node[i]["ir_board_power_on_chk_value"].ToString()
                                , node[i]["temp_humi_type"].ToString()
                                , node[i]["device_model"].ToString()
                                , node[i]["date_expiration"].ToString()
                                , node[i]["is_validation_expiration"].ToString()
                                , ExternalMethod.ToInt(node[i]["manage_mode"])
                                , node[i]["remote_ip"].ToString()
                                , ExternalMethod.ToInt(node[i]["listening_port"])

                            ));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return ret;
        }
        /// <summary>
        /// ユーザーの制御ボックスのList取得
        /// </summary>
        /// <param name="pUserID"></param>
        /// <returns>制御ボックス情報List</returns>
        public static async Task<List<NodeGateway>> GetListAsync(string pUserID = "", string macAddress = "")
        {//ユーザーの制御ボックスのList取得
            // Same request and field mapping as GetList, but awaited instead of blocking.
            List<NodeGateway> lstNodes = new List<NodeGateway>();
            try
            {
                Initdic();
                mDicPara.Add("mac_address", macAddress.Replace("-", "."));
                if (pUserID != String.Empty)
                {
                    mDicPara["user_id"] = pUserID;
                }
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // strPara is already a finished string when the post starts, so another call
                // running Initdic during the await cannot change what this request sends.
                JObject jo = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GATEWAY/LIST/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {

                        // Builds the node exactly as GetList does, so any change to the field
                        // mapping has to be made in both methods.
                        lstNodes.Add(new NodeGateway(i
                                , node[i]["addr"].ToString(), node[i]["mac"].ToString(), node[i]["board_name"].ToString(), node[i]["state"].ToString(), node[i]["controller_name"].ToString()
                                , node[i]["comments"].ToString(), node[i]["temp"].ToString(), node[i]["temp2"].ToString(), node[i]["temp3"].ToString(), node[i]["temp4"].ToString()
                                , node[i]["door_state"].ToString(), node[i]["fire_state"].ToString(), node[i]["lock_state"].ToString(), node[i]["new_state"].ToString()
                                , node[i]["set_net_type"].ToString(), node[i]["net_type"].ToString()
                                , node[i]["relay_def_state"].ToString(), node[i]["relay_state"].ToString()
                                , node[i]["firm_ver"].ToString(), node[i]["rssi"].ToString()
                                , node[i]["cmd_possible"].ToString(), node[i]["cmd_possible_responce_msg"].ToString()
                                , node[i]["update_flag"].ToString(), node[i]["update_percent"].ToString()
                                , node[i]["cmd_last_send_time"].ToString()
                                , node[i]["ir_board_power_on_chk_value"].ToString()
                                , node[i]["temp_humi_type"].ToString()
                                , node[i]["device_model"].ToString()
                                , node[i]["date_expiration"].ToString()
                                , node[i]["is_validation_expiration"].ToString()
                                , ExternalMethod.ToInt(node[i]["manage_mode"])
                                , node[i]["remote_ip"].ToString()
                                , ExternalMethod.ToInt(node[i]["listening_port"])
                            ));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }
        /// <summary>
        /// 制御ボックスに参照する機器のリスト取得(ティーチング)
        /// </summary>
        /// <param name="pGroupID"></param>
        /// <returns>NodeGroupUnit list</returns>
        public static List<NodeGroupUnit> GetListUnit(string pGroupID = "")
        {
            // pGroupID is not sent to the server; it is only copied into every unit built from the
            // reply.
            List<NodeGroupUnit> ret = new List<NodeGroupUnit>();
            try
            {
                Initdic();
                // Only the common Initdic fields are posted, so the unit list is selected from the
                // user and session alone.
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);


                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/LIST_UNIT/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {
                        // The index i is passed both as a number and as its text, so the third
                        // unit gets 2 and "2"; the last two constructor arguments are always empty
                        // strings.
                        ret.Add(new NodeGroupUnit(i, node[i]["create_time"].ToString(), pGroupID, i.ToString(), node[i]["unit_name"].ToString(), node[i]["device_group"].ToString(), node[i]["unit_type"].ToString(), node[i]["mac"].ToString(), node[i]["device_id"].ToString(), "", ""));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return ret;
        }
        /// <summary>
        /// 制御ボックスの検索
        /// </summary>
        /// <param name="pInstallMac"></param>
        /// <returns></returns>
        public static List<NodeGateway> GetSearchController(string pInstallMac)
        {
            // Each reply element contributes only its mac value; any other fields in the element
            // are ignored.
            List<NodeGateway> list = new List<NodeGateway>();
            try
            {
                Initdic();
                // The search key is install_mac, with dashes turned into dots as in the list
                // calls, e.g. 01-02 becomes 01.02.
                mDicPara.Add("install_mac", pInstallMac.Replace("-", "."));
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/SEARCH_CONTROLLER/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {
                        // Uses the single-argument NodeGateway constructor, so the rest of each
                        // node holds whatever that constructor sets.
                        list.Add(new NodeGateway(node[i]["mac"].ToString()));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return list;
        }
        /// <summary>
        /// 制御ボックスの検索
        /// </summary>
        /// <param name="pInstallMac"></param>
        /// <returns></returns>
        public static async Task<List<NodeGateway>> GetSearchControllerAsync(string pInstallMac)
        {
            // Asynchronous counterpart of GetSearchController, with the same keys, endpoint and
            // mapping.
            List<NodeGateway> lstController = new List<NodeGateway>();
            try
            {
                Initdic();
                mDicPara.Add("install_mac", pInstallMac.Replace("-", "."));
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GATEWAY/SEARCH_CONTROLLER/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {
                        lstController.Add(new NodeGateway(node[i]["mac"].ToString()));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstController;
        }
        /// <summary>
        /// 制御ボックスにコマンドを送信
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pCMD"></param>
        /// <param name="pCMDNum"></param>
        /// <param name="pCMDValue"></param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public static bool CommandController(string pMacAddress, Const.eCMDPowerController pCMD, int pCMDNum = 0, int pCMDValue = 0, string pComments = "")
        {
            try
            {
                Initdic();
                // Unlike the list and search calls, the MAC is sent exactly as given, with no
                // dash-to-dot conversion.
                mDicPara.Add("mac_address", pMacAddress);
                // The command travels as the enum member's name, because enum ToString yields the
                // name rather than the number.
                mDicPara.Add("command", pCMD.ToString());
                // Number and value go as decimal strings; with the defaults both are sent as "0".
                mDicPara.Add("command_num", pCMDNum.ToString());
                mDicPara.Add("command_value", pCMDValue.ToString());
                mDicPara.Add("comments", pComments);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/COMMAND/", strPara, 3000);

                // A null reply skips straight to false without logging; a reply whose status is
                // not ok has its description written to the log.
                if (jo != null)
                {
                    JToken node = jo["status"];
                    if (node.ToString() == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        // description is read only on failure; if it is missing, ToString throws
                        // and the exception is logged instead.
                        node = jo["description"];
                        FuncLog.LogWrite(node.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックスにコマンドを送信
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pCustomText"></param>
        /// <returns></returns>
        public static bool CommandControllerCustom(string pMacAddress, string pCustomText)
        {
            // Sends caller-written text under cmd_text to the COMMAND_CUSTOM endpoint; the MAC
            // goes as given, and reply handling matches CommandController.
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("cmd_text", pCustomText);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/COMMAND_CUSTOM/", strPara, 3000);

                if (jo != null)
                {
                    JToken node = jo["status"];
                    if (node.ToString() == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        node = jo["description"];
                        FuncLog.LogWrite(node.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックスにコマンドを送信 対象ボードがGII専用
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pCMD"></param>
        /// <param name="pCMDNum"></param>
        /// <param name="pCMDValue"></param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public static bool CommandController(string pMacAddress, Const.eCMDPowerController pCMD, string pCMDNum, string pCMDValue, string pComments = "")
        {
            // Same request as the int overload, but number and value are passed through as
            // strings, so the caller fixes their exact format.
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("command", pCMD.ToString());
                mDicPara.Add("command_num", pCMDNum);
                mDicPara.Add("command_value", pCMDValue);
                mDicPara.Add("comments", pComments);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/COMMAND/", strPara, 3000);

                if (jo != null)
                {
                    JToken node = jo["status"];
                    if (node.ToString() == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        node = jo["description"];
                        FuncLog.LogWrite(node.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックスにコマンドを送信 対象ボードがGII専用
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pCMD"></param>
        /// <param name="pCMDNum"></param>
        /// <param name="pCMDValue"></param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public static async Task<Const.Result> CommandControllerAsync(string pMacAddress, Const.eCMDPowerController pCMD, string pCMDNum, string pCMDValue, string pComments = "")
        {
            // Returns a Result instead of a bool: success with empty text, the server's
            // description when status is not ok, or the fixed text Error after any exception,
            // which includes a null reply, because reading its status throws.
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("command", pCMD.ToString());
                mDicPara.Add("command_num", pCMDNum);
                mDicPara.Add("command_value", pCMDValue);
                mDicPara.Add("comments", pComments);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GATEWAY/COMMAND/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else
                {
                    return new Const.Result(false, jo["description"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return new Const.Result(false, "Error");
        }
        /// <summary>
        /// 制御ボックスの485時計機能を手動操作（正時丁度にならないとリアルタイムで反映がされないため）
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static bool CommandController485SendTime(string pMacAddress, int pUnitID)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                // Only the MAC and the unit ID are posted; the ID goes as a decimal string, and
                // the reply is handled like CommandController.
                mDicPara.Add("unit_id", pUnitID.ToString());
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/COMMAND_485_SEND_TIME/", strPara, 3000);

                if (jo != null)
                {
                    JToken node = jo["status"];
                    if (node.ToString() == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        node = jo["description"];
                        FuncLog.LogWrite(node.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 接続確認
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pCMD"></param>
        /// <returns></returns>
        public static bool StateCheck(string pMacAddress, Const.eCMDPowerController pCMD)
        {
            // The command name is posted with the MAC to STATE_CHECK.
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("command", pCMD.ToString());
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/STATE_CHECK/", strPara, 3000);

                if (jo != null)
                {
                    JToken node = jo["status"];
                    // Any status other than ok returns false without logging, so a false from this
                    // method leaves a log entry only if an exception occurred.
                    if (node.ToString() == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックス追加
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pAddr"></param>
        /// <param name="pName"></param>
        /// <param name="pStoreID"></param>
        /// <returns></returns>
        public static bool AddController(string pMacAddress, string pAddr, string pName, string pStoreID, string pWifi_ssid, string pWifi_password, int pFirmwareVersionType, Const.eNetworkType eNetworkType = Const.eNetworkType.E)
        {
            try
            {
                Initdic();
                // MAC, address, name and store go as given; net_type is the enum member's name and
                // defaults to eNetworkType.E.
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("controller_addr", pAddr);
                mDicPara.Add("controller_name", pName);
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("net_type", eNetworkType.ToString());
                mDicPara.Add("wifi_ssid", pWifi_ssid);
                mDicPara.Add("wifi_password", pWifi_password);
                // The firmware type goes as a decimal string, and the Wi-Fi SSID and password are
                // sent as plain form fields with the rest.
                mDicPara.Add("firmware_version_type", pFirmwareVersionType.ToString());

                string strAddress = String.Empty;
                // The install place comes from FuncGPS, which fills strAddress through ref and
                // returns the location; if the location is null, reading Latitude throws and the
                // method returns false.
                Android.Locations.Location loc = FuncGPS.CurrentLocation(BeanFactory.Current.MainActivity, ref strAddress);
                // Line breaks are removed from the address so it is sent as one line, e.g.
                // "Line1\nLine2" becomes "Line1Line2".
                mDicPara.Add("install_address", strAddress.Replace("\n", ""));

                // Coordinates are formatted with double.ToString, so their decimal separator
                // follows the device's current culture.
                mDicPara.Add("install_latitude", loc.Latitude.ToString());
                mDicPara.Add("install_longitude", loc.Longitude.ToString());

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/ADD/", strPara, 3000);
                // Only status ok counts as success; the description of a failed add is not read or
                // logged.
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックス追加(QRCodeから)
        /// </summary>
        /// <param name="pReg_serial"></param>
        /// <param name="pGroupName"></param>
        /// <param name="pGroupName2"></param>
        /// <param name="pStoreID"></param>
        /// <returns>Result</returns>
        public static async Task<Const.Result> AddControllerQRCodeAsync(string pReg_serial, string pGroupName, string pGroupName2, string pStoreID)
        {
            try
            {
                // Filled only on success, from the first element of result, and handed back inside
                // the Result.
                Dictionary<string, string> dicInfo = new Dictionary<string, string>();

                Initdic();
                // The controller is identified here by its registration serial, not by MAC; group
                // names and store ID go as given.
                mDicPara.Add("reg_serial", pReg_serial);
                mDicPara.Add("group_name", pGroupName);
                mDicPara.Add("group_name2", pGroupName2);
                mDicPara.Add("store_id", pStoreID);

                string strAddress = String.Empty;
                // Same GPS step as AddController; a missing location ends in the catch and a
                // failed Result.
                Android.Locations.Location loc = FuncGPS.CurrentLocation(BeanFactory.Current.MainActivity, ref strAddress);
                mDicPara.Add("install_address", strAddress.Replace("\n", ""));
                mDicPara.Add("install_latitude", loc.Latitude.ToString());
                mDicPara.Add("install_longitude", loc.Longitude.ToString());

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jo = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GATEWAY/ADD_QRCODE/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    foreach (JProperty jp in node[0])
                    {
                        dicInfo.Add(jp.Name, jp.Value.ToString());
                    }
                    return new Const.Result(true, "", dicInfo);
                }
                else
                {
                    // A status other than ok returns the server's description as the failure text.
                    return new Const.Result(false, jo["description"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                // Unlike most methods here, the exception text from ex.ToString() is passed back
                // to the caller as well as logged.
                return new Const.Result(false, ex.ToString());
            }
        }
        /// <summary>
        /// QRCodeの情報から制御ボックスの情報取得
        /// </summary>
        /// <param name="pReg_serial"></param>
        /// <returns></returns>
        public static async Task<NodeResult> GetQRCodeInformation(string pReg_serial)
        {//QRCodeの情報から制御ボックスの情報取得
            // Starts as a default NodeResult; it is returned unchanged when the status is none of
            // ok, null or ng.
            NodeResult result = new NodeResult();
            try
            {
                Initdic();
                // reg_serial is set through the indexer; after Initdic it is a new key, so this
                // acts the same as Add.
                mDicPara["reg_serial"] = pReg_serial;
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GATEWAY/QRCODE_INFO/", strPara, 3000);

                // Three statuses are handled: ok with data, null without data, and ng as an error;
                // any other status falls through to the unchanged result.
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {//exist
                    result.result = true;
                    result.isData = true;
                    // Json.NET converts the result array into a DataTable, one row per element
                    // with columns named after the object properties.
                    result.dataTable = (DataTable)JsonConvert.DeserializeObject(jo["result"].ToString(), typeof(DataTable));
                }
                else if (node.ToString() == "null")
                {//empty
                    // A null status counts as a successful call that has no data: result is true,
                    // isData false and no table is set.
                    result.result = true;
                    result.isData = false;
                }
                else if(node.ToString() == "ng")
                {//error
                    // ng returns a new failed NodeResult carrying the server's description.
                    return new NodeResult(false, jo["description"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                // Logs through LogWriteError instead of LogWrite and returns the exception text to
                // the caller, like AddControllerQRCodeAsync.
                FuncLog.LogWriteError(ex);
                return new NodeResult(false, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 販売者登録
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pSalesDate"></param>
        /// <param name="pInstallDate"></param>
        /// <param name="pDateStart"></param>
        /// <param name="pDateExpiration"></param>
        /// <param name="pASDate"></param>
        /// <param name="pSalesChannel"></param>
        /// <param name="pSalesPurpose"></param>
        /// <param name="pBuyerName"></param>
        /// <param name="pBuyerLocation"></param>
        /// <param name="pInstallationLocation"></param>
        /// <param name="pComment"></param>
        /// <returns></returns>
        public static bool SalesRegistration(string pMacAddress, string pSalesDate, string pInstallDate, string pDateStart, string pDateExpiration, string pASDate, string pSalesChannel, string pSalesPurpose, string pBuyerName, string pBuyerLocation, string pInstallationLocation, string pComment)
        {
            try
            {
                Initdic();
                // All twelve values are sent as the caller's strings; dates are not parsed or
                // formatted here, so their format is whatever the caller passes.
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("sales_date", pSalesDate);
                mDicPara.Add("install_date", pInstallDate);
                mDicPara.Add("date_start", pDateStart);
                mDicPara.Add("date_expiration", pDateExpiration);
                mDicPara.Add("as_date", pASDate);
                mDicPara.Add("sales_channel", pSalesChannel);
                mDicPara.Add("sales_purpose", pSalesPurpose);
                mDicPara.Add("buyer_name", pBuyerName);
                mDicPara.Add("buyer_location", pBuyerLocation);
                mDicPara.Add("installation_location", pInstallationLocation);
                mDicPara.Add("comment", pComment);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/SALES_REGISTRATION/", strPara, 3000);
                // Returns true only for status ok; a reply without status throws, is logged and
                // yields false.
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 販売登録情報取得
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static async Task<Dictionary<string, string>> GetInfoSalesRegistration(string pMacAddress)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                Initdic();
                // The MAC is sent as given, without the dash-to-dot step that GetInfomationDic
                // applies.
                mDicPara.Add("mac_address", pMacAddress);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/INFO_SALES_REGISTRATION/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    // As in GetInfomationDic, only the first result element is copied, one entry
                    // per property.
                    foreach (JProperty jp in node[0])
                    {
                        dic.Add(jp.Name, jp.Value.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return dic;
        }
        /// <summary>
        /// OpenApiKey取得
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static async Task<Dictionary<string, string>> GetOpenAPIKey(string pMacAddress)
        {
            // An empty dictionary means either a failed call or a status other than ok; the two
            // cases are not told apart for the caller.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/OPEN_API_KEY_GET/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    foreach (JProperty jp in node[0])
                    {
                        // Copies the first result element's properties, so the dictionary keys are
                        // whatever names the server returns.
                        dic.Add(jp.Name, jp.Value.ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return dic;
        }
        /// <summary>
        /// OpenApiKey作成・更新
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static async Task<NodeResult> SetOpenAPIKey(string pMacAddress)
        {
            NodeResult result = new NodeResult();
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("GATEWAY/OPEN_API_KEY_CREATE/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    // Both flags are set before the entries are copied; if copying throws, the
                    // exception is logged and the result is returned as it stands.
                    result.result = true;
                    result.isData = true;
                    node = jo["result"];
                    foreach (JProperty jp in node[0])
                    {
                        result.dic.Add(jp.Name, jp.Value.ToString());
                    }
                }
                else if (node.ToString() == "ng")
                {
                    // ng returns a new failed NodeResult with the server's description; other
                    // non-ok statuses return the default result.
                    return new NodeResult(false, jo["description"].ToString());
                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return result;
        }
        /// <summary>
        /// 制御ボックス更新
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pAddr"></param>
        /// <param name="pControllerName"></param>
        /// <param name="pDeviceModel"></param>
        /// <param name="pManageMode"></param>
        /// <returns></returns>
        public static bool UpdateContoller(string pMacAddress, string pAddr, string pControllerName, string pDeviceModel, string pManageMode)
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("controller_addr", pAddr);
                mDicPara.Add("controller_name", pControllerName);
                mDicPara.Add("device_model", pDeviceModel);
                // manage_mode is sent as the caller's string, while GetList reads it back through
                // ExternalMethod.ToInt.
                mDicPara.Add("manage_mode", pManageMode);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/UPDATE/", strPara, 3000);
                // A null reply makes this status lookup throw; the catch logs it and false is
                // returned.
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックス温湿計タイプ更新
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pTempHumiType"></param>
        /// <returns></returns>
        public static bool UpdateContollerTempHumiType(string pMacAddress, string pTempHumiType = "1111")
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                // When no type is given the default "1111" is sent; the value is passed through as
                // is.
                mDicPara.Add("temp_humi_type", pTempHumiType);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                // Posts to UPDATE_ENV_SENSOR; only status ok returns true.
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/UPDATE_ENV_SENSOR/", strPara, 3000);
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 制御ボックス削除
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static bool DeleteContoller(string pMacAddress)
        {
            try
            {
                Initdic();
                // Removes one controller by MAC; any status other than ok, or any error, gives
                // false.
                mDicPara.Add("mac_address", pMacAddress);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/DELETE/", strPara, 3000);
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }

        /// <summary>
        /// Deletes several controllers in one request by posting a JSON body instead of a query
        /// string.
        /// </summary>
        public static bool DeleteControllerList(List<NodeGateway> lstNodeGateway)
        {
            try
            {
                // Must run first: it clears mListDic and re-adds auth, so data can be added
                // without a duplicate-key error.
                Initdic();

                List<Dictionary<string, string>> lstData = new List<Dictionary<string, string>>();
                
                // Each NodeGateway becomes a string dictionary through FuncDictionary; the true
                // argument is passed here but not in SetGatewayList.
                lstData = FuncDictionary<NodeGateway>.GetJSON(lstNodeGateway, true);
                mListDic.Add("data", lstData);

                // Serializes auth and data with indentation, and this JSON text is passed to the
                // post in place of the query string.
                string strPara = Newtonsoft.Json.JsonConvert.SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/DEL_GATEWAY_LIST/", strPara, 3000);

                JToken node = jo["status"];
                // ok gives true; ng and any other status give false.
                if (node.ToString() == "ok")
                {
                    return true;
                }
                else if (node.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }

        /// <summary>
        /// ファームアップ状態更新要求
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <returns></returns>
        public static bool Update_Firmware_State(string pMacAddress)
        {
            try
            {
                Initdic();
                // Only the MAC is added, and it goes as given to UPDATE_FIRMWARE_STATE; only
                // status ok counts as success.
                mDicPara.Add("mac_address", pMacAddress);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/UPDATE_FIRMWARE_STATE/", strPara, 3000);
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        /// <summary>
        /// 製品検査チェック(+赤外線ボードのリレー状態チェック確認)
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pPowerValue">※値までを返す場合は1件を10進数に変換して入力</param>
        /// <returns></returns>
        public static bool UpdatePowerOnCheckValue(string pMacAddress, int pPowerValue)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                // The check value is sent as a decimal string, so 255 goes as "255".
                mDicPara.Add("power_on_check_value", pPowerValue.ToString());
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = null;
                jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/UPDATE_POWER_ON_CHECK_VALUE/", strPara, 3000);
                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }


        /// <summary>
        /// Lists firmware versions for one type code, which defaults to "0".
        /// </summary>
        public static List<NodeFirmwareVersion> GetListFirmware(string pFirmwareType = "0")
        {
            List<NodeFirmwareVersion> ret = new List<NodeFirmwareVersion>();
            try
            {
                Initdic();
                mDicPara.Add("firmware_type", pFirmwareType);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);


                JObject jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/UPDATE_FIRMWARE_LIST/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {
                        // Five fields per element, passed to NodeFirmwareVersion in this order; a
                        // missing field throws, and the versions already read stay in ret.
                        ret.Add(new NodeFirmwareVersion(node[i]["cr_time"].ToString(), node[i]["firmware_type"].ToString(), node[i]["firmware_version"].ToString(), node[i]["comments"].ToString(), node[i]["use_flag"].ToString()));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return ret;
        }


        /// <summary>
        /// Fetches stored readings for one MAC sent as given; latest_count is sent even when it is
        /// an empty string.
        /// </summary>
        public static List<NodeWifiHistory> GetWifiHistory(string pMac, string pLatestCount = "")
        {
            List<NodeWifiHistory> lstWifiHistory = new List<NodeWifiHistory>();
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMac);
                mDicPara.Add("latest_count", pLatestCount);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                
                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/LIST_WIFI_HISTORY/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {
                        // Seven fields per element in the order NodeWifiHistory takes them: time,
                        // signal, four temperatures and comments.
                        lstWifiHistory.Add(new NodeWifiHistory(node[i]["txn_time"].ToString(), node[i]["rssi"].ToString(), node[i]["temperature1"].ToString() , node[i]["temperature2"].ToString()
                            , node[i]["temperature3"].ToString()
                            , node[i]["temperature4"].ToString(), node[i]["comments"].ToString()));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstWifiHistory;
        }

        public static bool InsertControllerHistory(string pMacAddress, string pControllerName, string pRemoteIP, string pWifiBSSID, string pWifiSSID, string pWifiPassword, string pWifiCapabilities, int pWififrequency = 0, int pWifiSignalStrength = 0, int pWifiDifference = 0)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("controller_name", pControllerName);
                mDicPara.Add("remote_ip", pRemoteIP);
                // The key is sent as wifi_Bssid with a capital B, unlike the other lower-case
                // keys.
                mDicPara.Add("wifi_Bssid", pWifiBSSID);
                mDicPara.Add("wifi_ssid", pWifiSSID);
                mDicPara.Add("wifi_password", pWifiPassword);
                mDicPara.Add("wifi_capabilities", pWifiCapabilities);
                // Frequency, signal strength and difference go as decimal strings and default to
                // "0".
                mDicPara.Add("wifi_frequency", pWififrequency.ToString());
                mDicPara.Add("wifi_signal_strength", pWifiSignalStrength.ToString());
                mDicPara.Add("wifi_difference", pWifiDifference.ToString());
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // The only call here posted under POWER_CONTROLLER rather than GATEWAY.
                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("POWER_CONTROLLER/INSERT_HISTORY/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        public static bool SetGatewayList(List<NodeGateway> pNodeGateways)
        {
            try
            {
                Initdic();
                List<Dictionary<string, string>> lstData = new List<Dictionary<string, string>>();
                // Converted without the extra true argument that DeleteControllerList passes.
                lstData = FuncDictionary<NodeGateway>.GetJSON(pNodeGateways);
                mListDic.Add("data", lstData);

                // Same JSON body shape as DeleteControllerList: auth plus the converted node list
                // under data.
                string strPara = Newtonsoft.Json.JsonConvert.SerializeObject(mListDic, Newtonsoft.Json.Formatting.Indented);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/SET_GATEWAY_LIST/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];
                    return true;
                }
                else if (node.ToString() == "ng")
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }

        /// <summary>
        /// Every filter is optional, and each is sent even when empty, so the server receives all
        /// five keys on every call.
        /// </summary>
        public static List<NodeUnit> GetViewListCurrent(
            string pMacAddress = ""
          , string pUnitType = ""
          , string pUnitID = ""
          , string pFunc = ""
          , string pRegAddr = ""
            )
        {//機器情報一覧（ティーチング用）
            List<NodeUnit> lstNodeUnit = new List<NodeUnit>();
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);//Optional
                mDicPara.Add("unit_type", pUnitType);//Optional
                mDicPara.Add("unit_id", pUnitID);//Optional
                mDicPara.Add("func", pFunc);//Optional
                mDicPara.Add("reg_addr", pRegAddr);//Optional
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSONConfirm("GATEWAY/VIEW_LIST_CURRENT/", strPara, 3000);

                JToken node = jo["status"];
                if (node.ToString() == "ok")
                {
                    node = jo["result"];

                    for (int i = 0; i < node.Count(); i++)
                    {
                        // Each element is handed whole to NodeUnit with its index, so the field
                        // mapping lives in NodeUnit rather than here.
                        NodeUnit obj = new NodeUnit(i , node[i]);
                        lstNodeUnit.Add(obj);
                    }
                }
                else if(node.ToString() == "ng")
                {
                    return lstNodeUnit;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Units built before an error are kept, since the list is declared outside the try.
            return lstNodeUnit;
        }

        /// <summary>
        /// 機器情報１件取得
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pUnitType"></param>
        /// <param name="pUnitID"></param>
        /// <param name="pFunc"></param>
        /// <param name="pRegAddr"></param>
        /// <returns></returns>
        public static NodeUnit GetViewUnitCurrent(
              string pMacAddress
            , string pUnitType
            , string pUnitID
            , string pFunc = ""
            , string pRegAddr = ""
            )
        {//機器情報１件
            List<NodeUnit> obj = new List<NodeUnit>();
            try
            {
                // Delegates to GetViewListCurrent with the same filters and returns the first
                // unit, or null when nothing matched or the request failed.
                obj = GetViewListCurrent(pMacAddress, pUnitType, pUnitID, pFunc, pRegAddr);
                if (obj != null && obj.Count > 0)
                {
                    return obj[0];
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }
        public static bool UpdateMemo(string pMacAddress, string pMemo, string pAddress)
        {
            try
            {
                Initdic();
                // This endpoint takes the MAC under mac, not mac_address, and it also receives
                // install_address from the caller.
                mDicPara.Add("mac", pMacAddress);
                mDicPara.Add("memo", pMemo);
                mDicPara.Add("install_address", pAddress);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject jo = FuncHttpUtilManager.PostWebRequstJSON("GATEWAY/UPDATE_MEMO/", strPara, 3000);
                JToken node = jo["status"];
                // Any status other than ok gives false, as does any exception.
                if (node.ToString() == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
        public static bool QRCodeAdd(
              string pRegSerial
            , string pMac
            , string pCtrlName
            , string pGroupName
            , string pRegCode
            , string pRegGroupID
            , string pIssueDate
            , string pDesription
            )
        {
            JToken node;
            try
            {
                Initdic();
                // Eight caller strings are sent to QRCODE/ADD; the MAC again goes under the key
                // mac.
                mDicPara.Add("reg_serial", pRegSerial);
                mDicPara.Add("mac", pMac);
                mDicPara.Add("ctrl_name", pCtrlName);
                mDicPara.Add("group_name", pGroupName);
                mDicPara.Add("reg_code", pRegCode);
                mDicPara.Add("reg_group_id", pRegGroupID);
                mDicPara.Add("issue_date", pIssueDate);
                mDicPara.Add("description", pDesription);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject jo = FuncHttpUtilManager.PostWebRequstJSON("QRCODE/ADD/", strPara, 3000);
                node = jo["status"];
                // True only for status ok; a missing status throws, is logged and yields false.
                if (node.ToString() == "ok")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }

    }
}
