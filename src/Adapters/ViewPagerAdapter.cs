using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using System.Collections.Generic;

namespace PelteLin.Adapters
{
    /// <summary>
    /// Adaoter cua page mo ta
    /// </summary>
    public class DataPage
    {
        /// <summary>
        /// bang mau =  Mu mau high contrast
        /// </summary>
        int color;
        Java.Lang.String title;

        /// <summary>
        /// Khoi tao datapages
        /// </summary>
        /// <param name="color"></param>
        /// <param name="title"></param>
        public DataPage(int color, Java.Lang.String title)
        {
            this.color = color;
            this.title = title;
        }

        public int getColor()
        {
            return color;
        }

        public void setColor(int color)
        {
            this.color = color;
        }

        public Java.Lang.String getTitle()
        {
            return title;
        }

        public void setTitle(Java.Lang.String title)
        {
            this.title = title;
        }
    } // End of class DataPage

    /// <summary>
    /// Viet adapter cho ViewPager de nhom cac page
    /// </summary>
    public class ViewPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// fragments and titles are parallel lists, and index i in one must match index i in the
        /// other.
        /// </summary>
        private List<Fragment> fragments;
        private List<string> titles;
        private List<int> images;

        #region Construct
        public ViewPagerAdapter(FragmentManager fm) : base(fm)
        {
            fragments = new List<Fragment>();
            titles = new List<string>();
            images = new List<int>();
        }
        #endregion

        /// <summary>
        /// Tra ve so luong fragment cua adapter
        /// </summary>
        public override int Count => fragments.Count;

        /// <summary>
        /// remove fragmnet from  adapter
        /// </summary>
        /// <param name="fragment"></param>
        /// <param name="title"></param>
        public void RemoveFragment(Fragment fragment, string title)
        {
            // Both lists remove the first match they find, so with duplicate titles the entries
            // can fall out of step.
            fragments.Remove(fragment);
            titles.Remove(title);
        }


        /// <summary>
        /// Clear Adapter
        /// </summary>
        public void Clear()
        {
            // Both lists are cleared together so positions stay aligned.
            fragments.Clear();
            titles.Clear();
        }


        /// <summary>
        /// Thêm một fragment vào adapter
        /// </summary>
        /// <param name="fragment"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public Fragment AddFragment(Fragment fragment, string title)
        {
            fragments.Add(fragment);
            titles.Add(title);
            return fragment;
        }

        /// <summary>
        /// Lấy tiêu đề của Fragment dựa vào vị trí (chuyển string=> ICharSequence)
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // An index outside titles throws ArgumentOutOfRangeException, so every fragment needs
            // a title.
            return new Java.Lang.String(titles[position]);
        }

        /// <summary>
        /// FragmentPagerAdapter may keep and reuse fragments it has already made, so replacing an
        /// entry in the list may not change the page already shown.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }
    } // End of ViewPagerAdapter
}
