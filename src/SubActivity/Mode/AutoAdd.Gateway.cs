/*
 * Handles a gateway picked in the spinner: the gateway is stored in mNodeGateway, a reload of its
 * units is started, and a per-gateway registration limit text is shown based on its firmware type.
 * getEventSettingGateway checks the server connection, loads the gateway's units by MAC address
 * and rebuilds the condition, action and condition-division spinners. When mNodeAutoModeUnit holds
 * a rule, it then selects matching spinner entries and fills the text fields from that rule. Both
 * methods log exceptions and do not rethrow them.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// The selected item is cast straight to NodeGateway, so the spinner must be bound to
        /// NodeGateway items.
        /// </summary>
        void CboGateway_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                var spinner = (Spinner)sender;
                mNodeGateway = (NodeGateway)spinner.SelectedItem;

                // The async void call is not awaited, so the limit text below is set before the
                // unit lists arrive.
                getEventSettingGateway();

                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW)
                {
                    txtActionLimit.Text = "게이트웨이당 최대 200개까지만 등록 가능";
                }
                else if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                {
                    // GW_PC and NONE share the 500 limit; every firmware type not named here gets
                    // 32.
                    txtActionLimit.Text = "게이트웨이당 최대 500개까지만 등록 가능";
                }
                else
                {
                    txtActionLimit.Text = "게이트웨이당 최대 32개까지만 등록 가능";
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// An exception after the first await has no caller to reach, so the local catch is the
        /// only place it is handled.
        /// </summary>
        async void getEventSettingGateway()
        {
            try
            {
                // While TxtTitle is null nothing is loaded, although the caller has already stored
                // the new gateway.
                if (TxtTitle == null)
                {
                    return;
                }

                // 서버 연결 여부 확인
                if (await FuncNetwork.isGetDateTimeAsync() == false)
                {
                    FuncLog.Alert(this, "IoT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    // On a failed server check, the progress display is closed as well as the
                    // alert being shown.
                    FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                    return;
                }

                // Replaces mListNodeGroupUnit with the units of the selected gateway, looked up by
                // its MAC address.
                mListNodeGroupUnit = await DMLGroup.GetViewListUnitAsync("", mNodeGateway.mac_address, "", "", 3);
                getUnitConditionList();
                getUnitActionList(false);
                // The spinners are filled only after both lists have been built by the two calls
                // above.
                FuncControl.Spinner<NodeAutoModeUnit>.ListValue(mListNodeUnitCondition, ref cboUnitCondition, this);
                FuncControl.Spinner<NodeAutoModeUnit>.ListValue(mListNodeUnitAction, ref cboUnitAction, this);

                // The codes 0, 1 and 2 match the spinner positions used below: Sensor at 0, Action
                // at 1, Always at 2.
                NodeAutoModeUnit nodeAutoMode = new NodeAutoModeUnit();
                nodeAutoMode.StateListAdd(Const.eUnitDivision.Sensor.ToString(), 0.ToString(), "센서", true);
                nodeAutoMode.StateListAdd(Const.eUnitDivision.Action.ToString(), 1.ToString(), "동작", false);
                nodeAutoMode.StateListAdd(Const.eUnitDivision.Always.ToString(), 2.ToString(), "무조건", false);

                FuncControl.SpinnerCode(nodeAutoMode.lstState, ref cboUnitConditionDivision, this);
                // A new rule stops here, leaving every spinner at its default selection.
                if (mNodeAutoModeUnit == null)
                {
                    return;
                }
                // Always is checked first, so it wins over whatever unit division the rule holds.
                if (mNodeAutoModeUnit.eConditionType == Const.eScheduleConditionType.Always)
                {
                    cboUnitConditionDivision.SetSelection(2);
                }
                else if (mNodeAutoModeUnit.eConditionUnitDivision == Const.eUnitDivision.Sensor)
                {
                    cboUnitConditionDivision.SetSelection(0);
                }
                else if (mNodeAutoModeUnit.eConditionUnitDivision == Const.eUnitDivision.Action)
                {
                    cboUnitConditionDivision.SetSelection(1);
                }

                // A positive cycleMinute selects the second cycle option; the text box shows the
                // value in every case, including 0.
                if (mNodeAutoModeUnit.cycleMinute > 0)
                {
                    cboCycleMinute.SetSelection(1);
                }
                else
                {
                    cboCycleMinute.SetSelection(0);
                }
                edtCycleMinute.Text = mNodeAutoModeUnit.cycleMinute.ToString();

                if (mNodeAutoModeUnit.eActionType == Const.eScheduleActionType.None)
                {
                    cboUnitAction.SetSelection(0);
                }
                else
                {
                    for (int i = 0; i < cboUnitAction.Adapter.Count; i++)
                    {
                        NodeAutoModeUnit autoModeUnit = (NodeAutoModeUnit)cboUnitAction.Adapter.GetItem(i);
                        // For units other than WANGJO_RELAY8, the register is reduced before
                        // comparing: 0x0305 (773) minus 0x05 gives 0x0300 (768), and any value
                        // under 256 becomes 1. WANGJO_RELAY8 keeps the full value.
                        int nReg = mNodeAutoModeUnit.actionRegAddr2Byte;

                        if (mNodeAutoModeUnit.nodeUnitAction.eUnitType != Const.eUnitType.WANGJO_RELAY8)
                        {
                            if (mNodeAutoModeUnit.actionRegAddr2Byte >= 256)
                            {
                                nReg = mNodeAutoModeUnit.actionRegAddr2Byte - (mNodeAutoModeUnit.actionRegAddr2Byte & 0xFF);
                            }
                            else
                            {
                                nReg = 1;
                            }
                        }

                        if (mNodeAutoModeUnit.eActionType == Const.eScheduleActionType.Unit485)
                        {
                            // Unit485 entries must match on type, unit number against actionNum,
                            // and the reduced register.
                            if (autoModeUnit.eActionType == mNodeAutoModeUnit.eActionType &&
                                autoModeUnit.unitNum == mNodeAutoModeUnit.actionNum &&
                                autoModeUnit.actionRegAddr2Byte == nReg)
                            {
                                cboUnitAction.SetSelection(i);
                                break;
                            }
                        }
                        else if (mNodeAutoModeUnit.eActionType == Const.eScheduleActionType.IR_485 &&
                                autoModeUnit.unitNum == mNodeAutoModeUnit.actionValue && autoModeUnit.actionNum == mNodeAutoModeUnit.actionNum)
                        {
                            // This branch does not check the entry's action type and does not
                            // break, so the last matching entry stays selected.
                            cboUnitAction.SetSelection(i);
                        }
                        else if (autoModeUnit.eActionType == mNodeAutoModeUnit.eActionType &&
                                autoModeUnit.unitNum == mNodeAutoModeUnit.actionNum)
                        {
                            // For other action types, the first entry whose type matches and whose
                            // unitNum equals actionNum is selected.
                            cboUnitAction.SetSelection(i);
                            break;
                        }
                    }
                }
                edtKeepSecond.Text = mNodeAutoModeUnit.orderKeepSecond.ToString();

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
