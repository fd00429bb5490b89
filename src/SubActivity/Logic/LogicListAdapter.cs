/*
 * Feeds a RecyclerView with logic entries of type NodeLogic2, one card each. A card shows the
 * entry's sequence, step, and title, plus one readable line per condition and one per action.
 * getConditionDesc and getActionDesc build those lines by branching on the logic type, then on the
 * unit's eUnitType, then on value or register address. Clicks, menu clicks, and drag moves are
 * raised as events for the owning screen. OnItemMove reorders the shared list in place and
 * renumbers every item's position. The parent LogicList is also the click listener for each card
 * view.
 */
using System;
using System.Collections.Generic;
using Android.Content;

using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;

namespace PelteLin.SubActivity.Logic
{
    public class LogicListAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        /// <summary>
        /// Handed to each new view holder when it is created; it keeps the value held at that
        /// moment.
        /// </summary>
        private IOnLongClickListener mLongClickListener;

        /// <summary>
        /// Set to true by OnItemMove so the owner can tell the order changed; nothing in this
        /// adapter resets it.
        /// </summary>
        public bool positionChange = false;

        /// <summary>
        /// The same list instance the constructor receives, so reorders made here are visible to
        /// whoever passed it in.
        /// </summary>
        public List<NodeLogic2> listLogic2;
        public List<NodeUnit> listUnit = null;
        private readonly LogicList myParent;

        /// <summary>
        /// Raised with the item at the source index before the list is reordered.
        /// </summary>
        public event EventHandler<NodeLogic2> OnMove;
        public event EventHandler<int> ItemUseFlag;
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;

        /// <summary>
        /// 생성자
        /// </summary>
        public LogicListAdapter(List<NodeLogic2> items, LogicList pList)
        {
            // The list is stored as given; ItemCount and every bind index into it, so it must not
            // be null.
            listLogic2 = items;
            myParent = pList;
        }

        /// <summary>
        /// 이벤트 처리기
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The item layout is inflated without attaching it to the parent, which the
            // RecyclerView requires because it attaches views itself.
            View itemView = LayoutInflater.From(parent.Context).
                   Inflate(Resource.Layout.list_logic_setting2_item, parent, false);
            // Passes the two-argument OnClick and OnMenuClick as callbacks, plus the current
            // long-click listener.
            ListEventSettingAdapter2ViewHolder vh = new ListEventSettingAdapter2ViewHolder(itemView, OnClick, OnMenuClick, mLongClickListener);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ListEventSettingAdapter2ViewHolder viewHolder = holder as ListEventSettingAdapter2ViewHolder;

            try
            {
                viewHolder.imgActionMenu.Visibility = ViewStates.Visible;

                // Card clicks go straight to the parent LogicList, not through the ItemClick
                // event.
                viewHolder.cardView.SetOnClickListener(myParent);
                viewHolder.txtTitle.Text = string.Format("{0}", listLogic2[position].title);
                viewHolder.txtTitle.SetTextColor(Color.ParseColor("#000000"));
                NodeLogic2 item = listLogic2[position];

                // The entry is stored on the toggle so a toggle handler can get back to it.
                viewHolder.swUse.Tag = item;

                viewHolder.imgTitleLeft.Visibility = ViewStates.Gone;
                viewHolder.imgTitleRight.Visibility = ViewStates.Gone;

                // Keeps each item's position equal to the index it is displayed at.
                item.position = position;

                // An enabled entry gets dark text on a white card with the toggle on. A disabled
                // one gets grey text on a grey card with the toggle off. The condition text colour
                // is the same in both branches.
                if (item.isUse)
                {
                    viewHolder.txtTitle.SetTextColor(Color.ParseColor("#000000"));
                    viewHolder.layCardView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                    viewHolder.textView.SetTextColor(Color.ParseColor("#6d9dff"));
                    viewHolder.textView2.SetTextColor(Color.ParseColor("#000000"));
                    viewHolder.swUse.Checked = true;
                }
                else
                {
                    viewHolder.txtTitle.SetTextColor(Color.ParseColor("#888888"));
                    viewHolder.layCardView.SetBackgroundColor(Color.ParseColor("#CCCCCC"));
                    viewHolder.textView.SetTextColor(Color.ParseColor("#6d9dff"));
                    viewHolder.textView2.SetTextColor(Color.ParseColor("#888888"));
                    viewHolder.swUse.Checked = false;
                }

                // Example: seq 2, step 3, title "Fan" gives "2 Step X 3 Fan", where X is the text
                // Const.getLogicInequalities returns for eStepInequalities.
                var strTitle = string.Format("{0} Step {1} {2} {3}", item.seq, Const.getLogicInequalities(item.eStepInequalities), item.step, item.title);
                var strCondition = string.Empty;
                var strAction = string.Empty;

                var strStep = string.Empty;
                strStep = $"{item.step} {Const.getLogicInequalitiesContent(item.eStepInequalities)}";

                // Each condition and each action adds one line ending in CRLF. A description that
                // fails still adds an empty line, because the helpers return "" on error.
                foreach (var logic in item.listLogicCondition)
                {
                    strCondition += $"{getConditionDesc(logic)}\r\n";
                }

                foreach (var logic in item.listLogicAction)
                {
                    strAction += $"{getActionDesc(logic)}\r\n";
                }

                viewHolder.txtTitle.Text = strTitle;
                viewHolder.textView.Text = strCondition;
                viewHolder.textView2.Text = strAction;
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
        }

