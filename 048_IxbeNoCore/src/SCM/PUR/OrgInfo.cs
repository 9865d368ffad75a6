using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 供应商寻源管理组织实体类
    /// 说明：提供获取是否存在寻源前台系统目录数据，在采购组织业务关系中，最近一次订单时间的参数等
    /// </summary>
    public class OrgInfo
    {
        ///组织ID
        public long OrgId { get => Convert.ToInt64(this.dyOrg["Id"]); }

        ///组织名称
        public string OrgName { get => Convert.ToString(this.dyOrg["Name"]); }

        /// <summary>
        /// 组织动态实体
        /// </summary>
        public DynamicObject dyOrg { get; set; }

        /// <summary>
        /// 寻源前台系统中的目录ID
        /// </summary>
        public long CatalogId { get; set; }

        /// <summary>
        /// 是否存在寻源前台系统数据
        /// </summary>
        public bool ExistOrgInCatalog { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OrgInfo()
        {
            // Explicit default; a new instance reports no catalog data until set.
            this.ExistOrgInCatalog = false;
        }
    }
}
