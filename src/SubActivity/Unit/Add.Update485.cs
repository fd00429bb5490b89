using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json.Linq;

namespace PelteLin.SubActivity.Unit
{
    public partial class Add : Activity
    {
        /// <summary>
        /// Group ID for the unit being edited, starting empty; no code below reads or writes it.
        /// </summary>
        private string               mGroupID         = string.Empty;
        private string               mMacAddress      = string.Empty;
        private string               mUnitID          = string.Empty;
        private string               mUnitFunc        = string.Empty;
        private string               mUnitRegAddr     = string.Empty;
        private string               mCreateTime      = string.Empty;
        private string               mUnitType        = string.Empty;
        private string               mMode            = string.Empty;
        /// <summary>
        /// IR code text, starting empty; the IR code sent by UpdateUnit485 comes from the selected
        /// IR signal instead.
        /// </summary>
        private string               mIRCode          = string.Empty;

        private NodeGateway          mNodeGateway     = new NodeGateway();
        /// <summary>
        /// Shared IR selection state: the three IR spinner handlers below each copy their chosen
        /// key and codeValue into it, and each passes the whole object on when filling the next
        /// spinner.
        /// </summary>
        private NodeIR               mNodeIR          = new NodeIR();
        private List<NodeGatewayRelay>  mListRelay    = new List<NodeGatewayRelay>();
        private List<NodeUnit485>       mListUnit485  = new List<NodeUnit485>();
        private List<NodeIRInfo>        mListIRInfo   = new List<NodeIRInfo>();
        /// <summary>
        /// Latest IR product, maker and remote selections, replaced each time the matching spinner
        /// fires its ItemSelected handler.
        /// </summary>
        private NodeCode             mNodeIRProduct   = new NodeCode();
        private NodeCode             mNodeIRMaker     = new NodeCode();
        private NodeCode             mNodeIRRemocon   = new NodeCode();

        private NodeCode             mNodeUnitLocation= new NodeCode();
        private NodeCode             mNodeUnitType    = new NodeCode();
        private NodeUnit485          mNodeAddress     = new NodeUnit485();
        private NodeCode             mNodeRequestAction     = new NodeCode();
        private NodeCode             mNodePurposeOfUse= new NodeCode();
        private NodeCode             mNodeRelayAction = new NodeCode();
        private NodeCode             mNodeMotorDirection = new NodeCode();
        private NodeUnit             mNodeUnitRef     = new NodeUnit();
        private NodeGatewayRelay     mNodeGatewayRelay= new NodeGatewayRelay();
        /// <summary>
        /// The unit being edited or deleted. UpdateUnit485 sends its unit_id and mac_address, so
        /// the server record is always addressed by this object and never by form fields.
        /// DeleteUnit485 passes the whole object and reads its eUnitType.
        /// </summary>
        private NodeUnit             mNodeUnit        = new NodeUnit();

        private object               mNodeItem        = new object();

        /// <summary>
        /// Reads the edit form, gathers the values for the chosen unit type, and sends one update
        /// through REST.DMLUnit485.Update. It returns true only when that call succeeds. A failed
        /// call or any thrown exception returns false. pUnitType and pUseFlag are not read here.
        /// </summary>
        private bool UpdateUnit485(Const.eUnitType peUnitType, string pUnitType,string pUseFlag ,Const.eUnitGroup pUnitGroup)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // The progress bar stays visible when the update succeeds. Only the failure and
                // exception paths hide it again.
                if (this.progressBar != null)
                {
                    this.progressBar.Visibility = ViewStates.Visible;
                }

                var nodeUnitSeq             = (NodeGatewayRelay)cboUnitSeq.SelectedItem;
                var nodeUnitStateDesc       = (NodeCode)cboUnitStateDesc.SelectedItem;
                // Default request code: the CTRL_485_TYPE entry whose code matches the selected
                // unit type's codeValue. Many branches of the switch below replace it with the
                // request-action selection.
                var nodeUnitType            = FuncDictionary.InfoCode(Const.eCodeType.CTRL_485_TYPE, ((NodeCode)cboUnitType.SelectedItem).codeValue);

                var nodeFndUnit             = new NodeUnit();

                var nodeRelayType           = (NodeCode)cboRelayType.SelectedItem;
                var useRelayType            = nodeRelayType.Key;
                var edtUnitName_            = edtUnitName.Text;
                var relayActionTime         = FuncMath.Vali(edtRelayActionTime.Text);
                var address_                = FuncMath.Vali(cboAddress.SelectedItem.ToString());
                var edtRelayMac493          = string.Empty;
                var relayActionTime2        = FuncMath.Vali(edtRelayActionTime.Text);
                var fDataMin                = FuncMath.ValDouble(edtDataMin.Text);
                var fDataMax                = FuncMath.ValDouble(edtDataMax.Text);

