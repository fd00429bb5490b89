/*
 * Holds one infrared remote button of a controller, built from string columns. It keeps the device
 * identity, firmware, connection state, the product, maker, model, function and remote codes with
 * their names, and an IR number whose low four bits select outputs. It derives from
 * Java.Lang.Object, and ToString shows IRName. Setting IRNum also rebuilds IRValueDescription, a
 * readable list of the selected outputs, while ConnectionState and ConnectionStateBool keep a
 * "Y"/"N" text and a boolean in step. The constructor has no try block, so any exception it raises
 * reaches the caller.
 */
using System;
using PelteLin.Common;

namespace PelteLin.Models
{
    public class NodeIR : Java.Lang.Object
    {
        public int position     { get; set; }
        public string createTime { get; set; }
        public string controllerName { get; set; }
        public string FirmwareVersion { get; set; }
        public int FirmwareVersionType { get; set; }
        public Const.eFirmwareType eFirmwareVersionType { get; set; }

        string connectionState = "N";
        bool bconnectionState;

        public string macAddress { get; set; } 
        public int IRSeq { get; set; }
        public int addr { get; set; } 

        public int ir_code;
        /// <summary>
        /// Backing value for IRNum; being private, code outside the class can change it only
        /// through IRNum, whose setter keeps the description current.
        /// </summary>
        int IRValue { get; set; }
        public string IRValueDescription { get; set; }

        /// <summary>
        /// The setter reads the low four bits as outputs 1 to 4, with bit 0 as output 1. For 5 the
        /// bits are "0101": the loop collects ", 1, 3", the leading separator is cut, and the
        /// description becomes "1, 3번". When all four bits are set the description is "전체" instead,
        /// and 0 gives just "번".
        /// </summary>
        public int IRNum
        {
            get
            {
                return IRValue;
            }
            set
            {
                IRValue = value;
                // getBintFromInt pads to eight digits, so characters 4 to 7 hold the low four bits
                // only for values 0 to 255; a longer binary string moves this window onto higher
                // bits.
                string strIRValue = getBintFromInt(IRValue).Substring(4, 4);
                string strTemp = string.Empty;

                if (strIRValue == "1111")
                {
                    strTemp = "전체";
                }
                else
                {
                    // Walks from the rightmost character, the lowest bit, so the numbers come out
                    // in ascending order; 4 - loop maps index 3 to output 1 and index 0 to output
                    // 4.
                    for (int loop = 3; loop >= 0; loop--)
                    {
                        if (strIRValue.Substring(loop, 1) == "1")
                        {
                            strTemp = string.Format("{0}, {1}", strTemp, (4 - loop));
                        }
                    }

                    // Each match prepends ", ", so the first match leaves a leading separator that
                    // is removed here. With no bits set the string stays empty and nothing is cut.
                    if (strTemp.IndexOf(", ") == 0)
                    {
                        strTemp = strTemp.Substring(2);
                    }

                    strTemp = string.Format("{0}번", strTemp);
                }

                IRValueDescription = strTemp;
            }
        }

        /// <summary>
        /// Returns the binary text of the code, left-padded to at least eight digits, so 5 gives
        /// "00000101". Longer values are not truncated.
        /// </summary>
        private string getBintFromInt(int pIRCode)
        {
            string strInByte = Convert.ToString(pIRCode, 2).PadLeft(8, '0');
            return strInByte;
        }


        public string IRName { get; set; }
        public string IRActionName { get; set; }
        public string ir_product_Name { get; set; }
        public string ir_maker_name { get; set; }
        public string ir_model_name { get; set; }
        public string ir_function_name { get; set; }
        public string ir_remocon_name { get; set; }
        public string ir_product { get; set; }
        public string ir_product_value { get; set; }
        public string ir_maker { get; set; }
        public string ir_maker_value { get; set; }
        public string ir_remocon { get; set; }
        public string ir_remocon_value { get; set; }
        public string ir_model { get; set; }
        public string ir_function { get; set; }
        public string comment { get; set; }
        public string ir_info_comment { get; set; }
        public int irNameFontSize { get; set; }
        public bool Selected { get; set; }
        /// <summary>
        /// Only exactly "Y" sets the boolean true; other text sets it false and is stored
        /// unchanged.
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
        /// Writing the boolean rewrites the text as "Y" or "N".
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

        public string temp { get; set; }
        public string doorState { get; set; }
        public string fireState { get; set; }
        public string newState { get; set; }
        public string PowerOnCheckValue { get; set; }
        public bool UseConfirm { get; set; }

        public NodeIR()
        {
        }

