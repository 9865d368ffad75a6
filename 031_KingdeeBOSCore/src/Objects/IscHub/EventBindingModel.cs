/*
 * Describes one event binding: the server group and URL that handle it, the form and trigger that
 * fire it, the fields requested, and the list of actions to run.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.IscHub
{
    /// <summary>
    /// 事件绑定参数
    /// </summary>
    public class EventBindingModel
    {
        public string FID { get; set; }

        /// <summary>
        /// 服务器组ID
        /// </summary>
        public string ServerId { get; set; }

        /// <summary>
        /// 服务器组地址
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 触发类型
        /// </summary>
        public string TriggerType { get; set; }

        /// <summary>
        /// 触发事件
        /// </summary>
        public string TriggerId { get; set; }

        /// <summary>
        /// 请求字段
        /// </summary>
        public string ReqFields { get; set; }

        /// <summary>
        /// Events is never initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public string IscHub { get; set; }

        /// <summary>
        /// 触发的动作集合
        /// </summary>
        public List<string> Events { get; set; }

    }
}
