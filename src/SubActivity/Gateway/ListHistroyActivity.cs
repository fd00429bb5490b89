/*
 * Shows the Wi-Fi signal history of one gateway, chosen by the "mac_address" intent extra, as a
 * single-column list. OnCreate reads the extra and looks up the gateway node. It then wires the
 * back button and swipe-to-refresh and calls RefreshList, which OnResume, OnActivityResult and the
 * swipe handler also call. RefreshList checks connectivity and fetches the records on a worker
 * thread. It then builds a new ListPowerControllerWifiHistoryAdapter over them. The adapter binds
 * each record into a ListHisotryViewHolder row and reads the activity's public
 * mNodePowerController to decide what the first temperature column shows.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelteLin;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using AndroidX.AppCompat.App;



using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using System.Threading.Tasks;
using PelteLin.Process;
using System.Text;
using static Android.Resource;
using Android.Views.Animations;
using AndroidX.ViewPager2.Widget;
using Android.Graphics;

namespace PelteLin.SubActivity.Gateway
{
	[Activity(Label = "PowerController List Wifi History",
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

	public class ListWifiHistory : Activity
	{
		private AndroidX.RecyclerView.Widget.RecyclerView mRecyclerView;
		/// <summary>
		/// Replaced as a whole on each refresh by the result of DMLGateway.GetWifiHistory; a null
		/// result leaves the list null and keeps the previous adapter in place.
		/// </summary>
		private List<NodeWifiHistory> mListWifiHistory = new List<NodeWifiHistory>();
		private ListPowerControllerWifiHistoryAdapter mListHistoryAdapter;
		private ProgressDialog mProgress;
		private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout mSwipeRefreshLayout;
		private View mView;
		private ListPowerControllerWifiHistoryAdapter mWifiHistoryAdapter;
		/// <summary>
		/// Public because the adapter reads its firmware type while binding rows; it keeps whatever
		/// DMLGateway.GetInformation returned for the MAC address.
		/// </summary>
		public NodeGateway mNodePowerController;
		private ImageView mMenuLeft;
		private ImageView mMenuRight;
		private TextView mTxtTitle;
		/// <summary>
		/// Stays empty until read from the extras; RefreshList passes it to the history query, so
		/// the same gateway is reloaded on every refresh.
		/// </summary>
		private string mMACAddress = string.Empty;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			try
			{
				SetContentView(Resource.Layout.activity_gateway_list_wifi_history);

				// One dialog is shared by every RefreshList call, which shows it on entry and
				// dismisses it on each exit path.
				mProgress = new ProgressDialog(this);
				mProgress.SetMessage("잠시만 기다려 주세요.");

				try
				{
					// Intent.Extras is null when the activity is started without extras, so this
					// throws and the activity finishes; Finish only requests closing, so the rest
					// of OnCreate still runs.
					mMACAddress = Intent.Extras.GetString("mac_address");
					mNodePowerController = DMLGateway.GetInformation(mMACAddress);
				}
				catch (Exception ex)
				{
					System.Console.WriteLine(ex.StackTrace);

					Finish();
				}

				mSwipeRefreshLayout = FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.id_SwipeRefreshLayout);
				mSwipeRefreshLayout.Refresh += _SwipeRefreshLayout_Refresh;

				mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
				mMenuRight = FindViewById<ImageView>(Resource.Id.menu_right);

				mTxtTitle = FindViewById<TextView>(Resource.Id.txt_title);

				mMenuLeft.SetBackgroundResource(Resource.Drawable.icon_back_white_24dp);
				mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);

				mTxtTitle.Text = "Wi-Fi 신호 이력";

				mMenuLeft.Click += BtnMenuLeft_Click; ;

				// OnResume also runs after OnCreate and calls RefreshList again, so a fresh start
				// issues two loads.
				RefreshList(0);
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}
		protected override void OnResume()
		{
			base.OnResume();

			try
			{
				// Finish does not leave this method, so the refresh below still runs when the
				// check is true.
				if (FuncSystem.IsRestartApp(this) == true)
				{
					Finish();
				}

				RefreshList(0);
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}
		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Reloads after any child activity returns, whatever the request or result code.
			RefreshList(0);
		}

		private void BtnMenuLeft_Click(object sender, EventArgs e)
		{
			try
			{
				FuncSystem.Vibrator(this, 30);

				SetResult(Android.App.Result.Ok);
				Finish();
			}
			catch (Exception ex)
			{
				FuncLog.LogWrite(ex);
			}
		}

		#region swipe refresh layout
		/// <summary>
		/// RefreshList is async void and cannot be awaited, so the swipe spinner is cleared at once
		/// and the progress dialog shows the load instead.
		/// </summary>
		private void _SwipeRefreshLayout_Refresh(object sender, EventArgs e)
		{
			RefreshList(0);

			mSwipeRefreshLayout.Refreshing = false;
		}
		#endregion

		/// <summary>
		/// Wi-Fi 신호 이력을 불러 옵니다.
		/// </summary>
		private async void RefreshList(int pWaitMiliseconds = 0)
		{
			// Every caller passes 0, so the delay branch below is skipped; a positive value keeps
			// the dialog up that many milliseconds after the list is bound.
			try
			{
				mProgress.Show();

				// When the connectivity check fails, an alert is shown and the method returns
				// before fetching, so the list on screen is left unchanged.
				bool isNetworkOn = await FuncNetwork.isGetDateTimeAsync();
				if (isNetworkOn == false)
				{
					FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");

					if (mProgress != null && mProgress.IsShowing == true)
					{
						mProgress.Dismiss();
					}

					return;
				}

				// Task.Run moves the synchronous GetWifiHistory call off the UI thread; the await
				// resumes on the UI thread, where the views below are touched.
				mListWifiHistory = await Task.Run((() =>
				{
					return DMLGateway.GetWifiHistory(mMACAddress);
				}));

				if (mListWifiHistory != null)
				{
					// The layout manager and adapter are recreated on each successful load instead
					// of notifying the existing adapter; span count 1 with vertical orientation
					// gives one column.
					mRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.my_recycler_view);      // recycler view
					StaggeredGridLayoutManager mLayoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);                         // layout manager
					mRecyclerView.SetLayoutManager(mLayoutManager);

					mListHistoryAdapter = new ListPowerControllerWifiHistoryAdapter(mListWifiHistory, this);
					mRecyclerView.SetAdapter(mListHistoryAdapter);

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

			// Reached both after success and after a caught exception, so the dialog never stays
			// open after an error.
			if (mProgress != null && mProgress.IsShowing == true)
			{
				mProgress.Dismiss();
			}
		}
	}

	/// <summary>
	/// Binds a list of NodeWifiHistory records to rows and keeps the owning activity, so it can
	/// read that activity's gateway firmware type.
	/// </summary>
	public class ListPowerControllerWifiHistoryAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
	{
		private List<NodeWifiHistory> mListHistory;
		private readonly ListWifiHistory myListHistory;

		/// <summary>
		/// Raised by OnClick with the history record itself as sender and the row position as the
		/// argument.
		/// </summary>
		public event EventHandler<int> ItemClick;

		public ListPowerControllerWifiHistoryAdapter(List<NodeWifiHistory> items, ListWifiHistory listHistory)
		{
			mListHistory = items;
			myListHistory = listHistory;
		}

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, Int32 viewType)
		{
			// Inflates with attachToRoot false because the RecyclerView attaches the row itself.
			View row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.content_gateway_WifiHistory_item, parent, false);
			ListHisotryViewHolder vh = new ListHisotryViewHolder(row, OnClick);

			return vh;
		}

		public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, Int32 position)
		{
			var lineHolder = holder as ListHisotryViewHolder;

			lineHolder.txtDateTime.Text = mListHistory[position].txnDTTM;
			lineHolder.imgNetworkStrength.SetImageResource(mListHistory[position].imageId);
			// The RSSI gets a leading space, so -67 is shown as " -67".
			lineHolder.txtRSSI.Text = string.Format(" {0}", mListHistory[position].rssi.ToString());

			lineHolder.txtTemperature1.Text = string.Empty;
			lineHolder.txtTemperature2.Text = string.Empty;
			lineHolder.txtTemperature3.Text = string.Empty;
			lineHolder.txtTemperature4.Text = string.Empty;

			// For SA_IR1 firmware the record's temperature1 is overwritten with temperature2 in
			// the list itself, so both columns show temperature2; for example 21.0 and 24.3 become
			// 24.3 and 24.3.
			if (myListHistory.mNodePowerController.eFirmwareVersionType == Const.eFirmwareType.SA_IR1)
			{
				mListHistory[position].temperature1 = mListHistory[position].temperature2;
			}

			// The "0.0" format gives one decimal place, so 23.46 is shown as "23.5" and 7 as
			// "7.0".
			lineHolder.txtTemperature1.Text = string.Format("{0:0.0}", mListHistory[position].temperature1);
			lineHolder.txtTemperature2.Text = string.Format("{0:0.0}", mListHistory[position].temperature2);
			lineHolder.txtTemperature3.Text = string.Format("{0:0.0}", mListHistory[position].temperature3);
			lineHolder.txtTemperature4.Text = string.Format("{0:0.0}", mListHistory[position].temperature4);

			// The record is stored on the card and the holder so that later handlers can get back
			// to the bound item.
			lineHolder.cardView.Tag = mListHistory[position];
			lineHolder.NodeItem = mListHistory[position];
		}

		#region click event handling
		public override int ItemCount
		{
			// The adapter is only built over a non-null list, so Count is always available here.
			get { return mListHistory.Count; }
		}

		void OnClick(int position)
		{
			if (ItemClick != null)
			{
				ItemClick(this.mListHistory[position], position);
			}
		}
		#endregion
	}

	/// <summary>
	/// Looks up each child view once per inflated row, so binding only assigns values.
	/// </summary>
	public class ListHisotryViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
	{
		public TextView txtDateTime { get; private set; }
		public TextView txtRSSI { get; private set; }

		public TextView txtTemperature1 { get; private set; }
		public TextView txtTemperature2 { get; private set; }
		public TextView txtTemperature3 { get; private set; }
		public TextView txtTemperature4 { get; private set; }

		public ImageView imgNetworkStrength { get; private set; }

		public AndroidX.CardView.Widget.CardView cardView { get; private set; }

		/// <summary>
		/// Assigned in OnBindViewHolder and changes whenever the row is recycled for another
		/// position.
		/// </summary>
		public NodeWifiHistory NodeItem { get; set; }

		public ListHisotryViewHolder(View view, Action<int> listener) : base(view)
		{
			cardView = view.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardview);

			txtDateTime = view.FindViewById<TextView>(Resource.Id.txtDateTime);
			imgNetworkStrength = view.FindViewById<ImageView>(Resource.Id.imgNetworkStrength);
			txtRSSI = view.FindViewById<TextView>(Resource.Id.txtRSSI);
			txtTemperature1 = view.FindViewById<TextView>(Resource.Id.txtTemp1);
			txtTemperature2 = view.FindViewById<TextView>(Resource.Id.txtTemp2);
			txtTemperature3 = view.FindViewById<TextView>(Resource.Id.txtTemp3);
			txtTemperature4 = view.FindViewById<TextView>(Resource.Id.txtTemp4);
			imgNetworkStrength = view.FindViewById<ImageView>(Resource.Id.imgNetworkStrength);
		}
	}
}