                int RefValueMultipe         = 0;
                string RelayAction          = string.Empty;
                int DecimalPoint            = 0;
                int irCode                  = 0;
                // nodeFndUnit is first the reference unit chosen in cboRelayRefMac. This runs for
                // every unit type, so an empty selection there throws when mac_address is read.
                // The exception is caught below and the method returns false.
                nodeFndUnit                 = (NodeUnit)cboRelayRefMac.SelectedItem;
                edtRelayMac493              = nodeFndUnit.mac_address;
                // The multiplier is derived from the reference unit and the typed reference value
                // before the switch. The FND branches later swap nodeFndUnit, but they don't
                // recompute this value or the reference MAC.
                RefValueMultipe             = FuncNodeUnit.GetRefValueaMultiple(nodeFndUnit, edtRefValue.Text);

                /// peUnitType 장치 타입
                /// 장치에 따라 사용되는 CTRL_485_TYPE 이 다름 
                switch (peUnitType)
                {
                    // For these relay and PC types, the DecimalPoint argument carries the integer
                    // taken from the second action-time field.
                    case Const.eUnitType.RELAY_CONTROL : //릴레이
                    case Const.eUnitType.RM_30L : //RM-30L
                    case Const.eUnitType.MC_220 : //MC-220
                    case Const.eUnitType.PC_CONTROL : // PC_CONTROL
                        DecimalPoint     = ExternalMethod.ToInt(edtRelayActionTime2.Text);
                        break;
                    // For these sensor and controller types, the request code becomes the selected
                    // request action when one exists. If none is selected, the CTRL_485_TYPE
                    // lookup from above is kept.
                    case Const.eUnitType.RM_5C2 ://RM-5C2
                    case Const.eUnitType.WANGJO_RELAY8 :  //WANGJO_RELAY8
                    case Const.eUnitType.DI_W06:// W - 06
                    case Const.eUnitType.DI_D04:// D - 04
                    case Const.eUnitType.CONOTEC_TEMP:// 전용온도계
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:// 전용 온습도계
                    case Const.eUnitType.ENVIRONMENTAL_MON:// 환경 모니터
                    case Const.eUnitType.FOX_2001FR:// RS-MNL  풍속/풍향
                    case Const.eUnitType.ENV_TEMP_HUMI: // 850 온습도계
                    case Const.eUnitType.SM_BCT :  // 블설정온도계
                    case Const.eUnitType.AUTONICS_THD :   //'한국 오토닉스 온습도 센서 
                    case Const.eUnitType.IS_TM_485_NH_200:  // ELCO 지온
                    case Const.eUnitType.KD5870B: //	 지온
                    case Const.eUnitType.CNT_TM100: // CNT
                    case Const.eUnitType.CNT_TMC100: // CNT 토양수분
                    case Const.eUnitType.FOX_300AR1 : // FOX_300AR1
                    case Const.eUnitType.EC10_SOIL_C : // EC10_SOIL_C - EC-10 토양수분/EC/지온
                    case Const.eUnitType.SM7870B : // SM7870B
                    case Const.eUnitType.FS_600R : // FS_600R - 태양광 센서
                    case Const.eUnitType.JF_PRESSURE :  // JF_PRESSURE - 양액
                    case Const.eUnitType.CWT_SAQ: //KH 초음파 미스트 
                    case Const.eUnitType.PYR20: // PYR20 - 복사열
                    case Const.eUnitType.ALS20: // ALS20 - 광도
                    case Const.eUnitType.P5507: // 엠나인-R CO2
                    case Const.eUnitType.ECTHNKPH_N01_TR_2://ECTHNKPH_N01_TR_2 - 외부 온도 측정가능 토양수분 
                    case Const.eUnitType.RS_CO2_N01_2: //RS_CO2_N01_2 - CO2
                    case Const.eUnitType.pE_200A: // pE_200A 구름 감지 센서
                    case Const.eUnitType.DSFOX_XR10: // DSFOX_XR10 상대습도
                    case Const.eUnitType.FOX_8300R1: // FOX_8300R1 일사량 측정 센서
                    case Const.eUnitType.ZL_7850R: // ZL_7850R EC/pH/토양수분/지온
                    case Const.eUnitType.ZTS_300AL_RA_N01: // ZTS_300AL_RA_N0 광도센서
                    case Const.eUnitType.PE_300: // PE_300 광합성 유효광양자 센서
                    case Const.eUnitType.GTX32C: // GTX32C 환기팬제어기
                    case Const.eUnitType.FTM01: // FTM01 만보계
                    case Const.eUnitType.ICTS_TEMP: // ICTS_TEMP
                        if (cboRequestAction.SelectedItem != null)
                            nodeUnitType            = (NodeCode)cboRequestAction.SelectedItem;
                        break;
                    // Same request-action rule as the sensor group. The decimal point comes from
                    // the codeValue of cboDecimalPoint, which must have a selection or the cast
                    // result throws.
                    case Const.eUnitType.SM_420 : // SM_420 - 멀티 감지
                        if (cboRequestAction.SelectedItem != null)
                            nodeUnitType            = (NodeCode)cboRequestAction.SelectedItem;
                        DecimalPoint     = ExternalMethod.ToInt(((NodeCode)cboDecimalPoint.SelectedItem).codeValue);
                        break;
                    // The IR code sent to the server is the ir_code of the chosen signal. With no
                    // signal selected, the read throws and the method returns false.
                    case Const.eUnitType.IR_1CH :   // IR_1CH - IR
                        var nodeIRInfo                 = (NodeIRInfo)cboIRSignal.SelectedItem;
                        irCode                  = nodeIRInfo.ir_code;
                        break;
                    // For motor types, RelayAction is the selected action key when one exists.
                    // DecimalPoint carries the motor-direction codeValue, so a motor direction
                    // must be selected.
                    case Const.eUnitType.MOTOR_CONTROL   : //MOTOR_CONTROL - 커튼제어
                    case Const.eUnitType.MOTOR_MTC485_DC : //MOTOR_MTC485_DC
                    case Const.eUnitType.MOTOR_MTC485_AC : //MOTOR_MTC485_AC
                    case Const.eUnitType.MT_5AC : //MT_5AC
                    case Const.eUnitType.MT_5DC : //MT_5DC
                        if (cboRelayAction.SelectedItem != null)
                            RelayAction             = ((NodeCode)cboRelayAction.SelectedItem).Key;
                        DecimalPoint     = ExternalMethod.ToInt(((NodeCode)cboMotorDirection.SelectedItem).codeValue);
                        break;
                    // The displayed source unit replaces the relay-reference unit, so ref_info and
                    // ref_calc sent below describe this unit. edtRelayMac493 and RefValueMultipe
                    // still come from cboRelayRefMac.
                    case Const.eUnitType.FND_4DIGIT : // FND_4DIGIT - FND 전광판
                        //'전등/보일러 등의 장치 번호 선택
                        nodeFndUnit                 = (NodeUnit)cboUnitFND.SelectedItem;
                        switch (nodeFndUnit.eUnitLocation)
                        {
                            // Internal source: reference address 0, sensor type from the unit's
                            // function, and sensor number from its address. A location other than
                            // IN or UNIT485 leaves every ref_info field as it was.
                            case Const.eUnitLocation.IN:
                                nodeFndUnit.ref_info_address        = 0;
                                nodeFndUnit.ref_info_sensorType     = nodeFndUnit.function;
                                nodeFndUnit.ref_info_sensorNum      = nodeFndUnit.address;
                                break;
                            // RS-485 source: reference address is the unit's integer ID, plus its
                            // function and request start address.
                            case Const.eUnitLocation.UNIT485:
                                nodeFndUnit.ref_info_address        = nodeFndUnit.iUnit_id;
                                nodeFndUnit.ref_info_function       = nodeFndUnit.function;
                                nodeFndUnit.ref_info_start_address  = nodeFndUnit.req_start_address;
                                break;
                        }
                        //'연산 기호 선택
                        NodeArithmeticOperation eArithmeticOperation = (NodeArithmeticOperation)cboArithmeticOperation.SelectedItem;
                        // The operator is stored as the integer value of its enum, and the operand
                        // is the integer read from the operand field.
                        nodeFndUnit.ref_calc_arithmeticOperation = (int)eArithmeticOperation.eArithmeticOperation;
                        //'연산 값 
                        nodeFndUnit.ref_calc_arithmeticOperationValue   = ExternalMethod.ToInt(edtArithmeticOperationValue.Text);
                        break;
                    // Same reference and arithmetic setup as the 4-digit display, applied to the
                    // 6-digit display.
                    case Const.eUnitType.FND_6DIGIT : // FND_6DIGIT - FND 전광판
                        //'전등/보일러 등의 장치 번호 선택
                        nodeFndUnit                 = (NodeUnit)cboUnitFND.SelectedItem;
                        switch (nodeFndUnit.eUnitLocation)
                        {
                            case Const.eUnitLocation.IN:
                                nodeFndUnit.ref_info_address        = 0;
                                nodeFndUnit.ref_info_sensorType     = nodeFndUnit.function;
                                nodeFndUnit.ref_info_sensorNum      = nodeFndUnit.address;
                                break;
                            case Const.eUnitLocation.UNIT485:
                                nodeFndUnit.ref_info_address        = nodeFndUnit.iUnit_id;
                                nodeFndUnit.ref_info_function       = nodeFndUnit.function;
                                nodeFndUnit.ref_info_start_address  = nodeFndUnit.req_start_address;
                                break;
                        }
                        //'연산 기호 선택
                        NodeArithmeticOperation RefCalcArithmeticOperation = (NodeArithmeticOperation)cboArithmeticOperation.SelectedItem;
                        nodeFndUnit.ref_calc_arithmeticOperation = (int)RefCalcArithmeticOperation.eArithmeticOperation;
                        //'연산 값 
                        nodeFndUnit.ref_calc_arithmeticOperationValue   = ExternalMethod.ToInt(edtArithmeticOperationValue.Text);
                        break;
                    // Any other type uses the request-action rule, and its decimal point comes
                    // from the Tag of BtnSettingNorth.
                    default:
                        if (cboRequestAction.SelectedItem != null)
                            nodeUnitType            = (NodeCode)cboRequestAction.SelectedItem;
                        DecimalPoint     = FuncMath.Vali(BtnSettingNorth.Tag);
                        break;
                }


