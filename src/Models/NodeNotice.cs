/*
 * Holds one notice entry: its time text, title, link, and read and alarm flags. The two flags are
 * parsed from text through FuncMath.ValBool, and ToString gives the title for display.
 */
using System;

namespace PelteLin.Models
{
    public class NodeNotice : Java.Lang.Object
    {
        public string noticeDTTM    { get; set; }
        public string title         { get; set; }
        public string url           { get; set; }
        public bool readYN          { get; set; }
        public bool alarmYN         { get; set; }

        public NodeNotice(string pNoticeDTTM, string pTitle, string pUrl, string pReadYN, string pAlarmYN)
        {
            this.noticeDTTM = pNoticeDTTM;
            this.title = pTitle;
            this.url = pUrl;
            this.readYN = PelteLin.Common.FuncMath.ValBool(pReadYN);
            this.alarmYN = PelteLin.Common.FuncMath.ValBool(pAlarmYN);
        }

        public override string ToString()
        {
            return this.title;
        }

    }
    
}
