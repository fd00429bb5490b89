/*
 * Lets the user view and change the stored settings of one unit reached through a gateway: set
 * temperature, temperature correction, output deviation, output delays, control mode and
 * communication address. The spinner handlers fill the shared state. They set the gateway, the
 * unit address, the unit type (which puts a command NodeCode into each apply button's Tag) and the
 * measurement type, and the last two also call ReadData. Each edit button only collects a value in
 * its own Text, or for the control mode in its Tag. The matching apply button then sends a write
 * command, waits, clears the cached reading, requests a fresh read and reloads every field with
 * ReadData. ReadData fetches the unit's stored readings from the REST layer and routes each one by
 * its start address into the edit buttons, scaling some of them by one tenth.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Android.Resource;

namespace PelteLin.SubActivity.Unit485
{

    [Activity(Label = "SettingDSFOX_XR10", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingDSFOX_XR10 : Activity
    {
        /// <summary>
        /// Progress dialog shown during each device round trip; every path here that shows it also
        /// dismisses it, both on success and in its catch block.
        /// </summary>
        dProgressDialog mProgress;
        SwipeRefreshLayout mSwipeRefreshLayout;
        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// CTRL_485_TYPE codes loaded in Init; CboUnitType_ItemSelected narrows them into
        /// mListSubGroup.
        /// </summary>
        List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// HOLDING commands for the selected unit type. BtnReadData_Click requests each one and
        /// sizes its wait message from the count. The list is empty until a unit type has been
        /// selected.
        /// </summary>
        List<NodeCode> mListSubGroup = new List<NodeCode>();
        /// <summary>
        /// Gateway whose mac_address goes into every command and REST call; it stays a fresh, empty
        /// instance until CboGateway_ItemSelected replaces it.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();
        /// <summary>
        /// Set by cboMeasurementType. Its subKeyAction filters the control modes, and its
        /// codeValue2 becomes the high byte of the address cleared in SetDataSetting.
        /// </summary>
        NodeCode mNodeMeasurementType = new NodeCode();
        LinearLayout layAddr;
        Spinner cboGateway;
        Spinner cboUnitAddr;
        Spinner cboUnitType;
        Spinner cboMeasurementType;
        Button btnReadData;

        /// <summary>
        /// Edit buttons hold the pending values in their Text, except edtControl, which keeps the
        /// chosen NodeCode in its Tag; ReadData overwrites all of them.
        /// </summary>
        Button edtAddr;
        Button edtCorrectionTemp;
        Button edtSetting;
        Button edtControl;
        Button edtOutDelayMin;
        Button edtOutDelaySec;
        Button edtOutDiviation;

        /// <summary>
        /// Apply buttons. CboUnitType_ItemSelected puts a command NodeCode into each Tag, and a
        /// button whose Tag stays null only shows a toast when pressed.
        /// </summary>
        Button btnAddr;
        Button btnCorrectionTemp;
        Button btnSetting;
        Button btnControl;
        Button btnOutDelayMin;
        Button btnOutDelaySec;
        Button btnOutDiviation;

        ImageView mMenuLeft, mMenuRight;
        TextView mTxtTitle;

        /// <summary>
        /// Filled from the Intent extras; they stay empty if reading the extras throws.
        /// </summary>
        string mUnitName = string.Empty;
        string mMacAddress = string.Empty;
        string mUnitAddress = string.Empty;
        string mUnitType = string.Empty;
        string mStartAddress = string.Empty;
        /// <summary>
        /// Unit address used by every command and read. It starts from the "unit_id" extra and is
        /// later overwritten by the address spinner handler.
        /// </summary>
        int mUnitAddr;
        /// <summary>
        /// Reads the launch extras before calling Init, because Init uses mMacAddress, mUnitAddr,
        /// mUnitType and mStartAddress to preselect the spinners.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                this.SetContentView(Resource.Layout.activity_sub_485_setting_xr10);
                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView txtTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                try
                {
                    // If reading the extras fails, the error only goes to the console and setup
                    // continues with whichever fields were already assigned.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);
                    mUnitType = Intent.Extras.GetString("unit_type");
                    mStartAddress = Intent.Extras.GetString("start_address");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                }

                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.btnMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.btnMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.com_home_btn_back_nor);
                mMenuRight.SetBackgroundResource(Resource.Drawable.com_setting_btn_add_nor);
                mTxtTitle.Text = $"설정 - {mUnitName}";

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Must run after the extras are read and the title views are bound.
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Pull-to-refresh only reloads the stored readings through ReadData, without sending any
        /// request to the unit. It then hides the swipe indicator and keeps the progress dialog
        /// open one more second before closing it.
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
        /// Binds the spinners and buttons and wires every handler. The shared state (gateway, unit
        /// type, measurement type) is set by the spinners' ItemSelected handlers, not directly
        /// here.
        /// </summary>
        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);

                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = (Spinner)FindViewById(Resource.Id.cbogateway);
                // Preselects the gateway matching mMacAddress; the spinner is disabled below, so
                // the gateway cannot be switched on this screen.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.cboAddr);
                // Built with the bounds 1 and 254 and the selection index mUnitAddr - 1. That is
                // the same index-equals-address-minus-one mapping SetDataDouble uses after an
                // address change, so address 5 sits at index 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)FindViewById(Resource.Id.cboUnitType);
                List<NodeCode> allType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types whose groupType is UNIT485 are offered. The spinner is then
                // disabled, so the type from the extras stays fixed.
                List<NodeCode> uType = allType.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();

                FuncControl.SpinnerCodeValue(uType, ref cboUnitType, this, mUnitType);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                cboMeasurementType = (Spinner)FindViewById(Resource.Id.cboMeasurementType);
                // Measurement types are the REQUEST entries of COMMAND_VAL for this unit type,
                // preselected by the start_address extra.
                List<NodeCode> ListMeasurementType = FuncDictionary.InfoCodeGroupSubKeyList(Const.eCodeType.CTRL_485_TYPE, mUnitType, Const.eCodeTypeGroup.COMMAND_VAL, Const.eCodeTypeSubKey.REQUEST);
                FuncControl.SpinnerCodeValue2(ListMeasurementType, ref cboMeasurementType, this, mStartAddress);

                cboMeasurementType.ItemSelected += CboMeasurementType_ItemSelected;


                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                layAddr = (LinearLayout)FindViewById(Resource.Id.layAddr);
                // Non-developers also get a disabled address spinner; the address row itself is
                // hidden for every user by the statement after this block.
                if (BeanFactory.User.Developer == false)
                {
                    cboUnitAddr.Enabled = false;
                    layAddr.Visibility = ViewStates.Gone;
                }

                layAddr.Visibility = ViewStates.Gone;

                // Each edit button below is paired with the apply button of the same suffix
                // further down.
                edtAddr = (Button)FindViewById(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;
                edtCorrectionTemp = (Button)FindViewById(Resource.Id.edtCorrectionTemp);
                edtCorrectionTemp.Click += EdtCorrectionTemp_Click;
                edtSetting = (Button)FindViewById(Resource.Id.edtSetting);
                edtSetting.Click += EdtSetting_Click;
                edtControl = (Button)FindViewById(Resource.Id.edtControl);
                edtControl.Click += EdtControl_Click;
                edtOutDelayMin = (Button)FindViewById(Resource.Id.edtOutDelayMin);
                edtOutDelayMin.Click += EdtOutDelayMin_Click;
                edtOutDelaySec = (Button)FindViewById(Resource.Id.edtOutDelaySec);
                edtOutDelaySec.Click += EdtOutDelaySec_Click;
                edtOutDiviation = (Button)FindViewById(Resource.Id.edtOutDiviation);
                edtOutDiviation.Click += EdtOutDiviation_Click;

                btnAddr = (Button)FindViewById(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;
                btnCorrectionTemp = (Button)FindViewById(Resource.Id.btnCorrectionTemp);
                btnCorrectionTemp.Click += BtnCorrectionTemp_Click;
                btnSetting = (Button)FindViewById(Resource.Id.btnSetting);
                btnSetting.Click += BtnSetting_Click;
                btnControl = (Button)FindViewById(Resource.Id.btnControl);
                btnControl.Click += BtnControl_Click;
                btnOutDelayMin = (Button)FindViewById(Resource.Id.btnOutDelayMin);
                btnOutDelayMin.Click += BtnOutDelayMin_Click;
                btnOutDelaySec = (Button)FindViewById(Resource.Id.btnOutDelaySec);
                btnOutDelaySec.Click += BtnOutDelaySec_Click;
                btnOutDiviation = (Button)FindViewById(Resource.Id.btnOutDiviation);
                btnOutDiviation.Click += BtnOutDiviation_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Changing the measurement type reloads the readings, which also re-matches the control
        /// mode against the new subKeyAction.
        /// </summary>
        private async void CboMeasurementType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeMeasurementType = (NodeCode)((Spinner)sender).SelectedItem;
                await ReadData();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            // The address is sent unscaled (multiple 1).
            await SetDataDouble(sender, edtAddr);
        }

        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // The new address must be an integer from 1 to 99; it stays in the button text until
            // btnAddr sends it.
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 99 ]", 1, 99, edtAddr);
        }

        private async void BtnOutDiviation_Click(object sender, EventArgs e)
        {
            // Deviation is sent multiplied by 10, so 2.5 becomes 25, matching ReadData's division
            // by 10 for start address 4.
            await SetDataDouble(sender, edtOutDiviation, 10);
        }

        private async void BtnOutDelayMin_Click(object sender, EventArgs e)
        {
            // Minutes are sent as entered, without scaling.
            await SetDataDouble(sender, edtOutDelayMin);
        }

        private async void BtnOutDelaySec_Click(object sender, EventArgs e)
        {
            // Seconds are sent as entered, without scaling.
            await SetDataDouble(sender, edtOutDelaySec);
        }

        private async void BtnControl_Click(object sender, EventArgs e)
        {
            // The control mode is a NodeCode in edtControl's Tag rather than text, so it goes
            // through SetDataSetting.
            await SetDataSetting(sender, edtControl);
        }

        private async void BtnSetting_Click(object sender, EventArgs e)
        {
            // The set temperature is sent multiplied by 10, matching ReadData's division by 10 for
            // start address 2.
            await SetDataDouble(sender, edtSetting, 10);
        }

        /// <summary> 출력 편차온도 EditText Event </summary>
        private async void EdtOutDiviation_Click(object sender, EventArgs e)
        {
            // The value stays in the button text until btnOutDiviation applies it.
            await InputDataDouble("출력 편차온도", "온도 편차온도 설정 [ 0.1 ~ 25.0(도) ]", 0.1, 25, edtOutDiviation);
        }

        /// <summary> 출력 지연시간(분) EditText Event </summary>
        private async void EdtOutDelayMin_Click(object sender, EventArgs e)
        {
            await InputDataDouble("출력 지연시간", "온도 출력 지연시간 [ 0 ~ 60(분) ]", 0, 60, edtOutDelayMin);
        }

        /// <summary> 출력 지연시간(초) EditText Event </summary>
        private async void EdtOutDelaySec_Click(object sender, EventArgs e)
        {
            await InputDataDouble("출력 지연시간", "출력 지연시간 [ 0 ~ 59(초) ]", 0, 59, edtOutDelaySec);
        }

        /// <summary> 제어 모드 EditText Click </summary>
        private async void EdtControl_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> listAction = new List<NodeCode>();

                // Control modes are the SETTING codes for this unit type under CONTROL, narrowed
                // by the measurement type's subKeyAction. It is the same filter ReadData uses for
                // start address 3, so a value read back maps to one of these entries.
                listAction = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString()
                                                                    && i.Key == mUnitType
                                                                    && i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString()
                                                                    && i.subKey == mNodeMeasurementType.subKeyAction).ToList();

                // The current choice comes from the Tag. When there is none, an empty NodeCode is
                // used, and its codeValue is passed to the dialog as the current value.
                NodeCode node = (NodeCode)edtControl.Tag;
                if (node == null)
                    node = new NodeCode();
                NodeCode select = await FuncWidgets.AlertListNodeCodeAsync(this, "제어 모드", "제어 모드를 선택하세요.", listAction, node.codeValue);
                edtControl.Text = select.Description;
                // The Tag, not the text, is what SetDataSetting later sends.
                edtControl.Tag = select;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary> 온도 EditText Click </summary>
        private async void EdtSetting_Click(object sender, EventArgs e)
        {
            await InputDataDouble("온도 설정", "설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55.0, 99.9, edtSetting);
        }

        /// <summary> 보정온도 EditText Click </summary>
        private async void EdtCorrectionTemp_Click(object sender, EventArgs e)
        {
            await InputDataDouble("온도 보정", "보정할 온도의 값을 입력하세요. [ -10.0 ~ 10℃ ]", -10.0, 10.0, edtCorrectionTemp);
        }

        /// <summary> 보정온도 Button Click </summary>
        private async void BtnCorrectionTemp_Click(object sender, EventArgs e)
        {
            try
            {
                // Scaled by 10, so a correction of -1.5 becomes -15 before FuncMath.getUnsigned
                // converts it.
                await SetDataDouble(sender, edtCorrectionTemp, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 장치에 데이터를 전송 합니다.
        /// </summary>
        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                // The sender's Tag is the command NodeCode from CboUnitType_ItemSelected. Its
                // codeValue and codeValue2 go into the write and read commands, and its codeValue3
                // into the cache address.
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, $"명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode select = (NodeCode)button.Tag;
                // Nothing is sent until a control mode has been chosen or read back into
                // edtControl's Tag.
                if (select == null)
                {
                    FuncLog.ToastShort(this, $"적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // The chosen mode's codeValue is converted to an int and sent as the new value.
                int changeValue = ExternalMethod.ToInt(select.codeValue);
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, changeValue.ToString());
                // Waits 5 seconds before clearing and re-reading, longer than the 3 seconds in
                // SetDataDouble.
                await Task.Delay(5000);
                // The cached address combines two codes: measurement codeValue2 "1" and command
                // codeValue3 "3" give (1 << 8) | 3 = 259.
                int address = ((ExternalMethod.ToInt(mNodeMeasurementType.codeValue2) << 8) | ExternalMethod.ToInt(nodeCode.codeValue3));
                await REST.DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), address.ToString());
                // Requests a fresh read of the same holding command with "3" and "1", so the
                // following ReadData can pick up the new value.
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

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
        /// 장치에 데이터를 전송 합니다.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // Same command lookup as SetDataSetting; a missing Tag means the unit type defined
                // no such command.
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, $"명령어가 등록되지 않았습니다.");
                    return;
                }

                // Empty text means nothing was entered or read, so nothing is sent.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, $"적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                double data = ExternalMethod.ToDouble(button.Text);
                // The entered value is multiplied before conversion: 25.5 with multiple 10 gives
                // 255, while delays and the address use multiple 1.
                int changeValue = FuncMath.getUnsigned(data * pMultiple);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, changeValue.ToString());

                await Task.Delay(3000);
                // 주소를 바꾼 경우 새 주소로 따라가서 확인한다 (the spinner sets mUnitAddr).
                if (nodeCode.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString()) cboUnitAddr.SetSelection(changeValue - 1);

                // Unlike SetDataSetting, codeValue3 is used directly as the cached address without
                // the measurement-type high byte.
                await REST.DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                // Gives the read request time to be answered before the fields are reloaded.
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
        /// 사용자 정수 입력
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                // The button's current text is passed to the dialog as its initial value.
                int result = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));
                // The range is checked again after the dialog; an out-of-range result leaves the
                // text unchanged and shows a toast.
                if (result >= minValue && result <= maxValue)
                {
                    button.Text = string.Format("{0}", result);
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

        /// <summary>
        /// 사용자 온도 정밀 입력
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                // Same flow as InputData, with a decimal dialog and double bounds.
                double result = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));
                if (result >= minValue && result <= maxValue)
                {
                    button.Text = $"{result}";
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
        /// 장치에서 데이터를 읽어 옵니다.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The message estimates 3 seconds per command, so 7 holding commands show 21
                // seconds; the loop itself waits 2.5 seconds each plus 2 seconds at the end.
                mProgress.SetMessage($"최대 {((mListSubGroup.Count) * 3)}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // An empty address is passed here instead of a single register address, before
                // every command is requested again.
                await REST.DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");
                foreach (var item in mListSubGroup)
                {
                    // One read request per HOLDING command, spaced 2.5 seconds apart. With no unit
                    // type selected the list is empty and nothing is requested.
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1");
                    await Task.Delay(2500);
                }

                await Task.Delay(1000);
                // Reloads the fields after the last request has had a second to settle.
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
        /// Fetches every stored reading for the current gateway and unit address and routes each
        /// into its field by unitStartAddress.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                List<NodeUnit485> listData = await REST.DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);
                // All fields and the control Tag are cleared first, so a value the unit did not
                // report shows blank instead of a stale one.
                edtAddr.Text = string.Empty;
                edtSetting.Text = string.Empty;
                edtCorrectionTemp.Text = string.Empty;
                edtControl.Text = string.Empty;
                edtControl.Tag = null;
                edtOutDelayMin.Text = string.Empty;
                edtOutDelaySec.Text = string.Empty;
                edtOutDiviation.Text = string.Empty;

                string temp = string.Empty;

                foreach (NodeUnit485 item in listData)
                {
                    // Error text wins when present; otherwise the signed value is divided by 10,
                    // so 253 shows "25.3" and -15 shows "-1.5".
                    temp = item.errDescription;
                    if (item.errDescription == string.Empty)
                    {
                        temp = string.Format("{0}", item.unitValueSigned / 10.0f);
                    }
                    // Start addresses 2, 7 and 4 keep the scaled text; 8, 5 and 6 replace it with
                    // the unscaled unitValue; 3 is looked up as a control mode; any other address
                    // is ignored.
                    switch (item.unitStartAddress)
                    {
                        case 2:
                            edtSetting.Text = temp;
                            break;
                        case 7:
                            edtCorrectionTemp.Text = temp;
                            break;
                        case 8:
                            // The address is shown unscaled, matching the multiple of 1 used when
                            // it is written.
                            if (item.errDescription == string.Empty)
                            {
                                temp = string.Format("{0}", item.unitValue);
                            }
                            edtAddr.Text = temp;
                            break;
                        case 3:
                            if (item.errDescription != "")
                            {
                                edtControl.Text = item.errDescription;
                            }
                            else
                            {
                                // Same filter as EdtControl_Click, so the Tag set here can be sent
                                // back unchanged by SetDataSetting.
                                List<NodeCode> listAction = new List<NodeCode>();
                                listAction = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString()
                                                                    && i.Key == mUnitType
                                                                    && i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString()
                                                                    && i.subKey == mNodeMeasurementType.subKeyAction).ToList();

                                // The mode is matched by comparing the raw value as text with
                                // codeValue. If nothing matches, the field and its Tag stay
                                // cleared.
                                NodeCode select = listAction.Where(i => i.codeValue == item.unitValue.ToString()).FirstOrDefault();

                                if (select != null)
                                {
                                    edtControl.Text = select.Description;
                                    edtControl.Tag = select;
                                }
                            }

                            break;
                        case 5:
                            // Minutes are shown unscaled, matching the multiple of 1 used when
                            // writing.
                            if (item.errDescription == string.Empty)
                            {
                                temp = string.Format("{0}", item.unitValue);
                            }
                            edtOutDelayMin.Text = temp;
                            break;
                        case 6:
                            // Seconds are shown unscaled, matching the multiple of 1 used when
                            // writing.
                            if (item.errDescription == string.Empty)
                            {
                                temp = string.Format("{0}", item.unitValue);
                            }
                            edtOutDelaySec.Text = temp;
                            break;
                        case 4:
                            // Deviation keeps the value divided by 10, matching the multiple of 10
                            // used when writing.
                            edtOutDiviation.Text = temp;
                            break;
                        default:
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
                // The selected gateway supplies the mac_address for every later command and read.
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
                // Spinner items are strings; FuncMath.Vali converts the selected one into the unit
                // address used by all later calls.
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
                // The selected unit type picks the HOLDING commands and assigns them to the apply
                // buttons.
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
                // Only HOLDING entries whose Key equals the selected unit type's codeValue are
                // kept.
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();

                // Each subKey names the apply button that gets the command. CORRECTION counts only
                // with subKeyAction TEMP, other subKeys are ignored, and Tags are never cleared,
                // so a button keeps a command assigned earlier.
                foreach (var item in mListSubGroup)
                {
                    switch (item.subKey)
                    {
                        case "ADDR_CHANGE":
                            btnAddr.Tag = item;
                            break;
                        case "CONTROL":
                            btnControl.Tag = item;
                            break;
                        case "SETTING":
                            btnSetting.Tag = item;
                            break;
                        case "OUT_DELAY_MIN":
                            btnOutDelayMin.Tag = item;
                            break;
                        case "OUT_DELAY_SEC":
                            btnOutDelaySec.Tag = item;
                            break;
                        case "OUT_DEVIATION":
                            btnOutDiviation.Tag = item;
                            break;
                        case "CORRECTION":
                            switch (item.subKeyAction)
                            {
                                case "TEMP":
                                    btnCorrectionTemp.Tag = item;  break;
                                    default:
                                    break;
                            }
                            break;
                    }
                }

                // Loads the current readings once the buttons have their commands.
                await ReadData();

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary> 강제 프로그레스바 종료시 이벤트 </summary>
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// On every resume the screen closes itself when FuncSystem.IsRestartApp reports true.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                if (FuncSystem.IsRestartApp(this) == true)
                {
                    this.Finish();
                    return;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary> Left 버튼 클릭 이벤트 </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a short vibration, then closes the screen.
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
