using System;
using Android.Graphics;
using PelteLin.Common;

namespace PelteLin.Models
{
    /// <summary>
    /// One controller slave unit as shown on screen. Connection and time-out state are each held
    /// twice, as a "Y"/"N" string and as a bool, and every setter updates both.
    /// </summary>
    public class NodeUnit485 : Java.Lang.Object
    {
        /// <summary>
        /// Only the full constructor decodes these from unitValue; the other constructors leave
        /// them at None.
        /// </summary>
        public Const.eUnitActionMethod eUnitMotorSwitch = Const.eUnitActionMethod.None;
        public Const.eUnitActionState eUnitMotorAction = Const.eUnitActionState.None;
        public Const.eUnitRelayAction eUnitRelayAction = Const.eUnitRelayAction.None;

        /// <summary>
        /// 포지션(화면에 부착된 순서) 순서
        /// </summary>
        public int position;
        /// <summary>
        /// 데이터베이스에 추가된 시간
        /// </summary>
        public string createTime;
        /// <summary>
        /// 컨트롤러 주소
        /// </summary>
        public string addr;
        /// <summary>
        /// Wifi AP 맥 어드레스
        /// </summary>
        public string macAddress;
        /// <summary>
        /// 컨트롤러 명
        /// </summary>
        public string ctrlName;
        /// <summary>
        /// 개별 조명 앱 등록시 지정한 이름
        /// </summary>
        public string unitName;
        /// <summary>
        /// 단말 종류 코드 값 DIMMING, MOTOR, BOILER
        /// </summary>
        public string unitTypeKey;
        /// <summary>
        /// 단말 종류 이름
        /// </summary>
        public string unitTypeName;
        /// <summary>
        /// 단말 종류의 열거형 변형 값
        /// </summary>
        public Const.eUnitType eUnitType;
        /// <summary>
        /// 단말기 슬레이브 주소
        /// </summary>
        public int unitAddress;
        /// <summary>
        /// 실행할 MODBUS 함수 코드
        /// </summary>
        public int unitFunction;
        /// <summary>
        /// 함수 수행시 서버에 등록되어 있는 변경할 레지스터 주소
        /// </summary>
        public int unitStartAddress;
        /// <summary>
        /// 함수 수행시 서버에 등록되어 있는 레지스터 읽어올 길이
        /// </summary>
        public int unitStartAddressLength;
        /// <summary>
        /// 함수 수행시 슬레이브에 변경을 요할 때 변경할 값 혹은 읽어온 값 (거리, 온도, 밝기)
        /// </summary>
        public int unitValue;
        /// <summary>
        /// 함수 수행시 슬레이브에 변경을 요할 때 변경할 값 혹은 읽어온 값 (RGB 것)
        /// </summary>
        public int unitValue2;
        /// <summary>
        /// 함수 수행시 슬레이브에 변경을 요할 때 2바이트 단일 값 (풍속, 습도)
        /// </summary>
        public int unitValue_2word;
        /// <summary>
        /// 함수 수행시 슬레이브에 변경을 요할 때 2바이트 음수/양수 표현시
        /// </summary>
        public int unitValueSigned;
        /// <summary>
        /// 개별 컨트롤러 대기시간, 0: 대기 (비활성화), 1: 무조건 즉시 수행, 나머지: 대기시간이 흐른 후 수행
        /// </summary>
        public int waitTime;
        /// <summary>
        /// 다음 커멘드 지정
        /// </summary>
        public int nextCommand;
        /// <summary>
        /// 개별 조명 명령을 내린 서버 시간
        /// </summary>
        public string sendTime;
        /// <summary>
        /// 데이터가 업데이트된 서버 시간
        /// </summary>
        public string updateTime;
        /// <summary>
        /// 데이터가 업데이트된 후 서버 저장된 시간
        /// </summary>
        public string serverTime;
        /// <summary>
        /// 개별 조명 명령을 내린 서버 시간
        /// </summary>
        public DateTime dtSendTime;
        /// <summary>
        /// 데이터 업데이트된 시간
        /// </summary>
        public DateTime dtUpdateTime;
        /// <summary>
        /// 데이터가 업데이트 되고 서버에 저장된 시간
        /// </summary>
        public DateTime dtServerTime;
        /// <summary>
        /// 명령을 끝내고 다음 명렁을 대기하는 시간 (0: 대기 (비활성화), 1: 무조건 즉시 수행, 나머지: 대기시간이 흐른 후 수행)
        /// </summary>
        public int unitWaitTime;
        /// <summary>
        /// 슬레이브 연결 사용자 설정 값
        /// </summary>
        public int unitCorrectionValue;
        /// <summary>
        /// 릴레이 전용 디테일 정보 : 몇 번 릴레이 인지 정보
        /// </summary>
        public string cmdNum;
        /// <summary>
        /// 릴레이 전용 디테일 정보 : 값 지정
        /// </summary>
        public string cmdValue;
        /// <summary>
        /// 연결이 되었는지 안되었는지, 데이터베이스에서는 "Y" or "N" 이것인데 인터페이스로 가지고 올때 bool로 변환 시킨다.
        /// </summary>
        private bool bconnectionState;
        /// <summary>
        /// 시간이 초과 되었는지, 데이터베이스에서는 "Y" or "N" 이것인데 인터페이스로 가지고 올때 bool로 변환 시킨다.
        /// </summary>
        private bool bTimeOut;

