/*
 * Holds one relay channel of a gateway node. It is built from the string columns of a device
 * listing and keeps parsed numbers, sensor readings and display texts. It derives from
 * Java.Lang.Object so Android code can hold instances, and ToString gives the label a list shows.
 * Two pairs of backing fields keep a text view and a boolean view of the same state in step:
 * machinePower with bRelayPower, and connectionState with bconnectionState; writing either side
 * updates the other. The long constructor parses and fills the full set of fields, while the short
 * one sets only identity and the use flag, so the states stay at their initial "OFF" and "N".
 */
using System;
using PelteLin.Common;

namespace PelteLin.Models
{
    public class NodeGatewayRelay : Java.Lang.Object
    {
        public int position { get; set; }
        public string relayName = string.Empty;
        public string controllerName { get; set; }
        public string macAddress { get; set; }
        public string firm_ver { get; set; }
        public int firm_ver_type { get; set; } 
        /// <summary>
        /// Derived from firm_ver_type in the constructor; it stays at its default when the firmware
        /// string is empty.
        /// </summary>
        public Const.eFirmwareType efirm_ver_type { get; set; }

        /// <summary>
        /// Starts as "N", so a relay built by the short constructor reads as not connected; it is
        /// paired with bconnectionState below.
        /// </summary>
        string connectionState = "N";
        bool bconnectionState;

        public int relaySeq { get; set; }
        public string relaySeqName { get; set; }
        public int addr { get; set; }
        public string relayType { get; set; }
        public int relayToggleTime { get; set; }
        public string relayStateAll { get; set; }

        /// <summary>
        /// The setter normalizes its input: only "ON" or "1" give the ON enum name and true in
        /// bRelayPower, and any other text, such as "0" or an empty string, gives OFF and false.
        /// The getter returns the normalized name, not the raw input.
        /// </summary>
        public string relayStateCurrentString
        {
            get { return this.machinePower; }
            set
            {
                this.machinePower = value;
                if (value == "ON" || value == "1")
                {   //1이 ON
                    this.machinePower = Const.eUnitRelayAction.ON.ToString(); ;
                    this.bRelayPower = true;
                }
                else
                {
                    this.machinePower = Const.eUnitRelayAction.OFF.ToString(); ;
                    this.bRelayPower = false;
                }
            }
        }

        /// <summary>
        /// The boolean side of the power state, which RelayBool, relayStateCurrentString and
        /// RelayDescription all read or write.
        /// </summary>
        bool bRelayPower;

        /// <summary>
        /// Starts as "OFF" to match the default false of bRelayPower.
        /// </summary>
        string machinePower = "OFF";
        /// <summary>
        /// Setting the boolean rewrites machinePower to the ON or OFF enum name, so
        /// relayStateCurrentString reads back the same state.
        /// </summary>
        public bool RelayBool
        {
            get { return this.bRelayPower; }
            set
            {
                this.bRelayPower = value;
                if (value == true)
                {
                    this.machinePower = Const.eUnitRelayAction.ON.ToString();
                }
                else
                {
                    this.machinePower = Const.eUnitRelayAction.OFF.ToString();
                }
            }
        }


        public string refMacAddress { get; set; }
        public string comment { get; set; }
        public bool UseFlag { get; set; }
        public bool UseConfirm { get; set; }

        
    

        /// <summary>
        /// Only exactly "Y" sets the boolean true; any other text, such as "y" or "N", sets it
        /// false, and the raw text is kept as given.
        /// </summary>
        public string ConnectionState
        {
            get { return this.connectionState; }
            set
            {
                this.connectionState = value;
                if (value == "Y") this.bconnectionState = true;
                else this.bconnectionState = false;

                this.connectionState = value;
            }
        }
        /// <summary>
        /// Writing the boolean replaces the text with "Y" or "N", which normalizes any other form
        /// that was set through ConnectionState.
        /// </summary>
        public bool ConnectionStateBool
        {
            get { return this.bconnectionState; }
            set
            {
                this.bconnectionState = value;
                if (value == true)
                    this.connectionState = "Y";
                else
                    this.connectionState = "N";
            }
        }
        public string temp1 { get; set; }
        public string temp2 { get; set; }
        public string temp3 { get; set; }
        public string temp4 { get; set; }
        public string humidity1 { get; set; }
        public string humidity2 { get; set; }
        public string humidity3 { get; set; }
        public string humidity4 { get; set; }
        public string doorState { get; set; }
        public string fireState { get; set; }
        public string lockState { get; set; }
        public string relayStateDesc { get; set; }
        public string relayStateOnDesc { get; set; }
        public string relayStateOffDesc { get; set; }
        public int relayNameFontSize { get; set; }

