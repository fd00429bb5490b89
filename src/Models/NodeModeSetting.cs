/*
 * Describes one event-mode rule for a gateway: when and how often it runs, a trigger condition on
 * one unit, an action on another unit, and its alarm and audience settings. The constructor parses
 * string columns and resolves the condition and action units by searching
 * BeanFactory.Current.listNodeUnit for the gateway's MAC address and the parsed unit numbers. It
 * packs the trigger and action registers into two ints. orderValue2 and actionValue2 are each read
 * and written through several bit-field properties, whose setters rebuild the whole int from the
 * other fields' current values. actionKey depends on nodeUnitAction, so it yields a meaningful key
 * only after the constructor has resolved that unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelteLin.Common;

namespace PelteLin.Models
{
    public class NodeModeSetting : Java.Lang.Object
    {
        public int position;
        public string createTime                { get; set; }
        public string actionName  = string.Empty;
        public string macAddress                { get; set; }
        public string eventKey                  = "";

        public bool isUse;
        public string scheduleType = string.Empty;

        public int eventGroupID;
        public string eventGroupSection = "";

        public string startTime                 = string.Empty; 
        public string endTime                   = string.Empty;

        public bool isAlarmOnly;
        public string manager                   = string.Empty;
        public string setup                     = string.Empty;
        /// <summary>
        /// Reads "N" or an empty string as false and any other text, such as "Y", as true; the
        /// setter stores "Y" or "N".
        /// </summary>
        public bool isManager {
            get
            {
                if (manager == "N" || manager == "")
                    return false;
                else
                    return true;
            }
            set { manager = (value == true) ? "Y" : "N"; }
        }
        /// <summary>
        /// Same rule as isManager, applied to setup.
        /// </summary>
        public bool isSetup
        {
            get
            {
                if (setup == "N" || setup == "")
                    return false;
                else
                    return true;
            }
            set { setup = (value == true) ? "Y" : "N"; }
        }

        /// <summary>
        /// The day-of-week bit mask; dayOfWeekBin is its text form with the lowest bit first.
        /// </summary>
        public int dayOfWeek;
        /// <summary>
        /// The getter reverses the eight-digit binary text so that character i is bit i: 5 gives
        /// "00000101", which reverses to "10100000". The setter undoes this by padding on the
        /// right, reversing and parsing, so "101" sets 5. Round trips are exact for masks from 0 to
        /// 255.
        /// </summary>
        public string dayOfWeekBin
        {
            get
            {
                string bin = System.Convert.ToString(this.dayOfWeek, 2);
                string strResult = new string(bin.PadLeft(8, '0').Reverse().ToArray());
                return strResult;
            }
            set
            {
                string bin = value.PadRight(8,'0');
                string strResult = new string(bin.Reverse().ToArray());
                this.dayOfWeek = System.Convert.ToInt16(strResult, 2);
            }
        }
        
        public int cycleMinute;

        #region OrderInfo Property
        
        public Const.eUnitDivision eConditionUnitDivision;
        public Const.eScheduleConditionType eConditionType;
        public int orderNum;
        public int orderValue;
        public int orderValue2; //orderRegValue(2Byte / unitType(8bit) + OrderRegisteraddr(8bit))
        public int newOrderRegAddr;
        public int newOrderRegLength = 1;
        public int newOrderRegValue;

        /// <summary>
        /// The getter returns bits 16 to 31 of orderValue2, except that 0xffff defers to
        /// newOrderRegAddr. The setter puts the value in the top half and keeps the current low 16
        /// bits: with orderRegValue 0x0030, setting 0x0102 gives orderValue2 0x01020030, which
        /// reads back as orderRegAddr 1 and orderOperationMethod 2.
        /// </summary>
        public int orderRegAddr2Byte
        {
            get
            {
                int temp = (this.orderValue2 >> 16) & 0xffff;
                if (temp >= 0xffff)
                    return this.newOrderRegAddr;
                else
                    return temp;
            }
            set
            {
                this.orderValue2 = (value << 16 | this.orderRegValue);
            }
        }

        /// <summary>
        /// The top byte of orderValue2; the setter keeps orderOperationMethod and orderRegValue
        /// from the current value.
        /// </summary>
        public int orderRegAddr
        {
            get
            {
                return (this.orderValue2 >> 24) & 0xff;
            }
            set
            {
                this.orderValue2 = (value << 24 | this.orderOperationMethod << 16 | this.orderRegValue);
            }
        }
        /// <summary>
        /// Bits 16 to 23. It has no setter, so it changes only through orderRegAddr2Byte,
        /// orderRegAddr's rebuild, or a direct write of orderValue2.
        /// </summary>
        public int orderOperationMethod
        {
            get
            {
                return (this.orderValue2 >> 16) & 0xff;
            }
        }

        /// <summary>
        /// The low 16 bits of orderValue2. The setter also records the value in newOrderRegValue
        /// and rebuilds the int from the current top two bytes. It ORs the value in unmasked, so it
        /// expects 0 to 0xffff.
        /// </summary>
        public int orderRegValue
        {
            get
            { 
                return (this.orderValue2) & 0xffff; //0x00|0000 0000|0000 0000
            }
            set
            {
                this.newOrderRegValue = value;
                this.orderValue2 = (this.orderRegAddr << 24 | this.orderOperationMethod << 16 | value);
            }
        }


        public Const.eComparisonCondtion inequaltySign;
        public int orderKeepSecond;

        #endregion

        //이벤트 동작정보
        #region ActionInfo 

        public Const.eScheduleActionType eActionType;
        public int actionNum;

        /// <summary>
        /// Maps the stored action back to a code key according to the unit type of nodeUnitAction.
        /// Motor units, and relay units whose address is a toggle or button type, match a code
        /// whose codeValue is actionRegAddr1 and whose codeValue2 is actionRegValue1; keep-time
        /// relay addresses match on codeValue alone. IR returns actionNum and a plain RELAY returns
        /// actionValue. Unlisted unit types and unlisted relay address types give an empty string.
        /// </summary>
        public string actionKey
        {
            get
            {
                try
                {
                    switch (this.nodeUnitAction.eUnitType)
                    {
                        case Const.eUnitType.MOTOR_CONTROL:
                        case Const.eUnitType.MOTOR_MTC485_DC:
                        case Const.eUnitType.MOTOR_MTC485_AC:
                        case Const.eUnitType.MT_5AC:
                        case Const.eUnitType.MT_5DC:
                            // Find returns null when no code matches, so reading Key throws; the
                            // catch below logs it and the getter returns "". The same holds for
                            // the other Find(...).Key lookups here.
                            List<NodeCode> listMotorCode = FuncDictionary.InfoCodeList(Const.eCodeType.MOTOR_ACTION_AUTO, false);
                            return listMotorCode.Find(n => n.codeValue == this.actionRegAddr1.ToString() && n.codeValue2 == this.actionRegValue1.ToString()).Key;

                        case Const.eUnitType.RELAY_CONTROL:
                        case Const.eUnitType.RM_30L:
                        case Const.eUnitType.MC_220:
                            List<NodeCode> listRelayCode = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION_AUTO, false);

                            // actionRegAddr1 is only the low byte of the 16-bit action address:
                            // for address 513 (0x0201) it is 1, so the comparisons use "1".
                            Const.eValdanorRelayRegAddr relayRegAddr = ExternalMethod.ParseEnum<Const.eValdanorRelayRegAddr>(this.actionRegAddr1);

                            string keyvalue = string.Empty;
                            switch (relayRegAddr)
                            {
                                case Const.eValdanorRelayRegAddr.TOGGLE:
                                case Const.eValdanorRelayRegAddr.BUTTON_100MS:
                                case Const.eValdanorRelayRegAddr.BUTTON_SEC:
                                case Const.eValdanorRelayRegAddr.BUTTON_MIN:
                                case Const.eValdanorRelayRegAddr.BUTTON_10SEC:
                                    keyvalue = listRelayCode.Find(n => n.codeValue == this.actionRegAddr1.ToString() && n.codeValue2 == this.actionRegValue1.ToString()).Key;
                                    break;
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC_100MS:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC_MIN:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC_10SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS_SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS_MIN:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS_10SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN_SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN_100MS:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN_10SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC_SEC:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC_100MS:
                                case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC_MIN:
                                    keyvalue = listRelayCode.Find(n => n.codeValue == this.actionRegAddr1.ToString()).Key;
                                    break;
                                default:
                                    break;
                            }
                            return keyvalue;

                        case Const.eUnitType.RM_5C2:
                            // For RM_5C2, the unit's start address picks the lookup. Address 1
                            // prefers a code in the "SAMETIME" group, falls back to any code with
                            // the same address and value, and returns "" when neither exists.
                            // Addresses 256 and 512 use the plain match, and any other address
                            // breaks out and ends with "".
                            switch (this.nodeUnitAction.req_start_address)
                            {
                                case 1:
                                    List<NodeCode> listRelay5C2Code = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION_AUTO, false);
                                    NodeCode addrinfo = listRelay5C2Code.Find(n => (n.codeValue == this.actionRegAddr1.ToString()) && (n.codeValue2 == this.actionRegValue1.ToString()) && n.groupType == "SAMETIME");
                                    if (addrinfo == null) addrinfo = listRelay5C2Code.Find(n => n.codeValue == this.actionRegAddr1.ToString() && n.codeValue2 == this.actionRegValue1.ToString());
                                    if (addrinfo == null) return "";
                                    return addrinfo.Key;
                                case 256:
                                case 512:
                                    List<NodeCode> listRelay5C2ToggleCode = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION_AUTO, false);
                                    return listRelay5C2ToggleCode.Find(n => n.codeValue == this.actionRegAddr1.ToString() && n.codeValue2 == this.actionRegValue1.ToString()).Key;
                            }
                            break;
                        case Const.eUnitType.IR:
                            return this.actionNum.ToString();
                        case Const.eUnitType.RELAY:
                            // A plain relay's state key is its state value (AutoAdd2 getUnitActionList).
                            return this.actionValue.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // A null nodeUnitAction, which the constructor leaves when its search finds no
                    // unit, also lands here, so the result is "" rather than an exception.
                    FuncLog.LogWrite(ex);
                }
                return "";
            }
        }

        public int actionValue;
        public int actionValue2; //actionRegValue2Byte(16비트 ActionRegValue)+(regValue2(8비트)+regValue1(8비트)))
        public int newActionRegLength;

        /// <summary>
        /// The top 16 bits of actionValue2, holding both address bytes. The setter keeps the two
        /// value bytes: with actionRegValue2 3 and actionRegValue1 4, setting 0x0201 gives
        /// actionValue2 0x02010304.
        /// </summary>
        public int actionRegAddr2Byte
        {
            get
            {
                return (this.actionValue2 >> 16) & 0xffff;
            }
            set
            {
                this.actionValue2 = (value << 16 | this.actionRegValue2 << 8 | this.actionRegValue1);
            }
        }

        /// <summary>
        /// The top byte, bits 24 to 31; the setter rebuilds the int from the current values of the
        /// other three bytes.
        /// </summary>
        public int actionRegAddr2
        {
            get
            {
                return (this.actionValue2 >> 24) & 0xff;
            }
            set
            {
                this.actionValue2 = (value << 24 | this.actionRegAddr1 << 16 | this.actionRegValue2 << 8 | this.actionRegValue1);
            }
        }

        /// <summary>
        /// Bits 16 to 23, the low byte of actionRegAddr2Byte; the setter keeps the other three
        /// bytes.
        /// </summary>
        public int actionRegAddr1
        {
            get
            {
                return (this.actionValue2 >> 16) & 0xff; //==>수정전 8bit
            }
            set
            {
                this.actionValue2 = (this.actionRegAddr2 << 24 | value << 16 | this.actionRegValue2 << 8 | this.actionRegValue1);
            }
        }
        
        
        /// <summary>
        /// The low 16 bits, holding both value bytes. The setter keeps both address bytes and ORs
        /// the value in unmasked, so it expects 0 to 0xffff.
        /// </summary>
        public int actionRegValue2Byte
        {
            get
            {
                return (this.actionValue2) & 0xffff;
            }
            set
            {
                this.actionValue2 = (this.actionRegAddr2 << 24 | this.actionRegAddr1 << 16 | value);
            }
        }


        /// <summary>
        /// Bits 8 to 15; the setter keeps the other three bytes.
        /// </summary>
        public int actionRegValue2
        {
            get
            {
                return (this.actionValue2 >> 8) & 0xff;
            }
            set
            {
                this.actionValue2 = (this.actionRegAddr2 << 24 | this.actionRegAddr1 << 16 | value << 8 |this.actionRegValue1);
            }
        }
        
        

        /// <summary>
        /// Bits 0 to 7. Like the other byte setters it expects 0 to 255, since a larger value is
        /// not masked and overlaps the next byte.
        /// </summary>
        public int actionRegValue1
        {
            get
            {
                return (this.actionValue2) & 0xff;
            }
            set
            {
                this.actionValue2 = (this.actionRegAddr2 << 24 | this.actionRegAddr1 << 16 | this.actionRegValue2 << 8 |value);
            }
        }

        public int newActionRegValue;

        
        public bool isAlarm;
        public bool isSiren;
        public string comment = string.Empty;
        
        public string groupID = string.Empty;
        public string cctvID = string.Empty;
        public string alarmTarget = string.Empty;
        #endregion

        /// <summary>
        /// These start as empty units, but the constructor replaces them with null when a search
        /// finds no matching unit, so code reading them must allow for null.
        /// </summary>
        public NodeUnit nodeUnitCondition = new NodeUnit();
        public NodeUnit nodeUnitAction = new NodeUnit();
        public NodeGateway nodeGateway = new NodeGateway();

        public NodeModeSetting()
        {
        }

        /// <summary>
        /// 이벤트 모드 설정 생성자
        /// </summary>
        /// <param name="pPosition">리스트 번호</param>
        /// <param name="pCreateTime">생성시각</param>
        /// <param name="pActionname">동작명</param>
        /// <param name="pMac">게이트웨이 맥어드레스</param>
        /// <param name="pScheduleKey">일정 고유번호(신규 예약번호)</param>
        /// <param name="pUseFlag">사용여부</param>
        /// <param name="pDayOfWeek">요일(BIT)</param>
        /// <param name="pStartTime">시작시간(HHMM)</param>
        /// <param name="pEndTime">종료시간(HHMM)</param>
        /// <param name="pCycleMin">주기(분)</param>
        /// <param name="pOrderType">명령어</param>
        /// <param name="pOrderNum">명령어(세부번호)</param>
        /// <param name="pOrderValue">주기(분)</param>
        /// <param name="pOrderValue2">트리거명령</param>
        /// <param name="pOrderRegAddr">트리거명령 2Byte</param>
        /// <param name="pOrderRegLength">트리거 데이터길이</param>
        /// <param name="pOrderRegValue">트리거 데이터값</param>
        /// <param name="pInequaltySign">트리거 비교조건</param>
        /// <param name="pOrderKepSecond">지속시간(초)</param>
        /// <param name="pActionType">1. 이벤트동작(register)</param>
        /// <param name="pActionNum">2. 장치</param>
        /// <param name="pActionValue">3.액션동작:이벤트실행</param>
        /// <param name="pActionValue2">4.액션동작:이벤트실행</param>
        /// <param name="pActionRegAddr">5. 이벤트 액션 동작 REG ADDRESS</param>
        /// <param name="pActionRegLength">6. 이벤트 Length 3</param>
        /// <param name="pActionRegValue">7. 이벤트 액션 동작 REG VALUE</param>
        /// <param name="pAlarmFlag">알리미 사용여부</param>
        /// <param name="pSirenFlag">사이렌 사용여부</param>
        /// <param name="pAlarmOnly">상태 -출력 사용 여부</param>
        /// <param name="pComment">주석</param>
        /// <param name="pManager">매니저 여부</param>
        /// <param name="pSetup">설치자 여부</param>
        /// <param name="pGroupID">이벤트 동작 그룹ID</param>
        /// <param name="pCCTVID">cctv영상</param>
        /// <param name="pScheduleType">일정포맷</param>
        /// <param name="pAlarmTarget">문자(1체크),전화(2체크)</param>
        public NodeModeSetting(int pPosition, string pCreateTime, string pActionname, string pMac, string pScheduleKey, string pUseFlag, string pDayOfWeek, string pStartTime, string pEndTime, string pCycleMin, string pOrderType, string pOrderNum, string pOrderValue, string pOrderValue2, string pOrderRegAddr, string pOrderRegLength, string pOrderRegValue, string pInequaltySign, string pOrderKepSecond, string pActionType, string pActionNum, string pActionValue, string pActionValue2, string pActionRegAddr, string pActionRegLength, string pActionRegValue, string pAlarmFlag, string pSirenFlag, string pAlarmOnly, string pComment, string pManager, string pSetup, string pGroupID, string pCCTVID, string pScheduleType, string pAlarmTarget, string pEventGroupID, string pEventGroupSection)
        {
            try
            {
                this.position = pPosition;
                this.createTime = pCreateTime;
                this.actionName = pActionname;
                this.macAddress = pMac;
                this.eventKey = pScheduleKey;
                this.eventGroupID = pEventGroupID.ToInt();
                this.eventGroupSection = pEventGroupSection;
                this.isUse = pUseFlag.ToBool();
                this.isAlarmOnly = pAlarmOnly.ToBool();

                this.dayOfWeek = pDayOfWeek.ToInt();
                // Times are left-padded to four digits, so "930" becomes "0930".
                this.startTime = pStartTime.PadLeft(4,'0');
                this.endTime = pEndTime.PadLeft(4, '0');
                this.cycleMinute = pCycleMin.ToInt();
                
                //orderinfo
                //트리거 제어명령을 앞에서 받기때문에 우선 enum 을 변환해 둔다..
                this.eConditionType = (Const.eScheduleConditionType)Enum.ToObject(typeof(Const.eScheduleConditionType), pOrderType.ToInt());
                //트리거대상(제어명령)
                this.orderNum = Const.getOrderUnitNum2IO(this.eConditionType, pOrderNum.ToInt());

                // Each condition type searches the loaded units by this gateway's MAC, a unit type
                // or location, and a unit_id equal to orderNum as text. When nothing matches, Find
                // returns null and nodeUnitCondition becomes null. A type not listed here keeps
                // the initializer's empty NodeUnit and leaves eConditionUnitDivision at its
                // default.
                switch (this.eConditionType)
                {
                    case Const.eScheduleConditionType.None:
                        this.nodeUnitCondition = new NodeUnit();
                        break;
                    case Const.eScheduleConditionType.Sensor:
                        this.eConditionUnitDivision = Const.eUnitDivision.Sensor;
                        this.nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n =>
                               n.mac_address == this.macAddress &&
                               n.eUnitType == Const.eUnitType.SENSOR &&
                               n.unit_id == this.orderNum.ToString()
                        );
                        break;
                    case Const.eScheduleConditionType.Relay:
                        this.eConditionUnitDivision = Const.eUnitDivision.Action;
                        this.nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n =>
                              n.mac_address == this.macAddress &&
                              n.eUnitType == Const.eUnitType.RELAY &&
                              n.unit_id == this.orderNum.ToString()
                        );
                        break;
                    case Const.eScheduleConditionType.Tempertrue:
                    case Const.eScheduleConditionType.Humidity:
                    case Const.eScheduleConditionType.WaterLevel:
                        this.eConditionUnitDivision = Const.eUnitDivision.Sensor;
                        this.nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n =>
                            n.mac_address == this.macAddress &&
                            n.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR &&
                            n.unit_id == this.orderNum.ToString()
                        );
                        break;
                    case Const.eScheduleConditionType.Unit485:
                        this.nodeUnitCondition = BeanFactory.Current.listNodeUnit.Find(n =>
                            n.mac_address == this.macAddress &&
                            n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                            n.unit_id == this.orderNum.ToString()
                        );
                        // A Unit485 condition counts as an Action division when its unit_type is
                        // listed as ACTION or ACTION_ONLY. Otherwise it counts as a Sensor. If
                        // nodeUnitCondition is null, it counts as a Sensor.
                        List<NodeCode> listActionUnitType = BeanFactory.Info.listCode.Where(i =>
                            i.codeType == Const.eCodeType.UNIT_TYPE.ToString() &&
                            (i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString() || i.codeValue2 == "ACTION_ONLY")
                        ).ToList();
                        // Compares the condition unit's unit_type with each action code's
                        // codeValue; a single match is enough to make the division Action.
                        List<NodeCode> listcode = (from n in listActionUnitType where this.nodeUnitCondition != null && n.codeValue == this.nodeUnitCondition.unit_type select n).ToList<NodeCode>();
                        if (listcode.Count > 0) this.eConditionUnitDivision = Const.eUnitDivision.Action;
                        else this.eConditionUnitDivision = Const.eUnitDivision.Sensor;
                        break;

                }

                this.orderValue = pOrderValue.ToInt();

                // The address goes in first while orderValue2 is still zero, so the top half holds
                // it. The orderRegValue setter then rebuilds the int from that top half and adds
                // the value in the low 16 bits: address 0x0102 with value 0x30 gives 0x01020030.
                // newOrderRegAddr keeps the plain address for the getter's 0xffff case.
                this.orderRegAddr2Byte = pOrderRegAddr.ToInt();
                this.newOrderRegAddr = pOrderRegAddr.ToInt();
                this.newOrderRegLength = pOrderRegLength.ToInt();
                this.orderRegValue = pOrderRegValue.ToInt();
                this.newOrderRegValue = pOrderRegValue.ToInt();

               
                this.inequaltySign = (Const.eComparisonCondtion)Enum.ToObject(typeof(Const.eComparisonCondtion), pInequaltySign.ToInt());
                this.orderKeepSecond = pOrderKepSecond.ToInt();

                this.actionNum = pActionNum.ToInt();
                this.actionValue = pActionValue.ToInt();
                // The action address likewise fills the top 16 bits first, and actionRegValue2Byte
                // then adds the low 16 bits while keeping both address bytes. This packing must be
                // in place before actionKey is read, since actionKey compares these bytes.
                this.actionRegAddr2Byte = pActionRegAddr.ToInt();

                this.newActionRegLength = pActionRegLength.ToInt();
                this.actionRegValue2Byte = pActionRegValue.ToInt();

                this.newActionRegValue = pActionRegValue.ToInt();

                //트리거대상(실행기기)
                this.eActionType = (Const.eScheduleActionType)Enum.ToObject(typeof(Const.eScheduleConditionType), pActionType.ToInt());

                // Action units are resolved the same way as condition units: a failed search
                // leaves nodeUnitAction null, and an unlisted type keeps the empty initial
                // NodeUnit.
                switch (this.eActionType)
                {
                    case Const.eScheduleActionType.None:
                        this.nodeUnitAction = new NodeUnit();
                        break;
                    case Const.eScheduleActionType.Relay:
                        this.nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n =>
                              n.mac_address == this.macAddress &&
                              n.eUnitType == Const.eUnitType.RELAY &&
                              n.unit_id == this.actionNum.ToString()
                        );
                        break;
                    case Const.eScheduleActionType.Unit485:
                        // The unit's start address is derived from the stored action address.
                        // Values 600 to 607 are used as they are, values of 256 or more are
                        // rounded down to a multiple of 256 (513 becomes 512, 300 becomes 256),
                        // and anything below 256 becomes 1.
                        int regAddr = this.actionRegAddr2Byte;
                        if (regAddr >= 600 && regAddr <= 607) { }
                        else if (regAddr >= 256)
                            regAddr = regAddr - (regAddr & 0xff); // 512 = 256(Address-1, 2channel relay) + 256(Address-2, 5channel relay) 
                        else
                            regAddr = 1;
                        this.nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n => 
                              n.mac_address == this.macAddress
                              && n.eUnitLocation == Const.eUnitLocation.UNIT485
                              && n.unit_id == this.actionNum.ToString()
                              && n.req_start_address == regAddr
                        );
                        break;
                    case Const.eScheduleActionType.IR:
                        // IR units are matched by their ir_code against actionNum instead of by
                        // unit_id.
                        this.nodeUnitAction = BeanFactory.Current.listNodeUnit.Find(n =>
                              n.mac_address == this.macAddress
                              && n.eUnitType == Const.eUnitType.IR
                              && n.ir_code == this.actionNum
                           );
                        break;
                }
                

                this.isAlarm = pAlarmFlag.ToBool();
                this.isSiren = pSirenFlag.ToBool();
                
                this.comment = pComment;

                // Stored as raw text; isManager and isSetup interpret it.
                this.manager = pManager;
                this.setup = pSetup;
                
                this.groupID = pGroupID;
                this.cctvID = pCCTVID;
                this.scheduleType = pScheduleType;
                this.alarmTarget = pAlarmTarget;

            }
            catch (Exception ex)
            {
                // Any exception ends construction early and is only logged; fields after the
                // failing step keep their initial values.
                FuncLog.LogWrite(ex);
            }

        }

        /// <summary>
        /// ListView에 표시되는 문자열
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.actionName;
        }

        
    }
}
