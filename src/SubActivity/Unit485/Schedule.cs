/*
 * Shows the store's 485 unit schedules in a draggable list, opens ScheduleData2 to view, add, edit
 * or copy one, and runs or deletes a schedule from a per-card popup menu. OnCreate wires the
 * header and swipe refresh and calls Init, which builds the adapter over an empty list.
 * RefreshList then fills it on every resume, swipe and manager-toggle change. RefreshList and
 * OnPause both save the adapter's list order first when a drag has changed it, so reordering
 * survives leaving the screen or reloading.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using Xamarin.Essentials;
using Android.App;
using Android.Views.InputMethods;

#endregion

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    ///     스케줄
    /// </summary>
    [Activity(Label = "Schedule", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Schedule : Activity, IOnLongClickListener
    {
        private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout mSwipeRefreshLayout;
        private ProgressDialog mProgress;
        private System.Threading.Thread mThread;

        private AndroidX.RecyclerView.Widget.RecyclerView mRecyclerView;

        /// <summary>
        /// Replaced by RefreshList on each load; the adapter holds the same reference, so
        /// RefreshList updates both together.
        /// </summary>
        private List<NodeScheduleUnit485> mListScheduleUnit485 = new List<NodeScheduleUnit485>();

        private Context mContext;

        public ItemTouchHelperCallback mItemTouchHelperCallback;
        private ItemTouchHelper mItemTouchHelper;

        private ListScheduleUnitAdapter mListScheduleUnitAdapter;

        private ImageView mMenuLeft = null;
        private ImageView mMenuRight = null;
        private TextView mTxtTitle = null;
        /// <summary>
        /// When checked, RefreshList keeps manager-owned schedules; when unchecked, only those with
        /// useManager false.
        /// </summary>
        private ToggleButton swManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.activity_schedule);

                mContext = this;
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage($"지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                mMenuLeft = (ImageView) FindViewById(Resource.Id.Menu_Left);
                mMenuRight = (ImageView) FindViewById(Resource.Id.Menu_Right);
                mTxtTitle = (TextView) FindViewById(Resource.Id.NAMEPLATE);

                mMenuLeft.SetBackgroundResource(Resource.Mipmap.icon_back);
                mMenuRight.SetBackgroundResource(Resource.Mipmap.icon_add_white);
                mTxtTitle.Text = $"그룹 스케줄 설정";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mSwipeRefreshLayout = (AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)FindViewById(Resource.Id.swipe_layout);
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

                // Init is async but contains no await, so it runs to completion here before
                // OnCreate returns; its own catch logs any failure.
                Init();
            }

            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async Task Init()
        {
            try
            {
                swManager = (ToggleButton)this.FindViewById(Resource.Id.toggle_manager);
                if (swManager != null)
                {
                    // Managers start with the toggle on, so their first list already includes
                    // manager-owned schedules.
                    if (BeanFactory.User.UserAuth.Manager)
                    {
                        swManager.Checked = true;
                    }


                }
                // Subscribed after the initial Checked assignment, so setting it for a manager
                // does not start an extra refresh.
                swManager.CheckedChange += SwManager_CheckedChange;

                var lstGateway = new List<NodeGateway>();
                lstGateway = BeanFactory.Current.listGateway.FindAll(n => n.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI || n.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || n.eFirmwareVersionType == Const.eFirmwareType.NONE).ToList();



                mRecyclerView = (AndroidX.RecyclerView.Widget.RecyclerView)FindViewById(Resource.Id.recyclerview);

                // A one-column grid, which lays the cards out as a plain vertical list.
                AndroidX.RecyclerView.Widget.GridLayoutManager gridLayoutManager = new AndroidX.RecyclerView.Widget.GridLayoutManager(this, 1);
                mRecyclerView.SetLayoutManager(gridLayoutManager);

                RecyclerDecoration decoration = new RecyclerDecoration(2);
                mRecyclerView.AddItemDecoration(decoration);


                mListScheduleUnit485 = new List<NodeScheduleUnit485>();

                // The adapter starts with this empty list; the RefreshList in OnResume supplies
                // the data.
                mListScheduleUnitAdapter = new ListScheduleUnitAdapter(mListScheduleUnit485, this);
                mRecyclerView.SetAdapter(mListScheduleUnitAdapter);


                mListScheduleUnitAdapter.ItemMenuClick += MListScheduleUnitAdapter_ItemMenuClick;



                // The callback drives the adapter's OnItemMove during a drag; dragging is switched
                // on after attaching.
                mItemTouchHelperCallback = new ItemTouchHelperCallback(mListScheduleUnitAdapter);
                mItemTouchHelper = new ItemTouchHelper(mItemTouchHelperCallback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
                mItemTouchHelperCallback.dragEnabled = true;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// A non-manager tapping a manager-owned schedule only gets ScheduleData2 in INFO mode,
        /// with the mac address and schedule key; every other case opens the full popup menu.
        /// </summary>
        private void MListScheduleUnitAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The sender is the card's menu icon, whose Tag the adapter set to that row's
                // schedule.
                ImageView imageView = (ImageView)sender;
                NodeScheduleUnit485 nodeData = (NodeScheduleUnit485)imageView.Tag;
                var intent = new Intent(this, typeof(ScheduleData2));

                if (nodeData.useManager == true)
                {
                    if (BeanFactory.User.UserAuth.Manager == false)
                    {
                        //조회 모드 호출 진행하도록 함
                        intent.PutExtra("mac_address", nodeData.macAddress);
                        intent.PutExtra("schedule_key", nodeData.ScheduleKey);
                        intent.PutExtra("mode", Const.eMode.INFO.ToString());
                        FuncSystem.ShowActivity(this, intent);
                    }
                    else
                    {
                        ShowPopupMenu(imageView);
                    }
                }
                else
                {
                    ShowPopupMenu(imageView);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void SwManager_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {

            // Reloading applies the useManager filter in RefreshList to the new toggle state.
            await RefreshList();

        }

        protected override void OnStop()
        {
            base.OnStop();

            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Saves the dragged order when leaving the screen; the adapter's list already holds
            // the reordered items with renumbered position values.
            if (mListScheduleUnitAdapter != null && mListScheduleUnitAdapter.positionChange == true)
            {
                //순서가 변경되어 있는 것이므로 갱신 처리를 해야 한다.

                bool res = DMLSchedule.Unit485UpdateFlagList(mListScheduleUnitAdapter.lstScheduleUnit485);
                if (res == false)
                {

                    FuncLog.Alert(this, "485기기 스케줄 설정을 등록하는데 실패하였습니다.");

                }
            }

        }

        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                if (FuncSystem.IsRestartApp(this))  //앱 사용 도중에 서버 재시작이 일어났다면
                {
                    this.Finish();
                }

                // Runs on every return to this screen, including from ScheduleData2, which is how
                // added, edited or copied schedules appear.
                await RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnMenuRight_Click(object sender, EventArgs e)
        {
            Intent subActivity = null;


            subActivity = new Intent(this, typeof(ScheduleData2));
            // Add mode passes no mac address or schedule key, unlike the info, update and copy
            // paths.
            subActivity.PutExtra("mode", Const.eMode.ADD.ToString());

            StartActivityForResult(subActivity, 0);
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            try
            {
                // (Result)(-1) is Android's Result.Ok, reported to whatever started this activity.
                SetResult((Result)(-1));
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            Finish();
        }

        /// <summary>
        /// A per-popup listener bound to one schedule; the chosen menu item picks the action taken
        /// on that schedule.
        /// </summary>
        public class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
        {
            readonly Schedule myList;
            readonly ListScheduleUnitAdapter myAdapter;
            readonly NodeScheduleUnit485 myItemTag;
            public MyOnMenuItemClickListener(Schedule pActivity, ListScheduleUnitAdapter adapter, NodeScheduleUnit485 itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            public bool OnMenuItemClick(IMenuItem item)
            {

                // Built before the switch, but only the edit and copy cases use it, each adding
                // mac address, schedule key and its mode.
                var intent = new Intent(myList.ApplicationContext, typeof(ScheduleData2));



                AlertDialog.Builder d = new AlertDialog.Builder(myList);
                EditText edtPassword;
                edtPassword = new EditText(myList);

                string password = string.Empty;

                var imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);


                switch (item.ItemId)
                {
                    case Resource.Id.menu_item_setting:

                        d.SetTitle($"{"확인"}");
                        d.SetMessage($"{myItemTag.Comment}의 스케줄을 실행 하시겠습니까?");
                        // On confirm the soft keyboard is toggled, then FuncCommand is asked to
                        // run this schedule.
                        d.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);



                            FuncCommand.CommandScheduleUnit485(myItemTag, myList);

                        });

                        d.SetNegativeButton("취소", (senderAlert, args) =>
                        {

                        });

                        Dialog dialog = d.Create();
                        dialog.Show();
                        break;
                    case Resource.Id.menu_item_edit:
                        intent.PutExtra("mac_address", myItemTag.macAddress);
                        intent.PutExtra("schedule_key", myItemTag.ScheduleKey);
                        intent.PutExtra("mode", Const.eMode.UPDATE.ToString());

                        // The list is not updated here; OnResume reloads it when ScheduleData2
                        // closes.
                        myList.StartActivityForResult(intent, 0);

                        break;
                    case Resource.Id.menu_item_copy:
                        intent.PutExtra("mac_address", myItemTag.macAddress);
                        intent.PutExtra("schedule_key", myItemTag.ScheduleKey);
                        intent.PutExtra("mode", Const.eMode.COPY.ToString());

                        myList.StartActivityForResult(intent, 0);

                        break;
                    // Delete asks for a phone-number entry, deletes the schedule record, then
                    // sends IR_SCHEDULE to the gateway at the schedule's mac address; the list
                    // reloads only when both steps succeed.
                    case Resource.Id.menu_item_delete:


                        d.SetTitle("485기기 스케줄 삭제 \r\n");

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);

                        // Shows comment, day text and time, e.g. ActionTime "0930" appears as
                        // 09:30.
                        d.SetMessage($"{myItemTag.Comment} {$"{FuncStateString.DayOfWeekStringFromBinary(myItemTag.DayOfWeek)} {myItemTag.ActionTime.Substring(0, 2)}:{myItemTag.ActionTime.Substring(2, 2)}"}");


                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        d.SetView(edtPassword);

                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);


                        d.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            password = edtPassword.Text;
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);

                            bool res;
                            // Continues only when FuncAuth.CheckPhoneLastNumber accepts the
                            // entered text; otherwise an alert is shown and nothing is deleted.
                            if (FuncAuth.CheckPhoneLastNumber(password) == true)
                            {


                                res = false;
                                res = DMLSchedule.DeleteUnit485(myItemTag.ScheduleKey);
                                if (res == true)
                                {

                                    // The record is already deleted at this point; if this gateway
                                    // command fails, only the failure alert is shown and the list
                                    // is not reloaded.
                                    if (DMLGateway.CommandController(myItemTag.macAddress, Const.eCMDPowerController.IR_SCHEDULE, 0, 0, "") == true)
                                    {
                                        FuncLog.ToastShort(myList, "485기기 스케줄이 정상적으로 삭제 되었습니다.");
                                        // Not awaited, but RefreshList has no await inside, so it
                                        // finishes before this handler returns.
                                        myList.RefreshList();
                                    }
                                    else
                                    {
                                        FuncLog.Alert(myList, "485기기 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                    }
                                }
                                else
                                {
                                    FuncLog.Alert(myList, "485기기 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                }
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");

                            }
                        });

                        d.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                        });


                        d.Show();

                        // Focus and keyboard are requested after Show, once the field belongs to
                        // the visible dialog.
                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);

                        break;
                }

                // Returns false for every item, including ones the switch does not handle.
                return false;
            }
        }

        private void ShowPopupMenu(View view)
        {
            // The popup is bound to the schedule held in the tapped view's Tag, not to an index,
            // so later list changes do not retarget it.
            var nodeData = (NodeScheduleUnit485)view.Tag;

            AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
            popupMenu.MenuInflater.Inflate(Resource.Menu.menu_more, popupMenu.Menu);
            popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListScheduleUnitAdapter, nodeData));
            popupMenu.Show();
        }

        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            await RefreshList();
            // The spinner is stopped only after the reload has finished.
            mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Saves any pending drag order, reloads all schedules for the current store, filters them
        /// by the manager toggle and hands the result to the adapter. Returns true when at least
        /// one schedule is shown, and false for an empty result, a null result or a logged
        /// exception.
        /// </summary>
        private async Task<bool> RefreshList()
        {
            try
            {
                // Saving first keeps a drag from being lost, because the adapter's list is
                // replaced below.
                if (mListScheduleUnitAdapter != null && mListScheduleUnitAdapter.positionChange == true)
                {
                    //순서가 변경되어 있는 것이므로 갱신 처리를 해야 한다.

                    bool res = DMLSchedule.Unit485UpdateFlagList(mListScheduleUnitAdapter.lstScheduleUnit485);
                    if (res == false)
                    {

                        FuncLog.Alert(this, "485기기 스케줄 설정을 등록하는데 실패하였습니다.");

                    }
                }

                mListScheduleUnit485 = DMLSchedule.GetUnit485Schedule(BeanFactory.Current.nodeStore.store_id, "", "", "");
                if (mListScheduleUnit485 != null)
                {
                    // Toggle off keeps only schedules whose useManager is false.
                    if (swManager.Checked == false) //내기기만 호출
                    {
                        mListScheduleUnit485 = mListScheduleUnit485.Where(n => n.useManager == false).ToList();
                    }


                    // The activity field and the adapter field both point at the new list, so
                    // later drags and saves act on it.
                    mListScheduleUnitAdapter.lstScheduleUnit485 = mListScheduleUnit485;
                    mListScheduleUnitAdapter.NotifyDataSetChanged();
                    if (mListScheduleUnit485.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return false;
        }

        /// <summary>
        /// Called through each card's long-click helper; it only gives a vibration and changes no
        /// data.
        /// </summary>
        public void OnLongClick(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder)
        {

            try
            {
                FuncSystem.Vibrator(this, 100);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
    }
}
