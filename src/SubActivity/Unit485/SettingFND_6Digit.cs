/*
 * Screen for reading and changing two settings, a decimal point position and an FND value, on one
 * unit that is addressed by gateway MAC address and unit address. OnCreate takes the unit name,
 * MAC, address and type from the intent extras, and Init fills the spinners and wires the buttons.
 * Selecting the unit type picks that type's command codes and stores them as NodeCode objects in
 * the Tags of the SET and save buttons. Value buttons open range-checked input dialogs, and SET
 * sends the value, sends the save command, asks the unit for the setting again and reloads the
 * display. ReadData fills the display only from rows stored through DMLUnit485, and each async
 * sequence shows the progress dialog and dismisses it on both success and failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using static Android.Views.View;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.SwipeRefreshLayout.Widget;

using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using ZXing.Mobile;

using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;

using Chart = global::Android.Graphics.Color;
using View = Android.Views.View;


namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingFND_6Digit", ScreenOrientation = ScreenOrientation.Portrait)]

    public class SettingFND_6Digit: Activity
    {
        #region Define

        // 프로그레스바
        dProgressDialog mProgress;
        /// <summary>
        /// Pull-to-refresh only reloads stored rows through ReadData; it sends no command to the
        /// unit.
        /// </summary>
        SwipeRefreshLayout mSwipeRefreshLayout;

        // 화면 Layout
        LinearLayout layAddr;

        // 화면 컨트롤 Object
        Spinner cboGateway;
        /// <summary>
        /// The address list is built for 1 to 254, and the selected item text is parsed back into
        /// mUnitAddr.
        /// </summary>
        Spinner cboUnitAddr;
        Spinner cboUnitType;

        Button btnReadData;
        
        /// <summary>
        /// Value display buttons: ReadData writes stored values into their Text, the input dialogs
        /// edit that Text, and SetDataDouble sends whatever text they hold.
        /// </summary>
        Button edtDecimalPoint;
        Button edtFndValue;

        /// <summary>
        /// SET buttons: each Tag holds the NodeCode command assigned in CboUnitType_ItemSelected,
        /// and an untagged one gives a toast instead of a send.
        /// </summary>
        Button btnDecimalPoint;
        Button btnFndValue;

        /// <summary>
        /// Tag holds the SAVE command, which is used by its own click and also after every SET;
        /// laySave is set to Gone in Init.
        /// </summary>
        Button btnSave;
        LinearLayout laySave;

        ImageView mMenuLeft;
        ImageView mMenuRight;

        TextView mTxtTitle;

        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// All control-type group codes, loaded once in Init; mListSubGroup is the HOLDING slice
        /// for the selected unit type and drives both the read loop and its wait estimate.
        /// </summary>
        List<NodeCode> mListGroup    = new List<NodeCode>();  
        List<NodeCode> mListSubGroup = new List<NodeCode>();  

        /// <summary>
        /// Replaced by the gateway spinner selection; its mac_address goes into every command and
        /// database call, so until that selection arrives it is a default NodeGateway.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode    mNodeUnitType = new NodeCode();

        /// <summary>
        /// Starts from the unit_id extra and is then overwritten by the address spinner selection.
        /// </summary>
        int mUnitAddr = 0;

        string mUnitName    = string.Empty;
        string mMacAddress  = string.Empty;
        string mUnitAddress = string.Empty;
        string mUnitType    = string.Empty;

        #endregion
        

        #region Activity event method

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Create your application here
                SetContentView(Resource.Layout.settingFND_6digit);

                // 프로그레스
                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                var tvTitle = (TextView)FindViewById(Resource.Id.tvTitle);
                try
                {
                    // If Extras is missing, the exception is only written to the console, and the
                    // fields keep their empty defaults with mUnitAddr at 0.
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

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                // 화면  MENU
                mMenuLeft   = FindViewById<ImageView>(Resource.Id.imgMenuBack);
                mMenuRight  = FindViewById<ImageView>(Resource.Id.imgMenuRight);
                mTxtTitle   = FindViewById<TextView>(Resource.Id.tvTitle);
                
                mMenuLeft.SetBackgroundResource(Resource.Drawable.arrow_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.menu_list);
                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);
                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init must run after SetContentView because every control it looks up comes from
                // that layout.
                Init();

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reloads the display from stored rows while the progress dialog is shown.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();                
                await ReadData();
                mSwipeRefreshLayout.Refreshing = false;
                // Keeps the dialog up for one more second after the reload, then dismisses it.
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // Dismissed in the catch as well, so a failed reload does not leave the dialog
                // open.
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Model 초기화
        /// </summary>
        private void Init()
        {
            try
            {
                // 드롭다운 목록 ========================================

                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);


                // Group codes whose codeType is CTRL_485_TYPE; CboUnitType_ItemSelected narrows
                // this list by unit type.
                mListGroup = BeanFactory.Info.listCodeGroup
                            .Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString())
                            .ToList();

                // 콤보박스: 네트워크명 ============================

                cboGateway = (Spinner)FindViewById(Resource.Id.cboGateway);
                // The gateway spinner is preselected from mMacAddress and disabled below, so its
                // selection handler is what fills mNodeGateway.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;


                // 콤보박스: 유닛 주소 ============================

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.cboUnitAddr);
                // Example: unit_id "5" gives mUnitAddr 5, and 4 is passed next to the bounds 1 and
                // 254.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                // 콤보박스: 유닛 종류 ============================

                cboUnitType = (Spinner)FindViewById(Resource.Id.cboUnitType);

                List<NodeCode> mLstGroup = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE);

                List<NodeCode> _list = new List<NodeCode>();
                // Only unit types whose groupType equals the UNIT485 location name are offered,
                // and mUnitType picks the initial entry.
                _list = mLstGroup.Where(n => n.groupType == $"{Const.eUnitLocation.UNIT485}").ToList(); ;

                FuncControl.SpinnerCodeValue(_list, ref cboUnitType,
                                      this, mUnitType, Const.eAlignH.Left);
                // This handler sets the Tags of btnFndValue, btnDecimalPoint and btnSave, which
                // are looked up further down in this method, so it relies on the selection
                // callback arriving after Init returns.
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // 화면 초기 값 설정
                cboGateway.Enabled = false;
                // Gateway and unit type are fixed by the caller; only the unit address can be
                // changed on this screen.
                cboUnitType.Enabled = false;

                // 버튼: 명령어 전송 ============================

                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                


                // 버튼: 파라메타 ============================

                edtDecimalPoint = (Button)FindViewById(Resource.Id.btnHumidityH);
                // Tapping a value button opens its input dialog, and tapping the matching SET
                // button sends that value.
                edtDecimalPoint.Click += EdtDecimalPoint_Click;

                edtFndValue = (Button)FindViewById(Resource.Id.btnHumidityL);
                edtFndValue.Click += EdtFndValue_Click;

                // 버튼: SET ============================

                btnDecimalPoint = (Button)FindViewById(Resource.Id.btnSetHumidityH);
                btnDecimalPoint.Click += BtnDecimalPoint_Click;

                btnFndValue = (Button)FindViewById(Resource.Id.btnSetHumidityL);
                btnFndValue.Click += BtnFndValue_Click;

                
                btnSave = (Button)FindViewById(Resource.Id.btnSave);
                btnSave.Click += BtnSave_Click;
                laySave = (LinearLayout)FindViewById(Resource.Id.laySave);
                laySave.Visibility = ViewStates.Gone;
            }
            catch (Exception ex) 
            {
                // A failure part way through leaves the controls that come after it unwired, and
                // it is only logged.
                FuncLog.LogWrite(ex);
            }
        }

        private async void BtnSave_Click(object sender, EventArgs e)
        {
            await SetSave(sender);
        }
        /// <summary>
        /// Each SET handler sends the text of its paired value button with the default multiplier
        /// of 1.
        /// </summary>
        private async void BtnFndValue_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtFndValue);
        }

        private async void EdtDecimalPoint_Click(object sender, EventArgs e)
        {
            // The bounds 0 to 5 are passed to the dialog and checked again in InputDataDouble.
            await InputDataDouble("소수점 위치", "소수점 위치 값을 입력하세요. [ 0 ~ 5 ]", 0, 5, edtDecimalPoint);
        }

        private async void BtnDecimalPoint_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtDecimalPoint);
        }

        private async void EdtFndValue_Click(object sender, EventArgs e)
        {
            // Allowed range is -99999 to 999999; the message shows the same limits with thousands
            // separators.
            await InputDataDouble("FND Value", "FND Value 값을 입력하세요. [ -99,999 ~ 999,999 ]", -99999, 999999, edtFndValue);
        }


        #endregion


        #region Method

        /// <summary>
        /// Sends only the SAVE command from btnSave.Tag, without writing a value or re-reading the
        /// unit.
        /// </summary>
        private async Task SetSave(object sender)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;

                if (nodeCode is null)
                {
                    FuncLog.ToastShort(this, $"명령어가 등록되지 않았습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();


                // 설정 저장
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address,
                                                       mUnitAddr.ToString(), nodeCode.codeValue, "6",
                                                       nodeCode.codeValue2, "1", 0);
                // Holds the dialog for three seconds after the send returns.
                await Task.Delay(3000);



                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Full write cycle for one setting: send the value, send SAVE, delete the stored rows for
        /// that setting, request a fresh read, then reload the display. sender supplies the command
        /// NodeCode and button supplies the text to send.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                // If btnSave has no Tag this is null, and the SAVE step below throws after the
                // value was already sent; the catch then logs it and dismisses the dialog.
                NodeCode nodeCodeSave = (NodeCode)btnSave.Tag;

                if (nodeCode is null)
                {
                    FuncLog.ToastShort(this, $"명령어가 등록되지 않았습니다.");
                    return;
                }

                // Text is empty when ReadData found no row for the setting and no value has been
                // entered since.
                if (button.Text is null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, $"적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // 컨트롤에 설정된 값 전송
                double pDouble = ExternalMethod.ToDouble(button.Text);
                // Example: text "123" with pMultiple 1 gives pDouble 123, and getUnsigned(123) is
                // sent as a string; no caller passes another multiplier.
                int unValue = FuncMath.getUnsigned(pDouble * pMultiple);
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address,
                                                       mUnitAddr.ToString(), nodeCode.codeValue, "16",
                                                       nodeCode.codeValue2, unValue.ToString(), 0);

                // The send result is not inspected; only this fixed delay separates the value
                // write from the SAVE command.
                await Task.Delay(2000);

                // Flash 메모리에 저장
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address,
                                                       mUnitAddr.ToString(), nodeCodeSave.codeValue, "6",
                                                       nodeCodeSave.codeValue2, "1", 0);

                await Task.Delay(1000);

                // Deletes this unit's stored rows that match codeValue3, then asks the unit for
                // the setting again.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                // When codeValue4 parses above 1, a format template with a {0} placeholder is
                // passed in place of codeValue2, and codeValue4 is passed in both branches.
                // Example: "2" takes the first branch and "1" takes the second.
                if (ExternalMethod.ToInt(nodeCode.codeValue4) > 1)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address,
                                                           mUnitAddr.ToString(), nodeCode.codeValue, "3",
                                                           "0x00 << 24 | {0} << 16", nodeCode.codeValue4);
                }
                else
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address,
                                                           mUnitAddr.ToString(), nodeCode.codeValue, "3",
                                                           nodeCode.codeValue2, nodeCode.codeValue4);
                }

                await Task.Delay(2000);
                // Waits two seconds before reloading the display from whatever rows are stored by
                // then.
                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int _value = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue,
                                                ExternalMethod.ToInt(button.Text));
                               
                
                 if (_value >= minValue && _value <= maxValue)
                 {
                    button.Text = string.Format("{0}", _value);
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
        /// Opens the numeric dialog prefilled with the button's current value and writes the result
        /// back only when it lies inside the bounds, so the button Text is what SetDataDouble later
        /// sends.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double _value = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue,
                                                ExternalMethod.ToDouble(button.Text));


                if (_value >= minValue && _value <= maxValue)
                {
                    // Interpolation drops trailing zeros, so 3.0 becomes "3".
                    button.Text = $"{_value}";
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
        /// Deletes all stored rows for the unit (empty code filter), requests each SETTING code of
        /// the selected unit type 2.5 seconds apart, then reloads the display.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate counts every entry of mListSubGroup at 3 seconds each, including
                // SAVE entries that the loop skips; example: two SETTING codes and one SAVE give 9
                // seconds.
                mProgress.SetMessage($"최대 {(mListSubGroup.Count * 3)}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");          
                foreach (NodeCode nodeCode in mListSubGroup)
                {
                    if (nodeCode.subKey == "SETTING")
                    {
                        // Same branch rule as in SetDataDouble: codeValue4 above 1 sends the
                        // placeholder template instead of codeValue2.
                        if (ExternalMethod.ToInt(nodeCode.codeValue4) > 1)
                        {
                            await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address,
                                                                   mUnitAddr.ToString(), nodeCode.codeValue, "3",
                                                                   "0x00 << 24 | {0} << 16", nodeCode.codeValue4);
                        }
                        else
                        {
                            await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address,
                                                                   mUnitAddr.ToString(), nodeCode.codeValue, "3",
                                                                   nodeCode.codeValue2, nodeCode.codeValue4);
                        }
                        // Only SETTING entries wait here, so the real time is 2.5 seconds per
                        // SETTING code plus the fixed delays below.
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
        /// Rebuilds the displayed values only from rows stored for this gateway and unit address.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                // DB에 저장된 값 조회

                List<NodeUnit485> listUnit485 = await DMLUnit485.GetFindAddrListAsync(
                                 mNodeGateway.mac_address, mUnitAddr);
                // Both fields are cleared first, so a setting without a stored row stays empty and
                // SetDataDouble will not send it.
                edtDecimalPoint.Text = string.Empty;
                edtFndValue.Text = string.Empty;
                string _strValue = string.Empty;
                foreach (NodeUnit485 node485 in listUnit485)
                {
                    _strValue = node485.errDescription;
                    if (node485.errDescription == string.Empty)
                        _strValue = $"{node485.unitValueSigned / 10f}";

                    // Rows are matched by start address; rows with any other address are ignored.
                    switch (node485.unitStartAddress)
                    {
                        case 307:   // 소수점 위치
                            edtDecimalPoint.Text = node485.unitValue.ToString();
                            break;

                        case 308:   // fnd value
                            edtFndValue.Text = node485.unitValue.ToString();
                            break;

                        // Both 308 and 312 write edtFndValue, so when both rows exist the one
                        // later in the list decides the shown value.
                        case 312:   // fnd value ( 2바이트  )
                            edtFndValue.Text = node485.unitValue_2word.ToString();
                            break;
                    }
                                      
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #region Event method


        /// <summary>
        /// event: 네트워크 목록 드롭다운 시 이벤트 처리
        /// </summary>
        private void CboGateway_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            // The cast requires the gateway adapter to hold NodeGateway items.
            try
            {
                // 드롭다운에 선택된 객체 값
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary>
        /// 유닛 주소 목록 드롭다운 시 이벤트 처리
        /// </summary>
        private void CboUnitAddr_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Spinner items are strings; the selected text becomes the address used by all
                // later commands and queries.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 유닛 종류 드롭다운 시 이벤트 처리
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            // Tags are rebuilt from the selected type's codes: SETTING with DIGIT goes to
            // btnFndValue, SETTING with POINT to btnDecimalPoint, and SAVE to btnSave. A later
            // duplicate overwrites an earlier one, and a role with no code keeps its previous Tag.
            try
            {
                // 드롭다운에 선택된 객체 값
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Key must equal the unit type's codeValue and subGroup must be HOLDING.
                mListSubGroup = mListGroup
                    .Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString())
                    .ToList();
                foreach (NodeCode nodeCode in mListSubGroup)
                {
                    switch (nodeCode.subKey)
                    {
                        case "SETTING":// 파라메타
                            switch (nodeCode.subKeyAction)
                            {
                                case "DIGIT":
                                    btnFndValue.Tag = nodeCode;
                                    break;

                                case "POINT":
                                    btnDecimalPoint.Tag = nodeCode;
                                    break;
                            }

                            break;

                        case "SAVE":
                            btnSave.Tag = nodeCode;
                            break;

                    }
                }

                // Once the commands are bound, the stored values for the unit are shown.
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

        #endregion


        #endregion


        #region Event method

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Closes this screen when FuncSystem reports that the app needs a restart.
                if (FuncSystem.IsRestartApp(this))
                    Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }

        /// <summary>
        /// BACK 버튼
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives vibration feedback, then closes this screen.
                FuncSystem.Vibrator(this, 30);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion
    }
}
