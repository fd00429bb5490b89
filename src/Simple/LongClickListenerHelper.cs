/*
 * Passes an Android long-click on a row view to IOnLongClickListener, handing over the captured
 * ViewHolder.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;

namespace PelteLin.Simple
{
    public class LongClickListenerHelper : Java.Lang.Object, View.IOnLongClickListener
    {
        private RecyclerView.ViewHolder mItemHolder;
        private IOnLongClickListener mLongClickListener;

        public LongClickListenerHelper(RecyclerView.ViewHolder holder, IOnLongClickListener mLongClickListener)
        {
            mItemHolder = holder;
            this.mLongClickListener = mLongClickListener;
        }

        public bool OnLongClick(View v)
        {
            if (mLongClickListener != null)
            {
                System.Console.WriteLine("OnLongClick");
                mLongClickListener.OnLongClick(mItemHolder);
            }
            // Returning true consumes the long press even when there is no listener, so Android
            // does not fire a normal click after it.
            return true;
        }
    }
}
