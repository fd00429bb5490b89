/*
 * Runs the internet-setup variant of the add-device step. It waits until the phone has network and
 * the gateway search service reports the board, then finishes the host with Result.Ok without
 * registering anything. PageSelected runs FindStandbyController and then RefreshList, which fills
 * the mac spinner through getMacAddress and proposes a name from the board's MAC. The host is
 * reached through BeanFactory.Current.add2. It is moved back one page on timeout or error. On
 * success it is finished after an awaited notice.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Models;
using PelteLin.Common;
using Newtonsoft.Json;
using static PelteLin.Common.FuncLog;
using static PelteLin.Common.FuncNetwork;
using static PelteLin.REST.DMLGateway;
using AndroidX.Fragment.App;
using static PelteLin.Common.FuncControl;

namespace PelteLin.SubActivity.Fragments
{
    public class AddControllerRegister2 : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Cached so that a second OnCreateView returns the same view and Init does not attach the
        /// click handlers twice.
        /// </summary>
        private View mView = null;
        private LinearLayout layProgressBar, layMac;
        private TextView txtProgressBar, txtTitle;
        private Button btnRefresh, btn_next, btn_prev;
        private Spinner mCboMac, mCboRMCT, mCboSSID;
        private EditText edtControllerName;
        static AddControllerRegister2 mThisActivity = null;
        private bool isSetupBoard = false;

        private string mURL = string.Empty;
        int mCurrentPage = 1;

        public AddControllerRegister2()
        {
        }

        /// <summary>
        /// Also stores the values in Arguments so that OnCreate can restore them when Android
        /// rebuilds the fragment with the parameterless constructor.
        /// </summary>
        public AddControllerRegister2(string pURL, int pPage)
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
            if (Arguments != null)
            {
                // Falls back to the current field value when a key is missing.
                mURL = Arguments.GetString("url", mURL);
                mCurrentPage = Arguments.GetInt("page", mCurrentPage);
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (mView != null)
            {
                return mView;
            }

            // Inflated without attaching, because the fragment manager adds the view to the
            // container.
            View view = inflater.Inflate(Resource.Layout.FR_AddControllerRegister2, container, false);
            mView = view;
            mThisActivity = this;
            try
            {
                // Init failures are logged and the view is still returned.
                Init();
            }
            catch (Exception e)
            {
                LogWrite(e);
            }
            return view;
        }
        //컨트롤 초기화
        private void Init()
        {
            try
            {
                layProgressBar = (LinearLayout)mView.FindViewById(Resource.Id.layProgressBar);
                layProgressBar.Visibility = ViewStates.Gone;
                layMac = (LinearLayout)mView.FindViewById(Resource.Id.layMac);
                layMac.Visibility = ViewStates.Gone;

                txtProgressBar = (TextView)mView.FindViewById(Resource.Id.txtProgressBar);
                btnRefresh = mView.FindViewById<Button>(Resource.Id.btnRefresh);
                btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
                mCboMac = (Spinner)mView.FindViewById(Resource.Id.cbo_mac);
                mCboRMCT = (Spinner)mView.FindViewById(Resource.Id.cbo_rmcttype);
                mCboSSID = (Spinner)mView.FindViewById(Resource.Id.cbo_ssid);
                edtControllerName = (EditText)mView.FindViewById(Resource.Id.edt_controller_name);
                edtControllerName.SetSelectAllOnFocus(true);

                // The next button is relabelled here because in this flow it only confirms and
                // closes the host.
                btn_next.Text = "완료";

                btn_next.Click += Btn_next_Click;

                btnRefresh.Click += BtnRefresh_Click;
            }
            catch (Exception e)
            {
                LogWrite(e);
            }

        }

        private void BtnRefresh_Click(object sender, EventArgs e)
        {
            PageSelected();
        }

        /// <summary>
        /// An async void method whose exceptions cannot reach the caller, so the body is guarded
        /// and every branch either moves the host back or finishes it.
        /// </summary>
        public async void PageSelected()
        {
            try
            {
                layProgressBar.Visibility = ViewStates.Visible;
                txtProgressBar.Text = "기기명이 나타날때까지 시간이 (Max 60초)  걸릴 수 있습니다. 기기명 노출이 안될 시 새로고침 버튼을 눌러주세요.";
                var ret = await FindStandbyController();
                var retRefresh = await RefreshList();
                if (retRefresh == false)
                {
                    // A failed fill of the spinner is retried once; only ret decides between
                    // moving back and finishing.
                    retRefresh = await RefreshList();
                }
                layProgressBar.Visibility = ViewStates.Gone;

                if (ret == false)
                {
                    await AlertAsync(BeanFactory.Current.add2, "접속 오류", "게이트웨이 ICT서버 접속 실패\r\n\r\n인터넷 접속 정보가 잘못되었거나 네트워크 연결 상태가 좋지 않습니다.\r\n\r\n네트워크 연결 상태를 확인해주세요.");
                    BeanFactory.Current.add2.MovePage(mCurrentPage - 1);
                    return;
                }
                else
                {
                    FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
                    // AlertAsync is awaited so that the host finishes only after the notice is
                    // dismissed.
                    await    AlertAsync(BeanFactory.Current.add2, "알림", "인터넷 정보가 정상적으로 등록 되었습니다.");
                    BeanFactory.Current.add2.SetResult(Result.Ok);
                    BeanFactory.Current.add2.Finish();
                    return;
                }
            }
            catch (Exception xe)
            {
                FuncLog.LogWrite(xe);
                layProgressBar.Visibility = ViewStates.Gone;
                await AlertAsync(BeanFactory.Current.add2, "에러", "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                BeanFactory.Current.add2.MovePage(mCurrentPage - 1);

            }
            // The try block always returns, so this runs only when the catch was taken.
            layProgressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The network wait and the search loop share one retry counter. The network wait gives up
        /// once retry passes 30, and the search gives up once it passes 60. If 5 retries went to
        /// the network wait, at most 56 one-second waits remain for the search.
        /// </summary>
        public async Task<bool> FindStandbyController()
        {
            try
            {
                var retry = 0;
                while (isNetworkAvailableRegister(BeanFactory.Current.add2) == false)
                {
                    if (retry <= 30)
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        FuncLog.ToastShort(BeanFactory.Current.add2, "스마트폰의 네트워크가 불가능한 상태입니다.");
                        return false;
                    }
                    retry++;
                }

                var lstSearch = await GetSearchControllerAsync(BeanFactory.APConnect.BoardAP.macAddress());
                while (lstSearch.Count <= 0)
                {
                    // Searches again right away before the first one-second delay.
                    lstSearch = await GetSearchControllerAsync(BeanFactory.APConnect.BoardAP.macAddress());
                    if (lstSearch.Count > 0)
                        break;
                    if (retry <= 60)
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        FuncLog.ToastShort(BeanFactory.Current.add2, "기기가 접속 되지 않은 상태입니다.");
                        return false;
                    }
                    retry++;
                } 
            }
            catch (Exception e)
            {
                LogWrite(e);
                return false;
            }
            return true;
        }

        private async Task<bool> RefreshList()
        {
            bool ret = false;
            try
            {
                ret = await getMacAddress(BeanFactory.APConnect.BoardAP.macAddress(), BeanFactory.APConnect.BoardAP.SSID);
                if (ret == false)
                {
                    return false;
                }
                // A successful bind with no entries still returns false.
                if (mCboMac.Adapter.Count > 0)
                {
                    // For a MAC shaped like AA-BB-CC-DD-EE-FF this yields "CCDD". A string shorter
                    // than 11 characters throws, and the exception is caught and logged.
                    edtControllerName.Text = string.Format("{0}", BeanFactory.APConnect.BoardAP.macAddress().Substring(6, 5).Replace("-", ""));
                    return true;
                }
            }
            catch (Exception e)
            {
                LogWrite(e);
            }
            return false;
        }

        /// <summary>
        /// Shows a confirmation and finishes the host with Result.Ok, with no search or
        /// registration.
        /// </summary>
        private async void Btn_next_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
                var builder = new Android.App.AlertDialog.Builder(BeanFactory.Current.add2);
                builder.SetMessage(string.Format("{0}기기 인터넷 설정이 완료되었습니다.", ""));

                builder.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    BeanFactory.Current.add2.SetResult(Result.Ok);
                    BeanFactory.Current.add2.Finish();
                });

                builder.Show();
            }
            catch (Exception xe)
            {
                LogWrite(xe);
            }
        }

        /// <summary>
        /// Vibrates and steps the host back one page.
        /// </summary>
        private void Btn_prev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
            BeanFactory.Current.add2.MovePage(mCurrentPage - 1);
        }

        private async Task<bool> getMacAddress(string pInstallMac, string pControllerName)
        {
            try
            {
                // The search result is bound into mCboMac, and the bind's success becomes the
                // return value.
                var lstMac = await GetSearchControllerAsync(pInstallMac);
                return FuncControl.Spinner<NodeGateway>.ListValue(lstMac, ref mCboMac, mView.Context, 0, Const.eAlignH.Left);
            }
            catch (Exception e)
            {
                LogWrite(e);
            }
            return false;
        }

        private void ControlView()
        {

        }
    }
}
