/*
 * Binds a list of NodeModeSetting records to RecyclerView cards that show each automation entry's
 * schedule, condition, action and on/off switch. OnCreateViewHolder inflates a card and wires its
 * menu icon to OnMenuClick. OnBindViewHolder finds the condition and action units by searching
 * lstNodeUserUnit, builds their text through FuncStateString, and colours the card by its use,
 * manager and setup flags. Toggling the switch writes isUse back into the tagged setting and
 * raises ItemUseFlag. Dragging goes through OnItemMove, which raises OnMove, reorders lstEventUnit
 * in place and renumbers every position; the adapter holds the caller's lists by reference, so the
 * caller sees these changes.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;
using Android.Graphics;
using PelteLin.Models;
using PelteLin.Simple;
using PelteLin.Common;

namespace PelteLin.SubActivity.Mode
{
    /// <summary>
    /// Adapter for the mode-setting list; implements IItemTouchHelperAdapter so a touch helper can
    /// drive drag reordering through OnItemMove.
    /// </summary>
    public class ListEventSettingAdapter2 : RecyclerView.Adapter, PelteLin.Simple.IItemTouchHelperAdapter
    {
        /// <summary>
        /// Backing rows, shared by reference with the owner; ItemCount and every bind read from it
        /// directly.
        /// </summary>
        public List<NodeModeSetting> lstEventUnit;
        /// <summary>
        /// Units searched during binding to find the unit each row's condition and action refer to.
        /// </summary>
        public List<NodeUnit> lstNodeUserUnit;
        /// <summary>
        /// Set to true after any successful drag move and never cleared here, so the owner can tell
        /// that the order was changed.
        /// </summary>
        public bool positionChange;

        public event EventHandler<NodeModeSetting> OnMove;
        public event EventHandler<int> ItemUseFlag;
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;

        /// <summary>
        /// Owner list screen; binding passes it as the card click listener, so it receives card
        /// taps.
        /// </summary>
        private readonly AutoList2 myParent;

        private IOnLongClickListener mLongClickListener;

        public ListEventSettingAdapter2(List<NodeModeSetting> items, List<NodeUnit> pListUserUnit, AutoList2 pList)        // 모드 설정 리스트
        {
            lstEventUnit = items;
            lstNodeUserUnit = pListUserUnit;
            myParent = pList;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listeventsettingtype2, parent, false);

            // OnClick and OnMenuClick are passed as delegates so taps inside the holder surface as
            // this adapter's events.
            ListEventSettingAdapter2ViewHolder2 vh = new ListEventSettingAdapter2ViewHolder2(itemView, OnClick, OnMenuClick, mLongClickListener);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = holder as ListEventSettingAdapter2ViewHolder2;

            // The whole bind is wrapped so that a missing view or bad data only logs the
            // exception; the card may then show partly bound or stale content.
            try
            {
                item.imgActionMenu.Visibility = ViewStates.Visible;
                // Removing before adding keeps exactly one subscription on a recycled holder, so
                // one toggle never raises ItemUseFlag more than once.
                item.swUse.CheckedChange -= SwUse_CheckedChange;
                item.swUse.CheckedChange += SwUse_CheckedChange;
                // If the owner does not implement View.IOnClickListener, the cast yields null and
                // the card gets no click listener.
                item.cardView.SetOnClickListener(myParent as View.IOnClickListener);
                item.txtTitle.Text = string.Format("{0}", lstEventUnit[position].actionName);

                NodeModeSetting nodeTimer = lstEventUnit[position];

                // The tag must be set before swUse.Checked is assigned below, so that the change
                // handler compares against this row's setting and not the one the recycled holder
                // showed before.
                item.swUse.Tag = nodeTimer;

                NodeUnit unit = new NodeUnit();
                NodeUnit iunit = new NodeUnit();
                // Stores the current index in the setting so later handlers can map it back to its
                // row.
                nodeTimer.position = position;
                // Rows that are in use get dark text on white; unused rows are greyed out.
                // textView keeps the same blue in both cases.
                if (nodeTimer.isUse)
                {
                    item.txtTitle.SetTextColor(Color.ParseColor("#000000"));
                    item.layCardView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                    item.textView.SetTextColor(Color.ParseColor("#6d9dff"));
                    item.textView2.SetTextColor(Color.ParseColor("#000000"));
                    item.textView3.SetTextColor(Color.ParseColor("#000000"));
                }
                else
                {
                    item.txtTitle.SetTextColor(Color.ParseColor("#888888"));
                    item.layCardView.SetBackgroundColor(Color.ParseColor("#CCCCCC"));
                    item.textView.SetTextColor(Color.ParseColor("#6d9dff"));
                    item.textView2.SetTextColor(Color.ParseColor("#888888"));
                    item.textView3.SetTextColor(Color.ParseColor("#888888"));
                }

                if (nodeTimer.manager == "Y")
                {
                    item.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#DCD3E7"));
                }
                else
                {
                    item.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#EEEEEE"));
                }

                // Checked after the manager colour, so a setup row shows the green background even
                // when it is also a manager row.
                if (nodeTimer.setup == "Y")
                {
                    item.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#ABFACE"));
                }

                // Finds the unit the condition watches. Every lookup needs the same MAC address
                // and a unit id equal to orderNum as text. List.Find returns null when nothing
                // matches, so unit can be null when passed to EventUnitCondition.
                switch (nodeTimer.eConditionType)
                {
                    case Const.eScheduleConditionType.None:
                        unit = new NodeUnit();
                        break;
                    case Const.eScheduleConditionType.Sensor:
                        unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.SENSOR && n.unit_id == nodeTimer.orderNum.ToString());
                        break;
                    case Const.eScheduleConditionType.Relay:
                        unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.RELAY && n.unit_id == nodeTimer.orderNum.ToString());
                        break;

                    case Const.eScheduleConditionType.Tempertrue:
                    case Const.eScheduleConditionType.Humidity:
                    case Const.eScheduleConditionType.WaterLevel:
                        unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR && n.unit_id == nodeTimer.orderNum.ToString());
                        break;

                    // The regAddr value worked out in this block is not used by either lookup
                    // below.
                    case Const.eScheduleConditionType.Unit485:
                        {
                            int regAddr = nodeTimer.orderRegAddr;
                            if (nodeTimer.orderRegAddr2Byte >= 256)
                            {
                                regAddr = nodeTimer.orderRegAddr2Byte - (nodeTimer.orderRegAddr2Byte & 0xFF);
                            }

                            // First tries units whose start address equals orderRegAddr2Byte. If
                            // none match, it retries with newOrderRegAddr.
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr2Byte);
                            if (unit == null)
                            {
                                unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.newOrderRegAddr);
                            }
                        }
                        break;

                    case Const.eScheduleConditionType.Virtual485:
                        // Same two-step lookup as Unit485, except that the fallback matches the
                        // plain orderRegAddr.
                        unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr2Byte);
                        if (unit == null)
                        {
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr);
                        }
                        break;

                    default:
                        {
                            int conditionType = (int)nodeTimer.eConditionType;
                            // Condition types with numeric values 71 through 85 inclusive use the
                            // same 485 lookup as Virtual485. Any other unlisted type leaves unit
                            // as the empty NodeUnit created above.
                            if (conditionType >= 71 && conditionType <= 85)
                            {
                                unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr2Byte);
                                if (unit == null)
                                {
                                    unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr);
                                }
                            }
                        }
                        break;
                }

                // Finds the unit the action drives, keyed by actionNum. As with the condition, a
                // failed Find leaves iunit null, and an unlisted action type keeps the empty
                // NodeUnit.
                switch (nodeTimer.eActionType)
                {
                    case Const.eScheduleActionType.None:
                        iunit = new NodeUnit();
                        break;
                    case Const.eScheduleActionType.Relay:
                        iunit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.RELAY && n.unit_id == nodeTimer.actionNum.ToString());
                        break;
                    case Const.eScheduleActionType.Unit485:
                        {
                            int regAddr = nodeTimer.actionRegAddr2Byte;
                            // Clears the low byte to get the block's base address; for example,
                            // 0x0305 (773) gives 773 - 5 = 768 (0x0300). Any value below 256
                            // searches start address 1 instead.
                            if (nodeTimer.actionRegAddr2Byte >= 256)
                            {
                                regAddr = nodeTimer.actionRegAddr2Byte - (nodeTimer.actionRegAddr2Byte & 0xFF);
                            }
                            else
                            {
                                regAddr = 1;
                            }
                            iunit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.actionNum.ToString() && n.req_start_address == regAddr);
                            // Falls back to a unit whose start address equals the full two-byte
                            // register value.
                            if (iunit == null)
                            {
                                iunit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.actionNum.ToString() && n.req_start_address == nodeTimer.actionRegAddr2Byte);

                            }
                        }
                        break;
                    case Const.eScheduleActionType.IR:
                        // IR units are matched on ir_code rather than unit id.
                        iunit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.IR && n.ir_code == nodeTimer.actionNum);
                        break;
                    case Const.eScheduleActionType.Virtual485:
                        // Virtual 485 units of any of the four V_485 types match when their
                        // numeric iUnit_id equals actionNum; units on another MAC address never
                        // match.
                        iunit = lstNodeUserUnit.Find(n => { if (n.mac_address == nodeTimer.macAddress) { if (n.eUnitType == PelteLin.Const.eUnitType.V_485 || n.eUnitType == PelteLin.Const.eUnitType.V_485_2 || n.eUnitType == PelteLin.Const.eUnitType.V_485_SAVE || n.eUnitType == PelteLin.Const.eUnitType.V_485_SAVE_2) { return n.iUnit_id == nodeTimer.actionNum; } } return false; });
                        break;
                    default:
                        break;
                }

                string strDayOfWeek = PelteLin.Common.FuncStateString.DayOfWeekStringFromBinary(nodeTimer.dayOfWeekBin);
                string strTime = PelteLin.Common.FuncStateString.StartEndTimeCycle(nodeTimer);
                string strCondition = PelteLin.Common.FuncStateString.EventUnitCondition(nodeTimer, unit);
                string strAction = PelteLin.Common.FuncStateString.EventUnitAction(nodeTimer, iunit);


                // Setting Checked raises CheckedChange, but the handler does nothing because the
                // value already equals isUse.
                item.swUse.Checked = lstEventUnit[position].isUse;
                item.imgTitleLeft.SetImageResource(Resource.Drawable.icon_mode_1);
                // Alarm plus siren takes the first icon and alarm alone the second; siren without
                // alarm falls through to the default mode icon.
                if (lstEventUnit[position].isAlarm && lstEventUnit[position].isSiren)
                {
                    item.imgTitleRight.SetImageResource(Resource.Drawable.icon_mode_alaram_siren);
                }
                else if (lstEventUnit[position].isAlarm)
                {
                    item.imgTitleRight.SetImageResource(Resource.Drawable.icon_mode_alaram_only);
                }
                else
                {
                    item.imgTitleRight.SetImageResource(Resource.Drawable.icon_mode_1);
                }

                // Developer users also see the event key after the schedule text.
                if (BeanFactory.User.Developer == true)
                {
                    item.textView.Text = string.Format("{0} {1} ({2})", strDayOfWeek, strTime, nodeTimer.eventKey);
                }
                else
                {
                    item.textView.Text = string.Format("{0} {1}", strDayOfWeek, strTime);
                }
                item.textView2.Text = strCondition;
                item.textView3.Text = strAction;

                // Only users with manager rights can toggle a manager-owned entry; other entries
                // can always be toggled.
                if (lstEventUnit[position].isManager)
                {
                    item.imgTitleLeft.SetImageResource(Resource.Drawable.auto_list_bottom_box_important);
                    item.imgTitleLeft.Visibility = ViewStates.Visible;
                    if (BeanFactory.User.UserAuth.Manager == true)
                    {
                        item.swUse.Enabled = true;
                    }
                    else
                    {
                        item.swUse.Enabled = false;
                    }
                }
                else
                {
                    item.imgTitleLeft.SetImageResource(Resource.Drawable.icon_auto_center_box_manager);
                    item.imgTitleLeft.Visibility = ViewStates.Visible;
                    item.swUse.Enabled = true;
                }

                // Both tags hold the bound setting, so the owner's click and menu handlers can
                // tell which entry was tapped.
                item.imgActionMenu.Tag = nodeTimer;
                item.cardView.Tag = nodeTimer;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs only if the holder calls it; it forwards the sender and adapter position to
        /// ItemClick subscribers.
        /// </summary>
        void OnClick(object sender, int position)
        {
            if (ItemClick != null)
            {
                ItemClick(sender, position);
            }
        }

        /// <summary>
        /// Called by the holder's menu icon, passing the icon view and the holder position on to
        /// ItemMenuClick subscribers.
        /// </summary>
        void OnMenuClick(object sender, int position)
        {
            if (ItemMenuClick != null)
            {
                ItemMenuClick(sender, position);
            }
        }

        /// <summary>
        /// Reads the setting from the switch's tag. It acts only when the new checked state differs
        /// from isUse, so the assignment made during binding is ignored and only real user toggles
        /// are reported.
        /// </summary>
        void SwUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                var sws = (sender as ToggleButton).Tag as NodeModeSetting;

                if (e.IsChecked != sws.isUse)
                {
                    sws.isUse = e.IsChecked;

                    if (ItemUseFlag != null)
                    {
                        // Raised with the setting as sender and the new flag converted by
                        // ExternalMethod.ToInt.
                        ItemUseFlag(sws, ExternalMethod.ToInt(sws.isUse));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public override int ItemCount
        {
            get
            {
                return lstEventUnit.Count;
            }
        }

        private void OnClick(int position)
        {
            if (ItemClick != null)
            {
                ItemClick(lstEventUnit[position], position);
            }
        }

        /// <summary>
        /// Called by the touch helper for each drag step. It returns true when the move was applied
        /// and false if an exception was logged.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                if (OnMove != null)
                {
                    // Captured before reordering, so subscribers receive the setting that is being
                    // dragged, while the list still has its old order.
                    NodeModeSetting nmCopy = lstEventUnit[fromPosition];

                    OnMove(this, nmCopy);
                }
                // Adjacent swaps carry the item to its target and shift the rows in between by
                // one. For example, moving from 1 to 3 swaps (1,2) then (2,3), so the old items 2
                // and 3 end up at 1 and 2.
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                        ExternalMethod.Swap(lstEventUnit, i, i + 1);
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                        ExternalMethod.Swap(lstEventUnit, i, i - 1);
                }

                // Renumbers every entry so that each stored position matches its new index after
                // the move.
                for (int n = 0; n < lstEventUnit.Count; n++)
                {
                    lstEventUnit[n].position = n;
                }

                positionChange = true;
                // Only a move is reported, not a full refresh, so the rows keep their views and
                // drag animation.
                NotifyItemMoved(fromPosition, toPosition);

                return true;
            }
            catch (Exception ex)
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
    /// Holds the views of one card and hooks up its menu icon and long-press handling.
    /// </summary>
    public class ListEventSettingAdapter2ViewHolder2 : RecyclerView.ViewHolder
    {
        public ToggleButton swUse { get; private set; }
        public ImageView imgTitleLeft { get; private set; }
        public ImageView imgTitleRight { get; private set; }
        public TextView txtTitle { get; private set; }
        public TextView textView { get; private set; }
        public TextView textView2 { get; private set; }
        public TextView textView3 { get; private set; }
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }
        public LinearLayout layCardViewSub1 { get; private set; }
        public ImageView imgActionMenu { get; private set; }

        /// <summary>
        /// Only listenerMenu and longClicklistener are wired here; the listener argument is not
        /// attached to any view.
        /// </summary>
        public ListEventSettingAdapter2ViewHolder2(View itemView, Action<object, int> listener, Action<object, int> listenerMenu, IOnLongClickListener longClicklistener)
            : base(itemView)
        {
            try
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.card_view);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub1);
                swUse = itemView.FindViewById<ToggleButton>(Resource.Id.swUse);
                imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgTitleLeft);
                imgTitleRight = itemView.FindViewById<ImageView>(Resource.Id.imgTitleRight);
                txtTitle = itemView.FindViewById<TextView>(Resource.Id.txtTitle);
                textView = itemView.FindViewById<TextView>(Resource.Id.textView);
                textView2 = itemView.FindViewById<TextView>(Resource.Id.textView2);
                textView3 = itemView.FindViewById<TextView>(Resource.Id.textView3);

                imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                imgActionMenu.Click += (sender, e) =>
                {
                    // Reports the holder's position at the time of the tap rather than at bind
                    // time, so it stays correct after the list is reordered.
                    listenerMenu(imgActionMenu, this.Position);
                };

                // Long presses on the whole card go through LongClickListenerHelper with this
                // holder and the given listener.
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
