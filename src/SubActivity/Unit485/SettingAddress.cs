/*
 * Screen for reading and changing the communication address of one 485 unit behind a gateway.
 * OnCreate reads the unit name, gateway MAC, address and type from the intent, and Init fills the
 * gateway, address and type spinners, with gateway and type locked. Their ItemSelected handlers
 * keep the shared state up to date: mNodeGateway, mUnitAddr and mListSubGroup, plus the
 * ADDR_CHANGE code stored in btnAddr's Tag. The user types a new address through the edtAddr
 * dialog and sends it with btnAddr. btnReadData re-queries the unit, and ReadData shows the stored
 * result in edtAddr. Commands only work after the selection handlers have run, because those
 * handlers set the gateway and the code lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AndroidX.SwipeRefreshLayout.Widget;

using PelteLin.Common;
using PelteLin.Control;
using PelteLin.REST;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using PelteLin.Models;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingAddress", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingAddress : Activity
    {
        dProgressDialog mProgress;
        SwipeRefreshLayout mSwipeRefreshLayout;
        LinearLayout layAddr;
        Spinner cboGateway;
        Spinner cboUnitAddr;
        Spinner cboUnitType;
        Button btnReadData;
        Button btnAddr;
        Button edtAddr;
        ImageView mMenuLeft;
        ImageView mMenuRight;
        TextView mTxtTitle;

        /// <summary>
        /// Target address for every command and for ReadData. It starts from the unit_id extra and
        /// is then replaced each time cboUnitAddr changes, including the move SetDataDouble makes
        /// to the new address.
        /// </summary>
        int mUnitAddr = 0;

        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// All CTRL_485_TYPE codes. mListSubGroup is narrowed from this list each time a unit type
        /// is selected.
        /// </summary>
        List<NodeCode> mListGroup = new List<NodeCode>();
        List<NodeCode> mListSubGroup = new List<NodeCode>();

        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();
        NodeCode nodeCodeReqeust = new NodeCode();
        string mUnitName = string.Empty;
        string mMacAddress = string.Empty;
        string mUnitAddress = string.Empty;
        string mUnitType = string.Empty;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.SettingAddress);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage(@"잠시만 기다려 주세요.");

                var layTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                // If the extras are missing, the exception is only printed, and any field not yet
                // read keeps its empty default.
                try
                {
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    // With address 5, the address spinner later opens at position 4.
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.SwipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;
                mMenuLeft = (ImageView)FindViewById(Resource.Id.MenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.MenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.arrowleft);
                mMenuRight.SetBackgroundResource(Resource.Drawable.close);
                mTxtTitle.Text = string.Format(@"설정 - {0}", mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;
                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }

        /// <summary>
        /// The refresh spinner is stopped before the one-second pause, so the progress dialog stays
        /// visible a little longer than the swipe indicator.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                // 로딩바
                mProgress.SetMessage(@"잠시만 기다려 주세요.");
                mProgress.Show();

                await ReadData();
                // 스위치 OFF
                mSwipeRefreshLayout.Refreshing = false;
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (System.Exception ex)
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
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = (Spinner)FindViewById(Resource.Id.cboGateway);
                // Preselects the gateway whose MAC came in the intent. The ItemSelected handler is
                // attached after filling, yet it still receives the spinner's initial selection
                // once the view is laid out.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.cboUnitAddr);
                // The position passed is mUnitAddr - 1, the same address-to-position mapping that
                // SetDataDouble uses with SetSelection(write - 1), so addresses 1 to 254 sit at
                // positions 0 to 253.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, (mUnitAddr - 1), 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)FindViewById(Resource.Id.cboUnitType);
                var listCodeUnitType = PelteLin.Common.FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit-type codes whose groupType is UNIT485 are offered, with the passed-in
                // type preselected.
                var listCodeUnit485 = listCodeUnitType.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(listCodeUnit485, ref cboUnitType, this, @mUnitType, Const.eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and type stay fixed to the values passed in, so only the address can be
                // changed here.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                btnAddr = (Button)FindViewById(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;

                edtAddr = (Button)FindViewById(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            // Sends the number shown on edtAddr as the new address, without scaling.
            await SetDataDouble(sender, edtAddr, 1);
        }
        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // Lets the user pick 1 to 99, seeded with the current text. Nothing is sent until
            // btnAddr is pressed.
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 99 ]", 1, 99, edtAddr);
        }

        /// <summary>
        /// Writes the value shown on the button to the unit, using the code stored in the sender's
        /// Tag. Both early returns leave the progress dialog unshown. The method then waits for the
        /// device, clears the records stored for the new address, moves the address spinner there
        /// and re-reads. Any exception is logged and the dialog is closed.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // The Tag is set only by CboUnitType_ItemSelected, when the chosen type has an
                // ADDR_CHANGE code.
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage(@"잠시만 기다려 주세요.");
                mProgress.Show();

                int writeValue = ExternalMethod.ToInt(button.Text);
                // For text "12" with pMultiple 1, writeValue is 12. write is that product passed
                // through getUnsigned.
                int write = FuncMath.getUnsigned(writeValue * pMultiple);
                int addr = mUnitAddr;

                if (nodeCode.subGroup == Const.eCodeTypeGroup.HOLDING.ToString())
                {
                    if (mUnitType == Const.eUnitType.KD5870B.ToString())
                    {
                        // For this unit type the command goes to the fixed address 250 instead of
                        // the selected one.
                        addr = 250;
                    }
                    // HOLDING codes take the register-style path. It writes with "0x06", waits 5
                    // s, and re-reads one value with "0x03" at the new address.
                    await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, addr.ToString(), nodeCode.codeValue, "0x06", nodeCode.codeValue2, write.ToString(), 0);
                    await Task.Delay(5000);
                    await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, write.ToString(), nodeCode.codeValue3);

                    // A new address of 12 selects position 11. The spinner's ItemSelected handler
                    // then updates mUnitAddr, so the later ReadData reads the new address.
                    cboUnitAddr.SetSelection(write - 1);

                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, write.ToString(), nodeCode.codeValue, "0x03", nodeCode.codeValue2, "1", 0);
                    await Task.Delay(3000);
                }
                else
                {
                    if (mUnitType == Const.eUnitType.KD5870B.ToString())
                    {
                        addr = 250;
                    }
                    // Here codeValue2 is a format string, and the typed value is placed into its
                    // {0} slot to build the command text.
                    string cd = string.Format(nodeCode.codeValue2, writeValue);
                    await FuncCommand.CommandControlFindAsync(mNodeGateway.mac_address, addr, nodeCode.codeValue, cd, 0);

                    await Task.Delay(5000);
                    await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, write.ToString(), nodeCode.codeValue3);

                    cboUnitAddr.SetSelection(write - 1);

                    await Task.Delay(2000);
                }

                // Shows what the unit reported at the now-selected address.
                await ReadData();

                // 로딩바
                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int newValue = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));
                // An out-of-range result leaves the button text unchanged and only shows a long
                // toast with the limits.
                if (newValue >= minValue && newValue <= maxValue)
                {
                    button.Text = string.Format(@"{0}", newValue);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // 로딩바
                mProgress.SetMessage(@"최대 " + (mListSubGroup.Count * 3) + @"초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // Clears stored records for the current address first, so ReadData shows only
                // fresh replies.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");
                foreach (NodeCode nodeCode in mListSubGroup)
                {
                    // mListSubGroup holds only ADDR_CHANGE and FIND codes. An ADDR_CHANGE code
                    // outside the HOLDING group matches neither branch and is not queried.
                    if (nodeCode.subGroup == Const.eCodeTypeGroup.HOLDING.ToString() && nodeCode.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString())
                    {
                        await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "0x03", nodeCode.codeValue2, "1", 0);
                        await Task.Delay(2500);
                    }
                    else if (nodeCode.subKey == Const.eCodeTypeSubKey.FIND.ToString())
                    {
                        await FuncCommand.CommandControlFindAsync(mNodeGateway.mac_address, mUnitAddr, nodeCode.codeValue, nodeCode.codeValue2, 0);
                        await Task.Delay(2500);
                    }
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
        /// Loads the stored records for the current gateway and address into edtAddr. Errors are
        /// logged, and the caller carries on.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                List<NodeUnit485> mList = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);
                string strData = string.Empty;

                // 초기화
                edtAddr.Text = string.Empty;

                foreach (NodeUnit485 nodeUnit in mList)
                {
                    // A non-empty error description takes precedence over the value. Each record
                    // overwrites the text, so the last one wins, and an empty list leaves the
                    // field blank.
                    strData = nodeUnit.errDescription == string.Empty ? string.Format("{0}", nodeUnit.unitValue) : nodeUnit.errDescription;
                    edtAddr.Text = strData;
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
                // Every command and read takes the gateway MAC from this value.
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
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
                // Keeps the codes whose Key matches the chosen type's codeValue and whose subKey
                // is ADDR_CHANGE or FIND.
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && (i.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString() || i.subKey == Const.eCodeTypeSubKey.FIND.ToString())).ToList();
                foreach (var nodeCode in mListSubGroup)
                {
                    switch (nodeCode.subKey)
                    {
                        // If the type has no ADDR_CHANGE code, btnAddr keeps its earlier Tag,
                        // possibly null, which SetDataDouble reports with a toast.
                        case @"ADDR_CHANGE":
                            // 통신 주소 변경
                            btnAddr.Tag = nodeCode;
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


        // 프로그래스다이얼로그 종료 이벤트
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {

        }
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // Closes this screen when FuncSystem reports that the app has been restarted.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a 30 ms vibration as feedback before closing the screen.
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
