/*
 * Shows the signed-in user's groups as cards in a single-column RecyclerView, with
 * pull-to-refresh, drag-to-reorder, a popup menu on each card and a delete mode. RefreshList
 * checks that the server responds, saves any pending reorder, then reloads the list with
 * DMLGroup.GetUnitTypeCountAsync and hands it to ListGroupAdapter. The adapter's positionChange
 * flag marks a drag that has not yet been saved. OnPause, OnBackPressed and RefreshList save it
 * with DMLGroup.SetGroupList and clear the flag. The right header button either opens Add for a
 * new group or, in delete mode, asks for a phone number and deletes groups. After a group change,
 * BeanFactory.Current.listGroup is reset to null.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.Group
{
    [Activity(Label = "Group List", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class List : Activity, Simple.IOnLongClickListener, View.IOnClickListener
    {
        ProgressDialog mProgress;
        AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;

        private ImageView mMenuLeft;
        /// <summary>
        /// Static so the nested MyOnMenuItemClickListener can switch the header icon when it turns
        /// on delete mode.
        /// </summary>
        private static ImageView mMenuRight;

        private RecyclerView mRecyclerView;
        private TextView mTxtTitle;

        private ListGroupAdapter mListAdapter;
        private Simple.ItemTouchHelperCallback mItemTouchHelperCallback;
        private ItemTouchHelper mItemTouchHelper;

        /// <summary>
        /// Starts empty so the adapter has a list to bind before the first RefreshList replaces it.
        /// </summary>
        private List<NodeGroup> mListNodeGroup = new List<NodeGroup>();
        private NodeGroup mSelectNodeGroup = new NodeGroup();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                //Create your application here
                SetContentView(Resource.Layout.sub_group_list);
                // One dialog is reused by every RefreshList call, which shows it and dismisses it
                // again.
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");
                swipeRefreshLayout = FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipe_container);
                swipeRefreshLayout.Refresh += this.SwipeRefreshLayout_Refresh;

                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }



        /// <summary>
        /// 각종 컨트롤을 초기화하는 메서드
        /// </summary>
        private void Init()
        {
            try
            {
                //Header
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtViewCenter);
                mMenuLeft = FindViewById<ImageView>(Resource.Id.btn_back);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btn_qr);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_30px_left);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_30px_mode);
                mTxtTitle.Text = "대시보드 관리";
                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                this.mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
                // One span in vertical orientation gives a single-column list.
                StaggeredGridLayoutManager lStaggeredGridLayoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                this.mRecyclerView.SetLayoutManager(lStaggeredGridLayoutManager);
                mListAdapter = new ListGroupAdapter(mListNodeGroup, this);
                mListAdapter.ItemClick += this.MListGroupAdapter_ItemClick;
                mListAdapter.ItemMenuClick += this.MListGroupAdapter_ItemMenuClick;
                this.mRecyclerView.SetAdapter(mListAdapter);

                // The callback drives the adapter through IItemTouchHelperAdapter, so a drag ends
                // up in ListGroupAdapter.OnItemMove. Its swipeEnabled flag is cleared while in
                // delete mode.
                this.mItemTouchHelperCallback = new Simple.ItemTouchHelperCallback(mListAdapter);
                this.mItemTouchHelper = new ItemTouchHelper(mItemTouchHelperCallback);
                this.mItemTouchHelper.AttachToRecyclerView(this.mRecyclerView);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);

                InputMethodManager imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                EditText edtPassword = new EditText(this);

                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);

                // The adapter's work mode is the only state that decides the button's action:
                // delete with confirmation in DELETE mode, open Add otherwise.
                if (mListAdapter.eWorkMode == Const.eWorkMode.DELETE)
                {
                    builder.SetTitle(string.Format("{0}", "그룹 제거"));
                    builder.SetMessage(string.Format("선택한 그룹 정보를 제거 하시겠습니까?\r\n"));
                    // The EditText collects the phone number used to confirm, and FuncWidgets sets
                    // it up for that input.
                    FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                    builder.SetView(edtPassword);

                    imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                    builder.SetPositiveButton("확인", async (senderAlert, args) =>
                    {
                        string lPassword = edtPassword.Text;

                        imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.NotAlways);

                        if (FuncAuth.CheckPhoneLastNumber(lPassword))
                        {
                            // The delete runs off the UI thread with the whole current list. The
                            // continuation after await resumes on the UI thread, so the widgets
                            // below can be changed there.
                            bool lResult = await Task.Run(() => DMLGroup.DeleteGroupList(mListNodeGroup));

                            if (lResult)
                            {
                                BeanFactory.Current.listGroup = null;
                                FuncLog.ToastShort(this, "그룹 정보를 성공적으로 제거 하였습니다.");
                            }
                            else
                            {
                                FuncLog.Alert(this, "그룹 정보를 제거하는데 실패하였습니다.");
                            }

                            // Whether the delete succeeded or not, the screen leaves delete mode:
                            // the icon is restored, swipe is enabled again and the list is
                            // reloaded. A wrong number skips all of this, so delete mode stays on.
                            mMenuRight.SetBackgroundResource(Resource.Drawable.ic_30px_mode);
                            mListAdapter.eWorkMode = Const.eWorkMode.NONE;
                            mItemTouchHelperCallback.swipeEnabled = true;

                            RefreshList();
                        }
                        else
                        {
                            FuncLog.Alert(this, "전화번호가 틀립니다.");
                        }
                    });

                    builder.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.NotAlways);
                    });

                    Dialog dialog = builder.Create();
                    dialog.Show();
                    edtPassword.FocusableInTouchMode = true;
                    edtPassword.RequestFocus();
                    imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                }
                else
                {
                    // The current group count and ADD mode go to Add. Request code 0 brings
                    // control back to OnActivityResult, which reloads the list.
                    Intent intent_Add = new Intent(this, typeof(Add));
                    intent_Add.PutExtra("count", mListNodeGroup.Count);
                    intent_Add.PutExtra("mode", Const.eMode.ADD.ToString());
                    StartActivityForResult(intent_Add, 0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MListGroupAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The sender is the card's menu ImageView, and OnBindViewHolder put the card's
                // NodeGroup in its Tag, which ShowPopupMenu reads.
                ImageView lImageView = (ImageView)sender;

                ShowPopupMenu(lImageView);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MListGroupAdapter_ItemClick(object sender, int e)
        {
        }

        protected override void OnResume()
        {
            try
            {
                // Finishes the activity when FuncSystem reports an app restart.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }

                // The list is reloaded on every resume, which includes returning from Add, where
                // OnActivityResult has already asked for a reload.
                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnResume();
        }
        protected override void OnStop()
        {

            base.OnStop();
        }

        protected override void OnPause()
        {
            try
            {
                // A drag that has not been saved is written here so it is not lost when the screen
                // goes to the background.
                if (this.mListAdapter.positionChange)
                {
                    DMLGroup.SetGroupList(this.mListAdapter.mList);
                    BeanFactory.Current.listGroup = null;
                    this.mListAdapter.positionChange = false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnPause();
        }
        public override void OnBackPressed()
        {
            try
            {
                if (this.mListAdapter != null)
                {
                    // In delete mode the first Back only leaves delete mode, and the early return
                    // keeps the activity open. A second Back then closes it.
                    if(mListAdapter.eWorkMode == Const.eWorkMode.DELETE)
                    {
                        mMenuRight.SetBackgroundResource(Resource.Drawable.ic_30px_mode);
                        mListAdapter.eWorkMode = Const.eWorkMode.NONE;
                        mItemTouchHelperCallback.swipeEnabled = true;
                        this.mListAdapter.NotifyDataSetChanged();
                        return;
                    }

                    // A pending reorder is saved before base.OnBackPressed closes the screen.
                    if (this.mListAdapter.positionChange)
                    {
                        BeanFactory.Current.listGroup = null;
                        DMLGroup.SetGroupList(this.mListAdapter.mList);
                        this.mListAdapter.positionChange = false;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            
            base.OnBackPressed();
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);
                // The result is set before Finish, which is when it is taken for the caller.
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Any result, including a cancel, triggers a reload.
            RefreshList();
        }
        private void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // RefreshList is async void and returns at its first await, so the spinner is stopped
            // almost at once and the progress dialog then shows the loading state.
            this.swipeRefreshLayout.Refreshing = false;
        }

        private async void RefreshList()
        {
            try
            {
                mProgress.Show();

                // When the server check fails, an alert is shown and the list is left unchanged.
                if (await FuncNetwork.isGetDateTimeAsync() == false)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    if (mProgress != null && mProgress.IsShowing)
                    {
                        mProgress.Dismiss();
                    }
                    return;
                }

                // The pending reorder is saved before the fetch so that it is not discarded when
                // the adapter list is replaced.
                if(mListAdapter!= null && mListAdapter.positionChange)
                {
                    DMLGroup.SetGroupList(this.mListAdapter.mList);
                    mListAdapter.positionChange = false;
                }

                mListNodeGroup = await DMLGroup.GetUnitTypeCountAsync(BeanFactory.User.UserID);

                // A null result leaves the adapter's current list on screen.
                if(mListNodeGroup != null && mListAdapter != null)
                {
                    mListAdapter.mList = mListNodeGroup;
                    mListAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Runs after the try block on both success and exception, so the progress dialog is
            // dismissed in both cases.
            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }
        public void OnClick(View view)
        {
            ShowPopupMenu(view);
        }

        private void ShowPopupMenu(View view)
        {
            // The view's Tag must hold the card's NodeGroup, which OnBindViewHolder sets on the
            // menu icon and the card.
            NodeGroup lItemTag = (NodeGroup)view.Tag;
            AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
            popupMenu.MenuInflater.Inflate(Resource.Menu.sub_group_popup, popupMenu.Menu);
            popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListAdapter, lItemTag, mItemTouchHelperCallback));
            popupMenu.Show();
        }

        /// <summary>
        /// Long press and tap come from Simple.IOnLongClickListener and only vibrate, for 100 ms
        /// and 30 ms.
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

        public void OnClick(RecyclerView.ViewHolder viewHolder)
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
        /// <summary>
        /// Carries the activity, adapter, touch callback and tapped group into the popup, because
        /// the listener runs later, after ShowPopupMenu has returned.
        /// </summary>
        class MyOnMenuItemClickListener : Java.Lang.Object, IOnMenuItemClickListener
        {
            readonly List myList;
            readonly ListGroupAdapter myAdapter;
            readonly NodeGroup myItemTag;
            readonly Simple.ItemTouchHelperCallback myTouchHelperCallback;


            public MyOnMenuItemClickListener(List pActivity, ListGroupAdapter adapter, NodeGroup itemTag, Simple.ItemTouchHelperCallback itemTouchHelperCallback)
            {
                this.myList = pActivity;
                this.myAdapter = adapter;
                this.myItemTag = itemTag;
                this.myTouchHelperCallback = itemTouchHelperCallback;
            }
            public bool OnMenuItemClick(IMenuItem item)
            {
                FuncSystem.Vibrator(myList);

                InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);

                Intent lIntent_Add = new Intent(this.myList, typeof(Add));

                // The group id, address and name are put on the intent before the switch. Edit and
                // delete both use them, and only the mode extra differs.
                lIntent_Add.PutExtra("group_id", this.myItemTag.groupID);
                // "group_addr" is the 1-based address Add sends; the row's list position is 0-based.
                lIntent_Add.PutExtra("group_addr", this.myItemTag.position + 1);
                lIntent_Add.PutExtra("group_name", this.myItemTag.groupName);
                switch (item.ItemId)
                {
                    case Resource.Id.btn_edit:
                        lIntent_Add.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        myList.StartActivityForResult(lIntent_Add, 0);
                        break;
                    case Resource.Id.btn_delete:
                        lIntent_Add.PutExtra("mode", Const.eMode.DELETE.ToString());
                        myList.StartActivityForResult(lIntent_Add, 0);
                        break;
                    // The move item turns on the adapter's DELETE work mode for the whole list.
                    // Checkboxes replace the menu icons, swipe is turned off and the header icon
                    // becomes the delete icon, which BtnMenuRight_Click then handles.
                    case Resource.Id.btn_move:
                        List.mMenuRight.SetBackgroundResource(Resource.Drawable.ic_30px_delete);
                        myAdapter.eWorkMode = Const.eWorkMode.DELETE;
                        this.myTouchHelperCallback.swipeEnabled = false;
                        BeanFactory.Current.listGroup = null;
                        myAdapter.NotifyDataSetChanged();
                        break;

                }
                return false;
            }
        }
    }
}
