/*
 * An Android screen for viewing and changing three holding settings of one RS-485 unit through a
 * gateway: temperature correction, current correction and sensor current. OnCreate reads the
 * unit's name, gateway MAC, address and type from the intent, then Init fills the spinners and
 * wires the buttons. Selecting the unit type loads that type's holding command entries, attaches
 * them to the three set buttons as Tags, and calls ReadData. A set button writes the value shown
 * on its paired edt button, asks the unit to read it back, waits, and then refreshes every field
 * from ReadData. All commands use the shared mNodeGateway and mUnitAddr, which the spinner
 * selection handlers keep current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using Xamarin.Essentials;
using static PelteLin.Const;
using Console = System.Console;

namespace PelteLin.SubActivity.Unit485
{
    // SM-BCT 설정
    [Activity(Label = "SettingSM_BCT", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingSM_BCT : Activity
    {
        dProgressDialog mProgress;
        SwipeRefreshLayout mSwipeRefreshLayout;
        /// <summary>
        /// Unit type codes are loaded into this list in Init, but the spinner is filled from a
        /// separate filtered list instead.
        /// </summary>
        List<NodeCode> mListUnitType = new List<NodeCode>();
        List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holding command entries for the selected unit type, rebuilt by CboUnitType_ItemSelected.
        /// BtnReadData_Click sends one read command per entry and bases its wait message on the
        /// entry count.
        /// </summary>
        List<NodeCode> mListSubGroup = new List<NodeCode>();
        /// <summary>
        /// Starts as an empty NodeGateway and is replaced when the gateway spinner raises its
        /// selection event; every command takes mac_address from it.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();

        string mUnitName = string.Empty;
        string mMacAddress = string.Empty;
        string mUnitAddress = string.Empty;
        string mUnitType = string.Empty;

        LinearLayout layAddr;
        Spinner cboGateway;
        Spinner cboUnitAddr;
        Spinner cboUnitType;
        Button btnReadData;
        /// <summary>
        /// The edt fields are Buttons used as value displays. Tapping one opens an input dialog;
        /// its Text is what the set buttons send and what ReadData overwrites.
        /// </summary>
        Button edtAddr;
        Button edtCorrectionTemp;
        Button edtCorrectionCurr;
        Button edtSensorCurr;

        Button btnAddr;
        Button btnCorrectionTemp;
        Button btnCorrectionCurr;
        Button btnSensorCurr;

        ImageView mMenuLeft;
        ImageView mMenuRight;
        TextView mTxtTitle;
        /// <summary>
        /// Starts from the intent's unit_id and is then updated by the address spinner.
        /// </summary>
        int mUnitAddr = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.unit485_sm_bct);
                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView txtTitle = FindViewById<TextView>(Resource.Id.textViewToolbarTitle);
                try
                {
                    // If Extras is null or a read fails, the stack trace is only printed, and the
                    // remaining fields keep their empty defaults so Init still runs.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = mUnitAddress.ToInt();
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

                //? 스와이프 리프레시레이아웃
                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.textViewToolbarTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.icon_arrow_left_white_24);
                mMenuRight.SetBackgroundResource(Resource.Drawable.icon_flower_24);
                mTxtTitle.Text = $"설정 - {mUnitName}";

                //+ 버튼을 클릭했을때
                mMenuLeft.Click += BtnMenuLeft_Click;
                // Init must run after the extras are read, because it needs mMacAddress, mUnitAddr
                // and mUnitType to preselect the spinners.
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //? SwipeRefreshLayout Refresh 이벤트
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                await ReadData();

                // The pull-to-refresh indicator is cleared once ReadData finishes, and the
                // progress dialog stays up for one more second.
                mSwipeRefreshLayout.Refreshing = false;
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        //+ 초기화
        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                // Command entries for every 485 unit type; CboUnitType_ItemSelected narrows them
                // down to the selected type's holding entries.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == eCodeType.CTRL_485_TYPE.ToString()).ToList();

                //+ 게이트웨이
                cboGateway = FindViewById<Spinner>(Resource.Id.spinnerGateway);
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.spinnerAddress);
                // The preselected position is one less than the unit address, with values 1 to
                // 254; for example, unit 5 passes 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                //+ 유닛 타입
                cboUnitType = FindViewById<Spinner>(Resource.Id.spinnerUnitType);
                var list = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                var newlist = list.Where(n => n.groupType == eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(newlist, ref cboUnitType, this, mUnitType, eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;
                // Gateway and unit type are fixed to the intent's values, but their selection
                // events still set mNodeGateway and load the command entries.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                //+ 데이타 읽기 버튼
                btnReadData = FindViewById<Button>(Resource.Id.buttonDataRead);
                btnReadData.Click += BtnReadData_Click;

                //+ TEMP
                edtCorrectionTemp = FindViewById<Button>(Resource.Id.editTextCorrectionTemp);
                edtCorrectionTemp.Click += EdtCorrectionTemp_Click;
                //+ CURRENT
                edtCorrectionCurr = FindViewById<Button>(Resource.Id.editTextCorrectionCurr);
                edtCorrectionCurr.Click += EdtCorrectionCurr_Click;

                //+ Sensor 전류
                edtSensorCurr = FindViewById<Button>(Resource.Id.editTextSensorCurr);
                edtSensorCurr.Click += EdtSensorCurr_Click;

                //+ temp 설정
                btnCorrectionTemp = FindViewById<Button>(Resource.Id.buttonCorrectionTemp);
                btnCorrectionTemp.Click += BtnCorrectionTemp_Click;

                //+ 전류 설정
                btnCorrectionCurr = FindViewById<Button>(Resource.Id.buttonCorrectionCurr);
                btnCorrectionCurr.Click += BtnCorrectionCurr_Click;

                //+ 센서 전류
                btnSensorCurr = FindViewById<Button>(Resource.Id.buttonSensorCurrSet);
                btnSensorCurr.Click += BtnSensorCurr_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //+ 센서 전류 설정
        private async void BtnSensorCurr_Click(object sender, EventArgs e)
        {
            // The sensor value is sent unscaled (multiple 1).
            await SetDataDouble(sender, edtSensorCurr, 1);
        }

        //+ 온도 보정
        private async void EdtCorrectionTemp_Click(object sender, EventArgs e)
        {
            // Temperature accepts decimals from -10 to 10; BtnCorrectionTemp_Click scales it by 10
            // before sending.
            await InputDataDouble("온도 보정", "보정할 온도의 값을 입력하세요. [ -10 ~ 10℃ ]", -10, 10, edtCorrectionTemp);
        }

        //+ 전류 보정
        private async void EdtCorrectionCurr_Click(object sender, EventArgs e)
        {
            // Current correction accepts whole numbers from -20 to 20 only.
            await InputData("전류 보정", "전류의 보정률을 입력하세요. [ -20 ~ 20% ]", -20, 20, edtCorrectionCurr);
        }

        //+ 센서 전류
        private async void EdtSensorCurr_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> listSource = new List<NodeCode>();
                // Sensor current is chosen from a fixed list of SETTING codes for SM_BCT rather
                // than typed in.
                listSource = BeanFactory.Info.listCodeGroup.Where(i =>
                                        i.codeType == eCodeType.SETTING.ToString() &&
                                        i.Key == eUnitType.SM_BCT.ToString() &&
                                        i.subGroup == eSettingHoldingCollection.SENSOR_CURR.ToString()).ToList();
                NodeCode node = await FuncWidgets.AlertListNodeCodeAsync(this, "전류 센서", "전류의 센서값을 선택하세요.", listSource, edtSensorCurr.Text);
                // If the dialog returns null, this access throws, the catch logs it, and the text
                // keeps its old value.
                edtSensorCurr.Text = node.codeValue;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //+ 온도 보정
        private async void BtnCorrectionTemp_Click(object sender, EventArgs e)
        {
            // The value is multiplied by 10, so an entered 2.5 is sent as 25; ReadData divides by
            // 10 to show it again as 2.5.
            await SetDataDouble(sender, edtCorrectionTemp, 10);
        }

        //+ 전류 보정
        private async void BtnCorrectionCurr_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtCorrectionCurr, 1);
        }

        //? 설정 데이타 쓰기 (DOUBLE 을 인트로 변경해서)
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // The Tag is only set by CboUnitType_ItemSelected. Until a matching command entry
                // exists, the toast is shown and nothing is sent.
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }
                // A display left empty, for example after ReadData cleared it, blocks the write.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                double dblValue = button.Text.ToDouble();
                // Example: text "-1.5" with multiple 10 gives -15.0, which FuncMath.getUnsigned
                // turns into the int that is sent.
                int value = FuncMath.getUnsigned(dblValue * pMultiple);

                // The write command carries the entry's codeValue and codeValue2 with "6". The
                // three-second pause gives the unit time before the read-back is requested.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value.ToString(), 0);
                await Task.Delay(3000);

                //? FIND_ADDR 호출
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                // Old find results for this address, filtered by the entry's codeValue3, are
                // deleted first, so the ReadData after the two-second wait shows only what the "3"
                // request returns.
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1", 0);
                await Task.Delay(2000);
                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        //? INPUT DATA
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                // The current text is parsed as the dialog's starting value.
                var result = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());
                int setting = result;

                // An out-of-range result leaves the text unchanged and shows only a toast;
                // InputDataDouble follows the same rule for decimals.
                if (setting >= minValue && setting <= maxValue)
                {
                    button.Text = $"{setting}";
                }
                else
                {
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //? INPUT DATA (DOUBLE)
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                var result = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());
                double setting = result;

                if (setting >= minValue && setting <= maxValue)
                {
                    button.Text = $"{setting}";
                }
                else
                {
                    FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //? 데이타 읽기
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is three seconds per entry; with 3 entries it shows 9 seconds,
                // while the loop itself waits 2.5 seconds per entry plus two more seconds.
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // Passing an empty string here clears the stored results for the whole address
                // before any read is sent.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), string.Empty);
                foreach (NodeCode item in mListSubGroup)
                {
                    // Requests are sent one at a time with a 2.5-second gap between them.
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1", 0);
                    await Task.Delay(2500);
                }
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

        //? 데이타 읽기
        private async Task ReadData()
        {
            try
            {
                // Returns the stored find results for the current gateway and address.
                var listFindResult = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);
                List<NodeUnit485> list = listFindResult;

                //+ 설정값 초기화
                edtCorrectionTemp.Text = string.Empty;
                edtCorrectionCurr.Text = string.Empty;

                // Only the two correction fields are cleared above. Sensor current keeps its
                // previous text when no result for start address 3 arrives.
                string errDescription = string.Empty;

                foreach (NodeUnit485 item in list)
                {
                    errDescription = item.errDescription;
                    // An empty error text is replaced by the signed value divided by 10; for
                    // example, 25 becomes "2.5".
                    if (item.errDescription == string.Empty)
                        errDescription = $"{item.unitValueSigned / 10f}";

                    // Start addresses 1, 2 and 3 map to the temperature, current and sensor
                    // fields; results at any other address are ignored.
                    switch (item.unitStartAddress)
                    {
                        //+ TEMP
                        case 1:
                            // Temperature shows either the error text or the scaled value, while
                            // current shows the signed value (a correction of -5 is written as 65531)
                            // and sensor the raw value, both even when an error is present.
                            edtCorrectionTemp.Text = errDescription;
                            break;
                        //+ CURRENT
                        case 2:
                            edtCorrectionCurr.Text = $"{item.unitValueSigned}";
                            break;
                        //+ SENSOR_CURR
                        case 3:
                            edtSensorCurr.Text = $"{item.unitValue}";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //+ 게이트웨이 선택
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Commands sent after this point use the newly selected gateway's MAC address.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //+ 유닛 주소
        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selected string is converted with Vali to become the new target address.
                mUnitAddr = ((string)((Spinner)sender).SelectedItem).Vali();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //+ 유닛 타입
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Only entries whose Key matches the chosen type's codeValue and whose subGroup is
                // HOLDING are kept; the read button relies on this list.
                mListSubGroup = mListGroup.Where(i => (i.Key == mNodeUnitType.codeValue) && (i.subGroup == eCodeTypeGroup.HOLDING.ToString())).ToList();
                foreach (NodeCode node in mListSubGroup)
                {
                    // Only CORRECTION entries are attached to buttons. Other entries stay in
                    // mListSubGroup and are still read by BtnReadData_Click. A type without a
                    // matching action leaves any earlier Tag in place.
                    switch (node.subKey)
                    {
                        case "CORRECTION":
                            switch (node.subKeyAction)
                            {
                                case "TEMP":
                                    btnCorrectionTemp.Tag = node;
                                    break;
                                case "CURRENT":
                                    btnCorrectionCurr.Tag = node;
                                    break;
                                case "SENSOR_CURR":
                                    btnSensorCurr.Tag = node;
                                    break;
                            }
                            break;
                    }
                }

                // Displays whatever results are already stored for the address without sending any
                // read command.
                await ReadData();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {

        }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // When FuncSystem.IsRestartApp reports true, this screen closes itself on resume.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //? 좌측 버튼을 클릭했을때
        void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a 30 ms vibration before closing the screen.
                FuncSystem.Vibrator(this, 30);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
