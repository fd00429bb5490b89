/*
 * An Android screen that adds, edits, deletes, or changes the role of one user, with the action
 * picked by a "mode" string in the launching Intent. OnCreate builds the progress dialog and
 * layout, then posts Init to run 200 ms later on the main looper. Init parses the mode, reads the
 * prefilled phone and nickname, checks server connectivity, wires the views and locks fields for
 * the mode. BtnApply_Click runs the matching DMLUser call on a background task, awaits it, and
 * closes the screen on success. The eMode field set in Init drives both Init's switch and
 * BtnApply_Click's branches.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using PelteLin.Common;
using PelteLin.REST;
using System;
using System.Threading.Tasks;
using static PelteLin.Const;

namespace PelteLin.SubActivity.User
{
    [Activity(Label = "UserAdd", ScreenOrientation = ScreenOrientation.Portrait)]
    public class UserAdd : Activity
    {
        /// <summary>
        /// Created in OnCreate before Init is posted. BtnApply_Click shows it before any server
        /// call and dismisses it before returning normally.
        /// </summary>
        private ProgressDialog mProgress;
        /// <summary>
        /// Filled from Intent extras only when the mode is not ADD. Otherwise both fields stay
        /// empty, so the edit boxes start blank.
        /// </summary>
        private string mPhone = string.Empty;
        private string mNickName = string.Empty;
        private object mNodeItem = new object();
        private Android.Widget.TextView txtTitle;
        private Android.Widget.ImageView menuLeft;
        private Android.Widget.ImageView menuRight;
        private Android.Widget.LinearLayout layNick;
        private Android.Widget.LinearLayout layPhone;
        private Android.Widget.EditText edtNick;
        private Android.Widget.EditText edtPhone;
        private Android.Widget.Button btnCancel;
        private Android.Widget.Button btnApply;
        /// <summary>
        /// The raw mode string from the Intent. eMode below holds its parsed value, and every
        /// branch in this class tests that parsed value.
        /// </summary>
        private string mMode;
        private Const.eMode eMode;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");
                SetContentView(Resource.Layout.user_add);

                // Posting Init with a 200 ms delay lets OnCreate return first. The network check
                // and view setup then run after the activity is created.
                Handler permission_handler = new Handler(Looper.MainLooper);
                permission_handler.PostDelayed(delegate {
                    Init();
                }, 200);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Declared async void, so exceptions can't reach a caller. The outer catch logs anything
        /// thrown after the inner block.
        /// </summary>
        private async void Init()
        {
            try
            {
                // A missing or unparsable mode is only printed here. Init then continues with
                // whatever eMode already holds, and that value picks the switch branch below.
                try
                {
                    mMode = Intent.GetStringExtra("mode");
                    eMode = (eMode)ExternalMethod.ParseEnum<eMode>(mMode);

                    // Every mode except ADD expects "phone" and "nick" extras describing an
                    // existing user.
                    if (eMode != eMode.ADD)
                    {
                        mPhone = Intent.Extras.GetString("phone");
                        mNickName = Intent.Extras.GetString("nick");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                }

                // This runs before any view lookup or handler wiring. If the check fails, Init
                // returns after the alert, leaving Apply, Cancel and the back arrow with no click
                // handlers.
                Task<bool> isConnect = FuncNetwork.isGetDateTimeAsync();
                bool isConnectResult = await isConnect;
                if(!isConnectResult)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                menuLeft = FindViewById<Android.Widget.ImageView>(Resource.Id.idStationMenuLeft);
                menuRight = FindViewById<Android.Widget.ImageView>(Resource.Id.idStationMenuRight);
                btnCancel = FindViewById<Android.Widget.Button>(Resource.Id.idBtnCancel);
                btnApply = FindViewById<Android.Widget.Button>(Resource.Id.idBtnApply);
                txtTitle = FindViewById<Android.Widget.TextView>(Resource.Id.idStationName);

                menuLeft.SetBackgroundResource(Resource.Drawable.arrow_back);
                // menuRight gets an icon but no click handler anywhere in this class.
                menuRight.SetBackgroundResource(Resource.Drawable.menu_buttom);
                menuLeft.Click += BtnMenuLeft_Click;

                layNick = FindViewById<Android.Widget.LinearLayout>(Resource.Id.idLayClearParkingNumber);
                layPhone = FindViewById<Android.Widget.LinearLayout>(Resource.Id.idLaySearchField);
                edtNick = FindViewById<Android.Widget.EditText>(Resource.Id.idUserName);
                edtPhone = FindViewById<Android.Widget.EditText>(Resource.Id.idUserPhone);

                btnCancel.Click += BtnCancel_Click;
                btnApply.Click += BtnApply_Click;

                // Both boxes are prefilled before the mode switch, so UPDATE shows the current
                // nickname for editing.
                edtNick.Text = mNickName;
                edtPhone.Text = mPhone;

                // 모드에 따라서 다르게 처리한다.
                switch (eMode)
                {
                    // UPDATE locks only the phone box. The phone is sent unchanged while the
                    // nickname can be edited.
                    case eMode.UPDATE:
                        txtTitle.Text = "사용자 수정";

                        edtPhone.SetBackgroundResource(Resource.Drawable.edittext_round_disable_empty);
                        edtPhone.Enabled = false;
                        break;
                    case eMode.DELETE:
                    case eMode.SET_DELEGATE:
                    case eMode.UNSET_DELEGATE:
                    case eMode.SET_MANAGER:
                    case eMode.UNSET_MANAGER:

                        // The delete and role modes share one branch. Only the title differs, and
                        // both boxes are made read-only because these actions take no typed input.
                        if (eMode == eMode.DELETE)
                        {
                            txtTitle.Text = "사용자 삭제";
                        }
                        else if (eMode == eMode.SET_DELEGATE)
                        {
                            txtTitle.Text = "관리자 설정";
                        }
                        else if (eMode == eMode.UNSET_DELEGATE)
                        {
                            txtTitle.Text = "관리자 설정 해제";
                        }
                        else if (eMode == eMode.SET_MANAGER)
                        {
                            txtTitle.Text = "운영자 설정";
                        }
                        else if (eMode == eMode.UNSET_MANAGER)
                        {
                            txtTitle.Text = "운영자 설정 해제";
                        }

                        edtNick.Text = mNickName;
                        edtNick.SetBackgroundResource(Resource.Drawable.edittext_round_disable_empty);
                        edtNick.Enabled = false;
                        edtPhone.SetBackgroundResource(Resource.Drawable.edittext_round_disable_empty);
                        edtPhone.Enabled = false;
                        break;
                    case eMode.ADD:
                        txtTitle.Text = "사용자 등록";
                        break;
                    // Any mode value outside the listed cases alerts and closes the screen.
                    default:
                        FuncLog.Alert(this, "잘못된 접근 방식입니다.");
                        Finish();
                        break;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Closes without calling SetResult, unlike the back arrow.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// async void handler whose exceptions are logged by the catch at its end.
        /// </summary>
        private async void BtnApply_Click(object sender, EventArgs e)
        {
            try
            {
                AlertDialog.Builder alert_builder = new AlertDialog.Builder(this);
                Android.Widget.EditText edtPassword = new Android.Widget.EditText(this);
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                // Only empty text is rejected; the phone's format is not checked here.
                if (edtPhone.Text == string.Empty)
                {
                    FuncLog.Alert(this, "전화번호가 틀립니다.");
                    return;
                }

                FuncSystem.Vibrator(this, 30);

                mProgress.Show();
                Const.Result result = new Const.Result();

                // Each server branch strips dashes from the phone before sending, e.g. "12-34-56"
                // becomes "123456". Task.Run keeps the call off the UI thread, and the await
                // resumes here to handle the result.
                if (eMode == eMode.ADD)
                {
                    Task<Const.Result> t = Task.Run(() =>
                    {
                        return DMLUser.InsertUserAuth(edtPhone.Text.Replace("-", ""), edtNick.Text);
                    });

                    Const.Result tResult = await t;
                    result = tResult;
                }
                else if (eMode == eMode.UPDATE)
                {
                    Task<Const.Result> t = Task.Run(() =>
                    {
                        return DMLUser.UpdateUserAuth(edtPhone.Text.Replace("-", ""), edtNick.Text);
                    });

                    Const.Result tResult = await t;
                    result = tResult;
                }
                else if (eMode == eMode.DELETE)
                {
                    alert_builder.SetTitle(string.Format("사용자 삭제"));
                    alert_builder.SetMessage(string.Format("{0} 사용자를 삭제 하시겠습니까?\r\n", edtNick.Text));

                    // FuncWidgets.PasswordPhoneNumber configures the dialog's input box before it
                    // is placed in the dialog.
                    FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                    alert_builder.SetView(edtPassword);

                    // Forces the soft keyboard up for the password box. Both dialog buttons toggle
                    // it back down.
                    imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                    alert_builder.SetPositiveButton("확인", async (senderAlert, args) =>
                    {
                        var password = edtPassword.Text;

                        imm.ToggleSoftInput(ShowFlags.Implicit, 0);

                        // The typed text must pass FuncAuth.CheckPhoneLastNumber before
                        // DeleteUserAuth is called. A mismatch only alerts and leaves the user in
                        // place.
                        if (FuncAuth.CheckPhoneLastNumber(password))
                        {
                            Task<Const.Result> t = Task.Run(() =>
                            {
                                return DMLUser.DeleteUserAuth(edtPhone.Text.Replace("-", ""));
                            });

                            Const.Result tResult = await t;
                            if (tResult.result)
                            {
                                FuncLog.ToastShort(this, "사용자를 삭제하였습니다.");
                                // -1 is Android's Result.Ok, returned to the launching activity.
                                // On failure the screen stays open.
                                SetResult((Android.App.Result)(-1));
                                Finish();
                            }
                            else
                            {
                                FuncLog.Alert(this, "사용자를 삭제 하는데 실패 하였습니다.");
                            }
                        }
                        else
                        {
                            FuncLog.Alert(this, "전화번호가 틀립니다.");
                        }
                    });

                    alert_builder.SetNegativeButton("취소", (senderAlert, args) =>
                    {
                        imm.ToggleSoftInput(ShowFlags.Implicit, 0);
                    });
                    alert_builder.Show();

                    // Focus and the keyboard request are applied after Show so that they target
                    // the box now inside the visible dialog.
                    edtPassword.FocusableInTouchMode = true;
                    edtPassword.RequestFocus();

                    imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                    mProgress.Dismiss();
                    return;
                }
                else if (eMode == eMode.SET_DELEGATE)
                {
                    // The role modes all call UpdateUserAuthDelegate with a one-letter flag.
                    // SET_DELEGATE sends "Y", SET_MANAGER sends "M", and both UNSET modes send
                    // "N".
                    Task<Const.Result> t = Task.Run(() =>
                    {
                        return DMLUser.UpdateUserAuthDelegate(edtPhone.Text.Replace("-", ""), "Y");
                    });

                    Const.Result tResult = await t;
                    result = tResult;
                }
                else if (eMode == eMode.UNSET_DELEGATE)
                {
                    Task<Const.Result> t = Task.Run(() =>
                    {
                        return DMLUser.UpdateUserAuthDelegate(edtPhone.Text.Replace("-", ""), "N");
                    });

                    Const.Result tResult = await t;
                    result = tResult;
                }
                else if (eMode == eMode.SET_MANAGER)
                {
                    Task<Const.Result> t = Task.Run(() =>
                    {
                        return DMLUser.UpdateUserAuthDelegate(edtPhone.Text.Replace("-", ""), "M");
                    });

                    Const.Result tResult = await t;
                    result = tResult;
                }
                else if (eMode == eMode.UNSET_MANAGER)
                {
                    Task<Const.Result> t = Task.Run(() =>
                    {
                        return DMLUser.UpdateUserAuthDelegate(edtPhone.Text.Replace("-", ""), "N");
                    });

                    Const.Result tResult = await t;
                    result = tResult;
                }

                // On failure the server's message is shown and the screen stays open for another
                // try. On success non-delete modes finish without calling SetResult.
                if (!result.result)
                {
                    mProgress.Dismiss();
                    FuncLog.Alert(this, result.message);
                    return;
                }

                mProgress.Dismiss();
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// The back arrow vibrates and returns -1 (Result.Ok) to the caller even when nothing was
        /// changed.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                SetResult((Android.App.Result)(-1));
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
