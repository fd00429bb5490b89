/*
 * Builds the event records that the AutoAdd2 activity puts together from its form, as
 * NodeModeSetting objects. getEventSettingAction reads the condition part of an event from the
 * activity's controls and from the mNodeUnitCondition and mNodeCycleMinute fields. That part
 * covers the schedule days and times, the alarm flags and targets, the repeat cycle, and the
 * condition device's threshold scaled for its unit type and register. setEventSetting walks the
 * units in mAutoModeAdd2ActionAdapter and calls getEventSettingAction once for each unit with a
 * real action. It stamps each result with an event key, the shared mEventGroupID and that unit's
 * action fields, then returns the list. Along the way it writes mEventGroupID and the units'
 * eventKey values, so a later call reuses the keys and group handed out by an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;

using PelteLin.Common;
using PelteLin.Models;
using PelteLin.Simple;

 namespace PelteLin.SubActivity.Mode
 {
    public partial class AutoAdd2 : Activity, IOnLongClickListener, IOnClickListener
    {
        #region 비네치칙스 이벤트 액션 정보 반환
        // 이벤트 정보를 반환한다.
        private NodeModeSetting getEventSettingAction()
        {
            // Each call creates a new object, so the entries setEventSetting collects never share
            // an instance even though their condition fields come from the same form.
            NodeModeSetting clsNodeAutoModeUnit = new NodeModeSetting();

            // Any read that fails inside this block throws and ends up in the catch below, for
            // example a cast on a spinner with no selected item.
            try
            {
                // Seven 0/1 flags in order Sunday first through Saturday last; only Sunday and
                // Saturday checked gives 1000001, and no day checked gives 0000000.
                string sDayOfWeekBin = string.Format("{0}{1}{2}{3}{4}{5}{6}",
                                                        toggleSun.Checked == true ? 1 : 0,
                                                        toggleMon.Checked == true ? 1 : 0,
                                                        toggleTue.Checked == true ? 1 : 0,
                                                        toggleWed.Checked == true ? 1 : 0,
                                                        toggleThu.Checked == true ? 1 : 0,
                                                        toggleFri.Checked == true ? 1 : 0,
                                                        toggleSat.Checked == true ? 1 : 0);

                string sDayOfWeekString = FuncStateString.DayOfWeekStringFromBinary(sDayOfWeekBin);
                // 게이트웨이
                clsNodeAutoModeUnit.macAddress = mNodeGateway.mac_address;

                // The mode classification string is compared with the name of the ALARM enum
                // member; an alarm-only event forces both alarm flags on and ignores the alarm
                // switch.
                if (mModeClassify == Const.eModeClassify.ALARM.ToString())
                {
                    clsNodeAutoModeUnit.isAlarm = true;
                    clsNodeAutoModeUnit.isAlarmOnly = true;
                }
                else
                {
                    // For every other classification the alarm switch decides isAlarm, while
                    // isAlarmOnly is always false.
                    clsNodeAutoModeUnit.isAlarm = swAlarmUse.Checked;
                    clsNodeAutoModeUnit.isAlarmOnly = false;
                }

                
                // Group and CCTV are assigned only when their spinner has a selection, so with
                // nothing selected these fields keep whatever the new object already holds.
                if(cboAlarmGroup.SelectedItem != null)
                    clsNodeAutoModeUnit.groupID = ((NodeGroup)cboAlarmGroup.SelectedItem).groupID;
                // The selected CCTV is identified by its cctvCRTime value, which is what ends up
                // in cctvID.
                if(cboAlarmGroupCCTV.SelectedItem != null)
                    clsNodeAutoModeUnit.cctvID = ((NodeCCTV)cboAlarmGroupCCTV.SelectedItem).cctvCRTime;
                // These three switches are copied as they are in every mode classification, unlike
                // the alarm flags above.
                clsNodeAutoModeUnit.isSiren = swSirenUse.Checked;
                clsNodeAutoModeUnit.isManager = swManagerUse.Checked;
                clsNodeAutoModeUnit.isSetup = swSetupUse.Checked;

                // 이벤트 이름 및 기본설정
                clsNodeAutoModeUnit.actionName = edtActionName.Text;
                // Times are encoded as hour*100+minute with no zero padding: 09:05 gives 905,
                // 00:30 gives 30 and 18:45 gives 1845.
                clsNodeAutoModeUnit.startTime = (tpStartTime.Hour * 100 + tpStartTime.Minute).ToString();
                // This end time is replaced further down when the specific-time radio is checked.
                clsNodeAutoModeUnit.endTime = (tpEndTime.Hour * 100 + tpEndTime.Minute).ToString();
                clsNodeAutoModeUnit.dayOfWeekBin = sDayOfWeekBin;
                // One letter per checked target, in the fixed order Y, M, N; delegate and user
                // checked gives YN, and nothing checked gives an empty string.
                clsNodeAutoModeUnit.alarmTarget = string.Format("{0}{1}{2}",
                                                (toggleDelegage.Checked == true ? "Y" : ""),
                                                (toggleManager.Checked == true ? "M" : ""),
                                                (toggleUser.Checked == true ? "N" : ""));

                // Without the specific-time radio the event runs over the start-to-end window, and
                // its cycle depends on the key of the chosen cycle option.
                if (radSpecificTime.Checked == false)
                {
                    // Key 0 clears the cycle and key 1 takes the minutes typed by the user; any
                    // other key leaves cycleMinute unassigned by this method.
                    switch (mNodeCycleMinute.Key)
                    {
                        case "0":
                            clsNodeAutoModeUnit.cycleMinute = 0;
                            break;
                        case "1":
                            clsNodeAutoModeUnit.cycleMinute = ExternalMethod.ToInt(edtCycleMinute.Text); break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Specific-time mode narrows the window to one minute after the start: 14:30
                    // ends at 1431, and 14:59 rolls into the next hour as 1500.
                    if (tpStartTime.Minute >= 59)
                    {
                        clsNodeAutoModeUnit.endTime = ((tpStartTime.Hour + 1) * 100).ToString();
                    }
                    else
                    {
                        clsNodeAutoModeUnit.endTime = (tpStartTime.Hour * 100 + tpStartTime.Minute + 1).ToString();
                    }
                    // Specific-time events store this fixed cycle constant instead of a value read
                    // from the form.
                    clsNodeAutoModeUnit.cycleMinute = 10000;
                }

                // 조건 장치 세팅
                clsNodeAutoModeUnit.eConditionType = mNodeUnitCondition.eConditionType;
                // The order number comes from the condition type and the condition unit's number,
                // both read from mNodeUnitCondition, so that field must be set before this method
                // runs.
                clsNodeAutoModeUnit.orderNum = Const.getIO2EventUnitNum(clsNodeAutoModeUnit.eConditionType, mNodeUnitCondition.unitNum);

                // Each branch fills only the order fields its condition type uses; a branch leaves
                // every field it does not touch as the new object holds it.
                switch (clsNodeAutoModeUnit.eConditionType)
                {
                    // 장치 미사용
                    case Const.eScheduleConditionType.None:

                        // With no condition device every order field is zeroed.
                        clsNodeAutoModeUnit.orderValue = 0;
                        clsNodeAutoModeUnit.newOrderRegLength = 0;
                        clsNodeAutoModeUnit.orderRegValue = 0;
                        clsNodeAutoModeUnit.orderRegAddr2Byte = 0;

                        break;

                    // 485단자의 장치
                    case Const.eScheduleConditionType.Unit485:

                        // For a Unit485 condition, orderValue and the register length come from
                        // the selected condition, and the threshold typed by the user is scaled
                        // into register units below.
                        clsNodeAutoModeUnit.orderValue = mNodeUnitCondition.actionValue;
                        clsNodeAutoModeUnit.newOrderRegLength = mNodeUnitCondition.RegLength;

                        // The unit type, and for multi-register devices also the register in
                        // actionRegAddr2Byte, picks the multiplier applied to the typed value
                        // before integer conversion. The multiplier is 1, 10, 100 or 1000, unless
                        // the value comes from a spinner code instead.
                        switch (mNodeUnitCondition.eUnitType)
                        {
                            // 풍량
                            case Const.eUnitType.WIND_SPEED:
                                // Wind speed uses a factor of 100, so a typed 1.5 is sent as 150.
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                            // 입력레지스터에서 10을 곱해서 전송해야  
                            case Const.eUnitType.FX_R4:
                            case Const.eUnitType.PR_3000_FSJT_N01:
                            case Const.eUnitType.CONOTEC_TEMP:
                            case Const.eUnitType.FOX_2001FR:
                                // These four types share a factor of 10, so a typed 25.5 is sent
                                // as 255.
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                            case Const.eUnitType.KD5870B:
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;

                            case Const.eUnitType.RS_CO2_N01_2:
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;

                            case Const.eUnitType.SM7870B:
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;

                            // 압력
                            case Const.eUnitType.JF_PRESSURE:
                                {
                                    // Pa 단위로 변환 하였으나, DB 입력시 float로 입력되어 있어 float화 하여 입력
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 1000d).ToString()); break;
                                }

                            // 일사
                            case Const.eUnitType.PYR20:
                                {
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                }

                            // 감우
                            case Const.eUnitType.ZTS_300AL_RA_N01:
                                {
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                }

                            // 강설
                            case Const.eUnitType.ALS20:
                                {
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                }

                            // 온도습도
                            case Const.eUnitType.CONOTEC_TEMP_HUMI:
                            case Const.eUnitType.FOX_300AR1:
                            case Const.eUnitType.FOX_8300R1:
                                // For these temperature/humidity units the register picks the
                                // scale: temperature is sent as typed and humidity is multiplied
                                // by 10; any other register leaves orderRegValue unassigned.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.RS_TEMP_HUMI.TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                    case (int)Const.RS_TEMP_HUMI.HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.DSFOX_XR10:
                                // Only the temperature register is handled for this type, with a
                                // factor of 10; other registers assign nothing.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.DSFOX_XR10.DSFOX_XR10_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.FS_600R:
                                // Temperature and humidity registers use a factor of 10, while the
                                // collection minute and second registers are sent as typed.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.FS_600R.TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case (int)Const.FS_600R.HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case (int)Const.FS_600R.COLLECT_MINUTE:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                    case (int)Const.FS_600R.COLLECT_SECOND:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                }
                                break;

                            // 토양수분지온도전기량
                            case Const.eUnitType.GTX32C:
                                // Soil temperature is sent as typed; soil moisture and electrical
                                // conductivity are multiplied by 10, so 3.2 becomes 32.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.GTX32C_SOIL.GTX32C_SOIL_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                    case (int)Const.GTX32C_SOIL.GTX32C_SOIL_HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case (int)Const.GTX32C_SOIL.GTX32C_SOIL_ELECTRICITY:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.P5507:
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;

                            case Const.eUnitType.IS_TM_485_NH_200:
                                // Both registers of this device use a factor of 100, so a typed
                                // 12.5 becomes 1250.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.IS_TM_485_NH_200.Brackish_Temp:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                                    case (int)Const.IS_TM_485_NH_200.Brackish_Humidity:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.ENV_TEMP_HUMI:
                                // Temperature and humidity both use a factor of 10; any other
                                // register reaches the default and assigns nothing.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.ENV_TEMP_HUMI.ENV_TEMP_HUMI_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                                    case (int)Const.ENV_TEMP_HUMI.ENV_TEMP_HUMI_HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                                    default:
                                        break;
                                }
                                break;

                            case Const.eUnitType.EC10_SOIL_C:
                                // The factor differs per register: temperature and humidity use
                                // 100, conductivity uses 1000 (1.5 becomes 1500), and pH and
                                // battery are parsed straight from the text.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    //온도
                                    case (int)Const.EC10_SOIL_C.ADDR_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                                    //습도
                                    case (int)Const.EC10_SOIL_C.ADDR_HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                                    // 전기전도도
                                    case (int)Const.EC10_SOIL_C.ADDR_EC:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 1000d).ToString()); break;

                                    //pH
                                    case (int)Const.EC10_SOIL_C.ADDR_PH:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;

                                    //배터리
                                    case (int)Const.EC10_SOIL_C.ADDR_BAT:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);  break;
                                }
                                break;

                            case Const.eUnitType.ECTHNKPH_N01_TR_2:
                                // Registers are matched by the raw numbers 0 to 3: registers 0, 1
                                // and 3 use a factor of 10, and register 2 is parsed from the text
                                // without scaling.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case 1:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case 2:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;
                                    case 3:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.pE_200A:
                                // Temperature and humidity registers use a factor of 100; any
                                // other register assigns nothing.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.pE_200A.ADDR_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;
                                    case (int)Const.pE_200A.ADDR_HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                                    default:
                                        break;
                                }
                                break;

                            case Const.eUnitType.PE_300:
                                // Temperature is sent as typed, EC is multiplied by 100 and pH by
                                // 10, so a pH of 6.5 becomes 65.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.PE_300.Tempertrue:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;

                                    case (int)Const.PE_300.EC:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                                    case (int)Const.PE_300.PH:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.AUTONICS_THD:
                                // Registers 0 and 1 both use a factor of 100; other registers
                                // assign nothing.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 0:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;

                                    case 1:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;
                                }
                                break;

                            //침수, 온도
                            case Const.eUnitType.ZL_7850R:
                                // Both listed registers use a factor of 10; any other register
                                // reaches the default and assigns nothing.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.ZL_7850R.En_cell:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                                    case (int)Const.ZL_7850R.Tempertrue:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    default:
                                        break;
                                }
                                break;

                            //토양수분온도전기량
                            case Const.eUnitType.FTM01:
                                // Humidity and temperature registers both use a factor of 10.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    //습도
                                    case (int)Const.FTM01.ADDR_HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                                    //온도
                                    case (int)Const.FTM01.ADDR_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.CNT_TMC100:
                                // Every register from 0 through 7 inclusive uses a factor of 10; a
                                // register outside that range leaves orderRegValue unassigned.
                                if (mNodeUnitCondition.actionRegAddr2Byte >= 0 && mNodeUnitCondition.actionRegAddr2Byte <= 7)
                                {
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString());
                                }
                                break;

                            case Const.eUnitType.CNT_TM100:
                                // Both water registers use a factor of 10.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.CNT_TM100.ADDR_WATER_TEMP:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                                    case (int)Const.CNT_TM100.ADDR_WATER_HUMI:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                }
                                break;

                            case Const.eUnitType.SM_BCT:
                                // The flame register compares against the NodeCode selected in
                                // cboUnitConditionHow, while the infrared and smoke registers take
                                // the typed number times 10.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.SM_BCT.ADDR_FLAME_SENSOR: // 화염감지
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)cboUnitConditionHow.SelectedItem).codeValue); break;
                                    case (int)Const.SM_BCT.ADDR_INFRARED_SENSOR: // 적외선
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case (int)Const.SM_BCT.ADDR_SMOKE_SENSOR: // 연기
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;

                                }
                                break;

                            case Const.eUnitType.ENVIRONMENTAL_MON:
                                // PM1 and PM2.5 registers are multiplied by 10, while PM10, CO2
                                // and temperature are parsed straight from the text.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case (int)Const.ENVIRONMENTAL.PM1: // PM1
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case (int)Const.ENVIRONMENTAL.PM25: // PM25
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    case (int)Const.ENVIRONMENTAL.PM10: // PM10
                                    case (int)Const.ENVIRONMENTAL.CO2: // CO2
                                    case (int)Const.ENVIRONMENTAL.TEMP: // 온도
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;

                                }
                                break;

                            case Const.eUnitType.CWT_SAQ:
                                // Registers fall into three groups. Most are parsed from the text
                                // unscaled, and solar and light use a factor of 10. The IR,
                                // pressure, relief-voltage and wind registers break out without
                                // assigning orderRegValue.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    //0 온도
                                    case (int)Const.CWT_SAQ.ADDR_TEMP:
                                    //1 습도
                                    case (int)Const.CWT_SAQ.ADDR_HUMI:
                                    //4 분진
                                    case (int)Const.CWT_SAQ.ADDR_DUST:
                                    //5 소음
                                    case (int)Const.CWT_SAQ.ADDR_NOISE:
                                    //8 O2
                                    case (int)Const.CWT_SAQ.ADDR_O2:
                                    //12 SO2
                                    case (int)Const.CWT_SAQ.ADDR_SO2:
                                    //18 VOC
                                    case (int)Const.CWT_SAQ.ADDR_VOC:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text); break;
                                    //9
                                    case (int)Const.CWT_SAQ.ADDR_IR:
                                    //10
                                    case (int)Const.CWT_SAQ.ADDR_PRESSURE:
                                    //11
                                    case (int)Const.CWT_SAQ.ADDR_RELIEF_VOLTAGE:
                                        break;
                                    //2 Light
                                    case (int)Const.CWT_SAQ.ADDR_SOLAR:
                                    //3 Light
                                    case (int)Const.CWT_SAQ.ADDR_LIGHT:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 10d).ToString()); break;
                                    //6 Wind Speed
                                    case (int)Const.CWT_SAQ.ADDR_WEATHER_WS:
                                    //7 Wind Direction
                                    case (int)Const.CWT_SAQ.ADDR_WEATHER_WN:
                                        break;
                                }
                                break;

                            case Const.eUnitType.RM_5C2:
                                // These three registers take their value from the NodeCode
                                // selected in cboUnitConditionHow rather than from typed text;
                                // other registers assign nothing.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    //0x0001 조류퇴치기
                                    case (int)Const.RM_5C2.BIRD_MODE:
                                    //0x0100 냉동방지히터
                                    case (int)Const.RM_5C2.DIG_HEATER:
                                    //0x0200 여과기히터
                                    case (int)Const.RM_5C2.FILTER_HEATER:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)(cboUnitConditionHow.SelectedItem)).codeValue);
                                        break;
                                }
                                break;


                            // 아날로그전압출력(0~10V)
                            case Const.eUnitType.SM_420:
                                // Register 1 is sent as typed, while registers 2 and 3 are
                                // multiplied by 100, so a typed 2.5 becomes 250.
                                switch (mNodeUnitCondition.actionRegAddr2Byte)
                                {
                                    case 1:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(ExternalMethod.ToDouble(edtUnitConditionHow.Text).ToString()); break;
                                    case 2:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;
                                    case 3:
                                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt((ExternalMethod.ToDouble(edtUnitConditionHow.Text) * 100d).ToString()); break;
                                }
                                break;

                            //디지털입력
                            case Const.eUnitType.DI_W06:
                            case Const.eUnitType.DI_D04:
                                // Both digital input types test against the DI_W06 value-register
                                // constant. The value register uses the typed number, and every
                                // other register uses the code selected in the spinner.
                                if (mNodeUnitCondition.actionRegAddr2Byte == (int)Const.DI_W06.ADDR_VALUE)
                                {
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                                }
                                else
                                {
                                    clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)(cboUnitConditionHow.SelectedItem)).codeValue); //기존꺼 살림
                                }
                                break;

                            // This unit type assigns no comparison value here.
                            case Const.eUnitType.ICTS_TEMP:
                                break;

                            //릴레이제어
                            case Const.eUnitType.RELAY_CONTROL:
                            case Const.eUnitType.RM_30L:
                            case Const.eUnitType.MC_220:
                            default:
                                // Relay-style types, and every unit type not listed above, read
                                // the selected NodeCode from cboUnitConditionHow, so that spinner
                                // needs a selection; a null SelectedItem makes the codeValue
                                // access throw into the catch below.
                                clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)(cboUnitConditionHow.SelectedItem)).codeValue); //기존꺼 살림
                                break;
                        }

                        // Runs after the inner switch for every Unit485 condition, including unit
                        // types that assigned no value.
                        clsNodeAutoModeUnit.orderRegAddr2Byte = mNodeUnitCondition.actionRegAddr2Byte;

                        break;

                    // 전단자 제어
                    case Const.eScheduleConditionType.Tempertrue:

                    case Const.eScheduleConditionType.Humidity:

                        // 수배전반
                        if (mNodeUnitCondition.nodeUnit.nodePurpose.codeValue == Const.eEnvironmentSensor.SUPPLY.ToString())
                        {
                            // For a SUPPLY-purpose unit the typed number is combined with the
                            // unit's io_toggle_time; with 4 and 500, Tempertrue stores 2000 and
                            // Humidity stores the rounded 2.
                            int iHowTime = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                            switch (mNodeUnitCondition.eConditionType)
                            {
                                // 토글 온오프에 설정된 시간으로 1초에 2회 토글
                                case Const.eScheduleConditionType.Tempertrue:
                                    // Plain integer product of the typed number and the toggle
                                    // time.
                                    clsNodeAutoModeUnit.orderValue = iHowTime * mNodeUnitCondition.nodeUnit.io_toggle_time;
                                    break;
                                // 토글 온오프에 설정된 시간으로 환산하여 1회 토글
                                case Const.eScheduleConditionType.Humidity:
                                    // Dividing by 1000f makes the division floating point, so 3
                                    // with a toggle time of 500 gives 1.5 before FuncMath.Round is
                                    // applied.
                                    clsNodeAutoModeUnit.orderValue = FuncMath.Round((iHowTime * mNodeUnitCondition.nodeUnit.io_toggle_time / 1000f));
                                    break;
                            }
                        }
                        else
                        {
                            // For any other purpose the typed number goes straight into
                            // orderValue, and the register fields are left untouched.
                            clsNodeAutoModeUnit.orderValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                        }

                        break;
					// Virtual485 copies the register address, orderValue and length from the
					// condition as Unit485 does, but sends the typed threshold without any
					// per-type scaling.
					case Const.eScheduleConditionType.Virtual485:
                        clsNodeAutoModeUnit.orderRegAddr2Byte = mNodeUnitCondition.actionRegAddr2Byte;
                        clsNodeAutoModeUnit.orderValue = mNodeUnitCondition.actionValue;
                        clsNodeAutoModeUnit.newOrderRegLength = mNodeUnitCondition.RegLength;
                        clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(edtUnitConditionHow.Text);
                        break;
                    // 센서 제어
                    case Const.eScheduleConditionType.Sensor:

                    // 릴레이 감시
                    case Const.eScheduleConditionType.Relay:

                    // 수위감시기 제어
                    case Const.eScheduleConditionType.WaterLevel:
                        // Sensor, relay and water-level conditions all store the selected code in
                        // orderValue rather than in a register value.
                        clsNodeAutoModeUnit.orderValue = ExternalMethod.ToInt(((NodeCode)(cboUnitConditionHow.SelectedItem)).codeValue); break;

                    // 기타 IO단자 제어
                    default:
                        // Condition types whose numeric enum value is from 70 through 85 inclusive
                        // fill the register-style fields: orderValue comes from the condition and
                        // the selected code becomes orderRegValue. All other types put the
                        // selected code in orderValue.
                        if ((int)clsNodeAutoModeUnit.eConditionType >= 70 && (int)clsNodeAutoModeUnit.eConditionType <= 85)
                        {
                            clsNodeAutoModeUnit.orderValue = mNodeUnitCondition.actionValue;
                            // 10BYTE 프로토콜 도입전에 조건 값이 등록된 것이 있을 수 있으니, 
                            // 10BYTE 프로토콜에서만 사용하도록 하고, 
                            // 정상 작동을 위해 기존 프로토콜이 활성화 되어 있을 경우 나머지 10BYTE프로토콜로 10BYTE 프로토콜 구분후 사용 하도록 한다
                            clsNodeAutoModeUnit.newOrderRegLength = mNodeUnitCondition.RegLength;
                            clsNodeAutoModeUnit.orderRegValue = ExternalMethod.ToInt(((NodeCode)(cboUnitConditionHow.SelectedItem)).codeValue);
                        }
                        else
                        {
                            clsNodeAutoModeUnit.orderValue = ExternalMethod.ToInt(((NodeCode)(cboUnitConditionHow.SelectedItem)).codeValue);
                        }
                        break;
                }

                //복수 출력
                if (mNodeUnitCondition.eConditionType == Const.eScheduleConditionType.None)
                {
                    // With no condition device the comparison is set to Equal with a keep time of
                    // 0, and the inequality spinner and keep-second text are not read at all.
                    clsNodeAutoModeUnit.inequaltySign = Const.eComparisonCondtion.Equal;
                    clsNodeAutoModeUnit.orderKeepSecond = 0;
                }
                else
                {
                    // 부등호
                    int iInequalitySignIndex = ExternalMethod.ToInt(((NodeCode)(cboInequalitySign.SelectedItem)).codeValue);
                    // The selected code's number is turned into the comparison enum by value;
                    // Enum.ToObject does not check that the number names a defined member.
                    clsNodeAutoModeUnit.inequaltySign = (Const.eComparisonCondtion)Enum.ToObject(typeof(Const.eComparisonCondtion), iInequalitySignIndex);
                    // The typed seconds value is stored as orderKeepSecond only when a condition
                    // device is in use.
                    clsNodeAutoModeUnit.orderKeepSecond = ExternalMethod.ToInt(edtKeepSecond.Text);

                }
            }
            catch (Exception ex)
            {
                // Errors are logged and thrown on, so the caller never receives an object filled
                // only up to the failing step.
                FuncLog.LogWrite(ex);
                // A bare throw keeps the original stack trace; setEventSetting catches the same
                // exception again.
                throw;
            }

            // Reached only when every step above succeeded.
            return clsNodeAutoModeUnit;
        }

        // 이벤트 정보 세팅하기
        // 유닛 1개당 설정값 하나씩 리스트에 담은 결과를 반환한다.
        private List<NodeModeSetting> setEventSetting()
        {
            // Any exception here, including one rethrown by getEventSettingAction, is logged and
            // becomes a null return, so callers must check for null before using the list.
            try
            {
                // In copy mode, mEventGroupID is reset and every unit's eventKey is cleared before
                // the loop, including units later skipped, so each saved unit gets a new key and
                // the entries get a new group.
                List<NodeModeSetting> lstNodeAutoModeUnit = new List<NodeModeSetting>();
                // 복사는 원본의 이벤트키와 그룹을 쓰지 않고 새 이벤트로 등록한다
                if (mMode == Const.eMode.COPY.ToString()) { mEventGroupID = 0; mAutoModeAdd2ActionAdapter.mListUnitData.ForEach(n => n.eventKey = ""); }

                // 서버 시간을 UTC Time으로 변환(초단위)
                long lServerTime = FuncDateTime.DateTimeToUnixTimeStampSecond(DateTime.Now);

                // 유닛을 순회하면서...
                foreach (NodeAutoModeUnit itemNode in mAutoModeAdd2ActionAdapter.mListUnitData)
                {
                    // 유닛의 이벤트 액션 정보가 설정되어 있다면...
                    if (itemNode.actionKey != "")
                    {
                        // 액션 없음은 정보에 담지 않는다.
                        if (itemNode.actionKey != Const.eCodeTypeSubKey.NONE.ToString())
                        {
                            // The condition fields are rebuilt from the form for each action unit,
                            // and that unit's own action fields are then written onto the fresh
                            // object.
                            NodeModeSetting clsNodeAutoModeUnitTemp = getEventSettingAction();

                            // 이벤트 사용 유무
                            if(mNodeAutoModeUnit != null)
                            {
                                // When an existing event is being edited, its isUse flag is
                                // carried over; otherwise the field keeps what the new object
                                // holds.
                                clsNodeAutoModeUnitTemp.isUse = mNodeAutoModeUnit.isUse;
                            }

                            // 새로운 등록일때에도 이벤트키가 따로 할당되어 있지 않으면...
                            if (itemNode.eventKey == "")
                            {
                                // A unit without a key gets the current Unix time in seconds as
                                // text, and the counter then moves on by one, so keys handed out
                                // in one call are consecutive: T, T+1, T+2.
                                itemNode.eventKey = lServerTime.ToString();
                                ++lServerTime;
                            }

                            // The key stays on the adapter's unit as well, so calling this method
                            // again reuses it instead of issuing a new one.
                            clsNodeAutoModeUnitTemp.eventKey = itemNode.eventKey;

                            if(mEventGroupID <= 0)
                            {
                                // The group id is taken from the first saved unit's key only when
                                // no group exists yet, so all entries in this list share one id;
                                // in copy mode that is the first new key.
                                mEventGroupID = ExternalMethod.ToInt(clsNodeAutoModeUnitTemp.eventKey);
                            }

                            // Every entry is tagged with the ACTION section name as text.
                            clsNodeAutoModeUnitTemp.eventGroupSection = Const.eEventGroupIDSection.ACTION.ToString();
                            clsNodeAutoModeUnitTemp.eventGroupID = mEventGroupID;

                            // The action type and number are copied first; the IR and Relay
                            // branches below overwrite actionNum.
                            clsNodeAutoModeUnitTemp.eActionType = itemNode.eActionType;
                            clsNodeAutoModeUnitTemp.actionNum = itemNode.actionNum;

                            clsNodeAutoModeUnitTemp.nodeUnitAction.eUnitType = itemNode.eUnitType;

                            // Each action type fills a different set of action fields, and the
                            // condition fields set earlier stay unchanged.
                            switch (itemNode.eActionType)
                            {
                                case Const.eScheduleActionType.Unit485:

                                    // Unit485 actions put the six-byte protocol constant in
                                    // actionValue and copy the length, both register addresses and
                                    // both register values from the unit.
                                    clsNodeAutoModeUnitTemp.actionValue = (int)Const.UNIT_485_PROTOCOL_SIZE.BYTE6;
                                    clsNodeAutoModeUnitTemp.newActionRegLength = itemNode.RegLength;
                                    clsNodeAutoModeUnitTemp.actionRegAddr1 = itemNode.actionRegAddr1;
                                    clsNodeAutoModeUnitTemp.actionRegAddr2 = itemNode.actionRegAddr2;
                                    clsNodeAutoModeUnitTemp.actionRegValue1 = itemNode.actionRegValue1;
                                    clsNodeAutoModeUnitTemp.actionRegValue2 = itemNode.actionRegValue2;
                                    break;

                                case Const.eScheduleActionType.Virtual485:
                                    // Virtual485 uses the same protocol constant but carries the
                                    // unit's actionValue2 instead of register addresses and
                                    // values.
                                    clsNodeAutoModeUnitTemp.actionValue = (int)Const.UNIT_485_PROTOCOL_SIZE.BYTE6;
                                    
                                    // 10BYTE 프로토콜 = 10, 6BYTE프로토콜 = 6
                                    clsNodeAutoModeUnitTemp.newActionRegLength = itemNode.RegLength;
                                    clsNodeAutoModeUnitTemp.actionValue2 = itemNode.actionValue2;
                                    break;

                                case Const.eScheduleActionType.IR:
                                    //적외선은 무조건 6바이트로 만들기 때문에 기존 decice의 구조를 BYTE로 나누어서 저장해보낸다.
                                    clsNodeAutoModeUnitTemp.actionValue = 0; //무조건 6으로 만들것이기 때문에 나눈 구조의 시작번지 0으로
                                    // IR actions store the unit's actionRegAddr2Byte as actionNum,
                                    // replacing the number copied above, and set actionValue2 to 0
                                    // as well.
                                    clsNodeAutoModeUnitTemp.actionNum = itemNode.actionRegAddr2Byte;
                                    clsNodeAutoModeUnitTemp.actionValue2 = 0;
                                    break;

                                case Const.eScheduleActionType.Relay:
                                    // 릴레이는 AutoAdd와 같이 유닛 번호와 고른 상태값을 보낸다.
                                    clsNodeAutoModeUnitTemp.actionNum = itemNode.unitNum;
                                    // actionValue is parsed from the unit's nodePurposeNew code,
                                    // and actionValue2 is cleared.
                                    clsNodeAutoModeUnitTemp.actionValue = ExternalMethod.ToInt(itemNode.nodePurposeNew.codeValue);
                                    clsNodeAutoModeUnitTemp.actionValue2 = 0;
                                    break;

                                default:

                                    // Other action types only clear actionValue2 and keep the
                                    // action number copied above.
                                    clsNodeAutoModeUnitTemp.actionValue2 = 0;

                                    break;
                            }

                            // Only units with a real action reach this point, so the list order
                            // follows the adapter's unit order minus skipped units.
                            lstNodeAutoModeUnit.Add(clsNodeAutoModeUnitTemp);

                        }
                    }
                }

                // 추가저장 리스트에 아무것도 없을 경우, 이벤트 키만 넣어 액션 없음으로 등록되게 한다.
                if(lstNodeAutoModeUnit.Count <= 0)
                {
                    // The placeholder still carries every condition field read from the form; only
                    // the unit-specific action fields stay unset.
                    NodeModeSetting clsNodeAutoModeUnitTemp = getEventSettingAction();

                    // 이벤트 사용 유무
                    if (mNodeAutoModeUnit != null)
                    {
                        // Same carry-over of isUse as in the loop.
                        clsNodeAutoModeUnitTemp.isUse = mNodeAutoModeUnit.isUse;
                    }

                    // No unit was added, so lServerTime was never incremented and the placeholder
                    // key is the second captured at the start of the call.
                    clsNodeAutoModeUnitTemp.eventKey = lServerTime.ToString();

                    if (mEventGroupID <= 0)
                    {
                        // As in the loop, an existing group id is kept, and only a missing one is
                        // taken from the new key.
                        mEventGroupID = ExternalMethod.ToInt(clsNodeAutoModeUnitTemp.eventKey);
                    }

                    clsNodeAutoModeUnitTemp.eventGroupSection = Const.eEventGroupIDSection.ACTION.ToString();
                    clsNodeAutoModeUnitTemp.eventGroupID = mEventGroupID;

                    // Marks the entry as having no action, so the other action fields are never
                    // read from any unit.
                    clsNodeAutoModeUnitTemp.eActionType = Const.eScheduleActionType.None;
                    
                    lstNodeAutoModeUnit.Add(clsNodeAutoModeUnitTemp);
                }
                

                // On a normal return the list always holds at least one entry.
                return lstNodeAutoModeUnit;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }

            // Reached only after an exception was caught and logged above.
            return null;

        }

        #endregion 비네치칙스 이벤트 액션 정보 반환



    }
};
