/*
 * Carries one location fix (coordinates, altitude, accuracy, speed, bearing, time) as a
 * Java.Lang.Object, with the provider name stored upper-cased.
 */
using Java.Lang;

namespace PelteLin.Models
{
    public class NetworkLocation : Object
    {
        private string provider;
        public string Provider
        {
            get
            {
                return provider;
            }
            set
            {
                // The name is normalized when written, so "gps" reads back as "GPS".
                provider = value.ToUpper();
            }
        }
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public float Accuracy { get; set; }

        public float Speed { get; set; }

        public float Bearing { get; set; }

        public long Time { get; set; }
    }
}
