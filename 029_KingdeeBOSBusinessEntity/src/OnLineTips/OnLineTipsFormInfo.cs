using System;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// 在线帮助-客户端-入参-实体
    /// </summary>
    [Serializable]
    public class OnLineTipsFormInfo
    {
        /// <summary>
        /// TIP提示的类型--参数对象列表真假切换
        /// </summary>
        public OnLineTipsType HelpType { get; set; }

        /// <summary>
        /// 表单类型--operationPage(操作页面) dataDefine(基础页面)
        /// </summary>
        public String FormType { get; set; }

        /// <summary>
        /// 表单标识
        /// </summary>
        public String objectId { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        public String subsystemId { get; set; }

        /// <summary>
        /// 是否管理者
        /// </summary>
        public String helpAssistId { get; set; }

        /// <summary>
        /// 表单对象名称
        /// </summary>
        public String objectName { get; set; }

        /// <summary>
        /// 子系统名称
        /// </summary>
        public String subsystemName { get; set; }

        /// <summary>
        /// 云星空app 对象ID
        /// </summary>
        public ClientType clientType { get; set; }

    }
}