        /// <summary>
        /// Builds "unit_name action" followed directly by the inequality text, with no space before
        /// the inequality. Any exception, including a null nodeUnitCondition, returns "".
        /// </summary>
        private string getConditionDesc(NodeLogic nodeLogic)
        {
            try
            {
                var strInequalities = Const.getLogicInequalitiesContent(nodeLogic.eCondtionInequalities);
                var strAction = string.Empty;
                var strValue = string.Empty;

                switch (nodeLogic.eUnitTypeCondition)
                {
                    // For Sensor and Relay conditions, value 1 picks the unit's on text, and every
                    // other value picks its off text.
                    case Const.eLogicTypeCondition.Sensor:
                        if (nodeLogic.value == 1)
                        {
                            strAction = nodeLogic.nodeUnitCondition.stateOnDesc;
                        }
                        else
                        {
                            strAction = nodeLogic.nodeUnitCondition.stateOffDesc;
                        }
                        break;
                    case Const.eLogicTypeCondition.Relay:
                        if (nodeLogic.value == 1)
                        {
                            strAction = nodeLogic.nodeUnitCondition.stateOnDesc;
                        }
                        else
                        {
                            strAction = nodeLogic.nodeUnitCondition.stateOffDesc;
                        }
                        break;
                    case Const.eLogicTypeCondition.Unit485:
                        // A unit type listed in no case leaves the action text empty, so the line
                        // is only the unit name and the inequality.
                        switch (nodeLogic.nodeUnitCondition.eUnitType)
                        {
                            case Const.eUnitType.ENVIRONMENT_SENSOR:
                            case Const.eUnitType.DI_W06:
                            case Const.eUnitType.DI_D04:
                            case Const.eUnitType.WIND_DIRECTION:
                            case Const.eUnitType.WIND_SPEED:
                            case Const.eUnitType.TX_R4_16:
                            case Const.eUnitType.FX_R4:
                            case Const.eUnitType.PR_3000_FXJT_N01:
                            case Const.eUnitType.PR_3000_FSJT_N01:
                            case Const.eUnitType.CONOTEC_TEMP:
                            case Const.eUnitType.CONOTEC_TEMP_HUMI:
                            case Const.eUnitType.ENVIRONMENTAL_MON:
                            case Const.eUnitType.FOX_2001FR:
                            case Const.eUnitType.ENV_TEMP_HUMI:
                            case Const.eUnitType.SM_BCT:
                            case Const.eUnitType.AUTONICS_THD:
                            case Const.eUnitType.IS_TM_485_NH_200:
                            case Const.eUnitType.SM_420:
                            case Const.eUnitType.KD5870B:
                            case Const.eUnitType.XKC_Y25_RS485:
                            case Const.eUnitType.CNT_TM100:
                            case Const.eUnitType.CNT_TMC100:
                            case Const.eUnitType.FOX_300AR1:
                            case Const.eUnitType.EC10_SOIL_C:
                            case Const.eUnitType.FS_600R:
                            case Const.eUnitType.JF_PRESSURE:
                            case Const.eUnitType.CWT_SAQ:
                            case Const.eUnitType.PYR20:
                            case Const.eUnitType.ALS20:
                            case Const.eUnitType.P5507:
                            case Const.eUnitType.ECTHNKPH_N01_TR_2:
                            case Const.eUnitType.RS_CO2_N01_2:
                            case Const.eUnitType.pE_200A:
                            case Const.eUnitType.DSFOX_XR10:
                            case Const.eUnitType.FOX_8300R1:
                            case Const.eUnitType.ZL_7850R:
                            case Const.eUnitType.SM7870B:
                            case Const.eUnitType.ZTS_300AL_RA_N01:
                            case Const.eUnitType.PE_300:
                            case Const.eUnitType.GTX32C:
                            case Const.eUnitType.FTM01:
                            case Const.eUnitType.ICTS_TEMP:
                                // Measurement-style units show the raw threshold number. Example:
                                // value 25 on a unit named "T" gives "T 25" plus the inequality
                                // text.
                                strAction = nodeLogic.value.ToString();
                                break;

                            case Const.eUnitType.MOTOR_CONTROL:
                            case Const.eUnitType.MOTOR_MTC485_DC:
                            case Const.eUnitType.MOTOR_MTC485_AC:
                            case Const.eUnitType.MT_5AC:
                            case Const.eUnitType.MT_5DC:
                                // Motor units: value 1 shows a fixed prefix with the on text,
                                // value 2 the same prefix with the off text, and any other value a
                                // fixed stop text.
                                if (nodeLogic.value == 1)
                                {
                                    strAction = string.Format("자동 {0}", nodeLogic.nodeUnitCondition.stateOnDesc);
                                }
                                else if (nodeLogic.value == 2)
                                {
                                    strAction = string.Format("자동 {0}", nodeLogic.nodeUnitCondition.stateOffDesc);
                                }
                                else
                                {
                                    strAction = "정지";
                                }
                                break;
                            case Const.eUnitType.RELAY:
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                            case Const.eUnitType.RM_5C2:
                                if (nodeLogic.value == 1)
                                {
                                    strAction = nodeLogic.nodeUnitCondition.stateOnDesc;
                                }
                                else
                                {
                                    strAction = nodeLogic.nodeUnitCondition.stateOffDesc;
                                }
                                break;

                            case Const.eUnitType.V_485:
                            case Const.eUnitType.V_485_SAVE:

                                strAction = nodeLogic.value.ToString();
                                break;

                            case Const.eUnitType.V_485_2:
                            case Const.eUnitType.V_485_SAVE_2:

                                strAction = nodeLogic.value.ToString();
                                break;
                        }
                        break;
                }

                strValue = string.Format("{0} {1}{2}", nodeLogic.nodeUnitCondition.unit_name, strAction, strInequalities);

                return strValue;
            }
            catch (Exception er)
            {
                return "";
            }
        }


