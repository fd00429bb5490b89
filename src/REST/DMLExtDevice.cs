/*
 * Client calls for external devices (gateways) and their entry-authorization lists. Each call
 * sends the current phone, app, user and session identity to a server endpoint and turns the JSON
 * reply into models or a success flag. Every method starts with Initdic, which clears and refills
 * the static mDicPara and mListDic, then adds its own keys. Most calls send mDicPara as a
 * query-built form string. The two Set...List methods instead serialize mListDic, with "auth" and
 * "data" keys, as JSON. A reply counts as success when its "status" field is "ok", and
 * "description" carries the failure text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static PelteLin.Const;
using static PelteLin.ExternalMethod;

namespace PelteLin.REST
{
    /// <summary>
    /// CBR_NODE_LIST 테이블  
    /// </summary>
    public class DMLExtDevice
    {
        /// <summary>
        /// Per-request parameters: the identity keys from Initdic plus the calling method's own
        /// keys. Dictionary.Add throws on a repeated key, so each method must call Initdic before
        /// adding, or keys from the previous call would still be there.
        /// </summary>
        static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// JSON envelope for the list uploads. "auth" holds the same mDicPara object, so any key
        /// added to mDicPara after Initdic also appears under "auth".
        /// </summary>
        static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// Clearing first means the Add calls below cannot hit keys left over from an earlier
        /// request. Values are read from BeanFactory at call time, so a changed user or session is
        /// picked up on the next request.
        /// </summary>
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

        /// <summary>
        /// 게이트웨이 목록 가져오기
        /// </summary>
        /// <param name="pUserID"></param>
        /// <returns></returns>
        public static async Task<List<NodeGateway>> GetListAsync(string pUserID = "", string macAddress = "")
        {
            List<NodeGateway> lstNodes = new List<NodeGateway>();

            try
            {
                // mac_address is sent with dashes turned into dots, for example "A-B-C" becomes
                // "A.B.C". The default empty string is sent as empty.
                Initdic();
                mDicPara.Add("mac_address", macAddress.Replace("-", "."));

                // The indexer overwrites the user_id that Initdic already set, where Add would
                // throw. An empty pUserID keeps the logged-in user's ID.
                if (pUserID != string.Empty) mDicPara["user_id"] = pUserID;
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/LIST/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;

                // A reply without "status" gives null here, so the ToString below throws. The
                // catch logs it and the empty list is returned.
                var st1 = resp1["status"];

                if (st1.ToString() == "ok")
                {
                    st1 = resp1["result"]; // As.Rows
                    // A non-ok status skips this loop entirely, so the method returns an empty
                    // list.
                    for (int i = 0; i < st1.Count(); i++)
                    {
                        // Indexing a JObject by a missing name returns null, so a row that lacks
                        // any of these fields throws on ToString. The catch then leaves only the
                        // rows added before it.
                        var addr = st1[i]["addr"].ToString();
                        var mac = st1[i]["mac"].ToString();
                        var board_name = st1[i]["board_name"].ToString();
                        var state = st1[i]["state"].ToString();
                        var controller_name = st1[i]["controller_name"].ToString();
                        var comments = st1[i]["comments"].ToString();
                        var new_state = st1[i]["new_state"].ToString();
                        var set_net_type = st1[i]["set_net_type"].ToString();
                        var net_type = st1[i]["net_type"].ToString();
                        var firm_ver = st1[i]["firm_ver"].ToString();
                        var cmd_possible = st1[i]["cmd_possible"].ToString();
                        var cmd_possible_responce_msg = st1[i]["cmd_possible_responce_msg"].ToString();
                        var device_model = st1[i]["device_model"].ToString();
                        var remote_ip = st1[i]["remote_ip"].ToString();
                        var listening_port = ExternalMethod.ToInt(st1[i]["listening_port"]);

                        // The row index i becomes the node's first constructor argument. Fields
                        // this endpoint does not return are filled with "" and a single 0.
                        lstNodes.Add(
                            new NodeGateway(
                                i,
                                addr,
                                mac,
                                board_name,
                                state,
                                controller_name,
                                comments,
                                "",
                                "",
                                "",
                                "",
                                "",
                                "",
                                "",
                                new_state,
                                set_net_type,
                                net_type,
                                "",
                                "",
                                firm_ver,
                                "",
                                cmd_possible,
                                cmd_possible_responce_msg,
                                "",
                                "",
                                "",
                                "",
                                "",
                                device_model,
                                "",
                                "",
                                0,
                                remote_ip,
                                listening_port
                            )
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so a caller cannot tell an error from an
                // empty gateway list.
                FuncLog.LogWrite(ex);
            }

            return lstNodes;
        }

        /// <summary>
        /// Blocking variant that returns only true or false. On a non-ok status it logs the
        /// server's description.
        /// </summary>
        public static bool CommandController(string pMacAddress, eCMDExt pCMD, string pCMD_Custom, string pComments = "")
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                // Enum ToString sends the member name of pCMD, not its numeric value.
                mDicPara.Add("command", pCMD.ToString());
                mDicPara.Add("command_custom", pCMD_Custom);
                mDicPara.Add("comments", pComments);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSON("EXT_DEVICE/COMMAND/", strPara, 1000 * 3); // 3초동안 반응이 없으면 종료

                // A null reply skips this block and returns false without logging anything.
                if (json != null)
                {

                    var status = json["status"];

                    if (status.ToString() == "ok")
                    {
                        return true;
                    }
                    else
                    {
                        // A reply without "description" makes status null here. The resulting
                        // exception is logged by the catch and false is returned.
                        status = json["description"];
                        FuncLog.LogWrite(status.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Sends the same request as CommandController, but returns the failure reason in the
        /// Result. The reason is the server's description on a non-ok status, or the fixed text
        /// "Error" after an exception.
        /// </summary>
        public static async Task<Result> CommandControllerAsync(string pMacAddress, eCMDExt pCMD, string pCMD_Custom = "", string pComments = "")
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("command", pCMD.ToString());
                mDicPara.Add("command_custom", pCMD_Custom);
                mDicPara.Add("comments", pComments);
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/COMMAND/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    return new Result(true, "");
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return new Result(false, "Error");
        }

        /// <summary>
        /// Registers a controller from scanned QR data together with the phone's current position
        /// and the address text FuncGPS supplies. On success it returns the first result row as a
        /// name-to-string dictionary.
        /// </summary>
        public static async Task<Result> AddControllerQRCodeAsync(string pReg_serial, string pGroupName, string pStoreID)
        {
            try
            {
                var dicInfo = new Dictionary<string, string>();

                Initdic();
                mDicPara.Add("reg_serial", pReg_serial);
                mDicPara.Add("group_name", pGroupName);
                mDicPara.Add("store_id", pStoreID);

                string add = string.Empty;
                // CurrentLocation returns the position and writes the address into add through
                // ref. add starts as an empty string, so Replace below always has a string to work
                // on.
                Location loc = FuncGPS.CurrentLocation(BeanFactory.Current.MainActivity, ref add);

                // Newlines are removed so a multi-line address is sent as one line, for example
                // "Line1\nLine2" becomes "Line1Line2".
                mDicPara.Add("install_address", add.Replace("\n", ""));
                // double.ToString uses the current culture, so the decimal separator follows the
                // device locale.
                mDicPara.Add("install_latitude", loc.Latitude.ToString());
                mDicPara.Add("install_longitude", loc.Longitude.ToString());

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/ADD_QRCODE/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    status = resp1["result"];

                    // Only the first result row is read. Iterating a JObject yields its JProperty
                    // members, and their names are unique, so dicInfo.Add cannot hit a duplicate.
                    // An empty result array throws at status[0] and ends in the catch.
                    foreach (var item in status[0])
                    {
                        JProperty columns = (JProperty)item;
                        dicInfo.Add(columns.Name, columns.Value.ToString());
                    }

                    return new Result(true, "", dicInfo);
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Unlike the command calls, the full exception text becomes the Result message
                // here.
                FuncLog.LogWrite(ex);
                return new Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends the whole list as a JSON body under "data", next to the "auth" block. It returns
        /// false on an explicit "ng" or an exception. Any other status still returns true.
        /// </summary>
        public static bool SetGatewayList(List<NodeGateway> pNodeGateways)
        {

            try
            {
                // Initdic also clears mListDic, so the "data" Add below cannot collide with an
                // earlier upload.
                Initdic();

                List<Dictionary<string, string>> ListData = new List<Dictionary<string, string>>();
                ListData = FuncDictionary<NodeGateway>.GetJSON(pNodeGateways, false);
                mListDic.Add("data", ListData);

                // The whole envelope is serialized, so the body carries the identity under "auth"
                // and the rows under "data" as indented JSON, not as a query string.
                string strPara = JsonConvert.SerializeObject(mListDic, Formatting.Indented);

                var json = FuncHttpUtilManager.PostWebRequstJSON("EXT_DEVICE/SET_GATEWAY_LIST/", strPara, 1000 * 3);

                // A null reply from PostWebRequstJSON throws here and is reported as false by the
                // catch.
                var status = json["status"];

                if (status.ToString() == "ok")
                {
                    status = json["result"];
                    return true;
                }
                else if (status.ToString() == "ng")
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

        public static async Task<Result> AddIDManagerAsync(string pMacAddress, string pID)
        {
            try
            {
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                // pID passes through ExternalMethod.ToInt and back to a string, so auth_code is
                // sent in that integer form rather than as typed.
                mDicPara.Add("auth_code", ExternalMethod.ToInt(pID).ToString());
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/ADD_ID_MANAGER/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    return new Result(true, "");
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return new Result(false, "Error");
        }

        /// <summary>
        /// Fetches the entry-authorization rows for one device and maps each to a NodeEnterAuth
        /// numbered by its row position. As in GetListAsync, errors and non-ok replies give an
        /// empty or partial list.
        /// </summary>
        public static async Task<List<NodeEnterAuth>> GetListEnterAuthFromMacAsync(string pMacAddress)
        {
            List<NodeEnterAuth> lstNode = new List<NodeEnterAuth>();

            try
            {
                Initdic();
                // After Initdic this key is absent, so the indexer adds it. Unlike GetListAsync,
                // the MAC is sent unchanged.
                mDicPara["mac_address"] = pMacAddress;

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/LIST_ENTER_AUTH/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;

                var st1 = resp1["status"];

                if (st1.ToString() == "ok")
                {
                    st1 = resp1["result"]; // As.Rows
                    for (int i = 0; i < st1.Count(); i++)
                    {
                        // Any missing field throws on ToString and exits through the catch,
                        // keeping the rows already added.
                        var create_time = st1[i]["create_time"].ToString();
                        var mac = st1[i]["mac"].ToString();
                        var auth_name = st1[i]["auth_name"].ToString();
                        var auth_code = st1[i]["auth_code"].ToString();
                        var start_dttm = st1[i]["start_dttm"].ToString();
                        var end_dttm = st1[i]["end_dttm"].ToString();
                        var manager = st1[i]["manager"].ToString();
                        var auth_action = st1[i]["auth_action"].ToString();

                        lstNode.Add(
                            new NodeEnterAuth(
                                i,
                                create_time,
                                mac,
                                auth_name,
                                auth_code,
                                start_dttm,
                                end_dttm,
                                manager,
                                auth_action
                                )
                            );
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return lstNode;
        }

        /// <summary>
        /// The last list item is treated as the placeholder "add" card. If its state is ADD, it is
        /// removed from the caller's list before sending. An empty list throws here, which the
        /// catch turns into a false result.
        /// </summary>
        public static async Task<bool> SetEnterAuthList(List<NodeEnterAuth> pListNode)
        {
            try
            {
                Initdic();

                // Remove changes the list the caller holds, so the placeholder card is no longer
                // in that list after this call.
                NodeEnterAuth node = pListNode[pListNode.Count - 1];
                if (node.eCardViewState == eCardViewState.ADD)
                {
                    pListNode.Remove(node);
                }

                List<Dictionary<string, string>> ListData = new List<Dictionary<string, string>>();
                ListData = FuncDictionary<NodeEnterAuth>.GetJSON(pListNode, false);
                mListDic.Add("data", ListData);

                string strPara = JsonConvert.SerializeObject(mListDic, Formatting.Indented);

                // The body is built the same way as in SetGatewayList, but here it is posted
                // through the awaitable helper.
                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/SET_ENTER_AUTH_LIST/", strPara, 1000 * 3, false);
                JObject results1 = await task1;
                var json = results1;

                var status = json["status"];

                if (status.ToString() == "ok")
                {
                    status = json["result"];
                }
                else if (status.ToString() == "ng")
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            // Like SetGatewayList, "ng" and exceptions yield false. Unknown statuses return
            // true.
            return true;
        }

        /// <summary>
        /// Adds one entry-authorization record for a device, sent under the key "mac" rather than
        /// "mac_address". A non-ok reply returns the server's description. A missing description or
        /// any other exception returns the exception text.
        /// </summary>
        public static async Task<Result> InsertEnterAuth(string pMac
                                                    , string pAuthCode
                                                    , string pAuthName
                                                    , string pAuthAction
                                                    , string pStartDTTM
                                                    , string pEndDTTM
                                                    , string pManager
                                                    , string pComment = ""
                )
        {
            try
            {
                Initdic();
                mDicPara.Add("mac", pMac);
                mDicPara.Add("auth_code", pAuthCode);
                mDicPara.Add("auth_name", pAuthName);
                mDicPara.Add("auth_action", pAuthAction);
                mDicPara.Add("start_dttm", pStartDTTM);
                mDicPara.Add("end_dttm", pEndDTTM);
                mDicPara.Add("manager", pManager);
                mDicPara.Add("comment", pComment);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/INSERT_ENTER_AUTH/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    return new Result(true, "");
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends the edited record, identified with its create_time, alongside mac and auth_code,
        /// and leaves out comment. Here pAuthName comes before pAuthCode, the reverse of
        /// InsertEnterAuth, so positional callers must follow this order.
        /// </summary>
        public static async Task<Result> UpdateEnterAuth(string pCreateTime
                                                    , string pMac
                                                    , string pAuthName
                                                    , string pAuthCode
                                                    , string pAuthAction
                                                    , string pStartDTTM
                                                    , string pEndDTTM
                                                    , string pManager
                )
        {
            try
            {
                Initdic();
                mDicPara.Add("mac", pMac);
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("auth_code", pAuthCode);
                mDicPara.Add("auth_name", pAuthName);
                mDicPara.Add("auth_action", pAuthAction);
                mDicPara.Add("start_dttm", pStartDTTM);
                mDicPara.Add("end_dttm", pEndDTTM);
                mDicPara.Add("manager", pManager);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/UPDATE_ENTER_AUTH/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    return new Result(true, "");
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends only create_time, mac and auth_code. Results are handled the same way as in
        /// InsertEnterAuth.
        /// </summary>
        public static async Task<Result> DeleteEnterAuth(string pCreateTime
                                                    , string pMac
                                                    , string pAuthCode
                )
        {
            try
            {
                Initdic();
                mDicPara.Add("mac", pMac);
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("auth_code", pAuthCode);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/DELETE_ENTER_AUTH/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];


                if (status.ToString() == "ok")
                {
                    return new Result(true, "");
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Result(false, ex.ToString());
            }
        }

        /// <summary>
        /// Sends a delegate flag for the record given by create_time, mac and auth_code. pDelegate
        /// defaults to "Y" and is sent exactly as passed.
        /// </summary>
        public static async Task<Result> UpdateEnterAuthDelegate(string pCreateTime
                                                    , string pMac
                                                    , string pAuthCode
                                                    , string pDelegate = "Y"
                    )
        {
            try
            {
                Initdic();
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("mac", pMac);
                mDicPara.Add("auth_code", pAuthCode);
                mDicPara.Add("delegate", pDelegate);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                var task1 = FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("EXT_DEVICE/UPDATE_ENTER_AUTH_DELEGATE/", strPara, 1000 * 3, false);

                JObject results1 = await task1;
                var resp1 = results1;
                var status = resp1["status"];

                if (status.ToString() == "ok")
                {
                    return new Result(true, "");
                }
                else
                {
                    return new Result(false, resp1["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return new Result(false, ex.ToString());
            }
        }



    }
}
