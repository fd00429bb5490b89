/*
 * Loads a stored automatic-mode entry into the form controls of this activity, and runs the
 * confirmation dialogs that submit or delete a schedule. getEventSetting looks up entries for the
 * current MAC address and either the event key or the event group ID, then copies the chosen entry
 * into the name box, time pickers, weekday toggles, alarm target toggles, switches and group
 * spinner. setSchedule builds the settings list, checks the user's rights, and picks a dialog by
 * mMode. Confirming an add, copy or update hands that same list to
 * Dialog_OutControllerScheduleAdd, which saves it on a worker thread, tells the gateway to
 * reconnect and closes the activity on success. Every method logs exceptions through
 * FuncLog.LogWrite instead of letting them escape.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using AndroidX.RecyclerView.Widget;
using Android.Util;

using Android.Graphics;
using PelteLin.REST;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using Java.Util;
using Android.Media;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd2 : Activity, IOnLongClickListener, IOnClickListener
    {
        #region GLOBAL VARIABLE

        private List<NodeUnit> mListNodeGroupUnit = new List<NodeUnit>();
        private List<NodeAutoModeUnit> mListNodeUnitCondition = new List<NodeAutoModeUnit>();
        private List<NodeAutoModeUnit> mListNodeUnitAction = new List<NodeAutoModeUnit>();
        /// <summary>
        /// getEventSetting returns false at once while either this or mEventKey is still empty, and
        /// setSchedule closes the activity when this is empty.
        /// </summary>
        private string mMacAddress = string.Empty;
        private string mEventKey = string.Empty;

        /// <summary>
        /// Holds "ADD", "COPY", "UPDATE" or "DELETE"; it picks the dialog in setSchedule and the
        /// save branch in Dialog_OutControllerScheduleAdd.
        /// </summary>
        private string mMode = string.Empty;
        private string mModeClassify = string.Empty;
        /// <summary>
        /// Inserted into every dialog title, progress text, toast and alert shown by this part of
        /// the class.
        /// </summary>
        private string mModeClassifyName = string.Empty;

        private List<NodeModeSetting> mListScheduleData = new List<NodeModeSetting>();
        private List<NodeGatewayRelay> mListRelay = new List<NodeGatewayRelay>();
        private List<NodeUnit485> mListUnit485 = new List<NodeUnit485>();
        private List<NodeIRInfo> mListIRInfo = new List<NodeIRInfo>();
        #endregion

        #region MEHTOD - GENERAL

        /// <summary>
        /// 예약 데이터를 가져온다.
        /// </summary>
        private bool getEventSetting()
        {
            try
            {
                // With no gateway or no event key there is nothing to look up, so the form is left
                // as it is and false is returned.
                if (mMacAddress == string.Empty || mEventKey == string.Empty)
                {
                    return false;
                }

                // A group ID of zero or less means the lookup goes by event key; a positive ID
                // looks the entry up by group, with the event key left empty.
                if (mEventGroupID <= 0)
                {
                    mlstAutoModeUnit = DMLAutoMode.GetList(string.Empty, mMacAddress, mEventKey, string.Empty, 0);
                }
                else
                {
                    mlstAutoModeUnit = DMLAutoMode.GetList(string.Empty, mMacAddress, string.Empty, string.Empty, mEventGroupID);
                }

                // If the lookup finds nothing, it runs again by event key with no group ID, so an
                // entry saved under the key can still be found.
                if (mlstAutoModeUnit.Count <= 0)
                {
                    mlstAutoModeUnit = DMLAutoMode.GetList(string.Empty, mMacAddress, mEventKey, string.Empty, 0);
                }

                if (mlstAutoModeUnit != null && mlstAutoModeUnit.Count > 0)
                {
                    // The entry marked as the ACTION section is preferred; if none is marked, the
                    // first entry returned is used instead.
                    mNodeAutoModeUnit = mlstAutoModeUnit.Find(n => n.eventGroupSection == Const.eEventGroupIDSection.ACTION.ToString());

                    if (mNodeAutoModeUnit == null)
                    {
                        mNodeAutoModeUnit = mlstAutoModeUnit[0];
                    }

                    edtActionName.Text = mNodeAutoModeUnit.actionName;
                    swAlarmUse.Checked = mNodeAutoModeUnit.isAlarm;

                    // Days and times are handled as text from here on, so single characters and
                    // digit pairs can be taken out by position.
                    string strWeek = mNodeAutoModeUnit.dayOfWeekBin.ToString(), startTime = mNodeAutoModeUnit.startTime.ToString(), endTime = mNodeAutoModeUnit.endTime.ToString();
                    // A cycle of exactly 10000 selects the specific-time option, hides the cycle
                    // row and resets its box to "0". Otherwise, equal start and end times select
                    // the always option, and different times select the time-interval option.
                    if (mNodeAutoModeUnit.cycleMinute == 10000)
                    {
                        radSpecificTime.Checked = true;                        
                        layCycleMinute.Visibility = ViewStates.Gone;
                        edtCycleMinute.Text = "0";

                    }
                    else if (startTime == endTime)
                    {
                        radAlways.Checked = true;
                    }
                    else
                    {
                        radTimeInterval.Checked = true;
                    }

                    // The first two characters are read as the hour and the next two as the
                    // minute; for example "0930" splits into "09" and "30" before each part goes
                    // to FuncMath.Vali.
                    tpStartTime.Hour = FuncMath.Vali(startTime.Substring(0, 2));
                    tpStartTime.Minute = FuncMath.Vali(startTime.Substring(2, 2));
                    tpEndTime.Hour = FuncMath.Vali(endTime.Substring(0, 2));
                    tpEndTime.Minute = FuncMath.Vali(endTime.Substring(2, 2));

                    // Characters 0 to 6 map to Sunday through Saturday, and "1" turns that day on;
                    // for example "1000001" turns on only Sunday and Saturday.
                    if (strWeek.Length >= 7)
                    {
                        toggleSun.Checked = strWeek.Substring(0, 1) == "1" ? true : false;
                        toggleMon.Checked = strWeek.Substring(1, 1) == "1" ? true : false;
                        toggleTue.Checked = strWeek.Substring(2, 1) == "1" ? true : false;
                        toggleWed.Checked = strWeek.Substring(3, 1) == "1" ? true : false;
                        toggleThu.Checked = strWeek.Substring(4, 1) == "1" ? true : false;
                        toggleFri.Checked = strWeek.Substring(5, 1) == "1" ? true : false;
                        toggleSat.Checked = strWeek.Substring(6, 1) == "1" ? true : false;
                    }

                    // An empty target turns on all three recipient toggles. Otherwise each toggle
                    // is on only if its letter appears: "Y" for the delegate toggle, "M" for
                    // manager and "N" for user, so "YN" leaves only the manager toggle off.
                    if (mNodeAutoModeUnit.alarmTarget == "")
                    {
                        toggleDelegage.Checked = true;
                        toggleManager.Checked = true;
                        toggleUser.Checked = true;
                    }
                    else
                    {
                        toggleDelegage.Checked = mNodeAutoModeUnit.alarmTarget.IndexOf("Y") >= 0;
                        toggleManager.Checked = mNodeAutoModeUnit.alarmTarget.IndexOf("M") >= 0;
                        toggleUser.Checked = mNodeAutoModeUnit.alarmTarget.IndexOf("N") >= 0;
                    }
                        

                    // The all-days toggle is checked when any of the first seven day characters is
                    // "0", meaning at least one weekday is off.
                    if (strWeek.Substring(0, 7).IndexOf("0") >= 0)
                    {
                        toggleDayOfWeek.Checked = true;
                    }
                    else
                    {
                        toggleDayOfWeek.Checked = false;
                    }

                    // These switches are only ever set to true here, so a false value in the entry
                    // leaves the switch in whatever state it already had.
                    if (mNodeAutoModeUnit.isAlarm)
                    {
                        swAlarmUse.Checked = true;
                    }

                    if (mNodeAutoModeUnit.isSiren)
                    {
                        swSirenUse.Checked = true;
                    }

                    if (mNodeAutoModeUnit.manager == Const.eResult.Y.ToString())
                    {
                        swManagerUse.Checked = true;
                    }

                    if (mNodeAutoModeUnit.setup == Const.eResult.Y.ToString())
                    {
                        swSetupUse.Checked = true;
                    }

                    if (mNodeAutoModeUnit != null)
                    {
                        // Every group is checked, so if several share the entry's groupID the
                        // spinner ends on the last matching index.
                        for (int i = 0; i < BeanFactory.Current.listGroup.Count; i++)
                        {
                            if (BeanFactory.Current.listGroup[i].groupID == mNodeAutoModeUnit.groupID)
                            {
                                cboAlarmGroup.SetSelection(i);
                            }
                        }
                    }

                    // True means the form was filled from a stored entry. False means nothing was
                    // found, or an exception was logged part way through filling the form.
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }
        #endregion

        #region EVENT

        /// <summary>
        /// 이전화면으로 가기 위한 ButtonClick 이벤트
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a 30 ms vibration, then returns Ok to the caller even though nothing was
                // saved.
                FuncSystem.Vibrator(this, 30);
                
                SetResult(Android.App.Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion METHOD - EVENT

        #region METHOD - INTERFACE

        /// <summary>
        /// Both handlers satisfy the listener interfaces and take no action on RecyclerView item
        /// clicks.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
        }

        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
        }

        #endregion METHOD - INTERFACE

        #region EVENT - ALERT

        /// <summary>
        /// 스케쥴을 서버에 등록한다.
        /// </summary>
        private async void Dialog_OutControllerScheduleAdd(object senderAlert, DialogClickEventArgs args, List<NodeModeSetting> nodeModeSettings)
        {
            try
            {
                // The progress alert stays up until the activity finishes on success or
                // AlertProgressEnd runs on failure.
                FuncLog.AlertProgress(this, string.Format("{0} 설정을 등록 중입니다.", mModeClassifyName));

                bool isSuccess = false;
                // All three modes save the list the same way. Any other mode value skips saving,
                // so isSuccess stays false and the failure alert is shown.
                switch (mMode)
                {
                    case "ADD":
                        {
                            // Gateways with firmware type LORA_GW, GW_PC or NONE go through
                            // Set_Update_NewList, and all other firmware types go through
                            // Set_Update_List. Both calls run in Task.Run so the UI thread is not
                            // blocked.
                            if (this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                            {
                                isSuccess = await Task.Run(() =>
                                {
                                    return DMLAutoMode.Set_Update_NewList(nodeModeSettings);
                                });
                            }
                            else
                            {
                                isSuccess = await Task.Run(() =>
                                {
                                    return DMLAutoMode.Set_Update_List(nodeModeSettings);
                                });
                            }
                        }
                        break;
                    case "COPY":
                        {
                            if (this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                            {
                                isSuccess = await Task.Run(() =>
                                {
                                    return DMLAutoMode.Set_Update_NewList(nodeModeSettings);
                                });
                            }
                            else
                            {
                                isSuccess = await Task.Run(() =>
                                {
                                    return DMLAutoMode.Set_Update_List(nodeModeSettings);
                                });
                            }                         
                        }
                        break;
                    case "UPDATE":
                        {
                            if (this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || this.mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                            {
                                isSuccess = await Task.Run(() =>
                                {
                                    return DMLAutoMode.Set_Update_NewList(nodeModeSettings);
                                });
                            }
                            else
                            {
                                isSuccess = await Task.Run(() =>
                                {
                                    return DMLAutoMode.Set_Update_List(nodeModeSettings);
                                });
                            }                                                       
                        }
                        break;
                }

                // The reconnect command is sent whether or not the save worked, using the MAC
                // address of the first setting. An empty list throws here and ends in the catch
                // block.
                DMLGateway.CommandController(nodeModeSettings[0].macAddress, Const.eCMDPowerController.RECONNECT, 0, 0, "");
                // The four-second pause runs before the result is reported, so the toast or
                // failure alert appears only after the gateway has had that time.
                await Task.Delay(4000);

                if (isSuccess)
                {
                    FuncLog.ToastShort(this, string.Format("{0} 설정이 정상적으로 전달 되었습니다.", mModeClassifyName));

                    // Ok lets the calling screen know a schedule was registered before this
                    // activity closes.
                    SetResult(Android.App.Result.Ok);
                    Finish();
                }
                else
                {
                    FuncLog.AlertProgressEnd(string.Format("{0} 설정 등록 중입니다.", mModeClassifyName));
                    FuncLog.Alert(this, string.Format("{0} 설정을 등록하는데 실패하였습니다.", mModeClassifyName));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        
        private void Dialog_Close_Cancel(object senderAlert, DialogClickEventArgs args, InputMethodManager imm, EditText edtPassword)
        {
            // Closes the keyboard tied to the entry field's window and dismisses the shared
            // progress dialog.
            imm.HideSoftInputFromWindow(edtPassword.WindowToken, 0);
            mProgress.Dismiss();
        }

        private async void Dialog_DeviceRemove(object senderAlert, DialogClickEventArgs args, InputMethodManager imm, EditText edtPassword)
        {
            try
            {
                // The text is read before the keyboard is toggled, so it is the number exactly as
                // typed in the delete dialog.
                string strPhoneNumber = edtPassword.Text;
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);

                // FuncAuth.CheckPhoneLastNumber decides whether the typed digits are accepted; a
                // mismatch only shows an alert, and the dialog is not reopened.
                if (FuncAuth.CheckPhoneLastNumber(strPhoneNumber))
                {
                    mProgress.Show();

                    FuncLog.AlertProgressEnd(string.Format("{0} 설정을 삭제 중입니다.", mModeClassifyName));
                }
                else
                {
                    FuncLog.Alert(this, "전화번호가 틀립니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void PhoneNumberCancel(object senderAlert, DialogClickEventArgs args, InputMethodManager imm)
        {
            // Toggles the soft keyboard off after the delete dialog is cancelled.
            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
        }
        #endregion EVENT - ALERT

        private async void setSchedule()
        {
            try
            {
                // Without a gateway address the screen cannot register anything, so it closes
                // without showing a dialog.
                if (mMacAddress == string.Empty)
                {
                    Finish();
                    return;
                }
                else if (BeanFactory.Current.GetMyEvent(mEventKey).Count == 0)
                {
                    await FuncLog.AlertAsync(this, "알림", "등록 할 수 있는 보드가 존재하지 않습니다.");
                    Finish();
                    return;
                }

                FuncSystem.Vibrator(this, 30);

                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                EditText edtPassword = new EditText(this);

                // nm falls back to a new, empty setting when setEventSetting returns an empty
                // list, so the summary calls below always have an object to read.
                List<NodeModeSetting> nodeModeSettings = setEventSetting();
                NodeModeSetting nm = new NodeModeSetting();
                if (nodeModeSettings.Count > 0)
                {
                    nm = nodeModeSettings[0];
                }

                // A user without manager rights cannot go on when the first setting is flagged
                // isManager; the alert is awaited before the activity closes.
                if (!BeanFactory.User.UserAuth.Manager && nm != null && nm.isManager)
                {
                    await FuncLog.AlertAsync(this, "알림", "데이터를 관리 할 수 있는 권한이 없습니다..");
                    Finish();
                    return;
                }

                string strDayOfWeek = FuncStateString.DayOfWeekStringFromBinary(nm.dayOfWeekBin);
                string strTimeCycle = FuncStateString.StartEndTimeCycle(nm);
                string strEventUnitCondition = FuncStateString.EventUnitCondition(nm, mNodeUnitCondition.nodeUnit);
                // The action summary stays empty in this method, so it adds nothing to either
                // dialog message.
                string strEventUnitAction = string.Empty;

                switch (mMode)
                {
                    case "ADD":
                    case "UPDATE":
                    case "COPY":
                        {
                            // COPY uses the same "add" title as ADD, and only UPDATE gets the
                            // "change" title.
                            switch (mMode)
                            {
                                case "ADD":
                                    {
                                        builder.SetTitle(string.Format("{0} 설정 추가\r\n", mModeClassifyName));
                                    }
                                    break;
                                case "UPDATE":
                                    {
                                        builder.SetTitle(string.Format("{0} 설정 정보 변경\r\n", mModeClassifyName));
                                    }
                                    break;
                                case "COPY":
                                    {
                                        builder.SetTitle(string.Format("{0} 설정 추가\r\n", mModeClassifyName));
                                    }
                                    break;

                            }

                            builder.SetMessage(string.Format("\r\n{0} {1}\r\n{2} {3}\r\n\r\n{4} 설정을 등록 하시겠습니까?", strDayOfWeek, strTimeCycle, strEventUnitCondition, strEventUnitAction, mModeClassifyName));
                            // The lambda holds onto this exact list, so confirming saves the
                            // settings built above without rebuilding them.
                            builder.SetPositiveButton("확인", (senderAlert, args) => Dialog_OutControllerScheduleAdd(senderAlert, args, nodeModeSettings));
                            builder.SetNegativeButton("취소", (senderAlert, args) => Dialog_Close_Cancel(senderAlert, args, imm, edtPassword));
                            
                            Dialog dlg = builder.Create();
                            dlg.Show();
                        }
                        break;
                    // Deleting needs the user to type a phone number. The entry field is set up by
                    // FuncWidgets.PasswordPhoneNumber and becomes the dialog's content view.
                    case "DELETE":
                        {
                            builder.SetTitle(string.Format("{0} 설정 삭제\r\n", mModeClassifyName));
                            builder.SetMessage(string.Format("{0} {1}\r\n\r\n{2} {3}\r\n\r\n{4} 설정을 삭제 하시겠습니까?", strDayOfWeek, strTimeCycle, strEventUnitCondition, strEventUnitAction, mModeClassifyName));

                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            
                            builder.SetView(edtPassword);

                            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                            builder.SetPositiveButton("확인", (senderAlert, args) => Dialog_DeviceRemove(senderAlert, args, imm, edtPassword));
                            builder.SetNegativeButton("취소", (senderAlert, args) => PhoneNumberCancel(senderAlert, args, imm));

                            Dialog dlg = builder.Create();
                            dlg.Show();

                            // Focus and the forced keyboard are requested only after Show, once
                            // the field belongs to a displayed dialog window.
                            edtPassword.FocusableInTouchMode = true;
                            edtPassword.RequestFocus();
                            imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // Closes the shared progress dialog if an exception was thrown while the dialog
                // was being built.
                mProgress.Dismiss();
            }
        }
    }
}
