/*
 * Shows and edits the holding settings of one unit behind a gateway. The unit is picked by the
 * gateway MAC address, a unit address from 1 to 32 and a unit type, all passed in the intent.
 * Selection events on the three spinners fill the shared state: mNodeGateway and mUnitAddr target
 * every command, and the unit-type selection builds mListSubGroup and tags each apply button with
 * its NodeCode command before the first ReadData. Each value sits on an edt button that only opens
 * an input dialog, and the paired btn button sends it through SetDataDouble, which writes, asks
 * for the value back and reloads. ReadData fills the edt buttons from the list returned by
 * DMLUnit485, matching entries by unitStartAddress.
 */
namespace PelteLin.SubActivity.Unit485
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using PelteLin.Common;
    using PelteLin.Control;
    using PelteLin.Models;
    using REST;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    [Activity(Label = "SettingCNT_TM100", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingCNT_TM100 : Activity
    {
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Holds every CTRL_485_TYPE code, which CboUnitType_ItemSelected narrows by unit type each
        /// time the selection changes.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Subset of mListGroup for the selected unit type and the HOLDING subgroup; it stays empty
        /// until the unit-type spinner reports a selection, so the read button then sends no find
        /// commands.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        private dProgressDialog mProgress;

        /// <summary>
        /// Replaced by the gateway spinner's selection; its mac_address addresses every command,
        /// delete and lookup in this screen.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();

        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        /// <summary>
        /// Numeric form of the unit_id extra; the address spinner overwrites it, and it is the
        /// target of every write, find and ReadData lookup.
        /// </summary>
        private int mUnitAddr;
        /// <summary>
        /// Code value from the intent, used only to preselect the unit-type spinner.
        /// </summary>
        private string mUnitType = string.Empty;

        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout mSwipeRefreshLayout;

        private LinearLayout layAddr;
        private Spinner cboGateway;
        private Spinner cboUnitAddr;
        private Spinner cboUnitType;

        private Button btnReadData;
        /// <summary>
        /// The edt fields are buttons used as value displays; their Text is both what ReadData
        /// shows and what the paired btn button sends.
        /// </summary>
        private Button edtAddr;
        private Button edtCorrectionTemp;
        private Button edtCorrectionHumi;
        private Button edtSensorHeating;
        private Button edtPVTemp20ma;
        private Button edtPVTemp04ma;
        private Button edtPVHumi20mA;
        private Button edtPVHumi04mA;

        /// <summary>
        /// Each btn button carries its command NodeCode in Tag, set in CboUnitType_ItemSelected;
        /// without a Tag, SetDataDouble only shows a toast.
        /// </summary>
        private Button btnAddr;
        private Button btnCorrectionTemp;
        private Button btnCorrectionHumi;
        private Button btnSensorHeating;
        private Button btnPVTemp20ma;
        private Button btnPVTemp04ma;
        private Button btnPVHumi20mA;
        private Button btnPVHumi04mA;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.activity_setting_cnt_tm100);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");
                TextView mTextTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                // The extras are read in their own try, so missing extras leave the string fields
                // empty while the rest of the screen is still built.
                try
                {
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = (AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.menuButtonLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.menuButtonRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTitle);

                mMenuLeft.SetBackgroundResource(Resource.Mipmap.menu_unit_back);
                mMenuRight.SetBackgroundResource(Resource.Mipmap.confirm);
                mTxtTitle.Text = $"설정 - {mUnitName}";
                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init wires the controls; the spinners' selection events, not Init itself, load
                // the first values.
                Init();
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        /// <summary>
        /// A swipe only reloads the list through ReadData and sends no find command to the unit;
        /// BtnReadData_Click is the path that asks the unit for fresh values.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                await ReadData();
                // The swipe indicator is stopped before the one-second pause, so only the progress
                // dialog stays up for that second.
                mSwipeRefreshLayout.Refreshing = false;
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception)
            {
                // The dialog was shown before ReadData, so it is dismissed on failure too.
                mProgress.Dismiss();
            }
        }

        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = (Spinner)FindViewById(Resource.Id.cboGateway);
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.cboUnitAddress);
                // The spinner lists 1 to 32, so its position is the address minus one: a unit_id
                // of 5 preselects position 4, the same mapping SetDataDouble uses with
                // SetSelection(pData - 1).
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, (mUnitAddr - 1), 1, 32);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)FindViewById(Resource.Id.cboUnitType);
                List<NodeCode> nodes = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types whose groupType is UNIT485 are offered, with mUnitType
                // preselected.
                List<NodeCode> list = nodes.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(list, ref cboUnitType, this, mUnitType);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type are fixed by the intent and only shown; their handlers
                // still run for the initial selection, which fills mNodeGateway, mNodeUnitType and
                // the button tags.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;


                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                layAddr = (LinearLayout)FindViewById(Resource.Id.layAddr);

                // Only a user with Setup sees the address row and can switch the target address;
                // otherwise the intent's address stays the target.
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


                edtAddr = (Button)FindViewById(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;

                edtCorrectionTemp = (Button)FindViewById(Resource.Id.edtCorrectionTemp);
                edtCorrectionTemp.Click += EdtCorrectionTemp_Click;
                edtCorrectionHumi = (Button)FindViewById(Resource.Id.edtCorrectionHumi);
                edtCorrectionHumi.Click += EdtCorrectionHumi_Click;

                edtSensorHeating = (Button)FindViewById(Resource.Id.edtSensorHeating);
                edtSensorHeating.Click += EdtSensorHeating_Click;

                edtPVTemp20ma = (Button)FindViewById(Resource.Id.edtPVTemp20ma);
                edtPVTemp20ma.Click += EdtPVTemp20ma_Click;
                edtPVTemp04ma = (Button)FindViewById(Resource.Id.edtPVTemp04ma);
                edtPVTemp04ma.Click += EdtPVTemp04ma_Click;

                edtPVHumi20mA = (Button)FindViewById(Resource.Id.edtPVHumi20mA);
                edtPVHumi20mA.Click += EdtPVHumi20mA_Click;
                edtPVHumi04mA = (Button)FindViewById(Resource.Id.edtPVHumi04mA);
                edtPVHumi04mA.Click += EdtPVHumi04mA_Click;


                btnAddr = (Button)FindViewById(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;

                btnCorrectionTemp = (Button)FindViewById(Resource.Id.btnCorrectionTemp);
                btnCorrectionTemp.Click += BtnCorrectionTemp_Click;
                btnCorrectionHumi = (Button)FindViewById(Resource.Id.btnCorrectionHumi);
                btnCorrectionHumi.Click += BtnCorrectionHumi_Click;

                btnSensorHeating = (Button)FindViewById(Resource.Id.btnSensorHeating);
                btnSensorHeating.Click += BtnSensorHeating_Click;

                btnPVTemp20ma = (Button)FindViewById(Resource.Id.btnPVTemp20ma);
                btnPVTemp20ma.Click += BtnPVTemp20ma_Click;
                btnPVTemp04ma = (Button)FindViewById(Resource.Id.btnPVTemp04ma);
                btnPVTemp04ma.Click += BtnPVTemp04ma_Click;

                btnPVHumi20mA = (Button)FindViewById(Resource.Id.btnPVHumi20mA);
                btnPVHumi20mA.Click += BtnPVHumi20mA_Click;
                btnPVHumi04mA = (Button)FindViewById(Resource.Id.btnPVHumi04mA);
                btnPVHumi04mA.Click += BtnPVHumi04mA_Click;
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// A humidity correction of 2.5 is sent as 25 after FuncMath.getUnsigned, and ReadData
        /// divides the signed read-back by 10 to show 2.5 again.
        /// </summary>
        private async void BtnCorrectionHumi_Click(object sender, EventArgs e)
        {
            try
            {
                // 보정값은 10을 곱하여 전송
                await SetDataDouble(sender, edtCorrectionHumi, 10);
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        /// <summary>
        /// Only changes edtCorrectionHumi's text within -10 to 10; nothing reaches the unit until
        /// the apply button is pressed.
        /// </summary>
        private async void EdtCorrectionHumi_Click(object sender, EventArgs e)
        {
            await InputDataDouble("습도 보정", "보정할 습도의 값을 입력하세요. [ -10.0 ~ 10％ ]",
                                      -10, 10, edtCorrectionHumi);
        }

        /// <summary>
        /// The address is sent with multiple 1. After the write, the address spinner moves to the
        /// new address and the read-back goes there.
        /// </summary>
        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtAddr);
        }

        /// <summary>
        /// Integer input; the entered number becomes the unit's new address only once the apply
        /// button sends it.
        /// </summary>
        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 32 ]",
                                        1, 32, edtAddr);
        }

        /// <summary>
        /// Sent without scaling, so the 0 or 1 from the dialog goes out unchanged.
        /// </summary>
        private async void BtnSensorHeating_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtSensorHeating); // YES:0, NO:1
        }
        /// <summary>
        /// A 20 mA temperature of 25.5 becomes 255 before FuncMath.getUnsigned.
        /// </summary>
        private async void BtnPVTemp20ma_Click(object sender, EventArgs e)
        {
            // 설정값은 10을 곱하여 전송
            await SetDataDouble(sender, edtPVTemp20ma, 10);
        }

        /// <summary>
        /// The same scaling as the 20 mA value: -5 becomes -50 before FuncMath.getUnsigned.
        /// </summary>
        private async void BtnPVTemp04ma_Click(object sender, EventArgs e)
        {
            // 설정값은 10을 곱하여 전송
            await SetDataDouble(sender, edtPVTemp04ma,10);
        }

        /// <summary>
        /// A humidity of 80 for 20 mA is sent from the product 800.
        /// </summary>
        private async void BtnPVHumi20mA_Click(object sender, EventArgs e)
        {
            // 설정값은 10을 곱하여 전송
            await SetDataDouble(sender, edtPVHumi20mA,10);
        }

        /// <summary>
        /// A humidity of 4.5 for 4 mA is sent from the product 45.
        /// </summary>
        private async void BtnPVHumi04mA_Click(object sender, EventArgs e)
        {
            // 설정값은 10을 곱하여 전송
            await SetDataDouble(sender, edtPVHumi04mA,10);
        }

        /// <summary>
        /// Like every edt handler, this only updates the button text after the range check in
        /// InputDataDouble.
        /// </summary>
        private async void EdtPVHumi04mA_Click(object sender, EventArgs e)
        {
            await InputDataDouble("PV전송 4mA 습도 설정", "4mA에 설정할 습의 값을 입력하세요. [ 0 ~ 20％ ]",
                                  0, 20, edtPVHumi04mA);
        }

        private async void EdtPVHumi20mA_Click(object sender, EventArgs e)
        {
            await InputDataDouble("PV전송 20mA 습도 설정", "20mA에 설정할 습의 값을 입력하세요. [ 0 ~ 100％ ]",
                                  0, 100, edtPVHumi20mA);
        }

        private async void EdtPVTemp04ma_Click(object sender, EventArgs e)
        {
            await InputDataDouble("PV전송 4mA 온도 설정", "4mA에 설정할 온도의 값을 입력하세요. [ -20 ~ 20℃ ]",
                                  -20, 20, edtPVTemp04ma);
        }

        /// <summary>
        /// The range here, -20 to 80, is wider than the 4 mA range above it.
        /// </summary>
        private async void EdtPVTemp20ma_Click(object sender, EventArgs e)
        {
            await InputDataDouble("PV전송 20mA 온도 설정", "20mA에 설정할 온도의 값을 입력하세요. [ -20 ~ 80℃ ]",
                                   -20, 80, edtPVTemp20ma);
        }

        /// <summary>
        /// An integer dialog, so only 0 or 1 can be stored for the heating flag.
        /// </summary>
        private async void EdtSensorHeating_Click(object sender, EventArgs e)
        {
            await InputData("센서히팅 사용유무", "선택 [ 0=YES, 1=NO ]",
                                       0, 1, edtSensorHeating);
        }

        private async void EdtCorrectionTemp_Click(object sender, EventArgs e)
        {
            await InputDataDouble("온도 보정", "보정할 온도의 값을 입력하세요. [ -10.0 ~ 10℃ ]",
                                           -10, 10, edtCorrectionTemp);
        }

        private async void BtnCorrectionTemp_Click(object sender, EventArgs e)
        {
            try
            {
                // 보정값은 10을 곱하여 전송
                await SetDataDouble(sender, edtCorrectionTemp, 10);
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        /// <summary>
        /// Sends the text of button, scaled by pMultiple, using the command stored in the sender's
        /// Tag, then asks for that value back and refreshes every field. Both early returns happen
        /// before the progress dialog is shown, so neither needs a Dismiss.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                NodeCode code = (NodeCode)(sender as Button).Tag;
                if (code == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // With text "-1.5" and pMultiple 10 the product is -15.0, which
                // FuncMath.getUnsigned turns into the int that is sent as text.
                double pulse_value = ExternalMethod.ToDouble(button.Text);
                int pData = FuncMath.getUnsigned(pulse_value * pMultiple);
                // The write uses the command's codeValue and codeValue2 with "6"; the find request
                // below reuses the same pair with "3" and "1", as BtnReadData_Click does.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue,
                                                         "6", code.codeValue2, pData.ToString());
                // The three-second pause keeps the write and the following delete and find apart.
                await Task.Delay(3000);
                // 주소를 바꾼 경우 새 주소로 따라가서 확인한다 (the spinner sets mUnitAddr).
                if (code.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString()) cboUnitAddr.SetSelection(pData - 1);
                // Passes this command's codeValue3, where BtnReadData_Click passes an empty
                // string; it runs before the find request so ReadData reflects what arrives after
                // it.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue,
                                                         "3", code.codeValue2, "1");

                // Two seconds for the answer to the find request before the screen is reloaded.
                await Task.Delay(2000);
                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
                // The dialog was shown before the failing step, so it is dismissed here as well.
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Opens an integer dialog seeded with the button's current text and keeps the result only
        /// when it lies within minValue and maxValue inclusive; entering 33 for the address range 1
        /// to 32 leaves the text unchanged and shows a toast.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int pValue = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));
                if (pValue >= minValue && pValue <= maxValue)
                    button.Text = $"{pValue}";
                else
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        /// <summary>
        /// The decimal counterpart of InputData: 12.5 against the correction range -10 to 10 is
        /// rejected with a toast, while 9.5 replaces the button text.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double pValue = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));
                if (pValue >= minValue && pValue <= maxValue)
                    button.Text = $"{pValue}";
                else
                    FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        /// <summary>
        /// Asks the unit for every register in mListSubGroup, then reloads. With 8 entries the
        /// message promises at most 24 seconds, while the loop waits 20 seconds plus two one-second
        /// pauses and the command calls.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // Passes string.Empty where SetDataDouble passes a single codeValue3, and runs
                // once before any find request is sent.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), string.Empty);

                foreach (NodeCode code in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue,
                                                             "3", code.codeValue2, "1");
                    // Requests go out one at a time, 2.5 seconds apart, each using the entry's
                    // codeValue and codeValue2.
                    await Task.Delay(2500);
                }

                await Task.Delay(1000);
                await ReadData();
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Loads the list for the current gateway MAC and mUnitAddr and writes each entry into the
        /// field chosen by its unitStartAddress.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                List<NodeUnit485> LIST = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                // All eight fields are cleared first, so registers missing from the list show
                // blank instead of a value left from an earlier read or address.
                edtAddr.Text = string.Empty;
                edtSensorHeating.Text = string.Empty;
                edtPVTemp20ma.Text = string.Empty;
                edtPVTemp04ma.Text = string.Empty;
                edtPVHumi20mA.Text = string.Empty;
                edtPVHumi04mA.Text = string.Empty;
                edtCorrectionTemp.Text = string.Empty;
                edtCorrectionHumi.Text = string.Empty;

                string value = string.Empty;
                foreach (NodeUnit485 node in LIST)
                {
                    // A non-empty errDescription is shown as is; otherwise the signed value is
                    // divided by 10, so -15 shows as -1.5.
                    value = node.errDescription;
                    if (node.errDescription == string.Empty)
                        value = $"{node.unitValueSigned / 10f}";
                    // Start addresses 0 to 4 and 6 to 8 each have a field; any other address is
                    // skipped.
                    switch (node.unitStartAddress)
                    {
                        case 0:
                            edtCorrectionHumi.Text = value;
                            break;
                        case 1:
                            // The heating flag and the address are whole numbers, so they use
                            // unitValue without the division: an address of 7 shows "7", not
                            // "0.7".
                            if (node.errDescription == string.Empty)
                                value = $"{node.unitValue}";
                            edtSensorHeating.Text = value; // 사용유무 YES: 0, NO: 1
                            break;
                        case 2:
                            edtPVHumi20mA.Text = value;
                            break;
                        case 3:
                            edtPVHumi04mA.Text = value;
                            break;
                        case 4:
                            if (node.errDescription == string.Empty)
                                value = $"{node.unitValue}";
                            edtAddr.Text = value;
                            break;
                        case 6:
                            edtCorrectionTemp.Text = value;
                            break;
                        case 7:
                            edtPVTemp20ma.Text = value;
                            break;
                        case 8:
                            edtPVTemp04ma.Text = value;
                            break;
                    }
                }

            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Every command and lookup uses this gateway's mac_address from here on.
                mNodeGateway = (NodeGateway)(sender as Spinner).SelectedItem;
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selected item text is converted by FuncMath.Vali and becomes the target
                // address for later commands and reads.
                mUnitAddr = FuncMath.Vali((string)(sender as Spinner).SelectedItem);
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Rebuilds mListSubGroup for this unit type and hands each HOLDING command to its
                // button by subKey and subKeyAction. A button with no matching entry keeps its
                // earlier Tag, null at first, and SetDataDouble then only toasts.
                mNodeUnitType = (NodeCode)(sender as Spinner).SelectedItem;
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue
                && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();

                foreach (NodeCode node in mListSubGroup)
                {
                    switch (node.subKey)
                    {
                        case "ADDR_CHANGE":
                            btnAddr.Tag = node;
                            break;
                        case "SETTING":
                            switch (node.subKeyAction)
                            {
                                case "HEATING":
                                    btnSensorHeating.Tag = node;
                                    break;
                                case "TEMP_20":
                                    btnPVTemp20ma.Tag = node;
                                    break;
                                case "TEMP_4":
                                    btnPVTemp04ma.Tag = node;
                                    break;
                                case "HUMI_20":
                                    btnPVHumi20mA.Tag = node;
                                    break;
                                case "HUMI_4":
                                    btnPVHumi04mA.Tag = node;
                                    break;
                            }
                            break;
                        case "CORRECTION":
                            switch (node.subKeyAction)
                            {
                                case "TEMP":
                                    btnCorrectionTemp.Tag = node;
                                    break;
                                case "HUMI":
                                    btnCorrectionHumi.Tag = node;
                                    break;
                            }
                            break;
                    }
                }

                // Values are loaded only after the tags are set, so the screen and the apply
                // buttons refer to the same unit type.
                await ReadData();
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

        /// <summary>
        /// Back presses reported by the progress dialog are ignored.
        /// </summary>
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // The screen closes itself when FuncSystem.IsRestartApp reports true.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                    return;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives haptic feedback, then closes the screen without saving anything.
                FuncSystem.Vibrator(this);
                Finish();
            }
            catch (Exception eAll)
            {
                FuncLog.LogWrite(eAll);
            }
        }

    }

}
