/*
 * Shows a form for recording the sale of one device, identified by the MAC address in the starting
 * intent, and sends it to the server through DMLGateway. OnCreate binds the views, sets every date
 * button to today and fills the channel and purpose spinners from code lists. OnResume runs after
 * it and asks the server for an existing registration; when one comes back, it overwrites the
 * form. The apply icon asks for a phone-number confirmation, reparses the date button texts and
 * submits. The back icon returns Result.Ok without sending.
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
    /// <summary>
    /// Locked to portrait, so turning the device does not recreate the activity through an
    /// orientation change.
    /// </summary>
    [Activity(Label = "SalesRegistration", ScreenOrientation = ScreenOrientation.Portrait)]

    public class SalesRegistration : Activity

    {
        


        #region  선언 Variable

        private ProgressDialog mProgress;
        /// <summary>
        /// MAC address from the intent. It stays empty if reading it fails, and OnResume only
        /// queries the server when it is non-empty.
        /// </summary>
        private string mMACAddress = string.Empty;
        private NodeGateway mNodePowerController;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        private EditText edtMacAddress;
        private Spinner cboSalesChannel;
        private Spinner cboSalesPurpose;
        private EditText edtBuyerName;
        private EditText edtBuyerLocation;
        private EditText edtInstallationLocation;
        private EditText edtComment;
        /// <summary>
        /// The five date buttons double as the form's date storage: this class always writes their
        /// Text as yyyy-MM-dd, and both the picker and the submit step parse that text back.
        /// </summary>
        private Button btnSalesDate;
        private Button btnInstallDate;
        private Button btnDateStart;
        private Button btnDateExpiration;
        private Button btnASDate;


        #endregion

        #region OnCreate
        protected override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.SalesRegistration);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                

                #region 이전 값 가져오기

                try
                {
                    // A missing extras bundle or a failed lookup lands in the catch below, which
                    // writes the stack trace and finishes the activity; OnCreate still goes on
                    // binding views afterwards.
                    mMACAddress = Intent.Extras.GetString("mac_address");
                    mNodePowerController = PelteLin.REST.DMLGateway.GetInformation(mMACAddress);
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                    this.Finish();
                }
                #endregion

                #region 초기화

                #region 위젯 초기화



                mMenuLeft = (ImageView)FindViewById(Resource.Id.imgMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.imgMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txt_title);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_apply);
                mTxtTitle.Text = "기기 판매 등록";

                #endregion 위젯 초기화

                #region 이벤트 등록
                // The left icon is drawn as back and the right icon as apply; their handlers leave
                // without saving and submit the form, respectively.
                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                #endregion

                #region 버퍼 초기화


                edtMacAddress = (EditText)FindViewById(Resource.Id.edtMacAddress);
                // The MAC field is prefilled from the intent, and it is this field's text, not
                // mMACAddress, that is submitted and shown as the confirmation title.
                edtMacAddress.Text = mMACAddress;

                cboSalesChannel = (Spinner)FindViewById(Resource.Id.cboSalesChannel);
                cboSalesPurpose = (Spinner)FindViewById(Resource.Id.cboSalesPurpose);

                
                
                edtBuyerName = (EditText)FindViewById(Resource.Id.edtBuyerName);
                edtBuyerLocation = (EditText)FindViewById(Resource.Id.edtBuyerLocation);
                edtInstallationLocation = (EditText)FindViewById(Resource.Id.edtInstallationLocation);
                edtComment = (EditText)FindViewById(Resource.Id.edtComment);

                btnSalesDate = (Button)FindViewById(Resource.Id.btnSalesDate);
                // Each date starts as today's date in yyyy-MM-dd text; OnResume replaces these
                // when the server already holds a registration.
                btnSalesDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                btnInstallDate = (Button)FindViewById(Resource.Id.btnInstallDate);
                btnInstallDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                btnDateStart = (Button)FindViewById(Resource.Id.btnDateStart);                           
                btnDateStart.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                btnDateExpiration = (Button)FindViewById(Resource.Id.btnDateExpiration);                
                btnDateExpiration.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                btnASDate = (Button)FindViewById(Resource.Id.btnASDate);
                btnASDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");

                #endregion

                #region 달력 버튼 이벤트 등록

                // Each button gets its own click handler so that the picker result goes back to
                // the matching button field.
                btnSalesDate.Click += new System.EventHandler(this.BtnSalesDate_Click);
                btnInstallDate.Click += new System.EventHandler(this.BtnInstallDate_Click);
                btnDateStart.Click += new System.EventHandler(this.BtnDateStart_Click);
                btnDateExpiration.Click += new System.EventHandler(this.BtnDateExpiration_Click);
                btnASDate.Click += new System.EventHandler(this.BtnASDate_Click);

                #endregion



                #endregion


                
                // The spinners are filled here, before OnResume runs, because OnResume walks their
                // adapters to select the stored codes and the submit step casts SelectedItem to
                // NodeCode.
                FuncControl.SpinnerCode(Const.eCodeType.SALES_CHANNEL, ref cboSalesChannel, this, "", false, Const.eAlignH.Left);
                
                FuncControl.SpinnerCode(Const.eCodeType.SALES_PURPOSE, ref cboSalesPurpose, this, "", false, Const.eAlignH.Left);
                

                


            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        #endregion OnCreate        

        #region Event 버튼

        /// <summary>
        ///  질문시작정보 날짜 클릭시
        /// </summary>
        private void BtnDateStart_Click(object sender, System.EventArgs e)
        {

            Button btn = (Button)sender;

            // The sender is the clicked button itself, so the date already shown on it becomes the
            // picker's starting value.
            System.DateTime selectDate = FuncDateTime.getDateTime(btn.Text);

            // Android's DatePickerDialog takes a zero-based month, so a month of 3 parsed from the
            // button text is passed as 2.
            DatePickerDialog dialog = new DatePickerDialog(this, this.OnDateStart, selectDate.Year, selectDate.Month - 1, selectDate.Day);

            dialog.Show();

        }

        /// <summary>
        ///  판매등록정보의 보증기간만료일 클릭 이벤트
        /// </summary>
        private void BtnDateExpiration_Click(object sender, System.EventArgs e)
        {


            Button btn = (Button)sender;

            System.DateTime selectDate = FuncDateTime.getDateTime(btn.Text);

            // Same pattern as the start-date handler; OnDateEnd writes the chosen date back to the
            // expiration button.
            DatePickerDialog dialog = new DatePickerDialog(this, this.OnDateEnd, selectDate.Year, selectDate.Month - 1, selectDate.Day);

            dialog.Show();


        }

        private void BtnASDate_Click(object sender, System.EventArgs e)
        {


            Button btn = (Button)sender;

            System.DateTime selectDate = FuncDateTime.getDateTime(btn.Text);

            // Same pattern for the AS date; OnASDate receives the picked value.
            DatePickerDialog dialog = new DatePickerDialog(this, this.OnASDate, selectDate.Year, selectDate.Month - 1, selectDate.Day);

            dialog.Show();
        }

        private void BtnInstallDate_Click(object sender, System.EventArgs e)
        {


            Button btn = (Button)sender;

            System.DateTime selectDate = FuncDateTime.getDateTime(btn.Text);

            // Same pattern for the install date; OnInstallDate receives the picked value.
            DatePickerDialog dialog = new DatePickerDialog(this, this.OnInstallDate, selectDate.Year, selectDate.Month - 1, selectDate.Day);

            dialog.Show();
        }

        private void BtnSalesDate_Click(object sender, System.EventArgs e)
        {


            Button btn = (Button)sender;

            System.DateTime selectDate = FuncDateTime.getDateTime(btn.Text);

            // Same pattern for the sales date; OnSalesDate receives the picked value.
            DatePickerDialog dialog = new DatePickerDialog(this, this.OnSalesDate, selectDate.Year, selectDate.Month - 1, selectDate.Day);

            dialog.Show();
        }


        #endregion 이벤트 버튼

        #region Event 달력 


        /// <summary>
        /// 질문 시작일정보 달력
        /// </summary>
        private void OnDateStart(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {

            // e.Date is the picked date, written back in the same yyyy-MM-dd form that the click
            // handlers and the submit step parse.
            btnDateStart.Text = e.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 판매등록정보 보증기간만료일 달력이벤트
        /// </summary>                
        private void OnDateEnd(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {

            // Each callback writes to a fixed field rather than to the sender, so it must stay
            // paired with the click handler that opened its dialog.
            btnDateExpiration.Text = e.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 판매등록정보 AS발생일 달력 이벤트
        /// </summary>                
        private void OnASDate(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {

            btnASDate.Text = e.Date.ToString("yyyy-MM-dd");
        }


        /// <summary>
        /// 설치일 달력  이벤트
        /// </summary>                
        private void OnInstallDate(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {

            btnInstallDate.Text = e.Date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 판매일 달력  이벤트
        /// </summary>                
        private void OnSalesDate(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {

            btnSalesDate.Text = e.Date.ToString("yyyy-MM-dd");
        }







        #endregion Event 달력 

        #region OnResume       
        /// <summary>
        /// Runs after OnCreate and again each time the activity returns to the foreground, so
        /// values edited but not yet submitted are replaced by the server copy on every resume.
        /// </summary>
        protected async override void OnResume()
        {
            try
            {
                // When FuncSystem.IsRestartApp reports true, the activity is finished.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }


                // No lookup is made when the MAC could not be read from the intent.
                if(mMACAddress != string.Empty)
				{
                    Dictionary<string, string> data = await PelteLin.REST.DMLGateway.GetInfoSalesRegistration(mMACAddress);
                    // An empty dictionary means nothing is stored yet, which leaves the OnCreate
                    // defaults in place.
                    if(data.Count > 0)
					{
                        // Selects the first adapter item whose NodeCode key equals the stored
                        // sales_channel code; if none matches, the spinner keeps its current
                        // selection.
                        for (int i = 0; i < cboSalesChannel.Adapter.Count; i++)
                        {
                            if (((NodeCode)cboSalesChannel.Adapter.GetItem(i)).Key == data["sales_channel"].ToString())
                            {
                                cboSalesChannel.SetSelection(i);
                                break;
                            }
                        }

                        // The same key lookup, applied to the sales purpose spinner.
                        for (int i = 0; i < cboSalesPurpose.Adapter.Count; i++)
                        {
                            if (((NodeCode)cboSalesPurpose.Adapter.GetItem(i)).Key == data["sales_purpose"].ToString())
                            {
                                cboSalesPurpose.SetSelection(i);
                                break;
                            }
                        }


                        
                        edtBuyerName.Text = data["buyer_name"].ToString();
                        edtBuyerLocation.Text = data["buyer_location"].ToString();
                        edtInstallationLocation.Text = data["installation_location"].ToString();
                        edtComment.Text = data["comment"].ToString();
                        // Stored dates are parsed and rewritten as yyyy-MM-dd so the click
                        // handlers and the submit step can parse the button text again;
                        // install_time is therefore shown as a date only.
                        btnSalesDate.Text = FuncDateTime.getDateTime(data["sales_date"].ToString()).ToString("yyyy-MM-dd");
                        btnInstallDate.Text = FuncDateTime.getDateTime(data["install_time"].ToString()).ToString("yyyy-MM-dd");
                        btnDateStart.Text = FuncDateTime.getDateTime(data["date_start"].ToString()).ToString("yyyy-MM-dd");
                        btnDateExpiration.Text = FuncDateTime.getDateTime(data["date_expiration"].ToString()).ToString("yyyy-MM-dd");
                        btnASDate.Text = FuncDateTime.getDateTime(data["as_start"].ToString()).ToString("yyyy-MM-dd");
                    }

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

        /// <summary>
        /// Back icon: leaves without sending, yet the caller still receives Result.Ok, the same
        /// result a successful registration gives.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, System.EventArgs e)
        {            
            PelteLin.Common.FuncSystem.Vibrator(this, 30);            
            // SetResult is called before Finish(), which takes the result for the caller; it is
            // wrapped in try so a failure is only logged.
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
        /// Submits the registration behind a confirmation dialog whose text must pass
        /// FuncAuth.CheckPhoneLastNumber; the network call runs inside the dialog's OK callback,
        /// after this method has returned.
        /// </summary>
        private void BtnMenuRight_Click(object sender, System.EventArgs e)
        {
            
            PelteLin.Common.FuncSystem.Vibrator(this, 30);

            try
            {
                // The input manager is captured by both dialog callbacks, which toggle the soft
                // keyboard again to close it.
                var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                EditText edtPassword = new EditText(this);

                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                // The title shows the MAC field text, which is the address that will be submitted.
                builder.SetTitle(string.Format("{0}", edtMacAddress.Text));
                builder.SetMessage(string.Format("기기를 판매 등록 하시겠습니까?\r\n"));
                // FuncWidgets.PasswordPhoneNumber configures the confirmation field before it
                // becomes the dialog's view.
                PelteLin.Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                builder.SetView(edtPassword);
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                builder.SetPositiveButton("확인", (senderAlert, args) =>
				{
                    string password = edtPassword.Text;

                    imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                    
                    // A failed check shows the wrong-number alert and leaves the form as it is.
                    if (FuncAuth.CheckPhoneLastNumber(password) == true)
                    {
                        // The button texts are parsed back into dates here, so whatever each
                        // button last showed is what gets sent.
                        System.DateTime sales_date = FuncDateTime.getDateTime(btnSalesDate.Text);
                        System.DateTime install_time = FuncDateTime.getDateTime(btnInstallDate.Text);
                        System.DateTime date_start = FuncDateTime.getDateTime(btnDateStart.Text);
                        System.DateTime date_expiration = FuncDateTime.getDateTime(btnDateExpiration.Text);
                        System.DateTime as_start = FuncDateTime.getDateTime(btnASDate.Text);

                        // Dates go out as eight-digit yyyyMMdd strings, except install_time, which
                        // is sent as seventeen digits that include hours, minutes, seconds and
                        // milliseconds; channel and purpose are sent as the selected NodeCode
                        // keys.
                        if (PelteLin.REST.DMLGateway.SalesRegistration(edtMacAddress.Text, sales_date.ToString("yyyyMMdd"), install_time.ToString("yyyyMMddHHmmssfff"), date_start.ToString("yyyyMMdd"),
                                date_expiration.ToString("yyyyMMdd"), as_start.ToString("yyyyMMdd"), ((NodeCode)cboSalesChannel.SelectedItem).Key, ((NodeCode)cboSalesPurpose.SelectedItem).Key, edtBuyerName.Text,
                                edtBuyerLocation.Text, edtInstallationLocation.Text, edtComment.Text))
                        {
                            FuncLog.ToastShort(this, "성공");
                            // On success the caller gets Result.Ok and the activity closes; on
                            // failure the failure alert shows and the form stays open with its
                            // values.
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
                // Focus and the forced keyboard are requested after Show, once the field is
                // attached to the dialog window.
                edtPassword.FocusableInTouchMode = true;                
                edtPassword.RequestFocus();
                imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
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