        /// <summary>
        /// Builds "unit_name action" for one action. Any exception, including a null
        /// nodeUnitAction, returns "".
        /// </summary>
        private string getActionDesc(NodeLogic nodeLogic)
        {
            try
            {
                var strInequalities = Const.getLogicInequalitiesContent(nodeLogic.eCondtionInequalities);
                var strAction = string.Empty;
                var strValue = string.Empty;

                switch (nodeLogic.eUnitTypeAction)
                {
                    case Const.eLogicTypeAction.Step:
                        // Example: a Step action with value 4 reads "STEP = 4".
                        strAction = string.Format("STEP = {0}", nodeLogic.value.ToString());
                        break;
                    case Const.eLogicTypeAction.Relay:
                        if (nodeLogic.value == 1)
                        {
                            strAction = nodeLogic.nodeUnitAction.stateOnDesc;
                        }
                        else
                        {
                            strAction = nodeLogic.nodeUnitAction.stateOffDesc;
                        }
                        break;
                    case Const.eLogicTypeAction.Unit485:
                        // For addresses of 256 and above, the low byte is cleared. Example: 513 -
                        // 513 % 256 = 513 - 1 = 512, and 257 becomes 256; addresses below 256 stay
                        // unchanged.
                        int addr = nodeLogic.regAddress;
                        if (addr >= 256)
                        {
                            addr -= addr % 256;
                        }

                        switch (nodeLogic.nodeUnitAction.eUnitType)
                        {
                            case Const.eUnitType.MOTOR_CONTROL:
                            case Const.eUnitType.MOTOR_MTC485_DC:
                            case Const.eUnitType.MOTOR_MTC485_AC:
                            case Const.eUnitType.MT_5AC:
                            case Const.eUnitType.MT_5DC:
                                // Motor actions: value 1 shows the on text, value 2 the off text,
                                // and any other value a fixed stop text. Unlike conditions, no
                                // prefix is added.
                                if (nodeLogic.value == 1)
                                {
                                    strAction = string.Format("{0}", nodeLogic.nodeUnitAction.stateOnDesc);
                                }
                                else if (nodeLogic.value == 2)
                                {
                                    strAction = string.Format("{0}", nodeLogic.nodeUnitAction.stateOffDesc);
                                }
                                else
                                {
                                    strAction = "정지";
                                }
                                break;
                            case Const.eUnitType.RELAY:
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                                if (nodeLogic.value == 1)
                                {
                                    strAction = nodeLogic.nodeUnitAction.stateOnDesc;
                                }
                                else
                                {
                                    strAction = nodeLogic.nodeUnitAction.stateOffDesc;
                                }
                                break;

                            case Const.eUnitType.RM_5C2:
                                // RM_5C2 is keyed on the raw regAddress, not the rounded addr.
                                // Address 1 treats value as a two-output pattern, while addresses
                                // 257 and 513 each switch a single output by value 1 or not.
                                switch (nodeLogic.regAddress)
                                {
                                    case 1:
                                        // Value 0 shows both outputs with the off text, and 3
                                        // shows both with the on text. Value 1 gives the first
                                        // output the off text and the second the on text, and
                                        // value 2 the reverse. Any other value leaves the action
                                        // empty.
                                        switch (nodeLogic.value)
                                        {
                                            case 0:
                                                strAction = string.Format("모두 {0}", nodeLogic.nodeUnitAction.stateOffDesc);
                                                break;
                                            case 1:
                                                strAction = string.Format("1번 {0}, 2번 {1}", nodeLogic.nodeUnitAction.stateOffDesc, nodeLogic.nodeUnitAction.stateOnDesc);
                                                break;
                                            case 2:
                                                strAction = string.Format("1번 {0}, 2번 {1}", nodeLogic.nodeUnitAction.stateOnDesc, nodeLogic.nodeUnitAction.stateOffDesc);
                                                break;
                                            case 3:
                                                strAction = string.Format("모두 {0}", nodeLogic.nodeUnitAction.stateOnDesc);
                                                break;
                                        }
                                        break;
                                    case 257:
                                        if (nodeLogic.value == 1)
                                        {
                                            strAction = nodeLogic.nodeUnitAction.stateOnDesc;
                                        }
                                        else
                                        {
                                            strAction = nodeLogic.nodeUnitAction.stateOffDesc;
                                        }
                                        break;
                                    case 513:
                                        if (nodeLogic.value == 1)
                                        {
                                            strAction = nodeLogic.nodeUnitAction.stateOnDesc;
                                        }
                                        else
                                        {
                                            strAction = nodeLogic.nodeUnitAction.stateOffDesc;
                                        }
                                        break;
                                }

                                break;
                            case Const.eUnitType.V_485:
                            case Const.eUnitType.V_485_SAVE:
                                // Virtual units describe the action by eValueTypeAction: set,
                                // increase, or decrease, each shown with the value. SetTick shows
                                // a fixed text with no number.
                                switch (nodeLogic.eValueTypeAction)
                                {
                                    case Const.eLogicValueTypeAction.Set:
                                        strAction = string.Format("{0} 설정", nodeLogic.value.ToString());
                                        break;
                                    case Const.eLogicValueTypeAction.ValueIncrease:
                                        strAction = string.Format("{0} 증가", nodeLogic.value.ToString());
                                        break;
                                    case Const.eLogicValueTypeAction.ValueDecrease:
                                        strAction = string.Format("{0} 감소", nodeLogic.value.ToString());
                                        break;
                                    case Const.eLogicValueTypeAction.SetTick:
                                        strAction = string.Format("시간 초기화", nodeLogic.value.ToString());
                                        break;
                                }
                                break;
                            case Const.eUnitType.V_485_2:
                            case Const.eUnitType.V_485_SAVE_2:
                                // Same wording rules as the V_485 branch above, for the second
                                // pair of virtual unit types.
                                switch (nodeLogic.eValueTypeAction)
                                {
                                    case Const.eLogicValueTypeAction.Set:
                                        strAction = string.Format("{0} 설정", nodeLogic.value.ToString());
                                        break;
                                    case Const.eLogicValueTypeAction.ValueIncrease:
                                        strAction = string.Format("{0} 증가", nodeLogic.value.ToString());
                                        break;
                                    case Const.eLogicValueTypeAction.ValueDecrease:
                                        strAction = string.Format("{0} 감소", nodeLogic.value.ToString());
                                        break;
                                    case Const.eLogicValueTypeAction.SetTick:
                                        strAction = string.Format("시간 초기화", nodeLogic.value.ToString());
                                        break;
                                }
                                break;
                        }
                        break;
                }

                strValue = string.Format("{0} {1}", nodeLogic.nodeUnitAction.unit_name, strAction);

                return strValue;
            }
            catch (Exception er)
            {
                return "";
            }
        }



