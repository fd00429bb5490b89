/*
 * Turns device-control requests into gateway, external-device and schedule commands, and reports
 * each outcome as a bool. Each public method builds its arguments from a NodeUnit or from
 * caller-supplied format templates and makes at most one call into the PelteLin.REST layer. A
 * false reply shows a toast through FuncLog and returns false. Any exception is logged with
 * FuncLog.LogWrite, shows no toast and also yields false, so callers only ever see true or false.
 * RelayControl is the only method that writes back to its node, updating isRelayState after an
 * on/off send succeeds; the other methods keep no state.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using PelteLin.Models;

namespace PelteLin.Common
{
    public class FuncCommand
    {
        /// <summary>
        /// Switches the relay of a node and returns whether the gateway accepted the command. When
        /// io_toggle_time is zero or less it sends an explicit on or off: a node whose isRelayState
        /// is false gets value 1, and one whose state is true gets 0. The flag is flipped only
        /// after the gateway accepts, so a failed send leaves the stored state as it was. A
        /// positive io_toggle_time sends a timed toggle instead.
        /// </summary>
        public static bool RelayControl(NodeUnit pNode, Context pContext = null)
        {
            try
            {
                // The unit id is converted through FuncBinary.IntFromBinSeq with 12 for the SET_IO
                // path only; the timed toggle branch below passes the plain ExternalMethod.ToInt
                // value instead.
                int nResult = FuncBinary.IntFromBinSeq(
                    ExternalMethod.ToInt(pNode.unit_id),
                    12
                );
                // Example: io_toggle_time 0 and isRelayState false sends SET_IO with value 1, and
                // if it is accepted isRelayState becomes true, so the next call with the same node
                // sends 0.
                if (pNode.io_toggle_time <= 0)
                {
                    if (pNode.isRelayState == false)
                    {
                        if (PelteLin.REST.DMLGateway.CommandController(
                            pNode.mac_address,
                            Const.eCMDPowerController.SET_IO,
                            nResult,
                            1,
                            ""
                        ) == true)
                        {
                            // Set only inside the success branch, so the flag follows the last
                            // on/off command the gateway accepted.
                            pNode.isRelayState = true;
                        }
                        else
                        {
                            // A rejected send returns at once, leaving isRelayState unchanged.
                            FuncLog.ToastLong(pContext, "차단기 제어 실패");
                            return false;
                        }
                    }
                    else
                    {
                        if (PelteLin.REST.DMLGateway.CommandController(
                            pNode.mac_address,
                            Const.eCMDPowerController.SET_IO,
                            nResult,
                            0,
                            ""
                        ) == true)
                        {
                            pNode.isRelayState = false;
                        }
                        else
                        {
                            FuncLog.ToastLong(pContext, "차단기 제어 실패");
                            return false;
                        }
                    }
                }
                else
                {
                    // The toggle duration is passed as the command value, and isRelayState is not
                    // read or written on this path.
                    if (PelteLin.REST.DMLGateway.CommandController(
                        pNode.mac_address,
                        Const.eCMDPowerController.IO_TOGGLE_TO_TOGGLE,
                        ExternalMethod.ToInt(pNode.unit_id),
                        pNode.io_toggle_time,
                        ""
                    ) == false)
                    {
                        FuncLog.ToastLong(pContext, "차단기 제어 실패");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null pNode, or any error thrown by the helpers or the REST call, lands here;
                // it is logged without a toast and reported as false.
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sends a fixed external-device command chosen by the node's unit_id, matched as an exact
        /// string, so "071" or " 71" fall to default. Ids 71 to 74 map to OPEN, NORMAL_MODE,
        /// OPEN_MODE and CLOSE_MODE in that order. Id 75, any other id and a null unit_id send
        /// nothing and still return true, so true here does not prove a command went out.
        /// </summary>
        public static bool SyvedorControl(NodeUnit pNode, Context pContext = null)
        {
            try
            {
                // 후겐 위치이동기
                switch (pNode.unit_id)
                {
                    case "71":
                        // Only mac_address is taken from the node; both string arguments of the
                        // external-device call are sent empty.
                        if (PelteLin.REST.DMLExtDevice.CommandController(
                            pNode.mac_address,
                            Const.eCMDExt.OPEN,
                            "",
                            ""
                        ) == false)
                        {
                            // Like the other methods, a failed send here toasts and returns false.
                            FuncLog.ToastLong(pContext, "제어 실패");
                            return false;
                        }
                        break;
                    case "72":
                        if (PelteLin.REST.DMLExtDevice.CommandController(
                            pNode.mac_address,
                            Const.eCMDExt.NORMAL_MODE,
                            "",
                            ""
                        ) == false)
                        {
                            FuncLog.ToastLong(pContext, "제어 실패");
                            return false;
                        }
                        break;
                    case "73":
                        if (PelteLin.REST.DMLExtDevice.CommandController(
                            pNode.mac_address,
                            Const.eCMDExt.OPEN_MODE,
                            "",
                            ""
                        ) == false)
                        {
                            FuncLog.ToastLong(pContext, "제어 실패");
                            return false;
                        }
                        break;
                    case "74":
                        if (PelteLin.REST.DMLExtDevice.CommandController(
                            pNode.mac_address,
                            Const.eCMDExt.CLOSE_MODE,
                            "",
                            ""
                        ) == false)
                        {
                            FuncLog.ToastLong(pContext, "제어 실패");
                            return false;
                        }
                        break;
                    // Id 75 has its own case but no command, so it behaves exactly like default.
                    case "75":
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the REST call are logged and reported as false with no toast.
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 스케줄로 차단기 제어 보낸다
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public static bool CommandScheduleRelay(NodeUnit node, Context pContext = null)
        {
            // Passes only the node's unit_id to the schedule service to run its relay schedule; a
            // false reply shows the relay-schedule failure toast.
            try
            {
                if (PelteLin.REST.DMLSchedule.ExecuteRelay(node.unit_id) == false)
                {
                    FuncLog.ToastLong(pContext, "차단기 스케줄 제어 실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 스케줄로 IR 제어 보낸다
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public static bool CommandScheduleIR(NodeUnit node, Context pContext = null)
        {
            // Same shape as CommandScheduleRelay but runs the IR schedule for the node's unit_id
            // and uses its own failure text.
            try
            {
                if (PelteLin.REST.DMLSchedule.ExecuteIR(node.unit_id) == false)
                {
                    FuncLog.ToastLong(pContext, "IR 스케줄 제어 실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 스케줄로 485 기기 제어 보낸다
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public static bool CommandScheduleUnit485(NodeScheduleUnit485 node, Context pContext = null)
        {
            // This overload keys the 485 schedule by the ScheduleKey of a NodeScheduleUnit485
            // rather than by a unit id; the compiler picks it from the argument's static type.
            try
            {
                if (PelteLin.REST.DMLSchedule.ExecuteUnit485(node.ScheduleKey) == false)
                {
                    FuncLog.ToastLong(pContext, "485기기 스케줄 제어 실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 스케줄로 485 기기 제어 보낸다 (동시 동작)
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public static bool CommandScheduleUnit485(NodeUnit node, Context pContext = null)
        {
            // The NodeUnit overload sends unit_id to the same ExecuteUnit485 call and differs only
            // in the key it passes and in its failure toast text.
            try
            {
                if (PelteLin.REST.DMLSchedule.ExecuteUnit485(node.unit_id) == false)
                {
                    FuncLog.ToastLong(pContext, "동시 동작 명령 전달 실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sends the node's stored ir_code through the gateway chosen by mac_address with SEND_IR,
        /// using ir_num as the command value.
        /// </summary>
        public static bool IRControl(NodeUnit node, Context pContext = null)
        {
            try
            {
                if (PelteLin.REST.DMLGateway.CommandController(
                    node.mac_address,
                    Const.eCMDPowerController.SEND_IR,
                    node.ir_code,
                    node.ir_num,
                    ""
                ) == false)
                {
                    FuncLog.ToastLong(pContext, "IR 송신 실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same as IRControl except for the SEND_485_IR command and the node's address, which takes
        /// the place of ir_num.
        /// </summary>
        public static bool IRControlCH1(NodeUnit node, Context pContext = null)
        {
            try
            {
                if (PelteLin.REST.DMLGateway.CommandController(
                    node.mac_address,
                    Const.eCMDPowerController.SEND_485_IR,
                    node.ir_code,
                    node.address,
                    ""
                ) == false)
                {
                    FuncLog.ToastLong(pContext, "IR 송신 실패");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sends a CTRL_485 command whose command string comes from the pCmdNum template with
        /// pUnitAddress at {0}. pCmdValue is sent as given, and a positive wait adds a third
        /// argument. A failed send shows a short Retry toast rather than a specific message.
        /// </summary>
        public static bool CommandControl485(string pMacAddress, int pUnitAddress, string pCmdNum, string pCmdValue, int pWaitTime = 0, Context pContext = null)
        {
            try
            {
                // The outer "{0}" format returns the inner result unchanged. Every placeholder in
                // pCmdNum must be {0}, because a higher index throws FormatException, and a null
                // template throws ArgumentNullException; both are caught and return false.
                // Example: a template "{0},6" with unit address 3 gives "3,6".
                string nCmdNum = string.Format("{0}", string.Format(pCmdNum, pUnitAddress));
                // With a null pCmdValue this yields an empty string rather than throwing.
                string nCmdValue = string.Format("{0}", pCmdValue);
                string nWait = string.Empty;
                // Example: pWaitTime 1000 gives "1000,0"; zero or a negative value leaves the wait
                // argument empty, the same empty string the non-485 calls pass.
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                if (PelteLin.REST.DMLGateway.CommandController(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485,
                    nCmdNum,
                    nCmdValue,
                    nWait
                ) == false)
                {
                    // The short Retry toast is shared by the 485 and CommandControl helpers, so
                    // the message does not say which command failed.
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Async twin of CommandControl485 with identical argument building; it awaits
        /// CommandControllerAsync and reads the outcome from result.result instead of a bool
        /// return.
        /// </summary>
        public async static Task<bool> CommandControl485Async(string pMacAddress, int pUnitAddress, string pCmdNum, string pCmdValue, int pWaitTime = 0, Context pContext = null)
        {
            try
            {
                string nCmdNum = string.Format("{0}", string.Format(pCmdNum, pUnitAddress));
                string nCmdValue = string.Format("{0}", pCmdValue);
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                // Only result.result decides success; no other part of the returned Const.Result
                // is read here.
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Passes a caller-chosen controller command and its two integers straight to the gateway
        /// with an empty wait argument; unlike the 485 helpers it formats nothing.
        /// </summary>
        public static bool CommandControl(string pMacAddress, Const.eCMDPowerController eCMDPowerController, int pCmdNum, int pCmdValue, Context pContext = null)
        {
            try
            {
                if (PelteLin.REST.DMLGateway.CommandController(
                    pMacAddress,
                    eCMDPowerController,
                    pCmdNum,
                    pCmdValue,
                    ""
                ) == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Matches CommandControl485Async in argument building but sends CTRL_485_FIND instead of
        /// CTRL_485.
        /// </summary>
        public async static Task<bool> CommandControlFindAsync(string pMacAddress, int pUnitAddress, string pCmdNum, string pCmdValue, int pWaitTime = 0, Context pContext = null)
        {
            try
            {
                string nCmdNum = string.Format(pCmdNum, pUnitAddress);
                // Even with no arguments, string.Format still parses pCmdValue as a template.
                // Literal braces must be doubled, and a placeholder such as {0} or a null value
                // throws, ending in the catch with false. A null value here does not become an
                // empty string as it does in CommandControl485.
                string nCmdValue = string.Format(pCmdValue);
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485_FIND,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 021레벨 정보 팝업에서 제어 (running)
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pUnitAddress"></param>
        /// <param name="pCmdNum"></param>
        /// <param name="pFunc"></param>
        /// <param name="pCmdValue"></param>
        /// <param name="pCmdValueData"></param>
        /// <param name="pWaitTime"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public async static Task<bool> CommandControlHoldingFindAsync(string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData, int pWaitTime = 0, Context pContext = null)
        {
            // Builds a CTRL_485_FIND command from two templates: pCmdNum takes the unit address at
            // {0} and pFunc at {1}, and pCmdValue takes pCmdValueData at {0}. Example: "{0},{1},0"
            // with unit "1" and function "3" gives "1,3,0". The unit address is a string here and
            // is inserted as is.
            try
            {
                string nCmdNum = string.Format(pCmdNum, pUnitAddress, pFunc);
                string nCmdValue = string.Format(pCmdValue, pCmdValueData);
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485_FIND,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        public async static Task<bool> CommandControlHoldingFindRegAddressAsync(string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pRegAddress, string pCmdValue, string pCmdValueData, int pWaitTime = 0, Context pContext = null)
        {
            // Identical to CommandControlHoldingFindAsync except that pRegAddress fills {2} in the
            // command template; placeholders above {2} throw and return false.
            try
            {
                string nCmdNum = string.Format(pCmdNum, pUnitAddress, pFunc, pRegAddress);
                string nCmdValue = string.Format(pCmdValue, pCmdValueData);
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485_FIND,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 021레벨 정보 팝업에서 제어 (running) (주소 2개)
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pUnitAddress"></param>
        /// <param name="pCmdNum"></param>
        /// <param name="pFunc"></param>
        /// <param name="pCmdValue"></param>
        /// <param name="pCmdValueData"></param>
        /// <param name="pCmdValueData2"></param>
        /// <param name="pWaitTime"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public async static Task<bool> CommandControlHoldingFindAsync(string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData, string pCmdValueData2, int pWaitTime = 0, Context pContext = null)
        {
            // Two-value overload: pCmdValue takes pCmdValueData at {0} and pCmdValueData2 at {1}.
            // A seventh string argument selects this overload, while an int after six strings
            // selects the one-value version.
            try
            {
                string nCmdNum = string.Format(pCmdNum, pUnitAddress, pFunc);
                string nCmdValue = string.Format(pCmdValue, pCmdValueData, pCmdValueData2); // 2개
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485_FIND,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same formatting as CommandControlHoldingFindAsync but sends CTRL_485; each Holding
        /// method has a Find twin that differs only in using CTRL_485_FIND.
        /// </summary>
        public async static Task<bool> CommandControlHoldingAsync(string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData, int pWaitTime = 0, Context pContext = null)
        {
            try
            {
                string nCmdNum = string.Format(pCmdNum, pUnitAddress, pFunc);
                string nCmdValue = string.Format(pCmdValue, pCmdValueData);
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        public async static Task<bool> CommandControlHoldingRegAddressAsync(string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pRegAddress, string pCmdValue, string pCmdValueData, int pWaitTime = 0, Context pContext = null)
        {
            try
            {
                // Fills {0} unit address, {1} function and {2} register address in pCmdNum, then
                // sends them with CTRL_485 rather than CTRL_485_FIND.
                string nCmdNum = string.Format(pCmdNum, pUnitAddress, pFunc, pRegAddress);
                string nCmdValue = string.Format(pCmdValue, pCmdValueData);
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 021레벨 정보 팝업에서 제어 (2개)
        /// </summary>
        /// <param name="pMacAddress"></param>
        /// <param name="pUnitAddress"></param>
        /// <param name="pCmdNum"></param>
        /// <param name="pFunc"></param>
        /// <param name="pCmdValue"></param>
        /// <param name="pCmdValueData"></param>
        /// <param name="pCmdValueData2"></param>
        /// <param name="pWaitTime"></param>
        /// <param name="pContext"></param>
        /// <returns></returns>
        public async static Task<bool> CommandControlHoldingAsync(string pMacAddress, string pUnitAddress, string pCmdNum, string pFunc, string pCmdValue, string pCmdValueData, string pCmdValueData2, int pWaitTime = 0, Context pContext = null)
        {
            // Two-value CTRL_485 counterpart of the second CommandControlHoldingFindAsync
            // overload, with pCmdValueData at {0} and pCmdValueData2 at {1}.
            try
            {
                string nCmdNum = string.Format(pCmdNum, pUnitAddress, pFunc);
                string nCmdValue = string.Format(pCmdValue, pCmdValueData, pCmdValueData2); // 2개
                string nWait = string.Empty;
                if (pWaitTime > 0)
                    nWait = string.Format("{0},0", pWaitTime);

                Const.Result result = await PelteLin.REST.DMLGateway.CommandControllerAsync(
                    pMacAddress,
                    Const.eCMDPowerController.CTRL_485,
                    nCmdNum,
                    nCmdValue,
                    nWait
                );
                if (result.result == false)
                {
                    FuncLog.ToastShort(pContext, "Retry");
                    return false;
                }
            }
            catch (Exception ex)
            {
                FuncLog.LogWrite(ex);
                return false;
            }

            return true;
        }
    }
}
