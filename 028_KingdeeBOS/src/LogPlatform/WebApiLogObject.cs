/*
 * Holds one Web API operation log record and turns it into a readable, localized line through
 * ToString. The text always starts with the begin time and the creator name. Subsystem, business
 * object and operation segments follow, each only when its value is non-empty. Any error message
 * comes last, on its own line. Each format template is loaded from ResManager by resource code, so
 * the wording follows the current language, with the Chinese text passed in as the default.
 */
using Kingdee.BOS.Resource;
using System;
using System.Text;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// 日志对象
    /// </summary>
    [Serializable]
    public class WebApiLogObject
    {
        /// <summary>
        /// 操作人Id
        /// </summary>
        public long CreatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string CreatorName { get; set; }
        /// <summary>
        /// 业务对象Id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 业务对象名称
        /// </summary>
        public string ObjectTypeName { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 运行结果
        /// </summary>
        public RunResult RunResult { get; set; }
        /// <summary>
        /// 跟踪码
        /// </summary>
        public string TrackCode { get; set; }
        /// <summary>
        /// 日志类型
        /// </summary>
        public WebApiLogType Type { get; set; }
        /// <summary>
        /// 子系统Id
        /// </summary>
        public string SubSystemId { get; set; }
        /// <summary>
        /// 子系统名称
        /// </summary>
        public string SubSystemName { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public string OperationName { get; set; }
        /// <summary>
        /// 操作描述
        /// </summary>
        public string OperationDesc { get; set; }
        /// <summary>
        /// 错误消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // BeginTime uses the default DateTime formatting of AppendFormat, and a null
            // CreatorName shows as an empty string instead of causing an error.
            builder.AppendFormat(ResManager.LoadKDString("时间【{0}】，用户【{1}】执行:", "002013000006440", SubSystemType.BASEMANAGE, new object[0]), this.BeginTime, this.CreatorName);
            // Segments left out leave no gap. With only OperationName set to Save, the default
            // templates give the time-and-user prefix followed directly by 操作【Save】.
            if (!ObjectUtils.IsNullOrEmpty(this.SubSystemName))
            {
                builder.AppendFormat(ResManager.LoadKDString("子系统【{0}】->", "002013000006441", SubSystemType.BASEMANAGE, new object[0]), this.SubSystemName);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.ObjectTypeName))
            {
                // Like the subsystem segment, this one ends with an arrow, so the next non-empty
                // segment reads as the next step of the path.
                builder.AppendFormat(ResManager.LoadKDString("业务对象【{0}】->", "002013000006442", SubSystemType.BASEMANAGE, new object[0]), this.ObjectTypeName);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.OperationName))
            {
                // The operation segment has no trailing arrow because it is the last part of the
                // path.
                builder.AppendFormat(ResManager.LoadKDString("操作【{0}】", "002013000006443", SubSystemType.BASEMANAGE, new object[0]), this.OperationName);
            }
            if (!ObjectUtils.IsNullOrEmpty(this.Message))
            {
                // The line break comes before the message, so the error text sits on a separate
                // line below the path.
                builder.AppendLine();
                builder.Append(this.Message);
            }
            
            return builder.ToString();
        }
    }
}
