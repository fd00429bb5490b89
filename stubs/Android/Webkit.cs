// Stand-in for the host's Android.Webkit (Mono.Android): a WebView shows the address it loaded.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.Util;

namespace Android.Webkit
{
	public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Io = -7, Timeout = -8, BadUrl = -12 }

	public partial class WebSettings : Java.Lang.Object
	{
		public enum LayoutAlgorithm { Normal, SingleColumn, NarrowColumns, TextAutosizing }
		public bool JavaScriptEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
		public LayoutAlgorithm Layout = LayoutAlgorithm.Normal;
		public void SetLayoutAlgorithm(LayoutAlgorithm l) => Layout = l;
	}

	public partial class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
	}

	/// <summary>The browser view: loading an address shows it on the phone's screen and tells the client the page started and finished.</summary>
	public partial class WebView : Android.Views.ViewGroup
	{
		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public WebSettings Settings { get; } = new WebSettings();
		public WebViewClient WebViewClient { get; private set; }
		public string Url { get; private set; }
		public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
		public void LoadUrl(string url) => LoadUrl(url, null);
		/// <summary>
		/// Headers are ignored and nothing is fetched in this stub; the client gets OnPageStarted,
		/// with a null favicon, and then OnPageFinished, and never OnReceivedError, unlike Android,
		/// which loads the page.
		/// </summary>
		public void LoadUrl(string url, IDictionary<string, string> headers)
		{
			Url = url;
			Device.Log("web: " + url);
			Device.Post(() =>
			{
				if (Url != url) return;
				WebViewClient?.OnPageStarted(this, url, null);
				WebViewClient?.OnPageFinished(this, url);
			});
		}
		public override string State() => Url ?? "(blank)";
	}
}