        /// <summary>
        /// Chooses the on or off description from bRelayPower, so it follows whichever of RelayBool
        /// or relayStateCurrentString was written last; relayStateDesc is not consulted.
        /// </summary>
        public string RelayDescription
        {
            get
            {
                if (bRelayPower)
                    return relayStateOnDesc;
                else
                    return relayStateOffDesc;
            }
        }

        public string purpose = string.Empty;

        public NodeGatewayRelay()
        {
        }

        /// <summary>
        /// 9개의 문자열 조합을 사용한 기기정보
        /// </summary>
        /// <param name="pPosition">리스트 순서</param>
        /// <param name="pControllerName">MACADDRESS에 대한 장치명</param>
        /// <param name="pMacAddress">장치 MACADDRESS</param>
        /// <param name="pFirm_ver">펌버전</param>
        /// <param name="pConnectionState">접속여부</param>
        /// <param name="pRelaySeq">리레이채널 번호</param>
        /// <param name="pRelaySeqName">리레이채널 수정명</param>
        /// <param name="pAddr">릴레이순번</param>
        /// <param name="pRelayName">릴레이명</param>
        /// <param name="pRelayContact">릴레이 접점방식</param>
        /// <param name="pRelayToggleTime">릴레이 토글설정시간</param>
        /// <param name="pRelayStateAll">릴레이 보유채널수</param>
        /// <param name="pRelayState">릴레이 채널상태별 현재상황</param>
        /// <param name="pRefMacAddress">연동맥어드레스</param>
        /// <param name="pComment">비고</param>
        /// <param name="pTemp1">온도계1</param>
        /// <param name="pTemp2">온도계2</param>
        /// <param name="pTemp3">온도계3</param>
        /// <param name="pTemp4">온도계4</param>
        /// <param name="pHumidity1">습도계1</param>
        /// <param name="pHumidity2">습도계2</param>
        /// <param name="pHumidity3">습도계3</param>
        /// <param name="pHumidity4">습도계4</param>
        /// <param name="pDoorState">출입문</param>
        /// <param name="pFireState">화재</param>
        /// <param name="pLockState">잠금장치</param>
        /// <param name="pUseFlag">사용여부</param>
        /// <param name="pUseConfirm">정규식을 이용한 결과2자리에 대해서만.. Action1,Action2 이 들어옴.</param>
        /// <param name="pRelayStateDesc">채널 상태 (절전모드) 시 표시할 문구</param>
        /// <param name="pRelayStateOnDesc">채널 상태 (1(ON)) 시 표시할 문구</param>
        /// <param name="pRelayStateOffDesc">채널 상태 (0(OFF)) 시 표시할 문구</param>
        /// <param name="pFontSizeName">릴레이 명칭 폰트 사이즈</param>
        public NodeGatewayRelay(int pPosition, string pControllerName, string pMacAddress, string pFirm_ver, string pConnectionState, string pRelaySeq, string pRelaySeqName, string pAddr, string pRelayName, string pRelayContact, string pRelayToggleTime, string pRelayStateAll, string pRelayState, string pRefMacAddress, string pComment, string pTemp1, string pTemp2, string pTemp3, string pTemp4, string pHumidity1, string pHumidity2, string pHumidity3, string pHumidity4, string pDoorState, string pFireState, string pLockState, string pUseFlag, string pUseConfirm, string pRelayStateDesc, string pRelayStateOnDesc, string pRelayStateOffDesc, string pFontSizeName, string pPurpose)
        {
            try
            {
                this.position = pPosition;
                this.controllerName = pControllerName;
                this.macAddress = pMacAddress;

                this.firm_ver = pFirm_ver;
                // Only the part before the first dot is used as the firmware type, so "3.1.2"
                // gives 3, which is then cast to eFirmwareType. An empty string leaves both type
                // fields at their defaults. A null string reaches Split and throws, and the catch
                // below logs it, so every later field stays unset.
                if (pFirm_ver != "")
                {
                    this.firm_ver_type = FuncMath.Vali(pFirm_ver.Split('.')[0]);
                    this.efirm_ver_type = (Const.eFirmwareType)Enum.ToObject(typeof(Const.eFirmwareType), FuncMath.Vali(this.firm_ver_type));
                }
                
                // Assigned through the property so that bconnectionState is derived from the text.
                this.ConnectionState = pConnectionState;

                this.relaySeq = FuncMath.Vali(pRelaySeq);
                this.relaySeqName = pRelaySeqName;
                this.addr = FuncMath.Vali(pAddr);
                this.relayName = pRelayName;
                this.relayType = pRelayContact;
                this.relayToggleTime = FuncMath.Vali(pRelayToggleTime);
                this.relayStateAll = pRelayStateAll;
                // Assigned through the property, so the state text is normalized and bRelayPower
                // is set; the switch below may replace it.
                this.relayStateCurrentString = pRelayState;

                this.comment = pComment;
                this.temp1 = pTemp1;
                this.temp2 = pTemp2;
                this.temp3 = pTemp3;
                this.temp4 = pTemp4;
                this.humidity1 = pHumidity1; 
                this.humidity2 = pHumidity2; 
                this.humidity3 = pHumidity3; 
                this.humidity4 = pHumidity4; 
                this.doorState = pDoorState; 
                this.fireState = pFireState; 
                this.lockState = pLockState;

                // For relaySeq 81, 82 and 83, the channel state comes from the door, fire and lock
                // readings instead of pRelayState. This step must come after the assignment above,
                // because it overrides it: relaySeq 82 with pRelayState "1" and pFireState "0"
                // ends up OFF.
                switch (this.relaySeq)
                {
                    case 81:
                        this.relayStateCurrentString = pDoorState; 
                        break;
                    case 82:
                        this.relayStateCurrentString = pFireState; 
                        break;
                    case 83:
                        this.relayStateCurrentString = pLockState; 
                        break;
                }

                this.relayStateDesc = pRelayStateDesc;
                this.relayStateOnDesc = pRelayStateOnDesc;
                this.relayStateOffDesc = pRelayStateOffDesc;

                this.refMacAddress = pRefMacAddress;
                // A parsed size of zero or less falls back to 13.
                int intRelayNameFontSize = FuncMath.Vali(pFontSizeName);
                if (intRelayNameFontSize <= 0)
                {
                    intRelayNameFontSize = 13;
                }
                this.relayNameFontSize = intRelayNameFontSize;
                
                this.UseFlag = FuncMath.ValBool(pUseFlag);
                this.UseConfirm = FuncMath.ValBool(pUseConfirm);

                this.purpose = pPurpose;

            }
            catch (Exception ex)
            {
                // Any exception stops the constructor part way and is only logged, so the caller
                // still gets an object holding whatever was assigned before the failure.
                FuncLog.LogWrite(ex);
            }

        }


