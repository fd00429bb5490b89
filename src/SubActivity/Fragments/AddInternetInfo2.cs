/*
 * Lets the user pick a Wi-Fi network and enter its password as one step of a paged setup flow
 * hosted by BeanFactory.Current.add2, with no wired option. Creating the view wires the controls
 * and then shows the scan list cached in BeanFactory.APConnect, or starts a scan when that list is
 * empty. A scan runs through RefreshDisplay, WaitProcess and ThreadRefreshList, which waits on a
 * background thread and then posts WifiListUpdate to the main thread to sort and bind the list.
 * Next stores the selected network and password in the shared APConnect object and in preferences
 * before moving one page forward.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelteLin.Models;
using System;
using System.Linq;
using AndroidX.Fragment.App;
using PelteLin.Common;
using AndroidX.Core.Content;
using Android.Net.Wifi;
using static PelteLin.Const;
using static Android.Widget.CheckBox;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using System.Threading;
using Java.Util;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.Widget;
using PelteLin.SubActivity.Fragments;

namespace PelteLin.SubActivity.Fragments
{
    public class AddInternetInfo2 : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Root of the inflated layout; every view lookup and every Context for preferences and
        /// dialogs comes from it.
        /// </summary>
        View mView;

        LinearLayout layProgressBar;
        TextView txtProgressBar;
        TextView txtTitle, txtTitleSub;
        EditText edtWifiPassword;
        ToggleButton toggleViewPassword;
        ListView lvwWifi;
        Button btnWiFiRefresh;
        Button btn_next;
        Button btn_prev;

        private string mURL = string.Empty;
        /// <summary>
        /// Position of this step in the host's page sequence; Next goes to this value plus one and
        /// Previous to minus one.
        /// </summary>
        private int mCurrentPage = 1;
        private static AddInternetInfo2 mThisActivity;

        Thread mThread = null;

        private bool isSetupBoard = false;

        public AddInternetInfo2()
        {
        }

        /// <summary>
        /// Values are also kept in Arguments under the keys pURL and pPage, so a fragment recreated
        /// through the parameterless constructor gets them back in OnCreate.
        /// </summary>
        public AddInternetInfo2(string pURL, int pPage)
        {
            this.mURL = pURL;
            mCurrentPage = pPage;
            Bundle args = new Bundle();
            args.PutString("pURL", pURL);
            args.PutInt("pPage", pPage);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                // Keys must match the constructor's; a missing page keeps the current value, which
                // defaults to 1.
                mURL = Arguments.GetString("pURL", string.Empty);
                mCurrentPage = Arguments.GetInt("pPage", mCurrentPage);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.add_internet_info2, container, false);
            mView = view;
            mThisActivity = this;


            try
            {
                // Must run before the list logic below, which uses lvwWifi, layProgressBar and
                // txtProgressBar as set up by Init.
                Init();

                // An empty shared list triggers a scan with a 5000 ms wait; otherwise the cached
                // results are bound right away without scanning.
                if (BeanFactory.APConnect.lstWifiResult.Count <= 0)
                {
                    RefreshDisplay(5000);
                }
                else
                {
                    WifiListUpdate();
                }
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

                btnWiFiRefresh = (Button)mView.FindViewById(Resource.Id.btnWiFiRefresh);
                btnWiFiRefresh.Click += BtnWiFiRefresh_Click;


                lvwWifi = (ListView)mView.FindViewById(Resource.Id.lvwWifi);
                lvwWifi.ItemClick += LvwWifi_ItemClick;

                layProgressBar = (LinearLayout)mView.FindViewById(Resource.Id.layProgressBar);
                // Hidden until WaitProcess shows it during a scan.
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar = (TextView)mView.FindViewById(Resource.Id.txtProgressBar);

                TextView txtUnvisibleMsg = (TextView)mView.FindViewById(Resource.Id.txtUnvisibleMsg);
                txtUnvisibleMsg.Text = "* 2.4GHz를 지원하는 공유기만 연결 가능합니다." + "\r\n" +
                                       "* Wi-Fi 이름이 한글인 경우 기기 등록에 실패할 수도 있습니다. 다른 Wi-Fi에 연결하거나, 이름을 변경해 주세요.";

                edtWifiPassword = (EditText)mView.FindViewById(Resource.Id.edtWifiPassword);
                toggleViewPassword = (ToggleButton)mView.FindViewById(Resource.Id.toggleViewPassword);

                // Subscribed before the reset to false, so any state change reaches the handler
                // and the password starts masked.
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

            // Setting InputType can move the cursor, so it is returned to the end of the text.
            edtWifiPassword.SetSelection(edtWifiPassword.Text.Length);
        }

        private void BtnWiFiRefresh_Click(object sender, EventArgs e)
        {
            RefreshDisplay(5000);
        }

        /// <summary>
        /// Prefills the password only when the tapped SSID equals the one Btn_next_Click last
        /// saved; other networks keep whatever is typed.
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
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);

            try
            {
                // Disabled during processing to block repeated taps; the no-selection path and the
                // normal end both enable it again.
                btn_next.Enabled = false;

                WiFiNetwork NetWork = null;
                // CheckedItemPosition is -1 with no selection, so the adapter is only queried for
                // a valid index.
                if(lvwWifi.CheckedItemPosition >= 0)
                    NetWork = (WiFiNetwork)lvwWifi.Adapter.GetItem(lvwWifi.CheckedItemPosition);

                if (NetWork == null)
                {
                    btn_next.Enabled = true;

                    FuncLog.Alert(BeanFactory.Current.add2, "연결 할 Wi-Fi를 선택하지 않았습니다.");
                    return;
                }
                // Network type is always W on this page; the shared APConnect object carries the
                // choice and password to later pages.
                BeanFactory.APConnect.eNetworkType = Const.eNetworkType.W;
                BeanFactory.APConnect.ConnectionAP = NetWork;
                BeanFactory.APConnect.SSID = NetWork.SSID;
                BeanFactory.APConnect.BSSID = NetWork.BSSID;
                BeanFactory.APConnect.Password = edtWifiPassword.Text;

                // Stored so LvwWifi_ItemClick can restore the password when the same SSID is
                // picked again.
                FuncSystem.setPreferences(mView.Context, Const.eSaveKey.SSID.ToString(), BeanFactory.APConnect.SSID);
                FuncSystem.setPreferences(mView.Context, Const.eSaveKey.SSID_PASSWORD.ToString(), BeanFactory.APConnect.Password);
                
                BeanFactory.Current.add2.MovePage(mCurrentPage + 1);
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
                FuncSystem.Vibrator(BeanFactory.Current.add2, 30);

                BeanFactory.Current.add2.MovePage(mCurrentPage - 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #region Refresh Wifi

        /// <summary>
        /// Both the sort and the binding are posted to the main thread, so any thread may call
        /// this. The shared list is replaced by a copy ordered by descending difference.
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
                        // Single choice mode lets Btn_next_Click read the selection through
                        // CheckedItemPosition.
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
        /// Checks only the system location switch before scanning; it does not check the
        /// fine-location permission.
        /// </summary>
        public void RefreshDisplay(int pWaitMiliseconds = 0)
        {
            try
            {
                // With location off, no scan is attempted; the positive button opens location
                // settings through the host activity.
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
                        var settingIntent = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
                        BeanFactory.Current.add2.StartActivityForResult(settingIntent, 0);
                    });

                    dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    // The timed wait and the list refresh happen only when GetWifiNetworks returns
                    // true.
                    if (FuncNetwork.GetWifiNetworks(mView))
                    WaitProcess(pWaitMiliseconds, "주변 Wi-Fi 신호 검색 중...");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                layProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows progress and starts the waiting thread; a start failure is logged and the panel is
        /// hidden.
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
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                layProgressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// One count per Thread.Sleep(1), stopping once the count passes the argument; 5000 gives
        /// 5001 sleeps, so at least about five seconds.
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
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                    }
                }

                // Posts back to the main thread; WifiListUpdate posts again, so the rebuild
                // follows the hiding of the progress panel.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    WifiListUpdate();
                    layProgressBar.Visibility = ViewStates.Gone;
                }, null);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                layProgressBar.Visibility = ViewStates.Gone;
            }
        }

        #endregion
    }
}
