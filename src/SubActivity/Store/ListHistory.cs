/*
 * Lists a store's controller operation history and can also have the same data e-mailed. Init
 * fills the work-type and controller spinners, restores the last choices from preferences and sets
 * both dates to today. A search (RefreshList) and an export (BtnDataSend_Click) read the same four
 * inputs and save the controller and work type back to preferences. Both then reject ranges longer
 * than 14 days and call DMLStore on a thread-pool thread. A search installs a new
 * ListHistoryAdapter, while an export only reports success or the server's message. The layout's
 * ProgressBar is shown during the call and hidden again when it ends or fails.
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
using System.Net;
using System.Text;
using System.Threading.Tasks;

using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.CardView.Widget;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

using Xamarin.Essentials;


namespace PelteLin.SubActivity.Store
{
    [Activity(Label = "ListHistory", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListHistory : Activity
    {
        RecyclerView mRecyclerView;
        ListHistoryAdapter mListHistoryAdapter;
        /// <summary>
        /// Toggled between Visible and Gone around network work; each use checks it for null first.
        /// </summary>
        public ProgressBar mProgressbar;
        View mCustomView;

        // 컨트롤러 선택
        Spinner mCboController;
        /// <summary>
        /// Work-type filter. Its SelectedItem is cast to NodeCode: codeValue goes to the server and
        /// Key goes to preferences.
        /// </summary>
        Spinner mCboConditionWorkType;
        Button mDtpFrom;
        Button mDtpTo;
        Button btnDataSend;

        // 전달받은 매장 ID
        private string mStoreID = string.Empty;
        // 매장 이름
        private string mStoreName = string.Empty;
        // 게이트웨이 맥어드레스
        private string mMacaddress = string.Empty;
        // 게이트웨이 이름
        private string mControllerName = string.Empty;
        // 메인 상단 바
        private ImageView mMenuLeft, mMenuRight;
        private TextView mTxtTitle;

        /// <summary>
        /// Controls must be found after SetContentView. A missing store_id extra throws before Init
        /// runs, so the spinners and dates stay unfilled and only the exception is logged.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.manager_history);

                mProgressbar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                mMenuLeft = FindViewById<ImageView>(Resource.Id.title_left_ImageButton);
                mMenuRight = FindViewById<ImageView>(Resource.Id.title_right_ImageButton);
                mTxtTitle = FindViewById<TextView>(Resource.Id.title_text_TextView);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);
                mTxtTitle.Text = "동작 내역 조회";

                // 왼쪽 메뉴 클릭
                mMenuLeft.Click += BtnMenuLeft_Click;

                // 컨트롤 지정
                Button btnSearch = FindViewById<Button>(Resource.Id.btn_Search);
                mDtpFrom = FindViewById<Button>(Resource.Id.날짜_from);
                mDtpTo = FindViewById<Button>(Resource.Id.날짜_to);
                btnDataSend = FindViewById<Button>(Resource.Id.btn_Send);

                // 조회
                btnSearch.Click += BtnSearch_Click;
                btnDataSend.Click += BtnDataSend_Click;

                // 전달받은 매장 ID
                mStoreID = Intent.Extras.GetString("store_id");

                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// RefreshList is async void and not awaited, so this catch only covers the vibration and
        /// the synchronous start of RefreshList. RefreshList logs its own later failures.
        /// </summary>
        private void BtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                RefreshList();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Asks for an e-mail address and validates the same inputs as a search. The server is then
        /// asked to send the history to that address instead of returning it for display.
        /// </summary>
        private async void BtnDataSend_Click(object sender, EventArgs e)
        {
            try
            {
                string email = await FuncWidgets.AlertStringAsync(this, "데이터 내보내기", "ex) sample@sample.com", "데이터를 전달할 이메일 주소를 입력하세요.", "", Android.Text.InputTypes.TextVariationEmailAddress);
                // Rejects empty input and any text whose first '@' is missing (-1) or at the start
                // (0). For example, "a@b" passes with index 1.
                if (email == string.Empty || email.IndexOf('@') < 1)
                {
                    return;
                }

                NetworkAccess acc = FuncNetwork.isNetworkState(this);
                // Without internet the export stops quietly, before the progress bar is shown.
                if (acc != NetworkAccess.Internet) { return; }

                if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Visible; }

                string macAddress = ((NodeGateway)mCboController.SelectedItem).mac_address;
                DateTime dtFrom = FuncDateTime.getDateTime(mDtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(mDtpTo.Text);
                NodeCode nodeCode = (NodeCode)mCboConditionWorkType.SelectedItem;

                // Choices are saved before the range check, so even a rejected request is restored
                // by Init on the next visit.
                FuncSystem.setPreferences(this, Const.eSaveKey.look_up_store_history_mac_address.ToString(), macAddress);
                FuncSystem.setPreferences(this, Const.eSaveKey.look_up_store_history_condition_work_Type.ToString(), nodeCode.Key);

                // Range limit: with from 15 days before to, to minus 14 days is still one day
                // after from, so the request is rejected. Exactly 14 days apart gives equal dates,
                // not greater, and is allowed.
                if (dtTo.AddDays(-14) > dtFrom)
                {
                    FuncLog.ToastShort(this, "최대 14일까지 조회 가능");
                    if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Gone; }
                    return;
                }

                if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Visible; }

                // Runs the REST call off the UI thread. All inputs were read into locals above,
                // because the views may only be touched on the UI thread.
                Task<Const.Result> _o = Task.Run(() =>
                {
                    return DMLStore.SendListManagerHistory(macAddress, dtFrom.ToString("yyyyMMdd"), dtTo.ToString("yyyMMdd"), BeanFactory.Current.nodeStore.store_id, nodeCode.codeValue, email);
                });
                Const.Result result = await _o;
                // A failed result shows the message supplied with the result instead of a fixed
                // text.
                if (result.result == true)
                {
                    FuncLog.Alert(this, "데이터를 보내는데 성공하였습니다.");
                }
                else
                {
                    FuncLog.Alert(this, result.message);
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Reached after success, a failed result or a logged exception, so the bar is hidden
            // whichever way the export ends.
            if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Gone; }
        }


        /// <summary>
        /// Both dates start at today, so an unchanged first search covers a single day.
        /// </summary>
        private void Init()
        {
            try
            {
                mDtpFrom = FindViewById<Button>(Resource.Id.날짜_from);
                mDtpTo = FindViewById<Button>(Resource.Id.날짜_to);
                mDtpFrom.Text = DateTime.Now.ToString("yyyy-MM-dd");
                mDtpTo.Text = DateTime.Now.ToString("yyyy-MM-dd");

                mCboConditionWorkType = FindViewById<Spinner>(Resource.Id.cbo_동작조건_동작종류);
                // The saved work-type key is read first and passed to SpinnerCode so that entry is
                // preselected.
                string workType = FuncSystem.getPreferencesString(this, Const.eSaveKey.look_up_store_history_condition_work_Type.ToString());
                List<NodeCode> nodeEventErrorList = FuncControl.SpinnerCode_DefaultValue(Const.eCodeType.WORK_TYPE, ref mCboConditionWorkType, this);
                FuncControl.SpinnerCode(Const.eCodeType.WORK_TYPE, ref mCboConditionWorkType, this, workType);

                mCboController = FindViewById<Spinner>(Resource.Id.cbo_controller);
                // The returned gateway list is kept to look up the saved controller by MAC
                // address.
                List<NodeGateway> gateways = FuncControl.SpinnerGatewayList(ref mCboController, this, true);

                string defaultConditionControllerMacAddress = FuncSystem.getPreferencesString(this, Const.eSaveKey.look_up_store_history_mac_address.ToString());
                NodeGateway findItem = gateways.Find(n => n.mac_address == defaultConditionControllerMacAddress);
                // The spinner index is the gateway's position plus one. When no gateway has the
                // saved MAC, the spinner keeps its default selection.
                if (findItem != null) { mCboController.SetSelection(findItem.position + 1); }

                // Date click handlers are attached here, after the buttons are looked up again.
                mDtpFrom.Click += MDtpFrom_Click;
                mDtpTo.Click += MDtpTo_Click;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void MDtpTo_Click(object sender, EventArgs e)
        {
            Button btnClick = (Button)sender;
            var date = FuncDateTime.getDateTime(btnClick.Text);
            // Android months are 0-based, hence Month - 1. OnDateSetTo writes the pick back as
            // yyyy-MM-dd for getDateTime to parse later.
            Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(this, OnDateSetTo, date.Year, date.Month - 1, date.Day);
            dialog.Show();
        }
        private void MDtpFrom_Click(object sender, EventArgs e)
        {
            Button btnClick = (Button)sender;
            var date = FuncDateTime.getDateTime(btnClick.Text);
            Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(this, OnDateSetFrom, date.Year, date.Month - 1, date.Day);
            dialog.Show();
        }
        private void OnDateSetFrom(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            mDtpFrom.Text = e.Date.ToString("yyyy-MM-dd");
        }
        private void OnDateSetTo(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            mDtpTo.Text = e.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Finish sits outside the try, so the screen closes even if SetResult throws.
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
        /// <summary>
        /// Hiding the bar here keeps it from still showing when the user returns to the activity.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Gone; }
        }

        protected override void OnResume()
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
        /// Only forwards to the base class; returning from a child activity does not reload the
        /// list.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Is async void, so callers cannot await it. Every exception is logged here, and the
        /// progress bar is hidden afterwards.
        /// </summary>
        private async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                NetworkAccess acc = FuncNetwork.isNetworkState(BeanFactory.Current.MainActivity);
                if (acc != NetworkAccess.Internet) { Finish(); }

                // SelectedItem must be a NodeGateway; its MAC address selects which controller's
                // history the server returns.
                string macAddress = ((NodeGateway)mCboController.SelectedItem).mac_address;
                DateTime dtFrom = FuncDateTime.getDateTime(mDtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(mDtpTo.Text);
                NodeCode nodeCode = (NodeCode)mCboConditionWorkType.SelectedItem;

                FuncSystem.setPreferences(this, Const.eSaveKey.look_up_store_history_mac_address.ToString(), macAddress);
                FuncSystem.setPreferences(this, Const.eSaveKey.look_up_store_history_condition_work_Type.ToString(), nodeCode.Key);

                // Same 14-day limit as the export. This branch returns before the progress bar is
                // shown, so it needs no hide.
                if (dtTo.AddDays(-14) > dtFrom)
                {
                    FuncLog.ToastShort(this, "최대 14일까지 조회 가능");
                    return;
                }

                if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Visible; }

                // The query runs off the UI thread, and the await resumes on the UI thread for the
                // RecyclerView calls below.
                Task<List<NodeHistory>> _o = Task.Run(() =>
                {
                    return DMLStore.GetListManagerHistory(macAddress, dtFrom.ToString("yyyyMMdd"), dtTo.ToString("yyyMMdd"), BeanFactory.Current.nodeStore.store_id, nodeCode.codeValue);
                });
                List<NodeHistory> pNodeHistory = await _o;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
                // A single vertical column (span count 1, orientation 1).
                var layoutManager = new StaggeredGridLayoutManager(1, 1);

                mRecyclerView.SetLayoutManager(layoutManager);

                // Each search builds a new adapter over the fetched list, replacing the previous
                // results.
                mListHistoryAdapter = new ListHistoryAdapter(pNodeHistory, this);

                mRecyclerView.SetAdapter(mListHistoryAdapter);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (mProgressbar != null) { mProgressbar.Visibility = ViewStates.Gone; }
        }

        /// <summary>
        /// Reads the fetched list by reference for both ItemCount and binding.
        /// </summary>
        public class ListHistoryAdapter : RecyclerView.Adapter
        {
            public event EventHandler<int> ItemClick;
            List<NodeHistory> mListHistory;

            private readonly ListHistory myListHistory;

            public ListHistoryAdapter(List<NodeHistory> items, ListHistory listHistory)
            {
                mListHistory = items;
                myListHistory = listHistory;
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.manager_history_list_item, parent, false);

                ListHisotryViewHolder vh = new ListHisotryViewHolder(itemView, OnClick);
                return vh;
            }

            /// <summary>
            /// Holders are reused, so all four text fields are set on every bind. fore_color must
            /// be a string Color.ParseColor accepts.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ListHisotryViewHolder vh = holder as ListHisotryViewHolder;

                vh.HistoryDateTime.Text = mListHistory[position].txnDTTM;
                vh.HistoryWork.Text = mListHistory[position].work;
                vh.HistoryName.Text = mListHistory[position].comment1;
                vh.HistoryProcess.Text = mListHistory[position].comment2;

                vh.HistoryDateTime.SetTextColor(Color.ParseColor(mListHistory[position].fore_color));
                vh.HistoryWork.SetTextColor(Color.ParseColor(mListHistory[position].fore_color));
                vh.HistoryName.SetTextColor(Color.ParseColor(mListHistory[position].fore_color));
                vh.HistoryProcess.SetTextColor(Color.ParseColor(mListHistory[position].fore_color));

                // The record is stored on the card's Tag and on the holder, so it can be recovered
                // from either.
                vh.cardView.Tag = mListHistory[position];
                vh.NodeItem = mListHistory[position];
            }

            public override int ItemCount { get { return mListHistory.Count; } }

            /// <summary>
            /// Raises ItemClick with the record as sender and its position as argument, only when
            /// there is a subscriber.
            /// </summary>
            void OnClick(int position)
            {
                if (ItemClick != null) ItemClick(mListHistory[position], position);
            }
        }

        /// <summary>
        /// Caches the four text views, the card and its layout once when the row is inflated.
        /// </summary>
        public class ListHisotryViewHolder : RecyclerView.ViewHolder
        {
            public TextView HistoryDateTime { get; private set; }
            public TextView HistoryWork { get; private set; }
            public TextView HistoryName { get; private set; }
            public TextView HistoryProcess { get; private set; }
            public CardView cardView { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public NodeHistory NodeItem { get; set; }

            public ListHisotryViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.lay_ListItem);

                HistoryDateTime = itemView.FindViewById<TextView>(Resource.Id.history_txtDateTime);
                HistoryWork = itemView.FindViewById<TextView>(Resource.Id.history_txtWork);
                HistoryName = itemView.FindViewById<TextView>(Resource.Id.history_txtName);
                HistoryProcess = itemView.FindViewById<TextView>(Resource.Id.history_txtProcess);
            }
        }
    }
}
