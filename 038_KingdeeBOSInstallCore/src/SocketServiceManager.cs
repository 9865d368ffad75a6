/*
 * Runs a TCP listener that caps open connections with a semaphore: each accept takes a slot and
 * each close gives one back. Every accepted socket gets its own receive args object, registered in
 * ListClient under a dashless Guid. Its receive loop feeds bytes to ReciveCore and forwards the
 * ReturnEvent and HeartBitEvent it raises to OperHander and HeartBitOperHander. On first use per
 * Guid, SendMsg builds a send args object that shares the connection's socket and caches it in
 * ListSendArgs. Closing a connection shuts and closes the socket, removes both cached objects and
 * raises CloseSocketEvent with the client id; Stop closes the clients first and then the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Kingdee.BOS.Log;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Collections.Concurrent;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// socket 服务管理器。
    /// </summary>
    public class SocketServiceManager
    {
        //每个Socket服务，预分配2个{连接}对象，用于接收和发送数据

        private const int opsToPreAlloc = 2;    // 读, 写 (keepalive不需要用到buffer和SAEA对象)
        /// <summary>
        /// Used both as the semaphore size and as the listen backlog.
        /// </summary>
        private int _maxClient;    //限制最大的客户端数量
        /// <summary>
        /// Size of each connection's own receive buffer; one receive completion carries at most
        /// this many bytes, so a 3000-byte request arrives in at least three chunks.
        /// </summary>
        private int _bufferSize = 1024;
        private Socket _serverSock;
        /// <summary>
        /// Changed only through Interlocked, and read only for log text.
        /// </summary>
        private int _clientCount;
        /// <summary>
        /// One slot is taken before each AcceptAsync and given back in CloseClientSocket, so once
        /// _maxClient connections are open the accept loop waits until one closes.
        /// </summary>
        private Semaphore _maxAcceptedClients;
        /// <summary>
        /// ConcurrentBag is unordered, so a closing connection is taken out with TakeOut.
        /// </summary>
        public ConcurrentBag<AlleTraReciveSocketArgs> ListClient;
        /// <summary>
        /// Send args keyed by Guid; SendMsg adds one when it finds none for that Guid, and
        /// CloseClientSocket takes it out again.
        /// </summary>
        public ConcurrentBag<AlleTraSendSocketArgs> ListSendArgs;
        /// <summary>
        /// Called from ReciveHand with the connection Guid, the message text and the version that
        /// the receive args raised; nothing is called while it is null.
        /// </summary>
        public Action<string, string,int> OperHander;
        public Action<string, string, int> HeartBitOperHander;
        /// <summary>
        /// Raised with the token's ClientId after its receive args has been taken out of
        /// ListClient.
        /// </summary>
        public Action<string> CloseSocketEvent;

        public bool IsRunning { get; private set; }
        public IPAddress Address { get; private set; }
        public int Port { get; private set; }

        /// <summary>
        /// 默认构造
        /// </summary>
        /// <param name="listenPort">监听的端口号</param>
        /// <param name="maxClient">最大的客户端数量</param>
        public SocketServiceManager(int listenPort, int maxClient)
                    : this(GetListenAddress(), listenPort, maxClient)
        {
        }

        /// <summary>
        /// 监听地址：配置项 InstallSocketListenAddress（如 127.0.0.1），未配置时监听所有地址
        /// </summary>
        private static IPAddress GetListenAddress()
        {
            // A missing or blank setting listens on IPAddress.Any; a value that is not an IP
            // address makes IPAddress.Parse throw, so the constructor fails.
            string address = System.Configuration.ConfigurationManager.AppSettings["InstallSocketListenAddress"];
            return string.IsNullOrWhiteSpace(address) ? IPAddress.Any : IPAddress.Parse(address);
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="localEP">监听的端口</param>
        /// <param name="maxClient">最大的客户端数量</param>
        public SocketServiceManager(IPEndPoint localEP, int maxClient) : this(localEP.Address, localEP.Port, maxClient)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="localIPAddress">Ip地址</param>
        /// <param name="listenPort">监听端口</param>
        /// <param name="maxClient">最大的客户端数量</param>
        public SocketServiceManager(IPAddress localIPAddress, int listenPort, int maxClient)
        {
            this.Address = localIPAddress;
            this.Port = listenPort;
            // maxClient must be at least 1, because Semaphore rejects a maximum count below 1.
            this._maxClient = maxClient;

            // 这儿，有个限制，只允许MaxClient个客户端建立连接。 超过以后，就不允许建立新连接。
            _maxAcceptedClients = new Semaphore(_maxClient, _maxClient);
            this.ListClient = new ConcurrentBag<AlleTraReciveSocketArgs>();
            this.ListSendArgs = new ConcurrentBag<AlleTraSendSocketArgs>();
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        public void Start()
        {
            // Guarded by IsRunning, so a second Start while the service runs does nothing.
            if (!IsRunning)
            {
                IsRunning = true;
                // 创建Socket对象, 并监听端口
                // 这里，ip 为本机地址，port 为用户指定端口。
                var localEndPoint = new IPEndPoint(Address, Port);
                this._serverSock = new Socket(localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                if (localEndPoint.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    //设置IPv6下端口的服务是双栈的，可以同时支持IPv4和IPv6。双栈服务需要Windows VISTA或者Win7及之后的操作系统版本

                    this._serverSock.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, false);

                    // Binds to IPv6Any rather than the configured address, with dual stack on, so
                    // any IPv6 setting listens on every IPv4 and IPv6 interface for the port.
                    this._serverSock.Bind(new IPEndPoint(IPAddress.IPv6Any, localEndPoint.Port));
                }
                else
                {
                    this._serverSock.Bind(localEndPoint);
                }
                // 开始监听
                this._serverSock.Listen(_maxClient);

                // The StartAccept(null) call creates the one accept args object that every later
                // accept reuses.
                Console.WriteLine("Socket Service Is Start");

                //投递网络服务
                StartAccept(null);
            }
        }

        /// <summary>
        /// 终止服务
        /// </summary>
        public void Stop()
        {
            if (IsRunning)
            {
                IsRunning = false;
                // Walks the indexes from the top down; each CloseClientSocket takes its token out
                // of the bag, and a failure on one item is logged so the rest still close.
                var count = ListClient.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    try
                    {
                        var item = ListClient.ElementAt(i);
                        CloseClientSocket(item);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Socket", string.Format("CloseClientSocket Index {0} Fail", i) + ex.Message, ex);
                    }
                }

                // Closing the listener ends a pending AcceptAsync with an error, which
                // ProcessAccept ignores without posting another accept.
                this._serverSock.Close();
            }
        }

        // 以异步的方式 启动接受客户端连接的申请
        private void StartAccept(SocketAsyncEventArgs asyniar)
        {
            // The first call builds the args and hooks OnAcceptCompleted; later calls get the same
            // object passed back from ProcessAccept.
            if (asyniar == null)
            {
                asyniar = new SocketAsyncEventArgs();
                asyniar.Completed += new EventHandler<SocketAsyncEventArgs>(OnAcceptCompleted);
            }
            else
            {
                // AcceptAsync requires AcceptSocket to be null or unconnected, so the previous
                // client's socket is cleared here; that socket stays with its receive args.
                asyniar.AcceptSocket = null;   // 重用前，把Socket对象释放掉。                     
            }
            // Blocks the calling thread, which after the first accept is the thread that finished
            // the previous accept, until CloseClientSocket releases a slot.
            _maxAcceptedClients.WaitOne();// 若利用完了，则将等待下一个可利用的 客户端
            // False means the accept finished synchronously and Completed will not fire, so the
            // result is handled here.
            if (!this._serverSock.AcceptAsync(asyniar))
            {
                ProcessAccept(asyniar);
            }
        }

        /// <summary>
        /// 接受客户端连接完成时，触发该方法。 完成客户端连接的 操作。 
        /// </summary>
        private void OnAcceptCompleted(object sender, SocketAsyncEventArgs e)
        {
            ProcessAccept(e);
        }

        /// <summary>
        /// 接受客户端连接
        /// </summary>
        private void ProcessAccept(SocketAsyncEventArgs e)
        {
            // A failed accept, such as one ended when Stop closes the listener, falls through
            // without posting a new accept.
            if (e.SocketError == SocketError.Success)
            {
                Socket s = e.AcceptSocket; // 这个就是 连接到服务端的客户端

                if (s.Connected)
                {
                    AlleTraReciveSocketArgs userToken = null;
                    try
                    {
                        //并投递一个请求，接受客户数据
                        Interlocked.Increment(ref _clientCount);

                        //创建用户标示, 保存socket对象。 用于后续使用。

                        //异步接收数据
                        userToken = new AlleTraReciveSocketArgs();
                        // The accepted Socket is carried in UserToken; ProcessReceive and
                        // CloseClientSocket cast it back from there.
                        userToken.UserToken = s;
                        // OnIOCompleted dispatches this token's receive completions to
                        // ProcessReceive.
                        userToken.Completed += OnIOCompleted;
                        // The token's events reach the public handlers only through ReciveHand and
                        // HeartBitHand, which CloseClientSocket unhooks again.
                        userToken.ReturnEvent += ReciveHand;
                        userToken.HeartBitEvent += HeartBitHand;
                        // Each connection owns a fresh buffer; nothing is pooled or shared between
                        // connections.
                        userToken.SetBuffer(new byte[_bufferSize], 0, _bufferSize);
                        // 32 hex characters once the dashes are removed; SendMsg and
                        // CloseClientSocket use it to match send args to this connection.
                        userToken.Guid = System.Guid.NewGuid().ToString().Replace("-", "");
                        userToken.ConnectTime = DateTime.Now;
                        userToken.LastActive = DateTime.Now;
                        // EndIp stays unset when the remote end point is not an IPEndPoint.
                        if (e.RemoteEndPoint is IPEndPoint)
                        {
                            userToken.EndIp = (e.RemoteEndPoint as IPEndPoint).Address.ToString();
                        }
                        // Reset before the first receive, just as after each finished message.
                        userToken.ReInit();
                        // Registered before the first ReceiveAsync, so SendMsg can find the Guid
                        // as soon as a request arrives.
                        this.ListClient.Add(userToken);
                        var str = string.Format("客户 {0} 连入, 共有 {1} 个连接。发生时间：{2}", s.RemoteEndPoint.ToString(), _clientCount.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                        Logger.Info("Socket", str);
                        Console.WriteLine(str);

                        // False means data was already waiting and Completed will not fire, so
                        // ProcessReceive runs directly on this thread.
                        if (!s.ReceiveAsync(userToken))// 投递接收请求
                        {
                            ProcessReceive(userToken);
                        }
                    }
                    catch (SocketException ex)
                    {
                        // Only SocketException is caught here; the accept loop is still re-posted,
                        // so one failed client does not stop new connections.
                        var str = string.Format("客户 {0} 连入失败, 异常信息： {1} 。发生时间：{2}", s.RemoteEndPoint.ToString(), ex.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        Logger.Error("Socket", str, ex);
                        Console.WriteLine(str);
                    }
                    // 投递下一个接受请求
                    StartAccept(e);
                }
            }
        }

        private void ReciveHand(string guid, string retMsg, int version)
        {
            if (OperHander != null)
            {
                OperHander(guid, retMsg, version);
            }
        }

        private void HeartBitHand(string guid, string retMsg, int version) 
        {
            if (HeartBitOperHander != null)
            {
                HeartBitOperHander(guid, retMsg, version);
            }
        }

        /// <summary>
        /// Reuses the send args cached for this Guid, or else builds one from the matching receive
        /// args; it throws when no receive args has that Guid, for example after the connection
        /// closed.
        /// </summary>
        public void SendMsg(string Guid, string Msg, Dictionary<string, object> SendParams)
        {
            // Both lookups scan their bags linearly.
            var sendArgs = ListSendArgs.Where(c => c.Guid == Guid).FirstOrDefault();
            if (sendArgs == null)
            {
                var token = ListClient.Where(c => c.Guid == Guid).FirstOrDefault();
                if (token != null)
                {
                    sendArgs = new AlleTraSendSocketArgs();
                    sendArgs.ServerVersion = token.ServerVersion;
                    sendArgs.ClientVersion = token.ClientVersion;
                    sendArgs.EndIp = token.EndIp;
                    // The same Socket as the receive side, so sends and receives share one
                    // connection.
                    sendArgs.UserToken = token.UserToken;
                    sendArgs.Guid = Guid;
                    sendArgs.ClientId = token.ClientId;
                    sendArgs.LastActive = DateTime.Now;
                    sendArgs.CreateTime = DateTime.Now;
                    // OnSendCompleted clears IsUse and then runs ProcessSend.
                    sendArgs.Completed += OnSendCompleted;
                    ListSendArgs.Add(sendArgs);
                }
                else
                {
                    var strMsg = "回应操作失败," + Guid + "对应链接已经丢失";
                    Console.WriteLine(strMsg);
                    Logger.Error("Socket", strMsg, null);
                    // Logged and then thrown, so callers must handle a lost connection themselves.
                    throw new Exception(strMsg);
                }
            }
            sendArgs.LastActive = DateTime.Now;
            // Passes the ClientVersion copied when the send args was built; a later change on the
            // receive args is not seen here.
            sendArgs.Send(Msg, sendArgs.ClientVersion, SendParams);
        }

        #region 回调
        // 以异步的方式来发送数据
        private void ProcessSend(SocketAsyncEventArgs e)
        {
            // A successful send needs nothing more; a failed one closes the connection through the
            // public CloseClientSocket.
            if (e.SocketError == SocketError.Success)
            {
                Socket s = (Socket)e.UserToken;  // Send时不需要。
            }
            else
            {
                CloseClientSocket(e);
            }
        }

        // 以异步的方式, 接受客户端发来的数据
        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            try
            {
                // Zero bytes means the client closed its side; that case and any socket error both
                // close the connection.
                if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
                {
                    // 实际接受到的数据
                    Socket s = (Socket)e.UserToken;
                    int count = e.BytesTransferred;     // 这个值，即是客户端发送过来时候的总字节数的大小。
                    var token = e as AlleTraReciveSocketArgs;
                    // The bytes are copied out because the next ReceiveAsync reuses the same
                    // buffer.
                    byte[] retByte = new byte[e.BytesTransferred]; //接收到后立即将数据copy出来，否则e.BufferList 在future版本会被覆盖
                    Array.Copy(e.Buffer, e.Offset, retByte, 0, e.BytesTransferred);
                    // When ReciveCore returns false, the token is reset and the connection is
                    // dropped without posting another receive.
                    if (!token.ReciveCore(retByte))
                    {
                        token.ReInit();
                        CloseClientSocket(e);
                        return;
                    }
                    // No more bytes are queued in the socket at this moment, so the message is
                    // treated as finished; if ReciveData still holds bytes, the request counts as
                    // incomplete and the connection is closed.
                    if (s.Available == 0) // Available只针对Receive模式（同步或异步），即已排队的数据量
                    {
                        if (token.ReciveData.Count > 0)
                        {
                            var msg = string.Format("socket传输完毕，但是请求数据未收取完成,来源{0}，发生时间{1}", token.EndIp, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            Console.WriteLine(msg);
                            Logger.Error("Socket", msg, null);
                            token.ReInit();//数据接受失败，终止后续操作
                            CloseClientSocket(e);
                            return;
                        }
                        // Reset before the next receive so that the next message starts empty.
                        token.ReInit();
                        //继续接收。为什么要这么做呢？
                        //考虑这么一种情况：如果客户端连续发送很大的一个数据块，服务端会产生分包， 这样的情况下，如果没有投递一个新的接收请求。剩余的分包数据将无法读取。 因此，出此下策。 
                        //传输流数据,需要租程序框架区分,socket处理完成，那么继续开启后续线程
                        if (!s.ReceiveAsync(e))
                        {
                            // Synchronous completions are handled by recursion on this same
                            // thread.
                            ProcessReceive(e);
                        }
                    }
                    else
                    {
                        //继续接收。为什么要这么做呢？
                        //考虑这么一种情况：如果客户端连续发送很大的一个数据块，服务端会产生分包， 这样的情况下，如果没有投递一个新的接收请求。剩余的分包数据将无法读取。 因此，出此下策。 
                        //传输流数据,需要租程序框架区分,socket没有处理完成
                        if (!s.ReceiveAsync(e))
                        {
                            // This branch skips ReInit, so the token's collected data carries into
                            // the next chunk; for example, when 1500 bytes are sent, the first
                            // 1024 are held here until the remaining 476 arrive.
                            ProcessReceive(e);
                        }
                    }
                }
                else
                {
                    CloseClientSocket(e);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from ReciveCore, is logged and closes the
                // connection.
                Console.WriteLine(ex.Message);
                Logger.Error("Socket", "ProcessReceive Error" + ex.Message, null);
                CloseClientSocket(e);
            }
        }

        private void OnIOCompleted(object sender, SocketAsyncEventArgs e)
        {
            // Hooked only on receive args; an operation outside the three listed throws on the
            // completing thread.
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Accept:
                    ProcessAccept(e);
                    break;
                case SocketAsyncOperation.Receive:
                    ProcessReceive(e);
                    break;
                case SocketAsyncOperation.Send:
                    ProcessSend(e);
                    break;
                default:
                    {
                        throw new ArgumentException("The last operation completed on the socket was not a receive or send");
                    }
            }
        }

        private void OnSendCompleted(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Send:
                    // Only send args are handled; IsUse is cleared before ProcessSend, so the
                    // object reads as free even when the send failed.
                    if (e is AlleTraSendSocketArgs)
                    {
                        (e as AlleTraSendSocketArgs).IsUse = false;
                        ProcessSend(e);
                    }
                    break;
                default:
                    {
                        throw new ArgumentException("The last operation completed on the socket was not a receive or send");
                    }
            }
        }
        #endregion

        /// <summary>
        /// 关闭Socket服务
        /// </summary>
        /// <param name="e"></param>
        public void CloseClientSocket(SocketAsyncEventArgs e)
        {
            try
            {
                // RemoteEndPoint throws once the socket is disposed, so the catch falls back to a
                // log line without the address.
                var str = string.Format("客户 {0} 断开连接!发生时间{1}", (e.UserToken as Socket).RemoteEndPoint.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                Logger.Info("Socket", str);
                Console.WriteLine(str);
            }
            catch
            {
                var str = string.Format("有客户断开连接!发生时间{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                Logger.Info("Socket", str);
                Console.WriteLine(str);
            }
            // For both receive args and send args, this is the connection's socket.
            Socket s = e.UserToken as Socket;

            CloseClientSocket(s, e);
        }

        private void CloseClientSocket(Socket s, SocketAsyncEventArgs e)
        {
            try
            {
                // Shutdown runs only while the socket is connected and any error is just logged;
                // the Close in finally runs either way.
                if (s.Connected)
                {
                    s.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception ex) {

                Logger.Error("DisConnect", "Server DisConnect Error" + ex.Message, ex);
            }
            finally
            {
                //释放掉socket对象, 及其它占用的相关资源，如事件等。
                s.Close();
            }

            // Every call, for receive or send args, lowers the count and frees one accept slot,
            // waking a StartAccept that waits in WaitOne.
            Interlocked.Decrement(ref _clientCount);
            _maxAcceptedClients.Release();// 用于接受新的连接，以替代之前等待一个可利用的客户端连接对象。

            // Bag cleanup runs only for receive args: the send args with the same Guid is taken
            // out and unhooked first, then the receive args itself.
            if (e is AlleTraReciveSocketArgs)
            {
                var token = e as AlleTraReciveSocketArgs;
                var sendArgs = ListSendArgs.Where(c => c.Guid == token.Guid).FirstOrDefault();
                if (sendArgs != null)
                {
                    sendArgs = TakeOut(ListSendArgs, sendArgs);
                    if (sendArgs != null)
                    {
                        sendArgs.Completed -= OnSendCompleted;
                        sendArgs = null;
                    }
                }
                // TakeOut returns null when the token was already removed, so CloseSocketEvent and
                // the unhooking run only for the call that removed it.
                token = TakeOut(ListClient, token);
                //删除
                if (token != null)
                {
                    if (CloseSocketEvent != null)
                    {
                        CloseSocketEvent(token.ClientId);
                    }

                    token.Completed -= OnIOCompleted;
                    token.ReturnEvent -= ReciveHand;
                    token.HeartBitEvent -= HeartBitHand;
                    token = null;
                }
            }
        }

        /// <summary>
        /// Removes this connection's own item (TryTake alone would take any item of the unordered bag);
        /// null when it is not there.
        /// </summary>
        private static T TakeOut<T>(ConcurrentBag<T> bag, T item) where T : class
        {
            // Takes items until it reaches the wanted one, then puts the others back: for a bag
            // {A, B, C} and item B, taking C and then B re-adds C and returns B. When the item is
            // absent, the bag is emptied and refilled and null is returned. Items are briefly
            // missing from the bag while this runs, so a concurrent Where lookup can miss them.
            var others = new List<T>();
            T taken;
            while (bag.TryTake(out taken) && taken != item)
            {
                others.Add(taken);
            }
            others.ForEach(bag.Add);
            return taken == item ? item : null;
        }

        /// <summary>
        /// Stops the service; SocketExceptions from Stop are swallowed, and the disposed flag lets
        /// only the first call take effect.
        /// </summary>
        public void Dispose()
        {
            //必须为true
            Dispose(true);
            //通知垃圾回收机制不再调用终结器（析构器）
            GC.SuppressFinalize(this);
        }

        //非託管資源是否已经被釋放
        private bool disposed = false;
        //参数disposing表示是不是显式的释放  
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)//只有在第一次调用才是有效的  
            {
                if (disposing)//为真时释放掉所有的资源  
                {
                    try
                    {
                        this.Stop();
                        if (_serverSock != null)
                        {
                            // Stop has already closed the listener if the service was running;
                            // this only drops the reference.
                            _serverSock = null;
                        }
                    }
                    catch (SocketException)
                    {
                    }
                }
                disposed = true;
            }
        }
    }
}
