/*
 * ViewPager2 pages come from a list of ready-made fragments filled through AddFragment, and
 * ItemCount and CreateFragment both read that list by position. The three constructors differ only
 * in the host the FragmentStateAdapter base attaches to.
 */
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.ViewPager2.Adapter;
using System.Collections.Generic;

namespace PelteLin.Adapters
{
    /// <summary>
    /// Adapter cho ViewPager2, dùng cho view cha.
    /// </summary>
    public class ViewPager2Adapter : FragmentStateAdapter
    {
        private List<Fragment> fragments;
        private List<string> titles;
        private List<int> images;

        #region Construct
        public ViewPager2Adapter(Fragment fragment) : base(fragment)
        {
            fragments = new List<Fragment>();
            titles = new List<string>();
            images = new List<int>();
        }

        public ViewPager2Adapter(FragmentActivity fragmentActivity) : base(fragmentActivity)
        {
            fragments = new List<Fragment>();
            titles = new List<string>();
            images = new List<int>();
        }

        public ViewPager2Adapter(FragmentManager fragmentManager, Lifecycle lifecycle) : base(fragmentManager, lifecycle)
        {
            fragments = new List<Fragment>();
            titles = new List<string>();
            images = new List<int>();
        }
        #endregion

        /// <summary>
        /// The page count follows the list, so after AddFragment or Clear the adapter must be
        /// notified of the change.
        /// </summary>
        public override int ItemCount => fragments.Count;

        /// <summary>
        /// Clear Adapter
        /// </summary>
        public void Clear()
        {
            // Only fragments are emptied here; titles keeps its earlier entries.
            fragments.Clear();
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
        /// The stored instance at p0 is returned, not a new one. A p0 at or beyond ItemCount throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override Fragment CreateFragment(int p0)
        {
            return fragments[p0];
        }

        public Fragment GetItem(int position)
        {
            return fragments[position];
        }
    } // ENd of class ViewPager2Adapter
} // End of PelteLin.Adapters
