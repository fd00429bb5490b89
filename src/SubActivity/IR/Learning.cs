/*
 * Lets the user pick an IR-capable controller, put it into IR capture mode, wait for captured
 * signals, and then test each one or register it as a remote-control code. OnCreate wires a chain
 * of spinners: the controller spinner sets mMacAddress, and the product choice refills the maker
 * spinner, whose choice refills the remote spinner, with each choice stored in
 * mNodePowerControllerIR. OnResume, pull-to-refresh and the end of IR_DETECT all call RefreshList,
 * which loads the captured entries for mMacAddress into a ListIRTempAdapter. The register button
 * sends the capture command and starts IR_DETECT polling, and the isIR_DETECT flag lets
 * OnBackPressed cancel that polling. Tapping a row's more icon goes through OnClick and
 * ShowPopupMenu to MyOnMenuItemClickListener.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static PelteLin.Const;

namespace PelteLin.SubActivity.IR
{
    // IR 등록
    [Activity(Label = "IRLearning", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class Learning : Activity, View.IOnClickListener
    {
        /// <summary>
        /// Shown by OnResume, RefreshList and IR_DETECT, and dismissed by RefreshList and IR_DETECT
        /// when they finish.
        /// </summary>
        private ProgressDialog mProgress;
        private SwipeRefreshLayout mSwipeRefreshLayout;
        /// <summary>
        /// Selected controller's MAC, used by every command and temporary-IR query here; it stays
        /// empty when no gateway passes the firmware filter, and RefreshList then skips loading.
        /// </summary>
        private string mMacAddress = string.Empty;
        private Spinner cboPowerController;

        /// <summary>
        /// Collects the product and maker codes as they are picked, and is handed to FuncControl so
        /// each spinner can be filled from the choices made before it.
        /// </summary>
        private NodeIR mNodePowerControllerIR = new NodeIR();

        private Spinner cboIRProduct;
        private Spinner cboIRMaker;
        private Spinner cboIRRemocon;

        /// <summary>
        /// True while IR_DETECT is polling; OnBackPressed reads it to send a stop command instead
        /// of leaving, and clearing it makes the second polling loop break at its next check.
        /// </summary>
        private bool isIR_DETECT = false;
        /// <summary>
        /// Latest captured-IR list for mMacAddress; IR_DETECT sets it to null and treats null as
        /// still waiting for a signal.
        /// </summary>
        private List<NodeIRTemporarily> mIRTemporarily;
        /// <summary>
        /// Rebuilt on each successful RefreshList; a popup listener keeps whichever instance was
        /// current when its menu opened.
        /// </summary>
        private ListIRTempAdapter mIRTempAdapter;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        private TextView mTxtTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.subactivity_item_ir_learning);

                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                // Keeps the display on while IR_DETECT polls, which can take well over a minute
                // before it gives up.
                Window.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);

                //=====================================
                // 메뉴
                //=====================================
                mMenuLeft = (ImageView)FindViewById(Resource.Id.menu_left);
                mMenuRight = (ImageView)FindViewById(Resource.Id.menu_right);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txt_title);

                // The left icon becomes a back arrow and the right icon is cleared to transparent,
                // so only the back action is visible.
                mMenuLeft.SetBackgroundResource(Resource.Drawable.ic_back);
                mMenuRight.SetBackgroundResource(Android.Resource.Color.Transparent);
                mTxtTitle.Text = "리모컨 학습";

                // The back icon closes the screen with Result.Ok; see BtnMenuLeft_Click.
                mMenuLeft.Click += BtnMenuLeft_Click;
                //=====================================

                //=====================================
                // 리모콘 컨트롤러 목록 스피너
                //=====================================
                cboPowerController = (Spinner)FindViewById(Resource.Id.cboIRRemoconLearning);
                // Fills the spinner and sets mMacAddress from its first entry before the listener
                // is attached; later selections overwrite it in CboPowerController_ItemSelected.
                getIRControllerList(ref cboPowerController);
                cboPowerController.ItemSelected += CboPowerController_ItemSelected;
                //=====================================

                //=====================================
                // IR 제품 스피너
                //=====================================
                cboIRProduct = (Spinner)FindViewById(Resource.Id.cboIRProduct);
                // The product spinner starts with no default code and without the "all" entry.
                FuncControl.SpinnerCode_DefaultKey(eCodeType.IR_PRODUCT, ref cboIRProduct, this, pCodeKey: "", pAlignH: eAlignH.Left, AllSeleted: false);
                // A product choice stores its code and refills the maker spinner, and the maker's
                // handler then refills the remote spinner, so the three lists stay consistent.
                cboIRProduct.ItemSelected += CboIRProduct_ItemSelected;
                //=====================================

                //=====================================
                // IR 제조사 스피너
                //=====================================
                cboIRMaker = (Spinner)FindViewById(Resource.Id.cboIRMakerLearning);
                // The maker list starts empty here and is filled by CboIRProduct_ItemSelected.
                cboIRMaker.ItemSelected += CboIRMaker_ItemSelected;


                // These volume and maker rows stay hidden on this screen; registration passes
                // empty strings in the places their values would take.
                LinearLayout llPureTripleAVolumeMake = (LinearLayout)FindViewById(Resource.Id.llPureTripleAVolumeMake);
                llPureTripleAVolumeMake.Visibility = ViewStates.Gone;

                LinearLayout llIRMake = (LinearLayout)FindViewById(Resource.Id.llIRMake);
                llIRMake.Visibility = ViewStates.Gone;
                //=====================================

                //=====================================
                // IR 리모콘 스피너
                //=====================================
                cboIRRemocon = (Spinner)FindViewById(Resource.Id.cboIRRemoconVersion);
                //=====================================

                //=====================================
                // 버튼 이벤트
                //=====================================
                Button btnRequestRegistration = (Button)FindViewById(Resource.Id.btnIRReqLearning);
                // Starts capture: sends the detect command, then polls through IR_DETECT.
                btnRequestRegistration.Click += btnRequestRegistration_Click;
                //=====================================

                //=====================================
                // 기타
                //=====================================
                mProgress = new ProgressDialog(this);
                mProgress.SetMessage("잠시만 기다려 주세요.");

                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                // Pull-to-refresh reloads the captured list through RefreshList.
                mSwipeRefreshLayout.Refresh += _SwipeRefreshLayout_Refresh;
                //=====================================
            }
            catch (Exception ex)
            {
                // A failure during setup is only logged, so the screen keeps whatever views were
                // wired before the exception.
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Stores the chosen maker's key and value, then refills the remote spinner from the
        /// product and maker now held in mNodePowerControllerIR.
        /// </summary>
        private async void CboIRMaker_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The spinner's adapter holds NodeCode items, so SelectedItem is cast straight to
                // NodeCode.
                NodeCode nodeCode = (NodeCode)((Spinner)sender).SelectedItem;
                mNodePowerControllerIR.ir_maker = nodeCode.Key;
                mNodePowerControllerIR.ir_maker_value = nodeCode.codeValue;

                FuncControl.SpinneIRRemocon(ref cboIRRemocon, this, mNodePowerControllerIR);
            }
            catch(Exception ex)
			{
                FuncLog.LogWrite(ex);
			}
        }

        /// <summary>
        /// Stores the chosen product's key and value, then refills the maker list for that product.
        /// </summary>
        private async void CboIRProduct_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                NodeCode nodeCode = (NodeCode)((Spinner)sender).SelectedItem;
                mNodePowerControllerIR.ir_product = nodeCode.Key;
                mNodePowerControllerIR.ir_product_value = nodeCode.codeValue;

                // This must run after the two assignments above, because the maker list is built
                // from the product stored in mNodePowerControllerIR.
                FuncControl.SpinneIRMaker(ref cboIRMaker, this, mNodePowerControllerIR);
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Finishes the activity when FuncSystem reports that the app needs a restart.
                if (FuncSystem.IsRestartApp(this))
                {
                    this.Finish();
                }

                // 프로그래스바
                if (mProgress != null)
                    mProgress.Show();

                Handler handler = new Handler(Android.OS.Looper.MainLooper);
                Action action = () =>
                {
                    RefreshList(0);
                };

                // The refresh is posted 10 ms later on the main looper, so the list loads after
                // OnResume returns and while the progress dialog is already showing.
                handler.PostDelayed(action, 10);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            base.OnResume();
        }

        /// <summary>
        /// GetView registers this activity as the click listener for each row's more icon.
        /// </summary>
        public void OnClick(View view)
        {
            ShowPopupMenu(view);
        }

        private void ShowPopupMenu(View view)
        {
            try
            {
                // GetView sets the tag to the row's NodeIRTemporarily, so the popup knows which
                // capture it acts on.
                NodeIRTemporarily tag = (NodeIRTemporarily)view.Tag;

                AndroidX.AppCompat.Widget.PopupMenu popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(this, view);
                popupMenu.MenuInflater.Inflate(Resource.Menu.popup_ir_temp_item, popupMenu.Menu);
                // The listener gets the adapter and row item as they are now; a later refresh does
                // not change them.
                popupMenu.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mIRTempAdapter, tag));
                popupMenu.Show();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Handles the row popup: the test item replays the captured signal, and the add item asks
        /// for a note and registers the capture with the current product, maker and remote choices.
        /// </summary>
        private class MyOnMenuItemClickListener : Java.Lang.Object, AndroidX.AppCompat.Widget.PopupMenu.IOnMenuItemClickListener
        {
            private readonly Learning myLearningIR;
            private readonly ListIRTempAdapter myAdapter;
            private readonly NodeIRTemporarily myItemTag;

            public MyOnMenuItemClickListener(Learning pMyLearningIR, ListIRTempAdapter pAdapter, NodeIRTemporarily pItemTag)
            {
                myLearningIR = pMyLearningIR;
                myAdapter = pAdapter;
                myItemTag = pItemTag;
            }

            /// <summary>
            /// Returns false after handling, whichever item was chosen and whether or not the
            /// command worked.
            /// </summary>
            public bool OnMenuItemClick(IMenuItem item)
            {
                try
                {
                    FuncSystem.Vibrator(myLearningIR, 30);
                    Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)myLearningIR.GetSystemService(Android.Content.Context.InputMethodService);
                    // Created on every click but shown only by the add branch, as the note field
                    // in the dialog.
                    EditText edtComment = new EditText(myLearningIR);

                    switch (item.ItemId)
                    {
                        case Resource.Id.action_menu_test:
                            // Sends TEST_IR to the controller that captured this row, using the
                            // row's seq, and toasts the result.
                            if (DMLGateway.CommandController(myItemTag.mac_Address, eCMDPowerController.TEST_IR, myItemTag.seq, 15))
                            {
                                FuncLog.ToastShort(myLearningIR, "IR 전송 완료");
                            }
                            else
                            {
                                FuncLog.ToastShort(myLearningIR, "IR 전송 실패");
                            }
                            break;
                        case Resource.Id.action_menu_add:
                            // The spinners are looked up by id from the activity, and their
                            // selections are read now, so changing a spinner while the dialog is
                            // open does not change this registration.
                            Spinner cboIRProduct = myLearningIR.FindViewById<Spinner>(Resource.Id.cboIRProduct);
                            Spinner cboIRMaker = myLearningIR.FindViewById<Spinner>(Resource.Id.cboIRMakerLearning);
                            Spinner cboIRVolume = myLearningIR.FindViewById<Spinner>(Resource.Id.cboPureAVolumeType);
                            Spinner cboIRThreeAir = myLearningIR.FindViewById<Spinner>(Resource.Id.cboPureAThreeAirType);
                            Spinner cboIRRemocon = myLearningIR.FindViewById<Spinner>(Resource.Id.cboIRRemoconVersion);

                            NodeCode irProduct = (NodeCode)cboIRProduct.SelectedItem;
                            NodeCode irMaker = (NodeCode)cboIRMaker.SelectedItem;
                            NodeCode irVolume = (NodeCode)cboIRVolume.SelectedItem;
                            NodeCode irThreeAir = (NodeCode)cboIRThreeAir.SelectedItem;
                            NodeCode irRemocon = (NodeCode)cboIRRemocon.SelectedItem;

                            Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(myLearningIR);
                            // The title combines product, maker and remote descriptions; if any
                            // spinner has no selection, the cast value is null and the exception
                            // goes to the catch below.
                            builder.SetTitle(string.Format("{0}  :  {1} ({2})", irProduct.Description, irMaker.Description, irRemocon.Description));
                            builder.SetMessage(string.Format("IR을 등록 하시겠습니까?\r\n", new object[0]));
                            Spinner spinner4 = new Spinner((Android.Content.Context)myLearningIR);
                            FuncWidgets.InputText(ref edtComment, "");
                            LinearLayout linearLayout = new LinearLayout((Android.Content.Context)myLearningIR);
                            FuncWidgets.LinearLayoutVertical(ref linearLayout, 10, 10, 10, 10);
                            linearLayout.AddView((Android.Views.View)edtComment);
                            builder.SetView((Android.Views.View)linearLayout);
                            // Forces the soft keyboard up for the note; both dialog buttons toggle
                            // it again when pressed.
                            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

                            builder.SetPositiveButton("확인", delegate (object senderAlert, DialogClickEventArgs args)
                            {
                                string strNote = edtComment.Text;
                                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);

                                // Registers the row's own MAC and seq, not mMacAddress, with the
                                // typed note and the product, maker and remote keys; the volume
                                // and three-air slots get empty strings.
                                if (DMLIR.AddFromTemporarily(myItemTag.mac_Address, myItemTag.seq, "", strNote, 15, irProduct.Key, irMaker.Key, "", "", irRemocon.Key))
                                {
                                    FuncLog.ToastShort(myLearningIR, "IR 등록 완료");
                                }
                                else
                                {
                                    FuncLog.ToastShort(myLearningIR, "IR 등록 실패");
                                }
                            });
                            builder.SetNegativeButton("취소", delegate (object senderAlert, DialogClickEventArgs args)
                            {
                                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Implicit, Android.Views.InputMethods.HideSoftInputFlags.None);
                            });
                            builder.Show();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    FuncLog.LogWrite(ex);
                }
                return false;
            }

        }

        private partial class ListIRTempAdapter : ArrayAdapter
        {
            private List<NodeIRTemporarily> mListIRTemp = null;
            private readonly Learning myLearning;

            /// <summary>
            /// Reuses convertView when one is given and inflates the row layout otherwise; the text
            /// shows the capture time as yy-MM-dd HH:mm:ss, then " - " and the seq.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                NodeIRTemporarily item = (NodeIRTemporarily)GetItem(position);

                View v = convertView;
                if (v == null)
                {
                    v = myLearning.LayoutInflater.Inflate(Resource.Layout.subactivity_ir_learning_listitem, null);
                }

                TextView mItem = v.FindViewById<TextView>(Resource.Id.txt_Value);
                mItem.Text = string.Format("{0} - {1}", new object[] { FuncDateTime.getDateTime(item.cr_time).ToString("yy-MM-dd HH:mm:ss"), item.seq });

                ImageView imgMore = v.FindViewById<ImageView>(Resource.Id.img_more);
                // The row and its more icon both carry the item, and the icon's click is routed to
                // Learning.OnClick, which opens the popup.
                v.Tag = item;
                imgMore.Tag = item;
                imgMore.SetOnClickListener(myLearning);

                return v;
            }

            /// <summary>
            /// Only calls the base class; removing an entry changes the adapter's own list.
            /// </summary>
            public override void Remove(Java.Lang.Object @object)
            {
                base.Remove(@object);
            }
        }

        /// <summary>
        /// Keeps only gateways whose firmware type is one of the listed IR-capable types or NONE,
        /// fills the spinner with them, and sets mMacAddress from the first one.
        /// </summary>
        private void getIRControllerList(ref Spinner pSpinner)
        {
            try
            {
                List<NodeGateway> nodeGateways = new List<NodeGateway>();
                // The result of GetList replaces the empty list created on the line above.
                nodeGateways = DMLGateway.GetList();

                List<NodeGateway> filterNodeGateways = new List<NodeGateway>();
                foreach (var nodeGateway in nodeGateways)
                {
                    if (nodeGateway.eFirmwareVersionType == eFirmwareType.RMPW_1LAYER || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.RMPW_NANO || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.MB_10A || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.SA_IR1 || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.GW_485 || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.GW_485_AI || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.LORA_GW || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.GW_PC || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.SA_IR1 || 
                        nodeGateway.eFirmwareVersionType == eFirmwareType.NONE)
                    {
                        filterNodeGateways.Add(nodeGateway);
                    }
                }

                // When no gateway qualifies, the spinner stays unfilled and mMacAddress keeps its
                // earlier value, which is empty at startup.
                if (filterNodeGateways != null && filterNodeGateways.Count > 0)
                {
                    FuncControl.Spinner<NodeGateway>.ListValue(filterNodeGateways, ref pSpinner, this, 0, eAlignH.Left);
                    // Selecting index 0 explicitly means mMacAddress matches the entry the spinner
                    // shows.
                    pSpinner.SetSelection(0);
                    mMacAddress = ((NodeGateway)pSpinner.SelectedItem).mac_address;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        private void _SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            RefreshList(0);

            // The spinner is cleared right away because RefreshList runs asynchronously and shows
            // its own progress dialog.
            mSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Polls in two phases: first until StateCheck confirms the board is in detect mode, then
        /// until a captured-IR list comes back; each phase waits 2 s between tries. It returns
        /// false on every path, so success shows only as the refreshed list.
        /// </summary>
        public async Task<bool> IR_DETECT()
        {
            int retry = 0;
            isIR_DETECT = true;
            try
            {
                mProgress.Show();
                // The number of dots matches the retry count, so after three waits the message
                // ends with three dots.
                mProgress.SetMessage("보드가 IR 감지 대기 모드 확인 중입니다." + new string('.', retry));

                retry = 0;
                while (DMLGateway.StateCheck(mMacAddress, eCMDPowerController.IR_DETECT) == false)
                {
                    if (mProgress != null)
                        mProgress.Show();

                    // Worked trace: retry goes from 0 to 11 over 11 waits of 2 s, so the 12th
                    // failed check gives up after about 22 s.
                    if (retry > 10)
                    {
                        isIR_DETECT = false;
                        if (mProgress != null)
                            mProgress.Dismiss();
                        FuncLog.Alert(this, "보드가 IR 대기 모드에 진입 하지 못하였습니다.");
                        return false;
                    }
                    else
                    {
                        retry++;

                        await Task.Delay(2000);

                        if (mProgress != null)
                            mProgress.Show();
                        mProgress.SetMessage("보드가 IR 감지 대기 모드 확인 중입니다." + new string('.', retry));
                    }
                }

                if (mProgress != null)
                    mProgress.Show();
                mProgress.SetMessage("IR 감지 대기 중");

                retry = 0;
                // Cleared so that the loop waits for a new fetch rather than accepting a list
                // RefreshList loaded earlier.
                mIRTemporarily = null;
                while (mIRTemporarily == null)
                {
                    if (mProgress != null)
                        mProgress.Show();

                    // The fetch happens before the limit check, so the last try still queries; any
                    // non-null list ends the loop.
                    mIRTemporarily = DMLIR.GetListIRTemporarily(mMacAddress);
                    // With the limit at 30, there are 31 waits of 2 s, about 62 s, before the 32nd
                    // fetch gives up.
                    if (retry > 30)
                    {
                        isIR_DETECT = false;
                        if (mProgress != null)
                            mProgress.Dismiss();
                        FuncLog.Alert(this, "IR 신호 입력에 실패하였습니다.");
                        return false;
                    }
                    else
                    {
                        retry++;

                        await Task.Delay(2000);

                        if (mProgress != null)
                            mProgress.Show();
                        mProgress.SetMessage("IR 신호 대기 중입니다." + new string('.', retry));
                    }

                    // OnBackPressed clears the flag after a successful stop command; the loop then
                    // breaks and falls through to RefreshList.
                    if (isIR_DETECT == false)
                    {
                        FuncLog.Alert(this, "IR 신호 대기를 취소하였습니다.");
                        break;
                    }
                }

                // Reached after a capture or a cancel, and shows whatever entries the controller
                // now holds.
                RefreshList(0);
            }
            catch (Exception ex)
            {
                if (mProgress != null) 
                    mProgress.Dismiss();
                FuncLog.LogWrite(ex);
                isIR_DETECT = false;
            }
            // Runs after a normal exit and after the catch, so the dialog is closed and the flag
            // reset on every path that reaches here.
            if (mProgress != null)
                mProgress.Dismiss();
            isIR_DETECT = false;
            return false;
        }

        private void btnRequestRegistration_Click(object sender, EventArgs e)
        {
            try
            {
                // Polling starts only if the controller accepts the detect command; otherwise an
                // alert is shown.
                if (DMLGateway.CommandController(mMacAddress, eCMDPowerController.IR_DETECT))
                {
                    FuncSystem.Vibrator(this, 30);
                    // Not awaited: the click returns at once, and IR_DETECT continues after each
                    // delay on the captured context.
                    _ = IR_DETECT();
                }
                else
                {
                    FuncLog.Alert(this, "IR 신호 감지 대기 실패");
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Vibrates, returns Result.Ok and closes the activity.
        /// </summary>
        private void BtnPrev_Click(object sender, EventArgs e)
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

        /// <summary>
        /// While polling, back sends the stop command and stays on the screen; a second back leaves
        /// only once isIR_DETECT is false. If the stop fails, the flag stays set and back keeps
        /// trying.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                if (isIR_DETECT)
                {
                    if (DMLGateway.CommandController(mMacAddress, eCMDPowerController.IR_DETECT_STOP))
                    {
                        FuncSystem.Vibrator(this, 30);
                        isIR_DETECT = false;
                    }
                    else
                    {
                        FuncLog.Alert(this, "IR 신호 감지 정지 실패");
                    }
                }
                else
                {
                    base.OnBackPressed();
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// Finish is outside the try, so the screen closes even if SetResult throws.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            FuncSystem.Vibrator(this, 30);
            try
            {
                SetResult(Android.App.Result.Ok);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            this.Finish();
        }

        // 리모컨 컨트롤러 변경 이벤트
        private void CboPowerController_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Only the address changes here; the list keeps the previous controller's entries
            // until the next refresh.
            mMacAddress = ((NodeGateway)((Spinner)sender).SelectedItem).mac_address;
        }

        /// <summary>
        /// Uses isGetDateTimeAsync as a connectivity check and stops with an alert if it fails;
        /// otherwise it loads the captured list for mMacAddress into a new adapter. A positive
        /// pWaitMiliseconds keeps the dialog up that much longer after binding.
        /// </summary>
        private async void RefreshList(int pWaitMiliseconds = 0)
        {
            try
            {
                if (mProgress != null)
                    mProgress.Show();

                bool success = await FuncNetwork.isGetDateTimeAsync();
                if (success == false)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");
                    if (mProgress != null && mProgress.IsShowing)
                    {
                        mProgress.Dismiss();
                    }
                    return;
                }

                // With no controller selected, nothing is fetched and the list keeps its previous
                // adapter.
                if (mMacAddress != string.Empty)
                {
                    mIRTemporarily = DMLIR.GetListIRTemporarily(mMacAddress);
                    // A null result leaves the existing adapter in place.
                    if (mIRTemporarily != null)
                    {
                        ListView listView = (ListView)FindViewById(Resource.Id.listHistory);
                        mIRTempAdapter = new ListIRTempAdapter(mIRTemporarily, Resource.Layout.subactivity_ir_learning_listitem, this);
                        listView.Adapter = mIRTempAdapter;

                        if (pWaitMiliseconds > 0)
                        {
                            await Task.Delay(pWaitMiliseconds);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            // Closes the dialog after any extra wait, and also after a caught exception.
            if (mProgress != null && mProgress.IsShowing)
            {
                mProgress.Dismiss();
            }
        }
    }
}
