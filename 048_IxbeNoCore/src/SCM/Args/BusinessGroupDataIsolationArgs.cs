using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Holds property names used to filter data by organization and business group, not the values
    /// themselves.
    /// </summary>
    [Serializable]
    public class BusinessGroupDataIsolationArgs
    {
        /// <summary>
        /// Name of the parameter object to read the keys below from.
        /// </summary>
        public string PurchaseParameterObject { get; set; }

        /// <summary>
        /// 采购订单参数对象的属性名
        /// </summary>
        public string PurchaseParameterKey { get; set; }
        /// <summary>
        /// 用作数据过滤的组织字段名
        /// </summary>
        public string OrgIdKey { get; set; }
        /// <summary>
        /// 参数对象当中用于筛选的业务组ID属性名
        /// </summary>
        public string BusinessGroupKey { get; set; }
        /// <summary>
        /// 基础资料查询的类型
        /// ALL:表示查询非启用基础资料
        /// NOB:表示查询无业务组信息的基础资料
        /// </summary>
        public string OperatorType { get; set; }
    }
}
