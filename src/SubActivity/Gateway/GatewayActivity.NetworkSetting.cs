/*
 * Runs a portrait, multi-step network setup screen whose pages are fragments in a ViewPager.
 * OnCreate posts Init to the main looper. Init inflates the layout, wires the back button, and
 * builds a five-page adapter. The activity and that adapter are stored on the shared
 * BeanFactory.Current object, and page changes record their position there too. SetTitle and
 * MovePage are public, so code holding a reference to the activity, such as
 * BeanFactory.Current.add2, can change the header or step between pages, and a negative page
 * closes the screen.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using PelteLin.Common;
using static PelteLin.Common.FuncLog;
using PelteLin.Adapters;
using PelteLin.SubActivity.Fragments;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;

namespace PelteLin.SubActivity.Gateway
{
    /// <summary>
    /// 네트워크 설정 Activity
    /// </summary>
    [Activity(Label = "NetworkSetting", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]


    public class NetworkSetting : FragmentActivity
    {
        #region Field

        private ViewPager mViewPager;

        private TextView txtTitle;

        #endregion Field


        /// <summary>
        /// Activity가 만들어 질 때 수행
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            FuncLog.LogWrite("OnCreate");
            try
            {
                try
                {
                    // The orientation is also set in code, and a failure here is only logged, so
                    // setup still goes ahead.
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
                // Init is posted with a 10 ms delay instead of being called directly, so it runs
                // after OnCreate returns; exceptions inside Init are caught by Init's own handler,
                // not by the catch below.
                Handler h = new Handler(Looper.MainLooper);
                Java.Lang.Runnable r = new Java.Lang.Runnable(
                    delegate ()
                    {
                        Init();
                    }
                );
                h.PostDelayed(r, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }


        }

        private void Init()
        {
            try
            {
                // Until this runs, txtTitle and mViewPager are null, so SetTitle, MovePage and
                // page events must come after Init.
                SetContentView(Resource.Layout.activity_network_settiing2);

                ImageView btnLeft = FindViewById<ImageView>(Resource.Id.btnLeft);        // 왼쪽버튼
                ImageView btnRight = FindViewById<ImageView>(Resource.Id.btnRight);      // 오른쪽버튼
                txtTitle = FindViewById<TextView>(Resource.Id.lbHeader);        // 타이틀

                txtTitle.Text = "네트워크 설정";

                btnLeft.SetBackgroundResource(Resource.Drawable.reply);                  // 네비게이션바 왼쪽버튼 이미지 지정

                btnLeft.Click += btnMenuLeft_Click;

                // The activity is stored on the shared object, and btnMenuLeft_Click reads it back
                // from there for the vibration call.
                BeanFactory.Current.add2 = this;
                BeanFactory.Current.addPagerAdapter = new ViewPagerAdapter(this.SupportFragmentManager);
                // Pages are added in display order; each constructor's number matches its page
                // index 0 to 4, and the string is that page's title.
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddWebView2("https://www.shop-service.example/remoteshop/WebView/AddReady/", 0), "게이트웨이 대기모드 실행");
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddInternetInfo3("https://www.shop-service.example/remoteshop/WebView/AddWiredInfo/", 1), "인터넷 환경 설정");
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddIPSetting2("https://www.shop-service.example/remoteshop/WebView/AddWiredInfo/", 2), "아이피 설정");
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddBoardAPInfo2("", 3), "네트워크 설정할 기기 선택");
                BeanFactory.Current.addPagerAdapter.AddFragment(new AddControllerRegister2("", 4), "네트워크 정보 등록 확인");


                mViewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
                // Removing the handler before adding it keeps it attached only once, even if Init
                // runs again.
                mViewPager.PageSelected -= MPager_PageSelected;
                mViewPager.PageSelected += MPager_PageSelected;
                mViewPager.Adapter = BeanFactory.Current.addPagerAdapter;

                RefreshPage();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

        }

        /// <summary>
        /// Overwrites the header text that Init sets, so it must not be called before Init has
        /// assigned txtTitle.
        /// </summary>
        public void SetTitle(string pTitle)
        {
            txtTitle.Text = pTitle;
        }

        /// <summary>
        /// Activity가 다시 시작할 때 수행
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();


        }

        /// <summary>
        /// 좌측 버튼 선택시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMenuLeft_Click(object sender, EventArgs e)
        {
            // Vibrates for 30 ms, then closes the screen without setting a result.
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
            this.Finish();
        }

        public void MovePage(int pPage = 0)
        {
            // Any negative value closes the activity instead of paging; for example, MovePage(-1)
            // finishes and MovePage(2) shows the IP settings page.
            if (pPage < 0)
            {
                this.Finish();
                return;
            }
            // Positive values are not range-checked here and are left to the ViewPager.
            mViewPager.CurrentItem = pPage;
        }

        private void MPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            try
            {
                int page = 0;

                page = e.Position;

                FuncLog.LogWrite("ViewPager_PageSelected");

                // The position is stored on the shared object before the fragment is notified, so
                // it already holds the new page during the fragment's PageSelected call.
                BeanFactory.Current.AddPosition = page;

                // The fragment is fetched from the shared adapter by position; only the listed
                // fragment types get a PageSelected call, and others are ignored.
                AndroidX.Fragment.App.Fragment fragment = BeanFactory.Current.addPagerAdapter.GetItem(page);

                if (fragment is AddBoardAPInfo2)
                {
                    ((AddBoardAPInfo2)fragment).PageSelected();
                }
                else if (fragment is AddControllerRegister2)
                {
                    ((AddControllerRegister2)fragment).PageSelected();
                }
                else if (fragment is AddInternetInfo2)
                {

                }
                else if (fragment is AddManualConnect)
                {
                    ((AddManualConnect)fragment).PageSelected();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }


        }

        private async void RefreshPage()
        {
        }

    }
}
