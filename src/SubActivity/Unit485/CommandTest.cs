/*
 * Builds an Android screen for sending one test command to a unit behind a gateway and, for
 * query-type commands, showing the stored reply. The user picks a gateway, a unit address and a
 * unit type, then works through spinners that feed each other: unit type fills the sub-group list,
 * sub-group fills the sub-key list (and the function row for HOLDING), and sub-key fills the
 * action list. Each selection handler only stores its chosen item in an m-field. The test button
 * reads those fields, so it sends whatever the cascade last stored.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Android.Content.PM;
using System.Collections.Generic;
using PelteLin.Common;
using System.Linq;
using System.Threading.Tasks;
using PelteLin.Models;
using PelteLin.REST;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
	/// Code 테스트 명령 실행	
	/// </summary>
   
    [Activity(Label = "CommandTest", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CommandTest : Activity
    {
        /// <summary>
        /// Shown while a test command runs; BtnTest_Click dismisses it on its normal path, on the
        /// empty-write early return and in its catch block.
        /// </summary>
        Control.dProgressDialog mProgress;

        /// <summary>
        /// Row holding cboFunc, made visible only when the selected sub-group is HOLDING.
        /// </summary>
        LinearLayout layFunc;
       
        Spinner cboGateway;
        Spinner cboUnitAddr;
        Spinner cboUnitType;
        Spinner cboSubGroup;
        Spinner cboSubKey;
        Spinner cboSubKeyAction;
        Spinner cboFunc;
        EditText edtActionMethod;
        
        TextView txtResult;
        TextView txtResultDesc;
        Button btnTest;
        
        List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Code-group entries of type CTRL_485_TYPE; the sub-group, sub-key and action lists are
        /// all filtered from this one list.
        /// </summary>
        List<NodeCode> mListGroup = new List<NodeCode>();

        /// <summary>
        /// Current selections start as fresh instances, and the test button reads them as they are
        /// until a spinner reports a selection.
        /// </summary>
        NodeGateway mNodeGateway = new NodeGateway();
        NodeCode mNodeUnitType = new NodeCode();
        NodeCode mNodeSubGroup = new NodeCode();
        NodeCode mNodeSubKey = new NodeCode();
        NodeCode mNodeSubKeyAction = new NodeCode();
        NodeCode mNodeFunc = new NodeCode();

        /// <summary>
        /// Parsed from the address spinner's selected string; stays 0 until that spinner reports a
        /// selection.
        /// </summary>
        int mUnitAddr = 0;

        ImageView mMenuLeft, mMenuRight;
        TextView mTxtTitle;

        /// <summary>
        /// Init must run before the Click subscription below, because Init is what assigns btnTest;
        /// if Init fails, that subscription throws and only reaches the catch block here.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.SubActivity_485CommandTest);

                mProgress = new Control.dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                #region 상단메뉴 컨트롤러 정의
                TextView TxtMenu = FindViewById<TextView>(Resource.Id.menuTitle);

                mMenuLeft = FindViewById<ImageView>(Resource.Id.menuLeft);
                mMenuRight = FindViewById<ImageView>(Resource.Id.menuRight);
                mTxtTitle = FindViewById<TextView>(Resource.Id.menuTitle);

                mMenuLeft.SetBackgroundResource(Resource.Drawable.icons8_left_2_50);
                mMenuRight.SetBackgroundResource(Resource.Drawable.icons8_icons8_menu_50);
                mTxtTitle.Text = "UNIT485 테스트";

                // The left menu icon is the only one wired; it closes this screen.
                mMenuLeft.Click += BtnMenuLeft_Click;

                #endregion
               
                // 컨트롤러 초기화
                Init();

                //버튼 이벤트 초기화
                btnTest.Click += BtnTest_Click;
                
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Control 초기화
        /// </summary>
        void Init()
        {
            try
            {
                mListUnitType = Common.FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Filtered once at start-up; later handlers narrow it further by unit type, group
                // type and sub key.
                mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == Const.eCodeType.CTRL_485_TYPE.ToString()).ToList();

                cboGateway = FindViewById<Spinner>(Resource.Id.cboGateway);
                // Handlers are attached after each spinner is filled; Android raises ItemSelected
                // for the initial position once the view is laid out, which seeds the m-fields and
                // starts the cascade.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false,"");
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = FindViewById<Spinner>(Resource.Id.cboUnitAddr);
                // The address spinner is filled by SpinnerNumeric with the bounds passed here, and
                // its items are read back as strings.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, 0, 1, 255);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                cboUnitType = FindViewById<Spinner>(Resource.Id.cboUnitType);
                var mUniType = Common.FuncDictionary.InfoCodeList(Const.eCodeType.UNIT_TYPE, false);
                // Only unit types whose groupType is UNIT485 are offered.
                var list = mUniType.Where(n => n.groupType == Const.eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCode(list, ref cboUnitType, this);
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // The sub-group, sub-key and action spinners are left empty here and are filled by
                // the handler of the spinner above them.
                cboSubGroup = FindViewById<Spinner>(Resource.Id.cboSubGroup);
                cboSubGroup.ItemSelected += CboSubGroup_ItemSelected;

                cboSubKey =  FindViewById<Spinner>(Resource.Id.cboSubKey);
                cboSubKey.ItemSelected += CboSubKey_ItemSelected;

                cboSubKeyAction = FindViewById<Spinner>(Resource.Id.cboSubKeyAction);
                cboSubKeyAction.ItemSelected += CboSubKeyAction_ItemSelected;

                layFunc = FindViewById<LinearLayout>(Resource.Id.layFunc);

                cboFunc = FindViewById<Spinner>(Resource.Id.cboFunc);
                cboFunc.ItemSelected += CboFunc_ItemSelected;

                edtActionMethod = FindViewById<EditText>(Resource.Id.edtActionMethod);

                txtResult = FindViewById<TextView>(Resource.Id.txtResult);
                txtResultDesc = FindViewById<TextView>(Resource.Id.txtResultDesc);

                btnTest = FindViewById<Button>(Resource.Id.btnTest);
            }
            catch (Exception ex)
            {
                Common.FuncLog.LogWrite(ex);
            }
        }
        
        /// <summary>
        /// 게이트웨이 Select
        /// </summary>
        void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The gateway spinner's items are NodeGateway objects, so the selection can be
                // cast directly; its mac_address is used by every call in BtnTest_Click.
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 주소 SELECT
        /// </summary>
        void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The number chosen here is passed as the unit address to every command and reply
                // lookup.
                mUnitAddr = Common.FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// UniType Change
        /// </summary>
        void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
                // Keeps the group entries whose Key matches the chosen unit type's codeValue.
                var list = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue).ToList();

                var gList = new List<NodeCode>();
                foreach (NodeCode item in list)
                {
                    // Only subGroup values without an underscore become choices, and duplicates
                    // are dropped. For example, entries with subGroup HOLDING, HOLDING, COMMAND
                    // and HOLDING_X give the two choices HOLDING and COMMAND.
                    if (item.subGroup.IndexOf('_') < 0)
                    {
                        //이미 item이 있으면 추가 하지 않는다. 
                        if (gList.Find(n => n.Key == item.subGroup) == null)
                        {
                            // Each choice is a new NodeCode carrying the subGroup string in all
                            // three constructor arguments; the next handler matches its Key
                            // against groupType.
                            gList.Add(new NodeCode(item.subGroup, item.subGroup, item.subGroup));
                        }
                    }
                }
                FuncControl.SpinnerCode(gList, ref cboSubGroup, this);
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }

        private void CboSubGroup_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeSubGroup = (NodeCode)((Spinner)sender).SelectedItem;
                // Narrows to entries for the chosen unit type whose groupType equals the selected
                // sub-group key.
                var list = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.groupType == mNodeSubGroup.Key).ToList();

                var keyList = new List<NodeCode>();
                foreach (var item in list)
                {
                    // Duplicate subKey values collapse to one choice each.
                    if (keyList.Find(n => n.Key == item.subKey) == null)
                    {
                        keyList.Add(new NodeCode(item.subKey, item.subKey, item.subKey));
                    }
                }
                FuncControl.SpinnerCode(keyList, ref cboSubKey, this);

                //HOLDING : Read or Write Select UI
                if (mNodeSubGroup.Key == Const.eCodeTypeGroup.HOLDING.ToString())
                {
                    List<NodeCode> code = new List<NodeCode>();
                    code.Add(new NodeCode("READ", "0x03", "Read Holding Register"));
                    code.Add(new NodeCode("WRITE", "0x06", "Write Single Register"));

                    FuncControl.SpinnerCode(code, ref cboFunc, this);

                    layFunc.Visibility = ViewStates.Visible;
                }
                else
                {
                    layFunc.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }
        private void CboSubKey_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeSubKey = (NodeCode)((Spinner)sender).SelectedItem;
                // Unlike the levels above, the action spinner receives the matching group entries
                // themselves, so the selected action carries the codeValue, codeValue2 and
                // codeValue3 that the test button sends.
                var list = mListGroup.Where(i => i.Key == mNodeUnitType.codeValue && i.groupType == mNodeSubGroup.Key && i.subKey == mNodeSubKey.codeValue).ToList();

                FuncControl.SpinnerCode(list, ref cboSubKeyAction, this);
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }
        private void CboSubKeyAction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The command uses codeValue and codeValue2 from this action, and the reply lookup
                // uses codeValue3.
                mNodeSubKeyAction = (NodeCode)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }
        void CboFunc_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeFunc = (NodeCode)((Spinner)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }

        /// <summary>
        /// 닫기 버튼 Control  강제 종료
        /// </summary>
        void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// 명령 수행..
        /// </summary>
        async void BtnTest_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);

                // Earlier results are cleared first so that a command without a reply leaves the
                // views empty.
                txtResult.Text = string.Empty;
                txtResultDesc.Text =  string.Empty;

                mProgress.Show();
                // Runs before any command, keyed by the same gateway MAC and unit address that the
                // later GetFindAddrAsync lookups use.
                await REST.DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, mUnitAddr.ToString());

                // The typed text is converted before the branches run, but the result is used only
                // by the HOLDING WRITE call.
                int value = Common.FuncMath.getUnsigned(ExternalMethod.ToInt(edtActionMethod.Text));

                if (mNodeSubGroup.Key == "HOLDING")
                {
                    if(mNodeFunc.Key == "READ")
                    {
                        // Sends the read, then waits 2 seconds before looking up the reply by
                        // codeValue3.
                        await Common.FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, mUnitAddr.ToString(), mNodeSubKeyAction.codeValue, mNodeFunc.codeValue, mNodeSubKeyAction.codeValue2, "1", 0);

                        await Task.Delay(2000);
                        var result = await REST.DMLUnit485.GetFindAddrAsync(this.mNodeGateway.mac_address, mUnitAddr, mNodeSubKeyAction.codeValue3);
                        if(result != null)
                        {
                            txtResult.Text = $"{result.unitValue}";
                            // A null errDescription is not equal to string.Empty, so it takes the
                            // else branch and shows an empty description. If the lookup returns
                            // null, both views stay empty.
                            if(result.errDescription == string.Empty)
                            {
                                txtResultDesc.Text = $"{result.unitValueSigned}";
                            }
                            else
                            {
                                txtResultDesc.Text = $"{result.errDescription}";
                            }
                        }
                    }
                    else if (mNodeFunc.Key == "WRITE")
                    {
                        //Data
                        if (edtActionMethod.Text == string.Empty)
                        {
                            Common.FuncLog.ToastShort(this, "데이터를 입력 해야합니다.");
                            edtActionMethod.RequestFocus();
                            mProgress.Dismiss();
                            return;
                        }
                        
                        // Sends the converted number from the text box as a string, not the raw
                        // text.
                        await Common.FuncCommand.CommandControlHoldingAsync(this.mNodeGateway.mac_address, mUnitAddr.ToString(), mNodeSubKeyAction.codeValue, mNodeFunc.codeValue, mNodeSubKeyAction.codeValue2, value.ToString(), 0);
                    }
                }
                // 485 Command 수행..
                else if (mNodeSubGroup.Key == "COMMAND")
                {
                    // These query keys wait for a reply; if the lookup returns nothing, "No
                    // Response" is shown instead of leaving the views blank.
                    if (mNodeSubKey.Key == "REQUEST" || mNodeSubKey.Key == "VERSION" || mNodeSubKey.Key == "FIND")
                    {
                        await Common.FuncCommand.CommandControlFindAsync(this.mNodeGateway.mac_address, mUnitAddr, mNodeSubKeyAction.codeValue, mNodeSubKeyAction.codeValue2, 0);

                        await Task.Delay(2000);
                        var result = await REST.DMLUnit485.GetFindAddrAsync(this.mNodeGateway.mac_address, mUnitAddr, mNodeSubKeyAction.codeValue3);
                        if (result != null)
                        {
                            txtResult.Text = $"{result.unitValue}";
                            txtResultDesc.Text = $"{result.errDescription}";
                        }
                        else
                        {
                            txtResult.Text = $"";
                            txtResultDesc.Text = $" No Response";
                        }
                    }
                    else if (mNodeSubKey.Key == "ADDR_CHANGE" || mNodeSubKey.Key == "SETTING")
                    {
                        // codeValue2 is used as a format template filled with the typed text; for
                        // example, a template "A{0}" with text "12" gives "A12".
                        string strRequest = string.Format(mNodeSubKeyAction.codeValue2, edtActionMethod.Text);
                        await Common.FuncCommand.CommandControl485Async(this.mNodeGateway.mac_address,mUnitAddr, mNodeSubKeyAction.codeValue, strRequest, 0);
                    }
                    else
                    {
                        // Other command keys send codeValue2 unchanged, without the trailing 0
                        // that the other calls pass.
                        await Common.FuncCommand.CommandControl485Async(this.mNodeGateway.mac_address, mUnitAddr, mNodeSubKeyAction.codeValue, mNodeSubKeyAction.codeValue2);
                        
                    }
                }
                // Every branch that reaches here waits 1 second before closing the dialog. That
                // includes a sub-group that is neither HOLDING nor COMMAND, which sends nothing.
                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception ex)
            {
                // Any failure in the command sequence is logged, and the dialog is dismissed so
                // the screen is usable again.
                PelteLin.Common.FuncLog.LogWrite(ex);
                mProgress.Dismiss();
            }
        }

      
        protected override void OnResume()
        {
            base.OnResume();
            
            try
            {
                // When FuncSystem reports an app restart, this screen closes itself on resume
                // instead of showing stale selections.
                if (FuncSystem.IsRestartApp(this))
                {
                    Finish();
                }
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// Vibrates as feedback and then finishes the activity.
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this);
                Finish();
            }
            catch (Exception ex)
            {
                PelteLin.Common.FuncLog.LogWrite(ex);
            }
        }
    }
}
