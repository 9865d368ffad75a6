/*
 * HTTP module that times page requests. For each request whose lowercased path is a mapped page,
 * it starts one transaction per mapped type at BeginRequest and ends them at EndRequest. The
 * page-to-types map lives in a static ConcurrentDictionary shared by all module instances and is
 * filled on the first Init. The types found and the transactions started are kept in instance
 * fields between the two events. Everything is skipped unless the PerfSuberscriberServerIsValid
 * app setting parses as true. Transactions come from PerfTransContainer, so they are per thread
 * and reused when one of that type is already open.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Management;
using System.Web;
using Microsoft.Practices.Unity;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    public class PerfTransactionModule : IHttpModule
    {

        /// <summary>
        /// Maps a lowercased page path to the transaction types started for it; static, so it is
        /// built once and shared by every instance of the module.
        /// </summary>
        private static ConcurrentDictionary<string, IList<Type>> _PageTrans;

        private HttpApplication _httpApp;

        private bool PerfSuberscriberServerIsValid;

        /// <summary>
        /// Set in OnBeginRequest and read in OnEndRequest, so together with _transLst it carries
        /// state from the start of a request to its end on this module instance.
        /// </summary>
        private IList<Type> _transTypeLst;

        /// <summary>
        /// 一个页面可拦截的事务对象的集合
        /// </summary>
        private IList<BasePerfTransaction> _transLst;

        public void Init(HttpApplication httpApp)
        {
            this._httpApp = httpApp;
            httpApp.BeginRequest += new EventHandler(OnBeginRequest);
            httpApp.EndRequest += new EventHandler(OnEndRequest);
            // A setting that is missing or is not "true" or "false" leaves the module disabled.
            bool.TryParse(ConfigurationManager.AppSettings["PerfSuberscriberServerIsValid"], out PerfSuberscriberServerIsValid);


            // Only an Init that finds no map builds it; later module instances reuse the existing
            // one.
            if (_PageTrans == null)
            {
                GetPageTransType(this.PagesTranDictionary);
            }
        }

        /// <summary>
        /// Builds a fresh dictionary on every read; all three pages map to WebUIPerfTransaction.
        /// </summary>
        private Dictionary<System.Type, ArrayList> PagesTranDictionary
        {
            get
            {
                var arrList = new ArrayList();
                var pageDict = new Dictionary<System.Type, ArrayList>();
                arrList.Add("/bill.aspx");//单据页面
                arrList.Add("/list.aspx");//列表页面
                arrList.Add("/dynamicform.aspx");//Dynamicform普通页面
                pageDict.Add(typeof(WebUIPerfTransaction), arrList);//事务拦截对象 WebUIPerfTransaction
                return pageDict;
            }
        }

        private void GetPageTransType(Dictionary<System.Type, ArrayList> pages)
        {
            if (_PageTrans == null)
            {
                
                ArrayList arrOut;
                // A missing entry leaves arrOut null, which AddPageTransToConcurrentDictionary
                // treats as nothing to add.
                pages.TryGetValue(typeof(WebUIPerfTransaction), out arrOut);
                AddPageTransToConcurrentDictionary(arrOut, typeof(WebUIPerfTransaction));
            }
        }

        private void AddPageTransToConcurrentDictionary(ArrayList arr,Type trans)
        {
            if (arr == null || arr.Count == 0)
            {
                return;
            }
            IList<Type> transTypeLst,value;
            try {
                if (_PageTrans == null)
                {
                    _PageTrans = new ConcurrentDictionary<string, IList<Type>>();
                }

                lock (_PageTrans)
                {
                    foreach (string key in arr)
                    {
                        // An existing page's list gets the type appended; the remove and re-add
                        // then put the same list object back under its key.
                        if (_PageTrans.TryGetValue(key, out transTypeLst))
                        {
                            transTypeLst.Add(trans);
                            _PageTrans.TryRemove(key,out value);
                            _PageTrans.TryAdd(key, transTypeLst);
                        }
                        else
                        {
                            // transTypeLst is null at this point because the failed TryGetValue
                            // reset it, so each new page gets its own list.
                            if (transTypeLst == null)
                            {
                                transTypeLst = new List<Type>();
                            }
                            transTypeLst.Add(trans);
                            _PageTrans.TryAdd(key, transTypeLst);
                        }
                    }
                }
            }
            catch(Exception ex) {
                PerformanceExceptionManager.Raise(new PerformanceException(Kingdee.BOS.Resource.ResManager.LoadKDString("健康中心添加页面和拦截对象到字典对象失败！", "002033030001678", Kingdee.BOS.Resource.SubSystemType.MG, new object[0]), ex));
            }


        }
        
        public void OnBeginRequest(object sender, EventArgs e)
        {

            if (!this.PerfSuberscriberServerIsValid)
            {
                return;
            }


            var app = sender as HttpApplication;
            // Lowercased so that a request for "/Bill.aspx" still matches the "/bill.aspx" key.
            string path = app.Request.Url.AbsolutePath.ToLowerInvariant();
            // A miss writes null into _transTypeLst, which is what makes OnEndRequest skip a
            // request that started nothing.
            if (_PageTrans.TryGetValue(path, out _transTypeLst))
            {
                try
                {
                    _transLst = new List<BasePerfTransaction>();
                    // All transactions of one request share this single context, whose ModuleName
                    // is the full request URL.
                    var ctx = PerformanceContext.Create(PerfArgsCollectionType.InterceptByHttpModule);

                    ctx.ModuleName = app.Request.Url.ToString();
                    foreach (Type current in _transTypeLst)
                    {
                        // Returns the thread's open transaction of this type if there is one; its
                        // context is then replaced and Start is called on it again.
                        var trans = PerfTransContainer.GetOrCreate(current);
                        trans.CurrentContext = ctx;
                        this._transLst.Add(trans);
                        trans.Start();
                    }
                }
                catch (Exception ex)
                {
                    PerformanceExceptionManager.Raise(new PerformanceException(Kingdee.BOS.Resource.ResManager.LoadKDString("健康中心处理事务开始失败！", "002033030001681",
                        Kingdee.BOS.Resource.SubSystemType.MG, new object[0]), ex));
                }
                
            }


        }

        public void OnEndRequest(object sender, EventArgs e)
        {
            if (!this.PerfSuberscriberServerIsValid)
            {
                return;
            }
            // _transLst holds every transaction added before any failure in OnBeginRequest,
            // including one whose Start threw, and each of these is ended here.
            if (_transTypeLst != null)
            {
                try
                {
                    foreach (BasePerfTransaction trans in _transLst)
                    {
                        trans.End();
                    }
                }
                catch (Exception ex)
                {
                    PerformanceExceptionManager.Raise(new PerformanceException(Kingdee.BOS.Resource.ResManager.LoadKDString("健康中心处理事务结束失败！", "002033030001684",
                        Kingdee.BOS.Resource.SubSystemType.MG, new object[0]), ex));
                }
                

            }
        }

        public void Dispose()
        {
            // Only drops the reference to the application.
            if (_httpApp != null)
            {
                _httpApp = null;
            }
        }
    }
}
