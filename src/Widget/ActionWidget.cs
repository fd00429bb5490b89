/*
 * An app widget that shows the live state of one configured device unit per widget id and turns
 * taps on it into control commands, confirmation popups or refreshes. Each widget id has five
 * settings stored in preferences under keys ending in that id; UpdateAppWidget reads them, fetches
 * the unit through DMLGateway.GetViewUnitCurrent and passes it to one of the Display helpers,
 * which fill a RemoteViews that is then pushed to the AppWidgetManager. Taps come back to
 * OnReceive as broadcasts built by getPendingSelfIntent, and their action picks a refresh, a popup
 * or a direct DeviceControl call, followed by a delayed redraw through RefreshAppWidget. Drawing
 * and acting both depend on FuncNetwork.isGetDateTimeAsync succeeding; when it fails, the widget
 * is reduced to a view whose tap areas send a refresh.
 */
using Android.App;
using Android.Content;
using Android.Appwidget;
using Android.Widget;
using Android.Views;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Android.Content.Res;
using Android.Graphics;
using Android.Provider;
using System;
using System.Security.Cryptography;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using PelteLin;
using PelteLin.Common;
using PelteLin.REST;
using PelteLin.Models;
using PelteLin.Process;
using System.Collections.Generic;

namespace PelteLin.Widget
{
    /// <summary>
    /// Registers the provider as a receiver that is not exported. Its filter admits the standard
    /// widget update action and one custom click action, and its metadata points the launcher at
    /// the widget_action XML description. Tap broadcasts from getPendingSelfIntent name this class
    /// explicitly, so they arrive even though the filter does not list their action strings.
    /// </summary>
    [BroadcastReceiver(Label = "RemoteShop2"
         , Name = "welvobex.Remote.RemoteShop2.Widget",
          Exported =false)]
    [IntentFilter(new String[] { "android.appwidget.action.APPWIDGET_UPDATE"
        , "welvobex.Remote.RemoteShop2.widget.CLICK"})]
    [MetaData("android.appwidget.provider", Resource = "@xml/widget_action")]
    public class ActionWidget : AppWidgetProvider
    {
        // Static, so it outlives the receiver instance that handles a single broadcast.
        // removePreviousAlarm cancels it together with the alarm manager when both are set.
        private static PendingIntent mSender;
        // Backing store for the static MManager property. It is shared by every ActionWidget
        // instance in the process.
        private static AlarmManager mManager;
         
        // Action string for the title, footer and error refresh targets. In OnReceive it shows
        // progress on the tapped widget and then redraws every widget of this provider.
        private const string CLICK_REFRESH = "REFRESH";
		// Action for a tap that runs the unit's control at once through DeviceControl.
		// UpdateAppWidget binds it when the unit does not ask for confirmation, and always binds
		// it for sensor units.
		private const string CLICK_ACTION = "CLICK_ACTION";
        // Action for a tap that opens a popup activity so the user can confirm. UpdateAppWidget
        // binds it when isUseConfirm is set, and always binds it for the two schedule unit types.
        private const string CLICK_CONFIRM_ACTION = "CLICK_CONFIRM_ACTION";

        // Assigned at the top of every OnReceive. RefreshAppWidget and the delayed lambdas read it
        // rather than a parameter, so they need OnReceive to have run on this same instance first.
        private Context mContext;
 
        // Built again for each broadcast in OnReceive, and used only by the direct-control branch
        // of that same call.
        private DeviceControl mDeviceControl;

        // Static accessor for the shared alarm manager. removePreviousAlarm checks this property,
        // not the field, before it cancels anything.
        public static AlarmManager MManager
        {
            get
            {
                return mManager;
            }

            set
            {
                mManager = value;
            }
        }

        // Entry point for every broadcast this receiver gets: the widget update, and the three tap
        // actions it binds itself. Because the method is async void, the caller gets control back
        // at the first await that has not finished. Everything after that await, including
        // base.OnReceive, runs once the server time check completes.
        public override async void OnReceive(Context context, Intent intent)
        {
            string strAction = intent.Action;
            // Bound to the main looper, so the PostDelayed callbacks below run on the main thread
            // after this method has returned.
            Handler handler = new Handler(Looper.MainLooper);

            FuncLog.LogWrite("OnReceive " + strAction);
            // Saved so that RefreshAppWidget and the posted lambdas, which take no context
            // argument, can reach the app's resources and AppWidgetManager.
            mContext = context;

            // Publishes this instance on the shared BeanFactory.Current object and replaces
            // whatever instance an earlier broadcast stored there.
            BeanFactory.Current.widgetAction = this;

            // Stays 0 when the intent carries no extras. The catch block below uses a test for
            // greater than zero to decide whether there is a widget to redraw.
            int appWidgetId = 0;

            try
            {
                Bundle bundle = intent.Extras;
                AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(context);
                // Gives the shared request prefix a default when it is null or empty. A widget
                // broadcast can then reach the server even when nothing else in the process has
                // set a prefix.
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    FuncHttpUtilManager.url_prex = "https://remotecounter.example:8443/RemoteShop/RemoteShop2_v1";
                }

                PelteLin.Common.FuncSystem.getPhoneInfo(context);

                // A fresh DeviceControl is bound to the broadcast's context. Only the CLICK_ACTION
                // branch uses it.
                mDeviceControl = new DeviceControl(context);
                // The code group and code lists are loaded into BeanFactory.Info only when missing
                // or empty. Later broadcasts in the same process reuse the cached lists.
                if (BeanFactory.Info.listCodeGroup == null || BeanFactory.Info.listCodeGroup.Count <= 0)
                {
                    BeanFactory.Info.listCodeGroup = DMLInfo.CodeDictionaryGroup();
                }
                if (BeanFactory.Info.listCode == null || BeanFactory.Info.listCode.Count <= 0)
                {
                    BeanFactory.Info.listCode = DMLInfo.CodeDictionary();
                }

                // A null action skips all handling, and only base.OnReceive runs.
                if (strAction != null)
                {
                    if (bundle != null)
                    {
                        // Reads the same "appWidgetId" key that getPendingSelfIntent writes. When
                        // the key is absent the id stays 0.
                        appWidgetId = bundle.GetInt("appWidgetId", 0);
                    }

                    // Nothing is drawn or controlled unless the server time check succeeds. On
                    // failure the widget gets the refresh-only view, and the early return also
                    // skips base.OnReceive.
                    bool isGetDateTime = await FuncNetwork.isGetDateTimeAsync();
                    if (!isGetDateTime)
                    {
                        this.UpdateAppWidget_NetworkUnavailable(context, appWidgetId);

                        return;
                    }

                    // Each setting is stored under the enum member's name, an underscore and the
                    // widget id. For widget id 42 the key is "widget_unit_type_42".
                    // UpdateAppWidget builds the same five keys, so the two methods must stay in
                    // step.
                    string strUnitType = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", Const.eSaveKey.widget_unit_type.ToString(), appWidgetId));
                    string strKey = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", Const.eSaveKey.widget_key.ToString(), appWidgetId));
                    string strMacAddress = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", Const.eSaveKey.widget_mac_address.ToString(), appWidgetId));
                    string strFunc = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", Const.eSaveKey.widget_func.ToString(), appWidgetId));
                    string strReg = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", Const.eSaveKey.widget_reg_addr.ToString(), appWidgetId));

                    // Enum.Parse is case-sensitive and throws on an empty or unknown name. A
                    // widget with no stored type therefore lands in the catch block below before
                    // any action is handled.
                    Const.eUnitType eCurrentUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), strUnitType);

