/*
 * Fills the unit add/edit screen in two steps: choosing a location narrows the offered unit types
 * by location group and by the gateway's device model or firmware type, and choosing a unit type
 * hides every optional layout, then hands off to an Init routine that shows only that type's
 * fields and fills their spinners. The current picks live in mNodeUnitLocation and mNodeUnitType,
 * mNodeGateway decides which types and sensor kinds are allowed, and mListRelay supplies the relay
 * slots. When mNodeUnit is set, each routine preselects values from that unit; when it is null,
 * choices are read from and written to preferences. Every method here catches its exceptions and
 * logs them through FuncLog instead of letting them propagate.
 */
using Android.App;
using Android.OS;
using System.Collections.Generic;
using PelteLin.Common;
using Android.Widget;
using System;
using PelteLin.Models;
using static PelteLin.Const;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Newtonsoft.Json;
using Android.Media;
using Android.Runtime;

namespace PelteLin.SubActivity.Unit
{
    public partial class Add : Activity
    {
        /// <summary>
        /// Rebuilds the unit type spinner whenever a location is picked. CboUnitType_ItemSelected
        /// then reacts to whichever type ends up selected in cboUnitType.
        /// </summary>
        private void CboUnitLocation_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The spinner's items must be NodeCode objects; any other item type throws here
                // and is only logged by the catch below.
                mNodeUnitLocation = (NodeCode)((Spinner)sender).SelectedItem;

                // Read before the list is rebuilt, so the last unit type picked while adding can
                // be selected again at the end of this method.
                string strUnitType = FuncSystem.getPreferencesString(this, eSaveKey.unit_type.ToString());
                List<NodeCode> listCode = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE);
                // Keeps only types whose groupType equals the chosen location's codeValue. For
                // example, a location with codeValue "A" keeps only the UNIT_TYPE codes with
                // groupType "A".
                List<NodeCode> listUnitType = listCode.Where(n => n.groupType == mNodeUnitLocation.codeValue).ToList();

                List<NodeCode> listUnitTypeView = new List<NodeCode>();

                // Min/max fields are hidden and fade-in is shown as a baseline; the type handler
                // later decides their final state.
                layDataMin.Visibility = ViewStates.Gone;
                layDataMax.Visibility = ViewStates.Gone;
                layUseFadeIn.Visibility = ViewStates.Visible;

