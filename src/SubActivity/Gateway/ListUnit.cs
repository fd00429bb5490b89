/*
 * Shows the units of one gateway as a three-column grid and turns taps on a card into device
 * commands or settings screens. OnCreate wires the views, registers a DeviceControl both here and
 * in BeanFactory.Current, then calls Init, which builds the adapter and fills the gateway spinner
 * using the MAC address passed in the intent. Picking a gateway, pulling to refresh, resuming the
 * screen and each DeviceControl completion all lead to RefreshList. RefreshList reloads the
 * gateway's unit view and the stored unit list and hands both to the adapter through
 * RefreshDisplay. OnClick dispatches on the tapped unit's type to a confirm dialog, a
 * DeviceControl call or another activity. OnLongClick saves the pressed unit in mSelectNodeUnit
 * and opens a popup whose edit choice MenuLong_MenuItemClick handles.
 */
using System;
using System.Collections.Generic;
using PelteLin.Models;
using PelteLin.REST;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Adapters;
using PelteLin.SubActivity.Mode;
using PelteLin.SubActivity.Unit485;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using static Android.Widget.AdapterView;
using PelteLin.Process;
using System.Threading.Tasks;
using static Android.Provider.Settings;
using System.Data;
using static PelteLin.Adapters.ListGroupUnitAdapter;
using PelteLin.Simple;
using Xamarin.Essentials;

namespace PelteLin.SubActivity.Gateway
{
    /// <summary>
    /// Registered as an Android activity locked to portrait. It implements the adapter's click and
    /// long-click callbacks, so each tap on a card comes back to OnClick or OnLongClick.
    /// </summary>
    [Activity(Label = "ListUnit", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ListUnit : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// Gateway MAC address read from the "mac_address" intent extra; Init passes it to the
        /// spinner helper along with the spinner.
        /// </summary>
        private string mMACAddress = string.Empty;
        /// <summary>
        /// Group id given to the adapter and to the blank EDIT placeholder card. Nothing in this
        /// class assigns it, so it keeps its empty initial value.
        /// </summary>
        private string mGroupID = string.Empty;

        /// <summary>
        /// Gateway currently chosen in the spinner. RefreshList reads its mac_address, so
        /// MCboGateway_ItemSelected has to have set it before a reload can load anything.
        /// </summary>
        private NodeGateway mNodeGateway;

        /// <summary>
        /// Unit under the last long press. It is kept here because the popup menu handler only
        /// receives the menu item, not the card.
        /// </summary>
        private NodeUnit mSelectNodeUnit = new NodeUnit();
        /// <summary>
        /// Units shown for the selected gateway. RefreshList replaces the whole list, and
        /// RefreshDisplay hands the same instance to the adapter, so both refer to one list.
        /// </summary>
        public List<NodeUnit> mListGatewayUnit = new List<NodeUnit>();
        /// <summary>
        /// Stored unit list loaded from DMLStore, passed to the adapter next to the gateway's unit
        /// list.
        /// </summary>
        public List<NodeUnit> mListUnitCurrent = new List<NodeUnit>();

        private RecyclerView mRecyclerView;
        private Spinner mCboGateway;
        public ProgressBar mProgressBar;
        public TextView txtProgressBar;
        private SwipeRefreshLayout mSwipeRefreshLayout;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        private static ListUnit mThisActivity;

        public ListGroupUnitAdapter mListGroupUnitAdapter;

        /// <summary>
        /// Sends commands to devices. Its ControlComplete event triggers a refresh without a
        /// progress delay.
        /// </summary>
        private DeviceControl mDeviceControl;

        /// <summary>
        /// Sets up the screen and then awaits Init. Because this is an async void lifecycle
        /// override, every step sits inside try blocks that log exceptions instead of letting them
        /// escape.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.group_unit_list);

            try
            {
                // A missing extras bundle throws here. The activity is then asked to finish, but
                // execution still continues into the setup below.
                mMACAddress = Intent.Extras.GetString("mac_address");
            }
            catch (Exception errmsg)
            {
                System.Console.WriteLine(errmsg.StackTrace);
                Finish();
            }

            try
            {
                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.menu_left);
                mMenuRight = (ImageView)FindViewById(Resource.Id.menu_right);

                mCboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // Removing the handler before adding it keeps exactly one subscription, even if
                // this code runs again on the same spinner.
                mCboGateway.ItemSelected -= MCboGateway_ItemSelected;
                mCboGateway.ItemSelected += MCboGateway_ItemSelected;

                mProgressBar = (ProgressBar)FindViewById(Resource.Id.progressBar);

                mDeviceControl = new DeviceControl(this);
                // Published on BeanFactory.Current so other code can reach the same controller.
                // Each new ListUnit overwrites the previous one.
                BeanFactory.Current.DeviceControl = mDeviceControl;
                // Every completed device command refreshes the list through
                // MDeviceControl_ControlComplete.
                mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_navigate_before_orange_48dp);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_format_list_bulleted_orange_36dp);

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init finishes synchronously, so this await completes without yielding.
                await Init();
            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Back button: gives a short vibration, returns Result.Ok to the caller and closes the
        /// activity.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Each gateway selection stores the chosen NodeGateway and reloads that gateway's units.
        /// </summary>
        private async void MCboGateway_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                // SelectedItem is cast directly, so every item in the spinner has to be a
                // NodeGateway.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
                await RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Called when a device command finishes. It passes delay 0 and pShowProgress false and
        /// does not await, so the event handler returns at once while the reload runs.
        /// </summary>
        private void MDeviceControl_ControlComplete(object sender, bool e)
        {
            RefreshList(0, false);
        }

