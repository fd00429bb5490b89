using System;


namespace PelteLin.Models
{
    /// <summary>
    /// One Wi-Fi network from a scan or the current connection; list and spinner rows show it
    /// through ToString.
    /// </summary>
    public class WiFiNetwork : Java.Lang.Object
    {
        public string BSSID { get; set; } = string.Empty;
        public string SSID { get; set; } = string.Empty;
        public string Capabilities { get; set; } = string.Empty;
        public int Frequency { get; set; }
        /// <summary>
        /// -5500 / level(dBm): -55 gives 100, grows as the signal gets stronger.
        /// </summary>
        public int difference { get; set; }
        public int position { get; set; }
        /// <summary>
        /// 0 to 4 bars.
        /// </summary>
        public int SignalStrength { get; set; }
        public DateTimeOffset TimeStamp { get; set; }
        public NetworkLocation Location { get; set; }
        public NetworkAddress Address { get; set; }
        /// <summary>
        /// Board system version, e.g. "3.1.2"; the major part is the firmware type. Null until
        /// known.
        /// </summary>
        public string sysVer { get; set; }

        /// <summary>
        /// The BSSID upper-cased with '-' separators, e.g. "AA-BB-CC-DD-EE-FF".
        /// </summary>
        public string macAddress()
        {
            return (BSSID ?? string.Empty).Replace("\"", "").Replace(":", "-").ToUpper();
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(BSSID))
                return SSID ?? string.Empty;
            return string.Format("{0} ({1})", SSID, BSSID);
        }
    }
}
