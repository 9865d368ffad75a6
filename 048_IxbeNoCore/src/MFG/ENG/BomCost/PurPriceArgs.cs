using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.MFG.ENG.BomCost
{
    /// <summary>
    /// Inputs for looking up the purchase price of one material row. Row links each result back to
    /// its row.
    /// </summary>
    [System.Serializable]
    public class PurPriceArgs
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主键
        /// </summary>
        public long MaterialMasterId { get; set; }

        public decimal TaxRate { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 物料辅助属性
        /// </summary>
        public long AuxPropId { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// 币种
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 本位币Id
        /// </summary>
        public long LocalCurrId { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        public long PurchaseOrgId { get; set; }

        /// <summary>
        /// 需求组织
        /// </summary>
        public long RequireOrgId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public long SupplierMasterId { get; set; }

        /// <summary>
        /// Names the bill the request comes from.
        /// </summary>
        public string CurrentBill{get;set;}

        /// <summary>
        /// 默认基本资料
        /// </summary>
        public long DefBaseDataOId { get; set; }
        /// <summary>
        /// 默认基本资料
        /// </summary>
        public long DefBaseDataTId { get; set; }
        /// <summary>
        /// 默认辅助资料
        /// </summary>
        public string DefAssistantOId { get; set; }
        /// <summary>
        /// 默认辅助资料
        /// </summary>
        public string DefAssistantTId { get; set; }

        /// <summary>
        /// 默认单行文本
        /// </summary>
        public string DefTextO { get; set; }
        /// <summary>
        /// 默认单行文本
        /// </summary>
        public string DefTextT { get; set; }

        /// <summary>
        /// Carries the auxiliary properties that affect price, as a string.
        /// </summary>
        public string AffectAuxPty { get; set; }

    }
}
