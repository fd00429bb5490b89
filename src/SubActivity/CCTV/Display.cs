/*
 * Shows one camera stream full screen in landscape and lets the user pan and zoom the camera with
 * on-screen buttons. The camera comes from BeanFactory.Current.nodeCCTV, which is shared app state
 * read by setup, playback and every button handler. OnCreate wires the buttons and hides each one
 * whose command string is empty. OnResume tears down any earlier player with CCTVStop and then
 * builds a fresh LibVLC, player and media in CCTVPlay, and OnPause stops and disposes them again.
 * Each direction or zoom button sends its command through FuncCCTV.CCTVPtz on press and the node's
 * stop command on release.
 */
using System;
using System.Runtime;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using LibVLCSharp.Platforms.Android;
using LibVLCSharp.Shared;
using Newtonsoft.Json;

namespace PelteLin.SubActivity.CCTV
{
    /// <summary>
    /// The manifest entry fixes landscape and a full-screen theme with no title bar, and OnCreate
    /// also checks the orientation at run time.
    /// </summary>
    [Activity(Label = "Display", Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = ScreenOrientation.Landscape)]
    public class Display : Activity
    {
        private ProgressDialog mProgress;
        private ProgressBar progressBar;
        /// <summary>
        /// Holds the stamp of the previous back press from
        /// FuncDateTime.DateTimeToUnixTimeStamp1000milisecond. It is 0 until the first press, so
        /// the first press only warns.
        /// </summary>
        private long mBackPressed;

        /// <summary>
        /// Created together with the activity. The first CCTVPlay disposes this instance and the
        /// player built in OnCreate, and CCTVStop sets the field to null.
        /// </summary>
        LibVLC mLibVLC = new LibVLC();
        /// <summary>
        /// This player is handed to mVideoView, and CCTVStop disposes it through the view's
        /// MediaPlayer property rather than through this field.
        /// </summary>
        MediaPlayer mMediaPlayer;
        Media mMedia;
        /// <summary>
        /// Looked up again on every CCTVPlay, because CCTVStop disposes it and clears the
        /// reference.
        /// </summary>
        LibVLCSharp.Platforms.Android.VideoView mVideoView;

        /// <summary>
        /// Pan and zoom buttons are shown only when the matching command on the current node is not
        /// empty. btnMinimize is always shown.
        /// </summary>
        public ImageView btnLeft { get; private set; }
        public ImageView btnRight { get; private set; }
        public ImageView btnUp { get; private set; }
        public ImageView btnDown { get; private set; }

        public ImageView btnZoomIn { get; private set; }
        public ImageView btnZoomOut { get; private set; }

        public ImageView btnMinimize { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.content_display);

            try
            {
                // Started in portrait, the activity only requests landscape and returns. The
                // orientation change recreates the activity, and the setup below runs on that
                // second pass. The finally block still runs on this return, while mProgress is
                // still null.
                if (Resources.Configuration.Orientation != Android.Content.Res.Orientation.Landscape)
                {
                    RequestedOrientation = ScreenOrientation.Landscape;
                    return;
                }

                // Keeps the screen on and lets the stream show over the lock screen, turning the
                // display on if needed.
                Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked
                | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("데이터를 읽어 오는 중입니다.");

                this.progressBar = (ProgressBar)this.FindViewById(Resource.Id.progressBar);

                // This first player is bound to the LibVLC from the field initializer, and
                // CCTVPlay disposes both before it creates its own.
                mMediaPlayer = new MediaPlayer(mLibVLC);

                this.btnLeft = FindViewById<ImageView>(Resource.Id.btnLeft);
                this.btnRight = FindViewById<ImageView>(Resource.Id.btnRight);
                this.btnUp = FindViewById<ImageView>(Resource.Id.btnUp);
                this.btnDown = FindViewById<ImageView>(Resource.Id.btnDown);
                this.btnZoomIn = FindViewById<ImageView>(Resource.Id.btnZoomIn);
                this.btnZoomOut = FindViewById<ImageView>(Resource.Id.btnZoomOut);
                this.btnMinimize = FindViewById<ImageView>(Resource.Id.btnMinimize);

                btnLeft.SetImageResource(Resource.Drawable.ptz_left);
                btnRight.SetImageResource(Resource.Drawable.ptz_right);
                btnUp.SetImageResource(Resource.Drawable.ptz_up);
                btnDown.SetImageResource(Resource.Drawable.ptz_down);
                btnZoomIn.SetImageResource(Resource.Drawable.zoom_in);
                btnZoomOut.SetImageResource(Resource.Drawable.zoom_out);
                btnMinimize.SetImageResource(Resource.Drawable.minimize);

                // ImageView.SetAlpha takes 0–255, so 150 leaves the buttons partly see-through
                // over the video.
                btnLeft.SetAlpha(150);
                btnRight.SetAlpha(150);
                btnUp.SetAlpha(150);
                btnDown.SetAlpha(150);
                btnZoomIn.SetAlpha(150);
                btnZoomOut.SetAlpha(150);
                btnMinimize.SetAlpha(150);

                // Touch is used rather than Click so that press and release can each send a
                // separate command.
                btnLeft.Touch += BtnLeft_Touch;
                btnRight.Touch += BtnRight_Touch;
                btnUp.Touch += BtnUp_Touch;
                btnDown.Touch += BtnDown_Touch;
                btnZoomIn.Touch += BtnZoomIn_Touch;
                btnZoomOut.Touch += BtnZoomOut_Touch;
                btnMinimize.Touch += BtnMinimize_Touch;

                // A button is hidden only when its command equals string.Empty. A null command
                // does not equal string.Empty, so it leaves the button visible.
                if (BeanFactory.Current.nodeCCTV.commandDown != string.Empty)
                {
                    btnDown.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnDown.Visibility = ViewStates.Gone;
                }

                if (BeanFactory.Current.nodeCCTV.commandUp != string.Empty)
                {
                    btnUp.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnUp.Visibility = ViewStates.Gone;
                }

                if (BeanFactory.Current.nodeCCTV.commandLeft != string.Empty)
                {
                    btnLeft.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnLeft.Visibility = ViewStates.Gone;
                }

                if (BeanFactory.Current.nodeCCTV.commandRight != string.Empty)
                {
                    btnRight.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnRight.Visibility = ViewStates.Gone;
                }

                if (BeanFactory.Current.nodeCCTV.commandZoomIn != string.Empty)
                {
                    btnZoomIn.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnZoomIn.Visibility = ViewStates.Gone;
                }

                if (BeanFactory.Current.nodeCCTV.commandZoomOut != string.Empty)
                {
                    btnZoomOut.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnZoomOut.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup is only logged, and the activity stays open with
                // whatever was wired before the exception.
                FuncLog.LogWrite(ex);
            }
            finally
            {
                if (mProgress != null && mProgress.IsShowing)
                {
                    mProgress.Dismiss();
                }
            }
        }

