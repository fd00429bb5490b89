/*
 * Holds the state of one gateway as the app shows it: its identity, connection flag, four
 * temperature readings, door, lock and fire states, firmware, signal strength and command and
 * update status. The long constructor takes every column as a string. It keeps the raw text and
 * fills parsed companions beside it (tempF1 to tempF4, firm_verF, firm_ver_type, rssi and the
 * enums), then picks a signal icon resource. ConnectionState and ConnectionStateBool are two views
 * of one value, and their setters keep them in step. The other constructors fill only a
 * placeholder card state, an address, a MAC or a name.
 */
using Android.Widget;
using System;
using System.ComponentModel;
using static PelteLin.Const;
using static PelteLin.Common.FuncMath;
using static PelteLin.Common.FuncLog;
using static PelteLin.Common.FuncDateTime;

namespace PelteLin.Models
{
    /// <summary>
    /// Derives from Java.Lang.Object so instances can be handed to Android APIs that expect Java
    /// objects, such as adapters and list items.
    /// </summary>
    public class NodeGateway : Java.Lang.Object
    {
        public int addr;
        public int position;
        public bool selected;
        public eCardViewState eCardViewState;

        /// <summary>
        /// DefaultValue only records metadata and does not assign the field; each field still
        /// starts with its own initializer, here string.Empty.
        /// </summary>
        [DefaultValue("W")]
        public string mac_address = string.Empty;

        [DefaultValue("")]
        public string boardName = string.Empty;

        [DefaultValue("N")]
        private string connectionState = "N";

        /// <summary>
        /// Setting the string also sets the bool view: exactly "Y" gives true, and any other value,
        /// including "y" or an empty string, gives false.
        /// </summary>
        public string ConnectionState
        {
            get
            {
                return connectionState;
            }
            set
            {
                connectionState = value;
                if (value == "Y")
                    bconnectionState = true;
                else
                    bconnectionState = false;

                connectionState = value;
            }
        }

        private bool bconnectionState;
        /// <summary>
        /// Setting the bool writes "Y" or "N" back, so the two properties agree whichever one was
        /// assigned last.
        /// </summary>
        public bool ConnectionStateBool
        {
            get
            {
                return bconnectionState;
            }
            set
            {
                bconnectionState = value;
                if (value)
                    connectionState = "Y";
                else
                    connectionState = "N";
            }
        }

        
        [DefaultValue("W")]
        public string controllerName = string.Empty;

        [DefaultValue("W")]
        public string comment = string.Empty;

        /// <summary>
        /// Each tempN keeps the raw text and tempFN its parsed value. Only the full constructor
        /// fills both halves of a pair, so a later change to one is not copied to the other.
        /// </summary>
        public string temp1 = string.Empty;
        public Double tempF1;
        public string temp2 = string.Empty;
        public Double tempF2;
        public string temp3 = string.Empty;
        public Double tempF3;
        public string temp4 = string.Empty;
        public Double tempF4;

        [DefaultValue("2")]
        public string doorState = string.Empty;

        /// <summary>
        /// True only when doorState is exactly "1"; every other code reads as false.
        /// </summary>
        public bool isDoorState
        {
            get
            {
                //0:--, 1: Open, 2: Close, 3: 강제오픈(강제로 개방함)

                if (doorState == "1")
                    return true;
                else
                    return false;
            }
        }

        [DefaultValue("0")]
        public string lockState = string.Empty;

        [DefaultValue("0")]
        public string fireState = string.Empty;

        [DefaultValue("0")]
        public string acState = string.Empty;

        [DefaultValue("0")]
        public string newState = string.Empty;

        public string relay_def_state = string.Empty;

        public string relay_state = string.Empty;

        public string firm_ver = string.Empty;

        /// <summary>
        /// Parsed from the whole firmware string, so "3.12" becomes 3.12.
        /// </summary>
        public double firm_verF;

        /// <summary>
        /// Holds only the part before the first dot, so "3.12" gives 3.
        /// </summary>
        public int firm_ver_type;

        [DefaultValue(Const.eFirmwareType.NONE)]
        public eFirmwareType eFirmwareVersionType = Const.eFirmwareType.NONE;

        

        public string cmd_possible = string.Empty;
        public string cmd_possible_responce_msg = string.Empty;
        public string update_flag = string.Empty;
        public eFirmUpdateFlag eUpdate_flag;//펌웨어 업데이트 해도 되는지 알려준다.
        public string update_percent = string.Empty;
        public string cmd_last_send_time = string.Empty;
        public string ir_board_power_on_chk_value = string.Empty;

        /// <summary>
        /// Stays 0 for Ethernet gateways, because the constructor parses pRssi only on the
        /// non-Ethernet path.
        /// </summary>
        public int rssi;
        public int rssi_imageId;
        public string setNetworkType = "E";
        public string networkType = "W";

        public int manageMode;
        public eManageMode eMangeMode;

        public string tempHumiType = string.Empty;
        public string deviceModel = string.Empty;
        public DateTime dateExpiration = DateTime.Now;
        public bool isValidationOfExpiration = true;

        public string remoteIP = "";
        public int listeningPort;

        public NodeGateway()
        {

        }

        
        /// <summary>
        /// Builds a placeholder card with no gateway data; position defaults to 9999 when none is
        /// given.
        /// </summary>
        public NodeGateway(eCardViewState pCardViewState, int pPosition = 9999)
        {
            eCardViewState = pCardViewState;
            position = pPosition;
        }

