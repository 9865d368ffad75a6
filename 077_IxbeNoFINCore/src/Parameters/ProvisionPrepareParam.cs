using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 计提准备参数
    /// </summary>
    [System.Serializable]
    public class ProvisionPrepareParam
    {
        /// <summary>
        /// The two id lists start empty so callers can add to them directly. ProvisionDimes gets no
        /// default and stays null until assigned.
        /// </summary>
        public ProvisionPrepareParam()
        {
            // Explicitly false, so detail rows are not pre-built unless a caller asks.
            CreateAllRange = false;
            MaterialIds = new List<long>();
            CategoryIds = new List<long>();
        }

        /// <summary>
        /// 核算体系
        /// </summary>
        public long AcctgSystemId { get; set; }

        /// <summary>
        /// 核算组织
        /// </summary>
        public long AcctgOrgId { get; set; }

        /// <summary>
        /// 存货核算政策
        /// </summary>
        public long AcctgPolicyId { get; set; }

        /// <summary>
        /// 账龄分析方案
        /// </summary>
        public long StockAgeSchemeId { get; set; }

        /// <summary>
        /// 计提年份
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// 计提期间
        /// </summary>
        public int Period { get; set; }

        /// <summary>
        /// 是否准备超目标成本
        /// </summary>
        public bool IsOverTargetCost { get; set; }

        /// <summary>
        /// 按代采入库单还是采购发票
        /// </summary>
        public string OverType { get; set; }

        /// <summary>
        /// 先建出所有明细数据，store, 物料（款式）
        /// </summary>
        public bool CreateAllRange { get; set; }

        public List<long> MaterialIds { get; set; }
        public List<long> CategoryIds { get; set; }

        public long AcctgId { get; set; }

        /// <summary>
        /// Stays DateTime.MinValue unless the caller sets it.
        /// </summary>
        public System.DateTime StockAgeBusDate { get; set; }

        public List<int> ProvisionDimes { get; set; }
    }
}
