/*
 * Holds one temporary ADC reading for a device MAC, with its sequence and value converted from
 * strings to ints.
 */
using static PelteLin.Common.FuncMath;

namespace PelteLin.Models
{
    public class NodeIRADCTemporarily : Java.Lang.Object
    {
        public int seq { get; set; }
        public string cr_time { get; set; }
        public string mac_Address { get; set; }
        public int adc_value { get; set; }
        
        /// <summary>
        /// Arguments arrive as time, MAC, sequence, value, which differs from the property
        /// declaration order.
        /// </summary>
        public NodeIRADCTemporarily
            (
            string pCreateTime,
            string pMacAddress,
            string pSeq,
            string pAdcValue
            )
        {
            cr_time = pCreateTime;
            mac_Address = pMacAddress;
            seq = Vali(pSeq);
            adc_value = Vali(pAdcValue);
        }

    }
}
