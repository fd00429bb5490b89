/*
 * Reconfigures the condition-entry widgets of the AutoAdd2 screen whenever a unit is picked in the
 * unit-condition spinner. The handler stores the picked NodeAutoModeUnit in the shared field
 * mNodeUnitCondition and resets the related widgets to a state-picking layout. It then branches on
 * the unit's eUnitType, and for many sensors also on actionRegAddr2Byte, eConditionType,
 * actionValue or the gateway firmware held in mNodeGateway. Each branch either keeps a state
 * spinner or switches to a numeric entry box with an inequality sign, whose Hint shows the range
 * and whose Tag holds the same bounds as "min,max". Once the layout is settled it passes
 * mNodeUnitCondition and mNodeAutoModeUnit to getUnitConditionHow; an exception anywhere is logged
 * and ends the handler before that call.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using System;
using System.Collections.Generic;
using static PelteLin.Const;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd2 : Activity, Simple.IOnLongClickListener, Simple.IOnClickListener
    {
        #region Method-Spinner
        /// <summary>
        /// Item-selected handler for the unit-condition spinner. The sender is assumed to be that
        /// Spinner, and its adapter items must be NodeAutoModeUnit. Android spinners can raise this
        /// event when an adapter is first attached, so it may run before the user has touched the
        /// control. Several branches read mNodeGateway, so that field has to be set before the
        /// first selection arrives. If it is null, the resulting NullReferenceException is caught
        /// below and only logged.
        /// </summary>
        private void CboUnitCondition_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The whole body sits in one try block. A failure part-way through leaves the widgets
            // exactly as far as they had been updated, and the final getUnitConditionHow call does
            // not run.
            try
            {
                // The cast result is written to the shared field before any widget changes. If a
                // later step throws, mNodeUnitCondition already points at the new unit even though
                // the layout may still show the old one. An adapter holding another item type
                // makes this cast throw, and that is caught and logged.
                mNodeUnitCondition = (NodeAutoModeUnit)((Spinner)sender).SelectedItem;

                // Baseline layout: the state spinner and unit label are shown, the numeric box and
                // inequality controls are hidden, and the detail area is visible. Each branch
                // below changes only what differs from this baseline. Removing a line here would
                // let a visibility chosen for the previously selected unit leak into the new one.
                cboUnitConditionHow.Visibility = ViewStates.Visible;
                edtUnitConditionHow.Visibility = ViewStates.Gone;
                txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                cboInequalitySign.Visibility = ViewStates.Gone;
                txtInequalitySign.Visibility = ViewStates.Gone;
                // No branch below touches the keep-second box or its label. After any selection,
                // both are therefore visible.
                edtKeepSecond.Visibility = ViewStates.Visible;
                txtKeepSecond.Visibility = ViewStates.Visible;
                layConditionDetail.Visibility = ViewStates.Visible;
                // Tag is cleared so that a branch that sets no range leaves it empty instead of
                // keeping the previous unit's bounds. Hint and the unit label's Text are not
                // cleared here. A branch that does not assign them keeps whatever an earlier
                // selection wrote.
                edtUnitConditionHow.Tag = "";
                // A unit of type NONE is the only case that hides the whole detail area. The state
                // spinner is then loaded with a single fixed label, so there is nothing else to
                // pick.
                if (mNodeUnitCondition.eUnitType == eUnitType.NONE)
                {
                    layConditionDetail.Visibility = ViewStates.Gone;
                    // A one-element string array is passed with index 0, so the spinner shows and
                    // selects that single label.
                    FuncControl.SpinnerNodeCodeText(ref cboUnitConditionHow, this, 0, new string[] { "조건 없음" });
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.RELAY || mNodeUnitCondition.eUnitType == eUnitType.SENSOR || mNodeUnitCondition.eUnitType == eUnitType.MOTOR_CONTROL
                    || mNodeUnitCondition.eUnitType == eUnitType.MOTOR_MTC485_DC || mNodeUnitCondition.eUnitType == eUnitType.MOTOR_MTC485_AC || mNodeUnitCondition.eUnitType == eUnitType.MT_5AC
                    || mNodeUnitCondition.eUnitType == eUnitType.MT_5DC || mNodeUnitCondition.eUnitType == eUnitType.WANGJO_RELAY8 || mNodeUnitCondition.eUnitType == eUnitType.RM_5C2
                    || ((int)mNodeUnitCondition.eUnitType >= 201 && (int)mNodeUnitCondition.eUnitType <= 203))
                {
                    // State branch for relays, plain sensors, the motor and relay-board types, and
                    // any eUnitType whose numeric value is 201, 202 or 203. Those three are
                    // matched by casting to int, not by name. The how-spinner is filled from the
                    // unit's own lstState list, and the inequality controls stay hidden from the
                    // baseline.
                    FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, pRePosition: false);

                    // The inequality spinner is hidden in this branch, but its selection is still
                    // moved. The loop picks the first adapter item whose codeValue converts to 0
                    // through ExternalMethod.ToInt. With items whose codes are "1", "0" and "2",
                    // position 1 is selected and the loop stops. If no item converts to 0, the
                    // selection is left as it was. A null adapter throws, and that is caught and
                    // logged.
                    for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                    {
                        NodeCode code = (NodeCode)cboInequalitySign.Adapter.GetItem(i);
                        if (ExternalMethod.ToInt(code.codeValue) == 0)
                        {
                            cboInequalitySign.SetSelection(i);
                            break;
                        }
                    }

                    // The same fixed Korean label is used by every branch that shows the state
                    // spinner.
                    txtUnitConditionHowUnit.Text = "상태로";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.ENVIRONMENT_SENSOR)
                {
                    // Environment sensors pick their layout from nodePurpose.codeValue, not from
                    // eUnitType. Two units of this type can therefore take different paths. The
                    // inequality spinner is shown first and hidden again for the water-level kind.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    eEnvironmentSensor eEnvironmentSensor_ = ExternalMethod.ParseEnum<eEnvironmentSensor>(mNodeUnitCondition.nodePurpose.codeValue);
                    // A water-level sensor is treated like a relay: its states come from lstState,
                    // and no numeric range is set.
                    if (eEnvironmentSensor_ == eEnvironmentSensor.WATERLEVEL)
                    {
                        txtUnitConditionHowUnit.Text = "상태로";
                        FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, pRePosition: false);
                        // This undoes the Visible set just above. txtInequalitySign was never
                        // shown on this path, so it stays Gone from the baseline.
                        cboInequalitySign.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Every other environment-sensor kind switches to numeric entry. From here
                        // on, the range depends on the sensor kind and, for temperature, on the
                        // gateway firmware.
                        cboInequalitySign.Visibility = ViewStates.Visible;
                        txtInequalitySign.Visibility = ViewStates.Visible;
                        cboUnitConditionHow.Visibility = ViewStates.Gone;
                        edtUnitConditionHow.Visibility = ViewStates.Visible;
                        txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                        // The four unit labels come from codeValue2 of dictionary entries in the
                        // STATUS_ITEM_GROUP code type. They are looked up on every pass through
                        // this path, even though at most one is used. If a lookup returns null,
                        // reading codeValue2 throws. The catch block then ends the handler before
                        // getUnitConditionHow runs.
                        string strTemperature = FuncDictionary.InfoCode(eCodeType.STATUS_ITEM_GROUP, "100").codeValue2;
                        string strHumidity = FuncDictionary.InfoCode(eCodeType.STATUS_ITEM_GROUP, "200").codeValue2;
                        string strIllumination = FuncDictionary.InfoCode(eCodeType.STATUS_ITEM_GROUP, "300").codeValue2;
                        string strSupply = FuncDictionary.InfoCode(eCodeType.STATUS_ITEM_GROUP, "230").codeValue2;

                        // An environment-sensor kind that is not listed falls to the default case.
                        // That case blanks the unit label and sets no range, so Tag stays empty.
                        switch (eEnvironmentSensor_)
                        {
                            case eEnvironmentSensor.TEMPERATURE:
                                // A below-zero lower bound is allowed when the gateway firmware
                                // type is NONE or GW_PC, when it is LORA_GW at version 8.29 or
                                // later, or when it is GW_485_AI at 7.47 or later. For example,
                                // LORA_GW at 8.28 gets "0~100", while LORA_GW at 8.29 gets
                                // "-29~100". Any other firmware type also gets "0~100".
                                if (mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE ||
                                   (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.29) ||
                                   (mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.47) ||
                                    mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC)
                                {
                                    // Hint is the text shown in the empty box. Tag carries the
                                    // same bounds as two comma-separated numbers, lower bound
                                    // first, for example "-29,100".
                                    edtUnitConditionHow.Hint = "-29~100";
                                    edtUnitConditionHow.Tag = "-29,100";
                                }
                                else
                                {
                                    // This is the fallback range for firmware that fails the test
                                    // above: the lower bound is clamped to 0 while the upper bound
                                    // stays at 100.
                                    edtUnitConditionHow.Hint = "0~100";
                                    edtUnitConditionHow.Tag = "0,100";
                                }
                                txtUnitConditionHowUnit.Text = strTemperature;
                                break;
                            case eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                // A combined temperature-humidity sensor serves both readings.
                                // eConditionType decides which one applies. The Tempertrue
                                // condition type gets the temperature range and label, and every
                                // other condition type gets the humidity range and label.
                                if (mNodeUnitCondition.eConditionType == eScheduleConditionType.Tempertrue)
                                {
                                    // This test repeats the one used for the TEMPERATURE case,
                                    // with the same version thresholds. If one of the two is
                                    // changed, the other has to change with it, or the two sensor
                                    // kinds will accept different temperature ranges.
                                    if (mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE ||
                                    (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW && mNodeGateway.firm_verF >= 8.29) ||
                                    (mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_485_AI && mNodeGateway.firm_verF >= 7.47) ||
                                     mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC)
                                    {
                                        edtUnitConditionHow.Hint = "-29~100";
                                        edtUnitConditionHow.Tag = "-29,100";
                                    }
                                    else
                                    {
                                        edtUnitConditionHow.Hint = "0~100";
                                        edtUnitConditionHow.Tag = "0,100";
                                    }
                                    txtUnitConditionHowUnit.Text = strTemperature;
                                }
                                else
                                {
                                    // The humidity range is 0 to 100 whatever the gateway
                                    // firmware, so no firmware test is needed here.
                                    edtUnitConditionHow.Hint = "0~100";
                                    edtUnitConditionHow.Tag = "0,100";
                                    txtUnitConditionHowUnit.Text = strHumidity;
                                }
                                break;
                            // Illumination gets a fixed 0 to 100 range, with the label taken from
                            // the dictionary.
                            case eEnvironmentSensor.ILLUMINATION:
                                edtUnitConditionHow.Hint = "0~100";
                                edtUnitConditionHow.Tag = "0,100";
                                txtUnitConditionHowUnit.Text = strIllumination;
                                break;
                            case eEnvironmentSensor.SUPPLY:
                                // For a supply sensor, the range depends on actionValue. A value
                                // of 1 gets a 0 to 100 range, and a value of 2 gets the wider
                                // range written below. Any other value sets no range: Tag stays
                                // empty and Hint keeps its previous text, but the unit label is
                                // still set after the switch.
                                switch (mNodeUnitCondition.actionValue)
                                {
                                    case 1:
                                        edtUnitConditionHow.Hint = "0~100";
                                        edtUnitConditionHow.Tag = "0,100";
                                        break;
                                    case 2:
                                        edtUnitConditionHow.Hint = "0~10,000";
                                        edtUnitConditionHow.Tag = "0,100000";
                                        break;
                                }
                                // This label is assigned outside the inner switch, so it is set
                                // for every actionValue.
                                txtUnitConditionHowUnit.Text = strSupply;
                                break;
                            // Any environment-sensor kind not listed above gets a blank unit label
                            // and no range.
                            default:
                                txtUnitConditionHowUnit.Text = "";
                                break;
                        }
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.SM_420)
                {
                    // Numeric layout, the reverse of the baseline: inequality sign and entry box
                    // shown, state spinner hidden. Most branches below repeat this same five-line
                    // block before choosing a range.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // For SM_420, the register selector picks one of three measurements, each with
                    // its own range and unit label. Values other than 1, 2 and 3 set no range and
                    // leave the unit label as the previous selection left it.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 1:
                            edtUnitConditionHow.Hint = "4~20";
                            edtUnitConditionHow.Tag = "4,20";
                            txtUnitConditionHowUnit.Text = "mΑ";
                            break;
                        case 2:
                            edtUnitConditionHow.Hint = "0~50";
                            edtUnitConditionHow.Tag = "0,50";
                            txtUnitConditionHowUnit.Text = "Α";
                            break;
                        case 3:
                            edtUnitConditionHow.Hint = "0~300";
                            edtUnitConditionHow.Tag = "0,300";
                            txtUnitConditionHowUnit.Text = "Ｖ";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.WIND_DIRECTION)
                {
                    // A wind-direction unit keeps the state layout, but its choices come from the
                    // dictionary. The lookup uses the CTRL_485_TYPE code group keyed by the enum
                    // name and the DIRECTION group, not lstState. The unit label is not assigned
                    // here, so it keeps its previous text.
                    List<NodeCode> lstCode = FuncDictionary.InfoCodeGroupList(eCodeType.CTRL_485_TYPE, eUnitType.WIND_DIRECTION.ToString(), eCodeTypeGroup.DIRECTION);
                    FuncControl.SpinnerCode(lstCode, ref cboUnitConditionHow, this, pRePosition: false);
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.TX_R4_16)
                {
                    // This is the same dictionary lookup as for wind direction. Enum ToString
                    // yields the member name, so the key here is "TX_R4_16".
                    List<NodeCode> lstCode = FuncDictionary.InfoCodeGroupList(eCodeType.CTRL_485_TYPE, eUnitType.TX_R4_16.ToString(), eCodeTypeGroup.DIRECTION);
                    FuncControl.SpinnerCode(lstCode, ref cboUnitConditionHow, this, pRePosition: false);
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.PR_3000_FXJT_N01)
                {
                    // Same pattern again: the direction list is keyed by this unit type's own enum
                    // name.
                    List<NodeCode> lstCode = FuncDictionary.InfoCodeGroupList(eCodeType.CTRL_485_TYPE, eUnitType.PR_3000_FXJT_N01.ToString(), eCodeTypeGroup.DIRECTION);
                    FuncControl.SpinnerCode(lstCode, ref cboUnitConditionHow, this, pRePosition: false);
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.WIND_SPEED)
                {
                    // Wind speed uses a fixed 0 to 50 m/s range with no firmware dependence.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                    edtUnitConditionHow.Hint = "0~50";
                    edtUnitConditionHow.Tag = "0,50";
                    txtUnitConditionHowUnit.Text = "m/s";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.FX_R4 || mNodeUnitCondition.eUnitType == eUnitType.PR_3000_FSJT_N01)
                {
                    // These two types get exactly the same range and label as WIND_SPEED but are
                    // matched in a separate branch. A change to one of these ranges does not carry
                    // over to the other.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                    edtUnitConditionHow.Hint = "0~50";
                    edtUnitConditionHow.Tag = "0,50";
                    txtUnitConditionHowUnit.Text = "m/s";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.CONOTEC_TEMP || mNodeUnitCondition.eUnitType == eUnitType.CONOTEC_TEMP_HUMI
                   || mNodeUnitCondition.eUnitType == eUnitType.ICTS_TEMP || mNodeUnitCondition.eUnitType == eUnitType.FOX_300AR1
                     || mNodeUnitCondition.eUnitType == eUnitType.FOX_8300R1)
                {
                    // These five temperature or temperature-humidity types share one branch. The
                    // register selector decides between a humidity reading and a temperature
                    // reading.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Register 72 gives a percentage and register 84 gives a temperature. Any
                    // other register sets no range, and the unit label keeps its previous text.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 72:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 84:
                            // Unlike the environment-sensor temperature test, this one checks only
                            // the firmware type, not a version. LORA_GW at any version, GW_PC or
                            // NONE gets "-40~65". GW_485_AI, or any other type, gets "0~65".
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.FOX_2001FR || mNodeUnitCondition.eUnitType == eUnitType.ENV_TEMP_HUMI)
                {
                    // FOX_2001FR and ENV_TEMP_HUMI share a layout. Registers 0 and 1 are both
                    // temperatures, but with different ranges, and register 2 is a percentage.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;


                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            // With firmware NONE, GW_PC or LORA_GW, register 0 allows -55 to 99.
                            // Otherwise the lower bound becomes 0.
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 1:
                            // Register 1 uses the same firmware test but a narrower range: -30 to
                            // 60, or 0 to 60.
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 2:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.EC10_SOIL_C) //ec10_sensor
                {
                    // This soil sensor exposes five readings, selected by register 0 to 4. Only
                    // the temperature reading depends on the gateway firmware.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Registers 3 and 4 share the mg/L label but have different upper bounds:
                    // 10000 for register 3 and 20000 for register 4. A value above 4 sets no
                    // range.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 1:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 2:
                            edtUnitConditionHow.Hint = "0~10";
                            edtUnitConditionHow.Tag = "0,10";
                            txtUnitConditionHowUnit.Text = "dS/m";
                            break;
                        case 3:
                            edtUnitConditionHow.Hint = "0~10000";
                            edtUnitConditionHow.Tag = "0,10000";
                            txtUnitConditionHowUnit.Text = "mg/L";
                            break;
                        case 4:
                            edtUnitConditionHow.Hint = "0~20000";
                            edtUnitConditionHow.Tag = "0,20000";
                            txtUnitConditionHowUnit.Text = "mg/L";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.ECTHNKPH_N01_TR_2) //EC(Y01-R485V), ECTHNKPH_N01_TR-2
                {
                    // This sensor lists the same kinds of readings as the soil sensor above, but
                    // in a different register order. Here 0 is the percentage and 1 is the
                    // temperature. Ranges cannot be copied between the two branches by register
                    // number.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Register 3 is the only case in this switch with a nonzero lower bound that
                    // does not depend on firmware: pH 3 to 9.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 1:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 2:
                            edtUnitConditionHow.Hint = "0~20000";
                            edtUnitConditionHow.Tag = "0,20000";
                            txtUnitConditionHowUnit.Text = "us/cm";
                            break;
                        case 3:
                            edtUnitConditionHow.Hint = "3~9";
                            edtUnitConditionHow.Tag = "3,9";
                            txtUnitConditionHowUnit.Text = "pH";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.pE_200A) //PH-200A(Y01-R485V)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Register 0 is pH 0 to 14 and register 1 is a conductivity reading. Any other
                    // register sets nothing beyond the numeric layout.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            edtUnitConditionHow.Hint = "0~14";
                            edtUnitConditionHow.Tag = "0,14";
                            txtUnitConditionHowUnit.Text = "pH";
                            break;
                        case 1:
                            edtUnitConditionHow.Hint = "0~5";
                            edtUnitConditionHow.Tag = "0,5";
                            txtUnitConditionHowUnit.Text = "㎲/cm";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.PE_300) //PH/EC(Y01-RS85V), PE-300
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // On PE_300 the registers start at 1. Register 0, or any value above 3, sets
                    // no range and keeps the previous unit label. Its temperature range is a fixed
                    // 0 to 60 with no firmware test.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 1:
                            edtUnitConditionHow.Hint = "0~5000";
                            edtUnitConditionHow.Tag = "0,5000";
                            txtUnitConditionHowUnit.Text = "㎲/cm";
                            break;
                        case 2:
                            edtUnitConditionHow.Hint = "0~14";
                            edtUnitConditionHow.Tag = "0,14";
                            txtUnitConditionHowUnit.Text = "pH";
                            break;
                        case 3:
                            edtUnitConditionHow.Hint = "0~60";
                            edtUnitConditionHow.Tag = "0,60";
                            txtUnitConditionHowUnit.Text = "℃";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.KD5870B || mNodeUnitCondition.eUnitType == eUnitType.RS_CO2_N01_2 ||
                    mNodeUnitCondition.eUnitType == eUnitType.SM7870B) //CO2
                {
                    // These three types share one fixed range and label, with no register or
                    // firmware dependence.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    edtUnitConditionHow.Hint = "0~5000";
                    edtUnitConditionHow.Tag = "0,5000";
                    txtUnitConditionHowUnit.Text = "ppm";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.JF_PRESSURE)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Tag is "0,1" here, so the accepted numbers lie between 0 and 1 inclusive.
                    edtUnitConditionHow.Hint = "0~1";
                    edtUnitConditionHow.Tag = "0,1";
                    txtUnitConditionHowUnit.Text = "Mpa";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.PYR20)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // This is a single fixed range of 0 to 2000 for this type.
                    edtUnitConditionHow.Hint = "0~2000";
                    edtUnitConditionHow.Tag = "0,2000";
                    txtUnitConditionHowUnit.Text = "W/m2";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.ZTS_300AL_RA_N01)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // The label is the same as PYR20, but the upper bound is 1800 instead of 2000.
                    edtUnitConditionHow.Hint = "0~1800";
                    edtUnitConditionHow.Tag = "0,1800";
                    txtUnitConditionHowUnit.Text = "W/m2";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.ALS20)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // ALS20 and P5507 both use the Lux label but have different upper bounds:
                    // 200000 here and 65535 below.
                    edtUnitConditionHow.Hint = "0~200000";
                    edtUnitConditionHow.Tag = "0,200000";
                    txtUnitConditionHowUnit.Text = "Lux";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.P5507)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    edtUnitConditionHow.Hint = "0~65535";
                    edtUnitConditionHow.Tag = "0,65535";
                    txtUnitConditionHowUnit.Text = "Lux";
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.IS_TM_485_NH_200)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Only registers 2 and 3 are handled, both in ppm, with caps of 50 and 10
                    // respectively. Any other register sets no range.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 2:
                            edtUnitConditionHow.Hint = "0~50";
                            edtUnitConditionHow.Tag = "0,50";
                            txtUnitConditionHowUnit.Text = "ppm";
                            break;
                        case 3:
                            edtUnitConditionHow.Hint = "0~10";
                            edtUnitConditionHow.Tag = "0,10";
                            txtUnitConditionHowUnit.Text = "ppm";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.FTM01)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Register 0 is a percentage capped at 99. Register 1 is a temperature.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            edtUnitConditionHow.Hint = "0~99";
                            edtUnitConditionHow.Tag = "0,99";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 1:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
                            {
                                // The Tag lower bound can be a decimal, here "-19.9". A Tag
                                // therefore does not always hold two whole numbers.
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
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.CNT_TM100 || mNodeUnitCondition.eUnitType == eUnitType.AUTONICS_THD)
                {
                    // CNT_TM100 and AUTONICS_THD share a layout. Here register 0 is the
                    // temperature and register 1 the percentage, the reverse of FTM01.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 1:
                            edtUnitConditionHow.Hint = "0~99";
                            edtUnitConditionHow.Tag = "0,99";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.CNT_TMC100)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // The fall-through cases group eight registers into two readings. Registers 0
                    // to 3 are temperatures and registers 4 to 7 are percentages. For example,
                    // register 5 gets "0~99" with a percent label, while register 8 sets no range.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            edtUnitConditionHow.Hint = "0~99";
                            edtUnitConditionHow.Tag = "0,99";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.ZL_7850R)
                {
                    // Register 0 is a temperature with a firmware-dependent lower bound. Register
                    // 1 is a percentage capped at 99.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
                            {
                                edtUnitConditionHow.Hint = "-20.0~80.0";
                                edtUnitConditionHow.Tag = "-20.0,80";
                            }
                            else
                            {
                                edtUnitConditionHow.Hint = "0~80";
                                edtUnitConditionHow.Tag = "0,80";
                            }                           
                            txtUnitConditionHowUnit.Text = "℃";
                            break;
                        case 1:
                            edtUnitConditionHow.Hint = "0~99";
                            edtUnitConditionHow.Tag = "0,99";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.GTX32C)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // GTX32C uses registers 7 to 9. Lower register numbers, such as 0, fall
                    // through with no range.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 7:
                            edtUnitConditionHow.Hint = "0~5000";
                            edtUnitConditionHow.Tag = "0,5000";
                            txtUnitConditionHowUnit.Text = "ppm";
                            break;
                        case 8:
                            // With firmware NONE, GW_PC or LORA_GW, the temperature range here is
                            // -10 to 50. With any other firmware it is 0 to 50.
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 9:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.FS_600R)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // FS_600R reuses registers 72 and 84 from the shared temperature-humidity
                    // branch, but with a different signed lower bound: -20 instead of -40. It also
                    // adds register 76 for light and register 90 for ppm. The case order is not
                    // numeric.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 72:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 84:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 76:
                            edtUnitConditionHow.Hint = "0~54600";
                            edtUnitConditionHow.Tag = "0,54600";
                            txtUnitConditionHowUnit.Text = "Lux";
                            break;
                        case 90:
                            edtUnitConditionHow.Hint = "0~5000";
                            edtUnitConditionHow.Tag = "0,5000";
                            txtUnitConditionHowUnit.Text = "ppm";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.DSFOX_XR10)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // DSFOX_XR10 handles only register 100. Any other register leaves numeric
                    // entry with no range and the previous unit label.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 100:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.V_485 || mNodeUnitCondition.eUnitType == eUnitType.V_485_SAVE || mNodeUnitCondition.eUnitType == eUnitType.V_485_2 || mNodeUnitCondition.eUnitType == eUnitType.V_485_SAVE_2) //범용
                {
                    // These four general-purpose types branch on eConditionType instead of a
                    // register. The condition types listed below get a state spinner, and any
                    // other condition type gets numeric entry from 0 to 255.
                    switch (mNodeUnitCondition.eConditionType)
                    {
                        case eScheduleConditionType.AiFall:
                        case eScheduleConditionType.AiRise:
                        case eScheduleConditionType.AiOpen:
                        case eScheduleConditionType.AiShort:
                        case eScheduleConditionType.AiNoLatch:
                        case eScheduleConditionType.AiNoDualNormal:
                        case eScheduleConditionType.AiNoDualFall:
                        case eScheduleConditionType.AiNoDualRise:
                        case eScheduleConditionType.EnvLed:
                        case eScheduleConditionType.EnvFan:
                        case eScheduleConditionType.EnvPump:
                        case eScheduleConditionType.EnvCoil:
                        case eScheduleConditionType.Vav:
                        case eScheduleConditionType.EnvWater:
                        case eScheduleConditionType.MotorOpen:
                        case eScheduleConditionType.MotorClose:
                            // The visibility lines are set explicitly even though they match the
                            // baseline. Unlike the other state branches, this one also writes a
                            // Hint and a non-empty Tag while the entry box is hidden. The Tag here
                            // is "0,255" even in state mode.
                            cboUnitConditionHow.Visibility = ViewStates.Visible;
                            edtUnitConditionHow.Visibility = ViewStates.Gone;
                            txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                            cboInequalitySign.Visibility = ViewStates.Gone;
                            txtInequalitySign.Visibility = ViewStates.Gone;

                            FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, pRePosition: false);
                            txtUnitConditionHowUnit.Text = "상태로";
                            edtUnitConditionHow.Hint = "-0~255";
                            edtUnitConditionHow.Tag = "0,255";
                            break;
                        default:
                            // For any condition type not listed above, numeric entry is used with
                            // a 0 to 255 range and a blank unit label.
                            cboInequalitySign.Visibility = ViewStates.Visible;
                            txtInequalitySign.Visibility = ViewStates.Visible;
                            cboUnitConditionHow.Visibility = ViewStates.Gone;
                            edtUnitConditionHow.Visibility = ViewStates.Visible;
                            txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                            edtUnitConditionHow.Hint = "0~255";
                            edtUnitConditionHow.Tag = "0,255";
                            txtUnitConditionHowUnit.Text = "";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.SM_BCT)
                {
                    // SM_BCT starts from the numeric layout. Register 1 then switches back to the
                    // state layout, while registers 2 and 3 stay numeric.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 1:
                            // This re-hides the numeric controls shown just above and fills the
                            // state spinner from lstState.
                            cboUnitConditionHow.Visibility = ViewStates.Visible;
                            edtUnitConditionHow.Visibility = ViewStates.Gone;
                            txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                            cboInequalitySign.Visibility = ViewStates.Gone;
                            txtInequalitySign.Visibility = ViewStates.Gone;

                            FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, pRePosition: false);
                            txtUnitConditionHowUnit.Text = "상태로";
                            break;
                        case 2:
                            // For register 2, firmware NONE, GW_PC or LORA_GW gets -20 to 60.
                            // Other firmware gets 0 to 60.
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 3:
                            edtUnitConditionHow.Hint = "0~50";
                            edtUnitConditionHow.Tag = "0,50";
                            txtUnitConditionHowUnit.Text = "Α";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.DI_W06 || mNodeUnitCondition.eUnitType == eUnitType.DI_D04)
                {
                    // For DI_W06 and DI_D04, register 0 is the only numeric case, and it gets no
                    // range and a blank unit label. Every other register switches back to a
                    // lstState spinner.
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            txtUnitConditionHowUnit.Text = "";
                            break;
                        default:
                            cboUnitConditionHow.Visibility = ViewStates.Visible;
                            edtUnitConditionHow.Visibility = ViewStates.Gone;
                            txtUnitConditionHowUnit.Visibility = ViewStates.Visible;
                            cboInequalitySign.Visibility = ViewStates.Gone;
                            txtInequalitySign.Visibility = ViewStates.Gone;

                            FuncControl.SpinnerCode(mNodeUnitCondition.lstState, ref cboUnitConditionHow, this, pRePosition: false);
                            txtUnitConditionHowUnit.Text = "상태로";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.ENVIRONMENTAL_MON)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Registers 2, 3 and 4 set only a unit label. Tag stays empty and Hint keeps
                    // the previous text for them.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 1:
                            edtUnitConditionHow.Hint = "0~99";
                            edtUnitConditionHow.Tag = "0,99";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 2:
                            txtUnitConditionHowUnit.Text = "Lux";
                            break;
                        case 3:
                        case 4:
                            txtUnitConditionHowUnit.Text = "ug/㎥";
                            break;
                    }
                }
                else if (mNodeUnitCondition.eUnitType == eUnitType.CWT_SAQ)
                {
                    cboInequalitySign.Visibility = ViewStates.Visible;
                    txtInequalitySign.Visibility = ViewStates.Visible;
                    cboUnitConditionHow.Visibility = ViewStates.Gone;
                    edtUnitConditionHow.Visibility = ViewStates.Visible;
                    txtUnitConditionHowUnit.Visibility = ViewStates.Visible;

                    // Several cases here deliberately do nothing: 6, 7, 9, 10 and 11. Those
                    // registers, and any value not listed, keep the numeric layout with an empty
                    // Tag and the previous Hint and unit label. Registers 0 and 1 set only the
                    // label.
                    switch (mNodeUnitCondition.actionRegAddr2Byte)
                    {
                        case 0:
                        case 1:
                            txtUnitConditionHowUnit.Text = "ug/㎥";
                            break;
                        case 2:
                            edtUnitConditionHow.Hint = "0~99";
                            edtUnitConditionHow.Tag = "0,99";
                            txtUnitConditionHowUnit.Text = "％";
                            break;
                        case 3:
                            // Register 3 follows the common signed-temperature rule: firmware
                            // NONE, GW_PC or LORA_GW gets -20 to 60, and any other firmware gets 0
                            // to 60.
                            if (mNodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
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
                        case 4:
                            edtUnitConditionHow.Hint = "0~120";
                            edtUnitConditionHow.Tag = "0,120";
                            txtUnitConditionHowUnit.Text = "Kpa";
                            break;
                        case 5:
                            edtUnitConditionHow.Hint = "0~200000";
                            edtUnitConditionHow.Tag = "0,200000";
                            txtUnitConditionHowUnit.Text = "Lux";
                            break;
                        case 6:
                            break;
                        case 7:
                            break;
                        case 8:
                            edtUnitConditionHow.Hint = "0~5000";
                            edtUnitConditionHow.Tag = "0,5000";
                            txtUnitConditionHowUnit.Text = "ppm";
                            break;
                        case 9:
                            break;
                        case 10:
                            break;
                        case 11:
                            break;
                        case 12:
                        // Registers 12 and 18 share one range and label through fall-through.
                        case 18:
                            edtUnitConditionHow.Hint = "0~100";
                            edtUnitConditionHow.Tag = "0,100";
                            txtUnitConditionHowUnit.Text = "ppm";
                            break;       
                    }
                }
                // This runs only after every widget and adapter has been configured, and only if
                // nothing above threw. An eUnitType matched by no branch also reaches here, with
                // the baseline layout and whatever items the how-spinner held before.
                getUnitConditionHow(mNodeUnitCondition, mNodeAutoModeUnit);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, not rethrown. The screen stays in
                // whatever partial state was reached, and getUnitConditionHow is skipped for this
                // selection.
                FuncLog.LogWrite(ex);
            }
        }

        #endregion
    }
}
