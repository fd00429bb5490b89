/*
 * Lets the user browse a gateway's recorded unit data over a date range, either as a list of
 * timestamped events or as a minimum/average/maximum line chart, and ask the server to e-mail the
 * same data. Choosing a gateway loads its units and turns each one into one or more selectable
 * value channels. Choosing a channel decides which of the two display modes applies and resets the
 * date and interval controls. The search button then checks the range, fetches rows on a worker
 * thread and redraws. The spinner handlers fill shared fields (gateway, channel, interval, period
 * unit) that every later step reads, so the selections must happen before a search or export.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Interfaces.Datasets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Android.Content;
using Const = PelteLin.Const;

namespace PelteLin.SubActivity.Store
{
    [Activity(Label = "ListHistoryData", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ListHistoryData : Activity
    {
        /// <summary>
        /// Shown while data loads. It is hidden by OnStop, by CboUnit_ItemSelected, and at the end
        /// of RefreshList and BtnDataSend_Click.
        /// </summary>
        public ProgressBar progressBar;
        /// <summary>
        /// Filled from the "store_id" intent extra in OnCreate.
        /// </summary>
        string mStoreID = string.Empty;
        string mStoreName = string.Empty;
        string mMacaddress = string.Empty;
        string mControllerName = string.Empty;
 
        Android.Views.View mCustomView;

        /// <summary>
        /// Aggregation granularity sent to the server as its enum name. It starts as DAY and is
        /// reassigned from the interval key by RefreshList (chart mode only), BtnDataSend_Click and
        /// RefreshDisplay, so in list mode a query uses whatever value was left by the last
        /// assignment.
        /// </summary>
        public Const.ePeriodUnit mPeriodUnit = Const.ePeriodUnit.DAY;

        /// <summary>
        /// Units of the current gateway as returned by the server, re-sorted by unit name and then
        /// unit id before they are converted into channels.
        /// </summary>
        List<NodeUnit> mListNodeGroupUnit = new List<NodeUnit>();
        /// <summary>
        /// Items of the unit spinner: one entry per displayable value channel, plus four aggregate
        /// entries at the front when the user is in setup mode.
        /// </summary>
        List<NodeAutoModeUnit> mListNodeUnitCondition = new List<NodeAutoModeUnit>();

        /// <summary>
        /// Aggregated rows (sequence, time division, min/avg/max, start/end values) that feed the
        /// chart mode.
        /// </summary>
        List<NodeHistoryData> mlstNodeHistoryData = new List<NodeHistoryData>();
        /// <summary>
        /// Event rows with a transaction timestamp that feed the list mode and its sort toggle.
        /// </summary>
        List<NodeHistory> mlstNodeHistory = new List<NodeHistory>();

        /// <summary>
        /// Current gateway, selected channel and selected interval code. Each is set by its spinner
        /// handler and read by search, export and display, so all three are null until the matching
        /// spinner has raised a selection.
        /// </summary>
        NodeGateway mNodeGateway;
        NodeAutoModeUnit mNodeEventUnit;
        NodeCode mNodeSumInterval;

        ListHistoryAdapter mListHistoryAdapter;

        /// <summary>
        /// Chart entry buffers reused across redraws. RefreshDisplay clears them before each chart
        /// rebuild, so they only ever hold the latest result.
        /// </summary>
        List<Entry> maxValues = new List<Entry>();
        List<Entry> avgValue = new List<Entry>();
        List<Entry> minValue = new List<Entry>();
        List<CandleEntry> candleValue = new List<CandleEntry>();
        List<ILineDataSet> dataSets = new List<ILineDataSet>();
        /// <summary>
        /// Line data of the last chart drawn. Its EntryCount is used to scroll the charts toward
        /// the newest points.
        /// </summary>
        LineData mData = new LineData();

        LinearLayout laySumInterval;
        LinearLayout layDataSend;
        LinearLayout layDisplayChart;
        Spinner cboGateway;
        Spinner cboUnit;
        Spinner cboSumInterval;

        LineChart lineChart;
        CandleStickChart candleStickChart;

        RecyclerView mRecyclerView;

        CheckBox chkAvg;
        CheckBox chkMax;
        CheckBox chkMin;

        ImageView mMenuLeft;
        ImageView mMenuRight;
        TextView mTxtTitle;

        TextView txtSumInterval;

        Button btnSearch;
        Button btnDataSend;
        Button dtpFrom;
        Button dtpTo;

        TextView btnSortMenu;

        /// <summary>
        /// Starts as newest-first. BtnSortMenu_Click flips it and RefreshDisplaySort applies it.
        /// </summary>
        private Const.eSortMethod eSortMethod = Const.eSortMethod.LatestDesc; // 정렬 방식 (최근)

        /// <summary>
        /// Rebuilt on every chart redraw. The three check boxes decide which of them go into
        /// dataSets.
        /// </summary>
        LineDataSet maxValueSet;
        LineDataSet minValueSet;
        LineDataSet avgValueSet;

        /// <summary>
        /// Looks up the header and button views, sets the title and binds click handlers. It then
        /// calls Init, which needs the date buttons already found because it writes their text. Any
        /// exception is logged instead of crashing the screen.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Create your application here
                SetContentView(Resource.Layout.list_history_data);

                progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
                mMenuLeft = FindViewById<ImageView>(Resource.Id.btn_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btn_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txt_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.btn_back);
                mMenuRight.SetBackgroundResource(Android.Resource.Color.White);
                mTxtTitle.Text = "데이터 이력 조회";

                btnSortMenu = FindViewById<TextView>(Resource.Id.btn_sort_menu);
                // The sort toggle stays hidden until a list-mode channel is selected, because it
                // only reorders event rows.
                btnSortMenu.Text = "이력 ↓";
                btnSortMenu.Click += BtnSortMenu_Click;
                btnSortMenu.Visibility = ViewStates.Gone;

                mMenuLeft.Click += BtnMenuLeft_Click; //왼쪽 메뉴는 항상 동작

                btnSearch = FindViewById<Button>(Resource.Id.btn_search);
                btnDataSend = FindViewById<Button>(Resource.Id.btn_data_send);
                dtpFrom = FindViewById<Button>(Resource.Id.btn_dtp_from);
                dtpTo = FindViewById<Button>(Resource.Id.btn_dtp_to);

                btnSearch.Click += BtnSearch_Click;
                btnDataSend.Click += BtnDataSend_Click;

                // Read from the launching intent's extras, so the screen expects to be started
                // with a "store_id" string.
                mStoreID = Intent.Extras.GetString("store_id");

                Init();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Flips between newest-first and oldest-first. Any value other than LatestDesc, None
        /// included, switches to LatestDesc.
        /// </summary>
        private void BtnSortMenu_Click(object sender, EventArgs e)
        {
            try
            {
                if (eSortMethod == Const.eSortMethod.LatestDesc)
                {
                    eSortMethod = Const.eSortMethod.LatestAsc;
                }
                else
                {
                    eSortMethod = Const.eSortMethod.LatestDesc;
                }
                RefreshDisplaySort();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Reorders the event rows already loaded and relabels the toggle, without querying the
        /// server. None is treated as oldest-first, the same as LatestAsc.
        /// </summary>
        private async System.Threading.Tasks.Task RefreshDisplaySort()
        {
            try
            {
                switch (eSortMethod)
                {
                    case Const.eSortMethod.None:
                    case Const.eSortMethod.LatestAsc:
                        btnSortMenu.Text = "이력 ↑";
                        // OrderBy builds a new list and leaves mlstNodeHistory untouched, so every
                        // toggle sorts again from the loaded rows. For rows stamped 10:00, 09:00
                        // and 11:00, ascending gives 09:00, 10:00, 11:00. Rows with equal stamps
                        // keep their loaded order because LINQ ordering is stable.
                        mListHistoryAdapter.mListHistory = mlstNodeHistory.OrderBy(i => i.txnDTTM).ToList();
                        break;
                    case Const.eSortMethod.LatestDesc:
                        btnSortMenu.Text = "이력 ↓";
                        mListHistoryAdapter.mListHistory = mlstNodeHistory.OrderByDescending(i => i.txnDTTM).ToList();
                        break;
                }
                // The adapter's list reference was replaced, so the view must be told to rebind
                // every row.
                mListHistoryAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Sets the default date range and binds the charts, layouts, spinners and check boxes. It
        /// then fills the gateway and interval spinners, which start the chain of selection
        /// handlers that prepares the screen.
        /// </summary>
        void Init()
        {
            try
            {
                if (progressBar != null)
                {
                    // The bar shown here stays visible until CboUnit_ItemSelected hides it, so it
                    // covers the whole time from opening the screen until a channel is chosen.
                    progressBar.Visibility = ViewStates.Visible;
                }
                // The default range runs from seven days ago to today. The yyyy-MM-dd text is
                // later parsed back with FuncDateTime.getDateTime wherever a date is needed, so
                // the buttons' text is the only store of the chosen dates.
                dtpFrom.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
                dtpTo.Text = DateTime.Now.AddDays(0).ToString("yyyy-MM-dd");

                lineChart = FindViewById<LineChart>(Resource.Id.line_chart);
                candleStickChart = FindViewById<CandleStickChart>(Resource.Id.candle_chart);
                // Only the line chart is used by default. RefreshDisplay builds candle data only
                // while this chart is visible.
                candleStickChart.Visibility = ViewStates.Gone;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.list_view);

                laySumInterval = FindViewById<LinearLayout>(Resource.Id.lay_sum_interval);
                layDataSend = FindViewById<LinearLayout>(Resource.Id.lay_data_send);
                layDisplayChart = FindViewById<LinearLayout>(Resource.Id.lay_display_chart);

                cboGateway = FindViewById<Spinner>(Resource.Id.cbo_gateway);
                // The handler is attached before the spinner is filled, so a selection made while
                // filling or restoring reaches CboGateway_ItemSelected and loads that gateway's
                // units.
                cboGateway.ItemSelected += CboGateway_ItemSelected;
                // The returned gateways carry their spinner positions, which lets the last used
                // gateway be restored below.
                var listNodeGateway = FuncControl.SpinnerGatewayList(ref cboGateway, this, false, "");

                cboUnit = FindViewById<Spinner>(Resource.Id.cbo_unit);
                cboUnit.ItemSelected += CboUnit_ItemSelected;

                cboSumInterval = FindViewById<Spinner>(Resource.Id.cbo_sum_interval);
                txtSumInterval = FindViewById<TextView>(Resource.Id.txt_sum_interval);
                cboSumInterval.ItemSelected += CboSumInterval_ItemSelected;
                // Each code's key is the interval in minutes. Index 3 is the 1440 (24-hour) entry,
                // which other handlers select with SetSelection(3).
                List<NodeCode> listCode = new List<NodeCode>();
                listCode.Add(new NodeCode("10", "10", "10분"));
                listCode.Add(new NodeCode("30", "30", "30분"));
                listCode.Add(new NodeCode("60", "60", "1시간"));
                listCode.Add(new NodeCode("1440", "1440", "24시간"));
                FuncControl.Spinner<NodeCode>.ListValue(listCode, ref cboSumInterval, this, Const.eAlignH.Left, 3);

                chkAvg = FindViewById<CheckBox>(Resource.Id.chk_avg);
                chkMax = FindViewById<CheckBox>(Resource.Id.chk_max);
                chkMin = FindViewById<CheckBox>(Resource.Id.chk_min);

                chkAvg.CheckedChange += ChkAvg_CheckedChange;
                chkMax.CheckedChange += ChkMax_CheckedChange;
                chkMin.CheckedChange += ChkMin_CheckedChange;

                // The MAC address is saved by CboGateway_ItemSelected on every gateway choice. If
                // no listed gateway matches it, the spinner keeps its default selection.
                var macAddress = FuncSystem.getPreferencesString(this, Const.eSaveKey.list_mac_address.ToString());
                var nodeGateway = listNodeGateway.Find(n => n.mac_address == macAddress);
                if (nodeGateway != null)
                {
                    cboGateway.SetSelection(nodeGateway.position);
                }
                dtpFrom.Click += MDtpFrom_Click;
                dtpTo.Click += MDtpTo_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary>
        /// Exports the current query by e-mail. It asks for an address, checks connectivity and the
        /// allowed span for the chosen interval, then calls one of two server methods depending on
        /// the channel's display mode and shows the server's answer in an alert.
        /// </summary>
        private async void BtnDataSend_Click(object sender, EventArgs e)
        {
            try
            {
                // The prompt is prefilled with the signed-in user's e-mail so it can simply be
                // confirmed.
                var pEMail = await FuncWidgets.AlertStringAsync(this, "데이터 내보내기", "ex) sample@sample.com", "데이터를 전달할 이메일 주소를 입력하세요.", BeanFactory.User.UserAuth.Email, Android.Text.InputTypes.TextVariationEmailAddress);
                string email = pEMail;
                if (email == string.Empty || email.IndexOf('@') < 1)
                {
                    return;
                }
                // Without an internet connection the export ends quietly, with no message.
                NetworkAccess state = FuncNetwork.isNetworkState(this);
                if (state != NetworkAccess.Internet)
                {
                    return;
                }
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                }
                var macAddress = ((NodeGateway)cboGateway.SelectedItem).mac_address;
                DateTime dtFrom = FuncDateTime.getDateTime(dtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(dtpTo.Text);
                var nodeEventUnit = (NodeAutoModeUnit)cboUnit.SelectedItem;
                // The interval comes from the field set by CboSumInterval_ItemSelected, not
                // straight from the spinner.
                var eSumInterval = mNodeSumInterval.Key;

                // Unlike RefreshList, which moves the From date, export refuses an oversized range
                // and returns with a toast. With the 30-minute interval, To on day 20 and From on
                // day 5: To minus 14 is day 6, which is later than day 5, so the export is
                // refused. From on day 6 is equal, not later, so a span of exactly 14 days passes.
                switch (eSumInterval)
                {
                    case "10":
                        mPeriodUnit = Const.ePeriodUnit.MIN10;
                        if (dtTo.AddDays(-7) > dtFrom)
                        {
                            FuncLog.ToastShort(this, "최대 7일까지 조회 가능");
                            return;
                        }
                        break;
                    case "30":
                        mPeriodUnit = Const.ePeriodUnit.MIN30;
                        if (dtTo.AddDays(-14) > dtFrom)
                        {
                            FuncLog.ToastShort(this, "최대 14일까지 조회 가능");
                            return;
                        }
                        break;
                    case "60":
                        mPeriodUnit = Const.ePeriodUnit.HOUR;
                        if (dtTo.AddDays(-31) > dtFrom)
                        {
                            FuncLog.ToastShort(this, "최대 31일까지 조회 가능");
                            return;
                        }
                        break;
                    case "1440":
                        mPeriodUnit = Const.ePeriodUnit.DAY;
                        if (dtTo.AddDays(-365) > dtFrom)
                        {
                            FuncLog.ToastShort(this, "최대 1년까지 조회 가능");
                            return;
                        }
                        break;
                }

                // Unit-type codes that put a channel into event-list mode: everything in the
                // ACTION group plus a fixed set of input, virtual and wind-direction types. The
                // same filter and mode test appear in CboUnit_ItemSelected, RefreshList and
                // RefreshDisplay, and all copies must agree or the layout, query and display would
                // choose different modes.
                var listCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() && (i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString() || i.codeValue == "DI_W06" || i.codeValue == "DI_D04" || i.codeValue == "V_485" || i.codeValue == "V_485_SAVE" || i.codeValue == "V_485_LEN2" || i.codeValue == "V_485_2" || i.codeValue == "V_485_2_SAVE" || i.codeValue == "SENSOR" || i.codeValue == "WIND_DIRECTION" || i.codeValue == "PR_3000_FXJT_N01" || i.codeValue == "TX_R4_16")).ToList();
                var listCode1 = listCode.Where(a => a.codeValue == mNodeEventUnit.unitType).ToList();
                // List mode applies to the aggregate ALL/INOUT/IN/OUT entries, to SM_BCT with
                // actionRegAddr1 equal to 1, and to any channel whose unit type is in the filtered
                // codes. Everything else is chart mode.
                if (mNodeEventUnit.eUnitType == Const.eUnitType.ALL || mNodeEventUnit.eUnitType == Const.eUnitType.INOUT ||
                    mNodeEventUnit.eUnitType == Const.eUnitType.IN || mNodeEventUnit.eUnitType == Const.eUnitType.OUT ||
                    (mNodeEventUnit.eUnitType == Const.eUnitType.SM_BCT && mNodeEventUnit.actionRegAddr1 == 1) || listCode1.Count > 0)
                {
                    // The blocking server call runs on the thread pool so the UI stays responsive.
                    // Awaiting it resumes on the UI thread, where the alerts can be shown.
                    Task<Const.Result> task = Task.Run(() =>
                    {
                        var res = DMLStore.SendListHistoryData2(
                            macAddress,
                            dtFrom.ToString("yyyyMMdd"),
                            dtTo.ToString("yyyMMdd"),
                            mPeriodUnit.ToString(),
                            nodeEventUnit.actionNum.ToString(),
                            nodeEventUnit.valueIndex.ToString(),
                            nodeEventUnit.valueType.ToString(),
                            email
                            );
                        return res;
                    });
                    var response = await task;
                    // A successful result shows a fixed success message. Otherwise the server's
                    // own message is shown.
                    if (response.result)
                    {
                        FuncLog.Alert(this, "데이터를 보내는데 성공하였습니다.");
                    }
                    else
                    {
                        FuncLog.Alert(this, response.message);
                    }
                }
                else
                {
                    // The chart-mode export also sends the gateway's controller name and the
                    // channel's display name, such as a unit name with a quantity suffix added by
                    // CboGateway_ItemSelected.
                    if (progressBar != null)
                    {
                        progressBar.Visibility = ViewStates.Visible;
                    }
                    Task<Const.Result> task = Task.Run(() =>
                    {
                        var res = DMLStore.SendListHistoryData(
                            mNodeGateway.controllerName,
                            mNodeEventUnit.unitName,
                            macAddress,
                            dtFrom.ToString("yyyyMMdd"),
                            dtTo.ToString("yyyMMdd"),
                            mPeriodUnit.ToString(),
                            nodeEventUnit.actionNum.ToString(),
                            nodeEventUnit.valueIndex.ToString(),
                            nodeEventUnit.valueType.ToString(),
                            email
                            );
                        return res;
                    });
                    var response = await task;
                    if (response.result)
                    {
                        FuncLog.Alert(this, "데이터를 보내는데 성공하였습니다.");
                    }
                    else
                    {
                        FuncLog.Alert(this, response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Runs after either branch or after a logged exception, so a completed or failed
            // request hides the bar.
            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each check box toggles one chart series and triggers a redraw from the data already
        /// loaded.
        /// </summary>
        private void ChkMin_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // At least one series must stay shown, so unchecking the last one checks average
            // again. That assignment raises ChkAvg_CheckedChange, which redraws as well, so the
            // chart can be rebuilt twice for one tap.
            if (!chkMin.Checked && !chkAvg.Checked && !chkMax.Checked)
            {
                chkAvg.Checked = true;
            }
            RefreshDisplay();
        }
        private void ChkMax_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!chkMax.Checked && !chkMin.Checked && !chkAvg.Checked)
            {
                chkAvg.Checked = true;
            }
            RefreshDisplay();
        }
        private void ChkAvg_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Unchecking average while minimum and maximum are both off re-checks it at once, so
            // average cannot be the last series removed.
            if (!chkAvg.Checked && !chkMin.Checked && !chkMax.Checked)
            {
                chkAvg.Checked = true;
            }
            RefreshDisplay();
        }
        /// <summary>
        /// Stores the chosen interval code for RefreshList, export, RefreshDisplay and OnDateSetTo.
        /// It is also called directly with a null event argument, so it must not use e.
        /// </summary>
        private void CboSumInterval_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The sender is cast to a spinner; the direct call from CboUnit_ItemSelected
                // passes cboSumInterval itself.
                mNodeSumInterval = (NodeCode)((Spinner)sender).SelectedItem;
                switch (mNodeSumInterval.Key)
                {
                    case "10":
                    case "30":
                    case "60":
                        break;
                    // Only the 24-hour interval writes a hint (up to one year, no same-day query).
                    // Other keys leave the hint text as it was.
                    case "1440":
                        txtSumInterval.Text = "최대 1년까지 조회 가능. 당일 조회 불가";
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Gives a short 30 ms vibration as feedback, then runs the query with the current
        /// selections.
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
        /// Runs when a channel is chosen. It records the channel, pulls the From date inside the
        /// span allowed for aggregate entries, and switches the layout between list mode and chart
        /// mode. The interval is always reset to 24 hours.
        /// </summary>
        private void CboUnit_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeEventUnit = (NodeAutoModeUnit)((Spinner)sender).SelectedItem;

                // Dates come back from the button text written by Init or the date pickers.
                DateTime dtFrom = FuncDateTime.getDateTime(dtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(dtpTo.Text);
                var listCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() && (i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString() || i.codeValue == "DI_W06" || i.codeValue == "DI_D04" || i.codeValue == "V_485" || i.codeValue == "V_485_SAVE" || i.codeValue == "V_485_LEN2" || i.codeValue == "V_485_2" || i.codeValue == "V_485_2_SAVE" || i.codeValue == "SENSOR" || i.codeValue == "WIND_DIRECTION" || i.codeValue == "PR_3000_FXJT_N01" || i.codeValue == "TX_R4_16")).ToList();

                List<NodeCode> unitTypeCodes = new List<NodeCode>();
                // For aggregate entries, From is moved silently (no toast) so the span fits: 3
                // days for ALL, 7 for INOUT, 10 for IN and OUT. With To on day 20 and From on day
                // 10 for ALL, To minus 3 is day 17, which is later than day 10, so From becomes
                // day 17.
                if (mNodeEventUnit.eUnitType == Const.eUnitType.ALL)
                {
                    if (dtTo.AddDays(-3) > dtFrom)
                    {
                        dtpFrom.Text = dtTo.AddDays(-3).ToString("yyyy-MM-dd");
                    }
                }
                else if (mNodeEventUnit.eUnitType == Const.eUnitType.INOUT)
                {
                    if (dtTo.AddDays(-7) > dtFrom)
                    {
                        dtpFrom.Text = dtTo.AddDays(-7).ToString("yyyy-MM-dd");
                    }
                }
                else if (mNodeEventUnit.eUnitType == Const.eUnitType.IN)
                {
                    if (dtTo.AddDays(-10) > dtFrom)
                    {
                        dtpFrom.Text = dtTo.AddDays(-10).ToString("yyyy-MM-dd");
                    }
                }
                else if (mNodeEventUnit.eUnitType == Const.eUnitType.OUT)
                {
                    if (dtTo.AddDays(-10) > dtFrom)
                    {
                        dtpFrom.Text = dtTo.AddDays(-10).ToString("yyyy-MM-dd");
                    }
                }
                unitTypeCodes = listCode.Where(n => n.codeValue == mNodeEventUnit.unitType).ToList();

                // List mode shows the sort toggle and export row, hides the interval and chart
                // areas, and keeps the list invisible until a search fills it.
                if (mNodeEventUnit.eUnitType == Const.eUnitType.ALL || mNodeEventUnit.eUnitType == Const.eUnitType.INOUT ||
                    mNodeEventUnit.eUnitType == Const.eUnitType.IN || mNodeEventUnit.eUnitType == Const.eUnitType.OUT ||
                    (mNodeEventUnit.eUnitType == Const.eUnitType.SM_BCT && mNodeEventUnit.actionRegAddr1 == 1) || unitTypeCodes.Count > 0)
                {
                    btnSortMenu.Visibility = ViewStates.Visible;
                    laySumInterval.Visibility = ViewStates.Gone;
                    layDataSend.Visibility = ViewStates.Visible;
                    layDisplayChart.Visibility = ViewStates.Gone;
                    mRecyclerView.Visibility = ViewStates.Invisible;
                    // The interval is forced to the 24-hour entry even though it is hidden in this
                    // mode.
                    cboSumInterval.SetSelection(3);
                }
                else
                {
                    // Chart mode shows the interval and export rows and hides the list. The chart
                    // stays invisible until RefreshDisplay has data to draw.
                    btnSortMenu.Visibility = ViewStates.Gone;
                    laySumInterval.Visibility = ViewStates.Visible;
                    layDataSend.Visibility = ViewStates.Visible;
                    layDisplayChart.Visibility = ViewStates.Invisible;
                    lineChart.Visibility = ViewStates.Invisible;
                    mRecyclerView.Visibility = ViewStates.Gone;
                    if (cboSumInterval.Adapter.Count >= 3)
                    {
                        // Selecting the position that is already selected does not raise
                        // ItemSelected, so when the 24-hour entry (id 3) is already chosen the
                        // handler is called directly to refresh the stored code and hint.
                        if (cboSumInterval.SelectedItemId == 3)
                        {
                            CboSumInterval_ItemSelected(cboSumInterval, null);
                        }
                        else
                        {
                            cboSumInterval.SetSelection(3);
                        }
                    }
                }
                if (progressBar != null)
                {
                    // Ends the loading state that Init started.
                    progressBar.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Runs when a gateway is chosen. It remembers the gateway and checks that the server is
        /// reachable. It then loads the gateway's units and converts each into the value channels
        /// the unit spinner offers, and finally fills that spinner, which raises
        /// CboUnit_ItemSelected.
        /// </summary>
        private async void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            // Persisted so that Init can reselect this gateway the next time the screen opens.
            FuncSystem.setPreferences(this, Const.eSaveKey.list_mac_address.ToString(), mNodeGateway.mac_address);

            // Probes the server with a time request. On failure the handler alerts and returns,
            // leaving the unit spinner with the items of the previously loaded gateway.
            bool isConnected = await FuncNetwork.isGetDateTimeAsync();
            {
                if (!isConnected)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                    return;
                }
            }
            List<NodeUnit> list;

            {
                // Only the MAC address is given; the other filters are passed as empty strings.
                list = await DMLGroup.GetViewListUnitAsync("", mNodeGateway.mac_address, "", "");
                mListNodeGroupUnit = list;
            }
            mListNodeUnitCondition.Clear();
            // Sorting by name and then id makes units with equal names appear in a stable order in
            // the spinner.
            mListNodeGroupUnit = mListNodeGroupUnit.OrderBy(i => i.unit_name).ThenBy(i => i.unit_id).ToList();
            foreach (var node in mListNodeGroupUnit)
            {
                // Each unit becomes a channel with the gateway MAC, unit data and no condition or
                // action type. The switch below then sets a display suffix, a condition type and
                // the value type sent to the server as a query parameter.
                var nUnit = new NodeAutoModeUnit(node.mac_address, node.unit_name, node.unit_type, Const.eScheduleConditionType.None, Const.eScheduleActionType.None, node.iUnit_id, node.function, node.req_start_address, node.req_length, node.nodePurpose, node.io_toggle_time, node.unit_correction_value, node);
                // Unit types with no case become null and are skipped. Devices that report several
                // quantities are split by req_start_address. An address without a case keeps the
                // plain unit name and whatever value type the constructor gave, and the channel is
                // still added.
                switch (node.eUnitType)
                {
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        // The sensor's purpose code is parsed into the environment-sensor enum to
                        // decide which quantity it measures.
                        var eSensorType = node.nodePurpose.codeValue.ParseEnum<Const.eEnvironmentSensor>();
                        switch (eSensorType)
                        {
                            case Const.eEnvironmentSensor.TEMPERATURE:
                                nUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            // A temperature-humidity sensor yields two channels. The humidity
                            // channel is added here, inside the switch, so it comes before the
                            // temperature channel, which is added after the switch.
                            case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                nUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TP;

                                var hu = new NodeAutoModeUnit(node.mac_address, String.Format("{0}(습도)", node.unit_name), node.unit_type, Const.eScheduleConditionType.Humidity, Const.eScheduleActionType.None, node.unit_id.ToInt(), node.function, node.req_start_address, node.req_length, node.nodePurpose, node.io_toggle_time, node.unit_correction_value, node);
                                hu.valueType = Const.eValueType.HM;
                                mListNodeUnitCondition.Add(hu);
                                break;
                            case Const.eEnvironmentSensor.ILLUMINATION:
                                nUnit.unitName = String.Format("{0}(조도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                nUnit.valueType = Const.eValueType.LX;
                                break;
                            case Const.eEnvironmentSensor.WATERLEVEL:
                                nUnit.unitName = String.Format("{0}(수위센서)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.WaterLevel;
                                nUnit.valueType = Const.eValueType.WL;
                                // Water-level readings are two-state, so labels for states 0 and 1
                                // are attached.
                                nUnit.StateList(new string[] { "미감지", "감지" });
                                break;
                        }
                        break;
                    case Const.eUnitType.KD5870B:
                    case Const.eUnitType.RS_CO2_N01_2:
                    case Const.eUnitType.SM7870B:
                        nUnit.unitName = String.Format("{0}(CO2)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.CO;
                        break;
                    case Const.eUnitType.JF_PRESSURE:
                        nUnit.unitName = String.Format("{0}(압력)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.PR;
                        break;
                    case Const.eUnitType.PYR20:
                    case Const.eUnitType.ZTS_300AL_RA_N01:
                        nUnit.unitName = String.Format("{0}(일사량)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.SR;
                        break;
                    case Const.eUnitType.ALS20:
                        nUnit.unitName = String.Format("{0}(조도)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.LX;
                        break;
                    case Const.eUnitType.ICTS_TEMP:
                        nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.TP;
                        break;
                    case Const.eUnitType.ENV_TEMP_HUMI:
                        // For this type, address 1 is temperature and address 2 is humidity. Any
                        // other address keeps the plain unit name.
                        switch (node.req_start_address)
                        {
                            case 1:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                        }
                        break;
                    // The condition type is set before the address switch, so every address of
                    // this soil sensor gets Unit485, including unlisted ones. Addresses 0 to 4 map
                    // to temperature, moisture, EC, salinity and TDS.
                    case Const.eUnitType.EC10_SOIL_C:
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(수분)", node.unit_name);
                                nUnit.valueType = Const.eValueType.MO;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(EC)", node.unit_name);
                                nUnit.valueType = Const.eValueType.EC;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(염도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.SA;
                                break;
                            case 4:
                                nUnit.unitName = String.Format("{0}(TDS)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TD;
                                break;
                        }
                        break;
                    // Addresses 0 to 3 map to moisture, temperature, EC and pH. Note that the
                    // order differs from the soil sensor above.
                    case Const.eUnitType.ECTHNKPH_N01_TR_2:
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(수분)", node.unit_name);
                                nUnit.valueType = Const.eValueType.MO;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(EC)", node.unit_name);
                                nUnit.valueType = Const.eValueType.EC;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(pH)", node.unit_name);
                                nUnit.valueType = Const.eValueType.PH;
                                break;
                        }
                        break;
                    // Address 0 is pH and 1 is EC. This type also sets the chart precision to 2
                    // decimals in RefreshDisplay.
                    case Const.eUnitType.pE_200A:
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(pH)", node.unit_name);
                                nUnit.valueType = Const.eValueType.PH;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(EC)", node.unit_name);
                                nUnit.valueType = Const.eValueType.EC;
                                break;
                        }
                        break;
                    // Addresses 1 to 3 are EC, pH and temperature. Address 0 has no case and keeps
                    // the plain name.
                    case Const.eUnitType.PE_300:
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        switch (node.req_start_address)
                        {
                            case 1:
                                nUnit.unitName = String.Format("{0}(EC)", node.unit_name);
                                nUnit.valueType = Const.eValueType.EC;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(pH)", node.unit_name);
                                nUnit.valueType = Const.eValueType.PH;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                        }
                        break;
                    // Two device types share one mapping: address 0 temperature, address 1
                    // humidity.
                    case Const.eUnitType.AUTONICS_THD:
                    case Const.eUnitType.CNT_TM100:
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                        }
                        break;
                    case Const.eUnitType.ZL_7850R:
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                        }
                        break;
                    // The reverse order from the devices above: address 0 is humidity and address
                    // 1 is temperature.
                    case Const.eUnitType.FTM01:
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                        }
                        break;
                    // Addresses 0 to 3 are temperature channels and 4 to 7 humidity channels. For
                    // example, address 5 becomes a humidity channel.
                    case Const.eUnitType.CNT_TMC100:
                        switch (node.req_start_address)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                        }
                        break;
                    // Address 1 is a two-state power-failure value whose state labels come from
                    // the unit's own off/on descriptions. Addresses 2 and 3 are temperature and
                    // current.
                    case Const.eUnitType.SM_BCT:
                        switch (node.req_start_address)
                        {
                            case 1:
                                nUnit.unitName = String.Format("{0}(정전)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.BO;
                                nUnit.StateList(new string[] { node.stateOffDesc, node.stateOnDesc });
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(전류)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.CU;
                                break;
                        }
                        break;
                    // Addresses 1 to 3 are 4-20 mA, DC current and DC voltage readings.
                    case Const.eUnitType.SM_420:
                        switch (node.req_start_address)
                        {
                            case 1:
                                nUnit.unitName = String.Format("{0}(4~20mA)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.D4;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(DC전류)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.DC;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(DC전압)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.DV;
                                break;
                        }
                        break;
                    case Const.eUnitType.CONOTEC_TEMP:
                    case Const.eUnitType.FOX_2001FR:
                        nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.TP;
                        break;
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.FOX_8300R1:
                        // Three device types read humidity at address 72 and temperature at
                        // address 84.
                        switch (node.req_start_address)
                        {
                            case 72:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                            case 84:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                        }
                        break;
                    case Const.eUnitType.DSFOX_XR10:
                        switch (node.req_start_address)
                        {
                            case 100:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                        }
                        break;
                    // This device adds illuminance at 76 and CO2 at 90 to the humidity and
                    // temperature addresses used above.
                    case Const.eUnitType.FS_600R:
                        switch (node.req_start_address)
                        {
                            case 72:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                            case 84:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 76:
                                nUnit.unitName = String.Format("{0}(조도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.LX;
                                break;
                            case 90:
                                nUnit.unitName = String.Format("{0}(CO2)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.CO;
                                break;
                        }
                        break;
                    // Addresses 7 to 9 are CO2, temperature and humidity.
                    case Const.eUnitType.GTX32C:
                        switch (node.req_start_address)
                        {
                            case 7:
                                nUnit.unitName = String.Format("{0}(CO2)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.CO;
                                break;
                            case 8:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 9:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                        }
                        break;
                    case Const.eUnitType.P5507:
                        nUnit.unitName = String.Format("{0}(조도)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.LX;
                        break;
                    // The register address is copied into valueIndex, which RefreshList and export
                    // send to the server, so the two gas channels of one device can be told apart.
                    case Const.eUnitType.IS_TM_485_NH_200:
                        nUnit.valueIndex = node.req_start_address;
                        switch (node.req_start_address)
                        {
                            case 2:
                                nUnit.unitName = String.Format("{0}(암모니아)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.NH;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(황화수소)", node.unit_name);
                                nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                nUnit.valueType = Const.eValueType.HS;
                                break;
                        }
                        break;
                    // Addresses 0 to 4 are temperature, humidity, illuminance, ultrafine dust and
                    // fine dust.
                    case Const.eUnitType.ENVIRONMENTAL_MON:
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        switch (node.req_start_address)
                        {
                            case 0:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(조도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.LX;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(초미세먼지)", node.unit_name);
                                nUnit.valueType = Const.eValueType.UD;
                                break;
                            case 4:
                                nUnit.unitName = String.Format("{0}(미세먼지)", node.unit_name);
                                nUnit.valueType = Const.eValueType.FD;
                                break;
                        }
                        break;
                    case Const.eUnitType.CWT_SAQ:
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        // These addresses are matched only to leave the name unchanged. The
                        // channel is still added with the condition type set above.
                        switch (node.req_start_address)
                        {
                            case 6:
                            case 7:
                            case 9:
                            case 10:
                            case 11:
                                break;
                            case 0:
                                nUnit.unitName = String.Format("{0}(초미세먼지)", node.unit_name);
                                nUnit.valueType = Const.eValueType.UD;
                                break;
                            case 1:
                                nUnit.unitName = String.Format("{0}(미세먼지)", node.unit_name);
                                nUnit.valueType = Const.eValueType.FD;
                                break;
                            case 2:
                                nUnit.unitName = String.Format("{0}(습도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.HM;
                                break;
                            case 3:
                                nUnit.unitName = String.Format("{0}(온도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.TP;
                                break;
                            case 4:
                                nUnit.unitName = String.Format("{0}(압력)", node.unit_name);
                                nUnit.valueType = Const.eValueType.PR;
                                break;
                            case 5:
                                nUnit.unitName = String.Format("{0}(조도)", node.unit_name);
                                nUnit.valueType = Const.eValueType.LX;
                                break;
                            case 8:
                                nUnit.unitName = String.Format("{0}(CO2)", node.unit_name);
                                nUnit.valueType = Const.eValueType.CO;
                                break;
                            case 12:
                                nUnit.unitName = String.Format("{0}(황화수소)", node.unit_name);
                                nUnit.valueType = Const.eValueType.HS;
                                break;
                            case 18:
                                nUnit.unitName = String.Format("{0}(암모니아)", node.unit_name);
                                nUnit.valueType = Const.eValueType.NH;
                                break;
                        }
                        break;
                    case Const.eUnitType.WIND_DIRECTION:
                    case Const.eUnitType.TX_R4_16:
                    case Const.eUnitType.PR_3000_FXJT_N01:
                        nUnit.unitName = String.Format("{0}(풍향)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.WD;
                        break;
                    case Const.eUnitType.WIND_SPEED:
                    case Const.eUnitType.FX_R4:
                    case Const.eUnitType.PR_3000_FSJT_N01:
                        nUnit.unitName = String.Format("{0}(풍속)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.WS;
                        break;
                    case Const.eUnitType.SENSOR:
                        nUnit.unitName = String.Format("{0}(IO)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.DI;
                        break;
                    // As with the gas sensor above, valueIndex carries the register address so
                    // that each digital input of a multi-input device is queried separately.
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                        nUnit.unitName = String.Format("{0}(IO)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.DI;
                        nUnit.valueIndex = node.req_start_address;
                        break;
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.PC_CONTROL:
                        // Relay outputs are offered only in setup mode. Otherwise the channel is
                        // dropped.
                        if (BeanFactory.User.Setup)
                        {
                            nUnit.unitName = String.Format("{0}", node.unit_name);
                            nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            nUnit.valueType = Const.eValueType.DO;
                        }
                        else
                        {
                            nUnit = null;
                        }
                        break;
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        // Motor outputs follow the same setup-only rule as relays.
                        if (BeanFactory.User.Setup)
                        {
                            nUnit.unitName = String.Format("{0}", node.unit_name);
                            nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            nUnit.valueType = Const.eValueType.SM;

                        }
                        else
                        {
                            nUnit = null;
                        }
                        break;
                    case Const.eUnitType.V_485:
                    case Const.eUnitType.V_485_SAVE:
                    case Const.eUnitType.V_485_LEN2:
                    case Const.eUnitType.V_485_2:
                    case Const.eUnitType.V_485_SAVE_2:
                        nUnit.unitName = String.Format("{0}(가상485)", node.unit_name);
                        nUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                        nUnit.valueType = Const.eValueType.VS;
                        break;
                    default:
                        // Unit types without a case are not offered as channels.
                        nUnit = null;
                        break;
                }
                if (nUnit != null)
                {
                    mListNodeUnitCondition.Add(nUnit);
                }
            }
            // In setup mode, four aggregate entries are put in front. Each Insert(0) pushes the
            // earlier ones down, so the final order is ALL, INOUT, IN, OUT, followed by the units.
            if (BeanFactory.User.Setup)
            {
                var nUnitAll = new NodeAutoModeUnit();
                nUnitAll.mac = mNodeGateway.mac_address;
                nUnitAll.unitName = String.Format("{0}", "전체(출력)");
                nUnitAll.eConditionType = Const.eScheduleConditionType.Unit485;
                nUnitAll.unitType = Const.eUnitType.OUT.ToString();
                nUnitAll.eUnitType = Const.eUnitType.OUT;
                nUnitAll.valueType = Const.eValueType.OUT;
                mListNodeUnitCondition.Insert(0, nUnitAll);

                var nUnitIn = new NodeAutoModeUnit();
                nUnitIn.mac = mNodeGateway.mac_address;
                nUnitIn.unitName = String.Format("{0}", "전체(입력)");
                nUnitIn.eConditionType = Const.eScheduleConditionType.Unit485;
                nUnitIn.unitType = Const.eUnitType.IN.ToString();
                nUnitIn.eUnitType = Const.eUnitType.IN;
                nUnitIn.valueType = Const.eValueType.IN;
                mListNodeUnitCondition.Insert(0, nUnitIn);

                var nUnitInOut = new NodeAutoModeUnit();
                nUnitInOut.mac = mNodeGateway.mac_address;
                nUnitInOut.unitName = String.Format("{0}", "전체(입출력)");
                nUnitInOut.eConditionType = Const.eScheduleConditionType.Unit485;
                nUnitInOut.unitType = Const.eUnitType.INOUT.ToString();
                nUnitInOut.eUnitType = Const.eUnitType.INOUT;
                nUnitInOut.valueType = Const.eValueType.INOUT;
                mListNodeUnitCondition.Insert(0, nUnitInOut);

                var nUnitAllIO = new NodeAutoModeUnit();
                nUnitAllIO.mac = mNodeGateway.mac_address;
                nUnitAllIO.unitName = String.Format("{0}", "전체");
                nUnitAllIO.eConditionType = Const.eScheduleConditionType.Unit485;
                nUnitAllIO.unitType = Const.eUnitType.ALL.ToString();
                nUnitAllIO.eUnitType = Const.eUnitType.ALL;
                nUnitAllIO.valueType = Const.eValueType.ALL;
                mListNodeUnitCondition.Insert(0, nUnitAllIO);
            }
            // Filling the spinner raises CboUnit_ItemSelected for the initially selected channel.
            FuncControl.Spinner<NodeAutoModeUnit>.ListValue(mListNodeUnitCondition, ref cboUnit, this, Const.eAlignH.Left);
            if (BeanFactory.User.Setup && cboUnit.Adapter.Count >= 4)
            {
                // Index 3 is the OUT ("all outputs") entry because of the insertion order above,
                // so setup users start on it.
                cboUnit.SetSelection(3);
            }
        }
        /// <summary>
        /// Opens a date picker on the From date. The month is reduced by one because Android's date
        /// picker counts months from zero.
        /// </summary>
        private void MDtpFrom_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                var nodeDate = FuncDateTime.getDateTime(btn.Text);
                DatePickerDialog pickerDialog = new DatePickerDialog(this, OnDateSetFrom, nodeDate.Year, nodeDate.Month - 1, nodeDate.Day);
                pickerDialog.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Same as the From picker, but the result goes through OnDateSetTo's same-day rule.
        /// </summary>
        private void MDtpTo_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                var nodeDate = FuncDateTime.getDateTime(btn.Text);
                DatePickerDialog pickerDialog = new DatePickerDialog(this, OnDateSetTo, nodeDate.Year, nodeDate.Month - 1, nodeDate.Day);
                pickerDialog.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Writes the picked date in the yyyy-MM-dd form that the other methods parse.
        /// </summary>
        void OnDateSetFrom(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            dtpFrom.Text = e.Date.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// In chart mode with the 24-hour interval, today cannot be the end date, so picking today
        /// sets To to yesterday with a toast. The dates are compared as yyyyMMdd strings so the
        /// time of day is ignored. In list mode, or with other intervals, the picked date is used
        /// as it is.
        /// </summary>
        void OnDateSetTo(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            if (mNodeSumInterval.Key == "1440" && mRecyclerView.Visibility == ViewStates.Gone)
            {
                if (DateTime.Now.ToString("yyyyMMdd") == e.Date.ToString("yyyyMMdd"))
                {
                    FuncLog.ToastShort(this, "집계 간격이 24시일 경우 당일 조회 불가");
                    dtpTo.Text = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                }
                else
                {
                    dtpTo.Text = e.Date.ToString("yyyy-MM-dd");
                }
            }
            else
            {
                dtpTo.Text = e.Date.ToString("yyyy-MM-dd");
            }
        }
        /// <summary>
        /// Back button: short vibration, an OK result for the caller, then the activity closes.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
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
        /// Hides the bar so it is not left showing when the screen comes back.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// If FuncSystem.IsRestartApp reports true, this screen closes on resume.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
       
        /// <summary>
        /// Runs a search. It checks connectivity, reads the selections, and fits the date range to
        /// the mode's limit by moving From with a toast. It then fetches list or chart rows on the
        /// thread pool and redraws.
        /// </summary>
        private async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                NetworkAccess state = FuncNetwork.isNetworkState(this);
                if (state != NetworkAccess.Internet)
                {
                    // Without an internet connection the search ends quietly and the progress bar
                    // is not shown.
                    return;
                }
                var macAddress = ((NodeGateway)cboGateway.SelectedItem).mac_address;
                DateTime dtFrom = FuncDateTime.getDateTime(dtpFrom.Text);
                DateTime dtTo = FuncDateTime.getDateTime(dtpTo.Text);
                var nodeEventUnit = (NodeAutoModeUnit)cboUnit.SelectedItem;
                // The interval is re-read from the spinner here, refreshing the shared field that
                // RefreshDisplay uses afterwards.
                mNodeSumInterval = (NodeCode)cboSumInterval.SelectedItem;

                var listCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() && (i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString() || i.codeValue == "DI_W06" || i.codeValue == "DI_D04" || i.codeValue == "V_485" || i.codeValue == "V_485_SAVE" || i.codeValue == "V_485_LEN2" || i.codeValue == "V_485_2" || i.codeValue == "V_485_2_SAVE" || i.codeValue == "SENSOR" || i.codeValue == "WIND_DIRECTION" || i.codeValue == "PR_3000_FXJT_N01" || i.codeValue == "TX_R4_16")).ToList();
                var listCode1 = listCode.Where(a => a.codeValue == mNodeEventUnit.unitType).ToList();
                // Limits for the aggregate entries: 3 days for ALL, 7 for INOUT, 10 for OUT and
                // IN. The From date is moved forward and a toast explains the limit.
                if (mNodeEventUnit.eUnitType == Const.eUnitType.ALL)
                {
                    if (dtTo.AddDays(-3) > dtFrom)
                    {
                        FuncLog.ToastShort(this, "전체 조회는 최대 3일까지 조회 가능");
                        dtpFrom.Text = dtTo.AddDays(-3).ToString("yyyy-MM-dd");
                    }
                }
                else if (mNodeEventUnit.eUnitType == Const.eUnitType.INOUT)
                {
                    listCode1 = listCode;
                    if (dtTo.AddDays(-7) > dtFrom)
                    {
                        FuncLog.ToastShort(this, "전체 조회는 최대 7일까지 조회 가능");
                        dtpFrom.Text = dtTo.AddDays(-7).ToString("yyyy-MM-dd");
                    }
                }
                else if (mNodeEventUnit.eUnitType == Const.eUnitType.OUT)
                {
                    if (dtTo.AddDays(-10) > dtFrom)
                    {
                        FuncLog.ToastShort(this, "출력 조회는 최대 10일까지 조회 가능");
                        dtpFrom.Text = dtTo.AddDays(-10).ToString("yyyy-MM-dd");
                    }
                }
                else if (mNodeEventUnit.eUnitType == Const.eUnitType.IN)
                {
                    if (dtTo.AddDays(-10) > dtFrom)
                    {
                        FuncLog.ToastShort(this, "입력 조회는 최대 10일까지 조회 가능");
                        dtpFrom.Text = dtTo.AddDays(-10).ToString("yyyy-MM-dd");
                    }
                }
                else
                {
                    // Chart mode: the interval key picks the period unit and the maximum span: 10
                    // min to 7 days, 30 min to 14, 60 min to 31, 24 h to 366. With the hourly
                    // interval, To on day 40 and From on day 1, To minus 31 is day 9, so From
                    // becomes day 9.
                    listCode1 = listCode.Where(n => n.codeValue == nodeEventUnit.unitType).ToList();
                    switch (mNodeSumInterval.Key)
                    {
                        case "1":
                            mPeriodUnit = Const.ePeriodUnit.MIN;
                            if (dtTo.AddDays(-1) > dtFrom)
                            {
                                FuncLog.ToastShort(this, "최대 1일까지 조회 가능");
                                dtpFrom.Text = dtTo.AddDays(-7).ToString("yyyy-MM-dd");
                            }
                            break;
                        case "10":
                            mPeriodUnit = Const.ePeriodUnit.MIN10;
                            if (dtTo.AddDays(-7) > dtFrom)
                            {
                                FuncLog.ToastShort(this, "최대 7일까지 조회 가능");
                                dtpFrom.Text = dtTo.AddDays(-7).ToString("yyyy-MM-dd");
                            }
                            break;
                        case "30":
                            mPeriodUnit = Const.ePeriodUnit.MIN30;
                            if (dtTo.AddDays(-14) > dtFrom)
                            {
                                FuncLog.ToastShort(this, "최대 14일까지 조회 가능");
                                dtpFrom.Text = dtTo.AddDays(-14).ToString("yyyy-MM-dd");
                            }
                            break;
                        case "60":
                            mPeriodUnit = Const.ePeriodUnit.HOUR;
                            if (dtTo.AddDays(-31) > dtFrom)
                            {
                                FuncLog.ToastShort(this, "최대 31일까지 조회 가능");
                                dtpFrom.Text = dtTo.AddDays(-31).ToString("yyyy-MM-dd");
                            }
                            break;
                        case "1440":
                            mPeriodUnit = Const.ePeriodUnit.DAY;
                            if (dtTo.AddDays(-366) > dtFrom)
                            {
                                FuncLog.ToastShort(this, "최대 1년까지 조회 가능");
                                dtpFrom.Text = dtTo.AddDays(-366).ToString("yyyy-MM-dd");
                            }
                            break;
                    }
                }
                // From is parsed again so the query uses any date just moved above.
                dtFrom = FuncDateTime.getDateTime(dtpFrom.Text);

                // The bar is shown only after validation, so an offline return above leaves it
                // hidden.
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                }

                listCode1 = listCode.Where(n => n.codeValue == mNodeEventUnit.unitType).ToList();

                // Same mode test as CboUnit_ItemSelected, which must agree so the query matches
                // the layout already shown.
                if (mNodeEventUnit.eUnitType == Const.eUnitType.ALL || mNodeEventUnit.eUnitType == Const.eUnitType.INOUT ||
                    mNodeEventUnit.eUnitType == Const.eUnitType.IN || mNodeEventUnit.eUnitType == Const.eUnitType.OUT ||
                    (mNodeEventUnit.eUnitType == Const.eUnitType.SM_BCT && mNodeEventUnit.actionRegAddr1 == 1) || listCode1.Count > 0)
                {
                    // Runs the blocking call off the UI thread. The awaited result lands on the UI
                    // thread for display.
                    Task<List<NodeHistory>> task = Task.Run(() =>
                    {
                        return DMLStore.GetListHistoryData2(
                            macAddress,
                            dtFrom.ToString("yyyyMMdd"),
                            dtTo.ToString("yyyMMdd"),
                            mPeriodUnit.ToString(),
                            nodeEventUnit.actionNum.ToString(),
                            nodeEventUnit.valueIndex.ToString(),
                            nodeEventUnit.valueType.ToString());
                    });
                    mlstNodeHistory = await task;
                    // A null result only shows a toast and leaves the earlier display in place. An
                    // empty list still goes to RefreshDisplay, which reports that there is no
                    // data.
                    if (mlstNodeHistory != null)
                    {
                        RefreshDisplay();
                    }
                    else
                    {
                        FuncLog.ToastLong(this, "데이터가 존재하지 않습니다.");
                    }
                }
                else
                {
                    // The export row is shown again before loading chart data.
                    layDataSend.Visibility = ViewStates.Visible;

                    Task<List<NodeHistoryData>> task = Task.Run(() =>
                    {
                        return DMLStore.GetListHistoryData(
                            macAddress,
                            dtFrom.ToString("yyyyMMdd"),
                            dtTo.ToString("yyyMMdd"),
                            mPeriodUnit.ToString(),
                            nodeEventUnit.actionNum.ToString(),
                            nodeEventUnit.valueIndex.ToString(),
                            nodeEventUnit.valueType.ToString());
                    });
                    mlstNodeHistoryData = await task;
                    if (mlstNodeHistoryData != null)
                    {
                        RefreshDisplay();
                    }
                    else
                    {
                        FuncLog.ToastLong(this, "데이터가 존재하지 않습니다.");
                    }
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Draws whatever the last search loaded. List mode gets a fresh adapter over the event
        /// rows. Chart mode converts the aggregated rows into min/avg/max line series (and candle
        /// data when that chart is visible), applies the check boxes and scrolls to the latest
        /// points. The check boxes also call it, so it runs on data already loaded.
        /// </summary>
        private void RefreshDisplay()
        {
            try
            {
                NodeAutoModeUnit nodeEventUnit = (NodeAutoModeUnit)cboUnit.SelectedItem;
                var listCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() && (i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString() || i.codeValue == "DI_W06" || i.codeValue == "DI_D04" || i.codeValue == "V_485" || i.codeValue == "V_485_SAVE" || i.codeValue == "V_485_LEN2" || i.codeValue == "V_485_2" || i.codeValue == "V_485_2_SAVE" || i.codeValue == "SENSOR" || i.codeValue == "WIND_DIRECTION" || i.codeValue == "PR_3000_FXJT_N01" || i.codeValue == "TX_R4_16")).ToList();

                List<NodeCode> list = new List<NodeCode>();

                list = listCode.Where(n => n.codeValue == mNodeEventUnit.unitType).ToList();
                if (mNodeEventUnit.eUnitType == Const.eUnitType.ALL || mNodeEventUnit.eUnitType == Const.eUnitType.INOUT ||
                    mNodeEventUnit.eUnitType == Const.eUnitType.IN || mNodeEventUnit.eUnitType == Const.eUnitType.OUT ||
                    (mNodeEventUnit.eUnitType == Const.eUnitType.SM_BCT && mNodeEventUnit.actionRegAddr1 == 1) || list.Count > 0)
                {
                    // With no event rows the list is hidden and a toast is shown. Nothing else is
                    // drawn.
                    if (mlstNodeHistory == null || mlstNodeHistory.Count <= 0)
                    {
                        mRecyclerView.Visibility = ViewStates.Invisible;
                        FuncLog.ToastShort(this, "데이터가 존재하지 않습니다.");
                        return;
                    }
                    mRecyclerView.Visibility = ViewStates.Visible;
                    lineChart.Visibility = ViewStates.Gone;

                    mRecyclerView = FindViewById<RecyclerView>(Resource.Id.list_view);
                    // A single-column vertical layout turns the staggered grid into a plain list
                    // with divider lines between rows.
                    StaggeredGridLayoutManager _layoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                    DividerItemDecoration _dividerItemDecoration = new DividerItemDecoration(mRecyclerView.Context, _layoutManager.Orientation);
                    mRecyclerView.AddItemDecoration(_dividerItemDecoration);
                    mRecyclerView.SetLayoutManager(_layoutManager);

                    // The adapter shows the rows in the order the server returned them. Reordering
                    // happens only through the sort toggle.
                    mListHistoryAdapter = new ListHistoryAdapter(mlstNodeHistory, this);
                    mRecyclerView.SetAdapter(mListHistoryAdapter);
                }
                else
                {
                    // With no aggregated rows the chart is hidden and a toast is shown.
                    if (mlstNodeHistoryData == null || mlstNodeHistoryData.Count <= 0)
                    {
                        lineChart.Visibility = ViewStates.Invisible;
                        FuncLog.ToastShort(this, "데이터가 존재하지 않습니다.");
                        return;
                    }
                    mRecyclerView.Visibility = ViewStates.Gone;
                    lineChart.Visibility = ViewStates.Visible;
                    layDisplayChart.Visibility = ViewStates.Visible;
                    candleStickChart.Visibility = ViewStates.Gone;

                    maxValues.Clear();
                    avgValue.Clear();
                    minValue.Clear();
                    candleValue.Clear();

                    // Values are rounded to 1 decimal by default, to 3 for the pressure sensor and
                    // to 2 for pE_200A. Math.Round rounds halves to even, so 2.25 at one decimal
                    // becomes 2.2, while a pressure of 1.23456 becomes 1.235.
                    int vPrecision = 1;
                    if (mNodeEventUnit.eUnitType == Const.eUnitType.JF_PRESSURE)
                    {
                        vPrecision = 3;
                    }
                    else if (mNodeEventUnit.eUnitType == Const.eUnitType.pE_200A)
                    {
                        vPrecision = 2;
                    }
                    foreach (var item in mlstNodeHistoryData)
                    {
                        var dtChartX = Convert.ToSingle(item.timeDivision.Substring(2));
                        var dtReal = FuncDateTime.getDateTime2(item.timeDivision.Substring(2));

                        // Each row's server sequence number is the x value, so points are spaced
                        // by sequence and not by real time. The x-axis formatter maps them back to
                        // labels.
                        maxValues.Add(new Entry(item.seq, (Convert.ToSingle(Math.Round(item.maxValue, vPrecision)))));
                        avgValue.Add(new Entry(item.seq, (Convert.ToSingle(Math.Round(item.avgValue, vPrecision)))));
                        minValue.Add(new Entry(item.seq, (Convert.ToSingle(Math.Round(item.minValue, vPrecision)))));

                        // Arguments follow the chart library's candle order: x, high shadow (max),
                        // low shadow (min), open (start value), close (end value).
                        CandleEntry entry = new CandleEntry(item.seq, (Convert.ToSingle(Math.Round(item.maxValue, vPrecision))), (Convert.ToSingle(Math.Round(item.minValue, vPrecision))),
                                                (Convert.ToSingle(Math.Round(item.srtValue, vPrecision))), (Convert.ToSingle(Math.Round(item.endValue, vPrecision))));
                        candleValue.Add(entry);
                    }

                    // The candle chart's axes are set up with gridlines off, labels at the bottom,
                    // at most five x labels and no legend.
                    YAxis leftAxis = candleStickChart.AxisLeft;
                    YAxis rightAxis = candleStickChart.AxisRight;
                    leftAxis.SetDrawGridLines(false);
                    rightAxis.SetDrawGridLines(false);
                    candleStickChart.RequestDisallowInterceptTouchEvent(true);

                    XAxis xAxis = candleStickChart.XAxis;
                    xAxis.Position = XAxis.XAxisPosition.Bottom;
                    xAxis.ValueFormatter = new MyXaxisValueFormatter(mPeriodUnit, mlstNodeHistoryData);
                    xAxis.SetLabelCount(5, false);

                    Legend l = candleStickChart.Legend;
                    l.Enabled = false;

                    // Candle data is built only while the candle chart is visible. Falling closes
                    // are drawn red and rising ones blue.
                    if (candleStickChart.Visibility == ViewStates.Visible)
                    {
                        CandleDataSet set1 = new CandleDataSet(candleValue, "DataSet 1");
                        set1.Color = Color.ParseColor("#808080");
                        set1.ShadowColor = Color.Gray;
                        set1.ShadowWidth = 1f;
                        set1.DecreasingColor = Color.Red;
                        set1.DecreasingPaintStyle = Paint.Style.Fill;
                        set1.IncreasingColor = Color.Blue;
                        set1.IncreasingPaintStyle = Paint.Style.Fill;
                        set1.NeutralColor = Color.DarkGray;
                        set1.SetDrawValues(false);
                        set1.HighLightColor = Color.Transparent;
                        CandleData data = new CandleData(set1);
                        candleStickChart.SetDrawBorders(true);
                        candleStickChart.SetBorderColor(Color.LightGray);
                        candleStickChart.Data = data;
                        candleStickChart.Invalidate();
                        candleStickChart.SetVisibleXRangeMinimum(10);
                        candleStickChart.SetVisibleXRangeMaximum(20);
                        candleStickChart.MoveViewToX(mData.EntryCount);
                    }

                    // The labels (highest, average, lowest) name the series in the line chart's
                    // legend.
                    maxValueSet = new LineDataSet(maxValues, "최고");
                    avgValueSet = new LineDataSet(avgValue, "평균");
                    minValueSet = new LineDataSet(minValue, "최저");

                    maxValueSet.SetColors(new int[] { Color.Red });
                    maxValueSet.SetCircleColors(new int[] { Color.Red });

                    avgValueSet.SetColors(new int[] { Color.Black });
                    avgValueSet.SetCircleColors(new int[] { Color.Black });

                    minValueSet.SetColors(new int[] { Color.Blue });
                    minValueSet.SetCircleColors(new int[] { Color.Blue });

                    // Series are added in the order maximum, minimum, average. Only checked ones
                    // are drawn, and the check-box rule keeps at least one.
                    dataSets.Clear();

                    if (chkMax.Checked)
                    {
                        dataSets.Add(maxValueSet);
                    }
                    if (chkMin.Checked)
                    {
                        dataSets.Add(minValueSet);
                    }
                    if (chkAvg.Checked)
                    {
                        dataSets.Add(avgValueSet);
                    }
                    // An empty description hides the chart's default caption.
                    Description description = new Description();
                    description.Text = "";
                    lineChart.Description = description;

                    XAxis xAxisLine = lineChart.XAxis;
                    xAxisLine.Position = XAxis.XAxisPosition.Bottom;
                    // The formatter is given the period unit before the switch below updates it.
                    // The enum is passed by value, so it keeps the unit that the query used.
                    xAxisLine.ValueFormatter = new MyXaxisValueFormatter(mPeriodUnit, mlstNodeHistoryData);
                    // Maps the interval key back to the period unit so later exports and
                    // formatters use the one that matches the chart.
                    switch (mNodeSumInterval.Key)
                    {
                        case "10":
                            mPeriodUnit = Const.ePeriodUnit.MIN10;
                            break;
                        case "30":
                            mPeriodUnit = Const.ePeriodUnit.MIN30;
                            break;
                        case "60":
                            mPeriodUnit = Const.ePeriodUnit.HOUR;
                            break;
                        case "1440":
                            mPeriodUnit = Const.ePeriodUnit.DAY;
                            break;
                    }
                    // More than five rows gives three x labels. Otherwise there is one fewer label
                    // than rows, so 4 rows give 3 labels and 1 row gives 0.
                    if (mlstNodeHistoryData.Count > 5)
                    {
                        xAxisLine.SetLabelCount(3, false);
                    }
                    else
                    {
                        xAxisLine.SetLabelCount(mlstNodeHistoryData.Count - 1, false);
                    }

                    xAxisLine.TextColor = Color.Black;
                    xAxisLine.TextSize = 12;
                    xAxisLine.GridColor = Color.Beige;

                    YAxis leftLine = lineChart.AxisLeft;
                    leftLine.TextColor = Color.BlueViolet;
                    leftLine.GridColor = Color.Brown;
                    // The right axis is switched off completely, so values are read only from the
                    // left axis.
                    YAxis rightLine = lineChart.AxisRight;

                    rightLine.SetDrawLabels(false);
                    rightLine.SetDrawAxisLine(false);
                    rightLine.SetDrawGridLines(false);

                    // The chart gets a new data object holding only the checked series. mData
                    // keeps it for the candle scroll on the next redraw.
                    mData = new LineData(dataSets);
                    mData.SetValueTextColor(Color.Black);
                    mData.SetValueTextSize(10f);

                    lineChart.Data = mData;
                    lineChart.Data.SetValueTextColor(Color.Black);
                    lineChart.Invalidate();

                    // Between 5 and 10 x units are visible at a time. The view is then moved
                    // toward the x value equal to the total entry count of the shown series; for
                    // example, two checked series of 12 points each give 24.
                    lineChart.SetVisibleXRangeMinimum(5);
                    lineChart.SetVisibleXRangeMaximum(10);
                    lineChart.MoveViewToX(mData.EntryCount);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
