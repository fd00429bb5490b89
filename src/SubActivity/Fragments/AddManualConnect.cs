/*
 * Runs the wizard step in which the phone, joined to the board's own Wi-Fi access point, sends the
 * board its network settings over TCP and then leaves that network. Btn_next_Click first checks
 * that the current SSID contains the board AP's SSID and otherwise opens Wi-Fi settings. It then
 * calls SendConnectionInfo, which stores the AP, retries ConnectionTCPBoard, waits, and switches
 * the phone off the board network. The TCP event handlers carry out the exchange: on connect they
 * send an APIF line, and a reply containing APIF_R triggers a RSET command. NetworkStateCheck
 * waits for phone connectivity and a remote IP before the page advances, and PageSelected fills
 * the instructions with styled text.
 */
using AndroidX.Fragment.App;

using Android.Widget;
using Android.OS;
using Android.Views;
using PelteLin.Common;
using System;
using System.Threading;
using Android.Net;
using Android.Net.Wifi;
using System.Threading.Tasks;
using PelteLin.Models;
using Communication.Ethernet;
using Communication;
using System.Text;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.App;
using Android.Content;

namespace PelteLin.SubActivity.Fragments
{
    public class AddManualConnect : AndroidX.Fragment.App.Fragment
    {
        View mView;

        LinearLayout layProgressBar;
        TextView txtProgressBar;


        TextView txtTitle;
        TextView txtContent1;
        TextView txtContent2;
        TextView txtContent3;
        TextView txtContent4;
        TextView txtContent5;
        TextView txtContent6;
        TextView txtContent7;

        Button btn_next;
        Button btn_prev;

        private string mURL = string.Empty;
        /// <summary>
        /// The page number is held only in this field; the three-second advance and Btn_prev_Click
        /// are both relative to it.
        /// </summary>
        private int mCurrentPage = 1;

        private static AddManualConnect mThisActivity;
        private Thread mThread;
        private ConnectivityManager connectivityManager;
        private WifiManager mWifiManagewr;
        private bool isSetupBoard = false;
        /// <summary>
        /// The single TCP client. Each ConnectionTCPBoard attempt replaces it, and the event
        /// handlers send through it.
        /// </summary>
        TCP mCommunication;

