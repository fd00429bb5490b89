/*
 * Holds one aggregated history sample for a unit value in a time slot: start, end, maximum,
 * minimum and average readings, identified by MAC, address, unit type and value type. The
 * constructor keeps the raw time strings and converts the slot and the numeric columns with helper
 * parsers.
 */
using System;
using static PelteLin.Common.FuncDateTime;

namespace PelteLin.Models
{
    public class NodeHistoryData : Java.Lang.Object
    {
        /// <summary>
        /// The row index passed in by the caller, stored as a float.
        /// </summary>
        public float seq;
        public string txnDTTM = string.Empty;
        public string timeDivision = string.Empty;
        public DateTime dtTimeDivision;
        public string mac = string.Empty;
        public int addr;
        public string unitType = string.Empty;
        public string valueType = string.Empty;
        public int valueIndex;
        public double srtValue;
        public double endValue;
        public double maxValue;
        public double minValue;
        public double avgValue;
        

        public NodeHistoryData(
            int i,
            string pTxnDTTM,
            string pTimeDivision,
            string pMac,
            string pAddr,
            string pUnitType,
            string pValueype,
            string pValueIndex,
            string pSrtValue,
            string pEndValue,            
            string pMaxValue,
            string pMinValue,
            string pAvgValue
            )
        {
            seq = i;
            txnDTTM = pTxnDTTM;
            timeDivision = pTimeDivision;
            // The raw timeDivision text is kept next to its parsed DateTime, so callers can use
            // either form.
            dtTimeDivision = getDateTime2(pTimeDivision);

            mac = pMac;
            // The constructor has no try/catch, so an exception from any conversion helper reaches
            // the caller and no object is built.
            addr = ExternalMethod.ToInt(pAddr);
            unitType = pUnitType;
            valueType = pValueype;
            valueIndex = ExternalMethod.ToInt(pValueIndex);
            maxValue = ExternalMethod.ToDouble(pMaxValue);
            minValue = ExternalMethod.ToDouble(pMinValue);
            avgValue = ExternalMethod.ToDouble(pAvgValue);
            srtValue = ExternalMethod.ToDouble(pSrtValue);
            endValue = ExternalMethod.ToDouble(pEndValue);
        }
    }
}
