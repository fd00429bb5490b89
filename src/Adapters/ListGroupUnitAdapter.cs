/*
 * Builds the cards of a RecyclerView grid, one per unit of a group; each card's title, caption,
 * colours and buttons depend on the unit type, connection state and work mode. OnBindViewHolder
 * first resets a set of shared colour and text fields. It then hands the unit to one Display
 * method that overwrites some of them, applies offline, expiry and state overrides, and only then
 * writes the fields into the views, so those fields are scratch state that holds only during one
 * bind. Motor and PC cards carry buttons whose handlers send commands through
 * BeanFactory.Current.DeviceControl after connection and confirmation checks. A running motor's
 * stop countdown is redrawn by a worker thread that posts back to the UI thread, with one thread
 * per unit at a time, and drag reordering moves items in the list and renumbers their positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.REST;
using PelteLin.Simple;
using Newtonsoft.Json;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace PelteLin.Adapters
{
    /// <summary>
    /// Adapter for the card grid of one group. IItemTouchHelperAdapter gives it the OnItemMove and
    /// OnItemDismiss callbacks that a drag helper drives. Every item is bound into the same card
    /// layout, and the unit type decides which rows of that layout show and how the caption text is
    /// built.
    /// </summary>
    public class ListGroupUnitAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        #region Definition

        /// <summary>
        /// Raised from the add icon of a card. Here and in ItemDeleteClick and ItemMenuClick, the
        /// sender is the NodeUnit at the clicked position and the argument is that position, read
        /// when the click happens rather than when the card was bound.
        /// </summary>
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemDeleteClick;
        public event EventHandler<int> ItemMenuClick;
        /// <summary>
        /// Raised at the end of every OnBindViewHolder with the bound unit as sender. When binding
        /// throws it is still raised, with a freshly created NodeUnit, so a listener hears about
        /// every bind attempt, successful or not.
        /// </summary>
        public event EventHandler<int> OnViewHolderBind;
        /// <summary>
        /// Raised by OnItemMove before the list is reordered. The argument is the unit that is
        /// leaving fromPosition.
        /// </summary>
        public event EventHandler<Models.NodeUnit> OnMove;
        /// <summary>
        /// Backing list of the grid: every RecyclerView position indexes straight into it, and
        /// OnItemMove reorders it in place. The constructor stores the caller's list object itself,
        /// so caller and adapter share one list and see each other's changes.
        /// </summary>
        public List<Models.NodeUnit> mListGroupUnit = new List<Models.NodeUnit>();
        /// <summary>
        /// Set to true by every accepted OnItemMove so the owner can tell that the order changed.
        /// The adapter never sets it back to false; the owner has to do that.
        /// </summary>
        public bool positionChange;
        /// <summary>
        /// Latest unit readings that the Display methods consult to colour a card by another unit's
        /// value. Entries are matched by ref_mac_address, ref_info_address, ref_info_function and,
        /// when possible, ref_info_start_address. This class only reads the list; while it is empty
        /// every such lookup yields null and the reference-based colouring is skipped.
        /// </summary>
        public List<Models.NodeUnit> mListUnitCurrent = new List<Models.NodeUnit>();

        /// <summary>
        /// Passed to every DeviceViewHolder, which wraps them in helpers for taps and long presses
        /// on the whole card.
        /// </summary>
        private IOnClickListener mClickListener;
        private IOnLongClickListener mLongClickListener;
        private List<Models.NodeScheduleRelay> mListScheduleRelay;
        private List<Models.NodeScheduleUnit485> mListScheduleUnit485;
        private IOnStartDragListener mDragStartListener;
        /// <summary>
        /// Holds the most recently started countdown thread. Replacing the reference does not stop
        /// earlier threads; each one runs to its end on its own.
        /// </summary>
        private Thread mThread;
        /// <summary>
        /// Units that have a countdown thread in flight. WaitProcess adds to it and the callback
        /// the thread posts removes from it. Both run on the UI thread, so the set is only touched
        /// from that one thread.
        /// </summary>
        private HashSet<Models.NodeUnit> mMotorWaits = new HashSet<Models.NodeUnit>();

        /// <summary>
        /// Related to state display information.
        /// </summary>
        private string mTitleLeftText = string.Empty;
        /// <summary>
        /// Caption text for the card being bound; the Display methods set it and OnBindViewHolder
        /// writes it to textView near the end of the bind.
        /// </summary>
        private string mCaptionText = string.Empty;
        /// <summary>
        /// Scratch colours for the card being bound. OnBindViewHolder reloads them from resources
        /// at the start of every bind, the Display methods overwrite some, the offline and expiry
        /// checks override them again, and the bind ends by writing them to the views. Outside a
        /// bind their values carry no meaning.
        /// </summary>
        private Color mTitleLeftTypeBackground = Color.ParseColor("#865fc5");
        private Color mTitleLeftBackground = Color.ParseColor("#e8fff1");
        private Color mTitleRightBackground = Color.ParseColor("#e8fff1");
        private Color mTitleLeftTextColor = Color.ParseColor("#000000");
        private Color mTitleRightTextColor = Color.ParseColor("#000000");
        private Color mCardViewBackground = Color.ParseColor("#FFFFFF");
        private Color mCaptionBackground = Color.ParseColor("#FFFFFF");
        private Color mCaptionTextColor = Color.ParseColor("#000000");
        private Color mStateBackGround = Color.ParseColor("#D8F9FF");
        private Color mStateBackGroundConfirm = Color.ParseColor("#dbfbff");
        /// <summary>
        /// 제어기의 작동 모드를 강제한다.
        /// </summary>
        public Const.eWorkMode eWorkMode;
        /// <summary>
        /// Progress dialog of BtnReset_Click. Each reset click creates a new one and stores it
        /// here, replacing the previous reference.
        /// </summary>
        private ProgressDialog mProgress;
        #endregion
        #region Public Method
        /// <summary>
        /// Stores the listeners and the unit list and, when the list holds schedule units, loads
        /// the schedules for pGroupID. A null list makes it return right after storing null, and no
        /// schedule is loaded. Any exception is logged and swallowed, so a failed schedule query
        /// still leaves a usable adapter with that schedule field null.
        /// </summary>
        public ListGroupUnitAdapter(string pGroupID, List<Models.NodeUnit> items, IOnClickListener onClickListener, IOnLongClickListener onLongClickListener)
        {
            try
            {
                mClickListener = onClickListener;
                mLongClickListener = onLongClickListener;
                mListGroupUnit = items;
                if (mListGroupUnit == null)
                {
                    return;
                }
                // Schedules are fetched only when at least one card needs them. One SCHEDULE_RELAY
                // unit is enough to run the relay query, and one SCHEDULE_UNIT485 unit is enough
                // to run the 485 query; a list with neither makes no query.
                var vCount = mListGroupUnit.Where(n => n.eUnitType == Const.eUnitType.SCHEDULE_RELAY).Count();
                if (vCount > 0)
                {
                    mListScheduleRelay = DMLSchedule.GetRelaySchedule("", pGroupID, false);
                }
                vCount = mListGroupUnit.Where(n => n.eUnitType == Const.eUnitType.SCHEDULE_UNIT485).Count();
                if (vCount > 0)
                {
                    mListScheduleUnit485 = DMLSchedule.GetUnit485Schedule("", pGroupID, "", "");
                }
            }
            catch (Exception f)
            {
                FuncLog.LogWrite(f);
            }
        }


        /// <summary>
        /// Gets the item object corresponding to the specified position.
        /// </summary>
        /// <param name="pPosition">position to be queried</param>
        /// <returns></returns>
        public Models.NodeUnit GetItem(int pPosition)
        {
            // No range check: an index outside 0 to Count-1 throws ArgumentOutOfRangeException to
            // the caller.
            return mListGroupUnit[pPosition];
        }

        public Models.NodeUnit ItemNode(int position)
        {
            // Same lookup as GetItem under another name, with the same behaviour on a bad index.
            return mListGroupUnit[position];
        }

        #endregion

        /// <summary>
        /// Inflates the one card layout used for every unit, whatever viewType is. The bind step
        /// later hides and shows rows per unit type.
        /// </summary>
        public override RecyclerView.ViewHolder
         OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycle_item_group_unit, parent, false);
                // The holder gets this adapter's OnClick, OnDeleteClick and OnMenuClick. It calls
                // them with its own position, and the adapter turns those calls into ItemClick,
                // ItemDeleteClick and ItemMenuClick.
                var vh = new DeviceViewHolder(itemView, mClickListener, mLongClickListener, OnClick, OnDeleteClick, OnMenuClick);

                return vh;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Reached only when inflating or building the holder threw. The exception has been
            // logged, and null goes back to RecyclerView.
            return null;
        }

        /// <summary>
        /// Builds one card in a fixed order. It resets every row and scratch field, runs the
        /// Display method for the unit type, overrides colours for a lost connection or an expired
        /// gateway, picks the state background, copies the scratch fields to the views and may
        /// start a blink. The order matters because each step overwrites what the one before chose.
        /// For example, a disconnected sensor ends grey even when DisplaySensor picked the on
        /// colour.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                DeviceViewHolder _holder = holder as DeviceViewHolder;

                // The cast needs the RecyclerView to use a StaggeredGridLayoutManager. With any
                // other layout manager it throws, the catch logs it, and the card gets nothing
                // from this bind except the OnViewHolderBind call.
                var param =
                    (StaggeredGridLayoutManager.LayoutParams)_holder.ItemView.LayoutParameters;

                // Reset on every bind because motor, PC and blank-line cards set FullSpan to true.
                // Without this reset, a recycled holder would keep spanning every column for an
                // ordinary unit.
                param.FullSpan = false;
                Models.NodeUnit tNodeGroupUnit = mListGroupUnit[position];
                // Links the unit back to this holder. RefreshListMotor later writes countdown text
                // through deviceViewHolder and compares that holder's DataNodeUnit with the unit
                // to detect a rebind. The stored position lets click handlers call
                // NotifyItemChanged for this card, and view records the menu icon.
                tNodeGroupUnit.deviceViewHolder = _holder;
                tNodeGroupUnit.position = position;
                tNodeGroupUnit.view = _holder.imgActionMenu;

                _holder.DataNodeUnit = tNodeGroupUnit;
                // The title image and the menu icon start hidden. The work-mode switch below may
                // show the menu again, and DisplayAdd shows the add icon instead.
                _holder.imgTitleLeft.Visibility = Android.Views.ViewStates.Gone;
                _holder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                _holder.txtTitleLeft.Text = tNodeGroupUnit.unit_name;
                _holder.NodeItem = mListGroupUnit[position];

                // Holders are recycled, so every row whose visibility some Display method changes
                // is put back to its default here, before any type-specific code runs.
                _holder.cardView.Visibility = ViewStates.Visible;
                _holder.layCardView.Visibility = ViewStates.Visible;
                _holder.txtTitleRight.Visibility = ViewStates.Gone;
                _holder.layCardViewSub1.Visibility = ViewStates.Visible;
                _holder.layCardViewSub1_line.Visibility = ViewStates.Visible;
                _holder.layCardViewSub2.Visibility = ViewStates.Visible;
                _holder.layCardViewSub3.Visibility = ViewStates.Gone;
                _holder.layCardViewSub4.Visibility = ViewStates.Gone;
                _holder.layCardViewSub4_1.Visibility = ViewStates.Gone;
                _holder.layCardViewSub5.Visibility = ViewStates.Gone;
                _holder.layCardViewSub6.Visibility = ViewStates.Gone;
                _holder.layCardViewSub7.Visibility = ViewStates.Gone;
                _holder.layCardViewSubLine.Visibility = ViewStates.Gone;
                _holder.laySubLine.Visibility = ViewStates.Gone;
                _holder.layBlank.Visibility = ViewStates.Gone;
                _holder.imgActionAdd.Visibility = ViewStates.Gone;
                _holder.textView.Visibility = ViewStates.Visible;
                // Scratch colours restart from the theme resources on every bind. Otherwise a
                // value left by the previous card, such as the grey of a disconnected unit or the
                // partial transparency of an expired gateway, would carry into this one.
                mTitleLeftTypeBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBG));
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBG));
                mTitleRightBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBG));
                mTitleLeftTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleText));
                mTitleRightTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleText));
                mCardViewBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));
                mCaptionBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));
                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextDefault));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoBG));
                // The bordered card drawable is restored on every bind. The expiry check and the
                // blank-card methods replace it with a flat colour, and a recycled holder would
                // otherwise keep that colour.
                _holder.layCardView.SetBackgroundResource(Resource.Drawable._cardview_border2);
                _holder.layCardViewSub1_line.SetBackgroundColor(new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoBG)));
                _holder.layCardViewSub2.SetBackgroundColor(mCaptionBackground);
                _holder.textView.SetBackgroundColor(mCaptionBackground);
                _holder.textView.SetTextColor(mCaptionTextColor);
                // The Tag has to be set before Checked. Setting Checked can fire CheckedChange,
                // and its handler writes into the unit found in Tag. With this order the event
                // writes this unit's own value back; the other order would overwrite the selection
                // of the unit the holder showed before.
                _holder.checkSelected.Tag = tNodeGroupUnit;
                _holder.checkSelected.Checked = tNodeGroupUnit.selected;
                // A new TouchListenerHelper replaces the previous one on every bind, pairing this
                // holder with mDragStartListener as it stands.
                _holder.cardView.SetOnTouchListener(new TouchListenerHelper(_holder, mDragStartListener));

                // Work mode decides which corner controls appear. DELETE shows the delete icon and
                // the selection checkbox, MORE shows the menu icon, ACTION and EDIT hide the
                // checkbox. NONE hides menu and delete but leaves checkSelected with whatever
                // visibility it already had, and any mode outside these five changes nothing here.
                if (eWorkMode == Const.eWorkMode.NONE)
                {
                    _holder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionDelete.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    _holder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                    _holder.checkSelected.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionDelete.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (eWorkMode == Const.eWorkMode.DELETE)
                {
                    _holder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionDelete.Visibility = Android.Views.ViewStates.Visible;
                    _holder.checkSelected.Visibility = Android.Views.ViewStates.Visible;
                }
                else if (eWorkMode == Const.eWorkMode.EDIT)
                {
                    _holder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionMenu.SetImageResource(Resource.Drawable.ic_modify_0_24);
                    _holder.checkSelected.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionDelete.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (eWorkMode == Const.eWorkMode.MORE)
                {
                    _holder.imgActionMenu.Visibility = Android.Views.ViewStates.Visible;
                    _holder.checkSelected.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionDelete.Visibility = Android.Views.ViewStates.Gone;
                    _holder.imgActionMenu.SetImageResource(Resource.Drawable.ic_menu);
                }

                // Default right-title icon. The block after the type switch replaces it on every
                // card except BLANK.
                _holder.imgTitleRight.SetImageResource(Resource.Drawable.ic_lock_open);
                _holder.imgTitleRight.Visibility = ViewStates.Visible;

                // The caption gets a fresh match-parent, centred LayoutParams on every bind,
                // because DisplayError and the environment-sensor case may leave a left-aligned
                // one on a recycled holder.
                LinearLayout.LayoutParams param2 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, weight: 0);
                param2.Gravity = GravityFlags.Center;
                _holder.textView.Gravity = GravityFlags.Center;
                _holder.textView.LayoutParameters = param2;
                // The unit carries its own caption and title font sizes in sp. The caption
                // typeface is set to bold and then to normal, so normal holds unless a Display
                // method makes it bold again, as DisplaySensor, DisplayBlank and DisplayAdd do.
                _holder.textView.SetTextSize(Android.Util.ComplexUnitType.Sp, tNodeGroupUnit.font_size);
                _holder.textView.SetTypeface(_holder.textView.Typeface, TypefaceStyle.Bold);
                _holder.txtTitleLeft.SetTextSize(Android.Util.ComplexUnitType.Sp, tNodeGroupUnit.title_font_size);
                _holder.txtTitleRight.SetTextSize(Android.Util.ComplexUnitType.Sp, tNodeGroupUnit.title_font_size);
                _holder.textView.SetTypeface(_holder.textView.Typeface, TypefaceStyle.Normal);

                // Marks read-only kinds of card: sensors, environment sensors, auto mode and
                // read-only 485 units. A connected card with this flag gets the open-lock icon
                // even when isUseConfirm is false.
                var isLock = false;

                // The text fields are shared too, so each bind starts from this unit's name and
                // an empty caption.
                mTitleLeftText = tNodeGroupUnit.unit_name;
                mCaptionText = string.Empty;

                // Dispatch to the Display method for the unit's type. Most of them only fill
                // mTitleLeftText, mCaptionText and colour fields; the motor, PC, blank and add
                // methods also change rows or buttons directly. The scratch values reach the views
                // only after this switch and the overrides below.
                switch (tNodeGroupUnit.eUnitType)
                {
                    case Const.eUnitType.RELAY:
                        DisplayRelay(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.EXT:
                        DisplayExt(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.SCHEDULE_RELAY:
                        DisplayRelaySchedule(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.SCHEDULE_IR:
                        DisplayIRSchedule(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.IR:
                        DisplayIR(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.IR_1CH:
                        DisplayIR_1CH(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        DisplayEnvironmentSensor(ref _holder, tNodeGroupUnit);
                        var vEnvTemp = FuncMath.Vali(tNodeGroupUnit.unit_id);
                        // The purpose code is parsed into eEnvironmentSensor. A
                        // temperature-humidity or supply card with function 0 shows two lines
                        // built by DisplayEnvironmentSensor_Sub, so its caption is left-aligned
                        // and vertically centred instead of centred.
                        var vEnvState = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(tNodeGroupUnit.nodePurpose.codeValue);
                        //환경센서 16채널 기준임
                        if ((vEnvState == Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY && tNodeGroupUnit.function == 0)
                                 || (vEnvState == Const.eEnvironmentSensor.SUPPLY && tNodeGroupUnit.function == 0)
                            )
                        //환경센서 16채널 기준임 온습도 | 공급량
                        {
                            _holder.textView.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                        }
                        isLock = true;
                        break;

                    case Const.eUnitType.SENSOR:
                        DisplaySensor(ref _holder, tNodeGroupUnit);
                        isLock = true;
                        break;

                    case Const.eUnitType.SCHEDULE_UNIT485:
                        DisplayUnit485Schedule(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.AUTO_MODE:
                    case Const.eUnitType.AUTO_MODE_NEW:
                        isLock = true;
                        DisplayAutoMode(ref _holder, tNodeGroupUnit);
                        break;

                    case Const.eUnitType.ADD:
                        DisplayAdd(ref _holder);
                        break;

                    case Const.eUnitType.BLANK:
                        DisplayBlank(ref _holder);
                        break;

                    case Const.eUnitType.BLANK_LINE:
                        DisplayBlank_Line(ref _holder);
                        break;

                    // Relay, motor and PC boards on the 485 bus go through DisplayUnit485 without
                    // isLock. When connected and without isUseConfirm, they therefore get the
                    // password icon.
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
                        DisplayUnit485(ref _holder, tNodeGroupUnit);
                        break;

                    // Read-only 485 sensors take the same DisplayUnit485 path as controllers but
                    // set isLock, so a connected sensor card shows the open lock and never the
                    // password icon.
                    case Const.eUnitType.DI_W06://eUnitType = "28"
                    case Const.eUnitType.DI_D04://eUnitType = "29"
                    case Const.eUnitType.WIND_DIRECTION: //풍향
                    case Const.eUnitType.WIND_SPEED: //풍속
                    case Const.eUnitType.TX_R4_16: //풍향풍속
                    case Const.eUnitType.FX_R4://새로운장치
                    case Const.eUnitType.PR_3000_FXJT_N01://새로운장치 풍향
                    case Const.eUnitType.PR_3000_FSJT_N01://새로운장치 풍속
                    case Const.eUnitType.CONOTEC_TEMP://콘테텍 온도계
                    case Const.eUnitType.CONOTEC_TEMP_HUMI://콘테텍 온습도 온도계
                    case Const.eUnitType.ENVIRONMENTAL_MON://콘테텍 환경모니터링
                    case Const.eUnitType.FOX_2001FR://FOX 온도계
                    case Const.eUnitType.ENV_TEMP_HUMI://FOX Env 온습도 온도계
                    case Const.eUnitType.SM_BCT://Env 1채널 => eUnitType = "105", req_start_address = "16" (리드스위치 or 트랜스)
                    case Const.eUnitType.AUTONICS_THD://온습도
                    case Const.eUnitType.IS_TM_485_NH_200://NH3 & H2S
                    case Const.eUnitType.SM_420:
                    case Const.eUnitType.KD5870B:
                    case Const.eUnitType.CNT_TM100:
                    case Const.eUnitType.CNT_TMC100:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.EC10_SOIL_C:
                    case Const.eUnitType.FS_600R:
                    case Const.eUnitType.JF_PRESSURE://펌프 압력센서
                    case Const.eUnitType.CWT_SAQ://Temp/Humi/CO2/Lux/Preassure/PM2.5
                    case Const.eUnitType.PYR20:
                    case Const.eUnitType.ALS20:
                    case Const.eUnitType.P5507://Lux
                    case Const.eUnitType.ECTHNKPH_N01_TR_2://토양센서 4채널
                    case Const.eUnitType.RS_CO2_N01_2://CO2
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
                        isLock = true;
                        DisplayUnit485(ref _holder, tNodeGroupUnit);
                        break;

                    // Any type not listed above, the FND and V_485 displays included, is handled
                    // like a read-only 485 unit.
                    default:
                        isLock = true;
                        DisplayUnit485(ref _holder, tNodeGroupUnit);
                        break;
                }

                // BLANK cards skip every status override below. BLANK_LINE and ADD cards still
                // pass through them.
                if (tNodeGroupUnit.eUnitType != Const.eUnitType.BLANK)
                {
                    // A unit counts as offline when its connection flag is false, or when it sits
                    // on the 485 bus and its own reply timed out. Offline cards get grey caption,
                    // title and button colours, overriding whatever the Display method chose.
                    if (tNodeGroupUnit.isConnectionState == false || (tNodeGroupUnit.eUnitLocation == Const.eUnitLocation.UNIT485 && tNodeGroupUnit.isTimeOut == true))
                    {
                        mCaptionBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBGGray));
                        mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBGGray));
                        mTitleLeftTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleTextGray));
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleTextGray));

                        // An is_timeout value of "E" selects a different offline icon from the
                        // plain timeout case.
                        if (tNodeGroupUnit.is_timeout == "E")
                        {
                            _holder.imgTitleRight.SetImageResource(Resource.Drawable.ic_lock_connects_dot);
                        }
                        else
                        {
                            _holder.imgTitleRight.SetImageResource(Resource.Drawable.ic_lock_connects);
                        }

                        _holder.imgTitleRight.Visibility = ViewStates.Visible;
                        // Button colours are set on every offline card, but they only show on
                        // motor and PC cards, where rows 4 and 7 with those buttons are visible.
                        _holder.btnUp.SetBackgroundColor(mTitleLeftBackground);
                        _holder.btnDown.SetBackgroundColor(mTitleLeftBackground);
                        _holder.btnStop.SetBackgroundColor(mTitleLeftBackground);
                        _holder.btnOn.SetBackgroundColor(mTitleLeftBackground);
                        _holder.btnOff.SetBackgroundColor(mTitleLeftBackground);
                        _holder.btnReset.SetBackgroundColor(mTitleLeftBackground);
                        _holder.btnUp.SetTextColor(mCaptionTextColor);
                        _holder.btnDown.SetTextColor(mCaptionTextColor);
                        _holder.btnStop.SetTextColor(mCaptionTextColor);
                        _holder.btnOn.SetTextColor(mCaptionTextColor);
                        _holder.btnOff.SetTextColor(mCaptionTextColor);
                        _holder.btnReset.SetTextColor(mCaptionTextColor);
                    }
                    else
                    {
                        // Auto-mode cards show a text label instead of the lock icon. The wording
                        // and colour depend on isUseConfirm.
                        if (tNodeGroupUnit.eUnitType == Const.eUnitType.AUTO_MODE || tNodeGroupUnit.eUnitType == Const.eUnitType.AUTO_MODE_NEW)
                        {
                            _holder.imgTitleRight.Visibility = ViewStates.Gone;
                            _holder.txtTitleRight.Visibility = ViewStates.Visible;
                            if (tNodeGroupUnit.isUseConfirm == true)
                            {
                                _holder.txtTitleRight.Text = "[ 사용중 ]";
                                _holder.txtTitleRight.SetTextColor(mTitleLeftTextColor);
                            }
                            else
                            {
                                _holder.txtTitleRight.Text = "[ 미사용 ]";
                                _holder.txtTitleRight.SetTextColor(mCaptionTextColor);
                                _holder.imgTitleRight.SetImageResource(Resource.Drawable.ic_stop_0_24);
                            }
                        }
                        else if (tNodeGroupUnit.isUseConfirm == true || isLock == true)
                        {
                            // Other online cards show an open lock when confirmation is used or
                            // the card is read-only, and the password icon otherwise.
                            _holder.imgTitleRight.SetImageResource(Resource.Drawable.ic_lock_open);
                        }
                        else
                        {
                            _holder.imgTitleRight.SetImageResource(Resource.Drawable.ic_password_0_24);
                        }

                        // Online cards end with the default title background and text colour. A
                        // title colour chosen by a Display method therefore does not reach the
                        // screen on this path; only offline cards keep a non-default title colour,
                        // and theirs is the grey set above.
                        mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBG));
                        mTitleLeftTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleText));
                    }

                    // Looks up this unit's gateway by MAC in the global gateway list. When that
                    // gateway's expiration check failed, the card gets a fixed brown background
                    // and the caption and state backgrounds become partly transparent (alpha 200
                    // of 255). The unit is then flagged as expired as well.
                    var node = BeanFactory.Current.listGateway.Find(g => g.mac_address == tNodeGroupUnit.mac_address);
                    if (node != null)
                    {
                        TimeSpan t = node.dateExpiration - DateTime.Now;
                        if (node.isValidationOfExpiration == false)
                        {
                            _holder.layCardView.SetBackgroundColor(new Color(128, 64, 0));
                            mCaptionBackground.A = 200;
                            mStateBackGround.A = 200;
                            tNodeGroupUnit.isValidationOfExpiration = false;
                        }
                    }
                    // The motor, PC and message rows share the caption background, so they follow
                    // the offline grey and the expiry transparency too.
                    _holder.layCardViewSub4.SetBackgroundColor(mCaptionBackground);
                    _holder.layCardViewSub5.SetBackgroundColor(mCaptionBackground);
                    _holder.layCardViewSub6.SetBackgroundColor(mCaptionBackground);
                    _holder.layCardViewSub7.SetBackgroundColor(mCaptionBackground);
                    _holder.layCardViewSub1_line.SetBackgroundColor(mTitleLeftBackground);
                }

                // Default state background, which the code-table check below may replace.
                _holder.txtState.SetBackgroundColor(mCaptionBackground);

                //io,unit,ir (입력, 지점 제어, IR) & 리모트 컨트롤이 아닌 IR제어

                var vListCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() &&
                               (i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString() ||
                               i.codeValue2 == Const.eUnitTypeGroup.ACTION_ONLY.ToString()
                               )).ToList();
                // Cards whose unit_type appears in the code table as an ACTION or ACTION_ONLY unit
                // type get a state background that depends on isUseConfirm: the caption colour
                // when confirmation is on, the lighter state colour otherwise. The code list is
                // filtered afresh on every bind.
                var vListCodeFilter = vListCode.Where(n => n.codeValue == tNodeGroupUnit.unit_type).ToList();
                if (vListCodeFilter.Count > 0)
                {
                    if (tNodeGroupUnit.isUseConfirm == true)
                    {
                        _holder.txtState.SetBackgroundColor(mCaptionBackground);
                    }
                    else
                    {
                        _holder.txtState.SetBackgroundColor(mStateBackGround);
                    }
                }
                //데이타 결과 보여주기
                _holder.txtTitleLeft.Text = mTitleLeftText;
                // From here on the scratch fields are written to the views. The title colours are
                // the ones left by the offline or online block above, which can differ from what
                // the Display method set.
                _holder.txtTitleLeft.SetTextColor(mTitleLeftTextColor);
                _holder.txtTitleLeft.SetBackgroundColor(mTitleLeftBackground);
                _holder.layCardViewSub1.SetBackgroundColor(mTitleLeftBackground);
                // The caption text and colours are applied on every card, including motor and PC
                // cards, whose Display methods hide the caption row.
                _holder.textView.Text = mCaptionText;
                _holder.textView.SetTextColor(mCaptionTextColor);
                _holder.textView.SetBackgroundColor(mCaptionBackground);
                _holder.layCardViewSub2.SetBackgroundColor(mCaptionBackground);

                // The card's Tag carries the unit for listeners on the card view. DataNodeUnit is
                // the value RefreshListMotor compares with its unit to detect a rebind.
                _holder.cardView.Tag = tNodeGroupUnit;
                _holder.DataNodeUnit = tNodeGroupUnit;
                //상태값에 따른 500ms Flashing
                if (tNodeGroupUnit.use_fade_in == "Y" && mCaptionTextColor == new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn)) && tNodeGroupUnit.isConnectionState == true)
                {
                    // The blink starts only when four things hold: the unit opts in with
                    // use_fade_in "Y", the final caption colour equals the on colour, the unit is
                    // connected, and it is not a timed-out 485 unit. Color is a struct, so the
                    // comparison is by value against a colour freshly read from resources.
                    if (tNodeGroupUnit.eUnitLocation != Const.eUnitLocation.UNIT485 || tNodeGroupUnit.isTimeOut != true)
                    {
                        Animation animation = AnimationUtils.LoadAnimation(BeanFactory.Current.MainActivity, Resource.Animation.toggle_blink_long);
                        _holder.textView.StartAnimation(animation);
                    }
                }

                // Raised after every view is written, so a listener sees the finished card.
                OnViewHolderBind?.Invoke(tNodeGroupUnit, position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // On failure the listener still gets a call, with an empty NodeUnit, and the card
                // keeps whatever views the bind wrote before the exception.
                Models.NodeUnit tNodeGroupUnit = new Models.NodeUnit();
                OnViewHolderBind?.Invoke(tNodeGroupUnit, position);
            }
        }

        /// <summary>
        /// Reloads the schedule lists for pGroupID by the same rule as the constructor: only the
        /// kinds of schedule that some unit needs. It neither changes mListGroupUnit nor notifies
        /// RecyclerView, and any exception is dropped without logging.
        /// </summary>
        public void GetData(string pGroupID)
        {
            try
            {
                List<Models.NodeUnit> data = null;
                int vCount;
                if (mListGroupUnit == null)
                {
                    return;
                }
                vCount = mListGroupUnit.Where(n => n.eUnitType == Const.eUnitType.SCHEDULE_RELAY).Count();
                if (vCount > 0)
                {
                    mListScheduleRelay = DMLSchedule.GetRelaySchedule("", pGroupID, false);
                }
                vCount = mListGroupUnit.Where(n => n.eUnitType == Const.eUnitType.SCHEDULE_UNIT485).Count();
                if (vCount > 0)
                {
                    mListScheduleUnit485 = DMLSchedule.GetUnit485Schedule("", pGroupID, "", "");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only tells RecyclerView that the item at position is gone. The unit stays in
        /// mListGroupUnit, so ItemCount does not change.
        /// </summary>
        public void OnItemDismiss(int position)
        {
            try
            {
                NotifyItemRemoved(position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Called repeatedly while a card is dragged. It returns false without any change when
        /// either the dragged card or the card under it is in the ADD card state, so an add card
        /// can neither move nor be displaced. Otherwise it raises OnMove, walks the item to
        /// toPosition, renumbers every unit's position and notifies RecyclerView.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                if (mListGroupUnit[fromPosition].eCardViewState == Const.eCardViewState.ADD)
                {
                    return false;
                }

                if (mListGroupUnit[toPosition].eCardViewState == Const.eCardViewState.ADD)
                {
                    return false;
                }

                // OnMove sees the list still in its old order, with the moving unit at
                // fromPosition.
                if (OnMove != null)
                {
                    Models.NodeUnit node = mListGroupUnit[fromPosition];
                    OnMove(this, node);
                }
                // Adjacent swaps move one item and shift the others by one, which a single swap of
                // the two ends would not do. Moving 1 to 3 in [A,B,C,D]: swap(1,2) gives [A,C,B,D]
                // and swap(2,3) gives [A,C,D,B]. B lands at 3 and C and D each move up one place.
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                    {
                        ExternalMethod.Swap(mListGroupUnit, i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                    {
                        ExternalMethod.Swap(mListGroupUnit, i, i - 1);
                    }
                }

                // Every unit's position is rewritten, not only the two ends, because every item in
                // the moved span shifts. The button handlers rely on position when they call
                // NotifyItemChanged.
                for (int i = 0; i < mListGroupUnit.Count; i++)
                {
                    mListGroupUnit[i].position = i;
                }

                positionChange = true;
                // The flag tells the owner that the order changed; NotifyItemMoved then animates
                // the card from its old slot to the new one.
                NotifyItemMoved(fromPosition, toPosition);

                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Called by a holder when its add icon is clicked; the unit at that position becomes the
        /// sender of ItemClick. Raises nothing when no one has subscribed.
        /// </summary>
        private void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(mListGroupUnit[position], position);
        }

        /// <summary>
        /// Called from the delete icon that DELETE mode shows; same argument pattern as OnClick.
        /// </summary>
        private void OnDeleteClick(int position)
        {
            if (ItemDeleteClick != null)
                ItemDeleteClick(mListGroupUnit[position], position);
        }

        /// <summary>
        /// Called from the menu icon that MORE mode shows; same argument pattern as OnClick.
        /// </summary>
        private void OnMenuClick(int position)
        {
            if (ItemMenuClick != null)
                ItemMenuClick(mListGroupUnit[position], position);
        }

        /// <summary>
        /// Reads mListGroupUnit directly; the grid shows exactly the units in the shared list.
        /// </summary>
        public override int ItemCount
        {
            get { return mListGroupUnit.Count; }
        }

        /// <summary>
        /// Returns the base value, which is RecyclerView.NoId unless stable ids are turned on, so
        /// items get no ids of their own.
        /// </summary>
        public override long GetItemId(int position)
        {
            return base.GetItemId(position);
        }

        /// <summary>
        /// Holds the views of one card and the unit currently bound to it. The adapter reads and
        /// writes these views directly during binding; the holder itself only wires the card's
        /// clicks, the three icons and the checkbox.
        /// </summary>
        public class DeviceViewHolder : RecyclerView.ViewHolder, IItemTouchHelperViewHolder
        {
            public TextView txtTitleLeft { get; private set; }
            public TextView txtTitleRight { get; private set; }
            public TextView textView { get; private set; }
            public TextView txtContent1 { get; private set; }
            public TextView txtContent1_1 { get; private set; }
            public TextView txtContent2 { get; private set; }
            public TextView txtState { get; private set; }
            public TextView txtRefreshTime { get; private set; }
            public LinearLayout layCardViewBlank { get; private set; }
            public LinearLayout layCardView { get; private set; }
            public LinearLayout layCardViewSub1 { get; private set; }
            public LinearLayout layCardViewSub2 { get; private set; }
            public LinearLayout layCardViewSub3 { get; private set; }
            public LinearLayout layCardViewSub4 { get; private set; }
            public LinearLayout layCardViewSub4_1 { get; private set; }
            public LinearLayout layCardViewSub5 { get; private set; }
            public LinearLayout layCardViewSub6 { get; private set; }
            public LinearLayout layCardViewSub1_line { get; private set; }
            public LinearLayout layCardViewSub7 { get; private set; }
            public LinearLayout layCardViewSubLine { get; private set; }
            public LinearLayout laySubLine { get; private set; }
            public LinearLayout layBlank { get; private set; }
            public Button btnUp { get; private set; }
            public Button btnStop { get; private set; }
            public Button btnDown { get; private set; }
            public Button btnOn { get; private set; }
            public Button btnOff { get; private set; }
            public Button btnReset { get; private set; }
            public AndroidX.CardView.Widget.CardView cardView { get; private set; }
            public ProgressBar progress { get; private set; }
            public ImageView imgTitleLeft { get; private set; }
            public ImageView imgTitleRight { get; private set; }
            public ImageView imgActionMenu { get; private set; }
            public ImageView imgActionAdd { get; private set; }
            public ImageView imgActionDelete { get; private set; }
            /// <summary>
            /// NodeItem and DataNodeUnit are both set to the bound unit by OnBindViewHolder.
            /// DisplayError reads NodeItem for the title, and RefreshListMotor compares
            /// DataNodeUnit with its own unit.
            /// </summary>
            public Models.NodeUnit NodeItem { get; set; }
            public Models.NodeGateway NodePowerController { get; set; }
            public List<Models.NodeGatewayRelay> ListNodeIO { get; set; }
            public Models.NodeGatewayRelay NodePowerControllerRelay { get; set; }
            public Models.NodeUnit DataNodeUnit { get; set; }
            public Models.NodeIR NodeIR { get; set; }
            public Models.NodeUnit485 NodeUnit485 { get; set; }
            public CheckBox checkSelected { get; set; }

            /// <summary>
            /// Finds every view by id once, so binding never searches the view tree. A missing id
            /// makes the lookup return null. The first statement that then uses such a view throws
            /// into the catch, which logs it and leaves the rest of the wiring undone.
            /// </summary>
            public DeviceViewHolder(View itemView, IOnClickListener clickLister, IOnLongClickListener longClicklistener, Action<int> ClickListener, Action<int> ClickDeleteListener, Action<int> MenuListener) : base(itemView)
            {
                try
                {
                    cardView = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardviewGroupList);
                    layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnit);
                    layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub1);
                    layCardViewSub1_line = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub1_line);
                    layCardViewSub2 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub2);
                    layCardViewSub3 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub3);
                    layCardViewSub4 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub4);
                    layCardViewSub4_1 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub4_1);
                    layCardViewSub5 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub5);
                    layCardViewSub6 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub6);
                    layCardViewSub7 = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSub7);
                    layCardViewSubLine = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitSubLine);
                    laySubLine = itemView.FindViewById<LinearLayout>(Resource.Id.laySubLine);
                    layBlank = itemView.FindViewById<LinearLayout>(Resource.Id.reListItemGroupUnitBlank);
                    txtTitleLeft = itemView.FindViewById<TextView>(Resource.Id.txtActionTitleLeft_grouplist);
                    txtTitleRight = itemView.FindViewById<TextView>(Resource.Id.txtActionTitleRight_grouplist);
                    textView = itemView.FindViewById<TextView>(Resource.Id.txtActionView_grouplist);
                    txtContent1 = itemView.FindViewById<TextView>(Resource.Id.txtActionContent1_listInfo); //set relsy status
                    txtContent1_1 = itemView.FindViewById<TextView>(Resource.Id.txtActionContent1_1_listInfo); //go to action button status
                    txtContent2 = itemView.FindViewById<TextView>(Resource.Id.txtActionContent2_listInfo); //set relsy status
                    txtState = itemView.FindViewById<TextView>(Resource.Id.txtStatus_grouplist);
                    progress = itemView.FindViewById<ProgressBar>(Resource.Id.progresscyclic_ListGroup);
                    imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgGroupListCardLeft);
                    imgTitleRight = itemView.FindViewById<ImageView>(Resource.Id.imgGroupListCardRight);
                    imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                    imgActionAdd = itemView.FindViewById<ImageView>(Resource.Id.imgActionAdd);
                    imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.imgActionDelete);
                    btnUp = itemView.FindViewById<Button>(Resource.Id.buttonUp_grouplist);
                    btnStop = itemView.FindViewById<Button>(Resource.Id.buttonStop_grouplist);
                    btnDown = itemView.FindViewById<Button>(Resource.Id.buttonDown_grouplist);
                    btnOn = itemView.FindViewById<Button>(Resource.Id.buttonON_grouplist);
                    btnOff = itemView.FindViewById<Button>(Resource.Id.buttonOFF_grouplist);
                    btnReset = itemView.FindViewById<Button>(Resource.Id.buttonReset_grouplist);

                    checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.checkSelected);
                    // The checkbox handler is attached once for the lifetime of the holder;
                    // binding only changes its Tag and Checked.
                    checkSelected.CheckedChange += CheckSelected_CheckedChange;
                    // The add, delete and menu icons report this.Position as read at click time,
                    // so a card that moved since its last bind still reports its current slot.
                    imgActionAdd.Click += (sender, e) =>
                    {
                        ClickListener(this.Position);
                    };

                    imgActionDelete.Click += (sender, e) =>
                    {
                        ClickDeleteListener(this.Position);
                    };
                    imgActionMenu.Click += (sender, e) =>
                    {
                        MenuListener(this.Position);
                    };

                    // The whole card also gets tap and long-press helpers around the listeners the
                    // adapter received in its constructor.
                    base.ItemView.SetOnClickListener(new ClickListenerHelper(this, clickLister));
                    base.ItemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            /// <summary>
            /// Writes the checkbox state into the unit stored in the checkbox Tag. This is how the
            /// selection made in DELETE mode reaches the units themselves.
            /// </summary>
            private void CheckSelected_CheckedChange(object sender, CheckBox.CheckedChangeEventArgs e)
            {
                Models.NodeUnit vNodeUnit = (Models.NodeUnit)(sender as CheckBox).Tag;
                vNodeUnit.selected = e.IsChecked;
            }

            /// <summary>
            /// Required by IItemTouchHelperViewHolder; a drag starting or ending changes nothing on
            /// the card.
            /// </summary>
            public void OnItemSelected()
            {
            }

            public void OnItemClear()
            {
            }
        }

        #region Helper Method
        //-옵션에서 선택된 방식으로 표시
        private void DisplaySensor(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            // Shows a two-state sensor as the unit's on or off description. The relay state picks
            // the text, the contact type (NO or NC) picks the colour, and a reference reading,
            // when one resolves, replaces both. The method itself starts the blink when the final
            // state is on.
            var vWorkList = new List<string>();
            try
            {
                bool vIsCaptionBgBlue = false;
                var vDepartSevereText = string.Empty;

                // Blue title and plain state background. For a connected unit OnBindViewHolder
                // later resets the title colour.
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgBlue));
                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextDefault));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, weight: 0);
                param.Gravity = GravityFlags.Center;
                pVH.textView.Gravity = GravityFlags.Center;
                pVH.textView.LayoutParameters = param;
                pVH.textView.SetTextSize(Android.Util.ComplexUnitType.Sp, pNodeUnit.font_size);
                pVH.textView.SetTypeface(pVH.textView.Typeface, TypefaceStyle.Bold);
                vWorkList.Clear();

                var vEnvTemp = FuncMath.Vali(pNodeUnit.unit_id);
                mTitleLeftText = pNodeUnit.unit_name;

                // The text follows the raw relay state: false shows stateOffDesc, true shows
                // stateOnDesc.
                if (pNodeUnit.isRelayState == false) /* N */
                {
                    mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                }
                else
                {
                    vIsCaptionBgBlue = true;
                    mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                }
                if (pNodeUnit.stateOffDesc == pNodeUnit.stateOnDesc)
                {
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));
                }
                // The colour follows the contact type instead. An NC contact that reads false or
                // an NO contact that reads true counts as active and gets the on colour, so NC
                // with false shows the off text in the on colour. This if/else always assigns, so
                // it decides over both colour assignments above it.
                if (((pNodeUnit.isRelayState == false) && (pNodeUnit.eRelayType == Const.eRelayType.NC)) || (((pNodeUnit.isRelayState == true) && (pNodeUnit.eRelayType == Const.eRelayType.NO))))
                {
                    vIsCaptionBgBlue = true;
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                }
                else
                {
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                }

                // Reference lookup in two steps. First an exact match on gateway MAC, unit
                // address, function and start address; if that finds nothing, the same match
                // without the start address, so a reference whose register address differs still
                // resolves. When both return null, the relay-based result stands.
                Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                if (vRefRData == null)
                {
                    //주소 일치 - 분류 불일치
                    vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                }

                if (vRefRData != null)
                    {
                        vIsCaptionBgBlue = false;
                        // With a reference, its reading alone decides. A reg_val at or above
                        // ref_value shows the on text and colour. With ref_value 30, reg_val 30
                        // gives on and 29 gives off.
                        if (vRefRData.reg_val >= pNodeUnit.ref_value)
                        {
                            //Red
                            vIsCaptionBgBlue = true;
                            mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                        }
                        else
                        {
                            //Blue
                            mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                        }
                    }


                // The blink starts only for an on state of a connected unit that is not a
                // timed-out 485 unit, and only when the unit opts in with use_fade_in "Y".
                if (pNodeUnit.use_fade_in == "Y")
                {
                    if (vIsCaptionBgBlue == true && pNodeUnit.isConnectionState == true)
                    {
                        if (pNodeUnit.eUnitLocation != Const.eUnitLocation.UNIT485 || pNodeUnit.isTimeOut != true)
                        {
                            //500ms Flashing
                            Animation animation = AnimationUtils.LoadAnimation(BeanFactory.Current.MainActivity, Resource.Animation.toggle_blink_long);
                            pVH.textView.StartAnimation(animation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces the title and caption with an error message through
                // DisplayError.
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Shows the readings of one channel of an environment sensor board. unit_id is read as a
        /// number, and 91 to 94 select channel 1 to 4. Each channel's temperature and humidity go
        /// to DisplayEnvironmentSensor_Sub, which adds caption lines and may change the title and
        /// colour. Any other id adds nothing, so the caption stays empty.
        /// </summary>
        private void DisplayEnvironmentSensor(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            var vWorkList = new List<string>();

            try
            {
                var vDepartSevereText = string.Empty; ;

                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgBlue));
                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextDefault));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));

                mTitleLeftText = pNodeUnit.unit_name;
                vWorkList.Clear();

                int vEnvTemp = FuncMath.Vali(pNodeUnit.unit_id);
                switch (vEnvTemp)
                {
                    case 91:
                        // On SA_IR1 firmware, id 91 shows temperature2 directly, rounded to one
                        // decimal, skipping the purpose-based formatting: 23.46 gives 23.5℃.
                        if (pNodeUnit.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
                        {
                            vWorkList.Add(string.Format("{0:#0.0}℃", Math.Round(pNodeUnit.temperature2, 1)));
                        }
                        else
                        {
                            DisplayEnvironmentSensor_Sub(pNodeUnit, pNodeUnit.temperature1, pNodeUnit.humidity1, ref vWorkList);
                        }
                        break;

                    case 92:
                        DisplayEnvironmentSensor_Sub(pNodeUnit, pNodeUnit.temperature2, pNodeUnit.humidity2, ref vWorkList);
                        break;

                    case 93:
                        DisplayEnvironmentSensor_Sub(pNodeUnit, pNodeUnit.temperature3, pNodeUnit.humidity3, ref vWorkList);
                        break;

                    case 94:
                        DisplayEnvironmentSensor_Sub(pNodeUnit, pNodeUnit.temperature4, pNodeUnit.humidity4, ref vWorkList);
                        break;
                }
                // Lines are joined with CRLF, so two lines a and b become a, line break, b. An
                // empty list gives an empty caption.
                foreach (var s in vWorkList)
                {
                    if (vDepartSevereText == string.Empty)
                    {
                        vDepartSevereText = s;
                    }
                    else
                    {
                        vDepartSevereText = vDepartSevereText + "\r\n" + s;
                    }
                }
                mCaptionText = vDepartSevereText;

                // Here the reference changes only the colour, not the text. It uses the same
                // two-step lookup and the same at-or-above rule as DisplaySensor.
                Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                if (vRefRData == null)
                {
                    //주소 일치 - 분류 불일치
                    vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                }

                if (vRefRData != null)
                    {
                        if (vRefRData.reg_val >= pNodeUnit.ref_value)
                        {
                            //Red
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                        }
                        else
                        {
                            //Blue
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                        }
                    }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Builds the caption lines for one channel by the unit's purpose code: temperature,
        /// temperature-humidity, illumination, water level, supply, or anything else. The suffixes
        /// come from the STATUS_ITEM_GROUP code table under codes 100, 200, 300 and 230. Readings
        /// at or below -60, or at or below -1 for supply, are treated as missing and shown as
        /// dashes or Err instead of a number.
        /// </summary>
        private void DisplayEnvironmentSensor_Sub(Models.NodeUnit pNodeUnit, double pTemp, double pHumi, ref List<string> pList)
        {
            try
            {
                // All four suffixes are looked up before branching, so a failed lookup stops the
                // whole method and adds no line, whatever the purpose.
                var vSFBReadTemp = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "100").codeValue2;
                var vSFBReadHumi = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "200").codeValue2;
                var vSFBReadIlluminance = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "300").codeValue2;
                var vSFBReadSupplyType = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "230").codeValue2;

                // Two ideographic spaces plus two ordinary spaces indent both lines of the
                // combined display, which OnBindViewHolder left-aligns.
                var vSeparator = "\u3000\u3000  ";

                if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.TEMPERATURE.ToString())
                {
                    if (pTemp <= -60)
                    {
                        // The dash string goes into a numeric format item. A string ignores the
                        // #0.0 format and prints as it is, followed by the suffix.
                        pList.Add(string.Format("{0:#0.0}{1}", "--.-", vSFBReadTemp));
                    }
                    else
                    {
                        pList.Add(string.Format("{0:#0.0}{1}", Math.Round(pTemp, 1), vSFBReadTemp));
                    }
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY.ToString())
                {
                    //환경 센서 : 독립 표시를 추가하여 적용
                    switch (pNodeUnit.function)
                    {
                        // function 0 shows temperature and humidity on two lines, and if either
                        // reading is missing, both become dashes. function 1 and 2 show a single
                        // value and append a label to the title that the caller already set to the
                        // unit name.
                        case 0:
                            //0.온습도
                            if (pTemp <= -60 || pHumi <= -60)
                            {
                                pList.Add(string.Format("{0}{1:#0.0}{2}\r\n{0}{3:#0.0}{4}",
                                                                         vSeparator, "--.-", vSFBReadTemp, "--.-", vSFBReadHumi));
                            }
                            else
                            {
                                pList.Add(string.Format("{0}{1:#0.0}{2}\r\n{0}{3:#0.0}{4}",
                                                                      vSeparator, pTemp, vSFBReadTemp, pHumi, vSFBReadHumi));
                            }
                            break;

                        case 1:
                            //1.온도
                            mTitleLeftText += " 온도";
                            if (pTemp <= -60)
                            {
                                pList.Add(string.Format("{0:#0.0}{1}",
                                                                      "--.-", vSFBReadTemp));
                            }
                            else
                            {
                                pList.Add(string.Format("{0:#0.0}{1}",
                                                                        Math.Round(pTemp, 1), vSFBReadTemp));
                            }
                            break;

                        case 2:
                            //2.습도
                            mTitleLeftText += " 습도";
                            if (pHumi <= -60)
                            {
                                pList.Add(string.Format("{0:#0.0}{1}",
                                                                      "--.-", vSFBReadHumi));
                            }
                            else
                            {
                                pList.Add(string.Format("{0:#0.0}{1}",
                                                                        pHumi, vSFBReadHumi));
                            }
                            break;

                        default:
                            break;
                    }
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.ILLUMINATION.ToString())
                {
                    // The illuminance arrives in the temperature argument. The ###,##0 format
                    // groups thousands and rounds to a whole number: 12345.6 gives 12,346.
                    if (pTemp <= -60)
                    {
                        pList.Add(string.Format("{0} {1}", "Err", vSFBReadIlluminance));
                    }
                    else
                    {
                        pList.Add(string.Format("{0:###,##0}{1}", pTemp, vSFBReadIlluminance));
                    }
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.WATERLEVEL.ToString())
                {
                    // Water level is a switch: any positive value shows stateOnDesc in the on
                    // colour, and zero or below shows stateOffDesc in the plain colour.
                    if (pTemp > 0)
                    {
                        pList.Add(pNodeUnit.stateOnDesc);
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                    }
                    else
                    {
                        pList.Add(pNodeUnit.stateOffDesc);
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                    }
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString())
                {
                    // Supply values are scaled by io_toggle_time. Per minute is pTemp /
                    // io_toggle_time * 60, so pTemp 30 with io_toggle_time 10 gives 180.0. The
                    // cumulative value is pHumi / io_toggle_time, so 250 with 10 gives 25.0. The
                    // division is done in float, so an io_toggle_time of 0 yields infinity, or NaN
                    // for a zero reading, instead of an exception.
                    var vToggleTime = (pNodeUnit.io_toggle_time);
                    //환경 센서 : 독립 표시를 추가하여 적용
                    switch (pNodeUnit.function)
                    {
                        case 0:
                            //0.1분공급
                            if (pTemp <= -1 || pHumi <= -1)
                            {
                                pList.Add(string.Format("{0}{1}{2}\r\n{0}{3}{4}",
                                                                         vSeparator, "--", vSFBReadSupplyType, "--", vSFBReadSupplyType));
                            }
                            else
                            {
                                pList.Add(string.Format("{0}{1:0.0}{2}\r\n{0}{3:0.0}{4}",
                                                                      vSeparator,
                                                                      ((pTemp * (1f / vToggleTime)) * 60),
                                                                      vSFBReadSupplyType,
                                                                      (pHumi * (1f / vToggleTime)),
                                                                      vSFBReadSupplyType));
                            }
                            break;

                        case 1:
                            //1.분공급
                            mTitleLeftText = mTitleLeftText ?? "";  // NullReference방지
                            if (pTemp <= -1)
                            {
                                pList.Add(string.Format("{0}{1}{2}",
                                                                        "--", vSFBReadSupplyType, "/min"));
                            }
                            else
                            {
                                pList.Add(string.Format("{0:###,##0.0}{1}{2}",
                                                                        ((pTemp * (1f / vToggleTime)) * 60), vSFBReadSupplyType, "/min"));
                            }
                            break;

                        case 2:
                            //공급량 : 2.누적
                            mTitleLeftText += "(누적)";
                            if (pHumi <= -1)
                            {
                                pList.Add(string.Format("{0}{1}",
                                                                         "--", vSFBReadSupplyType));
                            }
                            else
                            {
                                pList.Add(string.Format("{0:###,##0.0}{1}",
                                                                       (pHumi * (1f / vToggleTime)), vSFBReadSupplyType));
                            }
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Any other purpose shows the first value as a whole number with thousands
                    // grouping.
                    pList.Add(string.Format("{0:###,##0}", pTemp));
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Schedule cards show a fixed label as title and the unit name as caption. Only the title
        /// colour differs between relay, IR and 485 schedules, and the 485 one also colours by a
        /// reference reading.
        /// </summary>
        private void DisplayRelaySchedule(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgRelaySchedule));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));

                mTitleLeftText = "동시 동작";
                mCaptionText = pNodeUnit.unit_name;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Same layout as DisplayRelaySchedule, with an olive title.
        /// </summary>
        private void DisplayIRSchedule(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgOlive));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));

                mTitleLeftText = "동시 동작";
                mCaptionText = pNodeUnit.unit_name;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Like the other schedule cards, plus caption colouring from a reference reading compared
        /// in the way ref_over selects.
        /// </summary>
        private void DisplayUnit485Schedule(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgPurple));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));
                mTitleLeftText = "동시 동작";
                mCaptionText = pNodeUnit.unit_name;

                Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                if (vRefRData == null)
                {
                    //주소 일치 - 분류 불일치
                    vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                }
                if (vRefRData != null)
                    {
                        // ref_over selects the comparison for the on colour: 1 means at or below
                        // ref_value, 0 means exactly equal, any other value means at or above.
                        // With ref_value 30 and reg_val 25, ref_over 1 gives on, 0 gives off and 2
                        // gives off.
                        if (pNodeUnit.ref_over == 1)
                        {
                            if (vRefRData.reg_val <= pNodeUnit.ref_value) //실제값이 기준값 이하 => Red, 초과 => Blue
                            {
                                //Red
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                        else if (pNodeUnit.ref_over == 0) //ref_over 0 as equal 1 as over
                        {
                            if (vRefRData.reg_val == pNodeUnit.ref_value)
                            {
                                //Red
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                        else
                        {
                            if (vRefRData.reg_val >= pNodeUnit.ref_value)
                            {
                                //Red
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// Shows the unit name and, when start and end times differ, a second line with both times
        /// formatted by getString2HourMinute. The caption colour reflects isUseConfirm. The caption
        /// background is white either way, though OnBindViewHolder turns it grey for an offline
        /// unit.
        /// </summary>
        private void DisplayAutoMode(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgPurple));
                mStateBackGround = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));
                mTitleLeftText = "스마트 동작";
                mCaptionText = pNodeUnit.unit_name;
                if (pNodeUnit.action_time != pNodeUnit.end_time)
                {
                    mCaptionText = string.Format("{0}\r\n{1}~{2}", pNodeUnit.unit_name, pNodeUnit.action_time.getString2HourMinute(), pNodeUnit.end_time.getString2HourMinute());
                }
                if (pNodeUnit.isUseConfirm)
                {
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextUse));
                    mCaptionBackground = Android.Graphics.Color.ParseColor("#FFFFFF");
                }
                else
                {
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                    mCaptionBackground = Android.Graphics.Color.ParseColor("#FFFFFF");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }


        /// <summary>
        /// Colours a relay card from one of three sources. With no toggle time (io_toggle_time 0 or
        /// less), the relay state and contact type decide, and a reference reading can then
        /// override. With a toggle time, an empty ref_mac_address marks an action-only card, a
        /// matching SA_IR1 unit in this group supplies a door state, and otherwise a reference
        /// reading decides.
        /// </summary>
        private void DisplayRelay(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftText = pNodeUnit.unit_name;
                var vIsCaptionBgBlue = false;
                Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                if (vRefRData == null)
                {
                    //주소 일치 - 분류 불일치
                    vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                }
                // The reference is looked up before branching, but only the state branch and the
                // no-door branch use it.
                if (pNodeUnit.io_toggle_time <= 0)
                {
                    // The contact rule here is the reverse of DisplaySensor's. NC with false or NO
                    // with true gets the plain colour, and every other combination gets the on
                    // colour and counts as on for blinking.
                    if (((pNodeUnit.isRelayState == false) && (pNodeUnit.eRelayType == Const.eRelayType.NC)) || (((pNodeUnit.isRelayState == true) && (pNodeUnit.eRelayType == Const.eRelayType.NO))))
                    {
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                    }
                    else
                    {
                        vIsCaptionBgBlue = true;
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                    }

                    if (pNodeUnit.isRelayState == false) /* N */
                    {
                        mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                    }
                    else
                    {
                        mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                    }
                    // A resolved reference replaces the state-based result completely, text and
                    // colour included, by the at-or-above rule.
                    if (vRefRData != null) 
                        {
                            vIsCaptionBgBlue = false;
                            if (vRefRData.reg_val >= pNodeUnit.ref_value)
                            {
                                //Red
                                vIsCaptionBgBlue = true;
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                }
                else
                {
                    // An empty ref_mac_address keeps the action colour and the on description,
                    // whatever the state.
                    if (pNodeUnit.ref_mac_address == string.Empty) //전체 제어 기능 일 경우
                    {
                        mCaptionText = pNodeUnit.stateOnDesc;
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));
                    }
                    else
                    {
                        //도어상태를 찾는다
                        var vGateway = mListGroupUnit.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.eFirmwareVersionType == Const.eFirmwareType.SA_IR1);
                        // The door source is searched in this adapter's own list, not in the
                        // global gateway list, by ref_mac_address and SA_IR1 firmware. An open
                        // door shows the on text and colour, and a closed one the off text.
                        if (vGateway != null && vGateway.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
                        {
                            if (vGateway.isDoorState)
                            {
                                vIsCaptionBgBlue = true;
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                        else
                        {
                            // Without a door source the card starts as an action card, and only a
                            // resolved reference reading turns it into an on/off display.
                            mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));

                            if (vRefRData != null) 
                            {
                                vIsCaptionBgBlue = false;
                                if (vRefRData.reg_val >= pNodeUnit.ref_value)
                                {
                                    //Red
                                    vIsCaptionBgBlue = true;
                                    mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                                }
                                else
                                {
                                    //Blue
                                    mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                                }
                            }
                        }
                    }
                }

                // Identical on and off descriptions mean the card cannot show a state, so it gets
                // the action colour and never blinks. Otherwise the blink follows vIsCaptionBgBlue
                // as left by the branches above.
                if (pNodeUnit.stateOffDesc == pNodeUnit.stateOnDesc)
                {
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));
                }
                else if (pNodeUnit.use_fade_in == "Y")
                {
                    if (vIsCaptionBgBlue == true && pNodeUnit.isConnectionState == true)
                    {
                        if (pNodeUnit.eUnitLocation != Const.eUnitLocation.UNIT485 || pNodeUnit.isTimeOut != true)
                        {
                            //500ms Flashing
                            Animation animation = AnimationUtils.LoadAnimation(BeanFactory.Current.MainActivity, Resource.Animation.toggle_blink_long);
                            pVH.textView.StartAnimation(animation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "존재하지 않는 데이터 입니다.");
            }
        }

        /// <summary>
        /// External units show the unit name and the configured IR action name under a navy title,
        /// with no state colouring.
        /// </summary>
        private void DisplayExt(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgNavy));
                mTitleLeftText = string.Format("{0}", pNodeUnit.unit_name);
                mCaptionText = string.Format("{0}", pNodeUnit.ir_action_name);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// IR card with a navy title and the IR action name as caption.
        /// </summary>
        private void DisplayIR(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgNavy));
                mTitleLeftText = string.Format("{0}", pNodeUnit.unit_name);
                mCaptionText = pNodeUnit.ir_action_name;
                // On SA_IR1 gateway firmware, a temperature1 above zero means a door state is
                // reported, and isDoorState picks the on or the plain colour; with zero or below
                // the action colour is used.
                if (pNodeUnit.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
                {
                    //gateway
                    if (pNodeUnit.temperature1 > 0) //도어열림:1, 닫힘:0
                    {
                        if (pNodeUnit.isDoorState)
                        {
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                        }
                        else
                        {
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                        }
                    }
                    else
                    {
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));
                    }
                }
                else
                {
                    // Other firmware starts with the action colour and switches to on or plain
                    // only when a reference reading resolves.
                    mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));

                    Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                    if (vRefRData == null)
                    {
                        //주소 일치 - 분류 불일치
                        vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                    }

                    if (vRefRData != null) 
                        {
                            if (vRefRData.reg_val >= pNodeUnit.ref_value)
                            {
                                //Red
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Works like the non-gateway branch of DisplayIR: action colour unless a reference reading
        /// resolves.
        /// </summary>
        private void DisplayIR_1CH(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgNavy));
                mTitleLeftText = string.Format("{0}", pNodeUnit.unit_name);
                mCaptionText = pNodeUnit.ir_action_name;

                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));

                Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                if (vRefRData == null)
                {
                    //주소 일치 - 분류 불일치
                    vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                }

                if (vRefRData != null) 
                    {
                        if (vRefRData.reg_val >= pNodeUnit.ref_value)
                        {
                            //Red
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                        }
                        else
                        {
                            //Blue
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                        }
                    }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Entry point for units on the 485 bus. Motor types and relay-board types get their own
        /// methods. Everything else falls into a per-type table that formats one reading, usually
        /// chosen by req_start_address, into the caption. An address that a type does not list
        /// leaves the caption empty, because OnBindViewHolder cleared it before the type switch.
        /// </summary>
        private void DisplayUnit485(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                mTitleLeftText = string.Format("{0}", pNodeUnit.unit_name);
                switch (pNodeUnit.eUnitType)
                {
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        // Motor and relay boards get the default title colour before their own
                        // Display methods run.
                        mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBG));
                        DisplayUnit485_Motor(ref pVH, pNodeUnit);
                        break;
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.WANGJO_RELAY8:
                        mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listInfoTitleBG));
                        DisplayUnit485_RelayControl(ref pVH, pNodeUnit);
                        break;
                    default:
                        // Reader branch. Most types set a green title and build the caption with a
                        // FuncStateString converter; after the inner switch a reference reading
                        // may recolour the caption.
                        bool vIsCaptionBgBlue = false;
                        switch (pNodeUnit.eUnitType)
                        {
                            // PC control units get their own button card; the rest of this branch
                            // only builds caption text.
                            case Const.eUnitType.PC_CONTROL:
                                DisplayUnit485_PCControl(ref pVH, pNodeUnit);
                                break;

                            // Converted by its own national-standard helper and shown with one
                            // decimal.
                            case Const.eUnitType.ICTS_TEMP:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitICTNationalStandardTemp(pNodeUnit));
                                break;

                            // CONOTEC_TEMP and FOX_2001FR share the Conotec temperature converter
                            // and show one decimal.
                            case Const.eUnitType.CONOTEC_TEMP: //콘테텍 온도계 44+3 온도         44+4 습도
                            case Const.eUnitType.FOX_2001FR: //FOX 2001FR
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                break;

                            case Const.eUnitType.CONOTEC_TEMP_HUMI: //콘테텍 온습도 온도계
                            case Const.eUnitType.FOX_300AR1: //FOX 300AR1 온습도
                            case Const.eUnitType.FOX_8300R1: //FOX 8300R1 온습도
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                // These temperature-humidity units publish each value under its
                                // own start address. 72 becomes humidity shown as a whole-number
                                // percentage, 84 a temperature with one decimal, and any other
                                // address leaves the caption empty.
                                var rsa_01_page_addr = pNodeUnit.req_start_address;
                                switch (rsa_01_page_addr)
                                {
                                    case 72: //publish(39,72,2) 주소 72
                                        mCaptionText = string.Format("{0:#0}％", FuncStateString.UnitConotecHumi(pNodeUnit).ToDouble());
                                        break;

                                    case 84: //publish(39,84,2) 주소 84
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                        break;
                                }
                                break;

                            // Only start address 100 has a display; any other address leaves the
                            // caption empty.
                            case Const.eUnitType.DSFOX_XR10:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                var fox_8300r1_data = pNodeUnit.req_start_address;//_UINT sAddr 1 / Read reg[100].Temperature
                                switch (fox_8300r1_data)
                                {
                                    case 100://reg[100].Temperature
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                        break;
                                }
                                break;

                            case Const.eUnitType.FS_600R:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                var vFS_600R = pNodeUnit.req_start_address;
                                // Four readings by address: 84 temperature, 72 humidity, 76
                                // illuminance from the unsigned register value, and 90 CO2 from
                                // the plain register value, both of the last two grouped by
                                // thousands.
                                switch (vFS_600R)
                                {
                                    case 84: // uint16_t temp = rcv_data.GetUint16(); publish(39, 84, 1);
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));//수신 데이터 그대로표시
                                        break;                                                                                                   
                                    case 72://uint16_t humi_10 = 0;ST_MIN_TODAY=>reglist[80]
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitConotecHumiDivide10(pNodeUnit).ToDouble()); //수신 데이터 /10
                                        break;
                                    case 76: // uint16_t iu16_4_19_illum = pu8Data[i++];
                                        mCaptionText = string.Format("{0:#,#0}Lux", pNodeUnit.reg_val_unsigned);
                                        break;
                                    case 90: // uint16_t iu16_4_19_co2 = pu8Data[i++];
                                        mCaptionText = string.Format("{0:#,#0}ppm", pNodeUnit.reg_val);
                                        break;
                                }
                                break;

                            // Address 7 shows the raw register as ppm, 8 a temperature and 9 a
                            // humidity.
                            case Const.eUnitType.GTX32C://GTX32C
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                var vGTX32C = pNodeUnit.req_start_address;
                                switch (vGTX32C)
                                {
                                    case 7:
                                        mCaptionText = string.Format("{0:#,#0}ppm", pNodeUnit.reg_val);//수신 데이터 그대로표시
                                        break;
                                    case 8:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));//수신 데이터 그대로표시
                                        break;
                                    case 9:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitConotecHumiDivide10(pNodeUnit).ToDouble()); //수신 데이터 /10
                                        break;
                                }
                                break;

                            // Lux from the unsigned register with thousands grouping: 40000 gives
                            // 40,000Lux. Unlike the other readers it keeps the default title
                            // colour.
                            case Const.eUnitType.P5507://Lux
                                mCaptionText = string.Format("{0:#,#0}Lux", pNodeUnit.reg_val_unsigned);
                                break;

                            // ###,##0 groups thousands and drops decimals, so a converted 1234
                            // gives 1,234ppm.
                            case Const.eUnitType.KD5870B:
                            case Const.eUnitType.RS_CO2_N01_2: //CO2
                            case Const.eUnitType.SM7870B:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:###,##0}ppm", FuncStateString.UnitValueSigned(pNodeUnit));
                                break;

                            // Pressure from the JF converter, shown with three decimals in MPa.
                            case Const.eUnitType.JF_PRESSURE: //펌프 압력센서
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#0.000}MPa", FuncStateString.UnitPressure_JF(pNodeUnit));
                                break;

                            // Irradiance straight from the register, grouped by thousands.
                            case Const.eUnitType.PYR20:
                            case Const.eUnitType.ZTS_300AL_RA_N01:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#,#0}W/m2", pNodeUnit.reg_val);
                                break;

                            // Lux from the two-word register value instead of a single register.
                            case Const.eUnitType.ALS20:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#,#0}Lux", pNodeUnit.reg_val_2word);
                                break;

                            // Address 2 and address 3 each have their own gas converter, both
                            // shown with two decimals.
                            case Const.eUnitType.IS_TM_485_NH_200: //NH3 & H2S
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 2: //gas_Convert((int16_t)rcv_data.GetUint16());
                                        mCaptionText = string.Format("{0:#0.00}ppm", FuncStateString.UnitNH3(pNodeUnit));
                                        break;
                                    case 3: // gas_Convert((int16_t)rcv_data.GetUint16());
                                        mCaptionText = string.Format("{0:#0.00}ppm", FuncStateString.UnitH2S(pNodeUnit));
                                        break;
                                }
                                break;

                            // Addresses 1 and 2 both go through UnitConotecTemp; only the suffix
                            // differs.
                            case Const.eUnitType.ENV_TEMP_HUMI://FOX Env 온습도 온도계
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 1:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                        break;
                                    case 2:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitConotecTemp(pNodeUnit));
                                        break;
                                }
                                break;

                            case Const.eUnitType.EC10_SOIL_C: //멀티 토양 센서 수분 EC 온도 토양 염도
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                // Addresses 0 and 1 go through UnitValueDivide100 with one
                                // decimal; addresses 2 to 4 show the signed register as it is.
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide100(pNodeUnit));
                                        break;
                                    case 1:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide100(pNodeUnit));
                                        break;
                                    case 2:
                                        mCaptionText = string.Format("{0:#0}μS/cm", (pNodeUnit.reg_val_signed));
                                        break;
                                    case 3:
                                        mCaptionText = string.Format("{0:###,##0}mg/L", (pNodeUnit.reg_val_signed));
                                        break;
                                    case 4:
                                        mCaptionText = string.Format("{0:###,##0}mg/L", (pNodeUnit.reg_val_signed));
                                        break;
                                }
                                break;

                            //토양센서 멀티 토양 센서 수분 EC 온도 pH
                            case Const.eUnitType.ECTHNKPH_N01_TR_2:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                // Addresses 0, 1 and 3 go through UnitValueDivide10 with one
                                // decimal; 2 shows the signed value from UnitValueSigned.
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 1:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 2:
                                        mCaptionText = string.Format("{0:#0}μS/cm", FuncStateString.UnitValueSigned(pNodeUnit));
                                        break;
                                    case 3:
                                        mCaptionText = string.Format("{0:#0.0}pH", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                }
                                break;

                            // Both addresses go through UnitValueDivide100 with two decimals: 0 as
                            // pH with thousands grouping, 1 as ms/cm.
                            case Const.eUnitType.pE_200A: //pE_200A
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0: //PH, 수신 데이터 /100
                                        mCaptionText = string.Format("{0:###,##0.00}pH", FuncStateString.UnitValueDivide100(pNodeUnit));
                                        break;
                                    case 1: //ms/cm
                                        mCaptionText = string.Format("{0:#0.00}ms/cm", FuncStateString.UnitValueDivide100(pNodeUnit));
                                        break;
                                }
                                break;

                            // Address 1 shows the raw signed value, 2 goes through
                            // UnitValueDivide100 with one decimal, and 3 through UnitValueDivide10
                            // with no suffix.
                            case Const.eUnitType.PE_300://PE_300
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 1:
                                        mCaptionText = string.Format("{0:##0}us/cm", pNodeUnit.reg_val_signed);
                                        break;
                                    case 2: //수신 데이터 /100 PH
                                        mCaptionText = string.Format("{0:###,##0.0}pH", FuncStateString.UnitValueDivide100(pNodeUnit));
                                        break;
                                    case 3:
                                        mCaptionText = string.Format("{0:###,##0.0}", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                }
                                break;

                            // Address 0 temperature and 1 humidity, each through its Autonics
                            // converter with one decimal.
                            case Const.eUnitType.AUTONICS_THD:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0: //온도센서수
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitAutonicsTemp(pNodeUnit));
                                        break;

                                    case 1: //습도센서수
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitAutonicsHumi(pNodeUnit));
                                        break;
                                }
                                break;

                            // The humidity at address 1 is rounded to a whole number by #0, while
                            // the temperature at 0 keeps one decimal.
                            case Const.eUnitType.ZL_7850R://ZL-7850R 수분/EC/pH 센서
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0://publish(39,40,5,false,rr_1_data);
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 1://publish(39,41,5,false,rr_1_data);
                                        mCaptionText = string.Format("{0:#0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                }
                                break;

                            // Address 0 humidity and 1 temperature, both through UnitValueDivide10
                            // with one decimal.
                            case Const.eUnitType.FTM01:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                var vFTM01Data = pNodeUnit.req_start_address;
                                switch (vFTM01Data)
                                {
                                    case 0:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 1:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                }
                                break;

                            // Address 0 temperature and 1 humidity, both through
                            // UnitValueDivide10.
                            case Const.eUnitType.CNT_TM100://CNT_TM100
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 1:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                }
                                break;
                            //CNT_TMC100
                            case Const.eUnitType.CNT_TMC100:
                                // Addresses 0 to 3 are four temperature channels and 4 to 7 four
                                // humidity channels, all through UnitValueDivide10 with one
                                // decimal.
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                    case 3:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                }
                                break;
                        // Five readings at addresses 0 to 4, each with its own converter. The lux
                        // and dust values are inserted without a numeric format.
                        case Const.eUnitType.ENVIRONMENTAL_MON:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 0:
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitEnvirionMonTemp(pNodeUnit));
                                        break;
                                    case 1:
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitEnvirionMonHumi(pNodeUnit));
                                        break;
                                    case 2:
                                        mCaptionText = string.Format("{0}Lux", FuncStateString.UnitEnvirionMonLux(pNodeUnit));
                                        break;
                                    case 3:
                                        mCaptionText = string.Format("{0}ug/㎥", FuncStateString.UnitEnvirionMonPM2_5(pNodeUnit));
                                        break;
                                    case 4:
                                        mCaptionText = string.Format("{0}ug/㎥", FuncStateString.UnitEnvirionMonPM10(pNodeUnit));
                                        break;
                                }
                            break;
                        // Addresses 6, 7, 9, 10 and 11 fall into an empty case, so those readings
                        // leave the caption empty. The other listed addresses each map to one
                        // converter and suffix.
                        case Const.eUnitType.CWT_SAQ:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 6:// pm1
                                    case 7: // pm25
                                    case 9: // pm10
                                    case 10: // formaldehyde
                                    case 11: // voc
                                        break;
                                    case 0://co
                                        mCaptionText = string.Format("{0}ug/㎥", FuncStateString.UnitValue(pNodeUnit));
                                        break;
                                    case 1:// NH3
                                        mCaptionText = string.Format("{0}ug/㎥", FuncStateString.UnitValue(pNodeUnit));
                                        break;
                                    case 2:  //Relative
                                        mCaptionText = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 3:  // Temperature
                                        mCaptionText = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 4: // pressure
                                        mCaptionText = string.Format("{0:#0.0}Kpa", FuncStateString.UnitValueDivide10(pNodeUnit));
                                        break;
                                    case 5: //Illuminance
                                        mCaptionText = string.Format("{0}Lux", FuncStateString.UnitValue(pNodeUnit));
                                        break;
                                    case 8: //CO2
                                        mCaptionText = string.Format("{0:#0}ppm", FuncStateString.UnitValue(pNodeUnit));
                                        break;
                                    case 12:  // H2S
                                        mCaptionText = string.Format("{0:#0}ppm", FuncStateString.UnitValue(pNodeUnit));
                                        break;
                                    case 18: //O3
                                        mCaptionText = string.Format("{0:#0}ppm", FuncStateString.UnitValue(pNodeUnit));
                                        break;
                                }
                            break;

                        case Const.eUnitType.SM_BCT: //Env 1채널 => eUnitType = "105", req_start_address = "16" (리드스위치 or 트랜스)
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                // Address 1 is a switch where reg_val 1 means on. It starts its
                                // own blink whenever the unit is online, whether or not
                                // use_fade_in is set. Address 2 is a temperature with the same -60
                                // missing-value rule as the environment sensor, and address 3 is a
                                // current.
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 1: //리드스위치
                                        if (pNodeUnit.reg_val == 1)
                                        {
                                            vIsCaptionBgBlue = true;
                                            mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                                            if (pNodeUnit.isConnectionState == true && (pNodeUnit.eUnitLocation != Const.eUnitLocation.UNIT485 || pNodeUnit.isTimeOut != true))
                                            {
                                                //500ms Flashing
                                                Animation animation = AnimationUtils.LoadAnimation(BeanFactory.Current.MainActivity, Resource.Animation.toggle_blink_long);
                                                pVH.textView.StartAnimation(animation);
                                            }
                                        }
                                        else
                                        {
                                            mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                                        }
                                        break;

                                    case 2: //온도
                                        var vTemperature = FuncStateString.UnitConotecTemp(pNodeUnit);
                                        if (vTemperature <= -60)
                                        {
                                            mCaptionText = string.Format("--.-℃");
                                        }
                                        else
                                        {
                                            mCaptionText = string.Format("{0:#0.0}℃", vTemperature);
                                        }
                                        break;

                                    case 3: //전류
                                        mCaptionText = string.Format("{0:#0.0}A", FuncStateString.UnitSMBCR_Current(pNodeUnit));
                                        break;
                                }
                                break;

                            // Wind readings are turned into text by their FuncStateString helpers.
                            // Speed gets an m/s suffix and direction none, and FX_R4 and
                            // PR_3000_FSJT_N01 share one speed converter.
                            case Const.eUnitType.WIND_DIRECTION://풍향
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0}", FuncStateString.UnitWindDirection(pNodeUnit));
                                break;

                            case Const.eUnitType.WIND_SPEED://풍속
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0} m/s", FuncStateString.UnitWindSpeed(pNodeUnit));
                                break;

                            case Const.eUnitType.TX_R4_16://풍향풍속
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0}", FuncStateString.UnitWindDirectionTX_R4_16(pNodeUnit));
                                break;

                            case Const.eUnitType.PR_3000_FXJT_N01://풍향
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0}", FuncStateString.UnitWindDirectionPR_3000_FXJT_N01(pNodeUnit));
                                break;

                            case Const.eUnitType.FX_R4:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0} m/s", FuncStateString.UnitWindSpeedFXR4(pNodeUnit));
                                break;

                            case Const.eUnitType.PR_3000_FSJT_N01:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0} m/s", FuncStateString.UnitWindSpeedFXR4(pNodeUnit));
                                break;

                            // Address 1 gets its 4-20 mA reading back as text and adds a space and
                            // stateOnDesc. Addresses 2 and 3 are amps and volts with full-width
                            // unit letters.
                            case Const.eUnitType.SM_420:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                switch (pNodeUnit.req_start_address)
                                {
                                    case 1:
                                        string str420DC = FuncStateString.UnitSM420_DC420mA(pNodeUnit);
                                        mCaptionText = string.Format("{0}", str420DC + " " + pNodeUnit.stateOnDesc);
                                        break;

                                    case 2:
                                        mCaptionText = string.Format("{0:#0.0}Ａ", FuncStateString.UnitSM420_DCA(pNodeUnit));
                                        break;

                                    case 3:
                                        mCaptionText = string.Format("{0:#0.0}Ｖ", FuncStateString.UnitSM420_DCV(pNodeUnit));
                                        break;
                                }
                                break;

                            case Const.eUnitType.DI_W06:  //eUnitType = "28"
                            case Const.eUnitType.DI_D04:  //eUnitType = "29"
                                                          //모두 ReqStartAddress=0
                                if (pNodeUnit.req_start_address == 0)
                                {
                                    // At start address 0, the board's inputs are summarised by
                                    // UnitDI with its channel count, 6 for DI_W06 and 4 for
                                    // DI_D04, followed by the raw register in parentheses. Any
                                    // non-zero register gets the on colour.
                                    switch (pNodeUnit.eUnitType)
                                    {
                                        case Const.eUnitType.DI_W06:
                                            mCaptionText = string.Format("{0}({1})", FuncStateString.UnitDI(pNodeUnit, 6), pNodeUnit.reg_val);
                                            break;
                                        case Const.eUnitType.DI_D04:
                                            mCaptionText = string.Format("{0}({1})", FuncStateString.UnitDI(pNodeUnit, 4), pNodeUnit.reg_val);
                                            break;
                                        default:
                                            mCaptionText = string.Format("{0}({1})", FuncStateString.UnitDI(pNodeUnit, 8), pNodeUnit.reg_val);
                                            break;
                                    }

                                    if (pNodeUnit.reg_val > 0)
                                    {
                                        //Red
                                        vIsCaptionBgBlue = true;
                                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                                    }
                                    else
                                    {
                                        //Blue
                                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                                    }
                                }
                                else  //eUnitType = "29" 4채널/IO
                                {
                                    // Any other address is a single input. The NC/NO rule from
                                    // DisplaySensor picks the colour and the raw state picks the
                                    // text.
                                    if ((((pNodeUnit.isRelayState == false) && (pNodeUnit.eRelayType == Const.eRelayType.NC)) || (((pNodeUnit.isRelayState == true) && (pNodeUnit.eRelayType == Const.eRelayType.NO)))))
                                    {
                                        vIsCaptionBgBlue = true;
                                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                                    }
                                    else
                                    {
                                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                                    }

                                    if (pNodeUnit.isRelayState == true)
                                    {
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                    }
                                    else
                                    {
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                    }
                                }
                                break;

                            // Non-negative values print as they are. A negative value is cast to
                            // short and then to UInt16, showing the 16-bit unsigned reading above
                            // the signed one: reg_val -1 gives 65535 with (-1) below it.
                            case Const.eUnitType.FND_4DIGIT:
                            case Const.eUnitType.V_485:
                            case Const.eUnitType.V_485_SAVE:
                            case Const.eUnitType.V_485_2:
                            case Const.eUnitType.V_485_SAVE_2:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                if (pNodeUnit.reg_val >= 0)
                                {
                                    mCaptionText = string.Format("{0:#0}", pNodeUnit.reg_val);
                                }
                                else//음수
                                {
                                    short total = (short)pNodeUnit.reg_val;
                                    mCaptionText = string.Format("{0:#0}\r\n({1})", (UInt16)total, pNodeUnit.reg_val);
                                }
                                break;
                          
                            // Six-digit displays read the two-word register value.
                            case Const.eUnitType.FND_6DIGIT:
                            case Const.eUnitType.V_485_LEN2:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#0}", pNodeUnit.reg_val_2word);
                                break;


                            // Readers without an entry show the raw register as a whole number
                            // under a green title.
                            default:
                                mTitleLeftBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.titleBgGreen));
                                mCaptionText = string.Format("{0:#0}", pNodeUnit.reg_val);
                                break;
                        }
                          // Only units with a reference MAC look up a reference, and the result
                          // changes the caption colour, not its text. Motor and relay-board units
                          // never reach this block.
                          if (pNodeUnit.ref_mac_address != "")
                          {
                               Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                               if (vRefRData == null)
                               {
                                   //주소 일치 - 분류 불일치
                                   vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                               }
                            if (vRefRData != null)
                              {
                                   vIsCaptionBgBlue = false;
                                   if (vRefRData.reg_val >= pNodeUnit.ref_value)
                                   {
                                       //Red
                                       vIsCaptionBgBlue = true;
                                       mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                                   }
                                   else
                                   {
                                       //Blue
                                       mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                                   }
                              }
                          }
                    break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Turns the card into a full-width motor control. The caption row is hidden, the up, stop
        /// and down buttons carry the unit in their Tag, a message row appears when the controller
        /// runs in local or manual mode, and the stop button counts down when io_toggle_time is
        /// set.
        /// </summary>
        private void DisplayUnit485_Motor(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                var param =
                    (StaggeredGridLayoutManager.LayoutParams)pVH.ItemView.LayoutParameters;

                // Makes the motor card span every column; OnBindViewHolder sets this back to false
                // on the next bind.
                param.FullSpan = true;
                pVH.btnUp.Text = pNodeUnit.stateOnDesc;
                pVH.btnDown.Text = pNodeUnit.stateOffDesc;
                pVH.btnUp.Tag = pNodeUnit;
                pVH.btnDown.Tag = pNodeUnit;
                pVH.btnStop.Tag = pNodeUnit;
                // Removing before adding keeps one subscription per button across rebinds of a
                // recycled holder. The handlers are instance methods of this adapter, so -= finds
                // the one an earlier bind added.
                pVH.btnUp.Click -= BtnUp_Click;
                pVH.btnStop.Click -= BtnStop_Click;
                pVH.btnDown.Click -= BtnDown_Click;
                pVH.btnUp.Click += BtnUp_Click;
                pVH.btnStop.Click += BtnStop_Click;
                pVH.btnDown.Click += BtnDown_Click;
                pVH.btnUp.SetTextSize(Android.Util.ComplexUnitType.Sp, pNodeUnit.font_size);
                pVH.btnDown.SetTextSize(Android.Util.ComplexUnitType.Sp, pNodeUnit.font_size);
                pVH.btnStop.SetTextSize(Android.Util.ComplexUnitType.Sp, pNodeUnit.font_size);

                Color ActionColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                Color ActionColor2 = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));

                // The action method decides which rows show. 기본 and unknown methods show the
                // buttons row. Local or Manual with unit_correction_value 1 also shows a warning
                // line under the buttons. With any other value the buttons row is hidden, and two
                // message lines show which description the controller switch is driving, using the
                // UP or DOWN state.
                if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.기본)
                {
                    ActionColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                    pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                    pVH.layCardViewSub4.Visibility = ViewStates.Visible;
                    pVH.layCardViewSub5.Visibility = ViewStates.Gone;
                }
                else if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.Local || pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.Manual)
                {
                    ActionColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardManual));
                    if (pNodeUnit.unit_correction_value == 1)
                    {
                        ActionColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                        pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                        pVH.layCardViewSub4.Visibility = ViewStates.Visible;
                        pVH.layCardViewSub4_1.Visibility = ViewStates.Visible;
                        pVH.txtContent1_1.Text = string.Format("제어기 스위치 동작 중 ( 현장 안전 주의 )");

                        pVH.txtContent1_1.SetTextColor(new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextActionBlack)));
                        pVH.txtContent1_1.SetTextSize(Android.Util.ComplexUnitType.Dip, 16);
                    }
                    else
                    {
                        pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                        pVH.layCardViewSub4.Visibility = ViewStates.Gone;
                        pVH.layCardViewSub5.Visibility = ViewStates.Visible;
                        switch (pNodeUnit.eUnitActionState)
                        {
                            case Const.eUnitActionState.UP:
                                pVH.txtContent1.Text = string.Format("제어기 스위치로 \"{0}\" 제어 중", pNodeUnit.stateOnDesc);

                                break;

                            case Const.eUnitActionState.DOWN:
                                pVH.txtContent1.Text = string.Format("제어기 스위치로 \"{0}\" 제어 중", pNodeUnit.stateOffDesc);
                                break;

                            default:
                                break;
                        }
                        pVH.txtContent1.SetTextColor(new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextActionBlack)));
                        pVH.txtContent1.SetTextSize(Android.Util.ComplexUnitType.Dip, 22);

                        pVH.txtContent2.Text = string.Format("제어기에서 \"자동\" 상태로 선택해야 앱에서 제어 가능");
                        pVH.txtContent2.SetTextColor(new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextActionBlack)));
                        pVH.txtContent2.SetTextSize(Android.Util.ComplexUnitType.Dip, 13);
                    }
                }
                else
                {
                    ActionColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                    pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                    pVH.layCardViewSub4.Visibility = ViewStates.Visible;
                    pVH.layCardViewSub5.Visibility = ViewStates.Gone;
                }

                // The bordered drawable replaces any flat colour the offline block gave the
                // buttons on an earlier bind.
                pVH.btnUp.SetBackgroundResource(Resource.Drawable._button_border2);
                pVH.btnDown.SetBackgroundResource(Resource.Drawable._button_border2);
                pVH.btnStop.SetBackgroundResource(Resource.Drawable._button_border2);

                // The button that matches the current state gets ActionColor and the others the
                // plain colour. Any other state leaves the button colours from earlier steps.
                if (pNodeUnit.eUnitActionState == Const.eUnitActionState.UP)
                {
                    pVH.btnUp.SetTextColor(ActionColor);
                    pVH.btnDown.SetTextColor(ActionColor2);
                    pVH.btnStop.SetTextColor(ActionColor2);
                }
                else if (pNodeUnit.eUnitActionState == Const.eUnitActionState.DOWN)
                {
                    pVH.btnUp.SetTextColor(ActionColor2);
                    pVH.btnDown.SetTextColor(ActionColor);
                    pVH.btnStop.SetTextColor(ActionColor2);
                }
                else if (pNodeUnit.eUnitActionState == Const.eUnitActionState.STOP)
                {
                    pVH.btnUp.SetTextColor(ActionColor2);
                    pVH.btnDown.SetTextColor(ActionColor2);
                    pVH.btnStop.SetTextColor(ActionColor);
                    pVH.btnStop.Text = string.Format("{0}", "정지");
                }

                // Seconds left are the toggle time in seconds minus the whole seconds since
                // dtSendTime. ACTION_STOP_100MS divides io_toggle_time by ten with integer
                // division (25 gives 2), ACTION_STOP_SEC uses it as is, and ACTION_STOP_MIN
                // multiplies by 60. With SEC, 30, sent 12.7 s ago, that is 30 - 12 = 18. A send
                // time a day or more back, or an unmatched purpose, leaves 0.
                if (pNodeUnit.io_toggle_time > 0)
                {
                    TimeSpan t = DateTime.Now - pNodeUnit.dtSendTime;
                    int total_seconds = 0;
                    if (t.TotalDays < 1)
                    {
                        if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString())
                        {
                            total_seconds = (pNodeUnit.io_toggle_time / 10 - (int)t.TotalSeconds);
                        }
                        else if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_SEC.ToString())
                        {
                            total_seconds = (pNodeUnit.io_toggle_time - (int)t.TotalSeconds);
                        }
                        else if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_MIN.ToString())
                        {
                            total_seconds = (pNodeUnit.io_toggle_time * 60 - (int)t.TotalSeconds);
                        }
                    }

                    // While the motor moves and time remains, the stop button shows the seconds
                    // and WaitProcess schedules a refresh about 100 ms later. At zero or below the
                    // plain stop label returns.
                    if (pNodeUnit.eUnitActionState != Const.eUnitActionState.STOP && total_seconds > 0)
                    {
                        pVH.btnStop.Text = string.Format("{0}초후 {1}", total_seconds, "정지");
                        WaitProcess(100, pNodeUnit);
                    }
                    else if (pNodeUnit.eUnitActionState == Const.eUnitActionState.STOP)
                    {
                        pVH.btnUp.SetTextColor(ActionColor2);
                        pVH.btnDown.SetTextColor(ActionColor2);
                        pVH.btnStop.SetTextColor(ActionColor);
                        pVH.btnStop.Text = string.Format("{0}", "정지");
                    }
                    else
                    {
                        pVH.btnStop.Text = string.Format("{0}", "정지");
                    }
                }
                else
                {
                    pVH.btnStop.Text = string.Format("{0}", "정지");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Builds a relay board's caption from its action state, then lets a door state or a
        /// reference reading override it. An SA_IR1 gateway found in the global gateway list wins
        /// and ends the method. Otherwise the final colour comes from the reference block or,
        /// without a reference, from the contact type.
        /// </summary>
        private void DisplayUnit485_RelayControl(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                var vIsCaptionBgBlue = false;

                switch (pNodeUnit.eUnitType)
                {
                    case Const.eUnitType.RM_5C2:
                        // RM_5C2 is read per start address. 0x01 combines both descriptions for UP
                        // and DOWN, 0x100 and 0x200 use the STOP/UP rule of the other boards, and
                        // any other address sets no text.
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x01:
                                switch (pNodeUnit.eUnitActionState)
                                {
                                    case Const.eUnitActionState.STOP:
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                        break;

                                    case Const.eUnitActionState.UP:
                                        vIsCaptionBgBlue = true;
                                        mCaptionText = string.Format("{0} {1}", pNodeUnit.stateOnDesc, pNodeUnit.stateOffDesc);
                                        break;

                                    case Const.eUnitActionState.DOWN:
                                        vIsCaptionBgBlue = true;
                                        mCaptionText = string.Format("{0} {1}", pNodeUnit.stateOffDesc, pNodeUnit.stateOnDesc);
                                        break;

                                    case Const.eUnitActionState.ONON:
                                        vIsCaptionBgBlue = true;
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                        break;

                                    default:
                                        break;
                                }
                                break;

                            case 0x100:   //256 Start
                            case 0x200:   //512
                                switch (pNodeUnit.eUnitActionState)
                                {
                                    case Const.eUnitActionState.STOP:
                                        // For a method other than 기본, developers see a fixed
                                        // prefix before the description, and other users see the
                                        // description alone.
                                        if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.기본)
                                        {
                                            mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                        }
                                        else
                                        {
                                            if (BeanFactory.User.Developer)
                                            {
                                                mCaptionText = string.Format("제어기 {0}", pNodeUnit.stateOffDesc);
                                            }
                                            else
                                            {
                                                mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                            }
                                        }
                                        break;

                                    case Const.eUnitActionState.UP:
                                        vIsCaptionBgBlue = true;
                                        if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.기본)
                                        {
                                            mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                        }
                                        else
                                        {
                                            if (BeanFactory.User.Developer)
                                            {
                                                mCaptionText = string.Format("제어기 {0}", pNodeUnit.stateOnDesc);
                                            }
                                            else
                                            {
                                                mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                            }
                                        }
                                        break;

                                    default:
                                        break;
                                }
                                break;
                        }
                        break;

                    default:
                        switch (pNodeUnit.eUnitActionState)
                        {
                            case Const.eUnitActionState.STOP:
                                if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.기본)
                                {
                                    mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                }
                                else
                                {
                                    if (BeanFactory.User.Developer)
                                    {
                                        mCaptionText = string.Format("제어기 {0}", pNodeUnit.stateOffDesc);
                                    }
                                    else
                                    {
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                    }
                                }

                                break;

                            case Const.eUnitActionState.UP:
                                vIsCaptionBgBlue = true;
                                if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.기본)
                                {
                                    mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                }
                                else
                                {
                                    if (BeanFactory.User.Developer)
                                    {
                                        mCaptionText = string.Format("제어기 {0}", pNodeUnit.stateOnDesc);
                                    }
                                    else
                                    {
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                    }
                                }
                                break;

                            // Every timed keep state counts as on and shows stateOnDesc, with the
                            // same developer prefix rule.
                            case Const.eUnitActionState.ACTION_KEEP:
                            case Const.eUnitActionState.ACTION_KEEP_100MS:
                            case Const.eUnitActionState.ACTION_KEEP_MIN:
                            case Const.eUnitActionState.ACTION_KEEP_10SEC:
                            case Const.eUnitActionState.ACTION_KEEP_SEC_100MS:
                            case Const.eUnitActionState.ACTION_KEEP_SEC_MIN:
                            case Const.eUnitActionState.ACTION_KEEP_SEC_10SEC:
                            case Const.eUnitActionState.ACTION_KEEP_100MS_SEC:
                            case Const.eUnitActionState.ACTION_KEEP_100MS_MIN:
                            case Const.eUnitActionState.ACTION_KEEP_100MS_10SEC:
                            case Const.eUnitActionState.ACTION_KEEP_MIN_100MS:
                            case Const.eUnitActionState.ACTION_KEEP_MIN_SEC:
                            case Const.eUnitActionState.ACTION_KEEP_MIN_10SEC:
                            case Const.eUnitActionState.ACTION_KEEP_10SEC_100MS:
                            case Const.eUnitActionState.ACTION_KEEP_10SEC_SEC:
                            case Const.eUnitActionState.ACTION_KEEP_10SEC_MIN:
                                vIsCaptionBgBlue = true;
                                if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.기본)
                                {
                                    mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                }
                                else
                                {
                                    if (BeanFactory.User.Developer)
                                    {
                                        mCaptionText = string.Format("제어기 {0}", pNodeUnit.stateOnDesc);
                                    }
                                    else
                                    {
                                        mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                    }
                                }
                                break;

                            // States not listed show stateOnDesc in the action colour, and
                            // vIsCaptionBgBlue stays false.
                            default:
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));
                                break;
                        }
                        break;
                }

                //gateway정보 도어상태를 찾는다
                var vGateway = BeanFactory.Current.listGateway.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.eFirmwareVersionType == Const.eFirmwareType.SA_IR1);
                // The gateway is found by ref_mac_address and SA_IR1 firmware. Its door state sets
                // the text and colour and ends the method, so neither the reference nor the
                // contact type applies.
                if (vGateway != null)
                {
                    if (vGateway.isDoorState)
                    {
                        mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                    }
                    else
                    {
                        //Blue
                        mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                    }
                    return;
                }

                Models.NodeUnit vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function && n.req_start_address == pNodeUnit.ref_info_start_address);
                if (vRefRData == null)
                {
                    //주소 일치 - 분류 불일치
                    vRefRData = mListUnitCurrent.Find(n => n.mac_address == pNodeUnit.ref_mac_address && n.iUnit_id == pNodeUnit.ref_info_address && n.function == pNodeUnit.ref_info_function);
                }
                if (vRefRData != null)
                    {
                        vIsCaptionBgBlue = false;

                        // For relay and motor boards only the low byte of the reference register
                        // is compared: reg_val 0x0301 gives 1, so with ref_value 1 the card is on.
                        // Other reference types compare the whole value.
                        if ((vRefRData.eUnitType == Const.eUnitType.RM_30L)
                                || (vRefRData.eUnitType == Const.eUnitType.RM_5C2)
                                || (vRefRData.eUnitType == Const.eUnitType.MC_220)
                                || (vRefRData.eUnitType == Const.eUnitType.RELAY_CONTROL)
                                || (vRefRData.eUnitType == Const.eUnitType.MT_5AC)
                                || (vRefRData.eUnitType == Const.eUnitType.MT_5DC))
                        {
                            if ((vRefRData.reg_val & 0xFF) >= pNodeUnit.ref_value)
                            {
                                //Red
                                vIsCaptionBgBlue = true;
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }
                        else
                        {
                            if (vRefRData.reg_val >= pNodeUnit.ref_value)
                            {
                                //Red
                                vIsCaptionBgBlue = true;
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOnDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                            }
                            else
                            {
                                //Blue
                                mCaptionText = string.Format("{0}", pNodeUnit.stateOffDesc);
                                mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                            }
                        }

                        // Final colour from the contact type. NC with an off result or NO with an
                        // on result gets the on colour, so an NC card whose reference is below the
                        // threshold still appears active.
                        if (((vIsCaptionBgBlue == false) && (pNodeUnit.eRelayType == Const.eRelayType.NC)) || ((vIsCaptionBgBlue == true) && (pNodeUnit.eRelayType == Const.eRelayType.NO)))
                        {
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                        }
                        else
                        {
                            mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                        }
                    }
                else
                {
                    // Without a reference, identical descriptions get the action colour. Otherwise
                    // the state switch's on/off result goes through the same NC/NO rule.
                    if (pNodeUnit.stateOnDesc == pNodeUnit.stateOffDesc)
                    {
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextAction));
                    }
                    else if (((vIsCaptionBgBlue == false) && (pNodeUnit.eRelayType == Const.eRelayType.NC)) || ((vIsCaptionBgBlue == true) && (pNodeUnit.eRelayType == Const.eRelayType.NO)))
                    {
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardTextOn));
                    }
                    else
                    {
                        mCaptionTextColor = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardText));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Full-width card with on, off and reset buttons in row 7. The other bottom rows are
        /// hidden first so a recycled holder shows only this one. The buttons carry the unit in
        /// their Tag, and their handlers are removed before being added.
        /// </summary>
        private void DisplayUnit485_PCControl(ref DeviceViewHolder pVH, Models.NodeUnit pNodeUnit)
        {
            try
            {
                pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                pVH.layCardViewSub4.Visibility = ViewStates.Gone;
                pVH.layCardViewSub5.Visibility = ViewStates.Gone;
                pVH.layCardViewSub7.Visibility = ViewStates.Gone;
                var param =
                    (StaggeredGridLayoutManager.LayoutParams)pVH.ItemView.LayoutParameters;

                param.FullSpan = true;
                pVH.btnOn.Text = pNodeUnit.stateOnDesc;
                pVH.btnOff.Text = pNodeUnit.stateOffDesc;
                pVH.btnOn.Tag = pNodeUnit;
                pVH.btnOff.Tag = pNodeUnit;
                pVH.btnReset.Tag = pNodeUnit;
                pVH.btnOn.Click -= BtnOn_Click;
                pVH.btnOff.Click -= BtnOff_Click;
                pVH.btnReset.Click -= BtnReset_Click;
                pVH.btnOn.Click += BtnOn_Click;
                pVH.btnOff.Click += BtnOff_Click;
                pVH.btnReset.Click += BtnReset_Click;
                pVH.layCardViewSub7.Visibility = ViewStates.Visible;

                if (pNodeUnit.io_toggle_time > 0)
                {
                    TimeSpan t = DateTime.Now - pNodeUnit.dtSendTime;
                    int total_seconds = 0;
                    if (t.TotalDays < 1 && pNodeUnit.io_toggle_time > 0)
                    {
                        //PC 모드는 Default 100ms단위
                        total_seconds = (pNodeUnit.io_toggle_time / 10 - Convert.ToInt32(t.TotalSeconds));
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                DisplayError(ref pVH, "데이터를 가지고 오는데 실패 하였습니다.");
            }
        }

        /// <summary>
        /// Replaces the card's text with an error message: a left-aligned 13dip caption, grey title
        /// text, and the name of the unit in the holder's NodeItem. It only sets scratch fields and
        /// layout. OnBindViewHolder still applies its later overrides, which reset the title colour
        /// for a connected unit.
        /// </summary>
        private void DisplayError(ref DeviceViewHolder pVH, string pErrMessage = "네트워크 상태를 확인해 주세요.")
        {
            try
            {
                var vDepartSevereText = string.Empty;
                var vFileName = string.Empty;
                var vOutTempText = string.Empty;
                var vCaptionViewC = Android.Graphics.Color.ParseColor("#BBBBBB");
                var vTitleBcTextControlC = Android.Graphics.Color.ParseColor("#EEEEEE");
                var vCaptionBcC = Android.Graphics.Color.ParseColor("#EEEEEE");
                var vStatusTextC = Android.Graphics.Color.ParseColor("#000000");
                var vCaptionTextC = Android.Graphics.Color.ParseColor("#000000");
                var vTitleBcColorBlue = Android.Graphics.Color.ParseColor("#FFFFFF");
                var vTitleTextC = Android.Graphics.Color.ParseColor("#000000");
                var vStateBackGround = Android.Graphics.Color.ParseColor("#D8F9FF");
                var vTitleBackground = Android.Graphics.Color.ParseColor("#FFFFFF");

                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, weight: 0);
                param.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                pVH.textView.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                pVH.textView.LayoutParameters = param;
                pVH.textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 13);

                // NodeItem is set by OnBindViewHolder before any Display method runs, so the title
                // can show the unit's name here.
                mTitleLeftTextColor = Android.Graphics.Color.ParseColor("#BBBBBB");
                mTitleLeftText = string.Format("{0}", pVH.NodeItem.unit_name);
                mCaptionText = string.Format("{0}", pErrMessage);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Placeholder card with bold, centred 20dip text. In ACTION mode it shows nothing; in
        /// other modes it shows a fixed placeholder caption. OnBindViewHolder skips the offline and
        /// expiry overrides for this type.
        /// </summary>
        private void DisplayBlank(ref DeviceViewHolder pVH)
        {
            try
            {
                Color vBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));

                // In ACTION mode the card and its title line take the plain card colour, so the
                // slot blends into the grid.
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    pVH.layCardView.Visibility = ViewStates.Visible;
                    pVH.layCardView.SetBackgroundColor(vBackground);
                    pVH.layCardViewSub1_line.SetBackgroundColor(new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG)));

                    mTitleLeftBackground = vBackground;
                    LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, weight: 0);
                    param.Gravity = GravityFlags.Left;
                    param.Gravity = GravityFlags.Center;
                    pVH.textView.Gravity = GravityFlags.Center;
                    pVH.textView.LayoutParameters = param;
                    pVH.textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                    pVH.textView.SetTypeface(pVH.textView.Typeface, TypefaceStyle.Bold);
                    mTitleLeftText = string.Format("{0}", "");
                    mCaptionText = string.Format("{0}", "");
                }
                else
                {
                    pVH.layCardView.Visibility = ViewStates.Visible;

                    mTitleLeftBackground = vBackground;
                    LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, weight: 0);
                    param.Gravity = GravityFlags.Left;
                    param.Gravity = GravityFlags.Center;
                    pVH.textView.Gravity = GravityFlags.Center;
                    pVH.textView.LayoutParameters = param;
                    pVH.textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                    pVH.textView.SetTypeface(pVH.textView.Typeface, TypefaceStyle.Bold);
                    mTitleLeftText = string.Format("{0}", "");
                    mCaptionText = string.Format("{0}", "빈 공간");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Full-width separator. The title and caption rows are hidden, the line row is shown, and
        /// the card takes the plain card background in every work mode.
        /// </summary>
        private void DisplayBlank_Line(ref DeviceViewHolder pVH)
        {
            try
            {
                Color vBackground = new Color(ContextCompat.GetColor(BeanFactory.Current.MainActivity, Resource.Color.listCardBG));
                StaggeredGridLayoutManager.LayoutParams param = (StaggeredGridLayoutManager.LayoutParams)pVH.ItemView.LayoutParameters;
                param.FullSpan = true;
                pVH.layCardViewSub1.Visibility = ViewStates.Gone;
                pVH.layCardViewSub2.Visibility = ViewStates.Gone;
                pVH.layCardViewSubLine.Visibility = ViewStates.Visible;
                pVH.layCardViewSub1_line.Visibility = ViewStates.Gone;

                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    pVH.layCardView.SetBackgroundColor(vBackground);
                }
                else
                {
                    pVH.layCardView.SetBackgroundColor(vBackground);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Add card. It shows the add icon, whose click raises ItemClick, hides the menu icon, and
        /// gives the caption bold, centred 15dip empty text on a white background.
        /// </summary>
        private void DisplayAdd(ref DeviceViewHolder pVH)
        {
            try
            {
                var vDepartSevereText = string.Empty;
                var vFileName = string.Empty;
                var vOutTempText = string.Empty;
                var vCaptionViewC = Android.Graphics.Color.ParseColor("#BBBBBB");
                var vTitleBcTextControlC = Android.Graphics.Color.ParseColor("#EEEEEE");
                var vCaptionBcC = Android.Graphics.Color.ParseColor("#EEEEEE");
                var vStatusTextC = Android.Graphics.Color.ParseColor("#000000");
                var vCaptionTextC = Android.Graphics.Color.ParseColor("#000000");
                var vTitleBcColorBlue = Android.Graphics.Color.ParseColor("#FFFFFF");
                var vTitleTextC = Android.Graphics.Color.ParseColor("#000000");
                var vStateBackGround = Android.Graphics.Color.ParseColor("#D8F9FF");
                var vTitleBackground = Android.Graphics.Color.ParseColor("#FFFFFF");

                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, weight: 0);

                param.Gravity = GravityFlags.Left;
                param.Gravity = GravityFlags.Center;
                pVH.textView.Gravity = GravityFlags.Center;
                pVH.textView.LayoutParameters = param;
                pVH.textView.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
                pVH.textView.SetTypeface(pVH.textView.Typeface, TypefaceStyle.Bold);
                pVH.imgActionMenu.Visibility = ViewStates.Gone;
                // The add icon is shown here after OnBindViewHolder hid it, so only ADD cards show
                // it.
                pVH.imgActionAdd.Visibility = ViewStates.Visible;
                pVH.textView.SetTextColor(vTitleTextC);
                pVH.textView.SetBackgroundColor(vTitleBcColorBlue);
                pVH.textView.Text = vOutTempText;
                // The caption and title are written from these after the switch; the add card shows none.
                mTitleLeftText = mCaptionText = vOutTempText;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary>
        /// Sends a reset as two relay toggles with a pause. It toggles with unit_correction_value,
        /// waits unit_correction_value × 100 ms plus 3 s, toggles with io_toggle_time, then waits a
        /// second before closing the progress dialog; a value of 5 waits 500 + 3000 ms. It acts
        /// only in ACTION mode and for a connected unit that has not timed out, and with
        /// isUseConfirm the sequence runs from the dialog's positive button.
        /// </summary>
        private async void BtnReset_Click(object sender, EventArgs e)
        {
            // The progress dialog is created on every click, even outside ACTION mode, and the
            // user cannot cancel it; only the code dismisses it.
            mProgress = new ProgressDialog(BeanFactory.Current.MainActivity);
            mProgress.SetCancelable(false);
            try
            {
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    FuncSystem.Vibrator(BeanFactory.Current.MainActivity, 30);
                    Models.NodeUnit nodeUnit = (Models.NodeUnit)(sender as Button).Tag;
                    if (nodeUnit.isConnectionState == false)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 보드는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isTimeOut == true)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isUseConfirm == true)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(BeanFactory.Current.MainActivity);
                        alert.SetTitle(string.Format("{0}", "권한 확인"));

                        var dialog = alert.Create();
                        alert.SetMessage(string.Format("{0}에 \"{1}\"을 전달 하시겠습니까?", nodeUnit.unit_name, "RESET"));
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                        });
                        alert.SetPositiveButton("확인", async (senderAlert, args) =>
                        {
                            mProgress.SetMessage("처리 중입니다.");
                            mProgress.Show();
                            // The first toggle uses unit_correction_value and the second
                            // io_toggle_time. Both pass false where BtnOn and BtnOff pass true.
                            BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.unit_correction_value, false, BeanFactory.Current.MainActivity);
                            await Task.Delay(nodeUnit.unit_correction_value * 100);
                            await Task.Delay(3000);
                            BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.io_toggle_time, false, BeanFactory.Current.MainActivity);
                            await Task.Delay(1000);
                            mProgress.Dismiss();
                        });
                        // The dialog that is shown is the one built here, after the message and
                        // both buttons were set on the builder.
                        dialog = alert.Create();
                        dialog.Show();
                    }
                    else
                    {
                        mProgress.SetMessage("처리 중입니다.");
                        mProgress.Show();
                        BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.unit_correction_value, false, BeanFactory.Current.MainActivity);
                        await Task.Delay(nodeUnit.unit_correction_value * 100);
                        await Task.Delay(3000);
                        BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.io_toggle_time, false, BeanFactory.Current.MainActivity);
                        await Task.Delay(1000);
                        mProgress.Dismiss();
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // In the confirmation path the handler reaches this line as soon as the dialog is
            // shown, before the progress dialog appears, so the positive-button lambda dismisses
            // the dialog itself.
            if (mProgress != null)
            {
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Sends one relay toggle using unit_correction_value with the true flag, directly or after
        /// confirmation. Unlike the motor buttons it neither changes the unit's state nor refreshes
        /// the card.
        /// </summary>
        private void BtnOff_Click(object sender, EventArgs e)
        {
            try
            {
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    Models.NodeUnit nodeUnit = (Models.NodeUnit)(sender as Button).Tag;
                    FuncSystem.Vibrator(BeanFactory.Current.MainActivity, 30);
                    if (nodeUnit.isConnectionState == false)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 보드는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isTimeOut == true)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isUseConfirm == true)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(BeanFactory.Current.MainActivity);
                        alert.SetTitle(string.Format("{0}", "권한 확인"));

                        var dialog = alert.Create();
                        alert.SetMessage(string.Format("{0}에 \"{1}\"를 전달 하시겠습니까?", nodeUnit.unit_name, "OFF"));
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                        });
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.unit_correction_value, true, BeanFactory.Current.MainActivity);
                        });
                        dialog = alert.Create();
                        dialog.Show();
                    }
                    else
                    {
                        BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.unit_correction_value, true, BeanFactory.Current.MainActivity);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Same checks and confirmation as BtnOff, but the toggle uses io_toggle_time, and the
        /// dialog names stateOnDesc.
        /// </summary>
        private void BtnOn_Click(object sender, EventArgs e)
        {
            Models.NodeUnit nodeUnit;
            try
            {
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    FuncSystem.Vibrator(BeanFactory.Current.MainActivity, 30);
                    nodeUnit = (Models.NodeUnit)(sender as Button).Tag;

                    if (nodeUnit.isConnectionState == false)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 보드는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isTimeOut == true)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isUseConfirm == true)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(BeanFactory.Current.MainActivity);
                        alert.SetTitle(string.Format("{0}", "권한 확인"));

                        var dialog = alert.Create();
                        alert.SetMessage(string.Format("{0}에 \"{1}\"를 전달 하시겠습니까?", nodeUnit.unit_name, nodeUnit.stateOnDesc));
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                        });
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.io_toggle_time, true, BeanFactory.Current.MainActivity);
                        });
                        dialog = alert.Create();
                        dialog.Show();
                    }
                    else
                    {
                        BeanFactory.Current.DeviceControl.ProcessUnit485Relay_Toggle(nodeUnit, nodeUnit.io_toggle_time, true, BeanFactory.Current.MainActivity);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Stop needs no confirmation. When ProcessUnit485Motor reports success, the send time is
        /// recorded through DMLGateway, the unit's state becomes STOP, and its card is rebound
        /// through its stored position, which OnBindViewHolder and OnItemMove keep current.
        /// </summary>
        private void BtnStop_Click(object sender, EventArgs e)
        {
            Models.NodeUnit nodeUnit;
            try
            {
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    FuncSystem.Vibrator(BeanFactory.Current.MainActivity, 30);
                    nodeUnit = (Models.NodeUnit)(sender as Button).Tag;
                    if (nodeUnit.isConnectionState == false)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 보드는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isTimeOut == true)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }

                    // A failed send leaves the state and the card as they were.
                    if (BeanFactory.Current.DeviceControl.ProcessUnit485Motor(nodeUnit, nodeUnit.NodeCodeStop, 1000, false, true, BeanFactory.Current.MainActivity))
                    {
                        REST.DMLGateway.CommandController485SendTime(nodeUnit.mac_address, ExternalMethod.ToInt(nodeUnit.unit_id));
                        nodeUnit.eUnitActionState = Const.eUnitActionState.STOP;
                        this.NotifyItemChanged(nodeUnit.position);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Sends the up command. The command time is 1000 ms, or 2500 ms when the motor is going
        /// down, so a reversal gets the longer time. After success the state becomes UP, dtSendTime
        /// restarts the countdown when io_toggle_time is set, the card is rebound, and
        /// RefreshListMotor starts the countdown refresh.
        /// </summary>
        private void BtnUp_Click(object sender, EventArgs e)
        {
            Models.NodeUnit nodeUnit;
            int progresstime;
            try
            {
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    FuncSystem.Vibrator(BeanFactory.Current.MainActivity, 30);
                    nodeUnit = (Models.NodeUnit)(sender as Button).Tag;
                    if (nodeUnit.isConnectionState == false)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 보드는 제어 할 수 없습니다.");
                        return;
                    }

                    if (nodeUnit.isTimeOut == true)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }

                    // The reversal check reads the state before the command, so it compares with
                    // the direction the motor is moving now.
                    progresstime = 1000;
                    if (nodeUnit.eUnitActionState == Const.eUnitActionState.DOWN)
                    {
                        progresstime = 2500;
                    }

                    if (nodeUnit.isUseConfirm == true)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(BeanFactory.Current.MainActivity);
                        alert.SetTitle(string.Format("{0}", "권한 확인"));

                        var dialog = alert.Create();
                        alert.SetMessage(string.Format("{0}에 \"{1}\"를 전달 하시겠습니까?", nodeUnit.unit_name, nodeUnit.stateOnDesc));
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                        });
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            if (BeanFactory.Current.DeviceControl.ProcessUnit485Motor(nodeUnit, nodeUnit.NodeCodeUP, progresstime, false, true, BeanFactory.Current.MainActivity))
                            {
                                REST.DMLGateway.CommandController485SendTime(nodeUnit.mac_address, ExternalMethod.ToInt(nodeUnit.unit_id));
                                nodeUnit.eUnitActionState = Const.eUnitActionState.UP;
                                if (nodeUnit.io_toggle_time > 0)
                                {
                                    nodeUnit.dtSendTime = DateTime.Now;
                                }
                                this.NotifyItemChanged(nodeUnit.position);
                                RefreshListMotor(nodeUnit);
                            }
                        });
                        dialog = alert.Create();
                        dialog.Show();
                    }
                    else
                    {
                        // Without confirmation, dtSendTime is also set before sending, so it holds
                        // the attempt time even when the command fails.
                        if (nodeUnit.io_toggle_time > 0)
                        {
                            nodeUnit.dtSendTime = DateTime.Now;
                        }
                        if (BeanFactory.Current.DeviceControl.ProcessUnit485Motor(nodeUnit, nodeUnit.NodeCodeUP, progresstime, false, true, BeanFactory.Current.MainActivity))
                        {
                            REST.DMLGateway.CommandController485SendTime(nodeUnit.mac_address, ExternalMethod.ToInt(nodeUnit.unit_id));
                            nodeUnit.eUnitActionState = Const.eUnitActionState.UP;
                            if (nodeUnit.io_toggle_time > 0)
                            {
                                nodeUnit.dtSendTime = DateTime.Now;
                            }
                            this.NotifyItemChanged(nodeUnit.position);
                            RefreshListMotor(nodeUnit);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Mirror of BtnUp. It uses 2500 ms when reversing from UP, the dialog names stateOffDesc,
        /// and the state becomes DOWN.
        /// </summary>
        private void BtnDown_Click(object sender, EventArgs e)
        {
            Models.NodeUnit nodeUnit;
            int progresstime;
            try
            {
                if (eWorkMode == Const.eWorkMode.ACTION)
                {
                    nodeUnit = (Models.NodeUnit)(sender as Button).Tag;
                    FuncSystem.Vibrator(BeanFactory.Current.MainActivity, 30);
                    if (nodeUnit.isConnectionState == false)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 보드는 제어 할 수 없습니다.");
                        return;
                    }
                    if (nodeUnit.isTimeOut == true)
                    {
                        FuncLog.Alert(BeanFactory.Current.MainActivity, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }

                    progresstime = 1000;
                    if (nodeUnit.eUnitActionState == Const.eUnitActionState.UP)
                    {
                        progresstime = 2500;
                    }

                    if (nodeUnit.isUseConfirm == true)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(BeanFactory.Current.MainActivity);
                        alert.SetTitle(string.Format("{0}", "권한 확인"));

                        var dialog = alert.Create();
                        alert.SetMessage(string.Format("{0}에 \"{1}\"를 전달 하시겠습니까?", nodeUnit.unit_name, nodeUnit.stateOffDesc));
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                        });
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            if (BeanFactory.Current.DeviceControl.ProcessUnit485Motor(nodeUnit, nodeUnit.NodeCodeDown, progresstime, false, true, BeanFactory.Current.MainActivity))
                            {
                                REST.DMLGateway.CommandController485SendTime(nodeUnit.mac_address, ExternalMethod.ToInt(nodeUnit.unit_id));
                                nodeUnit.eUnitActionState = Const.eUnitActionState.DOWN;
                                if (nodeUnit.io_toggle_time > 0)
                                {
                                    nodeUnit.dtSendTime = DateTime.Now;
                                }
                                this.NotifyItemChanged(nodeUnit.position);
                                RefreshListMotor(nodeUnit);
                            }
                        });
                        dialog = alert.Create();
                        dialog.Show();
                    }
                    else
                    {
                        if (BeanFactory.Current.DeviceControl.ProcessUnit485Motor(nodeUnit, nodeUnit.NodeCodeDown, progresstime, false, true, BeanFactory.Current.MainActivity))
                        {
                            REST.DMLGateway.CommandController485SendTime(nodeUnit.mac_address, ExternalMethod.ToInt(nodeUnit.unit_id));
                            nodeUnit.eUnitActionState = Const.eUnitActionState.DOWN;
                            if (nodeUnit.io_toggle_time > 0)
                            {
                                nodeUnit.dtSendTime = DateTime.Now;
                            }
                            this.NotifyItemChanged(nodeUnit.position);
                            RefreshListMotor(nodeUnit);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Redraws a motor card's stop button from the unit's countdown and, while time remains,
        /// schedules itself again through WaitProcess. The countdown uses the same purpose-based
        /// conversion as DisplayUnit485_Motor but without its one-day limit. When it is over, or
        /// the purpose matches none of the three, the buttons get fixed grey and red colours and
        /// the plain stop label. It returns false on every path.
        /// </summary>
        private bool RefreshListMotor(Models.NodeUnit pNodeUnit)
        {
            try
            {
                // A reload binds a new unit to the card: the countdown of the unit it replaced ends.
                if (pNodeUnit.deviceViewHolder.DataNodeUnit != pNodeUnit)
                {
                    return false;
                }

                // With ACTION_STOP_MIN, io_toggle_time 2 and a send 95 s ago, 120 - 95 leaves 25
                // seconds.
                TimeSpan t = DateTime.Now - pNodeUnit.dtSendTime;
                int total_seconds = 0;
                if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_100MS.ToString())
                {
                    total_seconds = (pNodeUnit.io_toggle_time / 10 - (int)t.TotalSeconds);
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_SEC.ToString())
                {
                    total_seconds = (pNodeUnit.io_toggle_time - (int)t.TotalSeconds);
                }
                else if (pNodeUnit.nodePurpose.codeValue == Const.eUnitRelayAction.ACTION_STOP_MIN.ToString())
                {
                    total_seconds = (pNodeUnit.io_toggle_time * 60 - (int)t.TotalSeconds);
                }

                // Writes straight to the holder's button instead of rebinding, so the rest of the
                // card stays as it is between ticks.
                if (pNodeUnit.eUnitActionState != Const.eUnitActionState.STOP && total_seconds > 0)
                {
                    pNodeUnit.deviceViewHolder.btnStop.Text = string.Format("{0}초후 {1}", total_seconds, "정지");
                    WaitProcess(100, pNodeUnit);
                }
                else
                {
                    // The end state uses fixed colours rather than the theme resources the bind
                    // uses, so the card looks different until it is bound again.
                    var vColorRed = Android.Graphics.Color.ParseColor("#FF0000");
                    var vColorGray = Android.Graphics.Color.ParseColor("#777777");
                    pNodeUnit.deviceViewHolder.btnUp.SetTextColor(vColorGray);
                    pNodeUnit.deviceViewHolder.btnDown.SetTextColor(vColorGray);
                    pNodeUnit.deviceViewHolder.btnStop.SetTextColor(vColorRed);
                    pNodeUnit.deviceViewHolder.btnStop.Text = string.Format("{0}", "정지");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        #region ---- Thread Call ----
        /// <summary>
        /// Starts a new thread unless one already waits for this unit. RefreshListMotor calls this
        /// again while the countdown stays positive, so a running motor card is redrawn about every
        /// 100 ms until it reaches STOP or zero.
        /// </summary>
        private void WaitProcess(int pWaitMiliseconds, Models.NodeUnit nodeUnit)
        {
            try
            {
                // One countdown per unit: a rebind of a card that is counting starts no second one.
                if (mMotorWaits.Add(nodeUnit) == false)
                {
                    return;
                }
                // The wait and the unit go to the thread as one object array, the single argument
                // that Thread.Start passes on.
                object data = new object[2] { pWaitMiliseconds, nodeUnit };
                mThread = new Thread(threadRefreshList);
                mThread.Start(data);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Worker body. It sleeps in 1 ms steps until the counter passes the wait, so a wait of 100
        /// means 101 steps of at least 1 ms each, and then hands the unit back to the UI thread. It
        /// touches no views itself; all view work happens in the posted callback.
        /// </summary>
        private void threadRefreshList(object args)
        {
            System.Array param = new object[2];
            param = (System.Array)args;
            int vWaitMiliSeconds = (int)param.GetValue(0);
            Models.NodeUnit nodeUnit = (Models.NodeUnit)(param.GetValue(1));
            int index = 0;
            try
            {
                while (true)
                {
                    try
                    {
                        index++;
                        if (index % 100 == 0)
                        {
                            Android.App.Application.SynchronizationContext.Post(_ =>
                            {
                            }, null);
                        }
                        // Counts passes, not elapsed time, so the real wait grows with how long
                        // each Sleep(1) actually takes.
                        if (index > vWaitMiliSeconds) break;
                    }
                    catch (ThreadAbortException tae)
                    {
                        Console.WriteLine(tae.StackTrace);
                        break;
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                    }
                    finally
                    {
                        // The sleep sits in finally so every pass waits, even one that logged an
                        // exception.
                        Thread.Sleep(1);
                    }
                }

                // The removal has to come before RefreshListMotor, because that call may call
                // WaitProcess for the next tick. If the unit were still in the set, WaitProcess
                // would return at once and the countdown would stop.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    mMotorWaits.Remove(nodeUnit);
                    RefreshListMotor(nodeUnit);
                }, null);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion ---- Thread Call ----

        #endregion Helper Method

    }
}
