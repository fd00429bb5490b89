/*
 * Row model for one app history entry: timestamp, phone, user ID, four action fields, payload
 * data, result and version, all held as raw strings.
 */
using Java.Lang;

namespace PelteLin.Models
{
    public class NodeAppHistory : Object
    {
        public string txnDTTM { get; set; }

        public string phone { get; set; }

        public string user_id { get; set; }

        /// <summary>
        /// Four separate action slots rather than a list, each filled by position in the
        /// constructor.
        /// </summary>
        public string action1 { get; set; }
        public string action2 { get; set; }
        public string action3 { get; set; }
        public string action4 { get; set; }

        public string data { get; set; }

        public string result { get; set; }

        public string ver { get; set; }

        /// <summary>
        /// Copies each argument into its matching property unchanged; no value is parsed, trimmed
        /// or null-checked.
        /// </summary>
        public NodeAppHistory(string pTxnDTTM, string pPhone, string pUserID, string pAction1, string pAction2, string pAction3, string pAction4, 
                                string pData, string pResult, string pVer)
        {
            txnDTTM = pTxnDTTM;
            phone = pPhone;
            user_id = pUserID;
            action1 = pAction1;
            action2 = pAction2;
            action3 = pAction3;
            action4 = pAction4;
            data = pData;
            result = pResult;
            ver = pVer;
        }
    }
}
