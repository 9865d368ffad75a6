using System;
using System.Collections.Generic;
using IxbeNo.Core.SCM.PUR;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 对账处理参数
    /// </summary>
    [Serializable]
    public class ReconciliationArgs
    {
        /// <summary>
        /// 对账类型:消耗差异分析表、非消耗差异分析表，费用差异分析表 or 收料、退料、质检、自定义处理策略
        /// </summary>
        public string ReconciliationType { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public long SettleOrgId { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public List<long> SupplierMasterIdLst { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public List<string> BillTypeIdLst { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// List物料组
        /// </summary>
        public List<long> MaterialGroupIdLst { get; set; }

        /// <summary>
        /// 物料开始编码
        /// </summary>
        public string BeginMaterialNumber { get; set; }

        /// <summary>
        /// 物料结束编码
        /// </summary>
        public string EndMaterialNumber { get; set; }

        /// <summary>
        /// 采购员
        /// </summary>
        public List<long> PurchaserIdList { get; set; }

        /// <summary>
        /// 价格策略
        /// </summary>
        public string PriceSource { get; set; }
        /// <summary>
        /// 是否包含已生成应付款金额 
        /// </summary>
        public bool IsIncludeGenAP { get; set; }
       
    }
}
