/*
 * Shows a form for adding, renaming or deleting one group and sends the change through DMLGroup;
 * the screen titles call the group a dashboard. OnCreate loads the layout and calls Init. Init
 * reads the intent extras count, group_id, group_addr, group_name and mode into fields, then sets
 * up the title, spinner and name box for the chosen mode. The done button later reads those same
 * fields: ADD sends count + 1 as the address, UPDATE sends the group id with the edited name, and
 * DELETE first asks for a phone-number entry in a dialog. Each successful change sets the shared
 * listGroup to null, returns Result.Ok and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Adapters;
using PelteLin.REST;

namespace PelteLin.SubActivity.Group
{
    [Activity(Label = "AddGroup", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Add : Activity
    {
        /// <summary>
        /// Group id from the group_id extra; it keeps its empty default when the extras cannot be
        /// read.
        /// </summary>
        private string mGroupID = string.Empty;
        /// <summary>
        /// Number of existing groups, from the count extra; ADD derives the new address as this
        /// value plus one.
        /// </summary>
        private int mGroupCount = 0;
        /// <summary>
        /// Address from the group_addr extra; it is 0 when the extra is absent, and Init treats a
        /// value that is not positive as having no address.
        /// </summary>
        private int mGroupAddr = 0;
        private string mGroupName = string.Empty;
        private NodeGroup mNodeGroup = null;
        private ProgressDialog mProgress;
        private Thread mThread;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;

        private LinearLayout layAddr;
        private TextView mTxtTitle;
        private Spinner cboAddr;
        private EditText edtGroupName;

        /// <summary>
        /// Raw mode text from the intent; BtnMenuRight_Click parses it again, so it must hold an
        /// eMode name for the done button to act.
        /// </summary>
        private string mMode = string.Empty; // INIT
        /// <summary>
        /// Parsed mode used by Init's switch to pick the title and lock the inputs.
        /// </summary>
        private Const.eMode eMode = Const.eMode.ADD; // INIT

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Any failure while inflating the layout or inside Init is logged, and the activity
            // stays open.
            try
            {
                SetContentView(Resource.Layout.activity_group_add);
                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
        }

        protected override void OnResume()
        {
            try
            {
                // When FuncSystem.IsRestartApp reports true, the screen is closed instead of being
                // shown.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex, null);
            }
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        private void Init()
        {
            try
            {
                // Reading the extras has its own catch: if Intent.Extras is null, the fields keep
                // their defaults and setup goes on. A missing string key gives null from the
                // bundle, and a missing int key gives 0.
                try
                {
                    mGroupCount = Intent.Extras.GetInt("count");
                    mGroupID = Intent.Extras.GetString("group_id");
                    mGroupAddr = Intent.Extras.GetInt("group_addr");
                    mGroupName = Intent.Extras.GetString("group_name");

                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }

                mMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btnMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);


                // The left button shows a back arrow and the right one a done icon; their click
                // handlers close or submit the form.
                mMenuLeft.SetBackgroundResource(Resource.Mipmap.leftArraw);
                mMenuRight.SetBackgroundResource(Resource.Mipmap.ic_done);

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                layAddr = FindViewById<LinearLayout>(Resource.Id.layAddr);
                // The address row is hidden in every mode; its spinner is still filled, and for
                // DELETE it is also disabled.
                layAddr.Visibility = ViewStates.Gone;
                cboAddr = FindViewById<Spinner>(Resource.Id.cboAddr);
                edtGroupName = FindViewById<EditText>(Resource.Id.edtGroupName);

                FuncControl.SpinnerNumeric(ref cboAddr, this, mGroupAddr - 1, 1, 254);

                // The spinner covers 1 to 254. The index passed is mGroupAddr - 1 for a positive
                // address, so address 5 passes 4. Otherwise mGroupAddr itself is passed, so
                // address 0 passes 0 rather than -1.
                if (mGroupAddr > 0)
                {
                    FuncControl.SpinnerNumeric(ref cboAddr, this, mGroupAddr - 1, 1, 254);
                }
                else
                {
                    FuncControl.SpinnerNumeric(ref cboAddr, this, (mGroupAddr), 1, 254);
                }

                // The name box is prefilled in every mode, so UPDATE starts from the current name.
                edtGroupName.Text = mGroupName;

                mMode = Intent.GetStringExtra("mode");
                // ParseEnum turns the mode extra into eMode. The switch below then sets the title
                // and, for DELETE, locks and grays both inputs so that only the confirmation
                // dialog can act.
                eMode = ExternalMethod.ParseEnum<Const.eMode>(mMode);

                switch (eMode)
                {
                    case Const.eMode.UPDATE:
                        {
                            mTxtTitle.Text = "대시보드 수정";
                        }
                        break;
                    case Const.eMode.DELETE:
                        {
                            mTxtTitle.Text = "대시보드 제거";
                            cboAddr.Enabled = false;
                            cboAddr.SetBackgroundResource(Resource.Color.dashboard_gray);
                            edtGroupName.Text = mGroupName;
                            edtGroupName.SetBackgroundResource(Resource.Color.dashboard_gray);
                            edtGroupName.Enabled = false;
                        }
                        break;
                    case Const.eMode.ADD:
                        {
                            mTxtTitle.Text = "대시보드 추가";
                        }
                        break;
                    // Any other mode shows an invalid-access alert and closes the screen.
                    default:
                        {
                            FuncLog.Alert(this, "잘못된 접근 방식입니다.");
                            this.Finish();
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        #region 이벤트...
        /// <summary>
        /// The back arrow also reports Result.Ok before closing.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);
                SetResult(Result.Ok);
                this.Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Works out the address, checks the inputs and server reachability, then runs the DML call
        /// for the mode. Any exception is logged by the catch at the end.
        /// </summary>
        private async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);

                EditText edtPassword = new EditText(this);

                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                FuncSystem.Vibrator(this);

                Dictionary<string, string> data = new Dictionary<string, string>();

                string addr = mGroupAddr.ToString();
                // mMode is parsed again with Enum.Parse; a null or unknown mode throws here, and
                // the catch below only logs it.
                Const.eMode eMode = (Const.eMode)Enum.Parse(typeof(Const.eMode), mMode);

                // For ADD the address is the next number after the existing groups, so count 3
                // gives "4"; the other modes keep the address from the extra.
                if (eMode == Const.eMode.ADD)
                {
                    addr = (mGroupCount + 1).ToString();
                }

                // The name is read from the same box that Init filled, so DELETE sends the locked,
                // prefilled name.
                string groupName = FindViewById<EditText>(Resource.Id.edtGroupName).Text;

                if (addr == string.Empty && groupName == string.Empty)
                {
                    this.Finish();
                }

                if (mGroupID == "")
                {
                    FuncLog.ToastLong(this, "데이터를 가지고 올 수 없습니다.");
                    this.Finish();
                }

                // A false result from FuncNetwork.isGetDateTimeAsync shows a communication alert
                // and stops before any DML call, leaving the form open for a retry.
                if (!(await FuncNetwork.isGetDateTimeAsync()))
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }


                switch (eMode)
                {
                    case Const.eMode.ADD:
                        {
                            // DMLGroup.Add is called directly, not awaited. On success a toast is
                            // shown and the screen closes with Result.Ok; on failure an alert
                            // keeps the form open.
                            if (DMLGroup.Add(addr, groupName))
                            {
                                BeanFactory.Current.listGroup = null;

                                FuncLog.ToastShort(this, "그룹을 등록하였습니다.");
                                SetResult(Result.Ok);

                                this.Finish();

                            }
                            else
                            {
                                FuncLog.Alert(this, "그룹을 등록하는데 실패 하였습니다.");
                            }
                        }
                        break;
                    case Const.eMode.UPDATE:
                        {
                            // UPDATE identifies the group by mGroupID and sends the address from
                            // the extra together with the edited name.
                            if (DMLGroup.Update(mGroupID, addr, groupName))
                            {
                                BeanFactory.Current.listGroup = null;

                                FuncLog.ToastShort(this, "그룹 정보를 업데이트 하였습니다.");
                                SetResult(Result.Ok);
                                this.Finish();
                            }
                            else
                            {
                                FuncLog.Alert(this, "그룹 정보 업데이트에 실패 하였습니다.");
                            }
                        }
                        break;
                    case Const.eMode.DELETE:
                        {
                            // DELETE builds a confirmation dialog titled with the address and
                            // stored name, warning that devices registered to the group are
                            // removed too, with an input box set up for the phone-number entry.
                            alert.SetTitle(string.Format("{0}  :  {1}", addr, mGroupName));
                            alert.SetMessage(string.Format("그룹을 삭제하면 등록된 기기도 같이 삭제 됩니다.\r\n"));

                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);

                            alert.SetView(edtPassword);

                            // The keyboard is toggled on before the dialog shows and toggled again
                            // in both button handlers.
                            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                            alert.SetPositiveButton("확인", (senderAlert, args) =>
                            {
                                string pwd = edtPassword.Text;

                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

                                // DMLGroup.Delete is called only when
                                // FuncAuth.CheckPhoneLastNumber accepts the entry; a rejected
                                // entry shows a wrong-phone-number alert and nothing is deleted.
                                if (FuncAuth.CheckPhoneLastNumber(pwd))
                                {
                                    if (DMLGroup.Delete(mGroupID))
                                    {
                                        BeanFactory.Current.listGroup = null;

                                        FuncLog.ToastShort(this, "그룹을 삭제하였습니다.");
                                        SetResult(Result.Ok);

                                        this.Finish();

                                    }
                                    else
                                    {
                                        FuncLog.Alert(this, "그룹을 삭제하는데 실패 하였습니다.");
                                    }
                                }
                                else
                                {
                                    FuncLog.Alert(this, "전화번호가 틀립니다.");
                                }
                            });

                            alert.SetNegativeButton("취소", (senderAlert, args) =>
                            {
                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                            });

                            Dialog dialog = alert.Create();
                            dialog.Show();

                            // Focus is requested after Show, once the dialog is displayed, and the
                            // keyboard is then asked for on that box.
                            edtPassword.FocusableInTouchMode = true;
                            edtPassword.RequestFocus();

                            imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                        }
                        break;
                    // COPY, INFO and any other mode do nothing on the done button.
                    case Const.eMode.COPY:
                        break;
                    case Const.eMode.INFO:
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }
        #endregion
    }
}
