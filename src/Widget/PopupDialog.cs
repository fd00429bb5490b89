/*
 * Confirmation screen opened from a home-screen widget, used to send one command to a device unit.
 * Init reads the widget's stored settings under keys suffixed with the widget id, loads the unit,
 * and shows a confirm dialog whose text and action depend on the unit type. Either button calls
 * WaitProcess, which shows the progress dialog and starts a worker thread. That thread waits for
 * the given time, then posts back to the main thread to refresh the widget, finish the activity
 * and bring up the home screen. mProgress and mAppWidgetId are shared between the dialog
 * callbacks, the worker thread and OnActivityResult.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.App;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Process;
using PelteLin.REST;
using System;
using System.Threading;

namespace PelteLin.Widget
{
    [Activity(Label = "PopupDialog", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PopupDialog : Activity
    {
        /// <summary>
        /// Shown by WaitProcess and dismissed both on the worker thread and in the callback it
        /// posts to the main thread.
        /// </summary>
        private ProgressDialog mProgress;
        /// <summary>
        /// Replaced on each WaitProcess call, so it holds only the most recently started worker.
        /// </summary>
        private Thread mThread;
        private DeviceControl mDeviceControl;
        /// <summary>
        /// Stays -1 until Init reads the widget extra; OnActivityResult passes this value on when
        /// it refreshes.
        /// </summary>
        private int mAppWidgetId = -1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PopViewLayout);
            // The dialog is built and shown as soon as the layout is set. The activity closes only
            // through the WaitProcess path.
            Init();
        }

        private void Init()
        {
            // The progress dialog is created before the try block, so WaitProcess can show it from
            // any later callback.
            mProgress = new ProgressDialog(this);
            mProgress.SetMessage("잠시만 기다려 주세요.");

            try
            {
                // If the shared static URL prefix is null or empty, a fixed default is assigned
                // before any gateway call is made.
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    FuncHttpUtilManager.url_prex = "https://remotecounter.example:8443/RemoteShop/RemoteShop2_v1";
                }

                var Alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                Alert.SetTitle($"{"권한 확인"}");

                // If the intent has no extras, this throws. The outer catch logs it and no dialog
                // appears.
                int appWidgetId = Intent.Extras.GetInt("appWidgetID");
                mAppWidgetId = appWidgetId;

                // Each setting is stored as the enum name plus "_" plus the widget id. For
                // example, widget 7 reads "widget_unit_type_7" here.
                string UnitType = FuncSystem.getPreferencesString(this, $"{Const.eSaveKey.widget_unit_type.ToString()}_{appWidgetId}");
                string REST_KEY = FuncSystem.getPreferencesString(this, $"{Const.eSaveKey.widget_key.ToString()}_{appWidgetId}");
                string MAC_ADDRESS = FuncSystem.getPreferencesString(this, $"{Const.eSaveKey.widget_mac_address.ToString()}_{appWidgetId}");
                string FUNC_CODE = FuncSystem.getPreferencesString(this, $"{Const.eSaveKey.widget_func.ToString()}_{appWidgetId}");
                string REG_ADDR = FuncSystem.getPreferencesString(this, $"{Const.eSaveKey.widget_reg_addr.ToString()}_{appWidgetId}");

                // Enum.Parse throws on a null or unmatched name. The outer catch logs the error
                // and the activity stays open with no dialog.
                Const.eUnitType unitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), UnitType);
                // The unit is looked up by MAC address, type, key, function code and register
                // address. Every dialog below reads its name and state from it.
                NodeUnit nodeUnit = DMLGateway.GetViewUnitCurrent(MAC_ADDRESS, UnitType, REST_KEY, FUNC_CODE, REG_ADDR);

                mDeviceControl = new DeviceControl(this);

                // Only the types listed below get a dialog. Any other type leaves the activity
                // open and empty.
                switch (unitType)
                {
                    // For a pulsed relay (io_toggle_time > 0) the prompt only says a signal will
                    // be sent. Otherwise it names the state the tap switches to: the Off
                    // text while the relay is on.
                    case Const.eUnitType.RELAY:
                        if (nodeUnit.io_toggle_time > 0)
                        {
                            Alert.SetMessage($"{nodeUnit.unit_name}에 신호를 전달 하시겠습니까?");
                        }
                        else
                        {
                            Alert.SetMessage($"{nodeUnit.unit_name}의 {(nodeUnit.isRelayState ? nodeUnit.stateOffDesc : nodeUnit.stateOnDesc)} 하시겠습니까?");
                        }

                        // Cancelling still goes through a short 200 ms wait so the widget is
                        // refreshed and the activity closes.
                        Alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            WaitProcess(200, true, appWidgetId);
                        });

                        Alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            // The cached relay state is flipped only when the command reports
                            // success. If it fails, no wait starts and the activity stays open
                            // after the dialog closes.
                            if (mDeviceControl.ProcessPower(nodeUnit, 0))
                            {
                                if (nodeUnit.isRelayState)
                                {
                                    nodeUnit.isRelayState = false;
                                }
                                else
                                {
                                    nodeUnit.isRelayState = true;
                                }
                                // 1000 ms passes before the widget refresh and close.
                                WaitProcess(1000, true, appWidgetId);
                            }
                        });

                        Dialog dialog = Alert.Create();
                        dialog.Show();
                        break;
                    case Const.eUnitType.RELAY_CONTROL:
                    case Const.eUnitType.RM_30L:
                    case Const.eUnitType.MC_220:
                    case Const.eUnitType.RM_5C2:
                    case Const.eUnitType.WANGJO_RELAY8:

                        // Same prompt rule as RELAY: the Off text is shown while the relay is on.
                        if (nodeUnit.io_toggle_time > 0)
                        {
                            Alert.SetMessage($"{nodeUnit.unit_name}에 신호를 전달 하시겠습니까?");
                        }
                        else
                        {
                            Alert.SetMessage($"{nodeUnit.unit_name}의 {(nodeUnit.isRelayState ? nodeUnit.stateOffDesc : nodeUnit.stateOnDesc)} 하시겠습니까?");
                        }

                        Alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            WaitProcess(200, true, appWidgetId);
                        });

                        Alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            // These RS-485 relay models use a separate command path. After a
                            // successful command they wait 1500 ms, longer than the 1000 ms used
                            // for RELAY.
                            if (mDeviceControl.ProcessUnit485Relay(nodeUnit, 0))
                            {
                                if (nodeUnit.isRelayState)
                                {
                                    nodeUnit.isRelayState = false;
                                }
                                else
                                {
                                    nodeUnit.isRelayState = true;
                                }
                                WaitProcess(1500, true, appWidgetId);
                            }
                        });

                        Dialog dialog485 = Alert.Create();
                        dialog485.Show();

                        break;
                    // The return value is not checked, so the 2000 ms wait always follows the
                    // schedule call. The same number is passed to both calls.
                    case Const.eUnitType.SCHEDULE_UNIT485:

                        Alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            WaitProcess(200, true, appWidgetId);
                        });

                        Alert.SetTitle($"{"권한 확인"}");
                        Alert.SetMessage($"{nodeUnit.unit_name}의 실행 하시겠습니까?");

                        Alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            int miliseconds = 2000;
                            mDeviceControl.ProcessUnit485Schedule(nodeUnit, miliseconds);
                            WaitProcess(miliseconds, true, appWidgetId);
                        });

                        // Builder.Show builds and displays the dialog itself.
                        Alert.Create();
                        Alert.Show();

                        break;
                    // Same flow as the RS-485 schedule case, but the command goes through
                    // ProcessPowerSchedule.
                    case Const.eUnitType.SCHEDULE_RELAY:
                        Alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            WaitProcess(200, true, appWidgetId);
                        });

                        Alert.SetTitle($"{"권한 확인"}");
                        Alert.SetMessage($"{nodeUnit.unit_name}의 실행 하시겠습니까?");

                        Alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            int miliseconds = 2000;
                            mDeviceControl.ProcessPowerSchedule(nodeUnit, miliseconds);
                            WaitProcess(miliseconds, true, appWidgetId);
                        });

                        Alert.Create();
                        Alert.Show();
                        break;
                    // The IR command and the wait both use 1000 ms.
                    case Const.eUnitType.IR:
                        Alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            WaitProcess(200, true, appWidgetId);
                        });

                        Alert.SetTitle($"{"권한 확인"}");
                        Alert.SetMessage($"{nodeUnit.unit_name}의 실행 하시겠습니까?");

                        Alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            int miliseconds = 1000;
                            mDeviceControl.ProcessIR(nodeUnit, miliseconds);
                            WaitProcess(miliseconds, true, appWidgetId);
                        });

                        Alert.Create();
                        Alert.Show();
                        break;
                    case Const.eUnitType.EXT:
                        Alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            WaitProcess(200, true, appWidgetId);
                        });

                        Alert.SetTitle($"{"권한 확인"}");
                        Alert.SetMessage($"{nodeUnit.unit_name}의 실행 하시겠습니까?");

                        Alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            // The return value is ignored. The 1000 ms wait and close always
                            // follow.
                            mDeviceControl.ProcessExt(nodeUnit, 0);
                            WaitProcess(1000, true, appWidgetId);
                        });

                        Alert.Create();
                        Alert.Show();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. No dialog is shown and the activity is not finished.
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Starts the launcher home activity with ClearTop so the user returns to the home screen
        /// after the popup. Any exception is swallowed.
        /// </summary>
        private void FinishWidget()
        {
            try
            {
                Intent intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryHome);

                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// When relayToggleTime &lt;= 0 the relay latches: SET_IO sends 1 if RelayBool is off and 0
        /// if it is on, and RelayBool flips only on success. A positive time sends a pulse with
        /// IO_TOGGLE_TO_TOGGLE and the toggle time as the value, and leaves RelayBool unchanged.
        /// Success vibrates for 30 ms; failure shows an alert.
        /// </summary>
        private void RelayControl(NodeGatewayRelay pNode, int pRelayPoint)
        {
            try
            {
                if (pNode.relayToggleTime <= 0)
                {
                    if (!pNode.RelayBool)
                    {
                        if (DMLGateway.CommandController(pNode.macAddress, Const.eCMDPowerController.SET_IO, pRelayPoint, 1))
                        {
                            pNode.RelayBool = true;
                            FuncSystem.Vibrator(this, 30);
                        }
                        else
                        {
                            FuncLog.Alert(this, "차단기 제어 실패");
                        }
                    }
                    else
                    {
                        if (DMLGateway.CommandController(pNode.macAddress, Const.eCMDPowerController.SET_IO, pRelayPoint, 0))
                        {
                            pNode.RelayBool = false;
                            FuncSystem.Vibrator(this, 30);
                        }
                        else
                        {
                            FuncLog.Alert(this, "차단기 제어 실패");
                        }
                    }
                }
                else
                {
                    if (DMLGateway.CommandController(pNode.macAddress, Const.eCMDPowerController.IO_TOGGLE_TO_TOGGLE, pRelayPoint, pNode.relayToggleTime))
                    {
                        FuncSystem.Vibrator(this, 30);
                    }
                    else
                    {
                        FuncLog.Alert(this, "차단기 제어 실패");
                    }
                }
            }
            catch (Exception Ex)
            {
                FuncLog.LogWrite(Ex);
            }
        }

        /// <summary>
        /// Has no await, so the body runs synchronously on the caller's thread. The schedule is
        /// picked by its CreateTime, and exceptions are logged.
        /// </summary>
        private async void CommandSchedule(NodeScheduleRelay node)
        {
            try
            {
                DMLSchedule.ExecuteRelay(node.CreateTime);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Sends SEND_IR with the node's code and IR number. Success vibrates and shows a short
        /// toast; failure shows an alert.
        /// </summary>
        private void IRControl(NodeIR node)
        {
            try
            {
                if (DMLGateway.CommandController(node.macAddress, Const.eCMDPowerController.SEND_IR, node.ir_code, node.IRNum))
                {
                    FuncSystem.Vibrator(this, 30);
                    FuncLog.ToastShort(this, "IR 송신 완료");
                }
                else
                {
                    FuncLog.Alert(this, "IR 송신 실패");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Shows the progress dialog, then hands the wait time, refresh flag and widget id to a new
        /// worker thread, so the dialog callback returns at once.
        /// </summary>
        private void WaitProcess(int pWaitMiliseconds, bool pRefresh = true, int pAppWidgetId = -1)
        {
            try
            {
                if (mProgress != null)
                {
                    mProgress.Show();
                }

                // The order here must match the indices read in threadRefreshList: 0 for wait, 1
                // for refresh, 2 for widget id.
                object[] args = { pWaitMiliseconds, pRefresh, pAppWidgetId };

                mThread = new Thread(threadRefreshList);
                mThread.Start(args);
            }
            catch (Exception Ex)
            {
                FuncLog.LogWrite(Ex);
            }
        }

        private void threadRefreshList(object args)
        {
            System.Array TempArray = new object[2];
            TempArray = (System.Array)args;

            try
            {

                // All three values are unboxed with exact casts. Any other element type throws,
                // the silent catch swallows it, and the activity is not finished.
                int pWaitSecond = (int)TempArray.GetValue(0);
                bool pRefresh = (bool)TempArray.GetValue(1);
                int pAppWidgetId = (int)TempArray.GetValue(2);

                int i = 0;

                // Each pass adds one to i and sleeps 1 ms in the finally block, including the pass
                // that breaks. A value of 1000 gives 1001 sleeps, so the wait is at least that
                // many milliseconds and often more.
                while (true)
                {
                    try
                    {
                        i++;

                        if (i > pWaitSecond)
                        {
                            break;
                        }
                    }
                    catch (ThreadAbortException e)
                    {
                        Console.WriteLine(e.StackTrace);
                        break;
                    }
                    catch (Exception ex)
                    {

                    }
                    finally
                    {
                        Thread.Sleep(1);
                    }
                }

                if (mProgress != null)
                {
                    mProgress.Dismiss();
                }

                // Widget refresh and activity teardown run through the application's main
                // synchronization context, not on this worker thread.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    if (pRefresh)
                    {
                        BeanFactory.Current.widgetAction.RefreshAppWidget(pAppWidgetId);
                    }

                    if (mProgress != null)
                    {
                        mProgress.Dismiss();
                    }

                    // The popup finishes first, and then the home screen is launched.
                    Finish();
                    FinishWidget();
                }, null);
            }
            catch (Exception ex)
            {

            }

            // Runs after the post is queued, whether or not the try block succeeded.
            if (mProgress != null)
            {
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Any returned result, whatever its request or result code, triggers a 100 ms wait, a
        /// refresh of the stored widget id, and a close.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            WaitProcess(100, true, mAppWidgetId);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
    }
}
