/*
 * Shows the event-type automatic mode settings of one gateway as a reorderable, searchable list.
 * From that list the user can add, copy, modify, enable or delete settings. Picking a gateway in
 * the spinner stores its MAC address in preferences and triggers RefreshList, which reloads node
 * units and mode settings through DMLGroup and DMLAutoMode and filters them by gateway, alarm-only
 * flag and the manager toggle into mListEvent. RefreshDisplay then narrows mListEvent by the
 * search box into mListEventSearch and hands that to the adapter, so every refresh path calls the
 * two in that order. A reorder flagged by the adapter's positionChange is written back before each
 * reload and on pause, and row menus go through a nested listener that opens AutoAdd or runs a
 * password-confirmed delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using Newtonsoft.Json;
using PelteLin.Control;
using Android.OS;
using System.Threading;
using Android.Util;
using Android.Graphics;
using Android.Text;
using static Android.Views.View;
using AndroidX.SwipeRefreshLayout.Widget;
using System.Text.RegularExpressions;
using PelteLin.Process;
using PelteLin.Simple;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.Mode
{
    /// <summary>
    /// Activity locked to portrait; it implements the click and long-click listener interfaces,
    /// though clicks on the header buttons come through the Click events wired in OnCreate.
    /// </summary>
    [Activity(Label = "Mode Auto List", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AutoList : Activity,
        View.IOnClickListener,
        PelteLin.Simple.IOnLongClickListener
    {
        /// <summary>
        /// Pull-to-refresh container; its own indicator is stopped at once in
        /// SwipeRefreshLayout_Refresh and progressBar shows the reload instead.
        /// </summary>
        SwipeRefreshLayout mSwipeRefreshLayout;

        bool mIsRequestIgnoreBatteryOptimization = false;

        /// <summary>
        /// Shown while RefreshList runs and hidden on each of its exit paths and again in OnStop.
        /// </summary>
        public ProgressBar progressBar;

        Thread mThread;

        /// <summary>
        /// Gateway currently picked in cboGateway; null until the spinner's selection handler runs,
        /// and OnResume skips its delayed refresh while it is null.
        /// </summary>
        NodeGateway mNodeGateway;
        private Context mContext;
        /// <summary>
        /// Drag support for the list rows; Init sets dragEnabled only after the helper is attached
        /// to mRecyclerView.
        /// </summary>
        public ItemTouchHelperCallback mItemTouchHelperCallback;
        private ItemTouchHelper mItemTouchHelper;
        /// <summary>
        /// Full list for the chosen gateway after RefreshList's filters; searching never changes
        /// it, it only reads from it.
        /// </summary>
        List<NodeModeSetting> mListEvent = new List<NodeModeSetting>();
        /// <summary>
        /// Subset of mListEvent whose text matches the search pattern; this is the list the adapter
        /// shows after RefreshDisplay.
        /// </summary>
        List<NodeModeSetting> mListEventSearch = new List<NodeModeSetting>();
        private ListEventSettingAdapter mListEventSettingAdapter;
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private Spinner cboGateway;
        RecyclerView mRecyclerView;
        private TextView mTxtTitle;
        EditText edtSearch;
        ToggleButton swManager;
        LinearLayout laySort;
        /// <summary>
        /// Sends use-flag changes for single items; its ControlComplete event redraws the affected
        /// row.
        /// </summary>
        DeviceControl mDeviceControl;

        /// <summary>
        /// Wires the header buttons, search box and pull-to-refresh, then leaves the rest to Init;
        /// an exception anywhere is only logged, so the screen can be left partly set up.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.acvitiy_auto_mode_list);
                mContext = this;

                progressBar = (ProgressBar)FindViewById(Resource.Id.progressBar);
                mMenuLeft = (ImageView)FindViewById(Resource.Id.btn_menu_left);
                mMenuRight = (ImageView)FindViewById(Resource.Id.btn_menu_right);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txt_title);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_back_);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_plus);
                mTxtTitle.Text = "자동 동작 설정";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                edtSearch = (EditText)FindViewById(Resource.Id.edt_search);
                edtSearch.Visibility = ViewStates.Visible;
                edtSearch.TextChanged += EdtSearch_TextChanged;

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_container);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs the filter on every text change; nothing is reloaded from the server here, only the
        /// already loaded mListEvent is searched.
        /// </summary>
        private async void EdtSearch_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            await RefreshDisplay();

        }
        /// <summary>
        /// Turns the search text into a regular expression in which a bare Hangul initial consonant
        /// matches any syllable starting with it, filters mListEvent by matching each item's
        /// ToString() against it and gives the result to the adapter. It awaits nothing, so it
        /// completes synchronously.
        /// </summary>
        private async Task RefreshDisplay()
        {
            try
            {

                // The three tables run in parallel: DddingChar[j] is an initial consonant,
                // DddingTxt[j] is the first syllable with that initial, and DddingNum[j] is that
                // syllable's Unicode code point.
                char[] DddingChar = new char[] {
                    'ㄱ', 'ㄲ', 'ㄴ', 'ㄷ', 'ㄸ', 'ㄹ', 'ㅁ', 'ㅂ', 'ㅃ', 'ㅅ', 'ㅆ', 'ㅇ', 'ㅈ', 'ㅉ', 'ㅊ', 'ㅋ', 'ㅌ', 'ㅍ', 'ㅎ' };

                String[] DddingTxt = new String[] {
            "가", "까", "나", "다", "따", "라", "마", "바", "빠", "사", "싸", "아", "자", "짜", "차", "카", "타", "파", "하" };

                // DddingNum has one entry more than DddingChar so that DddingNum[j + 1] always
                // exists; its last value, 55204, lies one past the final Hangul syllable, so the
                // range built for 'ㅎ' ends at that final syllable.
                int[] DddingNum = new int[] {
            44032, 44620, 45208, 45796, 46384, 46972, 47560, 48148, 48736, 49324, 49912, 50500, 51088, 51676, 52264, 52852, 53440, 54028, 54616, 55204 };
                string search_text = edtSearch.Text.ToString();
                string pattern = "";
                for (int i = 0; i < search_text.Length; i++)
                {
                    // Characters from 0x3131 up to, but not including, the first syllable 0xAC00
                    // are compatibility jamo; only those found in DddingChar add a range, so any
                    // other jamo, such as a lone vowel, is dropped from the pattern.
                    if (search_text[i] >= 0x3131 && search_text[i] < 0xAC00)
                    {
                        for (int j = 0; j < DddingChar.Length; j++)
                        {
                            if (search_text[i] == DddingChar[j])
                            {
                                // Example: searching "ㄴ1" gives j = 2 and the pattern "[나-" +
                                // (char)(45796 - 1) + "]1", a range covering every syllable from 나
                                // up to the one just before 다, followed by a literal 1.
                                pattern += "[" + DddingTxt[j] + "-" + (char)(DddingNum[(j + 1)] - 0x01) + "]";
                            }
                        }
                    }
                    else
                    {
                        // Complete syllables, Latin letters and digits are copied as they are, so
                        // a full syllable only matches itself.
                        pattern += search_text[i];
                    }
                }

                // An empty search gives an empty pattern, which Regex.IsMatch finds in every
                // string, so the whole list is shown.
                if (mListEvent  != null)
                {
                    mListEventSearch = mListEvent.Where(ae => Regex.IsMatch(ae.ToString(), pattern)).ToList();
                    if (mListEventSettingAdapter != null)
                    {
                        // The adapter is pointed at the filtered list, so its row positions refer
                        // to mListEventSearch rather than mListEvent.
                        mListEventSettingAdapter.lstEventUnit = mListEventSearch;
                        mListEventSettingAdapter.NotifyDataSetChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Builds the control helper, shows the manager toggle only to manager or setup users,
        /// loads the eligible gateways into the spinner and sets up the recycler view with its
        /// adapter and drag helper.
        /// </summary>
        private void Init()
        {
            mDeviceControl = new DeviceControl(this);
            mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

            // The sorting controls from the shared layout are hidden on this screen.
            laySort = (LinearLayout)FindViewById(Resource.Id.lay_sort);
            if(laySort != null)
            {
                laySort.Visibility = ViewStates.Gone;
            }

            swManager = (ToggleButton)FindViewById(Resource.Id.sw_manager);
            if(swManager != null)
            {
                if (BeanFactory.User.UserAuth.Manager || BeanFactory.User.Setup)
                    swManager.Visibility = ViewStates.Visible;
                else
                    swManager.Visibility = ViewStates.Gone;
            }

            swManager.CheckedChange += SwManager_CheckedChange;
                        

            cboGateway = FindViewById<Spinner>(Resource.Id.spn_gateway);
            cboGateway.ItemSelected += CboGateway_ItemSelected;

            var lstGateway = new List<NodeGateway>();
            // Only gateways whose firmware type is NONE, GW_485_AI, LORA_GW or GW_PC are offered.
            lstGateway = BeanFactory.Current.listGateway.FindAll
                 (n => n.eFirmwareVersionType == Const.eFirmwareType.NONE || n.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI || n.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || n.eFirmwareVersionType == Const.eFirmwareType.GW_PC).ToList();
            if (lstGateway.Count > 0)
            {
                // The MAC address saved by the selection handler is passed so the spinner can
                // preselect the gateway chosen last time.
                var mac_address = FuncSystem.getPreferencesString(this, Const.eSaveKey.list_mac_address.ToString());
                FuncControl.SpinnerGatewayList(ref cboGateway, this, lstGateway, false, mac_address);
            }
            else
            {
                // With no eligible gateway the user can only confirm the dialog, which closes the
                // activity.
                AlertDialog.Builder builderAlert = new AlertDialog.Builder(this);
                builderAlert.SetMessage("등록 할 수 있는 보드가 존재하지 않습니다.");
                builderAlert.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    Finish();
                });
                Dialog dialogConfirm = builderAlert.Create();
                dialogConfirm.Show();
            }

            mRecyclerView = (RecyclerView)FindViewById(Resource.Id.recyclerView);
            // A one-column grid lays the rows out as a plain vertical list.
            GridLayoutManager mLayoutManager = new GridLayoutManager(this, 1);
            mRecyclerView.SetLayoutManager(mLayoutManager);

            RecyclerDecoration DecoItemination = new RecyclerDecoration(2);
            mRecyclerView.AddItemDecoration(DecoItemination);
                        
            // The adapter starts on mListEvent, which is still empty here; RefreshDisplay later
            // replaces its list.
            mListEventSettingAdapter = new ListEventSettingAdapter(mListEvent, BeanFactory.Current.listNodeUnit, this);
            mListEventSettingAdapter.ItemMenuClick += MListEventSettingAdapter_ItemMenuClick;
            mListEventSettingAdapter.ItemUseFlag += MListEventSettingAdapter_ItemUseFlag;                           

            mRecyclerView.SetAdapter(mListEventSettingAdapter);
            mItemTouchHelperCallback = new ItemTouchHelperCallback(mListEventSettingAdapter);
            mItemTouchHelper = new ItemTouchHelper(mItemTouchHelperCallback);
            mItemTouchHelper.AttachToRecyclerView(mRecyclerView);

            // The adapter's positionChange flag is what RefreshList and OnPause check before
            // writing the current order back.
            mItemTouchHelperCallback.dragEnabled = true;
         }

        /// <summary>
        /// The toggle changes which items pass RefreshList's manager and setup filter, so the list
        /// is reloaded and refiltered.
        /// </summary>
        private async void SwManager_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            await RefreshList();
            await RefreshDisplay();
        }

        /// <summary>
        /// Takes the gateway from the spinner, remembers its MAC in preferences for the next visit,
        /// then reloads; this is the only shown place that assigns mNodeGateway.
        /// </summary>
        private async void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
                FuncSystem.setPreferences(this, Const.eSaveKey.list_mac_address.ToString(), mNodeGateway.mac_address);


                await RefreshList();
                await RefreshDisplay();
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Redraws only the row of the item the DeviceControl acted on, using the position stored
        /// in that item; other senders' tags are ignored.
        /// </summary>
        private void MDeviceControl_ControlComplete(object sender, bool e)
        {
            try
            {
                if(((DeviceControl)sender).Tag is NodeModeSetting)
                {
                    var basic = (NodeModeSetting)((DeviceControl)sender).Tag;
                    mListEventSettingAdapter.NotifyItemChanged(basic.position);
                }
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);  
            }
        }

        /// <summary>
        /// Hides the progress bar so it is not left visible when the activity comes back.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (progressBar != null)
                progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// A null adapter means Init did not get as far as creating it, so only
        /// FuncSystem.IsRestartApp is called. Otherwise a pending reorder is written back before
        /// leaving: LORA_GW, GW_PC and NONE gateways use UpdateFlagList_New, all others
        /// UpdateFlagList. The flag is cleared whether or not the save worked; a failure only shows
        /// an alert.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            if(mListEventSettingAdapter == null)
            {
                FuncSystem.IsRestartApp(this);
                return;
            }

            if(mListEventSettingAdapter.positionChange)
            {
                var isResult = false;
                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                {
                    isResult = DMLAutoMode.UpdateFlagList_New(mListEventSettingAdapter.lstEventUnit);
                    mListEventSettingAdapter.positionChange = false;
                }
                else
                {
                    isResult = DMLAutoMode.UpdateFlagList(mListEventSettingAdapter.lstEventUnit);
                    mListEventSettingAdapter.positionChange = false;
                }

                if (!isResult)
                {
                    FuncLog.Alert(this, "알림 설정을 등록하는데 실패하였습니다.");
                }
            }

        }

        /// <summary>
        /// Reloads 100 ms after resuming, posted to the main looper, but only once a gateway has
        /// been selected; before that, CboGateway_ItemSelected is what triggers loading.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                if (mNodeGateway != null)
                {
                    var handler = new Handler(Looper.MainLooper);
                    // The async lambda runs on the main thread, so RefreshList and RefreshDisplay
                    // can update views directly.
                    Action action = async () =>
                    {
                        await RefreshList();
                        await RefreshDisplay();
                    };
                    handler.PostDelayed(action, 100);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnResume();
        }
       
        /// <summary>
        /// Opens AutoAdd in ADD mode for the currently selected gateway's MAC with an empty
        /// schedule_key; the request code 0 is used with StartActivityForResult.
        /// </summary>
        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {                
                Intent intent = null;
                intent = new Intent(this, typeof(AutoAdd));
                intent.PutExtra("mac_address", mNodeGateway.mac_address);
                intent.PutExtra("schedule_key", "");

                intent.PutExtra("mode", Const.eMode.ADD.ToString());
                intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Popup-menu form of the add action: for action_add it sends the same extras as
        /// BtnMenuRight_Click, and other menu items do nothing.
        /// </summary>
        private void MenuRight_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(AutoAdd));

                AlertDialog.Builder builderAlert = new AlertDialog.Builder(this);
                string password = string.Empty;
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                switch (e.Item.ItemId)
                {
                    case Resource.Id.action_add:
                        intent.PutExtra("mac_address", mNodeGateway.mac_address);
                        intent.PutExtra("schedule_key", "");

                        intent.PutExtra("mode", Const.eMode.ADD.ToString());
                        intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                        StartActivityForResult(intent, 0);
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Gives a short vibration as feedback before closing with Result.Ok.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {

            FuncSystem.Vibrator(this, 30);

            // The result is set before Finish, which is when it is taken for the caller.
            try
            {
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }

        /// <summary>
        /// Vibrates and returns true, telling Android the long click was consumed; false is
        /// returned only after a logged exception.
        /// </summary>
        public bool OnLongClick(View view)
        {
            try
            {
                FuncSystem.Vibrator(this, 100);

                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Required by View.IOnClickListener; the header buttons use the Click events wired in
        /// OnCreate instead.
        /// </summary>
        public void OnClick(View view)
        {
        }

        /// <summary>
        /// Popup handler for one row: it keeps the activity and the item the menu was opened for,
        /// so each menu choice acts on that item.
        /// </summary>
        private class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            readonly AutoList myList;
            readonly ListEventSettingAdapter myAdapter;
            readonly NodeModeSetting myItemTag;

            public MyOnMenuItemClickListener(AutoList pActivity,
                ListEventSettingAdapter adapter, NodeModeSetting itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            /// <summary>
            /// Copy and modify open AutoAdd with the item's MAC and eventKey in COPY or UPDATE
            /// mode; delete opens a confirmation dialog. Returns true for any menu item and false
            /// only after a logged exception.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                try
                {                   
                    Intent intent = new Intent(myList, typeof(AutoAdd));
                    intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                    AlertDialog.Builder builderAlert = new AlertDialog.Builder(myList);
                    EditText edtPassword = new EditText(myList);
                    string password = string.Empty;
                    InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);

                    switch (item.ItemId)
                    {
                        case Resource.Id.action_copy:
                             
                            intent.PutExtra("mac_address", myItemTag.macAddress);
                            intent.PutExtra("schedule_key", myItemTag.eventKey);
                            intent.PutExtra("mode", Const.eMode.COPY.ToString());

                            FuncSystem.ShowActivity(myList, intent);
                            break;

                        case Resource.Id.action_delete:
                            // The message lists the item's days, time window or cycle, condition
                            // and action so the user sees what is being deleted.
                            builderAlert.SetTitle(string.Format("이벤트 설정 삭제 \r\n"));
                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            String strDay = FuncStateString.DayOfWeekStringFromBinary(myItemTag.dayOfWeekBin);
                            var item_start_end_time_cycle = FuncStateString.StartEndTimeCycle(myItemTag);
                            var strCondition = FuncStateString.EventUnitCondition(myItemTag, myItemTag.nodeUnitCondition);
                            var strAction = FuncStateString.EventUnitAction(myItemTag, myItemTag.nodeUnitAction);
                            builderAlert.SetMessage(string.Format("\r\n{0} {1}\r\n{2} {3}\r\n\r\n이벤트 설정을 삭제 하시겠습니까?", 
                                                strDay, item_start_end_time_cycle, strCondition, strAction));
                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            builderAlert.SetView(edtPassword);
                            // Forces the soft keyboard up for the password field; both dialog
                            // buttons toggle it again when pressed.
                            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                            builderAlert.SetPositiveButton("확인", async (senderAlert, args) =>
                            {
                                password = edtPassword.Text;
                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                                // Deletion goes ahead only if FuncAuth.CheckPhoneLastNumber
                                // accepts the typed text; otherwise an alert is shown and nothing
                                // is deleted.
                                if (FuncAuth.CheckPhoneLastNumber(password))
                                {
                                    var isResult = false;

                                    FuncLog.AlertProgress(myList, "이벤트를 삭제 중입니다.");
                                    // Same firmware split as the reorder save: LORA_GW, GW_PC and
                                    // NONE use Delete_New, other gateways Delete; Task.Run moves
                                    // the call off the UI thread while the progress dialog is
                                    // shown.
                                    if(myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                    {
                                        isResult = await Task.Run(() => DMLAutoMode.Delete_New(myItemTag.macAddress, myItemTag.eventKey.ToString()));
                                    }
                                    else
                                    {
                                        isResult = await Task.Run(() => DMLAutoMode.Delete(myItemTag.macAddress, myItemTag.eventKey.ToString()));
                                    }
                                    
                                    if (isResult)
                                    {
                                        // After a successful delete the gateway is sent a
                                        // RECONNECT command, and only when both succeed is success
                                        // reported and the list reloaded; a failed command reports
                                        // failure even though the delete itself succeeded.
                                        if(DMLGateway.CommandController(myItemTag.macAddress, Const.eCMDPowerController.RECONNECT, 0, 0, ""))
                                        {
                                            // Every branch ends the progress dialog with the same
                                            // text it was opened with.
                                            FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                            FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되었습니다.");
                                            await myList.RefreshList();
                                            await myList.RefreshDisplay();
                                        }
                                        else
                                        {
                                            FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                            FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되지 않았습니다.");
                                        }
                                    }
                                    else
                                    {
                                        FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                        FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되지 않았습니다.");
                                    }
                                }
                                else
                                {
                                    FuncLog.Alert(myList, "전화번호가 틀립니다.");
                                }
                            });
                            builderAlert.SetNegativeButton("취소", (senderAlert, args) =>
                            {
                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                            });
                            // Focus and the keyboard are requested after Show, once the password
                            // field belongs to a visible dialog.
                            builderAlert.Show();
                            edtPassword.FocusableInTouchMode = true;
                            edtPassword.RequestFocus();
                            imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                            break;

                        case Resource.Id.action_modify:
                            intent.PutExtra("mac_address", myItemTag.macAddress);
                            intent.PutExtra("schedule_key", myItemTag.eventKey);
                            intent.PutExtra("mode", Const.eMode.UPDATE.ToString());

                            FuncSystem.ShowActivity(myList, intent);
                            break;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Stops the pull-to-refresh indicator straight away; progressBar shows the reload instead.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            mSwipeRefreshLayout.Refreshing = false;

            await RefreshList();
            await RefreshDisplay();
        }

        /// <summary>
        /// Saves any pending reorder, reloads node units into BeanFactory.Current.listNodeUnit and
        /// mode settings into BeanFactory.Current.listMode, then builds mListEvent from them. It
        /// leaves the adapter's item list alone, so RefreshDisplay must follow. Returns true only
        /// when at least one item passes the filters, false when none does or an exception was
        /// logged.
        /// </summary>
        private async Task<bool> RefreshList()
        {
            try
            {                
                var hasAlarm = false;                

                if (progressBar != null)
                    progressBar.Visibility = ViewStates.Visible;

                if(mListEventSettingAdapter != null)
                {                    
                    // The current order is saved first, since the next RefreshDisplay replaces the
                    // adapter's list with freshly loaded items.
                    if (mListEventSettingAdapter.positionChange)
                    {
                        var isResult = false;
                        if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                        {
                            isResult = DMLAutoMode.UpdateFlagList_New(mListEventSettingAdapter.lstEventUnit);
                            mListEventSettingAdapter.positionChange = false;
                        }
                        else
                        {
                            isResult = DMLAutoMode.UpdateFlagList(mListEventSettingAdapter.lstEventUnit);
                            mListEventSettingAdapter.positionChange = false;
                        }

                        if (!isResult)
                        {
                            FuncLog.Alert(this, "알림 설정을 등록하는데 실패하였습니다.");
                        }
                    }
                }

                var task1 = DMLGroup.GetViewListUnitAsync("", "", "", "", 3, 0);

                List<NodeUnit> results1 = await task1;
                BeanFactory.Current.listNodeUnit = results1;

                BeanFactory.Current.listMode = DMLAutoMode.GetList("", mNodeGateway.mac_address, "", "", 0);

                // An empty MAC keeps every mode setting and renumbers their position fields from
                // 0; a real MAC keeps only that gateway's items, with their position values left
                // as loaded.
                if (mNodeGateway == null || mNodeGateway.mac_address == "")
                {
                    mListEvent = BeanFactory.Current.listMode;

                    for(int i=0;i< mListEvent.Count;i++)
                    {
                        mListEvent[i].position = i;
                    }
                }
                else
                {
                    mListEvent = BeanFactory.Current.listMode.Where(n => n.macAddress == mNodeGateway.mac_address).ToList();
                }

                // Alarm-only settings never appear on this screen.
                mListEvent = mListEvent.Where(n => n.isAlarmOnly == false).ToList();

                // With the toggle off every manager and setup item is hidden. With it on, a user
                // who has Manager but not Setup sees manager items while setup items stay hidden,
                // so the toggle only reveals what the user's own rights allow.
                if (swManager.Checked == false)
                {
                    mListEvent = mListEvent.Where(n => n.isManager == false).ToList();
                    mListEvent = mListEvent.Where(n => n.isSetup == false).ToList();
                }
                else
                {
                    if (!(BeanFactory.User.UserAuth.Manager))
                        mListEvent = mListEvent.Where(n => n.isManager == false).ToList();

                    if (!(BeanFactory.User.Setup))
                        mListEvent = mListEvent.Where(n => n.isSetup == false).ToList();
                }

                // Each item gets the selected gateway, which the delete dialog later reads to
                // choose between Delete_New and Delete.
                for (int i = 0; i < mListEvent.Count; i++)
                {
                    mListEvent[i].nodeGateway = mNodeGateway;
                    if (mListEvent[i].isAlarm)
                        hasAlarm = true;
                }
                      
                if(mListEvent != null)
                {
                    if(mListEventSettingAdapter != null)
                    {                        
                        // The adapter's node unit list is refreshed even when no items remain.
                        mListEventSettingAdapter.lstNodeUserUnit = BeanFactory.Current.listNodeUnit;
                    }

                    if (mListEvent.Count > 0)
                    {
                        if (progressBar != null)
                            progressBar.Visibility = ViewStates.Gone;

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                if (progressBar != null)
                    progressBar.Visibility = ViewStates.Gone;
            }

            if (progressBar != null)
                progressBar.Visibility = ViewStates.Gone;
  
            return false;
        }

        /// <summary>
        /// Enables or disables one item through DeviceControl, passing 2500 along; items flagged
        /// isManager change only for manager users and are ignored without a message for everyone
        /// else.
        /// </summary>
        private void MListEventSettingAdapter_ItemUseFlag(object sender, int e)
        {
            try
            {
                NodeModeSetting itemTag = (NodeModeSetting)sender;

                if (itemTag.isManager)
                {
                    if(BeanFactory.User.UserAuth.Manager)
                    {
                        mDeviceControl.ProcessEventUseFlag(itemTag, 2500);
                    }                    
                }
                else
                    mDeviceControl.ProcessEventUseFlag(itemTag, 2500);
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The menu button's Tag carries the row's item. A manager item opens AutoAdd in INFO mode
        /// for a non-manager user; every other case shows the popup menu.
        /// </summary>
        private void MListEventSettingAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                ImageView imgBtn = (ImageView)sender;

                NodeModeSetting itemTag = (NodeModeSetting)imgBtn.Tag;

                Intent intent = new Intent(this, typeof(AutoAdd));

                if (itemTag.isManager)
                {
                    if (BeanFactory.User.UserAuth.Manager == false)
                    {
                        intent.PutExtra("mac_address", itemTag.macAddress);
                        intent.PutExtra("schedule_key", itemTag.eventKey);
                        intent.PutExtra("mode", Const.eMode.INFO.ToString());
                        intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                        FuncSystem.ShowActivity(this, intent);
                    }
                    else
                    {
                        ShowPopupMenu(imgBtn);
                    }
                }
                else
                {
                    ShowPopupMenu(imgBtn);
                }                
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }             

        /// <summary>
        /// Long click on a row through the PelteLin.Simple interface; it only vibrates.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                FuncSystem.Vibrator(this, 100);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Builds the row popup from popup_menu_event; for manager items and non-manager users the
        /// delete entry is disabled, and the other entries stay enabled.
        /// </summary>
        private void ShowPopupMenu(View view)
        {
            NodeModeSetting itemTag = (NodeModeSetting)view.Tag;

            PopupMenu menu = new PopupMenu(this, view);
            menu.MenuInflater.Inflate(Resource.Menu.popup_menu_event, menu.Menu);

            if (itemTag.isManager)
            {                
                if (BeanFactory.User.UserAuth.Manager == false)
                    menu.Menu.FindItem(Resource.Id.action_delete).SetEnabled(false);                   
            }
            
            // A new listener per popup binds this menu to the item it was opened for.
            menu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListEventSettingAdapter, itemTag));
            menu.Show();
        }
    }
}
