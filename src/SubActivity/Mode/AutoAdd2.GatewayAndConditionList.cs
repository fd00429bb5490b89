/*
 * Loads the gateway-dependent parts of the auto-mode screen. When the gateway spinner changes,
 * CboGateway_ItemSelected stores the chosen NodeGateway in mNodeGateway, starts
 * getEventSettingGateway and shows a registration-limit label chosen by firmware type.
 * getEventSettingGateway checks that the server can be reached and loads the gateway's units into
 * mListNodeGroupUnit. It then calls getUnitConditionList, which turns each unit into zero, one or
 * two NodeAutoModeUnit condition entries in mListNodeUnitCondition, and binds the condition
 * spinners, restoring saved values when mNodeAutoModeUnit is set. The methods share these fields,
 * so the unit list must be loaded before the condition list is built, and the condition list must
 * be built before its spinner is bound.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using System.Linq;
using PelteLin.Common;
using PelteLin.Models;
using Const = PelteLin.Const;
using ExternalMethod = PelteLin.ExternalMethod;
using Context = Android.Content.Context;
using PelteLin.Simple;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd2 : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Handles a new selection in the gateway spinner: it records the gateway, starts reloading
        /// that gateway's units and conditions, and updates the limit label.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // If the selected item is not a NodeGateway, the cast throws, the catch below logs
                // it, and mNodeGateway keeps its previous value. A null item passes the cast and
                // fails later, at the firmware check.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;

                // getEventSettingGateway is async void and is not awaited. It runs here only until
                // its first await, then control comes back, so the label below is normally set
                // before the unit list arrives. Errors raised after that await are caught inside
                // getEventSettingGateway, not by this catch.
                getEventSettingGateway();

                // Limit text by firmware type: LORA_GW shows 200, GW_PC or NONE shows 500, and
                // every other type shows 32. This only sets label text; nothing in this method
                // counts or enforces registrations.
                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW)
                {
                    txtActionLimit.Text = "게이트웨이당 최대 200개까지만 등록 가능";
                }
                else if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                {
                    txtActionLimit.Text = "게이트웨이당 최대 500개까지만 등록 가능";
                }
                else
                {
                    txtActionLimit.Text = "게이트웨이당 최대 32개까지만 등록 가능";
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged; the user sees no message and the label keeps its
                // old text.
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Refreshes everything that depends on mNodeGateway. It checks that the server answers,
        /// fetches the gateway's units, rebuilds the condition and action lists, binds the
        /// condition spinner and the condition-division spinner, and then applies the values of
        /// mNodeAutoModeUnit when it is non-null. Because it is async void, callers cannot await it
        /// or see its exceptions.
        /// </summary>
        private async void getEventSettingGateway()
        {
            try
            {
                // Returns before any network call or spinner binding when TxtTitle is null.
                if (TxtTitle == null)
                {
                    return;
                }

                // A false result stops the refresh before any list is touched, so
                // mListNodeGroupUnit and the spinners keep the data of the previously selected
                // gateway.
                bool isGetDateTime = await FuncNetwork.isGetDateTimeAsync();

                if (!isGetDateTime)
                {
                    FuncLog.Alert(this, "IoT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    // Ends the progress indicator with the same wait message, so the screen is not
                    // left busy after the alert.
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                    return;
                }

                // Only the gateway MAC address is filled in; the other text arguments are empty
                // and 3 and 0 are passed as they are. The result replaces the field, and it must
                // be in place before getUnitConditionList runs, because that method iterates this
                // list.
                mListNodeGroupUnit = await REST.DMLGroup.GetViewListUnitAsync("", mNodeGateway.mac_address, "", "", 3, 0);

                // Clears and refills mListNodeUnitCondition from the units just fetched, then
                // replaces it with a sorted copy.
                getUnitConditionList();
                getUnitActionList(false);

                // Binds the condition spinner only after the list has been rebuilt. It reads the
                // field after getUnitConditionList has reassigned it, so it gets the sorted list,
                // with position 0 selected.
                FuncControl.Spinner<NodeAutoModeUnit>.ListValue(mListNodeUnitCondition, ref cboUnitCondition, this, 0, Const.eAlignH.Left);

                // Builds the options for the condition-division spinner. Their order is what the
                // SetSelection calls below rely on: index 0 is Sensor (code "0", the only entry
                // passed true), index 1 is Action (code "1") and index 2 is Always (code "2").
                NodeAutoModeUnit all = new NodeAutoModeUnit();
                all.StateListAdd(Const.eUnitDivision.Sensor.ToString(), 0.ToString(), "센서", true);
                all.StateListAdd(Const.eUnitDivision.Action.ToString(), 1.ToString(), "동작", false);

                all.StateListAdd(Const.eUnitDivision.Always.ToString(), 2.ToString(), "무조건", false);


                // The division spinner is rebuilt on every gateway change, so without the restore
                // block below its selection falls back to what SpinnerCode sets.
                FuncControl.SpinnerCode(all.lstState, ref cboUnitConditionDivision, this, false, "", "", Const.eAlignH.Left);


                // Saved values are restored only when mNodeAutoModeUnit is non-null; otherwise the
                // spinners keep their freshly bound defaults.
                if (mNodeAutoModeUnit != null)
                {
                    // A saved condition type of None maps to the Always option (index 2), whatever
                    // the saved division is.
                    if (mNodeAutoModeUnit.eConditionType == Const.eScheduleConditionType.None)
                    {
                        cboUnitConditionDivision.SetSelection(2);
                    }
                    else
                    {
                        // Sensor selects index 0 and Action selects index 1. Any other division
                        // leaves the spinner on its bound default.
                        if (mNodeAutoModeUnit.eConditionUnitDivision == Const.eUnitDivision.Sensor)
                        {
                            cboUnitConditionDivision.SetSelection(0);
                        }
                        else if (mNodeAutoModeUnit.eConditionUnitDivision == Const.eUnitDivision.Action)
                        {
                            cboUnitConditionDivision.SetSelection(1);
                        }
                    }

                    // A positive cycleMinute selects option 1, and zero or a negative value
                    // selects option 0. The raw number goes into the edit box either way: for
                    // example, 15 gives option 1 with "15", and 0 gives option 0 with "0".
                    if (mNodeAutoModeUnit.cycleMinute > 0)
                    {
                        cboCycleMinute.SetSelection(1);
                    }
                    else
                    {
                        cboCycleMinute.SetSelection(0);
                    }
                    edtCycleMinute.Text = mNodeAutoModeUnit.cycleMinute.ToString();

                    // Shows the saved order keep time in seconds as plain text.
                    edtKeepSecond.Text = mNodeAutoModeUnit.orderKeepSecond.ToString();
                }
            }
            catch (Exception ex)
            {
                // Errors after the first await land here and are only logged. This includes a null
                // mNodeGateway or a failed REST call. Spinners already bound stay bound.
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Rebuilds mListNodeUnitCondition from mListNodeGroupUnit. It starts with a "no condition"
        /// placeholder and maps each unit type, and for multi-reading devices each register start
        /// address, to a display-name suffix, an eConditionType and, where relevant, a list of
        /// selectable states. Unit types without a case are left out. The result is sorted and
        /// assigned to the field as a new list.
        /// </summary>
        private void getUnitConditionList()
        {
            try
            {
                // The list is emptied in place, so anything still holding this instance sees it
                // empty until the field is replaced at the end.
                mListNodeUnitCondition.Clear();

                // The placeholder is added first. It uses mMacAddress rather than the gateway's
                // MAC address, None for both schedule types, zeros for the numeric values and a
                // new empty NodeCode and NodeUnit.
                mListNodeUnitCondition.Add(new NodeAutoModeUnit(mMacAddress, "조건 없음", Const.eCodeTypeSubKey.NONE.ToString(), Const.eScheduleConditionType.None, Const.eScheduleActionType.None, 0, 0, 0, 0, new NodeCode(), 0, 0, new NodeUnit()));

                // If mListNodeGroupUnit is null, the foreach throws, the catch below logs it, and
                // the sort is skipped, so the field keeps only the entries added before the
                // failure.
                foreach (NodeUnit unit in mListNodeGroupUnit)
                {
                    // Every entry starts with condition and action type None and the plain unit
                    // name. The switch below sets the suffix, condition type and states. A path
                    // that assigns no condition type leaves None, but the entry is still added
                    // unless it was set to null.
                    NodeAutoModeUnit nodeAutoModeUnit = new NodeAutoModeUnit(unit.mac_address, unit.unit_name, unit.unit_type, Const.eScheduleConditionType.None, Const.eScheduleActionType.None, unit.iUnit_id, unit.function, unit.req_start_address, unit.req_length, unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);
                    switch (unit.eUnitType)
                    {
                        // Generic sensors always get the sensor suffix and a two-state list built
                        // from the unit's off and on descriptions, in that order.
                        case Const.eUnitType.SENSOR:
                            nodeAutoModeUnit.unitName = string.Format("{0}(센서)", nodeAutoModeUnit.unitName);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Sensor;
                            nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;
                        // Relays keep their plain name and get the same off/on two-state list.
                        case Const.eUnitType.RELAY:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Relay;
                            nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;
                        // The kind of environment sensor comes from nodePurpose.codeValue rather
                        // than from the unit type. A value that matches no case below leaves the
                        // entry with a plain name and condition type None, and it is still added.
                        case Const.eUnitType.ENVIRONMENT_SENSOR:

                            Const.eEnvironmentSensor eenvironment = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(nodeAutoModeUnit.nodePurpose.codeValue);

                            switch (eenvironment)
                            {
                                case Const.eEnvironmentSensor.TEMPERATURE:
                                    // A plain temperature sensor keeps its unit name without a
                                    // suffix.
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    break;
                                // A combined temperature-humidity sensor yields two entries. The
                                // humidity entry is added here, before the temperature entry,
                                // which is added after the switch, so before sorting the humidity
                                // entry comes first. Equal sort keys keep that order.
                                case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    // NodeUnit must be a class, because assigning a member of a
                                    // foreach variable is only allowed on a reference type. This
                                    // change therefore stays on the object in mListNodeGroupUnit.
                                    // The temperature entry was built earlier with the unit's
                                    // previous function value.
                                    unit.function = 2;

                                    // The humidity entry takes its id from
                                    // ExternalMethod.ToInt(unit.unit_id) instead of iUnit_id, and
                                    // it is given function 2 and condition type Humidity.
                                    NodeAutoModeUnit modeUnit = new NodeAutoModeUnit(unit.mac_address, string.Format("{0}(습도)", unit.unit_name), unit.unit_type, Const.eScheduleConditionType.Humidity, Const.eScheduleActionType.None, ExternalMethod.ToInt(unit.unit_id), 2, unit.req_start_address, unit.req_length, unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);
                                    mListNodeUnitCondition.Add(modeUnit);

                                    break;
                                // Illumination gets a suffix but reuses the Tempertrue condition
                                // type, and it yields only one entry.
                                case Const.eEnvironmentSensor.ILLUMINATION:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(조도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    break;
                                // Water level is the only environment kind here that gets the
                                // off/on two-state list.
                                case Const.eEnvironmentSensor.WATERLEVEL:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(수위센서)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.WaterLevel;
                                    nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                                    break;
                                // A supply sensor yields two entries. The main entry sets function
                                // 1 on its own nodeUnit and actionValue 1. A second cumulative
                                // entry with condition type Humidity and function 2 is added
                                // before the main one.
                                case Const.eEnvironmentSensor.SUPPLY:
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Tempertrue;
                                    nodeAutoModeUnit.unitName = string.Format("{0}(유량)", unit.unit_name);
                                    nodeAutoModeUnit.nodeUnit.function = 1;
                                    nodeAutoModeUnit.actionValue = 1;

                                    NodeAutoModeUnit modeUnit1 = new NodeAutoModeUnit(unit.mac_address, string.Format("{0}(유량누적)", unit.unit_name), unit.unit_type, Const.eScheduleConditionType.Humidity, Const.eScheduleActionType.None, ExternalMethod.ToInt(unit.unit_id), 2, unit.req_start_address, unit.req_length, unit.nodePurpose, unit.io_toggle_time, unit.unit_correction_value, unit);
                                    mListNodeUnitCondition.Add(modeUnit1);
                                    break;
                            }

                            break;
                        // These three CO2 models share one branch: a CO2 suffix and condition type
                        // Unit485, with no state list.
                        case Const.eUnitType.KD5870B:
                        case Const.eUnitType.SM7870B:
                        case Const.eUnitType.RS_CO2_N01_2:
                            nodeAutoModeUnit.unitName = string.Format("{0}(CO2)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // From here on, single-reading RS-485 devices get a fixed suffix, such as
                        // pressure, solar radiation, illumination or temperature, and condition
                        // type Unit485, regardless of address.
                        case Const.eUnitType.JF_PRESSURE:
                            nodeAutoModeUnit.unitName = string.Format("{0}(압력)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.PYR20://PYR20:
                            nodeAutoModeUnit.unitName = string.Format("{0}(일사량)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.ZTS_300AL_RA_N01:
                            nodeAutoModeUnit.unitName = string.Format("{0}(일사량)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.ALS20:
                            nodeAutoModeUnit.unitName = string.Format("{0}(조도)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.FOX_2001FR://FOX_2001FR:
                        case Const.eUnitType.CONOTEC_TEMP:
                            nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        case Const.eUnitType.ICTS_TEMP://ICTS_TEMP:
                            nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // For multi-reading devices, req_start_address picks which reading the
                        // entry stands for. Here the condition type is set before the inner
                        // switch, so an address without a case still gets Unit485 and is added
                        // with its plain name.
                        case Const.eUnitType.ENV_TEMP_HUMI://ENV_TEMP_HUMI :
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    break;
                            }
                            break;
                        // This model maps address 0 to temperature, 1 to moisture, 2 to EC, 3 to
                        // salinity and 4 to TDS.
                        case Const.eUnitType.EC10_SOIL_C://EC10_SOIL_C:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(수분)", unit.unit_name);
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(EC)", unit.unit_name);
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(염도)", unit.unit_name);
                                    break;
                                case 4:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(TDS)", unit.unit_name);
                                    break;
                            }
                            break;
                        // Here address 0 is moisture and 1 is temperature, the reverse of the
                        // model above. Address 2 is EC and 3 is pH.
                        case Const.eUnitType.ECTHNKPH_N01_TR_2:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(수분)", unit.unit_name);
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(EC)", unit.unit_name);
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(pH)", unit.unit_name);
                                    break;
                            }
                            break;
                        // Address 0 is pH and address 1 is EC.
                        case Const.eUnitType.pE_200A:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(pH)", unit.unit_name);
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(EC)", unit.unit_name);
                                    break;
                            }
                            break;
                        // For this model addresses start at 1: 1 is EC, 2 is pH and 3 is
                        // temperature.
                        case Const.eUnitType.PE_300:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)//2220 1 EC  	2221 2 pH 	2222 3 Temp 	
                            {
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(EC)", unit.unit_name);
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(pH)", unit.unit_name);
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    break;
                            }
                            break;
                        // From here, for several models, the condition type is set only inside the
                        // address cases. An unlisted address gives an entry with a plain name and
                        // condition type None, and it is still added.
                        case Const.eUnitType.AUTONICS_THD:
                        case Const.eUnitType.CNT_TM100:
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        case Const.eUnitType.ZL_7850R:
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // For this model address 0 is humidity and address 1 is temperature, the
                        // opposite of the two cases above.
                        case Const.eUnitType.FTM01:  //FTM01: //참조 주소 = 0 습도, = 1 온도.
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Addresses are grouped: 0 through 3 are temperature and 4 through 7 are
                        // humidity. For example, address 5 gets the humidity suffix, while address
                        // 8 falls to default and keeps a plain name and type None.
                        case Const.eUnitType.CNT_TMC100:
                            switch (unit.req_start_address)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                default:

                                    break;
                            }
                            break;
                        // Address 1 is the only reading here that also gets the off/on two-state
                        // list. Addresses 2 and 3 are plain values.
                        case Const.eUnitType.SM_BCT:
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(정전)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(전류)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Addresses 1 to 3 select the 4–20 mA input, DC current and DC voltage
                        // readings.
                        case Const.eUnitType.SM_420:
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(4~20mA)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(DC전류)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(DC전압)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // These models, and the two cases below, use address 72 for humidity and
                        // 84 for temperature.
                        case Const.eUnitType.CONOTEC_TEMP_HUMI:
                        case Const.eUnitType.FOX_300AR1:
                        case Const.eUnitType.FOX_8300R1:
                            switch (unit.req_start_address)
                            {
                                case 72:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 84:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        case Const.eUnitType.DSFOX_XR10:
                            switch (unit.req_start_address)
                            {
                                case 72:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 84:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Besides 72 and 84, this model maps 76 to illumination and 90 to CO2.
                        case Const.eUnitType.FS_600R:
                            switch (unit.req_start_address)
                            {
                                case 72:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 84:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 76:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(조도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 90:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(CO2)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Addresses 7, 8 and 9 are CO2, temperature and humidity.
                        case Const.eUnitType.GTX32C:
                            switch (unit.req_start_address)
                            {
                                case 7:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(CO2)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 8:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 9:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        case Const.eUnitType.P5507:
                            nodeAutoModeUnit.unitName = string.Format("{0}(조도)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // Address 2 is ammonia and address 3 is hydrogen sulfide. Other addresses
                        // get no suffix and type None.
                        case Const.eUnitType.IS_TM_485_NH_200:
                            switch (unit.req_start_address)
                            {
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(암모니아)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(황화수소)", unit.unit_name);
                                    nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                                    break;
                            }
                            break;
                        // Addresses 0 to 4 cover temperature, humidity, illumination, fine dust
                        // and coarse dust. The condition type is set before the inner switch.
                        case Const.eUnitType.ENVIRONMENTAL_MON:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(조도)", unit.unit_name);
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(초미세먼지)", unit.unit_name);
                                    break;
                                case 4:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(미세먼지)", unit.unit_name);
                                    break;
                            }
                            break;
                        // Addresses 6, 7, 9, 10 and 11 are listed on purpose with no suffix. Like
                        // any unlisted address, they still produce a Unit485 entry with the plain
                        // unit name.
                        case Const.eUnitType.CWT_SAQ:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 6:
                                case 7:
                                case 9:
                                case 10:
                                case 11:
                                    break;
                                case 0:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(초미세먼지)", unit.unit_name);
                                    break;
                                case 1:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(미세먼지)", unit.unit_name);
                                    break;
                                case 2:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(습도)", unit.unit_name);
                                    break;
                                case 3:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(온도)", unit.unit_name);
                                    break;
                                case 4:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(압력)", unit.unit_name);
                                    break;
                                case 5:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(조도)", unit.unit_name);
                                    break;
                                case 8:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(CO2)", unit.unit_name);
                                    break;
                                case 12:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(황화수소)", unit.unit_name);
                                    break;
                                case 18:
                                    nodeAutoModeUnit.unitName = string.Format("{0}(암모니아)", unit.unit_name);
                                    break;
                            }
                            break;
                        // Motor controllers get five states with codes 0 (stop, passed true), 1
                        // (remote up), 2 (remote down), 257 (controller up) and 514 (controller
                        // down). Up labels use stateOnDesc and down labels use stateOffDesc.
                        case Const.eUnitType.MOTOR_CONTROL:
                        case Const.eUnitType.MOTOR_MTC485_DC:
                        case Const.eUnitType.MOTOR_MTC485_AC:
                        case Const.eUnitType.MT_5AC:
                        case Const.eUnitType.MT_5DC:
                            nodeAutoModeUnit.unitName = string.Format("{0}(모터)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), 0.ToString(), "정지", true);
                            nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), 1.ToString(), string.Format("원격 {0}", unit.stateOnDesc), false);
                            nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.DOWN.ToString(), 2.ToString(), string.Format("원격 {0}", unit.stateOffDesc), false);
                            nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), 257.ToString(), string.Format("제어기 {0}", unit.stateOnDesc), false);
                            nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.ManualDown.ToString(), 514.ToString(), string.Format("제어기 {0}", unit.stateOffDesc), false);
                            break;
                        // The state list depends on unitVersion_f. At 1.03 or above there are four
                        // states with codes 0, 1, 256 and 257, labelled remote or controller.
                        // Below 1.03 there is the plain off/on pair. For example, 1.02 gives two
                        // states and 1.03 gives four.
                        case Const.eUnitType.RELAY_CONTROL:
                        case Const.eUnitType.MC_220://MC_220:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;

                            if (unit.unitVersion_f >= 1.03)
                            {
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), 0.ToString(), string.Format("원격 {0}", unit.stateOffDesc), false);
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), 1.ToString(), string.Format("원격 {0}", unit.stateOnDesc), false);
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.LocalOff.ToString(), 256.ToString(), string.Format("제어기 {0}", unit.stateOffDesc), false);
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), 257.ToString(), string.Format("제어기 {0}", unit.stateOnDesc), false);
                            }
                            else
                            {
                                nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                            }
                            break;
                        // Same four-state versus two-state split as the relay controllers above,
                        // but the threshold is 1.05.
                        case Const.eUnitType.RM_30L:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            
                            if (unit.unitVersion_f >= 1.05)
                            {
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), 0.ToString(), string.Format("원격 {0}", unit.stateOffDesc), false);
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), 1.ToString(), string.Format("원격 {0}", unit.stateOnDesc), false);
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.LocalOff.ToString(), 256.ToString(), string.Format("제어기 {0}", unit.stateOffDesc), false);
                                nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), 257.ToString(), string.Format("제어기 {0}", unit.stateOnDesc), false);
                                
                            }
                            else
                            {
                                nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                            }
                            break;
                        // Condition type is Unit485 for any address, but the states depend on it.
                        // Address 1 gets four states, including code 3 for both on. Addresses 256
                        // and 512 get the remote/controller set from version 1.04 or the off/on
                        // pair below it. Other addresses get no state list.
                        case Const.eUnitType.RM_5C2://RM_5C2:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            switch (unit.req_start_address)
                            {
                                case 1:
                                    
                                    nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), 0.ToString(), string.Format("{0}", unit.stateOffDesc), false);
                                    nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.ONON.ToString(), 3.ToString(), string.Format("{0}", unit.stateOnDesc), false);
                                    // The combined labels join both descriptions, in on-off order
                                    // for code 1 and off-on order for code 2.
                                    nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), 1.ToString(), string.Format("{0} {1}", unit.stateOnDesc, unit.stateOffDesc), false);
                                    nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.DOWN.ToString(), 2.ToString(), string.Format("{0} {1}", unit.stateOffDesc, unit.stateOnDesc), false);
                                    break;
                                case 256:
                                case 512:
                                    
                                    if (unit.unitVersion_f >= 1.04)
                                    {
                                        nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.STOP.ToString(), 0.ToString(), string.Format("원격 {0}", unit.stateOffDesc), false);
                                        nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.UP.ToString(), 1.ToString(), string.Format("원격 {0}", unit.stateOnDesc), false);
                                        nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.LocalOff.ToString(), 256.ToString(), string.Format("제어기 {0}", unit.stateOffDesc), false);
                                        nodeAutoModeUnit.StateListAdd(Const.eUnitActionState.ManualUp.ToString(), 257.ToString(), string.Format("제어기 {0}", unit.stateOnDesc), false);
                                    }
                                    else
                                    {
                                        nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                                    }
                                    break;
                            }
                            break;
                        // This 8-channel relay keeps its plain name and gets the off/on pair.
                        case Const.eUnitType.WANGJO_RELAY8:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                            break;
                        // Three wind-direction models share one branch with a direction suffix and
                        // type Unit485.
                        case Const.eUnitType.WIND_DIRECTION://WIND_DIRECTION:
                        case Const.eUnitType.TX_R4_16:
                        case Const.eUnitType.PR_3000_FXJT_N01:
                            nodeAutoModeUnit.unitName = string.Format("{0}(풍향)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // Three wind-speed models share one branch with a speed suffix and type
                        // Unit485.
                        case Const.eUnitType.WIND_SPEED://WIND_SPEED:
                        case Const.eUnitType.FX_R4:
                        case Const.eUnitType.PR_3000_FSJT_N01:
                            nodeAutoModeUnit.unitName = string.Format("{0}(풍속)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;
                            break;
                        // All four virtual types get a virtual suffix and the separate Virtual485
                        // condition type instead of Unit485.
                        case Const.eUnitType.V_485:
                        case Const.eUnitType.V_485_2:
                        case Const.eUnitType.V_485_SAVE:
                        case Const.eUnitType.V_485_SAVE_2:
                            nodeAutoModeUnit.unitName = string.Format("{0}(가상)", unit.unit_name);
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Virtual485;
                            break;
                        case Const.eUnitType.DI_W06://DI_W06:
                        case Const.eUnitType.DI_D04://DI_D04:
                            nodeAutoModeUnit.eConditionType = Const.eScheduleConditionType.Unit485;

                            // Only function 2 at address 0 counts as a digital input and gets the
                            // DI suffix with no states. Any other combination keeps the plain name
                            // and gets the off/on pair.
                            if( unit.function == 2 && unit.req_start_address == 0 )
                            {
                                nodeAutoModeUnit.unitName = string.Format("{0}(DI)", unit.unit_name);
                            }
                            else
                            {
                                nodeAutoModeUnit.StateList(new string[] { unit.stateOffDesc, unit.stateOnDesc });
                            }
                            break;
                        default:
                            // Unit types without a case are dropped: the entry is nulled and the
                            // check below skips it.
                            nodeAutoModeUnit = null;
                            break;
                    }

                    if (nodeAutoModeUnit != null)
                    {
                        // The entry for the current unit is added after any extra entry its case
                        // already appended.
                        mListNodeUnitCondition.Add(nodeAutoModeUnit);
                    }
                }

                // Sorts by actionNum, then by actionRegAddr2Byte. LINQ OrderBy is stable, so
                // entries with equal keys keep their insertion order. ToList creates a new list,
                // so code that captured the old instance keeps the unsorted one, and callers must
                // read the field after this method returns.
                mListNodeUnitCondition = mListNodeUnitCondition.OrderBy(i => i.actionNum).ThenBy(i => i.actionRegAddr2Byte).ToList();
            }
            catch (Exception ex)
            {
                // On failure the exception is only logged, and mListNodeUnitCondition keeps
                // whatever was added before it, unsorted.
                FuncLog.LogWrite(ex);
            }
        }
    }
}