        /// <summary>
        /// This is the only constructor and it writes no Arguments bundle, so mURL and mCurrentPage
        /// exist only in these fields.
        /// </summary>
        public AddManualConnect(string pURL, int pPage)
        {
            this.mURL = pURL;
            this.mCurrentPage = pPage;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var view = inflater.Inflate(Resource.Layout.ADD_MANUAL_CONNECT, container, false);
            mView = view;

            mThisActivity = this;

            try
            {
                Init();

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return view;
        }

        private void Init()
        {

            // Used to read the current connection and, below Android 10, to remove the board
            // network and disconnect from it.
            mWifiManagewr = (WifiManager)mView.Context.GetSystemService(Context.WifiService);

            // Fetches the illustration by a relative path through FuncHttpUtilManager; the result
            // is used directly as the image's bitmap.
            var imgBytes = Common.FuncHttpUtilManager.DownloadRemoteImage("IMAGE/gateway_internet_connection_is_not_clear.png");
            ImageView imageView = (ImageView)mView.FindViewById(Resource.Id.imgContent);
            imageView.SetImageBitmap(imgBytes);

            layProgressBar = (LinearLayout)mView.FindViewById(Resource.Id.layProgressBar);
            // The progress overlay stays hidden until a next click confirms that the phone is on
            // the board's Wi-Fi.
            layProgressBar.Visibility = ViewStates.Gone;
            txtProgressBar = (TextView)mView.FindViewById(Resource.Id.txtProgressBar);

            txtContent1 = (TextView)mView.FindViewById(Resource.Id.txtContent1);
            txtContent2 = (TextView)mView.FindViewById(Resource.Id.txtContent2);
            txtContent3 = (TextView)mView.FindViewById(Resource.Id.txtContent3);
            txtContent4 = (TextView)mView.FindViewById(Resource.Id.txtContent4);
            txtContent5 = (TextView)mView.FindViewById(Resource.Id.txtContent5);
            txtContent6 = (TextView)mView.FindViewById(Resource.Id.txtContent6);
            txtContent7 = (TextView)mView.FindViewById(Resource.Id.txtContent7);

            btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
            btn_prev = mView.FindViewById<Button>(Resource.Id.btn_prev);

            btn_next.Click += Btn_next_Click;
            btn_prev.Click += Btn_prev_Click;

            ((TextView)btn_next).Text = "다음";
            
        }

        /// <summary>
        /// As an async void handler, every failure after an await must be caught here; the outer
        /// catch hides the progress overlay and shows an alert.
        /// </summary>
        private async void Btn_next_Click(object sender, EventArgs e)
        {
        
            try
            {
                FuncSystem.Vibrator(BeanFactory.Current.add, 30);

               

                WifiInfo boardAP = mWifiManagewr.ConnectionInfo;

                // WifiInfo.SSID is usually wrapped in quotes, so a containment test is used
                // instead of equality. For example, "\"Board\"" contains "Board", which gives an
                // index of 1 and is accepted.
                if (boardAP.SSID.IndexOf(BeanFactory.APConnect.BoardAP.SSID) >= 0)
                {
                    layProgressBar.Visibility = ViewStates.Visible;
                }
                else
                {
                    // The phone is not on the board AP, so the user is sent to the Wi-Fi settings
                    // and the handler stops here; the user must press next again afterwards.
                    BeanFactory.Current.add.SetTitle("게이트웨이 추가");
                    var intent = new Android.Content.Intent(Android.Provider.Settings.ActionWifiSettings);
                    ((Activity)BeanFactory.Current.add).StartActivityForResult(intent, 0);                  

                    return;
                }

                // Quotes are stripped so the stored SSID matches the plain name that PageSelected
                // shows; the timestamp records when the AP was captured.
                WiFiNetwork boardAPInfo = new WiFiNetwork()
                {
                    BSSID = boardAP.BSSID.Replace("\"", ""),
                    SSID = boardAP.SSID.Replace("\"", ""),
                    Frequency = boardAP.Frequency,

                    TimeStamp = DateTimeOffset.Now
                };

                // True means only that a TCP client was started and the phone was moved off the
                // board network. The APIF exchange itself runs in the event handlers.
                var tRMCT = SendConnectionInfo(boardAPInfo);
                if (await tRMCT)
                {

                    // SendConnectionInfo has already switched networks on success, so this runs
                    // the same step a second time. On Android 10 and later the user gets the
                    // internet connectivity panel; older versions disconnect directly.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                    {
                        connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;

                        FuncLog.ToastShort(mView.Context, "Wi-Fi를 설정을 해제하거나 기존 Wi-Fi로 변경해 주세요.");
                        var intent = new Android.Content.Intent(Android.Provider.Settings.Panel.ActionInternetConnectivity);   
                        ((Activity)BeanFactory.Current.add).StartActivityForResult(intent, 0);
                    }
                    else
                    {
                        mWifiManagewr.Disconnect();
                    }

                    txtProgressBar.Text = "네트워크 상태를 확인 중입니다.";
                    // The wait can take about 31 seconds for connectivity plus about 11 seconds
                    // for the remote IP before it gives up.
                    var tWFAPI = NetworkStateCheck();
                    if (await tWFAPI)
                    {
                        txtProgressBar.Text = "잠시만 기다려 주십시요.";
                        // The handler is bound to the main looper, so the delayed action can touch
                        // views. After 3000 ms it hides the overlay and moves one page forward.
                        Handler h = new Handler(Looper.MainLooper);
                        Action myAction = () => {
                            layProgressBar.Visibility = ViewStates.Gone;
                            BeanFactory.Current.add.SetTitle("게이트웨이 추가");
                            BeanFactory.Current.add.MovePage(mCurrentPage + 1);
                        };
                        h.PostDelayed(myAction, 3000);
                    }
                    else
                    {
                        layProgressBar.Visibility = ViewStates.Gone;
                        PelteLin.Common.FuncLog.Alert(mView.Context, string.Format("네트워크 상태가 좋지 않습니다. 네트워크 상태를 확인 후 재 시도 하여야 합니다."));
                    }

                }
                else
                {
                    // Reached when every TCP start attempt failed or SendConnectionInfo caught an
                    // exception.
                    layProgressBar.Visibility = ViewStates.Gone;
                    FuncLog.Alert(BeanFactory.Current.add, "게이트웨이 접속에 실패 하였습니다.1");
                }


            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                layProgressBar.Visibility = ViewStates.Gone;
                FuncLog.Alert(BeanFactory.Current.add, "게이트웨이 접속에 실패 하였습니다.2");
            }


            // Runs on every path except the early return to the Wi-Fi settings.
            btn_next.Enabled = true;

        }

