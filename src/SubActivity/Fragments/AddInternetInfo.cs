/*
 * Lets the user choose between a wired and a Wi-Fi connection as one step of a paged setup flow
 * hosted by BeanFactory.Current.add. For Wi-Fi, it also lets the user pick a network and enter its
 * password. The radio buttons toggle two panels, and picking Wi-Fi shows the scan list cached in
 * BeanFactory.APConnect or starts a new scan when that list is empty. A scan passes through
 * RefreshDisplay, which checks location settings and permission, then WaitProcess, then
 * ThreadRefreshList, which waits on a background thread and posts WifiListUpdate back to the main
 * thread. Next writes the chosen mode, network and password into the shared APConnect object and
 * preferences before moving one page forward.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Models;
using System;
using AndroidX.Fragment.App;
using PelteLin.Common;
using AndroidX.Core.Content;
using Android.Net.Wifi;
using System.Threading;
using System.Linq;
using Android.Content.PM;

namespace PelteLin.SubActivity.Fragments
{
    public class AddInternetInfo : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Root of the inflated layout; every FindViewById and every Context for preferences and
        /// dialogs goes through it, so nothing here works before OnCreateView has run.
        /// </summary>
        View mView;

        LinearLayout layProgressBar;
        TextView txtProgressBar;
        LinearLayout layWired, layWifi;
        RadioButton radWired, radWifi;
        TextView txtTitle, txtTitleSub;
        EditText edtWifiPassword;
        ToggleButton toggleViewPassword;
        ListView lvwWifi;
        Button btnWiFiRefresh;
        Button btn_next;
        Button btn_prev;

        private string mURL = string.Empty;
        /// <summary>
        /// Position of this step in the host's page sequence; Next and Previous move to this value
        /// plus or minus one, so page 3 goes to 4 or 2.
        /// </summary>
        private int mCurrentPage = 1;
        private static AddInternetInfo mThisActivity;

        /// <summary>
        /// A new background thread is created for each refresh and stored here, replacing the
        /// previous reference.
        /// </summary>
        Thread mThread = null;

        private bool isSetupBoard = false;

        public AddInternetInfo()
        {
        }

        /// <summary>
        /// Values go into Arguments as well as fields so that, when Android recreates the fragment
        /// through the parameterless constructor, OnCreate can restore them.
        /// </summary>
        public AddInternetInfo(string pURL, int pPage)
        {
            this.mURL = pURL;
            mCurrentPage = pPage;
            Arguments = new Bundle();
            Arguments.PutString("url", pURL);
            Arguments.PutInt("page", pPage);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                // Keys must match those written by the two-argument constructor; a missing page
                // keeps the current value, which defaults to 1.
                mURL = Arguments.GetString("url", string.Empty);
                mCurrentPage = Arguments.GetInt("page", mCurrentPage);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.add_internet_info, container, false);
            mView = view;
            mThisActivity = this;


            try
            {
                // Init logs its own failures, so the view is still returned even if wiring stopped
                // partway.
                Init();

                _ = BeanFactory.APConnect.lstWifiResult.Count;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return view;
        }

        private void Init()
        {
            try
            {
                var image = FuncHttpUtilManager.DownloadRemoteImage("IMAGE/gateway_wired.png");
                var Wired = (ImageView)mView.FindViewById(Resource.Id.imgWired);
                Wired.SetImageBitmap(image);

                btnWiFiRefresh = (Button)mView.FindViewById(Resource.Id.btnWiFiRefresh);
                btnWiFiRefresh.Click += BtnWiFiRefresh_Click;

                lvwWifi = (ListView)mView.FindViewById(Resource.Id.lvwWifi);
                lvwWifi.ItemClick += LvwWifi_ItemClick;

                layWired = (LinearLayout)mView.FindViewById(Resource.Id.layWired);
                layWifi = (LinearLayout)mView.FindViewById(Resource.Id.layWifi);

                radWired = (RadioButton)mView.FindViewById(Resource.Id.radWirelessGateway);
                radWifi = (RadioButton)mView.FindViewById(Resource.Id.radSetupApp);

                // Both handlers and both panels are in place before radWired.Checked is set below,
                // so the change it raises can show the wired panel and hide the Wi-Fi one.
                radWired.CheckedChange += RadWired_CheckedChange;
                radWifi.CheckedChange += RadWifi_CheckedChange;

                layProgressBar = (LinearLayout)mView.FindViewById(Resource.Id.layProgressBar);
                // Hidden until WaitProcess shows it for a scan.
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar = (TextView)mView.FindViewById(Resource.Id.txtProgressBar);

                radWired.Checked = true;

                TextView txtUnvisibleMsg = (TextView)mView.FindViewById(Resource.Id.txtUnvisibleMsg);
                txtUnvisibleMsg.Text = "* 2.4GHz를 지원하는 공유기만 연결 가능합니다." + "\r\n" +
                                       "* Wi-Fi 이름이 한글인 경우 기기 등록에 실패할 수도 있습니다. 다른 Wi-Fi에 연결하거나, 이름을 변경해 주세요.";

                edtWifiPassword = (EditText)mView.FindViewById(Resource.Id.edtWifiPassword);
                toggleViewPassword = (ToggleButton)mView.FindViewById(Resource.Id.toggleViewPassword);

                // Subscribed before the reset to false, so any state change goes through the
                // handler and the field starts masked.
                toggleViewPassword.CheckedChange += ToggleViewPassword_CheckedChange;
                toggleViewPassword.Checked = false;

                btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
                btn_prev = mView.FindViewById<Button>(Resource.Id.btn_prev);
                btn_next.Click += this.Btn_next_Click;
                btn_prev.Click += this.Btn_prev_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Switching to Wi-Fi starts a scan with a 5000 ms wait only if the shared list is empty;
        /// otherwise the cached list is rebound without scanning.
        /// </summary>
        private void RadWifi_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                layWifi.Visibility = ViewStates.Visible;
                layWired.Visibility = ViewStates.Gone;
                
                if(BeanFactory.APConnect.lstWifiResult.Count <= 0)
                {
                    RefreshDisplay(5000);
                }
				else
					WifiListUpdate();
			}
        }

        private void RadWired_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                layWifi.Visibility = ViewStates.Gone;
                layWired.Visibility = ViewStates.Visible;
            }
        }

        private void ToggleViewPassword_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                edtWifiPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword;
            }
            else
            {
                edtWifiPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
            }

            // Changing InputType can move the cursor, so it is put back at the end of the current
            // text.
            edtWifiPassword.SetSelection(edtWifiPassword.Text.Length);
        }

        private void BtnWiFiRefresh_Click(object sender, EventArgs e)
        {
            RefreshDisplay(5000);
        }

        /// <summary>
        /// Prefills the password only when the tapped network's SSID equals the one Btn_next_Click
        /// last saved; for any other network, whatever is already typed is kept.
        /// </summary>
        private void LvwWifi_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                if (e.Position < 0)
                    return;

                WiFiNetwork model = (WiFiNetwork)lvwWifi.Adapter.GetItem(e.Position);

                if (model != null)
                {
                    // Changes the Next button's look once a network is tapped; the selection
                    // itself is read later from CheckedItemPosition.
                    btn_next.SetBackgroundResource(Resource.Drawable.ic_btn_next);
                    if (FuncSystem.getPreferencesString(mView.Context, Const.eSaveKey.SSID.ToString()) == model.SSID)
                    {
                        edtWifiPassword.Text = FuncSystem.getPreferencesString(mView.Context, Const.eSaveKey.SSID_PASSWORD.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void Btn_next_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add, 30);

            try
            {

                // Disabled while the step runs so a second tap cannot run it twice; the
                // missing-selection path and the normal end both enable it again.
                btn_next.Enabled = false;

                if (radWifi.Checked)
                {
                    WiFiNetwork NetWork = null;

                    // CheckedItemPosition is -1 when nothing is selected, so the adapter is only
                    // asked for a real index.
                    if(lvwWifi.CheckedItemPosition >= 0)
                        NetWork = (WiFiNetwork)lvwWifi.Adapter.GetItem(lvwWifi.CheckedItemPosition);

                    if (NetWork == null)
                    {
                        btn_next.Enabled = true;

                        FuncLog.Alert(BeanFactory.Current.add, "연결 할 Wi-Fi를 선택하지 않았습니다.");

                        return;
                    }

                    // The chosen network and password go into the shared BeanFactory.APConnect
                    // object for later pages; W marks Wi-Fi here, and E below marks wired.
                    BeanFactory.APConnect.eNetworkType = Const.eNetworkType.W;
                    BeanFactory.APConnect.ConnectionAP = NetWork;
                    BeanFactory.APConnect.SSID = NetWork.SSID;
                    BeanFactory.APConnect.BSSID = NetWork.BSSID;
                    BeanFactory.APConnect.Password = edtWifiPassword.Text;

                    // These saved values are what LvwWifi_ItemClick compares with to prefill the
                    // password next time.
                    FuncSystem.setPreferences(mView.Context, Const.eSaveKey.SSID.ToString(), BeanFactory.APConnect.SSID);
                    FuncSystem.setPreferences(mView.Context, Const.eSaveKey.SSID_PASSWORD.ToString(), BeanFactory.APConnect.Password);
                }
                else
                {
                    BeanFactory.APConnect.eNetworkType = Const.eNetworkType.E;
                }

                BeanFactory.Current.add.MovePage(mCurrentPage + 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            btn_next.Enabled = true;
        }

        private void Btn_prev_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(BeanFactory.Current.add, 30);

                BeanFactory.Current.add.MovePage(mCurrentPage - 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #region Refresh Wifi

        /// <summary>
        /// Sorting and binding are posted to the main thread's synchronization context, so this can
        /// be called from any thread. The shared list is replaced by a copy sorted by descending
        /// difference before it is shown.
        /// </summary>
        public void WifiListUpdate()
        {
            try
            {
                if (isSetupBoard == true)
                    return;

                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    try
                    {
                        BeanFactory.APConnect.lstWifiResult = BeanFactory.APConnect.lstWifiResult.OrderByDescending(n => n.difference).ToList();

                        FuncControl.ListView<WiFiNetwork>.ListValueSingleChoice(BeanFactory.APConnect.lstWifiResult, ref lvwWifi, mView.Context);
                        // Single choice mode is what makes CheckedItemPosition meaningful in
                        // Btn_next_Click.
                        lvwWifi.ChoiceMode = Android.Widget.ChoiceMode.Single;
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                    }

                    FuncLog.LogWrite("UpdateList");

                }, null);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Declared async void so it can await the permission prompt; exceptions from either side
        /// of the await land in this try, which logs them and hides the progress panel.
        /// </summary>
        public async void RefreshDisplay(int pWaitMiliseconds = 0)
        {
            try
            {
                // With location switched off, no scan is attempted; the dialog's positive button
                // opens the system location settings through the host activity.
                if (FuncSystem.getLocationSetting(mView.Context) == false)
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(mView.Context);

                    alert.SetTitle(string.Format("{0}", "권한 확인"));
                    Dialog dialog = alert.Create();
                    
                    alert.SetMessage(string.Format("기기의 Wi-Fi를 찾기 위해 휴대폰의 위치 설정을 켜고 다시 시도해주세요."));
                    alert.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        return;
                    });

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var SettingIntent = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
                        BeanFactory.Current.add.StartActivityForResult(SettingIntent, 0);
                    });

                    dialog = alert.Create();
                    dialog.Show();

                }
                else
                {
                    var PermissionState = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(mView.Context, Android.Manifest.Permission.AccessFineLocation);

                    // When fine location is denied, the user is asked first: accepting opens
                    // location settings and ends the method, while declining falls through and
                    // still attempts the scan.
                    if (PermissionState == Permission.Denied)
                    {
                        bool isCheck = await FuncLog.AlertSelectAsync(this.Context, "확인",
                                      "Wi-Fi 신호를 찾기 위해서는" + "\r\n" +
                                      "\"정확한 위치 사용\"으로 설정하여야 되어야 합니다." + "\r\n\r\n" +
                                      "설정 하시겠습니까?",
                                      "확인",
                                      "취소");

                        if (isCheck)
                        {
                            var settingIntent = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
                            PowerManager manager = (PowerManager)mView.Context.GetSystemService(Context.PowerService);

                            settingIntent.SetAction("android.settings.LOCATION_SOURCE_SETTINGS");
                            StartActivity(settingIntent);
                            return;
                        }
                    }

                    // Only a true result from GetWifiNetworks starts the timed wait; on false, no
                    // progress is shown and the list is not refreshed here.
                    if (FuncNetwork.GetWifiNetworks(mView))
                        WaitProcess(pWaitMiliseconds, "주변 Wi - Fi 신호 검색 중...");

                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                layProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows the progress panel with the message and hands the wait length to a new thread; if
        /// the thread cannot start, the panel is hidden again.
        /// </summary>
        private void WaitProcess(int pWaitMiliseconds, string pMessage)
        {
            try
            {
                layProgressBar.Visibility = ViewStates.Visible;
                txtProgressBar.Text = pMessage;

                mThread = new Thread(new ParameterizedThreadStart(ThreadRefreshList));
                mThread.Start(pWaitMiliseconds);
            }
            catch (Exception)
            {
                layProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Counts one per Thread.Sleep(1) and stops once the count exceeds the argument. With 5000,
        /// the loop ends after 5001 sleeps, so the wait is at least about five seconds and longer
        /// if sleeps overshoot.
        /// </summary>
        private void ThreadRefreshList(object pMiliseconds)
        {
            int iMiliseconds = (int)pMiliseconds;
            int iCount = 0;
            try
            {
                while (true)
                {
                    Thread.Sleep(1);

                    try
                    {
                        iCount++;

                        if (iCount > iMiliseconds)
                            break;
                    }
                    catch (ThreadAbortException ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                        break;
                    }
                    catch (Exception)
                    {

                    }
                }

                // UI work is posted back to the main thread. WifiListUpdate posts once more, so
                // the list rebuild runs in a later main-loop turn, after the progress panel has
                // been hidden.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    WifiListUpdate();
                    layProgressBar.Visibility = ViewStates.Gone;
                }, null);
            }
            catch (Exception)
            {
                layProgressBar.Visibility = ViewStates.Gone;
            }
        }

        #endregion

    }
}
