using Kingdee.BOS.Log;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.DataEnties
{
    /// <summary>
    /// Extends CounterInfo with form, operation and page fields.
    /// </summary>
    public class MobileCounterInfo : CounterInfo
    {
        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 表单类型
        /// </summary>
        public string FormType { get; set; }

        /// <summary>
        ///  业务实体类型,可以理解为插件类型
        /// </summary>
        public string ObjectTypeName { get; set; }

        /// <summary>
        /// 事件类型
        /// </summary>
        public string ActionType { get; set; }

        /// <summary>
        /// 操作KEY
        /// </summary>
        public string OperateKey { get; set; }

        /// <summary>
        /// 具体操作名
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperateType { get; set; }

        /// <summary>
        /// 来源页面Id
        /// </summary>
        public string PrePageId { get; set; }

        /// <summary>
        /// 浏览的url
        /// </summary>
        /// PageId:把url里所有的数字当做PageId，无数字的当做业务FormId
        public string Url { get; set; }

        /// <summary>
        /// 来源页面url
        /// </summary>
        public string PreUrl { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// Typed as a non-generic IList, so elements are not constrained to any type.
        /// </summary>
        public IList MethodParams { get; set; }

        /// <summary>
        /// 是否埋点信息, true:非埋点
        /// </summary>
        public bool NotUECounter { get; set; }

    }
}
