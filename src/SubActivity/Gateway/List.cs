/*
 * Shows the gateway list screen: it loads gateways through DMLGateway, keeps those with an empty
 * deviceModel, binds them to a ListGatewayAdapter, and saves drag-reordered positions when the
 * list is refreshed, the back key is pressed or the activity stops. The title-bar right button
 * either opens the add screen or, in delete mode, confirms and deletes gateways. A per-row popup
 * menu, built by ShowPopupMenu and handled by the nested listener, opens edit screens or sends
 * device commands after a phone-number check. It also runs firmware updates and a three-step
 * current calibration that chains CheckCurrent, CheckPowerOn and CheckPowerOff through dialogs and
 * two fields that hold ADC readings.
 */
using Android.App;
using Android.Views.InputMethods;
using Android.Views;
using Android.OS;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.SubActivity.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using static PelteLin.Common.FuncControl;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Content;
using Android.Runtime;
using Xamarin.Essentials;

namespace PelteLin.SubActivity.Gateway
{
    /// <summary>
    /// Activity for gateway management, registered with Android by the attribute; it is its own
    /// long-click and click listener for rows through the Simple interfaces.
    /// </summary>
    [Activity(Label = "Gateway List")]
    public class List : AndroidX.AppCompat.App.AppCompatActivity, Simple.IOnLongClickListener, Simple.IOnClickListener
    {
        /// <summary>
        /// Pull-to-refresh container; its Refresh event is wired in OnCreate and reloads the list.
        /// </summary>
        private SwipeRefreshLayout swipeRefreshLayout;

        private ImageView mMenuLeft;
        /// <summary>
        /// Static because the nested MyOnMenuItemClickListener changes its icon directly, and a
        /// nested class can reach an outer member without an instance only when that member is
        /// static.
        /// </summary>
        private static ImageView mMenuRight;
        /// <summary>
        /// Single-column list of gateways; its adapter and drag helper are attached in Init.
        /// </summary>
        private RecyclerView mRecyclerView;

        private TextView mTxtTitle;

        private View mView;
        /// <summary>
        /// Working gateway list; RefreshList replaces this reference with a fresh fetch and hands
        /// the same list to the adapter, so both point at one list after each refresh.
        /// </summary>
        private List<NodeGateway> mList = new List<NodeGateway>();
        /// <summary>
        /// RUN-state ADC samples filled by CheckPowerOn and read later by CheckPowerOff, so the two
        /// steps share state through this field and must run in that order.
        /// </summary>
        private List<NodeIRADCTemporarily> mListIRAdcOn = new List<NodeIRADCTemporarily>();
        /// <summary>
        /// STOP-state ADC samples filled and read only by CheckPowerOff.
        /// </summary>
        private List<NodeIRADCTemporarily> mListIRAdcOff = new List<NodeIRADCTemporarily>();


        /// <summary>
        /// Adapter holding the displayed list, the work mode (NONE or DELETE) and the
        /// positionChange flag that marks a pending reorder to persist.
        /// </summary>
        private ListGatewayAdapter mListAdapter;
        /// <summary>
        /// Drag/swipe callback bound to the adapter; swipeEnabled is turned off while the list is
        /// in delete mode and back on when it leaves it.
        /// </summary>
        private ItemTouchHelperCallback mItemTouchHelperCallback;
        private ItemTouchHelper mItemTouchHelper;

        /// <summary>
        /// Spinner shown during list loads and deletion; every use checks for null before touching
        /// it.
        /// </summary>
        public ProgressBar progressBar;
        /// <summary>
        /// Status text inside layProgressBar, updated with progress and ADC readings during
        /// firmware updates and current checks.
        /// </summary>
        public TextView txtProgressBar;
        public LinearLayout layProgressBar;
        /// <summary>
        /// Async void lifecycle override: the layout is inflated and the swipe handler wired before
        /// Init looks up the remaining views.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The inflated root is kept in mView as well as set as the content view.
            View view = (LayoutInflater.From(this).Inflate(Resource.Layout.sub_gateway_list, null));
            mView = view;
            SetContentView(view);

            layProgressBar = (LinearLayout)FindViewById(Resource.Id.layProgressBar);
            progressBar = (ProgressBar)FindViewById(Resource.Id.progressBar);
            txtProgressBar = (TextView)FindViewById(Resource.Id.txtProgressBar);
            swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

            // Init holds no await, so it finishes synchronously here, and the adapter exists
            // before OnResume calls RefreshList.
            await Init();
        }

