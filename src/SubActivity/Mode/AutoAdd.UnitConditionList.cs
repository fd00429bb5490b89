/*
 * Builds the list of units that an automatic-mode rule can pick as its condition, turning each
 * NodeUnit in mListNodeGroupUnit into one or more NodeAutoModeUnit entries in
 * mListNodeUnitCondition. The list is cleared and seeded with a no-condition entry. Then each
 * unit's eUnitType, and for multi-value devices its req_start_address, chooses a name suffix, a
 * condition type and, for switchable units, a set of selectable states. Some units yield extra
 * entries, such as a humidity row beside a temperature row, or fifteen numbered virtual rows when
 * a developer flag or the edited rule allows it. Unit types with no case are left out, and the
 * finished list is sorted by actionNum and then actionRegAddr2Byte.
 */
using Android.App;
using Android.Content;
using System;
using System.Data;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using Android.Content.PM;
using PelteLin.Simple;
using PelteLin.Models;
using PelteLin.Common;


using Java.Lang;
using AndroidX.Lifecycle;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        #region UnitList
        /// <summary>
        /// Rebuilds mListNodeUnitCondition from mListNodeGroupUnit and mMacAddress, so
        /// mListNodeGroupUnit must already be filled before the call, and calling it again discards
        /// the previous entries. It also reads mNodeAutoModeUnit, which may be null, to decide on
        /// virtual entries. Besides the condition list it writes back into some source units, as in
        /// the temperature-humidity case, so those NodeUnit objects change for every holder.
        /// </summary>
        private void getUnitConditionList()
        {
            // Everything runs in one try block. If any step throws, the remaining units are
            // skipped and the sort is not applied, so mListNodeUnitCondition keeps whatever
            // entries were appended up to that point, in insertion order.
            try
            {
                // Clearing first stops entries from an earlier call piling up, since every path
                // below only appends.
                mListNodeUnitCondition.Clear();

                //"조건 없음"
                NodeAutoModeUnit nodeGroupUnit = new NodeAutoModeUnit(mMacAddress, "조건 없음", "NONE", Const.eScheduleConditionType.None, Const.eScheduleActionType.None, 0, 0, 0, 0, new NodeCode(), 0, 0, new NodeUnit());
                mListNodeUnitCondition.Add(nodeGroupUnit);

                // Each unit yields a main entry plus, in a few cases, extra entries. The main
                // entry is appended only after the switch, so extras added inside a case come
                // before it in insertion order. That order only matters for ties in the final
                // sort, because OrderBy keeps equal keys in their original order.
                foreach (NodeUnit unit in mListNodeGroupUnit)
                {
                    // The main entry starts with the unit's own name and with condition and action
                    // None. Each case below overwrites the name, condition type or states as
                    // needed, and anything a case does not set keeps these defaults in the list.
                    // The id comes from iUnit_id here, while the extra environment entries below
                    // use unit_id.ToInt().
                    NodeAutoModeUnit nodeUnit = new NodeAutoModeUnit(unit.mac_address, unit.unit_name, unit.unit_type, Const.eScheduleConditionType.None, Const.eScheduleActionType.None, unit.iUnit_id, unit.function, unit.req_start_address, unit.req_length, unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);
                    // Most device types below share the Unit485 condition and differ only in the
                    // name suffix, often picked by req_start_address. A type with no case reaches
                    // default and gets no entry.
                    switch (unit.eUnitType)
                    {
                        // Plain sensors are the only type here that appends a suffix to
                        // nodeUnit.unitName rather than to unit.unit_name. Both hold the same text
                        // at this point, so the result is the same.
                        case Const.eUnitType.SENSOR:
                            nodeUnit.unitName = $"{nodeUnit.unitName}(센서)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Sensor;
                            // The state descriptions are passed in off-then-on order. The relay,
                            // water-level and other off/on cases below use the same order.
                            nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;

                        // Relays keep the bare unit name. Only the condition type and the off/on
                        // state pair differ from the defaults.
                        case Const.eUnitType.RELAY:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Relay;
                            nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;

                        case Const.eUnitType.ENVIRONMENT_SENSOR:
                            // The sub-kind comes from the unit's purpose code, parsed into
                            // eEnvironmentSensor. A parsed value with no case below leaves the
                            // entry with the bare name and condition None, and it is still added
                            // after the switch.
                            Const.eEnvironmentSensor eSensor = nodeUnit.nodePurpose.codeValue.ParseEnum<Const.eEnvironmentSensor>();
                            switch (eSensor)
                            {
                                case Const.eEnvironmentSensor.TEMPERATURE:
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    break;
                                // One temperature-humidity sensor becomes two entries: the main
                                // one renamed with a temperature suffix, and a second humidity
                                // entry with condition Humidity and function 2.
                                case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;                                    
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    // This writes function 2 into the source NodeUnit itself,
                                    // after nodeUnit was already built from the old value. The
                                    // change therefore reaches every holder of that unit,
                                    // including mListNodeGroupUnit, and a second call to this
                                    // method sees 2 from the start.
                                    unit.function = 2;
                                    // The humidity entry reuses the unit's start address, length,
                                    // purpose, toggle time and correction value. It differs from
                                    // the main entry in its name, its Humidity condition and the
                                    // literal function 2.
                                    NodeAutoModeUnit humNodeUnit = new NodeAutoModeUnit(unit.mac_address, $"{unit.unit_name}(습도)", unit.unit_type,
                                        Const.eScheduleConditionType.Humidity, Const.eScheduleActionType.None, unit.unit_id.ToInt(),
                                        2, unit.req_start_address, unit.req_length,
                                        unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);
                                    // Added right away, so in insertion order the humidity entry
                                    // precedes the temperature entry, which is appended after the
                                    // outer switch.
                                    mListNodeUnitCondition.Add(humNodeUnit);
                                    break;
                                // Illumination gets its own suffix but the same Tempertrue
                                // condition type as plain temperature, so only the name tells the
                                // two apart in the list.
                                case Const.eEnvironmentSensor.ILLUMINATION:
                                    nodeUnit.unitName = $"{unit.unit_name}(조도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    break;
                                // Water level is the only environment sub-kind here given an
                                // off/on state pair, together with its own WaterLevel condition
                                // type.
                                case Const.eEnvironmentSensor.WATERLEVEL:
                                    nodeUnit.unitName = $"{unit.unit_name}(수위센서)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.WaterLevel;
                                    nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                                    break;
                                // The flow sensor also yields two entries, much like the
                                // temperature-humidity case: the main flow entry with condition
                                // Tempertrue, and an accumulated-flow entry added below.
                                case Const.eEnvironmentSensor.SUPPLY:
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    nodeUnit.unitName = $"{unit.unit_name}(유량)";
                                    //No.2376 PelteLin 유량센서 동작이 맞지 않는 현상 (0122)
                                    nodeUnit.nodeUnit.function = 1;

                                    // Together with the function change on the line above, the
                                    // main flow entry ends up with function 1 on its nodeUnit and
                                    // actionValue 1. The accumulated entry below is built with
                                    // function 2, so the two rows for one device differ in
                                    // function.
                                    nodeUnit.actionValue = 1;
                                    // The accumulated-flow entry reuses the Humidity condition
                                    // type and function 2, in the same way as the humidity row of
                                    // the temperature-humidity case.
                                    NodeAutoModeUnit supplyUnit = new NodeAutoModeUnit(unit.mac_address, $"{unit.unit_name}(유량누적)", unit.unit_type, Const.eScheduleConditionType.Humidity, Const.eScheduleActionType.None,
                                        unit.unit_id.ToInt(), 2, unit.req_start_address, unit.req_length,
                                        unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);
                                    // Added before the main flow entry, which is appended only
                                    // after the outer switch.
                                    mListNodeUnitCondition.Add(supplyUnit);
                                    break;
                            }
                            break;

                        // Three CO2 device types share one case, so they get the same suffix and
                        // the Unit485 condition.
                        case Const.eUnitType.KD5870B:
                        case Const.eUnitType.RS_CO2_N01_2:
                        case Const.eUnitType.SM7870B:
                            nodeUnit.unitName = $"{unit.unit_name}(CO2)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;

                        case Const.eUnitType.JF_PRESSURE:
                            nodeUnit.unitName = $"{unit.unit_name}(압력)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;

                        // PYR20 and ZTS_300AL_RA_N01 are separate cases with identical bodies, so
                        // either type gets the same suffix and condition.
                        case Const.eUnitType.PYR20:
                            nodeUnit.unitName = $"{unit.unit_name}(일사량)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.ZTS_300AL_RA_N01:
                            nodeUnit.unitName = $"{unit.unit_name}(일사량)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;

                        case Const.eUnitType.ALS20:
                            nodeUnit.unitName = $"{unit.unit_name}(조도)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.ICTS_TEMP:
                            nodeUnit.unitName = $"{unit.unit_name}(온도)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // For multi-value devices, each register start address appears as its own
                        // NodeUnit, and req_start_address picks which measurement the entry names.
                        // Here the condition is set before the inner switch, so an address other
                        // than 1 or 2 still yields a Unit485 entry with the bare name.
                        case Const.eUnitType.ENV_TEMP_HUMI:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    break;
                            }
                            break;
                        // Example: an EC10_SOIL_C unit named X at start address 2 becomes "X(EC)".
                        // At address 5 no case matches, so it stays "X" but keeps the Unit485
                        // condition set just above.
                        case Const.eUnitType.EC10_SOIL_C:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(수분)";
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(EC)";
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(염도)";
                                    break;
                                case 4:
                                    nodeUnit.unitName = $"{unit.unit_name}(TDS)";
                                    break;
                            }
                            break;
                        // The address map differs per device type. This one puts moisture at 0 and
                        // temperature at 1, the reverse of EC10_SOIL_C, so the tables cannot be
                        // shared between cases.
                        case Const.eUnitType.ECTHNKPH_N01_TR_2:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(수분)";
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(EC)";
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(pH)";
                                    break;
                            }
                            break;
                        // Only addresses 0 and 1 are named here, with pH first. Any other address
                        // keeps the bare name with Unit485.
                        case Const.eUnitType.pE_200A:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(pH)";
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(EC)";
                                    break;
                            }
                            break;
                        // Numbering starts at 1 for this type, so address 0 gets no suffix.
                        case Const.eUnitType.PE_300:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(EC)";
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(pH)";
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    break;
                            }
                            break;
                        // From here on, several cases set the condition type only inside the
                        // matching address case. An AUTONICS_THD or CNT_TM100 unit at any address
                        // other than 0 or 1 is therefore still added, but with condition None and
                        // the bare name.
                        case Const.eUnitType.AUTONICS_THD:
                        case Const.eUnitType.CNT_TM100:
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Same mapping and same None fallback as the case above: temperature at 0,
                        // humidity at 1.
                        case Const.eUnitType.ZL_7850R:

                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // FTM01 reverses that order, with humidity at 0 and temperature at 1.
                        case Const.eUnitType.FTM01:
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;

                            }
                            break;
                        // Addresses 0 to 3 all map to temperature and 4 to 7 to humidity. Up to
                        // four entries of each kind can therefore share a label unless their
                        // unit_name differs, and addresses above 7 keep condition None.
                        case Const.eUnitType.CNT_TMC100:
                            switch (unit.req_start_address)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Only address 1 gets an off/on state pair, which makes it a switchable
                        // condition, while addresses 2 and 3 are plain values with suffixes.
                        case Const.eUnitType.SM_BCT:
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(정전)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(전류)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Address 1 keeps the bare name, copies the correction value into
                        // unit_collection_value, and copies the off/on descriptions onto the entry
                        // besides building the state pair. Addresses 2 and 3 only get suffixed
                        // names.
                        case Const.eUnitType.SM_420:
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    nodeUnit.unit_collection_value = unit.unit_correction_value;
                                    nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                                    nodeUnit.stateOnDesc = unit.stateOnDesc;
                                    nodeUnit.stateOffDesc = unit.stateOffDesc;
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(DC전류)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(DC전압)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Both types get the same temperature suffix regardless of address.
                        case Const.eUnitType.CONOTEC_TEMP:
                        case Const.eUnitType.FOX_2001FR:
                            nodeUnit.unitName = $"{unit.unit_name}(온도)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // Addresses 72 and 84 are matched as they stand. Any other address leaves
                        // the entry with condition None and the bare name.
                        case Const.eUnitType.CONOTEC_TEMP_HUMI:
                        case Const.eUnitType.FOX_300AR1:
                        case Const.eUnitType.FOX_8300R1:
                            switch (unit.req_start_address)
                            {
                                case 72:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 84:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Only address 100 is recognised. Every other address falls back to
                        // condition None.
                        case Const.eUnitType.DSFOX_XR10:
                            switch (unit.req_start_address)
                            {
                                case 100:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // The case order 72, 84, 76, 90 does not affect the result, since a switch
                        // matches by value. Unlisted addresses keep condition None.
                        case Const.eUnitType.FS_600R:
                            switch (unit.req_start_address)
                            {
                                case 72:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 84:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 76:
                                    nodeUnit.unitName = $"{unit.unit_name}(조도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 90:
                                    nodeUnit.unitName = $"{unit.unit_name}(CO2)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Addresses 7, 8 and 9 are matched as they stand, with the same None
                        // fallback for others.
                        case Const.eUnitType.GTX32C:
                            switch (unit.req_start_address)
                            {
                                case 7:
                                    nodeUnit.unitName = $"{unit.unit_name}(CO2)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 8:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 9:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Gets the same illumination suffix as ALS20, with no address check.
                        case Const.eUnitType.P5507:
                            nodeUnit.unitName = $"{unit.unit_name}(조도)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // Only addresses 2 and 3 are named. Other addresses keep condition None.
                        case Const.eUnitType.IS_TM_485_NH_200:
                            switch (unit.req_start_address)
                            {
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(암모니아)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(황화수소)";
                                    nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Here the condition is set before the address switch, so every address
                        // gets Unit485 and only 0 to 4 get a suffix.
                        case Const.eUnitType.ENVIRONMENTAL_MON:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(조도)";
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(초미세먼지)";
                                    break;
                                case 4:
                                    nodeUnit.unitName = $"{unit.unit_name}(미세먼지)";
                                    break;
                            }
                            break;
                        // Addresses 6, 7, 9, 10 and 11 have empty cases, so those entries keep the
                        // bare name while still carrying Unit485, since the condition is set
                        // before the switch. Addresses 12 and 18 are matched as they stand.
                        case Const.eUnitType.CWT_SAQ:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeUnit.unitName = $"{unit.unit_name}(초미세먼지)";
                                    break;
                                case 1:
                                    nodeUnit.unitName = $"{unit.unit_name}(미세먼지)";
                                    break;
                                case 2:
                                    nodeUnit.unitName = $"{unit.unit_name}(습도)";
                                    break;
                                case 3:
                                    nodeUnit.unitName = $"{unit.unit_name}(온도)";
                                    break;
                                case 4:
                                    nodeUnit.unitName = $"{unit.unit_name}(압력)";
                                    break;
                                case 5:
                                    nodeUnit.unitName = $"{unit.unit_name}(조도)";
                                    break;
                                case 6:
                                    break;
                                case 7:
                                    break;
                                case 8:
                                    nodeUnit.unitName = $"{unit.unit_name}(CO2)";
                                    break;
                                case 9:
                                    break;
                                case 10:
                                    break;
                                case 11:
                                    break;
                                case 12:
                                    nodeUnit.unitName = $"{unit.unit_name}(황화수소)";
                                    break;
                                case 18:
                                    nodeUnit.unitName = $"{unit.unit_name}(암모니아)";
                                    break;
                            }
                            break;
                        // Five motor types share one case and all get the motor suffix, the
                        // Unit485 condition and the same five states.
                        case Const.eUnitType.MOTOR_CONTROL:
                        case Const.eUnitType.MOTOR_MTC485_DC:
                        case Const.eUnitType.MOTOR_MTC485_AC:
                        case Const.eUnitType.MT_5AC:
                        case Const.eUnitType.MT_5DC:

                            nodeUnit.unitName = $"{unit.unit_name}(모터)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            // Motors get five explicitly listed states instead of an off/on pair.
                            // Each StateListAdd call passes the enum name, its integer value as a
                            // string, a label and a flag, and only STOP is passed true. The remote
                            // labels pair UP with the on description and DOWN with the off
                            // description, and the controller labels do the same for ManualUp and
                            // ManualDown.
                            nodeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), ((int)Const.eUnitActionState.STOP).ToString(), "정지", true);
                            nodeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), ((int)Const.eUnitActionState.UP).ToString(), $"원격 {unit.stateOnDesc}", false);
                            nodeUnit.StateListAdd(Const.eUnitActionState.DOWN.ToString(), ((int)Const.eUnitActionState.DOWN).ToString(), $"원격 {unit.stateOffDesc}", false);
                            nodeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), ((int)Const.eUnitActionState.ManualUp).ToString(), $"제어기 {unit.stateOnDesc}", false);
                            nodeUnit.StateListAdd(Const.eUnitActionState.ManualDown.ToString(), ((int)Const.eUnitActionState.ManualDown).ToString(), $"제어기 {unit.stateOffDesc}", false);

                            break;

                        // No name suffix is added, so these entries show the unit's own name.
                        case Const.eUnitType.RELAY_CONTROL:
                        case Const.eUnitType.MC_220:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            // Units with unitVersion_f of at least 1.03 get four states: remote
                            // off and on as STOP and UP, and controller off and on as LocalOff and
                            // ManualUp. Older units fall back to the plain off/on pair. Example:
                            // version 1.02 gets two states, and version 1.2 gets four.
                            if (unit.unitVersion_f >= 1.03)
                            {
                                nodeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), ((int)Const.eUnitActionState.STOP).ToString(), $"원격 {unit.stateOffDesc}", false);
                                nodeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), ((int)Const.eUnitActionState.UP).ToString(), $"원격 {unit.stateOnDesc}", false);
                                nodeUnit.StateListAdd(Const.eUnitActionState.LocalOff.ToString(), ((int)Const.eUnitActionState.LocalOff).ToString(), $"제어기 {unit.stateOffDesc}", false);
                                nodeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), ((int)Const.eUnitActionState.ManualUp).ToString(), $"제어기 {unit.stateOnDesc}", false);
                            }
                            else
                                nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;

                        // Same four-state layout as the relay case above, but the version
                        // threshold is 1.05.
                        case Const.eUnitType.RM_30L:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            if (unit.unitVersion_f >= 1.05)
                            {
                                nodeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), ((int)Const.eUnitActionState.STOP).ToString(), $"원격 {unit.stateOffDesc}", false);
                                nodeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), ((int)Const.eUnitActionState.UP).ToString(), $"원격 {unit.stateOnDesc}", false);
                                nodeUnit.StateListAdd(Const.eUnitActionState.LocalOff.ToString(), ((int)Const.eUnitActionState.LocalOff).ToString(), $"제어기 {unit.stateOffDesc}", false);
                                nodeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), ((int)Const.eUnitActionState.ManualUp).ToString(), $"제어기 {unit.stateOnDesc}", false);
                            }
                            else
                                nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;

                        // The condition is set before the address switch, so an RM_5C2 unit at an
                        // address other than 1, 256 or 512 is still added with Unit485 but with no
                        // states.
                        case Const.eUnitType.RM_5C2:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;

                            switch (unit.req_start_address)
                            {
                                case 1:
                                    // Address 1 gets four states: off as STOP, on as ONON, UP
                                    // labelled with the on then off descriptions, and DOWN
                                    // labelled with the off then on descriptions.
                                    nodeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), ((int)Const.eUnitActionState.STOP).ToString(), $"{unit.stateOffDesc}", false);
                                    nodeUnit.StateListAdd(Const.eUnitActionState.ONON.ToString(), ((int)Const.eUnitActionState.ONON).ToString(), $"{unit.stateOnDesc}", false);
                                    nodeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), ((int)Const.eUnitActionState.UP).ToString(), $"{unit.stateOnDesc} {unit.stateOffDesc}", false);
                                    nodeUnit.StateListAdd(Const.eUnitActionState.DOWN.ToString(), ((int)Const.eUnitActionState.DOWN).ToString(), $"{unit.stateOffDesc} {unit.stateOnDesc}", false);
                                    break;
                                // Addresses 256 and 512 share the versioned four-state layout,
                                // with a threshold of 1.04. Below it they get the off/on pair.
                                case 256:
                                case 512:
                                    if (unit.unitVersion_f >= 1.04)
                                    {
                                        nodeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), ((int)Const.eUnitActionState.STOP).ToString(), $"원격 {unit.stateOffDesc}", false);
                                        nodeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), ((int)Const.eUnitActionState.UP).ToString(), $"원격 {unit.stateOnDesc}", false);
                                        nodeUnit.StateListAdd(Const.eUnitActionState.LocalOff.ToString(), ((int)Const.eUnitActionState.LocalOff).ToString(), $"제어기 {unit.stateOffDesc}", false);
                                        nodeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), ((int)Const.eUnitActionState.ManualUp).ToString(), $"제어기 {unit.stateOnDesc}", false);
                                    }
                                    else
                                        nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                                    break;
                            }
                            break;

                        // This relay board gets only the off/on pair, with no version check.
                        case Const.eUnitType.WANGJO_RELAY8:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;

                        // Three wind-direction types share one case and one suffix.
                        case Const.eUnitType.WIND_DIRECTION:
                        case Const.eUnitType.TX_R4_16:
                        case Const.eUnitType.PR_3000_FXJT_N01:
                            nodeUnit.unitName = $"{unit.unit_name}(풍향)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // Three wind-speed types share one case and one suffix.
                        case Const.eUnitType.WIND_SPEED:
                        case Const.eUnitType.FX_R4:
                        case Const.eUnitType.PR_3000_FSJT_N01:
                            nodeUnit.unitName = $"{unit.unit_name}(풍속)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;

                        // The main virtual entry, with condition Virtual485, is added for every
                        // one of these four types. The numbered entries below depend on the check
                        // that follows.
                        case Const.eUnitType.V_485:
                        case Const.eUnitType.V_485_SAVE:
                        case Const.eUnitType.V_485_2:
                        case Const.eUnitType.V_485_SAVE_2:
                            nodeUnit.unitName = $"{unit.unit_name}(가상)";
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Virtual485;

                            //가상장치 추가 옵션(220316)
                            if(BeanFactory.User.Developer ||
                                (mNodeAutoModeUnit != null && (int)mNodeAutoModeUnit.eConditionType >= 70))
                            {
                                // The fifteen numbered entries appear only for a developer user,
                                // or when mNodeAutoModeUnit is set and its condition type is 70 or
                                // more as an integer. The null check guards the cast when no rule
                                // is loaded.
                                for (int i = 1; i <= 15; i++)
                                {
                                    // Each numbered entry is a fresh object built from the same
                                    // unit, so renaming or adding states to one does not touch the
                                    // main entry or the other numbered ones.
                                    NodeAutoModeUnit tNodeUnit = new NodeAutoModeUnit(unit.mac_address, unit.unit_name, unit.unit_type, Const.eScheduleConditionType.None, Const.eScheduleActionType.None,
                                                                     unit.iUnit_id, unit.function, unit.req_start_address, unit.req_length,
                                                                     unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);

                                    tNodeUnit.unitName = $"{unit.unit_name}(가상){i}";
                                    // The condition value is 70 plus the loop index, so the loop
                                    // covers 71 through 85. Example: i = 3 on a unit named X gives
                                    // condition value 73 and the name "X(가상)3".
                                    tNodeUnit.eConditionType = ExternalMethod.ParseEnum<Const.eScheduleConditionType>(70 + i);
                                    // Numbered virtual entries get a fixed ON/OFF pair with values
                                    // "1" and "0", and only ON is flagged true. They ignore the
                                    // unit's own state descriptions.
                                    tNodeUnit.StateListAdd("ON", "1", "ON", true);
                                    tNodeUnit.StateListAdd("OFF", "0", "OFF", false);
                                    // Added inside the loop, so all fifteen come before the main
                                    // virtual entry in insertion order.
                                    mListNodeUnitCondition.Add(tNodeUnit);
                                }
                            }
                            break;
                        case Const.eUnitType.DI_W06:
                        case Const.eUnitType.DI_D04:
                            nodeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            // A DI unit with function 2 at address 0 only gets a DI suffix and no
                            // states. Any other function or address keeps the bare name and gets
                            // the off/on pair instead.
                            if (unit.function == 2 && unit.req_start_address == 0)
                                nodeUnit.unitName = $"{unit.unit_name}(DI)";
                            else
                                nodeUnit.StateList(new[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;
                        default:
                            // Setting null here is what drops unsupported unit types. The check
                            // after the switch skips the append for them.
                            nodeUnit = null;
                            break;
                    }
                    // Only the default case leaves null, so every listed type reaches the list,
                    // even one whose address matched no inner case.
                    if (nodeUnit != null)
                        mListNodeUnitCondition.Add(nodeUnit);
                }                

                // ToList builds a new list and assigns it to the field. The list object cleared at
                // the top is no longer the one the field holds, so code keeping a reference to the
                // earlier object still sees it unsorted. Equal keys keep insertion order because
                // OrderBy is stable.
                mListNodeUnitCondition = mListNodeUnitCondition.OrderBy(i => i.actionNum).ThenBy(i => i.actionRegAddr2Byte).ToList();
            }
            catch (System.Exception ex)
            {
                // The exception is logged and not rethrown, so the caller gets no signal and must
                // work with a list that may be partial and unsorted.
                FuncLog.LogWrite(ex);
            }
        }
        #endregion 
    }
}
