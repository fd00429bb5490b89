/*
 * Logs the action of every touch on a row view without acting on it.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;

namespace PelteLin.Simple
{
    public class TouchListenerHelper : Java.Lang.Object, View.IOnTouchListener
    {
        private RecyclerView.ViewHolder mItemHolder;
        private IOnStartDragListener mDragStartListener;

        public TouchListenerHelper(RecyclerView.ViewHolder holder, IOnStartDragListener mDragStartListener)
        {
            mItemHolder = holder;
            this.mDragStartListener = mDragStartListener;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            System.Console.WriteLine((e.Action).ToString());

            // Returning false leaves the event unconsumed, so the view's own click and long-click
            // handling still run.
            return false;
        }
    }
}