                // The two switches are sent as the strings "Y" or "N".
                var useConfirm              = swUseConfirm.Checked ? "Y" : "N";
                var useFadeIn               = swUseFadeIn.Checked ? "Y" : "N";
            
                // Collects the UNIT_TYPE codes whose codeValue2 equals the ACTION group name. The
                // next line keeps those whose codeValue equals the request code's Key.
                var itemRelayUnitType   = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() && i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString()).ToList();
                var UnitTypeResult      = itemRelayUnitType.Where(n => n.codeValue == nodeUnitType.Key).ToList();
                
                // When the request code matches an ACTION unit type, RelayAction is taken from
                // cboRelayAction whatever branch ran above. This overrides the motor branch and
                // requires a relay-action selection.
                if (UnitTypeResult.Count > 0)
                {
                    RelayAction             = ((NodeCode)cboRelayAction.SelectedItem).Key;
                }

                // Sends the update in one call. The address, action time, decimal point and data
                // range are converted to strings with ToString, and the request code's three code
                // values and Key travel separately. RefValueMultipe and irCode stay integers, and
                // irCode is 0 for every type except IR_1CH.
                if (REST.DMLUnit485.Update(mNodeUnit.unit_id,
                                           mNodeUnit.mac_address, 
                                           address_.ToString(), 
                                           nodeUnitType.codeValue,
                                           nodeUnitType.codeValue2,
                                           nodeUnitType.codeValue3,
                                           edtUnitName_, 
                                           pUnitGroup.ToString(), 
                                           nodeUnitType.Key,
                                           nodeRelayType.Key,
                                           nodeUnitStateDesc.Key,
                                           relayActionTime2.ToString(), 
                                           DecimalPoint.ToString(), 
                                           useConfirm, 
                                           useFadeIn, 
                                           RelayAction, 
                                           edtRelayMac493, 
                                           fDataMin.ToString(), 
                                           fDataMax.ToString(), 
                                           nodeFndUnit.ref_info, 
                                           nodeFndUnit.ref_calc, 
                                           RefValueMultipe,
                                           irCode))
                {
                    // Success returns at once. Closing the screen or refreshing it is left to the
                    // caller.
                    return true;
                }
                else
                {
                    if (this.progressBar != null)
                    {
                        this.progressBar.Visibility = ViewStates.Gone;
                    }

                    // A rejected update shows a failure alert before returning false.
                    FuncLog.Alert(this, "실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as an empty spinner selection or a bad cast, are only logged.
                // No alert is shown, and control falls through to hide the bar and return false.
                FuncLog.LogWrite(ex);
            }

            if (this.progressBar != null)
            {
                this.progressBar.Visibility = ViewStates.Gone;
            }
            return false;
        }

