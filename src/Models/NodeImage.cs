/*
 * Maps a device name, stored as imageKey, to an image resource name, while imageResourceID is not
 * set by the constructor and starts at 0.
 */
using System;

namespace PelteLin.Models
{
    public class NodeImage : Java.Lang.Object
    {
        public string imageResource { get; set; }
        public string imageKey { get; set; }
        public int imageResourceID { get; set; }

        public NodeImage
            (           
            string pDeviceName,
            string pImageResource
            )
        {
            imageKey = pDeviceName;
            imageResource = pImageResource;
        }
    }
}
