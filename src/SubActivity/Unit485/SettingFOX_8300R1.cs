/*
 * Shows and edits the holding-register settings of one unit behind a gateway: setpoint, control
 * mode, output delay, output deviation and correction, for either a TEMP or a HUMI measurement
 * type chosen in a spinner. OnCreate reads the unit's identity from the Intent extras, and Init
 * fills the spinners and wires every button. Selecting the unit type stores each command's
 * NodeCode in the Tag of the matching apply button (btn*), while the edit buttons (edt*) hold the
 * value the user typed or picked. An apply click sends a write command, waits, deletes the stored
 * result for that register, asks the unit to read it back, and then calls ReadData. ReadData
 * reloads every stored result and routes each one to its field by splitting the register address
 * into a mode byte and an action byte. mNodeGateway, mUnitAddr and mNodeMeasurementType are the
 * shared state: the spinner handlers set them, and every command and REST call reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Android.Content.PM;
using PelteLin.Common;
using PelteLin.Models;
using System.Threading.Tasks;
using AndroidX.Core.Content;
using AndroidX.SwipeRefreshLayout.Widget;
using Xamarin.Essentials;
using ZXing;
using static Android.Widget.AdapterView;
using PelteLin.SubActivity.Unit485;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// Locked to portrait; the label is the class name as it stands.
    /// </summary>
    [Activity(Label = "SettingFOX_8300R1", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingFOX_8300R1 : Activity
    {
        /// <summary>
        /// A single wait dialog is shared by every command sequence. Each sequence shows it and
        /// dismisses it on both the success path and the catch path.
        /// </summary>
        Control.dProgressDialog mProgress;

        /// <summary>
        /// Filled in Init from the UNIT_TYPE codes.
        /// </summary>
        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// All code-group entries of type CTRL_485_TYPE. CboUnitType_ItemSelected narrows this list
        /// to mListSubGroup for the current unit type.
        /// </summary>
        List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holds the HOLDING commands of the current unit type. BtnReadData_Click requests one
        /// register per entry and sizes its wait message from the count.
        /// </summary>
        List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Target gateway for every command and REST call. It is replaced by the gateway spinner's
        /// selection and stays a fresh empty instance until then.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();
        /// <summary>
        /// Current measurement type. Its subKeyAction ("TEMP" or "HUMI") picks the labels, input
        /// ranges and scaling. Its codeValue2 is the mode byte, which forms the high byte of each
        /// stored register address.
        /// </summary>
        NodeCode mNodeMeasurementType = new NodeCode();

        string mUnitName = string.Empty;
        string mMacAddress = string.Empty;
        string mUnitAddress = string.Empty;
        /// <summary>
        /// Unit type code taken from the intent. It preselects cboUnitType and keys the
        /// measurement-type and control-mode lookups.
        /// </summary>
        string mUnitType = string.Empty;
        /// <summary>
        /// Start address taken from the intent; it is used only to preselect the measurement type
        /// spinner.
        /// </summary>
        string mStartAddress = string.Empty;
        SwipeRefreshLayout mSwipeRefreshLayout = null;

        /// <summary>
        /// Row that holds the bus-address input.
        /// </summary>
        LinearLayout layAddr = null;

        Spinner cboGateway = null;
        Spinner cboUnitAddr = null;
        Spinner cboUnitType = null;
        Spinner cboMeasurementType = null;

        Button btnReadData;

        TextView txtSetting = null;
        TextView txtCorrection = null;

        /// <summary>
        /// Edit buttons: their Text is the value to send, and a tap opens an input dialog.
        /// edtControl also keeps the picked control-mode NodeCode in its Tag.
        /// </summary>
        Button edtAddr = null;
        Button edtSetting = null;
        Button edtControl = null;
        Button edtOutDelay = null;
        Button edtOutDiviation = null;
        Button edtCorrection = null;

        /// <summary>
        /// Apply buttons: each Tag holds the command NodeCode assigned in CboUnitType_ItemSelected.
        /// When the Tag is missing, the send is refused with a toast.
        /// </summary>
        Button btnAddr = null;
        Button btnSetting = null;
        Button btnControl = null;
        Button btnOutDelay = null;
        Button btnOutDiviation = null;
        Button btnCorrection = null;

        ImageView mMenuLeft = null;
        ImageView mMenuRight = null;
        TextView mTxtTitle = null;

        /// <summary>
        /// Bus address of the unit. It is parsed from unit_id, later replaced by the address
        /// spinner's selection, and passed as text in every command and lookup.
        /// </summary>
        int mUnitAddr = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.content_setting_fox8300r1);

                // The back-press handler is attached before the dialog is first shown by any
                // sequence.
                mProgress = new Control.dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView txtActionBar = (TextView)this.FindViewById(Resource.Id.actionBarText);

                // The extras are read in their own try, so a missing bundle only prints a stack
                // trace and the screen still builds. Fields read before the failure keep their
                // values; the rest stay empty strings.
                try
                {
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    // mUnitAddr is derived from the unit_id string with ToInt. It is used for
                    // commands and to preselect the address spinner.
                    mUnitAddr = mUnitAddress.ToInt();

                    mUnitType = Intent.Extras.GetString("unit_type");
                    mStartAddress = Intent.Extras.GetString("start_address");
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout);
                // A pull-down gesture runs MSwipeRefreshLayout_Refresh.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btnMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.actionBarText);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_menu_left_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_bell);

                // The title joins the settings label with the unit name from the intent.
                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;


                // 초기화.
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Pull-to-refresh only reloads the stored results through ReadData. Unlike
        /// BtnReadData_Click, it sends no read request to the device.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // 장치 정보 읽기.
                await ReadData();

                // The refresh indicator is cleared before the one-second pause, so only the wait
                // dialog remains visible during it.
                mSwipeRefreshLayout.Refreshing = false;

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (System.Exception)
            {
                mProgress.Dismiss();
            }

        }
        /// <summary>
        /// Builds the spinners and wires every button. The spinners' ItemSelected handlers set the
        /// shared gateway, address, unit type and measurement fields, and the latter two also call
        /// ReadData.
        /// </summary>
        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Keeps only the CTRL_485_TYPE entries of the global code list; the unit-type
                // handler filters these further per unit type.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                // 게이트웨이.
                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // mMacAddress is passed so the spinner can select this unit's gateway.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnitAddr);
                // The selection is given as mUnitAddr - 1 within the 1 to 254 range. For example,
                // unit_id "5" is passed as position 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;


                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                List<NodeCode> ltNodeCode = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types whose groupType is UNIT485 are offered.
                List<NodeCode> ltNodeCodeEx = ltNodeCode.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();

                FuncControl.SpinnerCodeValue(ltNodeCodeEx, ref cboUnitType, this, this.mUnitType);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type are fixed on this screen. The spinners only display and
                // report the preset values.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false; // 수정 불가능.

                cboMeasurementType = FindViewById<Spinner>(Resource.Id.cboMeasurementType);
                // Measurement types are the REQUEST entries of the COMMAND_VAL group for this unit
                // type.
                List<NodeCode> listGroupSub = FuncDictionary.InfoCodeGroupSubKeyList(Const.eCodeType.CTRL_485_TYPE, this.mUnitType, Const.eCodeTypeGroup.COMMAND_VAL, Const.eCodeTypeSubKey.REQUEST);

                FuncControl.SpinnerCodeValue2(listGroupSub, ref cboMeasurementType, this, this.mStartAddress);
                cboMeasurementType.ItemSelected += CboMeasurementType_ItemSelected;

                btnReadData = FindViewById<Button>(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                //-----
                // 통신 주소.이전 주소가 마지막까지 저장 하기때문에 잠금.초기화 하려면 앱 종료 필요.
                // 장비 시리얼 끝자리 숫자를 입력 할수도 있음. 
                layAddr = FindViewById<LinearLayout>(Resource.Id.layAddr);
                // For non-developer users, the address spinner is also disabled, so mUnitAddr
                // stays the value from the intent.
                if (!BeanFactory.User.Developer)
                {
                    cboUnitAddr.Enabled = false;
                    layAddr.Visibility = ViewStates.Gone;
                }

#warning 디자인에는 있지만 기능이 없음.
                // The address row is hidden here regardless of the developer flag; only
                // cboUnitAddr.Enabled depends on that flag.
                layAddr.Visibility = ViewStates.Gone;


                // The edit and apply handlers branch on mNodeMeasurementType.subKeyAction, so they
                // only act once a TEMP or HUMI type is selected.
                edtAddr = FindViewById<Button>(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;

                edtControl = FindViewById<Button>(Resource.Id.edtControl);
                edtControl.Click += EdtControl_Click;

                edtSetting = FindViewById<Button>(Resource.Id.edtSetting);
                edtSetting.Click += EdtSetting_Click;

                edtOutDelay = FindViewById<Button>(Resource.Id.edtOutDelay);
                edtOutDelay.Click += EdtOutDelay_Click;

                edtOutDiviation = FindViewById<Button>(Resource.Id.edtOutDiviation);
                edtOutDiviation.Click += EdtOutDiviation_Click;

                edtCorrection = FindViewById<Button>(Resource.Id.edtCorrection);
                edtCorrection.Click += EdtCorrection_Click;

                btnAddr = FindViewById<Button>(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;

                btnControl = FindViewById<Button>(Resource.Id.btnControl);
                btnControl.Click += BtnControl_Click;


                btnSetting = FindViewById<Button>(Resource.Id.btnSetting);
                btnSetting.Click += BtnSetting_Click;

                btnCorrection = FindViewById<Button>(Resource.Id.btnCorrection);
                btnCorrection.Click += BtnCorrection_Click;

                btnOutDelay = FindViewById<Button>(Resource.Id.btnOutDelay);
                btnOutDelay.Click += BtnOutDelay_Click;

                btnOutDiviation = FindViewById<Button>(Resource.Id.btnOutDiviation);
                btnOutDiviation.Click += BtnOutDiviation_Click;

                // Labels whose text is switched between temperature and humidity wording by the
                // measurement handler.
                txtSetting = FindViewById<TextView>(Resource.Id.txtSetting);
                txtCorrection = FindViewById<TextView>(Resource.Id.txtCorrection);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Switches the labels and input hints between temperature and humidity, then reloads the
        /// stored results for the newly selected mode. Any other subKeyAction leaves the previous
        /// labels and hints in place but still reloads.
        /// </summary>
        private async void CboMeasurementType_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                // Stored before ReadData runs, so the routing uses the new mode byte.
                mNodeMeasurementType = (sender as Spinner).SelectedItem as NodeCode;

                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    txtSetting.Text = "온도 설정";
                    txtCorrection.Text = "온도 보정";

                    edtCorrection.Hint = "-10.0 ~ 10.0도";
                    edtOutDiviation.Hint = "0.1 ~ 19.9도";
                    edtOutDelay.Hint = "0 ~ 10분";
                    edtSetting.Hint = "-55.0 ~ 99.9도";
                    edtControl.Hint = "쿨링(C), 히팅(H)";
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    txtSetting.Text = "습도 설정";
                    txtCorrection.Text = "습도 보정";

                    edtCorrection.Hint = "-10 ~ 10%";
                    edtOutDiviation.Hint = "1 ~ 29%";
                    edtOutDelay.Hint = "0 ~ 10분";
                    edtSetting.Hint = "0 ~ 100%";
                    edtControl.Hint = "제습(d), 가습(H)";
                }

                // 장치 정보 읽기.
                await ReadData();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The address is sent unscaled, with a multiple of 1.
        /// </summary>
        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            // 단위 : 1.0
            await SetDataDouble(sender, edtAddr, 1);
        }
        /// <summary>
        /// Temperature is sent in tenths, so a typed 25.3 becomes 253 before it is sent. Humidity
        /// is whole percent and is sent as typed.
        /// </summary>
        private async void BtnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    // 단위 : 0.1
                    await SetDataDouble(sender, edtSetting, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    // 단위 : 1
                    await SetDataDouble(sender, edtSetting, 1);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// The control mode is sent from the NodeCode picked in EdtControl_Click (held in
        /// edtControl.Tag), not from the button's text.
        /// </summary>
        private async void BtnControl_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtControl);
        }
        /// <summary>
        /// Deviation uses the same scaling as the setpoint. For TEMP, 1.5 is sent as 15; for HUMI,
        /// 5 is sent as 5.
        /// </summary>
        private async void BtnOutDiviation_Click(object sender, EventArgs e)
        {
            try
            {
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
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Delay is in minutes and is sent unscaled for both measurement types.
        /// </summary>
        private async void BtnOutDelay_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await SetDataDouble(sender, edtOutDelay, 1);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await SetDataDouble(sender, edtOutDelay, 1);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Correction in tenths for TEMP: -2.5 becomes -25 before FuncMath.getUnsigned converts it
        /// for sending.
        /// </summary>
        private async void BtnCorrection_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    // 단위 : 0.1
                    await SetDataDouble(sender, edtCorrection, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    // 단위 : 1
                    await SetDataDouble(sender, edtCorrection, 1);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Both types accept -10 to 10. The dialog only updates the button text; scaling happens
        /// later, at send time in SetDataDouble.
        /// </summary>
        private async void EdtCorrection_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await InputDataDouble("온도 보정", "온도 보정 설정 [ -10.0 ~ 10.0(도) ]", -10, 10, edtCorrection);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await InputDataDouble("습도 보정", "습도 보정 설정 [ -10 ~ 10(%) ]", -10, 10, edtCorrection);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// The allowed deviation range is 0.1 to 19.9 for TEMP and 1 to 29 for HUMI.
        /// </summary>
        private async void EdtOutDiviation_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await InputDataDouble("출력 편차온도", "온도 편차 설정 [ 0.1 ~ 19.9(도) ]", 0.1, 19.9, edtOutDiviation);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await InputDataDouble("출력 편차습도", "습도 편차 설정 [ 1 ~ 29(%) ]", 1, 29, edtOutDiviation);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Both types accept a delay of 0 to 10.
        /// </summary>
        private async void EdtOutDelay_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == "TEMP")
                {
                    await InputDataDouble("출력 지연시간", "온도 출력 지연시간 [ 0 ~ 10(분) ]", 0, 10, edtOutDelay);
                }
                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                {
                    await InputDataDouble("출력 지연시간", "습도 출력 지연시간 [ 0 ~ 10(분) ]", 0, 10, edtOutDelay);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Offers the control modes from the SETTING codes that match this unit type, the CONTROL
        /// subgroup and the current subKeyAction. The current mode is preselected. The picked
        /// NodeCode goes into edtControl.Tag, which SetDataSetting sends.
        /// </summary>
        private async void EdtControl_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> ltNodeCode = new List<NodeCode>();

                // 제어 모드에 대한 리스트 재조회.                
                ltNodeCode = BeanFactory.Info.listCodeGroup.Where(i => (i.codeType == Const.eCodeType.SETTING.ToString())
                                 && (i.Key == this.mUnitType) && (i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString()) && (i.subKey == this.mNodeMeasurementType.subKeyAction)).ToList();

                NodeCode nodeCode = edtControl.Tag as NodeCode;
                // When no mode has been read or picked yet, an empty NodeCode supplies the
                // preselection value.
                if (nodeCode == null)
                {
                    nodeCode = new NodeCode();
                }

                var result = await FuncWidgets.AlertListNodeCodeAsync(this, "제어 모드", "제어 모드를 선택하세요.", ltNodeCode, nodeCode.codeValue);
                edtControl.Text = result.Description;
                // This Tag is what SetDataSetting reads; the Text is only what the user sees.
                edtControl.Tag = result;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Same input flow as the other edit buttons. The setpoint range is -55.0 to 99.9 for TEMP
        /// and 0 to 100 for HUMI.
        /// </summary>
        private async void EdtSetting_Click(object sender, EventArgs e)
        {
            if (mNodeMeasurementType.subKeyAction == "TEMP")
            {
                await InputDataDouble("온도 설정", "설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55.0, 99.9, edtSetting);
            }
            else if (mNodeMeasurementType.subKeyAction == "HUMI")
            {
                await InputDataDouble("습도 설정", "설정할 습도의 값을 입력하세요. [ 0 ~ 100% ]", 0, 100, edtSetting);
            }
        }
        /// <summary>
        /// Integer dialog for the bus address, limited to 1 to 99.
        /// </summary>
        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            await InputData("통신 주소", "통신 주소를 변경 합니다. [ 1 ~ 99 ]", 1, 99, edtAddr);
        }

        /// <summary>
        /// Write sequence for the control mode. It checks for a command Tag on the pressed button
        /// and a picked mode on edtControl. It then sends the write, waits, deletes the stored
        /// result for that register, requests a read-back, waits again and reloads with ReadData.
        /// It mirrors SetDataDouble, except that the value comes from the picked NodeCode's
        /// codeValue.
        /// </summary>
        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                Button btnObj = sender as Button;
                NodeCode ncType = btnObj.Tag as NodeCode;
                // When the unit type has no HOLDING entry for this command, the button has no Tag
                // and nothing is sent.
                if (ncType == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode ncData = button.Tag as NodeCode;
                // A mode must first be read back by ReadData or picked in the dialog, because
                // ReadData clears this Tag.
                if (ncData == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // codeValue holds the mode number as text; it is parsed and re-sent as text, so
                // "1" is sent as "1".
                int value = ncData.codeValue.ToInt(); // 값이 제어모드임

                // 기존 Setting 만 명령어 전송.
                await Common.FuncCommand.CommandControlHoldingRegAddressAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), ncType.codeValue, 87.ToString()
                                                                        , mNodeMeasurementType.codeValue2, ncType.codeValue2, value.ToString());
                // 쓰기 완료 시까지 대기.
                await Task.Delay(5 * 1000);

                // 기존 결과 삭제.
                int nUnitStartAddress = mNodeMeasurementType.codeValue2.ToInt() << 8 | ncType.codeValue3.ToInt();
                // The delete key packs the mode byte above the action byte. For example,
                // codeValue2 "1" and codeValue3 "48" give 1 << 8 | 48 = 304, which ReadData later
                // splits back into mode 1 and action 0x30.
                await REST.DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nUnitStartAddress.ToString());


                // 설정 값 다시 읽기.
                await Common.FuncCommand.CommandControlHoldingFindRegAddressAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), ncType.codeValue, 82.ToString()
                                                                         , mNodeMeasurementType.codeValue2, ncType.codeValue2, 1.ToString());
                // The five-second and two-second pauses are fixed waits; the code does not poll
                // for completion before ReadData runs.
                await Task.Delay(2 * 1000);

                //--- 현재 정보 갱신 ---------------------------------
                await ReadData();
                //------------------------------------------------------------------

                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);

                // Dismissed in the catch as well, so a failed call does not leave the dialog up.
                mProgress.Dismiss();
            }
        }



        /// <summary>
        /// Same sequence as SetDataSetting, for numeric fields. The edit button's text is parsed,
        /// multiplied by pMultiple and passed through FuncMath.getUnsigned before being sent as
        /// text.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                Button btnObj = sender as Button;
                NodeCode nodeType = btnObj.Tag as NodeCode;
                if (nodeType == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // Empty text blocks the send. ReadData leaves a field empty when no stored record
                // matched it.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // Example: a TEMP setpoint of "25.3" with pMultiple 10 gives 253 before
                // getUnsigned; a HUMI value of "60" with pMultiple 1 gives 60.
                double pData = button.Text.ToDouble();
                int pIntValue = FuncMath.getUnsigned(pData * pMultiple);

                // 기존 Setting 만 명령어 전송.
                await Common.FuncCommand.CommandControlHoldingRegAddressAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeType.codeValue, 87.ToString()
                                                                        , mNodeMeasurementType.codeValue2, nodeType.codeValue2, pIntValue.ToString());
                // 쓰기 완료 시까지 대기.
                await Task.Delay(5 * 1000);

                // 기존 결과 삭제.
                int nUnitStartAddress = mNodeMeasurementType.codeValue2.ToInt() << 8 | nodeType.codeValue3.ToInt();
                // The deleted key is built the same way as in SetDataSetting: mode byte << 8 |
                // action byte.
                await REST.DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nUnitStartAddress.ToString());


                // 설정 값 다시 읽기.
                await Common.FuncCommand.CommandControlHoldingFindRegAddressAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeType.codeValue, 82.ToString()
                                                                         , mNodeMeasurementType.codeValue2, nodeType.codeValue2, 1.ToString());
                // Two seconds are allowed for the read-back request before the reload.
                await Task.Delay(2 * 1000);

                //--- 현재 정보 갱신 ---------------------------------
                await ReadData();
                //------------------------------------------------------------------

                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);

                // The dialog is closed on every failure path after it was shown.
                mProgress.Dismiss();
            }
        }
        /// <summary>
        /// Opens an integer dialog seeded with the button's current text. The result is written
        /// back only when it lies within minValue to maxValue inclusive; otherwise a toast shows
        /// the range and the old text stays.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int pData;
                pData = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());

                // Both bounds are inclusive: with 1 to 99, both 1 and 99 are accepted and 100 is
                // rejected.
                if (pData >= minValue && pData <= maxValue)
                {
                    button.Text = string.Format("{0}", pData);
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
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double pData;
                pData = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());

                if (pData >= minValue && pData <= maxValue)
                {
                    // Only the text changes. The value is parsed and scaled again when an apply
                    // button sends it.
                    button.Text = string.Format("{0}", pData);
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

        /// <summary>
        /// Full refresh from the device. It deletes the stored results of the current mode,
        /// requests a read of each HOLDING register of this unit type one at a time, and then
        /// reloads the fields.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The message estimates 4 seconds per register: with 5 entries it says 20 seconds,
                // while the fixed pauses below add up to 5 × 3 + 1 + 1 = 17 seconds.
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", mListSubGroup.Count * 4));
                mProgress.Show();

                // The delete is keyed by the mode byte (codeValue2) rather than by a single packed
                // address.
                await REST.DMLUnit485.GetFindAddrDeleteTypeAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), mNodeMeasurementType.codeValue2);

                foreach (NodeCode code in mListSubGroup)
                {
                    await Common.FuncCommand.CommandControlHoldingFindRegAddressAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue, 82.ToString(), mNodeMeasurementType.codeValue2, code.codeValue2, 1.ToString());
                    // Three seconds pass between requests, so each request is sent only after the
                    // previous pause ends.
                    await Task.Delay(3 * 1000);
                }

                await Task.Delay(1 * 1000);

                // 장치 정보 읽기.
                await ReadData();

                await Task.Delay(1 * 1000);

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Fetches every stored record for this gateway and address, clears the fields and the
        /// control Tag, then fills each field whose record belongs to the selected mode. Records of
        /// other modes are skipped. A field with no matching record stays empty, and an empty field
        /// blocks the send in SetDataDouble.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                // The lookup uses the current mNodeGateway and mUnitAddr, so it reflects whatever
                // the spinners last selected.
                List<NodeUnit485> ltResult = await REST.DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                edtSetting.Text = string.Empty;
                edtControl.Text = string.Empty;
                // Clearing the Tag means a control mode must be read back or picked again before
                // SetDataSetting will send.
                edtControl.Tag = null;
                edtOutDelay.Text = string.Empty;
                edtOutDiviation.Text = string.Empty;
                edtCorrection.Text = string.Empty;

                string pData = string.Empty;
                foreach (NodeUnit485 unitNode in ltResult)
                {
                    // A record's error text is shown as it is. Otherwise the signed raw value is
                    // shown in tenths: 253 shows as 25.3 and -25 as -2.5.
                    pData = unitNode.errDescription;
                    if (unitNode.errDescription == string.Empty)
                    {
                        pData = string.Format("{0}", unitNode.unitValueSigned / 10f);
                    }

                    //------------------------------------
                    int nAction = unitNode.unitStartAddress & 0xFF;
                    int nMode = unitNode.unitStartAddress >> 8;
                    // Only records whose mode byte equals the selected measurement type's
                    // codeValue2 are routed.
                    if (mNodeMeasurementType.codeValue2.ToInt() == nMode)
                    {
                        switch (nAction)
                        {
                            case 0x30:  // 주소 48 H // 설정
                                // TEMP shows the tenths text or the error; HUMI shows the raw
                                // signed integer, matching the unscaled send.
                                if (mNodeMeasurementType.subKeyAction == "TEMP")
                                {
                                    edtSetting.Text = pData;
                                }
                                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                                {
                                    edtSetting.Text = unitNode.unitValueSigned.ToString();
                                }

                                break;
                            case 0x31:  // 주소 49 H // 제어모드

                                // A record with an error text shows only that text and leaves the
                                // Tag cleared.
                                if (unitNode.errDescription != "")
                                {
                                    edtControl.Text = unitNode.errDescription;
                                }
                                else
                                {
                                    List<NodeCode> ltNodeCode = new List<NodeCode>();

                                    // 제어 모드에 대한 리스트 재조회.                
                                    ltNodeCode = BeanFactory.Info.listCodeGroup.Where(i => (i.codeType == Const.eCodeType.SETTING.ToString())
                                                            && (i.Key == this.mUnitType) && (i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString()) && (i.subKey == this.mNodeMeasurementType.subKeyAction)).ToList();
                                    foreach (var node in ltNodeCode)
                                    {
                                        // The raw unsigned value is matched as text against
                                        // codeValue. If no code matches, the control field stays
                                        // empty and its Tag stays cleared.
                                        if (node.codeValue == unitNode.unitValue.ToString())
                                        {
                                            edtControl.Text = node.Description;
                                            edtControl.Tag = node;
                                            break;
                                        }
                                    }


                                }

                                break;
                            case 0x32:  // 주소 50 H // 출력 지연
                                // Delay is always shown as the raw signed value, matching its
                                // unscaled send.
                                edtOutDelay.Text = unitNode.unitValueSigned.ToString();
                                break;
                            case 0x33:  // 주소 51 H // 출력 편차

                                // Same split as the setpoint: tenths for TEMP, the raw value for
                                // HUMI.
                                if (mNodeMeasurementType.subKeyAction == "TEMP")
                                {
                                    edtOutDiviation.Text = pData;
                                }
                                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                                {
                                    edtOutDiviation.Text = unitNode.unitValueSigned.ToString();
                                }

                                break;
                            case 0x34:  // 주소 52 H // 보정

                                // Correction also follows the tenths rule for TEMP, so -25 stored
                                // shows as -2.5.
                                if (mNodeMeasurementType.subKeyAction == "TEMP")
                                {
                                    edtCorrection.Text = pData;
                                }
                                else if (mNodeMeasurementType.subKeyAction == "HUMI")
                                {
                                    edtCorrection.Text = unitNode.unitValueSigned.ToString();
                                }

                                break;
                        }
                    }
                }
                
                return;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Sets the gateway used by every later command and lookup. The spinner is disabled, so
        /// this reflects its initial selection.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (sender as Spinner).SelectedItem as NodeGateway;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// The spinner item's text is passed through FuncMath.Vali, and the result becomes the
        /// address for all later commands and lookups.
        /// </summary>
        private void CboUnitAddr_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                mUnitAddr = FuncMath.Vali(((Spinner)sender).SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Rebuilds mListSubGroup and tags each apply button with its command NodeCode by the
        /// entry's subKey, then reloads. A button whose command has no entry keeps its previous
        /// Tag.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (sender as Spinner).SelectedItem as NodeCode;


                // Keeps the CTRL_485_TYPE entries whose Key is this unit type's codeValue and
                // whose subGroup is HOLDING.
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();
                foreach (var e2 in mListSubGroup)
                {
                    // Each entry's subKey is parsed to a command; command values other than the
                    // five listed cases tag no button.
                    switch (e2.subKey.ParseEnum<Const.eCtrl485Command>())
                    {
                        case Const.eCtrl485Command.CONTROL:
                            btnControl.Tag = e2;
                            break;
                        case Const.eCtrl485Command.SETTING:
                            btnSetting.Tag = e2;
                            break;
                        case Const.eCtrl485Command.OUT_DELAY:
                            btnOutDelay.Tag = e2;
                            break;
                        case Const.eCtrl485Command.OUT_DEVIATION:
                            btnOutDiviation.Tag = e2;
                            break;
                        case Const.eCtrl485Command.CORRECTION:
                            btnCorrection.Tag = e2;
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
        private void MProgress_OnMyBackPressed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Closes this screen whenever FuncSystem.IsRestartApp returns true on resume.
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
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Back arrow: a short vibration (30), then the activity closes.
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
