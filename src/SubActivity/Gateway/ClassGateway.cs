/*
 * Binds a list of gateway nodes to the cards of a RecyclerView and relays taps, long presses and
 * drag reorders to whoever owns the list. OnCreateViewHolder builds a ListGatewayViewHolder and
 * hands it the adapter's OnClick and OnMenuClick callbacks. OnBindViewHolder then paints each card
 * from its NodeGateway, using the card state, connection and expiry flags and the current
 * eWorkMode. A drag calls OnItemMove, which reorders the same list the caller passed in, renumbers
 * each node's position and sets positionChange. Checkbox changes write back into
 * NodeGateway.selected through the checkbox Tag.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using static PelteLin.Const;
using static PelteLin.Common.FuncLog;
using Android.Graphics;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace PelteLin.SubActivity.Gateway
{
    public class ListGatewayAdapter : RecyclerView.Adapter,
        PelteLin.Simple.IItemTouchHelperAdapter
    {
        /// <summary>
        /// Set to true by OnItemMove after any accepted drag and never reset in this class, so a
        /// caller can read it later to learn that the order changed.
        /// </summary>
        public bool positionChange = false;
        /// <summary>
        /// Read on every bind, so a change shows only on cards that are bound again after it, for
        /// example after a NotifyDataSetChanged call.
        /// </summary>
        public Const.eWorkMode eWorkMode = Const.eWorkMode.Default;
        /// <summary>
        /// The caller's list itself, not a copy: the swaps and position renumbering in OnItemMove
        /// change the caller's data directly.
        /// </summary>
        public List<NodeGateway> mList;
        private PelteLin.Simple.IOnLongClickListener mLongClickListener;
        readonly List root;

        public event EventHandler<NodeGateway> OnMove;
        public event EventHandler<int> ItemClick;
        public event EventHandler<int> ItemMenuClick;
        /// <summary>
        /// pRoot is stored twice: as the long-click listener passed to every view holder, and as
        /// root.
        /// </summary>
        public ListGatewayAdapter(List<NodeGateway> items, List pRoot)
        {
            mList = items;
            mLongClickListener = pRoot;
            root = pRoot;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.item_gateway, parent, false);

            // The holder gets the private forwarders rather than the events, so handlers added to
            // ItemClick or ItemMenuClick after holders exist are still reached.
            ListGatewayViewHolder vh = new ListGatewayViewHolder(itemView, OnClick, OnMenuClick, mLongClickListener);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                ListGatewayViewHolder recyclerViewHolder = holder as ListGatewayViewHolder;

                var item = mList[position];
                // Keeps the node's position equal to its list index at bind time, the same value
                // OnItemMove writes after a reorder.
                item.position = position;
                // Setting Checked here can fire CheckedChange, so the checkbox Tag is assigned
                // first and the handler sees the item being bound.
                recyclerViewHolder.checkSelected.Tag = item;
                recyclerViewHolder.checkSelected.Checked = item.selected;
                if (item.eCardViewState == Const.eCardViewState.ADD)
                {
                    recyclerViewHolder.imgActionAdd.Visibility = Android.Views.ViewStates.Visible;
                    recyclerViewHolder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                    recyclerViewHolder.txtGatewayName.Text = "";
                    recyclerViewHolder.txtMacAddress.Text = "";
                    recyclerViewHolder.txtGatewayValue.Text = "";
                    recyclerViewHolder.txtGatewayValue2.Text = "";
                    recyclerViewHolder.imgRSSI.SetImageResource(0);
                }
                else
                {
                    recyclerViewHolder.imgActionAdd.Visibility = Android.Views.ViewStates.Gone;
                    recyclerViewHolder.imgActionMenu.Visibility = Android.Views.ViewStates.Visible;
                    // The name, value and RSSI fields are written here for non-ADD cards; an ADD
                    // card clears them, so a reused holder shows nothing of an earlier item.
                    recyclerViewHolder.txtGatewayName.Text = $"{item.ToString()}";
                    // A blank boardName leaves the value line empty; otherwise firmware is shown
                    // with two decimals, e.g. a firm_ver of 1.2 prints as v1.20.
                    if (item.boardName != "")
                    {
                        recyclerViewHolder.txtGatewayValue.Text = $"{item.boardName} - v{item.firm_ver.ValDouble():0.00}";
                    }
                    else
                    {
                        recyclerViewHolder.txtGatewayValue.Text = "";
                    }

                    if (BeanFactory.User.Developer)
                    {
                        // For addresses of 11 or more characters only the last 11 are kept,
                        // uppercased; a 17-character address shows its final 11 characters
                        // followed by the network type.
                        if (item.mac_address.Length >= 10)
                        {
                            recyclerViewHolder.txtMacAddress.Text = $"{item.mac_address.ToUpper().Substring(item.mac_address.Length - 11)} {item.setNetworkType}";
                        }
                        else
                        {
                            recyclerViewHolder.txtMacAddress.Text = $"{item.mac_address} {item.setNetworkType}";
                        }
                    }

                    //test 출력
                    if (BeanFactory.User.Developer)
                    {
                        if (item.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
                        {
                            recyclerViewHolder.txtGatewayValue2.Text = $"현재 {item.temp1} / 기준 {item.ir_board_power_on_chk_value} / {item.remoteIP} / {item.listeningPort}";
                        }
                        else
                        {
                            recyclerViewHolder.txtGatewayValue2.Text = $"{item.remoteIP} / {item.listeningPort}";
                        }
                    }
                    else
                    {
                        recyclerViewHolder.txtGatewayValue2.Text = "";
                    }

                    recyclerViewHolder.imgRSSI.SetImageResource(item.rssi_imageId);
                }

                // A Default card with no connection is grey, and a connected card is white while
                // it has not expired or brown once it has; every other state is white with the
                // menu hidden.
                if (item.eCardViewState == eCardViewState.Default)
                {
                    recyclerViewHolder.imgActionMenu.Visibility = Android.Views.ViewStates.Visible;
                    if (!item.ConnectionStateBool)//미연결
                    {
                        recyclerViewHolder.layCardView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#BBBBBB"));
                        recyclerViewHolder.imgActionMenu.Enabled = true;
                    }
                    else
                    {
                        if (item.isValidationOfExpiration)//유효함
                        {
                            recyclerViewHolder.layCardView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                        }
                        else//기간이 유효하지 않으므로 화면 어둡게
                        {
                            // For an expired connection, the brown card shows through the inner
                            // layout's white at alpha 200.
                            recyclerViewHolder.layCardView.SetBackgroundColor(new Android.Graphics.Color(128, 64, 0));
                            recyclerViewHolder.layCardViewSub2.SetBackgroundColor(new Android.Graphics.Color(255, 255, 255, 200));
                        }
                        recyclerViewHolder.imgActionMenu.Enabled = true;
                    }
                }
                else
                {
                    recyclerViewHolder.layCardView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
                    recyclerViewHolder.layCardViewSub2.SetBackgroundColor(new Android.Graphics.Color(255, 255, 255, 255));
                    recyclerViewHolder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                }

                // This runs after the state block, so its visibility settings win: in Default mode
                // the menu is shown for every non-ADD card even where the state block hid it, and
                // in DELETE mode the menu is hidden and the checkbox shown.
                if (eWorkMode == eWorkMode.Default)
                {
                    recyclerViewHolder.checkSelected.Visibility = Android.Views.ViewStates.Gone;
                    recyclerViewHolder.imgActionMenu.Visibility = item.eCardViewState == eCardViewState.ADD ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
                }
                else if (eWorkMode == eWorkMode.DELETE)
                {
                    recyclerViewHolder.checkSelected.Visibility = Android.Views.ViewStates.Visible;
                    recyclerViewHolder.imgActionMenu.Visibility = Android.Views.ViewStates.Gone;
                }

                // All three views carry the bound node so click and check handlers can get the
                // node from the sender instead of from a stored position.
                recyclerViewHolder.imgActionMenu.Tag = item;
                recyclerViewHolder.cardView.Tag = item;
                recyclerViewHolder.checkSelected.Tag = item;


                recyclerViewHolder.NodeItem = item;
            }
            catch (Exception ex)
            {
                // A failure partway through is only logged, so the card can keep values from its
                // earlier item.
                LogWrite(ex);
            }
        }

        void OnClick(object sender, int position)
        {
            // Raising the event only when it has subscribers avoids a NullReferenceException when
            // nobody listens.
            if (ItemClick != null)
                ItemClick(sender, position);
        }
        void OnMenuClick(object sender, int position)
        {
            if (ItemMenuClick != null)
                ItemMenuClick(sender, position);
        }

        public override int ItemCount => mList.Count;

        /// <summary>
        /// Indexes the live list directly; an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public NodeGateway GetItem(int pPosition)
        {
            return mList[pPosition];
        }

        /// <summary>
        /// 아이템 Drag시 실시간 호출
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                // ADD cards cannot be dragged and cannot be dropped onto, so they stay where they
                // are.
                if (mList[fromPosition].eCardViewState == eCardViewState.ADD) return false;
                if (mList[toPosition].eCardViewState == eCardViewState.ADD) return false;

                // OnMove is raised before the list changes, with the node being dragged.
                if (OnMove != null)
                {
                    NodeGateway nodeGateway = mList[fromPosition];
                    OnMove(this, nodeGateway);
                }
                // The node moves one step at a time through neighbouring Swap calls. From 1 to 3:
                // swap 1 and 2, then 2 and 3, so the node ends at 3 and the nodes that were at 2
                // and 3 move to 1 and 2.
                if (fromPosition < toPosition)
                {
                    for (int i = fromPosition; i < toPosition; i++)
                    {
                        mList.Swap(i, i + 1);
                    }
                }
                else
                {
                    for (int i = fromPosition; i > toPosition; i--)
                    {
                        mList.Swap(i, i - 1);
                    }
                }

                // Every position is rewritten because the nodes between the two indexes shift too,
                // not only the node being dragged.
                for (int i = 0; i < mList.Count; i++)
                {
                    mList[i].position = i;
                }

                positionChange = true;
                // NotifyItemMoved animates the single move and rebinds nothing, which is why the
                // positions are fixed in the loop above.
                NotifyItemMoved(fromPosition, toPosition);

                return true;
            }
            catch (Exception ex)
            {
                LogWrite(ex);
            }
            // Reached only after an exception, so the drag is refused.
            return false;
        }

        public void OnItemDismiss(int position)
        {

        }
    }

    public class ListGatewayViewHolder : RecyclerView.ViewHolder
    {
        public View view;
        public NodeGateway NodeItem { get; set; }
        /// <summary>
        /// Each view is looked up once here and reused on every bind of this holder.
        /// </summary>
        public AndroidX.CardView.Widget.CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }
        public LinearLayout layCardViewSub1 { get; private set; }
        public LinearLayout layCardViewSub2 { get; private set; }
        public TextView txtGatewayName { get; private set; }
        public TextView txtMacAddress { get; private set; }
        public TextView txtGatewayValue { get; private set; }
        public TextView txtGatewayValue2 { get; private set; }

        public ImageView imgRSSI { get; private set; }
        public ImageView btnPopup { get; private set; }
        public ImageView imgActionAdd { get; private set; }

        public ImageView imgActionMenu { get; private set; }
        public CheckBox checkSelected { get; set; }

        /// <summary>
        /// Clicks on the add and menu icons go to the two callbacks; a long press on the whole card
        /// goes to longClicklistener through LongClickListenerHelper.
        /// </summary>
        public ListGatewayViewHolder(View itemView, Action<object, int> listener, Action<object, int> listenerMenu, PelteLin.Simple.IOnLongClickListener longClicklistener) : base(itemView)
        {
            try
            {
                view = itemView;
                cardView = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.card_view);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                // layCardViewSub1 resolves to the same view as layCardView; layCardViewSub2 is the
                // inner layout that holds the card's content.
                layCardViewSub1 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                layCardViewSub2 = itemView.FindViewById<LinearLayout>(Resource.Id.layCardViewSub2);
                txtGatewayName = itemView.FindViewById<TextView>(Resource.Id.txtGatewayName);
                txtMacAddress = itemView.FindViewById<TextView>(Resource.Id.txtMacAddress);
                txtGatewayValue = itemView.FindViewById<TextView>(Resource.Id.txtGatewayValue);
                txtGatewayValue2 = itemView.FindViewById<TextView>(Resource.Id.txtGatewayValue2);

                imgRSSI = view.FindViewById<ImageView>(Resource.Id.imgRSSI);
                imgActionAdd = view.FindViewById<ImageView>(Resource.Id.imgActionAdd);
                imgActionMenu = view.FindViewById<ImageView>(Resource.Id.imgActionMenu);

                // Position is read when the tap happens, not when the handler is attached, so the
                // index reported is the holder's place at that moment.
                imgActionAdd.Click += (sender, e) => listener(imgActionAdd, Position);
                imgActionMenu.Click += (sender, e) => listenerMenu(imgActionMenu, Position);

                checkSelected = itemView.FindViewById<CheckBox>(Resource.Id.checkSelected);
                // Subscribed once per holder, so a recycled holder keeps one handler that follows
                // whatever node its Tag holds.
                checkSelected.CheckedChange += CheckSelected_CheckedChange;

                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
            }
            catch (Exception ex)
            {
                // If a lookup fails, the error is only logged and the properties not yet assigned
                // stay null, which a later bind would hit.
                LogWrite(ex);
            }
        }

        private void CheckSelected_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Reads the item from the Tag that OnBindViewHolder sets. Setting Checked during bind
            // fires this handler too; the Tag is assigned before Checked, so it is the item being
            // bound.
            var item = (NodeGateway)((CheckBox)sender).Tag;
            // Stores the box state on the node, so a card bound again later shows that node's own
            // selection and not that of the card that last used this holder.
            item.selected = e.IsChecked;
        }
    }
}
