/*
 * Binds a list of NodeCCTV items to RecyclerView card rows and lets the user pick, number and
 * drag-reorder them. OnCreateViewHolder builds each ListCCTVManagerViewHolder and loads the CCTV
 * type codes. OnBindViewHolder then fills a row from the item and shows or hides its checkbox,
 * order number and action icons by the adapter's eWorkMode. Checking a box in RADIO mode gives the
 * item the next selection number and renumbers every selected item to 1..n. OnItemMove, called
 * through IItemTouchHelperAdapter, reorders the shared list, rewrites each item's position and
 * sets positionChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelteLin.Models;
using PelteLin.REST;
using static PelteLin.Const;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using PelteLin.Common;
using Java.Lang;
using PelteLin.Simple;

namespace PelteLin.Adapters
{
    public class ListCCTVManagerAdaper : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        /// <summary>
        /// Set to true by every successful OnItemMove; nothing in this adapter sets it back to
        /// false.
        /// </summary>
        public bool positionChange = false;
        /// <summary>
        /// Read only while a row is bound, so a new mode reaches only the rows bound after the
        /// change.
        /// </summary>
        public eWorkMode eWorkMode;
        /// <summary>
        /// The caller's own list object is kept, not a copy, so reorders and selection numbers
        /// written here are seen by whoever passed it in.
        /// </summary>
        public List<NodeCCTV> mListCCTV;
        /// <summary>
        /// Code table used to turn an item's cctvType key into a readable description; it is filled
        /// in OnCreateViewHolder, so it is null until the first holder is created.
        /// </summary>
        public List<NodeCode> mListCCTVType;


        private IOnClickListener mClickListener;
        private IOnLongClickListener mLongClickListener;
        CheckBox mLastCheckBox;
        /// <summary>
        /// Raised with the dragged item before the list is reordered, so a handler still sees the
        /// item at its old index.
        /// </summary>
        public event EventHandler<NodeCCTV> OnMove;
        public event EventHandler<int> OnViewHolderBind;
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="items"></param>
        /// <param name="onClickListener"></param>
        /// <param name="onLongClickListener"></param>
        public ListCCTVManagerAdaper(List<NodeCCTV> items, IOnClickListener onClickListener, IOnLongClickListener onLongClickListener)
        {
            try
            {
                // Only reference assignments are made here, so the list is not read or checked; a
                // null list is accepted and ItemCount then reports 0.
                mListCCTV = items;
                mClickListener = onClickListener;
                mLongClickListener = onLongClickListener;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// list create=ing
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="viewType"></param>
        /// <returns></returns>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                // Passing false for attachToRoot lets the RecyclerView attach the row itself;
                // attaching it here as well would add the view to the parent twice.
                View layoutView = LayoutInflater.From(parent.Context).
                    Inflate(Resource.Layout.list_cctv_manger, parent, false);

                // The two lambdas take the adapter position the holder reads at click time and
                // pass it to OnClick or OnMenuClick.
                ListCCTVManagerViewHolder holder = new(layoutView, mClickListener, mLongClickListener
                    , (int position) => OnClick(position)
                    , (int position) => OnMenuClick(position));

                // The code table is fetched again for every holder created, and each fetch
                // replaces the earlier list.
                mListCCTVType = DMLInfo.CodeDictionary(eCodeType.CCTV_TYPE);
                // Creating holders leaves the reorder flag alone, so positionChange keeps reporting
                // drags until the owner clears it.
                return holder;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Reached only after an exception has been logged, so the RecyclerView gets null in
            // place of a holder.
            return null;
        }
        /// <summary>
        /// list binding
        /// </summary>
        /// <param name="holder"></param>
        /// <param name="position"></param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var viewHolder = holder as ListCCTVManagerViewHolder;
                var item = mListCCTV[position];
                // NodeItem must be set before Checked is changed below, because the holder's own
                // CheckedChange handler writes selected into NodeItem and would otherwise update
                // the previous item of a recycled row.
                viewHolder.NodeItem = item;
                // The stored position is what the renumbering loop later passes to
                // NotifyItemChanged, so it has to match the row index.
                item.position = position;
                item.view = viewHolder.imgActionMenu;
                // The checkbox carries its holder so that the shared adapter handler can find the
                // row and item from the sender alone.
                viewHolder.checkSelected.Tag = viewHolder;
                // Detaching first keeps a recycled holder from collecting one extra subscription
                // per bind, and it stops the Checked assignments below from starting a renumber.
                viewHolder.checkSelected.CheckedChange -= CheckSelected_CheckedChange;
                // A positive cctvSEQ marks the item as selected and is shown as its order number,
                // for example 2 shows "2"; 0 or less means not selected.
                if (item.cctvSEQ > 0)
                {
                    viewHolder.checkSelected.Checked = true;
                    viewHolder.txtOrder.Text = item.cctvSEQ.ToString();
                    viewHolder.txtOrder.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.checkSelected.Checked = false;
                    viewHolder.txtOrder.Visibility = ViewStates.Gone;
                }
                // Sets which controls the row shows for the current mode; NONE changes only the
                // menu and delete icons and does not touch the checkbox visibility.
                switch (eWorkMode)
                {
                    case eWorkMode.NONE:
                        viewHolder.imgActionMenu.Visibility = ViewStates.Gone;
                        viewHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        break;
                    case eWorkMode.ACTION:
                        viewHolder.imgActionMenu.Visibility = ViewStates.Gone;
                        viewHolder.checkSelected.Visibility = ViewStates.Gone;
                        viewHolder.imgActionDelete.Visibility = ViewStates.Gone;

                        break;
                    case eWorkMode.DELETE:
                        viewHolder.imgActionMenu.Visibility = ViewStates.Visible;
                        viewHolder.imgActionMenu.SetImageResource(Resource.Drawable.baseline_delete_24);
                        viewHolder.checkSelected.Visibility = ViewStates.Gone;
                        viewHolder.imgActionDelete.Visibility = ViewStates.Visible;
                        break;
                    case eWorkMode.EDIT:
                        viewHolder.imgActionMenu.Visibility = ViewStates.Gone;
                        viewHolder.imgActionMenu.SetImageResource(Resource.Drawable.baseline_check_circle_outline_24);
                        viewHolder.checkSelected.Visibility = ViewStates.Visible;
                        viewHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        break;
                    case eWorkMode.RADIO:
                        viewHolder.imgActionMenu.Visibility = ViewStates.Gone;
                        viewHolder.imgActionMenu.SetImageResource(Resource.Drawable.baseline_check_circle_outline_24);
                        viewHolder.checkSelected.Visibility = ViewStates.Visible;
                        viewHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        // Only RADIO mode re-attaches the adapter handler, and it does so after
                        // Checked is already set, so only a tap by the user renumbers the
                        // selection.
                        viewHolder.checkSelected.CheckedChange += CheckSelected_CheckedChange;
                        break;
                    case eWorkMode.MORE:
                        viewHolder.imgActionMenu.Visibility = ViewStates.Visible;
                        viewHolder.checkSelected.Visibility = ViewStates.Gone;
                        viewHolder.imgActionDelete.Visibility = ViewStates.Gone;
                        break;

                }

                // The ADD card is checked after the mode switch, so it hides the menu, checkbox,
                // delete icon and both sub-layouts in every mode and shows only the add icon.
                if (item.eCardViewState == eCardViewState.ADD)
                {
                    viewHolder.imgActionAdd.Visibility = ViewStates.Visible;
                    viewHolder.imgActionMenu.Visibility = ViewStates.Gone;
                    viewHolder.checkSelected.Visibility = ViewStates.Gone;
                    viewHolder.imgActionDelete.Visibility = ViewStates.Gone;
                    viewHolder.layCardViewSub1.Visibility = ViewStates.Gone;
                    viewHolder.layCardViewSub2.Visibility = ViewStates.Gone;
                }
                else
                {

                    viewHolder.imgActionAdd.Visibility = ViewStates.Gone;
                    viewHolder.layCardViewSub1.Visibility = ViewStates.Visible;
                    viewHolder.layCardViewSub2.Visibility = ViewStates.Visible;

                    viewHolder.txtCCTVName.SetTextColor(Color.ParseColor("#000000"));
                    viewHolder.txtCCTVName.Text = item.cctvName;
                    viewHolder.txtCCTVName.SetTextSize(ComplexUnitType.Sp, 15);
                    viewHolder.txtCCTVName.SetTypeface(viewHolder.txtCCTVName.Typeface, Android.Graphics.TypefaceStyle.Bold);
                    viewHolder.txtCCTVName.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;

                    // Finds the first code whose Key equals the item's cctvType; if mListCCTVType
                    // is still null this throws, and the exception is logged by the catch below.
                    NodeCode code = mListCCTVType.Find(n => n.Key == item.cctvType);

                    if (code != null)
                    {
                        viewHolder.txtCCTVType.Text = code.Description;
                    }
                    else
                    {
                        // With no matching code, the raw cctvType key is shown as it is.
                        viewHolder.txtCCTVType.Text = item.cctvType;
                    }

                    viewHolder.txtCCTVType.SetTextColor(Color.ParseColor("#000000"));
                    viewHolder.txtCCTVType.SetTextSize(ComplexUnitType.Sp, 14);
                    viewHolder.txtCCTVType.SetTypeface(viewHolder.txtCCTVType.Typeface, Android.Graphics.TypefaceStyle.Normal);
                    viewHolder.txtCCTVType.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;

                    viewHolder.txtCCTVURL.Text = item.cctvURL ;

                    viewHolder.txtCCTVURL.SetTextSize(ComplexUnitType.Sp, 14);
                    viewHolder.txtCCTVURL.SetTypeface(viewHolder.txtCCTVURL.Typeface, Android.Graphics.TypefaceStyle.Normal);
                    viewHolder.txtCCTVURL.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                }


                // The card is tagged with its item as well as the holder's NodeItem being set
                // again.
                viewHolder.cardView.Tag = item;
                viewHolder.NodeItem = item;

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                // Both casts depend on the Tag set in OnBindViewHolder, so this handler only works
                // for checkboxes bound by this adapter.
                CheckBox checkBox = (CheckBox)sender;
                ListCCTVManagerViewHolder viewHolder = (ListCCTVManagerViewHolder)checkBox.Tag;
                if (checkBox.Checked)
                {
                    // Count + 1 is larger than any number the renumbering can hand out, so a newly
                    // checked item sorts last and becomes the highest number; with items 1, 2, 0,
                    // 0, checking a third gives it 5, which the loop below turns into 3.
                    viewHolder.NodeItem.cctvSEQ = mListCCTV.Count + 1;
                    viewHolder.NodeItem.selected = true;
                    viewHolder.txtOrder.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.NodeItem.cctvSEQ = 0;
                    viewHolder.NodeItem.selected = false;
                    viewHolder.txtOrder.Visibility = ViewStates.Gone;
                }



                // OrderBy is a stable sort, so items with equal numbers keep their list order; the
                // items numbered 0 come first and are skipped by the loop.
                var rankedCCTV = mListCCTV.OrderBy(x => x.cctvSEQ).ToList();

                // temp is the next number to hand out, so the selected items end up numbered 1..n
                // with no gaps; unchecking the first of 1, 2, 3 leaves 0, 2, 3, which become 0, 1,
                // 2.
                int temp = 1;
                foreach (NodeCCTV item in rankedCCTV)
                {
                    if (item.cctvSEQ > 0)
                    {
                        if (item.cctvSEQ != temp)
                        {
                            item.cctvSEQ = temp;
                            // Only rows whose number actually changed are redrawn, found through
                            // the position stored by OnBindViewHolder or OnItemMove.
                            NotifyItemChanged(item.position);
                        }
                        temp++;
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

           
        }

        private void OnClick(int position)
        {
            // Called by the holder's add-icon lambda with the position it read at the moment of
            // the click.
            if (ItemClick != null)
                ItemClick(mListCCTV[position], position);
        }

        private void OnMenuClick(int position)
        {
            if (ItemMenuClick != null)
                ItemMenuClick(mListCCTV[position], position);
        }
        public override int ItemCount
        {
            get
            {
                // A null list counts as empty, so the RecyclerView shows no rows rather than
                // throwing.
                if (mListCCTV != null)
                    return mListCCTV.Count;
                else
                    return 0;
            }
        }

        public NodeCCTV GetItem(int pPosition)
        {
            // No range check is done here; an index outside the list throws the List indexer's
            // ArgumentOutOfRangeException.
            return mListCCTV[pPosition];
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {

                // Neither end of a drag may be the ADD card; returning false keeps it where it is.
                if (mListCCTV[fromPosition].eCardViewState == eCardViewState.ADD)
                    return false;
                if (mListCCTV[toPosition].eCardViewState == eCardViewState.ADD)
                    return false;


                // The item is taken from fromPosition before any swap, which is why OnMove has to
                // be raised here rather than after the loop.
                if (OnMove != null)
                {
                    NodeCCTV moveItem = mListCCTV[fromPosition];
                    OnMove(this, moveItem);
                }

                // ExternalMethod.Swap is called on each adjacent pair from fromPosition toward
                // toPosition; for a drag from 1 to 3 it is called with (1,2) and then (2,3), and
                // for 3 to 1 with (3,2) and then (2,1).
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                    {
                        ExternalMethod.Swap(mListCCTV, i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                    {
                        ExternalMethod.Swap(mListCCTV, i, i - 1);
                    }
                }

                // Every item's position is rewritten because all the items between the two ends
                // have shifted by one slot, not just the dragged one.
                for (int i = 0; i < mListCCTV.Count; i++)
                {
                    mListCCTV[i].position = i;
                }


                positionChange = true;


                // A single moved notice matches the one-slot-at-a-time walk above, so the
                // RecyclerView animates the row without rebinding the whole list.
                NotifyItemMoved(fromPosition, toPosition);
                return true;


            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Swipe-dismiss is part of the touch helper interface, but this method has an empty body,
        /// so swiping does not change the list.
        /// </summary>
        public void OnItemDismiss(int position)
        {
        }
    }


    /// <summary>
    /// ViewHolder
    /// </summary>
    public class ListCCTVManagerViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// NodeItem
        /// </summary>
        public NodeCCTV NodeItem { get; set; }

        /// <summary>
        /// layCardView
        /// </summary>
        public LinearLayout layCardView { get; private set; }
        /// <summary>
        /// layCardViewSub1
        /// </summary>
        public LinearLayout layCardViewSub1 { get; private set; }
        /// <summary>
        /// layCardViewSub2
        /// </summary>
        public LinearLayout layCardViewSub2 { get; private set; }
        /// <summary>
        /// cardView
        /// </summary>
        public AndroidX.CardView.Widget.CardView cardView { get; private set; }
        /// <summary>
        /// txtAddr
        /// </summary>
        public TextView txtAddr { get; private set; }
        /// <summary>
        /// txtCCTVName
        /// </summary>
        public TextView txtCCTVName { get; private set; }
        /// <summary>
        /// txtOrder
        /// </summary>
        public TextView txtOrder { get; set; }
        /// <summary>
        /// txtCCTVType
        /// </summary>
        public TextView txtCCTVType { get; private set; }
        /// <summary>
        /// txtCCTVURL
        /// </summary>
        public TextView txtCCTVURL { get; private set; }
        /// <summary>
        /// imgLeft
        /// </summary>
        public ImageView imgLeft { get; private set; }
        /// <summary>
        /// recyclerViewSub
        /// </summary>
        public RecyclerView recyclerViewSub { get; private set; }
        /// <summary>
        /// imgActionMenu
        /// </summary>
        public ImageView imgActionMenu { get; private set; }
        /// <summary>
        /// imgActionAdd
        /// </summary>
        public ImageView imgActionAdd { get; private set; }
        /// <summary>
        /// 삭제 버튼
        /// </summary>
        public ImageView imgActionDelete { get; private set; }

        public CheckBox checkSelected { get; set; }

        /// <summary>
        /// Holds the inflated row view that was passed to the constructor.
        /// </summary>
        public View view;
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="itemView"></param>
        /// <param name="clickLister"></param>
        /// <param name="longClickListener"></param>
        public ListCCTVManagerViewHolder(View itemView, IOnClickListener clickLister, IOnLongClickListener longClickListener, System.Action<int> ClickListener, System.Action<int> MenuListener)
            : base(itemView)
        {
            try
            {
                view = itemView;

                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub1);
                layCardViewSub2 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub2);
                cardView = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.card_view);
                txtCCTVName = itemView.FindViewById<TextView>(Resource.Id.txtCCTVName);
                txtOrder = itemView.FindViewById<TextView>(Resource.Id.txtOrder);
                txtCCTVType = itemView.FindViewById<TextView>(Resource.Id.txtCCTVType);
                txtCCTVURL = itemView.FindViewById<TextView>(Resource.Id.txtCCTVURL);

                imgActionMenu = itemView.FindViewById<ImageView>(Resource.Id.imgActionMenu);
                imgActionAdd = itemView.FindViewById<ImageView>(Resource.Id.imgActionAdd);
                imgActionDelete = itemView.FindViewById<ImageView>(Resource.Id.imgActionDelete);
                checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.checkSelected);



                // This handler stays subscribed for the holder's whole life in every mode, unlike
                // the adapter's handler, which OnBindViewHolder attaches only in RADIO mode.
                checkSelected.CheckedChange += CheckSelected_CheckedChange;
                // Position is read when the click happens, not when the holder is built, so a
                // recycled holder reports its current row.
                imgActionAdd.Click += (sender, e) => ClickListener(base.Position); ;
                imgActionMenu.Click += (sender, e) => MenuListener(base.Position); ;
                ItemView.SetOnClickListener(new ClickListenerHelper(this, clickLister));
                ItemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClickListener));

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }



        private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                NodeCCTV nodeCCTV = NodeItem;
                // Before the first bind NodeItem is null, and the NullReferenceException this
                // causes is caught and dropped without logging.
                nodeCCTV.selected = e.IsChecked;

                
            }
            catch (System.Exception)
            {
                
            }
        }
    }
}
