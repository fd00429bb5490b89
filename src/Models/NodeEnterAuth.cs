/*
 * Entry-authorization code record: name, code, MAC address, validity window, manager flag and an
 * action string, plus a card view state for its list. authContentString maps the action to a
 * Korean display label and resets any unrecognised action to OPEN.
 */
using Android.App;
using PelteLin.Common;
using System;
using static PelteLin.Const;
using static System.Net.Mime.MediaTypeNames;
using static Android.Resource;
using Android.Views;

namespace PelteLin.Models
{
    /// <summary>
    /// 출입인증코드
    /// </summary>
    public class NodeEnterAuth : Java.Lang.Object
    {
        public int position;
        public bool selected;
        public bool Manager;
        public Const.eCardViewState eCardViewState;
        public View view;

        public string createDTTM = string.Empty;
        public string macAddress = string.Empty;
        public string authName = string.Empty;
        public string authCode = string.Empty;
        public string authAction = string.Empty;

        /// <summary>
        /// Both dates default to the construction time until they are set.
        /// </summary>
        public DateTime startDTTM = DateTime.Now;
        public DateTime endDTTM = DateTime.Now;

        /// <summary>
        /// Creates a card with only a view state; the position defaults to 9999 when not given.
        /// </summary>
        public NodeEnterAuth(eCardViewState pCardViewState, int pPosition = 9999)
        {
            eCardViewState = pCardViewState;
            position = pPosition;
        }

        public NodeEnterAuth(int pPosition, string pCreateDTTM, string pMacAddress, string pAuthName, string pAuthCode, string pStartDTTM, string pEndDTT, string pManager, string pAuthAction)
        {
            position = pPosition;
            createDTTM = pCreateDTTM;
            macAddress = pMacAddress;
            authName = pAuthName;
            authCode = pAuthCode;
            authAction = pAuthAction;
            // Dates are parsed from their string form by getDateTime, and the manager flag by
            // FuncMath.ValBool.
            startDTTM = pStartDTTM.getDateTime();
            endDTTM = pEndDTT.getDateTime();
            Manager = FuncMath.ValBool(pManager);

        }

        public string authContentString
        {
            get
            {
                string result = "";

                // A null authAction also reaches the default branch, because a C# string switch on
                // null matches no case.
                switch (this.authAction)
                {
                    case "OPEN":
                        result = "잠시 열기";
                        break;
                    case "MODE_OPEN":
                        result = "열림 모드";
                        break;
                    case "MODE_NORMAL":
                        result = "정상 모드";
                        break;
                    case "MODE_CLOSE":
                        result = "잠김 모드";
                        break;
                    default:
                        // Reading this property changes authAction: unknown or null values are
                        // rewritten to OPEN, so later reads see OPEN.
                        this.authAction = "OPEN";
                        result = "잠시 열기";
                        break;
                }
                return result;
            }
        }
    }
}
