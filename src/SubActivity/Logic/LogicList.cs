/*
 * Lists the automatic-operation logic entries of a gateway picked in a spinner. OnCreate sets up
 * the title bar and swipe refresh, then calls Init. Init fills the spinner from
 * BeanFactory.Current.listGateway, or offers to close when that list is empty. It also creates the
 * LogicListAdapter with drag support. Picking a gateway stores its MAC address in preferences,
 * sets mNodeGateway and calls RefreshList. RefreshList loads that gateway's units and logic
 * entries into BeanFactory.Current and hands them to the adapter. OnResume refreshes only once a
 * gateway has been picked, so the spinner selection must come before any resume-time load.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.Process;
using PelteLin.REST;
using PelteLin.Simple;
using PelteLin.SubActivity.Unit;
using Java.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace PelteLin.SubActivity.Logic
{
	[Activity(Label = "Logic List",
	ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

	public class LogicList : Activity, View.IOnClickListener, IOnLongClickListener
	{
		/// <summary>
		/// This empty list is what the adapter is constructed with; RefreshList later assigns the
		/// adapter's listLogic2 directly rather than filling this list.
		/// </summary>
		private List<NodeLogic2> mListLogic2 = new List<NodeLogic2>();

		private SwipeRefreshLayout mSwipeRefreshLayout;

		public ProgressBar progressBar;
		private LinearLayout layProgressBar;
		private System.Threading.Thread mThread;

		private NodeGateway mNodeGateway;
		private Context mContext;

		/// <summary>
		/// Public so the callback's dragEnabled flag can be set after attaching; Init sets it to
		/// true.
		/// </summary>
		public ItemTouchHelperCallback mItemTouchHelperCallback;
		private AndroidX.RecyclerView.Widget.ItemTouchHelper mItemTouchHelper;
		private LogicListAdapter mListAdapter;
		private ImageView mMenuLeft;
		private ImageView mMenuRight;
		private Spinner cboGateway;
		private AndroidX.RecyclerView.Widget.RecyclerView mRecyclerView;        // recycler view
		private TextView mTxtTitle;
		private ToggleButton swManager;
		private LinearLayout laySort;

		private DeviceControl mDeviceControl;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				SetContentView(Resource.Layout.activity_LogicList);

				mContext = this;

				progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

				mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
				mMenuRight = FindViewById<ImageView>(Resource.Id.menu_right);
				mTxtTitle = FindViewById<TextView>(Resource.Id.txt_title);

				mMenuLeft.SetBackgroundResource(Resource.Drawable.icon_back_white_24dp);
				mMenuRight.SetBackgroundResource(Resource.Drawable.list);

				mTxtTitle.Text = "자동 동작 설정";

				mMenuLeft.Click += BtnMenuLeft_Click;
				mMenuRight.Click += BtnMenuRight_Click;


				mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.id_SwipeRefreshLayout);
				mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

				
				// Init is not awaited and has no await inside, so it runs to completion here; an
				// exception inside it ends up in the returned Task instead of reaching this catch.
				Init();



			}
			catch (Exception ex)
			{
			}
		}

		private async Task Init()
		{
			mDeviceControl = new DeviceControl(this);
			mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

			var mac_address = string.Empty;

			try
			{
				// With no extras this throws and mac_address stays empty, which is then passed to
				// the spinner setup.
				mac_address = Intent.Extras.GetString("mac_address");
			}
			catch (System.Exception ex)
			{
				System.Console.WriteLine(ex.StackTrace);
			}

			laySort = FindViewById<LinearLayout>(Resource.Id.laySort);
			if (laySort != null)
			{
				laySort.Visibility = ViewStates.Gone;
			}

			cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
			cboGateway.ItemSelected += CboGateway_ItemSelected;

			var listGateway = new List<NodeGateway>();
			listGateway = BeanFactory.Current.listGateway;
			// With no gateways, a dialog is shown whose OK button finishes the activity; the
			// recycler setup below still runs.
			if (listGateway.Count > 0)
			{
				// The spinner is passed by ref along with the gateway list and the MAC address
				// taken from the extras.
				FuncControl.SpinnerGatewayList(ref cboGateway, this, listGateway, false, mac_address);
			}
			else
			{
				AlertDialog.Builder dialog = new AlertDialog.Builder(this);
				dialog.SetMessage("정보를 확인 할 수 있는 보드가 존재하지 않습니다.");
				dialog.SetPositiveButton("확인", (senderAlert, args) =>
				{
					Finish();
				});
				dialog.Create();
				dialog.Show();
			}


			// recycler view
			mRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.my_recycler_view);      // recycler view
			// Span count 1 gives a single column.
			AndroidX.RecyclerView.Widget.GridLayoutManager mLayoutManager = new AndroidX.RecyclerView.Widget.GridLayoutManager(this, 1);

			mRecyclerView.SetLayoutManager(mLayoutManager);
			var itmeMargin = new RecyclerDecoration(2);
			mRecyclerView.AddItemDecoration(itmeMargin);

			mListAdapter = new LogicListAdapter(mListLogic2, this);
			mListAdapter.ItemMenuClick += MListEventSettingAdapter_ItemMenuClick;
			mListAdapter.ItemUseFlag += MListEventSettingAdapter_ItemUseFlag;
			mRecyclerView.SetAdapter(mListAdapter);

			// The callback wraps the adapter to provide drag reordering, and attaching it to the
			// RecyclerView activates it.
			mItemTouchHelperCallback = new ItemTouchHelperCallback(mListAdapter);
			mItemTouchHelper = new AndroidX.RecyclerView.Widget.ItemTouchHelper(mItemTouchHelperCallback);
			mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
			mItemTouchHelperCallback.dragEnabled = true;
		}

		private async void SwManager_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			await RefreshList();
		}

		private async void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				// The selected gateway becomes the one RefreshList queries and the one that lets
				// OnResume reload; its MAC is saved under the list_mac_address preference key.
				mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
				FuncSystem.setPreferences(this, PelteLin.Const.eSaveKey.list_mac_address.ToString(), mNodeGateway.mac_address);


				await RefreshList();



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
				// Only a control whose Tag is a NodeModeSetting causes a redraw, and only of the
				// row at that item's position.
				if (((DeviceControl)sender).Tag is NodeModeSetting)
				{
					var nodeItem = ((NodeModeSetting)((DeviceControl)sender).Tag);

					mListAdapter.NotifyItemChanged(nodeItem.position);
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}

		protected override void OnStop()
		{
			base.OnStop();

			if (progressBar != null)
			{
				progressBar.Visibility = ViewStates.Gone;
			}
		}

		protected override void OnPause()
		{
			base.OnPause();

			if (mListAdapter.positionChange == true)
			{
				bool result = false;

				if (result == false)
				{
					FuncLog.Alert(this, "알림 설정을 등록하는데 실패하였습니다.");
				}
			}
		}

		protected override async void OnResume()
		{
			base.OnResume();

			try
			{
				if (FuncSystem.IsRestartApp(this) == true)
				{
					Finish();
				}

				if (mNodeGateway != null)
				{
					await RefreshList();
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}

		private void BtnMenuRight_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Finish sits outside the try, so the activity closes even when SetResult throws.
		/// </summary>
		private void BtnMenuLeft_Click(object sender, EventArgs e)
		{
			FuncSystem.Vibrator(this, 30);

			try
			{
				SetResult(Android.App.Result.Ok);
			}
			catch (System.Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
			Finish();
		}

		#region OnLongClick
		/// <summary>
		/// 단위기기 카드뷰를 길게 터치 했을 때
		/// </summary>
		public bool OnLongClick(View view)
		{
			// Returning true consumes the long press; false is returned only when vibrating
			// throws.
			try
			{
				FuncSystem.Vibrator(this, 100);

				return true;
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}

			return false;
		}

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
		#endregion

		#region OnClick
		/// <summary>
		/// 단위기기 카드뷰 클릭시
		/// </summary>
		public void OnClick(View view)
		{

		}
		#endregion

		/// <summary>
		/// 유닛 카드뷰 원형 텍스트 터치 시
		/// </summary>
		void ShowPopupMenu(View view)
		{
			// The view's Tag must be a NodeModeSetting; for items flagged isManager, delete is
			// disabled unless the current user has manager rights.
			var itemTag = (NodeModeSetting)view.Tag;

			AndroidX.AppCompat.Widget.PopupMenu menu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
			menu.MenuInflater.Inflate(Resource.Menu.menu_list_mode, menu.Menu);

			if (itemTag.isManager == true && BeanFactory.User.UserAuth.Manager == false)
			{
				menu.Menu.FindItem(Resource.Id.action_del).SetEnabled(false);
			}

			menu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListAdapter, itemTag));

			menu.Show();
		}

		private class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
		{
			private readonly LogicList myList;
			private readonly LogicListAdapter myAdapter;
			private readonly NodeModeSetting myItemTag;

			public MyOnMenuItemClickListener(LogicList pActivity, LogicListAdapter adapter, NodeModeSetting itemTag)
			{
				myList = pActivity;
				myAdapter = adapter;
				myItemTag = itemTag;
			}

			public bool OnMenuItemClick(IMenuItem item)
			{
				return false;
			}
		}

		private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
		{
			// The swipe spinner is cleared before loading; progressBar shows the load instead.
			mSwipeRefreshLayout.Refreshing = false;


			await RefreshList();
		}

		/// <summary>
		/// 자동 동작 리스트를 불러옵니다.
		/// </summary>
		private async Task<bool> RefreshList()
		{
			try
			{
				if (progressBar != null)
				{
					progressBar.Visibility = ViewStates.Visible;
				}

				// mNodeGateway must be set by a spinner selection first; if it is null, this
				// access throws, and the catch below logs the error and hides the bar.
				var task = DMLGroup.GetViewListUnitAsync("", mNodeGateway.mac_address, "", "", 3);      


				List<NodeUnit> result = await task;
				BeanFactory.Current.listNodeUnit = result;

				// After the await this runs on the UI thread, and DMLLogic.GetList is called
				// synchronously there.
				BeanFactory.Current.listLogic2 = DMLLogic.GetList(mNodeGateway.mac_address);
				if (BeanFactory.Current.listLogic2 != null)
				{
					if (mListAdapter != null)
					{
						// Both lists are assigned before NotifyDataSetChanged, so the redraw sees
						// units and logic entries from the same load.
						mListAdapter.listLogic2 = BeanFactory.Current.listLogic2;
						mListAdapter.listUnit = BeanFactory.Current.listNodeUnit;



						mListAdapter.NotifyDataSetChanged();

					}

					// Returns true only when at least one logic entry exists; a null or empty list
					// falls through to return false, for example 0 entries gives false.
					if (BeanFactory.Current.listLogic2.Count > 0)
					{
						if (progressBar != null)
						{
							progressBar.Visibility = ViewStates.Gone;
						}

						return true;
					}
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
				if (progressBar != null)
				{
					progressBar.Visibility = ViewStates.Gone;
				}
			}

			// This covers the null and empty paths, which skip the earlier hide.
			if (progressBar != null)
			{
				progressBar.Visibility = ViewStates.Gone;
			}

			return false;
		}

		private void MListEventSettingAdapter_ItemUseFlag(object sender, int e)
		{
			try
			{
				// The sender is the NodeModeSetting row item; manager-owned items return early
				// when the user lacks manager rights.
				var item = (NodeModeSetting)sender;
				if (item.isManager == true)
				{
					if (BeanFactory.User.UserAuth.Manager == false)
					{
						return;
					}
				}
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}

		private void MListEventSettingAdapter_ItemMenuClick(object sender, int e)
		{
		}
	}
}
