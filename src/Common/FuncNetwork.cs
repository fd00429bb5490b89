/*
 * Checks device connectivity and runs a Wi-Fi scan whose results are collected into two shared
 * lists on BeanFactory.APConnect. GetWifiNetworks clears those lists, asks WiFiEnabled to turn
 * Wi-Fi on, registers the two private receivers on the application context and starts a scan.
 * WifiReceiver then copies each 2.4 GHz result with a non-empty SSID into one list or the other by
 * its prefix. WiFiSignalChanged updates the signal bucket of the connected access point in the
 * main list. WifiReceiver reads the static mWifiManager, so GetWifiNetworks must run before its
 * broadcasts arrive. The other methods are separate checks of network access, the active
 * transport, the connected SSID and the server's date, and most of them log failures through
 * FuncLog and fall back to false.
 */
using Android.Content;
using Android.Net.Wifi;
using Android.Net;
using Android.Net.Wifi.P2p;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using AndroidX.Core.App;
using Android.Telephony;
using Android.Text;
using Android.Views.InputMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using PelteLin.Models;
using PelteLin.REST;
using Android.Views;

namespace PelteLin.Common
{
    /// <summary>
    /// All members are static, and the three fields keep the manager and the receivers from the
    /// last GetWifiNetworks call alive between calls.
    /// </summary>
    class FuncNetwork
    {
        /// <summary>
        /// Set on each GetWifiNetworks call and read by WifiReceiver.OnReceive; it stays null until
        /// the first call.
        /// </summary>
        private static WifiManager mWifiManager;
        /// <summary>
        /// These hold the receivers registered by the last call, so the next call can unregister
        /// them from the application context before it registers new ones.
        /// </summary>
        private static WifiReceiver mWifiReceiver;
        private static WiFiSignalChanged mWiFiSignalChanged;
        /// <summary>
        /// Returns true once the scan has been requested, not when results arrive; the lists fill
        /// later through the receivers. Any exception is logged with the view's context and yields
        /// false.
        /// </summary>
        public static bool GetWifiNetworks(View view)
        {
            try
            {
                // Both result lists are cleared before the receivers are registered, so a scan
                // fills them from empty; each call replaces the two receivers registered by the
                // previous call.
                mWifiManager = (WifiManager)view.Context.GetSystemService(Context.WifiService);
                BeanFactory.APConnect.lstWifiResult.Clear();
                BeanFactory.APConnect.lstWifiResultRMCT.Clear();

                // On Android 10 and later this opens the connectivity panel and returns at once,
                // so the scan below can be requested while Wi-Fi is still off.
                WiFiEnabled(view.Context);

                IntentFilter filter = new IntentFilter();
                filter.AddAction(WifiManager.ScanResultsAvailableAction);
                // Both receivers share this filter, so each gets scan-result and network-state
                // broadcasts alike; neither one checks the intent's action.
                filter.AddAction("android.net.wifi.STATE_CHANGE");

                Context appContext = view.Context.ApplicationContext;
                if (mWifiReceiver != null)
                    appContext.UnregisterReceiver(mWifiReceiver);
                if (mWiFiSignalChanged != null)
                    appContext.UnregisterReceiver(mWiFiSignalChanged);
                // Clearing the fields before registering means that, if registration below throws,
                // they never name a receiver that was already unregistered, which would make the
                // next call's UnregisterReceiver fail.
                mWifiReceiver = null;
                mWiFiSignalChanged = null;

                WifiReceiver wifiReceiver = new WifiReceiver();
                WiFiSignalChanged wifiSignalChanged = new WiFiSignalChanged();

                // Each field is set only after its own registration succeeds, so the fields name
                // exactly the receivers that are registered.
                appContext.RegisterReceiver(wifiReceiver, filter);
                mWifiReceiver = wifiReceiver;
                appContext.RegisterReceiver(wifiSignalChanged, filter);
                mWiFiSignalChanged = wifiSignalChanged;

                mWifiManager.StartScan();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, view.Context);

                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when Wi-Fi is already on or, before Android 10, when it comes on within the
        /// polling window. Returns false when the panel is opened, on timeout or on any exception.
        /// </summary>
        public static bool WiFiEnabled(Context pContext)
        {
            try
            {
                WifiManager wifiManager = (WifiManager)pContext.GetSystemService(Context.WifiService);

                if (wifiManager.WifiState != WifiState.Enabled)
                {
                    FuncLog.ToastShort(pContext, "WiFi가 비활성화되어 WiFi를 활성화 합니다.");

                    // From Android 10, apps can no longer switch Wi-Fi on by themselves, so the
                    // user is sent to the system connectivity panel instead.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                    {
                        Intent intent = new Intent("android.settings.panel.action.INTERNET_CONNECTIVITY");

                        // The panel is launched from the first non-null of add, add2 and
                        // MainActivity, with request code 0.
                        if (BeanFactory.Current.add != null)
                            BeanFactory.Current.add.StartActivityForResult(intent, 0);
                        else if (BeanFactory.Current.add2 != null)
                            BeanFactory.Current.add2.StartActivityForResult(intent, 0);
                        else
                            BeanFactory.Current.MainActivity.StartActivityForResult(intent, 0);

                        // The panel needs this (UI) thread, so there is no wait here: the user turns
                        // Wi-Fi on there, and the scan results reach the receivers once it is on.
                        return false;
                    }
                    else
                        wifiManager.SetWifiEnabled(true);

                    // This polls every 300 ms and gives up after 31 sleeps, about 9.3 seconds,
                    // while blocking the calling thread.
                    int cnt = 0;
                    while (true)
                    {
                        if (wifiManager.WifiState == WifiState.Enabled)
                        {
                            break;
                        }
                        Thread.Sleep(300);

                        cnt++;
                        // The state after the final sleep is not checked again, so after 31 failed
                        // checks the method toasts and returns false.
                        if (cnt > 30)
                        {
                            FuncLog.ToastShort(pContext, "WiFi를 활성화 하는데 실패하였습니다.");
                            return false;
                        }
                    }

                    Task.Delay(3000);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);

                return false;
            }
        }

