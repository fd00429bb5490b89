/*
 * Runs the main screen. OnCreate wires the views, publishes itself and one DeviceControl through
 * BeanFactory.Current, applies a pending notification group, and then fetches the group list or
 * shows the one already held. DisplayGroupList builds one pager page per group and a spinner over
 * the same list; spinner picks and pager swipes both lead into ShowPage, which keeps the two in
 * step and loads a page's cards once, when it becomes BeanFactory.Current.listMainGroup. Card taps
 * pass OnClick's guards and ConfirmControl before any DeviceControl call, and long presses open
 * edit screens through MenuLong_MenuItemClick. Every screen started from here for a result reloads
 * the groups when it returns, and every finished command reloads the shown page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Process;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.SubActivity.Fragments;
using static Android.Widget.AdapterView;

namespace PelteLin
{
    /// <summary>
    /// Main screen: the user's groups in a spinner and a ViewPager2 with one ListMainGroup page per
    /// group. Card taps and long presses of the pages' adapters come here.
    /// </summary>
    [Activity(Label = "리모트샵2", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : AndroidX.AppCompat.App.AppCompatActivity, IOnClickListener, IOnLongClickListener
    {
        /// <summary>
        /// Made visible while groups, cards or some commands load; getGroupList hides it in its
        /// finally block, while ShowPage and the successful command paths leave it visible here.
        /// </summary>
        public ProgressBar progressBar;
        public ImageView mMenuLeft;
        public ViewPager2 mViewPager;
        public Spinner mCboGroup;

        public List<NodeUnit> mListUnitCurrent = new List<NodeUnit>();
        /// <summary>
        /// One mode for the whole activity, not one per page. OnClick controls units only in
        /// ACTION, OnLongClick opens menus only in ACTION, and GroupEditMode switches between EDIT
        /// and ACTION.
        /// </summary>
        public Const.eWorkMode mWorkMode = Const.eWorkMode.ACTION;
        /// <summary>
        /// Set to true once a group list is in place, whether fetched or already held in
        /// BeanFactory; nothing here resets it.
        /// </summary>
        public bool mGetGroupList = false;

        /// <summary>
        /// Replaced on each DisplayGroupList call. ShowPage reads pages from it by position, so its
        /// page order must match BeanFactory.Current.listGroup.
        /// </summary>
        private ViewPager2Adapter mViewPager2Adapter;
        private DeviceControl mDeviceControl;
        private PageChangeCallback mPageChangeCallback;

        /// <summary>
        /// As an async void method, the Android lifecycle does not wait for getGroupList;
        /// exceptions raised after the await are still caught by the try below.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_main);

            try
            {
                // Published before the pages and DeviceControl are created below, so they are
                // reachable through BeanFactory from the start.
                BeanFactory.Current.MainActivity = this;
                BeanFactory.activity = this;

                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                mViewPager = FindViewById<ViewPager2>(Resource.Id.viewPager);
                mCboGroup = FindViewById<Spinner>(Resource.Id.cboGroup);

                mMenuLeft.Click += BtnMenuLeft_Click;
                // Removing the handler before adding it leaves exactly one subscription, even if
                // it was already attached.
                mCboGroup.ItemSelected -= MCboGroup_ItemSelected;
                mCboGroup.ItemSelected += MCboGroup_ItemSelected;

                mPageChangeCallback = new PageChangeCallback(this);
                // From here on, each page the pager settles on is passed to ShowPage.
                mViewPager.RegisterOnPageChangeCallback(mPageChangeCallback);

                // The cards of every page use this instance for their commands; when a command
                // finishes, the shown page reloads so its cards show the new state.
                mDeviceControl = new DeviceControl(this);
                BeanFactory.Current.DeviceControl = mDeviceControl;
                mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

                // Must run before the group list is shown, because it can set
                // BeanFactory.Current.nodeGroup, which DisplayGroupList uses to pick the starting
                // page.
                ReadNotifyExtras();

                // ExtDevice.List clears listGroup before it opens this screen, so the groups are
                // fetched again; otherwise the list fetched at sign-in is shown.
                if (BeanFactory.Current.listGroup == null)
                {
                    await getGroupList();
                }
                else
                {
                    mGetGroupList = true;
                    DisplayGroupList();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// A tapped push notification carries its ids as extras, or LoadingActivity kept them in
        /// BeanFactory.NotificationInfo; its group becomes the shown one.
        /// </summary>
        private void ReadNotifyExtras()
        {
            try
            {
                // Extras replace the values held in NotificationInfo only when they are non-empty,
                // so an empty extra keeps what LoadingActivity stored.
                if (this.Intent != null && this.Intent.Extras != null)
                {
                    string notify_group_id = this.Intent.Extras.GetString("notify_group_id");
                    string notify_cctv_id = this.Intent.Extras.GetString("notify_cctv_id");

                    if (notify_cctv_id != null && notify_cctv_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.cctv_id = notify_cctv_id;
                    }
                    if (notify_group_id != null && notify_group_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.group_id = notify_group_id;
                    }
                }

                // A NodeGroup holding only the id is enough, because DisplayGroupList matches on
                // groupID alone. Clearing group_id afterwards keeps a later OnCreate from jumping
                // to the same group again.
                if (BeanFactory.NotificationInfo.group_id != string.Empty)
                {
                    BeanFactory.Current.nodeGroup = new NodeGroup();
                    BeanFactory.Current.nodeGroup.groupID = BeanFactory.NotificationInfo.group_id;
                    BeanFactory.NotificationInfo.group_id = string.Empty;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reloads BeanFactory.Current.listGroup from the server and rebuilds the group spinner and
        /// pages.
        /// </summary>
        public async Task getGroupList()
        {
            try
            {
                // The finally block below hides the bar again, on the early return as well as
                // after an exception.
                progressBar.Visibility = ViewStates.Visible;

                List<NodeGroup> listGroup = await DMLGroup.GetListAsync(BeanFactory.User.UserID, "");
                // A null result is treated as a failed request: the current listGroup and pages
                // are left as they were.
                if (listGroup == null)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // Stored in BeanFactory first, because DisplayGroupList reads the list from there
                // and not from this local.
                BeanFactory.Current.listGroup = listGroup;
                mGetGroupList = true;

                DisplayGroupList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            finally
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// One ListMainGroup page per group; the spinner shows the group of BeanFactory.Current.nodeGroup
        /// when it is still in the list, else the first one.
        /// </summary>
        private void DisplayGroupList()
        {
            try
            {
                // If the list is null, listGroup.Count throws below; the catch logs it and the
                // previous adapter stays on screen.
                List<NodeGroup> listGroup = BeanFactory.Current.listGroup;

                mViewPager2Adapter = new ViewPager2Adapter(this);
                for (int i = 0; i < listGroup.Count; i++)
                {
                    // Each page also receives its index, so page i, listGroup[i] and spinner row i
                    // all refer to the same group.
                    mViewPager2Adapter.AddFragment(new ListMainGroup(listGroup[i].groupID, i), listGroup[i].groupName);
                }
                // A new adapter replaces all the old pages, so any edit or delete cards on them
                // are gone.
                mViewPager.Adapter = mViewPager2Adapter;

                int position = 0;
                if (BeanFactory.Current.nodeGroup != null)
                {
                    // FindIndex gives -1 when the remembered group is no longer listed, and
                    // Math.Max turns that into 0. Example: with three groups and a notification
                    // for the second one, position is 1; with an unknown id it is 0.
                    position = Math.Max(0, listGroup.FindIndex(n => n.groupID == BeanFactory.Current.nodeGroup.groupID));
                }
                // The pager's first layout would report page 0 and turn the spinner back to it.
                if (mViewPager.CurrentItem != position)
                {
                    mViewPager.CurrentItem = position;
                }

                // The spinner shows each NodeGroup through its ToString(), and it shares the very
                // list the pages were built from.
                ArrayAdapter<NodeGroup> adapter = new ArrayAdapter<NodeGroup>(this, Android.Resource.Layout.SimpleSpinnerItem, listGroup);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                mCboGroup.Adapter = adapter;
                // This selection raises ItemSelected, whose handler ends in ShowPage for the same
                // position.
                mCboGroup.SetSelection(position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Picking a group turns the pager to its page; the page then loads its cards.
        /// </summary>
        private void MCboGroup_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                // Kept as the current group: DisplayGroupList uses it to restore the page, and the
                // add-card dialog uses it for its title.
                BeanFactory.Current.nodeGroup = (NodeGroup)mCboGroup.SelectedItem;

                // Setting CurrentItem makes the pager callback call ShowPage. When the pager is
                // already on that page no page change fires, so ShowPage is called directly
                // instead.
                if (mViewPager.CurrentItem != e.Position)
                {
                    mViewPager.CurrentItem = e.Position;
                }
                else
                {
                    ShowPage(e.Position);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Called both by the pager callback and by the spinner handler; it loads a page only once
        /// the pager and the spinner agree on it.
        /// </summary>
        private async void ShowPage(int pPosition)
        {
            try
            {
                // Positions outside the current adapter are ignored, which covers calls that
                // arrive before DisplayGroupList has set an adapter.
                if (mViewPager2Adapter == null || pPosition < 0 || pPosition >= mViewPager2Adapter.ItemCount)
                {
                    return;
                }

                // When the spinner shows another row, it is moved here and this call stops. Its
                // ItemSelected then calls ShowPage again with both positions matching, so the page
                // loads once and not twice.
                if (mCboGroup.SelectedItemPosition != pPosition)
                {
                    mCboGroup.SetSelection(pPosition);
                    return;
                }

                ListMainGroup listMainGroup = (ListMainGroup)mViewPager2Adapter.GetItem(pPosition);
                // The pager and the spinner both report the first page after layout: it loads once
                // (a second load would undo the camera a notification jumped to).
                if (BeanFactory.Current.listMainGroup == listMainGroup) return;
                BeanFactory.Current.listMainGroup = listMainGroup;
                // PageSelected runs on the page before its cards are loaded.
                listMainGroup.PageSelected();

                progressBar.Visibility = ViewStates.Visible;
                // The load is awaited, but the progress bar is not hidden here after it.
                await listMainGroup.RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The success flag e is ignored, so a failed command also reloads the shown page;
        /// RefreshList is not awaited.
        /// </summary>
        private void MDeviceControl_ControlComplete(object sender, bool e)
        {
            try
            {
                if (BeanFactory.Current.listMainGroup != null)
                {
                    BeanFactory.Current.listMainGroup.RefreshList(false);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, mMenuLeft);
                popupMenu.Inflate(Resource.Menu.menu_main);
                // The title names the action a tap would take, the opposite of the current
                // AutoRefresh setting.
                popupMenu.Menu.FindItem(Resource.Id.menu_main_auto_refresh).SetTitle(BeanFactory.User.AutoRefresh ? "자동 새로고침 끄기" : "자동 새로고침 켜기");
                // The command test entry is visible only while BeanFactory.User.Setup is true.
                popupMenu.Menu.FindItem(Resource.Id.menu_main_command_test).SetVisible(BeanFactory.User.Setup);
                // A new PopupMenu is built on every click, so this handler is attached only once
                // to each menu.
                popupMenu.MenuItemClick += PopupMenu_MenuItemClick;
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void PopupMenu_MenuItemClick(object sender, AndroidX.AppCompat.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                Intent intent = null;
                // Each case either sets intent, which is opened below, or acts on the shown page
                // directly and leaves intent null.
                switch (e.Item.ItemId)
                {
                    // These three history screens open on BeanFactory.Current.nodeStore's
                    // store_id; if nodeStore is null, the exception is caught and logged and no
                    // screen opens.
                    case Resource.Id.menu_main_history: intent = new Intent(this, typeof(SubActivity.Store.ListHistory)); intent.PutExtra("store_id", BeanFactory.Current.nodeStore.store_id); break;
                    case Resource.Id.menu_main_history_data: intent = new Intent(this, typeof(SubActivity.Store.ListHistoryData)); intent.PutExtra("store_id", BeanFactory.Current.nodeStore.store_id); break;
                    case Resource.Id.menu_main_alarm_history: intent = new Intent(this, typeof(SubActivity.Store.ListAlarmHistory)); intent.PutExtra("store_id", BeanFactory.Current.nodeStore.store_id); break;
                    case Resource.Id.menu_main_group: intent = new Intent(this, typeof(SubActivity.Group.List)); break;
                    case Resource.Id.menu_main_edit: GroupEditMode(); break;
                    case Resource.Id.menu_main_setting: intent = new Intent(this, typeof(SubActivity.User.Setting)); break;
                    case Resource.Id.menu_main_user_management: intent = new Intent(this, typeof(SubActivity.User.UserManagement)); break;
                    case Resource.Id.menu_main_app_history: intent = new Intent(this, typeof(SubActivity.User.ListAppHistory)); break;
                    case Resource.Id.menu_main_memo: intent = new Intent(this, typeof(SubActivity.User.UpdateChangeMemo)); break;
                    case Resource.Id.menu_main_notice: intent = new Intent(this, typeof(SubActivity.Notice.List)); break;
                    case Resource.Id.menu_main_auto_list: intent = new Intent(this, typeof(SubActivity.Mode.AutoList)); break;
                    case Resource.Id.menu_main_alarm_list: intent = new Intent(this, typeof(SubActivity.Mode.AlarmList)); break;
                    // The shown page's cards: edit (drag), delete (the cards' delete icon) and back to control.
                    case Resource.Id.menu_main_delete: mWorkMode = Const.eWorkMode.DELETE; BeanFactory.Current.listMainGroup.DeleteMode(); break;
                    case Resource.Id.menu_main_action: mWorkMode = Const.eWorkMode.ACTION; BeanFactory.Current.listMainGroup.ActionMode(); break;
                    // ListMainGroup reloads the cards every 5 s while BeanFactory.User.AutoRefresh is on.
                    case Resource.Id.menu_main_auto_refresh: BeanFactory.User.AutoRefresh = !BeanFactory.User.AutoRefresh; BeanFactory.Current.listMainGroup.RefreshList(false); break;
                    case Resource.Id.menu_main_unit: intent = new Intent(this, typeof(SubActivity.Unit.List2)); break;
                    case Resource.Id.menu_main_relay_schedule: intent = new Intent(this, typeof(SubActivity.Relay.Schedule)); break;
                    case Resource.Id.menu_main_ir_schedule: intent = new Intent(this, typeof(SubActivity.IR.Schedule)); break;
                    case Resource.Id.menu_main_ir_learning: intent = new Intent(this, typeof(SubActivity.IR.Learning)); break;
                    case Resource.Id.menu_main_cctv: intent = new Intent(this, typeof(SubActivity.CCTV.List)); break;
                    case Resource.Id.menu_main_auto_list2: intent = new Intent(this, typeof(SubActivity.Mode.AutoList2)); break;
                    case Resource.Id.menu_main_schedule485: intent = new Intent(this, typeof(SubActivity.Unit485.Schedule)); break;
                    case Resource.Id.menu_main_command_test: intent = new Intent(this, typeof(SubActivity.Unit485.CommandTest)); break;
                    case Resource.Id.menu_main_gateway: intent = new Intent(this, typeof(SubActivity.Gateway.List)); break;
                    case Resource.Id.menu_main_network_setting: intent = new Intent(this, typeof(SubActivity.Gateway.NetworkSetting)); break;
                    case Resource.Id.menu_main_ext_device: intent = new Intent(this, typeof(SubActivity.ExtDevice.List)); break;
                    default:
                        break;
                }
                // Every screen is opened with request code 0; OnActivityResult does not check the
                // code and reloads the groups whatever comes back.
                if (intent != null)
                {
                    StartActivityForResult(intent, 0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs for every returning screen, including one closed with Cancel, because resultCode is
        /// not checked.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // A screen opened from here may have changed the groups or their units.
                await getGroupList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Edit mode of the shown page: its placeholder cards and an add card whose icon places
        /// units or cameras in the group; chosen again, the page goes back to action mode.
        /// </summary>
        private async void GroupEditMode()
        {
            try
            {
                // Works on the page that ShowPage last loaded, not on the spinner's current
                // selection.
                ListMainGroup listMainGroup = BeanFactory.Current.listMainGroup;
                // Choosing the entry a second time leaves EDIT, and only that exit path awaits the
                // page.
                if (mWorkMode == Const.eWorkMode.EDIT)
                {
                    mWorkMode = Const.eWorkMode.ACTION;
                    await listMainGroup.ActionMode();
                    return;
                }
                mWorkMode = Const.eWorkMode.EDIT;
                // EditMode runs first, then the add card is appended to the end of the adapter's
                // list, so it appears after the page's cards.
                listMainGroup.EditMode();
                listMainGroup.mListGroupUnitAdapter.mListGroupUnit.Add(new NodeUnit(listMainGroup.mGroupID, Const.eCardViewState.ADD, Const.eUnitType.ADD, "추가"));
                // Removing the handler before adding it prevents a second subscription each time
                // edit mode is entered again.
                listMainGroup.mListGroupUnitAdapter.ItemClick -= MListGroupUnitAdapter_ItemClick;
                listMainGroup.mListGroupUnitAdapter.ItemClick += MListGroupUnitAdapter_ItemClick;
                // A full redraw is needed because the list was changed directly and not through
                // the adapter.
                listMainGroup.mListGroupUnitAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The add card: AddGroupUnit or AddGroupCCTV for the shown group. The card leaves the list
        /// first, as AddGroupUnit saves that list; the page is rebuilt on the way back.
        /// </summary>
        private void MListGroupUnitAdapter_ItemClick(object sender, int e)
        {
            try
            {
                // Captured now so that the dialog callback works on this page even if the shown
                // page changes before the user picks an item.
                ListMainGroup listMainGroup = BeanFactory.Current.listMainGroup;
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle(BeanFactory.Current.nodeGroup.groupName);
                // args.Which 0 opens AddGroupUnit and 1 opens AddGroupCCTV; leaving the dialog
                // without a pick changes nothing, and the add card stays.
                builder.SetItems(new string[] { "제어 장치 배치", "CCTV 배치" }, (senderAlert, args) =>
                {
                    // sender is cast to the add card's NodeUnit; List.Remove leaves the list
                    // unchanged if that object is not in it.
                    listMainGroup.mListGroupUnitAdapter.mListGroupUnit.Remove((NodeUnit)sender);
                    // Resetting to ACTION here means the next GroupEditMode call enters EDIT again
                    // instead of leaving it.
                    mWorkMode = Const.eWorkMode.ACTION;
                    Intent intent = new Intent(this, args.Which == 0 ? typeof(SubActivity.Group.AddGroupUnit) : typeof(SubActivity.Group.AddGroupCCTV));
                    intent.PutExtra("group_id", listMainGroup.mGroupID);
                    StartActivityForResult(intent, 0);
                });
                builder.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// A card tap controls its unit as Gateway.ListUnit does for its cards: a board that is not
        /// connected, a timed-out 485 unit or an expired gateway is refused with its alert, a unit
        /// that asks for it is confirmed first ("권한 확인"), then DeviceControl sends the command.
        /// Cards are only controlled in ACTION mode. Motor and PC cards use their own buttons.
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // A holder of any other type makes this cast throw; the catch logs it and hides
                // the progress bar.
                ListGroupUnitAdapter.DeviceViewHolder deviceHolder = (ListGroupUnitAdapter.DeviceViewHolder)viewHolder;
                NodeUnit nodeUnit = deviceHolder.DataNodeUnit;
                // Captured for the confirmation callbacks below, which redraw single cards with it
                // later.
                ListGroupUnitAdapter adapter = BeanFactory.Current.listMainGroup.mListGroupUnitAdapter;
                // Stored globally before any of the checks, so it is updated even by taps that are
                // then ignored.
                BeanFactory.Current.deviceViewHolder = deviceHolder;

                // These taps return silently, with no vibration or alert: any mode other than
                // ACTION, the placeholder types, and the other listed types.
                if (mWorkMode != Const.eWorkMode.ACTION ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.BLANK ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.BLANK_LINE ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.NONE ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.ADD ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.WIND_DIRECTION ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.TX_R4_16 ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.WIND_SPEED ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.FX_R4 ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.PR_3000_FXJT_N01 ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.PR_3000_FSJT_N01)
                {
                    return;
                }

                // Vibration comes only after the mode and type checks pass, so ignored taps give
                // no feedback.
                FuncSystem.Vibrator(this, 20);

                // The checks run in this order and the first one that fails shows its alert. The
                // timeout check applies only to UNIT485 units; the expiry check applies to every
                // type.
                if (deviceHolder.NodeItem.isConnectionState == false)
                {
                    FuncLog.Alert(this, "접속되지 않은 보드는 제어 할 수 없습니다.");
                    return;
                }

                if (deviceHolder.NodeItem.eUnitLocation == Const.eUnitLocation.UNIT485 && deviceHolder.NodeItem.isTimeOut == true)
                {
                    FuncLog.Alert(this, "접속되지 않은 기기는 제어 할 수 없습니다.");
                    return;
                }

                if (deviceHolder.NodeItem.isValidationOfExpiration == false)
                {
                    FuncLog.Alert(this, "사용 기한이 종료 되었습니다.");
                    return;
                }

                // The case is picked from NodeItem, while the callbacks act on nodeUnit, the
                // holder's DataNodeUnit.
                switch (deviceHolder.NodeItem.eUnitType)
                {
                    case Const.eUnitType.RELAY:
                        // When io_toggle_time is above 0 the prompt asks to send a signal.
                        // Otherwise it names the state the unit will move to: stateOffDesc while
                        // it is on and stateOnDesc while it is off.
                        ConfirmControl(nodeUnit.isUseConfirm, nodeUnit.io_toggle_time > 0 ? string.Format("{0}{1}", nodeUnit.unit_name, "에 신호를 전달 하시겠습니까?") :
                            string.Format("{0}의 {1} {2}", nodeUnit.unit_name, nodeUnit.isRelayState == true ? nodeUnit.stateOffDesc : nodeUnit.stateOnDesc, "하시겠습니까?"), delegate
                        {
                            // The card is redrawn only when ProcessPower reports success; on
                            // failure it keeps its old look.
                            if (mDeviceControl.ProcessPower(nodeUnit, 1000, false, true, this) == true)
                            {
                                adapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                            }
                        });
                        break;
                    case Const.eUnitType.IR:
                    case Const.eUnitType.IR_1CH:
                        ConfirmControl(nodeUnit.isUseConfirm, string.Format("{0}의 {1}", nodeUnit.unit_name, "실행 하시겠습니까?"), delegate
                        {
                            // A 485 IR unit sends through its RS-485 line (SEND_485_IR).
                            progressBar.Visibility = ViewStates.Visible;
                            // IR uses ProcessIR and IR_1CH uses ProcessUnitIR_CH1. The progress
                            // bar is hidden here only when the call returns false.
                            if ((nodeUnit.eUnitType == Const.eUnitType.IR ? mDeviceControl.ProcessIR(nodeUnit, 1000, true, false, this) : mDeviceControl.ProcessUnitIR_CH1(nodeUnit, 1000, true, false, this)) == false)
                            {
                                progressBar.Visibility = ViewStates.Gone;
                            }
                        });
                        break;
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        // Only a supply sensor's total (function 2) can be tapped: it resets the total.
                        if (nodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString() && nodeUnit.function == 2)
                        {
                            // The prompt is always shown here, whatever isUseConfirm holds,
                            // because the reset clears stored data.
                            ConfirmControl(true, string.Format("{0}의 {1}", nodeUnit.unit_name, "유량의 누적 데이터를 초기화 하시겠습니까?"), delegate
                            {
                                // The value sent is iUnit_id minus 90; for example, iUnit_id 92
                                // sends 2.
                                mDeviceControl.CommandControlller(nodeUnit, Const.eCMDPowerController.INIT_SENS, nodeUnit.iUnit_id - 90, 0, 10000, true, true, this);
                            });
                        }
                        break;
                    case Const.eUnitType.EXT:
                        ConfirmControl(nodeUnit.isUseConfirm, string.Format("{0} - {1}을(를) 실행 하시겠습니까?", nodeUnit.unit_name, nodeUnit.ir_action_name), delegate
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            // On success only the card is redrawn; on failure the progress bar is
                            // hidden.
                            if (mDeviceControl.ProcessExt(nodeUnit, 1000, true, false, this) == true)
                            {
                                adapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                            }
                            else
                            {
                                progressBar.Visibility = ViewStates.Gone;
                            }
                        });
                        break;
                    case Const.eUnitType.SCHEDULE_RELAY:
                    case Const.eUnitType.SCHEDULE_IR:
                        ConfirmControl(nodeUnit.isUseConfirm, string.Format("{0}의 {1}", nodeUnit.unit_name, "실행 하시겠습니까?"), delegate
                        {
                            // Neither schedule call redraws a card here, and both ignore the value
                            // the call returns.
                            if (nodeUnit.eUnitType == Const.eUnitType.SCHEDULE_RELAY)
                            {
                                mDeviceControl.ProcessPowerSchedule(nodeUnit, 2000, true, true, this);
                            }
                            else
                            {
                                mDeviceControl.ProcessIRSchedule(nodeUnit, 2000, true, true, this);
                            }
                        });
                        break;
                    case Const.eUnitType.SCHEDULE_UNIT485:
                        ConfirmControl(nodeUnit.isUseConfirm, string.Format("{0}의 {1}", nodeUnit.unit_name, "실행 하시겠습니까?"), delegate
                        {
                            progressBar.Visibility = ViewStates.Visible;
                            if (mDeviceControl.ProcessUnit485Schedule(nodeUnit, 2000, true, false, this) == true)
                            {
                                // The state is flipped locally so the card redraws right away,
                                // without waiting for a reload.
                                nodeUnit.isRelayState = !nodeUnit.isRelayState;
                                adapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                            }
                            else
                            {
                                progressBar.Visibility = ViewStates.Gone;
                            }
                        });
                        break;
                    // The RS-485 relays the cards draw as relays (DisplayUnit485_RelayControl), as the widget controls them.
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.WANGJO_RELAY8:
                        {
                            // A unit linked to another board gets more time, and the whole page reloads after it.
                            int waitTime = nodeUnit.ref_mac_address != string.Empty ? 2000 : 1000;
                            ConfirmControl(nodeUnit.isUseConfirm, nodeUnit.io_toggle_time > 0 ? string.Format("{0}{1}", nodeUnit.unit_name, "에 신호를 전달 하시겠습니까?") :
                                string.Format("{0}의 전원을 {1} {2}", nodeUnit.unit_name, nodeUnit.isRelayState == true ? nodeUnit.stateOffDesc : nodeUnit.stateOnDesc, "하시겠습니까?"), delegate
                            {
                                // On success the local state flips; the page reload or the card
                                // redraw then follows.
                                if (mDeviceControl.ProcessUnit485Relay(nodeUnit, waitTime, false, true, this) == true)
                                {
                                    nodeUnit.isRelayState = !nodeUnit.isRelayState;
                                    if (nodeUnit.ref_mac_address != string.Empty)
                                    {
                                        // The reload is posted to the main thread after waitTime,
                                        // which is 2000 ms on this path, and it reloads every card
                                        // on the page, not just this one.
                                        new Handler(Looper.MainLooper).PostDelayed(() => BeanFactory.Current.listMainGroup.RefreshList(false), waitTime);
                                    }
                                    else
                                    {
                                        adapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                    }
                                }
                            });
                        }
                        break;
                    case Const.eUnitType.AUTO_MODE:
                    case Const.eUnitType.AUTO_MODE_NEW:
                        // For these cards isUseConfirm holds "the rule is on": the tap turns it off or on.
                        ConfirmControl(true, nodeUnit.isUseConfirm == true ? string.Format("{0}{1}", nodeUnit.unit_name, "에 자동 동작을  미사용 하시겠습니까?") :
                            string.Format("{0}의 자동 동작을  {1} {2}", nodeUnit.unit_name, "사용", "하시겠습니까?"), delegate
                        {
                            NodeModeSetting modeSetting = new NodeModeSetting();
                            // List.Find gives null when no gateway in listGateway has this
                            // mac_address.
                            modeSetting.nodeGateway = BeanFactory.Current.listGateway.Find(n => n.mac_address == nodeUnit.mac_address);
                            modeSetting.macAddress = nodeUnit.mac_address;
                            modeSetting.eventKey = nodeUnit.unit_id;
                            // The request is the opposite of the current state: a rule that is on
                            // is sent isUse false.
                            modeSetting.isUse = !nodeUnit.isUseConfirm;
                            modeSetting.position = 0;
                            // No card is redrawn here.
                            mDeviceControl.ProcessEventUseFlag(modeSetting, 3000);
                        });
                        break;
                    // FOX_2001FR and DSFOX_XR10 open their setting screens (Unit485), which come into
                    // the build with the RS-485 settings.
                    default: break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // Hides the progress bar in case a control step had already shown it before the
                // failure.
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Runs the control at once, or after the "권한 확인" dialog when the unit asks for it.
        /// </summary>
        private void ConfirmControl(bool pConfirm, string pMessage, Action pAction)
        {
            // With no confirmation the action runs at once, inside the tap handler.
            if (pConfirm == false)
            {
                pAction();
                return;
            }

            AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            alert.SetTitle(string.Format("{0}", "권한 확인"));
            alert.SetMessage(pMessage);
            alert.SetNegativeButton("취소", delegate
            {
                return;
            });
            alert.SetPositiveButton("확인", delegate
            {
                pAction();
            });
            // The dialog does not block: OnClick returns before the user answers, and pAction runs
            // later from the dialog button.
            alert.Create().Show();
        }

        /// <summary>
        /// A long press opens the unit's edit menu as Gateway.ListUnit does for its cards (managers and
        /// operators only): rules open AutoAdd, RS-485 schedules ScheduleData2, units Unit.Add.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                ListGroupUnitAdapter.DeviceViewHolder deviceHolder = (ListGroupUnitAdapter.DeviceViewHolder)viewHolder;
                // Stored for MenuLong_MenuItemClick, which runs after the popup closes and no
                // longer has the holder.
                mSelectNodeUnit = deviceHolder.NodeItem;

                // Long presses count only in ACTION mode, and the listed placeholder and schedule
                // types never get a menu.
                if (mWorkMode == Const.eWorkMode.ACTION &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.SA_IR1 &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.SCHEDULE_IR &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.SCHEDULE_RELAY &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.EXT &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.ADD &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.BLANK)
                {
                    // Only users with Operation or Manager rights see the menu; for anyone else
                    // the long press does nothing.
                    if (BeanFactory.User.UserAuth.Operation == true || BeanFactory.User.UserAuth.Manager == true)
                    {
                        AndroidX.AppCompat.Widget.PopupMenu popup = new AndroidX.AppCompat.Widget.PopupMenu(this, deviceHolder.cardView);
                        popup.Inflate(Resource.Menu.unit_delete_edit_context);
                        // The delete entry is hidden, so edit is the only item that does anything.
                        popup.Menu.FindItem(Resource.Id.action_unit_delete).SetVisible(false);
                        popup.MenuItemClick += MenuLong_MenuItemClick;
                        popup.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Starts as an empty NodeUnit so that the field is never null before the first long press.
        /// </summary>
        private NodeUnit mSelectNodeUnit = new NodeUnit();

        private async void MenuLong_MenuItemClick(object sender, AndroidX.AppCompat.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            // Vibrates before the item is checked, so every menu item gives feedback, even one
            // that then does nothing.
            FuncSystem.Vibrator(this, 30);

            try
            {
                // AutoAdd in EVENT classification is the default target; the branches below
                // replace it for other unit types.
                Intent intent = new Intent(this, typeof(SubActivity.Mode.AutoAdd));
                intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                if (e.Item.ItemId != Resource.Id.action_unit_edit)
                {
                    return;
                }

                // The request starts before the type checks so it can run meanwhile. The
                // SCHEDULE_UNIT485 branch never awaits it, and the result is stored only in the
                // other two branches.
                Task<List<NodeUnit>> task = DMLGroup.GetViewListUnitAsync();

                if (mSelectNodeUnit.eUnitType == Const.eUnitType.AUTO_MODE ||
                    mSelectNodeUnit.eUnitType == Const.eUnitType.AUTO_MODE_NEW)
                {
                    // Rule cards put the units in listNodeUnit, while the unit branch below puts
                    // them in registerListUnit.
                    BeanFactory.Current.listNodeUnit = await task;

                    intent.PutExtra("mac_address", mSelectNodeUnit.mac_address);
                    intent.PutExtra("schedule_key", mSelectNodeUnit.unit_id);
                    intent.PutExtra("mode", Const.eMode.UPDATE.ToString());

                    FuncSystem.ShowActivity(this, intent);
                }
                else if (mSelectNodeUnit.eUnitType == Const.eUnitType.SCHEDULE_UNIT485)
                {
                    intent = new Intent(this, typeof(SubActivity.Unit485.ScheduleData2));
                    intent.PutExtra("mac_address", mSelectNodeUnit.mac_address);
                    intent.PutExtra("schedule_key", mSelectNodeUnit.unit_id);
                    intent.PutExtra("mode", Const.eMode.UPDATE.ToString());

                    FuncSystem.ShowActivity(this, intent);
                }
                else
                {
                    BeanFactory.Current.registerListUnit = await task;

                    intent = new Intent(this, typeof(SubActivity.Unit.Add));
                    intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                    intent.PutExtra("mac_address", mSelectNodeUnit.mac_address);
                    intent.PutExtra("unit_type", mSelectNodeUnit.unit_type);
                    intent.PutExtra("unit_id", mSelectNodeUnit.unit_id);

                    // Sensor and environment sensor units always send reg_addr "0" and func "1";
                    // other units send their own function and req_start_address, all as strings.
                    if (mSelectNodeUnit.eUnitType == Const.eUnitType.SENSOR ||
                        mSelectNodeUnit.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR)
                    {
                        intent.PutExtra("reg_addr", "0");
                        intent.PutExtra("func", "1");
                    }
                    else
                    {
                        intent.PutExtra("func", mSelectNodeUnit.function.ToString());
                        intent.PutExtra("reg_addr", mSelectNodeUnit.req_start_address.ToString());
                    }

                    intent.PutExtra("create_time", mSelectNodeUnit.create_time);

                    FuncSystem.ShowActivity(this, intent);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Keeps the spinner on the page the pager shows.
        /// </summary>
        private class PageChangeCallback : ViewPager2.OnPageChangeCallback
        {
            /// <summary>
            /// Holds the activity so each page change can call its ShowPage.
            /// </summary>
            private readonly MainActivity mMainActivity;

            public PageChangeCallback(MainActivity pMainActivity)
            {
                mMainActivity = pMainActivity;
            }

            public override void OnPageSelected(int position)
            {
                base.OnPageSelected(position);
                // Every settled page, including the first one after the adapter is set, goes
                // through ShowPage, which loads it only once.
                mMainActivity.ShowPage(position);
            }
        }
    }
}
