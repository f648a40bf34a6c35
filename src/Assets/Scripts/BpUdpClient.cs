/*
 * Keeps one shared UDP link to the PvP server. connectServer opens the socket and starts a
 * background receive thread. SendMessage puts a length prefix on a ByteMessage and sends it, while
 * the receive thread cuts incoming bytes into messages queued in responseList. The receive thread
 * appends to that list and getResponse and removeResponseList take from its front, all under
 * RES_LOCK. A null _udp means disconnected: receive errors, send timeouts and Close reset it, and
 * the next SendMessage reconnects.
 */
using System.Collections.Generic;
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading;

public class BpUdpClient
{
	private UdpClient _udp;
	private IPEndPoint _ipEndpoint;
	
	public long lastSendTime;
	public int diffSendRecieve;
	public double serverTime;
	
	private object RES_LOCK = new object();
	public List<ByteMessage> responseList;
	
	private int PACK_HEAD_LENTH = 4;
	
	private static BpUdpClient instance;

	private Thread _receiveThread;
	
	private BpUdpClient()
	{
		
	}
	
	public static BpUdpClient GetInstance()
	{
		if (instance == null)
		{
			instance = new BpUdpClient();
		}
		return instance;
	}
	public bool  IsConnected ()
	{
		if(_udp != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool IsThreadAlive()
	{
		// Throws if called before connectServer or after Close, because the thread field is null
		// then.
		return _receiveThread.IsAlive;
	}
	
	public void connectServer()
	{
		_ipEndpoint = new IPEndPoint(IPAddress.Parse(GameManager.SERVER_PVP_IP),GameManager.SERVER_PVP_UDP_PORT);
		_udp = new UdpClient();
		_udp.Connect(_ipEndpoint);
		
		responseList = new List<ByteMessage>();
		
		_receiveThread = new Thread(ReceiveSocket);
		_receiveThread.IsBackground = true;
		_receiveThread.Start();
	}
	
	private void ReceiveSocket()
	{
		// Lives for the whole loop, so a frame split across datagrams is completed by the next
		// datagram.
		List<byte> cacheByte = new List<byte>();
		while (true)
		{
			try
			{
				byte [] PacketArray = _udp.Receive(ref _ipEndpoint);
				int len = PacketArray.Length;
				if (len <= 0)
				{
					_udp.Close();
					_udp = null;
					break;
				}
				byte[] packetBuf = new byte[len];
				Array.Copy(PacketArray, 0, packetBuf, 0, len);
				
				cacheByte.AddRange(packetBuf.ToList());
				
				SplitPackage(cacheByte);
			}
			catch (Exception)
			{
				// Any failure, including Close shutting the socket, ends the thread and nulls _udp
				// so IsConnected returns false.
				if (_udp != null)
				{
					_udp.Close();
					_udp = null;
				}
				break;
			}
		}
	}
	
	private void SplitPackage(List<byte> cacheByte)
	{
		byte[] array = cacheByte.ToArray();
		int cachePos = 0;
		int currentPos = 0;
		while (true)
		{
			byte[] headArray = new byte[PACK_HEAD_LENTH];
			int nextHeadPos = currentPos + PACK_HEAD_LENTH;
			
			if (nextHeadPos > array.Length)
			{
				break;
			}
			
			Array.Copy(array,currentPos,headArray,0,PACK_HEAD_LENTH);
			
			// The prefix counts the header too. A value of 10 yields a 6-byte message whose first
			// 2 bytes are the id and whose last 4 are the body.
			int lenth = BitConverter.ToInt32(headArray,0);
			
			// A length below header plus the 2-byte id can't describe a frame, so every buffered
			// byte is discarded.
			if (lenth < PACK_HEAD_LENTH + 2)
			{
				cacheByte.Clear();
				return;
			}
			
			if ((array.Length - cachePos) >= lenth)
			{
				int packetLenth = lenth - PACK_HEAD_LENTH;
				byte[] packetArray = new byte[packetLenth];
				
				Array.Copy(array,nextHeadPos,packetArray,0,packetLenth);
				// 封装消息
				
				ByteMessage bm = new ByteMessage(packetArray);
				
				short msg = bm.readShort();
				bm.actId = msg;
				
				lock (RES_LOCK)
				{
					responseList.Add(bm);
				}
				
				// Same as currentPos + lenth. currentPos and cachePos stay equal, and cachePos
				// marks how many bytes to drop from the cache.
				currentPos = nextHeadPos + lenth - 4;
				cachePos = cachePos + lenth;
			}
			else
			{
				break;
			}
		}
		// Only whole frames are removed; a trailing partial frame stays for the next datagram.
		if (cachePos > 0)
		{
			cacheByte.RemoveRange(0, cachePos);
		}
	}
	
	public void SendMessage(ByteMessage bm)
	{
		if (_udp == null)
		{
			// The message given on this call is not sent; only the connection is opened.
			connectServer ();
			return;
		}
		try 
		{
			byte [] size = SocketUtil.int2bytes(bm.getLength());
			
			byte [] message = bm.getData();
			
			byte [] sendMessage = new byte[size.Length + message.Length];
			
			Array.Copy(size, 0, sendMessage, 0,size.Length);
			
			Array.Copy(message, 0, sendMessage, size.Length, message.Length);
			
			int length = size.Length + bm.getLength();
			
			IAsyncResult ar = _udp.BeginSend (sendMessage, length, new AsyncCallback (sendCallback), _udp);
			// Blocks the caller for up to 5 s. On timeout the socket is dropped, so the next send
			// reconnects.
			bool success = ar.AsyncWaitHandle.WaitOne (5000, true);
			if(!success)
			{
				_udp.Close();
				_udp = null;
			}
		}
		catch (Exception ) 
		{
		}
	}
	
	public void removeResponseList()
	{
		lock (RES_LOCK) 
		{
			responseList.RemoveAt (0);
		}
	}
	
	public ByteMessage getResponse()
	{
		ByteMessage mes = null;
		lock (RES_LOCK) {
			if(responseList != null && responseList.Count > 0)
			{
				mes = responseList[0];
				responseList.RemoveAt(0);
			}
		}
		return mes;
	}
	
	private void sendCallback(IAsyncResult asyncSend) 
	{
	}      
	
	public void Close()
	{
		if (_udp != null)
		{
			_udp.Close();
		}
		if (_receiveThread != null)
		{
			try
			{
				_receiveThread.Abort();
			}
			catch (ThreadAbortException)
			{
				Thread.ResetAbort();
			}
			catch (PlatformNotSupportedException)
			{
			    // .NET has no Thread.Abort: the closed socket ends the receive loop
			}
		}
		_receiveThread = null;
		_udp = null;
	}
}
