/*
 * Two UI event handlers for the automatic-mode add screen, on a partial Activity class. The
 * control-method radio handler switches which time and cycle-minute widgets are visible and sets
 * their label text. The division spinner handler filters the condition units held in
 * mListNodeUnitCondition by the chosen division and rebinds cboUnitCondition to the result. When
 * mNodeAutoModeUnit is set, it then reselects the saved unit in that spinner. Both handlers catch
 * every exception and pass it to FuncLog.LogWrite, so a failure part-way leaves the screen partly
 * updated instead of crashing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelteLin.Simple;
using ZXing;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd2 : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// 제어 방식에 따른 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            try
            {
                int checkRadioId = e.CheckedId;

                // UI 초기화
                tpEndTime.Visibility = Android.Views.ViewStates.Gone;
                txtFromTo.Visibility = Android.Views.ViewStates.Gone;
                // Every branch starts from this baseline: the end picker and the from/to label are
                // hidden and the cycle-minute row is shown. Only the specific-time branch hides
                // the cycle row again.
                layCycleMinute.Visibility = Android.Views.ViewStates.Visible;

                // 제어 조건 확인
                if (radAlways.Checked == true)
                {
                    // With the always option the end picker stays hidden, so it is set equal to
                    // the start time rather than left holding a stale value.
                    tpEndTime.Hour = tpStartTime.Hour;
                    tpEndTime.Minute = tpStartTime.Minute;

                    txtControlTarget.Text = "하루 중 언제나";
                    txtFromTo.Visibility = Android.Views.ViewStates.Visible;
                    txtFromTo.Text = "부터";
                }
                else if (radTimeInterval.Checked == true)
                {
                    if (tpStartTime.Hour == tpEndTime.Hour)
                    {
                        // Start and end must not share an hour when a range is first shown, so the
                        // end is pushed one hour later. At 23 this wraps to 0.
                        tpEndTime.Hour = (tpStartTime.Hour + 1) % 24;
                    }

                    tpEndTime.Visibility = Android.Views.ViewStates.Visible;
                    txtFromTo.Visibility = Android.Views.ViewStates.Visible;

                    txtControlTarget.Text = "정해진 시간 구간에";
                    layCycleMinute.Visibility = Android.Views.ViewStates.Visible;
                    txtFromTo.Text = "~";
                }
                else if (radSpecificTime.Checked == true)
                {
                    txtControlTarget.Text = "정해진 시간에만";

                    // The cycle-minute choice goes back to its first entry before the row is
                    // hidden, so a value picked earlier does not persist unseen.
                    cboCycleMinute.SetSelection(0);
                    layCycleMinute.Visibility = Android.Views.ViewStates.Gone;

                    txtFromTo.Visibility = Android.Views.ViewStates.Gone;
                    txtFromTo.Text = "";
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// 제어 분류 선택 시 항목 정보 출력
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CboUnitConditionDivision_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // This cast assumes the spinner's adapter holds NodeCode items. Any other item
                // type throws, and the catch below logs it.
                NodeCode _selectDivisionItem = (NodeCode)((Spinner)sender).SelectedItem;
                List<NodeAutoModeUnit> _list = new List<NodeAutoModeUnit>();

                if (_selectDivisionItem.Key == Const.eUnitDivision.Sensor.ToString())
                {
                    // 옵션에 해당되는 대상 리스트업
                    var listNodeCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() &&
                             i.codeValue2 == "SENSOR").ToList();

                    // A unit is kept when its unitType string contains the codeValue of at least
                    // one matching UNIT_TYPE code. This is a substring test, not an equality test.
                    _list = mListNodeUnitCondition.Where(n => listNodeCode.Count(s => n.unitType.Contains(s.codeValue)) > 0).ToList();

                    cboUnitCondition.Visibility = Android.Views.ViewStates.Visible;
                }
                else if (_selectDivisionItem.Key == Const.eUnitDivision.Action.ToString())
                {
                    // 옵션에 해당되는 대상 리스트업
                    var listNodeCode = BeanFactory.Info.listCode.Where(i => i.codeType == Const.eCodeType.UNIT_TYPE.ToString() &&
                             i.codeValue2 == Const.eUnitTypeGroup.ACTION.ToString()).ToList();

                    _list = mListNodeUnitCondition.Where(n => listNodeCode.Count(s => n.unitType.Contains(s.codeValue)) > 0).ToList();

                    cboUnitCondition.Visibility = Android.Views.ViewStates.Visible;

                }
                else if (_selectDivisionItem.Key == Const.eUnitDivision.Always.ToString())
                {
                    // Always units are matched by their enum type NONE rather than by the code
                    // table. This branch leaves the visibility of cboUnitCondition as it was. If
                    // the key matches none of the three divisions, _list stays empty and the
                    // spinner is bound to no items.
                    _list = mListNodeUnitCondition.Where(n => n.eUnitType == Const.eUnitType.NONE).ToList();
                }

                // 리스트 Spinner 등록
                FuncControl.Spinner<NodeAutoModeUnit>.ListValue(_list, ref cboUnitCondition, this, 0, Const.eAlignH.Left);

                if (mNodeAutoModeUnit != null)
                {
                    // Matching on condition type, unit number and register address selects that
                    // item and stops the loop. Matching only type and unit number also selects,
                    // but the search keeps going. For example, with items (unit 3, address 10) and
                    // (unit 3, address 20) and a saved address of 20, index 0 is selected first
                    // and then index 1 wins and breaks. With no exact hit, the last partial match
                    // stays selected.
                    for (int i = 0; i < cboUnitCondition.Adapter.Count; i++)
                    {
                        NodeAutoModeUnit _unitCondition = (NodeAutoModeUnit)cboUnitCondition.Adapter.GetItem(i);
                        if (_unitCondition.eConditionType == mNodeAutoModeUnit.eConditionType && _unitCondition.unitNum == mNodeAutoModeUnit.orderNum &&
                            _unitCondition.actionRegAddr2Byte == mNodeAutoModeUnit.orderRegAddr2Byte)
                        {
                            cboUnitCondition.SetSelection(i);
                            break;
                        }
                        else if (_unitCondition.eConditionType == mNodeAutoModeUnit.eConditionType && _unitCondition.unitNum == mNodeAutoModeUnit.orderNum)
                        {
                            cboUnitCondition.SetSelection(i);
                        }
                    }
                }
                else
                {
                    // Without a saved unit, the first item is selected, but only when the list has
                    // at least one entry.
                    if (cboUnitCondition.Adapter.Count > 0)
                    {
                        cboUnitCondition.SetSelection(0);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }
    }

}
