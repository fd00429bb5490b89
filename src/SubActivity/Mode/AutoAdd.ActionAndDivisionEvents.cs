/*
 * Handles three UI events on the auto-mode add screen: choosing the unit to act on, choosing how
 * long the rule applies, and choosing the condition division. Each handler first resets the views
 * it owns, then fills a dependent spinner from the chosen item. When mNodeAutoModeUnit is
 * non-null, an existing entry is being edited, and the handler selects the spinner entry that
 * matches that entry's saved values. The action handler stores its pick in mNodeUnitAction, and
 * the condition handler draws its list from mListNodeUnitCondition. Each handler catches and logs
 * exceptions, so a failure partway through leaves the views half updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using Newtonsoft.Json;
using static Android.App.TimePickerDialog;
using static PelteLin.Const;
using static PelteLin.ExternalMethod;
using static PelteLin.Common.FuncControl;
using static PelteLin.Common.FuncLog;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        #region 함수

        /// <summary>
        /// Reacts to choosing the unit the automation acts on. It fills cboUnitActionHow with the
        /// actions that unit type offers and, when editing, reselects the action stored in
        /// mNodeAutoModeUnit.
        /// </summary>
        private void CboUnitAction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Any exception is logged and swallowed, so views already changed before the failure
            // keep their partial state.
            try
            {
                // Both the switch below and the restore loop read the eUnitType of this stored
                // unit.
                mNodeUnitAction = (NodeAutoModeUnit)((Spinner)sender).SelectedItem;

                // Every selection starts from the same view state, so panels and comment text
                // shown for a previously picked unit type do not linger when a different type is
                // picked.
                edtUnitActionHowKeep.Visibility = ViewStates.Gone;
                txtUnitActionHowComment.Text = "";
                layUnitActionDetail.Visibility = ViewStates.Visible;
                layUnitActionDetail2.Visibility = ViewStates.Gone;
                layUnitActionDetail3.Visibility = ViewStates.Gone;
                switch (mNodeUnitAction.eUnitType)
                {
                    // NONE hides the detail panel and loads a single code entry with value 0, so
                    // there is nothing to choose.
                    case eUnitType.NONE:                        //"조건 없음"
                        layUnitActionDetail.Visibility = ViewStates.Gone;
                        PelteLin.Common.FuncControl.SpinnerNodeCodeText(ref cboUnitActionHow, this, 0, "조건 없음");
                        break; 

                    case eUnitType.RELAY:
                        // Relay-style types list their own states from lstState.
                        PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitAction.lstState, ref cboUnitActionHow, this, false);
                        break;

                    case eUnitType.RELAY_CONTROL:
                    case eUnitType.RM_30L:
                    case eUnitType.MC_220:
                    case eUnitType.RM_5C2:
                        PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitAction.lstState, ref cboUnitActionHow, this, false);
                        break;

                    case eUnitType.IR:
                        // IR units get one fixed entry with code 0 rather than a state list.
                        PelteLin.Common.FuncControl.SpinnerNodeCodeText(ref cboUnitActionHow, this, 0, "동작");
                        break;

                    case eUnitType.MOTOR_CONTROL:
                    case eUnitType.MOTOR_MTC485_DC:
                    case eUnitType.MOTOR_MTC485_AC:
                    case eUnitType.MT_5AC:
                    case eUnitType.MT_5DC:
                        // Motor types are the only ones that show layUnitActionDetail2 and a note
                        // text.
                        layUnitActionDetail2.Visibility = ViewStates.Visible;
                        PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitAction.lstState, ref cboUnitActionHow, this, false);
                        txtUnitActionHowComment.Text = "수동 조작 상태인 경우 동작하지 않음.";
                        break;

                    case eUnitType.V_485:
                    case eUnitType.V_485_SAVE:
                    case eUnitType.V_485_LEN2:
                    case eUnitType.V_485_2:
                    case eUnitType.V_485_SAVE_2:
                    case eUnitType.WANGJO_RELAY8:
                        PelteLin.Common.FuncControl.SpinnerCode(mNodeUnitAction.lstState, ref cboUnitActionHow, this, false);
                        break;

                    case eUnitType.IR_1CH:
                        PelteLin.Common.FuncControl.SpinnerNodeCodeText(ref cboUnitActionHow, this, 0, "동작");
                        break;

                    // Any other unit type leaves cboUnitActionHow holding whatever items it had
                    // before.
                    default:
                        break;
                }

                if (mNodeAutoModeUnit != null)
                {
                    for (int i = 0; i < cboUnitActionHow.Adapter.Count; i++)
                    {
                        NodeCode li = (NodeCode)cboUnitActionHow.Adapter.GetItem(i);

                        // The action type decides the matching rule. Unit485 matches according to
                        // the unit type, Virtual485 matches on actionRegValue2Byte, and every
                        // other action type compares actionValue with the entry's codeValue read
                        // as an int.
                        switch (mNodeAutoModeUnit.eActionType)
                        {
                            case eScheduleActionType.Unit485:
                                switch (mNodeUnitAction.eUnitType)
                                {
                                    case eUnitType.WANGJO_RELAY8:
                                        // For WANGJO_RELAY8 the entry's numeric codeValue is
                                        // compared with actionRegValue2Byte; for example,
                                        // codeValue "3" matches actionRegValue2Byte 3.
                                        if (ExternalMethod.ToInt(li.codeValue) == mNodeAutoModeUnit.actionRegValue2Byte)
                                        {
                                            // The loop does not stop at a match, so if several
                                            // entries match, the last one stays selected.
                                            cboUnitActionHow.SetSelection(i);
                                        }
                                        break;

                                    case eUnitType.RELAY_CONTROL:
                                    case eUnitType.RM_30L:
                                    case eUnitType.MC_220:
                                    case eUnitType.RM_5C2:
                                        // These types match on the entry key instead of its value
                                        // and also restore both hold fields: actionRegValue2 goes
                                        // into the first and actionRegValue1 into the second.
                                        if (li.Key == mNodeAutoModeUnit.actionKey)
                                        {
                                            cboUnitActionHow.SetSelection(i);
                                            edtUnitActionHowKeep.Text = mNodeAutoModeUnit.actionRegValue2.ToString();
                                            edtUnitActionHowKeep2.Text = mNodeAutoModeUnit.actionRegValue1.ToString();
                                        }
                                        break;
                                    case eUnitType.MOTOR_CONTROL:
                                    case eUnitType.MOTOR_MTC485_DC:
                                    case eUnitType.MOTOR_MTC485_AC:
                                    case eUnitType.MT_5AC:
                                    case eUnitType.MT_5DC:
                                        if (li.Key == mNodeAutoModeUnit.actionKey)
                                        {
                                            cboUnitActionHow.SetSelection(i);
                                            edtUnitActionHowKeep.Text = mNodeAutoModeUnit.actionRegValue2.ToString();
                                        }
                                        break;
                                    default:
                                        if (ExternalMethod.ToInt(li.codeValue) == mNodeAutoModeUnit.actionRegValue1)
                                        {
                                            cboUnitActionHow.SetSelection(i);
                                        }
                                        break;
                                }
                                break;

                            case eScheduleActionType.Virtual485:
                                // A zero or negative actionRegValue2Byte leaves the selection
                                // unchanged. The inner scan stops at its first match, but it is
                                // repeated on every pass of the outer loop with the same result.
                                if (mNodeAutoModeUnit.actionRegValue2Byte > 0)
                                {
                                    for (int k = 0; k < cboUnitActionHow.Adapter.Count; k++)
                                    {
                                        NodeCode li2 = (NodeCode)cboUnitActionHow.Adapter.GetItem(k);
                                        int iVal2 = ExternalMethod.ToInt(li2.codeValue);
                                        if (iVal2 == mNodeAutoModeUnit.actionRegValue2Byte)
                                        {
                                            cboUnitActionHow.SetSelection(k);
                                            break;
                                        }
                                    }
                                }
                                break;

                            default:
                                if (ExternalMethod.ToInt(li.codeValue) == mNodeAutoModeUnit.actionValue)
                                {
                                    cboUnitActionHow.SetSelection(i);
                                }
                                break;
                        }
                    }

                    // This runs after the loop, so a positive actionRegValue2 overwrites whatever
                    // the matching step wrote into edtUnitActionHowKeep. A zero or negative value
                    // keeps the earlier text.
                    if (mNodeAutoModeUnit.actionRegValue2 > 0)
                    {
                        edtUnitActionHowKeep.Text = mNodeAutoModeUnit.actionRegValue2.ToString();
                    }
                }

            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex); }
        }

        //지속시간설정
        private void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            try
            {
                int radioOption = e.CheckedId;
                // Baseline before the branches: the end picker and separator are hidden and the
                // cycle-minute row is shown, then each branch shows what its mode needs.
                tpEndTime.Visibility = ViewStates.Gone;
                txtFromTo.Visibility = ViewStates.Gone;
                layCycleMinute.Visibility = ViewStates.Visible;

                if (radAlways.Checked == true)
                {
                    // Whole-day mode copies the start time into the end time, so a start of 06:30
                    // gives an end of 06:30, while the end picker stays hidden.
                    tpEndTime.Hour = tpStartTime.Hour;
                    tpEndTime.Minute = tpStartTime.Minute;
                    txtControlTarget.Text = "하루 중 언제나";
                    txtFromTo.Visibility = ViewStates.Visible;
                    txtFromTo.Text = "부터";
                }
                else if (radTimeInterval.Checked == true)
                {
                    // An interval whose start and end share the same hour moves the end one hour
                    // later, so 09:10 to 09:40 becomes 09:10 to 10:40. At 23 this wraps to 0.
                    if (tpStartTime.Hour == tpEndTime.Hour)
                    {
                        tpEndTime.Hour = (tpStartTime.Hour + 1) % 24;
                    }
                    // Only the interval mode makes the end picker visible, so the user can edit
                    // the adjusted end time.
                    tpEndTime.Visibility = ViewStates.Visible;
                    txtFromTo.Visibility = ViewStates.Visible;
                    txtControlTarget.Text = "정해진 시간 구간에";
                    layCycleMinute.Visibility = ViewStates.Visible;
                    txtFromTo.Text = "~";
                }
                else if (radSpecificTime.Checked == true)
                {
                    txtControlTarget.Text = "정해진 시간에만";
                    // A single fixed time has no repeat cycle, so the cycle minute is reset to its
                    // first entry and its row is hidden.
                    cboCycleMinute.SetSelection(0);
                    layCycleMinute.Visibility = ViewStates.Gone;
                    txtFromTo.Visibility = ViewStates.Gone;
                    txtFromTo.Text = "";
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex); }
        }

        /// <summary>
        /// Reacts to choosing the condition division. It filters mListNodeUnitCondition down to the
        /// units of that division, loads them into cboUnitCondition and selects an entry.
        /// </summary>
        private void CboUnitConditionDivision_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                NodeCode selected = (NodeCode)((Spinner)sender).SelectedItem;
                List<NodeAutoModeUnit> source = new List<NodeAutoModeUnit>();

                if (selected.Key == eUnitDivision.Sensor.ToString())
                {
                    // Unit type codes whose group, stored in codeValue2, is SENSOR define which
                    // units count as sensors.
                    List<NodeCode> listNodeCode = BeanFactory.Info.listCode
                        .Where(i => i.codeType == eCodeType.UNIT_TYPE.ToString())
                        .Where(i => i.codeValue2 == "SENSOR").ToList();

                    // A unit qualifies when its unitType string contains any of those codeValue
                    // strings. This is a substring test, so a code "RELAY" would also admit a
                    // unitType "RELAY_CONTROL".
                    source = mListNodeUnitCondition.Where(n => listNodeCode.Where(s => n.unitType.Contains(s.codeValue)).Count() > 0).ToList();
                    cboUnitCondition.Visibility = ViewStates.Visible;
                }
                else if (selected.Key == eUnitDivision.Action.ToString())
                {
                    List<NodeCode> listNodeCode = BeanFactory.Info.listCode
                        .Where(i => i.codeType == eCodeType.UNIT_TYPE.ToString())
                        .Where(i => i.codeValue2 == eUnitTypeGroup.ACTION.ToString()).ToList();

                    // The same substring test is applied here, with codes from the ACTION group.
                    source = mListNodeUnitCondition.Where(n => listNodeCode.Where(s => n.unitType.Contains(s.codeValue)).Count() > 0).ToList();
                    cboUnitCondition.Visibility = ViewStates.Visible;
                }
                else if (selected.Key == eUnitDivision.Always.ToString())
                {
                    // Always keeps only NONE-type units and, unlike the other branches, leaves the
                    // visibility of cboUnitCondition as it was.
                    source = mListNodeUnitCondition.Where(n => n.eUnitType == eUnitType.NONE).ToList();
                }
                
                // An unrecognised key leaves source empty, so the spinner is loaded with no items.
                PelteLin.Common.FuncControl.Spinner<NodeAutoModeUnit>.ListValue(source, ref cboUnitCondition, this);

                if (mNodeAutoModeUnit != null)
                {
                    for (int i = 0; i < cboUnitCondition.Adapter.Count; i++)
                    {
                        NodeAutoModeUnit li = (NodeAutoModeUnit)cboUnitCondition.Adapter.GetItem(i);
					    
                        // The unit's unitNum is compared with the saved orderNum. A match that
                        // also agrees on the 2-byte register address is selected and ends the
                        // search. A match on type and number alone is selected but the search
                        // continues, so a later exact match replaces it; otherwise the last
                        // partial match stays selected.
                        if (li.eConditionType == mNodeAutoModeUnit.eConditionType && li.unitNum == mNodeAutoModeUnit.orderNum && li.actionRegAddr2Byte == mNodeAutoModeUnit.orderRegAddr2Byte)
                        {
                            cboUnitCondition.SetSelection(i);
                            break;
                        }
                        else if (li.eConditionType == mNodeAutoModeUnit.eConditionType && li.unitNum == mNodeAutoModeUnit.orderNum)
                        {
                            cboUnitCondition.SetSelection(i);
                        }
                    }
                }
                else
                {
                    // A new entry defaults to the first unit, and an empty list selects nothing.
                    if (cboUnitCondition.Adapter.Count > 0)
                    {
                        cboUnitCondition.SetSelection(0);
                    }
                }
            }
            catch (Exception ex)
            { FuncLog.LogWrite(ex); }
        }

        #endregion
    }
}
