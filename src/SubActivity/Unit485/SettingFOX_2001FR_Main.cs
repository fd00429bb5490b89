/*
 * Lets the user view and change four temperature set values of one RS-485 unit reached through a
 * gateway. OnCreate reads the unit name, MAC address, address and type from the intent, then Init
 * fills the three spinners and wires the buttons. Selecting a unit type filters the
 * holding-register code entries and stores one command entry in the Tag of each btnSetting button.
 * Each edtSetting button opens a number dialog and keeps the accepted value as its text. A
 * btnSetting button sends that value scaled by 10, then requests a read-back. ReadData then
 * redraws all four fields from the stored records for the current gateway MAC and mUnitAddr.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using Java.Lang;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingFOX_2001FR_Main", ScreenOrientation = ScreenOrientation.Landscape)]
    public class SettingFOX_2001FR_Main : Android.App.Activity
    {
        #region "변수 정의"
        private List<NodeCode> mListUnitType = new List<NodeCode>(); //단말유형전체목록
        /// <summary>
        /// Code entries of type CTRL_485_TYPE loaded in Init; CboUnitType_ItemSelected narrows them
        /// down into mListSubGroup.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holding entries for the selected unit type; empty until a type is selected, so
        /// BtnReadData_Click then sends nothing and shows a 0-second estimate.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();
        private dProgressDialog mProgress;
        private SwipeRefreshLayout mSwipeRefreshLayout;
        /// <summary>
        /// Replaced by the gateway spinner's selection; its mac_address is used by every command,
        /// delete and lookup below.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();
        private Spinner cboGateway, cboUnitAddr, cboUnitType;
        /// <summary>
        /// Buttons used as value fields: their Text holds the entered or read value, and an empty
        /// Text means there is nothing to send.
        /// </summary>
        private Button btnReadData, edtSetting1, edtSetting2, edtSetting3,edtSetting4;
        /// <summary>
        /// Each Tag holds the NodeCode command for its stage and stays null until a unit type with
        /// a matching SETTING entry is selected.
        /// </summary>
        private Button btnSetting1, btnSetting2, btnSetting3,btnSetting4;
        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        private string mUnitType = string.Empty;
        /// <summary>
        /// Numeric unit address, first parsed from the "unit_id" extra and later replaced by the
        /// address spinner's selection.
        /// </summary>
        private int mUnitAddr = 0;
        protected ImageView mMenuLeft, mMenuRight;
        protected TextView mTxtTitle;
        #endregion
        #region "액비티비 이벤트"
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                this.SetContentView(Resource.Layout.layout_peltelin_setFOX_FR);
                this.mProgress = new dProgressDialog(this);
                this.mProgress.OnMyBackPressed += new System.EventHandler(MProgress_OnMyBackPressed);
                this.mProgress.SetMessage("잠시만 기다려 주세요.");
                TextView txtTitle = (TextView)this.FindViewById(Resource.Id.txtTitle);
                // A missing extras bundle throws here and is only printed, so the fields keep
                // their empty or zero defaults and setup still continues.
                try
                {
                    this.mUnitName = Intent.Extras.GetString("unit_name");
                    this.mMacAddress = Intent.Extras.GetString("mac_address");
                    this.mUnitAddress = Intent.Extras.GetString("unit_id");
                    this.mUnitAddr = ExternalMethod.ToInt(this.mUnitAddress);
                    this.mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                this.mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                // Pull-to-refresh only reloads stored values through ReadData; it sends no command
                // to the unit.
                this.mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                this.mMenuLeft = (ImageView)this.FindViewById(Resource.Id.ivTopLeft);
                this.mMenuRight = (ImageView)this.FindViewById(Resource.Id.ivTopRight);
                this.mTxtTitle = (TextView)this.FindViewById(Resource.Id.txtTitle);

                this.mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_keyboard_backspace_white_36dp);
                this.mMenuRight.SetBackgroundResource(Resource.Drawable.ic_settings_white_36dp);
                this.mTxtTitle.Text = string.Format("설정 - {0}", this.mUnitName);
                this.mMenuLeft.Click += BtnMenuLeft_Click;

                // Runs last because it preselects the spinners from mMacAddress, mUnitAddr and
                // mUnitType read above.
                this.Init();
            }
            catch (System.Exception exception)
            {
                FuncLog.LogWrite(exception, null);
            }
        }

        /// <summary>
        /// Shows the progress dialog, reloads the fields, stops the refresh indicator and keeps the
        /// dialog up for one more second.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                this.mProgress.SetMessage("잠시만 기다려 주세요.");
                this.mProgress.Show();

                await ReadData();

                this.mSwipeRefreshLayout.Refreshing = false;
                await Task.Delay(1000);
                this.mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                // Dismisses the dialog on failure so it does not stay on screen; the exception is
                // not logged here.
                this.mProgress.Dismiss();
            }
        }


        private void Init()
        {
            try
            {
                this.mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only CTRL_485_TYPE entries are kept; they are filtered again per unit type when
                // a type is selected.
                this.mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                this.cboGateway = (Spinner)this.FindViewById(Resource.Id.cboMac);
                // Preselects the gateway matching mMacAddress; its ItemSelected handler copies the
                // selection into mNodeGateway.
                FuncControl.SpinnerGatewayList(ref this.cboGateway, this, false, this.mMacAddress); //♣게이트웨이 목록
                this.cboGateway.ItemSelected += (sender, e) => CboGateway_ItemSelected(sender, e);

                this.cboUnitAddr = (Spinner)this.FindViewById(Resource.Id.cboUnitAddr);
                // Passes mUnitAddr - 1 together with the bounds 1 and 254, so an address of 5 is
                // passed as 4; CboUnitAddr_ItemSelected later parses the selected text back into
                // mUnitAddr.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, this.mUnitAddr - 1, 1, 254); //↑↑↑ 단말주소
                this.cboUnitAddr.ItemSelected += (sender, e) => CboUnitAddr_ItemSelected(sender, e);

                this.cboUnitType = (Spinner)this.FindViewById(Resource.Id.cboUnitType);
                List<NodeCode> listAll = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only unit types whose groupType is UNIT485 are offered, with mUnitType
                // preselected.
                List<NodeCode> listFind = listAll.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(listFind, ref this.cboUnitType, this, this.mUnitType, Const.eAlignH.Left); //↑↑↑ 제품 유형
                // Android spinners normally raise ItemSelected for their initial selection, which
                // is how the setting buttons get tagged and the first ReadData runs even though
                // this spinner is disabled just below.
                this.cboUnitType.ItemSelected += (sender, e) => CboUnitType_ItemSelected(sender, e);



                // All three spinners are locked, so commands always target the gateway, address
                // and type chosen at start.
                this.cboGateway.Enabled = false; //★설정명령어 전송불가
                this.cboUnitType.Enabled = false;
                this.cboUnitAddr.Enabled = false;

                this.btnReadData = (Button)this.FindViewById(Resource.Id.btnReadData);
                this.btnReadData.Click += BtnReadData_Click;

                this.edtSetting1 = (Button)this.FindViewById(Resource.Id.edtSetting1);
                this.edtSetting1.Click += EdtSetting1_Click;
                this.edtSetting2 = (Button)this.FindViewById(Resource.Id.edtSetting2);
                this.edtSetting2.Click += EdtSetting2_Click;
                this.edtSetting3 = (Button)this.FindViewById(Resource.Id.edtSetting3);
                this.edtSetting3.Click += EdtSetting3_Click;
                this.edtSetting4 = (Button)this.FindViewById(Resource.Id.edtSetting4);
                this.edtSetting4.Click += EdtSetting4_Click;

              
                this.btnSetting1 = (Button)this.FindViewById(Resource.Id.btnSetting1);
                this.btnSetting1.Click += BtnSetting1_Click;
                this.btnSetting2 = (Button)this.FindViewById(Resource.Id.btnSetting2);
                this.btnSetting2.Click += BtnSetting2_Click;
                this.btnSetting3 = (Button)this.FindViewById(Resource.Id.btnSetting3);
                this.btnSetting3.Click += BtnSetting3_Click;
                this.btnSetting4 = (Button)this.FindViewById(Resource.Id.btnSetting4);
                this.btnSetting4.Click += BtnSetting4_Click;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Each btnSetting button sends the value shown on its paired edtSetting button with a
        /// multiplier of 10.
        /// </summary>
        private async void BtnSetting4_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, this.edtSetting4,10);
        }

        private async void BtnSetting3_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, this.edtSetting3,10);
        }

        private async void BtnSetting2_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, this.edtSetting2,10);
        }

        private async void BtnSetting1_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, this.edtSetting1,10);
        }

        /// <summary>
        /// Each edtSetting button opens a decimal dialog bounded to -55 to 99.9 and writes the
        /// accepted value onto itself.
        /// </summary>
        private async void EdtSetting4_Click(object sender, EventArgs e)
        {
            await InputDataDouble("4단 온도 설정", "4단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, this.edtSetting4);
        }

        private async void EdtSetting3_Click(object sender, EventArgs e)
        {
            await InputDataDouble("3단 온도 설정", "3단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, this.edtSetting3);
        }

        private async void EdtSetting2_Click(object sender, EventArgs e)
        {
            await InputDataDouble("2단 온도 설정", "2단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, this.edtSetting2);
        }

        private async void EdtSetting1_Click(object sender, EventArgs e)
        {
            await InputDataDouble("1단 온도 설정", "1단에 설정할 온도의 값을 입력하세요. [ -55.0 ~ 99.9℃ ]", -55, 99.9, this.edtSetting1);
        }

        /// <summary>
        /// Write, then read-back sequence. For example, the text "25.5" becomes 25.5 × 10 = 255
        /// before FuncMath.getUnsigned, and that result is sent as text. The stored record is
        /// deleted and re-requested so that ReadData shows the value the unit reports, not the
        /// typed one.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // The command entry comes from the pressed button's Tag, set in
                // CboUnitType_ItemSelected; without it nothing is sent.
                NodeCode nodeInfo = (NodeCode)((Button)sender).Tag;
                if (nodeInfo == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // Guards against an empty field, which ReadData leaves when no record was found or
                // when no value was entered.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                this.mProgress.SetMessage("잠시만 기다려 주세요.");
                this.mProgress.Show();

                double dValue = ExternalMethod.ToDouble(button.Text);
                int iValue = FuncMath.getUnsigned((dValue * pMultiple));

                // Write call: codeValue, the code "6" and codeValue2 identify the target, and the
                // scaled integer is the payload.
                await FuncCommand.CommandControlHoldingAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(),
                    nodeInfo.codeValue, "6", nodeInfo.codeValue2, iValue.ToString());
                // Waits 3 s after the write before touching the stored record.
                await Task.Delay(3000);  //▣ 명령어 적용

                // Removes the stored record keyed by codeValue3, so a stale value cannot be shown
                // if the read-back does not arrive.
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeInfo.codeValue3); //기존 설정값 삭제

                // Read-back call using the code "3" for the same codeValue and codeValue2.
                await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(),
                    nodeInfo.codeValue, "3", nodeInfo.codeValue2, "1"); //변경된 설정값 다시 읽어들임
                await Task.Delay(2000);  //▣ 명령어 적용


                // Any record still missing after the 2 s wait leaves its field blank, because
                // ReadData clears all four fields first.
                await ReadData();

                this.mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                this.mProgress.Dismiss();
            }
        }
        /// <summary>
        /// Integer counterpart of InputDataDouble, with the same range check and toast.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int iV = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));
                // A value outside the range leaves the button text unchanged and only shows the
                // allowed range.
                if (iV >= minValue && iV <= maxValue)
                {
                    button.Text = string.Format("{0}", iV);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double iV = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));
                if (iV >= minValue && iV <= maxValue)
                {
                    // The accepted value is stored with default formatting, so 25.5 is shown as
                    // "25.5" and later parsed again by SetDataDouble.
                    button.Text = string.Format("{0}", iV);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("[ {0} ~ {1} ] 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Re-reads every SETTING entry from the unit, then redraws the fields. The message
        /// estimates 3 s per entry in mListSubGroup, counting entries of any subKey, so 4 entries
        /// show a 12-second maximum.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                this.mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                this.mProgress.Show();

                // Called with an empty key, unlike SetDataDouble, which passes one entry's
                // codeValue3, before the whole set is requested again.
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), ""); //기존 값 검색 데이타 지우기
                foreach (var item in mListSubGroup)
                {
                    if(item.subKey == "SETTING")
                    {
                        await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(),
                                item.codeValue, "3", item.codeValue2, "1");
                        // Each request is followed by a 2.5 s wait, so four SETTING entries take
                        // at least 10 s before ReadData runs.
                        await Task.Delay(2500);
                    }
                }

                await Task.Delay(1000);
                await ReadData();  //▣ 명령어 적용
                await Task.Delay(1000);

                this.mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                this.mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Loads the stored records for the gateway MAC and mUnitAddr, then maps unitStartAddress 0
        /// to 3 onto the four fields and ignores any other address. A record with an errDescription
        /// shows that text. Otherwise the field shows unitValueSigned divided by 10, so 255 gives
        /// "25.5" and -123 gives "-12.3".
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                var items = await DMLUnit485.GetFindAddrListAsync(this.mNodeGateway.mac_address, this.mUnitAddr);

                // Fields are cleared first, so an address with no record shows blank instead of
                // the previous value.
                this.edtSetting1.Text = string.Empty;
                this.edtSetting2.Text = string.Empty;
                this.edtSetting3.Text = string.Empty;
                this.edtSetting4.Text = string.Empty;

                string sValue = string.Empty;
                foreach (var item in items)
                {
                    sValue = item.errDescription;
                    if (item.errDescription == string.Empty)
                    {
                        sValue = $"{item.unitValueSigned / 10f}";
                    }

                    switch (item.unitStartAddress)
                    {
                        case 0:
                            this.edtSetting1.Text = sValue;
                            break;
                        case 1:
                            this.edtSetting2.Text = sValue;
                            break;
                        case 2:
                            this.edtSetting3.Text = sValue;
                            break;
                        case 3:
                            this.edtSetting4.Text = sValue;
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void CboGateway_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {

            try
            {
                // The gateway spinner's items are NodeGateway objects, so the selection can be
                // cast directly.
                this.mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

        }

        private void CboUnitAddr_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {

                // Parses the selected address text with FuncMath.Vali; every later command and
                // lookup uses this value.
                this.mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }
        private async void CboUnitType_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                this.mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                // Keeps only HOLDING entries whose Key equals the selected type's codeValue.
                this.mListSubGroup = this.mListGroup.Where(i => i.Key == this.mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();
                foreach (var item in this.mListSubGroup)
                {
                    string sKey = item.subKey;
                    switch (sKey)
                    {
                        case "SETTING":
                            // subKeyAction "1" to "4" decides which btnSetting gets this entry;
                            // other values and non-SETTING entries are not attached to any button.
                            switch (item.subKeyAction)
                            {
                                case "1":
                                    this.btnSetting1.Tag = item;
                                    break;
                                case "2":
                                    this.btnSetting2.Tag = item;
                                    break;
                                case "3":
                                    this.btnSetting3.Tag = item;
                                    break;
                                case "4":
                                    this.btnSetting4.Tag = item;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;

                    }

                }

                // Reloads the fields so they match the newly selected type's context.
                await ReadData();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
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
                // Closes this screen when FuncSystem.IsRestartApp returns true on resume.
                if (FuncSystem.IsRestartApp(this) == true)
                {
                    this.Finish();
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a 30-unit vibration as feedback before closing the screen.
                FuncSystem.Vibrator(this, 30);
                this.Finish();

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        #endregion
    }
}
