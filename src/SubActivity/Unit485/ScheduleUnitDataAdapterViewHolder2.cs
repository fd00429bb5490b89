/*
 * Drives one RecyclerView row for a scheduled 485 unit. The constructor looks up the row's card,
 * layouts, three labels, a command spinner and two relay-time text fields, and attaches a change
 * handler to each time field. Each handler clears its own field and shows a toast as soon as the
 * typed number goes above 250. NodeItem carries the row's model and is only set from outside this
 * class.
 */
using System;

using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

using PelteLin.Common;

using Android.Graphics;
using Android.Content;
using PelteLin.Models;
using Android.Views;
using Android.Widget;
using Android.Text;
using PelteLin.REST;

namespace PelteLin.SubActivity.Unit485
{
    public class ScheduleUnitDataAdapterViewHolder2 : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Kept so the text-change handlers can reach a Context for their toasts.
        /// </summary>
        public View mItemView;
        public TextView txtUnitSeq { get; private set; }
        public TextView txtCtrlName { get; private set; }
        public TextView txtUnitName { get; private set; }
        public Spinner cboCommand;
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }
        public LinearLayout layMore { get; private set; }
        public LinearLayout layMore2 { get; private set; }
        public EditText edtRelayActionTime { get; private set; }
        public EditText edtRelayActionTime2 { get; private set; }

        /// <summary>
        /// No code in this class reads or writes this property, so its value arrives only through
        /// the public setter.
        /// </summary>
        public Models.NodeScheduleUnit485 NodeItem { get; set; }

        public ScheduleUnitDataAdapterViewHolder2(View itemView) : base(itemView)
        {
            mItemView = itemView;
            Typeface typeface = Typeface.Default;
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            // A failure here, such as a relay-time field missing from the layout so that
            // subscribing throws, is logged and swallowed. The holder is still built, but any
            // handlers after the failing step stay unattached.
            try
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                layMore = itemView.FindViewById<LinearLayout>(Resource.Id.layMore);
                layMore2 = itemView.FindViewById<LinearLayout>(Resource.Id.layMore2);
                
                txtUnitSeq = itemView.FindViewById<TextView>(Resource.Id.txtUnitSeq);
                txtCtrlName = itemView.FindViewById<TextView>(Resource.Id.txtCtrlName);
                txtUnitName = itemView.FindViewById<TextView>(Resource.Id.txtUnitName);

                cboCommand = itemView.FindViewById<Spinner>(Resource.Id.cboCommand);
                edtRelayActionTime = itemView.FindViewById<EditText>(Resource.Id.edtRelayActionTime);
                edtRelayActionTime2 = itemView.FindViewById<EditText>(Resource.Id.edtRelayActionTime2);

                // Subscribed once per holder, so each handler stays in place however many times
                // the holder is rebound to other rows.
                edtRelayActionTime.TextChanged += EdtRelayActionTime_TextChanged;
                edtRelayActionTime2.TextChanged += EdtRelayActionTime2_TextChanged;

            }
            catch (System.Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        private void EdtRelayActionTime2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Typing "251" clears the field, while "250" is kept. Setting Text to empty raises
                // TextChanged again, which runs this check once more on the cleared text.
                if (ExternalMethod.ToInt(edtRelayActionTime2.Text) > 250)
                {
                    FuncLog.ToastShort(mItemView.Context, @"0 - 250 사이의 값만 입력 가능합니다.");
                    edtRelayActionTime2.Text = "";
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void EdtRelayActionTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The same 250 limit as the handler above, applied to the first relay-time field.
                if (ExternalMethod.ToInt(edtRelayActionTime.Text) > 250)
                {
                    FuncLog.ToastShort(mItemView.Context, @"0 - 250 사이의 값만 입력 가능합니다.");
                    edtRelayActionTime.Text = "";
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
