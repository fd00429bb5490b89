using System;
using System.Collections.Generic;
using System.Linq;
using PelteLin.Models;


namespace PelteLin.Common
{
    /// <summary>
    /// Lookups in the code tables that LoadingActivity loads into BeanFactory.Info (INFO/CODE into
    /// listCode, INFO/CODE_GROUP into listCodeGroup). code_type holds the enum member name.
    /// </summary>
    public class FuncDictionary
    {
        /// <summary>
        /// The code row of this type and key, or null when there is none.
        /// </summary>
        public static NodeCode InfoCode(Const.eCodeType pCodeType, string pKey)
        {
            try
            {
                if (BeanFactory.Info.listCode != null)
                {
                    return BeanFactory.Info.listCode.Find(n => n != null && n.codeType == pCodeType.ToString() && n.Key == pKey);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return null;
        }

        public static List<NodeCode> InfoCodeList(Const.eCodeType pCodeType, bool pAddAll = false)
        {
            return MakeList(BeanFactory.Info.listCode, n => n.codeType == pCodeType.ToString(), pAddAll);
        }

        /// <summary>
        /// Rows of INFO/CODE_GROUP for one code key (e.g. the unit type) and one sub group.
        /// </summary>
        public static List<NodeCode> InfoCodeGroupList(Const.eCodeType pCodeType, string pCodeKey, Const.eCodeTypeGroup pCodeTypeGroup, bool pAddAll = false)
        {
            return MakeList(BeanFactory.Info.listCodeGroup, n => n.codeType == pCodeType.ToString() && n.Key == pCodeKey && n.groupType == pCodeTypeGroup.ToString(), pAddAll);
        }

        public static List<NodeCode> InfoCodeGroupSubKeyList(Const.eCodeType pCodeType, string pCodeKey, Const.eCodeTypeGroup pCodeTypeGroup, Const.eCodeTypeSubKey pSubKey, bool pAddAll = false)
        {
            return MakeList(BeanFactory.Info.listCodeGroup, n => n.codeType == pCodeType.ToString() && n.Key == pCodeKey && n.groupType == pCodeTypeGroup.ToString() && n.subKey == pSubKey.ToString(), pAddAll);
        }

        /// <summary>
        /// The value of pKey, or an empty string when the dictionary or the key is missing.
        /// </summary>
        public static string GetDicData(Dictionary<string, string> pDic, string pKey)
        {
            string value = null;
            if (pDic != null && pKey != null && pDic.TryGetValue(pKey, out value) && value != null)
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies of the matching rows in table order, numbered 0, 1, 2 ... so that position is
        /// the spinner index. pAddAll puts a "전체" row first (the same row DMLInfo makes for
        /// AllSeleted: empty key, sort -1, defaultSet).
        /// </summary>
        static List<NodeCode> MakeList(List<NodeCode> pSource, Func<NodeCode, bool> pMatch, bool pAddAll)
        {
            List<NodeCode> list = new List<NodeCode>();
            try
            {
                if (pAddAll)
                {
                    list.Add(new NodeCode(0, "", "", "", "", "", "", "", "", "", "전체", -1, "", true, true, "", ""));
                }

                if (pSource != null)
                {
                    foreach (NodeCode item in pSource.Where(n => n != null && pMatch(n)))
                    {
                        NodeCode node = item.DeepCopy();
                        node.position = list.Count;
                        list.Add(node);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return list;
        }
    }
}
