/*
 * Shows a settings screen for one RM_5C2 unit, chosen by the gateway MAC address, unit address and
 * unit type passed in the starting intent, and lets the user read and change its button, sync and
 * save modes. Init finds the registered unit record, fills the spinners and wires the buttons.
 * Selecting the unit type builds mListSubGroup and puts each mode's command NodeCode on the
 * matching btnMode* Tag, while each edtMode* Tag holds the option the user picked or ReadData
 * matched. Commands go out through FuncCommand with the "6" code for writes and the "3" code for
 * read requests; the screen does not use a return value from these calls and shows values only by
 * loading DMLUnit485 records in ReadData. Each flow that requests a read clears stored records
 * first and waits fixed delays before ReadData. mNodeGateway and mUnitAddr are set by the spinner
 * handlers and are the target of every command.
 */
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Provider;
using Android.Widget;
using PelteLin.Adapters;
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
using static PelteLin.Const;
using static System.Net.Mime.MediaTypeNames;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// Portrait-only activity; the fields below carry the target unit from the intent through the
    /// spinners to every command handler.
    /// </summary>
    [Android.App.Activity(Label = "SettingRM_5C2", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingRM_5C2 : Android.App.Activity
    {
        #region [프로퍼티 정의]

        /// <summary>
        /// One shared dialog shown by each long flow and dismissed at its end; SetDataSettingAlone
        /// never shows it, so during a full save the dialog opened by BtnSave_Click covers those
        /// calls.
        /// </summary>
        private dProgressDialog mProgress;
        private SwipeRefreshLayout mSwipeRefreshLayout;

        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// mListGroup holds every CTRL_485_TYPE code whose Key is RM_5C2 and is loaded once in
        /// Init; mListSubGroup is cut from it whenever the unit type spinner reports a selection
        /// and drives the read-all and save-all loops and the seconds shown in their progress
        /// messages.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        private List<NodeCode> mListSubGroup = new List<NodeCode>();

        /// <summary>
        /// Init sets the visibility of layModeSave and layModeSync from the firmware version, and
        /// BtnSave_Click reads that visibility back to decide which modes to write.
        /// </summary>
        private LinearLayout layAddr, layModeSave, layModeSync;

        private Spinner cboGateway, cboUnitAddr, cboUnitType;
        private Button btnReadData;
        private Button edtAddr;
        /// <summary>
        /// Each edtMode* button shows an option's Description and keeps the chosen NodeCode in its
        /// Tag; that option's codeValue is the value written to the unit.
        /// </summary>
        private Button edtModeSave, edtModeButton, edtModeSync;
        /// <summary>
        /// Each btnMode* Tag holds the command NodeCode set in CboUnitType_ItemSelected: codeValue
        /// and codeValue2 go to FuncCommand, and codeValue3 is passed to the stored-record delete.
        /// </summary>
        private Button btnModeButton, btnSave, btnModeSave, btnModeSync;

        // 상단 감지
        private ImageView mMenuLeft, mMenuRight;
        private TextView mTxtTitle;

        /// <summary>
        /// Starts as an empty NodeGateway and is replaced when the gateway spinner reports a
        /// selection; every command uses its mac_address.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        private NodeCode mNodeUnitType = new NodeCode();
        /// <summary>
        /// Registered unit record found in Init; its unitVersion_f gates the sync row (1.01), the
        /// save row (1.02) and the per-code version check in BtnReadData_Click.
        /// </summary>
        private NodeUnit mNodeUnit;

        private string mUnitName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mUnitAddress = string.Empty;
        /// <summary>
        /// Parsed from unit_id at start, then overwritten by the address spinner; every command
        /// targets mUnitAddr.ToString().
        /// </summary>
        private int mUnitAddr = 0;
        private string mUnitType = string.Empty;
        /// <summary>
        /// Optional extras; only when both are non-empty does Init also match the function and
        /// start address.
        /// </summary>
        private string mUnitFunc = string.Empty;
        private string mUnitRegAddr = string.Empty;

        #endregion

        #region [화면] OnCreate - 화면을 생성할때 호출됩니다.

        protected async override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Create your application here
                SetContentView(Resource.Layout.layout_settingrm_5c2);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;

                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView mText2 = FindViewById<TextView>(Resource.Id.txt_title);

                try
                {
                    // If Extras is null or a read throws, the exception is only printed, the
                    // fields keep their initial empty strings and 0, and OnCreate continues into
                    // Init with them.
                    mUnitName = Intent.Extras.GetString("unit_name");
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitAddress = Intent.Extras.GetString("unit_id");
                    mUnitAddr = ExternalMethod.ToInt(mUnitAddress);
                    mUnitType = Intent.Extras.GetString("unit_type");
                    mUnitFunc = Intent.Extras.GetString("func");
                    mUnitRegAddr = Intent.Extras.GetString("reg_addr");
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
                // Pull-to-refresh only reloads stored records through ReadData; it sends no
                // request to the unit.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)this.FindViewById<ImageView>(Resource.Id.menu_Left);
                mMenuRight = (ImageView)this.FindViewById<ImageView>(Resource.Id.menu_right);
                mTxtTitle = (TextView)this.FindViewById<TextView>(Resource.Id.txt_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.img_back_dark);
                mMenuRight.SetBackgroundResource(Resource.Drawable.imgico_setting);

                mTxtTitle.Text = string.Format("설정 - {0}", mUnitName);

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init runs after the layout and mProgress exist, because the handlers it wires
                // use both.
                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                await ReadData();
                // The refresh spinner is cleared as soon as ReadData returns, while the progress
                // dialog stays one more second.
                mSwipeRefreshLayout.Refreshing = false;

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        #endregion

        #region [사용자 정의] Init - 화면을 초기화합니다.

        private void Init()
        {
            try
            {
                // 관리 리스트에 있는 유닛의 제어값이 모든 값이 일치할 경우 return
                if (mUnitFunc != null && mUnitRegAddr != null && mUnitFunc != string.Empty && mUnitRegAddr != string.Empty)
                {
                    mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == mMacAddress &&
                                                                        n.unit_type == mUnitType &&
                                                                        n.unit_id == mUnitAddress &&
                                                                        n.function == ExternalMethod.ToInt(mUnitFunc) &&
                                                                        n.req_start_address == ExternalMethod.ToInt(mUnitRegAddr));
                }
                else
                {
                    mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == mMacAddress &&
                                                                        n.unit_type == mUnitType &&
                                                                        n.unit_id == mUnitAddress);
                }

                // 장비 목록 리스트
                mListUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                // Codes for this screen: CTRL_485_TYPE entries keyed RM_5C2.
                mListGroup = BeanFactory.Info.listCodeGroup
                                           .Where(i => i.codeType == eCodeType.CTRL_485_TYPE.ToString()
                                                    && i.Key == eUnitType.RM_5C2.ToString()
                                           ).ToList();

                // 게이트웨이 정보 표출
                cboGateway = (Spinner)this.FindViewById<Spinner>(Resource.Id.cboGateway);
                // cboGateway and cboUnitType are disabled below, so their values come only from
                // what the helpers select when the spinners are filled; cboUnitAddr stays enabled,
                // so the user can point every command at another address.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                // UNIT 어드레스 표출
                cboUnitAddr = (Spinner)this.FindViewById<Spinner>(Resource.Id.cboUnitAddr);
                // The argument is one less than the address, so unit_id "5" passes 4, together
                // with 1 and 254.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, mUnitAddr - 1, 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = (Spinner)this.FindViewById<Spinner>(Resource.Id.cboUnitType);

                List<NodeCode> listUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                // The type list is limited to codes whose groupType is UNIT485.
                List<NodeCode> listTemp = listUnitType.Where(n => n.groupType == eUnitLocation.UNIT485.ToString()).ToList();

                FuncControl.SpinnerCodeValue(listTemp, ref cboUnitType, this, mUnitType, eAlignH.Left);
                // Until this handler runs, the btnMode* Tags are null and the save buttons show a
                // toast instead of sending.
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                // ============== 하단 설정 ==============

                // 데이터 가져오기
                btnReadData = (Button)this.FindViewById<Button>(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                layModeSync = (LinearLayout)this.FindViewById<LinearLayout>(Resource.Id.layModeSync);
                // mNodeUnit is dereferenced here, so a failed lookup sends Init to its catch and
                // leaves every handler below unattached. With unitVersion_f 1.01 the sync row
                // shows and the save row hides; 1.00 hides both.
                if (mNodeUnit.unitVersion_f >= 1.01) layModeSync.Visibility = Android.Views.ViewStates.Visible; else layModeSync.Visibility = Android.Views.ViewStates.Gone;

                layModeSave = (LinearLayout)this.FindViewById<LinearLayout>(Resource.Id.layModeSave);
                if (mNodeUnit.unitVersion_f >= 1.02) layModeSave.Visibility = Android.Views.ViewStates.Visible; else layModeSave.Visibility = Android.Views.ViewStates.Gone;

                // ## 모드 저장
                edtModeSave = (Button)this.FindViewById<Button>(Resource.Id.edtModeSave);
                edtModeSave.Click += EdtModeSave_Click;

                btnModeSave = (Button)this.FindViewById<Button>(Resource.Id.btnModeSave);
                btnModeSave.Click += BtnModeSave_Click;

                // ## 버튼 감지
                edtModeButton = (Button)this.FindViewById<Button>(Resource.Id.edtModeButton);
                edtModeButton.Click += EdtModeButton_Click;

                btnModeButton = (Button)this.FindViewById<Button>(Resource.Id.btnModeButton);
                btnModeButton.Click += BtnModeButton_Click;

                // ## 동기화 모드
                edtModeSync = (Button)this.FindViewById<Button>(Resource.Id.edtModeSync);
                edtModeSync.Click += EdtModeSync_Click;

                btnModeSync = (Button)this.FindViewById<Button>(Resource.Id.btnModeSync);
                btnModeSync.Click += BtnModeSync_Click;

                // ## 전체 저장
                btnSave = (Button)this.FindViewById<Button>(Resource.Id.btnSave);
                btnSave.Click += BtnSave_Click;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 종합 저장 이벤트
        private async void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Seconds shown are count*1.5 twice, i.e. count*3; with 4 entries in mListSubGroup
                // the message says 12.
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", (mListSubGroup.Count * 1.5) + (mListSubGroup.Count * 1.5)));
                mProgress.Show();

                // The button mode is always written, then sync and save only when their rows are
                // visible, each followed by a 1.5 second pause; SetDataSettingAlone reports a
                // missing command with a toast but returns normally, so the save goes on.
                await SetDataSettingAlone(btnModeButton, edtModeButton);
                await Task.Delay(1500);

                if (layModeSync.Visibility == Android.Views.ViewStates.Visible)
                {
                    await SetDataSettingAlone(btnModeSync, edtModeSync);
                    await Task.Delay(1500);
                }

                if (layModeSave.Visibility == Android.Views.ViewStates.Visible)
                {
                    await SetDataSettingAlone(btnModeSave, edtModeSave);
                    await Task.Delay(1500);
                }

                // Called here with an empty third argument, while the single-setting flows pass
                // the command's codeValue3.
                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                foreach (NodeCode code in mListSubGroup)
                {
                    // Entries for hidden rows are skipped, so reads follow the same firmware
                    // gating as the writes above.
                    if (code.subKeyAction == eSettingHoldingMode.MODE_SYNC.ToString() && layModeSync.Visibility == Android.Views.ViewStates.Gone) continue;
                    if (code.subKeyAction == eSettingHoldingMode.MODE_SAVE.ToString() && layModeSave.Visibility == Android.Views.ViewStates.Gone) continue;

                    // When the register string codeValue2 contains "{1}", the read request passes
                    // "0" and "1" as its last arguments; otherwise it passes only "1".
                    if (code.codeValue2.Contains("{1}"))
                        await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue, "3", code.codeValue2, "0", "1");
                    else
                        await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue, "3", code.codeValue2, "1");

                    await Task.Delay(1500);
                }

                // Runs after the whole loop, so the fields show whatever records have arrived by
                // then.
                await ReadData();
                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                mProgress.Dismiss();
                FuncLog.LogWrite(ex);
            }
        }

        // 개별 저장 이벤트
        private async Task SetDataSettingAlone(object sender, object obj)
        {
            // Sends one setting without its own dialog, delay, record clearing or read-back;
            // BtnSave_Click supplies those around it.
            try
            {
                NodeCode nodeCode = null;

                nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode nodeValue = null;
                if (obj != null)
                {
                    // Only Button and Spinner sources are read; any other type, or a null Tag,
                    // leaves nodeValue null, and nothing is sent and no message is shown.
                    if (obj is Button) nodeValue = (NodeCode)((Button)obj).Tag;
                    else if (obj is Spinner) nodeValue = (NodeCode)((Spinner)obj).Tag;
                }

                if (nodeValue != null)
                {
                    // Both codeValue and codeValue2 of the chosen option are converted to int and
                    // sent as two values, unlike SetDataSetting, which sends codeValue only.
                    int funcVal1 = ExternalMethod.ToInt(nodeValue.codeValue);
                    int funcVal2 = ExternalMethod.ToInt(nodeValue.codeValue2);
                    await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, funcVal1.ToString(), funcVal2.ToString());
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 불러온 정보에서 Data Type 에 따른 기능값을 변경 후 해당 기능에 맞게 Data 데이터를 빌드하여 데이터 쓰기
        private async void BtnModeSave_Click(object sender, EventArgs e)
        {
            // The sender's Tag is the save command and edtModeSave's Tag is the value, so
            // SetDataSetting takes both from these two buttons.
            await SetDataSetting(sender, edtModeSave);
        }

        private async void EdtModeSave_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> mListType = new List<NodeCode>();
                // Options for the save mode: SETTING codes keyed RM_5C2 in the MODE_SAVE subgroup.
                mListType = BeanFactory.Info
                                       .listCodeGroup
                                       .Where(i => i.codeType == eCodeType.SETTING.ToString() &&
                                                   i.Key == eUnitType.RM_5C2.ToString() &&
                                                   i.subGroup == eSettingHoldingMode.MODE_SAVE.ToString()).ToList();

                NodeCode code = (NodeCode)edtModeSave.Tag;
                // A null Tag is replaced by an empty NodeCode so its codeValue can still be passed
                // to the dialog as the current choice.
                if (code == null) code = new NodeCode();

                // Only Text and Tag change here; nothing is sent until btnModeSave or btnSave is
                // pressed.
                NodeCode data = await FuncWidgets.AlertListNodeCodeAsync(this, "저장 여부", "최종 동작 저장 여부를 선택하세요.", mListType, code.codeValue);

                edtModeSave.Text = data.Description;
                edtModeSave.Tag = data;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 불러온 정보에서 스위치 상태 TYPE, SELECT 에 따라 변경 후 해당 기능에 맞게 Data 데이터를 빌드하여 데이터 쓰기
        private async void EdtModeButton_Click(object sender, EventArgs e)
        {
            // Same pattern as EdtModeSave_Click, using the MODE_BUTTON subgroup.
            List<NodeCode> mListType = new List<NodeCode>();
            mListType = BeanFactory.Info
                                   .listCodeGroup
                                   .Where(i => i.codeType == eCodeType.SETTING.ToString() &&
                                               i.Key == eUnitType.RM_5C2.ToString() &&
                                               i.subGroup == eSettingHoldingMode.MODE_BUTTON.ToString()).ToList();

            NodeCode code = (NodeCode)edtModeButton.Tag;
            if (code == null) code = new NodeCode();

            NodeCode data = await FuncWidgets.AlertListNodeCodeAsync(this, "스위치 모드", "스위치 모드를 선택하세요.", mListType, code.codeValue);

            edtModeButton.Text = data.Description;
            edtModeButton.Tag = data;
        }

        private async void BtnModeButton_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtModeButton);
        }

        private async void EdtModeSync_Click(object sender, EventArgs e)
        {
            // Same pattern, using the MODE_SYNC subgroup.
            List<NodeCode> mListType = new List<NodeCode>();
            mListType = BeanFactory.Info
                                   .listCodeGroup
                                   .Where(i => i.codeType == eCodeType.SETTING.ToString() &&
                                               i.Key == eUnitType.RM_5C2.ToString() &&
                                               i.subGroup == eSettingHoldingMode.MODE_SYNC.ToString()).ToList();

            NodeCode code = (NodeCode)edtModeSync.Tag;
            if (code == null) code = new NodeCode();

            NodeCode data = await FuncWidgets.AlertListNodeCodeAsync(this, "동기화 모드", "동작 동기화 모드를 선택하세요.", mListType, code.codeValue);

            edtModeSync.Text = data.Description;
            edtModeSync.Tag = data;
        }

        private async void BtnModeSync_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtModeSync);
        }

        //개별 저장 이벤트
        private async Task SetDataSetting(object sender, Button button)
        {
            try
            {
                // The command comes from the sender's Tag and the value from the given button's
                // Tag; if either is missing, a toast is shown and no dialog opens.
                NodeCode nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode InfoCode = (NodeCode)button.Tag;
                if (InfoCode == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();

                // An option with codeValue "2" gives funcVal 2, and "2" is the value sent.
                int funcVal = ExternalMethod.ToInt(InfoCode.codeValue);
                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, funcVal.ToString());

                // After the write, the flow waits 3 seconds, clears the stored records matching
                // codeValue3, requests one read with "3", waits 2 more seconds and reloads through
                // ReadData, roughly 5 seconds plus call time.
                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        // 불러온 정보에서 Data Type 에 따른 기능값을 변경 후 해당 기능에 맞게 Data 데이터를 빌드하여 데이터 쓰기
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                // Works like SetDataSetting, but takes the value from the button's Text rather
                // than its Tag.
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

                // With Text "12.5" and pMultiple 10, the value 125 is passed to getUnsigned, and
                // its result is sent as the single value.
                double val = ExternalMethod.ToDouble(button.Text);
                int unit = FuncMath.getUnsigned(val * pMultiple);

                await FuncCommand.CommandControlHoldingAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, unit.ToString());

                await Task.Delay(3000);

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        // 정수값 번호 입력
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                // The current Text is the dialog's default. The range is passed to the dialog and
                // checked again on return; an out-of-range result leaves Text unchanged and shows
                // a toast.
                int getNum = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToInt(button.Text));

                if (getNum >= minValue && getNum <= maxValue)
                {
                    button.Text = string.Format("{0}", getNum);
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

        // 실수값 번호 입력
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                // Double version of InputData with the same range check.
                double getNum = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, ExternalMethod.ToDouble(button.Text));

                if (getNum >= minValue && getNum <= maxValue)
                {
                    button.Text = string.Format("{0}", getNum);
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

        // 새로운 장비 데이터 요청
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is 3 seconds per entry; 3 entries show 9.
                mProgress.SetMessage(string.Format("최대 {0}초까지 시간이 소요 됩니다.", mListSubGroup.Count * 3));
                mProgress.Show();

                await DMLUnit485.GetFindAddrDeleteAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), "");

                foreach (NodeCode code in mListSubGroup)
                {
                    // codeValue4 is compared as a version: an entry with "1.02" is skipped on a
                    // unit reporting 1.01.
                    if (FuncMath.ValFloat(code.codeValue4) > mNodeUnit.unitVersion_f) continue;

                    await FuncCommand.CommandControlHoldingFindAsync(mNodeGateway.mac_address, mUnitAddr.ToString(), code.codeValue, "3", code.codeValue2, "1");
                    // The pause between requests is 2.5 seconds each.
                    await Task.Delay(2500);
                }

                await Task.Delay(1000);

                await ReadData();

                await Task.Delay(1000);

                mProgress.Dismiss();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

        private async Task ReadData()
        {
            try
            {
                // Loads the stored records for the current gateway and unit address; these are
                // what the read requests fill.
                Task<List<NodeUnit485>> task1 = DMLUnit485.GetFindAddrListAsync(mNodeGateway.mac_address, mUnitAddr);

                List<NodeUnit485> list = await task1;
                foreach (NodeUnit485 nodeUnit in list)
                {
                    // Each record's unitStartAddress is parsed into a mode; values other than the
                    // three cases pass through the switch without effect.
                    switch (ExternalMethod.ParseEnum<eSettingHoldingMode>(nodeUnit.unitStartAddress))
                    {
                        case eSettingHoldingMode.MODE_BUTTON:
                            // Only an exact empty string counts as success; null or any message
                            // takes this branch, which puts the text in the field and leaves its
                            // Tag unchanged.
                            if (nodeUnit.errDescription != "")
                            {
                                ((TextView)edtModeButton).Text = nodeUnit.errDescription;
                            }
                            else
                            {
                                List<NodeCode> mListGroup = new List<NodeCode>();
                                mListGroup = BeanFactory.Info
                                                        .listCodeGroup
                                                        .Where(i => i.codeType == eCodeType.SETTING.ToString() &&
                                                                    i.Key == eUnitType.RM_5C2.ToString() &&
                                                                    i.subGroup == eSettingHoldingMode.MODE_BUTTON.ToString()).ToList();
                                foreach (NodeCode code in mListGroup)
                                {
                                    // The option is matched by comparing codeValue with
                                    // unitValue.ToString(), so unitValue 1 matches codeValue "1";
                                    // with no match, the field keeps its previous Text and Tag.
                                    if (code.codeValue == nodeUnit.unitValue.ToString())
                                    {
                                        ((TextView)edtModeButton).Text = code.Description;
                                        ((TextView)edtModeButton).Tag = code;
                                        break;
                                    }
                                }
                            }
                            break;
                        case eSettingHoldingMode.MODE_SYNC:
                            if (nodeUnit.errDescription != "")
                            {
                                ((TextView)edtModeSync).Text = nodeUnit.errDescription;
                            }
                            else
                            {
                                List<NodeCode> mListGroup = new List<NodeCode>();
                                mListGroup = BeanFactory.Info
                                                        .listCodeGroup
                                                        .Where(i => i.codeType == eCodeType.SETTING.ToString() &&
                                                                    i.Key == eUnitType.RM_5C2.ToString() &&
                                                                    i.subGroup == eSettingHoldingMode.MODE_SYNC.ToString()).ToList();

                                foreach (NodeCode code in mListGroup)
                                {
                                    if (code.codeValue == nodeUnit.unitValue.ToString())
                                    {
                                        ((TextView)edtModeSync).Text = code.Description;
                                        ((TextView)edtModeSync).Tag = code;
                                        break;
                                    }
                                }
                            }
                            break;
                        case eSettingHoldingMode.MODE_SAVE:
                            if (nodeUnit.errDescription != "")
                            {
                                ((TextView)edtModeSave).Text = nodeUnit.errDescription;
                            }
                            else
                            {
                                List<NodeCode> mListGroup = new List<NodeCode>();
                                mListGroup = BeanFactory.Info
                                                        .listCodeGroup
                                                        .Where(i => i.codeType == eCodeType.SETTING.ToString() &&
                                                                    i.Key == eUnitType.RM_5C2.ToString() &&
                                                                    i.subGroup == eSettingHoldingMode.MODE_SAVE.ToString()).ToList();

                                foreach (NodeCode code in mListGroup)
                                {
                                    if (code.codeValue == nodeUnit.unitValue.ToString())
                                    {
                                        ((TextView)edtModeSave).Text = code.Description;
                                        ((TextView)edtModeSave).Tag = code;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 게이트웨이 선택 시
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Every later command reads mac_address from this object.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 유닛 번호 선택 시
        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Replaces the address used by all commands and by ReadData.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 유닛 타입 선택 시
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // mListGroup already holds only Key RM_5C2, so mListSubGroup is empty unless the
                // selected type's codeValue is also RM_5C2.
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;

                mListSubGroup = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue &&
                                                      i.subGroup == eCodeTypeGroup.HOLDING.ToString()
                                                ).ToList();
                foreach (NodeCode code in mListSubGroup)
                {
                    // Only subKey "MODE" entries set button Tags; other HOLDING entries stay in
                    // the list for the read-all and save-all loops.
                    switch (code.subKey)
                    {
                        case "MODE":
                            switch (ExternalMethod.ParseEnum<eSettingHoldingMode>(code.subKeyAction))
                            {
                                case eSettingHoldingMode.MODE_BUTTON:
                                    ((Button)btnModeButton).Tag = code;
                                    break;
                                case eSettingHoldingMode.MODE_SYNC:
                                    ((Button)btnModeSync).Tag = code;
                                    break;
                                case eSettingHoldingMode.MODE_SAVE:
                                    ((Button)btnModeSave).Tag = code;
                                    break;
                            }
                            break;
                    }
                }
                // Shows the stored values for the unit as soon as the command Tags are in place.
                await ReadData();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // 프로그래스바 종료
        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {

        }

        #endregion

        #region [화면] OnResume - 화면 표출

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Call Activity Finish
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 닫기 버튼 이벤트
        /// </summary>    
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Vibrates briefly, then closes the screen.
                FuncSystem.Vibrator(this, 30);
                Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion
    }
}
