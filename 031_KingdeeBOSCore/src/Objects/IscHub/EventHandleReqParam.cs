/*
 * Request for an event handling call to the integration platform, plus the shape of its reply,
 * which has both a string and an integer error code and two boolean flags.
 */
using System;

namespace Kingdee.BOS.Core.Objects.IscHub
{
    public class EventHandleReqParam
    {
        public EventHandleReqParam(string baseUrl, string serverId, string dataId, string triggerType, string triggerId, string data)
        {
            // Trailing slashes are trimmed, so "host/api//" becomes "host/api" and a path can be
            // joined with one slash. A null URL leaves BaseUrl null.
            if (baseUrl != null)
            {
                this.BaseUrl = baseUrl.TrimEnd('/');
            }
            // The other arguments are stored exactly as given, with no null checks.
            this.ServerId = serverId;
            this.DataId = dataId;
            this.TriggerId = triggerId;
            this.TriggerType = triggerType;
            this.Data = data;
        }

        /// <summary>
        /// 集成平台地址
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// 实体值
        /// </summary>
        public string DataId { get; set; }

        /// <summary>
        /// IscCanal Id
        /// </summary>
        public string ServerId { get; set; }

        public string TriggerType { get; set; }

        /// <summary>
        /// 事件类型值
        /// </summary>
        public string TriggerId { get; set; }

        /// <summary>
        /// 消息体
        /// </summary>
        public string Data { get; set; }
    }

    public class EventHandleRsp
    {
        public string errorCode { get; set; }
        public Int32 error_code { get; set; }
        public string message { get; set; }
        public bool success { get; set; }
        public string error_desc { get; set; }
        public bool status { get; set; }
    }
}
