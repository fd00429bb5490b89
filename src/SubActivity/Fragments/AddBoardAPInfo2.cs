/*
 * Runs one page of a multi-page board-registration flow: it scans nearby Wi-Fi networks, lets the
 * user pick the board's access point, joins it, and sends the board the home network settings held
 * in BeanFactory.APConnect over TCP. Pressing next runs SendConnectionInfo, which may call
 * BoardAPConnect to add and enable the board network, then retries ConnectionTCPBoard; the TCP
 * connected event sends an APIF command, and an APIF_R reply triggers an RSET command. After the
 * board network is removed and dropped, NetworkStateCheck waits for the phone to regain a network
 * and a remote address before the host moves to the next page. Shared state lives in
 * BeanFactory.APConnect (chosen BoardAP, scan list, credentials) and BeanFactory.Current.add2, the
 * host that switches pages. Scanning goes through RefreshDisplay, WaitProcess and a background
 * thread that posts WifiListUpdate back to the UI thread.
 */
#region

using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Communication;
using Communication.Ethernet;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Fragment = AndroidX.Fragment.App.Fragment;

#endregion

namespace PelteLin.SubActivity.Fragments;

public class AddBoardAPInfo2 : Fragment
{
    private View mView;

    private LinearLayout layProgressBar;
    private TextView txtProgressBar;
    private TextView txtTitle;
    private ListView lvwWifi;
    private Button btnWiFiRefresh;

    private Button btn_next, btn_prev;

    
    /// <summary>
    /// Static reference that OnCreateView sets to whichever instance most recently built its view.
    /// </summary>
    private static AddBoardAPInfo2 mThisActivity;
    /// <summary>
    /// Background thread started by WaitProcess for the scan wait; each refresh replaces it with a
    /// new thread.
    /// </summary>
    private Thread mThread;
    private WifiManager mWifiManagewr;
    private ConnectivityManager connectivityManager;
    private WifiNetworkSuggestion mWifiNetworkSuggestion;
    /// <summary>
    /// When true, WifiListUpdate returns without redrawing the list; SendConnectionInfo sets it to
    /// false when joining the board network fails.
    /// </summary>
    private bool isSetupBoard;
    /// <summary>
    /// Current TCP client to the board; ConnectionTCPBoard detaches and stops the previous one
    /// before creating another, so only one client has the event handlers attached.
    /// </summary>
    private TCP mCommunication;
    /// <summary>
    /// Index of this page in the host; the previous and next buttons move by exactly one from it.
    /// </summary>
    private int mCurrentPage;
    private string mURL = string.Empty;

    /// <summary>
    /// Parameterless constructor for the framework to recreate the fragment; the URL and page then
    /// come back from Arguments in OnCreate.
    /// </summary>
    public AddBoardAPInfo2()
    {
    }

    /// <summary>
    /// Stores the values both in fields and in the Arguments bundle so they survive the fragment
    /// being recreated.
    /// </summary>
    public AddBoardAPInfo2(string pURL, int pPage)
    {
        mURL = pURL;
        mCurrentPage = pPage;
        var args = new Bundle();
        args.PutString("url", pURL);
        args.PutInt("page", pPage);
        Arguments = args;
    }


    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // Arguments is null when the parameterless constructor was used without a bundle; the
        // fields then keep their defaults (empty URL, page 0). Each Get call falls back to the
        // current field value when the key is missing.
        if (Arguments != null)
        {
            mURL = Arguments.GetString("url", mURL);
            mCurrentPage = Arguments.GetInt("page", mCurrentPage);
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.frag_add_board_info_2, container, false);
        mView = view;

        mThisActivity = this;
        // A failure in Init is only logged; the inflated view is still returned so the page
        // appears even if some wiring is missing.
        try
        {
            Init();
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }

