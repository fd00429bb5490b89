/*
 * Shows and edits the holding-register settings of one RS-485 unit: set value, control mode,
 * output delay, output deviation and correction, for either a temperature or a humidity channel.
 * OnCreate reads the gateway, unit address, unit type and start address from the launching intent,
 * and Init fills the spinners and wires the buttons. The spinner selection handlers keep the
 * shared state current: the gateway, the unit's command entries stored as Tags on the send
 * buttons, and the measurement entry whose subKeyAction ("TEMP" or "HUMI") picks the scaling and
 * input ranges. Each write sends a command, waits, clears the cached register record, requests a
 * read-back, and then ReadData refreshes every field from the locally stored values.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static PelteLin.Const;
using Trace = PelteLin.Common.FuncLog;
using static PelteLin.BeanFactory;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// The screen is locked to portrait orientation.
    /// </summary>
    [Activity(Label = "SettingFOX_2001CC", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingFOX_2001CC : Activity
    {
        /// <summary>
        /// One progress dialog is shared by every long operation. Each path shows it before
        /// awaiting and dismisses it both on success and in its catch block.
        /// </summary>
        dProgressDialog mProgress;
        SwipeRefreshLayout mSwipeRefreshLayout;

        LinearLayout layAddr;
        Spinner cboGateway, cboUnitAddr, cboUnitType, cboMeasurementType;
        Button btnReadData;

        TextView txtSetting;
        Button edtAddr;
        Button edtSetting, edtControl, edtOutDelay, edtOutDiviation, edtCorrection;
        Button btnAddr, btnSetting, btnControl, btnOutDelay, btnOutDiviation, btnCorrection;



        /// <summary>
        /// Filled in Init from the UNIT_TYPE code list.
        /// </summary>
        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Every CTRL_485_TYPE code group. CboUnitType_ItemSelected narrows it to the selected unit
        /// type.
        /// </summary>
        List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// HOLDING entries of the selected unit type. They supply the send-button Tags and the
        /// per-register loop in BtnReadData_Click.
        /// </summary>
        List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Replaced by the gateway spinner's selection. Every command and store lookup uses its
        /// mac_address.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();
        /// <summary>
        /// The selected measurement entry. subKeyAction chooses between temperature and humidity
        /// handling, and codeValue2 is the measurement type that forms the high byte of each
        /// register key.
        /// </summary>
        NodeCode mNodeMeasurementType = new NodeCode();


        ImageView mMenuLeft, mMenuRight;
        TextView mTxtTitle;

        /// <summary>
        /// Values taken from the launching intent. They stay empty strings if reading the extras
        /// throws part-way.
        /// </summary>
        string mUnitName = string.Empty;
        string mMacAddress = string.Empty;
        string mUnitAddress = string.Empty;
        string mUnitType = string.Empty;
        string mStartAddress = string.Empty;
        /// <summary>
        /// The numeric unit address sent with every command. The unit-address spinner can overwrite
        /// it.
        /// </summary>
        int mUnitAddr = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.activity_main_setting_fox_2001cc);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");


                var txtMainTitle = (TextView)FindViewById(Resource.Id.titleText);
                // An exception while reading the extras is only printed. Setup then continues with
                // whatever fields were assigned before the failure.
                try
                {

                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = mUnitAddress.ToInt();
                    mUnitType = Intent.Extras.GetString("unit_type");
                    mStartAddress = Intent.Extras.GetString("start_address");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipe_layout_setting);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.img_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.img_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.titleText);


                mMenuLeft.SetBackgroundResource(Resource.Drawable.i_01_03_left_arrow);
                mMenuRight.SetBackgroundResource(Resource.Drawable.x_btn_black_close);

                // The title shows a fixed prefix followed by the unit name from the intent.
                mTxtTitle.Text = $"설정 - {mUnitName}";

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init has to run after SetContentView, because it looks up views in the inflated
                // layout.
                Init();
            }
            catch (Exception ex)
            {

                Trace.LogWrite(ex);
            }
        }

        // 당겨서 조회 이벤트
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                // Shows the progress dialog, reloads the fields and stops the swipe indicator. The
                // dialog is then kept up one more second before it is dismissed.
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                await ReadData();
                mSwipeRefreshLayout.Refreshing = false;
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                mProgress.Dismiss();
            }
        }

        private void Init()
        {
            try
            {
                // Loads the code lists before any spinner is built, because the spinner handlers
                // filter these lists.
                mListUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                // Keeps only the code groups of type CTRL_485_TYPE. Later filters select the
                // current unit type's entries from this list.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = (Spinner)this.FindViewById(Resource.Id.cboGateway);
                // The gateway list is built with the intent's MAC address, so the gateway that
                // launched this screen is the preselected one.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)this.FindViewById(Resource.Id.cboUnitAddr);
                // The list covers addresses 1 to 254, and the value passed is one below the unit
                // address. For example, unit 5 is passed as 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)this.FindViewById(Resource.Id.cboUnitType);
                var listCode = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                // Offers only unit types whose groupType is the RS-485 unit location, with the
                // intent's unit type preselected.
                var listSource = listCode.Where(n => n.groupType == eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(listSource, ref cboUnitType, this, mUnitType, eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type are shown but fixed. They come from the intent and cannot
                // be changed on this screen.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                cboMeasurementType = (Spinner)this.FindViewById(Resource.Id.cboMeasurementType);
                // Lists the REQUEST command values of this unit type and preselects the entry
                // matching the intent's start address.
                var listSource2 = FuncDictionary.InfoCodeGroupSubKeyList(eCodeType.CTRL_485_TYPE, mUnitType, eCodeTypeGroup.COMMAND_VAL, eCodeTypeSubKey.REQUEST);
                FuncControl.SpinnerCodeValue2(listSource2, ref cboMeasurementType, this, mStartAddress, eAlignH.Left);
                cboMeasurementType.ItemSelected += CboMeasurementType_ItemSelected;


                btnReadData = (Button)this.FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                layAddr = (LinearLayout)this.FindViewById(Resource.Id.lay_addr);
                // Non-developers also get the unit-address spinner disabled. The address row is
                // hidden for every user.
                if (BeanFactory.User.Developer == false)
                {
                    cboUnitAddr.Enabled = false;
                    layAddr.Visibility = ViewStates.Gone;
                }
                layAddr.Visibility = ViewStates.Gone;

                // Each "edt" button opens an input dialog and only stores the chosen value in its
                // Text or Tag. The matching "btn" button then sends that value to the unit.
                edtAddr = (Button)this.FindViewById(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;

                edtControl = (Button)this.FindViewById(Resource.Id.edtControl);
                edtControl.Click += EdtControl_Click;

                edtSetting = (Button)this.FindViewById(Resource.Id.edtSetting);
                edtSetting.Click += EdtSetting_Click;

                edtOutDelay = (Button)this.FindViewById(Resource.Id.edtOutDelay);
                edtOutDelay.Click += EdtOutDelay_Click;

                edtOutDiviation = (Button)this.FindViewById(Resource.Id.edtOutDiviation);
                edtOutDiviation.Click += EdtOutDiviation_Click;

                edtCorrection = (Button)this.FindViewById(Resource.Id.edtCorrection);
                edtCorrection.Click += EdtCorrection_Click;


                btnAddr = (Button)this.FindViewById(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;

                btnControl = (Button)this.FindViewById(Resource.Id.btnControl);
                btnControl.Click += BtnControl_Click;

                btnSetting = (Button)this.FindViewById(Resource.Id.btnSetting);
                btnSetting.Click += BtnSetting_Click;

                btnCorrection = (Button)this.FindViewById(Resource.Id.btnCorrection);
                btnCorrection.Click += BtnCorrection_Click;

                btnOutDelay = (Button)this.FindViewById(Resource.Id.btnOutDelay);
                btnOutDelay.Click += BtnOutDelay_Click;

                btnOutDiviation = (Button)this.FindViewById(Resource.Id.btnOutDiviation);
                btnOutDiviation.Click += BtnOutDiviation_Click;

                txtSetting = (TextView)this.FindViewById(Resource.Id.txtSetting);
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void CboMeasurementType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Changing the measurement re-labels the setting row and reloads the fields. Any
                // other subKeyAction leaves the label unchanged.
                mNodeMeasurementType = (NodeCode)((Spinner)sender).SelectedItem;

                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    txtSetting.Text = "온도 설정";
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    txtSetting.Text = "습도 설정";
                }


                // Reloads so that only registers of the newly selected measurement type are shown.
                await ReadData();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }




        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            // Sends the address text with the default multiplier of 1.
            await SetDataDouble(sender, edtAddr);
        }

        private async void BtnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // Temperature values are sent multiplied by 10, and humidity values unscaled. A
                // subKeyAction other than these two sends nothing.
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await SetDataDouble(sender, edtSetting, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await SetDataDouble(sender, edtSetting, 1);
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }



        private async void BtnControl_Click(object sender, EventArgs e)
        {
            // The control mode is sent as the codeValue stored in edtControl's Tag by the
            // selection dialog or by ReadData.
            await SetDataSetting(sender, edtControl);
        }

        private async void BtnOutDiviation_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the same scaling as the set value: times 10 for temperature, times 1 for
                // humidity.
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await SetDataDouble(sender, edtOutDiviation, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await SetDataDouble(sender, edtOutDiviation, 1);
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void BtnOutDelay_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    // The delay is written as packed minutes and seconds for both measurements.
                    await SetDataDouble_2001CC(sender, edtOutDelay);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await SetDataDouble_2001CC(sender, edtOutDelay);
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void BtnCorrection_Click(object sender, EventArgs e)
        {
            try
            {
                // Correction values use the same per-measurement multiplier as the other numeric
                // fields.
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await SetDataDouble(sender, edtCorrection, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await SetDataDouble(sender, edtCorrection, 1);
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }




        private async void EdtCorrection_Click(object sender, EventArgs e)
        {
            try
            {
                // The allowed range depends on the measurement: -10.0 to 10.0 for temperature with
                // decimals, -10 to 10 for humidity.
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await InputDataDouble("온도 보정", "온도 보정 설정 [ -10.0 ~ 10.0(도) ]", -10.0, 10.0, edtCorrection);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await InputDataDouble("습도 보정", "습도 보정 설정 [ -10 ~ 10(%) ]", -10, 10, edtCorrection);
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void EdtOutDiviation_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    // Deviation ranges are 0.1 to 19.9 for temperature and 1 to 29 for humidity.
                    await InputDataDouble("출력 편차온도", "온도 편차 설정 [ 0.1 ~ 19.9(도) ]", 0.1, 19.9, edtOutDiviation);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await InputDataDouble("출력 편차습도", "습도 편차 설정 [ 1 ~ 29(%) ]", 1, 29, edtOutDiviation);
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void EdtOutDelay_Click(object sender, EventArgs e)
        {
            try
            {
                // ReadData always leaves a NodeCode in this Tag, so the dialog can start from the
                // last read minutes (codeValue) and seconds (codeValue2).
                var subKey = (NodeCode)edtOutDelay.Tag;


                // Minutes are limited to 0 to 19 and seconds to 0 to 59. Both limits fit in one
                // byte each, which SetDataDouble_2001CC relies on when it packs them.
                await InputDataNumber2("출력 지연시간", "온도 출력 지연시간 [ 0분 0초 ~ 19분 59초 ]",
                    "분", 0, 19, subKey.codeValue.ToInt(),
                    "초", 0, 59, subKey.codeValue2.ToInt(),
                    edtOutDelay
                    );
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }


        private async void EdtControl_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> result = new List<NodeCode>();
                // Picks the control-mode entries defined for this unit type and the current
                // measurement. ReadData uses the same filter to turn the read value back into a
                // label.
                result = BeanFactory.Info.listCodeGroup.Where(
                    i => i.codeType == eCodeType.SETTING.ToString() && i.Key == mUnitType
                    && i.subGroup == eSettingHoldingMode.CONTROL.ToString()
                    && i.subKey == mNodeMeasurementType.subKeyAction
                    ).ToList();

                var nodeCode = (NodeCode)edtControl.Tag;
                // With no current mode, an empty NodeCode is used so the dialog opens without a
                // preselection.
                if (nodeCode == null) { nodeCode = new NodeCode(); }

                // The chosen entry becomes both the label and the Tag. SetDataSetting sends the
                // Tag's codeValue.
                var src = await FuncWidgets.AlertListNodeCodeAsync(this, "제어 모드", "제어 모드를 선택하세요.", result, nodeCode.codeValue);

                edtControl.Text = src.Description;
                edtControl.Tag = src;
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void EdtSetting_Click(object sender, EventArgs e)
        {
            // The set value range is -55.0 to 99.9 for temperature and 0 to 100 for humidity.
            if (mNodeMeasurementType.subKeyAction == "TEMP")
            {
                await InputDataDouble("온도 설정", "설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55.0, 99.9, edtSetting);
            }
            else if (mNodeMeasurementType.subKeyAction == "HUMI")
            {
                await InputDataDouble("습도 설정", "설정할 습도의 값을 입력하세요. [ 0 ~ 100% ]", 0, 100, edtSetting);
            }
        }


        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // The address dialog accepts whole numbers from 1 to 99.
            await InputData("통신 주소", $"통신 주소를 변경 합니다. [ 1 ~ 99 ]", 1, 99, edtAddr);
        }

        #region 모니터링 명령어

        // Holding Register 어드레스 설정
        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                // The pressed send button's Tag holds the unit's command entry. The edit button's
                // Tag holds the chosen value. Either one missing stops the call with a toast.
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    Trace.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                var subKey = (NodeCode)button.Tag;
                if (subKey == null)
                {
                    Trace.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // The control-mode code is sent as its integer value.
                var address = subKey.codeValue.ToInt();

                // Sends the write with the literal 87, the unit's command code, the measurement
                // type and the register from codeValue2.
                await FuncCommand.CommandControlHoldingRegAddressAsync(
                    mNodeGateway.mac_address,
                    mUnitAddr.ToString(),
                    nodeCode.codeValue,
                    87.ToString(),
                    mNodeMeasurementType.codeValue2,
                    nodeCode.codeValue2,
                    address.ToString(), 0, null);

                // Waits five seconds before the read-back request.
                await Task.Delay(5000);

                // Rebuilds the stored-record key with the measurement type as the high byte. For
                // example, type "2" with codeValue3 "52" gives 2 × 256 + 52 = 564, which ReadData
                // splits back into type 2 and address 0x34.
                var type = (mNodeMeasurementType.codeValue2.ToInt() << 8) | nodeCode.codeValue3.ToInt();

                // Deletes the cached record for this register first, so ReadData cannot show the
                // value from before the write.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), type.ToString());

                // Requests one register back with the literal 82.
                await FuncCommand.CommandControlHoldingFindRegAddressAsync(
                  mNodeGateway.mac_address,
                mUnitAddr.ToString(),
                nodeCode.codeValue,
                82.ToString(),
                mNodeMeasurementType.codeValue2,
                nodeCode.codeValue2, "1", 0, null);


                // Waits another two seconds before reloading the fields from the local store.
                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // Same write, delete and read-back sequence as SetDataSetting. The difference is
                // that the value comes from the button's text, not from its Tag.
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    Trace.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }
                // An empty field is not sent. The user gets a toast instead.
                if (button.Text == null || button.Text == string.Empty)
                {
                    Trace.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // The text is scaled before sending. For example, a temperature of "25.5" with
                // multiplier 10 becomes 255.0, and "-5.5" becomes -55.0 before the unsigned
                // conversion.
                double data = button.Text.ToDouble() * pMultiple;
                var tempint = FuncMath.getUnsigned(data); // signed -> unsigned


                await FuncCommand.CommandControlHoldingRegAddressAsync(
                    mNodeGateway.mac_address,
                    mUnitAddr.ToString(),
                    nodeCode.codeValue,
                    87.ToString(),
                    mNodeMeasurementType.codeValue2,
                    nodeCode.codeValue2,
                    tempint.ToString(), 0, null
                    );

                await Task.Delay(5000);

                // Same register key as in SetDataSetting, so the matching cached record is removed
                // before the read-back.
                var type = (mNodeMeasurementType.codeValue2.ToInt() << 8) | nodeCode.codeValue3.ToInt();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), type.ToString());


                await FuncCommand.CommandControlHoldingFindRegAddressAsync(
                    mNodeGateway.mac_address,
                    mUnitAddr.ToString(),
                    nodeCode.codeValue,
                    82.ToString(),
                    mNodeMeasurementType.codeValue2,
                    nodeCode.codeValue2, "1", 0, null);


                await Task.Delay(2000);

                await ReadData();
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        // 출력 지연시간
        private async Task SetDataDouble_2001CC(object sender, object obj)
        {
            try
            {
                // Unlike the other writers, this one has no empty-text check. The value comes from
                // the delay button's Tag.
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    Trace.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // The value can come from a Button or a Spinner Tag. Any other object leaves
                // subKey null.
                NodeCode subKey = null;
                if (obj != null)
                {
                    if (obj is Button)
                    {
                        subKey = (NodeCode)((Button)obj).Tag;
                    }
                    else if (obj is Spinner)
                    {
                        subKey = (NodeCode)((Spinner)obj).Tag;
                    }
                }


                // Packs minutes into the high byte and seconds into the low byte. For example, 5
                // minutes and 30 seconds become "05" and "1E", then "051E", which is sent as 1310.
                var _hex1 = subKey.codeValue.ToInt().ToString("X").PadLeft(2, '0');
                var _hex2 = subKey.codeValue2.ToInt().ToString("X").PadLeft(2, '0');

                string _sHex = string.Format("{0}{1}", _hex1, _hex2);
                // The packed hex string is converted back to a decimal string, because the command
                // call takes the value as decimal text.
                _hex1 = Convert.ToInt32(_sHex, 16).ToString();

                await FuncCommand.CommandControlHoldingRegAddressAsync(
                    mNodeGateway.mac_address,
                    mUnitAddr.ToString(),
                    nodeCode.codeValue,
                    87.ToString(),
                    mNodeMeasurementType.codeValue2,
                    nodeCode.codeValue2,
                    _hex1, 0,
                    null
                    );

                await Task.Delay(5000);

                // The register key is built the same way as in the other writers. After the
                // read-back, ReadData's delay case unpacks the value again.
                var type = (mNodeMeasurementType.codeValue2.ToInt() << 8) | nodeCode.codeValue3.ToInt();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), type.ToString());


                await FuncCommand.CommandControlHoldingFindRegAddressAsync(
                    mNodeGateway.mac_address,
                    mUnitAddr.ToString(),
                    nodeCode.codeValue,
                    82.ToString(),
                    mNodeMeasurementType.codeValue2,
                    nodeCode.codeValue2, "1", 0, null);


                await Task.Delay(2000);

                await ReadData();
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        #endregion

        #region 다이얼로그

        // 설정 다이얼로그
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue,
            Button button)
        {
            try
            {
                // The dialog starts from the button's current text, read as an integer.
                var result = await FuncWidgets.AlertNumberAsync(this,
                    pTitle,
                    pMessage,
                    minValue, maxValue,
                    button.Text.ToInt());

                // The result is checked again after the dialog. A value outside the range leaves
                // the button text unchanged and shows a range toast.
                if (result >= minValue && result <= maxValue)
                {
                    button.Text = $"{result}";
                }
                else
                {
                    Trace.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue,
            Button button)
        {
            try
            {
                // The decimal version of InputData. It starts from the current text as a double
                // and stores the result with default formatting.
                var result = await FuncWidgets.AlertDoubleAsync(this,
                    pTitle,
                    pMessage,
                    minValue, maxValue,
                    button.Text.ToDouble());

                // Both bounds are inclusive. For example, 99.9 is accepted for the temperature set
                // value and 100.0 is rejected.
                if (result >= minValue && result <= maxValue)
                {
                    button.Text = $"{result}";
                }
                else
                {
                    Trace.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async Task InputDataNumber2(string pTitle, string pMessage,
           string pTitleInput, int minValue, int maxValue, int pValue,
           string pTitleInput2, int minValue2, int maxValue2, int pValue2,
           Button button)
        {
            try
            {
                // Shows one dialog with two numeric inputs. The result array holds the first value
                // at index 0 and the second at index 1.
                var result = await FuncWidgets.AlertNumberAsync_Value2(this,
                    pTitle,
                    pMessage,
                    pTitleInput,
                    minValue, maxValue,
                    pValue,
                    pTitleInput2,
                    minValue2, maxValue2,
                    pValue2);

                // With fewer than two results, the button keeps its previous text and Tag.
                if (result.Length >= 2)
                {
                    if (result[0] < minValue || result[0] > maxValue)
                    {
                        Trace.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                        return;
                    }

                    if (result[1] < minValue2 || result[1] > maxValue2)
                    {
                        Trace.ToastLong(this, $"[ {minValue2} ~ {maxValue2} ] 까지만 입력이 가능합니다.");
                        return;
                    }

                    // The label shows each value followed by its unit label, and the Tag carries
                    // the numbers for sending.
                    button.Text = $"{result[0]} {pTitleInput} , {result[1]} {pTitleInput2}";

                    // The first value goes in codeValue and the second in codeValue2, the same
                    // layout ReadData gives the delay Tag.
                    var src = new NodeCode("", result[0].ToString(), result[1].ToString(), "");
                    button.Tag = src;
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        #endregion

        // 조회
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The message estimates four seconds per register. For example, five holding
                // entries give 20 seconds, against 5 × 3 + 1 + 1 = 17 seconds of explicit waits.
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 4}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // Clears every cached record of the current measurement type, so stale values do
                // not survive a full re-read.
                await DMLUnit485.GetFindAddrDeleteTypeAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), mNodeMeasurementType.codeValue2);

                // Requests each holding register of the unit one at a time, three seconds apart,
                // with the same literal 82 as the single read-backs.
                foreach (var subGroup in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindRegAddressAsync(
                      mNodeGateway.mac_address,
                    mUnitAddr.ToString(),
                    subGroup.codeValue,
                    82.ToString(),
                    mNodeMeasurementType.codeValue2,
                    subGroup.codeValue2, "1", 0, null);

                    await Task.Delay(3000);
                }
                // Waits one more second after the last request, then reloads the fields and pauses
                // another second before closing the dialog.
                await Task.Delay(1000);
                await ReadData();
                await Task.Delay(1000);

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        // FOX 동작 데이터 조회
        private async Task ReadData()
        {
            try
            {
                // Fetches the stored register records of this gateway and unit. Records of other
                // measurement types are skipped below.
                var listSource = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                // This empty entry is used as the delay Tag when no delay record is found.
                NodeCode nodeCode = new NodeCode("", "", "", "");

                // All fields are cleared first, so a register missing from the store shows as
                // blank instead of keeping an old value.
                edtSetting.Text = string.Empty;
                edtControl.Text = string.Empty;
                edtControl.Tag = null;
                edtOutDelay.Text = string.Empty;
                // Resets the Tag to an entry with empty fields, so the delay dialog still gets a
                // Tag to read when the unit reported no delay. Other edit buttons, except the
                // control field, keep their old Tags.
                edtOutDelay.Tag = nodeCode;
                edtOutDiviation.Text = string.Empty;
                edtCorrection.Text = string.Empty;


                string value = string.Empty;
                foreach (var data in listSource)
                {
                    // Uses the record's error text when it has one, otherwise the scaled value.
                    value = data.errDescription;
                    if (data.errDescription == string.Empty)
                    {
                        // Temperature registers hold tenths. For example, a signed value of 255 is
                        // shown as "25.5", which reverses the × 10 applied when writing.
                        value = $"{(data.unitValueSigned / 10f)}";
                    }

                    // Splits the stored start address into register and measurement type. For
                    // example, 564 gives addr 564 & 0xFF = 0x34 and type 564 >> 8 = 2.
                    var addr = data.unitStartAddress & 0xFF;
                    var type = data.unitStartAddress >> 8;

                    // Only records whose high byte equals the selected measurement's codeValue2
                    // fill the fields.
                    if (mNodeMeasurementType.codeValue2.ToInt() == type)
                    {
                        switch (addr)
                        {
                            case 0x30: // 온도 설정
                                if (mNodeMeasurementType.subKeyAction == "TEMP")
                                {
                                    edtSetting.Text = value;
                                }
                                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                                {
                                    // Humidity values are shown as the raw signed integer, without
                                    // scaling and without the error text.
                                    edtSetting.Text = data.unitValueSigned.ToString();
                                }
                                break;
                            case 0x34: // 제어 모드
                                // An error text is shown as the control-mode label, and the Tag
                                // stays null.
                                if (data.errDescription != "")
                                {
                                    edtControl.Text = data.errDescription;
                                }
                                else
                                {
                                    List<NodeCode> result = new List<NodeCode>();
                                    result = BeanFactory.Info.listCodeGroup.Where(
                                        i => i.codeType == eCodeType.SETTING.ToString() && i.Key == mUnitType
                                        && i.subGroup == eSettingHoldingMode.CONTROL.ToString()
                                        && i.subKey == mNodeMeasurementType.subKeyAction
                                        ).ToList();

                                    foreach (var src in result)
                                    {
                                        // Matches the unsigned raw value to a control-mode entry.
                                        // If nothing matches, the text and the Tag stay
                                        // cleared.
                                        if (src.codeValue == data.unitValue.ToString())
                                        {
                                            edtControl.Text = src.Description;
                                            edtControl.Tag = src;
                                            break;
                                        }
                                    }
                                }
                                break;
                            case 0x37: // 출력 지연시간
                                if (data.errDescription == string.Empty)
                                {
                                    // Unpacks the delay written by SetDataDouble_2001CC. For
                                    // example, 1310 gives 1310 >> 8 = 5 minutes and 1310 & 0xFF =
                                    // 30 seconds.
                                    var value1 = data.unitValueSigned >> 8;
                                    var value2 = data.unitValueSigned & 0xFF;

                                    nodeCode = new NodeCode("", value1.ToString(), value2.ToString(), "");
                                    edtOutDelay.Tag = nodeCode;
                                    edtOutDelay.Text = $"{value1}분 {value2}초";
                                }
                                else
                                {
                                    edtOutDelay.Text = "";
                                }
                                break;
                            case 0x36: // 출력 편차
                                if (mNodeMeasurementType.subKeyAction == "TEMP")
                                {
                                    edtOutDiviation.Text = value;
                                }
                                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                                {
                                    // Like the set value, humidity deviation and correction are
                                    // shown as raw signed integers.
                                    edtOutDiviation.Text = data.unitValueSigned.ToString();
                                }
                                break;
                            case 0x38: // 보정 값
                                if (mNodeMeasurementType.subKeyAction == "TEMP")
                                {
                                    edtCorrection.Text = value;
                                }
                                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                                {
                                    edtCorrection.Text = data.unitValueSigned.ToString();
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        #region 스피너

        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Every later command and store lookup uses this gateway's MAC address.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Converts the selected address text to a number with FuncMath.Vali.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Stores the selected unit type. Its codeValue selects this unit's holding entries
                // in mListGroup.
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Keeps only HOLDING entries of the selected unit type. These drive both the
                // button Tags and the bulk read.
                mListSubGroup = mListGroup.Where(
                        i => i.Key == mNodeUnitType.codeValue &&
                        i.subGroup == eCodeTypeGroup.HOLDING.ToString()
                        )
                        .ToList();

                foreach (var src in mListSubGroup)
                {
                    // Each entry's subKey is parsed as a command and its NodeCode is attached to
                    // the matching send button. Commands not listed here attach nothing.
                    switch (src.subKey.ParseEnum<eCtrl485Command>())
                    {
                        case eCtrl485Command.CONTROL:
                            btnControl.Tag = src;
                            break;
                        case eCtrl485Command.SETTING:
                            btnSetting.Tag = src;
                            break;
                        case eCtrl485Command.OUT_DELAY:
                            btnOutDelay.Tag = src;
                            break;
                        case eCtrl485Command.OUT_DEVIATION:
                            btnOutDiviation.Tag = src;
                            break;
                        case eCtrl485Command.CORRECTION:
                            btnCorrection.Tag = src;
                            break;
                    }
                }

                // Reloads so the fields reflect the newly assigned command set.
                await ReadData();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }
        #endregion


        /// <summary>
        /// Subscribed in OnCreate. A back press on the progress dialog has no effect here.
        /// </summary>
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // Closes this screen when FuncSystem.IsRestartApp reports true for this context.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }

        // Back 버튼
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a short vibration of 30, then closes the screen.
                FuncSystem.Vibrator(this, 30);
                Finish();
            }
            catch (Exception ex)
            {
                Trace.LogWrite(ex);
            }
        }
    }
}