        /// <summary>
        /// Builds the grid and adapter synchronously and returns an already completed task.
        /// Failures are only logged, which leaves mListGroupUnitAdapter null, and RefreshDisplay
        /// then skips the adapter update.
        /// </summary>
        private Task Init()
        {
            try
            {
                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.recyclerView);
                mRecyclerView.HasFixedSize = false;
                DividerItemDecoration dividerItemDecoration = new DividerItemDecoration(mRecyclerView.Context, 1);

                // Three columns with items stacked vertically. The staggered layout lets cards of
                // different heights pack without gaps.
                StaggeredGridLayoutManager layoutManager = new StaggeredGridLayoutManager(3, StaggeredGridLayoutManager.Vertical);
                mRecyclerView.SetLayoutManager(layoutManager);

                // Fills the gateway spinner. The spinner field is passed by ref together with
                // mMACAddress.
                FuncControl.SpinnerGatewayList(ref mCboGateway, this, false, mMACAddress);

                // Starts empty. The adapter receives this list now and gets the loaded lists later
                // in RefreshDisplay.
                mListGatewayUnit = new List<NodeUnit>();

                mListGroupUnitAdapter = new ListGroupUnitAdapter(mGroupID, mListGatewayUnit, this, this);
                // In ACTION mode RefreshDisplay does not append the blank placeholder card that it
                // adds in EDIT mode.
                mListGroupUnitAdapter.eWorkMode = Const.eWorkMode.ACTION;
                mListGroupUnitAdapter.OnViewHolderBind += MListGroupUnitAdapter_OnViewHolderBind;

                mRecyclerView.SetAdapter(mListGroupUnitAdapter);
            }
            catch (Exception errMsg)
            {
                FuncLog.LogWrite(errMsg);
            }