        return view;
    }

    /// <summary>
    /// Looks up the views, attaches the click handlers and gets the WifiManager used by every
    /// connect step below.
    /// </summary>
    private void Init()
    {
        try
        {
            btnWiFiRefresh = (Button)mView.FindViewById(Resource.Id.btnWifiRefresh);
            btnWiFiRefresh.Click += BtnWiFiRefresh_Click;

            mWifiManagewr = (WifiManager)mView.Context.GetSystemService(Context.WifiService);
            
            lvwWifi = (ListView)mView.FindViewById(Resource.Id.lvwWifi);
            lvwWifi.ItemClick += LvwWifi_ItemClick;
            
            layProgressBar = (LinearLayout)mView.FindViewById(Resource.Id.layProgressBar);
            // The progress overlay stays hidden until a scan or a send starts.
            layProgressBar.Visibility = ViewStates.Gone;
            txtProgressBar = (TextView)mView.FindViewById(Resource.Id.txtProgressBar);

            string msg = string.Format("등록할 기기를 선택해 주세요.");
            SpannableStringBuilder builder = new SpannableStringBuilder();
            builder.Append(msg);
            txtTitle = mView.FindViewById<TextView>(Resource.Id.txtTitle2);
            txtTitle.TextFormatted = builder;

            btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
            btn_prev = mView.FindViewById<Button>(Resource.Id.btn_prev);
            // The next button is drawn navy when a board AP was already chosen earlier (for
            // example when returning to this page) and gray otherwise; only the look changes, the
            // click handler is attached either way.
            if (BeanFactory.APConnect.BoardAP != null)
                btn_next.SetBackgroundResource(Resource.Drawable.bg_button_navy);
            else
                btn_next.SetBackgroundResource(Resource.Drawable.bg_button_gray);
            btn_next.Click += Btn_next_Click;
            btn_prev.Click += Btn_prev_Click;
        }
        catch (Exception ex)
        {
            FuncLog.LogWriteError(ex);
        }
    }

    private void LvwWifi_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
        try
        {
            // Negative positions are ignored so the adapter is never asked for an invalid index.
            if (e.Position < 0)
                return;

            // The picked network is stored globally as BoardAP, which Btn_next_Click compares with
            // the current connection and Communication_OnConnected reads for the version suffix.
            var item = (WiFiNetwork)lvwWifi.Adapter.GetItem(e.Position);
            if (item != null)
            {
                BeanFactory.APConnect.BoardAP = item;
                btn_next.SetBackgroundResource(Resource.Drawable.bg_button_navy);
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }
    }
    
    /// <summary>
    /// Opens the system Wi-Fi settings screen through the host activity with request code 0.
    /// </summary>
    private void BtnWiFiSetting_Click(object sender, EventArgs e)
    {
        var mintent = new Intent(Settings.ActionWifiSettings);
        ((Activity)BeanFactory.Current.add2).StartActivityForResult(mintent, 0);
    }

    private void BtnWiFiRefresh_Click(object sender, EventArgs e)
    {
        // Scans, then waits 5000 ms before redrawing the list from the shared results.
        RefreshDisplay(5000);
    }

    /// <summary>
    /// Sends the home network settings to the chosen board, then waits for the phone to get back
    /// online and moves to the next page. The manual-connect text is built before the try block so
    /// both the failure branch and the catch block can show the same dialog.
    /// </summary>
    private async void Btn_next_Click(object sender, EventArgs e)
    {
        var contentView = new TextView(mView.Context);

        string msg = string.Format("최근 안드로이드 보안 정책이 강화되어 게이트웨이 자동 접속에 실패하였습니다.\r\n\r\n" +
                                   "직접 수동으로 게이트웨이에 접속하여야 합니다.\r\n\r\n" +
                                   "스마트폰의 설정 > 연결 > Wi-Fi에서");
        var builder = new SpannableStringBuilder();
        builder.Append(msg);

        var startIndex = 0;
        var endIndex = builder.Length();
        // The instructions get a black span first; the appended key text then gets its own bold
        // span that covers exactly the characters appended after the instructions.
        builder.SetSpan(new ForegroundColorSpan(new Color(0, 0, 0)), startIndex, endIndex,
            SpanTypes.ExclusiveExclusive);
        startIndex = builder.Length();
        builder.Append("12345678");
        endIndex = builder.Length();

        builder.SetSpan(new StyleSpan(TypefaceStyle.Bold), startIndex, endIndex, SpanTypes.ExclusiveExclusive);
        builder.SetSpan(new ForegroundColorSpan(new Color(0, 0, 0)), startIndex, endIndex, SpanTypes.InclusiveInclusive);
        startIndex = builder.Length();
        builder.Append("' 입니다.");
        endIndex = builder.Length();
        builder.SetSpan(new ForegroundColorSpan(new Color(0, 0, 0)), startIndex, endIndex, SpanTypes.ExclusiveExclusive);
        contentView.TextFormatted = builder;
        
        try
        {
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);

            // CheckedItemPosition is -1 when nothing is checked in the single-choice list, which
            // stops here with a toast.
            if (lvwWifi.Count < 0 || lvwWifi.CheckedItemPosition < 0)
            {
                FuncLog.ToastShort(mView.Context, "등록 대상 보드를 선택하세요.");
                return;
            }

            var tRMCT = (WiFiNetwork)lvwWifi.Adapter.GetItem(lvwWifi.CheckedItemPosition);
            if (tRMCT == null || tRMCT.SSID == string.Empty)
            {
                FuncLog.ToastShort(mView.Context, "등록 대상 보드를 선택하세요.");
                return;
            }

            var wifiInfo = mWifiManagewr.ConnectionInfo;
            // ConnectionInfo usually reports the SSID in double quotes, so IndexOf tests for
            // containment rather than equality. The phone must already be on the board's network;
            // otherwise the Wi-Fi settings open for the user to join it by hand and the method
            // stops.
            if (wifiInfo.SSID.IndexOf(BeanFactory.APConnect.BoardAP.SSID) >= 0)
            {
                layProgressBar.Visibility = ViewStates.Visible;
                txtProgressBar.Text = "기기에 접속 정보를 전달 합니다.";
            }
            else
            {
                var mintent = new Intent(Settings.ActionWifiSettings);
                ((Activity)BeanFactory.Current.add2).StartActivityForResult(mintent, 0);
                return;
            }
            
            // The quotes are stripped, so a reported SSID of "\"Board_7.1\"" becomes Board_7.1.
            // Because this is the current connection, SendConnectionInfo finds it contained in the
            // current SSID and reuses the existing network instead of adding one.
            var tWiFiNetwork = new WiFiNetwork
            {
                BSSID = wifiInfo.BSSID.Replace("\"", ""),
                SSID = wifiInfo.SSID.Replace("\"", ""),
                Frequency = wifiInfo.Frequency,
                TimeStamp = DateTimeOffset.Now
            };
            var resConnectionProc = await SendConnectionInfo(tWiFiNetwork);
            if (resConnectionProc)
            {
                // On API 29 and later the code does not call Disconnect; it asks the user through
                // the internet connectivity panel to leave the board network. Older versions
                // disconnect directly.
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    connectivityManager = Application.Context.GetSystemService("connectivity") as ConnectivityManager;
                    
                    FuncLog.ToastShort(mView.Context, "Wi-Fi를 설정을 해제하거나 기존 Wi-Fi로 변경해 주세요.");
                    var mIntentPanel = new Intent(Settings.Panel.ActionInternetConnectivity);
                    ((Activity)BeanFactory.Current.add2).StartActivityForResult(mIntentPanel, 0);
                }
                else
                {
                    mWifiManagewr.Disconnect();
                }

                txtProgressBar.Text = "네트워크 상태를 확인 중입니다.";

                // Runs the polling on the thread pool so its delays do not block the UI thread.
                resConnectionProc = await Task.Run(() => NetworkStateCheck());
                
                if (resConnectionProc)
                {
                    txtProgressBar.Text = "잠시만 기다려 주십시요.";
                    // The page change is posted 3000 ms later on the main looper. The shared scan
                    // list is cleared at once, so PageSelected rescans on the next visit instead
                    // of showing stale results.
                    var handler = new Handler(Looper.MainLooper);
                    handler.PostDelayed(() =>
                    {
                        layProgressBar.Visibility = ViewStates.Gone;

                        BeanFactory.Current.add2.MovePage(mCurrentPage + 1);
                    }, 3000);
                    
                    BeanFactory.APConnect.lstWifiResultRMCT.Clear();
                }
                else
                {
                    layProgressBar.Visibility = ViewStates.Gone;
                    FuncLog.Alert(mView.Context,
                        string.Format("네트워크 상태가 좋지 않습니다. 네트워크 상태를 확인 후 재 시도 하여야 합니다."));
                }
            }
            else
            {
                // SendConnectionInfo returned false, so the user is shown how to join the board
                // network manually.
                layProgressBar.Visibility = ViewStates.Gone;

                AlertAPConnect(mView.Context, "", "게이트웨이 수동 접속", contentView);
            }
        }
        catch (Exception ex)
        {
            // Any exception in the flow also ends in the manual-connect dialog after the overlay
            // is hidden.
            layProgressBar.Visibility = ViewStates.Gone;
            AlertAPConnect(mView.Context, "", "게이트웨이 수동 접속", contentView);
            FuncLog.LogWrite(ex);
        }

        btn_next.Enabled = true;
    }

    /// <summary>
    /// Shows an alert whose title and message come from the arguments, with the given TextView
    /// placed inside a padded horizontal layout; the OK button only closes it. Nothing is shown
    /// when the context is null.
    /// </summary>
    public void AlertAPConnect(Context pContext, string pTitle, string pMessage, TextView pTextView)
    {
        try
        {
            if (pContext != null)
            {
                var builder = new Android.App.AlertDialog.Builder(pContext);
                builder.SetTitle(pTitle);
                builder.SetMessage(pMessage);

                var linear = new LinearLayout(pContext);
                FuncWidgets.LinearLayoutHorizental(ref linear, 100, 50, 100, 50);
                linear.AddView(pTextView);

                builder.SetView(linear);
                builder.SetPositiveButton("확인", (senderAlert, args) => { });
                builder.Create();
                builder.Show();
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }
    }

    /// <summary>
    /// Vibrates briefly and asks the host to show the page before this one.
    /// </summary>
    private void Btn_prev_Click(object sender, EventArgs e)
    {
        FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
        BeanFactory.Current.add2.MovePage(mCurrentPage - 1);
    }

    /// <summary>
    ///     WiFi에 연결 한 다음 기기 네트워크 정보 전달
    /// </summary>
    /// <param name="tRMCT"></param>
    public async Task<bool> SendConnectionInfo(WiFiNetwork tRMCT)
    {
        // Makes sure the phone is on the board network, joining it through BoardAPConnect when the
        // current SSID does not contain the target's. Any network ID of zero or less counts as
        // failure, which covers the -1 and -3 results of BoardAPConnect.
        var ssid = string.Empty;
        var boardAPNetworkID = 0;
        try
        {
            var wifiInfo = mWifiManagewr.ConnectionInfo;

            ssid = wifiInfo.SSID;

            if (ssid.IndexOf(tRMCT.SSID) < 0)
            {
                boardAPNetworkID = await Task.Run(async () => await BoardAPConnect(tRMCT));
                if (boardAPNetworkID <= 0)
                {
                    isSetupBoard = false;

                    FuncLog.Alert(BeanFactory.Current.add2, string.Format("보드 AP 접속에 실패 하였습니다. [{0}]", tRMCT.ToString()));
                    return false;
                }

                BeanFactory.APConnect.BoardAP = tRMCT;
            }
            else
            {
                // Already on the board network: its details become BoardAP and its own NetworkId
                // is kept so the network can be removed afterwards.
                var curWifiInfo = new WiFiNetwork
                {
                    BSSID = wifiInfo.BSSID.Replace("\"", ""),
                    SSID = wifiInfo.SSID.Replace("\"", ""),
                    Frequency = wifiInfo.Frequency,
                    TimeStamp = DateTimeOffset.Now
                };

                BeanFactory.APConnect.BoardAP = curWifiInfo;
                boardAPNetworkID = wifiInfo.NetworkId;
            }

            //Check 접속 완료
            
            var retryCount = 0;
            // Each failed connect with retryCount 0 to 4 shows a toast and waits 1.5 s. Traced:
            // five failures leave retryCount at 5, the sixth call is the last attempt, and if it
            // also fails the board network is removed and dropped and false is returned.
            while (!ConnectionTCPBoard())
            {
                if (retryCount >= 0 && retryCount < 5)
                {
                    FuncLog.LogWrite("RetryCount " + retryCount.ToString());
                    FuncLog.ToastShort(BeanFactory.Current.add2, $"보드 접속 중 - {retryCount}");
                    await Task.Delay(1500);
                }
                else
                {
                    FuncLog.ToastShort(mView.Context, string.Format("\"보드 WiFi 접속 정보 전달\"에 실패 하였습니다. [{0}]", tRMCT.SSID));
                    mWifiManagewr.RemoveNetwork(boardAPNetworkID);
                    mWifiManagewr.Disconnect();
                    return false;
                }

                retryCount++;
            }

            // The board command and its reply run through the TCP event handlers, not this method;
            // the 3 s wait leaves time for that exchange before the board network is removed. True
            // is returned whether or not a reply arrived.
            await Task.Delay(3000);
            
            // 보드 연결 정보 네트워크 삭제 후 연결 해제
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
    /// Joins the board access point through a legacy WifiConfiguration using WPA-PSK and a fixed
    /// key. Returns the network ID on success, -1 when the SSID is empty or no ID can be obtained,
    /// and -3 when the phone never associates. An exception is logged and returns whatever ID had
    /// been obtained so far.
    /// </summary>
    public async Task<int> BoardAPConnect(WiFiNetwork pWIFINetwork)
    {
        int retryCount = 0;
        int networkids = 0;
        
        try
        {
            if (pWIFINetwork.SSID == string.Empty)
            {
                FuncLog.ToastShort(BeanFactory.Current.add2, string.Format("등록 대상이 선택되지 않았습니다. [{0}]",
                    pWIFINetwork.SSID));
                return -1;
            }

            FuncNetwork.WiFiEnabled(mView.Context);

            var wfc = new WifiConfiguration();
            wfc.AllowedAuthAlgorithms.Set(0); // OPEN

            wfc.AllowedProtocols.Set(1); // RSN

            wfc.AllowedKeyManagement.Set(1); // WPA_PSK

            wfc.AllowedPairwiseCiphers.Set(2); // CCMP
            wfc.AllowedPairwiseCiphers.Set(1); // TKIP

            wfc.AllowedGroupCiphers.Set(3); // CCMP
            wfc.AllowedGroupCiphers.Set(2); // TKIP

            // WifiConfiguration expects text SSIDs and pre-shared keys wrapped in double quotes.
            wfc.Ssid = "\"" + pWIFINetwork.SSID + "\"";
            wfc.StatusField = Android.Net.Wifi.WifiStatus.Disabled;
            wfc.Priority = 1;
            wfc.PreSharedKey = "\"12345678\"";
            
            retryCount = 0;
            networkids = mWifiManagewr.AddNetwork(wfc);

            // When AddNetwork rejects the configuration, it is tried once more with the BSSID also
            // set.
            if (networkids < 0)
            {
                wfc.Bssid = "\"" + pWIFINetwork.BSSID + "\"";
                networkids = mWifiManagewr.AddNetwork(wfc);
            }

            // Up to five more AddNetwork attempts follow, one second apart, each announced by a
            // toast; after the fifth the method gives up with -1.
            while (networkids < 0)
            {
                if (retryCount < 5)
                {
                    FuncLog.ToastShort(mView.Context, string.Format("기기 접속 시도 [{0}] - {1}", pWIFINetwork.SSID,
                        retryCount));

                    mWifiManagewr.EnableNetwork(networkids, true);
                    networkids = mWifiManagewr.AddNetwork(wfc);
                    Console.WriteLine(string.Format("{0} / Retry Count : {1}", pWIFINetwork.SSID, retryCount));
                }
                else
                {
                    FuncLog.ToastShort(mView.Context,
                        string.Format("기기의 네트워크 ID 획득에 실패 하였습니다. [{0}]", pWIFINetwork.SSID));
                    return -1;
                }

                retryCount++;
                await Task.Delay(1000);
            }

            // Dropping the current link before enabling and reconnecting makes the phone switch to
            // the newly added board network.
            mWifiManagewr.Disconnect();
            mWifiManagewr.EnableNetwork(networkids, true);
            mWifiManagewr.Reconnect();

            // Starts at 1, so while the SSID does not match, reconnects run at counts 1 to 4, each
            // followed by a 1 s wait. When the count reaches 5 the added network is removed and -3
            // returned, giving about four seconds of attempts.
            retryCount = 1;
            while (FuncNetwork.getWifiSSID(mView.Context).IndexOf(pWIFINetwork.SSID) < 0)
            {
                if (retryCount < 5)
                {
                    Console.WriteLine(string.Format("{0} / Retry Count : {1}", pWIFINetwork.SSID, retryCount));

                    mWifiManagewr.Disconnect();
                    mWifiManagewr.EnableNetwork(networkids, true);
                    mWifiManagewr.Reconnect();
                }
                else
                {
                    mWifiManagewr.RemoveNetwork(networkids);

                    FuncLog.ToastShort(mView.Context, string.Format("기기 접속에 실패 하였습니다. [{0}]", pWIFINetwork.SSID));
                    return -3;
                }

                retryCount++;
                await Task.Delay(1000);
            }

            FuncLog.ToastShort(mView.Context, string.Format("기기 연결 완료 [{0}]", pWIFINetwork.SSID));
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex, mView.Context);
        }

        return networkids;
    }

    /// <summary>
    /// Waits for the phone to be back on a usable network after leaving the board network. The
    /// first loop checks once a second and gives up once retry exceeds 30, after 31 waits.
    /// </summary>
    public async Task<bool> NetworkStateCheck()
    {
        try
        {
            var retry = 0;
            while (!FuncNetwork.isNetworkAvailableRegister(BeanFactory.Current.add2))
            {
                if (retry > 30)
                {
                    FuncLog.ToastShort(BeanFactory.Current.add2,
                        "스마트폰의 네트워크가 불가능한 상태입니다.");
                    return false;
                }

                await Task.Delay(1000);
                retry++;
            }

            // This loop starts its own retry count and gives up only while the address is still
            // empty.
            retry = 0;
            // The remote address is read once before the loop; the loop fails when retry exceeds
            // 10, that is after 11 one-second waits with no address.
            string remoteIP = DMLInfo.RemoteIP();
            while (remoteIP == string.Empty)
            {
                remoteIP = DMLInfo.RemoteIP();

                if (remoteIP == string.Empty && retry > 10)
                {
                    FuncLog.ToastShort(BeanFactory.Current.add2,
                        "스마트폰의 네트워크가 불가능한 상태입니다.");
                    return false;
                }

                await Task.Delay(1000);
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

    /// <summary>
    /// Replaces any existing TCP client with a new one aimed at the board. Handlers are detached
    /// before Stop so the old client cannot raise events into this page. It returns true as soon as
    /// Start does not throw; the actual command is sent later from Communication_OnConnected.
    /// </summary>
    bool ConnectionTCPBoard()
    {
        try
        {
            if (mCommunication != null)
            {
                mCommunication.OnConnected -= Communication_OnConnected;
                mCommunication.OnDisConnected -= Communication_OnDisConnected;
                mCommunication.OnRecvedBytes -= Communication_OnRecvedBytes;
                mCommunication.OnSendedBytes -= Communication_OnSendedBytes;
     
                mCommunication.Stop();
                mCommunication = null;
            }

            object[] obj = null;
            var s = string.Empty;

            mCommunication = new TCP();
            mCommunication.Type = "TCP";

            mCommunication.OnConnected += Communication_OnConnected;
            mCommunication.OnDisConnected += Communication_OnDisConnected;
            mCommunication.OnRecvedBytes += Communication_OnRecvedBytes;
            mCommunication.OnSendedBytes += Communication_OnSendedBytes;

            // The board address comes from an environment variable when one is set, otherwise from
            // a fixed default; the port is 4000.
            obj = new object[] { System.Environment.GetEnvironmentVariable("REMOTESHOP_BOARD_IP") ?? "192.168.7.1", 4000, "Client", 512, 2048, 2000 };

            try
            {
                mCommunication.Start(obj);
                // TCP server IP 주소, Port, Tpye, 버퍼 크기 등 설정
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

    void Communication_OnDisConnected(object sender)
    {
    }

    /// <summary>
    /// Builds and sends the APIF command carrying the home network settings once the TCP link is
    /// up. An empty password is replaced by a fixed default before the command is built.
    /// </summary>
    void Communication_OnConnected(object sender)
    {
        try
        {
            FuncLog.LogWrite("접속 완료");

            var commandText = string.Empty;
            
            if (BeanFactory.APConnect.Password == "")
                BeanFactory.APConnect.Password = "12345";

            var inx = BeanFactory.APConnect.BoardAP.SSID.IndexOf('_');
            var ver = ExternalMethod.ToDouble(BeanFactory.APConnect.BoardAP.SSID.Substring(inx + 1));

            // From version 7.0 the command adds NET_TYPE and DHCP. In both network-type branches
            // DHCP true sends DHCP=Y alone, and DHCP false adds MY_IP, MY_GW, MY_DNS and MY_MASK
            // from APConnect. Older boards get only SSID, PWD and TARGET_DOMAIN. Every form ends
            // in CRLF.
            if (ver >= 7.0)
            {
                if (BeanFactory.APConnect.eNetworkType == Const.eNetworkType.E)
                {
                    if (BeanFactory.APConnect.DHCP)
                    {
                        commandText = string.Format(
                            "APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4}\r\n",
                            BeanFactory.APConnect.SSID,
                            BeanFactory.APConnect.Password,
                            "device-gateway.example",
                            BeanFactory.APConnect.eNetworkType.ToString(),
                            "Y");
                    }
                    else
                    {
                        commandText = string.Format(
                        "APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4} MY_IP={5} MY_GW={6} MY_DNS={7} MY_MASK={8}\r\n",
                        BeanFactory.APConnect.SSID,
                        BeanFactory.APConnect.Password,
                        "device-gateway.example",
                        BeanFactory.APConnect.eNetworkType.ToString(),
                        "N",
                        BeanFactory.APConnect.IPAddress,
                        BeanFactory.APConnect.Gateway,
                        BeanFactory.APConnect.DNSServer,
                        BeanFactory.APConnect.SubnetMask);
                    }
                }
                else
                {
                    if (BeanFactory.APConnect.DHCP)
                    {
                        commandText = string.Format(
                            "APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4}\r\n",
                            BeanFactory.APConnect.SSID,
                            BeanFactory.APConnect.Password,
                            "device-gateway.example",
                            BeanFactory.APConnect.eNetworkType.ToString(),
                            "Y");
                    }
                    else
                    {
                        commandText = string.Format(
                            "APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4} MY_IP={5} MY_GW={6} MY_DNS={7} MY_MASK={8}\r\n",
                            BeanFactory.APConnect.SSID,
                            BeanFactory.APConnect.Password,
                            "device-gateway.example",
                            BeanFactory.APConnect.eNetworkType.ToString(),
                            "N",
                            BeanFactory.APConnect.IPAddress,
                            BeanFactory.APConnect.Gateway,
                            BeanFactory.APConnect.DNSServer,
                            BeanFactory.APConnect.SubnetMask);
                    }
                }
            }
            else
            {
                commandText = string.Format("APIF SSID={0} PWD={1} TARGET_DOMAIN={2}\r\n",
                    BeanFactory.APConnect.SSID,
                    BeanFactory.APConnect.Password,
                    "device-gateway.example");
            }

            var msgSendBytes = System.Text.Encoding.Default.GetBytes(commandText);

            // The log copy replaces the PWD field with asterisks; only the unmasked bytes are
            // sent.
            var logText = string.IsNullOrEmpty(BeanFactory.APConnect.Password)
                ? commandText
                : commandText.Replace("PWD=" + BeanFactory.APConnect.Password, "PWD=****");
            FuncLog.LogWrite(logText);
            mCommunication.Send(msgSendBytes);
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
        }
    }

    void Communication_OnSendedBytes(object sender, byte[] pData)
    {
    }

    /// <summary>
    /// Decodes whatever the board sends back. Text containing APIF_R anywhere counts as acceptance:
    /// the user is told and RSET is sent to the board. Any other text is shown in a long toast.
    /// </summary>
    void Communication_OnRecvedBytes(object sender, byte[] pData)
    {
        try
        {
            var commandText = string.Empty;

            string hex2 = System.Text.Encoding.Default.GetString(pData);
            FuncLog.LogWrite(hex2);

            if (hex2.IndexOf("APIF_R") >= 0)
            {
                FuncLog.LogWrite(hex2);
                FuncLog.ToastShort(mView.Context, "보드에 WiFi 접속 정보를 전달하였습니다.");

                var msgSendBytes = System.Text.Encoding.Default.GetBytes(string.Format("RSET\r\n"));
                mCommunication.Send(msgSendBytes);
            }
            else
            {
                FuncLog.ToastLong(mView.Context, hex2);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Rescans when the shared scan list is empty; otherwise it only redraws the existing results.
    /// </summary>
    public void PageSelected()
    {
        if (BeanFactory.APConnect.lstWifiResultRMCT.Count <= 0)
            RefreshDisplay(5000);
        else
            WifiListUpdate();
    }

    /// <summary>
    /// Sorts the shared scan results by the difference field in descending order and binds them to
    /// the list in single-choice mode. The work is posted to the application synchronization
    /// context because ThreadRefreshList calls this from a background thread.
    /// </summary>
    public void WifiListUpdate()
    {
        try
        {
            if (isSetupBoard)
            {
                return;
            }


            Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    BeanFactory.APConnect.lstWifiResultRMCT = BeanFactory.APConnect.lstWifiResultRMCT
                        .OrderByDescending(n => n.difference).ToList();
                    FuncControl.ListView<WiFiNetwork>.ListValueSingleChoice(
                        BeanFactory.APConnect.lstWifiResultRMCT, ref lvwWifi, mView.Context);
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

    /// <summary>
    /// Wi-Fi scan results need the phone's location setting turned on, so when it is off a dialog
    /// offers to open the location settings instead of scanning. When GetWifiNetworks reports true,
    /// the list is redrawn after the given wait.
    /// </summary>
    public void RefreshDisplay(int pWaitMiliseconds = 0)
    {
        try
        {
            if (!FuncSystem.getLocationSetting(mView.Context))
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(mView.Context);
                builder.SetTitle(string.Format("{0}", "권한 확인"));
                Android.App.Dialog dialog = builder.Create();
                builder.SetMessage(string.Format("기기의 Wi-Fi를 찾기 위해 휴대폰의 위치 설정을 켜고 다시 시도해주세요."));
                builder.SetNegativeButton("취소", (senderAlert, args) => { });
                builder.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    var mintent = new Intent(Settings.ActionLocationSourceSettings);
                    ((Activity)BeanFactory.Current.add2).StartActivityForResult(mintent, 0);
                });
                dialog = builder.Create();
                dialog.Show();
            }
            else
            {
                if (FuncNetwork.GetWifiNetworks(mView))
                {
                    WaitProcess(pWaitMiliseconds, "기기 신호 검색 중");
                }
            }
        }
        catch (Exception ex)
        {
            FuncLog.LogWrite(ex);
            FuncLog.AlertProgressEnd("기기 신호 검색 중");
        }
    }

    /// <summary>
    /// Shows the overlay with the message and starts a thread that receives the wait in
    /// milliseconds as a boxed int.
    /// </summary>
    private void WaitProcess(int pWaitMiliseconds, string pMessage)
    {
        try
        {
            layProgressBar.Visibility = ViewStates.Visible;
            txtProgressBar.Text = pMessage;
            mThread = new Thread(ThreadRefreshList);
            mThread.Start(pWaitMiliseconds);
        }
        catch (Exception ex)
        {
            layProgressBar.Visibility = ViewStates.Gone;

            FuncLog.LogWrite(ex);
        }
    }

    /// <summary>
    /// Counts 1 ms sleeps until repeat exceeds the wait, so 5000 gives at least 5001 sleeps, about
    /// five seconds or more since each sleep can run longer than 1 ms. It then posts the list
    /// redraw and hides the overlay on the UI thread.
    /// </summary>
    private void ThreadRefreshList(object pMiliseconds)
    {
        var sec = (int)pMiliseconds;
        var repeat = 0;
        try
        {
            while (true)
            {
                Thread.Sleep(1);

                try
                {
                    repeat++;

                    if (repeat > sec)
                        break;
                }
                catch (ThreadAbortException tae)
                {
                    // 	오류 발생시 Thread를 빠져 나오게 처리
                    Console.WriteLine(tae.StackTrace);
                    break;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            Application.SynchronizationContext.Post(_ =>
            {
                WifiListUpdate();
                layProgressBar.Visibility = ViewStates.Gone;
            }, null);
        }
        catch
        {
            layProgressBar.Visibility = ViewStates.Gone;
        }
    }
}
