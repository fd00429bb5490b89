/*
 * TCP transport that works as a client or a server, chosen by the type string passed to Start. As
 * a client it connects with a one-second limit through Timeout.Connect, then a receive thread
 * raises OnRecvedBytes for each chunk read. As a server a listener thread wraps each accepted
 * socket in an AcceptUser with its own receive thread. Accepted forwards that user's events to
 * this object's events and drops the user from mUsers when it disconnects. Start must run before
 * Send or Stop.
 */
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Communication.Ethernet
{
	public class TCP : Common
	{
		public Socket mSocket;

		Thread mThdDataBring;
		Thread mThdServer;
		TcpListener mTcpListener;

		Byte[] mRecvedBuffer = new Byte[0];

		private String mType = String.Empty;
		private String mIP = String.Empty;
		private Int32 mPort;

		/// <summary>
		/// Created only in server mode by Start, so it stays null for a client.
		/// </summary>
		private List<AcceptUser> mUsers;

		public class AcceptUser : Common
		{
			public Socket mSocket;
			private Thread mThdRecive;

			public String IP { get; set; }
			public Int32 Port { get; set; }
			public String Name { get; set; }

			internal AcceptUser(Socket pSocket)
			{
				mSocket = pSocket;
				IP = mSocket.RemoteEndPoint.ToString().Split(':')[0];

				try
				{
					Port = Int32.Parse(mSocket.RemoteEndPoint.ToString().Split(':')[1]);
				}
				catch
				{ }
			}

			/// <summary>
			/// Each pass allocates a buffer of ReceiveBufferSize, receives into it and trims it to
			/// the bytes read. With a size of 8192 and 10 bytes arriving, handlers get a 10-byte
			/// array. A read of 0 bytes means the peer closed. The loop then closes the socket,
			/// clears IsConnected, raises OnDisConnected and exits. Chunks follow TCP reads, not
			/// message boundaries.
			/// </summary>
			private void AcceptConnect()
			{
				while (mSocket.Connected)
				{
					if (mSocket == null)
						break;

					if (!mSocket.Connected)
						break;
					Byte[] buffer = null;
					try
					{
						//서버에서 클라이언트 소켓의 수신 버퍼를 받음
						buffer = new Byte[mSocket.ReceiveBufferSize];
						//버퍼에 받은 데이타의 길이를 구함
						Int32 bytes = mSocket.Receive(buffer, 0, buffer.Length, 0);
						// Trimming happens before the zero check, so a closed peer yields an empty
						// array that is never delivered.
						Array.Resize(ref buffer, bytes);
						if (bytes <= 0)
						{
							if (mSocket != null)
								//연결이 끊어진것이므로 연결을 끊어냄
								if (mSocket.Connected)
								{
									mSocket.Shutdown(SocketShutdown.Both);
									mSocket.Close();
								}
							mSocket = null;
							IsConnected = false;
							if (OnDisConnected != null)
								OnDisConnected(this);
							break;
						}
						try
						{
							// Accepted attaches a handler before the thread starts. A handler
							// exception is logged here and the loop keeps receiving.
							OnRecvedBytes(this, buffer);
						}
						catch (Exception e)
						{
							Console.WriteLine(e.Message);
						}
					}
					catch (ThreadAbortException e)
					{
						Console.WriteLine(e.ToString());
						try
						{
							if (mSocket != null)
								//연결이 끊어진것이므로 연결을 끊어냄
								if (mSocket.Connected)
								{
									mSocket.Shutdown(SocketShutdown.Both);
									mSocket.Close();
								}

							mSocket = null;
							IsConnected = false;
							if (OnDisConnected != null)
								OnDisConnected(this);
						}
						catch (Exception ex)
						{
							Console.WriteLine("[ERROR] " + ex.Message);
						}
						break;
					}
					catch (Exception e)
					{
						Console.WriteLine(e.ToString());
						try
						{
							if (mSocket != null)
								//연결이 끊어진것이므로 연결을 끊어냄
								if (mSocket.Connected)
								{
									mSocket.Shutdown(SocketShutdown.Both);
									mSocket.Close();
								}
							mSocket = null;
							IsConnected = false;
							if (OnDisConnected != null)
								OnDisConnected(this);
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.Message);
						}
						break;
					}
				}
			}


			public void Close()
			{
				Stop();
			}

			/// <summary>
			/// Sends the whole array in one call. The count returned is not checked, and a failure
			/// is passed on to the caller.
			/// </summary>
			public override void Send(Byte[] pData)
			{
				try
				{
					int ret = mSocket.Send(pData);

					if (OnSendedBytes != null)
						OnSendedBytes(this, pData);
				}
				catch (Exception e)
				{
					throw e;
				}
			}

			/// <summary>
			/// Must run after handlers are attached, because receiving begins as soon as the thread
			/// starts.
			/// </summary>
			internal void Start()
			{
				try
				{
					mThdRecive = new Thread(new ThreadStart(AcceptConnect));
					mThdRecive.Start();
				}
				catch (Exception e)
				{
					throw e;
				}
			}

			internal void Stop()
			{
				try
				{
					if (mSocket != null)
					{
						//연결이 끊어진것이므로 연결을 끊어냄
						if (mSocket.Connected)
						{
							mSocket.Shutdown(SocketShutdown.Both);
							mSocket.Close();
						}

						mSocket = null;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
				}
			}

			/// <summary>
			/// These replace the base events, so the forwarding handlers added in Accepted are the
			/// ones this class raises.
			/// </summary>
			public override event RecvedBytes OnRecvedBytes = null;
			public override event SendedBytes OnSendedBytes = null;
			public override event DisConnected OnDisConnected = null;
		}


		public override event RecvedBytes OnRecvedBytes = null;
		public override event SendedBytes OnSendedBytes = null;
		public override event Connected OnConnected = null;
		public override event DisConnected OnDisConnected = null;

		/// <summary>
		/// Attaches the forwarding handlers before starting the user's thread so no early data is
		/// missed. It then adds the user to mUsers and raises OnConnected with the user, not this
		/// server, as sender. IsConnected is set true here and is not reset when a user leaves.
		/// </summary>
		private void Accepted(AcceptUser pUser)
		{
			try
			{
				// The sender passed on is the AcceptUser, so a subscriber can reply through that
				// user's Send.
				pUser.OnRecvedBytes += delegate (object sender, Byte[] e)
				{
					if (OnRecvedBytes != null)
					{
						OnRecvedBytes(sender, e);
					}

				};

				pUser.OnSendedBytes += delegate (object sender, Byte[] e)
				{
					if (OnSendedBytes != null)
						OnSendedBytes(sender, e);
				};

				// Forwards the disconnect first, then removes the user from mUsers under the same
				// lock that Stop uses.
				pUser.OnDisConnected += delegate (object sender)
				{
					try
					{
						if (OnDisConnected != null)
							OnDisConnected(sender);
					}
					catch { }

					lock (mUsers)
					try
					{
						AcceptUser i = mUsers.Find(delegate (AcceptUser _user)
						{
							return _user.Equals(sender);
						});

						if (i != null)
							mUsers.Remove(i);
					}
					catch { }
				};

				pUser.Start();
				mUsers.Add(pUser);
				IsConnected = true;

				if (OnConnected != null)
					OnConnected(pUser);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Reuses one buffer. It regrows the buffer if ReceiveBufferSize is larger, clears it,
		/// receives, and shrinks it to the bytes read. With a size of 4096 and 100 bytes read,
		/// handlers get a 100-byte array, and the next pass regrows it. When a read fills the whole
		/// buffer, the same array is cleared on the next pass, so a handler that keeps it must copy
		/// it.
		/// </summary>
		private void DataRecving()
		{
			Byte[] buffer;
			buffer = new Byte[mSocket.ReceiveBufferSize];

			try
			{
				//무한루프를 호출한다.
				while (mSocket.Connected)
				{
					try
					{
						//수신 버퍼의 길이가 프로그램 버퍼의 길이와 일치하지 않으면 수신 버퍼의 길이를 증가시킴
						if (mSocket.ReceiveBufferSize > buffer.Length)
						{
							Array.Resize(ref buffer, mSocket.ReceiveBufferSize);
						}
						//기존 Byte 배열을 초기화 한다.
						Array.Clear(buffer, 0, buffer.Length);

						//데이타를 수신받아  읽어들인 Byte수를 바이트 수만큼 배열에 저장함
						var bytes = mSocket.Receive(buffer, 0, buffer.Length, 0);

						//버퍼에 받은 데이타의 길이를 구함
						if (bytes != buffer.Length)
							Array.Resize(ref buffer, bytes);

						//클라이언트로 부터 받은 데이타가 있을경우
						if (bytes > 0)
						{
							if (OnRecvedBytes != null)
								OnRecvedBytes(this, buffer);
						}

						else
						{
							//클라이언트와의 연결이 끊어진것이므로 연결을 끊어냄
							if (mSocket != null)
								if (mSocket.Connected)
								{
									mSocket.Shutdown(SocketShutdown.Both);
									mSocket.Close();
								}

							// Clearing the thread field lets a later Start create a new receive
							// thread.
							mThdDataBring = null;
							IsConnected = false;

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
					catch (SocketException e)
					{
						Console.WriteLine(e.ToString());
						//연결이 끊어진것이므로 연결을 끊어냄
						if (mSocket != null)
							if (mSocket.Connected)
							{
								mSocket.Shutdown(SocketShutdown.Both);
								mSocket.Close();
							}

						IsConnected = false;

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
			catch (Exception e)
			{
				IsConnected = false;
				if (OnDisConnected != null)
					OnDisConnected(this);
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Start assigns mSocket only in client mode, so this is usable only by a connected client.
		/// </summary>
		public void SendFile(string pFileName)
		{
			try
			{
				mSocket.SendFile(pFileName);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// A payload larger than SendBufferSize is sent in chunks of that size with a 100 ms pause
		/// after each. With a size of 1024 and 2500 bytes, the chunks are 1024, 1024 and 452, and
		/// OnSendedBytes fires three times. Smaller payloads go out in a single call.
		/// </summary>
		public override void Send(Byte[] buffer)
		{
			base.Send(buffer);


			try
			{
				if (mSocket.SendBufferSize < buffer.Length)
				{
					Byte[] offset = new Byte[0];

					int cnt = 0;
					while (cnt < buffer.Length)
					{
						Array.Resize(ref offset, Math.Min(mSocket.SendBufferSize, buffer.Length - cnt));
						Array.Copy(buffer, cnt, offset, 0, offset.Length);
						mSocket.Send(offset);
						if (OnSendedBytes != null)
							OnSendedBytes(this, offset);
						Thread.Sleep(100);
						cnt += mSocket.SendBufferSize;
					}
				}
				else
				{
					mSocket.Send(buffer);
					if (OnSendedBytes != null)
						OnSendedBytes(this, buffer);
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// parms must be an object[] of six entries: IP string, port Int32, type string, Tx size
		/// Int32, Rx size Int32 and sleep Int32. A wrong type, such as a boxed long, throws
		/// InvalidCastException. A type starting with "Client" connects out. Anything else listens.
		/// </summary>
		public override void Start(object parms)
		{
			base.Start(parms);

			try
			{
				mIP = (string)((object[])parms)[0];
				mPort = (Int32)((object[])parms)[1];
				mType = (String)((object[])parms)[2];
				TxBufferSize = (Int32)((object[])parms)[3];
				RxBufferSize = (Int32)((object[])parms)[4];
				Sleep = (Int32)((object[])parms)[5];

				Type = "TCP";
				if (mType.StartsWith("Client"))
				{
					IPAddress ip = IPAddress.Parse(GetIPAddress(mIP));
					IPEndPoint ep = new IPEndPoint(ip, mPort);

					// Timeout.Connect uses RxBufferSize for both buffers. It throws
					// TimeoutException if there is no answer within 1000 ms, or the connect error
					// if the attempt fails.
					mSocket = Timeout.Connect(ep, 1000, RxBufferSize);

					if (mSocket.Connected)
					{

						// Ends any earlier receive thread so only one loop reads for this object.
						if (mThdDataBring != null)
							mThdDataBring.Abort();

						mThdDataBring = null;
						mThdDataBring = new Thread(new ThreadStart(DataRecving));
						mThdDataBring.Start();
						Thread.Sleep(100);

						IsConnected = true;

						if (OnConnected != null)
							OnConnected(this);
					}
					else
					{
						Console.WriteLine("AA");
					}
				}
				else
				{
					mUsers = new List<AcceptUser>();

					IPAddress ip = IPAddress.Any;
					// An empty or null IP listens on every local interface.
					if (mIP != null && mIP.Length > 0)
					{
						ip = IPAddress.Parse(mIP);
					}
					mTcpListener = new TcpListener(ip, this.mPort);
					mTcpListener.Start();
					mThdServer = new Thread(new ThreadStart(StartListener));
					mThdServer.Start();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public static string GetIPAddress(string pIP)
		{
			try
			{
				string[] pIPs = null;
				string[] ipAddr = new string[4];
				pIPs = pIP.Split('.');

				for (int i = 0; i < pIPs.Length; i++)
				{
					ipAddr[i] = Convert.ToInt16(pIPs[i]).ToString();
				}

				return string.Join(".", ipAddr);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// 열린 서버로 접속하는 클라이언트를 받아들이는 함수
		/// </summary>
		private void StartListener()
		{
			try
			{
				// Loops until AcceptSocket throws, for example after Stop stops the listener. The
				// thread then falls through and clears mThdServer.
				while (true)
				{
					//TMC 클라이언트로 부터 접속을 기다림
					Socket client = mTcpListener.AcceptSocket();
					client.NoDelay = true;
					// Both buffer sizes of an accepted socket come from TxBufferSize. RxBufferSize
					// is not used on this path.
					client.ReceiveBufferSize = TxBufferSize;
					client.SendBufferSize = TxBufferSize;

					AcceptUser user = new AcceptUser(client);
					Accepted(user);
				}
			}
			catch (ThreadAbortException e)
			{
				Console.WriteLine(e.ToString());
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			mThdServer = null;
		}

		/// <summary>
		/// A client aborts its receive thread and closes the socket. A server copies mUsers under
		/// the lock and stops each user outside it. This is needed because each user's disconnect
		/// handler removes entries from the same list. The server then stops the listener and
		/// clears the list.
		/// </summary>
		public override void Stop()
		{
			base.Stop();

			try
			{
				if (mType == "Client")
				{
					if (mThdDataBring != null)
						mThdDataBring.Abort();
					if (mSocket != null)
						if (mSocket.Connected)
						{
							mSocket.Shutdown(SocketShutdown.Both);
							mSocket.Close();
						}

					mThdDataBring = null;
					mSocket = null;
				}
				else
				{
					AcceptUser[] users;
					lock (mUsers)
						users = mUsers.ToArray();
					foreach (AcceptUser user in users)
					{
						try
						{
							user.Stop();
						}
						catch { }
					}

					if (mThdServer != null)
					{
						mTcpListener.Stop();
						mThdServer = null;
					}
					mUsers.Clear();
				}
			}
			catch (Exception e)
			{
				//클라이언트와의 연결이 끊어진것이므로 연결을 끊어냄
				if (mSocket != null && mSocket.Connected)
				{
					mSocket.Shutdown(SocketShutdown.Both);
					mSocket.Close();
				}

				mSocket = null;

				Console.WriteLine(e.ToString());
			}
		}
	}
}
