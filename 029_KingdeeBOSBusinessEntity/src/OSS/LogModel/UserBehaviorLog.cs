/*
 * Records a user-behaviour event such as opening a page or running an operation. The short
 * constructor sets only the passport id, and the long one chains to it and adds the form key,
 * event, operation key, duration and page.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 用户行为日志（打开页面、点击按钮、执行操作等）
    /// </summary>
    [Serializable]
    public class UserBehaviorLog : BaseLogInfo
    {
        public UserBehaviorLog(int invokingId, string kdPassportId)
            : base(invokingId)
        {
            this.KDPassportId = kdPassportId;
        }

        /// <summary>
        /// Chaining through this(...) keeps the base call and the passport assignment in one place.
        /// </summary>
        public UserBehaviorLog(int invokingId, string kdPassportId, string userParameterKey, string eventName, string opKey, long processTime, string pageId)
            : this(invokingId, kdPassportId)
        {
            this.UserParameterKey = userParameterKey;
            this.EventName = eventName;
            this.OperateKey = opKey;
            this.ProcessTime = processTime;
            this.PageId = pageId;
        }

        public string KDPassportId { get; set; }

        /// <summary>
        /// 表单（用户参数标识）
        /// </summary>
        public string UserParameterKey { get; set; }

        public string EventName { get; set; }

        public string OperateKey { get; set; }

        /// <summary>
        /// 耗时（毫秒）
        /// </summary>
        public long ProcessTime { get; set; }

        public string PageId { get; set; }

        /// <summary>
        /// PrePageId, PreURL and the other properties that neither constructor takes stay null or 0
        /// until they are set.
        /// </summary>
        public string PrePageId { get; set; }

        public string ErpUserName { get; set; }

        public string DBName { get; set; }

        /// <summary>
        /// 时区偏移（带正负号）
        /// </summary>
        public string TimeZone { get; set; }

        public string OperateType { get; set; }

        public string OperateName { get; set; }

        public string ObjectTypeName { get; set; }

        public string ClientIP { get; set; }

        public string URL { get; set; }

        public string PreURL { get; set; }

        /// <summary>
        /// Timestamp is a bare long, and its unit and epoch are not fixed here.
        /// </summary>
        public long Timestamp { get; set; }
    }
}
