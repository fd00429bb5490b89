/*
 * Model for one CCTV camera card: stream addresses, login details, camera-control command strings,
 * a card view state and view holders from two list adapters. The long constructor builds a data
 * card from string columns, parsing the address and sequence numbers and resolving the camera type
 * against the CCTV_TYPE code list. The shorter constructors create cards that carry no camera
 * data.
 */
using Java.Lang;

using PelteLin.Common;
using PelteLin.Models;
using static PelteLin.Const;
using static Android.Resource;

namespace PelteLin.Models
{
    public class NodeCCTV : Object
    {
        public int position;
        public bool selected;
        public Adapters.ListCCTVAdaper.DeviceViewHolder viewHolder;
        public Adapters.ListCCTVAdaper2.DeviceViewHolder viewHolder2;

        public Const.eCardViewState eCardViewState;
        public Android.Views.View view;

        public int addr { get; set; }

        public string groupID { get; set; }
        public int cctvSEQ { get; set; }
        public string cctvCRTime = string.Empty;
        public string cctvAddressSub = string.Empty; //Sub-Stream
        public string cctvAddressMain = string.Empty; //Main-Stream
        public string cctvName = string.Empty;
        public string cctvComments = string.Empty;
        public string cctvChannel = string.Empty;

        public string cctvURL = string.Empty;
        public string cctvURLRef = string.Empty;

        public string commandURL = string.Empty;
        public string cctvUserID = string.Empty;
        public string cctvUserPassword = string.Empty;

        public string commandAddress = string.Empty;
        public string commandLeft = string.Empty;
        public string commandRight = string.Empty;
        public string commandDown = string.Empty;
        public string commandUp = string.Empty;
        public string commandStop = string.Empty;
        public string commandLeftStop = string.Empty;
        public string commandRightStop = string.Empty;
        public string commandDownStop = string.Empty;
        public string commandUpStop = string.Empty;
        public string commandZoomIn = string.Empty;
        public string commandZoomOut = string.Empty;

        public string cctvType = string.Empty;
        public NodeCode cctvTypeNode = new NodeCode();

        public bool Loading = true;

        /// <summary>
        /// Leaves eCardViewState at its enum default and every string field empty.
        /// </summary>
        public NodeCCTV() { }
        /// <summary>
        /// Creates a card that carries only a view state, without camera data.
        /// </summary>
        public NodeCCTV(eCardViewState peCardViewState)
        {
            eCardViewState = peCardViewState;
        }
        
        public NodeCCTV(string pAddr, string pGroupID, string pCCTVSeq, string pCCTVCRTime, string pCCTVURL, string pCCTVURLRef, 
            string pCCTVAddress, string pCCTVAddress2, string pCCTVType, string pCCTVChannel, string pCCTVUserID, string pCCTVUserPassword,
            string pCCTVName, string pComments,
            
            string pCmdURL, string pCmdAddress, string pCmdLeft, string pCmdRight, string pCmdUP, string pCmdDown, string pCmdLeftStop, string pCmdRightStop, string pCmdUPStop, string pCmdDownStop, string pCmdZoomIn, string pCmdZoomOut)
        {
            eCardViewState = eCardViewState.DATA;
            // The address and sequence number are parsed from their string columns by
            // FuncMath.Vali and ExternalMethod.ToInt.
            addr = FuncMath.Vali(pAddr);
            groupID = pGroupID;
            cctvSEQ = ExternalMethod.ToInt(pCCTVSeq);
            // A positive sequence number marks the camera as selected; 0 or below leaves it
            // unselected.
            if (cctvSEQ > 0) selected = true;
            else selected = false;
            cctvCRTime = pCCTVCRTime;           
            cctvName = pCCTVName;
            cctvComments = pComments;
            cctvUserID = pCCTVUserID;
            cctvUserPassword = pCCTVUserPassword;
            cctvType = pCCTVType;
            cctvChannel = pCCTVChannel;
            // Looks up the type code whose Key equals cctvType; when none matches, an empty
            // NodeCode is kept so cctvTypeNode is not null after construction.
            cctvTypeNode = FuncDictionary.InfoCodeList(Const.eCodeType.CCTV_TYPE, false).Find(n => n.Key == cctvType);
            if (cctvTypeNode == null)
                cctvTypeNode = new NodeCode();

            cctvURL = pCCTVURL;
            cctvURLRef = pCCTVURLRef;
            // pCCTVAddress goes to the sub-stream and pCCTVAddress2 to the main stream.
            cctvAddressSub = pCCTVAddress;
            cctvAddressMain = pCCTVAddress2;

            commandURL = pCmdURL;

            commandAddress = pCmdAddress;
            commandLeft = pCmdLeft;
            commandRight = pCmdRight;
            commandUp = pCmdUP;
            commandDown = pCmdDown;
            // commandStop gets the left-stop command, the same value as commandLeftStop.
            commandStop = pCmdLeftStop;
            commandLeftStop = pCmdLeftStop;
            commandRightStop = pCmdRightStop;
            commandUpStop = pCmdUPStop;
            commandDownStop = pCmdDownStop;
            commandZoomIn = pCmdZoomIn;
            commandZoomOut = pCmdZoomOut;

            Loading = true;
        }

        public override string ToString()
        {
            // Falls back to the URL only when the name is null; an empty name yields an empty
            // label.
            if (cctvName != null)
                return cctvName;
            else
                return cctvURL;
        }
    }
}
