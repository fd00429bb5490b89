/*
 * Rebuilds mListNodeUnitAction, the list of action choices for automatic mode, from the units in
 * mListNodeGroupUnit, with a placeholder "NONE" entry at its head. Each unit becomes a
 * NodeAutoModeUnit whose action type and state list are chosen by its eUnitType. For the 485 relay
 * and motor types, the state list comes from a code list in FuncDictionary, filtered by the unit's
 * unitVersion_f or req_start_address. IR and virtual types get lists built in place, and any other
 * type is dropped. The method reads mMacAddress, writes mListNodeUnitAction, and can overwrite the
 * on/off descriptions held by units in mListNodeGroupUnit. It ends by sorting the list, and any
 * exception is logged and swallowed.
 */
#region NameSpace
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using ZXing.Mobile;
#endregion
namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// 그룹 및 AutoMode 유닛 Action name control 데이터 읽어와 설정
        /// </summary>
        void getUnitActionList(bool pConditionExclude = false)
        {
            // One try covers the whole rebuild. If a unit throws partway through, the list keeps
            // the placeholder and the units already processed, unsorted, because the final sort is
            // never reached.
            try
            {
                // Clearing first makes each call a full rebuild instead of appending to the
                // previous result.
                mListNodeUnitAction.Clear();
                // Placeholder entry with key "NONE" and both condition and action types None. It
                // is tied to the activity's mMacAddress rather than to a unit, and gets zeroed
                // numbers and empty NodeCode and NodeUnit objects.
                NodeAutoModeUnit listNoselAction = new NodeAutoModeUnit(mMacAddress, "동작 없음", "NONE", Const.eScheduleConditionType.None, Const.eScheduleActionType.None, 0, 0, 0, 0, new NodeCode(), 0, 0, new NodeUnit());
                mListNodeUnitAction.Add(listNoselAction);

                // Each group unit yields at most one entry. The entry's constructor copies the
                // unit's address, name, id, function code, register start and length, purpose,
                // toggle time and correction value, and keeps a reference to the unit itself.
                foreach (NodeUnit item in mListNodeGroupUnit)
                {
                    //데이터가 없는 유닛도 추가 시킴
                    NodeAutoModeUnit vNodeModeUnitAction = new NodeAutoModeUnit(item.mac_address, item.unit_name, item.unit_type, Const.eScheduleConditionType.None, Const.eScheduleActionType.Relay, ExternalMethod.ToInt(item.unit_id), item.function, item.req_start_address, item.req_length, item.nodePurpose, item.io_toggle_time, item.unit_correction_value, item);
                    // Default two-state list of off then on descriptions. It is what remains for
                    // branches that don't clear or replace it: the IR types replace it, while the
                    // 485 and virtual branches call StateListClear.
                    vNodeModeUnitAction.StateList(new string[] { item.stateOffDesc, item.stateOnDesc });

                    // These lists are fetched again for every unit because the branches below
                    // reassign them to filtered copies. A single fetch before the loop would let
                    // one unit's filter narrow the next unit's choices.
                    List<NodeCode> listCodeRelay = new List<NodeCode>();
                    List<NodeCode> listCodeMotor = new List<NodeCode>();

                    // Relay codes come from RELAY_ACTION_AUTO and motor codes from
                    // MOTOR_ACTION_AUTO. Every 485 branch below filters one of these lists.
                    listCodeRelay = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION_AUTO);
                    listCodeMotor = FuncDictionary.InfoCodeList(Const.eCodeType.MOTOR_ACTION_AUTO);


                    // The switch is on the enum eUnitType, not on the unit_type string given to
                    // the constructor. Each case sets eActionType, which decides how the chosen
                    // action is sent.
                    switch (item.eUnitType)
                    {
                        // Plain relay unit whose action type stays Relay. Its state list depends
                        // on whether a toggle time is configured.
                        case Const.eUnitType.RELAY:
                            //동작 시간 설정 존재 여부로 구분 시킴.
                            if (item.io_toggle_time > 0)
                            {
                                // With a positive io_toggle_time, an entry keyed by the purpose
                                // code's Key is added, with the toggle time as its value and the
                                // fixed "동작" label. No StateListClear precedes it, unlike in the
                                // 485 branches.
                                vNodeModeUnitAction.StateListAdd(item.nodePurpose.Key, item.io_toggle_time.ToString(), "동작", true);
                            }
                            else
                            {
                                // Without a toggle time, the state list is set to the unit's
                                // off/on description pair.
                                vNodeModeUnitAction.StateList(new string[] { item.stateOffDesc, item.stateOnDesc });
                            }
                            // The action type is set again here even though the constructor
                            // already passed Relay, so this branch does not depend on that
                            // default.
                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.Relay;
                            break;
                        // All five motor types share the Unit485 action type, the name suffix and
                        // the state-building loop. Only the code filter differs between them.
                        case Const.eUnitType.MOTOR_CONTROL:
                        case Const.eUnitType.MOTOR_MTC485_DC:
                        case Const.eUnitType.MOTOR_MTC485_AC:
                        case Const.eUnitType.MT_5AC:
                        case Const.eUnitType.MT_5DC:
                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.Unit485;
                            // The display name gets a motor suffix, for example a unit named
                            // "Pump" shows as "Pump(모터)".
                            vNodeModeUnitAction.unitName = string.Format("{0}(모터)", item.unit_name);

                            // The filters keep codes whose Key equals the ToString of an allowed
                            // eUnitMotorAction. Where keeps the dictionary's order, so the states
                            // appear in code-list order, not in the order the keys are written
                            // here.
                            switch (item.eUnitType)
                            {
                                // MOTOR_CONTROL allows only UP, DOWN and STOP, with no timed stop
                                // variants.
                                case Const.eUnitType.MOTOR_CONTROL:
                                    listCodeMotor = listCodeMotor.Where(n =>
                                    {
                                        return n.Key == Const.eUnitMotorAction.UP.ToString() ||
                                           n.Key == Const.eUnitMotorAction.DOWN.ToString() ||
                                           n.Key == Const.eUnitMotorAction.STOP.ToString();
                                    }).ToList();
                                    break;
                                // The two MTC485 variants share one filter that adds UP_STOP and
                                // DOWN_STOP to the basic three.
                                case Const.eUnitType.MOTOR_MTC485_DC:
                                case Const.eUnitType.MOTOR_MTC485_AC:
                                    listCodeMotor = listCodeMotor.Where(n =>
                                    {
                                        return n.Key == Const.eUnitMotorAction.UP.ToString() ||
                                            n.Key == Const.eUnitMotorAction.UP_STOP.ToString() ||
                                            n.Key == Const.eUnitMotorAction.DOWN.ToString() ||
                                            n.Key == Const.eUnitMotorAction.DOWN_STOP.ToString() ||
                                            n.Key == Const.eUnitMotorAction.STOP.ToString();
                                    }).ToList();
                                    break;
                                case Const.eUnitType.MT_5AC:
                                    // MT_5AC below 0.08 gets the five basic keys. At 0.08 or above
                                    // it also gets the _S and _M stop variants, for example 0.07
                                    // gives five keys and 0.08 gives nine.
                                    if (item.unitVersion_f < 0.08)
                                    {
                                        listCodeMotor = listCodeMotor.Where(n =>
                                        {
                                            return n.Key == Const.eUnitMotorAction.UP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.STOP.ToString();
                                        }).ToList();
                                    }
                                    else
                                    {
                                        listCodeMotor = listCodeMotor.Where(n =>
                                        {
                                            return n.Key == Const.eUnitMotorAction.UP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP_S.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP_M.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP_S.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP_M.ToString() ||
                                                n.Key == Const.eUnitMotorAction.STOP.ToString();
                                        }).ToList();
                                    }
                                    break;
                                case Const.eUnitType.MT_5DC:
                                    // MT_5DC uses the same two key sets, but its threshold is 0.07
                                    // instead of 0.08, so 0.07 already gets the extended set here.
                                    if (item.unitVersion_f < 0.07)
                                    {
                                        listCodeMotor = listCodeMotor.Where(n =>
                                        {
                                            return n.Key == Const.eUnitMotorAction.UP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.STOP.ToString();
                                        }).ToList();
                                    }
                                    else
                                    {
                                        listCodeMotor = listCodeMotor.Where(n =>
                                        {
                                            return n.Key == Const.eUnitMotorAction.UP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP_S.ToString() ||
                                                n.Key == Const.eUnitMotorAction.UP_STOP_M.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP_S.ToString() ||
                                                n.Key == Const.eUnitMotorAction.DOWN_STOP_M.ToString() ||
                                                n.Key == Const.eUnitMotorAction.STOP.ToString();
                                        }).ToList();
                                    }
                                    break;
                                // Unreachable for the outer cases listed, since each motor type
                                // has its own case. It would leave listCodeMotor unfiltered.
                                default:
                                    break;
                            }

                            // Drops the off/on pair set at the top of the loop, so the motor
                            // unit's states are exactly the filtered codes.
                            vNodeModeUnitAction.StateListClear();
                            foreach (var it in listCodeMotor)
                            {
                                // Each code Key is parsed back into eUnitMotorAction to choose how
                                // its Description is formatted. Keys that parse to a value outside
                                // the three groups below add nothing.
                                Const.eUnitMotorAction eMotorAction = ExternalMethod.ParseEnum<Const.eUnitMotorAction>(it.Key);
                                switch (eMotorAction)
                                {
                                    case Const.eUnitMotorAction.UP:
                                    case Const.eUnitMotorAction.UP_STOP:
                                    case Const.eUnitMotorAction.UP_STOP_S:
                                    case Const.eUnitMotorAction.UP_STOP_M:
                                        // For the UP family, Description is formatted with the on
                                        // description as {0} and the off description as {1}.
                                        vNodeModeUnitAction.StateListAdd(eMotorAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc, item.stateOffDesc), false);
                                        break;
                                    case Const.eUnitMotorAction.DOWN:
                                    case Const.eUnitMotorAction.DOWN_STOP:
                                    case Const.eUnitMotorAction.DOWN_STOP_S:
                                    case Const.eUnitMotorAction.DOWN_STOP_M:
                                        // For the DOWN family the arguments are swapped, so {0} is
                                        // the off description and {1} the on description. The same
                                        // template text reads in the opposite direction.
                                        vNodeModeUnitAction.StateListAdd(eMotorAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOffDesc, item.stateOnDesc), false);
                                        break;
                                    case Const.eUnitMotorAction.STOP:
                                        // STOP uses its Description unformatted, so any
                                        // placeholders in it stay as written.
                                        vNodeModeUnitAction.StateListAdd(eMotorAction.ToString(), it.codeValue, it.codeValue2, it.Description, false);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        // The 485 relay types share the Unit485 action type and the formatting
                        // loop below. Their codes are filtered by type, then by unitVersion_f or
                        // register start address.
                        case Const.eUnitType.RELAY_CONTROL:
                        case Const.eUnitType.RM_30L:
                        case Const.eUnitType.MC_220:
                        case Const.eUnitType.RM_5C2:
                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.Unit485;

                            switch (item.eUnitType)
                            {
                                // RELAY_CONTROL has no version check and always gets ON, OFF and
                                // their BUTTON forms.
                                case Const.eUnitType.RELAY_CONTROL:
                                    listCodeRelay = listCodeRelay.Where(n =>
                                     {
                                         return n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                            n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                            n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                            n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString();
                                     }).ToList();
                                    break;
                                case Const.eUnitType.RM_30L:
                                    // RM_30L is tiered by unitVersion_f: below 1.01 the basic four
                                    // keys, below 1.06 the middle set, otherwise the full set. For
                                    // example, 1.05 fails the first test and passes the second, so
                                    // it gets the middle set.
                                    if(item.unitVersion_f < 1.01)
                                    {
                                        listCodeRelay = listCodeRelay.Where(n =>
                                        {
                                            return n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString();
                                        }).ToList();
                                    }
                                    else if (item.unitVersion_f < 1.06)
                                    {
                                        // The middle tier adds the _SEC and _MIN button variants
                                        // and ACTION_KEEP with its 100MS and MIN forms.
                                        listCodeRelay = listCodeRelay.Where(n =>
                                        {
                                            return n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN.ToString();
                                        }).ToList();
                                    }
                                    else
                                    {
                                        // From 1.06 on, SETTING_ACTION, the _10SEC button variants
                                        // and every combined ACTION_KEEP_x_y key are added.
                                        listCodeRelay = listCodeRelay.Where(n =>
                                        {
                                            return n.Key == Const.eUnitRelayAction.SETTING_ACTION.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString();
                                        }).ToList();
                                    }
                                    break;
                                case Const.eUnitType.MC_220:
                                    // MC_220 uses the same three key sets as RM_30L, with
                                    // thresholds 1.00 and 1.04. For example, 1.00 lands in the
                                    // middle tier and 1.04 in the full set.
                                    if (item.unitVersion_f < 1.00)
                                    {
                                        listCodeRelay = listCodeRelay.Where(n =>
                                        {
                                            return n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString();
                                        }).ToList();
                                    }
                                    else if (item.unitVersion_f < 1.04)
                                    {
                                        listCodeRelay = listCodeRelay.Where(n =>
                                        {
                                            return n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN.ToString();
                                        }).ToList();
                                    }
                                    else
                                    {
                                        listCodeRelay = listCodeRelay.Where(n =>
                                        {
                                            return n.Key == Const.eUnitRelayAction.SETTING_ACTION.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString() ||
                                                n.Key == Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString();
                                        }).ToList();
                                    }
                                    break;
                                case Const.eUnitType.RM_5C2:
                                    // RM_5C2 is filtered by the unit's req_start_address instead
                                    // of a version. Any address other than the three listed leaves
                                    // listCodeRelay unfiltered, so every RELAY_ACTION_AUTO code is
                                    // offered.
                                    switch (item.req_start_address)
                                    {
                                        case 1:
                                            // Start address 1 gets the paired-state keys (OFFOFF,
                                            // ONOFF, OFFON, ONON) plus the button keys.
                                            listCodeRelay = listCodeRelay.Where(n =>
                                            {
                                                return n.Key == Const.eUnitRelayAction.OFFOFF.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.ONOFF.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.OFFON.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.ONON.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString();
                                            }).ToList();
                                            break;
                                        case 0x0100:
                                        case 0x0200:
                                            // Start addresses 0x0100 and 0x0200 get the
                                            // single-output ON/OFF keys and their button variants.
                                            listCodeRelay = listCodeRelay.Where(n =>
                                            {
                                                return n.Key == Const.eUnitRelayAction.ON.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_ON.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.OFF.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_OFF.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() ||
                                                    n.Key == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString();
                                            }).ToList();
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                            }

                            // Clears the default off/on pair so that only the filtered relay codes
                            // remain as states.
                            vNodeModeUnitAction.StateListClear();

                            foreach (NodeCode it in listCodeRelay)
                            {
                                // The Key is parsed outside the inner try, so anything thrown here
                                // reaches the outer catch and stops the whole rebuild, not just
                                // this code.
                                Const.eUnitRelayAction eRelayAction = ExternalMethod.ParseEnum<Const.eUnitRelayAction>(it.Key);

                                // When both descriptions are equal, for example both empty, they
                                // are replaced with "ON" and "OFF" so the formatted labels differ.
                                // This writes to the NodeUnit in mListNodeGroupUnit, so the change
                                // outlasts this call.
                                if (item.stateOnDesc == item.stateOffDesc)
                                {
                                    item.stateOnDesc = "ON";
                                    item.stateOffDesc = "OFF";
                                }

                                // A failing string.Format, such as a Description asking for more
                                // arguments than are passed, skips only this code's state. The
                                // remaining codes are still added.
                                try
                                {
                                    switch (eRelayAction)
                                    {
                                        case Const.eUnitRelayAction.ON:
                                            // ON and OFF pass a single argument, the on or the off
                                            // description.
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.OFF:
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOffDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.ONON:
                                            // The paired keys pass two descriptions in the order
                                            // of the key's name: ONON is (on, on), ONOFF (on,
                                            // off), OFFON (off, on) and OFFOFF (off, off).
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc, item.stateOnDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.ONOFF:
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc, item.stateOffDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.OFFON:
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOffDesc, item.stateOnDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.OFFOFF:
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOffDesc, item.stateOffDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_OFF:
                                        case Const.eUnitRelayAction.BUTTON_OFF_SEC:
                                        case Const.eUnitRelayAction.BUTTON_OFF_MIN:
                                        case Const.eUnitRelayAction.BUTTON_OFF_10SEC:
                                            // The BUTTON_OFF family passes (on, off), so {0} is
                                            // the on description and {1} the off description.
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc, item.stateOffDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_ON:
                                        case Const.eUnitRelayAction.BUTTON_ON_SEC:
                                        case Const.eUnitRelayAction.BUTTON_ON_MIN:
                                        case Const.eUnitRelayAction.BUTTON_ON_10SEC:
                                            // The BUTTON_ON family passes the reverse, (off, on).
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOffDesc, item.stateOnDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP:
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS:
                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN:
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC:

                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC:
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN:
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC:

                                        case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS:
                                        case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN:
                                        case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC:

                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS:
                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC:
                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC:

                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS:
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC:
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN:
                                            // Every ACTION_KEEP variant formats with (on, off). A
                                            // Description that uses only one placeholder just
                                            // ignores the second argument.
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc, item.stateOffDesc), false);
                                            break;
                                        case Const.eUnitRelayAction.SETTING_ACTION:
                                            // SETTING_ACTION is formatted the same way as the
                                            // ACTION_KEEP group.
                                            vNodeModeUnitAction.StateListAdd(eRelayAction.ToString(), it.codeValue, it.codeValue2, string.Format(it.Description, item.stateOnDesc, item.stateOffDesc), false);
                                            break;
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                            break;
                        // This relay type takes its codes from RELAY_ACTION_WJ_RELAY8 instead of
                        // the filtered RELAY_ACTION_AUTO list.
                        case Const.eUnitType.WANGJO_RELAY8:
                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.Unit485;
                            List<NodeCode> mOutputAction = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION_WJ_RELAY8);

                            vNodeModeUnitAction.StateListClear();
                            // Codes are matched on codeValue, which becomes the state key, with
                            // codeValue2 as the value. The label is the unit's own on or off
                            // description rather than the code's Description.
                            foreach (NodeCode it in mOutputAction)
                            {
                                // Codes whose codeValue is neither "ON" nor "OFF" are skipped.
                                if (it.codeValue == "ON")
                                {
                                    vNodeModeUnitAction.StateListAdd(it.codeValue, it.codeValue2, item.stateOnDesc, false);
                                }
                                else if (it.codeValue == "OFF")
                                {
                                    vNodeModeUnitAction.StateListAdd(it.codeValue, it.codeValue2, item.stateOffDesc, false);
                                }
                            }
                            break;
                        case Const.eUnitType.IR:
                            // For example, unit "Aircon" with ir_action_name "Power" shows as
                            // "Aircon - Power(IR)", with the single state "동작".
                            vNodeModeUnitAction.unitName = string.Format("{0} - {1}(IR)", item.unit_name, item.ir_action_name);
                            vNodeModeUnitAction.StateList(new string[] { "동작" });
                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.IR;
                            // For IR the ir_code goes into unitNum. actionNum is not touched here,
                            // so the final sort treats this entry by its constructor value.
                            vNodeModeUnitAction.unitNum = item.ir_code;
                            break;
                        case Const.eUnitType.IR_1CH:
                            vNodeModeUnitAction.unitName = string.Format("{0} - {1}(IR)", item.unit_name, item.ir_action_name);
                            vNodeModeUnitAction.StateList(new string[] { "동작" });
                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.IR_485;
                            // For IR_1CH the ir_code goes into actionNum instead, and iUnit_id
                            // into actionValue. Because actionNum is the primary sort key, ir_code
                            // decides where the entry lands.
                            vNodeModeUnitAction.actionNum = item.ir_code;
                            vNodeModeUnitAction.actionValue = item.iUnit_id;
                            break;
                        // Both virtual 485 types offer one state per bit 0 to 14. The key is the
                        // bit number counted from 1, and the value is that bit's mask.
                        case Const.eUnitType.V_485:
                        case Const.eUnitType.V_485_SAVE:
                            vNodeModeUnitAction.unitName = string.Format("{0} - {1}(가상)", item.unit_name, item.ir_action_name);
                            vNodeModeUnitAction.StateListClear();

                            for (int i = 0; i < 15; i++)
                            {
                                // Math.Pow returns a double, whose ToString gives whole numbers
                                // without decimals. For example, i = 0 gives key "1", value "1",
                                // label "1/15 Bit", and i = 14 gives key "15", value "16384".
                                double dataValue = Math.Pow(2, i);
                                vNodeModeUnitAction.StateListAdd((i + 1).ToString(), (dataValue).ToString(), string.Format("{0}/15 Bit", i + 1), false);
                            }

                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.Virtual485;
                            break;
                        // The second virtual pair offers 31 states: a zero value, 15 bit-on masks
                        // and 15 bit-off values.
                        case Const.eUnitType.V_485_2:
                        case Const.eUnitType.V_485_SAVE_2:
                            vNodeModeUnitAction.unitName = string.Format("{0} - {1}(가상)", item.unit_name, item.ir_action_name);
                            vNodeModeUnitAction.StateListClear();
                            // Key "0" with value "0" comes first.
                            vNodeModeUnitAction.StateListAdd("0", "0", string.Format("Set Bit Zero"), false);

                            for (int i = 0; i < 15; i++)
                            {
                                double dataValue = Math.Pow(2, i);
                                // Keys "1" to "15" hold the masks 1 to 16384. The {0,2:D2} format
                                // pads the bit number, so the labels run "01/15 Bit ON" to "15/15
                                // Bit ON".
                                vNodeModeUnitAction.StateListAdd((i + 1).ToString(), (dataValue).ToString(), string.Format("{0,2:D2}/15 Bit ON", i + 1), false);
                            }
                            // Keys "16" to "30" hold the negated masks, stored as unsigned 16-bit
                            // values.
                            for (int i = 0; i < 15; i++)
                            {
                                double dataValue = Math.Pow(2, i) * -1;
                                // Negating the mask and going through Int16 to ushort keeps the
                                // two's-complement bit pattern. For example, -1 becomes 65535
                                // under key "16", -2 becomes 65534, and -16384 becomes 49152 under
                                // key "30".
                                ushort dataValue2 = (ushort)(Convert.ToInt16(dataValue));
                                vNodeModeUnitAction.StateListAdd((i + 16).ToString(), dataValue2.ToString(), string.Format("{0,2:D2}/15 Bit OFF", i + 1), false);
                            }

                            vNodeModeUnitAction.eActionType = Const.eScheduleActionType.Virtual485;
                            break;
                        default:
                            // Unit types with no case get no entry: the null is skipped by the
                            // check below.
                            vNodeModeUnitAction = null;
                            break;
                    }

                    // The Contains test keeps an entry equal to one already in the list from being
                    // added twice.
                    if (vNodeModeUnitAction != null && !mListNodeUnitAction.Contains(vNodeModeUnitAction))
                    {
                        mListNodeUnitAction.Add(vNodeModeUnitAction);
                    }
                }

                // The list is sorted by actionNum, then actionRegAddr2Byte, and replaced with the
                // result. LINQ OrderBy is stable, so entries with equal keys keep the order in
                // which units were added.
                mListNodeUnitAction = mListNodeUnitAction.OrderBy(i => i.actionNum).ThenBy(i => i.actionRegAddr2Byte).ToList();
            }
            catch (Exception er)
            {
                // The exception is logged with no Context and not rethrown, so callers see no
                // failure, only a possibly partial list.
                FuncLog.LogWrite(er, (Context)null);
            }
        }
    }
}
