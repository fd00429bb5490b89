/*
 * Shows the entry authorizations registered for one device as a card list that ends with an add
 * card; the device is named by the "mac_address" intent extra. OnCreate posts Init 200 ms later,
 * and Init fetches the list through DMLExtDevice, appends the add card, and wires a
 * ListEnterAuthAdapter with click, menu and bind events plus an ItemTouchHelper for drag
 * reordering. A drag swaps entries in a list that the adapter and the activity share, and it sets
 * positionChange. OnPause, OnStop and RefreshList write the reordered list back with
 * SetEnterAuthList and then clear that flag. The add card and the popup menu items open
 * EnterUserAdd for a result, and both OnResume and OnActivityResult reload the list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using static PelteLin.ExternalMethod;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Color = Android.Graphics.Color;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using Application = Android.App.Application;

namespace PelteLin.SubActivity.ExtDevice
{
    /// <summary>
    /// Registered as a portrait-only activity. The launching intent must carry a "mac_address"
    /// string extra, because Init reads it from Intent.Extras; if that fails, Init's catch only
    /// logs the error.
    /// </summary>
    [Activity(Label = "EnterManagement",  ScreenOrientation = ScreenOrientation.Portrait)]

    public class EnterManagement : Android.App.Activity, IOnLongClickListener, IOnClickListener
    {
        private ProgressDialog mProgress;
        private SwipeRefreshLayout mSwipeRefreshLayout;

        /// <summary>
        /// Device address read in Init. It keys every list fetch and goes to EnterUserAdd when an
        /// entry is added. It is empty until Init runs.
        /// </summary>
        private string mMacAddress = string.Empty;
        private LinearLayout layProgressBar;

        /// <summary>
        /// Binds NodeEnterAuth entries to card views and reports taps as events whose sender is the
        /// tapped node and whose argument is its position. It is also the ItemTouchHelper target:
        /// OnItemMove reorders the list in place and marks positionChange so the activity knows a
        /// save is pending.
        /// </summary>
        public class ListEnterAuthAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
        {
            /// <summary>
            /// Set to true by each drag that OnItemMove accepts. The activity saves the list and
            /// resets it to false in RefreshList, OnPause and OnStop.
            /// </summary>
            public bool positionChange;
            /// <summary>
            /// Chooses which action controls a data card shows. The activity sets MORE, which shows
            /// the menu icon and hides the checkbox and the delete icon.
            /// </summary>
            public Const.eWorkMode eWorkMode;

            /// <summary>
            /// ItemClick, ItemDeleteClick and ItemMenuClick are raised from the view holder's icon
            /// callbacks. Their sender is the NodeEnterAuth at that position, not the adapter.
            /// </summary>
            public event EventHandler<int> ItemClick;
            public event EventHandler<int> ItemDeleteClick;
            public event EventHandler<int> ItemMenuClick;
            /// <summary>
            /// Raised at the end of each OnBindViewHolder with the bound node as sender. If binding
            /// threw, it is raised with null as sender.
            /// </summary>
            public event EventHandler<int> OnViewHolderBind;
            /// <summary>
            /// Raised by OnItemMove with the dragged node, before any swap takes place.
            /// </summary>
            public event EventHandler<NodeEnterAuth> OnMove = null;

            /// <summary>
            /// Public so RefreshList can put a freshly fetched list in place. Init and RefreshList
            /// both give the adapter the same List instance the activity holds, so a drag reorders
            /// the activity's copy too.
            /// </summary>
            public List<NodeEnterAuth> mListNodeEnterAuth;
            private IOnClickListener mClickListener;
            private IOnLongClickListener mLongClickListener;
            private readonly EnterManagement root;

            /// <summary>
            /// The two listener interfaces go to every view holder for whole-card clicks and long
            /// clicks. The item list is kept by reference.
            /// </summary>
            public ListEnterAuthAdapter( List<NodeEnterAuth> items, IOnClickListener onClickListener, IOnLongClickListener onLongClickListener)
            {
                mClickListener = onClickListener;
                mLongClickListener = onLongClickListener;

                mListNodeEnterAuth = items;
            }

            /// <summary>
            /// Every row, the add card included, uses the same card layout. The holder receives the
            /// adapter's private OnClick and OnMenuClick, so taps on the add icon and the menu icon
            /// come back here as ItemClick and ItemMenuClick.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemLView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.enter_card_single_view, parent, false);
                ListUserAuthViewHolder leftList = new ListUserAuthViewHolder(itemLView, mClickListener, mLongClickListener, OnClick, OnDeleteClick, OnMenuClick);

                return leftList;
            }

            /// <summary>
            /// Writes the row index and the menu icon view back into the node, so the handlers that
            /// run later can use them. An ADD card shows only its add icon. Any other card shows
            /// its detail panel, the controls for the current eWorkMode, a title line, and the name
            /// and code texts.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                try
                {
                    ListUserAuthViewHolder myHolder = holder as ListUserAuthViewHolder;
                    NodeEnterAuth item = (NodeEnterAuth)mListNodeEnterAuth[position];
                    item.position = position;
                    // ShowPopupMenu anchors the popup to this stored view. It is reset on each
                    // bind because RecyclerView reuses holders for different rows.
                    item.view = myHolder.imgActionMenu;

                    // The add card hides the detail panel, both texts and the menu icon, so only
                    // the add icon can be tapped.
                    if (item.eCardViewState == Const.eCardViewState.ADD)
                    {
                        myHolder.imgActionAdd.Visibility = ViewStates.Visible;
                        myHolder.layCardViewSub1.Visibility = ViewStates.Gone;
                        myHolder.textView.Visibility = ViewStates.Gone;
                        myHolder.textViewType.Visibility = ViewStates.Gone;
                        myHolder.imgActionMenu.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        myHolder.imgActionAdd.Visibility = ViewStates.Gone;
                        myHolder.layCardViewSub1.Visibility = ViewStates.Visible;

                        // Each mode sets the visibility of the menu icon, the checkbox and the
                        // delete icon. A mode not listed here leaves them as the reused view last
                        // had them.
                        if (eWorkMode == Const.eWorkMode.NORMAL)
                        {
                            myHolder.imgActionMenu.Visibility = ViewStates.Gone;
                            myHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        }
                        else if (eWorkMode == Const.eWorkMode.ACTION)
                        {
                            myHolder.imgActionMenu.Visibility = ViewStates.Gone;
                            myHolder.checkSelected.Visibility = ViewStates.Gone;
                            myHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        }
                        else if (eWorkMode == Const.eWorkMode.DELETE)
                        {
                            myHolder.imgActionMenu.Visibility = ViewStates.Visible;
                            myHolder.imgActionMenu.SetImageResource(Resource.Drawable.btn_delete_off);
                            myHolder.checkSelected.Visibility = ViewStates.Gone;
                            myHolder.imgActionDelete.Visibility = ViewStates.Visible;
                        }
                        else if (eWorkMode == Const.eWorkMode.EDIT)
                        {
                            myHolder.imgActionMenu.Visibility = ViewStates.Gone;
                            myHolder.imgActionMenu.SetImageResource(Resource.Drawable.btn_edit_off);
                            myHolder.checkSelected.Visibility = ViewStates.Visible;
                            myHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        }
                        else if (eWorkMode == Const.eWorkMode.MORE)
                        {
                            myHolder.imgActionMenu.Visibility = ViewStates.Visible;
                            myHolder.checkSelected.Visibility = ViewStates.Gone;
                            myHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        }

                        myHolder.textView.Visibility = ViewStates.Visible;
                        myHolder.textViewType.Visibility = ViewStates.Visible;
                        myHolder.cardView.Tag = item;

                        myHolder.NodeItem = item;

                        // A manager entry shows a fixed label and its own background, with no
                        // period. Other entries show their period as start ~ end, each formatted
                        // yyyy/MM/dd.
                        if(item.Manager)
                        {
                            myHolder.txtTitleLeft.Text = $"대표 코드";
                            myHolder.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#D9BCF8"));
                        }
                        else
                        {
                            myHolder.txtTitleLeft.Text = $"{item.startDTTM.ToString("yyyy/MM/dd")} ~ {item.endDTTM.ToString("yyyy/MM/dd")}";
                            myHolder.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#DDDDDD"));

                            // An entry is out of period when it has not started yet or has already
                            // ended, judged by the device clock at bind time. Both cases get the
                            // muted background and a suffix on the title. The else branch sets
                            // white again, so a reused view does not keep an earlier row's muted
                            // color.
                            if (item.startDTTM > DateTime.Now || item.endDTTM < DateTime.Now)
                            {
                                myHolder.layCardViewSub2.SetBackgroundColor(Color.ParseColor("#EEEEEE"));
                                myHolder.txtTitleLeft.Text += $" - 출입 인증 기간 만료";
                            }
                            else
                            {
                                myHolder.layCardViewSub2.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                            }


                        }

                        myHolder.textViewType.Text = $"{item.authName}";
                        // Shown as the code followed by its content string in parentheses.
                        myHolder.textView.Text = $"{item.authCode}({item.authContentString})";
                    }

                    // The activity uses only the position argument; it does not use the node
                    // passed as sender.
                    OnViewHolderBind?.Invoke(item, position);
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                    // Raised even after a failure, so the activity's handler still schedules the
                    // progress overlay to close.
                    OnViewHolderBind?.Invoke(null, position);
                }
            }

            /// <summary>
            /// Does nothing when no handler is subscribed; Init subscribes the activity to
            /// ItemClick and ItemMenuClick.
            /// </summary>
            void OnClick(int position)
            {
                if (ItemClick != null)
                {
                    ItemClick(mListNodeEnterAuth[position], position);
                }
            }
            void OnDeleteClick(int position)
            {
                if (ItemDeleteClick != null)
                {
                    ItemDeleteClick(mListNodeEnterAuth[position], position);
                }
            }
            void OnMenuClick(int position)
            {
                if (ItemMenuClick != null)
                {
                    ItemMenuClick(mListNodeEnterAuth[position], position);
                }
            }
            /// <summary>
            /// The count includes the trailing add card, so it is one more than the number of
            /// fetched entries.
            /// </summary>
            public override int ItemCount
            {
                get { return mListNodeEnterAuth.Count; }
            }

            public NodeEnterAuth GetItem(int pPosition)
            {
                return mListNodeEnterAuth[pPosition];
            }

            /// <summary>
            /// The touch helper callback calls this during a drag. Any move from or onto the add
            /// card is refused, which keeps that card last. Otherwise the item moves one step at a
            /// time by adjacent swaps; for example, from 1 to 3 it swaps (1,2) and then (2,3). The
            /// dragged item ends at 3, and the items that were at 2 and 3 shift up to 1 and 2.
            /// Every node's position is then renumbered to match its index.
            /// </summary>
            public bool OnItemMove(int fromPosition, int toPosition)
            {
                try
                {
                    if (mListNodeEnterAuth[fromPosition].eCardViewState == Const.eCardViewState.ADD)
                    {
                        return false;
                    }
                    if (mListNodeEnterAuth[toPosition].eCardViewState == Const.eCardViewState.ADD)
                    {
                        return false;
                    }
                    // Subscribers see the node while it is still at fromPosition.
                    if (OnMove != null)
                    {
                        NodeEnterAuth nodeItem = (NodeEnterAuth)mListNodeEnterAuth[fromPosition];
                        OnMove(this, nodeItem);
                    }

                    if (fromPosition < toPosition)
                    {
                        for (int ii = fromPosition; ii < toPosition; ii++)
                        {
                            ExternalMethod.Swap(mListNodeEnterAuth, ii, ii + 1);
                        }
                    }
                    else
                    {
                        for (int ii = fromPosition; ii > toPosition; ii--)
                        {
                            ExternalMethod.Swap(mListNodeEnterAuth, ii, ii - 1);
                        }
                    }
                    //set position
                    for (int ii = 0; ii < mListNodeEnterAuth.Count; ii++)
                    {
                        mListNodeEnterAuth[ii].position = ii;
                    }

                    // Marks the order as changed, so the next pause, stop or refresh writes the
                    // list back.
                    positionChange = true;

                    // Tells RecyclerView only about the two endpoints, which matches the net
                    // effect of the adjacent swaps.
                    NotifyItemMoved(fromPosition, toPosition);

                    return true;
                }
                catch (Exception ex)
                {
                    // An exception while swapping is logged, and the move is reported as not done.
                    FuncLog.LogWrite(ex);
                }

                return false;
            }

            /// <summary>
            /// Swipe dismissal leaves the list unchanged.
            /// </summary>
            public void OnItemDismiss(int position)
            {

            }
        }
        /// <summary>
        /// Looks up the card's child views once and routes taps. The add and menu icons call the
        /// adapter's callbacks with the holder's current Position. Whole-card clicks and long
        /// clicks go to the activity through the helper listeners.
        /// </summary>
        public class ListUserAuthViewHolder : RecyclerView.ViewHolder
        {
            public View view;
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
            public ProgressBar progress { get; private set; }
            public ImageView imgTitleLeft { get; private set; }
            public ImageView imgActionMenu { get; private set; }
            public ImageView imgActionAdd { get; private set; }
            public ImageView imgActionDelete { get; private set; }
            public NodeEnterAuth NodeItem { get; set; }
            public CheckBox checkSelected { get; set; }

            /// <summary>
            /// If any lookup or wiring step throws, the exception is logged, and the fields after
            /// that step stay null.
            /// </summary>
            public ListUserAuthViewHolder(View itemView, IOnClickListener clickLister, IOnLongClickListener longClicklistener, Action<int> ClickListener, Action<int> ClickDeleteListener, Action<int> MenuListener) : base(itemView)
            {
                try
                {
                    cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                    layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                    layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub1);
                    layCardViewSub2 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub2);
                    layCardViewSub3 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub3);
                    txtTitleLeft = itemView.FindViewById<TextView>(Resource.Id.txtTitleLeft);
                    textView = itemView.FindViewById<TextView>(Resource.Id.textView);
                    textViewType = itemView.FindViewById<TextView>(Resource.Id.textViewType);
                    txtState = itemView.FindViewById<TextView>(Resource.Id.txtState);
                    progress = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
                    imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgTitleLeft);
                    
                    imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                    imgActionAdd = itemView.FindViewById<ImageView>(Resource.Id.imgActionAdd);
                    imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.imgActionDelete);
                    checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.checkSelected);

                    checkSelected.CheckedChange += CheckSelected_CheckedChange;

                    // Position is read when the tap happens, not when the holder is built, so a
                    // reused holder reports the row it currently shows.
                    imgActionAdd.Click += (sender, e) => ClickListener(Position);
                    imgActionMenu.Click += (sender, e) => MenuListener(Position);
                    ItemView.SetOnClickListener(new ClickListenerHelper(this, clickLister));
                    ItemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Reads the node from the checkbox's Tag and copies the checked state into its
            /// selected flag.
            /// </summary>
            private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                NodeUserAuth node = (NodeUserAuth)((CheckBox)sender).Tag;
                node.selected = e.IsChecked;
            }

            /// <summary>
            /// Gray highlight set on the card layout; OnItemClear restores the white background.
            /// </summary>
            public void OnItemSelected()
            {
                layCardView.SetBackgroundColor(Color.LightGray);
            }
            public void OnItemClear()
            {
                layCardView.SetBackgroundColor(Color.White);
            }
        }


        /// <summary>
        /// Created in Init and kept for the activity's lifetime. RefreshList gives it a new list
        /// instead of building a new adapter.
        /// </summary>
        private ListEnterAuthAdapter mListUserAuthAdapter;
        private ItemTouchHelper mItemTouchHelper;
        private ImageView mMenuLeft, mMenuRight;
        private RecyclerView mRecyclerView;
        private TextView mTxtTitle;
        private Button mDtpFrom, mDtpTo;
        /// <summary>
        /// Holds the same instance as the adapter's mListNodeEnterAuth once Init or RefreshList has
        /// run.
        /// </summary>
        private List<NodeEnterAuth> mListNodeEnterAuth = new List<NodeEnterAuth>();

        private string mMode = string.Empty;

        /// <summary>
        /// Sets the layout, the wait dialog, pull-to-refresh and the progress bar container, then
        /// posts Init on the main looper 200 ms later. OnResume runs before that post fires, and
        /// its RefreshList returns at once because mTxtTitle is still null, so the first load comes
        /// from Init.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.enter_management_list);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
                layProgressBar = (LinearLayout)FindViewById(Resource.Id.layProgressBar);

                Handler handler = new Handler(Looper.MainLooper);
                handler.PostDelayed(new Java.Lang.Runnable(() =>
                {
                    Init();
                }), (long)200);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }



        /// <summary>
        /// Shows the progress overlay and reads the device address. It then sets up the title bar,
        /// a single-column grid list, the fetched entries with the add card appended, the adapter
        /// events, and the drag helper. The overlay is closed by
        /// MListUserAuthAdapter_OnViewHolderBind once rows bind. Any exception is logged by the
        /// catch.
        /// </summary>
        private async void Init()
        {
            try
            {
                FuncLog.AlertProgress(this, "잠시만 기다려 주십시요.");

                mMacAddress = Intent.Extras.GetString("mac_address");

                // mTxtTitle is assigned here, and RefreshList uses it to tell whether Init has
                // run.
                mMenuLeft = (ImageView)FindViewById(Resource.Id.menu_left); mMenuRight = (ImageView)FindViewById(Resource.Id.menu_right); mTxtTitle = (TextView)FindViewById(Resource.Id.txt_title);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.btn_back); mMenuRight.SetBackgroundResource(Resource.Drawable.btn_more);
                mTxtTitle.Text = "출입 인원 관리";
                mMenuLeft.Click += BtnMenuLeft_Click;

                mDtpFrom = (Button)FindViewById(Resource.Id.btn_dtpFrom); mDtpTo = (Button)FindViewById(Resource.Id.btn_dtpTo);

                // assign the RecyclerView as list.
                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.cardView);
                mRecyclerView.HasFixedSize = true;

                // Plugging in the linear layout manager for vertical scrolling.
                RecyclerView.LayoutManager mUserLayoutManager = new GridLayoutManager(this, 1);
                mRecyclerView.SetLayoutManager(mUserLayoutManager);

                mListNodeEnterAuth = await DMLExtDevice.GetListEnterAuthFromMacAsync(mMacAddress);
                // The add card is appended after every fetched entry. OnItemMove refuses moves
                // that involve it, so it stays last.
                mListNodeEnterAuth.Add(new NodeEnterAuth(Const.eCardViewState.ADD, 9999));

                // Adapter to connect the data set to the RecyclerView.
                mListUserAuthAdapter = new ListEnterAuthAdapter(mListNodeEnterAuth, this, this);
                // MORE mode shows the menu icon on each data card; that icon leads to
                // ShowPopupMenu.
                mListUserAuthAdapter.eWorkMode = Const.eWorkMode.MORE;
                mListUserAuthAdapter.ItemClick += MListUserAuthAdapter_ItemClick;
                mListUserAuthAdapter.ItemMenuClick += MListUserAuthAdapter_ItemMenuClick;
                mListUserAuthAdapter.OnViewHolderBind += MListUserAuthAdapter_OnViewHolderBind;

                mRecyclerView.SetAdapter(mListUserAuthAdapter);
                mRecyclerView.ScrollChange += MRecyclerView_ScrollChange;

                //드래그 스와이프 
                var callback = new ItemTouchHelperCallback(mListUserAuthAdapter);
                mItemTouchHelper = new ItemTouchHelper(callback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }

        private void MRecyclerView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
        }

        /// <summary>
        /// The sender is the tapped node itself. Its view field was set to the menu icon during
        /// bind, and the popup anchors there.
        /// </summary>
        private void MListUserAuthAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                NodeEnterAuth nodeEnterAUth = (NodeEnterAuth)sender;

                ShowPopupMenu(nodeEnterAUth, nodeEnterAUth.view);

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Each bind whose position is within ItemCount posts a close of the overlay 500 ms later.
        /// The overlay opened in Init therefore closes shortly after the first rows appear, and
        /// later binds post further closes.
        /// </summary>
        private void MListUserAuthAdapter_OnViewHolderBind(object sender, int e)
        {
            if (e <= mListUserAuthAdapter.ItemCount - 1)
            {
                Handler handler = new Handler(Looper.MainLooper);
                handler.PostDelayed(new Java.Lang.Runnable(() =>
                {
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                }), (long)500);
            }
        }

        private void MListUserAuthAdapter_ItemDeleteClick(object sender, int e)
        {

        }

        #region [EVENT LISTENER]
        /// <summary>
        /// Only a tap on the add card acts. It opens EnterUserAdd in ADD mode with the device
        /// address, and OnActivityResult reloads the list when that screen returns.
        /// </summary>
        private void MListUserAuthAdapter_ItemClick(object sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                if (mListUserAuthAdapter.GetItem(e).eCardViewState == Const.eCardViewState.ADD)
                {
                    Intent intent = null;
                    intent = new Intent(this, typeof(EnterUserAdd));
                    intent.PutExtra("mac_address", mMacAddress);
                    intent.PutExtra("mode", Const.eMode.ADD.ToString());
                    StartActivityForResult(intent, 0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion




        /// <summary>
        /// Calls Finish when FuncSystem.IsRestartApp reports true. Finish does not return early, so
        /// RefreshList and base.OnResume still run afterwards.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();//강제로 산제적인 위험을 대비해 끝낸다
                }

                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnResume();
        }
        /// <summary>
        /// Reloads after every returning activity, whatever the request code or result code is.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            RefreshList();
        }

        /// <summary>
        /// Writes a pending reorder back to storage without awaiting the save. The flag is cleared
        /// at once, so a stop that follows a pause that already saved does not save again.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                if (mListUserAuthAdapter.positionChange == true)
                {
                    DMLExtDevice.SetEnterAuthList(mListUserAuthAdapter.mListNodeEnterAuth);
                    mListUserAuthAdapter.positionChange = false;
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnStop();
        }

        /// <summary>
        /// Runs before OnStop and saves a pending reorder in the same way, without awaiting the
        /// save.
        /// </summary>
        protected override async void OnPause()
        {
            try
            {
                if (mListUserAuthAdapter.positionChange == true)
                {
                    DMLExtDevice.SetEnterAuthList(mListUserAuthAdapter.mListNodeEnterAuth);
                    mListUserAuthAdapter.positionChange = false;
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
            base.OnBackPressed();
        }

        private void Menu_MenuItemClick(object sender, Android.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            Intent intent = null;
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                EditText et = new Android.Widget.EditText(this);
                Android.Views.InputMethods.InputMethodManager oInputManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
                string strValue = string.Empty;

                et.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.TextVariationPassword;
                et.Gravity = Android.Views.GravityFlags.CenterHorizontal | Android.Views.GravityFlags.Center;
                et.Hint = "전화번호 마지막 4자리";

                alert.SetView(et);

                int itemId = e.Item.ItemId;

            }



            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Returns Ok to the caller and closes the screen.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Refreshing is turned off right away, because RefreshList is async void and returns to
        /// this handler at its first await, before the fetch finishes.
        /// </summary>
        private void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            RefreshList();
            mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Does nothing until Init has set the title view. It then checks that the server answers
        /// through FuncNetwork.isGetDateTimeAsync; on failure it alerts, closes the overlay and
        /// stops. Next it saves any pending reorder before the list is replaced, so that order is
        /// not lost. Last it fetches the entries, appends the add card and hands the list to the
        /// adapter.
        /// </summary>
        private async void RefreshList()
        {

            try
            {
                if (mTxtTitle == null)
                {
                    return;
                }

                bool ret = await FuncNetwork.isGetDateTimeAsync();
                if (ret == false)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    FuncLog.AlertProgressEnd($"잠시만 기다려 주십시요.");
                    return;
                }

                if (mListUserAuthAdapter != null && mListUserAuthAdapter.positionChange == true)
                {
                    // Awaited here so the save completes before the fetch that follows.
                    await DMLExtDevice.SetEnterAuthList(mListUserAuthAdapter.mListNodeEnterAuth);
                    mListUserAuthAdapter.positionChange = false;
                }

                mListNodeEnterAuth = await DMLExtDevice.GetListEnterAuthFromMacAsync(mMacAddress);
                // A null fetch result leaves the adapter's current list in place.
                if (mListNodeEnterAuth != null)
                {
                    mListNodeEnterAuth.Add(new NodeEnterAuth(Const.eCardViewState.ADD, 9999));
                    if (mListNodeEnterAuth != null)
                    {
                        // Gives the adapter the new list by reference and rebinds every row.
                        mListUserAuthAdapter.mListNodeEnterAuth = mListNodeEnterAuth;
                        mListUserAuthAdapter.NotifyDataSetChanged();
                    }
                }


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Builds the action popup for one entry, anchored on its menu icon. Both delegate items
        /// are hidden first. A non-manager entry then shows delegate_set; a manager entry keeps
        /// both delegate items hidden and has delete disabled.
        /// </summary>
        private void ShowPopupMenu(NodeEnterAuth nodeUserAuth, View view)
        {
            try
            {
                NodeEnterAuth node = nodeUserAuth;
                    
                PopupMenu refreshMenu = new PopupMenu(this, view); // Context is your activity
                refreshMenu.MenuInflater.Inflate(Resource.Menu.popup_menu_user_auth, refreshMenu.Menu);
                // The listener keeps the node, so the chosen action can copy its fields into the
                // intent.
                refreshMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListUserAuthAdapter, node));

                refreshMenu.Menu.FindItem(Resource.Id.delegate_set).SetVisible(false);
                refreshMenu.Menu.FindItem(Resource.Id.delegate_unset).SetVisible(false);
                if (node.Manager == false)
                { 
                    refreshMenu.Menu.FindItem(Resource.Id.delegate_set).SetVisible(true);
                    refreshMenu.Menu.FindItem(Resource.Id.delegate_unset).SetVisible(false);
                }
                else
                {
                    refreshMenu.Menu.FindItem(Resource.Id.delete).SetEnabled(false);
                    refreshMenu.Menu.FindItem(Resource.Id.delegate_unset).SetVisible(false);
                }

                refreshMenu.Show();


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Opens EnterUserAdd for a result. The chosen action's mode goes in as an extra, along
        /// with every identifying field of the tapped node. Dates are sent as yyyyMMddHHmmss
        /// strings (14 digits, from the year down to seconds), and Manager is sent through
        /// ToStringYN.
        /// </summary>
        private class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            ///<summary>
            /// action for select menu item popup
            ///</summary>
            ///

            private readonly EnterManagement myList;
            private readonly ListEnterAuthAdapter myAdapter;
            private readonly NodeEnterAuth myItemTag;
            public MyOnMenuItemClickListener(EnterManagement pActivity, ListEnterAuthAdapter adapter, NodeEnterAuth itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            /// <summary>
            /// Only update, delete, delegate_set and delegate_unset start the screen; other menu
            /// ids do nothing. The method returns false in every case. OnActivityResult reloads the
            /// list after EnterUserAdd returns.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                FuncSystem.Vibrator(myList, 30);
                Android.Views.InputMethods.InputMethodManager oInputManager = (Android.Views.InputMethods.InputMethodManager)myList.GetSystemService(Android.Content.Context.InputMethodService);
                Intent intent = new Intent(myList, typeof(EnterUserAdd));

                switch (item.ItemId)
                {
                    case Resource.Id.update:
                        intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        intent.PutExtra("mac_address", myItemTag.macAddress);
                        intent.PutExtra("create_time", myItemTag.createDTTM);
                        intent.PutExtra("auth_name", myItemTag.authName);
                        intent.PutExtra("auth_code", myItemTag.authCode);
                        intent.PutExtra("auth_action", myItemTag.authAction);
                        // The same date format is used in all four branches.
                        intent.PutExtra("start_dttm", myItemTag.startDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("end_dttm", myItemTag.endDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("manager", ExternalMethod.ToStringYN(myItemTag.Manager));

                        myList.StartActivityForResult(intent, 0);
                        break;

                    case Resource.Id.delete:
                        intent.PutExtra("mode", Const.eMode.DELETE.ToString());
                        intent.PutExtra("mac_address", myItemTag.macAddress);
                        intent.PutExtra("create_time", myItemTag.createDTTM);
                        intent.PutExtra("auth_name", myItemTag.authName);
                        intent.PutExtra("auth_code", myItemTag.authCode);
                        intent.PutExtra("auth_action", myItemTag.authAction);
                        intent.PutExtra("start_dttm", myItemTag.startDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("end_dttm", myItemTag.endDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("manager", ExternalMethod.ToStringYN(myItemTag.Manager));

                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.delegate_set:
                        intent.PutExtra("mode", Const.eMode.SET_DELEGATE.ToString());
                        intent.PutExtra("mac_address", myItemTag.macAddress);
                        intent.PutExtra("create_time", myItemTag.createDTTM);
                        intent.PutExtra("auth_name", myItemTag.authName);
                        intent.PutExtra("auth_code", myItemTag.authCode);
                        intent.PutExtra("auth_action", myItemTag.authAction);
                        intent.PutExtra("start_dttm", myItemTag.startDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("end_dttm", myItemTag.endDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("manager", ExternalMethod.ToStringYN(myItemTag.Manager));

                        myList.StartActivityForResult(intent, 0);
                        break;

                    case Resource.Id.delegate_unset:
                        intent.PutExtra("mode", Const.eMode.UNSET_DELEGATE.ToString());
                        intent.PutExtra("mac_address", myItemTag.macAddress);
                        intent.PutExtra("create_time", myItemTag.createDTTM);
                        intent.PutExtra("auth_name", myItemTag.authName);
                        intent.PutExtra("auth_code", myItemTag.authCode);
                        intent.PutExtra("auth_action", myItemTag.authAction);
                        intent.PutExtra("start_dttm", myItemTag.startDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("end_dttm", myItemTag.endDTTM.ToString("yyyyMMddHHmmss"));
                        intent.PutExtra("manager", ExternalMethod.ToStringYN(myItemTag.Manager));

                        myList.StartActivityForResult(intent, 0);
                        break;

                }

                return false;
            }
        }
        /// <summary>
        /// A long press on a card only vibrates, for 100 ms.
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
        /// Whole-card taps do nothing here; the add and menu icons have their own handlers in the
        /// view holder.
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewholder)
        {

        }
    }



}
