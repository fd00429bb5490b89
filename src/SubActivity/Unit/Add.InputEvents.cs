/*
 * Handles the input events of the unit add/edit screen. Spinner selections and text changes store
 * the chosen items in the activity's shared fields (mNodePurposeOfUse, mNodeAddress, mNodeGateway,
 * mNodeRelayAction, the IR maker/product/remote fields and others) and show, hide, relabel or
 * prefill the relay action time inputs. The relay handlers parse mNodeUnitType and
 * mNodePurposeOfUse, so those should be set before relay action or time text events fire. A null
 * mNodeUnit marks a new unit: defaults are filled in and the chosen address is saved to
 * preferences, while an existing unit keeps its stored values. Most handlers catch any exception
 * and only log it, so a bad code value leaves the screen as it was.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using PelteLin.Common;
using PelteLin.REST;
using PelteLin.Models;
using System;
using Java.Util;
using Android.Text;

namespace PelteLin.SubActivity.Unit
{
    public partial class Add : Activity
    {
        /// <summary>
        /// Shows the inputs that belong to the chosen purpose of use. The purpose's codeValue is
        /// parsed by name into eEnvironmentSensor. If codeValue is not a member name, Enum.Parse
        /// throws and the catch logs it, and all three optional layouts stay hidden by the reset
        /// below.
        /// </summary>
        private void CboPurposeOfUse_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Hides all three conditional layouts first, so a layout shown for an earlier
                // purpose does not stay visible. Each case then re-shows only what it needs.
                layRelayActionMethod.Visibility = ViewStates.Gone;
                layRelayActionMethod2.Visibility = ViewStates.Gone;
                layUnitStateDesc.Visibility = ViewStates.Gone;

                // Kept in a field because EdtRelayActionTime_TextChanged parses the same codeValue
                // again to choose its upper limit.
                mNodePurposeOfUse = (NodeCode)((Spinner)sender).SelectedItem;

                Const.eEnvironmentSensor eEnvironmentSensor = Const.eEnvironmentSensor.None;
                eEnvironmentSensor = (Const.eEnvironmentSensor)Enum.Parse(typeof(Const.eEnvironmentSensor), mNodePurposeOfUse.codeValue);

                switch (eEnvironmentSensor)
                {
                    case Const.eEnvironmentSensor.WATERLEVEL:
                        {
                            layUnitStateDesc.Visibility = ViewStates.Visible;

                            // When editing, selects the state description whose Key equals the
                            // unit's stored relayStateKey. If no entry matches, the current
                            // selection is left as it is.
                            if (mNodeUnit != null)
                            {
                                for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                {
                                    if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).Key == mNodeUnit.relayStateKey)
                                    {
                                        cboUnitStateDesc.SetSelection(i);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // When adding, preselects the entry whose codeValue3 equals the
                                // name of the WATER_LEVEL default.
                                for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                {
                                    if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).codeValue3 == Const.eUnitStateDescDefault.WATER_LEVEL.ToString())
                                    {
                                        cboUnitStateDesc.SetSelection(i);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case Const.eEnvironmentSensor.SUPPLY:
                        // SUPPLY uses the relay action time field as a quantity input. The 1-1000
                        // hint matches the 1000 limit applied in EdtRelayActionTime_TextChanged
                        // when the purpose is SUPPLY.
                        txtRelayActionMethod.Text = "PC/ ℓ";
                        edtRelayActionTime.Hint = "1-1000";
                        txtRelayActionMethodUnit.Text = "";

                        if (mNodeUnit != null)
                        {
                            // An existing unit shows its saved io_toggle_time. A new unit starts
                            // at 1, the low end of the hinted range.
                            edtRelayActionTime.Text = mNodeUnit.io_toggle_time.ToString();
                        }
                        else
                        {
                            edtRelayActionTime.Text = "1";
                        }

                        // Only the first input row is shown, because supply takes a single value.
                        layRelayActionMethod.Visibility = ViewStates.Visible;
                        layRelayActionMethod2.Visibility = ViewStates.Gone;
                        break;
                    // Temperature, temperature/humidity and illumination need no extra input, so
                    // the layouts stay hidden from the reset above.
                    case Const.eEnvironmentSensor.TEMPERATURE:

                        break;
                    case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:

                        break;
                    case Const.eEnvironmentSensor.ILLUMINATION:

                        break;
                }


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Records the selected RS-485 address. When adding a new unit (mNodeUnit null), the addr
        /// string is also written to preferences under the unit_address key, so it persists beyond
        /// this screen. There is no try/catch here, so any exception goes back to the caller.
        /// </summary>
        private void CboAddress_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            mNodeAddress = (NodeUnit485)((Spinner)sender).SelectedItem;

            if (mNodeUnit == null)
            {
                PelteLin.Common.FuncSystem.setPreferences(this, Const.eSaveKey.unit_address.ToString(), mNodeAddress.addr);
            }
        }

        /// <summary>
        /// Relabels the IR test button for the selected signal. Only users with the Setup flag see
        /// the IR code appended. When nothing is selected, the label is left unchanged.
        /// </summary>
        private void CboIRSignal_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var irInfo = (NodeIRInfo)cboIRSignal.SelectedItem;

            if (irInfo != null)
            {
                if (BeanFactory.User.Setup)
                {
                    BtnIRTest.Text = string.Format("신호 테스트 - {0}", irInfo.ir_code);
                }
                else
                {
                    BtnIRTest.Text = string.Format("신호 테스트");
                }
            }
        }

        /// <summary>
        /// Fires when the request action spinner changes, but validates the second relay time
        /// field. A value above 250 shows a toast and clears the field, the same check as
        /// EdtRelayActionTime2_TextChanged.
        /// </summary>
        private async void CboRequestAction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Example: a field holding 300 is cleared with a toast; 250 or less is kept.
                if (ExternalMethod.ToInt(edtRelayActionTime2.Text) > 250)
                {
                    FuncLog.ToastShort(this, "0 - 250 사이의 값만 입력 가능합니다.");
                    edtRelayActionTime2.Text = "";
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Checks the Off Interval field on every text change. For example, typing 2, 5, 1 passes
        /// at 2 and 25 and is cleared at 251. Setting Text here raises this event again for the
        /// cleared text.
        /// </summary>
        private void EdtRelayActionTime2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (ExternalMethod.ToInt(edtRelayActionTime2.Text) > 250)
                {
                    FuncLog.ToastShort(this, "0 - 250 사이의 값만 입력 가능합니다.");
                    edtRelayActionTime2.Text = "";
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Applies an upper limit to the first relay time field that depends on the purpose of use.
        /// SUPPLY allows up to 1000; every other purpose allows up to 250. Example: 800 is kept
        /// under SUPPLY but cleared with a toast under any other purpose; 1200 is cleared in both.
        /// </summary>
        private void EdtRelayActionTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                Const.eEnvironmentSensor eEnvironmentSensor = Const.eEnvironmentSensor.None;
                // Until a purpose is chosen, the value stays None, which takes the 250 branch.
                if (mNodePurposeOfUse != null)
                {
                    eEnvironmentSensor = (Const.eEnvironmentSensor)Enum.Parse(typeof(Const.eEnvironmentSensor), mNodePurposeOfUse.codeValue);
                }

                if (eEnvironmentSensor == Const.eEnvironmentSensor.SUPPLY)
                {
                    if (ExternalMethod.ToInt(edtRelayActionTime.Text) > 1000)
                    {
                        FuncLog.ToastShort(this, "1 - 1000 사이의 값만 입력 가능합니다.");
                        edtRelayActionTime.Text = "";
                    }
                }
                else
                {
                    // Whether or not a unit type has been chosen, the limit applied is 250.
                    if (mNodeUnitType != null)
                    {
                        Const.eUnitType eUnit = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), mNodeUnitType.codeValue);
                        if (ExternalMethod.ToInt(edtRelayActionTime.Text) > 250)
                        {
                            FuncLog.ToastShort(this, "0 - 250 사이의 값만 입력 가능합니다.");
                            edtRelayActionTime.Text = "";
                        }
                    }
                    else
                    {
                        if (ExternalMethod.ToInt(edtRelayActionTime.Text) > 250)
                        {
                            FuncLog.ToastShort(this, "0 - 250 사이의 값만 입력 가능합니다.");
                            edtRelayActionTime.Text = "";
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
        /// Stores the motor direction selection and copies its code into BtnSettingNorth.Tag. Code
        /// "0" shows the text saying that after a manual switch operation, app commands and
        /// automatic actions do not run. Code "1" shows the text saying they still run. Any other
        /// code leaves the previous description.
        /// </summary>
        private void CboMotorDirection_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeMotorDirection = (NodeCode)((Spinner)sender).SelectedItem;
                // BtnSettingNorth_Click also writes this Tag, so the value is whichever of the two
                // handlers ran last.
                BtnSettingNorth.Tag = mNodeMotorDirection.codeValue;

                if (mNodeMotorDirection.codeValue == "0")
                {
                    txtMotorDirectionDesc.Text = "수동 스위치로 동작이 된 경우에는 앱에서 명령 및 설정된 자동 동작이 작동하지 않습니다.";
                }
                else if (mNodeMotorDirection.codeValue == "1")
                {
                    txtMotorDirectionDesc.Text = "수동 스위치로 동작이 된 경우에도 앱에서 명령 및 설정된 자동 동작이 작동됩니다.";
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reads the current RS-485 unit record for mMacAddress and mUnitID and shows its direction
        /// reading on the button, storing the derived value in Tag. Only the three unit types below
        /// are handled; any other type leaves the button unchanged.
        /// </summary>
        private void BtnSettingNorth_Click(object sender, EventArgs e)
        {
            try
            {
                NodeUnit485 nodeUnit485 = DMLUnit485.GetInformationUnitID(mMacAddress, mUnitID);
                int nRPM = 0;

                switch (nodeUnit485.eUnitType)
                {
                    case Const.eUnitType.WIND_DIRECTION:
                        {
                            // Integer division by 225, which drops any remainder. For example,
                            // unitValue 900 gives 4, and 1000 also gives 4.
                            nRPM = nodeUnit485.unitValue / 225;
                            BtnSettingNorth.Tag = nRPM;
                            BtnSettingNorth.Text = string.Format("북향설정 - {0}", PelteLin.Common.FuncStateString.UnitWindDirection(nodeUnit485.unitTypeKey, nodeUnit485.unitValue, nRPM));
                        }
                        break;
                    case Const.eUnitType.TX_R4_16:
                        {
                            // TX_R4_16 and PR_3000_FXJT_N01 use the raw unitValue without scaling.
                            // Each type has its own text formatter.
                            nRPM = nodeUnit485.unitValue;
                            BtnSettingNorth.Tag = nRPM;
                            BtnSettingNorth.Text = string.Format("북향설정 - {0}", PelteLin.Common.FuncStateString.UnitWindDirectionTX_R4_16(nodeUnit485.unitTypeKey, nodeUnit485.unitValue, nRPM));
                        }
                        break;
                    case Const.eUnitType.PR_3000_FXJT_N01:
                        {
                            nRPM = nodeUnit485.unitValue;
                            BtnSettingNorth.Tag = nRPM;
                            BtnSettingNorth.Text = string.Format("북향설정 - {0}", PelteLin.Common.FuncStateString.UnitWindDirectionPR_3000_FXJT_N01(nodeUnit485.unitTypeKey, nodeUnit485.unitValue, nRPM));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Each of the three IR spinners stores its selection and then calls RefreshIR. RefreshIR
        /// reads the Key of all three selections, so a refresh that runs before the other two
        /// spinners have a selection fails inside RefreshIR's own try and is only logged.
        /// </summary>
        private async void CboIRMaker_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeIRMaker = (NodeCode)((Spinner)sender).SelectedItem;
                // RefreshIR is async void and is not awaited. This handler returns before the list
                // has loaded, and load errors are caught inside RefreshIR rather than here.
                RefreshIR();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void CboIRProduct_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeIRProduct = (NodeCode)((Spinner)sender).SelectedItem;
                RefreshIR();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void CboIRRemocon_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeIRRemocon = (NodeCode)((Spinner)sender).SelectedItem;
                RefreshIR();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Sends the selected IR code through the current gateway and shows a toast with the
        /// boolean result. Location IN sends SEND_IR with a fixed 1 as the fourth argument. Any
        /// other location sends SEND_485_IR addressed to the selected RS-485 unitAddress, so
        /// mNodeAddress must be set in that case.
        /// </summary>
        private void BtnIRTest_Click(object sender, EventArgs e)
        {
            try
            {
                var irInfo = (NodeIRInfo)cboIRSignal.SelectedItem;

                // The location is matched by comparing the node's Key with the enum member name.
                if (mNodeUnitLocation.Key == Const.eUnitLocation.IN.ToString())
                {
                    if (DMLGateway.CommandController(mNodeGateway.mac_address, Const.eCMDPowerController.SEND_IR, irInfo.ir_code, 1, ""))
                    {
                        FuncLog.ToastShort(this, "IR 전송 완료");
                    }
                    else
                    {
                        FuncLog.ToastShort(this, "IR 전송 실패");
                    }
                }
                else
                {
                    if (DMLGateway.CommandController(mNodeGateway.mac_address, Const.eCMDPowerController.SEND_485_IR, irInfo.ir_code, mNodeAddress.unitAddress, ""))
                    {
                        FuncLog.ToastShort(this, "IR 전송 완료");
                    }
                    else
                    {
                        FuncLog.ToastShort(this, "IR 전송 실패");
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Only stores the selected relay channel; this selection changes nothing on screen.
        /// </summary>
        private void CboUnitSeq_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGatewayRelay = (NodeGatewayRelay)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reconfigures the time inputs for the chosen relay action, depending on the unit type.
        /// Motor types offer a single stop duration; relay-style types offer toggle, button and
        /// on/off interval actions. Unit types not listed in the switch leave the layouts
        /// unchanged. The developer check at the end always runs last, so non-developers never see
        /// either time row.
        /// </summary>
        private void CboRelayAction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeRelayAction = (NodeCode)((Spinner)sender).SelectedItem;

                // Resets the hint to the 0-250 range, replacing the 1-1000 hint that the SUPPLY
                // purpose may have set.
                edtRelayActionTime.Hint = "0-250";

                // Needs mNodeUnitType. If it is null or its codeValue is not a member name, the
                // exception is logged after mNodeRelayAction and the hint have already been
                // updated, and before any layout changes.
                Const.eUnitType eUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), mNodeUnitType.codeValue);
                switch (eUnitType)
                {
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        {
                            // Motor stop actions map to a single unit label: 0.1 s, seconds or
                            // minutes.
                            Const.eUnitRelayAction eAction = (Const.eUnitRelayAction)Enum.Parse(typeof(Const.eUnitRelayAction), mNodeRelayAction.codeValue);

                            string unitActionTime = string.Empty;

                            switch (eAction)
                            {
                                case Const.eUnitRelayAction.ACTION_STOP_100MS:
                                    unitActionTime = " 0.1초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_STOP_SEC:
                                    unitActionTime = " 초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_STOP_MIN:
                                    unitActionTime = " 분";
                                    break;
                            }

                            // NORMAL clears the time and hides both rows. The three stop actions
                            // show one row with the matching unit label. Any other action leaves
                            // the motor layouts unchanged.
                            if (eAction == Const.eUnitRelayAction.NORMAL)
                            {
                                edtRelayActionTime.Text = "";
                                layRelayActionMethod.Visibility = ViewStates.Gone;
                                layRelayActionMethod2.Visibility = ViewStates.Gone;
                            }
                            else if (eAction == Const.eUnitRelayAction.ACTION_STOP_100MS ||
                                eAction == Const.eUnitRelayAction.ACTION_STOP_SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_STOP_MIN)
                            {
                                // Defaults to 10 only when the field is empty, so a value the user
                                // typed survives a switch between stop actions.
                                if (edtRelayActionTime.Text == string.Empty)
                                {
                                    edtRelayActionTime.Text = "10";
                                }

                                // The second field is cleared because a motor stop uses only one
                                // duration.
                                edtRelayActionTime2.Text = "";
                                layRelayActionMethod.Visibility = ViewStates.Visible;
                                txtRelayActionMethodUnit.Text = unitActionTime;
                                layRelayActionMethod2.Visibility = ViewStates.Gone;
                            }
                        }
                        break;

                    case Const.eUnitType.RELAY:
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                        {
                            Const.eUnitRelayAction eAction = (Const.eUnitRelayAction)Enum.Parse(typeof(Const.eUnitRelayAction), mNodeRelayAction.codeValue);

                            string unitActionTime = string.Empty;
                            string unitActionTime2 = string.Empty;

                            // Sets the unit labels. Button actions fill only the first (On
                            // Interval) label. Keep actions fill both, with the first suffix
                            // naming the on unit and the second the off unit. Example:
                            // ACTION_KEEP_100MS_MIN gives " 0.1초" and " 분". A bare ACTION_KEEP
                            // gives seconds for both.
                            switch (eAction)
                            {
                                // On Interval 에만 나오는 단위
                                case Const.eUnitRelayAction.BUTTON_ON:
                                case Const.eUnitRelayAction.BUTTON_OFF:
                                    unitActionTime = " 0.1초";
                                    break;
                                case Const.eUnitRelayAction.BUTTON_ON_SEC:
                                case Const.eUnitRelayAction.BUTTON_OFF_SEC:
                                    unitActionTime = " 초";
                                    break;
                                case Const.eUnitRelayAction.BUTTON_ON_MIN:
                                case Const.eUnitRelayAction.BUTTON_OFF_MIN:
                                    unitActionTime = " 분";
                                    break;
                                case Const.eUnitRelayAction.BUTTON_ON_10SEC:
                                case Const.eUnitRelayAction.BUTTON_OFF_10SEC:
                                    unitActionTime = " 10초";
                                    break;
                                // On Interval & Off Interval
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS:
                                    unitActionTime = " 0.1초";
                                    unitActionTime2 = " 0.1초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC:
                                    unitActionTime = " 0.1초";
                                    unitActionTime2 = " 초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN:
                                    unitActionTime = " 0.1초";
                                    unitActionTime2 = " 분";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC:
                                    unitActionTime = " 0.1초";
                                    unitActionTime2 = " 10초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP:
                                    unitActionTime = " 초";
                                    unitActionTime2 = " 초";

                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS:
                                    unitActionTime = " 초";
                                    unitActionTime2 = " 0.1초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN:
                                    unitActionTime = " 초";
                                    unitActionTime2 = " 분";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC:
                                    unitActionTime = " 초";
                                    unitActionTime2 = " 10초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN:
                                    unitActionTime = " 분";
                                    unitActionTime2 = " 분";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC:
                                    unitActionTime = " 분";
                                    unitActionTime2 = " 초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS:
                                    unitActionTime = " 분";
                                    unitActionTime2 = " 0.1초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC:
                                    unitActionTime = " 분";
                                    unitActionTime2 = " 10초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC:
                                    unitActionTime = " 10초";
                                    unitActionTime2 = " 10초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS:
                                    unitActionTime = " 10초";
                                    unitActionTime2 = " 0.1초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC:
                                    unitActionTime = " 10초";
                                    unitActionTime2 = " 초";
                                    break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN:
                                    unitActionTime = " 10초";
                                    unitActionTime2 = " 분";
                                    break;
                            }

                            // 상시 또는 릴레이 정지 방식에는 숫자 입력을 사용하지 않는다.
                            if (eAction == Const.eUnitRelayAction.NORMAL ||
                                eAction == Const.eUnitRelayAction.ACTION_STOP_100MS ||
                                eAction == Const.eUnitRelayAction.ACTION_STOP_SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_STOP_MIN)
                            {
                            }
                            else if (eAction == Const.eUnitRelayAction.TOGGLE)
                            {
                                // Toggle needs no duration, so the time is cleared and both rows
                                // are hidden.
                                edtRelayActionTime.Text = "";
                                layRelayActionMethod.Visibility = ViewStates.Gone;
                                layRelayActionMethod2.Visibility = ViewStates.Gone;
                            }
                            else if (eAction == Const.eUnitRelayAction.ACTION_KEEP ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_100MS ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_MIN ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_10SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC ||
                                eAction == Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN)
                            {
                                // Keep actions show both On and Off Interval rows, with their unit
                                // labels. Each field defaults to 5 only if it is empty.
                                txtRelayActionMethod.Text = "On Interval";
                                txtRelayActionMethod2.Text = "Off Interval";
                                txtRelayActionMethodUnit.Text = unitActionTime;
                                txtRelayActionMethod2Unit.Text = unitActionTime2;

                                if (edtRelayActionTime.Text == string.Empty)
                                {
                                    edtRelayActionTime.Text = "5";
                                }

                                if (edtRelayActionTime2.Text == string.Empty)
                                {
                                    edtRelayActionTime2.Text = "5";
                                }

                                layRelayActionMethod.Visibility = ViewStates.Visible;
                                layRelayActionMethod2.Visibility = ViewStates.Visible;

                                // When adding a new unit, the state description whose codeValue3
                                // matches the RM30L_CON default is preselected; existing units
                                // keep their selection.
                                if (mNodeUnit == null)
                                {
                                    for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                    {
                                        if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).codeValue3 == Const.eUnitStateDescDefault.RM30L_CON.ToString())
                                        {
                                            cboUnitStateDesc.SetSelection(i);
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (eAction == Const.eUnitRelayAction.BUTTON_ON ||
                                eAction == Const.eUnitRelayAction.BUTTON_ON_SEC ||
                                eAction == Const.eUnitRelayAction.BUTTON_ON_MIN ||
                                eAction == Const.eUnitRelayAction.BUTTON_ON_10SEC ||
                                eAction == Const.eUnitRelayAction.BUTTON_OFF ||
                                eAction == Const.eUnitRelayAction.BUTTON_OFF_SEC ||
                                eAction == Const.eUnitRelayAction.BUTTON_OFF_MIN ||
                                eAction == Const.eUnitRelayAction.BUTTON_OFF_10SEC)
                            {
                                // Button actions use only the On Interval row, defaulting to 5
                                // when empty. The Off Interval value is cleared.
                                if (edtRelayActionTime.Text == string.Empty)
                                {
                                    edtRelayActionTime.Text = "5";
                                }

                                edtRelayActionTime2.Text = "";
                                layRelayActionMethod.Visibility = ViewStates.Visible;
                                txtRelayActionMethodUnit.Text = unitActionTime;
                                layRelayActionMethod2.Visibility = ViewStates.Gone;
                            }
                        }
                        break;
                }

                // Runs after the switch and overrides any visibility set above, so only developer
                // users see the time rows.
                if (!BeanFactory.User.Developer)
                {
                    layRelayActionMethod.Visibility = ViewStates.Gone;
                    layRelayActionMethod2.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Loads the IR info list for the current product, maker and remote keys and stores it in
        /// mListIRInfo. When several spinner changes start overlapping loads, the list is set by
        /// whichever load finishes last. Errors, including a missing selection, are logged.
        /// </summary>
        private async void RefreshIR()
        {
            try
            {
                var taskSelect = DMLIR.GetListIRInfoAsync(mNodeIRProduct.Key, mNodeIRMaker.Key, mNodeIRRemocon.Key);

                mListIRInfo = await taskSelect;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Reacts to a gateway change. It loads that gateway's relay list and RS-485 unit list,
        /// then rebuilds the location spinner. The spinner flag is true for the six firmware types
        /// listed below and false for the rest. The starting location is the existing unit's
        /// location; for a new unit it is the saved preference on the listed firmware types and IN
        /// on all others.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
                // The saved location is read up front, but it is used only for a new unit on the
                // listed firmware types.
                string location = PelteLin.Common.FuncSystem.getPreferencesString(this, Const.eSaveKey.unit_location.ToString());

                if (mNodeUnit != null)
                {
                    // Editing passes an empty fourth filter argument, while adding passes "N", so
                    // the two cases can return different relay lists.
                    mListRelay = DMLRelay.GetList("", "", mNodeGateway.mac_address, "", "", "");
                }
                else
                {
                    mListRelay = DMLRelay.GetList("", "", mNodeGateway.mac_address, "N", "", "");
                }

                mListUnit485 = DMLUnit485.GetList("", "", "", mNodeGateway.mac_address, "");

                // MB_10A, GW_485, GW_485_AI, LORA_GW, GW_PC and NONE all take the flag-true path.
                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.MB_10A || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485 || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                {
                    if (mNodeUnit != null)
                    {
                        FuncControl.SpinnerUnitLocation(ref cboUnitLocation, this, true, mNodeUnit.eUnitLocation.ToString());
                    }
                    else
                    {
                        FuncControl.SpinnerUnitLocation(ref cboUnitLocation, this, true, location);
                    }
                }
                else
                {
                    if (mNodeUnit != null)
                    {
                        FuncControl.SpinnerUnitLocation(ref cboUnitLocation, this, false, mNodeUnit.eUnitLocation.ToString());
                    }
                    else
                    {
                        FuncControl.SpinnerUnitLocation(ref cboUnitLocation, this, false, Const.eUnitLocation.IN.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


    }
}
