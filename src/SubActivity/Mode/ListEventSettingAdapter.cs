/*
 * Shows a list of schedule and event settings as cards in a RecyclerView, lets the user switch
 * each one on or off, and lets them reorder the list by dragging. For each setting,
 * OnBindViewHolder looks up the unit used by its condition and the unit used by its action in
 * lstNodeUserUnit, matching on MAC address, unit type or location, and an id or register address.
 * It passes those units to FuncStateString to build the card's text. The on/off switch, the menu
 * icon and the card each carry the bound setting in their Tag, so handlers can work on the setting
 * itself instead of an index. OnItemMove changes the same list object the caller passed in,
 * renumbers every position and sets positionChange so the caller can tell the order was edited.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;
using Newtonsoft.Json;
using PelteLin.Models;
using PelteLin.Simple;
using AndroidX.AppCompat.App;
using PelteLin.Common;

namespace PelteLin.SubActivity.Mode
{
    /// <summary>
    /// Adapter for event settings, and also the drag-and-drop target through
    /// IItemTouchHelperAdapter, so its list order is the order the user sees.
    /// </summary>
    public class ListEventSettingAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        /// <summary>
        /// Set to true by OnItemMove after any reorder; nothing in this class sets it back to
        /// false, so the owner must read and clear it.
        /// </summary>
        public bool positionChange = false;

        /// <summary>
        /// The same list object the constructor received, so swaps, position renumbering and isUse
        /// changes made here are visible to the caller.
        /// </summary>
        public List<NodeModeSetting> lstEventUnit;

        /// <summary>
        /// Pool of units that the condition and action lookups in OnBindViewHolder search; it is
        /// only read here.
        /// </summary>
        public List<NodeUnit> lstNodeUserUnit;

        /// <summary>
        /// Registered as the click listener of every card, so card taps go straight to this parent
        /// instead of through ItemClick.
        /// </summary>
        private readonly AutoList myParent;

        /// <summary>
        /// Raised with the setting at fromPosition before any swap happens, so handlers see the
        /// item while it is still at its old index.
        /// </summary>
        public event EventHandler<NodeModeSetting> OnMove;

        /// <summary>
        /// Raised only when the switch state really differs from isUse; the argument is the new
        /// state converted with ToInt.
        /// </summary>
        public event EventHandler<int> ItemUseFlag;

        public event EventHandler<int> ItemClick;

        public event EventHandler<int> ItemMenuClick;

        private IOnLongClickListener mLongClickListener;

        public override int ItemCount => lstEventUnit.Count;

        /// <summary>
        /// Keeps references to both lists and does not copy them, so later changes to either list
        /// on either side are shared.
        /// </summary>
        public ListEventSettingAdapter(List<NodeModeSetting> items, List<NodeUnit> pListUserUnit, AutoList pList)
        {
            lstEventUnit = items;
            lstNodeUserUnit = pListUserUnit;
            myParent = pList;
        }

        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.ListEventSetting2Item, parent, false);

            // The holder sends menu taps and long clicks through the delegates and listener given
            // here, so each holder reports events through this adapter instance.
            var vh = new ListEventSettingAdapter2ViewHolder(itemView, OnClick, OnMenuClick, this.mLongClickListener);
            return vh;
        }

        // Replace the contents of a view (invoked by the layout manager)
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            {
                // The handler is removed before it is added, because holders are recycled; without
                // this, each rebind would attach one more copy and a single toggle would fire
                // ItemUseFlag several times.
                var myHolder = holder as ListEventSettingAdapter2ViewHolder;

                try
                {
                    myHolder.imgActionMenu.Visibility = ViewStates.Visible;

                    myHolder.swUse.CheckedChange -= SwUse_CheckedChange;
                    myHolder.swUse.CheckedChange += SwUse_CheckedChange;

                    // Every card shares myParent as its click listener, and cardView.Tag (set at
                    // the end) tells the parent which setting was tapped.
                    myHolder.cardView.SetOnClickListener(myParent);
                    // Replace the contents of the view with that element
                    myHolder.txtTitle.Text = $"{lstEventUnit[position].actionName}";
                    var nodeTimer = lstEventUnit[position];

                    var btn = myHolder.swUse;
                    // SwUse_CheckedChange reads the setting back from this Tag, so it must be set
                    // before swUse.Checked is assigned further down.
                    btn.Tag = nodeTimer;

                    // Both units start out empty, not null, so a condition or action type that no
                    // case below handles still gives FuncStateString an object; a failed Find can
                    // still leave them null.
                    NodeUnit unit = new NodeUnit();
                    NodeUnit actionUnit = new NodeUnit();
                    // Stores the current index on the setting; OnItemMove keeps it up to date
                    // after reordering.
                    nodeTimer.position = position;

                    // Enabled settings get dark text on white, disabled ones grey text on a grey
                    // card; the first line stays blue either way.
                    if (nodeTimer.isUse)
                    {
                        myHolder.txtTitle.SetTextColor(Color.ParseColor("#000000"));
                        myHolder.layCardView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));

                        myHolder.textView.SetTextColor(Color.ParseColor("#6d9dff"));
                        myHolder.textView2.SetTextColor(Color.ParseColor("#000000"));
                        myHolder.textView3.SetTextColor(Color.ParseColor("#000000"));
                    }
                    else
                    {
                        myHolder.txtTitle.SetTextColor(Color.ParseColor("#888888"));
                        myHolder.layCardView.SetBackgroundColor(Color.ParseColor("#CCCCCC"));

                        myHolder.textView.SetTextColor(Color.ParseColor("#6d9dff"));
                        myHolder.textView2.SetTextColor(Color.ParseColor("#888888"));
                        myHolder.textView3.SetTextColor(Color.ParseColor("#888888"));
                    }

                    // The sub-panel colour first reflects the manager flag, and then the setup
                    // flag can override it, because the setup colour is applied last.
                    if (nodeTimer.manager == "Y")
                    {
                        myHolder.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#DCD3E7"));
                    }
                    else
                    {
                        myHolder.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#EEEEEE"));
                    }

                    if (nodeTimer.setup == "Y")
                    {
                        myHolder.layCardViewSub1.SetBackgroundColor(Color.ParseColor("#ABFACE"));
                    }

                    // Chooses the unit the condition refers to; for the simple types, the unit_id
                    // string must equal orderNum, so an orderNum of 3 matches unit_id "3".
                    switch (nodeTimer.eConditionType)
                    {
                        case Const.eScheduleConditionType.None:
                            unit = new NodeUnit();
                            break;
                        case Const.eScheduleConditionType.Sensor:
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                      n.eUnitType == Const.eUnitType.SENSOR &&
                                                                      n.unit_id == nodeTimer.orderNum.ToString());
                            break;
                        case Const.eScheduleConditionType.Relay:
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                      n.eUnitType == Const.eUnitType.RELAY &&
                                                                      n.unit_id == nodeTimer.orderNum.ToString());
                            break;
                        // Temperature, humidity and water level conditions all read from the same
                        // ENVIRONMENT_SENSOR unit that has the matching id.
                        case Const.eScheduleConditionType.Tempertrue:
                        case Const.eScheduleConditionType.Humidity:
                        case Const.eScheduleConditionType.WaterLevel:
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                      n.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR &&
                                                                      n.unit_id == nodeTimer.orderNum.ToString());
                            break;
                        case Const.eScheduleConditionType.Unit485:
                            int myAddres = nodeTimer.orderRegAddr;
                            // For values of 256 or more, this clears the low byte: 0x0312 (786)
                            // minus 0x12 (18) gives 0x0300 (768).
                            if (nodeTimer.orderRegAddr2Byte >= 256)
                            {
                                myAddres = nodeTimer.orderRegAddr2Byte - (nodeTimer.orderRegAddr2Byte & 0xff);
                            }
                            // The first try matches the register start address against
                            // orderRegAddr2Byte as it stands; if no unit has that address, the
                            // lookup is repeated with newOrderRegAddr.
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                             n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                                                             n.unit_id == nodeTimer.orderNum.ToString() &&
                                                             n.req_start_address == nodeTimer.orderRegAddr2Byte);
                            if (unit != null)
                                break;

                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                             n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                                                             n.unit_id == nodeTimer.orderNum.ToString() &&
                                                             n.req_start_address == nodeTimer.newOrderRegAddr);
                            break;
                        case Const.eScheduleConditionType.Virtual485:
                        default:
                            // Virtual485 and any condition code from 71 to 85 use the 485 lookup.
                            // Any other code leaves unit as the empty NodeUnit from above; for
                            // example, code 70 breaks here and code 75 goes on.
                            int conditionCode = (int)nodeTimer.eConditionType;
                            if (nodeTimer.eConditionType != Const.eScheduleConditionType.Virtual485 &&
                                (conditionCode < 71 || conditionCode > 85))
                                break;

                            // Looks up by orderRegAddr2Byte first and falls back to orderRegAddr,
                            // so either address form can find the unit.
                            unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                             n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                                                             n.unit_id == nodeTimer.orderNum.ToString() &&
                                                             n.req_start_address == nodeTimer.orderRegAddr2Byte);
                            if (unit == null)
                            {
                                unit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                 n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                                                                 n.unit_id == nodeTimer.orderNum.ToString() &&
                                                                 n.req_start_address == nodeTimer.orderRegAddr);
                            }
                            break;
                    }

                    // Chooses the unit the action targets, matched on actionNum; an action type
                    // with no case here keeps the empty NodeUnit.
                    switch (nodeTimer.eActionType)
                    {
                        case Const.eScheduleActionType.None:
                            actionUnit = new NodeUnit();
                            break;
                        case Const.eScheduleActionType.Relay:
                            actionUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                   n.eUnitType == Const.eUnitType.RELAY &&
                                                                   n.unit_id == nodeTimer.actionNum.ToString());
                            break;
                        case Const.eScheduleActionType.Unit485:
                            // A register of 256 or more is reduced to its high-byte base, for
                            // example 0x0205 becomes 0x0200. Anything under 256 is tried as
                            // address 1 first.
                            int regAddr = nodeTimer.actionRegAddr2Byte;
                            if (nodeTimer.actionRegAddr2Byte >= 256)
                            {
                                regAddr = nodeTimer.actionRegAddr2Byte - (nodeTimer.actionRegAddr2Byte & 0xff);
                            }
                            else
                                regAddr = 1;

                            actionUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                  n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                                                                  n.unit_id == nodeTimer.actionNum.ToString() &&
                                                                  n.req_start_address == regAddr);
                            // If the derived address finds nothing, the raw actionRegAddr2Byte is
                            // tried; for example, 5 is first tried as 1 and then as 5.
                            if (actionUnit == null)
                            {
                                actionUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                       n.eUnitLocation == Const.eUnitLocation.UNIT485 &&
                                                                       n.unit_id == nodeTimer.actionNum.ToString() &&
                                                                       n.req_start_address == nodeTimer.actionRegAddr2Byte);
                            }
                            break;
                        case Const.eScheduleActionType.IR:
                            // IR actions match by ir_code instead of unit_id, with actionNum
                            // holding the code.
                            actionUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                   n.eUnitType == Const.eUnitType.IR &&
                                                                   n.ir_code == nodeTimer.actionNum);
                            break;
                        case Const.eScheduleActionType.IR_485:
                            // One-channel IR over 485 needs both the code (actionNum) and the unit
                            // id (actionValue) to match.
                            actionUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                   n.eUnitType == Const.eUnitType.IR_1CH &&
                                                                   n.ir_code == nodeTimer.actionNum &&
                                                                   n.unit_id == nodeTimer.actionValue.ToString());
                            break;
                        case Const.eScheduleActionType.Virtual485:
                            // Any of the four virtual 485 unit types matches, as long as its
                            // numeric iUnit_id equals actionNum.
                            actionUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress &&
                                                                  (n.eUnitType == Const.eUnitType.V_485 ||
                                                                   n.eUnitType == Const.eUnitType.V_485_2 ||
                                                                   n.eUnitType == Const.eUnitType.V_485_SAVE ||
                                                                   n.eUnitType == Const.eUnitType.V_485_SAVE_2) &&
                                                                   n.iUnit_id == nodeTimer.actionNum);
                            break;
                    }

                    // All the card text comes from FuncStateString; the condition and action
                    // strings depend on the units found above, which may be empty or null.
                    string strDayOfWeek = FuncStateString.DayOfWeekStringFromBinary(nodeTimer.dayOfWeekBin);
                    string strShortStartEndTime = FuncStateString.StartEndTimeCycle(nodeTimer);
                    string strConditonText = FuncStateString.EventUnitCondition(nodeTimer, unit);
                    string strActionText = FuncStateString.EventUnitAction(nodeTimer, actionUnit);
                    //========================제어 On/Off UI==================================
                    myHolder.swUse.Checked = lstEventUnit[position].isUse;
                    myHolder.imgTitleLeft.SetImageResource(Resource.Drawable.schedule);

                    // The right icon shows siren-plus-alarm only when both flags are set, an alarm
                    // alone when only isAlarm is set, and a schedule icon otherwise.
                    if (lstEventUnit[position].isAlarm && lstEventUnit[position].isSiren)
                    {
                        myHolder.imgTitleRight.SetImageResource(Resource.Drawable.alarm_siren);
                    }
                    else if (lstEventUnit[position].isAlarm)
                    {
                        myHolder.imgTitleRight.SetImageResource(Resource.Drawable.alarm_red);
                    }
                    else
                    {
                        myHolder.imgTitleRight.SetImageResource(Resource.Drawable.schedule);
                    }

                    // Users with the Setup flag also see the setting's eventKey in brackets after
                    // the day and time text.
                    if (BeanFactory.User.Setup)
                    {
                        myHolder.textView.Text = $"{strDayOfWeek} {strShortStartEndTime} ({nodeTimer.eventKey})";
                    }
                    else
                    {
                        myHolder.textView.Text = $"{strDayOfWeek} {strShortStartEndTime}";
                    }
                    myHolder.textView2.Text = strConditonText;
                    myHolder.textView3.Text = strActionText;

                    // Manager-owned settings can be toggled only by users with Manager authority;
                    // settings not owned by a manager can always be toggled.
                    if (lstEventUnit[position].isManager)
                    {
                        myHolder.imgTitleLeft.SetImageResource(Resource.Drawable.smart_man2);
                        myHolder.imgTitleLeft.Visibility = ViewStates.Visible;
                        if (BeanFactory.User.UserAuth.Manager)
                        {
                            myHolder.swUse.Enabled = true;
                        }
                        else
                        {
                            myHolder.swUse.Enabled = false;
                        }
                    }
                    else
                    {
                        myHolder.imgTitleLeft.SetImageResource(Resource.Drawable.smart_person);
                        myHolder.imgTitleLeft.Visibility = ViewStates.Visible;
                        myHolder.swUse.Enabled = true;
                    }
                    // The menu icon and the card carry the setting, so their handlers can tell
                    // which item was used.
                    myHolder.imgActionMenu.Tag = nodeTimer;
                    myHolder.cardView.Tag = nodeTimer;
                }
                catch (Exception e) { FuncLog.LogWrite(e); }
            }
        }

        /// <summary>
        /// Passes item taps on with the view that was tapped as sender and the holder's position.
        /// </summary>
        private void OnClick(object sender, int position)
        {
            if (ItemClick != null)
                ItemClick(sender, position);
        }

        /// <summary>
        /// Passes menu icon taps on with the icon as sender and the holder position it had when
        /// tapped.
        /// </summary>
        private void OnMenuClick(object sender, int position)
        {
            if (ItemMenuClick != null)
                ItemMenuClick(sender, position);
        }

        /// <summary>
        /// Runs for user taps and also when OnBindViewHolder sets Checked on a recycled switch.
        /// </summary>
        private void SwUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                NodeModeSetting nodeModeSetting = (NodeModeSetting)((ToggleButton)sender).Tag;
                // When Checked is set during binding, it already equals isUse, so this check keeps
                // rebinding from raising ItemUseFlag; only a real change updates the model and
                // notifies.
                if (e.IsChecked != nodeModeSetting.isUse)
                {
                    nodeModeSetting.isUse = e.IsChecked;
                    if (ItemUseFlag != null)
                        ItemUseFlag(nodeModeSetting, ((bool)nodeModeSetting.isUse).ToInt());
                }

            }
            catch (Exception sw)
            { FuncLog.LogWrite(sw); }
        }

        /// <summary>
        /// Raises ItemClick with the setting itself as sender, not the view.
        /// </summary>
        private void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(lstEventUnit[position], position);
        }

        //드래그 드랍 리턴을 받기 위해 호출 let
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            // Errors are logged and false is returned; the list may then be partly reordered, and
            // NotifyItemMoved will not have run.
            try
            {
                if (OnMove != null)
                {
                    // The moved setting is read before the swaps, while it is still at
                    // fromPosition.
                    var modeSet = lstEventUnit[fromPosition];
                    OnMove(this, modeSet);
                }

                // Swapping neighbours one step at a time moves one item and shifts the others
                // along. For example, moving from 1 to 3 turns [A,B,C,D] into [A,C,B,D] and then
                // [A,C,D,B].
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                    {
                        ExternalMethod.Swap(lstEventUnit, i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                    {
                        ExternalMethod.Swap(lstEventUnit, i, i - 1);
                    }
                }

                // Every item is renumbered, not only the two ends, because each item between
                // fromPosition and toPosition has shifted by one.
                for (int i = 0; i < lstEventUnit.Count; i++)
                {
                    lstEventUnit[i].position = i;
                }

                positionChange = true;

                // The RecyclerView is told about the move only after the backing list matches it,
                // so the next bind reads the new order.
                NotifyItemMoved(fromPosition, toPosition);
                return true;
            }
            catch (Exception eMoveItem)
            { FuncLog.LogWrite(eMoveItem); }
            return false;
        }

        public void OnItemDismiss(int position)
        {
        }
    }

    /// <summary>
    /// Holds the views of one ListEventSetting2Item card, looked up once when the holder is created
    /// so later binds only change their contents.
    /// </summary>
    public class ListEventSettingAdapter2ViewHolder : RecyclerView.ViewHolder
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
        /// Takes the menu tap delegate and the long-click listener and attaches them in the
        /// constructor; the item tap delegate passed as listener is not attached here.
        /// </summary>
        public ListEventSettingAdapter2ViewHolder(View itemView, Action<object, int> listener,
                                                Action<object, int> listenerMenu,
                                                IOnLongClickListener longClicklistener)
                                                : base(itemView)
        {
            // If any lookup or wiring fails, the error is logged and later properties can stay
            // null, which OnBindViewHolder's own catch then absorbs.
            try
            {
                // Locate and cache view references:
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardviewDevice);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.linearLayout3);
                layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.linearLayout4);

                swUse = itemView.FindViewById<ToggleButton>(Resource.Id.switchUse);
                imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgTitleLeft);
                imgTitleRight = itemView.FindViewById<ImageView>(Resource.Id.imgTitleRight);
                txtTitle = itemView.FindViewById<TextView>(Resource.Id.txtTitle);
                textView = itemView.FindViewById<TextView>(Resource.Id.txtCondition);
                textView2 = itemView.FindViewById<TextView>(Resource.Id.txtConditionValue);
                textView3 = itemView.FindViewById<TextView>(Resource.Id.txtActionValue);

                imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                // Position is read when the tap happens, not when the holder is created, so a
                // recycled holder reports its current row.
                imgActionMenu.Click += (sender, e) => listenerMenu(imgActionMenu, Position);
                // The long-click listener is wrapped together with this holder, so the helper can
                // tell which row was long-pressed.
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));

            }
            catch (Exception eMoveItem)
            { FuncLog.LogWrite(eMoveItem); }
        }
    }
}
