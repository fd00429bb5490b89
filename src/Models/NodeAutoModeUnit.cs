/*
 * Describes one input/output unit used in an automatic-mode condition or action. The constructor
 * parses the unit type string into eUnitType, picks valueIndex and actionNum for that type, then
 * stores the schedule types, register address and toggle time. actionValue2 is a packed 32-bit
 * word whose bytes are read and written through the actionReg properties; every setter rebuilds
 * the whole word from the other parts, so each depends on its current contents. lstState holds the
 * selectable states, filled by the StateList helpers, which log exceptions rather than throw them.
 */
using System;

using Java.Lang;

using PelteLin.Models;
using PelteLin.Common;
using System.Collections.Generic;

using static PelteLin.Const;
using static Android.Resource;
using PelteLin.SubActivity.Mode;

namespace PelteLin.Models
{
    /// <summary>
    /// 입력/출력 상세 노드 정의
    /// </summary>
    public class NodeAutoModeUnit : Java.Lang.Object
    {
        public int position { get; set; }

        public eScheduleConditionType eConditionType;
        public eScheduleActionType eActionType;
        public int unitNum;
        public int actionNum; //IR_CHANNEL
        public int actionValue;  //eConditionType == eScheduleORderType.ALARM : ID  / eOrderType == Const.eScheduleORderType.IO : ST
        public int valueIndex;  //eValueType == Const.eValueType.TEMPERATURE_C : Index
        /// <summary>
        /// Upper 16 bits of actionValue2; the setter keeps the low 16 bits, so with actionValue2 at
        /// 0x00000304, setting 0x0102 gives 0x01020304.
        /// </summary>
        public int actionRegAddr2Byte { get { return (actionValue2 >> 16) & 0xffff; } set { actionValue2 = (value << 16) | (actionRegValue2 << 8) | actionRegValue1; } }
        /// <summary>
        /// Byte layout of actionValue2, high to low: actionRegAddr2, actionRegAddr1,
        /// actionRegValue2, actionRegValue1; for 0x01020304 they read 0x01, 0x02, 0x03 and 0x04.
        /// </summary>
        public int actionRegAddr2 { get { return (actionValue2 >> 24) & 0xff; } set { actionValue2 = (value << 24) | (actionRegAddr1 << 16) | (actionRegValue2 << 8) | actionRegValue1; } }
        public int actionRegAddr1 { get { return (actionValue2 >> 16) & 0xff; } set { actionValue2 = (actionRegAddr2 << 24) | (value << 16) | (actionRegValue2 << 8) | actionRegValue1; } }
        /// <summary>
        /// Low 16 bits. The setter ORs the value in without masking, so it must stay within
        /// 0..0xFFFF to leave the two address bytes intact.
        /// </summary>
        public int actionRegValue2Byte { get { return (actionValue2 & 0xffff); } set { actionValue2 = (actionRegAddr2 << 24) | (actionRegAddr1 << 16) | value; } }
        public int actionRegValue2 { get { return (actionValue2 >> 8) & 0xff; } set { actionValue2 = (actionRegAddr2 << 24) | (actionRegAddr1 << 16) | (value << 8) | actionRegValue1; } }
        /// <summary>
        /// Each byte setter reads the other three bytes from actionValue2 first, so assigning one
        /// byte leaves the rest unchanged as long as the value stays within 0..255.
        /// </summary>
        public int actionRegValue1 { get { return actionValue2 & 0xff; } set { actionValue2 = (actionRegAddr2 << 24) | (actionRegAddr1 << 16) | (actionRegValue2 << 8) | value; } }
        public int actionValue2;  //eValueType == Const.eValueType.REG : REGVALUE
        public int RegLength;
        public int io_toggle_time;
        public int unit_collection_value;
        public string mac = string.Empty;
        public NodeUnit nodeUnit = null;
        public AutoAdd2AdapterViewHolder2 deviceViewHolder;
        public string unitName = string.Empty;
        public string unitType = string.Empty;
        public eUnitType eUnitType = eUnitType.NONE;

        public Const.eValueType valueType;

        /// <summary>
        /// Both start as non-null empty codes; the full constructor replaces nodePurpose with its
        /// argument.
        /// </summary>
        public NodeCode nodePurpose = new NodeCode();
        public NodeCode nodePurposeNew = new NodeCode();

        public string stateKey = "010";
        public string stateOffDesc = "";
        public string stateOnDesc = "";

        /// <summary>
        /// The states offered for this unit, filled by the StateList methods below.
        /// </summary>
        public List<NodeCode> lstState = new List<NodeCode>();

        public string eventKey = string.Empty;
        public int eventGroupID = -1;

        public string actionKey = string.Empty;

        /// <summary>
        /// Leaves every field at its initializer, for example eUnitType NONE, valueIndex 0 and
        /// empty strings.
        /// </summary>
        public NodeAutoModeUnit()
        { }

