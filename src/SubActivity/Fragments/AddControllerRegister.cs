/*
 * Runs one step of a paged add-device flow. It waits until a board can be found through the
 * gateway search service, loads the matches into a spinner and registers the first match under the
 * current store. PageSelected drives the sequence: FindStandbyController polls phone connectivity
 * and then the search service, RefreshList fills the spinner through getMacAddress and proposes a
 * name, and RegisterBoard sends the entry through AddController. The host activity is reached
 * through BeanFactory.Current.add. On failure it is moved back one page, and after a confirmed
 * registration it finishes with Result.Ok. Btn_next_Click runs RegisterBoard on its own and reuses
 * whatever the spinner already holds.
 */
using System;
using System.Collections.Generic;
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
    public class AddControllerRegister : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Holds the inflated layout so that a repeated OnCreateView returns the same view and Init
        /// wires the click handlers only once per instance.
        /// </summary>
        private View mView = null;
        private LinearLayout layProgressBar, layMac;
        private TextView txtProgressBar, txtTitle;
        private Button btnRefresh, btn_next, btn_prev;
        private Spinner mCboMac, mCboRMCT, mCboSSID;
        private EditText edtControllerName;
        static AddControllerRegister mThisActivity = null;

        private string mURL = string.Empty;
        /// <summary>
        /// Page index of this step inside the host; the code uses it only as mCurrentPage - 1 to
        /// send the host back one page.
        /// </summary>
        int mCurrentPage = 1;

        public AddControllerRegister()
        {
        }

        /// <summary>
        /// Writes the values to the fields and also to the Arguments bundle. When Android recreates
        /// the fragment through the parameterless constructor, OnCreate restores both values from
        /// that bundle.
        /// </summary>
        public AddControllerRegister(string pURL, int pPage)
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
                // The existing field value is the fallback when a key is absent from the bundle.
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

            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.FR_AddControllerRegister, container, false);
            mView = view;
            mThisActivity = this;
            try
            {
                // An exception from Init is only logged, so a partly wired view is still returned
                // rather than crashing the host.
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
                // The progress panel and the mac panel stay hidden until PageSelected shows the
                // progress panel.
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

                // The next button is relabelled here because on this page it registers the board
                // and closes the flow instead of paging forward.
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
        /// Being async void, it cannot be awaited and its exceptions never reach the caller, so
        /// every path is wrapped in try/catch and ends with the host either moved back or finished.
        /// </summary>
        public async void PageSelected()
        {
            try
            {
                layProgressBar.Visibility = ViewStates.Visible;
                txtProgressBar.Text = "기기명이 나타날때까지 시간이 (Max 60초)  걸릴 수 있습니다. 기기명 노출이 안될 시 새로고침 버튼을 눌러주세요.";
                var ret = await FindStandbyController();
                // RefreshList is tried a second time if the first attempt fills nothing; its
                // outcome does not gate registration, which depends only on ret.
                var retRefresh = await RefreshList();
                if (retRefresh == false)
                {
                    retRefresh = await RefreshList();
                }
                layProgressBar.Visibility = ViewStates.Gone;

                // ret is false when the phone network or the board search timed out, or when the
                // search threw.
                if (ret == false)
                {
                    await AlertAsync(BeanFactory.Current.add, "접속 오류", "게이트웨이 ICT서버 접속 실패\r\n\r\n인터넷 접속 정보가 잘못되었거나 네트워크 연결 상태가 좋지 않습니다.\r\n\r\n네트워크 연결 상태를 확인해주세요.");
                    BeanFactory.Current.add.MovePage(mCurrentPage - 1);
                    return;
                }
                else
                {
                    try
                    {
                        FuncSystem.Vibrator(BeanFactory.Current.add, 30);
                        // When the spinner is still empty, RegisterBoard reloads it once before
                        // reading the first entry.
                        var retReg = await RegisterBoard();
                        if (retReg == true)
                        {
                            var builder = new Android.App.AlertDialog.Builder(BeanFactory.Current.add);
                            builder.SetMessage(string.Format("{0} 기기 등록이 정상적으로 완료 되었습니다.", ""));

                            builder.SetPositiveButton("확인", (senderAlert, args) =>
                            {
                                // The host is finished only after the user confirms the dialog, so
                                // Result.Ok reaches its caller after confirmation.
                                BeanFactory.Current.add.SetResult(Result.Ok);
                                BeanFactory.Current.add.Finish();
                            });

                            builder.Show();
                        }
                        else
                        {
                            FuncLog.Alert(BeanFactory.Current.add, "기기 등록에 실패하였습니다. 다시 한번 시도 해 주십시요.");
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                        return;
                    }
                }
            }
            catch (Exception xe)
            {
                FuncLog.LogWrite(xe);
                layProgressBar.Visibility = ViewStates.Gone;
                await AlertAsync(BeanFactory.Current.add, "에러", "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                BeanFactory.Current.add.MovePage(mCurrentPage - 1);

            }
            // Every path inside the outer try returns early, so this line runs only after the
            // outer catch.
            layProgressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Shares one retry counter between both loops. The network wait gives up once retry passes
        /// 30, which allows 31 one-second waits. The search loop gives up once the same counter
        /// passes 60. For example, if the network became available after 10 retries, the search
        /// gets at most 51 more one-second waits.
        /// </summary>
        public async Task<bool> FindStandbyController()
        {
            try
            {
                var retry = 0;
                while (isNetworkAvailableRegister(BeanFactory.Current.add) == false)
                {
                    if (retry <= 30)
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        FuncLog.ToastShort(BeanFactory.Current.add, "스마트폰의 네트워크가 불가능한 상태입니다.");
                        return false;
                    }
                    retry++;
                }

                var lstSearch = await GetSearchControllerAsync(BeanFactory.APConnect.BoardAP.macAddress());
                while (lstSearch.Count <= 0)
                {
                    // The loop searches again right away, before its first delay, so a board that
                    // just came online is picked up without waiting a second.
                    lstSearch = await GetSearchControllerAsync(BeanFactory.APConnect.BoardAP.macAddress());
                    if (lstSearch.Count > 0)
                        break;
                    if (retry <= 60)
                    {
                        await Task.Delay(1000);
                    }
                    else
                    {
                        FuncLog.ToastShort(BeanFactory.Current.add, "기기가 접속 되지 않은 상태입니다.");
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
                // getMacAddress returning true is not enough, so the spinner's adapter count is
                // checked separately below.
                ret = await getMacAddress(BeanFactory.APConnect.BoardAP.macAddress(), BeanFactory.APConnect.BoardAP.SSID);
                if (ret == false)
                {
                    return false;
                }
                if (mCboMac.Adapter.Count > 0)
                {
                    // For a value shaped like AA-BB-CC-DD-EE-FF, Substring(6, 5) takes "CC-DD" and
                    // the default name becomes "CCDD". A shorter string throws, is logged, and the
                    // method returns false.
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
        /// Registers using the spinner as already loaded, without running the standby search first.
        /// </summary>
        private async void Btn_next_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(BeanFactory.Current.add, 30);
                
                var ret = await RegisterBoard();
                if (ret == true)
                {
                    var builder = new Android.App.AlertDialog.Builder(BeanFactory.Current.add);
                    builder.SetMessage(string.Format("{0}기기 등록이 완료 되었습니다.", ""));

                    builder.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        BeanFactory.Current.add.SetResult(Result.Ok);
                        BeanFactory.Current.add.Finish();
                    });

                    builder.Show();
                }
                else
                {
                    FuncLog.Alert(BeanFactory.Current.add, "기기 등록에 실패하였습니다. 다시 한번 시도 해 주십시요.");
                }
            }
            catch (Exception xe)
            {
                LogWrite(xe);
            }
        }

        private async Task<bool> RegisterBoard()
        {
            try
            {
                // If nothing was loaded yet, one reload is attempted, and the adapter is checked
                // again afterwards because getMacAddress's return value is ignored here.
                if (mCboMac == null || mCboMac.Adapter.Count <= 0)
                {
                    var rucTocken = await getMacAddress(BeanFactory.APConnect.BoardAP.macAddress(), BeanFactory.APConnect.BoardAP.SSID);
                    if (mCboMac == null || mCboMac.Adapter.Count <= 0)
                    {
                        FuncLog.Alert(BeanFactory.Current.add, "보드 등록에 실패하였습니다.\r\n보드가 서버에 접속 후 재 시도 하십시요. 1");
                        return false;
                    }
                }

                // Only the first search result is registered, whatever the spinner currently shows
                // as selected.
                var item = (NodeGateway)mCboMac.Adapter.GetItem(0);

                string sMac = item.mac_address;

                if (sMac == string.Empty)
                {
                    FuncLog.Alert(BeanFactory.Current.add, "보드 등록에 실패하였습니다.\r\n보드가 서버에 접속 후 재 시도 하십시요 2.");
                    return false;
                }
                // The name is read back from the layout, so a name the user edited replaces the
                // one RefreshList proposed.
                string sName = (mView.FindViewById<EditText>(Resource.Id.edt_controller_name)as EditText).Text;

                if (BeanFactory.Current.listGateway == null)
                {
                    BeanFactory.Current.listGateway = new List<NodeGateway>();
                }
                // The new id is the count of gateways already held in memory, e.g. two known
                // gateways give "2".
                string sId = BeanFactory.Current.listGateway.Count.ToString();

                // Waits one second before the registration call.
                await Task.Delay(1000);
                // AddController is called synchronously with the store id, the AP credentials, the
                // firmware type as an int and the network type, and its bool result becomes the
                // method's result.
                if (AddController(sMac, sId, sName, BeanFactory.Current.nodeStore.store_id,
                    BeanFactory.APConnect.SSID, BeanFactory.APConnect.Password, (int)BeanFactory.APConnect.getFirmwareType(), BeanFactory.APConnect.eNetworkType)== true)
                {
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
        /// Vibrates briefly and moves the host back one page.
        /// </summary>
        private void Btn_prev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add, 30);
            BeanFactory.Current.add.MovePage(mCurrentPage - 1);
        }

        private async Task<bool> getMacAddress(string pInstallMac, string pControllerName)
        {
            try
            {
                // pInstallMac is the search key, and ListValue binds the results into mCboMac and
                // returns the method's result.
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
