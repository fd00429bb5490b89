/*
 * Shows and edits the stored settings of one unit reached through a gateway: four stage
 * temperatures, a temperature correction, the unit address, and for each of four control stages a
 * mode, an output delay and an output deviation. The gateway, address and unit type come from the
 * intent. Selecting the unit type puts a command NodeCode into each send button's Tag and then
 * loads the stored values with ReadData. A value button opens a bounded number dialog that only
 * changes its own text. Its paired send button scales that text to an integer, writes it, requests
 * the register again and reloads the screen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// Portrait-only screen. OnCreate sets its layout and Init wires the views.
    /// </summary>
    [Activity(Label = "SettingFOX_2001FR", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingFOX_2001FR : Activity
    {
        /// <summary>
        /// Shared busy dialog. SetDataDouble, BtnReadData_Click and the swipe handler show it
        /// before their command sequence and dismiss it on success and in their catch blocks.
        /// </summary>
        private dProgressDialog mProgress;

        private SwipeRefreshLayout mSwipeRefreshLayout;
        private LinearLayout layAddr;
        /// <summary>
        /// The gateway and unit type spinners are disabled in Init, so they keep the values chosen
        /// from the intent. Only the address spinner can change, and only when the user has the
        /// Setup flag.
        /// </summary>
        private Spinner cboGateway, cboUnitAddr, cboUnitType;
        private Button btnReadData;
        /// <summary>
        /// The edt* fields are Buttons that act as value displays. ReadData or an input dialog sets
        /// their Text, and SetDataDouble parses that Text when the matching btn* is tapped.
        /// </summary>
        private Button edtAddr;
        private Button edtCorrectionTemp;
        private Button edtSetting1, edtSetting2, edtSetting3, edtSetting4;
        private Button edtControl1, edtOutDelay1, edtOutDiviation1;
        private Button edtControl2, edtOutDelay2, edtOutDiviation2;
        private Button edtControl3, edtOutDelay3, edtOutDiviation3;
        private Button edtControl4, edtOutDelay4, edtOutDiviation4;
        /// <summary>
        /// The btn* fields send values. Each one's Tag holds the NodeCode command assigned in
        /// CboUnitType_ItemSelected, and SetDataDouble refuses to send while the Tag is null.
        /// </summary>
        private Button btnAddr, btnCorrectionTemp;
        private Button btnSetting1, btnSetting2, btnSetting3, btnSetting4;
        private Button btnControl1, btnOutDelay1, btnOutDiviation1;
        private Button btnControl2, btnOutDelay2, btnOutDiviation2;
        private Button btnControl3, btnOutDelay3, btnOutDiviation3;
        private Button btnControl4, btnOutDelay4, btnOutDiviation4;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;

        private TextView mTxtTitle;

        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Holds every CTRL_485_TYPE code from BeanFactory.Info.listCodeGroup, loaded in Init.
        /// mListSubGroup is rebuilt from it on each unit type selection and holds only that type's
        /// HOLDING codes.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Replaced by the gateway spinner's selected item. Its mac_address is passed to every
        /// command, delete and query on this screen.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();

        /// <summary>
        /// Text values from the intent extras. They stay empty if reading the extras throws.
        /// </summary>
        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        private string mUnitType = string.Empty;

        /// <summary>
        /// Numeric unit address used by every command and query. It starts from the unit_id extra,
        /// and the address spinner's handler overwrites it afterwards.
        /// </summary>
        private int mUnitAddr = 0;

        /// <summary>
        /// Builds the screen. The extras are read first so Init can use mMacAddress, mUnitAddr and
        /// mUnitType to preselect the spinners.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.SubAct_SettingFOX_2001FR);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView titleTextView = (TextView)FindViewById(Resource.Id.textview_sub_title);

                // Reading the extras has its own try so a missing bundle or value only gets
                // written to the console. The remaining setup still runs with the field defaults.
                try
                {
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    // The address is kept as text and as an int. The int sets the spinner's
                    // starting index and is sent with every command.
                    mUnitAddr = mUnitAddress.ToInt();
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (Exception err) { Console.WriteLine(err.StackTrace); }

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout_unit_list);
                // A pull-down reloads stored values only. It does not send read requests to the
                // unit.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.topMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.topMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.textview_sub_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.icon_back_arrow);
                mMenuRight.SetBackgroundResource(Resource.Drawable.icon_right_hamburg);

                // The title shows the unit name passed in the unit_name extra.
                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;

                Init();
            }
            catch (Exception ex)
            {
                // Setup failures are only logged. The activity stays open with whatever was wired
                // before the exception.
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        /// <summary>
        /// Reloads from storage through ReadData. The swipe indicator stops as soon as the load
        /// ends, while the progress dialog stays one more second before closing.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                await ReadData();
                
                mSwipeRefreshLayout.Refreshing = false;

                await Task.Delay(1000);

                mProgress.Dismiss();
            }
            catch (Exception)
            {
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Looks up every spinner and button and attaches handlers. Selecting the unit type here
        /// leads to the first tag assignment and data load.
        /// </summary>
        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Keeps only the codes whose codeType is CTRL_485_TYPE. CboUnitType_ItemSelected
                // filters this list again by unit type and HOLDING subgroup.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = (Spinner)FindViewById(Resource.Id.cboGateway);
                // Fills the gateway list using the intent's MAC address. The ItemSelected handler
                // then stores the chosen NodeGateway in mNodeGateway.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.cbo_unit_addr);
                // The list runs from 1 to 254, so the starting index is the address minus one; for
                // example, address 5 selects index 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, (mUnitAddr - 1), 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)FindViewById(Resource.Id.cboUnitType);

                List<NodeCode> listUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only unit types whose groupType is UNIT485 are offered. The intent's unit_type
                // is passed to choose which one is shown.
                List<NodeCode> listUnit485 = listUnitType.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();

                FuncControl.SpinnerCodeValue(listUnit485, ref cboUnitType, this, mUnitType, Const.eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Both spinners are locked after being filled, so the gateway and type cannot be
                // changed from this screen.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                btnReadData = (Button)FindViewById(Resource.Id.btn_read_data);
                btnReadData.Click += BtnReadData_Click;

                layAddr = (LinearLayout)FindViewById(Resource.Id.lay_addr);

                // The Setup flag decides whether the address row is visible and whether the
                // address spinner can be used.
                if (BeanFactory.User.Setup)
                {
                    layAddr.Visibility = ViewStates.Visible;
                    cboUnitAddr.Enabled = true;
                }
                else
                {
                    layAddr.Visibility = ViewStates.Gone;
                    cboUnitAddr.Enabled = false;
                }

                #region * ----- 값 -----
                // Value buttons. Each opens an input dialog with its own range, and the chosen
                // value only updates the button's text.
                edtAddr = (Button)FindViewById(Resource.Id.edt_addr);
                edtAddr.Click += EdtAddr_Click;

                edtCorrectionTemp = (Button)FindViewById(Resource.Id.edt_setting_temp_correction);
                edtCorrectionTemp.Click += EdtCorrectionTemp_Click;

                edtSetting1 = (Button)FindViewById(Resource.Id.edt_setting1);
                edtSetting1.Click += EdtSetting1_Click;

                edtSetting2 = (Button)FindViewById(Resource.Id.edt_setting2);
                edtSetting2.Click += EdtSetting2_Click;

                edtSetting3 = (Button)FindViewById(Resource.Id.edt_setting3);
                edtSetting3.Click += EdtSetting3_Click;

                edtSetting4 = (Button)FindViewById(Resource.Id.edt_setting4);
                edtSetting4.Click += EdtSetting4_Click;

                edtControl1 = (Button)FindViewById(Resource.Id.edt_control1);
                edtControl1.Click += EdtControl1_Click;

                edtOutDelay1 = (Button)FindViewById(Resource.Id.edt_out_delay1);
                edtOutDelay1.Click += EdtOutDelay1_Click;

                edtOutDiviation1 = (Button)FindViewById(Resource.Id.edt_out_diviation1);
                edtOutDiviation1.Click += EdtOutDiviation1_Click;

                edtControl2 = (Button)FindViewById(Resource.Id.edt_control2);
                edtControl2.Click += EdtControl2_Click;

                edtOutDelay2 = (Button)FindViewById(Resource.Id.edt_out_delay2);
                edtOutDelay2.Click += EdtOutDelay2_Click;

                edtOutDiviation2 = (Button)FindViewById(Resource.Id.edt_out_diviation2);
                edtOutDiviation2.Click += EdtOutDiviation2_Click;

                edtControl3 = (Button)FindViewById(Resource.Id.edt_control3);
                edtControl3.Click += EdtControl3_Click;

                edtOutDelay3 = (Button)FindViewById(Resource.Id.edt_out_delay3);
                edtOutDelay3.Click += EdtOutDelay3_Click;

                edtOutDiviation3 = (Button)FindViewById(Resource.Id.edt_out_diviation3);
                edtOutDiviation3.Click += EdtOutDiviation3_Click;

                edtControl4 = (Button)FindViewById(Resource.Id.edt_control4);
                edtControl4.Click += EdtControl4_Click;

                edtOutDelay4 = (Button)FindViewById(Resource.Id.edt_out_delay4);
                edtOutDelay4.Click += EdtOutDelay4_Click;

                edtOutDiviation4 = (Button)FindViewById(Resource.Id.edt_out_diviation4);
                edtOutDiviation4.Click += EdtOutDiviation4_Click;

                #endregion

                #region * ----- 버튼 -----
                // Send buttons. Each passes its paired value button and a scale factor to
                // SetDataDouble.
                btnAddr = (Button)FindViewById(Resource.Id.btn_addr);
                btnAddr.Click += BtnAddr_Click;

                btnCorrectionTemp = (Button)FindViewById(Resource.Id.btn_setting_temp_correction);
                btnCorrectionTemp.Click += BtnCorrectionTemp_Click;

                btnSetting1 = (Button)FindViewById(Resource.Id.btn_set1);
                btnSetting1.Click += BtnSetting1_Click;

                btnSetting2 = (Button)FindViewById(Resource.Id.btn_set2);
                btnSetting2.Click += BtnSetting2_Click;

                btnSetting3 = (Button)FindViewById(Resource.Id.btn_set3);
                btnSetting3.Click += BtnSetting3_Click;

                btnSetting4 = (Button)FindViewById(Resource.Id.btn_set4);
                btnSetting4.Click += BtnSetting4_Click;

                btnControl1 = (Button)FindViewById(Resource.Id.btn_control1);
                btnControl1.Click += BtnControl1_Click;

                btnOutDelay1 = (Button)FindViewById(Resource.Id.btn_out_delay1);
                btnOutDelay1.Click += BtnOutDelay1_Click;

                btnOutDiviation1 = (Button)FindViewById(Resource.Id.btn_out_diviation1);
                btnOutDiviation1.Click += BtnOutDiviation1_Click;

                btnControl2 = (Button)FindViewById(Resource.Id.btn_control2);
                btnControl2.Click += BtnControl2_Click;

                btnOutDelay2 = (Button)FindViewById(Resource.Id.btn_out_delay2);
                btnOutDelay2.Click += BtnOutDelay2_Click;

                btnOutDiviation2 = (Button)FindViewById(Resource.Id.btn_out_diviation2);
                btnOutDiviation2.Click += BtnOutDiviation2_Click;

                btnControl3 = (Button)FindViewById(Resource.Id.btn_control3);
                btnControl3.Click += BtnControl3_Click;

                btnOutDelay3 = (Button)FindViewById(Resource.Id.btn_out_delay3);
                btnOutDelay3.Click += BtnOutDelay3_Click;

                btnOutDiviation3 = (Button)FindViewById(Resource.Id.btn_out_diviation3);
                btnOutDiviation3.Click += BtnOutDiviation3_Click;

                btnControl4 = (Button)FindViewById(Resource.Id.btn_control4);
                btnControl4.Click += BtnControl4_Click;

                btnOutDelay4 = (Button)FindViewById(Resource.Id.btn_out_delay4);
                btnOutDelay4.Click += BtnOutDelay4_Click;

                btnOutDiviation4 = (Button)FindViewById(Resource.Id.btn_out_diviation4);
                btnOutDiviation4.Click += BtnOutDiviation4_Click;

                #endregion

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        #region * ---------- 설정값 설정 명령어 모음 ----------

        #region * 통신 주소
        /// <summary>
        /// The address is sent unscaled. When the command's subKey is ADDR_CHANGE, SetDataDouble
        /// moves the address spinner to the new address before re-reading.
        /// </summary>
        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtAddr);
        }

        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // Accepts whole numbers from 1 to 99, a narrower range than the 1 to 254 the address
            // spinner lists.
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 99 ]", 1, 99, edtAddr);
        }
        #endregion

        #region * 4단 제어
        private async void BtnOutDiviation4_Click(object sender, EventArgs e)
        {
            // Deviation is sent times 10, so 1.5 goes out as 15. ReadData shows deviations as
            // unitValueSigned divided by 10.
            await SetDataDouble(sender, edtOutDiviation4, 10);
        }

        private async void BtnOutDelay4_Click(object sender, EventArgs e)
        {
            // Delay is sent times 100, so 9.59 goes out as 959. ReadData shows delays as unitValue
            // divided by 100.
            await SetDataDouble(sender, edtOutDelay4, 100);
        }

        private async void BtnControl4_Click(object sender, EventArgs e)
        {
            // The control mode is a whole number and is sent without scaling.
            await SetDataDouble(sender, edtControl4);
        }
        #endregion

        #region * 3단 제어
        /// <summary>
        /// Stage 3 uses the same factors as stage 4: deviation times 10, delay times 100, mode
        /// unscaled.
        /// </summary>
        private async void BtnOutDiviation3_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtOutDiviation3, 10);
        }

        private async void BtnOutDelay3_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtOutDelay3, 100);
        }

        private async void BtnControl3_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtControl3);
        }
        #endregion

        #region * 2단 제어
        /// <summary>
        /// Stage 2 uses the same factors: deviation times 10, delay times 100, mode unscaled.
        /// </summary>
        private async void BtnOutDiviation2_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtOutDiviation2, 10);
        }

        private async void BtnOutDelay2_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtOutDelay2, 100);
        }

        private async void BtnControl2_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtControl2);
        }
        #endregion

        #region * 1단 제어
        /// <summary>
        /// Stage 1 uses the same factors: deviation times 10, delay times 100, mode unscaled.
        /// </summary>
        private async void BtnOutDiviation1_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtOutDiviation1, 10);
        }

        private async void BtnOutDelay1_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtOutDelay1, 100);
        }

        private async void BtnControl1_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtControl1);
        }
        #endregion

        #region * 단설정
        private async void BtnSetting4_Click(object sender, EventArgs e)
        {
            // Stage temperatures are sent in tenths: 25.5 becomes 255, and ReadData divides the
            // signed value by 10 to show 25.5 again.
            await SetDataDouble(sender, edtSetting4, 10);
        }

        private async void BtnSetting3_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtSetting3, 10);
        }

        private async void BtnSetting2_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtSetting2, 10);
        }

        private async void BtnSetting1_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtSetting1, 10);
        }
        #endregion

        #region * 4단 제어
        private async void EdtOutDiviation4_Click(object sender, EventArgs e)
        {
            // The dialog accepts 0.1 to 19.9. The result stays as text until btnOutDiviation4 is
            // tapped.
            await InputDataDouble("4단제어 출력 편차온도", "온도4 편차온도 설정 [ 0.00 ~ 19.9(분,초) ]", 0.1, 19.9, edtOutDiviation4);
        }

        private async void EdtOutDelay4_Click(object sender, EventArgs e)
        {
            // The dialog accepts 0 to 9.59, which is sent as 0 to 959 after scaling by 100.
            await InputDataDouble("4단제어 출력 지연시간", "온도4 출력 지연시간 [ 0.00 ~ 9.59(분,초) ]", 0, 9.59, edtOutDelay4);
        }

        private async void EdtControl4_Click(object sender, EventArgs e)
        {
            // The dialog accepts whole numbers from 0 to 9. They are sent as they are.
            await InputData("4단제어 정역", "온도4 쿨링(C) 히팅(H)  선택 [ 0=C, 1~H ]", 0, 9, edtControl4);
        }
        #endregion

        #region * 3단 제어
        private async void EdtOutDiviation3_Click(object sender, EventArgs e)
        {
            await InputDataDouble("3단제어 출력 편차온도", "온도3 편차온도 설정 [ 0.00 ~ 19.9(분,초) ]", 0.1, 19.9, edtOutDiviation3);
        }

        private async void EdtOutDelay3_Click(object sender, EventArgs e)
        {
            await InputDataDouble("3단제어 출력 지연시간", "온도3 출력 지연시간 [ 0.00 ~ 9.59(분,초) ]", 0, 9.59, edtOutDelay3);
        }

        private async void EdtControl3_Click(object sender, EventArgs e)
        {
            await InputData("3단제어 정역", "온도3 쿨링(C) 히팅(H)  선택 [ 0=C, 1~H ]", 0, 9, edtControl3);
        }
        #endregion

        #region * 2단 제어
        private async void EdtOutDiviation2_Click(object sender, EventArgs e)
        {
            await InputDataDouble("2단제어 출력 편차온도", "온도2 편차온도 설정 [ 0.00 ~ 19.9(분,초) ]", 0.1, 19.9, edtOutDiviation2);
        }

        private async void EdtOutDelay2_Click(object sender, EventArgs e)
        {
            await InputDataDouble("2단제어 출력 지연시간", "온도2 출력 지연시간 [ 0.00 ~ 9.59(분,초) ]", 0, 9.59, edtOutDelay2);
        }

        private async void EdtControl2_Click(object sender, EventArgs e)
        {
            await InputData("2단제어 정역", "온도2 쿨링(C) 히팅(H)  선택 [ 0=C, 1~H ]", 0, 9, edtControl2);
        }
        #endregion

        #region * 1단 제어
        private async void EdtOutDiviation1_Click(object sender, EventArgs e)
        {
            await InputDataDouble("1단제어 출력 편차온도", "온도1 편차온도 설정 [ 0.00 ~ 19.9(분,초) ]", 0.1, 19.9, edtOutDiviation1);
        }

        private async void EdtOutDelay1_Click(object sender, EventArgs e)
        {
            await InputDataDouble("1단제어 출력 지연시간", "온도1 출력 지연시간 [ 0.00 ~ 9.59(분,초) ]", 0, 9.59, edtOutDelay1);
        }

        private async void EdtControl1_Click(object sender, EventArgs e)
        {
            await InputData("1단제어 정역", "온도1 쿨링(C) 히팅(H)  선택 [ 0=C, 1~H ]", 0, 9, edtControl1);
        }
        #endregion

        #region * 단설정
        private async void EdtSetting4_Click(object sender, EventArgs e)
        {
            // The dialog accepts -55 to 99.9. Sent times 10, -55 becomes -550 before
            // FuncMath.getUnsigned turns it into the register integer.
            await InputDataDouble("4단 온도 설정", "4단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, edtSetting4);
        }

        private async void EdtSetting3_Click(object sender, EventArgs e)
        {
            await InputDataDouble("3단 온도 설정", "3단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, edtSetting3);
        }

        private async void EdtSetting2_Click(object sender, EventArgs e)
        {
            await InputDataDouble("2단 온도 설정", "2단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, edtSetting2);
        }

        private async void EdtSetting1_Click(object sender, EventArgs e)
        {
            await InputDataDouble("1단 온도 설정", "1단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, edtSetting1);
        }

        private async void EdtCorrectionTemp_Click(object sender, EventArgs e)
        {
            // The dialog accepts -10 to 10, which is sent times 10 as -100 to 100 before
            // FuncMath.getUnsigned.
            await InputDataDouble("온도 보정", "보정할 온도의 값을 입력하세요. [ -10.0 ~ 10℃ ]", -10, 10, edtCorrectionTemp);
        }

        /// <summary>
        /// SetDataDouble catches and logs its own failures, so this outer catch only sees errors
        /// raised outside that call.
        /// </summary>
        private async void BtnCorrectionTemp_Click(object sender, EventArgs e)
        {
            try
            {
                await SetDataDouble(sender, edtCorrectionTemp, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Sends one value and refreshes the screen. The steps are: write the scaled value, pause,
        /// follow an address change, delete the stored rows, request the register again, pause,
        /// then run ReadData. The pauses add up to at least 5 seconds with the dialog shown.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // The tapped send button's Tag supplies the command. A button with no tag (the
                // unit type has no such code) gets a toast and nothing is sent.
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;

                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // A blank value, as left by ReadData when no row came back for that register, is
                // refused before the dialog is shown.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // Worked example: the text 25.5 with pMultiple 10 gives 255.0, and
                // FuncMath.getUnsigned makes the integer that is sent.
                double tmp = button.Text.ToDouble();
                int intRegisterValue = FuncMath.getUnsigned(tmp * pMultiple);

                // Passes the gateway MAC, the current address, the command's codeValue and
                // codeValue2, the argument "6" and the scaled value as text.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, intRegisterValue.ToString());

                // Fixed 3-second pause after the write. Address changes are followed only after
                // this pause.
                await Task.Delay(3000);
                // 주소를 바꾼 경우 새 주소로 따라가서 확인한다 (the spinner sets mUnitAddr).
                if (nodeCode.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString()) cboUnitAddr.SetSelection(intRegisterValue - 1);

                // Deletes stored rows for this address selected by the command's codeValue3. It
                // then requests the same codeValue and codeValue2 again with the arguments "3" and
                // "1".
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                // A 2-second pause before ReadData, so the reload runs after the request has had
                // time to answer.
                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
                mProgress.Dismiss();
            }

        }

        /// <summary>
        /// Opens a whole-number dialog seeded with the button's current text. An answer outside
        /// minValue to maxValue gets a toast and leaves the text unchanged.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int userAnswer = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());

                if (userAnswer >= minValue && userAnswer <= maxValue)
                {
                    // Only the display text changes here. Nothing reaches the unit until the
                    // paired send button is tapped.
                    button.Text = string.Format("{0}", userAnswer);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        /// <summary>
        /// The decimal version of InputData: the same seeding, range check and toast, with the
        /// value written back through string.Format so the send button parses it later.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double userAnswer = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());

                if (userAnswer >= minValue && userAnswer <= maxValue)
                {
                    button.Text = string.Format("{0}", userAnswer);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("[ {0} ~ {1} ] 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        /// <summary>
        /// Asks the unit for every HOLDING register of the selected type, then reloads. The message
        /// estimates 3 seconds per code; for example, 4 codes show 12. The waits add up to 2.5
        /// seconds per code plus 2 seconds.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", (mListSubGroup.Count * 3)));
                mProgress.Show();

                // Passes an empty codeValue3, where SetDataDouble passes a single command's
                // codeValue3.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                // One request per code, 2.5 seconds apart. If mListSubGroup is empty, no request
                // is sent and the method goes straight to the delays and ReadData.
                foreach (NodeCode item in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1");
                    await Task.Delay(2500);
                }

                await Task.Delay(1000);
                await ReadData();
                await Task.Delay(1000);

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Loads the stored rows for the current gateway and address. It blanks every value button
        /// first, so a register missing from the result shows as empty, then fills the buttons by
        /// unitStartAddress.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                List<NodeUnit485> listUnit485 = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                edtAddr.Text = string.Empty;

                edtSetting1.Text = string.Empty;
                edtSetting2.Text = string.Empty;
                edtSetting3.Text = string.Empty;
                edtSetting4.Text = string.Empty;

                edtCorrectionTemp.Text = string.Empty;

                edtControl1.Text = string.Empty;
                edtOutDelay1.Text = string.Empty;
                edtOutDiviation1.Text = string.Empty;

                edtControl2.Text = string.Empty;
                edtOutDelay2.Text = string.Empty;
                edtOutDiviation2.Text = string.Empty;

                edtControl3.Text = string.Empty;
                edtOutDelay3.Text = string.Empty;
                edtOutDiviation3.Text = string.Empty;

                edtControl4.Text = string.Empty;
                edtOutDelay4.Text = string.Empty;
                edtOutDiviation4.Text = string.Empty;

                string value = string.Empty;
                foreach (NodeUnit485 unit485 in listUnit485)
                {
                    // A row with a non-empty errDescription shows that text in place of the
                    // number.
                    value = unit485.errDescription;

                    if (unit485.errDescription == string.Empty)
                    {
                        // The default display is signed tenths, so unitValueSigned -123 shows as
                        // -12.3. The temperatures, the correction and the deviations use it
                        // unchanged.
                        value = string.Format("{0}", (unit485.unitValueSigned / 10f));
                    }

                    // Register map: 0 to 3 are stage temperatures, 4 is the correction and 5 is
                    // the address. For stage n from 1 to 4, the mode is at 4+3n, the delay at 5+3n
                    // and the deviation at 6+3n; for example, stage 2 uses 10, 11 and 12. Address
                    // 6 and anything above 18 match no case and are skipped.
                    switch (unit485.unitStartAddress)
                    {
                        case 0:
                            edtSetting1.Text = value;
                            break;
                        case 1:
                            edtSetting2.Text = value;
                            break;
                        case 2:
                            edtSetting3.Text = value;
                            break;
                        case 3:
                            edtSetting4.Text = value;
                            break;
                        case 4:
                            edtCorrectionTemp.Text = value;
                            break;
                        case 5:
                            if (unit485.errDescription == string.Empty)
                            {
                                // The address is shown as the raw unsigned unitValue, without
                                // scaling.
                                value = string.Format("{0}", unit485.unitValue);
                            }
                            edtAddr.Text = value;
                            break;
                        case 7:
                            if (unit485.errDescription == string.Empty)
                            {
                                // Control modes are shown as the raw unsigned unitValue, matching
                                // the unscaled send.
                                value = string.Format("{0}", unit485.unitValue);
                            }
                            edtControl1.Text = value;
                            break;
                        case 8:
                            if (unit485.errDescription == string.Empty)
                            {
                                // Delays are shown as unsigned hundredths, so 959 displays as
                                // 9.59.
                                value = string.Format("{0}", (unit485.unitValue / 100f));
                            }
                            edtOutDelay1.Text = value;
                            break;
                        case 9:
                            edtOutDiviation1.Text = value;
                            break;
                        case 10:
                            if (unit485.errDescription == string.Empty)
                            {
                                value = string.Format("{0}", unit485.unitValue);
                            }
                            edtControl2.Text = value;
                            break;
                        case 11:
                            if (unit485.errDescription == string.Empty)
                            {
                                value = string.Format("{0}", (unit485.unitValue / 100f));
                            }
                            edtOutDelay2.Text = value;
                            break;
                        case 12:
                            edtOutDiviation2.Text = value;
                            break;
                        case 13:
                            if (unit485.errDescription == string.Empty)
                            {
                                value = string.Format("{0}", unit485.unitValue);
                            }
                            edtControl3.Text = value;
                            break;
                        case 14:
                            if (unit485.errDescription == string.Empty)
                            {
                                value = string.Format("{0}", (unit485.unitValue / 100f));
                            }
                            edtOutDelay3.Text = value;
                            break;
                        case 15:
                            edtOutDiviation3.Text = value;
                            break;
                        case 16:
                            if (unit485.errDescription == string.Empty)
                            {
                                value = string.Format("{0}", unit485.unitValue);
                            }
                            edtControl4.Text = value;
                            break;
                        case 17:
                            if (unit485.errDescription == string.Empty)
                            {
                                value = string.Format("{0}", (unit485.unitValue / 100f));
                            }
                            edtOutDelay4.Text = value;
                            break;
                        case 18:
                            edtOutDiviation4.Text = value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Stores the selected NodeGateway. Every later command and query reads its
                // mac_address.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // FuncMath.Vali parses the selected string item. This handler does not reload, so
                // the values shown stay from the previous address until the next read or send.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Runs for the type chosen in Init. It assigns commands to the send buttons and
                // then loads values.
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Keeps the CTRL_485_TYPE codes whose Key equals the selected type's codeValue and
                // whose subGroup is HOLDING.
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();

                // subKey picks the row of buttons and subKeyAction picks the stage. A later code
                // with the same pair overwrites an earlier Tag, and unknown subKeys or actions
                // leave every Tag unchanged.
                foreach (NodeCode code in mListSubGroup)
                {
                    switch (code.subKey)
                    {
                        case "ADDR_CHANGE":
                            btnAddr.Tag = code;
                            break;
                        case "CONTROL":
                            switch (code.subKeyAction)
                            {
                                case "1":
                                    btnControl1.Tag = code;
                                    break;
                                case "2":
                                    btnControl2.Tag = code;
                                    break;
                                case "3":
                                    btnControl3.Tag = code;
                                    break;
                                case "4":
                                    btnControl4.Tag = code;
                                    break;
                            }
                            break;
                        case "SETTING":
                            switch (code.subKeyAction)
                            {
                                case "1":
                                    btnSetting1.Tag = code;
                                    break;
                                case "2":
                                    btnSetting2.Tag = code;
                                    break;
                                case "3":
                                    btnSetting3.Tag = code;
                                    break;
                                case "4":
                                    btnSetting4.Tag = code;
                                    break;
                            }
                            break;
                        case "OUT_DELAY":
                            switch (code.subKeyAction)
                            {
                                case "1":
                                    btnOutDelay1.Tag = code;
                                    break;
                                case "2":
                                    btnOutDelay2.Tag = code;
                                    break;
                                case "3":
                                    btnOutDelay3.Tag = code;
                                    break;
                                case "4":
                                    btnOutDelay4.Tag = code;
                                    break;
                            }
                            break;
                        case "OUT_DEVIATION":
                            switch (code.subKeyAction)
                            {
                                case "1":
                                    btnOutDiviation1.Tag = code;
                                    break;
                                case "2":
                                    btnOutDiviation2.Tag = code;
                                    break;
                                case "3":
                                    btnOutDiviation3.Tag = code;
                                    break;
                                case "4":
                                    btnOutDiviation4.Tag = code;
                                    break;
                            }
                            break;
                        case "CORRECTION":
                            switch (code.subKeyAction)
                            {
                                // Correction has only the TEMP action, which goes to
                                // btnCorrectionTemp.
                                case "TEMP":
                                    btnCorrectionTemp.Tag = code;
                                    break;
                            }
                            break;
                    }
                }

                // Reloads after tagging so the screen reflects the newly selected type.
                await ReadData();

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        /// <summary>
        /// Attached to the progress dialog's back event in OnCreate. The empty body means this
        /// activity takes no action on it.
        /// </summary>
        private void MProgress_OnMyBackPressed(object sender, EventArgs e) { }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Closes this screen whenever FuncSystem.IsRestartApp reports true on resume.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        // 메뉴 버튼 클릭했을 때 (TopMenuLeft)
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Vibrates as feedback, then closes this screen.
                FuncSystem.Vibrator(this);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }
    }
}
