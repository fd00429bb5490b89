/*
 * Parses a three-line address into street, town and post code, then joins them back
 * comma-separated with the post code upper-cased.
 */
using Java.Lang;

namespace PelteLin.Models
{
    public class NetworkAddress : Object
    {
        public NetworkAddress(string address)
        {
            // The input needs at least three newline-separated lines; "a\nb" throws
            // IndexOutOfRangeException when PostCode is read.
            Street = address.Split('\n')[0];
            Town = address.Split('\n')[1];
            PostCode = address.Split('\n')[2];
        }

        public string Street { get; set; }

        public string Town { get; set; }

        public string PostCode { get; set; }

        public override string ToString()
        {
            return Street + ", " + Town + ", " + PostCode.ToUpper();
        }
    }
}