        /// <summary>
        /// Returns true only when the server's date and the device's local date give the same short
        /// date string under the current culture. Any exception, including a failed request, is
        /// logged and yields false.
        /// </summary>
        public static async Task<bool> isGetDateTimeAsync()
        {
            try
            {
                // The default is written back to the shared static field, so later requests
                // through FuncHttpUtilManager use it as well.
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex.Equals(string.Empty))
                    FuncHttpUtilManager.url_prex = "https://remotecounter.example:8443/RemoteShop/RemoteShop2_v1";

                var resultTask = DMLCheck.GetDateTimeAsync(5000);

                DateTime dtGetDateTime;
                dtGetDateTime = await resultTask;

                // Only the date part is compared: a server clock a few hours off still matches on
                // the same calendar day, while one just past midnight does not.
                if (dtGetDateTime.ToShortDateString() == System.DateTime.Now.ToShortDateString())
                {
                    return true;
                }
                else
                    return false;

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts; ConstrainedInternet, Local, None and Unknown all
        /// give false.
        /// </summary>
        public static bool isNetworkAvailable()
        {
            try
            {
                var current = Connectivity.NetworkAccess;

                if (current == NetworkAccess.Internet)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            return false;
        }

        /// <summary>
        /// The state is read before the try, so a failure while showing the alert does not change
        /// the returned value. A null context skips the alert but still returns the state.
        /// </summary>
        public static NetworkAccess isNetworkState(Context pContext)
        {
            var current = Connectivity.NetworkAccess;

            try
            {
                if (current != NetworkAccess.Internet)
                {
                    if (pContext != null)
                    {
                        FuncLog.Alert(pContext, string.Format("네트워크에 연결할 수 없습니다.\r\n네트워크 상태 확인 후 다시 시도해 주세요."));
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            return current;
        }

        //네트워크 연결상태 체크
        public static bool isNetworkAvailableRegister(Context pContext)
        {
            try
            {
                Context context = pContext;
                ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

                if (connectivityManager != null)
                {
                    // True when the active network reports a Wi-Fi or cellular transport; any
                    // other transport alone, such as Ethernet, gives false. A null capability
                    // object throws on HasTransport, and the catch logs it and returns false.
                    NetworkCapabilities nc = (NetworkCapabilities)connectivityManager.GetNetworkCapabilities(connectivityManager.ActiveNetwork);
                    if (nc.HasTransport(TransportType.Wifi))
                        return true;
                    else
                        if (nc.HasTransport(TransportType.Cellular))
                        return true;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }

        //네트워크 연결상태 체크
        public static bool isNetworkAvailableActive(Context pContext)
        {
            try
            {
                Context context = pContext;
                ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

                if (connectivityManager != null)
                {
                    NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
                    // IsConnected is the only test, so a connected network of any type counts. A
                    // null ActiveNetworkInfo throws here and ends in the catch with false.
                    if (activeNetworkInfo.IsConnected)
                    {
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }


        /// <summary>
        /// True when any entry typed "WIFI" has extra info containing "RMPW" anywhere, so quotes
        /// around the SSID do not matter. GetSystemService runs outside the try, so a failure there
        /// reaches the caller instead of being logged.
        /// </summary>
        public static bool isHaveNetworkWiFi_RMCT(Context pContext)
        {
            Context context = pContext;

            ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

            try
            {
                if (connectivityManager != null)
                {
                    NetworkInfo[] nInfo = connectivityManager.GetAllNetworkInfo();
                    if (nInfo != null)
                    {
                        for (int i = 0; i < nInfo.Length; i++)
                        {
                            if (nInfo[i].TypeName == "WIFI")
                            {
                                if (nInfo[i].ExtraInfo != null && nInfo[i].ExtraInfo.IndexOf("RMPW") > -1)
                                    return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            return false;
        }

        //네트워크 연결상태 체크
        public static bool isHavewNetworkWiFi(Context pContext, string pSSID)
        {
            Context context = pContext;

            ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);

            try
            {
                if (connectivityManager != null)
                {
                    NetworkInfo[] nInfo = connectivityManager.GetAllNetworkInfo();
                    if (nInfo != null)
                    {
                        for (int i = 0; i < nInfo.Length; i++)
                        {
                            if (nInfo[i].TypeName == "WIFI")
                            {
                                if (nInfo[i].ExtraInfo != null)
                                {
                                    // This is a substring match: an empty pSSID matches every
                                    // Wi-Fi entry that has extra info, and a null pSSID throws and
                                    // ends in the catch with false.
                                    if (nInfo[i].ExtraInfo.IndexOf(pSSID) > -1)
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            return false;
        }


        /// <summary>
        /// Handles the same broadcasts as WifiReceiver and refreshes SignalStrength on the
        /// lstWifiResult entry whose BSSID matches the connected access point, comparing BSSIDs
        /// case-insensitively.
        /// </summary>
        private class WiFiSignalChanged : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    var wifi = (WifiManager)context.GetSystemService(Context.WifiService);

                    if (!wifi.IsWifiEnabled) return;

                    IList<ScanResult> results = wifi.ScanResults;

                    // Single throws unless exactly one scan result has the connected BSSID, and
                    // the list lookup below behaves the same way. A network kept only in
                    // lstWifiResultRMCT, or not yet added, therefore gets no update, and the
                    // exception is only logged.
                    var network = results.Single(n => n.Bssid.ToLower() == wifi.ConnectionInfo.BSSID.ToLower());

                    if (network == null) return;

                    var wifiNetwork = BeanFactory.APConnect.lstWifiResult.Single(
                        n => n.BSSID.ToLower() == network.Bssid.ToLower());

                    // With 101 levels a strong signal gives 100 and bucket 4; a level of 60 falls
                    // in 50 to 74 and gives bucket 2. Below 25 the field keeps its previous value.
                    int nLevel = WifiManager.CalculateSignalLevel(network.Level, 100 + 1);

                    // CalculateSignalLevel returns 0..100 here, which is used directly as the
                    // percent.
                    int percent = nLevel;

                    if (percent >= 100) wifiNetwork.SignalStrength = 4;
                    else if (percent >= 75) wifiNetwork.SignalStrength = 3;
                    else if (percent >= 50) wifiNetwork.SignalStrength = 2;
                    else if (percent >= 25) wifiNetwork.SignalStrength = 1;
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex, null);
                }
            }
        }
        /// <summary>
        /// Turns each scan result into a WiFiNetwork. Results outside 2400 to 2483 MHz or with an
        /// empty SSID are dropped. SSIDs starting with "RMPW-" go to lstWifiResultRMCT and the rest
        /// go to lstWifiResult, and neither list gets a duplicate SSID-and-BSSID pair.
        /// </summary>
        private class WifiReceiver : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    // One location object and one address object are created per broadcast and
                    // shared by every network added from it.
                    NetworkLocation loc = new NetworkLocation();
                    NetworkAddress a = new NetworkAddress("A\nB\nC\nD");

                    // Reads the static manager set by GetWifiNetworks, not one taken from the
                    // context argument.
                    if (!mWifiManager.IsWifiEnabled) return;

                    IList<ScanResult> scanResults = mWifiManager.ScanResults;
                    foreach (ScanResult scanResult in scanResults)
                    {
                        FuncLog.LogWrite(string.Format("{0}", scanResult.Ssid), null);

                        FuncLog.LogWrite(string.Format("{0} {1} {2} {3} {4} {5}", scanResult.Bssid, scanResult.Ssid, scanResult.Frequency, scanResult.Capabilities, scanResult.Level, BeanFactory.APConnect.lstWifiResult.Count), null);

                        // position is the count of lstWifiResult when this result is read. Skipped
                        // results and RMPW- entries can therefore share a value with the next
                        // main-list entry, and it is not an index into the RMCT list.
                        var network = new PelteLin.Models.WiFiNetwork
                        {
                            BSSID = scanResult.Bssid,
                            SSID = scanResult.Ssid,
                            Frequency = scanResult.Frequency,
                            Capabilities = scanResult.Capabilities,
                            TimeStamp = DateTimeOffset.Now,
                            Location = loc,
                            Address = a,                            
                            difference = -5500 / scanResult.Level,
                            position = (BeanFactory.APConnect.lstWifiResult.Count),
                        };

                        // Level is a negative dBm value, so -5500 / Level gives a positive
                        // integer: -55 gives 100 (bucket 4), -70 gives 78 (3), -100 gives 55 (2)
                        // and -200 gives 27 (1). A level of 0 already throws in the initializer
                        // above, which ends the whole loop in the catch.
                        int percent = -5500 / scanResult.Level;

                        if (percent >= 100) network.SignalStrength = 4;
                        else if (percent >= 75) network.SignalStrength = 3;
                        else if (percent >= 50) network.SignalStrength = 2;
                        else if (percent >= 25) network.SignalStrength = 1;


                        // 2.4GHz
                        if (network.Frequency >= 2400 && network.Frequency <= 2483)
                        {
                            // Results whose SSID is empty are not added to either list.
                            if (!network.SSID.Equals(string.Empty))
                            {
                                // 리스트에 존재하지 않는다면 추가해주기(스캔을 여러번 더 돌려준다면 BSSID가 다른 다른 AP간의 SSID는 중복 될 수 있으므로 SSID와 BSSID 모두 체크.)
                                FuncLog.LogWrite(string.Format("{0} {1}", network.SSID, network.Capabilities), null);
                                // This outer check looks only at lstWifiResult, so an RMPW-
                                // network is deduplicated by the inner check against
                                // lstWifiResultRMCT.
                                if (!BeanFactory.APConnect.lstWifiResult.Exists(n => n.SSID == network.SSID && n.BSSID == network.BSSID))
                                {
                                    if (network.SSID.StartsWith("RMPW-"))
                                    {
                                        if (BeanFactory.APConnect.lstWifiResultRMCT.Exists(n => n.SSID == network.SSID && n.BSSID == network.BSSID) != true)
                                            BeanFactory.APConnect.lstWifiResultRMCT.Add(network);
                                    }
                                    else
                                    {
                                        if (!BeanFactory.APConnect.lstWifiResult.Exists(n => n.SSID == network.SSID && n.BSSID == network.BSSID))
                                            BeanFactory.APConnect.lstWifiResult.Add(network);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex, null);
                }
            }
        }
        //  현재 접속중인 Wifi 명 가져오기
        public static string getWifiSSID(Context pContext)
        {
            string ssid = string.Empty;

            try
            {
                WifiManager manager = (WifiManager)pContext.GetSystemService(Context.WifiService);
                WifiInfo info = manager.ConnectionInfo;
                // The SSID is returned exactly as the platform reports it, with no trimming; on
                // any exception the empty string set above is returned.
                ssid = info.SSID;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return ssid;
        }

        /// <summary>
        /// Makes an exact, case-sensitive comparison with getWifiSSID's result, so pSSID must be in
        /// that same form. Because a failed lookup returns the empty string, an empty pSSID then
        /// yields true.
        /// </summary>
        public static bool CheckWifi(Context pContext, string pSSID)
        {
            try
            {
                string ssid = getWifiSSID(pContext);

                if (pSSID == ssid)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            return false;
        }
    }
}
