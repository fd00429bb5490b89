/*
 * Shows one page of a paged flow as a web page, with next and previous buttons that ask
 * `BeanFactory.Current.add2` to switch pages. The URL and page index arrive through the
 * constructor and are read back from the fragment arguments in OnCreate. OnCreateView then
 * inflates the layout and calls Init, which loads the URL and wires the buttons. Setup errors are
 * logged through FuncLog rather than thrown.
 */
using Android.Views;
using Android.Widget;
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Webkit;
using Android.Content;
using PelteLin.Common;

namespace PelteLin.SubActivity.Fragments
{
    public class AddWebView2 : AndroidX.Fragment.App.Fragment
    {
        View mView; 

        private TextView txtTitle;

        private Button btn_next;
        private Button btn_prev;

        /// <summary>
        /// Static, so every instance shares it; it holds whichever fragment most recently created
        /// its view.
        /// </summary>
        static AddWebView2 mThisActivity;

        bool isSetupBoard = false;

        string mURL = string.Empty;
        /// <summary>
        /// The page index this fragment represents. The buttons request the neighbouring index: for
        /// page 1, next asks for 2 and previous asks for 0, with no range check here.
        /// </summary>
        int mCurrentPage =1;
        
        /// <summary>
        /// Used when the system recreates the fragment; the URL and page are then restored from
        /// Arguments in OnCreate.
        /// </summary>
        public AddWebView2()
        {
        }

        /// <summary>
        /// The URL and page index are also kept in the arguments, so a fragment recreated by the
        /// system gets them back in OnCreate.
        /// </summary>
        public AddWebView2(string pURL , int pPage)
        {
            mURL = pURL;
            mCurrentPage = pPage;
            Bundle args = new Bundle();
            args.PutString("url", pURL);
            args.PutInt("page", pPage);
            Arguments = args;
        }
        #region Live Cycle
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                // The current field values are the defaults, so a missing key keeps what the
                // constructor set.
                mURL = Arguments.GetString("url", mURL);
                mCurrentPage = Arguments.GetInt("page", mCurrentPage);
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.WebViewTab2, container, false);
            mView = v;
            mThisActivity = this;
            try
            {
                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return v;
        }

        #endregion

        private void Init()
        {
            try
            {
                WebView webView = (WebView)mView.FindViewById(Resource.Id.webview1_Activity);
                // A plain WebViewClient keeps link navigation inside this WebView instead of
                // handing it to another app.
                webView.SetWebViewClient(new WebViewClient());

                WebSettings webSettings = webView.Settings;
                webSettings.JavaScriptEnabled = true;
                webSettings.DomStorageEnabled = true;

                webView.LoadUrl(mURL);

                webView.Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.SingleColumn);

                btn_next = mView.FindViewById<Button>(Resource.Id.btn_next_AddLincensFragment2);
                btn_prev = mView.FindViewById<Button>(Resource.Id.btn_Prev_AddLincensFragment2);
                // The buttons come from the freshly inflated view, so each view gets one handler
                // per button.
                btn_next.Click += Btn_next_Click;
                btn_prev.Click += Btn_prev_Click;
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void Btn_next_Click(object sender, System.EventArgs e)
        {
            // Gives vibration feedback, then has add2 move to the next index.
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
            BeanFactory.Current.add2.MovePage(mCurrentPage + 1);
        }
        private void Btn_prev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add2, 30);
            BeanFactory.Current.add2.MovePage(mCurrentPage - 1);
        }
    }
}
