using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购参数实体类
    /// 说明：获取供应商寻源显示控制方式接口的请求、响应参数实体类
    /// </summary>
    [Serializable]
    public class PurOrgArgs
    {
        /// <summary>
        /// 采购组织ID
        /// </summary>
        public long PurOrgId { get; set; }

        /// <summary>
        /// 采购组织名称
        /// </summary>
        public string PurOrgName { get; set; }

        /// <summary>
        /// 在寻源前台系统表中是否存在数据,默认为false
        /// </summary>
        public bool IsInHYQD { get; set; }

        /// <summary>
        /// 寻源前台系统中的目录ID
        /// </summary>
        public long CatalogId { get; set; }

        /// <summary>
        /// 最近一次订单日期
        /// </summary>
        public DateTime CatalogBillDate { get; set; }

        /// <summary>
        /// 用于存储最近最近N次订单数据的列表
        /// </summary>
        public List<PurOrderData> PurOrderDataList { get; set; }
    }
}
