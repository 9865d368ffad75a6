using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Permission.Objects;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// Filter for purchase price analysis; ranges run from a Begin to an End id or number.
    /// </summary>
    public class PurchasePriceAnalyzeFilterArgs
    {
        /// <summary>
        /// 采购组织
        /// </summary>
        public string PurchaseOrgId { get; set; }
        /// <summary>
        /// 采购日期开始时间
        /// </summary>
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// 采购日期结束时间
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 开始供应商Id
        /// </summary>
        public long BeginSupplierId { get; set; }
        /// <summary>
        /// 开始供应商编码
        /// </summary>
        public string BeginSupplierNumber { get; set; }
        /// <summary>
        /// 结束供应商Id
        /// </summary>
        public long EndSupplierId { get; set; }
        /// <summary>
        /// 结束供应商编码
        /// </summary>
        public string EndSupplierNumber { get; set; }
        /// <summary>
        /// 开始物料Id
        /// </summary>
        public long BeginMaterialId { get; set; }
        /// <summary>
        /// 开始物料编码
        /// </summary>
        public string BeginMaterialNumber { get; set; }
        /// <summary>
        /// 结束物料Id
        /// </summary>
        public long EndMaterialId { get; set; }
        /// <summary>
        /// 结束物料编码
        /// </summary>
        public string EndMaterialNumber { get; set; }
        /// <summary>
        /// 开始物料组Id
        /// </summary>
        public long BeginMaterialGroupId { get; set; }
        /// <summary>
        /// 开始物料组编码
        /// </summary>
        public string BeginMaterialGroupNumber { get; set; }
        /// <summary>
        /// 结束物料组Id
        /// </summary>
        public long EndMaterialGroupId { get; set; }
        /// <summary>
        /// 结束物料组编码
        /// </summary>
        public string EndMaterialGroupNumber { get; set; }
        /// <summary>
        /// 开始物料类别Id
        /// </summary>
        public long BeginMaterialCategoryId { get; set; }
        /// <summary>
        /// 开始物料类别编码
        /// </summary>
        public string BeginMaterialCategoryNumber { get; set; }
        /// <summary>
        /// 结束物料类别Id
        /// </summary>
        public long EndMaterialCategoryId { get; set; }
        /// <summary>
        /// 结束物料类别编码
        /// </summary>
        public string EndMaterialCategoryNumber { get; set; }
        /// <summary>
        /// 价格来源
        /// </summary>
        public string PriceSource { get; set; }
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType { get; set; }
        /// <summary>
        /// 货币
        /// </summary>
        public long CurrencyId { get; set; }
        /// <summary>
        /// 价格维度
        /// </summary>
        public string PriceDimension { get; set; }
        /// <summary>
        /// 加权均价类型
        /// </summary>
        public string AveragePriceType { get; set; }
        /// <summary>
        /// 是否含税
        /// </summary>
        public bool IsIncludeTax { get; set; }
        /// <summary>
        /// 单据状态(进行中、已审核、已关闭、全部)
        /// </summary>
        public string DocumentStatus { get; set; }
        /// <summary>
        /// 价格涨跌预警时间范围,0,5,15,30分别代表无,5天内,15天内,30天内
        /// </summary>
        public int PredictRange { get; set; }
        /// <summary>
        /// Temp tables for base data, passed along with the filter.
        /// </summary>
        public List<BaseDataTempTable> ListBaseDataTempTable { get; set; }

    }
}
