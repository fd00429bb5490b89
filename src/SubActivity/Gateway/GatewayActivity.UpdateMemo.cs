/*
 * Shows one gateway's details and lets the user edit its memo and install address. OnCreate reads
 * the MAC address from the intent and loads the gateway's fields as a dictionary from DMLGateway.
 * It fills the read-only views and the editable boxes, and takes the device's current address from
 * FuncGPS. Tapping the memo title, the address title or the current address copies that text to
 * the clipboard, and tapping the current-address title fetches the location again. Confirm checks
 * the network, saves through DMLGateway.UpdateMemo, and on success closes with Result.Ok; the back
 * button also closes with Result.Ok.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using static PelteLin.Common.FuncLog;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.REST;
using Newtonsoft.Json;

namespace PelteLin.SubActivity.Gateway
{
    [Activity(Label = "UpdateMemo", WindowSoftInputMode = SoftInput.AdjustPan, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class UpdateMemo : Activity
    {
        #region Field

        private TextView txtMac;                // 게이트웨이 Mac 주소
        private TextView txtControllerName;     // 컨트롤러 업체명
        private TextView txtMemoTitle;          // 메모 타이틀
        private EditText edtMemo;               // 메모
        private TextView txtAddressTitle;       // 고객등록주소 타이틀
        private EditText edtAddress;            // 고객등록주소
        private TextView txtCurrentAddressTitle;// 현재주소 타이틀
        private TextView txtCurrentAddress;     // 현재주소
        private TextView txtWifiInfo;           // 매장 WIFI 정보
        private TextView txtStoreID;            // 등록업장 고유코드
        /// <summary>
        /// Set once in OnCreate from the intent; it is the key both for loading the gateway data
        /// and for saving the memo.
        /// </summary>
        private string mMACAddress;             // MAC 주소
        #endregion Field

        /// <summary>
        /// Activity가 만들어 질 때 수행
        /// </summary>
        /// <param name="savedInstanceState">savedInstanceState</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.layout_gateway_updatememo2);

                ImageView btnLeft = FindViewById<ImageView>(Resource.Id.btnLeft);        // 왼쪽버튼
                ImageView btnRight = FindViewById<ImageView>(Resource.Id.btnRight);      // 오른쪽버튼
                TextView lbHeader = FindViewById<TextView>(Resource.Id.lbHeader);        // 타이틀

                btnLeft.SetBackgroundResource(Resource.Drawable.reply);                  // 네비게이션바 왼쪽버튼 이미지 지정
                btnRight.SetBackgroundResource(Resource.Drawable.lb_price);              // 네비게이션바 오른쪽버튼 이미지 지정

                btnLeft.Click += btnMenuLeft_Click;

                lbHeader.Text = "기기 메모";

                // If the intent carries no extras, Extras is null, and the exception is caught
                // below, which leaves the rest of the screen unset.
                mMACAddress = Intent.Extras.GetString("mac_address");

                // Every later lookup indexes this dictionary directly, so a missing key throws and
                // skips all remaining setup, including the button handlers.
                Dictionary<string, string> itemGateway = DMLGateway.GetInfomationDic(mMACAddress);

                txtMac = FindViewById<TextView>(Resource.Id.txtMac);     // 게이트웨이 Mac 주소
                txtControllerName = FindViewById<TextView>(Resource.Id.txtControllerName);      // 컨트롤러 업체명
                txtMemoTitle = FindViewById<TextView>(Resource.Id.txtMemoTitle);                 // 메모 타이틀
                edtMemo = FindViewById<EditText>(Resource.Id.edtMemo);                           // 메모
                txtAddressTitle = FindViewById<TextView>(Resource.Id.txtAddressTitle);           // 고객등록주소 타이틀
                edtAddress = FindViewById<EditText>(Resource.Id.edtAddress);                     // 고객등록주소
                txtCurrentAddressTitle = FindViewById<TextView>(Resource.Id.txtCurrentAddressTitle);    // 현재주소 타이틀
                txtCurrentAddress = FindViewById<TextView>(Resource.Id.txtCurrentAddress);              // 현재주소
                txtWifiInfo = FindViewById<TextView>(Resource.Id.txtWifiInfo);                   // 매장 WIFI 정보
                // Shows the network type and SSID on one line and the password on the next; for
                // example, values a, b and c give "a - b", a line break, then "c".
                txtWifiInfo.Text = string.Format("{0} - {1}\r\n{2}", itemGateway["net_type"].ToString(), itemGateway["wifi_ssid"].ToString(), itemGateway["wifi_password"].ToString());
                txtStoreID = FindViewById<TextView>(Resource.Id.txtStoreID);                     // 등록업장 고유코드
                // Joins the store group id and store id with a slash; for example, 10 and 25 give
                // "10/25".
                txtStoreID.Text = string.Format("{0}/{1}", itemGateway["store_grp_id"].ToString(), itemGateway["store_id"].ToString());
                txtMac.Text = itemGateway["mac"].ToString();
                txtControllerName.Text = itemGateway["ctrl_name"].ToString();
                edtMemo.Text = itemGateway["memo"].ToString();
                edtAddress.Text = itemGateway["install_address"].ToString();

                // Three handlers copy text to the clipboard; the current-address title instead
                // refreshes the location.
                txtMemoTitle.Click      += TxtMemoTitle_Click;
                txtAddressTitle.Click   +=TxtAddressTitle_Click;
                txtCurrentAddressTitle.Click    +=    TxtCurrentAddressTitle_Click;
                txtCurrentAddress.Click += TxtCurrentAddress_Click;

                // The location lookup runs synchronously while the screen is being created; its
                // text can be refreshed later through TxtCurrentAddressTitle_Click.
                string sCurrentAddress = FuncGPS.CurrentLocationAddress(this);

                txtCurrentAddress.Text = sCurrentAddress;

                // The confirm handler is attached last, so any earlier exception leaves the button
                // without a handler.
                Button btnConfirm = FindViewById<Button>(Resource.Id.btnConfirm);   // 확인버튼
                btnConfirm.Click += BtnConfirm_Click;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        /// <summary>
        /// 확인 버튼 선택시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnConfirm_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder alert;
            EditText edtMemo;
            try
            {
                alert = new AlertDialog.Builder(this);
                // This local edtMemo hides the field but is looked up by the same id, so it reads
                // the same view the user edited.
                edtMemo = FindViewById<EditText>(Resource.Id.edtMemo);
                FuncSystem.Vibrator(this, 30);
                // With no network, the user gets an alert and no save is attempted.
                if (!FuncNetwork.isNetworkAvailable())
                {
                    FuncLog.Alert(this, "네트워크에 접속할 수 없습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // The memo and address are saved under the MAC read in OnCreate; a true result
                // shows the success dialog, and false shows a failure alert while the screen stays
                // open.
                if (DMLGateway.UpdateMemo(mMACAddress, edtMemo.Text, edtAddress.Text))
                {
                    alert.SetMessage("메모가 정상적으로 업데이트 되었습니다.");
                    // The screen stays open until the user presses OK in the dialog.
                    alert.SetPositiveButton("확인", (senderAlert, args) =>
                    {
                        // The result is set before finishing so the caller sees Ok.
                        SetResult(Result.Ok);
                        Finish();
                    });
                    alert.Create();
                    alert.Show();
                }
                else
                {
                    FuncLog.Alert(this, "메모 업데이트에 실패 하였습니다.");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }

        /// <summary>
        /// 제목클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtMemoTitle_Click(object sender, EventArgs e)
        {
            try
            {
                // The memo text is copied under the clip label "label", and the toast repeats the
                // copied text below the notice.
                ClipboardManager clipBoard = (ClipboardManager)GetSystemService(Android.Content.Context.ClipboardService);

                ClipData clip = ClipData.NewPlainText("label", edtMemo.Text);
                clipBoard.PrimaryClip = clip;
                FuncLog.ToastShort(this, string.Format("클립보드에 복사 되었습니다.\r\n{0}", edtMemo.Text));
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }

        /// <summary>
        /// 현재주소 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCurrentAddress_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies whatever the current-address view shows, which may be the value fetched
                // in OnCreate or a later refresh.
                ClipboardManager clipBoard = (ClipboardManager)GetSystemService(Android.Content.Context.ClipboardService);

                ClipData clip = ClipData.NewPlainText("label", txtCurrentAddress.Text);
                clipBoard.PrimaryClip = clip;
                FuncLog.ToastShort(this, string.Format("클립보드에 복사 되었습니다.\r\n{0}", txtCurrentAddress.Text));
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }

        /// <summary>
        /// 등록주소 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtAddressTitle_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the address edit box as currently typed, not the saved value.
                ClipboardManager clipBoard = (ClipboardManager)GetSystemService(Android.Content.Context.ClipboardService);

                ClipData clip = ClipData.NewPlainText("label", edtAddress.Text);
                clipBoard.PrimaryClip = clip;
                FuncLog.ToastShort(this, string.Format("클립보드에 복사 되었습니다.\r\n{0}", edtAddress.Text));
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }

        /// <summary>
        /// 현재주소 타이틀 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtCurrentAddressTitle_Click(object sender, EventArgs e)
        {
            try
            {
                // Queries the location again, replaces the displayed address, and shows the new
                // address in a toast.
                string sCurrentAddress = FuncGPS.CurrentLocationAddress(this);

                txtCurrentAddress.Text = sCurrentAddress;

                FuncLog.ToastShort(this, string.Format("현재 주소를 가지고 왔습니다. \r\n{0}",sCurrentAddress));
            }
            catch (Exception ex)
            {
                FuncLog.LogWriteError(ex, this);
            }
        }

        #region Event
        /// <summary>
        /// 좌측 버튼 선택시
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Both this button and a successful save return Result.Ok, so the result code
                // alone does not show whether anything was saved.
                FuncSystem.Vibrator(this, 30);
                // The result is set before Finish, which is when it is taken for the caller.
                this.SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex, this);
            }
        }


        /// <summary>
        /// 우측 버튼 선택시
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnMenuRight_Click(object sender, EventArgs e)
        {
        }
        #endregion Event
    }
}
