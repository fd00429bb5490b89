/*
 * Shows one row per unit in an automatic-mode action list, where the user picks a command from a
 * spinner and, for timed commands, types a hold time. OnCreateViewHolder inflates the row, and the
 * view holder finds its child views. OnBindViewHolder fills the spinner according to the unit
 * type, restores the saved choice and hold time, and enables the spinner only in the ADD, UPDATE
 * and COPY modes. The two event handlers write the user's input back into the unit objects. Each
 * row's spinner and edit box carry the unit in their Tag, and the unit points back to the view
 * holder showing it, so a handler can reach the row's other views.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using System.Collections.Generic;
using static Android.Views.View;
using static PelteLin.ExternalMethod;
using static PelteLin.Common.FuncLog;
using static PelteLin.Const;

namespace PelteLin.SubActivity.Mode
{
    public class AutoModeAdd2ActionAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The adapter keeps the caller's list reference, so every change the handlers make lands
        /// in the caller's unit objects. ItemCount reads this list's Count, so after changing the
        /// list itself the RecyclerView must be notified before rows are laid out again.
        /// </summary>
        public List<NodeAutoModeUnit> mListUnitData;

        /// <summary>
        /// The parent is passed to the spinner setup, used as the toast context and given to the
        /// bind-time logger.
        /// </summary>
        private readonly AutoAdd2 myParent;

        /// <summary>
        /// Compared against eMode names during binding. Left empty or set to any other value, it
        /// falls to the disabled branch, so callers must set it before rows are bound if the
        /// spinner is to be editable.
        /// </summary>
        public string mMode = string.Empty;

        public AutoModeAdd2ActionAdapter(List<NodeAutoModeUnit> items, AutoAdd2 pList)
        {
            mListUnitData = items;
            myParent = pList;
        }

        public override RecyclerView.ViewHolder
            OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself when it
            // places the holder.
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.dlg_auto_mode_add_action, parent, false);
            AutoAdd2AdapterViewHolder2 vh = new (itemView);
            return vh;
        }

        public override void
            OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast uses 'as', so a holder of another type gives null, and the first member
            // access below throws into the catch, where it is only logged.
            AutoAdd2AdapterViewHolder2 waitFor = holder as AutoAdd2AdapterViewHolder2;

            try
            {
                NodeAutoModeUnit item = mListUnitData[position];
                // This back-reference lets the handlers, which only receive the unit through a
                // Tag, find the panel, edit box and label of the row currently showing that unit.
                item.deviceViewHolder = waitFor;

                // The Tag is set before the handlers are attached, so a handler that fires during
                // binding already reads this row's unit rather than the previous one.
                waitFor.cboCommand.Tag = item;
                
                waitFor.edtUnitActionHowKeep.Tag = item;
                // A recycled row already has the handlers; removing them first keeps one of each.
                waitFor.edtUnitActionHowKeep.TextChanged -= EdtUnitActionHowKeep_TextChanged;
                // A recycled row still shows the previous unit's hold time; it is replaced by this
                // unit's (empty for none) before the handler is back, so no stale number is copied.
                waitFor.edtUnitActionHowKeep.Text = item.actionRegValue2 > 0 ? item.actionRegValue2.ToString() : string.Empty;
                waitFor.edtUnitActionHowKeep.TextChanged += EdtUnitActionHowKeep_TextChanged;

                // Removing and then adding keeps a single subscription on recycled rows. A Spinner
                // also reports its selection after it is set and laid out, so this handler can run
                // for the restored choice and recompute the unit's register values from it.
                waitFor.cboCommand.ItemSelected -= CboCommand_ItemSelected;
                waitFor.cboCommand.ItemSelected += CboCommand_ItemSelected;

                // Stores the row index on the unit, replacing whatever an earlier bind left there.
                item.position = position;
                waitFor.txtUnitName.Text = item.unitName.ToString();

                waitFor.txtUnitName.Tag = item;
                // The extra hold-time panel starts hidden on every bind. Only the selection
                // handler shows it again, for timed commands.
                waitFor.layMore.Visibility = ViewStates.Gone;

                // Each group fills the spinner from the unit's state list and then restores the
                // saved choice. Motor and relay types match on the code Key, and the 485 types
                // match on the numeric code value.
                switch (item.eUnitType)
                {
                    case eUnitType.MOTOR_CONTROL:
                    case eUnitType.MOTOR_MTC485_DC:
                    case eUnitType.MOTOR_MTC485_AC:
                    case eUnitType.MT_5AC:
                    case eUnitType.MT_5DC:
                        FuncControl.SpinnerCode(item.lstState, ref waitFor.cboCommand, myParent);
                        FuncControl.SpinnerCode(item.lstState, ref waitFor.cboCommand, myParent);


                        // Unlike the relay loop, this loop has no break. It scans every entry, so
                        // if keys repeat, the last match is the one left selected.
                        for (int i = 0; i < waitFor.cboCommand.Adapter.Count; i++)
                        {
                            NodeCode eachItem = (NodeCode)waitFor.cboCommand.Adapter.GetItem(i);

                            if (eachItem.Key == item.actionKey)
                            {
                                waitFor.cboCommand.SetSelection(i);

                                // Zero means no hold time was stored, so the box stays empty.
                                if (item.actionRegValue2 > 0)
                                {
                                    waitFor.edtUnitActionHowKeep.Text = item.actionRegValue2.ToString();
                                }
                            }
                        }
                        break;

                    // Relay types stop at the first entry whose Key equals the saved action key.
                    // They also restore the hold time only when it is positive.
                    case eUnitType.RELAY_CONTROL:
                    case eUnitType.RM_30L:
                    case eUnitType.MC_220:
                    case eUnitType.RM_5C2:
                        FuncControl.SpinnerCode(item.lstState, ref waitFor.cboCommand, myParent);
                        for (int i = 0; i < waitFor.cboCommand.Adapter.Count; i++)
                        {
                            NodeCode eachItem = (NodeCode)waitFor.cboCommand.Adapter.GetItem(i);

                            if(eachItem.Key == item.actionKey)
                            {
                                waitFor.cboCommand.SetSelection(i);

                                if (item.actionRegValue2 > 0)
                                {
                                    waitFor.edtUnitActionHowKeep.Text = item.actionRegValue2.ToString();
                                }
                                break;
                            }
                        }
                        break;

                    // This type only gets its spinner filled. No saved choice is restored, so the
                    // spinner shows its default position.
                    case eUnitType.WANGJO_RELAY8:
                        FuncControl.SpinnerCode(item.lstState, ref waitFor.cboCommand, myParent);
                        break;
                    // These types restore the selection only. The hold-time box keeps whatever
                    // text binding gave it earlier.
                    case eUnitType.RELAY:
                    case eUnitType.IR:
                        FuncControl.SpinnerCode(item.lstState, ref waitFor.cboCommand, myParent);

                        for (int i = 0; i < waitFor.cboCommand.Adapter.Count; i++)
                        {
                            NodeCode eachItem = (NodeCode)waitFor.cboCommand.Adapter.GetItem(i);

                            if (eachItem.Key == item.actionKey)
                            {
                                waitFor.cboCommand.SetSelection(i);
                                break;
                            }
                        }
                        break;
                    // The 485 types select by number. For example, a saved actionRegValue2Byte of
                    // 3 selects the first entry whose codeValue converts to 3.
                    case eUnitType.V_485:
                    case eUnitType.V_485_SAVE:
                    case eUnitType.V_485_LEN2:
                    case eUnitType.V_485_2:
                    case eUnitType.V_485_SAVE_2:
                        FuncControl.SpinnerCode(item.lstState, ref waitFor.cboCommand, myParent);

                        for (int i = 0; i < waitFor.cboCommand.Adapter.Count; i++)
                        {
                            NodeCode eachItem = (NodeCode)waitFor.cboCommand.Adapter.GetItem(i);
                            if(ExternalMethod.ToInt(eachItem.codeValue) == item.actionRegValue2Byte)
                            {
                                waitFor.cboCommand.SetSelection(i);
                                break;
                            }
                        }
                        break;
                }
                
                // Modes are compared as enum names. ADD, UPDATE and COPY allow a new choice, while
                // INFO, DELETE and any other value show the choice read-only.
                if (mMode == eMode.ADD.ToString() ||
                    mMode == eMode.UPDATE.ToString() ||
                    mMode == eMode.COPY.ToString())
                {
                    waitFor.cboCommand.Enabled = true;
                }
                else if (mMode == eMode.INFO.ToString() ||
                    mMode == eMode.DELETE.ToString())
                {
                    waitFor.cboCommand.Enabled = false;
                }
                else
                {
                    waitFor.cboCommand.Enabled = false;
                }
            }
            catch (System.Exception ex)
            {
                // A failure part-way through leaves the row partly bound. The error is logged with
                // the parent, and nothing is rethrown.
                LogWrite(ex, myParent);
            }
        }

        /// <summary>
        /// Runs on every text change in the hold-time box and copies the number into both
        /// io_toggle_time and actionRegValue2. The 1-250 range is checked only while the panel is
        /// visible, which happens only for timed commands. For example, typing 120 stores 120.
        /// Typing 300 shows a warning and leaves the previous value in place. Clearing the box
        /// skips the visible branch entirely, so the last stored value remains.
        /// </summary>
        private void EdtUnitActionHowKeep_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                EditText edtText = (EditText)sender;
                NodeAutoModeUnit item = (NodeAutoModeUnit)edtText.Tag;

                // The panel is reached through the unit's back-reference to whichever holder bound
                // it last.
                LinearLayout layMore = item.deviceViewHolder.layMore;

                if (layMore.Visibility == ViewStates.Visible)
                {
                    if (edtText.Text != string.Empty)
                    {
                        if (edtText.Text == string.Empty)
                        {
                            item.io_toggle_time = ExternalMethod.ToInt(edtText.Text);
                            item.actionRegValue2 = item.io_toggle_time;
                        }
                        else if (ExternalMethod.ToInt(edtText.Text) < 1 || ExternalMethod.ToInt(edtText.Text) > 250)
                        {
                            ToastShort(myParent, "1 - 250 사이의 값만 입력 가능합니다.");
                        }
                        else
                        {
                            item.io_toggle_time = ExternalMethod.ToInt(edtText.Text);
                            item.actionRegValue2 = item.io_toggle_time;
                        }
                    }
                }
                else
                {
                    // With the panel hidden, the text is stored without a range check. When
                    // binding or the selection handler writes a saved hold time into the box, the
                    // panel is already hidden, so this branch stores the same number back.
                    item.io_toggle_time = ExternalMethod.ToInt(edtText.Text);
                    item.actionRegValue2 = item.io_toggle_time;
                }
            }
            catch (System.Exception ex)
            {
                // Failures here, such as a Tag that is not a unit, are logged without the parent
                // and otherwise ignored.
                LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs when a spinner choice is made, including a programmatic selection. It copies the
        /// chosen code into nodePurposeNew, sets the action key and register address, and then sets
        /// the register values according to the unit type. For timed commands it also shows the
        /// hold-time panel with its unit label.
        /// </summary>
        private void CboCommand_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                NodeAutoModeUnit item = (NodeAutoModeUnit)spinner.Tag;

                // e.Position indexes the same adapter that binding filled, so the item is the
                // NodeCode the row displays.
                NodeCode selected = (NodeCode)spinner.Adapter.GetItem(e.Position);

                item.nodePurposeNew.Key = selected.Key;
                item.nodePurposeNew.codeValue = selected.codeValue;
                item.nodePurposeNew.codeValue2 = selected.codeValue2;

                LinearLayout layMore = item.deviceViewHolder.layMore;
                EditText edtUnitActionHowKeep = item.deviceViewHolder.edtUnitActionHowKeep;
                TextView txtUnitActionHow = item.deviceViewHolder.txtUnitActionHow;
                // The 1-250 hint is set on every selection. The keep and plain branches below
                // blank it again.
                edtUnitActionHowKeep.Hint = ($"1-250");

                // Choosing NONE clears the register address and both values. This zeroed state is
                // the one binding treats as "no hold time".
                if (selected.Key == eCodeTypeSubKey.NONE.ToString())
                {
                    layMore.Visibility = ViewStates.Gone;

                    item.actionKey = selected.Key;
                    item.actionRegAddr1 = 0;
                    item.actionRegValue1 = 0;
                    item.actionRegValue2 = 0;
                }
                else
                {
                    item.actionKey = selected.Key;
                    // Any other key takes its register address from the code's codeValue,
                    // converted to a number.
                    item.actionRegAddr1 = ExternalMethod.ToInt(item.nodePurposeNew.codeValue);
                }

                switch (item.eUnitType)
                {
                    case eUnitType.RELAY_CONTROL:
                    case eUnitType.RM_30L:
                    case eUnitType.MC_220:
                    case eUnitType.RM_5C2:
                        // The relay branches rely on the selected Key being a name from
                        // eUnitRelayAction.
                        eUnitRelayAction relayAction = ExternalMethod.ParseEnum<eUnitRelayAction>(selected.Key);

                        // Hidden by default. Only the button variants below make it visible again.
                        layMore.Visibility = ViewStates.Gone;

                        switch (relayAction)
                        {
                            case eUnitRelayAction.ON:
                            case eUnitRelayAction.OFF:
                            case eUnitRelayAction.OFFON:
                            case eUnitRelayAction.OFFOFF:
                            case eUnitRelayAction.ONON:
                            case eUnitRelayAction.ONOFF:
                                // Plain switching takes its register value from codeValue2 and
                                // zeroes the hold time, so a value left over from an earlier timed
                                // choice is not kept.
                                item.actionRegValue1 = ExternalMethod.ToInt(selected.codeValue2);
                                item.actionRegValue2 = 0;
                                break;
                            // These leave the unit's register values as the previous choice set
                            // them.
                            case eUnitRelayAction.None:
                            case eUnitRelayAction.ON2:
                            case eUnitRelayAction.TOGGLE:
                                break;
                            // Button variants read the current box text as the hold time, and set
                            // value1 to 1 for the ON variants and 0 for the OFF variants. For
                            // example, BUTTON_ON_SEC with "5" in the box gives value1 = 1, value2
                            // = 5 and io_toggle_time = 5. Later typing in the box updates these
                            // values through the text handler.
                            case eUnitRelayAction.BUTTON_ON:
                            case eUnitRelayAction.BUTTON_OFF:
                                layMore.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Text = ("00ms");
                                item.actionRegValue2 = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.actionRegValue1 = relayAction == eUnitRelayAction.BUTTON_ON ? 1 : 0;
                                break;
                            case eUnitRelayAction.BUTTON_ON_SEC:
                            case eUnitRelayAction.BUTTON_OFF_SEC:
                                layMore.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Text = ("초");
                                item.actionRegValue2 = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.actionRegValue1 = relayAction == eUnitRelayAction.BUTTON_ON_SEC ? 1 : 0;
                                break;
                            case eUnitRelayAction.BUTTON_ON_MIN:
                            case eUnitRelayAction.BUTTON_OFF_MIN:
                                layMore.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Text = ("분");
                                item.actionRegValue2 = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.actionRegValue1 = relayAction == eUnitRelayAction.BUTTON_ON_MIN ? 1 : 0;
                                break;
                            // Keep actions clear the label and hint and hide the panel without
                            // touching the register values.
                            case eUnitRelayAction.ACTION_KEEP:
                            case eUnitRelayAction.ACTION_KEEP_100MS:
                            case eUnitRelayAction.ACTION_KEEP_MIN:
                                txtUnitActionHow.Text = ("");
                                edtUnitActionHowKeep.Hint = ("");

                                layMore.Visibility = ViewStates.Gone;
                                break;
                            // This branch, including any unlisted action, writes the stored hold
                            // time into the box. That fires the text handler, which stores the
                            // same number back because the panel is already hidden.
                            case eUnitRelayAction.BUTTON_OFF_10SEC:
                            case eUnitRelayAction.NORMAL:
                            case eUnitRelayAction.ACTION_STOP_100MS:
                            case eUnitRelayAction.ACTION_STOP_SEC:
                            case eUnitRelayAction.ACTION_STOP_MIN:
                            default:
                                txtUnitActionHow.Text = ("");
                                edtUnitActionHowKeep.Hint = ("");
                                edtUnitActionHowKeep.Text = item.actionRegValue2.ToString();

                                layMore.Visibility = ViewStates.Gone;
                                break;
                        }
                        break;

                    // This type never shows the hold-time panel. Its values stay as the common
                    // step above left them.
                    case eUnitType.WANGJO_RELAY8:
                        layMore.Visibility = ViewStates.Gone;
                        break;

                    case eUnitType.MOTOR_CONTROL:
                    case eUnitType.MOTOR_MTC485_DC:
                    case eUnitType.MOTOR_MTC485_AC:
                    case eUnitType.MT_5AC:
                    case eUnitType.MT_5DC:
                        // The motor encoding is direction 1 for up, 2 for down and 0 for stop.
                        // Plain moves and stop zero the hold time.
                        eUnitMotorAction motorAction = ExternalMethod.ParseEnum<eUnitMotorAction>(selected.Key);

                        layMore.Visibility = ViewStates.Gone;

                        switch (motorAction)
                        {
                            case eUnitMotorAction.UP:
                                item.actionRegValue1 = 1;
                                item.actionRegValue2 = 0;
                                break;
                            case eUnitMotorAction.DOWN:
                                item.actionRegValue1 = 2;
                                item.actionRegValue2 = 0;
                                break;
                            case eUnitMotorAction.STOP:
                                item.actionRegValue1 = 0;
                                item.actionRegValue2 = 0;
                                break;
                            // Timed motor moves show the panel with a unit label and take the hold
                            // time from the box. The direction still follows the 1/2 encoding, so
                            // DOWN_STOP_M with "3" in the box gives value1 = 2 and value2 = 3.
                            case eUnitMotorAction.UP_STOP:
                            case eUnitMotorAction.DOWN_STOP:
                                layMore.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Text = ("00ms");

                                item.actionRegValue2 = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);

                                if (motorAction == eUnitMotorAction.UP_STOP)
                                {
                                    item.actionRegValue1 = 1;
                                }
                                else
                                {
                                    item.actionRegValue1 = 2;
                                }
                                break;
                            case eUnitMotorAction.UP_STOP_S:
                            case eUnitMotorAction.DOWN_STOP_S:
                                layMore.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Text = ("초");

                                item.actionRegValue2 = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);

                                if (motorAction == eUnitMotorAction.UP_STOP_S)
                                {
                                    item.actionRegValue1 = 1;
                                }
                                else
                                {
                                    item.actionRegValue1 = 2;
                                }
                                break;
                            case eUnitMotorAction.UP_STOP_M:
                            case eUnitMotorAction.DOWN_STOP_M:
                                layMore.Visibility = ViewStates.Visible;
                                txtUnitActionHow.Text = ("분");

                                item.actionRegValue2 = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);
                                item.io_toggle_time = ExternalMethod.ToInt(edtUnitActionHowKeep.Text);

                                if(motorAction == eUnitMotorAction.UP_STOP_M)
                                {
                                    item.actionRegValue1 = 1;
                                }
                                else 
                                {
                                    item.actionRegValue1 = 2;
                                }
                                break;
                            // Unlisted motor actions change nothing beyond the common step.
                            default:
                                break;
                        }
                        break;
                    // The 485 types use the byte fields. The address byte is zeroed, and the value
                    // byte is the code's codeValue, which is the same number binding matches on.
                    // V_485_LEN2 is not listed here and falls to the default branch.
                    case eUnitType.V_485:
                    case eUnitType.V_485_SAVE:
                    case eUnitType.V_485_2:
                    case eUnitType.V_485_SAVE_2:
                        item.actionRegAddr2Byte = 0;
                        item.actionRegValue2Byte = ExternalMethod.ToInt(selected.codeValue);
                        break;
                    // IR takes its value from codeValue2 and never uses a hold time.
                    case eUnitType.IR:
                        item.actionRegValue1 = ExternalMethod.ToInt(selected.codeValue2);
                        item.actionRegValue2 = 0;
                        break;
                    // Every type not listed above, including RELAY and V_485_LEN2, gets the value
                    // byte set to 1.
                    default:
                        item.actionRegValue2Byte = 1;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                LogWrite(ex);
            }
        }

        /// <summary>
        /// The row count always follows the list's current size.
        /// </summary>
        public override int ItemCount => mListUnitData.Count;
    }

    /// <summary>
    /// Holds the child views of one row so that binding and the handlers can reach them without
    /// repeated lookups.
    /// </summary>
    public class AutoAdd2AdapterViewHolder2 : RecyclerView.ViewHolder
    {
        public View mItemView;

        public TextView txtUnitName { get; private set; }

        public CardView cardView { get; private set; }

        public LinearLayout layCardView { get; private set; }

        /// <summary>
        /// This is a field rather than a property because binding passes it by ref to the spinner
        /// setup, and C# cannot pass a property by ref.
        /// </summary>
        public Spinner cboCommand;

        public LinearLayout layMore { get; private set; }

        public LinearLayout layMore2 { get; private set; }
        
        public EditText edtUnitActionHowKeep { get; private set; }
        public TextView txtUnitActionHow { get; private set; }

        public NodeScheduleUnit485 NodeItem { get; set; }


        public AutoAdd2AdapterViewHolder2(View itemView)
            : base(itemView)
        {
            mItemView = itemView;

            Typeface tfMedium = Typeface.Default;
            TypefaceStyle tfMedium2 = TypefaceStyle.Normal;

            // If a lookup throws, the later lookups are skipped and their fields stay null. The
            // failure is only logged, so binding then fails on those nulls and logs again.
            try
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);

                layMore = itemView.FindViewById<LinearLayout>(Resource.Id.layMore);
                layMore2 = itemView.FindViewById<LinearLayout>(Resource.Id.layMore2);

                txtUnitName = itemView.FindViewById<TextView>(Resource.Id.txtUnitName);
                cboCommand = itemView.FindViewById<Spinner>(Resource.Id.cboCommand);

                edtUnitActionHowKeep = itemView.FindViewById<EditText>(Resource.Id.edtUnitActionHowKeep);
                txtUnitActionHow = itemView.FindViewById<TextView>(Resource.Id.txtUnitActionHow);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
