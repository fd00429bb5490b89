/*
 * Shows the store's relay schedules in a swipe-to-refresh list and lets the user add, open, delete
 * or run one. OnResume and the swipe gesture both call RefreshList, which loads the list through
 * REST.DMLSchedule and hands it to ListScheduleRelayAdapter. The adapter stores each schedule in
 * its card's Tag and makes this activity the card's click and long-click listener. A click opens
 * ScheduleData in UPDATE mode and the plus icon opens it in ADD mode; returning from it resumes
 * this activity, so the list reloads. A long click shows a popup whose listener asks for
 * confirmation and then deletes the schedule or runs it.
 */
using System;
using Android.OS;
using Android.Content.PM;
using Android.App;
using Android.Widget;
using Android.Graphics;
using PelteLin.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Android.Views;
using Android.Content;
using AndroidX.SwipeRefreshLayout.Widget;

namespace PelteLin.SubActivity.Relay
{
    /// <summary>
    /// Locked to portrait; OnCreate only builds the empty list, and RefreshList fills it later.
    /// </summary>
    [Activity(Label = "Schedule", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Schedule : Activity, View.IOnClickListener, View.IOnLongClickListener
    {
        private SwipeRefreshLayout mSwipeRefreshLayout;
        Android.App.ProgressDialog mProgress;
        System.Threading.Thread mThread = null;

        private RecyclerView mRecyclerView;

        /// <summary>
        /// Starts empty so the adapter created in OnCreate has a non-null list before the first
        /// load; RefreshList later replaces it with the loaded list.
        /// </summary>
        List<NodeScheduleRelay> mListScheduleRelay = new List<NodeScheduleRelay>();

        Android.Content.Context mContext;
        private ListScheduleRelayAdapter mListScheduleRelayAdapter;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        /// <summary>
        /// Builds the toolbar, list and refresh handler, and leaves loading to OnResume, which
        /// Android calls after OnCreate. Any failure here is logged, and the activity stays open
        /// with whatever views were already set up.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.schedule_all);
                mContext = this;

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage($"지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                mMenuLeft = FindViewById<ImageView>(Resource.Id.iv_menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.iv_menu_right);
                mTxtTitle = FindViewById<TextView>(Resource.Id.tv_toobar_title);

                mMenuLeft.SetBackgroundResource(PelteLin.Resource.Drawable.Left_menu_close);
                mMenuRight.SetBackgroundResource(PelteLin.Resource.Drawable.Right_plus_menu);

                mTxtTitle.Text = $"그룹 스케줄 설정(게이트웨이 내부)";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;
                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.my_recycler_view);

                // One column laid out vertically, so the staggered grid behaves as a plain
                // vertical list of cards.
                StaggeredGridLayoutManager mStaggeredGridLayoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                mRecyclerView.SetLayoutManager(mStaggeredGridLayoutManager);

                // Passing this activity lets the adapter set it as the click and long-click
                // listener of every card it binds.
                mListScheduleRelayAdapter = new ListScheduleRelayAdapter(mListScheduleRelay, this);

                mRecyclerView.SetAdapter(mListScheduleRelayAdapter);

                //새로 고침
                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_relay);
                // Swiping down reloads the list; the handler clears the spinner once the reload
                // has finished.
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
            }
            catch (Exception e)
            {
                Common.FuncLog.LogWrite(e);
            }
        }
        /// <summary>
        /// Closes the progress dialog if it is on screen, so it does not stay attached to an
        /// activity that is no longer visible.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (mProgress != null && mProgress.IsShowing)
                mProgress.Dismiss();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// base.OnResume is called first: the awaited refresh returns from this method before it
        /// completes, and Android requires the base call by then.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            try
            {
                // IsRestartApp decides whether this screen should close; Finish asks Android to
                // end the activity.
                if(Common.FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                // Runs on every resume. That includes the first one after OnCreate and each return
                // from ScheduleData, so changes made there show up in this list.
                await RefreshList();
            }
            catch (Exception e)
            {
                Common.FuncLog.LogWrite(e);
            }
        }
        /// <summary>
        /// Opens ScheduleData with mode ADD and no schedule keys, using request code 0. Coming back
        /// triggers OnResume, which reloads the list.
        /// </summary>
        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            Intent view = null;
            view = new Intent(this, typeof(Relay.ScheduleData));
            view.PutExtra("mode", Const.eMode.ADD.ToString());
            this.StartActivityForResult(view, 0);
        }
        /// <summary>
        /// Vibrates briefly, reports Result.Ok to the caller and closes. SetResult is wrapped so
        /// that a failure there is only logged and Finish still runs.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            Common.FuncSystem.Vibrator(this, 30);

            try
            {
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                Common.FuncLog.LogWrite(ex);
            }
            Finish();
        }
        #region Recycler View Event Listener
        /// <summary>
        /// Returning true consumes the long press, so the card's click listener does not also fire
        /// for the same touch.
        /// </summary>
        public bool OnLongClick(View view)
        {
            ShowPopupMenu(view);
            return true;
        }
        /// <summary>
        /// The card's Tag holds the schedule set in OnBindViewHolder. Its mac address and the
        /// ToString text of its CreateTime are passed as extras together with mode UPDATE. A
        /// missing or mistyped Tag throws here, and the exception is only logged.
        /// </summary>
        public void OnClick(View view)
        {
            try
            {
                Intent i = new Intent(this, typeof(ScheduleData));

                NodeScheduleRelay o = (NodeScheduleRelay)view.Tag;
                i.PutExtra("mac_address", o.macAddress);
                i.PutExtra("create_time", o.CreateTime.ToString());

                i.PutExtra("mode", Const.eMode.UPDATE.ToString());

                this.StartActivityForResult(i, 0);
            }
            catch (Exception e)
            {
                Common.FuncLog.LogWrite(e);
            }
        }
        /// <summary>
        /// Reads the schedule from the pressed card's Tag and gives it, with the adapter, to a new
        /// listener made for this popup only, so the chosen menu item acts on that card.
        /// </summary>
        private void ShowPopupMenu(View view)
        {
            NodeScheduleRelay item_tag = (NodeScheduleRelay)view.Tag;
            var popUp = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
            popUp.MenuInflater.Inflate(Resource.Menu.popup_schedule_gateway_shop, popUp.Menu);
            popUp.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListScheduleRelayAdapter, item_tag));
            popUp.Show();
        }

        /// <summary>
        /// Derives from Java.Lang.Object because Xamarin needs a Java peer for any object that
        /// implements an Android listener interface.
        /// </summary>
        class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
        {
            readonly Relay.Schedule myList;
            readonly ListScheduleRelayAdapter myAdapter;
            readonly NodeScheduleRelay myItemTag;
            public MyOnMenuItemClickListener(Relay.Schedule pActivity, ListScheduleRelayAdapter adapter, NodeScheduleRelay itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }
            /// <summary>
            /// Each menu item only builds and shows a confirmation dialog here; the real work runs
            /// in that dialog's positive button. The method returns false after either case, and an
            /// unknown item id shows nothing.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                Intent i = new Intent(myList.ApplicationContext, typeof(Relay.ScheduleData));

                AlertDialog.Builder alert = new AlertDialog.Builder(myList);
                EditText edtPassword = new EditText(myList);
                string password = string.Empty;
                // Forces the soft keyboard open for the number entry, and is toggled again when
                // either dialog button is pressed.
                Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)myList.GetSystemService(Service.InputMethodService);

                switch (item.ItemId)
                {
                    case Resource.Id.action_schedule_gateway_shop_delete:
                        {
                            alert.SetTitle($"전원 스케줄 삭제 \r\n");
                            Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            // ActionTime must have at least four characters; for "0730" the
                            // message shows "07:30". The {0:00} format does not pad here because
                            // its arguments are strings, so each two-character part appears
                            // exactly as taken.
                            alert.SetMessage($"{string.Format("{0:00}:{1:00}", myItemTag.ActionTime.Substring(0,2), myItemTag.ActionTime.Substring(2,2))}   전원 ");
                            Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            alert.SetView(edtPassword);
                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
                            // On confirm, the typed text is first checked by CheckPhoneLastNumber.
                            // If it passes, the record is deleted by its CreateTime, and then
                            // RELAY_SCHEDULE is sent to the gateway at the schedule's mac address.
                            // A toast and a reload follow only when both steps succeed. A wrong
                            // entry shows an alert instead.
                            alert.SetPositiveButton("확인", (senderAlert, args) =>
                            {
                                password = edtPassword.Text;

                                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, 0);
                                if (Common.FuncAuth.CheckPhoneLastNumber(password))
                                {
                                    bool result = false;
                                    result = REST.DMLSchedule.DeleteRelay(myItemTag.CreateTime);
                                    if (result)
                                    {
                                        if (result)
                                        {
                                            // Runs only after the delete has succeeded. If this
                                            // command fails, an alert is shown, but the deleted
                                            // record stays deleted.
                                            if (REST.DMLGateway.CommandController(myItemTag.macAddress, Const.eCMDPowerController.RELAY_SCHEDULE, 0, 0, ""))
                                            {
                                                Common.FuncLog.ToastShort(myList, "차단기 스케줄이 정상적으로 삭제 되었습니다.");

                                                // The button lambda is not async, so the reload is
                                                // only started here; it shows its own progress alert
                                                // and updates the adapter when the data arrives.
                                                myList.RefreshList();
                                                return;
                                            }
                                            else
                                            {
                                                Common.FuncLog.Alert(myList, "차단기 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            Common.FuncLog.Alert(myList, "차단기 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    Common.FuncLog.Alert(myList, "전화번호가 틀립니다.");
                                }
                            });

                            alert.SetNegativeButton("취소", (senderAlert, args) =>
                            {
                                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, 0);
                            });

                            // The dialog is shown first, then the field gets focus and the
                            // keyboard is requested, so the keyboard opens on the dialog's field.
                            alert.Show();

                            edtPassword.FocusableInTouchMode = true;
                            edtPassword.RequestFocus();
                            imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);
                        }
                        break;
                    // Asks for confirmation, naming the schedule by its Comment, and on confirm
                    // runs it through CommandSchedule; cancel just closes the dialog.
                    case Resource.Id.action_schedule_gateway_shop_execute:
                        {
                            //확인
                            alert.SetTitle($"{"확인"}");
                            alert.SetMessage($"{myItemTag.Comment}의 스케줄을 실행 하시겠습니까?");
                            alert.SetPositiveButton("확인", (senderAlert, args) =>
                            {
                                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, 0);
                                CommandSchedule(myItemTag, 2000);
                            });

                            alert.SetNegativeButton("취소", (senderAlert, args) =>
                            {
                            });

                            Dialog dialog = alert.Create();
                            dialog.Show();
                        }
                        break;
                };

                return false;
            }
            /// <summary>
            /// Runs ExecuteRelay on a thread-pool thread so the network call does not block the UI.
            /// The await resumes on the UI thread, where the toast or alert is shown. Because the
            /// method is async void, exceptions must be caught here or they would end the app.
            /// </summary>
            private async void CommandSchedule(NodeScheduleRelay node, int pWaitTime = 2000)
            {
                try
                {
                    bool result = false;

                    Task<bool> taskRead = Task.Run(() =>
                    {
                        return REST.DMLSchedule.ExecuteRelay(node.CreateTime);
                    });

                    result = await taskRead;

                    if (result)
                    {
                        Common.FuncLog.ToastLong(myList, $"{node.Comment} 요청");
                    }
                    else
                    {
                        Common.FuncLog.Alert(myList, $"{node.Comment} 요청 실패");
                    }
                }
                catch (Exception e)
                {
                    Common.FuncLog.LogWrite(e);
                }
            }
        }
        /// <summary>
        /// Clears the spinner only after RefreshList has completed. RefreshList catches its own
        /// errors, so the spinner is also cleared when loading fails.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            await RefreshList();
            mSwipeRefreshLayout.Refreshing = false;
        }
        /// <summary>
        /// Shows a progress alert and loads the store's relay schedules. On a non-null result it
        /// hands the new list to the adapter and redraws; on null the adapter keeps its old rows.
        /// The progress is closed on each path with the same message it was opened with, including
        /// after a logged exception.
        /// </summary>
        private async Task<bool> RefreshList()
        {
            try
            {
                Common.FuncLog.AlertProgress(this, "잠시만 기다려 주십시요.");

                Task<List<NodeScheduleRelay>> taskRead = REST.DMLSchedule.GetRelayScheduleAsync(BeanFactory.Current.nodeStore.store_id, "", false);

                mListScheduleRelay = await taskRead;
                if (mListScheduleRelay != null)
                {
                    // The adapter holds its own reference to the list, so it must be updated as
                    // well as this field. NotifyDataSetChanged then rebinds every visible card.
                    mListScheduleRelayAdapter.mListScheduleRelay = mListScheduleRelay;
                    mListScheduleRelayAdapter.NotifyDataSetChanged();
                }
                else
                {
                    Common.FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
                    return false;
                }
            }
            catch (Exception e)
            {
                Common.FuncLog.LogWrite(e);
            }

            Common.FuncLog.AlertProgressEnd("잠시만 기다려 주십시요.");
            return false;
        }
        #endregion
    }
}
