/*
 * Lets the user pick control units from one gateway and add them to the current group. Choosing a
 * gateway in the spinner saves its MAC address in preferences and starts RefreshList. RefreshList
 * fetches that gateway's units, drops those already in the main group list held by BeanFactory,
 * and passes the rest to RefreshDisplaySort. RefreshDisplaySort fills the adapter with a sorted
 * copy of that list, and the sort popup only changes eSortMethod before sorting the same list
 * again. The check button writes the group id and new positions onto the adapter's units and saves
 * them through DMLGroup, finishing with Result.Ok on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using Xamarin.Essentials;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.Group
{
    /// <summary>
    /// The screen is locked to portrait, so the activity is not recreated by rotation and the
    /// fetched list is not rebuilt that way.
    /// </summary>
    [Activity(Label = "AddGroupUnit2", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddGroupUnit : Activity, IOnLongClickListener, IOnClickListener
    {
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout? mSwipeRefreshLayout = null;
        public ProgressBar? progressBar;

        #region 객체, 전역변수 선언부
        private NodeGateway? mNodeGateway; // 게이트웨이 노드
        private ListUnitAdapter? mListGroupUnitAdapter;
        private ItemTouchHelper? mItemTouchHelper;
        /// <summary>
        /// Holds the fetched units after gateway filtering and exclusion, in fetch order. The
        /// adapter never shows this list directly: each sort builds a new list from it, so this one
        /// keeps its order.
        /// </summary>
        private List<NodeUnit> mListNodeGroupUnit = new List<NodeUnit>();

        private ImageView? mMenuLeft;
        private ImageView? mMenuRight;

        private TextView? btnSortMenu;
        private LinearLayout? laySort;

        private Spinner? cboGateway;

        private RecyclerView? mRecyclerView;
        private TextView? mTxtTitle;
        private string mGroupID = "";

        /// <summary>
        /// The sort chosen from the popup. Until a menu item is picked it holds the enum's default
        /// value, and RefreshDisplaySort handles None the same way as ascending address.
        /// </summary>
        private Const.eSortMethod eSortMethod;

        #endregion

        #region 생성자
        public AddGroupUnit()
        {

        }
        #endregion

        #region 엑티비티 이벤트
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.control);
                // The group id is read once here and later written onto every unit in
                // BtnMenuRight_Click.
                mGroupID = Intent?.Extras?.GetString("group_id")!;

                mSwipeRefreshLayout = (AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout?)FindViewById(Resource.Id.swipeRefreshLayout);
                // The handler is attached before Init, so a pull-to-refresh can only reach
                // RefreshList once the views exist, and RefreshList still returns early until
                // mTxtTitle is set.
                mSwipeRefreshLayout!.Refresh += SwipeRefreshLayout_Refresh;

                progressBar = (ProgressBar?)FindViewById(Resource.Id.progressBar);

                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void Init()
        {
            try
            {
                mMenuLeft = (ImageView?)FindViewById(Resource.Id.menu_left);
                mMenuRight = (ImageView?)FindViewById(Resource.Id.menu_right);
                btnSortMenu = (TextView?)FindViewById(Resource.Id.btnSortMenu);
                laySort = (LinearLayout?)FindViewById(Resource.Id.laySort);
                mTxtTitle = (TextView?)FindViewById(Resource.Id.toolbar_title);

                mMenuLeft.SetImageResource(Resource.Drawable.ic_arrow_back_white);
                mMenuRight.SetImageResource(Resource.Drawable.ic_check_white);

                // The title is built from the group currently held by BeanFactory, so that group
                // must be set before this activity starts.
                mTxtTitle!.Text = $"[{BeanFactory.Current.nodeGroup.groupName}]에 배치할 제어 장치 선택";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                btnSortMenu.Click += BtnSortMenu_Click;
                // This starting label is replaced by RefreshDisplaySort on the first load, which
                // sets the label that matches eSortMethod.
                this.btnSortMenu.Text = $"주소 ↓";
                laySort.Click += LaySort_Click;

                cboGateway = FindViewById<Spinner?>(Resource.Id.cboGateway);
                cboGateway!.ItemSelected += CboGateway_ItemSelected;

                // The MAC address saved by CboGateway_ItemSelected on an earlier visit is passed
                // to the spinner setup along with the gateway list.
                string macAddress = FuncSystem.getPreferencesString(this, Const.eSaveKey.list_mac_address.ToString());
                // Selecting an item in the spinner raises CboGateway_ItemSelected, which is
                // attached just above and starts the first RefreshList.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, macAddress);

                mRecyclerView = FindViewById<RecyclerView?>(Resource.Id.recycler_control);
                mRecyclerView!.HasFixedSize = true;

                GridLayoutManager gridLayoutManager = new GridLayoutManager(this, 1);

                mRecyclerView.SetLayoutManager(gridLayoutManager);

                // The adapter starts with an empty list; RefreshDisplaySort later replaces the
                // adapter's list rather than adding to this one.
                mListNodeGroupUnit = new List<NodeUnit>();

                mListGroupUnitAdapter = new ListUnitAdapter(mListNodeGroupUnit, this, this);
                mListGroupUnitAdapter.eWorkMode = Const.eWorkMode.EDIT;
                mListGroupUnitAdapter.ItemClick += MListGroupUnitAdapter_ItemClick;
                mListGroupUnitAdapter.OnViewHolderBind += MListGroupUnitAdapter_OnViewHolderBind;
                mRecyclerView.SetAdapter(mListGroupUnitAdapter);

                // Drag support goes through the adapter, and OnPause and OnDestroy read the
                // adapter's positionChange flag to decide whether to save the order.
                ItemTouchHelper.Callback callback = new ItemTouchHelperCallback(mListGroupUnitAdapter);
                mItemTouchHelper = new ItemTouchHelper(callback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Tapping the sort row does the same as BtnSortMenu_Click, except that the popup is
        /// anchored to the row instead of the label.
        /// </summary>
        private void LaySort_Click(object? sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                LinearLayout? button = sender as LinearLayout;

                PopupMenu popupMenu = new PopupMenu(this, button);
                popupMenu.Inflate(Resource.Menu.sort_menu);
                popupMenu.MenuItemClick += MenuSort_MenuItemClick;
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void BtnSortMenu_Click(object? sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                TextView? button = sender as TextView;

                PopupMenu popupMenu = new PopupMenu(this, button);
                popupMenu.Inflate(Resource.Menu.sort_menu);
                popupMenu.MenuItemClick += MenuSort_MenuItemClick;
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Only the six sort items change eSortMethod; any other id keeps the previous method, and
        /// the list is sorted again either way.
        /// </summary>
        private void MenuSort_MenuItemClick(object? sender, PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                switch (e.Item.ItemId)
                {
                    case Resource.Id.itemSortAddrAcc:
                        eSortMethod = Const.eSortMethod.AddrAsc;
                        break;

                    case Resource.Id.itemSortAddrDesc:
                        eSortMethod = Const.eSortMethod.AddrDesc; break;

                    case Resource.Id.itemSortNameAcc:
                        eSortMethod = Const.eSortMethod.NameAsc; break;

                    case Resource.Id.itemSortNameDesc:
                        eSortMethod = Const.eSortMethod.NameDesc; break;

                    case Resource.Id.itemSortRegDtAcc:
                        eSortMethod = Const.eSortMethod.LatestAsc; break;

                    case Resource.Id.itemSortRegDtDesc:
                        eSortMethod = Const.eSortMethod.LatestDesc; break;
                }

                RefreshDisplaySort();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Rebuilds the adapter's list from mListNodeGroupUnit and updates the sort label to match.
        /// Because each branch assigns a new list, changes made to the adapter's previous list
        /// items' order are replaced, though the NodeUnit objects themselves are shared.
        /// </summary>
        private void RefreshDisplaySort()
        {
            try
            {
                if (mListGroupUnitAdapter == null)
                    return;

                // Any ADD-type entry is taken out of the adapter's current list before that list
                // is replaced.
                NodeUnit? item = mListGroupUnitAdapter.mListUnit.Find(n => n.eUnitType == Const.eUnitType.ADD);
                NodeUnit blank = new NodeUnit("", Const.eCardViewState.BLANK, Const.eUnitType.BLANK, "빈 공간", 9999);

                if (item != null)
                    mListGroupUnitAdapter.mListUnit.Remove(item);

                switch (eSortMethod)
                {
                    case Const.eSortMethod.None:
                    case Const.eSortMethod.AddrAsc:

                        this.btnSortMenu!.Text = $"주소 ↑";
                        // OrderBy is stable and sorts first by sortType, then by iUnit_id. For
                        // example, a unit with sortType 0 and iUnit_id 9 comes before one with
                        // sortType 1 and iUnit_id 5.
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderBy(i => i.sortType).ThenBy(i => i.iUnit_id).ToList();

                        break;


                    case Const.eSortMethod.AddrDesc:

                        this.btnSortMenu!.Text = $"주소 ↓";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderByDescending(i => i.sortType).ThenByDescending(i => i.iUnit_id).ToList();

                        break;

                    case Const.eSortMethod.LatestAsc:

                        this.btnSortMenu!.Text = $"등록순 ↑";
                        // Units with equal create_time keep their fetch order because OrderBy is
                        // stable.
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderBy(i => i.create_time).ToList();

                        break;

                    case Const.eSortMethod.LatestDesc:

                        this.btnSortMenu!.Text = $"등록순 ↓";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderByDescending(i => i.create_time).ToList();

                        break;

                    case Const.eSortMethod.NameAsc:

                        this.btnSortMenu!.Text = $"장치명 ↑";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderBy(i => i.unit_name).ToList();

                        break;

                    case Const.eSortMethod.NameDesc:

                        this.btnSortMenu!.Text = $"장치명 ↓";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderByDescending(i => i.unit_name).ToList();

                        break;
                }

                // A full data-set refresh is needed because the adapter's list object has been
                // swapped, not edited in place.
                mListGroupUnitAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Runs on every item bind. The check passes for any position below ItemCount, so each bind
        /// posts one call that ends the progress alert half a second later on the main thread.
        /// </summary>
        private void MListGroupUnitAdapter_OnViewHolderBind(object? sender, int e)
        {
            if (e <= (mListGroupUnitAdapter!.ItemCount - 1))
            {
                Handler handler = new Handler(Looper.MainLooper);
                Action action = () =>
                {
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                };
                handler.PostDelayed(action, 500);
            }
        }
        private void CboGateway_ItemSelected(object? sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner? spinner = sender as Spinner;
                // The selected item is assumed to be a NodeGateway; if it is not, the next line
                // throws and the error is only logged, and the list is not refreshed.
                mNodeGateway = spinner!.SelectedItem as NodeGateway;
                // Storing the MAC here lets Init preselect the same gateway the next time this
                // screen opens.
                FuncSystem.setPreferences(this, Const.eSaveKey.list_mac_address.ToString(), mNodeGateway!.mac_address);
                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MListGroupUnitAdapter_ItemClick(object? sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        protected override void OnResume()
        {
            try
            {
                // The activity finishes when an app restart is detected, but base.OnResume is
                // still called afterwards, as Android requires.
                if (FuncSystem.IsRestartApp(this))
                    Finish();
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
                // The list is saved when the adapter reports a position change. The flag is not
                // cleared here, so a pause followed by destroy saves the same list twice.
                if (mListGroupUnitAdapter!.positionChange)
                {
                    DMLGroup.SetGroupUnitList(mListGroupUnitAdapter.mListUnit);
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
                // Clearing the flag after saving stops a later call on the same adapter from
                // writing the list again.
                if (mListGroupUnitAdapter!.positionChange)
                {
                    DMLGroup.SetGroupUnitList(mListGroupUnitAdapter.mListUnit);
                    mListGroupUnitAdapter.positionChange = false;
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

        private void BtnMenuLeft_Click(object? sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // The result is set before Finish, which is when it is taken for the caller.
                this.SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Saves the selected units into the group. The button is disabled first so repeated taps
        /// cannot start a second save while one is running, and every failure path turns it back
        /// on.
        /// </summary>
        private async void BtnMenuRight_Click(object? sender, EventArgs e)
        {
            try
            {
                this.mMenuRight!.Enabled = false;
                FuncSystem.Vibrator(this, 30);

                // The number of units already in the main group is the first free position for new
                // units.
                int groupCount = BeanFactory.Current.listMainGroup.mListGroupUnit.Count;
                int count = 0;

                if (progressBar != null) progressBar!.Visibility = ViewStates.Visible;

                // The main group's current list is saved on a worker thread before the new units
                // are added.
                Task<bool> t = Task.Run(() => DMLGroup.SetGroupUnitList(BeanFactory.Current.listMainGroup.mListGroupUnitAdapter!.mListGroupUnit));

                bool result = await t;

                // Every unit in the list gets the group id, whether it is selected or not.
                mListGroupUnitAdapter!.mListUnit.ForEach(n => n.group_id = mGroupID);
                // Reading the last item throws when the list is empty. The catch below then logs
                // it and turns the button back on.
                int maxListAddr = mListGroupUnitAdapter.mListUnit[mListGroupUnitAdapter.mListUnit.Count - 1].list_addr;

                for (int i = 0; i < mListGroupUnitAdapter.mListUnit.Count; i++)
                {
                    if (mListGroupUnitAdapter.mListUnit[i].selected)
                    {
                        // Selected units are numbered after the existing ones in list order. For
                        // example, with 3 units already in the group and two selected, they get
                        // positions 3 and 4.
                        mListGroupUnitAdapter.mListUnit[i].position = groupCount + count;
                        count++;
                    }
                }

                // The whole adapter list is passed, selected and unselected units alike.
                t = DMLGroup.AddGroupUnitListAsync(mListGroupUnitAdapter.mListUnit);

                bool result2 = await t;

                if (result2)
                {
                    if (progressBar != null) progressBar!.Visibility = ViewStates.Gone;

                    this.SetResult(Result.Ok);
                    Finish();
                }
                else
                {
                    if (progressBar != null) progressBar!.Visibility = ViewStates.Gone;

                    await FuncLog.AlertAsync(this, "에러", "제어 장치 배치에 실패하였습니다.");
                    this.mMenuRight!.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                this.mMenuRight!.Enabled = true;
            }

            // This runs after both success and failure, so the progress bar is hidden even when an
            // exception is caught.
            if (progressBar != null) progressBar!.Visibility = ViewStates.Gone;
        }
        private void SwipeRefreshLayout_Refresh(object? sender, EventArgs e)
        {
            RefreshList();
            // RefreshList is async void and returns at its first await, so the spinner stops at
            // once while the progress bar shows the fetch.
            mSwipeRefreshLayout!.Refreshing = false;
        }

        /// <summary>
        /// Loads the chosen gateway's units, then runs the exclusion and sorting in order. It does
        /// nothing before Init has run, when no gateway is chosen, or when there is no internet
        /// access, and in those cases the current list stays on screen.
        /// </summary>
        private async void RefreshList()
        {
            try
            {
                if (mTxtTitle == null)
                    return;

                if (mNodeGateway == null)
                    return;

                NetworkAccess networkAccess = FuncNetwork.isNetworkState(this);

                if (networkAccess != NetworkAccess.Internet)
                    return;

                if (progressBar != null) progressBar!.Visibility = ViewStates.Visible;

                List<NodeUnit> listTemp = new List<NodeUnit>();

                // The fetch runs on a worker thread, and the code after the await continues on the
                // UI thread.
                Task<List<NodeUnit>> t = Task.Run(() => DMLGroup.GetViewListUnit2Async("", mNodeGateway.mac_address));

                listTemp = await t;

                // The gateway is checked again after the await. An empty MAC address keeps every
                // fetched unit, and otherwise only units whose MAC matches the selected gateway
                // are kept.
                if (mNodeGateway == null || mNodeGateway.mac_address == "")
                {
                    mListNodeGroupUnit = listTemp;
                }
                else
                {
                    // The lambda reads the field at the time ToList runs, which is right after the
                    // await, so it uses whichever gateway is selected at that moment.
                    mListNodeGroupUnit = listTemp.Where(n => n.mac_address == mNodeGateway.mac_address).ToList();
                }

                // Exclusion must run before sorting, because RefreshDisplaySort builds its list
                // from mListNodeGroupUnit.
                ExcludeExistingItems();
                RefreshDisplaySort();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null) progressBar!.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Removes fetched units that are already in the main group list. If that list cannot be
        /// read, the exception is logged, mListNodeGroupUnit stays unfiltered, and RefreshList
        /// still sorts and shows it.
        /// </summary>
        private void ExcludeExistingItems()
        {
            try
            {
                List<NodeUnit> mListGroupUnit = BeanFactory.Current.listMainGroup.mListGroupUnitAdapter!.mListGroupUnit;
                List<NodeUnit> tempList = new List<NodeUnit>();

                foreach (var item in mListGroupUnit)
                {
                    Console.WriteLine(String.Format("{0} - {1} {2} {3} {4}", item.mac_address, item.eUnitType, item.unit_id, item.function, item.req_start_address));
                }

                foreach (NodeUnit nodeUnit in mListNodeGroupUnit)
                {
                    // A unit counts as already placed only when all six fields match: MAC address,
                    // unit type, unit id, function, request start address and IR code. A
                    // difference in any one of them keeps the unit on offer.
                    NodeUnit? item = mListGroupUnit.Find(n => n.mac_address == nodeUnit.mac_address && 
                                                              n.eUnitType == nodeUnit.eUnitType && 
                                                              n.unit_id == nodeUnit.unit_id && 
                                                              n.function == nodeUnit.function && 
                                                              n.req_start_address == nodeUnit.req_start_address &&
                                                              n.ir_code == nodeUnit.ir_code);
                    if (item == null)
                    {
                        tempList.Add(nodeUnit);
                    }
                    else
                    {
                        // Units that are left out are logged by name only.
                        FuncLog.LogWrite(nodeUnit.unit_name);
                    }
                }

                this.mListNodeGroupUnit = tempList;

                // The remaining units are numbered from zero in fetch order, before any sort is
                // applied.
                for (int i = 0; i < mListNodeGroupUnit.Count; i++)
                {
                    mListNodeGroupUnit[i].position = i;
                }


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion

        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // A long press vibrates for 100 ms, longer than the 30 ms used for taps elsewhere
                // on this screen.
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
    }
}
