/*
 * Stores one history entry as plain strings: time, MAC, controller name, work type, display
 * colour, work text, IO sequence or IR code, IR area and two comments.
 */
using System.ComponentModel;
using System;

namespace PelteLin.Models
{
    public class NodeHistory : Java.Lang.Object
    {
        [DefaultValue("")]
        public string txnDTTM { get; set; }
        [DefaultValue("")]
        public string mac { get; set; }
        [DefaultValue("")]
        public string ctrl_name { get; set; }
        [DefaultValue("")]
        public string work_type { get; set; }
        [DefaultValue("")]
        public string fore_color { get; set; }
        [DefaultValue("")]
        public string work { get; set; }
        [DefaultValue("")]
        public string io_seq_ir_code { get; set; }
        [DefaultValue("")]
        public string ir_area { get; set; }
        [DefaultValue("")]
        public string comment1 { get; set; }
        [DefaultValue("")]
        public string comment2 { get; set; }

        /// <summary>
        /// Copies each argument unchanged, with no parsing or checks. A null argument stays null,
        /// since the DefaultValue("") attributes are metadata only.
        /// </summary>
        public NodeHistory
            (           
            string pTxnDTTM,
            string pMac,
            string pCtrlName,
            string pWorkType,
            string pForeColor,
            string pWork,
            string pioSEQ_irSCode,
            string pIR_area,
            string pComment1,
            string pComment2
            )
        {
            txnDTTM = pTxnDTTM;
            mac = pMac;
            ctrl_name = pCtrlName;
            work_type = pWorkType;
            fore_color = pForeColor;
            work = pWork;
            io_seq_ir_code = pioSEQ_irSCode;
            ir_area = pIR_area;
            comment1 = pComment1;
            comment2 = pComment2;
        }
    }
}
