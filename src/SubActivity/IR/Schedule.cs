/*
 * Shows the IR schedules of the current store as a list of cards and lets the user open, add or
 * delete them. getIRSchedule fetches the list over REST and builds a new ListScheduleIRAdapter
 * each time; it runs on create, on resume, on swipe refresh and after a delete. Each bound card
 * carries its NodeScheduleIR in its Tag, and the activity is its click and long-click listener. A
 * tap opens ScheduleData in update mode for that schedule, and a long press opens a popup menu.
 * The menu's delete item asks for a phone-number check, deletes the schedule, then sends a command
 * to its controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;
using PelteLin.Models;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Exception = System.Exception;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using AndroidX.AppCompat.Widget;
using System.Threading;
using Xamarin.Essentials;

namespace PelteLin.SubActivity.IR
{
    [Activity(Label = "Schedule", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Schedule : Android.App.Activity, View.IOnClickListener, View.IOnLongClickListener
    {
        /// <summary>
        /// Handles the popup menu for one long-pressed card. It keeps the activity, the adapter and
        /// the schedule the menu was opened for, so the delete flow acts on that schedule and can
        /// reload the activity's list afterwards.
        /// </summary>
        class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            readonly PelteLin.SubActivity.IR.Schedule myList;
            readonly ListScheduleIRAdapter myAdapter;
            readonly NodeScheduleIR myItemTag;

            public MyOnMenuItemClickListener(PelteLin.SubActivity.IR.Schedule pActivity, ListScheduleIRAdapter adapter, NodeScheduleIR itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            /// <summary>
            /// Only the delete item does any work: it builds a dialog that shows the schedule and
            /// has a text field for the phone-number check. The method returns false for every
            /// item.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                Intent intent = new Intent(myList.ApplicationContext, typeof(Relay.ScheduleData));
                var alert = new Android.App.AlertDialog.Builder(myList);
                EditText edtPassword = new EditText(myList);
                string password = "";
                var imm = myList.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;

                switch (item.ItemId)
                {
                    case (Resource.Id.item_yet_delete):
                        alert.SetTitle("IR 스케줄 삭제 \r\n");
                        PelteLin.Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        // The message is the comment, the day-of-week text and the time. For
                        // example, ActionTime "0930" gives the parts "09" and "30". ActionTime
                        // needs at least four characters, or Substring throws.
                        alert.SetMessage(string.Format("{0} {1}", myItemTag.Comment, string.Format("{0} {1:00}:{2:00}",
                                                                    PelteLin.Common.FuncStateString.DayOfWeekStringFromBinary(myItemTag.DayOfWeek),
                                                                    myItemTag.ActionTime.Substring(0, 2), myItemTag.ActionTime.Substring(2, 2))));
                        PelteLin.Common.FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        alert.SetView(edtPassword);
                        // Forces the soft keyboard open so the number can be typed at once; each
                        // dialog button toggles it back before doing anything else.
                        imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
                        alert.SetPositiveButton("확인", (senderAlert, args) =>
                        {
                            password = edtPassword.Text;

                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, 0);

                            // Two steps follow, and both must succeed before the success toast and
                            // the list reload. First a REST delete of the schedule keyed by MAC
                            // address and create time, then an IR_SCHEDULE command to the
                            // controller with that MAC address. If the delete fails, the command
                            // is never sent.
                            if (PelteLin.Common.FuncAuth.CheckPhoneLastNumber(password))
                            {
                                //REST로 컨트롤러 스케줄 삭제 요청 
                                bool result = false;
                                result = PelteLin.REST.DMLSchedule.DeleteIR(myItemTag.MacAddress, myItemTag.CreateTime);

                                if (result)
                                {
                                    if (REST.DMLGateway.CommandController(myItemTag.MacAddress, Const.eCMDPowerController.IR_SCHEDULE))
                                    {
                                        PelteLin.Common.FuncLog.ToastShort(myList, "IR 스케줄이 정상적으로 삭제 되었습니다.");
                                        // Fetches the list again and builds a new adapter, so the
                                        // deleted card disappears.
                                        myList.getIRSchedule();
                                    }
                                    else
                                    {
                                        PelteLin.Common.FuncLog.Alert(myList, "IR 스케줄이 정상적으로 삭제 되지 않았습니다.");

                                    }
                                }
                                else
                                {
                                    PelteLin.Common.FuncLog.Alert(myList, "IR 스케줄이 정상적으로 삭제 되지 않았습니다.");
                                }
                            }
                            else
                            {
                                PelteLin.Common.FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });
                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, 0);
                            return;
                        });


                        // Focus and the forced keyboard are requested after Show, so the field is
                        // already in a displayed window when it takes focus.
                        alert.Show();

                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, Android.Views.InputMethods.ShowFlags.Forced);
                        break;
                    case (Resource.Id.item_yet_check):
                        break;
                    default:
                        break;
                }
                return false;
            }
        }
        /// <summary>
        /// The schedules now on screen. Each getIRSchedule call replaces this list, and it is null
        /// when the REST call returns null.
        /// </summary>
        List<NodeScheduleIR> mListScheduleIR = new List<NodeScheduleIR>();
        SwipeRefreshLayout mSwipeRefreshLayout;

        /// <summary>
        /// Non-cancelable progress dialog created in OnCreate. OnStop dismisses it if it is
        /// showing, so it does not outlive the visible activity.
        /// </summary>
        ProgressDialog mProgress;
        Thread mThread;

        RecyclerView mRecyclerView;

        Context mContext;
        /// <summary>
        /// Rebuilt on every successful fetch and handed to each popup menu listener.
        /// </summary>
        ListScheduleIRAdapter mListScheduleRelayAdapter;

        ImageView mMenuLeft;
        ImageView mMenuRight;
        TextView mTxtTitle;

        /// <summary>
        /// 클래스 정의
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {

                // The layout must be set before the FindViewById calls below, or they return null.
                SetContentView(Resource.Layout.relay_schedule);

                mContext = this;
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("지금 처리 중입니다.\r\n잠시만 기다려 주세요.");
                mProgress.SetCancelable(false);

                mMenuLeft = FindViewById<ImageView>(Resource.Id.mMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.mMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.mTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_arrow_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_schedule);

                mTxtTitle.Text = "그룹 리모컨 설정";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += _SwipeRefreshLayout_Refresh;

                // First load. OnResume runs after OnCreate and fetches again.
                getIRSchedule();
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Dismiss is called only while the dialog is showing.
            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }


        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            try
            {
                // Finish only requests closing; execution continues, so getIRSchedule still runs
                // in this call.
                if (PelteLin.Common.FuncSystem.IsRestartApp(this))
                    Finish();

                getIRSchedule();
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }

            // Sits outside the try, so the base call happens even when the fetch throws; Android
            // requires it in OnResume.
            base.OnResume();
        }

        /// <summary>
        /// 등록 버튼 클릭 시
        /// </summary>
        void BtnMenuRight_Click(object sender, EventArgs e)
        {
            // Add mode sends no mac_address or create_time extras, unlike OnClick. Both use
            // request code 0, and the list is reloaded by OnResume on return.
            Intent intent = null;
            intent = new Intent(this, typeof(ScheduleData));
            intent.PutExtra("mode", Const.eMode.ADD.ToString());
            //IR -> 1
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// BtnMenuLeft 클릭 이벤트
        /// </summary>
        void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            PelteLin.Common.FuncSystem.Vibrator(this);
            // The result is set before Finish, which is when it is taken for the caller.
            try
            {
                SetResult(Result.Ok);
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
            Finish();
        }

        /// <summary>
        /// 롱 클릭 이벤트 
        /// </summary>
        public bool OnLongClick(View view)
        {
            // Returning true consumes the long press, so OnClick does not also fire for the same
            // touch.
            ShowPopupMenu(view);
            return true;
        }

        /// <summary>
        /// 클릭 이벤트 
        /// </summary>
        public void OnClick(View view)
        {
            Intent intent = new Intent(this, typeof(ScheduleData));
            // The Tag is set in OnBindViewHolder; the cast throws if the view is not a bound
            // schedule card. Mac address and create time together identify the schedule, and
            // create_time is passed as a string.
            NodeScheduleIR itemTag = (NodeScheduleIR)view.Tag;

            intent.PutExtra("mac_address", itemTag.MacAddress);
            intent.PutExtra("create_time", itemTag.CreateTime.ToString());
            intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
            StartActivityForResult(intent, 0);
        }

        void ShowPopupMenu(View view)
        {
            // Same Tag contract as OnClick: the card's current schedule.
            NodeScheduleIR item = (NodeScheduleIR)view.Tag;
            PopupMenu popup = new PopupMenu(this, view);
            popup.MenuInflater.Inflate(PelteLin.Resource.Menu.schedule_menu, popup.Menu);
            // A new listener per popup binds that menu to this card's schedule.
            popup.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListScheduleRelayAdapter, item));
            popup.Show();
        }

        /// <summary>
        /// SwipeRefreshLayout Refresh 이벤트
        /// </summary>
        void _SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            getIRSchedule();
            // getIRSchedule returns only after the fetch and rebuild, so the refresh spinner is
            // cleared once the new list is in place.
            mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        ///IR 스케줄 리스트 가져오기 
        /// </summary>
        bool getIRSchedule()
        {
            try
            {
                // The store comes from BeanFactory.Current. A null result skips the RecyclerView
                // setup, so the previous adapter stays on screen. The method returns true only for
                // a non-empty list, and false for null, empty or an exception, which is logged.
                mListScheduleIR = PelteLin.REST.DMLSchedule.GetIRSchedule(PelteLin.BeanFactory.Current.nodeStore.store_id);

                if (mListScheduleIR != null)
                {
                    mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
                    // One span, vertical: a single-column list.
                    var staggeredGridLayoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);
                    mRecyclerView.SetLayoutManager(staggeredGridLayoutManager);

                    // The adapter gets the same list object, and this activity becomes each card's
                    // click and long-click listener.
                    mListScheduleRelayAdapter = new ListScheduleIRAdapter(mListScheduleIR, this);
                    mRecyclerView.SetAdapter(mListScheduleRelayAdapter);

                    if (mListScheduleIR.Count > 0)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }

            return false;
        }
    }

    /// <summary>
    /// ListScheduleIR 클래스 
    /// </summary>
    public class ListScheduleIRAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The same list object the activity fetched. The adapter is only built when it is
        /// non-null, so ItemCount can read Count.
        /// </summary>
        List<NodeScheduleIR> _lstScheduleIR;

        /// <summary>
        /// Scheduleview의 부모 클래스 
        /// </summary>
        readonly Schedule myParent;
      
        /// <summary>
        /// 기본 생성자 
        /// </summary>
        /// <param name="items"></param>
        public ListScheduleIRAdapter(List<NodeScheduleIR> items, Schedule pList)
        {
            _lstScheduleIR = items;
            myParent = pList;
        }

        /// <summary>
        /// 클릭 이벤트 
        /// </summary>
        public event EventHandler<int> ItemClick;

        /// <summary>
        /// 뷰홀더 생성하기
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="viewType"></param>
        /// <returns></returns>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView attaches the card itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.relay_schedule_data_card, parent, false);
            ListScheduleIRAdapter2ViewHolder vh = new ListScheduleIRAdapter2ViewHolder(itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The as-cast yields null for any other holder type; the try block then catches the
            // resulting exception.
            ListScheduleIRAdapter2ViewHolder vh = holder as ListScheduleIRAdapter2ViewHolder;
            try
            {
                // The whole bind is inside a try block. A row with a null Comment or a short
                // ActionTime is left partly filled from the recycled view instead of crashing the
                // list.
                // The Tag is reassigned first on every bind, so a recycled card always points at
                // the schedule at its current position. Both click handlers rely on this.
                vh.cardView.Tag = _lstScheduleIR[position];
                // Title is "MAC - controller name" in black.
                vh.txtTitle.Text = string.Format("{0} - {1}", _lstScheduleIR[position].MacAddress, _lstScheduleIR[position].ControllerName);
                vh.txtTitle.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
                vh.txtComment.Text = _lstScheduleIR[position].Comment.ToString();
                // For example, "0930" is shown as "09 : 30".
                vh.txtActionTime.Text = string.Format("{0} : {1}", _lstScheduleIR[position].ActionTime.Substring(0, 2), _lstScheduleIR[position].ActionTime.Substring(2, 2));
                vh.cardView.SetOnLongClickListener(myParent);
                vh.cardView.SetOnClickListener(myParent);
                string strDayOfWeek = _lstScheduleIR[position].DayOfWeek;
                // The stored DayOfWeek string is turned into display text by the shared helper,
                // which the delete dialog also uses.
                string strDayOfWeekset = PelteLin.Common.FuncStateString.DayOfWeekStringFromBinary(strDayOfWeek);
                vh.txtDayOfWeek.Text = strDayOfWeekset;
                vh.cardView.SetOnLongClickListener(myParent);
                vh.cardView.SetOnClickListener(myParent);
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// 평상 수 출력 
        /// </summary>
        public override int ItemCount
        {
            // Counts the list shared with the activity, so it matches the data the adapter was
            // built from.
            get { return _lstScheduleIR.Count; }
        }

        void OnClick(int position)
        {
            // Raises ItemClick with the schedule as sender and the position as the argument;
            // nothing happens when no handler is subscribed.
            if (ItemClick != null)
            {
                ItemClick(_lstScheduleIR[position], position);
            }
        }
    }

    /// <summary>
    /// Looks up the card's child views once per inflated card, so binding does not search the view
    /// tree again.
    /// </summary>
    public class ListScheduleIRAdapter2ViewHolder : RecyclerView.ViewHolder
    {
        public TextView txtTitle { get; private set; }
        public TextView txtComment { get; private set; }
        public TextView txtActionTime { get; private set; }
        public TextView txtDayOfWeek { get; private set; }

        public CardView cardView { get; private set; }
        public LinearLayout layCardView { get; private set; }

        /// <summary>
        /// 클레스 정의
        /// </summary>
        public ListScheduleIRAdapter2ViewHolder(View itemView) : base(itemView)
        {
            // Each property is null if relay_schedule_data_card has no view with that id.
            cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
            layCardView = itemView.FindViewById<LinearLayout>(Resource.Id.layCardView);

            txtTitle = itemView.FindViewById<TextView>(Resource.Id.mTitle);
            txtComment = itemView.FindViewById<TextView>(Resource.Id.mComment);
            txtActionTime = itemView.FindViewById<TextView>(Resource.Id.mActionTime);
            txtDayOfWeek = itemView.FindViewById<TextView>(Resource.Id.mDayOfWeek);
        }
    }
}