        /// <summary>
        /// 이벤트 시나리오에서 기기선택 시 사용(Setting_Event.cs -UserRename())
        /// </summary>
        /// <param name="pMacAddress">장치 MACADDRESS</param>
        /// <param name="pRelaySeq">RELAY SEQ</param>
        /// <param name="pAddr">RELAY ADDRESS</param>
        /// <param name="pRelayName">RELAY 고유명</param>
        /// <param name="pRelayContact">RELAY 접점구분</param>
        /// <param name="pUseFlag">RELAY 사용여부</param>
        public NodeGatewayRelay(string pMacAddress, int pRelaySeq, int pAddr, string pRelayName, string pRelayContact, bool pUseFlag)
        {
            // Sets only identity and the use flag. relaySeqName, the sensor fields and the
            // description fields stay null, and the states keep "OFF" and "N".
            try
            {
                this.macAddress = pMacAddress;
                this.relaySeq = pRelaySeq;
                this.addr = pAddr;
                this.relayName = pRelayName;
                this.relayType = pRelayContact;
                this.UseFlag = pUseFlag;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// ListView에 표시되는 문자열(90번걸 선택했을 때 명칭수정이 되지 않아서 보강, 2018.07.18)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            try
            {
                // The checks run in order, so any relaySeqName other than string.Empty is returned
                // first. Otherwise a relaySeq above 90 is shown minus 90 (93 gives "#3"), one
                // above 80 shows addr instead (85 with addr 2 gives "#2"), and any other value
                // shows relaySeq itself (5 gives "#5"). The 90 test must come before the 80 test,
                // or 93 would show its addr.
                if (this.relaySeqName != string.Empty) return this.relaySeqName;
                if (this.relaySeq > 90) return string.Format("#{0}", (this.relaySeq - 90));
                if (this.relaySeq > 80) return string.Format("#{0}", (this.addr));
                return string.Format("#{0}", this.relaySeq);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only when the try body throws; the failure is logged and an empty label is
            // returned.
            return string.Empty;
        }
    }
}
