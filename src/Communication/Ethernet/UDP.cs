/*
 * UDP transport bound to an OS-chosen port on all local interfaces. One receive thread raises
 * OnRecvedBytes for each datagram. It closes the socket and raises OnDisConnected on the first
 * receive error. Send targets the IP and port given to Start(object), or an explicit endpoint.
 * Calling either Start again closes the old socket, waits for the old loop to exit and binds a new
 * socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Communication.Ethernet
{
	public class UDP : Common
	{
		UdpClient mSocket;
		Thread mThdDataBring;

		private Byte[] mRecvedBuffer = new Byte[0];

		private String mIP = String.Empty;
		private Int32 mPort;

		/// <summary>
		/// Starts as Any:0 for binding. Each Receive then overwrites it with the sender of the
		/// latest datagram.
		/// </summary>
		public IPEndPoint clientPoint;

		public String RemoteIP { get; set; }
		public Int32 RemotePort { get; set; }

		public override event RecvedBytes OnRecvedBytes = null;
		public override event SendedBytes OnSendedBytes = null;
		public override event Connected OnConnected = null;
		public override event DisConnected OnDisConnected = null;

		/// <summary>
		/// Does not set mIP or mPort, so the one-argument Send keeps using whatever Start(object)
		/// stored last, or empty and 0.
		/// </summary>
		public void Start()
		{
			try
			{
				// A second Start closes the previous socket and waits for its receive loop to end,
				// then binds a new socket and starts a new receive thread.
				Thread oldThread = mThdDataBring;
				if (mSocket != null)
					mSocket.Close();
				if (oldThread != null && oldThread != Thread.CurrentThread)
					oldThread.Join();

				clientPoint = new IPEndPoint(IPAddress.Any, 0);
				mSocket = new UdpClient(clientPoint);

				// The old loop clears mThdDataBring when its socket is closed, so after the Join
				// above a fresh thread is created.
				if (mThdDataBring == null)
				{
					mThdDataBring = new Thread(new ThreadStart(DataRecving));
					mThdDataBring.Start();
				}
				if (OnConnected != null)
					OnConnected(this);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// parms must be an object[] of five entries: IP string, port Int32, Tx size, Rx size and
		/// sleep. Unlike TCP it has no type entry. The sizes and sleep are stored but not applied
		/// to the socket here.
		/// </summary>
		public override void Start(object parms)
		{
			base.Start(parms);

			try
			{
				mIP = (String)((Object[])parms)[0];
				mPort = (Int32)((Object[])parms)[1];
				TxBufferSize = (Int32)((Object[])parms)[2];
				RxBufferSize = (Int32)((Object[])parms)[3];
				Sleep = (Int32)((Object[])parms)[4];

				Thread oldThread = mThdDataBring;
				if (mSocket != null)
					mSocket.Close();
				if (oldThread != null && oldThread != Thread.CurrentThread)
					oldThread.Join();

				clientPoint = new IPEndPoint(IPAddress.Any, 0);
				mSocket = new UdpClient(clientPoint);

				if (mThdDataBring == null)
				{
					mThdDataBring = new Thread(new ThreadStart(DataRecving));
					mThdDataBring.Start();
				}
				if (OnConnected != null)
					OnConnected(this);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Blocks on each datagram. Any exception, including the socket being closed by Start or
		/// Stop, ends the loop after closing the socket, clearing the thread field and raising
		/// OnDisConnected.
		/// </summary>
		private void DataRecving()
		{
			while (true)
			{
				try
				{
					Byte[] data = mSocket.Receive(ref clientPoint);
					if (OnRecvedBytes != null)
					{
						Console.WriteLine(clientPoint.Address.ToString());
						OnRecvedBytes(this, data);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString()); mSocket.Close();
					mThdDataBring = null;

					if (OnDisConnected != null)
						try
						{
							OnDisConnected(this);
						}
						catch
						{
						}
					break;
				}
			}
		}

		public override void Send(Byte[] buffer)
		{
			base.Send(buffer);

			try
			{
				mSocket.Send(buffer, buffer.Length, mIP, mPort);
				if (OnSendedBytes != null)
					OnSendedBytes(this, buffer);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Only the first bytes entries are sent, but OnSendedBytes receives the whole array.
		/// </summary>
		public void Send(Byte[] buffer, int bytes, System.Net.IPEndPoint endpoint)
		{
			base.Send(buffer);

			try
			{
				mSocket.Send(buffer, bytes, endpoint);
				if (OnSendedBytes != null)
					OnSendedBytes(this, buffer);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Aborts the receive thread and closes the socket. mSocket keeps the closed instance, so a
		/// later Start closes it again before binding anew.
		/// </summary>
		public override void Stop()
		{
			base.Stop();

			try
			{
				if (mThdDataBring != null)
					mThdDataBring.Abort();
				if (mSocket != null)
				{
					mSocket.Close();
				}

				mThdDataBring = null;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
		}
	}
}
