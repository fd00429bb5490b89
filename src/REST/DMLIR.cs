/*
 * Wraps the server's IR endpoints: listing IR entries and stored IR info, reading temporary
 * captures, and adding, updating and deleting entries. Every public method follows the same path.
 * Initdic resets the shared static parameter dictionary to the device and session fields, the
 * method adds its own keys, and the dictionary is turned into a query string with http_build_query
 * and posted to an "IR/..." path. The reply's "status" is checked for "ok" before its "result"
 * array is mapped, one element per model object. The dictionary is static and shared, so a call
 * must finish building its query string before another call runs Initdic.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json.Linq;

namespace PelteLin.REST
{
    class DMLIR
    {
        /// <summary>
        /// Request parameters for the call in progress. Each public method rebuilds this through
        /// Initdic before adding its own keys, so keys from an earlier call never carry over.
        /// </summary>
        static private Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        /// <summary>
        /// Holds the same dictionary object as mDicPara under the key "auth", so keys a method adds
        /// to mDicPara after Initdic are also visible through this entry.
        /// </summary>
        static private Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// Clear must come first because Dictionary.Add throws on a duplicate key. Without it, the
        /// second request would fail at "phone_number". The method-specific keys added afterwards
        /// never repeat these ten names, so those Adds cannot collide either.
        /// </summary>
        static private void Initdic()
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

            // Re-adding "auth" after Clear keeps this dictionary at exactly one entry, no matter
            // how many calls came before.
            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }

        /// <summary>
        /// Lists IR entries filtered by store, group, MAC address and optionally sequence and
        /// creation time. It returns an empty list when the status is not "ok" and null when
        /// anything throws. Callers must therefore tell null (failure) apart from empty (no rows or
        /// a refused request).
        /// </summary>
        static public List<NodeIR> GetList(string pStoreID, string pGroupID, string pMacAddress, string pIRSeq = "", string pCreateTime = "")
        {
            List<NodeIR> lstIR = new List<NodeIR>();
            try
            {
                // Must run before the Adds below. Otherwise the keys of the previous call would
                // still be present and the Add of "store_id" or another repeated key would throw.
                Initdic();

                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("mac_address", pMacAddress);
                // Optional filters default to empty strings, so these keys are always sent, with
                // or without a value.
                mDicPara.Add("ir_seq", pIRSeq);
                mDicPara.Add("create_time", pCreateTime);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/LIST/", strPara);

                // A null reply makes this indexer throw a NullReferenceException. The catch below
                // turns that into a null return.
                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = json["result"];

                    // Each element of "result" must carry all thirty keys read below. For a
                    // missing key the JObject indexer yields null, ToString then throws, and the
                    // whole call returns null rather than a partial list.
                    for (int i = 0; i < jToken.Count<JToken>(); i++)
                    {
                        lstIR.Add(new NodeIR(jToken[i]["create_time"].ToString(),
                                        jToken[i]["controller_name"].ToString(),
                                        jToken[i]["mac"].ToString(),
                                        jToken[i]["firm_ver"].ToString(),
                                        jToken[i]["state"].ToString(),
                                        jToken[i]["ir_seq"].ToString(),
                                        jToken[i]["addr"].ToString(),
                                        jToken[i]["ir_name"].ToString(),
                                        jToken[i]["ir_action_name"].ToString(),

                                        jToken[i]["ir_product"].ToString(),
                                        jToken[i]["ir_maker"].ToString(),
                                        jToken[i]["ir_model"].ToString(),
                                        jToken[i]["ir_function"].ToString(),
                                        jToken[i]["ir_remocon"].ToString(),

                                        jToken[i]["ir_product_name"].ToString(),
                                        jToken[i]["ir_maker_name"].ToString(),
                                        jToken[i]["ir_model_name"].ToString(),
                                        jToken[i]["ir_function_name"].ToString(),
                                        jToken[i]["ir_remocon_name"].ToString(),

                                        jToken[i]["ir_code"].ToString(),
                                        jToken[i]["ir_value"].ToString(),
                                        jToken[i]["comments"].ToString(),
                                        jToken[i]["ir_info_comment"].ToString(),

                                        jToken[i]["temp"].ToString(),
                                        jToken[i]["door_state"].ToString(),
                                        jToken[i]["fire_state"].ToString(),
                                        jToken[i]["new_state"].ToString(),
                                        jToken[i]["ir_board_power_on_chk_value"].ToString(),
                                        jToken[i]["use_confirm"].ToString(),
                                        jToken[i]["ir_name_font_size"].ToString()
                                    ));
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any failure is logged and reported as null, including a null reply, a missing
                // field or an unexpected reply shape.
                FuncLog.LogWrite(e);
                return null;
            }

            // Reached when the status was not "ok" (still empty) or after every element was
            // mapped.
            return lstIR;
        }

        /// <summary>
        /// Looks up a single IR entry through GetList. It returns the first match, or null when
        /// there is none or the lookup fails.
        /// </summary>
        static public NodeIR GetInformation(string pGroupID, string pMacAddress, string pIRSeq, string pCreateTime)
        {
            try
            {
                // The store filter is passed as an empty string, so the lookup relies on group,
                // MAC, sequence and creation time alone.
                List<NodeIR> lstIR = GetList("", pGroupID, pMacAddress, pIRSeq, pCreateTime);
                // If GetList failed it returned null. Reading Count then throws, and the catch
                // below logs it and returns null.
                if (lstIR.Count > 0)
                {
                    // With several matches only the first row in reply order is used. The others
                    // are dropped.
                    return lstIR[0];
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Reads the temporary IR captures recorded for one MAC address. Each "result" element
        /// supplies cr_time, mac, seq and ir_values.
        /// </summary>
        static public List<NodeIRTemporarily> GetListIRTemporarily(string pMacAddress)
        {
            List<NodeIRTemporarily> lstIRTemporarily = new List<NodeIRTemporarily>();
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/LIST_IR_TEMPORARILY/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = json["result"];

                    for (int i = 0; i < jToken.Count<JToken>(); i++)
                    {
                        lstIRTemporarily.Add(new NodeIRTemporarily(jToken[i]["cr_time"].ToString(),
                                                                    jToken[i]["mac"].ToString(),
                                                                    jToken[i]["seq"].ToString(),
                                                                    jToken[i]["ir_values"].ToString()
                            ));
                    }
                }
                else
                {
                    // Unlike GetList, a reply whose status is not "ok" gives null here, not an
                    // empty list. Callers see the same value for a refused request as for an
                    // exception.
                    return null;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
                return null;
            }

            return lstIRTemporarily;
        }

        /// <summary>
        /// Looks up stored IR info by IR code alone. It returns the first match, or null for no
        /// match or failure.
        /// </summary>
        static public NodeIRInfo GetInfoFromIRCode(string pIRCode)
        {
            try
            {
                // Product, maker and remote filters are sent empty so that only the IR code
                // narrows the result.
                List<NodeIRInfo> lstIR = GetListIRInfo("", "", "", pIRCode);
                // A null from GetListIRInfo throws on Count, and the catch returns null.
                if (lstIR.Count > 0)
                {
                    return lstIR[0];
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Lists stored IR info filtered by product, maker, remote and IR code. All four filters
        /// default to empty strings and are always sent.
        /// </summary>
        static public List<NodeIRInfo> GetListIRInfo(string pProductCode = "", string pMakerCode = "", string pRemoconCode = "", string pIRCode = "")
        {
            List<NodeIRInfo> lstIRInfo = new List<NodeIRInfo>();
            try
            {
                Initdic();
                mDicPara.Add("ir_product", pProductCode);
                mDicPara.Add("ir_maker", pMakerCode);
                mDicPara.Add("ir_remocon", pRemoconCode);
                mDicPara.Add("ir_code", pIRCode);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/LIST_IR_INFO/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = json["result"];

                    // Every element must supply all twenty-one keys read below. One missing key
                    // throws, and the whole call returns null.
                    for (int i = 0; i < jToken.Count<JToken>(); i++)
                    {
                        lstIRInfo.Add(new NodeIRInfo(jToken[i]["cr_time"].ToString(),
                                                        jToken[i]["ir_code"].ToString(),
                                                        jToken[i]["store_id"].ToString(),
                                                        jToken[i]["ir_product"].ToString(),
                                                        jToken[i]["ir_maker"].ToString(),
                                                        jToken[i]["ir_model"].ToString(),
                                                        jToken[i]["ir_function"].ToString(),
                                                        jToken[i]["ir_remocon"].ToString(),

                                                        jToken[i]["ir_product_name"].ToString(),
                                                        jToken[i]["ir_maker_name"].ToString(),
                                                        jToken[i]["ir_model_name"].ToString(),
                                                        jToken[i]["ir_function_name"].ToString(),
                                                        jToken[i]["ir_remocon_name"].ToString(),

                                                        jToken[i]["ir_name"].ToString(),

                                                        jToken[i]["pulse_interval"].ToString(),
                                                        jToken[i]["off_interval"].ToString(),
                                                        jToken[i]["on_interval"].ToString(),
                                                        jToken[i]["count"].ToString(),
                                                        jToken[i]["ir_types"].ToString(),
                                                        jToken[i]["ir_values"].ToString(),
                                                        jToken[i]["comments"].ToString()
                            ));
                    }
                }
                else
                {
                    // A status other than "ok" yields an empty list, while an exception yields
                    // null.
                    return lstIRInfo;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
                return null;
            }

            return lstIRInfo;
        }

        /// <summary>
        /// Asynchronous form of GetListIRInfo without the IR code filter. It uses the same endpoint
        /// and field mapping.
        /// </summary>
        static public async Task<List<NodeIRInfo>> GetListIRInfoAsync(string pProductCode = "", string pMakerCode = "", string pRemoconCode = "")
        {
            List<NodeIRInfo> lstNodes = new List<NodeIRInfo>();
            try
            {
                Initdic();
                mDicPara.Add("ir_product", pProductCode);
                mDicPara.Add("ir_maker", pMakerCode);
                mDicPara.Add("ir_remocon", pRemoconCode);

                // The query string is built before the await, so the shared dictionary's contents
                // are captured before control leaves this method.
                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                // Takes the async request helper with explicit extra arguments. Its result still
                // goes through the same "status" check as the synchronous calls.
                JObject json = await FuncHttpUtilManager.PostWebRequstJSONConfirmAsync("IR/LIST_IR_INFO/", strPara, 3000, false);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = json["result"];

                    for (int i = 0; i < jToken.Count<JToken>(); i++)
                    {
                        lstNodes.Add(new NodeIRInfo(jToken[i]["cr_time"].ToString(),
                                                        jToken[i]["ir_code"].ToString(),
                                                        jToken[i]["store_id"].ToString(),
                                                        jToken[i]["ir_product"].ToString(),
                                                        jToken[i]["ir_maker"].ToString(),
                                                        jToken[i]["ir_model"].ToString(),
                                                        jToken[i]["ir_function"].ToString(),
                                                        jToken[i]["ir_remocon"].ToString(),

                                                        jToken[i]["ir_product_name"].ToString(),
                                                        jToken[i]["ir_maker_name"].ToString(),
                                                        jToken[i]["ir_model_name"].ToString(),
                                                        jToken[i]["ir_function_name"].ToString(),
                                                        jToken[i]["ir_remocon_name"].ToString(),

                                                        jToken[i]["ir_name"].ToString(),

                                                        jToken[i]["pulse_interval"].ToString(),
                                                        jToken[i]["off_interval"].ToString(),
                                                        jToken[i]["on_interval"].ToString(),
                                                        jToken[i]["count"].ToString(),
                                                        jToken[i]["ir_types"].ToString(),
                                                        jToken[i]["ir_values"].ToString(),
                                                        jToken[i]["comments"].ToString()
                            ));
                    }
                }
                else
                {
                    // As in GetListIRInfo, a refused request gives an empty list and an exception
                    // gives null.
                    return lstNodes;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
                return null;
            }

            return lstNodes;
        }

        /// <summary>
        /// Sends new name, value, product, maker, model and function for one IR code. It returns
        /// true only when the reply status is "ok".
        /// </summary>
        static public bool UpdateIRINfo(string pIRCode, string pIRName, string pIRValue, string pIRProduct, string pIRMaker, string pIRModel, string pIRFunction)
        {
            try
            {
                Initdic();

                mDicPara.Add("ir_code", pIRCode);
                mDicPara.Add("ir_name", pIRName);
                mDicPara.Add("ir_value", pIRValue);
                mDicPara.Add("ir_product", pIRProduct);
                mDicPara.Add("ir_maker", pIRMaker);
                mDicPara.Add("ir_model", pIRModel);
                mDicPara.Add("ir_function", pIRFunction);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                // Posts with PostWebRequstJSON rather than the Confirm variant used by the list
                // calls.
                json = FuncHttpUtilManager.PostWebRequstJSON("IR/UPDATE_INFO/", strPara);

                // A null reply throws here. The catch logs it, and the method falls through to
                // return false.
                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }

        /// <summary>
        /// Deletes stored IR info by numeric IR code. It returns true only for an "ok" status, and
        /// false for any other status or any exception.
        /// </summary>
        static public bool DeleteIRInfo(int pIRCode)
        {
            try
            {
                Initdic();
                // The integer code is sent in its decimal text form, for example 42 becomes "42".
                mDicPara.Add("ir_code", pIRCode.ToString());

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/DELETE_IR_INFO/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }

        /// <summary>
        /// Turns one temporary capture, chosen by MAC address and sequence number, into a named IR
        /// entry. The entry gets the given product, maker, model, function and remote codes.
        /// </summary>
        static public bool AddFromTemporarily(string pMacAddress, int pTemporarilySEQ, string pAddr, string pIRName, int pValue, string pIRProduct, string pIRMaker, string pIRModel, string pIRFunction, string pIRRemocon)
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("addr", pAddr);
                mDicPara.Add("seq", pTemporarilySEQ.ToString());
                mDicPara.Add("ir_name", pIRName);
                mDicPara.Add("ir_value", pValue.ToString());
                mDicPara.Add("ir_product", pIRProduct);
                mDicPara.Add("ir_maker", pIRMaker);
                mDicPara.Add("ir_model", pIRModel);
                mDicPara.Add("ir_function", pIRFunction);
                mDicPara.Add("ir_remocon", pIRRemocon);
                // The store id is read from the current store in BeanFactory, not from a
                // parameter. A missing current store throws and the method returns false.
                mDicPara.Add("store_id", BeanFactory.Current.nodeStore.store_id);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/ADD_IR_FROM_TEMPORARILY/", strPara);

                // A null reply is checked explicitly here, and it leads to false without any log
                // entry.
                if (json != null)
                {
                    var jToken = json["status"];
                    if (jToken.ToString() == "ok")
                    {
                        return true;
                    }
                    // When the status is not "ok" the server's "description" text is logged before
                    // returning false. If that key is absent, ToString throws and the exception is
                    // logged instead.
                    jToken = json["description"];
                    FuncLog.LogWrite(jToken.ToString());
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }

        /// <summary>
        /// Creates an IR entry for a MAC address and address from an existing IR code. It also
        /// sends the display name, confirmation flag, unit fields and reference values.
        /// </summary>
        static public bool AddFromIRInfo(string pMacAddress, int pIRCode, string pIRAddr, int pIRValues, string pIRName, string pUseConfirm, string pUnitGroup, string pUnitType, string pRefMac, int pRefInfo, int pRefCalc, int pRefValue)
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("addr", pIRAddr);
                // The numeric arguments are sent in decimal text form, like the other ints in this
                // method.
                mDicPara.Add("ir_code", pIRCode.ToString());
                mDicPara.Add("ir_value", pIRValues.ToString());
                mDicPara.Add("ir_name", pIRName);
                mDicPara.Add("use_confirm", pUseConfirm);
                mDicPara.Add("unit_group", pUnitGroup);
                mDicPara.Add("uinit_type", pUnitType);
                mDicPara.Add("ref_mac", pRefMac);
                mDicPara.Add("ref_info", pRefInfo.ToString());
                mDicPara.Add("ref_calc", pRefCalc.ToString());
                mDicPara.Add("ref_value", pRefValue.ToString());

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/ADD_IR_FROM_INFO/", strPara);

                // The handling matches AddFromTemporarily. A null reply gives false with no log,
                // and a refused request logs "description".
                if (json != null)
                {
                    var jToken = json["status"];
                    if (jToken.ToString() == "ok")
                    {
                        return true;
                    }
                    jToken = json["description"];
                    FuncLog.LogWrite(jToken.ToString());
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }

        /// <summary>
        /// Updates one IR entry, identified by MAC address and creation time. It sends its code,
        /// value, name, name font size, confirmation flag and reference values.
        /// </summary>
        static public bool Update(string pMacAddress, string pCreateTime, int pIRCode, int pIRValues, string pIRName, int pIRNameFontSize, string pUseConfirm, string pRefMac, int pRefInfo, int pRefCalc, int pRefValue)
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("ir_code", pIRCode.ToString());
                mDicPara.Add("ir_name", pIRName);
                mDicPara.Add("ir_name_font_size", pIRNameFontSize.ToString());
                mDicPara.Add("ir_value", pIRValues.ToString());
                mDicPara.Add("use_confirm", pUseConfirm);
                mDicPara.Add("ref_mac", pRefMac);
                mDicPara.Add("ref_info", pRefInfo.ToString());
                mDicPara.Add("ref_calc", pRefCalc.ToString());
                mDicPara.Add("ref_value", pRefValue.ToString());

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSON("IR/UPDATE/", strPara);

                // A null reply throws here, and the catch logs it and returns false.
                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }

        /// <summary>
        /// Deletes one IR entry, identified by MAC address and creation time, with the given unit
        /// type. It returns true only on an "ok" status.
        /// </summary>
        static public bool Delete(string pMacAddress, string pCreateTime, string pUnitType)
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("create_time", pCreateTime);
                mDicPara.Add("unit_type", pUnitType);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSON("IR/DELETE/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }

        /// <summary>
        /// Reads temporary ADC readings for one MAC address. Each "result" element gives cr_time,
        /// mac, seq and adc_value.
        /// </summary>
        static public List<NodeIRADCTemporarily> GetListAdcTemporarily(string pMacAddress)
        {
            List<NodeIRADCTemporarily> lstIRAdcTemporarily = new List<NodeIRADCTemporarily>();
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = FuncHttpUtilManager.PostWebRequstJSONConfirm("IR/LIST_IR_ADC_TEMPORARILY/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = json["result"];

                    for (int i = 0; i < jToken.Count<JToken>(); i++)
                    {
                        lstIRAdcTemporarily.Add(new NodeIRADCTemporarily(jToken[i]["cr_time"].ToString(),
                                                                    jToken[i]["mac"].ToString(),
                                                                    jToken[i]["seq"].ToString(),
                                                                    jToken[i]["adc_value"].ToString()
                            ));
                    }
                }
                else
                {
                    // This method never returns null. A refused request and an exception both give
                    // an empty list.
                    return lstIRAdcTemporarily;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
                // Returns the list declared at the top. It is still empty unless the failure came
                // partway through mapping elements, in which case it holds the elements added so
                // far.
                return lstIRAdcTemporarily;
            }

            return lstIRAdcTemporarily;
        }

        /// <summary>
        /// Removes the temporary ADC readings for one MAC address. It returns true only on an "ok"
        /// status, and false for a null reply, another status or an exception.
        /// </summary>
        static public bool DeleteIRAdcTemporarily(string pMacAddress)
        {
            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = null;

                json = FuncHttpUtilManager.PostWebRequstJSON("IR/DELETE_IR_ADC_TEMPORARILY/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return false;
        }
    }
}
