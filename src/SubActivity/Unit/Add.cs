/*
 * Builds the screen for adding, updating, copying or deleting a control unit, configured by the
 * extras of the launching intent. OnCreate only sets the layout and posts Init to the main looper
 * 200 ms later. Init finds the existing unit in BeanFactory.Current.registerListUnit, checks that
 * the server time call succeeds, binds views and handlers, and fills the spinners. It then
 * preselects values from the found unit and locks controls according to the mode. The click and
 * selection handlers step the address spinner with wrap-around, derive a reference value from the
 * chosen reference device, and compose a default unit name from the current selections.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using static Android.App.ActionBar;
using static PelteLin.Const;

namespace PelteLin.SubActivity.Unit
{
    [Activity(Label = "UnitAdd", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class Add : Activity
    {
        #region UI Object

        #region Button

        Button BtnSettingNorth;
        Button BtnIRTest;
        Button btnAddressPlus;
        Button btnAddressMinus;

        #endregion

        #region TextView

        /// <summary>
        /// Tapping this label fills edtUnitName with a generated name (see TxtUnitName_Click); it
        /// does not edit the name itself.
        /// </summary>
        TextView txtUnitName;

        /// <summary>
        /// Label and unit-suffix pair for the first relay action time; edtRelayActionTime's
        /// TextChanged handler is wired to it in Init.
        /// </summary>
        TextView txtRelayActionMethod;
        TextView txtRelayActionMethodUnit;

        /// <summary>
        /// Same pairing as above for the second relay action time and edtRelayActionTime2.
        /// </summary>
        TextView txtRelayActionMethod2;
        TextView txtRelayActionMethod2Unit;

        TextView txtMotorDirectionDesc;

        TextView txtUnitFND;
        TextView txtArithmeticOperation;

        #endregion

        #region EditText

        /// <summary>
        /// Filled from mNodeUnit.unit_name when an existing unit is found; disabled and greyed out
        /// in delete mode.
        /// </summary>
        EditText edtUnitName;

        EditText edtRelayActionTime;
        EditText edtRelayActionTime2;

        EditText edtArithmeticOperationValue;

        EditText edtDataMin;
        EditText edtDataMax;

        /// <summary>
        /// Written by CboRelayRefMac_ItemSelected whenever a reference device is picked, so a user
        /// edit is overwritten on the next selection.
        /// </summary>
        EditText edtRefValue;

        #endregion

        #region Switch

        /// <summary>
        /// swUseConfirm starts checked and swUseFadeIn unchecked in Init; both are then overwritten
        /// from the existing unit if one was found.
        /// </summary>
        Switch swUseConfirm;
        Switch swUseFadeIn;

        #endregion

        #region ImageView

        ImageView MenuLeft;
        ImageView MenuRight;

        #endregion

        #region Button

        Button BtnApply;

        #endregion

        #region TextView

        TextView txtTitle;

        #endregion

        #region ProgressBar

        /// <summary>
        /// The only view looked up in OnCreate, so it can be shown before Init binds the rest; Init
        /// makes it visible before loading spinner data.
        /// </summary>
        public ProgressBar progressBar;

        #endregion

        #region LinearLayout

        /// <summary>
        /// Row containers whose visibility decides which fields appear; TxtUnitName_Click reads the
        /// visibility of layPurposeOfUse and layRequestAction to choose the name format.
        /// </summary>
        LinearLayout layGateway;
        LinearLayout layUnitLocation;
        LinearLayout layUnitType;
        LinearLayout layUnitSeq;
        LinearLayout layPurposeOfUse;
        LinearLayout layAddress;
        LinearLayout layRequestAction;
        LinearLayout layMotorDirection;
        LinearLayout layMotorDirectionDesc;
        LinearLayout laySettingNorth;

        LinearLayout layRelayType;
        LinearLayout layRelayAction;
        LinearLayout layRelayActionMethod;
        LinearLayout layRelayActionMethod2;
        LinearLayout layDataMin;
        LinearLayout layDataMax;

        LinearLayout layArithmeticOperation;
        LinearLayout layUnitFND;
        LinearLayout layUnitStateDesc;
        /// <summary>
        /// Second reference-device row; CboRelayRefMac_ItemSelected hides it on every selection and
        /// shows it again only in its default branch.
        /// </summary>
        LinearLayout layRelayRefMac;
        LinearLayout layRelayRefMac2;

        LinearLayout layIRProduct;
        LinearLayout layIRMaker;
        LinearLayout layIRRemocon;

        LinearLayout layUseConfirm;
        LinearLayout layUnitName;
        /// <summary>
        /// Holds the IR test button; hidden in delete mode.
        /// </summary>
        LinearLayout layIRTest;
        LinearLayout layIRSignal;
        LinearLayout layUseFadeIn;
        LinearLayout layDecimalPoint;

        #endregion

        #region Spinner

        Spinner cboGateway;
        Spinner cboUnitLocation;
        Spinner cboUnitType;
        Spinner cboUnitSeq;
        Spinner cboPurposeOfUse;
        /// <summary>
        /// Stepped one item at a time by btnAddressPlus and btnAddressMinus, which wrap around at
        /// both ends.
        /// </summary>
        Spinner cboAddress;
        Spinner cboRequestAction;
        Spinner cboRelayType;
        Spinner cboMotorDirection;
        /// <summary>
        /// cboRelayRefMac holds NodeUnit items, so its SelectedItem is cast to NodeUnit in the
        /// handlers.
        /// </summary>
        Spinner cboRelayAction, cboRelayRefMac;
        Spinner cboUnitFND;

        Spinner cboArithmeticOperation;
        Spinner cboUnitStateDesc;

        Spinner cboIRProduct;
        Spinner cboIRMaker;
        Spinner cboIRRemocon;
        Spinner cboIRSignal;

        Spinner cboDecimalPoint;

        #endregion

        #endregion

        /// <summary>
        /// Sets the layout and finds the progress bar, then defers the rest of the setup to Init
        /// through a main-looper Handler. The catch here covers only this synchronous part; Init
        /// has its own handler because it is async void.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.sub_activity_unit_add);

                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

                // Posting with a 200 ms delay lets the activity finish creating before Init
                // starts. Because the post uses Looper.MainLooper, Init still runs on the UI
                // thread and can touch views.
                Handler h = new Handler(Looper.MainLooper);
                Action myAction = () =>
                {
                    Init();
                };
                h.PostDelayed(myAction, 200);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Runs the whole setup in a fixed order: read the extras and find the unit, check the
        /// network, bind views and events, fill the spinners, preselect values from the unit, then
        /// apply the mode. Later steps depend on earlier ones; for example, the preselection loops
        /// need the adapters filled at 438–459.
        /// </summary>
        async void Init()
        {
            try
            {
                try
                {
                    // If Intent.Extras is null, the first GetString throws. The inner catch then
                    // skips the lookup and leaves mNodeUnit unset, and setup continues as an add.
                    mMacAddress = Intent.Extras.GetString("mac_address");
                    mUnitID = Intent.Extras.GetString("unit_id");
                    mUnitFunc = Intent.Extras.GetString("func");
                    mUnitRegAddr = Intent.Extras.GetString("reg_addr");
                    mUnitType = Intent.Extras.GetString("unit_type");
                    mMode = Intent.Extras.GetString("mode");
                    mIRCode = Intent.Extras.GetString("ir_code");

                    // The exact lookup also matches function, start register and IR code once func
                    // and reg_addr are present. For example, func "3" and reg_addr "10" require
                    // function == 3 and req_start_address == 10. Otherwise only mac, type and unit
                    // id are matched, and Find returns the first such unit.
                    if (mUnitFunc != null && mUnitRegAddr != null && mUnitFunc != string.Empty && mUnitRegAddr != string.Empty && mIRCode != string.Empty)
                    {
                        mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == mMacAddress && n.unit_type == mUnitType && n.unit_id == mUnitID && n.function == mUnitFunc.ToInt() && n.req_start_address == mUnitRegAddr.ToInt() && n.ir_code == mIRCode.ToInt());
                    }
                    else
                    {
                        mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == mMacAddress && n.unit_type == mUnitType && n.unit_id == mUnitID);
                    }
                }
                catch (Exception ex)
                {
                    // Failures here are only printed so the form can still open; any later failure
                    // goes to the outer catch and FuncLog.
                    System.Console.WriteLine(ex.StackTrace);
                }
                #region 네트워크 상태 체크

                // If the server time request fails, an alert is shown and Init returns before any
                // view or event is bound. The screen then keeps only its layout and progress bar.
                bool isDateTime = await FuncNetwork.isGetDateTimeAsync();
                if (!isDateTime)
                {
                    FuncLog.Alert(this, "ICT서버와 통신이 원활하지 않습니다. 잠시 후 다시 시도해 주세요.");

                    return;
                }

                #endregion

                #region Find UI

                #region ImageView

                MenuLeft = FindViewById<ImageView>(Resource.Id.Menu_left);
                MenuRight = FindViewById<ImageView>(Resource.Id.Menu_right);

                #endregion

                #region Button

                BtnApply = FindViewById<Button>(Resource.Id.act_apply);

                BtnIRTest = FindViewById<Button>(Resource.Id.btnIRTest);

                BtnSettingNorth = FindViewById<Button>(Resource.Id.btnSettingNorth);

                btnAddressPlus = FindViewById<Button>(Resource.Id.btnAddressPlus);
                btnAddressMinus = FindViewById<Button>(Resource.Id.btnAddressMinus);

                #endregion

                #region TextView

                txtTitle = FindViewById<TextView>(Resource.Id.Menu_title_text);
                // Placeholder title; the mode block at the end of Init replaces it.
                txtTitle.Text = "제어 장치 추가";

                #endregion

                #region ImageView

                MenuLeft.SetBackgroundResource(Resource.Drawable.btn_header_back);
                MenuRight.SetBackgroundResource(Resource.Drawable.btn_header_add_white);

                #endregion

                #region Event

                // Only the left header icon gets a handler here; MenuRight only receives a
                // background image.
                MenuLeft.Click += BtnMenuLeft_Click;

                BtnApply.Click += BtnApply_Click;

                BtnIRTest.Click += BtnIRTest_Click;

                BtnSettingNorth.Click += BtnSettingNorth_Click;

                btnAddressPlus.Click += BtnAddressPlus_Click;
                btnAddressMinus.Click += BtnAddressMinus_Click;

                #endregion

                #region LinearLayout

                layGateway = FindViewById<LinearLayout>(Resource.Id.layGateway);

                layUnitLocation = FindViewById<LinearLayout>(Resource.Id.layUnitLocation);
                layUnitType = FindViewById<LinearLayout>(Resource.Id.layUnitType);
                layUnitName = FindViewById<LinearLayout>(Resource.Id.layUnitName);

                layUnitSeq = FindViewById<LinearLayout>(Resource.Id.layUnitSeq);

                layPurposeOfUse = FindViewById<LinearLayout>(Resource.Id.layPurposeOfUse);

                layAddress = FindViewById<LinearLayout>(Resource.Id.layAddress);

                layRequestAction = FindViewById<LinearLayout>(Resource.Id.layRequestAction);

                layMotorDirection = FindViewById<LinearLayout>(Resource.Id.layMotorDirection);
                layMotorDirectionDesc = FindViewById<LinearLayout>(Resource.Id.layMotorDirectionDesc);
                txtMotorDirectionDesc = FindViewById<TextView>(Resource.Id.txtMotorDirectionDesc);

                laySettingNorth = FindViewById<LinearLayout>(Resource.Id.laySettingNorth);

                layRelayType = FindViewById<LinearLayout>(Resource.Id.layRelayType);

                layRelayAction = FindViewById<LinearLayout>(Resource.Id.layRelayAction);

                layUnitStateDesc = FindViewById<LinearLayout>(Resource.Id.layUnitStateDesc);

                layRelayRefMac = FindViewById<LinearLayout>(Resource.Id.layRelayRefMac);
                layRelayRefMac2 = FindViewById<LinearLayout>(Resource.Id.layRelayRefMac2);

                layRelayActionMethod = FindViewById<LinearLayout>(Resource.Id.layRelayActionMethod);
                layRelayActionMethod2 = FindViewById<LinearLayout>(Resource.Id.layRelayActionMethod2);

                layDataMin = FindViewById<LinearLayout>(Resource.Id.layDataMin);
                layDataMax = FindViewById<LinearLayout>(Resource.Id.layDataMax);

                layArithmeticOperation = FindViewById<LinearLayout>(Resource.Id.layArithmeticOperation);

                layUnitFND = FindViewById<LinearLayout>(Resource.Id.layUnitFND);

                layIRProduct = FindViewById<LinearLayout>(Resource.Id.layIRProduct);
                layIRMaker = FindViewById<LinearLayout>(Resource.Id.layIRMaker);
                layIRRemocon = FindViewById<LinearLayout>(Resource.Id.layIRRemocon);
                layIRSignal = FindViewById<LinearLayout>(Resource.Id.layIRSignal);


                layUseConfirm = FindViewById<LinearLayout>(Resource.Id.layUseConfirm);
                layIRTest = FindViewById<LinearLayout>(Resource.Id.layIRTest);

                layUseFadeIn = FindViewById<LinearLayout>(Resource.Id.layUseFadeIn);

                layDecimalPoint = FindViewById<LinearLayout>(Resource.Id.layDecimalPoint);

                #endregion

                #region Spinner

                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                cboUnitLocation = FindViewById<Spinner>(Resource.Id.cboUnitLocation);
                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                cboUnitSeq = FindViewById<Spinner>(Resource.Id.cboUnitSeq);
                cboPurposeOfUse = FindViewById<Spinner>(Resource.Id.cboPurposeOfUse);
                cboAddress = FindViewById<Spinner>(Resource.Id.cboAddress);
                cboRequestAction = FindViewById<Spinner>(Resource.Id.cboRequestAction);
                cboMotorDirection = FindViewById<Spinner>(Resource.Id.cboMotorDirection);

                cboRelayType = FindViewById<Spinner>(Resource.Id.cboRelayType);
                cboRelayAction = FindViewById<Spinner>(Resource.Id.cboRelayAction);
                cboRelayRefMac = FindViewById<Spinner>(Resource.Id.cboRelayRefMac);
                cboUnitFND = FindViewById<Spinner>(Resource.Id.cboUnitFND);

                cboArithmeticOperation = FindViewById<Spinner>(Resource.Id.cboArithmeticOperation);
                cboUnitStateDesc = FindViewById<Spinner>(Resource.Id.cboUnitStateDesc);

                cboIRProduct = FindViewById<Spinner>(Resource.Id.cboIRProduct);
                cboIRMaker = FindViewById<Spinner>(Resource.Id.cboIRMaker);
                cboIRRemocon = FindViewById<Spinner>(Resource.Id.cboIRRemocon);
                cboIRSignal = FindViewById<Spinner>(Resource.Id.cboIRSignal);

                cboDecimalPoint = FindViewById<Spinner>(Resource.Id.cboDecimalPoint);

                #endregion

                #region Button

                BtnSettingNorth = FindViewById<Button>(Resource.Id.btnSettingNorth);

                BtnIRTest = FindViewById<Button>(Resource.Id.btnIRTest);

                #endregion

                #region TextView

                txtUnitName = FindViewById<TextView>(Resource.Id.txtUnitName);

                // The name label becomes a tap target that builds a default name from the current
                // spinner selections.
                txtUnitName.Click += TxtUnitName_Click;

                #endregion

                #region EditText

                edtUnitName = FindViewById<EditText>(Resource.Id.edtUnitName);

                txtRelayActionMethod = FindViewById<TextView>(Resource.Id.txtRelayActionMethod);
                txtRelayActionMethodUnit = FindViewById<TextView>(Resource.Id.txtRelayActionMethodUnit);
                edtRelayActionTime = FindViewById<EditText>(Resource.Id.edtRelayActionTime);

                // Both relay time fields get change handlers so their related labels can react to
                // typed values.
                edtRelayActionTime.TextChanged += EdtRelayActionTime_TextChanged;

                txtRelayActionMethod2 = FindViewById<TextView>(Resource.Id.txtRelayActionMethod2);
                txtRelayActionMethod2Unit = FindViewById<TextView>(Resource.Id.txtRelayActionMethod2Unit);
                edtRelayActionTime2 = FindViewById<EditText>(Resource.Id.edtRelayActionTime2);

                edtRelayActionTime2.TextChanged += EdtRelayActionTime2_TextChanged;

                edtArithmeticOperationValue = FindViewById<EditText>(Resource.Id.edtArithmeticOperationValue);

                edtRefValue = FindViewById<EditText>(Resource.Id.edtRefValue);

                edtDataMin = FindViewById<EditText>(Resource.Id.edtDataMin);
                edtDataMax = FindViewById<EditText>(Resource.Id.edtDataMax);

                #endregion

                #region Switch

                swUseConfirm = FindViewById<Switch>(Resource.Id.swUseConfirm);
                // These defaults apply to a new unit; the Update block below overwrites them when
                // mNodeUnit was found.
                swUseConfirm.Checked = true;

                swUseFadeIn = FindViewById<Switch>(Resource.Id.swUseFadeIn);
                swUseFadeIn.Checked = false;

                #endregion

                #endregion

                #region Spinner Event

                // Selection handlers are attached before the adapters are filled, so the
                // selections made by filling and by SetSelection below pass through these
                // handlers.
                cboGateway.ItemSelected += CboGateway_ItemSelected;
                cboUnitLocation.ItemSelected += CboUnitLocation_ItemSelected;
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;
                // Two handlers are attached to cboRequestAction, and both run on each selection in
                // this order.
                cboRequestAction.ItemSelected += CboRequestAction_ItemSelected;
                cboRequestAction.ItemSelected += Spinner_ItemSelectedRequestAction;
                cboAddress.ItemSelected += CboAddress_ItemSelected;
                cboUnitSeq.ItemSelected += CboUnitSeq_ItemSelected;
                cboPurposeOfUse.ItemSelected += CboPurposeOfUse_ItemSelected;
                cboMotorDirection.ItemSelected += CboMotorDirection_ItemSelected;
                cboRelayAction.ItemSelected += CboRelayAction_ItemSelected;

                cboRelayRefMac.ItemSelected += CboRelayRefMac_ItemSelected;

                cboIRProduct.ItemSelected += cboIRProduct_ItemSelected;
                cboIRMaker.ItemSelected += cboIRMaker_ItemSelected;
                cboIRRemocon.ItemSelected += cboIRRemocon_ItemSelected;
                cboIRSignal.ItemSelected += CboIRSignal_ItemSelected;

                #endregion

                // Shown before the spinner data is loaded.
                if (progressBar != null) { progressBar.Visibility = ViewStates.Visible; }

                // The gateway list is built with mMacAddress, so the launching unit's gateway can
                // be preselected.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, mMacAddress);
                // Each code spinner is filled from a dictionary list selected by eCodeType; the
                // items are NodeCode values, as the casts below rely on.
                var _listStatus = FuncDictionary.InfoCodeList(eCodeType.UNIT_STATE_DESC);
                FuncControl.SpinnerCode(_listStatus, ref cboUnitStateDesc, this, true, "", "");

                var _listAction = FuncDictionary.InfoCodeList(eCodeType.RELAY_ACTION);
                FuncControl.SpinnerCode(_listAction, ref cboRelayAction, this, true, "", "");

                var _listEnvironment = FuncDictionary.InfoCodeList(eCodeType.ENVIRONMENT_SENSOR);
                FuncControl.SpinnerCode(_listEnvironment, ref cboPurposeOfUse, this, true, "", "");


                var _listMotor = FuncDictionary.InfoCodeList(eCodeType.MOTOR_CONTROL);
                FuncControl.SpinnerCode(_listMotor, ref cboMotorDirection, this, true, "", "");

                // The relay type spinner starts on the NO option.
                FuncControl.SpinnerRelayType(ref cboRelayType, this, eRelayType.NO.ToString());

                var _listRefMac = new List<NodeUnit>();
                // The unit list is loaded on a worker thread; the await resumes on the UI context,
                // so the spinner can be filled right after.
                List<NodeUnit> listRefMac = await Task.Run(() => DMLGroup.GetViewListUnit2Async());
                _listRefMac = listRefMac;

                // Reduces all units to the candidates offered as reference devices before binding
                // them to cboRelayRefMac.
                var blind_control_infos = FuncNodeUnit.GetRefMac(_listRefMac);
                FuncControl.Spinner<NodeUnit>.ListValue(blind_control_infos, ref cboRelayRefMac, this);

                #region Update

                // For update, copy or delete, this copies the stored name and switches and
                // preselects the state and reference device. With no match, the spinners keep
                // their first item.
                if (mNodeUnit != null)
                {
                    edtUnitName.Text = mNodeUnit.unit_name;

                    swUseConfirm.Checked = mNodeUnit.isUseConfirm;
                    swUseFadeIn.Checked = mNodeUnit.isUseFadeIn;

                    #region Select Spinner
                    #region UnitStateDesc

                    // Linear scan over the adapter items; the first item whose Key equals
                    // relayStateKey is selected.
                    for (int i = 0; i < cboUnitStateDesc.Adapter.Count; i++)
                    {
                        NodeCode _nodeCode = (NodeCode)cboUnitStateDesc.Adapter.GetItem(i);

                        if (_nodeCode.Key == mNodeUnit.relayStateKey)
                        {
                            cboUnitStateDesc.SetSelection(i);
                            break;
                        }
                    }
                    #endregion
                    #region RefValueDevice

                    for (int i = 0; i < cboRelayRefMac.Adapter.Count; i++)
                    {
                        NodeUnit _nodeUnit = (NodeUnit)cboRelayRefMac.Adapter.GetItem(i);

                        // A reference device is identified by four fields together: mac address,
                        // unit id against ref_info_address, function, and start address. A device
                        // matching on mac only is not selected.
                        if (_nodeUnit.mac_address == mNodeUnit.ref_mac_address
                        && _nodeUnit.iUnit_id == mNodeUnit.ref_info_address
                        && _nodeUnit.function == mNodeUnit.ref_info_function
                        && _nodeUnit.req_start_address == mNodeUnit.ref_info_start_address)
                        {

                            cboRelayRefMac.SetSelection(i);
                            break;
                        }
                    }

                    #endregion
                    #endregion
                }

                #endregion

                // Any launch without a found unit is treated as an add, whatever the mode says.
                // UPDATE or DELETE therefore only lock controls when the lookup succeeded.
                if (mMode == eMode.ADD.ToString() || mNodeUnit == null)
                {
                    txtTitle.Text = "제어장치 추가";
                }
                else if (mMode == eMode.UPDATE.ToString())
                {
                    // In update mode the fields that identify the unit (gateway, location, type,
                    // sequence, address, request action, IR selection) are locked and the address
                    // steppers are removed. Name, switches and relay settings stay editable.
                    txtTitle.Text = "제어장치 수정";

                    cboGateway.Enabled = false;

                    cboUnitLocation.Enabled = false;
                    cboUnitType.Enabled = false;
                    cboUnitSeq.Enabled = false;
                    cboPurposeOfUse.Enabled = false;

                    cboAddress.Enabled = false;
                    btnAddressPlus.Visibility = ViewStates.Gone;
                    btnAddressMinus.Visibility = ViewStates.Gone;

                    cboRequestAction.Enabled = false;

                    cboIRProduct.Enabled = false;
                    cboIRMaker.Enabled = false;
                    cboIRRemocon.Enabled = false;
                    cboIRSignal.Enabled = false;
                }
                else if (mMode == eMode.COPY.ToString())
                {
                    // Copy keeps every control editable, but the values were already preset from
                    // the source unit above.
                    txtTitle.Text = "제어장치 추가";
                }
                else if(mMode == eMode.DELETE.ToString())
                {
                    // Delete mode locks almost every input, greys the text fields and relabels the
                    // apply button, so the form only shows what will be removed.
                    txtTitle.Text = "제어장치 삭제";
                    BtnApply.Text = "삭제";

                    cboGateway.Enabled = false;

                    cboUnitLocation.Enabled = false;
                    cboUnitType.Enabled = false;
                    cboUnitSeq.Enabled = false;
                    cboPurposeOfUse.Enabled = false;

                    cboAddress.Enabled = false;
                    btnAddressPlus.Visibility = ViewStates.Gone;
                    btnAddressMinus.Visibility = ViewStates.Gone;

                    cboRequestAction.Enabled = false;
                    cboRelayType.Enabled = false;
                    cboRelayAction.Enabled = false;
                    cboUnitStateDesc.Enabled = false; ;

                    cboIRProduct.Enabled = false;
                    cboIRMaker.Enabled = false;
                    cboIRRemocon.Enabled = false;
                    cboIRSignal.Enabled = false;
                    layIRTest.Visibility = ViewStates.Gone;

                    edtUnitName.Enabled = false;
                    swUseConfirm.Enabled = false;
                    swUseFadeIn.Enabled = false;
                    edtRelayActionTime.Enabled = false;

                    edtDataMax.Enabled = false;
                    edtDataMin.Enabled = false;

                    edtDataMax.SetTextColor(Android.Graphics.Color.ParseColor("#cccccc"));
                    edtDataMin.SetTextColor(Android.Graphics.Color.ParseColor("#cccccc"));
                    edtUnitName.SetTextColor(Android.Graphics.Color.ParseColor("#cccccc"));
                    edtRelayActionTime.SetTextColor(Android.Graphics.Color.ParseColor("#cccccc"));
                }
            }

            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// 주소값 -1[Click 이벤트]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnAddressMinus_Click(object sender, EventArgs e)
        {
            try
            {
                // Steps back one item and wraps from the first to the last. For example, with 5
                // items position 3 becomes 2 and position 0 becomes 4.
                int currPos = (int)cboAddress.SelectedItemId;
                int spinnerCount = cboAddress.Adapter.Count;
                // The comparison is <= 0 rather than == 0, so a negative id also wraps to the last
                // item.
                if (currPos <= 0)
                {
                    currPos = spinnerCount - 1;
                }
                else
                {
                    currPos--;
                }
                cboAddress.SetSelection(currPos);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// 주소값 +1[Click 이벤트]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnAddressPlus_Click(object sender, EventArgs e)
        {
            try
            {
                // Steps forward one item and wraps from the last to the first. For example, with 5
                // items position 2 becomes 3 and position 4 becomes 0.
                int currPos = (int)cboAddress.SelectedItemId;
                int spinnerCount = cboAddress.Adapter.Count;
                if (currPos >= spinnerCount - 1)
                {
                    currPos = 0;
                }
                else
                {
                    currPos++;
                }

                cboAddress.SetSelection(currPos);
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Relay Device 선택[Selected 이벤트]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CboRelayRefMac_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Hidden first so that only the default branch below shows it again; switching
                // from a generic device back to a relay hides the row.
                layRelayRefMac2.Visibility = ViewStates.Gone;

                // The chosen device is kept in mNodeUnitRef for later use outside this handler.
                mNodeUnitRef = (NodeUnit)((Spinner)sender).SelectedItem;
                // Stays 0 when adding; for an existing unit, its stored ref_value is converted by
                // GetRefValueDivide using the selected device.
                double relay_ref_value = 0;

                if (mNodeUnit != null)
                {
                    relay_ref_value = FuncNodeUnit.GetRefValueDivide(mNodeUnit.ref_value, mNodeUnitRef);
                }

                eUnitType type = mNodeUnitRef.eUnitType;

                // The device type decides the reference value. NONE gives 0, and the relay types
                // give 1. Blind types give the computed value only at start address 0 and 1
                // otherwise. Any other type gives 0 when adding or the computed value when
                // editing.
                switch (type)
                {
                    case eUnitType.NONE:
                        edtRefValue.Text = "0";
                        break;
                    case eUnitType.RELAY:
                    case eUnitType.RM_2C2:
                    case eUnitType.RM_4C6:
                    case eUnitType.RM_5C2:
                        edtRefValue.Text = "1";
                        break;
                    case eUnitType.PV_BLIND_WINDOW_SPURT:
                    case eUnitType.PV_BLIND_WINDOW_TILT:
                        // For blind devices, start address 0 takes the converted stored value, and
                        // any other address is fixed at 1.
                        if (mNodeUnitRef.req_start_address == 0)
                        {
                            edtRefValue.Text = relay_ref_value.ToString();
                        }
                        else
                        {
                            edtRefValue.Text = "1";
                        }
                        break;
                    // The only case that makes the second reference row visible.
                    default:
                        if (mNodeUnit == null)
                        {
                            edtRefValue.Text = "0";
                        }
                        else
                        {
                            edtRefValue.Text = relay_ref_value.ToString();
                        }
                        layRelayRefMac2.Visibility = ViewStates.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// 기기명 클릭[Click 이벤트]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtUnitName_Click(object sender, EventArgs e)
        {
            // Nothing happens until both a location and a unit type are selected. In the IN
            // location the name is "{relay sequence} {purpose description}" when the purpose row
            // is visible, otherwise "{relay sequence} {unit type}". In UNIT485 it is "#{address}
            // {request action description}" or "#{address} {unit type}". Other locations leave the
            // name unchanged.
            if (mNodeUnitLocation != null && mNodeUnitType != null)
            {
                if (mNodeUnitLocation.Key == eUnitLocation.IN.ToString())
                {
                    if (mNodeAddress != null)
                    {
                        // The relay sequence spinner items are NodeGatewayRelay; a null selection
                        // leaves the name unchanged.
                        NodeGatewayRelay node_relay_seq = (NodeGatewayRelay)cboUnitSeq.SelectedItem;
                        if (node_relay_seq != null)
                        {
                            if (layPurposeOfUse.Visibility == ViewStates.Visible)
                            {
                                var code = (NodeCode)cboPurposeOfUse.SelectedItem;

                                edtUnitName.Text = $"{node_relay_seq.ToString()} {code.Description}";
                            }
                            else
                            {
                                edtUnitName.Text = $"{node_relay_seq.ToString()} {mNodeUnitType.ToString()}";
                            }
                        }
                    }
                }
                else if (mNodeUnitLocation.Key == eUnitLocation.UNIT485.ToString())
                {
                    // The request action row's visibility decides which description follows the
                    // address.
                    if (layRequestAction.Visibility == ViewStates.Visible)
                        edtUnitName.Text = $"#{mNodeAddress.ToString()} {mNodeRequestAction.Description}";
                    else
                        edtUnitName.Text = $"#{mNodeAddress.ToString()} {mNodeUnitType.ToString()}";
                }
            }
        }

    }
}