        /// <summary>
        /// Shows a dialog with a title, a message, and the given TextView inside a padded
        /// horizontal LinearLayout. The confirm button only closes the dialog, and nothing is shown
        /// when pContext is null. pTextView must not already have a parent, because AddView rejects
        /// a child that is attached elsewhere.
        /// </summary>
        public void AlertAPConnect(Context pContext, string pTitle, string pMessage, TextView pTextView)
        {
            try
            {
                if (pContext != null)
                {
                    var alert = new Android.App.AlertDialog.Builder(pContext);
                    alert.SetTitle(pTitle);
                    alert.SetMessage(pMessage);

                    var linearLayout = new LinearLayout(pContext);
                    PelteLin.Common.FuncWidgets.LinearLayoutHorizental(ref linearLayout, 100, 50, 100, 50);

                    linearLayout.AddView(pTextView);

                    alert.SetView(linearLayout);

                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {

                    });

                    alert.Create();
                    alert.Show();

                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Goes back two pages and skips the one directly before; for example, page 5 returns to
        /// page 3.
        /// </summary>
        private void Btn_prev_Click(object sender, EventArgs e)
        {
            try
            {

                FuncSystem.Vibrator(BeanFactory.Current.add, 30);

                BeanFactory.Current.add.MovePage(mCurrentPage - 2);
                BeanFactory.Current.add.SetTitle("게이트웨이 추가");
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary>
        /// Success means only that TCP Start did not throw and the phone was switched off the board
        /// network. The reply is never awaited; the fixed 3-second delay gives the event handlers
        /// time to exchange APIF and RSET.
        /// </summary>
        public async Task<bool> SendConnectionInfo(WiFiNetwork tRMCT)
        {
            string connectedNetworkSSID = string.Empty;

            // Kept so that, below Android 10, the board network can be forgotten with
            // RemoveNetwork before disconnecting.
            int boardAPNetworkID = 0;
            try
            {

                WifiInfo boardAP = mWifiManagewr.ConnectionInfo;


                // Stored here so that the SSID check in Btn_next_Click and the text built in
                // PageSelected use this AP.
                BeanFactory.APConnect.BoardAP = tRMCT;
                boardAPNetworkID = boardAP.NetworkId;


                // There are up to four attempts with 1.5 s waits between them. Attempts at
                // retryCount 0, 1 and 2 wait and retry, and the fourth failure, with retryCount 3,
                // gives up.
                int retryCount = 0;
                while (!ConnectionTCPBoard())
                {
                    if (retryCount < 3)
                    {
                        FuncLog.LogWrite("RetryCount " + retryCount.ToString());
                        FuncLog.ToastShort(BeanFactory.Current.add, string.Format("보드 접속 중 - {0}", retryCount));
                        await Task.Delay(1500);
                        retryCount++;
                    }
                    else
                    {
                        // On giving up, the phone leaves the board network in the same way as on
                        // success, then the method returns false.
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                        {
                            connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;

                            FuncLog.ToastShort(mView.Context, "Wi-Fi를 설정을 해제하거나 기존 Wi-Fi로 변경해 주세요.");

                            var intent = new Android.Content.Intent(Android.Provider.Settings.Panel.ActionInternetConnectivity);                            
                            ((Activity)BeanFactory.Current.add).StartActivityForResult(intent, 0);
                        }
                        else
                        {
                            mWifiManagewr.RemoveNetwork(boardAPNetworkID);
                            mWifiManagewr.Disconnect();
                        }

                        FuncLog.ToastShort(mView.Context, string.Format("\"보드 WiFi 접속 정보 전달\"에 실패 하였습니다. [{0}]", tRMCT.SSID));

                        return false;
                    }

                }



                // Gives the OnConnected and OnRecvedBytes handlers time to send APIF and answer
                // APIF_R before the board network is dropped.
                await Task.Delay(3000);

                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {

                    connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;

                    FuncLog.ToastShort(mView.Context, "Wi-Fi를 설정을 해제하거나 기존 Wi-Fi로 변경해 주세요.");
                    var intent = new Android.Content.Intent(Android.Provider.Settings.Panel.ActionInternetConnectivity);  
                    
                    ((Activity)BeanFactory.Current.add).StartActivityForResult(intent, 0);                
                }
                else
                {
                    mWifiManagewr.RemoveNetwork(boardAPNetworkID);
                    mWifiManagewr.Disconnect();
                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Polls in two phases, one check per second. Connectivity fails on the 32nd failed check,
        /// when retry is 31, after 31 waits. The remote IP is read once before its loop and again
        /// inside it, and the method fails when the value is still empty once retry exceeds 10. A
        /// successful read inside the loop still waits one more second before the loop exits.
        /// </summary>
        public async Task<bool> NetworkStateCheck()
        {
            try
            {
                int retry = 0;

                // retry is reset between the loops, so each wait has its own limit.
                while (!FuncNetwork.isNetworkAvailableRegister(BeanFactory.Current.add))
                {
                    if (retry > 30)
                    {
                        FuncLog.ToastShort(BeanFactory.Current.add, "스마트폰의 네트워크가 불가능한 상태입니다.");
                        return false;
                    }
                    else
                    {
                        await Task.Delay(1000);
                    }

                    retry++;
                }


                retry = 0;
                var remoteIP = PelteLin.REST.DMLInfo.RemoteIP();
                while (remoteIP == string.Empty)
                {
                    remoteIP = PelteLin.REST.DMLInfo.RemoteIP();

                    if (remoteIP == string.Empty && retry > 10)
                    {
                        FuncLog.ToastShort(BeanFactory.Current.add, "스마트폰의 네트워크가 불가능한 상태입니다.");
                        return false;
                    }
                    else
                    {
                        await Task.Delay(1000);
                    }

                    retry++;
                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a fresh client on every call and returns true as soon as Start returns without
        /// throwing; the connection result arrives later through OnConnected.
        /// </summary>
        private bool ConnectionTCPBoard()
        {

            try
            {

                // The old client's handlers are detached before Stop, so a stopped client cannot
                // fire events into this fragment alongside the new one.
                if (mCommunication != null)
                {
                    mCommunication.OnConnected -= Communication_OnConnected;
                    mCommunication.OnDisConnected -= Communication_OnDisConnected;
                    mCommunication.OnRecvedBytes -= Communication_OnRecvedBytes;
                    mCommunication.OnSendedBytes -= Communication_OnSendedBytes;

                    mCommunication.Stop();
                    mCommunication = null;
                }


                object[] openParam = null;

                string strLocalIP = string.Empty;

                mCommunication = new TCP();
                mCommunication.Type = "TCP";
                // Handlers are attached before Start so that a connection made during Start still
                // reaches Communication_OnConnected.
                mCommunication.OnConnected += Communication_OnConnected;
                mCommunication.OnDisConnected += Communication_OnDisConnected;
                mCommunication.OnRecvedBytes += Communication_OnRecvedBytes;
                mCommunication.OnSendedBytes += Communication_OnSendedBytes;


                // The board address can be overridden by the REMOTESHOP_BOARD_IP environment
                // variable and otherwise uses a built-in default. The remaining values go to
                // TCP.Start in this order: port, mode, buffer size, receive size and delay.
                openParam = new object[]{ System.Environment.GetEnvironmentVariable("REMOTESHOP_BOARD_IP") ?? "192.168.7.1" /* IP */
                            , 4000      /* port */
                            , "Client"  /* mode */
                            , Convert.ToInt32(512) /* bufferSize */
                            , Convert.ToInt32(2048) /* receiveDataSize */
                            , Convert.ToInt32(2000) /* delay */
                            };

                try
                {
                    mCommunication.Start(openParam);
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex);
                    FuncLog.LogWrite("Connection Fail");
                    Task.Delay(1000);
                    return false;
                }


            }
            catch (System.Exception ex)
            {
                // The outer catch also passes the view's context to the logger; the inner catch
                // above uses the plain overload.
                FuncLog.LogWrite(ex, mView.Context);
                return false;
            }

            return true;
        }

        private void Communication_OnDisConnected(object sender)
        {

        }

        /// <summary>
        /// Sends the board a single line of space-separated KEY=VALUE pairs ending in CRLF: SSID,
        /// password, target domain, network type and the DHCP flag. An empty password is replaced
        /// with a fixed default before sending.
        /// </summary>
        private void Communication_OnConnected(object sender)
        {

            try
            {
                
                FuncLog.LogWrite("접속 완료");


                string strSend = string.Empty;


                if (BeanFactory.APConnect.Password == "")
                    BeanFactory.APConnect.Password = "12345";

                String boarDhcp = "Y";
                if (BeanFactory.APConnect.eNetworkType == Const.eNetworkType.CELLER)
                {
                    strSend = string.Format("APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4}\r\n", new string[]{
                            BeanFactory.APConnect.SSID , BeanFactory.APConnect.Password, "counter-server.example",
                            BeanFactory.APConnect.eNetworkType.ToString(),
                            boarDhcp});
                }
                else
                {
                    if (boarDhcp == "Y")
                    {
                        strSend = string.Format("APIF SSID={0} PWD={1} TARGET_DOMAIN={2} NET_TYPE={3} DHCP={4}\r\n", new string[]{
                            BeanFactory.APConnect.SSID , BeanFactory.APConnect.Password, "counter-server.example",
                            BeanFactory.APConnect.eNetworkType.ToString(),
                            boarDhcp});
                    }

                }




                // Encoded with Encoding.Default, and the board's replies are decoded in
                // OnRecvedBytes with the same encoding.
                byte[] sendByte = Encoding.Default.GetBytes(strSend);

                // The log line carries only the SSID and network type, not the password.
                FuncLog.LogWrite(string.Format("APIF SSID={0} NET_TYPE={1}", BeanFactory.APConnect.SSID, BeanFactory.APConnect.eNetworkType));

                mCommunication.Send(sendByte);
  
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void Communication_OnSendedBytes(object sender, byte[] pData)
        {
           

           
        }


        /// <summary>
        /// Any received chunk that contains APIF_R counts as the board's acknowledgement. It
        /// triggers a toast and the RSET command, and any other text is shown as a long toast.
        /// Exceptions here go only to the console, not to FuncLog.
        /// </summary>
        private void Communication_OnRecvedBytes(object sender, byte[] pData)
        {
            try
            {

                string strRecv = string.Empty;


                string str = Encoding.Default.GetString(pData);

                FuncLog.LogWrite(str);
                if(str.IndexOf("APIF_R") >= 0)
                {
                    FuncLog.LogWrite(str);
                    FuncLog.ToastShort(mView.Context, "보드에 WiFi 접속 정보를 전달하였습니다.");
                    byte[] sendByte = Encoding.Default.GetBytes(string.Format("RSET\r\n"));
                    mCommunication.Send(sendByte);

                }else
                {
                    FuncLog.ToastLong(mView.Context, str);
                }
            }
            catch(System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
           
        }

        /// <summary>
        /// Builds three instruction lines from styled spans and reads
        /// BeanFactory.APConnect.BoardAP.SSID, so BoardAP must already be set when this runs.
        /// </summary>
        public void PageSelected()
        {
            BeanFactory.Current.add.SetTitle("게이트웨이 수동 접속");

 

            string str1 = string.Format("\"");
            SpannableStringBuilder builder1 = new SpannableStringBuilder();
            builder1.Append(str1);

            // nStart and nEnd bracket the text just appended. For example, after the one-character
            // opening quote, an SSID of "Board" spans positions 1 to 6.
            int nStart = builder1.Length();
            builder1.Append(string.Format("{0}", BeanFactory.APConnect.BoardAP.SSID));
            int nEnd = builder1.Length();

            builder1.SetSpan(new StyleSpan(TypefaceStyle.Bold), nStart, nEnd, SpanTypes.ExclusiveExclusive);
            // InclusiveExclusive lets the colour extend to text inserted at the span start, while
            // the bold span, set with ExclusiveExclusive, does not.
            builder1.SetSpan(new ForegroundColorSpan(new Color(0, 0, 255)), nStart, nEnd, SpanTypes.InclusiveExclusive);


            nStart = builder1.Length();
            builder1.Append(@"""을 찾아 연결하세요.");
            nEnd = builder1.Length();

            // The closing text gets an explicit normal style and black colour, so the emphasis
            // ends at the SSID.
            builder1.SetSpan(new StyleSpan(TypefaceStyle.Normal), nStart, nEnd, SpanTypes.ExclusiveExclusive);
            builder1.SetSpan(new ForegroundColorSpan(new Color(0, 0, 0)), nStart, nEnd, SpanTypes.ExclusiveExclusive);


            txtContent4.TextFormatted = builder1;

  
            // The second line shows the board AP's password in bold red between quotes.
            str1 = string.Format("비밀번호는 \"");
            builder1 = new SpannableStringBuilder();
            builder1.Append(str1);

            nStart = builder1.Length();
            builder1.Append(string.Format("12345678"));
            nEnd = builder1.Length();

            builder1.SetSpan(new StyleSpan(TypefaceStyle.Bold), nStart, nEnd, SpanTypes.ExclusiveExclusive);
            builder1.SetSpan(new ForegroundColorSpan(new Color(255, 0, 0)), nStart, nEnd, SpanTypes.InclusiveExclusive);


            nStart = builder1.Length();
            builder1.Append(@""" 입니다.");
            nEnd = builder1.Length();

            builder1.SetSpan(new StyleSpan(TypefaceStyle.Normal), nStart, nEnd, SpanTypes.ExclusiveExclusive);
            builder1.SetSpan(new ForegroundColorSpan(new Color(0, 0, 0)), nStart, nEnd, SpanTypes.ExclusiveExclusive);


            txtContent5.TextFormatted = builder1;


            // The third line uses the same quote, bold blue and black pattern for the option the
            // user must choose.
            str1 = string.Format("\"");
            builder1 = new SpannableStringBuilder();
            builder1.Append(str1);

            nStart = builder1.Length();
            builder1.Append(string.Format("Wi-Fi 연결 유지"));
            nEnd = builder1.Length();

            builder1.SetSpan(new StyleSpan(TypefaceStyle.Bold), nStart, nEnd, SpanTypes.ExclusiveExclusive);
            builder1.SetSpan(new ForegroundColorSpan(new Color(0, 0, 255)), nStart, nEnd, SpanTypes.InclusiveExclusive);


            nStart = builder1.Length();
            builder1.Append(@"""을 선택 해 주십시요.");
            nEnd = builder1.Length();

            builder1.SetSpan(new StyleSpan(TypefaceStyle.Normal), nStart, nEnd, SpanTypes.ExclusiveExclusive);
            builder1.SetSpan(new ForegroundColorSpan(new Color(0, 0, 0)), nStart, nEnd, SpanTypes.ExclusiveExclusive);


            txtContent7.TextFormatted = builder1;
        }

    }
}
