/*
 * Shows a portrait form for adding, editing or deleting one entry-auth record of an external
 * device, or for changing its delegate or manager flag, chosen by the "mode" intent extra.
 * OnCreate sets the layout and defers Init by 200 ms. Init reads the extras, checks the server
 * time through FuncNetwork, wires the views, then fills or locks the fields for the mode. The date
 * buttons open pickers that write yyyy-MM-dd text back into themselves, and Apply parses that text
 * again. BtnApply_Click sends the matching DMLExtDevice call on a worker task (for DELETE, only
 * after a confirmation code) and closes the screen on success.
 */
using Android.App;
using Android.Content.PM;
using Android.Views.InputMethods;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Widget;
using PelteLin.Common;
using Newtonsoft.Json.Linq;
using PelteLin.Models;
using PelteLin.REST;
using System.Linq;
using System.Collections.Generic;
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using System.Threading.Tasks;

namespace PelteLin.SubActivity
{
    namespace ExtDevice
    {
        [Activity(Label = "EnterUserAdd", ScreenOrientation = ScreenOrientation.Portrait)]
        public class EnterUserAdd : Activity
        {
            /// <summary>
            /// Busy indicator shown when Apply starts. It is dismissed on each way out of
            /// BtnApply_Click, including its catch.
            /// </summary>
            private ProgressDialog mProgress;
            private TextView txtTitle;
            private ImageView menuLeft;
            private ImageView menuRight;
            private LinearLayout layNick;
            private LinearLayout layPhone;
            private EditText edtAuthName;
            private EditText edtAuthCode;
            private Spinner cboAuthAction;
            /// <summary>
            /// The two date buttons also hold the state: their Text in yyyy-MM-dd form is the only
            /// place the chosen range is kept until Apply parses it.
            /// </summary>
            private Button dtpFrom;
            private Button dtpTo;
            private Button btnCancel;
            private Button btnApply;

            // 수신 받은 데이터
            private string mManager = string.Empty;
            /// <summary>
            /// Raw mode string from the intent. eMode holds its parsed value, and every later
            /// branch checks eMode.
            /// </summary>
            private string mMode;
            /// <summary>
            /// Creation stamp of the record being edited. Together with mMacAddress it is passed to
            /// the update, delete and delegate calls.
            /// </summary>
            private string mCreateDTTM;
            private string mMacAddress;
            /// <summary>
            /// These keep string.Empty in ADD mode, so the name and code boxes start blank and the
            /// spinner gets an empty preselection.
            /// </summary>
            private string mAuthCode = string.Empty;
            private string mAuthName = string.Empty;
            private string mAuthAction = string.Empty;
            private string mStartDTTM = string.Empty;
            private string mEndDTTM = string.Empty;

            private object mNodeItem = new object();

            private Const.eMode eMode;

            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);

                try
                {
                    mProgress = new ProgressDialog(this);
                    mProgress.SetMessage("잠시만 기다려 주세요.");

                    // 내 모션에 대한 General UI의 항목 Setting
                    SetContentView(Resource.Layout.EnterUserAdd);

                    // UI 가 모두 올라간 이후에 Call 되도록 시간차 적용
                    Handler h = new Handler(Looper.MainLooper);
                    // Init runs on the main looper 200 ms later. OnCreate returns first, and the
                    // layout is in place before the views are looked up. Exceptions inside Init
                    // are handled by Init's own catch, not this one.
                    Action myAction = () =>
                    {
                        Init();
                    };
                    h.PostDelayed(myAction, 200);
                }
                catch (Exception ex) { FuncLog.LogWrite(ex); }
            }

