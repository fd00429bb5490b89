/*
 * Shows and changes two settings of one RS-485 unit, its communication address and its soil type,
 * through the gateway it is attached to. OnCreate reads the unit's name, gateway MAC, address and
 * type from the intent extras, and Init fills the spinners and wires the buttons. Android spinners
 * report their first selection through ItemSelected, and that is how mNodeGateway, mUnitAddr and
 * the command tags on btnAddr and btnSoilType get set. Each write sends a command, waits, deletes
 * the stored readings, asks for a fresh read and then calls ReadData. Every command and query is
 * addressed by mNodeGateway.mac_address and mUnitAddr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;

using File = Java.IO.File;
using Stream = System.IO.Stream;
using Path = System.IO.Path;

using PelteLin.Models;
using PelteLin.Control;

using PelteLin.Common;
using PelteLin.REST;

using AndroidX.SwipeRefreshLayout.Widget;

using static Android.Provider.Settings;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingEC10_SOIL_C", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingEC10_SOIL_C : Activity
    {
        #region MethodClass Parameter
        /// <summary>
        /// Modal progress dialog shown around every gateway round trip; each method that shows it
        /// also dismisses it in its catch block.
        /// </summary>
        private dProgressDialog mProgress;
        /// <summary>
        /// Pulling down runs MSwipeRefreshLayout_Refresh, which only re-reads stored values and
        /// sends no new read commands to the unit.
        /// </summary>
        private SwipeRefreshLayout mSwipeRefreshLayout;
        #endregion

        #region Widget Control
        private LinearLayout layAddr;

        private Spinner cboGateway;
        private Spinner cboUnitAddr;
        private Spinner cboUnitType;
        private Button btnReadData;
        /// <summary>
        /// Buttons used as value fields: edtAddr keeps the address to write in its Text, and
        /// edtSoilType keeps the chosen soil-type NodeCode in its Tag.
        /// </summary>
        private Button edtAddr;
        private Button edtSoilType;
        /// <summary>
        /// These carry in their Tag the command NodeCode assigned in CboUnitType_ItemSelected; a
        /// null Tag means the unit type has no such command, so a write only shows a toast.
        /// </summary>
        private Button btnAddr;
        private Button btnSoilType;
        #endregion

        #region Top Menu Control
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;
        #endregion

        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// mListGroup holds every CTRL_485_TYPE code; CboUnitType_ItemSelected filters it into
        /// mListSubGroup, the holding registers that BtnReadData_Click requests and counts for its
        /// wait message.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Replaced by the gateway spinner's selection; its mac_address targets every command and
        /// every stored-value query.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();
        private NodeCode nodeCodeReqeust = new NodeCode();

        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        /// <summary>
        /// Address parsed from the unit_id extra; it preselects cboUnitAddr and is then overwritten
        /// whenever that spinner reports a selection.
        /// </summary>
        private int mUnitAddr = 0;
        private string mUnitType = string.Empty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // The layout must be set first, because every FindViewById below and in Init looks
                // up views in it.
                SetContentView(Resource.Layout.SettingEC10_SOIL_C);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                var titleText = FindViewById<TextView>(Resource.Id.titleText);
                try
                {
                    // The extras are read in their own try, so a failure is only logged and the
                    // screen is still built with whatever fields were already set.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = mUnitAddress.ToInt();
                    mUnitType = Intent.Extras.GetString("unit_type");
                }
                catch (Exception e1) { Console.WriteLine(e1.StackTrace); }

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_container);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                //상단 메뉴
                mMenuLeft = FindViewById<ImageView>(Resource.Id.btnLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btnRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.titleText);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.icon_back_press);
                mMenuRight.SetBackgroundResource(Resource.Drawable.icon_setting);
                mTxtTitle.Text = $"설정 - {mUnitName}";
                mMenuLeft.Click += BtnMenuLeft_Click;

                // Runs last, after the dialog and top menu exist, because its spinner handlers can
                // call ReadData and show the dialog.
                Init();
            }
            catch (Exception e) { FuncLog.LogWrite(e); }
        }

        /// <summary>
        /// A pull-to-refresh only queries values already stored for this unit; the spinner
        /// indicator is cleared right after the query and the dialog stays up one more second.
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
                /// 단위 장치 타입 리스트 조회
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Keeps all 485 control codes here; the per-type filtering waits until the unit
                // type spinner reports its selection.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // The gateway list preselects the entry matching the MAC passed in, so commands go
                // to the gateway this unit was opened from.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cbo485UnitAddr);
                // The spinner offers 1 to 255 and the initial index is zero-based, so a unit_id of
                // 7 preselects index 6.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 255);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = FindViewById<Spinner>(Resource.Id.cbo485UnitType);
                var unitTypeCodes = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only unit types grouped as UNIT485 are offered, and mUnitType from the intent
                // picks the initial one.
                var unit485TypeCodes = unitTypeCodes.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(unit485TypeCodes, ref cboUnitType, this, mUnitType, Const.eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                btnReadData = FindViewById<Button>(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                btnAddr = FindViewById<Button>(Resource.Id.btnAddr);
                btnAddr.Click += BtnAddr_Click;

                btnSoilType = FindViewById<Button>(Resource.Id.btnSoilType);
                btnSoilType.Click += BtnSoilType_Click;

                edtAddr = FindViewById<Button>(Resource.Id.edtAddr);
                edtAddr.Click += EdtAddr_Click;

                edtSoilType = FindViewById<Button>(Resource.Id.edtSoilType);
                edtSoilType.Click += EdtSoilType_Click;

                // Gateway and unit type stay fixed to the values passed in; only the address
                // spinner can be changed by hand.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;
            }
            catch (Exception e) { FuncLog.LogWrite(e); }
        }

        /// <summary>
        /// Writes the soil type held in edtSoilType.Tag using the command tagged on btnSoilType.
        /// </summary>
        private async void BtnSoilType_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtSoilType);
        }

        /// <summary>
        /// Writes the number typed into edtAddr as the unit's new address, using the command tagged
        /// on btnAddr.
        /// </summary>
        private async void BtnAddr_Click(object sender, EventArgs e)
        {
            await SetDataDouble(sender, edtAddr);
        }

        private async void EdtAddr_Click(object sender, EventArgs e)
        {
            // Limits entry to 1 to 255; out-of-range input leaves edtAddr unchanged.
            await InputData("통신 주소", $"통신 주소를 변경 합니다. [ 1 ~ 255 ]", 1, 255, edtAddr);
        }

        /// <summary>
        /// Offers the SOIL_TYPE settings defined for EC10_SOIL_C and stores the choice in both Text
        /// and Tag, so SetDataSetting can later read its codeValue.
        /// </summary>
        private async void EdtSoilType_Click(object sender, EventArgs e)
        {
            var listSoilList = new List<NodeCode>();
            listSoilList = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString()
                                                                    && i.Key == Const.eUnitType.EC10_SOIL_C.ToString()
                                                                    && i.subGroup == Const.eSettingHoldingCollection.SOIL_TYPE.ToString()).ToList();
            var nodeCode = (NodeCode)edtSoilType.Tag;
            // A field with no Tag yet gets an empty NodeCode, so codeValue can be read for the
            // preselection.
            if (nodeCode == null) nodeCode = new NodeCode();
            var selectSensor = await FuncWidgets.AlertListNodeCodeAsync(this, $"토양 형태", "토양의 형태를 선택하세요.", listSoilList, nodeCode.codeValue);
            edtSoilType.Text = selectSensor.Description;
            edtSoilType.Tag = selectSensor;
        }

        /// <summary>
        /// The sender's Tag supplies the command and the field's Tag supplies the value. Steps:
        /// write the register at the current address, wait 3 s, delete the stored reading for
        /// codeValue3, request one register back, wait 2 s, then refresh. Without the delete,
        /// ReadData could show the old value again.
        /// </summary>
        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                var nodeValue = (NodeCode)button.Tag;
                if (nodeValue == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // The chosen code's codeValue is the number written; a soil type whose codeValue
                // is "2" writes 2.
                var value = nodeValue.codeValue.ToInt();

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value.ToString());
                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);

                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Takes the number from the field's Text, multiplies it by pMultiple and passes it through
        /// FuncMath.getUnsigned before writing.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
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

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                var value = button.Text.ToInt();
                var write = FuncMath.getUnsigned(value * pMultiple);

                // The old address is captured before the spinner moves, because the command itself
                // must still reach the unit at the address it answers on now.
                var addr = mUnitAddr;
                // Example for a HOLDING command changing address 5 to 12: the write goes to 5,
                // then stored readings are deleted and the read-back is requested at 12, and the
                // spinner moves to index 11.
                if (nodeCode.subGroup == Const.eCodeTypeGroup.HOLDING.ToString())
                {
                    await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, addr.ToString(), nodeCode.codeValue, "0x06", nodeCode.codeValue2, write.ToString());
                    await Task.Delay(5000);

                    await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, write.ToString(), nodeCode.codeValue3);

                    // Moving the spinner makes CboUnitAddr_ItemSelected update mUnitAddr, so the
                    // final ReadData queries the new address.
                    cboUnitAddr.SetSelection(write - 1);

                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, write.ToString(), nodeCode.codeValue, "0x03", nodeCode.codeValue2, "1");
                    await Task.Delay(3000);
                }
                else
                {
                    // For non-holding commands, codeValue2 is a format string with the entered
                    // value filled in, sent to the old address.
                    var readValue = string.Format(nodeCode.codeValue2, value);
                    await FuncCommand.CommandControlFindAsync(mNodeGateway.mac_address, addr, nodeCode.codeValue, readValue);
                    await Task.Delay(5000);

                    await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, write.ToString(), nodeCode.codeValue3);

                    cboUnitAddr.SetSelection(write - 1);

                    await Task.Delay(2000);
                }

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Opens a number dialog seeded with the field's current text; only a result within
        /// minValue..maxValue replaces the text, otherwise a toast shows the allowed range.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                var selectValue = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());
                if (selectValue >= minValue && selectValue <= maxValue)
                    button.Text = $"{selectValue}";
                else
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
            }
            catch (Exception e) { FuncLog.LogWrite(e); }
        }

        /// <summary>
        /// Deletes every stored reading for this unit (an empty register key is passed), then
        /// requests each holding register in mListSubGroup one at a time, 2.5 s apart, before
        /// showing the results.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait estimate is three seconds per register, so two registers show six
                // seconds.
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                foreach (var node in mListSubGroup)
                {
                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), node.codeValue, "0x03", node.codeValue2, "1");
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
        /// Fills the fields from readings stored for the current gateway and address. edtAddr is
        /// cleared first, so a missing address reading leaves it empty. Each entry shows
        /// errDescription when it is non-empty and unitValue otherwise.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                var list = await DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                edtAddr.Text = string.Empty;
                var unitValue = string.Empty;
                foreach (var node in list)
                {
                    if (node.errDescription == string.Empty)
                        unitValue = $"{node.unitValue}";
                    else
                        unitValue = node.errDescription;

                    // Entries are told apart by their start address; entries with other addresses
                    // are ignored.
                    switch (node.unitStartAddress)
                    {
                        #region [SOIL_TYPE]
                        // An error text is shown as is. Otherwise the reading is matched against
                        // the soil-type codeValues, and a match sets both Text and Tag so a later
                        // write reuses it; with no match the field keeps its previous content.
                        case 32:
                            if (node.errDescription != "")
                            {
                                edtSoilType.Text = node.errDescription;
                            }
                            else
                            {
                                var listSoilList = new List<NodeCode>();
                                listSoilList = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString()
                                                                                        && i.Key == Const.eUnitType.EC10_SOIL_C.ToString()
                                                                                        && i.subGroup == Const.eSettingHoldingCollection.SOIL_TYPE.ToString()).ToList();

                                foreach (var n in listSoilList)
                                {
                                    if (n.codeValue == node.unitValue.ToString())
                                    {
                                        edtSoilType.Text = n.Description;
                                        edtSoilType.Tag = n;
                                        break;
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region [RS485_ADDRESS]
                        // The address reading goes into edtAddr, where BtnAddr_Click can send it
                        // back after editing.
                        case 512:
                            edtAddr.Text = unitValue;
                            break;
                            #endregion
                    }
                }
            }
            catch (Exception e) { FuncLog.LogWrite(e); }
        }

        #region MethodClass
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Every later command and query uses this gateway's MAC.
            try { mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem; }
            catch (Exception e1) { FuncLog.LogWrite(e1); }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Spinner items are strings; FuncMath.Vali turns the selected one into the address
            // number.
            try { mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem); }
            catch (Exception e1) { FuncLog.LogWrite(e1); }
        }

        /// <summary>
        /// Rebuilds mListSubGroup from the holding codes whose Key equals the selected type's
        /// codeValue, then refreshes the fields.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()).ToList();
                foreach (var node in mListSubGroup)
                {
                    // ADDR_CHANGE and SOILTYPE become the commands for the two write buttons;
                    // other subKeys only take part in the full read.
                    switch (node.subKey)
                    {
                        case "ADDR_CHANGE": btnAddr.Tag = node; break;
                        case "SOILTYPE": btnSoilType.Tag = node; break;
                    }
                }

                await ReadData();
            }
            catch (Exception e1) { FuncLog.LogWrite(e1); }
        }
        #endregion

        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
        }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Closes this screen when FuncSystem.IsRestartApp reports that the app is
                // restarting.
                if (FuncSystem.IsRestartApp(this))
                    Finish();

            }
            catch (Exception e) { FuncLog.LogWrite(e); }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Gives a short 30 ms vibration as feedback before closing the screen.
                FuncSystem.Vibrator(this, 30);

                Finish();
            }
            catch (Exception exception)
            {
                FuncLog.LogWrite(exception);
            }
        }
    }
}
