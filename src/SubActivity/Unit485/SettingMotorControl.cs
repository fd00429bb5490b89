/*
 * Shows and changes the control-mode setting of one RS-485 motor control unit reached through a
 * gateway. OnCreate reads the unit name, gateway MAC, address and type from the intent, and Init
 * fills the spinners and wires the buttons. Selecting the unit type picks the holding-register
 * commands for that type and tags the apply button with the MODE/CONTROL command. Applying sends
 * the chosen value, waits, calls DMLUnit485 and sends a read request, then ReadData refreshes the
 * mode button from stored DMLUnit485 rows. mNodeGateway and mUnitAddr, set by the spinners, feed
 * every command and read.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.SwipeRefreshLayout.Widget;

using PelteLin.Common;
using PelteLin.Control;
using PelteLin.REST;
using PelteLin.Models;

using System.Threading.Tasks;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingMotorControl", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingMotorControl : Activity
    {
        dProgressDialog mProgress;
        /// <summary>
        /// Not read by the code shown.
        /// </summary>
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// CTRL_485_TYPE codes whose Key is MT_5AC or MT_5DC, loaded once in Init and filtered
        /// again on each unit-type selection.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// HOLDING entries of mListGroup for the selected unit type. It drives both the read-all
        /// loop and the estimate in its progress message, and is empty until a unit type is
        /// selected.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();
        /// <summary>
        /// Starts as an empty gateway and is replaced when the gateway spinner reports a selection.
        /// Its mac_address goes into every command and DMLUnit485 call.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();

        //---- Widget ----
        private SwipeRefreshLayout mSwipeRefreshLayout;
        private LinearLayout layAddr;
        private Spinner cboGateway;
        private Spinner cboUnitAddr;
        private Spinner cboUnitType;
        private Button btnReadData;

        //----
        private Button edtAddr;
        private Button edtModeButton;
        private Button btnModeButton;

        //---

        private TextView txtModeButton;

        //--
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        //---- Var -------
        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        /// <summary>
        /// Numeric unit address taken from the intent and then from the address spinner, used for
        /// every command and read.
        /// </summary>
        private int mUnitAddr = 0;
        private string mUnitType = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.act_setting_motor_control);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView txtTitle = FindViewById<TextView>(Resource.Id.txt_main_title);
                try
                {
                    // If Extras is missing, or a value fails to convert, the catch leaves these
                    // fields at their defaults: empty strings and address 0.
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

                //------------ swipe ------
                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipe_control);
                // Pull-to-refresh only re-reads stored rows through ReadData. It sends no request
                // to the unit.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                //---
                mMenuLeft = FindViewById<ImageView>(Resource.Id.btn_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btn_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txt_main_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_arrow_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_action_config);
                mTxtTitle.Text = $"설정 - {this.mUnitName}";

                //---
                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init runs after the extras are read because it uses mMacAddress, mUnitAddr and
                // mUnitType to preselect spinner items.
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage($"잠시만 기다려 주세요.");
                // The dialog is shown before ReadData and dismissed one second after the refresh
                // indicator stops.
                mProgress.Show();

                await ReadData();

                mSwipeRefreshLayout.Refreshing = false;

                await System.Threading.Tasks.Task.Delay(1000);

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
                // Only these two unit keys are kept, so later unit-type selections can only find
                // commands listed under them.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString() && (i.Key == Const.eUnitType.MT_5AC.ToString() || i.Key == Const.eUnitType.MT_5DC.ToString())).ToList();

                cboGateway = FindViewById<Spinner>(Resource.Id.cbo_gateway);
                // The gateway whose MAC matches mMacAddress is preselected.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cbo_unit_addr);
                // The initial index is mUnitAddr - 1 for a list from 1 to 254, so address 7 sits
                // at position 6. Address 0 from a missing extra gives -1.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, (mUnitAddr - 1), 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = FindViewById<Spinner>(Resource.Id.cbo_unit_type);
                var codeList = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types in the UNIT485 location group are offered, and mUnitType is
                // preselected.
                var newList = codeList.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(newList, ref cboUnitType, this, mUnitType, Const.eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Both spinners are locked to the values passed in. Their ItemSelected handlers
                // still set mNodeGateway, mListSubGroup and the command tag.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                //----------------
                btnReadData = FindViewById<Button>(Resource.Id.btn_async);
                btnReadData.Click += BtnReadData_Click;

                //----

                txtModeButton = FindViewById<TextView>(Resource.Id.txt_7);
                txtModeButton.Text = "명령 우선순위";

                edtModeButton = FindViewById<Button>(Resource.Id.edt_7);
                edtModeButton.Click += EdtModeButton_Click;

                btnModeButton = FindViewById<Button>(Resource.Id.btn_6);
                btnModeButton.Click += BtnModeButton_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Lets the user choose a mode value. Nothing is sent: the choice is stored as the button's
        /// Tag for BtnModeButton_Click to apply.
        /// </summary>
        private async void EdtModeButton_Click(object sender, EventArgs e)
        {
            try
            {
                var buList = new List<NodeCode>();
                // Same SETTING / MOTOR_CONTROL / MODE_BUTTON filter that ReadData uses to map a
                // read value back to a description, so the picker and the display share one code
                // list.
                buList = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString() &&
                                                                   i.Key == Const.eUnitType.MOTOR_CONTROL.ToString() &&
                                                                   i.subGroup == Const.eSettingHoldingMode.MODE_BUTTON.ToString()).ToList();

                var nodeCode = (NodeCode)edtModeButton.Tag;
                if (nodeCode == null)
                {
                    // With no earlier choice, an empty NodeCode supplies its default codeValue as
                    // the preselected item.
                    nodeCode = new NodeCode();
                }

                var alertNode = await FuncWidgets.AlertListNodeCodeAsync(this, "제어 모드", "제어 모드를 선택하세요.", buList, nodeCode.codeValue);

                edtModeButton.Text = alertNode.Description;
                edtModeButton.Tag = alertNode;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The sender's Tag is the command node set in CboUnitType_ItemSelected. edtModeButton's
        /// Tag holds the value to write.
        /// </summary>
        private async void BtnModeButton_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtModeButton);
        }

        /// <summary>
        /// Writes one holding value and reads it back. The command comes from sender.Tag
        /// (codeValue, codeValue2, codeValue3) and the value from button.Tag.codeValue. A missing
        /// command or value shows a toast and returns before the progress dialog opens.
        /// </summary>
        async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                var nodeData = (NodeCode)button.Tag;
                if (nodeData == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }


                mProgress.SetMessage($"잠시만 기다려 주세요.");
                mProgress.Show();

                // The value is converted to an integer, so a codeValue of "2" is sent as "2".
                var unsigned = nodeData.codeValue.ToInt();

                // Sequence: write with "6", wait 3 s, call DMLUnit485 with codeValue3, request one
                // value with "3", wait 2 s, then ReadData. The waits give the unit time to answer
                // before stored rows are read.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, unsigned.ToString());
                await System.Threading.Tasks.Task.Delay(3000);
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);

                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                await System.Threading.Tasks.Task.Delay(2000);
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
        /// Same write and read-back sequence as SetDataSetting, but the value comes from the
        /// button's text. It is parsed as a double, multiplied by pMultiple and passed through
        /// FuncMath.getUnsigned. For example, text "1.5" with pMultiple 10 passes 15 to
        /// getUnsigned.
        /// </summary>
        async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // A null or empty text means nothing to apply, so a toast is shown and no command
                // is sent.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage($"잠시만 기다려 주세요.");
                mProgress.Show();

                var douData = button.Text.ToDouble();
                var unsigned = FuncMath.getUnsigned(douData * pMultiple);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, unsigned.ToString());
                await System.Threading.Tasks.Task.Delay(3000);
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);

                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                await System.Threading.Tasks.Task.Delay(2000);
                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                // The button's current text, as an integer, is offered as the starting value. The
                // text changes only when the result lies within [minValue, maxValue].
                var setData = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());
                if (setData >= minValue && setData <= maxValue)
                {
                    button.Text = $"{setData}";
                }
                else
                {
                    // For example, with range 0 to 100, a result of 150 leaves the text as it was
                    // and shows this range message.
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                // Double version of InputData with the same rule: text is replaced only for an
                // in-range result.
                var setData = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());
                if (setData >= minValue && setData <= maxValue)
                {
                    button.Text = $"{setData}";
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

        /// <summary>
        /// Asks the unit for every HOLDING entry of the selected type, one at a time, then shows
        /// the results.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate allows 3 s per entry: 4 entries show 12 s. The loop itself waits
                // 2.5 s each, plus two 1 s pauses. With no unit type selected the list is empty
                // and the estimate is 0.
                mProgress.SetMessage($"최대 {(mListSubGroup.Count * 3)}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // Called with an empty codeValue3, unlike the per-command call in SetDataSetting,
                // before any read request is sent.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                foreach (var node in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), node.codeValue, "3", node.codeValue2, "1");
                    // Requests go out one at a time, with 2.5 s between them.
                    await System.Threading.Tasks.Task.Delay(2500);
                }

                await System.Threading.Tasks.Task.Delay(1000);
                await ReadData();

                await System.Threading.Tasks.Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Reads stored DMLUnit485 rows for the current gateway and address and updates the mode
        /// button only. Rows with any unitStartAddress other than 5 are ignored.
        /// </summary>
        async Task ReadData()
        {
            try
            {
                var listUnit485 = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                string sHolding = string.Empty;

                foreach (var node in listUnit485)
                {
                    var eUnitHolding = node.unitStartAddress;

                    switch (eUnitHolding)
                    {
                        case 5:
                            // An error description takes priority and is shown as the button text.
                            // The Tag keeps its previous value.
                            if (node.errDescription != string.Empty)
                            {
                                edtModeButton.Text = node.errDescription;
                            }
                            else
                            {
                                var nodeMode = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString() && i.Key == Const.eUnitType.MOTOR_CONTROL.ToString() && i.subGroup == Const.eSettingHoldingMode.MODE_BUTTON.ToString()).ToList();
                                foreach (var item in nodeMode)
                                {
                                    // The read value is matched as a string against each code's
                                    // codeValue. With no match, the button keeps its old text and
                                    // Tag.
                                    if (item.codeValue == node.unitValue.ToString())
                                    {
                                        edtModeButton.Text = item.Description;
                                        edtModeButton.Tag = item;

                                        break;
                                    }
                                }
                            }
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
                // Replaces mNodeGateway, so later commands go to this gateway's MAC address.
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
                // Later commands and reads target this address.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Rebuilds mListSubGroup for the chosen type and tags btnModeButton with its MODE/CONTROL
        /// entry. Without that entry the Tag stays null and applying shows the "no command" toast.
        /// It then reads stored values.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
                // Keeps entries whose Key equals the selected type's codeValue and whose subGroup
                // is HOLDING.
                mListSubGroup = mListGroup.Where((i) => (i.Key == mNodeUnitType.codeValue) && (i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString())).ToList();
                foreach (var node in mListSubGroup)
                {
                    switch (node.subKey)
                    {
                        case "MODE":
                            switch (node.subKeyAction)
                            {
                                case "CONTROL":
                                    btnModeButton.Tag = node;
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

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // If FuncSystem.IsRestartApp reports true, the screen closes instead of showing.
                if (FuncSystem.IsRestartApp(this) == true) { Finish(); }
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
                // Vibrates with the value 30 before closing the screen.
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
