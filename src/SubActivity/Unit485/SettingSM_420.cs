/*
 * Shows a settings screen for one unit at a given address behind a gateway, using the extras it
 * was started with. Current range, voltage spec, 4-20mA minimum, maximum and decimal places each
 * have a value button and an apply button. Editing a value only changes the value button's text or
 * Tag. Pressing apply writes that value to the unit, clears the stored entry, asks for a read-back
 * and then calls ReadData to repaint the values. Every command and read uses the shared
 * mNodeGateway.mac_address and mUnitAddr, which come from the spinners. The apply buttons only
 * work after CboUnitType_ItemSelected has stored their command codes in their Tags.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingSM_420", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingSM_420 : Activity
    {
        /// <summary>
        /// Shared progress dialog for every slow sequence. Each sequence shows it first and
        /// dismisses it both on success and in its catch block, so a failure never leaves it on
        /// screen.
        /// </summary>
        dProgressDialog mProgress;
        AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout mSwipeRefreshLayout;
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Every code-group entry whose codeType is CTRL_485_TYPE, loaded once in Init.
        /// CboUnitType_ItemSelected narrows it to the selected unit type.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holding entries for the selected unit type. It stays empty until the type spinner fires.
        /// BtnReadData_Click uses its count for the time estimate and sends one request for each
        /// entry.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        private LinearLayout layAddr;

        private Spinner cboGateway;
        private Spinner cboUnitAddr;
        private Spinner cboUnitType;
        private Button btnReadData;

        /// <summary>
        /// Value buttons. Their Text is what SetDataDouble sends, and ReadData overwrites it.
        /// edtDC420Decimal also keeps the chosen NodeCode in its Tag for SetDataSetting.
        /// </summary>
        private Button edtDC420Min;
        private Button edtDC420Max;
        private Button edtDC420Decimal;

        private Button edtCurrentRange;
        private Button edtVoltageSpec;

        /// <summary>
        /// Apply buttons. Each Tag holds the command NodeCode assigned by subKeyAction, and its
        /// codeValue, codeValue2 and codeValue3 feed the command calls.
        /// </summary>
        private Button btnDC420Min;
        private Button btnDC420Max;
        private Button btnDC420Decimal;
        private Button btnCurrentRange;
        private Button btnVoltageSpec;

        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        private string mUnitType = string.Empty;

        ImageView mMenuLeft, mMenuRight;
        TextView mTxtTitle;

        /// <summary>
        /// Replaced by the gateway spinner's selected item. Its mac_address keys every command,
        /// delete and read on this screen.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();
        NodeCode mNodeDCA420Decimal = new NodeCode();


        //---------------------------------------------------------------------------
        // 설정하려는 유닛의 주소
        int mUnitAddr = 0;

        /// <summary>
        /// Builds the screen in a fixed order: layout, progress dialog, intent extras, header, then
        /// Init. Init needs mMacAddress, mUnitAddr and mUnitType to be read first so it can
        /// preselect the spinners.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.subSettingSM_420);

                mProgress = new Control.dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage(Funcs.M0002005);//잠시만 기다려 주세요.

                TextView txtTitle = (TextView)FindViewById(Resource.Id.txtTitle);

                // Failures reading the extras are only printed. Any field not yet read keeps its
                // default (empty string, or 0 for the address), and the screen still gets built.
                try
                {
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    // The numeric form of unit_id. It preselects the address spinner and is the
                    // address used for every command until the user picks another.
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = (AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)FindViewById(Resource.Id.swipe_container);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;


                mMenuLeft = FindViewById<ImageView>(Resource.Id.imgMenuleft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.imgMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.action_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.action_refresh);
                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                // Only the back icon gets a handler. Re-reading goes through the swipe gesture,
                // handled in MSwipeRefreshLayout_Refresh.
                mMenuLeft.Click += BtnMenuLeft_Click;

                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// A swipe only re-reads the stored values through ReadData and sends nothing to the unit.
        /// The swipe indicator stops right after the read, and the progress dialog stays up one
        /// more second.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage(Funcs.M0002005);
                mProgress.Show();

                await ReadData();

                this.mSwipeRefreshLayout.Refreshing = false;

                await Task.Delay(1000);

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                mProgress.Dismiss();
            }
            
        }

        /// <summary>
        /// Loads the code lists, fills the three spinners and attaches every click handler. The
        /// spinner ItemSelected handlers then set the gateway, the address and the apply-button
        /// command Tags.
        /// </summary>
        private void Init()
        {
            try
            {
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnit485);
                // The address list gets bounds 1 and 254 and mUnitAddr - 1 as the preselection
                // argument. For unit_id "5" that argument is 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);

                List<NodeCode> unitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only unit types whose groupType is UNIT485 are offered. mUnitType chooses the
                // preselected entry.
                List<NodeCode> dataTypeList = unitType.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(dataTypeList, ref cboUnitType, this, mUnitType, Const.eAlignH.Left);

                // This handler assigns the apply-button Tags and performs the first ReadData.
                // Until it has run for the preselected type, both apply paths stop at the "command
                // not registered" toast.
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type stay fixed to the values the screen was opened with. Only
                // the address spinner stays editable.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                edtCurrentRange = (Button)FindViewById(Resource.Id.edtCurrentRange);
                edtCurrentRange.Click += EdtCurrentRange_Click;

                edtVoltageSpec = (Button)FindViewById(Resource.Id.edtVoltageSpec);
                edtVoltageSpec.Click += EdtVoltageSpec_Click;

                edtDC420Min = (Button)FindViewById(Resource.Id.edtDC420Min);
                edtDC420Min.Click += EdtDC420Min_Click;

                edtDC420Max = (Button)FindViewById(Resource.Id.edtDC420Max);
                edtDC420Max.Click += EdtDC420Max_Click;

                edtDC420Decimal = (Button)FindViewById(Resource.Id.edtDC420Decimal);
                edtDC420Decimal.Click += EdtDC420Decimal_Click;

                btnCurrentRange = (Button)FindViewById(Resource.Id.btnCurrentRange);
                btnCurrentRange.Click += BtnCurrentRange_Click;

                btnVoltageSpec = (Button)FindViewById(Resource.Id.btnVoltageSpec);
                btnVoltageSpec.Click += BtnVoltageSpec_Click;

                btnDC420Min = (Button)FindViewById(Resource.Id.btnDC420Min);
                btnDC420Min.Click += BtnDC420Min_Click;

                btnDC420Max = (Button)FindViewById(Resource.Id.btnDC420Max);
                btnDC420Max.Click += BtnDC420Max_Click;

                btnDC420Decimal = (Button)FindViewById(Resource.Id.btnDC420Decimal);
                btnDC420Decimal.Click += BtnDC420Decimal_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Decimal places are applied from the selected list item's code, while the other apply
        /// buttons send the parsed button text.
        /// </summary>
        private async void BtnDC420Decimal_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtDC420Decimal);
        }

        /// <summary>
        /// Calls SetDataDouble with the default multiplier of 1, so the typed number is passed to
        /// FuncMath.getUnsigned unscaled.
        /// </summary>
        private async void BtnDC420Max_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtDC420Max);
        }

        private async void BtnDC420Min_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtDC420Min);
        }

        private async void BtnVoltageSpec_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtVoltageSpec);
        }

        /// <summary>
        /// Opens a numeric dialog limited to 1 to 500. The value is only shown and is not sent
        /// until BtnCurrentRange_Click.
        /// </summary>
        private async void EdtCurrentRange_Click(object sender, EventArgs e)
        {
            string title = "DC 전류 센서";
            string message = "센서의 측정 전류(A) 사양을 입력하세요. [ 1 ~ 500Ａ ]";

            await InputDataDouble(title, message, 1, 500, edtCurrentRange);
        }

        private async void BtnCurrentRange_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtCurrentRange);
        }

        /// <summary>
        /// Offers the SETTING codes with key SM_420 and subgroup DCA4_20_DECIMAL. The current Tag's
        /// codeValue preselects the dialog, and the result goes into both Text and Tag.
        /// </summary>
        private async void EdtDC420Decimal_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> list = new List<NodeCode>();

                list = BeanFactory.Info.listCodeGroup.Where(i => (i.codeType == Const.eCodeType.SETTING.ToString() &&
                i.Key == Const.eUnitType.SM_420.ToString() && i.subGroup == Const.eSettingHoldingMode.DCA4_20_DECIMAL.ToString())).ToList();
              
                // When no choice has been made or read yet, an empty NodeCode stands in, so the
                // dialog opens with that node's default codeValue.
                NodeCode nodeCode = (NodeCode)edtDC420Decimal.Tag ?? new NodeCode();
                string title = "소수 자릿수";
                string message = "소수 자릿수를 선택하세요.";
                NodeCode selectNode = await FuncWidgets.AlertListNodeCodeAsync(this, title, message,
                    list, nodeCode.codeValue);

                edtDC420Decimal.Text = selectNode.Description;
                edtDC420Decimal.Tag = (Java.Lang.Object)selectNode;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private async void EdtDC420Max_Click(object sender, EventArgs e)
        {
            string title = "4-20mA 최대 값";
            string message = "4-20mA의 최대 값을 입력하세요. [ -99 ~ 30000]";

            await InputDataDouble(title, message, -99, 30000, edtDC420Max);
        }

        private async void EdtDC420Min_Click(object sender, EventArgs e)
        {
            string title = "4-20mA 최소 값";
            string message = "4-20mA의 최소 값을 입력하세요. [ -99 ~ 30000 ]";

            await InputDataDouble(title, message, -99, 30000, edtDC420Min);
        }

        private async void EdtVoltageSpec_Click(object sender, EventArgs e)
        {
            string title = "DC 전류 센서";
            string message = "센서의 출력 전압(㎷) 사양을 입력하세요. [ 1 ~ 250mV ]";

            await InputDataDouble(title, message, 1, 250, edtVoltageSpec);
        }


        //---------------------------------------------------
        // Control
        //---------------------------------------------------
        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;

                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode btnNodeCode = (NodeCode)button.Tag;

                if (btnNodeCode == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage(Funcs.M0002005);
                mProgress.Show();

                // The chosen list item's codeValue is the number sent. For example, an item whose
                // codeValue is "2" sends 2.
                int sendValue = ExternalMethod.ToInt(btnNodeCode.codeValue);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                nodeCode.codeValue, "6", nodeCode.codeValue2, sendValue.ToString(), 0, null);

                // Waits 3 s after the write before touching stored data. It then deletes this
                // register's stored entry (selected by codeValue3) and requests a fresh read.
                // After another 2 s, ReadData can pick up the new value instead of the one stored
                // before the write.
                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);

                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                nodeCode.codeValue, "3", nodeCode.codeValue2, "1", 0, null);

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Same write, clear, read-back and reread sequence as SetDataSetting, except the value
        /// comes from the button text. The text is parsed as a double, multiplied by pMultiple and
        /// passed through FuncMath.getUnsigned, so "12.5" with the default 1 gives
        /// getUnsigned(12.5).
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;

                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // An empty text means nothing has been entered or read yet, so nothing is sent.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage(Funcs.M0002005);
                mProgress.Show();

                double dValue = ExternalMethod.ToDouble(button.Text);
                int sendValue = FuncMath.getUnsigned(dValue * pMultiple);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                nodeCode.codeValue, "6", nodeCode.codeValue2, sendValue.ToString(), 0, null);

                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);

                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                nodeCode.codeValue, "3", nodeCode.codeValue2, "1", 0, null);

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Integer variant of InputDataDouble. The current text is the dialog's starting value, and
        /// an out-of-range result leaves the text unchanged and shows a toast.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int inputValue = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue,
                ExternalMethod.ToInt(button.Text));

                if (inputValue >= minValue && inputValue <= maxValue)
                {
                    button.Text = string.Format("{0}", inputValue);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Only updates the button text, and only when the dialog result lies within minValue and
        /// maxValue inclusive. For example, 600 with limits 1 to 500 keeps the old text and shows a
        /// toast naming the range.
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                double inputValue = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue,
                ExternalMethod.ToDouble(button.Text));

                if (inputValue >= minValue && inputValue <= maxValue)
                {
                    button.Text = string.Format("{0}", inputValue);
                }
                else
                {
                    FuncLog.ToastLong(this, string.Format("[ {0} ~ {1} ] 까지만 입력이 가능합니다.", minValue, maxValue));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Re-reads every holding register of the selected unit type. It clears the stored entries
        /// through GetFindAddrDeleteAsync, then sends one read request per mListSubGroup entry, 2.5
        /// s apart. After a further second it runs ReadData.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is 3 seconds per entry, so 5 entries show 15. Their actual waits
                // add up to 5 × 2.5 + 2 = 14.5 s, plus the call times.
                mProgress.SetMessage(string.Format(Funcs.M0002010, mListSubGroup.Count * 3));// 최대 {0}초까지 시간이 소요 됩니다.
                mProgress.Show();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                foreach (NodeCode nodeUnit in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(),
                    nodeUnit.codeValue, "3", nodeUnit.codeValue2, "1", 0, null);

                    await Task.Delay(2500);
                }

                await Task.Delay(1000);

                await ReadData();

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Repaints the value buttons from the stored entries for the current gateway and address,
        /// matching each entry by unitStartAddress. Only current range and voltage spec are blanked
        /// first. Min, max and decimal keep their previous text when no entry for them is present.
        /// Entries with other start addresses are ignored, and when two share one, the later one
        /// wins.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                var listData = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                edtCurrentRange.Text = string.Empty;
                edtVoltageSpec.Text = string.Empty;

                string value = string.Empty;

                foreach (NodeUnit485 nodeUnit in listData)
                {
                    // The value variable is computed from unitValueSigned / 10 but is never used
                    // below. Each field shows the register value itself or errDescription instead.
                    value = nodeUnit.errDescription;

                    if (nodeUnit.errDescription == string.Empty)
                    {
                        value = string.Format("{0}", nodeUnit.unitValueSigned / 10f);
                    }

                    switch (nodeUnit.unitStartAddress)
                    {
                        case 1:
                            // Min and max show unitValueSigned, so negative settings down to -99
                            // keep their sign. Current range and voltage spec show unitValue. Only
                            // register 7 replaces the number with errDescription.
                            edtDC420Min.Text = nodeUnit.unitValueSigned.ToString();
                            break;
                        case 2:
                            edtDC420Max.Text = nodeUnit.unitValueSigned.ToString();
                            break;
                        case 7:
                            if (nodeUnit.errDescription != "")
                            {
                                edtDC420Decimal.Text = nodeUnit.errDescription;
                            }
                            else
                            {
                                List<NodeCode> list = new List<NodeCode>();

                                list = BeanFactory.Info.listCodeGroup.Where(i => (i.codeType == Const.eCodeType.SETTING.ToString() &&
                                i.Key == Const.eUnitType.SM_420.ToString() && i.subGroup == Const.eSettingHoldingMode.DCA4_20_DECIMAL.ToString())).ToList();

                                foreach (NodeCode nodeCode in list)
                                {
                                    // The stored register value is matched against the list item's
                                    // codeValue as a string. When no item matches, the decimal
                                    // text and Tag keep what they held.
                                    if (nodeCode.codeValue == nodeUnit.unitValue.ToString())
                                    {
                                        edtDC420Decimal.Text = nodeCode.Description;
                                        edtDC420Decimal.Tag = (Java.Lang.Object)nodeCode;
                                        break;
                                    }
                                }
                            }
                            break;
                        case 3:
                            edtCurrentRange.Text = nodeUnit.unitValue.ToString();
                            break;
                        case 4:
                            edtVoltageSpec.Text = nodeUnit.unitValue.ToString();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        //--------------------------------------
        //Event Handler
        //--------------------------------------
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (NodeGateway)cboGateway.SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Changes the address used by later commands and reads. It does not trigger a read
                // by itself.
                mUnitAddr = FuncMath.Vali((string)cboUnitAddr.SelectedItem);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Selecting a unit type rebuilds mListSubGroup from mListGroup, keeping entries whose Key
        /// equals the type's codeValue and whose subGroup is HOLDING. It then gives each apply
        /// button the entry whose subKey is CORRECTION and whose subKeyAction matches, and finally
        /// reads the stored values.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)cboUnitType.SelectedItem;
                mListSubGroup = mListGroup.Where(i => (i.Key == mNodeUnitType.codeValue &&
                i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString())).ToList();

                foreach (NodeCode nodeCode in mListSubGroup)
                {
                    // Entries with any other subKey or subKeyAction are skipped. A button whose
                    // action is missing keeps its old Tag, which is null on first selection. If an
                    // action appears twice, the later entry wins.
                    switch (nodeCode.subKey)
                    {
                        case "CORRECTION":
                            switch (nodeCode.subKeyAction)
                            {
                                case "DCA":
                                    btnCurrentRange.Tag = (Java.Lang.Object)nodeCode;
                                    break;
                                case "DCA_MV":
                                    btnVoltageSpec.Tag = (Java.Lang.Object)nodeCode;
                                    break;
                                case "DCA4_20_MIN":
                                    btnDC420Min.Tag = (Java.Lang.Object)nodeCode;
                                    break;
                                case "DCA4_20_MAX":
                                    btnDC420Max.Tag = (Java.Lang.Object)nodeCode;
                                    break;
                                case "DCA4_20_DECIMAL":
                                    btnDC420Decimal.Tag = (Java.Lang.Object)nodeCode;
                                    break;

                            }

                            break;
                    }
                }
                await ReadData();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Back presses on the progress dialog are received here but nothing is done, so a running
        /// sequence keeps going until it dismisses the dialog.
        /// </summary>
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Closes this screen when FuncSystem.IsRestartApp reports true, so it is not shown again
        /// on resume.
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
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Gives a 30-unit vibration as feedback, then closes the screen.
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
                FuncLog.LogWrite(ex, null);
            }
        }
    }
}
