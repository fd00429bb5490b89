/*
 * Runs the apply button of the unit add/edit activity. The button reads the parsed unit type and
 * the mMode string, picks one of the add, update or delete helpers in this file, and each helper
 * reads the current spinner, text and switch values and writes one record through the DML classes.
 * Helpers return a bool and never throw, because each catches and logs its own exceptions. The
 * click handler owns the outcome. On success it sends a RECONNECT command to the gateway and
 * closes the activity. On failure it shows an alert for the mode. The progress bar and progress
 * alert are shared by all these methods, and the handler always hides them at the end.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Unit
{
    public partial class Add : Activity
    {
        #region "이벤트"
        /// <summary>
        /// Async void event handler, so all failures must be caught here. The whole body sits in
        /// one try block, and the progress cleanup after the catch runs on every path that does not
        /// close the activity first.
        /// </summary>
        private async void BtnApply_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // Finish is called when access is anything other than NetworkAccess.Internet, but
                // the method has no return there, so the rest of the handler still runs.
                var accessType = FuncNetwork.isNetworkState(this);

                if (accessType != NetworkAccess.Internet) Finish();

                //타이틀만 토스트메시지
                FuncLog.AlertProgress(this, $"설정을 등록 중입니다.");

                // Shown here and hidden again both inside the try and after the catch, so it is
                // hidden whether the helpers succeed, fail or throw.
                if (progressBar != null) progressBar.Visibility = ViewStates.Visible;

                bool bResult = false;

                // Starts at NONE so that an unparsable codeValue does not stop the handler. NONE
                // matches none of the named cases and falls into the default branch, which treats
                // the unit as a 485 unit.
                Const.eUnitType peUnitType = Const.eUnitType.NONE;
                try
                {
                    // Enum.Parse throws on null, on an unknown name or on wrong case. The empty
                    // catch keeps peUnitType at NONE in those cases. A numeric string parses to
                    // the matching enum value.
                    peUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), mNodeUnitType.codeValue);
                }
                catch (Exception)
                {
                }

                // Unit types are grouped by how they are stored. RELAY, EXT and the two sensor
                // types are relay-slot rows written through AddIO/UpdateIO with a unit group. IR
                // has its own helpers. Every other type goes to the 485 helpers.
                switch (peUnitType)
                {
                    case Const.eUnitType.RELAY:
                        // mMode is compared as a string with the eMode names. If it matches none
                        // of the four, bResult stays false and the failure branch below shows no
                        // alert, because it checks the same four names.
                        if (mMode == Const.eMode.UPDATE.ToString())
                        {
                            // Update and delete share UpdateIO. The only difference is the use
                            // flag: "Y" keeps the slot in use and "N" marks it unused instead of
                            // removing a row.
                            bResult = UpdateIO("Y", Const.eUnitGroup.POWER);
                        }
                        else if (mMode == Const.eMode.DELETE.ToString())
                        {
                            bResult = UpdateIO("N", Const.eUnitGroup.POWER);
                        }
                        else if (mMode == Const.eMode.ADD.ToString())
                        {
                            // ADD and COPY take the same path. A copy is written as a new unit
                            // from whatever values are currently on screen.
                            bResult = AddIO(peUnitType, Const.eUnitGroup.POWER);
                        }
                        else if (mMode == Const.eMode.COPY.ToString())
                        {
                            bResult = AddIO(peUnitType, Const.eUnitGroup.POWER);
                        }
                        break;
                    // EXT units behave like RELAY ones except for the unit group passed on. The
                    // relay-state command inside AddIO is sent only for RELAY, so EXT units never
                    // send it.
                    case Const.eUnitType.EXT:
                        if (mMode == Const.eMode.UPDATE.ToString())
                        {
                            bResult = UpdateIO("Y", Const.eUnitGroup.EXT);
                        }
                        else if (mMode == Const.eMode.DELETE.ToString())
                        {
                            bResult = UpdateIO("N", Const.eUnitGroup.EXT);
                        }
                        else if (mMode == Const.eMode.ADD.ToString())
                        {
                            bResult = AddIO(peUnitType, Const.eUnitGroup.EXT);
                        }
                        else if (mMode == Const.eMode.COPY.ToString())
                        {
                            bResult = AddIO(peUnitType, Const.eUnitGroup.EXT);
                        }
                        break;
                    // Both sensor types are stored in the SENSOR group. UpdateIO still tells them
                    // apart by the original unit's type when it chooses the action key.
                    case Const.eUnitType.SENSOR:
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        if (mMode == Const.eMode.UPDATE.ToString())
                        {
                            bResult = UpdateIO("Y", Const.eUnitGroup.SENSOR);
                        }
                        else if (mMode == Const.eMode.DELETE.ToString())
                        {
                            bResult = UpdateIO("N", Const.eUnitGroup.SENSOR);
                        }
                        else if (mMode == Const.eMode.ADD.ToString())
                        {
                            bResult = AddIO(peUnitType, Const.eUnitGroup.SENSOR);
                        }
                        else if (mMode == Const.eMode.COPY.ToString())
                        {
                            bResult = AddIO(peUnitType, Const.eUnitGroup.SENSOR);
                        }
                        break;
                    // Unlike the other groups, IR update and delete use dedicated helpers that are
                    // keyed by the original unit's MAC and create time instead of a relay slot.
                    case Const.eUnitType.IR:
                        if (mMode == Const.eMode.UPDATE.ToString())
                        {
                            bResult = UpdateIR();
                        }
                        else if (mMode == Const.eMode.DELETE.ToString())
                        {
                            bResult = DeleteIR();
                        }
                        else if (mMode == Const.eMode.ADD.ToString())
                        {
                            bResult = AddIR(peUnitType, Const.eUnitGroup.IR);
                        }
                        else if (mMode == Const.eMode.COPY.ToString())
                        {
                            bResult = AddIR(peUnitType, Const.eUnitGroup.IR);
                        }
                        break;
                    // Also reached when parsing failed and peUnitType is NONE. The raw codeValue
                    // string is passed next to the enum, so the helpers get the type even when the
                    // enum is NONE.
                    default:
                        if (mMode == Const.eMode.UPDATE.ToString())
                        {
                            bResult = UpdateUnit485(peUnitType, mNodeUnitType.codeValue, "Y", Const.eUnitGroup.UNIT485);
                        }
                        else if (mMode == Const.eMode.DELETE.ToString())
                        {
                            bResult = DeleteUnit485(peUnitType, mNodeUnitType.codeValue, "N", Const.eUnitGroup.UNIT485);
                        }
                        else if (mMode == Const.eMode.ADD.ToString())
                        {
                            bResult = AddUnit485(peUnitType, mNodeUnitType.codeValue, Const.eUnitGroup.UNIT485);
                        }
                        else if (mMode == Const.eMode.COPY.ToString())
                        {
                            bResult = AddUnit485(peUnitType, mNodeUnitType.codeValue, Const.eUnitGroup.UNIT485);
                        }
                        break;
                }

                
                // bResult is true only when the chosen helper's database write reported success.
                // For slots numbered 91 and up in AddIO, the tempHumiType write must also succeed.
                if (bResult)
                {
                    //CMD - 제어장치 설정 업데이트
                    DMLGateway.CommandController(mNodeGateway.mac_address, Const.eCMDPowerController.RECONNECT, 0, 0);

                    // The gateway is told to reconnect so that it reloads the changed unit
                    // settings. The 4000 ms delay keeps the activity open while that command is in
                    // flight. Because the handler awaits here, the UI thread stays free during the
                    // wait.
                    await Task.Delay(4000);

                    Finish();
                }
                else
                {
                    // Failure alerts follow the same mode checks as the dispatch above. AddIR,
                    // UpdateIR, DeleteIR and UpdateIO also show their own alert on failure, so the
                    // user can see two alerts for one failed apply.
                    if (mMode == Const.eMode.UPDATE.ToString())
                    {
                        FuncLog.Alert(this, $"제어장치 업데이트에 실패하였습니다.");
                    }
                    else if (mMode == Const.eMode.DELETE.ToString())
                    {
                        FuncLog.Alert(this, $"제어장치 제거에 실패하였습니다.");
                    }
                    else if (mMode == Const.eMode.ADD.ToString())
                    {
                        // The add and copy message names a duplicate device as the likely cause,
                        // while the exception path below uses the shorter message without that
                        // hint.
                        FuncLog.Alert(this, $"제어장치 추가에 실패하였습니다. ( 이미 등록된 기기 입니다.");
                    }
                    else if (mMode == Const.eMode.COPY.ToString())
                    {
                        FuncLog.Alert(this, $"제어장치 추가에 실패하였습니다. ( 이미 등록된 기기 입니다.");
                    }
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                // Reached only for exceptions thrown in the handler itself, such as from the
                // RECONNECT command or the delay, because every helper catches its own exceptions
                // and returns false.
                FuncLog.LogWrite(ex);

                if (mMode == Const.eMode.UPDATE.ToString())
                {
                    FuncLog.Alert(this, $"제어장치 업데이트에 실패하였습니다.");
                }
                else if (mMode == Const.eMode.DELETE.ToString())
                {
                    FuncLog.Alert(this, $"제어장치 제거에 실패하였습니다.");
                }
                else if (mMode == Const.eMode.ADD.ToString())
                {
                    FuncLog.Alert(this, $"제어장치 추가에 실패하였습니다.");
                }
                else if (mMode == Const.eMode.COPY.ToString())
                {
                    FuncLog.Alert(this, $"제어장치 추가에 실패하였습니다.");
                }
            }

            // Closes the progress alert opened before the dispatch. It runs after both the success
            // and failure paths, including after Finish has been requested.
            FuncLog.AlertProgressEnd($"설정 등록 중입니다.");

            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
        }
        #endregion

        #region "DB"
        /// <summary>
        /// Registers a relay, EXT or sensor unit by writing the slot chosen in cboUnitSeq with use
        /// flag "Y". It uses the same DMLRelay.Update call as UpdateIO, so adding means filling and
        /// enabling an existing slot, not inserting a new row. Returns false on a failed write or
        /// on any exception, for example a null selection in one of the spinners.
        /// </summary>
        bool AddIO(Const.eUnitType pUnitType, Const.eUnitGroup pUnitGroup)
        {
            try
            {
                // The selected spinner items are cast straight to their model types. An empty
                // spinner gives null, which throws on the first member access and ends in the
                // catch with false.
                NodeGatewayRelay pNodeGatewayRelay = (NodeGatewayRelay)cboUnitSeq.SelectedItem;
                NodeCode pNodeCodePurposeOfUse = (NodeCode)cboPurposeOfUse.SelectedItem;
                NodeCode pNodeCodeUnitStateDesc = (NodeCode)cboUnitStateDesc.SelectedItem;

                NodeUnit pNodeUnitRelayRefMac = new NodeUnit();
                string pRelayRefMac = string.Empty;
                int pRelayRefValue = 0;


                NodeCode pNodeCodeRelayType = (NodeCode)cboRelayType.SelectedItem;
                // The relay type Key is compared below with the NC and NO enum names to decide the
                // command value, so a Key that matches neither sends no relay command.
                string pRelayType = pNodeCodeRelayType.Key;
                string unitName = edtUnitName.Text;
                string confirm_flag = swUseConfirm.Checked ? "Y" : "N";
                string fadein_flag = swUseFadeIn.Checked ? "Y" : "N";
                // Text that FuncMath.Vali turns into a number is scaled by 100 before it is
                // stored, so "5" is written as 500. Unlike UpdateIO, this scaling applies to every
                // unit type, not only RELAY.
                int iRelayActionTime = FuncMath.Vali(edtRelayActionTime.Text);

                //롬복유닛만 등록시 unitName 강제 변경
                if (mNodeGateway.deviceModel == "SYVEDOR")
                {
                    // For a SYVEDOR gateway the typed name is ignored and the controller name is
                    // stored instead.
                    unitName = mNodeGateway.controllerName;
                }


                //비율연산 (연산되는 값과 비율연산값 넣어주기)
                pNodeUnitRelayRefMac = (NodeUnit)cboRelayRefMac.SelectedItem;
                // The reference unit's MAC is passed to the write twice, once in the third-column
                // position and once next to ref_info and ref_calc.
                pRelayRefMac = pNodeUnitRelayRefMac.mac_address;
                // The stored reference value is derived from the reference unit and the typed text
                // by FuncNodeUnit, not taken from the text as is.
                pRelayRefValue = FuncNodeUnit.GetRefValueaMultiple(pNodeUnitRelayRefMac, edtRefValue.Text);


                //RM-30L 동작타입에 따른 릴레이 동작 설정
                if (pUnitType == Const.eUnitType.RELAY)
                {
                    // The relay action decides the initial relay state. BUTTON_ON drives an
                    // NC relay to 1 and an NO relay to 0, and BUTTON_OFF does the reverse. Other
                    // actions send no command.
                    Const.eRelayValdanorRM30L pEnum_Action = ExternalMethod.ParseEnum<Const.eRelayValdanorRM30L>(((NodeCode)cboRelayAction.SelectedItem).codeValue);
                    if (pEnum_Action == Const.eRelayValdanorRM30L.BUTTON_ON)
                    {
                        if (pRelayType == Const.eRelayType.NC.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 1);
                        }
                        else if (pRelayType == Const.eRelayType.NO.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 0);
                        }
                    }
                    else if (pEnum_Action == Const.eRelayValdanorRM30L.BUTTON_OFF)
                    {
                        if (pRelayType == Const.eRelayType.NC.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 0);
                        }
                        else if (pRelayType == Const.eRelayType.NO.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 1);
                        }
                    }
                }


                // The write uses the gateway's own MAC (mNodeGateway.mac_address), while the
                // relay-state command above goes to the slot's macAddress. For RELAY the action
                // column holds the relay action Key, and for every other type it holds the
                // purpose-of-use Key. The constant 16 is passed unchanged on every call.
                if (DMLRelay.Update(mNodeGateway.mac_address
                                  , pNodeGatewayRelay.relaySeq.ToString()
                                  , pNodeGatewayRelay.addr.ToString()
                                  , unitName
                                  , pRelayType
                                  , iRelayActionTime * 100
                                  , 16
                                  , pNodeCodeUnitStateDesc.Key
                                  , pRelayRefMac
                                  , "Y"
                                  , confirm_flag
                                  , fadein_flag
                                  , pUnitGroup.ToString()
                                  , pUnitType.ToString()
                                  , pUnitType == Const.eUnitType.RELAY ? ((NodeCode)cboRelayAction.SelectedItem).Key : pNodeCodePurposeOfUse.Key
                                  , pRelayRefMac
                                  , pNodeUnitRelayRefMac.ref_info
                                  , pNodeUnitRelayRefMac.ref_calc
                                  , pRelayRefValue))
                {
                    // Slots numbered 91 and up also own one character of the gateway's
                    // tempHumiType string.
                    if (pNodeGatewayRelay.relaySeq >= 91)
                    {
                        // Converts the slot number to a zero-based index into tempHumiType. For
                        // example, relaySeq 93 gives index 2.
                        var relaySeqMiSet = pNodeGatewayRelay.relaySeq - 91;

                        // Both Substring calls need tempHumiType to be at least index + 1
                        // characters long. A shorter string throws, and the method returns false
                        // after the relay row has already been written.
                        string tempHumiLeft = mNodeGateway.tempHumiType.Substring(0, relaySeqMiSet);
                        string tempHumiRight = mNodeGateway.tempHumiType.Substring(relaySeqMiSet + 1);
                        // Replaces the single character at the index with the purpose's
                        // codeValue2. For example, "ABCD" at index 2 with "X" becomes "ABXD". A
                        // codeValue2 longer than one character makes the string longer.
                        mNodeGateway.tempHumiType = tempHumiLeft + pNodeCodePurposeOfUse.codeValue2 + tempHumiRight;

                        // mNodeGateway.tempHumiType is already changed in memory before this
                        // write, and the method's result is the result of this write alone.
                        return DMLGateway.UpdateContollerTempHumiType(mNodeGateway.mac_address, mNodeGateway.tempHumiType);
                    }

                    // Slots below 91 need only the relay row.
                    return true;
                }

                // Only the failed-write path hides the bar here. The exception path relies on the
                // caller to hide it.
                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

                return false;
            }
            catch (Exception ex)
            {
                // Logged only. The caller's alert for the mode is the user-facing message.
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Registers a 485 unit with DMLUnit485.Add. The request-action code first comes from the
        /// CTRL_485_TYPE dictionary looked up by the raw type string. The type-specific switch then
        /// may replace it with the user's choice and fill the extra action and parameter values.
        /// Returns false on a failed insert or on any exception.
        /// </summary>
        bool AddUnit485(Const.eUnitType peUnitType, string pUnitType, Const.eUnitGroup pUnitGroup)
        {
            try
            {
                NodeCode pNodeCodeUnitStateDesc = (NodeCode)cboUnitStateDesc.SelectedItem;
                // This is the default request action. It is used whenever the switch below does
                // not replace it, for example for motor types or when cboRequestAction has no
                // selection.
                NodeCode pNodeCodeUnitReqAction = FuncDictionary.InfoCode(Const.eCodeType.CTRL_485_TYPE, pUnitType);
                NodeUnit pNodeUnitRelayRefMac = new NodeUnit();


                NodeCode pNodeCodeRelayType = (NodeCode)cboRelayType.SelectedItem;
                string pRelayType = pNodeCodeRelayType.Key;
                string unitName = edtUnitName.Text;
                // The unit's bus address comes from the text of the selected address item. A null
                // selection throws on ToString and ends in the catch.
                int iUnit_Addr = FuncMath.Vali(cboAddress.SelectedItem.ToString());
                string pRelayRefMac = string.Empty;
                int iRelayActionTime = FuncMath.Vali(edtRelayActionTime.Text);
                // useAction1 stays 0 in every branch. useAction2 and paramValue stay 0 unless a
                // branch below sets them.
                int useAction1 = 0, useAction2 = 0, paramValue = 0;


                //비율연산 (연산되는 값과 비율연산값 넣어주기)
                pNodeUnitRelayRefMac = (NodeUnit)cboRelayRefMac.SelectedItem;
                // Read before the switch, so this MAC is what gets stored even for the FND types,
                // which replace pNodeUnitRelayRefMac with the cboUnitFND selection afterwards.
                pRelayRefMac = pNodeUnitRelayRefMac.mac_address;


                //기기타입별 - 액션설정
                switch (peUnitType)
                {
                    // Relay-style 485 controllers store a second action time from
                    // edtRelayActionTime2 in useAction2. Their relay action goes into useAction3
                    // below.
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.PC_CONTROL:
                        useAction2 = ExternalMethod.ToInt(edtRelayActionTime2.Text);
                        break;
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.WANGJO_RELAY8:
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                    case Const.eUnitType.CONOTEC_TEMP:
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.ENVIRONMENTAL_MON: //자동동작 해지
                    case Const.eUnitType.FOX_2001FR:
                    case Const.eUnitType.ENV_TEMP_HUMI:     //자동동작 해지
                    case Const.eUnitType.SM_BCT:            //자동동작 해지
                    case Const.eUnitType.AUTONICS_THD:      //자동동작 해지
                    case Const.eUnitType.IS_TM_485_NH_200:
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
                        // These sensor and meter types keep the dictionary request action unless
                        // the user picked one in cboRequestAction. No extra values are set.
                        if (cboRequestAction.SelectedItem != null)
                            pNodeCodeUnitReqAction = (NodeCode)cboRequestAction.SelectedItem;
                        break;
                    case Const.eUnitType.IR_1CH:
                        // IR_1CH stores the chosen IR signal code as the parameter value. A null
                        // IR selection throws here.
                        NodeIRInfo pNodeIRInfo = (NodeIRInfo)cboIRSignal.SelectedItem;
                        paramValue = pNodeIRInfo.ir_code;
                        break;
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        // Motor types store the selected direction's codeValue, converted to an
                        // int, as useAction2.
                        useAction2 = ExternalMethod.ToInt(((NodeCode)cboMotorDirection.SelectedItem).codeValue);
                        break;
                    case Const.eUnitType.SM_420:
                        if (cboRequestAction.SelectedItem != null)
                            pNodeCodeUnitReqAction = (NodeCode)cboRequestAction.SelectedItem;

                        // SM_420 takes both the optional request-action choice and the
                        // decimal-point codeValue, stored as useAction2.
                        useAction2 = ExternalMethod.ToInt(((NodeCode)cboDecimalPoint.SelectedItem).codeValue);
                        break;
                    case Const.eUnitType.FND_4DIGIT:
                        // FND displays take their reference unit from cboUnitFND. The ref_info_*
                        // and ref_calc_* fields set here are on the object that ref_info and
                        // ref_calc are read from in the Add call.
                        pNodeUnitRelayRefMac = (NodeUnit)cboUnitFND.SelectedItem;
                        switch (pNodeUnitRelayRefMac.eUnitLocation)
                        {
                            // An IN-location unit has address 0 and uses its function and address
                            // as sensor type and number. A UNIT485 source uses its unit id,
                            // function and request start address. For any other location no
                            // ref_info_* field is set.
                            case Const.eUnitLocation.IN:
                                //접점계량기의 Type 은 수전설비의 현재치를 사용하기때문에 파라메타는 더미처럼 함
                                pNodeUnitRelayRefMac.ref_info_address = 0;
                                pNodeUnitRelayRefMac.ref_info_sensorType = pNodeUnitRelayRefMac.function;
                                pNodeUnitRelayRefMac.ref_info_sensorNum = pNodeUnitRelayRefMac.address;
                                break;
                            case Const.eUnitLocation.UNIT485:
                                pNodeUnitRelayRefMac.ref_info_address = pNodeUnitRelayRefMac.iUnit_id;
                                pNodeUnitRelayRefMac.ref_info_function = pNodeUnitRelayRefMac.function;
                                pNodeUnitRelayRefMac.ref_info_start_address = pNodeUnitRelayRefMac.req_start_address;
                                break;
                        }

                        // The arithmetic operation is stored as its enum's int value, and the
                        // operand comes from edtArithmeticOperationValue through
                        // ExternalMethod.ToInt.
                        NodeArithmeticOperation pNodeArithmeticOperation = (NodeArithmeticOperation)cboArithmeticOperation.SelectedItem;
                        pNodeUnitRelayRefMac.ref_calc_arithmeticOperation = (int)pNodeArithmeticOperation.eArithmeticOperation;
                        pNodeUnitRelayRefMac.ref_calc_arithmeticOperationValue = ExternalMethod.ToInt(edtArithmeticOperationValue.Text);
                        break;
                    case Const.eUnitType.FND_6DIGIT:
                        // Same steps as FND_4DIGIT. Only the unit type that reaches the Add call
                        // differs.
                        pNodeUnitRelayRefMac = (NodeUnit)cboUnitFND.SelectedItem;
                        switch (pNodeUnitRelayRefMac.eUnitLocation)
                        {
                            case Const.eUnitLocation.IN:
                                pNodeUnitRelayRefMac.ref_info_address = 0;
                                pNodeUnitRelayRefMac.ref_info_sensorType = pNodeUnitRelayRefMac.function;
                                pNodeUnitRelayRefMac.ref_info_sensorNum = pNodeUnitRelayRefMac.address;
                                break;
                            case Const.eUnitLocation.UNIT485:
                                pNodeUnitRelayRefMac.ref_info_address = pNodeUnitRelayRefMac.iUnit_id;
                                pNodeUnitRelayRefMac.ref_info_function = pNodeUnitRelayRefMac.function;
                                pNodeUnitRelayRefMac.ref_info_start_address = pNodeUnitRelayRefMac.req_start_address;
                                break;
                        }

                        NodeArithmeticOperation pNodeArithmeticOperation2 = (NodeArithmeticOperation)cboArithmeticOperation.SelectedItem;
                        pNodeUnitRelayRefMac.ref_calc_arithmeticOperation = (int)pNodeArithmeticOperation2.eArithmeticOperation;
                        pNodeUnitRelayRefMac.ref_calc_arithmeticOperationValue = ExternalMethod.ToInt(edtArithmeticOperationValue.Text);
                        break;
                    // Types not listed above keep the optional request-action override and take
                    // useAction2 from the Tag of BtnSettingNorth, read as a number by
                    // FuncMath.Vali.
                    default:
                        if (cboRequestAction.SelectedItem != null)
                            pNodeCodeUnitReqAction = (NodeCode)cboRequestAction.SelectedItem;

                        useAction2 = FuncMath.Vali(BtnSettingNorth.Tag);
                        break;
                }



                //추가
                string confirm_flag = swUseConfirm.Checked ? "Y" : "N";
                string fadein_flag = swUseFadeIn.Checked ? "Y" : "N";
                // Stays empty, and is stored as empty, unless the request action is one of the
                // relay-style types checked next.
                string useAction3 = string.Empty;

                // The check uses the Key of the final request action, which may be the one chosen
                // in cboRequestAction, not peUnitType. So the relay action is stored only when
                // that Key names one of these six relay types.
                if (pNodeCodeUnitReqAction.Key == Const.eUnitType.RELAY_CONTROL.ToString()
                    || pNodeCodeUnitReqAction.Key == Const.eUnitType.RM_30L.ToString()
                    || pNodeCodeUnitReqAction.Key == Const.eUnitType.MC_220.ToString()
                    || pNodeCodeUnitReqAction.Key == Const.eUnitType.RM_5C2.ToString()
                    || pNodeCodeUnitReqAction.Key == Const.eUnitType.WANGJO_RELAY8.ToString()
                    || pNodeCodeUnitReqAction.Key == Const.eUnitType.PC_CONTROL.ToString())
                {
                    // The insert below writes "0" for two fixed columns, the ints useAction1 and
                    // paramValue, and the three codeValue fields of the request action as separate
                    // columns.
                    useAction3 = ((NodeCode)cboRelayAction.SelectedItem).Key.ToString();
                }


                //ADD
                if (DMLUnit485.Add(mNodeGateway.mac_address
                                 , iUnit_Addr.ToString()
                                 , pNodeCodeUnitReqAction.codeValue
                                 , pNodeCodeUnitReqAction.codeValue2
                                 , pNodeCodeUnitReqAction.codeValue3
                                 , unitName
                                 , pUnitGroup.ToString()
                                 , pUnitType.ToString()
                                 , pRelayType
                                 , pNodeCodeUnitStateDesc.Key
                                 , iRelayActionTime.ToString()
                                 , useAction2.ToString()
                                 , confirm_flag
                                 , fadein_flag
                                 , useAction3
                                 , pRelayRefMac
                                 , "0"
                                 , "0"
                                 , pNodeUnitRelayRefMac.ref_info
                                 , pNodeUnitRelayRefMac.ref_calc
                                 , useAction1
                                 , paramValue))
                {
                    // Only the 485 insert success shows a toast here. A failed insert shows
                    // nothing here and leaves the alert to the caller.
                    if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

                    FuncLog.ToastShort(this, "통신UNIT 등록 완료");

                    return true;
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

            return false;
        }

        /// <summary>
        /// Adds an IR unit for the gateway from the selected IR signal and reference unit. A
        /// success toast or a failure alert is shown here. Returns false on a failed insert or on
        /// any exception.
        /// </summary>
        bool AddIR(Const.eUnitType pUnitType, Const.eUnitGroup pUnitGroup)
        {
            try
            {
                if (progressBar != null) progressBar.Visibility = ViewStates.Visible;

                // The slot from cboUnitSeq is read but not passed to the IR insert, which is keyed
                // by the gateway MAC and the IR code.
                NodeGatewayRelay pNodeGatewayRelay = (NodeGatewayRelay)cboUnitSeq.SelectedItem;
                NodeIRInfo pNodeIRInfo = (NodeIRInfo)cboIRSignal.SelectedItem;
                NodeUnit   pMode = new NodeUnit();
                string pRefMac = string.Empty;
                int pRefValue = 0;

                // The reference unit, its MAC and the derived reference value are read the same
                // way as in AddIO and UpdateIO.
                pMode = (NodeUnit)cboRelayRefMac.SelectedItem;
                pRefMac = pMode.mac_address;
                pRefValue = FuncNodeUnit.GetRefValueaMultiple(pMode, edtRefValue.Text);

                string unitName = edtUnitName.Text;
                string confirm_flag = swUseConfirm.Checked ? "Y" : "N";
                string fadein_flag = swUseFadeIn.Checked ? "Y" : "N";

                // Unlike the relay writes, this insert passes the unit type before the unit group.
                // The empty string and the 1 are passed unchanged on every call. The fade-in flag
                // read above is not part of the IR insert.
                if (DMLIR.AddFromIRInfo(mNodeGateway.mac_address
                                      , pNodeIRInfo.ir_code
                                      , ""
                                      , 1
                                      , unitName
                                      , confirm_flag
                                      , pUnitType.ToString()
                                      , pUnitGroup.ToString()
                                      , pRefMac
                                      , pMode.ref_info
                                      , pMode.ref_calc
                                      , pRefValue))
                {
                    if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

                    FuncLog.ToastShort(this, "IR 등록 완료");

                    return true;
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
                // The caller also shows its own add-failure alert when this returns false.
                FuncLog.Alert(this, "IR 등록 실패");

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

            // Every non-success path ends with the bar hidden and false returned.
            return false;
        }

        /// <summary>
        /// Updates the IR unit being edited, keyed by the original unit's MAC and create time. The constants
        /// 1 and 13 are passed in the same form on every call.
        /// </summary>
        private bool UpdateIR()
        {
            try
            {
                // Vibrates again even though the click handler already did, so an IR update
                // vibrates twice.
                FuncSystem.Vibrator(this, 30);

                if (progressBar != null) progressBar.Visibility = ViewStates.Visible;

                NodeIRInfo pNodeIRInfo = (NodeIRInfo)cboIRSignal.SelectedItem;
                NodeUnit pMode = new NodeUnit();
                string pRefMac = string.Empty;
                int pRefValue = 0;

                // Unlike the insert, the update keys on the original unit (mNodeUnit), so changing
                // the signal or name edits that row instead of creating one.
                pMode = (NodeUnit)cboRelayRefMac.SelectedItem;
                pRefMac = pMode.mac_address;
                pRefValue = FuncNodeUnit.GetRefValueaMultiple(pMode, edtRefValue.Text);

                string unitName = edtUnitName.Text;
                string confirm_flag = swUseConfirm.Checked ? "Y" : "N";
                string fadein_flag = swUseFadeIn.Checked ? "Y" : "N";

                // The fade-in flag read above is not passed. Only the confirm flag is stored for
                // IR units.
                if (DMLIR.Update(mNodeUnit.mac_address
                               , mNodeUnit.create_time
                               , pNodeIRInfo.ir_code
                               , 1
                               , unitName
                               , 13
                               , confirm_flag
                               , pRefMac
                               , pMode.ref_info
                               , pMode.ref_calc
                               , pRefValue))
                {
                    if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

                    FuncLog.ToastShort(this, "IR 수정 완료");

                    return true;
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
                FuncLog.Alert(this, "IR 수정 실패");

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

            return false;
        }

        /// <summary>
        /// Deletes the IR row by the original unit's MAC, create time and type, without reading any screen
        /// value.
        /// </summary>
        private bool DeleteIR()
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                if (progressBar != null) progressBar.Visibility = ViewStates.Visible;

                // Deletion is a real row delete keyed by MAC, create time and unit type, unlike
                // relay-slot units, which UpdateIO marks with "N".
                if (DMLIR.Delete(mNodeUnit.mac_address
                               , mNodeUnit.create_time
                               , mNodeUnit.unit_type))
                {
                    if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

                    FuncLog.ToastShort(this, "IR 삭제 완료");

                    return true;
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
                // The caller adds its own delete-failure alert after this one.
                FuncLog.Alert(this, "IR 삭제 실패");

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

            return false;
        }

        /// <summary>
        /// Rewrites the relay slot chosen in cboUnitSeq with the current screen values. pUseFlag
        /// "Y" keeps it in use and "N" marks it unused, which is how the click handler deletes. On
        /// success it returns without hiding the progress bar, and the caller hides it. Returns
        /// false on a failed write or on any exception.
        /// </summary>
        private bool UpdateIO(string pUseFlag, Const.eUnitGroup pUnitGroup)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                if (progressBar != null) progressBar.Visibility = ViewStates.Visible;

                // The slot comes from the spinner, not from mNodeUnit. If the user picks a
                // different slot, that slot is the one written.
                NodeGatewayRelay pNodeGatewayRelay = (NodeGatewayRelay)cboUnitSeq.SelectedItem;
                NodeCode pNodeCodePurposeOfUse = (NodeCode)cboPurposeOfUse.SelectedItem;
                NodeCode pNodeCodeUnitStateDesc = (NodeCode)cboUnitStateDesc.SelectedItem;

                NodeUnit pMode = new NodeUnit();
                NodeCode nodeCode = (NodeCode)cboRelayType.SelectedItem;
                string pRelayType = nodeCode.Key;
                string unitName = edtUnitName.Text;
                // Stored as typed for non-RELAY units. Only the RELAY branch below scales it by
                // 100.
                int iRelayActionTime = FuncMath.Vali(edtRelayActionTime.Text);
                string confirm_flag = swUseConfirm.Checked ? "Y" : "N";
                string fadein_flag = swUseFadeIn.Checked ? "Y" : "N";

                string pRefMac = string.Empty;
                int pRefValue = 0;

                // Reference MAC and derived value, read as in AddIO.
                pMode = (NodeUnit)cboRelayRefMac.SelectedItem;
                pRefMac = pMode.mac_address;
                pRefValue = FuncNodeUnit.GetRefValueaMultiple(pMode, edtRefValue.Text);

                //mNodeUnit - 자료는 Update 전 원래 자료이다.
                mNodeUnitType = (NodeCode)cboUnitType.SelectedItem;

                // mNodeUnitType is overwritten from cboUnitType just above, so the click handler's
                // field now holds the newly selected type. Here Enum.Parse has no local catch, and
                // a bad codeValue sends the method to the catch below with false.
                Const.eUnitType peUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), mNodeUnitType.codeValue);
                string pRelayAction = string.Empty;
                Const.eRelayValdanorRM30L pEnum_Action = Const.eRelayValdanorRM30L.NONE;

                // The branch follows the original unit's type (mNodeUnit.eUnitType), while the
                // stored type is the newly selected peUnitType. If the type was changed on screen,
                // the two can differ.
                if (mNodeUnit.eUnitType == Const.eUnitType.RELAY)
                {
                    // For relays both the action Key and the parsed action are read. A null
                    // cboRelayAction selection throws here.
                    pRelayAction = ((NodeCode)cboRelayAction.SelectedItem).Key;
                    pEnum_Action = ExternalMethod.ParseEnum<Const.eRelayValdanorRM30L>(((NodeCode)cboRelayAction.SelectedItem).codeValue);

                    //Relay제어 설정
                    iRelayActionTime *= 100;

                    // Same mapping as in AddIO: BUTTON_ON sends 1 to an NC relay and 0 to an NO
                    // relay, and BUTTON_OFF the reverse. The command is sent before the database
                    // write, so it goes out even if the write then fails.
                    if (pEnum_Action == Const.eRelayValdanorRM30L.BUTTON_ON)
                    {
                        if (pRelayType == Const.eRelayType.NC.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 1);
                        }
                        else if (pRelayType == Const.eRelayType.NO.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 0);
                        }
                    }
                    else if (pEnum_Action == Const.eRelayValdanorRM30L.BUTTON_OFF)
                    {
                        if (pRelayType == Const.eRelayType.NC.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 0);
                        }
                        else if (pRelayType == Const.eRelayType.NO.ToString())
                        {
                            DMLGateway.CommandController(pNodeGatewayRelay.macAddress, Const.eCMDPowerController.SET_IO, FuncBinary.IntFromBinSeq(pNodeGatewayRelay.relaySeq), 1);
                        }
                    }
                }
                else if (mNodeUnit.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR)
                {
                    // Environment sensors store their purpose-of-use Key as the action. Any other
                    // original type stores an empty action.
                    pRelayAction = ((NodeCode)cboPurposeOfUse.SelectedItem).Key;
                }


                //UPDATE
                if (DMLRelay.Update(pNodeGatewayRelay.macAddress
                                  , pNodeGatewayRelay.relaySeq.ToString()
                                  , pNodeGatewayRelay.addr.ToString()
                                  , unitName
                                  , pRelayType
                                  , iRelayActionTime
                                  , 16
                                  , pNodeCodeUnitStateDesc.Key
                                  , pRefMac
                                  , pUseFlag
                                  , confirm_flag
                                  , fadein_flag
                                  , pUnitGroup.ToString()
                                  , peUnitType.ToString()
                                  , pRelayAction
                                  , pRefMac
                                  , pMode.ref_info
                                  , pMode.ref_calc
                                  , pRefValue))
                {
                    // The bar stays visible on success, and the click handler hides it after the
                    // RECONNECT wait.
                    return true;
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
                // A generic failure alert. The click handler follows it with a mode-specific one.
                FuncLog.Alert(this, "실패");

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;

            // Reached after an exception. The caller then shows its own failure alert because the
            // result is false.
            return false;
        }
        #endregion
    }
}
