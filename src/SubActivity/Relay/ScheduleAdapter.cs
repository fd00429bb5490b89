/*
 * Binds each NodeScheduleRelay to a card that shows its Comment, its ActionTime split into hours
 * and minutes, and its day-of-week text. Each card's Tag is set to its schedule, and the Schedule
 * activity is made the card's click and long-click listener, so taps are handled by the activity
 * and not by the adapter. After each reload the activity replaces the list field and calls
 * NotifyDataSetChanged.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Models;

namespace PelteLin.SubActivity.Relay
{
    public class ListScheduleRelayAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public so Schedule.RefreshList can replace it. ItemCount reads it directly, so it must
        /// never be null.
        /// </summary>
        public List<NodeScheduleRelay> mListScheduleRelay;
        readonly Relay.Schedule myParent;
        public ListScheduleRelayAdapter(List<NodeScheduleRelay> items, Relay.Schedule pList)
        {
            mListScheduleRelay = items;
            myParent = pList;
        }

        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates with attachToRoot set to false, because RecyclerView adds the item view to
            // the parent itself.
            var itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.layout_list_schedule_web_app, parent, false);

            var vh = new ListScheduleRelayAdapter2ViewHolder(itemView);
            return vh;
        }

        /// <summary>
        /// Any exception while filling a card is swallowed. A null Comment or a short ActionTime
        /// therefore stops binding at that point and leaves the card's later fields as they were.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = holder as ListScheduleRelayAdapter2ViewHolder;

            try
            {
                // The tag is set first and tells the activity which schedule the card holds, so a
                // recycled card never keeps the previous one when a field below fails.
                item.cardView.Tag = mListScheduleRelay[position];
                item.txtTitle.Text = mListScheduleRelay[position].Comment.ToString();
                item.txtTitle.SetTextColor(Color.ParseColor("#000000"));

                // For example, ActionTime "0730" gives "07 : 30". Fewer than four characters
                // throws, and the catch below swallows it.
                item.txtActionTime.Text = $"{mListScheduleRelay[position].ActionTime.Substring(0, 2)} : {mListScheduleRelay[position].ActionTime.Substring(2, 2)}";

                item.cardView.SetOnLongClickListener(myParent);
                item.cardView.SetOnClickListener(myParent);

                string dbv = mListScheduleRelay[position].DayOfWeek;
                // DayOfWeekStringFromBinary turns the stored DayOfWeek string into the text shown
                // on the card.
                string strDayOfWeek = Common.FuncStateString.DayOfWeekStringFromBinary(dbv);
                item.txtDayOfWeek.Text = strDayOfWeek;
                item.cardView.SetOnLongClickListener(myParent);
                item.cardView.SetOnClickListener(myParent);
            }
            catch (Exception) { }
        }
        public override int ItemCount
        {
            get { return mListScheduleRelay.Count; }
        }
        private void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(mListScheduleRelay[position], position);
        }
        public event EventHandler<int> ItemClick;
    }

    public class ListScheduleRelayAdapter2ViewHolder : RecyclerView.ViewHolder
    {
        public TextView txtTitle { get; private set; }
        public TextView txtActionTime { get; private set; }
        public TextView txtDayOfWeek { get; private set; }
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }

        public NodeGatewayRelay NodeItem { get; set; }

        /// <summary>
        /// Looks up each child view once per holder, so binding does not search the view tree again
        /// when the card is reused.
        /// </summary>
        public ListScheduleRelayAdapter2ViewHolder(View itemView) : base(itemView)
        {
            cardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
            layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.laySub);
            txtTitle = itemView.FindViewById<TextView>(Resource.Id.tv_toobar_title);
            txtActionTime = itemView.FindViewById<TextView>(Resource.Id.tv_list_schedule_action_time);
            txtDayOfWeek = itemView.FindViewById<TextView>(Resource.Id.tv_list_schedule_dayofweek_time);
        }
    }
}