            /// <summary>
            /// Async void, so OnCreate's posted action never waits on it. Failures in the first
            /// block end in the inner catch; all later ones end in the outer catch.
            /// </summary>
            async void Init()
            {
                try
                {
                    // Failures here, such as a missing extras bundle, are only written to the
                    // console, and setup still goes on to the server check.
                    try
                    {
                        dtpFrom = FindViewById<Button>(Resource.Id.dtpFrom);
                        dtpTo = FindViewById<Button>(Resource.Id.dtpTo);

                        // Defaults for a new record: today through seven days ahead. ADD keeps
                        // these; UPDATE and the read-only modes overwrite them from the record.
                        dtpFrom.Text = DateTime.Now.AddDays(0).ToString("yyyy-MM-dd");
                        dtpTo.Text = DateTime.Now.AddDays(7).ToString("yyyy-MM-dd");

                        // UI에서 받은 Mode 및 데이터 변수 선언
                        mMode = Intent.GetStringExtra("mode");

                        // ExternalMethod.ParseEnum maps the string to Const.eMode. The switch at
                        // the end sends any mode it does not list to an alert and Finish.
                        eMode = ExternalMethod.ParseEnum<Const.eMode>(mMode);

                        if (eMode != Const.eMode.ADD)
                        {
                            mCreateDTTM = Intent.Extras.GetString("create_time");
                            mManager = Intent.Extras.GetString("manager");
                            mMacAddress = Intent.Extras.GetString("mac_address");
                            mAuthName = Intent.Extras.GetString("auth_name");
                            mAuthCode = Intent.Extras.GetString("auth_code");
                            mAuthAction = Intent.Extras.GetString("auth_action");
                            mStartDTTM = Intent.Extras.GetString("start_dttm");
                            mEndDTTM = Intent.Extras.GetString("end_dttm");
                        }
                        else
                        {
                            mMacAddress = Intent.Extras.GetString("mac_address");
                        }

                        // Event 처리 (Picker 처리)
                        dtpFrom.Click += DtpFrom_Click;
                        dtpTo.Click += DtpTo_Click;
                    }
                    catch(Exception ex) { Console.WriteLine(ex.StackTrace); }

                    // 서버 시간 요청
                    bool isCheck = await FuncNetwork.isGetDateTimeAsync();

                    // If the server time request fails, the method returns before the remaining
                    // views get click handlers. Apply, Cancel and the top-left back image then
                    // have no handlers on this screen.
                    if (isCheck == false)
                    {
                        FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                        return;
                    }

                    // UI 등록
                    menuLeft = FindViewById<ImageView>(Resource.Id.menuLeft);
                    menuRight = FindViewById<ImageView>(Resource.Id.menuRight);

                    btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
                    btnApply = FindViewById<Button>(Resource.Id.btnApply);

                    txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);

                    // UI 배경 Resource 지정
                    menuLeft.SetBackgroundResource(Resource.Drawable.back);
                    menuRight.SetBackgroundResource(Resource.Drawable.functiondatanew);

                    // 좌측 상단 Back 버튼 Click Event
                    menuLeft.Click += BtnMenuLeft_Click;

                    layNick = FindViewById<LinearLayout>(Resource.Id.layNick);
                    layPhone = FindViewById<LinearLayout>(Resource.Id.layPhone);

                    edtAuthName = FindViewById<EditText>(Resource.Id.edtAuthName);
                    edtAuthCode = FindViewById<EditText>(Resource.Id.edtAuthCode);
                    cboAuthAction = FindViewById<Spinner>(Resource.Id.cboAuthAction);

                    // 입력되는 값이 0 ~ 4294967294 사이인지 체크
                    edtAuthCode.TextChanged += EdtAuthCode_TextChanged;

                    btnCancel.Click += BtnCancel_Click;
                    btnApply.Click += BtnApply_Click;

                    // In ADD mode these are empty strings; in other modes they show the record's
                    // values from the extras.
                    edtAuthName.Text = mAuthName;
                    edtAuthCode.Text = mAuthCode;

                    // Parsed for every mode, but only UPDATE and the read-only modes below use the
                    // results.
                    var dtpStart = FuncDateTime.getDateTime(mStartDTTM);
                    var dtpEnd = FuncDateTime.getDateTime(mEndDTTM);

                    // 출입 방식 Spinner Code 등록
                    List<NodeCode> clsList = new List<NodeCode>();
                    // The action spinner lists only SETTING codes for the SYVEDOR unit type in the
                    // MODE_BUTTON subgroup. mAuthAction preselects the record's action, or nothing
                    // for ADD.
                    clsList = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.SETTING.ToString() && (i.Key == Const.eUnitType.SYVEDOR.ToString()) && i.subGroup == Const.eCodeTypeGroup.MODE_BUTTON.ToString()).ToList();

                    FuncControl.SpinnerCode(clsList, ref cboAuthAction, this, true, "", mAuthAction, Const.eAlignH.Left);

