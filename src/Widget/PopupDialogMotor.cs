/*
 * A landscape popup that controls one up/down/stop unit tied to a home-screen widget. Init reads
 * the widget's unit type, MAC address and key from preferences keyed by the widget id, fetches the
 * unit's current state and wires the buttons. RefreshList refetches the state after a 500 ms delay
 * on the main looper. Each button sends a 485 command, records the new state locally on success
 * and recolours the buttons through RefreshDisplay. When the last command is younger than the
 * chosen wait time, a background thread counts down, repainting as it goes, then starts another
 * RefreshList. Any pause refreshes the widget and closes the popup.
 */
namespace PelteLin.Widget
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using AndroidX.AppCompat.App;
    using AndroidX.SwipeRefreshLayout.Widget;
    using PelteLin.Common;
    using PelteLin.Models;
    using PelteLin.REST;

    /// <summary>
    /// PopupDialogMotor
    /// </summary>
    [Activity(Label = "PopupDialogMotor", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class PopupDialogMotor : Activity
    {
        private string mWidget_store_id = string.Empty;
        /// <summary>
        /// The three widget identifiers are filled once in Init and reused by RefreshListSub on
        /// every refetch, so they must be set before any refresh reads them.
        /// </summary>
        private string mWidget_unit_type = string.Empty;
        private string mWidget_mac_address = string.Empty;
        private string mWidget_key = string.Empty;

        // Progress 
        private ProgressDialog mProgress = null;

        // 쓰레드 작업용
        private Thread mThread;

        // 데이터
        private NodeUnit mNodeUnit = new NodeUnit();

        // 위젯
        private LinearLayout layActionTime = null;
        private SwipeRefreshLayout mSwipeRefreshLayout = null;
        private TextView mTxtTitle = null;
        private ImageView mMenuLeft = null;
        private ImageView mMenuRight = null;
        /// <summary>
        /// The Up, Down and Stop buttons are recoloured by RefreshDisplay to show the unit's last
        /// known action state.
        /// </summary>
        private Button mBtnUp = null;
        private Button mBtnDown = null;
        private Button mBtnStop = null;
        private Button mBtnExit = null;
        private Spinner mCboWaittime = null;
        private TextView mTxtUnitValue2 = null;

        // 명령 대기 시간
        private int mWaitTime = 0;

        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="savedInstanceState">savedInstanceState.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // 01. 컨텐츠 뷰
            this.SetContentView(Resource.Layout.popup_dialog_unit_action);

            // Init runs synchronously only up to its first await, so RefreshList starts while the
            // unit fetch is still pending; mProgress already exists by then because Init creates
            // it before awaiting.
            try
            {
                // 01. 초기화
                this.Init();

                // 02. 제어기 정보 표시
                this.RefreshList();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private async void Init()
        {
            try
            {
                this.mProgress = new ProgressDialog(this);
                this.mProgress.SetMessage("잠시만 기다려 주세요.");

                // The shared base address is filled only when it is null or empty, so a value set
                // elsewhere is kept.
                if (FuncHttpUtilManager.url_prex == null || FuncHttpUtilManager.url_prex == string.Empty)
                {
                    FuncHttpUtilManager.url_prex = "https://api.example:8443/RemoteShop/RemoteShop2_v1";
                }

                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.SetTitle(string.Format("{0}", "권한 확인"));

                // GetInt returns 0 when the key is missing, which would make the preference keys
                // end in "_0", for example "widget_unit_type_0".
                int appWidgetId = this.Intent.Extras.GetInt("appWidgetID");
                this.mWidget_unit_type = FuncSystem.getPreferencesString(this, string.Format("widget_unit_type_{0}", appWidgetId));
                this.mWidget_mac_address = FuncSystem.getPreferencesString(this, string.Format("widget_mac_address_{0}", appWidgetId));
                this.mWidget_key = FuncSystem.getPreferencesString(this, string.Format("widget_key_{0}", appWidgetId));

                // 기기정보
                Const.eUnitType eUnitType = (Const.eUnitType)Enum.Parse(typeof(Const.eUnitType), this.mWidget_unit_type);
                // Enum.Parse above throws when the stored unit type string names no enum member,
                // including an empty string, and the catch then logs it and skips all button
                // wiring.
                System.Threading.Tasks.Task<NodeUnit> task = DMLGroup.GetViewUserGroupUnitCurrentAsync(this.mWidget_mac_address, this.mWidget_unit_type, this.mWidget_key);
                // After this await the rest of Init continues later, after OnCreate has returned
                // and RefreshList has already scheduled its delayed refetch.
                this.mNodeUnit = await task;

                // 상단 바
                this.mTxtTitle = FindViewById<TextView>(Resource.Id.txt_title);
                this.mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                this.mMenuRight = FindViewById<ImageView>(Resource.Id.menu_right);
                this.mMenuLeft.SetBackgroundResource(Resource.Drawable.icon_back);
                // The right menu slot gets a transparent background so only the back icon shows in
                // the top bar.
                this.mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);
                this.mTxtTitle.Text = $"{this.mNodeUnit.unit_name} 기기 제어";

                // 컨텐츠 뷰
                this.mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
                // Pull-to-refresh reruns RefreshList, the same path OnCreate uses.
                this.mSwipeRefreshLayout.Refresh += this.mSwipeRefreshLayout_Refresh;
                this.layActionTime = FindViewById<LinearLayout>(Resource.Id.layActionTime);
                // The action-time row is hidden for this unit.
                this.layActionTime.Visibility = ViewStates.Gone;
                this.mBtnUp = FindViewById<Button>(Resource.Id.btn_up);
                this.mBtnDown = FindViewById<Button>(Resource.Id.btn_down);
                this.mBtnStop = this.FindViewById<Button>(Resource.Id.btn_stop);
                this.mBtnExit = this.FindViewById<Button>(Resource.Id.btn_exit);
                this.mCboWaittime = FindViewById<Spinner>(Resource.Id.cbo_waittime);

                // 제어 코드 목록
                List<NodeCode> mlistNodeCode = FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, this.mNodeUnit.unit_type, Const.eCodeTypeGroup.COMMAND, false);
                // A null control-code list for this unit type closes the popup without attaching
                // any handler, so no button would respond anyway.
                if (mlistNodeCode != null)
                {
                    // FuncControl.SpinnerNumeric receives the unit's stored wait time and the
                    // bounds 0 and 60; the selected value later feeds mWaitTime through
                    // MCboWaittime_ItemSelected.
                    FuncControl.SpinnerNumeric(ref this.mCboWaittime, this, this.mNodeUnit.unit485_wait_time, 0, 60);

                    // Each button is tagged with the unit, but the click handlers read the
                    // mNodeUnit field, which later refetches replace.
                    this.mBtnUp.Tag = this.mNodeUnit;
                    this.mBtnDown.Tag = this.mNodeUnit;
                    this.mBtnStop.Tag = this.mNodeUnit;
                    this.mBtnExit.Tag = this.mNodeUnit;

                    this.mMenuLeft.Click += this.MMenuLeft_Click;
                    this.mCboWaittime.ItemSelected += this.MCboWaittime_ItemSelected;
                    this.mBtnUp.Click += this.MBtnUp_Click;
                    this.mBtnDown.Click += this.MBtnDown_Click;
                    this.mBtnStop.Click += this.MBtnStop_Click;
                    this.mBtnExit.Click += this.MBtnExit_Click;
                    // Exit is hidden and its click handler is empty, so it has no visible effect.
                    this.mBtnExit.Visibility = ViewStates.Gone;
                }
                else
                {
                    // 장치 제어 코드 정보를 모르면, 종료
                    this.Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// MBtnExit_Click
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void MBtnExit_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// MCboWaittime_ItemSelected
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">ItemSelectedEventArgs.</param>
        private void MCboWaittime_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            // The selected text is converted by FuncMath.Vali into a count of seconds that
            // RefreshListSub compares with the time since the last command.
            string text = ((Spinner)sender).SelectedItem.ToString();
            this.mWaitTime = FuncMath.Vali(text);
        }

        /// <summary>
        /// MBtnStop_Click
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void MBtnStop_Click(object sender, System.EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // Stop sends the two code values of NodeCodeStop with 0 and null. The local state
                // becomes Remote/STOP only when the call returns true, but RefreshDisplay runs
                // either way so the colours match whatever is stored.
                bool bResult = FuncCommand.CommandControl485(this.mNodeUnit.mac_address, this.mNodeUnit.unit_id.ToInt(), this.mNodeUnit.NodeCodeStop.codeValue, this.mNodeUnit.NodeCodeStop.codeValue2, 0, null);
                if (bResult)
                {
                    this.mNodeUnit.eUnitActionMethod = Const.eUnitActionMethod.Remote;
                    this.mNodeUnit.eUnitActionState = Const.eUnitActionState.STOP;
                }

                this.RefreshDisplay();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// MBtnDown_Click
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void MBtnDown_Click(object sender, System.EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // The same sequence as Stop, using NodeCodeDown and recording DOWN on success.
                bool bResult = FuncCommand.CommandControl485(this.mNodeUnit.mac_address, this.mNodeUnit.unit_id.ToInt(), this.mNodeUnit.NodeCodeDown.codeValue, this.mNodeUnit.NodeCodeDown.codeValue2, 0, null);
                if (bResult)
                {
                    this.mNodeUnit.eUnitActionMethod = Const.eUnitActionMethod.Remote;
                    this.mNodeUnit.eUnitActionState = Const.eUnitActionState.DOWN;
                }

                this.RefreshDisplay();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// MBtnUp_Click
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void MBtnUp_Click(object sender, System.EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // The same sequence as Stop, using NodeCodeUP and recording UP on success.
                bool bResult = FuncCommand.CommandControl485(this.mNodeUnit.mac_address, this.mNodeUnit.unit_id.ToInt(), this.mNodeUnit.NodeCodeUP.codeValue, this.mNodeUnit.NodeCodeUP.codeValue2, 0, null);
                if (bResult)
                {
                    this.mNodeUnit.eUnitActionMethod = Const.eUnitActionMethod.Remote;
                    this.mNodeUnit.eUnitActionState = Const.eUnitActionState.UP;
                }

                this.RefreshDisplay();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// SwipeRefreshLayoutRefreshView
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void mSwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            // RefreshList returns as soon as its delayed work is posted, so the pull indicator is
            // cleared before the refetch finishes.
            this.RefreshList();

            // 당겨서 새로 고침 완료
            this.mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// 기기 상태 조회
        /// </summary>
        /// <returns>결과</returns>
        private bool RefreshList()
        {
            try
            {
                // The progress dialog is shown first and is dismissed later by the delayed action
                // or by the wait thread.
                this.mProgress.Show();

                // mNodeUnit starts as a new NodeUnit, so the delayed branch is the usual one; the
                // null branch calls RefreshListSub at once and leaves the dialog showing.
                if (this.mNodeUnit != null)
                {
                    Handler handler = new Handler(Looper.MainLooper);
                    System.Action action = () =>
                    {
                        this.RefreshListSub();
                        // RefreshListSub is async void and returns at its first await, so the
                        // dialog closes as soon as the fetch has started, not when it ends.
                        if (this.mProgress != null && this.mProgress.IsShowing)
                        {
                            this.mProgress.Dismiss();
                        }
                    };
                    handler.PostDelayed(action, 500);
                }
                else
                {
                    this.RefreshListSub();
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // The result is always false, and both callers discard it.
            return false;
        }

        /// <summary>
        /// 기기 상태 조회
        /// </summary>
        private async void RefreshListSub()
        {
            try
            {
                // The unit is fetched again with the stored widget identifiers, and the title is
                // reset from the new data.
                System.Threading.Tasks.Task<NodeUnit> task = DMLGroup.GetViewUserGroupUnitCurrentAsync(this.mWidget_mac_address, this.mWidget_unit_type, this.mWidget_key);
                this.mNodeUnit = await task;

                this.mTxtTitle.Text = $"{this.mNodeUnit.unit_name} 기기 제어";

                // 대기 시간 설정
                System.TimeSpan ts = System.DateTime.Now - this.mNodeUnit.dtSendTime;

                // 설정된 대기 시간 - 경과 시간
                int WaitMilliseconds = this.mWaitTime - (int)ts.TotalSeconds;
                // The difference is in whole seconds. Example: mWaitTime 10 and a command sent 4 s
                // ago give 6, so WaitProcess receives (6 + 1) * 1000 = 7000. With mWaitTime 0 the
                // value is not positive unless the send time lies in the future, so the display is
                // repainted directly.
                if (WaitMilliseconds > 0)
                {
                    // 기기 응답 대기
                    this.WaitProcess((WaitMilliseconds + 1) * 1000);
                }
                else
                {
                    this.RefreshDisplay();
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// WaitProcess
        /// </summary>
        /// <param name="pWaitMiliseconds">pWaitMiliseconds.</param>
        private void WaitProcess(int pWaitMiliseconds)
        {
            try
            {
                // Each call starts a new thread and overwrites mThread; a thread started earlier
                // keeps running.
                this.mThread = new Thread(this.threadRefreshList);
                this.mThread.Start(pWaitMiliseconds);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// threadRefreshList
        /// </summary>
        /// <param name="pMiliseconds">pMiliseconds.</param>
        private void threadRefreshList(object pMiliseconds)
        {
            // The boxed int is the number of loop passes to make, each followed by a 1 ms sleep.
            int WaitMilliseconds = (int)pMiliseconds;
            int iWaitCount = 0;

            try
            {
                // Each pass sleeps at least 1 ms in the finally block, so the count roughly tracks
                // elapsed milliseconds. Every 100th pass posts RefreshDisplay to the UI thread;
                // for 7000 that is about 70 repaints before the loop breaks on pass 7001.
                while (true)
                {
                    try
                    {
                        iWaitCount++;
                        if (iWaitCount % 100 == 0)
                        {
                            Application.SynchronizationContext.Post(_ =>
                            {
                                this.RefreshDisplay();
                            }, null);
                        }

                        if (iWaitCount > WaitMilliseconds)
                        {
                            break;
                        }
                    }
                    catch (ThreadAbortException tx)
                    {
                        Console.WriteLine(tx.StackTrace);
                        break;
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex, this);
                    }
                    finally
                    {
                        Thread.Sleep(1);
                    }
                }

                if (this.mProgress != null && this.mProgress.IsShowing)
                {
                    this.mProgress.Dismiss();
                }

                // The refetch is posted back to the UI thread. If the unit's last command is still
                // inside the wait window, RefreshList starts another countdown, so the cycle
                // repeats until the window has passed.
                Application.SynchronizationContext.Post(_ =>
                {
                    this.RefreshList();
                }, null);
            }
            catch (Exception)
            {
            }

            if (this.mProgress != null && this.mProgress.IsShowing)
            {
                this.mProgress.Dismiss();
            }
        }

        /// <summary>
        /// RefreshDisplay
        /// </summary>
        private void RefreshDisplay()
        {
            try
            {
                // The highlight is red when the action method is Unknown and blue otherwise.
                // Example: after a successful Up press the method is Remote and the state UP, so
                // Up turns blue and the other two stay black.
                Color dTextColor = Color.ParseColor("#FF0000");
                if (this.mNodeUnit.eUnitActionMethod != Const.eUnitActionMethod.Unknown)
                {
                    dTextColor = Color.ParseColor("#0000FF");
                }

                // The Up and Down labels come from the unit's on and off descriptions on every
                // repaint.
                this.mBtnUp.Text = string.Format(this.mNodeUnit.stateOnDesc);
                this.mBtnDown.Text = string.Format(this.mNodeUnit.stateOffDesc);

                this.mBtnUp.SetTextColor(Color.ParseColor("#000000"));
                this.mBtnDown.SetTextColor(Color.ParseColor("#000000"));
                this.mBtnStop.SetTextColor(Color.ParseColor("#000000"));

                // Any state other than UP or DOWN, STOP included, highlights the Stop button.
                if (this.mNodeUnit.eUnitActionState == Const.eUnitActionState.UP)
                {
                    this.mBtnUp.SetTextColor(dTextColor);
                }
                else if (this.mNodeUnit.eUnitActionState == Const.eUnitActionState.DOWN)
                {
                    this.mBtnDown.SetTextColor(dTextColor);
                }
                else
                {
                    this.mBtnStop.SetTextColor(dTextColor);
                }
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// FinishWidget
        /// </summary>
        private void FinishWidget()
        {
            try
            {
                // Starting the HOME intent with ClearTop brings the launcher to the front, where
                // the widget lives.
                Intent startMain = new Intent("android.intent.action.MAIN");
                startMain.AddCategory("android.intent.category.HOME");
                startMain.SetFlags(ActivityFlags.ClearTop);
                this.StartActivity(startMain);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// MMenuLeft_Click
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">EventArgs.</param>
        private void MMenuLeft_Click(object sender, System.EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // Finish leads to OnPause, which starts the closing thread through WaitProcess2.
                this.Finish();
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// OnBackPressed
        /// </summary>
        public override void OnBackPressed()
        {
            // Back also finishes the activity, so it reaches the same OnPause closing path.
            base.OnBackPressed();
        }

        /// <summary>
        /// OnStop
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                // The device vibrates on every stop, including those that follow the closing path
                // in OnPause.
                FuncSystem.Vibrator(this, 30);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnStop();
        }

        /// <summary>
        /// OnPause
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            // With -1 the closing thread breaks on its first pass after one 1 ms sleep. It then
            // refreshes the widget with the default id -1, shows the home screen and finishes, so
            // any pause closes the popup.
            this.WaitProcess2(-1);
        }

        /// <summary>
        /// OnResume
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// WaitProcess2
        /// </summary>
        /// <param name="pWaitMiliseconds">pWaitMiliseconds.</param>
        /// <param name="pRefresh">pRefresh.</param>
        /// <param name="pAppWidgetId">pAppWidgetId.</param>
        private void WaitProcess2(int pWaitMiliseconds, bool pRefresh = true, int pAppWidgetId = -1)
        {
            try
            {
                // The three values are packed into one array because the thread start method takes
                // a single object.
                object[] args = new object[] { pWaitMiliseconds, pRefresh, pAppWidgetId };

                this.mThread = new Thread(this.threadRefreshList2);
                this.mThread.Start(args);
            }
            catch (System.Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// threadRefreshList2
        /// </summary>
        /// <param name="args">args.</param>
        private void threadRefreshList2(object args)
        {
            int WaitMilliseconds;
            bool refresh;
            int appWidgetId;
            Array Args = new object[2];
            Args = (Array)args;

            try
            {
                // Each element is unboxed by index; a wrong type throws InvalidCastException,
                // which is logged, and the popup is then neither refreshed nor finished.
                WaitMilliseconds = (int)Args.GetValue(0);
                refresh = (bool)Args.GetValue(1);
                appWidgetId = (int)Args.GetValue(2);

                int iWaitCount = 0;
                while (true)
                {
                    try
                    {
                        iWaitCount++;
                        // The countdown works like threadRefreshList's but posts no repaints while
                        // it waits.
                        if (iWaitCount > WaitMilliseconds)
                        {
                            break;
                        }
                    }
                    catch (ThreadAbortException tx)
                    {
                        Console.WriteLine(tx.StackTrace);
                        break;
                    }
                    catch (Exception ex)
                    {
                        FuncLog.LogWrite(ex);
                    }
                    finally
                    {
                        Thread.Sleep(1);
                    }
                }

                // The widget refresh, the HOME intent and Finish are posted to the UI thread
                // rather than run on this worker thread.
                Application.SynchronizationContext.Post(_ =>
                {
                    if (refresh)
                    {
                        // The widget is refreshed only when the refresh flag is true, which is its
                        // default in WaitProcess2.
                        BeanFactory.Current.widgetAction.RefreshAppWidget(appWidgetId);
                    }

                    this.FinishWidget();
                    Finish();
                }, null);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
