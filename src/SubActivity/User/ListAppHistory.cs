/*
 * Shows a portrait screen where the user picks an account from a spinner and a date range, then
 * lists that account's app usage records in a RecyclerView. OnCreate wires the top bar and the
 * search button, then calls Init, which sets both date buttons to today and fills the spinner
 * through FuncControl. Tapping a date button opens a DatePickerDialog seeded from that button's
 * text. The chosen date is written back as yyyy-MM-dd text, so the button texts are the only place
 * the range is kept. The search button runs RefreshList, which checks the server, limits the range
 * to seven days, fetches rows off the UI thread and binds them through the nested adapter and view
 * holder, while a shared ProgressDialog covers the fetch.
 */
using Android.App;
using Android.Views;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using System;
using Android.Views.Animations;
using Android.OS;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Widget;
using Android.Content;
using Android.Runtime;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

namespace PelteLin.SubActivity.User
{
    [Activity(Label = "ListAppHistory", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ListAppHistory : Activity
    {
        /// <summary>
        /// Looked up only when a search completes, so it stays null until the first successful
        /// RefreshList.
        /// </summary>
        private RecyclerView mRecyclerView;
        /// <summary>
        /// Replaced by a new adapter on every successful search; the previous one is dropped.
        /// </summary>
        private ListAppHistoryAdapter mListHistoryAdapter;
        private View mCustomView;
        /// <summary>
        /// Created once in OnCreate and shared by RefreshList and OnStop, which both dismiss it
        /// only while it is showing.
        /// </summary>
        private ProgressDialog mProgress;

        /// <summary>
        /// Filled in Init; RefreshList casts its selected item to NodeUser to get the account to
        /// query.
        /// </summary>
        private Spinner cboUserID;
        /// <summary>
        /// Date range buttons whose Text holds the chosen dates as yyyy-MM-dd; RefreshList parses
        /// that text back with FuncDateTime.getDateTime.
        /// </summary>
        private Button mDtpFrom;
        private Button mDtpTo;

        // 상단 메뉴바
        ImageView mMenuLeft, mMenuRight;
        private TextView mTxtTitle;

        /// <summary>
        /// Inflates the layout before any FindViewById call, then sets up the progress dialog, top
        /// bar and search button, and finally calls Init; an exception is logged and setup stops at
        /// that point.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.ListAppHistory);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("데이터를 가지고 오는 중입니다.");

                mMenuLeft = (ImageView)FindViewById(Resource.Id.top_menu_left);
                mMenuRight = (ImageView)FindViewById(Resource.Id.top_menu_right);
                mTxtTitle = (TextView)FindViewById(Resource.Id.top_menu_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_arrow_back_black_24dp);

                // The right menu slot gets a transparent background, so it shows nothing on this
                // screen.
                mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);

                mTxtTitle.Text = "앱 사용 이력";

                mMenuLeft.Click += BtnMenuLeft_Click;

                Button btnSearch = (Button)FindViewById(Resource.Id.btnSearch);

                btnSearch.Click += BtnSearch_Click;

                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// RefreshList is async void, so this call returns at its first await; this try only
        /// catches errors raised before that, and RefreshList logs its own.
        /// </summary>
        private void BtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Must run after SetContentView because it looks up views in the inflated layout; both
        /// dates start as today, so the default search covers a single day.
        /// </summary>
        private void Init()
        {
            try
            {
                mDtpFrom = (Button)FindViewById(Resource.Id.dtpFrom);
                mDtpTo = (Button)FindViewById(Resource.Id.dtpTo);

                mDtpFrom.Text = DateTime.Now.ToString("yyyy-MM-dd");
                mDtpTo.Text = DateTime.Now.ToString("yyyy-MM-dd");

                // 사용자 아이디
                cboUserID = (Spinner)FindViewById(Resource.Id.cboUserID);
                // 서브 사업자들 가져온다.
                List<NodeUser> listSub = FuncControl.SpinnerUserIDList(ref cboUserID, this, BeanFactory.User.UserID, true);

                mDtpFrom.Click += MDtpFrom_Click;
                mDtpTo.Click += MDtpTo_Click;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// DatePickerDialog takes a zero-based month, so the parsed month is reduced by one, e.g. a
        /// March date (month 3) is passed as 2.
        /// </summary>
        private void MDtpTo_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            DateTime dt = FuncDateTime.getDateTime(btn.Text);
            DatePickerDialog dtp = new DatePickerDialog(this, OnDateSetTo, dt.Year, dt.Month - 1, dt.Day);
            dtp.Show();
        }

        /// <summary>
        /// Same as the To picker, but the picked date goes to OnDateSetFrom.
        /// </summary>
        private void MDtpFrom_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            DateTime dt = FuncDateTime.getDateTime(btn.Text);
            DatePickerDialog dtp = new DatePickerDialog(this, OnDateSetFrom, dt.Year, dt.Month - 1, dt.Day);
            dtp.Show();
        }

        /// <summary>
        /// Writes the picked date in the same yyyy-MM-dd format Init uses, so the text that
        /// RefreshList parses always has one format.
        /// </summary>
        private void OnDateSetFrom(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            mDtpFrom.Text = e.Date.ToString("yyyy-MM-dd");
        }
        private void OnDateSetTo(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            mDtpTo.Text = e.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Closes the screen with Result.Ok; if SetResult throws, the error is logged and Finish
        /// still runs because it is outside the try.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            // 진동
            FuncSystem.Vibrator(this, 30);
            // The result is set before Finish, which is when it is taken for the caller.
            try
            {
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }
        /// <summary>
        /// Dismisses the progress dialog when the screen stops being visible, so it is not left
        /// showing over a stopped activity.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            // 프로그래스바 종료
            if (mProgress != null && mProgress.IsShowing)
                mProgress.Dismiss();
        }

        /// <summary>
        /// Runs on every resume, including the first one after OnCreate, and closes this screen
        /// whenever FuncSystem.IsRestartApp reports true.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // 액티비티 종료 처리 (마켓에서 업데이트 하고 돌아온 경우)
                if (FuncSystem.IsRestartApp(this) == true)
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Passes every result straight to the base class and does nothing else.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Runs the whole search in order: server check, range check, background fetch, then
        /// building the list on the UI thread.
        /// </summary>
        private async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                // 통신 상태를 확인 한다. (서버 연결)
                Task<bool> bCheck = FuncNetwork.isGetDateTimeAsync();
                // The server check is awaited first, so when the server does not answer, no query
                // runs and the list is left as it was.
                bool sendTime = await bCheck;

                if (sendTime == false)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    // 프로그래스바 종료
                    if (mProgress != null && mProgress.IsShowing)
                    {
                        mProgress.Dismiss();
                    }
                    return;
                }

                List<NodeAppHistory> listHistory;

                // The spinner's selected item must be a NodeUser; the range comes from the two
                // button texts.
                string user_id = ((NodeUser)cboUserID.SelectedItem).userID;
                DateTime dtFrom = FuncDateTime.getDateTime(mDtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(mDtpTo.Text);

                // 조회 기간은 최대 7일
                if (dtTo.AddDays(-7) > dtFrom)
                {
                    // A From date exactly seven days before To passes, since To minus seven then
                    // equals From and is not later; one day earlier is rejected with this toast.
                    FuncLog.ToastShort(this, "최대 7일까지 조회 가능");
                    return;
                }

                // Shown only after both checks pass, so the early returns above never leave a
                // dialog on screen.
                mProgress.Show();

                // The fetch runs on a thread-pool thread via Task.Run; awaiting it resumes on the
                // UI thread, where the views below are touched.
                Task<List<NodeAppHistory>> tsList = Task.Run(() =>
                {
                    return DMLUser.GetListAppHistory(user_id, dtFrom.ToString("yyyyMMdd"), dtTo.ToString("yyyMMdd"));
                });

                listHistory = await tsList;

                // The RecyclerView gets a divider and a one-column vertical layout manager here on
                // each successful search, and a new adapter wraps the fetched list.
                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.recyclerView);
                // 구분선 생성
                DividerItemDecoration dividerItemDecoration = new DividerItemDecoration(mRecyclerView.Context, DividerItemDecoration.Vertical);
                mRecyclerView.AddItemDecoration(dividerItemDecoration);
                
                // 한 줄에 1개
                StaggeredGridLayoutManager layoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                mRecyclerView.SetLayoutManager(layoutManager);

                mListHistoryAdapter = new ListAppHistoryAdapter(listHistory, this);
                mRecyclerView.SetAdapter(mListHistoryAdapter);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // 프로그래스바 종료
            if (mProgress != null && mProgress.IsShowing)
            {
                // Reached after success or after a logged exception; the server-failure path
                // dismisses the dialog itself before returning.
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Binds NodeAppHistory rows to cards; it keeps the list reference it was given, and
        /// ItemCount follows that list's Count.
        /// </summary>
        public class ListAppHistoryAdapter : RecyclerView.Adapter
        {
            private List<NodeAppHistory> mListHistory;
            public event EventHandler<int> ItemClick;
            private readonly ListAppHistory myListHistory;

            public ListAppHistoryAdapter(List<NodeAppHistory> items, ListAppHistory listHistory)
            {
                this.mListHistory = items;
                myListHistory = listHistory;
            }

            /// <summary>
            /// Inflates one card per holder with attachToRoot false, because the RecyclerView
            /// attaches the view itself, and passes the adapter's OnClick to the holder.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listApphistory_design, parent, false);

                ListHisotryViewHolder vh = new ListHisotryViewHolder(itemView, OnClick);
                return vh;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ListHisotryViewHolder vh = holder as ListHisotryViewHolder;

                // Date-time and version are joined by two CRLF pairs, leaving a blank line between
                // them.
                vh.txtDateTime.Text = $"{mListHistory[position].txnDTTM}\r\n\r\n{mListHistory[position].ver}";
                vh.txtPhone.Text = mListHistory[position].phone;

                // Phones of 11 or more characters are split 3-4-rest, e.g. 12345678901 becomes
                // 123-4567-8901; shorter values are shown as stored.
                if (mListHistory[position].phone.Length >= 11)
                {
                    vh.txtPhone.Text = $"{mListHistory[position].phone.Substring(0, 3)}-{mListHistory[position].phone.Substring(3, 4)}-{mListHistory[position].phone.Substring(7)}";
                }
                else
                {
                    vh.txtPhone.Text = mListHistory[position].phone;
                }

                vh.txtUserID.Text = mListHistory[position].user_id;
                vh.txtAction1.Text = mListHistory[position].action1;
                vh.txtAction2.Text = mListHistory[position].action2;
                vh.txtAction3.Text = mListHistory[position].action3;
                vh.txtAction4.Text = mListHistory[position].action4;
                vh.txtData.Text = mListHistory[position].data;
                vh.txtResult.Text = mListHistory[position].result;
                vh.txtVer.Text = mListHistory[position].ver;
                // The row object is kept on the card's Tag and on the holder's NodeItem, so either
                // can give the bound record.
                vh.cardView.Tag = mListHistory[position];

                vh.NodeItem = mListHistory[position];
            }

            public override int ItemCount
            {
                get
                {
                    return mListHistory.Count;
                }
            }

            /// <summary>
            /// Raises ItemClick only when a handler is subscribed, passing the row at that position
            /// as sender and the position as the argument.
            /// </summary>
            private void OnClick(int position)
            {
                if (ItemClick != null)
                    ItemClick(mListHistory[position], position);
            }
        }

        /// <summary>
        /// Looks up the card's views once per inflated item, so OnBindViewHolder can set texts
        /// without searching the layout on every bind.
        /// </summary>
        public class ListHisotryViewHolder : RecyclerView.ViewHolder
        {
            public TextView txtDateTime { get; private set; }
            public TextView txtPhone { get; private set; }
            public TextView txtUserID { get; private set; }
            public TextView txtAction1 { get; private set; }
            public TextView txtAction2 { get; private set; }
            public TextView txtAction3 { get; private set; }
            public TextView txtAction4 { get; private set; }
            public TextView txtData { get; private set; }
            public TextView txtResult { get; private set; }
            public TextView txtVer { get; private set; }
            public CardView cardView { get; private set; }
            public LinearLayout layCardView { get; private set; }

            /// <summary>
            /// Set on each bind, so it refers to the row this holder currently shows.
            /// </summary>
            public NodeAppHistory NodeItem { get; set; }
            public ListHisotryViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                
                txtDateTime = itemView.FindViewById<TextView>(Resource.Id.txtDateTime);
                txtPhone = itemView.FindViewById<TextView>(Resource.Id.txtPhone);
                txtUserID = itemView.FindViewById<TextView>(Resource.Id.txtUserID);
                txtAction1 = itemView.FindViewById<TextView>(Resource.Id.txtAction1);
                txtAction2 = itemView.FindViewById<TextView>(Resource.Id.txtAction2);
                txtAction3 = itemView.FindViewById<TextView>(Resource.Id.txtAction3);
                txtAction4 = itemView.FindViewById<TextView>(Resource.Id.txtAction4);
                txtData = itemView.FindViewById<TextView>(Resource.Id.txtData);
                txtResult = itemView.FindViewById<TextView>(Resource.Id.txtResult);
                txtVer = itemView.FindViewById<TextView>(Resource.Id.txtVer);
            }
        }
    }
}
