/*
 * Firmware release row parsed from string columns; the type and version are combined into one
 * integer and into a "Ver type.version" label.
 */
using Java.Lang;

using PelteLin.Common;
using PelteLin.Models;

namespace PelteLin.Models
{
    public class NodeFirmwareVersion : Object
    {
        public string CreateDateTime { get; set; }
        public int FirmwareType { get; set; }
        public int FirmwareVersion { get; set; }
        public string Comment { get; set; }
        public bool UseFlag { get; set; }

        public NodeFirmwareVersion(string pCRTime, string pFirmWareType, string pFirmWareVersion, string pComment, string pUseFlag)
        {
            CreateDateTime = pCRTime;
            FirmwareType = FuncMath.Vali(pFirmWareType);
            FirmwareVersion = FuncMath.Vali(pFirmWareVersion);
            Comment = pComment;
            UseFlag = FuncMath.ValBool(pUseFlag);
        }

        public int FirmwareData
        {
            get
            {
                // Joins the type with the version padded to two digits: type 3 and version 5 give
                // "305", parsed to 305.
                return FuncMath.Vali(string.Format("{0}{1:00}", FirmwareType, FirmwareVersion));
            }
        }

        public override string ToString()
        {
            // Uses the same padding: type 3, version 5 and comment "fix" give "Ver 3.05 fix".
            return string.Format("Ver {0}.{1:00} {2}", FirmwareType, FirmwareVersion, Comment);
        }
    }
}
