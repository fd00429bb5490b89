/*
 * Four Android activities let the signed-in user edit account details: two memo fields plus a
 * signup address, the email, the nickname and the password. Each screen fills its current values
 * in OnCreate, from DMLUser.GetInfomation for the memo screen and from the cached BeanFactory.User
 * for the others. Each then wires a confirm control that checks connectivity and calls the
 * matching DMLUser update method. On success a dialog is shown, and its OK button sets Result.Ok
 * and finishes the activity. The email and nickname screens also write the new value back into
 * BeanFactory.User.UserAuth so that later reads see it. The password screen has two save paths: a
 * title-bar icon and an options-menu item, and only the menu path sends SMS notices.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Telephony;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using System.Net.Http;
using System.Security.Cryptography;
using Xamarin.Essentials;
using Android.Views.Animations;
using System.Net.NetworkInformation;
using Android.Media;
using Android.Provider;
using Android.Graphics;

namespace PelteLin.SubActivity.User
{
    //아이디 메모 수정
    [Activity(Label = "UpdateMemo", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateChangeMemo : Activity
    {
        /// <summary>
        /// Views the memo screen needs after OnCreate are kept as fields so the click handlers can
        /// reach them. They stay null until OnCreate finds them, and the handlers that read them
        /// are attached only after that lookup.
        /// </summary>
        EditText edtMemo = null;
        TextView txtMemo2Title = null;
        EditText edtMemo2 = null;
        TextView txtCurrentAddressTitle = null;
        /// <summary>
        /// Shows the address found from the device location. Tapping its title refreshes it, and
        /// tapping the text itself copies it.
        /// </summary>
        TextView txtCurrentAddress = null;
        TextView txtAddressTitle = null;
        /// <summary>
        /// Bound to the edtMemo3 view, shows signup_address, and is sent as the third argument of
        /// UpdateUserMemo.
        /// </summary>
        EditText edtAddress = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.layout_userinfo_update_memo);

                ImageView btnMenuLeft = (ImageView)FindViewById(Resource.Id.btnMenuLeft);
                ImageView btnMenuRight = (ImageView)FindViewById(Resource.Id.btnMenuRight);
                TextView txtTitle = (TextView)FindViewById(Resource.Id.activityTitle);

                btnMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                btnMenuRight.SetBackgroundResource(Resource.Drawable.close);
                
                btnMenuLeft.Click             += btnMenuLeft_Click;

                txtTitle.Text = "아이디 메모";



                // The lines below read this dictionary with the indexer. If any key is missing, a
                // KeyNotFoundException jumps to the catch, and everything after that point is
                // skipped: the tap handlers, the location lookup and the confirm button.
                Dictionary<string, string> cResult = DMLUser.GetInfomation();

                TextView txtID = (TextView)FindViewById(Resource.Id.txtUserID);
                TextView txtNickName = (TextView)FindViewById(Resource.Id.txtUserNickName);

                edtMemo = (EditText)FindViewById(Resource.Id.edtMemo);
                txtMemo2Title = (TextView)FindViewById(Resource.Id.txtMemo2Title);
                edtMemo2 = (EditText)FindViewById(Resource.Id.edtMemo2);
                edtAddress = (EditText)FindViewById(Resource.Id.edtMemo3);
                txtAddressTitle = (TextView)FindViewById(Resource.Id.txtAddressTitle);
                txtCurrentAddressTitle = (TextView)FindViewById(Resource.Id.txtCurrentAddressTitle);
                txtCurrentAddress = (TextView)FindViewById(Resource.Id.txtCurrentAddress);

                txtID.Text = cResult["user_id"].ToString();
                txtNickName.Text = cResult["nick"].ToString();
                edtMemo.Text = cResult["memo"].ToString();
                edtMemo2.Text = cResult["memo2"].ToString();
                edtAddress.Text = cResult["signup_address"].ToString();

                // Tapping the memo2 title copies memo2, and tapping the address title copies the
                // signup address. Tapping the current-address title re-reads the location, and
                // tapping the current address copies it.
                txtMemo2Title.Click += TxtMemo2Title_Click;
                txtAddressTitle.Click += TxtAddressTitle_Click;
                txtCurrentAddressTitle.Click += TxtCurrentAddressTitle_Click;
                txtCurrentAddress.Click += TxtCurrentAddress_Click;

                // The address is looked up once at creation so the copy target has text before the
                // user asks for a refresh.
                String st_address = FuncGPS.CurrentLocationAddress(this);
                txtCurrentAddress.Text = st_address;

                //버튼
                Button btnConfirm = (Button)FindViewById(Resource.Id.btnConfirm);
                btnConfirm.Click += BtnConfirm_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        //확인버튼
        private void BtnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                // The builder is made up front but only shown after a successful update.
                AlertDialog.Builder alert = new AlertDialog.Builder(this);

                // This local finds the same view as the edtMemo field by id. The first memo comes
                // from this lookup, while memo2 and the address come from the fields.
                EditText edtMemo = (EditText)FindViewById(Resource.Id.edtMemo);
                
                // Vibration happens before the network check, so a tap gives feedback even when it
                // stops right after.
                FuncSystem.Vibrator(this, 30);

                // With no network the user gets an alert, no server call is made, and the screen
                // stays open with its edits.
                if (!FuncNetwork.isNetworkAvailable())
                {
                    FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // All three texts are sent in one call, and true means the update succeeded. On
                // false an alert is shown and the typed values remain, so the user can press
                // confirm again.
                if (DMLUser.UpdateUserMemo(edtMemo.Text,edtMemo2.Text,edtAddress.Text))
                {
                    alert.SetMessage("메모가 정상적으로 업데이트 되었습니다.");
                    // Result.Ok and Finish run only when the user presses the dialog's positive
                    // button.
                    alert.SetPositiveButton("확인", (senderAlert, args) => {

                        SetResult(Result.Ok);
                        Finish();
                    });
                    alert.Create();
                    alert.Show();
                }
                else
                {
                    FuncLog.Alert(this, "아이디 메모 업데이트에 실패 하였습니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        //메모2 복사
        private void TxtMemo2Title_Click(object sender, EventArgs e)
        {
            try
            {
                // Replaces the primary clip with memo2 as plain text, using "label" as the clip
                // description. The toast echoes the copied text after a line break.
                Android.Content.ClipboardManager clipboard = (Android.Content.ClipboardManager)GetSystemService(ClipboardService);
                ClipData clip = ClipData.NewPlainText("label", this.edtMemo2.Text);
                clipboard.PrimaryClip = clip;
                FuncLog.ToastShort(this, "클립보드에 복사 되었습니다.\r\n" + this.edtMemo2.Text);
            }
            catch (Exception ex)
            {
                // Errors from the clipboard handlers go to LogWriteError, while OnCreate and the
                // confirm handler use LogWrite.
                FuncLog.LogWriteError(ex, this);
            }
        }

        //현재주소 복사
        private void TxtCurrentAddress_Click(object sender, EventArgs e)
        {
            try
            {
                Android.Content.ClipboardManager clipboard = (Android.Content.ClipboardManager)GetSystemService(ClipboardService);
                // Copies whatever the label shows now, which is the creation-time address or the
                // latest refresh.
                ClipData clip = ClipData.NewPlainText("label", this.txtCurrentAddress.Text);
                clipboard.PrimaryClip = clip;
                FuncLog.ToastShort(this, "클립보드에 복사 되었습니다.\r\n" + this.txtCurrentAddress.Text);
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }

        /// <summary>
        /// Copies the address field as currently typed, including edits not yet saved.
        /// </summary>
        private void TxtAddressTitle_Click(object sender, EventArgs e)
        {
            try
            {
                Android.Content.ClipboardManager clipboard = (Android.Content.ClipboardManager)GetSystemService(ClipboardService);
                ClipData clip = ClipData.NewPlainText("label", this.edtAddress.Text);
                clipboard.PrimaryClip = clip;
                FuncLog.ToastShort(this, "클립보드에 복사 되었습니다.\r\n" + this.edtAddress.Text);
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }

        //현재위치 가져오기
        private void TxtCurrentAddressTitle_Click(object sender, EventArgs e)
        {
            try
            {
                //현재 주소 가지고 오기
                String st_address = FuncGPS.CurrentLocationAddress(this);

                txtCurrentAddress.Text = st_address;

                FuncLog.ToastShort(this, "현재 주소를 가지고 왔습니다. \r\n" + st_address + "");
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }


        /// <summary>
        /// Back finishes with Result.Ok even though nothing was saved, so the caller cannot tell a
        /// save from a back press by the result code alone.
        /// </summary>
        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // The result is set before Finish, which is when it is taken for the caller.
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }
        private void btnMenuRight_Click(object sender, EventArgs e)
        {

        }
    }

    //이메일 수정
    [Activity(Label = "UpdateEmail", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateEmail : Activity
    {
        String mStoreID = String.Empty;
        String mMode = String.Empty;
        int mCount = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.layout_userinfo_update_email);

                ImageView btnMenuLeft = (ImageView)FindViewById(Resource.Id.btnMenuLeft);
                ImageView btnMenuRight = (ImageView)FindViewById(Resource.Id.btnMenuRight);
                TextView txtTitle = (TextView)FindViewById(Resource.Id.activityTitle);

                btnMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                btnMenuRight.SetBackgroundResource(Resource.Drawable.close);

                btnMenuLeft.Click += btnMenuLeft_Click;

                txtTitle.Text = "이메일 변경";

                //전화번호 가지고 오기
                TextView txtID = (TextView)FindViewById(Resource.Id.txtUserID);
                // The ID and the current email come from the cached BeanFactory.User, which the
                // confirm handler updates after a successful change.
                txtID.Text = BeanFactory.User.UserID;

                // Despite its name, this label shows the current email.
                TextView txtNickName = (TextView)FindViewById(Resource.Id.txtUserCurrentEmail);
                txtNickName.Text = BeanFactory.User.UserAuth.Email;

                //버튼
                Button btnConfirmNickName = (Button)FindViewById(Resource.Id.btnConfirmEmail);
                btnConfirmNickName.Click += BtnConfirmEmail_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        //확인버튼
        private void BtnConfirmEmail_Click(object sender, EventArgs e)
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                // The typed email is sent as is; this handler does no format or empty check first.
                EditText edtEmail = (EditText)FindViewById(Resource.Id.edtEmail);

                if (!FuncNetwork.isNetworkAvailable())
                {
                    FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // Unlike the memo and nickname screens, vibration comes after the network check,
                // so a tap with no network gives no vibration.
                FuncSystem.Vibrator(this, 30);

                if (DMLUser.UpdateUserEmail(edtEmail.Text))
                {
                    alert.SetMessage("이메일이 정상적으로 업데이트 되었습니다.");
                    alert.SetPositiveButton("확인", (senderAlert, args) => {

                        // The cache is updated inside the OK callback, reading the field's text at
                        // the moment the user presses OK.
                        BeanFactory.User.UserAuth.Email = edtEmail.Text;
                        SetResult(Result.Ok);
                        Finish();
                    });
                    alert.Create();
                    alert.Show();
                }
                else
                {
                    FuncLog.Alert(this, "이메일 업데이트에 실패 하였습니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        /// <summary>
        /// Back finishes with Result.Ok without sending anything.
        /// </summary>
        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }
        private void btnMenuRight_Click(object sender, EventArgs e)
        {

        }
    }

    //닉네임 수정
    [Activity(Label = "UpdateNickName", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdateNickName : Activity
    {
        String _store_id = String.Empty;
        String _mode = String.Empty;
        int _count = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.layout_userinfo_update_nickname);

                ImageView btnMenuLeft = (ImageView)FindViewById(Resource.Id.btnMenuLeft);
                ImageView btnMenuRight = (ImageView)FindViewById(Resource.Id.btnMenuRight);
                TextView txtTitle = (TextView)FindViewById(Resource.Id.activityTitle);

                btnMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                btnMenuRight.SetBackgroundResource(Resource.Drawable.close);

                btnMenuLeft.Click += btnMenuLeft_Click;

                txtTitle.Text = "닉네임 변경";

                //전화번호 가지고 오기
                TextView txtID = (TextView)FindViewById(Resource.Id.txtUserID);
                // The ID and the current nickname are read from the cache, not fetched again.
                txtID.Text = BeanFactory.User.UserID;

                //닉네임 가지고 오기
                TextView txtNickName = (TextView)FindViewById(Resource.Id.txtUserCurrentNickName);
                txtNickName.Text = BeanFactory.User.UserAuth.NickName;

                //버튼
                Button btnConfirmNickName = (Button)FindViewById(Resource.Id.btnConfirmNickName);
                btnConfirmNickName.Click += BtnConfirmNickName_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        //확인버튼
        private void BtnConfirmNickName_Click(object sender, EventArgs e)
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                // The new nickname is taken as typed; no length or empty check is made here.
                EditText edtNickName = (EditText)FindViewById(Resource.Id.edtNickName);
                
                FuncSystem.Vibrator(this, 30);

                if (!FuncNetwork.isNetworkAvailable())
                {
                    FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // True means the server accepted the nickname. On false the cache stays unchanged
                // and an alert is shown.
                if (DMLUser.UpdateUserNickName(edtNickName.Text))
                {
                    alert.SetMessage("닉네임이 정상적으로 업데이트 되었습니다.");
                    alert.SetPositiveButton("확인", (senderAlert, args) => {

                        // The cached nickname changes only after the user confirms the success
                        // dialog.
                        BeanFactory.User.UserAuth.NickName = edtNickName.Text;

                        SetResult(Result.Ok);
                        Finish();
                    });
                    alert.Create();
                    alert.Show();
                }
                else
                {
                    FuncLog.Alert(this, "닉네임 업데이트에 실패 하였습니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        /// <summary>
        /// Back finishes with Result.Ok without sending anything.
        /// </summary>
        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        private void btnMenuRight_Click(object sender, EventArgs e)
        {

        }
    }

    //비밀번호 수정
    [Activity(Label = "UpdatePassword", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class UpdatePassword : Activity
    {
        String mStoreID = string.Empty;
        String mMode = string.Empty;
        int mCount = 0;

        /// <summary>
        /// The title-bar views are kept as fields. Unlike the other three screens, the right icon
        /// here is a save button with a handler.
        /// </summary>
        ImageView mMenuLeft = null;
        ImageView mMenuRight = null;
        TextView mTxtTitle = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.layout_userinfo_update_password);

                mMenuLeft = (ImageView)FindViewById(Resource.Id.btnMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.btnMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.activityTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.btn_save);

                mTxtTitle.Text = "비밀번호 변경";

                mMenuLeft.Click += BtnMenuLeft_Click;
                // The right icon is one of two save paths; the other is the options-menu item
                // handled in OnOptionsItemSelected.
                mMenuRight.Click += BtnMenuRight_Click;

                //전화번호 가지고 오기
                TextView txtID = (TextView)FindViewById(Resource.Id.txtUsrID);
                // The handlers find these same fields again by id when they run, rather than
                // keeping these references.
                EditText edtPasswordCurrent = (EditText)FindViewById(Resource.Id.edtPasswordCurrent);
                EditText edtPassword = (EditText)FindViewById(Resource.Id.edtPassword);
                EditText edtPasswordConfirm = (EditText)FindViewById(Resource.Id.edtPasswordConfirm);

                txtID.Text = BeanFactory.User.UserID;


            }
            catch (Exception ex)
            {
                // The null is cast to Context so the compiler knows which LogWrite overload
                // receives it, and no activity is passed.
                FuncLog.LogWrite(ex, (Context)null);
            }
        }


        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        private void BtnPrev_Click(object sender, System.EventArgs e)
        {
            try
            {

                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }

        //확인버튼
        private async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            // The try encloses the await, so exceptions thrown after the asynchronous step are
            // still caught and logged here.
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                EditText edtCurrentPassword = (EditText)FindViewById(Resource.Id.edtPasswordCurrent);
                EditText edtPassword = (EditText)FindViewById(Resource.Id.edtPassword);
                EditText edtPasswordConfirm = (EditText)FindViewById(Resource.Id.edtPasswordConfirm);

                FuncSystem.Vibrator(this, 30);

                // The match check runs first, before any network traffic. Two empty fields are
                // equal and pass.
                if (edtPassword.Text != edtPasswordConfirm.Text)
                {
                    FuncLog.Alert(this, "입력한 비밀번호와 재입력한 비밀번호가 일치하지 않습니다. 다시 확인해 주세요.");
                    return;
                }

                Dictionary<string, string> cResult = new Dictionary<string, string>();

                // This path awaits isGetDateTimeAsync instead of calling isNetworkAvailable. A
                // false result stops with a server-communication alert, before the current
                // password is verified with GetUserPasswordInfo.
                bool isResult = await FuncNetwork.isGetDateTimeAsync();

                // 접속 실패, 끝남
                if (!isResult)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }


                //현재 비밀번호가 맞는지 확인 한다.
                if (!DMLUser.GetUserPasswordInfo(BeanFactory.User.UserID, edtCurrentPassword.Text))
                {
                    FuncLog.Alert(this, "기존 비밀번호가 올바르지 않습니다. 다시 확인해 주세요.");
                    return;
                }

                // The new password is passed from the confirm field, which the earlier check made
                // equal to edtPassword. This path sends no SMS notice.
                if (DMLUser.UpdateUserPassword(edtCurrentPassword.Text, edtPasswordConfirm.Text))
                {
                    alert.SetMessage("비밀번호가 정상적으로 업데이트 되었습니다.");
                    // The screen closes with Result.Ok only when the user presses OK.
                    alert.SetPositiveButton("확인", (senderAlert, args) => {
                        SetResult(Result.Ok);
                        Finish();
                    });
                    alert.Create();
                    alert.Show();
                }
                else
                {
                    FuncLog.Alert(this, "비밀번호가 업데이트에 실패 하였습니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }
        }
        //오른쪽 상단 버튼
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                // Adds menu_confirm to the bar. The base result is returned even if inflating
                // throws.
                MenuInflater.Inflate(Resource.Menu.menu_confirm, menu);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }

            return base.OnCreateOptionsMenu(menu);
        }
        //오른쪽 상단 버튼
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // The dialog builder and the three fields are prepared for every selected item,
                // not only for the confirm action.
                AlertDialog.Builder alert = new AlertDialog.Builder(this);

                EditText edtCurrentPassword = (EditText)FindViewById(Resource.Id.edtPasswordCurrent);
                EditText edtPassword = (EditText)FindViewById(Resource.Id.edtPassword);
                EditText edtPasswordConfirm = (EditText)FindViewById(Resource.Id.edtPasswordConfirm);

                switch (item.ItemId)
                {
                    //확인
                    case Resource.Id.action_confirm:
                        {
                            FuncSystem.Vibrator(this, 30);

                            // On a mismatch, break leaves the switch, and the method returns
                            // whatever the base implementation returns.
                            if (edtPassword.Text != edtPasswordConfirm.Text)
                            {
                                FuncLog.Alert(this, "입력한 비밀번호와 재입력한 비밀번호가 일치하지 않습니다. 다시 확인해 주세요.");
                                break;
                            }

                            Dictionary<string, string> cResult = new Dictionary<string, string>();

                            // Only this failure returns false directly and skips the base call.
                            // The mismatch and wrong-password cases break and reach the base call.
                            if (!FuncNetwork.isNetworkAvailable())
                            {
                                FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                                return false;
                            }

                            //현재 비밀번호가 맞는지 확인 한다.
                            if (!DMLUser.GetUserPasswordInfo(BeanFactory.User.UserID, edtCurrentPassword.Text))
                            {
                                FuncLog.Alert(this, "기존 비밀번호가 올바르지 않습니다. 다시 확인해 주세요.");
                                break;
                            }


                            if (DMLUser.UpdateUserPassword(edtCurrentPassword.Text, edtPasswordConfirm.Text))
                            {
                                // After a successful update, the auth records for this user are
                                // fetched. Each record whose phone differs from this device's
                                // number gets a text naming the user ID. For example, three
                                // records with one matching this phone lead to two messages.
                                List<NodeUserAuth> cListAuth = DMLUser.GetListAuthFromUserID(BeanFactory.User.UserID);

                                for (int i = 0; i < cListAuth.Count; i++)
                                {
                                    if (cListAuth[i].phone != BeanFactory.PhoneInfo.PhoneNumber)
                                    {
                                        // Null service-center and pending-intent arguments mean
                                        // the default SMS center is used and no sent or delivery
                                        // callbacks are requested.
                                        SmsManager.Default.SendTextMessage(
                                                    cListAuth[i].phone
                                                    , null
                                                    , "리모트샵 아이디(" + BeanFactory.User.UserID + ")의 비밀번호가 변경되었습니다."
                                                    , null
                                                    , null);
                                    }
                                }

                                // If sending throws, the catch below logs it and this dialog is
                                // not shown, although the update call above already returned true.
                                alert.SetMessage("비밀번호가 정상적으로 업데이트 되었습니다.");
                                alert.SetPositiveButton("확인", (senderAlert, args) => {
                                    SetResult(Result.Ok);
                                    Finish();
                                });
                                alert.Create();
                                alert.Show();
                            }
                            else
                            {
                                FuncLog.Alert(this, "비밀번호가 업데이트에 실패 하였습니다.");
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, (Context)null);
            }

            // Reached after every break, including the confirm case and any other item id.
            return base.OnOptionsItemSelected(item);
        }
    }
}
