/*
 * Runs a self-hosted HttpListener and routes each request to a handler chosen by URL path suffix.
 * Start launches WaitForRequest asynchronously and returns once the listener is listening.
 * WaitForRequest registers the HostUrl prefixes, then loops on GetContext and hands each context
 * to AcceptRequest on a separate asynchronous call. AcceptRequest gets a handler from
 * CreateHandler, lets it write the reply and closes the response, answering 404 when no suffix
 * matches. Handlers are cached per type in a static dictionary shared by every HttpService
 * instance. Stop ends the accept loop by stopping and clearing the listener.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 自建HTTP监听服务
    /// </summary>
    public class HttpService
    {
        /// <summary>
        /// Created on the background thread by WaitForRequest and read by Start and Stop from other
        /// threads; null before start and after Stop.
        /// </summary>
        private HttpListener listerner;

        //定义请求处理器
        private static Dictionary<Type, HttpHandlerBase> instances = new Dictionary<Type, HttpHandlerBase>();

        /// <summary>
        /// HttpHandles
        /// </summary>
        public System.Func<CommonHttpRequest, CommonHttpResponse> DepHander;

        /// <summary>
        /// hostUrl
        /// </summary>
        public List<string> HostUrl
        {
            // Must be set before Start. Each entry becomes a listener prefix, and HttpListener
            // requires prefixes to end with "/".
            get;
            set;
        }

        public void Start()
        {
            //开始异步侦听
            Action run = () => {WaitForRequest();};
            // Polls every 10 ms. Once the listener reports IsListening, Start returns while the
            // accept loop keeps running. If WaitForRequest throws first, for example on an invalid
            // prefix, the async call completes, the loop exits and EndInvoke rethrows that
            // exception to the caller.
            IAsyncResult ar = run.BeginInvoke(null, null);
            while (!ar.AsyncWaitHandle.WaitOne(10))
            {
                if (this.listerner != null && this.listerner.IsListening)
                {
                    return;
                }
            }
            run.EndInvoke(ar);
        }

        public void Stop()
        {
            if (this.listerner != null)
            {
                // Stopping makes the blocked GetContext throw. The loop logs it, then sees the
                // listener is null or not listening and breaks.
                this.listerner.Stop();
                this.listerner.Close();
                this.listerner = null;
            }
        }

        #region Private Methods
        /// <summary>
        /// 接受请求
        /// </summary>
        private void WaitForRequest()
        {
            listerner = new HttpListener();
            // A null HostUrl or a duplicate or malformed prefix throws here, before the listener
            // starts, and reaches the caller of Start.
            foreach (string item in this.HostUrl)
            {
                listerner.Prefixes.Add(item);
            }
            listerner.Start();
            string flagText = string.Format("WebServer Start Successed with:{0}", string.Join("|", this.HostUrl));
            Logger.Info("httpHost", flagText);

            Console.WriteLine(flagText);
            while (true)
            {
                try
                {
                    //已销毁则退出
                    if (listerner != null && listerner.IsListening)
                    {
                        // Blocks until a request arrives.
                        HttpListenerContext ctx = listerner.GetContext();
                        //异步调用
                        Action<HttpListenerContext> task = (cx) =>
                        {
                            try
                            {
                                //接受请求
                                AcceptRequest(ctx);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("httpHost", string.Format("Fail to AcceptRequest:{0}", ex.Message), ex);
                            }
                        };
                        // Running the request asynchronously lets the loop return to GetContext at
                        // once; the callback does nothing.
                        task.BeginInvoke(ctx, new AsyncCallback(AcceptRequestCallback), null);
                    }
                    else
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("httpHost", string.Format("Fail to create process task:{0}", ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// 处理请求
        /// </summary>
        /// <param name="ctx"></param>
        private void AcceptRequest(HttpListenerContext ctx)
        {
            string host = "";
            string method = "";
            string path = "";
            string remoteIp = "";
            try
            {
                host = ctx.Request.UserHostAddress;
                method = ctx.Request.HttpMethod;
                path = ctx.Request.Url.AbsolutePath;
                remoteIp = ctx.Request.RemoteEndPoint.ToString();
                Logger.Info("httpHost", string.Format("Begin {0} {1} {2} {3} {4} {5} {6} {7}", host, method, path, remoteIp.ToString(), -1, "", -1, -1));
                HttpHandlerBase handle = CreateHandler(ctx);
                if (handle != null)
                {
                    // Handlers write the body but do not close it; Close here completes the reply.
                    handle.Process(ctx);
                    ctx.Response.Close();

                }
                else
                {
                    //构造返回数据 资源不存在
                    ctx.Response.StatusCode = 404;
                    Logger.Error("httpHost", string.Format("{0} {1} {2} {3} {4} {5}", host, method, path, remoteIp, 404, "Can't Init Handle Process"));
                    ctx.Response.Close();
                }
            }
            catch (HttpListenerException httpListenerException)
            {
                //构造返回数据 客户端在数据未传输过来时 断开连接
                ctx.Response.StatusCode = 501;
                // Only error code 995 is logged; other listener errors set the status without a
                // log entry.
                if (httpListenerException.ErrorCode == 995)
                {
                    //操作已中止
                    Logger.Error("httpHost", string.Format("{0} {1} {2} {3} {4} {5}", host, method, path, remoteIp, httpListenerException.ErrorCode, httpListenerException.Message),
                        httpListenerException);
                }


            }
            catch (Exception ex)
            {
                //构造返回数据 程序出错了
                ctx.Response.StatusCode = 500;
                // The logged status is the 500 just set.
                Logger.Error("httpHost", string.Format("{0} {1} {2} {3} {4} {5}", host, method, path, remoteIp, ctx.Response.StatusCode, ex.Message), ex);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// 创建处理器
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private HttpHandlerBase CreateHandler(HttpListenerContext ctx)
        {
            HttpHandlerBase handle = null;
            // The three suffix tests are separate ifs, not else-if, so a later match would replace
            // an earlier one. For example, /api/CDPService.dep matches only the first test, and
            // any path ending in "common" (such as /x.common) gets CommonHostHander.
            if (ctx.Request.Url.AbsolutePath.EndsWith("CDPService.dep", StringComparison.CurrentCultureIgnoreCase))
            {
                handle = GetHandler<DeployHostHander>();
                if (this.DepHander != null)
                {
                    // Handlers are cached in a static dictionary, so this delegate is stored on
                    // the shared instance. When DepHander is null, the delegate set earlier stays
                    // in place.
                    handle.RequestHander = this.DepHander;
                }
            }
            if (ctx.Request.Url.AbsolutePath.EndsWith("GetDeployVersion.dep", StringComparison.CurrentCultureIgnoreCase))
            {
                handle = GetHandler<GetDeployVersionHander>();
            }
            if (ctx.Request.Url.AbsolutePath.EndsWith("common", StringComparison.CurrentCultureIgnoreCase))
            {
                handle = GetHandler<CommonHostHander>();
                if (this.DepHander != null)
                {
                    handle.RequestHander = this.DepHander;
                }
            }
            return handle;
        }

        /// <summary>
        /// 获取处理器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static HttpHandlerBase GetHandler<T>() where T : HttpHandlerBase
        {
            // Fast path without the lock: an existing reusable instance is returned directly.
            HttpHandlerBase handler = default(T);
            //存在 则直接重用 返回
            if (instances.ContainsKey(typeof(T)))
            {
                handler = instances[typeof(T)];
                if (handler.IsReusable)
                {
                    return handler;
                }
            }
            //不存在 则构造实例 放入容器
            bool lockWasTaken = false;
            Dictionary<Type, HttpHandlerBase> obj = null;
            try
            {
                // Same pattern as a lock statement: lockWasTaken records whether the monitor was
                // acquired, so finally releases it only in that case.
                System.Threading.Monitor.Enter(obj = instances, ref lockWasTaken);
                // Checked again under the lock so two threads that both missed the fast path
                // create only one instance per type.
                if (instances.ContainsKey(typeof(T)))
                {
                    handler = instances[typeof(T)];
                }
                else
                {
                    // Requires T to have a public parameterless constructor, which all handlers
                    // here have.
                    handler = Activator.CreateInstance<T>();
                    instances.Add(typeof(T), handler);
                }
            }
            finally
            {
                if (lockWasTaken)
                {
                    System.Threading.Monitor.Exit(obj);
                }
            }
            return handler;
        }

        /// <summary>
        /// 之后回调
        /// </summary>
        /// <param name="ar"></param>
        private static void AcceptRequestCallback(IAsyncResult ar)
        {

        }
        #endregion
    }
}