        /// <summary>
        /// Contion State Property
        /// </summary>
        public string ConnectionState
        {
            // Only the exact string "Y" gives true; "y", empty and null all give false. The string
            // is kept as passed, so the getter can return values other than "Y" or "N".
            set
            {
                isConnectionState = value;
                if (value == "Y")
                {
                    bconnectionState = true;
                }
                else
                {
                    bconnectionState = false;
                }

                isConnectionState = value;
            }
            get { return isConnectionState; }

        }

        /// <summary>
        /// Writing the bool always normalises the string to "Y" or "N".
        /// </summary>
        public bool ConnectionStateBool
        {
            set
            {
                bconnectionState = value;
                if (value)
                {
                    isConnectionState = "Y";
                }
                else
                {
                    isConnectionState = "N";
                }
            }
            get { return bconnectionState; }
        }

        /// <summary>
        /// Same rule as ConnectionState: only an exact "Y" sets the bool, and the raw string is
        /// kept.
        /// </summary>
        public string TimeOut
        {
            set
            {
                isTimeOut = value;
                if (value == "Y")
                {
                    bTimeOut = true;
                }
                else
                {
                    bTimeOut = false;
                }
                isTimeOut = value;
            }
            get { return isTimeOut; }
        }

        public bool TimeOutBool
        {
            set
            {
                bTimeOut = value;
                if (value)
                {
                    isTimeOut = "Y"; 
                }
                else
                {
                    isTimeOut = "N";
                }
            }
            get { return bTimeOut; }
        }

        /// <summary>
        /// The "N" defaults match the false bool defaults, so both views agree before any setter
        /// runs.
        /// </summary>
        private string isConnectionState = "N";
        public int unitFontSize = 12;
        public bool UseConfirm = true;
        public string purpose = string.Empty;
        private string isTimeOut = "N";

        public NodeCode nodeStateDescription = new NodeCode();         //슬레이브 기기의 상태 정보 (LED, 도어락 등.. )
        public string unitStateDescription = string.Empty;
        public string errDescription = string.Empty;
        public string stateOnDesc = "ON";
        public string stateOFFDesc = "OFF";

        public NodeUnit485()
        {
        }

        /// <summary>
        /// The one string serves as address, display name and parsed slave address.
        /// </summary>
        public NodeUnit485(string pAddr)
        {
            addr = pAddr;
            unitName = pAddr;
            unitAddress = ExternalMethod.ToInt(pAddr);
        }

