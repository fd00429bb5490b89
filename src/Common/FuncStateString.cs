/*
 * Turns schedule settings and raw device register values into Korean display text and scaled
 * numbers for the app's screens. Schedule settings give a weekday phrase from a seven-flag string,
 * a start/end/interval label, and event sentences. An event sentence is built from a
 * NodeModeSetting and its NodeUnit as a subject, a condition or action, and an ending, with
 * durations from TimeDivisionString. Wind direction helpers subtract a correction offset from a
 * register value, wrap a negative sector once, and look up the direction name in a FuncDictionary
 * code group. The remaining helpers divide and round one register field of a unit for display.
 * Most of them log exceptions through FuncLog and fall back to an empty string, zero or "--".
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using PelteLin.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelteLin.Common
{
    /// <summary>
    /// Holds only static members, so callers never create an instance and can call the methods in
    /// any order. Apart from the shared Random field, no state is kept between calls. Each method
    /// depends on its arguments, on code tables read through FuncDictionary and, in
    /// StartEndTimeCycle, on the global BeanFactory.User.Setup flag. The schedule builders and the
    /// unit-value helpers do not call each other except through TimeDivisionString and the
    /// wind-direction lookups.
    /// </summary>
    public class FuncStateString
    {
        /************************************
        * 숫자값을 전달하면 해당 요일에 대한 텍스트 스트링을 돌려준다(daysOfWeek[7]=0(일) ~ 7(토))
        ************************************/
        public static string DayOfWeekStringFromBinary(string pDayOfWeek)
        {
            // Reads a flag string in which index 0 is Sunday and index 6 is Saturday, a '1'
            // marking a selected day, and returns one phrase: every day, a weekly list of days, or
            // not used. The method has no try/catch, so any exception raised by the checks and
            // Substring calls below reaches the caller directly instead of being logged.
            string dayOfWeekStr = string.Empty;
            // Empty input returns the empty string at once. A null argument is not equal to
            // string.Empty, so it passes this guard and throws NullReferenceException at the
            // IndexOf call on the next line.
            if (pDayOfWeek == string.Empty) { return string.Empty; }

            // IndexOf searches the whole string, so seven consecutive '1' characters anywhere
            // count as every day ("매일"). For the normal seven-character input that means all seven
            // days are set; any other input, including one with a single '0' among seven
            // characters, goes to the per-day branch.
            if (pDayOfWeek.IndexOf("1111111") >= 0)
            {
                dayOfWeekStr = "매일";
            }
            else
            {
                // Each selected position adds its day name with a leading space and a trailing
                // comma, always in Sunday-to-Saturday order whatever order the caller thinks in.
                // Substring(i, 1) needs at least seven characters, so a shorter non-empty string
                // throws ArgumentOutOfRangeException here, and characters past index 6 are
                // ignored. Any character other than '1' counts as not selected. Example: "0100010"
                // gives " 월, 금,".
                dayOfWeekStr = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                    pDayOfWeek.Substring(0, 1) == "1" ? " 일," : "",
                    pDayOfWeek.Substring(1, 1) == "1" ? " 월," : "",
                    pDayOfWeek.Substring(2, 1) == "1" ? " 화," : "",
                    pDayOfWeek.Substring(3, 1) == "1" ? " 수," : "",
                    pDayOfWeek.Substring(4, 1) == "1" ? " 목," : "",
                    pDayOfWeek.Substring(5, 1) == "1" ? " 금," : "",
                    pDayOfWeek.Substring(6, 1) == "1" ? " 토," : ""
                );
                // No selected day leaves the joined text empty, as with "0000000", and the result
                // becomes "미사용" instead of an empty weekday phrase.
                if (dayOfWeekStr == string.Empty)
                {
                    dayOfWeekStr = "미사용";
                }
                else
                {
                    // Removing the final character drops the trailing comma left by the last
                    // selected day. Because every piece starts with a space and the format also
                    // puts a space after "매주", the output has two spaces there: " 월, 금," becomes
                    // "매주  월, 금요일". A single selected day such as Wednesday gives "매주  수요일".
                    dayOfWeekStr = string.Format("매주 {0}요일", dayOfWeekStr.Substring(0, dayOfWeekStr.Length - 1));
                }
            }
            return dayOfWeekStr;
        }

        /************************************
        * 작동주기에 따른 텍스트 돌려주기
        ************************************/
        public static string StartEndTimeCycle(NodeModeSetting nodeTimer)
        {
            // Starts empty and is only replaced once a label has been chosen, so a failure before
            // that point returns an empty string rather than an exception.
            string rtnString = string.Empty;

            // The label is built in two stages: a time part chosen by the branches below, then an
            // optional repeat-interval suffix. Exceptions, for example from a null nodeTimer or a
            // null time field at PadLeft, are caught by a handler that neither logs nor rethrows,
            // and the method returns rtnString as it stood at that moment.
            try
            {
                // AutoAdd keeps times unpadded ("705" for 07:05).
                string startTime = nodeTimer.startTime.PadLeft(4, '0');
                // Both copies are padded to four characters so that Substring(0, 2) and
                // Substring(2, 2) always have hours and minutes to read. A value already four or
                // more characters long is left as is, and only its first four characters are used.
                string endTime = nodeTimer.endTime.PadLeft(4, '0');

                // Equal start and end times are compared on the raw fields, not on the padded
                // copies, so "705" and "0705" count as different here even though they print the
                // same. When the times are equal the label depends only on cycleMinute.
                if (nodeTimer.startTime == nodeTimer.endTime)
                {
                    // A cycle between 1 and 9999 minutes with equal times shows either a starting
                    // point or "항상", chosen by the global BeanFactory.User.Setup flag. The
                    // interval suffix is still appended further down when the cycle is under 1440.
                    if (nodeTimer.cycleMinute > 0 && nodeTimer.cycleMinute < 10000)
                    {
                        if (BeanFactory.User.Setup)
                        {
                            // With Setup true, start "0700" gives "07:00부터", and with a 60-minute
                            // cycle the final text becomes "07:00부터 1시간마다".
                            rtnString = string.Format("{0}:{1}부터", startTime.Substring(0, 2), startTime.Substring(2, 2));
                        }
                        else
                        {
                            // With Setup false the start time is hidden; a 30-minute cycle ends as
                            // "항상 30분마다", because TimeDivisionString labels the remainder with the
                            // second label it is given.
                            rtnString = string.Format("항상");
                        }
                    }
                    else if (nodeTimer.cycleMinute >= 10000)
                    {
                        // A cycle of 10000 or more shows only the start time, for example "13:05",
                        // and fails the under-1440 test below, so no interval is appended.
                        rtnString = string.Format("{0}:{1}", startTime.Substring(0, 2), startTime.Substring(2, 2));
                    }
                    else
                    {
                        // A zero or negative cycle with equal times is labelled "항상" and, being
                        // outside 1..1439, gets no suffix.
                        rtnString = "항상";
                    }
                }
                else if (nodeTimer.cycleMinute >= 10000)
                {
                    // Different start and end times with a cycle of 10000 or more also collapse to
                    // the start time alone; the end time is not shown.
                    rtnString = string.Format("{0}:{1}", startTime.Substring(0, 2), startTime.Substring(2, 2));
                }
                else
                {
                    // Times are "HHmm", padded to four characters: "830" or "0830" and "1800"
                    // give "08:30 ~ 18:00".
                    rtnString = string.Format("{0}:{1} ~ {2}:{3}", 
                        startTime.Substring(0,2), startTime.Substring(2, 2),
                        endTime.Substring(0, 2), endTime.Substring(2, 2));
                }

                // Appends the repeat interval only for 1 to 1439 minutes, so cycles of a full day
                // or longer print the time part alone. TimeDivisionString receives the minute
                // count with hour and minute labels and splits it by 60: 90 gives "1시간 30분" and 45
                // gives "45분". Example: start "830", end "1800", cycle 90 becomes "08:30 ~ 18:00
                // 1시간 30분마다".
                if (nodeTimer.cycleMinute > 0 && nodeTimer.cycleMinute < 1440)
                {
                    string timeString = TimeDivisionString(nodeTimer.cycleMinute, "시간", "분");
                    rtnString = string.Format("{0} {1}마다", rtnString, timeString); //종료시간에서 다시 반복
                }
            }
            catch (Exception ex)
            {

            }

            return rtnString;
        }

        /************************************
        * 이벤트 설정 조건
        ************************************/
        public static string EventUnitCondition(NodeModeSetting nodeTimer, NodeUnit nodeUnit)
        {
            // Three parts are built separately and joined at the end: the subject (unit name with
            // a type tag and a Korean particle), the condition (a state description or a scaled
            // threshold with its unit), and the ending (a hold duration or a plain "if" phrase). A
            // branch that matches nothing leaves its part empty, which appears as doubled spaces
            // in the joined text.
            string rtnString = string.Empty;
            string conditionStr = string.Empty;
            string timerStr = string.Empty;

            // Everything runs inside one try. On an exception the error is logged and the three
            // parts are still joined with whatever values they had reached, so a partial sentence
            // can come back instead of an error.
            try
            {
                // With no condition the subject is "조건 없음" and conditionStr stays empty, but the
                // ending block further down still runs, so the result reads "조건 없음  상태이면" (two
                // spaces) when orderKeepSecond is 0.
                if (nodeTimer.eConditionType == Const.eScheduleConditionType.None)
                {
                    rtnString = "조건 없음";
                }
                else
                {
                    // Default subject for every other condition type; condition types and unit
                    // types without a matching case below keep this bare unit name.
                    rtnString = string.Format("{0}", nodeUnit.unit_name);

                    // The codeValue2 strings of these STATUS_ITEM_GROUP entries are fetched before
                    // the switch for every type other than None, and serve as unit suffixes in the
                    // Humidity and Tempertrue branches. If any lookup throws, control goes
                    // straight to the catch and the subject stays the plain unit name with an
                    // empty condition and ending.
                    string tempDecimal = Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "100").codeValue2;
                    string HumiDecimal = Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "200").codeValue2;
                    string PressureDecimal = Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "300").codeValue2;
                    string supplyDecimal = Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "230").codeValue2;

                    switch (nodeTimer.eConditionType)
                    {
                        // Sensor and Relay conditions read orderValue as a two-state flag: 0
                        // selects stateOffDesc and any other value, including negatives, selects
                        // stateOnDesc. Only the subject wording differs between the two cases.
                        case Const.eScheduleConditionType.Sensor:
                            rtnString = string.Format("{0}(센서)가", nodeUnit.unit_name);
                            if (nodeTimer.orderValue == 0)
                            {
                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                            }
                            else
                            {
                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                            }
                            break;
                        case Const.eScheduleConditionType.Relay:
                            // "이(가)" writes both Korean subject particles, so the phrase reads
                            // correctly after any unit name; the same form is used by every
                            // relay-like branch below.
                            rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                            if (nodeTimer.orderValue == 0)
                            {
                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                            }
                            else
                            {
                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                            }
                            break;
                        // Register-based conditions: the meaning of orderRegValue,
                        // newOrderRegValue and orderRegAddr2Byte depends on nodeUnit.eUnitType, so
                        // this case dispatches on the unit type and, for multi-value devices, on
                        // the register address. Each measurement branch maps inequaltySign Equal,
                        // More and Less to a plain value (sometimes with "이면" or "상태"), "이상" and
                        // "이하"; any other sign leaves conditionStr empty.
                        case Const.eScheduleConditionType.Unit485:
                            // param1 is a copy of orderRegValue. The Equal branches that print
                            // param1 therefore show the same number as the More and Less branches
                            // that print orderRegValue directly.
                            int param1 = nodeTimer.orderRegValue;
                            int param2 = nodeTimer.newOrderRegValue;
                            // The same integer is cast to both state enums. Enum.ToObject accepts
                            // values that have no named member, and such a value matches no case
                            // label below, so conditionStr stays empty for an unknown code instead
                            // of throwing.
                            Const.eUnitActionState unitState = (Const.eUnitActionState)Enum.ToObject(typeof(Const.eUnitActionState), param1);
                            Const.eUnitRelayAction relayState = (Const.eUnitRelayAction)Enum.ToObject(typeof(Const.eUnitRelayAction), param1);
                            string windDirectionStr = string.Empty;
                            string windDirectionStr2X16 = string.Empty;
                            string windDirectionStr30L = string.Empty;
                            string windDirectionStr5C = string.Empty;
                            switch (nodeUnit.eUnitType)
                            {
                                // Motor units take their condition from eUnitActionState: STOP is
                                // "정지", UP and DOWN are remote ("원격") commands shown with the on
                                // and off descriptions, and ManualUp and ManualDown are controller
                                // ("제어기") actions. Any other state leaves the condition empty
                                // while the "(모터)" subject is kept.
                                case Const.eUnitType.MOTOR_CONTROL:
                                case Const.eUnitType.MOTOR_MTC485_DC:
                                case Const.eUnitType.MOTOR_MTC485_AC:
                                case Const.eUnitType.MT_5AC:
                                case Const.eUnitType.MT_5DC:
                                    rtnString = string.Format("{0}(모터)가 ", nodeUnit.unit_name);
                                    switch (unitState)
                                    {
                                        case Const.eUnitActionState.STOP:
                                            conditionStr = string.Format("{0}", "정지");
                                            break;
                                        case Const.eUnitActionState.UP:
                                            conditionStr = string.Format("원격 {0}", nodeUnit.stateOnDesc);
                                            break;
                                        case Const.eUnitActionState.DOWN:
                                            conditionStr = string.Format("원격 {0}", nodeUnit.stateOffDesc);
                                            break;
                                        case Const.eUnitActionState.ManualUp:
                                            conditionStr = string.Format("제어기 {0}", nodeUnit.stateOnDesc);
                                            break;
                                        case Const.eUnitActionState.ManualDown:
                                            conditionStr = string.Format("제어기 {0}", nodeUnit.stateOffDesc);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // A plain relay only distinguishes ON and OFF; any other
                                // eUnitRelayAction value, such as a combined on-then-off action,
                                // leaves conditionStr empty.
                                case Const.eUnitType.RELAY_CONTROL:
                                    rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                                    if (relayState == Const.eUnitRelayAction.ON)
                                    {
                                        conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                    }
                                    else if (relayState == Const.eUnitRelayAction.OFF)
                                    {
                                        conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                    }

                                    break;
                                // RM_30L chooses its decoding by firmware version. A unitVersion_f
                                // of 1.05 or more reads param1 as an action state, where STOP
                                // means a remote off and LocalOff a controller off; earlier
                                // versions read it as a plain relay ON/OFF. Example: version 1.04
                                // with relay ON prints stateOnDesc with no remote or controller
                                // prefix.
                                case Const.eUnitType.RM_30L:
                                    rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                                    if (nodeUnit.unitVersion_f >= 1.05)
                                    {
                                        switch (unitState)
                                        {
                                            case Const.eUnitActionState.UP:
                                                conditionStr = string.Format("원격 {0}", nodeUnit.stateOnDesc);
                                                break;
                                            case Const.eUnitActionState.STOP:
                                                conditionStr = string.Format("원격 {0}", nodeUnit.stateOffDesc);
                                                break;
                                            case Const.eUnitActionState.ManualUp:
                                                conditionStr = string.Format("제어기 {0}", nodeUnit.stateOnDesc);
                                                break;
                                            case Const.eUnitActionState.LocalOff:
                                                conditionStr = string.Format("제어기 {0}", nodeUnit.stateOffDesc);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if (relayState == Const.eUnitRelayAction.ON)
                                        {
                                            conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                        }
                                        else if (relayState == Const.eUnitRelayAction.OFF)
                                        {
                                            conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                        }
                                    }
                                    break;
                                // MC_220 follows the same two-way decoding as RM_30L, with the
                                // switch-over at unitVersion_f 1.03 instead of 1.05.
                                case Const.eUnitType.MC_220:
                                    rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                                    if (nodeUnit.unitVersion_f >= 1.03)
                                    {
                                        switch (unitState)
                                        {
                                            case Const.eUnitActionState.UP:
                                                conditionStr = string.Format("원격 {0}", nodeUnit.stateOnDesc);
                                                break;
                                            case Const.eUnitActionState.STOP:
                                                conditionStr = string.Format("원격 {0}", nodeUnit.stateOffDesc);
                                                break;
                                            case Const.eUnitActionState.ManualUp:
                                                conditionStr = string.Format("제어기 {0}", nodeUnit.stateOnDesc);
                                                break;
                                            case Const.eUnitActionState.LocalOff:
                                                conditionStr = string.Format("제어기 {0}", nodeUnit.stateOffDesc);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if (relayState == Const.eUnitRelayAction.ON)
                                        {
                                            conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                        }
                                        else if (relayState == Const.eUnitRelayAction.OFF)
                                        {
                                            conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                        }
                                    }
                                    break;
                                // RM_5C2 decodes by the unit's start register: Relay1 uses four
                                // relay actions, Relay9 and Relay10 use the version-dependent
                                // scheme with a 1.04 threshold, and any other address leaves the
                                // condition empty under the "이(가)" subject.
                                case Const.eUnitType.RM_5C2:
                                    rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                                    switch (nodeUnit.req_start_address)
                                    {
                                        case (int)Const.eUnitRelay32lBit.Relay1:
                                            // For Relay1 the four actions print as follows: OFFON
                                            // the on description alone, OFF the off description,
                                            // ON the on and off descriptions in that order, and
                                            // ONOFF the off and on descriptions in that order. Any
                                            // other relay action leaves the condition empty.
                                            if (relayState == Const.eUnitRelayAction.OFFON)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                            }
                                            else if (relayState == Const.eUnitRelayAction.OFF)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                            }
                                            else if (relayState == Const.eUnitRelayAction.ON)
                                            {
                                                conditionStr = string.Format("{0} {1}", nodeUnit.stateOnDesc, nodeUnit.stateOffDesc);
                                            }
                                            else if (relayState == Const.eUnitRelayAction.ONOFF)
                                            {
                                                conditionStr = string.Format("{0} {1}", nodeUnit.stateOffDesc, nodeUnit.stateOnDesc);
                                            }
                                            break;
                                        case (int)Const.eUnitRelay32lBit.Relay9:
                                        case (int)Const.eUnitRelay32lBit.Relay10:
                                            // Relay9 and Relay10 switch from plain ON/OFF to
                                            // remote and controller action states at firmware
                                            // 1.04; the state mapping matches the RM_30L branch.
                                            if (nodeUnit.unitVersion_f >= 1.04)
                                            {
                                                switch (unitState)
                                                {
                                                    case Const.eUnitActionState.UP:
                                                        conditionStr = string.Format("원격 {0}", nodeUnit.stateOnDesc);
                                                        break;
                                                    case Const.eUnitActionState.STOP:
                                                        conditionStr = string.Format("원격 {0}", nodeUnit.stateOffDesc);
                                                        break;
                                                    case Const.eUnitActionState.ManualUp:
                                                        conditionStr = string.Format("제어기 {0}", nodeUnit.stateOnDesc);
                                                        break;
                                                    case Const.eUnitActionState.LocalOff:
                                                        conditionStr = string.Format("제어기 {0}", nodeUnit.stateOffDesc);
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                if (relayState == Const.eUnitRelayAction.ON)
                                                {
                                                    conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                                }
                                                else if (relayState == Const.eUnitRelayAction.OFF)
                                                {
                                                    conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                                }
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // WANGJO_RELAY8 accepts the eight start addresses 600 through 607
                                // and decodes each as ON/OFF; a unit on any other address gets no
                                // condition text.
                                case Const.eUnitType.WANGJO_RELAY8:
                                    rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                                    switch (nodeUnit.req_start_address)
                                    {
                                        case 600:
                                        case 601:
                                        case 602:
                                        case 603:
                                        case 604:
                                        case 605:
                                        case 606:
                                        case 607:
                                            if (relayState == Const.eUnitRelayAction.ON)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                            }
                                            else if (relayState == Const.eUnitRelayAction.OFF)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // The wind-direction units share the "(풍향)" subject and turn
                                // orderRegValue into a direction name with a correction of 0. This
                                // one goes through UnitWindDirection(int, int), which first
                                // divides by 225: orderRegValue 900 gives sector 4 and the
                                // description whose groupKey is "4".
                                case Const.eUnitType.WIND_DIRECTION:
                                    rtnString = string.Format("{0}(풍향)이", nodeUnit.unit_name);
                                    windDirectionStr = FuncStateString.UnitWindDirection(nodeTimer.orderRegValue, 0);
                                    conditionStr = string.Format("{0}", windDirectionStr);
                                    break;
                                // TX_R4_16 passes orderRegValue to its own helper, which uses the
                                // value directly as the sector index with no division: 4 looks up
                                // groupKey "4".
                                case Const.eUnitType.TX_R4_16:
                                    rtnString = string.Format("{0}(풍향)이", nodeUnit.unit_name);
                                    windDirectionStr2X16 = FuncStateString.UnitWindDirectionTX_R4_16(nodeTimer.orderRegValue, 0);
                                    conditionStr = string.Format("{0}", windDirectionStr2X16);
                                    break;
                                // PR_3000_FXJT_N01 uses its helper that wraps negative sectors by
                                // 8 instead of 16; with a correction of 0 the sector is
                                // orderRegValue itself.
                                case Const.eUnitType.PR_3000_FXJT_N01:
                                    rtnString = string.Format("{0}(풍향)이", nodeUnit.unit_name);
                                    windDirectionStr30L = FuncStateString.UnitWindDirectionPR_3000_FXJT_N01(nodeTimer.orderRegValue, 0);
                                    conditionStr = string.Format("{0}", windDirectionStr30L);
                                    break;
                                // WIND_SPEED thresholds are stored in hundredths: orderRegValue
                                // 350 divided by 100.0f prints "3.5m/s 이상" for More. Dividing by a
                                // float literal keeps the fraction that integer division would
                                // drop.
                                case Const.eUnitType.WIND_SPEED:
                                    rtnString = string.Format("{0}(풍속)이", nodeUnit.unit_name);
                                    if (nodeTimer.inequaltySign == Const.eComparisonCondtion.Equal)
                                    {
                                        conditionStr = string.Format("{0}m/s 이면", nodeTimer.orderRegValue / 100.0f);
                                    }
                                    else if (nodeTimer.inequaltySign == Const.eComparisonCondtion.More)
                                    {
                                        conditionStr = string.Format("{0}m/s 이상", nodeTimer.orderRegValue / 100.0f);
                                    }
                                    else if (nodeTimer.inequaltySign == Const.eComparisonCondtion.Less)
                                    {
                                        conditionStr = string.Format("{0}m/s 이하", nodeTimer.orderRegValue / 100.0f);
                                    }
                                    break;
                                // FX_R4 and PR_3000_FSJT_N01 store wind speed in tenths, so 35
                                // prints as 3.5 m/s; the comparison wording is the same as for
                                // WIND_SPEED.
                                case Const.eUnitType.FX_R4:
                                case Const.eUnitType.PR_3000_FSJT_N01:
                                    rtnString = string.Format("{0}(풍속)이", nodeUnit.unit_name);
                                    if (nodeTimer.inequaltySign == Const.eComparisonCondtion.Equal)
                                    {
                                        conditionStr = string.Format("{0}m/s 이면", nodeTimer.orderRegValue / 10.0f);
                                    }
                                    else if (nodeTimer.inequaltySign == Const.eComparisonCondtion.More)
                                    {
                                        conditionStr = string.Format("{0}m/s 이상", nodeTimer.orderRegValue / 10.0f);
                                    }
                                    else if (nodeTimer.inequaltySign == Const.eComparisonCondtion.Less)
                                    {
                                        conditionStr = string.Format("{0}m/s 이하", nodeTimer.orderRegValue / 10.0f);
                                    }
                                    break;
                                // ICTS_TEMP prints newOrderRegValue unscaled in degrees: 25 with
                                // More gives "25도 이상".
                                case Const.eUnitType.ICTS_TEMP:
                                    rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            // The Equal case prints just the number and "도"; the
                                            // ending added after the switch supplies the rest, so
                                            // with no hold time the sentence reads "name(온도)가 25도
                                            // 상태이면".
                                            conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // These four temperature/humidity models pick the quantity from
                                // orderRegAddr2Byte. Humidity prints orderRegValue (param1 for
                                // Equal, the same number) unscaled as a percentage; temperature
                                // prints newOrderRegValue divided by 10. Addresses other than the
                                // two named ones leave the subject as the bare unit name and the
                                // condition empty.
                                case Const.eUnitType.CONOTEC_TEMP:
                                case Const.eUnitType.CONOTEC_TEMP_HUMI:
                                case Const.eUnitType.FOX_300AR1:
                                case Const.eUnitType.FOX_8300R1:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eFoxBitHumidity.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% 상태", param1);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eFoxBitHumidity.Temperature://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    // newOrderRegValue / 10.0f is a float division, so
                                                    // -53 prints "-5.3도" and 250 prints "25도", because
                                                    // default float formatting drops a zero fraction.
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // DSFOX_XR10 only handles its temperature address, in tenths of a
                                // degree from newOrderRegValue; any other address keeps the bare
                                // unit name.
                                case Const.eUnitType.DSFOX_XR10:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eDSFoxXR10BitHumidity.Temperature://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // FS_600R has four addresses with different scales: humidity
                                // orderRegValue / 10 (655 gives 65.5%), temperature
                                // newOrderRegValue / 10, and lux and CO2 printed from
                                // newOrderRegValue with no scaling.
                                case Const.eUnitType.FS_600R:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eFS600RBitHumidity.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% 상태", param1 / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eFS600RBitHumidity.Temperature://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eFS600RBitHumidity.Lux://조도
                                            rtnString = string.Format("{0}(조도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}Lux", nodeTimer.newOrderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}Lux 이상", nodeTimer.newOrderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}Lux 이하", nodeTimer.newOrderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eFS600RBitHumidity.CO2://CO2
                                            rtnString = string.Format("{0}(CO2)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm", nodeTimer.newOrderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.newOrderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.newOrderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // GTX32C: CO2 in ppm from newOrderRegValue unscaled, temperature
                                // newOrderRegValue / 10, humidity orderRegValue / 10 (param1 / 10
                                // for Equal, the same value).
                                case Const.eUnitType.GTX32C:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eGTX32CBIt.CO2://CO2
                                            rtnString = string.Format("{0}(CO2)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm", nodeTimer.newOrderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.newOrderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.newOrderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eGTX32CBIt.Temperature://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eGTX32CBIt.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% 상태", param1 / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // P5507 has a single quantity, so there is no address switch; the
                                // lux threshold is newOrderRegValue unscaled.
                                case Const.eUnitType.P5507:
                                    rtnString = string.Format("{0}(조도)가", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}Lux", nodeTimer.newOrderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}Lux 이상", nodeTimer.newOrderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}Lux 이하", nodeTimer.newOrderRegValue);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // IS_TM_485_NH_200 stores both gases in hundredths of a ppm:
                                // orderRegValue 125 prints "1.25ppm". The ammonia Equal text adds
                                // "상태" after the unit, the hydrogen sulfide one does not.
                                case Const.eUnitType.IS_TM_485_NH_200:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eISTM485NH200BitAmmonia.Ammonia://암모니아
                                            rtnString = string.Format("{0}(암모니아)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm 상태", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eISTM485NH200BitAmmonia.Hydrogensulfide://황화수소
                                            rtnString = string.Format("{0}(황화수소)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // FOX_2001FR and ENV_TEMP_HUMI use literal addresses rather than
                                // an enum: 0 and 1 are temperature from newOrderRegValue / 10, and
                                // 2 is humidity from orderRegValue / 10. The Equal humidity text
                                // keeps a trailing space after the percent sign.
                                case Const.eUnitType.FOX_2001FR:
                                case Const.eUnitType.ENV_TEMP_HUMI:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case 0://온도
                                        case 1://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case 2://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% ", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // EC10_SOIL_C mixes scales per address: temperature
                                // newOrderRegValue / 100 (2350 gives 23.5도), water content
                                // orderRegValue / 100 with a full-width percent sign, EC
                                // orderRegValue / 1000 in dS/m, and salinity and TDS unscaled in
                                // mg/L.
                                case Const.eUnitType.EC10_SOIL_C:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eEC10Decode.TEMPERTRUE:
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEC10Decode.WATER_CONTENT:
                                            rtnString = string.Format("{0}(수분)이", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}％", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}％ 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}％ 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEC10Decode.EC:
                                            rtnString = string.Format("{0}(EC)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    // EC in thousandths: 1500 / 1000.0f prints 1.5 and
                                                    // 800 prints 0.8.
                                                    conditionStr = string.Format("{0}dS/m", nodeTimer.orderRegValue / 1000.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}dS/m 이상", nodeTimer.orderRegValue / 1000.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}dS/m 이하", nodeTimer.orderRegValue / 1000.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEC10Decode.SALINITY:
                                            rtnString = string.Format("{0}(염도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}mg/L", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}mg/L 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}mg/L 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEC10Decode.TDS:
                                            rtnString = string.Format("{0}(TDS)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}mg/L", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}mg/L 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}mg/L 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // ECTHNKPH_N01_TR_2: water content orderRegValue / 10, temperature
                                // newOrderRegValue / 10, EC unscaled in us/cm, and pH
                                // orderRegValue / 10 (65 gives 6.5pH).
                                case Const.eUnitType.ECTHNKPH_N01_TR_2:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eECTHNKPH_N01_TR_2Decode.WATER_CONTENT:
                                            rtnString = string.Format("{0}(수분)이", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}％", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}％ 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}％ 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eECTHNKPH_N01_TR_2Decode.TEMPERTRUE:
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eECTHNKPH_N01_TR_2Decode.EC:
                                            rtnString = string.Format("{0}(EC)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}us/cm", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}us/cm 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}us/cm 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eECTHNKPH_N01_TR_2Decode.PH:
                                            rtnString = string.Format("{0}(pH)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}pH", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}pH 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}pH 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // pE_200A stores pH and EC in hundredths: orderRegValue 650 gives
                                // "6.5pH" and 125 gives "1.25ms/cm".
                                case Const.eUnitType.pE_200A:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.ePE200ABitAddres.PH:
                                            rtnString = string.Format("{0}(pH)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}pH", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}pH 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}pH 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.ePE200ABitAddres.EC:
                                            rtnString = string.Format("{0}(EC)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ms/cm", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ms/cm 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ms/cm 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // PE_300: EC unscaled in ㎲/cm, pH orderRegValue / 100, and
                                // temperature orderRegValue / 10 with a ℃ sign. It is the only
                                // temperature branch in this switch that reads orderRegValue
                                // instead of newOrderRegValue.
                                case Const.eUnitType.PE_300:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.ePE300BitAddress.EC:
                                            rtnString = string.Format("{0}(EC)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}㎲/cm", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}㎲/cm 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}㎲/cm 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.ePE300BitAddress.PH:
                                            rtnString = string.Format("{0}(pH)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}pH", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}pH 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}pH 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.ePE300BitAddress.Temperature:
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}℃", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}℃ 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}℃ 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // KD5870B, RS_CO2_N01_2 and SM7870B share one CO2 branch with no
                                // address switch; the ppm threshold is printed unscaled, param1
                                // and orderRegValue being the same number.
                                case Const.eUnitType.KD5870B:
                                case Const.eUnitType.RS_CO2_N01_2:
                                case Const.eUnitType.SM7870B:
                                    rtnString = string.Format("{0}(CO2)가", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}ppm", param1);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}ppm 이상", nodeTimer.orderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}ppm 이하", nodeTimer.orderRegValue);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // JF_PRESSURE stores pressure in thousandths: orderRegValue 250
                                // prints "0.25Mpa".
                                case Const.eUnitType.JF_PRESSURE:
                                    rtnString = string.Format("{0}(압력)이", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}Mpa", nodeTimer.orderRegValue / 1000.0f);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}Mpa 이상", nodeTimer.orderRegValue / 1000.0f);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}Mpa 이하", nodeTimer.orderRegValue / 1000.0f);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // PYR20 and ZTS_300AL_RA_N01 print irradiance in W/m2 unscaled;
                                // their subject carries no particle after the tag, as does the
                                // ALS20 subject below.
                                case Const.eUnitType.PYR20:
                                case Const.eUnitType.ZTS_300AL_RA_N01:
                                    rtnString = string.Format("{0}(일사량)", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}W/m2", nodeTimer.orderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}W/m2 이상", nodeTimer.orderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}W/m2 이하", nodeTimer.orderRegValue);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // ALS20 prints lux from orderRegValue unscaled, with no address
                                // switch.
                                case Const.eUnitType.ALS20:
                                    rtnString = string.Format("{0}(조도)", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}Lux", nodeTimer.orderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}Lux 이상", nodeTimer.orderRegValue);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}Lux 이하", nodeTimer.orderRegValue);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // AUTONICS_THD stores both values in hundredths: temperature
                                // newOrderRegValue 2356 gives 23.56도, and humidity orderRegValue
                                // 4550 gives 45.5%.
                                case Const.eUnitType.AUTONICS_THD:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {

                                        case (int)Const.eAutonicstiTHDInputBitAdresses.TemperatureInput://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eAutonicstiTHDInputBitAdresses.HumidityResistEID://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% ", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // ZL_7850R: temperature newOrderRegValue / 10 and humidity
                                // orderRegValue / 10; other addresses keep the bare subject and
                                // empty condition.
                                case Const.eUnitType.ZL_7850R:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {

                                        case (int)Const.eZL7850RDecode.Temperatrue://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eZL7850RDecode.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% ", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // FTM01 uses the same tenths scaling as ZL_7850R; the case order
                                // has no effect because each address matches exactly one label.
                                case Const.eUnitType.FTM01:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {

                                        case (int)Const.eFTM01Decode.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% ", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eFTM01Decode.Temperatrue://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // CNT_TM100 follows the same tenths scaling for temperature and
                                // humidity, reading the temperature from newOrderRegValue.
                                case Const.eUnitType.CNT_TM100:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eCW_TM100Decode.Temperatrue://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCW_TM100Decode.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% ", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // CNT_TMC100 reports four channels; the four temperature addresses
                                // share one label and the four humidity addresses another, so the
                                // text does not say which channel the condition watches. Values
                                // are tenths, as for CNT_TM100.
                                case Const.eUnitType.CNT_TMC100:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eCNTTMC100Decode.Temperatrue1://온도
                                        case (int)Const.eCNTTMC100Decode.Temperatrue2://온도
                                        case (int)Const.eCNTTMC100Decode.Temperatrue3://온도
                                        case (int)Const.eCNTTMC100Decode.Temperatrue4://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCNTTMC100Decode.Humidity1://습도
                                        case (int)Const.eCNTTMC100Decode.Humidity2://습도
                                        case (int)Const.eCNTTMC100Decode.Humidity3://습도
                                        case (int)Const.eCNTTMC100Decode.Humidity4://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% ", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // SM_BCT combines a two-state blackout input with two
                                // measurements: the blackout address reads orderRegValue as 0 for
                                // stateOffDesc and anything else for stateOnDesc, temperature is
                                // newOrderRegValue / 10, and current is orderRegValue / 10 amperes
                                // (125 gives 12.5A).
                                case Const.eUnitType.SM_BCT:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eSMBTCAddress.Blackout://정전
                                            rtnString = string.Format("{0}(정전)이", nodeUnit.unit_name);
                                            if (nodeTimer.orderRegValue == 0)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                            }
                                            else
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                            }
                                            break;
                                        case (int)Const.eSMBTCAddress.Temperature://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eSMBTCAddress.Current://전류
                                            rtnString = string.Format("{0}(전류)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}A ", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}A 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}A 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // SM_420 moisture divides orderRegValue by the unit's own
                                // unit_correction_value and prints stateOnDesc as the unit: 455
                                // with a correction of 10 gives "45.5". The * 1.0f makes this a
                                // float division, which does not throw on a zero correction but
                                // yields infinity or NaN. DC current and voltage use a fixed
                                // divisor of 100.
                                case Const.eUnitType.SM_420:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eSM420Address.MoistureHumidity://습도
                                            rtnString = string.Format("{0}가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}{1}", nodeTimer.orderRegValue / (nodeUnit.unit_correction_value * 1.0f), nodeUnit.stateOnDesc);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}{1} 이상", nodeTimer.orderRegValue / (nodeUnit.unit_correction_value * 1.0f), nodeUnit.stateOnDesc);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}{1} 이하", nodeTimer.orderRegValue / (nodeUnit.unit_correction_value * 1.0f), nodeUnit.stateOnDesc);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eSM420Address.DC420Current://DC전류
                                            rtnString = string.Format("{0}(DC전류)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}A", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}A 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}A 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eSM420Address.DC420Voltage://DC전압
                                            rtnString = string.Format("{0}(DC전압)이", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}V ", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}V 이상", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}V 이하", nodeTimer.orderRegValue / 100.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // ENVIRONMENTAL_MON: temperature newOrderRegValue / 10 and
                                // humidity orderRegValue / 10, while the KeepFromTheDirt address
                                // (shown as 조도) and both particulate addresses are printed
                                // unscaled. Equal cases here end with "상태".
                                case Const.eUnitType.ENVIRONMENTAL_MON:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eEnvironmentMonitorAddress.TemperatureDivide10://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도 상태", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEnvironmentMonitorAddress.HumidityDivide10://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% 상태", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEnvironmentMonitorAddress.KeepFromTheDirt://조도
                                            rtnString = string.Format("{0}(조도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}Lux 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}Lux 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}Lux 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEnvironmentMonitorAddress.PM2_5://초미세먼지
                                            rtnString = string.Format("{0}(초미세먼지)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ug/㎥ 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ug/㎥ 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ug/㎥ 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eEnvironmentMonitorAddress.PM10://미세먼지10
                                            rtnString = string.Format("{0}(미세먼지)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ug/㎥ 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ug/㎥ 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ug/㎥ 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // CWT_SAQ: the PM10Hot, PM10Cold, PM2_5Hot, PM2_5Cold and
                                // GasSensorPower addresses break without setting anything, so the
                                // subject stays the bare unit name and the condition empty. The
                                // other addresses use tenths for humidity, temperature and
                                // pressure and raw values for particulates, lux and gases.
                                case Const.eUnitType.CWT_SAQ:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eCWTSAQDecode.PM10Hot:
                                        case (int)Const.eCWTSAQDecode.PM10Cold:
                                        case (int)Const.eCWTSAQDecode.PM2_5Hot:
                                        case (int)Const.eCWTSAQDecode.PM2_5Cold:
                                        case (int)Const.eCWTSAQDecode.GasSensorPower:
                                            break;
                                        case (int)Const.eCWTSAQDecode.PM10://초미세먼지
                                            rtnString = string.Format("{0}(초미세먼지)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ug/㎥ 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ug/㎥ 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ug/㎥ 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.PM2_5://미세먼지
                                            rtnString = string.Format("{0}(미세먼지)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ug/㎥ 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ug/㎥ 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ug/㎥ 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.Humidity://습도
                                            rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}% 상태", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}% 이상", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}% 이하", nodeTimer.orderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.Temperatrue://온도
                                            rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}도 상태", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}도 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}도 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.Press://압력
                                            rtnString = string.Format("{0}(압력)이", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}Kpa 상태", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}Kpa 이상", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}Kpa 이하", nodeTimer.newOrderRegValue / 10.0f);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.Illumination://조도
                                            rtnString = string.Format("{0}(조도)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}Lux 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}Lux 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}Lux 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.CO2:
                                            rtnString = string.Format("{0}(CO2)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.H2S:
                                            rtnString = string.Format("{0}(H2S)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        case (int)Const.eCWTSAQDecode.NH3:
                                            rtnString = string.Format("{0}(NH3)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0}ppm 상태", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0}ppm 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0}ppm 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // DI_W06 and DI_D04 print a raw value only for the Bit14 address;
                                // every other address is treated as a relay and shows its ON/OFF
                                // description, so this default case produces real text rather than
                                // acting as a fallback.
                                case Const.eUnitType.DI_W06:
                                case Const.eUnitType.DI_D04:
                                    switch (nodeTimer.orderRegAddr2Byte)
                                    {
                                        case (int)Const.eDIAddress.Bit14:
                                            rtnString = string.Format("{0}(DI)가", nodeUnit.unit_name);
                                            switch (nodeTimer.inequaltySign)
                                            {
                                                case Const.eComparisonCondtion.Equal:
                                                    conditionStr = string.Format("{0} ", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.More:
                                                    conditionStr = string.Format("{0} 이상", nodeTimer.orderRegValue);
                                                    break;
                                                case Const.eComparisonCondtion.Less:
                                                    conditionStr = string.Format("{0} 이하", nodeTimer.orderRegValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            break;
                                        default:
                                            rtnString = string.Format("{0}이(가)", nodeUnit.unit_name);
                                            if (relayState == Const.eUnitRelayAction.ON)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                            }
                                            else if (relayState == Const.eUnitRelayAction.OFF)
                                            {
                                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                            }
                                            break;
                                    }
                                    break;
                                // Unit types without a case keep the bare unit name and an empty
                                // condition.
                                default:
                                    break;
                            }
                            break;
                        // Humidity conditions pick their wording from the unit's purpose code,
                        // parsed into eEnvironmentSensor by ExternalMethod.ParseEnum; purposes
                        // other than TEMPERATURE_HUMIDITY and SUPPLY leave the condition empty.
                        // Thresholds here come from orderValue, followed by a code-table suffix
                        // fetched at the top of the method.
                        case Const.eScheduleConditionType.Humidity:
                            Const.eEnvironmentSensor humidityScheduleCase = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(nodeUnit.nodePurpose.codeValue);
                            switch (humidityScheduleCase)
                            {
                                case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                    rtnString = string.Format("{0}(습도)가", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}{1} 상태", nodeTimer.orderValue, HumiDecimal);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}{1} 이상", nodeTimer.orderValue, HumiDecimal);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}{1} 이하", nodeTimer.orderValue, HumiDecimal);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case Const.eEnvironmentSensor.SUPPLY:
                                    rtnString = string.Format("{0}(누적유량)가", nodeUnit.unit_name);
                                    // For cumulative flow, orderValue is multiplied by 1000 and
                                    // divided by the condition unit's io_toggle_time in integer
                                    // arithmetic: 5 with io_toggle_time 250 gives 5000 / 250 = 20.
                                    // A zero io_toggle_time throws DivideByZeroException, which
                                    // the outer catch logs. Equal prints orderValue itself, while
                                    // More and Less print the converted number.
                                    int toggleTime = nodeTimer.orderValue;
                                    toggleTime = toggleTime * 1000 / nodeTimer.nodeUnitCondition.io_toggle_time; //현재 유량상태

                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}{1} 상태", nodeTimer.orderValue, supplyDecimal);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}{1} 이상", toggleTime, supplyDecimal);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}{1} 이하", toggleTime, supplyDecimal);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        // Tempertrue conditions also dispatch on the purpose code: TEMPERATURE and
                        // TEMPERATURE_HUMIDITY append tempDecimal, ILLUMINATION prints orderValue
                        // with no suffix, and SUPPLY converts through io_toggle_time. Other
                        // purposes leave the condition empty.
                        case Const.eScheduleConditionType.Tempertrue:
                            Const.eEnvironmentSensor tempertrueScheduleCase = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(nodeUnit.nodePurpose.codeValue);
                            switch (tempertrueScheduleCase)
                            {
                                case Const.eEnvironmentSensor.TEMPERATURE:
                                case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                    rtnString = string.Format("{0}(온도)가", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}{1} 상태", nodeTimer.orderValue, tempDecimal);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}{1} 이상", nodeTimer.orderValue, tempDecimal);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}{1} 이하", nodeTimer.orderValue, tempDecimal);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // Illumination has no code-table suffix, and its Equal text has no
                                // space before "상태".
                                case Const.eEnvironmentSensor.ILLUMINATION:
                                    rtnString = string.Format("{0}(조도)가", nodeUnit.unit_name);
                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}상태", nodeTimer.orderValue);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0} 이상", nodeTimer.orderValue);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0} 이하", nodeTimer.orderValue);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case Const.eEnvironmentSensor.SUPPLY:
                                    rtnString = string.Format("{0}(유량)가", nodeUnit.unit_name);
                                    // Unlike the cumulative-flow case under Humidity, this divides
                                    // orderValue by io_toggle_time without the factor of 1000 and
                                    // uses the result for all three comparisons: 500 with
                                    // io_toggle_time 250 gives 2. Integer division truncates, so
                                    // 499 gives 1, and a zero io_toggle_time throws into the outer
                                    // catch.
                                    int toggleTime = nodeTimer.orderValue;
                                    toggleTime /= nodeTimer.nodeUnitCondition.io_toggle_time;

                                    switch (nodeTimer.inequaltySign)
                                    {
                                        case Const.eComparisonCondtion.Equal:
                                            conditionStr = string.Format("{0}{1} 상태", toggleTime, supplyDecimal);
                                            break;
                                        case Const.eComparisonCondtion.More:
                                            conditionStr = string.Format("{0}{1} 이상", toggleTime, supplyDecimal);
                                            break;
                                        case Const.eComparisonCondtion.Less:
                                            conditionStr = string.Format("{0}{1} 이하", toggleTime, supplyDecimal);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        // Water level reads orderValue as on/off: 0 selects stateOffDesc, anything
                        // else stateOnDesc.
                        case Const.eScheduleConditionType.WaterLevel:
                            rtnString = string.Format("{0}(수위센서)가", nodeUnit.unit_name);
                            if (nodeTimer.orderValue == 0)
                            {
                                conditionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                            }
                            else
                            {
                                conditionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                            }
                            break;
                        // Virtual registers print orderRegValue unscaled with the comparison word;
                        // there is no per-address decoding.
                        case Const.eScheduleConditionType.Virtual485:
                            rtnString = string.Format("{0}(가상)이", nodeUnit.unit_name);

                            switch (nodeTimer.inequaltySign)
                            {
                                case Const.eComparisonCondtion.Equal:
                                    conditionStr = string.Format("{0} ", nodeTimer.orderRegValue);
                                    break;
                                case Const.eComparisonCondtion.More:
                                    conditionStr = string.Format("{0} 이상", nodeTimer.orderRegValue);
                                    break;
                                case Const.eComparisonCondtion.Less:
                                    conditionStr = string.Format("{0} 이하", nodeTimer.orderRegValue);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            // Condition types without a named case are read by their numeric
                            // value: 31 to 45 address bits 1 to 15 of a real unit, and 71 to 85
                            // the same bits of a virtual one. Subtracting 30 or 70 gives the
                            // 1-based bit, so 33 becomes "3/15 Bit가  ON" when orderRegValue is 1;
                            // any other orderRegValue prints OFF. Values outside both ranges keep
                            // the bare unit name.
                            int conditionTypeValue = (int)nodeTimer.eConditionType;
                            if (conditionTypeValue >= 31 && conditionTypeValue <= 45)
                            {
                                rtnString = string.Format("{0}이", nodeUnit.unit_name);
                                int bitIndex = conditionTypeValue - 30;
                                // The format leaves two spaces before the state word; bit 15
                                // corresponds to condition value 45 here and 85 in the virtual
                                // range.
                                conditionStr = string.Format("{0}/15 Bit가  {1}", bitIndex, nodeTimer.orderRegValue == 1 ? "ON" : "OFF");
                            }
                            else if (conditionTypeValue >= 71 && conditionTypeValue <= 85)
                            {
                                rtnString = string.Format("{0}(가상)이", nodeUnit.unit_name);
                                int virtualBitIndex = conditionTypeValue - 70;
                                conditionStr = string.Format("{0}/15 Bit가  {1}", virtualBitIndex, nodeTimer.orderRegValue == 1 ? "ON" : "OFF");
                            }
                            break;
                    }
                }

                // The ending depends on how long the condition must hold. A positive
                // orderKeepSecond is split by TimeDivisionString with minute and second labels, so
                // 90 becomes "1분 30초". Humidity and Tempertrue then read "1분 30초간 유지되면", and every
                // other type reads "상태로 1분 30초간 유지되면".
                if (nodeTimer.orderKeepSecond > 0)
                {
                    timerStr = TimeDivisionString(nodeTimer.orderKeepSecond, "분", "초"); ;
                    switch (nodeTimer.eConditionType)
                    {
                        case Const.eScheduleConditionType.Humidity:
                        case Const.eScheduleConditionType.Tempertrue:
                            if (conditionStr.IndexOf("이상") >= 0)
                            {
                                timerStr = string.Format("{0}간 유지되면", timerStr);
                            }
                            else
                            {
                                timerStr = string.Format("{0}간 유지되면", timerStr);
                            }
                            break;
                        default:
                            // Non-threshold types put "상태로" before the duration, giving for
                            // example "stateOnDesc 상태로 30초간 유지되면" once the parts are joined.
                            timerStr = string.Format("상태로 {0}간 유지되면", timerStr);
                            break;
                    }
                }
                else
                {
                    // Zero or negative orderKeepSecond means no hold time: Humidity and Tempertrue
                    // end in "이면", and every other type, None included, ends in "상태이면".
                    switch (nodeTimer.eConditionType)
                    {
                        case Const.eScheduleConditionType.Humidity:
                        case Const.eScheduleConditionType.Tempertrue:
                            timerStr = string.Format("이면");
                            break;
                        default:
                            timerStr = string.Format("상태이면");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception; the return below still runs with the parts as far as they
                // were built.
                FuncLog.LogWrite(ex);
            }
            // Joins the three parts with single spaces. Example: subject "Unit1(온도)가", condition
            // "25.3도 이상" and ending "이면" give "Unit1(온도)가 25.3도 이상 이면".
            return string.Format("{0} {1} {2}", rtnString, conditionStr, timerStr);
        }

        /// <summary>
        /// 몇분 몇초 텍스트 구분
        /// </summary>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public static string TimeDivisionString(int pValue, string pTimeStr1 = "분", string pTimeStr2 = "초")
        {
            // Splits a positive count into a quotient and a remainder of 60 and labels them with
            // the caller's units: EventUnitCondition passes seconds with 분/초, and
            // StartEndTimeCycle passes minutes with 시간/분.
            int min = pValue / 60; //분
            int sec = pValue % 60; //초
            string rtnString = string.Empty;
            // Zero or negative input returns the empty string, so no negative duration is ever
            // formatted.
            if (pValue > 0)
            {
                // Examples with the default labels: 125 gives "2분 5초", 120 gives "2분" with the
                // zero seconds dropped, and 45 gives "45초".
                if (min > 0 && sec > 0)
                {
                    rtnString = string.Format("{0}{1} {2}{3}", min, pTimeStr1, sec, pTimeStr2);
                }
                else if (min > 0)
                {
                    rtnString = string.Format("{0}{1}", min, pTimeStr1);
                }
                else if (sec > 0)
                {
                    rtnString = string.Format("{0}{1}", sec, pTimeStr2);
                }
                else
                {
                    rtnString = string.Format("{0}{1}", pValue, pTimeStr2);
                }
            }
            return rtnString;
        }

        /// <summary>
        /// 이벤트 설정 동작
        /// </summary>
        /// <param name="nodeTimer"></param>
        /// <param name="nodeUnit"></param>
        /// <returns></returns>
        public static string EventUnitAction(NodeModeSetting nodeTimer, NodeUnit nodeUnit)
        {
            // Builds the action half of an event sentence in the same subject-plus-phrase shape as
            // EventUnitCondition. actionStr2 holds the second, opposite label for relay actions
            // that mention both states.
            string rtnString = string.Empty;
            string actionStr = string.Empty;
            string actionStr2 = string.Empty;
            try
            {
                // No action returns "동작 없음" followed by a single trailing space, since actionStr
                // stays empty.
                if (nodeTimer.eActionType == Const.eScheduleActionType.None)
                {
                    rtnString = "동작 없음";
                }
                else
                {
                    // Starting subject for every action type; the Relay case writes the same text
                    // again, and unit types without a case below keep it.
                    rtnString = string.Format("{0}", nodeUnit.unit_name);
                    switch (nodeTimer.eActionType)
                    {
                        // Relay actions read actionValue: 0 shows stateOffDesc, 1 shows
                        // stateOnDesc, and any other value the generic "동작".
                        case Const.eScheduleActionType.Relay:
                            rtnString = string.Format("{0}", nodeUnit.unit_name);
                            if (nodeTimer.actionValue == 0)
                            {
                                actionStr = string.Format("{0}", nodeUnit.stateOffDesc); ;
                            }
                            else
                            {
                                if (nodeTimer.actionValue == 1)
                                {
                                    actionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                }
                                else
                                {
                                    actionStr = string.Format("{0}", "동작");
                                }
                            }
                            break;
                        // IR actions, direct or over the 485 bus, show no state, so both print the
                        // "(IR)" tag with "동작".
                        case Const.eScheduleActionType.IR:
                            rtnString = string.Format("{0}(IR)", nodeUnit.unit_name);
                            actionStr = "동작";
                            break;
                        case Const.eScheduleActionType.IR_485:
                            rtnString = string.Format("{0}(IR)", nodeUnit.unit_name);
                            actionStr = "동작";
                            break;
                        case Const.eScheduleActionType.Unit485:

                            // Both enums are cast from actionRegValue1 through Enum.ToObject,
                            // which accepts unnamed values; the motor branch reads unitState,
                            // while the relay branch below takes its action from actionKey
                            // instead.
                            Const.eUnitMotorAction unitState = (Const.eUnitMotorAction)Enum.ToObject(typeof(Const.eUnitMotorAction), nodeTimer.actionRegValue1);
                            Const.eUnitRelayAction relayState = (Const.eUnitRelayAction)Enum.ToObject(typeof(Const.eUnitRelayAction), nodeTimer.actionRegValue1);

                            switch (nodeUnit.eUnitType)
                            {
                                // Motors: STOP, UP and DOWN map to "정지", stateOnDesc and
                                // stateOffDesc; any other value leaves the action empty before the
                                // optional delayed stop is appended.
                                case Const.eUnitType.MOTOR_CONTROL:
                                case Const.eUnitType.MOTOR_MTC485_DC:
                                case Const.eUnitType.MOTOR_MTC485_AC:
                                case Const.eUnitType.MT_5AC:
                                case Const.eUnitType.MT_5DC:
                                    rtnString = string.Format("{0}(모터)", nodeUnit.unit_name);
                                    if (unitState == Const.eUnitMotorAction.STOP)
                                    {
                                        actionStr = string.Format("{0}", "정지");
                                    }
                                    else if (unitState == Const.eUnitMotorAction.UP)
                                    {
                                        actionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                    }
                                    else if (unitState == Const.eUnitMotorAction.DOWN)
                                    {
                                        actionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                    }

                                    // A positive actionRegValue2 appends an automatic stop after a
                                    // delay whose unit comes from actionKey parsed as
                                    // eUnitMotorAction, not from the state above. The _S and _M
                                    // kinds show seconds and minutes, as in "stateOnDesc 5초 이후
                                    // 정지"; keys of other kinds add nothing.
                                    if (nodeTimer.actionRegValue2 > 0)
                                    {
                                        var type = ExternalMethod.ParseEnum<Const.eUnitMotorAction>(nodeTimer.actionKey);
                                        switch (type)
                                        {
                                            case Const.eUnitMotorAction.UP_STOP:
                                            case Const.eUnitMotorAction.DOWN_STOP:
                                                // The "{1}00ms" pattern glues two zeros after the
                                                // stored number, so the count is in hundreds of
                                                // milliseconds: 5 prints "500ms" and 12 prints
                                                // "1200ms".
                                                actionStr = string.Format("{0} {1}00ms 이후 {2}", actionStr, nodeTimer.actionRegValue2, "정지");
                                                break;
                                            case Const.eUnitMotorAction.UP_STOP_S:
                                            case Const.eUnitMotorAction.DOWN_STOP_S:
                                                actionStr = string.Format("{0} {1}초 이후 {2}", actionStr, nodeTimer.actionRegValue2, "정지");
                                                break;
                                            case Const.eUnitMotorAction.UP_STOP_M:
                                            case Const.eUnitMotorAction.DOWN_STOP_M:
                                                actionStr = string.Format("{0} {1}분 이후 {2}", actionStr, nodeTimer.actionRegValue2, "정지");
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                                case Const.eUnitType.RELAY_CONTROL:
                                case Const.eUnitType.RM_30L:
                                case Const.eUnitType.MC_220:
                                case Const.eUnitType.RM_5C2:
                                    // Relay-type units build an on label and an off label first.
                                    // When stateOnDesc equals stateOffDesc the two could not be
                                    // told apart in the text, so the generic "ON" and "OFF" are
                                    // used instead.
                                    rtnString = string.Format("{0}(릴레이)", nodeUnit.unit_name);
                                    if (nodeUnit.stateOnDesc == nodeUnit.stateOffDesc)
                                    {
                                        actionStr = "ON";
                                        actionStr2 = "OFF";
                                    }
                                    else
                                    {
                                        actionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                        actionStr2 = string.Format("{0}", nodeUnit.stateOffDesc);
                                    }
                                    // The action kind is parsed from actionKey. Simple kinds pick
                                    // one label or print both in switching order, BUTTON kinds add
                                    // a delay between two switches, and ACTION_KEEP kinds describe
                                    // a repeating on/off cycle. A key matching no case leaves
                                    // actionStr as the plain on label.
                                    switch (ExternalMethod.ParseEnum<Const.eUnitRelayAction>(nodeTimer.actionKey))
                                    {
                                        // OFF and OFFOFF show the off label and ON and ONON the on
                                        // label; ONOFF prints the on label then the off label, and
                                        // OFFON the reverse.
                                        case Const.eUnitRelayAction.OFF:
                                            actionStr = string.Format("{0}", actionStr2);
                                            break;
                                        case Const.eUnitRelayAction.ON:
                                            actionStr = string.Format("{0}", actionStr);
                                            break;
                                        case Const.eUnitRelayAction.ONON:
                                            actionStr = string.Format("{0}", actionStr);
                                            break;
                                        case Const.eUnitRelayAction.ONOFF:
                                            actionStr = string.Format("{0} {1}", actionStr, actionStr2);
                                            break;
                                        case Const.eUnitRelayAction.OFFON:
                                            actionStr = string.Format("{0} {1}", actionStr2, actionStr);
                                            break;
                                        case Const.eUnitRelayAction.OFFOFF:
                                            actionStr = string.Format("{0}", actionStr2);
                                            break;
                                        case Const.eUnitRelayAction.SETTING_ACTION:
                                            // SETTING_ACTION prints the fixed "설정 동작" text in
                                            // place of either label.
                                            actionStr = string.Format("{0}", "설정 동작");
                                            break;

                                        case Const.eUnitRelayAction.BUTTON_ON:      //설정시간 OFF 이후 ON
                                            // BUTTON kinds print one switch, a delay from
                                            // actionRegValue2, then the opposite switch. Plain
                                            // BUTTON kinds store tenths of a second: 25 gives "off
                                            // 2.5초 이후 on" for BUTTON_ON, off first because this
                                            // kind switches off, waits, then switches on. _SEC
                                            // prints the value as seconds and _MIN as minutes.
                                            actionStr = string.Format("{0} {1}초 이후 {2}", actionStr2, nodeTimer.actionRegValue2 / 10.0f, actionStr);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_OFF:     //설정시간 ON 이후 OFF
                                            actionStr = string.Format("{0} {1}초 이후 {2}", actionStr, nodeTimer.actionRegValue2 / 10.0f, actionStr2);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_ON_SEC:  //설정시간 OFF 이후 ON (초단위)
                                            actionStr = string.Format("{0} {1}초 이후 {2}", actionStr2, nodeTimer.actionRegValue2, actionStr);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_OFF_SEC: //설정시간 ON  이후 OFF (초단위)
                                            actionStr = string.Format("{0} {1}초 이후 {2}", actionStr, nodeTimer.actionRegValue2, actionStr2);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_ON_10SEC:    //설정시간 OFF 이후 ON (10초단위)
                                            // 10SEC kinds multiply the stored count by ten: 3
                                            // prints "30초".
                                            actionStr = string.Format("{0} {1}초 이후 {2}", actionStr2, nodeTimer.actionRegValue2 * 10, actionStr);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_OFF_10SEC:   //설정시간 ON  이후 OFF (10초단위)
                                            actionStr = string.Format("{0} {1}초 이후 {2}", actionStr, nodeTimer.actionRegValue2 * 10, actionStr2);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_ON_MIN:  //설정시간 OFF 이후 ON (분단위)
                                            actionStr = string.Format("{0} {1}분 이후 {2}", actionStr2, nodeTimer.actionRegValue2, actionStr);
                                            break;
                                        case Const.eUnitRelayAction.BUTTON_OFF_MIN: //설정시간 ON  이후 OFF (분단위)
                                            actionStr = string.Format("{0} {1}분 이후 {2}", actionStr, nodeTimer.actionRegValue2, actionStr2);
                                            break;
                                        // ACTION_KEEP kinds print "반복 on x 이후 off y", x from
                                        // actionRegValue2 and y from actionRegValue1. In each name
                                        // the first unit after ACTION_KEEP scales x and the second
                                        // scales y; a single unit applies to both, and no unit
                                        // means plain seconds. 100MS divides by ten, 10SEC
                                        // multiplies by ten, SEC and MIN print as stored. Example:
                                        // ACTION_KEEP_SEC_MIN with 3 and 5 prints "반복 on 3초 이후 off
                                        // 5분".
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2 / 10.0f, actionStr2, nodeTimer.actionRegValue1 / 10);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2 / 10.0f, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}분", actionStr, nodeTimer.actionRegValue2 / 10.0f, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2 / 10.0f, actionStr2, nodeTimer.actionRegValue1 * 10);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1 / 10.0f);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}분", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1 * 10);
                                            break;
                                        // ACTION_KEEP_MIN prints both durations in minutes:
                                        // actionRegValue2 2 and actionRegValue1 10 give "반복 on 2분
                                        // 이후 off 10분".
                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN:
                                            actionStr = string.Format("반복 {0} {1}분 이후 {2} {3}분", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS:
                                            actionStr = string.Format("반복 {0} {1}분 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1 / 10.0f);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC:
                                            actionStr = string.Format("반복 {0} {1}분 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2 * 10, actionStr2, nodeTimer.actionRegValue1 * 10);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2 * 10, actionStr2, nodeTimer.actionRegValue1 / 10.0f);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}분", actionStr, nodeTimer.actionRegValue2 * 10, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC:
                                            actionStr = string.Format("반복 {0} {1}초 이후 {2} {3}초", actionStr, nodeTimer.actionRegValue2 * 10, actionStr2, nodeTimer.actionRegValue1);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // WANGJO_RELAY8 reads its state from actionRegValue2Byte rather
                                // than actionRegValue1. ON and ON2 both show stateOnDesc and OFF
                                // shows stateOffDesc; the subject stays the bare unit name without
                                // a "(릴레이)" tag.
                                case Const.eUnitType.WANGJO_RELAY8:
                                    Const.eUnitRelayAction relayState1 = (Const.eUnitRelayAction)Enum.ToObject(typeof(Const.eUnitRelayAction), nodeTimer.actionRegValue2Byte);

                                    if (relayState1 == Const.eUnitRelayAction.ON || relayState1 == Const.eUnitRelayAction.ON2)
                                    {
                                        actionStr = string.Format("{0}", nodeUnit.stateOnDesc);
                                    }
                                    else if (relayState1 == Const.eUnitRelayAction.OFF)
                                    {
                                        actionStr = string.Format("{0}", nodeUnit.stateOffDesc);
                                    }
                                    break;

                                // Other unit types keep the bare name and an empty action.
                                default:
                                    break;
                            }
                            break;
                        case Const.eScheduleActionType.Virtual485:
                            rtnString = string.Format("{0}(가상)", nodeUnit.unit_name);
                            // actionRegValue2Byte is converted to an unsigned 16-bit value and
                            // then cast to short, so in the default unchecked context values from
                            // 32768 to 65535 become negative: 65532 turns into -4. The sign then
                            // selects ON or OFF and the magnitude selects the bit.
                            short count = (short)System.Convert.ToUInt16(nodeTimer.actionRegValue2Byte);
                            if (count != 0)
                            {
                                // Math.Abs on a short throws OverflowException for -32768; the
                                // outer catch logs it and actionStr stays empty.
                                short alartCode = Math.Abs(count);
                                // The binary digits are padded to 15 and reversed so that position
                                // 0 is the lowest bit; IndexOf finds the lowest set bit and the +1
                                // makes it 1-based. Example: count -4 has magnitude 4, binary
                                // "100", reversed padded form "001000000000000", index 2, printed
                                // "3/15 Bit OFF". Only the lowest set bit is reported when several
                                // are set.
                                string bits = new string(Convert.ToString(alartCode, 2).PadLeft(15, '0').ToCharArray().ToArray().Reverse().ToArray());
                                int index = bits.IndexOf('1');
                                actionStr = string.Format("{0}/15 Bit {1}", index + 1, count > 0 ? "ON" : "OFF");
                            }
                            else
                            {
                                // A zero value has no bit to name and prints "Set Bit Zero".
                                actionStr = string.Format("Set Bit Zero");
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Joins subject and action with one space; an empty action leaves a trailing space.
            return string.Format("{0} {1}", rtnString, actionStr);
        }

        /// <summary>
        /// 모터 동작상태
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitMotorState(NodeUnit pNodeUnit)
        {
            // Describes a motor's live state from the unit's own fields rather than from a
            // schedule. The method part and the state part are joined with a space, so a
            // non-manual unit yields a leading space as in " 정지", and a state outside STOP, UP and
            // DOWN leaves only the method text.
            string actionMethodString = string.Empty;
            string actionStateString = string.Empty;
            try
            {
                //현재 동작 상태: 수동 only for a manual method
                if (pNodeUnit.eUnitActionMethod == Const.eUnitActionMethod.Manual)
                {
                    actionMethodString = "수동";
                }
                else
                {
                    actionMethodString = "";
                }
                switch (pNodeUnit.eUnitActionState)
                {
                    case Const.eUnitActionState.STOP:
                        actionStateString = "정지";
                        break;
                    case Const.eUnitActionState.UP:
                        // UP and DOWN reuse the unit's on and off descriptions followed by "동작 중",
                        // so the same wording set up for the unit appears in the live state.
                        actionStateString = string.Format("{0} 동작 중", pNodeUnit.stateOnDesc);
                        break;
                    case Const.eUnitActionState.DOWN:
                        actionStateString = string.Format("{0} 동작 중", pNodeUnit.stateOffDesc);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return string.Format("{0} {1}", actionMethodString, actionStateString);
        }
        public static string UnitWindDirection(
         NodeUnit485 pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            // The sector comes from integer division by 225, which truncates: unitValue 1000 gives
            // 4. This line and the next read pNodeUnit outside the try, so a null unit throws to
            // the caller instead of returning an empty string.
            int directionvalue = pNodeUnit.unitValue / 225;//현재 풍향값
            int correctionvalue = pNodeUnit.unitCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                // The direction names come from the CTRL_485_TYPE code group for this unit's type
                // key, and the entry whose groupKey equals the sector number supplies the
                // description. If the lookup or the description access throws, the exception is
                // logged and the empty string is returned.
                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNodeUnit.unitTypeKey,
                        Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        // The match is a string comparison with the sector's decimal text, so a
                        // groupKey must be written without padding, "4" rather than "04", to be
                        // found.
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }

        /// <summary>
        /// Same decoding as the NodeUnit485 overload, with the type key, raw value and correction
        /// passed in separately; the division before the try only involves integers and cannot
        /// throw.
        /// </summary>
        public static string UnitWindDirection(
        string pUnitTypeKey, int pdirectionValue,
            int pCorrectionValue)
        {
            int directionvalue = pdirectionValue / 225;

            int correctionvalue = pCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                List<NodeCode> listUnitType = PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pUnitTypeKey, Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }
        /// <summary>
        /// NodeUnit version of the same decoding: reg_val divided by 225, unit_correction_value as
        /// the offset and unit_type as the code-list key. As in the NodeUnit485 overload, the
        /// fields are read before the try.
        /// </summary>
        public static string UnitWindDirection(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pNodeUnit.reg_val / 225; //현재 풍향값
            int correctionvalue = pNodeUnit.unit_correction_value;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNodeUnit.unit_type,
                        Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }

        /// <summary>
        /// TX_R4_16 reports the sector index directly, so reg_val is used without the division by
        /// 225; the correction is subtracted and a negative result wrapped by 16. Example: reg_val
        /// 3 with correction 5 gives -2, then 14. The fields are read before the try, as in the
        /// other NodeUnit overloads.
        /// </summary>
        public static string UnitWindDirectionTX_R4_16(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pNodeUnit.reg_val; //현재 풍향값 //풍향값은 현재십육풍으로 고정됨
            int correctionvalue = pNodeUnit.unit_correction_value;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNodeUnit.unit_type,
                        Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }
        /// <summary>
        /// Integer-argument form of the TX_R4_16 decoding; the direction names always come from the
        /// TX_R4_16 type key's group. EventUnitCondition calls it with a correction of 0, so the
        /// sector is the value itself.
        /// </summary>
        public static string UnitWindDirectionTX_R4_16(int pWindDirection, int pCorrectionValue)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pWindDirection; //현재 풍향값 //풍향값은 현재십육풍으로 고정됨
            int correctionvalue = pCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, Const.eUnitType.TX_R4_16.ToString(),
                        Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }
        /// <summary>
        /// Same TX_R4_16 arithmetic with the code-list key supplied by the caller, so the direction
        /// names come from whichever type key is passed.
        /// </summary>
        public static string UnitWindDirectionTX_R4_16(
            string pUnitTypeKey, int pdirectionValue,
            int pCorrectionValue)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pdirectionValue; //현재 풍향값 //풍향값은 현재십육풍으로 고정됨
            int correctionvalue = pCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                List<NodeCode> listUnitType = PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pUnitTypeKey,
                    Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }

        /// <summary>
        /// PR_3000_FXJT_N01 uses a raw sector index like TX_R4_16 but wraps negatives by 8: reg_val
        /// 1 with correction 3 gives -2, then 6. The direction names come from the unit's own
        /// unit_type group.
        /// </summary>
        public static string UnitWindDirectionPR_3000_FXJT_N01(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pNodeUnit.reg_val; //현재 풍향값 //풍향값은 현재십육풍으로 고정됨
            int correctionvalue = pNodeUnit.unit_correction_value;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 8;

                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNodeUnit.unit_type,
                        Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }
        /// <summary>
        /// Integer-argument PR_3000_FXJT_N01 decoding with the wrap of 8; EventUnitCondition calls
        /// it with a correction of 0, so the sector is the stored value itself.
        /// </summary>
        public static string UnitWindDirectionPR_3000_FXJT_N01(int pWindDirection, int pCorrectionValue)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pWindDirection; //현재 풍향값 //풍향값은 현재십육풍으로 고정됨
            int correctionvalue = pCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 8;

                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, Const.eUnitType.TX_R4_16.ToString(),
                        Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }
        /// <summary>
        /// Caller-keyed PR_3000_FXJT_N01 decoding: subtract the correction, wrap a negative result
        /// by 8, then look the sector up in the given type key's direction group.
        /// </summary>
        public static string UnitWindDirectionPR_3000_FXJT_N01(
         string pUnitTypeKey, int pdirectionValue,
            int pCorrectionValue)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pdirectionValue; //현재 풍향값 //풍향값은 현재십육풍으로 고정됨
            int correction = pCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correction;
                if (lastWindDirection < 0)
                    lastWindDirection += 8;

                List<NodeCode> listUnitType =
                    PelteLin.Common.FuncDictionary.InfoCodeGroupList(PelteLin.Const.eCodeType.CTRL_485_TYPE,
                        pUnitTypeKey, PelteLin.Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }

        /// <summary>
        /// Integer-argument form of the 225-divisor decoding, always using the WIND_DIRECTION code
        /// list; EventUnitCondition uses it to name a threshold direction with a correction of 0,
        /// so 900 names sector 4 and 224 names sector 0.
        /// </summary>
        public static string UnitWindDirection(int pWindDirection,
            int pCorrectionValue)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            int directionvalue = pWindDirection / 225;//현재 풍향값
            int correctionvalue = pCorrectionValue;
            string lastWindDirectionDesc = "";
            try
            {
                //현재풍향
                int lastWindDirection = directionvalue - correctionvalue;
                if (lastWindDirection < 0)
                    lastWindDirection += 16;

                List<NodeCode> listUnitType =
                  PelteLin.Common.FuncDictionary.InfoCodeGroupList(PelteLin.Const.eCodeType.CTRL_485_TYPE,
                      Const.eUnitType.WIND_DIRECTION.ToString(), PelteLin.Const.eCodeTypeGroup.DIRECTION, false);
                lastWindDirectionDesc = listUnitType.Find(
                    delegate (NodeCode i)
                    {
                        return i.groupKey == lastWindDirection.ToString();
                    }).Description;

            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            return lastWindDirectionDesc;
        }

        /// <summary>
        /// 풍속일때 값을 현재풍속으로 돌린다. (소숫점 2자리)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitWindSpeed(NodeUnit485 pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            // Wind speed arrives in hundredths: unitValue / 100.0f is a float, widened to double
            // for Math.Round, which trims it to two decimals; 1234 gives "12.34". ToString uses
            // the current culture's decimal separator. Any exception is logged and yields an empty
            // string.
            double changeWindSpeed = 0.0;
            try
            {
                changeWindSpeed = Math.Round(pNodeUnit.unitValue / 100.0f, 2);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return changeWindSpeed.ToString();
        }

        /// <summary>
        /// NodeUnit counterpart reading reg_val with the same hundredths scaling: 567 gives "5.67".
        /// </summary>
        public static string UnitWindSpeed(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            double changeWindSpeed = 0.0;
            try
            {
                changeWindSpeed = Math.Round(pNodeUnit.reg_val / 100.0f, 2);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return changeWindSpeed.ToString();
        }
        /// <summary>
        /// 풍속일때 값을 현재풍속으로 돌린다. (소숫점 2자리)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitWindSpeedFXR4(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌, 30L은 풍속의 나누기가 10
        {
            // Tenths rather than hundredths for these anemometers: reg_val 57 gives "5.7",
            // matching the divisor EventUnitCondition uses for FX_R4 thresholds.
            double changeWindSpeed = 0.0;
            try
            {
                changeWindSpeed = Math.Round(pNodeUnit.reg_val / 10.0f, 2);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return changeWindSpeed.ToString();
        }
        /// <summary>
        /// 보통온습도 온도 표시 소숫점 첫째자리 
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitConotecTemp(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            // Signed register in tenths rounded to one decimal: reg_val_signed -53 gives -5.3. A
            // failure returns 0.0, which cannot be told apart from a real zero reading.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// 국산ICT온습도 온도표시(Big_Endian->little 변환필수) 소숫점 둘째자리
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitICTNationalStandardTemp(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            // The bytes of reg_val_float are read back as a float from offset 0 in the same
            // platform order they were written, so no byte order is reversed in this method. A
            // failure is logged and returns 0.0.
            double rtnFloat = 0.0f;
            try
            {
                byte[] bytes = BitConverter.GetBytes(pNodeUnit.reg_val_float);
                float temp = Convert.ToSingle(BitConverter.ToSingle(bytes, 0));
                rtnFloat = temp;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// 보통온습도 습도 표시 정수
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitConotecHumi(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            // Humidity is shown as the whole register value: reg_val 55 becomes "55", since a
            // double holding an integer prints with no decimal places.
            double rtnStr = 0.0f;
            try
            {
                rtnStr = pNodeUnit.reg_val;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }
            return rtnStr.ToString();
        }
        /// <summary>
        /// 보통온습도 습도 표시 둘때자리
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitConotecHumiDivide10(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            // Signed tenths rounded to one decimal and returned as text: 655 gives "65.5". A
            // failure returns an empty string rather than a number.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnFloat.ToString();
        }

        /// <summary>
        /// 측정값 그대로(정수)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static int UnitValue(NodeUnit pNodeUnit)
        {
            // Returns reg_val with no scaling; a logged failure yields 0.
            int rtnVlue = 0;
            try
            {
                rtnVlue = pNodeUnit.reg_val;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0;
            }
            return rtnVlue;
        }

        /// <summary>
        /// 센서의 값을 표시한다(소숫점구분없이 그대로 표시)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitValueSigned(NodeUnit pNodeUnit)
        {
            // Returns the signed reading as a double with no scaling or rounding; a logged failure
            // yields 0.
            double rtnVlue = 0;
            try
            {
                rtnVlue = pNodeUnit.reg_val_signed;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0;
            }
            return rtnVlue;
        }

        /// <summary>
        /// Returns the unsigned reading as an int with no scaling; a logged failure yields 0.
        /// </summary>
        public static int UnitValueUnsigned(NodeUnit pNodeUnit)
        {
            int rtnVlue = 0;
            try
            {
                rtnVlue = pNodeUnit.reg_val_unsigned;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0;
            }
            return rtnVlue;
        }
        /// <summary>
        /// Signed reading in tenths, rounded to one decimal: 1234 gives 123.4.
        /// </summary>
        public static double UnitValueDivide10(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// Divides by 100 but still rounds to one decimal, so 1234 gives 12.3, not 12.34.
        /// </summary>
        public static double UnitValueDivide100(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 100.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// Divides by 1000 and rounds to one decimal: 1234 gives 1.2.
        /// </summary>
        public static double UnitValueDivide1000(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌
        {
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 1000.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// SM-BCT(온도) 표시 소숫점 첫째자리 
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitSMBCTTemp(NodeUnit pNodeUnit)
        {
            // SM_BCT temperature in tenths with one decimal: 253 gives 25.3, the same arithmetic
            // as UnitValueDivide10.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// JF-Pressure 표시 소숫점 셋째자리 12Bit
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitPressure_JF(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            // JF pressure in thousandths kept to three decimals: 250 gives 0.25, matching the Mpa
            // scaling in EventUnitCondition.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 1000.0f, 3);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// Chooses the divisor and the printed decimals from ranges of unit_correction_value, not
        /// from the correction itself: 1 or less prints the signed value as an integer, above 1 up
        /// to 10 divides by 10 with one decimal, above 10 up to 100 by 100 with two, and anything
        /// larger by 1000 with three. Example: correction 50 and reading 1234 give "12.34". A
        /// failure returns "--".
        /// </summary>
        public static string UnitSM420_DC420mA(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            string rtnStr = "";

            try
            {
                if (pNodeUnit.unit_correction_value <= 1)
                {
                    rtnStr = string.Format("{0:#0}", pNodeUnit.reg_val_signed);
                }
                else if (pNodeUnit.unit_correction_value <= 10)
                {
                    rtnStr = string.Format("{0:#0.0}", Math.Round(pNodeUnit.reg_val_signed / 10.0f, 1));
                }
                else if (pNodeUnit.unit_correction_value <= 100)
                {
                    rtnStr = string.Format("{0:#0.00}", Math.Round(pNodeUnit.reg_val_signed / 100.0f, 2));
                }
                else
                {
                    rtnStr = string.Format("{0:#0.000}", Math.Round(pNodeUnit.reg_val_signed / 1000.0f, 3));
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "--";
            }

            return rtnStr;
        }

        /// <summary>
        /// DC current in hundredths, rounded to one decimal: 1234 gives 12.3.
        /// </summary>
        public static double UnitSM420_DCA(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 100.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// DC voltage with the same hundredths scaling and one-decimal rounding as the current
        /// reading.
        /// </summary>
        public static double UnitSM420_DCV(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 100.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// NH3(암모니아) 표시 소숫점 2번째 ppm 단위
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitNH3(NodeUnit pNodeUnit)
        {
            // Ammonia in hundredths of a ppm from reg_val, kept to two decimals: 125 gives 1.25,
            // matching the condition text for IS_TM_485_NH_200.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val / 100.0f, 2);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// H2S(황화수소) 표시 소숫점 2번째 ppm 단위
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitH2S(NodeUnit pNodeUnit)
        {
            // Hydrogen sulfide uses the same hundredths scaling and two-decimal rounding as
            // ammonia.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val / 100.0f, 2);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// 오토닉스 온도값 소숫점 첫째자리 
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitAutonicsTemp(NodeUnit pNodeUnit)
        {
            // Autonics temperature arrives in hundredths and is shown to one decimal: 2356 gives
            // 23.6.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val_signed / 100.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// 오토닉스 습도 표시 소숫점 첫째자리 
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitAutonicsHumi(NodeUnit pNodeUnit)
        {
            // Autonics humidity: hundredths rounded to one decimal, so 4550 gives 45.5.
            double rtnStr = 0.0f;
            try
            {
                rtnStr = Math.Round(pNodeUnit.reg_val_signed / 100.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }
            return rtnStr;
        }

        /// <summary>
        /// 초미세먼지센서 온도표출(온도값즈 소숫점 둘째짜리)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitEnvirionMonTemp(NodeUnit pNodeUnit)
        {
            // Reads reg_val rather than the signed field, in tenths to one decimal, and returns
            // text: 253 gives "25.3".
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnFloat.ToString();
        }

        /// <summary>
        /// 초미세먼지센서 온도표출(습도값즈 소숫점 둘째짜리)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitEnvirionMonHumi(NodeUnit pNodeUnit)
        {
            // Humidity for the same monitor, also tenths from reg_val: 655 gives "65.5".
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnFloat.ToString();
        }

        /// <summary>
        /// SM-BCR(전류) 표시 소숫점 첫째자리 
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static double UnitSMBCR_Current(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            // Current in tenths of an ampere from reg_val: 125 gives 12.5, matching the condition
            // text for SM_BCT current.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = Math.Round(pNodeUnit.reg_val / 10.0f, 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return 0.0;
            }

            return rtnFloat;
        }

        /// <summary>
        /// SM-BCR(정전) 표시 
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitSMBCR_Blackout(NodeUnit pNodeUnit)//디바이스 데이터 설정후 다시 경과값 넣어줌//단위:소숫점  1자리
        {
            // Any non-zero reg_val is reported as "정전" and zero as "정상", so the register is
            // treated purely as a flag.
            string rtnString = string.Empty;
            try
            {
                if (pNodeUnit.reg_val == 0)
                    rtnString = "정상";
                else
                    rtnString = "정전";
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnString.ToString();
        }

        /// <summary>
        /// 초미세먼지센서 온도표출(조도값즈 정수)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitEnvirionMonLux(NodeUnit pNodeUnit)
        {
            // Lux is shown as the raw integer reading, passed through double so 1200 prints
            // "1200".
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = pNodeUnit.reg_val;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnFloat.ToString();
        }

        /// <summary>
        /// 초미세먼지센서 온도표출(조도값즈 정수)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitEnvirionMonPM2_5(NodeUnit pNodeUnit)
        {
            // Particulate reading printed unscaled, as in the ENVIRONMENTAL_MON condition text.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = pNodeUnit.reg_val;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnFloat.ToString();
        }

        /// <summary>
        /// 초미세먼지센서 온도표출(조도값즈 정수)
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitEnvirionMonPM10(NodeUnit pNodeUnit)
        {
            // Same unscaled particulate formatting for the other size class.
            double rtnFloat = 0.0f;
            try
            {
                rtnFloat = pNodeUnit.reg_val;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnFloat.ToString();
        }

        /// <summary>
        /// DI bit 값 표시
        /// </summary>
        /// <param name="pNodeUnit"></param>
        /// <returns></returns>
        public static string UnitDI(NodeUnit pNodeUnit, int pPad = 6)
        {
            // Renders the digital inputs as a bit string with the lowest bit first: reg_val 5
            // becomes binary "101", padded to the default six places as "000101", and reversed to
            // "101000". PadLeft never truncates, so a value needing more bits than pPad prints all
            // of them.
            string rtnString = string.Empty;
            try
            {
                rtnString = Convert.ToString(ExternalMethod.ToInt(pNodeUnit.reg_val.ToString()), 2).PadLeft(pPad, '0');
                rtnString = new string(rtnString.ToArray().Reverse().ToArray());
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return "";
            }

            return rtnString.ToString();
        }

        /// <summary>
        /// Created once when the class is first used and shared through this public static field,
        /// so every caller draws from the same sequence.
        /// </summary>
        public static Random random = new Random();
    }
}
