using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Communication.Ethernet
{
	/// <summary>
	/// A simple static class containing a modified static function from the Socket
	/// class that allows a timeout.
	/// </summary>
	internal class Timeout
	{
		/// <summary>
		/// Our Timeout Object.  If we time out, we can't get to the Socket from the
		/// async thread, so this just lets us know what happened.
		/// </summary>
		private static ManualResetEvent TimeoutObject
			= new ManualResetEvent(false);

		/// <summary>
		/// Attempt to connect to a remote endpoint.  If the endpoint does not respond
		/// within the timeout limit (in milliseconds, 1 second = 1000 milliseconds),
		/// then the function will throw a TimeoutException.
		/// </summary>
		/// <param name="pRemoteEndPoint">The remote endpoint to connect to.</param>
		/// <param name="pTimeoutMSec">The length of time to wait before throwing a
		/// TimeoutException.</param>
		/// <param name="pBufferSize">The send and receive buffer size of the socket.</param>
		/// <returns>If successful, returns a connected Socket object.</returns>
		public static Socket Connect(IPEndPoint pRemoteEndPoint, Int32 pTimeoutMSec, Int32 pBufferSize)
		{
			//Reset the ManualResetEvent Timeout Object
			TimeoutObject.Reset();
			// The wait handle, result flag and error are static and shared, so only one Connect
			// can use them at a time.
			socketexception = null;

			String IP = Convert.ToString(pRemoteEndPoint.Address);
			Int32 PORT = ((IPEndPoint)pRemoteEndPoint).Port;

			// Both buffer sizes take pBufferSize. NoDelay sends small writes immediately instead
			// of batching them.
			Socket socket = new Socket(pRemoteEndPoint.AddressFamily,
				SocketType.Stream, ProtocolType.Tcp);
			socket.NoDelay = true;
			socket.ReceiveBufferSize = pBufferSize;
			socket.SendBufferSize = pBufferSize;

			//Start the attempt to connect to the remote host.  When Connect hears
			//back from the remote host, it will run the CallBackMethod method
			//on another thread, and allow the code to continue operating here.
			socket.BeginConnect(pRemoteEndPoint, new AsyncCallback(CallBackMethod),
				socket);

			//Wait for the TimeoutMiliseconds, and then see if the CallBackMethod
			//has set our ManualResetEvent object.
			if (TimeoutObject.WaitOne(pTimeoutMSec, false))
			{
				//The CallBackMethod was called - the connection attempt succeeded or
				//failed before our timeout period elapsed.
				if (IsConnectionSuccessful)
				{
					//The CallBackMethod reported a successful connection, and our socket
					//is now connected.
					return socket;
				}
				else
				{
					// Rethrows the error captured by the callback, e.g. connection refused.
					throw socketexception;
				}
			}
			else
			{
				//Our method timed out - this probably represents an unreachable host
				//or port number that's being blocked

				//Close the socket
				socket.Close();

				//And throw a TimeoutException
				throw (new TimeoutException("TimeOut Exception"));
			}
		}

		/// <summary>
		/// This method is called by the AsyncCallback method
		/// </summary>
		/// <param name="asyncresult"></param>
		private static void CallBackMethod(IAsyncResult asyncresult)
		{
			try
			{
				// Cleared first so that a failure never shows a success left from an earlier call.
				IsConnectionSuccessful = false;
				Socket socket = asyncresult.AsyncState as Socket;

				if (socket != null)
				{
					// EndConnect throws if the connect failed; the catch keeps that exception for
					// Connect to rethrow.
					socket.EndConnect(asyncresult);
					IsConnectionSuccessful = true;
				}
			}
			catch (Exception ex)
			{
				IsConnectionSuccessful = false;
				socketexception = ex;
			}
			finally
			{
				//Signal to the Connect method that we've either connected
				// or timed out.
				TimeoutObject.Set();
			}
		}

		/// <summary>
		/// Connect reads these only after the callback has set the event.
		/// </summary>
		private static bool IsConnectionSuccessful = false;
		private static Exception socketexception;
	}
}
