/*
 * Builds the list of unit actions shown in the action picker of the auto-mode editor. Each unit in
 * mListNodeGroupUnit becomes a NodeAutoModeUnit whose selectable states depend on its unit type,
 * firmware version and start address. For each type, the code takes a master action code list from
 * FuncDictionary, keeps only the keys that unit supports, and turns each remaining code into a
 * state entry whose text is formatted from the unit's on and off descriptions. Unsupported types
 * are dropped, every kept row gets a NONE state, and the rows are sorted and bound to a
 * RecyclerView through AutoModeAdd2ActionAdapter. Saved ACTION settings, or failing those the
 * single mNodeAutoModeUnit, are then written onto the matching row so the editor opens with the
 * earlier choice preselected.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using System;
using System.Collections.Generic;
using System.Linq;
using static PelteLin.Const;

namespace PelteLin.SubActivity.Mode
{

    public partial class AutoAdd2 : Android.App.Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Rebuilds mListNodeUnitAction from mListNodeGroupUnit, installs a new action adapter on
        /// recyclerViewAction, then copies any saved action selection onto the matching row. It
        /// reads the shared fields mListNodeGroupUnit, mlstAutoModeUnit, mNodeAutoModeUnit and
        /// mMode, so these must be set before the call. It returns nothing and reports failure only
        /// through the log.
        /// </summary>
        void getUnitActionList(bool pConditionExclude = false)
        {
            try
            {
                // Cleared first so that a repeated call rebuilds the rows instead of appending a
                // second copy of every unit.
                mListNodeUnitAction.Clear();

                foreach (NodeUnit item in mListNodeGroupUnit)
                {
                    // Every row starts as a Relay action with no condition type. The switch below
                    // overrides eActionType and the state list for the unit types that need it.
                    // Passing item as the last argument keeps the source unit attached to the row.
                    NodeAutoModeUnit mNodeAutoModeUnitAdd = new NodeAutoModeUnit(item.mac_address, item.unit_name, item.unit_type, eScheduleConditionType.None, eScheduleActionType.Relay, item.unit_id.ToInt(), item.function, item.req_start_address, item.req_length, item.nodePurpose, item.io_toggle_time, item.unit_correction_value,item);
                    // The default states are the unit's off and on texts, in that order. Branches
                    // that call StateListClear discard them; the others build on them.
                    mNodeAutoModeUnitAdd.StateList(new string[] { item.stateOffDesc, item.stateOnDesc });


                    List<NodeCode> lstNodeCodeAction = new List<NodeCode>();


                    List<NodeCode> lstNodeCodeActionRelay = new List<NodeCode>();
                    List<NodeCode> lstNodeCodeActionMotor = new List<NodeCode>();
                    // Both master lists are fetched fresh for each unit because the branches below
                    // reassign them with filtered copies. Reusing one list across units would let
                    // one unit's filter narrow the next unit's choices.
                    lstNodeCodeActionRelay = FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION_AUTO);
                    lstNodeCodeActionMotor = FuncDictionary.InfoCodeList(eCodeType.MOTOR_ACTION_AUTO);



                    switch (item.eUnitType)
                    {
                        case eUnitType.RELAY:
                            // A positive io_toggle_time turns a plain relay into a timed action.
                            // It adds one extra entry keyed by nodePurpose.Key, whose value is the
                            // toggle time as text, next to the off/on pair.
                            if (item.io_toggle_time > 0)
                            {
                                // The fixed label string is used here instead of the unit's state
                                // texts.
                                mNodeAutoModeUnitAdd.StateListAdd(item.nodePurpose.Key, $"{item.io_toggle_time}", "동작", true);
                            }
                            else
                            {
                                mNodeAutoModeUnitAdd.StateList(new string[] { item.stateOffDesc, item.stateOnDesc });
                            }
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.Relay;

                            break;

                        case eUnitType.MOTOR_CONTROL:
                        case eUnitType.MOTOR_MTC485_DC:
                        case eUnitType.MOTOR_MTC485_AC:
                        case eUnitType.MT_5AC:
                        case eUnitType.MT_5DC:
                            // Motor types are driven as Unit485 actions, and their displayed name
                            // gets a fixed suffix that sets them apart from relay rows of the same
                            // unit.
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.Unit485;
                            mNodeAutoModeUnitAdd.unitName = $"{item.unit_name}(모터)";

                            // Each motor model keeps only the motor actions it supports. Where
                            // preserves the order of the master list, so the order of the states
                            // shown follows FuncDictionary, not the order of the conditions
                            // written here.
                            switch (item.eUnitType)
                            {
                                case eUnitType.MOTOR_CONTROL:
                                    lstNodeCodeActionMotor = lstNodeCodeActionMotor.Where(n => n.Key == eUnitMotorAction.UP.ToString() || n.Key == eUnitMotorAction.DOWN.ToString() || n.Key == eUnitMotorAction.STOP.ToString()).ToList();
                                    break;

                                case eUnitType.MOTOR_MTC485_DC:
                                case eUnitType.MOTOR_MTC485_AC:
                                    lstNodeCodeActionMotor = lstNodeCodeActionMotor.Where(n => n.Key == eUnitMotorAction.UP.ToString()
                                                                                            || n.Key == eUnitMotorAction.UP_STOP.ToString()
                                                                                            || n.Key == eUnitMotorAction.DOWN.ToString()
                                                                                            || n.Key == eUnitMotorAction.DOWN_STOP.ToString()
                                                                                            || n.Key == eUnitMotorAction.STOP.ToString()).ToList();
                                    break;

                                case eUnitType.MT_5AC:
                                    // MT_5AC firmware below 0.08 gets the five basic actions.
                                    // Version 0.08 and above also gets the _S and _M variants of
                                    // UP_STOP and DOWN_STOP, nine in all. For example,
                                    // unitVersion_f 0.075 yields five entries and 0.08 yields
                                    // nine.
                                    if (item.unitVersion_f < 0.08)
                                    {
                                        lstNodeCodeActionMotor = lstNodeCodeActionMotor.Where(n => n.Key == eUnitMotorAction.UP.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.STOP.ToString()).ToList();
                                    }
                                    else
                                    {
                                        lstNodeCodeActionMotor = lstNodeCodeActionMotor.Where(n => n.Key == eUnitMotorAction.UP.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP_S.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP_M.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP_S.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP_M.ToString()
                                                                                                || n.Key == eUnitMotorAction.STOP.ToString()).ToList();
                                    }
                                    break;

                                case eUnitType.MT_5DC:
                                    // Same split as MT_5AC, but the cut-off is 0.07, so an MT_5DC
                                    // at exactly 0.07 already receives all nine actions.
                                    if (item.unitVersion_f < 0.07)
                                    {
                                        lstNodeCodeActionMotor = lstNodeCodeActionMotor.Where(n => n.Key == eUnitMotorAction.UP.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.STOP.ToString()).ToList();
                                    }
                                    else
                                    {
                                        lstNodeCodeActionMotor = lstNodeCodeActionMotor.Where(n => n.Key == eUnitMotorAction.UP.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP_S.ToString()
                                                                                                || n.Key == eUnitMotorAction.UP_STOP_M.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP_S.ToString()
                                                                                                || n.Key == eUnitMotorAction.DOWN_STOP_M.ToString()
                                                                                                || n.Key == eUnitMotorAction.STOP.ToString()).ToList();
                                    }
                                    break;
                            }


                            // Motor rows drop the default off/on pair and keep only the filtered
                            // motor actions.
                            mNodeAutoModeUnitAdd.StateListClear();
                            foreach (var itemAction in lstNodeCodeActionMotor)
                            {
                                // Every key left after filtering is one of the listed
                                // eUnitMotorAction names, so each parse lands on a case of the
                                // switch below.
                                var code = ExternalMethod.ParseEnum<eUnitMotorAction>(itemAction.Key);

                                switch (code)
                                {
                                    case eUnitMotorAction.UP:
                                    case eUnitMotorAction.UP_STOP:
                                    case eUnitMotorAction.UP_STOP_S:
                                    case eUnitMotorAction.UP_STOP_M:
                                        // Upward actions format the description with the on text
                                        // as {0} and the off text as {1}. The downward cases swap
                                        // them, and STOP uses the description unformatted. With
                                        // stateOnDesc "Open" and stateOffDesc "Closed", a
                                        // description "{0} to {1}" reads "Open to Closed" for UP
                                        // and "Closed to Open" for DOWN.
                                        mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOnDesc, item.stateOffDesc), false);
                                        break;

                                    case eUnitMotorAction.DOWN:
                                    case eUnitMotorAction.DOWN_STOP:
                                    case eUnitMotorAction.DOWN_STOP_S:
                                    case eUnitMotorAction.DOWN_STOP_M:
                                        mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOffDesc, item.stateOnDesc), false);
                                        break;

                                    case eUnitMotorAction.STOP:
                                        mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, itemAction.Description, false);
                                        break;
                                }
                            }
                            break;

                        case eUnitType.RELAY_CONTROL:
                        case eUnitType.RM_30L:
                        case eUnitType.MC_220:
                        case eUnitType.RM_5C2:
                            // These relay modules are also Unit485 actions. Which states they get
                            // depends first on io_toggle_time.
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.Unit485;


                            // With a toggle time, the filtered relay code list is not used at all;
                            // the states come from nodePurpose instead.
                            if (item.io_toggle_time > 0)
                            {
                                // A positive unit_correction_value gives two states: the off text
                                // alone, passed through StateList, then one nodePurpose entry
                                // labelled with the on text.
                                if (item.unit_correction_value > 0)
                                {
                                    mNodeAutoModeUnitAdd.StateList(new string[] { item.stateOffDesc });
                                    mNodeAutoModeUnitAdd.StateListAdd(item.nodePurpose.Key, item.nodePurpose.codeValue2, item.nodePurpose.codeValue3, item.stateOnDesc, false);
                                }
                                else
                                {
                                    // Without a correction value, the default off/on pair stays
                                    // and one nodePurpose entry is appended. That entry shows the
                                    // on text when the on and off texts are equal, and the fixed
                                    // label otherwise.
                                    if (item.stateOnDesc == item.stateOffDesc)
                                    {
                                        mNodeAutoModeUnitAdd.StateListAdd(item.nodePurpose.Key, item.nodePurpose.codeValue2, item.nodePurpose.codeValue3, item.stateOnDesc, true);

                                    }
                                    else
                                    {
                                        mNodeAutoModeUnitAdd.StateListAdd(item.nodePurpose.Key, item.nodePurpose.codeValue2, item.nodePurpose.codeValue3, "동작", true);

                                    }
                                    
                                }
                            }
                            else
                            {
                                // Without a toggle time, each relay model keeps the relay actions
                                // it supports, chosen by model and, for two models, by firmware
                                // version.
                                switch (item.eUnitType)
                                {
                                    case eUnitType.RELAY_CONTROL:
                                        lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.ON.ToString() || n.Key == eUnitRelayAction.OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_ON.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF.ToString()).ToList();
                                        break;

                                    case eUnitType.RM_30L:
                                        // RM_30L below 1.01 gets ON, OFF, BUTTON_ON and
                                        // BUTTON_OFF. Version 1.01 and above adds the _SEC and
                                        // _MIN button variants, eight actions in all.
                                        if (item.unitVersion_f < 1.01)
                                        {
                                            lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.ON.ToString() || n.Key == eUnitRelayAction.OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_ON.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF.ToString()
                                            ).ToList();
                                        }
                                        else
                                        {

                                            lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.ON.ToString() || n.Key == eUnitRelayAction.BUTTON_ON.ToString() || n.Key == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.Key == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                                                                                                               || n.Key == eUnitRelayAction.OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                                                                                                     ).ToList();
                                        }
                                        break;

                                    case eUnitType.MC_220:
                                        // Same split as RM_30L, with the cut-off at 1.00 for
                                        // MC_220.
                                        if (item.unitVersion_f < 1.00)
                                        {
                                            lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.ON.ToString() || n.Key == eUnitRelayAction.OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_ON.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF.ToString()
                                                                                             ).ToList();
                                        }
                                        else
                                        {

                                            lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.ON.ToString() || n.Key == eUnitRelayAction.BUTTON_ON.ToString() || n.Key == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.Key == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                                                                                                                || n.Key == eUnitRelayAction.OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                                                                                      ).ToList();
                                        }
                                        break;

                                    case eUnitType.RM_5C2:
                                        // RM_5C2 selects by req_start_address. Address 1 gets the
                                        // four combinations OFFOFF, OFFON, ONOFF and ONON.
                                        // Addresses 0x100 and 0x200 get the eight ON/OFF and
                                        // button actions. Any other address leaves the
                                        // RELAY_ACTION_AUTO list unfiltered.
                                        switch (item.req_start_address)
                                        {
                                            case 1:
                                                lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.OFFOFF.ToString() || n.Key == eUnitRelayAction.OFFON.ToString() || n.Key == eUnitRelayAction.ONOFF.ToString() || n.Key == eUnitRelayAction.ONON.ToString()).ToList();
                                                break;

                                            case 0x100:
                                            case 0x200:
                                                lstNodeCodeActionRelay = lstNodeCodeActionRelay.Where(n => n.Key == eUnitRelayAction.ON.ToString() || n.Key == eUnitRelayAction.BUTTON_ON.ToString() || n.Key == eUnitRelayAction.BUTTON_ON_SEC.ToString() || n.Key == eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                                                                                                                    || n.Key == eUnitRelayAction.OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF_SEC.ToString() || n.Key == eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                                                                                      ).ToList();
                                                break;
                                        }


                                        break;
                                }

                                // The default off/on pair is dropped so that only the entries
                                // built in this loop remain.
                                mNodeAutoModeUnitAdd.StateListClear();
                                foreach (var itemAction in lstNodeCodeActionRelay)
                                {
                                    var code = ExternalMethod.ParseEnum<eUnitRelayAction>(itemAction.Key);

                                    switch (code)
                                    {
                                        case eUnitRelayAction.ON:
                                            // ON and OFF fill {0} with only the on text or only
                                            // the off text. BUTTON_OFF and its timed variants pass
                                            // (on, off), and BUTTON_ON and its variants pass (off,
                                            // on).
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOnDesc), false);
                                            break;

                                        case eUnitRelayAction.OFF:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOffDesc), false);
                                            break;

                                        case eUnitRelayAction.BUTTON_OFF:
                                        case eUnitRelayAction.BUTTON_OFF_SEC:
                                        case eUnitRelayAction.BUTTON_OFF_MIN:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOnDesc, item.stateOffDesc), false);
                                            break;

                                        case eUnitRelayAction.BUTTON_ON:
                                        case eUnitRelayAction.BUTTON_ON_SEC:
                                        case eUnitRelayAction.BUTTON_ON_MIN:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOffDesc, item.stateOnDesc), false);
                                            break;

                                        // The combination codes pass one text per position in the
                                        // order named by the code. For example, OFFON passes (off,
                                        // on) and ONON passes the on text twice.
                                        case eUnitRelayAction.OFFOFF:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOffDesc, item.stateOffDesc), false);
                                            break;

                                        case eUnitRelayAction.OFFON:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOffDesc, item.stateOnDesc), false);
                                            break;

                                        case eUnitRelayAction.ONOFF:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOnDesc, item.stateOffDesc), false);
                                            break;

                                        case eUnitRelayAction.ONON:
                                            mNodeAutoModeUnitAdd.StateListAdd(code.ToString(), itemAction.codeValue, itemAction.codeValue2, string.Format(itemAction.Description, item.stateOnDesc, item.stateOnDesc), false);
                                            break;
                                    }
                                }
                            }

                            break;

                        case eUnitType.WANGJO_RELAY8:
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.Unit485;

                            // WANGJO_RELAY8 uses its own code list instead of RELAY_ACTION_AUTO
                            // and is not filtered by firmware version.
                            lstNodeCodeActionRelay = FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION_WJ_RELAY8);


                            mNodeAutoModeUnitAdd.StateListClear();
                            foreach (var itemAction in lstNodeCodeActionRelay)
                            {

                                // Only entries whose codeValue is exactly "ON" or "OFF" become
                                // states, and any others are skipped. codeValue is the key,
                                // codeValue2 is the value, and the text comes from the unit, so
                                // the code list's Description is not used here.
                                if (itemAction.codeValue == "ON")
                                {
                                    mNodeAutoModeUnitAdd.StateListAdd(itemAction.codeValue, itemAction.codeValue2, item.stateOnDesc, false);
                                }
                                else if (itemAction.codeValue == "OFF")
                                {
                                    mNodeAutoModeUnitAdd.StateListAdd(itemAction.codeValue, itemAction.codeValue2, item.stateOffDesc, false);
                                }
                            }

                            break;

                        case eUnitType.IR:
                            // An IR row stands for one stored action, so its name includes
                            // ir_action_name and its single state uses ir_code as both key and
                            // value.
                            mNodeAutoModeUnitAdd.unitName = $"{item.unit_name} - {item.ir_action_name}(IR)";
                            mNodeAutoModeUnitAdd.StateListAdd(item.ir_code.ToString(), item.ir_code.ToString(), "동작", true);
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.IR;
                            // unitNum holds the IR code, which is what the IR clause of the
                            // preselection lookup below compares with a saved actionNum.
                            mNodeAutoModeUnitAdd.unitNum = item.ir_code;

                            break;



                        case eUnitType.V_485:
                        case eUnitType.V_485_SAVE:
                            mNodeAutoModeUnitAdd.unitName = $"{item.unit_name}(가상)";

                            // Virtual rows offer one state per bit, 15 in all. Keys run "1" to
                            // "15", each value is 2^i as text, and labels run "01/15 Bit" to
                            // "15/15 Bit" because D2 pads to two digits. For i = 14 the value is
                            // 16384.
                            mNodeAutoModeUnitAdd.StateListClear();
                            for (int i = 0; i < 15; i++)
                            {
                                double value = Math.Pow(2, i);
                                mNodeAutoModeUnitAdd.StateListAdd($"{i + 1}", value.ToString(), $"{i + 1,2:D2}/15 Bit", false);
                            }
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.Virtual485;

                            break;

                        case eUnitType.V_485_2:
                        case eUnitType.V_485_SAVE_2:
                            mNodeAutoModeUnitAdd.unitName = $"{item.unit_name}(가상)";

                            mNodeAutoModeUnitAdd.StateListClear();
                            // This type first adds a zero state, then 15 set-bit states keyed 1 to
                            // 15 and 15 clear-bit states keyed 16 to 30: 31 entries before NONE is
                            // added.
                            mNodeAutoModeUnitAdd.StateListAdd("0", "0", $"Set Bit Zero", false);
                            for (int i = 0; i < 15; i++)
                            {
                                double value = Math.Pow(2, i);
                                mNodeAutoModeUnitAdd.StateListAdd($"{i + 1}", value.ToString(), $"{i + 1,2:D2}/15 Bit ON", false);
                            }

                            for (int i = 0; i < 15; i++)
                            {
                                // A clear-bit value is the negative bit weight stored as its
                                // 16-bit two's complement. For i = 0, -1 becomes 65535; for i =
                                // 14, -16384 becomes 49152. Every weight up to 16384 fits in
                                // Int16, so this loop's conversion stays in range.
                                double value = (Math.Pow(2, i)) * -1;
                                ushort value2 = (ushort)Convert.ToInt16(value);
                                mNodeAutoModeUnitAdd.StateListAdd($"{i + 16}", value2.ToString(), $"{i + 1,2:D2}/15 Bit OFF", false);
                            }
                            mNodeAutoModeUnitAdd.eActionType = eScheduleActionType.Virtual485;

                            break;

                        default:
                            // Any other unit type produces no row. Setting the variable to null is
                            // what the check below uses to skip it.
                            mNodeAutoModeUnitAdd = null;
                            break;
                    }

                    if (mNodeAutoModeUnitAdd != null)
                    {
                        // Each kept row also gets a NONE state, added through StateListInsert, so
                        // that a row can be left without an action.
                        mNodeAutoModeUnitAdd.StateListInsert($"{eCodeTypeSubKey.NONE}", "", "", false);
                        mListNodeUnitAction.Add(mNodeAutoModeUnitAdd);
                    }


                }

                // Rows are ordered by actionNum, then by actionRegAddr2Byte. OrderBy is stable, so
                // rows with equal keys keep the order of mListNodeGroupUnit. ToList yields a new
                // list, which replaces the field and is what the adapter receives.
                mListNodeUnitAction = mListNodeUnitAction.OrderBy(i => i.actionNum).ThenBy(i => i.actionRegAddr2Byte).ToList();


                // A one-column GridLayoutManager lays the rows out as a single vertical list.
                GridLayoutManager glm = new GridLayoutManager(this, 1);
                recyclerViewAction.SetLayoutManager(glm);

                // A new adapter is built on every call, and mMode is copied into it after
                // construction.
                mAutoModeAdd2ActionAdapter = new AutoModeAdd2ActionAdapter(mListNodeUnitAction, this);
                mAutoModeAdd2ActionAdapter.mMode = mMode;
                recyclerViewAction.SetAdapter(mAutoModeAdd2ActionAdapter);

                // Settings Bind => RecycleView to Adapter
                var lstActionSetting = (mlstAutoModeUnit ?? new List<NodeModeSetting>()).Where(n => n.eventGroupSection == eEventGroupIDSection.ACTION.ToString()).ToList();
                // Saved ACTION-section settings from mlstAutoModeUnit take precedence. The single
                // mNodeAutoModeUnit is consulted only when no such setting exists, which includes
                // the case where mlstAutoModeUnit is null.
                if (lstActionSetting.Count > 0)
                {
                    foreach (NodeModeSetting mp in lstActionSetting)
                    {

                        // A row matches on actionNum plus actionRegAddr2, or, for IR entries, on
                        // the IR code stored in unitNum (a relay row: on its unit number). Find takes the first match, so when
                        // several rows qualify only the first receives the setting.
                        var lst = mAutoModeAdd2ActionAdapter.mListUnitData.Find(n => (n.actionNum == mp.actionNum && n.actionRegAddr2 == mp.actionRegAddr2) || (n.eActionType == eScheduleActionType.IR && n.unitNum == mp.actionNum) || (mp.eActionType == eScheduleActionType.Relay && n.eActionType == eScheduleActionType.Relay && n.unitNum == mp.actionNum));
                        // A setting that matches no row is skipped without notice.
                        if (lst != null)
                        {
                            // The saved event key, group, action key and 2-byte value are copied
                            // to the row. The saved actionRegValue2 is stored in io_toggle_time,
                            // replacing whatever toggle time the row held.
                            lst.eventKey = mp.eventKey;
                            lst.eventGroupID = mp.eventGroupID;
                            lst.actionKey = mp.actionKey;
                            lst.actionRegValue2Byte = mp.actionRegValue2Byte;
                            lst.io_toggle_time = mp.actionRegValue2;
                        }
                    }
                }
                else if (mNodeAutoModeUnit != null)
                {
                    // This fallback matches on actionNum and actionRegAddr2 (a relay on its unit
                    // number). An IR entry therefore cannot be preselected through this path.
                    var lst = mAutoModeAdd2ActionAdapter.mListUnitData.Find(n => (n.actionNum == mNodeAutoModeUnit.actionNum && n.actionRegAddr2 == mNodeAutoModeUnit.actionRegAddr2) || (mNodeAutoModeUnit.eActionType == eScheduleActionType.Relay && n.eActionType == eScheduleActionType.Relay && n.unitNum == mNodeAutoModeUnit.actionNum));
                    if (lst != null)
                    {
                        // Same copy as in the loop above, taken from the single fallback setting.
                        lst.eventKey = mNodeAutoModeUnit.eventKey;
                        lst.eventGroupID = mNodeAutoModeUnit.eventGroupID;
                        lst.actionKey = mNodeAutoModeUnit.actionKey;
                        lst.actionRegValue2Byte = mNodeAutoModeUnit.actionRegValue2Byte;
                        lst.io_toggle_time = mNodeAutoModeUnit.actionRegValue2;
                    }

                }


                // The preselection changes row objects after SetAdapter, so the adapter is told to
                // redraw.
                mAutoModeAdd2ActionAdapter.NotifyDataSetChanged();


            }
            catch (System.Exception ex)
            {
                // Any exception is logged and swallowed. A failure part-way through leaves
                // mListNodeUnitAction partly built, and a failure before SetAdapter leaves the
                // previous adapter in place.
                FuncLog.LogWrite(ex);
            }
        }
    }
}
