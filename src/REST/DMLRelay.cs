/*
 * Reads and changes relay settings on the server through HTTP POST requests built from a shared
 * static parameter dictionary. Each request calls Initdic to reload the device, app, user and
 * session fields into mDicPara, adds its own keys, encodes them with http_build_query and posts
 * the result. GetList turns the reply's result array into NodeGatewayRelay objects, and
 * GetInformation searches that list for one relay sequence. Add, Update and Delete only report
 * whether the server answered with status "ok". Exceptions inside each request are caught and
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Newtonsoft.Json.Linq;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.REST
{
    public class DMLRelay
    {
        /// <summary>
        /// Cleared and refilled on every request, so keys added for one call never reach the next.
        /// </summary>
        private static Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        private static Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// Must run before any request-specific Add; otherwise those keys would already exist from
        /// the previous call and Dictionary.Add would throw.
        /// </summary>
        private static void Initdic()
        {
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


            // mListDic holds the same dictionary instance under "auth", so later additions to
            // mDicPara are visible through it.
            mListDic.Clear();
            mListDic.Add("auth", mDicPara);            
        }


        /// <summary>
        /// Returns three outcomes a caller must tell apart: a filled list when the status is ok, an
        /// empty list when the server answers with another status, and null when any exception
        /// occurs, including a missing key in one element.
        /// </summary>
        public static List<NodeGatewayRelay> GetList(string pStoreID, string pGroupID, string pMacAddress, string pUseFlag, string pIOSeqMin = "", string pIOSeqMax = "")
        {
            List<NodeGatewayRelay> lstNodes = new List<NodeGatewayRelay>();

            try
            {
                string strQS;
                JObject jRestRes;

                Initdic();
                // store_id and group_id are sent as given, including empty strings such as the
                // group passed by GetInformation.
                mDicPara.Add("store_id", pStoreID);
                mDicPara.Add("group_id", pGroupID);
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("use_flag", pUseFlag);
                // The optional sequence bounds default to empty strings, so these keys are always
                // sent, possibly with no value.
                mDicPara.Add("io_seq_min", pIOSeqMin);
                mDicPara.Add("io_seq_max", pIOSeqMax);

                strQS = FuncHttpUtilManager.http_build_query(mDicPara);

                jRestRes = FuncHttpUtilManager.PostWebRequstJSONConfirm("RELAY/LIST/", strQS.ToString());
                if (jRestRes["status"].ToString() == "ok")
                {
                    JToken jResult = jRestRes["result"];
                    for (int i = 0; i < jResult.Count(); i++)
                    {
                        // The loop index i is passed as the first constructor argument, so each
                        // node records its position in the reply array, starting at 0.
                        lstNodes.Add(new NodeGatewayRelay(
                            i,
                            jResult[i]["controller_name"].ToString(),    // Gateway or Hub
                            jResult[i]["mac"].ToString(),
                            jResult[i]["firm_ver"].ToString(),                // 122.21                             
                            jResult[i]["state"].ToString(),              // on or off ( Controller connection status)
                            jResult[i]["relay_seq"].ToString(),
                            jResult[i]["relay_seq_name"].ToString(),
                            jResult[i]["addr"].ToString(),                   // 1
                            jResult[i]["relay_name"].ToString(),             // 1 번
                            jResult[i]["relay_type"].ToString(),             //  0: Normal / 1: Disable / 2: Motion / 3: Pulse
                            jResult[i]["relay_toggle_time"].ToString(),      // 1 >> only type 3                         
                            jResult[i]["relay_state_all"].ToString(),    // Relay All
                            jResult[i]["relay_state"].ToString(),             // relay on or off 00FF ==> 1번이 켜진 상태
                            jResult[i]["ref_mac"].ToString(),
                            jResult[i]["comments"].ToString(),
                            jResult[i]["temp"].ToString(),
                            jResult[i]["temp2"].ToString(),
                            jResult[i]["temp3"].ToString(),
                            jResult[i]["temp4"].ToString(),
                            jResult[i]["humidity1"].ToString(),
                            jResult[i]["humidity2"].ToString(),
                            jResult[i]["humidity3"].ToString(),
                            jResult[i]["humidity4"].ToString(),
                            jResult[i]["door_state"].ToString(),
                            jResult[i]["fire_state"].ToString(),
                            jResult[i]["lock_state"].ToString(),
                            jResult[i]["use_flag"].ToString(),
                            jResult[i]["use_confirm"].ToString(),
                            jResult[i]["relay_state_desc"].ToString(), //relay 하단 설명글자                          
                            jResult[i]["relay_state_on"].ToString(), //relay ON 일때 상태 설명
                            jResult[i]["relay_state_off"].ToString(), //relay OFF 일때 상태 설명
                            jResult[i]["io_name_font_size"].ToString(),
                            jResult[i]["purpose"].ToString()  // purpose
                            ));
                    }
                    return lstNodes;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // Unlike the non-ok path below, an exception gives null rather than an empty list,
                // discarding any relays already parsed.
                return null;
            }

            return lstNodes;
        }


        public static NodeGatewayRelay GetInformation(string pStoreID, string pMacAddress, string pRelaySeq)
        {
            Dictionary<string, string> dicRes = new Dictionary<string, string>();

            try
            {
                Initdic();

                List<NodeGatewayRelay> lstNodes = new List<NodeGatewayRelay>();
                // Filters by store and MAC with use flag "Y" and no group or sequence bounds. If
                // GetList fails it returns null, the foreach then throws, and the catch below
                // returns null.
                lstNodes = GetList(pStoreID, "", pMacAddress, "Y", "", "");               
                foreach(NodeGatewayRelay nLine in lstNodes)
                {                    
                    // The first relay whose relaySeq, converted to text, equals pRelaySeq is
                    // returned; for example "3" matches a relay whose sequence prints as 3 but not
                    // "03".
                    if (nLine.relaySeq.ToString() == pRelaySeq)
                    {
                        return nLine;
                    }
                }

                // Null covers both an empty list and no matching sequence.
                return null;                
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return null;
        }
        

        /// <summary>
        /// Numbers are sent as their decimal text, so pRelaySeq 2 and pAddr 5 become relay_seq "2"
        /// and relay_addr "5" in the posted parameters.
        /// </summary>
        public static bool Add(string pMacAddress, int pRelaySeq, int pAddr, string pName)
        {
            try
            {
                string strQS;
                JObject jRestRes;

                Initdic();
                mDicPara.Add("mac_address", pMacAddress);   
                mDicPara.Add("relay_seq", pRelaySeq.ToString());     
                mDicPara.Add("relay_addr", pAddr.ToString());     
                mDicPara.Add("relay_name", pName);   

                strQS = FuncHttpUtilManager.http_build_query(mDicPara);

                // Posted with PostWebRequstJSON, not the Confirm variant used for list requests.
                jRestRes = FuncHttpUtilManager.PostWebRequstJSON("RELAY/ADD/", strQS.ToString());
                // A missing status key throws inside the try, so the method returns false instead
                // of propagating the exception.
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


        /// <summary>
        /// Sends every setting in one request. The four int parameters are converted to text, and a
        /// failed request or a reply without status "ok" gives false.
        /// </summary>
        public static bool Update(string pMacAddress, string pSeq, string pAddr, string pRelayname
            , string pRelayType, int pRelayToggleTime, int pRelayNameFontSize, string pRelayStateDesc
            , string pRefMacAddress
            , string pUseFlag, string pUseConfirm, string pUseFadeIn
            , string pDeviceGroup, string pUnitType, string pPurpose
            , string pRefMac, int pRefInfo, int pRefCalc, int pRefValue)
        {
            try
            {
                string strQS;
                JObject jRestRes;

                Initdic();
                mDicPara.Add("mac_address", pMacAddress);   
                mDicPara.Add("relay_seq", pSeq);                
                mDicPara.Add("relay_addr", pAddr);     
                mDicPara.Add("relay_name", pRelayname);                
                mDicPara.Add("relay_type", pRelayType);     // 0: Normal / 1: Disable / 2: Motion / 3: Pulse / 5. Flick
                mDicPara.Add("relay_toggle_time", pRelayToggleTime.ToString());
                mDicPara.Add("relay_name_font_size", pRelayNameFontSize.ToString());     
                mDicPara.Add("relay_state_desc", pRelayStateDesc);     //relay 하단 설명글자   

                mDicPara.Add("ref_mac_address", pRefMacAddress);   
                mDicPara.Add("use_flag", pUseFlag);   
                mDicPara.Add("use_confirm", pUseConfirm);   
                mDicPara.Add("use_fade_in", pUseFadeIn);   

                mDicPara.Add("device_group", pDeviceGroup);   
                mDicPara.Add("unit_type", pUnitType);   
                mDicPara.Add("purpose", pPurpose);   

                // ref_mac is sent in addition to ref_mac_address above; the two come from separate
                // parameters and are not merged.
                mDicPara.Add("ref_mac", pRefMac);
                mDicPara.Add("ref_info", pRefInfo.ToString());
                mDicPara.Add("ref_calc", pRefCalc.ToString());
                mDicPara.Add("ref_value", pRefValue.ToString());

                strQS = FuncHttpUtilManager.http_build_query(mDicPara);
               
                jRestRes = null;
                jRestRes = FuncHttpUtilManager.PostWebRequstJSON("RELAY/UPDATE/", strQS.ToString());                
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


        /// <summary>
        /// Identifies the relay by MAC address and sequence only. True means the server replied
        /// with status "ok"; any exception is logged and gives false.
        /// </summary>
        public static bool Delete( string pMacAddress, string pSeq)
        {
            try
            {
                string strQS;
                JObject jRestRes;

                Initdic();
                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("relay_seq", pSeq);

                strQS = FuncHttpUtilManager.http_build_query(mDicPara);

                jRestRes = null;
                jRestRes = FuncHttpUtilManager.PostWebRequstJSON("RELAY/DELETE/", strQS.ToString());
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
    }

    
}
