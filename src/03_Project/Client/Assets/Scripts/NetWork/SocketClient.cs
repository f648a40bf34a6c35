/*
 * Keeps one TCP connection to the game server and moves length-prefixed binary messages over it.
 * connectServer connects and starts a background reader. The reader splits the stream into packets
 * and queues each as a ByteMessage under RES_LOCK, and the main thread takes them off with
 * getResponse. SendMessage writes a 4-byte prefix plus the body and registers the command with
 * ServerLoadingManager, so a loading overlay shows until the reply is dispatched. Close tears down
 * the socket and the reader.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using System.Net.NetworkInformation;
using System.Linq;

public class SocketClient : SingletonBase<SocketClient>

{
    private Socket _sc;
    private Thread _receiveThread;
    public long lastSendTime = 0;
    public int diffSendRecieve = 0;
    
    /// <summary>
    /// Written by SocketDispatcher when a PVP_SERVER_TIME message arrives: the long read from it
    /// divided by 1000.0, so 1500 becomes 1.5.
    /// </summary>
    public double serverTime;

    /// <summary>
    /// Guards responseList, which the reader thread appends to while the main thread removes from
    /// it.
    /// </summary>
    private object RES_LOCK = new object();
    /// <summary>
    /// Replaced with a new empty list on every successful connect, so responses still queued from
    /// an earlier connection are dropped.
    /// </summary>
    public List<ByteMessage> responseList;

    private int PACK_HEAD_LENTH = 4;


    private SocketClient() {}

    public bool IsConnected()
    {
        if (_sc != null && _sc.Connected)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Blocks the caller for up to 5000 ms. SocketInConnection is raised first so
    /// ServerLoadingManager shows its overlay. It is lowered by connectCallback when the attempt
    /// completes, or here on timeout.
    /// </summary>
    public void connectServer(String host, int port) 
    {
        ServerLoadingManager.SocketInConnection = true;

        IPAddress[] remoteAddress = Dns.GetHostAddresses(host);
        // The socket family follows only the first resolved address, though BeginConnect still
        // receives the whole list.
        if (remoteAddress[0].AddressFamily == AddressFamily.InterNetworkV6)
        {
            _sc = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
        }
        else
        {
            _sc = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        IAsyncResult result = _sc.BeginConnect(remoteAddress, port, new AsyncCallback(connectCallback), _sc);
        // A signalled wait means only that the attempt finished. A refused connection still starts
        // the reader, whose first check sees Connected false, closes the socket and exits.
        bool success = result.AsyncWaitHandle.WaitOne(5000, true);

        if (!success)
        {
            Close();
            ServerLoadingManager.SocketInConnection = false;
        }
        else
        {
            responseList = new List<ByteMessage>();
            _receiveThread = new Thread(this.ReceiveSocket);
            _receiveThread.IsBackground = true;
            _receiveThread.Start();
        }
    }

    /// <summary>
    /// Runs when the connect attempt completes, whether or not it connected, and only clears the
    /// connecting flag.
    /// </summary>
    private void connectCallback(IAsyncResult asyncConnect)
    {
        ServerLoadingManager.SocketInConnection = false;
        if (_sc.Connected)
        {
        }
    }


    /// <summary>
    /// cacheBodyByte lives across reads, so a packet split over two Receive calls is joined before
    /// parsing. Any exception, including a bad length from SplitPackage, closes the socket and ends
    /// the thread.
    /// </summary>
    private void ReceiveSocket()
    {     
        List<byte> cacheBodyByte = new List<byte>();
        while (true)
        {
            if (!_sc.Connected)
            {
                _sc.Close();
                break;
            }
            try
            {
                byte[] buffer = new byte[1024 * 64 - 1];
                int bufferLength = _sc.Receive(buffer);

                // Receive returns 0 when the peer has closed the connection.
                if (bufferLength <= 0)
                {
                    _sc.Close();
                    break;
                }

                byte[] currentBytes = new byte[bufferLength];
                Array.Copy(buffer, 0, currentBytes, 0, bufferLength);
                cacheBodyByte.AddRange(currentBytes.ToList());
                
                SplitPackage(cacheBodyByte);
            }
            catch (Exception e)
            {
                if (_sc != null)
                {
                    _sc.Close();
                }
                break;
            }           
        }
    }
    
    /// <summary>
    /// Parses every complete packet in the cache and removes only their bytes, keeping a trailing
    /// partial packet for the next read. A packet is a 4-byte length that counts itself, read in
    /// machine byte order, followed by a body that starts with a short command id. Example: with 10
    /// cached bytes and a prefix of 8, a 4-byte body is taken and startIndex becomes 8. The next
    /// prefix would need bytes 8 to 11, so the loop stops and 2 bytes stay cached.
    /// </summary>
    private void SplitPackage(List<byte> cacheByte)
    {
        byte[] bytesArr = cacheByte.ToArray();
        int processedArrLen = 0;
        int startIndex = 0;
        while (true)
        {
            byte[] arr ,header = new byte[PACK_HEAD_LENTH];
            int tempLen = startIndex + PACK_HEAD_LENTH;
            
            //粘包的长度  剩下的全是数据包头
            if (tempLen > bytesArr.Length)
            {
                break;
            }
            
            Array.Copy(bytesArr,startIndex,header,0,PACK_HEAD_LENTH);
            int packageLength = BitConverter.ToInt32( header, 0);
            // A length under 6 cannot hold the prefix plus the command id. Throwing makes
            // ReceiveSocket close the connection.
            if (packageLength < PACK_HEAD_LENTH + sizeof(short))
            {
                throw new FormatException("Invalid package length: " + packageLength);
            }
            
            //收到数据的长度 大于或等于读取的长度
            if ((bytesArr.Length-processedArrLen) >= packageLength)
            {
                int dataLen = packageLength - PACK_HEAD_LENTH;
                arr = new byte[dataLen];
                Array.Copy(bytesArr,tempLen,arr,0,dataLen);
                
                ByteMessage response = new ByteMessage(arr);
                // The leading short is kept in actId, which SocketDispatcher uses to route the
                // message.
                short actId = response.readShort();
                response.actId = actId;

                lock (RES_LOCK)
                {
                    //!!!the only place, call on non unity callback thread
                    responseList.Add(response);
                }
                //索引为 = 头索引 +当前包的长度 - 头长度
                startIndex = tempLen + packageLength - 4;
                //是为了减少循环的 因为是根据长度分割的 后面就不需要判断了
                processedArrLen += packageLength;
            }
            else
            {
                break;
            }
        }
        //判断是否有数据是多余的 切掉
        if (processedArrLen > 0)
        {
            cacheByte.RemoveRange(0,processedArrLen);
        }
    }



    /// <summary>
    /// Returns false only when there is no socket or it has dropped, and in the second case the
    /// socket is released. A send timeout or an exception still returns true. An exception also
    /// shows a retry dialog whose button sends the same message again.
    /// </summary>
    public bool SendMessage(ByteMessage bm)
    {
        if (_sc == null)
        {
            return false;
        }

        if (!_sc.Connected)
        {
            _sc.Close();
            _sc = null;
            return false;
        }

        try
        {
            // These ids are never registered as pending, so they raise no loading overlay and need
            // no matching removal.
            if (bm.actId != 0 && bm.actId != 9000 && bm.actId != CmdConstant.PVP_SERVER_TIME && bm.actId != 11012)
            {
                ServerLoadingManager.getInstance().AddServerCmd(bm.actId);
            }

            // The prefix carries bm.getLength() and exactly that many body bytes follow it, so
            // bytes of getData() past getLength() are not sent.
            byte[] head = SocketUtil.int2bytes(bm.getLength());
            byte[] data = bm.getData();
            byte[] buffer = new byte[head.Length + data.Length];
            Array.Copy(head, 0, buffer, 0, head.Length);
            Array.Copy(data, 0, buffer, head.Length, data.Length);
            // 发送实际长度
            int effect = head.Length + bm.getLength();
            IAsyncResult result = _sc.BeginSend(buffer, 0, effect, 0, new AsyncCallback(sendCallback), _sc);
            // On timeout the socket is closed, which the reader thread and IsConnected then pick
            // up.
            bool success = result.AsyncWaitHandle.WaitOne(5000, true);
            if (!success)
            {
                _sc.Close();
            }

            GameManager.getInstance().lastSocketTime = Time.time;
        }
        catch (Exception e)
        {
            // Undoes the registration above so the retry can register the command again without
            // being rejected as a duplicate.
            ServerLoadingManager.getInstance().RemoveServerCmd(bm.actId) ;

            string tip = ConfigDataModel.getInstance().GetBpWordById("tip_timeout_error2")+ "\n"+e.Message;
            MessageServerError error = MessageArgsFactory.CreateSrvErrorArg(tip,ExtensionFunction.GetLanguage("try_again"),    
                ()=>{
                    SendMessage(bm);
                });
            GameManager.DynamicWin.ShowServerModule(error);
            GameManager.CurrEvent.enabled = true;
        }

        return true;
    }

    /// <summary>
    /// Drops the oldest queued response; on an empty list RemoveAt(0) throws.
    /// </summary>
    public void removeResponseList()
    {
        lock (RES_LOCK)
        {
            responseList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns null when the queue is empty or was never created.
    /// </summary>
    public ByteMessage getResponse()
    {
        ByteMessage res = null;
        lock (RES_LOCK) {
            if(responseList!=null && responseList.Count>0) {
                res = responseList[0];
                responseList.RemoveAt(0);
            }
        }
        return res;
    }

    private void sendCallback(IAsyncResult asyncSend)
    {
    }

    /// <summary>
    /// Shutdown runs only on a still-connected socket. Clearing both fields afterwards makes
    /// IsConnected false and SendMessage return false until the next connectServer.
    /// </summary>
    public void Close()
    {
        if (_sc != null && _sc.Connected)
        {
            _sc.Shutdown(SocketShutdown.Both);
            _sc.Close();
        }
        if (_receiveThread != null)
        {
            try
            {
                _receiveThread.Abort();
            }
            catch (ThreadAbortException e)
            {
                Thread.ResetAbort();
            }
            catch (PlatformNotSupportedException)
            {
                // .NET has no Thread.Abort: the closed socket ends the receive loop
            }
        }
        _receiveThread = null;
        _sc = null;
    }
}
