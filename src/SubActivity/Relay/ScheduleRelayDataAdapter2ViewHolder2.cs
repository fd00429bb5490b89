/*
 * Holds the views of one list row and makes its three toggle buttons act as a single choice
 * between not used, on and off for a NodeScheduleRelay. Each handler reads the node from the
 * sender's Tag, updates PowerMode and ScheduleRelayUseFlag, unchecks the other two toggles and
 * bolds the chosen one. Unchecking a sibling fires that sibling's own handler, which then reads
 * the node as already changed. The constructor finds the views and wires the handlers, so the Tags
 * must be set before a user tap can change the node.
 */
using System;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.SubActivity.Relay
{
    public class ScheduleRelayDataAdapter2ViewHolder2 : RecyclerView.ViewHolder
    {
        public TextView txtCtrlName { get; private set; }
        public TextView txtUnitName { get; private set; }
        public Switch swUseFlag { get; private set; }
        public CheckBox chkPowerMode { get; private set; }
        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }

        /// <summary>
        /// Only one of these three is meant to be checked, and it matches the node's state: not
        /// used (UseFlag false), on (PowerMode and UseFlag true) or off (PowerMode false, UseFlag
        /// true).
        /// </summary>
        public ToggleButton toggleNotUse { get; private set; }
        public ToggleButton toggleOn { get; private set; }
        public ToggleButton toggleOff { get; private set; }

        public NodeScheduleRelay NodeItem { get; set; }

        private void ToggleNotUse_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Typeface tf0 = Typeface.Default;
            TypefaceStyle ts0 = Android.Graphics.TypefaceStyle.Normal;
            ToggleButton tg = (ToggleButton)sender;
            if ((sender is ToggleButton) == false) return;
            // A toggle with no Tag has no node to change, so the tap only flips the button.
            if (tg.Tag == null) return;
            var a = (NodeScheduleRelay)tg.Tag;
            // Unchecking the toggle that is already the active choice is reverted, so the user
            // cannot leave all three toggles unchecked.
            if (e.IsChecked == false && a.ScheduleRelayUseFlag == false)
            {
                tg.Checked = true;
                return;
            }
            // This branch is reached when a sibling handler unchecks this toggle; it only restores
            // the normal font.
            if (e.IsChecked == false) { tg.SetTypeface(tf0, ts0); return; }
            // The node is updated before the siblings are unchecked, so their handlers' revert
            // guards see the new state and let them go off instead of checking them again.
            a.PowerMode = false;
            a.ScheduleRelayUseFlag = false;
            toggleOn.Checked = false;
            toggleOff.Checked = false;
            toggleOn.SetTypeface(tf0, ts0);
            toggleOff.SetTypeface(tf0, ts0);
            tg.SetTypeface(txtUnitName.Typeface, TypefaceStyle.Bold);
        }
        private void ToggleOff_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Typeface tf0 = Typeface.Default;
            TypefaceStyle ts0 = Android.Graphics.TypefaceStyle.Normal;
            ToggleButton tg = (ToggleButton)sender;
            if ((sender is ToggleButton) == false) return;
            if (tg.Tag == null) return;
            var a = (NodeScheduleRelay)tg.Tag;
            // Off is the current choice, so the toggle is kept checked. This guard does not test
            // e.IsChecked, so it also catches a tap on an off toggle that is already the active
            // choice.
            if (toggleNotUse.Checked == false && a.PowerMode == false && a.ScheduleRelayUseFlag == true)
            {
                tg.Checked = true;
                return;
            }
            if (e.IsChecked == false) { tg.SetTypeface(tf0, ts0); return; }
            // Example: the row is off and the user taps On. The On handler's guard fails because
            // PowerMode is false. It sets PowerMode to true and then unchecks Off. Off's guard now
            // fails on PowerMode, so Off only returns to the normal font.
            a.PowerMode = false;
            a.ScheduleRelayUseFlag = true;
            toggleOn.Checked = false;
            toggleNotUse.Checked = false;
            toggleOn.SetTypeface(txtUnitName.Typeface, TypefaceStyle.Normal);
            toggleOn.SetTypeface(tf0, ts0);
            toggleNotUse.SetTypeface(txtUnitName.Typeface, TypefaceStyle.Normal);
            toggleNotUse.SetTypeface(tf0, ts0);
            tg.SetTypeface(txtUnitName.Typeface, TypefaceStyle.Bold);
        }
        private void ToggleOn_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Typeface tf0 = Typeface.Default;
            TypefaceStyle ts0 = Android.Graphics.TypefaceStyle.Normal;
            ToggleButton tg = (ToggleButton)sender;
            if ((sender is ToggleButton) == false) return;
            if (tg.Tag == null) return;
            var a = (NodeScheduleRelay)tg.Tag;
            // When the node is already on, the toggle stays checked, and this happens whether the
            // event is a check or an uncheck.
            if (a.PowerMode == true && a.ScheduleRelayUseFlag == true)
            {
                tg.Checked = true;
                return;
            }
            if (e.IsChecked == false) { tg.SetTypeface(tf0, ts0); return; }
            a.PowerMode = true;
            a.ScheduleRelayUseFlag = true;
            toggleOff.Checked = false;
            toggleNotUse.Checked = false;
            toggleOff.SetTypeface(tf0, ts0);
            toggleNotUse.SetTypeface(txtUnitName.Typeface, TypefaceStyle.Italic);
            toggleNotUse.SetTypeface(tf0, ts0);
            tg.SetTypeface(txtUnitName.Typeface, TypefaceStyle.Bold);
        }

        public ScheduleRelayDataAdapter2ViewHolder2(View itemView) : base(itemView)
        {
            Typeface tf0 = Typeface.Default;
            TypefaceStyle ts0 = Android.Graphics.TypefaceStyle.Normal;
            // A failure here is only logged, so any view not yet found stays null and its toggles
            // stay unwired.
            try
            {
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                txtCtrlName = itemView.FindViewById<TextView>(Resource.Id.txtCtrlName);
                txtUnitName = itemView.FindViewById<TextView>(Resource.Id.txtUnitName);
                // Each toggle starts in the default normal font, and the handlers later make the
                // chosen toggle bold.
                toggleNotUse = itemView.FindViewById<ToggleButton>(Resource.Id.toggleNotUse); toggleNotUse.SetTypeface(tf0, ts0);
                toggleOn = itemView.FindViewById<ToggleButton>(Resource.Id.toggleOn); toggleOn.SetTypeface(tf0, ts0);
                toggleOff = itemView.FindViewById<ToggleButton>(Resource.Id.toggleOff); toggleOff.SetTypeface(tf0, ts0);
                toggleNotUse.CheckedChange += ToggleNotUse_CheckedChange;
                toggleOn.CheckedChange += ToggleOn_CheckedChange;
                toggleOff.CheckedChange += ToggleOff_CheckedChange;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

    }
}
