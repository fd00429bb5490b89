/*
 * Lets a user reset a password in two steps: first request an authorization code, then submit the
 * new password together with that code. BtnRequestAuth_Click checks the ID and password fields and
 * asks the server through REST.DMLUser.GetAuthCode. It stores the returned message in mAuthcode
 * and posts it as a local notification. BtnResetPassword_Click repeats the field checks on trimmed
 * text and requires the typed code to equal mAuthcode. It then calls ResetUserPassword and closes
 * the activity once the user confirms success. Both handlers log and swallow any exception.
 */
using System;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Locations;
using Android.Graphics;

using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.SubActivity.User
{
    /// <summary>
    /// Portrait-only activity; the Korean label matches the title set in the action bar below.
    /// </summary>
    [Activity(Label = "비밀번호 재설정", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ResetPassword : Activity
    {
        #region m_ClassVariable
        /// <summary>
        /// Built as non-cancelable in OnCreate, so once shown, the back key cannot dismiss it.
        /// </summary>
        private ProgressDialog mProgress;

        private ImageView mBtnMenuLeft;                       // 왼쪽 메뉴

        /// <summary>
        /// Code from the last successful GetAuthCode call; the reset handler compares the typed
        /// code against it, and each new request overwrites it. While it is still empty, no reset
        /// can pass: an empty typed code is rejected first, and any non-empty one differs from it.
        /// </summary>
        private string mAuthcode = string.Empty;
        #endregion

        #region 생성자, 소멸자

        #endregion

        #region 이벤트

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.SubActivity_User_ResetPassword);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                var txtTitle = FindViewById<TextView>(Resource.Id.actionBarTitle);
                txtTitle.Text = "비밀번호 재설정";

                // The left action-bar button acts as "back": it swaps in the previous-arrow
                // drawable and closes the activity on tap.
                mBtnMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
                mBtnMenuLeft.SetBackgroundResource(Resource.Drawable.ic_menu_prev);
                mBtnMenuLeft.Click += btnMenuLeft_Click;

                Button buttonRequestAuth = FindViewById<Button>(Resource.Id.requestAuth);
                Button buttonResetPassword = FindViewById<Button>(Resource.Id.reset_password);

                // The two buttons map to the two steps: request a code, then reset using it.
                buttonRequestAuth.Click += BtnRequestAuth_Click;
                buttonResetPassword.Click += BtnResetPassword_Click;
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }
        #endregion

        #region 이벤트 핸들러

        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);

            // VibrationEffect exists only from API 26; older devices take the plain millisecond
            // overload. Both paths vibrate for 30 ms, and -1 asks for the default amplitude.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                vibrator.Vibrate(VibrationEffect.CreateOneShot(30, -1));
            }
            else
            {
                vibrator.Vibrate(30);
            }

            Finish();
        }

        private void BtnResetPassword_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            EditText inputDriverID = FindViewById<EditText>(Resource.Id.userId);
            EditText inputPassword = FindViewById<EditText>(Resource.Id.password);
            EditText inputRePassword = FindViewById<EditText>(Resource.Id.repassword);
            EditText inputAuthcode = FindViewById<EditText>(Resource.Id.etAuthCode);

            try
            {
                // Writes the trimmed text back into the field, so the value sent later is the
                // trimmed one, e.g. " kim01 " becomes "kim01".
                inputDriverID.Text = inputDriverID.Text.Trim();
                if (inputDriverID.Text == string.Empty)
                {
                    FuncLog.Alert(this, "아이디를 입력하세요.");
                    inputDriverID.RequestFocus();
                    return;
                }

                // The four-character minimum applies after trimming, so "ab  c" becomes "ab  c"
                // (inner spaces kept) and passes, while "  abc " becomes "abc" and fails.
                inputPassword.Text = inputPassword.Text.Trim();
                if (inputPassword.Text.Length < 4)
                {
                    FuncLog.Alert(this, "비밀번호는 4자리 이상이어야 합니다.");
                    inputRePassword.RequestFocus();
                    return;
                }

                inputRePassword.Text = inputRePassword.Text.Trim();
                // Compared after both fields are trimmed, so extra spaces at either end do not
                // cause a mismatch.
                if (inputPassword.Text != inputRePassword.Text)
                {
                    FuncLog.Alert(this, "새 비밀번호와 비밀번호 확인이 일치하지 않습니다.");
                    inputRePassword.RequestFocus();
                    return;
                }

                inputAuthcode.Text = inputAuthcode.Text.Trim();
                if (inputAuthcode.Text == string.Empty)
                {
                    FuncLog.Alert(this, "인증코드를 입력하세요.");
                    inputAuthcode.RequestFocus();
                    return;
                }

                // Exact, case-sensitive string comparison with the code kept from the last
                // request.
                if (inputAuthcode.Text != mAuthcode)
                {
                    FuncLog.Alert(this, "인증코드가 올바르지 않습니다.");
                    inputAuthcode.RequestFocus();
                    return;
                }


                // The call returns its Result directly, so the click handler waits for the server
                // before going on.
                Const.Result r = REST.DMLUser.ResetUserPassword(inputDriverID.Text, inputPassword.Text, inputAuthcode.Text);
                if (r.result == true)
                {
                    var msg = new AlertDialog.Builder(this);
                    msg.SetMessage("비밀번호가 재 설정 되었습니다.");
                    // The activity closes only when the user taps confirm; on failure the server's
                    // message is shown and the form stays open for another try.
                    msg.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        Finish();
                    });

                    // Show builds and displays its own dialog, so the result of Create here is not
                    // the one the user sees.
                    msg.Create();
                    msg.Show();
                }
                else
                {
                    FuncLog.Alert(this, r.message);
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnRequestAuth_Click(object sender, EventArgs e)
        {
            string channelID = "channel";
            string channelName = "Channel Name";

            try
            {
                FuncSystem.Vibrator(this, 30);

                NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);

                EditText inputDriverID = FindViewById<EditText>(Resource.Id.userId);
                EditText inputPassword = FindViewById<EditText>(Resource.Id.password);
                EditText inputRePassword = FindViewById<EditText>(Resource.Id.repassword);

                // Unlike the reset handler, these checks run on untrimmed text, so an ID of spaces
                // passes here and is only caught at reset time.
                if (inputDriverID.Text == string.Empty)
                {
                    FuncLog.Alert(this, "아이디를 입력하세요.");
                    inputDriverID.RequestFocus();
                    return;
                }

                if (inputPassword.Text.Length < 4)
                {
                    FuncLog.Alert(this, "비밀번호는 4자리 이상이어야 합니다.");
                    inputRePassword.RequestFocus();
                    return;
                }

                if (inputPassword.Text != inputRePassword.Text)
                {
                    FuncLog.Alert(this, "새 비밀번호와 비밀번호 확인이 일치하지 않습니다.");
                    inputRePassword.RequestFocus();
                    return;
                }

                // On success, r.message carries the code itself, which is what gets stored and
                // displayed.
                Const.Result r = REST.DMLUser.GetAuthCode(inputDriverID.Text);
                if (r.result == true)
                {
                    mAuthcode = r.message;

                    NotificationChannel notificationChannel = new NotificationChannel(channelID, channelName, NotificationImportance.High);
                    // In an Android vibration pattern the first value is a delay and the second a
                    // duration: wait 1 s, then vibrate for 2 s.
                    notificationChannel.SetVibrationPattern(new long[] { 1000, 2000 });

                    // CreateNotificationChannel does not change the settings of a channel that
                    // already exists. Deleting it first makes the importance and vibration pattern
                    // set above take effect on every request.
                    notificationManager.DeleteNotificationChannel(channelID);
                    notificationManager.CreateNotificationChannel(notificationChannel);
                    AndroidX.Core.App.NotificationCompat.Builder notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(this, channelID);

                    notificationBuilder.SetAutoCancel(true);

                    // Passing the builder attaches the style to it, so the expanded notification
                    // shows the same code text as the collapsed one.
                    AndroidX.Core.App.NotificationCompat.BigTextStyle big = new AndroidX.Core.App.NotificationCompat.BigTextStyle(notificationBuilder);
                    big.SetBigContentTitle("인증코드");
                    big.BigText(string.Format("CODE : {0}", mAuthcode));

                    notificationBuilder.SetContentTitle("인증코드");
                    notificationBuilder.SetContentText(string.Format("CODE : {0}", mAuthcode));
                    notificationBuilder.SetGroup("RemoteShop2");
                    notificationBuilder.SetGroupSummary(true);
                    notificationBuilder.SetSmallIcon(Resource.Drawable.ic_noti);
                    notificationBuilder.SetTicker("RemoteShop2 Ticker");
                    notificationBuilder.SetVisibility(AndroidX.Core.App.NotificationCompat.VisibilityPublic);

                    // The fixed id 100 makes each new request replace the previous code
                    // notification instead of adding another.
                    notificationManager.Notify(100, notificationBuilder.Build());

                    FuncLog.Alert(this, "전송된 인증코드를 입력하세요.");
                }
                else
                {
                    FuncLog.Alert(this, r.message);
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnPrev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            Finish();
        }
        #endregion
    }
}
