/*
 * Shows the automatic event rules (NodeModeSetting items) for one gateway and lets the user
 * search, reorder, enable, copy, edit and delete them. OnCreate builds the views and calls Init,
 * which fills the gateway spinner. Choosing a gateway saves its MAC address and runs RefreshList,
 * which loads units and rules from the server and filters them, and then RefreshDisplay, which
 * applies the search text and hands the result to the adapter. Row events from the adapter lead to
 * a popup menu, to AutoAdd2, or to a use-flag change sent through DeviceControl, whose completion
 * redraws that row. OnPause saves the row order when the adapter reports a position change, and
 * every full refresh must run RefreshList before RefreshDisplay because the second reads the list
 * the first builds.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.Collections.Generic;
using static Android.Widget.AdapterView;
using static Android.Widget.CompoundButton;
using static Android.Widget.TextView;
using static PelteLin.Common.FuncLog;
using static PelteLin.Common.FuncSystem;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using System.Threading.Tasks;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using System.Linq;
using PelteLin.Process;
using System.Runtime.CompilerServices;
using PelteLin.Simple;
using System.Threading;
using System;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace PelteLin.SubActivity.Mode
{
    //모드-자동-이벤트 설정-VER2
    [Activity(Label = "Mode Auto List2", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AutoList2 : Activity
        , View.IOnClickListener
        , IOnLongClickListener
    {
        #region Android Components

        //----------------------------------------------------------------------------------------
        private SwipeRefreshLayout mSwipeRefreshLayout;
        //----------------------------------------------------------------------------------------
        private bool mIsRequestIgnoreBatteryOptimization = false;
        //----------------------------------------------------------------------------------------

        public ProgressBar progressBar;
        private System.Threading.Thread mThread;
        /// <summary>
        /// Gateway currently chosen in cboGateway, set by CboGateway_ItemSelected. RefreshList,
        /// OnPause and both add paths read its mac_address or firmware type, so they depend on a
        /// selection having been made first.
        /// </summary>
        private NodeGateway mNodeGateway;
        private Context mContext;

        /// <summary>
        /// Built in Init around the adapter, with dragEnabled switched on so that rows can be
        /// dragged through mItemTouchHelper.
        /// </summary>
        public ItemTouchHelperCallback mItemTouchHelperCallback;
        private ItemTouchHelper mItemTouchHelper;

        /// <summary>
        /// Its lstEventUnit is replaced by RefreshDisplay with the search result, and its
        /// positionChange flag is read and cleared in OnPause.
        /// </summary>
        private ListEventSettingAdapter2 mListEventSettingAdapter;

        private ImageView mMenuLeft;
        private ImageView mMenuRight;
        /// <summary>
        /// Gateway picker, filled in Init from the gateways whose firmware types this screen
        /// supports.
        /// </summary>
        private Spinner cboGateway;
        private RecyclerView mRecyclerView;
        private TextView mTxtTitle;
        private EditText edtSearch;

        /// <summary>
        /// Shown only to manager or setup users. When it is checked, RefreshList hides the
        /// manager-only and setup-only rules that the current user has no right to.
        /// </summary>
        private ToggleButton swManager;
        /// <summary>
        /// Sort bar from the shared layout, hidden in Init.
        /// </summary>
        private LinearLayout laySort;

        /// <summary>
        /// Every rule for the gateway after RefreshList's filters. Each refresh assigns a new list
        /// here rather than editing the old one.
        /// </summary>
        private List<NodeModeSetting> mListEvent = new List<NodeModeSetting>();
        /// <summary>
        /// Subset of mListEvent that matches the search text. RefreshDisplay assigns it to the
        /// adapter as the displayed list.
        /// </summary>
        private List<NodeModeSetting> mListEventSearch = new List<NodeModeSetting>();

        /// <summary>
        /// Sends use-flag changes for a rule. Its ControlComplete event redraws the affected row.
        /// </summary>
        private DeviceControl mDeviceControl;
        #endregion

        #region OnCreate OnStop OnPause OnResume

        //------------------------------------------------------------------------------------------
        // OnCreate
        //------------------------------------------------------------------------------------------
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base call comes first, and SetContentView must run before any FindViewById below
            // can find a view.
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.AutoList2);

                // Kept as a Context reference to this activity.
                mContext = this;

                // Progress Bar Control
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                mMenuLeft = FindViewById<ImageView>(Resource.Id.btnMenuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.btnMenuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.txtTitle);

                //왼쪽 메뉴 좌측 화살표
                mMenuLeft.SetBackgroundResource(Resource.Drawable.back_arrow_25px);
                mMenuRight.SetBackgroundResource(Resource.Drawable.plus_25px);
                // Fixed screen title.
                mTxtTitle.Text = "자동 동작 설정2";

                mMenuLeft.Click += BtnMenuLeft_Click;
                mMenuRight.Click += BtnMenuRight_Click;

                // The search box is made visible explicitly, so this layout always offers
                // filtering.
                edtSearch = FindViewById<EditText>(Resource.Id.edtSearch);
                edtSearch.Visibility = ViewStates.Visible;

                // Each keystroke refilters the already loaded list locally. No server request is
                // made.
                edtSearch.TextChanged += EdtSearch_TextChanged;

                //------------------------------------------------------------------------------------------
                // SwipeRefreshLayout
                //------------------------------------------------------------------------------------------
                mSwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                // Pull-to-refresh reloads from the server through SwipeRefreshLayout_Refresh.
                mSwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

                //------------------------------------------------------------------------------------------
                Init();

            }
            catch (System.Exception e)
            {
                // Any exception is logged and swallowed, which can leave the screen only partly
                // set up. Later handlers check some fields for null for this reason.
                PelteLin.Common.FuncLog.LogWrite(e, null);
            }
        }


        /// <summary>
        /// 검색함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void EdtSearch_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Only refilters mListEvent with the new text. The rule list is not fetched again.
            await RefreshDisplay();
        }


        //------------------------------------------------------------------------------------------
        // 화면 갱신
        //------------------------------------------------------------------------------------------
        private async Task RefreshDisplay()
        {
            try
            {
                // These three tables turn a typed Korean initial consonant into a range of
                // syllables. MyChar holds the 19 initial consonant letters, and MyStr holds the
                // first syllable that starts with each of them at the same index.
                char[] MyChar = { 'ㄱ', 'ㄲ', 'ㄴ', 'ㄷ', 'ㄸ', 'ㄹ', 'ㅁ', 'ㅂ', 'ㅃ', 'ㅅ', 'ㅆ', 'ㅇ', 'ㅈ', 'ㅉ', 'ㅊ', 'ㅋ', 'ㅌ', 'ㅍ', 'ㅎ' };
                string[] MyStr = { "가", "까", "나", "다", "따", "라", "마", "바", "빠", "사", "싸", "아", "자", "짜", "차", "카", "타", "파", "하" };
                // Holds the first code point of each consonant's syllable block plus one closing
                // value, giving 20 entries for 19 consonants, so chStr[j + 1] stays in range for
                // the last letter.
                int[] chStr = { 0xAC00, 0xAE4C, 0xB098, 0xB2E4, 0xB530, 0xB77C, 0xB9C8, 0xBC14, 0xBE60, 0xC0AC, 0xC2F8, 0xC544, 0xC790, 0xC9DC, 0xCC28, 0xCE74, 0xD0C0, 0xD30C, 0xD558, 0xD7A0, };

                // The pattern is rebuilt from the whole text on every call, so deleting characters
                // widens the match again.
                string text = edtSearch.Text;
                string pattern = "";
                for (int i = 0; i < text.Length; i++)
                {
                    // A character from 0x3131 up to just below 0xAC00, the first syllable 가, is
                    // treated as a standalone letter. Only letters found in MyChar add to the
                    // pattern. Any other letter in that range, such as a vowel, adds nothing.
                    if (text[i] >= 0x3131 && text[i] < 0xAC00)
                    {
                        for (int j = 0; j < MyChar.Length; j++)
                        {
                            if (text[i] == MyChar[j])
                            {
                                // Builds a character class from the consonant's first syllable up
                                // to the code point just before the next consonant's block. For
                                // example, typing 'ㄴ' at index 2 gives "[나-" followed by the
                                // character one below chStr[3] and "]", so that every syllable
                                // starting with ㄴ matches. Other characters are appended as they
                                // are and act as regex text.
                                pattern += "[" + MyStr[j] + "-" + (char)(chStr[j + 1] - 1) + "]";
                            }
                        }
                    }
                    else
                        pattern += text[i];
                }

                if (mListEvent != null)
                {
                    // Matches the regex against each rule's ToString() text. Empty search text
                    // gives an empty pattern, which matches every rule, so the full list comes
                    // back.
                    mListEventSearch = mListEvent.Where(n => System.Text.RegularExpressions.Regex.IsMatch(n.ToString(), pattern)).ToList();

                    if (mListEventSettingAdapter != null)
                    {
                        // The adapter shows the filtered list, and the notify call redraws all
                        // rows.
                        mListEventSettingAdapter.lstEventUnit = mListEventSearch;
                        mListEventSettingAdapter.NotifyDataSetChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }


        //------------------------------------------------------------------------------------------
        // Init Controls
        //------------------------------------------------------------------------------------------
        private void Init()
        {
            // DeviceControl is created and subscribed before any row can send a use-flag change.
            mDeviceControl = new DeviceControl(this);
            mDeviceControl.ControlComplete += MDeviceControl_ControlComplete;

            // Both optional views are looked up with null checks, so layouts without them still
            // load.
            laySort = FindViewById<LinearLayout>(Resource.Id.laySort);
            if (laySort != null)
                laySort.Visibility = ViewStates.Gone;

            swManager = FindViewById<ToggleButton>(Resource.Id.swManager);
            if (swManager != null)
            {
                // Only managers or setup users see the switch that filters manager-only and
                // setup-only rules.
                if (BeanFactory.User.UserAuth.Manager || BeanFactory.User.Setup)
                {
                    swManager.Visibility = ViewStates.Visible;
                }
                else
                {
                    swManager.Visibility = ViewStates.Gone;
                }
            }
            // Toggling the switch runs a full reload, because RefreshList applies the filter while
            // it loads.
            swManager.CheckedChange += SwManager_CheckedChange;
            //------------------------------------------------------------------------------------------
            cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
            // The list is first loaded from this handler, because OnResume refreshes only once
            // mNodeGateway is set.
            cboGateway.ItemSelected += CboGateway_ItemSelected;

            #region 리스트에 가져오기 전에 리스트 검색

            List<NodeGateway> lstGateway = new List<NodeGateway>();

            // Keeps the gateways whose firmware type is NONE, GW_485_AI, LORA_GW or GW_PC, and
            // skips any other type.
            lstGateway = (from n in BeanFactory.Current.listGateway where n.eFirmwareVersionType == Const.eFirmwareType.NONE || n.eFirmwareVersionType == Const.eFirmwareType.GW_485_AI || n.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || n.eFirmwareVersionType == Const.eFirmwareType.GW_PC select n).ToList();

            if (lstGateway.Count > 0)
            {
                // The MAC address saved by CboGateway_ItemSelected on an earlier visit is read
                // back and passed to the spinner helper together with the list.
                string strKey = PelteLin.Common.FuncSystem.getPreferencesString(this, Const.eSaveKey.list_mac_address.ToString());
                PelteLin.Common.FuncControl.SpinnerGatewayList(ref cboGateway, this, lstGateway, false, strKey);
            }
            else
            {
                // With no suitable gateway the user gets a notice, and its OK button closes this
                // screen.
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetMessage("등록 할 수 있는 보드가 존재하지 않습니다.");
                alert.SetPositiveButton("확인", (senderAlert, args) =>
                {
                    Finish();
                });

                alert.Create();

                alert.Show();
            }
            #endregion

            mRecyclerView = (RecyclerView)FindViewById(Resource.Id.mRecyclerView);
            // Single-column grid, so each rule takes one full-width row.
            GridLayoutManager lGridLayoutManager = new GridLayoutManager(this, 1);
            mRecyclerView.SetLayoutManager(lGridLayoutManager);

            // Adds spacing between rows.
            RecyclerDecoration spaceDecoration = new RecyclerDecoration(2);
            mRecyclerView.AddItemDecoration(spaceDecoration);

            // The adapter starts with the still empty mListEvent and the global unit list. Both
            // are replaced once RefreshList and RefreshDisplay run.
            mListEventSettingAdapter = new ListEventSettingAdapter2(mListEvent, BeanFactory.Current.listNodeUnit, this);
            mListEventSettingAdapter.ItemMenuClick += MListEventSettingAdapter_ItemMenuClick;
            mListEventSettingAdapter.ItemUseFlag += MListEventSettingAdapter_ItemUseFlag;
            mRecyclerView.SetAdapter(mListEventSettingAdapter);

            // The touch helper wraps the adapter so drag moves reach it. The adapter then reports
            // the new order through positionChange.
            mItemTouchHelperCallback = new ItemTouchHelperCallback(mListEventSettingAdapter);
            mItemTouchHelper = new ItemTouchHelper(mItemTouchHelperCallback);

            mItemTouchHelper.AttachToRecyclerView(mRecyclerView);
            // Dragging is switched on once the helper is attached to the RecyclerView.
            mItemTouchHelperCallback.dragEnabled = true;

        }


        //------------------------------------------------------------------------------------------
        private async void SwManager_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // The switch state is read inside RefreshList, so a reload has to come before
            // refiltering by the search text.
            await RefreshList();

            await RefreshDisplay();
        }

        //------------------------------------------------------------------------------------------
        // 게이트웨이 선택 이벤트
        //------------------------------------------------------------------------------------------
        private async void CboGateway_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            try
            {
                // Takes the gateway from the spinner's selected item. Every later refresh and save
                // uses this value.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;

                // Saves the MAC address so that Init can pass it to the spinner helper the next
                // time this screen opens.
                PelteLin.Common.FuncSystem.setPreferences(this, Const.eSaveKey.list_mac_address.ToString(), mNodeGateway.mac_address);

                // Reloads from the server for the new gateway, then applies the current search
                // text.
                await RefreshList();

                await RefreshDisplay();

            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }

        private void MDeviceControl_ControlComplete(object sender, bool e)
        {
            try
            {
                // Acts only when the DeviceControl Tag holds a NodeModeSetting, and then redraws
                // just that rule's row.
                if (((DeviceControl)sender).Tag is NodeModeSetting aNodeModeSetting)
                {
                    NodeModeSetting nodeGroup = (NodeModeSetting)((DeviceControl)sender).Tag;

                    // Uses the rule's position field as the row index to redraw.
                    mListEventSettingAdapter.NotifyItemChanged(nodeGroup.position);
                }
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            //프로그래스바가 보이면 숨김
            if (progressBar != null)
            {
                // Hides a progress bar that may still be visible from a refresh running when the
                // screen stopped.
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // A null adapter means Init never finished. The restart check runs, and the method
            // returns before trying to save the order.
            if (mListEventSettingAdapter == null)
            {
                FuncSystem.IsRestartApp(this);
                return;
            }

            //------------------------------------------------------------------------------------------
            // mNodeUserUnit 객체 위치가 바뀌면
            //------------------------------------------------------------------------------------------
            if (mListEventSettingAdapter.positionChange)
            {

                // Saves only when the adapter has reported a position change. The whole current
                // lstEventUnit is sent as the new order.
                bool aIsResult = false;
                // LORA_GW, GW_PC and NONE gateways use UpdateFlagList_New. Every other type,
                // including GW_485_AI, uses UpdateFlagList. The flag is cleared in both branches
                // once the save call returns.
                if (mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || mNodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                {
                    aIsResult = DMLAutoMode.UpdateFlagList_New(mListEventSettingAdapter.lstEventUnit);
                    mListEventSettingAdapter.positionChange = false;
                }
                else
                {
                    aIsResult = DMLAutoMode.UpdateFlagList(mListEventSettingAdapter.lstEventUnit);
                    mListEventSettingAdapter.positionChange = false;
                }

                // A failed save is reported to the user, and the reordered list stays on screen.
                if (!aIsResult)
                {
                    FuncLog.Alert(this, "알림 설정을 등록하는데 실패하였습니다.");
                }
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Finishes the activity when the app-level restart check returns true.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }

                //------------------------------------------------------------------------------------------
                // Spinner ItemSelected 오류 존재, 20200119
                //------------------------------------------------------------------------------------------
                if (mNodeGateway != null)
                {
                    // The refresh is posted 100 ms later on the main looper, so it runs after
                    // resume has finished, and only when a gateway has already been chosen.
                    Handler handler = new Handler(Looper.MainLooper);
                    Action action = async () => {
                        await RefreshList();
                        await RefreshDisplay();
                    };
                    handler.PostDelayed(action, 100);
                }
            }
            catch (System.Exception e)
            {
                PelteLin.Common.FuncLog.LogWrite(e, null);
            }
            // The base call comes after the refresh has been scheduled.
            base.OnResume();
        }
        #endregion

        #region Button Events

        //------------------------------------------------------------------------------------------
        // 우측 Menu (추가 화면)
        //------------------------------------------------------------------------------------------
        private void BtnMenuRight_Click(object sender, System.EventArgs e)
        {
            try
            {
                Intent intent = null;
                // Users without the setup flag go straight to AutoAdd2 to add an event rule. Setup
                // users first choose from the menu_auto_add popup.
                if (!BeanFactory.User.Setup)
                {
                    intent = new Intent(this, typeof(AutoAdd2));

                    intent.PutExtra("mac_address", mNodeGateway.mac_address);
                    // An empty schedule_key together with ADD mode asks AutoAdd2 for a new rule
                    // rather than an existing one.
                    intent.PutExtra("schedule_key", "");

                    intent.PutExtra("mode", Const.eMode.ADD.ToString());
                    intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                    // After AutoAdd2 closes, OnResume refreshes the list because mNodeGateway is
                    // set.
                    StartActivityForResult(intent, 0);
                }
                else
                {
                    // The popup is anchored to the tapped image button.
                    ImageView button = sender as ImageView;
                    PopupMenu popupMenu = new PopupMenu(this, button);
                    popupMenu.Inflate(Resource.Menu.menu_auto_add);

                    popupMenu.MenuItemClick += MenuRight_MenuItemClick;
                    popupMenu.Show();
                }
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }

        private void MenuRight_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                // Builds the same ADD intent as the direct path in BtnMenuRight_Click.
                Intent intent = new Intent(this, typeof(AutoAdd2));

                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                string strPassword = string.Empty;
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                intent.PutExtra("mac_address", mNodeGateway.mac_address);
                intent.PutExtra("schedule_key", "");

                intent.PutExtra("mode", Const.eMode.ADD.ToString());
                intent.PutExtra("mode_classify", Const.eModeClassify.EVENT.ToString());

                // Only mnuEvent starts AutoAdd2. Any other item in this menu does nothing.
                switch (e.Item.ItemId)
                {
                    
                    case Resource.Id.mnuEvent:
                        StartActivityForResult(intent, 0);
                        break;
                    
                }
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }

        //------------------------------------------------------------------------------------------
        // 좌측 메뉴 (닫기)
        //------------------------------------------------------------------------------------------
        private void BtnMenuLeft_Click(object sender, System.EventArgs e)
        {
            // Short 30 ms vibration as tap feedback.
            FuncSystem.Vibrator(this, 30);
            // The result is set before Finish, which is when it is taken for the caller.
            try
            {
                this.SetResult(Result.Ok);
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
            Finish();
        }


        #endregion


        #region Event Methods

        //------------------------------------------------------------------------------------------
        // IOnLongClickListener
        //------------------------------------------------------------------------------------------
        public bool OnLongClick(View view)
        {
            try
            {
                // Returning true consumes the long press. The method returns false only when the
                // vibration call throws.
                FuncSystem.Vibrator(this, 100);

                return true;
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }

            return false;
        }

        //------------------------------------------------------------------------------------------
        // View.IOnClickListener
        //------------------------------------------------------------------------------------------
        public void OnClick(View view)
        {
        } //end

        //------------------------------------------------------------------------------------------
        // ShowPopupMenu
        //------------------------------------------------------------------------------------------
        private void ShowPopupMenu(View view)
        {

            // The adapter puts the row's NodeModeSetting in the view's Tag, and the popup acts on
            // that rule.
            var nodeModeSetting = (NodeModeSetting)view.Tag;

            PopupMenu popup = new PopupMenu(this, view);
            popup.MenuInflater.Inflate(Resource.Menu.menu_popup_event2, popup.Menu);

            //------------------------------------------------------------------------------------------
            // 관리자 설정이고 관리자가 아닐 때
            //------------------------------------------------------------------------------------------
            if (nodeModeSetting.isManager && BeanFactory.User.UserAuth.Manager == false)
            {
                // A non-manager sees Delete greyed out for a manager-only rule, while Copy and
                // Update stay available.
                popup.Menu.FindItem(Resource.Id.mnuDelete).SetEnabled(false); //삭제 메뉴 비활성화
            }

            //팝업 메뉴 생성
            popup.SetOnMenuItemClickListener(new MyOnMenuItemClickListener(this, mListEventSettingAdapter, nodeModeSetting));
            // The listener keeps the activity, the adapter and the rule, so the menu choice can
            // act on that rule later.
            popup.Show();

        } //end void


        //------------------------------------------------------------------------------------------
        // 당겨서 새로고침
        //------------------------------------------------------------------------------------------
        private async void SwipeRefreshLayout_Refresh(object sender, System.EventArgs e)
        {
            // Stops the swipe spinner at once. The activity's own progress bar shows the reload
            // instead.
            mSwipeRefreshLayout.Refreshing = false;

            await RefreshList();

            await RefreshDisplay();
        }

        #endregion


        #region Basic Functions

        //------------------------------------------------------------------------------------------
        //리스트 갱신
        //------------------------------------------------------------------------------------------
        private async Task<bool> RefreshList()
        {
            try
            {
                // Becomes true if any loaded rule has isAlarm set, which leads to the
                // battery-optimization prompt below.
                bool isAlarm = false;

                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Visible;
                }

                // Fetches every unit with empty filters. The result replaces the global
                // listNodeUnit that the adapter also uses.
                Task<List<NodeUnit>> taskTotalUnit = PelteLin.REST.DMLGroup.GetViewListUnitAsync("", "", "", "", 3);

                List<NodeUnit> lstNodeUnit = null;

                lstNodeUnit = await taskTotalUnit;
                BeanFactory.Current.listNodeUnit = lstNodeUnit;
                // Loads the rules for the chosen gateway's MAC address into the global listMode,
                // which mListEvent then points to.
                BeanFactory.Current.listMode = DMLAutoMode.GetList2("", mNodeGateway.mac_address, "", "");
                // Row positions are numbered 0, 1, 2 and so on only in this branch. In the other
                // branch the rules keep whatever position values they came with.
                if (mNodeGateway == null || mNodeGateway.mac_address == "")
                {
                    mListEvent = BeanFactory.Current.listMode;
                    for (int i = 0; i < mListEvent.Count; i++)
                    {
                        mListEvent[i].position = i;
                    }
                }
                else
                {
                    mListEvent = BeanFactory.Current.listMode;
                }

                // Rules marked isAlarmOnly never appear on this screen.
                mListEvent = mListEvent.Where(n => n.isAlarmOnly == false).ToList();

                // When the switch is on, non-managers lose the manager-only rules and non-setup
                // users lose the setup-only rules. A user with both rights keeps every rule.
                if (swManager.Checked)
                {
                    if (!BeanFactory.User.UserAuth.Manager)
                    {
                        mListEvent = mListEvent.Where(n => n.isManager == false).ToList();
                    }
                    if (!BeanFactory.User.Setup)
                    {
                        mListEvent = mListEvent.Where(n => n.isSetup == false).ToList();
                    }

                }

                // Each remaining rule gets the current gateway. Delete reads nodeGateway to decide
                // which server call to use.
                for (int i = 0; i < mListEvent.Count; i++)
                {
                    mListEvent[i].nodeGateway = mNodeGateway;
                    if (mListEvent[i].isAlarm == true)
                    {
                        isAlarm = true;
                    }
                }

                if (mListEvent != null)
                {

                    if (mListEventSettingAdapter != null)
                    {
                        // Only the adapter's unit list is updated here. Its rule list changes in
                        // RefreshDisplay, which callers run next.
                        mListEventSettingAdapter.lstNodeUserUnit = BeanFactory.Current.listNodeUnit;
                    }

                    // Returns true when at least one rule is left after filtering. An empty result
                    // ends with false and a hidden progress bar.
                    if (mListEvent.Count > 0)
                    {
                        if (progressBar != null)
                        {
                            progressBar.Visibility = ViewStates.Gone;
                        }

                        // An "N" saved here means the user has already declined the
                        // battery-optimization prompt.
                        string strIsAlarm = PelteLin.Common.FuncSystem.getPreferencesString(this, Const.eSaveKey.IgnoreBatteryOptimization.ToString());
                        //알림 설정을 하나라도 사용하고 있으면 배터리 최적화 여부 확인
                        if (!mIsRequestIgnoreBatteryOptimization && isAlarm == true && strIsAlarm != "N")
                        {

                            Intent intent1 = new Intent(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
                            var aPowerManager = (Android.OS.PowerManager)GetSystemService(Context.PowerService);

                            intent1.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);

                            // No prompt when the system already exempts this package from battery
                            // optimization.
                            if (!aPowerManager.IsIgnoringBatteryOptimizations(BeanFactory.PackageName))
                            {
                                // Waits for the user's answer while RefreshList is still running.
                                bool isYes = await FuncLog.AlertSelectAsync(this, "알림", "배터리 최적화가 되어 있으면 알람이 오지 않거나 늦게 발생됩니다. \r\n\r\n배터리 최적화에서 제외하시겠습니까?", "확인", "취소");

                                if (isYes)
                                {
                                    mIsRequestIgnoreBatteryOptimization = true;
                                    StartActivity(intent1);
                                }
                                else
                                {
                                    // Declining stores "N", so later refreshes skip the prompt.
                                    FuncSystem.setPreferences(this, Const.eSaveKey.IgnoreBatteryOptimization.ToString(), "N");
                                }
                            }

                        }

                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged, the progress bar is hidden, and the method returns false.
                PelteLin.Common.FuncLog.LogWrite(ex, null);

                //프로그래스바가 보이면 숨김
                if (progressBar != null)
                {
                    progressBar.Visibility = ViewStates.Gone;
                }
            }

            //프로그래스바가 보이면 숨김
            if (progressBar != null)
            {
                // Reached on an empty list or after an exception. The progress bar is hidden
                // before false is returned.
                progressBar.Visibility = ViewStates.Gone;
            }
            return false;
        }

        //------------------------------------------------------------------------------------------
        // MListEventSettingAdapter_ItemUseFlag
        //------------------------------------------------------------------------------------------
        private void MListEventSettingAdapter_ItemUseFlag(object sender, int e)
        {
            try
            {
                // The adapter passes the rule itself as the sender of this event.
                NodeModeSetting nodeModeSetting = (NodeModeSetting)sender;

                // A manager-only rule is sent on only when the current user is a manager.
                // Otherwise the toggle is dropped without a message. Other rules are always sent
                // on.
                if (nodeModeSetting.isManager)
                {
                    if (BeanFactory.User.UserAuth.Manager)
                    {
                        mDeviceControl.ProcessEventUseFlagGroup(nodeModeSetting, 2500);
                    }
                }
                else
                {
                    mDeviceControl.ProcessEventUseFlagGroup(nodeModeSetting, 2500);
                }
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }

        //------------------------------------------------------------------------------------------
        // MListEventSettingAdapter_ItemMenuClick
        //------------------------------------------------------------------------------------------
        private void MListEventSettingAdapter_ItemMenuClick(object sender, int e)
        {
            try
            {
                // The sender is the row's menu ImageView, and its Tag carries the rule.
                ImageView button = (ImageView)sender;
                var nodeModeSetting = (NodeModeSetting)button.Tag;


                // A non-manager who opens a manager rule gets AutoAdd2 in INFO mode, which only
                // shows the rule. Everyone else gets the popup with copy, edit and delete.
                Intent intent = new Intent(this, typeof(AutoAdd2));
                if (nodeModeSetting.isManager)
                {
                    if (!BeanFactory.User.UserAuth.Manager)
                    {
                        intent.PutExtra("mac_address", nodeModeSetting.macAddress);
                        intent.PutExtra("schedule_key", nodeModeSetting.eventKey);
                        intent.PutExtra("event_group_id", nodeModeSetting.eventGroupID.ToString());
                        intent.PutExtra("mode", PelteLin.Const.eMode.INFO.ToString());                    //추가 = ADD, 수정 = UPDATE, 정보 = INFO
                        intent.PutExtra("mode_classify", PelteLin.Const.eModeClassify.EVENT.ToString());
                        // Opened without a request code, so closing it returns here through
                        // OnResume.
                        FuncSystem.ShowActivity(this, intent);
                    }
                    else
                    {
                        ShowPopupMenu(button);
                    }
                }
                else
                {
                    ShowPopupMenu(button);
                }
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }

        //------------------------------------------------------------------------------------------
        // IOnLongClickListener
        //------------------------------------------------------------------------------------------
        public void OnLongClick(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                // Gives a 100 ms vibration for a long press on a RecyclerView row.
                FuncSystem.Vibrator(this, 100);
            }
            catch (System.Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex, null);
            }
        }
        #endregion

        /// <summary>
        /// One instance is created for each popup. It holds the activity, the adapter and the rule,
        /// and carries out Copy, Update or Delete for that rule.
        /// </summary>
        private class MyOnMenuItemClickListener : Java.Lang.Object, PopupMenu.IOnMenuItemClickListener
        {
            private readonly AutoList2 myList;
            private readonly ListEventSettingAdapter2 myAdapter;
            private readonly NodeModeSetting myItemTag;

            public MyOnMenuItemClickListener(AutoList2 pActivity, ListEventSettingAdapter2 adapter, NodeModeSetting itemTag)
            {
                myList = pActivity;
                myAdapter = adapter;
                myItemTag = itemTag;
            }

            public bool OnMenuItemClick(IMenuItem item)
            {
                try
                {
                    // The intent is shared by Copy and Update, which differ only in the mode
                    // extra. Delete does not start it.
                    Intent intent = new Intent(myList, typeof(AutoAdd2));

                    intent.PutExtra("mode_classify", PelteLin.Const.eModeClassify.EVENT.ToString());
                    AlertDialog.Builder alert = new AlertDialog.Builder(myList);
                    EditText edtPassword = new EditText(myList);
                    string strPassword = string.Empty;
                    InputMethodManager imm = (InputMethodManager)myList.GetSystemService(Context.InputMethodService);

                    switch (item.ItemId)
                    {

                        // Opens AutoAdd2 with the rule's MAC address, key and group id in COPY
                        // mode.
                        case Resource.Id.mnuCopy:
                            intent.PutExtra("mac_address", myItemTag.macAddress);
                            intent.PutExtra("schedule_key", myItemTag.eventKey);
                            intent.PutExtra("event_group_id", myItemTag.eventGroupID.ToString());
                            intent.PutExtra("mode", PelteLin.Const.eMode.COPY.ToString());                    //추가 = ADD, 수정 = UPDATE, 정보 = INFO
                            PelteLin.Common.FuncSystem.ShowActivity(myList, intent);
                            break;

                        // Opens the same rule in UPDATE mode for editing.
                        case Resource.Id.mnuUpdate:
                            intent.PutExtra("mac_address", myItemTag.macAddress);
                            intent.PutExtra("schedule_key", myItemTag.eventKey);
                            intent.PutExtra("event_group_id", myItemTag.eventGroupID.ToString());
                            intent.PutExtra("mode", PelteLin.Const.eMode.UPDATE.ToString());
                            PelteLin.Common.FuncSystem.ShowActivity(myList, intent);
                            break;

                        // Delete asks for confirmation with a summary of the rule and a password
                        // field. The deletion runs only if the entered text passes
                        // CheckPhoneLastNumber.
                        case Resource.Id.mnuDelete:

                            alert.SetTitle(string.Format("이벤트 설정 삭제 \r\n"));
                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            // The days, the time window, the condition and the action are turned
                            // into text for the confirmation message.
                            string strDayOfWeek = FuncStateString.DayOfWeekStringFromBinary(myItemTag.dayOfWeekBin);
                            string strStartEnd = FuncStateString.StartEndTimeCycle(myItemTag);
                            string strCondition = FuncStateString.EventUnitCondition(myItemTag, myItemTag.nodeUnitCondition);
                            string strAction = FuncStateString.EventUnitAction(myItemTag, myItemTag.nodeUnitAction);

                            alert.SetMessage(string.Format("\r\n{0} {1}\r\n{2} {3}\r\n\r\n이벤트 설정을 삭제 하시겠습니까?", strDayOfWeek, strStartEnd, strCondition, strAction));

                            FuncWidgets.PasswordPhoneNumber(ref edtPassword);
                            alert.SetView(edtPassword);
                            // Forces the soft keyboard open while the dialog is shown. Both
                            // buttons toggle it again when pressed.
                            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                            
                            alert.SetPositiveButton("확인", async (senderAlert, args) =>
                            {
                                strPassword = edtPassword.Text;

                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                                if (FuncAuth.CheckPhoneLastNumber(strPassword))
                                {
                                    bool aIsResult = false;
                                    // Shows a progress alert that is closed in every branch that
                                    // follows.
                                    FuncLog.AlertProgress(myList, "이벤트를 삭제 중입니다.");

                                    Task<bool> taskDelteEvent;
                                    // Same firmware split as OnPause. LORA_GW, GW_PC and NONE
                                    // gateways delete by key and group id, and other types delete
                                    // by key only.
                                    if(myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || myItemTag.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
                                    {
                                        taskDelteEvent = Task.Run(() => DMLAutoMode.Delete_New_Group(myItemTag.macAddress, myItemTag.eventKey.ToString(), myItemTag.eventGroupID.ToString()));
                                    }
                                    else
                                    {
                                        taskDelteEvent = Task.Run(() => DMLAutoMode.Delete(myItemTag.macAddress, myItemTag.eventKey.ToString()));
                                    }
                                    // The server delete runs on a background task, and the dialog
                                    // callback awaits its result.
                                    aIsResult = await taskDelteEvent;

                                    if(aIsResult)
                                    {
                                        //------------------------------------------------------------------------------------------
                                        // G/W 디바이스를 재연결한다.
                                        //------------------------------------------------------------------------------------------
                                        if (DMLGateway.CommandController(myItemTag.macAddress, Const.eCMDPowerController.RECONNECT))
                                        {
                                            FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                            FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되었습니다.");
                                            await myList.RefreshList();

                                            await myList.RefreshDisplay();
                                        }
                                        else
                                        {
                                            FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                            FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되지 않았습니다.");
                                        }
                                    }
                                    else
                                    {
                                        FuncLog.AlertProgressEnd("이벤트를 삭제 중입니다.");
                                        FuncLog.Alert(myList, "이벤트가 정상적으로 삭제 되지 않았습니다.");
                                    }
                                }
                                else
                                {
                                    // A wrong number cancels the delete with an alert. No server
                                    // call is made.
                                    FuncLog.Alert(myList, "전화번호가 틀립니다.");
                                }
                            });

                            // Cancelling only closes the keyboard. The rule is left untouched.
                            alert.SetNegativeButton("취소", (senderAlert, args) =>
                            {
                                imm.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.None);
                            });

                            // The dialog is shown first, and then the password field takes focus
                            // and brings up the keyboard.
                            alert.Show();
                            edtPassword.FocusableInTouchMode = true;
                            edtPassword.RequestFocus();
                            imm.ShowSoftInput(edtPassword, ShowFlags.Forced);
                            break;
                    }

                    // Returns true for any menu item, handled or not. It returns false only when
                    // an exception was caught.
                    return true;
                }
                catch (Exception ex)
                {
                    PelteLin.Common.FuncLog.LogWrite(ex, null);
                }

                return false;
            }
        }
    }
}
