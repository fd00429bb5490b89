/*
 * Sends a PTZ control request to a camera. It picks the FuncHttpUtilManager helper and the HTTP
 * method from the camera's type code, and passes along the camera's stored user ID and password.
 */
using PelteLin.Models;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace PelteLin.Common
{
    class FuncCCTV
    {
        /// <summary>
        /// Only an exactly empty URL returns early. A null URL passes this check and goes on to the
        /// request helper.
        /// </summary>
        public static void CCTVPtz(NodeCCTV nodeCCTV, string pURL)
        {
            // PTZ 제어
            if(pURL == string.Empty) { return; }

            // ESCA-D1 posts, HANWHA_TYPE2 uses the digest request and HIKVISION uses its own
            // helper with PUT. Every other listed type, and any unknown code through default, gets
            // a standard GET, so those GET cases act the same as default.
            switch (nodeCCTV.cctvTypeNode.codeValue)
            {
                case "ESCA-D1":
                    FuncHttpUtilManager.WebRequestStandard(pURL, Const.eHttpMethod.POST, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;
                    
                case "HANWHA_TYPE2":
                    FuncHttpUtilManager.WebRequestDigest(pURL, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;

                case "NETCURY_NTI-300MINI":
                    FuncHttpUtilManager.WebRequestStandard(pURL, Const.eHttpMethod.GET, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;

                case "VSTARTCAM2":
                case "VSTARTCAM1":
                    FuncHttpUtilManager.WebRequestStandard(pURL, Const.eHttpMethod.GET, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;

                case "IR-IPC-2013A":
                    FuncHttpUtilManager.WebRequestStandard(pURL, Const.eHttpMethod.GET, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;

                case "HIKVISION":
                    FuncHttpUtilManager.WebRequestHikvision(pURL, Const.eHttpMethod.PUT, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;
                default:
                    FuncHttpUtilManager.WebRequestStandard(pURL, Const.eHttpMethod.GET, nodeCCTV.cctvUserID, nodeCCTV.cctvUserPassword);
                    break;
            }
            
                
        }


    }
}
