/*
 * Runs a four-step gateway registration flow as swipeable pages in a ViewPager. OnCreate only
 * fixes the orientation and posts Init to the main looper, so the layout, title and pager exist
 * only after that delayed call. Init also stores this activity and the pager adapter in
 * BeanFactory.Current, where the fragments and other code can reach them. Page changes go through
 * MPager_PageSelected, which records the new index in BeanFactory.Current.AddPosition and tells
 * the selected fragment it became visible. Fragments move the flow with MovePage and change the
 * header text with SetTitle.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;
using PelteLin.SubActivity.Fragments;
using AndroidX.Core.App;
using Android;
using System;

namespace PelteLin.SubActivity.Gateway
{
    [Activity(Label = "Add", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]

    public class Add : AndroidX.Fragment.App.FragmentActivity
    {
        /// <summary>
        /// Stays null until the posted Init has run, so MovePage must not be called before then.
        /// </summary>
        ViewPager mViewPager;

        TextView txtTitle;


        #region 이벤트 메서드

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            FuncLog.LogWrite("OnCreate");
            try
            {
                try
                {
                    this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }

                // Init is queued on the main looper about 10 ms later rather than run here, so
                // OnCreate returns before the content view is set.
                Handler mainHandler = new Handler(Android.OS.Looper.MainLooper);
                Action myAction = () =>
                {
                    Init();
                };
                mainHandler.PostDelayed(myAction, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }


        /// <summary>
        /// 선언된 컨트롤을 초기화하는 메서드이다.
        /// </summary>
        private void Init()
        {
            //정의된 View성생
            try
            {
                this.SetContentView(Resource.Layout.sub_add);
                ImageView mMenuLeft = (ImageView)FindViewById(Resource.Id.btn_back);
                ImageView mMenuRight = (ImageView)FindViewById(Resource.Id.btn_qr);
                txtTitle = (TextView)FindViewById(Resource.Id.txtViewCenter);
                txtTitle.Text = "게이트웨이 등록";
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_30px_left);
                mMenuLeft.Click += btnMenuLeft_Click;


                // Later code reaches this activity and its adapter through BeanFactory.Current;
                // btnMenuLeft_Click uses this reference for the vibration call.
                BeanFactory.Current.add = this;
                BeanFactory.Current.addPagerAdapter = new ViewPagerAdapter(SupportFragmentManager);
                // Pages are added in flow order, and the number passed to each fragment matches
                // its pager index 0 to 3, which MovePage and AddPosition also use.
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddWebView("https://www.shop-portal.example/remoteshop/WebView/AddReady/", 0), "게이트웨이 대기모드 실행");
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddInternetInfo("https://www.shop-portal.example/remoteshop/WebView/AddWiredInfo/", 1), "인터넷 환경 설정");
                BeanFactory.Current.addPagerAdapter.AddFragment(new SubActivity.Fragments.AddBoardAPInfo("", 2), "AP 접속 정보");
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddControllerRegister("", 3), "기기 등록");

                mViewPager = base.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewPager);
                // Removing the handler before adding it keeps a single subscription if Init runs
                // more than once on this instance.
                mViewPager.PageSelected -= MPager_PageSelected;
                mViewPager.PageSelected += MPager_PageSelected;
                // The adapter is assigned after the PageSelected handler is in place.
                mViewPager.Adapter = BeanFactory.Current.addPagerAdapter;

                RefreshPage();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            #endregion
        }

        /// <summary>
        /// Needs the posted Init to have run, because txtTitle is assigned there.
        /// </summary>
        public void SetTitle(string pTitle)
        {
            txtTitle.Text = pTitle;
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add);
            this.Finish();
        }

        #region Method

        /// <summary>
        /// A negative page, for example MovePage(-1), closes the activity. Any other value becomes
        /// the current pager item, for example 3 for the device registration page.
        /// </summary>
        public void MovePage(int pPage = 0)
        {
            if (pPage < 0)
            {
                this.Finish();
                return;
            }

            mViewPager.CurrentItem = pPage;
        }

        #endregion

        #region Event
        private void MPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            try
            {
                // Position comes from the event, so the same steps run for a swipe and for a
                // MovePage call.
                int mPosition = 0;
                mPosition = e.Position;
                FuncLog.LogWrite("ViewPager_PageSelected");
                BeanFactory.Current.AddPosition = mPosition;
                var addFragmentAdapter = BeanFactory.Current.addPagerAdapter;
                // The fragment is looked up again through the shared adapter. Only the AP info,
                // controller register and manual connect types are sent PageSelected. The internet
                // info page and any other type get no call.
                var lFragmentPage = addFragmentAdapter.GetItem(mPosition);

                if (lFragmentPage is SubActivity.Fragments.AddBoardAPInfo)
                {
                    ((SubActivity.Fragments.AddBoardAPInfo)lFragmentPage).PageSelected();
                }
                else if (lFragmentPage is SubActivity.Fragments.AddControllerRegister)
                {
                    ((SubActivity.Fragments.AddControllerRegister)lFragmentPage).PageSelected();
                }
                else if (lFragmentPage is SubActivity.Fragments.AddInternetInfo)
                {
                }
                else if (lFragmentPage is SubActivity.Fragments.AddManualConnect)
                {
                    ((SubActivity.Fragments.AddManualConnect)lFragmentPage).PageSelected();
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion

        #region Menthod
        private async void RefreshPage()
        {
        }
        #endregion
    }
}
