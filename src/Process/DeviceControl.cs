/*
 * Sends device commands through Common.FuncCommand, or flag updates through REST.DMLAutoMode, and
 * can run a timed wait afterwards. Each public method sends on the calling thread. Most of them
 * then call WaitProcess only when the send succeeded and a positive wait was asked for.
 * WaitProcess starts a background thread that counts about the requested milliseconds while a
 * progress dialog shows on the UI thread. At the end it posts back to the UI thread to raise
 * ControlComplete and dismiss the dialog. The dialog in mProgress is shared state: it is set to
 * null after each dismiss and rebuilt on the next show.
 */
using System;

namespace PelteLin.Process
{
	public class DeviceControl
	{
		/// <summary>
		/// Context used to build the progress dialog, both here and when threadRefreshList rebuilds
		/// it.
		/// </summary>
		public Android.Content.Context mContext;

		/// <summary>
		/// Shared by the worker thread and the callbacks it posts to the UI thread. Null after any
		/// dismiss, which tells the next show to build a new dialog.
		/// </summary>
		private Android.App.ProgressDialog mProgress;

		/// <summary>
		/// Holds only the newest wait thread. Each WaitProcess call replaces it, and earlier
		/// threads keep running to their own end.
		/// </summary>
		private System.Threading.Thread mThread;

		/// <summary>
		/// ProcessEventUseFlag and ProcessEventUseFlagGroup set this to the setting they sent.
		/// ControlComplete handlers can then reach it through the sender.
		/// </summary>
		public object Tag;

		/// <summary>
		/// Raised on the UI thread at the end of a wait whose refresh flag was true, with the
		/// argument always true. It is not raised when the send fails, when no wait runs, or when
		/// the wait is started with refresh false.
		/// </summary>
		public event System.EventHandler<bool> ControlComplete;

		public DeviceControl(Android.Content.Context context)
		{
			mContext = context;
			// The dialog is built up front so the first wait can show it. Later waits rebuild it
			// after it has been dismissed and nulled.
			mProgress = new Android.App.ProgressDialog(mContext);
			mProgress.SetMessage("처리 중입니다.");
		}

