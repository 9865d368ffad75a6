/*
 * Reports one network call to a single handler registered at startup, packaging its URL, method,
 * start time, elapsed milliseconds, length and status into an ETNetWorkState.
 */
using Kingdee.BOS;
using Kingdee.BOS.Http;
using System;

namespace Kingdee.BOS.IDA
{
    /// <summary>
    /// 网络数据类
    /// </summary>
    public class ETNetWorkState
    {
        public string Url { get; set; }

        /// <summary>
        /// 毫秒数
        /// </summary>
        public double ResponseTime { get; set; }

        public HttpMethod HttpMethod { get; set; }

        public long ContentLength { get; set; }

        public string RequestDate { get; set; }

        public string TaskCode { get; set; }

        public string Status { get; set; }
    }

    /// <summary>
    /// 网络数据事件调用
    /// </summary>
    public static class IDAEventTrackNetwork
    {
        /// <summary>
        /// 方法返回事件
        /// </summary>
        public static Action<Context, ETNetWorkState> AddNetWorkRecord;

        /// <summary>
        /// 初始化事件
        /// </summary>
        public static void InitEvent(Action<Context, ETNetWorkState> act)
        {
            // Only the first registration takes effect; later calls are ignored while a handler is
            // set.
            if (AddNetWorkRecord == null)
            {
                AddNetWorkRecord += act;
            }
        }

        /// <summary>
        /// 添加网络数据
        /// </summary>
        public static void AddNetworkData(string Url, HttpMethod Method, DateTime RequestTime, long RequestLength, string Status)
        {
            if (AddNetWorkRecord != null)
            {
                // Does nothing without a handler, passes a null Context and leaves TaskCode unset.
                // Call it after the response: for example, a request started at 10:00:00.000 and
                // reported at 10:00:00.250 gives a ResponseTime of 250.
                AddNetWorkRecord(null, new ETNetWorkState
                {
                    Url = Url,
                    HttpMethod = Method,
                    RequestDate = RequestTime.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    ResponseTime = (DateTime.Now - RequestTime).TotalMilliseconds,
                    ContentLength = RequestLength,
                    Status = Status
                });
            }
        }
    }
}
