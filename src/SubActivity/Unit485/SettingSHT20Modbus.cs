/*
 * Settings screen for one SHT20 temperature and humidity unit polled over Modbus through a
 * gateway: it shows the unit's address and its two correction values, and writes new ones back.
 * OnCreate reads the unit's identity from the intent extras, then Init fills the spinners.
 * Selecting a unit type picks that type's holding-register commands into mListSubGroup and
 * attaches them as Tags to the three apply buttons. The edit buttons only store a range-checked
 * value in their own text. An apply button then writes that value, waits, drops the stored
 * reading, asks the unit for the register again and redraws through ReadData. Every command uses
 * the shared mNodeGateway and mUnitAddr fields, which the spinner handlers keep current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;

using AndroidX.SwipeRefreshLayout.Widget;
using Newtonsoft.Json;

using PelteLin.Common;
using static PelteLin.Const;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;

using Xamarin.Essentials;
using static Android.Graphics.ColorSpace;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// Locked to portrait; the screen keeps all of its state in the fields below, which OnCreate
    /// and the spinner handlers fill.
    /// </summary>
    [Activity(Label = "SettingSHT20Modbus", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingSHT20Modbus : Activity
    {
        /// <summary>
        /// One dialog is shared by refresh, full read and apply; each of those paths shows it and
        /// dismisses it both on success and in its catch.
        /// </summary>
        private dProgressDialog mProgress;
        private SwipeRefreshLayout mSwipeRefreshLayout;
        private LinearLayout layAddr;
        private Spinner cboGateway;
        private Spinner cboUnitAddr;
        private Spinner cboUnitType;
        private Button btnReadData;
        private Button edtAddr;
        private Button edtCorrectionTemp;
        private Button edtCorrectionHumi;
        private Button btnAddr;
        private Button btnCorrectionTemp;
        private Button btnCorrectionHumi;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Every code of the CTRL_485_TYPE group, across all unit types; CboUnitType_ItemSelected
        /// narrows it into mListSubGroup.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holding-register commands of the selected unit type; the full read loops over it, and
        /// its count sets the wait shown to the user.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Starts as an empty object and is replaced when the gateway spinner reports a selection;
        /// its mac_address addresses every command and lookup.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();

        /// <summary>
        /// Numeric unit address: first parsed from the unit_id extra, then overwritten whenever the
        /// address spinner reports a selection.
        /// </summary>
        private int mUnitAddr;
        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        private string mUnitType = string.Empty;

        /// <summary>
        /// Extras are read before Init because Init seeds the gateway, address and type spinners
        /// from them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.activity_setunit485_setting_sht20_modbus);
                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView txtData = (TextView)FindViewById(Resource.Id.title_text);
                // An inner try, so missing extras are only logged and setup carries on with the
                // default field values.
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

                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.menu_left);
                mMenuRight = (ImageView)FindViewById(Resource.Id.menu_right);
                mTxtTitle = (TextView)FindViewById(Resource.Id.title_text);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.menu_close);
                mMenuRight.SetBackgroundResource(Resource.Drawable.menu_logo);
                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Pull-to-refresh re-reads only the stored records; it sends no request to the unit.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                await ReadData();

                // The refresh indicator stops right away, while the progress dialog stays open one
                // more second.
                mSwipeRefreshLayout.Refreshing = false; // 완료 되면 불러오기 종료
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
        /// Builds the spinners and wires the buttons; the gateway and type spinners are disabled,
        /// so only the address can be changed here.
        /// </summary>
        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE);
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = (Spinner)FindViewById(Resource.Id.spinner_gateway);
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.spinner_numeric);
                // Offers addresses 1 to 254 and preselects index mUnitAddr - 1, so address 12
                // starts on index 11.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)FindViewById(Resource.Id.spinner_unittype);
                List<NodeCode> list = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE);
                // Only unit types whose group is UNIT485 are offered.
                List<NodeCode> listUnitInfo = list.Where(n => n.groupType == eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(listUnitInfo, ref cboUnitType, this, mUnitType, eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                edtAddr = (Button)FindViewById(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;

                edtCorrectionTemp = (Button)FindViewById(Resource.Id.edtCorrectionTemp);
                edtCorrectionTemp.Click += EdtCorrectionTemp_Click;

                edtCorrectionHumi = (Button)FindViewById(Resource.Id.edtCorrectionHumi);
                edtCorrectionHumi.Click += EdtCorrectionHumi_Click;

                btnAddr = (Button)FindViewById(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;

                btnCorrectionTemp = (Button)FindViewById(Resource.Id.btnCorrectionTemp);
                btnCorrectionTemp.Click += BtnCorrectionTemp_Click;

                btnCorrectionHumi = (Button)FindViewById(Resource.Id.btnCorrectionHumi);
                btnCorrectionHumi.Click += BtnCorrectionHumi_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Applies with the default multiple of 1, so the address text is sent unscaled.
        /// </summary>
        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtAddr);
        }

        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // This dialog allows 1 to 99, a narrower range than the 1 to 254 the address spinner
            // offers.
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 99 ]", 1, 99, edtAddr);
        }

        private async void EdtCorrectionTemp_Click(object sender, EventArgs e)
        {
            await InputDataDouble("온도 보정", "보정할 온도의 값을 입력하세요. [ -10.0 ~ 10℃ ]", -10, 10, edtCorrectionTemp);
        }

        private async void EdtCorrectionHumi_Click(object sender, EventArgs e)
        {
            await InputDataDouble("습도 보정", "보정할 습도의 값을 입력하세요. [ -10.0 ~ 10％ ]", -10, 10, edtCorrectionHumi);
        }

        private async void BtnCorrectionTemp_Click(object sender, EventArgs e)
        {
            // Multiple 10 turns a correction of 2.5 into 25 before it is sent; ReadData divides by
            // 10 again for display.
            await SetDataDouble(sender, edtCorrectionTemp, 10);
        }

        private async void BtnCorrectionHumi_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtCorrectionHumi, 10);
        }

        /// <summary>
        /// Write-then-verify path: sender's Tag holds the command, button holds the value text,
        /// pMultiple scales the value.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {   
                Button btn = (Button)sender;
                // The Tag is set only by CboUnitType_ItemSelected; a unit type with no matching
                // command leaves it null, and this toast is shown.
                NodeCode nodeCode = (NodeCode)btn.Tag;
                if(nodeCode == null)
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

                // For example "-1.5" with multiple 10 gives -15.0, which FuncMath.getUnsigned
                // converts before it is sent as text.
                double pDouble = ExternalMethod.ToDouble(button.Text);
                int pValue = FuncMath.getUnsigned(pDouble * pMultiple);
                // Function code "6" writes the single register codeValue2 through command
                // codeValue.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                                                              nodeCode.codeValue, "6", nodeCode.codeValue2, pValue.ToString());
                // A fixed wait before the follow-up steps.
                await Task.Delay(3000);
                // 주소를 바꾼 경우 새 주소로 따라가서 확인한다 (the spinner sets mUnitAddr).
                if (nodeCode.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString()) cboUnitAddr.SetSelection(pValue - 1);

                // Removes the stored record for codeValue3 so that ReadData cannot show the value
                // from before the write.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);

                // Function code "3" with count "1" asks the unit to read back that one register;
                // the 2 s wait below is for the reply.
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                                                                 nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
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

        /// <summary>
        /// Opens an integer dialog preset to the button's current text, and writes the result into
        /// the button only when it is in range.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int pValue = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));

                // For example 120 with range 1 to 99 shows the toast and leaves the button text as
                // it was.
                if (pValue < minValue || pValue > maxValue)
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                    return;
                }
                button.Text = string.Format("{0}", pValue);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Same as InputData but for decimal values, used by the two correction fields.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double pValue = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));

                // Written as a negated range test, so a NaN result is refused as well.
                if (!(pValue >= minValue && pValue <= maxValue))
                {
                    FuncLog.ToastLong(this, string.Format("[ {0} ~ {1} ] 까지만 입력이 가능합니다.", minValue, maxValue));
                    return;
                }
                button.Text = string.Format("{0}", pValue);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Full read: clears this address's stored records, then requests each register of
        /// mListSubGroup in turn before redrawing.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is 3 s per register, so three registers show 9 s; the loop itself
                // waits 2.5 s for each, plus 2 s more.
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", mListSubGroup.Count * 3));
                mProgress.Show();

                // 1.기존데이터 삭제
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");
                foreach (NodeCode nodeCode in mListSubGroup)
                {
                    // 2.데이터 검색
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                                                                                   nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                    // Spaces the requests apart so that they are sent one at a time.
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
        /// Fills the three fields from the records stored for the current gateway and address; the
        /// request methods call it after their replies.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                List<NodeUnit485> list = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                // Clearing first means a register with no record shows blank, not the value of an
                // earlier unit.
                edtAddr.Text = string.Empty;
                edtCorrectionTemp.Text = string.Empty;
                edtCorrectionHumi.Text = string.Empty;

                string pData = string.Empty;
                foreach (NodeUnit485 node in list)
                {
                    // A non-empty error description is shown as it is, in place of a number.
                    pData = node.errDescription;
                    if (node.errDescription == string.Empty)
                    {
                        // The signed raw value is divided by 10, so -15 displays as -1.5.
                        pData = string.Format("{0}", node.unitValueSigned / 10f);
                    }

                    switch (node.unitStartAddress)
                    {
                        case 0x103: //259
                            edtCorrectionTemp.Text = pData;
                            break;
                        case 0x104: // 260
                            edtCorrectionHumi.Text = pData;
                            break;
                        // The address register shows the raw unsigned value with no scaling, so 7
                        // displays as 7; records at any other address are ignored.
                        case 0x0101:
                            if (node.errDescription == string.Empty)
                            {
                                pData = string.Format("{0}", node.unitValue);
                            }
                            edtAddr.Text = pData;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Stores the selected gateway object; later commands take its mac_address.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                string pValue = (string)((Spinner)sender).SelectedItem;
                // Follows the address spinner; this value is used by the next read or write.
                mUnitAddr = FuncMath.Vali(pValue);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Picks this type's holding-register commands, attaches each to its apply button and then
        /// shows the stored data.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Matches codes whose Key equals the selected type's codeValue and whose subGroup
                // is HOLDING.
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue &&
                                                      i.subGroup == eCodeTypeGroup.HOLDING.ToString()).ToList();

                foreach (NodeCode code in mListSubGroup)
                {
                    // Routes on subKey, then on subKeyAction for corrections; a code that matches
                    // no case leaves every Tag as it was.
                    switch (code.subKey)
                    {
                        case "ADDR_CHANGE":
                            btnAddr.Tag = code;
                            break;
                        case "CORRECTION":
                            switch (code.subKeyAction)
                            {
                                case "TEMP":
                                    btnCorrectionTemp.Tag = code;
                                    break;
                                case "HUMI":
                                    btnCorrectionHumi.Tag = code;
                                    break;
                            }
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
        /// Closes the screen when FuncSystem.IsRestartApp reports true on return to it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // (항상기동안내서비스가 복귀요청이 있는 경우) 종료
                if(FuncSystem.IsRestartApp(this) == true)
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Gives a 30 ms vibration as feedback, then closes the screen.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
