/*
 * Drives a portrait Android screen for adding, copying, editing or deleting one CCTV record,
 * chosen by the "mode" intent extra. OnCreate loads any existing record, calls Init to bind the
 * widgets and fill the spinners, and then applies the mode. Edits are gathered into the shared
 * mNodeCCTV by saveDataCCTV, which also builds the pan/zoom HTTP command URLs from per-type
 * templates. The save button and the test button both call saveDataCCTV first. The test button
 * then tears down and restarts two LibVLC RTSP previews (sub and main address), and
 * OnStop/OnResume pause and resume those previews.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;

using Android.Views;
using Android.Content;

using PelteLin.Common;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelteLin.Models;
using PelteLin.REST;
using LibVLCSharp.Shared;
using Android.Text;
using Android.Runtime;
using Android.Webkit;
using Android.Views.InputMethods;
using VideoView = LibVLCSharp.Platforms.Android.VideoView;
using Dialog = Android.App.Dialog;

namespace PelteLin.SubActivity.CCTV
{
    /// <summary>
    /// Started with the string extras "mode" and "cr_time" and the int extra "addr". On a
    /// successful save or delete it returns Result.Ok to the caller.
    /// </summary>
    [Activity(Label = "CCTVAdd", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Add : Activity
    {
        /// <summary>
        /// Stays empty in the code shown. It is passed as the first argument when the gateway
        /// spinners are filled.
        /// </summary>
        private string mMacAddress = string.Empty;
        /// <summary>
        /// Code-dictionary entries of type CCTV_TYPE that back mCboCCTVType. OnCreate searches this
        /// list by Key to find the spinner position of a stored record's type.
        /// </summary>
        private List<NodeCode> mListCCTVType = new List<NodeCode>();
        public ProgressBar progressBar;

        private Spinner mCboCCTVType;
        private Spinner cboGateway;
        private CheckBox chkGatewayWanIPSync;

        private EditText edtCCTVAddressSub;

        private EditText edtCCTVAddressMain;
        private EditText mEdtCCTVName;
        private EditText mEdtCCTVUserID;
        private EditText mEdtCCTVUserPassword;
        private EditText mEdtChannel;
        private EditText mEdtCCTVUrl;
        private EditText mEdtCommandUrl;
        /// <summary>
        /// The working record. It is loaded from DMLUser.GetCCTV when "cr_time" is given, and
        /// saveDataCCTV overwrites it from the form before every save and every stream test.
        /// </summary>
        private NodeCCTV mNodeCCTV = new NodeCCTV();
        /// <summary>
        /// The gateway last picked in a gateway spinner. Its mac_address becomes cctvURLRef when
        /// the WAN IP sync box is checked at save time.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        /// <summary>
        /// The type last reported by MCboCCTVType_ItemSelected. saveDataCCTV stores its Key as
        /// cctvType, and CCTVStartSub reads its groupKey when it sets the audio option.
        /// </summary>
        private NodeCode mCCTVType = new NodeCode();
        /// <summary>
        /// Sub-codes of the selected type, reloaded on every type change. Each entry's subKey names
        /// a direction or "CCTV", and its codeValue is a format template for a command URL.
        /// </summary>
        private List<NodeCode> mListCCTVTypeSub = new List<NodeCode>();
        private Button mBtnLeft;
        private Button mBtnRight;
        private Button mBtnUp;
        private Button mBtnDown;
        private Button mBtnLeft2;
        private Button mBtnRight2;
        private Button mBtnUp2;
        private Button mBtnDown2;
        private WebView mWebView;
        private WebView mWebView2;
        private VideoView mVideoView;
        private VideoView mVideoView2;
        /// <summary>
        /// The LibVLC instances are replaced by CCTVStart on every start. CCTVStopSub disposes the
        /// instance it is given.
        /// </summary>
        private LibVLC mLibVLC = new LibVLC();
        private LibVLC mLibVLC2 = new LibVLC();
        private Media mMedia;
        private Media mMedia2;
        /// <summary>
        /// Set in OnStop when either preview was playing, and consumed once in OnResume to restart
        /// the streams.
        /// </summary>
        private bool mPlayOnResume;
        private string mMode = string.Empty;
        /// <summary>
        /// Defaults to ADD and stays ADD if parsing the "mode" extra fails. ButtonRight_Click
        /// switches on this enum, while the title logic compares the raw mMode string.
        /// </summary>
        private Const.eMode mEnumMode = Const.eMode.ADD;
        private string mStoreID = string.Empty;
        /// <summary>
        /// The record key taken from "cr_time". It is used to load the record, and it is the key
        /// for UpdateCCTV and DeleteCCTV.
        /// </summary>
        private string mCCTVCRTime = string.Empty;
        /// <summary>
        /// Taken from the "addr" extra and copied into mNodeCCTV.addr by saveDataCCTV.
        /// </summary>
        private int mAddr = 0;

        private ImageView MenuLeft;
        private ImageView MenuRight;

        /// <summary>
        /// The order is fixed. Extras and the stored record must be read before Init, because Init
        /// marks the gateway list with mNodeCCTV.cctvURLRef. Init must finish before any listener
        /// is attached, because until then the widget fields are null.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.xml_cctv_add);
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                var mTvTitle = FindViewById<TextView>(Resource.Id.textView_title);

                try
                {
                    // Any failure while reading extras is only printed. For example, a missing
                    // "mode" makes Enum.Parse throw before GetCCTV runs, so mNodeCCTV stays empty
                    // and mMode stays null. The mode check below then falls to its last branch and
                    // finishes the activity.
                    mMode = Intent.GetStringExtra("mode");
                    mCCTVCRTime = Intent.Extras.GetString("cr_time");
                    mAddr = Intent.Extras.GetInt("addr");
                    // Enum.Parse here is case-sensitive. The extra must match a Const.eMode name
                    // exactly, such as "UPDATE", and the same names are compared as strings
                    // further down.
                    mEnumMode = (Const.eMode)Enum.Parse(typeof(Const.eMode), mMode);

                    // A record is loaded only when "cr_time" is non-null and non-empty. Otherwise
                    // the form starts from a fresh NodeCCTV.
                    if ((mCCTVCRTime != null) && (mCCTVCRTime != string.Empty))
                    {
                        mNodeCCTV = DMLUser.GetCCTV(mCCTVCRTime);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                }

                // BUTTON
                MenuLeft = FindViewById<ImageView>(Resource.Id.view_menuLeft);
                MenuRight = FindViewById<ImageView>(Resource.Id.view_menuRight);
                MenuRight.SetBackgroundResource(Resource.Drawable.remote_ico_save);
                MenuLeft.SetBackgroundResource(Resource.Drawable.selector_button_prev);
                MenuLeft.Click += BtnMenuLeft_Click;
                MenuRight.Click += ButtonRight_Click;

                var btnCreateURL = FindViewById<Button>(Resource.Id.buttonOk);
                btnCreateURL.Click += BtnCreateURL_Click;

                var btnCCTVTest = FindViewById<Button>(Resource.Id.buttonMoitor);
                btnCCTVTest.Click += BtnCCTVTest_Click;

                // INIT

                Init();

                // LISTENER
                mCboCCTVType.ItemSelected += MCboCCTVType_ItemSelected;
            
                mBtnLeft.Click += MBtnLeft_Click;
                mBtnRight.Click += MBtnRight_Click;
                mBtnUp.Click += MBtnUp_Click;
                mBtnDown.Click += MBtnDown_Click;

                mBtnLeft2.Click += MBtnLeft_Click;
                mBtnRight2.Click += MBtnRight_Click;
                mBtnUp2.Click += MBtnUp_Click;
                mBtnDown2.Click += MBtnDown_Click;

                // Copies the loaded record into the form. The type listener is attached before
                // this, so the SetSelection call lets MCboCCTVType_ItemSelected reload the
                // sub-code list and the address hints for the stored type.
                if ((mCCTVCRTime != null) && (mCCTVCRTime != string.Empty))
                {
                    // The stored cctvType is matched against each entry's Key, and that entry's
                    // position selects the spinner row.
                    mCCTVType = mListCCTVType.Find(n => n.Key == mNodeCCTV.cctvType);
                    mCboCCTVType.SetSelection(mCCTVType.position);
                    mEdtChannel.Text = mNodeCCTV.cctvChannel;
                    mEdtCCTVName.Text = mNodeCCTV.cctvName;
                    mEdtCCTVUrl.Text = mNodeCCTV.cctvURL;
                    mEdtCommandUrl.Text = mNodeCCTV.commandURL;
                    mEdtCCTVUserID.Text = mNodeCCTV.cctvUserID;
                    mEdtCCTVUserPassword.Text = mNodeCCTV.cctvUserPassword;
                    edtCCTVAddressSub.Text = mNodeCCTV.cctvAddressSub;
                    edtCCTVAddressMain.Text = mNodeCCTV.cctvAddressMain;
                    // The box is checked exactly when the stored record has a non-empty
                    // cctvURLRef. Changing it here raises ChkGatewayWanIPSync_CheckedChange, which
                    // rebuilds the gateway spinner.
                    chkGatewayWanIPSync.Checked = mNodeCCTV.cctvURLRef != "" ? true : false;
                }

                // The title and the editability follow the mode string. DELETE shows every field
                // read-only, and any unknown mode raises an alert and closes the screen.
                if (mMode == Const.eMode.UPDATE.ToString())
                {
                    mTvTitle.Text = "CCTV RTSP 정보 수정";
                }
                else if (mMode == Const.eMode.DELETE.ToString())
                {
                    mTvTitle.Text = "CCTV RTSP 삭제";

                    // In delete mode every input is disabled and given a transparent background.
                    // The values stay visible for the confirmation dialog, but nothing can be
                    // edited.
                    mCboCCTVType.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mCboCCTVType.Enabled = false;
                    mEdtChannel.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtChannel.Enabled = false;
                    mEdtCCTVName.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtCCTVName.Enabled = false;
                    mEdtCCTVUrl.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtCCTVUrl.Enabled = false;
                    mEdtCommandUrl.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtCommandUrl.Enabled = false;
                    mEdtCCTVUserID.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtCCTVUserID.Enabled = false;
                    mEdtCCTVUserPassword.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtCCTVUserPassword.Enabled = false;
                    mEdtCCTVUserPassword.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    mEdtCCTVUserPassword.Enabled = false;
                    edtCCTVAddressSub.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    edtCCTVAddressSub.Enabled = false;
                    edtCCTVAddressMain.SetBackgroundResource(Resource.Drawable.TransparentBlack);
                    edtCCTVAddressMain.Enabled = false;
                    chkGatewayWanIPSync.Enabled = false;
                    cboGateway.Enabled = false;
                }
                else if (mMode == Const.eMode.ADD.ToString())
                {
                    mTvTitle.Text = "CCTV RTSP 추가";
                }
                else if (mMode == Const.eMode.COPY.ToString())
                {
                    mTvTitle.Text = "CCTV RTSP 추가";
                }
                else
                {
                    // Reached for a null or unrecognised mode. The alert is raised and Finish is
                    // called straight away.
                    FuncLog.Alert(this, "잘못된 접근 방식입니다.");

                    this.Finish();
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

       
        private void BtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent();

                LinearLayout viewGroup = new LinearLayout(this);

                Spinner mSpinner;
                mSpinner = new Spinner(this);

                CheckBox mCheckBox;

                AndroidX.AppCompat.App.AlertDialog.Builder builder =
                    new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                Dialog alert = new Dialog(this);
                View focusView = new View(this);

                mCheckBox = new CheckBox(this);
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);

                builder.SetMessage("게이트웨이 WAN IP 가져오기");

                FuncWidgets.SpinnerList(ref mSpinner, GravityFlags.Center, 100, 30, 100, 30, 50);
                FuncControl.SpinnerGatewayList_Mark(mMacAddress, ref mSpinner, this, false, mNodeCCTV.cctvURLRef, true);

                FuncWidgets.LinearLayoutVertical(ref viewGroup, 10, 10, 10, 10);

                mCheckBox.Text = "게이트웨이 WAN IP 동기화";

                if (mNodeCCTV.cctvURLRef != "")
                {
                    mCheckBox.Checked = true;
                }

                viewGroup.AddView(mSpinner);
                viewGroup.AddView(mCheckBox);

                builder.SetView(viewGroup);
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                builder.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    mNodeGateway = (NodeGateway)mSpinner.SelectedItem;

                    if (mNodeGateway.remoteIP != string.Empty)
                    {
                        if (mEdtCCTVUrl.Text != string.Empty)
                        {
                            int findColon = mEdtCCTVUrl.Text.IndexOf(":");

                            if (findColon != -1)
                            {
                                string endIP = mEdtCCTVUrl.Text.Substring(findColon);

                                mEdtCCTVUrl.Text = string.Format("{0}{1}", mNodeGateway.remoteIP, endIP);
                            }
                            else
                            {
                                mEdtCCTVUrl.Text = mNodeGateway.remoteIP;
                            }
                        }
                        else
                        {
                            mEdtCCTVUrl.Text = mNodeGateway.remoteIP;
                        }
                    }

                    if (!mCheckBox.Checked)
                    {
                        mNodeGateway = new NodeGateway("", false);
                        mNodeCCTV.cctvURLRef = "";
                    }
                    else
                    {
                        mNodeCCTV.cctvURLRef = mNodeGateway.mac_address;
                    }
                });

                builder.SetNegativeButton("취소", (senderAlert, args) =>
                {
                    imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                });

                alert = builder.Create();
                alert.Show();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds every widget and fills both spinners. Both VideoViews get a MediaPlayer up front,
        /// so OnStop and CCTVStop find a player even if no test was run.
        /// </summary>
        private void Init()
        {
            try
            {
                mCboCCTVType = FindViewById<Spinner>(Resource.Id.spn_cctvType);
                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                cboGateway.ItemSelected += CboGateway_ItemSelected;
                // Fills the gateway spinner, passing the stored cctvURLRef so the builder can mark
                // the gateway that is already linked. The ItemSelected handler is attached first,
                // so the initial selection also reaches CboGateway_ItemSelected.
                FuncControl.SpinnerGatewayList_Mark(mMacAddress, ref cboGateway, this, false, mNodeCCTV.cctvURLRef, true);
                chkGatewayWanIPSync = FindViewById<CheckBox>(Resource.Id.chkGatewayWanIPSync);
                chkGatewayWanIPSync.CheckedChange += ChkGatewayWanIPSync_CheckedChange;

                // Loads the CCTV type list from the local code dictionary and binds it to the type
                // spinner, left-aligned.
                mListCCTVType = DMLInfo.CodeDictionary(Const.eCodeType.CCTV_TYPE);
                FuncControl.SpinnerCode(mListCCTVType, ref mCboCCTVType, this, false, "", "", Const.eAlignH.Left);
                mEdtCCTVUrl = FindViewById<EditText>(Resource.Id.edt_cctvUrl);
                mEdtCommandUrl = FindViewById<EditText>(Resource.Id.edt_commandUrl);
                edtCCTVAddressSub = FindViewById<EditText>(Resource.Id.edtCCTVAddressSub);
                edtCCTVAddressMain = FindViewById<EditText>(Resource.Id.edtCCTVAddressMain);
                edtCCTVAddressSub.TextChanged += MEdtCCTVAddress_TextChanged;
                edtCCTVAddressMain.TextChanged += MEdtCCTVAddress2_TextChanged;
                mEdtCCTVName = FindViewById<EditText>(Resource.Id.edt_cctvName);
                mEdtCCTVUserID = FindViewById<EditText>(Resource.Id.edt_cctvUserID);
                mEdtCCTVUserPassword = FindViewById<EditText>(Resource.Id.edt_cctvUserPassword);
                mEdtChannel = FindViewById<EditText>(Resource.Id.edt_channel);

                mWebView = FindViewById<WebView>(Resource.Id.webView);
                mVideoView = FindViewById<VideoView>(Resource.Id.videoView);
                mWebView2 = FindViewById<WebView>(Resource.Id.webView2);
                mVideoView2 = FindViewById<VideoView>(Resource.Id.videoView2);
                // Gives each preview a MediaPlayer before any stream exists. CCTVStartSub replaces
                // these players when playback starts.
                mVideoView.MediaPlayer = new MediaPlayer(mLibVLC);
                mVideoView2.MediaPlayer = new MediaPlayer(mLibVLC);

                mBtnLeft = FindViewById<Button>(Resource.Id.btnLeft);
                mBtnRight = FindViewById<Button>(Resource.Id.btnRight);
                mBtnUp = FindViewById<Button>(Resource.Id.btnUp);
                mBtnDown = FindViewById<Button>(Resource.Id.btnDown);

                mBtnLeft2 = FindViewById<Button>(Resource.Id.btnLeft2);
                mBtnRight2 = FindViewById<Button>(Resource.Id.btnRight2);
                mBtnUp2 = FindViewById<Button>(Resource.Id.btnUp2);
                mBtnDown2 = FindViewById<Button>(Resource.Id.btnDown2);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Rebuilds the gateway spinner with the stored cctvURLRef each time the sync box changes.
        /// The two branches differ only in the last flag passed to
        /// FuncControl.SpinnerGatewayList_Mark.
        /// </summary>
        private void ChkGatewayWanIPSync_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                if (e.IsChecked == false)
                {
                    FuncControl.SpinnerGatewayList_Mark("", ref cboGateway, this, false, this.mNodeCCTV.cctvURLRef, true);
                    // Unchecking also moves the spinner back to its first row. That raises
                    // CboGateway_ItemSelected for that row, but saveDataCCTV still clears
                    // cctvURLRef while the box is unchecked.
                    cboGateway.SetSelection(0);
                }
                else
                {
                    FuncControl.SpinnerGatewayList_Mark("", ref cboGateway, this, false, this.mNodeCCTV.cctvURLRef, false);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Applies a chosen gateway's WAN address to the camera URL field and records the gateway's
        /// MAC as the reference.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;

                if (mNodeGateway.remoteIP != string.Empty)
                {
                    if (mEdtCCTVUrl.Text != string.Empty)
                    {
                        int findColon = mEdtCCTVUrl.Text.IndexOf(":");

                        if (findColon != -1)
                        {
                            string endIP = mEdtCCTVUrl.Text.Substring(findColon);

                            mEdtCCTVUrl.Text = string.Format("{0}{1}", mNodeGateway.remoteIP, endIP);
                        }
                        else
                        {
                            mEdtCCTVUrl.Text = mNodeGateway.remoteIP;
                        }
                    }
                    else
                    {
                        mEdtCCTVUrl.Text = mNodeGateway.remoteIP;
                    }
                }

                // Set on every selection, even when remoteIP is empty. saveDataCCTV recomputes
                // cctvURLRef from the checkbox anyway, so this value only lasts until the next
                // save or test.
                mNodeCCTV.cctvURLRef = mNodeGateway.mac_address;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// An async void override. The base call runs first, and any exception from the teardown is
        /// logged rather than raised.
        /// </summary>
        protected override async void OnStop()
        {
            base.OnStop();

            try
            {
                // Streams that were playing start again when the screen comes back.
                mPlayOnResume = mVideoView?.MediaPlayer?.IsPlaying == true || mVideoView2?.MediaPlayer?.IsPlaying == true;
                // CCTVStop returns once the teardown actions are posted. Each posted action has
                // already captured its player, so detaching the players below does not stop them
                // from being stopped and disposed.
                await CCTVStop();

                if (mVideoView != null)
                {
                    if(mVideoView.MediaPlayer != null)
                        mVideoView.MediaPlayer = null;
                }

                if (mVideoView2 != null)
                {
                    if(mVideoView2.MediaPlayer != null)
                        mVideoView2.MediaPlayer = null;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// The two sets of direction buttons share these handlers. Each handler vibrates briefly
        /// and sends a GET request to the matching mNodeCCTV command URL with a 3000 timeout.
        /// </summary>
        private void MBtnDown_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);
                // The command URLs hold whatever the loaded record held, or whatever the last
                // saveDataCCTV call built. On a new record, before any test or save, they are
                // empty.
                FuncHttpUtilManager.GetWebRequst(mNodeCCTV.commandDown, 3000);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MBtnUp_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                FuncHttpUtilManager.GetWebRequst(mNodeCCTV.commandUp, 3000);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MBtnRight_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                FuncHttpUtilManager.GetWebRequst(mNodeCCTV.commandRight, 3000);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MBtnLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                FuncHttpUtilManager.GetWebRequst(mNodeCCTV.commandLeft, 3000);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs a live preview of both addresses. It needs internet access, shows the progress bar
        /// and hides the keyboard. It then saves the form so the pan buttons use the current
        /// settings, and restarts the streams.
        /// </summary>
        private async void BtnCCTVTest_Click(object sender, EventArgs e)
        {
            try
            {
                var networkState = FuncNetwork.isNetworkState(this);

                // Without internet access the method returns before the progress bar is shown, so
                // nothing else happens.
                if (networkState != NetworkAccess.Internet) return;

                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                }

                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(edtCCTVAddressSub.WindowToken, 0); //hide keyboard

                NodeCode mCCTVType = (NodeCode)mCboCCTVType.SelectedItem;
                // Called before streaming so that mNodeCCTV, and with it the pan/zoom command
                // URLs, match the form while the preview runs.
                saveDataCCTV(mCCTVType);

                string codeValue = edtCCTVAddressSub.Text;
                string codeValue2 = edtCCTVAddressMain.Text;

                // Stop only posts the teardown, which runs 10 ms later on the main looper. The
                // one-second wait gives it time to dispose the old players and LibVLC instances
                // before CCTVStart creates new ones.
                await CCTVStop();
                await Task.Delay(1000);
                await CCTVStart();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Gone; //hide when the process is over
            }
        }

        /// <summary>
        /// Tears down the sub preview and then the main preview. CCTVStopSub holds no awaits, so
        /// this completes as soon as both teardowns are posted.
        /// </summary>
        private async Task CCTVStop()
        {
            try
            {
                await CCTVStopSub(mVideoView, mLibVLC, mMedia);
                await CCTVStopSub(mVideoView2, mLibVLC2, mMedia2);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Reads both addresses from the form, looks the VideoViews up again and creates fresh
        /// LibVLC instances. It then schedules playback on each view: sub address on the first,
        /// main address on the second.
        /// </summary>
        private async Task CCTVStart()
        {
            try
            {
                string cctvAddressSub = edtCCTVAddressSub.Text;
                string cctvAddressMain = edtCCTVAddressMain.Text;

                // The views are looked up again because CCTVStopSub disposes the VideoView objects
                // it was given.
                mVideoView = FindViewById<VideoView>(Resource.Id.videoView);
                mVideoView2 = FindViewById<VideoView>(Resource.Id.videoView2);

                // New instances are needed because the previous ones were disposed by the stop
                // path.
                mLibVLC = new LibVLC();
                mLibVLC2 = new LibVLC();

                await CCTVStartSub(mVideoView, mLibVLC, mMedia, cctvAddressSub);
                await CCTVStartSub(mVideoView2, mLibVLC2, mMedia2, cctvAddressMain);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// All player work is posted to the main looper with a 300 ms delay, so this returns before
        /// playback starts. The media is built from the address with the login from the form and a
        /// fixed set of RTSP and caching options.
        /// </summary>
        private async Task CCTVStartSub(VideoView videoView, LibVLC libVLC, Media media, string cctvAddress)
        {
            try
            {
                // The lambda builds the player and the media when it runs, so it uses the user ID,
                // password and selected type as they stand at that moment.
                Handler handler = new Handler(Looper.MainLooper);
                Action myAction = () =>
                {
                    videoView.Visibility = ViewStates.Visible;

                    MediaPlayer mediaPlayer = new MediaPlayer(libVLC);
                    videoView.MediaPlayer = mediaPlayer;

                    media = new Media(libVLC, cctvAddress, FromType.FromLocation);

                    if (mCCTVType != null)
                    {
                        if (mCCTVType.groupKey != "NOAUDIO")
                            media.AddOption(":no-audio");
                    }
                    // The user ID and password fields are sent as RTSP credentials. An empty field
                    // produces an option with an empty value.
                    media.AddOption(string.Format(":rtsp-user={0}", mEdtCCTVUserID.Text));
                    media.AddOption(string.Format(":rtsp-pwd={0}", mEdtCCTVUserPassword.Text));
                    media.AddOption(":quiet");
                    // Forces RTSP over TCP. The buffer, caching, jitter and timeout values that
                    // follow are fixed strings, not taken from settings.
                    media.AddOption(":rtsp-tcp");
                    media.AddOption(":rtsp-frame-buffer-size=250000");
                    media.AddOption(":network-caching=1000");
                    media.AddOption(":configuration");
                    media.AddOption(":file-caching=500");
                    media.AddOption(":clock-jitter=40");
                    media.AddOption(":rtsp-timeout=1");
                    media.AddOption(":ipv4-timeout=1000");

                    // Playback is muted right after it starts, whatever audio options were set.
                    videoView.MediaPlayer.Play(media);
                    videoView.MediaPlayer.Mute = true;

                    // Removing the handler before adding it keeps exactly one subscription on this
                    // player.
                    videoView.MediaPlayer.PositionChanged -= MediaPlayer_PositionChanged;
                    videoView.MediaPlayer.PositionChanged += MediaPlayer_PositionChanged;
                };

                handler.PostDelayed(myAction, 300);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Stops and releases one preview. The teardown is posted to the main looper 10 ms later
        /// and only when the view has a player. The player is captured before posting so the action
        /// still reaches it if the field is cleared first.
        /// </summary>
        private async Task CCTVStopSub(VideoView videoView, LibVLC libVLC, Media media)
        {
            try
            {
                if (videoView != null)
                {
                    if (videoView.MediaPlayer != null)
                    {
                        // Captured here because OnStop sets videoView.MediaPlayer to null right
                        // after CCTVStop returns, which happens before this action runs.
                        MediaPlayer player = videoView.MediaPlayer;
                        Handler handler = new Handler(Looper.MainLooper);
                        Action myAction = () =>
                        {
                            if (videoView != null)
                            {
                                if (player != null)
                                {
                                    if (player.IsPlaying)
                                    {
                                        player.Stop();
                                    }
                                }

                                // The LibVLC instance is disposed before the media and the player.
                                // A new instance must be created before the next playback, which
                                // CCTVStart does.
                                if (libVLC != null)
                                {
                                    libVLC.Dispose();
                                }

                                if (media != null)
                                {
                                    media.Dispose();
                                }

                                if (player != null)
                                {
                                    player.PositionChanged -= MediaPlayer_PositionChanged;
                                    player.Pause();

                                    // The view is detached from the player first. The player is
                                    // then disposed on a pool thread, off the main thread.
                                    MediaPlayer toDispose = player;

                                    videoView.MediaPlayer = null;

                                    // Disposal is queued rather than awaited, so the caller does
                                    // not wait for the player to finish releasing.
                                    Task.Run(() =>
                                    {
                                        toDispose?.Dispose();
                                    });
                                }

                                if (videoView != null)
                                {
                                    videoView.Dispose();
                                }

                                libVLC = null;
                                media = null;
                                videoView.MediaPlayer = null;
                                videoView = null;
                            }
                        };

                        handler.PostDelayed(myAction, 10);
                    }

                    // Clears only the method's own parameters. The class fields mLibVLC, mLibVLC2
                    // and the view fields keep their references until CCTVStart assigns new ones.
                    libVLC = null;
                    media = null;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        /// <summary>
        /// Hides the progress bar on every position update from a preview player. Both previews
        /// subscribe this handler.
        /// </summary>
        private void MediaPlayer_PositionChanged(object sender, MediaPlayerPositionChangedEventArgs e)
        {
            FuncLog.LogWrite("MediaPlayer_PositionChanged1");

            try
            {
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MediaPlayer2_PositionChanged(object sender, MediaPlayerPositionChangedEventArgs e)
        {
            FuncLog.LogWrite("MediaPlayer_PositionChanged2");

            try
            {
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Remembers the chosen type and loads its sub-codes, which saveDataCCTV later turns into
        /// command URLs. Both address fields show the type's codeValue3 as a hint.
        /// </summary>
        private void MCboCCTVType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                FuncLog.LogWrite("");

                mCCTVType = (NodeCode)((Spinner)sender).SelectedItem;

                // The sub-codes are keyed by the type's codeType and Key. An empty result makes
                // every getCommand call return an empty string.
                mListCCTVTypeSub = DMLInfo.CodeDictionarySub(mCCTVType.codeType, mCCTVType.Key);

                edtCCTVAddressSub.Hint = mCCTVType.codeValue3;
                edtCCTVAddressMain.Hint = mCCTVType.codeValue3;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MCboCCTVAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var item = ((Spinner)sender).SelectedItem.ToString();

            mAddr = FuncMath.Vali(item);
        }

        private void MEdtCCTVAddress2_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void MEdtCCTVAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Finish does not return, so the stream-restart check still runs after a restart request.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // When FuncSystem.IsRestartApp reports true, the screen closes itself.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                if (mPlayOnResume)
                {
                    mPlayOnResume = false;
                    // Fire-and-forget restart. CCTVStart catches and logs its own errors, and the
                    // flag is cleared first so the restart happens once per stop.
                    _ = CCTVStart();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Builds the main stream address from the selected type's codeValue2 format template,
        /// derives the sub address from it, and then saves the form into mNodeCCTV.
        /// </summary>
        private void BtnCreateURL_Click(object sender, EventArgs e)
        {
            Vibrator vib = (Vibrator)GetSystemService(Context.VibratorService);
            vib.Vibrate(30);

            try
            {
                NodeCode selectedCCTVType = (NodeCode)mCboCCTVType.SelectedItem;

                string ipAddress = string.Empty;

                ipAddress = string.Format("{0}", mEdtCCTVUrl.Text);

                if (selectedCCTVType.codeValue2.ToLower().IndexOf("rtsp") >= 0)
                {
                    // Templates with a {1} placeholder also get the channel. Without one, only the
                    // host text is inserted.
                    if (selectedCCTVType.codeValue2.IndexOf("{1}") >= 0)
                    {
                        edtCCTVAddressMain.Text = string.Format(selectedCCTVType.codeValue2, ipAddress, mEdtChannel.Text);
                    }
                    else
                    {
                        edtCCTVAddressMain.Text = string.Format(selectedCCTVType.codeValue2, ipAddress);
                    }
                }
                else if (selectedCCTVType.codeValue2.ToLower().IndexOf("http") >= 0)
                {
                    // HTTP templates take URL, user ID and password as {0}–{2}, and the channel
                    // too when {3} is present.
                    if (selectedCCTVType.codeValue2.IndexOf("{3}") >= 0)
                    {
                        edtCCTVAddressMain.Text = string.Format(selectedCCTVType.codeValue2, mEdtCCTVUrl.Text, mEdtCCTVUserID.Text, mEdtCCTVUserPassword.Text, mEdtChannel.Text);
                    }
                    else
                    {
                        edtCCTVAddressMain.Text = string.Format(selectedCCTVType.codeValue2, mEdtCCTVUrl.Text, mEdtCCTVUserID.Text, mEdtCCTVUserPassword.Text);
                    }
                }

                // For these types the sub address is the main address with its last character
                // replaced. For example, a main address ending "…101" gives a sub address ending
                // "…102" for HIKVISION. An empty main address makes Substring throw, which is
                // logged and skips saveDataCCTV.
                if (selectedCCTVType.codeValue == Const.eCCTVType.HIKVISION.ToString())
                {
                    edtCCTVAddressSub.Text = edtCCTVAddressMain.Text.Substring(0, edtCCTVAddressMain.Text.Length - 1) + "2";
                }
                else if (selectedCCTVType.codeValue == Const.eCCTVType.DAHUA_HCVR.ToString())
                {
                    edtCCTVAddressSub.Text = edtCCTVAddressMain.Text.Substring(0, edtCCTVAddressMain.Text.Length - 1) + "1";
                }
                else if (selectedCCTVType.codeValue == Const.eCCTVType.NETCURY_NTI_300FW.ToString())
                {
                    edtCCTVAddressSub.Text = edtCCTVAddressMain.Text.Substring(0, edtCCTVAddressMain.Text.Length - 1) + "3";
                }
                else if (selectedCCTVType.codeValue == "NETCURY_NTI-300FW")
                {
                    edtCCTVAddressSub.Text = edtCCTVAddressMain.Text.Substring(0, edtCCTVAddressMain.Text.Length - 1) + "3";
                }
                else
                {
                    // Any other type streams the same address for sub and main.
                    edtCCTVAddressSub.Text = edtCCTVAddressMain.Text;
                }

                // Saving here keeps mNodeCCTV in step with the generated addresses, so the pan
                // buttons and a later save see them.
                saveDataCCTV(selectedCCTVType);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Copies every form field into mNodeCCTV and rebuilds the command URLs. The type key
        /// stored comes from the field mCCTVType. The parameter is used only to choose how the
        /// command templates are formatted.
        /// </summary>
        private void saveDataCCTV(NodeCode nodeCCTVType)
        {
            try
            {
                mNodeCCTV.addr = mAddr;
                mNodeCCTV.cctvChannel = mEdtChannel.Text;
                mNodeCCTV.cctvName = mEdtCCTVName.Text;
                mNodeCCTV.cctvURL = mEdtCCTVUrl.Text;

                // The gateway reference is kept only while the sync box is checked. Unchecking it
                // at save time always clears cctvURLRef.
                if (chkGatewayWanIPSync.Checked)
                {
                    mNodeCCTV.cctvURLRef = mNodeGateway.mac_address;
                }
                else
                {
                    mNodeCCTV.cctvURLRef = string.Empty;
                }
                mNodeCCTV.commandURL = mEdtCommandUrl.Text;
                mNodeCCTV.cctvUserID = mEdtCCTVUserID.Text;
                mNodeCCTV.cctvUserPassword = mEdtCCTVUserPassword.Text;
                mNodeCCTV.cctvType = mCCTVType.Key;
                mNodeCCTV.cctvComments = mEdtCCTVName.Text;
                mNodeCCTV.cctvAddressSub = edtCCTVAddressSub.Text;
                mNodeCCTV.cctvAddressMain = edtCCTVAddressMain.Text;

                // Commands are built only when a command URL is entered. An empty command URL
                // clears all eleven command fields instead.
                if (mNodeCCTV.commandURL != string.Empty)
                {
                    try
                    {
                        // Uses the sub-code whose subKey is "CCTV", formatted with command URL,
                        // user ID and password. If no such entry exists, Find returns null, the
                        // exception is logged and commandAddress becomes empty.
                        mNodeCCTV.commandAddress = mListCCTVTypeSub.Find(n => n.subKey == Const.eDirection.CCTV.ToString()).codeValue;
                        mNodeCCTV.commandAddress = string.Format(mNodeCCTV.commandAddress, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                        mNodeCCTV.commandAddress = String.Empty;
                    }
                    // A missing direction template gives an empty string from getCommand, and
                    // formatting an empty template stays empty.
                    try
                    {
                        mNodeCCTV.commandLeft = getCommand(mListCCTVTypeSub, Const.eDirection.LEFT);
                        mNodeCCTV.commandRight = getCommand(mListCCTVTypeSub, Const.eDirection.RIGHT);
                        mNodeCCTV.commandUp = getCommand(mListCCTVTypeSub, Const.eDirection.UP);
                        mNodeCCTV.commandDown = getCommand(mListCCTVTypeSub, Const.eDirection.DOWN);
                        mNodeCCTV.commandStop = getCommand(mListCCTVTypeSub, Const.eDirection.STOP);
                        mNodeCCTV.commandZoomIn = getCommand(mListCCTVTypeSub, Const.eDirection.ZOOM_IN);
                        mNodeCCTV.commandZoomOut = getCommand(mListCCTVTypeSub, Const.eDirection.ZOOM_OUT);

                        // The switch picks the format arguments by type. IR-IPC-2013A gets the
                        // password Base64-encoded, HIKVISION gets the command URL and channel, and
                        // every other type gets command URL, user ID and plain password.
                        switch (nodeCCTVType.codeValue)
                        {
                            case "IR-IPC-2013A":
                                mNodeCCTV.commandLeft = string.Format(mNodeCCTV.commandLeft, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                mNodeCCTV.commandRight = string.Format(mNodeCCTV.commandRight, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                mNodeCCTV.commandUp = string.Format(mNodeCCTV.commandUp, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                mNodeCCTV.commandDown = string.Format(mNodeCCTV.commandDown, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                mNodeCCTV.commandStop = string.Format(mNodeCCTV.commandStop, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                mNodeCCTV.commandZoomIn = string.Format(mNodeCCTV.commandZoomIn, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                mNodeCCTV.commandZoomOut = string.Format(mNodeCCTV.commandZoomOut, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, FuncHttpUtilManager.Base64Encode(mNodeCCTV.cctvUserPassword));
                                break;

                            case "HIKVISION":
                                // HIKVISION templates use {0} for the command URL and {1} for the
                                // channel. A template with a higher placeholder would throw here
                                // and be logged, leaving the remaining commands as raw templates.
                                mNodeCCTV.commandLeft = string.Format(mNodeCCTV.commandLeft, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                mNodeCCTV.commandRight = string.Format(mNodeCCTV.commandRight, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                mNodeCCTV.commandUp = string.Format(mNodeCCTV.commandUp, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                mNodeCCTV.commandDown = string.Format(mNodeCCTV.commandDown, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                mNodeCCTV.commandStop = string.Format(mNodeCCTV.commandStop, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                mNodeCCTV.commandZoomIn = string.Format(mNodeCCTV.commandZoomIn, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                mNodeCCTV.commandZoomOut = string.Format(mNodeCCTV.commandZoomOut, mNodeCCTV.commandURL, mNodeCCTV.cctvChannel);
                                break;

                            default:
                                mNodeCCTV.commandLeft = string.Format(mNodeCCTV.commandLeft, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                mNodeCCTV.commandRight = string.Format(mNodeCCTV.commandRight, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                mNodeCCTV.commandUp = string.Format(mNodeCCTV.commandUp, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                mNodeCCTV.commandDown = string.Format(mNodeCCTV.commandDown, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                mNodeCCTV.commandStop = string.Format(mNodeCCTV.commandStop, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                mNodeCCTV.commandZoomIn = string.Format(mNodeCCTV.commandZoomIn, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                mNodeCCTV.commandZoomOut = string.Format(mNodeCCTV.commandZoomOut, mNodeCCTV.commandURL, mNodeCCTV.cctvUserID, mNodeCCTV.cctvUserPassword);
                                break;
                        }

                        // There is no separate stop template per direction. Each direction's stop
                        // command is the one shared STOP command.
                        mNodeCCTV.commandLeftStop = mNodeCCTV.commandStop;
                        mNodeCCTV.commandRightStop = mNodeCCTV.commandStop;
                        mNodeCCTV.commandUpStop = mNodeCCTV.commandStop;
                        mNodeCCTV.commandDownStop = mNodeCCTV.commandStop;
                    }
                    catch (Exception ex2)
                    {
                        FuncLog.LogWrite(ex2);
                    }
                }
                else
                {
                    // Clears all commands, so the pan buttons request empty URLs until a command
                    // URL is entered.
                    mNodeCCTV.commandLeft = string.Empty;
                    mNodeCCTV.commandRight = string.Empty;
                    mNodeCCTV.commandUp = string.Empty;
                    mNodeCCTV.commandDown = string.Empty;
                    mNodeCCTV.commandStop = string.Empty;
                    mNodeCCTV.commandLeftStop = string.Empty;
                    mNodeCCTV.commandRightStop = string.Empty;
                    mNodeCCTV.commandUpStop = string.Empty;
                    mNodeCCTV.commandDownStop = string.Empty;
                    mNodeCCTV.commandZoomIn = string.Empty;
                    mNodeCCTV.commandZoomOut = string.Empty;
                }
            }
            catch (Exception ex3)
            {
                FuncLog.LogWrite(ex3);
            }
        }

        /// <summary>
        /// Returns the codeValue of the first entry whose subKey equals the direction name, such as
        /// "LEFT". It returns an empty string when there is no match or when the lookup throws.
        /// </summary>
        private string getCommand(List<NodeCode> nodeCodes, Const.eDirection eDirection)
        {
            try
            {
                var nodeCode = nodeCodes.Find(n => n.subKey == eDirection.ToString());

                if (nodeCode != null)
                {
                    return nodeCode.codeValue;
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Closes without calling SetResult, so the caller receives Android's default cancelled
        /// result.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            Vibrator vib = (Vibrator)GetSystemService(Context.VibratorService);
            vib.Vibrate(30);

            this.Finish();
        }

        /// <summary>
        /// Saves according to mEnumMode. It needs internet access, shows the progress bar and
        /// rebuilds mNodeCCTV from the form. ADD and COPY insert a new record, UPDATE rewrites the
        /// record keyed by mCCTVCRTime, and DELETE asks for confirmation first.
        /// </summary>
        private async void ButtonRight_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            var networkState = FuncNetwork.isNetworkState(this);

            // With no internet access the method returns before the progress bar is shown or
            // anything is saved.
            if (networkState != NetworkAccess.Internet) return;

            if (progressBar != null)
            {
                progressBar.Visibility = ViewStates.Visible;
            }

            try
            {
                NodeCode selectedCCTVType = (NodeCode)mCboCCTVType.SelectedItem;
                // Every branch below reads mNodeCCTV, so the form must be copied into it first.
                saveDataCCTV(selectedCCTVType);

                var imm = (InputMethodManager)GetSystemService(InputMethodService);
                EditText edtPassword = new EditText(this);

                switch (mEnumMode)
                {
                    case Const.eMode.ADD:
                    {
                        // The DMLUser.AddCCTV arguments are positional strings, with addr
                        // converted to text. On failure an alert is shown and the activity stays
                        // open. On success the activity finishes with Result.Ok.
                        if (!DMLUser.AddCCTV(mNodeCCTV.addr.ToString(),
                                mNodeCCTV.cctvType,
                                mNodeCCTV.cctvChannel,
                                mNodeCCTV.cctvURL,
                                mNodeCCTV.cctvURLRef,
                                mNodeCCTV.cctvAddressSub,
                                mNodeCCTV.cctvAddressMain,
                                mNodeCCTV.commandURL,
                                mNodeCCTV.commandAddress,
                                mNodeCCTV.cctvUserID,
                                mNodeCCTV.cctvUserPassword,
                                mNodeCCTV.cctvName,
                                mNodeCCTV.commandLeft,
                                mNodeCCTV.commandRight,
                                mNodeCCTV.commandUp,
                                mNodeCCTV.commandDown,
                                mNodeCCTV.commandStop,
                                mNodeCCTV.commandZoomIn,
                                mNodeCCTV.commandZoomOut))
                        {
                                FuncLog.Alert(this, "실패");
                            return;
                        }

                        FuncLog.ToastShort(this, "등록 완료");
                        this.SetResult(Result.Ok);
                        this.Finish();

                        break;
                    }

                    case Const.eMode.UPDATE:
                    {
                        // The same fields as AddCCTV with the record key in front, so the existing
                        // row is rewritten in place.
                        if (!DMLUser.UpdateCCTV(mCCTVCRTime,
                                mNodeCCTV.addr.ToString(),
                                mNodeCCTV.cctvType,
                                mNodeCCTV.cctvChannel,
                                mNodeCCTV.cctvURL,
                                mNodeCCTV.cctvURLRef,
                                mNodeCCTV.cctvAddressSub,
                                mNodeCCTV.cctvAddressMain,
                                mNodeCCTV.commandURL,
                                mNodeCCTV.commandAddress,
                                mNodeCCTV.cctvUserID,
                                mNodeCCTV.cctvUserPassword,
                                mNodeCCTV.cctvName,
                                mNodeCCTV.commandLeft,
                                mNodeCCTV.commandRight,
                                mNodeCCTV.commandUp,
                                mNodeCCTV.commandDown,
                                mNodeCCTV.commandStop,
                                mNodeCCTV.commandZoomIn,
                                mNodeCCTV.commandZoomOut))
                        {
                            FuncLog.Alert(this, "실패");
                            return;
                        }

                        FuncLog.ToastShort(this, "등록 완료");
                        this.SetResult(Result.Ok);
                        this.Finish();

                        break;
                    }

                    case Const.eMode.COPY:
                    {
                        // COPY takes the same insert path as ADD, so the fields of a record loaded
                        // through cr_time are stored as a new record.
                        if (!DMLUser.AddCCTV(mNodeCCTV.addr.ToString(),
                                mNodeCCTV.cctvType,
                                mNodeCCTV.cctvChannel,
                                mNodeCCTV.cctvURL,
                                mNodeCCTV.cctvURLRef,
                                mNodeCCTV.cctvAddressSub,
                                mNodeCCTV.cctvAddressMain,
                                mNodeCCTV.commandURL,
                                mNodeCCTV.commandAddress,
                                mNodeCCTV.cctvUserID,
                                mNodeCCTV.cctvUserPassword,
                                mNodeCCTV.cctvName,
                                mNodeCCTV.commandLeft,
                                mNodeCCTV.commandRight,
                                mNodeCCTV.commandUp,
                                mNodeCCTV.commandDown,
                                mNodeCCTV.commandStop,
                                mNodeCCTV.commandZoomIn,
                                mNodeCCTV.commandZoomOut))
                        {
                            FuncLog.Alert(this, "실패");
                            return;
                        }

                        FuncLog.ToastShort(this, "등록 완료");
                        this.SetResult(Result.Ok);
                        this.Finish();
                        break;
                    }
                    // The dialog is titled with the address and name. The record is deleted only
                    // if FuncAuth.CheckPhoneLastNumber accepts the text typed into the password
                    // field.
                    case Const.eMode.DELETE:
                    {
                        Android.App.AlertDialog.Builder builder =
                            new Android.App.AlertDialog.Builder(this);

                        builder.SetTitle(string.Format("{0}  :  {1}", mNodeCCTV.addr, mNodeCCTV.cctvName));
                        builder.SetMessage(string.Format("등록된 CCTV 정보를 제거 하시겠습니까?\r\n"));

                        // The entry field is set up by FuncWidgets.PasswordPhoneNumber and placed
                        // in the dialog. The keyboard is forced open before the dialog appears.
                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        builder.SetView(edtPassword);
                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        builder.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            string cPassword = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

                            // A rejected entry shows an alert and leaves the record. A failed
                            // delete also shows an alert, and only a successful delete closes the
                            // screen with Result.Ok.
                            if (FuncAuth.CheckPhoneLastNumber(cPassword))
                            {
                                if (DMLUser.DeleteCCTV(mCCTVCRTime))
                                {
                                    FuncLog.ToastShort(this, "CCTV 정보를 삭제하는데 성공 하였습니다.");

                                    if (progressBar != null)
                                    {
                                        progressBar.Visibility = ViewStates.Gone;
                                    }

                                    this.SetResult(Result.Ok);
                                    this.Finish();
                                }
                                else
                                {
                                    FuncLog.Alert(this, "CCTV 정보를 삭제하는데 실패 하였습니다.");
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
                        builder.Show();

                        // Focus and the keyboard are requested after Show, once the field is
                        // attached to the visible dialog.
                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);

                        break;
                    }
                    // INFO and unknown modes save nothing. mNodeCCTV has still been rebuilt from
                    // the form above.
                    case Const.eMode.INFO:
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Gone;
                }
            }
        }

        private void BtnPrev_Click(object sender, EventArgs e)
        {
            try
            {
                Vibrator vib = (Vibrator)GetSystemService(Context.VibratorService);
                vib.Vibrate(30);

                this.SetResult(Result.Ok);
                this.Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
