/*
 * Shows the external access-control devices fetched from the server as a single-column list and
 * lets the user register new ones and manage each one. OnCreate shows a progress dialog and posts
 * Init 200 ms later on the main looper; Init wires the title bar, the recycler view, its adapter
 * and a touch helper. OnResume, OnActivityResult and pull-to-refresh all reload through
 * RefreshList, which first checks server reachability, then saves any pending reorder from the
 * adapter, then swaps in the fetched list. Registration runs from the right title-bar button
 * through QRCodeScan into RegisterExtDevice, which on success records the new group id and
 * restarts MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.AppCompat.Widget;

using Newtonsoft.Json;

using ZXing;
using ZXing.Mobile;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;

namespace PelteLin.SubActivity.ExtDevice
{
    /// <summary>
    /// Passed as `this` to ListGatewayAdapter, so the adapter can call back into OnLongClick and
    /// OnClick at the end of the class.
    /// </summary>
    [Activity(Label = "ExtDevice List")]
    public class List : Activity, IOnLongClickListener, IOnClickListener
    {
        /// <summary>
        /// One dialog shared by Init, RefreshList and RegisterExtDevice; every dismiss is guarded
        /// by an IsShowing check so overlapping flows do not dismiss a dialog that is already
        /// closed.
        /// </summary>
        ProgressDialog mProgress;
        SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Starts empty so the adapter built in Init has a non-null list before the first fetch.
        /// RefreshList replaces this reference rather than filling it, so it must also hand the new
        /// list to the adapter.
        /// </summary>
        List<NodeGateway> mListNodeGateway = new List<NodeGateway>();
        ImageView mMenuLeft, mMenuRight;
        RecyclerView mRecyclerView;
        TextView mTxtTitle;
        View mView;

        /// <summary>
        /// Holds the displayed list in mListGateway and a positionChange flag; when the flag is
        /// set, RefreshList and OnStop save mListGateway's order with SetGatewayList and clear the
        /// flag.
        /// </summary>
        ListGatewayAdapter mGatewayAdapter;

        /// <summary>
        /// Built in Init from a callback that wraps the adapter, so touch gestures on the recycler
        /// view act on that adapter.
        /// </summary>
        ItemTouchHelper mItemTouchHelper;

        /// <summary>
        /// Kept as a field so the manual-entry button on the scan overlay can cancel the scan that
        /// is still running.
        /// </summary>
        MobileBarcodeScanner mScanner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The inflated root is kept so the pull-to-refresh handler can use its Context for
            // alerts.
            mView = LayoutInflater.From(this).Inflate(Resource.Layout.subact_extdevice_list, null);
            SetContentView(mView);

            // 진행상태 갱신
            mProgress = new ProgressDialog(this);
            mProgress.SetMessage("잠시만 기다려 주세요.");

            swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

            // The progress dialog is shown now and dismissed at the end of Init. Posting Init 200
            // ms later lets OnCreate return and the dialog draw first. OnResume runs RefreshList
            // before this post fires, which is why RefreshList tolerates a null adapter.
            mProgress.Show();
            Handler handler = new Handler(Looper.MainLooper);
            Action action = () =>
            {
                Init();
            };
            handler.PostDelayed(action, 200);
        }

        /// <summary>
        /// Has no awaits, so it runs synchronously on the main thread. Any failure while wiring
        /// views is logged, and the progress dialog is dismissed either way.
        /// </summary>
        async void Init()
        {
            try
            {
                mTxtTitle = FindViewById<TextView>(Resource.Id.txt_title);

                mMenuLeft = FindViewById<ImageView>(Resource.Id.menu_left);
                mMenuRight = FindViewById<ImageView>(Resource.Id.menu_right);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_titlebar_back);
                mMenuRight.SetBackgroundResource(Resource.Drawable.ic_add_room);

                mTxtTitle.Text = "출입통제기 관리";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewGateway);

                // A staggered grid with one span in vertical orientation lays items out as a plain
                // vertical list.
                StaggeredGridLayoutManager mLayoutManager = new StaggeredGridLayoutManager(1, StaggeredGridLayoutManager.Vertical);

                mRecyclerView.SetLayoutManager(mLayoutManager);

                mGatewayAdapter = new ListGatewayAdapter(mListNodeGateway, this);
                mGatewayAdapter.ItemClick += MGatewayAdapter_ItemClick;
                mGatewayAdapter.ItemMenuClick += MGatewayAdapter_ItemMenuClick;
                mRecyclerView.SetAdapter(mGatewayAdapter);

                // The callback receives the adapter so that drag or swipe gestures handled by
                // ItemTouchHelper operate on the adapter's list.
                var callback = new ItemTouchHelperCallback(mGatewayAdapter);
                mItemTouchHelper = new ItemTouchHelper(callback);
                mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// The right title-bar button gives haptic feedback, then runs the scan-and-register flow;
        /// anything thrown along that flow and not caught deeper is logged here.
        /// </summary>
        async void BtnMenuRight_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);
                await QRCodeScan();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Two paths lead to RegisterExtDevice: the camera scan result, or a code typed after
        /// pressing the overlay's input button. The method ends by returning string.Empty, and its
        /// work is done through RegisterExtDevice, not through the returned value.
        /// </summary>
        async Task<string> QRCodeScan()
        {
            string qrcode;
            try
            {
                qrcode = string.Empty;

                var alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                var imm = (InputMethodManager)GetSystemService(InputMethodService);
                Dialog dialog = new Dialog(this);

                // The ZXing mobile scanner is initialized with the Application before a scanner
                // instance is created.
                MobileBarcodeScanner.Initialize(Application);
                mScanner = new MobileBarcodeScanner();

                // With a custom overlay, the layout set on CustomOverlay below is drawn over the
                // camera preview instead of the default one.
                mScanner.UseCustomOverlay = true;

                //アプリ内に持っているxmlをインフレートしCustomViewに指定する。
                View customView = LayoutInflater.FromContext(this).Inflate(Resource.Layout.activity_gateway_qrcode_input, null);

                //カスタムビュー内のButton取得しリスナー登録
                Button button = customView.FindViewById<Button>(Resource.Id.btnInput);

                // Manual entry first cancels the camera scan, then asks for the code. An empty
                // answer is treated as cancellation: a notice is shown and nothing is registered.
                button.Click += async (object sender, EventArgs e) =>
                {
                    mScanner.Cancel();
                    qrcode = await FuncLog.AlertStringAsync(this, "제품 코드 입력", "QR코드 상단의 코드 입력", "", "QR코드");

                    if (qrcode == string.Empty)
                    {
                        await FuncLog.AlertAsync(this, "알림", "제품 코드 입력이 취소되었습니다.");

                        return;
                    }

                    await RegisterExtDevice(qrcode);
                };

                mScanner.CustomOverlay = customView;

                // AutoRotate is off, so the scanner does not try rotated orientations of the
                // image.
                MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions { AutoRotate = false };

                var mScanResult = await mScanner.Scan(options);
                FuncLog.ToastLong(BeanFactory.activity, mScanResult.Text);

                qrcode = mScanResult.Text;

                // Scanned text containing "mac=" is cut to what follows it; for "xyz?mac=ABC123",
                // IndexOf returns 4 and Substring(8) leaves "ABC123". Text without the marker is
                // used whole.
                var index = qrcode.IndexOf("mac=");
                if (index >= 0)
                {
                    qrcode = qrcode.Substring(index + 4);
                }

                await RegisterExtDevice(qrcode);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates the code, looks it up on the server, asks for a unique dashboard name,
        /// confirms re-registration of a known device, then adds it to the current store. Every
        /// abort path shows an alert and returns without registering.
        /// </summary>
        async Task RegisterExtDevice(string pData)
        {
                // QR 코드 분석
                string regSerial = pData;

                // Codes of 0 or more than 20 characters are rejected before any server call; a
                // 21-character code goes straight to the error alert in the else branch.
                if (regSerial.Length >= 1 && regSerial.Length <= 20)
                {
                    Task<NodeResult> task = DMLGateway.GetQRCodeInformation(regSerial);
                    NodeResult value = await task;

                    string result, mac;

                    Const.Result rst;
                    // A null table or zero rows means the server does not know this code, and it
                    // gets the same error alert as a bad length. Only the first row is read.
                    if (value.dataTable != null && value.dataTable.Rows.Count > 0)
                    {
                        DataRow row = value.dataTable.Rows[0];

                        string groupName = row["group_name"].ToString();
                        mac = row["mac"].ToString();

                        // An empty group_name falls back to a label built from the raw code, which
                        // becomes the prefilled text of the name prompt.
                        if (groupName == "")
                        {
                            groupName = $"외부기기({pData})";
                        }

                        // 대쉬보드 이름 지정
                        while (true)
                        {
                            // The prompt repeats until the entered name matches no groupName in
                            // the current group list, compared exactly. An empty answer aborts the
                            // registration.
                            result = await FuncLog.AlertStringAsync(this, "대시보드 이름 입력", $"사용하실 대시보드 이름을 입력하세요.", groupName, "대시보드 이름");
                            if (result == string.Empty)
                            {
                                await FuncLog.AlertAsync(this, "알림", "제품 등록이 취소되었습니다.");

                                return;
                            }

                            NodeGroup group = BeanFactory.Current.listGroup.Find(n => n.groupName == result);

                            if (group == null)
                            {
                                break;
                            }

                            await FuncLog.AlertAsync(this, "알림", "이미 사용 중인 대시보드 이름입니다.\r\n사용하지 않는 이름으로 입력하세요.");
                        }

                        groupName = result;

                        // 등록된 게이트 웨이인 경우
                        NodeGateway odlGateway = BeanFactory.Current.listGateway.Find(n => n.mac_address == mac);

                        bool bResult;

                        if (odlGateway != null)
                        {
                            bResult = await FuncLog.AlertSelectAsync(this, "확인", "이미 등록된 제어기입니다." +
                                                                          "\r\n다시 등록하시면 설정된 정보가 삭제됩니다." +
                                                                          "\r\n그래도 다시 등록 하시겠습니까?", "확인", "취소");

                            if (!bResult)
                            {
                                await FuncLog.AlertAsync(this, "알림", "제품 등록이 취소되었습니다.");

                                return;
                            }
                        }

                        // The shared dialog now carries the registration message and stays up
                        // until the server reply is handled below.
                        mProgress.SetMessage("제품을 등록 중입니다.");
                        mProgress.Show();

                        // The device is added under the serial as entered, the chosen dashboard
                        // name and the current store's id.
                        Task<Const.Result> result1 = DMLExtDevice.AddControllerQRCodeAsync(regSerial, groupName, BeanFactory.Current.nodeStore.store_id);
                        rst = await result1;

                        // On success, the follow-up runs 1000 ms later on the main looper. It
                        // stores group_id from the reply in the shared nodeGroup, sets listGroup
                        // to null, opens MainActivity and finishes this screen, dismissing the
                        // progress dialog last.
                        if (rst.result)
                        {
                            Handler handler = new Handler(Looper.MainLooper);
                            Action action = () =>
                            {
                                FuncLog.ToastShort(this, "제품 등록이 완료 되었습니다.");

                                // 등록이 완료된 그룹
                                string groupid = rst.dic["group_id"].ToString();
                                BeanFactory.Current.nodeGroup.groupID = groupid;

                                BeanFactory.Current.listGroup = null;

                                // 메인화면으로 이동
                                Intent intent = new Intent(this, typeof(MainActivity));
                                StartActivityForResult(intent, 0);
                                Finish(); // mActivity 종료 필요

                                if (mProgress != null && mProgress.IsShowing)
                                {
                                    mProgress.Dismiss();
                                }
                            };
                            handler.PostDelayed(action, 1000);
                        }
                        else
                        {
                            // On failure, the progress dialog is closed first so the server's
                            // message alert is not hidden behind it.
                            if (mProgress != null && mProgress.IsShowing)
                            {
                                mProgress.Dismiss();
                            }

                            FuncLog.Alert(this, rst.message);
                        }
                    }
                    else
                    {
                        await FuncLog.AlertAsync(this, "에러", "등록 할 수 없는 제품 코드 입니다.");

                        return;
                    }
                }
                else
                {
                    await FuncLog.AlertAsync(this, "에러", "등록 할 수 없는 제품 코드 입니다.");

                    return;
                }
        }

        /// <summary>
        /// The adapter raises this with the row's menu icon as sender, and the cast requires it to
        /// be an ImageView. ShowPopupMenu then reads the item from that view's Tag.
        /// </summary>
        void MGatewayAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                ImageView temp = (ImageView)sender;
                ShowPopupMenu(temp);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Any item tap opens Gateway.Add with no item data. Its result comes back through
        /// OnActivityResult, which reloads the list.
        /// </summary>
        void MGatewayAdapter_ItemClick(object sender, int e)
        {
            try
            {
                FuncSystem.Vibrator(this);

                Intent intent = new Intent(this, typeof(Gateway.Add));
                StartActivityForResult(intent, 0);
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
                // The list is reloaded on every resume, including the first one right after
                // OnCreate, before Init has created the adapter.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                RefreshList();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        protected override void OnStop()
        {
            // 제어기 위치 정보가 변경된 경우
            try
            {
                // A pending reorder is saved before the activity stops. If the stop happens before
                // Init has created the adapter, the resulting exception is caught and logged.
                if (mGatewayAdapter.positionChange)
                {
                    DMLExtDevice.SetGatewayList(mGatewayAdapter.mListGateway);
                    mGatewayAdapter.positionChange = false;
                }
            }
            catch(Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnStop();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // Any result from a child screen reloads the list, whatever the request or result
            // code.
            base.OnActivityResult(requestCode, resultCode, data);

            RefreshList();
        }

        void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);

                // -1 is the value of Result.Ok; Result.Canceled is 0.
                SetResult((Android.App.Result)(-1));    // 0이 MainActivity에 가지 않도록 지정
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 화면 아래로 당김시 발생
        /// </summary>
        async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                // The server reachability check runs first. On failure, the spinner is stopped and
                // an alert shown.
                bool success = await PelteLin.Common.FuncNetwork.isGetDateTimeAsync();

                // 서버와 통신이 원할하지 않은 경우
                if (!success)
                {
                    swipeRefreshLayout.Refreshing = false;
                    FuncLog.Alert(mView.Context, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    return;
                }

                // RefreshList is async void and is not awaited, so the spinner is cleared right
                // away while the reload continues behind its own progress dialog. Exceptions here
                // are swallowed without logging.
                RefreshList(0);
            }
            catch (Exception)
            {

            }

            swipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// The order of steps matters: reachability check, then saving a pending reorder, then
        /// fetching. The fetched order therefore already reflects the user's last rearrangement.
        /// The progress dialog is dismissed on every exit path.
        /// </summary>
        async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                mProgress.Show();

                bool success = await PelteLin.Common.FuncNetwork.isGetDateTimeAsync();

                // 서버와 통신이 원할하지 않은 경우
                if (!success)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");

                    if (mProgress != null && mProgress.IsShowing)
                    {
                        mProgress.Dismiss();
                    }
                    return;
                }

                // 제어기 위치 정보가 변경된 경우
                if (mGatewayAdapter != null)
                {
                    if (mGatewayAdapter.positionChange)
                    {
                        DMLExtDevice.SetGatewayList(mGatewayAdapter.mListGateway);
                        mGatewayAdapter.positionChange = false;
                    }
                }

                // 서버의 게이트웨이 목록 요청
                Task<List<NodeGateway>> result = DMLExtDevice.GetListAsync();
                mListNodeGateway = await result;

                // A null result keeps the list on screen unchanged. Otherwise the adapter gets the
                // same list reference and redraws every row.
                if (mListNodeGateway != null && mGatewayAdapter != null)
                {
                    mGatewayAdapter.mListGateway = mListNodeGateway;
                    mGatewayAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }

        void ShowPopupMenu(View view)
        {
            // The tapped view's Tag must hold the row's NodeGateway; the cast throws otherwise,
            // and the caller logs it.
            NodeGateway item = (NodeGateway)view.Tag;

            AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);

            // menu_gatewaylist.xml 파일을 메뉴팝업으로
            popupMenu.MenuInflater.Inflate(Resource.Menu.menu_gatewaylist, popupMenu.Menu);

            // Delete is offered only when the user's Setup flag is on. The entry-management item
            // is offered only to users with Manager or Operation rights.
            if (BeanFactory.User.Setup)
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_delete).SetVisible(true);
            }
            else
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_delete).SetVisible(false);
            }

            if (BeanFactory.User.UserAuth.Manager || BeanFactory.User.UserAuth.Operation)
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_ExitProgram).SetVisible(true);
            }
            else
            {
                popupMenu.Menu.FindItem(Resource.Id.menu_ExitProgram).SetVisible(false);
            }
            
            // The listener receives this activity, so child screens it starts return their results
            // to List.OnActivityResult.
            popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mGatewayAdapter, item));

            popupMenu.Show();
        }

        #region Menu 팝업 클릭 리스너
        /// <summary>
        /// Handles popup choices for one row. It keeps the activity for context and navigation, the
        /// adapter, the row's item, and its own progress dialog, separate from the activity's one.
        /// </summary>
        class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
        {
            readonly List myList;
            readonly ListGatewayAdapter myAdapter;
            readonly NodeGateway myItemTag;
            ProgressDialog mProgress;

            public MyOnMenuItemClickListener(List pActivity, ListGatewayAdapter adapter, NodeGateway itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            public bool OnMenuItemClick(IMenuItem item)
            {
                // On every click, a new progress dialog, intent, alert builder, input manager,
                // layout, spinner, edit text and dialog are created up front. The switch then
                // replaces or uses the ones each case needs.
                mProgress = new ProgressDialog(myList);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                Intent intent = new Intent(myList, typeof(Gateway.Update));

                FuncSystem.Vibrator(myList);

                var alert = new Android.App.AlertDialog.Builder(myList);
                var imm = (InputMethodManager)myList.GetSystemService(InputMethodService);

                LinearLayout linearLayout = new LinearLayout(myList);
                Spinner mySpinner = new Spinner(myList);

                EditText edtPassword = new EditText(this.myList);

                Dialog dialog = new Dialog(myList);

                switch (item.ItemId)
                {
                    // 정보변경
                    case Resource.Id.menu_edit:  
                        // Edit and delete open the same Gateway.Update screen with the device's
                        // mac_address. They differ only in the mode string, UPDATE or DELETE.
                        intent = new Intent(myList, typeof(Gateway.Update));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        intent.PutExtra("mode", Const.eMode.UPDATE.ToString());
                        myList.StartActivityForResult(intent, 0); ;
                        break;

                    // 메모
                    case Resource.Id.menu_memo:
                        intent = new Intent(myList, typeof(Gateway.UpdateMemo));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0); ;
                        break;

                    // 삭제
                    case Resource.Id.menu_delete:
                        intent = new Intent(myList, typeof(Gateway.Update));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        intent.PutExtra("mode", Const.eMode.DELETE.ToString());
                        myList.StartActivityForResult(intent, 0); ;
                        break;

                    // 재 접속
                    case Resource.Id.menu_connect:                      
                        // Reconnect asks for a phone-number style password in a dialog. The
                        // keyboard is toggled open before the dialog is built and toggled again on
                        // either button.
                        alert.SetTitle($"'{myItemTag.controllerName}'의 출입통제기를 재접속 하시겠습니까?");
                        alert.SetMessage($"\r\n");

                        FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                        
                        alert.SetView(edtPassword);

                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        alert.SetPositiveButton("확인", async (senderAlert, args) =>
                        {
                            string inputPassword = edtPassword.Text;

                            imm.ToggleSoftInput(ShowFlags.Implicit, 0);
                            // Only when CheckPhoneLastNumber accepts the input is the RECONNECT
                            // command sent. The toast follows without looking at the command's
                            // result; a rejected input shows an alert instead.
                            if(FuncAuth.CheckPhoneLastNumber(inputPassword) == true)
                            {
                                await DMLExtDevice.CommandControllerAsync(myItemTag.mac_address, Const.eCMDExt.RECONNECT);

                                PelteLin.Common.FuncLog.ToastLong(BeanFactory.activity, $"대상 출입 통제기 재접속 요청");
                            }
                            else
                            {
                                FuncLog.Alert(myList, "전화번호가 틀립니다.");
                            }
                        });

                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, 0);
                        });

                        dialog = alert.Create();
                        dialog.Show();

                        // Focus and the forced keyboard are requested after Show, once the
                        // dialog's window exists.
                        edtPassword.FocusableInTouchMode = true;
                        edtPassword.RequestFocus();
                        imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                        break;

                    // 판매 등록 정보
                    case Resource.Id.menu_Funrun:
                        intent = new Intent(myList, typeof(Gateway.SalesRegistration));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                        break;

                    case Resource.Id.menu_ExitProgram:
                        intent = new Intent(myList, typeof(ExtDevice.EnterManagement));
                        intent.PutExtra("mac_address", myItemTag.mac_address);
                        myList.StartActivityForResult(intent, 0);
                        break;

                    case Resource.Id.menu_managerSetting:
                        // Sets a numeric password of at most 10 digits. The input sits in a
                        // vertical LinearLayout used as the dialog's view.
                        alert.SetTitle($"'{myItemTag.controllerName}'의 비밀번호 설정");
                        alert.SetMessage($"\r\n");

                        EditText edtUserID = new EditText(myList);
                        EditText edtUserPSW = new EditText(myList);

                        FuncWidgets.InputNumber(ref edtUserID, "비밀번호(최대 10자리) 숫자", 10); // 비밀번호 입력(숫자 + 비상자(10자리))

                        FuncWidgets.LinearLayoutVertical(ref linearLayout);
                        linearLayout.AddView(edtUserID);
                        alert.SetView(linearLayout);

                        imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                        alert.SetPositiveButton("확인", async (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, 0);

                            mProgress.Show();

                            // There are two steps: the password is first stored on the server with
                            // AddIDManagerAsync, then the ADD_MANAGER_ID command is sent to the
                            // device. A failure in the second step is marked by the trailing "2"
                            // in its message.
                            Task<Const.Result> task = DMLExtDevice.AddIDManagerAsync(myItemTag.mac_address, edtUserID.Text);
                            Const.Result value = await task;

                            if (value.result)
                            {
                                Task<Const.Result> task1 = DMLExtDevice.CommandControllerAsync(myItemTag.mac_address, Const.eCMDExt.ADD_MANAGER_ID);
                                value = await task1;

                                if (value.result)
                                {
                                    // After both steps succeed, the progress dialog stays up
                                    // another 2000 ms before it is dismissed and the success alert
                                    // is shown.
                                    await Task.Delay(2000);

                                    if (mProgress != null && mProgress.IsShowing)
                                    {
                                        mProgress.Dismiss();
                                    }

                                    FuncLog.Alert(myList, "비밀번호를 설정하였습니다.");
                                }
                                else
                                {
                                    FuncLog.Alert(myList, "비밀번호를 설정하는데 실패하였습니다. 2");
                                }
                            }
                            else
                            {
                                FuncLog.Alert(myList, "비밀번호를 설정하는데 실패하였습니다.");
                            }
                            
                            // This guarded dismiss closes the progress dialog on both failure
                            // paths, where it was not closed earlier.
                            if (mProgress != null && mProgress.IsShowing)
                            {
                                mProgress.Dismiss();
                            }
                        });

                        alert.SetNegativeButton("취소", (senderAlert, args) =>
                        {
                            imm.ToggleSoftInput(ShowFlags.Implicit, 0);

                        });

                        dialog = alert.Create();
                        dialog.Show();

                        edtUserID.FocusableInTouchMode = true;
                        edtUserID.RequestFocus();
                        imm.ShowSoftInput(edtUserID, ShowFlags.Forced);
                        break;

                }
                // Every menu choice returns false, including the ones handled above.
                return false;
            }
        }
        #endregion

        #region 길게 눌렀을 경우 리턴 함수

        /// <summary>
        /// 리스트 길게 누를시 실행됨
        /// </summary>
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // A long press only gives haptic feedback; no item data from the view holder is
                // used here.
                FuncSystem.Vibrator(this, 100);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        #endregion

        #region 클릭 리턴 함수
        /// <summary>
        /// 리스트 클릭시 실행됨
        /// </summary>
        public void OnClick(RecyclerView.ViewHolder viewHolder)
        {
        }


        #endregion

    }
}
