/*
 * Supplies the device location and a reverse-geocoded address. getLocation checks that the GPS or
 * network provider is enabled and both location permissions are granted. It then registers this
 * object for updates and seeds the cached fix from the provider's last known location, trying GPS
 * first and network only while no fix is cached. Later fixes arrive through OnLocationChanged,
 * which stores them and raises OnChanged. stopUsingGPS unregisters the listener, and
 * getCurrentAddress geocodes the cached or given coordinates.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using static Android.Content.Context;
using Java.Util;
using Android.Content.PM;
using PelteLin.Common;
using PelteLin.Process;
using AndroidX.Core.Content;
using Android.App;

namespace PelteLin.Process
{
    public class GpsTracker : Java.Lang.Object, ILocationListener
    {
        public Context mContext;
        /// <summary>
        /// Cached fix shared by getLocation, the callback and the getters; it stays null until a
        /// fix arrives.
        /// </summary>
        Location location;
        private double latitude;
        private double longitude;
        /// <summary>
        /// Minimum movement between updates, in metres.
        /// </summary>
        public long MIN_DISTANCE_CHANGE_FOR_UPDATES = 10;
        /// <summary>
        /// Minimum interval between updates: 1000 × 60 × 1 = 60000 ms, one minute.
        /// </summary>
        public long MIN_TIME_BW_UPDATES = (1000 * 60 * 1);
        private LocationManager locationManager;

        public GpsTracker(Context context)
        {
            this.mContext = context;
        }

        public Location getLocation()
        {
            try
            {
                locationManager = (LocationManager)mContext.GetSystemService(Context.LocationService);

                System.Collections.Generic.IList<string> providers = locationManager.AllProviders;

                bool isGPSEnable = locationManager.IsProviderEnabled(LocationManager.GpsProvider);

                bool isNetworkEnable = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);


                // With neither provider enabled, nothing is registered and the cached fix,
                // possibly null, is returned.
                if (isGPSEnable || isNetworkEnable)
                {
                    Permission storagePermission = ContextCompat.CheckSelfPermission(mContext, Android.Manifest.Permission.AccessFineLocation);
                    Permission coursePermission = ContextCompat.CheckSelfPermission(mContext, Android.Manifest.Permission.AccessCoarseLocation);

                    // Both fine and coarse permission are required; without either, null is
                    // returned and no updates are registered, even if a fix is already cached.
                    if (storagePermission != Permission.Granted || coursePermission != Permission.Granted)
                    {
                        return null;
                    }

                    // GPS is tried first, and network runs only if GPS left location null, so a
                    // GPS fix takes precedence.
                    if (isGPSEnable && location == null)
                    {
                        // Updates are registered before the last known fix is read, so a fix can
                        // still arrive later through OnLocationChanged when none is cached yet.
                        locationManager.RequestLocationUpdates(LocationManager.GpsProvider, MIN_TIME_BW_UPDATES, MIN_DISTANCE_CHANGE_FOR_UPDATES, this);

                        if (locationManager != null)
                        {
                            location = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);

                            if (location != null)
                            {
                                latitude = location.Latitude;
                                longitude = location.Longitude;
                            }
                        }
                    }

                    if (isNetworkEnable && location == null)
                    {
                        locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, MIN_TIME_BW_UPDATES, MIN_DISTANCE_CHANGE_FOR_UPDATES, this);

                        if (locationManager != null)
                        {
                            location = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);

                            if (location != null)
                            {
                                latitude = location.Latitude;
                                longitude = location.Longitude;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under the tag "@@@", and the cached fix, if any, is still
                // returned.
                Log.Debug("@@@", ex.ToString());
            }
            // Once a fix is cached, later calls skip both provider blocks and return the cached
            // fix, which OnLocationChanged keeps current.
            return location;
        }

        /// <summary>
        /// Raised by OnLocationChanged and OnStatusChanged with empty EventArgs.
        /// </summary>
        public event EventHandler OnChanged;

        /// <summary>
        /// Listeners receive no coordinates; the incoming fix is stored, so they must call
        /// getLocation or the getters again.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            // A null fix keeps the cached one but still raises OnChanged.
            if (location != null)
            {
                this.location = location;
                latitude = location.Latitude;
                longitude = location.Longitude;
            }
            if (OnChanged != null)
            {
                OnChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Provider enable and disable events are ignored; only location and status changes notify
        /// listeners.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {

        }

        public void OnProviderEnabled(string provider)
        {

        }

        /// <summary>
        /// Raises OnChanged on status changes too, while the cached fix stays unchanged.
        /// </summary>
        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
            if (OnChanged != null)
            {
                OnChanged(this, new EventArgs());
            }
        }

        ///<summary>
        ///gps값 사용시 Lat
        ///</summary>
        public double getLatitude()
        {
            // Refreshes from the cached fix; if no fix was ever obtained, it returns 0.0.
            if (location != null)
            {
                latitude = location.Latitude;
            }
            return latitude;
        }


        ///<summary>
        ///gps값 사용시 Long
        ///</summary>
        public double getLongitude()
        {
            if (location != null)
            {
                longitude = location.Longitude;
            }
            return longitude;
        }

        /// <summary>
        /// Unregisters this listener from every provider it was registered with; the cached fix
        /// stays readable.
        /// </summary>
        public void stopUsingGPS()
        {
            if (locationManager != null)
            {
                locationManager.RemoveUpdates(this);
            }
        }

        /// <summary>
        /// Uses the cached coordinates, so without any fix it geocodes 0,0.
        /// </summary>
        public string getCurrentAddress()
        {
            double lat = getLatitude();
            double lon = getLongitude();
            return getCurrentAddress(lat, lon);
        }

        public string getCurrentAddress(double latitude, double longitude)
        {
            // The geocoder returns address text in the device's default locale.
            Geocoder geocoder = new Geocoder(mContext, Locale.Default);
            IList<Address> list = null;
            try
            {
                // Asks for up to 7 matches, but only the first is used.
                list = geocoder.GetFromLocation(latitude, longitude, 7);
            }
            catch (Java.Util.IllegalFormatException)
            {
                return "잘못된 GPS 좌표";
            }
            catch (Exception)
            {
                return "지오코더 서비스 사용불가";
            }
            if (list == null || list.Count == 0)
            {
                return "주소 미발견";
            }
            Address address = list[0];

            // Returns only the first address line, followed by a newline.
            return address.GetAddressLine(0) + "\n";
        }
    }
}
