/*
 * Shows and changes a unit's decimal point position and display value (range -999 to 9999) through
 * a gateway chosen by MAC address. OnCreate reads the unit's name, gateway MAC, address and type
 * from the intent, and Init fills the spinners from them. Selecting the unit type picks that
 * type's HOLDING command entries, stores them in the Tag of the apply and save buttons, and loads
 * the stored readings. The edit buttons only change the text shown, while the apply buttons send
 * that text to the unit, send a save command, request a read back and reload. The handlers share
 * the mNodeGateway, mUnitAddr and mListSubGroup fields that the spinner handlers set.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingFND_4Digit", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingFND_4Digit : Activity
    {
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// All CTRL_485_TYPE code entries, loaded in Init; CboUnitType_ItemSelected filters them by
        /// the selected unit type.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// HOLDING entries for the selected unit type; they drive the read loop in
        /// BtnReadData_Click and the time estimate shown in its progress message.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Gateway whose mac_address goes into every command and stored-reading query here;
        /// CboGateway_ItemSelected replaces it with the spinner's selected item.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();
        private dProgressDialog mProgress;

        private SwipeRefreshLayout mSwipeRefreshLayout;

        private LinearLayout layAddr;

        private Spinner cboGateway;
        private Spinner cboUnitAddr;
        private Spinner cboUnitType;

        private Button btnReadData;

        /// <summary>
        /// Despite the edt prefix these are buttons: they show the current decimal point and FND
        /// value, and tapping one opens a number dialog that changes only its text.
        /// </summary>
        private Button edtDecimalPoint;
        private Button edtFndValue;
        /// <summary>
        /// Apply buttons; each Tag holds the NodeCode command entry assigned in
        /// CboUnitType_ItemSelected, and a null Tag stops SetDataDouble before anything is sent.
        /// </summary>
        private Button btnDecimalPoint;
        private Button btnFndValue;

        /// <summary>
        /// Its Tag holds the SAVE command entry, which SetDataDouble also uses after each write.
        /// </summary>
        private Button btnSave;

        private LinearLayout laySave;

        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        /// <summary>
        /// Numeric form of unit_id, later overwritten by CboUnitAddr_ItemSelected; commands send it
        /// as a string via ToString.
        /// </summary>
        private int mUnitAddr = 0;
        private string mUnitType = string.Empty;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);//최초 실행되는 Method

            try
            {
                SetContentView(Resource.Layout.SettingFND_4Digit);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView _txtUnitname = (TextView)FindViewById(Resource.Id.txtUnitname);
                try
                {
                    // Missing extras throw here and are only printed, leaving the empty-string and
                    // zero defaults above so the screen still opens.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);
                    mUnitType = Intent.Extras.GetString("unit_type");

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.imgtopLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.imgtopRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtUnitname);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.message_3);  //순서 변경은 하지말것

                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init must run after the intent values are read, because it seeds the spinners
                // with mMacAddress, mUnitAddr and mUnitType.
                Init();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Pull-to-refresh only reloads stored readings through ReadData and sends no command to
        /// the unit. The refresh indicator is cleared before the one-second pause, so only the
        /// progress dialog stays up.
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
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Each entry carries the Key, subGroup, subKey, subKeyAction and codeValue fields
                // that CboUnitType_ItemSelected later uses to pick commands.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();


                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // The gateway and unit type spinners are seeded from the intent values and then
                // disabled below, so their selection comes only from what the caller passed.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnitAddr);
                // Offers addresses 1 to 254 and passes mUnitAddr - 1, so unit_id "5" is passed as
                // 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                List<NodeCode> listCodmUnit100 = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types whose groupType is UNIT485 are offered.
                List<NodeCode> listUnitType = listCodmUnit100.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();

                FuncControl.SpinnerCodeValue(listUnitType, ref cboUnitType, this, mUnitType, Const.eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                btnReadData = FindViewById<Button>(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                edtDecimalPoint = FindViewById<Button>(Resource.Id.edtDecimalPoint);
                edtDecimalPoint.Click += EdtDecimalPoint_Click;

                edtFndValue = FindViewById<Button>(Resource.Id.edtFndValue);
                edtFndValue.Click += EdtFndValue_Click;

                btnDecimalPoint = FindViewById<Button>(Resource.Id.btnDecimalPoint);
                btnDecimalPoint.Click += BtnDecimalPoint_Click;

                btnFndValue = FindViewById<Button>(Resource.Id.btnFndValue);
                btnFndValue.Click += BtnFndValue_Click;

                btnSave = FindViewById<Button>(Resource.Id.btnSave);
                btnSave.Click += BtnSave_Click;

                laySave = FindViewById<LinearLayout>(Resource.Id.laySave);
                // The save row is hidden; SetDataDouble still sends the save command after each
                // write.
                laySave.Visibility = ViewStates.Gone;
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        private async void BtnSave_Click(object sender, EventArgs e)
        {
            await this.SetSave(sender);
        }

        private async void BtnFndValue_Click(object sender, EventArgs e)
        {
            // Multiplier 1 means the shown number is sent unscaled, e.g. text "120" becomes 120.0
            // before FuncMath.getUnsigned.
            await SetDataDouble(sender, edtFndValue, 1);
        }

        private async void EdtDecimalPoint_Click(object sender, EventArgs e)
        {
            // Only updates the button text; nothing is sent until btnDecimalPoint is tapped.
            await this.InputDataDouble("소수점 위치", "소수점 위치 값을 입력하세요. [ 0 ~ 3 ]", 0, 3, edtDecimalPoint);
        }

        private async void BtnDecimalPoint_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtDecimalPoint, 1);
        }

        private async void EdtFndValue_Click(object sender, EventArgs e)
        {
            await this.InputDataDouble("FND Value", "FND Value 값을 입력하세요. [ -999 ~ 9999 ]", -999, 9999, edtFndValue);
        }

        /// <summary>
        /// Sends the value 1 to the SAVE entry taken from the sender's Tag, using its codeValue and
        /// codeValue2 with the "6" argument, then keeps the progress dialog up for three seconds.
        /// </summary>
        private async Task SetSave(object sender)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;

                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, "1");
                await Task.Delay(3000);

                mProgress.Dismiss();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Write sequence: send the number in button's text to the sender's command entry, send 1
        /// to the SAVE entry, drop the stored reading for this entry, request a fresh read with
        /// "3", then reload the display. Pauses of 2 s, 1 s and 2 s space these steps apart.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                NodeCode nodeCodeSave = (NodeCode)((Button)btnSave).Tag;

                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // Empty text, which ReadData leaves when no reading exists, stops here before any
                // command is sent.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                double pValue = ExternalMethod.ToDouble(button.Text);
                // With pMultiple 1, text "2.5" gives 2.5 × 1 = 2.5, which FuncMath.getUnsigned
                // turns into the integer that is sent.
                int value = FuncMath.getUnsigned(pValue * pMultiple);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value.ToString());
                await Task.Delay(2000);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCodeSave.codeValue, "6", nodeCodeSave.codeValue2, "1");
                await Task.Delay(1000);

                // Deleting the stored reading at codeValue3 before the read request keeps the
                // ReadData that follows from showing the value from before the write.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
                mProgress.Dismiss();
            }
        }

        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int value = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));

                if (value >= minValue && value <= maxValue)
                {
                    button.Text = string.Format("{0}", value);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                    return;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Opens a number dialog seeded with the button's current text and writes the result back
        /// only when it lies within minValue..maxValue; e.g. -1000 for the FND value leaves the
        /// text unchanged and shows the range toast.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double value = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));

                if (value >= minValue && value <= maxValue)
                {
                    button.Text = string.Format("{0}", value);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("[ {0} ~ {1} ] 까지만 입력이 가능합니다.", minValue, maxValue));
                    return;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Requests each HOLDING entry in turn with a 2.5 s gap after each one. The estimate shown
        /// is 3 s per entry, so 4 entries show 12 seconds, against 10 s of gaps plus 2 s of final
        /// pauses.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", mListSubGroup.Count * 3));
                mProgress.Show();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                foreach (NodeCode item in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, item.codeValue4);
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

        /// <summary>
        /// Loads the stored readings for the current gateway and address and maps them by start
        /// register: 0x133 fills the decimal point, 0x134 the signed FND value and 0x138 the
        /// two-word FND value.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                List<NodeUnit485> listData = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                // Both fields are cleared first, so a register with no reading shows empty and its
                // apply button refuses to send.
                edtDecimalPoint.Text = string.Empty;
                edtFndValue.Text = string.Empty;

                string errValue = string.Empty;
                foreach (NodeUnit485 item in listData)
                {
                    errValue = item.errDescription;

                    if (item.errDescription == string.Empty)
                    {
                        errValue = string.Format("{0}", item.unitValueSigned / 10.0f);
                    }

                    switch (item.unitStartAddress)
                    {
                        case 0x133:
                            edtDecimalPoint.Text = item.unitValue.ToString();
                            break;
                        // 0x134 and 0x138 both fill edtFndValue, so when both are present the one
                        // later in listData wins.
                        case 0x134:
                            edtFndValue.Text = item.unitValueSigned.ToString();
                            break;
                        case 0x138:
                            edtFndValue.Text = item.unitValue_2word.ToString();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Keeps the selected gateway; since the spinner is disabled, this is the entry chosen from
        /// mMacAddress in Init.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                mNodeGateway = (NodeGateway)spinner.SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reparses the selected address text, so later commands use the spinner's address rather
        /// than the raw unit_id.
        /// </summary>
        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                mUnitAddr = FuncMath.Vali(spinner.SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Takes the HOLDING entries for the selected unit type and routes them by subKey:
        /// SETTING/DIGIT to btnFndValue, SETTING/POINT to btnDecimalPoint, SAVE to btnSave. When
        /// several entries match, the last one keeps the Tag, and every match stays in
        /// mListSubGroup for the read loop. It then reloads the readings.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                mNodeUnitType = (NodeCode)spinner.SelectedItem;

                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();

                foreach (var item in mListSubGroup)
                {
                    switch (item.subKey)
                    {
                        case "SETTING":
                            switch (item.subKeyAction)
                            {
                                case "DIGIT":
                                    btnFndValue.Tag = item;
                                    break;
                                case "POINT":
                                    btnDecimalPoint.Tag = item;
                                    break;
                            }
                            break;

                        case "SAVE":
                            btnSave.Tag = item;
                            break;
                    }
                }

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

        /// <summary>
        /// When FuncSystem.IsRestartApp reports true on resume, the screen closes itself.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Vibrates briefly and closes the screen without sending any command.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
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
