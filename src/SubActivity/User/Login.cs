/*
 * Runs the login screen. It fills shared BeanFactory state, wires the view handlers and registers
 * the Firebase token. On each resume, after a 100 ms delay, it reloads the phone's saved user list
 * and preselects the last logged-in ID. Two single-choice dialogs, one over the full list and one
 * over the search results, share OnClick; edtLoginID.Tag tells OnClick which list the tapped
 * position refers to. A successful login stores credentials per the keep-login box, loads stores
 * and groups (creating a default group if none exist), then opens MainActivity and finishes this
 * screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.SubActivity;
using System.Threading.Tasks;
using ZXing.Mobile;
using ZXing;
using AndroidX.Core.Content;

namespace PelteLin.SubActivity.User
{
    /// <summary>
    /// Portrait-only launchable activity. It implements IDialogInterfaceOnClickListener so it can
    /// itself be passed as the click target of the ID picker dialogs.
    /// </summary>
    [Activity(Label = "Login", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class Login : Activity, IDialogInterfaceOnClickListener
    {
        /// <summary>
        /// Unix time in milliseconds of the previous back press. It starts at 0, so the first press
        /// always falls outside the 2-second window and only shows the toast.
        /// </summary>
        long mBackPressed;
        /// <summary>
        /// One dialog is created in OnCreate and reused by getUserIDList and BtnLogin_Click; each
        /// of them dismisses it only if it is showing.
        /// </summary>
        ProgressDialog mProgress;

        Button btnLogin, btnLoginList;
        CheckBox chkLoginKeep;
        Spinner cboLoginID;
        EditText edtLoginID, edtUserSearch;
        Button btnUserSearch;
        LinearLayout layUserSearch;
        AlertDialog.Builder mAlert;

        /// <summary>
        /// Users stored on the phone, assigned by getUserIDList. OnClick indexes it when
        /// edtLoginID.Tag is an empty string.
        /// </summary>
        List<NodeUser> mListNodeUser;
        /// <summary>
        /// Subset of mListNodeUser produced by BtnUserSearch_Click. OnClick indexes it when
        /// edtLoginID.Tag is not an empty string.
        /// </summary>
        List<NodeUser> mListNodeUserSearch;

        /// <summary>
        /// 화면생성
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.user_login);

            try
            {
                mProgress = new ProgressDialog(this);  // 메세지 박스 초기화
                mProgress.SetMessage("잠시만 기다려 주세요.");

                // Copies the saved access-point SSID and password from preferences into the shared
                // BeanFactory.APConnect object.
                BeanFactory.APConnect.SSID = FuncSystem.getPreferencesString(this, Const.eSaveKey.SSID.ToString());
                BeanFactory.APConnect.Password = FuncSystem.getPreferencesString(this, Const.eSaveKey.SSID_PASSWORD.ToString());

                // Sets the default server prefix only when nothing has set one yet, so an existing
                // value is kept.
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    FuncHttpUtilManager.url_prex = "https://remoteshop.example:8443/RemoteShop/RemoteShop2_v1";
                }
                FuncSystem.getPhoneInfo(this);

                // Inner try keeps a failure in version lookup or token registration from skipping
                // the view wiring below.
                try
                {
                    BeanFactory.AppInfo.VersionCode = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                    BeanFactory.AppInfo.VersionName = PackageManager.GetPackageInfo(PackageName, 0).VersionName;

                    var InstanceID = Firebase.Iid.FirebaseInstanceId.Instance.Token;

                    FuncLog.LogWrite("InstanceID token: " + InstanceID, null);

                    // The token is put on BeanFactory.User only when the server update reports
                    // success; on failure it is just logged.
                    if (DMLFCM.UpdateToken(InstanceID))
                    {
                        FuncLog.LogWrite("token OK", null);

                        BeanFactory.User.Token = InstanceID;
                    }
                    else
                    {
                        FuncLog.LogWrite("token NG", null);
                    }
                }
                catch (System.Exception ex)
                {
                    FuncLog.LogWrite(ex, null);
                }

                TextView txtSignUp = FindViewById<TextView>(Resource.Id.txtSignUp);
                TextView txtFindPassword = FindViewById<TextView>(Resource.Id.txtFindPassword);

                btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
                btnLoginList = FindViewById<Button>(Resource.Id.btnLoginList);
                chkLoginKeep = FindViewById<CheckBox>(Resource.Id.chkLoginKeep);
                cboLoginID = FindViewById<Spinner>(Resource.Id.cboLoginID);
                edtLoginID = FindViewById<EditText>(Resource.Id.edtLoginID);
                edtUserSearch = FindViewById<EditText>(Resource.Id.edtUserSearch);
                btnUserSearch = FindViewById<Button>(Resource.Id.btnUserSearch);
                layUserSearch = FindViewById<LinearLayout>(Resource.Id.layUserSearch);

                // Only handlers are attached here; the user list they rely on is loaded later
                // through OnResume.
                btnLogin.Click += BtnLogin_Click;
                btnLoginList.Click += BtnLoginList_Click;
                txtSignUp.Click += TxtSignUp_Click;
                txtFindPassword.Click += TxtFindPassword_Click;
                cboLoginID.ItemSelected += CboLoginID_ItemSelected;
                btnUserSearch.Click += BtnUserSearch_Click;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Builds a single-choice dialog listing every stored user. It preselects the entry
        /// matching the current ID, or position 0 when there is no match.
        /// </summary>
        private async void BtnLoginList_Click(object sender, EventArgs e)
        {
            try
            {
                mAlert = new AlertDialog.Builder(this);
                mAlert.SetTitle("아이디를 선택하세요.");

                List<string> list = new List<string>();

                var task_list_user = DMLUser.GetListUserFromGatewayAsync(edtUserSearch.Text);
                List<NodeUser> listGatewayUser = await task_list_user;

                foreach (NodeUser item in mListNodeUser)
                {
                    list.Add(item.ToString());
                }

                int index = mListNodeUser.FindIndex(n => n.userID == edtLoginID.Text);

                // An empty Tag makes OnClick read positions from mListNodeUser, matching the list
                // shown here.
                edtLoginID.Tag = "";

                ArrayAdapter<string> arrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItemSingleChoice, list);

                if (index >= 0)
                {
                    // Passing this as the listener means each tap calls OnClick, which writes the
                    // ID at once. The OK button below therefore only closes the dialog.
                    mAlert.SetSingleChoiceItems(arrayAdapter, index, this);
                }
                else
                {
                    mAlert.SetSingleChoiceItems(arrayAdapter, 0, this);
                }

                mAlert.SetPositiveButton("확인", (senderAlert, args) =>
                {

                });

                mAlert.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Hides the keyboard, asks the gateway for users matching the search text, filters the
        /// stored users and shows the matches in a picker.
        /// </summary>
        private async void BtnUserSearch_Click(object sender, EventArgs e)
        {
            try
            {
                var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(edtUserSearch.WindowToken, HideSoftInputFlags.None);

                var task_list_user = DMLUser.GetListUserFromGatewayAsync(edtUserSearch.Text);
                List<NodeUser> listGatewayUser = await task_list_user;

                List<string> list = new List<string>();

                // Tag is set before the empty-result check, so it stays "SEARCH" even when no
                // dialog is shown.
                edtLoginID.Tag = "SEARCH";

                // Keeps a stored user if its userID contains any gateway user's userID, or if its
                // phone, nick, userID or memo contains the search text. For example, a search for
                // "010" keeps a user whose phone is "01012345678". An empty search text matches
                // every user, because IndexOf of an empty string returns 0.
                mListNodeUserSearch = System.Linq.Enumerable.ToList(from n in mListNodeUser where System.Linq.Enumerable.Count(listGatewayUser, s => n.userID.Contains(s.userID)) != 0 || n.phone.IndexOf(edtUserSearch.Text) > -1 || n.nick.IndexOf(edtUserSearch.Text) > -1 || n.userID.IndexOf(edtUserSearch.Text) > -1 || n.memo.IndexOf(edtUserSearch.Text) > -1 select n);

                // No matches shows an info alert and returns, leaving the ID field unchanged.
                if (mListNodeUserSearch.Count <= 0)
                {
                    await FuncLog.AlertAsync(this, "정보", "데이터가 존재하지 않습니다.");
                    return;
                }

                mAlert = new AlertDialog.Builder(this);
                mAlert.SetTitle("아이디를 선택하세요.");

                foreach (NodeUser item in mListNodeUserSearch)
                {
                    list.Add(item.ToString());
                }

                // Finds the current ID within the search results so it can be preselected.
                int index = mListNodeUserSearch.FindIndex(n => n.userID == edtLoginID.Text);

                ArrayAdapter<string> arrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItemSingleChoice, list);
                if (mListNodeUserSearch.Count > 0)
                {
                    if (index >= 0)
                    {
                        // The ID field is overwritten as soon as the dialog is built, so it
                        // changes even if the user closes the dialog without tapping.
                        edtLoginID.Text = mListNodeUserSearch[index].userID;
                        mAlert.SetSingleChoiceItems(arrayAdapter, index, this);
                    }
                    else
                    {
                        edtLoginID.Text = mListNodeUserSearch[0].userID;
                        mAlert.SetSingleChoiceItems(arrayAdapter, 0, this);
                    }

                }
                else
                {
                    edtLoginID.Text = "";
                }

                mAlert.SetPositiveButton("확인", (senderAlert, args) =>
                {

                });

                mAlert.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Recolours the spinner's displayed item view (child 0) black each time a selection is
        /// made.
        /// </summary>
        private void CboLoginID_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                ((TextView)((ViewGroup)sender).GetChildAt(0)).SetTextColor(Color.Black);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Shows progress and refreshes manager info, which decides whether the search row is
        /// visible. It then loads the phone's users and fits the ID field's layout weight to
        /// whether the list button is shown.
        /// </summary>
        private async void getUserIDList()
        {
            try
            {
                mProgress.Show();

                await DMLInfo.ManagerInfo();
                if (BeanFactory.User.Setup == true)
                {
                    layUserSearch.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Invisible rather than Gone keeps the search row's space in the layout.
                    layUserSearch.Visibility = ViewStates.Invisible;
                }

                var task_list_user = DMLUser.GetListUserFromPhoneAsync();
                mListNodeUser = await task_list_user;
                // With no stored users, the list button is removed and the ID field takes weight
                // 70. Otherwise the field shrinks to weight 60 and the button is shown.
                if (mListNodeUser.Count <= 0)
                {
                    btnLoginList.Visibility = ViewStates.Gone;

                    LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 70f);
                    edtLoginID.LayoutParameters = layoutParams;

                    edtLoginID.Text = "";
                }
                else
                {
                    LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 60f);
                    edtLoginID.LayoutParameters = layoutParams;

                    btnLoginList.Visibility = ViewStates.Visible;

                    var latestUserID = FuncSystem.getPreferencesString(this, Const.eSaveKey.LATEST_USER_ID.ToString());
                    // Prefers the last successfully logged-in ID. An index of -1 (not found) and
                    // an index of 0 both fall to the else branch, which also picks the first user.
                    int index = mListNodeUser.FindIndex(n => n.userID == latestUserID);
                    if (index > 0)
                    {
                        edtLoginID.Text = mListNodeUser[index].userID;
                    }
                    else
                    {
                        edtLoginID.Text = mListNodeUser[0].userID;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            // Runs outside the try block, so the progress dialog is closed after errors as well.
            if (mProgress != null && mProgress.IsShowing)
            { mProgress.Dismiss(); }
        }

        protected override async void OnResume()
        {
            try
            {
                // Posts the list reload to the main looper 100 ms later, so the UI updates in
                // getUserIDList run on the UI thread. Because this is in OnResume, the list is
                // reloaded every time the screen comes back into view, for example after Signup or
                // ResetPassword.
                Android.OS.Handler mHandler = new Android.OS.Handler(Android.OS.Looper.MainLooper);
                Action action = new Action(() =>
                {
                    getUserIDList();
                });
                mHandler.PostDelayed(action, 100);

                FuncLog.LogWrite("MainList OnResume", this);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            base.OnResume();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        /// <summary>
        /// 뒤로가기 2초간 연속 2회 클릭시 종료
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                // Exits when this press is within 2000 ms of the previous one. For example, a
                // press at 10,000 stores 10,000; a press at 11,500 gives 12,000 > 11,500, so the
                // app exits.
                if (this.mBackPressed + 2000 > FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now))
                {
                    MoveTaskToBack(true);

                    // Moves the task to the background and then kills the process, ending the
                    // whole app rather than just this activity.
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                    Finish();
                }
                else
                {
                    FuncLog.ToastShort(this, "뒤로가기를 한번 더 누르시면 종료됩니다.");
                }

                // Updated on every press, so the 2-second window always counts from the latest
                // press.
                this.mBackPressed = FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
                // If anything above throws, the default back behaviour runs instead.
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Gives a short 30 ms vibration and opens the password reset screen with request code 0.
        /// </summary>
        private void TxtFindPassword_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                var intent = new Intent(this, typeof(ResetPassword));
                StartActivityForResult(intent, 0);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Gives a short 30 ms vibration and opens the sign-up screen with request code 0.
        /// </summary>
        private void TxtSignUp_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                var intent = new Intent(this, typeof(Signup));
                StartActivityForResult(intent, 0);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        /// <summary>
        /// Runs the login sequence: ID check, connectivity probe, password hashing, server login,
        /// auth lookup, preference saving, then store and group loading. Each failure step
        /// dismisses progress, reports the problem and returns without leaving the screen.
        /// </summary>
        private async void BtnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                EditText edtPassword = FindViewById<EditText>(Resource.Id.edtLoginPassword);
                // Looks up the same view held in the chkLoginKeep field.
                CheckBox chkKeepLogin = FindViewById<CheckBox>(Resource.Id.chkLoginKeep);

                // An empty ID returns silently, with no message.
                if (edtLoginID.Text == string.Empty)
                {
                    return;
                }

                // The connectivity probe is tried at most twice before the user is alerted.
                var task_is_conn = FuncNetwork.isGetDateTimeAsync();
                bool isConn = await task_is_conn;

                if (isConn == false)
                {
                    var task_is_conn1 = FuncNetwork.isGetDateTimeAsync();
                    isConn = await task_is_conn1;

                    if (isConn == false)
                    {
                        await FuncLog.AlertAsync(this, "에러", "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                        return;
                    }

                }

                string userID = string.Empty;
                userID = edtLoginID.Text;
                // The password is trimmed and SHA-256 hashed. The hash is what goes to the server
                // and what is saved when keep-login is checked.
                string password = FuncCryptography.SHA256Hash(edtPassword.Text.Trim());

                if (userID == string.Empty)
                {
                    FuncLog.ToastLong(this, "존재하지 않는 아이디입니다.");
                    return;
                }

                mProgress.SetMessage("로그인 처리 중입니다.\r\n잠시만 기다려 주세요.");
                mProgress.Show();

                var task_login = DMLUser.GetUserLoginAsync(userID, password, chkKeepLogin.Checked);
                bool loged = await task_login;

                if (loged == false)
                {
                    if (mProgress != null && mProgress.IsShowing) mProgress.Dismiss();
                    FuncLog.ToastLong(this, "아이디 또는 비밀번호를 다시 확인하세요.");
                    return;
                }

                // Runs the auth lookup on the thread pool via Task.Run so the call does not block
                // the UI thread.
                var task_user_auth = Task.Run(() => DMLUser.GetListAuthStoreFromUserIDPhone(userID));
                BeanFactory.User.UserAuth = await task_user_auth;

                BeanFactory.User.AutoLogin = chkKeepLogin.Checked;

                BeanFactory.User.UserID = userID;          // 아이디

                // ID 값 저장 여부에 따른 환경설정값 초기화
                if (chkKeepLogin.Checked == true)
                {
                    // Saves the ID and the hashed password only when keep-login is checked;
                    // otherwise both entries are cleared to empty strings.
                    FuncSystem.setPreferences(this, Const.eSaveKey.USER_ID.ToString(), BeanFactory.User.UserID);
                    FuncSystem.setPreferences(this, Const.eSaveKey.USER_PASSWORD.ToString(), password);
                }
                else
                {
                    FuncSystem.setPreferences(this, Const.eSaveKey.USER_ID.ToString(), "");
                    FuncSystem.setPreferences(this, Const.eSaveKey.USER_PASSWORD.ToString(), "");
                }

                // Always saved, whatever the keep-login box says; getUserIDList uses it to
                // preselect this ID next time.
                FuncSystem.setPreferences(this, Const.eSaveKey.LATEST_USER_ID.ToString(), BeanFactory.User.UserID);

                // 로그인 페이지 이동전에 매장 정보 가져오기
                var task_store_list = DMLStore.GetListAsync("", "");
                List<NodeStore> listStore = await task_store_list;

                BeanFactory.Current.listStore = listStore;
                
                // A null store list aborts the login. An empty list continues and leaves the
                // current nodeStore unchanged.
                if (BeanFactory.Current.listStore == null)
                {
                    if (mProgress != null && mProgress.IsShowing) mProgress.Dismiss();

                    await FuncLog.AlertAsync(this, "에러", "매장 리스트가 존재하지 않습니다.");
                    return;
                }
                if (BeanFactory.Current.listStore.Count > 0)
                {
                    BeanFactory.Current.nodeStore = BeanFactory.Current.listStore[0];
                }

                // 로그인 페이지 이동전에 그룹 정보 가져오기
                var task_group_list = DMLGroup.GetListAsync(BeanFactory.User.UserID, "");
                // The group list is fetched for the logged-in user. A null result aborts with
                // alert suffix 1.
                List<NodeGroup> listGroup = await task_group_list;

                BeanFactory.Current.listGroup = listGroup;

                if (BeanFactory.Current.listGroup == null)
                {
                    if (mProgress != null && mProgress.IsShowing) mProgress.Dismiss();

                    FuncLog.Alert(this, "그룹 리스트가 존재 하지 않습니다.1");
                    return;
                }
                if (BeanFactory.Current.listGroup.Count > 0)
                {
                    BeanFactory.Current.nodeGroup = BeanFactory.Current.listGroup[0];
                }
                else
                {
                    // When the user has no groups, a default group is added and the list is
                    // fetched again. If it is still null or empty, the login aborts with alert
                    // suffix 2 or 3.
                    DMLGroup.Add("1", "기본");

                    var task_group_list1 = DMLGroup.GetListAsync(BeanFactory.User.UserID, "");
                    List<NodeGroup> listGroup1 = await task_group_list1;

                    BeanFactory.Current.listGroup = listGroup1;

                    if (BeanFactory.Current.listGroup == null)
                    {
                        if (mProgress != null && mProgress.IsShowing) mProgress.Dismiss();

                        FuncLog.Alert(this, "그룹 리스트가 존재 하지 않습니다.2");
                        return;
                    }
                    if (BeanFactory.Current.listGroup.Count > 0)
                    {
                        BeanFactory.Current.nodeGroup = BeanFactory.Current.listGroup[0];
                    }
                    else
                    {
                        if (mProgress != null && mProgress.IsShowing) mProgress.Dismiss();

                        FuncLog.Alert(this, "그룹 리스트가 존재 하지 않습니다.3");
                        return;
                    }
                }

                // Opens the main screen, then Finish removes the login screen from the back stack.
                Intent intent = new Intent(this, typeof(MainActivity));
                StartActivityForResult(intent, 0);

                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }

            // Reached after success, after early exits that skip their own dismiss, and after
            // exceptions, so the progress dialog does not stay open.
            if (mProgress != null && mProgress.IsShowing) mProgress.Dismiss();
        }

        /// <summary>
        /// Shared tap handler for both picker dialogs. `which` is the tapped position in whichever
        /// list built the dialog, so edtLoginID.Tag must match the dialog that is open.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            if (((string)edtLoginID.Tag) == "")
            {
                edtLoginID.Text = mListNodeUser[which].userID;
            }
            else
            {
                edtLoginID.Text = mListNodeUserSearch[which].userID;
            }
        }
    }
}
