/*
 * Holds what is needed to send a request again: the request itself, how to post it, where its
 * result goes, and a count of attempts that starts at 1 and is raised by IncreaseReqCount. The
 * asynchronous constructor fills Callback, MessageCallback and DoRepostAsync; the synchronous one
 * fills ReturnCallback and DoRepost. Senders choose the path by checking which of these is null.
 * ReqeustParams is the value-compared key under which the retry manager stores states.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 异步请求的状态
    /// </summary>
    public class RequestState
    {
        /// <summary>
        /// Set to 1 by both constructors, so the count includes the first send; only
        /// IncreaseReqCount changes it afterwards.
        /// </summary>
        public int CurrentReqCount { get; private set; }

        public KDBaseRequest KDRequest { get; private set; }

        public Action<AsyncResult<string>> Callback { get; private set; }

        public Action<AsyncResult<string>> MessageCallback { get; private set; }

        public Action<string> ReturnCallback { get; private set; }

        public Action<KDBaseRequest, Action<AsyncResult<string>>> DoRepostAsync { get; private set; }

        public Func<KDBaseRequest, string> DoRepost { get; private set; }

        //是否是异步接口
        private bool IsAsync { get; set; }

        //异步初始化
        public RequestState(KDBaseRequest request, Action<AsyncResult<string>> callback, Action<AsyncResult<string>> messageCallback, Action<KDBaseRequest, Action<AsyncResult<string>>> repostAsync)
        {
            this.KDRequest = request;
            this.Callback = callback;
            this.MessageCallback = messageCallback;
            this.DoRepostAsync = repostAsync;
            this.IsAsync = true;
            CurrentReqCount = 1;
        }

        //同步初始化
        public RequestState(KDBaseRequest request, Action<string> returnCallback, Func<KDBaseRequest, string> repost)
        {
            this.KDRequest = request;
            this.ReturnCallback = returnCallback;
            this.DoRepost = repost;
            this.IsAsync = false;
            CurrentReqCount = 1;
        }

        public void IncreaseReqCount()
        {
            this.CurrentReqCount += 1;
        }
    }

    /// <summary>
    /// 请求的参数单元
    /// </summary>
    public struct ReqeustParams
    {
        public string ServiceUrl { get; set; }

        public string MethodName { get; set; }

        public string Parameters { get; set; }
    }
}
