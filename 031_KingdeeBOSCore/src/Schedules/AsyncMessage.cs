using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Web.Script.Serialization;

namespace Kingdee.BOS.Core.Schedules
{
    /// <summary>
    /// 异步消息
    /// </summary>
    [Serializable]
    public class AsyncMessage
    {
        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 要发布的消息内容
        /// </summary>
        [JsonIgnore]
        [Obsolete("废弃属性，请把对象序列化为Json字符串后，再赋值给NewDataInfo属性")]
        public object DataInfo { get; set; }

        /// <summary>
        /// 要发布的信息内容，它应该序列化为Json字符串格式
        /// </summary>
        public string NewDataInfo { get; set; }


        /// <summary>
        /// 需要回写的服务插件内部类名
        /// 用于定时调度服务，判定该任务是否属于一次性触发任务，如果是, 在完成调度任务后，自动设置调度执行状态为：停止
        /// </summary>
        public string ServiceType { get; set; }

        /// <summary>
        /// 消息类别
        /// 标准任务消息
        /// 补偿任务消息        
        /// </summary>
        public BOSEnums.Enu_MqMsgType MqMsgType { get; set; }
    }
}
