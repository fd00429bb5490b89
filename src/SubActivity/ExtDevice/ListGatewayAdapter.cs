using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using AndroidX.CardView.Widget;
using Java.Lang;
using static Xamarin.Essentials.Permissions;

namespace PelteLin.SubActivity.ExtDevice
{
    /// <summary>
    /// Gateway 목록 뷰 adapter
    /// </summary>
    public class ListGatewayAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter
    {
        public bool positionChange;
        public List<NodeGateway> mListGateway;
        /// <summary>
        /// viewholder 롱클릭 이벤트 처리
        /// </summary>
        private IOnLongClickListener mLongClickListener;
        /// <summary>
        /// 루트 View를 가져온다.
        /// </summary>
        private readonly List root;

        /// <summary>
        /// 아이템 이동 이벤트
        /// </summary>
        public event EventHandler<NodeGateway> OnMove;

        /// <summary>
        /// 리스트뷰 클릭 이벤트
        /// </summary>
        public event EventHandler<int> ItemClick;
        /// <summary>
        /// 리스트뷰 <see cref="CardView"/> 메뉴 버튼 
        /// </summary>
        public event EventHandler<int> ItemMenuClick;

        /// <summary>
        /// RecyclerView의 Adapter 생성 (리스트 목록을 표시할 adatper)
        /// </summary>
        /// <param name="items">출력할 항목 <see cref="List"/> 객체</param>
        /// <param name="pRoot">Root <see cref="Activity"/></param>
        public ListGatewayAdapter(List<NodeGateway> items, List pRoot)
        {
            mListGateway = items;
            // The same object serves as the long-click listener and the root, so it must implement
            // IOnLongClickListener. Every holder receives it for drag starts.
            mLongClickListener = pRoot;
            root = pRoot;
        }

        /// <summary>
        /// 지정된 ViewHolder를 리턴한다. (ViewHolder 함수는 완전히 재사용되지 않는 객체를 만드는 함수입니다.)
        /// layout을 로드하여 뷰홀더 객체(listview의 layout item의 객체를 담는 클래스)에 정보를 표시한후 뷰홀더 객체를 리턴한다.
        /// </summary>
        /// <param name="parent">ViewGroup을 상속받은 상위에서 내려온 객체</param>
        /// <param name="viewType">viewType</param>
        /// <returns>ListGatewayViewHolder 객체</returns>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.card_list_gateway_add, parent, false);

            var viewHolder = new ListGatewayViewHolder(itemView, OnClick, OnMenuClick, mLongClickListener);
            return viewHolder;
        }

        /// <summary>
        /// 지정된 position에 ViewHoler에 정보를 셋팅해준다. (각 행 activity에 대한 세부사항을 설정하는 데 필요한 세부 정보를 전달한다.)
        /// </summary>
        /// <param name="holder">ViewHolder를 상속받은 객체</param>
        /// <param name="position">position</param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try{
                var viewholder = holder as ListGatewayViewHolder;
                var item = mListGateway[position];

                // The bound index is written back into the item, so the item always reflects where
                // it was last drawn or moved.
                item.position = position;

                // An empty deviceModel marks a device that was found but not registered, and it
                // gets the add icon. This is independent of the ADD state handled below.
                if (item.deviceModel != "")
                {/*등록된 기기만 표시*/
                    viewholder.imgTitleLeft.SetImageResource(Resource.Drawable.ic_gateway);
                }
                else
                {/*검색된 기기*/
                    viewholder.imgTitleLeft.SetImageResource(Resource.Drawable.ic_add);
                }

