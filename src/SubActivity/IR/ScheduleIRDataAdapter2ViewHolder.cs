/*
 * Caches the views of one schedule card for ScheduleIRDataAdapter. The switch's CheckedChange
 * handler copies the switch state into whatever NodeScheduleIR the adapter last put in the
 * switch's Tag. That is how a toggle reaches the row list that ScheduleData saves.
 */
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Models;

namespace PelteLin.SubActivity.IR
{
    public class ScheduleIRDataAdapter2ViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView txtTitle1 { get; private set; }
        public TextView txtTitle2 { get; private set; }
        public TextView txtTitle3 { get; private set; }
        public TextView txtName1 { get; private set; }
        public TextView txtName2 { get; private set; }
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }
        public NodeScheduleIR NodeItem { get; set; } = null;
        public Switch swUseFlag { get; private set; }

        public ScheduleIRDataAdapter2ViewHolder(View itemView) : base(itemView)
        {
            // Locate and cache view references:
            txtTitle1 = itemView.FindViewById<TextView>(Resource.Id.txt_title_1);
            txtTitle2 = itemView.FindViewById<TextView>(Resource.Id.txt_title_2);
            txtTitle3 = itemView.FindViewById<TextView>(Resource.Id.txt_title_3);
            txtName1 = itemView.FindViewById<TextView>(Resource.Id.txt_name_1);
            txtName2 = itemView.FindViewById<TextView>(Resource.Id.txt_name_2);

            cardView = itemView.FindViewById<CardView>(Resource.Id.card_list);
            layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.lay_card_image_list);

            swUseFlag = itemView.FindViewById<Switch>(Resource.Id.sw_useflag_schedule_ir_list);
            // Subscribed once per holder. Holders are reused across rows, so the handler finds its
            // row through the Tag on each change instead of keeping one.
            swUseFlag.CheckedChange += SwUseFlag_CheckedChange;
        }

        private void SwUseFlag_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (sender is Switch)
            {
                // A null Tag means the adapter is rebinding the switch and the change did not come
                // from the user, so it is skipped.
                if (((Switch)sender).Tag != null)
                {
                    if (((Switch)sender).Tag is NodeScheduleIR)
                        ((NodeScheduleIR)((Switch)sender).Tag).scheduleUseFlag = e.IsChecked;
                }
            }
        }

        public void OnClick(View view)
        {
        }
    }
}
