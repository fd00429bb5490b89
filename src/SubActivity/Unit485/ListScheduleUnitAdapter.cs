/*
 * Binds a list of 485 unit schedules to schedule cards in a RecyclerView and reorders that list
 * when a card is dragged. The adapter keeps a direct reference to the list it is given, and the
 * owning Schedule activity both reads that list back after a drag and replaces it on refresh. Each
 * card carries its schedule in Tag, so the menu-icon click, forwarded through ItemMenuClick, can
 * recover the item from the sender alone. OnItemMove renumbers every item and sets positionChange,
 * which the activity checks before saving the new order.
 */
#region

using System;
using System.Collections.Generic;
using Android.Graphics;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;

#endregion

namespace PelteLin.SubActivity.Unit485
{
    public class ListScheduleUnitAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        /// <summary>
        /// Set by every successful drag and not cleared in this class; the Schedule activity tests
        /// it to decide whether the current order must be written back.
        /// </summary>
        public bool positionChange = false;
        /// <summary>
        /// Shared by reference with the activity: the constructor stores the caller's list, and the
        /// activity assigns a new list here on refresh, so ItemCount and binding read whichever
        /// list was assigned last.
        /// </summary>
        public List<NodeScheduleUnit485> lstScheduleUnit485;



        private readonly Schedule myParent;

        public event EventHandler<NodeScheduleUnit485> OnMove;

        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;

        /// <summary>
        /// The Schedule activity, handed to every view holder so a long press on any card reaches
        /// its OnLongClick.
        /// </summary>
        IOnLongClickListener mLongClickListener;

        public ListScheduleUnitAdapter(List<NodeScheduleUnit485> items, Schedule pList)
        {
            lstScheduleUnit485 = items;

            myParent = pList;
            mLongClickListener = pList;

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemRow = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_itemview_schedule_unit, parent, false);

            // Handlers are given to the holder once, at creation; later binds of a recycled holder
            // change only its data.
            ListScheduleUnitAdapter2ViewHolder vh = new ListScheduleUnitAdapter2ViewHolder(itemRow, OnClick, OnMenuClick, mLongClickListener);
                
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ListScheduleUnitAdapter2ViewHolder vh = holder as ListScheduleUnitAdapter2ViewHolder;

