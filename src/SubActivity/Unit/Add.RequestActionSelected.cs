/*
 * Reacts to a change of request action on the unit add/edit screen by showing or hiding layout
 * sections and preselecting spinners, based on the unit type chosen in cboUnitType and the
 * action's subKeyAction. When editing an existing unit (mNodeUnit not null), its stored values are
 * restored: address, relay type, state description matched by relayStateKey, and decimal point. A
 * new unit gets default values instead. RM_5C2 is handed to InitRelayRM485, which fills the relay
 * sections with an action list narrowed by unit type and firmware version. Both methods catch and
 * log every exception, so a failed parse or cast can leave the form partly updated.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using PelteLin.Common;
using PelteLin.Models;
using Button = Android.Widget.Button;

namespace PelteLin.SubActivity.Unit
{
    public partial class Add : Activity
    {
        /// <summary>
        /// Handles ItemSelected of the request-action spinner, which must hold NodeCode items. It
        /// also reads the current cboUnitType selection, so that spinner must already have an item
        /// whose codeValue names an eUnitType member. If it does not, Enum.Parse throws and the
        /// exception is only logged.
        /// </summary>
        private async void Spinner_ItemSelectedRequestAction(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Keeps the chosen action in the field, because the nested switches below parse
                // its subKeyAction to decide which sections to show.
                mNodeRequestAction = (NodeCode)((Spinner)sender).SelectedItem;

                Const.eUnitType unitType = Const.eUnitType.NONE;

                mNodeUnitType = (NodeCode)cboUnitType.SelectedItem;
                // Enum.Parse matches the member name exactly, for example codeValue "SM_420" gives
                // eUnitType.SM_420. An unknown name throws ArgumentException and a null value
                // throws ArgumentNullException, so the NONE initial value never reaches the
                // switch.
                unitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), mNodeUnitType.codeValue);

                // Unit types without a case here, such as NONE, leave every layout and spinner
                // exactly as it was.
                switch (unitType)
                {
                    case Const.eUnitType.RM_5C2:
                        // Both flags are false, so for a new RM_5C2 unit the address spinner is
                        // not filled; an existing unit still gets its address restored inside
                        // InitRelayRM485.
                        InitRelayRM485(false, false);
                        break;
                    case Const.eUnitType.WANGJO_RELAY8:
                        {
                            // For this type only the state-description and use-confirm sections
                            // are made visible here; the address and relay-type sections keep
                            // their current visibility even though their spinners are filled
                            // below.
                            layUnitStateDesc.Visibility = ViewStates.Visible;
                            layUseConfirm.Visibility = ViewStates.Visible;

                            if (mNodeUnit != null)
                            {
                                // Restores the stored address by converting unit_id with
                                // ExternalMethod.ToInt; the arguments 1, 255 and true are the same
                                // ones InitRelayRM485 passes.
                                FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id), 1, 255, true);
                                FuncControl.SpinnerRelayType(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                            }
                            else
                            {
                                // A new unit of this type defaults to relay type NC through
                                // SpinnerRelayType, whereas InitRelayRM485 defaults to NO through
                                // SpinnerRelayType2.
                                FuncControl.SpinnerRelayType(ref cboRelayType, this, Const.eRelayType.NC.ToString());

                                // Scans the adapter in order and selects the first item whose
                                // codeValue3 equals "RELAY". If no item matches, the spinner's
                                // selection is left unchanged.
                                for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                {
                                    if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).codeValue3 == Const.eUnitStateDescDefault.RELAY.ToString())
                                    {
                                        cboUnitStateDesc.SetSelection(i);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case Const.eUnitType.SM_BCT:
                        {
                            // The request action's subKeyAction must name an eSubKeyActionSM_BCT
                            // member; any other value throws and ends up in the catch below.
                            switch ((Const.eSubKeyActionSM_BCT)Enum.Parse(typeof(Const.eSubKeyActionSM_BCT), mNodeRequestAction.subKeyAction))
                            {
                                case Const.eSubKeyActionSM_BCT.BLOCKOUT:
                                    {
                                        layUnitStateDesc.Visibility = ViewStates.Visible;

                                        // An existing unit is matched by NodeCode.Key against its
                                        // stored relayStateKey, while a new unit is matched by
                                        // codeValue3 against the BLACKOUT default. In both cases
                                        // only the first match is selected.
                                        if (mNodeUnit != null)
                                        {
                                            for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                            {
                                                if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).Key == mNodeUnit.relayStateKey)
                                                {
                                                    cboUnitStateDesc.SetSelection(i);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                            {
                                                if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).codeValue3 == Const.eUnitStateDescDefault.BLACKOUT.ToString())
                                                {
                                                    cboUnitStateDesc.SetSelection(i);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case Const.eSubKeyActionSM_BCT.TEMP:
                                    {
                                        // TEMP and CURRENT only hide the state description; no
                                        // other section changes, so decimal point, min and max
                                        // keep whatever visibility they had.
                                        layUnitStateDesc.Visibility = ViewStates.Gone;
                                    }
                                    break;
                                case Const.eSubKeyActionSM_BCT.CURRENT:
                                    {
                                        layUnitStateDesc.Visibility = ViewStates.Gone;
                                    }
                                    break;
                            }
                        }
                        break;
                    case Const.eUnitType.SM_420:
                        {
                            // Same parse rule as for SM_BCT, here against eSubKeyActionSM_420.
                            switch ((Const.eSubKeyActionSM_420)Enum.Parse(typeof(Const.eSubKeyActionSM_420), mNodeRequestAction.subKeyAction))
                            {
                                case Const.eSubKeyActionSM_420.DCA4_20:
                                    {
                                        layUnitStateDesc.Visibility = ViewStates.Visible;

                                        // DCA4_20 is the only SM_420 action that shows the
                                        // decimal-point section.
                                        layDecimalPoint.Visibility = ViewStates.Visible;

                                        if (mNodeUnit != null)
                                        {
                                            for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                            {
                                                if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).Key == mNodeUnit.relayStateKey)
                                                {
                                                    cboUnitStateDesc.SetSelection(i);
                                                    break;
                                                }
                                            }

                                            List<NodeCode> list = new List<NodeCode>();
                                            // Keeps only the code groups whose codeType is
                                            // SETTING, whose Key is "SM_420" and whose subGroup is
                                            // DCA4_20_DECIMAL. These become the decimal-point
                                            // choices for an existing unit.
                                            list = BeanFactory.Info.listCodeGroup
                                                .Where(i => i.codeType == Const.eCodeType.SETTING.ToString())
                                                .Where(i => i.Key == Const.eUnitType.SM_420.ToString())
                                                .Where(i => i.subGroup == Const.eSettingHoldingMode.DCA4_20_DECIMAL.ToString())
                                                .ToList();

                                            if (mNodeUnit != null)
                                            {
                                                // The unit's stored unit_correction_value, converted
                                                // to a string, is the value the decimal-point
                                                // spinner preselects from that list.
                                                FuncControl.SpinnerCodeValue(list, ref cboDecimalPoint, this, mNodeUnit.unit_correction_value.ToString(), Const.eAlignH.Left);
                                            }
                                            else
                                            {
                                                FuncControl.SpinnerCodeValue(list, ref cboDecimalPoint, this, "", Const.eAlignH.Left);
                                            }
                                        }
                                        else
                                        {
                                            // A new unit gets the decimal-point spinner from
                                            // SpinnerDecimalPoint with the arguments 0, 0 and 2,
                                            // not from the setting code list.
                                            FuncControl.SpinnerDecimalPoint(ref cboDecimalPoint, this, 0, 0, 2);
                                        }
                                    }
                                    break;
                                case Const.eSubKeyActionSM_420.DCA:
                                    {
                                        // DCA and DCV hide only the data min and max sections. The
                                        // state description and decimal point are not touched, so
                                        // after switching from DCA4_20 they stay visible.
                                        layDataMin.Visibility = ViewStates.Gone;
                                        layDataMax.Visibility = ViewStates.Gone;
                                    }
                                    break;
                                case Const.eSubKeyActionSM_420.DCV:
                                    {
                                        layDataMin.Visibility = ViewStates.Gone;
                                        layDataMax.Visibility = ViewStates.Gone;
                                    }
                                    break;
                            }
                        }
                        break;
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                        {
                            // DI_W06 and DI_D04 share this handling; subKeyAction must name an
                            // eSubKeyActionDI member or the parse throws.
                            switch ((Const.eSubKeyActionDI)Enum.Parse(typeof(Const.eSubKeyActionDI), mNodeRequestAction.subKeyAction))
                            {
                                // DI_01 to DI_06 show the state description. Only an
                                // existing unit gets a preselection from relayStateKey. For a new
                                // unit the selection is left as it is.
                                case Const.eSubKeyActionDI.DI_01:
                                case Const.eSubKeyActionDI.DI_02:
                                case Const.eSubKeyActionDI.DI_03:
                                case Const.eSubKeyActionDI.DI_04:
                                case Const.eSubKeyActionDI.DI_05:
                                case Const.eSubKeyActionDI.DI_06:
                                    {
                                        layUnitStateDesc.Visibility = ViewStates.Visible;

                                        if (mNodeUnit != null)
                                        {
                                            for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                                            {
                                                if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).Key == mNodeUnit.relayStateKey)
                                                {
                                                    cboUnitStateDesc.SetSelection(i);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Any eSubKeyActionDI member other than DI_01 to DI_06 hides the
                                // state description.
                                default:
                                    {
                                        layUnitStateDesc.Visibility = ViewStates.Gone;
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Visibility changes made before the failure are not undone, so the screen can
                // show a mix of old and new sections.
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Shows the relay sections and fills the address, relay type and relay action spinners,
        /// plus the two action-time fields for an existing unit. The action list is narrowed by
        /// mNodeUnit.eUnitType, the saved unit's type, not by the cboUnitType selection, so editing
        /// an RM_30L or MC_220 unit takes its own branch here.
        /// </summary>
        private async void InitRelayRM485(bool isRM485, bool isRM485Copy)
        {
            try
            {
                // All six sections are made visible first; relay action is then overridden by the
                // developer check right after.
                layAddress.Visibility = ViewStates.Visible;
                layRelayType.Visibility = ViewStates.Visible;
                layRelayAction.Visibility = ViewStates.Visible;
                layRelayRefMac.Visibility = ViewStates.Visible;
                layUnitStateDesc.Visibility = ViewStates.Visible;
                layUseConfirm.Visibility = ViewStates.Visible;

                // Only developer users see the relay-action section, but the cboRelayAction
                // spinner is still filled below for everyone.
                if (BeanFactory.User.Developer)
                {
                    layRelayAction.Visibility = ViewStates.Visible;
                }
                else
                {
                    layRelayAction.Visibility = ViewStates.Gone;
                }

                // RELAY_ACTION
                List<NodeCode> list = new List<NodeCode>();
                // Every unit type starts from the RELAY_ACTION_RM_30L code list and is then
                // narrowed by codeValue. Entries outside the allowed names are dropped, and
                // allowed names missing from the list simply don't appear.
                list = FuncDictionary.InfoCodeList(Const.eCodeType.RELAY_ACTION_RM_30L, false);

                // A new unit is limited to TOGGLE, BUTTON_ON and BUTTON_OFF whatever its type.
                if (mNodeUnit == null)
                {
                    list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()
                    || n.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString()
                    || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString()).ToList();
                }
                else
                {
                    if (mNodeUnit.eUnitType == Const.eUnitType.RM_5C2)
                    {
                        // RM_5C2 tiers: version 0.07 or lower keeps the basic three actions, and
                        // up to 1.02 adds the SEC and MIN button variants for seven. Above 1.02
                        // neither branch matches, so for example version 1.05 keeps the whole list
                        // unfiltered.
                        if (mNodeUnit.unitVersion_f <= 0.07)
                        {
                            list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString()).ToList();
                        }
                        else if (mNodeUnit.unitVersion_f <= 1.02)
                        {
                            list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString()).ToList();
                        }
                    }
                    else if (mNodeUnit.eUnitType == Const.eUnitType.RM_30L || mNodeUnit.eUnitType == Const.eUnitType.MC_220)
                    {
                        // MC_220 below 1 and RM_30L below 1.01 get the basic three. The next tier
                        // (MC_220 below 1.04, RM_30L below 1.06) allows ten names, adding
                        // ACTION_KEEP, ACTION_KEEP_100MS and ACTION_KEEP_MIN. For example, RM_30L
                        // at 1.03 lands in the second tier.
                        if ((mNodeUnit.eUnitType == Const.eUnitType.MC_220 && mNodeUnit.unitVersion_f < 1)
                        || (mNodeUnit.eUnitType == Const.eUnitType.RM_30L && mNodeUnit.unitVersion_f < 1.01))
                        {
                            list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString()).ToList();
                        }
                        else if ((mNodeUnit.eUnitType == Const.eUnitType.MC_220 && mNodeUnit.unitVersion_f < 1.04)
                        || (mNodeUnit.eUnitType == Const.eUnitType.RM_30L && mNodeUnit.unitVersion_f < 1.06))
                        {
                            list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_100MS.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_MIN.ToString()).ToList();
                        }
                        else if ((mNodeUnit.eUnitType == Const.eUnitType.MC_220 && mNodeUnit.unitVersion_f >= 1.04)
                        || (mNodeUnit.eUnitType == Const.eUnitType.RM_30L && mNodeUnit.unitVersion_f >= 1.06))
                        {
                            list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_100MS.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_MIN.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_10SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC.ToString()
                                                || n.codeValue == Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN.ToString()).ToList();
                        }
                    }
                    else
                    {
                        // Any other saved unit type is limited to TOGGLE alone.
                        list = list.Where(n => n.codeValue == Const.eUnitRelayAction.TOGGLE.ToString()).ToList();
                    }
                }

                if (mNodeUnit != null)
                {
                    // Restores the saved address, relay type, and relay action matched by
                    // purposeKey. The two time fields show io_toggle_time and
                    // unit_correction_value as plain text.
                    FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, ExternalMethod.ToInt(mNodeUnit.unit_id), 1, 255, true);
                    FuncControl.SpinnerRelayType2(ref cboRelayType, this, mNodeUnit.eRelayType.ToString());
                    FuncControl.SpinnerCode(list, ref cboRelayAction, this, true, mNodeUnit.purposeKey, "", Const.eAlignH.Left);
                    edtRelayActionTime.Text = mNodeUnit.io_toggle_time.ToString();
                    edtRelayActionTime2.Text = mNodeUnit.unit_correction_value.ToString();
                }
                else
                {
                    // For a new unit the address spinner is filled only when isRM485 is true, with
                    // 0 as the unit value. The RM_5C2 call passes false, so the spinner keeps its
                    // previous contents.
                    if (isRM485)
                    {
                        FuncControl.Spinner485Addr(mListUnit485, ref cboAddress, this, 0, 1, 255, true);
                    }
                    // A new unit defaults to relay type NO and has no relay action preselected.
                    FuncControl.SpinnerRelayType2(ref cboRelayType, this, Const.eRelayType.NO.ToString());
                    FuncControl.SpinnerCode(list, ref cboRelayAction, this, true, "", "", Const.eAlignH.Left);

                    // Same default search as the WANGJO_RELAY8 branch: the first item whose
                    // codeValue3 is "RELAY" is selected, otherwise the selection stays as it was.
                    for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                    {
                        if (((NodeCode)cboUnitStateDesc.Adapter.GetItem(i)).codeValue3 == Const.eUnitStateDescDefault.RELAY.ToString())
                        {
                            cboUnitStateDesc.SetSelection(i);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Sections already made visible stay visible after a failure, and spinners filled
                // before it keep their new contents.
                FuncLog.LogWrite(ex);
            }
        }
    }
}