        /// <summary>
        /// 멀티 모니터링에 사용
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pAddr"></param>
        /// <param name="pRegAddr"></param>
        /// <param name="pRegVal"></param>
        public NodeUnit485(string pMacAddress, string pAddr, string pRegAddr, string pRegVal, string pServerTime, string pInsertTime, string pErrDesc)
        {
            macAddress = pMacAddress;
            unitAddress = ExternalMethod.ToInt(pAddr);
            unitStartAddress = ExternalMethod.ToInt(pRegAddr);
            unitValue = ExternalMethod.ToInt(pRegVal);
            unitValueSigned = FuncMath.getSigned(unitValue);
            updateTime = pInsertTime;
            dtServerTime = FuncDateTime.getDateTime(pServerTime);
            
            // Offset between this device's clock and the server's, added to the stored time so it
            // reads on the local clock. Example: server time 10:00:00 and local now 10:00:30 give
            // +30 s, so an insert time of 09:59:50 becomes 10:00:20.
            TimeSpan compareDateTime = DateTime.Now - dtServerTime;

            serverTime = pServerTime;
            dtUpdateTime = FuncDateTime.getDateTime(updateTime);
            dtUpdateTime = dtUpdateTime.AddSeconds(compareDateTime.TotalSeconds);

            errDescription = pErrDesc;
            // Any non-empty error text marks the node timed out. A null pErrDesc is also not equal
            // to "" and so counts as timed out.
            if (pErrDesc != "") 
            {
                TimeOutBool = true; 
            }
            else
            {
                TimeOutBool = false;
            }
        }

        /// <summary>
        /// DashBoard / IFix LPS, ASH, ITS 전용 노드 데이터 정보
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pAddr"></param>
        /// <param name="pRegAddr"></param>
        /// <param name="pRegVal"></param>
        public NodeUnit485(string pMacAddress, string pAddr, string pRegAddr, string pRegVal, string pRegVal2, string pServerTime, string pInsertTime, string pErrDesc)
        {
            macAddress = pMacAddress;
            unitAddress = ExternalMethod.ToInt(pAddr);
            unitStartAddress = ExternalMethod.ToInt(pRegAddr);

            unitValue = ExternalMethod.ToInt(pRegVal);
            unitValue2 = ExternalMethod.ToInt(pRegVal2);
            // unitValue fills the high 16 bits and unitValue2 the low 16 bits. Example: 1 and 2
            // give 1 << 16 | 2 = 65538.
            unitValue_2word = (FuncMath.getUnsigned(unitValue) << 16 | FuncMath.getUnsigned(unitValue2));
            unitValueSigned = FuncMath.getSigned(unitValue);
            updateTime = pInsertTime;
            dtServerTime = FuncDateTime.getDateTime(pServerTime);
            
            TimeSpan compareDateTime = DateTime.Now - dtServerTime;

            serverTime = pServerTime;
            dtUpdateTime = FuncDateTime.getDateTime(updateTime);
            dtUpdateTime = dtUpdateTime.AddSeconds(compareDateTime.TotalSeconds);
            errDescription = pErrDesc;
            if (pErrDesc != "")
            {
                TimeOutBool = true;
            }
            else
            {
                TimeOutBool = false;
            }
        }


