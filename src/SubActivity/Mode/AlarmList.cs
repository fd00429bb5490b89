/*
 * Lists the alarm-only mode settings of one chosen gateway in a reorderable RecyclerView and lets
 * the user add, copy, edit, delete or switch them on and off. OnCreate sets up the top bar and
 * pull-to-refresh, then Init builds the device control, manager toggle, gateway spinner and
 * adapter. Choosing a gateway sets mNodeGateway and calls RefreshList. RefreshList first writes
 * back any drag reorder, then reloads node units and mode settings into the shared
 * BeanFactory.Current lists, filters them and hands them to the adapter. Row menu taps either open
 * AutoAdd read-only or show a popup whose listener copies, edits or deletes the entry.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PelteLin.Models;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using Android.Content.PM;
using AndroidX.RecyclerView.Widget;
using System.Threading.Tasks;
using PelteLin.Simple;
using static PelteLin.Const;
using Android.Views.InputMethods;
using Android.Views;
using AndroidX.AppCompat.Widget;
using PelteLin.Control;
using PelteLin.Process;
using PelteLin.REST;


namespace PelteLin.SubActivity.Mode
{
    /// <summary>
    /// Locked to portrait. Of the listener interfaces, OnClick has an empty body and both
    /// OnLongClick overloads only vibrate.
    /// </summary>
    [Activity(Label = "Mode Alarm List", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlarmList : Android.App.Activity, View.IOnClickListener, IOnLongClickListener
    {
        /// <summary>
        /// Its Refresh handler clears the swipe spinner at once, so progressBar is the only
        /// progress indicator during a reload.
        /// </summary>
        SwipeRefreshLayout mSwipeRefreshLayout;

        /// <summary>
        /// RefreshList shows this bar at its start and hides it on each of its return paths,
        /// including the one after an exception; OnStop hides it too.
        /// </summary>
        public ProgressBar progressBar;
        /// <summary>
        /// Set only by CboGateway_ItemSelected. RefreshList, OnPause and BtnMenuRight_Click all
        /// dereference it, so they rely on a gateway having been selected first.
        /// </summary>
        NodeGateway mNodeGateway;
        /// <summary>
        /// RefreshList replaces this with a new filtered list on every reload and passes each new
        /// instance to the adapter through lstEventUnit; the empty instance here is only the one
        /// the adapter is constructed with.
        /// </summary>
        List<NodeModeSetting> mListMode = new List<NodeModeSetting>();
        
        Context mContext = null;
        

        /// <summary>
        /// Init sets dragEnabled to true so rows can be dragged to change their order.
        /// </summary>
        public ItemTouchHelperCallback mItemTouchHelperCallback;
        ItemTouchHelper mItemTouchHelper;
        private ListAlarmSettingAdapter mListEventSettingAdapter;

        // Nav Top - Setting Field
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private Spinner cboGateway;
        private RecyclerView mRecyclerView = null;
        private TextView mTxtTitle;
        private ToggleButton swManager = null;
        private LinearLayout laySort;
        /// <summary>
        /// Sends use-flag changes for one setting. When it finishes, ControlComplete redraws the
        /// row of the NodeModeSetting stored in its Tag.
        /// </summary>
        DeviceControl mDeviceControl;
        /// <summary>
        /// The layout and top bar are set up before Init because Init finds more views in this same
        /// layout. An exception anywhere here is only logged, which can leave the screen partly
        /// built but open.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Create your application here
                SetContentView(Resource.Layout.layout_auto_setting);

                mContext = this;

                progressBar = (ProgressBar)FindViewById(Resource.Id.progressBar);

                // Nav Top - 
                mMenuLeft = (ImageView)FindViewById(Resource.Id.topMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.topMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTopMenuTitle);

                // Nav Top - Setting
                mMenuLeft.SetBackgroundResource(Resource.Drawable.menu_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.menu_add);

                mTxtTitle.Text = "스마트폰 알림 설정";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                // Pulltorefresh
                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipRefreshView);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

        
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #region 일반 Method
        /// <summary>
        /// Builds the screen's parts in order: device control, manager toggle, gateway spinner,
        /// then recycler, adapter and drag helper. Like OnCreate, it only logs exceptions.
        /// </summary>
        void Init()
        {
          
            try
            {
                mDeviceControl = new DeviceControl(this);
                mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

                laySort = (LinearLayout)FindViewById(Resource.Id.laySort);
                if (laySort != null)
                {
                    // The sort bar in the shared layout is hidden on this screen.
                    laySort.Visibility = ViewStates.Gone;
                }
                

                swManager = (ToggleButton)FindViewById(Resource.Id.swManager);
                if (swManager != null)
                {
                    // The toggle starts checked only for users with manager authority. RefreshList
                    // keeps manager-owned entries only while it is checked.
                    if (BeanFactory.User.UserAuth.Manager)
                    {
                        swManager.Checked = true;
                    }                    
                }
                // The handler is attached after the initial Checked value is set, so pre-checking
                // the toggle for managers does not start a refresh by itself.
                swManager.CheckedChange += SwManager_CheckedChange;

                

                cboGateway = (Spinner)FindViewById(Resource.Id.cboGateway);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                // 게이트웨이 목록조회
                List<NodeGateway> listGateway = new List<NodeGateway>();
                // Only gateways with firmware type NONE, GW_485_AI, LORA_GW or GW_PC go into the
                // spinner. Any other type is left out.
                listGateway = BeanFactory.Current.listGateway.FindAll(n => n.eFirmwareVersionType == Const.eFirmwareType.NONE ||
                n.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI || 
                n.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || 
                n.eFirmwareVersionType == Const.eFirmwareType.GW_PC).ToList();

                if (listGateway.Count > 0)
                {
                    var selectMac = FuncSystem.getPreferencesString(this, eSaveKey.list_mac_address.ToString());
                    // Fills the spinner. Its ItemSelected handler then sets mNodeGateway and loads
                    // the list.
                    FuncControl.SpinnerGatewayList(ref cboGateway, this, listGateway, false);
                }
                else
                {
                    // With no eligible gateway, a dialog is shown whose confirm button closes the
                    // activity. The rest of Init still runs while the dialog is open.
                    Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetMessage("등록 할 수 있는 보드가 존재하지 않습니다.");
                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        Finish();

                    });

                    Dialog dialog = alert.Create();
                    alert.Show();
                }


                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.recyclerView);
                // A grid with one column, which lays the rows out as a single vertical list.
                GridLayoutManager layoutManager = new GridLayoutManager(this, 1);
                mRecyclerView.SetLayoutManager(layoutManager);

                RecyclerDecoration decoration = new RecyclerDecoration(2);
                mRecyclerView.AddItemDecoration(decoration);

                // The adapter is created with the empty mListMode and the shared node-unit list.
                // RefreshList later swaps in new lists and calls NotifyDataSetChanged.
                mListEventSettingAdapter = new ListAlarmSettingAdapter(mListMode, BeanFactory.Current.listNodeUnit, this);
                mListEventSettingAdapter.ItemMenuClick += MListEventSettingAdapter_ItemMenuClick;
                mListEventSettingAdapter.ItemUseFlag += MListEventSettingAdapter_ItemUseFlag;
                mRecyclerView.SetAdapter(mListEventSettingAdapter);

                // The callback wraps the adapter, so drag gestures handled by ItemTouchHelper act
                // on the adapter's list.
                mItemTouchHelperCallback = new ItemTouchHelperCallback(mListEventSettingAdapter);
                mItemTouchHelper = new ItemTouchHelper(mItemTouchHelperCallback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
                mItemTouchHelperCallback.dragEnabled = true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Flipping the toggle reloads the list so manager-owned entries are added or removed.
        /// </summary>
        private async void SwManager_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            await RefreshList();
        }
        /// <summary>
        /// Stores the selected gateway's mac_address in preferences under list_mac_address before
        /// reloading. If SelectedItem is not a NodeGateway, the cast throws and the exception is
        /// only logged.
        /// </summary>
        private async void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                var spinner = (Spinner)sender;
                mNodeGateway = (NodeGateway)spinner.SelectedItem;
                FuncSystem.setPreferences(this, Const.eSaveKey.list_mac_address.ToString(), mNodeGateway.mac_address);



                await RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Only a NodeModeSetting tag is handled. The row to redraw is taken from that setting's
        /// position field, so the field has to match the item's index in the adapter.
        /// </summary>
        private void MDeviceControl_ControlComplete(object sender, bool e)
        {
            try
            {
                if (((DeviceControl)sender).Tag is NodeModeSetting)
                {
                    NodeModeSetting pAutoMacro = (NodeModeSetting)((DeviceControl)sender).Tag;
                    mListEventSettingAdapter.NotifyItemChanged(pAutoMacro.position);

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Hides any progress bar still showing from a refresh that had not finished when the
        /// activity stopped.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// When the adapter reports positionChange, the current list is written before the screen
        /// goes away. LORA_GW, GW_PC and NONE gateways use UpdateFlagList_New, and any other type
        /// uses UpdateFlagList. Among the spinner's types, that leaves GW_485_AI. A failed write
        /// only shows an alert.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                if (mListEventSettingAdapter.positionChange)
                {
                    bool result = false;

                    if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                        mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                        mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                    {
                        result = DMLAutoMode.UpdateFlagList_New(mListEventSettingAdapter.lstEventUnit);
                    }
                    else
                    {
                        result = DMLAutoMode.UpdateFlagList(mListEventSettingAdapter.lstEventUnit);
                    }

                    if (!result)
                    {
                        FuncLog.Alert(this, "알람 설정을 등록하는데 실패하였습니다.");
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Finish only asks the activity to close, so RefreshList and base.OnResume still run
        /// afterwards. RefreshList is started without being awaited.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnResume();
        }
        #endregion
        #region 버튼 이벤트

        /// <summary>
        /// Opens AutoAdd in ADD mode with ALARM classify for the selected gateway and an empty
        /// schedule_key. There is no result handling here; the list is reloaded by OnResume when
        /// this screen returns.
        /// </summary>
        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            Intent intent = null;
            try
            {
                intent = new Intent(this, typeof(AutoAdd));
                intent.PutExtra("mac_address", mNodeGateway.mac_address);
                intent.PutExtra("schedule_key", "");
                intent.PutExtra("mode", eMode.ADD.ToString());
                intent.PutExtra("mode_classify", eModeClassify.ALARM.ToString());

                StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Finish is called outside the try, so the screen closes even if SetResult throws.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            try
            {
                SetResult(Android.App.Result.Ok);

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            this.Finish();
        }

        /// <summary>
        /// Returns true to consume the long click. It returns false only if the vibration call
        /// throws.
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

        public void OnClick(View view)
        {
        }

        #endregion
        /// <summary>
        /// The view's Tag must hold the row's NodeModeSetting. For a manager-owned entry and a user
        /// without manager authority, only the delete item is disabled.
        /// </summary>
        private void ShowPopupMenu(View view)
        {
            try
            {
                NodeModeSetting nodeAutoMacro = (NodeModeSetting)view.Tag;

                AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
                popupMenu.MenuInflater.Inflate(Resource.Menu.alarmlist_popup_menu, popupMenu.Menu);

                if (nodeAutoMacro.isManager && !BeanFactory.User.UserAuth.Manager)
                {
                    popupMenu.Menu.FindItem(Resource.Id.action_delete).SetEnabled(false);
                }
                popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListEventSettingAdapter, nodeAutoMacro));
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // PopupMenu.OnMenuItemClickListener를 대체하는 클래스
        private class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
        {
            readonly AlarmList myList;
            readonly ListAlarmSettingAdapter myAdapter;
            readonly NodeModeSetting myItemTag;

            /// <summary>
            /// Keeps the activity, adapter and tapped setting so the menu callback acts on that one
            /// entry.
            /// </summary>
            public MyOnMenuItemClickListener(AlarmList pActivity, ListAlarmSettingAdapter adapter, NodeModeSetting itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }
            /// <summary>
            /// Copy and edit open AutoAdd with the entry's macAddress and eventKey in COPY or
            /// UPDATE mode. Delete builds a confirmation dialog. The method returns true for any
            /// item id, handled or not, unless an exception occurs.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {

                try
                {
                    Intent intent = new Intent(myList, typeof(AutoAdd));
                    intent.PutExtra("mode_classify", eModeClassify.ALARM.ToString());


                    Android.App.AlertDialog.Builder alert;
                    EditText edtPassword = new EditText(myList);
                    string password = string.Empty;

                    InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);

                    switch (item.ItemId)
                    {
                        case Resource.Id.action_copy:
                            intent.PutExtra("mac_address", myItemTag.macAddress);
                            intent.PutExtra("schedule_key", myItemTag.eventKey);
                            intent.PutExtra("mode", eMode.COPY.ToString());

                            FuncSystem.ShowActivity(myList, intent);
                            break;

                        case Resource.Id.action_delete:
                            alert = new Android.App.AlertDialog.Builder(myList);
                            alert.SetTitle(string.Format("알람 설정 삭제 \r\n"));

                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);

                            // The confirmation text is built from the entry's day-of-week bits,
                            // time span, condition and action, so the user can see which entry
                            // will be deleted.
                            string strDoW = FuncStateString.DayOfWeekStringFromBinary(myItemTag.dayOfWeekBin);
                            string strTime = FuncStateString.StartEndTimeCycle(myItemTag);
                            string strCondition = FuncStateString.EventUnitCondition(myItemTag, myItemTag.nodeUnitCondition);
                            string strAction = FuncStateString.EventUnitAction(myItemTag, myItemTag.nodeUnitAction);

                            alert.SetMessage(string.Format("\r\n{0} {1}\r\n{2} {3}\r\n\r\n알람 설정을 삭제 하시겠습니까?",
                                strDoW,
                                strTime,
                                strCondition,
                                strAction));

                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            alert.SetView(edtPassword);

                            // 키보드를 표시한다
                            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                            // The typed value is checked with FuncAuth.CheckPhoneLastNumber. If it
                            // does not match, an alert is shown and nothing is deleted.
                            alert.SetPositiveButton("확인", async (senderAlert, args) =>
                            {
                                password = edtPassword.Text.ToString();

                                // 키보드를 숨긴다
                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

                                if (FuncAuth.CheckPhoneLastNumber(password))
                                {
                                    bool result = false;

                                    FuncLog.AlertProgress(myList, "이벤트를 삭제 중입니다.");

                                    // Same firmware split as OnPause: LORA_GW, GW_PC and NONE use
                                    // Delete_New, and other types use Delete. The call runs on a
                                    // pool thread through Task.Run and is awaited, so the code
                                    // after it continues in the dialog callback. nodeGateway here
                                    // was attached to every listed item by RefreshList.
                                    if (myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                        myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                        myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                    {
                                        var task = Task.Run(() =>
                                        {
                                            return DMLAutoMode.Delete_New(myItemTag.macAddress, myItemTag.eventKey.ToString());
                                        });

                                        result = await task;
                                    }
                                    else
                                    {
                                        var task = Task.Run(() =>
                                        {
                                            return DMLAutoMode.Delete(myItemTag.macAddress, myItemTag.eventKey.ToString());
                                        });

                                        result = await task;
                                    }

                                    if (result)
                                    {
                                        // After a successful delete, a RECONNECT command is sent
                                        // to the same gateway. Success is reported and the list
                                        // reloaded only if that command also succeeds; otherwise
                                        // the user is told the deletion failed.
                                        if (DMLGateway.CommandController(myItemTag.macAddress, Const.eCMDPowerController.RECONNECT, 0, 0))
                                        {
                                            // The progress message is ended on each result path,
                                            // before the outcome alert.
                                            FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                            FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되었습니다.");

                                            myList.RefreshList();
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


                            // Cancelling only hides the keyboard that was forced open for the
                            // password field.
                            alert.SetNegativeButton("취소", (senderAlert, args) =>
                            {
                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                            });

                            // The dialog is shown before focus and the keyboard are requested, so
                            // the field is already in a visible window.
                            alert.Show();

                            edtPassword.FocusableInTouchMode = true;
                            edtPassword.RequestFocus();
                            // 키보드를 표시한다
                            imm.ShowSoftInput(edtPassword, ShowFlags.Forced);


                            break;
                        case Resource.Id.action_edit:
                            intent.PutExtra("mac_address", myItemTag.macAddress);
                            intent.PutExtra("schedule_key", myItemTag.eventKey);
                            intent.PutExtra("mode", eMode.UPDATE.ToString());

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
        #region COMMAND
        /// <summary>
        /// The swipe spinner is cleared right away because RefreshList shows progressBar instead.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            mSwipeRefreshLayout.Refreshing = false;
            await RefreshList();
        }
        /// <summary>
        /// Returns true when the filtered list has at least one entry. It returns false when the
        /// list is empty or an exception was logged.
        /// </summary>
        private async Task<bool> RefreshList()
        {
            try
            {
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                }

                // A pending drag reorder is written before reloading, because the reload replaces
                // the adapter's list and would otherwise drop the new order. The gateway firmware
                // decides which update call is used, as in OnPause.
                if (mListEventSettingAdapter != null && mListEventSettingAdapter.positionChange)
                {
                    bool result_save = false;

                    if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                        mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                        mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                    {
                        result_save = DMLAutoMode.UpdateFlagList_New(mListEventSettingAdapter.lstEventUnit);
                    }
                    else
                    {
                        result_save = DMLAutoMode.UpdateFlagList(mListEventSettingAdapter.lstEventUnit);
                    }

                    if (!result_save)
                    {
                        FuncLog.Alert(this, "알림 설정을 등록하는데 실패하였습니다.");
                    }
                }

                // 노드 목록 조회
                var task = DMLGroup.GetViewListUnitAsync("", "", "", "", 3, 0);
                // The loaded node units replace the shared BeanFactory.Current.listNodeUnit, which
                // the adapter also receives below.
                List<NodeUnit> returnList = await task;
                BeanFactory.Current.listNodeUnit = returnList;

                // 자동설정 목록
                BeanFactory.Current.listMode = DMLAutoMode.GetList("", mNodeGateway.mac_address, "", "", 0);

                // 스위치 설정에 따른 리스트 갱신
                if (mNodeGateway == null || mNodeGateway.mac_address == "")
                {
                    // Positions are assigned only in this branch, with each item's position set to
                    // its index.
                    mListMode = BeanFactory.Current.listMode;
                    // 초기 동기화 순서 설정
                    for (int i = 0; i < mListMode.Count; i++)
                    {
                        mListMode[i].position = i;
                    }
                }
                else
                {
                    // Keeps only the settings whose macAddress equals the selected gateway's
                    // address.
                    mListMode = BeanFactory.Current.listMode.Where(n => n.macAddress == mNodeGateway.mac_address).ToList();
                }

                // 스위치 설정에 따른 리스트 갱신
                mListMode = mListMode.Where(n => n.isAlarmOnly == true).ToList();

                // Example: entries A (alarm-only, not manager), B (alarm-only, manager) and C (not
                // alarm-only). The alarm filter keeps A and B. An unchecked toggle then leaves
                // only A, and a checked toggle keeps both A and B.
                if (!swManager.Checked)
                {
                    mListMode = mListMode.Where(n => n.isManager == false).ToList();
                }

                // Each kept entry gets the selected gateway, which the delete handler reads to
                // choose Delete or Delete_New.
                for (int i = 0; i < mListMode.Count; i++)
                {
                    mListMode[i].nodeGateway = mNodeGateway;
                }



                if (mListMode != null)
                {
                    if (mListEventSettingAdapter != null)
                    {
                        // The adapter is given the new list instance and the fresh node units,
                        // then redraws all rows.
                        mListEventSettingAdapter.lstEventUnit = mListMode;
                        mListEventSettingAdapter.lstNodeUserUnit = BeanFactory.Current.listNodeUnit;
                        mListEventSettingAdapter.NotifyDataSetChanged();
                    }

                    if (mListMode.Count > 0)
                    {
                        if (progressBar != null)
                        {
                            progressBar.Visibility = ViewStates.Gone;
                        }
                        return true;
                    }
                    else
                    {
                        if (progressBar != null)
                        {
                            progressBar.Visibility = ViewStates.Gone;
                        }
                        return false;
                    }
                }
                else
                {
                    if (progressBar != null)
                    {
                        progressBar.Visibility = ViewStates.Gone;
                    }

                    return false;
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only after an exception, so the bar is hidden here too.
            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone;
            }
            return false;
        }

        /// <summary>
        /// The sender is the row's NodeModeSetting. A manager-owned entry changes state only for a
        /// user with manager authority; for others the tap is ignored without a message. Any other
        /// entry is passed to DeviceControl with 2500 as its second argument.
        /// </summary>
        private void MListEventSettingAdapter_ItemUseFlag(object sender, int e)
        {
            try
            {
                NodeModeSetting passData = (NodeModeSetting)sender;


                if (passData.isManager)
                {
                    if (BeanFactory.User.UserAuth.Manager)
                    {
                        mDeviceControl.ProcessEventUseFlag(passData, 2500);
                    }
                }
                else
                {
                    mDeviceControl.ProcessEventUseFlag(passData, 2500);
                }
               
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// The sender is the row's menu icon, whose Tag holds the setting. For a manager-owned
        /// entry and a user without manager authority, AutoAdd opens in INFO mode. Every other case
        /// shows the popup menu.
        /// </summary>
        private void MListEventSettingAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                ImageView ivMenu = (ImageView)sender;
                NodeModeSetting itemTag = (NodeModeSetting)ivMenu.Tag;
                Intent intent = new Intent(this, typeof(AutoAdd));

                if (itemTag.isManager)
                {
                    if (!BeanFactory.User.UserAuth.Manager)
                    {
                        intent.PutExtra("mac_address", itemTag.macAddress);
                        intent.PutExtra("schedule_key", itemTag.eventKey);
                        intent.PutExtra("mode", eMode.INFO.ToString());
                        intent.PutExtra("mode_classify", eModeClassify.ALARM.ToString());

                        FuncSystem.ShowActivity(this, intent);
                    }
                    else
                    {
                        ShowPopupMenu(ivMenu);
                    }

                }
                else
                {
                    ShowPopupMenu(ivMenu);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion
        /// <summary>
        /// Long press on a row holder; it only vibrates, and any exception is logged.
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
    }
}
