/*
 * A ProgressDialog that raises OnMyBackPressed after the base back handling has run, so callers
 * can react when it is dismissed with the back key.
 */
using Android.App;
using Android.Content;
using Android.OS;
using PelteLin.Common;
using System;

namespace PelteLin.Control
{
    public class dProgressDialog : ProgressDialog
    {
        public event EventHandler OnMyBackPressed;
        public dProgressDialog(Context context) : base(context)
        {
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();

            if (OnMyBackPressed != null)
                OnMyBackPressed(this, EventArgs.Empty);
        }
    }
}