        /// <summary>
        /// Item 클릭 이벤트 처리
        /// </summary>
        void OnClick(object sender, int position)
        {
            // Used by the view holder; forwards the given sender and position unchanged.
            if (ItemClick != null)
                ItemClick(sender, position);
        }

        /// <summary>
        /// Item Menu 클릭 이벤트 처리
        /// </summary>
        void OnMenuClick(object sender, int position)
        {
            // Raised from the view holder's menu image with that image as sender and the holder's
            // position at click time.
            if (ItemMenuClick != null)
                ItemMenuClick(sender, position);
        }

        /// <summary>
        /// 이벤트 사용 유무 처리
        /// </summary>
        private void SwUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                // The toggle's Tag must hold a NodeModeSetting, or the cast throws and is only
                // logged.
                NodeModeSetting mode = (NodeModeSetting)((ToggleButton)sender).Tag;

                // The event fires only when the checked state differs from the stored flag. This
                // keeps a programmatic set that matches the model from raising it.
                if (e.IsChecked != mode.isUse)
                {
                    mode.isUse = e.IsChecked;

                    if (ItemUseFlag != null)
                        ItemUseFlag(mode, mode.isUse.ToInt());
                }
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
        }

        /// <summary>
        /// listView item count
        /// </summary>
        public override int ItemCount
        {
            get
            {
                // Reads the live list, so moves that do not change the count keep the count
                // unchanged.
                return listLogic2.Count;
            }
        }

        /// <summary>
        /// Item 클릭 이벤트 처리
        /// </summary>
        void OnClick(int position)
        {
            // Unlike the two-argument overload, this one sends the list item itself as the sender.
            if (ItemClick != null)
                ItemClick(listLogic2[position], position);
        }

        /// <summary>
        /// Moves one entry by calling Swap on each neighbouring pair from fromPosition toward
        /// toPosition. Example: moving from 1 to 3 calls Swap(1,2) and then Swap(2,3); moving from
        /// 3 to 1 calls Swap(3,2) and then Swap(2,1). Returning true tells the drag helper the move
        /// was applied; false means it failed and was logged.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            

            try
            {
                if (OnMove != null)
                {
                    var node2 = listLogic2[fromPosition];

                    OnMove(this, node2);
                }

                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                        listLogic2.Swap(i, i + 1);
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                        listLogic2.Swap(i, i - 1);
                }

                // After a move, every index in the list changes meaning, so each item's position
                // is rewritten to its new index.
                for (int i = 0; i < listLogic2.Count; i++)
                {
                    var node2 = listLogic2[i];
                    
                    node2.position = i;
                }

                positionChange = true;

                // Only the moved row is animated; other rows keep their bound text until they are
                // bound again.
                NotifyItemMoved(fromPosition, toPosition);

                return true;
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }

            return false;
        }

        public void OnItemDismiss(int position)
        {
            
        }
    }

    /// <summary>
    /// Holds the views of one logic card and wires the menu image and long-click handling. If a
    /// lookup or wiring step throws, the error is logged and the remaining properties stay null.
    /// </summary>
    public class ListEventSettingAdapter2ViewHolder : RecyclerView.ViewHolder
    {
        public ToggleButton swUse { get; private set; }
        public ImageView imgTitleLeft { get; private set; }
        public ImageView imgTitleRight { get; private set; }
        public TextView txtTitle { get; private set; }
        public TextView textView { get; private set; }
        public TextView textView2 { get; private set; }
        public AndroidX.CardView.Widget.CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }
        public LinearLayout layCardViewSub1 { get; private set; }
        public ImageView imgActionMenu { get; private set; }

        public ListEventSettingAdapter2ViewHolder(View itemView, Action<object, int> listener, Action<object, int> listenerMenu, IOnLongClickListener longClicklistener) : base(itemView)
        {
            try
            {
                cardView = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub1);

                swUse = itemView.FindViewById<ToggleButton>(Resource.Id.swUse);
                imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgTitleLeft);
                imgTitleRight = itemView.FindViewById<ImageView>(Resource.Id.imgTitleRight);
                txtTitle = itemView.FindViewById<TextView>(Resource.Id.txtTitle);
            
                textView = itemView.FindViewById<TextView>(Resource.Id.textView);
                textView2 = itemView.FindViewById<TextView>(Resource.Id.textView2);
                imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                // Position is read when the click happens, not when the holder is built, so a
                // reused holder reports its current row.
                imgActionMenu.Click += delegate
                {
                    listenerMenu(imgActionMenu, this.Position);
                };
                //long click 리스너 객체를 하나 만들어 넘겨준다.
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));

            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
        }
    }
}
