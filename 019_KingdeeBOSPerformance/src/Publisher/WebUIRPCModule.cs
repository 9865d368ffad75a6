/*
 * HTTP module that opens an RpcPerfTransaction when a request for the bill, index or main page
 * begins and ends it when the request ends. The transaction comes from PerfTransContainer, so it
 * belongs to the request's thread and is reused if one is already open there. The module keeps it
 * in an instance field between the two events. Unlike PerfTransactionModule, no configuration
 * setting switches it off. Failures at either end are reported through
 * PerformanceExceptionManager.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    /*
     * 在Web站点中触发WebUI请求的website、list等页面，与RPC拦截模块，分开简单处理
     */
    /// <summary>
    /// Represents the class that provides performance monitor fro WebUI site
    /// </summary>
    public class WebUIRPCModule : IHttpModule
    {
        private HttpApplication _httpApp;
        
        /// <summary>
        /// Held from BeginRequest to EndRequest, and cleared once the request has ended it.
        /// </summary>
        private ILoopbackAdvisor trans;

        /// <summary>
        /// Initiate memebers
        /// </summary>
        /// <param name="httpApp"></param>
        public void Init(HttpApplication httpApp)
        {
            _httpApp = httpApp;
            httpApp.BeginRequest += new EventHandler(OnBeginRequest);
            httpApp.EndRequest += new EventHandler(OnEndRequest);
        }

        /// <summary>
        /// A new dictionary is built each time this is read.
        /// </summary>
        private static Dictionary<string, System.Type> InceptorPages
        {
            get
            {
                // These keys use forward slashes like Url.AbsolutePath, and the
                // lookup is case-sensitive against these exact strings.
                return new Dictionary<string, System.Type>() { 
                    { @"/bill.aspx" ,typeof(RpcPerfTransaction )},
                    { @"/index.aspx",typeof(RpcPerfTransaction )}, 
                    { @"/main.aspx",typeof(RpcPerfTransaction )}
                };//事务拦截对象 RpcPerfTransaction
            }
        }

        public void OnBeginRequest(object sender, EventArgs e)
        {
            //对单据页面、首页和主页面进行统计
            var app = sender as HttpApplication;
            string path = app.Request.Url.AbsolutePath;
            System.Type transType; 
            // A path outside the three pages leaves trans untouched, so only a request that
            // matched has a transaction to end.
            if (InceptorPages.TryGetValue(path, out transType))
            {
                try
                {
                    // Returns the thread's existing RpcPerfTransaction if one is open, and Start
                    // is then called on it again.
                    trans = PerfTransContainer.GetOrCreate(transType);
                    trans.Start();
                }
                catch (Exception ex)
                {
                    PerformanceExceptionManager.Raise(new PerformanceException("Raise error when start a performance transaction in http module", ex));
                }
                
            }
        }

        public void OnEndRequest(object sender, EventArgs e)
        {
            if (this.trans != null)
            {
                try
                {
                    this.trans.End();
                }
                catch (Exception ex)
                {
                    PerformanceExceptionManager.Raise(new PerformanceException("Raise error when end a performance transaction in http module", ex));
                }
                // Cleared even when End throws, because the catch lets control reach this line.
                this.trans = null;
            }
        }
        
        public void Dispose()
        {
            if (_httpApp != null)
            {
                // Removing a new delegate for the same instance method works because delegates
                // compare equal by target and method.
                _httpApp.BeginRequest -= new EventHandler(OnBeginRequest);
                _httpApp.EndRequest -= new EventHandler(OnEndRequest);
                _httpApp = null;
            }
        }
    }

}