                // ADD cards show only the add button. Their name, values, address and RSSI are
                // cleared, so a recycled holder shows nothing of an earlier card.
                if (item.eCardViewState == Const.eCardViewState.ADD)
                {
                    viewholder.imgActionAdd.Visibility = ViewStates.Visible;
                    viewholder.imgActionMenu.Visibility = ViewStates.Gone;
                    viewholder.txtGatewayName.Text = "";
                    viewholder.txtMacAddress.Text = "";
                    viewholder.txtGatewayValue.Text = "";
                    viewholder.txtGatewayValue2.Text = "";
                    viewholder.imgRSSI.SetImageResource(0);
                }
                else
                {
                    viewholder.imgActionAdd.Visibility = ViewStates.Gone;
                    viewholder.imgActionMenu.Visibility = ViewStates.Visible;
                    viewholder.txtGatewayName.Text = $"{item}";
                    if (item.boardName != "")
                    {
                        // firm_ver is parsed through FuncMath.ValDouble and shown with two
                        // decimals. Example: "3.1" is shown as "v3.10".
                        viewholder.txtGatewayValue.Text = $"{item.boardName} - v{FuncMath.ValDouble(item.firm_ver):0.00}";
                    }
                    else
                    {
                        viewholder.txtGatewayValue.Text = "";
                    }

                    // Network and sensor details are filled in only for Developer users. For other
                    // users txtMacAddress is never cleared, so a recycled view can keep old text.
                    if (BeanFactory.User.Developer)
                    {
                        // For addresses of 10 or more characters, only the last 8 are shown with
                        // dots removed. Example: "AA.BB.CC.DD" gives "BB.CC.DD" and is shown as
                        // "BBCCDD". Shorter addresses are shown unchanged.
                        if (item.mac_address.Length >= 10)
                        {
                            viewholder.txtMacAddress.Text = $"{item.mac_address.Substring(item.mac_address.Length - 8).Replace(".", "")}";
                        }
                        else
                        {
                            viewholder.txtMacAddress.Text = $"{item.mac_address}";
                        }
                    }

                    if (BeanFactory.User.Developer)
                    {
                        if (item.eFirmwareVersionType == Const.eFirmwareType.SA_IR1){
                            // SA_IR1 boards show the current temp1 value against the stored
                            // power-on check value. Other boards show remote IP and listening
                            // port.
                            viewholder.txtGatewayValue2.Text = $"현재 {item.temp1} / 기준 {item.ir_board_power_on_chk_value}";
                        }
                        else{
                            viewholder.txtGatewayValue2.Text = $"{item.remoteIP} / {item.listeningPort}"; /*SA-DH3/SA-DH3 Single*/
                        }

                    }
                    else { viewholder.txtGatewayValue2.Text = ""; }

                    viewholder.imgRSSI.SetImageResource(item.rssi_imageId);

                }

                if (item.eCardViewState == Const.eCardViewState.GATEWAY_LIST)
                {/*게이트웨이 카드는 메뉴 보임*/
                    viewholder.imgActionMenu.Visibility = ViewStates.Visible;

                    // Offline gateways get a grey background, but the menu stays enabled in both
                    // states, so the menu can still be opened for an offline device.
                    if (item.ConnectionStateBool == false)
                    {
                        viewholder.layCardView.SetBackgroundColor(Color.ParseColor("#BBBBBB"));
                        viewholder.imgActionMenu.Enabled = true;
                    }
                    else
                    {
                        viewholder.layCardView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                        viewholder.imgActionMenu.Enabled = true;
                    }

                }
                else
                {
                    // Any state other than GATEWAY_LIST hides the menu again, overriding the
                    // earlier branch that showed it for non-ADD cards.
                    viewholder.layCardView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                    viewholder.imgActionMenu.Visibility = ViewStates.Gone;
                }

