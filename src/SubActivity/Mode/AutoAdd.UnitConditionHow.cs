/*
 * Fills the condition controls of the automatic-mode editing screen from a saved unit condition: a
 * choice combo (cboUnitConditionHow), a numeric text field (edtUnitConditionHow) and an
 * inequality-sign combo (cboInequalitySign). The method first branches on the unit's type. For
 * many types it then branches on the register address held in orderRegAddr2Byte, which decides
 * whether the stored value becomes a combo selection or text, and which power of ten divides it.
 * The values are read from the activity fields mNodeAutoModeUnit and mNodeUnitCondition, so those
 * fields and the adapters of both combos must be populated before the call. Any exception inside
 * is swallowed, and controls already updated keep their new state.
 */
using System;
using Android.App;
using PelteLin.Models;
using PelteLin.Simple;
using static PelteLin.Const;
using static PelteLin.ExternalMethod;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Restores one saved condition into the form controls. The outer switch is driven by
        /// nodeUnit.eUnitType, but the displayed values come from the fields mNodeAutoModeUnit and
        /// mNodeUnitCondition, not from nodeUnit. nodeEventSetting is only tested for null. A unit
        /// type with no case below matches no label, so nothing changes. The method returns
        /// nothing; its effect is the new selection and text of the controls.
        /// </summary>
        void getUnitConditionHow(NodeAutoModeUnit nodeUnit, NodeModeSetting nodeEventSetting)
        {
            // The whole body sits in one try. An invalid cast of an adapter item, a null reference
            // or a division by an integer zero ends the method at that point and is absorbed by
            // the empty catch at the end. Controls set before the failure keep their new state,
            // and later steps, such as restoring the inequality sign, are skipped.
            try
            {
                // A null setting restores nothing, and all three controls keep whatever state they
                // already had.
                if (nodeEventSetting != null)
                {
                    // Every case body ends with break, so exactly one branch runs per call; labels
                    // stacked without a body between them share the next body.
                    switch (nodeUnit.eUnitType)
                    {
                        // The unit types listed from here down to WANGJO_RELAY8 hold a choice
                        // rather than a measured number. Their stored value is matched against the
                        // codes in the choice combo and is never written to the text field.
                        case eUnitType.RELAY:
                        case eUnitType.SENSOR:
                        case eUnitType.RM_5C2:
                        case eUnitType.CNT_CONTROL_USB_2:
                        case eUnitType.SGD_GC:
                        case eUnitType.SGD_GC_2:
                        case eUnitType.WIND_DIRECTION:
                        case eUnitType.TX_R4_16:
                        case eUnitType.PR_3000_FXJT_N01:

                        case eUnitType.MOTOR_CONTROL:
                        case eUnitType.MOTOR_MTC485_DC:
                        case eUnitType.MOTOR_MTC485_AC:
                        case eUnitType.MT_5AC:
                        case eUnitType.MT_5DC:
                        case eUnitType.WANGJO_RELAY8:
                            {
                                // Linear search: each adapter item's codeValue is converted with
                                // ExternalMethod.ToInt and compared with the stored value. The
                                // first match is selected and the loop stops, so with duplicate
                                // codes the lowest index wins. If nothing matches, the combo keeps
                                // its previous selection; an empty adapter skips the loop
                                // entirely.
                                for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                {
                                    // The cast assumes every adapter item is a NodeCode. Any other
                                    // item type throws InvalidCastException, which the catch
                                    // absorbs, so the inequality-sign step below would not run.
                                    NodeCode item = (NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                    // This test reads the condition type from mNodeAutoModeUnit,
                                    // while the V_485 branch further down reads it from nodeUnit.
                                    // Unit485 compares the codes with orderRegValue; every other
                                    // condition type compares them with orderValue. For example,
                                    // orderValue 1 with items coded "0", "1" and "2" selects index
                                    // 1.
                                    if (mNodeAutoModeUnit.eConditionType == eScheduleConditionType.Unit485)
                                    {
                                        if (ExternalMethod.ToInt(item.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                        {
                                            cboUnitConditionHow.SetSelection(i);
                                            break;
                                        }
                                            
                                    }
                                    else
                                    {
                                        if (ExternalMethod.ToInt(item.codeValue) == mNodeAutoModeUnit.orderValue)
                                        {
                                            cboUnitConditionHow.SetSelection(i);
                                            break;
                                        }
                                           
                                    }
                                }

                                // For these choice-type units the saved inequaltySign is not
                                // consulted. The item whose code converts to 0 is always selected.
                                // If the adapter has no item coded 0, the previous selection
                                // stays.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);
                                    if (ExternalMethod.ToInt(item.codeValue) == 0)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }

                            }
                            break;
                        // For this type it is the condition's purpose code, not an address
                        // register, that decides how the saved value is shown.
                        case eUnitType.ENVIRONMENT_SENSOR:
                            {
                                
                                // Reads mNodeUnitCondition.nodePurpose.codeValue; a null
                                // mNodeUnitCondition or nodePurpose throws NullReferenceException
                                // here, and the catch then ends the method with no control
                                // changed.
                                eEnvironmentSensor eType = ExternalMethod.ParseEnum<eEnvironmentSensor>(mNodeUnitCondition.nodePurpose.codeValue);

                                // Three outcomes: WATERLEVEL selects from the choice combo, SUPPLY
                                // converts the value back through io_toggle_time, and every other
                                // kind shows orderValue as is.
                                switch (eType)
                                {
                                    // This kind is restored as a choice only. The text field and
                                    // the inequality sign are left as they were.
                                    case eEnvironmentSensor.WATERLEVEL:
                                        for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                        {
                                            NodeCode item = (NodeCode)cboUnitConditionHow.Adapter.GetItem(i);


                                            // Compares with orderValue whatever the condition
                                            // type, unlike the first branch, which switches to
                                            // orderRegValue for Unit485.
                                            if (ExternalMethod.ToInt(item.codeValue) == mNodeAutoModeUnit.orderValue)
                                            {
                                                cboUnitConditionHow.SetSelection(i);
                                                break;
                                            }
                                        }

                                        break;
                                    // The stored orderValue is converted back into the unit
                                    // selected by the condition's actionValue before being shown.
                                    // The divisor is the unit's io_toggle_time.
                                    case eEnvironmentSensor.SUPPLY:

                                        // actionValue 0 shows the raw value, 1 divides by
                                        // io_toggle_time, and 2 multiplies by 1000 before
                                        // dividing. Any other actionValue writes nothing to the
                                        // text field, but the inequality sign below is still
                                        // restored.
                                        switch (mNodeUnitCondition.actionValue)
                                        {
                                            case 0:
                                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderValue.ToString();
                                                break;
                                            case 1:
                                                // If both operands are integers, the quotient
                                                // truncates: orderValue 125 with io_toggle_time 10
                                                // shows "12", not "12.5". An integer io_toggle_time
                                                // of 0 throws DivideByZeroException, and the catch
                                                // then skips the inequality-sign restore.
                                                edtUnitConditionHow.Text = (mNodeAutoModeUnit.orderValue / mNodeUnitCondition.nodeUnit.io_toggle_time).ToString();
                                                break;
                                            case 2:
                                                // Multiplying by 1000 before dividing keeps
                                                // precision in integer arithmetic. orderValue 3 with
                                                // io_toggle_time 500 gives 3000 / 500 = "6", whereas
                                                // dividing first would give 0 * 1000 = 0. If
                                                // orderValue is an int, values above 2147483 wrap
                                                // when multiplied by 1000 in the default unchecked
                                                // context.
                                                edtUnitConditionHow.Text = ((mNodeAutoModeUnit.orderValue * 1000) / mNodeUnitCondition.nodeUnit.io_toggle_time).ToString();
                                                break;
                                        }

                                        // Restores the saved comparison. The (int) cast turns
                                        // inequaltySign into its numeric value, and the first item
                                        // whose code converts to that number is selected. With no
                                        // match, the previous selection stays.
                                        for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                        {
                                            NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                            if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                            {
                                                cboInequalitySign.SetSelection(i);
                                                break;
                                            }
                                        }
                                        break;
                                    // Any other sensor kind shows orderValue unscaled and then
                                    // restores the saved inequality sign.
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderValue.ToString();

                                        // Same first-match search on the sign codes as in the
                                        // SUPPLY case.
                                        for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                        {
                                            NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                            if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                            {
                                                cboInequalitySign.SetSelection(i);
                                                break;
                                            }
                                        }
                                        break;
                                }

                            }
                            break;

                        // The four V_485 variants share one body. Here the condition type of
                        // nodeUnit, not of mNodeAutoModeUnit, decides between a combo selection
                        // and a numeric field.
                        case eUnitType.V_485:
                        case eUnitType.V_485_SAVE:

                        case eUnitType.V_485_2:
                        case eUnitType.V_485_SAVE_2:
                            {
                                // The condition types listed below are restored as a combo
                                // selection keyed by orderRegValue, and the inequality sign is
                                // left untouched. Every other condition type writes orderRegValue
                                // as text and restores the sign.
                                switch (nodeUnit.eConditionType)
                                {
                                    case eScheduleConditionType.UnitTemperature:
                                    case eScheduleConditionType.UnitHumidity:
                                    case eScheduleConditionType.Unit485:
                                    case eScheduleConditionType.UnitPh:
                                    case eScheduleConditionType.UnitEc:
                                    case eScheduleConditionType.UnitWater:
                                    case eScheduleConditionType.UnitCO2:
                                    case eScheduleConditionType.UnitIlluminance:
                                    case eScheduleConditionType.UnitWindSpeed:
                                    case eScheduleConditionType.UnitVel_Pressure:
                                    case eScheduleConditionType.UnitDust:
                                    case eScheduleConditionType.UnitNoise:
                                    case eScheduleConditionType.UnitSoilTemperature:
                                    case eScheduleConditionType.UnitSoilHumidity:
                                    case eScheduleConditionType.UnitAtmosphericPressure:
                                    case eScheduleConditionType.UnitCO:
                                        {
                                            // First item whose code equals orderRegValue wins; no
                                            // match leaves the combo as it was.
                                            for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                            {
                                                NodeCode item = (NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                                if (ExternalMethod.ToInt(item.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                                {
                                                    cboUnitConditionHow.SetSelection(i);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                            // orderRegValue is shown unscaled; no division by ten
                                            // applies in this branch.
                                            edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                            // The sign is restored only on this default path, not
                                            // for the listed condition types above.
                                            for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                            {
                                                NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                                if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                                {
                                                    cboInequalitySign.SetSelection(i);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            break;

                        // Only the text field is set, with orderRegValue unscaled.
                        // cboInequalitySign is not touched, so it keeps whatever selection it
                        // already had.
                        case eUnitType.ICTS_TEMP:
                            {
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            }

                            break;

                        // These four types share one body, where the register address picks the
                        // scale. Address 0x54 shows newOrderRegValue divided by 10; 0x48 and every
                        // other address show orderRegValue as is.
                        case eUnitType.CONOTEC_TEMP:
                        case eUnitType.CONOTEC_TEMP_HUMI:
                        case eUnitType.FOX_300AR1:
                        case eUnitType.FOX_8300R1:
                            {
                                // The address is read once into a local and every case below tests
                                // that copy.
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0x48: //72
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    case 0x54:  //84
                                        // The float division keeps one decimal place: a
                                        // newOrderRegValue of 253 shows "25.3". float.ToString
                                        // uses the current culture, so the separator can be a
                                        // comma, as in "25,3", and trailing zeros are dropped, so
                                        // 250 shows "25".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();

                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // Whatever the address, the saved inequality sign is restored
                                // afterwards.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Only one address is scaled for this type, and it reads newOrderRegValue
                        // rather than orderRegValue. All other addresses show orderRegValue
                        // unscaled.
                        case eUnitType.DSFOX_XR10:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    // h0064
                                    case 0x64:
                                        // For example, a newOrderRegValue of 105 shows "10.5".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // Restores the sign for every address of this type. The search is
                                // the same first-match loop, and a missing code leaves the prior
                                // selection.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }
                            break;
                        // Addresses 0x48 and 0x54 both show newOrderRegValue divided by 10. 0x4C,
                        // 0x5A and any other address show orderRegValue unscaled, so the two
                        // explicit unscaled cases behave the same as default.
                        case eUnitType.FS_600R:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 0x48: //72
                                        // For example, a newOrderRegValue of 318 shows "31.8".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 0x54:  //84
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();

                                        break;
                                    case 0x4C: //76
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;

                                    case 0x5A: //90
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // Runs after any of the address cases, so the sign is restored
                                // even when the value is unscaled.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 7 shows orderRegValue unscaled. Addresses 8 and 9 both show
                        // newOrderRegValue divided by 10, so 87 becomes "8.7". Any other address
                        // falls to the unscaled default.
                        case eUnitType.GTX32C:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 0x7: //7
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    case 0x8:  //8
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();

                                        break;
                                    case 0x9: //9
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();

                                        break;


                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // Same sign restore as the other numeric types; a code with no
                                // matching item keeps the current selection.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // No address-dependent scaling for this type: orderRegValue is shown as
                        // is, and the saved sign is restored.
                        case eUnitType.P5507:
                            {
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Addresses 2 and 3 divide orderRegValue, not newOrderRegValue, by 100 for
                        // two decimal places. 2512 becomes "25.12", and 2500 becomes "25" because
                        // trailing zeros are dropped. Other addresses show the value unscaled.
                        case eUnitType.IS_TM_485_NH_200:
                            { 
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 0x2:  //2
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();

                                        break;
                                    case 0x3: //3
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();

                                        break;


                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // The sign is restored after the text for every address of this
                                // type.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;

                        // These three types set only the text, unscaled. The inequality-sign combo
                        // is left untouched and keeps its previous selection.
                        case eUnitType.KD5870B:
                        case eUnitType.RS_CO2_N01_2:
                        case eUnitType.SM7870B:
                            {
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            }

                            break;
                        // Divides by 1000 for three decimal places: orderRegValue 1500 shows "1.5"
                        // and 1234 shows "1.234". The inequality sign is not restored for this
                        // type.
                        case eUnitType.JF_PRESSURE:
                            {
                                edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue/1000f).ToString();
                            }

                            break;
                        // Text only, unscaled. As with the types just above, the sign combo keeps
                        // whatever it showed before.
                        case eUnitType.PYR20:
                            {
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            }

                            break;
                        // Identical handling to the case above: unscaled orderRegValue, with no
                        // sign restore.
                        case eUnitType.ZTS_300AL_RA_N01:
                            {
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            }

                            break;
                        // Identical handling again: unscaled text and an untouched sign combo.
                        case eUnitType.ALS20:
                            {
                                edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                            }

                            break;
                        // Addresses 0 and 1 read newOrderRegValue, and address 2 reads
                        // orderRegValue; each is divided by 10. Any other address shows
                        // orderRegValue unscaled.
                        case eUnitType.FOX_2001FR:
                        case eUnitType.ENV_TEMP_HUMI:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                    case 1:
                                        // For example, a newOrderRegValue of 215 shows "21.5".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 2:
                                        // Same scale as the two addresses above but a different
                                        // source field: an orderRegValue of 640 shows "64".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                              

                                // The sign is restored for every address, including the unscaled
                                // default.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // The scale depends on the address. Address 0 reads newOrderRegValue /
                        // 100, 1 reads orderRegValue / 100, and 2 reads orderRegValue / 1000.
                        // Addresses 3, 4 and any other show orderRegValue unscaled, so cases 3 and
                        // 4 match the default.
                        case eUnitType.EC10_SOIL_C:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        // For example, a newOrderRegValue of 2345 shows "23.45".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 100f).ToString();

                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                        break;
                                    case 2:
                                        // Three decimal places: an orderRegValue of 1234 shows
                                        // "1.234".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 1000f).ToString();
                                        break;
                                    case 3:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                    case 4:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // Sign restore runs after any of the address cases.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 1 is the only one read from newOrderRegValue. Addresses 0 and 3
                        // divide orderRegValue by 10; address 2 and any other show orderRegValue
                        // unscaled.
                        case eUnitType.ECTHNKPH_N01_TR_2:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0: 
                                        // For example, an orderRegValue of 72 shows "7.2".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;
                                    case 1: 
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 2:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    case 3: 
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // Restores the saved sign for every address of this type.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Addresses 0 and 1 both divide orderRegValue by 100, so 650 becomes
                        // "6.5"; any other address shows it unscaled.
                        case eUnitType.pE_200A:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // Same first-match sign restore; a missing code leaves the prior
                                // selection.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Every case reads orderRegValue. Address 1 is unscaled, 2 is divided by
                        // 100 and 3 by 10; address 0 has no case and falls to the unscaled
                        // default. For example, address 3 with 75 shows "7.5".
                        case eUnitType.PE_300:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 1:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    case 2:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                        break;
                                    case 3:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // Restores the sign regardless of which address case ran.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 0 reads newOrderRegValue / 100 and address 1 reads orderRegValue
                        // / 100; any other address shows orderRegValue unscaled.
                        case eUnitType.AUTONICS_THD:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        // For example, a newOrderRegValue of 2210 shows "22.1".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 100f).ToString();
                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();

                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // The sign is restored for every address here too.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 0 reads newOrderRegValue / 10 and address 1 reads orderRegValue
                        // / 10; other addresses show orderRegValue unscaled. FTM01 below follows
                        // the same pattern.
                        case eUnitType.ZL_7850R:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();

                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // First-match sign restore after the text has been set.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Same address handling as ZL_7850R above: address 0 from newOrderRegValue
                        // / 10, address 1 from orderRegValue / 10, and the rest unscaled.
                        case eUnitType.FTM01:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();

                                        break;

                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // Sign restore for every address of this type.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Addresses 0 and 1 follow the same pattern as the two types above. Unlike
                        // most types, though, the default here shows newOrderRegValue unscaled
                        // rather than orderRegValue.
                        case eUnitType.CNT_TM100:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();

                                        break;

                                    default:
                                        // For example, an unlisted address with a newOrderRegValue
                                        // of 42 shows "42".
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.newOrderRegValue.ToString();

                                        break;
                                }

                                // The saved sign is restored whatever the address.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Addresses 0 through 3 divide newOrderRegValue by 10, and 4 through 7
                        // divide orderRegValue by 10. Any other address shows newOrderRegValue
                        // unscaled. For example, address 5 with an orderRegValue of 301 shows
                        // "30.1".
                        case eUnitType.CNT_TMC100:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                    case 3:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.newOrderRegValue.ToString();

                                        break;
                                }

                                // Restores the sign after every address case.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 1 is a choice and selects from the combo. Addresses 2 and 3 are
                        // numeric with one decimal, read from newOrderRegValue and orderRegValue
                        // respectively. The inequality sign is restored in every case, including
                        // the choice.
                        case eUnitType.SM_BCT:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 1://h0001

                                        // First combo item whose code equals orderRegValue wins;
                                        // no match keeps the current selection.
                                        for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                        {
                                            NodeCode item = (NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                            if (ExternalMethod.ToInt(item.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                            {
                                                cboUnitConditionHow.SetSelection(i);
                                                break;
                                            }
                                        }
                                        break;
                                    case 2://h0002
                                        // For example, a newOrderRegValue of 155 shows "15.5".
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 3://h0003
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // Unlike the first branch of the method, a choice restored here
                                // still gets its saved sign rather than the item coded 0.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 1 is divided by the condition's unit_collection_value instead of
                        // a fixed power of ten. Addresses 2 and 3 divide orderRegValue by 100, and
                        // any other address shows it unscaled.
                        case eUnitType.SM_420:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 1://h0001
                                        // Both operands are floats, so a zero
                                        // unit_collection_value does not throw; the result is
                                        // infinity, or NaN when orderRegValue is also 0, and its
                                        // text form is shown. For example, orderRegValue 200 with
                                        // unit_collection_value 4 shows "50". Multiplying by 1f
                                        // does not change the divisor.
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / ((float)mNodeUnitCondition.unit_collection_value*1f)).ToString();
                                        break;
                                    case 2://h0002
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                        break;
                                    case 3://h0003
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 100f).ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                }

                                // The sign is restored for every address, including the divided
                                // case.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // For both types, address 0 is numeric and is written to the text field.
                        // Every other address is treated as a choice and matched against the combo
                        // codes by orderRegValue.
                        case eUnitType.DI_W06:
                        case eUnitType.DI_D04:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;

                                switch (addr2Byte)
                                {
                                    case 0:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;

                                    default:
                                        // Any address except 0 lands here, so an unexpected
                                        // address is still looked up in the combo; with no
                                        // matching code the combo keeps its selection.
                                        for (int i = 0; i < cboUnitConditionHow.Adapter.Count; i++)
                                        {
                                            NodeCode item = (NodeCode)cboUnitConditionHow.Adapter.GetItem(i);
                                            if (ExternalMethod.ToInt(item.codeValue) == mNodeAutoModeUnit.orderRegValue)
                                            {
                                                cboUnitConditionHow.SetSelection(i);
                                                break;
                                            }
                                        }
                                        break;
                                }

                                // The sign is restored for both the numeric and the choice path.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Address 0 reads newOrderRegValue / 10 and address 1 reads orderRegValue
                        // / 10. Addresses 2 to 4 and any other show orderRegValue unscaled, so the
                        // explicit 2 to 4 case matches the default.
                        case eUnitType.ENVIRONMENTAL_MON:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 0:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();
                                        break;
                                    case 1:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;
                                    case 2:
                                    case 3:
                                    case 4:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // Sign restore after any address case.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign) 
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }

                                
                            }

                            break;
                        // Address 2 divides orderRegValue by 10 and address 3 divides
                        // newOrderRegValue by 10. The listed addresses 0, 1, 4, 5, 8, 12 and 18
                        // show orderRegValue unscaled, exactly like the default.
                        case eUnitType.CWT_SAQ:
                            {
                                int addr2Byte = mNodeAutoModeUnit.orderRegAddr2Byte;
                                switch (addr2Byte)
                                {
                                    case 2:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.orderRegValue / 10f).ToString();
                                        break;
                                    case 3:
                                        edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();

                                        break;
                                    case 0:
                                    case 1:
                                    case 4:
                                    case 5:
                                    case 8:
                                    case 12:
                                    case 18:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();
                                        break;
                                    default:
                                        edtUnitConditionHow.Text = mNodeAutoModeUnit.orderRegValue.ToString();

                                        break;
                                }

                                // The sign is restored whatever the address.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // No address switch: newOrderRegValue is always divided by 100, so 345
                        // shows "3.45" and 300 shows "3".
                        case eUnitType.WIND_SPEED:
                            {
                                edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 100f).ToString();

                                // The saved sign is restored after the text.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;
                        // Both types always show newOrderRegValue divided by 10, whatever the
                        // address, so 128 shows "12.8".
                        case eUnitType.FX_R4:
                        case eUnitType.PR_3000_FSJT_N01:
                            {
                                edtUnitConditionHow.Text = ((float)mNodeAutoModeUnit.newOrderRegValue / 10f).ToString();

                                // Last sign restore; any unit type not named in a case reaches the
                                // end of the switch with no control changed.
                                for (int i = 0; i < cboInequalitySign.Adapter.Count; i++)
                                {
                                    NodeCode item = (NodeCode)cboInequalitySign.Adapter.GetItem(i);

                                    if (ExternalMethod.ToInt(item.codeValue) == (int)mNodeAutoModeUnit.inequaltySign)
                                    {
                                        cboInequalitySign.SetSelection(i);
                                        break;
                                    }
                                }
                            }

                            break;

                    }
                }

            }
            catch (Exception ex)
            {
            }
        }
    }
}
