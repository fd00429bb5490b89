using System;
using System.Collections.Generic;

using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;
using Android.Util;
using Android.Views;
using Android.Content.Res;


using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using static PelteLin.Common.FuncNodeUnit;
using Android.Graphics;

namespace PelteLin.Adapters
{
    /// <summary>
    /// Card list adapter for device units. It binds each NodeUnit to a reusable card, adjusts the
    /// controls for the current eWorkMode, and supports drag reordering through
    /// IItemTouchHelperAdapter.
    /// </summary>
    public class ListUnitAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        /// <summary>
        /// The constructor stores the caller's list reference, not a copy. Reordering in OnItemMove
        /// therefore changes the caller's list too.
        /// </summary>
        public List<NodeUnit> mListUnit = new List<NodeUnit>();

        public readonly MainActivity root;
        /// <summary>
        /// Set to true after any successful drag move, so callers can tell that the order and the
        /// position fields have changed.
        /// </summary>
        public bool positionChange = false;
        /// <summary>
        /// Read on every bind. After changing it, rebind the cards so the mode-dependent controls
        /// update.
        /// </summary>
        public Const.eWorkMode eWorkMode;

        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;
        public event EventHandler<int> OnViewHolderBind;
        public event EventHandler<NodeUnit> OnMove;

        private IOnClickListener mClickListener;
        private IOnLongClickListener mLongClickListener;

        private List<NodeScheduleRelay> mListScheduleRelay;
        private List<NodeScheduleUnit485> mListScheduleUnit485;

        private List<NodeCode> mUnitLocation;
        private List<NodeCode> mUnit485Type;

        /// <summary>
        /// Exceptions are logged and swallowed, so a failed constructor leaves a usable adapter
        /// with an empty list.
        /// </summary>
        public ListUnitAdapter(List<NodeUnit> items, IOnClickListener onClickListener, IOnLongClickListener onLongClickListener)
        {
            try
            {
                mClickListener = onClickListener;
                mLongClickListener = onLongClickListener;
                mListUnit = items;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Every card uses the same layout, whatever its unit type. The unit type only changes how
        /// OnBindViewHolder fills the card in.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.RelayItem, parent, false);                
                UnitViewHolder vh = new UnitViewHolder(itemView, mClickListener, mLongClickListener, OnClick, OnMenuClick);
                // The location and RS-485 type code lists are reloaded each time a holder is
                // created. The Display methods call Find on them, so they must be loaded before
                // the first bind.
                mUnitLocation = FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_LOCATION);
                mUnit485Type = FuncDictionary.InfoCodeList(Const.eCodeType.CTRL_485_TYPE);
                return vh;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only when inflation or lookup throws. In that case null is returned to
            // RecyclerView.
            return null;
        }
        /// <summary>
        /// Holders are recycled, so every bind first resets the visibility and colours that an
        /// earlier Display call may have changed. Only then does it apply the mode and the
        /// type-specific layout.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                UnitViewHolder vh = holder as UnitViewHolder;

                var nodeUnit = mListUnit[position];
                // The unit keeps its current index and its menu view. These are overwritten on
                // each bind, so they reflect the last time the card was bound.
                nodeUnit.position = position;
                nodeUnit.view = vh.imgActionMenu;
                vh.DataNodeUnit = nodeUnit;
                // Hidden first, so that only the work-mode branches below decide whether the menu
                // icon shows.
                vh.imgActionMenu.Visibility = ViewStates.Gone;

                vh.txtTitleLeft.Text = $"{nodeUnit.unit_name}";

                // The address line is written only in setup mode. Outside setup mode the TextView
                // keeps whatever text it already had.
                if (BeanFactory.User.Setup)
                {
                    if (nodeUnit.mac_address.Length >= 10)
                    {
                        // Shows the address upper-cased with its last 11 characters, plus a
                        // version with two decimals. For example, version 1.5 becomes "v1.50".
                        if (nodeUnit.unitVersion.ValDouble() > 0)
                            vh.txtMacAddress.Text = $"{nodeUnit.mac_address.ToUpper().Substring(nodeUnit.mac_address.Length - 11)} v{nodeUnit.unitVersion.ValDouble():0.00} ";
                        else
                            vh.txtMacAddress.Text = $"{nodeUnit.mac_address.ToUpper().Substring(nodeUnit.mac_address.Length - 11)}";
                    }
                    else
                        vh.txtMacAddress.Text = $"{nodeUnit.mac_address}";
                }

                // DisplayError reads NodeItem for its title, so it is assigned before any Display
                // method can fail.
                vh.NodeItem = mListUnit[position];
                vh.cardView.Visibility = ViewStates.Visible;
                vh.layCardViewSub1.Visibility = ViewStates.Visible;
                vh.layCardViewSub2.Visibility = ViewStates.Visible;
                vh.layCardViewSub3.Visibility = ViewStates.Visible;
                vh.imgActionAdd.Visibility = ViewStates.Gone;
                vh.textView.Visibility = ViewStates.Visible;
                // White backgrounds and black text restore the defaults, because the schedule and
                // relay displays recolour these views.
                vh.layCardView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                vh.layCardViewSub2.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                vh.textView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                vh.textView.SetTextColor(Color.ParseColor("#000000"));

                // Tag is set before Checked because setting Checked raises CheckedChange. The
                // handler writes to the unit held in Tag. With this order it writes the new unit's
                // own value back, instead of copying it onto the unit that was bound to the
                // recycled holder before.
                vh.checkSelected.Tag = nodeUnit;
                vh.checkSelected.Checked = nodeUnit.selected;