        /// <summary>
        /// Finds the title bar and list views, sets icons and title, and builds the adapter over
        /// the still empty mList plus the touch helper; any failure is logged and leaves later
        /// fields null.
        /// </summary>
        private async Task Init()
        {
            try
            {
                mTxtTitle = (TextView)FindViewById(Resource.Id.mTxtTitle);

                mMenuLeft = (ImageView)FindViewById(Resource.Id.btnMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.btnMenuRight);
                mMenuLeft.SetBackgroundResource(Resource.Mipmap.icomoon_back);
                mMenuRight.SetBackgroundResource(Resource.Mipmap.edit);

                mTxtTitle.Text = "게이트웨이 관리";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mRecyclerView = (RecyclerView)FindViewById(Resource.Id.mRecyclerView);
                // A staggered grid with one span in vertical orientation lays the rows out as a
                // single column.
                var layoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                mRecyclerView.SetLayoutManager(layoutManager);
                // The adapter starts on the empty mList; data arrives only when RefreshList runs
                // from OnResume.
                mListAdapter = new ListGatewayAdapter(mList, this);
                // Row taps and the per-row menu button are routed to the two handlers below; the
                // int argument is not used by either.
                mListAdapter.ItemClick += MGatewayAdapter_ItemClick;
                mListAdapter.ItemMenuClick += MGatewayAdapter_ItemMenuClick;
                mRecyclerView.SetAdapter(mListAdapter);

                // The touch helper drives drag reordering through the adapter, which is why
                // reorders are tracked on the adapter's positionChange flag and list.
                mItemTouchHelperCallback = new ItemTouchHelperCallback(mListAdapter);
                mItemTouchHelper = new ItemTouchHelper(mItemTouchHelperCallback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            }
            catch (Exception ex)
            {
                // Setup failures are only logged, so the screen can open with some views unwired.
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Right title-bar button: in DELETE mode it asks for confirmation and deletes, otherwise
        /// it opens the Gateway.Add screen.
        /// </summary>
        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                InputMethodManager imm = (InputMethodManager)GetSystemService(Activity.InputMethodService);
                EditText edtPassword = new EditText(this);

                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);

                // DELETE mode is entered from the row popup menu (menu_work_delete) and left here
                // after a delete or in OnBackPressed.
                if (mListAdapter.eWorkMode == Const.eWorkMode.DELETE)
                {
                    alert.SetTitle(String.Format("{0}", "게이트웨이 제거"));
                    alert.SetMessage(String.Format("선택한 게이트웨이 정보를 제거 하시겠습니까?\r\n"));
                    // The same EditText, set up by FuncWidgets.PasswordPhoneNumber, is the
                    // dialog's only content view and is read when the positive button is pressed.
                    FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                    alert.SetView(edtPassword);
                    // The keyboard is forced open before the dialog appears and toggled again in
                    // each button handler so it closes with the dialog.
                    imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                    alert.SetPositiveButton("확인", async delegate (object senderAlert, DialogClickEventArgs args)
                    {
                        string pwd = edtPassword.Text;
                        imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                        // The typed text must pass FuncAuth.CheckPhoneLastNumber; otherwise only
                        // an alert is shown and nothing is deleted or reset.
                        if (FuncAuth.CheckPhoneLastNumber(pwd))
                        {
                            if (progressBar != null)
                            {
                                progressBar.Visibility = ViewStates.Visible;
                            }

                            // The delete call runs on a worker thread while the spinner shows; the
                            // whole current mList is passed, and which entries are removed is left
                            // to DMLGateway.DeleteControllerList.
                            bool ret = await Task.Run(() =>
                            {
                                return DMLGateway.DeleteControllerList(mList);
                            });

                            if (progressBar != null)
                            {
                                progressBar.Visibility = ViewStates.Gone;
                            }

                            if (ret)
                            {
                                FuncLog.ToastShort(this, "게이트웨이 정보를 성공적으로 제거 하였습니다.");
                            }
                            else
                            {
                                FuncLog.Alert(this, "게이트웨이 정보를 제거하는데 실패하였습니다.");
                            }

                            // Whether or not the delete succeeded, the screen leaves delete mode:
                            // edit icon back, mode NONE, swipe re-enabled, the same three steps as
                            // in OnBackPressed.
                            mMenuRight.SetBackgroundResource(Resource.Mipmap.edit);
                            mListAdapter.eWorkMode = Const.eWorkMode.NONE;
                            mItemTouchHelperCallback.swipeEnabled = true;

                            // Reloads from the server so the list shows what remains after the
                            // delete.
                            RefreshList();
                        }
                        else
                        {
                            FuncLog.Alert(this, "전화번호가 틀립니다.");
                        }
                    });
                    alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                    {
                        imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                    });

                    // Focus and the keyboard are requested only after Show, once the EditText is
                    // attached to the dialog's window.
                    Dialog dialog = alert.Create();
                    dialog.Show();

                    edtPassword.FocusableInTouchMode = true;
                    edtPassword.RequestFocus();
                    imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                }
                else
                {
                    // Request code 0; OnActivityResult refreshes for any request or result code.
                    Intent intent = new Intent(this, typeof(Gateway.Add));
                    this.StartActivityForResult(intent, 0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary>
        /// Row menu-button handler: the sender is the tapped ImageView, whose Tag ShowPopupMenu
        /// reads to find the gateway.
        /// </summary>
        private void MGatewayAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The cast fails for any sender that is not an ImageView; the exception is caught
                // and logged.
                ImageView btn = (ImageView)sender;

                ShowPopupMenu(btn);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Row tap handler: it opens the same Gateway.Add screen as the right button outside delete
        /// mode, whichever row was tapped.
        /// </summary>
        private void MGatewayAdapter_ItemClick(object sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                Intent intent = new Intent(this, typeof(Gateway.Add));
                this.StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs after OnCreate and whenever the screen returns to the foreground, so the list is
        /// reloaded each time it becomes visible.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                // When FuncSystem.IsRestartApp reports true the activity asks to close itself.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Saves a pending reorder before the activity stops; the positionChange flag is left set
        /// here, while OnBackPressed and RefreshList clear it after saving.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                // The adapter's list is saved because reordering happens on the adapter, not on
                // mList.
                if (mListAdapter.positionChange)
                {
                    DMLGateway.SetGatewayList(mListAdapter.mList);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnStop();
        }

        /// <summary>
        /// Any result from a started screen, including a cancel, triggers a reload so edits made
        /// there appear.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            RefreshList();
        }

        /// <summary>
        /// Back key: in delete mode it only leaves that mode; otherwise it saves a pending reorder
        /// and then closes normally.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                if (mListAdapter != null)
                {
                    // The early return keeps the activity open, so the first back press cancels
                    // delete mode and a second one leaves the screen.
                    if (mListAdapter.eWorkMode == Const.eWorkMode.DELETE)
                    {
                        mMenuRight.SetBackgroundResource(Resource.Mipmap.edit);
                        mListAdapter.eWorkMode = Const.eWorkMode.NONE;
                        mItemTouchHelperCallback.swipeEnabled = true;
                        mListAdapter.NotifyDataSetChanged();
                        return;
                    }

                    // The flag is cleared after saving so OnStop, which follows when the activity
                    // closes, does not save the same order again.
                    if (mListAdapter.positionChange)
                    {
                        DMLGateway.SetGatewayList(mListAdapter.mList);
                        mListAdapter.positionChange = false;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnBackPressed();
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // The result is set before Finish, which is when it is taken for the caller.
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Swipe-to-refresh handler; RefreshList is async void, so the call returns at its first
        /// await and the spinner is turned off before loading ends.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                RefreshList();
            }
            catch (Exception)
            {
            }
            // Hiding the pull indicator here is the only reset of Refreshing; RefreshList uses
            // progressBar as its own indicator.
            swipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Reloads gateways: checks the network, saves any pending reorder, fetches the list, keeps
        /// entries with an empty deviceModel, publishes the list to BeanFactory and rebinds the
        /// adapter; pWaitMiliseconds is not read.
        /// </summary>
        private async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                NetworkAccess access = FuncNetwork.isNetworkState(this);

                // Without internet access the activity asks to close; the method itself keeps
                // going and the fetch below still runs.
                if(access != NetworkAccess.Internet)
                {
                    Finish();
                }

                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                }

                // A pending reorder is saved before fetching, so the fetched list comes back after
                // the new order has been written.
                if (mListAdapter != null && mListAdapter.positionChange)
                {
                    DMLGateway.SetGatewayList(mListAdapter.mList);
                    mListAdapter.positionChange = false;
                }

                // The fetched list replaces mList outright; the old list object is dropped.
                mList = await DMLGateway.GetListAsync();

                // Only gateways whose deviceModel is an empty string stay in the list shown here
                // and stored in BeanFactory.
                mList = mList.Where(n => n.deviceModel == "").ToList();

                // The filtered list is also published through BeanFactory.Current.listGateway.
                BeanFactory.Current.listGateway = mList;

                // The adapter is pointed at the new list and fully redrawn; there is no item-level
                // diffing.
                if (mList != null && mListAdapter != null)
                {
                    mListAdapter.mList = mList;
                    mListAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // The spinner is hidden after both success and a logged failure.
            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Starts a firmware update on one gateway and polls its state every two seconds until the
        /// update flag leaves None and WorkInProgress, updating the status text with the reported
        /// percent. Called from the popup menu without being awaited.
        /// </summary>
        public async Task<Boolean> FirmwareUpdate(string pMacAddress, int version = 0)
        {
            try
            {
                // If the gateway already reports WorkInProgress, the user is alerted and no
                // command is sent.
                NodeGateway tmp = DMLGateway.GetInformation(pMacAddress);
                if(tmp.eUpdate_flag == Const.eFirmUpdateFlag.WorkInProgress)
                {
                    FuncLog.Alert(this, String.Format("펌웨어 업데이트 진행 중입니다."));
                    return false;
                }

                if (layProgressBar != null)
                {
                    layProgressBar.Visibility = ViewStates.Visible;
                    txtProgressBar.Text = "보드의 펌웨어 업데이트 대기 중입니다.";
                }

                // The firmware state is set first and then the UPDATE command is sent with the
                // chosen version; version defaults to 0 when the caller gives none.
                DMLGateway.Update_Firmware_State(pMacAddress);
                DMLGateway.CommandController(pMacAddress, Const.eCMDPowerController.UPDATE, version);

                bool updateState = false;

                // The loop ends only when the flag is neither None nor WorkInProgress; while it
                // stays None the status text keeps its waiting message.
                while(!updateState)
                {
                    await Task.Delay(2000);
                    tmp = DMLGateway.GetInformation(pMacAddress);
                    // Example: flags read as None, WorkInProgress at 40, WorkInProgress at 90,
                    // then WorkComplete give the waiting text, then 40%, then 90%, and then the
                    // loop exits.
                    if (tmp.eUpdate_flag != Const.eFirmUpdateFlag.None)
                    {
                        if (tmp.eUpdate_flag == Const.eFirmUpdateFlag.WorkInProgress)
                        {
                            txtProgressBar.Text = String.Format("펌웨어 업데이트 진행 중입니다. - {0}%", tmp.update_percent);
                        }
                        else
                        {
                            updateState = true;
                        }
                    }
                }

                // Any final flag other than WorkComplete is reported as a failure and returns
                // false.
                if (tmp.eUpdate_flag == Const.eFirmUpdateFlag.WorkComplete)
                {
                    if (layProgressBar != null)
                    {
                        layProgressBar.Visibility = ViewStates.Gone;
                        txtProgressBar.Text = "";
                    }
                    FuncLog.Alert(this, String.Format("펌웨어 업데이트가 완료되었습니다."));
                    // The list reload waits three seconds after the completion alert before it
                    // starts.
                    await Task.Delay(3000);
                    RefreshList();
                }
                else
                {
                    if (layProgressBar != null)
                    {
                        layProgressBar.Visibility = ViewStates.Gone;
                        txtProgressBar.Text = "";
                    }
                    FuncLog.Alert(this, String.Format("펌웨어 업데이트에 실패 하였습니다."));
                    return false; 
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // The overlay is hidden again on this path, which the success and exception cases both
            // reach.
            if (layProgressBar != null)
            {
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar.Text = "";
            }
            return true;
        }

        /// <summary>
        /// First step of the current check: it shows a dialog and returns true at once, without
        /// waiting; the dialog's button starts CheckPowerOn.
        /// </summary>
        public async Task<Boolean> CheckCurrent(string pMacAddress)
        {
            int retry = 0;
            try
            {
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetMessage("측정 대상 기기를 작동 시킨 후 \"다음\"을 선택하세요.");
                // The Task from CheckPowerOn is kept in a local and never awaited, so its result
                // is not used here.
                alert.SetPositiveButton("다음", delegate (object senderAlert, DialogClickEventArgs args)
                {
                    Task<Boolean> Chk = CheckPowerOn(pMacAddress);
                });

                Dialog dialog = alert.Create();
                dialog.Show();

                // Returning true only means the dialog was shown, not that any measurement ran.
                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (layProgressBar != null)
            {
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar.Text = "";
            }
            return false;
        }

        /// <summary>
        /// RUN sampling step: it sends GET_ADC_VALUE up to eleven times, refetches the temporary
        /// ADC list after each successful command, and then shows a dialog whose button starts
        /// CheckPowerOff.
        /// </summary>
        public async Task<Boolean> CheckPowerOn(string pMacAddress)
        {
            int retry = 0;
            try
            {
                if (layProgressBar != null)
                {
                    layProgressBar.Visibility = ViewStates.Visible;
                    // retry is still 0 here, so no dots are appended to the text.
                    txtProgressBar.Text = "RUN 전류값을 측정 중입니다." + new string('.', retry);
                }

                retry = 0;
                mListIRAdcOn.Clear();
                // The condition retry <= 10 gives eleven passes, counts 0 through 10; a pass whose
                // command returns false skips the one-second wait.
                while (retry <= 10)
                {
                    if (DMLGateway.CommandController(pMacAddress, Const.eCMDPowerController.GET_ADC_VALUE) == true)
                    {
                        await Task.Delay(1000);
                        // Each fetch replaces the whole field, so after the loop mListIRAdcOn
                        // holds the last list fetched, and the status shows its newest adc_value.
                        mListIRAdcOn = DMLIR.GetListAdcTemporarily(pMacAddress);
                        if (mListIRAdcOn.Count > 0)
                        {
                            txtProgressBar.Text = String.Format("RUN 전류값을 측정 중입니다. - {0}", mListIRAdcOn[mListIRAdcOn.Count - 1].adc_value);
                        }

                    }
                    retry += 1;
                }

                if (layProgressBar != null)
                {
                    layProgressBar.Visibility = ViewStates.Gone;
                    txtProgressBar.Text = "";
                }

                // The STOP step waits for the user, who is asked to stop the device before
                // pressing the button.
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetMessage("측정 대상 기기를 중지 시킨 후 \"다음\"을 선택하세요.");
                alert.SetPositiveButton("다음", delegate (object senderAlert, DialogClickEventArgs args)
                {
                    Task<Boolean> Chk = CheckPowerOff(pMacAddress);
                });

                Dialog dialog = alert.Create();
                dialog.Show();

                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (layProgressBar != null)
            {
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar.Text = "";
            }
            return false;
        }

       
        /// <summary>
        /// STOP sampling and result step: it clears the stored temporary readings, samples eleven
        /// times like CheckPowerOn, derives a suggested threshold from the RUN minimum and the STOP
        /// maximum, and prompts the user to store it.
        /// </summary>
        public async Task<Boolean> CheckPowerOff(string pMacAddress)
        {
            int retry = 0;
            try
            {
                // The stored temporary readings are cleared before sampling, so the STOP fetches
                // below start over; the RUN readings are still held in mListIRAdcOn.
                DMLIR.DeleteIRAdcTemporarily(pMacAddress);

                mListIRAdcOff.Clear();
                if (layProgressBar != null)
                {
                    layProgressBar.Visibility = ViewStates.Visible;
                    txtProgressBar.Text = "STOP 전류값을 측정 중입니다." + new string('.', retry);
                }

                retry = 0;
                // Same eleven-pass loop as CheckPowerOn, filling mListIRAdcOff.
                while (retry <= 10)
                {
                    if (DMLGateway.CommandController(pMacAddress, Const.eCMDPowerController.GET_ADC_VALUE) == true)
                    {
                        await Task.Delay(1000);
                        mListIRAdcOff = DMLIR.GetListAdcTemporarily(pMacAddress);
                        if(mListIRAdcOff.Count > 0)
                        {
                            txtProgressBar.Text = String.Format("STOP 전류값을 측정 중입니다. - {0}", mListIRAdcOff[mListIRAdcOff.Count - 1].adc_value);
                        }
                    }
                    retry += 1;
                }

                // Both values stay 0 when their sample list is empty, so the midpoint then falls
                // back to half of the other value.
                int adcMinOn = 0;
                int adcMaxOff = 0;
                int adcCenter = 0;


                if(mListIRAdcOn.Count > 0)
                {
                    // RUN uses the lowest sample and STOP the highest, taking the two values
                    // nearest each other from either side.
                    adcMinOn = FuncMath.Vali(mListIRAdcOn.Min(x => ((NodeIRADCTemporarily)x).adc_value));
                }

                if(mListIRAdcOff.Count > 0)
                {
                    // The Max cast matches the Min cast above; each value goes through
                    // FuncMath.Vali.
                    adcMaxOff = FuncMath.Vali(mListIRAdcOff.Max(x => ((NodeIRADCTemporarily)x).adc_value));
                }

                // Integer midpoint: RUN min 801 and STOP max 200 give (801 + 200) / 2 = 500, since
                // integer division drops the .5.
                adcCenter = FuncMath.Vali((adcMinOn + adcMaxOff) / 2);

                if (layProgressBar != null)
                {
                    layProgressBar.Visibility = ViewStates.Gone;
                    txtProgressBar.Text = "";
                }

                InputMethodManager imm = (InputMethodManager)GetSystemService(Activity.InputMethodService);
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);

                alert.SetTitle(String.Format("전류값 측정이 완료 되었습니다."));
                alert.SetMessage(String.Format("RUN : {0}, STOP : {1} \r\n", adcMinOn, adcMaxOff));
                LinearLayout layment = new LinearLayout(this); FuncWidgets.LinearLayoutVertical(ref layment);
                EditText edtCheckValue = new EditText(this); FuncWidgets.InputNumber(ref edtCheckValue, "RUN 체크값 입력");
                // The midpoint is prefilled as the suggested check value, and the user may edit it
                // before confirming.
                edtCheckValue.Text = adcCenter.ToString();
                layment.AddView(edtCheckValue);
                alert.SetView(layment);
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                // On confirm the value is stored with UpdatePowerOnCheckValue and a RECONNECT
                // command follows; the success toast and reload happen only when both return true.
                alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                {
                    imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                    // The text is converted through FuncMath.Vali before it is stored.
                    int puz = FuncMath.Vali(edtCheckValue.Text);
                    
                    if(DMLGateway.UpdatePowerOnCheckValue(pMacAddress, puz))
                    {
                        // A successful store followed by a failed RECONNECT shows neither the
                        // toast nor the failure alert.
                        if (DMLGateway.CommandController(pMacAddress, Const.eCMDPowerController.RECONNECT) == true)
                        {
                            FuncLog.ToastShort(this, "전류 값 등록 성공");
                            RefreshList();
                        }
                    }    
                    else
                    {
                        FuncLog.Alert(this, "전류값 등록 실패");
                    }

                });
                // Cancelling only closes the keyboard and shows an alert; nothing is stored.
                alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                {
                    imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                    FuncLog.Alert(this, "전류값 등록을 취소 하였습니다.");
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (layProgressBar != null)
            {
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar.Text = "";
            }
            return false;
        }


        /// <summary>
        /// Builds the row popup menu for the gateway held in the button's Tag, showing items by
        /// user setup rights, firmware type and firmware version, and hands clicks to a new
        /// MyOnMenuItemClickListener.
        /// </summary>
        private void ShowPopupMenu(View view)
        {
           // The adapter must put the row's NodeGateway in this view's Tag; any other Tag makes
           // the cast throw, and nothing here catches it.
           NodeGateway myItemTag = (NodeGateway)view.Tag;

            AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
            popupMenu.MenuInflater.Inflate(Resource.Menu.menu_list_gateway, popupMenu.Menu);

            // Four items appear only when BeanFactory.User.Setup is true; every other item keeps
            // the visibility set in the menu resource unless changed below.
            if (BeanFactory.User.Setup)
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_ble_firmware_update).SetVisible(true);
                popupMenu.Menu.FindItem(Resource.Id.menu_wifi_reboot).SetVisible(true);
                popupMenu.Menu.FindItem(Resource.Id.menu_wifi_ssid).SetVisible(true);
                popupMenu.Menu.FindItem(Resource.Id.menu_gateway_unit).SetVisible(true);
            }
            else
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_ble_firmware_update).SetVisible(false);
                popupMenu.Menu.FindItem(Resource.Id.menu_wifi_reboot).SetVisible(false);
                popupMenu.Menu.FindItem(Resource.Id.menu_wifi_ssid).SetVisible(false);
                popupMenu.Menu.FindItem(Resource.Id.menu_gateway_unit).SetVisible(false);
            }

            // The two current-check items appear only for gateways whose firmware type is SA_IR1.
            if (myItemTag.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_is_checkpoweron).SetVisible(true);
                popupMenu.Menu.FindItem(Resource.Id.menu_is_register_checkvalue).SetVisible(true);
            }
            else
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_is_checkpoweron).SetVisible(false);
                popupMenu.Menu.FindItem(Resource.Id.menu_is_register_checkvalue).SetVisible(false);
            }

            // The AP refresh item shows for versions inside the listed half-open bands or at 5.03
            // and above; for example 4.10 lies in [4.05, 5) and shows it, 4.01 shows nothing, 5.01
            // shows nothing and 5.03 shows it.
            double firmVer = myItemTag.firm_verF;
            if ((firmVer >= 4.05 && firmVer < 5d)
                || (firmVer >= 3.06 && firmVer < 4d)
                || (firmVer >= 2.06 && firmVer < 3d)
                || (firmVer >= 1.13 && firmVer < 2d)
                || (firmVer >= 0.24 && firmVer < 1d)
                || firmVer >= 5.03)
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_gateway_refresh).SetVisible(true);
            }
            else
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_gateway_refresh).SetVisible(false);
            }

            // A new listener is created per popup and captures this gateway, the adapter and the
            // touch callback.
            popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListAdapter, myItemTag, mItemTouchHelperCallback));

            popupMenu.Show();
        }

        /// <summary>
        /// Popup click handler for one gateway row: it opens editing screens or builds confirm
        /// dialogs that send device commands after the typed text passes the phone-number check.
        /// </summary>
        private class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
        {
            private readonly List myList;
            private readonly ListGatewayAdapter myAdapter;
            private readonly NodeGateway myItemTag;
            private readonly ItemTouchHelperCallback myTouchHelperCallback;
            private ProgressDialog mProgress;

            /// <summary>
            /// The activity is passed in because this nested class has no implicit outer instance;
            /// it is used as the Context and to call FirmwareUpdate, CheckCurrent and RefreshList.
            /// </summary>
            public MyOnMenuItemClickListener(List pActivity, ListGatewayAdapter adapter, NodeGateway itemTag, ItemTouchHelperCallback itemTouchHelperCallback)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
                myTouchHelperCallback = itemTouchHelperCallback;
            }

            /// <summary>
            /// Widgets are created up front and reused by whichever case runs; cases that build a
            /// dialog replace the placeholder Dialog with alert.Create().
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                FuncSystem.Vibrator(myList, 30);

                Intent intent = new Intent();
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(myList);

                InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Activity.InputMethodService);

                LinearLayout layment = new LinearLayout(myList);
                Spinner spinner = new Spinner(myList);
                EditText edtPassword = new EditText(myList);
                EditText edtCheckValue = new EditText(myList);

                Dialog dialog = new Dialog(myList);

                // Cases fall into three groups: starting another activity with the gateway's
                // mac_address, switching the list into delete mode, and password-gated dialogs
                // that send a controller command.
                switch (item.ItemId)
                {
                    // Edit and delete both open Gateway.Update, told apart by the mode extra
                    // (UPDATE or DELETE).
                    case Resource.Id.menu_edit:
                        intent = new Intent(myList, typeof(Gateway.Update));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        myList.StartActivityForResult(intent, 0);
                    break;
                    case Resource.Id.menu_memo:
                        intent = new Intent(myList, typeof(Gateway.UpdateMemo));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                    break;
                    case Resource.Id.menu_delete:
                        intent = new Intent(myList, typeof(Gateway.Update));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        intent.PutExtra("mode", Const.eMode.DELETE.ToString());
                        myList.StartActivityForResult(intent, 0);
                    break;
                    // Enters list delete mode: the right button shows the delete icon, swipe is
                    // disabled, and the rows are redrawn; the deletion itself runs from
                    // BtnMenuRight_Click.
                    case Resource.Id.menu_work_delete:
                        mMenuRight.SetBackgroundResource(Resource.Mipmap.delete);
                        myAdapter.eWorkMode = Const.eWorkMode.DELETE;
                        myTouchHelperCallback.swipeEnabled = false;

                        myAdapter.NotifyDataSetChanged();
                    break;
                    // Firmware update dialog: a spinner of versions for this gateway's firmware
                    // type plus the phone-number field.
                    case Resource.Id.menu_firmware_update:
                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("펌웨어 업데이트를 진행 하시겠습니까?\r\n"));
                        // The spinner is filled for this gateway's firm_ver_type; the last
                        // argument 0 is passed as given.
                        FuncControl.SpinnerFirmwareVersion(ref spinner, myList, myItemTag.firm_ver_type.ToString(), 0);

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        FuncWidgets.LinearLayoutVertical(ref layment);

                        layment.AddView(spinner);
                        layment.AddView(edtPassword);
                        alert.SetView(layment);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            string pwd = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(pwd))
                            {
                                // The selected spinner item must be a NodeFirmwareVersion; its
                                // FirmwareData is the version sent. FirmwareUpdate is started
                                // without being awaited, so this handler returns while polling
                                // continues.
                                int version = ((NodeFirmwareVersion)spinner.SelectedItem).FirmwareData;
                                Task<Boolean> Chk = myList.FirmwareUpdate(myItemTag.mac_address, version);
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    break;
                    // Sends NET_TYPE with the spinner's selected position as the value, so the
                    // order of the spinner entries decides the code sent.
                    case Resource.Id.menu_network_type:
                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("네트워크 접속 방법을 변경 하시겠습니까?\r\n"));
                        FuncControl.SpinnerNetworkType(ref spinner, myList, myItemTag.networkType);

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        FuncWidgets.LinearLayoutVertical(ref layment);

                        layment.AddView(spinner);
                        layment.AddView(edtPassword);
                        alert.SetView(layment);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            string pwd = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(pwd))
                            {
                                // The command result is not checked; the toast is shown either way
                                // and goes to BeanFactory.activity instead of this screen.
                                DMLGateway.CommandController(myItemTag.mac_address, Const.eCMDPowerController.NET_TYPE, spinner.SelectedItemPosition);
                                FuncLog.ToastLong(BeanFactory.activity, "대상 보드 네트워크 타입 변경");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    break;
                    // SSID change: the SSID and its password are typed into plain EditTexts and
                    // sent in one custom command string.
                    case Resource.Id.menu_wifi_ssid:
                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("무선 인터넷 SSID를 변경 하시겠습니까?\r\n"));

                        EditText edtSSID = new EditText(myList);
                        edtSSID.Hint = "SSID";

                        EditText edtSSIDPassword = new EditText(myList);
                        edtSSIDPassword.Hint = "SSID Password";

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        FuncWidgets.LinearLayoutVertical(ref layment);

                        FuncWidgets.LinearLayoutVertical(ref layment);

                        layment.AddView(edtSSID);
                        layment.AddView(edtSSIDPassword);
                        layment.AddView(edtPassword);
                        alert.SetView(layment);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            string pwd = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(pwd))
                            {
                                // The values are placed raw into the command text; with SSID
                                // "net1" and password "abc" it becomes "APIF SSID=net1 PWD=abc".
                                string param = String.Format("APIF SSID={0} PWD={1}", edtSSID.Text, edtSSIDPassword.Text);
                                DMLGateway.CommandControllerCustom(myItemTag.mac_address, param);
                                FuncLog.ToastLong(BeanFactory.activity, "SSID 변경");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    break;
                    // Sends REFRESH_AP; this item is visible only for the firmware versions
                    // checked in ShowPopupMenu.
                    case Resource.Id.menu_gateway_refresh:

                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("Wifi AP를 재 검색 하시겠습니까?\r\n"));

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        alert.SetView(edtPassword);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            string pwd = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(pwd))
                            {
                                DMLGateway.CommandController(myItemTag.mac_address, Const.eCMDPowerController.REFRESH_AP);
                                FuncLog.ToastLong(BeanFactory.activity, "대상 보드 WiFi AP 재 검색");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    break;
                    // Reboot and reconnect below share one layout and differ only in the command
                    // (RESET or RECONNECT) and the text.
                    case Resource.Id.menu_wifi_reboot:

                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("보드를 재부팅 하시겠습니까?\r\n"));

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        alert.SetView(edtPassword);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            string pwd = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(pwd))
                            {
                                DMLGateway.CommandController(myItemTag.mac_address, Const.eCMDPowerController.RESET);
                                FuncLog.ToastLong(BeanFactory.activity, "대상 보드 재부팅 요청");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    break;

                    case Resource.Id.menu_wifi_reconnect:

                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("보드를 재접속 하시겠습니까?\r\n"));

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        alert.SetView(edtPassword);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            string pwd = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            if (FuncAuth.CheckPhoneLastNumber(pwd))
                            {
                                DMLGateway.CommandController(myItemTag.mac_address, Const.eCMDPowerController.RECONNECT);
                                FuncLog.ToastLong(BeanFactory.activity, "대상 보드 재접속 요청");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    break;
                    // Starts the calibration chain: stored temporary ADC readings are cleared
                    // first, and CheckCurrent runs only if that delete reports success.
                    case Resource.Id.menu_is_checkpoweron:
                        if(DMLIR.DeleteIRAdcTemporarily(myItemTag.mac_address))
                        {
                            FuncSystem.Vibrator(myList, 30);
                            Task<Boolean> chkCurrent = myList.CheckCurrent(myItemTag.mac_address);
                        }
                        else
                        {
                            FuncLog.Alert(myList, "전류 감지 실패");
                        }
                    break;
                    // Manual version of the value prompt at the end of CheckPowerOff, with no
                    // measurement; it has the same store-then-RECONNECT order.
                    case Resource.Id.menu_is_register_checkvalue:

                        FuncWidgets.LinearLayoutVertical(ref layment);

                        edtCheckValue = new EditText(myList);
                        alert.SetTitle(String.Format("Run 상태의 전류 값을 등록 하세요."));
                        alert.SetMessage(String.Format("\r\n{0}\r\n", myItemTag.controllerName));
                        FuncWidgets.InputNumber(ref edtCheckValue, "RUN 체크값 입력");
                        layment.AddView(edtCheckValue);
                        alert.SetView(layment);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            int puz = FuncMath.Vali(edtCheckValue.Text);

                            // The toast and reload follow only when both the store and the
                            // RECONNECT command succeed.
                            if (DMLGateway.UpdatePowerOnCheckValue(myItemTag.mac_address, puz))
                            {
                                if (DMLGateway.CommandController(myItemTag.mac_address, Const.eCMDPowerController.RECONNECT) == true)
                                {
                                    FuncLog.ToastShort(myList, "전류 값 등록 성공");
                                    myList.RefreshList();
                                }
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전류 값 등록 실패");
                            }

                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                            FuncLog.Alert(myList, "전류 값 등록을 취소 하였습니다.");
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtCheckValue.FocusableInTouchMode = true;
                        edtCheckValue.RequestFocus();
                        imm.ShowSoftInput(edtCheckValue, ShowFlags.Forced);
                    break;
                    case Resource.Id.menu_wifi_history:
                        intent = new Intent(myList, typeof(ListWifiHistory));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                    break;
                    case Resource.Id.menu_gateway_sales:
                        intent = new Intent(myList, typeof(SalesRegistration));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                    break;
                    // QR code registration form: serial, MAC, group, group ID, controller name and
                    // group name, with the group spinner filling the ID and name fields.
                    case Resource.Id.menu_gateway_qr_register:
                        alert.SetTitle(String.Format("{0}  :  {1}({2})", myItemTag.addr, myItemTag.controllerName, myItemTag.mac_address));
                        alert.SetMessage(String.Format("QR코드를 등록 하시겠습니까?\r\n"));

                        EditText edtSerial = new EditText(myList);
                        EditText edtMacAddress = new EditText(myList);
                        EditText edtGroupID = new EditText(myList);
                        EditText edtCtrlName = new EditText(myList);
                        EditText edtGroupName = new EditText(myList);
                        EditText edtCustomerID = new EditText(myList);

                        // Serial and MAC fields both start as the current date in yyMMdd form
                        // followed by "01", and the user edits them before confirming.
                        edtSerial.Text = DateTime.Now.ToString("yyMMdd")+"01";
                        edtMacAddress.Text = DateTime.Now.ToString("yyMMdd") + "01";
                        // Indexing element 0 needs at least one group in
                        // BeanFactory.Current.listGroup; with none it throws out of this handler.
                        edtGroupID.Text = BeanFactory.Current.listGroup[0].groupID;
                        edtCtrlName.Text = myItemTag.controllerName;
                        edtGroupName.Text = BeanFactory.Current.listGroup[0].groupName;
                        edtCustomerID.Text = myItemTag.mac_address;

                        // Selecting a group copies its ID and name into the two text fields, and
                        // those texts are what get submitted.
                        spinner.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
                        {
                            NodeGroup tag = (NodeGroup)spinner.SelectedItem;
                            edtGroupID.Text = tag.groupID;
                            edtGroupName.Text = tag.groupName;
                        };

                        // The spinner is filled from the same group list used for the defaults
                        // above.
                        FuncControl.Spinner<NodeGroup>.ListValue(BeanFactory.Current.listGroup, ref spinner, myList);

                        FuncWidgets.LinearLayoutVertical(ref layment);

                        layment.AddView(FuncWidgets.TitleInputText(myList, "SERIAL", ref edtSerial));
                        layment.AddView(FuncWidgets.TitleInputText(myList, "MAC Address", ref edtMacAddress));
                        layment.AddView(FuncWidgets.TitleSpinner(myList, "Group", ref spinner));
                        layment.AddView(FuncWidgets.TitleInputText(myList, "Group ID", ref edtGroupID));
                        layment.AddView(FuncWidgets.TitleInputText(myList, "Ctrl Name", ref edtCtrlName));
                        layment.AddView(FuncWidgets.TitleInputText(myList, "Group Name", ref edtGroupName));
                        alert.SetView(layment);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);

                            var tag = (NodeGroup)spinner.SelectedItem;

                            // The submitted values come from the text fields, not the spinner, and
                            // the row's mac_address, today's yyyyMMdd date and the fixed
                            // "QRCodeAdd" are added.
                            if (DMLGateway.QRCodeAdd(edtSerial.Text, edtMacAddress.Text, edtCtrlName.Text, edtGroupName.Text, myItemTag.mac_address, edtGroupID.Text, DateTime.Now.ToString("yyyyMMdd"), "QRCodeAdd"))
                            {
                                FuncLog.ToastShort(myList, "QRCode 등록 성공");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "QRCode 등록 실패");
                            }

                        });
                        alert.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                        {
                            imm.ToggleSoftInput(ShowFlags.ImplicitOnly, HideSoftInputFlags.None);
                            FuncLog.Alert(myList, "QRCode 등록을 취소 하였습니다.");
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtSerial.FocusableInTouchMode = true;
                        edtSerial.RequestFocus();
                        imm.ShowSoftInput(edtSerial, ShowFlags.Forced);
                        break;
                    // History, Open API key and unit screens each get the gateway's mac_address as
                    // an extra.
                    case Resource.Id.menu_gateway_history:
                        intent = new Intent(myList, typeof(LogicList));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                        break;
                    case Resource.Id.menu_gateway_openapi_key:
                        intent = new Intent(myList, typeof(OpenAPIKey));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                    break;
                    case Resource.Id.menu_gateway_unit:
                        intent = new Intent(myList, typeof(ListUnit));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                        break;
                }

                // Returning false reports the item click as not consumed, whichever case ran.
                return false;
            }
        }

        /// <summary>
        /// Row long-press callback from the Simple listener interface; it only vibrates for 100 ms,
        /// with drag handled by the touch helper.
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                FuncSystem.Vibrator(this, 100);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Empty; the row tap handling here runs through MGatewayAdapter_ItemClick, subscribed in
        /// Init.
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
            
        }

    }
}
