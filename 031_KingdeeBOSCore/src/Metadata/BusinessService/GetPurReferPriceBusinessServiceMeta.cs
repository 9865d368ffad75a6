/*
 * Holds the settings of a purchase reference price business service as serializable properties,
 * each marked SimpleProperty with a DefaultValue. Both constructors run InitDefaultValue, so every
 * instance starts from the same defaults: ActionId 98, source bill ORDER, price field TaxPrice,
 * price type LastPrice, a 30-day scope by bill date, and preset field keys. The supplier,
 * auxiliary property and lot keys start empty. Apart from the service id, the scope and the price
 * choices, the properties hold field keys as strings.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 获取采购参考价服务
    /// </summary>
    [Serializable]
    public class GetPurReferPriceBusinessServiceMeta : FormBusinessService
    {
        public GetPurReferPriceBusinessServiceMeta() : base() { this.InitDefaultValue(); }
        /// <summary>
        /// This constructor also calls InitDefaultValue after base(baseService), so whatever the
        /// base constructor sets for ActionId is replaced with 98.
        /// </summary>
        public GetPurReferPriceBusinessServiceMeta(FormBusinessService baseService) : base(baseService) { this.InitDefaultValue(); }

        /// <summary>
        /// Each value set here matches the DefaultValue attribute on its property. When a default
        /// changes, change both, so that the attribute and the value a new instance gets stay the
        /// same.
        /// </summary>
        private void InitDefaultValue()
        {
            this.ActionId = 98;
            this.SourceBill = "ORDER";
            this.PriceField = "TaxPrice";
            this.PriceType = "LastPrice";
            // The value is a count of days, as the property comment says, so 30 means a 30-day
            // window counted from the date chosen by DateType.
            this.DateScope = 30;
            this.DateType = "BillDate";
            this.FPurchaseOrgKey = "FPurchaseOrgId";
            this.FSupplierKey = "";
            this.Currency = "FSettleCurrId";
            this.FMaterialKey = "FMaterialId";
            this.FUnitKey = "FPriceUnitId";
            this.FAuxPropKey = "";
            this.FIsGiveAwayKey = "FGiveAway";
            this.FReferPriceKey = "FReferPrice";
            this.FReferCurrencyKey = "FReferCurrency";
            this.FLotKey = "";
        }

        /// <summary>
        /// 服务ID
        /// </summary>
        [SimpleProperty, DefaultValue(98)]
        public override long ActionId { get => base.ActionId; set => base.ActionId = value; }

        /// <summary>
        /// 单据来源
        /// </summary>
        [SimpleProperty, DefaultValue("ORDER")]
        public virtual string SourceBill { get; set; }
        /// <summary>
        /// 取价字段
        /// </summary>
        [SimpleProperty, DefaultValue("TaxPrice")]
        public virtual string PriceField { get; set; }

        /// <summary>
        /// 取价方式
        /// </summary>
        [SimpleProperty, DefaultValue("LastPrice")]
        public virtual string PriceType { get; set; }

        /// <summary>
        /// 取价天数
        /// </summary>
        [SimpleProperty, DefaultValue(30)]
        public virtual long DateScope { get; set; }

        /// <summary>
        /// 参考日期类型
        /// </summary>
        [SimpleProperty, DefaultValue("BillDate")]
        public virtual string DateType { get; set; }

        /// <summary>
        /// 采购组织
        /// </summary>
        [SimpleProperty, DefaultValue("FPurchaseOrgId")]
        public virtual string FPurchaseOrgKey { get; set; }

        /// <summary>
        /// 供应商字段Key
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FSupplierKey { get; set; }

        /// <summary>
        /// 币别
        /// </summary>
        [SimpleProperty, DefaultValue("FSettleCurrId")]
        public virtual string Currency { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        [SimpleProperty, DefaultValue("FMaterialId")]
        public virtual string FMaterialKey { get; set; }

        /// <summary>
        /// 计价单位
        /// </summary>
        [SimpleProperty, DefaultValue("FPriceUnitId")]
        public virtual string FUnitKey { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FAuxPropKey { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        [SimpleProperty, DefaultValue("FGiveAway")]
        public virtual string FIsGiveAwayKey { get; set; }

        /// <summary>
        /// 参考价
        /// </summary>
        [SimpleProperty, DefaultValue("FReferPrice")]
        public virtual string FReferPriceKey { get; set; }

        /// <summary>
        /// 参考币别
        /// </summary>
        [SimpleProperty, DefaultValue("FReferCurrency")]
        public virtual string FReferCurrencyKey { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string FLotKey { get; set; }        
    }
}
