using System;

namespace Kingdee.BOS.BusinessEntity.HelpAssistant
{
    /// <summary>
    /// 调用小助手表单所需的参数
    /// </summary>
    [Serializable]
    public class HelpAssistFormInfo
    {
        /// <summary>
        /// 帮助类型(区分是业务对象还是应用帮助)
        /// </summary>
        public HelpType HelpType { get; set; }
        /// <summary>
        /// 对象标识
        /// </summary>
        public string objectId { get; set; }
        /// <summary>
        /// 子系统标识
        /// </summary>
        public string subsystemId { get; set; }

        /// <summary>
        /// 帮助助手标识
        /// </summary>
        public string helpAssistId { get; set; }

        /// <summary>
        /// 业务对象的名称
        /// </summary>
        public string objectName { get; set; }

        /// <summary>
        /// 子系统的名称
        /// </summary>
        public string subsystemName { get; set; }

        /// <summary>
        /// 自定义标识
        /// </summary>
        public string customId { get; set; }
    }
}
