/*
 * Creates an account from an ID, a password entered twice, a name, a referrer code and an agency
 * chosen from a spinner. OnCreate sets up the header and the progress dialog, then calls Init.
 * Init is async void: it wires the sign-up button, awaits a server time check, and fills the
 * agency spinner from the AGENCY_CODE list only if that check succeeds. BtnSignUp_Click checks the
 * fields in order and stops at the first failure. It then sends the values together with the
 * address FuncGPS gives for the current position. On success, a dialog closes the activity once it
 * is confirmed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Locations;

using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.SubActivity.User
{
    [Activity(Label = "계정 만들기", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Signup : Activity
    {
        #region m_ClassVariable
        private ProgressDialog mProgress;

        private ImageView mBtnMenuLeft;                       // 왼쪽 메뉴

        /// <summary>
        /// Filled in Init with NodeCode items; the selected item's codeValue is sent as the agency.
        /// </summary>
        private Spinner mCboAgencyCode;
        private Button mBtnSignUp;
        #endregion

        #region 생성자, 소멸자

        #endregion

        #region 이벤트

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            string vTitle = string.Empty;

            try
            {
                SetContentView(Resource.Layout.SubActivity_User_Signup);

                var txtTitle = FindViewById<TextView>(Resource.Id.actionBarTitle);
                txtTitle.Text = "회원가입";

                mBtnMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
                mBtnMenuLeft.SetBackgroundResource(Resource.Drawable.ic_menu_prev);
                mBtnMenuLeft.Click += btnMenuLeft_Click;

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                Init();
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// OnCreate's try covers only the part of this method that runs before the first await.
        /// Exceptions after that are caught by this method's own catch.
        /// </summary>
        private async void Init()
        {
            try
            {
                this.mCboAgencyCode = FindViewById<Spinner>(Resource.Id.cboAgencyCode);

                mBtnSignUp = FindViewById<Button>(Resource.Id.buttonSignup);
                // The button is wired before the server check, so it is active even when the check
                // fails and the spinner stays unfilled.
                mBtnSignUp.Click += BtnSignUp_Click;

                var IsDateTime = await FuncNetwork.isGetDateTimeAsync();
                // When the time check fails, the user is asked to retry later, and the agency list
                // is not loaded.
                if (!IsDateTime)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                List<NodeCode> li = FuncDictionary.InfoCodeList(Const.eCodeType.AGENCY_CODE, false);
                FuncControl.SpinnerCode(li, ref this.mCboAgencyCode, this, true, "", "", Const.eAlignH.Left);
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

        private void BtnSignUp_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                EditText edtEmail = FindViewById<EditText>(Resource.Id.email);
                EditText edtPass1 = FindViewById<EditText>(Resource.Id.password1);
                EditText edtPass2 = FindViewById<EditText>(Resource.Id.password2);
                EditText edtName = FindViewById<EditText>(Resource.Id.name);
                // The referrer code is sent as typed, with no check.
                EditText edtReferrerCode = FindViewById<EditText>(Resource.Id.etReferrerCode);

                // SelectedItem is cast straight to NodeCode, because the spinner is filled from a
                // NodeCode list.
                NodeCode agency = (NodeCode)mCboAgencyCode.SelectedItem;

                // The "email" field holds the account ID. It is checked untrimmed, in this order:
                // not empty, letters and digits per FuncString, then at least four characters;
                // e.g. "ab1" passes the first two checks and fails on length.
                if (edtEmail.Text == string.Empty)
                {
                    FuncLog.Alert(this, "아이디를 입력하세요.");
                    edtEmail.RequestFocus();
                    return;
                }

                if (FuncString.isAlphabetNumeric(edtEmail.Text) == false)
                {
                    FuncLog.Alert(this, "아이디는 영어와 숫자의 조합만 가능합니다.");
                    edtEmail.RequestFocus();
                    return;
                }

                if (edtEmail.Text.Length < 4)
                {
                    FuncLog.Alert(this, "아이디를 최소 4자리 이상으로 입력하세요.");
                    edtEmail.RequestFocus();
                    return;
                }

                if (edtEmail.Text.Length < 4)
                {
                    FuncLog.Alert(this, "아이디를 최소 4자리 이상으로 입력하세요.");
                    edtEmail.RequestFocus();
                    return;
                }

                if (edtName.Text == string.Empty)
                {
                    FuncLog.Alert(this, "이름을 입력하세요.");
                    edtName.RequestFocus();
                    return;
                }

                // Passwords are only checked for equality, with no length rule, so two empty
                // fields pass.
                if (edtPass1.Text != edtPass2.Text)
                {
                    FuncLog.Alert(this, "비밀번호와 비밀번호 확인이 일치하지 않습니다.");
                    edtPass2.RequestFocus();
                    return;
                }

                // The current location is turned into an address text at the moment of submitting
                // and sent with the sign-up request.
                string MyPosition = FuncGPS.CurrentLocationAddress(this);

                Const.Result r = REST.DMLUser.SignUp(edtEmail.Text, edtPass1.Text, edtName.Text, edtReferrerCode.Text, agency.codeValue, MyPosition);

                if (r.result == true)
                {
                    var msg = new AlertDialog.Builder(this);
                    msg.SetMessage("계정 만들기가 완료되었습니다.");
                    // The activity closes only after the user confirms; on failure the server
                    // message is shown and the form stays filled in.
                    msg.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        Finish();
                    });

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

        private void BtnPrev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            Finish();
        }
        #endregion
    }
}
