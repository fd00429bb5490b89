/*
 * Android helpers that fill the shared BeanFactory state and drive platform services. getPhoneInfo
 * copies device identifiers into BeanFactory.PhoneInfo. SendNotificationNew calls getPhoneInfo
 * when BeanFactory.User has no UserID, then uses the user's authorisation to decide whether to
 * notify at all and whether to use the siren channel. The other methods read network type,
 * location providers and foreground state, store strings and ints in the default shared
 * preferences, and start activities through the main looper behind a progress alert. They also
 * restart the process and vibrate. Most of them catch exceptions and return a default value
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Telephony;
using AndroidX.Core.App;
using PelteLin.REST;
using Java.Net;

namespace PelteLin.Common
{
	/// <summary>
	/// Derives from Activity, but every member shown is static and works only through the Context
	/// passed in.
	/// </summary>
	internal class FuncSystem : Activity
	{
		/// <summary>
		/// Returns true on every path, including after a caught exception, so the result does not
		/// signal failure. Fields assigned before an exception keep their values.
		/// </summary>
		public static bool getPhoneInfo(Context c)
		{
			try
			{
				TelephonyManager telephonyManager = (TelephonyManager)c.GetSystemService(Context.TelephonyService);

				BeanFactory.PhoneInfo.PhoneNumber = telephonyManager.Line1Number;   // 휴대폰 번호
				BeanFactory.PhoneInfo.Manufacturer = Build.Manufacturer;   // 제조사
				BeanFactory.PhoneInfo.Model = Build.Model;              // 폰 모델명
				BeanFactory.PhoneInfo.AndoridID = Settings.Secure.GetString(c.ContentResolver, Settings.Secure.AndroidId);   // AndroidID
				BeanFactory.PhoneInfo.OSVersion = Build.VERSION.Release; // 폰 OS버전
				BeanFactory.PhoneInfo.SDKLevel = Build.VERSION.Sdk;   // SDK 레벨

				// A number beginning with '+' has its first three characters replaced by "0", so
				// "+821012345678" becomes "01012345678". Numbers of four characters or fewer are
				// left unchanged.
				if ((BeanFactory.PhoneInfo.PhoneNumber != null && BeanFactory.PhoneInfo.PhoneNumber.Length > 4))
				{
					if (BeanFactory.PhoneInfo.PhoneNumber.Substring(0, 1) == "+")
					{
						BeanFactory.PhoneInfo.PhoneNumber = "0" + (BeanFactory.PhoneInfo.PhoneNumber.Substring(3)).ToString();
					}
					else if (BeanFactory.PhoneInfo.PhoneNumber.Substring(0, 3) == "+82")
					{
						BeanFactory.PhoneInfo.PhoneNumber = "0" + (BeanFactory.PhoneInfo.PhoneNumber.Substring(3)).ToString();
					}
				}

				// If reading Imei throws, the Android ID is used instead unless it equals an empty
				// string, and otherwise the phone number is used. A null Android ID is not equal
				// to String.Empty, so in that case IMEI becomes null.
				try
				{
					BeanFactory.PhoneInfo.IMEI = telephonyManager.Imei;
				}
				catch (Exception)
				{
					try
					{
						if (BeanFactory.PhoneInfo.AndoridID != String.Empty)
						{
							BeanFactory.PhoneInfo.IMEI = BeanFactory.PhoneInfo.AndoridID;
						}
						else
						{
							BeanFactory.PhoneInfo.IMEI = BeanFactory.PhoneInfo.PhoneNumber; ;
						}
					}
					catch (Exception)
					{
					}
				}


				// When no phone number is known, PhoneNumber falls back to IMEI and then to the
				// Android ID. It therefore ends up holding whichever device identifier exists.
				if (BeanFactory.PhoneInfo.PhoneNumber == null || BeanFactory.PhoneInfo.PhoneNumber == string.Empty)
				{
					if (BeanFactory.PhoneInfo.IMEI == null || BeanFactory.PhoneInfo.IMEI == string.Empty)
					{
						BeanFactory.PhoneInfo.PhoneNumber = BeanFactory.PhoneInfo.AndoridID;
					}
					else
					{
						BeanFactory.PhoneInfo.PhoneNumber = BeanFactory.PhoneInfo.IMEI;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.StackTrace);
				return true;
			}
		}

		/// <summary>
		/// Posts one notification for the event plus a group summary. The number from
		/// FuncMath.Vali(pKindID) serves as both the PendingIntent request code and the
		/// notification id. A later event with the same kind therefore replaces the earlier
		/// notification, and with UpdateCurrent it also replaces the intent's extras.
		/// </summary>
		public static void SendNotificationNew(Context context, string pTitle, string pBody, string pUserID, string pStoreID, string pKindID, string pGroupID, string pCCTVID, string pcontrollerID, string pImageURL, string pAlarm, bool pAutoCancel = true)
		{
			string channelID = string.Empty;
			var channelId = "channel";
			var channelId_alarm = "channelAlarm";
			var channelName = "Channel Name";
			var channelName_alarm = "Channel Name Alarm";
			var GROUP_KEY_NAME = "remoteFarm";
			int pendingIntentId = FuncMath.Vali(pKindID);

			try
			{
				// With no UserID in the shared state, it is rebuilt from the call's arguments. A
				// default server prefix is set if none exists, device info is loaded, then UserID
				// and its authorisation record are set from pUserID.
				if (BeanFactory.User.UserID == string.Empty)
				{
					if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
					{
						FuncHttpUtilManager.url_prex = "https://shop-server.example:8443/RemoteShop/RemoteShop2_v1";
					}
					getPhoneInfo(context);
					BeanFactory.User.UserID = pUserID;
					BeanFactory.User.UserAuth = DMLUser.GetListAuthStoreFromUserIDPhone(pUserID);
				}

				// A null UserAuth lets the notification through. Only an explicit IsAutoAlarm of
				// false suppresses it, and an IsSiren of false turns a siren request into a plain
				// alert.
				if (BeanFactory.User.UserAuth != null && !BeanFactory.User.UserAuth.IsAutoAlarm)
				{
					FuncLog.LogWrite("IsAutoAlarm No");
					return;
				}
				FuncLog.LogWrite("IsAutoAlarm Yes");

				if (BeanFactory.User.UserAuth != null && !BeanFactory.User.UserAuth.IsSiren)
				{
					pAlarm = "N";
				}

				// The extras carry the event identifiers to MainActivity when the notification is
				// tapped.
				Intent resultIntent = new Intent(context, typeof(MainActivity));
				resultIntent.PutExtra("notify_id", pKindID);
				resultIntent.PutExtra("notify_user_id", pUserID);
				resultIntent.PutExtra("notify_store_id", pStoreID);
				resultIntent.PutExtra("notify_group_id", pGroupID);
				resultIntent.PutExtra("notify_cctv_id", pCCTVID);
				resultIntent.PutExtra("notify_controller_mac", pcontrollerID);

					// Recent Android releases require a mutability flag on PendingIntents, and
					// Immutable satisfies that requirement.
					PendingIntent pendingIntentFarm = PendingIntent.GetActivity(context, pendingIntentId, resultIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

					NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);

				// Notification channels exist only from API 26. Below that, channelID stays empty
				// and the sound and vibration set on the builder further down apply instead. A
				// channel's sound and vibration are fixed once it is created, so later calls with
				// the same id do not change them.
				if ((int)Build.VERSION.SdkInt >= 26)
				{
					NotificationChannel channelMessage = new NotificationChannel(channelId, channelName, NotificationImportance.High);
					NotificationChannel channelMessageAlarm = new NotificationChannel(channelId_alarm, channelName_alarm, NotificationImportance.High);

					if (pAlarm == "Y")
					{
						// The pattern alternates off and on durations in milliseconds. Six cycles
						// of 200 ms off and 800 ms on give about six seconds in all.
						channelMessageAlarm.SetVibrationPattern(new long[] { 200, 800, 200, 800, 200, 800, 200, 800, 200, 800, 200, 800 });
						channelMessageAlarm.SetSound(Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/" + Resource.Raw.remotecctv_siren), new Android.Media.AudioAttributes.Builder().SetContentType(Android.Media.AudioContentType.Music).SetLegacyStreamType(Android.Media.Stream.Notification).SetUsage(Android.Media.AudioUsageKind.NotificationEvent).Build());
						notificationManager.CreateNotificationChannel(channelMessageAlarm);

						channelID = channelId_alarm;
					}
					else
					{
						channelMessage.SetVibrationPattern(new long[] { 1000, 2000 });
						notificationManager.CreateNotificationChannel(channelMessage);

						channelID = channelId;
					}
				}


				// The builder uses the siren or plain channel id chosen above, or an empty id
				// below API 26.
				NotificationCompat.Builder notificationFarmBuilder = new NotificationCompat.Builder(context, channelID)
					.SetContentIntent(pendingIntentFarm);

				NotificationCompat.BigTextStyle bigText = new NotificationCompat.BigTextStyle(notificationFarmBuilder);

				// A failed download is caught so the notification still posts without a picture. A
				// null bitmap also leaves the picture style unset.
				if (pImageURL != "")
				{
					try
					{
						Android.Graphics.Bitmap bitmapPicture = FuncHttpUtilManager.GetImageBitmapFromUrl(string.Format("{0}/{1}", "https://shop-server.example:8443/RemoteShop/RemoteShop2/ALARM/SCHEDULE_LOCAL", pImageURL));
						if (bitmapPicture != null)
						{
							NotificationCompat.BigPictureStyle style = new NotificationCompat.BigPictureStyle(notificationFarmBuilder);
							style.BigPicture(bitmapPicture);
							style.SetSummaryText(pBody);
						}
					}
					catch (Exception ex)
					{

					}
				}

				bigText.SetBigContentTitle(pTitle);
				bigText.SetSummaryText(pUserID);
				bigText.BigText(pBody);
				notificationFarmBuilder.SetContentTitle(pTitle);
				notificationFarmBuilder.SetContentText(pBody);
				notificationFarmBuilder.SetGroup(GROUP_KEY_NAME);

				// On API 26 and later the channel's sound and vibration are used, and these
				// builder settings take effect only on older releases.
				if (pAlarm == "Y")
				{
					Android.Net.Uri v_soundURI = Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/" + Resource.Raw.remotecctv_siren);
					notificationFarmBuilder.SetSound(v_soundURI);
					// Each pair waits 2 s and then vibrates for 8 s, so every ten seconds of the
					// pattern contains eight seconds of vibration.
					notificationFarmBuilder.SetVibrate(new long[] { 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000, 2000, 8000 }); // 진동효과  
				}
				else
				{
					notificationFarmBuilder.SetVibrate(new long[] { 1000, 2000 }); // 진동효과   
				}

				notificationFarmBuilder.SetSmallIcon(Resource.Mipmap.ServerLogo3);
				notificationFarmBuilder.SetTicker(context.GetString(Resource.String.label_app_name));
				notificationFarmBuilder.SetGroup(GROUP_KEY_NAME);
				notificationFarmBuilder.SetVisibility((int)NotificationVisibility.Public);

				// The summary always uses the plain channel id and notification id 0, so each call
				// reposts the same summary above the grouped alerts.
				var notification = new NotificationCompat.Builder(context, channelId)
				.SetContentTitle(context.GetString(Resource.String.label_app_name))
				.SetSmallIcon(Resource.Mipmap.ServerLogo3)
				.SetGroup(GROUP_KEY_NAME)
				.SetGroupSummary(true)
				.Build();

				NotificationManagerCompat.From(context).Notify(pendingIntentId, notificationFarmBuilder.Build());
				NotificationManagerCompat.From(context).Notify(0, notification);
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}

		/// <summary>
		/// Returns the active network's legacy type. Dummy is returned when no network is active or
		/// the lookup throws, and here it stands for no network.
		/// </summary>
		public static Android.Net.ConnectivityType getNetworkType(Context c)
		{
			try
			{
				ConnectivityManager connectivityManager = (ConnectivityManager)
					c.GetSystemService(Context.ConnectivityService);

				NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;

				if (activeNetworkInfo != null)
				{
					return activeNetworkInfo.Type;  // WIFI 는 android.net.ConnectivityType
				}
			}
			catch (Exception ex)
			{

			}
			return Android.Net.ConnectivityType.Dummy;
		}

		/// <summary>
		/// Returns the result of SetWifiEnabled, or false when an exception is thrown. Apps
		/// targeting Android 10 or later have this call refused by the platform, which then returns
		/// false.
		/// </summary>
		public static bool WifiDisable(Context c)
		{
			try
			{
				ConnectivityManager connectivityManager = (ConnectivityManager)
					c.GetSystemService(Context.ConnectivityService);

				var wifiManager = (Android.Net.Wifi.WifiManager)c.ApplicationContext.GetSystemService(Context.WifiService);
				return wifiManager.SetWifiEnabled(false);
			}
			catch (Exception ex)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Maps TelephonyManager.NetworkType to a generation label. Any type not listed, including
		/// newer radio types, gives "Unknown", and an exception while reading it gives an empty
		/// string.
		/// </summary>
		public static string getNetworkName(Context c)
		{
			try
			{
				TelephonyManager telephonyManager = (TelephonyManager)c.GetSystemService(Context.TelephonyService);
				switch (telephonyManager.NetworkType)
				{
					case NetworkType.Gprs:
					case NetworkType.Edge:
					case NetworkType.Cdma:
					case NetworkType.OneXrtt:
					case NetworkType.Iden:
						return "2G";
					case NetworkType.Ehrpd:
					case NetworkType.Evdo0:
					case NetworkType.Umts:
					case NetworkType.EvdoA:
					case NetworkType.Hsdpa:
					case NetworkType.Hspa:
					case NetworkType.Hspap:
					case NetworkType.EvdoB:
					case NetworkType.Hsupa:
						return "3G";
					case NetworkType.Lte:
						return "4G";
					default:
						return "Unknown";
				}
			}
			catch (Exception ex)
			{
			}
			return "";
		}

		/// <summary>
		/// True when either the GPS or the network provider is enabled. Each provider check is
		/// guarded separately, so a failure on one still lets the other count.
		/// </summary>
		public static bool getLocationSetting(Context context)
		{
			try
			{
				LocationManager locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
				bool gps_enabled = false;
				bool network_enabled = false;
				try
				{
					gps_enabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
				}
				catch (Exception ex)
				{
					FuncLog.LogWrite(ex);
				}
				try
				{
					network_enabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
				}
				catch (Exception ex)
				{
					FuncLog.LogWrite(ex);
				}
				
				if (!gps_enabled && !network_enabled)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}

			return false;
		}

		/// <summary>
		/// Starts the package's launch intent as a new task with ClearTop, then ends the process
		/// with Environment.Exit, so the relaunched activity starts with fresh static state.
		/// GetLaunchIntentForPackage can return null, and then SetFlags throws and the exception is
		/// logged without exiting.
		/// </summary>
		public static void RestartApp(Context context)
		{
			try
			{
				Android.Content.PM.PackageManager packageManager = context.PackageManager;
				Intent intent = packageManager.GetLaunchIntentForPackage(context.PackageName);
				intent.SetFlags(ActivityFlags.ClearTop);
				intent.AddFlags(ActivityFlags.NewTask);
				context.StartActivity(intent);
				System.Environment.Exit(0);
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}
		/// <summary>
		/// Commit writes synchronously to the default shared preferences. The string and int
		/// overloads share that one file, so reading a key with the other type's getter throws and
		/// returns the fallback value.
		/// </summary>
		public static bool setPreferences(Context pContext, string pKey, string pValue)
		{
			try
			{
				ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(pContext);
				ISharedPreferencesEditor prefsEditor = prefs.Edit();
				prefsEditor.PutString(pKey, pValue);
				prefsEditor.Commit();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool setPreferences(Context pContext, string pKey, int pValue)
		{
			try
			{
				ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(pContext);
				ISharedPreferencesEditor prefsEditor = prefs.Edit();
				prefsEditor.PutInt(pKey, pValue);
				prefsEditor.Commit();
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// A missing key gives "" here and 0 in getPreferencesInt. A stored empty string or zero
		/// therefore cannot be told apart from no value.
		/// </summary>
		public static string getPreferencesString(Context pContext, string pKey)
		{
			try
			{
				ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(pContext);
				return prefs.GetString(pKey, "");

			}
			catch
			{
				return "";
			}
		}

		public static int getPreferencesInt(Context pContext, string pKey)
		{
			try
			{
				ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(pContext);
				return prefs.GetInt(pKey, 0);

			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Shows the progress alert at once, then posts StartActivity 10 ms later on the main
		/// looper, which lets the current main-thread work finish first. The alert is closed inside
		/// the posted action. A return of true means only that the posting succeeded, because an
		/// exception inside the action is not caught here.
		/// </summary>
		public static bool ShowActivity(Context pContext, Type pType)
		{
			Handler handler = new Android.OS.Handler(Looper.MainLooper);
			try
			{
				FuncLog.AlertProgress(pContext, "\r\n잠시만 기다려 주십시요.");
				Action myAction = () => {
					Intent intent = new Intent(pContext, pType);
					pContext.StartActivity(intent);
					FuncLog.AlertProgressEnd("\r\n잠시만 기다려 주십시요.");
				};
				handler.PostDelayed(myAction, 10);
			}
			catch (Exception ex)
			{
				FuncLog.AlertProgressEnd("\r\n잠시만 기다려 주십시요.");
				FuncLog.LogWrite(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same flow as the Type overload, for an intent the caller has already built with its own
		/// extras or flags.
		/// </summary>
		public static bool ShowActivity(Context pContext, Intent pIntent)
		{
			Handler handler = new Android.OS.Handler(Looper.MainLooper);
			try
			{
				FuncLog.AlertProgress(pContext, "\r\n잠시만 기다려 주십시요.");
				Action myAction = () => {
					pContext.StartActivity(pIntent);
					FuncLog.AlertProgressEnd("\r\n잠시만 기다려 주십시요.");
				};
				handler.PostDelayed(myAction, 10);
			}
			catch (Exception ex)
			{
				FuncLog.AlertProgressEnd("\r\n잠시만 기다려 주십시요.");
				FuncLog.LogWrite(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Above API 20 it scans running processes for a foreground one that lists this package,
		/// and on older releases it checks the package of the top task's activity. The result
		/// starts as background, so an empty process list reports true.
		/// </summary>
		public static bool isAppIsInBackground(Context context)
		{
			bool isInBackground = true;
			ActivityManager am = (ActivityManager)context.GetSystemService(Context.ActivityService);
			if (Build.VERSION.SdkInt > BuildVersionCodes.KitkatWatch)
			{
				IList<ActivityManager.RunningAppProcessInfo> runningProcesses = am.RunningAppProcesses;
				foreach (ActivityManager.RunningAppProcessInfo processInfo in runningProcesses)
				{
					if (processInfo.Importance == Importance.Foreground)
					{
						foreach (string activeProcess in processInfo.PkgList)
						{
							if (activeProcess == context.PackageName)
							{
								isInBackground = false;
							}
						}
					}
				}
			}
			else
			{
				IList<ActivityManager.RunningTaskInfo> taskInfo = am.GetRunningTasks(1);
				ComponentName componentInfo = taskInfo[0].TopActivity;
				if (componentInfo.PackageName == context.PackageName)
				{
					isInBackground = false;
				}
			}

			return isInBackground;
		}

		/// <summary>
		/// Restarts when the server prefix or UserID is null or empty, and returns false for a null
		/// context. RestartApp ends the process, so the caller sees true only when the restart
		/// threw and was logged.
		/// </summary>
		public static bool IsRestartApp(Context context)
		{
			try
			{
				if (context == null) return false;

				if (FuncHttpUtilManager.url_prex == null)
				{
					RestartApp(context);
					return true;
				}
				else if (FuncHttpUtilManager.url_prex == string.Empty)
				{
					RestartApp(context);
					return true;
				}

				if (BeanFactory.User.UserID == null)
				{
					RestartApp(context);
					return true;
				}
				else if (BeanFactory.User.UserID == string.Empty)
				{
					RestartApp(context);
					return true;
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
			return false;
		}

		/// <summary>
		/// Uses VibrationEffect from API 26 and the older millisecond overload below it. It runs at
		/// the default amplitude for 30 ms unless told otherwise.
		/// </summary>
		public static void Vibrator(Context c, int pMiliseconds = 30)
		{
			try
			{
				Vibrator v = (Vibrator)c.GetSystemService(Context.VibratorService);
				if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				{
					v.Vibrate(VibrationEffect.CreateOneShot((long)pMiliseconds, VibrationEffect.DefaultAmplitude));
				}
				else
				{
					v.Vibrate((long)pMiliseconds);
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}
	}
}
