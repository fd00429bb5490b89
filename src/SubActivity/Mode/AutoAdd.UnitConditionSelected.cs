/*
 * Reconfigures the condition-entry controls of the auto-mode settings screen each time a unit is
 * picked in the spinner that raised the event. The picked item is stored in mNodeUnitCondition,
 * and the controls are first reset to a state-list layout: the value spinner is shown, the numeric
 * edit box and inequality controls are hidden, and the stored range is cleared. A large switch on
 * the unit's eUnitType then changes this layout. Some units keep a spinner of states or
 * directions. Others switch to a numeric edit box with an inequality sign, a display hint, a
 * "min,max" range in the edit box's Tag, and a unit label. Many of the numeric ranges also depend
 * on the sensor register address (actionRegAddr2Byte) and on the gateway's firmware type and
 * version held in mNodeGateway. When the switch completes without an exception,
 * getUnitConditionHow is called with the chosen unit and mNodeAutoModeUnit. Any exception is
 * logged through LogWrite instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using static Android.Views.View;
using static Android.App.ActionBar;
using static PelteLin.Common.FuncControl;
using static PelteLin.Common.FuncLog;

namespace PelteLin.SubActivity.Mode
{
    //자동 모드 설정 페이지
    public partial class AutoAdd : Activity, PelteLin.Simple.IOnLongClickListener, PelteLin.Simple.IOnClickListener
    {
        //자동모드 설정에 필요한 ctl 환경 인식기, 상태 선택
        private void CboUnitCondition_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The whole method body is wrapped so that a failure anywhere, such as an unexpected
            // SelectedItem or a missing dictionary code, is logged and ends the handler. In that
            // case getUnitConditionHow at the end is not reached, and the controls keep whatever
            // partial layout had been applied up to the failing step.
            try
            {
                // The selected item is cast straight to NodeAutoModeUnit, so the spinner's adapter
                // must hold items of that type. If the item is of another type, the cast throws.
                // If it is null, the property read on the next switch throws. Either exception
                // goes to the catch block. The field is assigned before any other work, so it
                // already holds the new unit when getUnitConditionHow reads it at the end.
                mNodeUnitCondition = (Models.NodeAutoModeUnit)((Spinner)sender).SelectedItem;
                // These assignments set the baseline layout for a state-style condition: the value
                // spinner is visible and the free-number edit box is hidden. Every branch below
                // starts from this state and only overrides what differs. A case that sets
                // nothing, such as the outer default, therefore ends up with this spinner layout.
                cboUnitConditionHow.Visibility = ViewStates.Visible;
                edtUnitConditionHow.Visibility = ViewStates.Gone;

                // The inequality sign spinner and its label start hidden. Only the numeric-value
                // branches make them visible again, because a state condition is matched by
                // selection rather than by comparison.
                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                cboInequalitySign.Visibility = ViewStates.Gone;
                txtInequalitySign.Visibility = ViewStates.Gone;
                // The keep-seconds input and its label, along with the detail layout, are shown
                // for every unit type at this point. Only the NONE case below hides the detail
                // layout again.
                edtKeepSecond.Visibility = ViewStates.Visible;
                txtKeepSecond.Visibility = ViewStates.Visible;
                layConditionDetail.Visibility = ViewStates.Visible;
                // Tag is cleared before the switch so that a "min,max" range left over from the
                // previously selected unit cannot carry over. Any branch that sets no range leaves
                // Tag empty. Hint is not reset here, so a branch that sets no Hint keeps the text
                // shown for the earlier selection.
                edtUnitConditionHow.Tag = "";
                // This list is only assigned in the direction-type cases (WIND_DIRECTION,
                // TX_R4_16, PR_3000_FXJT_N01), where it holds the code list fed to the value
                // spinner.
                List<Models.NodeCode> lstNeeded;

                // The outer switch groups unit types that share the same kind of condition entry.
                // Cases fall into four kinds: no condition, a state spinner, a direction spinner,
                // and a numeric comparison. Within several cases, a nested switch on the register
                // address picks the range and the unit label.
                switch (mNodeUnitCondition.eUnitType)
                {

                    // NONE means the unit carries no condition. The detail layout is hidden, and
                    // the value spinner is filled with a single fixed choice instead of a state
                    // list.
                    case Const.eUnitType.NONE:
                        layConditionDetail.Visibility = ViewStates.Gone;
                        // The spinner is passed by ref together with value 0 and a fixed label. It
                        // is filled from these arguments rather than from
                        // mNodeUnitCondition.lstState.
                        PelteLin.Common.FuncControl.SpinnerNodeCodeText(ref cboUnitConditionHow, this, 0, "조건 없음");
                        break;
                    // Relay, sensor, boiler and RM_5C2 units are conditioned on a named state. The
                    // value spinner is filled from the unit's own lstState list, and the
                    // inequality controls stay hidden from the baseline.
                    case Const.eUnitType.RELAY:
                    case Const.eUnitType.SENSOR:
                    case Const.eUnitType.BOILER:
                    case Const.eUnitType.RM_5C2:
                        // The false argument is passed through to SpinnerCode unchanged. The same
                        // call shape is used in every other state-list branch of this method.
                        PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, false);

                        //상태조건이 세가지 이상일 경우 ctl_condi=0을 바나오기 위해
                        for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                        {
                            // Each adapter item is cast to NodeCode, so the inequality spinner's
                            // adapter must hold NodeCode items. This scan runs even though the
                            // inequality spinner is hidden in this branch, so its hidden selection
                            // is still set for the state condition.
                            Models.NodeCode v = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                            // The first item whose codeValue converts to 0 through
                            // ExternalMethod.ToInt becomes the selection, and the loop stops. For
                            // example, if the adapter held codes "1", "0", "2", index 1 would be
                            // selected. If no item converts to 0, the previous selection is left
                            // as it was.
                            if (ExternalMethod.ToInt(v.codeValue) == 0) { cboInequalitySign.SetSelection(i); break; }
                        }

                        // The unit label is set to the Korean text used across all state-type
                        // branches. The same literal appears in the motor, SM_BCT, DI and V_485
                        // branches, so any change to the wording must be made in each of them.
                        txtUnitConditionHowUnit.Text = "상태로";
                        break;

                    // Environment sensors split further on the sensor purpose stored in
                    // nodePurpose.codeValue. The water-level purpose keeps a state list, and every
                    // other purpose becomes a numeric comparison.
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        // The purpose code string is converted to the eEnvironmentSensor enum. The
                        // result drives both this switch and the nested one inside its default
                        // branch, so the conversion happens only once.
                        Const.eEnvironmentSensor eEnvSensor = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(mNodeUnitCondition.nodePurpose.codeValue);
                        switch(eEnvSensor)
                        {
                            case Const.eEnvironmentSensor.WATERLEVEL:
                                txtUnitConditionHowUnit.Text = "상태로";
                                PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, false);
                                cboInequalitySign.Visibility = ViewStates.Gone;
                                break;
                            // For every purpose other than water level, the layout flips to
                            // numeric entry: the inequality controls and edit box are shown and
                            // the value spinner is hidden. The range and label then depend on the
                            // specific purpose.
                            default:
                                cboInequalitySign.Visibility = ViewStates.Visible;
                                txtInequalitySign.Visibility = ViewStates.Visible;
                                cboUnitConditionHow.Visibility = ViewStates.Gone;
                                edtUnitConditionHow.Visibility = ViewStates.Visible;
                                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                                // The four unit labels are looked up from the STATUS_ITEM_GROUP
                                // code table by fixed codes, and the codeValue2 of each result is
                                // used. All four lookups run before the nested switch, even though
                                // only one label is used, so a failed lookup for any one of these
                                // codes ends the handler.
                                string temperatureStr = PelteLin.Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "100").codeValue2;
                                string humidityStr = PelteLin.Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "200").codeValue2;
                                string lightIntensytyStr = PelteLin.Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "300").codeValue2;
                                string SupplyStr = PelteLin.Common.FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "230").codeValue2;

                                // The nested switch re-examines the same eEnvSensor value to
                                // choose range and label. WATERLEVEL never reaches it, because
                                // that value was handled by the outer case.
                                switch (eEnvSensor)
                                {
                                    // A plain temperature sensor allows a negative lower bound
                                    // only for certain gateway firmware. Otherwise the range
                                    // starts at zero.
                                    case Const.eEnvironmentSensor.TEMPERATURE:
                                        // The -29 lower bound is allowed when the firmware type is
                                        // NONE or GW_PC at any version, when it is LORA_GW at
                                        // version 8.29 or later, or when it is GW_485_AI at 7.47
                                        // or later. For example, a LORA_GW gateway reporting
                                        // firm_verF 8.28 fails every clause and gets "0,100",
                                        // while 8.29 gets "-29,100". Any other firmware type gets
                                        // "0,100" as well.
                                        if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE ||
                                            (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.29) ||
                                            (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.47) ||
                                             mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC)
                                        {
                                            // Hint shows the range to the user with "~", and Tag
                                            // stores the same bounds as "min,max" separated by a
                                            // comma. Both should be changed together so the
                                            // displayed range matches the stored one.
                                            edtUnitConditionHow.Hint = "-29~100";
                                            edtUnitConditionHow.Tag = "-29,100";
                                        }
                                        else
                                        {
                                            // This is the zero-floor range used for gateways
                                            // outside the firmware list above. The upper bound is
                                            // the same 100 in both branches.
                                            edtUnitConditionHow.Hint = "0~100";
                                            edtUnitConditionHow.Tag = "0,100";
                                        }
                                        // The temperature label comes from the dictionary lookup
                                        // done above rather than from a literal, unlike most of
                                        // the Modbus unit cases below.
                                        txtUnitConditionHowUnit.Text =  temperatureStr;
                                        break;
                                    // A combined temperature/humidity sensor serves two condition
                                    // types. The unit's eConditionType decides whether the
                                    // temperature range and label or the humidity range and label
                                    // are shown.
                                    case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                        // The enum member is compared as spelled in the code. Only
                                        // that exact value selects the temperature path, and any
                                        // other condition type falls to the humidity path below.
                                        if(mNodeUnitCondition.eConditionType == Const.eScheduleConditionType.Tempertrue)
                                        {
                                            // This firmware test is the same four-clause test as
                                            // the plain temperature case, giving -29 to 100 or 0
                                            // to 100. Both copies need to stay in step if the
                                            // version thresholds change.
                                            if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE ||
                                                (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.29) ||
                                                (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.47) ||
                                                mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC)
                                            {
                                                edtUnitConditionHow.Hint = "-29~100";
                                                edtUnitConditionHow.Tag = "-29,100";
                                            }
                                            else
                                            {
                                                edtUnitConditionHow.Hint = "0~100";
                                                edtUnitConditionHow.Tag = "0,100";
                                            }
                                            txtUnitConditionHowUnit.Text = temperatureStr;
                                        }
                                        else
                                        {
                                            // Humidity uses 0 to 100 with no firmware dependence,
                                            // and its label comes from the humidity dictionary
                                            // entry.
                                            edtUnitConditionHow.Hint = "0~100";
                                            edtUnitConditionHow.Tag = "0,100";
                                            txtUnitConditionHowUnit.Text = humidityStr;
                                        }
                                        break;
                                    //조도센서 추가
                                    case Const.eEnvironmentSensor.ILLUMINATION:
                                        edtUnitConditionHow.Hint = "0~100";
                                        edtUnitConditionHow.Tag = "0,100";
                                        txtUnitConditionHowUnit.Text = lightIntensytyStr;
                                        break;
                                    //전류, 전압센서 추가
                                    case Const.eEnvironmentSensor.SUPPLY:
                                        // The supply sensor's range depends on the unit's
                                        // actionValue. For 1 and 2, each case sets its own Hint
                                        // and Tag. For any other actionValue, neither is set, so
                                        // Tag stays empty and Hint keeps the previous text, while
                                        // the label is still set below.
                                        switch(mNodeUnitCondition.actionValue)
                                        {
                                            case 1:
                                                edtUnitConditionHow.Hint = "0~100";
                                                edtUnitConditionHow.Tag = "0,100";
                                                break;

                                            // actionValue 2 gets a wider range than actionValue 1.
                                            // The Hint and Tag for this case are written as
                                            // separate literals.
                                            case 2:
                                                edtUnitConditionHow.Hint = "0~10,000";
                                                edtUnitConditionHow.Tag = "0,100000";
                                                break;
                                        }
                                        // The supply label is applied after the inner switch, so
                                        // it is set whatever the actionValue is.
                                        txtUnitConditionHowUnit.Text = SupplyStr;
                                        break;
                                    // Any purpose not listed in the nested switch gets the numeric
                                    // layout with an empty unit label and no range. Tag therefore
                                    // stays empty from the reset at the top.
                                    default:
                                        txtUnitConditionHowUnit.Text = "";
                                        break;
                                }
                                break;
                        }
                        break;


                    // Direction units keep the baseline spinner layout. The spinner is filled from
                    // the CTRL_485_TYPE code table, filtered by the DIRECTION group and keyed by
                    // the enum member's name, because an enum's ToString gives the member name.
                    // Renaming the enum member would therefore change the lookup key. The unit
                    // label is not set in this branch.
                    case Const.eUnitType.WIND_DIRECTION:
                        lstNeeded = PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, mNodeUnitCondition.eUnitType.ToString(), Const.eCodeTypeGroup.DIRECTION, false);
                        PelteLin.Common.FuncControl.SpinnerCode(lstNeeded, ref cboUnitConditionHow, this, false);
                        break;
                    // TX_R4_16 uses the same lookup and spinner fill as WIND_DIRECTION, keyed by
                    // its own enum name.
                    case Const.eUnitType.TX_R4_16:
                        lstNeeded = PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, mNodeUnitCondition.eUnitType.ToString(), Const.eCodeTypeGroup.DIRECTION, false);
                        PelteLin.Common.FuncControl.SpinnerCode(lstNeeded, ref cboUnitConditionHow, this, false);
                        break;
                    // PR_3000_FXJT_N01 is handled identically to the two direction cases above,
                    // using its own enum name as the lookup key.
                    case Const.eUnitType.PR_3000_FXJT_N01:
                        lstNeeded = PelteLin.Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, mNodeUnitCondition.eUnitType.ToString(), Const.eCodeTypeGroup.DIRECTION, false);
                        PelteLin.Common.FuncControl.SpinnerCode(lstNeeded, ref cboUnitConditionHow, this, false);
                        break;
                    // Wind speed is entered as a number with an inequality. The range is fixed at
                    // 0 to 50 with an m/s label and no firmware or address dependence.
                    case Const.eUnitType.WIND_SPEED:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~50";
                        edtUnitConditionHow.Tag = "0,50";
                        txtUnitConditionHowUnit.Text = "m/s";
                        break;

                    // These two unit types share exactly the same numeric wind-speed settings as
                    // WIND_SPEED above, written out again rather than stacked under one case.
                    case Const.eUnitType.FX_R4:
                    case Const.eUnitType.PR_3000_FSJT_N01:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~50";
                        edtUnitConditionHow.Tag = "0,50";
                        txtUnitConditionHowUnit.Text = "m/s";
                        break;

                    // These five temperature/humidity unit types share one branch. The register
                    // address in actionRegAddr2Byte decides which quantity the condition reads and
                    // so which range applies.
                    case Const.eUnitType.CONOTEC_TEMP:
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.FOX_8300R1:
                    case Const.eUnitType.ICTS_TEMP:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        // Cases compare the address against eUnitCommand values cast to int. An
                        // address matching neither listed command leaves Tag empty and keeps the
                        // previous label.
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case (int)Const.eUnitCommand.READ_PRESENT_HUMIDITY://0x48
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            case (int)Const.eUnitCommand.READ_PRESENT_TEMPERATURE://0x54
                                // This firmware test differs from the environment-sensor one: it
                                // has no version threshold and does not list GW_485_AI. LORA_GW,
                                // GW_PC and NONE at any version get -40 to 65. Every other
                                // firmware type, GW_485_AI included, gets 0 to 65.
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-40~65";
                                    edtUnitConditionHow.Tag = "-40,65";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~65";
                                    edtUnitConditionHow.Tag = "0,65";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                        }
                        break;

                    // DSFOX_XR10 matches only one register address, written as the literal 100
                    // rather than an enum value. Any other address leaves the numeric layout
                    // without a range or label.
                    case Const.eUnitType.DSFOX_XR10:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case 100://0x64
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-40~65";
                                    edtUnitConditionHow.Tag = "-40,65";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~65";
                                    edtUnitConditionHow.Tag = "0,65";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                        }
                        break;

                    // FS_600R exposes four readable quantities by register address, each with its
                    // own fixed range and unit. Only temperature depends on firmware.
                    case Const.eUnitType.FS_600R:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case (int)Const.eUnitCommand.READ_PRESENT_HUMIDITY://0x48
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            // For temperature on this unit, the lower bound is -20 for LORA_GW,
                            // GW_PC or NONE gateways and 0 for others. The upper bound is 65 in
                            // both branches.
                            case (int)Const.eUnitCommand.READ_PRESENT_TEMPERATURE://0x54
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-20~65";
                                    edtUnitConditionHow.Tag = "-20,65";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~65";
                                    edtUnitConditionHow.Tag = "0,65";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            // Illumination and CO2 on FS_600R use fixed ranges with no firmware
                            // check. The ranges are written as literals in both Hint and Tag.
                            case (int)Const.eUnitCommand.READ_PRESENT_ILLUMINATION://0x4C
                                edtUnitConditionHow.Hint = "0~54600";
                                edtUnitConditionHow.Tag = "0,54600";
                                txtUnitConditionHowUnit.Text = "Lux";
                                break;
                            case (int)Const.eUnitCommand.READ_PRESENT_CO2://0x5A
                                edtUnitConditionHow.Hint = "0~5000";
                                edtUnitConditionHow.Tag = "0,5000";
                                txtUnitConditionHowUnit.Text = "ppm";
                                break;
                        }
                        break;

                    // GTX32C addresses are matched against its own command enum (eGTX32CCommand),
                    // not the shared eUnitCommand, so its address values are separate from
                    // FS_600R's.
                    case Const.eUnitType.GTX32C:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case (int)Const.eGTX32CCommand.READ_PRESENT_CO2://0x07
                                edtUnitConditionHow.Hint = "0~5000";
                                edtUnitConditionHow.Tag = "0,5000";
                                txtUnitConditionHowUnit.Text = "ppm";
                                break;
                            // Worked example: a GTX32C temperature condition on a GW_485_AI
                            // gateway is not in the firmware list, so it gets Hint "0~50" and Tag
                            // "0,50". The same condition on a LORA_GW gateway gets "-10,50".
                            case (int)Const.eGTX32CCommand.READ_PRESENT_TEMPERATURE://0x08
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-10~50";
                                    edtUnitConditionHow.Tag = "-10,50";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~50";
                                    edtUnitConditionHow.Tag = "0,50";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case (int)Const.eGTX32CCommand.READ_PRESENT_HUMIDITY://0x09
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                        }
                        break;

                    // P5507 has a single fixed numeric range with a Lux label and no address
                    // switch. Its upper bound of 65535 is set as literal text in Hint and Tag.
                    case Const.eUnitType.P5507:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~65535";
                        edtUnitConditionHow.Tag = "0,65535";
                        txtUnitConditionHowUnit.Text = "Lux";
                        break;
                    // IS_TM_485_NH_200 uses its own command enum for the two listed addresses. Any
                    // other address leaves the range and label unset.
                    case Const.eUnitType.IS_TM_485_NH_200:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case (int)Const.eISTMNH200Command.READ_PRESENT_CO://0x02
                                edtUnitConditionHow.Hint = "0~50";
                                edtUnitConditionHow.Tag = "0,50";
                                txtUnitConditionHowUnit.Text = "ppm";
                                break;
                            case (int)Const.eISTMNH200Command.READ_PRESENT_NOx://0x03
                                edtUnitConditionHow.Hint = "0~10";
                                edtUnitConditionHow.Tag = "0,10";
                                txtUnitConditionHowUnit.Text = "ppm";
                                break;
                        }
                        break;

                    // These three CO2-style unit types share one fixed 0 to 5000 ppm range with no
                    // address or firmware dependence.
                    case Const.eUnitType.KD5870B:
                    case Const.eUnitType.RS_CO2_N01_2:
                    case Const.eUnitType.SM7870B:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~5000";
                        edtUnitConditionHow.Tag = "0,5000";
                        txtUnitConditionHowUnit.Text = "ppm";
                        break;

                    // JF_PRESSURE accepts 0 to 1 with an Mpa label. Because both bounds are whole
                    // numbers, any fractional values depend on how the Tag is later interpreted.
                    case Const.eUnitType.JF_PRESSURE:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~1";
                        edtUnitConditionHow.Tag = "0,1";
                        txtUnitConditionHowUnit.Text = "Mpa";
                        break;
                    // PYR20 and ZTS_300AL_RA_N01 both use a W/m2 label but have different fixed
                    // upper bounds (2000 and 1800).
                    case Const.eUnitType.PYR20:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~2000";
                        edtUnitConditionHow.Tag = "0,2000";
                        txtUnitConditionHowUnit.Text = "W/m2";
                        break;
                    case Const.eUnitType.ZTS_300AL_RA_N01:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~1800";
                        edtUnitConditionHow.Tag = "0,1800";
                        txtUnitConditionHowUnit.Text = "W/m2";
                        break;
                    // ALS20 uses a fixed 0 to 200000 Lux range. The same bounds appear for CWT_SAQ
                    // address 5 below.
                    case Const.eUnitType.ALS20:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        edtUnitConditionHow.Hint = "0~200000";
                        edtUnitConditionHow.Tag = "0,200000";
                        txtUnitConditionHowUnit.Text = "Lux";
                        break;

                    // FOX_2001FR and ENV_TEMP_HUMI share one branch keyed on eFOX2001FRCommand
                    // addresses. The first two addresses each have a firmware-dependent lower
                    // bound.
                    case Const.eUnitType.FOX_2001FR:
                    case Const.eUnitType.ENV_TEMP_HUMI:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // The lower bound here is -55 for LORA_GW, GW_PC or NONE and 0 for
                            // other firmware. The upper bound of 99 is shared.
                            case (int)Const.eFOX2001FRCommand.READ_PRESENT_TEMPERATURE://0x00
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-55~99";
                                    edtUnitConditionHow.Tag = "-55,99";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~99";
                                    edtUnitConditionHow.Tag = "0,99";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            // This address also has a firmware-dependent range: -30 to 60 for
                            // LORA_GW, GW_PC or NONE, and 0 to 60 for any other firmware type.
                            case (int)Const.eFOX2001FRCommand.READ_PRESENT_HUMIDITY://0x01
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-30~60";
                                    edtUnitConditionHow.Tag = "-30,60";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~60";
                                    edtUnitConditionHow.Tag = "0,60";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            // The third address uses a fixed 0 to 100 range with no firmware
                            // dependence.
                            case (int)Const.eFOX2001FRCommand.READ_PRESENT_ILLUMINATION://0x2
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                        }
                        break;
                        
                    // EC10_SOIL_C maps five register addresses to separate quantities through
                    // eEC10SoilCCommand. Only the temperature address depends on the gateway
                    // firmware.
                    case Const.eUnitType.EC10_SOIL_C:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // Soil temperature gives -40 to 80 on LORA_GW, GW_PC or NONE gateways,
                            // and 0 to 80 elsewhere.
                            case (int)Const.eEC10SoilCCommand.READ_PRESENT_TEMPERATURE://0x00
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-40~80";
                                    edtUnitConditionHow.Tag = "-40,80";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~80";
                                    edtUnitConditionHow.Tag = "0,80";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case (int)Const.eEC10SoilCCommand.READ_PRESENT_WATER://0x01
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            // The three remaining soil addresses use fixed ranges: 0 to 10 dS/m,
                            // then 0 to 10000 and 0 to 20000 with an mg/L label.
                            case (int)Const.eEC10SoilCCommand.READ_PRESENT_ELECTRICITY://0x02
                                edtUnitConditionHow.Hint = "0~10";
                                edtUnitConditionHow.Tag = "0,10";
                                txtUnitConditionHowUnit.Text = "dS/m";
                                break;
                            case (int)Const.eEC10SoilCCommand.READ_PRESENT_NOx://0x03
                                edtUnitConditionHow.Hint = "0~10000";
                                edtUnitConditionHow.Tag = "0,10000";
                                txtUnitConditionHowUnit.Text = "mg/L";
                                break;
                            case (int)Const.eEC10SoilCCommand.READ_PRESENT_K://0x04
                                edtUnitConditionHow.Hint = "0~20000";
                                edtUnitConditionHow.Tag = "0,20000";
                                txtUnitConditionHowUnit.Text = "mg/L";
                                break;
                        }
                        break;
                        
                    // ECTHNKPH_N01_TR_2 uses its own command enum for four addresses. Temperature
                    // alone is firmware-dependent, with the same -40 or 0 floor as the soil sensor
                    // above.
                    case Const.eUnitType.ECTHNKPH_N01_TR_2:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case (int)Const.eECTHNKPHN01TR2Command.READ_PRESENT_WATER://0x00
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            case (int)Const.eECTHNKPHN01TR2Command.READ_PRESENT_TEMPERATURE://0x01
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-40~80";
                                    edtUnitConditionHow.Tag = "-40,80";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~80";
                                    edtUnitConditionHow.Tag = "0,80";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case (int)Const.eECTHNKPHN01TR2Command.READ_PRESENT_ELECTRICITY://0x02
                                edtUnitConditionHow.Hint = "0~20000";
                                edtUnitConditionHow.Tag = "0,20000";
                                txtUnitConditionHowUnit.Text = "㎲/cm";
                                break;
                            // pH here is bounded 3 to 9, the only range in this method whose lower
                            // bound is above zero.
                            case (int)Const.eECTHNKPHN01TR2Command.READ_PRESENT_PH://0x03
                                edtUnitConditionHow.Hint = "3~9";
                                edtUnitConditionHow.Tag = "3,9";
                                txtUnitConditionHowUnit.Text = "pH";
                                break;
                        }
                        break;
                    // pE_200A has two addresses matched through epE200ACommand, each with a fixed
                    // range and label. Any other address leaves Tag empty.
                    case Const.eUnitType.pE_200A:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case (int)Const.epE200ACommand.READ_PRESENT_TEMPERATURE://0x00
                                edtUnitConditionHow.Hint = "0~14";
                                edtUnitConditionHow.Tag = "0,14";
                                txtUnitConditionHowUnit.Text = "pH";
                                break;
                            case (int)Const.epE200ACommand.READ_PRESENT_PH://0x01
                                edtUnitConditionHow.Hint = "0~5";
                                edtUnitConditionHow.Tag = "0,5";
                                txtUnitConditionHowUnit.Text = "㎲/cm";
                                break;
                        }
                        break;
                    // PE_300 matches raw address literals 1 to 3 rather than enum members. Address
                    // 0 and any value above 3 set no range or label.
                    case Const.eUnitType.PE_300:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case 1://0x01
                                edtUnitConditionHow.Hint = "0~5000";
                                edtUnitConditionHow.Tag = "0,5000";
                                txtUnitConditionHowUnit.Text = "us/Cm";
                                break;
                            case 2://0x02
                                edtUnitConditionHow.Hint = "0~14";
                                edtUnitConditionHow.Tag = "0,14";
                                txtUnitConditionHowUnit.Text = "pH";
                                break;
                            case 3://0x03
                                edtUnitConditionHow.Hint = "0~60";
                                edtUnitConditionHow.Tag = "0,60";
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                        }
                        break;
                    // AUTONICS_THD and CNT_TM100 share two addresses: address 0 is a
                    // firmware-dependent temperature range and address 1 a fixed 0 to 99 % range.
                    case Const.eUnitType.AUTONICS_THD:
                    case Const.eUnitType.CNT_TM100:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // The negative floor here is the decimal -19.9, so the Tag carries a
                            // non-integer bound, "-19.9,60", for LORA_GW, GW_PC or NONE gateways.
                            case 0://0x00
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-19.9~60";
                                    edtUnitConditionHow.Tag = "-19.9,60";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~60";
                                    edtUnitConditionHow.Tag = "0,60";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case 1://0x01
                                edtUnitConditionHow.Hint = "0~99";
                                edtUnitConditionHow.Tag = "0,99";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                        }
                        break;

                    // ZL_7850R follows the same two-address pattern as the previous case. Its
                    // temperature floor is written "-20.0", and its upper bound is 80.
                    case Const.eUnitType.ZL_7850R:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case 0://0x00
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-20.0~80";
                                    edtUnitConditionHow.Tag = "-20.0,80";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~80";
                                    edtUnitConditionHow.Tag = "0,80";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case 1://0x01
                                edtUnitConditionHow.Hint = "0~99";
                                edtUnitConditionHow.Tag = "0,99";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                        }
                        break;

                    // FTM01 has the address order reversed compared with ZL_7850R: address 0 is
                    // the fixed 0 to 99 % range, and address 1 is the firmware-dependent
                    // temperature range.
                    case Const.eUnitType.FTM01:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case 0://0x00
                                edtUnitConditionHow.Hint = "0~99";
                                edtUnitConditionHow.Tag = "0,99";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            case 1://0x01
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-19.9~80";
                                    edtUnitConditionHow.Tag = "-19.9,80";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~80";
                                    edtUnitConditionHow.Tag = "0,80";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                        }
                        break;
                    // CNT_TMC100 groups its eight addresses into two blocks. Addresses 0 to 3
                    // share one temperature range, and 4 to 7 share one humidity-style range.
                    case Const.eUnitType.CNT_TMC100:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // Any of addresses 0 to 3 gets -20 to 80 on LORA_GW, GW_PC or NONE
                            // gateways, and 0 to 80 otherwise. For example, address 2 on a
                            // GW_485_AI gateway yields Tag "0,80".
                            case 0://0x00
                            case 1://0x01
                            case 2://0x02
                            case 3://0x03
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-20~80";
                                    edtUnitConditionHow.Tag = "-20,80";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~80";
                                    edtUnitConditionHow.Tag = "0,80";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            // Addresses 4 to 7 all map to 0 to 99 with a % label. Addresses above
                            // 7 set no range.
                            case 4://0x04
                            case 5://0x05
                            case 6://0x06
                            case 7://0x07
                                edtUnitConditionHow.Hint = "0~99";
                                edtUnitConditionHow.Tag = "0,99";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                        }
                        break;

                    // SM_BCT starts from the numeric layout, but its address 1 switches back to a
                    // state list, so the layout depends on the address as well as the unit type.
                    case Const.eUnitType.SM_BCT:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // For address 1, the numeric controls shown just above are hidden
                            // again, and the value spinner is filled from lstState like a relay.
                            // Tag stays empty because no range is set here.
                            case 1://0x01
                                cboUnitConditionHow.Visibility = ViewStates.Visible;
                                edtUnitConditionHow.Visibility = ViewStates.Gone;
                                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                                cboInequalitySign.Visibility = ViewStates.Gone;
                                txtInequalitySign.Visibility = ViewStates.Gone;
                                PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, false);

                                txtUnitConditionHowUnit.Text = "상태로";
                                break;
                            // Address 2 is a temperature range with the usual firmware split: -20
                            // to 60 for LORA_GW, GW_PC or NONE, and 0 to 60 otherwise.
                            case 2://0x02
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-20~60";
                                    edtUnitConditionHow.Tag = "-20,60";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~60";
                                    edtUnitConditionHow.Tag = "0,60";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            // Address 3 has a fixed 0 to 50 range. The label literal is the exact
                            // character written here, which is also used in the SM_420 case below.
                            case 3://0x03
                                edtUnitConditionHow.Hint = "0~50";
                                edtUnitConditionHow.Tag = "0,50";
                                txtUnitConditionHowUnit.Text = "Α";
                                break;
                        }
                        break;
                    // The two DI unit types use a numeric entry only at address 0. Every other
                    // address becomes a state list.
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // Address 0 shows the numeric edit box with an empty label and no
                            // range, so Tag stays empty and Hint keeps the previous text.
                            case 0://0x00
                                txtUnitConditionHowUnit.Text = "";
                                break;
                            // Any nonzero address reverses the numeric layout set above and fills
                            // the value spinner from lstState, in the same way as SM_BCT address
                            // 1.
                            default:
                                cboUnitConditionHow.Visibility = ViewStates.Visible;
                                edtUnitConditionHow.Visibility = ViewStates.Gone;
                                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                                cboInequalitySign.Visibility = ViewStates.Gone;
                                txtInequalitySign.Visibility = ViewStates.Gone;
                                PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, false);

                                txtUnitConditionHowUnit.Text = "상태로";
                                break;
                        }
                        break;
                        // Motor and relay-board types are conditioned on a state from lstState. As
                        // in the relay case near the top, the hidden inequality spinner is moved
                        // to its 0-coded entry.
                        case Const.eUnitType.MOTOR_CONTROL:
                        case Const.eUnitType.MOTOR_MTC485_DC:
                        case Const.eUnitType.MOTOR_MTC485_AC:
                        case Const.eUnitType.MT_5AC:
                        case Const.eUnitType.MT_5DC:
                        case Const.eUnitType.WANGJO_RELAY8:
                            PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, false);

                            //상태조건이 두가지 이상일 경우 ctl_condi=0을 바나오기 위해
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                // The scan is the same as in the relay branch: the first item
                                // whose codeValue converts to 0 is selected. If no item converts
                                // to 0, the selection is left unchanged.
                                Models.NodeCode v = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(v.codeValue) == 0) { cboInequalitySign.SetSelection(i); break; }
                            }
                            txtUnitConditionHowUnit.Text = "상태로";
                            break;
                        // The four V_485 variants choose between a state list and a numeric entry
                        // from the unit's condition type, not from the register address.
                        case Const.eUnitType.V_485:
                        case Const.eUnitType.V_485_SAVE:
                        case Const.eUnitType.V_485_2:
                        case Const.eUnitType.V_485_SAVE_2:
                            // Condition types whose integer value lies in 70 to 85 inclusive use a
                            // state list. Every other value uses a numeric 0 to 255 entry. For
                            // example, a value of 85 takes this branch, and 86 takes the numeric
                            // branch.
                            if ((int)mNodeUnitCondition.eConditionType >= 70 && (int)mNodeUnitCondition.eConditionType <= 85)
                            {
                                cboUnitConditionHow.Visibility = ViewStates.Visible;
                                edtUnitConditionHow.Visibility = ViewStates.Gone;
                                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                                cboInequalitySign.Visibility = ViewStates.Gone;
                                txtInequalitySign.Visibility = ViewStates.Gone;
                                // In the state-list path, Hint and Tag are still set to a 0 to 255
                                // range, even though the edit box is hidden. Tag is therefore
                                // non-empty here, unlike the other state branches.
                                PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, false);
                                txtUnitConditionHowUnit.Text = "상태로";
                                edtUnitConditionHow.Hint = "-0~255";
                                edtUnitConditionHow.Tag = "0,255";
                            }
                            else
                            {
                                // Outside the 70 to 85 range, the condition is numeric with an
                                // inequality, bounds 0 to 255, and an empty unit label.
                                cboInequalitySign.Visibility = ViewStates.Visible;
                                txtInequalitySign.Visibility = ViewStates.Visible;
                                cboUnitConditionHow.Visibility = ViewStates.Gone;
                                edtUnitConditionHow.Visibility = ViewStates.Visible;
                                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                                edtUnitConditionHow.Hint = "0~255";
                                edtUnitConditionHow.Tag = "0,255";
                                txtUnitConditionHowUnit.Text = "";
                            }
                            break;

                        // ENVIRONMENTAL_MON sets a range only for its first two addresses. For
                        // addresses 2 to 4, only the unit label is set and Tag stays empty.
                        case Const.eUnitType.ENVIRONMENTAL_MON:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            case 0://0x00
                                // Address 0 uses the common -20 or 0 floor to 60, chosen by the
                                // same firmware list as the other Modbus temperature cases.
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-20~60";
                                    edtUnitConditionHow.Tag = "-20,60";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~60";
                                    edtUnitConditionHow.Tag = "0,60";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case 1://0x01
                                edtUnitConditionHow.Hint = "0~99";
                                edtUnitConditionHow.Tag = "0,99";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            // For addresses 2, 3 and 4 only the label changes. The numeric edit
                            // box has no stored bounds, and the Hint keeps the text from the
                            // earlier selection.
                            case 2://0x02
                                txtUnitConditionHowUnit.Text = "Lux";
                                break;
                            case 3://0x03
                            case 4://0x04
                                txtUnitConditionHowUnit.Text = "ug/㎥";
                                break;
                        }
                        break;

                    // CWT_SAQ spans thirteen addresses. Some set a range and label, some set only
                    // a label, and some leave the numeric layout entirely unconfigured.
                    case Const.eUnitType.CWT_SAQ:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // Addresses 0 and 1 set only the label, so Tag stays empty for them.
                            case 0://0x00
                            case 1://0x01
                                txtUnitConditionHowUnit.Text = "ug/㎥";
                                break;
                            case 2://0x02
                                edtUnitConditionHow.Hint = "0~99";
                                edtUnitConditionHow.Tag = "0,99";
                                txtUnitConditionHowUnit.Text = "％";
                                break;
                            case 3://0x03
                                // Address 3 is the firmware-dependent temperature range: -20 to 60
                                // for LORA_GW, GW_PC or NONE, and 0 to 60 otherwise.
                                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC ||
                                    mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                {
                                    edtUnitConditionHow.Hint = "-20~60";
                                    edtUnitConditionHow.Tag = "-20,60";
                                }
                                else
                                {
                                    edtUnitConditionHow.Hint = "0~60";
                                    edtUnitConditionHow.Tag = "0,60";
                                }
                                txtUnitConditionHowUnit.Text = "℃";
                                break;
                            case 4://0x04
                                edtUnitConditionHow.Hint = "0~120";
                                edtUnitConditionHow.Tag = "0,120";
                                txtUnitConditionHowUnit.Text = "Kpa";
                                break;
                            case 5://0x05
                                edtUnitConditionHow.Hint = "0~200000";
                                edtUnitConditionHow.Tag = "0,200000";
                                txtUnitConditionHowUnit.Text = "Lux";
                                break;
                            // These five addresses break out with no range and no label change.
                            // The numeric layout is shown with an empty Tag and whatever label and
                            // Hint the earlier selection left behind.
                            case 6://0x06
                            case 7://0x07
                            case 9://0x09
                            case 10://0x0A
                            case 11://0x0B
                                break;
                            case 8://0x08
                                edtUnitConditionHow.Hint = "0~5000";
                                edtUnitConditionHow.Tag = "0,5000";
                                txtUnitConditionHowUnit.Text = "ppm";
                                break;
                            // Addresses 12 and 18 share one 0 to 100 ppm range. Addresses not
                            // listed in this switch, such as 13, change nothing beyond the numeric
                            // layout.
                            case 12://0x0C
                            case 18://0x12
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = "ppm";
                                break;
                        }
                        break;
                   // SM_420 has three addresses. Address 1 takes its label from the unit's own
                   // stateOnDesc text rather than from a literal.
                   case Const.eUnitType.SM_420:
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                        switch (mNodeUnitCondition.actionRegAddr2Byte)//address
                        {
                            // Address 1 allows -99 to 30000. Its label comes from
                            // mNodeUnitCondition.stateOnDesc, so the shown unit depends on the
                            // unit's own data.
                            case 1:
                                edtUnitConditionHow.Hint = "-99~30000";
                                edtUnitConditionHow.Tag = "-99,30000";
                                txtUnitConditionHowUnit.Text = mNodeUnitCondition.stateOnDesc;
                                break;
                            case 2://0x02
                                edtUnitConditionHow.Hint = "0~50";
                                edtUnitConditionHow.Tag = "0,50";
                                txtUnitConditionHowUnit.Text = "Α";
                                break;
                            case 3://0x03
                                edtUnitConditionHow.Hint = "0~300";
                                edtUnitConditionHow.Tag = "0,300";
                                txtUnitConditionHowUnit.Text = "Ｖ";
                                break;
                        }
                        break;
                    // Unit types not listed above keep the baseline spinner layout, with no range
                    // and the unit label left as the earlier selection set it.
                    default:
                        break;
                }
                // This call runs only after the whole switch has finished, so it sees the final
                // visibility, Hint, Tag and label for the new unit. It is passed both the unit
                // just selected and the mNodeAutoModeUnit field, and it is skipped when an
                // exception was caught above.
                getUnitConditionHow(mNodeUnitCondition, mNodeAutoModeUnit);
            }
            catch (Exception ex) { LogWrite(ex); }
        }
    }
}