        /// <summary>
        /// IR-리모컨 정보(String변수조합)
        /// </summary>
        /// <param name="pCreateTime">생성시각</param>
        /// <param name="pControllerName">리모컨장치명</param>
        /// <param name="pMacAddress">맥어드레스</param>
        /// <param name="pFirm_ver">펌버전</param>
        /// <param name="pConnectionState">연결상태</param>
        /// <param name="pIRSEQ">명령순번</param>
        /// <param name="pAddr">기기번호</param>
        /// <param name="pIRName">버튼명칭</param>
        /// <param name="pIRActionName">버튼동작명</param>
        /// <param name="pProduct">제품군코드</param>
        /// <param name="pMaker">제조사코드</param>
        /// <param name="pModel">모델코드</param>
        /// <param name="pFunction">기능코드</param>
        /// <param name="pRemocon">리모컨코드</param>
        /// <param name="pProductName">제품군명칭</param>
        /// <param name="pMakerName">제조사명칭</param>
        /// <param name="pModelName">모델명칭</param>
        /// <param name="pFunctionName">기능명칭</param>
        /// <param name="pRemoconName">리모컨명칭</param>
        /// <param name="pIRCode">IR코드</param>
        /// <param name="pIRNum">적외선제어번호</param>
        /// <param name="pComment">제어명령어플링</param>
        /// <param name="pIRInfoComment">적외선신호정보</param>
        /// <param name="pTemp">온도계</param>
        /// <param name="pDoorState">출입문</param>
        /// <param name="pFireState">화재</param>
        /// <param name="pNewState">미가져오는값-신규변수활용</param>
        /// <param name="pPowerOnCheckValue">전원여부 0이 아니면 전원ON</param>
        /// <param name="pUseConfirm">정규식을 이용한 결과3자리에 대해서만.. Action1,Action2,Action3 이 들어옴.</param>
        /// <param name="pIRNameFontSize">버튼 명칭폰트크기</param>
        public NodeIR(string pCreateTime, string pControllerName, string pMacAddress, string pFirm_ver, string pConnectionState, string pIRSEQ, string pAddr, string pIRName, string pIRActionName, string pProduct, string pMaker, string pModel, string pFunction, string pRemocon, string pProductName, string pMakerName, string pModelName, string pFunctionName, string pRemoconName, string pIRCode, string pIRNum, string pComment, string pIRInfoComment, string pTemp, string pDoorState, string pFireState, string pNewState, string pPowerOnCheckValue, string pUseConfirm, string pIRNameFontSize)
        {
            this.createTime = pCreateTime;
            this.controllerName = pControllerName;
            this.macAddress = pMacAddress;

            this.FirmwareVersion = pFirm_ver;
            // Only the part before the first dot becomes the firmware type, so "2.0" gives 2. An
            // empty string leaves both type fields at their defaults, and a null string makes
            // Split throw out of the constructor.
            if (pFirm_ver != "")
            {
                this.FirmwareVersionType = FuncMath.Vali(pFirm_ver.Split('.')[0]);
                this.eFirmwareVersionType = (Const.eFirmwareType)Enum.ToObject(typeof(Const.eFirmwareType), FuncMath.Vali(this.FirmwareVersionType));
            }

            this.ConnectionState = pConnectionState;
            this.IRSeq = FuncMath.Vali(pIRSEQ);
             
            this.addr = FuncMath.Vali(pAddr);

            this.IRName = pIRName;
            this.IRActionName = pIRActionName;

            this.ir_product = pProduct;
            this.ir_product_Name = pProductName;

            this.ir_maker = pMaker;
            this.ir_maker_name = pMakerName;

            this.ir_model = pModel;
            this.ir_model_name = pModelName;

            this.ir_function = pFunction;
            this.ir_function_name = pFunctionName;

            this.ir_remocon = pRemocon;
            this.ir_remocon_name = pRemoconName;

            this.ir_code = FuncMath.Vali(pIRCode);
            // Assigned through the property so that IRValueDescription is built now.
            this.IRNum = FuncMath.Vali(pIRNum);

            this.comment = pComment;
            this.ir_info_comment = pIRInfoComment;

            this.temp = pTemp;
            this.doorState = pDoorState;
            this.fireState = pFireState;
            this.newState = pNewState;

            this.PowerOnCheckValue = pPowerOnCheckValue;
            this.UseConfirm = FuncMath.ValBool(pUseConfirm);

            // A parsed size of zero or less falls back to 13.
            int intIRNameFontSize = FuncMath.Vali(pIRNameFontSize);
            if (intIRNameFontSize <= 0)
                intIRNameFontSize = 13;
            this.irNameFontSize = intIRNameFontSize;

        }


        /// <summary>
        /// ListView에 표시되는 문자열
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.IRName;
        }

    }
}
