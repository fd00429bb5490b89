/*
 * Behaves the same as dViewPager. It is a ViewPager whose touch and intercept handlers defer to
 * the base only while swipeEnabled is true, and otherwise return false. Exceptions are logged
 * through FuncLog, and the event is then reported as unhandled.
 */
using Android.Content;
using Android.OS;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using PelteLin.Common;
using Xamarin.Essentials;

namespace PelteLin.Control
{
    public class dViewPager2 : ViewPager
    {
        private bool swipeEnabled = true;

        public dViewPager2(Context context, IAttributeSet attrs) : base(context, attrs) { swipeEnabled = true; }

        public override bool OnTouchEvent(MotionEvent e)
        {
            try
            {
                if (this.swipeEnabled)
                    return base.OnTouchEvent(e);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {

            try
            {
                if (this.swipeEnabled)
                    return base.OnInterceptTouchEvent(ev);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// swipeEnabled is read on every touch, so calling these mid-gesture affects the following
        /// events of that gesture.
        /// </summary>
        public void setPagingEnabled() { swipeEnabled = true; }
        public void setPagingDisabled() { swipeEnabled = false; }
    }
}
