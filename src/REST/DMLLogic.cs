/*
 * Fetches logic rules for a MAC address and optional sequence from the server and regroups the
 * flat reply rows into one object per rule. It uses the same pattern of a shared static parameter
 * dictionary, reset by Initdic, then posted as a query string. A first pass maps each row and
 * counts rules by changes in MAC or seq. A second pass walks the rows with one shared index and
 * splits each rule's rows into conditions and actions.
 */
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Android.Content;
using Android.Widget;
using System;
using Android.Util;
using Android.Graphics;
using PelteLin.Common;
using PelteLin.Models;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelteLin.REST
{
    public class DMLLogic
    {
        /// <summary>
        /// Shared request parameters, cleared and refilled by Initdic at the start of each call.
        /// </summary>
        static private Dictionary<string, string> mDicPara = new Dictionary<string, string>();
        static private Dictionary<string, object> mListDic = new Dictionary<string, object>();

        /// <summary>
        /// Clear is required because Dictionary.Add throws on a repeated key, so a second request
        /// would otherwise fail.
        /// </summary>
        static private void Initdic()
        {
            mDicPara.Clear();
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

            mListDic.Clear();
            mListDic.Add("auth", mDicPara);
        }

        /// <summary>
        /// Returns one NodeLogic2 per rule. The list is empty when the status is not "ok". When
        /// parsing fails, the list holds whatever was built before the failure.
        /// </summary>
        static public List<NodeLogic2> GetList(string pMacAddress = "", string pSeq = "")
        {
            List<NodeLogic> lstLogic = new List<NodeLogic>();
            List<NodeLogic2> lstLogic2 = new List<NodeLogic2>();

            try
            {
                Initdic();

                mDicPara.Add("mac_address", pMacAddress);
                mDicPara.Add("seq", pSeq);

                string strPara = FuncHttpUtilManager.http_build_query(mDicPara);

                JObject json = FuncHttpUtilManager.PostWebRequstJSONConfirm("LOGIC/LIST/", strPara);

                var jToken = json["status"];
                if (jToken.ToString() == "ok")
                {
                    jToken = json["result"];
                    int cntLogic2 = 0;
                    // Starting values the first row is compared against, so that row opens the
                    // first group.
                    int curLogic2SEQ = -1;
                    string curLogic2Mac = null;

                    // The first pass counts rules by changes in mac or seq between adjacent rows. Rows of
                    // one rule must therefore arrive together: seqs 1,1,2 count as 2 rules, but
                    // 1,2,1 count as 3.
                    for (int i = 0; i < jToken.Count<JToken>(); i++)
                    {
                        NodeLogic data = null;

                        data = new NodeLogic(jToken[i]["mac"].ToString(),
                                                        jToken[i]["seq"].ToString(),
                                                        jToken[i]["step"].ToString(),
                                                        jToken[i]["stepInequalities"].ToString(),
                                                        jToken[i]["title"].ToString(),
                                                        jToken[i]["logicClassification"].ToString(),

                                                        jToken[i]["sort_idx"].ToString(),
                                                        jToken[i]["type"].ToString(),
                                                        jToken[i]["address"].ToString(),
                                                        jToken[i]["reg_addr"].ToString(),
                                                        jToken[i]["conditionInequalities"].ToString(),
                                                        jToken[i]["function"].ToString(),
                                                        jToken[i]["value_type"].ToString(),
                                                        jToken[i]["value_addr"].ToString(),
                                                        jToken[i]["value"].ToString(),
                                                        jToken[i]["comment"].ToString(),

                                                        jToken[i]["seq_use_flag"].ToString(),
                                                        jToken[i]["use_flag"].ToString()
                                                     );

                        lstLogic.Add(data);
                        if (data.seq != curLogic2SEQ || data.macAddress != curLogic2Mac)
                        {
                            curLogic2SEQ = data.seq;
                            curLogic2Mac = data.macAddress;
                            cntLogic2++;
                        }
                    }

                    int nIndex = 0;
                    // Example: rows (A,1),(A,1),(A,2) give cntLogic2 = 2. Group 0 takes indexes 0
                    // and 1 and breaks at index 2. Group 1 starts from index 2.
                    for (int rows = 0; rows < cntLogic2; rows++)
                    {
                        NodeLogic2 data2 = null;
                        // nIndex is not reset between groups. The break leaves it on the first row
                        // of the next rule, so that row is read again as the new group's head.
                        for (; lstLogic.Count > nIndex; nIndex++)
                        {
                            NodeLogic data1 = lstLogic[nIndex];

                            if (data2 == null)
                            {
                                // Step, step comparison, title and seq-use flag come from the
                                // rule's first row only. Later rows of the same rule contribute
                                // just their condition or action.
                                data2 = new NodeLogic2(data1.macAddress, data1.seq, data1.step, data1.stepInequalities, data1.title, data1.isSeqUse);
                            }
                            else if (
                                (data2.macAddress != data1.macAddress)
                                || (data2.seq != data1.seq)
                                )
                            {
                                break;
                            }

                            // Rows classified as Condition become conditions. Every other
                            // classification is treated as an action.
                            if (data1.eLogicClassification == Const.eLogicClassification.Condition)
                            {
                                data2.listLogicCondition.Add(data1);
                            }
                            else
                            {
                                data2.listLogicAction.Add(data1);
                            }
                        }

                        lstLogic2.Add(data2);
                    }

                    return lstLogic2;
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return lstLogic2;
        }
    }
}
