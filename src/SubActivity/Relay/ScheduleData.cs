/*
 * OnCreate reads the mode, controller MAC address and schedule create time from the intent, then
 * fills the relay list either straight away (UPDATE) or each time a controller is picked (ADD).
 * The save button reads the time picker, the weekday toggles and the shared relay list, asks for
 * phone-number digits in a dialog, and only after they pass calls DMLSchedule.
 * mListScheduleRelayData is the one list both this activity and ScheduleRelayDataAdapter2 work on,
 * so toggles in the list change what the save step sends.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Relay
{
    /// <summary>
    /// Edits one relay power schedule: controller, time, weekdays, each relay's action (not used /
    /// on / off) and comment. ADD stores a new schedule; UPDATE sends only what RELAY_UPDATE takes
    /// (the comment), so the other fields are shown but locked.
    /// </summary>
    [Activity(Label = "ScheduleData", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScheduleData : Activity
    {
        /// <summary>
        /// Not cancelable, so the user cannot dismiss it while a DMLSchedule call is running inside
        /// the OK handler.
        /// </summary>
        private ProgressDialog mProgress = null;

        private RecyclerView mRecyclerView = null;
        private ScheduleRelayDataAdapter2 mScheduleRelayDataAdapter = null;
        private Spinner cboGateway = null;

        private ImageView mMenuLeft = null;
        private ImageView mMenuRight = null;
        private TextView mTxtTitle = null;

        private string mMacAddress = string.Empty;
        private string mCreateTime = string.Empty;
        private string mMode = string.Empty;
        /// <summary>
        /// Copied from the loaded row's registerMode in UPDATE mode and sent back unchanged as "Y"
        /// or "N".
        /// </summary>
        private bool mRegisterMode = false;
        /// <summary>
        /// Public because the adapter reads it to enable or disable every relay toggle; UPDATE sets
        /// it false before the list is loaded.
        /// </summary>
        public bool mEditRelay = true;
        /// <summary>
        /// Replaced by a new list on every load, and a new adapter is made over that same instance
        /// each time.
        /// </summary>
        private List<NodeScheduleRelay> mListScheduleRelayData = new List<NodeScheduleRelay>();

        // 일 ~ 토
        private static readonly int[] mDayIds = { Resource.Id.tg_day_of_sun_schedule_relay_update, Resource.Id.tg_day_of_mon_schedule_relay_update, Resource.Id.tg_day_of_tue_schedule_relay_update,
            Resource.Id.tg_day_of_wed_schedule_relay_update, Resource.Id.tg_day_of_thu_schedule_relay_update, Resource.Id.tg_day_of_fri_schedule_relay_update, Resource.Id.tg_day_of_sat_schedule_relay_update };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.schedule_relay_update);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                try
                {
                    // If Extras is missing the call throws before any field is set, so all three
                    // keep string.Empty and mMode falls to the ADD branch below while the activity
                    // finishes.
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mCreateTime = Intent.Extras.GetString("create_time");
                    mMode = Intent.Extras.GetString("mode");
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                    Finish();
                }

                mMenuLeft = FindViewById<ImageView>(Resource.Id.btn_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btn_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txt_detail_view_title);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_arrow_back_36);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_save_36);

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerview_list_relay_update);
                // A staggered grid with one column behaves as a plain vertical list of relay
                // cards.
                mRecyclerView.SetLayoutManager(new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical));
                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);

                // The mode extra is compared with the enum's name, so the caller must pass exactly
                // "UPDATE" for edit mode.
                if (mMode == Const.eMode.UPDATE.ToString())
                {
                    mTxtTitle.Text = "전원 스케줄 수정";
                    mEditRelay = false;
                    // The controller is fixed by the stored schedule, so the picker is hidden
                    // rather than locked.
                    cboGateway.Visibility = ViewStates.Gone;
                    getRelaySchedule();
                }
                else
                {
                    // A new schedule belongs to one controller; its relays are listed once it is picked.
                    mTxtTitle.Text = "전원 스케줄 추가";
                    List<NodeGateway> nodeGateways = DMLGateway.GetList();
                    // With no controllers the spinner gets no items and no relays are listed.
                    if (nodeGateways != null && nodeGateways.Count > 0)
                        FuncControl.Spinner<NodeGateway>.ListValue(nodeGateways, ref cboGateway, this, 0, Const.eAlignH.Left);
                    // Attached after the spinner is filled; Android reports the initial selection
                    // once the spinner is laid out, so the first controller's relays load without
                    // a tap.
                    cboGateway.ItemSelected += CboGateway_ItemSelected;
                }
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
            base.OnResume();
        }

        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // This MAC address is both the key for listing relays and the controller the new
                // schedule is stored under.
                mMacAddress = ((NodeGateway)((Spinner)sender).SelectedItem).mac_address;
                getRelaySchedule();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            var gateBuilder = new AlertDialog.Builder(this);
            try
            {
                // Used to force the soft keyboard up for the digits field and to hide it again
                // from either dialog button.
                var imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
                EditText edtPassword = new EditText(this);

                // Time, days, relays and comment are captured here, when save is tapped; the OK
                // handler uses these captured strings.
                TimePicker timePicker = FindViewById<TimePicker>(Resource.Id.timePicker);
                EditText txtComment = FindViewById<EditText>(Resource.Id.edt_comment_schedule_update);

                // HHmm, as every reader of action_time takes it: 7 h 5 min becomes "0705".
                string actionTime = string.Format("{0:00}{1:00}", timePicker.Hour, timePicker.Minute);
                string comment = txtComment.Text;

                // One character per weekday from Sunday to Saturday, '1' for selected.
                string day_of_week = string.Empty;
                // Appending the int adds one digit, e.g. Monday and Friday checked gives
                // "0100010".
                foreach (int dayId in mDayIds)
                    day_of_week += (FindViewById<ToggleButton>(dayId).Checked == true ? 1 : 0);
                // Readable weekday text, used only in the confirmation message.
                string sst = FuncStateString.DayOfWeekStringFromBinary(day_of_week);

                // The relays in use ("1,3") and the state each is switched to, one character each ("10").
                string relayNums = string.Empty;
                string relayState = string.Empty;
                // Order follows the list, so the nth digit of relayState belongs to the nth number
                // in relayNums.
                foreach (NodeScheduleRelay row in mListScheduleRelayData)
                {
                    if (row.ScheduleRelayUseFlag == true)
                    {
                        relayNums += (relayNums == string.Empty ? "" : ",") + row.RelaySeq;
                        relayState += (row.PowerMode == true ? 1 : 0);
                    }
                }

                // Checked before the dialog is built; on failure only the alert is shown.
                if (FuncNetwork.isNetworkAvailable() == false)
                {
                    FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                if (mMode == Const.eMode.UPDATE.ToString())
                    gateBuilder.SetTitle("전원 스케줄 정보 변경\r\n");
                else
                    gateBuilder.SetTitle("전원 스케줄 추가\r\n");
                // For 7 h 5 min the message reads the weekday text followed by "07:05".
                gateBuilder.SetMessage(string.Format("{0} {1:00}:{2:00} 전원", sst, timePicker.Hour, timePicker.Minute));

                FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                gateBuilder.SetView(edtPassword);

                // This toggle shows the keyboard; each dialog button toggles it again to hide it.
                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                gateBuilder.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    string enter = edtPassword.Text;

                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);

                    // Nothing is sent unless the digits pass the phone-number check.
                    if (FuncAuth.CheckPhoneLastNumber(enter) == true)
                    {
                        bool ok = false;
                        mProgress.Show();

                        // UPDATE sends only the create time, register mode and comment, so the
                        // locked time, days and relays are not sent.
                        if (mMode == Const.eMode.UPDATE.ToString())
                            ok = DMLSchedule.UpdateRelay(mCreateTime, mRegisterMode ? "Y" : "N", comment);
                        // A schedule with no relay in use is not stored, and the failure alert shows.
                        else if (relayNums != string.Empty)
                            ok = DMLSchedule.AddRelay(FuncDateTime.DateTimeNow(), mMacAddress, relayState, "N", actionTime, relayNums, day_of_week, comment);

                        // Dismissed before the result is shown, on both success and failure.
                        mProgress.Dismiss();
                        if (ok == true)
                        {
                            FuncLog.ToastShort(this, "차단기 스케줄이 정상적으로 등록 되었습니다.");
                            // Returns Ok to the starting activity and closes only on success; on
                            // failure the form stays open for another try.
                            SetResult(Result.Ok);
                            Finish();
                        }
                        else
                        {
                            FuncLog.Alert(this, "차단기 스케줄이 정상적으로 등록 되지 않았습니다.");
                        }
                    }
                    else
                    {
                        // Wrong digits send nothing; the user must tap save again to get a new
                        // dialog.
                        FuncLog.Alert(this, "전화번호가 틀립니다.");
                    }
                });
                gateBuilder.SetNegativeButton("취소", (senderAlert, args) =>
                {
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                });

                Dialog gateDialog = gateBuilder.Create();
                gateDialog.Show();

                // Focus and the forced keyboard are requested after Show, once the field is
                // attached to the visible dialog.
                edtPassword.FocusableInTouchMode = true;
                edtPassword.RequestFocus();
                imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            try
            {
                // Going back also returns Ok, the same result as a successful save.
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }

        /// <summary>
        /// ADD lists the picked controller's relays, all "not used"; UPDATE loads the schedule (one
        /// row per relay of its controller) and fills the form from its first row. The adapter gets
        /// this same list, so the toggles change what the save handler reads.
        /// </summary>
        private bool getRelaySchedule()
        {
            try
            {
                // UPDATE looks the schedule up by store and create time; ADD lists the relays of
                // the controller picked last.
                if (mMode == Const.eMode.UPDATE.ToString())
                    mListScheduleRelayData = DMLSchedule.GetRelayScheduleDataList(BeanFactory.Current.nodeStore.store_id, mCreateTime);
                else
                    mListScheduleRelayData = DMLSchedule.GetRelayDataListNew(mMacAddress);

                // The count check keeps the form from indexing an empty result; with no rows the
                // form keeps its defaults.
                if (mMode == Const.eMode.UPDATE.ToString() && mListScheduleRelayData.Count > 0)
                {
                    NodeScheduleRelay row = mListScheduleRelayData[0];

                    var timePicker = FindViewById<TimePicker>(Resource.Id.timePicker);
                    // ActionTime is HHmm, e.g. "0705" gives hour 7 and minute 5; a value shorter
                    // than four characters throws, is logged below, and no adapter is set.
                    timePicker.Hour = FuncMath.Vali(row.ActionTime.Substring(0, 2));
                    timePicker.Minute = FuncMath.Vali(row.ActionTime.Substring(2, 2));
                    timePicker.Enabled = false;
                    for (int i = 0; i < mDayIds.Length; i++)
                    {
                        var tg_day = FindViewById<ToggleButton>(mDayIds[i]);
                        // The length check leaves later days unchecked when the stored string is
                        // short, e.g. "01" checks only Monday.
                        tg_day.Checked = (row.DayOfWeek.Length > i && row.DayOfWeek.Substring(i, 1) == "1");
                        tg_day.Enabled = false;
                    }

                    FindViewById<EditText>(Resource.Id.edt_comment_schedule_update).Text = row.Comment;
                    mRegisterMode = row.registerMode;
                }

                // A new adapter over the new list, so picking another controller replaces the
                // cards shown.
                mScheduleRelayDataAdapter = new ScheduleRelayDataAdapter2(mListScheduleRelayData, this);
                mRecyclerView.SetAdapter(mScheduleRelayDataAdapter);

                // True only when at least one relay row was loaded.
                return mListScheduleRelayData.Count > 0;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only after an exception, which may leave the previous adapter and list in
            // place.
            return false;
        }
    }
}
