/*
 * Fills each row of a schedule list with one NodeScheduleUnit485: its controller and unit names
 * plus a command spinner whose entries depend on the unit type, firmware version, relay address
 * and stored purpose. OnCreateViewHolder inflates the row. OnBindViewHolder fetches the unit's
 * command code group, filters it, rewrites entry descriptions, binds it to the spinner and
 * preselects the entry that matches the unit's stored register values. CboCommand_ItemSelected
 * then reacts to each selection by showing or hiding the two time panels and seeding the two time
 * fields. Binding links item and holder both ways: the spinner's Tag holds the item and
 * item.deviceViewHolder holds the holder, which is how the selection handler finds the row's
 * views. mMode decides whether the spinner can be changed.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using static PelteLin.Const;
using static PelteLin.ExternalMethod;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// ScheduleUnitDataAdapter2
    /// 스케쥴 유닛 데이터 리스트 (v2)
    /// </summary>
    public class ScheduleUnitDataAdapter2 : RecyclerView.Adapter
    {
        /// <summary>
        /// Backing list shared by reference with the caller that built the adapter. Rows index into
        /// it by position and ItemCount reads its Count, so the caller has to notify the adapter
        /// after adding or removing entries, or positions and counts drift apart.
        /// </summary>
        public List<NodeScheduleUnit485> mListUnitData;
        /// <summary>
        /// Screen mode string compared against eMode names at the end of each bind. ADD, UPDATE and
        /// COPY enable the command spinner. INFO, DELETE, the initial empty string and any other
        /// value disable it. A change only reaches rows bound afterwards.
        /// </summary>
        public string mMode = string.Empty;


        /// <summary>
        /// Owning screen. In the code here it is used only as the context passed to the log call
        /// when binding throws.
        /// </summary>
        private readonly ScheduleData2 myParent;


        /// <summary>
        /// Stores the given list reference itself, not a copy, so the caller's later edits to items
        /// show up the next time a row is bound.
        /// </summary>
        public ScheduleUnitDataAdapter2(List<NodeScheduleUnit485> items, ScheduleData2 pList)
        {
            mListUnitData = items;
            myParent = pList;
        }



        #region "함수-재정의"

        /// <summary>
        /// onCreateViewHolder
        /// view holder 생성 시
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates with attachToRoot false because RecyclerView attaches the returned view
            // itself. One holder is created per recycled view and reused for many positions, which
            // is why binding resets the handler, texts and enabled state every time.
            View itemUnitMng = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.sub_schedule_exe_unit, parent, false);
            ScheduleUnitDataAdapterViewHolder2 scheduleUnitDataAdapterViewHolder2 = new ScheduleUnitDataAdapterViewHolder2(itemUnitMng);

            return scheduleUnitDataAdapterViewHolder2;
        }


        /// <summary>
        /// onBindViewHolder
        /// 뷰 홀더에 데이터 바인딩
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            // The as-cast yields null for any other holder type. A later member access on
            // viewHolder then throws, and the catch below logs it.
            ScheduleUnitDataAdapterViewHolder2 viewHolder = holder as ScheduleUnitDataAdapterViewHolder2;

            // Any exception in binding is caught and logged, so a failure leaves the row partly
            // filled instead of crashing the list. Every step after the failing one is skipped,
            // including preselection and the enabled state.
            try
            {

                // Position comes from RecyclerView and must lie within mListUnitData. An
                // out-of-range index throws and is logged.
                NodeScheduleUnit485 item = mListUnitData[position];

                // Links the item to the holder now showing it. CboCommand_ItemSelected writes to
                // the panels and time fields through this reference, not through the spinner it
                // receives, so the handler depends on this bind having run.
                item.deviceViewHolder = viewHolder;

                // The spinner's Tag carries the item so the single shared selection handler can
                // recover which unit a selection belongs to.
                viewHolder.cboCommand.Tag = item;
                // A recycled holder already has the handler; removing it first keeps one.
                viewHolder.cboCommand.ItemSelected -= CboCommand_ItemSelected;
                viewHolder.cboCommand.ItemSelected += CboCommand_ItemSelected;

                // Records the bound position on the item. A later bind of the same item at another
                // position overwrites it.
                item.position = position;
                // Sequence text is cleared on every bind so a recycled row never shows a value
                // left from an earlier item.
                viewHolder.txtUnitSeq.Text = string.Empty;
                viewHolder.txtCtrlName.SetTextColor(Color.ParseColor("#7aa0e9"));
                viewHolder.txtCtrlName.Text = item.ControllerName.ToString();
                viewHolder.txtUnitName.Text = item.unitName.ToString();
                // The unit name view also carries the item in its Tag, so code holding that view
                // can reach the same unit.
                viewHolder.txtUnitName.Tag = item;


                List<NodeCode> listNodeCommon = new List<NodeCode>();

                // Fetches the unit's command entries from the COMMAND_SC group for its type key.
                // The type-specific switch below narrows, relabels or extends this list, and every
                // later step reads it.
                listNodeCommon = FuncDictionary.InfoCodeGroupList(eCodeType.CTRL_485_TYPE, item.unitTypeKey, eCodeTypeGroup.COMMAND_SC, true);

                // Narrows the command list per unit type and firmware version. Entries whose
                // subKey is empty pass every filter. Unit types without a case here keep the whole
                // list as fetched.
                switch (item.eUnitType)
                {

                    // SYVEDOR keeps every command the code group returns.
                    case eUnitType.SYVEDOR:

                        break;

                    case eUnitType.RELAY_CONTROL:
                        // RELAY_CONTROL is limited to plain ON and OFF and the two momentary
                        // BUTTON commands, plus entries with an empty subKey.
                        listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString()
                                                                                || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString()).ToList();

                        // When the stored purpose is BUTTON_ON or BUTTON_OFF, the list shrinks to
                        // the empty-subKey entries plus the entry matching that purpose. The last
                        // remaining entry is then relabeled as the generic ACTION option.
                        if (item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON.ToString() || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF.ToString())
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == item.nodeCodePurpose.codeValue).ToList();
                            // Relabels the last entry left by the filter. That is the purpose
                            // match only if it comes after every empty-subKey entry in the fetched
                            // order; with no match it is the last empty-subKey entry. An empty
                            // list makes Count - 1 equal -1, which throws and is logged.
                            listNodeCommon[listNodeCommon.Count - 1].subKey = eCodeTypeSubKey.ACTION.ToString();
                            // 동작 is the label shown for the ACTION option. The selection handler
                            // keys on the subKey, not on this text.
                            listNodeCommon[listNodeCommon.Count - 1].Description = "동작";
                        }
                        break;

                    // RM_30L choices grow with firmware. Below 1.01 it gets the basic set plus
                    // ACTION_KEEP. From 1.01 up to but not including 1.06 it adds the second and
                    // minute button and keep variants. Exactly 1.06 adds SETTING_ACTION, the
                    // 10-second variants and the two-unit keep combinations.
                    case eUnitType.RM_30L:

                        // Worked cases: version 1.00 takes this branch, 1.05 the second, and 1.06
                        // the third. A version above 1.06 matches none of the three, so it keeps
                        // the full fetched list.
                        if (item.unitVersion_f < 1.01)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString()
                                                                                    || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString()
                                                                                    || n.subKey == eUnitRelayAction.ACTION_KEEP.ToString()).ToList();
                        }
                        else if (item.unitVersion_f < 1.06)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.ACTION_KEEP.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN.ToString()).ToList();
                        }
                        else if (item.unitVersion_f <= 1.06)
                        {
                            // Because the previous branch already took everything below 1.06, this
                            // test is effectively equality with 1.06.
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString() || n.subKey == eUnitRelayAction.SETTING_ACTION.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_MIN.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_10SEC.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_MIN.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_10SEC.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.ACTION_KEEP.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString()).ToList();
                        }


                        // For any timed button or keep purpose, RM_30L adds a copy of the matching
                        // entry as the ACTION option rather than shrinking the list. The row
                        // therefore still offers every other command it was filtered to.
                        if (item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_10SEC.ToString()

                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_10SEC.ToString()

                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString()

                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString()

                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString()

                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString())

                        {
                            // DeepCopy lets the original entry keep its own subKey and description
                            // while the inserted copy carries ACTION. If the version filter
                            // removed the purpose's entry, Find returns null and nothing is
                            // inserted.
                            NodeCode itemSelectedPurpose = listNodeCommon.Find(n => n.subKey == item.nodeCodePurpose.codeValue)?.DeepCopy();
                            if (itemSelectedPurpose != null)
                            {
                            itemSelectedPurpose.subKey = eCodeTypeSubKey.ACTION.ToString();
                            itemSelectedPurpose.Description = "동작";

                            // Insert at index 1 puts the ACTION copy right after the first entry.
                            // The list holds at least the found entry here, so index 1 is never
                            // past the end.
                            listNodeCommon.Insert(1, itemSelectedPurpose);
                            }
                        }



                        break;

                    // MC_220 uses the same three tiers at lower versions. Below 1 it gets the
                    // basic set, from 1 up to but not including 1.04 the second and minute set,
                    // and exactly 1.04 the full timed set. For example 1.03 takes the middle
                    // branch and 1.05 keeps the whole list unfiltered.
                    case eUnitType.MC_220:

                        if (item.unitVersion_f < 1)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString()
                                                                                    || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString()).ToList();
                        }
                        else if (item.unitVersion_f < 1.04)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                                                                        || n.subKey == eUnitRelayAction.ACTION_KEEP.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN.ToString()).ToList();
                        }
                        else if (item.unitVersion_f <= 1.04)
                        {

                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString() || n.subKey == eUnitRelayAction.SETTING_ACTION.ToString()
                                                                                                                    || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_MIN.ToString() || n.subKey == eUnitRelayAction.BUTTON_ON_10SEC.ToString()
                                                                                                                    || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_MIN.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF_10SEC.ToString()
                                                                                                                    || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString()
                                                                                                                    || n.subKey == eUnitRelayAction.ACTION_KEEP.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString()
                                                                                                                    || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString()
                                                                                                                    || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString() || n.subKey == eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString()).ToList();

                        }


                        // For MC_220, the same timed purposes as RM_30L are checked, but the list
                        // is narrowed instead of extended.
                        if (item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString())
                        {

                            // Like RELAY_CONTROL, only empty-subKey entries and the purpose match
                            // remain. The following lines relabel whichever entry ends up last,
                            // under the same ordering and empty-list rules.
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == item.nodeCodePurpose.codeValue).ToList();
                            listNodeCommon[listNodeCommon.Count - 1].subKey = eCodeTypeSubKey.ACTION.ToString();
                            listNodeCommon[listNodeCommon.Count - 1].Description = "동작";
                        }


                        break;


                    case eUnitType.RM_5C2:
                        // RM_5C2 below firmware 0.09 gets only the basic relay set. Later versions
                        // keep every command before the relay filter that follows.
                        if (item.unitVersion_f < 0.09)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitRelayAction.ON.ToString() || n.subKey == eUnitRelayAction.OFF.ToString()
                                                                                   || n.subKey == eUnitRelayAction.BUTTON_ON.ToString() || n.subKey == eUnitRelayAction.BUTTON_OFF.ToString()).ToList();
                        }

                        // StartAddressHi picks which relay's commands to show. 1 keeps entries
                        // whose subKeyAction is RELAY1, 2 keeps RELAY2, and any other value keeps
                        // entries with an empty subKeyAction. Empty-subKey entries survive every
                        // branch, and this filter applies on top of the version filter.
                        if (item.StartAddressHi == 1)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == string.Empty || n.subKeyAction == "RELAY1").ToList();
                        }
                        else if (item.StartAddressHi == 2)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == string.Empty || n.subKeyAction == "RELAY2").ToList();
                        }
                        else
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == string.Empty || n.subKeyAction == "").ToList();
                        }



                        // Only button purposes trigger the ACTION relabel for RM_5C2. Keep
                        // purposes stay ordinary entries.
                        if (item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_ON_10SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_SEC.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                            || item.nodeCodePurpose.codeValue == eUnitRelayAction.BUTTON_OFF_10SEC.ToString())
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == item.nodeCodePurpose.codeValue).ToList();
                            listNodeCommon[listNodeCommon.Count - 1].subKey = eCodeTypeSubKey.ACTION.ToString();
                            listNodeCommon[listNodeCommon.Count - 1].Description = "동작";
                        }
                        break;

                    // MT_5DC below 0.07 and MT_5AC below 0.08 are limited to STOP, UP, DOWN and
                    // the two 0.1-second stop-after variants. Newer firmware keeps the full motor
                    // list.
                    case eUnitType.MT_5DC:
                        if (item.unitVersion_f < 0.07)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitMotorAction.STOP.ToString() || n.subKey == eUnitMotorAction.UP.ToString() || n.subKey == eUnitMotorAction.DOWN.ToString()
                                                                                    || n.subKey == eUnitMotorAction.UP_STOP.ToString() || n.subKey == eUnitMotorAction.DOWN_STOP.ToString()).ToList();
                        }
                        break;

                    case eUnitType.MT_5AC:
                        if (item.unitVersion_f < 0.08)
                        {
                            listNodeCommon = listNodeCommon.Where(n => n.subKey == "" || n.subKey == eUnitMotorAction.STOP.ToString() || n.subKey == eUnitMotorAction.UP.ToString() || n.subKey == eUnitMotorAction.DOWN.ToString()
                                                                                    || n.subKey == eUnitMotorAction.UP_STOP.ToString() || n.subKey == eUnitMotorAction.DOWN_STOP.ToString()).ToList();
                        }
                        break;
                }

                // Rewrites each entry's Description from the unit's own state names. When
                // nodeStateDescription.groupKey equals the ACTION group name, fixed On, Off, UP or
                // DOWN wording is used; otherwise stateOnDesc and stateOFFDesc are used. Entries
                // with an empty subKey keep their fetched text.
                foreach (NodeCode node in listNodeCommon)
                {
                    if (node.subKey != string.Empty)
                    {
                        // The subKey string is parsed into eCodeTypeSubKey. Cases that only break
                        // leave the fetched description unchanged.
                        switch (ExternalMethod.ParseEnum<eCodeTypeSubKey>(node.subKey))
                        {
                            case eCodeTypeSubKey.ON:
                                // Example: with a non-ACTION group and stateOnDesc Open, the ON
                                // entry reads Open. In the ACTION group it reads ON.
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = "ON"; }
                                else { node.Description = item.stateOnDesc; }
                                break;

                            case eCodeTypeSubKey.OFF:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = "OFF"; }
                                else { node.Description = item.stateOFFDesc; }
                                break;

                            case eCodeTypeSubKey.SETTING_ACTION:

                                break;

                            case eCodeTypeSubKey.BUTTON:
                                // codeValue3 is used as a format template: {0} takes unitWaitTime
                                // and {1} the purpose's codeValue4. The result replaces the
                                // template on this entry. A template with malformed placeholders
                                // throws FormatException, which is logged.
                                node.codeValue3 = string.Format(node.codeValue3, item.unitWaitTime, item.nodeCodePurpose.codeValue4);
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = item.stateOnDesc; }
                                else { node.Description = "동작"; }
                                break;

                            case eCodeTypeSubKey.BUTTON_OFF:
                                // Example: with stateOnDesc Open and stateOFFDesc Closed,
                                // BUTTON_OFF reads 복귀(0.1초) Open->Closed, meaning a return from
                                // the on state to the off state timed in 0.1-second units.
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(0.1초) {0}->{1}", "On", "Off"); }
                                else { node.Description = string.Format("복귀(0.1초) {0}->{1}", item.stateOnDesc, item.stateOFFDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_ON:
                                // BUTTON_ON reverses the arrow. In the ACTION group it reads
                                // 복귀(0.1초) Off->On.
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(0.1초) {0}->{1}", "Off", "On"); }
                                else { node.Description = string.Format("복귀(0.1초) {0}->{1}", item.stateOFFDesc, item.stateOnDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_SEC:

                                break;

                            case eCodeTypeSubKey.BUTTON_MIN:

                                break;

                            case eCodeTypeSubKey.BUTTON_ON_SEC:
                                // The _SEC, _MIN and _10SEC button variants keep the arrow order
                                // of their base command. Only the unit in parentheses changes to
                                // 초, 분 or 10초.
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(초) {0}->{1}", "Off", "On"); }
                                else { node.Description = string.Format("복귀(초) {0}->{1}", item.stateOFFDesc, item.stateOnDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_ON_MIN:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(분) {0}->{1}", "Off", "On"); }
                                else { node.Description = string.Format("복귀(분) {0}->{1}", item.stateOFFDesc, item.stateOnDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_ON_10SEC:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(10초) {0}->{1}", "Off", "On"); }
                                else { node.Description = string.Format("복귀(10초) {0}->{1}", item.stateOFFDesc, item.stateOnDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_OFF_SEC:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(초) {0}->{1}", "On", "Off"); }
                                else { node.Description = string.Format("복귀(초) {0}->{1}", item.stateOnDesc, item.stateOFFDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_OFF_MIN:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(분) {0}->{1}", "On", "Off"); }
                                else { node.Description = string.Format("복귀(분) {0}->{1}", item.stateOnDesc, item.stateOFFDesc); }
                                break;

                            case eCodeTypeSubKey.BUTTON_OFF_10SEC:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("복귀(10초) {0}->{1}", "On", "Off"); }
                                else { node.Description = string.Format("복귀(10초) {0}->{1}", item.stateOnDesc, item.stateOFFDesc); }
                                break;

                            case eCodeTypeSubKey.ACTION:
                                break;

                            case eCodeTypeSubKey.ACTION_KEEP:
                                // Keep descriptions are rewritten only for the ACTION group; other
                                // groups keep the fetched text. For example ACTION_KEEP reads
                                // 반복(초)On (초)Off, meaning repeat with an on time and an off time,
                                // both in seconds. Six keep variants are rewritten here: these
                                // four, SEC_MIN and MIN_SEC. The other keep combinations keep
                                // their fetched text.
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("반복(초){0} (초){1}", "On", "Off"); }
                                break;

                            case eCodeTypeSubKey.ACTION_KEEP_100MS:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("반복(0.1초){0} (0.1초){1}", "On", "Off"); }
                                break;

                            case eCodeTypeSubKey.ACTION_KEEP_MIN:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("반복(분){0} (분){1}", "On", "Off"); }
                                break;

                            case eCodeTypeSubKey.ACTION_KEEP_10SEC:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("반복(10초){0} (10초){1}", "On", "Off"); }
                                break;

                            case eCodeTypeSubKey.ACTION_KEEP_SEC_MIN:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("반복(초){0} (분){1}", "On", "Off"); }
                                break;

                            case eCodeTypeSubKey.REQUEST:
                                break;

                            case eCodeTypeSubKey.VERSION:
                                break;

                            case eCodeTypeSubKey.ADDR_CHANGE:
                                break;

                            case eCodeTypeSubKey.FIND:
                                break;

                            case eCodeTypeSubKey.OPEN:
                                break;

                            case eCodeTypeSubKey.OPEN_MODE:
                                break;

                            case eCodeTypeSubKey.CLOSE_MODE:
                                break;

                            case eCodeTypeSubKey.NORMAL_MODE:
                                break;

                            case eCodeTypeSubKey.CCTV:
                                break;

                            case eCodeTypeSubKey.LEFT:
                                break;

                            case eCodeTypeSubKey.RIGHT:
                                break;

                            case eCodeTypeSubKey.UP:
                                // Outside the ACTION group, UP takes the on-state name and DOWN
                                // the off-state name.
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = "UP"; }
                                else { node.Description = item.stateOnDesc; }
                                break;

                            case eCodeTypeSubKey.DOWN:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = "DOWN"; }
                                else { node.Description = item.stateOFFDesc; }
                                break;

                            case eCodeTypeSubKey.STOP:
                                // STOP gets the fixed label 정지 whatever the group.
                                node.Description = "정지";
                                break;

                            case eCodeTypeSubKey.ACTION_KEEP_MIN_SEC:
                                if (item.nodeStateDescription.groupKey == eUnitTypeGroup.ACTION.ToString()) { node.Description = string.Format("반복(분){0} (초){1}", "On", "Off"); }
                                break;

                            case eCodeTypeSubKey.UP_STOP:
                                // The stop-after variants always use the state names, with no
                                // ACTION-group check. For example stateOnDesc Up gives Up(0.1초) 이후
                                // 정지, meaning move up, then stop after the time in 0.1-second
                                // units.
                                node.Description = string.Format("{0}(0.1초) 이후 정지", item.stateOnDesc);
                                break;

                            case eCodeTypeSubKey.UP_STOP_S:
                                node.Description = string.Format("{0}(초) 이후 정지", item.stateOnDesc);
                                break;

                            case eCodeTypeSubKey.UP_STOP_M:
                                node.Description = string.Format("{0}(분) 이후 정지", item.stateOnDesc);
                                break;

                            case eCodeTypeSubKey.DOWN_STOP:
                                node.Description = string.Format("{0}(0.1초) 이후 정지", item.stateOFFDesc);
                                break;

                            case eCodeTypeSubKey.DOWN_STOP_S:
                                node.Description = string.Format("{0}(초) 이후 정지", item.stateOFFDesc);
                                break;

                            case eCodeTypeSubKey.DOWN_STOP_M:
                                node.Description = string.Format("{0}(분) 이후 정지", item.stateOFFDesc);
                                break;

                        }
                    }
                }

                // Hands the final list to the spinner helper by ref, so if the helper replaces the
                // list, the lookups below search the replacement. It runs before the default
                // lookup and SpinnerSelected, which both pick from this same list.
                FuncControl.SpinnerCodeRef(ref listNodeCommon, ref viewHolder.cboCommand, viewHolder.mItemView.Context, true, "", eAlignH.Left);



                // Starts as an empty NodeCode. SpinnerSelected receives this for unit types with
                // no case below and for register addresses with no case. A Find that finds no
                // match replaces it with null.
                NodeCode nodeDefaultPurpose = new NodeCode();

                // Chooses which stored values identify the preselected entry. Entries always match
                // codeValue against unitFunc and, in most cases, codeValue2 against unitRegAddr. A
                // third field depends on how each register address stores its value. The same step
                // fills the time fields from the item.
                switch (item.eUnitType)
                {
                    case eUnitType.MOTOR_CONTROL:
                    case eUnitType.MOTOR_MTC485_DC:
                    case eUnitType.MOTOR_MTC485_AC:
                    case eUnitType.MT_5AC:
                    case eUnitType.MT_5DC:
                        // The motor register address picks the rule. An address with no case
                        // leaves the empty default and the time fields untouched.
                        switch (ExternalMethod.ParseEnum<eValdanorMotorRegAddr>(item.unitRegAddr))
                        {
                            case eValdanorMotorRegAddr.MOTOR:
                                // A plain motor command matches codeValue4 against unitRegVal and
                                // clears both time fields.
                                nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue4 == item.unitRegVal.ToString());

                                viewHolder.edtRelayActionTime.Text = "";
                                viewHolder.edtRelayActionTime2.Text = "";
                                break;



                            case eValdanorMotorRegAddr.MOTOR_ACTION_KEEP:
                            case eValdanorMotorRegAddr.MOTOR_ACTION_KEEP_100MS:
                            case eValdanorMotorRegAddr.MOTOR_ACTION_KEEP_MIN:
                            case eValdanorMotorRegAddr.MOTOR_ACTION_KEEP_10SEC:

                                // Keep commands match codeValue4 against RegMethodValue instead.
                                // The first field shows RegKeepValue and the second is cleared.
                                nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue4 == item.RegMethodValue.ToString());

                                viewHolder.edtRelayActionTime.Text = item.RegKeepValue.ToString();
                                viewHolder.edtRelayActionTime2.Text = "";

                                break;

                        }

                        break;


                    case eUnitType.RM_5C2:

                            // With an empty unitRegVal, the default is the first entry whose
                            // codeValue3 is empty, and the time fields are left untouched.
                            if (item.unitRegVal == string.Empty)
                            {
                                nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue3 == string.Empty);
                            }
                            else
                            {
                                // Toggle addresses clear both time fields, while button addresses
                                // show RegKeepValue in the first. Both match codeValue4 against
                                // RegMethodValue. Any other address leaves the empty default.
                                switch (ExternalMethod.ParseEnum<eValdanorRM5C2RegAddr>(item.unitRegAddr))
                                {
                                    case eValdanorRM5C2RegAddr.TOGGLE:
                                    case eValdanorRM5C2RegAddr.TOGGLE_RELAY1:
                                    case eValdanorRM5C2RegAddr.TOGGLE_RELAY2:

                                        nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue4 == item.RegMethodValue.ToString());

                                        viewHolder.edtRelayActionTime.Text = "";
                                        viewHolder.edtRelayActionTime2.Text = "";

                                        break;

                                    case eValdanorRM5C2RegAddr.BUTTON:
                                    case eValdanorRM5C2RegAddr.BUTTON_100MS_RELAY1:
                                    case eValdanorRM5C2RegAddr.BUTTON_SEC_RELAY1:
                                    case eValdanorRM5C2RegAddr.BUTTON_MIN_RELAY1:
                                    case eValdanorRM5C2RegAddr.BUTTON_100MS_RELAY2:
                                    case eValdanorRM5C2RegAddr.BUTTON_SEC_RELAY2:
                                    case eValdanorRM5C2RegAddr.BUTTON_MIN_RELAY2:

                                        nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue4 == item.RegMethodValue.ToString());

                                        viewHolder.edtRelayActionTime.Text = item.RegKeepValue.ToString();
                                        viewHolder.edtRelayActionTime2.Text = "";

                                        break;
                                }
                            }


                        break;


                    case eUnitType.WANGJO_RELAY8:

                        // Same empty-unitRegVal rule as RM_5C2.
                        if (item.unitRegVal == string.Empty)
                        {
                            nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue3 == string.Empty);
                        }
                        else
                        {
                            // WANGJO_RELAY8 and SYVEDOR match on codeValue3 against unitRegVal. They
                            // never touch the time fields, so those fields keep whatever text the
                            // recycled holder last showed until a selection event resets them.
                            nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue3 == item.unitRegVal.ToString());

                        }

                        break;

                    case eUnitType.SYVEDOR:

                        // SYVEDOR uses the same two lookups as WANGJO_RELAY8.
                        if (item.unitRegVal == string.Empty)
                        {
                            nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue3 == string.Empty);
                        }
                        else
                        {
                            nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue3 == item.unitRegVal.ToString());

                        }

                        break;

                    case eUnitType.RELAY_CONTROL:
                    case eUnitType.RM_30L:
                    case eUnitType.MC_220:
                    case eUnitType.PC_CONTROL:
                        // Relay-family types share one rule set keyed by eValdanorRelayRegAddr.
                        // PC_CONTROL is included here although the filtering switch has no case
                        // for it, so it is matched against the unfiltered list.
                        if (item.unitRegVal == string.Empty)
                        {
                            nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue3 == string.Empty);
                        }
                        else
                        {
                            switch (ExternalMethod.ParseEnum<eValdanorRelayRegAddr>(item.unitRegAddr))
                            {
                                case eValdanorRelayRegAddr.TOGGLE:

                                    // TOGGLE matches codeValue3 against unitRegVal, unlike the
                                    // button and keep cases, and clears both time fields.
                                    nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue3 == item.unitRegVal.ToString());

                                    viewHolder.edtRelayActionTime.Text = "";
                                    viewHolder.edtRelayActionTime2.Text = "";

                                    break;

                                case eValdanorRelayRegAddr.BUTTON_100MS:
                                case eValdanorRelayRegAddr.BUTTON_SEC:
                                case eValdanorRelayRegAddr.BUTTON_MIN:
                                case eValdanorRelayRegAddr.BUTTON_10SEC:
                                    // Button addresses match codeValue4 against RegMethodValue and
                                    // put RegKeepValue in the first field, clearing the second.
                                    nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString() && n.codeValue4 == item.RegMethodValue.ToString());

                                    viewHolder.edtRelayActionTime.Text = item.RegKeepValue.ToString();
                                    viewHolder.edtRelayActionTime2.Text = "";

                                    break;

                                case eValdanorRelayRegAddr.ACTION_KEEP_SEC:
                                case eValdanorRelayRegAddr.ACTION_KEEP_100MS:
                                case eValdanorRelayRegAddr.ACTION_KEEP_MIN:
                                case eValdanorRelayRegAddr.ACTION_KEEP_10SEC:

                                case eValdanorRelayRegAddr.ACTION_KEEP_SEC_100MS:
                                case eValdanorRelayRegAddr.ACTION_KEEP_SEC_MIN:
                                case eValdanorRelayRegAddr.ACTION_KEEP_SEC_10SEC:

                                case eValdanorRelayRegAddr.ACTION_KEEP_100MS_SEC:
                                case eValdanorRelayRegAddr.ACTION_KEEP_100MS_MIN:
                                case eValdanorRelayRegAddr.ACTION_KEEP_100MS_10SEC:

                                case eValdanorRelayRegAddr.ACTION_KEEP_MIN_SEC:
                                case eValdanorRelayRegAddr.ACTION_KEEP_MIN_100MS:
                                case eValdanorRelayRegAddr.ACTION_KEEP_MIN_10SEC:

                                case eValdanorRelayRegAddr.ACTION_KEEP_10SEC_SEC:
                                case eValdanorRelayRegAddr.ACTION_KEEP_10SEC_100MS:
                                case eValdanorRelayRegAddr.ACTION_KEEP_10SEC_MIN:
                                    // Keep addresses match on unitFunc and unitRegAddr alone, so
                                    // the first entry with that pair is chosen. For example
                                    // RegOnKeepValue 5 and RegOffKeepValue 3 show 5 and 3 in the
                                    // two fields.
                                    nodeDefaultPurpose = listNodeCommon.Find(n => n.codeValue == item.unitFunc.ToString() && n.codeValue2 == item.unitRegAddr.ToString());

                                    viewHolder.edtRelayActionTime.Text = item.RegOnKeepValue.ToString();
                                    viewHolder.edtRelayActionTime2.Text = item.RegOffKeepValue.ToString();
                                    break;

                            }

                        }

                        break;

                }

                // Selects the chosen entry in the spinner. nodeDefaultPurpose may be the empty
                // default or null at this point.
                FuncControl.SpinnerSelected(nodeDefaultPurpose, ref viewHolder.cboCommand);

                // Enabled state is set on every bind because a recycled spinner keeps the value
                // from its previous row.
                if (mMode == eMode.ADD.ToString() || mMode == eMode.UPDATE.ToString() || mMode == eMode.COPY.ToString())
                {
                    viewHolder.cboCommand.Enabled = true;
                }
                else if (mMode == eMode.INFO.ToString() || mMode == eMode.DELETE.ToString())
                {
                    viewHolder.cboCommand.Enabled = false;
                }
                else
                {
                    viewHolder.cboCommand.Enabled = false;
                }


            }
            catch (Exception ex)
            {
                // Logs with the owning screen. The row keeps whatever had been set before the
                // failure.
                FuncLog.LogWrite(ex, myParent);
            }

        }

        /// <summary>
        /// Shared by every spinner this adapter binds. It reads the unit from the spinner's Tag and
        /// the row views from item.deviceViewHolder. It then shows or hides the two time panels and
        /// seeds the two time fields from the selected entry's subKey.
        /// </summary>
        private void CboCommand_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The casts assume a bound spinner with a NodeScheduleUnit485 Tag and NodeCode
                // adapter items. Any mismatch throws InvalidCastException, which is logged.
                Spinner spinner = (Spinner)sender;

                NodeScheduleUnit485 item = (NodeScheduleUnit485)spinner.Tag;

                NodeCode nodeCode = (NodeCode)spinner.Adapter.GetItem(e.Position);

                switch (ExternalMethod.ParseEnum<eCodeTypeSubKey>(nodeCode.subKey))
                {
                    // The ACTION option hides both panels and fills the time fields from the
                    // unit's stored values rather than fixed defaults.
                    case eCodeTypeSubKey.ACTION:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Gone;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Gone;

                        switch (item.eUnitType)
                        {
                            case eUnitType.MC_220:
                            case eUnitType.RELAY_CONTROL:
                            case eUnitType.RM_30L:
                                // Relay types show unitWaitTime first and unitCorrection second,
                                // unless the entry's register address is a button address.
                                item.deviceViewHolder.edtRelayActionTime.Text = item.unitWaitTime.ToString();
                                item.deviceViewHolder.edtRelayActionTime2.Text = item.unitCorrection.ToString();

                                // codeValue2 is converted to an integer and then to a relay
                                // register address. For button addresses the second field shows
                                // the entry's codeValue4 instead of unitCorrection.
                                switch (ExternalMethod.ParseEnum<eValdanorRelayRegAddr>(ExternalMethod.ToInt(nodeCode.codeValue2)))
                                {
                                    case eValdanorRelayRegAddr.BUTTON_100MS:
                                    case eValdanorRelayRegAddr.BUTTON_SEC:
                                    case eValdanorRelayRegAddr.BUTTON_MIN:
                                    case eValdanorRelayRegAddr.BUTTON_10SEC:
                                        item.deviceViewHolder.edtRelayActionTime2.Text = nodeCode.codeValue4.ToString();
                                        break;
                                }

                                break;

                            case eUnitType.MT_5AC:
                            case eUnitType.MT_5DC:
                            case eUnitType.MOTOR_CONTROL:
                            case eUnitType.MOTOR_MTC485_DC:
                            case eUnitType.MOTOR_MTC485_AC:
                                // Motor types and RM_5C2 take the second value from the selected
                                // entry's codeValue4. Other unit types leave both fields as they
                                // were.
                                item.deviceViewHolder.edtRelayActionTime.Text = item.unitWaitTime.ToString();
                                item.deviceViewHolder.edtRelayActionTime2.Text = nodeCode.codeValue4.ToString();

                                break;


                            case eUnitType.RM_5C2:
                                item.deviceViewHolder.edtRelayActionTime.Text = item.unitWaitTime.ToString();
                                item.deviceViewHolder.edtRelayActionTime2.Text = nodeCode.codeValue4.ToString();
                                break;

                        }

                        break;

                    // BUTTON shows only the first panel. A first time that is empty or 0 becomes
                    // 5, while any other value such as 12 is kept. The second time is always
                    // forced to 0.
                    case eCodeTypeSubKey.BUTTON:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Visible;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Gone;

                        if (item.deviceViewHolder.edtRelayActionTime.Text == string.Empty || item.deviceViewHolder.edtRelayActionTime.Text == "0")
                        {
                            item.deviceViewHolder.edtRelayActionTime.Text = "5";
                        }
                        item.deviceViewHolder.edtRelayActionTime2.Text = "0";
                        break;

                    // Plain on/off and motor direction commands hide both panels and zero both
                    // fields.
                    case eCodeTypeSubKey.ON:
                    case eCodeTypeSubKey.OFF:
                    case eCodeTypeSubKey.STOP:
                    case eCodeTypeSubKey.DOWN:
                    case eCodeTypeSubKey.UP:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Gone;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Gone;
                        item.deviceViewHolder.edtRelayActionTime.Text = "0";
                        item.deviceViewHolder.edtRelayActionTime2.Text = "0";
                        break;

                    // Keep combinations show both panels. Each time gets its own default, 5 for
                    // the first and 3 for the second, but only when it is empty or exactly 0. For
                    // example fields 0 and 8 become 5 and 8.
                    case eCodeTypeSubKey.ACTION_KEEP:
                    case eCodeTypeSubKey.ACTION_KEEP_100MS:
                    case eCodeTypeSubKey.ACTION_KEEP_MIN:
                    case eCodeTypeSubKey.ACTION_KEEP_10SEC:

                    case eCodeTypeSubKey.ACTION_KEEP_SEC_100MS:
                    case eCodeTypeSubKey.ACTION_KEEP_SEC_MIN:
                    case eCodeTypeSubKey.ACTION_KEEP_SEC_10SEC:

                    case eCodeTypeSubKey.ACTION_KEEP_100MS_SEC:
                    case eCodeTypeSubKey.ACTION_KEEP_100MS_MIN:
                    case eCodeTypeSubKey.ACTION_KEEP_100MS_10SEC:

                    case eCodeTypeSubKey.ACTION_KEEP_MIN_SEC:
                    case eCodeTypeSubKey.ACTION_KEEP_MIN_100MS:
                    case eCodeTypeSubKey.ACTION_KEEP_MIN_10SEC:

                    case eCodeTypeSubKey.ACTION_KEEP_10SEC_SEC:
                    case eCodeTypeSubKey.ACTION_KEEP_10SEC_100MS:
                    case eCodeTypeSubKey.ACTION_KEEP_10SEC_MIN:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Visible;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Visible;

                        if (item.deviceViewHolder.edtRelayActionTime.Text == string.Empty || item.deviceViewHolder.edtRelayActionTime.Text == "0")
                        {
                            item.deviceViewHolder.edtRelayActionTime.Text = "5";
                        }
                        if (item.deviceViewHolder.edtRelayActionTime2.Text == string.Empty || item.deviceViewHolder.edtRelayActionTime2.Text == "0")
                        {
                            item.deviceViewHolder.edtRelayActionTime2.Text = "3";
                        }
                        break;

                    // Timed button commands use one panel, the same default of 5 and a forced
                    // second time of 0, matching the BUTTON case.
                    case eCodeTypeSubKey.BUTTON_OFF:
                    case eCodeTypeSubKey.BUTTON_ON:
                    case eCodeTypeSubKey.BUTTON_ON_SEC:
                    case eCodeTypeSubKey.BUTTON_ON_MIN:
                    case eCodeTypeSubKey.BUTTON_ON_10SEC:
                    case eCodeTypeSubKey.BUTTON_OFF_SEC:
                    case eCodeTypeSubKey.BUTTON_OFF_MIN:
                    case eCodeTypeSubKey.BUTTON_OFF_10SEC:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Visible;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Gone;

                        if (item.deviceViewHolder.edtRelayActionTime.Text == string.Empty || item.deviceViewHolder.edtRelayActionTime.Text == "0")
                        {
                            item.deviceViewHolder.edtRelayActionTime.Text = "5";
                        }

                        item.deviceViewHolder.edtRelayActionTime2.Text = "0";
                        break;

                    // Stop-after commands use the same one-panel layout and defaults as the button
                    // commands.
                    case eCodeTypeSubKey.DOWN_STOP:
                    case eCodeTypeSubKey.UP_STOP:
                    case eCodeTypeSubKey.DOWN_STOP_S:
                    case eCodeTypeSubKey.UP_STOP_S:
                    case eCodeTypeSubKey.DOWN_STOP_M:
                    case eCodeTypeSubKey.UP_STOP_M:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Visible;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Gone;

                        if (item.deviceViewHolder.edtRelayActionTime.Text == string.Empty || item.deviceViewHolder.edtRelayActionTime.Text == "0")
                        {
                            item.deviceViewHolder.edtRelayActionTime.Text = "5";
                        }

                        item.deviceViewHolder.edtRelayActionTime2.Text = "0";
                        break;


                    // This also covers subKeys that have no case here, such as
                    // SETTING_ACTION and the UP_STOP/DOWN_STOP variants not
                    // listed. Those hide both panels and zero the fields.
                    default:
                        item.deviceViewHolder.layMore.Visibility = ViewStates.Gone;
                        item.deviceViewHolder.layMore2.Visibility = ViewStates.Gone;
                        item.deviceViewHolder.edtRelayActionTime.Text = "0";
                        item.deviceViewHolder.edtRelayActionTime2.Text = "0";

                        break;

                }
            }
            catch (Exception ex)
            {
                // Logged without the owning screen, unlike the bind path.
                FuncLog.LogWrite(ex);

            }
        }
        #endregion



        /// <summary>
        /// ItemCount
        /// 리스트 개수
        /// </summary>
        public override int ItemCount => mListUnitData.Count;

    }
}
