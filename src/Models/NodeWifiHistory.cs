/*
 * Holds one row of Wi-Fi history: a timestamp, a signal strength, four temperature readings and
 * comments, parsed from strings through FuncMath. It also holds a drawable ID for a signal icon
 * chosen from the RSSI.
 */
using PelteLin.Common;
using System;

namespace PelteLin.Models
{
    public class NodeWifiHistory : Java.Lang.Object
    {
        //Wifi-History
        public string txnDTTM { get; set; }
        public int rssi { get; set; }
        public int imageId { get; set; }
        public string comments { get; set; }
        public double temperature1;
        public double temperature2;
        public double temperature3;
        public double temperature4;

        public NodeWifiHistory(string pTxnDTTM, string pRssi, string pTemperature1, string pTemperature2, string pTemperature3, string pTemperature4, string pComments)
        {
            txnDTTM = pTxnDTTM;
            rssi = FuncMath.Vali(pRssi);
            temperature1 = FuncMath.ValDouble(pTemperature1);
            temperature2 = FuncMath.ValDouble(pTemperature2);
            temperature3 = FuncMath.ValDouble(pTemperature3);
            temperature4 = FuncMath.ValDouble(pTemperature4);

            // An RSSI of exactly 0 gets a star icon instead of a signal icon. Otherwise the first
            // threshold met wins. For example, -65 fails >= -60 but passes >= -67, giving the 60
            // icon, and anything below -90 gets the no-signal icon.
            if (rssi == 0)
            {
                imageId = Android.Resource.Drawable.ButtonStarBigOff;
            }
            else if (rssi >= -50)
            {
                // Positive RSSI values also land in this strongest band, because the only check is
                // >= -50.
                imageId = Resource.Drawable.wifi_100_signal_icon;
            }
            else if (rssi >= -60)
            {
                imageId = Resource.Drawable.wifi_80_signal_icon;
            }
            else if (rssi >= -67)
            {
                imageId = Resource.Drawable.wifi_60_signal_icon;
            }
            else if (rssi >= -70)
            {
                imageId = Resource.Drawable.wifi_40_signal_icon;
            }
            else if (rssi >= -80)
            {
                imageId = Resource.Drawable.wifi_20_signal_icon;
            }
            else if (rssi >= -90)
            {
                imageId = Resource.Drawable.wifi_0_signal_icon;
            }
            else
            {
                imageId = Resource.Drawable.wifi_no_signal_icon;
            }
            // Comments are stored unchanged and play no part in choosing the icon.
            comments = pComments;

        }

    }
}
