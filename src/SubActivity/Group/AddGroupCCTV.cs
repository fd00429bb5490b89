/*
 * Lets the user pick and order the CCTV entries shown for one group and saves that layout through
 * DMLGroup. OnCreate keeps the group_id extra, hooks up swipe refresh and posts Init to the main
 * looper 200 ms later. Init builds a single-column list, loads the group's CCTV entries on a
 * background task, and attaches the adapter and touch helper. OnResume and swipe refresh both call
 * RefreshList, which returns at once while mTxtTitle is null, so the first OnResume, which runs
 * before the delayed Init, loads nothing. The done button stamps each adapter item with the group
 * id and a shifted position, and closes only after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.Text.RegularExpressions;

using System.Threading.Tasks;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Adapters;
using PelteLin.REST;
using PelteLin.Simple;
using Xamarin.Essentials;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using static PelteLin.Const;

namespace PelteLin.SubActivity.Group
{
    [Activity(Label = "AddGroupCCTV", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddGroupCCTV : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Rows currently loaded; RefreshList replaces this list and hands the same instance to the
        /// adapter.
        /// </summary>
        private List<NodeCCTV> mListNodeCCTV = new List<NodeCCTV>();
        SwipeRefreshLayout mSwipeRefreshLayout;
        public ProgressBar mProgressbar;

        private eSortMethod eSortMethod = eSortMethod.None;

        /// <summary>
        /// Group id from the group_id extra, used both for loading the list and for saving it.
        /// </summary>
        private string mGroupID = "";
        private NodeGateway mNodeGateway;

        private ListCCTVManagerAdaper mListCCTVManagerAdapter;
        private ItemTouchHelper mItemTouchHelper;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;

        private ImageView btnSortMenu;

        private LinearLayout laySort;

        private Spinner cboGateway;

        private RecyclerView mRecyclerView;
        private TextView mTxtTitle;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.fmt_adduser);

                // Intent.Extras must be non-null here; otherwise the exception is logged and
                // neither the refresh handler nor the delayed Init is set up.
                mGroupID = Intent.Extras.GetString("group_id");

                mProgressbar = FindViewById<ProgressBar>(Resource.Id.progress);

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

                // Init is posted 200 ms later on the main looper, so it runs after OnResume;
                // RefreshList's mTxtTitle check covers that gap.
                var handler = new Android.OS.Handler(Looper.MainLooper);
                Action runnable = () => {

                    Init();
                };

                handler.PostDelayed(runnable, 200);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private async void Init()
        {
            try
            {
                mMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btnMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);

                mMenuLeft.SetImageResource(Resource.Mipmap.leftArraw);
                mMenuRight.SetImageResource(Resource.Mipmap.ic_done);
                // The title reads BeanFactory.Current.nodeGroup, which must be set before this
                // screen opens. If it is null, the exception jumps to the catch, and the list, the
                // adapter and the button handlers are never set up.
                mTxtTitle.Text = string.Format("[{0}]에 보여줄 CCTV 선택", BeanFactory.Current.nodeGroup.groupName);

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewCCTV);
                mRecyclerView.HasFixedSize = true;


                // A span count of 1 makes the grid a single column.
                GridLayoutManager layoutManager = new GridLayoutManager(this, 1);

                mRecyclerView.SetLayoutManager(layoutManager);

                //******Manager Adapter********
                mListNodeCCTV = await Task.Run(() => DMLUser.GetListCCTV(mGroupID,""));

                // The fetch above runs on a worker through Task.Run, and the continuation resumes
                // on the UI thread, where the adapter is built over the fetched list.
                mListCCTVManagerAdapter = new ListCCTVManagerAdaper(mListNodeCCTV, this, this);
                // The adapter is put in RADIO work mode; this screen's own click handler only
                // vibrates.
                mListCCTVManagerAdapter.eWorkMode = Const.eWorkMode.RADIO;
                mListCCTVManagerAdapter.ItemClick += MListGroupUnitAdapter_ItemClick;
                mListCCTVManagerAdapter.OnViewHolderBind += MListGroupUnitAdapter_OnViewHolderBind;

                mRecyclerView.SetAdapter(mListCCTVManagerAdapter);

                // The touch helper gets a callback built around the adapter and is attached only
                // after the adapter has been set on the view.
                ItemTouchHelperCallback callback = new ItemTouchHelperCallback(mListCCTVManagerAdapter);
                mItemTouchHelper = new ItemTouchHelper(callback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);


            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Receives a bound position; for any position below the item count, it posts
        /// FuncLog.AlertProgressEnd to the main looper 500 ms later, so every such bind schedules
        /// one call.
        /// </summary>
        private void MListGroupUnitAdapter_OnViewHolderBind(object sender, int e)
        {
            if (e <= (mListCCTVManagerAdapter.ItemCount - 1))
            {
                var handler = new Android.OS.Handler(Looper.MainLooper);

                Action runnable = () => {
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                };

                handler.PostDelayed(runnable, 500);
            }
        }

        /// <summary>
        /// A row click only gives haptic feedback.
        /// </summary>
        private void MListGroupUnitAdapter_ItemClick(object sender, int e)
        {

            try
            {

                FuncSystem.Vibrator(this);

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                // After the restart check, the list is reloaded on every resume, subject to
                // RefreshList's own guard.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }
                RefreshList();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            base.OnResume();
        }

        protected override void OnPause()
        {
            try
            {
                //check button group update
                bool bIsChanged = mListCCTVManagerAdapter.positionChange;

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            try
            {
                // positionChange is cleared on destroy. If Init never built the adapter, this
                // access throws and the catch logs it.
                if (mListCCTVManagerAdapter.positionChange)
                {
                    mListCCTVManagerAdapter.positionChange = false;
                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        #region 이벤트...
        private void Menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            FuncSystem.Vibrator(this);

            Intent intent = null;
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                EditText edtPassword = new EditText(this);
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                string strGroupAddr = string.Empty;

                edtPassword.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword;
                edtPassword.Gravity = GravityFlags.Center;
                edtPassword.Hint = "전화번호 마지막 4자리";

                alert.SetView(edtPassword);

                int id = e.Item.ItemId;

                if (id == Resource.Id.action_group_delete)
                {
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }

        /// <summary>
        /// The back arrow reports Result.Ok and closes without saving anything.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);

                this.SetResult(Android.App.Result.Ok);
                this.Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);                

                // Every item in the adapter's list is stamped with this screen's group id before
                // the save.
                mListCCTVManagerAdapter.mListCCTV.ForEach(n => n.groupID = this.mGroupID);
                // Each position is shifted up by 100 before sending, e.g. position 2 is sent as
                // 102; this mutates the adapter's items, and a failed save below shifts them back.
                mListCCTVManagerAdapter.mListCCTV.ForEach(n => n.position = (n.position + 100));

                // The whole adapter list is sent in one call for mGroupID, and the screen waits
                // for the result before deciding whether to close.
                bool result = await DMLGroup.AddGroupCCTVListAsync(mGroupID, mListCCTVManagerAdapter.mListCCTV);

                // A failed save keeps the screen open with the selection.
                if (!result)
                {
                    mListCCTVManagerAdapter.mListCCTV.ForEach(n => n.position = (n.position - 100));
                    await FuncLog.AlertAsync(this, "에러", "CCTV 배치에 실패하였습니다.");
                    return;
                }

                // Only a successful save returns Result.Ok and closes the screen.
                SetResult(Android.App.Result.Ok);
                Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                // The swipe indicator is turned off at once, and RefreshList shows the progress
                // bar instead. RefreshList is async void and is not awaited, so this handler
                // returns before the fetch ends.
                mSwipeRefreshLayout.Refreshing = false;
                RefreshList();

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reloads the group's CCTV entries, hands them to the adapter and redraws, with the
        /// progress bar shown around the fetch.
        /// </summary>
        private async void RefreshList()
        {
            try
            {
                // mTxtTitle is set only by Init, so this skips refreshes that arrive before the
                // delayed Init has run, when there is no adapter yet.
                if (mTxtTitle == null) { return; }

                // Any network state other than Internet finishes the activity.
                var nResult = FuncNetwork.isNetworkState(BeanFactory.Current.MainActivity);
                if (nResult != NetworkAccess.Internet)
                {
                    this.Finish();
                }

                if (mProgressbar != null)
                {
                    mProgressbar.Visibility = ViewStates.Visible;
                }

                List<NodeCCTV> listData = new List<NodeCCTV>();

                // The fetch runs on a worker, and the rest of the method resumes on the UI thread
                // to touch the adapter.
                listData = await Task.Run(() => DMLUser.GetListCCTV(mGroupID,""));

                // The refreshed list replaces the adapter's list too, so the rows shown are the
                // fetched ones.
                mListNodeCCTV = listData;
                mListCCTVManagerAdapter.mListCCTV = mListNodeCCTV;
                mListCCTVManagerAdapter.NotifyDataSetChanged();
                // The progress alert is ended once the new data is on screen; the bind handler
                // also ends it after a delay.
                FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // The progress bar is hidden both after a successful load and after a logged
            // exception.
            if (mProgressbar != null)
            {
                mProgressbar.Visibility = ViewStates.Gone;
            }
        }
        #endregion

        #region 아답터내 함수들...

        private void SelectedItem()
        {
            try
            {
                var np = BeanFactory.Current.listMainGroup.mListCCTVAdapter.mListCCTV;

                foreach (NodeCCTV nodeUnit in mListNodeCCTV)
                {
                    NodeCCTV n = np.Find(new Predicate<NodeCCTV>(c => c.cctvCRTime == nodeUnit.cctvCRTime));
                    if (n != null)
                    {
                        nodeUnit.selected = true;
                    }
                    else
                    {
                        FuncLog.LogWrite(nodeUnit.cctvName);
                    }
                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// A long press vibrates, passing 100 to FuncSystem.Vibrator.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                FuncSystem.Vibrator(this, 100);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
        }

        #endregion
    }
}
