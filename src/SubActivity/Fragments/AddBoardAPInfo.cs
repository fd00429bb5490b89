/*
 * A page fragment in a setup wizard. The user picks a board's Wi-Fi access point from a scanned
 * list, and the fragment sends that board the network settings held in BeanFactory.APConnect over
 * TCP. Scanning goes through RefreshDisplay, which starts a thread that waits the given time and
 * then posts WifiListUpdate to the UI thread to fill the single-choice list from
 * BeanFactory.APConnect.lstWifiResultRMCT. Tapping a row stores it in
 * BeanFactory.APConnect.BoardAP, which Btn_next_Click, SendConnectionInfo and
 * Communication_OnConnected all read. Btn_next_Click needs the phone to be on that board's network
 * already. It then calls SendConnectionInfo, which opens the TCP link; the link's connect handler
 * sends an APIF line, and its receive handler answers an APIF_R reply with RSET. Afterwards the
 * page leaves the board network, waits for normal connectivity through NetworkStateCheck, and
 * moves the host to the next page.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using PelteLin;
using PelteLin.Common;
using PelteLin.REST;


namespace PelteLin.SubActivity.Fragments;

/// <summary>
/// One page of a paged host reached through BeanFactory.Current.add. The host calls PageSelected
/// when the page is shown and switches pages through MovePage.
/// </summary>
public class AddBoardAPInfo : AndroidX.Fragment.App.Fragment
{

    #region Private Member Variable
    private View mView;

    //프로그레스바
    private Android.Widget.LinearLayout layProgressBar;
    private Android.Widget.TextView txtProgressBar;
    private Android.Widget.TextView txtTitle;
    private Android.Widget.ListView lvwWifi;
    private Android.Widget.Button btnWiFiRefresh;
    private Android.Widget.Button btn_next;
    private Android.Widget.Button btn_prev;
    private static AddBoardAPInfo mThisActivity;
    //Thread
    Thread? mThread;

    private Android.Net.ConnectivityManager connectivityManager;

    private Android.Net.Wifi.WifiManager mWifiManagewr;

    private string mURL = string.Empty;

    /// <summary>
    /// When true, WifiListUpdate returns without touching the list. In this class it is only ever
    /// set to false, when joining the board AP fails in SendConnectionInfo.
    /// </summary>
    private bool isSetupBoard = false;

    /// <summary>
    /// Replaced on every ConnectionTCPBoard call. Its event handlers carry the whole APIF/RSET
    /// exchange with the board.
    /// </summary>
    private Communication.Ethernet.TCP? mCommunication;

    /// <summary>
    /// This page's index in the host. The next and previous buttons move to mCurrentPage + 1 and
    /// mCurrentPage - 1.
    /// </summary>
    private int mCurrentPage = 0;

    #endregion

    public AddBoardAPInfo()
    {
    }

    /// <summary>
    /// The values are also stored in Arguments so that, when the system recreates the fragment
    /// through the parameterless constructor, OnCreate can restore them.
    /// </summary>
    public AddBoardAPInfo(string pURL, int pPage)
    {
        mURL = pURL;
        mCurrentPage = pPage;
        var args = new Bundle();
        args.PutString("url", pURL);
        args.PutInt("page", pPage);
        Arguments = args;
    }

    #region Activity Override
    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        if (Arguments != null)
        {
            // Falls back to the values already in the fields when a key is absent from the bundle.
            mURL = Arguments.GetString("url", mURL);
            mCurrentPage = Arguments.GetInt("page", mCurrentPage);
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.layout_addboardap_info, container, false);
        // mView must be set before Init runs, because Init and most handlers find views and the
        // Context through it.
        mView = view;
        mThisActivity = this;
        try
        {
            // An exception in Init is only logged and the view is still returned, so any widget
            // fields after the failing lookup stay null.
            Init();
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }

        return view;
    }

    #endregion

    #region WiFi Scanner
    /// <summary>
    /// Widget 및 화면 초기화
    /// </summary>
    /// 
    private void Init()
    {

        btnWiFiRefresh = mView.FindViewById<Android.Widget.Button>(Resource.Id.btnWiFiRefresh);
        btnWiFiRefresh.Click += BtnWiFiRefresh_Click;

        // Both the scan-side checks and the board-joining code in BoardAPConnect use this manager.
        mWifiManagewr = (Android.Net.Wifi.WifiManager)mView.Context.GetSystemService(Android.Content.Context.WifiService);

        //WiFi 목록 리스트뷰
        lvwWifi = mView.FindViewById<Android.Widget.ListView>(Resource.Id.lvwWifi);
        lvwWifi.ItemClick += LvwWifi_ItemClick;
        layProgressBar = mView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.layProgressBar);
        layProgressBar.Visibility = ViewStates.Gone;
        txtProgressBar = mView.FindViewById<Android.Widget.TextView>(Resource.Id.txtProgress);

        string strText = string.Format("등록할 기기를 선택해 주세요.");

        SpannableStringBuilder builder = new SpannableStringBuilder();
        builder.Append(strText);

        txtTitle = mView.FindViewById<Android.Widget.TextView>(Resource.Id.txtTitle);
        txtTitle.TextFormatted = builder;

        btn_next = mView.FindViewById<Android.Widget.Button>(Resource.Id.btn_next);
        btn_prev = mView.FindViewById<Android.Widget.Button>(Resource.Id.btn_prev);
        // Only the background of the next button reflects whether a board is already chosen. Its
        // click handler is attached either way, and Btn_next_Click checks the list selection
        // itself.
        if (BeanFactory.APConnect.BoardAP != null)
        {
            btn_next.SetBackgroundResource(Resource.Drawable.rounded_normal);

        }
        else
        {
            btn_next.SetBackgroundResource(Resource.Drawable.rounded_normal_normal_disable);
        }


        btn_next.Click += Btn_next_Click;
        btn_prev.Click += Btn_prev_Click;

    }

    private void LvwWifi_ItemClick(object? sender, Android.Widget.AdapterView.ItemClickEventArgs e)
    {
        try
        {
            if (e.Position < 0)
                return;

            // The adapter's item at the tapped position is cast to a WiFiNetwork. Selecting it
            // replaces the BoardAP that the next button, SendConnectionInfo and the TCP handlers
            // later read.
            Models.WiFiNetwork? n = (Models.WiFiNetwork?)lvwWifi.Adapter?.GetItem(e.Position);

            if (n != null)
            {
                BeanFactory.APConnect.BoardAP = n;
                btn_next!.SetBackgroundResource(Resource.Drawable.rounded_normal);
            }

        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }
    }

    /// <summary>
    /// WiFi설정
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BtnWiFiSetting_Click(object? sender, EventArgs e)
    {
        var intent = new Intent(Android.Provider.Settings.ActionWifiSettings);
        BeanFactory.Current.add.StartActivityForResult(intent,0);
    }

    private void BtnWiFiRefresh_Click(object? sender, EventArgs e)
    {
        // Starts a new scan and waits 5000 ms before the list is redrawn from the scan results.
        RefreshDisplay(5000);

    }

    private async void Btn_next_Click(object? sender, EventArgs e)
    {
        // Builds the styled message for the manual-connection dialog up front. It is shown only if
        // sending the settings fails or throws.
        var styledText = new TextView(mView.Context);
        string strText1 = string.Format("최근 안드로이드 보안 정책이 강화되어 게이트웨이 자동 접속에 실패하였습니다.\r\n\r\n직접 수동으로 게이트웨이에 접속하여야 합니다.\r\n\r\n스마트폰의 설정 > 연결 > Wi-Fi에서");

        SpannableStringBuilder builder = new SpannableStringBuilder();
        builder.Append(strText1);

        var startIndex = 0;
        var endIndex = builder.Length();

        builder.SetSpan(new Android.Text.Style.ForegroundColorSpan(new Android.Graphics.Color(0, 0, 0)), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive);

        // The fixed key literal is appended in bold between the two plain black runs.
        startIndex = builder.Length();
        builder.Append("12345678");
        endIndex = builder.Length();

        builder.SetSpan(new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Bold), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive);
        builder.SetSpan(new Android.Text.Style.ForegroundColorSpan(new Android.Graphics.Color(0, 0, 0)), startIndex, endIndex, Android.Text.SpanTypes.InclusiveInclusive);

        startIndex = builder.Length();
        builder.Append("' 입니다.");
        endIndex = builder.Length();

        builder.SetSpan(new Android.Text.Style.ForegroundColorSpan(new Android.Graphics.Color(0, 0, 0)), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive);

        styledText.TextFormatted = builder;

        try
        {
            FuncSystem.Vibrator(BeanFactory.Current.add, 30);

            // Requires a checked row in the single-choice list. A row tapped before ChoiceMode was
            // set to single would not count as checked.
            if (lvwWifi.Count < 0 || lvwWifi.CheckedItemPosition < 0)
            {
                FuncLog.ToastShort(mView.Context, "등록 대상 보드를 선택하세요.");
                return;
            }
            var t = (Models.WiFiNetwork?)lvwWifi.Adapter?.GetItem(lvwWifi.CheckedItemPosition);

            if (t == null || t.SSID == string.Empty)
            {
                FuncLog.ToastShort(mView.Context, "등록 대상 보드를 선택하세요.");
                return;
            }
            Android.Net.Wifi.WifiInfo wifiInfo = mWifiManagewr.ConnectionInfo!;
            
            // WifiInfo.SSID is normally wrapped in double quotes, so a containment test is used
            // rather than equality. If the phone is not on the chosen board's network, the Wi-Fi
            // settings screen is opened and nothing is sent.
            if(wifiInfo.SSID.IndexOf(BeanFactory.APConnect.BoardAP.SSID) >= 0)
            {
                layProgressBar!.Visibility = ViewStates.Visible;
                txtProgressBar!.Text = "기기에 접속 정보를 전달 합니다.";
            }
            else
            {
                var intent = new Intent(Android.Provider.Settings.ActionWifiSettings);
                BeanFactory.Current.add.StartActivityForResult(intent, 0);
                return;
            }
                
            // Built from the current connection with quotes stripped. Because the phone is already
            // on this network, SendConnectionInfo finds the name inside the quoted SSID and takes
            // its branch that reuses the current network id.
            var ssid = new Models.WiFiNetwork
            {
                BSSID = wifiInfo.BSSID.Replace("\"", ""),
                SSID = wifiInfo.SSID.Replace("\"", ""),
                Frequency = wifiInfo.Frequency,
                TimeStamp = DateTimeOffset.Now
            };

            var task = SendConnectionInfo(ssid);
            bool state = await task;

            if (state)
            {
                // From API level 29 an ordinary app can no longer drop a Wi-Fi connection itself.
                // The user is therefore sent to the internet connectivity panel, while older
                // versions disconnect directly.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                {
                    connectivityManager = Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService) as Android.Net.ConnectivityManager;

                    FuncLog.ToastShort(mView.Context, "Wi-Fi를 설정을 해제하거나 기존 Wi-Fi로 변경해 주세요.");
                    var panelIntent = new Intent(Android.Provider.Settings.Panel.ActionInternetConnectivity);
                    BeanFactory.Current.add.StartActivityForResult(panelIntent, 0);
                }
                else
                {
                    mWifiManagewr.Disconnect();
                }

                txtProgressBar!.Text = "네트워크 상태를 확인 중입니다.";
                //기존 wifi 재접속 확인작업
                task = Task.Run(() =>
                {
                    return NetworkStateCheck();
                });

                bool cntState = await task;

                if (cntState)
                {
                    txtProgressBar!.Text = "잠시만 기다려 주십시요.";
                    // The page change is posted to the main looper 3000 ms later. The scan list is
                    // cleared at once, so the next PageSelected call starts a fresh scan instead
                    // of showing stale results.
                    var mainLooper = new Android.OS.Handler(Android.OS.Looper.MainLooper);
                    Action myAction = () =>
                    {
                        layProgressBar!.Visibility = ViewStates.Gone;
                        BeanFactory.Current.add.MovePage(mCurrentPage + 1);
                        return;
                    };
                    mainLooper.PostDelayed(myAction, 3000);
                    BeanFactory.APConnect.lstWifiResultRMCT.Clear();
                }
                else
                {
                    layProgressBar!.Visibility = ViewStates.Gone;
                    FuncLog.Alert(mView.Context, string.Format("네트워크 상태가 좋지 않습니다. 네트워크 상태를 확인 후 재 시도 하여야 합니다."));
                }

            }
            else
            {
                layProgressBar!.Visibility = ViewStates.Gone;
                // A false result from SendConnectionInfo falls back to telling the user to join
                // the board manually.
                AlertAPConnect(mView.Context, "", "게이트웨이 수동 접속", styledText);
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
            layProgressBar!.Visibility = ViewStates.Gone;

            AlertAPConnect(mView.Context, "", "게이트웨이 수동 접속", styledText);
        }

        btn_next.Enabled = true;
    }

    /// <summary>
    /// Shows nothing when pContext is null. The supplied TextView is placed inside a new padded
    /// LinearLayout below the message, and the only button just closes the dialog.
    /// </summary>
    public void AlertAPConnect(Context pContext, string pTitle, string pMessage, TextView pTextView)
    {
        try
        {
            if (pContext != null)
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(pContext);
                builder.SetTitle(pTitle);
                builder.SetMessage(pMessage);

                LinearLayout layout = new LinearLayout(pContext);
                FuncWidgets.LinearLayoutHorizental(ref layout, 100, 50, 100, 50);
                layout.AddView(pTextView);
                builder.SetView(layout);

                builder.SetPositiveButton(string.Format("확인"), (senderAlert, args) =>
                {
                    return;
                });

                builder.Create();
                builder.Show();
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);

        }
    }

    private void Btn_prev_Click(object? sender, EventArgs e)
    {
        FuncSystem.Vibrator(BeanFactory.Current.add, 30);
        // No check is made on the page index; the host receives mCurrentPage - 1 as is.
        BeanFactory.Current.add.MovePage(mCurrentPage - 1);
    }

    /// <summary>
    /// WiFi 연결 WIFI 정보를 장비 AP 로 전송
    /// </summary>
    /// <returns></returns>
    public async Task<bool> SendConnectionInfo(Models.WiFiNetwork tRMCT)
    {
        string SSID = string.Empty;
        int boardAPNetworkID = 0;
        try
        {
            Android.Net.Wifi.WifiInfo wifiInfo = mWifiManagewr.ConnectionInfo!;
            SSID = wifiInfo.SSID!;

            // Joins the board AP on the thread pool when the current SSID does not contain the
            // target name. BoardAPConnect signals failure with a result of zero or below (-1 or
            // -3).
            if (SSID.IndexOf(tRMCT.SSID) < 0)
            {
                var task = Task.Run(() =>
                {
                    return BoardAPConnect(tRMCT);
                });

                boardAPNetworkID = await task;
                if (boardAPNetworkID <= 0)
                {
                    isSetupBoard = false;

                    FuncLog.Alert(BeanFactory.Current.add, string.Format("보드 AP 접속에 실패 하였습니다. [{0}]", tRMCT.ToString()));
                    return false;
                }

                BeanFactory.APConnect.BoardAP = tRMCT;
            }
            else
            {
                Models.WiFiNetwork ssid = new Models.WiFiNetwork
                {
                    BSSID = wifiInfo.BSSID.Replace("\"", ""),
                    SSID = wifiInfo.SSID.Replace("\"", ""),
                    Frequency = wifiInfo.Frequency,
                    TimeStamp = DateTimeOffset.Now
                };
                BeanFactory.APConnect.BoardAP = ssid;

                // The existing network id is kept so that the same network can be removed after
                // the exchange.
                boardAPNetworkID = wifiInfo.NetworkId;
            }

            // TCP connection is tried at most four times, 1.5 s apart. With retryCount at 0, 1, 2
            // and 3 each failed try is followed by the check, and at 3 the check gives up.
            int retryCount = 0;
            while (!ConnectionTCPBoard())
            {
                if (retryCount >= 3)
                {
                    FuncLog.ToastShort(mView.Context, string.Format("\"보드 WiFi 접속 정보 전달\"에 실패 하였습니다. [{0}]", tRMCT!.SSID));

                    if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                    {
                        connectivityManager = Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService) as Android.Net.ConnectivityManager;

                        FuncLog.ToastShort(mView.Context, "Wi-Fi를 설정을 해제하거나 기존 Wi-Fi로 변경해 주세요.");
                        var panelIntent = new Intent(Android.Provider.Settings.Panel.ActionInternetConnectivity);
                        BeanFactory.Current.add.StartActivityForResult(panelIntent, 0);
                    }
                    else
                    {
                        mWifiManagewr.RemoveNetwork(boardAPNetworkID);

                        mWifiManagewr.Disconnect();
                        
                    }
                    return false;
                }

                FuncLog.LogWrite("RetryCount " + retryCount.ToString());
                FuncLog.ToastShort(BeanFactory.Current.add, string.Format("보드 접속 중 - {0}", retryCount));

                retryCount++;
                await Task.Delay(1500);
            }

            // Leaves time for the event-driven APIF and RSET exchange on the open TCP link before
            // the board network is removed and dropped.
            await Task.Delay(3000);

            mWifiManagewr.RemoveNetwork(boardAPNetworkID);

            mWifiManagewr.Disconnect();
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds a WPA2-PSK configuration for the board SSID, enables it exclusively, and polls until
    /// the phone reports that SSID. It returns the network id, or -1 when the SSID is empty or
    /// adding fails, or -3 when the phone never joins. If an exception is thrown, it is logged and
    /// the id reached so far is returned.
    /// </summary>
    public async Task<int> BoardAPConnect(Models.WiFiNetwork pWIFINetwork)
    {
        int retryCount = 0;
        int networkid = 0;
        try
        {
            if (pWIFINetwork.SSID == string.Empty)
            {
                FuncLog.ToastShort(BeanFactory.Current.add, string.Format("등록 대상이 선택되지 않았습니다. [{0}]", pWIFINetwork.SSID));
                return -1;
            }

            FuncNetwork.WiFiEnabled(mView.Context);

            Android.Net.Wifi.WifiConfiguration wfc = new Android.Net.Wifi.WifiConfiguration();

            wfc.AllowedAuthAlgorithms.Set((int)Android.Net.Wifi.AuthAlgorithmType.Open);
            wfc.AllowedProtocols.Set((int)Android.Net.Wifi.ProtocolType.Rsn);
            wfc.AllowedKeyManagement.Set((int)Android.Net.Wifi.KeyManagementType.WpaPsk);
            wfc.AllowedPairwiseCiphers.Set((int)Android.Net.Wifi.PairwiseCipherType.Ccmp);
            wfc.AllowedPairwiseCiphers.Set((int)Android.Net.Wifi.PairwiseCipherType.Tkip);
            wfc.AllowedGroupCiphers.Set((int)Android.Net.Wifi.GroupCipherType.Ccmp);
            wfc.AllowedGroupCiphers.Set((int)Android.Net.Wifi.GroupCipherType.Tkip);

            // WifiConfiguration expects the SSID and the pre-shared key as quoted strings, which
            // is why quotes are added around both.
            wfc.Ssid = "\"" + pWIFINetwork.SSID + "\"";
            // The configuration is added disabled. It becomes active only through the
            // EnableNetwork call with disableOthers set to true.
            wfc.StatusField = Android.Net.Wifi.WifiStatus.Disabled;
            wfc.Priority = 1;
            wfc.PreSharedKey = "\"" + "12345678" + "\"";

            retryCount = 0;

            networkid = mWifiManagewr.AddNetwork(wfc);

            // After a failed add the BSSID is also set, and the add is retried up to five more
            // times, one second apart (retryCount 0 to 4). At 5 it returns -1.
            if (networkid < 0)
            {
                wfc.Bssid = "\"" + pWIFINetwork.BSSID + "\"";
            }

            while (networkid < 0)
            {
                if(retryCount >= 5)
                {
                    FuncLog.ToastShort(mView.Context, string.Format("기기의 네트워크 ID 획득에 실패 하였습니다. [{0}]", pWIFINetwork.SSID));
                    return -1;
                }
                FuncLog.ToastShort(mView.Context, string.Format("기기 접속 시도 [{0}] - {1}", pWIFINetwork.SSID, retryCount));

                mWifiManagewr.EnableNetwork(networkid, true);

                networkid = mWifiManagewr.AddNetwork(wfc);
                Console.WriteLine(string.Format("{0} / Retry Count : {1}", pWIFINetwork.SSID, retryCount));
                
                retryCount++;
                await Task.Delay(1000);
            }

            // Disconnect, exclusive enable and reconnect, in that order, push the phone off its
            // current network and onto the board AP.
            mWifiManagewr.Disconnect();

            mWifiManagewr.EnableNetwork(networkid, true);
            
            mWifiManagewr.Reconnect();

            // Starting at 1 gives four reconnect cycles (counts 1 to 4) of about one second each.
            // At 5 the added network is removed and -3 is returned.
            retryCount = 1;
            while (FuncNetwork.getWifiSSID(mView.Context).IndexOf(pWIFINetwork.SSID) < 0)
            {
                if (retryCount >= 5)
                {
                    mWifiManagewr.RemoveNetwork(networkid);

                    FuncLog.ToastShort(mView.Context, string.Format("기기 접속에 실패 하였습니다. [{0}]", pWIFINetwork.SSID));

                    return -3;
                }

                Console.WriteLine(string.Format("{0} / Retry Count : {1}", pWIFINetwork.SSID, retryCount));
                mWifiManagewr.Disconnect();

                mWifiManagewr.EnableNetwork(networkid, true);
                
                mWifiManagewr.Reconnect();

                retryCount++;

                await Task.Delay(1000);
            }

            FuncLog.ToastShort(mView.Context, string.Format("기기 연결 완료 [{0}]", pWIFINetwork.SSID));
        }
        
        catch(Exception ex)
        {
            FuncLog.LogWrite(ex, mView.Context);
        }

        return networkid;
    }

    /// <summary>
    /// Returns true only after the phone reports an available network and DMLInfo.RemoteIP returns
    /// a non-empty string. An empty string is treated as not ready yet.
    /// </summary>
    public async Task<bool> NetworkStateCheck()
    {
        try
        {
            int retry = 0;

            // Each wait has its own count. The first allows about 31 s for any network; the
            // second then allows about 11 s for RemoteIP.
            while (!FuncNetwork.isNetworkAvailableRegister(BeanFactory.Current.add))
            {
                if (retry <= 30)
                    await Task.Delay(1000);
                else
                {
                    FuncLog.ToastShort(BeanFactory.Current.add, "스마트폰의 네트워크가 불가능한 상태입니다.");
                    return false;
                }

                retry++;
            }

            string strRemoteIP = DMLInfo.RemoteIP();
            retry = 0;

            while (strRemoteIP == string.Empty)
            {
                strRemoteIP = DMLInfo.RemoteIP();
                if (strRemoteIP != string.Empty)
                    break;

                if (retry <= 10)
                    await Task.Delay(1000);
                else
                {
                    FuncLog.ToastShort(BeanFactory.Current.add, "스마트폰의 네트워크가 불가능한 상태입니다.");
                    return false;
                }

                retry++;
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
            return false;
        }

        return true;

    }

    #endregion

    #region TCP 제어부
    /// <summary>
    /// TCP 초기화
    /// </summary>
    /// <returns></returns>
    private bool ConnectionTCPBoard()
    {
        // Any previous instance loses this fragment's handlers and is stopped first, so an old
        // link can no longer raise events here. A false result means Start threw or setup failed.
        try
        {
            //연결 종료된 경우 / 최초 시 null
            if (mCommunication != null)
            {
                mCommunication.OnConnected -= Communication_OnConnected;
                mCommunication.OnDisConnected -= Communication_OnDisConnected;
                mCommunication.OnRecvedBytes -= Communication_OnRecvedBytes;
                mCommunication.OnSendedBytes -= Communication_OnSendedBytes;
                mCommunication.Stop();
                mCommunication = null;
            }

            object[]? vargs = null;
            string strLog = string.Empty;

            mCommunication = new Communication.Ethernet.TCP();
            mCommunication.Type = "TCP";

            mCommunication.OnConnected += Communication_OnConnected;
            mCommunication.OnDisConnected += Communication_OnDisConnected;
            mCommunication.OnRecvedBytes += Communication_OnRecvedBytes;
            mCommunication.OnSendedBytes += Communication_OnSendedBytes;

            // 파라미터 순서 - IP, Port, Client|Server, SendTimeOut, ReceiveTimeOut, ConnectionTimeOut
            vargs = new object[] { System.Environment.GetEnvironmentVariable("REMOTESHOP_BOARD_IP") ?? "192.168.7.1", 4000, "Client", Convert.ToInt32(512), Convert.ToInt32(2048), Convert.ToInt32(2000) };
            try
            {
                mCommunication.Start(vargs);
            }
            catch (Exception)
            {
                FuncLog.LogWrite("Connection Fail");
                Task.Delay(1000);
                return false;
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex, mView.Context);
            return false;
        }

        return true;
    }

    private void Communication_OnDisConnected(object sender)
    {

    }

    /// <summary>
    /// Runs when the TCP link connects. It builds a single APIF command line from
    /// BeanFactory.APConnect and sends it to the board.
    /// </summary>
    private void Communication_OnConnected(object sender)
    {

        try
        {
            FuncLog.LogWrite("접속 완료");

            string RetMsg = string.Empty;

            // An empty stored password is replaced by a fixed default, and that default is written
            // back into BeanFactory.APConnect.
            if (BeanFactory.APConnect.Password == "")
                BeanFactory.APConnect.Password = "12345";

            string strDHCP = "Y";

            // The board number is the text after the first underscore in the board SSID; for
            // example "AP_12" gives "12". If there is no underscore, IndexOf returns -1 and
            // Substring(0) takes the whole SSID.
            int iSSID = BeanFactory.APConnect.BoardAP.SSID.IndexOf('_');
            double dSSID = ExternalMethod.ToDouble(BeanFactory.APConnect.BoardAP.SSID.Substring(iSSID + 1));

            // Boards numbered 7 or higher get the extended command. If eNetworkType is not APFixed
            // and strDHCP were not "Y", RetMsg stays empty and an empty payload is sent.
            if (dSSID >= 7)
            {
                // Because strDHCP is fixed at "Y", both branches currently produce the same
                // five-field line.
                if ((int)BeanFactory.APConnect.eNetworkType == (int)Const.eNetworkType.W)
                    RetMsg = string.Format(@"APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4}" + "\r\n", BeanFactory.APConnect.SSID, BeanFactory.APConnect.Password, "remotecounter.example", BeanFactory.APConnect.eNetworkType.ToString(), strDHCP);

                else if (strDHCP == "Y")
                    RetMsg = string.Format(@"APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4}" + "\r\n", BeanFactory.APConnect.SSID, BeanFactory.APConnect.Password, "remotecounter.example", BeanFactory.APConnect.eNetworkType.ToString(), strDHCP);
            }
            else
            {
                // Boards numbered below 7 get only the SSID, password and target domain fields.
                RetMsg = string.Format(@"APIF SSID={0} PWD={1} TARGET_DOMAIN={2}" + "\r\n", BeanFactory.APConnect.SSID, BeanFactory.APConnect.Password, "remotecounter.example");
            }

            // Encoding.Default is UTF-8 on .NET Core and later, so non-ASCII SSIDs or passwords
            // are sent as UTF-8 bytes.
            byte[] txData = System.Text.Encoding.Default.GetBytes(RetMsg);

            // The logged copy masks everything after "PWD=" up to the next whitespace.
            FuncLog.LogWrite(System.Text.RegularExpressions.Regex.Replace(RetMsg, @"PWD=\S*", "PWD=****"));
            mCommunication.Send(txData);
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }
    }

    private void Communication_OnSendedBytes(object sender, byte[] pData)
    {

    }

    private void Communication_OnRecvedBytes(object sender, byte[] pData)
    {
        try
        {
            string RetMsg = string.Empty;
            string strMSG = System.Text.Encoding.Default.GetString(pData);
            FuncLog.LogWrite(strMSG);
            // A reply containing APIF_R is taken as the board accepting the settings and is
            // answered with RSET. Any other reply is shown to the user as a long toast.
            if (strMSG.IndexOf("APIF_R") >= 0)
            {
                FuncLog.LogWrite(strMSG);

                FuncLog.ToastShort(mView.Context, "보드에 WiFi 접속 정보를 전달하였습니다.");

                byte[] txData = System.Text.Encoding.Default.GetBytes(string.Format("RSET\r\n"));
                mCommunication!.Send(txData);
            }
            else
                FuncLog.ToastLong(mView.Context, strMSG);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    #endregion

    /// <summary>
    /// 페이지가 보여졌을 때 처리
    /// </summary>
    public void PageSelected()
    {
        // An empty cached result list starts a new scan with a 5 second wait; otherwise the cached
        // results are redrawn.
        if (BeanFactory.APConnect.lstWifiResultRMCT.Count <= 0)
        {
            RefreshDisplay(5000);

        }
        else
            WifiListUpdate();


    }

    /// <summary>
    /// WiFi 리스트 업데이트
    /// </summary>
    public void WifiListUpdate()
    {
        try
        {
            if (isSetupBoard)
                return;
            // The list is rebuilt through the application's SynchronizationContext so that the
            // views are touched on the UI thread even when this method is called from a worker.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    // Results are sorted by their difference value, highest first, before binding.
                    // The sorted list replaces the shared one.
                    BeanFactory.APConnect.lstWifiResultRMCT = BeanFactory.APConnect.lstWifiResultRMCT.OrderByDescending(n => n.difference).ToList();

                    FuncControl.ListView<Models.WiFiNetwork>.ListValueSingleChoice(BeanFactory.APConnect.lstWifiResultRMCT, ref lvwWifi, mView.Context);
                    lvwWifi.ChoiceMode = ChoiceMode.Single;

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

    public void RefreshDisplay(int pWaitMiliseconds = 0)
    {
        try
        {

            // Android returns Wi-Fi scan results only while location is on. Without it, the user
            // is offered the location settings screen and no scan is started.
            if (!FuncSystem.getLocationSetting(mView.Context))
            {
                AlertDialog.Builder builderSecurity = new AlertDialog.Builder(mView.Context);
                builderSecurity.SetTitle(string.Format("{0}", "권한 확인"));
                Android.App.Dialog dlgSecurity = builderSecurity.Create();
                builderSecurity.SetMessage(string.Format("기기의 Wi-Fi를 찾기 위해 휴대폰의 위치 설정을 켜고 다시 시도해주세요."));
                builderSecurity.SetNegativeButton("취소", (senderAlert, args) =>
                {


                });
                builderSecurity.SetPositiveButton(string.Format("확인"), (senderAlert, args) =>
                {
                    var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    BeanFactory.Current.add.StartActivityForResult(intent,0);
                });
                dlgSecurity = builderSecurity.Create();
                dlgSecurity.Show();

                return;
            }

            // The progress view and the delayed list refresh start only when GetWifiNetworks
            // returns true.
            if (FuncNetwork.GetWifiNetworks(mView))
            {
                WaitProcess(pWaitMiliseconds, "기기 신호 검색 중");
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
            FuncLog.AlertProgressEnd("기기 신호 검색 중");
        }
    }


    private void WaitProcess(int pWaitMiliseconds, string pMessage)
    {
        try
        {

            layProgressBar.Visibility = ViewStates.Visible;
            txtProgressBar.Text = pMessage;

            // Each call starts a new thread that receives the wait time as its argument.
            mThread = new Thread(ThreadRefreshList);
            mThread.Start(pWaitMiliseconds);
            
        }
        catch (Exception ex)
        {
            layProgressBar.Visibility = ViewStates.Gone;
            FuncLog.LogWrite(ex);
        }

    }

    private void ThreadRefreshList(object pMiliseconds)
    {
        // The wait counts 1 ms sleeps, so 5000 ends after iThreadTime reaches 5001. Each sleep
        // usually lasts at least a millisecond, so the real wait is at least about 5 seconds.
        int iActiveValue = (int)pMiliseconds;
        int iThreadTime = 0;

        try
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1);
                try
                {
                    iThreadTime++;
                    if (iThreadTime > iActiveValue)
                    {
                        break;
                    }
                }
                catch (ThreadAbortException e)
                {
                    Console.WriteLine(e.StackTrace);
                    break;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            // Redrawing the list and hiding the progress view are posted to the UI thread, because
            // this method runs on the worker thread.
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
}
