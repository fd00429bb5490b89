/*
 * Shows one group's units in a three-column grid and its cameras in a horizontal strip that snaps
 * one camera at a time, and switches both lists between action, edit and delete modes. Data enters
 * through RefreshList, which checks the selected group and the network and loads the group's
 * units, plus current unit data when any unit has a ref_mac_address, then hands off to
 * RefreshDisplay. RefreshDisplay gives the list to ListGroupUnitAdapter and, when asked, stops the
 * cameras and posts a delayed RefreshCCTV, which rebuilds the camera adapter, starts playback and
 * scrolls to a saved position. State is shared through fields and through BeanFactory.Current
 * (main activity, selected group, gateway list, camera position). Init, run from OnCreateView,
 * must come before any refresh or mode method, since those use the adapters and recycler views it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using System.Net.Http.Headers;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.REST;
using PelteLin.Models;
using Xamarin.Essentials;
using PelteLin.Simple;
using Android.Views;
using Android.Graphics;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using Android.Content.Res;
using Android.Widget;
using AndroidX.CardView.Widget;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using LibVLCSharp.Shared;
using AndroidX.Core.App;
using AndroidX.ViewPager2.Widget;
using AndroidX.AppCompat.Widget;
using static AndroidX.RecyclerView.Widget.SnapHelper;

namespace PelteLin.SubActivity.Fragments
{
    /// <summary>
    /// One group page; the group ID and page number come in through the constructor and are stored
    /// as fields.
    /// </summary>
    public class ListMainGroup : AndroidX.Fragment.App.Fragment
    {
        Android.Views.View mView;
        AndroidX.RecyclerView.Widget.RecyclerView mRecyclerView;
        /// <summary>
        /// Camera strip; every RefreshCCTV variant hides it when the user's settingCCTVView flag is
        /// off or the camera list is empty.
        /// </summary>
        public AndroidX.RecyclerView.Widget.RecyclerView mRecyclerViewCCTV;
        PagerSnapHelper mPagerSnapHelper;
        AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout mSwipeRefreshLayout;
        

        /// <summary>
        /// Assigned in OnCreateView; being static, it holds only the most recently created instance
        /// across all group pages.
        /// </summary>
        static ListMainGroup mThisActivity;

        public ListGroupUnitAdapter mListGroupUnitAdapter;
        public ListCCTVAdaper mListCCTVAdapter;
        /// <summary>
        /// Its dragEnabled flag is true only after EditMode; Init, DeleteMode and ActionMode all
        /// set it back to false.
        /// </summary>
        public ItemTouchHelperCallback mItemTouchHelperCallback;
        public ItemTouchHelperCallback mCCTVTouchHelperCallback;
        public AndroidX.RecyclerView.Widget.ItemTouchHelper mItemTouchHelper;
      
        /// <summary>
        /// Kept in a field so Init creates it once per fragment instance, even if the view is
        /// inflated again.
        /// </summary>
        AddOnItemTouchListener mAddOnItemTouchListener;

        long mClickPressed = 0;
        bool isFirst = false;

        public String mGroupID = string.Empty;
        /// <summary>
        /// RefreshDisplay assigns this same list instance to the adapter, so placeholders appended
        /// through the adapter in edit mode also land here until RefreshList replaces the list.
        /// </summary>
        public List<NodeUnit> mListGroupUnit = new List<NodeUnit>();
        /// <summary>
        /// Cached camera list: RefreshCCTV and RefreshCCTV_ExistCheck query the server only when it
        /// is null or empty, so a non-empty list is reused on every later refresh.
        /// </summary>
        List<NodeCCTV> mListCCTV = new List<NodeCCTV>();

        int mCurrentPage = 1;
        /// <summary>
        /// True while an auto-refresh reload is posted and not yet run; the posted action clears it
        /// first, so the next RefreshDisplay can post again.
        /// </summary>
        bool mAutoRefreshPosted = false;
        public ListMainGroup(String pGroupID, int pPage)
        {
            mGroupID = pGroupID;
            mCurrentPage = pPage;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            mView = inflater.Inflate(Resource.Layout.activity_home_group, container, false);
            mThisActivity = this;
            try
            {
                mSwipeRefreshLayout = mView.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.home_swipe_group);
                // Pull-to-refresh goes through MSwipeRefreshLayout_Refresh, which only reloads in
                // ACTION mode.
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;
                // Any exception from setup is logged, and the inflated view is still returned so
                // the page shows even if it is empty.
                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return mView;
        }
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            FuncSystem.IsRestartApp(context);
        }
        void Init()
        {
            try
            {
                mRecyclerView = mView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.home_recyclerview_group_list);
                mRecyclerViewCCTV = mView.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.home_recyclerview_cctv_group);

                // The field check stops a second listener from being created when Init runs again
                // on the same fragment; each new camera recycler view still gets the listener
                // added once.
                if (mAddOnItemTouchListener == null)
                {
                    // The long is copied by value, so later changes to the fragment's
                    // mClickPressed do not reach the listener.
                    mAddOnItemTouchListener = new AddOnItemTouchListener(mClickPressed);
                }
                mRecyclerViewCCTV.AddOnItemTouchListener(mAddOnItemTouchListener);


                //첫번째 리사이클러뷰 터치이벤트시 viewpager 스크롤 가능
                mRecyclerView.SetOnTouchListener(new MyTouchListener());
                mRecyclerView.HasFixedSize = true;

                var mDividerItemDecoration = new AndroidX.RecyclerView.Widget.DividerItemDecoration(mRecyclerView.Context, (int)AndroidX.RecyclerView.Widget.OrientationHelper.Vertical);

                // Three columns, laid out top to bottom; staggered so cards of different heights
                // pack without gaps.
                var layoutManager = new AndroidX.RecyclerView.Widget.StaggeredGridLayoutManager(3, (int)AndroidX.RecyclerView.Widget.OrientationHelper.Vertical);

                mRecyclerView.SetLayoutManager(layoutManager);

         


                // CCTV LinearLayOut
                mRecyclerViewCCTV.HasFixedSize = false;

                // Horizontal and not reversed, so position 0 is the leftmost camera.
                var layoutManagerCCTV = new LinearLayoutManager(mView.Context, LinearLayoutManager.Horizontal, false);
                mRecyclerViewCCTV.SetLayoutManager(layoutManagerCCTV);


                // The snap helper makes each fling settle on a single camera, which is what
                // getSnapPosition in MyScrollListener later reads.
                mPagerSnapHelper = new PagerSnapHelper();
                mPagerSnapHelper.AttachToRecyclerView(mRecyclerViewCCTV);

                // When scrolling stops, the listener reports the snapped position to
                // RecycleviewScroll_OnPositionChanged, which restarts playback at that camera.
                var myScrollListener = new MyScrollListener(mPagerSnapHelper, layoutManagerCCTV);
                myScrollListener.OnPositionChanged += RecycleviewScroll_OnPositionChanged;
                mRecyclerViewCCTV.AddOnScrollListener(myScrollListener);




                mRecyclerViewCCTV.HasFixedSize = true;
                // Keeps at most one off-screen camera view bound.
                mRecyclerViewCCTV.SetItemViewCacheSize(1);
                

                mListGroupUnit = new List<NodeUnit>();
                // The adapter receives the same list instance as mListGroupUnit, so the two stay
                // in step until a refresh assigns a new list.
                mListGroupUnitAdapter = new ListGroupUnitAdapter(mGroupID, mListGroupUnit, BeanFactory.Current.MainActivity, BeanFactory.Current.MainActivity);
                mListGroupUnitAdapter.eWorkMode = Const.eWorkMode.ACTION;
                // Removing before adding keeps the handler from being attached twice to the same
                // adapter.
                mListGroupUnitAdapter.OnMove -= MListGroupAdapter_OnMove;
                mListGroupUnitAdapter.OnMove += MListGroupAdapter_OnMove;
                mListGroupUnitAdapter.ItemDeleteClick += MListGroupUnitAdapter_ItemDeleteClick;
                mListGroupUnitAdapter.OnViewHolderBind += MListGroupUnitAdapter_OnViewHolderBind;
                
                mRecyclerView.SetAdapter(mListGroupUnitAdapter);

                // Starts with the cached (initially empty) camera list; RefreshCCTV and
                // RefreshCCTVCurrent later replace this adapter with a new one.
                mListCCTVAdapter = new ListCCTVAdaper(mListCCTV);
                mRecyclerViewCCTV.SetAdapter(mListCCTVAdapter);




                mItemTouchHelperCallback = new ItemTouchHelperCallback(mListGroupUnitAdapter);
                mItemTouchHelper = new AndroidX.RecyclerView.Widget.ItemTouchHelper(mItemTouchHelperCallback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
                // Drag-to-reorder starts off; only EditMode turns it on.
                mItemTouchHelperCallback.dragEnabled = false;
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs when the camera strip settles on a new camera. The catch matters because an
        /// exception leaving an async void method is rethrown on the UI context instead of reaching
        /// a caller.
        /// </summary>
        private async void RecycleviewScroll_OnPositionChanged(int pos)
        {
            try
            {
                mListCCTVAdapter.currentPoistion = pos;
                // Saving the position on the shared group node lets the delayed reload in
                // RefreshDisplay return to the same camera.
                BeanFactory.Current.nodeGroup.cctvCurrentPosition = pos;
                // A negative pos, such as the -1 NoPosition when no snap view was found, keeps
                // RefreshCCTV's default position of -1.
                await RefreshCCTV(pos);
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }
        #region CCTV
        private void MListCCTVAdapter_ItemClick(object sender, int e)
        {
        }
        /// <summary>
        /// Removes a camera after confirmation: playback is stopped first, a dialog with a text
        /// field is shown, and only text that passes FuncAuth.CheckPhoneLastNumber leads to
        /// DMLGroup.DeleteCCTV, keyed by group ID and cctvCRTime.
        /// </summary>
        private async void MListCCTVAdapter_ItemDeleteClick(object sender, int e)
        {

            try
            {
                await CCTVStop();

                // The event's sender is the camera node, not the adapter; any other type makes the
                // cast throw, and the catch below logs it.
                NodeCCTV node = (NodeCCTV)sender;

                var imm = (Android.Views.InputMethods.InputMethodManager)mView.Context.GetSystemService(Context.InputMethodService);

                EditText edtPassword = new EditText(mView.Context);


                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(mView.Context);
                builder.SetTitle($"{node.cctvName}");
                builder.SetMessage($"등록된 CCTV 정보를 제거 하시겠습니까?\r\n");


                // Passed by ref so the helper can configure or replace the field before it is
                // placed in the dialog.
                PelteLin.Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);


                builder.SetView(edtPassword);

                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                builder.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    String strResult = edtPassword.Text;
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.ImplicitOnly, Android.Views.InputMethods.HideSoftInputFlags.None);

                    if (FuncAuth.CheckPhoneLastNumber(strResult))
                    {
                        if (DMLGroup.DeleteCCTV(mGroupID, node.cctvCRTime))
                        {
                            FuncLog.ToastShort(mView.Context, "성공");
                            // Find returns the first camera with the same cctvCRTime; with no
                            // match it returns null, and Remove(null) on a list of objects just
                            // returns false, so nothing is removed.
                            mListCCTVAdapter.mListCCTV.Remove(mListCCTVAdapter.mListCCTV.Find(n => n.cctvCRTime == node.cctvCRTime));
                            // Rebinds the whole strip, because the removed index is not tracked.
                            mListCCTVAdapter.NotifyDataSetChanged();
                        }
                        else
                        {
                            FuncLog.Alert(mView.Context, "실패");
                        }

                    }
                    else
                    {
                        FuncLog.Alert(mView.Context, "전화번호가 틀립니다.");
                    }
                });
                builder.SetNegativeButton("취소", (senderAlert, args) =>
                {
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.ImplicitOnly, Android.Views.InputMethods.HideSoftInputFlags.None);
                });

                Android.App.AlertDialog dialog = builder.Create();
                dialog.Show();

                // Focus and the forced keyboard are requested after Show, when the field is
                // attached to the dialog's window.
                edtPassword.FocusableInTouchMode = true;
                edtPassword.RequestFocus();
                imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);

                
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion

        #region Unit
        /// <summary>
        /// Same confirmation flow as the camera delete, but keyed by the unit's create_time, and on
        /// success the whole unit list is reloaded from the server instead of being edited locally.
        /// </summary>
        private async void MListGroupUnitAdapter_ItemDeleteClick(object sender, int e)
        {
            try
            {
                NodeUnit nodeUnit = (NodeUnit)sender;

                var imm = (Android.Views.InputMethods.InputMethodManager)mView.Context.GetSystemService(Context.InputMethodService);

                EditText edtPassword = new EditText(mView.Context);


                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(mView.Context);
                builder.SetTitle($"{nodeUnit.unit_name}");
                builder.SetMessage($"등록된 UNIT 정보를 제거 하시겠습니까?\r\n");


                PelteLin.Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);


                builder.SetView(edtPassword);

                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                // The async lambda becomes an async void click handler; RefreshList catches its
                // own exceptions, so none escape here.
                builder.SetPositiveButton("확인", async (senderAlert, args) =>
                {
                    String strResult = edtPassword.Text;
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.ImplicitOnly, Android.Views.InputMethods.HideSoftInputFlags.None);

                    if (FuncAuth.CheckPhoneLastNumber(strResult))
                    {
                        if (DMLGroup.DeleteUnit(mGroupID, nodeUnit.create_time))
                        {
                            FuncLog.ToastShort(mView.Context, "성공");
                            // Uses the default pCCTVRefresh of true, so the camera strip is also
                            // checked and restarted after the unit list reloads.
                            await RefreshList();
                        }
                        else
                        {
                            FuncLog.Alert(mView.Context, "실패");
                        }

                    }
                    else
                    {
                        FuncLog.Alert(mView.Context, "전화번호가 틀립니다.");
                    }
                });
                builder.SetNegativeButton("취소", (senderAlert, args) =>
                {
                    imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.ImplicitOnly, Android.Views.InputMethods.HideSoftInputFlags.None);
                });

                Android.App.AlertDialog dialog = builder.Create();
                dialog.Show();

                edtPassword.FocusableInTouchMode = true;
                edtPassword.RequestFocus();
                imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MListGroupUnitAdapter_OnViewHolderBind(object sender, int e)
        {

        }
        private void MListGroupAdapter_OnMove(object sender, NodeUnit e)
        {

        }
        #endregion


        /// <summary>
        /// Pull-to-refresh handler: it reloads units only in ACTION mode, so edit and delete modes
        /// keep their current lists and placeholders.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                // Clearing the spinner at once means the indicator does not stay up while the
                // awaits below run.
                mSwipeRefreshLayout.Refreshing = false;


                if (BeanFactory.Current.MainActivity.mWorkMode != Const.eWorkMode.ACTION)
                {
                    return;
                }


                // If the group list was never fetched, it is fetched and the unit reload is
                // skipped. Otherwise it is refetched only when null or empty. For example,
                // mGetGroupList true with an empty listGroup refetches groups, then checks
                // gateways and network, then reloads units.
                if (!BeanFactory.Current.MainActivity.mGetGroupList)
                {
                    await BeanFactory.Current.MainActivity.getGroupList();
                }
                else
                {
                    if (BeanFactory.Current.listGroup == null)
                    {
                        await BeanFactory.Current.MainActivity.getGroupList();
                    }
                    else
                    {
                        if (BeanFactory.Current.listGroup.Count <= 0)
                        {
                            await BeanFactory.Current.MainActivity.getGroupList();
                        }
                    }

                    if (BeanFactory.Current.listGateway == null)
                    {
                        // Empty strings are passed as filters; the result is stored only when no
                        // gateway list is cached yet.
                        var tag = await DMLGateway.GetListAsync("", "");


                        BeanFactory.Current.listGateway = tag;
                    }

                    BeanFactory.NetworkState.NetworkType = FuncSystem.getNetworkType(mView.Context);
                    BeanFactory.NetworkState.NetworkName = FuncSystem.getNetworkName(mView.Context);


                    // false keeps the running camera streams; only the unit grid is reloaded.
                    await RefreshList(false);
                }
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
           

            // Runs after the catch as well, so the indicator is cleared even when a step throws.
            mSwipeRefreshLayout.Refreshing = false;
        }
        public override async void OnResume()
        {
            base.OnResume();
            // Both dictionaries are reloaded together whenever either one is null or empty, so
            // they are never refreshed one at a time.
            if (BeanFactory.Info.listCode == null || BeanFactory.Info.listCodeGroup == null)
            {
                BeanFactory.Info.listCode = DMLInfo.CodeDictionary();
                BeanFactory.Info.listCodeGroup = DMLInfo.CodeDictionaryGroup();
            }
            else
            {
                if (BeanFactory.Info.listCode.Count <= 0 || BeanFactory.Info.listCodeGroup.Count <= 0)
                {
                    BeanFactory.Info.listCode = DMLInfo.CodeDictionary();
                    BeanFactory.Info.listCodeGroup = DMLInfo.CodeDictionaryGroup();
                }
            }


            if (!isFirst)
            {
                isFirst = true;
            }
        }
        public override void OnPause()
        {
            base.OnPause();
        }
        public void PageSelected()
        {
        }


        /// <summary>
        /// Switches units to edit mode: appends a BLANK and a BLANK_LINE placeholder unit and turns
        /// on dragging. The placeholders stay until a reload replaces the list.
        /// </summary>
        public void EditMode()
        {
            try
            {
                mListGroupUnitAdapter.eWorkMode = Const.eWorkMode.EDIT;

                NodeUnit nodeUnit = new NodeUnit(mGroupID, Const.eCardViewState.BLANK, Const.eUnitType.BLANK, "빈 공간", 9999);
                NodeUnit nodeUnit2 = new NodeUnit(mGroupID, Const.eCardViewState.BLANK, Const.eUnitType.BLANK_LINE, "빈 공간", 9999);

                // Adds through the adapter's list, which is the same instance as mListGroupUnit
                // after any RefreshDisplay.
                mListGroupUnitAdapter.mListGroupUnit.Add(nodeUnit);
                mListGroupUnitAdapter.mListGroupUnit.Add(nodeUnit2);
                mItemTouchHelperCallback.dragEnabled = true;
                mListGroupUnitAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Puts both the unit and the camera adapter in DELETE mode and turns dragging off; the
        /// lists are not reloaded, so edit-mode placeholders remain until the next refresh.
        /// </summary>
        public void DeleteMode()
        {
            try
            {
                mListGroupUnitAdapter.eWorkMode = Const.eWorkMode.DELETE;
                mItemTouchHelperCallback.dragEnabled = false;
                mListGroupUnitAdapter.NotifyDataSetChanged();
             
                mListCCTVAdapter.eWorkMode = Const.eWorkMode.DELETE;
                mListCCTVAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Returns to action mode: disables dragging, reloads units from the server (dropping any
        /// edit placeholders), then restarts the camera strip 300 ms later.
        /// </summary>
        public async Task ActionMode()
        {
            try
            {
                mListGroupUnitAdapter.eWorkMode = Const.eWorkMode.ACTION;
                mItemTouchHelperCallback.dragEnabled = false;
                await RefreshList();
                mListGroupUnitAdapter.NotifyDataSetChanged();
               

                mListCCTVAdapter.eWorkMode = Const.eWorkMode.ACTION;

                // A handler on the main looper makes the posted action run on the UI thread.
                Handler handler = new Handler(Looper.MainLooper);
                Action action = async () =>
                {
                    // -1 means no saved camera position is used unless a notification camera
                    // matches in RefreshCCTV.
                    await RefreshCCTV(-1);
                };
                handler.PostDelayed(action, 300);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Reloads the selected group's units from the server and passes them to RefreshDisplay;
        /// pCCTVRefresh is handed on to decide whether the camera strip is restarted.
        /// </summary>
        public async Task RefreshList(bool pCCTVRefresh = true)
        {
            try
            {
                if (FuncSystem.IsRestartApp(BeanFactory.Current.MainActivity))
                {
                    // Finish only asks the activity to close; the method carries on with the
                    // refresh.
                    BeanFactory.Current.MainActivity.Finish();
                }

                Spinner cboGroup = BeanFactory.Current.MainActivity.mCboGroup;
                NodeGroup nodeGroup = (NodeGroup)cboGroup.SelectedItem;

                //백그라운드 동작중 Vm Pool GroupID가 틀릴 경우 refresh 하지 않
                if (BeanFactory.Current.nodeGroup != null)
                {
                    // Returning here also skips RefreshDisplay, so no new auto-refresh is posted
                    // and a running auto-refresh loop ends on this path.
                    if (BeanFactory.Current.nodeGroup.groupID != nodeGroup.groupID)
                    {
                        return;
                    }
                }


                // The gateway list is fetched only once and then reused from BeanFactory.Current.
                if (BeanFactory.Current.listGateway == null)
                {
                    var tag = await DMLGateway.GetListAsync("", "");


                    BeanFactory.Current.listGateway = tag;

                }

                FuncLog.LogWrite("ListMainGroup RefreshList");



                Xamarin.Essentials.NetworkAccess currentNetwork = FuncNetwork.isNetworkState(BeanFactory.Current.MainActivity);
                // Without internet access the refresh stops here, which also ends an auto-refresh
                // loop because RefreshDisplay is not reached.
                if (currentNetwork != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }

                Task<List<NodeUnit>> taskGetVwUserGroup = DMLGroup.GetViewUserGroupListCurrentAsync(nodeGroup.groupID, "", "", "", "");
                mListGroupUnit = await taskGetVwUserGroup;

                // A null result is treated as a server failure: the user is alerted and the
                // displayed list is left as it was.
                if (mListGroupUnit == null)
                {
                    BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
                    FuncLog.Alert(BeanFactory.Current.MainActivity, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // A null ref_mac_address also matches, because null != "" is true in C#; any match
                // triggers the extra load of current unit data.
                NodeUnit nodeCheck = mListGroupUnit.Find(n => n.ref_mac_address != "");
                if (nodeCheck != null)
                {
                    Task<List<NodeUnit>> taskGetListUnitCurrentAsync = DMLStore.GetListUnitAsync("", "", "", "", (int)Const.eTag.EXIST, 0);

                    BeanFactory.Current.MainActivity.mListUnitCurrent = await taskGetListUnitCurrentAsync;
                }

                // The progress argument is false here, and the finally below hides the bar once
                // the display has been updated.
                await RefreshDisplay(false, pCCTVRefresh);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            finally
            {
                // Runs on every exit, including the early returns above.
                BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// Pushes mListGroupUnit into the unit adapter and, when pCCTVRefresh is true and cameras
        /// exist, stops the streams and reloads the camera strip one second later. It ends by
        /// posting the next auto-refresh when that setting is on.
        /// </summary>
        public async Task RefreshDisplay(bool pShowProgress = true, bool pCCTVRefresh = true)
        {
            try
            {
                if (mListGroupUnit == null)
                {
                    BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }
                // An empty list is refetched once for the spinner's group; if it is still empty,
                // the adapter simply shows no units.
                if (mListGroupUnit.Count <= 0)
                {
                    Spinner cboGroup = BeanFactory.Current.MainActivity.mCboGroup;
                    NodeGroup nodeGroup = (NodeGroup)cboGroup.SelectedItem;

                    Task<List<NodeUnit>> taskGetVwUserGroup = DMLGroup.GetViewUserGroupListCurrentAsync(nodeGroup.groupID, "", "", "", "");
                    mListGroupUnit = await taskGetVwUserGroup;
                }


                if (mListGroupUnit != null && mListGroupUnitAdapter != null)
                {
                    mListGroupUnitAdapter.mListGroupUnit = mListGroupUnit;
                    // Current unit data from the main activity goes to the adapter with every
                    // display update, even when it was not reloaded this time.
                    mListGroupUnitAdapter.mListUnitCurrent = BeanFactory.Current.MainActivity.mListUnitCurrent;


                    // Edit mode gets one BLANK placeholder back after a reload, unlike EditMode,
                    // which adds both a BLANK and a BLANK_LINE.
                    if (mListGroupUnitAdapter.eWorkMode == Const.eWorkMode.EDIT)
                    {
                        NodeUnit nodeUnit = new NodeUnit(mGroupID, Const.eCardViewState.BLANK, Const.eUnitType.BLANK, "빈 공간", 9999);
                        mListGroupUnitAdapter.mListGroupUnit.Add(nodeUnit);
                    }


                    mListGroupUnitAdapter.NotifyDataSetChanged();
                }


                if(pCCTVRefresh)
                {
                    bool pResult = await BeanFactory.Current.listMainGroup.RefreshCCTV_ExistCheck(true);

                    if (pResult)
                    {
                        Handler handler = new Handler(Looper.MainLooper);
                        // The group ID is captured now so the delayed action can tell whether the
                        // user switched groups in the meantime; for example, after switching from
                        // group A to group B within the second, the camera reload is skipped.
                        var pGroupID = BeanFactory.Current.nodeGroup.groupID;
                        Action action = async () =>
                        {
                            if (pGroupID == BeanFactory.Current.nodeGroup.groupID)
                            {
                                await BeanFactory.Current.listMainGroup.RefreshCCTV(BeanFactory.Current.nodeGroup.cctvCurrentPosition);
                            }
                        };

                        // Streams are stopped before the delay, so no camera plays during the
                        // second before the reload.
                        await CCTVStop(true);
                        handler.PostDelayed(action, 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }

            // Auto refresh re-arms itself: each RefreshDisplay posts a RefreshList five seconds
            // later, which calls RefreshDisplay again, so the loop runs every five seconds for as
            // long as the flag stays set. It runs even after an exception above, and RefreshList
            // passes false so the camera strip is not restarted on each tick. Only one reload is
            // pending at a time, so other refreshes (pull, commands) start no second loop.
            if (BeanFactory.User.AutoRefresh && !mAutoRefreshPosted)
            {
                mAutoRefreshPosted = true;
                Handler handler = new Handler(Looper.MainLooper);
                Action action = async () =>
                {
                    mAutoRefreshPosted = false;
                    BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Visible;
                    await RefreshList(false);
                };
                handler.PostDelayed(action, 5000);
            }
        }

        /// <summary>
        /// Stops playback through the current camera adapter; it does nothing when no adapter
        /// exists.
        /// </summary>
        public async Task CCTVStop(bool pShowProgress = true)
        {
            try
            {

                if (mListCCTVAdapter != null)
                {
                    await mListCCTVAdapter.CCTVStop();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

       
        public async Task CCTVPlay(bool pShowProgress = true)
        {
            try
            {

                if (mListCCTVAdapter != null)
                {
                    // Playback runs on a thread pool task for the adapter of this call, and is
                    // awaited so callers continue after the streams have been started.
                    var adapter = mListCCTVAdapter;
                    await Task.Run(() => adapter.CCTVPlay());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Rebuilds the camera strip at position pos. It stops playback, loads the camera list only
        /// if the cache is empty, picks the start position (a notification's camera wins over pos),
        /// creates a new adapter, starts playback and scrolls there.
        /// </summary>
        public async Task RefreshCCTV(int pos)
        {
            try
            {
                //CCTV 좌측상단 이미지 숨김
                BeanFactory.Current.MainActivity.mMenuLeft.SetImageResource(Resource.Drawable.baseline_camera_rear_white_18dp);

                // With camera viewing turned off for the user, the strip is hidden and nothing
                // else runs, including the stop of current playback.
                if (!BeanFactory.User.UserAuth.settingCCTVView)
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }


                string pGroupID = BeanFactory.Current.nodeGroup.groupID;

                int lastVisibleItemPosition = -1;
                if (mRecyclerViewCCTV != null)
                {
                    // Negative positions keep the default of -1.
                    if (pos >= 0)
                    {
                        lastVisibleItemPosition = pos;
                    }
                }








                await CCTVStop(true);

                // A non-empty cache is reused, so cameras added on the server appear only after
                // the cache is empty again.
                if (mListCCTV == null || mListCCTV.Count <= 0)
                {
                    Task<List<NodeCCTV>> taskListCCTV = DMLGroup.GetListCCTVAsync(pGroupID);
                    mListCCTV = await taskListCCTV;
                }



                if (mListCCTV.Count > 0)
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }

                // A camera ID from a notification overrides pos. For example, with cameras [A, B,
                // C] and cctv_id equal to B's cctvCRTime, the start position becomes 1; the ID is
                // then cleared, so only the first refresh after a notification jumps there.
                if (BeanFactory.NotificationInfo.cctv_id != string.Empty)
                {
                    for (int i = 0; i < mListCCTV.Count; i++)
                    {
                        var node = (NodeCCTV)mListCCTV[i];
                        if (node.cctvCRTime == BeanFactory.NotificationInfo.cctv_id)
                        {
                            lastVisibleItemPosition = i;
                            BeanFactory.NotificationInfo.cctv_id = "";
                            break;
                        }
                    }
                }


                // A new adapter replaces the old one so every camera view is bound again with the
                // new current position.
                mListCCTVAdapter = new ListCCTVAdaper(mListCCTV);
                mListCCTVAdapter.currentPoistion = lastVisibleItemPosition;
                mRecyclerViewCCTV.SetAdapter(mListCCTVAdapter);








                // Playback is started before scrolling, on the new adapter.
                await CCTVPlay(true);
                mRecyclerViewCCTV.GetLayoutManager().ItemPrefetchEnabled = false;



                mRecyclerViewCCTV.GetLayoutManager().ScrollToPosition(lastVisibleItemPosition);


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }
        }
        /// <summary>
        /// Reports whether the strip should show cameras: true only when the user may view cameras
        /// and the list, loaded from the server if the cache is empty, has entries. As a side
        /// effect it stops current playback and sets the strip's visibility. Permission off, an
        /// empty list or an exception all give false.
        /// </summary>
        public async Task<bool> RefreshCCTV_ExistCheck(bool pShowProgress = true)
        {
            try
            {

                if (!BeanFactory.User.UserAuth.settingCCTVView)
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Gone;
                    return false;
                }


                string pGroupID = BeanFactory.Current.nodeGroup.groupID;


                await CCTVStop(true);

                if (mListCCTV == null || mListCCTV.Count <= 0)
                {
                    Task<List<NodeCCTV>> taskListCCTV = DMLGroup.GetListCCTVAsync(pGroupID);
                    mListCCTV = await taskListCCTV;
                }




                if (mListCCTV.Count > 0)
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Visible;
                    return true;
                }
                else
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Gone;
                }


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }

            // default for bool is false.
            return default;
        }
        /// <summary>
        /// Restarts the strip at the camera currently on screen without querying the server: it
        /// reads the last fully visible position, rebuilds the adapter from the cached list, starts
        /// playback and scrolls back.
        /// </summary>
        public async Task RefreshCCTVCurrent(bool pShowProgress = true)
        {
            try
            {
                //CCTV 좌측상단 이미지 숨김
                BeanFactory.Current.MainActivity.mMenuLeft.SetImageResource(Resource.Drawable.baseline_camera_rear_white_18dp);

                if (!BeanFactory.User.UserAuth.settingCCTVView)
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }

                String pGroupID = BeanFactory.Current.nodeGroup.groupID;

                int lastVisibleItemPosition = -1;
                if (mRecyclerViewCCTV != null)
                {
                    // Gives -1 when no camera is fully visible, for example mid-scroll.
                    lastVisibleItemPosition = ((LinearLayoutManager)mRecyclerViewCCTV.GetLayoutManager()).FindLastCompletelyVisibleItemPosition();
                }


                await CCTVStop(true);


                mListCCTVAdapter = new ListCCTVAdaper(mListCCTV);
                mRecyclerViewCCTV.SetAdapter(mListCCTVAdapter);


                await CCTVPlay(true);
                if (mListCCTVAdapter.mListCCTV.Count > 0)
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    mRecyclerViewCCTV.Visibility = Android.Views.ViewStates.Gone;
                }

                mRecyclerViewCCTV.GetLayoutManager().ItemPrefetchEnabled = false;
                
                // Scrolls only for a valid index: with three cameras and position 2 it scrolls to
                // 2, while -1 or an index past the end leaves the strip at its start.
                if (lastVisibleItemPosition >= 0 && lastVisibleItemPosition < mListCCTVAdapter.mListCCTV.Count)
                {
                    mRecyclerViewCCTV.GetLayoutManager().ScrollToPosition(lastVisibleItemPosition);
                }


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                BeanFactory.Current.MainActivity.progressBar.Visibility = Android.Views.ViewStates.Gone;
            }
        }




        #region 리사이클뷰 터치이벤트 관련
        /// <summary>
        /// Watches touches on the camera strip and turns off the main view pager's swiping while a
        /// finger is down, so a horizontal swipe scrolls cameras instead of changing group pages.
        /// Swiping is turned back on when the finger lifts.
        /// </summary>
        public class AddOnItemTouchListener : Java.Lang.Object, AndroidX.RecyclerView.Widget.RecyclerView.IOnItemTouchListener
        {
            long mClickPressed;
            public AddOnItemTouchListener(long pClickPressed)
            {
                mClickPressed = pClickPressed;
            }

            bool AndroidX.RecyclerView.Widget.RecyclerView.IOnItemTouchListener.OnInterceptTouchEvent(AndroidX.RecyclerView.Widget.RecyclerView recyclerView, MotionEvent e)
            {
                if (e.Action == MotionEventActions.Down)
                {
                    BeanFactory.Current.MainActivity.mViewPager.UserInputEnabled = false;
                }
                else if (e.Action == MotionEventActions.Up)
                {
                    BeanFactory.Current.MainActivity.mViewPager.UserInputEnabled = true;
                }

                // Returning false never claims the gesture, so the recycler view still scrolls and
                // its items still get the touches.
                return false;
            }

            void AndroidX.RecyclerView.Widget.RecyclerView.IOnItemTouchListener.OnRequestDisallowInterceptTouchEvent(bool disallow)
            {
            }

            void AndroidX.RecyclerView.Widget.RecyclerView.IOnItemTouchListener.OnTouchEvent(AndroidX.RecyclerView.Widget.RecyclerView recyclerView, MotionEvent e)
            {
            }
        }

        public class MyTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
        {
            public bool OnTouch(Android.Views.View v, MotionEvent e)
            {
                // Returning false leaves every touch unconsumed, so the grid handles it as usual.
                return false;
            }
        }

        /// <summary>
        /// Reports the snapped camera position through OnPositionChanged each time the strip comes
        /// to rest.
        /// </summary>
        public class MyScrollListener : AndroidX.RecyclerView.Widget.RecyclerView.OnScrollListener
        {
            public static int ON_SCROLL = 0;
            public static int ON_SETTLED = 1;

            PagerSnapHelper snapHelper;
            LinearLayoutManager LayoutManager;
            public event PositionChanged OnPositionChanged;

            public int beforePos = -1;
            public MyScrollListener(PagerSnapHelper snapHelper, LinearLayoutManager layoutManager)
            {
                this.snapHelper = snapHelper;
                LayoutManager = layoutManager;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);
            }

            public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
                base.OnScrollStateChanged(recyclerView, newState);

                // Read on every state change; it is -1 when the snap helper finds no view.
                int pos = getSnapPosition(recyclerView);
                if (newState == RecyclerView.ScrollStateIdle)
                {
                    int visibleItemCount = recyclerView.ChildCount;
                    int totalItemCount = recyclerView.GetAdapter().ItemCount;

                    int firstItemPosition = LayoutManager.FindFirstVisibleItemPosition();

                    // Holds whenever at least one child is laid out or the first visible position
                    // is 1 or more. An empty strip has 0 children and a first position of -1, so
                    // the sum is -1 and no event fires.
                    if (visibleItemCount + firstItemPosition >= 1)
                    {
                        if (OnPositionChanged != null)
                        {
                            OnPositionChanged(pos);
                        }
                    }
                }


                FuncLog.LogWrite($"Snap Position {getSnapPosition(recyclerView)}");
            }

            /// <summary>
            /// Maps the view the snap helper would settle on to its adapter position, or
            /// RecyclerView.NoPosition when there is no layout manager or no snap view.
            /// </summary>
            private int getSnapPosition(RecyclerView recyclerView)
            {
                LayoutManager layoutManager = recyclerView.GetLayoutManager();
                if (layoutManager == null) return RecyclerView.NoPosition;

                View snapView = snapHelper.FindSnapView(layoutManager);
                if (snapView == null) return RecyclerView.NoPosition;

                return layoutManager.GetPosition(snapView);
            }


            /// <summary>
            /// Signature for OnPositionChanged; pos can be NoPosition (-1).
            /// </summary>
            public delegate void PositionChanged(int pos);
        }
        #endregion
    }

    

}
