/*
 * Loads a saved auto-mode event into the edit screen. getEventSetting looks up the record keyed by
 * mMacAddress and mEventKey through DMLAutoMode.GetInformation and keeps it in mNodeAutoModeUnit.
 * It then copies the record's name, timing type, start and end times, weekday toggles, alarm
 * targets, switches and alarm group into the widgets. It returns true only when a record was found
 * and applied. Empty keys, no record or a thrown exception give false, and exceptions are logged.
 * The left menu button vibrates, returns Result.Ok and closes the activity, and both list click
 * handlers do nothing.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Runtime;
using Android.Widget;
using Android.Content;
using AndroidX.AppCompat.App;
using Android.Util;
using AndroidX.Core.Content;
using Android;
using Android.Content.PM;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using AndroidX.Lifecycle;
using Newtonsoft.Json.Linq;
using PelteLin.Common;
using PelteLin.Models;
using PelteLin.REST;
using PelteLin.Simple;
using static Xamarin.Essentials.Permissions;
using Xamarin.Essentials;
using AndroidX.Core.Util;

namespace PelteLin.SubActivity.Mode
{
    public partial class AutoAdd : Activity, PelteLin.Simple.IOnLongClickListener , PelteLin.Simple.IOnClickListener
    {
        List<NodeUnit> mListNodeGroupUnit = new List<NodeUnit>();
        List<NodeAutoModeUnit> mListNodeUnitCondition = new List<NodeAutoModeUnit>();
        List<NodeAutoModeUnit> mListNodeUnitAction = new List<NodeAutoModeUnit>();

        /// <summary>
        /// An empty string means the key is unset, and getEventSetting returns false before any
        /// lookup when either the MAC address or the event key is still empty.
        /// </summary>
        string mMacAddress = string.Empty;
        string mEventKey = string.Empty;
        string mMode = string.Empty;
        string mModeClassify = string.Empty;
        string mModeClassifyName = string.Empty;

        List<NodeModeSetting> mListScheduleData = new List<NodeModeSetting>();                              //스케줄 리스트 데이터
        List<NodeGatewayRelay> mListRelay = new List<NodeGatewayRelay>();                                   //릴레이 리스트 데이터
        List<NodeUnit485> mListUnit485 = new List<NodeUnit485>();                                           //485 유닛 리스트 데이터
        List<NodeIRInfo> mListIRInfo = new List<NodeIRInfo>();                                              //적외선 리스트 데이터

        //지정된 이벤트의 세팅값 가져오기
        bool getEventSetting()
        {
            // Any exception while filling the widgets is logged and the method falls through to
            // return false, so widgets set before the failure keep their new values.
            try
            {
                if (mMacAddress == string.Empty || mEventKey == string.Empty)
                {
                    return false;
                }

                //지정된 이벤트의 세팅값 가져오기
                mNodeAutoModeUnit = DMLAutoMode.GetInformation(mMacAddress, mEventKey);

                if (mNodeAutoModeUnit != null)
                {
                    edtActionName.Text = mNodeAutoModeUnit.actionName;      //이벤트 명칭 출력
                    swAlarmUse.Checked = mNodeAutoModeUnit.isAlarm;         //알람 사용 여부 출력

                    // The weekday value is read as text by position, index 0 for Sunday through
                    // index 6 for Saturday, where "1" marks an active day.
                    string strDayOfWeek = mNodeAutoModeUnit.dayOfWeekBin.ToString();
                    string strStartTime = mNodeAutoModeUnit.startTime.ToString();         //0900
                    string strEndTime = mNodeAutoModeUnit.endTime.ToString();//0900

                    // This check comes before the start/end comparison, so an event with the 10000
                    // value shows as a specific time even when its start equals its end; the cycle
                    // field is then hidden and reset to "0".
                    if (mNodeAutoModeUnit.cycleMinute == 10000)             //주기적 실행이 아닌 정해진 시간이면
                    {
                        radSpecificTime.Checked = true;
                        layCycleMinute.Visibility = ViewStates.Gone;
                        edtCycleMinute.Text = "0";
                    }
                    else if (strStartTime == strEndTime)                     //항상인지 검사
                    {
                        // Equal start and end times, for example both 0900, are shown as always
                        // active.
                        radAlways.Checked = true;
                    }
                    else
                    {
                        // Otherwise the two differing times bound the active interval.
                        radTimeInterval.Checked = true;
                    }


                    // Times are HHmm text, so "0930" gives hour "09" and minute "30" through
                    // Substring(0, 2) and Substring(2, 2).
                    tpStartTime.Hour = FuncMath.Vali(strStartTime.Substring(0, 2));
                    tpStartTime.Minute = FuncMath.Vali(strStartTime.Substring(2, 2));

                    tpEndTime.Hour = FuncMath.Vali(strEndTime.Substring(0, 2));
                    tpEndTime.Minute = FuncMath.Vali(strEndTime.Substring(2, 2));


                    // With fewer than seven characters, the seven day toggles keep their current
                    // state.
                    if (strDayOfWeek.Length >= 7)
                    {
                        toggleSun.Checked = strDayOfWeek.Substring(0, 1) == "1" ? true : false;
                        toggleMon.Checked = strDayOfWeek.Substring(1, 1) == "1" ? true : false;
                        toggleTue.Checked = strDayOfWeek.Substring(2, 1) == "1" ? true : false;
                        toggleWed.Checked = strDayOfWeek.Substring(3, 1) == "1" ? true : false;
                        toggleThu.Checked = strDayOfWeek.Substring(4, 1) == "1" ? true : false;
                        toggleFri.Checked = strDayOfWeek.Substring(5, 1) == "1" ? true : false;
                        toggleSat.Checked = strDayOfWeek.Substring(6, 1) == "1" ? true : false;
                    }

                    if (mNodeAutoModeUnit.alarmTarget == "")  //알림대상이 비어 있으면
                                                            //Y(전담가족) M(관리자) N(이용자) 모두 알림 보내기를 체크해준다.
                    {
                        toggleDelegage.Checked = true;
                        toggleManager.Checked = true;
                        toggleUser.Checked = true;
                    }
                    else
                    {
                        // Each toggle looks for its letter anywhere in the string, so order does
                        // not matter; for example, "YN" checks the delegate and user toggles but
                        // leaves the manager toggle off.
                        toggleDelegage.Checked = mNodeAutoModeUnit.alarmTarget.IndexOf("Y") >= 0;
                        toggleManager.Checked = mNodeAutoModeUnit.alarmTarget.IndexOf("M") >= 0;
                        toggleUser.Checked = mNodeAutoModeUnit.alarmTarget.IndexOf("N") >= 0;
                    }


                    // The toggle is checked when any of the first seven days is off, so "1111100"
                    // checks it and "1111111" clears it.
                    if (strDayOfWeek.Substring(0, 7).IndexOf("0") >= 0)
                    {
                        toggleDayOfWeek.Checked = true;
                    }
                    else
                    {
                        toggleDayOfWeek.Checked = false;
                    }

                    // These switches are only set when the stored field is true, and a false field
                    // leaves the switch as it was.
                    if (mNodeAutoModeUnit.isAlarm)
                    {
                        swAlarmUse.Checked = true;
                    }
                    if (mNodeAutoModeUnit.isSiren)
                    {
                        swSirenUse.Checked = true;
                    }
                    // The manager and setup fields are compared with the text name of
                    // Const.eResult.Y, so only that exact string turns the switch on.
                    if (mNodeAutoModeUnit.manager == Const.eResult.Y.ToString())
                    {
                        swManagerUse.Checked = true;
                    }
                    if (mNodeAutoModeUnit.setup == Const.eResult.Y.ToString())
                    {
                        swSetupUse.Checked = true;
                    }

                    if (mNodeAutoModeUnit != null)              //알림 그룹 스핀창 설정
                    {
                        // The shared group list is scanned for the matching groupID. With
                        // duplicate IDs the last match is selected, and with no match the spinner
                        // keeps its current position.
                        for (int ii = 0; ii < BeanFactory.Current.listGroup.Count; ii++)                //스핀창 Position 재 설정
                        {
                            if (BeanFactory.Current.listGroup[ii].groupID == mNodeAutoModeUnit.groupID)
                            {
                                cboAlarmGroup.SetSelection(ii);
                            }
                        }
                    }

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
            return false;
        }


        //버튼 클릭
        private void BtnMenuLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // A short vibration gives press feedback, and then Result.Ok is set for the caller
                // before Finish closes the screen.
                FuncSystem.Vibrator(this, 30);
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
            }
        }
        /// <summary>
        /// This handler is required by the long-click listener interface and has an empty body.
        /// </summary>
        public void OnLongClick(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder)
        {
        }

        /// <summary>
        /// This handler is required by the click listener interface and has an empty body.
        /// </summary>
        public void OnClick(ViewHolder viewHolder)
        {
        }
    }
}
