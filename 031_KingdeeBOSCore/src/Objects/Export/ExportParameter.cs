using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Export
{
    /// <summary>
    /// Options for an export run; ExportBySelEntry and ExportBySelBill are separate flags, and
    /// nothing here stops both being set.
    /// </summary>
    public class ExportParameter
    {
        /// <summary>
        /// 查询出数据时，额外的过滤条件（用于报表用户筛选导出数据中）
        /// </summary>
        public string ExtraFilterString { get; set; }

        /// <summary>
        /// 是否使用缓存（报表的的数据是查询结果集，不需要缓存查询结果，免得增加数据库的压力）
        /// </summary>
        public bool IsUseLocalCache { get; set; }

        /// <summary>
        /// 权限对象编码
        /// </summary>
        public string PermissionItemId { get; set; }

        /// <summary>
        /// 按分录导出
        /// </summary>
        public bool ExportBySelEntry { get; set; }

        /// <summary>
        /// 按单据导出
        /// </summary>
        public bool ExportBySelBill { get; set; }
    }

    /// <summary>
    /// Serializable so the isolation organisation list can be sent with the query; the list is null
    /// until it is assigned.
    /// </summary>
    [Serializable]
    public class ExportQueryDataParameter
    {
        /// <summary>
        /// 隔离组织
        /// </summary>
        public List<long> IsolationOrgList { get; set; }
    }
}
