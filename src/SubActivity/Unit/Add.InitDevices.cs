/*
 * Prepares the unit add/edit form for one device kind per method: each shows the layout sections
 * that kind needs, fills spinners through FuncControl, and then either preselects values from the
 * existing unit in mNodeUnit (edit mode) or applies defaults (new unit). The methods share the
 * activity's fields mNodeUnit, mListUnit485, mListRelay, mNodeIR, mNodeGateway and mNodeUnitType,
 * and they read or write controls that must already be bound. Several steps select items by
 * walking a spinner's adapter, so those adapters must be filled first. Each method wraps its work
 * in try/catch and only logs failures, so an exception leaves the form partly set up.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Unit
{
    public partial class Add : Android.App.Activity
    {
        /// <summary>
        /// Sets up a relay controller: the two relay-action method rows are reused as on and off
        /// interval inputs with fixed labels and unit suffixes. In edit mode the off interval is
        /// read from unit_correction_value, so for this kind that field carries the second interval
        /// rather than a correction.
        /// </summary>
        private void InitPCControl()
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                layUnitStateDesc.Visibility = ViewStates.Visible;
                layUseConfirm.Visibility = ViewStates.Visible;
                layAddress.Visibility = ViewStates.Visible;
                layRelayActionMethod.Visibility = ViewStates.Visible;
                layRelayActionMethod2.Visibility = ViewStates.Visible;

                // The same RELAY_ACTION code list feeds the action spinner in both branches, so
                // new and existing units get identical choices.
                List<NodeCode> listCode = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION, false);

                txtRelayActionMethod.Text = "On Interval";
                txtRelayActionMethod2.Text = "Off Interval";
                txtRelayActionMethodUnit.Text = " 00ms";
                txtRelayActionMethod2Unit.Text = " 00ms";
                if (mNodeUnit != null)
                {
                    // unit_id is stored as a string and converted with ExternalMethod.ToInt before
                    // it is used to preselect the address among the entries built from
                    // mListUnit485.
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id));
                    FuncControl.SpinnerRelayType(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                    // The action spinner is preselected by the unit's purposeKey, matched against
                    // the codes in listCode.
                    FuncControl.SpinnerCode(listCode, ref cboRelayAction, this, true, mNodeUnit.purposeKey, "", Const.eAlignH.Left);
                    edtRelayActionTime.Text = mNodeUnit.io_toggle_time.ToString();
                    edtRelayActionTime2.Text = mNodeUnit.unit_correction_value.ToString();
                }
                else
                {
                    // Defaults for a new unit: address 0, relay type NC, action key "030", and
                    // interval fields set to "2" and "70".
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, 0);
                    FuncControl.SpinnerRelayType(ref cboRelayType, this, Const.eRelayType.NC.ToString());
                    FuncControl.SpinnerCode(listCode, ref cboRelayAction, this, true, "030", "", Const.eAlignH.Left);
                    edtRelayActionTime.Text = "2";
                    edtRelayActionTime2.Text = "70";
                }
            }
            catch (System.Exception e)
            {
                // The failure is only logged; sections already made visible stay visible and later
                // fields keep whatever they held.
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up an extension relay: the sequence spinner replaces the name field, and only
        /// gateway relays with relaySeq from 70 through 79 inclusive are offered.
        /// </summary>
        private void InitExt()
        {
            try
            {
                int i = 0;

                layUseConfirm.Visibility = ViewStates.Visible;
                layUnitSeq.Visibility = ViewStates.Visible;
                layUnitName.Visibility = ViewStates.Gone;
                layRelayRefMac.Visibility = ViewStates.Visible;

                List<NodeGatewayRelay> list = mListRelay.Where(n => n.relaySeq >= 70 && n.relaySeq < 80).ToList();

                if (mNodeUnit != null)
                {
                    // Positions are numbered by index within the filtered list, so relays with seq
                    // 70, 72 and 75 get positions 0, 1 and 2. A unit_id of "72" then selects index
                    // 1. The loop writes onto the relay objects themselves, not onto copies.
                    foreach (NodeGatewayRelay n in list)
                    {
                        n.position = i;
                        i++;
                    }

                    // The stored unit_id is parsed to an int and compared with relaySeq; with no
                    // match, the first entry is used.
                    NodeGatewayRelay info = list.Find(n => n.relaySeq == ExternalMethod.ToInt(mNodeUnit.unit_id));
                    if (info != null)
                    {
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(list, ref cboUnitSeq, this, info.position, Const.eAlignH.Left);
                        FuncControl.SpinnerRelayType(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                    }
                    else
                    {
                        // An existing unit whose sequence is not among the 70–79 relays falls back
                        // to the first entry and relay type NC.
                        FuncControl.Spinner<NodeGatewayRelay>.ListValue(list, ref cboUnitSeq, this, 0, Const.eAlignH.Left);
                        FuncControl.SpinnerRelayType(ref cboRelayType, this, "NC");
                    }
                }
                else
                {
                    // A new unit starts at the first entry with relay type NO, unlike the
                    // unmatched edit case above, which uses NC.
                    FuncControl.Spinner<NodeGatewayRelay>.ListValue(list, ref cboUnitSeq, this, 0, Const.eAlignH.Left);
                    FuncControl.SpinnerRelayType(ref cboRelayType, this, Const.eRelayType.NO.ToString());
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up an IR unit: it shows the product, maker, remote, signal and test sections. Only
        /// the product spinner is filled here.
        /// </summary>
        private void InitIR()
        {
            try
            {
                layIRProduct.Visibility = ViewStates.Visible;
                layIRMaker.Visibility = ViewStates.Visible;
                layIRRemocon.Visibility = ViewStates.Visible;

                layIRProduct.Visibility = ViewStates.Visible;
                layIRProduct.Visibility = ViewStates.Visible;
                layIRSignal.Visibility = ViewStates.Visible;
                layIRTest.Visibility = ViewStates.Visible;
                layUseConfirm.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;
                if (mNodeUnit != null)
                {
                    // In edit mode mNodeIR is replaced by the record looked up by the unit's MAC
                    // address and unit_id, and its ir_product key preselects the product spinner.
                    // A new unit passes an empty key.
                    mNodeIR = DMLIR.GetInformation("", mNodeUnit.mac_address, mNodeUnit.unit_id, "");
                    FuncControl.SpinnerCode_DefaultKey(Const.eCodeType.IR_PRODUCT, ref cboIRProduct, this, mNodeIR.ir_product, Const.eAlignH.Left, false);
                }
                else
                {
                    FuncControl.SpinnerCode_DefaultKey(Const.eCodeType.IR_PRODUCT, ref cboIRProduct, this, "", Const.eAlignH.Left, false);
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up an RS-485 IR unit. It works like InitIR, but it also shows the address spinner,
        /// and in edit mode it derives the IR fields from the unit's ir_code.
        /// </summary>
        private void Init485IR()
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                layIRProduct.Visibility = ViewStates.Visible;
                layIRMaker.Visibility = ViewStates.Visible;
                layIRRemocon.Visibility = ViewStates.Visible;
                layIRProduct.Visibility = ViewStates.Visible;
                layIRProduct.Visibility = ViewStates.Visible;
                layIRSignal.Visibility = ViewStates.Visible;
                layIRTest.Visibility = ViewStates.Visible;
                layUseConfirm.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;

                // The saved unit_address preference is converted with ToInt; its value is used
                // only when adding a new unit.
                int address = ExternalMethod.ToInt(FuncSystem.getPreferencesString(this, Const.eSaveKey.unit_address.ToString()));
                if (mNodeUnit != null)
                {
                    // The address spinner is built over the 1 to 255 range here and preselected
                    // with the unit's own address.
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id), 1, 255, false);
                    // The product, maker, remote and code looked up from ir_code are copied field
                    // by field into the existing mNodeIR. InitIR replaces mNodeIR instead.
                    NodeIRInfo nodeInfo = DMLIR.GetInfoFromIRCode(mNodeUnit.ir_code.ToString());
                    mNodeIR.ir_product = nodeInfo.ir_product;
                    mNodeIR.ir_maker = nodeInfo.ir_maker;
                    mNodeIR.ir_remocon = nodeInfo.ir_remocon;
                    mNodeIR.ir_code = nodeInfo.ir_code;
                    FuncControl.SpinnerCode_DefaultKey(Const.eCodeType.IR_PRODUCT, ref cboIRProduct, this, nodeInfo.ir_product, Const.eAlignH.Left, false);
                }
                else
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, address, 1, 255, false);
                    FuncControl.SpinnerCode_DefaultKey(Const.eCodeType.IR_PRODUCT, ref cboIRProduct, this, "", Const.eAlignH.Left, false);
                }                             
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up a display unit that mirrors another unit's reading. As an async void method it
        /// returns to its caller at the await, and its spinners are filled only after the gateway's
        /// unit list arrives. The continuation resumes on the context captured at the await, and
        /// exceptions raised after it are still caught by this method's catch.
        /// </summary>
        private async void InitFND()
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                layUnitFND.Visibility = ViewStates.Visible;
                layArithmeticOperation.Visibility = ViewStates.Visible;

                int unitAddress = ExternalMethod.ToInt(FuncSystem.getPreferencesString(this, Const.eSaveKey.unit_address.ToString()));
                List<NodeUnit> listUnit = new List<NodeUnit>();
                // The list of units for the gateway's MAC address is fetched on a pool thread
                // through Task.Run.
                var task = Task.Run(() => DMLGroup.GetViewListUnit2Async("", mNodeGateway.mac_address));
                List<NodeUnit> result = await task;
                listUnit = result;

                List<NodeUnit> list = new List<NodeUnit>();
                // Only the listed sensor and measurement unit types are offered as sources; every
                // other unit on the gateway is dropped.
                list = listUnit.Where(n => n.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR
                    || n.eUnitType == Const.eUnitType.WIND_SPEED
                    || n.eUnitType == Const.eUnitType.FX_R4
                    || n.eUnitType == Const.eUnitType.PR_3000_FSJT_N01
                    || n.eUnitType == Const.eUnitType.ICTS_TEMP
                    || n.eUnitType == Const.eUnitType.ENVIRONMENTAL_MON
                    || n.eUnitType == Const.eUnitType.CWT_SAQ
                    || n.eUnitType == Const.eUnitType.ENV_TEMP_HUMI
                    || n.eUnitType == Const.eUnitType.SM_BCT
                    || n.eUnitType == Const.eUnitType.AUTONICS_THD
                    || n.eUnitType == Const.eUnitType.ZL_7850R
                    || n.eUnitType == Const.eUnitType.FTM01
                    || n.eUnitType == Const.eUnitType.IS_TM_485_NH_200
                    || n.eUnitType == Const.eUnitType.SM_420
                    || n.eUnitType == Const.eUnitType.KD5870B
                    || n.eUnitType == Const.eUnitType.RS_CO2_N01_2
                    || n.eUnitType == Const.eUnitType.SM7870B
                    || n.eUnitType == Const.eUnitType.XKC_Y25_RS485
                    || n.eUnitType == Const.eUnitType.CNT_TM100
                    || n.eUnitType == Const.eUnitType.CNT_TMC100
                    || n.eUnitType == Const.eUnitType.CONOTEC_TEMP
                    || n.eUnitType == Const.eUnitType.CONOTEC_TEMP_HUMI
                    || n.eUnitType == Const.eUnitType.FOX_2001FR
                    || n.eUnitType == Const.eUnitType.FOX_300AR1
                    || n.eUnitType == Const.eUnitType.FOX_8300R1
                    || n.eUnitType == Const.eUnitType.DSFOX_XR10
                    || n.eUnitType == Const.eUnitType.EC10_SOIL_C
                    || n.eUnitType == Const.eUnitType.ECTHNKPH_N01_TR_2
                    || n.eUnitType == Const.eUnitType.pE_200A
                    || n.eUnitType == Const.eUnitType.PE_300
                    || n.eUnitType == Const.eUnitType.FS_600R
                    || n.eUnitType == Const.eUnitType.GTX32C
                    || n.eUnitType == Const.eUnitType.P5507
                    || n.eUnitType == Const.eUnitType.JF_PRESSURE
                    || n.eUnitType == Const.eUnitType.PYR20
                    || n.eUnitType == Const.eUnitType.ZTS_300AL_RA_N01
                    || n.eUnitType == Const.eUnitType.ALS20
                    || n.eUnitType == Const.eUnitType.DI_D04
                    || n.eUnitType == Const.eUnitType.DI_W06
                    || n.eUnitType == Const.eUnitType.V_485
                    || n.eUnitType == Const.eUnitType.V_485_2
                    || n.eUnitType == Const.eUnitType.V_485_SAVE
                    || n.eUnitType == Const.eUnitType.V_485_SAVE_2
                    ).ToList();

                // ENVIRONMENT_SENSOR entries get a suffix on unit_name for function 1 or 2 so that
                // their readings can be told apart in the spinner. Other functions and types keep
                // their names. This changes the fetched objects themselves.
                foreach (NodeUnit n in list)
                {
                    switch (n.eUnitType)
                    {
                        case Const.eUnitType.ENVIRONMENT_SENSOR:
                            if (n.function == 1)
                            {
                                n.unit_name = n.unit_name + "(온도)";
                            }
                            else if (n.function == 2)
                            {
                                n.unit_name = n.unit_name + "(습도)";
                            }
                            break;
                    }
                }
                // The source spinner is filled with the first entry selected; edit mode may move
                // the selection below.
                FuncControl.Spinner<NodeUnit>.ListValue(list, ref cboUnitFND, this, Const.eAlignH.Left, 0);

                if (mNodeUnit != null)
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id), 1, 255, false);
                    // The stored source is found by walking the adapter. IN units match on
                    // function and start address only, while UNIT485 units also need iUnit_id to
                    // equal ref_info_address. For example, two 485 sensors with the same function
                    // and start address at addresses 3 and 5 are told apart when ref_info_address
                    // is 5. The first match wins; with none, index 0 stays.
                    for (int i = 0; i < cboUnitFND.Adapter.Count; i++)
                    {
                        NodeUnit nu = (NodeUnit)cboUnitFND.Adapter.GetItem(i);
                        if (nu.eUnitLocation == Const.eUnitLocation.IN)
                        {
                            if (nu.function == mNodeUnit.ref_info_function && nu.req_start_address == mNodeUnit.ref_info_start_address)
                            {
                                cboUnitFND.SetSelection(i);
                                break;
                            }
                        }
                        else if (nu.eUnitLocation == Const.eUnitLocation.UNIT485)
                        {
                            if (nu.iUnit_id == mNodeUnit.ref_info_address && nu.function == mNodeUnit.ref_info_function && nu.req_start_address == mNodeUnit.ref_info_start_address)
                            {
                                cboUnitFND.SetSelection(i);
                                break;
                            }
                        }
                    }
                    edtArithmeticOperationValue.Text = mNodeUnit.ref_calc_arithmeticOperationValue.ToString();
                    // The stored operation string is parsed into eArithmeticOperation through
                    // ExternalMethod.ParseEnum before that spinner is filled.
                    Const.eArithmeticOperation eArithmeticOperation = ExternalMethod.ParseEnum<Const.eArithmeticOperation>(mNodeUnit.ref_calc_arithmeticOperation);
                    FuncControl.SpinnerArithmeticOperationType(ref cboArithmeticOperation, this, eArithmeticOperation);
                }
                else
                {
                    // New units start with operand 0, operation None, and the address from the
                    // saved preference.
                    edtArithmeticOperationValue.Text = "0";
                    FuncControl.SpinnerArithmeticOperationType(ref cboArithmeticOperation, this, Const.eArithmeticOperation.None);
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, unitAddress, 1, 255, false);
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up a motor unit. The relay action section is visible only to developer users, and
        /// the method and direction rows are hidden first and shown again only for qualifying
        /// models.
        /// </summary>
        private void InitMotor()
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                layUnitStateDesc.Visibility = ViewStates.Visible;
                layUseConfirm.Visibility = ViewStates.Visible;
                if (BeanFactory.User.Developer == true)
                {
                    layRelayAction.Visibility = ViewStates.Visible;
                }
                else
                {
                    layRelayAction.Visibility = ViewStates.Gone;
                }
                List<NodeCode> listCode = new List<NodeCode>();
                listCode = FuncDictionary.InfoCodeList(Const.eCodeType.MOTOR_ACTION, false);

                layRelayActionMethod.Visibility = ViewStates.Gone;
                layMotorDirection.Visibility = ViewStates.Gone;
                layMotorDirectionDesc.Visibility = ViewStates.Gone;

                if (mNodeUnit != null)
                {
                    // Edit mode narrows the motor action codes by model and firmware version.
                    // MT_5DC below 0.07 and MT_5AC below 0.08 keep only NORMAL and
                    // ACTION_STOP_100MS. For example, MT_5AC at 0.07 gets the two codes, while at
                    // 0.08 it keeps the full list with the direction rows hidden, and at 1.01 or
                    // above those rows are shown as well. Any other unit type keeps only NORMAL.
                    if (mNodeUnit.eUnitType == Const.eUnitType.MT_5DC && mNodeUnit.unitVersion_f < 0.07)
                    {
                        listCode = listCode.Where(n => n.codeValue == Const.eUnitRelayAction.NORMAL.ToString() || n.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString()).ToList();
                    }
                    else if (mNodeUnit.eUnitType == Const.eUnitType.MT_5AC && mNodeUnit.unitVersion_f < 0.08)
                    {
                        listCode = listCode.Where(n => n.codeValue == Const.eUnitRelayAction.NORMAL.ToString() || n.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString()).ToList();
                    }
                    else if (mNodeUnit.eUnitType == Const.eUnitType.MT_5DC || mNodeUnit.eUnitType == Const.eUnitType.MT_5AC)
                    {
                        if (mNodeUnit.unitVersion_f >= 1.01)
                        {
                            layMotorDirection.Visibility = ViewStates.Visible;
                            layMotorDirectionDesc.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        listCode = listCode.Where(n => n.codeValue == Const.eUnitRelayAction.NORMAL.ToString()).ToList();
                    }
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id));
                    edtRelayActionTime.Text = mNodeUnit.io_toggle_time.ToString();
                    FuncControl.SpinnerCode(listCode, ref cboRelayAction, this, true, mNodeUnit.purposeKey, "", Const.eAlignH.Left);
                }
                else
                {
                    // For a new unit the type comes from mNodeUnitType.codeValue through
                    // Enum.Parse, which throws for an unknown name; that exception ends in the
                    // catch below. MT_5DC and MT_5AC get the two-code list here without any
                    // version check.
                    Const.eUnitType eUnitType = (Const.eUnitType)System.Enum.Parse(typeof(Const.eUnitType), mNodeUnitType.codeValue);
                    if (eUnitType == Const.eUnitType.MT_5DC || eUnitType == Const.eUnitType.MT_5AC)
                    {
                        listCode = listCode.Where(n => n.codeValue == Const.eUnitRelayAction.NORMAL.ToString() || n.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString()).ToList();
                    }
                    else
                    {
                        listCode = listCode.Where(n => n.codeValue == Const.eUnitRelayAction.NORMAL.ToString()).ToList();
                    }
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, 0);
                    edtRelayActionTime.Text = "";
                    FuncControl.SpinnerCode(listCode, ref cboRelayAction, this, true, "", "", Const.eAlignH.Left);

                    // The state description spinner is preselected with the first code whose
                    // codeValue3 equals MOTOR. Its adapter must already be set, or the Count
                    // access throws and the rest is skipped.
                    for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                    {
                        var x = (NodeCode)cboUnitStateDesc.Adapter.GetItem(i);
                        if ((x).codeValue3 == Const.eUnitStateDescDefault.MOTOR.ToString())
                        {
                            cboUnitStateDesc.SetSelection(i);
                            break;
                        }
                    }
                }

                // For an existing unit the direction spinner is matched on unit_correction_value
                // as text, so a value of 1 selects the code whose codeValue is "1". This runs even
                // when the direction rows stay hidden, and it needs that adapter already filled.
                if (mNodeUnit != null)
                {
                    for (int i = 0; i < cboMotorDirection.Adapter.Count; i++)
                    {
                        var x = (NodeCode)cboMotorDirection.Adapter.GetItem(i);
                        if ((x).codeValue == mNodeUnit.unit_correction_value.ToString())
                        {
                            cboMotorDirection.SetSelection(i);
                            break;
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up a wind direction sensor: it shows the address and the north-setting section.
        /// </summary>
        private void InitWindDirection()
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                laySettingNorth.Visibility = ViewStates.Visible;

                if (mNodeUnit != null)
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id));
                }
                else
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, 0);
                }
                // The RS-485 record for mMacAddress and mUnitID supplies the type key and current
                // value used in the button label. The label text comes from
                // FuncStateString.UnitWindDirection, which also takes the unit's correction value.
                NodeUnit485 unitData = DMLUnit485.GetInformationUnitID(this.mMacAddress, this.mUnitID);
                // The current correction value is kept on the button's Tag next to the label built
                // from it.
                BtnSettingNorth.Tag = mNodeUnit.unit_correction_value;
                BtnSettingNorth.Text = string.Format("북향설정 - {0}", FuncStateString.UnitWindDirection(unitData.unitTypeKey, unitData.unitValue, mNodeUnit.unit_correction_value));
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up a wind speed sensor, which needs only the address spinner: the stored address in
        /// edit mode, 0 for a new unit.
        /// </summary>
        private void InitWindSpeed()
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                if (mNodeUnit != null)
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id));
                }
                else
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, 0);
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets up an RS-485 environment sensor. The request action spinner is filled from
        /// CTRL_485_TYPE codes filtered by pUnitType, the COMMAND_VAL group and the REQUEST sub
        /// key, and the address comes from the unit or from the saved preference.
        /// </summary>
        private void Init485Environment(Const.eUnitType eUnitType, string pUnitType)
        {
            try
            {
                layAddress.Visibility = ViewStates.Visible;
                layRequestAction.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;
                int address = ExternalMethod.ToInt(FuncSystem.getPreferencesString(this, Const.eSaveKey.unit_address.ToString()));
                List<NodeCode> list = FuncDictionary.InfoCodeGroupSubKeyList(Const.eCodeType.CTRL_485_TYPE, pUnitType, Const.eCodeTypeGroup.COMMAND_VAL, Const.eCodeTypeSubKey.REQUEST);
                FuncControl.SpinnerCode(list, ref cboRequestAction, this, true, "", "", Const.eAlignH.Left);

                if (mNodeUnit != null)
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id), 1, 255, false);
                    // The stored request is found by comparing codeValue with the unit's function
                    // and codeValue2 with its start address, both as text. For example, function 3
                    // and start address 0 match codeValue "3" and codeValue2 "0".
                    NodeCode nodeCode = list.Find(n => n.codeValue == mNodeUnit.function.ToString() && n.codeValue2 == mNodeUnit.req_start_address.ToString());
                    if (nodeCode != null)
                    {
                        // The matched code's position field is used directly as the spinner index;
                        // with no match, the spinner keeps the selection it got when filled.
                        cboRequestAction.SetSelection(nodeCode.position);
                    }
                }
                else
                {
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, address, 1, 255, false);
                }
            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }
    }
}