		/// <summary>
		/// Sends an IR command for the node. On success with a positive wait, it starts the
		/// background wait; the default of 1000 gives about one second. The method returns right
		/// after starting the thread, so the result reflects only the send, not the end of the
		/// wait. An exception is logged and gives false.
		/// </summary>
		public bool ProcessIR(Models.NodeUnit pNode, int pWaitMiliseconds = 1000, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.IRControl(pNode, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Relay power command with the same send-then-wait pattern as ProcessIR. The default wait
		/// is 0, so nothing waits and ControlComplete is not raised unless the caller passes a
		/// positive value.
		/// </summary>
		public bool ProcessPower(Models.NodeUnit pNode, int pWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.RelayControl(pNode, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Only the node's MAC address is taken from pNode. The command kind, number and value are
		/// passed to FuncCommand.CommandControl unchanged.
		/// </summary>
		public bool CommandControlller(Models.NodeUnit pNode, Const.eCMDPowerController eCMDPowerController, int pCmdNum, int pCmdValue, int pWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.CommandControl(pNode.mac_address, eCMDPowerController, pCmdNum, pCmdValue, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// pWaitTime goes down to FuncCommand with the command. pRefreshWaitMiliseconds is the
		/// separate local wait that runs after a successful send.
		/// </summary>
		public bool CommandControl485(string pMacAddress, int pUnitAddress, string pCmdNum, string pCmdValue, int pWaitTime, int pRefreshWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.CommandControl485(pMacAddress, pUnitAddress, pCmdNum, pCmdValue, pWaitTime, pContext);
				if (result && pRefreshWaitMiliseconds > 0)
				{
					WaitProcess(pRefreshWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Same send-then-wait pattern as the other senders, but gated on the board name as
		/// described inside.
		/// </summary>
		public bool ProcessExt(Models.NodeUnit pNode, int pWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				// Only boards named SYVEDOR, compared without regard to case, send anything. Any
				// other board returns false without waiting, and a null board_name is caught and
				// logged.
				if (pNode.board_name.ToUpper() == "SYVEDOR")
				{
					result = Common.FuncCommand.SyvedorControl(pNode, pContext);
				}
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Sends the node's relay schedule. The default wait of 2000 gives about two seconds before
		/// ControlComplete. On an exception it logs and returns false, the same value result would
		/// already hold.
		/// </summary>
		public bool ProcessPowerSchedule(Models.NodeUnit pNode, int pWaitMiliseconds = 2000, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.CommandScheduleRelay(pNode, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
				return false;
			}
			return result;
		}

		/// <summary>
		/// IR counterpart of ProcessPowerSchedule, with the same default wait and error handling.
		/// </summary>
		public bool ProcessIRSchedule(Models.NodeUnit pNode, int pWaitMiliseconds = 2000, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.CommandScheduleIR(pNode, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
				return false;
			}
			return result;
		}

		/// <summary>
		/// 485-unit counterpart of ProcessPowerSchedule, with the same default wait and error
		/// handling.
		/// </summary>
		public bool ProcessUnit485Schedule(Models.NodeUnit pNode, int pWaitMiliseconds = 2000, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.CommandScheduleUnit485(pNode, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
				return false;
			}
			return result;
		}

		/// <summary>
		/// Picks a 485 command entry for the node and sends it. Entries come from the COMMAND code
		/// group for the unit type, and the choice depends on the relay's current state, its start
		/// address and its purpose code. If List.Find matches nothing, reading the entry's fields
		/// throws; the exception is caught and logged, and false is returned.
		/// </summary>
		public bool ProcessUnit485Relay(Models.NodeUnit pNode, int pWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				System.Collections.Generic.List<Models.NodeCode> list = Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNode.eUnitType.ToString(), Const.eCodeTypeGroup.COMMAND);
				// Unlike the other senders, the wait starts before the command is sent and runs
				// whatever the send's outcome.
				if (pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
				// With no toggle time, the command is a plain switch: OFF when isRelayState is
				// true, ON when it is false. Only nodeCode is sent; nodeCode2 holds the opposite
				// entry.
				if (pNode.io_toggle_time <= 0)
				{
					Models.NodeCode nodeCode = new Models.NodeCode();
					Models.NodeCode nodeCode2 = new Models.NodeCode();
					switch (pNode.eUnitType)
					{
					// For this type, an entry is told apart by codeValue3 matching the start
					// address as text. For example, address 3 matches codeValue3 "3".
					case Const.eUnitType.WANGJO_RELAY8:
						if (pNode.isRelayState)
						{
							nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.codeValue3 == pNode.req_start_address.ToString());
							nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.codeValue3 == pNode.req_start_address.ToString());
						}
						else
						{
							nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.codeValue3 == pNode.req_start_address.ToString());
							nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.codeValue3 == pNode.req_start_address.ToString());
						}
						break;
					case Const.eUnitType.RM_5C2:
						// The start address picks the relay. 1 uses the joint RELAY12 entries,
						// OFFOFF and ONON. 256 uses RELAY1 and 512 uses RELAY2. Any other address
						// leaves the freshly built empty NodeCode in place.
						switch (pNode.req_start_address)
						{
						case 1:
							if (pNode.isRelayState)
							{
								nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFFOFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY12.ToString());
								nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ONON.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY12.ToString());
							}
							else
							{
								nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ONON.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY12.ToString());
								nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFFOFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY12.ToString());
							}
							break;
						case 256:
							if (pNode.isRelayState)
							{
								nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
								nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
							}
							else
							{
								nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
								nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
							}
							break;
						case 512:
							if (pNode.isRelayState)
							{
								nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
								nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
							}
							else
							{
								nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
								nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
							}
							break;
						}
						break;
					default:
						if (pNode.isRelayState)
						{
							nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString());
							nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString());
						}
						else
						{
							nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString());
							nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString());
						}
						break;
					}
					// Newer firmware of these two types takes one SETTING_ACTION entry instead of
					// the ON/OFF entry chosen above. For example, an RM_30L at 1.07 or above uses
					// it, and one at 1.06 keeps its ON/OFF choice.
					if ((pNode.eUnitType == Const.eUnitType.RM_30L && pNode.unitVersion_f >= 1.07) || (pNode.eUnitType == Const.eUnitType.MC_220 && pNode.unitVersion_f >= 1.05))
					{
						nodeCode = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.SETTING_ACTION.ToString());
						nodeCode2 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.SETTING_ACTION.ToString());
					}
					// The chosen entry's codeValue is sent as the command number and codeValue2 as
					// the value, with a wait time of 0.
					result = Common.FuncCommand.CommandControl485(pNode.mac_address, ExternalMethod.ToInt(pNode.unit_id), nodeCode.codeValue, nodeCode.codeValue2, 0, pContext);
				}
				else
				{
					// With a positive toggle time, the entry is usually chosen by the node's
					// purpose code, and its codeValue2 is later formatted with the toggle time.
					Models.NodeCode nodeCode3 = new Models.NodeCode();
					switch (pNode.eUnitType)
					{
					case Const.eUnitType.WANGJO_RELAY8:
						if (pNode.isRelayState)
						{
							nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.codeValue3 == pNode.req_start_address.ToString());
						}
						else
						{
							nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString() && i.codeValue3 == pNode.req_start_address.ToString());
						}
						break;
					case Const.eUnitType.RM_5C2:
						switch (pNode.req_start_address)
						{
						// Address 1 looks nothing up, so the empty NodeCode built above is what
						// reaches the send.
						case 1:
							break;
						case 256:
							// A relay that is on with a timed BUTTON_OFF purpose (SEC or MIN) gets
							// the plain OFF entry for its relay. Every other case uses the entry
							// keyed by the purpose code itself.
							if (pNode.isRelayState)
							{
								if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString())
								{
									nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
								}
								else
								{
									nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
								}
							}
							else
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY1.ToString());
							}
							break;
						case 512:
							if (pNode.isRelayState)
							{
								if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString())
								{
									nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString() && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
								}
								else
								{
									nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
								}
							}
							else
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue && i.subKeyAction == Const.eSubKeyActionUnitRelay.RELAY2.ToString());
							}
							break;
						}
						break;
					case Const.eUnitType.RM_30L:
						// For the ACTION_KEEP family of purposes, a relay that is on is switched
						// off with plain OFF. A relay that is off gets the purpose's own entry,
						// whose value is formatted with the correction value below.
						if (pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_SEC_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_SEC_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_SEC_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC_MIN.ToString())
						{
							if (pNode.isRelayState)
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString());
							}
							else
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
							}
						}
						else if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString())
						{
							// An off relay with a timed BUTTON_ON purpose (SEC, MIN or 10SEC) gets
							// the plain ON entry. The break leaves the switch there, so the
							// purpose lookup after it is skipped. An untimed BUTTON_ON, or a relay
							// that is already on, uses the purpose's entry.
							if (!pNode.isRelayState)
							{
								if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString())
								{
									nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString());
									break;
								}
							}
							nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
						}
						else if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString())
						{
							// A relay that is on with a timed BUTTON_OFF purpose gets plain OFF. A
							// plain BUTTON_OFF, or a relay that is off, uses the purpose's entry.
							if (pNode.isRelayState && (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString()))
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString());
							}
							else
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
							}
						}
						else
						{
							// Purposes outside the button and keep families are looked up by their
							// own code.
							nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
						}
						break;
					// RELAY_CONTROL, MC_220 and any type not listed above share the RM_30L button
					// rules, without its ACTION_KEEP branch.
					case Const.eUnitType.RELAY_CONTROL:
					case Const.eUnitType.MC_220:
					default:
						if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString())
						{
							// Same timed-ON rule as for RM_30L: the break leaves the switch once
							// the plain ON entry is chosen.
							if (!pNode.isRelayState)
							{
								if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_ON_10SEC.ToString())
								{
									nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.ON.ToString());
									break;
								}
							}
							nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
						}
						else if (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString())
						{
							if (pNode.isRelayState && (pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eUnitRelayAction.BUTTON_OFF_10SEC.ToString()))
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == Const.eUnitRelayAction.OFF.ToString());
							}
							else
							{
								nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
							}
						}
						else
						{
							nodeCode3 = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
						}
						break;
					}
					// This test is on the purpose code alone, whatever the unit type. The
					// ACTION_KEEP purposes get io_toggle_time and unit_correction_value as format
					// arguments {0} and {1}. Every other purpose gets only io_toggle_time as {0}.
					if (pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_SEC_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_SEC_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_SEC_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_100MS_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_MIN_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC_SEC.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC_100MS.ToString() || pNode.nodePurpose.codeValue == Const.eRelayValdanorRM30L.ACTION_KEEP_10SEC_MIN.ToString())
					{
						// string.Format ignores arguments that the template does not use. An entry
						// such as plain OFF whose codeValue2 has no placeholders is therefore sent
						// unchanged.
						result = Common.FuncCommand.CommandControl485(pNode.mac_address, ExternalMethod.ToInt(pNode.unit_id), nodeCode3.codeValue, string.Format(nodeCode3.codeValue2, pNode.io_toggle_time, pNode.unit_correction_value), 0, pContext);
					}
					else
					{
						// For example, a codeValue2 of "{0}" with io_toggle_time 30 sends "30".
						result = Common.FuncCommand.CommandControl485(pNode.mac_address, ExternalMethod.ToInt(pNode.unit_id), nodeCode3.codeValue, string.Format(nodeCode3.codeValue2, pNode.io_toggle_time), 0, pContext);
					}
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Sends the entry keyed by the node's purpose code, with its codeValue2 formatted with
		/// pICToggleTime. The wait starts before the send, and only when pProgressBar is true. It
		/// runs with refresh false, so ControlComplete is not raised.
		/// </summary>
		public bool ProcessUnit485Relay_Toggle(Models.NodeUnit pNode, int pICToggleTime, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				System.Collections.Generic.List<Models.NodeCode> list = Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNode.eUnitType.ToString(), Const.eCodeTypeGroup.COMMAND);
				if (pProgressBar)
				{
					// The toggle time is multiplied by 100 to get the wait count, with a floor of
					// 1000. For example, 25 gives 2500 and 5 gives 1000.
					if (pICToggleTime < 10)
					{
						WaitProcess(1000, false);
					}
					else
					{
						WaitProcess(pICToggleTime * 100, false);
					}
				}
				Models.NodeCode nodeCode = list.Find((Models.NodeCode i) => i.subKey == pNode.nodePurpose.codeValue);
				result = Common.FuncCommand.CommandControl485(pNode.mac_address, ExternalMethod.ToInt(pNode.unit_id), nodeCode.codeValue, string.Format(nodeCode.codeValue2, pICToggleTime), 0, pContext);
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Sends the caller-chosen entry pNodeCode. The node's io_toggle_time is passed as the wait
		/// time handed to FuncCommand, and pWaitMiliseconds sets the local wait after a successful
		/// send.
		/// </summary>
		public bool ProcessUnit485Motor(Models.NodeUnit pNode, Models.NodeCode pNodeCode, int pWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				// The looked-up list is discarded here, but the call still runs and any exception
				// it throws still ends the method with false.
				_ = Common.FuncDictionary.InfoCodeGroupList(Const.eCodeType.CTRL_485_TYPE, pNode.eUnitType.ToString(), Const.eCodeTypeGroup.COMMAND);
				result = Common.FuncCommand.CommandControl485(pNode.mac_address, ExternalMethod.ToInt(pNode.unit_id), pNodeCode.codeValue, pNodeCode.codeValue2, pNode.io_toggle_time, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Channel-1 IR send, with the same send-then-wait pattern as ProcessIR.
		/// </summary>
		public bool ProcessUnitIR_CH1(Models.NodeUnit pNode, int pWaitMiliseconds = 0, bool pRefresh = true, bool pProgressBar = true, Android.Content.Context pContext = null)
		{
			bool result = false;
			try
			{
				result = Common.FuncCommand.IRControlCH1(pNode, pContext);
				if (result && pWaitMiliseconds > 0)
				{
					WaitProcess(pWaitMiliseconds, pRefresh, pProgressBar);
				}
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return result;
		}

		/// <summary>
		/// Updates a mode setting's flag through REST.DMLAutoMode and then always starts the wait,
		/// with refresh and progress both on. It returns true even when the update throws. An
		/// exception before WaitProcess skips the wait, so ControlComplete is then not raised.
		/// </summary>
		public bool ProcessEventUseFlag(Models.NodeModeSetting pNode, int pRefreshWait = 2500)
		{
			try
			{
				Tag = pNode;
				// Gateways of firmware type LORA_GW, GW_PC or NONE take the UpdateFlag_New path.
				// Any other type takes UpdateFlag.
				if (pNode.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || pNode.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || pNode.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
				{
					_ = pNode.eActionType;
					REST.DMLAutoMode.UpdateFlag_New(pNode);
				}
				else
				{
					REST.DMLAutoMode.UpdateFlag(pNode);
				}
				WaitProcess(pRefreshWait);
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return true;
		}

		/// <summary>
		/// Group counterpart of ProcessEventUseFlag, with the same firmware split, unconditional
		/// wait and constant true result.
		/// </summary>
		public bool ProcessEventUseFlagGroup(Models.NodeModeSetting pNode, int pRefreshWait = 2500)
		{
			try
			{
				Tag = pNode;
				if (pNode.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.LORA_GW || pNode.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.GW_PC || pNode.nodeGateway.eFirmwareVersionType == Const.eFirmwareType.NONE)
				{
					_ = pNode.eActionType;
					REST.DMLAutoMode.UpdateFlag_New_Group(pNode);
				}
				else
				{
					REST.DMLAutoMode.UpdateFlag_Group(pNode);
				}
				WaitProcess(pRefreshWait);
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
			return true;
		}

		/// <summary>
		/// Starts a new thread for each call and returns at once, so callers do not block. Several
		/// calls made close together run overlapping waits on the same dialog.
		/// </summary>
		private void WaitProcess(int pWaitMiliseconds, bool pRefresh = true, bool pProgressBar = true)
		{
			try
			{
				// The order of the three values must match the indexes that threadRefreshList
				// reads: 0 is the wait, 1 is refresh and 2 is the progress flag.
				object obj = new object[3] { pWaitMiliseconds, pRefresh, pProgressBar };
				mThread = new System.Threading.Thread(threadRefreshList);
				mThread.Start(obj);
			}
			catch (Exception ex)
			{
				Common.FuncLog.LogWrite(ex);
			}
		}

		/// <summary>
		/// Runs on the worker thread. It shows the dialog through the UI thread's
		/// SynchronizationContext, then counts iterations that each sleep at least 1 ms, then posts
		/// the completion step back to the UI thread.
		/// </summary>
		private void threadRefreshList(object args)
		{
			System.Array array = new object[3];
			array = (System.Array)args;
			try
			{
				int waitTime = (int)array.GetValue(0);
				bool refresh = (bool)array.GetValue(1);
				bool flag = (bool)array.GetValue(2);
				int num = 0;
				if (flag)
				{
					// Showing is posted rather than done here because the dialog belongs to the UI
					// thread. An error from Show is swallowed, so a failed show does not stop the
					// wait.
					Android.App.Application.SynchronizationContext.Post(delegate
					{
						if (mProgress == null)
						{
							// The dialog is rebuilt here because an earlier wait dismissed it and
							// set it to null. This rebuilt copy is also made non-cancelable.
							mProgress = new Android.App.ProgressDialog(mContext);
							mProgress.SetCancelable(false);
							mProgress.SetMessage("처리 중입니다.");
						}
						try
						{
							mProgress.Show();
						}
						catch (Exception)
						{
						}
					}, null);
				}
				// One count per iteration, so the wait is about waitTime milliseconds at best, and
				// longer when the sleeps overrun.
				while (true)
				{
					try
					{
						num++;
						// The dialog is dismissed after about 1000 counts even if the wait goes
						// on. For example, a wait of 2500 drops the dialog near count 1001 and
						// ends near count 2501.
						if (num > 1000 && mProgress != null && mProgress.IsShowing)
						{
							mProgress.Dismiss();
							mProgress = null;
						}
						if (num > waitTime)
						{
							break;
						}
					}
					catch (System.Threading.ThreadAbortException ex2)
					{
						Console.WriteLine(ex2.StackTrace);
						break;
					}
					catch (Exception)
					{
					}
					finally
					{
						System.Threading.Thread.Sleep(1);
					}
				}
				// Completion runs on the UI thread so ControlComplete handlers can update views.
				// The dialog is dismissed here too, in case the count ended before 1000.
				Android.App.Application.SynchronizationContext.Post(delegate
				{
					if (refresh)
					{
						this.ControlComplete?.Invoke(this, true);
					}
					if (mProgress != null && mProgress.IsShowing)
					{
						mProgress.Dismiss();
						mProgress = null;
					}
				}, null);
			}
			catch (Exception)
			{
				// If unpacking the arguments or posting fails, the dialog is dismissed here and
				// ControlComplete is not raised.
				if (mProgress != null && mProgress.IsShowing)
				{
					mProgress.Dismiss();
					mProgress = null;
				}
			}
		}
	}
}
