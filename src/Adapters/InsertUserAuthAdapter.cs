/*
 * Binds a list of NodeUserAuth entries to an Android expandable list: each entry becomes a group
 * row showing a nickname, a formatted phone and a key label, and each item in its lstNodeStoreAuth
 * becomes a child row with a store name and two check boxes. The list is held by reference and
 * edited in place, so toggling a child check box writes the new state straight back into the
 * matching NodeUserAuthStore. The caller therefore reads its results from the same list it passed
 * in. Child check boxes carry their group and child positions in Tag, and the change handlers use
 * that Tag to find the model entry.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using PelteLin.Models;
using Java.Lang;

namespace PelteLin.Adapters
{
    public class InsertUserAuthAdapter : BaseExpandableListAdapter
    {
        private Activity mActivity;
        /// <summary>
        /// Group positions index this list directly, and child positions index each entry's
        /// lstNodeStoreAuth.
        /// </summary>
        private List<NodeUserAuth> mListNodeUserAuth;

        /// <summary>
        /// The one raiser in this class passes a row read from a view Tag and a fixed column of 3.
        /// </summary>
        public delegate void GroupClick(int pRow, int pCol);
        public event GroupClick OnGroupClick;

        public InsertUserAuthAdapter(Activity newContext, List<NodeUserAuth> newList)
        {
            mActivity = newContext;
            mListNodeUserAuth = newList;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            NodeUserAuth groupViewModel = mListNodeUserAuth[groupPosition];
            View view = convertView;
            if (convertView == null)
            {
                view = mActivity.LayoutInflater.Inflate(Resource.Layout.listview_insertuserauth_group, null);
            }

            ImageView ImgRight = (ImageView)view.FindViewById(Resource.Id.InsertUserAuthGrouppImageView);
            TextView txtKey = view.FindViewById<TextView>(Resource.Id.InsertUserAuthGroupTextViewKey);
            TextView txtNickName = view.FindViewById<TextView>(Resource.Id.InsertUserAuthGroupTextViewNickName);
            TextView edtPhone = view.FindViewById<TextView>(Resource.Id.InsertUserAuthGroupTextViewPhone);

            txtNickName.Text = groupViewModel.NickName;

            // Phones of 11 or more characters are split 3-4-rest, so 12345678901 shows as
            // 123-4567-8901 and a 12-character value puts five characters in the last part.
            // Shorter values are shown unchanged, and phone must be non-null here.
            if( groupViewModel.phone.Length >= 11)
            {
                edtPhone.Text = string.Format("{0}-{1}-{2}", groupViewModel.phone.Substring(0, 3), groupViewModel.phone.Substring(3, 4), groupViewModel.phone.Substring(7));
            }
            else
            {
                edtPhone.Text = groupViewModel.phone;
            }
            // The phone field starts disabled, and only the "A" key below enables it. Every branch
            // sets Enabled explicitly because a recycled view may still carry the previous row's
            // state.
            edtPhone.Enabled = false;

            // Key chooses the row form: "Y" gets the fixed label and hides the image, "A" shows
            // "+" with the image visible, and any other value gets an empty label.
            if( groupViewModel.Key == "Y")
            {    
                txtKey.Text = "대표";
                ImgRight.Visibility = ViewStates.Gone;
                edtPhone.Enabled = false;
            }
            else
            {
                ImgRight.Visibility = ViewStates.Visible;
                if (groupViewModel.Key == "A")
                {
                    txtKey.Text = "+";
                    edtPhone.Enabled = true;
                }
                else
                {
                    txtKey.Text = "";
                    edtPhone.Enabled = false;
                }
            }

            // The icon follows expansion state, showing the remove icon when open and the add icon
            // when closed. It is set even when the image is hidden, so a recycled view is correct
            // if the image is shown later.
            int imgResourceID = 0;
            if (isExpanded)
            {
                imgResourceID = Resource.Drawable.ic_remove_black_24dp;
            }
            else
            {
                imgResourceID = Resource.Drawable.ic_add_black_24dp;
            }

            ImgRight.SetImageResource(imgResourceID);


            return view;
        }

        /// <summary>
        /// Reads the row from the sender's Tag and raises OnGroupClick with column 3. Does nothing
        /// when there is no subscriber.
        /// </summary>
        void ImgView_Click(object sender, EventArgs e)
        {
            if (this.OnGroupClick != null)
            {
                ImageView textView = (ImageView)sender;
                int row = (int)textView.Tag;
                this.OnGroupClick(row, 3);
            }
        }

        void EdtNick_Click(object sender, EventArgs e)
        {
            System.Console.WriteLine("Nick");
        }

        public override int GroupCount => mListNodeUserAuth.Count;

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (convertView == null)
            {
                view = mActivity.LayoutInflater.Inflate(Resource.Layout.listview_inserteduserauth_child, null);
            }

            string storeID = "";
            string storeName = "";
            bool storeAuthView = false;
            bool storeAuthManager = false;
            GetChildViewHelper(groupPosition, childPosition, out storeID, out storeName, out storeAuthView, out storeAuthManager);

            TextView txtStoreName = view.FindViewById<TextView>(Resource.Id.InsertUserAuthChildTextViewStoreName);
            CheckBox cbView = view.FindViewById<CheckBox>(Resource.Id.InsertUserAuthchildCheckBoxView);
            CheckBox cbManager = view.FindViewById<CheckBox>(Resource.Id.InsertUserAuthchildCheckBoxManager);
            // Tags are set before Checked is assigned below. If assigning Checked raises
            // CheckedChange, the handler then resolves this row's model entry and writes back the
            // same value it just received.
            cbView.Tag = new int[] { groupPosition, childPosition};
            cbManager.Tag = new int[] { groupPosition, childPosition };
            // A reused convertView already has the handlers; removing them first keeps one of each.
            cbView.CheckedChange -= SwStoreAuthView_CheckedChange;
            cbView.CheckedChange += SwStoreAuthView_CheckedChange;
            cbManager.CheckedChange -= SwStoreAuthManager_CheckedChange;
            cbManager.CheckedChange += SwStoreAuthManager_CheckedChange;
            txtStoreName.Text = storeName;
            cbView.Checked = storeAuthView;
            // Grey text for unchecked, black for checked. The handlers below repeat this so the
            // color follows user toggles.
            if( !cbView.Checked)
            {
                cbView.SetTextColor(Android.Graphics.Color.ParseColor("#999999"));
            }
            else
            {
                cbView.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            }

            cbManager.Checked = storeAuthManager;
            if (!cbManager.Checked)
            {
                cbManager.SetTextColor(Android.Graphics.Color.ParseColor("#999999"));
            }
            else
            {
                cbManager.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            }


            return view;
        }


        /// <summary>
        /// Shared by every manager check box. The sender's Tag must hold {group, child}, so the box
        /// must have been bound by GetChildView first.
        /// </summary>
        void SwStoreAuthManager_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CheckBox cbNew = (CheckBox)sender;
            int[] intPosition = (int[]) cbNew.Tag;

            if (!cbNew.Checked)
            {
                cbNew.SetTextColor(Android.Graphics.Color.ParseColor("#999999"));
            }
            else
            {
                cbNew.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            }

            mListNodeUserAuth[intPosition[0]].lstNodeStoreAuth[intPosition[1]].storeAuthManager = cbNew.Checked;
        }


        /// <summary>
        /// Mirrors the manager handler but updates storeAuthView instead of storeAuthManager.
        /// </summary>
        void SwStoreAuthView_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CheckBox cbNew = (CheckBox)sender;
            int[] intPosition = (int[])cbNew.Tag;

            if (!cbNew.Checked)
            {
                cbNew.SetTextColor(Android.Graphics.Color.ParseColor("#999999"));
            }
            else
            {
                cbNew.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            }

            mListNodeUserAuth[intPosition[0]].lstNodeStoreAuth[intPosition[1]].storeAuthView = cbNew.Checked;
        }

        /// <summary>
        /// Looks up mListNodeUserAuth[group].lstNodeStoreAuth[child]. Out-of-range positions throw
        /// here, unlike in GetChildrenCount, which catches them.
        /// </summary>
        private void GetChildViewHelper(int groupPosition, int childPosition, out string storeID, out string storeName, out bool storeAuthView, out bool storeAuthManager)
        {
            NodeUserAuth _groupViewModel = mListNodeUserAuth[groupPosition];
            NodeUserAuthStore _childViewModel = _groupViewModel.lstNodeStoreAuth[childPosition];
            storeID = _childViewModel.store_id;
            storeName = _childViewModel.store_name;
            storeAuthView = _childViewModel.storeAuthView;
            storeAuthManager = _childViewModel.storeAuthManager;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Any exception, such as a null lstNodeStoreAuth or a bad group index, yields zero
            // children, so the group is shown without child rows.
            try
            {
                return mListNodeUserAuth[groupPosition].lstNodeStoreAuth.Count;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return mListNodeUserAuth[groupPosition].lstNodeStoreAuth[childPosition];
        }

        /// <summary>
        /// Ids are plain positions, so child ids repeat across groups and a group id is its index
        /// in the list.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return mListNodeUserAuth[groupPosition];
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// Every child is selectable, so taps on a child row reach the list's child-click handling.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }
    }
}
