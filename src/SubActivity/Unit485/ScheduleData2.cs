/*
 * An Android screen that loads, shows and saves one group action schedule. A schedule is a time of
 * day, a set of weekdays, a reference unit with a comparison condition and value, and a list of
 * per-unit commands. OnCreate reads mac_address, schedule_key and mode from the intent, binds the
 * views, and locks the time, weekday and switch controls for DELETE and INFO. It then awaits
 * getUnitSchedule, which loads the stored rows, fills the reference-unit spinner and hands the
 * rows to ScheduleUnitDataAdapter2. The mode string sets the title and decides what the right
 * header button does: ADD, COPY and UPDATE write the schedule, DELETE removes it, and INFO only
 * closes. Saving and deleting both go through a dialog that checks an entered number first, and
 * mScheduleKey ties the load, update and delete calls to one schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// 동작 스케줄 gateway schedule
    /// </summary>
    [Activity(Label = "ScheduleData2"
        , ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class ScheduleData2 : Activity
    {
        /// <summary>
        /// Target MAC from the intent's "mac_address" extra. The DELETE path sends its controller
        /// command to this address.
        /// </summary>
        private string mMacAddress = string.Empty;
        /// <summary>
        /// Schedule key from the intent. getUnitSchedule loads rows by it and UPDATE deletes by it.
        /// ADD and COPY replace it with a freshly issued key just before writing, so every saved
        /// row carries the key in this field.
        /// </summary>
        private string mScheduleKey = string.Empty;
        /// <summary>
        /// Mode string from the intent. It is compared against Const.eMode names (ADD, UPDATE,
        /// COPY, DELETE, INFO), and BtnMenuRight_Click switches on the same literal names.
        /// </summary>
        private string mMode = string.Empty;
        /// <summary>
        /// Schedule rows loaded by getUnitSchedule and filtered to action-type units. The first row
        /// supplies the shared header values (time, weekdays, comment, switches, reference
        /// settings) shown on screen.
        /// </summary>
        private List<NodeScheduleUnit485> mNodeScheduleUnits = new List<NodeScheduleUnit485>();
        /// <summary>
        /// Reference unit currently chosen in cboRelayRefMac. CboRelayRefMac_ItemSelected replaces
        /// it on every selection and uses its unit type to fill edtRefValue.
        /// </summary>
        private NodeUnit mNodeUnitRef = new NodeUnit();

        /// <summary>
        /// Shown while getUnitSchedule loads and while saving or deleting. It is hidden again on
        /// each exit path of those flows.
        /// </summary>
        public ProgressBar progressBar;
        private RecyclerView mRecyclerView;
        /// <summary>
        /// Created in getUnitSchedule. BtnMenuRight_Click walks its mListUnitData to build the rows
        /// it saves, so saving assumes loading has finished.
        /// </summary>
        private ScheduleUnitDataAdapter2 mScheduleUnitDataAdapter;
        private ImageView mMenuLeft, mMenuRight;
        private TextView mTxtTitle;

        private TimePicker tpActionTime;
        private Switch swRegisterMode;
        private EditText edtComment;
        private Spinner cboCommand;
        private TextView txtRegisterMode;
        private Switch swUseConfirm;

        /// <summary>
        /// Sunday to Saturday, in the same order as the seven characters of the day_of_week string
        /// built on save and parsed on load.
        /// </summary>
        private ToggleButton toggleSun, toggleMon, toggleTue, toggleWed, toggleThu, toggleFri, toggleSat;

        /// <summary>
        /// cboRelayRefMac holds NodeUnit items and cboComparisonCondition holds NodeCode items. The
        /// casts in the handlers and in BtnMenuRight_Click depend on these item types.
        /// </summary>
        private Spinner cboRelayRefMac, cboComparisonCondition;
        /// <summary>
        /// Shown only for reference units whose type falls to the default branch of
        /// CboRelayRefMac_ItemSelected. It is hidden again at the start of every selection.
        /// </summary>
        private LinearLayout layRelayRefMac2;
        private EditText edtRefValue;

        private LinearLayout layManager;
        private Switch swManagerUse;

        /// <summary>
        /// Runs as async void, so the awaited load finishes after OnCreate returns. Any exception
        /// thrown here is caught by the outer catch and only logged.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // The layout must be set before any FindViewById call below, or every lookup would
                // find nothing.
                SetContentView(Resource.Layout.gateway_schedule2);

                //파라미터을 전부 체크하고 못가져올시 종료
                try
                {
                    // All three extras are read together, and any exception from Intent.Extras
                    // lands in the catch below.
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mScheduleKey = Intent.Extras.GetString("schedule_key");
                    mMode = Intent.Extras.GetString("mode");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                    FuncLog.AlertProgressEnd("지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
                    Finish();
                }

                mMenuLeft = FindViewById<ImageView>(Resource.Id.ivMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.ivMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.typeListView);

                // Draws a vertical divider between the unit rows of the list.
                var mDividerItemDecoration = new DividerItemDecoration(mRecyclerView.Context, (int)Android.Widget.Orientation.Vertical);
                mRecyclerView.AddItemDecoration(mDividerItemDecoration);

                //헤더
                mTxtTitle.Text = "그룹 스케줄 설정";
                // The left button (refresh icon) goes to BtnMenuLeft_Click, which returns
                // Result.Ok and closes. The right button (back icon) goes to BtnMenuRight_Click,
                // which runs the save or delete flow for every mode except INFO.
                mMenuLeft.SetBackgroundResource(Resource.Drawable.autorenew);
                mMenuRight.SetBackgroundResource(Resource.Drawable.back);

                //로딩불가
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                //버튼 클릭
                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                swRegisterMode = FindViewById<Switch>(Resource.Id.swRegisterMode);
                txtRegisterMode = FindViewById<TextView>(Resource.Id.txtRegisterMode);
                // Only relabels txtRegisterMode when toggled. The switch's checked state is what
                // becomes registerMode "Y"/"N" when saving.
                swRegisterMode.CheckedChange += SwRegisterMode_CheckedChange;

                tpActionTime = FindViewById<TimePicker>(Resource.Id.tpActionTime);
                edtComment = FindViewById<EditText>(Resource.Id.edtComment);
                cboCommand = FindViewById<Spinner>(Resource.Id.cboCommand);

                swUseConfirm = FindViewById<Switch>(Resource.Id.swUseConfirm);

                swManagerUse = FindViewById<Switch>(Resource.Id.swManagerUse);
                swManagerUse.CheckedChange += SwManagerUse_CheckedChange;

                toggleSun = FindViewById<ToggleButton>(Resource.Id.toggleSun);
                toggleMon = FindViewById<ToggleButton>(Resource.Id.toggleMon);
                toggleTue = FindViewById<ToggleButton>(Resource.Id.toggleTue);
                toggleWed = FindViewById<ToggleButton>(Resource.Id.toggleWed);
                toggleThu = FindViewById<ToggleButton>(Resource.Id.toggleThu);
                toggleFri = FindViewById<ToggleButton>(Resource.Id.toggleFri);
                toggleSat = FindViewById<ToggleButton>(Resource.Id.toggleSat);

                cboRelayRefMac = FindViewById<Spinner>(Resource.Id.cboRelayRefMac);
                layRelayRefMac2 = FindViewById<LinearLayout>(Resource.Id.layRelayRefMac2);
                edtRefValue = FindViewById<EditText>(Resource.Id.edtRefValue);
                // The handler is attached before getUnitSchedule fills this spinner. That way the
                // adapter set there, and any later selection, update edtRefValue and
                // layRelayRefMac2.
                cboRelayRefMac.ItemSelected += CboRelayRefMac_ItemSelected;

                cboComparisonCondition = FindViewById<Spinner>(Resource.Id.cboComparisonCondition);
                // Fills the comparison spinner with three NodeCode entries, starting at index 0.
                // The handlers below find entries by their code value, not by position.
                FuncControl.SpinnerNodeCodeText(ref cboComparisonCondition, this, pSelected: 0, pContent: new string[] { "상태", "이하", "이상" });
                cboComparisonCondition.ItemSelected += CboComparisonCondition_ItemSelected;

                // An empty MAC or an empty schedule key is treated as ADD whatever mode was
                // passed. This shows the add title, and getUnitSchedule then runs with the current
                // key.
                if (mMode == Const.eMode.ADD.ToString() || mMacAddress == string.Empty || mScheduleKey == string.Empty)
                {
                    mTxtTitle.Text = "그룹 스케줄 추가";
                    var resGW = await getUnitSchedule();

                }
                else if (mMode == Const.eMode.UPDATE.ToString())
                {
                    mTxtTitle.Text = "그룹 스케줄 수정";
                    var resGW = await getUnitSchedule();
                }
                else if (mMode == Const.eMode.COPY.ToString())
                {
                    mTxtTitle.Text = "그룹 스케줄 추가";
                    var resGW = await getUnitSchedule();
                }
                else
                {
                    // Any mode not handled above, including DELETE and INFO, falls here. These
                    // modes get a read-only view of the header controls.
                    if (mMode == Const.eMode.DELETE.ToString())
                    {
                        mTxtTitle.Text = "그룹 스케줄 삭제";
                    }
                    else if (mMode == Const.eMode.INFO.ToString())
                    {
                        mTxtTitle.Text = "그룹 스케줄 정보";
                    }

                    // Only the switches, time picker and weekday toggles are disabled here. The
                    // comment, reference spinner and reference value stay editable, and the
                    // adapter receives mMode for its own rows.
                    swUseConfirm.Enabled = false;
                    swManagerUse.Enabled = false;
                    tpActionTime.Enabled = false;

                    toggleSun.Enabled = false;
                    toggleMon.Enabled = false;
                    toggleTue.Enabled = false;
                    toggleWed.Enabled = false;
                    toggleThu.Enabled = false;
                    toggleFri.Enabled = false;
                    toggleSat.Enabled = false;
                    var resGW = await getUnitSchedule();
                }
                // Closes the progress alert after loading. The same call is made on the
                // extras-failure path above.
                FuncLog.AlertProgressEnd("지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        private void CboComparisonCondition_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
        }

        /// <summary>
        /// Fills edtRefValue and the comparison condition to match the unit type of the chosen
        /// reference unit. The stored reference value is taken from the first loaded row, converted
        /// by FuncNodeUnit.GetRefValueDivide for the chosen unit.
        /// </summary>
        private void CboRelayRefMac_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The secondary reference layout is hidden first, so only the default branch below
                // can leave it visible.
                layRelayRefMac2.Visibility = ViewStates.Gone;
                mNodeUnitRef = (NodeUnit)((Spinner)sender).SelectedItem;

                // With no loaded rows there is no stored reference value, so it counts as 0.
                NodeScheduleUnit485 scheduleUnit485 = mNodeScheduleUnits.ToList().FirstOrDefault();
                double res = scheduleUnit485 == null ? 0 : FuncNodeUnit.GetRefValueDivide(scheduleUnit485.schedule_ref_value, mNodeUnitRef);

                // Relay types and RM_5C2 always get "1" and the comparison entry with code value
                // 2. RM_4C2/RM_4C4 get "1" when req_start_address is non-zero, otherwise the
                // converted stored value, and also code value 2. NONE gets "0".
                switch (mNodeUnitRef.eUnitType)
                {
                    case Const.eUnitType.NONE:
                        edtRefValue.Text = "0";
                        break;

                    case Const.eUnitType.RELAY:
                    case Const.eUnitType.RELAY_BUTTON:
                    case Const.eUnitType.RELAY_TOGGLE:
                    case Const.eUnitType.RELAY_WAIT:
                    case Const.eUnitType.RM_5C2:
                        edtRefValue.Text = "1";
                        // Selects the comparison entry whose code value is 2, the same value
                        // BtnMenuRight_Click starts scheduleRefComparisonConditions with. If no
                        // entry has that value, the selection is left as it was.
                        for (int i = 0; i < cboComparisonCondition.Adapter.Count; i++)
                        {
                            NodeCode item = (NodeCode)cboComparisonCondition.Adapter.GetItem(i);
                            if (ExternalMethod.ToInt(item.codeValue) == 2)
                            {
                                cboComparisonCondition.SetSelection(i);
                                break;
                            }
                        }
                        break;

                    case Const.eUnitType.RM_4C2:
                    case Const.eUnitType.RM_4C4:
                        // Example: with req_start_address 0 and a converted stored value of 25,
                        // the box shows "25". Any non-zero start address shows "1" regardless of
                        // the stored value.
                        if (mNodeUnitRef.req_start_address != 0) //일반접점 0
                        {
                            edtRefValue.Text = "1";
                        }
                        else
                        {
                            edtRefValue.Text = res.ToString(); //센서 1
                        }

                        for (int i = 0; i < cboComparisonCondition.Adapter.Count; i++)
                        {
                            NodeCode item = (NodeCode)cboComparisonCondition.Adapter.GetItem(i);
                            if (ExternalMethod.ToInt(item.codeValue) == 2)
                            {
                                cboComparisonCondition.SetSelection(i);
                                break;
                            }
                        }
                        break;

                    default:
                        // With no loaded row, res is 0 anyway. This branch writes the literal "0"
                        // rather than formatting res.
                        if (scheduleUnit485 == null)
                        {
                            edtRefValue.Text = "0";
                        }
                        else
                        {
                            edtRefValue.Text = res.ToString();
                        }

                        layRelayRefMac2.Visibility = ViewStates.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void SwManagerUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                bool registerMode = e.IsChecked ? true : false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 화면이 시작될때->재시작 false
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                // FuncSystem.IsRestartApp decides whether the screen closes on resume.
                // base.OnResume still runs after Finish because it sits outside the try.
                if (FuncSystem.IsRestartApp(this) == true) Finish();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
            base.OnResume();
        }

        private void SwRegisterMode_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Checked shows one label in red, unchecked the other in blue. The text only reflects
            // the switch state.
            if (e.IsChecked)
            {
                txtRegisterMode.Text = "등록";
                txtRegisterMode.SetTextColor(Color.ParseColor("#ff0000"));
            }
            else
            {
                txtRegisterMode.Text = "미등록";
                txtRegisterMode.SetTextColor(Color.ParseColor("#0000ff"));
            }
        }


        /// <summary>
        /// 오른쪽 메뉴 종료 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            // The right header button is the action button of this screen. INFO just closes,
            // ADD/UPDATE/COPY confirm and save, and DELETE confirms and removes the schedule.
            FuncSystem.Vibrator(this);

            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            try
            {
                //팝업화면
                if (mMode == Const.eMode.INFO.ToString())
                {
                    Finish();
                    return;
                }

                // The soft keyboard is toggled through this manager when a confirm dialog opens
                // and when it is confirmed or cancelled.
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);

                EditText edtPassword = new EditText(this);

                // The switch states are stored as "Y"/"N" strings in both the row records and the
                // per-MAC header records.
                string useConfirm = swUseConfirm.Checked ? "Y" : "N";
                string useManager = swManagerUse.Checked ? "Y" : "N";
                string registerMode = swRegisterMode.Checked ? "Y" : "N";
                // Formats as two-digit hour and minute separated by a colon. For example, 9:05
                // becomes "09:05".
                string actionTime = string.Format("{0:00}:{1:00}", tpActionTime.Hour, tpActionTime.Minute);
                string comment = edtComment.Text;

                NodeUnit nodeScheduleUnitRef = new NodeUnit();
                string scheduleRefMac = string.Empty;
                int scheduleRefValue = 0;
                // The default of 2 is always replaced at 333 by the code value of the selected
                // comparison entry.
                int scheduleRefComparisonConditions = 2;
                // The reference unit, its MAC and ref_info are read once here, and every saved row
                // and header record carries the same reference settings.
                nodeScheduleUnitRef = (NodeUnit)cboRelayRefMac.SelectedItem;
                scheduleRefMac = nodeScheduleUnitRef.mac_address;
                // The typed reference value is converted for the chosen reference unit by
                // FuncNodeUnit.GetRefValueaMultiple. The load side displays stored values through
                // GetRefValueDivide.
                scheduleRefValue = FuncNodeUnit.GetRefValueaMultiple(nodeScheduleUnitRef, edtRefValue.Text);
                scheduleRefComparisonConditions = ExternalMethod.ToInt(((NodeCode)cboComparisonCondition.SelectedItem).codeValue);

                switch (mMode)
                {
                    case "ADD":
                    case "UPDATE":
                    case "COPY":
                        // One digit per weekday from Sunday to Saturday, 1 when toggled on. For
                        // example, Monday, Wednesday and Friday give "0101010".
                        string day_of_week = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                            toggleSun.Checked ? 1 : 0,
                            toggleMon.Checked ? 1 : 0,
                            toggleTue.Checked ? 1 : 0,
                            toggleWed.Checked ? 1 : 0,
                            toggleThu.Checked ? 1 : 0,
                            toggleFri.Checked ? 1 : 0,
                            toggleSat.Checked ? 1 : 0);
                        // A readable weekday text, used only in the confirmation message;
                        // day_of_week itself is what gets stored.
                        string day_of_week_str = FuncStateString.DayOfWeekStringFromBinary(day_of_week);
                        // A network time check runs before the dialog opens. If it returns false,
                        // an alert shows and the switch exits without any dialog or write.
                        Task<bool> resNW = FuncNetwork.isGetDateTimeAsync();
                        bool resNet = await resNW;
                        if (resNet == false)
                        {
                            FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                            break;
                        }

                        if (mMode == Const.eMode.ADD.ToString()
                            || mMode == Const.eMode.COPY.ToString())
                        {
                            alert.SetTitle(string.Format("동작 스케줄 추가\r\n"));
                        }
                        else if (mMode == Const.eMode.UPDATE.ToString())
                        {
                            alert.SetTitle(string.Format("동작 스케줄 수정\r\n"));
                        }

                        alert.SetMessage(string.Format("{0} {1} 에 동작 스케줄을 등록 하시겠습니까?", day_of_week_str, actionTime));
                        // The same EditText is shown in the dialog, and its text is checked by
                        // FuncAuth.CheckPhoneLastNumber when the user confirms.
                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        alert.SetView(edtPassword);

                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        // Saving happens inside this async callback, after the dialog is
                        // confirmed. The values captured above (time, weekdays, switches,
                        // reference settings) are the ones written, even if the user changes
                        // controls while the dialog is open.
                        alert.SetPositiveButton("확인", async (senderAlert, args) =>
                        {
                            string CheckNumber = edtPassword.Text;

                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);//키보드 감추기

                            // If the check fails, only an alert is shown. No key is issued and
                            // nothing is deleted or written.
                            if (FuncAuth.CheckPhoneLastNumber(CheckNumber))
                            {
                                bool result = false;
                                progressBar.Visibility = ViewStates.Visible;
                                FuncLog.AlertProgress(this, "동작 스케줄을 등록 중입니다.");

                                List<NodeScheduleUnit485> listScheduleUnit485 = new List<NodeScheduleUnit485>();
                                // UPDATE first deletes the stored rows under the current key and
                                // then writes new rows under the same key. ADD and COPY instead
                                // take a fresh key, so the loaded key is never overwritten for
                                // them.
                                if (mMode == Const.eMode.UPDATE.ToString())
                                {
                                    // Runs on a worker thread. If it fails, the save stops before
                                    // anything new is written.
                                    Task<bool> resDel = Task.Run(() => { return DMLSchedule.DeleteUnit485(mScheduleKey); });
                                    result = await resDel;
                                    if (result == false)
                                    {
                                        FuncLog.AlertProgressEnd("동작 스케줄을 등록 중입니다.");
                                        FuncLog.Alert(this, "기존 동작 스케줄 삭제에 실패하였습니다.");
                                        return;
                                    }
                                }
                                else
                                {
                                    // Issues a new UNIT_SCHEDULE sequence key. An empty result
                                    // aborts the save, and mScheduleKey has already been replaced
                                    // by that empty value.
                                    Task<string> resKey = Task.Run(() => { return DMLInfo.CodeSequence(Const.eCodeSequence.UNIT_SCHEDULE.ToString(), ""); });
                                    string key = await resKey;
                                    mScheduleKey = key;
                                    if (mScheduleKey == string.Empty)
                                    {
                                        FuncLog.AlertProgressEnd("동작 스케줄을 등록 중입니다.");
                                        FuncLog.Alert(this, "동작 스케줄 등록에 실패하였습니다.");
                                        return;
                                    }
                                }

                                List<string> listMacAddress = new List<string>();
                                // Builds one record per adapter row that has a command selected.
                                // Rows whose selected entry is null or has an empty codeValue are
                                // skipped, and their MAC is not collected.
                                foreach (var item in mScheduleUnitDataAdapter.mListUnitData)
                                {
                                    // item.position is used as the layout position to find the
                                    // row's view holder on screen.
                                    ScheduleUnitDataAdapterViewHolder2 holder = (ScheduleUnitDataAdapterViewHolder2)mRecyclerView.FindViewHolderForLayoutPosition(item.position);
                                    // Only the rows on screen have a view holder. A row scrolled out of
                                    // view is bound to a new one, as the adapter binds it when it comes
                                    // back, and its command and times are read from that.
                                    if (holder == null)
                                    {
                                        holder = (ScheduleUnitDataAdapterViewHolder2)mScheduleUnitDataAdapter.OnCreateViewHolder(mRecyclerView, 0);
                                        mScheduleUnitDataAdapter.OnBindViewHolder(holder, mScheduleUnitDataAdapter.mListUnitData.IndexOf(item));
                                    }

                                    // The row's command entry: codeValue is the method, codeValue2
                                    // the register address, codeValue3 the plain value, and
                                    // codeValue4 a method value used by the button types.
                                    NodeCode nodeSelected = (NodeCode)holder.cboCommand.Adapter.GetItem(holder.cboCommand.SelectedItemPosition);
                                    if (nodeSelected != null)
                                    {
                                        if (nodeSelected.codeValue != "")
                                        {
                                            string praMethod = nodeSelected.codeValue; //명령값 : 동작/예약/단일/반전
                                            string praAction = item.unitReqRegAddr.ToString(); //행위값 : 릴레이 모터 에어컨
                                            string praAddress = nodeSelected.codeValue2; //상세명령값 : 액티노 명령이 어떤 값인지
                                            string praValue = nodeSelected.codeValue3; //키값
                                            string praRepeatCount = "0"; //반복횟수
                                            int praWaitTime = item.unitWaitTime; //기다릴 시간

                                            // Relay, motor and RM_5C2 units may need the value
                                            // combined from row inputs. Any other unit type stores
                                            // codeValue3 unchanged.
                                            switch (item.eUnitType)
                                            {
                                                case Const.eUnitType.RELAY_BUTTON:
                                                case Const.eUnitType.RELAY_TOGGLE:
                                                case Const.eUnitType.RELAY_WAIT:
                                                    // The command's address string is turned into an int
                                                    // and then into the relay register enum. That enum
                                                    // decides which inputs make up the stored value.
                                                    switch (ExternalMethod.ParseEnum<Const.eValdanorRelayRegAddr>(ExternalMethod.ToInt(praAddress)))
                                                    {
                                                        case Const.eValdanorRelayRegAddr.TOGGLE:
                                                            praValue = nodeSelected.codeValue3;
                                                            break;

                                                        // Button-style commands take the keep time from the
                                                        // row's first time box and the method from
                                                        // codeValue4. The value saved is item.regVal, read
                                                        // after both are assigned.
                                                        case Const.eValdanorRelayRegAddr.BUTTON_100MS:
                                                        case Const.eValdanorRelayRegAddr.BUTTON_SEC:
                                                        case Const.eValdanorRelayRegAddr.BUTTON_MIN:
                                                        case Const.eValdanorRelayRegAddr.BUTTON_10SEC:
                                                            item.RegKeepValue = ExternalMethod.ToInt(holder.edtRelayActionTime.Text);
                                                            item.RegMethodValue = ExternalMethod.ToInt(nodeSelected.codeValue4);
                                                            praValue = item.regVal.ToString();
                                                            break;

                                                        // Keep-style commands take both parts from the row's
                                                        // two time boxes instead of codeValue4.
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC_100MS:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC_MIN:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_SEC_10SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS_SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS_MIN:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_100MS_10SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN_SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN_100MS:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_MIN_10SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC_SEC:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC_100MS:
                                                        case Const.eValdanorRelayRegAddr.ACTION_KEEP_10SEC_MIN:
                                                            item.RegKeepValue = ExternalMethod.ToInt(holder.edtRelayActionTime.Text);
                                                            item.RegMethodValue = ExternalMethod.ToInt(holder.edtRelayActionTime2.Text);
                                                            praValue = item.regVal.ToString();
                                                            break;

                                                        // Any other relay address keeps praValue as
                                                        // codeValue3.
                                                        default:
                                                            break;
                                                    }

                                                    break;

                                                case Const.eUnitType.RM_4C2: //모터
                                                case Const.eUnitType.RM_4C4: //모터
                                                    // Motor units use their own register enum. Only the
                                                    // three ACTION_ONLY variants build the value from
                                                    // the time box and codeValue4; MOTOR uses
                                                    // codeValue3.
                                                    switch (ExternalMethod.ParseEnum<Const.eValdanorMotorRegAddr>(ExternalMethod.ToInt(praAddress)))
                                                    {
                                                        case Const.eValdanorMotorRegAddr.MOTOR:
                                                            praValue = nodeSelected.codeValue3;
                                                            break;

                                                        case Const.eValdanorMotorRegAddr.ACTION_ONLY_1SEC_2SEC:
                                                        case Const.eValdanorMotorRegAddr.ACTION_ONLY_1SEC_3SEC:
                                                        case Const.eValdanorMotorRegAddr.ACTION_ONLY_2SEC_3SEC:
                                                            item.RegKeepValue = ExternalMethod.ToInt(holder.edtRelayActionTime.Text);
                                                            item.RegMethodValue = ExternalMethod.ToInt(nodeSelected.codeValue4);
                                                            praValue = item.regVal.ToString();
                                                            break;

                                                        default:
                                                            break;
                                                    }

                                                    break;

                                                case Const.eUnitType.RM_5C2: //제어 - 10000000(열기/닫기)
                                                    // RM_5C2 uses its own register enum. The toggle
                                                    // variants store codeValue3, and the button variants
                                                    // build regVal the same way the relay buttons do.
                                                    switch (ExternalMethod.ParseEnum<Const.eValdanorRM5C2RegAddr>(ExternalMethod.ToInt(praAddress)))
                                                    {
                                                        case Const.eValdanorRM5C2RegAddr.TOGGLE:
                                                        case Const.eValdanorRM5C2RegAddr.TOGGLE_RELAY1:
                                                        case Const.eValdanorRM5C2RegAddr.TOGGLE_RELAY2:
                                                            praValue = nodeSelected.codeValue3;
                                                            break;

                                                        case Const.eValdanorRM5C2RegAddr.BUTTON:
                                                        case Const.eValdanorRM5C2RegAddr.BUTTON_100MS_RELAY1:
                                                        case Const.eValdanorRM5C2RegAddr.BUTTON_SEC_RELAY1:
                                                        case Const.eValdanorRM5C2RegAddr.BUTTON_MIN_RELAY1:
                                                        case Const.eValdanorRM5C2RegAddr.BUTTON_100MS_RELAY2:
                                                        case Const.eValdanorRM5C2RegAddr.BUTTON_SEC_RELAY2:
                                                        case Const.eValdanorRM5C2RegAddr.BUTTON_MIN_RELAY2:
                                                            item.RegKeepValue = ExternalMethod.ToInt(holder.edtRelayActionTime.Text);
                                                            item.RegMethodValue = ExternalMethod.ToInt(nodeSelected.codeValue4);
                                                            praValue = item.regVal.ToString();
                                                            break;

                                                        default:
                                                            break;
                                                    }

                                                    break;

                                                default: //그외...
                                                    praValue = nodeSelected.codeValue3;
                                                    break;
                                            }

                                            // Every record shares the schedule key, the reference
                                            // MAC, ref_info, value and condition, and the Y/N
                                            // switches. The position, MAC, unit address, command
                                            // fields, RefMac and wait time come from the row.
                                            NodeScheduleUnit485 scheduleUnit485 = new NodeScheduleUnit485(
                                                item.position,
                                                string.Empty,
                                                string.Empty,
                                                item.macAddress,
                                                string.Empty,
                                                string.Empty,
                                                mScheduleKey,
                                                scheduleRefMac,
                                                nodeScheduleUnitRef.ref_info,
                                                scheduleRefValue,
                                                scheduleRefComparisonConditions,
                                                string.Empty,
                                                string.Empty,
                                                item.unitAddress.ToString(),
                                                praMethod,
                                                praAction,
                                                praAddress,
                                                praValue,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                item.RefMac,
                                                praRepeatCount,
                                                praWaitTime,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                useConfirm,
                                                useManager,
                                                string.Empty);

                                            listScheduleUnit485.Add(scheduleUnit485);
                                            // Collects each distinct unit MAC once. These drive
                                            // the per-MAC header writes after the rows are stored.
                                            if (listMacAddress.Contains(item.macAddress) == false) listMacAddress.Add(item.macAddress);
                                        }
                                    }
                                }

                                // All row records are written in one call on a worker thread. A
                                // failure stops the save before any header record is written.
                                Task<bool> resSub = Task.Run(() => { return DMLSchedule.AddUnit485Sub(listScheduleUnit485); });
                                result = await resSub;
                                if (result == false)
                                {
                                    FuncLog.AlertProgressEnd("동작 스케줄을 등록 중입니다.");
                                    FuncLog.Alert(this, "동작 스케줄이 등록하는데 실패하였습니다.");
                                    return;
                                }

                                foreach (var item in listMacAddress)
                                {
                                    // Writes one header record per distinct MAC with the shared
                                    // time, weekdays, register mode, comment, switches and
                                    // reference settings. The call runs directly in this callback,
                                    // not on a worker thread.
                                    result = DMLSchedule.AddUnit485(mScheduleKey, item, day_of_week, actionTime, registerMode, comment, useConfirm, useManager, scheduleRefMac, nodeScheduleUnitRef.ref_info, scheduleRefValue, scheduleRefComparisonConditions);
                                }

                                // Waits 4000 ms with the progress alert still up before reporting
                                // the outcome.
                                await Task.Delay(4000);

                                // This reads the value left by the last AddUnit485 call in the
                                // loop. If no MAC was collected, it still holds the true returned
                                // by AddUnit485Sub.
                                if (result == false)
                                {
                                    FuncLog.AlertProgressEnd("동작 스케줄을 등록 중입니다.");
                                    FuncLog.Alert(this, "동작 스케줄이 등록하는데 실패하였습니다.");
                                    return;
                                }
                                FuncLog.AlertProgressEnd("동작 스케줄을 등록 중입니다.");
                                FuncLog.ToastShort(this, "동작 스케줄이 정상적으로 전달되었습니다.");

                                // Result.Ok is set only after both write steps report success, and
                                // the screen closes.
                                SetResult(Result.Ok);
                                Finish();
                            }
                            else
                            {
                                FuncLog.Alert(this, "전화번호가 틀립니다.");
                            }
                        });

                        // Cancelling only hides the keyboard. No key is issued and nothing is
                        // written.
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);//키보드 감추기
                        });

                        // The dialog is shown before focus is requested on the input box, so the
                        // keyboard opens for the field already inside the dialog.
                        Dialog dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                        break;

                    case "DELETE":
                        alert.SetTitle(string.Format("동작 스케줄 삭제\r\n"));
                        // The delete message shows only the time formatted from the picker, which
                        // getUnitSchedule set from the stored row.
                        alert.SetMessage(string.Format("{0} 동작 스케줄을 삭제하시겠습니까?", actionTime));
                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        alert.SetView((View)edtPassword);

                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        // This callback is not async. The database delete and the controller
                        // command both run in it directly.
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            string CheckNumber = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);//키보드 감추기

                            if (FuncAuth.CheckPhoneLastNumber(CheckNumber))
                            {
                                bool result = false;
                                progressBar.Visibility = ViewStates.Visible;
                                // Deletes by mScheduleKey. Only if this succeeds is the schedule
                                // command sent to the controller at mMacAddress.
                                result = DMLSchedule.DeleteRelay(mScheduleKey); //db 삭제
                                if (result == true)
                                {
                                    if (result == true)
                                    {
                                        // RELAY_SCHEDULE is sent with zero arguments and an empty
                                        // string. Only a true result sets Result.Ok and closes the
                                        // screen; a false result leaves it open with an alert.
                                        if (DMLGateway.CommandController(mMacAddress, Const.eCMDPowerController.RELAY_SCHEDULE, 0, 0, string.Empty) == true)
                                        {
                                            progressBar.Visibility = ViewStates.Gone;
                                            FuncLog.ToastShort(this, "동작 스케줄이 정상적으로 삭제 되었습니다.");
                                            SetResult(Result.Ok);
                                            Finish();
                                        }
                                        else
                                        {
                                            progressBar.Visibility = ViewStates.Gone;
                                            FuncLog.Alert(this, "동작 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                        }
                                    }
                                    else
                                    {
                                        progressBar.Visibility = ViewStates.Gone;
                                        FuncLog.Alert(this, "동작 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                    }
                                }
                                // Runs after every outcome of a confirmed delete, including a
                                // failed database delete, which shows no alert of its own.
                                progressBar.Visibility = ViewStates.Gone;
                                FuncLog.AlertProgressEnd("동작 스케줄을 등록 중입니다.");
                            }
                            else
                            {
                                FuncLog.Alert(this, "전화번호가 틀립니다.");
                            }
                        });

                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);//키보드 감추기
                        });

                        Dialog dialogDel = alert.Create();
                        dialogDel.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 왼쪽 메뉴 새로고침 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this);
            try
            {
                // Returns Result.Ok to the caller and closes, even though nothing is saved here.
                // Finish runs after the try, so the screen closes even if SetResult throws.
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }

        /// <summary>
        /// Loads the schedule rows and sets up every control from them. It returns true once the
        /// list adapter is attached, and false only when an exception is caught and logged.
        /// </summary>
        private async Task<bool> getUnitSchedule()
        {
            try
            {
                progressBar.Visibility = ViewStates.Visible;
                // Rows are fetched for the current store and mScheduleKey. The call is
                // synchronous, so it runs on the UI thread before the first await below.
                mNodeScheduleUnits = DMLSchedule.GetUnit485ScheduleDataList(BeanFactory.Current.nodeStore.store_id, mScheduleKey);

                // Codes of type UNIT_TYPE whose codeValue2 is the ACTION group. Their codeValue
                // strings decide which unit types count as action units.
                List<NodeCode> listNodeCode = BeanFactory.Info.listCode
                    .Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() && i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString())
                    .ToList();
                // Keeps a row only if its unitTypeKey contains at least one of those code values.
                // A row whose key contains none of them is dropped and is never shown or re-saved.
                mNodeScheduleUnits = mNodeScheduleUnits.Where(n => listNodeCode.Count(s => n.unitTypeKey.Contains(s.codeValue)) != 0).ToList();

                // Looks up the same view as the swUseConfirm field under a local name, and the
                // switch updates below go through it.
                Switch swUseConfirm = FindViewById<Switch>(Resource.Id.swUseConfirm);

                List<NodeUnit> listNodeUnit = new List<NodeUnit>();

                //참조 맥 공조기 Spinner 생성
                Task<List<NodeUnit>> getTask2 = Task.Run(() => { return DMLGroup.GetViewListUnit2Async(string.Empty, string.Empty, string.Empty, string.Empty, false); });
                listNodeUnit = await getTask2;
                List<NodeUnit> listRefMac = FuncNodeUnit.GetRefMac(listNodeUnit);
                // Filling the spinner at position 0 fires CboRelayRefMac_ItemSelected. That
                // handler relies on mNodeScheduleUnits, which is already loaded above.
                FuncControl.Spinner<NodeUnit>.ListValue(listRefMac, ref cboRelayRefMac, this, pPosition: 0, pAlignH: Const.eAlignH.Left);

                NodeScheduleUnit485 scheduleUnit485 = mNodeScheduleUnits.ToList().FirstOrDefault();
                if (scheduleUnit485 != null)
                {
                    //참조 맥 설정
                    for (int i = 0; i < cboRelayRefMac.Adapter.Count; i++)
                    {
                        NodeUnit item = (NodeUnit)cboRelayRefMac.Adapter.GetItem(i);
                        // A spinner entry matches the stored reference only when the MAC, unit id,
                        // function and start address all agree. With no match, position 0 stays
                        // selected.
                        if (item.mac_address == scheduleUnit485.schedule_ref_mac_address
                            && item.iUnit_id == scheduleUnit485.schedule_ref_info_address
                            && item.function == scheduleUnit485.schedule_ref_info_function
                            && item.req_start_address == scheduleUnit485.schedule_ref_info_start_address)
                        {
                            cboRelayRefMac.SetSelection(i);
                            break;
                        }
                    }
                }
                for (int i = 0; i < cboComparisonCondition.Adapter.Count; i++)
                {
                    NodeCode item = (NodeCode)cboComparisonCondition.Adapter.GetItem(i);
                    // Selects the stored comparison condition by code value. With no loaded row,
                    // or no matching entry, the earlier selection stays.
                    if (scheduleUnit485 != null && ExternalMethod.ToInt(item.codeValue) == scheduleUnit485.schedule_ref_over)
                    {
                        cboComparisonCondition.SetSelection(i);
                        break;
                    }
                }

                if (mNodeScheduleUnits != null)
                {
                    if (mNodeScheduleUnits.Count > 0)
                    {
                        // The first row supplies the header values shown on screen; the other rows
                        // only feed the list.
                        string dayOfWeek = mNodeScheduleUnits[0].DayOfWeek.ToString();
                        string actionTime = mNodeScheduleUnits[0].ActionTime.ToString();
                        bool uc = mNodeScheduleUnits[0].useConfirm;
                        bool um = mNodeScheduleUnits[0].useManager;

                        swUseConfirm.Checked = uc;
                        swManagerUse.Checked = um;
                        // Expects at least four characters with the hour first and the minute
                        // next. For example, "0930" gives 9:30. A shorter value falls back to the
                        // current time.
                        if (actionTime.Length >= 4)
                        {
                            tpActionTime.Hour = FuncMath.Vali(actionTime.Substring(0, 2));
                            tpActionTime.Minute = FuncMath.Vali(actionTime.Substring(2, 2));
                        }
                        else
                        {
                            tpActionTime.Hour = FuncMath.Vali(DateTime.Now.ToString("HH"));
                            tpActionTime.Minute = FuncMath.Vali(DateTime.Now.ToString("mm"));
                        }
                        // Each of the first seven characters sets one toggle from Sunday to
                        // Saturday. For example, "0111110" turns on Monday to Friday. A shorter
                        // string leaves every toggle unchanged.
                        if (dayOfWeek.Length >= 7)
                        {
                            toggleSun.Checked = dayOfWeek.Substring(0, 1) == "1" ? true : false;
                            toggleMon.Checked = dayOfWeek.Substring(1, 1) == "1" ? true : false;
                            toggleTue.Checked = dayOfWeek.Substring(2, 1) == "1" ? true : false;
                            toggleWed.Checked = dayOfWeek.Substring(3, 1) == "1" ? true : false;
                            toggleThu.Checked = dayOfWeek.Substring(4, 1) == "1" ? true : false;
                            toggleFri.Checked = dayOfWeek.Substring(5, 1) == "1" ? true : false;
                            toggleSat.Checked = dayOfWeek.Substring(6, 1) == "1" ? true : false;
                        }

                        EditText edt = FindViewById<EditText>(Resource.Id.edtComment);
                        edt.Text = mNodeScheduleUnits[0].Comment;
                    }
                    else
                    {
                        // With no stored row, the confirm switch starts on, and the time and
                        // weekdays keep their defaults.
                        swUseConfirm.Checked = true;
                    }

                    //리스트 추가
                    GridLayoutManager mLayoutManager = new GridLayoutManager(this, 1);
                    mRecyclerView.SetLayoutManager(mLayoutManager);
                    mScheduleUnitDataAdapter = new ScheduleUnitDataAdapter2(mNodeScheduleUnits, this);
                    // The mode is set before the adapter is attached, so each row binds with it.
                    mScheduleUnitDataAdapter.mMode = mMode; //모드를 따른다.
                    mRecyclerView.SetAdapter(mScheduleUnitDataAdapter);

                    progressBar.Visibility = ViewStates.Gone;
                    return true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only after a caught exception. The progress bar is hidden here because the
            // success path returns earlier.
            progressBar.Visibility = ViewStates.Gone;
            return false;
        }
    }
}
