/*
 * Shows and edits the stored settings of one unit, for one measurement kind (temperature or
 * humidity), reached through a gateway. The unit name, gateway MAC, unit address, unit type and
 * start address arrive as intent extras. The spinners are filled from code tables, and the
 * measurement-type selection decides which command NodeCode goes into each send button's Tag and
 * which start addresses ReadData maps to the fields. Editing takes two steps: an edt* button opens
 * a range-checked dialog and keeps the value in its Text (or Tag), and the matching btn* button
 * writes it, waits, clears the cached entry, requests a read and reloads every field through
 * ReadData. Exceptions caught in the try blocks are logged through FuncLog and are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.OS;

using Newtonsoft.Json;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

using Xamarin.Essentials;
using Android.Content.Res;
using Android.Graphics;
using Android.Provider;
using PelteLin.Control;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Util;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// Portrait-only screen. Everything it works on comes from the intent extras read in OnCreate
    /// and from the code tables in BeanFactory.Info.
    /// </summary>
    [Activity(Label = "SettingZL_7850R", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingZL_7850R : Android.App.Activity
    {
        /// <summary>
        /// Shared busy dialog. Each long operation sets its message, shows it, and dismisses it on
        /// both the success path and the exception path.
        /// </summary>
        private dProgressDialog mProgress;                      //Progress Dialog
        private SwipeRefreshLayout mSwipeRefreshLayout;         // SwipeRefreshLayout

        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Every CTRL_485_TYPE code group, loaded once in Init. CboMeasurementType_ItemSelected
        /// narrows it into mListSubGroup.
        /// </summary>
        List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// HOLDING commands for the current unit type, rebuilt on each measurement selection.
        /// BtnReadData_Click loops over it, and its count sets that handler's waiting message.
        /// </summary>
        List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Replaced by the gateway spinner's selected item. Its mac_address is the target of every
        /// command and cache call, so until a selection arrives it is an empty NodeGateway.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        /// <summary>
        /// Set by the unit type spinner. Its codeValue is the key that filters mListGroup into
        /// mListSubGroup.
        /// </summary>
        NodeCode mNodeUnitType = new NodeCode();
        /// <summary>
        /// The selected measurement type. Its subKeyAction (TEMP or HUMI) chooses the dialog
        /// ranges, scale factors, hints and start-address mapping; the initial empty NodeCode
        /// matches neither, so those handlers do nothing.
        /// </summary>
        NodeCode mNodeMeasurementType = new NodeCode();

        LinearLayout layAddr;
        Spinner cboGateway;
        Spinner cboUnitAddr;
        Spinner cboUnitType;
        Spinner cboMeasurementType;
        Button btnReadData;

        /// <summary>
        /// Filled from intent extras. If reading the extras throws partway, the ones not yet read
        /// keep these empty defaults.
        /// </summary>
        String mUnitName = string.Empty;
        String mMacAddress = string.Empty;
        String mUnitAddress = string.Empty;
        String mUnitType = string.Empty;
        String mStartAddress = string.Empty;

        /// <summary>
        /// Unit address used in every command and cache call. It is seeded from the unit_id extra
        /// and later overwritten by the address spinner, including when SetDataDouble follows an
        /// address change.
        /// </summary>
        Int32 mUnitAddr = 0;


        ImageView mMenuLeft;                                    //뒤로가기
        ImageView mMenuRight;                                   //
        TextView mTxtTitle;                                     //타이틀

        TextView txtSetting;
        TextView txtCorrection;

        /// <summary>
        /// Edit buttons. A dialog writes the chosen value into their Text (edtControl also keeps
        /// the chosen NodeCode in Tag), and ReadData clears and refills them from cached readings.
        /// </summary>
        Button edtAddr;
        Button edtSetting;
        Button edtControl;
        Button edtOutDelay;
        Button edtHysteresis;
        Button edtCorrection;

        /// <summary>
        /// Send buttons. Each Tag holds the command NodeCode assigned in
        /// CboMeasurementType_ItemSelected; a null Tag makes the send helpers stop with a toast
        /// before anything is sent.
        /// </summary>
        Button btnAddr;
        Button btnSetting;
        Button btnControl;
        Button btnOutDelay;
        Button btnHysteresis;
        Button btnCorrection;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Create your application here
                SetContentView(Resource.Layout.layout_zl_setting);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");
                TextView toolbarTextView = FindViewById<TextView>(Resource.Id.mTitle);

                try
                {
                    // The extras are read inside their own try block, so a missing extra only
                    // prints a stack trace and the screen is still built from whatever was read.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    // ExternalMethod.ToInt converts the unit_id text. Init passes this value minus
                    // one to the address spinner as its starting position.
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);

                    mUnitType = Intent.Extras.GetString("unit_type");
                    mStartAddress = Intent.Extras.GetString("start_address");
                }
                catch (Exception error)
                {
                    System.Console.WriteLine(error.StackTrace);
                }

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_Refresh);
                // Pulling down reloads the fields from the cached readings without sending any
                // command to the unit.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.mMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.mMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.mTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ico_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_func_settings);
                // The title shows the unit_name extra, which is an empty string if the extras
                // could not be read.
                mTxtTitle.Text = $"설정 - {mUnitName}";

                mMenuLeft.Click += BtnMenuLeft_Click;
                // Event
                Init();
            }
            catch (Exception error)
            {
                // Any failure while building the layout is logged and the activity stays open,
                // possibly with only some controls wired.
                FuncLog.LogWrite(error, null);
            }
        }

        /// <summary>
        /// Shows the dialog and reloads the fields through ReadData. It then stops the pull
        /// indicator and keeps the dialog up for one more second before dismissing it.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                await ReadData();
                // Terminate refreshing      
                mSwipeRefreshLayout.Refreshing = false;

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception)
            {
                // The catch path only dismisses the dialog.
                mProgress.Dismiss(); // progress 끄기
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private void Init()
        {
            try
            {
                // Init must run after the extras are read, because the gateway, unit type and
                // measurement spinners preselect from mMacAddress, mUnitType and mStartAddress.
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only CTRL_485_TYPE groups are kept here; the HOLDING filter by unit type happens
                // later, once a measurement type is selected.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();


                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // The gateway list is preselected by the mac_address extra. The spinner is
                // disabled below, so the user cannot change it.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnitAddress);
                // The spinner covers addresses 1 to 254 and starts at position mUnitAddr - 1, so
                // position p stands for address p + 1 (unit_id "5" starts at position 4).
                // SetDataDouble relies on the same offset.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                List<NodeCode> mListNodes = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);
                // Only unit types whose groupType is UNIT485 are offered, preselected by the
                // unit_type extra.
                List<NodeCode> mListSub = mListNodes.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(mListSub, ref cboUnitType, this, mUnitType);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type are locked to the values passed in. mNodeGateway and
                // mNodeUnitType are filled only by these spinners' ItemSelected handlers.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                cboMeasurementType = FindViewById<Spinner>(Resource.Id.cboMeasurementType);
                // Measurement types are the REQUEST entries of COMMAND_VAL for this unit type,
                // preselected by the start_address extra. A selection triggers
                // CboMeasurementType_ItemSelected, which tags the send buttons and calls ReadData.
                List<NodeCode> listNodes = FuncDictionary.InfoCodeGroupSubKeyList(Const.eCodeType.CTRL_485_TYPE, mUnitType, Const.eCodeTypeGroup.COMMAND_VAL, Const.eCodeTypeSubKey.REQUEST);
                FuncControl.SpinnerCodeValue2(listNodes, ref cboMeasurementType, this, mStartAddress);
                cboMeasurementType.ItemSelected += CboMeasurementType_ItemSelected;

                btnReadData = FindViewById<Button>(Resource.Id.btnRead);
                btnReadData.Click += BtnReadData_Click;

                layAddr = FindViewById<LinearLayout>(Resource.Id.layAddr);
                // Non-developers cannot change the address spinner, and its row is hidden.
                if (BeanFactory.User.Developer == false)
                {
                    cboUnitAddr.Enabled = false;
                    layAddr.Visibility = ViewStates.Gone;
                }

                // The address row is hidden here for developers as well.
                layAddr.Visibility = ViewStates.Gone;

                edtAddr = FindViewById<Button>(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;

                edtControl = FindViewById<Button>(Resource.Id.edtControl);
                edtControl.Click += EdtControl_Click;

                edtSetting = FindViewById<Button>(Resource.Id.edtSetting);
                edtSetting.Click += EdtSetting_Click;

                edtOutDelay = FindViewById<Button>(Resource.Id.edtOutDelay);
                edtOutDelay.Click += EdtOutDelay_Click;

                edtHysteresis = FindViewById<Button>(Resource.Id.edtHysteresis);
                edtHysteresis.Click += EdtHysteresis_Click;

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

                btnHysteresis = FindViewById<Button>(Resource.Id.btnHysteresis);
                btnHysteresis.Click += BtnHysteresis_Click;

                txtSetting = FindViewById<TextView>(Resource.Id.txtSettingValue);
                // These two labels are looked up but not written anywhere else in this class.
                txtCorrection = FindViewById<TextView>(Resource.Id.txtCorrection);

            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            // Sends edtAddr's text unscaled. When btnAddr's command has the ADDR_CHANGE subKey,
            // SetDataDouble moves the address spinner to the new address.
            await SetDataDouble(sender, edtAddr);
        }

        private async void BtnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // TEMP and HUMI both send the setpoint times 10, so 25.5 becomes 255.0 before
                // FuncMath.getUnsigned. Any other subKeyAction sends nothing.
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    await SetDataDouble(sender, edtSetting, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await SetDataDouble(sender, edtSetting, 10);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void BtnControl_Click(object sender, EventArgs e)
        {
            // The control mode is sent from edtControl.Tag rather than its text, so it goes
            // through SetDataSetting instead of SetDataDouble.
            await SetDataSetting(sender, edtControl);
        }

        private async void BtnHysteresis_Click(object sender, EventArgs e)
        {
            try
            {
                // Hysteresis is scaled by 10 for both kinds, so 0.5 is sent from 5.0.
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    await SetDataDouble(sender, edtHysteresis, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await SetDataDouble(sender, edtHysteresis, 10);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void BtnOutDelay_Click(object sender, EventArgs e)
        {
            try
            {
                // The output delay is in whole minutes and uses the default multiplier 1. This
                // matches ReadData, which shows the delay register unscaled.
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    await SetDataDouble(sender, edtOutDelay);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await SetDataDouble(sender, edtOutDelay);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void BtnCorrection_Click(object sender, EventArgs e)
        {
            try
            {
                // The correction is scaled by 10, so -1.5 becomes -15.0 and is passed to
                // FuncMath.getUnsigned.
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    await SetDataDouble(sender, edtCorrection, 10);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await SetDataDouble(sender, edtCorrection, 10);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }
        private async void EdtCorrection_Click(object sender, EventArgs e)
        {
            try
            {
                // Ranges depend on the measurement: -9.9 to 9.9 for temperature and -20.0 to 20.0
                // for humidity. InputDataDouble checks the dialog result against the same bounds.
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    await InputDataDouble("온도 보정", "온도 보정 설정 [ -9.9 ~ 9.9(도) ]", -9.9, 9.9, edtCorrection);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await InputDataDouble("습도 보정", "습도 보정 설정 [ -20.0 ~ 20.0(%) ]", -20.0, 20.0, edtCorrection);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void EdtHysteresis_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    // Temperature hysteresis accepts 0.1 to 19.9; humidity accepts 1.0 to 20.0.
                    await InputDataDouble("출력 편차온도", "온도 편차 설정 [ 0.1 ~ 19.9(도) ]", 0.1, 19.9, edtHysteresis);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await InputDataDouble("출력 편차습도", "습도 편차 설정 [ 1.0 ~ 20.0(%) ]", 1.0, 20.0, edtHysteresis);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void EdtOutDelay_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    // Both kinds accept 0 to 30 minutes. The dialog is still a double dialog, so
                    // fractional input passes this check, and SetDataDouble later converts it
                    // through getUnsigned.
                    await InputDataDouble("출력 지연시간", "온도 출력 지연시간 [ 0 ~ 30(분) ]", 0, 30, edtOutDelay);
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    await InputDataDouble("출력 지연시간", "습도 출력 지연시간 [ 0 ~ 30(분) ]", 0, 30, edtOutDelay);
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void EdtControl_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> listData = new List<NodeCode>();
                // Offers SETTING codes whose Key is this unit type, whose subGroup is CONTROL and
                // whose subKey equals the measurement's subKeyAction. ReadData repeats the same
                // filter to turn a read value back into a description.
                listData = BeanFactory.Info.listCodeGroup.Where(i =>
                {
                    if (i.codeType == Const.eCodeType.SETTING.ToString() && i.Key == mUnitType)
                    {
                        if (i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString())
                        {
                            return (i.subKey == mNodeMeasurementType.subKeyAction);
                        }
                        // 컨트롤 모드인경우
                    }
                    return false;

                }).ToList();

                // The current choice is preselected in the list. An empty NodeCode stands in when
                // nothing has been read or picked yet.
                NodeCode nSelect = (NodeCode)edtControl.Tag;
                if (nSelect == null)
                {
                    nSelect = new NodeCode();
                }
                NodeCode mResult = await FuncWidgets.AlertListNodeCodeAsync(this, "제어 모드", "제어 모드를 선택하세요.", listData, nSelect.codeValue);

                edtControl.Text = mResult.Description;
                // The NodeCode is stored in Tag because SetDataSetting sends its codeValue, not
                // the description shown as text.
                edtControl.Tag = mResult;
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void EdtSetting_Click(object sender, EventArgs e)
        {
            // Without a try block, an exception thrown by the dialog is not caught in this
            // handler.
            if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
            {
                await InputDataDouble("온도 설정", $"설정할 온도의 값을 입력하세요. [ -20.0 ~ 80.0℃ ]", -20.0, 80.0, edtSetting);
            }
            else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
            {
                await InputDataDouble("습도 설정", $"설정할 습도의 값을 입력하세요. [ 0.0 ~ 99.0% ]", 0.00, 99.00, edtSetting);
            }
        }

        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // Integer dialog for the address, range 1 to 255. The interpolated {1} and {255}
            // simply render as those numbers.
            await InputData("통신 주소", $"통신 주소를 변경 합니다. [ {1} ~ {255} ]", 1, 255, edtAddr);
        }

        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                // The sender's Tag is the command; the Tag of the edit button passed in is the
                // value to write. Either one missing stops the send with a toast.
                NodeCode nSelect = (NodeCode)((Button)sender).Tag;
                if (nSelect == null)
                {
                    FuncLog.ToastShort(this, $"명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode nData = (NodeCode)button.Tag;
                if (nData == null)
                {
                    FuncLog.ToastShort(this, $"적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // The chosen mode's codeValue is parsed to an integer and sent as text.
                Int32 val = ExternalMethod.ToInt(nData.codeValue);

                // Write with "6", wait 3 s, clear the cache entry, request a read with "3" and
                // count "1", wait 2 s, then reload the fields. The waits space the write, the read
                // request and the reload apart.
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nSelect.codeValue, "6", nSelect.codeValue2, $"{val}", 0);
                await Task.Delay(3000);

                // Because << binds tighter than |, this is (codeValue2 << 8) | codeValue3. For
                // example, codeValue2 "1" and codeValue3 "8" give 256 | 8 = 264, used as the cache
                // key to delete.
                Int32 mFindAddr = ExternalMethod.ToInt(mNodeMeasurementType.codeValue2) << 8 | ExternalMethod.ToInt(nSelect.codeValue3);

                // The deletion comes after the write and before the read request, so the entry
                // removed cannot be the reply to that request.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, $"{mUnitAddr}", $"{mFindAddr}");
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nSelect.codeValue, "3", nSelect.codeValue2, "1", 0);
                await Task.Delay(2000);
                await ReadData();
                mProgress.Dismiss();
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
                mProgress.Dismiss();
            }
        }

        private async Task SetDataDouble(object sender, Button button, Int32 pMultiple = 1)
        {
            try
            {
                // Same command lookup as SetDataSetting, but the value comes from the button's
                // text rather than its Tag.
                NodeCode nSelect = (NodeCode)((Button)sender).Tag;
                if (nSelect == null)
                {
                    FuncLog.ToastShort(this, $"명령어가 등록되지 않았습니다.");
                    return;
                }

                // Empty text stops the send with a toast before the dialog is shown, so nothing is
                // written.
                if ((button.Text == null) || (button.Text == string.Empty))
                {
                    FuncLog.ToastShort(this, $"적용할 데이터가 존재하지 않습니다.");
                    return;
                }
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                Double val = ExternalMethod.ToDouble(button.Text);
                // The displayed value is multiplied by pMultiple first: "-1.5" with pMultiple 10
                // gives -15.0, which FuncMath.getUnsigned turns into the Int32 that is sent.
                Int32 v1 = FuncMath.getUnsigned(val * pMultiple);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nSelect.codeValue, "6", nSelect.codeValue2, $"{v1}", 0);
                await Task.Delay(3000);
                // 주소를 바꾼 경우 새 주소로 따라가서 확인한다 (the spinner sets mUnitAddr).
                if (nSelect.subKey == Const.eCodeTypeSubKey.ADDR_CHANGE.ToString()) cboUnitAddr.SetSelection(v1 - 1);
                // Here codeValue3 is the cache key as it is, unlike SetDataSetting, which combines
                // it with the measurement's codeValue2. With an address change to 7, the spinner
                // was moved to position 6 just before this call.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nSelect.codeValue3);

                // The read request always targets the command's own register (codeValue2) with
                // count "1".
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nSelect.codeValue, "3", nSelect.codeValue2, "1", 0);
                await Task.Delay(2000);
                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
                mProgress.Dismiss();
            }
        }

        private async Task InputData(String pTitle, String pMessage, Int32 minValue, Int32 maxValue, Button button)
        {
            try
            {
                // The dialog opens with the current button text parsed as an integer. A result
                // outside the bounds leaves the text unchanged and shows a toast naming the range.
                Int32 mResult = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));
                if ((mResult >= minValue) && (mResult <= maxValue))
                {
                    button.Text = $"{mResult}";
                }
                else
                {
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async Task InputDataDouble(String pTitle, String pMessage, Double minValue, Double maxValue, Button button)
        {
            try
            {
                Double mResult = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));
                if ((mResult >= minValue) && (mResult <= maxValue))
                {
                    button.Text = $"{mResult}";
                }
                else
                {
                    FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is three seconds per entry of mListSubGroup, so four entries show
                // "최대 12초". Only entries whose subKeyAction matches are actually polled, each with
                // a 2.5 s pause.
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                foreach (NodeCode nItem in mListSubGroup)
                {
                    if (mNodeMeasurementType.subKeyAction == nItem.subKeyAction)
                    {
                        // For each matching command: clear its cache entry by codeValue3, request
                        // a one-register read, then wait before the next one.
                        await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nItem.codeValue3);
                        await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, $"{mUnitAddr}", nItem.codeValue, "3", nItem.codeValue2, "1", 0);
                        await Task.Delay(2500);
                    }
                }

                // A one-second pause comes before the reload and another after it, so the dialog
                // covers the whole exchange.
                await Task.Delay(1000);
                await ReadData();
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
                mProgress.Dismiss();
            }
        }

        private async Task ReadData()
        {
            try
            {
                // Loads cached readings for the selected gateway and address. The edit fields are
                // cleared first, so a register missing from the list shows blank; edtAddr is not
                // cleared and keeps its earlier text.
                List<NodeUnit485> mlistData = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                edtSetting.Text = string.Empty;
                edtControl.Text = string.Empty;
                edtControl.Tag = null;
                edtOutDelay.Text = string.Empty;
                edtHysteresis.Text = string.Empty;
                edtCorrection.Text = string.Empty;

                String str = String.Empty;
                foreach (NodeUnit485 item in mlistData)
                {
                    // Each item's display text is its errDescription. When that is empty, it is
                    // unitValueSigned divided by 10, so 235 shows "23.5" and -15 shows "-1.5".
                    str = item.errDescription;
                    if (item.errDescription == String.Empty)
                    {
                        str = $"{item.unitValueSigned / 10f}";
                    }

                    if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                    {
                        // For TEMP, start address 30 goes to the address field, 32 to setting, 8
                        // to control mode, 10 to output delay, 9 to hysteresis and 11 to
                        // correction. Other addresses are ignored.
                        switch (item.unitStartAddress)
                        {
                            case 30:
                                if (item.errDescription == String.Empty)
                                {
                                    // The address is shown as the raw unitValue, without the
                                    // division by 10.
                                    str = $"{item.unitValue}";
                                }
                                edtAddr.Text = str;
                                break;
                            case 32:
                                edtSetting.Text = str;
                                break;
                            case 8:
                                if (item.errDescription != String.Empty)
                                {
                                    edtControl.Text = item.errDescription;
                                    // An error on the control-mode entry shows the error text and
                                    // continue jumps to the next reading. edtControl.Tag stays
                                    // null, so SetDataSetting will refuse to send until a mode is
                                    // picked.
                                    continue;
                                }
                                List<NodeCode> nodeList = BeanFactory.Info.listCodeGroup.Where(i =>
                                {
                                    if (i.codeType == Const.eCodeType.SETTING.ToString() && i.Key == mUnitType)
                                    {
                                        if (i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString())
                                        {
                                            return (i.subKey == mNodeMeasurementType.subKeyAction);
                                        }
                                        // 컨트롤 모드인경우
                                    }
                                    return false;
                                }).ToList();

                                // Matching compares the mode's codeValue with unitValue as text,
                                // so "1" matches a reading of 1.
                                foreach (NodeCode itm in nodeList)
                                {
                                    // The mode description is matched against the SETTING code
                                    // list for this unit type and measurement. If nothing matches,
                                    // the text and the Tag stay cleared.
                                    if (itm.codeValue == item.unitValue.ToString())
                                    {
                                        edtControl.Text = itm.Description;
                                        edtControl.Tag = itm;
                                        break;
                                    }
                                }
                                break;
                            case 10:
                                // The delay is shown as the unscaled signed value, and
                                // errDescription is not checked for this register.
                                edtOutDelay.Text = item.unitValueSigned.ToString();
                                break;
                            case 9:
                                edtHysteresis.Text = str;
                                break;
                            case 11:
                                edtCorrection.Text = str;
                                break;
                        }
                    }
                    else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                    {
                        // For HUMI the same fields map from start addresses 30, 33, 16, 18, 17 and
                        // 19, in the same order as for TEMP.
                        switch (item.unitStartAddress)
                        {
                            case 30:
                                if (item.errDescription == String.Empty)
                                {
                                    str = $"{item.unitValue}";
                                }
                                edtAddr.Text = str;
                                break;
                            case 33:
                                edtSetting.Text = str;
                                break;
                            case 16:
                                if (item.errDescription != String.Empty)
                                {
                                    edtControl.Text = item.errDescription;
                                    continue;
                                }
                                List<NodeCode> nodeList = BeanFactory.Info.listCodeGroup.Where(i =>
                                {
                                    if (i.codeType == Const.eCodeType.SETTING.ToString() && i.Key == mUnitType)
                                    {
                                        if (i.subGroup == Const.eSettingHoldingMode.CONTROL.ToString())
                                        {
                                            return (i.subKey == mNodeMeasurementType.subKeyAction);
                                        }
                                        // 컨트롤 모드인경우
                                    }
                                    return false;
                                }).ToList();

                                foreach (NodeCode itm in nodeList)
                                {
                                    if (itm.codeValue == item.unitValue.ToString())
                                    {
                                        edtControl.Text = itm.Description;
                                        edtControl.Tag = itm;
                                        break;
                                    }
                                }
                                break;
                            case 18:
                                edtOutDelay.Text = item.unitValueSigned.ToString();
                                break;
                            case 17:
                                edtHysteresis.Text = str;
                                break;
                            case 19:
                                edtCorrection.Text = str;
                                break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }



        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The cast assumes the adapter built by SpinnerGatewayList holds NodeGateway
                // items; a failed cast is logged and mNodeGateway keeps its old value.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }
        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // FuncMath.Vali converts the selected text. This is how an address change, whether
                // from the user or from SetDataSetting's follow-up, reaches every later command.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // mNodeUnitType must be set before a measurement selection, because its codeValue
                // keys the HOLDING filter.
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }

        private async void CboMeasurementType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Updates the hints for the new kind, rebuilds mListSubGroup, assigns the command
                // NodeCodes to the send buttons, then reloads the fields.
                mNodeMeasurementType = (NodeCode)((Spinner)sender).SelectedItem;
                if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.TEMP.ToString())
                {
                    edtControl.Hint = $"쿨링, 히팅";
                    edtSetting.Hint = $"-20.0 ~ 80.0도";
                    edtCorrection.Hint = $"-9.9 ~ 9.9도";
                    edtHysteresis.Hint = $"0.1 ~ 20.0도";
                    edtOutDelay.Hint = $"0 ~ 30분";
                }
                else if (mNodeMeasurementType.subKeyAction == Const.eCtrl485Action.HUMI.ToString())
                {
                    edtControl.Hint = $"제습, 가습";
                    edtSetting.Hint = $"0 ~ 99%";
                    edtCorrection.Hint = $"-20 ~ 20%";
                    edtHysteresis.Hint = $"1 ~ 20%";
                    edtOutDelay.Hint = $"0 ~ 30분";
                }

                // If the unit type spinner has not yet reported a selection, the empty NodeCode's
                // codeValue is used as the key.
                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();

                // Tags are only assigned, never cleared, so a button keeps an earlier selection's
                // command when the new selection has none for it.
                foreach (NodeCode itm in mListSubGroup)
                {
                    // The subKey text is parsed into the command enum, which then chooses the
                    // target button.
                    Const.eCtrl485Command eCmd = ExternalMethod.ParseEnum<Const.eCtrl485Command>(itm.subKey);
                    if (mNodeMeasurementType.subKeyAction == itm.subKeyAction)
                    {
                        switch (eCmd)
                        {
                            case Const.eCtrl485Command.CONTROL:
                                btnControl.Tag = itm;
                                break;
                            case Const.eCtrl485Command.SETTING:
                                btnSetting.Tag = itm;
                                break;
                            case Const.eCtrl485Command.OUT_DELAY:
                                btnOutDelay.Tag = itm;
                                break;
                            case Const.eCtrl485Command.HYSTERESIS:
                                btnHysteresis.Tag = itm;
                                break;
                            case Const.eCtrl485Command.CORRECTION:
                                btnCorrection.Tag = itm;
                                break;
                        }
                    }
                    else if (eCmd == Const.eCtrl485Command.ADDR_CHANGE)
                    {
                        btnAddr.Tag = itm;
                    }
                }
                // ReadData is awaited here, so the fields show cached values for the new
                // measurement right after the selection.
                await ReadData();
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }
        /// <summary>
        /// Handler for the dialog's back event, subscribed in OnCreate; it takes no action.
        /// </summary>
        private void MProgress_OnMyBackPressed(object sender, EventArgs e) // 백키
        {
            // Empty
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // On every resume, closes this screen when FuncSystem.IsRestartApp returns true.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Short vibration feedback, then the screen closes.
                FuncSystem.Vibrator(this, 30);
                Finish();
            }
            catch (Exception error)
            {
                FuncLog.LogWrite(error, null);
            }
        }
    }
}
