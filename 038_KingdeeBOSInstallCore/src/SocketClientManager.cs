/*
 * Runs one TCP client connection. The constructor builds the socket from an IP string and a port.
 * Connect starts an asynchronous connect and blocks until OnConnect signals the shared
 * AutoResetEvent or 90 seconds pass. On success OnConnect creates the receive and send argument
 * objects and starts a receive loop, in which IO_Completed and ProcessReceive keep re-arming
 * ReceiveAsync on the same object and hand each chunk to ReciveCore. Results reach callers through
 * ReturnEvent, ReciveHand and OperHander, while any receive or send error ends in Disconnect,
 * which releases the socket and unhooks both argument objects.
 */
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Socket Client
    /// </summary>
    public class SocketClientManager
    {
        /// <summary>
        /// 基础缓冲区大小
        /// </summary>
        private const int BuffSize = 1024;

        /// <summary>
        /// 线程等待事件
        /// </summary>
        private AutoResetEvent autoConnectEvent = new AutoResetEvent(false);

        /// <summary>
        /// 客户端Socket
        /// </summary>
        private Socket clientSocket;

        /// <summary>
        /// 主机对象
        /// </summary>
        private IPEndPoint hostEndPoint;

        /// <summary>
        /// 发送事件
        /// </summary>
        private AlleTraSendSocketArgs sendEventArgs;

        /// <summary>
        /// 接收事件
        /// </summary>
        private AlleTraReciveSocketArgs receiveEventArgs;

        /// <summary>
        /// 回调信号事件
        /// </summary>
        public Action<string, string, int> OperHander;

        /// <summary>
        /// 连接是否存在
        /// </summary>
        public bool Connected
        {
            get
            {
                // Reads the live socket. After Disconnect, clientSocket is null, so this reports
                // false rather than throwing.
                return clientSocket != null && clientSocket.Connected;
            }
        }

        /// <summary>
        /// 连接标识，用此标识来是否发送后必须要接收信息
        /// </summary>
        private bool connected;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ip">主机IP地址</param>
        /// <param name="port">主机端口号</param>
        public SocketClientManager(string ip, int port)
        {
            // IPAddress.Parse throws on anything that is not a literal IP address, so host names
            // are rejected here. The parsed address family then picks IPv4 or IPv6 for the socket.
            hostEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            clientSocket = new Socket(hostEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        public SocketError Connect()
        {
            // obtains for the hostEndPoind
            var e = new SocketAsyncEventArgs();
            // OnConnect later copies this token onto the send object, so it must be the client
            // socket.
            e.UserToken = clientSocket;
            e.RemoteEndPoint = hostEndPoint;
            e.Completed += new EventHandler<SocketAsyncEventArgs>(OnConnect);

            // Try connecting in an asynchronous mode, if it returns true, it is running on an asynchronous mode.
            // If connect is successful, OnConnect method will in invoked.
            var willRaiseEvent = clientSocket.ConnectAsync(e);

            // Blocks the caller for up to 1000 * 90 = 90,000 ms until OnConnect calls Set. The
            // result of WaitOne is not checked, so a timeout also falls through to the status read
            // below.
            autoConnectEvent.WaitOne(1000 * 90);

            // Success here corresponds to the branch of OnConnect that built the send and receive
            // objects.
            return e.SocketError;
        }

        /// <summary>
        /// Runs when ConnectAsync completes. It records the outcome in connected and, only on
        /// success, prepares the receive and send objects before releasing the waiting Connect.
        /// </summary>
        private void OnConnect(object sender, SocketAsyncEventArgs e)
        {
            // 设置连接了服务器
            connected = (e.SocketError == System.Net.Sockets.SocketError.Success);

            if (connected)
            {
                Console.WriteLine("Connected To Server");

                // Connected successfully, ready to receive packets. After receiving, IO_Completed will be invoked.
                receiveEventArgs = new AlleTraReciveSocketArgs();
                // ProcessReceive casts this token back to Socket to re-arm each next receive, so
                // it has to be the connected client socket.
                receiveEventArgs.UserToken = clientSocket;
                receiveEventArgs.Completed += new EventHandler<SocketAsyncEventArgs>(IO_Completed);
                // ReciveHand forwards whatever the receive object raises on to OperHander.
                receiveEventArgs.ReturnEvent += ReciveHand;

                // One 1024-byte buffer is reused for every receive on this connection, so a
                // message longer than that arrives over several completions.
                receiveEventArgs.SetBuffer(new byte[BuffSize], 0, BuffSize);

                // Removing the dashes leaves a 32-character hex id, which the send object below
                // also takes so that both carry the same id.
                receiveEventArgs.Guid = Guid.NewGuid().ToString().Replace("-", "");
                receiveEventArgs.ConnectTime = DateTime.Now;
                receiveEventArgs.LastActive = DateTime.Now;

                if (e.RemoteEndPoint is System.Net.IPEndPoint)
                {
                    // EndIp is filled only when the remote end point is an IPEndPoint. It appears
                    // later in the incomplete-data log message.
                    receiveEventArgs.EndIp = ((System.Net.IPEndPoint)e.RemoteEndPoint).Address.ToString();
                }

                receiveEventArgs.ReInit();

                this.sendEventArgs = new AlleTraSendSocketArgs();
                this.sendEventArgs.UserToken = e.UserToken;
                this.sendEventArgs.Guid = receiveEventArgs.Guid;
                // The version values are copied after ReInit, so the send object gets whatever the
                // receive object holds at that point.
                this.sendEventArgs.ServerVersion = receiveEventArgs.ServerVersion;
                this.sendEventArgs.ClientVersion = receiveEventArgs.ClientVersion;
                this.sendEventArgs.Completed += new EventHandler<SocketAsyncEventArgs>(OnSendCompleted);
                this.sendEventArgs.LastActive = DateTime.Now;
                this.sendEventArgs.CreateTime = DateTime.Now;
                // The ReceiveAsync method begins an asynchronous operation to receive data from the server.
                var willRaiseEvent = e.ConnectSocket.ReceiveAsync(receiveEventArgs);
                // When ReceiveAsync finishes synchronously no Completed event fires, so the result
                // must be processed here directly.
                if (!willRaiseEvent)
                {
                    // The operation completed synchronously
                    ProcessReceive(receiveEventArgs);
                }
            }
            // Connect returns once this is set, so the send and receive objects exist by then.
            autoConnectEvent.Set();
        }

        /// <summary>
        /// 发送消息msg 参数1
        /// </summary>
        /// <param name="Msg"></param>
        /// <param name="SendParams"></param>
        public void SendMsg(string Msg, Dictionary<string, object> SendParams)
        {
            // sendEventArgs is set only by a successful OnConnect and is nulled by Disconnect.
            // This call therefore must come after a successful Connect and before any disconnect.
            sendEventArgs.Send(Msg, 1, SendParams);
        }

        /// <summary>
        /// 发送消息msg 参数2
        /// </summary>
        /// <param name="InTask"></param>
        /// <param name="SendParams"></param>
        public void SendHeartBitMsg(bool InTask, Dictionary<string, object> SendParams)
        {
            // Has the same precondition as SendMsg: it needs a send object created by a successful
            // connect.
            sendEventArgs.SendHeatBit(InTask, 1, SendParams);
        }

        /// <summary>
        /// 接收信息
        /// </summary>
        /// <param name="e"></param>
        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            try
            {
                // A read of zero bytes with Success means the remote side closed the connection.
                // That case and any socket error both take the else branch, which disconnects.
                if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
                {
                    Socket RecvSocket = (Socket)e.UserToken;
                    
                    int ReciveCount = e.BytesTransferred;

                    AlleTraReciveSocketArgs SRecvKArg = e as AlleTraReciveSocketArgs;
                    // Copies only the bytes actually received. For example, a 300-byte read into
                    // the 1024-byte buffer yields a 300-byte array taken from e.Offset.
                    byte[] t = new byte[e.BytesTransferred];
                    //取出接收到的字节
                    Array.Copy(e.Buffer, e.Offset, t, 0, e.BytesTransferred);

                    //解析数据
                    if (!SRecvKArg.ReciveCore(t))
                    {
                        //发送异常响应
                        SRecvKArg.ReInit();
                        // When ReciveCore returns false, the receive object is reset and the whole
                        // connection is dropped.
                        ProcessError(e);
                        return;
                    }
                    // Available counts bytes already buffered by the socket, so zero means this
                    // read drained everything that has arrived so far.
                    if (RecvSocket.Available == 0)//判断socket接收数据是否接收完毕
                    {
                        if (SRecvKArg.ReciveData.Count > 0)
                        {
                            // With nothing left waiting, any entries still in ReciveData count as
                            // an unfinished request, which is logged and ends the connection.
                            var errMsg = string.Format("socket传输完毕，但是请求数据未收取完成,来源{0}，发生时间{1}", SRecvKArg.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            Console.WriteLine(errMsg);
                            Kingdee.BOS.Log.Logger.Error("Socket", errMsg);
                            SRecvKArg.ReInit();
                            ProcessError(e);
                        }
                        else
                        {
                            // Resets the receive object before re-arming the receive on the same
                            // args and buffer.
                            SRecvKArg.ReInit();
                            //继续接收下一条数据
                            var willRaiseEvent = RecvSocket.ReceiveAsync(e);
                            if (!willRaiseEvent)
                            {
                                // No event follows a synchronous completion, so the next chunk is
                                // handled by calling ProcessReceive directly.
                                ProcessReceive(e);
                            }
                        }

                    }
                    else
                    {
                        //receive数据接收完毕，但是数据未结束需要继续接收数据
                        var willRaiseEvent = RecvSocket.ReceiveAsync(e);
                        // More bytes are waiting, so the receive is re-armed without ReInit.
                        // Whatever the receive object has gathered stays in place for the next
                        // chunk.
                        if (!willRaiseEvent)
                        {
                            ProcessReceive(e);
                        }
                    }
                }
                else
                {
                    ProcessError(e);
                }
            }
            catch (Exception ex)
            {
                // Any exception while handling a receive is written to the console and the logger,
                // and then closes the connection.
                Console.WriteLine(ex.Message);
                Kingdee.BOS.Log.Logger.Error("Socket", "ProcessReceive Error" + ex.Message);
                ProcessError(e);
            }
        }


        /// <summary>
        /// Relays the receive object's ReturnEvent to OperHander. When no handler is attached, the
        /// message is dropped.
        /// </summary>
        void ReciveHand(string guid, string retMsg, int version)
        {
            //处理回调
            if (this.OperHander != null)
            {
                this.OperHander(guid, retMsg, version);
            }
        }

        /// <summary>
        /// 发送信息，这里发送的是整个包不需要进行切包操作
        /// </summary>
        /// <param name="e"></param>
        private void ProcessSend(SocketAsyncEventArgs e)
        {
            // A successful send needs no follow-up. Only a failed one disconnects.
            if (e.SocketError != SocketError.Success)
            {
                ProcessError(e);
            }
        }

        private void IO_Completed(object sender, SocketAsyncEventArgs e)
        {
            // This is the completion handler of the receive object, and it dispatches on the
            // operation that just finished. Any operation other than Receive or Send throws.
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Receive:
                    ProcessReceive(e);
                    break;

                case SocketAsyncOperation.Send:
                    ProcessSend(e);
                    break;

                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive or send");
            }
        }

        private void OnSendCompleted(object sender, SocketAsyncEventArgs e)
        {
            SocketAsyncOperation lastOperation = e.LastOperation;
            switch (lastOperation)
            {
                case SocketAsyncOperation.Send:
                    // IsUse is reset to false before the outcome is checked, so it is cleared for
                    // failed sends too.
                    if (e is AlleTraSendSocketArgs)
                    {
                        (e as AlleTraSendSocketArgs).IsUse = false;

                        ProcessSend(e);
                    }
                    else
                    {
                        //无效的发送指令
                        //数据异常
                    }
                    break;
                default:
                    throw new ArgumentException("The last operation completed on the socket was not a receive or send");
            }
        }

        /// <summary>
        /// Every error path ends the whole connection, and the args are not inspected.
        /// </summary>
        private void ProcessError(SocketAsyncEventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // The receive side calls this as well once the socket shuts down, so only the first caller takes the socket.
            Socket socket = Interlocked.Exchange(ref clientSocket, null);
            // A null here means another call already took the socket, so there is nothing left to
            // release.
            if (socket == null)
            {
                return;
            }

            try
            {
                // Shuts down both send and receive operations.
                if (socket.Connected) socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception ex)
            {
                // Shutdown failures are logged and swallowed, so Close in the finally block still
                // runs.
                Kingdee.BOS.Log.Logger.Error("DisConnect", "Client DisConnect Error" + ex.Message, ex);
                // Throws if client process has already closed
            }
            finally
            {
                socket.Close();
                // Because clientSocket is already null, the Connected property also reads false
                // from here on.
                connected = false;

            }
            //释放资源
            if (receiveEventArgs != null)
            {
                // Removes the same handlers that OnConnect added, so a late completion on the
                // dropped objects no longer reaches this instance.
                receiveEventArgs.Completed -= new EventHandler<SocketAsyncEventArgs>(IO_Completed);
                receiveEventArgs.ReturnEvent -= this.ReciveHand;
                receiveEventArgs = null;
            }

            //释放资源
            if (this.sendEventArgs != null)
            {
                this.sendEventArgs.Completed -= new EventHandler<SocketAsyncEventArgs>(OnSendCompleted);
                this.sendEventArgs = null;
            }

            clientSocket = null;
        }

        #region IDisposable Members

        /// <summary>
        /// Closes the wait handle, closes the socket if it is still connected, and drops both
        /// argument objects. Unlike Disconnect, it does not unhook their handlers. Connect cannot
        /// be used afterwards, because waiting on the closed event throws.
        /// </summary>
        public void Dispose()
        {
            autoConnectEvent.Close();
            if (clientSocket != null && clientSocket.Connected)
            {
                clientSocket.Close();
            }

            this.sendEventArgs = null;
            this.receiveEventArgs = null;
        }

        #endregion IDisposable Members
    }
  
}