                    // UPDATE keeps every field editable. DELETE and the delegate and manager modes
                    // show the record read-only, with disabled inputs on the border_deco2
                    // background.
                    switch (eMode)
                    {
                        case Const.eMode.UPDATE:
                            {
                                txtTitle.Text = "사용자 수정";

                                dtpFrom.Text = dtpStart.ToString("yyyy-MM-dd");
                                dtpTo.Text = dtpEnd.ToString("yyyy-MM-dd");
                            }
                            break;
                        case Const.eMode.DELETE:
                        case Const.eMode.SET_DELEGATE:
                        case Const.eMode.SET_MANAGER:
                        case Const.eMode.UNSET_MANAGER:
                        case Const.eMode.UNSET_DELEGATE:
                            {
                                dtpFrom.Text = dtpStart.ToString("yyyy-MM-dd");
                                dtpTo.Text = dtpEnd.ToString("yyyy-MM-dd");

                                // Only DELETE and SET_MANAGER get a new title; the other read-only
                                // modes keep the layout's title.
                                if(eMode == Const.eMode.DELETE)
                                {
                                    txtTitle.Text = "사용자 삭제";
                                }
                                else if(eMode == Const.eMode.SET_MANAGER)
                                {
                                    txtTitle.Text = "관리 암호 설정";
                                }

                                edtAuthName.Text = mAuthName;

                                edtAuthName.SetBackgroundResource(Resource.Drawable.border_deco2);
                                edtAuthName.Enabled = false;

                                edtAuthCode.Text = mAuthCode;

                                edtAuthCode.SetBackgroundResource(Resource.Drawable.border_deco2);
                                edtAuthCode.Enabled = false;

                                cboAuthAction.Enabled = false;
                            }
                            break;
                        case Const.eMode.ADD:
                            {
                                txtTitle.Text = "사용자 등록";                                
                            }
                            break;
                        default:
                            {
                                FuncLog.Alert(this, "잘못된 접근 방식입니다.");
                                Finish();
                            }
                            break;
                    }
                }
                catch (Exception ex) { FuncLog.LogWrite(ex); }
            }

            /// <summary>
            /// Clamps the code to 0..4294967294 on each edit. Setting Text here raises TextChanged
            /// again, and that nested call passes both checks because the replacement is a boundary
            /// value. The upper check parses as double, so numbers past the int range can still be
            /// compared.
            /// </summary>
            private void EdtAuthCode_TextChanged(object sender, TextChangedEventArgs e)
            {
                try
                {
                    if (edtAuthCode.Text.ToInt() < 0)
                    {
                        FuncLog.ToastShort(this, string.Format("0 ~ 4294967294 사이의 값만 입력 가능합니다."));
                        edtAuthCode.Text = "0";
                    }

                    // For example, typing 4294967299 fails this check, shows the toast and resets
                    // the box to 4294967294.
                    if (edtAuthCode.Text.ToDouble() > 4294967294d)
                    {
                        FuncLog.ToastShort(this, string.Format("0 ~ 4294967294 사이의 값만 입력 가능합니다."));
                        edtAuthCode.Text = "4294967294";
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
            }

            private void DtpTo_Click(object sender, EventArgs e)
            {
                var button = (Button)sender;

                DateTime dtpDate = DateTime.Today;
                
                dtpDate = FuncDateTime.getDateTime(button.Text);

                // The picker takes a zero-based month, hence Month - 1. OnDateSetTo writes the
                // chosen date back into this button.
                DatePickerDialog dialog = new DatePickerDialog(this, OnDateSetTo, dtpDate.Year, (dtpDate.Month - 1), dtpDate.Day);

                dialog.Show();
            }

            private void DtpFrom_Click(object sender, EventArgs e)
            {
                try
                {
                    var button = (Button)sender;

                    DateTime dtpDate = DateTime.Today;

                    dtpDate = FuncDateTime.getDateTime(button.Text);

                    // Same flow as DtpTo_Click but for the start date, with errors logged.
                    DatePickerDialog dialog = new DatePickerDialog(this, OnDateSetFrom, dtpDate.Year, (dtpDate.Month - 1), dtpDate.Day);

                    dialog.Show();
                }
                catch (Exception ex) { FuncLog.LogWrite(ex); }
            }

            private void OnDateSetFrom(object sender, DatePickerDialog.DateSetEventArgs e)
            {
                // e.Date is a DateTime, so the month needs no offset on the way back.
                dtpFrom.Text = e.Date.ToString("yyyy-MM-dd");
            }

            private void OnDateSetTo(object sender, DatePickerDialog.DateSetEventArgs e)
            {
                dtpTo.Text = e.Date.ToString("yyyy-MM-dd");
            }

            /// <summary>
            /// Closes without calling SetResult and without sending anything.
            /// </summary>
            private void BtnCancel_Click(object sender, EventArgs e)
            {
                Finish();
            }

            /// <summary>
            /// Builds the request from the current field values. Each mode maps to one DMLExtDevice
            /// call, run through Task.Run so the UI thread is not blocked while it waits.
            /// </summary>
            private async void BtnApply_Click(object sender, EventArgs e)
            {
                try
                {
                    // The dialog, code box and keyboard manager are created for every mode but
                    // only used by DELETE.
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);

                    EditText edtPassword = new EditText(this);
                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                    // 진동 반응
                    FuncSystem.Vibrator(this, 30);

                    mProgress.Show();

                    Const.Result clsResult = new Const.Result();

                    DateTime dtFrom = FuncDateTime.getDateTime(dtpFrom.Text);
                    DateTime dtTo = FuncDateTime.getDateTime(dtpTo.Text);

                    // The subKey of the selected spinner item is the action code sent to the
                    // server.
                    string authAction = ((NodeCode)cboAuthAction.SelectedItem).subKey;

                    if (eMode == Const.eMode.ADD)
                    {
                        // The start is sent as the From date's eight digits followed by twelve
                        // literal zeros. The end is the To date's digits followed by 235959999999,
                        // so the range spans both whole days. The digits 0 and 9 are not DateTime
                        // format specifiers, so they are copied as they stand.
                        Const.Result clsResponse = await Task.Run(() => { return DMLExtDevice.InsertEnterAuth(mMacAddress, edtAuthCode.Text, edtAuthName.Text, authAction, dtFrom.ToString("yyyyMMdd000000000000"),
                                                                    dtTo.ToString("yyyyMMdd235959999999"), mManager, ""); });

                        clsResult = clsResponse;
                    }
                    else if (eMode == Const.eMode.UPDATE)
                    {
                        // The name comes before the code in this call, the reverse of the
                        // InsertEnterAuth argument order.
                        Const.Result clsResponse = await Task.Run(() => { return DMLExtDevice.UpdateEnterAuth(mCreateDTTM, mMacAddress, edtAuthName.Text, edtAuthCode.Text, 
                                                                    authAction, dtFrom.ToString("yyyyMMdd000000000000"), 
                                                                    dtTo.ToString("yyyyMMdd235959999999"), mManager); });

                        clsResult = clsResponse;
                    }
                    else if (eMode == Const.eMode.DELETE)
                    {
                        alert.SetTitle(string.Format("출입 인증 번호 삭제"));
                        alert.SetMessage(string.Format($"{edtAuthName.Text}({edtAuthCode.Text}) 출입 인증 번호를 삭제 하시겠습니까?\r\n"));

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);

                        alert.SetView(edtPassword);

                        // Forces the soft keyboard open for the code box before the dialog
                        // appears.
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        alert.SetPositiveButton("확인", async (senderAlert, args) =>
                        {
                            string strPassword = edtPassword.Text;

                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None); // Close Keyboard

                            // FuncAuth.CheckPhoneLastNumber gates the delete. A wrong entry shows
                            // an alert and leaves the record and the screen as they are.
                            if (FuncAuth.CheckPhoneLastNumber(strPassword) == true)
                            {
                                Const.Result clsResponse = await Task.Run(() => { return DMLExtDevice.DeleteEnterAuth(mCreateDTTM, mMacAddress, edtAuthCode.Text); });

                                if (clsResponse.result == true)
                                {
                                    FuncLog.ToastShort(this, "출입 인증 번호를 삭제하였습니다.");
                                    // Only this path and the back image report Result.Ok to the
                                    // caller.
                                    this.SetResult(Result.Ok);
                                    Finish();
                                }
                                else
                                {
                                    FuncLog.Alert(this, "출입 인증 번호를 삭제 하는데 실패 하였습니다.");
                                }
                            }
                            else
                            {
                                FuncLog.Alert(this, "전화번호가 틀립니다.");
                            }
                        });

                        alert.Show();

                        // Done after Show so the focus and keyboard go to the box inside the
                        // dialog.
                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);

                        // The dialog's button does the rest; the result check below is not for it.
                        mProgress.Dismiss();
                        return;
                    }
                    else if (eMode == Const.eMode.SET_DELEGATE)
                    {
                        // The delegate flag is sent as "Y" here and as "N" for UNSET_DELEGATE.
                        Const.Result clsResponse = await Task.Run(() => { return DMLExtDevice.UpdateEnterAuthDelegate(mCreateDTTM, mMacAddress, edtAuthCode.Text, "Y"); });

                        clsResult = clsResponse;
                    }
                    else if (eMode == Const.eMode.UNSET_DELEGATE)
                    {
                        Const.Result clsResponse = await Task.Run(() => { return DMLExtDevice.UpdateEnterAuthDelegate(mCreateDTTM, mMacAddress, edtAuthCode.Text, "N"); });

                        clsResult = clsResponse;
                    }

                    // SET_MANAGER and UNSET_MANAGER send no request and reach this check with the
                    // fresh Const.Result created above.
                    if (clsResult.result == false)
                    {
                        mProgress.Dismiss();
                        FuncLog.Alert(this, clsResult.message);
                        return;
                    }

                    // On success the dialog is dismissed first, then the screen closes without
                    // setting a result.
                    mProgress.Dismiss();
                    Finish();
                }
                catch (Exception ex) { mProgress.Dismiss(); FuncLog.LogWrite(ex); }
            }

            /// <summary>
            /// Vibrates, reports Result.Ok and closes without saving anything on the form.
            /// </summary>
            private void BtnMenuLeft_Click(object sender, System.EventArgs e)
            {
                try
                {
                    FuncSystem.Vibrator(this, 30);      // 진동 반응
                    this.SetResult(Result.Ok);
                    Finish();
                }
                catch (Exception ex) { FuncLog.LogWrite(ex); }
            }
        }
    }
}
