/*
 * Shows a web page at mURL as a wizard step, with next and previous buttons. The URL and page
 * number travel through Arguments, so a recreated fragment gets them back in OnCreate before the
 * view is built. Init loads the page into a WebView with JavaScript and DOM storage enabled, and
 * the buttons ask the host's add activity to move one page either way.
 */
using AndroidX.Fragment.App;

using Android.Widget;
using Android.OS;
using Android.Views;
using PelteLin.Common;
using System;
using Android.Webkit;

namespace PelteLin.SubActivity.Fragments
{
    public class AddWebView : Fragment
    {
        View mView;

        TextView txtTitle;

        Button btn_next;
        Button btn_prev;

        private string mURL = string.Empty;
        private int mCurrentPage = 1;

        private static AddWebView mThisActivity;

        private bool isSetupBoard = false;

        /// <summary>
        /// Needed for framework recreation; the values then come from Arguments in OnCreate.
        /// </summary>
        public AddWebView()
        {
        }

        public AddWebView(string pURL, int pPage)
        {
            this.mURL = pURL;
            this.mCurrentPage = pPage;

            // The Bundle keeps the URL and page across recreation, when only the parameterless
            // constructor runs.
            Bundle args = new Bundle();
            args.PutString("url", pURL);
            args.PutInt("page", pPage);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without arguments the fields keep an empty URL and page 1, and LoadUrl then receives
            // the empty string.
            if (Arguments != null)
            {
                mURL = Arguments.GetString("url", string.Empty);
                mCurrentPage = Arguments.GetInt("page", 1);
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var view = inflater.Inflate(Resource.Layout.webview_thankyou, container, false);
            mView = view;

            mThisActivity = this;

            try
            {
                Init();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }


            return view;
        }

        private void Init()
        {      

            try
            {
             

                WebView webView = (WebView)mView.FindViewById(Resource.Id.webView);

                // A plain WebViewClient keeps link navigation inside this WebView instead of
                // handing it to an external browser.
                webView.SetWebViewClient(new WebViewClient());

                WebSettings webViewSettings = webView.Settings;

                // JavaScript and DOM storage are enabled before LoadUrl, so they already apply to
                // the first page load.
                webViewSettings.JavaScriptEnabled = true;
                webViewSettings.DomStorageEnabled = true;

                webView.LoadUrl(mURL);
                webView.Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.SingleColumn);



                btn_next = mView.FindViewById<Button>(Resource.Id.btn_next);
                btn_prev = mView.FindViewById<Button>(Resource.Id.btn_prev);

                btn_next.Click += Btn_next_Click;
                btn_prev.Click += Btn_prev_Click;
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }


        }

     
        
        /// <summary>
        /// For example, from page 6 this asks for page 7.
        /// </summary>
        private void Btn_next_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add, 30);

            BeanFactory.Current.add.MovePage(mCurrentPage + 1);
        }


 
        /// <summary>
        /// Goes back exactly one page, unlike AddManualConnect, which goes back two.
        /// </summary>
        private void Btn_prev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(BeanFactory.Current.add, 30);

            BeanFactory.Current.add.MovePage(mCurrentPage - 1);
        }

    }
}
