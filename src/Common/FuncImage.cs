/*
 * Maps a Wi-Fi signal strength in dBm to the drawable resource for its signal icon, with zero
 * treated as no reading.
 */
using System;

namespace PelteLin.Common
{
    public class FuncImage
    {
        public static int RSSIImageID(int rssi)
        {
            int ret = Android.Resource.Color.Transparent;
            try
            {
                // Zero shows nothing, while any positive value falls into the strongest band.
                if (rssi == 0)
                {
                    ret = Android.Resource.Color.Transparent;
                }
                else if (rssi >= -50)
                {
                    // Bands are checked from strongest down, each with an inclusive lower bound.
                    // For example, -65 fails -50 and -60 but meets -67, so it gets
                    // ImageViewIconsWifi3; anything below -90 gets ImageViewIconsWifi7.
                    ret = Resource.Drawable.ImageViewIconsWifi1;
                }
                else if (rssi >= -60)
                {
                    ret = Resource.Drawable.ImageViewIconsWifi2;
                }
                else if (rssi >= -67)
                {
                    ret = Resource.Drawable.ImageViewIconsWifi3;
                }
                else if (rssi >= -70)
                {
                    ret = Resource.Drawable.ImageViewIconsWifi4;
                }
                else if (rssi >= -80)
                {
                    ret = Resource.Drawable.ImageViewIconsWifi5;
                }
                else if (rssi >= -90)
                {
                    ret = Resource.Drawable.ImageViewIconsWifi6;
                }
                else
                {
                    ret = Resource.Drawable.ImageViewIconsWifi7;
                }

            }
            catch(Exception e)
            {
                FuncLog.LogWrite(e);
            }
            return ret;
        }
    }
}
