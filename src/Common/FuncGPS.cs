/*
 * Gets the device's current location and a readable address through a GpsTracker. Both methods
 * create a tracker, read a Location, resolve its coordinates to an address, strip a line-break
 * character and stop the tracker on success or failure. On any exception they log it and return a
 * non-null fallback: an empty string, or a blank Location. CurrentLocationAddress removes newline
 * characters, while CurrentLocation removes carriage returns and hands the address back through a
 * ref parameter.
 */
using System;
using Android.Content;
using Android.Locations;
using PelteLin.Process;

namespace PelteLin.Common
{
    public class FuncGPS
    {
        /// <summary>
        /// 현재 위치의 주소 Return
        /// </summary>
        /// <param name="c">Context</param>
        /// <returns></returns>
        public static string CurrentLocationAddress(Context c)
        {
            string currentLocation;
            GpsTracker gpsTracker = null;
            try
            {
                gpsTracker = new GpsTracker(c);
                Location tempLocation = gpsTracker.getLocation();
                // A null Location from getLocation would throw on this dereference and land in the
                // catch block.
                double latitude = tempLocation.Latitude;
                double longitude = tempLocation.Longitude;
                currentLocation = gpsTracker.getCurrentAddress(latitude, longitude);
                currentLocation = currentLocation.Replace("\n", "");
                // The tracker is stopped here on success, and in the catch block if an exception
                // is thrown.
                gpsTracker.stopUsingGPS();

                return currentLocation;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                // The null-conditional call covers a failure inside the GpsTracker constructor,
                // where no tracker exists to stop.
                gpsTracker?.stopUsingGPS();
            }

            return string.Empty;
        }

        /// <summary>
        /// 현재 위치 Location Return
        /// </summary>
        /// <param name="c"></param>
        /// <param name="pAddress"></param>
        /// <returns></returns>
        public static Android.Locations.Location CurrentLocation(Context c, ref string pAddress)
        {
            // On failure pAddress keeps whatever value it held when the exception was thrown,
            // which may be the caller's original value.
            GpsTracker gpsTracker = null;
            try
            {
                gpsTracker = new GpsTracker(c);
                Location tempLocation = gpsTracker.getLocation();
                double latitude = tempLocation.Latitude;
                double longitude = tempLocation.Longitude;
                pAddress = gpsTracker.getCurrentAddress(latitude, longitude);
                pAddress = pAddress.Replace("\r", "");
                gpsTracker.stopUsingGPS();

                return tempLocation;
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                gpsTracker?.stopUsingGPS();
            }
            
            // A fresh Location with an empty provider string, so callers get an object rather than
            // null but must not treat its coordinates as a real fix.
            return new Android.Locations.Location("");
        }
    }
}
