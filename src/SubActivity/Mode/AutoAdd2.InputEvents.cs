/*
 * Event handlers for the automatic-mode add screen, which validate what the user types and show or
 * hide parts of the form. The unit condition value box is clamped to a range kept in its Tag as
 * "start,end". The cycle minute box limits its value and picks the keep-second hint from the
 * gateway firmware in mNodeGateway. The alarm switch, the day-of-week toggle and the unit
 * condition combo show or hide layouts, and mMotorManual records whether the unit action list is
 * in manual-motor form so it is only reloaded when that form changes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using Newtonsoft.Json;
using System;

namespace PelteLin.SubActivity.Mode
{
    /// <summary>
    /// 모드-자동모드 추가
    /// </summary>
    public partial class AutoAdd2 : Activity, IOnLongClickListener, IOnClickListener
    {
        private void EdtUnitConditionHow_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                string strCheck = (string)edtUnitConditionHow.Tag;
                // An empty Tag means this field has no range, so any value is accepted.
                if (strCheck != string.Empty)
                {
                    string[] arrData = ((string)edtUnitConditionHow.Tag).Split(',');

                    // With a Tag of "4,20", dSValue becomes 4 and dEValue becomes 20.
                    double dSValue = ExternalMethod.ToDouble(arrData[0]);
                    double dEValue = ExternalMethod.ToDouble(arrData[1]);

                    // The low and high checks are separate, so a value below the start is reset to
                    // the start and the text change re-enters this handler with the clamped value,
                    // unless more digits can still bring it into range (1 of "4,20" may become 12).
                    if (ExternalMethod.ToDouble(edtUnitConditionHow.Text) < dSValue
                        && !(ExternalMethod.ToDouble(edtUnitConditionHow.Text) > 0 && ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10 <= dEValue))
                    {
                        FuncLog.ToastShort(this, string.Format("{0} ~ {1} 사이의 값만 입력 가능합니다.", dSValue, dEValue));
                        // Setting Text raises this handler again; the start value then passes both
                        // checks, so the handler does not repeat.
                        edtUnitConditionHow.Text = dSValue.ToString();
                    }

                    // With a Tag of "4,20", typing 25 shows the range message and resets the text
                    // to 20.
                    if (ExternalMethod.ToDouble(edtUnitConditionHow.Text) > dEValue)
                    {
                        FuncLog.ToastShort(this, string.Format("{0} ~ {1} 사이의 값만 입력 가능합니다.", dSValue, dEValue));
                        edtUnitConditionHow.Text = dEValue.ToString();
                    }

                }
            }
            catch (Exception err)
            {
               FuncLog.LogWrite(err);
            }

        }

        private void EdtCycleMinute_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // Clearing the box below raises this handler again with empty text, and this
                // return stops that second pass.
                if (e.Text.ToString() == "")
                    return;

                // A value above 360 is rejected and the box is cleared, except for exactly 10000,
                // which passes.
                if (ExternalMethod.ToInt(edtCycleMinute.Text) != 10000 && ExternalMethod.ToInt(edtCycleMinute.Text) > 360)
                {
                    FuncLog.ToastShort(this, "0 - 360 사이의 값만 입력 가능합니다.");
                    edtCycleMinute.Text = "";
                    return;
                }

                if (mNodeGateway != null)
                {
                    // These firmware cases, and the case of no firmware type, always offer 0 to
                    // 32400 seconds and keep whatever keep-second text is already there.
                    if ((mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.30)
                            || (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.49)
                            || (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                        )
                    {
                        edtKeepSecond.Hint = "0-\n32400";
                    }
                    else
                    {
                        // Otherwise the keep-second range depends on the cycle: a cycle of 5 gives
                        // "0-59", and a cycle of 0 gives "0-\n32400".
                        if (ExternalMethod.ToInt(edtCycleMinute.Text) > 0)
                        {
                            edtKeepSecond.Hint = "0-59";
                        }
                        else
                        {
                            edtKeepSecond.Hint = "0-\n32400";
                        }
                        // The keep-second text is cleared so that a value from the old range is
                        // not kept under the new hint.
                        edtKeepSecond.Text = "";
                    }
                }
                else
                {
                    // Without a gateway, the hint follows the same cycle rule as older firmware,
                    // and the keep-second text is cleared.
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

                // The comment text is only rewritten for the cycle type with key "1". For example,
                // a start time of 08:30 and a cycle of 15 give "08:30 부터 15분 마다 비교합니다."
                mNodeCycleMinute = (NodeCode)cboCycleMinute.SelectedItem;

                if (mNodeCycleMinute.Key == "1")
                {
                    txtCycleComment.Text = string.Format("{0:00}:{1:00} 부터 {2}분 마다 비교합니다.", tpStartTime.Hour, tpStartTime.Minute, edtCycleMinute.Text);
                }
            }
            catch (Exception err)
            {
                FuncLog.LogWrite(err);
            }
        }

        private async void SwAlarmUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                if (e.IsChecked)
                {
                    // Checking the switch only has an effect in the ADD, UPDATE and COPY modes. In
                    // any other mode, nothing changes on check.
                    if (mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.UPDATE.ToString() || mMode == Const.eMode.COPY.ToString())
                    {
                        swSirenUse.Enabled = true;

                        layAlarmGroup.Visibility = ViewStates.Visible;
                        layAlarmGroupCCTV.Visibility = ViewStates.Visible;
                        layAlarmTarget.Visibility = ViewStates.Visible;

                        // The battery prompt appears only when mNodeAutoModeUnit is null, and only
                        // if the package is not already exempt from battery optimization.
                        if (mNodeAutoModeUnit == null)
                        {
                            Intent mIntent = new Intent("android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS");
                            PowerManager power = (PowerManager)GetSystemService(Context.PowerService);

                            // SetAction replaces the action string given to the constructor with
                            // the Settings constant for the same screen.
                            mIntent.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);

                            if (power.IsIgnoringBatteryOptimizations(BeanFactory.PackageName) == false)
                            {
                                bool bReturn = await FuncLog.AlertSelectAsync(this, "알림", "배터리 최적화가 되어 있으면 알람이 오지 않거나 늦게 발생됩니다. \r\n\r\n배터리 최적화에서 제외하시겠습니까?", "확인", "취소");

                                // The settings screen opens only if the user picks the confirm
                                // button; cancelling leaves the alarm switch on.
                                if (bReturn == true)
                                    StartActivity(mIntent);
                            }
                        }
                    }
                }
                else
                {
                    // Turning the alarm off also unchecks and disables the siren, so the siren
                    // cannot stay on without the alarm.
                    swSirenUse.Checked = false;
                    swSirenUse.Enabled = false;

                    layAlarmGroup.Visibility = ViewStates.Gone;
                    layAlarmGroupCCTV.Visibility = ViewStates.Gone;
                    layAlarmTarget.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception err)
            {
                FuncLog.LogWrite(err);
            }
        }

        private void ToggleDayOfWeek_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                // The day list and the time layout are always shown or hidden together.
                if (e.IsChecked)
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
            catch (Exception err)
            {
                FuncLog.LogWrite(err);
            }

        }

        private void CboInequalitySign_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
        }

        private void CboUnitConditionHow_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                PelteLin.Models.NodeAutoModeUnit eUnitSetting = (PelteLin.Models.NodeAutoModeUnit)cboUnitCondition.SelectedItem;
                PelteLin.Models.NodeCode eCode = (NodeCode)cboUnitConditionHow.SelectedItem;
                // Only these five motor unit types have the manual up and down actions that switch
                // the action list.
                if ((eUnitSetting.eUnitType == Const.eUnitType.MOTOR_CONTROL)
                    || eUnitSetting.eUnitType == Const.eUnitType.MOTOR_MTC485_AC
                        || eUnitSetting.eUnitType == Const.eUnitType.MOTOR_MTC485_DC
                        || eUnitSetting.eUnitType == Const.eUnitType.MT_5AC
                        || eUnitSetting.eUnitType == Const.eUnitType.MT_5DC)
                {
                    if (eCode.Key == Const.eUnitActionState.ManualUp.ToString() || eCode.Key == Const.eUnitActionState.ManualDown.ToString())
                    {
                        // Choosing manual up or down reloads the action list in manual form and
                        // records that in mMotorManual.
                        getUnitActionList(true);
                        mMotorManual = true;
                    }
                    else
                    {
                        // The list is reloaded in normal form only if it is currently in manual
                        // form, which avoids a reload on every selection.
                        if (mMotorManual == true)
                        {
                            getUnitActionList(false);
                            mMotorManual = false;
                        }
                    }

                }
                else
                {
                    // A non-motor unit also restores the normal list if an earlier motor selection
                    // left it in manual form.
                    if (mMotorManual == true)
                    {
                        getUnitActionList(false);
                        mMotorManual = false;
                    }
                }
            }
            catch (Exception err)
            {
                FuncLog.LogWrite(err);
            }
        }

        private async void BtnMenuRight_Click(object sender, System.EventArgs e)
        {
            // The right menu button hands off entirely to setSchedule.
            setSchedule();
        }

    }
}
