/*
 * Base class for byte transports. It declares the receive, send, connect, disconnect and error
 * events, and shared settings such as buffer sizes and a sleep value. Start stores its argument in
 * Parameters, while Stop and Send do nothing here. Subclasses override the events and these
 * methods, and call the base members first.
 */
using System;

namespace Communication
{
	public class Common
	{
		public delegate void RecvedBytes(object sender, byte[] e);
		/// <summary>
		/// Events are virtual, so handlers added through a Common reference attach to the
		/// subclass's overriding event, which is the one the subclass raises.
		/// </summary>
		public virtual event RecvedBytes OnRecvedBytes = null;

		public delegate void SendedBytes(object sender, byte[] e);
		public virtual event SendedBytes OnSendedBytes = null;

		public delegate void Connected(object pSender);
		public virtual event Connected OnConnected = null;

		public delegate void DisConnected(object pSender);
		public virtual event DisConnected OnDisConnected = null;

		public delegate void Error(object sender, Exception e);
		public virtual event Error OnError = null;

		public object Parameters
		{
			get;
			set;
		}

		public string SessionName
		{
			get;
			set;
		}

		public string Type
		{
			get;
			set;
		}

		public string LogFilename
		{
			get;
			set;
		}

		public Int32 TxBufferSize
		{
			get;
			set;
		}

		public Int32 RxBufferSize
		{
			get;
			set;
		}

		public Int32 Sleep
		{
			get;
			set;
		}

		/// <summary>
		/// Subclasses call this first so Parameters holds the raw argument before they unpack it.
		/// </summary>
		public virtual void Start(object parms)
		{
			Parameters = parms;
		}

		public virtual void Stop()
		{
		}

		public virtual void Send(Byte[] buffer)
		{
		}

		/// <summary>
		/// Subclasses set this on connect and clear it on disconnect. It is not updated here.
		/// </summary>
		public Boolean IsConnected
		{
			get;
			set;
		}
	}
}
