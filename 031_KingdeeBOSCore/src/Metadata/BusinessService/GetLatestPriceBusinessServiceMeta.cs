/*
 * Parameters for a business service that fetches the latest transaction price. It holds ActionId,
 * the field keys the service reads (sales organization, material, settlement currency, customer,
 * unit, tax, price and free-item fields), an order type and a bill type selector, a price date
 * range that defaults to 180, and a flag for taking the price from orders. InitDefaultValue gives
 * each value the one in its DefaultValue attribute, and both constructors call it.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;


namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 取最新成交价业务服务参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GetLatestPriceBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// 向后兼容
        /// </summary>
        public GetLatestPriceBusinessServiceMeta() : this(null)
        {
            // The chained constructor has already run InitDefaultValue with a null base service,
            // so this second call repeats the same assignments. ActionId is set only on this path,
            // so an instance built through the base-service constructor keeps whatever ActionId
            // the base constructor left.
            InitDefaultValue();
            ActionId = 500000;
        }

        public GetLatestPriceBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            // Runs after the base constructor, so these properties always start at their defaults,
            // whatever baseService held.
            InitDefaultValue();
        }

        /// <summary>
        /// 初始化参数默认值
        /// </summary>
        private void InitDefaultValue()
        {
            //销售组织key
            this.FSaleOrgIdKey = "FSaleOrgId";
            // 物料key
            this.FMaterialKey = "FMaterialId";
            //结算币别key
            this.FSettleCurrIdKey = "FSettleCurrId";
            //公式中有客户的去查数字段key
            this.FCustKey = "FCustId";
            //单据销售价key
            this.FPriceKey = "FPrice";
            //单位标识
            this.FUnitIdKey = "FUnitId";
            //是否含税
            this.FIncludeTaxKey = "FIsIncludedTax";
            //价税合计标识Key
            this.FTaxPriceKey = "FTaxPrice";
            //辅助属性key
            this.FAuxPropKey = "FAuxPropId";
            //销售价绝对域
            this.FPrice = "FPrice";
            //价税和计绝对域
            this.FTaxPrice = "FTaxPrice";
            //是否赠品
            this.FIsFreeKey = "FIsFree";

            // FOrderTypeKey and FTypeKey hold the string "0", while the other keys name bill
            // fields.
            this.FOrderTypeKey = "0";
            this.FTypeKey = "0";
            // Numeric, unlike the keys above, and equal to its DefaultValue attribute.
            // FGetPriceFromOrder is not assigned here and has no DefaultValue attribute, so it
            // starts false.
            this.FDateScopeKey = 180;
        }

        #region 业务服务类型属性
        /// <summary>
        /// 业务服务类型
        /// </summary>
        [DefaultValue(500000)]
        [SimpleProperty]
        public override long ActionId
        {
            // Forwards to the base class; the override exists to attach DefaultValue 500000 and
            // the SimpleProperty marker.
            get { return base.ActionId; }
            set { base.ActionId = value; }
        }
        #endregion

        #region 业务服务的默认参数属性

        /// <summary>
        /// 销售组织key
        /// </summary>
        [DefaultValue("FSaleOrgId")]
        [SimpleProperty]
        public virtual string FSaleOrgIdKey { get; set; }

        /// <summary>
        /// 物料key
        /// </summary>
        [DefaultValue("FMaterialId")]
        [SimpleProperty]
        public virtual string FMaterialKey { get; set; }

        /// <summary>
        /// 结算币别key
        /// </summary>
        [DefaultValue("FSettleCurrId")]
        [SimpleProperty]
        public virtual string FSettleCurrIdKey { get; set; }

        /// <summary>
        /// 公式中有客户的去查数字段key
        /// </summary>
        [DefaultValue("FCustId")]
        [SimpleProperty]
        public virtual string FCustKey { get; set; }

        /// <summary>
        /// 赠品标识
        /// </summary>
        [DefaultValue("FIsFree")]
        [SimpleProperty]
        public virtual string FIsFreeKey { get; set; }
        /// <summary>
        /// 单据销售价key
        /// </summary>
        [DefaultValue("FPrice")]
        [SimpleProperty]
        public virtual string FPriceKey { get; set; }

        /// <summary>
        /// 单位标识
        /// </summary>
        [DefaultValue("FUnitId")]
        [SimpleProperty]
        public virtual string FUnitIdKey { get; set; }

        /// <summary>
        /// 是否含税
        /// </summary>
        [DefaultValue("FIsIncludedTax")]
        [SimpleProperty]
        public virtual string FIncludeTaxKey { get; set; }

        /// <summary>
        /// 价税合计标识Key
        /// </summary>
        [DefaultValue("FTaxPrice")]
        [SimpleProperty]
        public virtual string FTaxPriceKey { get; set; }

        /// <summary>
        /// 辅助属性key
        /// </summary>
        [DefaultValue("FAuxPropId")]
        [SimpleProperty]

        public virtual string FAuxPropKey { get; set; }

        /// <summary>
        /// 销售价绝对域
        /// </summary>
        [DefaultValue("FPrice")]
        [SimpleProperty]
        public virtual string FPrice { get; set; }

        /// <summary>
        /// 价税和计绝对域
        /// </summary>
        [DefaultValue("FTaxPrice")]
        [SimpleProperty]
        public virtual string FTaxPrice { get; set; }

        /// <summary>
		/// 订单类型
		/// </summary>
        [DefaultValue("0")]
        [SimpleProperty]
        public virtual string FOrderTypeKey { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        [DefaultValue("0")]
        [SimpleProperty]
        public virtual string FTypeKey { get; set; }

        /// <summary>
        /// 取价时间范围
        /// </summary>
        [DefaultValue(180)]
        [SimpleProperty]
        public virtual long FDateScopeKey { get; set; }

        /// <summary>
        /// 是否从订单取价
        /// </summary>
        [SimpleProperty]
        public virtual bool FGetPriceFromOrder { get; set; }

        #endregion
    }
}
