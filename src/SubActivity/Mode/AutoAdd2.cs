/*
 * Builds the screen that adds, copies, changes, removes or shows one event rule for a gateway:
 * either an automatic action or a smartphone alarm. OnCreate loads the layout and posts Init to
 * the main looper. Init reads the intent extras, checks that the IoT server answers, binds the
 * views and their handlers, and adapts visibility and enablement to the rule kind, the edit mode
 * and the user's rights. It then fills the spinners and loads any existing setting. The handlers
 * share mNodeCycleMinute, mNodeGateway and mNodeAutoModeUnit. They rewrite the cycle comment, load
 * the CCTVs of the chosen group, and bound the hold time by the gateway firmware and the cycle
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.REST;
using Newtonsoft.Json.Linq;

namespace PelteLin.SubActivity.Mode
{
    //////////////////////////////////////////////////////////////////
    /// <summary>
    ///  이벤트 제어기 등록 V2
    /// </summary>
    //////////////////////////////////////////////////////////////////
    [Activity(Label = "AutoAdd2", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class AutoAdd2 : Activity, Simple.IOnLongClickListener, Simple.IOnClickListener
    {
        /// <summary>
        /// Gateway that the hold-time check reads. While it is null, EdtKeepSecond_TextChanged
        /// takes its else branch, where the limit can drop to 59 seconds.
        /// </summary>
        private Models.NodeGateway                  mNodeGateway          = null;    
        /// <summary>
        /// Rule unit that CCTV preselection and the condition and action text builders read. While
        /// it is null, CCTV preselection is skipped and the action name text stays empty.
        /// </summary>
        private Models.NodeModeSetting              mNodeAutoModeUnit     = null;
        private List<Models.NodeModeSetting>        mlstAutoModeUnit      = null;
        /// <summary>
        /// Condition unit whose nodeUnit TxtActionName_Click reads without a null check, so a null
        /// here ends that click in the catch block.
        /// </summary>
        private Models.NodeAutoModeUnit             mNodeUnitCondition    = null;
        /// <summary>
        /// Action unit. It is only turned into action text when both it and mNodeAutoModeUnit are
        /// non-null.
        /// </summary>
        private Models.NodeAutoModeUnit             mNodeUnitAction       = null;
        /// <summary>
        /// Current cycle spinner entry, shared by three handlers. Key "0" means compare on every
        /// change and Key "1" means compare every N minutes. The hold-time check treats null like a
        /// non-"0" key.
        /// </summary>
        private Models.NodeCode                     mNodeCycleMinute      = null;
        /// <summary>
        /// Event group id from the "event_group_id" extra, converted with ToInt.
        /// </summary>
        private int                                 mEventGroupID         = 0;

        private ProgressDialog                      mProgress             = null;

        private RecyclerView                        recyclerViewAction;
        private AutoModeAdd2ActionAdapter           mAutoModeAdd2ActionAdapter;
        private RecyclerView                        recyclerViewCondition;

        private ImageView                           MenuLeft;
        private ImageView                           MenuRight;
        private TextView                            TxtTitle;
        private TextView                            txtActionName;
        private EditText                            edtActionName;
        private Spinner                             cboGateway;
        private TextView                            txtControlTarget;
        private RadioGroup                          radioGroup;
        private RadioButton                         radAlways;
        private RadioButton                         radTimeInterval;
        private RadioButton                         radSpecificTime;
        private ToggleButton                        toggleDayOfWeek;
        private ToggleButton                        toggleAction;
        private TimePicker                          tpStartTime;
        private TextView                            txtFromTo;
        private TimePicker                          tpEndTime;
        private LinearLayout                        layWhenTime;
        private LinearLayout                        layDayOfWeek;
        private ToggleButton                        toggleSun;
        private ToggleButton                        toggleMon;
        private ToggleButton                        toggleTue;
        private ToggleButton                        toggleWed;
        private ToggleButton                        toggleThu;
        private ToggleButton                        toggleFri;
        private ToggleButton                        toggleSat;
        private TextView                            txtCycleMinute;
        private TextView                            txtCycleComment;
        private EditText                            edtCycleMinute;
        private Spinner                             cboCycleMinute;
        private LinearLayout                        layCycleMinute;
        private LinearLayout                        layConditionDetail;
        private LinearLayout                        layAction;
        private LinearLayout                        layUnitAction;
        private LinearLayout                        layAlarm;
        private ToggleButton                        toggleDelegage;
        private ToggleButton                        toggleManager;
        private ToggleButton                        toggleUser;
        private LinearLayout                        laySiren;
        private LinearLayout                        layManager;
        private LinearLayout                        laySetup;
        private LinearLayout                        layAlarmGroup;
        private LinearLayout                        layAlarmGroupCCTV;
        private LinearLayout                        layAlarmTarget;
        private Spinner                             cboUnitConditionDivision;
        private Spinner                             cboUnitCondition;
        private Spinner                             cboUnitConditionHow;
        private EditText                            edtUnitConditionHow;
        private TextView                            txtUnitConditionHowUnit;
        private Spinner                             cboInequalitySign;
        private TextView                            txtInequalitySign;
        private EditText                            edtKeepSecond;
        private TextView                            txtKeepSecond;
        private LinearLayout                        layUnitActionDetail;
        private LinearLayout                        layUnitActionDetail2;
        private Spinner                             cboAlarmGroup;
        private Spinner                             cboAlarmGroupCCTV;
        private Switch                              swAlarmUse;
        private Switch                              swSirenUse;
        private Switch                              swManagerUse;
        private Switch                              swSetupUse;
        private TextView                            txtActionLimit;
        private bool                                mMotorManual;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The progress dialog is built here with its wait message before the layout is
                // set.
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");  
                ////////////////////////////////////////////////////////////////////////////////////////////
                /// 화면 호출                                                                             ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                SetContentView(Resource.Layout.activity_sub_mode_auto_add_V2);
                ////////////////////////////////////////////////////////////////////////////////////////////
                /// Asynctask 와 listener 시간 지연, 값 확인 처리                                         ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                Handler h = new Handler(Looper.MainLooper);
                // Init is posted to the main looper with a 200 ms delay, so it runs on the UI
                // thread only after OnCreate has returned and the layout is in place. Init is
                // async void, so its own try blocks are the only place its exceptions are caught.
                Action myAction = () =>
                {
                    Init(); 
                };
                h.PostDelayed(myAction, 200);
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }   
        //----------------------------------------------------------------
        /// <summary>
        /// 최초 시작시 기본설정
        /// </summary>
        private async void Init()
        {
            try
            {
                // The inner try keeps a missing Extras bundle or a bad value from stopping Init.
                // The exception is only printed, and any extras after the failing read keep their
                // earlier values.
                try
                {
                    mMacAddress     = Intent.Extras.GetString("mac_address");
                    mEventKey       = Intent.Extras.GetString("schedule_key");
                    string strEventGroupID   = Intent.Extras.GetString("event_group_id");                    
                    mEventGroupID   = strEventGroupID.ToInt();
                    ////////////////////////////////////////////////////////////////////////////////////////////////
                    // 운영방식                                                                                    //
                    ////////////////////////////////////////////////////////////////////////////////////////////////
                    mMode           = Intent.Extras.GetString("mode");
                    mModeClassify   = Intent.Extras.GetString("mode_classify");
                }
                catch (Exception ex) { System.Console.WriteLine(ex.StackTrace); }

                // Only the EVENT classify gets the automatic-action label. Every other value, null
                // included, is titled as a smartphone alarm.
                if (mModeClassify == Const.eModeClassify.EVENT.ToString())
                { mModeClassifyName = "자동 동작";  }
                else
                { mModeClassifyName = "스마트폰 알림"; }

                ////////////////////////////////////////////////////////////////////////////////////////////
                /// IoT서버와 통신확인                                                                    ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                bool fasle = await FuncNetwork.isGetDateTimeAsync();
                // If the server time request fails, an alert is shown and Init returns before any
                // view is bound. The screen then has no click or change handlers at all.
                if (!fasle)
                {
                    FuncLog.Alert(this, "IoT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // The left and right menu images become the back and save buttons, each with a
                // background set and a click handler attached.
                MenuLeft                = FindViewById<ImageView>(Resource.Id.imgViewBack);
                MenuRight               = FindViewById<ImageView>(Resource.Id.imgViewMode);  
                MenuLeft.SetBackgroundResource(Resource.Drawable.shape_button_red);
                MenuRight.SetBackgroundResource(Resource.Drawable.ic_save_white);
                MenuLeft.Click          += BtnMenuLeft_Click;
                MenuRight.Click         += BtnMenuRight_Click;
                TxtTitle                = FindViewById<TextView>(Resource.Id.txtMenuTitle);
                txtActionName           = FindViewById<TextView>(Resource.Id.txtModeName);      // 동작 이름
                // Tapping the name label builds a default rule name from the current inputs; see
                // TxtActionName_Click.
                txtActionName.Click     += TxtActionName_Click;                                 // 조건, 동작 선택에 따른 타이틀 이름 결정
                edtActionName           = FindViewById<EditText>(Resource.Id.edtModeName);      // 동작 이름 입력

                cboGateway              = FindViewById<Spinner>(Resource.Id.cboGateway);    // 게이트웨이ID
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                txtControlTarget        = FindViewById<TextView>(Resource.Id.txtControlTarget);                         // 제어대상

                tpStartTime             = FindViewById<TimePicker>(Resource.Id.timePickerStart);
                tpStartTime.TimeChanged += TpStartTime_TimeChanged;
                // Both pickers use 24-hour display, so the Hour values read later run from 0 to
                // 23.
                tpStartTime.SetIs24HourView(Java.Lang.Boolean.True);                            // 24시간 표시          

                txtFromTo               = FindViewById<TextView>(Resource.Id.txtFromTo);		// 부터 ~ 까지 
                tpEndTime               = FindViewById<TimePicker>(Resource.Id.timePickerEnd);
                tpEndTime.SetIs24HourView(Java.Lang.Boolean.True);                              // 24시간 표시

                // Both pickers start at the current hour with minute zero. At 14:37, for example,
                // the start and end pickers both show 14:00.
                tpStartTime.Hour        = DateTime.Now.Hour;                                    // 선택 시간 표시
                tpStartTime.Minute      = 00;
                tpEndTime.Hour          = DateTime.Now.Hour;
                tpEndTime.Minute        = 00;        

                radioGroup              = FindViewById<RadioGroup>(Resource.Id.radioGroup);
                radAlways               = FindViewById<RadioButton>(Resource.Id.radAlways);               // 항상
                radTimeInterval         = FindViewById<RadioButton>(Resource.Id.radTimeInterval);         // 시간범위
                radSpecificTime         = FindViewById<RadioButton>(Resource.Id.radSpecificTime);         // 특정시간
                // The radio handler is attached before the defaults further down check radAlways,
                // so it also runs for that default.
                radioGroup.CheckedChange += RadioGroup_CheckedChange;

                toggleDayOfWeek         = (ToggleButton)FindViewById(Resource.Id.toggleDayOfWeek);      // 요일
                toggleDayOfWeek.CheckedChange += ToggleDayOfWeek_CheckedChange;

                toggleAction            = (ToggleButton)FindViewById(Resource.Id.toggleAction );      // 동작
                toggleAction.CheckedChange   += ToggleAction_CheckedChange;

                toggleSun               = (ToggleButton)FindViewById(Resource.Id.toggleSun);            // 일요일, 월요일, 화요일, 수요일, 목요일, 금요일, 토요일
                toggleMon               = (ToggleButton)FindViewById(Resource.Id.toggleMon);
                toggleTue               = (ToggleButton)FindViewById(Resource.Id.toggleTue);
                toggleWed               = (ToggleButton)FindViewById(Resource.Id.toggleWed);
                toggleThu               = (ToggleButton)FindViewById(Resource.Id.toggleThu);
                toggleFri               = (ToggleButton)FindViewById(Resource.Id.toggleFri);
                toggleSat               = (ToggleButton)FindViewById(Resource.Id.toggleSat);

                layDayOfWeek            = (LinearLayout)FindViewById(Resource.Id.layDayOfWeek);
                layWhenTime             = (LinearLayout)FindViewById(Resource.Id.layWhenTime);
                
                edtCycleMinute          = (EditText)FindViewById(Resource.Id.edtCycleMinute);           // 조건범위
                txtCycleMinute          = (TextView)FindViewById(Resource.Id.txtCycleMinute);
                txtCycleComment         = (TextView)FindViewById(Resource.Id.txtCycleComment);

                // Cycle minute edits are watched. CboCycleMinute_ItemSelected writes this field
                // too, so that write raises this handler as well.
                edtCycleMinute.TextChanged += EdtCycleMinute_TextChanged;

                cboCycleMinute          = (Spinner)FindViewById(Resource.Id.cboCycleMinute);
                cboCycleMinute.ItemSelected += CboCycleMinute_ItemSelected;

                layCycleMinute          = (LinearLayout)FindViewById(Resource.Id.layCycleMinute);

                layConditionDetail      = (LinearLayout)FindViewById(Resource.Id.layConditionDetail);   // 조건 선택

                layAction               = (LinearLayout)FindViewById(Resource.Id.layAction);            // 동작 선택
                layUnitAction           = (LinearLayout)FindViewById(Resource.Id.layUnitAction);        // 동작 선택
                layUnitActionDetail     = (LinearLayout)FindViewById(Resource.Id.layUnitActionDetail);
                layUnitActionDetail2    = (LinearLayout)FindViewById(Resource.Id.layUnitActionDetail2);

                layAlarm                = (LinearLayout)FindViewById(Resource.Id.layAlarm);             // 알림
                layAlarmTarget          = (LinearLayout)FindViewById(Resource.Id.layAlarmTarget);       // 알림 동작 대상

                toggleDelegage          = (ToggleButton)FindViewById(Resource.Id.toggleDelegage);       // 정,부 관리자, 사용자
                toggleManager           = (ToggleButton)FindViewById(Resource.Id.toggleManager);
                toggleUser              = (ToggleButton)FindViewById(Resource.Id.toggleUser);

                layAlarmGroup           = (LinearLayout)FindViewById(Resource.Id.layAlarmGroup);        // 그룹 정보
                layAlarmGroupCCTV       = (LinearLayout)FindViewById(Resource.Id.layAlarmGroupCCTV);    // 그룹 CCTV 정보

                layManager              = (LinearLayout)FindViewById(Resource.Id.layManager);           // 관리자 모드
                laySetup                = (LinearLayout)FindViewById(Resource.Id.laySetup);             // 설정 모드

                cboUnitConditionDivision = (Spinner)FindViewById(Resource.Id.cboUnitConditionDivision); // 노드 구분
                cboUnitConditionDivision.ItemSelected += CboUnitConditionDivision_ItemSelected;

                cboUnitCondition        = (Spinner)FindViewById(Resource.Id.cboUnitCondition);          // 조건 동작 노드
                cboUnitCondition.ItemSelected += CboUnitCondition_ItemSelected;

                cboUnitConditionHow     = (Spinner)FindViewById(Resource.Id.cboUnitConditionHow);       // 유닛 종류
                cboUnitConditionHow.ItemSelected += CboUnitConditionHow_ItemSelected;

                edtUnitConditionHow     = (EditText)FindViewById(Resource.Id.edtUnitConditionHow);      // 유닛 값
                // Condition value edits are watched. The keep-second field below is checked on
                // every change by EdtKeepSecond_TextChanged.
                edtUnitConditionHow.TextChanged += EdtUnitConditionHow_TextChanged;

                txtUnitConditionHowUnit = (TextView)FindViewById(Resource.Id.txtUnitConditionHowUnit);  // 유닛 단위

                cboInequalitySign       = (Spinner)FindViewById(Resource.Id.cboInequalitySign);         // 유닛 부등호
                cboInequalitySign.ItemSelected += CboInequalitySign_ItemSelected;

                txtInequalitySign       = (TextView)FindViewById(Resource.Id.txtInequalitySign);        // 유닛 부등호 단위

                edtKeepSecond           = (EditText)FindViewById(Resource.Id.edtKeepSecond);            // 유지시간(변하지 않는 값이 몇 초 동안 유지 되는지)
                edtKeepSecond.TextChanged   += EdtKeepSecond_TextChanged;
                
                txtKeepSecond           = (TextView)FindViewById(Resource.Id.txtKeepSecond);            // 유지시간(변하지 않는 값이 몇 초 동안 유지 되는지) : 초

                cboAlarmGroup           = (Spinner)FindViewById(Resource.Id.cboAlarmGroup);
                cboAlarmGroup.ItemSelected += CboAlarmGroup_ItemSelected;
                cboAlarmGroupCCTV       = (Spinner)FindViewById(Resource.Id.cboAlarmGroupCCTV);

                // Alarm, manager and setup switches get handlers here. The siren switch is bound
                // without one.
                swAlarmUse              = (Switch)FindViewById(Resource.Id.swUse);  // 알림
                swAlarmUse.CheckedChange += SwAlarmUse_CheckedChange;
                swManagerUse            = (Switch)FindViewById(Resource.Id.swManagerUse);   // 관리자 모드
                swManagerUse.CheckedChange += SwManagerUse_CheckedChange;
                swSetupUse              = (Switch)FindViewById(Resource.Id.swSetupUse); // 설정모드
                swSetupUse.CheckedChange += SwSetupUse_CheckedChange;
                laySiren                = (LinearLayout)FindViewById(Resource.Id.laySiren);             // 사이렌 모드
                swSirenUse              = (Switch)FindViewById(Resource.Id.swSirenUse); // 사이렌 모드

                txtActionLimit          = (TextView)FindViewById(Resource.Id.txtActionLimit);

                recyclerViewAction      = FindViewById<RecyclerView>(Resource.Id.recyclerViewAction);   // 동작 목록

                ////////////////////////////////////////////////////////////////////////////////////////////
                /// 스마트폰 알림일 때 동작 영역 숨김, 그룹 영역 표시                                     ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                if (mModeClassify == Const.eModeClassify.ALARM.ToString())
                {
                    // For the smartphone alarm kind, every action and alarm region is hidden, and
                    // the group and group CCTV selectors are shown instead.
                    layAction.Visibility            = ViewStates.Gone;
                    layUnitAction.Visibility        = ViewStates.Gone;
                    layAlarm.Visibility             = ViewStates.Gone;
                    layUnitActionDetail.Visibility  = ViewStates.Gone;
                    layUnitActionDetail2.Visibility = ViewStates.Gone;
                    layAlarmGroup.Visibility        = ViewStates.Visible;
                    layAlarmGroupCCTV.Visibility    = ViewStates.Visible;
                }

                ////////////////////////////////////////////////////////////////////////////////////////////
                /// 설정 및 기본 옵션 구분                                                                ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                if (mMode == Const.eMode.ADD.ToString() || mMacAddress == string.Empty)
                {
                    // An empty mac address forces the add title even when mode is UPDATE or COPY,
                    // and the gateway spinner then stays enabled. A null mac address does not
                    // match string.Empty.
                    TxtTitle.Text = string.Format("{0} 설정 - 추가", mModeClassifyName);                   
                }
                else if (mMode == Const.eMode.UPDATE.ToString())
                {
                    TxtTitle.Text = string.Format("{0} 설정 - 변경", mModeClassifyName);     
                    // Update and copy keep the stored gateway by disabling its spinner. The other
                    // inputs stay editable.
                    cboGateway.Enabled = false;                    
                }
                else if (mMode == Const.eMode.COPY.ToString())
                {
                    TxtTitle.Text = string.Format("{0} 설정 - 추가", mModeClassifyName);
                    cboGateway.Enabled = false;
                }
                else if (mMode == Const.eMode.DELETE.ToString() || mMode == Const.eMode.INFO.ToString())
                {
                    // Delete and info lock the gateway, time, cycle, switch and condition inputs.
                    // The permission blocks that follow still run in these modes, so the setup and
                    // manager switches are decided by user rights, not by the mode.
                    if (mMode == Const.eMode.DELETE.ToString())
                    { TxtTitle.Text = string.Format("{0} 설정 - 제거", mModeClassifyName); }
                    else
                    { TxtTitle.Text = string.Format("{0} 정보", mModeClassifyName); }                   
                    ////////////////////////////////////////////////////////////////////////////////////////////
                    /// 이벤트 스케줄 정보                                                                    ///
                    ////////////////////////////////////////////////////////////////////////////////////////////
                    cboGateway.Enabled          = false;
                    tpStartTime.Enabled         = false;
                    tpEndTime.Enabled           = false;
                    radAlways.Enabled           = false;
                    radTimeInterval.Enabled     = false;
                    radSpecificTime.Enabled     = false;
                    toggleDayOfWeek.Enabled     = false;
                    radioGroup.Enabled          = false;
                    edtCycleMinute.Enabled      = false;
                    swAlarmUse.Enabled          = false;
                    swSirenUse.Enabled          = false;

                    cboUnitConditionDivision.Enabled = false;
                    cboUnitCondition.Enabled    = false;
                    cboUnitConditionHow.Enabled = false;
                    edtUnitConditionHow.Enabled = false;
                    cboInequalitySign.Enabled   = false;
                    edtKeepSecond.Enabled       = false;
                }

                // The setup switch is shown and enabled only when the user has Setup set to true.
                if (BeanFactory.User.Setup == true)
                {
                    swSetupUse.Enabled          = true;
                    laySetup.Visibility = ViewStates.Visible;
                }
                else
                {
                    swSetupUse.Enabled          = false;
                    laySetup.Visibility = ViewStates.Gone;                   
                }

                // The manager switch is shown and enabled only when UserAuth.Manager is true.
                if (BeanFactory.User.UserAuth.Manager == true)
                {
                    swManagerUse.Enabled        = true;
                    layManager.Visibility = ViewStates.Visible;
                }
                else
                {
                    swManagerUse.Enabled        = false;
                    layManager.Visibility = ViewStates.Gone;
                }
                ////////////////////////////////////////////////////////////////////////////////////////////
                /// 기본 설정                                                                             ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                layDayOfWeek.Visibility     = ViewStates.Gone;
                layWhenTime .Visibility     = ViewStates.Gone;
                toggleSun   .Checked        = true;
                toggleMon   .Checked        = true;
                toggleTue   .Checked        = true;
                toggleWed   .Checked        = true;
                toggleThu   .Checked        = true;
                toggleFri   .Checked        = true;
                toggleSat   .Checked        = true;
                radAlways   .Checked        = true;

                // The inequality spinner gets state, at-or-below and at-or-above, and the cycle
                // spinner gets always and minutes. Both start at index 0.
                FuncControl.SpinnerNodeCodeText(ref cboInequalitySign, this, 0, new string[] { "상태", "이하", "이상" });
                FuncControl.SpinnerNodeCodeText(ref cboCycleMinute, this, 0, new string[] { "상시", "분" });
                ////////////////////////////////////////////////////////////////////////////////////////////
                /// 연결되어있는 게이트웨이 리스트(데이터베이스)                                         ///
                ////////////////////////////////////////////////////////////////////////////////////////////
                List<Models.NodeGateway> listGateway = DMLGateway.GetList("", "");
                listGateway = listGateway.FindAll(n =>
                                n.eFirmwareVersionType == Const.eFirmwareType.NONE ||                   // 상태정보보드
                                n.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI ||              // 485보드2
                                n.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||                // LoRa보드
                                n.eFirmwareVersionType == Const.eFirmwareType.GW_PC)                    // PC 컨트롤러
                            .ToList();
                // With at least one eligible board, cboGateway is filled from the filtered list,
                // with mMacAddress passed along.
                if (listGateway.Count > 0)
                {
                    FuncControl.SpinnerGatewayList(ref cboGateway, this, listGateway, false, mMacAddress);
                }
                else
                {
                    // With no eligible board, a dialog is shown whose OK button finishes the
                    // activity. Show does not block, so Init carries on to the group spinner and
                    // getEventSetting.
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                    alert.SetMessage("등록 할 수 있는 보드가 존재하지 않습니다.");
                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        Finish();
                    });
                    alert.Create();
                    alert.Show();
                }
                
                // The alarm group spinner is filled only when both the group list and the current
                // group exist. Otherwise it stays empty and CboAlarmGroup_ItemSelected has nothing
                // to load.
                if((BeanFactory.Current.listGroup != null) && BeanFactory.Current.nodeGroup != null)
                {
                    FuncControl.Spinner<Models.NodeGroup>.
                    ListValue(BeanFactory.Current.listGroup, ref cboAlarmGroup, this, Const.eAlignH.Left, 0);                    
                }
                
                ///////////////////////////////////////////////////////////////////////////////////////////
                /// 이벤트 설정 데이터                                                                    ///
                ///////////////////////////////////////////////////////////////////////////////////////////
                if (!getEventSetting())
                {
                    // When getEventSetting reports false, Always is selected again. The Always,
                    // time-interval and specific-time choice then starts from a known value.
                    radAlways.Checked = true;
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }
        private void ToggleAction_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {               
                // The action toggle shows the unit action area when checked and hides it with Gone
                // when unchecked, so the hidden area also gives up its space.
                if(e.IsChecked == true)
                {
                    layUnitAction.Visibility = ViewStates.Visible;

                }
                else
                {                    
                    layUnitAction.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// ~부터 처리
        /// 매칭
        /// </summary>
        private void TpStartTime_TimeChanged(object sender, TimePicker.TimeChangedEventArgs e)
        {
            try
            {
                // The comment is only rewritten while the cycle spinner holds the minute entry
                // (Key "1"). For example, start 09:05 with "30" entered gives "09:05 부터 30분 마다
                // 비교합니다.". With no spinner selection, the Key read throws and is logged.
                mNodeCycleMinute = (Models.NodeCode)cboCycleMinute.SelectedItem;
                if (mNodeCycleMinute.Key == "1")
                {
                    txtCycleComment.Text = string.Format("{0:00}:{1:00} 부터 {2}분 마다 비교합니다.", tpStartTime.Hour, tpStartTime.Minute, edtCycleMinute.Text);
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        ///  조건 변경 매칭
        /// </summary>
        private void CboCycleMinute_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selection is stored in the shared field because EdtKeepSecond_TextChanged
                // and TpStartTime_TimeChanged read it later.
                mNodeCycleMinute = (Models.NodeCode)((Spinner)sender).SelectedItem;
                // Both the minute field and its label are hidden first. Only the minute branch
                // shows the field again, so txtCycleMinute stays hidden for both keys.
                edtCycleMinute.Visibility = ViewStates.Gone;            // 매 조건처리
                txtCycleMinute.Visibility = ViewStates.Gone;            // 매 조건처리
                if (mNodeCycleMinute.Key == "0")
                {
                    // Key "0" compares on every condition change, so no interval is shown.
                    txtCycleComment.Text = "조건이 변경 될때마다 비교합니다.";
                }
                else if(mNodeCycleMinute.Key == "1")
                {
                    // A blank or "0" interval becomes "30" before the comment is built. For
                    // example, "" at start 07:00 gives "07:00 부터 30분 마다 비교합니다.". Assigning Text
                    // raises EdtCycleMinute_TextChanged.
                    if(edtCycleMinute.Text == "0" || edtCycleMinute.Text == "") { edtCycleMinute.Text = "30"; }                       
                    txtCycleComment.Text = string.Format("{0:00}:{1:00} 부터 {2}분 마다 비교합니다.", tpStartTime.Hour, tpStartTime.Minute, edtCycleMinute.Text);
                    edtCycleMinute.Visibility = ViewStates.Visible;     // 매 조건처리
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// 설정 모드
        /// </summary>
        private void SwSetupUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// 그룹 매칭
        /// </summary>
        private async void CboAlarmGroup_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The chosen group's groupID drives the CCTV lookup. The fetch is started first
                // and awaited just after.
                Models.NodeGroup nodeGroup      = (Models.NodeGroup)((Spinner)sender).SelectedItem;
                Task<List<Models.NodeCCTV>> listCCTVAsync    = DMLGroup.GetListCCTVAsync(nodeGroup.groupID);                
                List<Models.NodeCCTV> listCCTV  = new List<Models.NodeCCTV>();
                listCCTV                        = await listCCTVAsync;
                
                // A null or empty CCTV list hides the CCTV selector. A non-empty one shows it and
                // fills it starting at index 0.
                if(listCCTV != null && listCCTV.Count > 0)
                {
                    layAlarmGroupCCTV.Visibility = ViewStates.Visible;

                    FuncControl.Spinner<Models.NodeCCTV>.ListValue(listCCTV, ref cboAlarmGroupCCTV,
                                                                    this, Const.eAlignH.Left, 0);
                    // When a rule unit is loaded, the entry whose cctvCRTime equals the unit's
                    // cctvID is selected. The loop does not break, so if several entries match,
                    // the last one stays selected.
                    if(mNodeAutoModeUnit != null)
                    {
                        for(int i = 0; i < listCCTV.Count; i++)
                        {
                            if(listCCTV[i].cctvCRTime == mNodeAutoModeUnit.cctvID)
                            {
                                cboAlarmGroupCCTV.SetSelection(i);
                            }
                        }
                    }
                }
                else
                {
                    layAlarmGroupCCTV.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// 조건 + 동작
        /// </summary>
        private void TxtActionName_Click(object sender, EventArgs e)
        {
            try
            {         
                // setEventSetting runs first, before mNodeAutoModeUnit and the unit fields are
                // used to build the text.
                setEventSetting();
                // The condition string is computed from mNodeUnitCondition.nodeUnit, but only the
                // action string is written to the name field.
                String strCondition = FuncStateString.EventUnitCondition(mNodeAutoModeUnit, mNodeUnitCondition.nodeUnit);
                String strAction    = string.Empty;
                // If either the rule unit or the action unit is null, strAction stays empty and
                // the name field is cleared.
                if(mNodeAutoModeUnit != null && mNodeUnitAction != null) strAction    = FuncStateString.EventUnitAction(mNodeAutoModeUnit, mNodeUnitAction.nodeUnit);
                edtActionName.Text  = string.Format("{0}", strAction);
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }        
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// 관리자
        /// </summary>
        private void SwManagerUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }       
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// 유지시간(변하지 않는 값이 몇 초 동안 유지 되는지) 체크로직
        /// </summary>
        private void EdtKeepSecond_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // Empty text returns at once. Clearing the field after a rejected value raises
                // this handler again, and this return ends that second pass.
                if (e.Text.ToString() == "") return;

                // Devices in this branch accept a hold time of up to 32400 seconds, which is 540
                // minutes (32400 / 60). This covers LoRa gateways from firmware 8.30, 485 AI
                // boards from 7.49, and every PC controller or status board whatever its version.
                // Boards below those versions, or no gateway yet, fall to the else branch.
                if (mNodeGateway != null && ( (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.30) ||
                    (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.49) ||
                    (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC) ||
                     mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE))
                {
                    // 최대 540분
                    if (edtKeepSecond.Text.ToInt() > 32400)
                    {
                        // Over 32400 is rejected with a toast and the field is cleared. For
                        // example, 40000 is refused while 32400 is kept.
                        FuncLog.ToastShort(this, "0 - 32400 사이의 값만 입력 가능합니다.");
                        edtKeepSecond.Text = "";
                    }
                }
                else
                {
                    // Older boards, or no gateway yet, get a 59-second cap only when the cycle is
                    // not "0" (or none is chosen) and the minute field holds a value above zero.
                    // For example, a LoRa board at 8.10 with a 30-minute cycle rejects 75 and
                    // keeps 45.
                    if ((mNodeCycleMinute == null || mNodeCycleMinute.Key != "0") && edtCycleMinute.Text.ToInt() > 0)
                    {
                        // 최대 59초
                        if (edtKeepSecond.Text.ToInt() > 59)
                        {
                            // A value over 59 on this path shows the 0 to 59 toast and clears the
                            // field, which raises this handler again with empty text.
                            FuncLog.ToastShort(this, "0 - 59 사이의 값만 입력 가능합니다.");
                            edtKeepSecond.Text = "";
                        }
                    }
                    else
                    {
                        // On the same older boards, the always-compare cycle, or a minute field
                        // that is 0 or blank, falls back to the 32400-second cap.
                        if (edtKeepSecond.Text.ToInt() > 32400)
                        {
                            FuncLog.ToastShort(this, "0 - 32400 사이의 값만 입력 가능합니다.");
                            edtKeepSecond.Text = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex, null); }
        }
    }
}
