/*
 * Shows a store's smartphone alarm history for a chosen date range in a RecyclerView. OnCreate
 * wires the title bar, the two date buttons and the search button, and seeds the range with the
 * last seven days. The date buttons' own text is where the chosen dates are kept. A search, or a
 * return from another activity, runs RefreshList. RefreshList checks that the server answers,
 * fetches the alarms off the UI thread and installs a fresh ListAlarmHistoryAdapter. That adapter
 * binds each NodeAlarmHistory to a ListHisotryViewHolder card and colours its text with the
 * record's own colour.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Content.PM;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Content;
using Android.Runtime;

using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.CardView.Widget;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Store
{
    /// <summary>
    /// Locked to portrait, so rotation never recreates the activity or reloads its list.
    /// </summary>
    [Activity(Label = "ListAlarmHistory", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListAlarmHistory : Activity
    {
        RecyclerView mRecyclerView;
        ListAlarmHistoryAdapter mListHistoryAdapter;
        View mCustomView;
        /// <summary>
        /// Modal dialog shown for the whole of RefreshList; it is dismissed on each exit of
        /// RefreshList and again in OnStop.
        /// </summary>
        ProgressDialog mProgress;

        // 당겨서 새로 고침
        private SwipeRefreshLayout mSwipeRefreshLayout;

        // 메인 상단 바
        private ImageView mMenuLeft, mMenuRight;
        private TextView mTxtTitle;

        private Button btnSearch;
        private Button dtpFrom;
        private Button dtpTo;

        TextView txtSubTitle1, txtSubTitle2, txtSubTitle3;

        // 전달받은 매장 ID
        private string mStoreID = string.Empty;
        // 매장 이름
        private string mStoreName = string.Empty;
        // 게이트웨이 맥어드레스
        private string mMacAddress = string.Empty;
        // 게이트웨이 이름
        private string mControllerName = string.Empty;

        /// <summary>
        /// Views can only be found after SetContentView. Any failure here, including a missing
        /// store_id extra, is only logged, which can leave the screen partly wired.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.manager_alarm_history);
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("데이터를 가지고 오는 중입니다.");

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.store_Swipe_Layout);
                // Pull-to-refresh only stops the spinner (see mSwipeRefreshLayout_Refresh); it
                // does not reload the list.
                mSwipeRefreshLayout.Refresh += mSwipeRefreshLayout_Refresh;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.title_left_ImageButton);
                mMenuRight = FindViewById<ImageView>(Resource.Id.title_right_ImageButton);
                mTxtTitle = FindViewById<TextView>(Resource.Id.title_text_TextView);

                btnSearch = FindViewById<Button>(Resource.Id.btn_Search);
                dtpFrom = FindViewById<Button>(Resource.Id.날짜_from);
                dtpTo = FindViewById<Button>(Resource.Id.날짜_to);

                // Default range is the seven days up to today. The yyyy-MM-dd text on each button
                // is the only record of the chosen date, and RefreshList parses it back.
                dtpFrom.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
                dtpTo.Text = DateTime.Now.ToString("yyyy-MM-dd");

                txtSubTitle1 = FindViewById<TextView>(Resource.Id.txt_SubTitle1);
                txtSubTitle2 = FindViewById<TextView>(Resource.Id.txt_SubTitle2);
                txtSubTitle3 = FindViewById<TextView>(Resource.Id.txt_SubTitle3);
                txtSubTitle3.Text = "";

                mMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);
                mTxtTitle.Text = "스마트폰 알림 내역";

                // 왼쪽 메뉴 클릭
                mMenuLeft.Click += BtnMenuLeft_Click;

                // 조회
                btnSearch.Click += BtnSearch_Click;

                dtpFrom.Click += MDtpFrom_Click;
                dtpTo.Click += MDtpTo_Click;

                // Read last, so a missing extra throws only after every control is wired.
                // RefreshList queries with BeanFactory.Current.nodeStore.store_id, not with this
                // value.
                mStoreID = Intent.Extras.GetString("store_id");
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Opens a date picker preset to the date currently shown on the tapped button.
        /// </summary>
        private void MDtpFrom_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnClick = (Button)sender;
                var date = FuncDateTime.getDateTime(btnClick.Text);
                // Android's DatePickerDialog counts months from 0, hence Month - 1: March (3) is
                // passed as 2.
                Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(this, OnDateSetFrom, date.Year, date.Month - 1, date.Day);
                dialog.Show();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MDtpTo_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnClick = (Button)sender;
                var date = FuncDateTime.getDateTime(btnClick.Text);
                Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(this, OnDateSetTo, date.Year, date.Month - 1, date.Day);
                dialog.Show();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Writes the pick back in the yyyy-MM-dd form that FuncDateTime.getDateTime parses when
        /// the picker reopens or the list refreshes.
        /// </summary>
        private void OnDateSetFrom(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dtpFrom.Text = e.Date.ToString("yyyy-MM-dd");
        }
        private void OnDateSetTo(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dtpTo.Text = e.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Is async void because it is an event handler. Awaiting RefreshList lets its exceptions
        /// reach this catch, though RefreshList already logs its own.
        /// </summary>
        private async void BtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                await RefreshList();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Finish sits outside the try, so the activity closes even if SetResult throws. The Ok
        /// result goes to the activity that started this one.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            try
            {
                SetResult(Result.Ok);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }

        private void mSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Dismissing here keeps the progress dialog from staying attached to a window that is no
        /// longer visible.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (mProgress != null && mProgress.IsShowing) { mProgress.Dismiss(); }
        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                if (FuncSystem.IsRestartApp(this)) { Finish(); }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Any result from a child activity reloads the list, whatever the request or result code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            RefreshList();
        }

        /// <summary>
        /// Shows the progress dialog, confirms the server responds, then loads alarms for the
        /// chosen range. It rebuilds the RecyclerView's layout manager and adapter on each call, so
        /// the list reflects the latest query.
        /// </summary>
        private async Task RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                mProgress.Show();

                // On a failed check the method dismisses the dialog itself before returning,
                // because the return skips the dismiss at the end of the method.
                bool bDateCheck = await FuncNetwork.isGetDateTimeAsync();
                if (bDateCheck == false)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    if (mProgress != null && mProgress.IsShowing) { mProgress.Dismiss(); }
                    return;
                }

                DateTime dtFrom = FuncDateTime.getDateTime(dtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(dtpTo.Text);
                // The REST call runs on a thread-pool thread so the UI stays responsive. Both
                // dates are read into locals first, because the buttons may only be touched on the
                // UI thread.
                Task<List<NodeAlarmHistory>> _o = Task.Run(() =>
                {
                    return DMLStore.GetAlarmListHistory(BeanFactory.Current.nodeStore.store_id, dtFrom.ToString("yyyyMMdd"), dtTo.ToString("yyyMMdd"));
                });
                // Awaiting resumes on the UI thread, which the RecyclerView calls below require.
                List<NodeAlarmHistory> pNodeAlarm = await _o;


                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
                // Span count 1 with orientation 1 (vertical) stacks the items in a single column.
                var layoutManager = new StaggeredGridLayoutManager(1, 1);

                // 리스 트간에 구분선
                var dividerItemDecoration = new DividerItemDecoration(mRecyclerView.Context, DividerItemDecoration.Vertical);

                // recycleView 구분선 추가
                mRecyclerView.AddItemDecoration(dividerItemDecoration);

                mRecyclerView.SetLayoutManager(layoutManager);

                // A new adapter per query replaces the previous results rather than updating them.
                mListHistoryAdapter = new ListAlarmHistoryAdapter(pNodeAlarm, this);

                mRecyclerView.SetAdapter(mListHistoryAdapter);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Runs after both a successful load and a logged exception, so the dialog does not
            // stay up after a failed load.
            if (mProgress != null && mProgress.IsShowing) { mProgress.Dismiss(); }
        }

        /// <summary>
        /// Holds the fetched list by reference. ItemCount and every bind read it directly, so the
        /// list must not change without notifying the adapter.
        /// </summary>
        public class ListAlarmHistoryAdapter : RecyclerView.Adapter
        {
            public event EventHandler<int> ItemClick;
            List<NodeAlarmHistory> mListHistory;

            private readonly ListAlarmHistory myListHistory;

            public ListAlarmHistoryAdapter(List<NodeAlarmHistory> items, ListAlarmHistory listHistory)
            {
                mListHistory = items;
                myListHistory = listHistory;
            }

            /// <summary>
            /// Inflates one card per row. RecyclerView reuses these holders, so OnBindViewHolder
            /// must set every field it shows.
            /// </summary>
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.manager_alarm_history_card_view, parent, false);

                ListHisotryViewHolder vh = new ListHisotryViewHolder(itemView, OnClick);
                return vh;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ListHisotryViewHolder vh = holder as ListHisotryViewHolder;

                vh.HistoryDateTime.Text = mListHistory[position].txnDTTM;
                vh.HistoryWork.Text = mListHistory[position].title;
                vh.HistoryName.Text = mListHistory[position].content;

                // foreColor must be a string Color.ParseColor accepts, such as #RRGGBB or a colour
                // name. The same colour is applied to all three text fields.
                vh.HistoryDateTime.SetTextColor(Color.ParseColor(mListHistory[position].foreColor));
                vh.HistoryWork.SetTextColor(Color.ParseColor(mListHistory[position].foreColor));
                vh.HistoryName.SetTextColor(Color.ParseColor(mListHistory[position].foreColor));

                // The record is kept on both the card's Tag and the holder, so it can be recovered
                // from the view or from the holder.
                vh.cardView.Tag = mListHistory[position];
                vh.NodeItem = mListHistory[position];
            }

            public override int ItemCount { get { return mListHistory.Count; } }

            /// <summary>
            /// Raises ItemClick with the clicked record as sender and its position as argument;
            /// does nothing when there is no subscriber.
            /// </summary>
            void OnClick(int position)
            {
                if (ItemClick != null) ItemClick(mListHistory[position], position);
            }
        }

        /// <summary>
        /// Caches the card's views once when the row is inflated, so binding does not repeat
        /// FindViewById lookups.
        /// </summary>
        public class ListHisotryViewHolder : RecyclerView.ViewHolder
        {
            public TextView HistoryDateTime { get; private set; }
            public TextView HistoryWork { get; private set; }
            public TextView HistoryName { get; private set; }
            public CardView cardView { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public NodeAlarmHistory NodeItem { get; set; }

            public ListHisotryViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.lay_ListItem);

                HistoryDateTime = itemView.FindViewById<TextView>(Resource.Id.history_txtDateTime);
                HistoryWork = itemView.FindViewById<TextView>(Resource.Id.history_txtWork);
                HistoryName = itemView.FindViewById<TextView>(Resource.Id.history_txtName);
            }
        }
    }
}
