/*
 * Wraps a set of server endpoints under "UNIT485/" that list, look up, register, change and delete
 * RS485 unit records and the reserved-address table. Every public method follows the same path.
 * Initdic resets the shared static parameter dictionary with device, app and session values, and
 * the method adds its own keys. The dictionary is then encoded with
 * FuncHttpUtilManager.http_build_query and posted, and the JSON reply counts as success only when
 * its "status" field equals "ok". Result rows are copied field by field from the "result" array
 * into NodeUnit485 objects through several constructor overloads. Exceptions are caught and
 * logged, so callers see a fallback value instead, which differs by method: null, an empty or
 * partly filled list, false, or a failed Const.Result.
 */
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelteLin.REST
{
    /// <summary>
    /// RS485ユニットの情報をサーバーと送受信するクラス
    /// </summary>
    public class DMLUnit485
    {
        /// <summary>
        /// Shared request parameters for every call. Because the field is static, each method must
        /// run Initdic before adding its own keys: Dictionary.Add throws on a key that is already
        /// present, and leftover keys from an earlier call would otherwise be sent again.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Holds mDicPara under the "auth" key; it stores the same dictionary instance, so keys
        /// added after Initdic are also visible through it.
        /// </summary>
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// 認証用のパラメータディクショナリを初期化する。
        /// </summary>
        static private void Initdic()
        {
            // Clearing first lets every public method start from the same common key set,
            // whichever endpoint ran before.
            mDicPara.Clear();
            // The values are read from BeanFactory on each call, so a changed user or session ID
            // is picked up by the next request.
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

            // Cleared and refilled together with mDicPara so it never holds a second "auth" entry,
            // which Add would reject.
            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }

        /// <summary>
        /// NodeUnit485のリストを返す
        /// </summary>
        /// <param name="pStoreID"></param>
        static public List<NodeUnit485> GetList(string pStoreID, string pGroupID, string pCreateTime = "", string pMacAddress = "", string pAddr = "")
        {
            // Created before the try, so an exception returns whatever rows were parsed so far, or
            // an empty list if the failure came first.
            List<NodeUnit485> lstEdit = new List<NodeUnit485>();
            try
            {
                // Must precede the Add calls below; store_id and the other filter keys are not in
                // the common set, so adding them after the reset cannot collide.
                Initdic();
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("group_id", pGroupID);
                // Empty strings are sent as they are, not left out, so every filter key is present
                // on each call; the single-unit lookups further down pass "" for store, group and
                // one of the other filters.
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("addr", pAddr);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                // If the reply has no "status" key, the JObject indexer yields null and the
                // ToString call below throws; the catch then returns the empty list.
                JObject objRes = FuncHttpUtilManager.PostWebRequstJSONConfirm("UNIT485/LIST/", json, 3000);
                JToken jToken = objRes["status"];
                // Any status other than "ok" returns null, while the exception path returns a
                // list, so callers must handle both.
                if (jToken.ToString() == "ok")
                {
                    jToken = objRes["result"];
                    // A missing "result" makes Count throw and ends in the catch. Otherwise each
                    // element becomes one NodeUnit485 whose first argument is a 1-based position:
                    // a reply with three rows gives 1, 2 and 3 in reply order.
                    for (int ctrI = 0; ctrI < jToken.Count(); ctrI++)
                    {
                        // Every listed key must exist in each row. A missing one makes the indexer
                        // return null and ToString throw, which stops the loop and returns only
                        // the rows added before it.
                        lstEdit.Add(new NodeUnit485(
                               ctrI + 1                                     //0
                             , jToken[ctrI]["create_time"].ToString()       //1
                             , jToken[ctrI]["addr"].ToString()              //2
                             , jToken[ctrI]["mac"].ToString()               //3
                             , jToken[ctrI]["ctrl_name"].ToString()         //4
                             , jToken[ctrI]["unit_name"].ToString()         //5
                             , jToken[ctrI]["unit_type_key"].ToString()     //6
                             , jToken[ctrI]["unit_type_name"].ToString()    //7
                             , jToken[ctrI]["unit_address"].ToString()      //8
                             , jToken[ctrI]["unit_function"].ToString()     //9
                             , jToken[ctrI]["unit_start_address"].ToString()//10
                             , jToken[ctrI]["unit_start_address_length"].ToString()    //11
                             , jToken[ctrI]["unit_value"].ToString()        //12
                             , jToken[ctrI]["wait_time"].ToString()         //13
                             , jToken[ctrI]["next_command"].ToString()      //14
                             , jToken[ctrI]["cmd_num"].ToString()           //15
                             , jToken[ctrI]["cmd_value"].ToString()         //16
                             , jToken[ctrI]["send_time"].ToString()         //17
                             , jToken[ctrI]["update_time"].ToString()       //18
                             , jToken[ctrI]["server_time"].ToString()       //19
                             , jToken[ctrI]["unit_wait_time"].ToString()    //20
                             , jToken[ctrI]["unit_correction_value"].ToString() //21
                             , jToken[ctrI]["state"].ToString()             //22
                             , jToken[ctrI]["is_timeout"].ToString()        //23
                             , jToken[ctrI]["unit_state_desc"].ToString()   //24
                             , jToken[ctrI]["purpose"].ToString()           //25
                             , jToken[ctrI]["use_confirm"].ToString()       //26
                            ));
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Logging is the only trace of the failure; nothing is rethrown to the caller.
                FuncLog.LogWrite(ex);
            }
            return lstEdit;
        }

        /// <summary>
        /// NodeUnit485のリストを返す
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public async Task<List<NodeUnit485>> GetListCurrent(string pMacAddress = "")
        {
            // Unlike GetList, a non-ok status leaves this list empty instead of returning null, so
            // an empty result and a refused request look the same to the caller.
            List<NodeUnit485> lstNodes = new List<NodeUnit485>();
            try
            {
                // After the reset only the MAC address filter is added, so the request carries the
                // common keys plus that one value.
                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                // The body was already encoded into json on the line above, so it is fixed before
                // control leaves the method at this await.
                JObject objRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("UNIT485/LIST_CURRENT/", json, 10000, true);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = objRes["result"];
                    for (int ctrI = 0; ctrI < jToken.Count(); ctrI++)
                    {
                        // This reply carries fewer fields than the full list, so the positions it
                        // lacks get empty strings. reg_addr fills the start-address slot that
                        // GetList fills from unit_start_address, and the last argument is fixed to
                        // "Y" instead of being read from the reply.
                        lstNodes.Add(new NodeUnit485(
                               ctrI + 1
                             , ""
                             , jToken[ctrI]["addr"].ToString()
                             , jToken[ctrI]["mac"].ToString()
                             , ""
                             , ""
                             , ""
                             , ""
                             , jToken[ctrI]["unit_address"].ToString()
                             , jToken[ctrI]["unit_function"].ToString()
                             , jToken[ctrI]["reg_addr"].ToString()   //10は開始アドレス
                             , ""
                             , jToken[ctrI]["unit_value"].ToString()  //12
                             , jToken[ctrI]["wait_time"].ToString()
                             , jToken[ctrI]["next_command"].ToString()
                             , ""
                             , ""
                             , jToken[ctrI]["send_time"].ToString()
                             , jToken[ctrI]["update_time"].ToString()  //18
                             , jToken[ctrI]["server_time"].ToString()
                             , ""
                             , ""
                             , ""
                             , ""
                             , jToken[ctrI]["is_timeout"].ToString()
                             , ""
                             , "Y"
                            ));
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the returned list may still hold the rows parsed before the
                // exception.
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }

        /// <summary>
        /// GetFindAddrテーブルの情報を取得するメソッド
        /// 機器接続トランシーバーが予約したアドレスを取得する
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public NodeUnit485 GetFindAddr(string pMacAddress)
        {
            // This default object is what an exception returns, so a failure gives a non-null but
            // empty record. A non-ok status or an empty result gives null instead.
            NodeUnit485 nodeUnit485 = new NodeUnit485();
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = FuncHttpUtilManager.PostWebRequstJSON("UNIT485/FIND_ADDR/", json, 3000);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = objRes["result"];
                    // Only the first row is read, and any further rows in "result" are ignored.
                    // For example, with two rows returned, only jToken[0] becomes the record.
                    if (jToken.Count() > 0)
                    {
                        // This overload takes the reserved-address fields in place of the unit
                        // fields used by the list methods; each key must be present in the row or
                        // the catch path runs.
                        nodeUnit485 = new NodeUnit485(
                            jToken[0]["mac"].ToString()
                            , jToken[0]["addr"].ToString()
                            , jToken[0]["reg_addr"].ToString()
                            , jToken[0]["reg_val"].ToString()
                            , jToken[0]["server_time"].ToString()
                            , jToken[0]["update_time"].ToString()
                            , jToken[0]["err_desc"].ToString()
                            );
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return nodeUnit485;
        }


        /// <summary>
        /// GetFindAddrテーブルの情報を取得するメソッド
        /// 機器接続トランシーバーが予約したアドレスを取得する（待機付き）
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public async Task<NodeUnit485> GetFindAddrAsync(string pMacAddress, int pUnitAddr, string pRegAddr)
        {
            // Same fallbacks as GetFindAddr: an exception gives the empty default object, and a
            // non-ok status or no rows gives null.
            NodeUnit485 nodeUnit = new NodeUnit485();
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                // Narrows the lookup to one unit address and register address; the int is sent as
                // its decimal text, so 5 becomes "5".
                mDicPara.Add("addr", pUnitAddr.ToString());
                mDicPara.Add("reg_addr", pRegAddr);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("UNIT485/FIND_ADDR/", json, 3000, false);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = objRes["result"];
                    // As in GetFindAddr, only jToken[0] is used when several rows match.
                    if (jToken.Count() > 0)
                    {
                        nodeUnit = new NodeUnit485(
                            jToken[0]["mac"].ToString()
                            , jToken[0]["addr"].ToString()
                            , jToken[0]["reg_addr"].ToString()
                            , jToken[0]["reg_val"].ToString()
                            , jToken[0]["server_time"].ToString()
                            , jToken[0]["update_time"].ToString()
                            , jToken[0]["err_desc"].ToString()
                            );
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return nodeUnit;
        }

        /// <summary>
        /// GetFindAddrテーブルの情報を取得するメソッド
        /// 機器接続トランシーバーが予約したアドレスのリストを取得する（待機付き）
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public async Task<List<NodeUnit485>> GetFindAddrListAsync(string pMacAddress, int pUnitAddr)
        {
            // Returns null on a non-ok status, an empty list when "result" has no rows, and a
            // possibly partial list after an exception.
            List<NodeUnit485> lstNodes = new List<NodeUnit485>();
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                // No reg_addr key is sent here, so the request differs from GetFindAddrAsync only
                // by leaving the register filter out.
                mDicPara.Add("addr", pUnitAddr.ToString());
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("UNIT485/FIND_ADDR/", json, 3000, false);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = objRes["result"];
                    for (int ctrI = 0; ctrI < jToken.Count(); ctrI++)
                    {
                        // This overload has an extra reg_val2 argument, so each row in this reply
                        // must also carry reg_val2. A row without it throws and ends the loop with
                        // the rows read so far.
                        lstNodes.Add(new NodeUnit485(
                            jToken[ctrI]["mac"].ToString()
                            , jToken[ctrI]["addr"].ToString()
                            , jToken[ctrI]["reg_addr"].ToString()
                            , jToken[ctrI]["reg_val"].ToString()
                            , jToken[ctrI]["reg_val2"].ToString()
                            , jToken[ctrI]["server_time"].ToString()
                            , jToken[ctrI]["update_time"].ToString()
                            , jToken[ctrI]["err_desc"].ToString()
                            ));
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return lstNodes;
        }

        /// <summary>
        /// GetFindAddrテーブルを消すメソッド
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public bool GetFindAddrDelete(string pMacAddress)
        {
            // Gives true only when the reply status is "ok"; a refusal and an exception both end
            // in false, so callers cannot tell them apart.
            try
            {
                Initdic();

                // Only the MAC address is added to the common keys for this request.
                mDicPara.Add("mac_address", pMacAddress);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = FuncHttpUtilManager.PostWebRequstJSON("UNIT485/FIND_ADDR_DELETE/", json, 3000);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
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
        /// GetFindAddrテーブルを消すメソッド（ASYNC対応）
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public async Task<Const.Result> GetFindAddrDeleteAsync(string pMacAddress, string pAddr = "", string pRegAddr = "")
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                // The optional filters default to "" and are still sent as keys, like the optional
                // filters elsewhere in this class.
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("reg_addr", pRegAddr);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("UNIT485/FIND_ADDR_DELETE/", json, 3000, false);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else
                {
                    // On refusal the server's "description" text is passed back. If the reply has
                    // no such key, ToString throws and the method falls through to the generic
                    // "Error" result below.
                    return new Const.Result(false, objRes["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only after an exception, because both status branches above return.
            return new Const.Result(false, "Error");
        }


        /// <summary>
        /// GetFindAddrテーブルをアドレス種別指定で消すメソッド（ASYNC対応）
        /// </summary>
        /// <param name="pMacAddress"></param>
        static public async Task<Const.Result> GetFindAddrDeleteTypeAsync(string pMacAddress, string pAddr = "", string pRegAddrType = "")
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("addr", pAddr);
                // Differs from GetFindAddrDeleteAsync only in sending the register filter as
                // reg_addr_type to its own endpoint.
                mDicPara.Add("reg_addr_type", pRegAddrType);
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("UNIT485/FIND_ADDR_DELETE_TYPE/", json, 3000, false);
                JToken jToken = objRes["status"];
                if (jToken.ToString() == "ok")
                {
                    return new Const.Result(true, "");
                }
                else
                {
                    // As in GetFindAddrDeleteAsync, a missing "description" key leads to the
                    // generic "Error" result instead.
                    return new Const.Result(false, objRes["description"].ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return new Const.Result(false, "Error");
        }

        /// <summary>
        /// NodeUnit485の情報を取得する
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pCreateTime"></param>
        static public NodeUnit485 GetInformationCreateTime(string pMacAddress, string pCreateTime)
        {
            // Both locals are only defaults; the method returns either the single matching row or
            // null.
            List<NodeUnit485> lstGroupNodes = new List<NodeUnit485>();
            NodeUnit485 nodeUnit485 = new NodeUnit485();
            try
            {
                // Calls GetList with empty store and group and the create time and MAC as filters.
                // If GetList returns null for a non-ok status, Count throws and the catch turns
                // that into null here.
                lstGroupNodes = GetList("", "", pCreateTime: pCreateTime, pMacAddress: pMacAddress, pAddr: "");
                // Exactly one row is required: zero rows and several matches both yield null, so
                // two units with the same create time count as not found.
                if (lstGroupNodes.Count == 1)
                {
                    return lstGroupNodes[0];
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }

        /// <summary>
        /// NodeUnit485の情報を取得する
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pAddr"></param>
        static public NodeUnit485 GetInformationUnitID(string pMacAddress, string pAddr)
        {
            List<NodeUnit485> lstGroupNodes = new List<NodeUnit485>();
            NodeUnit485 nodeUnit485 = new NodeUnit485();
            try
            {
                // Same pattern, filtering by MAC and unit address; a reply with two units at that
                // address also gives null.
                lstGroupNodes = GetList("", "", pCreateTime: "", pMacAddress: pMacAddress, pAddr: pAddr);
                if (lstGroupNodes.Count == 1)
                {
                    return lstGroupNodes[0];
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }

        /// <summary>
        /// NodeUnit485に情報を登録する
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pUnitAddr"></param>
        /// <param name="pFunc"></param>
        /// <param name="pRegAddr"></param>
        /// <param name="pRegLen"></param>
        static public bool Add(string pMacAddress, string pUnitAddr, string pFunc, string pRegAddr, string pRegLen
            , string pUnitName, string pUnitGroup, string pUnitType, string pIOType, string pUnitStateDesc, string pUnitWaitTime, string pUnitCorrectionValue
            , string pUseConfirm, string pUseFadeIn, string pPurpose, string pRefMac, string pDataMin, string pDataMax, int pRefInfo, int pRefCalc, int pRefValue, int pIRCode)
        {
            try
            {
                // Runs the common reset before the twenty-two unit keys are added, so none of them
                // can collide with a key from an earlier request.
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                // This endpoint takes the unit address as unit_addr, while the list and find
                // requests send it as addr.
                mDicPara.Add("unit_addr", pUnitAddr);
                mDicPara.Add("func", pFunc);
                mDicPara.Add("reg_addr", pRegAddr);
                mDicPara.Add("reg_len", pRegLen);
                mDicPara.Add("unit_name", pUnitName);
                mDicPara.Add("unit_group", pUnitGroup);
                mDicPara.Add("unit_type", pUnitType);
                mDicPara.Add("io_type", pIOType);
                mDicPara.Add("unit_wait_time", pUnitWaitTime);
                mDicPara.Add("unit_correction_value", pUnitCorrectionValue);
                mDicPara.Add("unit_state_desc", pUnitStateDesc);
                mDicPara.Add("use_confirm", pUseConfirm);
                mDicPara.Add("use_fade_in", pUseFadeIn);
                mDicPara.Add("purpose", pPurpose);
                mDicPara.Add("ref_mac", pRefMac);
                mDicPara.Add("data_min", pDataMin);
                mDicPara.Add("data_max", pDataMax);
                // The four int parameters are sent as decimal strings; for example, pRefValue 12
                // goes out as "12".
                mDicPara.Add("ref_info", pRefInfo.ToString());
                mDicPara.Add("ref_calc", pRefCalc.ToString());
                mDicPara.Add("ref_value", pRefValue.ToString());
                mDicPara.Add("ir_code", pIRCode.ToString());
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = FuncHttpUtilManager.PostWebRequstJSON("UNIT485/ADD/", json, 3000);
                JToken jToken = objRes["status"];
                // Gives true only when the status is "ok"; every other outcome reaches the final
                // return false.
                if (jToken.ToString() == "ok")
                {
                    return true;
                }
                else
                {
                    // On a refusal the whole reply is written to the console, and the method still
                    // returns false.
                    Console.Write(objRes.ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }

        /// <summary>
        /// NodeUnit485のIDで指定された情報を変更する。
        /// </summary>
        /// <param name="pUnitID"></param>
        static public bool Update(string pUnitID, string pMacAddress, string pUnitAddr, string pFunc, string pRegAddr, string pRegLen
            , string pUnitName, string pUnitGroup, string pUnitType, string pIOType, string pUnitStateDesc, string pUnitWaitTime, string pUnitCorrectionValue
            , string pUseConfirm, string pUseFadeIn, string pPurpose, string pRefMac, string pDataMin, string pDataMax, int pRefInfo, int pRefCalc, int pRefValue, int pIRCode)
        {
            try
            {
                Initdic();

                // Same key set as Add plus unit_id, which names the record to change. Every field
                // is sent on each call, so callers pass values for all of them, not only the one
                // being changed.
                mDicPara.Add("unit_id", pUnitID);
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("unit_addr", pUnitAddr);
                mDicPara.Add("func", pFunc);
                mDicPara.Add("reg_addr", pRegAddr);
                mDicPara.Add("reg_len", pRegLen);
                mDicPara.Add("unit_name", pUnitName);
                mDicPara.Add("unit_group", pUnitGroup);
                mDicPara.Add("unit_type", pUnitType);
                mDicPara.Add("io_type", pIOType);
                mDicPara.Add("unit_wait_time", pUnitWaitTime);
                mDicPara.Add("unit_correction_value", pUnitCorrectionValue);
                mDicPara.Add("unit_state_desc", pUnitStateDesc);
                mDicPara.Add("use_confirm", pUseConfirm);
                mDicPara.Add("use_fade_in", pUseFadeIn);
                mDicPara.Add("purpose", pPurpose);
                mDicPara.Add("ref_mac", pRefMac);
                mDicPara.Add("data_min", pDataMin);
                mDicPara.Add("data_max", pDataMax);
                mDicPara.Add("ref_info", pRefInfo.ToString());
                mDicPara.Add("ref_calc", pRefCalc.ToString());
                mDicPara.Add("ref_value", pRefValue.ToString());
                mDicPara.Add("ir_code", pIRCode.ToString());
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = FuncHttpUtilManager.PostWebRequstJSON("UNIT485/UPDATE/", json, 3000);
                JToken jToken = objRes["status"];
                // No output on refusal, unlike Add; a refusal and an exception both give false.
                if (jToken.ToString() == "ok")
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
        /// NodeUnit485の情報を削除する
        /// </summary>
        /// <param name="nodeUnit"></param>
        static public bool Delete(NodeUnit nodeUnit)
        {
            try
            {
                Initdic();

                // Delete takes a NodeUnit, not a NodeUnit485, and maps its members to differently
                // named keys: unit_id goes out as unit_addr, function as unit_func and
                // req_start_address as unit_reg_addr.
                mDicPara.Add("mac_address", nodeUnit.mac_address);
                mDicPara.Add("unit_addr", nodeUnit.unit_id);
                mDicPara.Add("unit_type", nodeUnit.unit_type);
                mDicPara.Add("unit_func", nodeUnit.function.ToString());
                mDicPara.Add("unit_reg_addr", nodeUnit.req_start_address.ToString());
                mDicPara.Add("ir_code", nodeUnit.ir_code.ToString());
                string json = FuncHttpUtilManager.http_build_query(mDicPara);
                JObject objRes = FuncHttpUtilManager.PostWebRequstJSON("UNIT485/DELETE/", json, 3000);
                JToken jToken = objRes["status"];
                // Gives true only when the status is "ok"; a refusal or an exception, for example
                // from a null member of nodeUnit, gives false.
                if (jToken.ToString() == "ok")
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