        public NodeAutoModeUnit(string pMac, string pUnitName, string pUnitType, eScheduleConditionType eScheduleOrderType, Const.eScheduleActionType eScheduleActionType,
                                    int pUnitNum, int pFunction, int pRegAddr, int pRegLen,
                                    NodeCode pNodePurpose, int pIo_toggle_time, int pUnitCollectionValue, NodeUnit pNodeUnit)
        {
            // An exception anywhere here, for example from ParseEnum, is logged and swallowed;
            // fields not yet assigned keep their initial values and the object is still created.
            try
            {
                mac = pMac;
                unitName = pUnitName;
                unitType = pUnitType;
                eUnitType = ExternalMethod.ParseEnum<eUnitType>(unitType);

                // Defaults kept by IR and EXT; IR_1CH also keeps valueIndex 1 but takes actionNum
                // from pFunction.
                actionNum = 0;

                valueIndex = 1;

                switch (eUnitType)
                {
                    case Const.eUnitType.RELAY:
                        valueIndex = pUnitNum;
                        break;
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        // Numbers from 95 up count from 95, so 95 gives 1 and 96 gives 2; lower
                        // numbers count from 91, so 91 gives 1 and 93 gives 3.
                        if (pUnitNum >= 95)
                            valueIndex = pUnitNum - 94;
                        else
                            valueIndex = pUnitNum - 90;
                        break;
                    case Const.eUnitType.SENSOR:
                        // Unit 81 gives index 1.
                        valueIndex = pUnitNum - 80;
                        break;
                    case Const.eUnitType.RM_5C2:
                        actionNum = pUnitNum;

                        // Register address 512 selects index 2; 256 and any other address select
                        // 1.
                        if (pRegAddr == 256)
                            valueIndex = 1;
                        else if (pRegAddr == 512)
                            valueIndex = 2;
                        else
                            valueIndex = 1;
                            break;
                    case Const.eUnitType.IR_1CH:
                        actionNum = pFunction;
                        break;
                    case Const.eUnitType.IR:
                        break;
                    case Const.eUnitType.EXT:
                        break;
                    // Any other type, NONE included, puts the register address in valueIndex and
                    // the unit number in actionNum.
                    default:
                        valueIndex = pRegAddr;
                        actionNum = pUnitNum;
                        break;
                }

                
                eConditionType = eScheduleOrderType;
                eActionType = eScheduleActionType;
                unitNum = pUnitNum;
                actionValue = pFunction;
                // The register address goes into the top 16 bits of actionValue2, and the toggle
                // time set below goes into its third byte; pRegAddr 0x0102 with toggle 5 gives
                // 0x01020500.
                actionRegAddr2Byte = pRegAddr;
                RegLength = pRegLen;
                nodePurpose = pNodePurpose;
                io_toggle_time = pIo_toggle_time;
                actionRegValue2 = pIo_toggle_time;
                unit_collection_value = pUnitCollectionValue;
                nodeUnit = pNodeUnit;
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        public void StateList(params string[] args)
        {
            try
            {
                // Replaces the whole list, and each entry's key and value are its index:
                // StateList("Off","On") yields ("0","0","Off") and ("1","1","On").
                lstState.Clear();
                for (int i = 0; i < args.Length; i++)
                {
                    NodeCode code = new NodeCode(i.ToString(), i.ToString(), args[i]);
                    lstState.Add(code);
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Appends one state; with pClear the list is emptied first, so the new entry becomes the
        /// only one.
        /// </summary>
        public void StateListAdd(string pKey, string pValue, string pDescription, bool pClear = false)
        {
            try
            {
                if (pClear)
                    lstState.Clear();

                NodeCode code = new NodeCode(pKey, pValue, pDescription);

                lstState.Add(code);
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Same as above, but also stores pValue2 as the entry's codeValue2.
        /// </summary>
        public void StateListAdd(string pKey, string pValue, string pValue2, string pDescription, bool pClear = false)
        {
            try
            {
                if (pClear)
                    lstState.Clear();

                NodeCode code = new NodeCode(pKey, pValue, pValue2, pDescription);

                lstState.Add(code);
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Also stamps the two default values on the entry, which the shorter overloads leave at 0.
        /// </summary>
        public void StateListAdd(string pKey, string pValue, string pValue2, string pDescription, int pDefaultValue1, int pDefaultValue2, bool pClear = false)
        {
            try
            {
                if (pClear)
                    lstState.Clear();

                NodeCode code = new NodeCode(pKey, pValue, pValue2, pDescription);

                code.defaultValue1 = pDefaultValue1;
                code.defaultValue2 = pDefaultValue2;

                lstState.Add(code);
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Inserts at index 0 so the new state comes before all existing ones; with pClear it
        /// becomes the only entry.
        /// </summary>
        public void StateListInsert(string pKey, string pValue, string pDescription, bool pClear = false)
        {
            try
            {
                if (pClear)
                    lstState.Clear();

                NodeCode code = new NodeCode(pKey, pValue, pDescription);
                lstState.Insert(0, code);
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Insert variant that also sets the entry's two default values.
        /// </summary>
        public void StateListInsert(string pKey, string pValue, string pDescription, int pDefaultValue1, int pDefaultValue2, bool pClear = false)
        {
            try
            {
                if (pClear)
                    lstState.Clear();

                NodeCode code = new NodeCode(pKey, pValue, pDescription);
                code.defaultValue1 = pDefaultValue1;
                code.defaultValue2 = pDefaultValue2;
                lstState.Insert(0, code);
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        public void StateListClear()
        {
            try
            {
                lstState.Clear();
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Returns unitName, so lists bound to these objects show the unit's name.
        /// </summary>
        public override string ToString()
        {
            return unitName;
        }
    }
}
