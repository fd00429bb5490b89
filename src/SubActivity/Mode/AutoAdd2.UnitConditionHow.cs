/*
 * Restores a saved automatic-control condition into the editing screen. For the given unit it
 * either selects matching entries in the cboUnitConditionHow and cboInequalitySign spinners, or
 * writes a scaled number into edtUnitConditionHow. The unit's eUnitType picks the branch; for
 * register-based units orderRegAddr2Byte then picks the scale, so a stored integer such as 235
 * divided by 10f is shown as "23.5". The stored values are read from the activity fields
 * mNodeAutoModeUnit and mNodeUnitCondition, not from the parameters, so those fields and the
 * spinner adapters must be filled before the call. Every selection is a linear scan over the
 * adapter's NodeCode items comparing their numeric codeValue, and any exception is swallowed,
 * leaving the controls filled only as far as the code got.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using AndroidX.AppCompat.App;
using PelteLin.Models;
using Android.Graphics;
using PelteLin.Simple;
using Android.Content;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd2 : Activity, IOnLongClickListener, IOnClickListener
    {
        //자동제어 조건만족
        private void getUnitConditionHow(NodeAutoModeUnit nodeUnit, NodeModeSetting nodeEventSetting)
        {
            // Any exception in the branches below ends the method with no message. This includes a
            // null adapter, a null nodePurpose or an item that is not a NodeCode. Controls already
            // set keep their new state, and the rest keep whatever they showed before.
            try
            {
                // nodeEventSetting is only checked for null here. When it is null nothing is
                // restored, and its contents are never read by this method.
                if (nodeEventSetting != null)
                {
                    // The branch comes from the parameter's eUnitType, but the values written come
                    // from the mNodeAutoModeUnit field. A unit type with no case label here
                    // matches nothing, and every control is left untouched.
                    switch (nodeUnit.eUnitType)
                    {
                        // NONE restores nothing, so the spinners and text box keep whatever the
                        // screen set up earlier.
                        case Const.eUnitType.NONE:
                            break;
                        // These unit types store their condition as one of a set of coded options.
                        // The value is restored by selecting a spinner entry rather than by
                        // filling the text box.
                        case Const.eUnitType.RELAY:
                        case Const.eUnitType.SENSOR:
                        case Const.eUnitType.DR_5C2:
                        case Const.eUnitType.Q_5C8:
                        case Const.eUnitType.T_5C4:
                        case Const.eUnitType.RM_5C2:
                            // Scans the option list from the top and selects the first item whose
                            // codeValue converts to the stored number. If no item matches, the
                            // spinner keeps its current selection.
                            for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                            {
                                // The cast assumes every adapter item is a Models.NodeCode. Any
                                // other item type throws InvalidCastException, which the catch
                                // block swallows, stopping the restore at that point.
                                Models.NodeCode nodeCode = (Models.NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                // For Unit485 conditions the stored number is compared with
                                // orderRegValue; every other condition type is compared with
                                // orderValue. Here the condition type is read from the
                                // mNodeAutoModeUnit field, whereas the V_485 branch reads it from
                                // the nodeUnit parameter.
                                if (mNodeAutoModeUnit.eConditionType == Const.eScheduleConditionType.Unit485)
                                {
                                    // Example: with orderRegValue 1 and items coded 0, 1, 2, the
                                    // loop stops at position 1. The else-continue just moves to
                                    // the next item, so orderValue is never consulted for a
                                    // Unit485 condition, even when it would match.
                                    if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                    {
                                        cboUnitConditionHow.SetSelection(i);
                                        // This break leaves only the for loop. The case then goes
                                        // on to the inequality loop below.
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderValue)
                                {
                                    // Reached only for conditions that are not Unit485. For
                                    // example, orderValue 2 selects the first item whose codeValue
                                    // converts to 2. SetSelection takes that item's position in
                                    // the adapter, not the code itself.
                                    cboUnitConditionHow.SetSelection(i);
                                    break;
                                }
                            }
                            // The inequality spinner is set to the entry coded 0, regardless of
                            // the stored inequaltySign. If no entry is coded 0, the previous
                            // selection stays.
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                // Entries are matched on their numeric code after ToInt converts
                                // codeValue, so the order of entries in the adapter does not
                                // affect which one is chosen, only which duplicate wins.
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == 0)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // All environment sensors share one unit type, so the sensor kind is taken
                        // from the condition's purpose code rather than from eUnitType.
                        case Const.eUnitType.ENVIRONMENT_SENSOR:
                            // ParseEnum turns the text in mNodeUnitCondition.nodePurpose.codeValue
                            // into an eEnvironmentSensor. mNodeUnitCondition and its nodePurpose
                            // must already be set; otherwise the exception is swallowed and
                            // nothing is restored for this sensor.
                            Const.eEnvironmentSensor eEnvironmentSensor = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(mNodeUnitCondition.nodePurpose.codeValue);
                            switch (eEnvironmentSensor)
                            {
                                // Water level is restored as a spinner choice, and the inequality
                                // spinner is left as it was in this branch.
                                case Const.eEnvironmentSensor.WATERLEVEL:
                                    for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                    {
                                        Models.NodeCode nodeCode = (Models.NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                        // Only orderValue is compared here, never orderRegValue.
                                        // An orderValue of 1 selects the first item coded 1.
                                        if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderValue)
                                        {
                                            cboUnitConditionHow.SetSelection(i);
                                            break;
                                        }
                                    }
                                    break;
                                // For SUPPLY, the meaning of the stored number depends on the
                                // condition's actionValue. It is converted back using the unit's
                                // io_toggle_time before being shown in the text box.
                                case Const.eEnvironmentSensor.SUPPLY:
                                    // actionValue values other than 0, 1 and 2 leave the text box
                                    // unchanged. The inequality spinner below is still restored
                                    // from the stored sign.
                                    switch(mNodeUnitCondition.actionValue)
                                    {
                                        case 0: //ON
                                            // Mode 0 shows orderValue exactly as stored; for
                                            // example, 7 shows "7".
                                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderValue.ToString();
                                            break;
                                        case 1: //펄스
                                            // Mode 1 divides the stored value by io_toggle_time:
                                            // orderValue 3000 with io_toggle_time 500 shows 6.
                                            // This reads mNodeUnitCondition.nodeUnit, which must
                                            // be set for this mode.
                                            edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderValue / mNodeUnitCondition.nodeUnit.io_toggle_time).ToString();
                                            break;
                                        case 2: //지속출력
                                            // Mode 2 multiplies by 1000 before dividing:
                                            // orderValue 5 with io_toggle_time 500 gives 5000 /
                                            // 500 = 10. Multiplying first means that, with integer
                                            // operands, 5 / 500 is not truncated to 0 before
                                            // scaling.
                                            edtUnitConditionHow.Text = ((mNodeAutoModeUnit.orderValue * 1000) / mNodeUnitCondition.nodeUnit.io_toggle_time).ToString();
                                            break;
                                    }
                                    // Unlike the coded-option units, this branch restores the
                                    // stored comparison by matching each entry's code against the
                                    // numeric inequaltySign.
                                    for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                    {
                                        Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                        // inequaltySign is cast to int so its enum value can be
                                        // compared with the converted codeValue. An entry coded 2
                                        // matches a sign whose underlying value is 2.
                                        if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                        {
                                            cboInequalitySign.SetSelection(i);
                                            break;
                                        }
                                    }
                                    break;
                                // Every other environment sensor shows orderValue unscaled (for
                                // example, 25 shows "25") and restores the stored comparison.
                                default: 
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderValue.ToString();
                                    for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                    {
                                        Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                        if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                        {
                                            cboInequalitySign.SetSelection(i);
                                            break;
                                        }
                                    }
                                break;
                            }
                            break;
                        // The V_485 family covers both option-style and numeric conditions,
                        // distinguished by the condition type.
                        case Const.eUnitType.V_485:
                        case Const.eUnitType.V_485_SAVE:
                        case Const.eUnitType.V_485_2:
                        case Const.eUnitType.V_485_SAVE_2:
                            // The range test is inclusive at both ends and compares enum members
                            // by their underlying values. Any condition type declared between
                            // V485Begin and V485End takes the spinner path. This test uses the
                            // nodeUnit parameter's condition type, not the field's.
                            if (nodeUnit.eConditionType >= Const.eScheduleConditionType.V485Begin && nodeUnit.eConditionType <= Const.eScheduleConditionType.V485End)
                            {
                                for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                {
                                    Models.NodeCode nodeCode = (Models.NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                    // Inside the range, orderRegValue selects an option and the
                                    // inequality spinner is not touched. Only the first matching
                                    // position is selected.
                                    if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                    {
                                        cboUnitConditionHow.SetSelection(i);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Outside the range, orderRegValue is shown unscaled (for example,
                                // 120 shows "120"), and then the stored comparison is restored.
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                // This is the same first-match search used throughout the method.
                                // No match leaves the spinner's previous selection in place.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                    if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }
                            break;
                        // ICTS_TEMP fills only the text box with raw orderRegValue. The inequality
                        // spinner keeps whatever it already showed.
                        case Const.eUnitType.ICTS_TEMP:
                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            break;
                        // These four types choose a scale from orderRegAddr2Byte, the register
                        // number stored with the condition, and then restore the stored comparison
                        // for every register.
                        case Const.eUnitType.CONOTEC_TEMP:
                        case Const.eUnitType.CONOTEC_TEMP_HUMI:
                        case Const.eUnitType.FOX_300AR1:
                        case Const.eUnitType.FOX_8300R1:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte) 
                            {
                                case 0x48://72
                                    // This register is shown as the raw integer in orderRegValue,
                                    // with no decimal scaling.
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 0x54://84
                                    // This register reads newOrderRegValue and divides by 10f, so
                                    // 253 shows "25.3". float ToString follows the device's
                                    // current culture, so the decimal separator can vary with
                                    // locale.
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                default:
                                    // Any other register falls back to raw orderRegValue, which
                                    // gives the same text as register 0x48.
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // DSFOX_XR10 scales only register 0x64, where newOrderRegValue 57 shows
                        // "5.7". The stored comparison is then restored.
                        case Const.eUnitType.DSFOX_XR10:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0x64://100
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                default:
                                    // Any register other than 0x64 shows orderRegValue without
                                    // scaling.
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // For FS_600R, registers 0x48 and 0x54 both divide newOrderRegValue by
                        // 10f, so 215 shows "21.5". Registers 0x4C, 0x5A and any unlisted register
                        // show orderRegValue as stored.
                        case Const.eUnitType.FS_600R:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0x48://72//온도C
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 0x54://84//온도F
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 0x4C://76//습도
                                    // Registers 0x4C and 0x5A have their own labels but produce
                                    // exactly the same text as the default branch.
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 0x5A://90//이슬점
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // GTX32C uses small register numbers. Register 0x07 shows orderRegValue
                        // raw, while 0x08 and 0x09 divide newOrderRegValue by 10f, so 98 shows
                        // "9.8". Other registers are raw.
                        case Const.eUnitType.GTX32C:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0x07://7//온도C
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 0x08://8//온도F
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 0x09://9//이슬점
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // P5507 has no register-dependent scaling. orderRegValue is shown raw for
                        // every register, and then the comparison is restored.
                        case Const.eUnitType.P5507:
                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // These types use the same option-style restore as the RELAY group above.
                        // The spinner item is chosen by orderRegValue for Unit485 conditions and
                        // by orderValue otherwise, and the inequality spinner is set to the entry
                        // coded 0.
                        case Const.eUnitType.MOTOR_CONTROL:
                        case Const.eUnitType.MOTOR_MTC485_DC:
                        case Const.eUnitType.MOTOR_MTC485_AC:
                        case Const.eUnitType.MT_5AC:
                        case Const.eUnitType.MT_5DC:
                        case Const.eUnitType.WANGJO_RELAY8:
                        case Const.eUnitType.WIND_DIRECTION:
                        case Const.eUnitType.TX_R4_16:
                        case Const.eUnitType.PR_3000_FXJT_N01:
                            for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                // As in the RELAY group, the condition type here is taken from the
                                // mNodeAutoModeUnit field, not from the nodeUnit parameter.
                                if (mNodeAutoModeUnit.eConditionType == Const.eScheduleConditionType.Unit485)
                                {
                                    if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                    {
                                        cboUnitConditionHow.SetSelection(i);
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderValue)
                                {
                                    // Conditions that are not Unit485 compare against orderValue,
                                    // and the first matching position wins.
                                    cboUnitConditionHow.SetSelection(i);
                                    break;
                                }
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                // The entry coded 0 is chosen regardless of the stored
                                // inequaltySign. If none exists, the spinner keeps its current
                                // selection.
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == 0)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // For IS_TM_485_NH_200, registers 2 and 3 divide orderRegValue by 100f, so
                        // 2345 shows "23.45". Any other register is shown raw.
                        case Const.eUnitType.IS_TM_485_NH_200:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 2://물리량(온도)
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                case 3://물리량(습도)
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // JF_PRESSURE always divides orderRegValue by 1000f, whatever the
                        // register, so 1500 shows "1.5". The inequality spinner is left unchanged.
                        case Const.eUnitType.JF_PRESSURE:
                            edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 1000f).ToString();
                            break;
                        // These three types, like PYR20, ZTS_300AL_RA_N01 and ALS20 below, show
                        // orderRegValue raw for any register and do not restore the comparison
                        // spinner.
                        case Const.eUnitType.KD5870B:
                        case Const.eUnitType.SM7870B:
                        case Const.eUnitType.RS_CO2_N01_2:
                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            break;
                        // This produces the same text as the previous case and is kept under its
                        // own label. The comparison spinner is again left as it was.
                        case Const.eUnitType.PYR20:
                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            break;
                        case Const.eUnitType.ZTS_300AL_RA_N01:
                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            break;
                        // Registers 0 and 1 read newOrderRegValue, register 2 reads orderRegValue,
                        // and all three divide by 10f; other registers show orderRegValue raw. For
                        // example, newOrderRegValue 264 at register 0 shows "26.4".
                        case Const.eUnitType.ENV_TEMP_HUMI:
                        case Const.eUnitType.FOX_2001FR:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 2:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // EC10_SOIL_C mixes scales by register. Register 0 uses newOrderRegValue /
                        // 100f, 1 uses orderRegValue / 100f, 2 uses orderRegValue / 1000f, and 3,
                        // 4 and any other register show orderRegValue raw. For example,
                        // orderRegValue 1250 at register 2 shows "1.25".
                        case Const.eUnitType.EC10_SOIL_C:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 100f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                case 2:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 1000f).ToString();
                                    break;
                                case 3:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue).ToString();
                                    break;
                                case 4:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Registers 0 and 3 divide orderRegValue by 10f, register 1 divides
                        // newOrderRegValue by 10f, and register 2 and any others are raw. For
                        // example, orderRegValue 65 at register 3 shows "6.5".
                        case Const.eUnitType.ECTHNKPH_N01_TR_2:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 2:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 3:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Registers 0 and 1 divide orderRegValue by 100f, and other registers are
                        // raw. A value of 700 shows "7", because float ToString drops a zero
                        // fraction.
                        case Const.eUnitType.pE_200A:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // ALS20 restores only the text box with raw orderRegValue, leaving the
                        // comparison spinner as it was.
                        case Const.eUnitType.ALS20:
                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            break;
                        // Register 3 is divided by 10f, so the result keeps its decimal place.
                        case Const.eUnitType.PE_300:
                            // Register 1 and any unlisted register are shown raw. Register 2
                            // divides orderRegValue by 100f, so 1875 shows "18.75".
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 1:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 2://온도
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                case 3://유전율
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Register 0 reads newOrderRegValue and register 1 reads orderRegValue,
                        // and both are divided by 100f; for example, 4520 at register 1 shows
                        // "45.2". Other registers are raw.
                        case Const.eUnitType.AUTONICS_THD:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 100f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Register 0 reads newOrderRegValue and register 1 reads orderRegValue,
                        // and both are divided by 10f. Other registers show orderRegValue raw.
                        case Const.eUnitType.ZL_7850R:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // FTM01 uses the same mapping as ZL_7850R: newOrderRegValue / 10f for
                        // register 0, orderRegValue / 10f for register 1, and raw orderRegValue
                        // otherwise.
                        case Const.eUnitType.FTM01:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Registers 0 and 1 follow the same split between newOrderRegValue and
                        // orderRegValue, each divided by 10f, so 223 shows "22.3".
                        case Const.eUnitType.CNT_TM100:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 1:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    // Unlike most types here, the default branch shows
                                    // newOrderRegValue unscaled rather than orderRegValue.
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.newOrderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Registers 0 to 3 read newOrderRegValue and registers 4 to 7 read
                        // orderRegValue, all divided by 10f, so orderRegValue 310 at register 5
                        // shows "31". Registers above 7 show newOrderRegValue raw.
                        case Const.eUnitType.CNT_TMC100:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.newOrderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // For SM_BCT, register 1 is option-style: it selects a spinner item by
                        // orderRegValue and leaves the text box alone. Registers 2 and 3 are
                        // numeric. The inequality spinner is restored from inequaltySign for every
                        // register, including register 1.
                        case Const.eUnitType.SM_BCT:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 1://상태
                                    for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                    {
                                        Models.NodeCode nodeCode = (Models.NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                        if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                        {
                                            cboUnitConditionHow.SetSelection(i);
                                            break;
                                        }
                                    }
                                    break;
                                case 2://물리량(습도)
                                    // Register 2 reads newOrderRegValue and register 3 reads
                                    // orderRegValue, and both are divided by 10f, so 455 shows
                                    // "45.5".
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 3://물리량(온도)
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Register 1 is raw, while registers 2 and 3 divide orderRegValue by 100f,
                        // so 420 shows "4.2". Unlisted registers are raw.
                        case Const.eUnitType.SM_420:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 1://채널
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 2://측정량
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                case 3://측정단위
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Register 0 is numeric and shown raw. Every other register is treated as
                        // an option and selects the spinner item coded orderRegValue.
                        case Const.eUnitType.DI_W06:
                        case Const.eUnitType.DI_D04:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                default:
                                    for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                    {
                                        Models.NodeCode nodeCode = (Models.NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                        if (ExternalMethod.ToInt(nodeCode.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                        {
                                            cboUnitConditionHow.SetSelection(i);
                                            break;
                                        }
                                    }
                                    break;
                            }
                            // The comparison is restored from inequaltySign on both paths, unlike
                            // the RELAY group, which always selects the entry coded 0.
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Register 0 reads newOrderRegValue / 10f and register 1 reads
                        // orderRegValue / 10f. Registers 2 to 4 and any others are shown raw.
                        case Const.eUnitType.ENVIRONMENTAL_MON:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 0://온도
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                case 1://습도
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                case 2://CO2
                                case 3://TVOC
                                case 4://PM2.5
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Register numbers here are not contiguous. Register 2 divides
                        // orderRegValue by 10f and register 3 divides newOrderRegValue by 10f, so
                        // 187 shows "18.7". Registers 0, 1, 4, 5, 8, 12 and 18, and any unlisted
                        // register, are shown raw.
                        case Const.eUnitType.CWT_SAQ:
                            switch (mNodeAutoModeUnit.orderRegAddr2Byte)
                            {
                                case 2://토양수분
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                    break;
                                case 4://토양염도
                                case 12://잎 표면 온도
                                case 18://습도
                                case 8://조도
                                case 0://토양 전기 전도도(RAW)
                                case 5://토양 전기 전도도
                                case 1://토양 체적 수분함량(RAW)
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                                case 3://토양온도
                                    edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                    break;
                                default:
                                    edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                    break;
                            }
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // WIND_SPEED always shows newOrderRegValue / 100f, whatever the register,
                        // so 345 shows "3.45"; the stored comparison is then restored.
                        case Const.eUnitType.WIND_SPEED:
                            edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 100f).ToString();
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                        // Both types show newOrderRegValue / 10f for any register, so 1013 shows
                        // "101.3", and then restore the stored comparison.
                        case Const.eUnitType.PR_3000_FSJT_N01:
                        case Const.eUnitType.FX_R4:
                            edtUnitConditionHow.Text = (mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                            {
                                Models.NodeCode nodeCode = (Models.NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                if (ExternalMethod.ToInt(nodeCode.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                {
                                    cboInequalitySign.SetSelection(i);
                                    break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
