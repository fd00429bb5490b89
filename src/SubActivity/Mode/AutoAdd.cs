/*
 * Drives a form for adding, copying, changing, deleting or viewing an automatic-action or
 * phone-alert setting for a gateway. OnCreate loads the layout and posts Init to the main thread.
 * Init reads the intent extras, checks the server, binds every view and handler, and shapes the
 * form by mode classification, mode and user rights before it fills the spinners. After that, the
 * event handlers keep the form and the shared models in step: the cycle controls rewrite the cycle
 * comment, the keep fields write bounded numbers into mNodeUnitAction, and the alarm-group spinner
 * loads that group's CCTV list asynchronously. Handlers read fields that Init assigns, so they
 * only behave once Init has bound the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PelteLin.Common;
using PelteLin.Models;
using Newtonsoft.Json.Linq;
using PelteLin.REST;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;
using PelteLin.Simple;
using Android.Text;
using Newtonsoft.Json;

namespace PelteLin.SubActivity.Mode
{
    [Activity(Label = "AutoAdd", ScreenOrientation = ScreenOrientation.Portrait)]
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Gateway model field, declared alongside the other node models that back the form.
        /// </summary>
        NodeGateway mNodeGateway;
        /// <summary>
        /// Compared against the CCTV list in CboAlarmGroup_ItemSelected to restore a CCTV selection
        /// when it is not null.
        /// </summary>
        NodeModeSetting mNodeAutoModeUnit;
        NodeAutoModeUnit mNodeUnitCondition;
        /// <summary>
        /// Receives io_toggle_time and unit_collection_value from the two keep fields' TextChanged
        /// handlers, so it must be assigned before the user can type in them.
        /// </summary>
        NodeAutoModeUnit mNodeUnitAction;
        /// <summary>
        /// Holds the cycle option last read from cboCycleMinute; both the spinner handler and the
        /// start-time handler overwrite it before using its Key.
        /// </summary>
        NodeCode mNodeCycleMinute;
        /// <summary>
        /// Created with its message in OnCreate but not shown anywhere in this code.
        /// </summary>
        ProgressDialog mProgress;

        ImageView MenuLeft, MenuRight;
        TextView TxtTitle, txtActionName;
        EditText edtActionName;
        Spinner cboGateway;
        TextView txtControlTarget;

        RadioGroup radioGroup;
        RadioButton radAlways, radTimeInterval, radSpecificTime;
        ToggleButton toggleDayOfWeek;
        TimePicker tpStartTime;
        TextView txtFromTo;
        TimePicker tpEndTime;
        LinearLayout layWhenTime, layDayOfWeek;
        ToggleButton toggleSun, toggleMon, toggleTue, toggleWed, toggleThu, toggleFri, toggleSat;
        TextView txtCycleMinute, txtCycleComment;
        EditText edtCycleMinute;
        Spinner cboCycleMinute;
        LinearLayout layCycleMinute;

        LinearLayout layConditionDetail;
        LinearLayout layAction, layUnitAction, layAlarm;

        ToggleButton toggleDelegage, toggleManager, toggleUser;
        LinearLayout laySiren, layManager, laySetup;
        LinearLayout layAlarmGroup, layAlarmGroupCCTV;
        LinearLayout layAlarmTarget;

        Spinner cboUnitConditionDivision, cboUnitCondition, cboUnitConditionHow;
        EditText edtUnitConditionHow;
        TextView txtUnitConditionHowUnit;
        Spinner cboInequalitySign;
        TextView txtInequalitySign;
        EditText edtKeepSecond;
        TextView txtKeepSecond;

        Spinner cboUnitAction, cboUnitActionHow;
        LinearLayout layUnitActionDetail;
        LinearLayout layUnitActionDetail2;
        LinearLayout layUnitActionDetail3;

        TextView txtUnitActionHow, txtUnitActionHow2, txtUnitActionHowComment;
        EditText edtUnitActionHowKeep, edtUnitActionHowKeep2;
        Spinner cboAlarmGroup, cboAlarmGroupCCTV;

        Switch swAlarmUse, swSirenUse, swManagerUse, swSetupUse;
        TextView txtActionLimit;

        bool mMotorManual;

        /// <summary>
        /// Only loads the layout and schedules Init, so the activity can become visible before the
        /// network check and view binding start.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");
                
                SetContentView(Resource.Layout.subactivity_mode_auto_add);

                // Init runs about 200 ms later on the main looper, after SetContentView, so every
                // FindViewById in Init sees the inflated layout. Any exception thrown inside Init
                // is handled there, not by this try block.
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    Init();
                }, 200);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// async void, so its exceptions never reach a caller; the outer try/catch is the only
        /// place they are logged. Steps run in this order: extras, server check, view binding,
        /// mode-based enabling, permission-based visibility, defaults, spinner data, then
        /// getEventSetting.
        /// </summary>
        private async void Init() {
            try
            {
                // Reading the extras has its own try so that missing extras (for example a null
                // Extras bundle) are only printed and Init continues with whatever values those
                // fields already hold.
                try
                {
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mEventKey = Intent.Extras.GetString("schedule_key");
                    mMode = Intent.Extras.GetString("mode");
                    mModeClassify = Intent.Extras.GetString("mode_classify");
                }
                catch (Exception subEx)
                {
                    System.Console.WriteLine(subEx.StackTrace);
                }

                // Any classification other than EVENT, including a missing one, gets the
                // phone-alert name used in the title.
                if (mModeClassify == Const.eModeClassify.EVENT.ToString())
                {
                    mModeClassifyName = "자동 동작";
                }
                else
                {
                    mModeClassifyName = "스마트폰 알림";
                }

                // The server time request acts as a reachability check. If it fails, Init alerts
                // and returns before any view is found or any handler attached, which leaves the
                // screen inert apart from the layout.
                Task<bool> taskHelloServer = FuncNetwork.isGetDateTimeAsync();
                bool bHelloSever = await taskHelloServer;
                if (!bHelloSever)
                {
                    FuncLog.Alert(this, "IoT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                MenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                MenuRight = FindViewById<ImageView>(Resource.Id.menu_right);

                MenuLeft.SetBackgroundResource(Resource.Drawable.ic_ok_orange_48x48);
                MenuRight.SetBackgroundResource(Resource.Drawable.ic_cancel_orange_48x48);

                // The left menu icon is drawn as OK and the right one as cancel.
                MenuLeft.Click += BtnMenuLeft_Click;
                MenuRight.Click += BtnMenuRight_Click;

                TxtTitle = FindViewById<TextView>(Resource.Id.menu_title);

                txtActionName = FindViewById<TextView>(Resource.Id.txt_action_name);
                txtActionName.Click += TxtActionName_Click;

                edtActionName = FindViewById<EditText>(Resource.Id.edt_action_name);

                cboGateway = FindViewById<Spinner>(Resource.Id.cbo_gateway);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                txtControlTarget = FindViewById<TextView>(Resource.Id.txt_control_target);

                tpStartTime = FindViewById<TimePicker>(Resource.Id.timepicker_start_time);
                tpStartTime.TimeChanged += TpStartTime_TimeChanged;
                // Only the start picker raises TimeChanged; the end picker has no handler, so
                // changing it does not update the cycle comment.
                tpStartTime.SetIs24HourView(Java.Lang.Boolean.True);
                txtFromTo = FindViewById<TextView>(Resource.Id.txt_fromto);
                tpEndTime = FindViewById<TimePicker>(Resource.Id.timepicker_end_time);
                tpEndTime.SetIs24HourView(Java.Lang.Boolean.True);

                // Both pickers start at the current hour with minute 0. For example, at 14:37 both
                // read 14:00.
                tpStartTime.Hour = DateTime.Now.Hour;
                tpStartTime.Minute = 0;
                tpEndTime.Hour = DateTime.Now.Hour;
                tpEndTime.Minute = 0;

                radioGroup = FindViewById<RadioGroup>(Resource.Id.RadioGroup_property);
                radAlways = FindViewById<RadioButton>(Resource.Id.rad_always);
                radTimeInterval = FindViewById<RadioButton>(Resource.Id.rad_service_time);
                radSpecificTime = FindViewById<RadioButton>(Resource.Id.rad_assigned_time);
                radioGroup.CheckedChange += RadioGroup_CheckedChange;

                toggleDayOfWeek = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_all);
                toggleDayOfWeek.CheckedChange += ToggleDayOfWeek_CheckedChange;
                toggleSun = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_sun);
                toggleMon = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_mon);
                toggleTue = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_tue);
                toggleWed = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_wed);
                toggleThu = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_thu);
                toggleFri = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_fri);
                toggleSat = FindViewById<ToggleButton>(Resource.Id.toggle_day_of_week_sat);
                layDayOfWeek = FindViewById<LinearLayout>(Resource.Id.lay_day_of_week);
                layWhenTime = FindViewById<LinearLayout>(Resource.Id.lay_when_time);

                edtCycleMinute = FindViewById<EditText>(Resource.Id.edt_cycle_minute);
                txtCycleMinute = FindViewById<TextView>(Resource.Id.txt_cycle_minute);
                txtCycleComment = FindViewById<TextView>(Resource.Id.txt_cycle_comment);
                edtCycleMinute.TextChanged += EdtCycleMinute_TextChanged;
                cboCycleMinute = FindViewById<Spinner>(Resource.Id.cbo_cycle_minute);
                cboCycleMinute.ItemSelected += CboCycleMinute_ItemSelected;
                layCycleMinute = FindViewById<LinearLayout>(Resource.Id.lay_cycle_minute);

                layConditionDetail = FindViewById<LinearLayout>(Resource.Id.lay_condition_detail);
                layAction = FindViewById<LinearLayout>(Resource.Id.lay_action);
                layUnitAction = FindViewById<LinearLayout>(Resource.Id.lay_unit_action);
                layUnitActionDetail = FindViewById<LinearLayout>(Resource.Id.lay_action_detail);
                layUnitActionDetail2 = FindViewById<LinearLayout>(Resource.Id.lay_action_detail2);
                layUnitActionDetail3 = FindViewById<LinearLayout>(Resource.Id.lay_action_detail3);
                layAlarm = FindViewById<LinearLayout>(Resource.Id.lay_alarm);
                layAlarmTarget = FindViewById<LinearLayout>(Resource.Id.lay_target);

                toggleDelegage = FindViewById<ToggleButton>(Resource.Id.toggle_delegage);
                toggleManager = FindViewById<ToggleButton>(Resource.Id.toggle_manager);
                toggleUser = FindViewById<ToggleButton>(Resource.Id.toggle_user);

                layAlarmGroup = FindViewById<LinearLayout>(Resource.Id.lay_alarm_group);
                layAlarmGroupCCTV = FindViewById<LinearLayout>(Resource.Id.lay_alarm_cctv);

                layManager = FindViewById<LinearLayout>(Resource.Id.lay_manager);
                laySetup = FindViewById<LinearLayout>(Resource.Id.lay_setup);

                cboUnitConditionDivision = FindViewById<Spinner>(Resource.Id.cbo_condition_division);
                cboUnitConditionDivision.ItemSelected += CboUnitConditionDivision_ItemSelected;
                cboUnitCondition = FindViewById<Spinner>(Resource.Id.cbo_unit_condition);
                cboUnitCondition.ItemSelected += CboUnitCondition_ItemSelected;
                cboUnitConditionHow = FindViewById<Spinner>(Resource.Id.cbo_unit_condition_how);
                cboUnitConditionHow.ItemSelected += CboUnitConditionHow_ItemSelected;
                edtUnitConditionHow = FindViewById<EditText>(Resource.Id.edt_unit_condition_how);
                edtUnitConditionHow.TextChanged += EdtUnitConditionHow_TextChanged;
                txtUnitConditionHowUnit = FindViewById<TextView>(Resource.Id.txt_unit_condition_how_unit);
                cboInequalitySign = FindViewById<Spinner>(Resource.Id.cbo_inequality_sign);
                cboInequalitySign.ItemSelected += CboInequalitySign_ItemSelected;
                txtInequalitySign = FindViewById<TextView>(Resource.Id.txt_inequality_sign);
                edtKeepSecond = FindViewById<EditText>(Resource.Id.edt_keep_second);
                edtKeepSecond.TextChanged += EdtKeepSecond_TextChanged;
                txtKeepSecond = FindViewById<TextView>(Resource.Id.txt_keep_second);

                cboUnitAction = FindViewById<Spinner>(Resource.Id.cbo_unit_action);
                cboUnitAction.ItemSelected += CboUnitAction_ItemSelected;
                cboUnitActionHow = FindViewById<Spinner>(Resource.Id.cbo_action_how);
                txtUnitActionHow = FindViewById<TextView>(Resource.Id.txt_action_how);
                txtUnitActionHow2 = FindViewById<TextView>(Resource.Id.txt_action_how2);
                txtUnitActionHowComment = FindViewById<TextView>(Resource.Id.txt_action_how_comment);
                cboUnitActionHow.ItemSelected += CboUnitActionHow_ItemSelected;
                edtUnitActionHowKeep = FindViewById<EditText>(Resource.Id.edt_action_how_keep);
                edtUnitActionHowKeep.TextChanged += EdtUnitActionHowKeep_TextChanged;
                edtUnitActionHowKeep2 = FindViewById<EditText>(Resource.Id.edt_action_how_keep2);
                edtUnitActionHowKeep2.TextChanged += EdtUnitActionHowKeep2_TextChanged;
                cboAlarmGroup = FindViewById<Spinner>(Resource.Id.cbo_alarm_group);
                cboAlarmGroup.ItemSelected += CboAlarmGroup_ItemSelected;
                cboAlarmGroupCCTV = FindViewById<Spinner>(Resource.Id.cbo_alarm_group_cctv);

                swAlarmUse = FindViewById<Switch>(Resource.Id.sw_alarm_use);
                swAlarmUse.CheckedChange += SwAlarmUse_CheckedChange;
                swManagerUse = FindViewById<Switch>(Resource.Id.sw_manager_use);
                swManagerUse.CheckedChange += SwManagerUse_CheckedChange;
                swSetupUse = FindViewById<Switch>(Resource.Id.sw_setup_use);
                swSetupUse.CheckedChange += SwSetupUse_CheckedChange;

                laySiren = FindViewById<LinearLayout>(Resource.Id.lay_siren);
                swSirenUse = FindViewById<Switch>(Resource.Id.sw_siren_use);
                txtActionLimit = FindViewById<TextView>(Resource.Id.txt_action_limit);

                // ALARM classification hides every action-related section and shows the alarm
                // group and CCTV rows; other classifications keep the layout's default visibility.
                if (mModeClassify == Const.eModeClassify.ALARM.ToString())
                {
                    layAction.Visibility = ViewStates.Gone;
                    layUnitAction.Visibility = ViewStates.Gone;
                    layAlarm.Visibility = ViewStates.Gone;
                    layUnitActionDetail.Visibility = ViewStates.Gone;
                    layUnitActionDetail2.Visibility = ViewStates.Gone;
                    layUnitActionDetail3.Visibility = ViewStates.Gone;

                    layAlarmGroup.Visibility = ViewStates.Visible;
                    layAlarmGroupCCTV.Visibility = ViewStates.Visible;
                }

                // An empty mac address is treated as an add even when mode says otherwise, because
                // this branch is tested before UPDATE, COPY, DELETE and INFO.
                if(mMode == Const.eMode.ADD.ToString() || mMacAddress == string.Empty)
                {
                    TxtTitle.Text = string.Format("{0} 설정 - 추가", mModeClassifyName);
                }
                else if(mMode == Const.eMode.UPDATE.ToString())
                {
                    TxtTitle.Text = string.Format("{0} 설정 - 변경", mModeClassifyName);
                    // Updating keeps the gateway fixed, while its other inputs stay editable.
                    cboGateway.Enabled = false;
                }
                else if (mMode == Const.eMode.COPY.ToString())
                {
                    TxtTitle.Text = string.Format("{0} 설정 - 추가", mModeClassifyName);
                }
                else if (mMode == Const.eMode.DELETE.ToString() || mMode == Const.eMode.INFO.ToString())
                {
                    if (mMode == Const.eMode.DELETE.ToString())
                    {
                        TxtTitle.Text = string.Format("{0} 설정 - 제거", mModeClassifyName);
                    }
                    else
                    {
                        TxtTitle.Text = string.Format("{0} 정보", mModeClassifyName);

                    }

                    // DELETE and INFO share the read-only state: gateway, time, schedule, cycle,
                    // condition and action inputs are disabled. The toggles for individual days,
                    // the cycle spinner, the alarm-group spinner and the manager and setup
                    // switches are not touched here.
                    cboGateway.Enabled = false;
                    tpStartTime.Enabled = false;
                    tpEndTime.Enabled = false;
                    radAlways.Enabled = false;
                    radTimeInterval.Enabled = false;
                    radSpecificTime.Enabled = false;

                    toggleDayOfWeek.Enabled = false;
                    radioGroup.Enabled = false;

                    edtCycleMinute.Enabled = false;

                    swAlarmUse.Enabled = false;
                    swSirenUse.Enabled = false;

                    cboUnitConditionDivision.Enabled = false;
                    cboUnitCondition.Enabled = false;
                    cboUnitConditionHow.Enabled = false;
                    edtUnitConditionHow.Enabled = false;
                    cboInequalitySign.Enabled = false;
                    edtKeepSecond.Enabled = false;

                    cboUnitAction.Enabled = false;
                    cboUnitActionHow.Enabled = false;
                    edtUnitActionHowKeep.Enabled = false;
                    

                    edtUnitActionHowKeep2.Enabled = false;
                }

                // Setup switch visibility follows the user's Setup flag, and the manager switch
                // follows UserAuth.Manager, regardless of mode. So these two switches can be
                // enabled even on a DELETE or INFO screen.
                if(BeanFactory.User.Setup)
                {
                    swSetupUse.Enabled = true;
                    laySetup.Visibility = ViewStates.Visible;
                }
                else
                {
                    swSetupUse.Enabled = false;
                    laySetup.Visibility = ViewStates.Gone;
                }

                if (BeanFactory.User.UserAuth.Manager)
                {
                    swManagerUse.Enabled = true;
                    layManager.Visibility = ViewStates.Visible;
                }
                else
                {
                    swManagerUse.Enabled = false;
                    layManager.Visibility = ViewStates.Gone;
                }
                
                // Both day and time rows start hidden; the radio group's CheckedChange handler is
                // already attached, so the check below can change them.
                layDayOfWeek.Visibility = ViewStates.Gone;
                layWhenTime.Visibility = ViewStates.Gone;

                // Every day starts selected, giving a seven-day default schedule.
                toggleSun.Checked = true;
                toggleMon.Checked = true;
                toggleTue.Checked = true;
                toggleWed.Checked = true;
                toggleThu.Checked = true;
                toggleFri.Checked = true;
                toggleSat.Checked = true;

                // Checked after the handler was attached at the radio group, so this default
                // raises RadioGroup_CheckedChange when the state changes.
                radAlways.Checked = true;

                // Both spinners start at index 0. Filling cboCycleMinute raises
                // CboCycleMinute_ItemSelected, which needs edtCycleMinute and the pickers bound
                // above.
                FuncControl.SpinnerNodeCodeText(ref cboInequalitySign, this, 0, new string[] { "상태", "이하", "이상" });
                FuncControl.SpinnerNodeCodeText(ref cboCycleMinute, this, 0, new string[] { "상시", "분" });

                // Only gateways whose firmware type is NONE, GW_485_AI, LORA_GW or GW_PC can carry
                // this setting; all other types are dropped before the spinner is filled.
                List<NodeGateway> listNodeGateway = DMLGateway.GetList();
                listNodeGateway = listNodeGateway.FindAll(n => n.eFirmwareVersionType == Const.eFirmwareType.NONE || n.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI
                || n.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || n.eFirmwareVersionType == Const.eFirmwareType.GW_PC).ToList();
                if (listNodeGateway.Count > 0) //리스트 데이터가 있는지 체크
                {
                    //겟웨이 리스트  스피너에 표시
                    FuncControl.SpinnerGatewayList(ref cboGateway, this, listNodeGateway, false, mMacAddress);
                }
                else
                {// 등록할 수 게이트웨이가 없으면 메세지표시후 화면종료
                    // When no gateway qualifies, Finish only runs when the user presses the
                    // button. Init itself keeps going past this dialog.
                    AlertDialog.Builder alert_ = new AlertDialog.Builder(this);
                    alert_.SetMessage("등록 할 수 있는 보드가 존재하지 않습니다.");
                    alert_.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        Finish();
                    });
                    alert_.Create();
                    alert_.Show();
                }

                // The alarm group spinner is filled only when both the group list and the current
                // group exist; otherwise it stays empty, and CboAlarmGroup_ItemSelected never
                // loads CCTVs.
                if (BeanFactory.Current.listGroup != null && BeanFactory.Current.nodeGroup != null)
                {
                    FuncControl.Spinner<NodeGroup>.ListValue(BeanFactory.Current.listGroup, ref cboAlarmGroup, this);
                }

                // When getEventSetting returns false, the always option is checked again, so the
                // schedule falls back to the default state.
                if (!getEventSetting())
                {
                    radAlways.Checked = true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        
        /// <summary>
        /// Rewrites the cycle comment only while the selected cycle option has Key "1"; for any
        /// other key the comment is left as it was.
        /// </summary>
        private void TpStartTime_TimeChanged(object sender, TimePicker.TimeChangedEventArgs e)
        {
            try
            {
                mNodeCycleMinute = (NodeCode)cboCycleMinute.SelectedItem;
                if (mNodeCycleMinute.Key == "1")
                {
                    // Hours and minutes are padded to two digits, so a start of 9:05 with "30"
                    // minutes formats as 09:05 followed by 30.
                    txtCycleComment.Text = string.Format("{0:00}:{1:00} 부터 {2}분 마다 비교합니다.", tpStartTime.Hour, tpStartTime.Minute, edtCycleMinute.Text);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        
        /// <summary>
        /// Both cycle inputs are hidden first, and only key "1" shows the minute field again.
        /// txtCycleMinute therefore stays hidden for every key handled here.
        /// </summary>
        private void CboCycleMinute_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeCycleMinute = (NodeCode)((Spinner)sender).SelectedItem;
                edtCycleMinute.Visibility = ViewStates.Gone;
                txtCycleMinute.Visibility = ViewStates.Gone;
                switch (mNodeCycleMinute.Key)
                {
                    case ("0"):
                        txtCycleComment.Text = "조건이 변경 될때마다 비교합니다.";
                        break;
                    case ("1"):
                        // An empty or "0" interval is replaced with 30 before the comment is
                        // built. Other values, such as "00", are kept as typed.
                        if(edtCycleMinute.Text == "0" || edtCycleMinute.Text == "")
                        {
                            edtCycleMinute.Text = "30";
                        }
                        txtCycleComment.Text = string.Format("{0:00}:{1:00} 부터 {2}분 마다 비교합니다.", tpStartTime.Hour, tpStartTime.Minute, edtCycleMinute.Text);
                        edtCycleMinute.Visibility = ViewStates.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void SwSetupUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                bool bIsChecked = e.IsChecked;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Keeps mNodeUnitAction.io_toggle_time in step with the first keep field. The range check
        /// applies only while the field is visible.
        /// </summary>
        private void EdtUnitActionHowKeep_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (edtUnitActionHowKeep.Visibility == ViewStates.Visible)
                {
                    // Empty text stores 0, so clearing the field resets the toggle time instead of
                    // failing to parse it.
                    if (edtUnitActionHowKeep.Text == string.Empty)
                    {
                        mNodeUnitAction.io_toggle_time = 0;
                    }
                    else if (ExternalMethod.ToInt(edtUnitActionHowKeep.Text) <= 0 || ExternalMethod.ToInt(edtUnitActionHowKeep.Text) > 250)
                    {
                        // For example, "300" or "0" falls here. Clearing the text raises this
                        // handler again, which stores 0 for the now-empty field. Control then
                        // returns here, and the next line leaves the value at 1.
                        FuncLog.ToastShort(this, "1 - 250 사이의 값만 입력 가능합니다.");
                        edtUnitActionHowKeep.Text = "";
                        mNodeUnitAction.io_toggle_time = 1;
                    }
                    else
                    {
                        // Values 1 to 250 inclusive are stored as typed, for example "120" becomes
                        // 120.
                        mNodeUnitAction.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                    }
                }
                else
                {
                    // While the field is hidden, the text is converted with no range check.
                    mNodeUnitAction.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Same rules as the first keep field, but the result goes into
        /// mNodeUnitAction.unit_collection_value: empty gives 0, out of range gives a toast and
        /// ends at 1, and 1 to 250 is stored.
        /// </summary>
        private void EdtUnitActionHowKeep2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // As with the first field, programmatic text changes on a hidden field bypass the
                // 1 to 250 check.
                if (edtUnitActionHowKeep2.Visibility == ViewStates.Visible)
                {
                    if (edtUnitActionHowKeep2.Text == string.Empty)
                    {
                        mNodeUnitAction.unit_collection_value = 0;
                    }
                    else if (ExternalMethod.ToInt(edtUnitActionHowKeep2.Text) <= 0 || ExternalMethod.ToInt(edtUnitActionHowKeep2.Text) > 250)
                    {
                        // Setting the text to empty re-enters this handler and stores 0 first; the
                        // following line then overwrites it with 1.
                        FuncLog.ToastShort(this, "1 - 250 사이의 값만 입력 가능합니다.");
                        edtUnitActionHowKeep2.Text = "";
                        mNodeUnitAction.unit_collection_value = 1;
                    }
                    else
                    {
                        mNodeUnitAction.unit_collection_value = ExternalMethod.ToInt(edtUnitActionHowKeep2.Text);
                    }
                }
                else
                {
                    mNodeUnitAction.unit_collection_value = ExternalMethod.ToInt(edtUnitActionHowKeep2.Text);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs every time a group is picked, including the selection raised when the spinner is
        /// first filled. Each pick starts a new asynchronous CCTV query for that group's groupID.
        /// </summary>
        private async void CboAlarmGroup_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                NodeGroup nodeGroup = (NodeGroup)((Spinner)sender).SelectedItem;

                // The empty list created on the next line is replaced by the awaited result; a
                // null result is handled by the check below.
                Task<List<NodeCCTV>> taskNodeCCTV = DMLGroup.GetListCCTVAsync(nodeGroup.groupID);
                List<NodeCCTV> listCCTV = new List<NodeCCTV>();
                
                listCCTV = await taskNodeCCTV;

                if (listCCTV != null && listCCTV.Count > 0)
                {
                    layAlarmGroupCCTV.Visibility = ViewStates.Visible;
                    FuncControl.Spinner<NodeCCTV>.ListValue(listCCTV, ref cboAlarmGroupCCTV, this);
                    // A stored setting restores its CCTV choice by matching each item's cctvCRTime
                    // to the setting's cctvID. The loop does not stop at a match, so if several
                    // items match, the last one stays selected.
                    if(mNodeAutoModeUnit != null)
                    {
                        for (int i = 0; i < listCCTV.Count; i++)
                        {
                            if (listCCTV[i].cctvCRTime == mNodeAutoModeUnit.cctvID)
                            {
                                cboAlarmGroupCCTV.SetSelection(i);
                            }
                        }
                    }
                     
                }
                else
                {
                    // A null or empty CCTV list hides the CCTV row and leaves cboAlarmGroupCCTV
                    // with its previous items.
                    layAlarmGroupCCTV.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
