using System;

namespace IxbeNo.FIN.Core.Object.HSHookObject
{
    /// <summary>
    /// 进销存单据——用于核销生成商务核算单据
    /// </summary>
    public class StockBillComp : StockBill
    {
        /// <summary>
        /// 单据来源FormId
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据行号
        /// </summary>
        public int BillSeq { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public long CustomerId { get; set; }

        /// <summary>
        /// 本位币Id
        /// </summary>
        public long LocalCurrencyId { get; set; }

        /// <summary>
        /// 核算金额（本位币）
        /// </summary>
        public decimal AmountLC { get; set; }

        /// <summary>
        /// 含税金额（本位币）
        /// </summary>
        public decimal InTaxAmountLC { get; set; }

        /// <summary>
        /// BOM
        /// </summary>
        public long BomId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public long LotId { get; set; }

        /// <summary>
        /// 物料跟踪号
        /// </summary>
        public string MtoNo { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 源头订单关联编号（e.g. MTO20150520000342）
        /// </summary>
        public string SoorDerno { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsFree { get; set; }

        /// <summary>
        /// 销售组织
        /// </summary>
        public long SaleOrgId { get; set; }

        /// <summary>
        /// 销售部门
        /// </summary>
        public long SaleDeptId { get; set; }

        /// <summary>
        /// 销售组
        /// </summary>
        public long SalesGroupId { get; set; }

        /// <summary>
        /// 业务员
        /// </summary>
        public long SalesManId { get; set; }

        /// <summary>
        /// 费用承担方式
        /// </summary>
        public long RealAllocaCriterion { get; set; }
    }
}
