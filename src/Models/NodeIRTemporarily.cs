/*
 * Holds one temporarily captured IR signal for a device MAC: creation time, a sequence converted
 * to an int and the raw IR values text.
 */
using static PelteLin.Common.FuncMath;

namespace PelteLin.Models
{
    public class NodeIRTemporarily : Java.Lang.Object
    {
        public int seq { get; set; }
        public string cr_time { get; set; }
        public string mac_Address { get; set; }
        public string ir_values { get; set; }
        
        /// <summary>
        /// Takes time, MAC, sequence and values in that order; only the sequence is converted.
        /// </summary>
        public NodeIRTemporarily
            (
            string pCreateTime,
            string pMacAddress,
            string pSeq,
            string pIRValues
            )
        {
            cr_time = pCreateTime;
            mac_Address = pMacAddress;
            seq = Vali(pSeq);
            ir_values = pIRValues;
        }

    }
}
