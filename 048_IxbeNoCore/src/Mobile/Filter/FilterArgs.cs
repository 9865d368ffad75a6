using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Filter
{
    /// <summary>
    /// 单据过滤参数
    /// </summary>
    [Serializable]
    public class FilterArgs
    {
        /// <summary>
        /// 作用域
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 字段标识为status的单据状态值列表： 
        /// 暂存 = A 
        /// 保存 = B 
        /// 提交 = C 
        /// 已审批 = D 
        /// 重新审批 = E 
        /// 审批中 = F 
        /// </summary>
        public string[] DocumentStatus { get; set; }

        /// <summary>
        /// 日期范围起始日期，当传入Start或End之一时，两者必须都传；否则可不传
        /// </summary>
        public DateTime? BeginDate { get; set; }

        /// <summary>
        /// 日期范围结束日期，当传入Start或End之一时，两者必须都传；否则可不传
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 流程状态列表：
        /// 审批中 = A 
        /// 已批准 = B 
        /// 未批准 = C 
        /// 提交 = D 
        /// 重提 = E 
        /// 撤回 = F 
        /// </summary>
        public string[] Process { get; set; }

        /// <summary>
        /// 单据类型列表
        /// </summary>
        public string[] DocType { get; set; }

        /// <summary>
        /// 第三方扩展使用的自定义属性
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }
    }
}