                    if (strAction == "android.appwidget.action.APPWIDGET_UPDATE")
                    {
                        // Redraws only the widget named in the extras. base.OnReceive at the end
                        // then passes the standard update on to OnUpdate, which redraws every
                        // widget of this provider.
                        this.UpdateAppWidget(context, appWidgetId);
                    }
                    else if (strAction == "android.appwidget.action.APPWIDGET_DISABLED")
                    {
                        // Drops this id's entry from the shared widget dictionary, but only when
                        // the key is present.
                        if(BeanFactory.Current.dicWidget.ContainsKey(appWidgetId))
                        {                         
                            BeanFactory.Current.dicWidget.Remove(appWidgetId);
                        }
                    }
                    else if (strAction != null && strAction == CLICK_CONFIRM_ACTION)    //확인창 표시
                    {
                        // Vibrates with the default length before the popup opens.
                        FuncSystem.Vibrator(context);

                        Intent intentActivity = new Intent(context, typeof(PopupDialog));

                        AndroidX.AppCompat.App.AlertDialog.Builder d = new AndroidX.AppCompat.App.AlertDialog.Builder(this.mContext);
                        d.SetTitle(string.Format("{0}", "권한 확인"));

                        Dialog nii = d.Create();

                        // Picks a popup activity by unit type. Types not listed here, such as the
                        // sensor types, cause no popup at all, so only the vibration happens.
                        switch (eCurrentUnitType)
                        {
                            case Const.eUnitType.RELAY:
                            case Const.eUnitType.IR:
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                            case Const.eUnitType.RM_5C2:
                            case Const.eUnitType.WANGJO_RELAY8:
                            case Const.eUnitType.SCHEDULE_RELAY:
                            case Const.eUnitType.SCHEDULE_IR:
                            case Const.eUnitType.SCHEDULE_UNIT485:
                                intentActivity = new Intent(this.mContext, typeof(PopupDialog));
                                intentActivity.AddFlags(ActivityFlags.NewTask);  //Dialog를 FLAG_ACTIVITY_NEW_TASK 모드로 띄운다(다른 액티비티 위에 표시)
                                // The popup gets the id under "appWidgetID", with a capital D,
                                // which is not the "appWidgetId" key this receiver reads. The
                                // popup has to use this exact spelling.
                                intentActivity.PutExtra("appWidgetID", appWidgetId);
                                this.mContext.StartActivity(intentActivity);
                                break;
                            // EXT units get the same popup as the relay and IR group.
                            case Const.eUnitType.EXT:
                                intentActivity = new Intent(this.mContext, typeof(PopupDialog));
                                intentActivity.AddFlags(ActivityFlags.NewTask);  //Dialog를 FLAG_ACTIVITY_NEW_TASK 모드로 띄운다(다른 액티비티 위에 표시)

                                intentActivity.PutExtra("appWidgetID", appWidgetId);
                                this.mContext.StartActivity(intentActivity);
                                break;
                            // PC_CONTROL and the motor types open PopupDialogMotor instead. It is
                            // started from the broadcast's context with an empty options bundle.
                            case Const.eUnitType.PC_CONTROL:
                            case Const.eUnitType.MOTOR_CONTROL:
                            case Const.eUnitType.MOTOR_MTC485_DC:
                            case Const.eUnitType.MOTOR_MTC485_AC:
                            case Const.eUnitType.MT_5AC:
                            case Const.eUnitType.MT_5DC:
                                intentActivity = new Intent(context, typeof(PopupDialogMotor));
                                intentActivity.AddFlags(ActivityFlags.NewTask);  //Dialog를 FLAG_ACTIVITY_NEW_TASK 모드로 띄운다(다른 액티비티 위에 표시)
                                intentActivity.PutExtra("appWidgetID", appWidgetId);
                                context.StartActivity(intentActivity, new Android.OS.Bundle());
                                break;
                        }
                    }
                    else if (strAction != null && strAction == CLICK_ACTION)     //제어 처리
                    {
                        // A long vibration marks a control tap. A refresh tap uses the short one.
                        FuncSystem.Vibrator(context, (int)Const.eVibration.long_time);

                        Intent intentActivity = new Intent(context, typeof(PopupDialog));
                        // The progress view is pushed before the control call, so the widget shows
                        // it while the command runs. The delayed refresh at the end of this branch
                        // replaces it.
                        this.UpdateAppWidgetProgress(this.mContext, appWidgetId);

                        // Reads the unit again from the five stored settings, so the control acts
                        // on the current state rather than on what was last drawn.
                        NodeUnit item = DMLGateway.GetViewUnitCurrent(strMacAddress, strUnitType, strKey, strFunc, strReg);
            
                        switch (eCurrentUnitType)
                        {
                            case Const.eUnitType.RELAY:
                                // Toggles the local isRelayState only when ProcessPower reports
                                // success. Only this local item changes; the redraw three seconds
                                // later reads the unit again through GetViewUnitCurrent.
                                if (this.mDeviceControl.ProcessPower(item, 0, true, false))
                                {
                                    if (item.isRelayState)
                                    {
                                        item.isRelayState = false;
                                    }
                                    else
                                    {
                                        item.isRelayState = true;
                                    }
                                }
                                break;
                            case Const.eUnitType.IR:
                                // IR and EXT units send their stored command without checking a
                                // result, so they show no success or failure message.
                                this.mDeviceControl.ProcessIR(item, 0, false, false);
                                break;
                            case Const.eUnitType.EXT:  //연동 실행(통합 리모콘 처리 방식으로 가자)
                                this.mDeviceControl.ProcessExt(item, 0, false);
                                break;
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                            case Const.eUnitType.RM_5C2:
                            case Const.eUnitType.WANGJO_RELAY8:
                                // RS-485 relay types report their result: a short toast on
                                // success, an alert on failure.
                                if (this.mDeviceControl.ProcessUnit485Relay(item))
                                {
                                    FuncLog.ToastShort(context, "제어 완료");
                                }
                                else
                                {
                                    FuncLog.Alert(context, "제어 실패");
                                }
                                break;
                            case Const.eUnitType.MOTOR_CONTROL:
                            case Const.eUnitType.MOTOR_MTC485_DC:
                            case Const.eUnitType.MOTOR_MTC485_AC:
                            case Const.eUnitType.MT_5AC:
                            case Const.eUnitType.MT_5DC:
                                // Motor units are not driven straight from the widget. A tap opens
                                // PopupDialogMotor, the same popup the confirm path uses.
                                intentActivity = new Intent(context, typeof(PopupDialogMotor));    //모터제어 Popup Open 행 충돌로 인하여 Context activity 로 변경
                                intentActivity.AddFlags(ActivityFlags.NewTask);  //Dialog를 FLAG_ACTIVITY_NEW_TASK 모드로 띄운다(다른 액티비티 위에 표시)
                                intentActivity.PutExtra("appWidgetID", appWidgetId);
                                context.StartActivity(intentActivity, new Android.OS.Bundle());
                                break;
                            case Const.eUnitType.SCHEDULE_RELAY:
                                // Schedule relay and schedule RS-485 units hand off to their own
                                // DeviceControl schedule routines, with the same trailing
                                // arguments as the IR call.
                                this.mDeviceControl.ProcessPowerSchedule(item, 0, false, false);
                                break;
                            case Const.eUnitType.SCHEDULE_UNIT485:
                                this.mDeviceControl.ProcessUnit485Schedule(item, 0, false, false);
                                break;
                            case Const.eUnitType.SCHEDULE_IR:
                                // SCHEDULE_IR, like any type missing from this switch (SENSOR, for
                                // one), sends nothing. A tap then amounts to the progress view
                                // plus the delayed redraw.
                                break;
                        }

                        // The redraw waits 3000 ms so the device has time to change state before
                        // it is read back. RefreshAppWidget with this non-negative id shows
                        // progress again and then redraws just this widget.
                        Action actionDelay = () => 
                        {
                            this.RefreshAppWidget(appWidgetId);
                        };
                        handler.PostDelayed(actionDelay, 3000);
                    }
                    else if (strAction != null && strAction == CLICK_REFRESH)   //새로고침 처리
                    {
                        // A short vibration confirms the refresh tap.
                        FuncSystem.Vibrator(context, (int)Const.eVibration.short_time);

                        // After 10 ms the tapped widget shows progress, then -1 asks
                        // RefreshAppWidget to redraw every widget of this provider. The other
                        // widgets are redrawn without a progress step.
                        Action actionDelay = () => 
                        {
                            this.UpdateAppWidgetProgress(this.mContext, appWidgetId);
                            this.RefreshAppWidget(-1);
                        };
                        handler.PostDelayed(actionDelay, 10);
                    }
                    else
                    {
                        // Any other action, including the custom CLICK action in the intent
                        // filter, only redraws the widget named in the extras.
                        this.UpdateAppWidget(context, appWidgetId);
                    }
                }
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);

                // An exception after the progress view was pushed would leave the widget stuck on
                // it, so a real id gets a full redraw. With id 0 (no extras) nothing is redrawn.
                if (appWidgetId > 0) //timer get tap
                {
                    this.UpdateAppWidget(this.mContext, appWidgetId);
                }
            }

            // Lets AppWidgetProvider pass the standard widget broadcasts, such as an update, on to
            // OnUpdate.
            base.OnReceive(context, intent);
        }

        // A negative id redraws every widget this provider owns. Zero or a positive id shows the
        // progress view and then redraws that one widget. If the server time check fails, the
        // affected widgets are redrawn with every area bound to refresh.
        public async void RefreshAppWidget(int pAppWidgetID = 0)
        {
            try
            {
                bool isGetDateTime = await FuncNetwork.isGetDateTimeAsync();
                if (!isGetDateTime)
                {
                    // A negative id means every widget of this provider, found by its component
                    // name. Otherwise only the given id is reset. Each gets the view whose tap
                    // areas all send a refresh.
                    int[] ids = pAppWidgetID < 0 ? AppWidgetManager.GetInstance(this.mContext).GetAppWidgetIds(new ComponentName(this.mContext, this.Class)) : new int[] { pAppWidgetID };
                    foreach (int id in ids)
                    {
                        this.UpdateAppWidget_NetworkUnavailable(this.mContext, id);
                    }
                    return;
                }

                if (pAppWidgetID < 0)
                {
                    AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(this.mContext);
                    // Full redraws go out one by one with no progress step. UpdateAppWidget is
                    // async void, so these calls overlap rather than run in turn.
                    int[] appWidgetIds = appWidgetManager.GetAppWidgetIds(new ComponentName(this.mContext, this.Class));
                    for (int i = 0; i < appWidgetIds.Length; i++)
                    {
                        this.UpdateAppWidget(this.mContext, appWidgetIds[i]);
                    }
                }
                else
                {
                    // The progress view is pushed first. UpdateAppWidget returns at its first
                    // unfinished await, so the spinner stays until its final push replaces it.
                    this.UpdateAppWidgetProgress(this.mContext, pAppWidgetID);
                    this.UpdateAppWidget(this.mContext, pAppWidgetID);
                }
            }
            catch (Exception e)
            {
                this.UpdateAppWidget(this.mContext, pAppWidgetID);
            }
        }

        // Ignores the ids passed in and refreshes every widget through RefreshAppWidget(-1). That
        // method reads this.mContext, which OnReceive sets before it reaches base.OnReceive, the
        // usual path into this override.
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            try
            {
                FuncLog.LogWrite(string.Format("OnUpdate"));

                this.RefreshAppWidget(-1);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }

            base.OnUpdate(context, appWidgetManager, appWidgetIds);
        }

        // Pushes a view with the unit body hidden and the spinner shown. UpdateAppWidget replaces
        // the whole view, so no tap targets are bound while this view stands, until the next full
        // redraw.
        private void UpdateAppWidgetProgress(Context context, int appWidgetId)
        {
            AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(context);
            RemoteViews updateView = new RemoteViews(context.PackageName, Resource.Layout.action_widget);

            try
            {
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Gone);
                updateView.SetViewVisibility(Resource.Id.widget_waitprogress_bar, ViewStates.Visible);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }

            appWidgetManager.UpdateAppWidget(appWidgetId, updateView);         
        }

        // Builds and pushes the complete widget view for one id. It reads the id's five settings,
        // fetches the unit, checks the server time, draws with one Display helper and binds the
        // tap actions. It is async void, so callers do not wait for the push, and several calls
        // for different ids can overlap.
        private async void UpdateAppWidget(Context context, int appWidgetId)
        {
            AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(context);
            RemoteViews updateView = new RemoteViews(context.PackageName, Resource.Layout.action_widget);

            // Starts from the body shown and the spinner hidden. This undoes whatever
            // UpdateAppWidgetProgress left on the screen.
            updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
            updateView.SetViewVisibility(Resource.Id.widget_waitprogress_bar, ViewStates.Gone);

            try
            {
                // Fills the user id from preferences when it is empty, for code that runs before
                // the app itself has set it.
                if (string.IsNullOrEmpty(BeanFactory.User.UserID))
                {
                    BeanFactory.User.UserID = FuncSystem.getPreferencesString(context, Const.eSaveKey.USER_ID.ToString());
                }

                FuncSystem.getPhoneInfo(context);
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    FuncHttpUtilManager.url_prex = "https://remotecounter.example:8443/RemoteShop/RemoteShop2_v1";
                }

                if (updateView == null)
                {
                    FuncLog.LogWrite("updateView null");
                    return;
                }

                // Uses the same id-suffixed keys OnReceive reads. A missing setting comes back as
                // an empty string, which the type check below relies on.
                string strUnitType = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", 
                    Const.eSaveKey.widget_unit_type.ToString(), appWidgetId));
                string strKey = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", 
                    Const.eSaveKey.widget_key.ToString(), appWidgetId));
                string strMacAddress = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}",
                    Const.eSaveKey.widget_mac_address.ToString(), appWidgetId));
                string strFunc = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", 
                    Const.eSaveKey.widget_func.ToString(), appWidgetId));
                string strReg = FuncSystem.getPreferencesString(context, string.Format("{0}_{1}", 
                    Const.eSaveKey.widget_reg_addr.ToString(), appWidgetId));

                // BLANK is only a starting value. The branch below either replaces it with the
                // parsed type or returns early.
                Const.eUnitType eUnitType = Const.eUnitType.BLANK;
                // An empty unit type means no settings were stored for this widget id. An error
                // view is shown with the refresh buttons bound, and the method returns.
                if (strUnitType != string.Empty)
                {
                    eUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), strUnitType);
                }
                else
                {
                    this.DisplayError(ref updateView, "네트워크 상태를 확인해 주세요.");
                    updateView.SetOnClickPendingIntent(Resource.Id.widget_title_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
                    updateView.SetOnClickPendingIntent(Resource.Id.widget_footer_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
                    updateView.SetOnClickPendingIntent(Resource.Id.widget_error_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
                    appWidgetManager.UpdateAppWidget(appWidgetId, updateView);
                    return;
                }

                // The unit is fetched before the server time check, and the checks are read in
                // that order: a null unit shows the network message even when the time check also
                // failed.
                NodeUnit nodeUnit = DMLGateway.GetViewUnitCurrent(strMacAddress
                    , strUnitType, strKey, strFunc, strReg);

                bool isGetDateTime = await FuncNetwork.isGetDateTimeAsync();
                if (nodeUnit == null)
                {
                    DisplayError(ref updateView, "네트워크 상태를 확인해 주세요.");
                }
                else if (!isGetDateTime)
                {
                    DisplayError(ref updateView, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                }
                else
                {
                    // The stored type decides both the Display helper and which action the body
                    // tap sends. For IR, RELAY, EXT and the default branch, isUseConfirm chooses
                    // between the confirmation popup and direct control.
                    switch (eUnitType)
                    {
                        case Const.eUnitType.IR:
                            this.DisplayIR(ref updateView, nodeUnit);

                            if (nodeUnit.isUseConfirm)
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_CONFIRM_ACTION, appWidgetId));
                            }
                            else
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_ACTION, appWidgetId));
                            }
                            break;
                        case Const.eUnitType.RELAY:
                            this.DisplayRelay(ref updateView, nodeUnit);

                            if (nodeUnit.isUseConfirm)
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_CONFIRM_ACTION, appWidgetId));
                            }
                            else
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_ACTION, appWidgetId));
                            }
                            break;
                        case Const.eUnitType.SCHEDULE_RELAY:
                            this.DisplayRelaySchedule(ref updateView, nodeUnit);

                            // Schedule units always go through the confirmation popup, whatever
                            // their isUseConfirm flag says.
                            updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_CONFIRM_ACTION, appWidgetId));
                            break;
                        case Const.eUnitType.SCHEDULE_UNIT485:
                            this.DisplayUnit485Schedule(ref updateView, nodeUnit);

                            updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_CONFIRM_ACTION, appWidgetId));
                            break;
                        case Const.eUnitType.SCHEDULE_IR:
                        case Const.eUnitType.REMOTE_COUNTER:
                        case Const.eUnitType.WATCHDOG:
                            // These types draw nothing and bind no body tap. The layout's default
                            // content stays under the refresh targets bound after the switch.
                            break;
                        case Const.eUnitType.SENSOR:
                            this.DisplaySensor(ref updateView, nodeUnit);

                            // Sensor bodies send CLICK_ACTION. OnReceive has no SENSOR case in its
                            // control switch, so the tap works as a progress view and a redraw
                            // three seconds later.
                            updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_ACTION, appWidgetId));
                            break;
                        case Const.eUnitType.ENVIRONMENT_SENSOR:
                            this.DisplayEnvironmentSensor(ref updateView, nodeUnit);

                            updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_ACTION, appWidgetId));
                            break;
                        case Const.eUnitType.EXT:
                            this.DisplayExt(ref updateView, nodeUnit);
       
                            if (nodeUnit.isUseConfirm)
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_CONFIRM_ACTION, appWidgetId));
                            }
                            else
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_ACTION, appWidgetId));
                            }
                            break;
                        default:
                            // Every type not named above falls through to DisplayUnit485,
                            // including the RS-485 relays, the motors, PC_CONTROL and the many
                            // register-based sensor models.
                            this.DisplayUnit485(ref updateView, nodeUnit);
                            if (nodeUnit.isUseConfirm)
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_CONFIRM_ACTION, appWidgetId));
                            }
                            else
                            {
                                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_ACTION, appWidgetId));
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // Any exception while reading settings or fetching the unit ends on the default
                // network message. The refresh bindings below still attach so the user can retry.
                this.DisplayError(ref updateView, "네트워크 상태를 확인해 주세요.");
            }

            // The refresh buttons are bound after the try block, so they are set even when drawing
            // failed with an exception. They are not set when the null-view return was taken.
            updateView.SetOnClickPendingIntent(Resource.Id.widget_title_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
            updateView.SetOnClickPendingIntent(Resource.Id.widget_footer_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
            updateView.SetOnClickPendingIntent(Resource.Id.widget_error_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));

            // One push sends the whole view. Nothing the helpers set shows on screen before this
            // line.
            appWidgetManager.UpdateAppWidget(appWidgetId, updateView);
        }

        // Pushes a view whose tap targets all send CLICK_REFRESH. RefreshAppWidget and OnReceive
        // use it when the server time check fails.
        private void UpdateAppWidget_NetworkUnavailable(Context context, int appWidgetId)
        {
            AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(context);
            RemoteViews updateView = new RemoteViews(context.PackageName, Resource.Layout.action_widget);
            // Only the spinner is hidden; no unit text is drawn here, so the body keeps the
            // layout's default content.
            updateView.SetViewVisibility(Resource.Id.widget_waitprogress_bar, ViewStates.Gone);

            try
            {
                if (updateView == null)
                {
                    FuncLog.LogWrite("updateView null");
                    return;
                }
                
                // The body is bound to refresh too, not to a control action, so any tap on the
                // widget retries the server check.
                updateView.SetOnClickPendingIntent(Resource.Id.widget_body_unit485, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
                updateView.SetOnClickPendingIntent(Resource.Id.widget_title_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
                updateView.SetOnClickPendingIntent(Resource.Id.widget_footer_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));
                updateView.SetOnClickPendingIntent(Resource.Id.widget_error_refresh, this.getPendingSelfIntent(context, CLICK_REFRESH, appWidgetId));

                appWidgetManager.UpdateAppWidget(appWidgetId, updateView);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
                this.DisplayError(ref updateView);
            }
        }

        // Draws schedule relay units as a plain name on a fixed tint, with the left badge hidden
        // and black text. It changes the given RemoteViews in place, and a failure is only logged,
        // so the caller still pushes a partly filled view.
        private void DisplayRelaySchedule(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            try
            {
                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Gone);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, pNodeUnit.unit_name);
                // Size unit 1 is density-independent pixels, so the name is drawn at 16 dp.
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 16f);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", Color.ParseColor("#D1B0F7"));
                updateView.SetInt(Resource.Id.widget_body_unit485, "setBackgroundColor", Color.ParseColor("#D1B0F7"));
                updateView.SetTextColor(Resource.Id.widget_body_unit485, Color.ParseColor("#000000"));
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws schedule RS-485 units in the same way as DisplayRelaySchedule, with the same tint,
        // size and layout changes.
        private void DisplayUnit485Schedule(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            try
            {
                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Gone);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, pNodeUnit.unit_name);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 16f);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", Color.ParseColor("#D1B0F7"));
                updateView.SetInt(Resource.Id.widget_body_unit485, "setBackgroundColor", Color.ParseColor("#D1B0F7"));
                updateView.SetTextColor(Resource.Id.widget_body_unit485, Color.ParseColor("#000000"));
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws a relay unit: its name in the title, and its on or off description in the body
        // with a colour taken from the relay state, its NO/NC type and whether the board is
        // connected.
        private void DisplayRelay(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;

                Color unitNameColor = Color.ParseColor("#000000");
                Color unitNameBackgroundColor = Color.ParseColor("#EEEEEE");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 16f);

                strTitle = pNodeUnit.unit_name;
                // The right badge's background marks confirmation: white when a tap opens the
                // popup, a light tint when a tap controls the relay at once.
                if (pNodeUnit.isUseConfirm)
                {
                    updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#FFFFFF"));
                }
                else
                {
                    updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#D8F9FF"));
                }

                // A zero or negative io_toggle_time takes the latching display below: state text
                // and colour follow isRelayState. A positive value takes the pulse display in the
                // else branch.
                if (pNodeUnit.io_toggle_time <= 0)
                {
                    // Light grey when the state is off on an NC relay or on for an NO relay, red
                    // in the other two cases. An NO relay with isRelayState true is shown grey;
                    // the same relay with false is shown red.
                    if ((pNodeUnit.isRelayState == false && pNodeUnit.eRelayType == Const.eRelayType.NC) ||
                        (pNodeUnit.isRelayState == true && pNodeUnit.eRelayType == Const.eRelayType.NO))
                    {
                        unitStateColor = Color.ParseColor("#CCCCCC");
                    }
                    else
                    {
                        unitStateColor = Color.ParseColor("#FF0000");
                    }

                    // The text follows isRelayState alone, whatever the NO/NC type: false shows
                    // stateOffDesc, true shows stateOnDesc.
                    if (pNodeUnit.isRelayState == false)
                    {
                        strMessage = string.Format("{0}", pNodeUnit.stateOffDesc);
                    }
                    else
                    {
                        strMessage = string.Format("{0}", pNodeUnit.stateOnDesc);
                    }
                }
                else
                {
                    // For a pulse relay with no ref_mac_address, the badge is cleared and the body
                    // shows stateOnDesc in black. With a reference address, the badge reads "R"
                    // and stateOnDesc takes the title's place, while the body text stays empty.
                    if (pNodeUnit.ref_mac_address == string.Empty)
                    {
                        updateView.SetTextViewText(Resource.Id.widget_badge_right, "");
                        strMessage = pNodeUnit.stateOnDesc;
                        unitNameColor = Color.ParseColor("#000000");
                        unitStateColor = Color.ParseColor("#000000");
                    }
                    else
                    {
                        updateView.SetTextViewText(Resource.Id.widget_badge_right, "R");
                        strTitle = string.Format("{0}", pNodeUnit.stateOnDesc);
                        unitStateColor = Color.ParseColor("#000000");
                    }
                }

                // A disconnected board overrides the state colour with white text on grey, but
                // keeps the message. A connected board gets a white border.
                if (pNodeUnit.isConnectionState == false)
                {
                    unitStateColor = Color.ParseColor("#FFFFFF");
                    unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                }
                else
                {
                    unitStateBackgroundColor = Color.ParseColor("#FFFFFF");
                }

                updateView.SetTextViewText(Resource.Id.widget_title_refresh, strTitle);
                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, strMessage);
                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", unitStateBackgroundColor);
                // The unit's own font_size replaces the 16 dp set at the start, so this setting
                // decides the final body size.
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, pNodeUnit.font_size);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws every unit type handled by the default branch. The node's own type picks how the
        // reading is formatted, and for multi-register models the register address picks which
        // quantity it is. Board and device connection are checked last and can replace the text.
        private void DisplayUnit485(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;

                Color unitNameColor = Color.ParseColor("#000000");
                Color unitNameBackgroundColor = Color.ParseColor("#EEEEEE");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
                // Unlike the relay, IR and EXT helpers, this one never applies font_size, so the
                // body stays at 15 dp.
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 15f);

                strTitle = pNodeUnit.unit_name;
                if (pNodeUnit.isUseConfirm)
                {
                    updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#FFFFFF"));
                }
                else
                {
                    updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#D8F9FF"));
                }

                // Switches on the type stored on the node, not the type saved in the widget's
                // preferences.
                Const.eUnitType eUnitType = pNodeUnit.eUnitType;
                switch (eUnitType)
                {
                    case Const.eUnitType.MOTOR_CONTROL:
                    case Const.eUnitType.MOTOR_MTC485_DC:
                    case Const.eUnitType.MOTOR_MTC485_AC:
                    case Const.eUnitType.MT_5AC:
                    case Const.eUnitType.MT_5DC:
                        // Motors always get a white right badge, whatever their confirmation
                        // setting. The message comes from FuncStateString.UnitMotorState.
                        updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#FFFFFF"));
                        strMessage = FuncStateString.UnitMotorState(pNodeUnit);
                        unitStateColor = Color.ParseColor("#000000");

                        // A motor at rest (action state 0) stays black. While moving, method 0
                        // shows red and any other method shows blue.
                        if ((int)pNodeUnit.eUnitActionState != 0)
                        {
                            if ((int)pNodeUnit.eUnitActionMethod == 0)
                            {
                                unitStateColor = Color.ParseColor("#FF0000");
                            }
                            else
                            {
                                unitStateColor = Color.ParseColor("#0000FF");
                            }
                        }
                        break;
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                        // With no pending wait time, the text follows the relay: on is red with
                        // stateOnDesc, off is light grey with stateOffDesc. While a wait time is
                        // positive, black stateOnDesc is shown instead.
                        if (pNodeUnit.unit485_wait_time <= 0)
                        {
                            if (pNodeUnit.isRelayState)
                            {
                                unitStateColor = Color.ParseColor("#FF0000");
                                strMessage = pNodeUnit.stateOnDesc;
                            }
                            else
                            {
                                unitStateColor = Color.ParseColor("#CCCCCC");
                                strMessage = pNodeUnit.stateOffDesc;
                            }
                        }
                        else
                        {
                            unitStateColor = Color.ParseColor("#000000");
                            strMessage = pNodeUnit.stateOnDesc;
                        }
                        break;
                    case Const.eUnitType.RM_5C2:
                        if (pNodeUnit.unit485_wait_time <= 0)
                        {
                            // Only register addresses 1, 256 and 512 produce a state. Any other
                            // address leaves the message empty, so the body is blank unless a
                            // connection problem replaces it.
                            switch (pNodeUnit.req_start_address)
                            {
                                case 1:
                                    if (pNodeUnit.isRelayState)
                                    {
                                        unitStateColor = Color.ParseColor("#FF0000");
                                        strMessage = pNodeUnit.stateOnDesc;
                                    }
                                    else
                                    {
                                        unitStateColor = Color.ParseColor("#CCCCCC");
                                        strMessage = pNodeUnit.stateOffDesc;
                                    }
                                    break;
                                case 256:
                                case 512:
                                    if (pNodeUnit.isRelayState)
                                    {
                                        unitStateColor = Color.ParseColor("#FF0000");
                                        strMessage = pNodeUnit.stateOnDesc;
                                    }
                                    else
                                    {
                                        unitStateColor = Color.ParseColor("#CCCCCC");
                                        strMessage = pNodeUnit.stateOffDesc;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            unitStateColor = Color.ParseColor("#000000");
                            strMessage = pNodeUnit.stateOnDesc;
                        }
                        break;
                    case Const.eUnitType.WANGJO_RELAY8:
                        // Eight consecutive addresses, 0x0258 to 0x025F (600 to 607), are treated
                        // as relay channels with red on and grey off. There is no wait-time check
                        // here. Other addresses leave the body blank.
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0258:
                            case 0x0259:
                            case 0x025A:
                            case 0x025B:
                            case 0x025C:
                            case 0x025D:
                            case 0x025E:
                            case 0x025F:
                                if (pNodeUnit.isRelayState)
                                {
                                    unitStateColor = Color.ParseColor("#FF0000");
                                    strMessage = pNodeUnit.stateOnDesc;
                                }
                                else
                                {
                                    unitStateColor = Color.ParseColor("#CCCCCC");
                                    strMessage = pNodeUnit.stateOffDesc;
                                }
                                break;
                        }
                        break;
                    case Const.eUnitType.WIND_DIRECTION:
                        // The three wind direction models each have their own FuncStateString
                        // converter, and the text is the converter's string with no unit added.
                        strMessage = string.Format("{0}", FuncStateString.UnitWindDirection(pNodeUnit));
                        break;
                    case Const.eUnitType.TX_R4_16:
                        strMessage = string.Format("{0}", FuncStateString.UnitWindDirectionTX_R4_16(pNodeUnit));
                        break;
                    case Const.eUnitType.PR_3000_FXJT_N01:
                        strMessage = string.Format("{0}", FuncStateString.UnitWindDirectionPR_3000_FXJT_N01(pNodeUnit));
                        break;
                    case Const.eUnitType.WIND_SPEED:
                        // Wind speeds get an " m/s" suffix. PR_3000_FSJT_N01 reuses the FX_R4
                        // converter.
                        strMessage = string.Format("{0} m/s", FuncStateString.UnitWindSpeed(pNodeUnit));
                        break;
                    case Const.eUnitType.FX_R4:
                        strMessage = string.Format("{0} m/s", FuncStateString.UnitWindSpeedFXR4(pNodeUnit));
                        break;
                    case Const.eUnitType.PR_3000_FSJT_N01:
                        strMessage = string.Format("{0} m/s", FuncStateString.UnitWindSpeedFXR4(pNodeUnit));
                        break;
                    case Const.eUnitType.KD5870B:
                        // The pattern groups thousands and keeps no decimals. A value of 1234
                        // shows as "1,234ppm" and 0 shows as "0ppm".
                        strMessage = string.Format("{0:###,##0}ppm", FuncStateString.UnitValueSigned(pNodeUnit));
                        break;
                    case Const.eUnitType.RS_CO2_N01_2:
                        strMessage = string.Format("{0:###,##0}ppm", FuncStateString.UnitValueSigned(pNodeUnit));
                        break;
                    case Const.eUnitType.SM7870B:
                        strMessage = string.Format("{0:###,##0}ppm", FuncStateString.UnitValueSigned(pNodeUnit));
                        break;
                    case Const.eUnitType.JF_PRESSURE:
                        // Two decimals are kept, so 1.5 shows as "1.50Bar".
                        strMessage = string.Format("{0:#0.00}Bar", FuncStateString.UnitPressure_JF(pNodeUnit));
                        break;
                    case Const.eUnitType.PYR20:
                    case Const.eUnitType.ZTS_300AL_RA_N01:
                        // These models show the raw signed register value with no converter. A
                        // value of 850 shows as "850W/m2".
                        strMessage = string.Format("{0:#,#0}W/m2", pNodeUnit.reg_val_signed);
                        break;
                    case Const.eUnitType.ALS20:
                        strMessage = string.Format("{0:#,#0}Lux", pNodeUnit.reg_val_signed);
                        break;
                    case Const.eUnitType.CONOTEC_TEMP:
                    case Const.eUnitType.FOX_2001FR:
                        strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                        break;
                    case Const.eUnitType.ICTS_TEMP:
                        strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitICTNationalStandardTemp(pNodeUnit));
                        break;
                    case Const.eUnitType.ENV_TEMP_HUMI:
                        // On this model register 1 is shown in degrees and register 2 as a
                        // percentage. Both use the Conotec converters.
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitConotecHumi(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.EC10_SOIL_C:
                        switch (pNodeUnit.req_start_address)
                        {
                            // The soil model maps registers 0 to 4 to temperature, moisture,
                            // conductivity and two mg/L readings. The last two are the raw signed
                            // register.
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide100(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide100(pNodeUnit));
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0:#0.0}dS/m", FuncStateString.UnitValueDivide1000(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:###,##0}mg/L", pNodeUnit.reg_val_signed);
                                break;
                            case 0x0004:
                                strMessage = string.Format("{0:###,##0}mg/L", pNodeUnit.reg_val_signed);
                                break;
                        }
                        break;
                    case Const.eUnitType.ECTHNKPH_N01_TR_2:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0002:
                                // Register 2 is shown as a whole number in us/cm from the unsigned
                                // converter. The other registers show one decimal.
                                strMessage = string.Format("{0:#0}us/cm", FuncStateString.UnitValueUnsigned(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:#0.0}pH", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.pE_200A:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.00}pH", FuncStateString.UnitValueDivide100(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}ms/cm", FuncStateString.UnitValueDivide100(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.PE_300:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0001:
                                // PE_300 shows register 1 as the raw signed value in ㎲/cm.
                                // Register 2 goes through the Divide100 converter and register 3
                                // through Divide10.
                                strMessage = string.Format("{0:#0}㎲/cm", pNodeUnit.reg_val_signed);
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0:#0.0}pH", FuncStateString.UnitValueDivide100(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.AUTONICS_THD:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitAutonicsTemp(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitAutonicsHumi(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.ZL_7850R:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.FTM01:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.CNT_TM100:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.CNT_TMC100:
                        // The four registers 0 to 3 are temperatures and 4 to 7 are humidities,
                        // all shown with one decimal.
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                            case 0x0001:
                            case 0x0002:
                            case 0x0003:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0004:
                            case 0x0005:
                            case 0x0006:
                            case 0x0007:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.SM_BCT:
                        switch (pNodeUnit.req_start_address)
                        {
                            // Register 1 is shown as a fixed word instead of the unit's
                            // descriptions: "정상" in red when the state is on, "정전" in grey when
                            // off.
                            case 0x0001:
                                if (pNodeUnit.isRelayState)
                                {
                                    unitStateColor = Color.ParseColor("#FF0000");
                                    strMessage = "정상";
                                }
                                else
                                {
                                    unitStateColor = Color.ParseColor("#CCCCCC");
                                    strMessage = "정전";
                                }
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:#0.0}Ａ", FuncStateString.UnitSMBCR_Current(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.SM_420:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0001:
                                // The milliamp reading is followed by the unit's stateOnDesc,
                                // which serves as the caption here.
                                strMessage = string.Format("{0}{1}", FuncStateString.UnitSM420_DC420mA(pNodeUnit), pNodeUnit.stateOnDesc);
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0:#0.0}Ａ", FuncStateString.UnitSM420_DCA(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:#0.0}Ｖ", FuncStateString.UnitSM420_DCV(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.CONOTEC_TEMP_HUMI:
                    case Const.eUnitType.FOX_300AR1:
                    case Const.eUnitType.FOX_8300R1:
                        switch (pNodeUnit.req_start_address)
                        {
                            // Humidity at 0x0048 shows no decimals and temperature at 0x0054 shows
                            // one. FS_600R below uses the same two addresses but a different
                            // humidity converter.
                            case 0x0048:
                                strMessage = string.Format("{0:#0}％", FuncStateString.UnitConotecHumi(pNodeUnit));
                                break;
                            case 0x0054:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.DSFOX_XR10:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0064:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.FS_600R:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0048:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitConotecHumiDivide10(pNodeUnit));
                                break;
                            case 0x0054:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitConotecTemp(pNodeUnit));
                                break;
                            case 0x004C:
                                // Illuminance uses the raw reg_val, where most sensor cases above
                                // use reg_val_signed.
                                strMessage = string.Format("{0:#,#0}Lux", pNodeUnit.reg_val);
                                break;
                            case 0x005A:
                                strMessage = string.Format("{0:#,#0}ppm", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.GTX32C:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0007:
                                strMessage = string.Format("{0:#,#0}ppm", FuncStateString.UnitValueUnsigned(pNodeUnit));
                                break;
                            case 0x0008:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0009:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.P5507:
                        strMessage = string.Format("{0:#,#0}Lux", pNodeUnit.reg_val);
                        break;
                    case Const.eUnitType.IS_TM_485_NH_200:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0002:
                                strMessage = string.Format("{0:#0.00}ppm", FuncStateString.UnitNH3(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:#0.00}ppm", FuncStateString.UnitH2S(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.ENVIRONMENTAL_MON:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitEnvirionMonTemp(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitEnvirionMonHumi(pNodeUnit));
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0}Lux", FuncStateString.UnitEnvirionMonLux(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0}ug/㎥", FuncStateString.UnitEnvirionMonPM2_5(pNodeUnit));
                                break;
                            case 0x0004:
                                strMessage = string.Format("{0}ug/㎥", FuncStateString.UnitEnvirionMonPM10(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.CWT_SAQ:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                strMessage = string.Format("{0}ug/㎥", FuncStateString.UnitValue(pNodeUnit));
                                break;
                            case 0x0001:
                                strMessage = string.Format("{0}ug/㎥", FuncStateString.UnitValue(pNodeUnit));
                                break;
                            case 0x0002:
                                strMessage = string.Format("{0:#0.0}％", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0003:
                                strMessage = string.Format("{0:#0.0}℃", FuncStateString.UnitValueDivide10(pNodeUnit));
                                break;
                            case 0x0004:
                                strMessage = string.Format("{0}Kpa", FuncStateString.UnitValue(pNodeUnit));
                                break;
                            case 0x0005:
                                strMessage = string.Format("{0}Lux", FuncStateString.UnitValue(pNodeUnit));
                                break;
                            case 0x0006:
                            case 0x0007:
                                // These registers are listed on purpose but leave the body empty.
                                break;
                            case 0x0008:
                                strMessage = string.Format("{0}ppm", FuncStateString.UnitValue(pNodeUnit));
                                break;
                            case 0x0009:
                            case 0x000A:
                            case 0x000B:
                                break;
                            case 0x000C:
                                strMessage = string.Format("{0}ppm", FuncStateString.UnitValue(pNodeUnit));
                                break;
                            case 0x0012:
                                strMessage = string.Format("{0}ppm", FuncStateString.UnitValue(pNodeUnit));
                                break;
                        }
                        break;
                    case Const.eUnitType.DI_W06:
                    case Const.eUnitType.DI_D04:
                        switch (pNodeUnit.req_start_address)
                        {
                            case 0x0000:
                                // Register 0 holds the packed digital inputs, and UnitDI gets the
                                // channel count: 6 for DI_W06, 4 for DI_D04.
                                switch (pNodeUnit.eUnitType)
                                {
                                    case Const.eUnitType.DI_W06:
                                        strMessage = string.Format("{0}", FuncStateString.UnitDI(pNodeUnit, 6));
                                        break;
                                    case Const.eUnitType.DI_D04:
                                        strMessage = string.Format("{0}", FuncStateString.UnitDI(pNodeUnit, 4));
                                        break;
                                    default:
                                        strMessage = string.Format("{0}", FuncStateString.UnitDI(pNodeUnit, 8));
                                        break;
                                }
                                break;
                            case 0x0001:
                            case 0x0002:
                            case 0x0003:
                            case 0x0004:
                            case 0x0005:
                            case 0x0006:
                                // Registers 1 to 6 are single inputs shown like a relay: red with
                                // stateOnDesc when on, grey with stateOffDesc when off.
                                if (pNodeUnit.isRelayState)
                                {
                                    unitStateColor = Color.ParseColor("#FF0000");
                                    strMessage = pNodeUnit.stateOnDesc;
                                }
                                else
                                {
                                    unitStateColor = Color.ParseColor("#CCCCCC");
                                    strMessage = pNodeUnit.stateOffDesc;
                                }
                                break;
                        }
                        break;
                }

                // A board that is not connected takes precedence over a device timeout. Either one
                // replaces the reading with a fixed message in white on grey, so stale values are
                // never shown as current.
                if (pNodeUnit.isConnectionState == false)
                {
                    unitStateColor = Color.ParseColor("#FFFFFF");
                    unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                    strMessage = "보드 미접속";
                }
                else if (pNodeUnit.isTimeOut)
                {
                    unitStateColor = Color.ParseColor("#FFFFFF");
                    unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                    strMessage = "기기 미접속";
                }
                else
                {
                    unitStateBackgroundColor = Color.ParseColor("#FFFFFF");
                }

                // The title keeps its default black on light grey. Only the body text and the
                // border background depend on the unit.
                updateView.SetTextViewText(Resource.Id.widget_title_refresh, strTitle);
                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, strMessage);
                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", unitStateBackgroundColor);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws an IR unit with its name as the title and ir_action_name, the command a tap sends,
        // as the body text. The state colour depends on the firmware type and the connection, and
        // the body size on font_size.
        private void DisplayIR(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;

                Color unitNameColor = Color.ParseColor("#000000");
                Color unitNameBackgroundColor = Color.ParseColor("#EEEEEE");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 16f);

                strTitle = string.Format("{0}", pNodeUnit.unit_name);
                strMessage = string.Format("{0}", pNodeUnit.ir_action_name);

                if (pNodeUnit != null)
                {
                    if (pNodeUnit.isUseConfirm)
                    {
                        updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#FFFFFF"));
                    }
                    else
                    {
                        updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#D8F9FF"));
                    }

                    // On SA_IR1 firmware the body turns red while isDoorState is true and stays
                    // black otherwise.
                    if (pNodeUnit.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
                    {
                        if (pNodeUnit.isDoorState == true)
                        {
                            unitNameColor = Color.ParseColor("#000000");
                            unitStateColor = Color.ParseColor("#FF0000");
                        }
                        else
                        {
                            unitNameColor = Color.ParseColor("#000000");
                            unitStateColor = Color.ParseColor("#000000");
                        }
                    }
                    else
                    {
                        updateView.SetTextColor(Resource.Id.widget_title_refresh, Color.ParseColor("#000000"));
                        updateView.SetTextColor(Resource.Id.widget_body_unit485, Color.ParseColor("#000000"));
                    }

                    // A disconnected board shows white text on grey, the same rule the other
                    // helpers use.
                    if (pNodeUnit.isConnectionState == false)
                    {
                        unitStateColor = Color.ParseColor("#FFFFFF");
                        unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                    }
                    else
                    {
                        unitStateBackgroundColor = Color.ParseColor("#FFFFFF");
                    }
                }

                updateView.SetTextViewText(Resource.Id.widget_title_refresh, strTitle);
                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, strMessage);
                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", unitStateBackgroundColor);
                // The unit's font_size replaces the 16 dp set at the start.
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, pNodeUnit.font_size);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws one channel of an environment sensor. The unit id picks the channel and the node's
        // purpose picks the format. Each branch adds at most one line to sensorList, so the body
        // is one reading or empty.
        private void DisplayEnvironmentSensor(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            var sensorList = new List<string>();

            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;
                string strmessages = string.Empty;

                Color unitNameColor = Color.ParseColor("#000000");
                // The title background here is a pale tint of its own, not the light grey the
                // relay and IR helpers use.
                Color unitNameBackgroundColor = Color.ParseColor("#FFFFD0");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 16f);

                strTitle = string.Format("{0}", pNodeUnit.unit_name);

                sensorList.Clear();
                // The converted unit id selects the channel: 0x5B to 0x5E are channels 1 to 4. Any
                // other id adds nothing, and the body stays empty.
                int nAddr = FuncMath.Vali(pNodeUnit.unit_id);
                // The unit suffixes come from the code dictionary's status item group, entries
                // "100", "200" and "300", and use their codeValue2 text. They are read before the
                // switch even when the channel ends up unused.
                string eumDegreeCelsius = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "100").codeValue2;
                string eumHumidity = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "200").codeValue2;
                string eumIllumination = FuncDictionary.InfoCode(Const.eCodeType.STATUS_ITEM_GROUP, "300").codeValue2;

                // The node's purpose code is parsed into the sensor enum, and it decides between
                // temperature, temperature with humidity, illuminance, water level and supply-air
                // formats.
                Const.eEnvironmentSensor nodePurpose = ExternalMethod.ParseEnum<Const.eEnvironmentSensor>(pNodeUnit.nodePurpose.codeValue);
                switch (nAddr)
                {
                    case 0x5B:   //온도습도 채널1
                        // SA_IR1 firmware on channel 1 skips the purpose switch and always uses a
                        // fixed ℃ format. The break inside the if leaves the outer channel switch.
                        if(pNodeUnit.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
                        {
                            sensorList.Add(string.Format("{0,5}℃", pNodeUnit.temperature2));
                            break;
                        }
                        else
                        {
                            switch (nodePurpose)
                            {
                                case Const.eEnvironmentSensor.TEMPERATURE:
                                    // {0,5} right-aligns the value in five characters, so 23.5
                                    // becomes " 23.5" followed by the dictionary's temperature
                                    // suffix.
                                    sensorList.Add(string.Format("{0,5}{1}", pNodeUnit.temperature1, eumDegreeCelsius));
                                    break;
                                case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                    sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature1, eumDegreeCelsius, pNodeUnit.humidity1, eumHumidity));
                                    break;
                                case Const.eEnvironmentSensor.ILLUMINATION:
                                    // Illuminance is taken from the temperature field of the same
                                    // channel and shown with thousands grouping, so 12345 becomes
                                    // "12,345" and the suffix.
                                    sensorList.Add(string.Format("{0:###,##0}{1}", pNodeUnit.temperature1, eumIllumination));
                                    break;
                                case Const.eEnvironmentSensor.WATERLEVEL:
                                    // Water level is shown as detected when the channel's
                                    // temperature field is above zero. Zero or a negative value
                                    // shows the not-detected text.
                                    if (pNodeUnit.temperature1 > 0)
                                    {
                                        sensorList.Add("감지");
                                    }
                                    else
                                    {
                                        sensorList.Add("미감지");
                                    }
                                    break;
                                case Const.eEnvironmentSensor.SUPPLY:
                                    sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature1, eumDegreeCelsius, pNodeUnit.humidity1, eumHumidity));   // 급기, 덕트
                                    break;
                                default:
                                    sensorList.Add(string.Format("{0:###,##0}", pNodeUnit.temperature2));
                                    break;
                            }
                        }
                        break;
                    case 0x5C:   //온도습도 채널2
                        switch (nodePurpose)
                        {
                            case Const.eEnvironmentSensor.TEMPERATURE:
                                sensorList.Add(string.Format("{0,5}{1}", pNodeUnit.temperature2, eumDegreeCelsius));
                                break;
                            case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature2, eumDegreeCelsius, pNodeUnit.humidity2, eumHumidity));
                                break;
                            case Const.eEnvironmentSensor.ILLUMINATION:
                                sensorList.Add(string.Format("{0:###,##0}{1}", pNodeUnit.temperature2, eumIllumination));
                                break;
                            case Const.eEnvironmentSensor.WATERLEVEL:
                                if (pNodeUnit.temperature2 > 0)
                                {
                                    sensorList.Add("감지");
                                }
                                else
                                {
                                    sensorList.Add("미감지");
                                }
                                break;
                            case Const.eEnvironmentSensor.SUPPLY:
                                sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature2, eumDegreeCelsius, pNodeUnit.humidity2, eumHumidity));   // 급기, 덕트
                                break;
                            default:
                                sensorList.Add(string.Format("{0:###,##0}", pNodeUnit.temperature2));
                                break;
                        }
                        break;
                    case 0x5D:   //온도습도 채널3
                        switch (nodePurpose)
                        {
                            case Const.eEnvironmentSensor.TEMPERATURE:
                                sensorList.Add(string.Format("{0,5}{1}", pNodeUnit.temperature3, eumDegreeCelsius));
                                break;
                            case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature3, eumDegreeCelsius, pNodeUnit.humidity3, eumHumidity));
                                break;
                            case Const.eEnvironmentSensor.ILLUMINATION:
                                sensorList.Add(string.Format("{0:###,##0}{1}", pNodeUnit.temperature3, eumIllumination));
                                break;
                            case Const.eEnvironmentSensor.WATERLEVEL:
                                if (pNodeUnit.temperature3 > 0)
                                {
                                    sensorList.Add("감지");
                                }
                                else
                                {
                                    sensorList.Add("미감지");
                                }
                                break;
                            case Const.eEnvironmentSensor.SUPPLY:
                                sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature3, eumDegreeCelsius, pNodeUnit.humidity3, eumHumidity));   // 급기, 덕트
                                break;
                            default:
                                sensorList.Add(string.Format("{0:###,##0}", pNodeUnit.temperature3));
                                break;
                        }
                        break;
                    case 0x5E:   //온도습도 채널4
                        switch (nodePurpose)
                        {
                            case Const.eEnvironmentSensor.TEMPERATURE:
                                sensorList.Add(string.Format("{0,5}{1}", pNodeUnit.temperature4, eumDegreeCelsius));
                                break;
                            case Const.eEnvironmentSensor.TEMPERATURE_HUMIDITY:
                                sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature4, eumDegreeCelsius, pNodeUnit.humidity4, eumHumidity));
                                break;
                            case Const.eEnvironmentSensor.ILLUMINATION:
                                sensorList.Add(string.Format("{0:###,##0}{1}", pNodeUnit.temperature4, eumIllumination));
                                break;
                            case Const.eEnvironmentSensor.WATERLEVEL:
                                if (pNodeUnit.temperature4 > 0)
                                {
                                    sensorList.Add("감지");
                                }
                                else
                                {
                                    sensorList.Add("미감지");
                                }
                                break;
                            case Const.eEnvironmentSensor.SUPPLY:
                                sensorList.Add(string.Format("{0,5}{1} / {2,5}{3}", pNodeUnit.temperature4, eumDegreeCelsius, pNodeUnit.humidity4, eumHumidity));   // 급기, 덕트
                                break;
                            default:
                                sensorList.Add(string.Format("{0:###,##0}", pNodeUnit.temperature4));
                                break;
                        }
                        break;
                }

                // Joins the collected lines with CRLF. With a single entry the body is just that
                // entry, and with none it stays empty.
                foreach (string message in sensorList)
                {
                    if (strMessage == string.Empty)
                    {
                        strMessage = message;
                    }
                    else
                    {
                        strMessage = strMessage + "\r\n" + message;
                    }
                }

                // Disconnection greys the body but keeps the last reading as text.
                if (pNodeUnit.isConnectionState == false)
                {
                    unitStateColor = Color.ParseColor("#FFFFFF");
                    unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                }
                else
                {
                    unitStateBackgroundColor = Color.ParseColor("#FFFFFF");
                }

                updateView.SetTextViewText(Resource.Id.widget_title_refresh, strTitle);
                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, strMessage);
                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", unitStateBackgroundColor);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws a contact-style sensor as one line with its on or off description. The red or grey
        // colour is chosen by the relay state together with its NO/NC type.
        private void DisplaySensor(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            var sensorList = new List<string>();

            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;
                string strmessages = string.Empty;

                Color unitNameColor = Color.ParseColor("#000000");
                Color unitNameBackgroundColor = Color.ParseColor("#FFFFD0");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 15f);

                sensorList.Clear();
                strTitle = string.Format("{0}", pNodeUnit.unit_name);

                // Red when the state is off on an NC contact or on for an NO contact, grey
                // otherwise. This is the reverse of the colours DisplayRelay uses for the same
                // condition; an NO contact with isRelayState true is red here.
                if ((pNodeUnit.isRelayState == false && pNodeUnit.eRelayType == Const.eRelayType.NC) ||
                        (pNodeUnit.isRelayState == true && pNodeUnit.eRelayType == Const.eRelayType.NO))
                {
                    unitStateColor = Color.ParseColor("#FF0000");
                }
                else
                {
                    unitStateColor = Color.ParseColor("#CCCCCC");
                }

                // The text follows isRelayState alone: false shows stateOffDesc and true shows
                // stateOnDesc.
                if (pNodeUnit.isRelayState == false)
                {
                    sensorList.Add(string.Format("{0}", pNodeUnit.stateOffDesc));
                }
                else
                {
                    sensorList.Add(string.Format("{0}", pNodeUnit.stateOnDesc));
                }

                foreach (string message in sensorList)
                {
                    if (strMessage == string.Empty)
                    {
                        strMessage = message;
                    }
                    else
                    {
                        strMessage = strMessage + "\r\n" + message;
                    }
                }

                if (pNodeUnit.isConnectionState == false)
                {
                    unitStateColor = Color.ParseColor("#FFFFFF");
                    unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                }
                else
                {
                    unitStateBackgroundColor = Color.ParseColor("#FFFFFF");
                }

                updateView.SetTextViewText(Resource.Id.widget_title_refresh, strTitle);
                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, strMessage);
                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", unitStateBackgroundColor);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Draws an EXT unit like an IR unit: its name as the title, ir_action_name as the body,
        // and a badge tint for confirmation. There is no firmware-specific colouring, so the text
        // stays black unless the board is disconnected.
        private void DisplayExt(ref RemoteViews updateView, NodeUnit pNodeUnit)
        {
            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;

                Color unitNameColor = Color.ParseColor("#000000");
                Color unitNameBackgroundColor = Color.ParseColor("#EEEEEE");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 16f);

                strTitle = string.Format("{0}", pNodeUnit.unit_name);
                strMessage = string.Format("{0}", pNodeUnit.ir_action_name);

                if (pNodeUnit != null)
                {
                    if (pNodeUnit.isUseConfirm)
                    {
                        updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#FFFFFF"));
                    }
                    else
                    {
                        updateView.SetInt(Resource.Id.widget_badge_right, "setBackgroundColor", Color.ParseColor("#D8F9FF"));
                    }

                    updateView.SetTextColor(Resource.Id.widget_title_refresh, Color.ParseColor("#000000"));
                    updateView.SetTextColor(Resource.Id.widget_body_unit485, Color.ParseColor("#000000"));

                    if (pNodeUnit.isConnectionState == false)
                    {
                        unitStateColor = Color.ParseColor("#FFFFFF");
                        unitStateBackgroundColor = Color.ParseColor("#BBBBBB");
                    }
                    else
                    {
                        unitStateBackgroundColor = Color.ParseColor("#FFFFFF");
                    }
                }

                updateView.SetTextViewText(Resource.Id.widget_title_refresh, strTitle);
                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, strMessage);
                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_border, "setBackgroundColor", unitStateBackgroundColor);
                // The unit's font_size is applied last, replacing the 16 dp set at the start.
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, pNodeUnit.font_size);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Turns the view into an error card: white title on grey, left badge hidden, white body
        // with the given message at 10 dp, and a fixed image in the footer. The title text is not
        // set here, so the layout's text or an earlier value stays.
        private void DisplayError(ref RemoteViews updateView, string pErrMessage = "네트워크 상태를 확인해 주세요.")
        {
            try
            {
                string strTitle = string.Empty;
                string strMessage = string.Empty;

                Color unitNameColor = Color.ParseColor("#FFFFFF");
                Color unitNameBackgroundColor = Color.ParseColor("#BBBBBB");
                Color unitStateColor = Color.ParseColor("#000000");
                Color unitStateBackgroundColor = Color.ParseColor("#FFFFFF");

                updateView.SetViewVisibility(Resource.Id.widget_badge_left, ViewStates.Gone);
                updateView.SetViewVisibility(Resource.Id.widget_border, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_color, ViewStates.Visible);
                updateView.SetViewVisibility(Resource.Id.widget_body_unit485, ViewStates.Visible);

                // The footer image is set only in this error path. The normal helpers leave it as
                // the layout defines it.
                updateView.SetImageViewResource(Resource.Id.widget_footer_image, Resource.Drawable.remote100);

                updateView.SetTextColor(Resource.Id.widget_title_refresh, unitNameColor);
                updateView.SetInt(Resource.Id.widget_title_refresh, "setBackgroundColor", unitNameBackgroundColor);

                updateView.SetTextColor(Resource.Id.widget_body_unit485, unitStateColor);
                updateView.SetInt(Resource.Id.widget_body_unit485, "setBackgroundColor", unitStateBackgroundColor);

                updateView.SetTextViewText(Resource.Id.widget_body_unit485, pErrMessage);
                updateView.SetTextViewTextSize(Resource.Id.widget_body_unit485, 1, 10f);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }
        }

        // Builds the broadcast a tap sends back to this provider. The intent names ActionWidget
        // explicitly, carries the action and the id under "appWidgetId", and uses the widget id as
        // the request code.
        protected PendingIntent getPendingSelfIntent(Context context, string action, int pAppWidgetID)
        {
            Intent intent = new Intent(context, typeof(ActionWidget));
            try
            {
                intent.SetAction(action);

                intent.PutExtra("appWidgetId", pAppWidgetID);

                // Android tells PendingIntents apart by request code and intent action, not by
                // extras. The id as request code keeps two widgets' identical actions from sharing
                // one PendingIntent and its stale id. OneShot means a target fires once until a
                // later redraw binds a new one.
                return PendingIntent.GetBroadcast(context, pAppWidgetID, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Mutable);
            }
            catch (Exception e)
            {
                FuncLog.LogWrite(e);
            }

            return PendingIntent.GetBroadcast(context, pAppWidgetID, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Mutable);
        }

        // Cancels the stored PendingIntent, then removes its alarm from the alarm manager. It does
        // nothing unless both static fields are set.
        public void removePreviousAlarm() {
            if (MManager != null && mSender != null) {
                mSender.Cancel();
                MManager.Cancel(mSender);
            }
        }
    }
}
