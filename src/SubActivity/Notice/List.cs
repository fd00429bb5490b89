/*
 * Shows notices in an expandable list and marks a notice as read the first time an unread one is
 * expanded. OnCreate builds the progress dialog, the list and the top bar, then starts
 * RefreshList, which loads notices on a pool thread and binds a new adapter. Expanding an unread
 * group updates readYN in mNoticeList, reports it through DMLNotice.NoticeRead and sets mISExpand.
 * From then on, each collapse rebuilds the adapter from the same mNoticeList.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;

using PelteLin.Models;
using PelteLin.Common;
using PelteLin.REST;
using PelteLin.Adapters;
using Android.Views.InputMethods;


namespace PelteLin.SubActivity.Notice
{
    [Activity(Label = "ListNotice")]
    public class List : Android.App.Activity
    {
        #region 전역변수
        /// <summary>
        /// Shared by RefreshList, which replaces it, and the expand and collapse handlers, which
        /// index into it by group position.
        /// </summary>
        List<NodeNotice> mNoticeList = new List<NodeNotice>();
        /// <summary>
        /// Shown while RefreshList runs; dismissed at the end of RefreshList and in OnStop.
        /// </summary>
        ProgressDialog mProgress;

        private ExpandableListView mExListView;
        /// <summary>
        /// Set true after the first unread notice is expanded and never reset. After that, every
        /// collapse rebuilds the adapter.
        /// </summary>
        private bool mISExpand = false;

        // Nav Top - Setting Field
        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;
        #endregion

        #region 기본 EVENT
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Create your application here
                SetContentView(Resource.Layout.layout_setting_notice);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");


                mExListView = (ExpandableListView)FindViewById(Resource.Id.listView);
                mExListView.GroupCollapse += _ExListView_GroupCollapse;
                mExListView.GroupExpand += _ExListView_GroupExpand;


                mMenuLeft = (ImageView)FindViewById(Resource.Id.topMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.topMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTopMenuTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.menu_back);
                // The right icon is made transparent and gets no click handler.
                mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);

                mTxtTitle.Text = "공지사항";

                mMenuLeft.Click += BtnMenuLeft_Click;

                // RefreshList is async void, so OnCreate returns before the notices arrive.
                this.RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        protected override void OnResume()
        {
            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            base.OnResume();
        }
        #endregion

        #region 버튼 이벤트
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                // The result is set before Finish, which is when it is taken for the caller.
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnPrev_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);

            this.Finish();
        }
        private void _SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            RefreshList();
        }
        #endregion

        #region 일반 Method
        protected override void OnStop()
        {
            base.OnStop();

            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }
        /// <summary>
        /// pWaitMiliseconds keeps the dialog up for that long after the adapter is set. For
        /// example, RefreshList(500) binds the list and then waits 500 ms before dismissing. A null
        /// result keeps the previous adapter.
        /// </summary>
        private async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                mProgress.Show();

                var task = Task.Run(() =>
                {
                    return DMLNotice.GetNoticeList();
                });

                mNoticeList = await task;
                if (mNoticeList != null)
                {
                    mExListView.SetAdapter(new ListNoticeAdapter(this, mNoticeList));

                    if (pWaitMiliseconds > 0)
                    {
                        await Task.Delay(pWaitMiliseconds);
                    }
                } 
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Outside the try, so the dialog is dismissed after both success and a logged
            // exception.
            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Rebuilding the adapter redraws the groups from mNoticeList, including the readYN values
        /// changed on expand.
        /// </summary>
        void _ExListView_GroupCollapse(object sender, ExpandableListView.GroupCollapseEventArgs e)
        {
            if (mISExpand)
            {
                mExListView.SetAdapter(new ListNoticeAdapter(this, mNoticeList));
            }
        }

        /// <summary>
        /// e.GroupPosition indexes mNoticeList directly, which holds because the adapter is built
        /// from that same list. NoticeRead is called on the UI thread and is not awaited.
        /// </summary>
        void _ExListView_GroupExpand(object sender, ExpandableListView.GroupExpandEventArgs e)
        {
            if (!mNoticeList[e.GroupPosition].readYN)
            {
                mNoticeList[e.GroupPosition].readYN = true;
                DMLNotice.NoticeRead(mNoticeList[e.GroupPosition].noticeDTTM);

                mISExpand = true;
            }
        }

        void _ExListView_ChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
        {

        }

        void _ExListView_GroupClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {

        }

        #endregion
    }
}