            try
            {
		        NodeScheduleUnit485 itemTag = lstScheduleUnit485[position];
                // Both views carry the item, so the click handlers can recover the schedule
                // without needing a position; set first, so a recycled card never keeps the
                // previous one when a field below fails.
                vh.imgActionMenu.Tag = itemTag;
                vh.cardView.Tag = itemTag;

                                    vh.imgActionMenu.Visibility = ViewStates.Visible;
                    // Manager-owned schedules get a lavender card and the first icon below, all
                    // others a grey card and the second icon.
                    if (itemTag.useManager == true)
                    {
                        vh.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#DCD3E7"));
                    }
                    else
                    {
                        vh.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#EEEEEE"));

                    }

                
                vh.txtTitle.Text = $"{lstScheduleUnit485[position].Comment.ToString()}";
                if (BeanFactory.User.Developer == true)
                {
                    // In developer mode the schedule key is appended, e.g. a comment "Lobby" with
                    // key 17 shows "Lobby - 17".
                    vh.txtTitle.Text = $"{vh.txtTitle.Text} - {lstScheduleUnit485[position].ScheduleKey}";
                }
                vh.txtTitle.SetTextColor(Color.ParseColor("#000000"));





                // ActionTime is read as four characters HHMM, so "0930" is shown as "09 : 30"; a
                // shorter value throws here, the catch logs it, and the day text and icon below
                // are not updated for this bind.
                vh.txtActionTime.Text = $"{lstScheduleUnit485[position].ActionTime.Substring(0,2)} : {lstScheduleUnit485[position].ActionTime.Substring(2, 2)}";


                string sDayOfWeek = itemTag.DayOfWeek;
                // The stored day field is a binary string; FuncStateString turns it into display
                // text.
                string sDayOfWeekString = FuncStateString.DayOfWeekStringFromBinary(sDayOfWeek);
                vh.txtDayOfWeek.Text = sDayOfWeekString;



                if (lstScheduleUnit485[position].useManager == true)
                {
                    vh.imgTitleLeft.SetImageResource(Resource.Drawable.btn_device_schedule_add_normal);

                }
                else
                {
                    vh.imgTitleLeft.SetImageResource(Resource.Drawable.btn_device_schedule_add_normal2);

                }




            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public override int ItemCount
        {
            // Reads the field at call time, so after the activity swaps in a new list the count
            // follows it.
            get { return lstScheduleUnit485.Count; }
        }

        /// <summary>
        /// Raises ItemClick only when something has subscribed; otherwise the click is dropped.
        /// </summary>
        void OnClick(object sender, int position) {
		    if (ItemClick != null) 
				    ItemClick(sender, position);
		}

        void OnMenuClick(object sender, int position) {
		    if (ItemMenuClick != null) 
				    ItemMenuClick(sender, position);
		}

        /// <summary>
        /// Moves the item at fromPosition to toPosition through neighbouring swaps, then renumbers
        /// all items; returns true on success and false when anything throws.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                if (OnMove != null)
                {
                    // OnMove receives the dragged item, taken at its old index before any swap.
                    NodeScheduleUnit485 nodeData = lstScheduleUnit485[fromPosition];
                    OnMove(this, nodeData);
                }

                //Swap Items in Adapter

                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                    {
                        ExternalMethod.Swap(lstScheduleUnit485, i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                    {
                        ExternalMethod.Swap(lstScheduleUnit485, i, i - 1);
                    }
                }
                // Every item's position is rewritten to its list index, so the saved order matches
                // the screen, including items the drag passed over.
                for (int i = 0; i < lstScheduleUnit485.Count; i++)
                {
                    lstScheduleUnit485[i].position = i;
                }


                positionChange = true;
                // A single move notification, rather than a full refresh, lets the drag animation
                // continue.
                NotifyItemMoved(fromPosition, toPosition);


                return true;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        public void OnItemDismiss(int position)
        {

        }
    }

/// <summary>
/// Looks up each card's views once and wires the menu-icon click and the long press; the adapter
/// fills the views on every bind.
/// </summary>
public class ListScheduleUnitAdapter2ViewHolder : RecyclerView.ViewHolder
{
    public ImageView imgTitleLeft { get; private set; }
	    public LinearLayout layCardViewSub1 { get; private set; }


	    public TextView txtTitle { get; private set; }

    public TextView txtActionTime { get; private set; }
    public TextView txtDayOfWeek { get; private set; }

    	public CardView cardView { get; private set; }

	    public LinearLayout layCardView { get; private set; }
    public ImageView imgActionMenu { get; private set; }



    public ListScheduleUnitAdapter2ViewHolder(View itemView, Action<object, int> listener, Action<object, int> listenerMenu, IOnLongClickListener longClicklistener)
            : base(itemView)
        {

            try
            {
                layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.lay_schedule_unit_cardview_sub);

                cardView = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.lay_schedule_unit_cardview);

                imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.img_schedule_unit_title_left);

                txtTitle = itemView.FindViewById<TextView>(Resource.Id.txt_schedule_unit_title);
                txtActionTime = itemView.FindViewById<TextView>(Resource.Id.txt_schedule_unit_action_time);
                txtDayOfWeek = itemView.FindViewById<TextView>(Resource.Id.txt_schedule_unit_day_of_week);

                
                imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.img_schedule_unit_action_menu);

                imgActionMenu.Click += (sender, e) =>
                {
                    // The icon itself is the sender; the activity casts it back to ImageView and
                    // reads the schedule from its Tag, which OnBindViewHolder sets.
                    listenerMenu(imgActionMenu, Position);
                };

                // The helper is given this holder so the listener's OnLongClick receives the
                // pressed row's holder.
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
        }


            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
