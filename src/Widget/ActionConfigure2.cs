/*
 * Serves as the configuration screen for an app widget, letting the user choose which device unit
 * a widget instance will represent. OnCreate calls Init, which marks the result as cancelled,
 * wires the views and fills the user spinner. Choosing a user refills the gateway spinner, and
 * choosing a gateway fetches the unit list, filters it by the gateway's MAC address and hands a
 * sorted copy to the recycler adapter. A long press on a unit saves its identifiers to preferences
 * under keys suffixed with the widget id, broadcasts an update for that widget and returns Ok to
 * the host.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.Widget
{
    /// <summary>
    /// Name fixes the Java class name of this activity in the generated manifest instead of a
    /// generated one.
    /// </summary>
    [Activity(Label = "RemoteShop2", ScreenOrientation = ScreenOrientation.Portrait, Name = "welvobex.Remote.RemoteShop2.WidgetConfigure")]
    public class ActionConfigure2 : Activity, IOnLongClickListener, IOnClickListener
    {
        #region ▣ Field
        /// <summary>
        /// Id of the widget being configured, read from the launching intent; it stays 0 when none
        /// is supplied, and it suffixes every per-widget preference key written in OnLongClick,
        /// e.g. id 17 gives widget_key_17.
        /// </summary>
        int mAppWidgetId;
        AppWidgetManager appWidgetManager;
        RemoteViews remoteView;
        Const.eUnitGroup mEnumDeviceGroup;

        ImageView mMenuLeft; // 실행 또는 설정
        ImageView mMenuRight; // 게이트웨이 선택
        TextView btnSortMenu;
        LinearLayout laySort;

        Spinner cboUserID;
        Spinner cboGateway;

        RecyclerView mRecyclerView;
        TextView mTxtTitle;

        // 제품 리스트
        ListUnitAdapter mListGroupUnitAdapter;

        /// <summary>
        /// The current user and gateway start as new instances rather than null, and the spinner
        /// handlers replace them with the selected items that OnLongClick later saves.
        /// </summary>
        NodeUser mNodeUser = new NodeUser();
        NodeGateway mNodeGateway = new NodeGateway();
        NodeStore mNodeStore = new NodeStore();
        NodeCode mNodeControlGroup = new NodeCode();
        object mNodeItem = new object();

        /// <summary>
        /// Holds the fetched units in fetch order after gateway filtering; RefreshDisplaySort only
        /// builds sorted copies from it and never reorders it.
        /// </summary>
        List<NodeUnit> mListNodeGroupUnit = new List<NodeUnit>();
        /// <summary>
        /// Starts at None, which RefreshDisplaySort handles the same way as ascending address
        /// order.
        /// </summary>
        Const.eSortMethod eSortMethod = Const.eSortMethod.None;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                Init();
            }
            catch(Exception e)
            {
                FuncLog.LogWrite(e);

            }
        }

        /// <summary>
        /// 초기 셋팅
        /// </summary>
        private async void Init()
        {
            try
            {

                // 설정값 세팅

                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    // Sets a default server prefix only when the shared prefix is null or empty;
                    // any value already set is kept.
                    FuncHttpUtilManager.url_prex = "https://remotecounter.example:8443/RemoteShop/RemoteShop2_v1";
                }
                FuncLog.LogWrite("Widget Configure");

                FuncSystem.getPhoneInfo(this);
                // The result is set to Canceled before anything else, so leaving the screen by
                // back, the left menu or a missing widget id reports the configuration as
                // cancelled; only OnLongClick replaces it with Ok.
                SetResult(Result.Canceled);
                SetContentView(Resource.Layout.ActionConfigure);

                Intent intent = this.Intent;
                Bundle extras = intent.Extras;

                intent.AddFlags(ActivityFlags.NewTask);

                if (extras != null)
                {
                    // GetInt falls back to 0 when the widget id extra is absent.
                    mAppWidgetId = extras.GetInt(AppWidgetManager.ExtraAppwidgetId, 0);
                }
                // Finish only schedules the activity to close, so the remaining setup below still
                // runs in this call.
                if (mAppWidgetId == 0)
                {
                    Finish();
                }

                // Control
                mMenuLeft = (ImageView)FindViewById(Resource.Id.mMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.mMenuRight);
                btnSortMenu = (TextView)FindViewById(Resource.Id.btnSortMenu);
                laySort = (LinearLayout)FindViewById(Resource.Id.mSortBtnLayout);
                mTxtTitle = (TextView)FindViewById(Resource.Id.title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.menu_select);//최초에 선택되어있는 메뉴를 1로 설정
                mMenuRight.SetBackgroundResource(Resource.Drawable.menu_timer);  //그룹추가

                // The left menu closes the screen without setting Ok, and the sort layout opens
                // the sort popup.
                mMenuLeft.Click += BtnMenuLeft_Click;
                laySort.Click += LaySort_Click;

                mListNodeGroupUnit = new List<NodeUnit>();

                mTxtTitle.Text = "위젯 설정";

                cboUserID = (Spinner)FindViewById(Resource.Id.cbEventUserList);
                cboGateway = (Spinner)FindViewById(Resource.Id.cbEventGatewayMacIdList);
                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.mListRecyclerView);

                cboUserID.ItemSelected += CboUserID_ItemSelected;
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                mRecyclerView.HasFixedSize = true;
                // A grid with a span of 1 lays the units out as a single column.
                RecyclerView.LayoutManager layoutManager = new GridLayoutManager(this, 1);
                mRecyclerView.SetLayoutManager(layoutManager);

                mListNodeGroupUnit = new List<NodeUnit>();
                // The activity is passed twice, matching the two listener interfaces it
                // implements, whose OnClick and OnLongClick handle presses on unit rows.
                mListGroupUnitAdapter = new ListUnitAdapter(mListNodeGroupUnit, this, this);
                mListGroupUnitAdapter.ItemClick += ListGroupUnitAdapter_ItemClick;
                mListGroupUnitAdapter.OnViewHolderBind += ListGroupUnitAdapter_OnViewHolderBind;
                mRecyclerView.SetAdapter(mListGroupUnitAdapter);

                // Filling the user spinner leads to CboUserID_ItemSelected, which starts the user,
                // gateway and unit list chain.
                getUserIDList();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }
        private void getUserIDList()
        {
            try
            {
                Spinner cboUserID = (Spinner)FindViewById(Resource.Id.cbEventUserList);
                List<NodeUser> nodeUsers = DMLUser.GetListUserFromPhone();
                FuncControl.Spinner<NodeUser>.ListValue(nodeUsers, ref cboUserID, this, Const.eAlignH.Left);

                // Restores the user saved by an earlier long press; if no user matches that ID,
                // the spinner keeps its default selection, and a match is selected by its stored
                // position.
                string configureUserID = FuncSystem.getPreferencesString(this, Const.eSaveKey.widget_configure_user_id.ToString());
                NodeUser item = nodeUsers.Find(n => n.userID == configureUserID);

                if (item != null)
                {
                    cboUserID.SetSelection(item.position);
                }


            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Closing here leaves the result as Canceled, so no widget configuration is reported.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                Finish();
            }
            catch (Exception ee)
            {
                FuncLog.LogWrite(ee);
            }
        }


        private void LaySort_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);

                // The sender is the sort layout, so the popup is anchored below that control.
                LinearLayout btnMenu = sender as LinearLayout;
                PopupMenu menu = new PopupMenu(this, btnMenu);
                menu.Inflate(Resource.Xml.menu_popup_sort);
                menu.MenuItemClick += MenuSort_MenuItemClick;
                menu.Show();
            }
            catch (Exception ee)
            {
                FuncLog.LogWrite(ee);
            }
        }

        private void MenuSort_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                // An item id not listed here leaves eSortMethod unchanged, yet the list is still
                // re-sorted and redisplayed with the current order.
                switch (e.Item.ItemId)
                {
                    case Resource.Id.menu_sort_addr_asc:
                        eSortMethod = Const.eSortMethod.AddrAsc;
                        break;
                    case Resource.Id.menu_sort_addr_desc:
                        eSortMethod = Const.eSortMethod.AddrDesc;
                        break;
                    case Resource.Id.menu_sort_name_asc:
                        eSortMethod = Const.eSortMethod.NameAsc;
                        break;
                    case Resource.Id.menu_sort_name_desc:
                        eSortMethod = Const.eSortMethod.NameDesc;
                        break;
                    case Resource.Id.menu_sort_latest_asc:
                        eSortMethod = Const.eSortMethod.LatestAsc;
                        break;
                    case Resource.Id.menu_sort_latest_desc:
                        eSortMethod = Const.eSortMethod.LatestDesc;
                        break;
                }
                RefreshDisplaySort();
            }
            catch (Exception ee)
            {
                FuncLog.LogWrite(ee);

            }
        }

        private void CboUserID_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selected user is also copied into the shared BeanFactory user, and refilling
                // the gateway spinner for that user in turn triggers CboGateway_ItemSelected and a
                // list reload.
                mNodeUser = (NodeUser)((Spinner)sender).SelectedItem;
                BeanFactory.User.UserID = mNodeUser.userID;
                
                FuncControl.SpinnerGatewayList(mNodeUser.userID, ref cboGateway, this, true,"", false);
            }
            catch (Exception ee)
            {
                FuncLog.LogWrite(ee);

            }
        }
        /// <summary>
        /// A plain item click only gives haptic feedback; choosing a unit for the widget happens on
        /// a long press.
        /// </summary>
        private void ListGroupUnitAdapter_ItemClick(object sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this);
            }
            catch (Exception ee)
            {
                FuncLog.LogWrite(ee);

            }
        }
        private void ListGroupUnitAdapter_OnViewHolderBind(object sender, int e)
        {

        }
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Each gateway selection reloads the unit list for that gateway.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;

                RefreshList();
            }
            catch (Exception ee)
            {
                FuncLog.LogWrite(ee);

            }
        }
        /// <summary>
        /// Returns silently when the views are not set up yet or there is no internet access,
        /// leaving whatever list is already displayed.
        /// </summary>
        private async void RefreshList()
        {
            try
            {
                // 값이 넘어 오지 않으면
                if (mTxtTitle == null) { return; }

                // 네트워크 체크
                Xamarin.Essentials.NetworkAccess isNetwork = FuncNetwork.isNetworkState(this);
                // 연결 되지 않았으면
                if (isNetwork != Xamarin.Essentials.NetworkAccess.Internet) { return; }

                // 전체 상태에서 조건에 맞는 상태로 변경
                List<NodeUnit> list = new List<NodeUnit>();

                // The unit list is fetched with fixed arguments and then filtered locally by
                // gateway below.
                list = await DMLGroup.GetViewListUnitAsync("", "", "", "", 3);
                
                // A null gateway or one with an empty MAC shows every fetched unit; otherwise only
                // units whose mac_address equals the gateway's exactly are kept.
                if (mNodeGateway == null || mNodeGateway.mac_address == "")
                {
                    mListNodeGroupUnit = list;
                }
                else
                {
                    mListNodeGroupUnit = list.Where(n => n.mac_address == mNodeGateway.mac_address).ToList();
                }

                RefreshDisplaySort();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Sets the sort button label and replaces the adapter's list with a freshly sorted copy of
        /// mListNodeGroupUnit, so switching orders never loses the fetch order.
        /// </summary>
        private void RefreshDisplaySort()
        {
            try
            {
                switch (eSortMethod)
                {
                    // None falls through to ascending address; for sortType 2, 1, 1 with iUnit_id
                    // 5, 9, 3 the order becomes (1,3), (1,9), (2,5).
                    case Const.eSortMethod.None:
                    case Const.eSortMethod.AddrAsc:
                        btnSortMenu.Text = "주소 ↑";
                        // Both address orders break ties by the numeric iUnit_id.
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderBy(i => i.sortType).ThenBy(i => i.iUnit_id).ToList();
                        break;
                    case Const.eSortMethod.AddrDesc:
                        btnSortMenu.Text = "주소 ↓";
                        // Both keys are reversed here, so units sharing a sortType list the higher
                        // iUnit_id first.
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderByDescending(i => i.sortType).ThenByDescending(i => i.iUnit_id).ToList();
                        break;
                    case Const.eSortMethod.LatestAsc:
                        btnSortMenu.Text = "등록순 ↑";
                        // LINQ ordering is stable, so units with equal create_time keep their
                        // fetch order.
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderBy(i => i.create_time).ToList();
                        break;
                    case Const.eSortMethod.LatestDesc:
                        btnSortMenu.Text = "등록순 ↓";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderByDescending(i => i.create_time).ToList();
                        break;
                    case Const.eSortMethod.NameAsc:
                        btnSortMenu.Text = "장치명 ↑";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderBy(i => i.unit_name).ToList();
                        break;
                    case Const.eSortMethod.NameDesc:
                        btnSortMenu.Text = "장치명 ↓";
                        mListGroupUnitAdapter.mListUnit = mListNodeGroupUnit.OrderByDescending(i => i.unit_name).ToList();
                        break;
                }
                // The whole list is redrawn because the adapter's list was replaced rather than
                // edited.
                mListGroupUnitAdapter.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);

            }
        }

        #region 리스너
        /// <summary>
        /// 리스트 OnLongClick
        /// </summary>
        /// <param name="viewHolder"></param>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            // Completes the configuration: stores the chosen unit's identifiers for this widget
            // id, refreshes the widget, and returns Ok with the widget id to the host.
            try
            {
                FuncSystem.Vibrator(this);

                ListUnitAdapter.UnitViewHolder holder = (ListUnitAdapter.UnitViewHolder)viewHolder;

                Dictionary<string, string> mEunmDevice = new Dictionary<string, string>();

                RemoteViews remoteView;
                AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(this);

                remoteView = new RemoteViews(this.PackageName, Resource.Layout.RemoteShopWidget);

                // The saved user ID is what getUserIDList preselects the next time this screen
                // opens; the gateway MAC is stored next to it.
                FuncSystem.setPreferences(this, Const.eSaveKey.widget_configure_user_id.ToString(), mNodeUser.userID);
                FuncSystem.setPreferences(this, Const.eSaveKey.widget_configure_gateway.ToString(), mNodeGateway.mac_address);

                Intent resultValue = new Intent();

                // Keys are suffixed with the widget id so each widget instance keeps its own unit,
                // type and MAC address.
                FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_unit_type.ToString()}_{mAppWidgetId}", holder.NodeItem.eUnitType.ToString());
                FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_key.ToString()}_{mAppWidgetId}", holder.NodeItem.unit_id);
                FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_mac_address.ToString()}_{mAppWidgetId}", holder.NodeItem.mac_address);


                // A function of zero or below is stored as an empty string, e.g. 0 gives "" and 3
                // gives "3".
                if (holder.NodeItem.function <= 0)
                {
                    FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_func.ToString()}_{mAppWidgetId}", "");
                }
                else
                {
                    FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_func.ToString()}_{mAppWidgetId}", holder.NodeItem.function.ToString());
                }


                // The register start address follows the same rule: zero or below is stored empty,
                // otherwise its number as text.
                if (holder.NodeItem.req_start_address <= 0)
                {
                    FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_reg_addr.ToString()}_{mAppWidgetId}", "");
                }
                else
                {
                    FuncSystem.setPreferences(this, $"{Const.eSaveKey.widget_reg_addr.ToString()}_{mAppWidgetId}", holder.NodeItem.req_start_address.ToString());
                }


                // The host reads the widget id from the result intent to know which widget was
                // configured.
                resultValue.PutExtra("appWidgetId", mAppWidgetId);

                Intent intent = new Intent("android.appwidget.action.APPWIDGET_UPDATE");
                int[] ids = new int[] { mAppWidgetId };
                // Pushes a fresh widget layout for this id before the update broadcast is sent.
                appWidgetManager.UpdateAppWidget(mAppWidgetId, remoteView);

                // Restricting the broadcast to this package and to the single widget id means only
                // this app's receivers handle the update, and only for the widget just configured.
                intent.SetAction("android.appwidget.action.APPWIDGET_UPDATE");
                intent.SetPackage(this.PackageName);
                intent.PutExtra("appWidgetId", mAppWidgetId);
                intent.PutExtra(AppWidgetManager.ExtraAppwidgetIds, ids);
                SendBroadcast(intent);


                // 시스템에게 넘겨줌.
                SetResult(Result.Ok, resultValue);
                // Finishing right after setting Ok hands the successful configuration back to the
                // host.
                Finish();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// A short press only vibrates and shows a hint to long-press the unit that the widget
        /// should use.
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                FuncSystem.Vibrator(this);
                FuncLog.ToastShort(this, "추가할 위젯을 길게 누르세요.");

            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }
        #endregion

    }
}
