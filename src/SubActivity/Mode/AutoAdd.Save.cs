/*
 * Handles the right menu button of the automatic-mode editing screen: it closes at once in INFO
 * mode, stops with an alert when there is no gateway or the user lacks manager rights for a
 * manager-only entry, and otherwise shows a confirmation dialog chosen by mMode. For ADD, UPDATE
 * and COPY it first checks per-gateway limits against the cached BeanFactory.Current.listMode,
 * then on confirmation sends mNodeAutoModeUnit through REST.DMLAutoMode, choosing the _New or
 * older call by the gateway firmware type, sends a reconnect command and finishes with Result.Ok
 * on success. For DELETE it asks for a phone-number check in a password field. Everything works on
 * the activity fields mMode, mNodeGateway, mNodeAutoModeUnit, mNodeUnitCondition, mNodeUnitAction
 * and mProgress, and setEventSetting is called before the summary strings are read from them.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Runtime;
using Android.Views.InputMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using PelteLin.Common;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, Simple.IOnLongClickListener, Simple.IOnClickListener
    {
        #region Button Action =======================================================
        /// <summary>
        /// As an async void handler, exceptions from the awaited alerts land in the catch below,
        /// but the dialog button lambdas run later on click, outside this try block.
        /// </summary>
        private async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                //모니터링 모드일 경우 바로 종료
                if (mMode == Const.eMode.INFO.ToString())
                {
                    // Monitoring mode only views data, so the activity closes without setting a
                    // result, leaving the caller with Android's default canceled result.
                    this.Finish();
                    return;
                }

                //보드가 없는 경우
                if (mNodeGateway == null)
                {
                    // The alert is awaited so the user sees the message before the activity
                    // closes.
                    await FuncLog.AlertAsync(this, "알림", "등록 할 수 있는 보드가 존재하지 않습니다.");
                    this.Finish();
                }
                //설정 관리자 정보가 현재 유저와 일치 하지 않는 경우 에러
                else if (BeanFactory.User.UserAuth.Manager == false && mNodeAutoModeUnit != null && mNodeAutoModeUnit.isManager == true)
                {
                    // Reached only when a non-manager user opens an entry flagged isManager; a
                    // null mNodeAutoModeUnit does not trigger this branch.
                    await FuncLog.AlertAsync(this, "알림", "데이터를 관리 할 수 있는 권한이 없습니다..");
                    this.Finish();
                }
                else
                {
                    // Short 30 ms vibration as touch feedback before the dialog appears.
                    FuncSystem.Vibrator(this, 30);

                    var builder = new Android.App.AlertDialog.Builder(this);

                    InputMethodManager imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                    // Created for both paths: DELETE places it in the dialog, while the add/update
                    // cancel handler uses its WindowToken to hide the keyboard.
                    EditText edtPassword = new EditText(this);

                    setEventSetting();

                    // These strings build both the dialog message and, on confirmation, the stored
                    // comment of the unit.
                    string dayOfWeekStr = FuncStateString.DayOfWeekStringFromBinary(mNodeAutoModeUnit.dayOfWeekBin);
                    string timerWhen = FuncStateString.StartEndTimeCycle(mNodeAutoModeUnit);
                    string eventCondition = FuncStateString.EventUnitCondition(mNodeAutoModeUnit, mNodeUnitCondition.nodeUnit);
                    // Stays empty when no action unit is selected, so the summary then ends with
                    // the condition text.
                    string eventAction = string.Empty;
                    if (mNodeAutoModeUnit != null && mNodeUnitAction != null)
                    {
                        eventAction = FuncStateString.EventUnitAction(mNodeAutoModeUnit, mNodeUnitAction.nodeUnit);
                    }

                    switch (mMode)
                    {
                        case "ADD":
                        case "UPDATE":
                        case "COPY":
                            {
                                // Counts only entries on the same gateway MAC; in UPDATE the
                                // edited entry is included, which is why every limit below applies
                                // only to ADD and COPY.
                                List<Models.NodeModeSetting> listMode = BeanFactory.Current.listMode.Where(n => n.macAddress == mNodeAutoModeUnit.macAddress).ToList();

                                // Limits by firmware: LORA_GW and NONE allow 200 entries and 16 IR
                                // codes, GW_PC checks 200 entries and 16 IR codes, any other
                                // firmware allows 32 entries and 8 IR codes.
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    if ((mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString()) && listMode.Count >= 200)
                                    {
                                        // Returning here leaves the screen open with the user's
                                        // input intact.
                                        FuncLog.ToastShort(this, string.Format("{0} 등록은 Gateway당 최대 200개까지만 가능합니다.", mModeClassifyName));
                                        return;
                                    }

                                    //IR 제한
                                    if ((mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString()) && mNodeAutoModeUnit.eActionType == Const.eScheduleActionType.IR && listMode.Where(n => n.eActionType == Const.eScheduleActionType.IR).GroupBy(n => n.actionNum).Count() >= 16)
                                    {
                                        // IR entries are counted by distinct actionNum: entries
                                        // with actionNum 1, 1 and 3 count as two, so schedules
                                        // reusing one IR code share a slot. The check runs only
                                        // when the new unit is itself an IR action.
                                        FuncLog.ToastShort(this, "IR 등록은 Gateway당 최대 16개까지만 가능합니다.");
                                        return;
                                    }
                                }
                                else if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC)
                                {
                                    if ((mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString()) && listMode.Count >= 200)
                                    {
                                        FuncLog.ToastShort(this, string.Format("{0} 등록은 Gateway당 최대 500개까지만 가능합니다.", mModeClassifyName));
                                        return;
                                    }

                                    //IR 제한
                                    if ((mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString()) && mNodeAutoModeUnit.eActionType == Const.eScheduleActionType.IR && listMode.Where(n => n.eActionType == Const.eScheduleActionType.IR).GroupBy(n => n.actionNum).Count() >= 16)
                                    {
                                        FuncLog.ToastShort(this, "IR 등록은 Gateway당 최대 16개까지만 가능합니다.");
                                        return;
                                    }
                                }
                                else
                                {
                                    if ((mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString()) && listMode.Count >= 32)
                                    {
                                        FuncLog.ToastShort(this, string.Format("{0} 등록은 Gateway당 최대 32개까지만 가능합니다.", mModeClassifyName));
                                        return;
                                    }

                                    //IR 제한
                                    if ((mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString()) && mNodeAutoModeUnit.eActionType == Const.eScheduleActionType.IR && listMode.Where(n => n.eActionType == Const.eScheduleActionType.IR).GroupBy(n => n.actionNum).Count() >= 8)
                                    {
                                        FuncLog.ToastShort(this, "IR 등록은 Gateway당 최대 8개까지만 가능합니다.");
                                        return;
                                    }
                                }

                                // ADD and COPY use the same "add" title; only UPDATE shows the
                                // "change" title.
                                switch (mMode)
                                {
                                    case "ADD":
                                        builder.SetTitle(string.Format("{0} 설정 추가\r\n", mModeClassifyName));
                                        break;

                                    case "UPDATE":
                                        builder.SetTitle(string.Format("{0} 설정 정보 변경\r\n", mModeClassifyName));
                                        break;

                                    case "COPY":
                                        builder.SetTitle(string.Format("{0} 설정 추가\r\n", mModeClassifyName));
                                        break;
                                }

                                // Layout: days and time on one line, condition and action on the
                                // next, then the question with the mode name.
                                builder.SetMessage(string.Format("\r\n{0} {1}\r\n{2} {3}\r\n\r\n{4} 설정을 등록 하시겠습니까?", dayOfWeekStr, timerWhen, eventCondition, eventAction, mModeClassifyName));
                                builder.SetPositiveButton("확인", async (senderAlert, args) =>
                                {
                                    // Stays false if mMode matches none of the cases below, which
                                    // leads to the failure branch.
                                    bool isResult = false;
                                    FuncLog.AlertProgress(this, string.Format("{0} 설정을 등록 중입니다.", mModeClassifyName));

                                    // The comment is rebuilt from the current summary on every
                                    // save.
                                    mNodeAutoModeUnit.comment = string.Format("{0} {1} {2} {3}", dayOfWeekStr, timerWhen, eventCondition, eventAction);
                                    // Only an exact empty string is filled in; a null actionName
                                    // is left as it is.
                                    if (mNodeAutoModeUnit.actionName == string.Empty)
                                    {
                                        mNodeAutoModeUnit.actionName = string.Format("{0}", eventAction);
                                    }

                                    if (mMode == Const.eMode.ADD.ToString() || mMode == Const.eMode.COPY.ToString())
                                    {
                                        // New and copied entries get a fresh key from the current
                                        // Unix time in seconds; UPDATE keeps the existing key.
                                        mNodeAutoModeUnit.eventKey = FuncDateTime.DateTimeToUnixTimeStampSecond(DateTime.Now).ToString();
                                    }

                                    switch (mMode)
                                    {
                                        case "ADD":
                                            // LORA_GW, GW_PC and NONE gateways use Add_New, all
                                            // others use Add; Task.Run moves the REST call off the
                                            // UI thread and the await returns to it for the UI
                                            // calls below.
                                            if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW 
                                                || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC 
                                                || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                            {
                                                isResult = await Task.Run(() => REST.DMLAutoMode.Add_New(mNodeAutoModeUnit));
                                            }
                                            else
                                            {
                                                isResult = await Task.Run(() => REST.DMLAutoMode.Add(mNodeAutoModeUnit));
                                            }
                                            break;

                                        // Same path as ADD: a copy is saved as a new entry with
                                        // the key set above.
                                        case "COPY":
                                            if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW 
                                                || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC 
                                                || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                            {
                                                isResult = await Task.Run(() => REST.DMLAutoMode.Add_New(mNodeAutoModeUnit));
                                            }
                                            else
                                            {
                                                isResult = await Task.Run(() => REST.DMLAutoMode.Add(mNodeAutoModeUnit));
                                            }
                                            break;

                                        // Update_New and Update follow the same firmware split as
                                        // the add calls.
                                        case "UPDATE":
                                            if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW 
                                                || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC 
                                                || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                            {
                                                isResult = await Task.Run(() => REST.DMLAutoMode.Update_New(mNodeAutoModeUnit));
                                            }
                                            else
                                            {
                                                isResult = await Task.Run(() => REST.DMLAutoMode.Update(mNodeAutoModeUnit));
                                            }
                                            break;
                                    }

                                    // The reconnect command is sent whatever isResult is, and its
                                    // return value is not checked.
                                    REST.DMLGateway.CommandController(mNodeAutoModeUnit.macAddress, Const.eCMDPowerController.RECONNECT);

                                    // Fixed 4-second wait while the progress alert stays up,
                                    // before the result is reported.
                                    await Task.Delay(4000);

                                    if (isResult == true)
                                    {
                                        FuncLog.ToastShort(this, string.Format("{0} 설정이 정상적으로 전달 되었습니다.", mModeClassifyName));
                                        // Result.Ok is reported to the calling activity only on
                                        // success.
                                        this.SetResult(Result.Ok);
                                        this.Finish();
                                    }
                                    else
                                    {
                                        // On failure the progress alert is ended and the activity
                                        // stays open, so the user can retry with the same
                                        // settings.
                                        FuncLog.AlertProgressEnd(string.Format("{0} 설정 등록 중입니다.", mModeClassifyName));
                                        FuncLog.Alert(this, string.Format("{0} 설정을 등록하는데 실패하였습니다.", mModeClassifyName));
                                    }
                                });
                                builder.SetNegativeButton("취소", (senderAlert, args) =>
                                {
                                    // Hides any keyboard and dismisses mProgress when the user
                                    // backs out of saving.
                                    imm.HideSoftInputFromWindow(edtPassword.WindowToken, 0);
                                    mProgress.Dismiss();
                                });

                                Dialog dialog = builder.Create();
                                dialog.Show();
                            }
                            break;

                        case "DELETE":
                            {
                                builder.SetTitle(string.Format("{0} 설정 삭제\r\n", mModeClassifyName));
                                builder.SetMessage(string.Format("{0} {1}\r\n\r\n{2} {3}\r\n\r\n{4} 설정을 삭제 하시겠습니까?", dayOfWeekStr, timerWhen, eventCondition, eventAction, mModeClassifyName));
                                // Configures the field by ref for phone-number password entry
                                // before it becomes the dialog view.
                                FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                                builder.SetView(edtPassword);

                                // Forces the keyboard open so the number can be typed immediately.
                                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                                builder.SetPositiveButton("확인", async (senderAlert, args) =>
                                {
                                    // Read before the keyboard toggle so the typed text is
                                    // captured.
                                    string passWordInput = edtPassword.Text;

                                    imm.ToggleSoftInput(ShowFlags.Implicit, 0);

                                    // FuncAuth.CheckPhoneLastNumber decides whether the input is
                                    // accepted; only then is mProgress shown and the progress
                                    // alert ended.
                                    if (FuncAuth.CheckPhoneLastNumber(passWordInput) == true)
                                    {
                                        mProgress.Show();

                                        FuncLog.AlertProgressEnd(string.Format("{0} 설정을 삭제 중입니다.", mModeClassifyName));
                                    }
                                    else
                                    {
                                        // A wrong number only shows an alert; the dialog has
                                        // already closed, so the user must press the button again.
                                        FuncLog.Alert(this, "전화번호가 틀립니다.");
                                    }
                                });

                                builder.SetNegativeButton("취소", (senderAlert, args) =>
                                {
                                    // Toggles the keyboard that was forced open for the password
                                    // field.
                                    imm.ToggleSoftInput(ShowFlags.Implicit, 0);
                                });

                                Dialog dialog = builder.Create();
                                dialog.Show();

                                // Focus is requested after Show so the field is attached to the
                                // dialog window, then the keyboard is shown for it.
                                edtPassword.FocusableInTouchMode = true;
                                edtPassword.RequestFocus();

                                imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and dismisses mProgress so no progress dialog is left on
                // screen after a failure in this handler.
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }
        #endregion
    }
}
