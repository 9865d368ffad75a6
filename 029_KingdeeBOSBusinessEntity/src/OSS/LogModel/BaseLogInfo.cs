using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 交给运维日志服务的一条日志：调用标识（日志开关判断用的同一编号）及数据中心等公共信息
    /// </summary>
    [Serializable]
    public class BaseLogInfo
    {
        public BaseLogInfo(long invokingId)
        {
            this.InvokingId = invokingId;
        }

        /// <summary>
        /// 调用标识
        /// </summary>
        public long InvokingId { get; set; }

        /// <summary>
        /// 数据中心
        /// </summary>
        public string DBID { get; set; }

        /// <summary>
        /// 全局数据中心标识
        /// </summary>
        public string GDCID { get; set; }

        public string ProductVersion { get; set; }

        /// <summary>
        /// 全局会话标识
        /// </summary>
        public string GSessionId { get; set; }

        /// <summary>
        /// 产品实例编码
        /// </summary>
        public string ProductInstanceCode { get; set; }
    }
}
