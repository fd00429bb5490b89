/*
 * Shows and changes the holding settings of one RM_30L-type unit, reached through the gateway MAC
 * address and unit address that arrive in the launching Intent. Init builds the spinners and wires
 * the handlers. Selecting the unit type fills mListSubGroup with the holding-code entries and puts
 * each command NodeCode into the Tag of its send button. The pickers stage a value NodeCode in the
 * Tag of an edt button or of cboOutputType. A send button, or btnSave for all of them at once,
 * writes that value through FuncCommand, deletes stored rows through DMLUnit485, requests a
 * read-back and then calls ReadData, which maps the stored rows back onto the controls. Every step
 * is paced by fixed Task.Delay waits while the shared progress dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using PelteLin.Common;
using PelteLin.Control;
using PelteLin.Models;
using PelteLin.REST;
using Newtonsoft.Json;
using static PelteLin.Const;

namespace PelteLin.SubActivity.Unit485
{
    /// <summary>
    /// Portrait-only settings screen. The view fields stay null until OnCreate and Init look them
    /// up, so every handler depends on that setup having run first.
    /// </summary>
    [Activity(Label = "SettingRM_30L", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingRM_30L : Activity
    {
        /// <summary>
        /// Shared by all the long operations. Each handler that shows it dismisses it on both its
        /// normal path and its exception path.
        /// </summary>
        private dProgressDialog mProgress;
        private SwipeRefreshLayout mSwipeRefreshLayout;
        /// <summary>
        /// layActionTimeMode and layActionTime are shown or hidden together according to the output
        /// type, and layModeSave according to the firmware version. BtnSave_Click reads their
        /// Visibility to decide which settings to write and read back.
        /// </summary>
        private LinearLayout layAddr, layActionTimeMode, layActionTime, layModeSave;
        private Spinner cboGateway, cboUnitAddr, cboUnitType;
        private Button btnReadData;
        /// <summary>
        /// These are Buttons rather than text inputs. Their Text shows the chosen value and their
        /// Tag holds the value NodeCode that the send handlers write.
        /// </summary>
        private Button edtAddr, edtModeSave, edtModeButton, edtActionTimeMode, edtActionTime;
        private Spinner cboOutputType;
        /// <summary>
        /// CboUnitType_ItemSelected sets each Tag to the command NodeCode of one holding register,
        /// and its codeValue, codeValue2 and codeValue3 feed the command and delete calls. A null
        /// Tag makes the send handlers show a toast and stop.
        /// </summary>
        private Button btnModeSave, btnModeButton, btnActionTimeMode, btnActionTime, btnSave;
        private ImageView mMenuLeft, mMenuRight;
        private TextView mTxtTitle;
        private List<NodeCode> mListUnitType = new List<NodeCode>();
        /// <summary>
        /// Holds the CTRL_485_TYPE codes keyed RM_30L, which CboUnitType_ItemSelected narrows into
        /// mListSubGroup.
        /// </summary>
        private List<NodeCode> mListGroup = new List<NodeCode>();
        /// <summary>
        /// Holding entries for the selected unit type. Its Count sets the time estimates shown in
        /// the progress dialog, and it drives the read-request loops in BtnSave_Click and
        /// BtnReadData_Click.
        /// </summary>
        private List<NodeCode> mListSubGroup = new List<NodeCode>();
        /// <summary>
        /// Rows that ReadData last loaded for the current gateway and unit address.
        /// </summary>
        private List<NodeUnit485> mListNodeUnit = new List<NodeUnit485>();
        /// <summary>
        /// Replaced by the gateway spinner's selection. Its mac_address is passed to every command
        /// and database call.
        /// </summary>
        private NodeGateway mNodeGateway = new NodeGateway();
        /// <summary>
        /// Both start as empty NodeCode objects, so subKey checks made before any selection compare
        /// against an empty object instead of dereferencing null.
        /// </summary>
        private NodeCode mNodeUnitType = new NodeCode(), mNodeOutputType = new NodeCode();

        /// <summary>
        /// Integer unit address parsed from the unit_id extra. The address spinner replaces it, and
        /// every command uses its current value.
        /// </summary>
        private int mUnitAddr;
        /// <summary>
        /// Values taken from the Intent extras. mUnitFunc and mUnitRegAddr are optional; when both
        /// are non-empty they narrow the unit lookup in Init.
        /// </summary>
        private string mUnitName = string.Empty, mMacAddress = string.Empty, mUnitAddress = string.Empty, mUnitType = string.Empty
                        , mUnitFunc = string.Empty, mUnitRegAddr = string.Empty;
        /// <summary>
        /// Registered unit found in Init. Only its unitVersion_f is read here, to gate the
        /// mode-save row and the action-time-mode choices.
        /// </summary>
        private NodeUnit mNodeUnit = new NodeUnit();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Create your application here
                SetContentView(Resource.Layout.settingrm_30l);

                mProgress = new dProgressDialog(this);
                mProgress.OnMyBackPressed += MProgress_OnMyBackPressed;
                mProgress.SetMessage("잠시만 기다려 주세요.");

                TextView txtTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                // The extras are read in their own try. An exception here is only written to the
                // console, and setup continues with whatever fields were assigned before it.
                try
                {
                    this.mUnitName = this.Intent.Extras.GetString("unit_name");
                    this.mMacAddress = this.Intent.Extras.GetString("mac_address");
                    this.mUnitAddress = this.Intent.Extras.GetString("unit_id");
                    // mUnitAddr keeps the integer form for the address spinner and the commands,
                    // while mUnitAddress keeps the string used in the unit lookup.
                    this.mUnitAddr = mUnitAddress.ToInt();
                    this.mUnitType = this.Intent.Extras.GetString("unit_type");
                    this.mUnitFunc = this.Intent.Extras.GetString("func");
                    this.mUnitRegAddr = this.Intent.Extras.GetString("reg_addr");
                }
                catch (Exception exx)
                {
                    Console.WriteLine(exx.StackTrace);
                }

                // Pull-to-refresh only reloads the stored rows through ReadData; it sends no read
                // request to the unit.
                mSwipeRefreshLayout = (SwipeRefreshLayout)FindViewById(Resource.Id.swipeRefreshLayout);
                mSwipeRefreshLayout.Refresh += MSwipeRefreshLayout_Refresh;

                mMenuLeft = (ImageView)FindViewById(Resource.Id.imgMenuLeft);
                mMenuRight = (ImageView)FindViewById(Resource.Id.imgMenuRight);
                mTxtTitle = (TextView)FindViewById(Resource.Id.txtTitle);
                mMenuLeft.SetBackgroundResource(Resource.Drawable.arrow_left);
                mMenuRight.SetBackgroundResource(Resource.Drawable.setting_white);
                mTxtTitle.Text = $"설정 - {mUnitName}";

                mMenuLeft.Click += BtnMenuLeft_Click;

                // Init runs last because it reads the extras assigned above.
                Init();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
            }
        }

        /// <summary>
        /// Reloads the screen from the stored rows. The refresh indicator stops as soon as ReadData
        /// returns, while the progress dialog stays up for one more second.
        /// </summary>
        private async void MSwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            try
            {
                mProgress.SetMessage("잠시만 기다려 주세요.");
                mProgress.Show();
                await ReadData();
                // SwipeRefreshLayout does not stop by itself, so Refreshing has to be reset or the
                // pull indicator keeps spinning.
                mSwipeRefreshLayout.Refreshing = false;

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
                mProgress.Dismiss(); 
            }
        }

        /// <summary>
        /// Finds the registered unit, loads the code lists, builds every control and wires the
        /// handlers. Any exception is logged, and the steps after it are skipped.
        /// </summary>
        private void Init()
        {
            try
            {
                // When both the func and reg_addr extras are present, the lookup also has to match
                // the function and the start register. Otherwise the first match on gateway, type
                // and id alone is taken.
                if (this.mUnitFunc != null && this.mUnitRegAddr != null && this.mUnitFunc != string.Empty && this.mUnitRegAddr != string.Empty)
                {
                    this.mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == this.mMacAddress
                                                                             && n.unit_type == this.mUnitType
                                                                             && n.unit_id == this.mUnitAddress
                                                                             && n.function == this.mUnitFunc.ToInt()
                                                                             && n.req_start_address == this.mUnitRegAddr.ToInt());
                }
                else
                {
                    this.mNodeUnit = BeanFactory.Current.registerListUnit.Find(n => n.mac_address == this.mMacAddress
                                                                             && n.unit_type == this.mUnitType
                                                                             && n.unit_id == this.mUnitAddress);
                }

                this.mListUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                // Keeps only the CTRL_485_TYPE entries keyed RM_30L; CboUnitType_ItemSelected
                // filters them again by unit type and HOLDING.
                this.mListGroup = BeanFactory.Info.listCodeGroup.Where(i => i.codeType == eCodeType.CTRL_485_TYPE.ToString() && i.Key == eUnitType.RM_30L.ToString()).ToList();

                cboGateway = (Spinner)FindViewById(Resource.Id.cboGateway);
                // Preselects the gateway that matches mMacAddress. The spinner is disabled below,
                // so the user cannot pick another gateway.
                FuncControl.SpinnerGatewayList(ref cboGateway, this, false, this.mMacAddress);
                cboGateway.ItemSelected += CboGateway_ItemSelected;

                cboUnitAddr = (Spinner)FindViewById(Resource.Id.cboUnitAddr);
                // Spinner positions start at 0 while addresses start at 1, hence mUnitAddr - 1:
                // unit_id "5" selects position 4.
                FuncControl.SpinnerNumeric(ref cboUnitAddr, this, (this.mUnitAddr - 1), 1, 254);
                cboUnitAddr.ItemSelected += CboUnitAddr_ItemSelected;

                layActionTimeMode = (LinearLayout)FindViewById(Resource.Id.layActionTimeMode);
                layActionTime = (LinearLayout)FindViewById(Resource.Id.layActionTime);
                layModeSave = (LinearLayout)FindViewById(Resource.Id.layModeSave);

                // Units whose unitVersion_f is below 1.03 get the mode-save row hidden, and
                // BtnSave_Click then skips both the mode-save write and its read-back. For
                // example, 1.02 hides the row and 1.03 shows it.
                if (this.mNodeUnit.unitVersion_f < 1.03)
                    layModeSave.Visibility = Android.Views.ViewStates.Gone;
                else
                    layModeSave.Visibility = Android.Views.ViewStates.Visible;

                cboOutputType = (Spinner)FindViewById(Resource.Id.cboOutputType);
                List<NodeCode> listCode = new List<NodeCode>();
                // Output-type choices are the SETTING codes keyed RM_30L in the OUTPUT_TYPE
                // subgroup. Their subKey is what the handlers compare with "0", "1", "10", "11",
                // "20" and "21".
                listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                {
                    if (i.codeType == eCodeType.SETTING.ToString())
                    {
                        if (i.Key == eUnitType.RM_30L.ToString())
                        {
                            return i.subGroup == eSettingHoldingMode.OUTPUT_TYPE.ToString();
                        }
                    }

                    return false;
                }).ToList();

                FuncControl.SpinnerCode(listCode, ref cboOutputType, this, true, "", "");
                cboOutputType.ItemSelected += CboOutputType_ItemSelected;

                cboUnitType = (Spinner)FindViewById(Resource.Id.cboUnitType);
                // This local list shadows the field of the same name. Only entries whose groupType
                // is UNIT485 are offered, with mUnitType preselected.
                var mListUnitType = FuncDictionary.InfoCodeList(eCodeType.UNIT_TYPE, false);
                var UnitTypeList = mListUnitType.Where(n => n.groupType == eUnitLocation.UNIT485.ToString()).ToList();
                FuncControl.SpinnerCodeValue(UnitTypeList, ref cboUnitType, this, this.mUnitType);
                
                cboUnitType.ItemSelected += CboUnitType_ItemSelected;

                // Gateway and unit type come from the Intent and cannot be changed here, unlike
                // the unit address and the output type.
                cboGateway.Enabled = false;
                cboUnitType.Enabled = false;

                // btnReadData requests every holding register. The edt buttons open pickers that
                // only stage a value, and the btn buttons send one staged value.
                btnReadData = (Button)FindViewById(Resource.Id.btnReadData);
                btnReadData.Click += BtnReadData_Click;

                edtModeSave = (Button)FindViewById(Resource.Id.edtModeSave);
                edtModeSave.Click += EdtModeSave_Click;

                edtActionTimeMode = (Button)FindViewById(Resource.Id.edtActionTimeMode);
                edtActionTimeMode.Click += EdtActionTimeMode_Click;

                edtActionTime = (Button)FindViewById(Resource.Id.edtActionTime);
                edtActionTime.Click += EdtActionTime_Click;

                btnModeSave = (Button)FindViewById(Resource.Id.btnModeSave);
                btnModeSave.Click += BtnModeSave_Click;

                btnModeButton = (Button)FindViewById(Resource.Id.btnModeButton);
                btnModeButton.Click += BtnModeButton_Click;

                btnActionTimeMode = (Button)FindViewById(Resource.Id.btnActionTimeMode);
                btnActionTimeMode.Click += BtnActionTimeMode_Click;

                btnActionTime = (Button)FindViewById(Resource.Id.btnActionTime);
                btnActionTime.Click += BtnActionTime_Click;

                btnSave = (Button)FindViewById(Resource.Id.btnSave);
                btnSave.Click += BtnSave_Click;

            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Writes every staged setting in one pass, then requests a read-back of the relevant
        /// registers and reloads the screen. The order is fixed: output type first, then mode save,
        /// then action-time mode and action time.
        /// </summary>
        private async void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The estimate is Count * 1.5 added twice, which is three seconds per holding
                // entry: four entries show 12.
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 1.5 + mListSubGroup.Count * 1.5}초까지 시간이 소요 됩니다.");
                mProgress.Show();

                // The writes go through SetDataSettingAlone, which shows no dialog of its own,
                // does no read-back and silently skips a value that was never staged.
                await SetDataSettingAlone(btnModeButton, cboOutputType);
                await Task.Delay(1500);

                if (layModeSave.Visibility == Android.Views.ViewStates.Visible)
                {
                    await SetDataSettingAlone(btnModeSave, edtModeSave);
                    await Task.Delay(1500);
                }

                // The two action-time settings are written only while their rows are visible,
                // which CboOutputType_ItemSelected and ReadData set for output types 10, 11, 20
                // and 21.
                if (layActionTime.Visibility == Android.Views.ViewStates.Visible)
                {
                    await SetDataSettingAlone(btnActionTimeMode, edtActionTimeMode);
                    await Task.Delay(1500);

                    await SetDataSettingAlone(btnActionTime, edtActionTime);
                    await Task.Delay(1500);
                }

                // The single-register handlers pass codeValue3 as the third argument. Here an
                // empty string is passed, before the read loop over all entries.
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), "");

                // Read requests skip the entries whose rows are hidden, in line with the writes
                // skipped above.
                foreach (NodeCode nodeCode in mListSubGroup)
                {
                    if (nodeCode.subKeyAction == eSettingHoldingMode.ACTION_TIME_MODE.ToString() && layActionTime.Visibility == Android.Views.ViewStates.Gone)
                        continue;

                    if (nodeCode.subKeyAction == eSettingHoldingMode.WAIT_TIME.ToString() && layActionTime.Visibility == Android.Views.ViewStates.Gone)
                        continue;

                    if (nodeCode.subKeyAction == eSettingHoldingMode.MODE_SAVE.ToString() && layModeSave.Visibility == Android.Views.ViewStates.Gone)
                        continue;


                    // A codeValue2 containing {1} is read with the extra "0" argument, the same
                    // form SetDataSetting2 uses for the two-part action time. Other entries use
                    // the single-value form.
                    if (nodeCode.codeValue2.Contains("{1}"))
                        await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "0", "1");
                    else
                        await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                    await Task.Delay(1500);
                }


                // ReadData maps whatever rows have been stored by now back onto the controls.
                await ReadData();
                
                // Like the other handlers, the catch below also dismisses the progress dialog.
                mProgress.Dismiss();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Silent form of SetDataSetting used by BtnSave_Click. It makes the same write call, but
        /// shows no progress, deletes nothing, does no read-back and skips a missing value without
        /// a toast. The caller does the waiting and one read-back at the end.
        /// </summary>
        private async Task SetDataSettingAlone(object sender, object obj)
        {
            try
            {
                NodeCode nodeCode = null;
                // sender must be a Button whose Tag holds the command NodeCode. The Tag is null
                // when CboUnitType_ItemSelected found no matching holding entry for the selected
                // unit type.
                nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode valueCode = null;
                if (obj != null)
                {
                    // The value sits in the Tag of either an edt button or cboOutputType;
                    // CboOutputType_ItemSelected keeps the spinner's Tag set to the selected code.
                    if (obj is Button)
                    {
                        valueCode = (NodeCode)((Button)obj).Tag;
                    }
                    else if (obj is Spinner)
                    {
                        valueCode = (NodeCode)((Spinner)obj).Tag;
                    }
                }

                if (valueCode != null)
                {
                    // Both parts of the value NodeCode are sent as integers, with "6" as the
                    // function argument. For the action time they are the parts that ReadData
                    // later takes from the high byte and the low byte.
                    var iValue = valueCode.codeValue.ToInt();
                    var iValue2 = valueCode.codeValue2.ToInt();
                    await FuncCommand.CommandControlHoldingAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, iValue.ToString(), iValue2.ToString());
                }
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Keeps mNodeOutputType and cboOutputType.Tag on the selected code. It shows the
        /// action-time rows only for the types that use them, and refills edtActionTime's text from
        /// its staged Tag.
        /// </summary>
        private void CboOutputType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeOutputType = (NodeCode)((Spinner)sender).SelectedItem;
                // Storing the code in the spinner's Tag lets SetDataSetting and
                // SetDataSettingAlone read it the same way as a button's Tag.
                cboOutputType.Tag = mNodeOutputType;
                // The staged action time holds both parts, and the type decides which one is
                // shown. A new NodeCode is used when nothing is staged yet, so the fields can
                // still be read.
                NodeCode tagValue = (NodeCode)edtActionTime.Tag;
                if (tagValue == null)
                    tagValue = new NodeCode();

                // Types "0" and "1" hide both action-time rows, which BtnSave_Click then skips.
                // Any subKey not listed here leaves the visibility as it was.
                if (mNodeOutputType.subKey == "0")
                {
                    layActionTimeMode.Visibility = Android.Views.ViewStates.Gone;
                    layActionTime.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (mNodeOutputType.subKey == "1")
                {
                    layActionTimeMode.Visibility = Android.Views.ViewStates.Gone;
                    layActionTime.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (mNodeOutputType.subKey == "10")
                {
                    // Type "10" shows codeValue, the part ReadData takes from the high byte. With
                    // a staged 10/5 the text is "10".
                    edtActionTime.Text = $"{tagValue.codeValue}";
                    layActionTimeMode.Visibility = Android.Views.ViewStates.Visible;
                    layActionTime.Visibility = Android.Views.ViewStates.Visible;
                }
                else if (mNodeOutputType.subKey == "11")
                {
                    // Type "11" shows codeValue2, the low-byte part. With a staged 10/5 the text
                    // is "5".
                    edtActionTime.Text = $"{tagValue.codeValue2}";
                    layActionTimeMode.Visibility = Android.Views.ViewStates.Visible;
                    layActionTime.Visibility = Android.Views.ViewStates.Visible;
                }
                else if (mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                {
                    // Types "20" and "21" show both parts, for example "On - 10, Off - 5".
                    edtActionTime.Text = $"On - {tagValue.codeValue}, Off - {tagValue.codeValue2}";
                    layActionTimeMode.Visibility = Android.Views.ViewStates.Visible;
                    layActionTime.Visibility = Android.Views.ViewStates.Visible;
                }
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Sends the mode-save value staged in edtModeSave's Tag, then reads it back.
        /// </summary>
        private async void BtnModeSave_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtModeSave);
        }

        /// <summary>
        /// Only stages a choice. The picker lists the SETTING codes keyed RM_30L in the MODE_SAVE
        /// subgroup and preselects the staged codeValue. The chosen code becomes edtModeSave's Tag,
        /// for btnModeSave or btnSave to send.
        /// </summary>
        private async void EdtModeSave_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> listCode = new List<NodeCode>();
                listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                {
                    if (i.codeType == eCodeType.SETTING.ToString())
                    {
                        if (i.Key == eUnitType.RM_30L.ToString())
                        {
                            return i.subGroup == eSettingHoldingMode.MODE_SAVE.ToString();
                        }
                    }

                    return false;
                }).ToList();

                // An empty NodeCode is used when nothing is staged, so the preselection argument
                // can still be read.
                var tagValue = (NodeCode)edtModeSave.Tag;
                if (tagValue == null)
                    tagValue = new NodeCode();

                NodeCode selValue = await FuncWidgets.AlertListNodeCodeAsync(this, $"저장 여부", $"최종 동작 저장 여부를 선택하세요.", listCode, tagValue.codeValue);
                edtModeSave.Text = selValue.Description;
                edtModeSave.Tag = selValue;
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// The action time is sent through SetDataSetting2, whose read-back uses the two-part form.
        /// </summary>
        private async void BtnActionTime_Click(object sender, EventArgs e)
        {
            await SetDataSetting2(sender, edtActionTime);
        }

        /// <summary>
        /// Sends the action-time mode staged in edtActionTimeMode's Tag, then reads it back.
        /// </summary>
        private async void BtnActionTimeMode_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, edtActionTimeMode);
        }

        /// <summary>
        /// Asks for one action-time number, prefilled from the button text. It stages the number in
        /// the button's Tag in the slot that matches the current output type and sets the other
        /// slot to "1".
        /// </summary>
        private async Task InputDataDouble(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                var tagValue = (NodeCode)button.Tag;

                var ret = await FuncWidgets.AlertDoubleAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToDouble());
                var iValue = ret;

                // The range is checked again after the dialog. An out-of-range value leaves both
                // text and Tag unchanged and shows a toast.
                if (iValue >= minValue && iValue <= maxValue)
                {
                    button.Text = $"{iValue}";

                    var resultValue = new NodeCode("", iValue.ToString(), "1", "");
                    // Type "11" puts the entry into codeValue2 and every other type puts it into
                    // codeValue. Entering 30 gives ("30", "1") under "10" and ("1", "30") under
                    // "11", matching the high/low split in ReadData.
                    if (mNodeOutputType.subKey == "10")
                        resultValue = new NodeCode("", iValue.ToString(), "1", "");
                    else if (mNodeOutputType.subKey == "11")
                        resultValue = new NodeCode("", "1", iValue.ToString(), "");
                    else
                        resultValue = new NodeCode("", iValue.ToString(), "1", "");

                    button.Tag = resultValue;
                }
                else
                {
                    FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Asks for the On and Off times together for types "20" and "21", and stages them as
        /// codeValue and codeValue2 of a new NodeCode in the button's Tag.
        /// </summary>
        private async Task InputDataDouble2(string pTitle, string pMessage, double minValue, double maxValue, Button button)
        {
            try
            {
                // When the field has no value yet, btnActionTime's register NodeCode gives the
                // defaults; it does not become the field's value. This reads tagValue without a
                // null check, so the Tag may still be null when neither has one.
                var tagValue = (NodeCode)button.Tag ?? (NodeCode)btnActionTime.Tag;
                // The dialog is prefilled from the two staged parts and gets the same bounds for
                // both fields.
                var ret = await FuncWidgets.AlertDoubleAsync_Value2_ex(this, pTitle, pMessage, "On 유지시간", "Off 유지시간", minValue, maxValue, tagValue.codeValue.ToDouble(), tagValue.codeValue2.ToDouble());
                var iValue = ret;

                // If the dialog returns fewer than two values, nothing changes and no message is
                // shown.
                if(iValue.Length >= 2)
                {
                    // Both parts must be in range, and if either fails, neither is stored. For
                    // example, On 10 and Off 5 become the text "On - 10, Off - 5" and the Tag
                    // ("10", "5").
                    if (iValue[0] >= minValue && iValue[0] <= maxValue && iValue[1] >= minValue && iValue[1] <= maxValue)
                    {
                        button.Text = $"On - {iValue[0]}, Off - {iValue[1]}";

                        var resultValue = new NodeCode("", iValue[0].ToString(), iValue[1].ToString(), "");
                        button.Tag = resultValue;
                    }
                    else
                    {
                        FuncLog.ToastLong(this, $"[ {minValue} ~ {maxValue} ] 까지만 입력이 가능합니다.");
                    }
                }                
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Offers the action-time modes allowed for the unit's firmware and output type, then
        /// stages the choice in edtActionTimeMode's Tag without sending it.
        /// </summary>
        private async void EdtActionTimeMode_Click(object sender, EventArgs e)
        {
            try
            {
                List<NodeCode> listCode = new List<NodeCode>();
                // Starts from every ACTION_TIME_MODE code keyed RM_30L; units above 1.06 keep this
                // full list.
                listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                {
                    if (i.codeType == eCodeType.SETTING.ToString())
                    {
                        if (i.Key == eUnitType.RM_30L.ToString())
                        {
                            return i.subGroup == eSettingHoldingMode.ACTION_TIME_MODE.ToString();
                        }
                    }

                    return false;
                }).ToList();

                // Up to 1.05, only subKeys 0 to 2 are offered whatever the output type, so at most
                // three entries.
                if (mNodeUnit.unitVersion_f <= 1.05)
                {
                    listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                    {
                        if (i.codeType == eCodeType.SETTING.ToString())
                        {
                            if (i.Key == eUnitType.RM_30L.ToString())
                            {
                                if (i.subGroup == eSettingHoldingMode.ACTION_TIME_MODE.ToString())
                                {
                                    return i.subKey == "0"
                                        || i.subKey == "1"
                                        || i.subKey == "2";
                                }
                            }
                        }

                        return false;
                    }).ToList();
                }
                else if(mNodeUnit.unitVersion_f <= 1.06)
                {
                    // Types "10" and "11" add subKey 3 to the 0-2 set.
                    if (mNodeOutputType.subKey == "10" || mNodeOutputType.subKey == "11")
                    {
                        listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                        {
                            if (i.codeType == eCodeType.SETTING.ToString())
                            {
                                if (i.Key == eUnitType.RM_30L.ToString())
                                {
                                    if (i.subGroup == eSettingHoldingMode.ACTION_TIME_MODE.ToString())
                                    {
                                        return i.subKey == "0"
                                            || i.subKey == "1"
                                            || i.subKey == "2"
                                            || i.subKey == "3";
                                    }
                                }
                            }

                            return false;
                        }).ToList();
                    }
                    else if(mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                    {
                        // Types "20" and "21" add twelve more subKeys to 0-3, up to sixteen codes
                        // in all if each one exists.
                        listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                        {
                            if (i.codeType == eCodeType.SETTING.ToString())
                            {
                                if (i.Key == eUnitType.RM_30L.ToString())
                                {
                                    if (i.subGroup == eSettingHoldingMode.ACTION_TIME_MODE.ToString())
                                    {
                                        return i.subKey == "0"
                                               || i.subKey == "1"
                                               || i.subKey == "2"
                                               || i.subKey == "3"
                                               || i.subKey == "56"
                                               || i.subKey == "57"
                                               || i.subKey == "58"
                                               || i.subKey == "65"
                                               || i.subKey == "67"
                                               || i.subKey == "68"
                                               || i.subKey == "75"
                                               || i.subKey == "76"
                                               || i.subKey == "78"
                                               || i.subKey == "85"
                                               || i.subKey == "86"
                                               || i.subKey == "87";
                                    }
                                }
                            }

                            return false;
                        }).ToList();
                    }
                }                

                // The staged codeValue is passed so the dialog can preselect the current mode.
                NodeCode tagValue = (NodeCode)edtActionTimeMode.Tag;
                if (tagValue == null)
                    tagValue = new NodeCode();

                NodeCode selValue = await FuncWidgets.AlertListNodeCodeAsync(this, $" 모드", $"동작 시간 모드를 선택하세요.", listCode, tagValue.codeValue);
                edtActionTimeMode.Text = selValue.Description;
                edtActionTimeMode.Tag = selValue;
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Picks the input dialog by output type. Types "10" and "11" get one value, "20" and "21"
        /// get an On/Off pair, and "0" or any other type gets nothing. The 0-250 bound keeps each
        /// value within the single byte that ReadData extracts for it.
        /// </summary>
        private async void EdtActionTime_Click(object sender, EventArgs e)
        {
            try
            {
                if (mNodeOutputType.subKey == "0")
                {
                    return;
                }
                else if (mNodeOutputType.subKey == "10" || mNodeOutputType.subKey == "11")
                {
                    await InputDataDouble($"동작 시간", $"동작 시간 값을 입력하세요. [ 0-250 ]", 0, 250, edtActionTime);

                    return;
                }
                else if(mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                {
                    await InputDataDouble2($"동작 시간", $"ON동작 OFF시간 값을 입력하세요. [ 0-250 ]", 0, 250, edtActionTime);

                    return;
                }
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Sends the output type selected in cboOutputType, read from the spinner's Tag.
        /// </summary>
        private async void BtnModeButton_Click(object sender, EventArgs e)
        {
            await SetDataSetting(sender, cboOutputType);
        }

        /// <summary>
        /// Sends one staged value and refreshes the screen: check the command and the value, write,
        /// wait, delete the stored rows for the register, request a read-back, wait again, then
        /// ReadData. A missing command or value shows a toast and returns before the dialog is
        /// shown.
        /// </summary>
        private async Task SetDataSetting(object sender, object obj)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode valueCode = null;
                if (obj != null)
                {
                    if (obj is Button)
                    {
                        valueCode = (NodeCode)((Button)obj).Tag;
                    }
                    else if (obj is Spinner)
                    {
                        valueCode = (NodeCode)((Spinner)obj).Tag;
                    }
                }

                if (valueCode == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage($"잠시만 기다려 주세요.");
                mProgress.Show();

                // The value's codeValue and codeValue2 are sent as integers together with the
                // register data from the command code.
                var iValue = valueCode.codeValue.ToInt();
                var iValue2 = valueCode.codeValue2.ToInt();
                await FuncCommand.CommandControlHoldingAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, iValue.ToString(), iValue2.ToString());

                // The fixed waits are the only pacing: neither the write nor the read request is
                // checked for a result before the next step.
                await Task.Delay(3000);
                // Rows stored for this register, filtered by codeValue3, are deleted before the
                // read request, so a row ReadData finds afterwards was not already there before
                // this call.
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue3);
                // The read-back uses the single-value form; SetDataSetting2 uses the form with the
                // extra "0" argument.
                await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Follows the same sequence as SetDataSetting for the action time, with two differences.
        /// The value always comes from a button's Tag. The read-back passes the extra "0" argument
        /// that the bulk loops use for entries whose codeValue2 contains {1}.
        /// </summary>
        private async Task SetDataSetting2(object sender, Button button)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                NodeCode valueCode = (NodeCode)button.Tag;
                if (valueCode == null)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage($"잠시만 기다려 주세요.");
                mProgress.Show();

                var iValue = valueCode.codeValue.ToInt();
                var iValue2 = valueCode.codeValue2.ToInt();
                await FuncCommand.CommandControlHoldingAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, iValue.ToString(), iValue2.ToString());

                await Task.Delay(3000);
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "0", "1");

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Sends a number taken from the button's text instead of its Tag, multiplied by pMultiple
        /// before FuncMath.getUnsigned converts it. The rest follows SetDataSetting with a single
        /// value in the write call. For example, text "2.5" with pMultiple 10 passes 25 to
        /// getUnsigned.
        /// </summary>
        private async Task SetDataDouble(object sender, Button button, int pMultiple = 1)
        {
            try
            {
                var nodeCode = (NodeCode)((Button)sender).Tag;
                if (nodeCode == null)
                {
                    FuncLog.ToastShort(this, "명령어가 등록되지 않았습니다.");
                    return;
                }

                // Null or empty text stops with a toast before the dialog is shown.
                if (button.Text == null || button.Text == string.Empty)
                {
                    FuncLog.ToastShort(this, "적용할 데이터가 존재하지 않습니다.");
                    return;
                }

                mProgress.SetMessage($"잠시만 기다려 주세요.");
                mProgress.Show();

                var dValue = button.Text.ToDouble();
                var iValue = FuncMath.getUnsigned(dValue * pMultiple);
                await FuncCommand.CommandControlHoldingAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "6", nodeCode.codeValue2, iValue.ToString());

                await Task.Delay(3000);
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue3);
                await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");

                await Task.Delay(2000);

                await ReadData();

                mProgress.Dismiss();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Integer counterpart of InputDataDouble that only updates the button text and leaves the
        /// Tag alone. The dialog is prefilled from the text, and the value is range-checked again
        /// afterwards.
        /// </summary>
        private async Task InputData(string pTitle, string pMessage, int minValue, int maxValue, Button button)
        {
            try
            {
                var ret = await FuncWidgets.AlertNumberAsync(this, pTitle, pMessage, minValue, maxValue, button.Text.ToInt());
                var iValue = ret;

                if (iValue >= minValue && iValue <= maxValue)
                {
                    button.Text = $"{iValue}";
                }
                else
                {
                    FuncLog.ToastLong(this, $"{minValue} ~ {maxValue} 까지만 입력이 가능합니다.");
                }
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Requests every holding register of the selected unit type, without the visibility skips
        /// that BtnSave_Click applies, and then reloads the screen.
        /// </summary>
        private async void BtnReadData_Click(object sender, EventArgs e)
        {
            try
            {
                // Three seconds per entry are announced. The fixed waits add up to the same
                // figure: 2.5 seconds per entry plus one second before and one after ReadData, so
                // four entries show 12 and wait about 12.
                mProgress.SetMessage($"최대 {mListSubGroup.Count * 3}초까지 시간이 소요 됩니다.");
                mProgress.Show();
                // An empty third argument is passed, as in BtnSave_Click, before every register is
                // requested.
                await DMLUnit485.GetFindAddrDeleteAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), "");

                foreach(NodeCode nodeCode in mListSubGroup)
                {
                    if (nodeCode.codeValue2.Contains("{1}"))
                        await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "0", "1");
                    else
                        await FuncCommand.CommandControlHoldingFindAsync(this.mNodeGateway.mac_address, this.mUnitAddr.ToString(), nodeCode.codeValue, "3", nodeCode.codeValue2, "1");                    

                    await Task.Delay(2500);
                }

                await Task.Delay(1000);
                await ReadData();

                await Task.Delay(1000);
                mProgress.Dismiss();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
                mProgress.Dismiss();
            }
        }

        /// <summary>
        /// Loads the stored rows for the current gateway and unit address and maps each row onto
        /// its control by its start address. It sends nothing to the unit. A non-empty
        /// errDescription replaces the value in the mode, time and save fields, while an
        /// output-type row that carries an error is ignored.
        /// </summary>
        private async Task ReadData()
        {
            try
            {
                var ret = DMLUnit485.GetFindAddrListAsync(this.mNodeGateway.mac_address, this.mUnitAddr);
                this.mListNodeUnit = await ret;

                var resultJson = string.Empty;
                foreach (NodeUnit485 nodeUnit in this.mListNodeUnit)
                {
                    // unitStartAddress is parsed as an eSettingHoldingMode name, and only the four
                    // modes below update the screen.
                    switch (ExternalMethod.ParseEnum<eSettingHoldingMode>(nodeUnit.unitStartAddress))
                    {
                        case eSettingHoldingMode.OUTPUT_TYPE:
                            {
                                if(nodeUnit.errDescription == "")
                                {
                                    // The item whose subKey equals the value is selected. The loop
                                    // does not stop at a match, so the last matching item wins.
                                    // Changing the selection raises CboOutputType_ItemSelected,
                                    // which updates mNodeOutputType and the row visibility.
                                    for (int i = 0; i < cboOutputType.Adapter.Count; i++)
                                    {
                                        if (((NodeCode)cboOutputType.Adapter.GetItem(i)).subKey == nodeUnit.unitValue.ToString())
                                        {
                                            cboOutputType.SetSelection(i);
                                        }
                                    } 
                                }
                            }
                            break;
                        case eSettingHoldingMode.ACTION_TIME_MODE:
                            {
                                if (nodeUnit.errDescription != "")
                                {
                                    edtActionTimeMode.Text = nodeUnit.errDescription;
                                }
                                else
                                {
                                    var listCode = new List<NodeCode>();
                                    listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                                    {
                                        if (i.codeType == eCodeType.SETTING.ToString())
                                        {
                                            if (i.Key == eUnitType.RM_30L.ToString())
                                            {
                                                return i.subGroup == eSettingHoldingMode.ACTION_TIME_MODE.ToString();
                                            }
                                        }

                                        return false;
                                    }).ToList();

                                    // The mode matches on codeValue, unlike the output type, which
                                    // matches on subKey. When nothing matches, the previous text
                                    // and Tag stay.
                                    foreach (var code in listCode)
                                    {
                                        if (code.codeValue == nodeUnit.unitValue.ToString())
                                        {
                                            edtActionTimeMode.Text = code.Description;
                                            edtActionTimeMode.Tag = code;
                                            break;
                                        }
                                    }
                                    
                                }                                    
                            }
                            break;
                        case eSettingHoldingMode.WAIT_TIME:
                            {
                                if (nodeUnit.errDescription != "")
                                {
                                    edtActionTime.Text = nodeUnit.errDescription;
                                }
                                else
                                {
                                    // The value packs two parts, a high byte and a low byte: 2565
                                    // (0x0A05) gives 10 and 5.
                                    var iValue = nodeUnit.unitValue >> 8;
                                    var iValue2 = nodeUnit.unitValue & 0xFF;

                                    var resultValue = new NodeCode("", iValue.ToString(), iValue2.ToString(), "");
                                    // The split value is staged in the Tag, so a later send or
                                    // input dialog starts from what was read.
                                    edtActionTime.Tag = resultValue;

                                    // The display uses mNodeOutputType as it stands at this
                                    // moment. Type "1" and any unlisted type leave the text and
                                    // the visibility unchanged.
                                    if (mNodeOutputType.subKey == "0")
                                    {
                                        layActionTimeMode.Visibility = Android.Views.ViewStates.Gone;
                                        layActionTime.Visibility = Android.Views.ViewStates.Gone;
                                    }
                                    else if (mNodeOutputType.subKey == "10")
                                    {
                                        edtActionTime.Text = $"{resultValue.codeValue}";
                                        layActionTimeMode.Visibility = Android.Views.ViewStates.Visible;
                                        layActionTime.Visibility = Android.Views.ViewStates.Visible;
                                    }
                                    else if (mNodeOutputType.subKey == "11")
                                    {
                                        edtActionTime.Text = $"{resultValue.codeValue2}";
                                        layActionTimeMode.Visibility = Android.Views.ViewStates.Visible;
                                        layActionTime.Visibility = Android.Views.ViewStates.Visible;
                                    }
                                    else if (mNodeOutputType.subKey == "20" || mNodeOutputType.subKey == "21")
                                    {
                                        edtActionTime.Text = $"On - {resultValue.codeValue}, Off - {resultValue.codeValue2}";
                                        layActionTimeMode.Visibility = Android.Views.ViewStates.Visible;
                                        layActionTime.Visibility = Android.Views.ViewStates.Visible;
                                    }
                                }                                    
                            }
                            break;
                        case eSettingHoldingMode.MODE_SAVE:
                            {
                                if (nodeUnit.errDescription != "")
                                {
                                    edtModeSave.Text = nodeUnit.errDescription;
                                }
                                else
                                {
                                    var listCode = new List<NodeCode>();
                                    listCode = BeanFactory.Info.listCodeGroup.Where(i =>
                                    {
                                        if (i.codeType == eCodeType.SETTING.ToString())
                                        {
                                            if (i.Key == eUnitType.RM_30L.ToString())
                                            {
                                                return i.subGroup == eSettingHoldingMode.MODE_SAVE.ToString();
                                            }
                                        }

                                        return false;
                                    }).ToList();

                                    // Same lookup as the mode case, against the MODE_SAVE codes.
                                    foreach (var code in listCode)
                                    {
                                        if (code.codeValue == nodeUnit.unitValue.ToString())
                                        {
                                            edtModeSave.Text = code.Description;
                                            edtModeSave.Tag = code;
                                            break;
                                        }
                                    }                                        
                                }

                            }
                            break;
                    }                    
                }

                return;
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// The gateway spinner is disabled, so only the initial selection reaches this handler.
        /// Until it runs, mNodeGateway is the empty object from its initializer.
        /// </summary>
        private void CboGateway_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeGateway = (NodeGateway)((Spinner)sender).SelectedItem;
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        private void CboUnitAddr_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selected item is the address as text. Every later command and ReadData go to
                // the new address, but nothing is reloaded here.
                mUnitAddr = FuncMath.Vali((string)((Spinner)sender).SelectedItem);
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        /// <summary>
        /// Builds mListSubGroup from the HOLDING entries of the selected unit type and gives each
        /// command code to its send button by subKeyAction, then loads the stored values.
        /// </summary>
        private async void CboUnitType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                mNodeUnitType = (NodeCode)((Spinner)sender).SelectedItem;
                // mListGroup holds only entries keyed RM_30L, so the result is non-empty only when
                // the selected type's codeValue equals that key. Otherwise no Tag is assigned and
                // every send button shows its toast.
                mListSubGroup = mListGroup.Where(i =>
                {
                    return i.Key == mNodeUnitType.codeValue && i.subGroup == eCodeTypeGroup.HOLDING.ToString();
                }).ToList();

                foreach (NodeCode node in mListSubGroup)
                {
                    var subKey = node.subKey;
                    switch (subKey)
                    {
                        // Only entries whose subKey is "MODE" carry a command. The subKeyAction
                        // decides which button receives it, and a later entry for the same action
                        // replaces an earlier one.
                        case "MODE":
                            switch (ExternalMethod.ParseEnum<eSettingHoldingMode>(node.subKeyAction))
                            {
                                case eSettingHoldingMode.OUTPUT_TYPE:
                                    btnModeButton.Tag = node;
                                    break;
                                case eSettingHoldingMode.ACTION_TIME_MODE:
                                    btnActionTimeMode.Tag = node;
                                    break;
                                case eSettingHoldingMode.WAIT_TIME:
                                    btnActionTime.Tag = node;
                                    break;
                                case eSettingHoldingMode.MODE_SAVE:
                                    btnModeSave.Tag = node;
                                    break;
                                default: break;
                            }
                            break;
                        default: break;
                    }
                }

                await ReadData();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx); 
            }
        }

        #region - 기본 이벤트 -

        private void MProgress_OnMyBackPressed(object sender, EventArgs e)
        {
            // mProgress에서 백버튼 눌렸을때 해당 code 진입 [취소]
        }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                if (FuncSystem.IsRestartApp(this))
                {
                    // repair 경우 해당 class 는 다시 실행 해줄 필요 없음. 따라서 해당 class instance 종료
                    Finish();
                }
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
            }
        }

        /// <summary>
        /// 왼쪽 상단 메뉴 클릭
        /// </summary>
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                FuncSystem.Vibrator(this, 30);

                Finish();
            }
            catch (Exception exx)
            {
                FuncLog.LogWrite(exx);
            }
        }
        #endregion
    }
}