                // The bound item is stored as the tag on the menu and the card, so click and
                // long-click handlers can read it without needing the index.
                viewholder.imgActionMenu.Tag = item;
                viewholder.cardView.Tag = item;
                viewholder.NodeItem = item;
            }
            catch (System.Exception ex)
            {
                // A failed bind is only logged, which can leave the card partly filled from its
                // previous data.
                FuncLog.LogWrite(ex);
            }
        }



        /// <summary> 
        /// 리스트뷰 클릭 이벤트<see cref="ItemClick"/>
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="position">선택된 위치정보(인덱스)</param>
        private void OnClick(object sender, int position)
        {
            if (ItemClick != null)
                ItemClick(sender, position);
        }

        /// <summary> 
        /// 리스트뷰 <see cref="ItemMenuClick"/> 메뉴 버튼
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="position">선택된 위치정보(인덱스)</param>
        private void OnMenuClick(object sender, int position)
        {
            if (ItemMenuClick != null)
                ItemMenuClick(sender, position);
        }


        /// <summary>
        /// 데이터셋에 존재하는 전체 수를 가져온다.
        /// </summary>
        public override int ItemCount
        {
            // ItemCount reads the shared list directly, so changes made to it from outside need a
            // notify call to stay in sync with the display.
            get { return mListGateway.Count; }
        }


        /// <summary>
        /// 해당하는 위치 데이터셋 NodeGateway를 리턴한다.
        /// </summary>
        /// <param name="pPosition">position</param>
        /// <returns></returns>
        public NodeGateway GetItem(int pPosition)
        {
            return mListGateway[pPosition];
        }



        /// <summary>
        /// 아이템 뷰가 이동될 때마다 이벤트 함수.
        /// </summary>
        /// <param name="fromPosition">from</param>
        /// <param name="toPosition">to</param>
        /// <returns>이동 처리 여부</returns>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            try
            {
                // Cards in the ADD state are fixed in place: dragging one, or dropping onto one,
                // is refused before any swap happens or OnMove fires, so an add card stays where
                // the list put it.
                if (mListGateway[fromPosition].eCardViewState == Const.eCardViewState.ADD) return false;
                if (mListGateway[toPosition].eCardViewState == Const.eCardViewState.ADD) return false;

                // OnMove is raised before the list is reordered, so handlers see the item still at
                // fromPosition with its old position value.
                if (OnMove != null)
                {
                    var item = mListGateway[fromPosition];
                    OnMove(this, item);
                }

                // Adjacent swaps shift every item between the two positions by one instead of
                // exchanging only the ends. Example: moving index 1 to 3 in A,B,C,D gives A,C,D,B.
                if (fromPosition < toPosition)
                {
                    for (var i = fromPosition; i < toPosition; i++)
                    {
                        ExternalMethod.Swap(mListGateway, i, i + 1);
                    }
                }
                else
                {
                    for (var i = fromPosition; i > toPosition; i--)
                    {
                        ExternalMethod.Swap(mListGateway, i, i - 1);
                    }
                }

                // Every item's position is renumbered after the move, because all items between
                // from and to have shifted. The flag below marks that the order differs from what
                // was loaded.
                for (var i = 0; i < mListGateway.Count; i++)
                {
                    mListGateway[i].position = i;
                }
                positionChange = true;

                // NotifyItemMoved is called only after the list is changed, so RecyclerView
                // animates against the new order. A failed swap is caught below and reported as
                // false.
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
        /// Dismiss 처리를 할 수 있게해주는 함수
        /// </summary>
        /// <param name="position">item index</param>
        public void OnItemDismiss(int position)
        {
        }
    }

    /// <summary>
    /// <see cref="ListGatewayAdapter"/> <see cref="ViewHolder"/> 객체로 각각의 항목에 대한 내용을 갖고있다.
    /// </summary>
    public class ListGatewayViewHolder : RecyclerView.ViewHolder
    {
        public NodeGateway NodeItem { get; set; }
        /// <summary>
        /// LanNode, SubNode <see cref="CardView"/> 객체
        /// </summary>
        public CardView cardView { get; private set; }
        /// <summary>
        /// 리스트뷰 레이아웃 객체
        /// </summary>
        public LinearLayout layCardView { get; private set; }
        /// <summary>
        /// LanNode, SubNode name text 객체
        /// </summary>
        public TextView txtGatewayName { get; private set; }
        /// <summary>
        /// LanNode, SubNode ip text 객체
        /// </summary>
        public TextView txtMacAddress { get; private set; }
        /// <summary>
        /// LanGate board name text 객체
        /// </summary>
        public TextView txtGatewayValue { get; private set; }
        /// <summary>
        /// LanGate device model text 객체
        /// </summary>
        public TextView txtGatewayValue2 { get; private set; }
        /// <summary>
        /// RSSI image 객체
        /// </summary>
        public ImageView imgRSSI { get; private set; }
        /// <summary>
        /// <see cref="CardView"/> 버튼 이미지
        /// </summary>
        public Android.Widget.ImageView btnPopup { get; private set; }
        /// <summary>
        /// Left icon image 객체
        /// </summary>
        public ImageView imgTitleLeft { get; private set; }
        public ImageView imgActionAdd { get; private set; }
        public ImageView imgActionMenu { get; private set; }

        public View view;

        /// <summary>
        /// 생성자에서 뷰 세팅 및 재활용 처리 (해당 항목 객체 레이아웃의 각 객체를 초기화 시켜준다.)
        /// </summary>
        /// <param name="itemView">itemView</param>
        public ListGatewayViewHolder(View itemView, Action<object, int> listener, Action<object, int> listenerMenu, IOnLongClickListener longClicklistener) : base(itemView)
        {
            try
            {
                view = itemView;
                cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
                layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);
                txtGatewayName = itemView.FindViewById<TextView>(Resource.Id.txtGatewayName);
                txtMacAddress = itemView.FindViewById<TextView>(Resource.Id.txtMacAddress);
                txtGatewayValue = itemView.FindViewById<TextView>(Resource.Id.txtGatewayValue);
                txtGatewayValue2 = itemView.FindViewById<TextView>(Resource.Id.txtGatewayValue2);
                imgTitleLeft = itemView.FindViewById<ImageView>(Resource.Id.imgTitleLeft);
                imgRSSI = view.FindViewById<ImageView>(Resource.Id.imgRSSI);

                imgActionAdd = view.FindViewById<ImageView>(Resource.Id.imgActionAdd);
                imgActionMenu = view.FindViewById<ImageView>(Resource.Id.imgActionMenu);

                imgActionAdd.Click += (sender, e) => {
                    // Position is read when the click happens, not when the holder is built, so a
                    // recycled holder reports its current index.
                    listener(imgActionAdd, Position);
                };
                imgActionMenu.Click += (sender, e) => {
                    listenerMenu(imgActionMenu, Position);
                };

                // The long click is attached to the whole item view and is what starts a drag. ADD
                // cards can be picked up, but OnItemMove refuses to move them.
                itemView.SetOnLongClickListener(new LongClickListenerHelper(this, longClicklistener));
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
