/*
 * Forwards an Android view click to an IOnClickListener, passing the RecyclerView.ViewHolder
 * captured at construction instead of the clicked View, so the receiver knows which row was
 * tapped.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace PelteLin.Simple
{
    public class ClickListenerHelper : Java.Lang.Object, View.IOnClickListener
    {
        private RecyclerView.ViewHolder mItemHolder;
        private IOnClickListener mClickListener;

        public ClickListenerHelper(RecyclerView.ViewHolder holder, IOnClickListener mClickListener)
        {
            mItemHolder = holder;
            this.mClickListener = mClickListener;
        }

        public void OnClick(View v)
        {
            // With a null listener the click does nothing.
            if (mClickListener != null)
            {
                mClickListener.OnClick(mItemHolder);
            }
        }
    }
}
