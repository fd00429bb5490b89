/*
 * Shows the CCTV RTSP entries in a single-column RecyclerView and lets the user add, edit, copy,
 * delete and reorder them. Every change except reordering happens in the Add activity, which is
 * started for result with a mode string and the entry's addr; OnActivityResult then reloads the
 * list. Reordering is done by dragging through ItemTouchHelperCallback. The adapter's
 * positionChange flag marks an unsaved order, which is written with DMLGroup.SetCCTVList and
 * cleared on pause, stop, back press or before any reload. RefreshList fetches the list from
 * DMLUser on a worker thread and swaps it into the adapter.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mode = PelteLin.Const.eMode;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.CCTV
{
    [Activity(Label = "CCTV RTSP 관리", ScreenOrientation = ScreenOrientation.Portrait)]
    public class List : Activity, IOnLongClickListener, IOnClickListener
    {
        #region 전역변수
        /// <summary>
        /// Holds the latest list loaded by RefreshList; the adapter is built over this list and is
        /// later given each reloaded list through its mListCCTV.
        /// </summary>
        private List<NodeCCTV> mListNodeCCTV = new List<NodeCCTV>();
        private NodeCCTV mSelectNodeCCTV = new NodeCCTV();

        public ProgressBar progressBar;

        private SwipeRefreshLayout mSwipeRefreshLayout;
        private ImageView mMenuLeft;
        private ImageView mMenuRight;

        private RecyclerView mRecyclerView;
        private TextView mTxtTitle;
        private ListCCTVManagerAdaper mListCCTVAdapter;

        private ItemTouchHelper mItemTouchHelper;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.ob_list);
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                this.mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
                // Pull-to-refresh reloads through the same RefreshList path that OnResume uses.
                this.mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

                // Init must run after SetContentView, because it looks up the views of that
                // layout.
                Init();
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        #region 레이아웃 관련 내역
        private void Init()
        {
            try
            {
                this.mTxtTitle = FindViewById<TextView>(Resource.Id.txt_title);

                this.mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                this.mMenuRight = FindViewById<ImageView>(Resource.Id.menu_right);

                this.mMenuLeft.SetBackgroundResource(Resource.Drawable.backicon);
                this.mMenuRight.SetBackgroundResource(Resource.Drawable.add);

                this.mTxtTitle.Text = "CCTV RTSP 관리";

                this.mMenuLeft.Click += BtnMenuLeft_Click;
                this.mMenuRight.Click += BtnMenuRight_Click;

                this.mRecyclerView = FindViewById<RecyclerView>(Resource.Id.myrecyclerview);
                mRecyclerView.HasFixedSize = true;
                // One span in vertical orientation turns the staggered grid into a plain
                // single-column list.
                var manager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                mRecyclerView.SetLayoutManager(manager);

                mListCCTVAdapter = new ListCCTVManagerAdaper(mListNodeCCTV, this, this);
                mListCCTVAdapter.ItemClick += MListCCTVAdapter_ItemClick;
                mListCCTVAdapter.ItemMenuClick += MListCCTVAdapter_ItemMenuClick;
                mListCCTVAdapter.eWorkMode = Const.eWorkMode.MORE;
                mRecyclerView.SetAdapter(mListCCTVAdapter);

                // The adapter serves as the IItemTouchHelperAdapter, so each drag step reaches its
                // OnItemMove with the source and target positions.
                ItemTouchHelperCallback itemTouchHelperCallback = new ItemTouchHelperCallback(mListCCTVAdapter);
                mItemTouchHelper = new ItemTouchHelper(itemTouchHelperCallback);
                // Attaching the helper enables long-press dragging, which the callback allows by
                // default.
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        private void MListCCTVAdapter_ItemClick(object sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this);
                NodeCCTV Adder = mListCCTVAdapter.GetItem(e);
                // Only the card in the ADD state opens Add; tapping any other card just vibrates.
                if (Adder.eCardViewState == Const.eCardViewState.ADD)
                {
                    Intent intent = null;
                    intent = new Intent(this, typeof(Add));
                    intent.PutExtra("mode", Const.eMode.ADD.ToString());
                    // The new entry's addr is the adapter's current ItemCount, for example 4 when
                    // the adapter reports four items.
                    intent.PutExtra("addr", mListCCTVAdapter.ItemCount);
                    StartActivityForResult(intent, 0);
                }
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        private void MListCCTVAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The adapter raises ItemMenuClick with the NodeCCTV as sender, and that node
                // carries the view the popup is anchored to.
                NodeCCTV nodeUnit = (NodeCCTV)sender;
                ShowPopupMenu(nodeUnit, nodeUnit.view);
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        private void ShowPopupMenu(NodeCCTV nodeUnit, View view)
        {
            NodeCCTV mSelectNodeCCTV = nodeUnit;
            var popup = new PopupMenu(this, view);
            popup.MenuInflater.Inflate(Resource.Menu.ListButtonMenu, popup.Menu);
            // The listener keeps the chosen node, so the menu action knows which entry's addr and
            // cr_time to send.
            popup.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListCCTVAdapter, mSelectNodeCCTV));
            popup.Show();
        }


        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                { Finish(); }
                
                // The list is reloaded each time the screen comes back to the foreground.
                RefreshList();
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
            base.OnResume();
        }
        protected override void OnStop()
        {
            try
            {
                // Saving resets positionChange, so once OnPause has saved the order, this check
                // finds false and the order is not written twice.
                if (mListCCTVAdapter != null && mListCCTVAdapter.positionChange == true)
                {
                    DMLGroup.SetCCTVList(mListCCTVAdapter.mListCCTV);
                    mListCCTVAdapter.positionChange = false;
                }
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
            base.OnStop();
        }
        protected override void OnPause()
        {
            try
            {
                if (mListCCTVAdapter.positionChange == true)
                {
                    DMLGroup.SetCCTVList(mListCCTVAdapter.mListCCTV);
                    mListCCTVAdapter.positionChange = false;
                }
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
            base.OnPause();
        }

        public override void OnBackPressed()
        {
            try
            {
                // A pending reorder is saved before the base call finishes the activity.
                if (mListCCTVAdapter.positionChange == true)
                {
                    DMLGroup.SetCCTVList(mListCCTVAdapter.mListCCTV);
                    mListCCTVAdapter.positionChange = false;
                }
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
            base.OnBackPressed();
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);
                // The left menu button closes the screen with Result.Ok; a pending reorder is
                // saved by OnPause as the activity finishes.
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Every result reloads the list, whatever its result code, because all Add launches
            // here use request code 0.
            RefreshList();
        }

        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = null;
                intent = new Intent(this, typeof(Add));
                intent.PutExtra("mode", Const.eMode.ADD.ToString());
                // This is the same launch as tapping the ADD card, with the current ItemCount as
                // the new addr.
                intent.PutExtra("addr", mListCCTVAdapter.ItemCount);
                StartActivityForResult(intent, 0);
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        /// <summary>
        /// Turns a popup menu choice into an Add launch for the chosen node.
        /// </summary>
        class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            readonly List myList;
            readonly ListCCTVManagerAdaper myAdapter;
            readonly NodeCCTV myItemTag;

            public MyOnMenuItemClickListener(List pActivity, ListCCTVManagerAdaper adapter, NodeCCTV itemTag)
            {
                this.myList = pActivity;
                this.myAdapter = adapter;
                this.myItemTag = itemTag;
            }
            public bool OnMenuItemClick(IMenuItem item)
            {
                FuncSystem.Vibrator(myList);
                InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);
                Android.Content.Intent intent = new Android.Content.Intent(myList, typeof(Add));
                // Each menu item maps to one eMode, sent as its name string along with the node's
                // addr and cctvCRTime; any other item id starts nothing.
                switch (item.ItemId)
                {
                    case Resource.Id.action_popup_menu_delete:
                        intent.PutExtra("mode", Const.eMode.DELETE.ToString());
                        intent.PutExtra("addr", myItemTag.addr);
                        intent.PutExtra("cr_time", myItemTag.cctvCRTime);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.action_popup_menu_copy:
                        intent.PutExtra("mode", Const.eMode.COPY.ToString());
                        intent.PutExtra("addr", myItemTag.addr);
                        intent.PutExtra("cr_time", myItemTag.cctvCRTime);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.action_popup_menu_editing:
                        intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        intent.PutExtra("addr", myItemTag.addr);
                        intent.PutExtra("cr_time", myItemTag.cctvCRTime);
                        myList.StartActivityForResult(intent, 0);
                        break;
                }
                // Returning false reports the item as not handled, though the Add activity has
                // already been started.
                return false;
            }
        }
        #endregion

        private void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                this.RefreshList();

                // RefreshList is async void and returns at its first await, so the swipe spinner
                // is cleared while loading is still going on; the progress bar shows that loading
                // instead.
                this.mSwipeRefreshLayout.Refreshing = false;
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }
        private async void RefreshList()
        {
            try
            {
                Xamarin.Essentials.NetworkAccess accType = FuncNetwork.isNetworkState(this);
                if (accType != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    this.Finish();
                }
                if (this.progressBar != null)
                { this.progressBar.Visibility = ViewStates.Visible; }

                // A pending reorder is saved before the reload, because the fetched list replaces
                // the adapter's list and would otherwise throw away the dragged order.
                if (mListCCTVAdapter != null && mListCCTVAdapter.positionChange == true)
                {
                    DMLGroup.SetCCTVList(mListCCTVAdapter.mListCCTV);
                    mListCCTVAdapter.positionChange = false;
                }

                // The fetch runs on a worker thread, and the await resumes on the UI thread, where
                // the adapter may be updated.
                Task<List<NodeCCTV>> task = Task.Run(() =>
                {
                    return DMLUser.GetListCCTV();
                });

                mListNodeCCTV = await task;

                // A null result leaves the adapter's current list on screen.
                if (mListNodeCCTV != null && mListCCTVAdapter != null)
                {
                    mListCCTVAdapter.mListCCTV = mListNodeCCTV;
                    mListCCTVAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception e) { FuncLog.LogWrite(e); }
            // This sits outside the try, so the progress bar is hidden even when loading fails.
            if (this.progressBar != null)
            { this.progressBar.Visibility = ViewStates.Gone; }
        }

        /// <summary>
        /// Long-press feedback for a row is a vibration with argument 100; ItemTouchHelper starts
        /// the drag itself.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                FuncSystem.Vibrator(this, 100);
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }

        /// <summary>
        /// Row click feedback only; opening Add is handled by the adapter's ItemClick event.
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                FuncSystem.Vibrator(this);
            }
            catch (Exception ex) { FuncLog.LogWrite(ex); }
        }
    }
}
