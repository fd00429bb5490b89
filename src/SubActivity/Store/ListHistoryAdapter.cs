/*
 * Provides a list adapter for history records and an x-axis label formatter for a chart.
 * ListHistoryAdapter binds each NodeHistory to a card with a timestamp, two comment lines and a
 * text color taken from the record. It keeps the record both in the card's Tag and in the holder's
 * NodeItem. MyXaxisValueFormatter turns a chart x value into a date label: it finds the
 * NodeHistoryData whose seq matches and formats its time according to the chosen period unit.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Models;

namespace PelteLin.SubActivity.Store
{
    public class ListHistoryAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public so the owning screen can replace it. ItemCount reads it directly, so it must not
        /// be null.
        /// </summary>
        public List<NodeHistory> mListHistory;
        readonly ListHistoryData myListHistory;
        public ListHistoryAdapter(List<NodeHistory> items, ListHistoryData listHistory)
        {
            mListHistory = items;
            myListHistory = listHistory;
        }

        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.layout_list_history_item, parent, false);

            // The holder receives this adapter's OnClick as a callback that takes the item
            // position.
            var vh = new ListHisotryViewHolder(itemView, OnClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = holder as ListHisotryViewHolder;
            // Shows the first 14 characters of txnDTTM. A shorter value throws
            // ArgumentOutOfRangeException, and it is not caught in this method.
            item.HistoryDateTime.Text = mListHistory[position].txnDTTM.Substring(0, 14);
            item.HistoryName.Text = mListHistory[position].comment1;
            item.HistoryProcess.Text = mListHistory[position].comment2;

            // fore_color must be a string that Color.ParseColor accepts, such as "#RRGGBB"; the
            // same color is applied to all three texts.
            item.HistoryDateTime.SetTextColor(Android.Graphics.Color.ParseColor(mListHistory[position].fore_color));
            item.HistoryName.SetTextColor(Android.Graphics.Color.ParseColor(mListHistory[position].fore_color));
            item.HistoryProcess.SetTextColor(Android.Graphics.Color.ParseColor(mListHistory[position].fore_color));

            // Tag and NodeItem both point at the bound record, so a handler can read it either
            // from the card or from the holder.
            item.cardView.Tag = mListHistory[position];

            item.NodeItem = mListHistory[position];
        }
        public override int ItemCount
        {
            get { return mListHistory.Count; }
        }
        private void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(mListHistory[position], position);
        }
        public event EventHandler<int> ItemClick;
    }

    public class ListHisotryViewHolder : RecyclerView.ViewHolder
    {
        public TextView HistoryDateTime { get; private set; }
        public TextView HistoryName { get; private set; }
        public TextView HistoryProcess { get; private set; }
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }

        public NodeHistory NodeItem { get; set; }

        public ListHisotryViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            cardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
            layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.laySub);
            HistoryDateTime = itemView.FindViewById<TextView>(Resource.Id.tv_list_item_datetime);
            HistoryName = itemView.FindViewById<TextView>(Resource.Id.tv_list_item_name);
            HistoryProcess = itemView.FindViewById<TextView>(Resource.Id.tv_list_item_proc);
        }
    }

    /// <summary>
    /// Formats x-axis labels for an MPAndroidChart axis. Each point's x value must equal the seq of
    /// a NodeHistoryData in the list passed in.
    /// </summary>
    public class MyXaxisValueFormatter : MikePhil.Charting.Formatter.ValueFormatter
    {
        private Const.ePeriodUnit ePeriodUnit;
        private List<NodeHistoryData> nodeHistoryDatas;

        public MyXaxisValueFormatter(Const.ePeriodUnit pePeriodUnit, List<NodeHistoryData> pNodeHistoryDatas) : base()
        {
            ePeriodUnit = pePeriodUnit;
            nodeHistoryDatas = pNodeHistoryDatas;
        }
        /// <summary>
        /// Example: a value of 3.4 rounds to 3, and the first node with seq 3 is used. With HOUR
        /// its time is formatted as "MM/dd HH시". Math.Round rounds halves to even, so 2.5 gives 2.
        /// </summary>
        public override string GetAxisLabel(float value, MikePhil.Charting.Components.AxisBase axis)
        {
            try
            {
                double seq = Math.Round(value, 0);
                NodeHistoryData node = nodeHistoryDatas.Find(n => n.seq == seq);

                switch (ePeriodUnit)
                {
                    case Const.ePeriodUnit.DAY:
                        return $"{node.dtTimeDivision.ToString("MM/dd")}";
                    case Const.ePeriodUnit.HOUR:
                        return $"{node.dtTimeDivision.ToString("MM/dd HH시")}";
                    case Const.ePeriodUnit.MIN:
                        return $"{node.dtTimeDivision.ToString("MM/dd HH:mm")}";
                    // MIN, MIN10 and MIN30 all use the same minute format, "MM/dd HH:mm".
                    case Const.ePeriodUnit.MIN10:
                        return $"{node.dtTimeDivision.ToString("MM/dd HH:mm")}";
                    case Const.ePeriodUnit.MIN30:
                        return $"{node.dtTimeDivision.ToString("MM/dd HH:mm")}";
                    case Const.ePeriodUnit.TICK:
                        return $"{node.dtTimeDivision.ToString("MM/dd HH:mm:ss")}";
                    // Any other unit falls back to month and day only.
                    default:
                        return node.dtTimeDivision.ToString("MM/dd");
                }
            }
            catch (Exception e)
            {
                Common.FuncLog.LogWrite(e);
                // When no node has that seq, Find returns null and the formatting throws. The
                // error is logged and the raw value, for example "3.4", is shown instead.
                return value.ToString();
            }
        }
    }
}
