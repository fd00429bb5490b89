/*
 * Turns the automatic-mode editor's controls into field values on the rule object
 * mNodeAutoModeUnit: the schedule and alarm settings first, then the condition, the comparison
 * sign with its hold time, and last the action. The condition branch is chosen by
 * mNodeUnitCondition's condition type and, for 485 devices, by the unit model and its register
 * address. The action branch is chosen by mNodeUnitAction's action type and model. mMode,
 * mModeClassify, mNodeGateway, mNodeCycleMinute, mNodeUnitCondition and mNodeUnitAction are fields
 * of this partial class that the method only reads, so they must be set before it runs. Many
 * branches write only some fields, and any field a branch skips keeps whatever the rule object
 * already held.
 */
using System;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Xamarin.Essentials;
using PelteLin.Models;
using Android.Webkit;
using Newtonsoft.Json.Linq;
using ZXing;
using PelteLin.Common;
using Android.Content.PM;
using PelteLin.Simple;
using LibVLCSharp.Shared;
using Newtonsoft.Json;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, IOnLongClickListener, IOnClickListener
    {
        #region 설정 값 내용
        // 화면의 설정 값을 모드 설정에 반영
        void setEventSetting()
        {
            // Copies the screen's values into mNodeAutoModeUnit. Any exception is logged and
            // thrown on to the caller, so a rule that was only partly updated is not saved.
            try
            {
                // 요일
                string weekdays = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                    toggleSun.Checked ? 1 : 0,
                    toggleMon.Checked ? 1 : 0,
                    toggleTue.Checked ? 1 : 0,
                    toggleWed.Checked ? 1 : 0,
                    toggleThu.Checked ? 1 : 0,
                    toggleFri.Checked ? 1 : 0,
                    toggleSat.Checked ? 1 : 0);

                string s = FuncStateString.DayOfWeekStringFromBinary(weekdays);

                // A new rule is created only when not updating and none exists yet. In UPDATE mode
                // mNodeAutoModeUnit must already be set, or the next assignments throw and land in
                // the catch.
                if (mMode != Const.eMode.UPDATE.ToString())
                {
                    // In any mode other than UPDATE, an existing rule object is reused rather than
                    // replaced. Every field this method does not write on the chosen path
                    // therefore keeps the value it had from an earlier edit or load.
                    if (mNodeAutoModeUnit == null)
                    {
                        // A fresh rule is created only here. The code below then writes into it
                        // and into its nodeUnitAction member without further null checks.
                        mNodeAutoModeUnit = new NodeModeSetting();
                        // The gateway MAC address is set only when the rule is first created, so
                        // mNodeGateway must be non-null in that case. A rule that is reused keeps
                        // the address it already had.
                        mNodeAutoModeUnit.macAddress = mNodeGateway.mac_address;
                    }
                }

                // An ALARM-class rule is always an alarm-only rule, whatever the alarm switch
                // shows.
                if (mModeClassify == Const.eModeClassify.ALARM.ToString())
                {
                    mNodeAutoModeUnit.isAlarm = true;
                    mNodeAutoModeUnit.isAlarmOnly = true;
                }
                else
                {
                    // Any other class follows the alarm switch and is never alarm-only. For
                    // example, a switch that is on gives isAlarm true and isAlarmOnly false.
                    mNodeAutoModeUnit.isAlarm = swAlarmUse.Checked;
                    mNodeAutoModeUnit.isAlarmOnly = false;
                }

                // An empty selection leaves the previous group or CCTV ID in place rather than
                // clearing it.
                if (cboAlarmGroup.SelectedItem != null) mNodeAutoModeUnit.groupID = ((NodeGroup)cboAlarmGroup.SelectedItem).groupID;
                // The CCTV entry's cctvCRTime is the value stored as cctvID. The two dropdowns are
                // read independently, so one can be set while the other is left empty.
                if (cboAlarmGroupCCTV.SelectedItem != null) mNodeAutoModeUnit.cctvID = ((NodeCCTV)cboAlarmGroupCCTV.SelectedItem).cctvCRTime;

                // The siren, manager and setup flags are copied straight from their switches. No
                // other setting here changes them.
                mNodeAutoModeUnit.isSiren = swSirenUse.Checked;
                mNodeAutoModeUnit.isManager = swManagerUse.Checked;
                mNodeAutoModeUnit.isSetup = swSetupUse.Checked;
                // The action name is stored exactly as typed. This method does not check for an
                // empty name.
                mNodeAutoModeUnit.actionName = edtActionName.Text;
                // Times are stored as HHMM with no zero padding. For example, 9:05 becomes 905 and
                // 0:30 becomes "30".
                mNodeAutoModeUnit.startTime = ((tpStartTime.Hour * 100) + tpStartTime.Minute).ToString();
                // In interval mode this value is kept. On the specific-time path below, endTime is
                // replaced by a value derived from the start time instead.
                mNodeAutoModeUnit.endTime = ((tpEndTime.Hour * 100) + tpEndTime.Minute).ToString();
                // The bit string keeps the Sunday-first order built above. For example, a rule for
                // Saturday and Sunday only is stored as "1000001".
                mNodeAutoModeUnit.dayOfWeekBin = weekdays;
                // Recipient flags are concatenated in the fixed order Y, M, N. All three checked
                // gives "YMN", and none checked gives "".
                mNodeAutoModeUnit.alarmTarget = string.Format("{0}{1}{2}", toggleDelegage.Checked ? "Y" : "", toggleManager.Checked ? "M" : "", toggleUser.Checked ? "N" : "");

                // Interval mode. Key "0" stores 0 for the ten-second cycle. Key "1" stores the
                // typed minutes. Any other key leaves cycleMinute as it was.
                if (!radSpecificTime.Checked)
                {
                    // The branch is chosen by the Key string of the selected interval entry, not
                    // by its display text.
                    switch (mNodeCycleMinute.Key)
                    {
                        case "0": //10초
                            mNodeAutoModeUnit.cycleMinute = 0;
                            break;
                        case "1": // 직접입력
                            // The typed minutes are converted by ExternalMethod.ToInt with no
                            // range check in this method, so a typed 15 is stored as 15.
                            mNodeAutoModeUnit.cycleMinute = ExternalMethod.ToInt(edtCycleMinute.Text);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // A specific-time rule gets a one-minute window that starts at the start time.
                    // At 13:59 the end becomes 1400, not 1360, because minute 59 rolls over to the
                    // next hour. At 23:59 it becomes 2400, since the hour is not wrapped.
                    if (tpStartTime.Minute >= 59)
                    {
                        // Worked example: a start of 7:59 gives an end of 8 × 100 = 800.
                        mNodeAutoModeUnit.endTime = ((tpStartTime.Hour + 1) * 100).ToString();
                    }
                    else
                    {
                        // Worked example: a start of 7:30 gives 7 × 100 + 30 + 1 = 731.
                        mNodeAutoModeUnit.endTime = ((tpStartTime.Hour * 100) + tpStartTime.Minute + 1).ToString();
                    }
                    // 10000 is written only on this specific-time path. The interval paths write 0
                    // or a typed value.
                    mNodeAutoModeUnit.cycleMinute = 10000;


                }

                //======== 조건절 ========
                mNodeAutoModeUnit.eConditionType = mNodeUnitCondition.eConditionType;
                // orderNum is derived from both the condition type and the unit number, so
                // changing either one changes the stored number.
                mNodeAutoModeUnit.orderNum = Const.getIO2EventUnitNum(mNodeAutoModeUnit.eConditionType, mNodeUnitCondition.unitNum);
                // Each condition branch writes only the order fields its type uses. For example,
                // temperature and humidity write only orderValue, and any register fields they
                // skip keep their earlier values.
                switch (mNodeUnitCondition.eConditionType)
                {
                    // 시간은 아무 설정도 없다.
                    case Const.eScheduleConditionType.None:
                        // A pure time condition has no register data, so all order fields are
                        // zeroed.
                        mNodeAutoModeUnit.orderValue = 0;
                        // The register length and the register address are reset as well, so
                        // nothing left over from a device condition is sent with a pure time rule.
                        mNodeAutoModeUnit.newOrderRegLength = 0;
                        mNodeAutoModeUnit.orderRegValue = 0;
                        mNodeAutoModeUnit.orderRegAddr2Byte = 0;
                        break;

                    // For a 485 device, orderValue and the register length come from the condition
                    // unit. The threshold the user typed goes to orderRegValue, and the register
                    // address is written once the model switch is done.
                    case Const.eScheduleConditionType.Unit485: // 디바이스 조건일 경우

                        // This is the condition unit's own actionValue and not anything typed on
                        // screen.
                        mNodeAutoModeUnit.orderValue = mNodeUnitCondition.actionValue;
                        mNodeAutoModeUnit.newOrderRegLength = mNodeUnitCondition.RegLength;
                        // 범위 레지스터
                        switch (mNodeUnitCondition.eUnitType)
                        {
                            // The inner switch picks a scale for each model so that a typed
                            // decimal becomes an integer register value. Each scaled case
                            // multiplies the parsed double and passes its text form to
                            // ExternalMethod.ToInt.
                            case Const.eUnitType.WIND_SPEED:
                                // Scale 100: a typed 3.45 is stored as 345.
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                break;
                            // These two models share scale 10. For example, a typed 25.5 becomes
                            // 255.
                            case Const.eUnitType.FX_R4:
                            case Const.eUnitType.PR_3000_FSJT_N01:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                break;
                            // This group also uses scale 10, so a typed 2.5 becomes 25.
                            case Const.eUnitType.CONOTEC_TEMP:
                            case Const.eUnitType.FOX_2001FR:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                break;
                            // These three models parse the text directly as an integer with no
                            // double step and no scale. For example, 800 stays 800.
                            case Const.eUnitType.KD5870B:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                break;
                            case Const.eUnitType.RS_CO2_N01_2:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                break;
                            case Const.eUnitType.SM7870B:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                break;

                            case Const.eUnitType.JF_PRESSURE:
                                // Scale 1000: a typed 0.25 is stored as 250.
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 1000).ToString());
                                break;
                            case Const.eUnitType.PYR20:
                                // Factor 1. Conversion goes through a double first, so how a
                                // decimal input is reduced depends on ExternalMethod.ToInt.
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                break;
                            case Const.eUnitType.ZTS_300AL_RA_N01:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                break;
                            case Const.eUnitType.ALS20:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                break;
                            case Const.eUnitType.CONOTEC_TEMP_HUMI:
                            case Const.eUnitType.FOX_300AR1:
                            case Const.eUnitType.FOX_8300R1:
                                // For these models the scale depends on the register address.
                                // Address 72 is stored unscaled and 84 is scaled by 10. Any other
                                // address leaves orderRegValue unchanged.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    // Worked example: 60 entered for address 72 stays 60, while
                                    // 12.5 entered for address 84 becomes 125.
                                    case 72:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                        break;
                                    case 84:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // 디에스폭스
                            case Const.eUnitType.DSFOX_XR10:
                                // Only address 100 is handled. Other addresses leave orderRegValue
                                // unchanged.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    // Worked example: a typed 30.5 becomes 305.
                                    case 100:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;

                            case Const.eUnitType.FS_600R:
                                // Addresses 72 and 84 are scaled by 10, and 76 and 90 are stored
                                // as typed.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    // Worked example: 22.5 entered for address 72 becomes 225,
                                    // while 40 entered for address 76 stays 40.
                                    case 72:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 84:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 76:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                        break;
                                    case 90:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                        break;
                                }
                                break;
                            // Address 7 is stored unscaled, and addresses 8 and 9 use scale 10.
                            // Any other address leaves orderRegValue unchanged. For example, 12.5
                            // entered for address 8 gives 125.
                            case Const.eUnitType.GTX32C:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 7:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                        break;
                                    case 8:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 9:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // This model has no per-address split. Every address is stored
                            // unscaled after the double step.
                            case Const.eUnitType.P5507:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                break;
                            case Const.eUnitType.IS_TM_485_NH_200:
                                // Addresses not listed in an inner switch leave orderRegValue as
                                // it was, so a stale threshold can persist.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    // Both handled addresses use scale 100. For example, a typed
                                    // 1.25 becomes 125.
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                }
                                break;
                            // Addresses 1 and 2 use scale 10, so 25.5 becomes 255. Any other
                            // address leaves the value as it was.
                            case Const.eUnitType.ENV_TEMP_HUMI:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Each address has its own scale: addresses 0 and 1 use 100, address 2
                            // uses 1000, and addresses 3 and 4 are plain integers. For example,
                            // 0.5 becomes 50 at address 0 but 500 at address 2.
                            case Const.eUnitType.EC10_SOIL_C:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 1000).ToString());
                                        break;
                                    case 3:
                                        // Addresses 3 and 4 parse the text directly as an integer,
                                        // without the double step used elsewhere.
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 4:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                }
                                break;
                            // Addresses 0, 1 and 3 use scale 10, and address 2 parses the text
                            // directly as an integer.
                            case Const.eUnitType.ECTHNKPH_N01_TR_2:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Both handled addresses use scale 100. For example, 7.25 becomes 725.
                            case Const.eUnitType.pE_200A:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                }
                                break;
                            // Address 1 is stored unscaled, address 2 uses scale 100 and address 3
                            // uses scale 10. For example, 1.5 gives 1, 150 or 15 depending on the
                            // address, where the value for address 1 depends on how
                            // ExternalMethod.ToInt treats "1.5".
                            case Const.eUnitType.PE_300:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString());
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Addresses 0 and 1 use scale 100. Any other address leaves
                            // orderRegValue as it was.
                            case Const.eUnitType.AUTONICS_THD:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                }
                                break;
                            // Addresses 0 and 1 use scale 10. For example, 20.5 becomes 205.
                            case Const.eUnitType.ZL_7850R:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Addresses 0 and 1 use scale 10. Any other address leaves the value
                            // unchanged.
                            case Const.eUnitType.FTM01:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Addresses 0 and 1 use scale 10, the same as the model above.
                            case Const.eUnitType.CNT_TM100:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // All eight addresses from 0 to 7 use scale 10. Address 8 or higher
                            // leaves the value unchanged.
                            case Const.eUnitType.CNT_TMC100:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 4:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 5:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 6:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 7:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Addresses 2 and 3 read the text box with scale 10. Address 1 reads
                            // the dropdown instead, so two different controls feed this one model.
                            case Const.eUnitType.SM_BCT:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 1:
                                        // Address 1 takes its value from the dropdown selection
                                        // instead of the text box. The dropdown must have a
                                        // selection, or the cast fails.
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                }
                                break;
                            // Addresses 0 and 1 use scale 10, and addresses 2 to 4 are parsed as
                            // plain integers.
                            case Const.eUnitType.ENVIRONMENTAL_MON:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 4:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                }
                                break;
                            // Addresses 6, 7, 9, 10 and 11 deliberately store nothing. Unlisted
                            // addresses, such as 13 to 17, also store nothing.
                            case Const.eUnitType.CWT_SAQ:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    // Addresses 2 and 3 use scale 10. Addresses 0, 1, 4, 5, 8, 12
                                    // and 18 parse the text directly as an integer.
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 1:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 2:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10).ToString());
                                        break;
                                    case 4:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 5:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 6:
                                        break;
                                    case 7:
                                        break;
                                    case 8:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 9:
                                        break;
                                    case 10:
                                        break;
                                    case 11:
                                        break;
                                    case 12:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    case 18:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                }
                                break;
                            case Const.eUnitType.RM_5C2:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 1:
                                        // Every handled address reads from the dropdown. Addresses
                                        // other than 1, 256 and 512 leave the value unchanged.
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                        break;
                                    // Addresses 256 and 512 are handled exactly like address 1.
                                    case 256:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                        break;
                                    case 512:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case Const.eUnitType.SM_420:
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 1:
                                        // Address 1 scales by the unit's own collection value
                                        // instead of a fixed factor. For example, 2.5 × 40 gives
                                        // 100.
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * (mNodeUnitCondition.unit_collection_value * 1.0F)).ToString());
                                        break;
                                    case 2:
                                        // Addresses 2 and 3 use a fixed scale of 100. For example,
                                        // 1.5 becomes 150.
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                    case 3:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100).ToString());
                                        break;
                                }
                                break;
                            case Const.eUnitType.DI_W06:
                            case Const.eUnitType.DI_D04:
                                // Address 0 is typed as an integer. Every other address comes from
                                // the dropdown.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                        break;
                                    default:
                                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                        break;
                                }
                                break;
                            // No threshold is written for this model.
                            case Const.eUnitType.ICTS_TEMP:
                                break;
                            // These relay models take the dropdown code, the same as the default
                            // case. For example, a selected code "1" stores 1.
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                break;
                            default:
                                // Unlisted models are treated as state devices, and their value
                                // comes from the dropdown selection.
                                mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                                break;
                        }
                        // The condition register address is copied for every 485 device, after the
                        // model-specific value has been set.
                        mNodeAutoModeUnit.orderRegAddr2Byte = mNodeUnitCondition.actionRegAddr2Byte;
                        // This break ends the 485 device case, so the comparison-sign step below
                        // runs next.
                        break;

                    // Temperature and humidity conditions write only orderValue. The register
                    // length, register value and register address keep their earlier values.
                    case Const.eScheduleConditionType.Tempertrue: // 온도센서 조건일 경우
                    case Const.eScheduleConditionType.Humidity:   // 습도센서 조건일 경우
                        // 충전일 경우
                        if (mNodeUnitCondition.nodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString())
                        {

                            // Parsed as an integer, so a decimal entry here depends on how
                            // ExternalMethod.ToInt handles it.
                            int regValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                            // The outer case already limits the type to these two values, so
                            // exactly one inner branch runs.
                            switch (mNodeUnitCondition.eConditionType)
                            {
                                case Const.eScheduleConditionType.Tempertrue:
                                    // Worked example: a typed 3 with io_toggle_time 10 stores
                                    // orderValue 30.
                                    mNodeAutoModeUnit.orderValue = regValue * mNodeUnitCondition.nodeUnit.io_toggle_time;
                                    break;
                                case Const.eScheduleConditionType.Humidity:
                                    // Worked example: a typed 1500 with io_toggle_time 2 gives
                                    // 3000, which divided by 1000f is 3.0 and is then passed
                                    // through FuncMath.Round.
                                    mNodeAutoModeUnit.orderValue = FuncMath.Round(((regValue * mNodeUnitCondition.nodeUnit.io_toggle_time) / 1000f));
                                    break;
                            }
                        }
                        else
                        {
                            // For a sensor with any other purpose, the typed integer is stored as
                            // it is, with no toggle-time factor.
                            mNodeAutoModeUnit.orderValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                        }
                        break;

                    // Unlike the 485 device branch, this one writes all four order fields, and it
                    // parses the typed text as an integer with no per-model scale.
                    case Const.eScheduleConditionType.Virtual485:   // 가상 485노드
                        mNodeAutoModeUnit.orderRegAddr2Byte = mNodeUnitCondition.actionRegAddr2Byte;
                        mNodeAutoModeUnit.orderValue = mNodeUnitCondition.actionValue;
                        mNodeAutoModeUnit.newOrderRegLength = mNodeUnitCondition.RegLength;
                        // No double step is used here. For example, "30" stores 30.
                        mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                        break;

                    // These three listed types share the default body, so they behave the same as
                    // any type that is not named.
                    case Const.eScheduleConditionType.Sensor: // 센서 조건일 경우
                    case Const.eScheduleConditionType.WaterLevel: // 수위 조건일 경우
                    case Const.eScheduleConditionType.Relay:  // 릴레이 조건일 경우
                    default:
                        // Condition type codes 70 to 85 are register-based. They carry actionValue
                        // and RegLength, and the dropdown value goes to orderRegValue. All other
                        // types put the dropdown value into orderValue.
                        if ((int)mNodeUnitCondition.eConditionType >= 70 && (int)mNodeUnitCondition.eConditionType <= 85)
                        {
                            // For example, a condition whose type code is 75 stores its
                            // actionValue in orderValue and the dropdown code in orderRegValue.
                            // orderRegAddr2Byte is not written on this path.
                            mNodeAutoModeUnit.orderValue = mNodeUnitCondition.actionValue;
                            mNodeAutoModeUnit.newOrderRegLength = mNodeUnitCondition.RegLength;
                            mNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                        }
                        else
                        {
                            // For example, a selected code "1" stores orderValue 1. The register
                            // fields keep whatever values they had before.
                            mNodeAutoModeUnit.orderValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue);
                        }
                        break;

                }

                // 기기상태이면 비교식과 유지시간은 고정된 값이다.
                if (mNodeUnitCondition.eConditionType == Const.eScheduleConditionType.Unit485 && cboInequalitySign.Visibility != ViewStates.Visible)
                {
                    // A device-state condition (its sign hidden; a 485 sensor's threshold shows
                    // it) is always an equality test with no hold time, so the comparison and
                    // keep-seconds inputs are ignored.
                    mNodeAutoModeUnit.inequaltySign = Const.eComparisonCondtion.Equal;
                    // The sign is forced to Equal and the hold time to 0. Whatever the hidden
                    // dropdown and the keep-seconds box contain is not read.
                    mNodeAutoModeUnit.orderKeepSecond = 0;
                }
                else
                {
                    // This path also covers a 485 condition whose sign dropdown is visible. The
                    // dropdown must have a selection, or the cast throws and the catch below
                    // rethrows.
                    int codeValue = ExternalMethod.ToInt(((NodeCode)cboInequalitySign.SelectedItem).codeValue);
                    // The dropdown code is cast straight to eComparisonCondtion. A code that has
                    // no enum member still produces a value.
                    mNodeAutoModeUnit.inequaltySign = (Const.eComparisonCondtion)Enum.ToObject(typeof(Const.eComparisonCondtion), codeValue);
                    // The hold time is stored as typed. For example, "30" gives 30.
                    mNodeAutoModeUnit.orderKeepSecond = ExternalMethod.ToInt(edtKeepSecond.Text);
                }

                //======== 실행절 ========
                mNodeAutoModeUnit.eActionType = mNodeUnitAction.eActionType;
                // actionNum starts as the action unit's number. The IR branch below is the only
                // one that replaces it.
                mNodeAutoModeUnit.actionNum = mNodeUnitAction.unitNum;

                // Each action branch writes a different set of action fields. The fields a branch
                // does not name keep their earlier values on the rule object.
                switch (mNodeUnitAction.eActionType)
                {
                    case Const.eScheduleActionType.Unit485:       // 기기 제어일 경우
                        // Device control always stores actionValue 6. WANGJO_RELAY8 then overrides
                        // it with 5.
                        mNodeAutoModeUnit.actionValue = 6;
                        // The register length comes from the action unit. The model switch below
                        // then fills in the addresses and values.
                        mNodeAutoModeUnit.newActionRegLength = mNodeUnitAction.RegLength;
                        // nodeUnitAction must already exist on the rule. A new NodeModeSetting is
                        // used as created here, so this depends on its constructor.
                        mNodeAutoModeUnit.nodeUnitAction.eUnitType = mNodeUnitAction.eUnitType;

                        // The action unit's model decides which register fields are filled, and
                        // from which source.
                        switch (mNodeUnitAction.eUnitType)
                        {
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                            case Const.eUnitType.RM_5C2: // 신성 릴레이
                                // The relay action key picks actionRegValue1. OFF-type actions use
                                // 0, ON-type actions use 1, and SETTING_ACTION and OFFON use 2.
                                // ONON uses 3. Only the BUTTON and KEEP actions carry a time in
                                // actionRegValue2.
                                switch (ExternalMethod.ParseEnum<Const.eUnitRelayAction>(mNodeUnitAction.nodePurposeNew.Key))
                                {
                                    // Every relay case takes actionRegAddr1 from the purpose code
                                    // parsed as an integer, and actionRegAddr2 from the action
                                    // unit. The cases differ only in the two register values.
                                    case Const.eUnitRelayAction.SETTING_ACTION:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 2;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;

                                    // ON stores the value 1 with no time, so actionRegValue2 is 0.
                                    case Const.eUnitRelayAction.ON:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 1;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    // OFF and OFFOFF write identical fields: the value 0 and no
                                    // time.
                                    case Const.eUnitRelayAction.OFF:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 0;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    // ONON writes 3, while ONOFF writes the same value as ON and
                                    // OFFON the same as SETTING_ACTION. These values must stay
                                    // aligned with the relay protocol.
                                    case Const.eUnitRelayAction.ONON:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 3;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    // ONOFF writes exactly the same fields as ON.
                                    case Const.eUnitRelayAction.ONOFF:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 1;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    // OFFON writes exactly the same fields as SETTING_ACTION.
                                    case Const.eUnitRelayAction.OFFON:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 2;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    case Const.eUnitRelayAction.OFFOFF:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 0;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;

                                    // The four ON button variants write identical fields, so the
                                    // suffix changes nothing stored here. For example,
                                    // io_toggle_time 30 gives actionRegValue1 1 and
                                    // actionRegValue2 30.
                                    case Const.eUnitRelayAction.BUTTON_ON:
                                    case Const.eUnitRelayAction.BUTTON_ON_SEC:
                                    case Const.eUnitRelayAction.BUTTON_ON_MIN:
                                    case Const.eUnitRelayAction.BUTTON_ON_10SEC:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 1;
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.io_toggle_time;
                                        break;
                                    // The OFF button variants mirror the ON group but with value
                                    // 0. For example, io_toggle_time 30 gives 0 and 30.
                                    case Const.eUnitRelayAction.BUTTON_OFF:
                                    case Const.eUnitRelayAction.BUTTON_OFF_SEC:
                                    case Const.eUnitRelayAction.BUTTON_OFF_MIN:
                                    case Const.eUnitRelayAction.BUTTON_OFF_10SEC:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = 0;
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.io_toggle_time;
                                        break;

                                    // All sixteen keep labels share one body. The suffix of the
                                    // key does not change any value written here.
                                    case Const.eUnitRelayAction.ACTION_KEEP:
                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS:
                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN:
                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS_SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS_MIN:
                                    case Const.eUnitRelayAction.ACTION_KEEP_100MS_10SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_SEC_100MS:
                                    case Const.eUnitRelayAction.ACTION_KEEP_SEC_MIN:
                                    case Const.eUnitRelayAction.ACTION_KEEP_SEC_10SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN_100MS:
                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN_SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_MIN_10SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC_100MS:
                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC_SEC:
                                    case Const.eUnitRelayAction.ACTION_KEEP_10SEC_MIN:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        // Keep-type actions send the unit's collection value and
                                        // its own toggle time.
                                        mNodeAutoModeUnit.actionRegValue1 = mNodeUnitAction.unit_collection_value;
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.io_toggle_time;
                                        break;

                                    // Any relay key with no case above uses this fallback, which
                                    // writes the same four fields as the keep actions.
                                    default:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = mNodeUnitAction.actionRegAddr2;
                                        mNodeAutoModeUnit.actionRegValue1 = mNodeUnitAction.unit_collection_value;
                                        // The default reads the toggle time from nodeUnit, not
                                        // from the action itself as the other cases do.
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.nodeUnit.io_toggle_time;
                                        break;
                                }
                                break;
                            // For this model only actionValue and actionRegValue2Byte are written.
                            // actionRegAddr1, actionRegAddr2, actionRegValue1 and actionRegValue2
                            // keep their earlier values, and cboUnitActionHow must have a
                            // selection.
                            case Const.eUnitType.WANGJO_RELAY8:
                                mNodeAutoModeUnit.actionValue = 5;
                                mNodeAutoModeUnit.actionRegValue2Byte = ExternalMethod.ToInt(((NodeCode)cboUnitActionHow.SelectedItem).codeValue);
                                break;
                            // This first label has no body of its own and shares the motor
                            // handling below.
                            case Const.eUnitType.MOTOR_CONTROL:

                            case Const.eUnitType.MOTOR_MTC485_DC:
                            case Const.eUnitType.MOTOR_MTC485_AC:
                            case Const.eUnitType.MT_5AC:
                            case Const.eUnitType.MT_5DC:
                                // Motor actions always write 0 to actionRegAddr2. UP and DOWN
                                // become 1 and 2, and STOP becomes 0. The _STOP variants add
                                // io_toggle_time as the run time.
                                switch (ExternalMethod.ParseEnum<Const.eUnitMotorAction>(mNodeUnitAction.nodePurposeNew.Key))
                                {
                                    // For UP, DOWN and STOP, actionRegAddr1 comes from the purpose
                                    // code and no run time is stored.
                                    case Const.eUnitMotorAction.UP:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = 0;
                                        mNodeAutoModeUnit.actionRegValue1 = 1;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    case Const.eUnitMotorAction.DOWN:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = 0;
                                        mNodeAutoModeUnit.actionRegValue1 = 2;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;
                                    case Const.eUnitMotorAction.STOP:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = 0;
                                        mNodeAutoModeUnit.actionRegValue1 = 0;
                                        mNodeAutoModeUnit.actionRegValue2 = 0;
                                        break;

                                    // The three UP_STOP variants write identical fields. For
                                    // example, io_toggle_time 20 gives actionRegValue1 1 and
                                    // actionRegValue2 20.
                                    case Const.eUnitMotorAction.UP_STOP:
                                    case Const.eUnitMotorAction.UP_STOP_S:
                                    case Const.eUnitMotorAction.UP_STOP_M:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = 0;
                                        mNodeAutoModeUnit.actionRegValue1 = 1;
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.io_toggle_time;
                                        break;

                                    // The DOWN_STOP variants write value 2 together with the
                                    // toggle time, so io_toggle_time 20 gives 2 and 20.
                                    case Const.eUnitMotorAction.DOWN_STOP:
                                    case Const.eUnitMotorAction.DOWN_STOP_S:
                                    case Const.eUnitMotorAction.DOWN_STOP_M:
                                        mNodeAutoModeUnit.actionRegAddr1 = ExternalMethod.ToInt(mNodeUnitAction.nodePurposeNew.codeValue);
                                        mNodeAutoModeUnit.actionRegAddr2 = 0;
                                        mNodeAutoModeUnit.actionRegValue1 = 2;
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.io_toggle_time;
                                        break;

                                    default:
                                        // An unknown motor action falls back to a fixed address of
                                        // 2 and runs DOWN for the toggle time.
                                        mNodeAutoModeUnit.actionRegAddr1 = 2;
                                        mNodeAutoModeUnit.actionRegAddr2 = 0;
                                        mNodeAutoModeUnit.actionRegValue1 = 2;
                                        mNodeAutoModeUnit.actionRegValue2 = mNodeUnitAction.io_toggle_time;
                                        break;
                                }
                                break;

                            case Const.eUnitType.V_485:
                            case Const.eUnitType.V_485_SAVE:
                            case Const.eUnitType.V_485_2:
                            case Const.eUnitType.V_485_SAVE_2:
                                // Virtual 485 models send only the dropdown code as a 2-byte
                                // value.
                                mNodeAutoModeUnit.actionRegValue2Byte = ExternalMethod.ToInt(((NodeCode)cboUnitActionHow.SelectedItem).codeValue);
                                break;

                            default:
                                // Unlisted device models only set address 1. The other register
                                // fields keep their earlier values.
                                mNodeAutoModeUnit.actionRegAddr1 = 1;
                                break;
                        }
                        break;
                    // A virtual 485 action stores the same actionValue 6 as a device action. It
                    // takes its 2-byte register address from the action unit and its value from
                    // the dropdown.
                    case Const.eScheduleActionType.Virtual485:   // 가상 485노드
                        mNodeAutoModeUnit.actionValue = 6;
                        mNodeAutoModeUnit.actionRegAddr2Byte = mNodeUnitAction.actionRegAddr2Byte;
                        mNodeAutoModeUnit.newActionRegLength = mNodeUnitAction.RegLength;
                        mNodeAutoModeUnit.actionRegValue2Byte = ExternalMethod.ToInt(((NodeCode)cboUnitActionHow.SelectedItem).codeValue);
                        break;
                    // An IR action copies actionNum and actionValue from the action unit instead
                    // of reading the dropdown, and it zeroes the 2-byte register address.
                    case Const.eScheduleActionType.IR_485: // 적외선 리모컨
                        mNodeAutoModeUnit.actionRegAddr2Byte = 0;
                        // IR actions override actionNum with the remote's own action number,
                        // replacing the unitNum set above.
                        mNodeAutoModeUnit.actionNum = mNodeUnitAction.actionNum;
                        // The IR action value comes from the unit, so cboUnitActionHow is not read
                        // on this path.
                        mNodeAutoModeUnit.actionValue = mNodeUnitAction.actionValue;
                        break;
                    // Plain IO actions fix actionRegAddr1 at 1. For example, a selected code "1"
                    // stores actionValue 1 with actionValue2 0.
                    default:
                        mNodeAutoModeUnit.actionRegAddr1 = 1;
                        // Plain IO actions take their value from the dropdown. This requires a
                        // selection.
                        mNodeAutoModeUnit.actionValue = ExternalMethod.ToInt(((NodeCode)cboUnitActionHow.SelectedItem).codeValue);
                        // actionValue2 is reset to 0 so that no second value from an earlier edit
                        // stays on an IO action.
                        mNodeAutoModeUnit.actionValue2 = 0;
                        break;
                }
                // Copied for every action type, so the purpose shown when the rule is reopened
                // matches the chosen action.
                mNodeAutoModeUnit.nodeUnitAction.nodePurposeNew = mNodeUnitAction.nodePurposeNew;
            }
            catch (Exception e)
            {
                // Errors are logged without a Context and thrown on, so the caller stops before
                // it uses the partly updated rule.
                FuncLog.LogWrite(e, (Context)null);
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees where the failure happened.
                throw;
            }
        }
        #endregion
    }
}
