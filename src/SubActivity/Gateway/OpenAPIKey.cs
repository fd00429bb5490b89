/*
 * Shows the Open API client credentials of one gateway and lets the user generate new ones. The
 * gateway is picked by the MAC address passed in the Intent extra "mac_address". OnCreate reads
 * that address, looks up the gateway record, and awaits the current key dictionary before it finds
 * and wires any view. The generate button opens a dialog whose input must pass
 * FuncAuth.CheckPhoneLastNumber before DMLGateway.SetOpenAPIKey is called and the new client_id
 * and client_secret are written into the two text views. Tapping either text view copies its text
 * to the clipboard.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Gateway
{
    [Android.App.Activity(Label = "OpenAPIKey", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OpenAPIKey : Activity
    {
        /// <summary>
        /// Key for every DMLGateway call made here; it stays empty until OnCreate reads the Intent
        /// extra.
        /// </summary>
        private String mMACAddress = String.Empty;

        ProgressDialog mProgress;
        NodeGateway mNodeGateway;

        LinearLayout layManageMode;
        LinearLayout layOpenAPI;
        LinearLayout layOpenAPIClientID;
        LinearLayout layOpenAPIClientSecret;

        ImageView mMenuLeft;
        ImageView mMenuRight;
        TextView mTxtTitle;

        TextView txtMac;
        EditText edtControllerName;

        Button btnOpenAPI;
        TextView txtOpenAPIClientID;
        TextView txtOpenAPIClientSecret;

        /// <summary>
        /// Because this is async void, control returns to the framework at the await on
        /// GetOpenAPIKey. The layout is already set, but no view is found or wired until that task
        /// completes. Exceptions from any step are logged and not rethrown.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Create your application here
            try
            {
                SetContentView(Resource.Layout.gateway_setting_open_api);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                // An Intent without extras makes Intent.Extras null, and reading from it throws.
                // That case, or a failed gateway lookup, prints the stack trace and asks the
                // activity to finish.
                try
                {
                    mMACAddress = Intent.Extras.GetString("mac_address");

                    mNodeGateway = DMLGateway.GetInformation(mMACAddress);
                }
                catch (Exception er)
                {
                    Console.WriteLine(er.StackTrace);
                    Finish();
                }

                // The fetched dictionary is read only once, at the client_id lookup below.
                var task = DMLGateway.GetOpenAPIKey(mMACAddress);
                var dic = await task;

                mMenuLeft = FindViewById<ImageView>(Resource.Id.btn_prev);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btn_next);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);

                // 배경 이미지 설정
                mMenuLeft.SetBackgroundResource(Resource.Drawable.bar_btn_prev);
                mMenuRight.SetBackgroundResource(Resource.Drawable.device_reset_btn);

                // 타이틀 설정
                mTxtTitle.Text = "Open API 관리";

                mMenuLeft.Click += BtnMenuLeft_Click;

                txtMac = FindViewById<TextView>(Resource.Id.txtMac);
                txtMac.Text = mMACAddress;

                btnOpenAPI = FindViewById<Button>(Resource.Id.btnOpenAPI);
                btnOpenAPI.Click += BtnOpenAPI_Click;

                txtOpenAPIClientID = FindViewById<TextView>(Resource.Id.txtOpenAPIClientID);
                // Only the client ID comes from the fetched keys. The secret view gets text only
                // after a successful generation in BtnOpenAPI_Click.
                txtOpenAPIClientID.Text = FuncDictionary.GetDicData(dic, "client_id");
                txtOpenAPIClientID.Click += TxtOpenAPIClientID_Click;

                txtOpenAPIClientSecret = FindViewById<TextView>(Resource.Id.txtOpenAPIClientSecret);
                txtOpenAPIClientSecret.Click += TxtOpenAPIClientSecret_Click;

                layOpenAPI = FindViewById<LinearLayout>(Resource.Id.layOpenAPI);
                layOpenAPIClientID = FindViewById<LinearLayout>(Resource.Id.layOpenAPIClientID);
                layOpenAPIClientSecret = FindViewById<LinearLayout>(Resource.Id.layOpenAPIClientSecret);

                // The controller name is shown read-only; BtnOpenAPI_Click also uses it as the
                // confirmation dialog title.
                edtControllerName = FindViewById<EditText>(Resource.Id.edtControllerName);
                edtControllerName.Text = mNodeGateway.controllerName;

                edtControllerName.SetBackgroundResource(Resource.Drawable.edittext_line_rectangle);
                edtControllerName.Enabled = false;

            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
        }

        /// <summary>
        /// txtOpenAPIClientSecret 클릭 이벤트 처리
        /// </summary>
        private void TxtOpenAPIClientSecret_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the tapped view's text as a plain-text clip, replacing the current
                // primary clip, then toasts the copied text. The text is read from sender, so this
                // handler works for whichever TextView it is attached to.
                ClipboardManager clipboard =
                   (ClipboardManager)this.GetSystemService(ClipboardService);
                ClipData clip = ClipData.NewPlainText("label", ((TextView)sender).Text);
                clipboard.PrimaryClip = clip;

                FuncLog.ToastShort(this, string.Format("클립보드에 복사 되었습니다.\r\n{0}", ((TextView)sender).Text));
            }
            catch (Exception er)
            {
                FuncLog.LogWriteError(er, this);
            }
        }

        /// <summary>
        /// txtOpenAPIClientID 클릭 이벤트 처리
        /// </summary>
        private void TxtOpenAPIClientID_Click(object sender, EventArgs e)
        {
            try
            {
                // Same copy-and-toast steps as the client secret handler, again reading the text
                // from sender.
                ClipboardManager clipboard =
                   (ClipboardManager)this.GetSystemService(ClipboardService);
                ClipData clip = ClipData.NewPlainText("label", ((TextView)sender).Text);
                clipboard.PrimaryClip = clip;

                FuncLog.ToastShort(this, string.Format("클립보드에 복사 되었습니다.\r\n{0}", ((TextView)sender).Text));
            }
            catch (Exception er)
            {
                FuncLog.LogWriteError(er, this);
            }
        }

        /// <summary>
        /// btnOpenAPI 클릭 이벤트 처리
        /// </summary>
        private async void BtnOpenAPI_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            try
            {
                var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                // A new input field is built on every click and becomes the dialog's content view.
                // The button lambdas read it when they run.
                var edtPassword = new EditText(this);

                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle(string.Format("{0}", edtControllerName.Text));
                alert.SetMessage(string.Format("기기의 Open API Key 를 생성하시겠습니까?\r\n"));
                FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                alert.SetView(edtPassword);
                // The keyboard is forced up before the dialog exists; each dialog button toggles
                // it again when the dialog closes.
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                // This lambda runs later, when the button is pressed, so the surrounding try does
                // not cover it. Failures from SetOpenAPIKey or the dictionary lookups escape this
                // handler.
                alert.SetPositiveButton("확인", async (senderAlert, args) =>
                {
                    var strPwd =edtPassword.Text;

                    imm.ToggleSoftInput(ShowFlags.Implicit, 0);

                    // The server call happens only when the typed text passes
                    // CheckPhoneLastNumber; otherwise an alert is shown and nothing changes.
                    if (FuncAuth.CheckPhoneLastNumber(strPwd))
                    {
                        var task = DMLGateway.SetOpenAPIKey(mMACAddress);
                        var node = await task;

                        if (node.result)
                        {
                            FuncLog.ToastShort(this, "성공");

                            // Both views are overwritten from the returned dictionary only when
                            // node.result is true.
                            txtOpenAPIClientID.Text = node.dic["client_id"];
                            txtOpenAPIClientSecret.Text = node.dic["client_secret"];
                        }
                        else
                        {
                            FuncLog.Alert(this, "실패");
                        }
                    }
                    else
                    {
                        FuncLog.Alert(this, "전화번호가 틀립니다.");
                    }
                });
                alert.SetNegativeButton("취소", (senderAlert, args) =>
                {
                    imm.ToggleSoftInput(ShowFlags.Implicit, 0);
                });

                // The dialog must be shown before focus is requested, so that ShowSoftInput
                // targets a field that is attached to a window.
                Dialog dialog = alert.Create();
                dialog.Show();

                edtPassword.FocusableInTouchMode = true;
                edtPassword.RequestFocus();
                imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
        }

       

       

        /// <summary>
        /// 화면이 재실행 될 때 
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                // Closes this screen when FuncSystem.IsRestartApp reports true for this context.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }

            // Runs after the check in every case, including when Finish has just been requested.
            base.OnResume();
        }

        /// <summary>
        /// btnset left 클릭 이벤트 처리
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            // The result is set before Finish, which is when it is taken for the caller.
            try
            {
                SetResult(Result.Ok);
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
            // Finish sits outside the try, so the screen closes even if SetResult throws.
            Finish();
        }

        /// <summary>
        /// btnset right 클릭 이벤트 처리
        /// </summary>
        private async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            // Only gives the vibration feedback; no other action follows.
            FuncSystem.Vibrator(this, 30);
        }
 
        /// <summary>
        /// btnPrev 클릭 이벤트 처리
        /// </summary>
        private void BtnPrev_Click(object sender, EventArgs e)
        {
            // Here Finish is inside the try, so an exception from Vibrator or SetResult is logged
            // and the screen stays open.
            try
            {
                FuncSystem.Vibrator(this, 30);

                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception er)
            {
                FuncLog.LogWrite(er);
            }
        }
    }
}