            return Task.CompletedTask;
        }

        private void MListGroupUnitAdapter_OnViewHolderBind(object sender, int e)
        {
        }

        /// <summary>
        /// Pull-to-refresh. It clears the refreshing indicator at once, records the current network
        /// type and name in BeanFactory.NetworkState, then reloads, so the progress bar shows the
        /// wait instead. Refreshing is cleared again after the try block, so it stays off even when
        /// the reload throws.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mSwipeRefreshLayout.Refreshing = false;
                BeanFactory.NetworkState.NetworkType = FuncSystem.getNetworkType(this);
                BeanFactory.NetworkState.NetworkName = FuncSystem.getNetworkName(this);

                await RefreshList();

            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
            }
            mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Reloads each time the screen returns to the foreground, so changes made in the settings
        /// or edit activities launched from here show up when they close.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            await RefreshList();
        }

        /// <summary>
        /// Public entry that reloads the list and then forces a full redraw of every card;
        /// exceptions are only logged.
        /// </summary>
        public async Task ActionMode()
        {
            try
            {
                await RefreshList();
                mListGroupUnitAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Loads the selected gateway's units and the stored unit list, then pushes both to the
        /// adapter. The progress bar is visible during the load and is hidden in finally whatever
        /// happens. Without Internet access nothing is loaded and the previous cards stay on
        /// screen.
        /// </summary>
        public async Task RefreshList(int pDelayed = 500, bool pShowProgress = true)
        {
            try
            {
                // If the app is flagged for restart, the activity is asked to finish, but the rest
                // of this call still runs.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                FuncLog.LogWrite("ListUnit RefreshList");

                // Any state other than NetworkAccess.Internet, including local-only access, counts
                // as offline here.
                NetworkAccess networkAccess = FuncNetwork.isNetworkState(this);
                if (networkAccess != NetworkAccess.Internet)
                {
                    mProgressBar.Visibility = ViewStates.Gone;
                    return;
                }

                mProgressBar.Visibility = ViewStates.Visible;

                // Synchronous read of the current unit view for the selected gateway's MAC
                // address. A null result is treated as a failed server call below.
                mListGatewayUnit = DMLGateway.GetViewListCurrent(mNodeGateway.mac_address);

                // The stored unit list is loaded asynchronously after the gateway list.
                mListUnitCurrent = await DMLStore.GetListUnitAsync();

                // A null gateway list shows an alert on BeanFactory.Current.MainActivity rather
                // than on this activity and leaves the displayed cards unchanged.
                if (mListGatewayUnit == null)
                {
                    FuncLog.Alert(BeanFactory.Current.MainActivity, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                }
                else
                {
                    // pShowProgress is passed as false, and RefreshDisplay does not touch this
                    // screen's progress bar.
                    await RefreshDisplay(false);
                }

            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
            }
            finally
            {
                mProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Hands the loaded lists to the adapter and redraws the grid. The adapter is given the
        /// same list instance as mListGatewayUnit, so the EDIT placeholder added below also appears
        /// in that field. Nothing is awaited, so the method completes synchronously.
        /// </summary>
        public async Task RefreshDisplay(bool pShowProgress = true)
        {
            try
            {
                if (mListGatewayUnit == null)
                {
                    // On a null list, this hides the main activity's progress bar, the same
                    // activity RefreshList alerts on, not this screen's bar.
                    BeanFactory.Current.MainActivity.progressBar.Visibility = ViewStates.Gone;
                    return;
                }
                else if (mListGatewayUnit != null && mListGroupUnitAdapter != null)
                {
                    mListGroupUnitAdapter.mListGroupUnit = mListGatewayUnit;
                    mListGroupUnitAdapter.mListUnitCurrent = mListUnitCurrent;

                    if (mListGroupUnitAdapter.eWorkMode == Const.eWorkMode.EDIT)
                    {
                        // In EDIT mode a BLANK card is appended as the last item, giving an empty
                        // slot at the end of the grid. OnClick ignores BLANK cards, and
                        // OnLongClick shows no menu for them.
                        NodeUnit lastItem = new NodeUnit(mGroupID, Const.eCardViewState.BLANK, Const.eUnitType.BLANK, "빈 공간", 9999);
                        mListGroupUnitAdapter.mListGroupUnit.Add(lastItem);
                    }
                    mListGroupUnitAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
                BeanFactory.Current.MainActivity.progressBar.Visibility = ViewStates.Gone;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Routes a tap on a card by its unit type. Types without a tap action return at once,
        /// before any vibration. Otherwise the card must be connected, a UNIT485 unit must not be
        /// timed out, and the unit's expiration check must pass. Most control types then ask for
        /// confirmation when isUseConfirm is set and act directly when it is not; FOX_2001FR and
        /// DSFOX_XR10 open settings activities instead. Any exception is logged and hides the
        /// progress bar.
        /// </summary>
        public async void OnClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // Main-looper handler used to post a delayed full reload after relay commands sent
                // to units that have a ref_mac_address.
                Android.OS.Handler refreshHandler = new Android.OS.Handler(Looper.MainLooper);

                // Default intent. Only the FOX_2001FR and DSFOX_XR10 branches launch an activity,
                // and both replace this intent first.
                Intent intent = new Intent(this, typeof(SettingFOX_2001FR));

                DeviceViewHolder deviceHolder = (DeviceViewHolder)viewHolder;
                // Stored globally so code outside this activity can reach the tapped card.
                BeanFactory.Current.deviceViewHolder = deviceHolder;

                // These types have no tap action here, so the tap ends before the vibration and
                // gives no feedback.
                if (deviceHolder.NodeItem.eUnitType == Const.eUnitType.BLANK ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.NONE ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.ADD ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.WIND_DIRECTION ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.TX_R4_16 ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.WIND_SPEED ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.FX_R4 ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.PR_3000_FXJT_N01 ||
                    deviceHolder.NodeItem.eUnitType == Const.eUnitType.PR_3000_FSJT_N01)
                {
                    return;
                }

                FuncSystem.Vibrator(this, 20);

                // Board connection is checked before the location-specific timeout check.
                if (deviceHolder.NodeItem.isConnectionState == false)
                {
                    FuncLog.Alert(this, "접속되지 않은 보드는 제어 할 수 없습니다.");
                    return;
                }

                // Only UNIT485-located units are checked for a timeout; other locations skip this
                // check.
                if (deviceHolder.NodeItem.eUnitLocation == Const.eUnitLocation.UNIT485)
                {
                    if (deviceHolder.NodeItem.isTimeOut == true)
                    {
                        FuncLog.Alert(this, "접속되지 않은 기기는 제어 할 수 없습니다.");
                        return;
                    }
                }

                if (deviceHolder.NodeItem.isValidationOfExpiration == false)
                {
                    FuncLog.Alert(this, "사용 기한이 종료 되었습니다.");
                    return;
                }

                // One builder serves every branch. The dialog is created again after the buttons
                // are set, because a dialog created earlier would not include them.
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetTitle(string.Format("{0}", "권한 확인"));

                Android.App.Dialog dialog = alert.Create();

                switch (deviceHolder.NodeItem.eUnitType)
                {
                    // With an io_toggle_time above zero, the message asks to send a signal.
                    // Otherwise it names the opposite of the current state: when isRelayState is
                    // true, stateOffDesc is shown as the action.
                    case Const.eUnitType.RELAY:
                        {
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                if (deviceHolder.DataNodeUnit.io_toggle_time > 0)
                                {
                                    alert.SetMessage(string.Format("{0}{1}", deviceHolder.DataNodeUnit.unit_name, "에 신호를 전달 하시겠습니까?"));
                                }
                                else
                                {
                                    alert.SetMessage(string.Format("{0}의 {1} {2}", deviceHolder.DataNodeUnit.unit_name, deviceHolder.DataNodeUnit.isRelayState == true ? deviceHolder.DataNodeUnit.stateOffDesc : deviceHolder.DataNodeUnit.stateOnDesc, "하시겠습니까?"));
                                }

                                // The negative button only dismisses the dialog; the return leaves
                                // just the delegate.
                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    // A true result from ProcessPower redraws only this card at
                                    // NodeItem.position. isRelayState is not changed here.
                                    if (mDeviceControl.ProcessPower(deviceHolder.DataNodeUnit, 1000, false, true, this) == true)
                                    {
                                        mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                    }
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                if (mDeviceControl.ProcessPower(deviceHolder.DataNodeUnit, 1000, false, true, this) == true)
                                {
                                    mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                }
                            }
                        }
                        break;
                    case Const.eUnitType.IR:
                        {
                            // IR commands show the progress bar and ignore ProcessIR's result, so
                            // this branch never hides the bar itself.
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                alert.SetMessage(string.Format("{0}의 {1}", deviceHolder.DataNodeUnit.unit_name, "실행 하시겠습니까?"));

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    mProgressBar.Visibility = ViewStates.Visible;
                                    mDeviceControl.ProcessIR(deviceHolder.DataNodeUnit, 1000, true, false, this);
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                mProgressBar.Visibility = ViewStates.Visible;
                                mDeviceControl.ProcessIR(deviceHolder.DataNodeUnit, 1000, true, false, this);
                            }
                        }
                        break;
                    case Const.eUnitType.ENVIRONMENT_SENSOR:
                        {
                            // Only a SUPPLY-purpose sensor with function 2 offers to reset its
                            // accumulated flow data; other environment sensors do nothing on tap.
                            // The command addresses the sensor as iUnit_id minus 90, so iUnit_id
                            // 91 gives 1, and passes 10000 as its wait.
                            if (deviceHolder.DataNodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString() &&
                                deviceHolder.DataNodeUnit.function == 2)
                            {
                                alert.SetMessage(string.Format("{0}의 {1}", deviceHolder.DataNodeUnit.unit_name, "유량의 누적 데이터를 초기화 하시겠습니까?"));

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    mDeviceControl.CommandControlller(deviceHolder.DataNodeUnit, Const.eCMDPowerController.INIT_SENS, deviceHolder.DataNodeUnit.iUnit_id - 90, 0, 10000, true, true, this);
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                        }
                        break;
                    case Const.eUnitType.EXT:
                        {
                            // The confirmed path passes true, false to ProcessExt, shows the
                            // progress bar and hides it again if the call returns false. The
                            // direct path passes false, true and never shows the bar.
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                alert.SetMessage(string.Format("{0} - {1}을(를) 실행 하시겠습니까?", deviceHolder.DataNodeUnit.unit_name, deviceHolder.DataNodeUnit.ir_action_name));

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    mProgressBar.Visibility = ViewStates.Visible;
                                    if (mDeviceControl.ProcessExt(deviceHolder.DataNodeUnit, 1000, true, false, this) == true)
                                    {
                                        mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                    }
                                    else
                                    {
                                        mProgressBar.Visibility = ViewStates.Gone;
                                    }
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                if (mDeviceControl.ProcessExt(deviceHolder.DataNodeUnit, 1000, false, true, this) == true)
                                {
                                    mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                }
                            }
                        }
                        break;
                    case Const.eUnitType.SCHEDULE_RELAY:
                        {
                            // Schedule relays and schedule IRs use a 2000 wait and ignore the
                            // call's result, so the card is not redrawn from this branch.
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                alert.SetMessage(string.Format("{0}의 {1}", deviceHolder.DataNodeUnit.unit_name, "실행 하시겠습니까?"));

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    mDeviceControl.ProcessPowerSchedule(deviceHolder.DataNodeUnit, 2000, true, true, this);
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                mDeviceControl.ProcessPowerSchedule(deviceHolder.DataNodeUnit, 2000, true, true, this);
                            }
                        }
                        break;
                    case Const.eUnitType.SCHEDULE_IR:
                        {
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                alert.SetMessage(string.Format("{0}의 {1}", deviceHolder.DataNodeUnit.unit_name, "실행 하시겠습니까?"));

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    mDeviceControl.ProcessIRSchedule(deviceHolder.DataNodeUnit, 2000, true, true, this);
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                mDeviceControl.ProcessIRSchedule(deviceHolder.DataNodeUnit, 2000, true, true, this);
                            }
                        }
                        break;
                    case Const.eUnitType.SCHEDULE_UNIT485:
                        {
                            // On success the local isRelayState is flipped before the card is
                            // redrawn, so the card shows the new state without a reload. On
                            // failure the progress bar is hidden again.
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                alert.SetMessage(string.Format("{0}의 {1}", deviceHolder.DataNodeUnit.unit_name, "실행 하시겠습니까?"));

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    mProgressBar.Visibility = ViewStates.Visible;
                                    if (mDeviceControl.ProcessUnit485Schedule(deviceHolder.DataNodeUnit, 2000, true, false, this) == true)
                                    {
                                        if (deviceHolder.DataNodeUnit.isRelayState == true)
                                        {
                                            deviceHolder.DataNodeUnit.isRelayState = false;
                                        }
                                        else
                                        {
                                            deviceHolder.DataNodeUnit.isRelayState = true;
                                        }
                                        mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                    }
                                    else
                                    {
                                        mProgressBar.Visibility = ViewStates.Gone;
                                    }
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                mProgressBar.Visibility = ViewStates.Visible;

                                if (mDeviceControl.ProcessUnit485Schedule(deviceHolder.DataNodeUnit, 2000, true, false, this) == true)
                                {
                                    if (deviceHolder.DataNodeUnit.isRelayState == true)
                                    {
                                        deviceHolder.DataNodeUnit.isRelayState = false;
                                    }
                                    else
                                    {
                                        deviceHolder.DataNodeUnit.isRelayState = true;
                                    }
                                    mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                }
                                else
                                {
                                    mProgressBar.Visibility = ViewStates.Gone;
                                }
                            }
                        }
                        break;
                    // These relay board types share one path through ProcessUnit485Relay.
                    case Const.eUnitType.WANGJO_RELAY8:
                    case Const.eUnitType.SIEM_2000F3R:
                    case Const.eUnitType.SIEM_2000FR:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.SAM_7001:
                    case Const.eUnitType.SDS_G411:
                        {
                            // A unit whose ref_mac_address is not the empty string gets 2000
                            // instead of 1000. This value is both the command wait and the delay
                            // before the follow-up reload.
                            int waitTime = 1000;
                            if (deviceHolder.DataNodeUnit.ref_mac_address != string.Empty)
                            {
                                waitTime = 2000;
                            }

                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                if (deviceHolder.DataNodeUnit.io_toggle_time > 0)
                                {
                                    alert.SetMessage(string.Format("{0}{1}", deviceHolder.DataNodeUnit.unit_name, "에 신호를 전달 하시겠습니까?"));
                                }
                                else
                                {
                                    alert.SetMessage(string.Format("{0}의 전원을 {1} {2}", deviceHolder.DataNodeUnit.unit_name, deviceHolder.DataNodeUnit.isRelayState == true ? deviceHolder.DataNodeUnit.stateOffDesc : deviceHolder.DataNodeUnit.stateOnDesc, "하시겠습니까?"));
                                }

                                alert.SetNegativeButton("취소", delegate
                                {
                                    return;
                                });
                                alert.SetPositiveButton("확인", delegate
                                {
                                    // On success the local relay state is flipped first, so the
                                    // redrawn card shows the new state.
                                    if (mDeviceControl.ProcessUnit485Relay(deviceHolder.DataNodeUnit, waitTime, false, true, this) == true)
                                    {
                                        if (deviceHolder.DataNodeUnit.isRelayState == true)
                                        {
                                            deviceHolder.DataNodeUnit.isRelayState = false;
                                        }
                                        else
                                        {
                                            deviceHolder.DataNodeUnit.isRelayState = true;
                                        }

                                        // Units with a ref_mac_address get a full list reload,
                                        // posted waitTime milliseconds later, instead of a
                                        // single-card redraw. For example, waitTime 2000 posts the
                                        // reload two seconds after success.
                                        if (deviceHolder.DataNodeUnit.ref_mac_address != string.Empty)
                                        {
                                            Action action = async delegate
                                            {
                                                // RefreshList is not awaited. Its own try and
                                                // finally handle errors and the progress bar.
                                                RefreshList(500, true);
                                            };
                                            refreshHandler.PostDelayed(action, waitTime);
                                        }
                                        else
                                        {
                                            mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                        }
                                    }
                                });
                                dialog = alert.Create();
                                dialog.Show();
                            }
                            else
                            {
                                if (mDeviceControl.ProcessUnit485Relay(deviceHolder.DataNodeUnit, waitTime, false, true, this) == true)
                                {
                                    if (deviceHolder.DataNodeUnit.isRelayState == true)
                                    {
                                        deviceHolder.DataNodeUnit.isRelayState = false;
                                    }
                                    else
                                    {
                                        deviceHolder.DataNodeUnit.isRelayState = true;
                                    }
                                    if (deviceHolder.DataNodeUnit.ref_mac_address != string.Empty)
                                    {
                                        Action action = async delegate
                                        {
                                            RefreshList(500, true);
                                        };
                                        refreshHandler.PostDelayed(action, waitTime);
                                    }
                                    else
                                    {
                                        mListGroupUnitAdapter.NotifyItemChanged(deviceHolder.NodeItem.position);
                                    }
                                }
                            }
                        }
                        break;
                    case Const.eUnitType.FOX_2001FR:
                        {
                            // Only users with Operation or Manager rights open the settings
                            // screen. For others, break leaves the switch, so the tap does nothing
                            // beyond the vibration.
                            if (BeanFactory.User.UserAuth.Operation == false && BeanFactory.User.UserAuth.Manager == false)
                            {
                                break;
                            }

                            intent = new Intent(this, typeof(SettingFOX_2001FR_Main));
                            intent.PutExtra("mac_address", deviceHolder.DataNodeUnit.mac_address);
                            intent.PutExtra("unit_type", deviceHolder.DataNodeUnit.unit_type);
                            intent.PutExtra("unit_name", deviceHolder.DataNodeUnit.unit_name);
                            intent.PutExtra("unit_id", deviceHolder.DataNodeUnit.unit_id);

                            // Request code 0. No result handler is shown here; OnResume reloads
                            // the list when the settings screen closes.
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    case Const.eUnitType.DSFOX_XR10:
                        {
                            // Same rights check as FOX_2001FR. The same four extras identify the
                            // unit to the settings screen.
                            if (BeanFactory.User.UserAuth.Operation == false && BeanFactory.User.UserAuth.Manager == false)
                            {
                                break;
                            }

                            intent = new Intent(this, typeof(SettingDSFOX_XR10));
                            intent.PutExtra("mac_address", deviceHolder.DataNodeUnit.mac_address);
                            intent.PutExtra("unit_type", deviceHolder.DataNodeUnit.unit_type);
                            intent.PutExtra("unit_name", deviceHolder.DataNodeUnit.unit_name);
                            intent.PutExtra("unit_id", deviceHolder.DataNodeUnit.unit_id);

                            StartActivityForResult(intent, 0);
                        }
                        break;
                    case Const.eUnitType.TX_R4_0711:
                    case Const.eUnitType.TM_F_0711:
                        {
                            NodeUnit nodeUnit = deviceHolder.DataNodeUnit;
                            // Asks for a number prefilled with reg_val, passing -32765 and 65535
                            // as bounds. A value outside that range gets a toast showing the
                            // range, and nothing is sent.
                            int inputValue = await FuncWidgets.AlertNumberAsync(this, "데이터 등록", string.Format("{0}의 데이터를 등록 하시겠습니까?", nodeUnit.unit_name), -32765, 65535, nodeUnit.reg_val);

                            if (inputValue >= -32765 && inputValue <= 65535)
                            {
                                // The SETTING entry of ctrl485ControlCommand supplies two format
                                // strings: codeValue is filled with iUnit_id to build the command,
                                // and codeValue2 is filled with the input to build the value.
                                NodeCode settingCode = nodeUnit.ctrl485ControlCommand.Find(code => code.subKey == Const.eCtrl485Command.SETTING.ToString());
                                string command = string.Format(settingCode.codeValue, nodeUnit.iUnit_id);
                                string value = string.Format(settingCode.codeValue2, inputValue.ToString());

                                mProgressBar.Visibility = ViewStates.Visible;
                                // No activity is passed as the last argument, and the progress bar
                                // is hidden here only when the call returns false.
                                if (mDeviceControl.CommandControl485(nodeUnit.mac_address, nodeUnit.iUnit_id, command, value, 0, 2000, true, false, null) == false)
                                {
                                    mProgressBar.Visibility = ViewStates.Gone;
                                }
                            }
                            else
                            {
                                FuncLog.ToastLong(this, string.Format("{0} ~ {1} 까지만 입력이 가능합니다.", -32765, 65535));
                            }
                        }
                        break;
                    case Const.eUnitType.AUTO_MODE:
                    case Const.eUnitType.AUTO_MODE_NEW:
                        {
                            // Here isUseConfirm reflects whether automatic operation is currently
                            // on. When it is true the dialog offers to turn it off, when false to
                            // turn it on, and the confirmed setting is its negation. Unlike the
                            // other branches, this dialog is always shown.
                            if (deviceHolder.DataNodeUnit.isUseConfirm == true)
                            {
                                alert.SetMessage(string.Format("{0}{1}", deviceHolder.DataNodeUnit.unit_name, "에 자동 동작을  미사용 하시겠습니까?"));
                            }
                            else
                            {
                                alert.SetMessage(string.Format("{0}의 자동 동작을  {1} {2}", deviceHolder.DataNodeUnit.unit_name, "사용", "하시겠습니까?"));
                            }

                            alert.SetNegativeButton("취소", delegate
                            {
                                return;
                            });
                            alert.SetPositiveButton("확인", delegate
                            {
                                NodeModeSetting modeSetting = new NodeModeSetting();
                                // The gateway is looked up in the cached BeanFactory gateway list
                                // by the unit's MAC address; Find yields null when no gateway
                                // matches.
                                NodeGateway nodeGateway = BeanFactory.Current.listGateway.Find(n => n.mac_address == deviceHolder.DataNodeUnit.mac_address);
                                modeSetting.nodeGateway = nodeGateway;
                                modeSetting.macAddress = deviceHolder.DataNodeUnit.mac_address;
                                // The unit_id is used as the event key, and position is fixed at
                                // 0.
                                modeSetting.eventKey = deviceHolder.DataNodeUnit.unit_id;
                                modeSetting.isUse = !deviceHolder.DataNodeUnit.isUseConfirm;
                                modeSetting.position = 0;

                                // 3000 is passed as the wait, and no card is redrawn here.
                                mDeviceControl.ProcessEventUseFlag(modeSetting, 3000);
                            });
                            dialog = alert.Create();
                            dialog.Show();
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
                mProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Remembers the pressed unit. For types other than the listed IR, schedule, EXT and
        /// placeholder ones, it shows an edit popup to users with Operation or Manager rights.
        /// Other users, and the excluded types, only get the log entry.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                Intent intent = new Intent(this, typeof(AutoAdd));
                intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                DeviceViewHolder deviceHolder = (DeviceViewHolder)viewHolder;
                // Saved before the type check, so the menu handler always sees the most recently
                // pressed unit.
                mSelectNodeUnit = deviceHolder.NodeItem;

                if (mSelectNodeUnit.eUnitType != Const.eUnitType.SA_IR1 &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.SCHEDULE_IR &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.SCHEDULE_RELAY &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.EXT &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.ADD &&
                    mSelectNodeUnit.eUnitType != Const.eUnitType.BLANK)
                {
                    if (BeanFactory.User.UserAuth.Operation == true || BeanFactory.User.UserAuth.Manager == true)
                    {
                        //컨텍스트 메뉴(PopuUp)
                        AndroidX.AppCompat.Widget.PopupMenu popup = new AndroidX.AppCompat.Widget.PopupMenu(this, deviceHolder.cardView);
                        popup.Inflate(Resource.Menu.unit_delete_edit_context);

                        // The delete item is hidden, so edit is the only choice in this popup.
                        popup.Menu.FindItem(Resource.Id.action_unit_delete).SetVisible(false);

                        // Each long press builds a new popup with its own subscription, so a given
                        // popup calls the handler once per selection.
                        popup.MenuItemClick += MenuLong_MenuItemClick;
                        popup.Show();
                    }
                }

                FuncLog.LogWrite("OnLongClick");
            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
            }
            finally
            {
            }
        }

        //Long click -> menu click
        private async void MenuLong_MenuItemClick(object sender, AndroidX.AppCompat.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            // Handles the edit choice from the long-press popup for mSelectNodeUnit. The target
            // screen and extras depend on the unit type, and all of them open in UPDATE mode.
            FuncSystem.Vibrator(this, 30);

            try
            {
                Intent intent = new Intent(this, typeof(AutoAdd));
                intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                switch (e.Item.ItemId)
                {
                    case Resource.Id.action_unit_edit:
                        {
                            // Loading the group unit list starts at once but is awaited only on
                            // the branches that need it.
                            Task<List<NodeUnit>> task = DMLGroup.GetViewListUnitAsync();

                            if (mSelectNodeUnit.eUnitType == Const.eUnitType.AUTO_MODE ||
                                mSelectNodeUnit.eUnitType == Const.eUnitType.AUTO_MODE_NEW)
                            {
                                // Auto-mode units put the loaded list in
                                // BeanFactory.Current.listNodeUnit and open AutoAdd, with the
                                // unit_id passed as the schedule key.
                                List<NodeUnit> resultUnitList = await task;
                                BeanFactory.Current.listNodeUnit = resultUnitList;

                                intent.PutExtra("mac_address", mSelectNodeUnit.mac_address);
                                intent.PutExtra("schedule_key", mSelectNodeUnit.unit_id);
                                intent.PutExtra("mode", Const.eMode.UPDATE.ToString());

                                FuncSystem.ShowActivity(this, intent);
                            }
                            else if (mSelectNodeUnit.eUnitType == Const.eUnitType.SA_IR1 ||
                                     mSelectNodeUnit.eUnitType == Const.eUnitType.SCHEDULE_IR ||
                                     mSelectNodeUnit.eUnitType == Const.eUnitType.SCHEDULE_RELAY)
                            {

                            }
                            else if (mSelectNodeUnit.eUnitType == Const.eUnitType.SCHEDULE_UNIT485)
                            {
                                // UNIT485 schedules open ScheduleData2 instead of AutoAdd and do
                                // not wait for the unit list.
                                intent = new Intent(this, typeof(ScheduleData2));
                                intent.PutExtra("mac_address", mSelectNodeUnit.mac_address);
                                intent.PutExtra("schedule_key", mSelectNodeUnit.unit_id);
                                intent.PutExtra("mode", Const.eMode.UPDATE.ToString());

                                FuncSystem.ShowActivity(this, intent);
                            }
                            else if (mSelectNodeUnit.eUnitType != Const.eUnitType.EXT &&
                                     mSelectNodeUnit.eUnitType != Const.eUnitType.ADD &&
                                     mSelectNodeUnit.eUnitType != Const.eUnitType.BLANK)
                            {
                                // Other editable units put the loaded list in
                                // BeanFactory.Current.registerListUnit and open the unit Add
                                // screen for this unit.
                                List<NodeUnit> resultUnitList = await task;
                                BeanFactory.Current.registerListUnit = resultUnitList;

                                intent = new Intent(this, typeof(SubActivity.Unit.Add));
                                intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                                intent.PutExtra("mac_address", mSelectNodeUnit.mac_address);
                                intent.PutExtra("unit_type", mSelectNodeUnit.unit_type);
                                intent.PutExtra("unit_id", mSelectNodeUnit.unit_id);

                                // Sensors always open with func "1" and reg_addr "0". Other units
                                // pass their own function and start address as strings.
                                if (mSelectNodeUnit.eUnitType == Const.eUnitType.SENSOR ||
                                    mSelectNodeUnit.eUnitType == Const.eUnitType.ENVIRONMENT_SENSOR)
                                {
                                    intent.PutExtra("reg_addr", "0");
                                    intent.PutExtra("func", "1");
                                }
                                else
                                {
                                    intent.PutExtra("func", mSelectNodeUnit.function.ToString());
                                    intent.PutExtra("reg_addr", mSelectNodeUnit.req_start_address.ToString());
                                }

                                // create_time is passed along with the identifying extras.
                                intent.PutExtra("create_time", mSelectNodeUnit.create_time);

                                FuncSystem.ShowActivity(this, intent);
                            }
                        }
                        break;
                }
            }
            catch (Exception errmsg)
            {
                FuncLog.LogWrite(errmsg);
            }
            finally
            {
            }
        }
    }
}
