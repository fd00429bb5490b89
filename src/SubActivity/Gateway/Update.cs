/*
 * Edits or removes one gateway, chosen by the MAC address and mode in the starting intent.
 * OnCreate loads the gateway's stored details through DMLGateway and uses them to fill the address
 * spinner, name field and manage-mode spinner; in DELETE mode it locks those inputs. The apply
 * icon branches on the same mode. UPDATE sends the edited values and then a reconnect command,
 * while DELETE asks for a phone-number confirmation before removing the gateway. Tapping the MAC
 * copies it to the clipboard, and the back icon returns Result.Ok without sending.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PelteLin.REST;
using PelteLin.Common;
using System.Collections.Generic;
using PelteLin.Models;
using Android.Content.PM;


#pragma warning disable CS0168
#pragma warning disable IDE0059
#pragma warning disable CS0219
namespace PelteLin.SubActivity.Gateway
{
    [Activity(Label = "Update", ScreenOrientation = ScreenOrientation.Portrait)]

    public class Update : Activity

    {
        


        #region  선언 Variable

        private ProgressDialog mProgress;

        /// <summary>
        /// Mode string from the intent. OnCreate compares it with Const.eMode names and the apply
        /// handler with the literals "UPDATE" and "DELETE", so any other value leaves the default
        /// title and makes the apply icon do nothing.
        /// </summary>
        private string mMode = string.Empty;
        private string mMACAddress = string.Empty;
        /// <summary>
        /// Stored gateway details: addr, controllerName, eMangeMode and eFirmwareVersionType seed
        /// the form, and deviceModel is sent back unchanged on update.
        /// </summary>
        private NodeGateway mNodeGateway;

        private LinearLayout layManageMode;
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        private TextView txtMac;        
        private Spinner cboAddr;
        private EditText edtControllerName;
        private Spinner cboManageMode;

        /// <summary>
        /// Fallback manage mode with key "0". CboManageMode_ItemSelected replaces it with the
        /// spinner's selection, and the update sends whichever key is held here.
        /// </summary>
        private NodeCode mNodeManageMode = new NodeCode("0", "NONE", "기본");
        #endregion

        #region OnCreate
        protected override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.EditGateway);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                

                #region 이전 값 가져오기

                try
                {
                    // If reading the extra or the lookup fails, the stack trace is written and the
                    // activity is finished.
                    mMACAddress = Intent.Extras.GetString("mac_address");
                    mNodeGateway = PelteLin.REST.DMLGateway.GetInformation(mMACAddress);
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                    this.Finish();
                }

                // The mode is read separately from the try above, through GetStringExtra.
                mMode = this.Intent.GetStringExtra("mode");
                #endregion

                #region 초기화

                #region 위젯 초기화



                mMenuLeft = (ImageView)FindViewById(Resource.Id.imgMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.imgMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txt_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_apply);
                mTxtTitle.Text = "게이트웨이 정보";

                #endregion 위젯 초기화

                #region 이벤트 등록
                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                #endregion

                #region 버퍼 초기화

                txtMac = (TextView)FindViewById(Resource.Id.txtMac);
                layManageMode = (LinearLayout)FindViewById(Resource.Id.layManageMode);
                cboAddr = (Spinner)FindViewById(Resource.Id.cboAddr);
                edtControllerName = (EditText)FindViewById(Resource.Id.edtControllerName);
                cboManageMode = (Spinner)FindViewById(Resource.Id.cboManageMode);
                #endregion               

                #endregion

                #region UI기본값 설정

                txtMac.Text = mMACAddress;
                txtMac.Click += TxtMac_Click;

                // The stored address minus one is passed through FuncMath.Vali to SpinnerNumeric,
                // together with the range 1 to 254; a stored address of 5 is passed as 4.
                FuncControl.SpinnerNumeric(ref cboAddr, this, FuncMath.Vali(mNodeGateway.addr - 1), 1, 254);                

                edtControllerName.Text = mNodeGateway.controllerName;

                List<NodeCode> codeDefault = FuncDictionary.InfoCodeList(Const.eCodeType.MANAGE_MODE, false);

                // The selection handler is attached before SpinnerCodeValue sets the stored mode,
                // so mNodeManageMode can follow a selection made while the spinner is filled.
                cboManageMode.ItemSelected += CboManageMode_ItemSelected;
                FuncControl.SpinnerCodeValue(codeDefault, ref cboManageMode, this, mNodeGateway.eMangeMode.ToString(), Const.eAlignH.Left);


                // The manage-mode row is shown only for the LORA_GW, GW_PC and NONE firmware
                // types; for every other type it is set to Gone and takes no space.
                if (mNodeGateway.eFirmwareVersionType == PelteLin.Const.eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == PelteLin.Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == PelteLin.Const.eFirmwareType.NONE)
				{
                    layManageMode.Visibility = ViewStates.Visible;
				}
				else
				{
                    layManageMode.Visibility = ViewStates.Gone;
				}

                if (mMode == Const.eMode.UPDATE.ToString())
                {
                    mTxtTitle.Text = "게이트웨이 정보 변경";
                }
                else if (mMode == Const.eMode.DELETE.ToString())
                {
                    // DELETE mode keeps the values visible but disables and grays the inputs,
                    // since removal sends only the MAC.
                    mTxtTitle.Text = "게이트웨이 제거";
                    cboManageMode.Enabled = false;
                    cboAddr.Enabled = false;
                    cboAddr.SetBackgroundResource(Resource.Drawable.border_background_filled_gray);
                    edtControllerName.SetBackgroundResource(Resource.Drawable.border_background_filled_gray);
                    edtControllerName.Enabled = false;
                }
                #endregion
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void TxtMac_Click(object sender, System.EventArgs e)
        {
            try
            {
                

                ClipboardManager clipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
                // The MAC is read back from the view and copied as plain text under the label
                // "label".
                ClipData clip = ClipData.NewPlainText("label", ((TextView)FindViewById(Resource.Id.txtMac)).Text);
                clipboard.PrimaryClip = clip;

                FuncLog.ToastShort(this, "클립보드에 복사 되었습니다.");

                
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion OnCreate

        private void CboManageMode_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            // Keeps the selected NodeCode so the update can send its key.
            mNodeManageMode = (NodeCode)spinner.SelectedItem;
        }

        #region OnResume       
        /// <summary>
        /// Unlike the sales form, nothing is reloaded on resume; only the restart check runs.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnResume();
        }

        #endregion OnResume

       

        #region Event 왼쪽 메뉴 클릭

        private void BtnMenuLeft_Click(object sender, System.EventArgs e)
        {            
            PelteLin.Common.FuncSystem.Vibrator(this, 30);            
            try
            {
                SetResult(Result.Ok);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }
        #endregion Event 왼쪽 메뉴 클릭

        #region Even 오른쪽 메뉴 클릭

        /// <summary>
        /// Declared async so the UPDATE branch can await the network time check; the DELETE branch
        /// only builds a dialog, and the removal itself runs later in the OK callback.
        /// </summary>
        private async void BtnMenuRight_Click(object sender, System.EventArgs e)
        {
            
            PelteLin.Common.FuncSystem.Vibrator(this, 30);      
            try
            {
                var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                EditText edtPassword = new EditText(this);

                // 호출시 전달할 파라미터 

                string addr = ((Spinner)FindViewById(Resource.Id.cboAddr)).SelectedItem.ToString();
                // Address and name are read from the views at tap time; addr is the text of the
                // selected spinner item.
                string controller_name = ((EditText)FindViewById(Resource.Id.edtControllerName)).Text;

                switch (mMode)
                {
                    case "UPDATE":

                        // Awaits FuncNetwork.isGetDateTimeAsync and shows the server-communication
                        // alert when it reports false.
                        if (await FuncNetwork.isGetDateTimeAsync() == false)
						{
                            FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
						}


                        // Sends the MAC, the edited address and name, the stored device model and
                        // the selected manage-mode key.
                        if (PelteLin.REST.DMLGateway.UpdateContoller(mMACAddress, addr, controller_name, mNodeGateway.deviceModel, mNodeManageMode.Key))
						{
                            // After a successful update, a RECONNECT command is sent to the
                            // gateway; its result is not checked before the success toast.
                            PelteLin.REST.DMLGateway.CommandController(mMACAddress, PelteLin.Const.eCMDPowerController.RECONNECT, 0, 0, "");
                            FuncLog.ToastShort(this, "성공");

							SetResult(Result.Ok);
                            Finish();
						}
                        else
						{
                            FuncLog.Alert(this, "실패");
						}

                        break;

                    case "DELETE":

                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        // The title shows the address and name as they were read when the icon was
                        // tapped.
                        builder.SetTitle(string.Format("{0}  :  {1}", addr, controller_name));
                        builder.SetMessage(string.Format("등록된 기기를 제거 하시겠습니까?\r\n", addr, controller_name));

                        PelteLin.Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        builder.SetView(edtPassword);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        builder.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            string password = edtPassword.Text;

                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

                            // A failed check shows the wrong-number alert and keeps the gateway
                            // registered.
                            if (FuncAuth.CheckPhoneLastNumber(password) == true)
                            {

                                // Removal is keyed only by the MAC address.
                                if (PelteLin.REST.DMLGateway.DeleteContoller(mMACAddress))
                                {
                                    FuncLog.ToastShort(this, "성공");

                                    SetResult(Result.Ok);
                                    Finish();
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

                        builder.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);                            
                        });

                        Dialog dialog = builder.Create();
                        dialog.Show();
                        // Focus and the forced keyboard are requested after Show, once the field
                        // is part of the dialog.
                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);

                        break;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        #endregion Event 오른쪽 메뉴 클릭

       

        #region Event 이전버튼 클릭

        private void BtnPrev_Click(object sender, System.EventArgs e)
        {
            try
            {
                PelteLin.Common.FuncSystem.Vibrator(this, 30);
                
                SetResult(Result.Ok);
                Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion Event 이전버튼 클릭
    }
}
