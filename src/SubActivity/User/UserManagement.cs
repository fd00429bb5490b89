/*
 * Shows the signed-in user's list of user-authority entries in a RecyclerView, lets the user
 * reorder them by dragging, and opens the UserAdd activity to add, edit, delete or change the role
 * of an entry. The list comes from REST.DMLUser for BeanFactory.User.UserID, and a card in the ADD
 * state is appended at its end to act as the add button. ListUserAuthAdapter binds each
 * NodeUserAuth into a ListUserAuthViewHolder and raises ItemClick and ItemMenuClick. The activity
 * turns these into a UserAdd launch or a popup menu. Every UserAdd launch uses request code 0, and
 * any result reloads the list. A drag sets the adapter's positionChange flag, and OnPause then
 * saves the new order through REST.DMLUser.SetUserList.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Models;
using Android.Views;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Android.Content.PM;
using Xamarin.Essentials;
using PelteLin.Common;
using PelteLin.Simple;
using Android.Graphics;
using Java.Lang;
using PelteLin.REST;
using AndroidX.CardView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.User
{
    /// <summary>
    /// The activity is itself the IOnClickListener and IOnLongClickListener handed to the adapter,
    /// so taps and long presses on a whole card come back to OnClick and OnLongClick below. Taps on
    /// a card's icons travel instead through the adapter's events.
    /// </summary>
    [Activity(Label = "UserManagement", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UserManagement : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Shown while RefreshList waits for the server, and hidden again when it ends, whether the
        /// load succeeded or threw.
        /// </summary>
        public ProgressBar progressBar;
        private SwipeRefreshLayout mSwipeRefreshLayout;

        /// <summary>
        /// Created in Init and null until then. OnPause and OnDestroy read its positionChange flag,
        /// so they rely on Init having run.
        /// </summary>
        private ListUserAuthAdapter mListUserAuthAdapter;
        /// <summary>
        /// Holds the most recent list fetched from the server. RefreshList hands this same list
        /// object to the adapter, so after a reload both refer to one list.
        /// </summary>
        private List<NodeUserAuth> mListNodeUserAuth = new List<NodeUserAuth>();
        /// <summary>
        /// Attached in Init with an ItemTouchHelperCallback over the adapter. Drags end up in
        /// ListUserAuthAdapter.OnItemMove.
        /// </summary>
        AndroidX.RecyclerView.Widget.ItemTouchHelper mItemTouchHelper;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private RecyclerView mRecyclerView;
        private TextView mTxtTitle;

        private string mMode = "";

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.mSwipeRefreshLayout);
                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.mSwipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);

                // Init is posted to run 200 ms later on the main looper rather than here. Until it
                // runs, only the refresh layout and progress bar have been looked up, and the
                // adapter does not exist yet.
                Handler progress_handler = new Handler(Looper.MainLooper);
                Java.Lang.Runnable task = new Java.Lang.Runnable(() =>
                {
                    Init();
                });
                progress_handler.PostDelayed(task, 200);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        async private void Init()
        {
            try
            {
                mMenuLeft = FindViewById<ImageView>(Resource.Id.imgMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.imgMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_arrow_back_white_24dp);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_delegate_24dp);
                mTxtTitle.Text = "사용자 관리";

                mMenuLeft.Click += BtnMenuLeft_Click;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.m_recycler);
                mRecyclerView.HasFixedSize = true;
                // A grid with a single column, so the cards stack as a plain vertical list.
                AndroidX.RecyclerView.Widget.GridLayoutManager lm = new AndroidX.RecyclerView.Widget.GridLayoutManager(this, 1);
                mRecyclerView.SetLayoutManager(lm);

                // Awaits the server list for the current user. The ADD card appended next sits
                // last, and OnItemMove refuses to move it or to move anything onto its slot.
                mListNodeUserAuth = await REST.DMLUser.GetListAuthFromUserIDAsync(BeanFactory.User.UserID);
                mListNodeUserAuth.Add(new NodeUserAuth(Const.eCardViewState.ADD, 9999));

                mListUserAuthAdapter = new ListUserAuthAdapter(mListNodeUserAuth, this, this);
                // MORE mode makes OnBindViewHolder show each entry's menu icon and hide its check
                // box and delete icon.
                mListUserAuthAdapter.eWorkMode = Const.eWorkMode.MORE;
                // ItemClick is raised by a card's add icon, and ItemMenuClick by its menu icon;
                // both pass the tapped node as sender and its position as the argument.
                mListUserAuthAdapter.ItemClick += MListUserAuthAdapter_ItemClick;
                mListUserAuthAdapter.ItemMenuClick += MListUserAuthAdapter_ItemMenuClick; ;
                mListUserAuthAdapter.OnViewHolderBind += MListUserAuthAdapter_OnViewHolderBind;
                mRecyclerView.SetAdapter(mListUserAuthAdapter);

                // The callback wraps the adapter, so drag gestures reach the adapter's
                // IItemTouchHelperAdapter methods.
                ItemTouchHelperCallback callback = new ItemTouchHelperCallback(mListUserAuthAdapter);
                mItemTouchHelper = new AndroidX.RecyclerView.Widget.ItemTouchHelper(callback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void MListUserAuthAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The adapter raises ItemMenuClick with the tapped NodeUserAuth as sender, so the
                // cast holds. item.view is the menu icon that OnBindViewHolder stored on the node,
                // and the popup is anchored there.
                NodeUserAuth item = (NodeUserAuth)sender;
                ShowPopupMenu(item, item.view);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void MListUserAuthAdapter_OnViewHolderBind(object sender, int e)
        {
        }

        private void MListUserAuthAdapter_ItemDeleteClick(object sender, int e)
        {
        }

        private void MListUserAuthAdapter_ItemClick(object sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // Looks the node up by the position in e. Only the ADD card leads anywhere: it
                // starts UserAdd in ADD mode with request code 0, and OnActivityResult reloads the
                // list when that activity returns. Any other position only vibrates.
                NodeUserAuth item = this.mListUserAuthAdapter.GetItem(e);
                if (item.eCardViewState == Const.eCardViewState.ADD)
                {
                    Intent intent = null;
                    intent = new Intent(this, typeof(UserAdd));
                    intent.PutExtra("mode", Const.eMode.ADD.ToString());
                    StartActivityForResult(intent, 0);
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        protected override async void OnResume()
        {
            try
            {
                // When FuncSystem.IsRestartApp returns true, the activity is asked to finish.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }
                // RefreshList is started without being awaited, so base.OnResume runs while the
                // fetch is still in flight. Before Init has set mTxtTitle, the call returns at
                // once.
                RefreshList();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            base.OnResume();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads on any return from UserAdd, whatever the requestCode or resultCode, since
            // every launch from this screen may have changed the list.
            RefreshList();
        }

        protected override void OnPause()
        {
            try
            {
                // Saves the dragged order only when OnItemMove has set positionChange.
                // Task.Run(...).Result blocks the UI thread until SetUserList finishes, so the
                // save completes before base.OnPause runs. The flag is then reset so that a later
                // pause does not send the same order again.
                if (mListUserAuthAdapter.positionChange == true)
                {
                    bool rst = Task.Run(() => REST.DMLUser.SetUserList(mListUserAuthAdapter.mListNodeUserAuth)).Result;
                    mListUserAuthAdapter.positionChange = false;
                }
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
                // Only clears the flag and does not call SetUserList. Saving is done in OnPause,
                // which the Android lifecycle runs before OnDestroy.
                if (mListUserAuthAdapter.positionChange == true)
                {
                    mListUserAuthAdapter.positionChange = false;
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

        /// <summary>
        /// Handles a choice from the popup built in ShowPopupMenu. It keeps the activity, the
        /// adapter and the tapped node, so the handler can launch UserAdd for that node.
        /// </summary>
        class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            readonly UserManagement myList;
            readonly ListUserAuthAdapter myAdapter;
            readonly NodeUserAuth myItemTag;

            public MyOnMenuItemClickListener(UserManagement pActivity, ListUserAuthAdapter adapter, NodeUserAuth itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            /// <summary>
            /// Each of the six known item ids starts UserAdd with request code 0. The intent
            /// carries a mode string from Const.eMode plus the node's NickName and phone as extras;
            /// for example, choosing mi_set_manager sends the mode SET_MANAGER. Unknown ids start
            /// nothing. The method returns false in every case.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                FuncSystem.Vibrator(myList, 30);
                InputMethodManager imm = (InputMethodManager)myList.GetSystemService(InputMethodService);
                Intent intent = new Intent(myList, typeof(UserAdd));

                switch (item.ItemId)
                {
                    case Resource.Id.mi_edit:
                        intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        intent.PutExtra("nick", myItemTag.NickName);
                        intent.PutExtra("phone", myItemTag.phone);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.mi_delete:
                        intent.PutExtra("mode", Const.eMode.DELETE.ToString());
                        intent.PutExtra("nick", myItemTag.NickName);
                        intent.PutExtra("phone", myItemTag.phone);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.mi_set_del:
                        intent.PutExtra("mode", Const.eMode.SET_DELEGATE.ToString());
                        intent.PutExtra("nick", myItemTag.NickName);
                        intent.PutExtra("phone", myItemTag.phone);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.mi_unset_del:
                        intent.PutExtra("mode", Const.eMode.UNSET_DELEGATE.ToString());
                        intent.PutExtra("nick", myItemTag.NickName);
                        intent.PutExtra("phone", myItemTag.phone);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.mi_set_manager:
                        intent.PutExtra("mode", Const.eMode.SET_MANAGER.ToString());
                        intent.PutExtra("nick", myItemTag.NickName);
                        intent.PutExtra("phone", myItemTag.phone);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.mi_unset_manager:
                        intent.PutExtra("mode", Const.eMode.UNSET_MANAGER.ToString());
                        intent.PutExtra("nick", myItemTag.NickName);
                        intent.PutExtra("phone", myItemTag.phone);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    default:
                        break;
                }

                return false;
            }
        }

        private void Menu_MenuItemClick(object sender, Android.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            Intent intent = null;

            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                EditText txtBox = new EditText(this);
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                string txtTitle = "";

                // The text box accepts digits only and masks them as a password field would, and
                // its centered hint asks for the last four digits of a phone number.
                txtBox.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword;
                txtBox.Gravity = Android.Views.GravityFlags.Center;
                txtBox.Hint = "전화번호 마지막 4자리";
                builder.SetView(txtBox);

                switch (e.Item.ItemId)
                {
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // Reports Ok to the caller before closing the screen.
                this.SetResult(Result.Ok);
                this.Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
        }

        private void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // The swipe spinner is stopped at once, and RefreshList shows the progress bar instead
            // while the list loads.
            mSwipeRefreshLayout.Refreshing = false;
            RefreshList();
        }

        async private Task RefreshList()
        {
            try
            {
                // mTxtTitle is assigned only in Init, so a null here means Init has not run and
                // there is no adapter to update yet.
                if (mTxtTitle == null)
                {
                    return;
                }

                // Without an Internet connection, as reported by FuncNetwork.isNetworkState, the
                // activity is asked to finish.
                NetworkAccess networkAccess = FuncNetwork.isNetworkState(this);
                if (networkAccess != NetworkAccess.Internet)
                {
                    this.Finish();
                }

                if (progressBar != null) progressBar.Visibility = ViewStates.Visible;

                // A null result leaves the adapter's current list in place. Otherwise the ADD card
                // is appended, the adapter is pointed at the new list, and the whole list is
                // redrawn.
                mListNodeUserAuth = await REST.DMLUser.GetListAuthFromUserIDAsync(BeanFactory.User.UserID);
                if (mListNodeUserAuth != null)
                {
                    mListNodeUserAuth.Add(new NodeUserAuth(Const.eCardViewState.ADD, 9999));
                    if (mListNodeUserAuth != null)
                    {
                        mListUserAuthAdapter.mListNodeUserAuth = mListNodeUserAuth;
                        mListUserAuthAdapter.NotifyDataSetChanged();
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            // Runs both after success and after a caught exception, so the progress bar is hidden
            // on either path.
            if (progressBar != null) progressBar.Visibility = ViewStates.Gone;
        }

        void ShowPopupMenu(NodeUserAuth nodeUserAuth, View view)
        {
            try
            {
                NodeUserAuth item = nodeUserAuth;
                // The popup is anchored at the given view, and the menu_edit_delete resource
                // supplies its items; the listener receives the tapped node.
                PopupMenu popup = new PopupMenu(this, view);
                popup.MenuInflater.Inflate(Resource.Menu.menu_edit_delete, popup.Menu);
                popup.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, this.mListUserAuthAdapter, item));

                // 권한부여/해제
                if (item.Manager == false)
                {
                    popup.Menu.FindItem(Resource.Id.mi_set_del).SetVisible(true);
                    popup.Menu.FindItem(Resource.Id.mi_unset_del).SetVisible(false);

                    if (item.Operation)
                    {
                        popup.Menu.FindItem(Resource.Id.mi_set_manager).SetVisible(false);
                        popup.Menu.FindItem(Resource.Id.mi_unset_manager).SetVisible(true);
                    }
                    else
                    {
                        popup.Menu.FindItem(Resource.Id.mi_set_manager).SetVisible(true);
                        popup.Menu.FindItem(Resource.Id.mi_unset_manager).SetVisible(false);
                    }
                }
                else
                {
                    popup.Menu.FindItem(Resource.Id.mi_set_del).SetVisible(false);
                    popup.Menu.FindItem(Resource.Id.mi_unset_del).SetVisible(false);

                    popup.Menu.FindItem(Resource.Id.mi_set_manager).SetVisible(false);
                    popup.Menu.FindItem(Resource.Id.mi_unset_manager).SetVisible(false);
                }

                popup.Show();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        #region 인터페이스 개발 부분
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // Long presses on a whole card arrive through LongClickListenerHelper and give a
                // 100 ms vibration, longer than the 30 ms used for taps.
                FuncSystem.Vibrator(this, 100);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Taps on a whole card arrive here through ClickListenerHelper and do nothing. The add and
        /// menu icons have their own handlers in the view holder.
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
        }
        #endregion

        #region "ListUserAuthViewHolder 클래스"
        /// <summary>
        /// Holds the views of one listitem_user_auth card, found once when the holder is created
        /// and reused for each node bound to it.
        /// </summary>
        public class ListUserAuthViewHolder : RecyclerView.ViewHolder
        {
            public TextView txtTitleLeft { get; private set; }
            public TextView textView { get; private set; }
            public TextView textViewType { get; private set; }
            public TextView txtState { get; private set; }
            public TextView txtRefreshTime { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public LinearLayout layCardViewSub1 { get; private set; }
            public LinearLayout layCardViewSub2 { get; private set; }
            public LinearLayout layCardViewSub3 { get; private set; }
            public CardView cardView { get; private set; }
            public View view;
            public ProgressBar progress { get; private set; }
            public ImageView imgTitleLeft { get; private set; }
            public ImageView imgActionMenu { get; private set; }
            public ImageView imgActionAdd { get; private set; }
            public ImageView imgActionDelete { get; private set; }
            public NodeUserAuth NodeItem { get; set; }
            public CheckBox checkSelected { get; set; }

            /// <summary>
            /// The System.Action&lt;int&gt; callbacks come from the adapter. The add icon calls
            /// ClickListener and the menu icon calls MenuListener, each with Position read at the
            /// moment of the tap, so a card that has been dragged reports its current index.
            /// </summary>
            public ListUserAuthViewHolder(View itemView, IOnClickListener clickLister, IOnLongClickListener longClicklistener,
                System.Action<int> ClickListener, System.Action<int> ClickDeleteListener, System.Action<int> MenuListener) : base(itemView)
            {
                try
                {
                    cardView = itemView.FindViewById<CardView>(Resource.Id.card_view_category);
                    layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.linCardView);
                    layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.linCardView_Tr1);
                    layCardViewSub2 = itemView.FindViewById<LinearLayout>(Resource.Id.linCardView_Tr2);
                    layCardViewSub3 = itemView.FindViewById<LinearLayout>(Resource.Id.linCardView_Tr3);

                    txtTitleLeft = itemView.FindViewById<TextView>(Resource.Id.txtTitleLeft);
                    textView = itemView.FindViewById<TextView>(Resource.Id.textView1);
                    textViewType = itemView.FindViewById<TextView>(Resource.Id.textViewType);

                    txtState = itemView.FindViewById<TextView>(Resource.Id.txtState);

                    progress = itemView.FindViewById<ProgressBar>(Resource.Id.progressBar);

                    imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.btnSubActionLeft);
                    imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                    imgActionAdd = itemView.FindViewById<ImageView>(Resource.Id.imgActionAdd);
                    imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.imgActionDelete);
                    checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.checkSelected);

                    this.checkSelected.CheckedChange += CheckSelected_CheckedChange;

                    this.imgActionAdd.Click += (object sender, EventArgs e) =>
                    {
                        ClickListener(Position);
                    };

                    this.imgActionMenu.Click += (object sender, EventArgs e) =>
                    {
                        MenuListener(Position);
                    };

                    this.ItemView.SetOnClickListener(new ClickListenerHelper(this, clickLister));
                    this.ItemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex, null);
                }
        }

            private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                // Expects the check box's Tag to hold the NodeUserAuth. The node's selected flag
                // then mirrors the box.
                NodeUserAuth nodeUserAuth = (NodeUserAuth)((CheckBox)sender).Tag;
                nodeUserAuth.selected = e.IsChecked;
            }

            /// <summary>
            /// Marks the card in light gray; OnItemClear sets it back to white.
            /// </summary>
            public void OnItemSelected()
            {
                this.layCardView.SetBackgroundColor(Color.LightGray);
            }

            public void OnItemClear()
            {
                this.layCardView.SetBackgroundColor(Color.White);
            }
        }

        #endregion

        #region "ListUserAuthAdapter 클래스"
        /// <summary>
        /// An adapter over a list whose last entry is the ADD card. It turns icon taps into events
        /// that carry the node as sender and the position as the argument. It also implements
        /// IItemTouchHelperAdapter, so drags reorder the list in place.
        /// </summary>
        public class ListUserAuthAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
        {
            /// <summary>
            /// Set by OnItemMove after a real reorder. It is reset by OnPause after it saves, and
            /// also by OnDestroy.
            /// </summary>
            public bool positionChange = false;
            public Const.eWorkMode eWorkMode;
            private IOnClickListener mClickListener;
            private IOnLongClickListener mLongClickListener;

            /// <summary>
            /// Public so that RefreshList can swap in a new list. ItemCount, GetItem and every
            /// event lookup read whichever list is current.
            /// </summary>
            public List<NodeUserAuth> mListNodeUserAuth;
            private readonly UserManagement root;

            public event EventHandler<int> ItemClick;
            public event EventHandler<int> ItemDeleteClick;
            public event EventHandler<int> ItemMenuClick;
            public event EventHandler<int> OnViewHolderBind;
            /// <summary>
            /// Raised with the dragged node before the list is reordered.
            /// </summary>
            public event EventHandler<NodeUserAuth> OnMove;

            public ListUserAuthAdapter(List<NodeUserAuth> items, IOnClickListener onClickListener, IOnLongClickListener onLongClickListener)
            {
                mClickListener = onClickListener;
                mLongClickListener = onLongClickListener;
                mListNodeUserAuth = items;
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listitem_user_auth, parent, false);
                // Passes the adapter's own OnClick, OnDeleteClick and OnMenuClick as the holder's
                // callbacks, so icon taps come back here to be raised as events.
                ListUserAuthViewHolder vh = new ListUserAuthViewHolder(view, mClickListener, mLongClickListener, OnClick, OnDeleteClick, OnMenuClick);
                return vh;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    ListUserAuthViewHolder vh = holder as ListUserAuthViewHolder;
                    NodeUserAuth node = mListNodeUserAuth[position];
                    // position is rewritten on every bind. node.view is set to this holder's menu
                    // icon, which ShowPopupMenu later uses as the popup anchor.
                    node.position = position;
                    node.view = vh.imgActionMenu;

                    // The ADD card shows only its add icon. The role row, the text fields and the
                    // menu icon are hidden, so tapping the plus is the only action it offers.
                    if (node.eCardViewState == Const.eCardViewState.ADD)
                    {
                        vh.imgActionAdd.Visibility = ViewStates.Visible;
                        vh.layCardViewSub1.Visibility = ViewStates.Gone;
                        vh.textView.Visibility = ViewStates.Gone;
                        vh.textViewType.Visibility = ViewStates.Gone;
                        vh.imgActionMenu.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        vh.imgActionAdd.Visibility = ViewStates.Gone;
                        vh.layCardViewSub1.Visibility = ViewStates.Visible;

                        // The work mode decides which action controls an entry shows. NONE hides
                        // the menu and delete icons. ACTION hides the menu icon, the check box and
                        // the delete icon. DELETE shows the menu icon with a delete image, plus
                        // the delete icon. EDIT shows only the check box. MORE shows only the menu
                        // icon.
                        if (eWorkMode == Const.eWorkMode.NONE)
                        {
                            vh.imgActionMenu.Visibility = ViewStates.Gone;
                            ((ImageView)vh.imgActionDelete).Visibility = ViewStates.Gone;

                        }
                        else if (eWorkMode == Const.eWorkMode.ACTION)
                        {
                            vh.imgActionMenu.Visibility = ViewStates.Gone;
                            vh.checkSelected.Visibility = ViewStates.Gone;
                            ((ImageView)vh.imgActionDelete).Visibility = ViewStates.Gone;

                        }
                        else if (eWorkMode == Const.eWorkMode.DELETE)
                        {
                            vh.imgActionMenu.Visibility = ViewStates.Visible;
                            vh.imgActionMenu.SetImageResource(Resource.Drawable.ic_delete_forever_white_24dp);
                            vh.checkSelected.Visibility = ViewStates.Gone;
                            ((ImageView)vh.imgActionDelete).Visibility = ViewStates.Visible;
                        }
                        else if (eWorkMode == Const.eWorkMode.EDIT)
                        {
                            vh.imgActionMenu.Visibility = ViewStates.Gone;
                            vh.imgActionMenu.SetImageResource(Resource.Drawable.ic_edit_white_24dp);
                            vh.checkSelected.Visibility = ViewStates.Visible;
                            ((ImageView)vh.imgActionDelete).Visibility = ViewStates.Gone;
                        }
                        else if (eWorkMode == Const.eWorkMode.MORE)
                        {
                            vh.imgActionMenu.Visibility = ViewStates.Visible;
                            vh.checkSelected.Visibility = ViewStates.Gone;
                            ((ImageView)vh.imgActionDelete).Visibility = ViewStates.Gone;
                        }

                        vh.textView.Visibility = ViewStates.Visible;
                        vh.textViewType.Visibility = ViewStates.Visible;
                        vh.cardView.Tag = node;
                        vh.NodeItem = node;

                        // Manager is checked before Operation, so a node with both flags gets the
                        // manager label and background.
                        if (node.Manager == true)
                        {
                            vh.txtTitleLeft.Text = "관리자";
                            vh.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#D9BCF8"));
                        }
                        else if (node.Operation == true)
                        {
                            vh.txtTitleLeft.Text = "운영자";
                            vh.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#ADC4F1"));
                        }
                        else
                        {
                            vh.txtTitleLeft.Text = "사용자";
                            vh.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#EEEEEE"));
                        }

                        // Strings of 11 or more characters are split 3-4-rest: "12345678901"
                        // becomes "123-4567-8901", and "123456789012" becomes "123-4567-89012".
                        // Shorter strings are shown as they are.
                        if (node.phone.Length >= 11)
                        {
                            vh.textView.Text = $"{node.phone.Substring(0,3)}-{node.phone.Substring(3, 4)}-{node.phone.Substring(7)}";
                        }
                        else
                        {
                            vh.textView.Text = node.phone;
                        }

                        vh.textViewType.Text = $"{node.NickName}";
                    }

                    // Raised with the node as sender after a normal bind, and with null as sender
                    // after a caught exception.
                    OnViewHolderBind?.Invoke(node, position);
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex, null);
                    OnViewHolderBind?.Invoke(null, position);
                }
            }
            
            void OnClick(int position)
            {
                if (ItemClick != null)
                {
                    // The node at position goes out as sender, which is why ItemMenuClick handlers
                    // can cast sender to NodeUserAuth.
                    ItemClick(mListNodeUserAuth[position], position);
                }
            }

            void OnDeleteClick(int position)
            {
                if (ItemDeleteClick != null)
                {
                    ItemDeleteClick(mListNodeUserAuth[position], position);
                }
            }

            void OnMenuClick(int position)
            {
                if (ItemMenuClick != null)
                {
                    ItemMenuClick(mListNodeUserAuth[position], position);
                }
            }

            public override int ItemCount
            {
                // Includes the ADD card, so the count is one more than the number of entries
                // fetched from the server.
                get { return mListNodeUserAuth.Count; }
            }

            public NodeUserAuth GetItem(int pPosition)
            {
                return mListNodeUserAuth[pPosition];
            }

            #region "이동설정" 관련
            public bool OnItemMove(int fromPosition, int toPosition)
            {
                try
                {
                    // A move starting from or landing on the ADD card is refused and returns
                    // false, so that card stays last.
                    if (mListNodeUserAuth[fromPosition].eCardViewState == Const.eCardViewState.ADD)
                        return false;

                    if (mListNodeUserAuth[toPosition].eCardViewState == Const.eCardViewState.ADD)
                        return false;

                    if (OnMove != null)
                    {
                        var menu = mListNodeUserAuth[fromPosition];
                        OnMove(this, menu);
                    }

                    // The dragged node is carried to its target by swapping neighbours one step at
                    // a time. For example, a move from 1 to 3 swaps (1,2) and then (2,3): the node
                    // ends at index 3, and the nodes that were at 2 and 3 shift up to 1 and 2.
                    if (fromPosition < toPosition)
                    {
                        for (int i = fromPosition; i < toPosition; i++)
                        { ExternalMethod.Swap<NodeUserAuth>(mListNodeUserAuth, i, i + 1); }
                    }
                    else
                    {
                        for (int i = fromPosition; i > toPosition; i--)
                        { ExternalMethod.Swap<NodeUserAuth>(mListNodeUserAuth, i, i - 1); }
                    }

                    // Renumbers every node so that position matches its new index after the shift.
                    for(int i = 0; i < this.mListNodeUserAuth.Count; i++)
                    {
                        this.mListNodeUserAuth[i].position = i;
                    }

                    // This flag is what OnPause checks before saving the order. It is set only
                    // after the list has really been reordered, and only a save clears it.
                    this.positionChange = true;
                    // Tells RecyclerView that one item moved from fromPosition to toPosition,
                    // which matches the shifted list, so only that move is animated instead of a
                    // full redraw.
                    NotifyItemMoved(fromPosition, toPosition);
                    return true;
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex, null);
                }

                return false;
            }

            public void OnItemDismiss(int position)
            {
                //다른 항목으로 밀려나는 것을 방지
            }
            #endregion
        }
        #endregion
    }
}