        public NodeUnit485(int pPosition, 
                           string pCreateTime, 
                           string pAddr, 
                           string pMacAddress, 
                           string pCtrlName, 
                           string pUnitName,
                           string pUnitTypeKey, 
                           string pUnitTypeName, 
                           string pUnitAddress, 
                           string pUnitFunction, 
                           string pUnitStartAddress, 
                           string pUnitStartAddressLength, 
                           string pUnitValue, 
                           string pWaitTime,
                           string pNextCommand,
                           string pCmdNum,
                           string pCmdValue, 
                           string pSendTime,
                           string pUpdateTime,
                           string pServerTime, 
                           string pUnitWaitTime, 
                           string pUnitCorrectionValue,
                           string pConnectionState,
                           string pTimeOut,
                           string pUnitStateDesc,
                           string pPurpose,
                           string pUseConfirm)
        {
            // Any exception is logged and swallowed. Fields set before the failing step keep their
            // values, later ones stay at their defaults, and the object is still created.
            try
            {
                createTime = pCreateTime;
                position = pPosition;
                addr = pAddr;
                // Assigned through the string properties so the bool fields follow.
                ConnectionState = pConnectionState;
                TimeOut = pTimeOut;
                macAddress = pMacAddress;
                ctrlName = pCtrlName;
                unitName = pUnitName;
                unitTypeKey = pUnitTypeKey;
                eUnitType = ExternalMethod.ParseEnum<Const.eUnitType>(pUnitTypeKey);
                unitTypeName = pUnitTypeName;
                unitAddress = FuncMath.Vali(pUnitAddress);
                unitFunction = FuncMath.Vali(pUnitFunction);
                unitStartAddress = FuncMath.Vali(pUnitStartAddress);
                unitStartAddressLength = FuncMath.Vali(pUnitStartAddressLength);

                unitValue = FuncMath.Vali(pUnitValue);
                unitValueSigned = FuncMath.getSigned(unitValue);

                waitTime = FuncMath.Vali(pWaitTime);
                nextCommand = FuncMath.Vali(pNextCommand);
                sendTime = pSendTime;
                updateTime = pUpdateTime;
                serverTime = pServerTime;

                dtServerTime = FuncDateTime.getDateTime(pServerTime);
                // The offset is taken once and applied to both send and update times so they stay
                // comparable with each other.
                TimeSpan compareDateTime = DateTime.Now - dtServerTime;

                dtSendTime = FuncDateTime.getDateTime(sendTime);
                dtSendTime = dtSendTime.AddSeconds(compareDateTime.TotalSeconds);

                dtUpdateTime = FuncDateTime.getDateTime(updateTime);
                dtUpdateTime = dtUpdateTime.AddSeconds(compareDateTime.TotalSeconds);

                // A corrected update time more than 10 minutes old forces a time-out even if the
                // server sent "N"; a "Y" from the server is never cleared here.
                if (dtUpdateTime < DateTime.Now.AddMinutes(-10)){
                    TimeOut = "Y";
                }


                // The high byte is the switch method and the low byte the action. Example: 0x0102
                // (258) gives switch 1 and action 2.
                int iMotorSwitch = unitValue >> 8;
                int iMotorAction = unitValue & 0xff;

                // Enum.ToObject does not check the number, so values with no named member still
                // produce an enum value.
                eUnitMotorSwitch = (Const.eUnitActionMethod)Enum.ToObject(typeof(Const.eUnitActionMethod), iMotorSwitch);  //byte -> int16 -> byte 여러번 비트 시프팅을 중첩해서 인지 못해서 두번 변환 하게 되었다.
                eUnitMotorAction = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), iMotorAction);//byte -> int16 -> byte 여러번 비트 시프팅을 중첩해서 인지 못해서 두번 변환 하게 되었다.

                // The relay action reads the same low byte as the motor action.
                eUnitRelayAction = (Const.eUnitRelayAction)Enum.ToObject(typeof(Const.eUnitRelayAction), iMotorAction);

                
                unitWaitTime = FuncMath.Vali(pUnitWaitTime);
                unitCorrectionValue = FuncMath.Vali(pUnitCorrectionValue);

                UseConfirm = FuncMath.ValBool(pUseConfirm);

                unitStateDescription = pUnitStateDesc;
                purpose = pPurpose;

                // The on/off labels stay "ON" and "OFF" unless the lookup returns a code.
                nodeStateDescription = FuncDictionary.InfoCode(Const.eCodeType.UNIT_STATE_DESC, unitStateDescription);
                if (nodeStateDescription != null)
                {
                    stateOnDesc = nodeStateDescription.codeValue;
                    stateOFFDesc = nodeStateDescription.codeValue2;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }

        /// <summary>
        /// A null unitName formats as an empty string.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", unitName);
        }
    }
}
