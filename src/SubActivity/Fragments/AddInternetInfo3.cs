/*
 * Runs one step of a paged setup flow in which the user picks a wired or Wi-Fi connection. The
 * radio buttons swap the two layouts. Choosing Wi-Fi with no cached results, or pressing refresh,
 * checks the location setting and calls FuncNetwork.GetWifiNetworks. A worker thread then waits
 * and posts WifiListUpdate back to the UI thread, which sorts BeanFactory.APConnect.lstWifiResult
 * and binds it to the list. The next button writes the choice into the shared
 * BeanFactory.APConnect (and, for Wi-Fi, into preferences) and asks the host add2 to move one page
 * forward; the previous button moves one page back.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using System;
using System.Threading;
using System.Timers;
using System.Linq;
using PelteLin.Common;
using PelteLin;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using static PelteLin.Const;
using Android;
using Java.Net;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Android.Net;

using Android.Net.Wifi;
using Android.Content;
using static Android.Provider.Settings;

namespace PelteLin.SubActivity.Fragments
{
    public class AddInternetInfo3 : Fragment
    {
        /// <summary>
        /// Root view kept from OnCreateView; Init, the handlers and the preference calls all look
        /// up controls or the Context through it, so none of them may run before OnCreateView.
        /// </summary>
        View mView = null;

        LinearLayout layProgressBar = null;
        TextView txtProgressBar = null;

        LinearLayout layWired = null;
        LinearLayout layWifi = null;

        RadioButton radWired = null;
        RadioButton radWifi = null;

        TextView txtTitle = null;
        TextView txtTitleSub = null;
        EditText edtWifiPassword = null;
        ToggleButton toggleViewPassword = null;

        ListView lvwWifi = null;
        Button btnWiFiRefresh = null;
        /// <summary>
        /// Values given to the two-argument constructor; they keep these defaults when the fragment
        /// is built with the empty constructor and no Arguments.
        /// </summary>
        private string mURL = string.Empty;
        private int mCurrent_page = 1;
        Button btn_next = null;
        Button btn_prev = null;

        public AddInternetInfo3()
        {
        }

        /// <summary>
        /// Copies the values into the Arguments bundle as well as the fields, because Android
        /// recreates fragments through the empty constructor and only Arguments survives; OnCreate
        /// reads them back.
        /// </summary>
        public AddInternetInfo3(string pURL, int pPage)
        {
            mURL = pURL;
            mCurrent_page = pPage;
            Bundle args = new Bundle();
            args.PutString("url", pURL);
            args.PutInt("page", pPage);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                // The current field value is the fallback when a key is missing, so a bundle
                // without "page" keeps the page number.
                mURL = Arguments.GetString("url", mURL);
                mCurrent_page = Arguments.GetInt("page", mCurrent_page);
            }
        }
        static AddInternetInfo3 mThisActivity = null;

        Thread mThread = null;
        /// <summary>
        /// Guards WifiListUpdate: while true, the list is left as it is.
        /// </summary>
        bool isSetupBoard = false;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                          Bundle savedInstanceState)
        {
            // Inflates without attaching, since the fragment manager adds the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.add_internet_info_3, container, false);
            mView = view;
            mThisActivity = this;
            try
            {
                Init();

                int iCount = BeanFactory.APConnect.lstWifiResult.Count;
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
                // Fetches the gateway picture through FuncHttpUtilManager using a relative path
                // and shows it before any other control is wired up; any exception here skips all
                // later set-up in Init.
                Android.Graphics.Bitmap image_bitmap = PelteLin.Common.FuncHttpUtilManager.DownloadRemoteImage("IMAGE/gateway_wired.png");

                ImageView imageView = mView.FindViewById<ImageView>(Resource.Id.img_gateway);
                imageView.SetImageBitmap(image_bitmap);
                btnWiFiRefresh = mView.FindViewById<Button>(Resource.Id.btnWifiRefresh);
                btnWiFiRefresh.Click += BtnWiFiRefresh_Click;

                lvwWifi = mView.FindViewById<ListView>(Resource.Id.lvwWifi);
                lvwWifi.ItemClick += LvwWifi_ItemClick;

                layWired = mView.FindViewById<LinearLayout>(Resource.Id.layWired);
                layWifi = mView.FindViewById<LinearLayout>(Resource.Id.layWifi);

                radWired = mView.FindViewById<RadioButton>(Resource.Id.radWired);
                radWifi = mView.FindViewById<RadioButton>(Resource.Id.radWifi);

                radWired.CheckedChange += RadWired_CheckedChange;
                radWifi.CheckedChange += RadWifi_CheckedChange;

                layProgressBar = mView.FindViewById<LinearLayout>(Resource.Id.layProgressBar);
                // The progress panel starts hidden and is shown only by WaitProcess while a scan
                // wait is running.
                layProgressBar.Visibility = ViewStates.Gone;
                txtProgressBar = mView.FindViewById<TextView>(Resource.Id.txtProgressBar);

                // Set after the CheckedChange handlers are attached, so RadWired_CheckedChange
                // runs and the wired layout is the one shown first.
                radWired.Checked = true;

                TextView txtMessage = mView.FindViewById<TextView>(Resource.Id.txtMessage);
                txtMessage.Text = "* 2.4GHz를 지원하는 공유기만 연결 가능합니다.\r\n* Wi-Fi 이름이 한글인 경우 기기 등록에 실패할 수도 있습니다. 다른 Wi-Fi에 연결하거나, 이름을 변경해 주세요.";

                edtWifiPassword = mView.FindViewById<EditText>(Resource.Id.edtWifiPassword);
                toggleViewPassword = mView.FindViewById<ToggleButton>(Resource.Id.toggleViewPassword);

                toggleViewPassword.CheckedChange += ToggleViewPassword_CheckedChange;
                // Password text starts masked; the toggle switches between masked and visible.
                toggleViewPassword.Checked = false;

                btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
                btn_prev = mView.FindViewById<Button>(Resource.Id.btn_prev);
                btn_next.Click += Btn_next_Click;
                btn_prev.Click += Btn_prev_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        private void RadWifi_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                layWifi.Visibility = ViewStates.Visible;
                layWired.Visibility = ViewStates.Gone;
                // With no cached scan results a new scan is started with a 5000 ms wait; otherwise
                // the existing results are rebound at once without scanning.
                if (BeanFactory.APConnect.lstWifiResult.Count <= 0)
                {
                    RefreshDisplay(5000);
                }
                else
                {
                    WifiListUpdate();
                }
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
                edtWifiPassword.InputType = Android.Text.InputTypes.TextVariationVisiblePassword | Android.Text.InputTypes.ClassText;
            else
                edtWifiPassword.InputType = Android.Text.InputTypes.TextVariationPassword | Android.Text.InputTypes.ClassText;
            // Changing InputType can move the cursor, so it is put back at the end of the current
            // text.
            edtWifiPassword.SetSelection(edtWifiPassword.Text.Length);
        }
        /// <summary>
        /// Wi-Fi 새로고침
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnWiFiRefresh_Click(object sender, EventArgs e)
        {
            RefreshDisplay(5000);
        }
        /// <summary>
        /// 리스트에서 Wi-Fi 아이템을 클릭했을 때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LvwWifi_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // A negative position means no real row was clicked, and the adapter is not
                // queried.
                if (e.Position < 0)
                {
                    return;
                }
                PelteLin.Models.WiFiNetwork wifi = (PelteLin.Models.WiFiNetwork)((ListView)lvwWifi).Adapter.GetItem(e.Position);

                if (wifi != null)
                {
                    // Changes the next button's background once a network row has been picked.
                    btn_next.SetBackgroundResource(Resource.Drawable.ic_button_00);

                    // Fills in the password only when the clicked SSID equals the one saved by the
                    // last successful next press; other networks leave the field unchanged.
                    if (FuncSystem.getPreferencesString(mView.Context, Const.eSaveKey.SSID.ToString()) == wifi.SSID)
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
            PelteLin.Common.FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
            try
            {
                // Disabled while the click is handled. Both exits re-enable it: the no-selection
                // return, and the end of the method, which is reached even after a logged
                // exception.
                btn_next.Enabled = false;

                if (radWifi.Checked)
                {
                    // Wi-Fi 선택
                    PelteLin.Models.WiFiNetwork wifi = null;

                    // CheckedItemPosition is -1 when no row is checked, so wifi stays null and the
                    // alert path runs.
                    if (lvwWifi.CheckedItemPosition >= 0)
                    {
                        wifi = (PelteLin.Models.WiFiNetwork)lvwWifi.Adapter.GetItem(lvwWifi.CheckedItemPosition);
                    }

                    if (wifi == null)
                    {
                        btn_next.Enabled = true;
                        FuncLog.Alert(BeanFactory.Current.add2, "연결 할 Wi-Fi를 선택하지 않았습니다.");
                        return;
                    }

                    BeanFactory.APConnect.eNetworkType = Const.eNetworkType.W;

                    BeanFactory.APConnect.ConnectionAP = wifi;
                    BeanFactory.APConnect.SSID = wifi.SSID;
                    BeanFactory.APConnect.BSSID = wifi.BSSID;
                    // The password is taken as typed, including an empty string, and stored next
                    // to the SSID so LvwWifi_ItemClick can prefill it later.
                    BeanFactory.APConnect.Password = edtWifiPassword.Text;

                    FuncSystem.setPreferences(mView.Context, Const.eSaveKey.SSID.ToString(), BeanFactory.APConnect.SSID);
                    FuncSystem.setPreferences(mView.Context, Const.eSaveKey.SSID_PASSWORD.ToString(), BeanFactory.APConnect.Password);
                }
                else
                {
                    // 유선 선택
                    BeanFactory.APConnect.eNetworkType = Const.eNetworkType.E;
                }

                // Moves forward relative to this fragment's own page number, e.g. page 3 asks add2
                // for page 4.
                BeanFactory.Current.add2.MovePage(mCurrent_page + 1);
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
                PelteLin.Common.FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
                // Mirror of the next button: page 3 asks for page 2; no shared state is changed.
                BeanFactory.Current.add2.MovePage(mCurrent_page - 1);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        public void WifiListUpdate()
        {
            try
            {
                if (isSetupBoard == true)
                {
                    return;
                }
                // The sorting and binding are posted to the application's synchronization context,
                // so the ListView is always touched on the UI thread whichever thread calls this
                // method.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    try
                    {
                        // Replaces the shared list with a copy ordered by difference, largest
                        // first, so row positions in lvwWifi match this sorted order when
                        // Btn_next_Click reads the adapter.
                        BeanFactory.APConnect.lstWifiResult = BeanFactory.APConnect.lstWifiResult.OrderByDescending(n => n.difference).ToList();
                        PelteLin.Common.FuncControl.ListView<PelteLin.Models.WiFiNetwork>.ListValueSingleChoice(BeanFactory.APConnect.lstWifiResult,
                            ref lvwWifi,
                            mView.Context
                            );
                        // Single choice mode is what makes CheckedItemPosition meaningful in
                        // Btn_next_Click.
                        lvwWifi.ChoiceMode = ChoiceMode.Single;
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                    }
                    FuncLog.LogWrite("UpdateList");;
                }, null);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public async void RefreshDisplay(int pWaitMiliseconds = 0)
        {
            // Wi-Fi SSID 찾기
            try
            {
                // Without the phone's location setting turned on, no scan is attempted; the
                // dialog's confirm button opens the system location settings, and the user must
                // press refresh or reselect Wi-Fi afterwards.
                if (FuncSystem.getLocationSetting(mView.Context) == false)
                {
                    // 1. Instantiate the builder.
                    var builder1 = new AlertDialog.Builder(mView.Context);

                    // 2. Chain together various setter methods to set the dialog characteristics.
                    builder1.SetTitle(string.Format("{0}", "권한 확인"));

                    Android.App.Dialog dlg = builder1.Create();
                    builder1.SetMessage(string.Format("기기의 Wi-Fi를 찾기 위해 휴대폰의 위치 설정을 켜고 다시 시도해주세요."));
                    builder1.SetNegativeButton("취소", delegate { });
                    builder1.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                        ((Android.App.Activity)BeanFactory.Current.add2).StartActivityForResult(intent, 0);
                    });
                    dlg = builder1.Create();
                    dlg.Show();

                    return;
                }

                // The wait and later list update start only when GetWifiNetworks returns true; on
                // false nothing is shown and the list is not rebound.
                bool pTest = FuncNetwork.GetWifiNetworks(mView);
                if (pTest != false)
                {
                    WaitProcess(pWaitMiliseconds, "주변 Wi - Fi 신호 검색 중...");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                layProgressBar.Visibility = ViewStates.Gone;
            }
        }
        private void WaitProcess(int pWaitMiliseconds, string pMessage)
        {
            try
            {
                layProgressBar.Visibility = ViewStates.Visible;
                txtProgressBar.Text = pMessage;

                // Each call starts a new thread and overwrites mThread, so repeated refresh
                // presses can leave several waits running, each ending in its own list update.
                mThread = new Thread(ThreadRefreshList);
                mThread.Start(pWaitMiliseconds);
            }
            catch (Exception)
            {
                layProgressBar.Visibility = ViewStates.Gone;
            }
        }
        private void ThreadRefreshList(object pMiliseconds)
        {
            // The wait length arrives boxed as object from Thread.Start and is unboxed back to
            // int.
            int iMili = (int)pMiliseconds;

            int iRotate = 0;

            try
            {
                // 시간초 만큼 대기

                while (true)
                {
                    // Counts 1 ms sleeps instead of sleeping once. For 5000 the loop runs until
                    // iRotate reaches 5001, so the wait is at least about five seconds and may be
                    // longer if the sleeps overshoot.
                    Thread.Sleep(1);
                    try
                    {
                        iRotate++;
                        if (iRotate > iMili)
                        {
                            break;
                        }
                    }
                    catch (ThreadAbortException threadAbortEx)
                    {
                        System.Console.WriteLine(threadAbortEx.StackTrace);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                }

                // Hides the progress panel on the UI thread after the wait. WifiListUpdate posts
                // again, so the rebinding runs in a later UI callback than the hiding.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    WifiListUpdate();
                    layProgressBar.Visibility = ViewStates.Gone;
                    return;
                }, null);
            }
            catch (Exception)
            {
                layProgressBar.Visibility = ViewStates.Gone;
            }
        }
    }
}
