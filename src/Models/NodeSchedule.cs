/*
 * Plain data records for schedules, IR and relay schedule entries, RS-485 unit schedules, stores
 * and store CCTV settings, built from values that mostly arrive as strings. Each constructor turns
 * numeric and flag strings into ints and bools through the ExternalMethod and Common.FuncMath
 * helpers, and a few constructors look up NodeCode entries through Common.FuncDictionary according
 * to the parsed unit type. Every class except NodeTest derives from Java.Lang.Object, so instances
 * can be handed to Android Java APIs. The 485 record exposes bit-packed views over its int fields
 * as properties, and each setter rebuilds the whole field from its parts. No state is shared
 * between instances, and the only required order is that a constructor runs before its fields are
 * read.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Newtonsoft.Json;
using Java.Lang;
using static PelteLin.ExternalMethod;
using static PelteLin.Const;

namespace PelteLin.Models
{
    /// <summary>
    /// A schedule entry that holds a name, its times and its weekdays as raw strings, along with UI
    /// card state and selection.
    /// </summary>
    public class NodeSchedule : Java.Lang.Object
    {
        public string scheduleName = string.Empty;
        public string createTime = string.Empty;
        public string actionTime = string.Empty;
        public string dayOfWeek = string.Empty;


        public eCardViewState eCardViewState;
        public int addr;
        public int position;
        public bool selected = false;

        public NodeSchedule()
        {

        }

        /// <summary>
        /// Makes a placeholder item that carries only a card state; when no position is passed it
        /// defaults to 9999, and the text fields stay empty.
        /// </summary>
        public NodeSchedule(eCardViewState pCardViewState, int pPosition = 9999)
        {
            eCardViewState = pCardViewState;
            position = pPosition;
        }

        /// <summary>
        /// The list address string is parsed into position, and addr is left at 0; the other four
        /// strings are stored exactly as given.
        /// </summary>
        public NodeSchedule(string pListAddr, string pCreateTime, string pScheduleName, string pDayOfWeek, string pActionTime)
        {
            position = ExternalMethod.ToInt(pListAddr);
            scheduleName = pScheduleName;
            createTime = pCreateTime;
            actionTime = pActionTime;
            dayOfWeek = pDayOfWeek;
        }

        /// <summary>
        /// Concatenating with an empty string means a null scheduleName yields "" rather than null.
        /// </summary>
        public override string ToString()
        {
            return this.scheduleName + "";
        }
    }

    /// <summary>
    /// The wider schedule record: it adds the target unit's MAC, type, purpose and register command
    /// (function, register address, value) plus IR code data, and it derives nodePurpose and
    /// relayState from the unit type.
    /// </summary>
    public class NodeScheduleData : Java.Lang.Object
    {
        public int position, addr,
                   func,
                   regAddr,
                   regVal,
                   irCode,
                   irNum;

        public string scheduleName = string.Empty,
                      createTime = string.Empty,
                      actionTime = string.Empty,
                      dayOfWeek = string.Empty,
                      mac = string.Empty,
                      registerTime = string.Empty,
                      scheduleType = string.Empty,
                      unitName = string.Empty,
                      unitType = string.Empty,
                      purpose = string.Empty,
                      relayState = string.Empty;

        public eCardViewState eCardViewState;
        public eUnitType eUnitType = eUnitType.NONE;
        public NodeCode nodePurpose = new NodeCode();

        /// <summary>
        /// Only the exact string "1" reads as true, so "0", "", null or "01" all read false. The
        /// setter writes back "1" or "0".
        /// </summary>
        public bool isRelayState
        {
            get
            {
                if (relayState == "1")
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    relayState = "1";
                else
                    relayState = "0";
            }
        }

        public NodeScheduleData()
        {

        }

        /// <summary>
        /// Placeholder constructor: only the card state and position (default 9999) are set, and
        /// eUnitType stays NONE.
        /// </summary>
        public NodeScheduleData(eCardViewState pCardViewState, int pPosition = 9999)
        {
            eCardViewState = pCardViewState;
            position = pPosition;
        }

        /// <summary>
        /// Parses the unit type first, because both the purpose lookup and the relayState override
        /// further down branch on eUnitType.
        /// </summary>
        public NodeScheduleData(int pPos, string pCreateTime, string pScheduleName, string pDayOfWeek, string pActionTime, string pMac, string pRegisterTime, string pScheduleType,
            string pUnitName, string pUnitType, string pPurpose, string pRelayState, string pFunc, string pRegAddr,
            string pRegVal, string pIRCode, string pIRNum)
        {
            position = pPos;
            createTime = pCreateTime;
            scheduleName = pScheduleName;
            dayOfWeek = pDayOfWeek;
            actionTime = pActionTime;

            mac = pMac;
            registerTime = pRegisterTime;
            scheduleType = pScheduleType;
            unitName = pUnitName;

            unitType = pUnitType;
            eUnitType = ExternalMethod.ParseEnum<eUnitType>(unitType);

            purpose = pPurpose;
            purpose = pPurpose;
            // An empty purpose is replaced with "010" before the lookup. A null purpose does not
            // equal string.Empty, so it is passed through unchanged.
            if (purpose == string.Empty) purpose = "010";

            // The six relay-family types all look up RELAY_ACTION_RM_30L codes and the environment
            // sensor uses its own code type; for any other type, nodePurpose keeps the empty
            // NodeCode from its initializer.
            if (eUnitType == eUnitType.RELAY || eUnitType == eUnitType.RELAY_CONTROL || eUnitType == eUnitType.MC_220 || eUnitType == eUnitType.RM_30L || eUnitType == eUnitType.RM_5C2 || eUnitType == eUnitType.WANGJO_RELAY8)
            {
                nodePurpose = Common.FuncDictionary.InfoCode(eCodeType.RELAY_ACTION_RM_30L, purpose);
            }
            else if (eUnitType == eUnitType.ENVIRONMENT_SENSOR)
            {
                nodePurpose = Common.FuncDictionary.InfoCode(eCodeType.ENVIRONMENT_SENSOR, purpose);
            }

            // The raw relay state is stored first so that plain RELAY, which is missing from the
            // list below, keeps it.
            relayState = pRelayState;

            // For these five types the state comes from the register value, normalised through
            // ToInt, so with pRegVal "1" relayState becomes "1" and isRelayState reads true,
            // whatever pRelayState said.
            if (eUnitType == eUnitType.RELAY_CONTROL || eUnitType == eUnitType.RM_30L || eUnitType == eUnitType.MC_220 || eUnitType == eUnitType.RM_5C2 || eUnitType == eUnitType.WANGJO_RELAY8)
                relayState = ExternalMethod.ToInt(pRegVal).ToString();

            // The numeric command fields are converted last and do not depend on the branches
            // above.
            func = ExternalMethod.ToInt(pFunc);
            regAddr = ExternalMethod.ToInt(pRegAddr);
            regVal = ExternalMethod.ToInt(pRegVal);
            irCode = ExternalMethod.ToInt(pIRCode);
            irNum = ExternalMethod.ToInt(pIRNum);



        }
    }

    /// <summary>
    /// An IR schedule entry: the controller, MAC, weekday and time target plus the IR code, number
    /// and descriptive names to send.
    /// </summary>
    public class NodeScheduleIR : Java.Lang.Object
    {
        public int position { get; set; }
        /// <summary>
        /// Set only by the full constructor; the other constructors leave it false.
        /// </summary>
        public bool scheduleUseFlag = false;

        public string Addr { get; set; }
        public string ControllerName { get; set; }
        public string MacAddress { get; set; }
        public string DayOfWeek { get; set; }
        public string ActionTime { get; set; }
        public int Seq { get; set; }
        public int ir_seq { get; set; }
        public int ir_code { get; set; }
        public int ir_num { get; set; }
        public string ir_name { get; set; }
        public string action_ir_name { get; set; }
        public string ir_product_name { get; set; }
        public string ir_maker_name { get; set; }
        public string ir_model_name { get; set; }
        public string ir_function_name { get; set; }
        public string Comment { get; set; }
        public string CreateTime = string.Empty;

        public NodeScheduleIR()
        {

        }
        /// <summary>
        /// A short form that sets only the schedule fields and comment, leaving every IR field at
        /// null or 0.
        /// </summary>
        public NodeScheduleIR(int pPosition, string pCreateTime, string pAddr, string pControllerName, string pMac, string pDayOfWeek, string pActionTime, string pComment)
        {
            position = pPosition;
            CreateTime = pCreateTime;
            Addr = pAddr;
            ControllerName = pControllerName;
            MacAddress = pMac;
            DayOfWeek = pDayOfWeek;
            ActionTime = pActionTime;
            Comment = pComment;
        }
        /// <summary>
        /// Sequence and IR numbers arrive as strings and go through FuncMath.Vali, while the name
        /// fields are stored as given.
        /// </summary>
        public NodeScheduleIR(int pPosition, string pCreateTime, string pAddr, string pControllerName, string pMac, string pDayOfWeek, string pActionTime, string pSeq, string pIRSeq,
                              string pIRCode, string pIRNum, string pIRName, string pActionIRName, string pIRProductName, string pIRMakerName, string pIRModelName, string pIRFunctionName, string pComments, string pScheduleUseFlag)
        {
            position = pPosition;
            CreateTime = pCreateTime;
            Addr = pAddr;
            ControllerName = pControllerName;
            MacAddress = pMac;
            DayOfWeek = pDayOfWeek;
            ActionTime = pActionTime;

            Seq = Common.FuncMath.Vali(pSeq);

            ir_seq = Common.FuncMath.Vali(pIRSeq);
            ir_code = Common.FuncMath.Vali(pIRCode);
            ir_num = Common.FuncMath.Vali(pIRNum);
            ir_name = pIRName;
            action_ir_name = pActionIRName;
            ir_product_name = pIRProductName;
            ir_maker_name = pIRMakerName;
            ir_model_name = pIRModelName;
            ir_function_name = pIRFunctionName;
            Comment = pComments;

            // Only an exactly empty string clears the flag; any other value, "0" and null
            // included, sets it to true.
            if (pScheduleUseFlag == string.Empty) scheduleUseFlag = false;
            else scheduleUseFlag = true;
        }

        /// <summary>
        /// Sets only the IR code and name fields. position stays 0, CreateTime stays empty and the
        /// schedule fields stay null.
        /// </summary>
        public NodeScheduleIR(int pIRSeq, int pIRCode, int pIRNum, string pIRName, string pIRProductName, string pIRMakerName, string pIRModelName, string pIRFunctionName, string pComments)
        {
            ir_seq = pIRSeq;
            ir_code = pIRCode;
            ir_num = pIRNum;
            ir_name = pIRName;
            ir_product_name = pIRProductName;
            ir_maker_name = pIRMakerName;
            ir_model_name = pIRModelName;
            ir_function_name = pIRFunctionName;
            Comment = pComments;
        }
    }

    /// <summary>
    /// A relay schedule entry: the target controller and time plus relay type, state, sequence and
    /// flags, with PowerMode derived from a server value when procServer is set.
    /// </summary>
    public class NodeScheduleRelay : Java.Lang.Object
    {
        public int position { get; set; }
        public string CreateTime { get; set; }

        public string Addr { get; set; }
        public string ControllerName { get; set; }
        public string macAddress { get; set; }
        public string DayOfWeek { get; set; }
        public string ActionTime { get; set; }
        public bool RelayState { get; set; }
        public string RelayNums { get; set; }
        public string RelayType { get; set; }
        public int RelaySeq { get; set; }
        public string RelayName { get; set; }
        public string RefMac { get; set; }
        public bool RelayUseFlag { get; set; }
        public bool ScheduleRelayUseFlag { get; set; }
        public bool PowerMode { get; set; }
        public bool registerMode { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Read by the PowerMode rule in the full constructor, where any value above 0 means the
        /// raw bit is used without inversion.
        /// </summary>
        public int ICToggleTime = 0;
        public bool procServer { get; set; }
        public NodeScheduleRelay()
        {

        }
        /// <summary>
        /// The short form sets no RelaySeq, RelayName, RefMac, use flags or ICToggleTime, and
        /// PowerMode stays false.
        /// </summary>
        public NodeScheduleRelay(int pPosition, string pCreateTime, string pAddr, string pControllerName, string pMac, string pDayOfWeek, string pActionTime, string pRelayType, string pRelayState, string pRelayNums, string pComment, string pRegisterMode)
        {
            position = pPosition;
            CreateTime = pCreateTime;
            Addr = pAddr;
            ControllerName = pControllerName;
            macAddress = pMac;
            DayOfWeek = pDayOfWeek;
            ActionTime = pActionTime;
            RelayType = pRelayType;
            RelayState = Common.FuncMath.ValBool(pRelayState);
            RelayNums = pRelayNums;

            Comment = pComment;
            registerMode = Common.FuncMath.ValBool(pRegisterMode);
        }

        /// <summary>
        /// The assignments must stay in this order: RelayType, RelaySeq, ICToggleTime and
        /// procServer are all read by the PowerMode block below.
        /// </summary>
        public NodeScheduleRelay(int pPosition, string pCreateTime, string pAddr, string pControllerName, string pMac, string pDayOfWeek, string pActionTime, string pRelayType, string pRelayState, string pRelayNums, string pComment,
                                 string pRelaySeq, string pRelayName, string pICToggleTime, string pRefMac, string pRelayUseFlag, string pScheduleRelayUseFlag, string pPowerMode, string pRegisterMode, string pProcServer)
        {
            position = pPosition;
            CreateTime = pCreateTime;
            Addr = pAddr;
            ControllerName = pControllerName;
            macAddress = pMac;
            DayOfWeek = pDayOfWeek;
            ActionTime = pActionTime;
            RelayType = pRelayType;
            RelayState = Common.FuncMath.ValBool(pRelayState);
            RelayNums = pRelayNums;

            Comment = pComment;
            RelaySeq = Common.FuncMath.Vali(pRelaySeq);
            RelayName = pRelayName;
            ICToggleTime = Common.FuncMath.Vali(pICToggleTime);
            RefMac = pRefMac;
            RelayUseFlag = Common.FuncMath.ValBool(pRelayUseFlag);
            ScheduleRelayUseFlag = Common.FuncMath.ValBool(pScheduleRelayUseFlag);
            procServer = Common.FuncMath.ValBool(pProcServer);
            

            // When the server handles the relay, PowerMode comes from combining the parsed power
            // value with RelaySeq; otherwise the power string is converted to a bool directly.
            if (procServer == true)
            {
                // An empty power string gives PowerMode false without any parsing.
                if (pPowerMode != string.Empty)
                {

                    var result = Common.FuncMath.Vali(pPowerMode);

                    // The combined value comes from FuncBinary.IntFromIntSeq, with the parsed
                    // power value and this entry's RelaySeq as inputs.
                    int final = Common.FuncBinary.IntFromIntSeq(result, RelaySeq);

                    // NC relays and any relay with a positive toggle time use the value as is, NO
                    // relays invert it, and any other RelayType leaves PowerMode at its default of
                    // false.
                    if (RelayType == "NC" || ICToggleTime > 0)
                    {
                        PowerMode = Common.FuncMath.ValBool(final);
                    }
                    else if (RelayType == "NO")
                    {
                        PowerMode = !Common.FuncMath.ValBool(final);
                    }
                }
                else
                {
                    PowerMode = false;
                }
            }
            else
            {
                // Without server processing the raw power string goes straight through ValBool,
                // and RelaySeq is not involved.
                PowerMode = Common.FuncMath.ValBool(pPowerMode);
            }
            registerMode = Common.FuncMath.ValBool(pRegisterMode);
        }

        /// <summary>
        /// Returns Comment unchanged, so the label is null when no comment was given.
        /// </summary>
        public override string ToString()
        {
            return Comment;
        }
    }

    /// <summary>
    /// A schedule for an RS-485 unit: the target unit and register command, an optional reference
    /// condition on another MAC, and purpose and state descriptions looked up by unit type.
    /// </summary>
    public class NodeScheduleUnit485 : Java.Lang.Object
    {
        public int position { get; set; }
        public string CreateTime { get; set; }
        public string Addr { get; set; }
        public string ControllerName { get; set; }
        public string macAddress { get; set; }
        public string DayOfWeek { get; set; }
        public string ActionTime { get; set; }

        public string schedule_ref_mac_address = string.Empty;
        /// <summary>
        /// The address view is bits 24–31 of schedule_ref_info. For example, 0x01030010 gives
        /// address 1, function 3 and start address 16. The mask keeps the result within 0–255 even
        /// when the top bit makes the int negative.
        /// </summary>
        public int schedule_ref_info;         // eSCHEDULE_REF_SENSOR  - Address (1byte) / Function (1 byte) / Start Address (2 byte)
                                              // eSCHEDULE_REF_SENSOR_NEW  - Sensor type (1byte) / Device Num (2 byte)
        public int schedule_ref_info_address { get { return (schedule_ref_info >> 24) & 0xFF; } set { schedule_ref_info = (value << 24) | (schedule_ref_info_function << 16) | schedule_ref_info_start_address; } }
        /// <summary>
        /// The function view is bits 16–23. The setter rebuilds the whole int from the current
        /// address and start address, so value must fit in 8 bits or it spills into the address
        /// byte.
        /// </summary>
        public int schedule_ref_info_function { get { return (schedule_ref_info >> 16) & 0xFF; } set { schedule_ref_info = (schedule_ref_info_address << 24) | (value << 16) | schedule_ref_info_start_address; } }
        /// <summary>
        /// The start address view is the low 16 bits. The setter ORs value in unmasked, so the
        /// layout holds only for values from 0 to 0xFFFF.
        /// </summary>
        public int schedule_ref_info_start_address { get { return schedule_ref_info & 0xFFFF; } set { schedule_ref_info = (schedule_ref_info_address << 24) | (schedule_ref_info_function << 16) | value; } }

        /// <summary>
        /// sensorType reads and writes the same bits 16–23 as schedule_ref_info_function, so
        /// setting one changes the other.
        /// </summary>
        public int schedule_ref_info_sensorType { get { return (schedule_ref_info >> 16) & 0xFF; } set { schedule_ref_info = (schedule_ref_info_address << 24) | (value << 16) | schedule_ref_info_sensorNum; } }
        /// <summary>
        /// sensorNum shares the low 16 bits with schedule_ref_info_start_address and has the same
        /// setter, so the two are interchangeable.
        /// </summary>
        public int schedule_ref_info_sensorNum { get { return schedule_ref_info & 0xFFFF; } set { schedule_ref_info = (schedule_ref_info_address << 24) | (schedule_ref_info_function << 16) | value; } }

        public int schedule_ref_value;
        public int schedule_ref_over = 2;

        public string unitTypeKey;
        public string unitTypeName;
        public eUnitType eUnitType;
        public int unitAddress;
        public string unitName = string.Empty;
        public int unitFunc;
        public int unitReqRegAddr;
        /// <summary>
        /// The start address views split unitReqRegAddr into a high and a low byte: 0x1234 gives Hi
        /// 0x12 and Lo 0x34, and setting Hi to 0x56 gives 0x5634. Hi is not masked, so any bits
        /// above 8 stay in it.
        /// </summary>
        public int StartAddressHi { get { return unitReqRegAddr >> 8; } set { unitReqRegAddr = (value << 8) | StartAddressLo; } }
        public int StartAddressLo { get { return unitReqRegAddr & 0xFF; } set { unitReqRegAddr = (StartAddressHi << 8) | value; } }

        public int unitRegAddr;
        public string unitRegVal;
        /// <summary>
        /// The register value is kept as a string; this view parses it through ToInt and writes
        /// back its decimal text, so setting 1281 stores "1281".
        /// </summary>
        public int regVal { get { return ExternalMethod.ToInt(unitRegVal); } set { unitRegVal = value + ""; } }

        /// <summary>
        /// The keep and method values split regVal into a high part and a low byte: "1281", which
        /// is 0x0501, gives keep 5 and method 1. Each setter goes through regVal, so unitRegVal
        /// stays the single source.
        /// </summary>
        public int RegKeepValue { get { int val = ExternalMethod.ToInt(unitRegVal); return val >> 8; } set { regVal = (value << 8) | RegMethodValue; } }
        public int RegMethodValue { get { int val = ExternalMethod.ToInt(unitRegVal); return (val) & 0xFF; } set { regVal = (RegKeepValue << 8) | value; } }

        /// <summary>
        /// The on and off keep values are a second pair of names over the same two parts as
        /// RegKeepValue and RegMethodValue; writing either pair changes the other.
        /// </summary>
        public int RegOnKeepValue { get { int val = ExternalMethod.ToInt(unitRegVal); return val >> 8; } set { regVal = (value << 8) | RegOffKeepValue; } }
        public int RegOffKeepValue { get { int val = ExternalMethod.ToInt(unitRegVal); return (val) & 0xFF; } set { regVal = (RegOnKeepValue << 8) | value; } }

        public string ScheduleKey = string.Empty;
        public string RefMac { get; set; }
        public string refMacNeedState = "0";
        public bool RelayUseFlag { get; set; }
        public bool ScheduleRelayUseFlag { get; set; }
        public string Comment { get; set; }

        public int waitTime;
        public int nextCommand;


        public string purpose = string.Empty;
        public NodeCode nodeCodePurpose = new NodeCode();

        public string unitStateDescription = string.Empty;
        public int unitWaitTime;
        public int unitCorrection;

        public NodeCode nodeStateDescription = new NodeCode();

        public string stateOnDesc = "ON";
        public string stateOFFDesc = "OFF";
        public bool useConfirm = true;
        public bool useManager = false;              // 2022-04-18 사용자 관리 체크        
        public string unitVersion = null;
        public double unitVersion_f = 0;

        public PelteLin.SubActivity.Unit485.ScheduleUnitDataAdapterViewHolder2 deviceViewHolder = null;

        /// <summary>
        /// All fields are filled in order inside one try block. If anything throws, for example
        /// Enum.Parse on an unknown or null type key, the exception is logged and every later field
        /// keeps its initializer or default.
        /// </summary>
        public NodeScheduleUnit485(int pPosition, string pCreateTime, string pControllerName, string pMac, string pDayOfWeek, string pActionTime, string pScheduleKey, string pSchedule_ref_mac_address, int pSchedule_ref_info, int pSchedule_ref_value, int pSchedule_ref_over, string pUnitTypeKey, string pUnitTypeName,
                                  string pUnitAddress, string pFunc, string pReqRegAddr, string pRegAddr, string pRegVal, string pUnitName, string pScheduleRelayUseFlag, string pComment, string pRefMac, string pRefMacNeedstate, int pUnitWaitTime, string pPurpose, string pUnitsStateDesc, string pOnDesc, string pOffDesc, string pExDesc, string pUnitCorrectionValue, string pUseConfirm, string pUseManager, string pUnitVer)
        {
            try
            {
                position = pPosition;
                CreateTime = pCreateTime;
                ControllerName = pControllerName;
                macAddress = pMac;
                DayOfWeek = pDayOfWeek;
                ActionTime = pActionTime;
                Comment = pComment;

                ScheduleKey = pScheduleKey;

                schedule_ref_mac_address = pSchedule_ref_mac_address;
                schedule_ref_info = pSchedule_ref_info;
                schedule_ref_value = pSchedule_ref_value;
                schedule_ref_over = pSchedule_ref_over;


                unitTypeKey = pUnitTypeKey;
                unitTypeName = pUnitTypeName;
                // Enum.Parse is case-sensitive and throws on a name eUnitType does not define. An
                // empty key skips parsing, so eUnitType stays at its default value.
                if (unitTypeKey != string.Empty)
                    eUnitType = (eUnitType)System.Enum.Parse(typeof(eUnitType), unitTypeKey);

                unitAddress = Common.FuncMath.Vali(pUnitAddress);
                unitName = pUnitName;
                unitFunc = Common.FuncMath.Vali(pFunc);
                unitReqRegAddr = Common.FuncMath.Vali(pReqRegAddr);
                unitRegAddr = Common.FuncMath.Vali(pRegAddr);
                unitRegVal = pRegVal;

                RefMac = pRefMac;
                ScheduleRelayUseFlag = Common.FuncMath.ValBool(pScheduleRelayUseFlag);

                refMacNeedState = pRefMacNeedstate;
                unitWaitTime = pUnitWaitTime;

                purpose = pPurpose;

                // The candidate purpose list depends on the unit type; RM_30L has its own list.
                // For any type not handled by the switch, the list stays empty and the lookup
                // below finds nothing.
                List<NodeCode> listPurpose = new List<NodeCode>();
                switch (this.eUnitType)
                {
                    case eUnitType.RM_30L:
                        listPurpose = Common.FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION_RM_30L, false);
                        break;

                    case eUnitType.RELAY_CONTROL:
                    case eUnitType.MC_220:
                    case eUnitType.RM_5C2:
                        listPurpose = Common.FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION, false);
                        break;

                    case eUnitType.MOTOR:
                    case eUnitType.AIRCONDITIONER:
                    case eUnitType.DOOR_LOCK:
                    case eUnitType.MOTOR_AC_KDU100:
                    case eUnitType.LIGHTING_AURORA_KD1000:
                        listPurpose = Common.FuncDictionary.InfoCodeList(eCodeType.MOTOR_ACTION, false);
                        break;
                }

                // Find returns the first entry whose Key matches purpose, so a duplicate key
                // resolves to the earlier entry. The instance stores a DeepCopy of that entry
                // instead of the list element, and keeps the empty NodeCode when there is no
                // match.
                var pTmpNode = listPurpose.Find(n => n.Key == purpose);
                if (pTmpNode != null)
                    nodeCodePurpose = pTmpNode.DeepCopy();

                unitStateDescription = pUnitsStateDesc;

                // Unlike the purpose lookup, the state description uses the single UNIT_STATE_DESC
                // code type for every unit type.
                nodeStateDescription = Common.FuncDictionary.InfoCode(eCodeType.UNIT_STATE_DESC, unitStateDescription);


                stateOnDesc = pOnDesc;
                stateOFFDesc = pOffDesc;

                unitCorrection = ExternalMethod.ToInt(pUnitCorrectionValue);
                // Only an exact uppercase "Y" enables either flag; "y", "1" or empty all give
                // false.
                useConfirm = pUseConfirm == "Y" ? true : false;
                useManager = pUseManager == "Y" ? true : false;                  // 2022-04-18 사용자 관리 체크
                unitVersion = pUnitVer;
                // The version string is kept as given, and a numeric copy is made through
                // ValDouble so versions can be compared as numbers.
                unitVersion_f = Common.FuncMath.ValDouble(unitVersion);
            }
            catch (System.Exception ex)
            {
                Common.FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Joins the comment and unit name, so Comment "Morning" and unitName "Fan" give "Morning -
        /// Fan"; string.Format renders a null argument as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", Comment, unitName);
        }
    }

    /// <summary>
    /// A store record holding the address, name, phone and device counts, plus two identifier
    /// strings stored as given.
    /// </summary>
    public class NodeStore : Java.Lang.Object
    {
        public int position { get; set; }
        public string store_id { get; set; }
        public string store_addr { get; set; }
        public string store_name { get; set; }
        public int mac_count { get; set; }
        public int cctv_count { get; set; }
        public string txnTime { get; set; }
        public string phone { get; set; }
        public string user_id_crct = string.Empty;
        public string store_id_crct = string.Empty;

        public NodeStore()
        {

        }

        /// <summary>
        /// Both counts arrive as strings and go through FuncMath.Vali. txnTime and phone are not
        /// set here and stay null.
        /// </summary>
        public NodeStore(int pPosition, string pStoreAddr, string pStoreID, string pStoreName, string pMacCount, string pCCTVCount, string puserIDCRCT, string pStoreIDCRCT)
        {
            position = pPosition;
            store_id = pStoreID;
            store_addr = pStoreAddr;
            store_name = pStoreName;
            mac_count = Common.FuncMath.Vali(pMacCount);
            cctv_count = Common.FuncMath.Vali(pCCTVCount);
            user_id_crct = puserIDCRCT;
            store_id_crct = pStoreIDCRCT;

        }
        public override string ToString()
        {
            return store_name;
        }
    }

    public class NodeStoreCCTV : Java.Lang.Object
    {
        public int addr { get; set; }
        public string storeID { get; set; }
        public int cctvSEQ { get; set; }

        public string cctvAddress = string.Empty;
        public string cctvName = string.Empty;
        public string cctvComments = string.Empty;
        public string cctvURL = string.Empty;
        public string commandURL = string.Empty;
        public string cctvUserID = string.Empty;
        public string cctvUserPassword = string.Empty;

        public string commandAddress = string.Empty;
        public string commandLeft = string.Empty;
        public string commandRight = string.Empty;
        public string commandDown = string.Empty;
        public string commandUp = string.Empty;

        public string commandLeftStop = string.Empty;
        public string commandRightStop = string.Empty;
        public string commandDownStop = string.Empty;
        public string commandUpStop = string.Empty;
        public string cctvType = string.Empty;

        public bool Loading = true;

        public NodeStoreCCTV()
        {

        }
        /// <summary>
        /// The parameter order does not follow the field layout: the URL, address and type come
        /// before the credentials and name, and Up comes before Down. Callers must match this
        /// signature exactly.
        /// </summary>
        public NodeStoreCCTV(string pAddr, string pStoreID, string pCCTVSeq, string pCCTVURL, string pCCTVAddress, string pCCTVType, string pCCTVUserID, string pCCTVUserPassword, string pCCTVName, string pComments, string pCmdURL, string pCmdAddress, string pCmdLeft, string pCmdRight, string pCmdUP, string pCmdDown, string pCmdLeftStop, string pCmdRightStop, string pCmdUPStop, string pCmdDownStop)
        {
            // addr and cctvSEQ are the only values converted to ints; every URL, credential and
            // pan/tilt command string is stored as given.
            addr = Common.FuncMath.Vali(pAddr);
            storeID = pStoreID;
            cctvSEQ = Common.FuncMath.Vali(pCCTVSeq);
            cctvName = pCCTVName;
            cctvComments = pComments;
            cctvUserID = pCCTVUserID;
            cctvUserPassword = pCCTVUserPassword;
            cctvType = pCCTVType;
            cctvURL = pCCTVURL;
            cctvAddress = pCCTVAddress;

            commandURL = pCmdURL;
            commandAddress = pCmdAddress;
            commandLeft = pCmdLeft;
            commandRight = pCmdRight;
            commandUp = pCmdUP;
            commandDown = pCmdDown;
            commandLeftStop = pCmdLeftStop;
            commandRightStop = pCmdRightStop;
            commandUpStop = pCmdUPStop;
            commandDownStop = pCmdDownStop;

            // Loading already starts as true from its initializer and is set to true again here.
            Loading = true;
        }

    }

    /// <summary>
    /// A plain position plus key/subkey holder. Unlike the other records it does not derive from
    /// Java.Lang.Object.
    /// </summary>
    public class NodeTest
    {
        public int position;
        public string Key { get; set; }
        public string SubKey { get; set; }

        public NodeTest(int pPosition, string pkey, string pSubkey)
        {
            position = pPosition;
            Key = pkey;
            SubKey = pSubkey;
        }
    }
}
