/*
 * Row model for one alarm history entry: timestamp, device MAC, store and user IDs, title,
 * content, id and a text colour, all kept as strings exactly as passed.
 */
using Java.Lang;

namespace PelteLin.Models
{
    public class NodeAlarmHistory : Object
    {
        public string txnDTTM { get; set; }
        public string mac { get; set; }
        public string storeID { get; set; }
        public string userID { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public string id { get; set; }       
        public string foreColor { get; set; }

        /// <summary>
        /// Assigns the arguments by position with no parsing or checks, so callers must pass them
        /// in this order.
        /// </summary>
        public NodeAlarmHistory(string pTxnDTTM, string pMac, string pStoreID, string pUserID, string pTitle, string pContent, string pID, string pForeColor)
        {
            txnDTTM = pTxnDTTM;
            mac = pMac;
            storeID = pStoreID;
            userID = pUserID;    
            title = pTitle;     
            content = pContent;          
            id = pID;           
            foreColor = pForeColor;
        }        
    }
}
