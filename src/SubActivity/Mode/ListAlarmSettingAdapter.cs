/*
 * Binds a list of alarm schedule settings to card rows in a RecyclerView and reports user actions
 * back through events. OnBindViewHolder fills each card from one NodeModeSetting, and looks up the
 * unit its condition refers to in the shared unit list to build the condition text. The enable
 * switch, the menu icon and drag reordering each raise events instead of saving anything
 * themselves. The item list is held by reference, so the caller sees reorders and isUse changes
 * directly. Most handlers catch and log exceptions, leaving the row or move half applied rather
 * than crashing.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;

namespace PelteLin.SubActivity.Mode
{
    public class ListAlarmSettingAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        /// <summary>
        /// Set to true after any drag reorder and never cleared here, so the owner can tell that
        /// the order differs from what was loaded.
        /// </summary>
        public bool positionChange;

        //--------------------------------------------------
        public List<NodeModeSetting> lstEventUnit;
        /// <summary>
        /// Units that conditions are resolved against in OnBindViewHolder. It is searched by MAC
        /// address, unit type or location, and unit id.
        /// </summary>
        public List<NodeUnit> lstNodeUserUnit;

        //------------------------------
        private readonly AlarmList myParent;
        private IOnLongClickListener mLongClickListener;

        /// <summary>
        /// OnMove carries the dragged item before the list is reordered. ItemUseFlag carries the
        /// toggled item as sender and its new isUse state as an int. ItemClick and ItemMenuClick
        /// carry the row position.
        /// </summary>
        public event EventHandler<NodeModeSetting> OnMove;
        public event EventHandler<int> ItemUseFlag;
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;

        //--------------------------------------------------
        // Init
        public ListAlarmSettingAdapter(List<NodeModeSetting> items, List<NodeUnit> pListUserUnit, AlarmList pList)
        {
            // Both lists are stored as references, not copied, so OnItemMove and the switch
            // handler change the caller's own collections.
            this.lstEventUnit = items;
            this.lstNodeUserUnit = pListUserUnit;
            this.myParent = pList;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_alarm_setting_card, parent, false);
            // The holder gets this adapter's click and menu callbacks, plus the long-click
            // listener field, at creation time, because holders are reused across positions.
            var vh = new ListEventSettingAdapter2ViewHolder(itemView, OnClick, OnMenuClick, mLongClickListener);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Every field written below belongs to one holder, which may be showing a different
            // item from an earlier bind. Each branch therefore sets both states explicitly, so
            // nothing from the old item carries over.
            ListEventSettingAdapter2ViewHolder vh = holder as ListEventSettingAdapter2ViewHolder;

            try
            {
                vh.imgActionMenu.Visibility = ViewStates.Visible;
                // 콜백함수 끊어 주고 진행
                vh.swUse.CheckedChange -= SwUse_CheckedChange;
                // Removing the handler before adding it keeps a recycled holder from stacking
                // several subscriptions, which would fire ItemUseFlag more than once per toggle.
                vh.swUse.CheckedChange += SwUse_CheckedChange;

                vh.cardView.SetOnClickListener(myParent);

                // event title
                vh.txtTitle.Text = $"{lstEventUnit[position].actionName}";

                var nodeTimer = lstEventUnit[position];
                // The tag must be set before swUse.Checked is assigned further down, so that a
                // resulting CheckedChange reads this item and not the holder's previous one.
                vh.swUse.Tag = nodeTimer;    // tag for changed action

                NodeUnit nMyUnit = new NodeUnit();
                NodeUnit nMyUnit2 = new NodeUnit();

                // 순서 
                nodeTimer.position = position;

                // Enabled items use the normal text and background colors. Disabled ones get
                // greyed text and a grey card, while textView keeps the same accent color in both.
                if (nodeTimer.isUse)
                {
                    vh.txtTitle.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
                    vh.layCardView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    vh.textView.SetTextColor(Android.Graphics.Color.ParseColor("#6d9dff"));
                    vh.textView2.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
                }
                else
                {
                    vh.txtTitle.SetTextColor(Android.Graphics.Color.ParseColor("#888888"));
                    vh.layCardView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#CCCCCC"));
                    vh.textView.SetTextColor(Android.Graphics.Color.ParseColor("#6d9dff"));
                    vh.textView2.SetTextColor(Android.Graphics.Color.ParseColor("#888888"));
                }

                if (nodeTimer.manager == "Y")
                {
                    vh.layCardViewSub1.SetBackgroundColor(Android.Graphics.Color.ParseColor("#DCD3E7"));
                }
                else
                {
                    vh.layCardViewSub1.SetBackgroundColor(Android.Graphics.Color.ParseColor("#EEEEEE"));
                }

                // This runs after the manager check, so an item with setup "Y" gets this
                // background even when manager is also "Y".
                if (nodeTimer.setup == "Y")
                {
                    vh.layCardViewSub1.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ABFACE"));
                }


                // Start End Setting
                switch (nodeTimer.eConditionType)
                {
                    case Const.eScheduleConditionType.None:
                        nMyUnit = new NodeUnit();
                        break;
                    case Const.eScheduleConditionType.Sensor:
                        // List.Find returns null when no unit matches. That null, or the empty
                        // NodeUnit in the None case, is what EventUnitCondition receives.
                        nMyUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.SENSOR && n.unit_id == nodeTimer.orderNum.ToString());
                        break;
                    case Const.eScheduleConditionType.Relay:
                        nMyUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.RELAY && n.unit_id == nodeTimer.orderNum.ToString());
                        break;
                    case Const.eScheduleConditionType.Tempertrue:
                    case Const.eScheduleConditionType.Humidity:
                    case Const.eScheduleConditionType.WaterLevel:
                        nMyUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR && n.unit_id == nodeTimer.orderNum.ToString());
                        break;
                    case Const.eScheduleConditionType.Unit485:
                    case Const.eScheduleConditionType.Virtual485:
                        int nAddr2Byte = nodeTimer.orderRegAddr;

                        // 485이 2Byte sensor 이던 1Byte sensor 이던
                        // nodeTimer.orderRegAddr 1Byte Addr
                        // nodeTimer.orderRegAddr2Byte 2Byte Addr
                        // 따라서, nodeTimer.orderRegAddr2Byte 가 더 크다면 1Byte Sensor 입니다.
                        if (nodeTimer.orderRegAddr2Byte >= 256)
                        {
                            // Clearing the low byte keeps only the high part. For example, 0x1234
                            // minus 0x34 gives 0x1200. The lookup below matches on
                            // orderRegAddr2Byte directly, however.
                            nAddr2Byte = nodeTimer.orderRegAddr2Byte - (nodeTimer.orderRegAddr2Byte & 0xFF);
                        }

                        nMyUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr2Byte);
                        break;
                    default:
                        // 485 계열 조건 타입
                        int nConditionType = (int)nodeTimer.eConditionType;
                        // Condition type values 71 through 85 that have no case of their own are
                        // resolved the same way as Unit485: by MAC, the RS-485 location, unit id
                        // and start register.
                        if (nConditionType >= 71 && nConditionType <= 85)
                        {
                            nMyUnit = lstNodeUserUnit.Find(n => n.mac_address == nodeTimer.macAddress && n.eUnitLocation == Const.eUnitLocation.UNIT485 && n.unit_id == nodeTimer.orderNum.ToString() && n.req_start_address == nodeTimer.orderRegAddr2Byte);
                        }
                        break;
                }

                string strDayOfWeek = FuncStateString.DayOfWeekStringFromBinary(nodeTimer.dayOfWeekBin);
                string strStartEnd = FuncStateString.StartEndTimeCycle(nodeTimer);
                string strRelayCondi = FuncStateString.EventUnitCondition(nodeTimer, nMyUnit);

                // Assigning Checked can fire SwUse_CheckedChange. Because the value equals isUse,
                // the handler's comparison skips it, so binding never raises ItemUseFlag.
                vh.swUse.Checked = lstEventUnit[position].isUse;

                vh.imgTitleLeft.SetImageResource(Resource.Drawable.blank_alarm);
                // Alarm plus siren shows the active bell, alarm alone shows the plain bell, and
                // anything else clears the right icon.
                if (lstEventUnit[position].isAlarm && lstEventUnit[position].isSiren)
                {
                    vh.imgTitleRight.SetImageResource(Resource.Drawable.ic_notifications_active_on);
                }
                else if (lstEventUnit[position].isAlarm)
                {
                    vh.imgTitleRight.SetImageResource(Resource.Drawable.ic_notifications_black_on);
                }
                else
                {
                    vh.imgTitleRight.SetImageResource(Resource.Drawable.blank_alarm);
                }

                if (BeanFactory.User.Setup) // setup
                {
                    // In setup mode the event key is appended to the schedule text, for example
                    // "Mon Tue 08:00-09:00 (12)".
                    vh.textView.Text = $"{strDayOfWeek} {strStartEnd} ({nodeTimer.eventKey})";
                }
                else
                {
                    vh.textView.Text = $"{strDayOfWeek} {strStartEnd}";
                }
                
                vh.textView2.Text = $"{strRelayCondi}";

                // Manager-owned items show a lock, and their switch is usable only by a user with
                // manager authority. All other items always get an enabled switch.
                if (lstEventUnit[position].isManager)
                {
                    vh.imgTitleLeft.SetImageResource(Resource.Drawable.ic_lock_black);
                    vh.imgTitleLeft.Visibility = ViewStates.Visible;

                    // Manager는 users 화면으로 들어가지 않는다. ??? 20201204
                    if (BeanFactory.User.UserAuth.Manager)
                    {
                        vh.swUse.Enabled = true;
                    }
                    else
                    {
                        vh.swUse.Enabled = false;
                    }
                }
                else
                {
                    vh.imgTitleLeft.SetImageResource(Resource.Drawable.blank_checknum);
                    vh.imgTitleLeft.Visibility = ViewStates.Visible;

                    vh.swUse.Enabled = true;
                }

                // tag data add
                vh.imgActionMenu.Tag = lstEventUnit[position];
                // These tags let click handlers outside the adapter read the item directly from
                // the clicked view.
                vh.cardView.Tag = lstEventUnit[position];
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        //--------------------------------------------------------------------------------
        // UI Control

        //--------------------------------------------------
        // 스위치
        private void OnClick(object sender, int position)
        {
            ItemClick?.Invoke(sender, position);
        }

        private void OnMenuClick(object sender, int position)
        {
            ItemMenuClick?.Invoke(sender, position);
        }

        /// <summary>
        /// The sender is the switch whose Tag was set to the item in OnBindViewHolder. Only a real
        /// change from isUse updates the model and notifies listeners.
        /// </summary>
        private void SwUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                // sender는 '사용'버튼을 받는다.
                // nodeActuator는 item LongClick할 때 넘긴다.
                var nodeTimer = (NodeModeSetting)((ToggleButton)sender).Tag;

                if (e.IsChecked != nodeTimer.isUse)
                {
                    nodeTimer.isUse = e.IsChecked;

                    // The item is passed as sender so the listener can persist that specific
                    // setting without looking it up by position.
                    ItemUseFlag?.Invoke(nodeTimer, nodeTimer.isUse.ToInt());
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

        /// <summary>
        /// Unlike the overload above, this raises ItemClick with the item itself as sender instead
        /// of the clicked view.
        /// </summary>
        private void OnClick(int position)
        {
            ItemClick?.Invoke(lstEventUnit[position], position);
        }

        // Drag n Drop position change
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            // 옮길때 데이터 저장. 다시 리스트 시간 갱신한다.
            try
            {
                // 변경전 position값으로 db업데이트 한다.(ex. 원래값: 13, 변경: 2, 변경할 대상 모드14 sn=13)
                // 변경할 대상 모드번호를 알 수 없기 때문에
                // OnMove에서 DB 변경 대상을 찾아 임시DB값으로 요청한 Dev 번호로 업데이트 한다.

                if (OnMove != null)
                {
                    // OnMove is raised before the swap, so the handler sees the item's position
                    // value from before the move.
                    var nNodeMode = lstEventUnit[fromPosition];

                    OnMove(this, nNodeMode);
                }

                // 변경
                if (fromPosition < toPosition)
                {
                    // Adjacent swaps shift the dragged item one slot at a time. Moving from 1 to 4
                    // swaps (1,2), (2,3) and (3,4), so the item lands at 4 and the items that were
                    // at 2 through 4 move up by one.
                    for (int i = fromPosition; i < toPosition; ++i)
                    {
                        ExternalMethod.Swap(lstEventUnit, i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; --i)
                    {
                        ExternalMethod.Swap(lstEventUnit, i, i - 1);
                    }
                }


                // 변경이 완료되면 순서를 다시 매긴다.
                for (int i = 0; i < lstEventUnit.Count; i++)
                {
                    // Every item's position is rewritten to its new index, so OnMove handlers and
                    // later binds see one consistent order.
                    lstEventUnit[i].position = i;
                }

                positionChange = true;

                // Only the moved row is announced. That is enough for RecyclerView, since the
                // shifted rows follow from a single move.
                NotifyItemMoved(fromPosition, toPosition);
                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Reached only when an exception was logged. The list may already be partly reordered
            // at that point.
            return false;
        }

        /// <summary>
        /// Swipe-to-dismiss has no effect here, so rows cannot be removed by swiping.
        /// </summary>
        public void OnItemDismiss(int position)
        {

        }
    }

    //--------------------------------------------------------------------------------
    public class ListAlarmSettingAdapter2ViewHolder : RecyclerView.ViewHolder
    {
        // Timer on
        public ToggleButton swUse { get; private set; }
        public ImageView imgTitleLeft { get; private set; }
        public ImageView imgTitleRight { get; private set; }
        public TextView txtTitle { get; private set; }
        public TextView textView { get; private set; }
        public TextView textView2 { get; private set; }
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }
        public ImageView imgActionMenu { get; private set; }

        /// <summary>
        /// Views are looked up once per holder and reused for every position it later shows.
        /// </summary>
        public ListAlarmSettingAdapter2ViewHolder(View itemView, Action<object, int> listener, Action<object, int> listenerMenu, IOnLongClickListener longClicklistener) : base(itemView)
        {
            try
            {
                // cardview
                cardView = itemView.FindViewById<CardView>(Resource.Id.cvCardView);

                // 액션 타이틀
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.lay1);

                // 사용
                swUse = itemView.FindViewById<ToggleButton>(Resource.Id.swAction);
                imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgTitle);
                imgTitleRight = itemView.FindViewById<ImageView>(Resource.Id.imgTitle2);
                txtTitle = itemView.FindViewById<TextView>(Resource.Id.txtActionName);
                textView = itemView.FindViewById<TextView>(Resource.Id.txtStartEnd);
                textView2 = itemView.FindViewById<TextView>(Resource.Id.txtConditions);

                // menu
                imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgMenu);
                // base.Position is read when the click happens, not at construction, so a recycled
                // holder reports its current row.
                imgActionMenu.Click += (sender, e) => listenerMenu(imgActionMenu, base.Position);

                // Long clicks on the whole card go through a helper that receives this holder
                // together with the adapter's listener.
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
            }
            catch (Exception ex)
            {
                // If a view id is not found and an exception follows, it is logged. The holder is
                // still returned, with any fields it could not set left null.
                FuncLog.LogWrite(ex);
            }
        }
    }
}
