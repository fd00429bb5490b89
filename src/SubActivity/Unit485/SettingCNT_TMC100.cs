/*
 * Runs a settings screen for one temperature and humidity sensor unit on the 485 bus. It reads the
 * gateway, bus address and unit type from the intent, and each selection handler later writes its
 * pick into shared state used by every command. Picking a unit type loads the HOLDING command
 * codes for that type and attaches each one to the Tag of its apply button, then loads the stored
 * register values from the server. Edit buttons open a bounded input dialog that only changes the
 * button text. Apply buttons scale that text, send a write command, request a fresh read of that
 * register and redisplay everything through ReadData.
 */
#region using Library
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#endregion using Library

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// 설명 : CNT 센서(CNT-TMC100)
    /// Date : 2021.09.16
    /// </summary>
    #region [class SettingCNT_TMC100]
    [Activity(Label = "SettingCNT_TMC100", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingCNT_TMC100 : Activity
    {
        #region [Field Member]
        /// <summary>
        /// Modal progress dialog shared by the refresh, read-all and apply paths; each path shows
        /// it and dismisses it itself.
        /// </summary>
        private dProgressDialog mProgress;    // 프로그레스바
        /// <summary>
        /// Row holding the address spinner, shown only for setup users in Init.
        /// </summary>
        private Android.Widget.LinearLayout layAddr;

        private SwipeRefreshLayout mSwipeRefreshLayout;  // 아래로 잡아당기길 기능.

        // 기본설정
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Codes of type CTRL_485_TYPE from the global code group; CboUnitType_ItemSelected narrows
        /// them to mListSubGroup.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// HOLDING codes for the selected unit type; BtnReadData_Click loops over them and uses
        /// their count for the wait estimate.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();
        /// <summary>
        /// Selected gateway; its mac_address is passed to every command and server query, and it
        /// starts as a new empty object until the gateway spinner fires.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        /// <summary>
        /// Set alongside the local item in CboUnitType_ItemSelected.
        /// </summary>
        private NodeCode mNodeUnitType = new NodeCode();

        // [스피너]
        private Spinner cboGateway;       // 게이트 웨이
        private Spinner cboUnitAddr;      // 장치 번호(Unit Addr.)
        private Spinner cboUnitType;      // 장치 타입(Unit Type.)

        // [버튼] 읽어오기
        private Button btnReadData;     // 데이터 읽어오기

        // [검사 항목]
        private Button edtAddr;
        /// <summary>
        /// Value fields are Buttons whose Text carries the current value; tapping one opens an
        /// input dialog instead of the keyboard.
        /// </summary>
        private Button edtCorrectionTemp;
        private Button edtCorrectionHumi;
        private Button edtSensorHeating;
        private Button edtPVTemp20ma;
        private Button edtPVTemp04ma;
        private Button edtPVHumi20mA;
        private Button edtPVHumi04mA;

        /// <summary>
        /// Apply buttons; each Tag holds the NodeCode command assigned when a unit type is
        /// selected, and SetDataDouble refuses to send when it is null.
        /// </summary>
        private Button btnAddr;
        private Button btnCorrectionTemp;
        private Button btnCorrectionHumi;
        private Button btnSensorHeating;
        private Button btnPVTemp20ma;
        private Button btnPVTemp04ma;
        private Button btnPVHumi20mA;
        private Button btnPVHumi04mA;
        #endregion

        #region [Local Member]
        //[TitleBar]
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        // [로컬변수]
        private string mUnitName = string.Empty;     // 장치 이름
        /// <summary>
        /// Used in Init to preselect the gateway spinner.
        /// </summary>
        private string mMacAddress = string.Empty;   // MAC 주소
        /// <summary>
        /// Raw unit_id string from the intent; only its parsed form in mUnitAddr is used
        /// afterwards.
        /// </summary>
        private string mUnitAddress = string.Empty;  // 장치 번호 (Node 단위로)
        private string mUnitType = string.Empty;     // 장치 타입
        /// <summary>
        /// Bus address 1 to 32 sent with every command; seeded from the intent and overwritten
        /// whenever the address spinner reports a selection.
        /// </summary>
        private int mUnitAddr = 0;
        #endregion

        #region [Activity Event]
        /// <summary>
        /// Builds the screen: reads the intent, wires the title bar and pull-to-refresh, then hands
        /// spinner and button setup to Init.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.CNT_TMC100);

                mProgress = new dProgressDialog(this);
                // The handler is empty, so pressing back does not close the dialog while a command
                // is running.
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                // 인텐트 값 가지고와서 저장
                try
                {
                    // Kept in its own try so missing extras do not stop the screen from building;
                    // fields assigned before a failure keep their values and the rest stay empty
                    // or zero.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = mUnitAddress.ToInt();
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                // 아래로 잡아당기면
                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.asr_layout);
                // A pull only queries the server; it sends no command to the device.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                // TitleBar
                mMenuLeft = FindViewById<ImageView>(Resource.Id.ab_icon_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.ab_icon_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.ab_txt_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_menu_left_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_menu_right_close);
                // Title shows the unit name from the intent, e.g. "설정 - " followed by that name.
                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                // Event
                mMenuLeft.Click += BtnMenuLeft_Click;
                // Init runs after the intent fields are filled because the spinners preselect by
                // mMacAddress, mUnitAddr and mUnitType.
                Init();
                return;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 아래로 잡아당기면
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Pull-to-refresh: re-reads stored values from the server and keeps the dialog up one
            // extra second after the spinner stops.
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // 서버 데이터 가져오기
                await ReadData();

                // Stops the pull spinner once data is back; the progress dialog stays one more
                // second.
                mSwipeRefreshLayout.Refreshing = false;


                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                // Dismisses the dialog so a failed read does not leave it blocking the screen.
                mProgress.Dismiss();
            }
        }

        #endregion

        #region Func
        // 초기화
        private void Init()
        {
            try
            {
                // Unit type codes are kept here; the spinner below builds its own filtered list
                // from a second lookup.
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Compares codeType to the enum name text, so only codes stored under
                // CTRL_485_TYPE are kept.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                // 게이트 웨이 리스트
                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // Gateway spinner is filled and preselected by the MAC address from the intent.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                // 장치 번호
                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnitAddr);
                // Spinner lists 1 to 32 and is given a zero-based start index, so address 5
                // selects index 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 32);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                // 장치 타입
                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                List<NodeCode> listUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types whose groupType is UNIT485 are offered.
                List<NodeCode> listSpinner = listUnitType.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(listSpinner, ref cboUnitType, this, mUnitType);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type are fixed by the intent; only the address can change, and
                // only for setup users.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                // 데이터 읽어오기
                btnReadData = FindViewById<Button>(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                layAddr = FindViewById<Android.Widget.LinearLayout>(Resource.Id.layAddr);
                // Setup users see and may change the address row; others get it hidden and
                // disabled but still use the intent address.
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

                // 통신 주소
                edtAddr = FindViewById<Button>(Resource.Id.edtAddr);
                // Tapping a value field opens its input dialog; nothing is sent until the matching
                // apply button is pressed.
                edtAddr.Click += EdtAddr_Click;

                // 보정
                edtCorrectionTemp = FindViewById<Button>(Resource.Id.edtCorrectionTemp);
                edtCorrectionTemp.Click += EdtCorrectionTemp_Click;
                edtCorrectionHumi = FindViewById<Button>(Resource.Id.edtCorrectionHumi);
                edtCorrectionHumi.Click += EdtCorrectionHumi_Click;
                // 센서 히팅
                edtSensorHeating = FindViewById<Button>(Resource.Id.edtSensorHeating);
                edtSensorHeating.Click += EdtSensorHeating_Click;
                // PV전송 설정
                edtPVTemp20ma = FindViewById<Button>(Resource.Id.edtPVTemp20ma);
                edtPVTemp20ma.Click += EdtPVTemp20ma_Click;
                edtPVTemp04ma = FindViewById<Button>(Resource.Id.edtPVTemp04ma);
                edtPVTemp04ma.Click += EdtPVTemp04ma_Click;
                edtPVHumi20mA = FindViewById<Button>(Resource.Id.edtPVHumi20mA);
                edtPVHumi20mA.Click += EdtPVHumi20mA_Click;
                edtPVHumi04mA = FindViewById<Button>(Resource.Id.edtPVHumi04mA);
                edtPVHumi04mA.Click += EdtPVHumi04mA_Click;

                // Apply buttons route to SetDataDouble with the matching value field and scale.
                btnAddr = FindViewById<Button>(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;
                btnCorrectionTemp = FindViewById<Button>(Resource.Id.btnCorrectionTemp);
                btnCorrectionTemp.Click += BtnCorrectionTemp_Click;
                btnCorrectionHumi = FindViewById<Button>(Resource.Id.btnCorrectionHumi);
                btnCorrectionHumi.Click += BtnCorrectionHumi_Click;
                btnSensorHeating = FindViewById<Button>(Resource.Id.btnSensorHeating);
                btnSensorHeating.Click += BtnSensorHeating_Click;
                btnPVTemp20ma = FindViewById<Button>(Resource.Id.btnPVTemp20ma);
                btnPVTemp20ma.Click += BtnPVTemp20ma_Click;
                btnPVTemp04ma = FindViewById<Button>(Resource.Id.btnPVTemp04ma);
                btnPVTemp04ma.Click += BtnPVTemp04ma_Click;
                btnPVHumi20mA = FindViewById<Button>(Resource.Id.btnPVHumi20mA);
                btnPVHumi20mA.Click += BtnPVHumi20mA_Click;
                btnPVHumi04mA = FindViewById<Button>(Resource.Id.btnPVHumi04mA);
                btnPVHumi04mA.Click += BtnPVHumi04mA_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 통신 주소 설정
        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            // No multiplier, so the address is sent as the whole number typed, e.g. 7 goes out as
            // 7.
            await SetDataDouble(sender, edtAddr);
        }
        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // Integer dialog limited to 1 to 32, the same range as the address spinner.
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 32 ]", 1, 32, edtAddr);
        }

        // 보정
        private async void BtnCorrectionHumi_Click(object sender, EventArgs e)
        {
            try
            {
                // Scale 10 sends tenths: a correction of -1.5 goes out as -15 before
                // FuncMath.getUnsigned converts it.
                await SetDataDouble(sender, edtCorrectionHumi, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private async void EdtCorrectionHumi_Click(object sender, EventArgs e)
        {
            // Double dialog bounded to -10 to 10.
            await InputDataDouble("습도 보정", "보정할 습도의 값을 입력하세요. [ -10.0 ~ 10％ ]", -10, 10, edtCorrectionHumi);
        }

        // 센서 히팅
        private async void BtnSensorHeating_Click(object sender, EventArgs e)
        {
            // Heating choice 0 or 1 is sent unscaled.
            await SetDataDouble(sender, edtSensorHeating);
        }
        private async void EdtSensorHeating_Click(object sender, EventArgs e)
        {
            // Integer dialog limited to 0 and 1.
            await InputData("센서히팅 사용유무", "선택 [ 0=YES, 1=NO ]", 0, 1, edtSensorHeating);
        }

        // PV전송 설정
        private async void BtnPVTemp20ma_Click(object sender, EventArgs e)
        {
            // Scaled by 10 like the other PV settings, so 25.3 ℃ goes out as 253.
            await SetDataDouble(sender, edtPVTemp20ma, 10);
        }
        private async void EdtPVTemp20ma_Click(object sender, EventArgs e)
        {
            // Bounded to -20 to 80.
            await InputDataDouble("PV전송 20mA 온도 설정", "20mA에 설정할 온도의 값을 입력하세요. [ -20 ~ 80℃ ]", -20, 80, edtPVTemp20ma);
        }
        private async void BtnPVTemp04ma_Click(object sender, EventArgs e)
        {
            // Same tenths scaling as the 20 mA temperature.
            await SetDataDouble(sender, edtPVTemp04ma, 10);
        }
        private async void EdtPVTemp04ma_Click(object sender, EventArgs e)
        {
            // Bounded to -20 to 20.
            await InputDataDouble("PV전송 4mA 온도 설정", "4mA에 설정할 온도의 값을 입력하세요. [ -20 ~ 20℃ ]", -20, 20, edtPVTemp04ma);
        }
        private async void BtnPVHumi20mA_Click(object sender, EventArgs e)
        {
            // Humidity is sent in tenths too: 85% goes out as 850.
            await SetDataDouble(sender, edtPVHumi20mA, 10);
        }
        private async void EdtPVHumi20mA_Click(object sender, EventArgs e)
        {
            // Bounded to 0 to 100.
            await InputDataDouble("PV전송 20mA 습도 설정", "20mA에 설정할 습의 값을 입력하세요. [ 0 ~ 100％ ]", 0, 100, edtPVHumi20mA);
        }
        private async void BtnPVHumi04mA_Click(object sender, EventArgs e)
        {
            // Same tenths scaling as the 20 mA humidity.
            await SetDataDouble(sender, edtPVHumi04mA, 10);
        }
        private async void EdtPVHumi04mA_Click(object sender, EventArgs e)
        {
            // Bounded to 0 to 20.
            await InputDataDouble("PV전송 4mA 습도 설정", "4mA에 설정할 습의 값을 입력하세요. [ 0 ~ 20％ ]", 0, 20, edtPVHumi04mA);
        }

        // 보정
        private async void BtnCorrectionTemp_Click(object sender, EventArgs e)
        {
            try
            {
                // Scale 10 sends tenths, e.g. 2.0 ℃ goes out as 20.
                await SetDataDouble(sender, edtCorrectionTemp, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private async void EdtCorrectionTemp_Click(object sender, EventArgs e)
        {
            // Bounded to -10 to 10.
            await InputDataDouble("온도 보정", "보정할 온도의 값을 입력하세요. [ -10.0 ~ 10℃ ]", -10, 10, edtCorrectionTemp);
        }

        // 반영하기
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // Tag is set only in CboUnitType_ItemSelected; it stays null when the unit type
                // has no code with the matching subKey and subKeyAction.
                NodeCode item = (NodeCode)((Button)sender).Tag;
                if (item == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }
                // An empty field means there is nothing to send, e.g. after ReadData cleared it
                // for a register with no stored value.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // Worked example: text "-1.5" with multiplier 10 gives -15.0, which
                // FuncMath.getUnsigned turns into the integer that is sent.
                double dValue = button.Text.ToDouble();
                int intValue = FuncMath.getUnsigned(dValue * pMultiple);

                // The "6" here and the "3" below match the Modbus function codes for writing a
                // single holding register and reading holding registers; codeValue2 is passed in
                // the same slot both times.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "6", item.codeValue2, intValue.ToString());
                // Fixed three-second wait before the follow-up steps.
                await Task.Delay(3000);
                // 주소를 바꾼 경우 새 주소로 따라가서 확인한다 (the spinner sets mUnitAddr).
                if (item.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString()) cboUnitAddr.SetSelection(intValue - 1);

                // 센서값 지우기
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue3);
                // Deleting the stored value for this register (codeValue3) first and then
                // requesting a single-register read means ReadData can only show a value that
                // arrived after the write.
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1");

                // Two-second wait before reloading from the server.
                await Task.Delay(2000);
                await ReadData();

                // Reached only on success; the catch dismisses the dialog on failure.
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        // 설정하기(7.3.34. 설정|정수)
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int value = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());

                // Bounds are checked again on the returned value; a value outside them leaves the
                // field unchanged and shows a toast instead.
                if (value >= minValue && value <= maxValue)
                {
                    button.Text = string.Format("{0}", value);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Same flow as InputData for decimal values.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double value = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());

                // A value outside the bounds leaves the field text as it was.
                if (value >= minValue && value <= maxValue)
                {
                    button.Text = string.Format("{0}", value);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("[ {0} ~ {1} ] 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 데이터 읽어오기
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // Estimate of 3 seconds per code, so 5 codes show "최대 15초".
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", mListSubGroup.Count * 3));
                mProgress.Show();

                //센서값 모두 지우기
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString());

                // 센서값 가져오기
                foreach (NodeCode item in mListSubGroup) 
                {
                    // Requests are sent one after another with 2.5 seconds between them.
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1");
                    await Task.Delay(2500);
                }

                // Extra second after the last request before querying the server.
                await Task.Delay(1000);
                await ReadData();

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        // 서버 데이터 가져오기
        private async Task ReadData()
        {
            try
            {
                // Query keys are the gateway MAC and the numeric address; on any exception the
                // fields are left as they were.
                List<NodeUnit485> list = await PelteLin.REST.DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                // All fields are cleared first, so registers missing from the response show empty.
                edtAddr.Text = string.Empty;
                edtSensorHeating.Text = string.Empty;
                edtPVTemp20ma.Text = string.Empty;
                edtPVTemp04ma.Text = string.Empty;
                edtPVHumi20mA.Text = string.Empty;
                edtPVHumi04mA.Text = string.Empty;
                edtCorrectionTemp.Text = string.Empty;
                edtCorrectionHumi.Text = string.Empty;

                string strResult = string.Empty;
                foreach (NodeUnit485 item in list)
                {
                    // When the row has an error description, that text is shown in place of a
                    // number.
                    strResult = item.errDescription;
                    // 오류가 없을 때
                    if(item.errDescription == string.Empty)
                    {
                        // Signed value is divided by 10 to undo the tenths scaling on write: -15
                        // shows as -1.5.
                        strResult = string.Format("{0}", item.unitValueSigned /10f);
                    }
                    
                    // Register start addresses map to fields; rows with any other address, such as
                    // 5, are ignored.
                    switch (item.unitStartAddress)
                    {
                        case 0:
                            edtCorrectionHumi.Text = strResult;       // 습도 보정
                            break;
                        case 1:
                            // Heating uses the raw unitValue, not the tenths form, so 1 shows as
                            // 1.
                            if (item.errDescription == string.Empty)
                                strResult = string.Format("{0}", item.unitValue);
                            edtSensorHeating.Text = strResult;        // 센서 히팅
                            break;
                        case 2:
                            edtPVHumi20mA.Text = strResult;           // PV전송 20mA 습도 설정
                            break;
                        case 3:
                            edtPVHumi04mA.Text = strResult;           // PV전송 4mA 습도 설정
                            break;
                        case 4:
                            // The address register is also shown as a raw whole number.
                            if (item.errDescription == string.Empty)
                            {
                                strResult = string.Format("{0}", item.unitValue);
                            }
                            edtAddr.Text = strResult;               // 통신 주소
                            break;
                        case 6:
                            edtCorrectionTemp.Text = strResult;       // 온도 보정
                            break;
                        case 7:
                            edtPVTemp20ma.Text = strResult;           // PV전송 20mA 온도 설정
                            break;
                        case 8:
                            edtPVTemp04ma.Text = strResult;           // PV전송 4mA 온도 설정
                            break;
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 게이트 웨이 리스트 클릭
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Stores the chosen gateway object; the spinner is disabled in Init, so this runs
                // on the initial selection.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 장치 번호(유닛 어드레스) 리스트 클릭
        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Parses the spinner text into the bus address; SetDataDouble also drives this
                // through SetSelection after an address change.
                mUnitAddr = FuncMath.Vali(((Spinner)sender).SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 장치 타입(유닛 타입) 리스트 클릭
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selected code's codeValue selects which command codes belong to this unit
                // type.
                NodeCode item = mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Keeps only HOLDING codes whose Key equals the unit type's codeValue.
                mListSubGroup = mListGroup.Where(i => i.Key == item.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();
                foreach (NodeCode code in mListSubGroup)
                {
                    // Each code is assigned to the button matching its subKey and subKeyAction;
                    // other values are ignored, and if two codes match the same button the later
                    // one wins.
                    switch (code.subKey)
                    {
                        case "ADDR_CHANGE":
                            btnAddr.Tag = code;
                            break;
                        case "SETTING":
                            switch (code.subKeyAction)
                            {
                                case "HEATING":  // 센서히팅 사용유무
                                    btnSensorHeating.Tag = code; 
                                    break; 
                                case "TEMP_20":  // PV전송 20mA 온도
                                    btnPVTemp20ma.Tag = code;
                                    break; 
                                case "TEMP_4":  // PV전송 4mA 온도
                                    btnPVTemp04ma.Tag = code;
                                    break; 
                                case "HUMI_20":  // PV전송 20mA 습도
                                    btnPVHumi20mA.Tag = code;
                                    break; 
                                case "HUMI_4":  // PV전송 4mA 습도
                                    btnPVHumi04mA.Tag = code;
                                    break;
                            }
                            break;
                        case "CORRECTION":
                            switch (code.subKeyAction)
                            {
                                case "TEMP":  // 보정(온도)
                                    btnCorrectionTemp.Tag = code;
                                    break;
                                case "HUMI":  // 보정(습도)
                                    btnCorrectionHumi.Tag = code;
                                    break;
                            }
                            break;
                    }                    
                }
                // Loads stored values once the buttons have their commands.
                await ReadData();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 진행바 종료
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
            // 리소스가 작업 완료할때 까지는 기다린다. 종료를 원하면 준비바를 끈다.
        }
        #endregion

        #region [Function Override]
        // On Resume
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                    return;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion

        #region [Function Event]
        // 이전 버튼 이벤트
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // 진동 30ms
                FuncSystem.Vibrator(this, 30);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion
    }
    #endregion [class SettingCNT_TMC100]
}
