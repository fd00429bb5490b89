/*
 * Runs the screen that adds, updates or deletes one IR remote-control schedule for a device.
 * OnCreate reads the MAC address, create time and mode from the intent. getIRSchedule then loads
 * the schedule rows for that create time, fills the time picker, day toggles and comment from
 * them, and binds the rows to ScheduleIRDataAdapter. The adapter holds the same list object, so
 * rows removed or switched on or off in the list change what the save handler later reads. The
 * save icon opens a dialog that asks for a phone number check, and the confirm handler writes
 * through DMLSchedule and finishes with Result.Ok on success.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using Xamarin.Essentials;

namespace PelteLin.SubActivity.IR
{
    [Activity(Label = "ScheduleData", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScheduleData : Activity
    {
        /// <summary>
        /// Kept non-cancelable so it stays up while the confirm handlers call the schedule store;
        /// the handlers dismiss it themselves.
        /// </summary>
        private ProgressDialog mProgress = null;

        private RecyclerView mRecyclerView = null;
        /// <summary>
        /// Built in getIRSchedule only when rows were loaded, and given mListScheduleIRData itself
        /// rather than a copy.
        /// </summary>
        private ScheduleIRDataAdapter mScheduleIRDataAdapter = null;

        private ImageView mMenuLeft = null;
        private ImageView mMenuRight = null;
        private TextView mTxtTitle = null;

        /// <summary>
        /// Taken from the intent extras in OnCreate. mMacAddress is the device used for deletes and
        /// the gateway command, mCreateTime is the key of the schedule group being edited, and
        /// mMode selects both the title and the save path.
        /// </summary>
        private string mMacAddress = string.Empty;
        private string mCreateTime = string.Empty;
        private string mMode = string.Empty;
        /// <summary>
        /// Rows of this schedule, one per IR action. getIRSchedule replaces this list, then the
        /// adapter removes rows from it and the holder switches set scheduleUseFlag on its rows;
        /// the save handler stores only rows whose flag is set.
        /// </summary>
        private List<NodeScheduleIR> mListScheduleIRData = new List<NodeScheduleIR>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.schedule_ir_update);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                try
                {
                    // If the intent carries no extras bundle this throws, and the catch logs the
                    // trace and calls Finish.
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mCreateTime = Intent.Extras.GetString("create_time");
                    mMode = Intent.Extras.GetString("mode");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                    Finish();
                }

                mMenuLeft = FindViewById<ImageView>(Resource.Id.btn_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btn_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txt_detail_view_title);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_arrow_back_36);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_save_36);
                mTxtTitle.Text = "리모컨 스케줄 설정";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerview_list_ir_update);

                // The title follows mMode or an empty create time, while BtnMenuRight_Click picks
                // its path from mMode alone.
                if (mMode == Const.eMode.ADD.ToString() || mCreateTime == string.Empty)
                {
                    mTxtTitle.Text = "리모컨 스케줄 추가";
                    getIRSchedule();
                }
                else if (mMode == Const.eMode.UPDATE.ToString())
                {
                    mTxtTitle.Text = "리모컨 스케줄 수정";
                }
                else if (mMode == Const.eMode.DELETE.ToString())
                {
                    mTxtTitle.Text = "리모컨 스케줄 삭제";
                }

                // Loads the rows for mCreateTime and, when a row carries a create time, fills the
                // form from it, so an update or delete opens with the stored values.
                getIRSchedule();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this) == true)
                    Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // base.OnResume runs after the check in every case, even when Finish was called or the
            // check threw, as Android requires the base call from an override.
            base.OnResume();
        }

        /// <summary>
        /// Handles the save icon. The time, days and comment are read here when the icon is tapped,
        /// and the dialog's confirm handler uses these captured values, not the views as they are
        /// at confirm time.
        /// </summary>
        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            var gateBuilder = new AlertDialog.Builder(this);
            try
            {
                var imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
                EditText edtPassword = new EditText(this);

                // These views are looked up on each tap and hold what getIRSchedule loaded unless
                // the user changed them.
                TimePicker timePicker = FindViewById<TimePicker>(Resource.Id.timePicker);
                EditText txtComment = FindViewById<EditText>(Resource.Id.edt_comment_schedule_update);

                // The time is zero-padded as HHmm, as every reader takes it: 7 h 5 min becomes "0705".
                string actionTime = string.Format("{0:00}{1:00}", timePicker.Hour, timePicker.Minute);
                string comment = txtComment.Text;

                // Only ADD, UPDATE and DELETE match a case, the same strings OnCreate compares
                // against Const.eMode names; with any other mode the save icon does nothing.
                switch (mMode)
                {
                    case "ADD":
                    case "UPDATE":
                        ToggleButton tg_day_of_sun = FindViewById<ToggleButton>(Resource.Id.tg_day_of_sun_schedule_ir_update);
                        ToggleButton tg_day_of_mon = FindViewById<ToggleButton>(Resource.Id.tg_day_of_mon_schedule_ir_update);
                        ToggleButton tg_day_of_tue = FindViewById<ToggleButton>(Resource.Id.tg_day_of_tue_schedule_ir_update);
                        ToggleButton tg_day_of_wed = FindViewById<ToggleButton>(Resource.Id.tg_day_of_wed_schedule_ir_update);
                        ToggleButton tg_day_of_thu = FindViewById<ToggleButton>(Resource.Id.tg_day_of_thu_schedule_ir_update);
                        ToggleButton tg_day_of_fri = FindViewById<ToggleButton>(Resource.Id.tg_day_of_fri_schedule_ir_update);
                        ToggleButton tg_day_of_sat = FindViewById<ToggleButton>(Resource.Id.tg_day_of_sat_schedule_ir_update);
                        // Seven characters with Sunday first and 1 for an active day: Monday and
                        // Friday on gives "0100010". getIRSchedule reads the same positions back,
                        // so the two orders must stay in step.
                        string day_of_week = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                            (tg_day_of_sun.Checked == true ? 1 : 0),
                            (tg_day_of_mon.Checked == true ? 1 : 0),
                            (tg_day_of_tue.Checked == true ? 1 : 0),
                            (tg_day_of_wed.Checked == true ? 1 : 0),
                            (tg_day_of_thu.Checked == true ? 1 : 0),
                            (tg_day_of_fri.Checked == true ? 1 : 0),
                            (tg_day_of_sat.Checked == true ? 1 : 0)
                            );
                        // A readable form of the same days, used only in the confirmation message.
                        string sst = FuncStateString.DayOfWeekStringFromBinary(day_of_week);

                        // Checked before the dialog opens, so no prompt appears while offline.
                        if (FuncNetwork.isNetworkAvailable() == false)
                        {
                            FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                            return;
                        }

                        if (mMode == Const.eMode.ADD.ToString())
                            gateBuilder.SetTitle(string.Format("IR 스케줄 추가\r\n"));
                        else if (mMode == Const.eMode.UPDATE.ToString())
                            gateBuilder.SetTitle(string.Format("IR 스케줄 정보 변경\r\n"));
                        gateBuilder.SetMessage(string.Format("{0} {1} IR 실행", sst, actionTime));

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        gateBuilder.SetView(edtPassword);

                        // The keyboard is forced open before the dialog shows; ToggleSoftInput
                        // flips its state, so each dialog button toggles it again to close it.
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                        // Runs when the user confirms. The typed text must pass
                        // FuncAuth.CheckPhoneLastNumber; otherwise an alert is shown and nothing
                        // is stored.
                        gateBuilder.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            string enter = edtPassword.Text;

                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(enter) == true)
                            {
                                bool ok = false;
                                mProgress.Show();

                                // An update is done as add-then-delete. mCreateTime keeps the old
                                // create time, so the old schedule is removed only after the new
                                // one is fully stored.
                                // A fresh create time is generated once, so every row added below
                                // shares it. That shared value is the key later used to load or
                                // delete this schedule as a group.
                                string newCreateTime = FuncDateTime.DateTimeNow();

                                // Only rows whose switch is on are stored. If none are on, ok
                                // stays false and the failure alert below is shown. On an update,
                                // the old schedule is then left in place.
                                foreach (NodeScheduleIR row in mListScheduleIRData)
                                {
                                    if (row.scheduleUseFlag == true)
                                    {
                                        // Each row keeps its own MAC address, sequence, code and
                                        // number, while days, time and comment are the same for
                                        // all. The loop stops at the first failure, so rows added
                                        // before it stay stored and, on UPDATE, the old schedule
                                        // is kept as well.
                                        ok = DMLSchedule.AddIR(newCreateTime, row.MacAddress, row.ir_seq, row.ir_code, day_of_week, actionTime, row.ir_num, 1, comment);
                                        if (ok == false)
                                        {
                                            FuncLog.Alert(this, "IR 스케줄이 등록하는데 실패하였습니다.");
                                            mProgress.Dismiss();
                                            return;
                                        }
                                    }
                                }

                                if (ok == true && mMode == Const.eMode.UPDATE.ToString())
                                {
                                    // The old group is found by the intent's MAC address and the
                                    // create time the screen opened with, never by newCreateTime.
                                    // If this fails, the newly added rows remain alongside the old
                                    // ones.
                                    ok = DMLSchedule.DeleteIR(mMacAddress, mCreateTime);
                                    if (ok == false)
                                    {
                                        FuncLog.Alert(this, "기존 IR 스케줄을 삭제하는데 실패하였습니다.");
                                        mProgress.Dismiss();
                                        return;
                                    }
                                }

                                mProgress.Dismiss();
                                if (ok == true)
                                {
                                    FuncLog.ToastShort(this, "IR 스케줄이 정상적으로 등록 되었습니다.");
                                    SetResult(Result.Ok);
                                    Finish();
                                } else
                                {
                                    FuncLog.Alert(this, "IR 스케줄이 정상적으로 등록 되지 않았습니다.");
                                }
                                mProgress.Dismiss();
                            }
                            else
                            {
                                FuncLog.Alert(this, "전화번호가 틀립니다.");
                            }
                        });
                        // Cancel only closes the keyboard; the dialog closes on its own and no
                        // data changes.
                        gateBuilder.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                        });

                        Dialog gateDialog = gateBuilder.Create();
                        gateDialog.Show();

                        // Focus is requested after Show, once the field sits in the dialog window,
                        // so ShowSoftInput has a focused view to open the keyboard for.
                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);
                        break;

                    case "DELETE":
                        gateBuilder.SetTitle(string.Format("IR 스케줄 삭제\r\n"));
                        // The delete message names only the time picker value, which getIRSchedule
                        // set from the stored row.
                        gateBuilder.SetMessage(string.Format("{0} 의 스케줄을 삭제하시겠습니까?", actionTime));

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        gateBuilder.SetView(edtPassword);

                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                        gateBuilder.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            string enter = edtPassword.Text;

                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(enter) == true)
                            {
                                bool ok = false;
                                mProgress.Show();

                                // The whole group is deleted by MAC address and the create time
                                // from the intent; the flagged rows in the list play no part.
                                // After a successful delete the gateway gets the IR_SCHEDULE
                                // command with 0, and only when that also succeeds does the screen
                                // finish with Result.Ok.
                                ok = DMLSchedule.DeleteIR(mMacAddress, mCreateTime);
                                if (ok == true)
                                {
                                    if (ok == true)
                                    {
                                        if (DMLGateway.CommandController(mMacAddress, Const.eCMDPowerController.IR_SCHEDULE, 0) == true)
                                        {
                                            FuncLog.ToastShort(this, "IR 스케줄이 정상적으로 삭제 되었습니다.");
                                            SetResult(Result.Ok);
                                            Finish();
                                        }
                                        else
                                        {
                                            FuncLog.Alert(this, "IR 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                        }
                                    }
                                    else
                                    {
                                        FuncLog.Alert(this, "IR 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                    }
                                }
                                mProgress.Dismiss();
                            }
                            else
                            {
                                FuncLog.Alert(this, "전화번호가 틀립니다.");
                            }
                        });
                        gateBuilder.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                        });

                        Dialog dialogDel = gateBuilder.Create();
                        dialogDel.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Returns Result.Ok just as a save does, so the caller sees the same result when the user
        /// leaves without saving.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            // The result is set before Finish, which is when it is taken for the caller.
            try
            {
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }

        /// <summary>
        /// Loads the rows for mCreateTime, copies the schedule's time, days and comment into the
        /// form, and binds the rows to the list. Returns true only when at least one row came back;
        /// on an empty list or an exception the adapter is not set and it returns false.
        /// </summary>
        private bool getIRSchedule()
        {
            try
            {
                // The list returned here replaces the field and is the same object handed to the
                // adapter below.
                mListScheduleIRData = DMLSchedule.GetIRScheduleDataList(BeanFactory.Current.nodeStore.store_id, mCreateTime);
                if (mListScheduleIRData.Count > 0)
                {
                    NodeScheduleIR row = new NodeScheduleIR();
                    // The loop keeps the last row whose CreateTime is not empty, and the form is
                    // filled from that row alone.
                    foreach (NodeScheduleIR data in mListScheduleIRData)
                    {
                        if (data.CreateTime != "")
                            row = data;
                    }
                    if (row.CreateTime != string.Empty)
                    {
                        string day_of_week = row.DayOfWeek.ToString();
                        string action_time = row.ActionTime.ToString();

                        var timePicker = FindViewById<TimePicker>(Resource.Id.timePicker);
                        // ActionTime is read as HHmm: "0705" is split into "07" for the hour and
                        // "05" for the minute, each passed through FuncMath.Vali. Text shorter
                        // than four characters makes Substring throw; the catch below takes it,
                        // and the list is then not bound.
                        timePicker.Hour = FuncMath.Vali(action_time.Substring(0, 2));
                        timePicker.Minute = FuncMath.Vali(action_time.Substring(2, 2));

                        var tg_day_of_mon = FindViewById<ToggleButton>(Resource.Id.tg_day_of_mon_schedule_ir_update);
                        var tg_day_of_sun = FindViewById<ToggleButton>(Resource.Id.tg_day_of_sun_schedule_ir_update);
                        var tg_day_of_tue = FindViewById<ToggleButton>(Resource.Id.tg_day_of_tue_schedule_ir_update);
                        var tg_day_of_wed = FindViewById<ToggleButton>(Resource.Id.tg_day_of_wed_schedule_ir_update);
                        var tg_day_of_thu = FindViewById<ToggleButton>(Resource.Id.tg_day_of_thu_schedule_ir_update);
                        var tg_day_of_fri = FindViewById<ToggleButton>(Resource.Id.tg_day_of_fri_schedule_ir_update);
                        var tg_day_of_sat = FindViewById<ToggleButton>(Resource.Id.tg_day_of_sat_schedule_ir_update);
                        // Day strings shorter than seven characters leave the toggles as they
                        // were. Position 0 is Sunday, matching the order built in
                        // BtnMenuRight_Click.
                        if (day_of_week.Length >= 7)
                        {
                            tg_day_of_sun.Checked = (day_of_week.Substring(0, 1) == "1" ? true : false);
                            tg_day_of_mon.Checked = (day_of_week.Substring(1, 1) == "1" ? true : false);
                            tg_day_of_tue.Checked = (day_of_week.Substring(2, 1) == "1" ? true : false);
                            tg_day_of_wed.Checked = (day_of_week.Substring(3, 1) == "1" ? true : false);
                            tg_day_of_thu.Checked = (day_of_week.Substring(4, 1) == "1" ? true : false);
                            tg_day_of_fri.Checked = (day_of_week.Substring(5, 1) == "1" ? true : false);
                            tg_day_of_sat.Checked = (day_of_week.Substring(6, 1) == "1" ? true : false);
                        }

                        var txtComment = FindViewById<EditText>(Resource.Id.edt_comment_schedule_update);
                        txtComment.Text = row.Comment;
                    }

                    // One column of vertically stacked cards.
                    StaggeredGridLayoutManager layoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                    mRecyclerView.SetLayoutManager(layoutManager);

                    // The adapter gets this same list, which the save handler later walks.
                    mScheduleIRDataAdapter = new ScheduleIRDataAdapter(mListScheduleIRData, this);
                    mRecyclerView.SetAdapter(mScheduleIRDataAdapter);

                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
    }
}
