/*
 * Launcher activity that runs the app's startup sequence and then hands off to the login screen or
 * the main screen. OnCreate initialises Xamarin.Essentials and LibVLC, records the version and
 * package name in BeanFactory and checks permissions. DownloadStart then runs either straight from
 * OnCreate or from OnRequestPermissionsResult, walking through privacy consent, device and network
 * info, a connectivity check, code dictionaries, the Firebase token and a phone-number
 * requirement, and naming each step in txtProgressBar. ProcessAutoLoginCheck and ProcessAutoLogin
 * choose the user and navigate, sharing results with the rest of the app through BeanFactory's
 * static members. Fatal failures show an alert and then finish the activity or kill the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelteLin.REST;
using Newtonsoft.Json;
using Android;
using Android.Content.PM;
using Karan.Churi;
using System.Net;
using Firebase.Iid;
using AndroidX.AppCompat.App;
using Xamarin.Essentials;
using LibVLCSharp.Shared;
using Android.Gms.Common;
using PelteLin.Common;
using static PelteLin.Const;
using PelteLin.Models;
using PelteLin.SubActivity.User;

namespace PelteLin
{
    /// <summary>
    /// MainLauncher makes this the entry activity, and the screen is locked to portrait.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "리모트샵2", Theme = "@android:style/Theme.NoTitleBar.Fullscreen", MainLauncher = true, Exported = true)]

    public class LoadingActivity : Activity
    {
        /// <summary>
        /// Created in OnCreate, shown only during auto-login and dismissed in both
        /// ProcessAutoLoginCheck and ProcessAutoLogin; each checks IsShowing first, so the second
        /// dismissal is skipped.
        /// </summary>
        ProgressDialog mProgress;
        /// <summary>
        /// OnRequestPermissionsResult reads its Status, so it must be assigned in OnCreate before
        /// the request is made.
        /// </summary>
        PermissionManager mPermission;


        /// <summary>
        /// layProgressBar is made visible when DownloadStart begins, and txtProgressBar text is
        /// replaced before each step.
        /// </summary>
        LinearLayout layProgressBar;
        ProgressBar progressBar;
        TextView txtProgressBar;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Activity_Loading);
            // Xamarin.Essentials needs Platform.Init with this activity before Connectivity and
            // the permission forwarding below are used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            LibVLCSharp.Shared.Core.Initialize(null);

            FuncLog.LogWrite("Loading Activity");
            // Publishing this instance in BeanFactory lets other code reach the loading screen
            // while it is alive.
            BeanFactory.Current.LoadingActivity = this;

            BeanFactory.AppInfo.VersionCode = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
            BeanFactory.AppInfo.VersionName = PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            var textversion = FindViewById<TextView>(Resource.Id.txtVersion);
            textversion.Text = string.Format("Version {0}", BeanFactory.AppInfo.VersionName);

            layProgressBar = FindViewById<LinearLayout>(Resource.Id.layProgressBar);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
            txtProgressBar = FindViewById<TextView>(Resource.Id.txtProgressBar);

            BeanFactory.PackageName = PackageName;

            try
            {
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                // The default server prefix is applied only when none is set yet, so a prefix
                // assigned earlier is kept.
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    FuncHttpUtilManager.url_prex = "https://shop-server.example:8443/RemoteShop/RemoteShop2_v1";
                }

                mPermission = new PermissionManager();
                // When the check returns true, startup continues here; when it returns false,
                // DownloadStart is left to OnRequestPermissionsResult.
                if (mPermission.CheckAndRequestPermissions(this))
                {
                    bool _result = await DownloadStart();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                this.Finish();
            }


        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Forwarding the result lets Xamarin.Essentials complete its own pending permission
            // requests.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            //You can now retrieve details about the result via the Status field.
            List<string> grant_PermsList = mPermission.Status[0].Granted;
            List<string> reject_PermsList = mPermission.Status[0].Denied;
            string _message = "";

            if (reject_PermsList.Count == 0)
            {
                _message = "All permissions GRANTED :)";
            }
            else
            {
                _message = "Please grants these permission(s): " + String.Join(",", reject_PermsList.ToArray());
            }
            // Startup continues whether or not any permission was denied; the denied list only
            // shapes the message text.
            bool _result = await DownloadStart();

        }

        /// <summary>
        /// Runs the startup steps in order and returns true once they complete. An exception
        /// anywhere in the sequence is logged, reported in an alert and closes the activity, giving
        /// false.
        /// </summary>
        public async Task<bool> DownloadStart()
        {

            try
            {
                layProgressBar.Visibility = ViewStates.Visible;

                #region 권한 확인 후 전화번호, 단말정보 접근시 동의 확인

                var result = FuncSystem.getPreferencesString(this, Const.eSaveKey.PrivacyPolicy.ToString());

                // Consent is stored as "C" under the PrivacyPolicy key, so any other value,
                // including a missing entry, asks again; declining shows an alert, finishes and
                // kills the process before any device data is read.
                if (result != "C")
                {
                    bool _agree = await FuncLog.AlertSelectAsync(this, "권한 확인", "사용자 인증을 위하여 휴대폰 정보(번호, 제조사, 모델명, IMEI)를 보관하여 처리할 수 있도록 허용 하시겠습니까?", "허용", "거부");

                    if (_agree)
                    {
                        //동의한 경우
                        FuncSystem.setPreferences(this, Const.eSaveKey.PrivacyPolicy.ToString(), "C");
                    }
                    else
                    {
                        await FuncLog.AlertAsync(this, "알림", string.Format("{0}\r\n{1}", "[ 전화번호(유심카드)가 없음 ]", "ICT 서버 보안을 위해 전화번호가 없는 스마트폰의 접근을 허용하지 않습니다."));

                        Finish();
                        Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                    }

                }
                #endregion

                //전화번호 가져오기
                FuncSystem.getPhoneInfo(this);

                //네크워크 정보 저장
                BeanFactory.NetworkState.NetworkType = FuncSystem.getNetworkType(this);
                BeanFactory.NetworkState.NetworkName = FuncSystem.getNetworkName(this);

                #region 푸시알림 받기 
                // Every extra of the launching intent is logged as a string; CheckNotificationData
                // later copies the known notify_ keys from the same extras.
                if (this.Intent.Extras != null)
                {
                    foreach (var key in this.Intent.Extras.KeySet())
                    {
                        var value = this.Intent.Extras.GetString(key);
                        FuncLog.LogWrite(string.Format("Key: {0} Value: {1}", key, value));
                    }
                }
                #endregion

                DateTime startDateTime;

                // startDateTime marks the start of the network check; funcTime is recomputed after
                // a failed connectivity check or after RemoteCountryAsync returns.
                startDateTime = DateTime.Now;

                DateTime dateTime = DateTime.Now;
                TimeSpan funcTime = (TimeSpan)(dateTime - startDateTime);

                txtProgressBar.Text = "네트워크 상태를 체크합니다.";

                var access = Connectivity.NetworkAccess;
                // Any access level other than full Internet, such as local-only or constrained,
                // counts as offline: the elapsed time is logged, an alert is shown and the process
                // is killed.
                if (access != NetworkAccess.Internet)
                {
                    dateTime = DateTime.Now;
                    funcTime = (TimeSpan)(dateTime - startDateTime);
                    FuncLog.LogWrite(string.Format("Start {0} Error {1} - {2}", startDateTime.ToString("HHmmss.ff"), dateTime.ToString("HHmmss.ff"), funcTime.TotalMilliseconds));

                    await FuncLog.AlertAsync(this, "에러", "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");

                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

                    txtProgressBar.Text = "";
                    return true;
                }

                var responseCountry = await DMLInfo.RemoteCountryAsync();
                BeanFactory.NetworkState.RemoteCountry = responseCountry;

                dateTime = DateTime.Now;
                // ResponseTime spans the connectivity check plus the RemoteCountryAsync round
                // trip. Example: a start at 10:00:00.00 and an end at 10:00:00.35 log "Start
                // 100000.00 / End 100000.35 / 350".
                funcTime = (TimeSpan)(dateTime - startDateTime);
                FuncLog.LogWrite(string.Format("Start {0} / End {1} / {2}", startDateTime.ToString("HHmmss.ff"), dateTime.ToString("HHmmss.ff"), funcTime.TotalMilliseconds));
                BeanFactory.NetworkState.ResponseTime = funcTime;

                #region 기초 코드 만들기
                txtProgressBar.Text = "기초 데이터를 로딩 중입니다..";
                BeanFactory.Info.listCode = await DMLInfo.CodeDictionaryAsync("");
                // An empty code dictionary is treated as a server communication failure: the user
                // is alerted and the process is killed.
                if(BeanFactory.Info.listCode.Count <= 0)
                {
                    await FuncLog.AlertAsync(this, "에러", "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");

                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }

                txtProgressBar.Text = "기초 데이터를 로딩 중입니다...";
                BeanFactory.Info.listCodeGroup = await DMLInfo.CodeDictionaryGroupAsync("","","");
                // Both dictionaries are checked again after the group load, and either one being
                // empty ends the app the same way.
                if (BeanFactory.Info.listCode.Count <= 0 || BeanFactory.Info.listCodeGroup.Count <= 0)
                {
                    await FuncLog.AlertAsync(this, "에러", "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");

                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
                #endregion

                // UserID stays empty until ProcessAutoLogin sets it after a successful login.
                BeanFactory.User.UserID = string.Empty;

                txtProgressBar.Text = "알림 서비스 확인.";
                bool _bPlayService = await IsPlayServicesAvailable();

                WindowManager.DefaultDisplay.GetMetrics(BeanFactory.mDisplayMetrics);

                // The token steps have their own try block, so a Firebase or upload failure is
                // only logged and startup moves on to the phone-number check.
                try
                {
                    txtProgressBar.Text = "알림 서비스 확인..";
                    var _tocken = FirebaseInstanceId.Instance.Token;
                    FuncLog.LogWrite("InstanceID token: " + _tocken);
                    BeanFactory.User.Token = _tocken;

                    txtProgressBar.Text = "알림 서비스 확인...";

                    // The upload result only decides whether "token OK" or "token NG" is logged;
                    // User.Token already holds the local token either way.
                    _bPlayService = await REST.DMLFCM.UpdateTokenAsync(_tocken);

                    if (_bPlayService)
                    {
                        FuncLog.LogWrite("token OK");
                        BeanFactory.User.Token = _tocken;
                    }
                    else
                    {
                        FuncLog.LogWrite("token NG");
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }


                #region 스마트폰 번호가 있는 폰만 사용 가능하도록
                // Only a device with a non-empty phone number in BeanFactory.PhoneInfo goes on to
                // auto-login; otherwise an alert is shown and the process is killed.
                if (BeanFactory.PhoneInfo.PhoneNumber == null || BeanFactory.PhoneInfo.PhoneNumber == string.Empty)
                {
                    await FuncLog.AlertAsync(this, "알림", string.Format("{0}\r\n{1}", "[ 전화번호(유심카드)가 없음 ]", "ICT 서버 보안을 위해 전화번호가 없는 스마트폰의 접근을 허용하지 않습니다."));

                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
                else
                {
                    //자동로그인 또는 다른 유저 알림 처리
                    txtProgressBar.Text = "자동 로그인 확인 중입니다.";
                    await ProcessAutoLoginCheck();
                }
                #endregion

                txtProgressBar.Text = "";
                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                await FuncLog.AlertAsync(this, "에러", "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                this.Finish();
            }
            return false;

        }

        /// <summary>
        /// CheckNotificationData runs first so NotificationInfo reflects the launching intent. With
        /// a saved ID and password, a notification for a different user opens Login after 500 ms
        /// and returns; otherwise the saved credentials are used with the progress dialog shown.
        /// Without both saved values login is still attempted, using the notification's user ID
        /// when present, and a refusal from the server leads to Login inside ProcessAutoLogin.
        /// </summary>
        private async Task ProcessAutoLoginCheck()
        {
            try
            {
                //알림수신 확인
                CheckNotificationData();

                //자동 로그인 처리
                var user_id = Common.FuncSystem.getPreferencesString(this, Const.eSaveKey.USER_ID.ToString());
                var password = Common.FuncSystem.getPreferencesString(this, Const.eSaveKey.USER_PASSWORD.ToString());

                if (user_id != string.Empty && password != string.Empty)
                {
                    if (BeanFactory.NotificationInfo.user_id != null && BeanFactory.NotificationInfo.user_id != string.Empty)
                    {
                        if (user_id != BeanFactory.NotificationInfo.user_id)
                        {
                            // Posting to the main looper with a 500 ms delay runs the navigation
                            // on the UI thread after this method has returned.
                            var _handler = new Handler(Looper.MainLooper);

                            Action _action = () =>
                            {
                                //Login
                                var login = new Intent(this, typeof(global::PelteLin.SubActivity.User.Login));
                                StartActivityForResult(login, 0);

                                this.Finish();
                            };
                            _handler.PostDelayed(_action, 500);

                            return;
                        }
                    }

                    mProgress.SetMessage("자동 로그인 중입니다.");
                    mProgress.Show();

                    await ProcessAutoLogin(user_id, password);
                }
                else
                {
                    if (BeanFactory.NotificationInfo.user_id != string.Empty)
                    {
                        await ProcessAutoLogin(BeanFactory.NotificationInfo.user_id, password);
                    }
                    else
                    {
                        await ProcessAutoLogin(user_id, password);
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Reached after auto-login returns or after a logged exception; the early return above
            // skips it, but the dialog has not been shown on that path.
            if (mProgress != null)
            {
                if (mProgress.IsShowing)
                {
                    mProgress.Dismiss();
                }
            }
        }

        /// <summary>
        /// A refused login opens Login and finishes. On success it loads the user's store
        /// authorities on a worker thread, sets AutoLogin and UserID, loads the store and group
        /// lists and makes the first entry of each current, then opens MainActivity, dismisses the
        /// progress dialog and finishes. Exceptions are only logged.
        /// </summary>
        private async Task ProcessAutoLogin(string pUserID, string pPassword)
        {
            try
            {
                bool response = await DMLUser.GetUserLoginAsync(pUserID, pPassword, true);

                if (!response)
                {
                    var login = new Intent(this, typeof(global::PelteLin.SubActivity.User.Login));
                    StartActivityForResult(login, 0);

                    this.Finish();
                    return;
                }

                BeanFactory.User.UserAuth = await Task.Run(() =>
                {
                    return DMLUser.GetListAuthStoreFromUserIDPhone(pUserID);
                });

                BeanFactory.User.AutoLogin = true;
                BeanFactory.User.UserID = pUserID;

                BeanFactory.Current.listStore = DMLStore.GetList("");
                // A null store or group list is reported with an alert and the method returns
                // without navigating, so the loading screen stays open.
                if(BeanFactory.Current.listStore == null)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // An empty list leaves the current store unchanged; the group list below is
                // handled the same way.
                if (BeanFactory.Current.listStore.Count > 0)
                {
                    BeanFactory.Current.nodeStore = BeanFactory.Current.listStore[0];
                }
                BeanFactory.Current.listGroup = DMLGroup.GetList(BeanFactory.User.UserID);
                if(BeanFactory.Current.listGroup == null)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                if (BeanFactory.Current.listGroup.Count > 0)
                {
                    BeanFactory.Current.nodeGroup = BeanFactory.Current.listGroup[0];
                }

                var main = new Intent(this, typeof(MainActivity));
                StartActivityForResult(main, 0);

                if (mProgress != null)
                {
                    if (mProgress.IsShowing)
                    {
                        mProgress.Dismiss();
                    }
                }

                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Copies the notify_id, notify_store_id, notify_user_id, notify_group_id and
        /// notify_cctv_id extras into BeanFactory.NotificationInfo. A key that is missing or empty
        /// does not overwrite its field, so an earlier value remains.
        /// </summary>
        private void CheckNotificationData()
        {
            string notify_id = string.Empty;
            string notify_store_id = string.Empty;
            string notify_user_id = string.Empty;
            string notify_group_id = string.Empty;
            string notify_cctv_id = string.Empty;

            try
            {
                if (this.Intent.Extras != null)
                {
                    notify_id = this.Intent.Extras.GetString("notify_id");

                    if (notify_id != null && notify_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.notify_id = notify_id;
                    }

                    notify_store_id = this.Intent.Extras.GetString("notify_store_id");

                    if (notify_store_id != null && notify_store_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.store_id = notify_store_id;
                    }

                    notify_user_id = this.Intent.Extras.GetString("notify_user_id");

                    if (notify_user_id != null && notify_user_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.user_id = notify_user_id;
                    }

                    notify_group_id = this.Intent.Extras.GetString("notify_group_id");

                    if (notify_group_id != null && notify_group_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.group_id = notify_group_id;
                    }

                    notify_cctv_id = this.Intent.Extras.GetString("notify_cctv_id");

                    if (notify_cctv_id != null && notify_cctv_id != string.Empty)
                    {
                        BeanFactory.NotificationInfo.cctv_id = notify_cctv_id;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Returns true only when Google Play services report Success. An error the user cannot
        /// resolve also finishes this activity, a resolvable one just returns false, and an
        /// exception is logged and gives false. The method contains no await, so it completes
        /// synchronously.
        /// </summary>
        public async Task<bool> IsPlayServicesAvailable()
        {
            try
            {

                int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
                if (resultCode != ConnectionResult.Success)
                {
                    if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    {
                        this.Finish();
                    }
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }
    }
}
