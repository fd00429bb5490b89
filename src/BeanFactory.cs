/*
 * Holds the app's shared state in static fields on an Activity subclass and its nested classes.
 * This covers the remote base addresses, the session, the signed-in user, and the current store,
 * gateway, unit and mode lists. It also covers Wi-Fi setup values for a board, phone details,
 * notification ids and network quality. Screens read and write these fields directly with no
 * locking, so a reader sees whatever was last assigned. Fields without an initializer stay null
 * until some code assigns them.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Preferences;
using Xamarin.Essentials;
using Newtonsoft.Json;
using PelteLin.SubActivity.Fragments;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;
using PelteLin.Widget;
using PelteLin.Adapters;
using PelteLin.Models;
using PelteLin.Process;
using System.Security.Cryptography;

namespace PelteLin
{
	[Activity(Label = "BeanFactory")]
	public class BeanFactory : Android.App.Activity
	{
		/// <summary>
		/// Base addresses for remote requests. The first and third use the host held in
		/// target_domain with an explicit port, and the second uses a different path.
		/// </summary>
		public const string url_prex = "https://server.shop-vendor.example:8443/RemoteShop/RemoteShop2_v1";
        public const string url_prex2 = "https://www.shop-vendor.example/remoteCounterServer/RemoteShop/RemoteShop2_v1";
        public const string url_prex_cctv = "https://server.shop-vendor.example:8443/RemoteShop/RemoteShop2/ALARM/SCHEDULE_LOCAL";

        public const string target_domain = "server.shop-vendor.example";

		/// <summary>
		/// Static auto-property, so it is null until a login or other code assigns it.
		/// </summary>
		public static string SessionID { get; set; }

        /*********************************************
         *  WiFi 연결 상태       
         *********************************************/
        public static bool isNetwork = true;

        public static Android.App.Activity activity;	// Static Android.App.Activity
		public class Info
		{
            /// <summary>
            /// Neither code list has an initializer, so both are null until filled.
            /// </summary>
            public static List<NodeCode> listCode;
            public static List<NodeCode> listCodeGroup;
        }

		public class Current
		{
			/// <summary>
			/// nodeStore starts null, while nodeCCTV starts as an empty instance and can be read at
			/// once.
			/// </summary>
			public static NodeStore nodeStore;
			public static NodeCCTV nodeCCTV = new NodeCCTV();

			public static List<NodeUnit> registerListUnit = new List<NodeUnit>();

			public static List<NodeStore> listStore = new List<NodeStore>();

			public static List<NodeUnit> listNodeUnit = new List<NodeUnit>();
			/// <summary>
			/// Entries here decide what GetMyEvent returns. A gateway counts when some entry has
			/// the requested eventKey and a macAddress equal to the gateway's mac_address. For
			/// example, with one entry {eventKey "E1", macAddress "A"} and gateways A and B,
			/// GetMyEvent("E1") gives [A] and GetMyEvent("") gives [A, B].
			/// </summary>
			public static List<NodeModeSetting> listMode = new List<NodeModeSetting>();
			// 이벤트를 둘 수 있는 내 보드 : 새 이벤트(키 없음)면 모든 보드, 아니면 그 이벤트가 있는 보드
			public static List<NodeGateway> GetMyEvent(string pEventKey) { return (listGateway ?? new List<NodeGateway>()).FindAll(g => string.IsNullOrEmpty(pEventKey) || listMode.Exists(x => x.eventKey == pEventKey && x.macAddress == g.mac_address)); }
			public static List<NodeLogic2> listLogic2 = new List<NodeLogic2>();
			public static List<NodeGroup> listGroup = new List<NodeGroup>();
			/// <summary>
			/// Null until assigned. GetMyEvent treats null as an empty list, but other readers must
			/// check for it.
			/// </summary>
			public static List<NodeGateway> listGateway;
            public static NodeGroup nodeGroup;
			public static ListMainGroup listMainGroup;
			public static ListGroupUnitAdapter.DeviceViewHolder deviceViewHolder = null;

			public static SubActivity.Gateway.Add add = null;
			public static SubActivity.Gateway.NetworkSetting add2 = null;
            public static int AddPosition = 0;

			public static ViewPagerAdapter addPagerAdapter;

            public static LoadingActivity LoadingActivity = null;
			public static MainActivity MainActivity = null;

            public static DeviceControl DeviceControl = null;

            public static ActionWidget widgetAction = new ActionWidget();
			public static Dictionary<int, Object> dicWidget = new Dictionary<int, Object>();
        }

		/// <summary>
		/// One drawable is parsed from the #RRGGBB string when the class loads and is shared by
		/// every user of this field.
		/// </summary>
		public static Android.Graphics.Drawables.ColorDrawable ActionBarcolor = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.ParseColor("#00A5C2"));
		public static String PackageName = "PelteLin";
		/// <summary>
		/// Created empty, so its fields keep default values until some code fills them.
		/// </summary>
		public static Android.Util.DisplayMetrics mDisplayMetrics = new Android.Util.DisplayMetrics();
	
		public class AppInfo {
			/// <summary>
			/// Zero and empty until code stores the installed package version here.
			/// </summary>
			public static Int32 VersionCode = 0;
			public static String VersionName = String.Empty;
		}

		public class APConnect {
			public static List<WiFiNetwork> lstWifiResult = new List<WiFiNetwork>();
			public static List<WiFiNetwork> lstWifiResultRMCT = new List<WiFiNetwork>();

			public static WiFiNetwork ConnectionAP = new WiFiNetwork();
			/// <summary>
			/// Null until a board is chosen. getFirmwareType depends on it being set.
			/// </summary>
			public static WiFiNetwork BoardAP = null;

			public static string NetType = string.Empty;
			public static string BSSID = string.Empty;
			public static string SSID = string.Empty;
			public static string Password = string.Empty;
			public static string TargetSSID = string.Empty;
			/// <summary>
			/// Defaults that getFirmwareType overwrites after a successful parse and returns
			/// unchanged when parsing fails.
			/// </summary>
			public static Int32 FirmwareType = 2;
			public static Const.eFirmwareType eFirmwareType = Const.eFirmwareType.MB_10A;
			public static Const.eNetworkType eNetworkType = Const.eNetworkType.W;

			/// <summary>
			/// DHCP starts on, and the address fields below start empty.
			/// </summary>
			public static Boolean DHCP = true;
			public static string IPAddress = string.Empty;
			public static string SubnetMask = string.Empty;
			public static string Gateway = string.Empty;
			public static string DNSServer = string.Empty;


			/// <summary>
			/// Takes the text of BoardAP.sysVer before the first dot and passes it through Vali.
			/// For a sysVer of "3.1.0", that text is "3". The result is stored in FirmwareType and
			/// then mapped to the enum. Any exception, such as BoardAP being null, returns the enum
			/// value stored by the last successful call or the MB_10A default.
			/// </summary>
			public static Const.eFirmwareType getFirmwareType()
			{
				try
				{
					FirmwareType = PelteLin.Common.FuncMath.Vali(BoardAP.sysVer.ToString().Split('.')[0]);

					// Enum.ToObject does not check that the number is a defined member, so an
					// unknown major version still yields an enum value.
					eFirmwareType = (PelteLin.Const.eFirmwareType)Enum.ToObject(typeof(Const.eFirmwareType), (PelteLin.Common.FuncMath.Vali(FirmwareType)));

					return eFirmwareType;
				}
				catch (Exception ex) {
					// Returns the stored field rather than a default, so callers cannot tell a
					// failed parse from a repeat of the earlier result.
					return eFirmwareType;
				}
			}
		}

		public class User
		{
			public static String UserID { get; set; }
			public static Boolean Setup { get; set; }
			public static Boolean Developer { get; set; }

			public static Boolean Login { get; set; }		
			public static Boolean AutoLogin { get; set; }	
			public static Boolean Test { get; set; }		

			public static NodeUserAuth UserAuth { get; set; }

			/// <summary>
			/// Static auto-property, so it is null until assigned.
			/// </summary>
			public static string Token { get; set; }

			public static string Memo = String.Empty;

			public static Boolean AutoRefresh = false;
		}

		public class PhoneInfo
		{
			/// <summary>
			/// All phone details start empty and stay so until some code fills them.
			/// </summary>
			public static string IMEI = string.Empty;
			public static string PhoneNumber = string.Empty;
			public static string Manufacturer = string.Empty;
			public static string Model = string.Empty;
			public static string Serial = string.Empty;
			public static string AndoridID = string.Empty;
			public static string UUID = string.Empty;
			public static string OSVersion = string.Empty;
			public static string SDKLevel = string.Empty;
		}

		public class NotificationInfo
		{
			/// <summary>
			/// Each id starts empty. Readers should treat an empty value as no pending notification
			/// data.
			/// </summary>
			public static String notify_id = String.Empty;
			public static String store_id = String.Empty;
			public static String user_id = String.Empty;
			public static String group_id = String.Empty;
			public static String cctv_id = String.Empty;
		}		
		
		public class NetworkState
		{
			/// <summary>
			/// Default TimeSpan is zero, which counts as a fast response until a measurement is
			/// stored.
			/// </summary>
			public static TimeSpan ResponseTime;
			/// <summary>
			/// Dummy marks "not measured yet" until a real connectivity type is stored.
			/// </summary>
			public static Android.Net.ConnectivityType NetworkType = Android.Net.ConnectivityType.Dummy;
			public static String NetworkName = String.Empty;
			public static String RemoteCountry = String.Empty;
			/// <summary>
			/// Outside "KR", including the empty default, this is always true. Inside "KR", the
			/// time test is strictly greater than 3, so 3.0 s alone gives false. For example, KR
			/// with 2.5 s on Wi-Fi and no error gives false, while the same values with NetworkName
			/// "2G" on Mobile give true.
			/// </summary>
			public static bool isResponseLow
			{
				get
				{
					// ResponseTime이 3초 이상이거나, 모바일 네트워크가 2G이거나
					// 네트워크 에러 발생시
					if (RemoteCountry == "KR")
					{
						if (ResponseTime.TotalSeconds > 3 ||
							(NetworkType == Android.Net.ConnectivityType.Mobile && NetworkName == "2G") ||
							isNetworkError)
							return true;
						else
							return false;
					}
					else
						return true;
				}
			}
			/// <summary>
			/// Only affects isResponseLow when RemoteCountry is "KR".
			/// </summary>
			public static bool isNetworkError = false;
		}
    }
}
