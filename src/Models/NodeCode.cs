/*
 * General code-table entry: a key with an optional sub-key, group fields, up to four code values,
 * a description, sort order, flags and two default integers. Constructors of different lengths
 * fill different subsets. Fields not passed stay null if they are auto-properties, or empty if
 * they are initialized fields. ToString yields the description, and DeepCopy builds a new instance
 * field by field. The class is marked Serializable and derives from Java.Lang.Object.
 */
using System;
using Java.Lang;

using static PelteLin.Const;
using static Android.Resource;

namespace PelteLin.Models
{
    [Serializable]
    public class NodeCode : Java.Lang.Object
    {
        /// <summary>
        /// 리스트의 위치
        /// </summary>
        public int position { get; set; }
        public string Key { get; set; }

        public string subKey = string.Empty;
        public string subKeyAction = string.Empty;

        public string Name { get; set; }
        public string codeType { get; set; }
        public string groupType = string.Empty;
        public string subGroup = string.Empty;
        public string groupKey = string.Empty;
        public string codeValue { get; set; } //1Byte Value
        public string codeValue2 { get; set; } //2Byte Value
        public string codeValue3 { get; set; } //Unit Type  Base64값 (공통)
        public string codeValue4 = string.Empty;
        public string Description { get; set; }
        public string codeURL = string.Empty;
        public string codeImageName = string.Empty;
        public int sort { get; set; }
        public string memo { get; set; }
        public bool UseFlag { get; set; }
        public bool defaultSet { get; set; }

        public int defaultValue1 { get; set; }
        public int defaultValue2 { get; set; }

        /// <summary>
        /// Full constructor without codeValue4, which keeps its empty-string initializer; subGroup
        /// is also set from pGroupType, so it starts equal to groupType.
        /// </summary>
        public NodeCode(int pPosition, string pCodeType, string pkey, string pSubkey, string pSubKeyAction, string pGroupType, string pGroupKey, string pCodeValue, string pCodeValue2, string pCodeValue3, string pCodeDesc,
             int pSort, string pMemo, bool pUseFlag, bool pDefaultSet, string pCodeImageName = "", string pCodeURL = "")
        {
            position = pPosition;
            codeType = pCodeType;
            Key = pkey;
            subKey = pSubkey;
            subKeyAction = pSubKeyAction;
            groupType = pGroupType;
            subGroup = pGroupType;
            groupKey = pGroupKey;
            codeValue = pCodeValue;
            codeValue2 = pCodeValue2;
            codeValue3 = pCodeValue3;
            Description = pCodeDesc;
            sort = pSort;
            memo = pMemo;
            UseFlag = pUseFlag;
            defaultSet = pDefaultSet;
            codeURL = pCodeURL;
            codeImageName = pCodeImageName;

            // Every constructor starts both default values at 0; callers set them afterwards, as
            // the NodeAutoModeUnit state helpers do.
            defaultValue1 = 0;
            defaultValue2 = 0;
        }

        /// <summary>
        /// Same as the full constructor above, but also sets codeValue4.
        /// </summary>
        public NodeCode(int pPosition, string pCodeType, string pkey, string pSubkey, string pSubKeyAction, string pGroupType, string pGroupKey, 
            string pCodeValue, string pCodeValue2, string pCodeValue3, string pCodeValue4, string pCodeDesc,
             int pSort, string pMemo, bool pUseFlag, bool pDefaultSet, string pCodeImageName = "", string pCodeURL = "")
        {
            position = pPosition;
            codeType = pCodeType;
            Key = pkey;
            subKey = pSubkey;
            subKeyAction = pSubKeyAction;
            groupType = pGroupType;
            subGroup = pGroupType;
            groupKey = pGroupKey;
            codeValue = pCodeValue;
            codeValue2 = pCodeValue2;
            codeValue3 = pCodeValue3;
            codeValue4 = pCodeValue4;
            Description = pCodeDesc;
            sort = pSort;
            memo = pMemo;
            UseFlag = pUseFlag;
            defaultSet = pDefaultSet;
            codeURL = pCodeURL;
            codeImageName = pCodeImageName;

            defaultValue1 = 0;
            defaultValue2 = 0;
        }

        /// <summary>
        /// Sets only the default values; string properties such as Key, Description and codeValue
        /// stay null, while the initialized fields stay empty.
        /// </summary>
        public NodeCode()
        {
            defaultValue1 = 0;
            defaultValue2 = 0;
        }

        /// <summary>
        /// Short form, as used by the StateList helpers: NodeCode("1","1","On") has Key "1",
        /// codeValue "1" and Description "On", while codeValue2, codeType and Name stay null.
        /// </summary>
        public NodeCode(string pKey, string pValue, string pCodeDescription)
        {
            Key = pKey;
            codeValue = pValue;
            Description = pCodeDescription;

            defaultValue1 = 0;
            defaultValue2 = 0;
        }

        public NodeCode(string pKey, string pValue, string pValue2, string pCodeDescription)
        {
            Key = pKey;
            codeValue = pValue;
            codeValue2 = pValue2;
            Description = pCodeDescription;

            defaultValue1 = 0;
            defaultValue2 = 0;
        }

        /// <summary>
        /// Fills the key, sub-key and all four values, leaving the group fields, sort and flags at
        /// their defaults.
        /// </summary>
        public NodeCode(string pKey, string pSubKey, string pValue, string pValue2, string pValue3, string pValue4, string pCodeDescription)
        {
            Key = pKey;
            subKey = pSubKey;
            codeValue = pValue;
            codeValue2 = pValue2;
            codeValue3 = pValue3;
            codeValue4 = pValue4;
            Description = pCodeDescription;

            defaultValue1 = 0;
            defaultValue2 = 0;
        }

        /// <summary>
        /// Returns the description, or an empty string when it is null, so callers always get a
        /// non-null string.
        /// </summary>
        public override string ToString()
        {
            if (Description != null)
                return Description;
            else
                return "";
        }

        /// <summary>
        /// Builds a new instance and copies the fields below into it; the strings are immutable, so
        /// sharing them keeps the copy independent. As in the constructors, subGroup is taken from
        /// groupType.
        /// </summary>
        public NodeCode DeepCopy()
        {
            NodeCode node = new NodeCode();

            node.position = this.position;
            node.codeType = this.codeType;
            node.Key = this.Key;
            node.subKey = this.subKey;
            node.subKeyAction = this.subKeyAction;
            node.groupType = this.groupType;
            node.subGroup = this.groupType;
            node.groupKey = this.groupKey;
            node.codeValue = this.codeValue;
            node.codeValue2 = this.codeValue2;
            node.codeValue3 = this.codeValue3;
            node.codeValue4 = this.codeValue4;
            node.Description = this.Description;
            node.sort = this.sort;
            node.memo = this.memo;
            node.UseFlag = this.UseFlag;
            node.defaultSet = defaultSet;
            node.codeURL = this.codeURL;
            node.codeImageName = this.codeImageName;

            node.defaultValue1 = this.defaultValue1;
            node.defaultValue2 = this.defaultValue2;

            return node;
        }
    }
}
