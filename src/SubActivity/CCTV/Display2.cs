/*
 * Shows the current group's cameras full screen in landscape as a horizontally paged list, one
 * camera per page. Init loads the group's camera list once through DMLGroup.GetListCCTVAsync, sets
 * up a snapping RecyclerView and opens at the page stored in
 * BeanFactory.Current.nodeGroup.cctvCurrentPosition. A page change, a resume or a refresh first
 * stops the current adapter's streams. RefreshCCTV then builds a new adapter, starts playback and
 * scrolls back to the stored page. Playback itself lives in ListCCTVAdaper2, and this activity
 * only calls its CCTVStop and CCTVPlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager2.Widget;
using AndroidX.RecyclerView.Widget;
using Xamarin.Essentials;

using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using static PelteLin.SubActivity.Fragments.ListMainGroup;
using PelteLin.REST;

namespace PelteLin.SubActivity.CCTV
{
    [Activity(Label = "Display2", Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = ScreenOrientation.Landscape)]
    public class Display2 : Activity
    {
        private ProgressDialog mProgress;
        private ProgressBar progressBar;
        /// <summary>
        /// Starts empty so that Init fetches it on first use. The list is then kept, and every
        /// adapter RefreshCCTV builds shares it.
        /// </summary>
        private List<NodeCCTV> mListCCTV = new List<NodeCCTV>();
        private long mBackPressed;

        public RecyclerView mRecyclerViewCCTV;
        public ListCCTVAdaper2 mListCCTVAdapter;

        /// <summary>
        /// Makes the horizontal list settle on one full page at a time. It is also passed to
        /// MyScrollListener.
        /// </summary>
        private PagerSnapHelper mPagerSnapHelper;
        private AddOnItemTouchListener mAddOnItemTouchListener;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.content_display2);

            try
            {
                // In portrait the activity only requests landscape and returns, and the recreated
                // activity does the setup.
                if (Resources.Configuration.Orientation != Android.Content.Res.Orientation.Landscape)
                {
                    RequestedOrientation = ScreenOrientation.Landscape;
                    return;
                }

                Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked
                        | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("데이터를 읽어 오는 중입니다.");

                this.progressBar = (ProgressBar)this.FindViewById(Resource.Id.progressBar);

                // Init is async void, so OnCreate returns before the list is loaded and the
                // finally block below runs right away.
                Init();
            }
            catch (Exception ex)
            {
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
        /// Configures the pager, loads the camera list if it is still empty and shows the saved
        /// page. Any exception is logged here, since an async void method has no caller to observe
        /// it.
        /// </summary>
        private async void Init()
        {
            try
            {
                mRecyclerViewCCTV = (RecyclerView)FindViewById(Resource.Id.list_recyclerview_cctv);

                if (mAddOnItemTouchListener == null)
                {
                    mAddOnItemTouchListener = new AddOnItemTouchListener(0);
                }

                this.mRecyclerViewCCTV.AddOnItemTouchListener(mAddOnItemTouchListener);

                this.mRecyclerViewCCTV.HasFixedSize = false;

                LinearLayoutManager layout = new LinearLayoutManager(this
                                 , LinearLayoutManager.Horizontal, false);
                this.mRecyclerViewCCTV.SetLayoutManager(layout);

                mPagerSnapHelper = new PagerSnapHelper();
                mPagerSnapHelper.AttachToRecyclerView(this.mRecyclerViewCCTV);

                MyScrollListener myScrollListener = new MyScrollListener(mPagerSnapHelper, layout);
                // Each settled page change from the scroll listener rebuilds the pager around that
                // position.
                myScrollListener.OnPositionChanged += RecycleviewScroll_OnPositionChanged;
                this.mRecyclerViewCCTV.AddOnScrollListener(myScrollListener);

                this.mRecyclerViewCCTV.HasFixedSize = true;
                // Keeps at most one off-screen item view cached.
                this.mRecyclerViewCCTV.SetItemViewCacheSize(1);

                if (this.mListCCTV == null || this.mListCCTV.Count <= 0)
                {
                    this.mListCCTV = await DMLGroup.GetListCCTVAsync(BeanFactory.Current.nodeGroup.groupID);
                }

                // Opens on the page saved in the shared group state, which is the page last viewed
                // on this screen.
                await this.RefreshCCTV(BeanFactory.Current.nodeGroup.cctvCurrentPosition);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MListCCTVAdapter_OnMinimizeClick(object sender, int e)
        {
            this.Finish();
        }

        /// <summary>
        /// Saves the new page on the adapter and in the shared group state, so a later resume or
        /// RefreshDisplay returns to it. It then rebuilds the adapter at that page.
        /// </summary>
        private async void RecycleviewScroll_OnPositionChanged(int pos)
        {
            try
            {
                mListCCTVAdapter.currentPoistion = pos;
                BeanFactory.Current.nodeGroup.cctvCurrentPosition = pos;

                await this.RefreshCCTV(pos);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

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


        protected override void OnResume()
        {
            try
            {
                // Finish is called here, but the code below still runs for this pass.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // The rebuild runs only once an adapter exists, that is after Init's RefreshCCTV has
            // assigned one. The Task is discarded, and any exception is logged inside RefreshCCTV.
            if (mListCCTVAdapter != null)
            {
                _ = this.RefreshCCTV(BeanFactory.Current.nodeGroup.cctvCurrentPosition);
            }

            base.OnResume();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnPause()
        {
            // Stops the streams without waiting; the Task is discarded, and CCTVStop logs any
            // exception itself.
            _ = this.CCTVStop(false);
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        public override void OnBackPressed()
        {
            try
            {
                // Uses the same double-press rule as Display: a second press within 2000 of the
                // stamp closes the screen.
                if (this.mBackPressed + 2000 > FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now))
                {
                    base.OnBackPressed();

                    this.Finish();
                }
                else
                {
                    FuncLog.ToastShort(this, "뒤로가기를 한번 더 누르시면 전체 화면이 종료됩니다.");
                }

                this.mBackPressed = FuncDateTime.DateTimeToUnixTimeStamp1000milisecond(DateTime.Now);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Does nothing until RefreshCCTV has created an adapter.
        /// </summary>
        public async Task CCTVStop(bool pShowProgress = true)
        {
            try
            {
                if (mListCCTVAdapter != null)
                {
                    await mListCCTVAdapter.CCTVStop();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Starts playback on a background task and waits for it, so this returns after the
        /// streams have been started.
        /// </summary>
        public async Task CCTVPlay(bool pShowProgress = true)
        {
            try
            {
                if (mListCCTVAdapter != null)
                {
                    // The adapter is copied to a local, so the background task plays the adapter
                    // that is current at this moment even if RefreshCCTV swaps in a new one
                    // meanwhile.
                    var adapter = mListCCTVAdapter;
                    await Task.Run(() => adapter.CCTVPlay());
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Refreshes the display without progress and always hides MainActivity's progress bar
        /// afterwards, whether or not the refresh failed.
        /// </summary>
        public async Task RefreshList(bool pCCTVRefresh = true)
        {
            try
            {
                if (FuncSystem.IsRestartApp(BeanFactory.Current.MainActivity))
                {
                    BeanFactory.Current.MainActivity.Finish();
                }

                NetworkAccess networkAccess = FuncNetwork.isNetworkState(BeanFactory.Current.MainActivity);

                await RefreshDisplay(false, pCCTVRefresh);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            finally
            {

                BeanFactory.Current.MainActivity.progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Stops the streams now and schedules playback plus the scroll to the stored page 1000 ms
        /// later on the main looper. The Task completes once the delay is posted, before playback
        /// starts. Unlike RefreshCCTV, it keeps the existing adapter.
        /// </summary>
        public async Task RefreshDisplay(bool pShowProgress = true, bool pCCTVRefresh = true)
        {
            try
            {
                Handler handler = new Handler(Looper.MainLooper);
                string groupId = BeanFactory.Current.nodeGroup.groupID;
                System.Action action = async () =>
                {
                    await this.CCTVPlay(true);

                    this.mRecyclerViewCCTV.GetLayoutManager().ItemPrefetchEnabled = false;
                    this.mRecyclerViewCCTV.GetLayoutManager().ScrollToPosition(BeanFactory.Current.nodeGroup.cctvCurrentPosition);
                };

                await this.CCTVStop(true);

                handler.PostDelayed(action, 1000);
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);

                BeanFactory.Current.MainActivity.progressBar.Visibility = ViewStates.Gone;
            }
        }

        public async Task RefreshCCTV(int pos)
        {
            try
            {
                BeanFactory.Current.MainActivity.mMenuLeft.SetImageResource(Resource.Drawable.menu_list_fill);

                // When the user setting turns CCTV off, the list is hidden and nothing below runs.
                if (BeanFactory.User.UserAuth.settingCCTVView == false)
                {
                    this.mRecyclerViewCCTV.Visibility = ViewStates.Gone;
                    return;
                }

                // Negative positions become -1. For example, pos 3 stays 3 and pos -2 gives -1,
                // and that value is stored on the adapter and used for the scroll below.
                int lastVisibleItemPosition = -1;
                if (mRecyclerViewCCTV != null && pos >= 0)
                {
                    lastVisibleItemPosition = pos;
                }

                // The old adapter's streams are stopped before the field points at a new adapter,
                // because CCTVStop acts on whichever adapter the field holds.
                await this.CCTVStop(true);

                this.mListCCTVAdapter = new ListCCTVAdaper2(this.mListCCTV);
                this.mListCCTVAdapter.currentPoistion = lastVisibleItemPosition;
                // On a brand-new adapter the removal finds nothing, and the pair keeps the handler
                // to a single subscription.
                this.mListCCTVAdapter.OnMinimizeClick -= this.MListCCTVAdapter_OnMinimizeClick;
                this.mListCCTVAdapter.OnMinimizeClick += this.MListCCTVAdapter_OnMinimizeClick;

                this.mRecyclerViewCCTV.SetAdapter(this.mListCCTVAdapter);

                // Playback starts on the new adapter first, and only then is prefetch turned off
                // and the list scrolled to the saved page.
                await this.CCTVPlay(true);

                this.mRecyclerViewCCTV.GetLayoutManager().ItemPrefetchEnabled = false;
                this.mRecyclerViewCCTV.GetLayoutManager().ScrollToPosition(lastVisibleItemPosition);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);

                BeanFactory.Current.MainActivity.progressBar.Visibility = ViewStates.Gone;
            }
        }
    }
}