        /// <summary>
        /// Deletes the unit held in mNodeUnit through REST.DMLUnit485.Delete and reports whether
        /// that call succeeded.
        /// </summary>
        private bool DeleteUnit485(Const.eUnitType peUnitType, string pUnitType,string pUseFlag, Const.eUnitGroup pUnitGroup)
        {
            try
            {

                FuncSystem.Vibrator(this, 30);

                if (this.progressBar != null)
                {
                    this.progressBar.Visibility = ViewStates.Visible;
                }

                // These form reads run before the delete. If any spinner they touch has no
                // selection, the read throws, nothing is deleted, and the method returns false.
                var nodeUnitSeq             = (NodeGatewayRelay)cboUnitSeq.SelectedItem;
                var nodeUnitStateDesc       = (NodeCode)cboUnitStateDesc.SelectedItem;
                var nodeUnitType            = FuncDictionary.InfoCode(Const.eCodeType.CTRL_485_TYPE, ((NodeCode)cboUnitType.SelectedItem).codeValue);

                var unitName            = edtUnitName.Text;
                var relayActionTime     = FuncMath.Vali(edtRelayActionTime.Text);
                var address_            = FuncMath.Vali(cboAddress.SelectedItem.ToString());
                var relayActionTime2    = FuncMath.Vali(edtRelayActionTime.Text);

                var useConfirm          = swUseConfirm.Checked ? "Y" : "N";
                var useFadeIn           = swUseFadeIn.Checked ? "Y" : "N";

                var relayAction         = string.Empty;

                // For the relay-type units listed here, the selected relay-action key is read. A
                // missing selection then throws before the delete is attempted.
                if (mNodeUnit.eUnitType == Const.eUnitType.RELAY_CONTROL
                 || mNodeUnit.eUnitType == Const.eUnitType.RM_30L
                 || mNodeUnit.eUnitType == Const.eUnitType.MC_220
                 || mNodeUnit.eUnitType == Const.eUnitType.RM_5C2
                 || mNodeUnit.eUnitType == Const.eUnitType.WANGJO_RELAY8
                 || mNodeUnit.eUnitType == Const.eUnitType.PC_CONTROL
                 )
                {
                    relayAction         = ((NodeCode)cboRelayAction.SelectedItem).Key;
                }

                // A failed delete hides the progress bar and returns false without an alert,
                // unlike a failed update.
                if (REST.DMLUnit485.Delete(mNodeUnit))
                {
                    return true;
                }
                else
                {
                    if (this.progressBar != null)
                    {
                        this.progressBar.Visibility = ViewStates.Gone;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (this.progressBar != null)
            {
                this.progressBar.Visibility = ViewStates.Gone;
            }
            return false;
        }

        /// <summary>
        /// One step of the IR selection cascade: product, then maker, then remote, then signal. A
        /// maker choice is stored in mNodeIR, and the remote spinner is refilled from it.
        /// </summary>
        private async void cboIRMaker_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            { 
                // The sender is cast to Spinner, so this handler must only be attached to a
                // Spinner.
                mNodeIRMaker                 = (NodeCode)((Spinner)sender).SelectedItem;
                mNodeIR.ir_maker             = mNodeIRMaker.Key;
                mNodeIR.ir_maker_value       = mNodeIRMaker.codeValue;

                FuncControl.SpinneIRRemocon(ref cboIRRemocon, this, mNodeIR);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// A product choice is stored in mNodeIR, and the maker spinner is refilled for that
        /// product.
        /// </summary>
        private async void cboIRProduct_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeIRProduct               = (NodeCode)((Spinner)sender).SelectedItem;
                mNodeIR.ir_product           = mNodeIRProduct.Key;
                mNodeIR.ir_product_value     = mNodeIRProduct.codeValue;

                FuncControl.SpinneIRMaker(ref cboIRMaker, this, mNodeIR);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// A remote choice is stored in mNodeIR, and the signal spinner is refilled. UpdateUnit485
        /// reads the IR code from the signal spinner.
        /// </summary>
        private async void cboIRRemocon_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            { 
                mNodeIRRemocon               = (NodeCode)((Spinner)sender).SelectedItem;
                mNodeIR.ir_remocon           = mNodeIRRemocon.Key;
                mNodeIR.ir_remocon_value     = mNodeIRRemocon.codeValue;

                FuncControl.SpinnerIRSignal(ref cboIRSignal, this, mNodeIR);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The back button returns Result.Ok and closes the screen, whether or not an update or
        /// delete ran.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
