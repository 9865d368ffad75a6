using System;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// 帮助内容的类型
    /// </summary>
    [Serializable]
    public enum OnLineTipsType
    {
        /// <summary>
        /// 系统级帮助
        /// </summary>
        sys,
        /// <summary>
        /// 元数据字段级帮助
        /// </summary>
        obj,
        /// <summary>
        /// IDE级帮助
        /// </summary>
        IDE,
        /// <summary>
        /// 元数据单据类型
        /// </summary>
        FormType,
        /// <summary>
        /// 菜单
        /// </summary>
        PublishMenu,
        /// <summary>
        /// 客户
        /// </summary>
        cust,
        /// <summary>
        /// cust is 5, so 6 to 9 are unused. Other stays at 10 however many members are added before
        /// it, as long as fewer than five are added.
        /// </summary>
        Other = 10 //其他类型
    }
}
