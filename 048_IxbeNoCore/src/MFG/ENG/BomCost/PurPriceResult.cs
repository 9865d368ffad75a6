using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.MFG.ENG.BomCost
{
    /// <summary>
    /// One purchase price lookup result. Row matches PurPriceArgs.Row.
    /// </summary>
    [System.Serializable]
    public class PurPriceResult
    {
        /// <summary>
        /// 采购价目录Id
        /// </summary>
        public long PriceListId { get; set; }

        /// <summary>
        /// 来源单据
        /// </summary>
        public string BillNO { get; set; }

        /// <summary>
        /// 单据行号
        /// </summary>
        public long BillRowNO { get; set; }

        /// <summary>
        /// 采购币别
        /// </summary>
        public long CurrencyId { get; set; }

        /// <summary>
        /// 本位币
        /// </summary>
        public long LocalCurrId { get; set; }

        /// <summary>
        /// 是否从采购价目表取价
        /// </summary>
        public bool IsTakePriceList { get; set; }


        /// <summary>
        /// 数量上限
        /// </summary>
        public decimal ToQty { get; set; }


        /// <summary>
        /// 数量下限
        /// </summary>
        public decimal FromQty { get; set; }

        /// <summary>
        /// 对应物料行索引
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 采购净价（无税金额）
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 采购价（含税金额）
        /// </summary>
        public decimal TaxPrice { get; set; }
        /// <summary>
        /// 价格系数
        /// </summary>
        public decimal PriceRatio { get; set; }
        /// <summary>
        /// 不含税金额固定值字段值
        /// </summary>
        public decimal DefaultPrice { get; set; }
        /// <summary>
        /// 采购价上限
        /// </summary>
        public decimal UpperPrice { get; set; }
        /// <summary>
        /// 采购价下限
        /// </summary>
        public decimal LowerPrice { get; set; }
        /// <summary>
        /// 非标准字段
        /// </summary>
        public string CoreFieldKey { get; set; }

        public decimal TaxRate { get; set; }

        /// <summary>
        /// Tells whether the price figures include tax.
        /// </summary>
        public bool IsIncludedTax { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 是否取默认价目表
        /// </summary>
        public bool DefPriceListId { get; set; }

        /// <summary>
        /// 计价单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 默认来源取值-基本资料
        /// </summary>
        public long DefBaseDataOId { get; set; }
        /// <summary>
        /// 默认目标取值-基本资料
        /// </summary>
        public long DefBaseDataTId { get; set; }
        /// <summary>
        /// 默认来源取值-辅助资料
        /// </summary>
        public string DefAssistantOId { get; set; }
        /// <summary>
        /// 默认目标取值-辅助资料
        /// </summary>
        public string DefAssistantTId { get; set; }
        /// <summary>
        /// 默认来源取值-单行文本
        /// </summary>
        public string DefTextO { get; set; }
        /// <summary>
        /// 默认单行文本-目标取值
        /// </summary>
        public string DefTextT { get; set; }

        /// <summary>
        /// 默认来源取值-单行文本-不含税金额
        /// </summary>
        public decimal DefaultPriceO { get; set; }
        /// <summary>
        /// 默认单行文本-目标取值-不含税金额
        /// </summary>
        public decimal DefaultPriceT { get; set; }

        /// <summary>
        /// The supplier named on the price list that produced this price.
        /// </summary>
        public long ListSupplierId { get; set; }

        /// <summary>
        /// 加工费成本
        /// </summary>
        public decimal SubPrice { get; set; }

        /// <summary>
        /// 未税加工费
        /// </summary>
        public decimal SubTaxPrice { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        public PurPriceResult()
        {

        }
    }

    /// <summary>
    /// 临时表
    /// </summary>
    [System.Serializable]
    public class PurPriceTempSqlResult : PurPriceResult
    {
        //物料ID
        public new long MaterialId { get; set; }
        //生效日期
        public DateTime EffectiveDate { get; set; }
        //失效日期
        public DateTime ExpiryDate { get; set; }
        //审核日期
        public DateTime ApproveDate { get; set; }
        //采购组织
        public long PurchaseOrgId { get; set; }
        //收货组织
        public long IssueOrgId { get; set; }
        //需求组织
        public long RequireOrgId { get; set; }
        //供应商
        public long SupplierMasterId { get; set; }
        //物料
        public long MaterialMasterId { get; set; }

        public string AffectAuxPty { get; set; }

        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// The price type this temporary row was taken from.
        /// </summary>
        public string PriceType { get; set; }
    }
}
