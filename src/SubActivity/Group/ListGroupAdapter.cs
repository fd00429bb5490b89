/*
 * Binds NodeGroup items to group cards for the list screen and handles drag reordering.
 * OnBindViewHolder writes each node's list index into its position field and stores the node in
 * the card's view tags, which the popup menu and checkbox handlers read back. The work mode set by
 * the list screen decides whether each card shows a selection checkbox or a menu icon. OnItemMove
 * moves an item with adjacent swaps, renumbers every node and sets positionChange, which the list
 * screen reads to save the new order. ListGroupViewHolder caches the card's views and forwards
 * taps to the adapter through delegates.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.SubActivity.Gateway;
using System;
using System.Collections.Generic;
using Debugger = System.Diagnostics.Debugger;

namespace PelteLin.SubActivity.Group
{
    public class ListGroupAdapter : RecyclerView.Adapter , IItemTouchHelperAdapter
    {
        /// <summary>
        /// Set by OnItemMove. The list screen clears it after saving the order with
        /// DMLGroup.SetGroupList.
        /// </summary>
        public bool positionChange;
        /// <summary>
        /// Written by the list screen. NONE shows menu icons, and DELETE shows selection
        /// checkboxes.
        /// </summary>
        public Const.eWorkMode eWorkMode;


        /// <summary>
        /// Public because the list screen replaces it after each reload and passes it to
        /// SetGroupList.
        /// </summary>
        public List<NodeGroup> mList;
        private IOnLongClickListener mLongClickListener;
        public event EventHandler<NodeGroup> OnMove;

        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;
        readonly List root;

        public ListGroupAdapter(List<NodeGroup> items, List pRoot)
        {
            mList = items;
            mLongClickListener = pRoot;
            root = pRoot;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View lView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.sub_group_cardview, parent, false);

            // The view holder gets the adapter's click methods as delegates, and the list screen
            // as its long-click target.
            ListGroupViewHolder lListViewHolder = new ListGroupViewHolder(lView, OnClick, OnMenuClick, mLongClickListener);
            return lListViewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                ListGroupViewHolder vh = holder as ListGroupViewHolder;
                NodeGroup lNode = mList[position];
                // The stored index is what the popup menu later sends as the group address, after
                // adding one.
                lNode.position = position;

                // Setting Checked raises CheckedChange, so the Tag is assigned first and the
                // handler writes this value onto the node being bound.
                vh.checkSelected.Tag = lNode;
                vh.checkSelected.Checked = lNode.selected;

                // An ADD placeholder card shows the add icon with empty texts, while a real group
                // shows its name and the menu icon.
                if (lNode.eCardViewState == Const.eCardViewState.ADD)
                {
                    vh.imgActionAdd.Visibility = ViewStates.Visible;
                    vh.imgActionMenu.Visibility = ViewStates.Gone;
                    vh.txtAddr.Text = string.Empty;
                    vh.imgLeft.SetImageResource(Resource.Drawable.ic_60px_local_offer);
                    vh.txtGroupName.Text = "";
                }
                else
                {
                    vh.imgActionAdd.Visibility = ViewStates.Gone;
                    vh.imgActionMenu.Visibility = ViewStates.Visible;
                    vh.imgLeft.SetImageResource(Resource.Drawable.ic_60px_bullet_list);
                    vh.txtGroupName.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));

                    if (BeanFactory.User.Setup == true)
                    {
                        // In setup mode the ID follows the name, so a group named A with ID 3
                        // shows as A(3).
                        vh.txtGroupName.Text = string.Format("{0}({1})", lNode.groupName,lNode.groupID);
                    }
                    else
                    {
                        vh.txtGroupName.Text = lNode.groupName;
                    }
                    vh.txtGroupName.SetTextSize(Android.Util.ComplexUnitType.Dip, 15);
                    vh.txtGroupName.SetTypeface(vh.txtGroupName.Typeface, Android.Graphics.TypefaceStyle.Normal);
                    vh.txtGroupName.Gravity = Android.Views.GravityFlags.Left | Android.Views.GravityFlags.CenterVertical;
                }

                // This runs after the state block and overrides the menu icon. In NONE mode the
                // icon shows even on an ADD card, and in DELETE mode it is hidden on every card.
                switch (this.eWorkMode)
                {
                    case Const.eWorkMode.NONE:
                        vh.checkSelected.Visibility = ViewStates.Gone;
                        vh.imgActionMenu.Visibility = ViewStates.Visible;
                        break;
                    case Const.eWorkMode.DELETE:
                        vh.checkSelected.Visibility = ViewStates.Visible;
                        vh.imgActionMenu.Visibility = ViewStates.Gone;
                        break;
                }


                // Tags are set on every bind because holders are reused, so each one must point at
                // the node now shown.
                vh.imgActionMenu.Tag = lNode;
                vh.cardView.Tag = lNode;
                vh.checkSelected.Tag = lNode;
                vh.NodeItem = lNode;

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        void OnClick(int position)
        {
            // The handler receives the tapped NodeGroup as the sender and its index as the
            // argument.
            if (ItemClick != null)
                ItemClick(mList[position], position);
        }

        void OnMenuClick(object sender, int position)
        {
            if (ItemMenuClick != null)
                ItemMenuClick(sender, position);
        }




        public override int ItemCount
        {
            get
            {
                // A null list counts as zero items.
                if (mList != null)
                {
                    return mList.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public NodeGroup GetItem(int pPosition)
        {
            return mList[pPosition];
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                // A drag that starts or ends on an ADD placeholder is refused, so placeholders
                // never move.
                if (mList[fromPosition].eCardViewState == Const.eCardViewState.ADD)
                {
                    return false;
                }
                if (mList[toPosition].eCardViewState == Const.eCardViewState.ADD)
                {
                    return false;
                }

                if (OnMove != null)
                {
                    NodeGroup lNodeGroup = mList[fromPosition];

                    this.OnMove(this, lNodeGroup);
                }
                // Adjacent swaps shift the items between the two ends. For example, moving 1 to 3
                // swaps (1,2) and then (2,3), so the dragged item lands at 3 and the items that
                // were at 2 and 3 move to 1 and 2.
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                    {
                        ExternalMethod.Swap(mList, i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                    {
                        ExternalMethod.Swap<NodeGroup>(mList, i, i - 1);
                    }
                }

                // Every node gets its new index, because each item between the two ends moved.
                for (int i = 0; i < mList.Count; i++)
                {
                    mList[i].position = i;
                }

                // The order is only marked as changed here. Saving it to DMLGroup happens later on
                // the list screen.
                this.positionChange = true;
                NotifyItemMoved(fromPosition, toPosition);
                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // An exception is logged and the move is reported as refused.
            return false;
        }

        // 제거 기능 (현 프로젝트에서 사용 X)
        public void OnItemDismiss(int position)
        {
        }
    }

    public class ListGroupViewHolder : RecyclerView.ViewHolder
    {
        public View view;

        public NodeGroup NodeItem { get; set; }

        public CardView cardView { get; private set; }
        public TextView txtAddr { get; private set; }
        public TextView txtGroupName { get; private set; }
        public ImageView imgLeft { get; private set; }

        public RecyclerView recyclerViewSub { get; private set; }

        public ImageView imgActionAdd { get; private set; }

        public ImageView imgActionMenu { get; private set; }

        public CheckBox checkSelected {get; set;}
        /// <summary>
        /// Holds the card's views and wires their events. The adapter passes in its click methods
        /// and the list screen's long-click handler.
        /// </summary>
        public ListGroupViewHolder(View itemView, Action<int> listener, Action<object, int> listenerMenu, IOnLongClickListener longClicklistener)
            : base(itemView)
        {
            try
            {
                // Locate and cache view references:
                this.view = itemView;
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                txtAddr = itemView.FindViewById<TextView>(Resource.Id.txtView_addr);
                txtGroupName = itemView.FindViewById<TextView>(Resource.Id.txtView_name);
                imgLeft = view.FindViewById<ImageView>(Resource.Id.imgView_left);
                this.imgActionAdd = this.view.FindViewById<ImageView>(Resource.Id.imgAction_add);
                this.imgActionMenu = this.view.FindViewById<ImageView>(Resource.Id.imgAction_menu);
                // The position is read when the tap happens, so it matches the holder's current
                // place in the list even after it is reused.
                imgActionMenu.Click += (object sender, EventArgs e) => listenerMenu((imgActionMenu), base.Position);
                checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.checkBox_selected);
                checkSelected.CheckedChange += CheckSelected_CheckedChange;

                // Detect user clicks on the item view and report which item
                // was clicked (by position) to the listener:
                itemView.Click += (object sender, EventArgs e) => listener(base.Position);
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Copies the checked state onto the node in the checkbox Tag. That flag is what
        /// OnBindViewHolder restores when the card is bound again.
        /// </summary>
        private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CheckBox lCheckBox = ((CheckBox)sender);

            NodeGroup lNode = (NodeGroup)lCheckBox.Tag;
            lNode.selected = e.IsChecked;
        }
    }
}
