/*
 * Models one controllable or readable unit, such as a relay, sensor, RS-485 device, IR action,
 * schedule or auto mode, together with its live state and its settings. The largest constructor
 * takes a JSON token from the server and reads raw fields. It sorts the unit by type into a sort
 * key and a location, looks up purpose and state-description codes through FuncDictionary, and
 * decodes register values into action method and state. It also shifts server timestamps onto the
 * local clock. Packed integers ref_info and ref_calc are read and written through bit-field
 * properties that rebuild the whole integer on each set. Constructors log exceptions through
 * FuncLog, so a failure leaves whatever fields were set before it.
 */
using System;
using System.Collections.Generic;
using PelteLin.Common;
using Android.Runtime;
using Android.Views;
using PelteLin.Adapters;
using Newtonsoft.Json.Linq;
using Android.Content;

namespace PelteLin.Models
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets instances be handed to Android APIs that take Java
    /// objects.
    /// </summary>
    [Serializable]
    public class NodeUnit : Java.Lang.Object
    {
        /// <summary>
        /// The JSON and string constructors reset this to 0. The two card-view constructors default
        /// it to 9999.
        /// </summary>
        public int position = 0;
        public bool selected;
        /// <summary>
        /// Read from the JSON key "list_addr".
        /// </summary>
        public int list_addr;
        public string create_time = string.Empty;
        public string group_id = string.Empty;
        public string unit_type = string.Empty;
        /// <summary>
        /// ToString returns this name. It stays null when a constructor does not set it.
        /// </summary>
        public string unit_name { get; set; }
        public string mac_address = string.Empty;
        public string unit_id = string.Empty;
        /// <summary>
        /// Integer form of unit_id. The type switches use it to pick sensor addresses for ids 81 to
        /// 84 and 91 to 99.
        /// </summary>
        public int iUnit_id;
        public int title_font_size = 11;
        public int font_size = 16;
        public string io_type = string.Empty;
        public int io_toggle_time;
        /// <summary>
        /// Key into the UNIT_STATE_DESC codes. Its entry's codeValue and codeValue2 become
        /// stateOnDesc and stateOffDesc.
        /// </summary>
        public string relayStateKey = "010";
        public string relayStateDesc = string.Empty;
        /// <summary>
        /// Only the exact text "Y" makes isUseConfirm true.
        /// </summary>
        public string use_confirm = "Y";
        /// <summary>
        /// Packed 32-bit value with the top byte as the address, bits 16 to 23 as the function or
        /// sensor type, and the low 16 bits as the start address or sensor number. data420Min and
        /// data420Max read the same int as two 16-bit halves.
        /// </summary>
        public int ref_info; //상관기기참조정보
        /// <summary>
        /// Packed value with the operation in bits 8 to 15 and the operand in the low byte.
        /// </summary>
        public int ref_calc;
        public int ref_value;
        /// <summary>
        /// Holds the integer of an eComparisonCondtion member, exposed through
        /// ref_ComparisonCondition.
        /// </summary>
        public int ref_over;
        public string ref_mac_address = string.Empty;

        /// <summary>
        /// Typed view of ref_over. The getter converts the stored int through ParseEnum, and the
        /// setter stores the member's integer value.
        /// </summary>
        public Const.eComparisonCondtion ref_ComparisonCondition
        {
            get { return ExternalMethod.ParseEnum<Const.eComparisonCondtion>(ref_over); }
            set { ref_over = (int)value; }
        }

        //하위3바이트 입력했을 때 4버이트의 상관기기주소 or 하위2바이트 입력(IR NONE) or 입력버튼 번호(Schedule: 1,2,3,4,5)
        public int ref_info_address
        {
            // Since >> binds tighter than &, this is (ref_info >> 24) & BYTE_MAX. For ref_info
            // 0x01020003 the shift yields 1.
            get { return ref_info >> 24 & Const.BYTE_MAX; }
            // Rebuilds all of ref_info from the new value and the other two getters, which read
            // the old ref_info first, so those parts survive. Because value << 24 is unmasked, a
            // value of 128 or more sets the sign bit and makes ref_info negative.
            set { ref_info = value << 24 | ref_info_function << 16 | ref_info_start_address; }
        }

        //하위2바이트 입력했을 때 3바이트의 상관기기상태값(Register) or 상관기기가(Sensor) or 동작(Relay)
        public int ref_info_function
        {
            // Bits 16 to 23. For 0x01020003 the shift yields 0x0102, which the mask cuts to its
            // low byte.
            get { return ref_info >> 16 & Const.BYTE_MAX; }
            // Same rebuild pattern as the address setter. The value must fit in a byte, or it
            // spills into the address byte.
            set { ref_info = ref_info_address << 24 | value << 16 | ref_info_start_address; }
        }

        //하위2바이트의 상관기기시작주소(Register) or   목표시간/센서값 or 상관기기참조정보2번째 바이트(IR)
        public int ref_info_start_address
        {
            // Low 16 bits. For 0x01020003 this gives 3. ref_info_sensorNum reads the same bits.
            get { return ref_info & 0x0000_FFFF; }
            // Value is OR-ed in unmasked, so it must fit in 16 bits or it overlaps the function
            // byte.
            set { ref_info = ref_info_address << 24 | ref_info_function << 16 | value; }
        }

        //하위2바이트 입력했을 때 3바이트의 상관기기센서구분(Sensor)
        public int ref_info_sensorType
        {
            // Alias of ref_info_function over the same bits 16 to 23, named for sensor units.
            get { return ref_info >> 16 & Const.BYTE_MAX; }
            // Keeps the address byte and the low 16 bits through ref_info_sensorNum, which equals
            // ref_info_start_address.
            set { ref_info = ref_info_address << 24 | value << 16 | ref_info_sensorNum; }
        }

        //하위2바이트의 상관기기센서번호(Sensor)
        public int ref_info_sensorNum
        {
            // Alias of ref_info_start_address over the low 16 bits.
            get { return ref_info & 0x0000_FFFF; }
            // Writing this also changes ref_info_start_address, since both occupy the same bits.
            set { ref_info = ref_info_address << 24 | ref_info_function << 16 | value; }
        }

        //상관기기연산결과사용법
        public int ref_calc_arithmeticOperation
        {
            // Operation code from bits 8 to 15 of ref_calc.
            get { return ref_calc >> 8 & Const.BYTE_MAX; }
            // Keeps only the low byte of the old ref_calc, so any bits above 15 are dropped. For
            // ref_calc 0x0305, setting 7 gives 0x0705.
            set { ref_calc = value << 8 | 0xFF & ref_calc; }
        }

        /// <summary>
        /// Operand stored in the low byte of ref_calc.
        /// </summary>
        public int ref_calc_arithmeticOperationValue
        {
            // For ref_calc 0x0705 this yields 0x05, assuming BYTE_MAX keeps that byte.
            get { return ref_calc & Const.BYTE_MAX; }
            // Rebuilds ref_calc as operation << 8 | value with value unmasked, so it must fit in a
            // byte. Setting 9 on 0x0705 gives 0x0709.
            set { ref_calc = ref_calc_arithmeticOperation << 8 | value; }
        }

        /// <summary>
        /// Register start address from "reg_addr". For WANGJO_RELAY8, the value minus 600 selects
        /// which bit of reg_val this unit reads.
        /// </summary>
        public int req_start_address;
        /// <summary>
        /// Defaults to 1 and is overwritten from "reg_len" in the JSON and string constructors.
        /// </summary>
        public int req_length = 1;

        /// <summary>
        /// Defaults to 1. The JSON constructor replaces it from "change_direct_rpt".
        /// </summary>
        public int change_direct_rpt = 1;
        public int unit_correction_value;
        public int unit485_wait_time = 0;
        public int unit485_next_reg_val = 0;
        /// <summary>
        /// Server-side send time as text. The JSON constructor parses it into dtSendTime, shifted
        /// by diffNowServer.
        /// </summary>
        public string unit485_send_time = string.Empty;
        /// <summary>
        /// Server-side update time as text, converted into dtUpdateTime the same way.
        /// </summary>
        public string unit485_update_time = string.Empty;
        /// <summary>
        /// Read from "func" in the JSON constructor and from pFunc in the string constructor.
        /// </summary>
        public int function;
        /// <summary>
        /// Reads ref_info as two 16-bit halves. ref_info 0x00040014 gives min 4 and max 20. The
        /// getter's shift is arithmetic, so a negative ref_info gives a negative min. The setters
        /// overlap the ref_info_address, ref_info_function and ref_info_start_address bits.
        /// </summary>
        public int data420Min { get { return ref_info >> 16; } set { ref_info = value << 16 | data420Max; } }
        public int data420Max { get { return ref_info & 0x0000_FFFF; } set { ref_info = data420Min << 16 | value; } }

        public double temperature1;
        /// <summary>
        /// temperature1 defaults to 0, while the other temperature and humidity fields default to
        /// -100. The JSON constructor overwrites all eight.
        /// </summary>
        public double temperature2 = -100d;
        public double temperature3 = -100d;
        public double temperature4 = -100d;
        public double humidity1 = -100d;
        public double humidity2 = -100d;
        public double humidity3 = -100d;
        public double humidity4 = -100d;
        /// <summary>
        /// door_state, lock_state and fire_state count as set only when exactly 1. For sensor ids
        /// 81 to 84 these values, or ac_sensor, become relay_state and eUnitActionState.
        /// </summary>
        public int door_state;
        public int lock_state;
        public int fire_state;
        public int ac_sensor;
        public string day_of_week = string.Empty;
        public string action_time = string.Empty;
        public string end_time = string.Empty;
        /// <summary>
        /// Only the exact text "Y" makes isUseFadeIn true.
        /// </summary>
        public string use_fade_in = "N";
        /// <summary>
        /// Raw register value. For non-RELAY, non-SENSOR units the JSON constructor splits it into
        /// the action method (bits from 8 up) and the action state (low byte).
        /// </summary>
        public int reg_val;
        public int reg_val2;
        /// <summary>
        /// reg_val in the upper 16 bits and reg_val2 in the lower, after FuncMath.getUnsigned on
        /// each.
        /// </summary>
        public int reg_val_2word;
        /// <summary>
        /// Same two words as reg_val_2word in swapped order, with reg_val2 high and reg_val low.
        /// </summary>
        public int reg_val_float;
        public int reg_val_signed;
        public int reg_val_unsigned;
        /// <summary>
        /// Text state of "0" or "1". The isRelayState setter writes it, the JSON constructor reads
        /// it, and for 485 relays and DI units it is replaced by reg_val as text.
        /// </summary>
        public string relay_state = "";
        public string board_name = string.Empty;
        /// <summary>
        /// Only the text "Y" counts as connected in isConnectionState. The string constructor
        /// always sets "Y".
        /// </summary>
        public string connectionState = "";
        public bool isUseConfirm { get { return use_confirm == "Y" ? true : false; } }
        public bool isUseFadeIn { get { return use_fade_in == "Y" ? true : false; } }

        /// <summary>
        /// None and STOP read as off; any other action state counts as on.
        /// </summary>
        public bool isRelayState
        {
            // Reads only eUnitActionState and never the relay_state string, so the two can
            // disagree if a field is written directly.
            get
            {
                if (eUnitActionState == Const.eUnitActionState.None || eUnitActionState == Const.eUnitActionState.STOP)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // Writes relay_state, eUnitActionMethod and eUnitActionState together so the text and
            // the enums stay in step. The method becomes Remote in both branches.
            set
            {
                if (value == true)
                {
                    // true maps to "1" with UP. A later get then returns true, since UP is neither
                    // None nor STOP.
                    relay_state = "1";
                    eUnitActionMethod = Const.eUnitActionMethod.Remote;
                    eUnitActionState = Const.eUnitActionState.UP;
                }
                else
                {
                    relay_state = "0";
                    eUnitActionMethod = Const.eUnitActionMethod.Remote;
                    eUnitActionState = Const.eUnitActionState.STOP;
                }
            }
        }

        public bool isDoorState { get { return door_state == 1 ? true : false; } }
        public bool isLockState { get { return lock_state == 1 ? true : false; } }
        public bool isFireState { get { return fire_state == 1 ? true : false; } }

        public bool isConnectionState { get { return connectionState == "Y" ? true : false; } }
        /// <summary>
        /// Firmware version text. When it is non-empty, the JSON constructor derives firm_ver_f and
        /// firm_ver_type from it.
        /// </summary>
        public string firm_ver = string.Empty;
        public double firm_ver_f;
        public int firm_ver_type;
        public string stateOnDesc = string.Empty;
        public string stateOffDesc = string.Empty;
        public int dataCorrection = 1;
        /// <summary>
        /// Command codes for this unit type from the CTRL_485_TYPE table, COMMAND group. Motor
        /// units pick their UP, DOWN, STOP and VERSION entries from this list by subKey.
        /// </summary>
        public List<NodeCode> ctrl485ControlCommand = new List<NodeCode>();
        public string purposeKey = string.Empty;
        /// <summary>
        /// Looked up by purposeKey in a table chosen by unit type. Both data constructors replace a
        /// null lookup with an empty NodeCode, so codeValue can be read without a null check.
        /// </summary>
        public NodeCode nodePurpose = new NodeCode();
        public NodeCode nodePurposeNew = new NodeCode();
        /// <summary>
        /// Starts as an empty NodeCode. The motor branches assign results of List.Find, which
        /// return null when no entry has the requested subKey.
        /// </summary>
        public NodeCode NodeCodeUP = new NodeCode();
        public NodeCode NodeCodeDown = new NodeCode();
        public NodeCode NodeCodeStop = new NodeCode();
        public NodeCode NodeCodeVer = new NodeCode();
        public string store_id = string.Empty;
        public string reg_val_other = string.Empty;
        public string ir_action_name = string.Empty;
        public int ir_code;
        public int ir_num;

        /// <summary>
        /// isTimeOut is false only for the exact text "N". Empty or any other text reads as timed
        /// out.
        /// </summary>
        public string is_timeout = "Y";
        public string server_time;
        public bool isTimeOut { get { return is_timeout == "N" ? false : true; } }

        public Const.eUnitLocation eUnitLocation;
        public Const.eRelayType eRelayType = Const.eRelayType.NO;
        public Const.eUnitType eUnitType = Const.eUnitType.NONE;
        public Const.eFirmwareType eFirmwareVersionType = Const.eFirmwareType.NONE;
        /// <summary>
        /// Ordering key set per type. The JSON constructor uses 1 for relay, 2 for sensor, 3 for
        /// environment sensor, 4 for external, 485 and unknown, 5 for IR, 10 for auto modes and
        /// 20/30/40 for schedules. The string constructor uses 6/7/8 for schedules instead.
        /// </summary>
        public int sortType = 0;

        public Const.eCardViewState eCardViewState;
        public Const.eUnitActionMethod eUnitActionMethod = Const.eUnitActionMethod.None;
        public Const.eUnitActionState eUnitActionState = Const.eUnitActionState.None;

        public DateTime dtSendTime;
        public DateTime dtUpdateTime;
        public DateTime dtServerTime;
        /// <summary>
        /// Starts near zero as the difference of two clock reads. The JSON constructor sets it to
        /// local time minus server time.
        /// </summary>
        public TimeSpan diffNowServer = DateTime.Now - DateTime.Now;

        /// <summary>
        /// The JSON constructor defaults this to iUnit_id, then overrides it for known sensor and
        /// environment-sensor ids.
        /// </summary>
        public int address;
        public string unitVersion;
        public double unitVersion_f;

        /// <summary>
        /// View-holder and view references kept on the model. None of the constructors here set
        /// them.
        /// </summary>
        public ListGroupUnitAdapter.DeviceViewHolder deviceViewHolder;
        public Android.Views.View view;
        /// <summary>
        /// Leaves every field at its initializer, so unit_name is null and eUnitType is NONE.
        /// </summary>
        public NodeUnit()
        {

        }

        public bool isValidationOfExpiration = true;

        /// <summary>
        /// Builds a minimal unit from its MAC, name and type name.
        /// </summary>
        public NodeUnit(string pMacAddress, string pCtrlName, string pUnitType)
        {
            try
            {
                position = 0;
                unit_name = pCtrlName;
                unit_type = pUnitType;

                try
                {
                    // Enum.Parse throws on a name that is not a member. The inner catch logs it
                    // and leaves eUnitType at NONE, so mac_address is still assigned.
                    eUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), unit_type);
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }

                mac_address = pMacAddress;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Placeholder card for a group. There is no try block, and the type stays NONE with a null
        /// unit_name.
        /// </summary>
        public NodeUnit(string pGroupID, Const.eCardViewState pCardViewState, int pPosition = 9999)
        {
            group_id = pGroupID;
            eCardViewState = pCardViewState;
            position = pPosition;
        }

        /// <summary>
        /// Sets both eUnitType and its name string, so unit_type and eUnitType agree.
        /// </summary>
        public NodeUnit(string pGroupID, Const.eCardViewState pCardViewState, Const.eUnitType pUnitType, string pUnitName, int pPosition = 9999)
        {
            try
            {
                group_id = pGroupID;
                eCardViewState = pCardViewState;
                eUnitType = pUnitType;
                unit_type = pUnitType.ToString();
                unit_name = pUnitName;
                position = pPosition;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Indexing the token with a key it lacks yields null, and the following ToString then
        /// throws. The outer catch logs it, and every field after that point keeps its default. The
        /// token therefore needs every key read this way.
        /// </summary>
        public NodeUnit(int pos, JToken pJToken)
        {
            try
            {
                position = 0;
                create_time = pJToken["create_time"].ToString();
                group_id = pJToken["group_id"].ToString();
                list_addr = ExternalMethod.ToInt(pJToken["list_addr"]);
                // The name and id come from "device_name" and "device_id", not from keys named
                // after the fields.
                unit_name = pJToken["device_name"].ToString();
                unit_type = pJToken["unit_type"].ToString();

                try
                {
                    // If ParseEnum throws, the failure is logged and eUnitType stays NONE. The
                    // switch below then takes its default branch: UNIT485 with sort key 4.
                    eUnitType = ExternalMethod.ParseEnum<Const.eUnitType>(unit_type);
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }

                mac_address = FuncCommon.getTokenValue(pJToken, "mac_address");

                unit_id = pJToken["device_id"].ToString();
                iUnit_id = ExternalMethod.ToInt(unit_id);
                // Default address for all types. Only the sensor id tables below replace it.
                address = iUnit_id;

                switch (eUnitType)
                {
                    case Const.eUnitType.RELAY:
                        sortType = 1;
                        eUnitLocation = Const.eUnitLocation.IN;
                        break;

                    //센서
                    case Const.eUnitType.SENSOR:
                        sortType = 2;
                        eUnitLocation = Const.eUnitLocation.IN;

                        // Sensor ids map as 81 to 1, 82 to 2, 83 to 2 and 84 to 3. Any other id
                        // keeps address equal to iUnit_id.
                        switch (iUnit_id)
                        {
                            case 81: address = 1; break; case 82: address = 2; break;
                            case 83: address = 2; break; case 84: address = 3; break;
                        }
                        break;

                    //환경센서
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        sortType = 3;
                        eUnitLocation = Const.eUnitLocation.IN;

                        // Ids 91 to 94 and 96 to 99 map pairwise to addresses 1 to 4, and each
                        // also writes the sensor number and sensor type into ref_info.
                        switch (iUnit_id)
                        {
                            case 91: case 96: address = 1; ref_info_sensorNum = 1; ref_info_sensorType = function; break;
                            case 92: case 97: address = 2; ref_info_sensorNum = 2; ref_info_sensorType = function; break;
                            case 93: case 98: address = 3; ref_info_sensorNum = 3; ref_info_sensorType = function; break;
                            case 94: case 99: address = 4; ref_info_sensorNum = 4; ref_info_sensorType = function; break;
                        }
                        break;

                    //외부기기
                    case Const.eUnitType.EXT: sortType = 4; eUnitLocation = Const.eUnitLocation.IN; break;

                    //외부기기485
                    case Const.eUnitType.RELAY_CONTROL:
                    // Every listed RS-485 model gets location UNIT485 and sort key 4, the same
                    // result as the default branch.
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                    case Const.eUnitType.WANGJO_RELAY8:
        
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                    case Const.eUnitType.WIND_DIRECTION:
                    case Const.eUnitType.WIND_SPEED:
                    case Const.eUnitType.TX_R4_16:
                    case Const.eUnitType.FX_R4:
                    case Const.eUnitType.PR_3000_FXJT_N01:
                    case Const.eUnitType.PR_3000_FSJT_N01:
                    case Const.eUnitType.CONOTEC_TEMP:
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.ENVIRONMENTAL_MON:
                    case Const.eUnitType.FOX_2001FR:
                    case Const.eUnitType.ENV_TEMP_HUMI:
                    case Const.eUnitType.SM_BCT:
                    case Const.eUnitType.AUTONICS_THD:
                    case Const.eUnitType.IS_TM_485_NH_200:
                    case Const.eUnitType.SM_420:
                    case Const.eUnitType.KD5870B:
                    case Const.eUnitType.CNT_TM100:
                    case Const.eUnitType.CNT_TMC100:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.EC10_SOIL_C:
                    case Const.eUnitType.FS_600R:
                    case Const.eUnitType.JF_PRESSURE:
                    case Const.eUnitType.CWT_SAQ:
                    case Const.eUnitType.PYR20:
                    case Const.eUnitType.ALS20:
                    case Const.eUnitType.P5507:
                    case Const.eUnitType.ECTHNKPH_N01_TR_2:
                    case Const.eUnitType.RS_CO2_N01_2:
                    case Const.eUnitType.pE_200A:
                    case Const.eUnitType.DSFOX_XR10:
                    case Const.eUnitType.FOX_8300R1:
                    case Const.eUnitType.ZL_7850R:
                    case Const.eUnitType.SM7870B:
                    case Const.eUnitType.ZTS_300AL_RA_N01:
                    case Const.eUnitType.PE_300:
                    case Const.eUnitType.GTX32C:
                    case Const.eUnitType.FTM01:
                    case Const.eUnitType.ICTS_TEMP:
                        eUnitLocation = Const.eUnitLocation.UNIT485;
                        sortType = 4;
                        break;

                    //IR
                    case Const.eUnitType.IR: sortType = 5; eUnitLocation = Const.eUnitLocation.IN; break;


                    //자동모드
                    case Const.eUnitType.AUTO_MODE:
                    // Auto modes set only the sort key. eUnitLocation keeps its default enum
                    // value.
                    case Const.eUnitType.AUTO_MODE_NEW: sortType = 10; break;

                    //예약UNIT
                    case Const.eUnitType.SCHEDULE_RELAY: sortType = 20; break;
                    // Schedule types also leave eUnitLocation at its default.
                    case Const.eUnitType.SCHEDULE_UNIT485: sortType = 30; break;
                    case Const.eUnitType.SCHEDULE_IR: sortType = 40; break;

                    default: eUnitLocation = Const.eUnitLocation.UNIT485; sortType = 4; break;
                }

                // Replaces the field initializers 16 and 11 with the JSON values.
                font_size = ExternalMethod.ToInt(pJToken["font_size"])  ;
                title_font_size = ExternalMethod.ToInt(pJToken["title_font_size"]);
                io_type = pJToken["io_type"].ToString();
                eRelayType = ExternalMethod.ParseEnum<Const.eRelayType>(io_type);
                io_toggle_time = ExternalMethod.ToInt(pJToken["io_toggle_time"]);
                relayStateKey = pJToken["relay_state_desc"].ToString();
                // When the lookup yields null, stateOnDesc and stateOffDesc stay empty.
                NodeCode nodeState = FuncDictionary.InfoCode(Const.eCodeType.UNIT_STATE_DESC, relayStateKey);
                if (nodeState != null)
                {
                    stateOnDesc = nodeState.codeValue;
                    stateOffDesc = nodeState.codeValue2;
                }

                use_confirm = pJToken["use_confirm"].ToString();
                ref_mac_address = pJToken["ref_mac"].ToString();
                purposeKey = pJToken["purpose"].ToString();
                // An empty purpose falls back to "010". The string constructor has no such
                // fallback.
                if (purposeKey == string.Empty)
                {
                    purposeKey = "010";
                }

                //상세기기별 목적값 얻기
                switch (eUnitType)
                {
                    // Plain relays, EXT and several 485 relays share the RELAY_ACTION table.
                    // RM_30L, motors and WANGJO_RELAY8 use their own tables. Types not listed keep
                    // the initial empty NodeCode.
                    case Const.eUnitType.RELAY:
                    case Const.eUnitType.EXT:
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.RELAY_ACTION, purposeKey);
                        break;

                    case Const.eUnitType.RM_30L:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.RELAY_ACTION_RM_30L, purposeKey);
                        break;

                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.ENVIRONMENT_SENSOR, purposeKey);

                        // A purpose key missing from the codes leaves nodePurpose null; it is then
                        // not a SUPPLY sensor and is replaced by an empty NodeCode after the switch.
                        if (nodePurpose?.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString())
                        {
                            // SUPPLY environment sensors get a toggle time of at least 1, so 0 or
                            // -5 becomes 1.
                            if (io_toggle_time <= 0)
                            {
                                io_toggle_time = 1;
                            }
                        }
                        break;

                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.MOTOR_ACTION, purposeKey); break;

                    case Const.eUnitType.WANGJO_RELAY8:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.RELAY_ACTION_WJ_RELAY8, purposeKey);
                        break;


                }

                // Any unknown purpose key leaves a usable empty NodeCode instead of null.
                if (nodePurpose == null)
                {
                    nodePurpose = new NodeCode();
                }

                ir_code = ExternalMethod.ToInt(pJToken["ir_code"]);
                ir_num = ExternalMethod.ToInt(pJToken["ir_num"]);
                ir_action_name = pJToken["ir_action_name"].ToString();
                relay_state = pJToken["relay_state"].ToString();

                // Any text other than exactly "0", including empty, yields UP. For types other
                // than RELAY and SENSOR this state is replaced later from reg_val.
                if (relay_state == "0") { eUnitActionState = Const.eUnitActionState.STOP; } else { eUnitActionState = Const.eUnitActionState.UP; }

                day_of_week = pJToken["day_of_week"].ToString();
                action_time = pJToken["action_time"].ToString();
                // end_time is read through a helper instead of direct indexing, and an empty
                // result falls back to action_time.
                end_time = ExternalMethod.ToString(pJToken, "end_time");
                if (end_time == "")
                {
                    end_time = action_time;
                }
                use_fade_in = pJToken["use_fade_in"].ToString();

                temperature1 = ExternalMethod.ToDouble(pJToken["temp"], 2);
                temperature2 = ExternalMethod.ToDouble(pJToken["temp2"], 2);
                temperature3 = ExternalMethod.ToDouble(pJToken["temp3"], 2);
                temperature4 = ExternalMethod.ToDouble(pJToken["temp4"], 2);
                humidity1 = ExternalMethod.ToDouble(pJToken["humidity1"], 2);
                humidity2 = ExternalMethod.ToDouble(pJToken["humidity2"], 2);
                humidity3 = ExternalMethod.ToDouble(pJToken["humidity3"], 2);
                humidity4 = ExternalMethod.ToDouble(pJToken["humidity4"], 2);

                door_state = ExternalMethod.ToInt(pJToken["door_state"]);
                lock_state = ExternalMethod.ToInt(pJToken["lock_state"]);
                fire_state = ExternalMethod.ToInt(pJToken["fire_state"]);
                ac_sensor = ExternalMethod.ToInt(pJToken["ac_sensor"]);

                board_name = pJToken["board_name"].ToString();
                connectionState = pJToken["state"].ToString();
                store_id = pJToken["store_id"].ToString();

                firm_ver = pJToken["firm_ver"].ToString();
                // For "3.12", the text before the first '.' is converted by FuncMath.Vali into
                // firm_ver_type. Enum.ToObject then turns that integer into eFirmwareVersionType
                // without checking it names a member.
                if (firm_ver != string.Empty)
                {
                    firm_ver_f = ExternalMethod.Round(ExternalMethod.ToDouble(firm_ver), 2);
                    firm_ver_type = FuncMath.Vali(firm_ver.Split('.')[0]);
                    eFirmwareVersionType = (Const.eFirmwareType)Enum.ToObject(typeof(Const.eFirmwareType), FuncMath.Vali(firm_ver_type));
                }

                // 설정변수
                function = ExternalMethod.ToInt(pJToken["func"]);
                req_start_address = ExternalMethod.ToInt(pJToken["reg_addr"]);
                req_length = ExternalMethod.ToInt(pJToken["reg_len"]);
                // The packed settings are stored raw here. The ref_info_* and ref_calc_*
                // properties decode them.
                ref_info = ExternalMethod.ToInt(pJToken["ref_info"]);
                ref_calc = ExternalMethod.ToInt(pJToken["ref_calc"]);
                ref_value = ExternalMethod.ToInt(pJToken["ref_value"]);
                ref_over = ExternalMethod.ToInt(pJToken["ref_over"]);
                change_direct_rpt = ExternalMethod.ToInt(pJToken["change_direct_rpt"]);
                unit_correction_value = ExternalMethod.ToInt(pJToken["unit_correction_value"]);

                switch (eUnitType)
                {
                    case Const.eUnitType.WANGJO_RELAY8:
                        // For WANGJO_RELAY8, reg_val becomes one bit of the JSON register. Bit
                        // number (req_start_address − 600) is counted from the right of the padded
                        // binary string. For register 5 ("00000101") and reg_addr 602, the index
                        // is 8−1−2=5, giving '1'. An address outside the string's range makes
                        // Substring throw, which the outer catch logs.
                        string bits = Convert.ToString(ExternalMethod.ToInt(pJToken["reg_val"]), 2).PadLeft(8, '0');
                        reg_val = ExternalMethod.ToInt(bits.Substring(bits.Length - 1 - (req_start_address - 600), 1));
                        break;

                    default:
                        reg_val = ExternalMethod.ToInt(ExternalMethod.ToDouble(pJToken["reg_val"])); break;
                }


                reg_val2 = ExternalMethod.ToInt(pJToken["reg_val2"]);
                reg_val_2word = FuncMath.getUnsigned(reg_val) << 16 | FuncMath.getUnsigned(reg_val2);
                reg_val_float = FuncMath.getUnsigned(reg_val2) << 16 | FuncMath.getUnsigned(reg_val);
                reg_val_signed = FuncMath.getSigned(reg_val);
                reg_val_unsigned = FuncMath.getUnsigned(reg_val);

                //환경센서SUPPLY전용
                data420Min = ref_info >> 16;
                // Each assignment rebuilds ref_info from its own halves, so ref_info keeps its
                // JSON value. For 0x00040014, min reads 4 and max reads 20.
                data420Max = ref_info & 0x0000_FFFF;

                unit485_wait_time = ExternalMethod.ToInt(pJToken["unit485_wait_time"]);
                unit485_next_reg_val = ExternalMethod.ToInt(pJToken["unit485_next_reg_val"]);
                unit485_send_time = pJToken["unit485_send_time"].ToString();
                unit485_update_time = pJToken["unit485_update_time"].ToString();

                unitVersion = pJToken["unit_ver"].ToString();
                unitVersion_f = FuncMath.ValDouble(unitVersion);

                // 485 명령 얻기
                ctrl485ControlCommand = FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, eUnitType.ToString(), Const.eCodeTypeGroup.COMMAND, false);

                // For 485 relays and DI inputs, the register value becomes the relay_state text.
                switch (eUnitType)
                {
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                    case Const.eUnitType.WANGJO_RELAY8:
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                        relay_state = reg_val.ToString(); break;

                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        ctrl485ControlCommand = FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, eUnitType.ToString(), Const.eCodeTypeGroup.COMMAND, false);

                        // With a positive toggle time, the purpose code selects the timed UP and
                        // DOWN variants for 100 ms, seconds or minutes. If Find returns null,
                        // calling DeepCopy on it throws and the outer catch ends construction.
                        if (io_toggle_time > 0)
                        {
                            if (nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString())
                            {
                                NodeCodeUP = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.UP_STOP.ToString()).DeepCopy();
                                NodeCodeDown = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.DOWN_STOP.ToString()).DeepCopy();
                            }
                            else if (nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_SEC.ToString())
                            {
                                NodeCodeUP = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.UP_STOP_S.ToString()).DeepCopy();
                                NodeCodeDown = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.DOWN_STOP_S.ToString()).DeepCopy();

                            }
                            else if (nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_MIN.ToString())
                            {
                                NodeCodeUP = ctrl485ControlCommand.Find(i => i.subKey ==Const. eCtrl485Command.UP_STOP_M.ToString()).DeepCopy();
                                NodeCodeDown = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.DOWN_STOP_M.ToString()).DeepCopy();
                            }
                            // String.Format puts io_toggle_time into any {0} placeholder in the
                            // command's codeValue2.
                            NodeCodeUP.codeValue2 = String.Format(NodeCodeUP.codeValue2, io_toggle_time);
                            NodeCodeDown.codeValue2 = String.Format(NodeCodeDown.codeValue2, io_toggle_time);
                        }
                        else
                        {
                            // Without a toggle time, the plain UP and DOWN entries are used, or
                            // null when they are absent.
                            NodeCodeUP = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.UP.ToString());
                            NodeCodeDown = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.DOWN.ToString());
                        }

                        // VERSION and STOP are taken for motors in both branches and are null when
                        // absent.
                        NodeCodeVer = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.VERSION.ToString());
                        NodeCodeStop = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.STOP.ToString());
                        break;

                    case Const.eUnitType.SENSOR:
                        // Sensor ids 81 to 84 copy the matching state int into relay_state.
                        // Enum.ToObject then gives the eUnitActionState member with that integer
                        // value.
                        switch (ExternalMethod.ToInt(unit_id))
                        {
                            case 81: relay_state = door_state+""; eUnitActionState = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), door_state); break;
                            case 82: relay_state = fire_state+""; eUnitActionState = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), fire_state); break;
                            case 83: relay_state = lock_state+""; eUnitActionState = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), lock_state); break;
                            case 84: relay_state = ac_sensor+""; eUnitActionState = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), ac_sensor); break;
                        }
                        break;
                }

                is_timeout = pJToken["is_timeout"].ToString();
                server_time = pJToken["server_time"].ToString();

                dtServerTime = FuncDateTime.getDateTime(server_time);
                // Local time minus server time. If the server reports 10:00:00 while the device
                // reads 10:00:05, the offset is +5 s, and a send time of 09:59:50 becomes 09:59:55
                // on the local clock.
                diffNowServer = DateTime.Now - dtServerTime;

                dtSendTime = FuncDateTime.getDateTime(unit485_send_time).AddSeconds(diffNowServer.TotalSeconds);
                dtUpdateTime = FuncDateTime.getDateTime(unit485_update_time).AddSeconds(diffNowServer.TotalSeconds);

                // For reg_val 0x0201, urgent_mode is 2 and dir_mode is the low byte kept by the
                // BYTE_MAX mask. The shift is unmasked, so bits above 15 stay in urgent_mode.
                int urgent_mode = reg_val >> 8;
                int dir_mode = reg_val & Const.BYTE_MAX;

                // RELAY and SENSOR keep the state set earlier from relay_state or the sensor
                // fields. All other types, auto modes and schedules included, take method and
                // state from reg_val.
                if (eUnitType != Const.eUnitType.RELAY && eUnitType != Const.eUnitType.SENSOR)
                {
                    eUnitActionMethod = (Const.eUnitActionMethod)Enum.ToObject(typeof(Const.eUnitActionMethod), urgent_mode);
                    eUnitActionState = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), dir_mode);
                }

                switch (eUnitType)
                {
                    case Const.eUnitType.SCHEDULE_UNIT485:
                        ref_over = ExternalMethod.ToInt(pJToken["ref_over"]);
                        break;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Builds a unit from text fields instead of JSON. It does not read relay state,
        /// temperatures or register values, and it marks the unit connected.
        /// </summary>
        public NodeUnit(int pos, string pMacAddress, string pUnitName, string pUnitType, string pDeviceID, string pFunc, string pRegAddr, string pRegLen, string pRefInfo, string pRefCalc, string pRefValue, string pCreateTime, string pFontSize, string pTitleFontSize, string pICType, string pICToggleTime, string pRelayStateDesc, string pUseConfirm, string pPurpose, string pUnitCorrectionValue, string pDataMin, string pDataMax, string pIRActionName, string pDayOfWeek, string pActionTime, string pIRCode, string pIRNum, string pRefMac, string pUnitVer, string pUseFadeIn)
        {
            try
            {
                position = 0;
                unit_name = pUnitName;
                unit_type = pUnitType;

                try
                {
                    // Enum.Parse rejects unknown names. The inner catch logs the error, leaves
                    // eUnitType at NONE, and lets the rest of the fields load.
                    eUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), unit_type);
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }

                mac_address = pMacAddress;

                unit_id = pDeviceID;
                iUnit_id = ExternalMethod.ToInt(unit_id);

                function = ExternalMethod.ToInt(pFunc);
                req_start_address = ExternalMethod.ToInt(pRegAddr);
                req_length = ExternalMethod.ToInt(pRegLen);
                ref_info = ExternalMethod.ToInt(pRefInfo);

                if (pRefMac != string.Empty)
                {
                    Console.WriteLine(string.Format("{0}/{1}/{2}/{3}", unit_id, unit_name, ref_mac_address, ref_info));
                }

                ref_calc = ExternalMethod.ToInt(pRefCalc);
                ref_value = ExternalMethod.ToInt(pRefValue);

                create_time = pCreateTime;
                unitVersion = pUnitVer;
                unitVersion_f = FuncMath.ValDouble(pUnitVer);

                // Unlike the JSON constructor, there are no auto-mode cases here, so auto modes
                // fall to the default branch: UNIT485 with sort key 4.
                switch (eUnitType)
                {
                    case Const.eUnitType.RELAY:
                        sortType = 1;
                        eUnitLocation = Const.eUnitLocation.IN;
                        break;

                    //센서
                    case Const.eUnitType.SENSOR:
                        sortType = 2;
                        eUnitLocation = Const.eUnitLocation.IN;

                        switch (iUnit_id)
                        {
                            case 81: address = 1; break; case 82: address = 2; break;
                            case 83: address = 2; break; case 84: address = 3; break;
                        }
                        break;

                    //환경센서
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        sortType = 3;
                        eUnitLocation = Const.eUnitLocation.IN;

                        // Same id-to-address pairs as the JSON constructor, without writing sensor
                        // fields into ref_info.
                        switch (iUnit_id)
                        {
                            case 91: case 96: address = 1; break; case 92: case 97: address = 2; break;
                            case 93: case 98: address = 3; break; case 94: case 99: address = 4; break;
                        }
                        break;

                    //외부기기
                    case Const.eUnitType.EXT: sortType = 4; eUnitLocation = Const.eUnitLocation.IN; break;

                    //외부기기485
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                    case Const.eUnitType.WANGJO_RELAY8:
       
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                    case Const.eUnitType.WIND_DIRECTION:
                    case Const.eUnitType.WIND_SPEED:
                    case Const.eUnitType.TX_R4_16:
                    case Const.eUnitType.FX_R4:
                    case Const.eUnitType.PR_3000_FXJT_N01:
                    case Const.eUnitType.PR_3000_FSJT_N01:
                    case Const.eUnitType.CONOTEC_TEMP:
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.ENVIRONMENTAL_MON:
                    case Const.eUnitType.FOX_2001FR:
                    case Const.eUnitType.ENV_TEMP_HUMI:
                    case Const.eUnitType.SM_BCT:
                    case Const.eUnitType.AUTONICS_THD:
                    case Const.eUnitType.IS_TM_485_NH_200:
                    case Const.eUnitType.SM_420:
                    case Const.eUnitType.KD5870B:
                    case Const.eUnitType.CNT_TM100:
                    case Const.eUnitType.CNT_TMC100:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.EC10_SOIL_C:
                    case Const.eUnitType.FS_600R:
                    case Const.eUnitType.JF_PRESSURE:
                    case Const.eUnitType.CWT_SAQ:
                    case Const.eUnitType.PYR20:
                    case Const.eUnitType.ALS20:
                    case Const.eUnitType.P5507:
                    case Const.eUnitType.ECTHNKPH_N01_TR_2:
                    case Const.eUnitType.RS_CO2_N01_2:
                    case Const.eUnitType.pE_200A:
                    case Const.eUnitType.DSFOX_XR10:
                    case Const.eUnitType.FOX_8300R1:
                    case Const.eUnitType.ZL_7850R:
                    case Const.eUnitType.SM7870B:
                    case Const.eUnitType.ZTS_300AL_RA_N01:
                    case Const.eUnitType.PE_300:
                    case Const.eUnitType.GTX32C:
                    case Const.eUnitType.FTM01:
                    case Const.eUnitType.ICTS_TEMP:
                        eUnitLocation = Const.eUnitLocation.UNIT485;
                        sortType = 4;
                        break;

                    //IR
                    case Const.eUnitType.IR: sortType = 5; eUnitLocation = Const.eUnitLocation.IN; break;


                    //예약UNIT
                    case Const.eUnitType.SCHEDULE_RELAY: sortType = 6; break;
                    case Const.eUnitType.SCHEDULE_UNIT485: sortType = 7; break;
                    case Const.eUnitType.SCHEDULE_IR: sortType = 8; break;

                    default: eUnitLocation = Const.eUnitLocation.UNIT485; sortType = 4; break;
                }

                font_size = ExternalMethod.ToInt(pFontSize);
                title_font_size = ExternalMethod.ToInt(pTitleFontSize);
                io_type = pICType;
                eRelayType = ExternalMethod.ParseEnum<Const.eRelayType>(io_type);
                io_toggle_time = ExternalMethod.ToInt(pICToggleTime);

                relayStateKey = pRelayStateDesc;
                NodeCode nodeState = FuncDictionary.InfoCode(Const.eCodeType.UNIT_STATE_DESC, relayStateKey);
                if (nodeState != null)
                {
                    stateOnDesc = nodeState.codeValue;
                    stateOffDesc = nodeState.codeValue2;
                }
                use_confirm = pUseConfirm.ToString();
                use_fade_in = pUseFadeIn;


                // Taken as given. An empty key is looked up as is instead of defaulting to "010".
                purposeKey = pPurpose;

                //상세기기별 목적값 얻기
                switch (eUnitType)
                {
                    case Const.eUnitType.RELAY:
                    case Const.eUnitType.EXT:
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.RELAY_ACTION, purposeKey);
                        break;

                    case Const.eUnitType.RM_30L:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.RELAY_ACTION_RM_30L, purposeKey);
                        break;

                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.ENVIRONMENT_SENSOR, purposeKey);

                        if (nodePurpose?.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString())
                        {
                            if (io_toggle_time <= 0)
                            {
                                io_toggle_time = 1;
                            }
                        }
                        break;

                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.MOTOR_ACTION, purposeKey); break;

                    case Const.eUnitType.WANGJO_RELAY8:
                        nodePurpose = FuncDictionary.InfoCode(Const.eCodeType.RELAY_ACTION_WJ_RELAY8, purposeKey);
                        break;



                }

                // A null lookup is replaced so later code can read codeValue.
                if (nodePurpose == null)
                {
                    nodePurpose = new NodeCode();
                }
                unit_correction_value = ExternalMethod.ToInt(pUnitCorrectionValue);


                // Marks the unit connected, so isConnectionState is true.
                connectionState = "Y";
                ir_action_name = pIRActionName;
                day_of_week = pDayOfWeek;
                action_time = pActionTime;
                ir_code = ExternalMethod.ToInt(pIRCode);
                ir_num = ExternalMethod.ToInt(pIRNum);
                ref_mac_address = pRefMac;

                // 485 명령 얻기
                ctrl485ControlCommand = FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, unit_type, Const.eCodeTypeGroup.COMMAND, false);
                // Only the VERSION command is picked here. NodeCodeUP, NodeCodeDown and
                // NodeCodeStop keep their empty initial NodeCode.
                NodeCodeVer = ctrl485ControlCommand.Find(i => i.subKey == Const.eCtrl485Command.VERSION.ToString());

                if (ref_mac_address != string.Empty)
                {
                    System.Console.WriteLine(string.Format("{0}/{1}/{2}/{3}", unit_id, unit_name, ref_mac_address, ref_info));
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Returns unit_name, which is null for units made with the parameterless or group
        /// placeholder constructor.
        /// </summary>
        public override string ToString()
        {
            return unit_name;
        }
    }
}
