/*
 * These are the input-event handlers of the AutoAdd automation-rule editor. They check numeric
 * fields as the user types, change the hints and visibility of dependent controls, and copy
 * spinner choices into the rule's action node. The firmware type and version of mNodeGateway
 * decide whether the keep-seconds field accepts up to 32400 or only up to 59 when a cycle is set.
 * EdtCycleMinute_TextChanged rewrites that hint and may clear the field, so
 * EdtKeepSecond_TextChanged then checks new input against the current range. Each handler with a
 * body catches and logs its exceptions through FuncLog.LogWrite instead of passing them on.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using AlertDialog = Android.App.AlertDialog;
using Fragment = AndroidX.Fragment.App.Fragment;
using WebView = Android.Webkit.WebView;
using Xamarin.Essentials;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using AndroidX.SwipeRefreshLayout.Widget;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        #region EventAdd
        /// <summary>
        /// Rebuilds the action-name field. setEventSetting is called before any node field is read.
        /// The name is then taken from FuncStateString.EventUnitAction for the current mode unit
        /// and the selected action unit.
        /// </summary>
        void TxtActionName_Click(object sender, EventArgs e)
        {
            try
            {
                setEventSetting();

                string strEventCondition = FuncStateString.EventUnitCondition(mNodeAutoModeUnit, mNodeUnitCondition.nodeUnit);
                string strEventAction = string.Empty;
                // The action text is built only when both mNodeAutoModeUnit and mNodeUnitAction
                // are set. Otherwise strEventAction stays empty and the name field is cleared.
                if (mNodeAutoModeUnit != null && mNodeUnitAction != null)
                {
                    strEventAction = FuncStateString.EventUnitAction(mNodeAutoModeUnit, mNodeUnitAction.nodeUnit);
                }

                // Only the action description goes into the name, so an empty action gives an
                // empty name.
                edtActionName.Text = $"{strEventAction}";
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed, so the name field keeps whatever it held
                // before the click.
                FuncLog.LogWrite(ex, null);
            }
        }

        void SwManagerUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                bool bIsChecked = e.IsChecked;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Limits the keep-seconds value to a range that depends on the gateway firmware and on
        /// whether a cycle condition is active. Out-of-range input shows a toast and clears the
        /// field instead of clamping it.
        /// </summary>
        void EdtKeepSecond_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // Empty text returns at once. Setting Text to "" below fires this handler again,
                // and this check ends that second pass without a toast.
                if (e.Text.ToString() == "")
                {
                    return;
                }

                // Gateways that qualify here keep the 0-32400 limit even when a cycle is set:
                // LORA_GW from 8.3, GW_485_AI from 7.49, and GW_PC or NONE at any version. A null
                // gateway goes to the else branch. EdtCycleMinute_TextChanged has the same test,
                // so change both together.
                if (mNodeGateway != null && (
                    (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.3) || 
                    (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.49) ||
                    (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                    ))
                {
                    //32400초 이상일 수 없다.
                    if (ExternalMethod.ToInt(edtKeepSecond.Text) > 32400)
                    {
                        // Example: typing 40000 on a qualifying gateway gives the 0-32400 toast
                        // and an empty field.
                        FuncLog.ToastShort(this, "0 - 32400 사이의 값만 입력 가능합니다.");
                        edtKeepSecond.Text = "";
                        return;
                    }
                }
                else
                {
                    // A cycle counts as active when the cycle selection is missing or its key is
                    // not "0", and the cycle minutes are above 0. Example: key "1", cycle "10",
                    // keep "75" gives the 0-59 toast, because 75 > 59. With key "0", the 32400
                    // limit applies whatever the minutes are.
                    if ((mNodeCycleMinute == null || mNodeCycleMinute.Key != "0") && ExternalMethod.ToInt(edtCycleMinute.Text) > 0)
                    {
                        //사이클 조건이 있는 경우 (60초 보다 클 수 없다)
                        if (ExternalMethod.ToInt(edtKeepSecond.Text) > 59)
                        {
                            FuncLog.ToastShort(this, "0 - 59 사이의 값만 입력 가능합니다.");
                            edtKeepSecond.Text = "";
                            return;
                        }
                    }
                    else
                    {
                        //540분인고로 32400초 
                        if (ExternalMethod.ToInt(edtKeepSecond.Text) > 32400)
                        {
                            // Without an active cycle, older firmware gets the same 32400 ceiling
                            // as newer firmware.
                            FuncLog.ToastShort(this, "0 - 32400 사이의 값만 입력 가능합니다.");
                            edtKeepSecond.Text = "";
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Clamps the condition value to a range stored in the field's Tag as "min,max". Example:
        /// Tag "0,100" and text "150" give a toast and the text "100". Text "-5" becomes "0".
        /// </summary>
        void EdtUnitConditionHow_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                string strTag = ((string)edtUnitConditionHow.Tag);

                // An empty Tag means the current condition has no range, and the text is left as
                // typed.
                if (strTag != string.Empty)
                {
                    string[] strTags = strTag.Split(',');

                    double dMin = ExternalMethod.ToDouble(strTags[0]);
                    double dMax = ExternalMethod.ToDouble(strTags[1]);

                    // The low check runs before the high check. The high check reads the text
                    // again, so it sees the value the low check may have just set.
                    if (ExternalMethod.ToDouble(edtUnitConditionHow.Text) < dMin)
                    {
                        FuncLog.ToastShort(this, $"{dMin} ~ {dMax} 사이의 값만 입력 가능합니다.");
                        // Assigning Text fires this handler again. The clamped value is inside the
                        // range, so the second pass changes nothing.
                        edtUnitConditionHow.Text = dMin.ToString();
                    }
                    if (ExternalMethod.ToDouble(edtUnitConditionHow.Text) > dMax)
                    {
                        FuncLog.ToastShort(this, $"{dMin} ~ {dMax} 사이의 값만 입력 가능합니다.");
                        edtUnitConditionHow.Text = dMax.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Checks the cycle minutes. It then changes the keep-seconds hint, and sometimes its text,
        /// to match the range EdtKeepSecond_TextChanged will apply. It also refreshes the cycle
        /// description.
        /// </summary>
        void EdtCycleMinute_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // Empty text returns early. This also covers the "" this handler sets itself when
                // it rejects a value.
                if (e.Text.ToString() == "")
                {
                    return;
                }

                //10000인 경우 제어기와 동일하게 사이클 조건없음 처리함
                if(ExternalMethod.ToInt(edtCycleMinute.Text) != 10000 && ExternalMethod.ToInt(edtCycleMinute.Text) > 360) 
                {
                    // Example: 400 is rejected and cleared, but 10000 passes because it is exempt
                    // from the 360 limit.
                    FuncLog.ToastShort(this, "0 - 360 사이의 값만 입력 가능합니다.");
                    edtCycleMinute.Text = "";
                    return;
                }

                if (mNodeGateway != null)
                {
                    // This is the same firmware test as in EdtKeepSecond_TextChanged. Qualifying
                    // gateways always show the 32400 hint and keep the typed keep-seconds value.
                    if (
                        (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.3) || 
                        (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.49) ||
                        (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                        )
                    {
                        edtKeepSecond.Hint = "0-\n32400";
                    }
                    else
                    {
                        // Older firmware: any cycle above 0 narrows the hint to 0-59, and 0
                        // restores 0-32400.
                        if (ExternalMethod.ToInt(edtCycleMinute.Text) > 0)
                        {
                            edtKeepSecond.Hint = "0-59";
                        }
                        else
                        {
                            edtKeepSecond.Hint = "0-\n32400";
                        }

                        // The keep-seconds text is cleared so that a value entered under the old
                        // range must be typed again. The keep-seconds handler ignores the empty
                        // text, so no toast appears.
                        edtKeepSecond.Text = "";
                    }
                }
                else
                {
                    // With no gateway loaded, the hint follows the cycle minutes alone, as on
                    // older firmware.
                    if (ExternalMethod.ToInt(edtCycleMinute.Text) > 0)
                    {
                        edtKeepSecond.Hint = "0-59";
                    }
                    else
                    {
                        edtKeepSecond.Hint = "0-\n32400";
                    }

                    edtKeepSecond.Text = "";
                }

                // The cycle selection is read again on every keystroke. EdtKeepSecond_TextChanged
                // uses mNodeCycleMinute in its cycle test, so this keeps that test current.
                mNodeCycleMinute = (NodeCode)cboCycleMinute.SelectedItem;
                // Only key "1" rewrites the description, using the start time and minutes.
                // Example: start 06:05 and "30" gives "06:05" followed by the 30-minute phrase.
                // Other keys leave txtCycleComment as it was.
                if (mNodeCycleMinute.Key == "1")
                {
                    txtCycleComment.Text = string.Format("{0:00}:{1:00} 부터 {2}분 마다 비교합니다.", tpStartTime.Hour, tpStartTime.Minute, edtCycleMinute.Text);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Turning the alarm on in ADD, UPDATE or COPY mode enables the siren switch and shows the
        /// alarm groups. It then asks the user to exclude the app from battery optimization when
        /// the app is not already excluded. Turning the alarm off unchecks and disables the siren
        /// and hides the groups.
        /// </summary>
        async void SwAlarmUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                var bIsChecked = e.IsChecked;

                // When the switch is turned on in any other mode, nothing changes.
                if (bIsChecked)
                {
                    // 배터리최적화 설정
                    if (mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.UPDATE.ToString() || mMode == Const.eMode.COPY.ToString())
                    {
                        swSirenUse.Enabled = true;
                        layAlarmGroup.Visibility = ViewStates.Visible;
                        layAlarmGroupCCTV.Visibility = ViewStates.Visible;
                        layAlarmTarget.Visibility = ViewStates.Visible;

                        // The request intent targets this app's package. It is started only if the
                        // user confirms the dialog.
                        var intent = new Android.Content.Intent(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                        intent.SetData(Android.Net.Uri.Parse("package:" + AppInfo.PackageName));

                        var pm = (PowerManager)GetSystemService(Context.PowerService);
                        // The dialog appears only while the system still applies battery
                        // optimization to this package.
                        if (!pm.IsIgnoringBatteryOptimizations(AppInfo.PackageName))
                        {
                            string strMessage = "배터리 최적화가 되어 있으면 알람이 오지 않거나 늦게 발생됩니다. \n\n어플을 \"배터리 사용량 최적화\" 목록에서 \"제외\"해야 합니다. \n\n[확인] 버튼을 누른 후 시스템 알림 대화 상자가 뜨면 [허용] 을 선택해 주세요";
                            // The handler is async void and awaits the dialog. Exceptions after
                            // the await are still caught by the surrounding try.
                            bool bResult = await FuncLog.AlertSelectAsync(this, "알림", strMessage, "확인", "취소");

                            if (bResult)
                            {
                                this.StartActivity(intent);
                                return;
                            }
                            else
                            {
                                // If the user declines, "N" is stored under the
                                // IgnoreBatteryOptimization preference key and the system screen
                                // is not opened.
                                FuncSystem.setPreferences(this, Const.eSaveKey.IgnoreBatteryOptimization.ToString(), "N");
                            }
                        }
                    }
                }
                else
                {
                    // The siren is unchecked before it is disabled, so the siren can never be left
                    // on while the alarm is off.
                    swSirenUse.Checked = false;
                    swSirenUse.Enabled = false;

                    layAlarmGroup.Visibility = ViewStates.Gone;
                    layAlarmGroupCCTV.Visibility = ViewStates.Gone;
                    layAlarmTarget.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Shows or hides the weekday and time layouts together, following the toggle.
        /// </summary>
        void ToggleDayOfWeek_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                var bIsChecked = e.IsChecked;
                if (bIsChecked)
                {
                    layDayOfWeek.Visibility = ViewStates.Visible;
                    layWhenTime.Visibility = ViewStates.Visible;
                }
                else
                {
                    layDayOfWeek.Visibility = ViewStates.Gone;
                    layWhenTime.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Copies the chosen action code into mNodeUnitAction.nodePurposeNew. It then sets the
        /// duration fields and their unit labels for the kind of unit being controlled.
        /// </summary>
        void CboUnitActionHow_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spiner = sender as Spinner;
                NodeCode item = (NodeCode)spiner.SelectedItem;

                mNodeUnitAction.nodePurposeNew.Key = item.Key;
                mNodeUnitAction.nodePurposeNew.codeValue = item.codeValue;
                mNodeUnitAction.nodePurposeNew.codeValue2 = item.codeValue2;

                // The unit type comes from mNodeUnitAction, not from the spinner. So
                // mNodeUnitAction must already hold the selected action unit when this runs.
                switch (mNodeUnitAction.eUnitType)
                {
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:

                        // The item key is parsed as a relay action, and that action picks one of
                        // three layouts: no duration, one duration, or two durations.
                        Const.eUnitRelayAction sIndex = ExternalMethod.ParseEnum<Const.eUnitRelayAction>(item.Key);
                        switch (sIndex)
                        {
                            case Const.eUnitRelayAction.OFF:
                            case Const.eUnitRelayAction.ON:
                            case Const.eUnitRelayAction.SETTING_ACTION:
                            case Const.eUnitRelayAction.ALL_ON:
                            case Const.eUnitRelayAction.ALL_OFF:
                            case Const.eUnitRelayAction.ALL_STOP:
                            case Const.eUnitRelayAction.ALL_RESET:
                                // Plain switching actions take no duration. Both duration texts
                                // are cleared and the detail layout is hidden.
                                edtUnitActionHowKeep.Text = "";
                                edtUnitActionHowKeep2.Text = "";
                                layUnitActionDetail3.Visibility = ViewStates.Gone;
                                break;
                                
                            case Const.eUnitRelayAction.BUTTON_ON:
                            case Const.eUnitRelayAction.BUTTON_ON_SEC:
                            case Const.eUnitRelayAction.BUTTON_ON_MIN:
                            case Const.eUnitRelayAction.BUTTON_ON_10SEC:
                            case Const.eUnitRelayAction.BUTTON_OFF:
                            case Const.eUnitRelayAction.BUTTON_OFF_SEC:
                            case Const.eUnitRelayAction.BUTTON_OFF_MIN:
                            case Const.eUnitRelayAction.BUTTON_OFF_10SEC:
                                // Button actions use one duration. The suffix picks the unit
                                // label: none gives 0.1 s, SEC gives seconds, MIN gives minutes,
                                // and 10SEC gives 10 s steps. Example: BUTTON_OFF_MIN labels the
                                // field in minutes.
                                switch (sIndex)
                                {
                                    case Const.eUnitRelayAction.BUTTON_ON:
                                    case Const.eUnitRelayAction.BUTTON_OFF:
                                        txtUnitActionHow.Text = "0.1초";
                                        break;

                                    case Const.eUnitRelayAction.BUTTON_ON_SEC:
                                    case Const.eUnitRelayAction.BUTTON_OFF_SEC:
                                        txtUnitActionHow.Text = "초";
                                        break;

                                    case Const.eUnitRelayAction.BUTTON_ON_MIN:
                                    case Const.eUnitRelayAction.BUTTON_OFF_MIN:
                                        txtUnitActionHow.Text = "분";
                                        break;

                                    case Const.eUnitRelayAction.BUTTON_ON_10SEC:
                                    case Const.eUnitRelayAction.BUTTON_OFF_10SEC:
                                        txtUnitActionHow.Text = "10초";
                                        break;
                                }

                                edtUnitActionHowKeep.Hint = $"1-250";
                      
                                // Defaults to 5 when the field is empty or 0 or less. A positive
                                // value already typed is kept when switching between button
                                // actions.
                                if (edtUnitActionHowKeep.Text == string.Empty || ExternalMethod.ToInt(edtUnitActionHowKeep.Text) <= 0)
                                {
                                    edtUnitActionHowKeep.Text = "5";
                                }

                                edtUnitActionHowKeep.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Visibility = ViewStates.Visible;

                                // The second duration is cleared and hidden, so a value left from
                                // a keep action does not carry over.
                                edtUnitActionHowKeep2.Text = "";
                                txtUnitActionHow2.Text = "";

                                edtUnitActionHowKeep2.Visibility = ViewStates.Gone;
                                txtUnitActionHow2.Visibility = ViewStates.Gone;

                                layUnitActionDetail3.Visibility = ViewStates.Visible;
                                break;

                            case Const.eUnitRelayAction.ACTION_KEEP:
                            case Const.eUnitRelayAction.ACTION_KEEP_100MS:
                            case Const.eUnitRelayAction.ACTION_KEEP_MIN:
                            case Const.eUnitRelayAction.ACTION_KEEP_10SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN:
                            case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS:
                            case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN:
                            case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS:
                            case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS:
                            case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC:
                            case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN:

                                // Keep actions use two durations. The first suffix sets the first
                                // label and the second suffix sets the second. A single suffix, or
                                // none, uses the same unit for both: ACTION_KEEP is
                                // seconds/seconds and ACTION_KEEP_MIN is minutes/minutes.
                                // ACTION_KEEP_SEC_MIN is seconds, then minutes.
                                switch (sIndex)
                                {
                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS:
                                        txtUnitActionHow.Text = "0.1초";
                                        txtUnitActionHow2.Text = "0.1초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC:
                                        txtUnitActionHow.Text = "0.1초";
                                        txtUnitActionHow2.Text = "초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN:
                                        txtUnitActionHow.Text = "0.1초";
                                        txtUnitActionHow2.Text = "분";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC:
                                        txtUnitActionHow.Text = "0.1초";
                                        txtUnitActionHow2.Text = "10초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP:
                                        txtUnitActionHow.Text = "초";
                                        txtUnitActionHow2.Text = "초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS:
                                        txtUnitActionHow.Text = "초";
                                        txtUnitActionHow2.Text = "0.1초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN:
                                        txtUnitActionHow.Text = "초";
                                        txtUnitActionHow2.Text = "분";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC:
                                        txtUnitActionHow.Text = "초";
                                        txtUnitActionHow2.Text = "10초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN:
                                        txtUnitActionHow.Text = "분";
                                        txtUnitActionHow2.Text = "분";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS:
                                        txtUnitActionHow.Text = "분";
                                        txtUnitActionHow2.Text = "0.1초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC:
                                        txtUnitActionHow.Text = "분";
                                        txtUnitActionHow2.Text = "초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC:
                                        txtUnitActionHow.Text = "분";
                                        txtUnitActionHow2.Text = "10초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC:
                                        txtUnitActionHow.Text = "10초";
                                        txtUnitActionHow2.Text = "10초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS:
                                        txtUnitActionHow.Text = "10초";
                                        txtUnitActionHow2.Text = "0.1초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC:
                                        txtUnitActionHow.Text = "10초";
                                        txtUnitActionHow2.Text = "초";
                                        break;

                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN:
                                        txtUnitActionHow.Text = "10초";
                                        txtUnitActionHow2.Text = "분";
                                        break;
                                }

                                // Each of the two fields gets its own default of 5 when it is
                                // empty or 0 or less.
                                edtUnitActionHowKeep.Hint = $"1-250";
                                if (edtUnitActionHowKeep.Text == string.Empty || ExternalMethod.ToInt(edtUnitActionHowKeep.Text) <= 0)
                                {
                                    edtUnitActionHowKeep.Text = "5";
                                }

                                edtUnitActionHowKeep2.Hint = $"1-250";
                                if (edtUnitActionHowKeep2.Text == string.Empty || ExternalMethod.ToInt(edtUnitActionHowKeep2.Text) <= 0)
                                {
                                    edtUnitActionHowKeep2.Text = "5";
                                }

                                edtUnitActionHowKeep.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Visibility = ViewStates.Visible;

                                edtUnitActionHowKeep2.Visibility = ViewStates.Visible;
                                txtUnitActionHow2.Visibility = ViewStates.Visible;

                                layUnitActionDetail3.Visibility = ViewStates.Visible;
                                break;

                            // Other relay actions only get "Not supported" labels. Field
                            // visibility stays as the previous selection left it.
                            default:
                                txtUnitActionHow.Text = "Not supported";
                                edtUnitActionHowKeep.Hint = $"Not supported";
                                break;
                        }
                        break;

                    // This relay type hides the detail layout and the first duration field.
                    case Const.eUnitType.WANGJO_RELAY8:
                        layUnitActionDetail3.Visibility = ViewStates.Gone;
                        edtUnitActionHowKeep.Visibility = ViewStates.Gone;
                        break;

                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:

                        // The item key is parsed as a motor action. Motor actions use at most one
                        // duration, and the second field is always hidden.
                        Const.eUnitMotorAction iIndexMotor = ExternalMethod.ParseEnum<Const.eUnitMotorAction>(item.Key);
                        switch (iIndexMotor)
                        {
                            // Plain up and down have no duration, so their label and hint are
                            // blanked and the fields are hidden.
                            case Const.eUnitMotorAction.UP:
                            case Const.eUnitMotorAction.DOWN:
                                txtUnitActionHow.Text = "";

                                edtUnitActionHowKeep.Hint = $"";

                                layUnitActionDetail3.Visibility = ViewStates.Gone;
                                edtUnitActionHowKeep.Visibility = ViewStates.Gone;
                                edtUnitActionHowKeep2.Visibility = ViewStates.Gone;
                                txtUnitActionHow2.Visibility = ViewStates.Gone;
                                break;

                            case Const.eUnitMotorAction.UP_STOP:
                            case Const.eUnitMotorAction.DOWN_STOP:
                                txtUnitActionHow.Text = "0.1초";

                                edtUnitActionHowKeep.Hint = $"1-250";
                                // Unlike the relay cases, only empty text gets the default. A
                                // typed 0 is kept. The 0.1 s and seconds variants default to 50,
                                // and the minute variants default to 5.
                                if (edtUnitActionHowKeep.Text == string.Empty)
                                {
                                    edtUnitActionHowKeep.Text = "50";
                                }

                                layUnitActionDetail3.Visibility = ViewStates.Visible;
                                edtUnitActionHowKeep.Visibility = ViewStates.Visible;

                                edtUnitActionHowKeep2.Visibility = ViewStates.Gone;
                                txtUnitActionHow2.Visibility = ViewStates.Gone;
                                break;

                            case Const.eUnitMotorAction.UP_STOP_S:
                            case Const.eUnitMotorAction.DOWN_STOP_S:
                                txtUnitActionHow.Text = "초";

                                edtUnitActionHowKeep.Hint = $"1-250";
                                if (edtUnitActionHowKeep.Text == string.Empty)
                                {
                                    edtUnitActionHowKeep.Text = "50";
                                }

                                layUnitActionDetail3.Visibility = ViewStates.Visible;
                                edtUnitActionHowKeep.Visibility = ViewStates.Visible;

                                edtUnitActionHowKeep2.Visibility = ViewStates.Gone;
                                txtUnitActionHow2.Visibility = ViewStates.Gone;
                                break;

                            case Const.eUnitMotorAction.UP_STOP_M:
                            case Const.eUnitMotorAction.DOWN_STOP_M:
                                txtUnitActionHow.Text = "분";

                                edtUnitActionHowKeep.Hint = $"1-250";
                                if (edtUnitActionHowKeep.Text == string.Empty)
                                {
                                    edtUnitActionHowKeep.Text = "5";
                                }

                                layUnitActionDetail3.Visibility = ViewStates.Visible;
                                edtUnitActionHowKeep.Visibility = ViewStates.Visible;

                                edtUnitActionHowKeep2.Visibility = ViewStates.Gone;
                                txtUnitActionHow2.Visibility = ViewStates.Gone;
                                break;
                        }
                        break;

                    // Any other unit type has no duration. The first field is cleared and hidden
                    // together with the detail layout.
                    default:
                        txtUnitActionHow.Text = "";
                        edtUnitActionHowKeep.Hint = $"";
                        edtUnitActionHowKeep.Text = "";

                        layUnitActionDetail3.Visibility = ViewStates.Gone;
                        edtUnitActionHowKeep.Visibility = ViewStates.Gone;
                        edtUnitActionHowKeep2.Visibility = ViewStates.Gone;
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        void CboInequalitySign_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
        }

        /// <summary>
        /// When a non-motor unit is chosen as the condition while mMotorManual is set, the action
        /// list is rebuilt with getUnitActionList(false) and rebound to cboUnitAction.
        /// </summary>
        void CboUnitConditionHow_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinerUnit = cboUnitCondition;
                NodeAutoModeUnit nodeUnit = (NodeAutoModeUnit)spinerUnit.SelectedItem;

                Spinner spinercboUnitConditionHow = cboUnitConditionHow;
                NodeCode item = (NodeCode)spinercboUnitConditionHow.SelectedItem;

                // All five motor unit types are left out here. A motor condition keeps the current
                // action list and leaves the flag set.
                if (nodeUnit.eUnitType != Const.eUnitType.MOTOR_CONTROL && 
                    nodeUnit.eUnitType != Const.eUnitType.MOTOR_MTC485_AC && 
                    nodeUnit.eUnitType != Const.eUnitType.MOTOR_MTC485_DC && 
                    nodeUnit.eUnitType != Const.eUnitType.MT_5AC && 
                    nodeUnit.eUnitType != Const.eUnitType.MT_5DC &&
                    mMotorManual == true) // 모터제어기 이외의 제어기 조건에 모터컨트롤러(ON) 선택할때 무조건 모터 수동(ON)
                {
                    getUnitActionList(false);
                    FuncControl.Spinner<NodeAutoModeUnit>.ListValue(mListNodeUnitAction, ref cboUnitAction, this);
                    // Clearing the flag means the list is rebuilt only once, until other code sets
                    // mMotorManual again.
                    mMotorManual = false;
                }
            }
            catch (Exception ex)
            {
                // If the list rebuild throws, the error is logged. The flag stays set, so the next
                // selection tries again.
                FuncLog.LogWrite(ex, null);
            }
        }
        #endregion
    }
}
