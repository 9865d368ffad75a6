using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 获取采购历史价格服务
    /// </summary>
    [Serializable]
    public class GetPurHistoryPredictPriceServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Parameterless constructor for deserialization. ActionId is set to 44, matching its
        /// DefaultValue attribute; no other defaults are assigned here.
        /// </summary>
        public GetPurHistoryPredictPriceServiceMeta() : base() { this.ActionId = 44; }
        /// <summary>
        /// Copies settings from an existing service description through the base constructor.
        /// </summary>
        public GetPurHistoryPredictPriceServiceMeta(FormBusinessService baseService) : base(baseService) { }

        /// <summary>
        /// 服务ID
        /// </summary>
        [SimpleProperty, DefaultValue(44)]
        public override long ActionId { get => base.ActionId; set => base.ActionId = value; }

        /// <summary>
        /// 采购组织字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FPurchaseOrgKey { get; set; }

        /// <summary>
        /// 均价类型字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FAvgPriceTypeKey { get; set; }

        /// <summary>
        /// 取价维度字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FPriceDimensionKey { get; set; }
        
        /// <summary>
        /// 按业务取价字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FBusinessTypeKey { get; set; }

        /// <summary>
        /// 物料字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FMaterialKey { get; set; }

        /// <summary>
        /// 状态字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FDocumentStatusKey { get; set; }
        
        /// <summary>
        /// 供应商字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FSupplierKey { get; set; }

        /// <summary>
        /// 取数时间字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual int FPredictRangeKey { get; set; }

        /// <summary>
        /// 取价来源字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FPriceSourceKey { get; set; }

        /// <summary>
        /// 取价范围字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual int FTakePriceRangeKey { get; set; }

        /// <summary>
        /// 是否含税字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual bool FIsIncludeTaxKey { get; set; }

        /// <summary>
        /// 标记只更新一行价格信息
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public virtual bool FOnlyRefreshOneRow { get; set; }

        /// <summary>
        /// 预测单价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FPredictPriceKey { get; set; }

        /// <summary>
        /// 最高价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FHighestPriceKey { get; set; }

        /// <summary>
        /// 最低价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FLowestPriceKey { get; set; }

        /// <summary>
        /// 均价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FAvgPriceKey { get; set; }

        /// <summary>
        /// 最近价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FLatestPriceKey { get; set; }

        /// <summary>
        /// 采购量最大价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FHugestVolumePriceKey { get; set; }

        /// <summary>
        /// 采购量最小价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FSmallestVolumePriceKey { get; set; }

        /// <summary>
        /// 近一年最高价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FAnnualHighestPriceKey { get; set; }

        /// <summary>
        /// 近一年最低价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FAnnualLowestPriceKey { get; set; }

        /// <summary>
        /// 近一年均价在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FAnnualAveragePriceKey { get; set; }

        /// <summary>
        /// 币别在单据上的字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FCurrencyKey { get; set; }
    }
}