        public NodeGateway(int pPosition, string pAddr, string pMacAddress, string pBoardName,
            string pConnectionState, string pControllerName, string pComment, string pTemp1, string pTemp2, 
            string pTemp3, string pTemp4, string pDoorState, string pFireState, string pLockState,
            string pNewState,
            string pSetNetType, string pNetType,
            string pRelay_def_state, string pRelay_state,
             string pFirm_ver, string pRssi, 
            string pCmd_possible, string pCmd_possible_responce_msg, 
            string pUpdate_flag, string pUpdate_percent, string pCmd_last_send_time,
            string pIr_board_power_on_chk_value,
            string pTempHumiType,
            string pDeviceModel,
            string pDateExpiration,
            string pIsValidationOfExpiration,
            int pManageMode,
            string pRemoteIP,
            int pListeningPort

            )
        {
            // Every assignment runs inside one try block. The first exception is logged, and every
            // field after it keeps its initializer value.
            try
            {
                position = pPosition;
                addr = Vali(pAddr);
                mac_address = pMacAddress;
                boardName = pBoardName;
                // Assigns through the property so that bconnectionState is set as well.
                ConnectionState = pConnectionState;
                controllerName = pControllerName;
                comment = pComment;

                temp1 = pTemp1;
                tempF1 = ValDouble(temp1);
                temp2 = pTemp2;
                tempF2 = ValDouble(temp2);
                temp3 = pTemp3;
                tempF3 = ValDouble(temp3);
                temp4 = pTemp4;
                tempF4 = ValDouble(temp4);
                doorState = pDoorState;
                fireState = pFireState;
                lockState = pLockState;
                newState = pNewState;
                networkType = pNetType;
                setNetworkType = pSetNetType;
                relay_def_state = pRelay_def_state;
                relay_state = pRelay_state;
                firm_ver = pFirm_ver;
                firm_verF = ValDouble(pFirm_ver);

                // Empty firmware text skips this step. Otherwise the major part becomes the type:
                // "3.12" gives firm_ver_type 3 and the enum value 3.
                if (pFirm_ver != "")
                {
                    firm_ver_type = Vali(pFirm_ver.Split('.')[0]);
                    eFirmwareVersionType = (eFirmwareType)Enum.ToObject(typeof(eFirmwareType), Vali(firm_ver_type));
                }

                // Ethernet ("E") always gets the LAN icon and never reads pRssi.
                if (networkType == eNetworkType.E.ToString())
                    rssi_imageId = Resource.Drawable.lan;
                else
                {
                    rssi = Vali(pRssi);
                    // A value of 0 is treated as no reading and gets the delete icon.
                    if (rssi == 0)
                        rssi_imageId = Android.Resource.Drawable.IcDelete;
                    else
                    {
                        // The thresholds are in dBm and are checked from strongest down. For
                        // example, -45 gives four bars, and -65 gives two bars because it is below
                        // -60 but at least -67. Anything under -70 falls to the same bad-signal
                        // icon.
                        if (rssi >= -50)
                            rssi_imageId = Resource.Drawable.wifi4bar;
                        else if (rssi >= -60)
                            rssi_imageId = Resource.Drawable.wifi3bar;
                        else if (rssi >= -67)
                            rssi_imageId = Resource.Drawable.wifi2bar;
                        else if (rssi >= -70)
                            rssi_imageId = Resource.Drawable.wifi1bar;
                        else if (rssi >= -80)
                            rssi_imageId = Resource.Drawable.jssi_status_bad;
                        else if (rssi >= -90)
                            rssi_imageId = Resource.Drawable.jssi_status_bad;
                        else
                            rssi_imageId = Resource.Drawable.jssi_status_bad;
                    }
                }

                cmd_possible = pCmd_possible;
                cmd_possible_responce_msg = pCmd_possible_responce_msg;
                update_flag = pUpdate_flag;
                // The numeric flag text is converted and then cast to the enum.
                eUpdate_flag = (eFirmUpdateFlag)Enum.ToObject(typeof(eFirmUpdateFlag), Vali(pUpdate_flag));
                update_percent = pUpdate_percent;
                cmd_last_send_time = pCmd_last_send_time;
                ir_board_power_on_chk_value = pIr_board_power_on_chk_value;
                tempHumiType = pTempHumiType;
                deviceModel = pDeviceModel;
                // The expiration text goes through the string extension getDateTime.
                dateExpiration = pDateExpiration.getDateTime();
                isValidationOfExpiration = ValBool(pIsValidationOfExpiration);
                manageMode = pManageMode;
                // The stored int is mapped onto eManageMode so both forms are available.
                eMangeMode = (eManageMode)Enum.ToObject(typeof(eManageMode), manageMode);

                remoteIP = pRemoteIP;
                listeningPort = pListeningPort;
            }
            catch (Exception ex)
            {
                LogWrite(ex);
            }
        }


        /// <summary>
        /// Sets only the address and MAC; every other field keeps its initializer.
        /// </summary>
        public NodeGateway(string pAddr, string pMacAddress)
        {
            addr = Vali(pAddr);
            mac_address = pMacAddress;
        }

        public NodeGateway(string pMacAddress)
        {
            mac_address = pMacAddress;
        }

        /// <summary>
        /// Sets controllerName only, which makes ToString show the given name.
        /// </summary>
        public NodeGateway(string pBoardName, bool pAllSelected)
        {
            controllerName = pBoardName;
        }

        /// <summary>
        /// Falls back to the MAC only when controllerName is null. Because it starts as
        /// string.Empty, an unnamed gateway shows an empty label.
        /// </summary>
        public override string ToString()
        {
            if (controllerName != null)
                return controllerName;
            else
                return mac_address;
        }

        

    }
}
