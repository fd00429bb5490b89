/*
 * Shows the registered control units of the gateway picked in a spinner as a reorderable list,
 * with sorting, add, edit, copy, delete and per-device setting screens. Picking a gateway,
 * swiping, or resuming with a gateway already chosen runs RefreshList. RefreshList saves any
 * pending reordering, reloads the units, drops schedule-type units, publishes the result to
 * BeanFactory.Current.registerListUnit and passes control to RefreshDisplaySort.
 * RefreshDisplaySort filters the units by the gateway's MAC address, orders them by eSortMethod
 * and swaps the adapter's list; when the user's Setup flag is on, it also sends a 485 command to
 * connected controller units. Row menus go through ShowPopupMenu and MyOnMenuItemClickListener,
 * which open the Add screen or a type-specific setting screen and pass the unit's fields as intent
 * extras.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.SubActivity.Unit485;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.Unit
{
    /// <summary>
    /// Portrait-only activity that also implements the adapter's click and long-click listener
    /// interfaces; it passes itself twice to the ListUnitAdapter constructor in Init.
    /// </summary>
    [Activity(Label = "List2", ScreenOrientation = ScreenOrientation.Portrait)]
    public class List2 : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Pull-to-refresh container. SwipeRefreshLayout_Refresh hides its own spinner at once and
        /// progressBar shows the load instead.
        /// </summary>
        SwipeRefreshLayout mSwipeRefreshLayout;
        /// <summary>
        /// Shared loading indicator. RefreshList shows it and hides it after its try block, so it
        /// is hidden again even when loading throws; Init hides it the same way.
        /// </summary>
        public ProgressBar progressBar;

        // spinner
        private NodeGateway mNodeGateway = null;
        // spinner end

        // layout resource
        private ListUnitAdapter mListAdapter;

        /// <summary>
        /// Attached in Init with an ItemTouchHelperCallback built over mListAdapter, so row
        /// gestures act on the adapter's current list.
        /// </summary>
        private ItemTouchHelper mItemTouchHelper;

        /// <summary>
        /// The left action-bar icon closes the activity with Result.Ok. The right one opens the Add
        /// screen, or the removal password dialog when the adapter is in DELETE work mode.
        /// </summary>
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        /// <summary>
        /// Sort label. RefreshDisplaySort rewrites it on every run, so it always names the order
        /// last applied.
        /// </summary>
        private TextView btnSortMenu;
        /// <summary>
        /// Tapping this layout, not only the label, opens the sort popup in LaySort_Click.
        /// </summary>
        private LinearLayout  laySort;
        /// <summary>
        /// Gateway chooser filled by FuncControl.SpinnerGatewayList. Its selection sets
        /// mNodeGateway, which drives every reload and the list filter.
        /// </summary>
        private Spinner cboGateway;
        // layout resource

        private RecyclerView mRecyclerView;
        /// <summary>
        /// Also serves as a readiness guard: RefreshList returns early while this is still null.
        /// </summary>
        private TextView mTxtTitle;

        // layout resource
        private List<NodeUnit> mList = new List<NodeUnit>();

        /// <summary>
        /// Set from BeanFactory.User.UserID in OnCreate and passed to the Add screen as group_id.
        /// </summary>
        private string mGroupID = "";

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.activity_list2);
                mGroupID = BeanFactory.User.UserID;

                // 새로고침
                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.list2_swipe);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
                // 프로그래스바
                this.progressBar = (ProgressBar)FindViewById(Resource.Id.include_progress);

                mMenuLeft = (ImageView)FindViewById(Resource.Id.actionBar_menuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.actionbar_menuRight);
                btnSortMenu = (TextView)FindViewById(Resource.Id.backup_btnBackup);
                // Starts with the address-ascending label. This matches the default eSortMethod of
                // None, which RefreshDisplaySort sorts the same way as AddrAsc.
                btnSortMenu.Text = "주소 ↑";
                laySort = (LinearLayout)FindViewById(Resource.Id.layout_sort);

                mTxtTitle = (TextView)FindViewById(Resource.Id.textTitle);

                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.list2_recyclerView1);
                // A one-column grid, so rows stack like a plain vertical list. HasFixedSize tells
                // the RecyclerView that adapter changes do not resize the view itself.
                mRecyclerView.HasFixedSize = true;
                GridLayoutManager mGridLayoutManager1 = new GridLayoutManager(this, 1);
                mRecyclerView.SetLayoutManager(mGridLayoutManager1);


                // 오른쪽 추가버튼 셋팅
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_settings_white_36dp);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_add_white_36dp);

                // 텍스트 
                mTxtTitle.Text = "제어 장치 관리";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += MMenuRight_Click;
                laySort.Click += LaySort_Click;


                // Init runs last because it uses mRecyclerView and progressBar, which must already
                // be found. Any exception during setup is only logged, which can leave the screen
                // partly built.
                await Init();

            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        private async Task Init()
        {
            try
            {
                // The selection handler is attached before the spinner is filled, so it is in
                // place for the gateway that the fill selects.
                cboGateway = (Spinner)FindViewById(Resource.Id.groupunit_spinnerGateway);
                cboGateway.ItemSelected += CboGateway_ItemSelected;
                // The last gateway MAC saved by CboGateway_ItemSelected is read back here, so the
                // spinner can reselect the same gateway.
                string mac_address = FuncSystem.getPreferencesString(this, Const.eSaveKey.list_mac_address.ToString());
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mac_address);

                // The adapter starts on an empty list. Real data arrives later through
                // RefreshDisplaySort, which replaces mListAdapter.mListUnit rather than the list
                // object given here.
                mList = new List<NodeUnit>();

                ExcludeScheduleItems();

                mListAdapter = new ListUnitAdapter(mList, this, this);
                // MORE work mode. MMenuRight_Click takes its password-dialog branch only when this
                // mode is DELETE.
                mListAdapter.eWorkMode = Const.eWorkMode.MORE;
                mListAdapter.ItemClick += MListGroupUnitAdapter_ItemClick;
                // Two handlers share ItemMenuClick and run in the order added. The first shows the
                // row popup; the second has an empty body.
                mListAdapter.ItemMenuClick += MListGroupUnitAdapter_ItemMenuClick;
                mListAdapter.ItemMenuClick += MListGroupUnitAdapter_ItemDeleteClick;
                // Each row bind can end the "잠시만 기다려 주십시요." progress alert; see
                // MListGroupUnitAdapter_OnViewHolderBind.
                mListAdapter.OnViewHolderBind += MListGroupUnitAdapter_OnViewHolderBind;

                mRecyclerView.SetAdapter(mListAdapter);
                mItemTouchHelper = new ItemTouchHelper(new ItemTouchHelperCallback(mListAdapter));
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);

            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }

            // Placed outside the try, so the progress bar is hidden even when setup throws.
            if (this.progressBar != null) this.progressBar.Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Current sort choice. It persists across reloads, so RefreshDisplaySort reapplies it
        /// after every RefreshList. Its default of None sorts like AddrAsc.
        /// </summary>
        private Const.eSortMethod eSortMethod;
        private void MMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                EditText edtPassword = new EditText(this);
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                // This local reads the spinner directly and hides the mNodeGateway field. With no
                // selection, the later mac_address read throws, and the click is only logged.
                NodeGateway mNodeGateway = (NodeGateway)cboGateway.SelectedItem;

                // 제어 장치 멀티 삭제, 제어 장치 일괄 등록
                if (mListAdapter.eWorkMode == Const.eWorkMode.DELETE)
                {
                    builder.SetTitle(string.Format("{0}", "제어 장치 제거"));
                    builder.SetMessage(string.Format("선택한 제어장치를 제거 하시겠습니까?\r\n"));

                    FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                    builder.SetView(edtPassword);
                    // The keyboard is forced open before the dialog appears. Both buttons toggle
                    // it back, so any new exit path must repeat that toggle.
                    imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                    builder.SetPositiveButton("확인", async (senderAlert, args) =>
                    {
                        string edtText = edtPassword.Text;
                        imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        if (!FuncAuth.CheckPhoneLastNumber(edtText))
                        {
                            FuncLog.Alert(this, "전화번호가 틀립니다.");
                        }
                    });
                    builder.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                    });
                    Dialog dialog = builder.Create();
                    dialog.Show();

                    // Focus and the keyboard are requested after Show, so the field in the
                    // now-visible dialog receives the input.
                    edtPassword.FocusableInTouchMode = true;
                    edtPassword.RequestFocus();
                    imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                }
                else
                {
                    Intent newActivity1 = null;
                    // Opens the Add screen in ADD mode for the selected gateway. Every screen this
                    // activity starts uses request code 0. On return, OnResume reloads the list
                    // because a gateway is already set by then.
                    newActivity1 = new Intent(this, typeof(Add));

                    newActivity1.PutExtra("group_id", mGroupID);
                    newActivity1.PutExtra("mac_address", mNodeGateway.mac_address);
                    newActivity1.PutExtra("mode", Const.eMode.ADD.ToString());
                    StartActivityForResult(newActivity1, 0);

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MListGroupUnitAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The adapter sends the NodeUnit itself as sender, and the popup anchors to the
                // unit's view field. The int argument is not read.
                NodeUnit mNodeUnit = (NodeUnit)sender;
                ShowPopupMenu(mNodeUnit, mNodeUnit.view);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void LaySort_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // The sender is the laySort layout, so the sort popup anchors to it.
                LinearLayout view = sender as LinearLayout;
                PopupMenu popup = new PopupMenu(this, view);
                popup.Inflate(Resource.Menu.menu_group_sort_unit);
                popup.MenuItemClick += MenuSort_MenuItemClick;
                popup.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MenuSort_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                // An id outside the six cases leaves eSortMethod unchanged, so the previous order
                // is simply applied again.
                switch (e.Item.ItemId)
                {
                    case Resource.Id.actionAddrAsc:
                        eSortMethod = Const.eSortMethod.AddrAsc;
                        break;
                    case Resource.Id.actionAddrDesc:
                        eSortMethod = Const.eSortMethod.AddrDesc;
                        break;
                    case Resource.Id.actionNameAsc:
                        eSortMethod = Const.eSortMethod.NameAsc;
                        break;
                    case Resource.Id.actionNameDesc:
                        eSortMethod = Const.eSortMethod.NameDesc;
                        break;
                    case Resource.Id.actionLatestAsc:
                        eSortMethod = Const.eSortMethod.LatestAsc;
                        break;
                    case Resource.Id.actionLatestDesc:
                        eSortMethod = Const.eSortMethod.LatestDesc;
                        break;
                }

                // Not awaited, so the handler returns at once. Any 485 commands sent by
                // RefreshDisplaySort continue in the background.
                RefreshDisplaySort();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Builds the displayed list from mList. It picks the selected gateway's units, sorts them
        /// into a new list given to the adapter, and may then send controller commands. mList
        /// itself is never reordered, so changing the sort needs no reload.
        /// </summary>
        private async Task RefreshDisplaySort()
        {
            try
            {
                List<NodeUnit> listUnit = new List<NodeUnit>(); ;
                // With no gateway, or a gateway whose MAC is empty, every unit is shown. In that
                // case listUnit is mList itself, so the renumbering writes positions into mList's
                // items. The filtered branch keeps the positions from ExcludeScheduleItems, which
                // are indexes into the whole list.
                if ((mNodeGateway == null) || (mNodeGateway.mac_address == ""))
                {
                    listUnit = mList;
                    for(int i = 0; i < listUnit.Count; i++)
                    {
                        listUnit[i].position = i;
                    }
                }
                else
                    listUnit = mList.Where((n) =>
                    {
                        return n.mac_address == mNodeGateway.mac_address;
                    }).ToList();

                // Checked after filtering. A missing adapter skips the sorting, the commands and
                // the empty-list alert.
                if (mListAdapter == null) return;
                switch (eSortMethod)
                {
                    case Const.eSortMethod.None:
                    case Const.eSortMethod.AddrAsc:  // 주소 순 오름차순 
                        this.btnSortMenu.Text = "주소 ↑";
                        // Address order compares sortType, then iUnit_id, then req_start_address.
                        // For example, units (0,2,5), (0,1,9) and (1,1,0) come out as (0,1,9),
                        // (0,2,5), (1,1,0). AddrDesc reverses every key.
                        mListAdapter.mListUnit = listUnit.OrderBy(i => i.sortType).ThenBy(i => i.iUnit_id).ThenBy(i => i.req_start_address).ToList();
                        break;
                    case Const.eSortMethod.AddrDesc: // 주소 순 내림차순
                        this.btnSortMenu.Text = "주소 ↓";
                        mListAdapter.mListUnit = listUnit.OrderByDescending(i => i.sortType).ThenByDescending(i => i.iUnit_id).ThenByDescending(i => i.req_start_address).ToList();
                        break;
                    case Const.eSortMethod.LatestAsc:
                        this.btnSortMenu.Text = "등록순 ↑";
                        // Registration order compares create_time values directly; LatestDesc
                        // reverses the order.
                        mListAdapter.mListUnit = listUnit.OrderBy(i => i.create_time).ToList();
                        break;
                    case Const.eSortMethod.LatestDesc:
                        this.btnSortMenu.Text = "등록순 ↓";
                        mListAdapter.mListUnit = listUnit.OrderByDescending(i => i.create_time).ToList();
                        break;
                    case Const.eSortMethod.NameAsc:
                        this.btnSortMenu.Text = "장치명 ↑";
                        mListAdapter.mListUnit = listUnit.OrderBy(i => i.unit_name).ToList();
                        break;
                    case Const.eSortMethod.NameDesc:
                        this.btnSortMenu.Text = "장치명 ↓";
                        mListAdapter.mListUnit = listUnit.OrderByDescending(i => i.unit_name).ToList();
                        break;
                }

                // A full rebind is needed because the adapter's list object was replaced, not
                // edited.
                mListAdapter.NotifyDataSetChanged();

                // With the Setup flag on, each connected unit whose version converts to zero or
                // less, and whose type is in the list below, gets a 485 command. These are the
                // same types for which MyOnMenuItemClickListener sends the command before opening
                // UPDATE.
                if (BeanFactory.User.Setup == true)
                {
                    foreach (NodeUnit nodeUnit in listUnit)
                    {
                        if (nodeUnit.isConnectionState)
                        {
                            if (ExternalMethod.ToDouble(nodeUnit.unitVersion) <= 0)
                            {
                                if (nodeUnit.eUnitType == Const.eUnitType.MOTOR_CONTROL
                                    || nodeUnit.eUnitType == Const.eUnitType.MOTOR_MTC485_AC
                                    || nodeUnit.eUnitType == Const.eUnitType.MOTOR_MTC485_DC
                                    || nodeUnit.eUnitType == Const.eUnitType.MT_5AC
                                    || nodeUnit.eUnitType == Const.eUnitType.MT_5DC
                                    || nodeUnit.eUnitType == Const.eUnitType.RELAY_CONTROL 
                                    || nodeUnit.eUnitType == Const.eUnitType.RM_30L 
                                    || nodeUnit.eUnitType == Const.eUnitType.MC_220
                                    || nodeUnit.eUnitType == Const.eUnitType.PC_CONTROL
                                    || nodeUnit.eUnitType == Const.eUnitType.RM_5C2
                                    || nodeUnit.eUnitType == Const.eUnitType.SM_420
                                    || nodeUnit.eUnitType == Const.eUnitType.SM_BCT
                                    || nodeUnit.eUnitType == Const.eUnitType.IR_1CH
                                    || nodeUnit.eUnitType == Const.eUnitType.DI_D04
                                    || nodeUnit.eUnitType == Const.eUnitType.DI_W06)
                                {
                                    // The unit id becomes the unit address. The command number and
                                    // value come from the unit's NodeCodeVer code values.
                                    await FuncCommand.CommandControl485Async(nodeUnit.mac_address, pUnitAddress: ExternalMethod.ToInt(nodeUnit.unit_id),
                                        pCmdNum: nodeUnit.NodeCodeVer.codeValue, pCmdValue: nodeUnit.NodeCodeVer.codeValue2, pWaitTime: 0);
                                    // Spaces the commands 100 ms apart after each one completes.
                                    // Ten matching units add at least one second before the
                                    // empty-list check below.
                                    await Task.Delay(100);
                                }
                            }
                        }
                    }
                }

                // An empty result ends the progress alert here, because no row bind will happen to
                // end it.
                if (listUnit.Count <= 0)
                {
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MListGroupUnitAdapter_OnViewHolderBind(object sender, int e)
        {
            // Valid positions run from 0 to ItemCount-1, so the bind of any existing row ends the
            // alert. With 5 rows, positions 0 through 4 all qualify.
            if (e <= mListAdapter.ItemCount - 1)
            {
                FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
            }
        }

        // async refresh thread
        private async void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Saved in preferences under list_mac_address, which Init reads back to restore
                // this gateway.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
                FuncSystem.setPreferences(this, Const.eSaveKey.list_mac_address.ToString(), mNodeGateway.mac_address);

                await RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #region INTERFACE IOnItemClickListener = mListAdapter.ItemClick
        private void MListGroupUnitAdapter_ItemDeleteClick(object sender, int e)
        {
        }

        private void MListGroupUnitAdapter_ItemClick(object sender, int e)
        {
        }
        #endregion

        protected override async void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this)) this.Finish();
                // Reloads only when a gateway is already chosen. The first load comes from the
                // spinner selection; later resumes, such as returning from the Add or setting
                // screens, reload after 100 ms on the main looper.
                if (mNodeGateway != null)
                {
                    Handler mHandler = new Handler(Looper.MainLooper);
                    Action myAction = async () =>
                    {
                        await RefreshList();
                    };
                    mHandler.PostDelayed(myAction, 100);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnResume();
        }
        protected override void OnPause()
        {
            try
            {
                // Saves a pending drag order when leaving the screen. The flag is not cleared
                // here, so the next RefreshList saves the same order again through
                // SetGroupUnitListAsync and then clears the flag.
                if (mListAdapter.positionChange)
                {
                    DMLGroup.SetGroupUnitList(mListAdapter.mListUnit);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            try
            {
                // Performs the same synchronous save as OnPause, but clears the flag afterwards.
                if (mListAdapter.positionChange)
                {
                    DMLGroup.SetGroupUnitList(mListAdapter.mListUnit);
                    mListAdapter.positionChange = false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        private void Menu_MenuItemClick(object sender, Android.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            Intent newActivity1 = null;
            try
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);

                EditText edtPassword = new EditText(this);
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                string strPassword = string.Empty;

                edtPassword.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
                edtPassword.Gravity = GravityFlags.Center;
                edtPassword.Hint = "전화번호 마지막 4자리";

                builder.SetView(edtPassword);

                switch (e.Item.ItemId)
                {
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

                // Result.Ok reports to the calling activity that this screen closed normally.
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Stops the swipe spinner at once; progressBar shows the reload instead.
            mSwipeRefreshLayout.Refreshing = false;
            await RefreshList();
        }

        private async Task RefreshList()
        {
            try
            {
                // Returns before any loading while the views are not yet set up.
                if (mTxtTitle == null) return;
                
                if (this.progressBar != null) this.progressBar.Visibility = Android.Views.ViewStates.Visible;

                // The pending order is stored before fetching, so the fetched list already
                // reflects it. If the save fails, the flag stays set, and a later refresh or
                // OnPause saves again.
                if (mListAdapter != null && mListAdapter.positionChange)
                {
                    bool bSuccess = await DMLGroup.SetGroupUnitListAsync(mListAdapter.mListUnit);
                    if (bSuccess)
                    {
                        mListAdapter.positionChange = false;
                    }
                }
                // Fetches the units with four empty string arguments and the fixed values 3 and 0.
                // The result replaces mList entirely.
                var ret = DMLGroup.GetViewListUnitAsync("", "", "", "", 3, 0);
                mList = await ret;
                // Logs the units that have a ref_mac_address. It reads the previous
                // registerListUnit, because that list is only replaced further down.
                foreach (var n in BeanFactory.Current.registerListUnit)
                {
                    if (n.ref_mac_address != "")
                    {
                        System.Console.WriteLine($"{n.unit_id}/{n.unit_name}/{n.ref_mac_address}/{n.ref_info}");
                    }
                }

                // Schedule-type units are removed before mList is published globally.
                // registerListUnit therefore holds the filtered list for all gateways, not just
                // the displayed gateway.
                ExcludeScheduleItems();
                BeanFactory.Current.registerListUnit = mList;

                await RefreshDisplaySort();

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Runs outside the try, so the bar is hidden even after an exception.
            if (this.progressBar != null) this.progressBar.Visibility = Android.Views.ViewStates.Gone;
        }

        /// <summary>
        /// Keeps only units whose type is not one of the three schedule types, then renumbers
        /// position from 0. For example, types [A, SCHEDULE_IR, B] become [A, B] with positions 0
        /// and 1. If reading BeanFactory.Current.listMainGroup throws, the exception is logged and
        /// mList is left unfiltered.
        /// </summary>
        private void ExcludeScheduleItems()
        {
            try
            {
                var listGroup = BeanFactory.Current.listMainGroup.mListGroupUnitAdapter.mListGroupUnit;
                List<NodeUnit> removes = new List<NodeUnit>();

                var ret = (from n in mList
                           where n.eUnitType != Const.eUnitType.SCHEDULE_IR
                           && n.eUnitType != Const.eUnitType.SCHEDULE_RELAY
                           && n.eUnitType != Const.eUnitType.SCHEDULE_UNIT485
                           select n).ToList();
                mList = ret;
                for (int i = 0; i < mList.Count; i++)
                {
                    mList[i].position = i;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 버튼 클릭시 팝업 메뉴를 표시합니다.
        /// </summary>
        /// <param name="view">Popup를 표시할 기준이 되는 뷰</param>
        private void ShowPopupMenu(NodeUnit nodeUnit, View view)
        {
            try
            {
                NodeUnit mNodeUnit = nodeUnit;

                // 생성자의 두번째 인자로 popupMenu를 보여줄 기준 View를 넣어줍니다.
                PopupMenu popupMenu = new PopupMenu(this, view);

                // 만들어놓은 menu_popup.xml을 Inflate 해줍니다.
                popupMenu.MenuInflater.Inflate(Resource.Menu.menu_popup, popupMenu.Menu);

                // The 485 setting entry appears for the listed sensor and display types. For some
                // controllers it appears only from a minimum unit version; RM_30L hides it at 1.01
                // and shows it at 1.02. For FOX_8300R1, FOX_300AR1 and the two CONOTEC types it
                // depends on the spinner gateway's firmware reaching 8.61, not on a value of the
                // unit. Every type shown here needs a case in MyOnMenuItemClickListener.
                if (nodeUnit.eUnitType == Const.eUnitType.ENV_TEMP_HUMI ||
                    nodeUnit.eUnitType == Const.eUnitType.EC10_SOIL_C ||
                    nodeUnit.eUnitType == Const.eUnitType.SM_BCT ||
                    nodeUnit.eUnitType == Const.eUnitType.SM_420 ||
                    nodeUnit.eUnitType == Const.eUnitType.KD5870B ||
                    nodeUnit.eUnitType == Const.eUnitType.RS_CO2_N01_2 ||
                    nodeUnit.eUnitType == Const.eUnitType.SM7870B ||
                    nodeUnit.eUnitType == Const.eUnitType.JF_PRESSURE ||
                    nodeUnit.eUnitType == Const.eUnitType.PYR20 ||
                    nodeUnit.eUnitType == Const.eUnitType.ZTS_300AL_RA_N01 ||
                    nodeUnit.eUnitType == Const.eUnitType.ALS20 ||
                    nodeUnit.eUnitType == Const.eUnitType.TX_R4_16 ||
                    nodeUnit.eUnitType == Const.eUnitType.FX_R4 ||
                    nodeUnit.eUnitType == Const.eUnitType.IS_TM_485_NH_200 ||
                    nodeUnit.eUnitType == Const.eUnitType.WIND_DIRECTION ||
                    nodeUnit.eUnitType == Const.eUnitType.WIND_SPEED ||
                    nodeUnit.eUnitType == Const.eUnitType.FND_4DIGIT ||
                    nodeUnit.eUnitType == Const.eUnitType.FND_6DIGIT ||
                    nodeUnit.eUnitType == Const.eUnitType.CNT_TM100 ||
                    nodeUnit.eUnitType == Const.eUnitType.CNT_TMC100 ||
                    nodeUnit.eUnitType == Const.eUnitType.XKC_Y25_RS485 ||
                    (nodeUnit.eUnitType == Const.eUnitType.RM_5C2 && nodeUnit.unitVersion_f >= 0.07) ||
                    (nodeUnit.eUnitType == Const.eUnitType.RM_30L && nodeUnit.unitVersion_f >= 1.02) ||                
                    (nodeUnit.eUnitType == Const.eUnitType.MC_220 && nodeUnit.unitVersion_f >= 1.02) ||
                    (nodeUnit.eUnitType == Const.eUnitType.MT_5AC && nodeUnit.unitVersion_f >= 1.01) ||
                    (nodeUnit.eUnitType == Const.eUnitType.MT_5DC && nodeUnit.unitVersion_f >= 1.01) ||
                    (nodeUnit.eUnitType == Const.eUnitType.FOX_8300R1 && mNodeGateway.firm_verF >= 8.61) ||
                    (nodeUnit.eUnitType == Const.eUnitType.FOX_300AR1 && mNodeGateway.firm_verF >= 8.61) ||
                    (nodeUnit.eUnitType == Const.eUnitType.CONOTEC_TEMP_HUMI && mNodeGateway.firm_verF >= 8.61) ||
                    (nodeUnit.eUnitType == Const.eUnitType.CONOTEC_TEMP && mNodeGateway.firm_verF >= 8.61) ||
                    (nodeUnit.eUnitType == Const.eUnitType.FOX_2001FR) ||
                    (nodeUnit.eUnitType == Const.eUnitType.DSFOX_XR10) ||
                    (nodeUnit.eUnitType == Const.eUnitType.ZL_7850R)
                    )
                    popupMenu.Menu.FindItem(Resource.Id.popup_setting_unit_485).SetVisible(true);
                else
                    popupMenu.Menu.FindItem(Resource.Id.popup_setting_unit_485).SetVisible(false);


                // The listener keeps this activity, the adapter and this NodeUnit object, so the
                // menu acts on the unit it was opened for.
                popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListAdapter, nodeUnit));

                // 이 MenuPopup을 보여줍니다.
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // A long press only triggers a 100 ms vibration here.
                FuncSystem.Vibrator(this, 100);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
        }

        /// <summary>
        /// 해당 view의 MenuItem들을 클릭하였을때의 이벤트 핸들러입니다.
        /// </summary>
        private class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            /// <summary>
            /// Set once at popup creation. myItemTag is the row's NodeUnit, and its fields fill
            /// every intent built below.
            /// </summary>
            private readonly List2 myList = null;
            private readonly ListUnitAdapter myAdapter = null;
            private readonly NodeUnit myItemTag;


            public MyOnMenuItemClickListener(List2 pActivity, ListUnitAdapter adapter, NodeUnit itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            /// <summary>
            /// Every branch starts a screen for a result with request code 0. The method returns
            /// false, which reports the click as not consumed.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                FuncSystem.Vibrator(myList, 30);
                InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);
                // The default target is the Add screen. The 485 branch replaces it with a
                // type-specific setting screen.
                Intent newActivity1 = new Intent(myList, typeof(Add));

                switch (item.ItemId)
                {
                    case Resource.Id.popup_setting:
                        // For controller types, a 485 command built from the unit's NodeCodeVer
                        // values is sent synchronously before the UPDATE screen opens.
                        // RefreshDisplaySort uses the same list of types.
                        if (myItemTag.eUnitType == Const.eUnitType.MOTOR_CONTROL
                                || myItemTag.eUnitType == Const.eUnitType.MOTOR_MTC485_AC
                                || myItemTag.eUnitType == Const.eUnitType.MOTOR_MTC485_DC
                                || myItemTag.eUnitType == Const.eUnitType.MT_5AC
                                || myItemTag.eUnitType == Const.eUnitType.MT_5DC
                                || myItemTag.eUnitType == Const.eUnitType.RELAY_CONTROL 
                                || myItemTag.eUnitType == Const.eUnitType.RM_30L 
                                || myItemTag.eUnitType == Const.eUnitType.MC_220
                                || myItemTag.eUnitType == Const.eUnitType.PC_CONTROL
                                || myItemTag.eUnitType == Const.eUnitType.RM_5C2
                                || myItemTag.eUnitType == Const.eUnitType.SM_420
                                || myItemTag.eUnitType == Const.eUnitType.SM_BCT
                                || myItemTag.eUnitType == Const.eUnitType.IR_1CH
                                || myItemTag.eUnitType == Const.eUnitType.DI_D04
                                || myItemTag.eUnitType == Const.eUnitType.DI_W06)
                        {
                            FuncCommand.CommandControl485(myItemTag.mac_address, pUnitAddress: ExternalMethod.ToInt(myItemTag.unit_id),
                                pCmdNum: myItemTag.NodeCodeVer.codeValue, pCmdValue: myItemTag.NodeCodeVer.codeValue2, pWaitTime: 0);
                        }
                        // UPDATE, COPY and DELETE pass the same eight extras and differ only in
                        // mode, so any new extra must be added to all three.
                        newActivity1.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        newActivity1.PutExtra("mac_address", myItemTag.mac_address);
                        newActivity1.PutExtra("unit_type", myItemTag.unit_type);
                        newActivity1.PutExtra("unit_id", myItemTag.unit_id);
                        newActivity1.PutExtra("func", myItemTag.function.ToString());
                        newActivity1.PutExtra("reg_addr", myItemTag.req_start_address.ToString());
                        newActivity1.PutExtra("ir_code", myItemTag.ir_code.ToString());
                        newActivity1.PutExtra("create_time", myItemTag.create_time);

                        myList.StartActivityForResult(newActivity1, 0);
                        break;
                    case Resource.Id.popup_copy_unit:
                        newActivity1.PutExtra("mode", Const.eMode.COPY.ToString());
                        newActivity1.PutExtra("mac_address", myItemTag.mac_address);
                        newActivity1.PutExtra("unit_type", myItemTag.unit_type);
                        newActivity1.PutExtra("unit_id", myItemTag.unit_id);
                        newActivity1.PutExtra("func", myItemTag.function.ToString());
                        newActivity1.PutExtra("reg_addr", myItemTag.req_start_address.ToString());
                        newActivity1.PutExtra("ir_code", myItemTag.ir_code.ToString());
                        newActivity1.PutExtra("create_time", myItemTag.create_time);
                        myList.StartActivityForResult(newActivity1, 0);
                        break;
                    case Resource.Id.popup_delete:
                        newActivity1.PutExtra("mode", Const.eMode.DELETE.ToString());
                        newActivity1.PutExtra("mac_address", myItemTag.mac_address);
                        newActivity1.PutExtra("unit_type", myItemTag.unit_type);
                        newActivity1.PutExtra("unit_id", myItemTag.unit_id);
                        newActivity1.PutExtra("func", myItemTag.function.ToString());
                        newActivity1.PutExtra("reg_addr", myItemTag.req_start_address.ToString());
                        newActivity1.PutExtra("ir_code", myItemTag.ir_code.ToString());
                        newActivity1.PutExtra("create_time", myItemTag.create_time);
                        myList.StartActivityForResult(newActivity1, 0);
                        break;
                    case Resource.Id.popup_setting_unit_485:
                        // A type without a case keeps the Add intent. Every type for which
                        // ShowPopupMenu can show this item has a case here.
                        switch (myItemTag.eUnitType)
                        {

                            case Const.eUnitType.ENV_TEMP_HUMI:
                                newActivity1 = new Intent(myList, typeof(SettingSHT20Modbus));
                                break;
                            case Const.eUnitType.EC10_SOIL_C:
                                newActivity1 = new Intent(myList, typeof(SettingEC10_SOIL_C));
                                break;
                            case Const.eUnitType.SM_BCT:
                                newActivity1 = new Intent(myList, typeof(SettingSM_BCT));
                                break;
                            case Const.eUnitType.SM_420:
                                newActivity1 = new Intent(myList, typeof(SettingSM_420));
                                break;
                            // These thirteen sensor types share the generic address setting
                            // screen.
                            case Const.eUnitType.WIND_DIRECTION:
                            case Const.eUnitType.WIND_SPEED:
                            case Const.eUnitType.TX_R4_16:
                            case Const.eUnitType.FX_R4:
                            case Const.eUnitType.IS_TM_485_NH_200:
                            case Const.eUnitType.KD5870B:
                            case Const.eUnitType.JF_PRESSURE:
                            case Const.eUnitType.PYR20:
                            case Const.eUnitType.ALS20:
                            case Const.eUnitType.RS_CO2_N01_2:
                            case Const.eUnitType.SM7870B:
                            case Const.eUnitType.ZTS_300AL_RA_N01:
                            case Const.eUnitType.XKC_Y25_RS485:
                                newActivity1 = new Intent(myList, typeof(SettingAddress));
                                break;
                            case Const.eUnitType.FND_4DIGIT:
                                newActivity1 = new Intent(myList, typeof(SettingFND_4Digit));
                                break;
                            case Const.eUnitType.FND_6DIGIT:
                                newActivity1 = new Intent(myList, typeof(SettingFND_6Digit));
                                break;
                            case Const.eUnitType.CNT_TM100:
                                newActivity1 = new Intent(myList, typeof(SettingCNT_TM100));
                                break;
                            case Const.eUnitType.CNT_TMC100:
                                newActivity1 = new Intent(myList, typeof(SettingCNT_TMC100));
                                break;
                            case Const.eUnitType.RM_5C2:
                                newActivity1 = new Intent(myList, typeof(SettingRM_5C2));
                                break;
                            case Const.eUnitType.RM_30L:
                                newActivity1 = new Intent(myList, typeof(SettingRM_30L));
                                break;
                            case Const.eUnitType.MC_220:
                                newActivity1 = new Intent(myList, typeof(SettingMC_220));
                                break;
                            case Const.eUnitType.MT_5AC:
                            case Const.eUnitType.MT_5DC:
                                newActivity1 = new Intent(myList, typeof(SettingMotorControl));
                                break;
                            // CONOTEC_TEMP_HUMI and FOX_300AR1 reuse the FOX_8300R1 screen.
                            case Const.eUnitType.CONOTEC_TEMP_HUMI:
                            case Const.eUnitType.FOX_300AR1:
                            case Const.eUnitType.FOX_8300R1:
                                newActivity1 = new Intent(myList, typeof(SettingFOX_8300R1));
                                break;
                            case Const.eUnitType.CONOTEC_TEMP:
                                newActivity1 = new Intent(myList, typeof(SettingFOX_2001CC));
                                break;
                            case Const.eUnitType.FOX_2001FR:
                                newActivity1 = new Intent(myList, typeof(SettingFOX_2001FR));
                                break;
                            case Const.eUnitType.DSFOX_XR10:
                                newActivity1 = new Intent(myList, typeof(SettingDSFOX_XR10));
                                break;
                            case Const.eUnitType.ZL_7850R:
                                newActivity1 = new Intent(myList, typeof(SettingZL_7850R));
                                break;
                        }

                        // Setting screens receive unit_name and start_address but no mode or
                        // ir_code. start_address and reg_addr both carry req_start_address.
                        newActivity1.PutExtra("mac_address", myItemTag.mac_address);
                        newActivity1.PutExtra("unit_type", myItemTag.unit_type);
                        newActivity1.PutExtra("start_address", myItemTag.req_start_address.ToString());
                        newActivity1.PutExtra("unit_name", myItemTag.unit_name);
                        newActivity1.PutExtra("unit_id", myItemTag.unit_id);
                        newActivity1.PutExtra("func", myItemTag.function.ToString());
                        newActivity1.PutExtra("reg_addr", myItemTag.req_start_address.ToString());
                        newActivity1.PutExtra("create_time", myItemTag.create_time);

                        myList.StartActivityForResult(newActivity1, 0);
                        break;
                }

                return false;
            }
        }
    }
}