                // 옥내
                if (mNodeUnitLocation.Key == eUnitLocation.IN.ToString())
                {
                    // Indoor locations have no address field.
                    layAddress.Visibility = ViewStates.Gone;

                    // The device model is checked before any firmware type, so a gateway whose
                    // deviceModel is not empty is offered only EXT, whatever its firmware type.
                    if (mNodeGateway.deviceModel != "")
                    {
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.EXT.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.SA_IR1)
                    {
                        // SA_IR1 gateways are offered IR and ENVIRONMENT_SENSOR only.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.IR.ToString() || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.SA_30C)
                    {
                        // SA_30C gateways get RELAY, SENSOR and ENVIRONMENT_SENSOR, with no IR.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.RELAY.ToString() || item.codeValue == eUnitType.SENSOR.ToString() || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.MB_10A)
                    {
                        // MB_10A gets the same three types as SA_30C.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.RELAY.ToString() || item.codeValue == eUnitType.SENSOR.ToString() || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_485 || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_485_AI)
                    {
                        // Both RS-485 gateway variants get all four indoor types: IR, RELAY,
                        // SENSOR and ENVIRONMENT_SENSOR.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.IR.ToString()
                                || item.codeValue == eUnitType.RELAY.ToString()
                                || item.codeValue == eUnitType.SENSOR.ToString()
                                || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW)
                    {
                        // LORA_GW gets IR, SENSOR and ENVIRONMENT_SENSOR, so RELAY is left out.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.IR.ToString()
                                || item.codeValue == eUnitType.SENSOR.ToString()
                                || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.RMPW_1LAYER)
                    {
                        // RMPW_1LAYER gets all four indoor types.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.IR.ToString()
                                || item.codeValue == eUnitType.RELAY.ToString()
                                || item.codeValue == eUnitType.SENSOR.ToString()
                                || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else if (mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
                    {
                        // A gateway with firmware type NONE also gets all four indoor types.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            if (item.codeValue == eUnitType.IR.ToString()
                                || item.codeValue == eUnitType.RELAY.ToString()
                                || item.codeValue == eUnitType.SENSOR.ToString()
                                || item.codeValue == eUnitType.ENVIRONMENT_SENSOR.ToString())
                            {
                                listUnitTypeView.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // Any firmware type not named above gets every type in the location's
                        // group, with no filtering.
                        for (int a = 0; a < listUnitType.Count; a++)
                        {
                            NodeCode item = listUnitType[a];
                            listUnitTypeView.Add(item);
                        }
                    }
                }
                else
                {
                    // Locations other than indoor need an address, so the address field is shown.
                    layUseFadeIn.Visibility = ViewStates.Visible;
                    layAddress.Visibility = ViewStates.Visible;

                    for (int a = 0; a < listUnitType.Count; a++)
                    {
                        NodeCode item = listUnitType[a];
                        // The firmware check runs per item, but its result is the same for the
                        // whole loop: LORA_GW, GW_PC and NONE keep every type in the group.
                        if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW
                            || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC
                            || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
                        {
                            listUnitTypeView.Add(item);
                        }
                        else
                        {
                            // This parses item.Key, while the indoor branch compares codeValue;
                            // the two fields are not interchangeable.
                            eUnitType eType = ExternalMethod.ParseEnum<eUnitType>(item.Key);
                            switch (eType)
                            {
                                // The RS-485 variants, IR_1CH and both FND types fall through to
                                // the break and are never added for these gateways; every other
                                // type reaches default and is kept.
                                case eUnitType.V_485:
                                case eUnitType.V_485_2:

                                case eUnitType.V_485_SAVE:
                                case eUnitType.V_485_SAVE_2:
                                case eUnitType.V_485_LEN2:

                                case eUnitType.IR_1CH:

                                case eUnitType.FND_4DIGIT:
                                case eUnitType.FND_6DIGIT:
                                    break;
                                default:
                                    listUnitTypeView.Add(item);
                                    break;
                            }
                        }
                    }
                }

                // With an existing unit, its stored unit_type is selected and no preference is
                // written.
                if (mNodeUnit != null)
                {
                    FuncControl.SpinnerCodeValue(listUnitTypeView, ref cboUnitType, this, mNodeUnit.unit_type);
                }
                else
                {
                    // When adding, the location is saved so it can be offered again next time, and
                    // the unit type read at the top of the method is preselected if it is still in
                    // the filtered list.
                    FuncSystem.setPreferences(this, eSaveKey.unit_location.ToString(), mNodeUnitLocation.Key);
                    FuncControl.SpinnerCode(listUnitTypeView, ref cboUnitType, this, true, strUnitType);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Resets the form and then shows only the fields that belong to the picked unit type.
        /// </summary>
        private void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                #region 컨트롤가시성 초기화

                // Every optional layout is hidden first, so fields shown for an earlier type do
                // not stay on screen; each Init routine below turns on only what it needs.
                layUnitSeq.Visibility = ViewStates.Gone;                    // 유닛 시퀀스
                layPurposeOfUse.Visibility = ViewStates.Gone;               // 데이터 용도
                layAddress.Visibility = ViewStates.Gone;                    // 주소
                layRequestAction.Visibility = ViewStates.Gone;              // 요청 명령
                layMotorDirection.Visibility = ViewStates.Gone;             // 현재 방향
                layMotorDirectionDesc.Visibility = ViewStates.Gone;         // 방향별 설명
                laySettingNorth.Visibility = ViewStates.Gone;               // 북쪽 설정
                layRelayType.Visibility = ViewStates.Gone;                  // 열림/닫힘 방식
                layRelayAction.Visibility = ViewStates.Gone;                // 릴레이 동작
                layUnitStateDesc.Visibility = ViewStates.Gone;              // 유닛 상태 설명
                layRelayActionMethod.Visibility = ViewStates.Gone;          // 동작 시간 / 반복 주기
                layRelayActionMethod2.Visibility = ViewStates.Gone;         // 동작 시간 / 반복 주기
                layIRProduct.Visibility = ViewStates.Gone;                  // IR 제품 선택화면
                layIRMaker.Visibility = ViewStates.Gone;                    // IR 제조사 선택화면
                layIRRemocon.Visibility = ViewStates.Gone;                  // IR 리모콘 선택화면
                layIRSignal.Visibility = ViewStates.Gone;                   // IR 현재 상태 화면
                layUseConfirm.Visibility = ViewStates.Gone;                 // 사용확인 체크
                layIRTest.Visibility = ViewStates.Gone;                     // 테스트
                layRelayRefMac.Visibility = ViewStates.Gone;                // 연동 릴레이
                layRelayRefMac2.Visibility = ViewStates.Gone;               // 연동 릴레이2
                layUnitName.Visibility = ViewStates.Visible;                // 유닛 이름

                layUnitFND.Visibility = ViewStates.Gone;                    // FND
                layArithmeticOperation.Visibility = ViewStates.Gone;        // 연산 (+, *)
                layDataMin.Visibility = ViewStates.Gone;                // 최소값
                layDataMax.Visibility = ViewStates.Gone;                // 최대값
                layUseFadeIn.Visibility = ViewStates.Visible;
                layDecimalPoint.Visibility = ViewStates.Gone;

                // The default label texts are put back here, before the type-specific setup runs.
                txtRelayActionMethod.Text = "동작 시간";
                txtRelayActionMethod2.Text = "동작 시간2";
                #endregion

                // Stays NONE if parsing fails, and NONE reaches the default case, which treats the
                // type as an RS-485 environment unit.
                eUnitType eType = eUnitType.NONE;

                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
                // Only a unit being added stores its type in preferences; editing an existing unit
                // leaves the saved choice as it was.
                if (mNodeUnit == null)
                {
                    FuncSystem.setPreferences(this, eSaveKey.unit_type.ToString(), mNodeUnitType.Key);
                }

                try
                {
                    // Enum.Parse is case-sensitive and needs codeValue to match an eUnitType name
                    // exactly; an unknown code throws, is logged, and leaves eType as NONE.
                    eType = (eUnitType)Enum.Parse(typeof(eUnitType), mNodeUnitType.codeValue);
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }

                // Several cases here share one routine; the grouping decides which fields each
                // unit type shows.
                switch (eType)
                {
                    case eUnitType.RELAY:
                        InitRelay();
                        break;
                    case eUnitType.IR:
                        // IR, EXT and IR_1CH units hide the fade-in option; every other type keeps
                        // it visible from the reset above.
                        layUseFadeIn.Visibility = ViewStates.Gone;
                        InitIR();
                        break;
                    case eUnitType.SENSOR:
                        InitSensor();
                        break;
                    case eUnitType.EXT:
                        layUseFadeIn.Visibility = ViewStates.Gone;
                        InitExt();
                        break;
                    case eUnitType.ENVIRONMENT_SENSOR:
                        InitNumericalValueSensor();
                        break;
                    case eUnitType.RELAY_CONTROL:
                    case eUnitType.MC_220:
                        // RELAY_CONTROL and MC_220 share the same setup; RM_30L uses the same
                        // routine with the second flag set to true.
                        InitRelayRM485(true, false);
                        break;
                    case eUnitType.RM_30L:
                        InitRelayRM485(true, true);
                        break;
                    case eUnitType.MOTOR_CONTROL:
                    // All five motor variants share one setup.
                    case eUnitType.MOTOR_MTC485_DC:
                    case eUnitType.MOTOR_MTC485_AC:
                    case eUnitType.MT_5AC:
                    case eUnitType.MT_5DC:
                        InitMotor();
                        break;
                    case eUnitType.WIND_DIRECTION:
                    // Wind direction models share InitWindDirection.
                    case eUnitType.TX_R4_16:
                    case eUnitType.PR_3000_FXJT_N01:
                        InitWindDirection();
                        break;
                    case eUnitType.WIND_SPEED:
                    // Wind speed models take the same RS-485 environment path as the long list
                    // below and the default case.
                    case eUnitType.FX_R4:
                    case eUnitType.PR_3000_FSJT_N01:
                        Init485Environment(eType, mNodeUnitType.codeValue);
                        break;
                    case eUnitType.PC_CONTROL:
                        InitPCControl();
                        break;
                    case eUnitType.RM_5C2:
                    // These RS-485 models all use Init485Environment, with their codeValue passed
                    // to it.
                    case eUnitType.WANGJO_RELAY8:
                    case eUnitType.CONOTEC_TEMP:
                    case eUnitType.CONOTEC_TEMP_HUMI:
                    case eUnitType.ENVIRONMENTAL_MON:
                    case eUnitType.FOX_2001FR:
                    case eUnitType.ENV_TEMP_HUMI:
                    case eUnitType.SM_BCT:
                    case eUnitType.AUTONICS_THD:
                    case eUnitType.IS_TM_485_NH_200:
                    case eUnitType.SM_420:
                    case eUnitType.KD5870B:
                    case eUnitType.CNT_TM100:
                    case eUnitType.CNT_TMC100:
                    case eUnitType.FOX_300AR1:
                    case eUnitType.EC10_SOIL_C:
                    case eUnitType.FS_600R:
                    case eUnitType.JF_PRESSURE:
                    case eUnitType.CWT_SAQ:
                    case eUnitType.PYR20:
                    case eUnitType.ALS20:
                    case eUnitType.P5507:
                    case eUnitType.ECTHNKPH_N01_TR_2:
                    case eUnitType.RS_CO2_N01_2:
                    case eUnitType.pE_200A:
                    case eUnitType.DSFOX_XR10:
                    case eUnitType.FOX_8300R1:
                    case eUnitType.ZL_7850R:
                    case eUnitType.SM7870B:
                    case eUnitType.ZTS_300AL_RA_N01:
                    case eUnitType.PE_300:
                    case eUnitType.GTX32C:
                    case eUnitType.FTM01:
                        Init485Environment(eType, mNodeUnitType.codeValue);
                        break;
                    case eUnitType.IR_1CH:
                        layUseFadeIn.Visibility = ViewStates.Gone;
                        Init485IR();
                        break;
                    // Both FND sizes call the same setup.
                    case eUnitType.FND_4DIGIT:
                        InitFND();
                        break;
                    case eUnitType.FND_6DIGIT:
                        InitFND();
                        break;
                    // The two DI models use the RS-485 sensor setup, which adds address and
                    // request command fields.
                    case eUnitType.DI_W06:
                    case eUnitType.DI_D04:
                        Init485Sensor(eType, mNodeUnitType.codeValue);
                        break;
                    // Any type not listed, including NONE after a failed parse, is set up as an
                    // RS-485 environment unit.
                    default:
                        Init485Environment(eType, mNodeUnitType.codeValue);
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Shows the relay fields and fills the relay slot, relay type, action and state spinners,
        /// preselecting from mNodeUnit when one exists.
        /// </summary>
        private void InitRelay()
        {
            try
            {
                layUnitSeq.Visibility = ViewStates.Visible;
                layRelayType.Visibility = ViewStates.Visible;
                layRelayAction.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;
                layUnitStateDesc.Visibility = ViewStates.Visible;               // 상태 별 설명
                layUseConfirm.Visibility = ViewStates.Visible;

                // Only relay slots numbered below 20 are offered for relay units.
                List<NodeGatewayRelay> listRelay = mListRelay.Where(n => (n.relaySeq < 20)).ToList();
                FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this);

                List<NodeCode> listCodeAction = FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION);
                // Of all relay action codes, only TOGGLE, BUTTON_ON and BUTTON_OFF are offered.
                listCodeAction = listCodeAction.Where(n => n.codeValue == eUnitRelayAction.TOGGLE.ToString() || n.codeValue == eUnitRelayAction.BUTTON_ON.ToString()
                                                        || n.codeValue == eUnitRelayAction.BUTTON_OFF.ToString()).ToList();

                List<NodeCode> listCodeActionMethod = FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION_METHOD);

                // 수정 모드
                if (mNodeUnit != null)
                {
                    // Numbers the filtered relays 0, 1, 2 and so on in list order, so a relay's
                    // position is its index in cboUnitSeq. The relays are the same objects held in
                    // mListRelay, so these positions are written onto those objects too.
                    int idx = 0;
                    foreach (NodeGatewayRelay item in listRelay)
                    {
                        item.position = idx;
                        idx++;
                    }

                    // The unit's unit_id is matched against relaySeq. For example, with slots 3, 5
                    // and 7 numbered 0, 1, 2, a unit_id of "5" finds slot 5 and selects position
                    // 1.
                    NodeGatewayRelay item2 = listRelay.Find(n => (n.relaySeq == ExternalMethod.ToInt(mNodeUnit.unit_id)));
                    if (item2 != null)
                    {
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this, item2.position);
                        // Relay type and action are restored from the stored unit; the action is
                        // matched by purposeKey.
                        FuncControl.SpinnerRelayType(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                        FuncControl.SpinnerCode(listCodeAction, ref cboRelayAction, this, true, mNodeUnit.purposeKey);

                        // The stored toggle time is divided by 100 for display, so 1500 is shown
                        // as 15.
                        edtRelayActionTime.Text = (mNodeUnit.io_toggle_time / 100).ToString();

                        //  릴레이 연동 MAC 주소
                        for (int i = 0; i < cboRelayRefMac.Adapter.Count; i++)
                        {
                            // The loop does not break, so if several entries share the stored MAC
                            // address the last match is selected. Each adapter item must be a
                            // NodeUnit, since the result of the cast is used without a null check.
                            if ((cboRelayRefMac.Adapter.GetItem(i) as NodeUnit).mac_address == mNodeUnit.ref_mac_address)
                            {
                                cboRelayRefMac.SetSelection(i);
                            }
                        }
                    }
                    else
                    {
                        // When the stored slot is not in the filtered list, the form falls back to
                        // the first slot and NC.
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this, 0);
                        FuncControl.SpinnerRelayType(ref cboRelayType, this, "NC");
                        FuncControl.SpinnerCode(listCodeAction, ref cboRelayAction, this);
                    }
                }
                else
                {
                    // A new relay starts on the first slot with type NC.
                    FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this, 0);
                    FuncControl.SpinnerRelayType(ref cboRelayType, this, eRelayType.NC.ToString());
                    FuncControl.SpinnerCode(listCodeAction, ref cboRelayAction, this);

                    // NC
                    for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                    {
                        // Selects the first state description whose codeValue3 is the RELAY
                        // default name; the break keeps any later matches from replacing it.
                        if ((cboUnitStateDesc.Adapter.GetItem(i) as NodeCode).codeValue3 == eUnitStateDescDefault.RELAY.ToString())
                        {
                            cboUnitStateDesc.SetSelection(i);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Prepares the form for a contact sensor on a relay slot, restoring slot and relay type
        /// when editing.
        /// </summary>
        private void InitSensor()
        {
            try
            {
                int position;
                layUnitSeq.Visibility = ViewStates.Visible;
                layRelayType.Visibility = ViewStates.Visible;
                layUnitStateDesc.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;

                List<NodeCode> listCodeStatus = FuncDictionary.InfoCodeList(eCodeType.STATUS_ITEM);
                // Sensor units may only use slots 80 to 89 inclusive.
                List<NodeGatewayRelay> listRelay = mListRelay.Where(n => (n.relaySeq >= 80 && n.relaySeq < 90)).ToList();

                // 수정 모드
                if (mNodeUnit != null)
                {
                    // Positions are indexed the same way as in InitRelay so the stored slot can be
                    // selected by index.
                    position = 0;
                    foreach (NodeGatewayRelay item in listRelay)
                    {
                        item.position = position;
                        position++;
                    }

                    // The unit's unit_id is looked up among slots 80 to 89; a unit_id outside that
                    // range finds nothing and takes the else branch.
                    NodeGatewayRelay item2 = listRelay.Find(n => (n.relaySeq == ExternalMethod.ToInt(mNodeUnit.unit_id)));
                    if (item2 != null)
                    {
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this, item2.position);
                        FuncControl.SpinnerRelayType(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                    }
                    else
                    {
                        // With no match, the spinner is filled without an explicit position, and
                        // the relay type falls back to NC.
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this);
                        FuncControl.SpinnerRelayType(ref cboRelayType, this, eRelayType.NC.ToString());
                    }
                }
                else
                {
                    FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this);
                    // A new sensor defaults to NO, whereas an edited sensor whose slot is missing
                    // falls back to NC.
                    FuncControl.SpinnerRelayType(ref cboRelayType, this, eRelayType.NO.ToString());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
       
        /// <summary>
        /// Sets up an RS-485 sensor that is polled at an address with a request command instead of
        /// being tied to a relay slot.
        /// </summary>
        private void Init485Sensor(eUnitType eUnitType, string pUnitType)
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                layRelayType.Visibility = ViewStates.Visible;
                layRequestAction.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;

                // The address saved in preferences becomes the starting address for a new unit.
                int unit_addr = ExternalMethod.ToInt(FuncSystem.getPreferencesString(this, eSaveKey.unit_address.ToString()));
                // Request commands come from the CTRL_485_TYPE codes for this unit type,
                // restricted to the COMMAND_VAL group and the REQUEST sub key.
                List<NodeCode> listCodeRequestCmd = FuncDictionary.InfoCodeGroupSubKeyList(eCodeType.CTRL_485_TYPE, pUnitType,
                                                                        eCodeTypeGroup.COMMAND_VAL, eCodeTypeSubKey.REQUEST);
                FuncControl.SpinnerCode(listCodeRequestCmd, ref cboRequestAction, this);

                // 수정 모드
                if (mNodeUnit != null)
                {
                    // For an existing unit, its unit_id is taken as the current address; the
                    // values 1, 255 and false are passed unchanged to Spinner485Addr together with
                    // the existing RS-485 units.
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id), 1, 255, false);

                    // A request command matches only when both its function (codeValue) and its
                    // start address (codeValue2) equal the unit's stored values.
                    NodeCode nodeCode = listCodeRequestCmd.Find(n => (n.codeValue == mNodeUnit.function.ToString() && n.codeValue2 == mNodeUnit.req_start_address.ToString()));
                    if (nodeCode != null)
                    {
                        // The matching code's stored position is used as the spinner index; if no
                        // command matches, the spinner keeps the selection set when it was filled.
                        cboRequestAction.SetSelection(nodeCode.position);
                    }

                    FuncControl.SpinnerRelayType(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                }
                else
                {
                    // A new unit starts at the address read from preferences, with the same limits
                    // as in edit mode.
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, unit_addr, 1, 255, false);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Prepares a value-reading environment sensor on a relay slot, with a purpose spinner of
        /// sensor kinds.
        /// </summary>
        private void InitNumericalValueSensor()
        {
            try
            {
                layUnitSeq.Visibility = ViewStates.Visible;
                layPurposeOfUse.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;

                // Environment sensors use slots 90 to 94, both ends included.
                List<NodeGatewayRelay> listRelay = mListRelay.Where(n => (n.relaySeq >= 90 && n.relaySeq <= 94)).ToList();
                List<NodeCode> listCodeSensorType = FuncDictionary.InfoCodeList(eCodeType.ENVIRONMENT_SENSOR);

                if (mNodeGateway.eFirmwareVersionType == eFirmwareType.RMPW_1LAYER
                    || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE
                    || mNodeGateway.eFirmwareVersionType == eFirmwareType.MB_10A
                    || mNodeGateway.eFirmwareVersionType == eFirmwareType.MB_12A
                    || mNodeGateway.eFirmwareVersionType == eFirmwareType.SA_IR1)
                {
                    // For these firmware types, the sensor kind whose codeValue3 is "5V" is
                    // removed from the list. If no entry has "5V", Find returns null and Remove
                    // removes nothing.
                    NodeCode node = listCodeSensorType.Find(n => n.codeValue3 == "5V");
                    listCodeSensorType.Remove(node);
                }

                // 수정 모드
                if (mNodeUnit != null)
                {
                    // Positions are numbered as in InitRelay, so the stored slot's index can be
                    // used for the spinner selection.
                    int idx = 0;
                    foreach (NodeGatewayRelay item in listRelay)
                    {
                        item.position = idx;
                        idx++;
                    }

                    // The unit's unit_id must match a slot from 90 to 94; otherwise both spinners
                    // are filled with no preselection.
                    NodeGatewayRelay item2 = listRelay.Find(n => (n.relaySeq == ExternalMethod.ToInt(mNodeUnit.unit_id)));
                    if (item2 != null)
                    {
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this, item2.position);
                        // The sensor kind is restored by the unit's purposeKey.
                        FuncControl.SpinnerCode(listCodeSensorType, ref cboPurposeOfUse, this, true, mNodeUnit.purposeKey);
                    }
                    else
                    {
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this);
                        FuncControl.SpinnerCode(listCodeSensorType, ref cboPurposeOfUse, this);
                    }
                }
                else
                {
                    // A new sensor gets both spinners filled without a preselected value.
                    FuncControl.Spinner<NodeGatewayRelay>.ListValue(listRelay, ref cboUnitSeq, this);
                    FuncControl.SpinnerCode(listCodeSensorType, ref cboPurposeOfUse, this);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
