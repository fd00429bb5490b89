/*
 * Shows a web page inside the app. The caller passes the address in the "url" extra, and OnCreate
 * loads it into the layout's WebView; the back handler vibrates briefly and closes the screen.
 */
namespace PelteLin.SubActivity
{
    using System;
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Webkit;
    using PelteLin.Common;

    /// <summary>
    ///  DisplayWebview
    /// </summary>
    [Activity(Label = "개인정보처리방침", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class DisplayWebview : Activity
    {
        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="savedInstanceState">savedInstanceState.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.display_webview);

            // Extras is null when the starting intent carries no extras, and this line then throws
            // a NullReferenceException before anything loads.
            string url = this.Intent.Extras.GetString("url");

            var webview = FindViewById<WebView>(Resource.Id.webview);
            // A plain WebViewClient keeps links the user follows inside this WebView instead of
            // handing them to an external browser.
            webview.SetWebViewClient(new WebViewClient());
            webview.LoadUrl(url);
        }

        /// <summary>
        /// BtnPrev_Click
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void BtnPrev_Click(object sender, System.EventArgs e)
        {
            // A 30 ms vibration gives touch feedback before Finish closes the screen.
            FuncSystem.Vibrator(this, 30);

            this.Finish();
        }
    }
}
