/*
 * Binds the schedule rows to list cards, one per NodeScheduleIR, reading from the same list object
 * that the activity's save handler walks. Each bind points the card's switch at its row through
 * the switch Tag, so a toggle writes into that row. Tapping a card removes its row from the list,
 * so that row is not stored on save.
 */
using PelteLin.Common;
using PelteLin.Models;
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace PelteLin.SubActivity.IR
{
    public class ScheduleIRDataAdapter : RecyclerView.Adapter, View.IOnClickListener
    {
        private List<NodeScheduleIR> mListIRData;
        readonly ScheduleData myParent;

        public void OnClick(View view)
        {
            // The holder is found through the Tag set in OnCreateViewHolder.
            ScheduleIRDataAdapter2ViewHolder holder = (ScheduleIRDataAdapter2ViewHolder)view.Tag;
            if (view.Id == holder.cardView.Id)
            {
                // Removing from the shared list drops the row from what ScheduleData saves;
                // NotifyDataSetChanged then rebinds every card.
                mListIRData.RemoveAt(holder.Position);
                NotifyDataSetChanged();
            }
        }

        public ScheduleIRDataAdapter(List<NodeScheduleIR> items, ScheduleData pList)
        {
            mListIRData = items;
            myParent = pList;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Setup view for holder.
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.schedule_ir_data_list_row, parent, false);

            // Create a ViewHolder to hold view references and assign it as a view tag.
            ScheduleIRDataAdapter2ViewHolder vh = new ScheduleIRDataAdapter2ViewHolder(itemView);
            vh.cardView.Tag = vh;

            vh.cardView.SetOnClickListener(this);

            return vh; // Create a new view, which defines the UI of the list item.
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Replace the contents of the view with that element.
            ScheduleIRDataAdapter2ViewHolder vh = holder as ScheduleIRDataAdapter2ViewHolder;
            try
            {
                vh.txtTitle1.Text = string.Format("{0} / {1}", mListIRData[position].ControllerName, mListIRData[position].ir_name);
                vh.txtName2.Text = string.Format("{0}", mListIRData[position].action_ir_name);
                // The Tag is cleared before Checked is set. The holder's handler ignores a null
                // Tag, so a reused switch does not write the new row's flag into the row it showed
                // before.
                vh.swUseFlag.Tag = null;
                vh.swUseFlag.Checked = mListIRData[position].scheduleUseFlag;

                // Tag 설정
                vh.txtName2.Tag = mListIRData[position];
                // From here on, a user toggle of this switch writes into this row.
                vh.swUseFlag.Tag = mListIRData[position];
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        // Return the number of items in the list.
        public override int ItemCount
        {
            get { return mListIRData.Count; }
        }
    }
}
