using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 取价请求参数
    /// </summary>
    [Serializable]
    public class IOSGetPriceArgs
    {
    }

    /// <summary>
    /// 取价请求单据内容
    /// </summary>
    [Serializable]
    public class IOSGetPriceItem
    {
        /// <summary>
        /// 分录Id
        /// </summary>
        public long RowId { get; set; }

        /// <summary>
        /// 取价方案Id
        /// </summary>
        public long ConfigId { get; set; }

        /// <summary>
        /// 取价类型
        /// </summary>
        public string PriceType { get; set; }
        /// <summary>
        /// 成本价选取方式
        /// </summary>
        public string CostPriceMode { get; set; }


        /// <summary>
        /// 业务标识
        /// </summary>
        public string MarkKey { get; set; }

        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string BizFormId { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主数据
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// BOMId
        /// </summary>
        public long BOMId { get; set; }

        /// <summary>
        /// 批号id
        /// </summary>
        public long LotId { get; set; }

        /// <summary>
        /// 批号文本
        /// </summary>
        public string LotText { get; set; }

        /// <summary>
        /// 仓库internalId
        /// </summary>
        public long StockId { get; set; }

        /// <summary>
        /// 仓位internalId
        /// </summary>
        public long StockLocId { get; set; }

        /// <summary>
        /// 项目跟踪号
        /// </summary>
        public string MTONO { get; set; }

        /// <summary>
        /// 业务单据内码
        /// </summary>
        public long BizId { get; set; }

        /// <summary>
        /// 业务单据分录内码
        /// </summary>
        public long BizEntryId { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        public DateTime BizDate { get; set; }

        /// <summary>
        /// 下游单据的源头单据标识
        /// </summary>
        public string BizSrcFormId { get; set; }

        /// <summary>
        /// 下游单据的源头单据Id
        /// </summary>
        public long BizSrcId { get; set; }

        /// <summary>
        /// 下游单据源头单据业务日期
        /// </summary>
        public DateTime BizSrcDate { get; set; }

        /// <summary>
        /// 下游单据源头单据分录Id
        /// </summary>
        public long BizSrcEntryId { get; set; }

        /// <summary>
        /// 调拨业务类型Id
        /// </summary>
        public long TransferBizType { get; set; }

        /// <summary>
        /// 调拨业务类型分录Id
        /// </summary>
        public long TransferBizTypeEntryId { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 计价单位Id
        /// </summary>
        public long PriceUnitId { get; set; }

        /// <summary>
        /// 基本单位Id
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 订货数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 计价数量
        /// </summary>
        public decimal PriceQty { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }

        /// <summary>
        /// 核算体系Id
        /// </summary>
        public long AcctSystemId { get; set; }

        /// <summary>
        /// 核算组织Id
        /// </summary>
        public long AcctOrgId { get; set; }

        /// <summary>
        /// 调出方核算组织Id
        /// </summary>
        public long OutAcctOrgId { get; set; }

        /// <summary>
        /// 调入方核算组织Id
        /// </summary>
        public long InAcctOrgId { get; set; }

        /// <summary>
        /// 幅度比值
        /// </summary>
        public decimal ScaleValue { get; set; }

        /// <summary>
        /// 单位换算率
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 币别Id
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 价格精度
        /// </summary>
        public long PriceDigits { get; set; }

        /// <summary>
        /// 金额精度
        /// </summary>
        public long AmountDigits { get; set; }
        
        /// <summary>
        /// 成本价系数
        /// </summary>
        public decimal CostPriceRate { get; set; }
    }

    /// <summary>
    /// Plain public fields, not properties, and not marked Serializable, unlike the surrounding
    /// price carriers. Both ints start at zero, and nothing here defines which zero means what.
    /// </summary>
    public class GetCostPriceArgs
    {
        /// <summary>
        /// 成本价选取方式
        /// </summary>
        public int CostPriceSource;
        /// <summary>
        /// 单据时间类型
        /// </summary>
        public int CostByDateType;
    }


    /// <summary>
    /// 计算结果
    /// </summary>
    [Serializable]
    public class IOSGetPriceResultItem
    {
        /// <summary>
        /// 分录Id
        /// </summary>
        public long RowId { get; set; }

        /// <summary>
        /// 币别Id
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Cost { get; set; }

        /// <summary>
        /// 幅度比值
        /// </summary>
        public decimal FScaleValue { get; set; }
        /// <summary>
        /// 价格精度
        /// </summary>
        public int PriceDigits { get; set; }

        /// <summary>
        /// 金额精度
        /// </summary>
        public int AmountDigits { get; set; }

        /// <summary>
        /// 价格类型
        /// </summary>
        public string PriceType { get; set; }
    }

    /// <summary>
    /// 取价结果
    /// </summary>
    [Serializable]
    public class IOSGetPriceResults
    {
    }

}