        /// <summary>
        /// Vibrates on press and closes the activity on release, after which OnPause stops the
        /// stream.
        /// </summary>
        private void BtnMinimize_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// This is the hold-to-move pattern shared by all six camera handlers. Press vibrates and
        /// sends the button's command, and release sends commandStop, so the camera moves only
        /// while the finger is down. Other actions such as Move or Cancel send nothing.
        /// </summary>
        private void BtnZoomIn_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);


                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandZoomIn);

                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandStop);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Follows the same press and release pattern as BtnZoomIn_Touch, using commandZoomOut.
        /// </summary>
        private void BtnZoomOut_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);


                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandZoomOut);
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandStop);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Follows the same press and release pattern, using commandDown.
        /// </summary>
        private void BtnDown_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);

                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandDown);
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandStop);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Follows the same press and release pattern, using commandUp.
        /// </summary>
        private void BtnUp_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);

                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandUp);
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandStop);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Follows the same press and release pattern, using commandRight.
        /// </summary>
        private void BtnRight_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);

                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandRight);
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandStop);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Follows the same press and release pattern, using commandLeft.
        /// </summary>
        private void BtnLeft_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    FuncSystem.Vibrator(this, 10);

                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandLeft);
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    FuncCCTV.CCTVPtz(BeanFactory.Current.nodeCCTV, BeanFactory.Current.nodeCCTV.commandStop);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Runs on first display and on every return to the foreground. If FuncSystem.IsRestartApp
        /// reports true it calls Finish, but the lines after it still run for this pass.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                // CCTVStop runs first so that a player left from an earlier resume is disposed
                // before CCTVPlay builds a new one. On the first resume mVideoView is still null,
                // so CCTVStop does nothing.
                CCTVStop();

                this.CCTVPlay();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnResume();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        private void MVideoView_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Each time the activity leaves the foreground, playback stops and the native player
        /// objects are released, and OnResume rebuilds them.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            this.CCTVStop();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        public override void OnBackPressed()
        {
            try
            {
                // Exits only if the previous press is within 2000 of now. With a previous stamp of
                // 10000, a press at 11500 exits because 12000 > 11500, while a press at 12500 only
                // shows the toast.
                if (this.mBackPressed + 2000 > FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now))
                {
                    base.OnBackPressed();

                    this.Finish();
                }
                else
                {
                    FuncLog.ToastShort(this, "뒤로가기를 한번 더 누르시면 전체 화면이 종료됩니다.");
                }


                // The stamp is updated on every press, including the press that exits.
                this.mBackPressed = FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Acts only when both the view and its player exist. It stops playback, then disposes the
        /// LibVLC instance, the media, the player and the view, and clears their references. The
        /// next CCTVPlay therefore starts from nothing, and its own mLibVLC check sees null.
        /// </summary>
        private void CCTVStop()
        {
            try
            {
                if (mVideoView != null && mVideoView.MediaPlayer != null)
                {
                    if (mVideoView.MediaPlayer.IsPlaying)
                    {
                        mVideoView.MediaPlayer.Stop();
                    }

                    if (mLibVLC != null)
                    {
                        mLibVLC.Dispose();
                    }
                    if (mMedia != null)
                    {
                        mMedia.Dispose();
                    }
                    if (mVideoView.MediaPlayer != null)
                    {
                        mVideoView.MediaPlayer.Dispose();
                    }
                    if (mVideoView != null)
                    {
                        mVideoView.Dispose();
                    }

                    this.mLibVLC = null;
                    this.mMedia = null;
                    this.mVideoView.MediaPlayer = null;
                    this.mVideoView = null;
                }

            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void CCTVPlay()
        {
            try
            {
                // The progress bar stays up until the player reports its first position change.
                this.progressBar.Visibility = ViewStates.Visible;

                NodeCCTV node = BeanFactory.Current.nodeCCTV;

                mVideoView = FindViewById<LibVLCSharp.Platforms.Android.VideoView>(Resource.Id.mVideoView);
                mVideoView.Visibility = ViewStates.Visible;

                // This is non-null only on the first play, when it still holds the field
                // initializer's instance and OnCreate's player. After a CCTVStop it is already
                // null, so nothing is disposed here.
                if (this.mLibVLC != null)
                {
                    this.mMediaPlayer?.Dispose();
                    this.mLibVLC.Dispose();
                }

                this.mLibVLC = new LibVLC();

                this.mMediaPlayer = new MediaPlayer(this.mLibVLC);
                this.mVideoView.MediaPlayer = mMediaPlayer;

                // The main address is preferred, and the sub address is used only when main is
                // empty. If both are empty, mMedia stays null after CCTVStop, nothing plays and
                // the progress bar stays visible.
                if (node.cctvAddressMain == string.Empty)
                {
                    if (node.cctvAddressSub != string.Empty)
                    {
                        mMedia = new Media(mLibVLC, node.cctvAddressSub, FromType.FromLocation);
                    }
                }
                else
                {
                    mMedia = new Media(mLibVLC, node.cctvAddressMain, FromType.FromLocation);
                }

                if (mMedia != null)
                {
                    MediaConfiguration mediaConfiguration = new MediaConfiguration();
                    mediaConfiguration.EnableHardwareDecoding = true;
                    mediaConfiguration.NetworkCaching = 333;

                    if (node.cctvTypeNode.groupKey != "NOAUDIO")
                    {
                        mMedia.AddOption(":no-audio");
                    }

                    // The RTSP credentials come from the node and are passed as options on this
                    // media.
                    mMedia.AddOption($":rtsp-user=" + node.cctvUserID);
                    mMedia.AddOption($":rtsp-pwd=" + node.cctvUserPassword);

                    mMedia.AddOption(":quiet");
                    // These options apply to this Media only. :rtsp-tcp carries RTSP over TCP
                    // instead of UDP, and the caching values are in milliseconds.
                    mMedia.AddOption(":rtsp-tcp");
                    mMedia.AddOption(":rtsp-frame-buffer-size=250000");
                    mMedia.AddOption(":network-caching=1000");
                    mMedia.AddOption(":configuration");
                    mMedia.AddOption(":file-caching=500");
                    mMedia.AddOption(":clock-jitter=40");
                    mMedia.AddOption(":rtsp-timeout=1");
                    mMedia.AddOption(":ipv4-timeout=1000");
                    mMedia.AddOption(":sout-x264-tune=zerolatency");

                    // Playback starts asynchronously, and the handler attached below hides the
                    // progress bar once playback advances.
                    this.mVideoView.MediaPlayer.Play(this.mMedia);

                    // Removing the handler before adding it keeps a single subscription even if
                    // this player already has one.
                    this.mVideoView.MediaPlayer.PositionChanged -= this.MediaPlayer_PositionChanged;
                    this.mVideoView.MediaPlayer.PositionChanged += this.MediaPlayer_PositionChanged;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// LibVLC raises this event repeatedly during playback and off the UI thread, so the view
        /// change is posted with RunOnUiThread.
        /// </summary>
        private void MediaPlayer_PositionChanged(object sender, MediaPlayerPositionChangedEventArgs e)
        {
            RunOnUiThread(() => this.progressBar.Visibility = ViewStates.Invisible);
        }

        /// <summary>
        /// Keeps every navigation inside the same WebView. ShouldOverrideUrlLoading loads the URL
        /// itself and returns true so the system does not handle the link. The other overrides only
        /// call the base behavior.
        /// </summary>
        public class MyWebViewClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                view.LoadUrl(url);
                return true;
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
            }

            public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
            {
                base.OnReceivedError(view, errorCode, description, failingUrl);
            }
        }
    }
}