                // Only one branch applies per bind. The checkbox is shown only in EDIT, hidden in
                // ACTION, DELETE and MORE, and left as it was in NONE.
                if (eWorkMode == Const.eWorkMode.NONE)
                {
                    vh.imgActionMenu.Visibility = ViewStates.Gone;
                    vh.imgActionDelete.Visibility = ViewStates.Gone;
                }
                else if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    vh.imgActionMenu.Visibility = ViewStates.Gone;
                    vh.checkSelected.Visibility = ViewStates.Gone;
                    vh.imgActionDelete.Visibility = ViewStates.Gone;
                }
                else if (eWorkMode == Const.eWorkMode.DELETE)
                {
                    vh.imgActionMenu.Visibility = ViewStates.Visible;
                    vh.imgActionMenu.SetImageResource(Resource.Drawable.ic_delete_sweep_white_48dp);
                    vh.checkSelected.Visibility = ViewStates.Gone;
                    vh.imgActionDelete.Visibility = ViewStates.Visible;
                }
                else if (eWorkMode == Const.eWorkMode.EDIT)
                {
                    vh.imgActionMenu.Visibility = ViewStates.Gone;
                    // EDIT sets the edit icon but keeps the menu hidden. The icon appears only if
                    // another path makes the menu visible.
                    vh.imgActionMenu.SetImageResource(Resource.Drawable.ic_mode_edit_white_48dp);
                    vh.checkSelected.Visibility = ViewStates.Visible;
                    vh.imgActionDelete.Visibility = ViewStates.Gone;
                }
                else if (eWorkMode == Const.eWorkMode.MORE)
                {
                    vh.imgActionMenu.Visibility = ViewStates.Visible;
                    vh.checkSelected.Visibility = ViewStates.Gone;
                    vh.imgActionDelete.Visibility = ViewStates.Gone;
                }                
               
                // Any unit type not listed falls to the default, DisplayUnit485, just like the
                // RS-485 types listed above it.
                switch (nodeUnit.eUnitType)
                {
                    case Const.eUnitType.BLANK: DisplayBlank(ref vh); break;
                    case Const.eUnitType.ADD: DisplayAdd(ref vh); break;

                    case Const.eUnitType.RELAY: DisplayRelay(ref vh, nodeUnit); break;
                    case Const.eUnitType.IR: DisplayIR(ref vh, nodeUnit); break;
                    case Const.eUnitType.SENSOR: DisplaySensor(ref vh, nodeUnit); break;                                                             
                    case Const.eUnitType.ENVIRONMENT_SENSOR: DisplayEnvironmentSensor(ref vh, nodeUnit); break;                                                             
                    case Const.eUnitType.EXT: DisplayExt(ref vh, nodeUnit); break;                    

                    case Const.eUnitType.SCHEDULE_RELAY: DisplayRelaySchedule(ref vh, nodeUnit); break;
                    case Const.eUnitType.SCHEDULE_IR: DisplayIRSchedule(ref vh, nodeUnit); break;
                    case Const.eUnitType.SCHEDULE_UNIT485: DisplayUnit485Schedule(ref vh, nodeUnit); break;

                    case Const.eUnitType.AUTO_LIGHTS:
                    case Const.eUnitType.AUTO_AIR: DisplayAutoMode(ref vh, nodeUnit); break;

                    case Const.eUnitType.REMOTE_COUNTER:
                    // These types keep only the reset state from above and get no type-specific
                    // text.
                    case Const.eUnitType.WATCHDOG: break;

                    case Const.eUnitType.RELAY_CONTROL: 
                    case Const.eUnitType.RM_30L: 
                    case Const.eUnitType.MC_220: 
                    case Const.eUnitType.RM_5C2: 
                    case Const.eUnitType.PC_CONTROL: 
                    case Const.eUnitType.MOTOR_CONTROL: 
                    case Const.eUnitType.MOTOR_MTC485_DC: 
                    case Const.eUnitType.MOTOR_MTC485_AC: 
                    case Const.eUnitType.MT_5AC: 
                    case Const.eUnitType.MT_5DC: 
                    case Const.eUnitType.WANGJO_RELAY8: 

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

                    case Const.eUnitType.FND_4DIGIT:
                    case Const.eUnitType.FND_6DIGIT:
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04: 
                    default:
                        DisplayUnit485(ref vh, nodeUnit); break;
                }
                // The sender argument is the NodeUnit, not the adapter.
                OnViewHolderBind?.Invoke(nodeUnit, position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Only notifies the view. mListUnit is left unchanged here.
        /// </summary>
        public void OnItemDismiss(int position)
        {
            try { NotifyItemRemoved(position); }
            catch (Exception) { }
        }

        /// <summary>
        /// Moves one item by swapping it step by step into place. Returning false tells the touch
        /// helper to refuse the move.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                // An ADD card can neither be dragged nor be used as a drop target.
                if (mListUnit[fromPosition].eCardViewState == Const.eCardViewState.ADD)
                    return false;
                else if (mListUnit[toPosition].eCardViewState == Const.eCardViewState.ADD)
                    return false;

                // Raised before the list is reordered, so handlers still see the node at
                // fromPosition.
                if (OnMove != null)
                {                    
                    var node = mListUnit[fromPosition];
                    OnMove?.Invoke(this, node);
                }

                // Adjacent swaps shift the items in between by one place. For example, on
                // [A,B,C,D], moving from 1 to 3 gives [A,C,D,B].
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                        mListUnit.Swap(i, i + 1);
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                        mListUnit.Swap(i, i - 1);
                }

                // Every unit is renumbered, not just the moved range, so each position field
                // equals its index.
                for (int i = 0; i < mListUnit.Count; i++) 
                {
                    mListUnit[i].position = i;
                }
                positionChange = true;
                // The notification comes after the list change so the view agrees with the data.
                // Any exception before this point returns false and the view is not notified.
                NotifyItemMoved(fromPosition, toPosition);
                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;           
        }
        void OnClick(int position)
        {
            // The sender is the NodeUnit at the index the holder reports when clicked.
            ItemClick?.Invoke(mListUnit[position], position);
        }
        void OnMenuClick(int position)
        {
            ItemMenuClick?.Invoke(mListUnit[position], position);
        }

        /// <summary>
        /// A null list counts as zero items.
        /// </summary>
        public override int ItemCount => mListUnit?.Count ?? 0;

		public override long GetItemId(int position) => base.GetItemId(position);

        public NodeUnit GetItem(int pPosition)
        {
            return mListUnit[pPosition];
        }

        public NodeUnit ItemNode(int position)
        {
            return mListUnit[position];
        }

        /// <summary>
        /// Contact sensor card. Its text is built as "internal/contact sensor#n/relay type", with
        /// an optional state-reference suffix.
        /// </summary>
        private void DisplaySensor(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;
                string notUsed = string.Empty;
                string state = string.Empty;

                Color monDetectorBgColor = Color.ParseColor("#FFA4A4");
                Color monBgColor = Color.ParseColor("#EEEEEE");

                Color monContentsFgColor = Color.ParseColor("#000000");
                Color monContentsBgColor = Color.ParseColor("#FFFFFF");

                Color monPwrCtrlBgColor = Color.ParseColor("#000000");
                Color monPwrCtrlFgColor = Color.ParseColor("#000000");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;

                title = $"{pNodeUnit.unit_name}";
                notUsed = "센서";

                // Known unit codes are mapped to a small display number of 1–4. Any other code
                // keeps its parsed unit_id.
                var unitId = pNodeUnit.unit_id.Vali();
                switch (unitId) { 
                    case (int)Const.eUnitCode.AC_DETECTOR:
                        unitId = 1;
                        break;
                    case (int)Const.eUnitCode.DC_DETECTOR:
                        unitId = 2;
                        break;
                    case (int)Const.eUnitCode.SENSOR:
                        if (pNodeUnit.eFirmwareVersionType == Const.eFirmwareType.MB_10A)
                            unitId = 3;
                        else
                            unitId = 2;
                        break;
                    case (int)Const.eUnitCode.SENSOR_CONTROL:
                        if (pNodeUnit.eFirmwareVersionType == Const.eFirmwareType.LORA_GW)
                            unitId = 3; //LORA
                        else
                            unitId = 4;
                        break;
                }

                monPwrCtrlBgColor = Color.ParseColor("#FFFFFF");
                monPwrCtrlFgColor = Color.ParseColor("#000000");
                // locationInfo is looked up but is not used in the text below.
                var locationInfo = mUnitLocation.Find((n) => n.Key == Const.eUnitLocation.IN.ToString()) ?? new NodeCode();
                purpose = $"내부/접점센서#{unitId}/{pNodeUnit.eRelayType.ToString()}";

                // The state-reference suffix applies only when a reference address is set. The
                // referenced unit must match on address, unit id, function and start address. If
                // none matches, refVal stays 0 and the text ends in "/0".
                if (pNodeUnit.ref_mac_address != string.Empty)
                {
                    if (pNodeUnit.ref_value != 0)
                    {
                        double refVal = 0;
                        var refUnit = mListUnit.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                        if (refUnit != null)
                        {
                            refVal = FuncNodeUnit.GetRefValueDivide(pNodeUnit.ref_value, refUnit);
                        }
                        purpose = $"{purpose}/{"상태참조"}/{refVal}";
                    }
                    else
                        purpose = $"{purpose}/{"상태참조"}";
                }                    

                pVH.txtTitleLeft.Text = title;
                      pVH.txtTitleLeft.SetTextColor(monContentsFgColor); 
                      pVH.txtTitleLeft.SetBackgroundColor(monBgColor);   
                      pVH.textView.Text = purpose;
                      pVH.textView.SetTextColor(monPwrCtrlFgColor);    
                      pVH.textView.SetBackgroundColor(monPwrCtrlBgColor);
                      pVH.layCardViewSub2.SetBackgroundColor(monPwrCtrlBgColor);

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Numeric sensor card. Its label depends on the purpose code and the function.
        /// </summary>
        private void DisplayEnvironmentSensor(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;
                string notUsed = string.Empty;
                string state = string.Empty;

                Color monDetectorBgColor = Color.ParseColor("#FFA4A4");
                Color monBgColor = Color.ParseColor("#EEEEEE");

                Color monContentsFgColor = Color.ParseColor("#000000");

                Color monPwrCtrlBgColor = Color.ParseColor("#000000");
                Color monPwrCtrlFgColor = Color.ParseColor("#000000");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;

                var locationInfo = mUnitLocation.Find((n) => n.Key == Const.eUnitLocation.IN.ToString()) ?? new NodeCode();

                var unitId = pNodeUnit.unit_id.Vali();
                // The number shown is unit_id minus 90. For example, unit_id 91 shows as "#1".
                if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY.ToString())
                {
                    // For temperature/humidity, a function outside 0–2 leaves purpose empty.
                    switch (pNodeUnit.function)
                    { 
                        case 0:
                        case 1:
                        case 2: purpose = $"내부/수치센서#{unitId - 90}/{pNodeUnit.nodePurpose.Description}"; break;
                    }
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString())
                {
                    switch (pNodeUnit.function)
                    { 
                        case 0:
                        case 1: purpose = $"내부/수치센서#{unitId - 90}/{pNodeUnit.nodePurpose.Description}"; break;
                        // For supply, function 2 adds an "accumulated" marker.
                        case 2: purpose = $"내부/수치센서#{unitId - 90}/{pNodeUnit.nodePurpose.Description}/(누적)"; break;
                    }
                }
                else
                    purpose = $"내부/수치센서#{unitId - 90}/{pNodeUnit.nodePurpose.Description}";

                if (pNodeUnit.ref_mac_address != string.Empty)
                {
                    if (pNodeUnit.ref_value != 0)
                    {
                        double refVal = 0;
                        var refUnit = mListUnit.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                        if (refUnit != null)
                        {
                            refVal = FuncNodeUnit.GetRefValueDivide(pNodeUnit.ref_value, refUnit);
                        }
                        purpose = $"{purpose}/{"상태참조"}/{refVal}";
                    }
                    else
                        purpose = $"{purpose}/{"상태참조"}";
                }

                monPwrCtrlBgColor = Color.ParseColor("#FFFFFF");
                     monPwrCtrlFgColor = Color.ParseColor("#000000");

                     pVH.txtTitleLeft.SetTextColor(monContentsFgColor); 
                     pVH.txtTitleLeft.SetBackgroundColor(monBgColor);   
                     pVH.textView.Text = purpose;
                     pVH.textView.SetTextColor(monPwrCtrlFgColor);      
                     pVH.textView.SetBackgroundColor(monPwrCtrlBgColor);
                     pVH.layCardViewSub2.SetBackgroundColor(monPwrCtrlBgColor);

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Relay schedule card, showing the weekday set and the time.
        /// </summary>
        private void DisplayRelaySchedule(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;

                Color bgColor = Color.ParseColor("#D8F9FF");
                Color contentsBgColor = Color.ParseColor("#D8F9FF");
                Color contentsFgColor = Color.ParseColor("#000000");
                Color subBgColor = Color.ParseColor("#D8F9FF");
                Color subBg2Color = Color.ParseColor("#000000");
                Color subTextColor = Color.ParseColor("#000000");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;

                pVH.layCardView.SetBackgroundColor(subBgColor);

                pVH.textView.SetBackgroundColor(subBgColor);
                pVH.textView.SetTextColor(subBg2Color);

                title = pNodeUnit.unit_name;

                var dayOfWeek = pNodeUnit.day_of_week;
                var dayOfWeekString = FuncStateString.DayOfWeekStringFromBinary(dayOfWeek);

                var time = string.Empty;
                // action_time is read as HHMM. For example, "0730" becomes "07:30". A string
                // shorter than 4 characters leaves the time empty, so the text ends with a space.
                if (pNodeUnit.action_time.Length >= 4)
                {
                    time = $"{pNodeUnit.action_time.Substring(0, 2)}:{pNodeUnit.action_time.Substring(2, 2)}";
                }                

                purpose = $"{dayOfWeekString} {time}";

                    pVH.txtTitleLeft.Text = title;
                    pVH.txtTitleLeft.SetTextColor(contentsFgColor);
                    pVH.textView.Text = purpose;
                    pVH.layCardViewSub2.SetBackgroundColor(subBgColor);
                    pVH.textView.SetBackgroundColor(subBgColor);
                    pVH.textView.SetTextColor(subBg2Color);
                     // The unit is stored in the card's Tag so click handlers can get it back.
                     pVH.cardView.Tag = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// IR schedule card. It matches the relay schedule except for its use.
        /// </summary>
        private void DisplayIRSchedule(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;

                Color bgColor = Color.ParseColor("#D8F9FF");
                Color contentsBgColor = Color.ParseColor("#D8F9FF");
                Color contentsFgColor = Color.ParseColor("#000000");
                Color subBgColor = Color.ParseColor("#D8F9FF");
                Color subBg2Color = Color.ParseColor("#000000");
                Color subTextColor = Color.ParseColor("#000000");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;

                pVH.layCardView.SetBackgroundColor(subBgColor);

                pVH.textView.SetBackgroundColor(subBgColor);
                pVH.textView.SetTextColor(subBg2Color);

                title = pNodeUnit.unit_name;

                var dayOfWeek = pNodeUnit.day_of_week;
                var dayOfWeekString = FuncStateString.DayOfWeekStringFromBinary(dayOfWeek);

                var time = string.Empty;
                if (pNodeUnit.action_time.Length >= 4)
                {
                    time = $"{pNodeUnit.action_time.Substring(0, 2)}:{pNodeUnit.action_time.Substring(2, 2)}";
                }                

                purpose = $"{dayOfWeekString} {time}";

                    pVH.txtTitleLeft.Text = title;
                    pVH.txtTitleLeft.SetTextColor(contentsFgColor);
                    pVH.textView.Text = purpose;
                    pVH.layCardViewSub2.SetBackgroundColor(subBgColor);
                    pVH.textView.SetBackgroundColor(subBgColor);
                    pVH.textView.SetTextColor(subBg2Color);
                     pVH.cardView.Tag = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }
        /// <summary>
        /// RS-485 schedule card, shown with a violet sub background.
        /// </summary>
        private void DisplayUnit485Schedule(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;

                Color bgColor = Color.ParseColor("#FFFFFF");
                Color contentsBgColor = Color.ParseColor("#EEEEEE");
                Color contentsFgColor = Color.ParseColor("#000000");
                Color subBgColor = Color.ParseColor("#ECDEFC");
                Color subBg2Color = Color.ParseColor("#000000");
                Color subTextColor = Color.ParseColor("#000000");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;

                title = pNodeUnit.unit_name;

                var dayOfWeek = pNodeUnit.day_of_week;
                var dayOfWeekString = FuncStateString.DayOfWeekStringFromBinary(dayOfWeek);

                var time = string.Empty;
                if (pNodeUnit.action_time.Length >= 4)
                {
                    time = $"{pNodeUnit.action_time.Substring(0, 2)}:{pNodeUnit.action_time.Substring(2, 2)}";
                }                

                    purpose = $"{dayOfWeekString} {time}";

                    pVH.txtTitleLeft.Text = title;
                    pVH.txtTitleLeft.SetTextColor(contentsFgColor);
                    pVH.textView.Text = purpose;
                    pVH.layCardViewSub2.SetBackgroundColor(subBgColor);
                    pVH.textView.SetBackgroundColor(subBgColor);
                    pVH.textView.SetTextColor(subBg2Color);
                     pVH.cardView.Tag = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }
        /// <summary>
        /// Shared by AUTO_LIGHTS and AUTO_AIR, shown with a pink sub background.
        /// </summary>
        private void DisplayAutoMode(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;

                Color bgColor = Color.ParseColor("#FFFFFF");
                Color contentsBgColor = Color.ParseColor("#EEEEEE");
                Color contentsFgColor = Color.ParseColor("#000000");
                Color subBgColor = Color.ParseColor("#FCDEE2");
                Color subBg2Color = Color.ParseColor("#000000");
                Color subTextColor = Color.ParseColor("#000000");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;

                title = pNodeUnit.unit_name;

                var dayOfWeek = pNodeUnit.day_of_week;
                var dayOfWeekString = FuncStateString.DayOfWeekStringFromBinary(dayOfWeek);

                var time = string.Empty;
                if (pNodeUnit.action_time.Length >= 4)
                {
                    time = $"{pNodeUnit.action_time.Substring(0, 2)}:{pNodeUnit.action_time.Substring(2, 2)}";
                }                

                    purpose = $"{dayOfWeekString} {time}";

                    pVH.txtTitleLeft.Text = title;
                    pVH.txtTitleLeft.SetTextColor(contentsFgColor);
                    pVH.textView.Text = purpose;
                    pVH.layCardViewSub2.SetBackgroundColor(subBgColor);
                    pVH.textView.SetBackgroundColor(subBgColor);
                    pVH.textView.SetTextColor(subBg2Color);
                     pVH.cardView.Tag = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Internal switch card, showing its number, the hold or return time, and the relay type.
        /// </summary>
        private void DisplayRelay(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;
                string state = string.Empty;

                Color bgColor = Color.ParseColor("#865fc5");
                Color contentsBgColor = Color.ParseColor("#EEEEEE");
                Color subBgColor = Color.ParseColor("#EEEEEE");

                Color subTextColor = Color.ParseColor("#000000");

                Color subBg2Color = Color.ParseColor("#000000");

                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3FgColor = Color.ParseColor("#000000");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");
                Color confirmBgColor = Color.ParseColor("#FFFFFF");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Visible;
                pVH.textView.Visibility = ViewStates.Visible;

                var locationInfo = mUnitLocation.Find((n) => n.Key == Const.eUnitLocation.IN.ToString()) ?? new NodeCode();

                int unitId = pNodeUnit.unit_id.Vali();
                string purposePosition2 = "유지";
                // A positive toggle time shows a return pulse in ms. For example, 500 gives
                // "복귀(500ms)". Otherwise the switch holds its state.
                if (pNodeUnit.io_toggle_time > 0)
                    purposePosition2 = $"{"복귀({0}ms)".FormatWith(pNodeUnit.io_toggle_time)}";

                purposePosition = $"내부/{"스위치"}#{unitId}/{purposePosition2}/{pNodeUnit.eRelayType.ToString()}";

                // A lighter background on txtState marks units that do not use confirmation.
                if (pNodeUnit.isUseConfirm)
                    pVH.txtState.SetBackgroundColor(confirmBgColor);
                else
                    pVH.txtState.SetBackgroundColor(subBg3CheckColor);                

                subBg3Color = Color.ParseColor("#FFFFFF");
                subTextColor = Color.ParseColor("#000000");

                pVH.txtTitleLeft.SetTextColor(subBg2Color);
                pVH.txtTitleLeft.SetBackgroundColor(contentsBgColor);
                pVH.textView.Text = purposePosition;
                pVH.textView.SetTextColor(subTextColor);
                pVH.textView.SetBackgroundColor(subBg3Color);
                pVH.layCardViewSub2.SetBackgroundColor(subBg3Color);
                pVH.cardView.Tag = pNodeUnit;
                pVH.DataNodeUnit = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Extension card, showing the name of its IR action.
        /// </summary>
        private void DisplayExt(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;
                string state = string.Empty;

                Color bgColor = Color.ParseColor("#865fc5");
                Color contentsBgColor = Color.ParseColor("#EEEEEE");
                Color subBgColor = Color.ParseColor("#EEEEEE");

                Color subTextColor = Color.ParseColor("#000000");

                Color subBg2Color = Color.ParseColor("#000000");

                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3FgColor = Color.ParseColor("#000000");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");
                Color confirmBgColor = Color.ParseColor("#FFFFFF");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Visible;
                pVH.textView.Visibility = ViewStates.Visible;

                var locationInfo = mUnitLocation.Find((n) => n.Key == Const.eUnitLocation.IN.ToString()) ?? new NodeCode();
                int unitId = pNodeUnit.unit_id.Vali();
                purpose = $"{"동작"}/{pNodeUnit.ir_action_name}";

                if (pNodeUnit.isUseConfirm)
                    pVH.txtState.SetBackgroundColor(confirmBgColor);
                else
                    pVH.txtState.SetBackgroundColor(subBg3CheckColor);               


                subBg3Color = Color.ParseColor("#FFFFFF");
                subTextColor = Color.ParseColor("#000000");

                pVH.txtTitleLeft.SetTextColor(subBg2Color);
                pVH.txtTitleLeft.SetBackgroundColor(contentsBgColor);
                pVH.textView.Text = purpose;
                pVH.textView.SetTextColor(subTextColor);
                pVH.textView.SetBackgroundColor(subBg3Color);
                pVH.layCardViewSub2.SetBackgroundColor(subBg3Color);
                pVH.cardView.Tag = pNodeUnit;
                pVH.DataNodeUnit = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// IR remote card, showing the button number and the action name.
        /// </summary>
        private void DisplayIR(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;
                
                Color bgColor = Color.ParseColor("#00c800");
                Color contentsFgColor = Color.ParseColor("#000000");
                Color subBgColor = Color.ParseColor("#EEEEEE");
                Color subBg2Color = Color.ParseColor("#000000");
                Color subTextColor = Color.ParseColor("#EEEEEE");
                Color subTextColor2 = Color.ParseColor("#000000");

                
                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");
                Color confirmBgColor = Color.ParseColor("#FFFFFF");

                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Visible;
                pVH.textView.Visibility = ViewStates.Visible;
                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);

                var notUse485Type = "리모컨";

                var locationInfo = mUnitLocation.Find((n) => n.Key == Const.eUnitLocation.IN.ToString()) ?? new NodeCode();

                // The button number is the 1-based index of the first '1' in the 4-character bit
                // string. If no bit is set, btnNo stays empty.
                var btn = FuncMath.getBinFromIntReverse(pNodeUnit.ir_num, 4);
                var btnNo = string.Empty;
                for (int i = 0; i < btn.Length; i++)
                {
                    if (btn.Substring(i, 1).ValBool())
                    {
                        btnNo = (i + 1).ToString();
                        break;
                    }
                }

				purpose = $"{notUse485Type}#{btnNo} / {pNodeUnit.ir_action_name}";
				if (pNodeUnit.ref_mac_address != string.Empty)
				{
					if (pNodeUnit.ref_value != 0)
					{
						double refVal = 0;
						var refUnit = mListUnit.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
						if (refUnit != null)
						{
							refVal = FuncNodeUnit.GetRefValueDivide(pNodeUnit.ref_value, refUnit);
						}
						purpose = $"{purpose}/{"상태참조"}/{refVal}";
					}
					else
						purpose = $"{purpose}/{"상태참조"}";
				}


                if (pNodeUnit.isUseConfirm)
                    pVH.txtState.SetBackgroundColor(confirmBgColor);
                else
                    pVH.txtState.SetBackgroundColor(subBg3CheckColor);


                

                subBg3Color = Color.ParseColor("#FFFFFF");
                subTextColor2 = Color.ParseColor("#000000");

                pVH.txtTitleLeft.SetTextColor(contentsFgColor);
                pVH.txtTitleLeft.SetBackgroundColor(subBgColor);
                pVH.textView.Text = purpose;
                pVH.textView.SetTextColor(subTextColor2);
                pVH.textView.SetBackgroundColor(subBg3Color);
                pVH.layCardViewSub2.SetBackgroundColor(subBg3Color);
                pVH.cardView.Tag = pNodeUnit;
                pVH.DataNodeUnit = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Card for every RS-485 type. The label is "location#id/type description/detail". The
        /// detail depends on the type and on req_start_address.
        /// </summary>
        private void DisplayUnit485(ref UnitViewHolder pVH, NodeUnit pNodeUnit)
        {
            try
            {
                string title = string.Empty;
                string purposePosition = string.Empty;
                string purpose = string.Empty;
                string hiddenPurpose = string.Empty;

                Color bgColor = Color.ParseColor("#E6E600");
                Color contentsBgColor = Color.ParseColor("#EEEEEE");
                Color subBgColor = Color.ParseColor("#EEEEEE");

                Color subTextColor = Color.ParseColor("#000000");

                Color subBg2Color = Color.ParseColor("#000000");

                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3FgColor = Color.ParseColor("#000000");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");
                Color confirmBgColor = Color.ParseColor("#FFFFFF");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Visible;
                pVH.textView.Visibility = ViewStates.Visible;

                title = $"#{pNodeUnit.unit_id}";
                      
                var locationInfo = mUnitLocation.Find((n) => n.Key == Const.eUnitLocation.UNIT485.ToString()) ?? new NodeCode();
                // An unknown type falls back to an empty NodeCode, so notUse485Type becomes its
                // default Description.
                var unitTypeInfo = mUnit485Type.Find((n) => n.Key == pNodeUnit.eUnitType.ToString()) ?? new NodeCode();



                var notUse485Type = unitTypeInfo.Description;

                int unitId = pNodeUnit.unit_id.Vali();

                string sNotUsed, sNotUsed2, sNotUsed3;

                switch (pNodeUnit.eUnitType)
                {
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.PC_CONTROL:
                        sNotUsed = pNodeUnit.nodePurpose.Description;

                        // PC_CONTROL times are in tenths of a second. For example, io_toggle_time
                        // 15 shows as "1.5초".
                        if (pNodeUnit.eUnitType == Const.eUnitType.PC_CONTROL)
                            sNotUsed = $"{sNotUsed}(On:{pNodeUnit.io_toggle_time / 10f}초 Off:{pNodeUnit.unit_correction_value / 10f}초)";
                        else
                        {
                            // The unit suffix of each action tells how to scale the stored values.
                            // 100MS means divide by 10, SEC and MIN are used as stored, and 10SEC
                            // means multiply by 10. For example, ACTION_KEEP_10SEC with values 3
                            // and 6 shows ON 30초/OFF 60초. An action not listed keeps the purpose
                            // Description.
                            switch (pNodeUnit.nodePurpose.codeValue.ParseEnum<Const.eUnitRelayAction>())
                            {
                                case Const.eUnitRelayAction.BUTTON_ON: sNotUsed = $"OFF {pNodeUnit.io_toggle_time / 10f}초 이후 ON"; break;
                                case Const.eUnitRelayAction.BUTTON_OFF: sNotUsed = $"ON {pNodeUnit.io_toggle_time / 10f}초 이후 OFF"; break;
                                case Const.eUnitRelayAction.BUTTON_ON_SEC: sNotUsed = $"OFF {pNodeUnit.io_toggle_time}초 이후 ON"; break;
                                case Const.eUnitRelayAction.BUTTON_OFF_SEC: sNotUsed = $"ON {pNodeUnit.io_toggle_time}초 이후 OFF"; break;
                                case Const.eUnitRelayAction.BUTTON_ON_MIN: sNotUsed = $"OFF {pNodeUnit.io_toggle_time}분 이후 ON"; break;
                                case Const.eUnitRelayAction.BUTTON_OFF_MIN: sNotUsed = $"ON {pNodeUnit.io_toggle_time}분 이후 OFF"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time / 10f}초/OFF:{pNodeUnit.unit_correction_value / 10f}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time / 10f}초/OFF:{pNodeUnit.unit_correction_value}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time / 10f}초/OFF:{pNodeUnit.unit_correction_value}분)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time / 10f}초/OFF:{pNodeUnit.unit_correction_value*10}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}초/OFF:{pNodeUnit.unit_correction_value}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}초/OFF:{pNodeUnit.unit_correction_value / 10f}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}초/OFF:{pNodeUnit.unit_correction_value}분)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}초/OFF:{pNodeUnit.unit_correction_value*10}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}분/OFF:{pNodeUnit.unit_correction_value}분)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}분/OFF:{pNodeUnit.unit_correction_value / 10f}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}분/OFF:{pNodeUnit.unit_correction_value}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time}분/OFF:{pNodeUnit.unit_correction_value*10}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time*10}초/OFF:{pNodeUnit.unit_correction_value * 10}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time * 10}초/OFF:{pNodeUnit.unit_correction_value/10f}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time*10}초/OFF:{pNodeUnit.unit_correction_value}초)"; break;
                                case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN: sNotUsed = $"반복(ON:{pNodeUnit.io_toggle_time * 10}초/OFF:{pNodeUnit.unit_correction_value}분)"; break;
                            }
                        }
                        

                        purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{sNotUsed}";
                        break;
                    case Const.eUnitType.RM_5C2:
                        sNotUsed = pNodeUnit.nodePurpose.Description;
                        if (pNodeUnit.io_toggle_time > 0)
                            sNotUsed = $"{sNotUsed}({pNodeUnit.io_toggle_time / 10f}초)";
                        // Every branch of this switch builds the same text, whatever the start
                        // address.
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x1: 
                            case 0x100: 
                            case 0x200:  purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{sNotUsed}"; break;
                            default:  purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{sNotUsed}"; break;
                        }
                        break;
                    case Const.eUnitType.WANGJO_RELAY8:
                        sNotUsed = pNodeUnit.nodePurpose.Description;
                        var val = pNodeUnit.req_start_address;
                        // Only the listed start addresses set purpose. Any other address leaves
                        // the text empty.
                        switch (val)
                        {
                            case 0x258:
                            case 0x259:
                            case 0x25A:
                            case 0x25B:
                            case 0x25C:
                            case 0x25D:
                            case 0x25E:
                            case 0x25F:
                                 purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{sNotUsed}";
                                break;
                        }
                        break;
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        // A positive time with a purpose code not listed also leaves purpose
                        // empty.
                        if (pNodeUnit.io_toggle_time > 0)
                        {
                            if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString())
                                purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{pNodeUnit.io_toggle_time / 10f}{"초후 정지"}";
                            else if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_SEC.ToString())
                                purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{pNodeUnit.io_toggle_time}{"초후 정지"}";
                            else if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_MIN.ToString())
                                purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{pNodeUnit.io_toggle_time}{"분후 정지"}";
                        }
                        else
                            purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}";

                        break;

                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.FOX_8300R1:

                        // For sensor types, req_start_address picks the quantity label. An
                        // unlisted address gets no label.
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x48: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            case 0x54: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break; 

                     case Const.eUnitType.DSFOX_XR10:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x64: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break; 

                    case Const.eUnitType.FS_600R:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x48: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            case 0x54: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 0x4c: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"조도"}"; break;
                            case 0x5A: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"CO2"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.GTX32C:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 7: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"CO2"}"; break;
                            case 8: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 9: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.P5507:
                        purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"조도"}"; 
                        break;

                    case Const.eUnitType.IS_TM_485_NH_200:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"암모니아"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"황화수소"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.ENV_TEMP_HUMI:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 0x2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.EC10_SOIL_C:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"수분"}"; break;
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"EC"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"염도"}"; break;
                            case 4: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"TDS"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.ECTHNKPH_N01_TR_2:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"수분"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"EC"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"pH"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.pE_200A:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"pH"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"EC"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.PE_300:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"EC"}"; break;
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"pH"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.AUTONICS_THD:
                    case Const.eUnitType.CNT_TM100:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.ZL_7850R:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.FTM01:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    // Addresses 0–3 are shown as temperature and 4–7 as humidity.
                    case Const.eUnitType.CNT_TMC100:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 4:
                            case 5:
                            case 6:
                            case 7: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.ENVIRONMENTAL_MON:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"조도"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"초미세먼지"}"; break;
                            case 4: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"미세먼지"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.CWT_SAQ:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"초미세먼지"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"미세먼지"}"; break;
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"습도"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 4: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"압력"}"; break;
                            case 5: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"조도"}"; break;
                            case 8: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"CO2"}"; break;
                            case 12: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"황화수소"}"; break;
                            case 18: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"암모니아"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.SM_BCT:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"온도"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"전류"}"; break;
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"정전"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.SM_420:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 1: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"4~20mA"}"; break;
                            case 2: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"DC전류"}"; break;
                            case 3: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/{"DC전압"}"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                        }
                        break;

                    case Const.eUnitType.FND_4DIGIT: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;
                    case Const.eUnitType.FND_6DIGIT: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}"; break;

                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                        // Address 0 stands for all channels. Any other address is shown as "IO n".
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0: purpose = $"{locationInfo.Description}#{ unitId }/{ notUse485Type }/{ "전체" }"; break;
                            default: purpose = $"{locationInfo.Description}#{unitId}/{notUse485Type}/IO {pNodeUnit.req_start_address}"; break;
                        }
                        break;
                    default: purpose = $"{locationInfo.Description}#{ unitId }/{ notUse485Type }"; break;

                }
                purposePosition = $"{purpose}";

                // The same state-reference suffix rule as in DisplaySensor.
                if (pNodeUnit.ref_mac_address != string.Empty)
                {
                    if (pNodeUnit.ref_value != 0)
                    {
                        double refVal = 0;
                        var refUnit = mListUnit.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                        if (refUnit != null)
                        {
                            refVal = FuncNodeUnit.GetRefValueDivide(pNodeUnit.ref_value, refUnit);
                        }
                        purposePosition = $"{purposePosition}/{"상태참조"}/{refVal}";
                    }
                    else
                        purposePosition = $"{purposePosition}/{"상태참조"}";
                }

                if (pNodeUnit.isUseConfirm)
                    pVH.txtState.SetBackgroundColor(confirmBgColor);
                else
                    pVH.txtState.SetBackgroundColor(subBg3CheckColor);

                

                subBg3Color = Color.ParseColor("#FFFFFF");
                subTextColor = Color.ParseColor("#000000");

                pVH.txtTitleLeft.SetTextColor(subBg2Color);
                pVH.txtTitleLeft.SetBackgroundColor(contentsBgColor);
                pVH.textView.Text = $"{purposePosition}";
                pVH.textView.SetTextColor(subTextColor);
                pVH.textView.SetBackgroundColor(subBg3Color);
                pVH.cardView.Tag = pNodeUnit;
                pVH.DataNodeUnit = pNodeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Fallback card for a Display method that threw. The title comes from NodeItem, which is
        /// assigned during bind before the type display runs.
        /// </summary>
        private void DisplayError(ref UnitViewHolder pVH, string pErrMessage = "네트워크 상태를 확인해 주세요.")
        {
            try
            {
                string title = string.Empty;
                string purpose = string.Empty;

                Color monBgColor = Color.ParseColor("#BBBBBB");
                Color monContentsBgColor = Color.ParseColor("#EEEEEE");
                Color monCartBgColor = Color.ParseColor("#EEEEEE");
                Color monContentsFgColor = Color.ParseColor("#000000");

                Color monPwrCtrlBgColor = Color.ParseColor("#000000");
                Color monPwrCtrlFgColor = Color.ParseColor("#FFFFFF");

                Color monSubFgColor = Color.ParseColor("#000000");

                Color subBg2Color = Color.ParseColor("#000000");

                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3FgColor = Color.ParseColor("#000000");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 13);
                pVH.layCardViewSub1.Visibility = ViewStates.Visible;
                pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;
                pVH.textView.Visibility = ViewStates.Visible;
                pVH.textView.Visibility = ViewStates.Visible;

                // In setup mode the title also shows the address and the unit id.
                if (BeanFactory.User.Setup)
                    title = $"{pVH.NodeItem.unit_name} - {pVH.NodeItem.mac_address}/{pVH.NodeItem.unit_id}";
                else
                    title = $"{pVH.NodeItem.unit_name}";

                purpose = $"{pErrMessage}";

                     pVH.txtTitleLeft.SetTextColor(monContentsFgColor);
                     pVH.txtTitleLeft.SetBackgroundColor(monContentsBgColor);
                     pVH.textView.SetTextColor(monSubFgColor);
                     pVH.textView.SetBackgroundColor(subBg3Color);
                     pVH.txtTitleLeft.Text = title;
                     pVH.textView.Text = purpose;
                
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Empty slot. In EDIT it shows a placeholder. In ACTION the whole card is hidden. Other
        /// modes keep the reset layout with empty text.
        /// </summary>
        private void DisplayBlank(ref UnitViewHolder pVH)
        {
            try
            {
                string title = string.Empty;
                string purpose = string.Empty;

                Color monBgColor = Color.ParseColor("#BBBBBB");
                Color monContentsBgColor = Color.ParseColor("#EEEEEE");
                Color monCartBgColor = Color.ParseColor("#EEEEEE");
                Color monContentsFgColor = Color.ParseColor("#000000");

                Color monPwrCtrlBgColor = Color.ParseColor("#000000");
                Color monPwrCtrlFgColor = Color.ParseColor("#FFFFFF");

                Color monSubFgColor = Color.ParseColor("#000000");

                Color subBg2Color = Color.ParseColor("#000000");

                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3FgColor = Color.ParseColor("#000000");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");

                pVH.textView.SetTextSize(ComplexUnitType.Sp, 20);
                

                if (eWorkMode == Const.eWorkMode.EDIT)
                {
                    pVH.cardView.Visibility = ViewStates.Visible;
                    pVH.layCardViewSub1.Visibility = ViewStates.Gone;
                    pVH.layCardViewSub2.Visibility = ViewStates.Visible;
                    pVH.layCardViewSub3.Visibility = ViewStates.Gone;
                    pVH.imgActionAdd.Visibility = ViewStates.Gone;

                    purpose = "빈 공간";
                }
                else if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    pVH.cardView.Visibility = ViewStates.Gone;
                }
                
                     pVH.txtTitleLeft.SetTextColor(monContentsFgColor);
                     pVH.txtTitleLeft.SetBackgroundColor(monContentsBgColor);
                     pVH.textView.SetTextColor(monSubFgColor);
                     pVH.textView.SetBackgroundColor(subBg3Color);
                     pVH.txtTitleLeft.Text = title;
                     pVH.textView.Text = purpose;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Add card. Every content section is hidden, leaving only the add button.
        /// </summary>
        private void DisplayAdd(ref UnitViewHolder pVH)
        {
            try
            {
                string title = string.Empty;
                string purpose = string.Empty;

                Color monBgColor = Color.ParseColor("#BBBBBB");
                Color monContentsBgColor = Color.ParseColor("#EEEEEE");
                Color monCartBgColor = Color.ParseColor("#EEEEEE");
                Color monContentsFgColor = Color.ParseColor("#000000");

                Color monPwrCtrlBgColor = Color.ParseColor("#000000");
                Color monPwrCtrlFgColor = Color.ParseColor("#FFFFFF");

                Color monSubFgColor = Color.ParseColor("#000000");

                Color subBg2Color = Color.ParseColor("#000000");

                Color subBg3Color = Color.ParseColor("#FFFFFF");
                Color subBg3FgColor = Color.ParseColor("#000000");
                Color subBg3CheckColor = Color.ParseColor("#D8F9FF");

                pVH.checkSelected.Visibility = ViewStates.Gone;
                pVH.textView.SetTextSize(ComplexUnitType.Sp, 15);
                pVH.layCardViewSub1.Visibility = ViewStates.Gone;
                pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                pVH.layCardViewSub3.Visibility = ViewStates.Gone;
                pVH.imgActionMenu.Visibility = ViewStates.Gone;
                pVH.imgActionAdd.Visibility = ViewStates.Visible;

                monPwrCtrlBgColor = Color.ParseColor("#FFFFFF");

                monSubFgColor = Color.ParseColor("#000000");

                pVH.textView.SetTextColor(monSubFgColor);
                pVH.textView.SetBackgroundColor(monPwrCtrlBgColor);

                pVH.textView.Text = purpose;


            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Holder for one card. It wires the checkbox, add, menu and item click listeners once,
        /// when it is created.
        /// </summary>
        public class UnitViewHolder : RecyclerView.ViewHolder, IItemTouchHelperViewHolder
        {
            public TextView txtTitleLeft { get; private set; }
            public TextView txtMacAddress { get; private set; }
            public TextView textView { get; private set; }
            public TextView txtState { get; private set; }
            public TextView txtRefreshTime { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public LinearLayout layCardViewSub1 { get; private set; }
            public LinearLayout layCardViewSub2 { get; private set; }
            public LinearLayout layCardViewSub3 { get; private set; }
            public CardView cardView { get; private set; }
            public ProgressBar progress { get; private set; }
            public ImageView imgTitleLeft { get; private set; }            
            public ImageView imgActionMenu { get; private set; }
            public ImageView imgActionAdd { get; private set; }
            public ImageView imgActionDelete { get; private set; }

            public NodeUnit NodeItem { get; set; }
            public NodeGateway NodePowerController { get; set; }
            public NodeGatewayRelay NodePowerControllerRelay { get; set; }
            public NodeUnit DataNodeUnit { get; set; }
            public NodeIR NodeIR { get; set; }
            public NodeUnit485 NodeUnit485 { get; set; }
            public CheckBox checkSelected { get; set; }

            public UnitViewHolder(View itemView, IOnClickListener clickLister, IOnLongClickListener longClicklistener, Action<int> ClickListener, Action<int> MenuListener) : base(itemView)
            {
                try
                {
                    cardView = itemView.FindViewById<CardView>(Resource.Id.card_view);                    
                    layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.card_layout_top);
                    layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.card_layout_top1);
                    layCardViewSub2 = itemView.FindViewById<LinearLayout>(Resource.Id.card_layout_top2);
                    layCardViewSub3 = itemView.FindViewById<LinearLayout>(Resource.Id.card_layout_top3);
                    txtTitleLeft = itemView.FindViewById<TextView>(Resource.Id.txt_title_left);
                    txtMacAddress = itemView.FindViewById<TextView>(Resource.Id.txt_mac_address);
                    textView = itemView.FindViewById<TextView>(Resource.Id.text_view);
                    txtState = itemView.FindViewById<TextView>(Resource.Id.txt_state);

                    progress = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
                    imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.img_title_left);
                    imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.img_action_menu);
                    imgActionAdd = itemView.FindViewById<ImageView>(Resource.Id.img_action_add);
                    imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.img_action_delete);
                    checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.chk_selected);
                    checkSelected.CheckedChange += CheckSelected_CheckedChange;
                    imgActionAdd.Click += delegate
                    {
                        // Position is read when the click happens, so a card that has been moved
                        // reports its current index.
                        ClickListener(Position);
                    };
                    imgActionMenu.Click += delegate
                    {
                        MenuListener(Position);
                    };

                    base.ItemView.SetOnClickListener(new ClickListenerHelper(this, clickLister));
                    base.ItemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Writes the checkbox state back to the unit held in Tag. Tag must already be set
            /// before Checked is assigned.
            /// </summary>
            private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                var nodeUnit = (NodeUnit) ((CheckBox)sender).Tag;
                nodeUnit.selected = e.IsChecked;
            }

            /// <summary>
            /// Highlight while dragging.
            /// </summary>
            public void OnItemSelected()
            {
				layCardView.SetBackgroundColor(Android.Graphics.Color.LightGray);
            }

            public void OnItemClear()
            {
				// Restores plain white after a drag. This replaces any type-specific colour until
				// the card is rebound.
				layCardView.SetBackgroundColor(Android.Graphics.Color.White);
			}
        }
    }
}
