using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Widget;
using PelteLin.Adapters;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Process;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.SubActivity.Fragments;
using static Android.Widget.AdapterView;

namespace PelteLin
{
    /// <summary>
    /// Main screen: the user's groups in a spinner and a ViewPager2 with one ListMainGroup page per
    /// group. Card taps and long presses of the pages' adapters come here.
    /// </summary>
    [Activity(Label = "리모트샵2", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : AndroidX.AppCompat.App.AppCompatActivity, IOnClickListener, IOnLongClickListener
    {
        public ProgressBar progressBar;
        public ImageView mMenuLeft;
        public ViewPager2 mViewPager;
        public Spinner mCboGroup;

        public List<NodeUnit> mListUnitCurrent = new List<NodeUnit>();
        public Const.eWorkMode mWorkMode = Const.eWorkMode.ACTION;
        public bool mGetGroupList = false;

        private ViewPager2Adapter mViewPager2Adapter;
        private DeviceControl mDeviceControl;
        private PageChangeCallback mPageChangeCallback;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_main);

            try
            {
                BeanFactory.Current.MainActivity = this;
                BeanFactory.activity = this;

                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                mViewPager = FindViewById<ViewPager2>(Resource.Id.viewPager);
                mCboGroup = FindViewById<Spinner>(Resource.Id.cboGroup);

                mMenuLeft.Click += BtnMenuLeft_Click;
                mCboGroup.ItemSelected -= MCboGroup_ItemSelected;
                mCboGroup.ItemSelected += MCboGroup_ItemSelected;

                mPageChangeCallback = new PageChangeCallback(this);
                mViewPager.RegisterOnPageChangeCallback(mPageChangeCallback);

                // The cards of every page use this instance for their commands; when a command
                // finishes, the shown page reloads so its cards show the new state.
                mDeviceControl = new DeviceControl(this);
                BeanFactory.Current.DeviceControl = mDeviceControl;
                mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

                ReadNotifyExtras();

                // ExtDevice.List clears listGroup before it opens this screen, so the groups are
                // fetched again; otherwise the list fetched at sign-in is shown.
                if (BeanFactory.Current.listGroup == null)
                {
                    await getGroupList();
                }
                else
                {
                    mGetGroupList = true;
                    DisplayGroupList();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// A tapped push notification carries its ids as extras; its group becomes the shown one.
        /// </summary>
        private void ReadNotifyExtras()
        {
            try
            {
                if (this.Intent == null || this.Intent.Extras == null)
                {
                    return;
                }

                string notify_group_id = this.Intent.Extras.GetString("notify_group_id");
                string notify_cctv_id = this.Intent.Extras.GetString("notify_cctv_id");

                if (notify_cctv_id != null && notify_cctv_id != string.Empty)
                {
                    BeanFactory.NotificationInfo.cctv_id = notify_cctv_id;
                }
                if (notify_group_id != null && notify_group_id != string.Empty)
                {
                    BeanFactory.NotificationInfo.group_id = notify_group_id;

                    if (BeanFactory.Current.nodeGroup == null)
                    {
                        BeanFactory.Current.nodeGroup = new NodeGroup();
                    }
                    BeanFactory.Current.nodeGroup.groupID = notify_group_id;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Reloads BeanFactory.Current.listGroup from the server and rebuilds the group spinner and
        /// pages.
        /// </summary>
        public async Task getGroupList()
        {
            try
            {
                progressBar.Visibility = ViewStates.Visible;

                List<NodeGroup> listGroup = await DMLGroup.GetListAsync(BeanFactory.User.UserID, "");
                if (listGroup == null)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                BeanFactory.Current.listGroup = listGroup;
                mGetGroupList = true;

                DisplayGroupList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            finally
            {
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// One ListMainGroup page per group; the spinner shows the group of BeanFactory.Current.nodeGroup
        /// when it is still in the list, else the first one.
        /// </summary>
        private void DisplayGroupList()
        {
            try
            {
                List<NodeGroup> listGroup = BeanFactory.Current.listGroup;

                mViewPager2Adapter = new ViewPager2Adapter(this);
                for (int i = 0; i < listGroup.Count; i++)
                {
                    mViewPager2Adapter.AddFragment(new ListMainGroup(listGroup[i].groupID, i), listGroup[i].groupName);
                }
                mViewPager.Adapter = mViewPager2Adapter;

                int position = 0;
                if (BeanFactory.Current.nodeGroup != null)
                {
                    position = Math.Max(0, listGroup.FindIndex(n => n.groupID == BeanFactory.Current.nodeGroup.groupID));
                }

                ArrayAdapter<NodeGroup> adapter = new ArrayAdapter<NodeGroup>(this, Android.Resource.Layout.SimpleSpinnerItem, listGroup);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                mCboGroup.Adapter = adapter;
                mCboGroup.SetSelection(position);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Picking a group turns the pager to its page; the page then loads its cards.
        /// </summary>
        private void MCboGroup_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                BeanFactory.Current.nodeGroup = (NodeGroup)mCboGroup.SelectedItem;

                if (mViewPager.CurrentItem != e.Position)
                {
                    mViewPager.CurrentItem = e.Position;
                }
                else
                {
                    ShowPage(e.Position);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private async void ShowPage(int pPosition)
        {
            try
            {
                if (mViewPager2Adapter == null || pPosition < 0 || pPosition >= mViewPager2Adapter.ItemCount)
                {
                    return;
                }

                if (mCboGroup.SelectedItemPosition != pPosition)
                {
                    mCboGroup.SetSelection(pPosition);
                    return;
                }

                ListMainGroup listMainGroup = (ListMainGroup)mViewPager2Adapter.GetItem(pPosition);
                BeanFactory.Current.listMainGroup = listMainGroup;
                listMainGroup.PageSelected();

                progressBar.Visibility = ViewStates.Visible;
                await listMainGroup.RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void MDeviceControl_ControlComplete(object sender, bool e)
        {
            try
            {
                if (BeanFactory.Current.listMainGroup != null)
                {
                    BeanFactory.Current.listMainGroup.RefreshList(false);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, mMenuLeft);
                popupMenu.Inflate(Resource.Menu.menu_main);
                popupMenu.MenuItemClick += PopupMenu_MenuItemClick;
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void PopupMenu_MenuItemClick(object sender, AndroidX.AppCompat.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                Intent intent = null;
                switch (e.Item.ItemId)
                {
                    case Resource.Id.menu_main_gateway: intent = new Intent(this, typeof(SubActivity.Gateway.List)); break;
                    default:
                        break;
                }
                if (intent != null)
                {
                    StartActivityForResult(intent, 0);
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // A screen opened from here may have changed the groups or their units.
                await getGroupList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
        }

        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
        }

        /// <summary>
        /// Keeps the spinner on the page the pager shows.
        /// </summary>
        private class PageChangeCallback : ViewPager2.OnPageChangeCallback
        {
            private readonly MainActivity mMainActivity;

            public PageChangeCallback(MainActivity pMainActivity)
            {
                mMainActivity = pMainActivity;
            }

            public override void OnPageSelected(int position)
            {
                base.OnPageSelected(position);
                mMainActivity.ShowPage(position);
            }
        }
    }
}
