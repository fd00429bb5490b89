/*
 * Lets the user view and change the stored settings of one MC_220 unit through a gateway. OnCreate
 * reads the unit's identity from the Intent extras, and Init binds the spinners and buttons. When
 * a unit type is selected, mListSubGroup is filled and a register descriptor NodeCode is placed in
 * the Tag of each apply button; each value picker keeps the chosen value as a NodeCode in its own
 * Tag. Applying a setting sends a command through the selected gateway's mac_address, waits,
 * deletes the matching stored rows, asks for a fresh read, and then lets ReadData repaint the
 * controls from the stored rows. The offered output types, the action-time modes and the visible
 * sections depend on the registered unit's unitVersion_f and on the current switch-input and
 * output-type selections.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Unit485
{
    [Activity(Label = "SettingMC_220", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingMC_220 : Activity
    {
        /// <summary>
        /// Progress dialog shown during device round trips; every method here that shows it also
        /// dismisses it on both the success path and in its catch block.
        /// </summary>
        dProgressDialog mProgress;

        /// <summary>
        /// Pull to Refresh Layout
        /// </summary> 
        private SwipeRefreshLayout mSwipeRefreshLayout;
        /// <summary>
        /// Unit-type codes loaded in Init from FuncDictionary without the extra entry that the
        /// false argument controls.
        /// </summary>
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Code entries of type CTRL_485_TYPE whose Key is the MC_220 name;
        /// CboUnitType_ItemSelected narrows them to mListSubGroup.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holding entries for the selected unit type. Each entry's codeValue and codeValue2 are
        /// passed to the read requests, its subKeyAction decides which apply button's Tag it
        /// becomes, and its count sizes the time estimates in the progress dialog.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();
        /// <summary>
        /// Rows last returned by DMLUnit485.GetFindAddrListAsync for the gateway and address;
        /// ReadData replaces the whole list on each call.
        /// </summary>
        private List<NodeUnit485> mListNodeUnit = new List<NodeUnit485>();

        /// <summary>
        /// Gateway chosen in cboGateway. Every command and stored-row query uses its mac_address,
        /// not mMacAddress, so calls made before the spinner reports a selection use this default
        /// object's mac_address.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        /// <summary>
        /// Registered unit record found in Init; its unitVersion_f decides which output types,
        /// action-time modes and sections are offered.
        /// </summary>
        NodeUnit mNodeUnit = new NodeUnit();

        LinearLayout layAddr;
        LinearLayout layActionTimeMode;
        LinearLayout layActionTime;
        LinearLayout layModeSave;

        Spinner cboGateway;
        Spinner cboUnitAddr;
        Spinner cboUnitType;
        /// <summary>
        /// Unit type last reported by cboUnitType; its codeValue selects the entries of
        /// mListSubGroup.
        /// </summary>
        NodeCode mNodeUnitType = new NodeCode();
        Button btnReadData;

        /// <summary>
        /// Picker buttons: each one shows the chosen value as its text and keeps the matching value
        /// NodeCode in its Tag, which the apply paths send.
        /// </summary>
        Button edtAddr;
        Button edtModeSave;
        Button edtModeButton;
        Button edtActionTimeMode;
        Button edtActionTime;

        Spinner cboSwitchInputType;
        Spinner cboOutputType;
      
        /// <summary>
        /// Apply buttons: each Tag holds the register descriptor assigned in
        /// CboUnitType_ItemSelected, and is null until that handler runs.
        /// </summary>
        Button btnModeSave;
        Button btnModeButton;
        Button btnActionTimeMode;
        Button btnActionTime;

        Button btnSave;

        /// <summary>
        /// Current switch-input and output-type selections. The visibility rules check the switch
        /// input's subKey first and then the output type's subKey.
        /// </summary>
        NodeCode mNodeSwitchInputType = new NodeCode();
        NodeCode mNodeOutputType = new NodeCode();
        string mUnitName = string.Empty;
        string mMacAddress = string.Empty;
        string mUnitAddress = string.Empty;
        string mUnitType = string.Empty;
        string mUnitFunc = string.Empty;
        string mUnitRegAddr = string.Empty;

        /// <summary>
        /// Unit address as an int. It starts from the unit_id extra, is replaced whenever
        /// cboUnitAddr reports a selection, and is the target of every command and stored-row
        /// query.
        /// </summary>
        int mUnitAddr = 0;

        ImageView mMenuLeft;
        ImageView mMenuRight;
        TextView mTxtTitle;
        /// <summary>
        /// Sets up the layout, progress dialog, header and swipe refresh, then delegates the
        /// control wiring to Init; any exception is logged and the activity stays open.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                this.SetContentView(Resource.Layout.activity_setting_mc220);
                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                var txtTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                try
                {
                    // When the activity starts without extras, Intent.Extras is null; the inner
                    // catch only prints the trace, so the screen still opens with the empty-string
                    // defaults.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    // The numeric form drives cboUnitAddr's initial position and is the default
                    // command target.
                    mUnitAddr = mUnitAddress.ToInt();
                    mUnitType = Intent.Extras.GetString("unit_type");
                    mUnitFunc = Intent.Extras.GetString("func");
                    mUnitRegAddr = Intent.Extras.GetString("reg_addr");
                }
                catch (System.Exception ex1)
                {
                    Console.WriteLine(ex1.StackTrace);
                }

                mSwipeRefreshLayout = (SwipeRefreshLayout)this.FindViewById(Resource.Id.swipeRefreshLayout);
                // Pull-to-refresh repaints from stored rows without querying the unit; see
                // MSwipeRefreshLayout_Refresh.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.menu_left);
                mMenuRight = (ImageView)FindViewById(Resource.Id.menu_right);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_menu_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.presence_busy);

                // The header shows the unit name passed in by the caller.
                mTxtTitle.Text = string.Format("설정 - {0}", this.mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init catches and logs its own exceptions, so the back button set up above keeps
                // working even if the wiring fails part way.
                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Only re-reads stored rows through ReadData; unlike BtnReadData_Click it sends no
        /// requests to the unit. The pull indicator is cleared as soon as the controls are
        /// repainted, while the progress dialog stays up one more second.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                //조회 요청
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

        /// <summary>
        /// Looks up the registered unit, sets the version-dependent sections and binds every
        /// spinner and button. The gateway and unit-type spinners are filled but disabled, so their
        /// initial selection alone determines mNodeGateway and mListSubGroup.
        /// </summary>
        private void Init()
        {
            try
            {
                // When both the func and reg_addr extras are present, the lookup also matches
                // function and start address, which tells apart several records registered for the
                // same mac, type and id. Otherwise the first record for mac, type and id is used.
                if(mUnitFunc != null && mUnitRegAddr != null &&
                    mUnitFunc != string.Empty && mUnitRegAddr != string.Empty)
                {
                    mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == mMacAddress
                        && n.unit_type == mUnitType && n.unit_id == mUnitAddress
                                && n.function == mUnitFunc.ToInt() && n.req_start_address == mUnitRegAddr.ToInt());

                }
                else
                {
                    mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == mMacAddress
                        && n.unit_type == mUnitType && n.unit_id == mUnitAddress);
                }
                // The group list is fixed to MC_220 entries regardless of the unit-type extra.
                mListUnitType = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i =>
                            i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString() && i.Key == Const.eUnitType.MC_220.ToString()
                            ).ToList();

                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // The gateway spinner starts at the entry for mMacAddress; its ItemSelected
                // handler copies the selection into mNodeGateway.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnitAddr);
                // Offers addresses 1 to 254 and preselects index mUnitAddr - 1, so unit_id 5
                // starts on the fifth entry, which is 5.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                layActionTimeMode = FindViewById<LinearLayout>(Resource.Id.layActionTimeMode);
                layActionTime = FindViewById<LinearLayout>(Resource.Id.layActionTime);
                layModeSave = FindViewById<LinearLayout>(Resource.Id.layModeSave);
                // The mode-save section appears only from version 1.01 up: 1.0 hides it and 1.01
                // shows it. BtnSave_Click and its read-back loop both check this visibility, so it
                // also decides whether MODE_SAVE is written and re-read at all.
                if(mNodeUnit.unitVersion_f < 1.01)
                {
                    layModeSave.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    layModeSave.Visibility = Android.Views.ViewStates.Visible;
                }

                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                var uT = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only unit types whose groupType is UNIT485 are listed, with mUnitType
                // preselected. The spinner's ItemSelected handler builds mListSubGroup and reads
                // the stored data.
                var uT485 = uT.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(uT485, ref cboUnitType, this, this.mUnitType,  Const.eAlignH.Left);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                cboOutputType = FindViewById<Spinner>(Resource.Id.cboOutputType);
                List<NodeCode> listNodeCode = new List<NodeCode>();
                // Default list: every OUTPUT_TYPE code for MC_220, kept for versions above 1.02.
                listNodeCode = BeanFactory.Info.listCodeGroup.Where(i =>
                (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                (i.Key == Const.eUnitType.MC_220.ToString()) &&
                (i.subGroup == Const.eSettingHoldingMode.OUTPUT_TYPE.ToString()) 
                ).ToList();
                // Output types are narrowed by version. Up to 1.01 only subKeys 0, 10 and 11 are
                // offered. Above 1.01 and up to 1.02, subKeys 1, 2, 20 and 21 are added. For
                // example, 1.015 takes the second branch and gets seven subKeys.
                if(mNodeUnit.unitVersion_f <= 1.01)
                {
                    listNodeCode = BeanFactory.Info.listCodeGroup.Where(i =>
                    (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                    (i.Key == Const.eUnitType.MC_220.ToString()) &&
                    (i.subGroup == Const.eSettingHoldingMode.OUTPUT_TYPE.ToString()) &&
                    (i.subKey == "0" || i.subKey == "10" || i.subKey == "11")
                    ).ToList();
                }
                else if (mNodeUnit.unitVersion_f <= 1.02)
                {
                    listNodeCode = BeanFactory.Info.listCodeGroup.Where(i =>
                    (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                    (i.Key == Const.eUnitType.MC_220.ToString()) &&
                    (i.subGroup == Const.eSettingHoldingMode.OUTPUT_TYPE.ToString()) &&
                    (i.subKey == "0" || i.subKey == "1" || i.subKey == "2" || i.subKey == "10" || i.subKey == "11" || i.subKey == "20" || i.subKey == "21")
                    ).ToList();
                }
                // The items are bound before any read so that ReadData can later select the stored
                // output type by matching subKey.
                FuncControl.SpinnerCode(listNodeCode, ref cboOutputType, this);
                cboOutputType.ItemSelected += CboOutputType_ItemSelected;


                // Gateway and unit type are fixed by the caller's extras; only the address and the
                // settings themselves can be changed here.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                // Reads every register of mListSubGroup from the unit, not only the stored rows.
                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);                
                btnReadData.Click += BtnReadData_Click;

                // Each picker's click handler opens a chooser and stores the choice in its own
                // Tag; nothing is sent until the matching apply button or btnSave is pressed.
                edtModeSave = (Button)FindViewById(Resource.Id.edtModeSave);
                edtModeSave.Click += EdtModeSave_Click;

                edtActionTimeMode = (Button)FindViewById(Resource.Id.edtActionTimeMode);
                edtActionTimeMode.Click += EdtActionTimeMode_Click;
                
                edtActionTime = (Button)FindViewById(Resource.Id.edtActionTime);
                edtActionTime.Click += EdtActionTime_Click;


                // Each apply button pairs its own descriptor Tag with one picker's value Tag: mode
                // save with edtModeSave, mode button with cboOutputType, action-time mode with
                // edtActionTimeMode, and action time with edtActionTime.
                btnModeSave = (Button)FindViewById(Resource.Id.btnModeSave);
                btnModeSave.Click += BtnModeSave_Click;

                btnModeButton = (Button)FindViewById(Resource.Id.btnModeButton);
                btnModeButton.Click += BtnModeButton_Click;

                btnActionTimeMode = (Button)FindViewById(Resource.Id.btnActionTimeMode);
                btnActionTimeMode.Click += BtnActionTimeMode_Click;

                btnActionTime = (Button)FindViewById(Resource.Id.btnActionTime);
                btnActionTime.Click += BtnActionTime_Click;

                // Save writes every visible setting in one pass and then re-reads them all.
                btnSave = (Button)FindViewById(Resource.Id.btnSave);
                btnSave.Click += BtnSave_Click;
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Writes all visible settings one after another and then refreshes the readings. Each
        /// write goes through SetDataSettingAlone, which neither shows nor dismisses the dialog,
        /// and a 1.5-second pause separates consecutive commands. Afterwards all stored rows for
        /// the address are deleted and every entry of mListSubGroup is requested again, except
        /// those whose section is hidden, before ReadData repaints.
        /// </summary>
        private async void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is count × 1.5 added twice, which is count × 3 seconds; with four
                // entries the dialog announces 12.
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", mListSubGroup.Count * 1.5 + mListSubGroup.Count * 1.5));
                mProgress.Show();

                // Output type is always sent. Its value is the NodeCode that
                // CboOutputType_ItemSelected stored in cboOutputType.Tag.
                await SetDataSettingAlone(btnModeButton, cboOutputType);
                await Task.Delay(1500);

                if (layModeSave.Visibility == Android.Views.ViewStates.Visible)
                {
                    await SetDataSettingAlone(btnModeSave, edtModeSave);
                    await Task.Delay(1500);
                }

                // Action-time mode and action time are sent together, both gated on layActionTime,
                // which CboOutputType_ItemSelected and ReadData show or hide.
                if (layActionTime.Visibility == Android.Views.ViewStates.Visible)
                {
                    await SetDataSettingAlone(btnActionTimeMode, edtActionTimeMode);
                    await Task.Delay(1500);

                    await SetDataSettingAlone(btnActionTime, edtActionTime);
                    await Task.Delay(1500);
                }

                //값 감시 리스트 초기화
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");
                // The empty branches skip entries whose section is hidden, so the re-read asks
                // only for registers that are shown on screen.
                foreach (NodeCode item in mListSubGroup)
                {
                    if(item.subKeyAction == Const.eSettingHoldingMode.ACTION_TIME_MODE.ToString() && layActionTime.Visibility == Android.Views.ViewStates.Gone)
                    { 
                    }
                    else if(item.subKeyAction == Const.eSettingHoldingMode.WAIT_TIME.ToString() && layActionTime.Visibility == Android.Views.ViewStates.Gone)
                    { 
                    }
                    else if(item.subKeyAction == Const.eSettingHoldingMode.MODE_SAVE.ToString() && layModeSave.Visibility == Android.Views.ViewStates.Gone)
                    {

                    }
                    else
                    {
                        // A codeValue2 containing a {1} placeholder is requested with two trailing
                        // arguments, "0" and "1"; any other codeValue2 gets the single "1".
                        // BtnReadData_Click applies the same rule.
                        if(item.codeValue2.Contains("{1}"))
                        {
                            await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "0", "1");
                        }
                        else
                        {
                            await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1");
                        }
                        
                        await Task.Delay(1500);
                    }
                    
                }

                // Repaints from the rows that arrived during the pauses above.
                await ReadData();
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                mProgress.Dismiss();
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Sends one write for BtnSave_Click, with no progress dialog, pause or read-back. The
        /// register descriptor comes from the sender button's Tag and the value from the Tag of the
        /// Button or Spinner in obj. A missing descriptor shows a toast, while a missing value
        /// sends nothing without any message.
        /// </summary>
        private async Task SetDataSettingAlone(object sender, object obj)
        {
            try
            {
                NodeCode nodeCode = null;
                nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode valueNodeCode = null;
                if (obj != null)
                {
                    if (obj is Button)
                    {
                        valueNodeCode = (NodeCode)((Button)obj).Tag;
                    }
                    else if (obj is Spinner)
                    {
                        valueNodeCode = (NodeCode)((Spinner)obj).Tag;
                    }
                }
                if (valueNodeCode != null)
                {
                    // Both halves of the value NodeCode become separate integer arguments. With an
                    // action time of 30 under output type 10, the Tag holds ("30", "1") and the
                    // call carries 30 and 1.
                    int value1 = valueNodeCode.codeValue.ToInt();
                    int value2 = valueNodeCode.codeValue2.ToInt();
                    await mNodeGateway.mac_address.CommandControlHoldingAsync(mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value1.ToString(), value2.ToString());
                }
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Keeps the chosen output type in mNodeOutputType and in the spinner's Tag, where the
        /// apply paths read it, then reformats the action time and toggles its sections. A
        /// switch-input or output subKey of 0 hides the sections; 10 shows codeValue, 11 shows
        /// codeValue2, and 20 or 21 show both as an On/Off pair. Other subKeys, such as 1 or 2,
        /// leave the sections as they were.
        /// </summary>
        private void CboOutputType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeOutputType = (NodeCode)((Spinner)sender).SelectedItem;
                cboOutputType.Tag = mNodeOutputType;

                // The existing action-time NodeCode, set by ReadData or by a dialog, is reused so
                // that a type change reformats the same numbers. For example, with Tag ("10",
                // "5"), type 11 shows 5 and type 20 shows "On - 10, Off - 5". An empty NodeCode
                // stands in when none exists yet.
                NodeCode actionValue = (NodeCode)edtActionTime.Tag;
                if (actionValue == null)
                {
                    actionValue = new NodeCode();
                }

                if (mNodeSwitchInputType.subKey == "0")
                {
                    layActionTimeMode.Visibility = ViewStates.Gone;
                    layActionTime.Visibility = ViewStates.Gone;
                }
                else if (mNodeOutputType.subKey == "0")
                {
                    layActionTimeMode.Visibility = ViewStates.Gone;
                    layActionTime.Visibility = ViewStates.Gone;
                }
                else if (mNodeOutputType.subKey == "10")
                {
                    edtActionTime.Text = $"{ actionValue.codeValue}";
                    layActionTimeMode.Visibility = ViewStates.Visible;
                    layActionTime.Visibility = ViewStates.Visible;
                }
                else if (mNodeOutputType.subKey == "11")
                {
                    edtActionTime.Text = $"{actionValue.codeValue2}";
                    layActionTimeMode.Visibility = ViewStates.Visible;
                    layActionTime.Visibility = ViewStates.Visible;
                }
                else if (mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                {
                    edtActionTime.Text = $"On - {actionValue.codeValue}, Off - {actionValue.codeValue2}";
                    layActionTimeMode.Visibility = ViewStates.Visible;
                    layActionTime.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Records the switch input, then rebuilds the output-type spinner from a subset that
        /// depends on it. The output spinner is preselected where an item's subKey equals the
        /// switch input's codeValue2, and the action-time sections follow the same subKey-0 rule as
        /// elsewhere.
        /// </summary>
        private void CboSwitchInputType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeSwitchInputType = (NodeCode)((Spinner)sender).SelectedItem;
                cboSwitchInputType.Tag = mNodeSwitchInputType;


                List<NodeCode> nodeCodes = new List<NodeCode>();
                nodeCodes = BeanFactory.Info.listCodeGroup.Where(i =>
                                (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                (i.subGroup == Const.eSettingHoldingMode.OUTPUT_TYPE.ToString())
                                ).ToList();

                if (mNodeSwitchInputType != null)
                {
                    // Switch input subKey 0 allows only output subKeys 1 and 2; any other switch
                    // input allows every output type except 1 and 2.
                    if(mNodeSwitchInputType.subKey == "0")
                    {
                        nodeCodes = nodeCodes.Where(i => i.subKey == "1" || i.subKey == "2").ToList();
                    }
                    else
                    {
                        nodeCodes = nodeCodes.Where(i => i.subKey != "1" && i.subKey != "2").ToList();
                    }
                    
                }
                FuncControl.SpinnerCode(nodeCodes, ref cboOutputType, this);
                // The loop does not stop at the first match, so if several items match, the last
                // one stays selected.
                for (int i = 0; i < cboOutputType.Adapter.Count; i++)
                {
                    NodeCode n = (NodeCode)cboOutputType.Adapter.GetItem(i);
                    if (n.subKey == mNodeSwitchInputType.codeValue2.ToString())
                    {
                        cboOutputType.SetSelection(i);
                    }
                }


                if(mNodeSwitchInputType.subKey == "0")
                {
                    layActionTimeMode.Visibility = ViewStates.Gone;
                    layActionTime.Visibility = ViewStates.Gone;
                }
                else
                {
                    layActionTimeMode.Visibility = ViewStates.Visible;
                    layActionTime.Visibility = ViewStates.Visible;
                }                
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Applies the mode-save choice held in edtModeSave.Tag, using the register descriptor in
        /// this button's Tag.
        /// </summary>
        private async void BtnModeSave_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtModeSave);
        }

        /// <summary>
        /// Offers the MODE_SAVE codes with the current choice's codeValue preselected, then stores
        /// the picked NodeCode as both the button text and its Tag.
        /// </summary>
        private async void EdtModeSave_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> nodeCodes = new List<NodeCode>();
                nodeCodes = BeanFactory.Info.listCodeGroup.Where(i =>
                                (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                (i.subGroup == Const.eSettingHoldingMode.MODE_SAVE.ToString())
                                ).ToList();

                NodeCode nodeCode = (NodeCode)edtModeSave.Tag;
                if (nodeCode == null)
                {
                    nodeCode = new NodeCode();
                }

                NodeCode item = await this.AlertListNodeCodeAsync( "저장 여부", "최종 동작 저장 여부를 선택하세요.", nodeCodes, nodeCode.codeValue);
                this.edtModeSave.Text = item.Description;
                this.edtModeSave.Tag = item;
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Action time goes through SetDataSetting2, whose read-back request passes two trailing
        /// arguments instead of one.
        /// </summary>
        private async void BtnActionTime_Click(object sender, EventArgs e)
        {
            await SetDataSetting2(sender, edtActionTime);
        }

        /// <summary>
        /// Applies the mode held in edtActionTimeMode.Tag through the common SetDataSetting
        /// sequence.
        /// </summary>
        private async void BtnActionTimeMode_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtActionTimeMode);
        }

        /// <summary>
        /// Asks for one number and packs it into the NodeCode pair that SetDataSetting2 later
        /// sends. Output type 11 puts the number in codeValue2 with "1" in codeValue; every other
        /// type puts it in codeValue with "1" in codeValue2. Entering 40 under type 11 gives ("1",
        /// "40") and the text "40".
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)button.Tag;
                double value = await this.AlertDoubleAsync(pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());

                // The check is inclusive at both ends; a value outside the range leaves the text
                // and Tag unchanged and shows the allowed range.
                if (value >= minValue && value <= maxValue)
                {
                    button.Text = $"{value}";
                    NodeCode actionValue = new NodeCode("", value.ToString(), "1", "");
                    if (mNodeOutputType.subKey == "10")
                    {
                        actionValue = new NodeCode("", value.ToString(), "1", "");
                    }
                    else if (mNodeOutputType.subKey == "11")
                    {
                        actionValue = new NodeCode("", "1", value.ToString(), "");
                    }
                    else
                    {
                        actionValue = new NodeCode("", value.ToString(), "1", "");
                    }
                    button.Tag = actionValue;
                }
                else
                {
                    FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Asks for the On and Off hold times together and stores them as codeValue and codeValue2,
        /// so entering 12 and 8 yields the text "On - 12, Off - 8" and the Tag ("12", "8"). Both
        /// values must lie in range or nothing changes; a result with fewer than two values is
        /// ignored without a message.
        /// </summary>
        private async Task InputDataDouble2(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                // When nothing has been read or entered yet, the register descriptor on
                // btnActionTime stands in for the dialog's defaults without becoming the value.
                NodeCode nodeCode = (NodeCode)button.Tag ?? (NodeCode)btnActionTime.Tag;
                // The dialog starts from the current pair, converted to doubles.
                double[] values = await this.AlertDoubleAsync_Value2_ex(pTitle, pMessage, "On 유지시간", "Off 유지시간", minValue, maxValue, nodeCode.codeValue.ToDouble(), nodeCode.codeValue2.ToDouble());

                if (values.Length >= 2)
                {
                    if (values[0] >= minValue && values[0] <= maxValue && values[1] >= minValue && values[1] <= maxValue)
                    {
                        button.Text = $"On - {values[0]}, Off - {values[1]}";
                        NodeCode actionValue = new NodeCode("", values[0].ToString(), values[1].ToString(), "");
                        button.Tag = actionValue;
                    }
                    else
                    {
                        FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                    }
                }
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }


        /// <summary>
        /// Offers action-time modes narrowed by version: below 1.0 only subKey 0; from 1.0 up to
        /// 1.03 subKeys 0 to 2; above 1.03 up to 1.04 a fixed list of sixteen subKeys. Newer
        /// versions keep the full ACTION_TIME_MODE list built first. For example, version 1.04 gets
        /// the sixteen-subKey subset.
        /// </summary>
        private async void EdtActionTimeMode_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> nodeCodes = new List<NodeCode>();
                nodeCodes = BeanFactory.Info.listCodeGroup.Where(i =>
                                (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                (i.subGroup == Const.eSettingHoldingMode.ACTION_TIME_MODE.ToString())
                                ).ToList();

                if (mNodeUnit.unitVersion_f < 1.0)
                {
                    nodeCodes = BeanFactory.Info.listCodeGroup.Where(i =>
                                                    (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                                    (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                                    (i.subGroup == Const.eSettingHoldingMode.ACTION_TIME_MODE.ToString()) &&
                                                    (i.subKey == "0")
                                                    ).ToList();
                }
                else if (mNodeUnit.unitVersion_f <= 1.03)
                {
                    nodeCodes = BeanFactory.Info.listCodeGroup.Where(i =>
                                                    (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                                    (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                                    (i.subGroup == Const.eSettingHoldingMode.ACTION_TIME_MODE.ToString()) &&
                                                    (i.subKey == "0" || i.subKey == "1" || i.subKey == "2")
                                                    ).ToList();
                }
                else if (mNodeUnit.unitVersion_f <= 1.04)
                {
                    nodeCodes = BeanFactory.Info.listCodeGroup.Where(i =>
                                                    (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                                    (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                                    (i.subGroup == Const.eSettingHoldingMode.ACTION_TIME_MODE.ToString()) &&
                                                    (i.subKey == "0" || i.subKey == "1" || i.subKey == "2" || i.subKey == "3" || i.subKey == "56" || i.subKey == "57" || i.subKey == "58" || i.subKey == "65" || i.subKey == "67" || i.subKey == "68" || i.subKey == "75" || i.subKey == "76" || i.subKey == "78" || i.subKey == "85" || i.subKey == "86" || i.subKey == "87")
                                                    ).ToList();
                }

                // The current choice's codeValue preselects the matching entry in the chooser; an
                // empty NodeCode stands in before any read or choice.
                NodeCode nodeCode = (NodeCode)edtActionTimeMode.Tag;
                if (nodeCode == null)
                {
                    nodeCode = new NodeCode();
                }

                NodeCode item = await this.AlertListNodeCodeAsync( " 모드", "동작 시간 모드를 선택하세요.", nodeCodes, nodeCode.codeValue);
                this.edtActionTimeMode.Text = item.Description;
                this.edtActionTimeMode.Tag = item;
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Offers the MODE_BUTTON codes and stores the pick in edtModeButton's text and Tag,
        /// following the same pattern as the other pickers.
        /// </summary>
        private async void EdtModeButton_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> listNodeCode = new List<NodeCode>();
                listNodeCode = BeanFactory.Info.listCodeGroup.Where(i =>
                (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                (i.Key == Const.eUnitType.MC_220.ToString()) &&
                (i.subGroup == Const.eSettingHoldingMode.MODE_BUTTON.ToString())
                ).ToList();

                NodeCode nodeCode = (NodeCode)edtModeButton.Tag;
                if (nodeCode == null)
                {
                    nodeCode = new NodeCode();
                }

                NodeCode item = await this.AlertListNodeCodeAsync( "스위치 모드", "스위치 모드를 선택하세요.", listNodeCode, nodeCode.codeValue);

                this.edtModeButton.Text = item.Description;
                this.edtModeButton.Tag = item;
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Picks the input dialog from the current selections. No dialog opens when the switch
        /// input or the output subKey is 0; output 10 or 11 gets a single-value dialog, and 20 or
        /// 21 gets an On/Off pair. Both dialogs accept 0 to 250 inclusive, and other subKeys open
        /// nothing.
        /// </summary>
        private async void EdtActionTime_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeSwitchInputType.subKey == "0")
                {

                }
                else if (mNodeOutputType.subKey == "0")
                {

                }
                else if (mNodeOutputType.subKey == "10" || mNodeOutputType.subKey == "11")
                {
                    await InputDataDouble("동작 시간", "동작 시간 값을 입력하세요. [ 1-250 ]", 0, 250, edtActionTime);
                }
                else if (mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                {
                    await InputDataDouble2("동작 시간", "ON동작 OFF시간 값을 입력하세요. [ 1-250 ]", 0, 250, edtActionTime);
                }

            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Applies the output type; SetDataSetting reads the value NodeCode from cboOutputType.Tag.
        /// </summary>
        private async void BtnModeButton_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, cboOutputType);
        }

        /// <summary>
        /// Single-setting apply shared by the output-type, mode-save and action-time-mode buttons.
        /// The steps run in this order: write the two integers from the value NodeCode, wait 3
        /// seconds, delete only the stored rows matching the descriptor's codeValue3, request that
        /// register again, wait 2 seconds, then repaint through ReadData. A missing descriptor or
        /// value stops early with a toast, before the dialog is shown.
        /// </summary>
        private async Task SetDataSetting(object sender, object obj)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if(nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode valueNodeCode = null;
                if (obj != null)
                {
                    if (obj is Button)
                    {
                        valueNodeCode = (NodeCode)((Button)obj).Tag;
                    }
                    else if (obj is Spinner)
                    {
                        valueNodeCode = (NodeCode)((Spinner)obj).Tag;
                    }
                }
                if(valueNodeCode == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                int value1 = valueNodeCode.codeValue.ToInt();
                int value2 = valueNodeCode.codeValue2.ToInt();
                await mNodeGateway.mac_address.CommandControlHoldingAsync(mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value1.ToString(), value2.ToString());
                await Task.Delay(3000);

                // The delete comes before the re-request, so ReadData can only show a row stored
                // after this write.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                ex.LogWrite();
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Same sequence as SetDataSetting, but the value comes only from a Button's Tag, and the
        /// read-back passes the two trailing arguments "0" and "1". This matches the {1} rule used
        /// by the bulk reads.
        /// </summary>
        private async Task SetDataSetting2(object sender, Button button)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode valueNodeCode = (NodeCode)button.Tag;
                if (valueNodeCode == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                int value1 = valueNodeCode.codeValue.ToInt();
                int value2 = valueNodeCode.codeValue2.ToInt();
                await mNodeGateway.mac_address.CommandControlHoldingAsync(mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value1.ToString(), value2.ToString());
                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "0", "1");
                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                ex.LogWrite();
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Variant that sends one scaled number taken from the button's text instead of a Tag pair.
        /// Text 12.5 with pMultiple 10 passes 125 to FuncMath.getUnsigned, and that result is the
        /// single value argument. A null or empty text stops with a toast before the dialog is
        /// shown.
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

                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                double value = button.Text.ToDouble();
                int value2 = FuncMath.getUnsigned(value * pMultiple);
                
                await mNodeGateway.mac_address.CommandControlHoldingAsync(mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, value2.ToString());
                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");
                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                ex.LogWrite();
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Integer prompt that only updates the button text; out-of-range values leave it unchanged
        /// and show the allowed range. Nothing is stored in the Tag, so the Tag-based apply paths
        /// do not see the entry.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                int value = await this.AlertNumberAsync(pTitle, pMessage, minValue, maxValue, button.Text.ToInt());
                if (value >= minValue && value <= maxValue)
                {
                    button.Text = $"{value}";
                }
                else
                {
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        /// <summary>
        /// Full refresh from the unit: deletes every stored row for the address, requests each
        /// entry of mListSubGroup 2.5 seconds apart, then repaints. With four entries the dialog
        /// announces 12 seconds, while the waits add up to 10 + 1 + 1 seconds plus the time of the
        /// requests themselves.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                mProgress.Show();
                // An empty filter deletes all stored rows for this gateway and address, so
                // ReadData afterwards sees only fresh replies.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, this.mUnitAddr.ToString(), "");

                foreach (NodeCode item in mListSubGroup)
                {
                    if (item.codeValue2.Contains("{1}"))
                    {
                        await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "0", "1");
                    }
                    else
                    {
                        await this.mNodeGateway.mac_address.CommandControlHoldingFindAsync(mUnitAddr.ToString(), item.codeValue, "3", item.codeValue2, "1");
                    }
                    await Task.Delay(2500);
                }
                await Task.Delay(1000);
                await ReadData();
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                ex.LogWrite();
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Repaints the controls from the stored rows only; it sends nothing to the unit. Each
        /// row's unitStartAddress is parsed into a setting kind, and a non-empty errDescription is
        /// shown in place of the value. Rows whose kind has no case in the switch change nothing.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                Task<List<NodeUnit485>> t = DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);
                this.mListNodeUnit = await t;

                string msg = string.Empty;
                foreach (NodeUnit485 item in this.mListNodeUnit)
                {
                    Const.eSettingHoldingMode eSn = item.unitStartAddress.ParseEnum<Const.eSettingHoldingMode>();
                    switch (eSn)
                    {
                        case Const.eSettingHoldingMode.OUTPUT_TYPE:
                            // Unlike the other kinds, an output-type row with an error text leaves
                            // the spinner as it is. When the selection changes, the spinner raises
                            // CboOutputType_ItemSelected, which updates mNodeOutputType and the
                            // sections.
                            if (item.errDescription == "")
                            {
                                for (int i = 0; i < cboOutputType.Adapter.Count; i++)
                                {
                                    NodeCode n = (NodeCode)cboOutputType.Adapter.GetItem(i);
                                    if (n.subKey == item.unitValue.ToString())
                                    {
                                        cboOutputType.SetSelection(i);
                                    }
                                }
                            }
                            break;

                        case Const.eSettingHoldingMode.ACTION_TIME_MODE:
                            if (item.errDescription != "")
                            {
                                edtActionTimeMode.Text = item.errDescription;
                            }
                            else
                            {
                                // The mode is matched by codeValue against unitValue; the first
                                // match sets both text and Tag, and no match leaves them
                                // unchanged.
                                List<NodeCode> listNodeCode = new List<NodeCode>();
                                listNodeCode = BeanFactory.Info.listCodeGroup.Where(i =>
                                            (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                            (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                            (i.subGroup == Const.eSettingHoldingMode.ACTION_TIME_MODE.ToString())
                                            ).ToList();

                                foreach (NodeCode n in listNodeCode)
                                {
                                    if (n.codeValue == item.unitValue.ToString())
                                    {
                                        edtActionTimeMode.Text = n.Description;
                                        edtActionTimeMode.Tag = n;
                                        break;
                                    }
                                }
                            }

                            break;

                        case Const.eSettingHoldingMode.WAIT_TIME:
                            if (item.errDescription != "")
                            {
                                edtActionTime.Text = item.errDescription;
                            }
                            else
                            {
                                // The stored value carries two bytes: the high byte becomes
                                // codeValue and the low byte codeValue2. For example, unitValue
                                // 2565 (0x0A05) gives 10 and 5, shown as 10 for output type 10, as
                                // 5 for 11, and as "On - 10, Off - 5" for 20 or 21.
                                string value1 = (item.unitValue >> 8).ToString();
                                string value2 = (item.unitValue & 255).ToString();

                                NodeCode node = new NodeCode("", value1.ToString(), value2.ToString(), "");
                                edtActionTime.Tag = node;

                                // The formatting uses mNodeOutputType as it stands at this moment,
                                // with the same rules as CboOutputType_ItemSelected.
                                if (mNodeSwitchInputType.subKey == "0")
                                {
                                    layActionTimeMode.Visibility = ViewStates.Gone;
                                    layActionTime.Visibility = ViewStates.Gone;
                                }
                                else if (mNodeOutputType.subKey == "0")
                                {
                                    layActionTimeMode.Visibility = ViewStates.Gone;
                                    layActionTime.Visibility = ViewStates.Gone;
                                }
                                else if (mNodeOutputType.subKey == "10")
                                {
                                    edtActionTime.Text = $"{node.codeValue}";
                                    layActionTimeMode.Visibility = ViewStates.Visible;
                                    layActionTime.Visibility = ViewStates.Visible;
                                }
                                else if (mNodeOutputType.subKey == "11")
                                {
                                    edtActionTime.Text = $"{node.codeValue2}";
                                    layActionTimeMode.Visibility = ViewStates.Visible;
                                    layActionTime.Visibility = ViewStates.Visible;
                                }
                                else if (mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                                {
                                    edtActionTime.Text = $"On - {node.codeValue}, Off - {node.codeValue2}";
                                    layActionTimeMode.Visibility = ViewStates.Visible;
                                    layActionTime.Visibility = ViewStates.Visible;
                                }
                            }
                            break;
                        // Same lookup as ACTION_TIME_MODE, against the MODE_SAVE codes.
                        case Const.eSettingHoldingMode.MODE_SAVE:
                            if (item.errDescription != "")
                            {
                                edtModeSave.Text = item.errDescription;
                            }
                            else
                            {
                                List<NodeCode> listNodeCode = new List<NodeCode>();
                                listNodeCode = BeanFactory.Info.listCodeGroup.Where(i =>
                                            (i.codeType == Const.eCodeType.SETTING.ToString()) &&
                                            (i.Key == Const.eUnitType.MC_220.ToString()) &&
                                            (i.subGroup == Const.eSettingHoldingMode.MODE_SAVE.ToString())
                                            ).ToList();

                                foreach (NodeCode n in listNodeCode)
                                {
                                    if (n.codeValue == item.unitValue.ToString())
                                    {
                                        edtModeSave.Text = n.Description;
                                        edtModeSave.Tag = n;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        #region CONTROLS EVENT HADLER
        /// <summary>
        /// Keeps the selected gateway; its mac_address is the route for every command and
        /// stored-row query in this activity.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Vali turns the selected text back into the numeric address used by every later command.
        /// </summary>
        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mUnitAddr = ((string)((Spinner)sender).SelectedItem).Vali();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Rebuilds mListSubGroup from mListGroup for the chosen unit type, hands each MODE entry
        /// to the apply button for its setting kind through the Tag, then reads the stored data.
        /// mListGroup holds only entries whose Key is the MC_220 name, so entries survive only when
        /// the selected type's codeValue equals that name. Until this runs, the apply buttons' Tags
        /// are empty and the apply buttons only show a toast.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {

                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                mListSubGroup = mListGroup.Where(i =>
                                i.Key == mNodeUnitType.codeValue &&
                                i.subGroup == Const.eCodeTypeGroup.HOLDING.ToString()
                                ).ToList();

                foreach (NodeCode item in mListSubGroup)
                {
                    // Only entries whose subKey is MODE are attached to buttons; all entries stay
                    // in mListSubGroup for the bulk reads and re-reads.
                    string valueType = item.subKey;
                    if (valueType == "MODE")
                    {
                        Const.eSettingHoldingMode en = item.subKeyAction.ParseEnum<Const.eSettingHoldingMode>();
                        switch (en)
                        {
                            case Const.eSettingHoldingMode.OUTPUT_TYPE:
                                btnModeButton.Tag = item;
                                break;

                            case Const.eSettingHoldingMode.ACTION_TIME_MODE:
                                btnActionTimeMode.Tag = item;
                                break;

                            case Const.eSettingHoldingMode.WAIT_TIME:
                                btnActionTime.Tag = item;
                                break;
                            case Const.eSettingHoldingMode.MODE_SAVE:
                                btnModeSave.Tag = item;
                                break;
                        }
                    }
                }
                await this.ReadData();
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }

        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// The restart check runs on every resume, not only at creation, so returning to this
        /// screen after the app was restarted also closes it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                //앱 비정상 종료시 런쳐화면으로 이동
                if (this.IsRestartApp())
                {
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                ex.LogWrite();
            }
        }
        #region NAV MENU
        /// <summary>
        /// Gives a short vibration and closes the screen. Picker values that have not been applied
        /// are discarded, since nothing is sent until an apply button or btnSave is pressed.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Vibrator(30);
                this.Finish();
            }
            catch (System.Exception ex)
            {
                ex.LogWrite();
            }
        }
        #endregion
    }
}
