/*
 * Shows the signed-in user's account details and three feature switches, and saves the switches
 * after the user re-enters the last four digits of a phone number. Init binds the views and fills
 * the static texts from BeanFactory. OnResume runs after OnCreate and again whenever a child
 * activity returns. It reloads the nickname, email and switch states from
 * BeanFactory.User.UserAuth, so values changed there show up on return. The right menu button
 * opens a confirmation dialog. On success it sends the switches through DMLUser.Setting, copies
 * them into the same shared UserAuth object and returns Result.Ok. The three edit buttons get
 * click handlers only when UserAuth.Manager is true.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;

using PelteLin.Common;
using PelteLin.REST;

namespace PelteLin.SubActivity.User
{
    [Activity(Label = "Setting", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Setting : Activity
    {
        #region MemberVariable

        private ProgressDialog mProgress;
        private Vibrator mVibrator;
        private ImageView mBtnMenuLeft;                             // 왼쪽 메뉴
        private ImageView mBtnMenuRight;                            // 오른쪽 메뉴

        /// <summary>
        /// Switch states are loaded from UserAuth in OnResume and read back when saving; Init does
        /// not set them.
        /// </summary>
        private Switch swAutoAlarmUse;
        private Switch swSirenUse;
        private TextView txtUserID;
        private TextView txtNick;
        private Button btnChangeNickName;
        private TextView txtEmail;
        private Button btnChangeEmail;
        private TextView txtPassword;
        private Button btnChangePassword;
        private TextView txtSettingCCTVView;
        private TextView txtSettingCCTVViewDesc;
        private Switch swCCTVView;
        private TextView txtVersion;
        private TextView txtPrivacyPolicy;
        private LinearLayout layAutoExtendUsePeriod;

        private string mStoreID = string.Empty;
        private string mStoreName = string.Empty;
        private string mMacAddress = string.Empty;
        private string mControllerName = string.Empty;
        #endregion

        #region 생성자, 소멸자

        #endregion

        #region 이벤트
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.SubActivity_User_Setting);

                Init();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e, this);
            }
        }

        private void Init()
        {
            mProgress = new ProgressDialog(this);
            mProgress.SetMessage("잠시만 기다려 주세요.");
            // Cached here; the button handlers below call FuncSystem.Vibrator or fetch their own
            // vibrator.
            mVibrator = (Vibrator)GetSystemService(Context.VibratorService);

            mBtnMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
            mBtnMenuLeft.SetBackgroundResource(Resource.Drawable.ic_menu_prev);
            mBtnMenuLeft.Click += btnMenuLeft_Click;

            mBtnMenuRight = FindViewById<ImageView>(Resource.Id.btnMenuRight);
            // The right button uses the save icon and starts the save flow.
            mBtnMenuRight.SetBackgroundResource(Resource.Drawable.ic_menu_save);
            mBtnMenuRight.Click += MBtnMenuRight_Click;

            this.btnChangePassword = FindViewById<Button>(Resource.Id.BtnChangePassword);
            this.btnChangeNickName = FindViewById<Button>(Resource.Id.BtnChangeNickName);
            this.btnChangeEmail = FindViewById<Button>(Resource.Id.BtnChangeEmail);

            // When the Manager flag is not true, this class attaches no click handler to these
            // buttons, so tapping them does nothing.
            if (BeanFactory.User.UserAuth.Manager == true)
            {
                this.btnChangeNickName.Click += BtnChangeNickName_Click;
                this.btnChangeEmail.Click += BtnChangeEmail_Click;
                this.btnChangePassword.Click += btnChangePassword_Click;
            }

            this.txtUserID = FindViewById<TextView>(Resource.Id.UserID);
            // Formatting with "{0}" turns a null value into an empty string instead of throwing
            // when assigning Text.
            this.txtUserID.Text = string.Format("{0}", BeanFactory.User.UserID);

            this.txtNick = FindViewById<TextView>(Resource.Id.nickname);
            this.txtNick.Text = string.Format("{0}", BeanFactory.User.UserAuth.NickName);

            this.btnChangeNickName = FindViewById<Button>(Resource.Id.BtnChangeNickName);

            this.txtEmail = FindViewById<TextView>(Resource.Id.email);
            this.txtEmail.Text = string.Format("{0}", BeanFactory.User.UserAuth.Email);

            this.btnChangeEmail = FindViewById<Button>(Resource.Id.BtnChangeEmail);

            this.txtPassword = FindViewById<TextView>(Resource.Id.txtUpdatePassword);
            this.btnChangePassword = FindViewById<Button>(Resource.Id.BtnChangePassword);

            this.txtSettingCCTVView = FindViewById<TextView>(Resource.Id.txtSettingCCTVView);
            this.txtSettingCCTVViewDesc = FindViewById<TextView>(Resource.Id.txtSettingCCTVViewDesc);
            // The CCTV-view switch gets its checked state in OnResume together with the other two
            // switches.
            this.swCCTVView = FindViewById<Switch>(Resource.Id.swCCTVView);

            this.txtVersion = FindViewById<TextView>(Resource.Id.appVersion);
            this.txtVersion.Text = string.Format("{0}", BeanFactory.AppInfo.VersionName);

            this.txtPrivacyPolicy = FindViewById<TextView>(Resource.Id.txtPrivacyPolicy);
            this.txtPrivacyPolicy.Click += TxtPrivacyPolicy_Click;

            swAutoAlarmUse = FindViewById<Switch>(Resource.Id.swAutoAlarmUse);
            swSirenUse = FindViewById<Switch>(Resource.Id.swSirenUse);

            var txtTitle = FindViewById<TextView>(Resource.Id.actionBarTitle);
            txtTitle.Text = "환경 설정";
        }

        private void TxtPrivacyPolicy_Click(object sender, EventArgs e)
        {
            try
            {
                // The page address is passed to DisplayWebview as the "url" extra. Request code 0
                // is shared with the other child activities, and OnActivityResult does not tell
                // them apart.
                Intent intent = new Intent(this, typeof(DisplayWebview));
                intent.PutExtra("url", "https://www.shopservice.example/PrivacyProtection/");
                StartActivityForResult(intent, 0);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        private void BtnChangeEmail_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            Intent intent = null;
            intent = new Intent(this, typeof(UpdateEmail));
            // Opened with a result request, so returning triggers OnActivityResult and then
            // OnResume, which reloads the email from UserAuth.
            StartActivityForResult(intent, 0);
        }

        private void BtnChangeNickName_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            Intent intent = null;
            intent = new Intent(this, typeof(UpdateNickName));
            StartActivityForResult(intent, 0);
        }

        private void btnChangePassword_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            Intent intent = null;
            intent = new Intent(this, typeof(UpdatePassword));
            StartActivityForResult(intent, 0);
        }

        private void MBtnMenuRight_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            EditText edtPassword = new EditText(this);
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

            string password = string.Empty;

            // Numeric keypad with masked digits, matching the four-digit phone-number check below.
            edtPassword.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword;
            edtPassword.Gravity = GravityFlags.Center;
            edtPassword.Hint = "전화번호 마지막 4자리";

            alert.SetView(edtPassword);

            FuncSystem.Vibrator(this, 30);

            alert.SetTitle(string.Format("환경설정"));
            alert.SetMessage("환경설정을 저장 하시겠습니까? \r\n");
            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
            alert.SetView(edtPassword);
            // Forces the keyboard up while the dialog is being prepared; it is shown again
            // explicitly after the dialog opens.
            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

            alert.SetPositiveButton("확인", (senderAlert, args) =>
            {
                // Read when the button is tapped, not when the dialog was built, so it holds
                // whatever the user typed.
                password = edtPassword.Text;

                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

                // Any button closes an AlertDialog, so after a wrong number the user sees the
                // alert and must tap save again to retry.
                if (FuncAuth.CheckPhoneLastNumber(password) == true)
                {
                    // Switch values are sent in this order: CCTV view, auto alarm, siren.
                    Const.Result r = DMLUser.Setting(
                    this.swCCTVView.Checked,
                    this.swAutoAlarmUse.Checked,
                    this.swSirenUse.Checked);

                    if (r.result == true)
                    {
                        FuncLog.ToastShort(this, "환경 설정이 정상적으로 업데이트 되었습니다.");
                        // The shared UserAuth copy changes only after the server reports success,
                        // so it matches what was saved; OnResume and other screens read these
                        // fields.
                        BeanFactory.User.UserAuth.settingCCTVView = this.swCCTVView.Checked;
                        BeanFactory.User.UserAuth.IsAutoAlarm = this.swAutoAlarmUse.Checked;
                        BeanFactory.User.UserAuth.IsSiren = this.swSirenUse.Checked;

                        // Lets an activity that started this one with a result request know the
                        // settings changed.
                        SetResult(Result.Ok);
                        Finish();
                    }
                    else
                    {
                        FuncLog.ToastShort(this, "환경 설정이 정상적으로 업데이트 되지 않았습니다.");
                    }
                }
                else
                {
                    FuncLog.Alert(this, "입력번호가 틀립니다.");
                    return;
                }
            });

            alert.SetNegativeButton("취소", (senderAlert, args) =>
            {
                // Toggling the keyboard hides it again when the user cancels without saving.
                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                return;
            });

            alert.Show();

            // Focus is requested after Show so the field is attached to the dialog window before
            // the keyboard is asked for.
            edtPassword.FocusableInTouchMode = true;
            edtPassword.RequestFocus();

            imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // mProgress is null if OnCreate failed before Init ran; dismissing a showing dialog
            // when the activity stops keeps it from staying attached to a window that is going
            // away.
            if (mProgress != null)
            {
                if (mProgress.IsShowing)
                {
                    mProgress.Dismiss();
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // txtNick is null if Init never reached its lookup, and then the refresh is
                // skipped. If Init failed later, after txtNick was set, a null switch makes this
                // block throw, and the catch logs it.
                if (this.txtNick != null)
                {
                    this.txtNick.Text = string.Format("{0}", BeanFactory.User.UserAuth.NickName);
                    this.txtEmail.Text = string.Format("{0}", BeanFactory.User.UserAuth.Email);

                    this.swCCTVView.Checked = BeanFactory.User.UserAuth.settingCCTVView;
                    this.swAutoAlarmUse.Checked = BeanFactory.User.UserAuth.IsAutoAlarm;
                    this.swSirenUse.Checked = BeanFactory.User.UserAuth.IsSiren;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        /// <summary>
        /// Runs after any child activity returns, whatever the request or result code; OnResume
        /// also follows and reloads the displayed values.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            RefreshList();
        }

        private async void RefreshList()
        {

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }
        #endregion

        #region 이벤트 핸들러

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Any exception from the base handler is logged, and the item is reported as not
                // handled by returning false.
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e, this);
            }

            return false;
        }

        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);

            // Same API-26 split as the other screens: a one-shot effect on newer devices, a plain
            // 30 ms vibration before that.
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
        #endregion
    }
}
