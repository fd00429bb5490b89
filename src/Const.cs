using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Android.Content;
using PelteLin.Common;


namespace PelteLin
{
    // 공용 상수 정의
    public partial class Const
    {
        public const string LogTag = "RemoteShop2";
        public const string LogTagREST = "REST";
        public const int BYTE_MAX = 0xFF;

        #region Class

        /// <summary>
        /// Value type, so copies of it are independent. A default instance has result false, a null
        /// message and a null dic.
        /// </summary>
        public struct Result
        {
            public bool result;
            public string message;
            public Dictionary<string, string> dic;
            

            /// <summary>
            /// Leaves dic null, so callers must check dic for null before they read it.
            /// </summary>
            public Result(bool pResult, string pMessage)
            {
                this.result = pResult;
                this.message = pMessage;
                this.dic = null;
            }
            public Result(bool pResult, string pMessage, Dictionary<string, string> pDic)
            {
                this.result = pResult;
                this.message = pMessage;
                this.dic = pDic;
            }
        }

        #endregion

        /// <summary>
        /// Returns an empty string for Bonus and for any value with no case below, including
        /// undefined integers cast to the enum.
        /// </summary>
        public static String GetCommandDescription(eCMDRemoteCounter pCMDCRCT)
        {
            string result = string.Empty;
            switch (pCMDCRCT)
            {
                case eCMDRemoteCounter.ResetCount:
                    result = "전체 카운트 초기화";
                    break;
                case eCMDRemoteCounter.ResetItemCount:
                    result = "아이템 카운트 초기화";
                    break;
                case eCMDRemoteCounter.ResetCashCount:
                    result = "매출 카운트 초기화";
                    break;
                case eCMDRemoteCounter.PowerOn:
                    result = "기기 전원 On";
                    break;
                case eCMDRemoteCounter.PowerOff:
                    result = "기기 전원 Off";
                    break;
                case eCMDRemoteCounter.AlarmOn:
                    result = "사이렌 On";
                    break;
                case eCMDRemoteCounter.AlarmOff:
                    result = "사이렌 Off";
                    break;
                case eCMDRemoteCounter.AlarmRelease:
                    result = "사이렌 해제";
                    break;
                case eCMDRemoteCounter.AlarmUse:
                    result = "사이렌 사용";
                    break;
                case eCMDRemoteCounter.Available:
                    result = "지폐 투입 On";
                    break;
                case eCMDRemoteCounter.NotAvailable:
                    result = "지폐 투입 Off";
                    break;
                case eCMDRemoteCounter.Reboot:
                    result = "대상 보드 재 부팅";
                    break;
                case eCMDRemoteCounter.Reconnect:
                    result = "대상 보드 재 접속";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gives the Korean suffix used when a condition is read as a sentence. Equal maps to an
        /// empty string, so "X 값" with no suffix reads as equality. Unlisted values also return an
        /// empty string.
        /// </summary>
        public static string getLogicInequalitiesContent(eLogicInequalities pValue)
        {
            string result = string.Empty;
            try
            {
                switch (pValue)
                {
                    case eLogicInequalities.NotEqual:
                        result = "아니면";
                        break;
                    case eLogicInequalities.Equal:
                        // The empty string is intended: equality needs no suffix in the readable
                        // rule text.
                        result = "";
                        break;
                    case eLogicInequalities.AndUnder:
                        result = "이하";
                        break;
                    case eLogicInequalities.AndAbove:
                        result = "이상";
                        break;
                    case eLogicInequalities.Under:
                        result = "미만";
                        break;
                    case eLogicInequalities.Above:
                        result = "초과";
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
            return result;
        }

        /// <summary>
        /// Symbol form of the same operators, kept in the same order as
        /// getLogicInequalitiesContent. Unlisted values return an empty string.
        /// </summary>
        public static string getLogicInequalities(eLogicInequalities pValue)
        {
            string result = string.Empty;
            try
            {
                switch (pValue)
                {
                    case eLogicInequalities.NotEqual:
                        result = "!=";
                        break;
                    case eLogicInequalities.Equal:
                        result = "==";
                        break;
                    case eLogicInequalities.AndUnder:
                        result = "<=";
                        break;
                    case eLogicInequalities.AndAbove:
                        result = ">=";
                        break;
                    case eLogicInequalities.Under:
                        result = "<";
                        break;
                    case eLogicInequalities.Above:
                        result = ">";
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
            return result;
        }

        /// <summary>
        /// None and unlisted values both return an empty string, so a blank label cannot tell them
        /// apart.
        /// </summary>
        public static string getLogicClassification(eLogicClassification pValue)
        {
            string result = string.Empty;
            try
            {
                switch (pValue)
                {
                    case eLogicClassification.None:
                        result = "";
                        break;
                    case eLogicClassification.Condition:
                        result = "조건";
                        break;
                    case eLogicClassification.Action:
                        result = "동작";
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
            return result;
        }

        /// <summary>
        /// Turns a raw IO number from eIO into the unit number shown in schedule conditions. The
        /// inverse is getOrderUnitNum2IO, and the two must be changed together.
        /// </summary>
        public static int getIO2EventUnitNum(eScheduleConditionType eScheduleOrderType, int pIONum)
        {
            int result = 0;
            try
            {
                switch (eScheduleOrderType)
                {
                    case eScheduleConditionType.Sensor:
                        // 82 is SensorFire, so sensor numbering skips it: 81→1, 83→2, 84→3. Any
                        // other IO number falls to the default below.
                        switch (pIONum)
                        {
                            case 81:
                                result = 1;
                                break;
                            case 83:
                                result = 2;
                                break;
                            case 84:
                                result = 3;
                                break;
                            default:
                                // Plain offset from the Sensor base of 80. For example, 82→2 and
                                // 85→5.
                                result = pIONum - 80;
                                break;
                        }
                        break;
                    // Illumination has the same value (4) as Tempertrue, so this label also
                    // catches Illumination conditions.
                    case eScheduleConditionType.Tempertrue:
                    case eScheduleConditionType.Humidity:
                    case eScheduleConditionType.WaterLevel:
                        // Offset from NumericalSensor = 90. For example, 91→1 and 94→4.
                        // HumiditySensor1 (96) gives 6.
                        result = pIONum - 90;
                        break;
                    default:
                        // Relay and every other type pass through unchanged. For example, Relay3
                        // (3) stays 3.
                        result = pIONum;
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
            return result;
        }

        /// <summary>
        /// Reverse of getIO2EventUnitNum. Unit 1 and unit 2 map to 81 and 83, stepping over 82
        /// (SensorFire).
        /// </summary>
        public static int getOrderUnitNum2IO(eScheduleConditionType eScheduleOrderType, int pUnitNum)
        {
            int result = 0;
            try
            {
                switch (eScheduleOrderType)
                {
                    case eScheduleConditionType.Sensor:
                        switch (pUnitNum)
                        {
                            case 1:
                                result = 81;
                                break;
                            case 2:
                                result = 83;
                                break;
                            case 3:
                                result = 84;
                                break;
                            default:
                                // Offset from 80 for units above 3. For example, unit 4→84.
                                result = pUnitNum + 80;
                                break;
                        }
                        break;
                    case eScheduleConditionType.Tempertrue:
                    case eScheduleConditionType.Humidity:
                    case eScheduleConditionType.WaterLevel:
                        // Unit 1→91 and unit 4→94. This also applies to Illumination, because it
                        // shares value 4 with Tempertrue.
                        result = pUnitNum + 90;
                        break;
                    default:
                        result = pUnitNum;
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
            return result;
        }

        /// <summary>
        /// Negative codes are commands, and only Bonus is positive. Values are not sequential, so a
        /// code must be looked up by name and never computed.
        /// </summary>
        public enum eCMDRemoteCounter
        {
            Bonus = 1,
            NotAvailable = -1,
            Available = -2,
            ResetItemCount = -110,
            ResetCashCount = -101,
            ResetCount = -111,
            PowerOff = -211,
            PowerOn = -200,
            AlarmRelease = -300,
            AlarmUse = -311,
            AlarmOff = -400,
            AlarmOn = -411,
            Reboot = -900,
            Reconnect = -99,
        }

        public enum eManageMode
        {
            NONE = 0,
            LOGIC_CONTROL = 1
        }

        /// <summary>
        /// SaveNRestoreID 항목 (다른 Activity 나 화면 갔다가 돌아올 때 직전 작업 상황과 자료 복원)
        /// </summary>
        public enum eSaveKey
        {
            /// <summary> 개인 정보 취급 방침 표시 여부 확인  </summary>
            PrivacyPolicy,
            /// <summary> 선택된 AP의 SSID 값 </summary>
            SSID,
            /// <summary> 선택된 AP의 Password 값 </summary>
            SSID_PASSWORD,
            /// <summary> IP 주소 값 </summary>
            IP_ADDRESS,
            /// <summary> 서브넷 마스크 값 </summary>
            SUBNET_MASK,
            /// <summary> 게이트웨이 값 </summary>
            GATEWAY,
            /// <summary> DNS 서버 값 </summary>
            DNS_SERVER,
            /// <summary> 사용자 ID </summary>
            USER_ID,
            /// <summary> 사용자 Password </summary>
            USER_PASSWORD,
            /// <summary> 로그인 유지 여부 </summary>
            KEEP_LOGIN,
            /// <summary> 최근 저장된 사용자 ID </summary>
            LATEST_USER_ID,
            /// <summary> 배터리 절전모드 방지 여부 </summary>
            IgnoreBatteryOptimization,
            /// <summary> 매장 Id </summary>
            STORE_ID,
            /// <summary> 매장 명 </summary>
            STORE_NAME,
            /// <summary> Action 페이지 사용자 ID (LookUpStore.Search 화면에서 설정) </summary>
            action_user_id,
            /// <summary> Action 페이지 매장 ID (LookUpStore.Search 화면에서 설정) </summary>
            action_store_id,
            /// <summary> Action 페이지 그룹 ID (LookUpStore.Search 화면에서 설정) </summary>
            action_group_id,
            /// <summary> Action 페이지 대분류 아이콘 (LookUpStore.Search 화면에서 설정) </summary>
            action_device_group,
            /// <summary> Action 페이지 소분류 아이콘 (LookUpStore.Search 화면에서 설정) </summary>
            action_device_icon,
            /// <summary> Widget 설정 페이지 사용자 ID (WidgetConfigure 화면에서 설정) </summary>
            widget_configure_user_id,
            /// <summary> Widget 설정 페이지 게이트웨이 ID (WidgetConfigure 화면에서 설정) </summary>
            widget_configure_gateway,
            /// <summary> Widget 설정 페이지 매장 ID (WidgetConfigure 화면에서 설정) </summary>
            widget_configure_store_id,
            /// <summary> Widget 설정 페이지 그룹 ID (WidgetConfigure 화면에서 설정) </summary>
            widget_configure_control_group,
            /// <summary> Widget 페이지 매장 ID (WidgetConfigure 화면에서 설정) </summary>
            widget_store_id,
            /// <summary> Widget 페이지 그룹 ID (WidgetConfigure 화면에서 설정) </summary>
            widget_control_group,
            /// <summary> Widget 설정 페이지 기기 종류 (WidgetConfigure 화면에서 설정) </summary>
            widget_unit_type,
            /// <summary> Widget 설정 페이지 구분 (WidgetConfigure 화면에서 설정) </summary>
            widget_key,
            /// <summary> Widget 설정 페이지 IP 어드레스 (WidgetConfigure 화면에서 설정) </summary>
            widget_mac_address,
            /// <summary> Widget 설정 페이지 Modbus Function (WidgetConfigure 화면에서 설정) </summary>
            widget_func,
            /// <summary> Widget 설정 페이지 레지스트 어드레스 (WidgetConfigure 화면에서 설정) </summary>
            widget_reg_addr,
            /// <summary> 조회 페이지 히스토리 선택 정보 IP 어드레스 (LookUpStore 화면에서 설정) </summary>
            look_up_store_history_mac_address,
            /// <summary> 조회 페이지 히스토리 기기 종류 (LookUpStore 화면에서 설정) </summary>
            look_up_store_history_condition_work_Type,
            /// <summary> 상태 확인 페이지 목록 Mac (UnitInfoActivity 에서 설정) </summary>
            list_mac_address,
            /// <summary> 매장 리스트 표시 방법) </summary>
            unit_location,
            /// <summary> 제어 리스트 표시 방법) </summary>
            unit_type,
            /// <summary> 제어 리스트 어드레스 방법) </summary>
            unit_address,
        }

        #region PelteLin 50+ IO2Event

        /// <summary>
        /// Values 1–5 line up with eLogicValueTypeCondition and with the first members of
        /// eScheduleConditionType, so the three enums convert by integer cast.
        /// </summary>
        public enum eLogicTypeCondition
        {
            None = 0,
            Sensor = 1,
            Relay = 2,
            Unit485 = 3,
            Temperture = 4,
            Humidity = 5
        }
        public enum eLogicValueTypeCondition
        {
            None = 0,
            Sensor = 1,
            Relay = 2,
            Unit485 = 3,
            Temperture = 4,
            Humidity = 5
        }
        /// <summary>
        /// Stored as an integer, so the order 0–5 is part of the saved rule data. The two label
        /// methods above switch on these names.
        /// </summary>
        public enum eLogicInequalities
        {
            NotEqual = 0,		// !=
            Equal = 1,			// ==
            AndUnder = 2,		// <=
            AndAbove = 3,		// >=
            Under = 4,			// <
            Above = 5,			// >
        }
        public enum eLogicClassification
        {
            None = 0,
            Condition = 1,
            Action = 2
        }
        /// <summary>
        /// Relay (2), Unit485 (3) and IR (4) use the same numbers as eScheduleActionType.
        /// </summary>
        public enum eLogicTypeAction
        {
            None = 0,
            Step = 1,
            Relay = 2,
            Unit485 = 3,
            IR = 4,
            IR485 = 5,
        }
        /// <summary>
        /// SetTick is 10, which leaves a gap after the increase and decrease modes.
        /// </summary>
        public enum eLogicValueTypeAction
        {
            Set = 0,
            ValueIncrease = 1,
            ValueDecrease = 2,

            SetTick = 10
        }
        /// <summary>
        /// Members after the explicit TEMP = 0 count up one by one: HUMI=1, PM2_5=2, PM10=3,
        /// HUMIDITY=4 … POINT=20. Inserting a member shifts every later value.
        /// </summary>
        public enum eSubKeyAction
        {
            TEMP = 0,      // 2023.10.25 서치미디어 (온도 습도) 센서 SM-TH-20-WF
            HUMI,          // 2023.10.25 서치미디어 (온도 습도) 센서 SM-TH-20-WF
            PM2_5,         // 2023.10.27 서치미디어 미세먼지 센서 SM-PM-20-WF
            PM10,          // 2023.10.27 서치미디어 미세먼지 센서 SM-PM-20-WF

            HUMIDITY, 
            TEMPERATURE,       // 온도
            ILLUMINATION,      // 조도
            CO2,
            H2S,
            NH3,
            DI,               // 디지털 입력
            DO,               // 디지털 출력
            STATE,
            VWC,
            EC,
            SALINITY,
            TDS,
            MOISTURE,
            LUX,
            DIGIT,
            POINT,
        }

        // 2023.09.18 THD &  2023.09.24 온습도계 (IOT) & 2023.10.27 Soil Sensor
        public enum eSubKeyActionSM_420
        {
            DCA4_20 = 0,
            DCA = 1,
            DCV = 2
        }

        public enum eSubKeyActionSM_BCT
        {
            BLOCKOUT = 0,
            TEMP = 1,
            CURRENT = 2
        }

        // 20181210 : 기기 확장-추가 : 다이얼
        /// <summary>
        /// 입력 센서 unit_id (relay seq 81-84)
        /// </summary>
        public enum eUnitCode { AC_DETECTOR = 81, DC_DETECTOR = 82, SENSOR = 83, SENSOR_CONTROL = 84 }

        /// <summary>
        /// 이벤트 조건 subKey : DI
        /// </summary>
        public enum eSubKeyActionDI
        {
            DI_00,      // DIO 15Z4P-2FCN5D 4접점
            DI_01,
            DI_02,
            DI_03,

            DI_04,      // XMR DIO 10+2CH
            DI_05,
            DI_06
        }

        /// <summary>
        /// 이벤트 조건 subKey : IOT 기기 설정으로 모드를 변경하는 seqeunce 명령 
        /// </summary>
        public enum eSubKeyActionUnitRelay
        {
            /// <summary>
            /// RELAY12 = 3 is the bitwise OR of RELAY1 (1) and RELAY2 (2). The later members are
            /// plain codes, not flags.
            /// </summary>
            None = -1,
            RELAY1 = 1,
            RELAY2 = 2,
            RELAY12 = 3,
            RELAY1_OFF = 4,
            RELAY2_OFF = 5,
            RELAY1_ON = 6,
            RELAY2_ON = 7,
        }

        /// <summary>
        /// 예약 Action 타입
        /// </summary>
        public enum eScheduleActionType
        {
            None = 0,
            Relay = 2,
            Unit485 = 3,    // 485 명령
            IR = 4,   // IR 명령 (자동 송신) IOT 지원 (EventChanged)
            /// <summary>
            /// IR_485 takes the value 5 implicitly, and Virtual485 is set to 7 explicitly.
            /// </summary>
            IR_485

            , Virtual485 = 7    // 2023.10.11 가상 명령 예약
        }

        /// <summary>
        /// 예약 Condition 타입
        /// </summary>
        public enum eScheduleConditionType
        {
            None = 0,
            Sensor = 1,
            Relay = 2,
            Unit485 = 3,
            Tempertrue = 4,
            /// <summary>
            /// Has the same value as Tempertrue. A switch can hold only one of the two names as a
            /// case label, and converting 4 back to a name may give either one.
            /// </summary>
            Illumination = 4,   // 조도
            Humidity = 5,       // 습도
            WaterLevel = 6,     // 수위
            /// <summary>
            /// Implicitly 7, one after WaterLevel.
            /// </summary>
            Virtual485,         // 하나의 값을 받지 않고, 항상 0

            Unit485_01 = 31,    // 485 명령 입력 : 인버터 사용량, 사용시간 확인 [주의 : EventUnit 사용 - 빌더 강제 지정]
            Unit485_02 = 32,    // 485 명령 입력 : 인버터 사용량, 사용시간 확인 [주의 : EventUnit 사용 - 빌더 강제 지정]
            /// <summary>
            /// Implicit values continue from 32: Unit485_03 = 33 … Unit485_15 = 45.
            /// </summary>
            Unit485_03,
            Unit485_04,
            Unit485_05,
            Unit485_06,
            Unit485_07,
            Unit485_08,
            Unit485_09,
            Unit485_10,
            Unit485_11,
            Unit485_12,
            Unit485_13,
            Unit485_14,
            Unit485_15,

            Virtual485_00 = 70, // 2023.05.29 가상 IOT 485 명령어
            /// <summary>
            /// Virtual485_01 = 71 … Virtual485_15 = 85. The block begins right after the unit485
            /// range ends.
            /// </summary>
            Virtual485_01,
            Virtual485_02,
            Virtual485_03,
            Virtual485_04,
            Virtual485_05,
            Virtual485_06,
            Virtual485_07,
            Virtual485_08,
            Virtual485_09,
            Virtual485_10,
            Virtual485_11,
            Virtual485_12,
            Virtual485_13,
            Virtual485_14,
            Virtual485_15,
            Always = None, // 조건 없음 (항상)
            // 가상 485 상태 조건 (Virtual485_00 ~ Virtual485_15) 의 다른 이름
            V485Begin = Virtual485_00, V485End = Virtual485_15,
            UnitTemperature = Virtual485_00, UnitHumidity, UnitPh, UnitEc, UnitWater, UnitCO2, UnitIlluminance, UnitWindSpeed, UnitVel_Pressure, UnitDust, UnitNoise, UnitSoilTemperature, UnitSoilHumidity, UnitAtmosphericPressure, UnitCO,
            AiFall = Virtual485_00, AiRise, AiOpen, AiShort, AiNoLatch, AiNoDualNormal, AiNoDualFall, AiNoDualRise, EnvLed, EnvFan, EnvPump, EnvCoil, Vav, EnvWater, MotorOpen, MotorClose
        }

        public enum eUnit485StartAddress
        {
            OnOff = 1,
            Button = 2,
            ButtonSec = 3,
            ButtonMin = 4,
            Repeat = 5
        }

        #region Unit485 Address (orderRegAddr2Byte)

        public enum eUnitRelay32lBit
        {
            Relay1 = 1, // RELAY12
            Relay9 = 0x100, // 256 RELAY1
            Relay10 = 0x200 // 512 RELAY2
        }
        public enum eFoxBitHumidity
        {
            Humidity = 0x48, // 72
            Temperature = 0x54 // 84
        }
        public enum eDSFoxXR10BitHumidity
        {
            Temperature = 0x64 // 100
        }
        public enum eFS600RBitHumidity
        {
            Humidity = 0x48, // 72
            Lux = 0x4C, // 76
            Temperature = 0x54, // 84
            CO2 = 0x5A // 90
        }
        public enum eGTX32CBIt
        {
            CO2 = 0x07,
            Temperature = 0x08,
            Humidity = 0x09
        }
        public enum eISTM485NH200BitAmmonia
        {
            Ammonia = 0x02,
            Hydrogensulfide = 0x03
        }
        public enum eEC10Decode
        {
            TEMPERTRUE = 0,
            WATER_CONTENT = 1,
            EC = 2,
            SALINITY = 3,
            TDS = 4
        }
        public enum eECTHNKPH_N01_TR_2Decode
        {
            WATER_CONTENT = 0,
            TEMPERTRUE = 1,
            EC = 2,
            PH = 3
        }
        public enum ePE200ABitAddres
        {
            PH = 0,
            EC = 1
        }
        public enum ePE300BitAddress
        {
            EC = 1,
            PH = 2,
            Temperature = 3
        }
        public enum eAutonicstiTHDInputBitAdresses
        {
            TemperatureInput = 0,
            HumidityResistEID = 1
        }
        public enum eZL7850RDecode
        {
            Temperatrue = 0,
            Humidity = 1
        }
        public enum eFTM01Decode
        {
            Temperatrue = 0,
            Humidity = 1
        }
        public enum eCW_TM100Decode
        {
            Temperatrue = 0,
            Humidity = 1
        }
        public enum eCNTTMC100Decode
        {
            Temperatrue1 = 0,
            Temperatrue2 = 1,
            Temperatrue3 = 2,
            Temperatrue4 = 3,
            Humidity1 = 4,
            Humidity2 = 5,
            Humidity3 = 6,
            Humidity4 = 7
        }
        public enum eSMBTCAddress
        {
            Blackout = 1, // h0001
            Temperature = 2, // h0002
            Current = 3 // h0003
        }
        public enum eSM420Address
        {
            MoistureHumidity = 1, // h0001
            DC420Current = 2, // h0002
            DC420Voltage = 3 // h0003
        }
        public enum eEnvironmentMonitorAddress
        {
            TemperatureDivide10 = 0,
            HumidityDivide10 = 1,
            KeepFromTheDirt = 2, // Lux
            PM2_5 = 3,
            PM10 = 4
        }
        public enum eCWTSAQDecode
        {
            PM10 = 0x00,
            PM2_5 = 0x01,
            Humidity = 0x02,
            Temperatrue = 0x03,
            Press = 0x04,
            Illumination = 0x05,
            PM10Hot = 0x06,
            PM10Cold = 0x07,
            CO2 = 0x08,
            PM2_5Hot = 0x09,
            PM2_5Cold = 0x0A,
            GasSensorPower = 0x0B,
            H2S = 0x0C,
            NH3 = 0x12
        }
        public enum eDIAddress
        {
            Bit14 = 0
        }

        #endregion Unit485 Address

        #endregion PelteLin 50+ IO2Event

        public enum eResult
        {
            /// <summary>
            /// Y = 0 and N = 1, so the default value of this enum is Y.
            /// </summary>
            Y,
            N
        }

        #region mode

        public enum eMode
        {
            UPDATE,
            DELETE,
            COPY,
            INFO,
            ADD,
            SET_DELEGATE,
            UNSET_DELEGATE,
            SET_MANAGER,
            UNSET_MANAGER
        }
        public enum eModeClassify
        {
            EVENT,
            ALARM
        }
        public enum eWorkMode
        {
            NONE = 0,
            EDIT = 1,
            RADIO = 2,
            DELETE = 3,
            MORE = 4,
            ACTION = 5,
            Default = NONE,
            NORMAL = NONE
        }
        public enum eCardViewState
        {
            DATA = 0,
            ADD = 1,
            DELETE = 2,
            BLANK = 3,
            Default = DATA,
            GATEWAY_LIST = DATA
        }
        #endregion

        #region 04_Widget
        public enum eNetworkType
        {
            W,
            E,
            CELLER
        }
        #endregion

        #region act_unitsearch_item

        public enum eDirection
        {
            CCTV,
            LEFT,
            LEFT_STOP,
            RIGHT,
            RIGHT_STOP,
            UP,
            UP_STOP,
            DOWN,
            DOWN_STOP,
            STOP,
            ZOOM_IN,
            ZOOM_OUT
        }

        #endregion

        #region Modbus

        // 20210528 통신 규격 Modbus 로 변경
        // 20210520 명령어 구현 RM5C2
        // RM30LU : 단동 및 양동 제어기 : Function Code 03, 06, 16

        /// <summary>
        /// Modbus Function Code
        /// </summary>
        public enum eModbusFunction
        {
            /// <summary>
            /// Read Discrete Inputs / FC 2
            /// </summary>
            ReadDiscreteInputs = 0x02,

            /// <summary>
            /// Read Coils / FC 1
            /// </summary>
            ReadCoils = 0x01,

            /// <summary>
            /// Write Single Coil / FC 5
            /// </summary>
            WriteSingleCoil = 0x05,

            /// <summary>
            /// Write Multiple Coils / FC 15
            /// </summary>
            WriteMultipleCoils = 0x0F,

            /// <summary>
            /// Read Input Registers / FC 4
            /// </summary>
            ReadInputRegisters = 0x04,

            /// <summary>
            /// Read Multiple Holding Registers / FC 3 - RM5C2
            /// </summary>
            ReadMultipleHoldingRegisters = 0x03,

            /// <summary>
            /// Write Single Holding Register / FC 6
            /// </summary>
            WriteSingleHoldingRegister = 0x06,

            /// <summary>
            /// Write Multiple Holding Registers / FC 16 - RM5C2
            /// </summary>
            WriteMultipleHoldingRegisters = 0x10,

            /// <summary>
            /// R:0xFE / W:0x00 - RM5C2 : 사용하지 않는 모듈에서 Control 하는 명령어
            /// </summary>
            ConotecRequest = 0xFE
        }
        #endregion

        #region PowerController

        // 130 IO명령
        public enum eIO
        {
            /// <summary>
            /// Relay numbers 1–12 match the unit numbers used by getIO2EventUnitNum, which passes
            /// them through unchanged.
            /// </summary>
            Relay1 = 1, // Blackout 기본
            Relay2 = 2, // 2023.09.18 Blackout. RM30L-Contact
            Relay3 = 3, // 2023.06.09 WaterLevel
            Relay4 = 4, // 2023.06.09 WaterLevel
            Relay5 = 5, // 2023.06.13 Blends
            Relay6 = 6, // 2023.06.13 Blends
            Relay7 = 7,
            Relay8 = 8,
            Relay9 = 9, // 2023.07.25 제어보드 릴레이 동시 토글
            Relay10 = 10, // 2023.08.11 윈도우 제어기 start
            Relay11 = 11,
            Relay12 = 12, // 2023.08.11 윈도우 제어기 open

            /// <summary>
            /// Sensor IO numbers start at 80. The unit-number helpers subtract this base.
            /// </summary>
            Sensor = 80,    // 정션 : RM00D02
            Sensor1 = 81,
            /// <summary>
            /// Fire port sits between Sensor1 and Sensor2, which is why sensor unit numbering skips
            /// 82.
            /// </summary>
            SensorFire = 82,    // Fire Port
            Sensor2 = 83,
            Sensor4 = 84,

            /// <summary>
            /// Numeric sensor IO numbers start at 90. The helpers map 91–94 to units 1–4.
            /// </summary>
            NumericalSensor = 90,   //20210122 RM00D0?LU 이상 정션 : 아날로그 센서
            NumericalSensor1 = 91,
            NumericalSensor2 = 92,
            NumericalSensor3 = 93,
            NumericalSensor4 = 94,
            /// <summary>
            /// 95 is left unused, so humidity channels 96–99 give units 6–9 after the offset of 90.
            /// </summary>
            HumiditySensor1 = 96,
            HumiditySensor2 = 97,
            HumiditySensor3 = 98,
            HumiditySensor4 = 99
        }

        public enum eRelayType
        {
            NC = 0,
            NO = 1
        }

        public enum eCMDPowerController
        {
            SET_IO = 0, // 설정
            IO_TOGGLE_TO_TOGGLE = 1,
            SET_IO_SCHEDULE = 2,   // 입력
            RELAY_SCHEDULE = 3,
            /// <summary>
            /// Members from here on are numbered implicitly, starting at 4: IO_CONTACT=4,
            /// RECONNECT=5 … INIT_SENS=20. New commands must be added at the end.
            /// </summary>
            IO_CONTACT,
            RECONNECT, // 입력. 연결번호 변경
            IR_SCHEDULE,    //송신
            IR_DETECT,  // 수신
            IR_DETECT_STOP,
            SEND_IR,
            SEND_485_IR,
            TEST_IR,    // 테스트
            INIT, // 입력 : 리모콘 설정 초기화
            RESET, // 입력 : 리모콘 설정 초기화
            UPDATE, // 000  읽기
            GET_ADC_VALUE, // 입력
            REFRESH_AP,
            NET_TYPE,

            CTRL_485,
            CTRL_485_FIND,

            INIT_SENS
        }
        #endregion

        #region Control485
        // 측정 종류 (CODE_SUB subKeyAction)
        public enum eCtrl485Action
        {
            TEMP,
            HUMI
        }

        // 기본 명령 정의 - pUnitType 종류에 따라서 "00" 이냐 "10" 이냐 결정된다. pUnitType 참조하는 값
        public enum eCtrl485Command // Device::GetDictionaryByCommand
        {
            /// <summary>
            /// Implicit values from 0 (UP=0 … CORRECTION=20). The position of each member is its
            /// command index.
            /// </summary>
            UP,
            UP_STOP,
            UP_STOP_S,
            UP_STOP_M,
            DOWN,
            DOWN_STOP,
            DOWN_STOP_S,
            DOWN_STOP_M,
            LEFT,
            RIGHT,
            STOP,
            VERSION,
            ADDR_CHANGE,
            REQUEST,
            FIND,
            CONTROL,
            OUT_DELAY,
            OUT_DEVIATION,
            HYSTERESIS,
            SETTING,
            CORRECTION, // 온습도 보정치
        }

        public enum eUnitType
        {
            /// <summary>
            /// Grouped in blocks by hundreds (1xx base units, 2xx relay controllers, 3xx motors,
            /// 5xx 485 sensors, 7xx virtual 485, 8xx schedules), but some members sit outside their
            /// block in the source order. Examples are GTX32C = 531 listed before 517, and
            /// WANGJO_RELAY8 = 306 listed after 352.
            /// </summary>
            NONE = -1,

            RELAY = 101,
            IR = 102,       // PelteLin 5.2 2023.07.25 IR 리모컨
            SENSOR = 108,
            ENVIRONMENT_SENSOR = 109,
            EXT = 110,
            SYVEDOR = 111,    // PelteLin 5.2 2023.07.25 SyveDorJ5508

            RELAY_CONTROL = 201, // PelteLin 5.3 2023.08.11 윈도우 제어기 (20V8 + 2.0 * FR-MKR-01, v5.1.3 + 16)
            RM_30L = 202,
            MC_220 = 203,
            RM_5C2 = 210,
            DR_5C2 = 211, Q_5C8 = 212, T_5C4 = 213, // 자동 동작 조건/동작 단말 (값 미상: 겹치지 않는 번호)
            RM_2C2 = 214, RM_4C6 = 215,
            RELAY_BUTTON = 216, RELAY_TOGGLE = 217, RELAY_WAIT = 218, RM_4C2 = 219, RM_4C4 = 220, // 그룹 스케줄 동작 단말 (값 미상: 겹치지 않는 번호)
            PC_CONTROL = 250,
            BOILER = 260, CNT_CONTROL_USB_2 = 261, SGD_GC = 262, SGD_GC_2 = 263, // 상태 조건 단말 (값 미상: 겹치지 않는 번호)

            MOTOR_CONTROL = 301,    //20151007
            MOTOR_MTC485_DC = 302,
            MOTOR_MTC485_AC = 303,
            MT_5AC = 304,
            MT_5DC = 305,

            DI_W06 = 351,   // XMR : 디지털 입력 16 채널 PCB 타입
            DI_D04 = 352,   // XMR : 디지털 입력 10 채널 DIN 타입

            WANGJO_RELAY8 = 306, // PelteLin 5.2 2023.07.25 8채널 릴레이 모듈-RS485
            MOTOR_AC_KDU100 = 307,
            AIRCONDITIONER = 308,
            DOOR_LOCK = 309,
            LIGHTING_AURORA_KD1000 = 310,
            PV_BLIND_WINDOW_SPURT = 311, PV_BLIND_WINDOW_TILT = 312,

            WIND_DIRECTION = 401,
            WIND_SPEED = 402,
            TX_R4_16 = 403, // PelteLin 5.2 2023.07.25 Millo WX202
            TX_R4_0711 = 407,
            TM_F_0711 = 408,
            FX_R4 = 404, // PelteLin 5.2 2023.07.25 Millo WX201
            PR_3000_FXJT_N01 = 405,  // PelteLin 5.2 2023.06.28 [FX-JT-N01] 태양광 센서
            PR_3000_FSJT_N01 = 406,  // PelteLin 5.2 2023.06.28 [FS-JT-N01] 태양광 센서

            CONOTEC_TEMP = 501,
            CONOTEC_TEMP_HUMI = 502,
            ENVIRONMENTAL_MON = 503,
            FOX_2001FR = 504,
            ENV_TEMP_HUMI = 505,
            SM_BCT = 506,   // PelteLin 5.2 2023.07.25 서치미디어 전력센서 SM-BCT-S20-RC
            AUTONICS_THD = 507,
            IS_TM_485_NH_200 = 508, // PelteLin 5.2.5 2023.09.18
            SM_420 = 509, // PelteLin 5.2.5 2023.09.18
            KD5870B = 510,
            XKC_Y25_RS485 = 511, // PelteLin 5.2.5 2023.09.18 감우센서 XKC-Y25-RS485_2
            CNT_TM100 = 512, // 씨앤티 std
            CNT_TMC100 = 513, // 씨앤티 tmc
            FOX_300AR1 = 514, // FOX 300AR1
            EC10_SOIL_C = 515, // EC10 Soil
            FS_600R = 516, // FS 600R 토양센서 
            GTX32C = 531,
            SIEM_2000F3R = 532,
            SIEM_2000FR = 533,
            SAM_7001 = 534,
            SDS_G411 = 535,

            JF_PRESSURE = 517, // 진흥정공 압력센서
            CWT_SAQ = 518, // 씨더블유티 토양센서
            PYR20 = 519, // 씨더블유티 일사량센서
            ALS20 = 520, // 씨더블유티 루미센서
            P5507 = 521, // 씨더블유티 압력센서

            ECTHNKPH_N01_TR_2 = 522, //  2023.11.28 PelteLin 5.3.x 진흥정공 기존꺼 : 토양 토양 온도/수분 측정,0~55℃,0~100%, TH-XX--N01-TR-2
            RS_CO2_N01_2 = 523, //  2023.11.28 PelteLin 5.3.x 진흥정공 기존꺼 : 토양 이산화탄소 측정, CO2 N01 TR 2
            pE_200A = 524, // PelteLin 5.3.x 2023.11.29 PS-EO-200A - 포텐시오미터 식 EC, pH, ORP 센서
            DSFOX_XR10 = 525, // PelteLin 5.3.x 2023.11.29 DS-FOX-XR10 - 토양질(EC,VWC,TEMP) 3종 센서
            FOX_8300R1 = 526, // PelteLin 5.3.x 2023.11.30 FOX-8300R1 - 토양질(EC,VWC,TEMP) 3종 센서
            ZL_7850R = 527, // PelteLin 5.3.x 2023.11.30 ZL-7850R - 토양질(EC,VWC,TEMP) 3종 센서
            SM7870B = 528, // PelteLin 5.3.x 2023.12.06 SM7870B - 토양질(EC,VWC,TEMP) 3종 센서
            ZTS_300AL_RA_N01 = 529, // PelteLin 5.3.x 2023.12.06 ZTS 300AL 정션10채널 분전반
            PE_300 = 530, // PelteLin 5.3.x 2023.12.07 PE300 - EC, PH 센서

            FTM01 = 541, //  [3.3.2] 2023-01-19 추가
            ICTS_TEMP = 550,

            FND_4DIGIT = 601,   // 20180801 FND 2종 추가
            FND_6DIGIT = 602,

            IR_1CH = 611,   // 적외선 수신기

            V_485 = 701,       // 가상의 485 누들 저장 - RM5C2
            V_485_SAVE = 702,       // 가상의 485 누들 저장 - RM5C2
            V_485_LEN2 = 703,       // 가상의 485 누들 저장 - RM5C2
            V_485_2 = 704,       // 가상의 485 누들 저장 - RM5C2

            V_485_SAVE_2 = 705,       // 가상의 485 누들 저장 - RM5C2

            SCHEDULE_RELAY = 801,
            SCHEDULE_IR = 802,
            SCHEDULE_UNIT485 = 803,

            AUTO_MODE = 811,
            AUTO_MODE_NEW = 812,

            /// <summary>
            /// BLANK (91) and ADD (99) carry the same values as the matching members of eUnitGroup,
            /// so UI placeholders keep one number across both enums.
            /// </summary>
            BLANK = 91,     // 기기 미등록 Android UI 아이콘
            BLANK_LINE = 92,     // 기기 미등록 Android UI 아이콘 (줄만 디스플레이)
            ADD = 99,       // 등록 Android UI 아이콘

            SA_IR1 = 900,               // 적외선 송수신기 : 컨트롤 485에서 완전하게 뺀 IR 송수신 장치
            REMOTE_COUNTER = 901,       // 원격 카운터
            WATCHDOG = 902, // 20150508 원격 워치독 (EventFlag)
            ALL = 1000,
            MOTOR = 1001,
            OUT = 1002,
            IN = 1003,
            INOUT = 1004
        }

        public enum eUnitGroup
        {
            NONE = -1,

            POWER = 0, // 전원
            POWER_SCHEDULE = 1, // 예약

            IR = 2, // 적외선

            SENSOR = 3, // 입력
            TEMPERATURE = 4, // 온도

            UNIT485 = 5, // 485

            REMOTE_COUNTER = 6,
            WATCHDOG = 7,

            UNIT485_SCHEDULE = 8,


            EXT = 70,


            /// <summary>
            /// Must stay equal to eUnitType.BLANK (91).
            /// </summary>
            BLANK = 91, // 기기 미등록 Android UI 아이콘
            /// <summary>
            /// Must stay equal to eUnitType.ADD (99).
            /// </summary>
            ADD = 99 // 등록 Android UI 아이콘
        }

        // 2018.4.11 1.50d 센서 그룹 종류
        public enum eEnvironmentSensor
        {
            None = 0,
            TEMPERATURE = 10,           // 온도
            TEMPERATURE_HUMIDITY = 20,  // 온습도
            ILLUMINATION = 30,          // 조도
            WATERLEVEL = 40,            // 수위
            SUPPLY = 50                 // 전원
        }

        /// <summary>
        /// The high byte selects the relay and the low byte the mode. For example, 0x0101 is relay
        /// 1 toggle and 0x0216 is relay 2 in minutes. The plain values 1 and 2 carry no relay byte.
        /// </summary>
        public enum eValdanorRM5C2RegAddr
        {
            /// <summary>
            /// 토글 : 확인 - param1 : uint16 - 8000 (0x1F40) 일 때, 일반 토글, param1 : uint16 - 8001 (0x1F41) 일 때, 전동 토글
            /// </summary>
            TOGGLE = 1,

            /// <summary>
            /// 10군 RELAY1 : 지정시간 토글 (제어 수신 시 RELEAY 해당 시간 동안 ON. 설정된 제어 리드 타임과 고지연 타임은 무시된다.)
            /// </summary>
            TOGGLE_RELAY1 = 0x0101,

            /// <summary>
            /// 10군 RELAY2 : 지정시간 토글 (제어 수신 시 RELEAY 해당 시간 동안 ON. 설정된 제어 리드 타임과 고지연 타임은 무시된다.)
            /// </summary>
            TOGGLE_RELAY2 = 0x0201,


            /// <summary>
            /// pB : 지정시간 토글 (제어 수신 시 RELEAY 해당 시간 동안 ON. 설정된 제어 리드 타임과 고지연 타임은 무시된다.)
            /// </summary>
            BUTTON = 2,

            /// <summary>
            /// 10군 RELAY1 : 1/10 초 (0.1 sec) ON 수신 시 RELEAY OFF 이면 해당 시간 동안 ON, RELEAY ON 이면 해당 시간 OFF
            /// </summary>
            BUTTON_100MS_RELAY1 = 0x0102,

            /// <summary>
            /// 10군 RELAY2 : 1/10 초 (0.1 sec) ON 수신 시 RELEAY OFF 이면 해당 시간 동안 ON, RELEAY ON 이면 해당 시간 OFF
            /// </summary>
            BUTTON_100MS_RELAY2 = 0x0202,

            /// <summary>
            /// 10군 RELAY1 : 초 (sec) ON 수신 시 RELEAY OFF 이면 해당 시간 동안 ON, RELEAY ON 이면 해당 시간 OFF
            /// </summary>
            BUTTON_SEC_RELAY1 = 0x010C,

            /// <summary>
            /// 10군 RELAY2 : 초 (sec) ON 수신 시 RELEAY OFF 이면 해당 시간 동안 ON, RELEAY ON 이면 해당 시간 OFF
            /// </summary>
            BUTTON_SEC_RELAY2 = 0x020C,

            /// <summary>
            /// 10군 RELAY1 : 분 (min) ON 수신 시 RELEAY OFF 이면 해당 시간 동안 ON, RELEAY ON 이면 해당 시간 OFF
            /// </summary>
            BUTTON_MIN_RELAY1 = 0x0116,

            /// <summary>
            /// 10군 RELAY2 : 분 (min) ON 수신 시 RELEAY OFF 이면 해당 시간 동안 ON, RELEAY ON 이면 해당 시간 OFF
            /// </summary>
            BUTTON_MIN_RELAY2 = 0x0216 //534
        }

        /// <summary>
        /// ACTION_KEEP_* codes share a block: the first unit picks the base (5, 6, 7, 8) and the
        /// combined forms use hexadecimal registers from 0x0038 to 0x0057.
        /// </summary>
        public enum eValdanorRelayRegAddr
        {
            TOGGLE = 1,
            BUTTON_100MS = 0x0002,
            BUTTON_SEC = 0x000C,
            BUTTON_MIN = 0x0016,
            BUTTON_10SEC = 0x0020, // 2023.11.16 - RM30L
            ACTION_KEEP_SEC = 5, //0x0005
            ACTION_KEEP_SEC_100MS = 0x0038, // 56
            ACTION_KEEP_SEC_MIN = 0x0039,
            ACTION_KEEP_SEC_10SEC = 0x003A,
            ACTION_KEEP_100MS = 6, //0x0006
            ACTION_KEEP_100MS_SEC = 0x0041,
            ACTION_KEEP_100MS_MIN = 0x0043,
            ACTION_KEEP_100MS_10SEC = 0x0044,
            ACTION_KEEP_MIN = 7, //0x0007
            ACTION_KEEP_MIN_SEC = 0x004B,
            ACTION_KEEP_MIN_100MS = 0x004C,
            ACTION_KEEP_MIN_10SEC = 0x004E,
            ACTION_KEEP_10SEC = 8, //0x0008
            ACTION_KEEP_10SEC_SEC = 0x0055,
            ACTION_KEEP_10SEC_100MS = 0x0056,
            ACTION_KEEP_10SEC_MIN = 0x0057 // 87
        }

        public enum eCCTVType
        {
            None = -1,
            User = 0,

            /// <summary>
            /// Vendor cameras are numbered from 10 upward. None (-1) and User (0) sit below the
            /// vendor range.
            /// </summary>
            VSTARCAM = 10, // Vstar 플랫폼
            VSTARTCAM1 = 11, //GW-FC80 상용화 제품
            VSTARTCAM2 = 12, //iROCKEVTECH_A20_2
            ESCA_D1 = 13, // 이스카 D1

            // 2019. 4. 3. PelteLin 1.50 ECS 추가
            NEXT_2200FHD = 14,          // 넥스트 NEXT-2200FHD 아날로그 카메라. IOT 프로토콜 (BNC 타입)
            NETCURY_NTI_300MINI = 15,   // 넷큐리 NetCURY NTI-300MINI IP
            NETCURY_NTI_300FW = 16,     // 넷큐리 NetCURY NTI-300FW IP
            HANWHA_TYPE2 = 17,          // 한화 SNP-6320RH IP
            IR_IPC_2013A = 18,          // 삼보 IR-IPC-2013A IP
            HIKVISION = 19,             // 하이크비전 DS-2CE77D0T-IT3FS TI DVR
            S1_NVR = 20,                // 에스원 이앤 DVR NVR-4CH-4K NVR
            DAHUA_HCVR = 21,            // 다후아테크놀로지 DAHUA-HCVR DVR
            FOCUS_HNS = 22,             // FOCUS-HNS DVR
                                        // 2019. 11. 21. PelteLin 2.0 처리
            EGPIS = 23,                 // EGPIS IP
            SKN_IP2136IR_AI = 24,        // SKN IP2136IR-AI IP
            SAMSUNG_WISENET = 25        // SAMSUNG WISENET IP

            ,
            USER1 = 26,
            USER2 = 27
        }

        public enum eCCTVCommand
        {
            NONE = 0,
            LEFT = 1,
            RIGHT = 2,
            UP = 3,
            DOWN = 4
        }

        #endregion Control485

        #region Control485

        // 2016.3.23 추가 제어종류
        public enum eCMDExt
        {
            OPEN = 71,
            NORMAL_MODE = 72,
            OPEN_MODE = 73,
            CLOSE_MODE = 74,
            RECONNECT = 75,
            ADD_MANAGER_ID = 76,
            CUSTOM_CMD = 77,    // PelteLin 2.0 : 임의의 명령 전송
        }

        public enum eHttpMethod
        {
            GET = 0,
            POST,
            PUT,
            DELETE
        }


        #endregion Control485

        #region Action
        public enum eValdanorMotorRegAddr
        {
            MOTOR = 0x0001,
            MOTOR_STOP_100MS = 0x0002,
            MOTOR_STOP_SEC = 0x0003,
            MOTOR_STOP_MIN = 0x0004,
            MOTOR_ACTION_KEEP = 0x0005, MOTOR_ACTION_KEEP_100MS = 0x0006, MOTOR_ACTION_KEEP_MIN = 0x0007, MOTOR_ACTION_KEEP_10SEC = 0x0008, // (값 미상: 겹치지 않는 번호)
            ACTION_ONLY_1SEC_2SEC = 0x0009, ACTION_ONLY_1SEC_3SEC = 0x000A, ACTION_ONLY_2SEC_3SEC = 0x000B
        }


        /// <summary>
        /// Value Type
        /// - v: $V,1 또는 $V,10 으로 시작 ex) $V,10,KEEP_0.1S
        /// - sa: $VS,1 또는 $VS,10 으로 시작  ex) $VS,10,KEEP_0.1S
        /// </summary>
        public enum eValueType
        {
            /// <summary>
            /// Two-letter codes are grouped in blocks of ten from explicit bases: TP starts at 11,
            /// WD at 21 and BO at 31. The implicit members continue from those bases: HM=12, WS=22,
            /// CU=32 … D4=35, DC=36, DV=37, SU=38, V1=39, VS=40, V2=41, PR=42, SR=43, PH=44.
            /// </summary>
            NO, // $EA, $XX
            DI, // $W1DI, $WODI
            DO, // $W1DO, $WODO
            SM, // $W1SM, $W0SM
            TP = 11, // $W0TP
            HM, // $W0HM
            LX, // $W0LX
            WL, // $W0WL
            MO, // $W0MO
            WD = 21, // $W0WD, XXWD, SAWD
            WS, // $w0WS, XXWS, SAWS
            FD, // $W0FD
            UD, // $W0UD
            NH, // $W0NH
            HS, // $W0HS
            EC, // $W0EC
            SA, // $W0SA
            TD, // $W0TD

            BO = 31, // $v,10,BO
            CU, // $v,10,CU
            VO, // $v,10,VO
            CO, // $v,10,CO

            D4,
            DC, // $v,10,DCA, $v,10,DCA12.0
            DV, // $v,10,DCVLT, $v,10,DCV0.27, $v,10,DCVH

            SU, // $v,10,SUW, $v,10,SUA, $v,10,SUP, (UNIT485_CT_GEN_IND_MULTI), (UNIT485_CT_GEN_SIN_MULTI)
            V1, // $VS,1, (RELAY_485_PC), (RELAY_485_RC_HL, RELAY_485_RC_HL_SAVE, RELAY_485_RC_NB_HL, RELAY_485_RC_NB_HL_SAVE), (UNIT485_SC_REPET, UNIT485_SC_REPEAT), (UNIT485_IT_FSJT_N01, UNIT485_IT_FSJT_DST), (RELAY_485_WJ_R8)
            VS, // $VS,10, (RELAY_485_RC_NB_4), (RELAY_485_RC_NB_4_LEN2)
            V2, // $VS,2, (AC420,03640000), (AC420,03640001)

            PR, // (UNIT485_IT_FSJT_N01, UNIT485_IT_FSJT_DST)
            SR, // (UNIT485_IT_FSJT_N01, UNIT485_IT_FSJT_DST)

            PH, 
            
            /// <summary>
            /// IN, OUT, INOUT and ALL sit at 96–99, above every value code, so they can serve as
            /// filters without clashing with a real type.
            /// </summary>
            IN = 96,
            OUT = 97,
            INOUT = 98,
            ALL = 99
        }


        public enum eRelayValdanorRM30L
        {
            /// <summary>
            /// The tens digit gives the action family and the units digit gives the time unit. For
            /// example, 21 is button on in seconds and 73 is keep 10 s then minutes.
            /// </summary>
            NONE = 0, // 기기 초기 값을 맞출 때 사용됨
            TOGGLE = 10,
            BUTTON_ON = 20,
            BUTTON_ON_SEC = 21,
            BUTTON_ON_MIN = 22,
            BUTTON_ON_10SEC = 23,
            BUTTON_OFF = 30,
            BUTTON_OFF_SEC = 31,
            BUTTON_OFF_MIN = 32,
            BUTTON_OFF_10SEC = 33,
            ACTION_KEEP = 40,
            ACTION_KEEP_SEC_100MS = 41,
            ACTION_KEEP_SEC_MIN = 42,
            ACTION_KEEP_SEC_10SEC = 43,
            ACTION_KEEP_100MS = 50,
            ACTION_KEEP_100MS_SEC = 51,
            ACTION_KEEP_100MS_MIN = 52,
            ACTION_KEEP_100MS_10SEC = 53,
            ACTION_KEEP_MIN = 60,
            ACTION_KEEP_MIN_SEC = 61,
            ACTION_KEEP_MIN_100MS = 62,
            ACTION_KEEP_MIN_10SEC = 63,
            ACTION_KEEP_10SEC = 70,
            ACTION_KEEP_10SEC_SEC = 71,
            ACTION_KEEP_10SEC_100MS = 72,
            ACTION_KEEP_10SEC_MIN = 73,
        }
        #endregion

        #region LookupStore

        public enum eUnitLocation
        {
            None = 0,
            IN,
            OUT,
            UNIT485
        }

        public enum eSortMethod
        {
            None = -1,
            AddrAsc = 0,
            AddrDesc = 1,
            NameAsc = 2,
            NameDesc = 3,
            LatestAsc = 4,
            LatestDesc = 5,
        }

        /// <summary>
        /// 읽은 데이터에 대한 비교 조건
        /// </summary>
        public enum eComparisonCondtion
        {
            Equal = 0,
            Less = 1,
            More = 2
        }

        public enum eUnitTypeGroup
        {
            ACTION = 0,
            ACTION_ONLY = 1,
            SENSOR = 2,
        }

        public enum eUnitActionMethod
        {
            None = -1, // (X)
            Remote = 0, // (A) 자동_원격
            Local = 1, // (B) 자동_현장
            Manual = 2,
            기본 = Remote,
            Unknown = None
        }

        public enum eUnitActionState
        {
            /// <summary>
            /// Several names share a value: STOP and OFF are both 0, while UP, ON, ONOFF and AutoUp
            /// are all 1. A switch can use only one name for each value, and ToString may return
            /// any of the aliases.
            /// </summary>
            None = -1, // (X)
            STOP = 0, // 정지
            OFF = 0, // 오프
            UP = 1, // ($VS,1) 상승
            ON = 1, // ($w0RO,1) 온
            ONOFF = 1, // 2019.3.3 모드 릴레이 확인 하여 작동 했을 때
            DOWN = 2, // ($VS,2)  하강
            OFFON = 2, // 2019.3.3 모드 릴레이 확인 하여 작동 했을 때
            ONON = 3, // @DOWNUP

            ACTION_KEEP = 5,
            ACTION_KEEP_100MS = 6,
            ACTION_KEEP_MIN = 7,
            ACTION_KEEP_10SEC = 8,

            /// <summary>
            /// Mixed keep codes use the tens digit for the first unit, with 6x for sec, 7x for 100
            /// ms, 8x for min and 9x for 10 s. These numbers differ from eUnitRelayAction and
            /// eRelayValdanorRM30L, so they must not be cast between those enums.
            /// </summary>
            ACTION_KEEP_100MS_SEC = 70,
            ACTION_KEEP_100MS_MIN = 72,
            ACTION_KEEP_100MS_10SEC = 73,

            ACTION_KEEP_SEC_100MS = 61,
            ACTION_KEEP_SEC_MIN = 62,
            ACTION_KEEP_SEC_10SEC = 63,

            ACTION_KEEP_MIN_100MS = 80,
            ACTION_KEEP_MIN_SEC = 81,
            ACTION_KEEP_MIN_10SEC = 83,

            ACTION_KEEP_10SEC_100MS = 90,
            ACTION_KEEP_10SEC_SEC = 91,
            ACTION_KEEP_10SEC_MIN = 92,


            AutoUp = 1,
            AutoDown = 2,
            /// <summary>
            /// 0x101 equals LocalOn, and LocalOff (0x100) has no other alias.
            /// </summary>
            ManualUp = 0x101,
            ManualDown = 0x202,


            
            LocalOff = 0x100,
            LocalOn = 0x101
        }

        public enum eUnitRelayAction
        {
            None = -1, // (X)
            OFF = 0, // ($VS,10, OFF) 릴레이 오프
            ON = 1, // (W1RO,1) 릴레이 온
            /// <summary>
            /// The overlap modes start at 0xFF00 so they cannot clash with the small action codes
            /// (0–53) used in the same field.
            /// </summary>
            ON2 = 0xFF00, // (W1RO,65280) 라이오 오버랩 모드 2(참고로 1은 순차이다 시간 지연이 발생하면 EMS 차단기 같은 경우 고장이 발생할 수 있다.)
            OFFOFF = 0xFF01, // (W1RO,65281) 라이오 오버랩 모드 3(참고로 1은 순차이다 시간 지연이 발생하면 EMS 차단기 같은 경우 고장이 발생할 수 있다.)
            ONON = 0xFF02, // (W1RO,65282) 라이오 오버랩 모드 4(참고로 1은 순차이다 시간 지연이 발생하면 EMS 차단기 같은 경우 고장이 발생할 수 있다.)
            OFFON = 0xFF03, // 라이오 오버랩 모드 5
            ONOFF = 0xFF04, // 라이오 오버랩 모드 6
            TOGGLE = 0xFF05,
            SETTING_ACTION = 12,

            BUTTON_ON = 20,
            BUTTON_ON_SEC = 21,
            BUTTON_ON_MIN = 22,
            BUTTON_ON_10SEC = 23,
            BUTTON_OFF = 30,
            BUTTON_OFF_SEC = 31,
            BUTTON_OFF_MIN = 32,
            BUTTON_OFF_10SEC = 33,
            NORMAL = 34,                // PelteLin 1.50.06.07 new "기본액션"
            ACTION_STOP_100MS = 35, // PelteLin 2.2 2021.07.28 반복동작이 동작 중 일 때
            ACTION_STOP_SEC = 36, // PelteLin 2.2 2021.07.28 정지
            ACTION_STOP_MIN = 37, // PelteLin 2.2 2021.07.28 반복동작이 여유 관계로 중지 된다.
            ACTION_KEEP = 38, // PelteLin 2.3 2021.07.10 기본 "유지형 액션"
            ACTION_KEEP_100MS = 39, // PelteLin 1.50.06.07 new "온"
            ACTION_KEEP_MIN = 40, // PelteLin 1.50.06.07 new "오프"
            ACTION_KEEP_10SEC = 41, // PelteLin 1.50.06.07 new "온오프"
            ACTION_KEEP_100MS_SEC = 42, // PelteLin 2.3 2021.07.10 0.1 초 후 초동작
            ACTION_KEEP_100MS_MIN = 43, // PelteLin 2.3 2021.07.10 0.1 초 후 분동작
            ACTION_KEEP_100MS_10SEC = 44, // PelteLin 2.3 2021.07.10 0.1 초 후 10초동작
            ACTION_KEEP_SEC_100MS = 45, // PelteLin 2.3 2021.07.10 1 초 후 0.1초 동작
            ACTION_KEEP_SEC_MIN = 46, // PelteLin 2.3 2021.07.10 1 초 후 분 동작
            ACTION_KEEP_SEC_10SEC = 47, // PelteLin 2.3 2021.07.10 1 초 후 10초 동작
            ACTION_KEEP_MIN_100MS = 48, // PelteLin 2.3 2021.07.10 1 분 후 0.1초 동작
            ACTION_KEEP_MIN_SEC = 49, // PelteLin 2.3 2021.07.10 1 분 후 초 동작
            ACTION_KEEP_MIN_10SEC = 50, // PelteLin 2.3 2021.07.10 1 분 후 10초 동작
            ACTION_KEEP_10SEC_100MS = 51, // PelteLin 2.3 2021.07.10 10초 후 0.1초 동작
            ACTION_KEEP_10SEC_SEC = 52, // PelteLin 2.3 2021.07.10 10초 후 초 동작
            ACTION_KEEP_10SEC_MIN = 53, // PelteLin 2.3 2021.07.10 10초 후 분 동작
            ALL_ON = 60, ALL_OFF = 61, ALL_STOP = 62, ALL_RESET = 63, // 전체 동작 (시간 없음)
        }

        public enum eUnitMotorAction
        {
            None = -1,
            STOP = 0,
            UP = 1,
            DOWN = 2,
            UP_STOP = 3,
            UP_STOP_S = 4,
            UP_STOP_M = 5,
            DOWN_STOP = 6,
            DOWN_STOP_S = 7,
            DOWN_STOP_M = 8
        }


        public enum eEventGroupIDSection
        {
            /// <summary>
            /// Zero is CONDTION, so a default value reads as the condition section.
            /// </summary>
            CONDTION = 0,
            ACTION = 1
        }


        #endregion LookupStore

        public enum eAlignV
        {
            Top = 1,
            Center = 2,
            Bottom = 3
        }

        /// <summary>
        /// 정렬 가로
        /// </summary>
        public enum eAlignH
        {
            Left = 1,
            Center = 2,
            Right = 3
        }

        #region Holding

        /// <summary>
        /// 기기 설정 홀딩 액션 타입
        /// </summary>
        public enum eSettingHoldingMode
        {
            NONE = 0,

            /// <summary>
            /// 기기 설정 > 버튼 설정
            /// - 공유 설정 : 기본은 0, 조명 1 -> LightMode
            /// </summary>
            MODE_BUTTON = 1024,

            /// <summary>
            /// 기기 설정 > 릴레이 설정
            /// - 액션 상세 1 : 릴레이 선택
            /// - 액션 상세 2 : NO, NC 선택
            /// - 개별 설정 : 출력 선택
            /// </summary>
            OUTPUT_TYPE = 50,

            /// <summary>
            /// 기기 설정 > 액션 시간 설정 : 10초 / 10센치 / 분 단위 선택
            /// - 개별 설정 : 시간 단위
            /// </summary>
            ACTION_TIME_MODE = 51,

            /// <summary>
            /// 기기 설정 > 액션 시간 설정 : 설정 값 입력(숫자)
            /// - 개별 설정 : 시간
            /// </summary>
            WAIT_TIME = 52,

            /// <summary>
            /// 기기 설정 > 저장 버튼
            /// </summary>
            MODE_SAVE = 53,

            /// <summary>
            /// ZTSSync 동기화 설정 키 번호 (2023.10.19 기준 서치미디어 [단상 전류 센서 RS485 (HOLD) SM-BCT-S20-RC]
            /// </summary>
            MODE_SYNC = 1280,
            CONTROL = 1281,
            DCA4_20_DECIMAL = 1282
        }

        /// <summary>
        /// Holding Collection 타입
        /// - "" 없으면 NONE
        /// </summary>
        public enum eSettingHoldingCollection
        {
            /// <summary>
            /// An empty collection string maps to NONE (0).
            /// </summary>
            NONE = 0,
            ADDR_CHANGE = 1,             // 서치미디어 기기 주소 변경
            DCA4_20_MIN = 2,             // 서치미디어 아날로그 센서 START
            DCA4_20_MAX = 3,             // 서치미디어 아날로그 센서 END
            DCA4_20_DECIMAL = 4,
            DCA = 5,
            DCA_MV = 6,
            DCV_RES1 = 7,
            DCV_RES2 = 8,
            TEMP = 9,
            CURRENT = 10,
            SENSOR_CURR = 11,
            SOIL_TYPE = 12
        }

        public enum eFirmUpdateFlag
        {
            None = 0,
            /// <summary>
            /// 전송 중
            /// </summary>
            WorkInProgress = 1,
            /// <summary>
            /// 전송 완료
            /// </summary>
            WorkComplete = 2,
            /// <summary>
            /// Values below zero are packet errors, while 4, 5 and 10 are server-side errors. A
            /// check such as "value &lt; 0" therefore does not catch the server errors.
            /// </summary>
            NoUpdatedFiles = 3,
            /// <summary>
            /// 체크섬 오류가 발생
            /// </summary>
            Err_CheckSum = -1,
            /// <summary>
            /// 패킷의 처음 STX 부분 값이 0x02가 아님
            /// </summary>
            Err_STX = -2,
            /// <summary>
            /// STX, [LEN], [DATA], CRC, ETX이루어진 페이지의 구성 길이가 잘못 되어 있음. 펌웨어 파일 혹은 서버에서 오류 발생 가능성이 있음. 현재 상수 120이 들어가 있음
            /// </summary>
            Err_DataLength = -3,
            /// <summary>
            /// 서버로 부터 가져오는 패킷이 하나 부터 정상 숫자 순서가 아님
            /// </summary>
            Err_PacketNumber = -4,
            /// <summary>
            /// 서버로 부터 패킷을 가져 오지 못함
            /// </summary>
            Err_TimeOut = -9,
            /// <summary>
            /// PacketProcess쪽에서는 정상이나 서버에서 오류를 내는 오류
            /// </summary>
            Err_ServerPacketNumber = 4,
            /// <summary>
            /// PacketProcess쪽에서는 정상이나 서버에서 오류를 내는 오류
            /// </summary>
            Err_ServerTimeOut = 5,
            /// <summary>
            /// PacketProcess쪽에서는 정상이나 서버에서 오류를 내는 오류
            /// </summary>
            Err_ServerException = 10
        }

        public enum eFirmwareType
        {
            NONE = -1,
            RMPW_3LAYER = 0,
            RMPW_1LAYER = 1,
            MB_10A = 2,
            SA_IR1 = 3,
            SA_30C = 4,
            MB_12A = 5,
            GW_485 = 6,
            GW_485_AI = 7,
            LORA_GW = 8,     // LoRa S1130_GW5
            RESERVE5 = 9,
            GW_PC = 10,
            RMPW_NANO = 11
        }

        // INFO/CODE_SEQUENCE 의 code_type (새 키 발급)
        public enum eCodeSequence
        {
            UNIT_SCHEDULE
        }

        public enum eCodeType
        {
            DEVICE_TYPE = 0,
            IR_PRODUCT = 1,
            IR_MAKER = 2,
            IR_MODEL = 3,
            IR_FUNCTION = 4,
            IR_REMOCON = 5,
            CTRL_485_TYPE = 6,
            SETTING = 7,
            STATUS_ITEM = 8,
            STATUS_ITEM_GROUP = 9,
            RESULT_ALARM = 10,
            CCTV_TYPE = 11,
            WORK_TYPE = 12,
            DEVICE_IMAGE = 13,
            UNIT_LOCATION = 14,
            UNIT_TYPE = 15,
            RELAY_ACTION = 16,
            RELAY_ACTION_AUTO = 17,
            RELAY_ACTION_RM_30L = 18,
            RELAY_ACTION_WJ_RELAY8 = 19,
            RELAY_ACTION_METHOD = 20,
            MOTOR_ACTION = 21,
            MOTOR_ACTION_AUTO = 22,
            ENVIRONMENT_SENSOR = 23,
            SENSOR = 24,
            UNIT_STATE_DESC = 25,
            MOTOR_DIRECTION = 26,
            MOTOR_CONTROL = 27,
            AGENCY_CODE = 28,
            SALES_CHANNEL = 29,
            SALES_PURPOSE = 30,
            MANAGE_MODE = 31
        }

        public enum eUnitStateDescDefault
        {
            RELAY = 0,
            RM30L_CON = 1,
            MOTOR = 2,
            BLACKOUT = 3,
            WATER_LEVEL = 4,
            DCA4_20 = 5
        }

        public enum eCodeTypeSubKey
        {
            NONE = -1,

            /// <summary>
            /// Implicit values from 0 to 22 (ACTION_KEEP_10SEC = 22). Then come explicit blocks at
            /// 56, 65, 75 and 85. After ACTION_KEEP_10SEC_MIN (87) the count runs DOWN_STOP=88 …
            /// STOP=94, which lines up exactly with REQUEST = 95. Inserting a member before STOP
            /// would make two names share a number.
            /// </summary>
            ON = 0,
            OFF,
            SETTING_ACTION,

            OFFOFF,
            OFFON,
            ONOFF,
            ONON,

            BUTTON,
            BUTTON_OFF,
            BUTTON_ON,
            BUTTON_SEC,
            BUTTON_MIN,

            BUTTON_ON_SEC,
            BUTTON_ON_MIN,
            BUTTON_ON_10SEC,

            BUTTON_OFF_SEC,
            BUTTON_OFF_MIN,
            BUTTON_OFF_10SEC,

            ACTION,
            ACTION_KEEP,
            ACTION_KEEP_100MS,
            ACTION_KEEP_MIN,
            ACTION_KEEP_10SEC,


            ACTION_KEEP_SEC_100MS = 56,
            ACTION_KEEP_SEC_MIN = 57,
            ACTION_KEEP_SEC_10SEC = 58,

            ACTION_KEEP_100MS_SEC = 65,
            /// <summary>
            /// Implicitly 66. ACTION_KEEP_100MS_10SEC then jumps to 68.
            /// </summary>
            ACTION_KEEP_100MS_MIN,
            ACTION_KEEP_100MS_10SEC = 68,

            ACTION_KEEP_MIN_SEC = 75,
            /// <summary>
            /// Implicitly 76. ACTION_KEEP_MIN_10SEC then jumps to 78.
            /// </summary>
            ACTION_KEEP_MIN_100MS,
            ACTION_KEEP_MIN_10SEC = 78,

            ACTION_KEEP_10SEC_SEC = 85,
            ACTION_KEEP_10SEC_100MS,
            ACTION_KEEP_10SEC_MIN,

            DOWN_STOP,
            UP_STOP,

            DOWN_STOP_S,
            UP_STOP_S,

            DOWN_STOP_M,
            UP_STOP_M,

            STOP,
            REQUEST = 95,
            /// <summary>
            /// Continues from REQUEST: VERSION=96 … UP=108.
            /// </summary>
            VERSION,
            ADDR_CHANGE,
            FIND,

            OPEN,
            OPEN_MODE,
            CLOSE_MODE,
            NORMAL_MODE,

            CCTV,
            LEFT,
            RIGHT,
            DOWN,
            UP
        }

        public enum eCodeTypeGroup
        {
            COMMAND_URL = 0,
            DIRECTION = 1,
            COMMAND = 2,
            COMMAND_VAL = 3,
            COMMAND_SC = 4,
            HOLDING = 5,
            MODE_BUTTON = 6
        }

        public enum eArithmeticOperation
        {
            None = 0,
            Addition = 1,
            Subtraction = 2,
            Multiplication = 3,
            Division = 4,
        }

        public enum eUnitDivision
        {
            Sensor,
            Action,
            Always
        }

        #endregion Holding
        public enum eFunction
        {
            /// <summary>
            /// The values are the ASCII codes of the letters 'R' and 'W', so a cast to char gives
            /// the letter itself.
            /// </summary>
            R = 0X52,
            W = 0X57
        }
        public enum ePeriodUnit
        {
            /// <summary>
            /// Implicit values from 0 (MIN=0 … DAY=5). The order is the stored value.
            /// </summary>
            MIN,
            TICK,
            MIN10,
            MIN30,
            HOUR,
            DAY
        }
        public enum eTag
        {
            EXIST = 1
        }
        public enum eVibration
        {
            short_time = 30, // ms
            long_time = 100 // ms
        }
    }
}
