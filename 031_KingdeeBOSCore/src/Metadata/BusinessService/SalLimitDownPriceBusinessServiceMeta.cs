/*
 * Stores settings for a business service. The settings are an action id and a set of string
 * properties, each holding a field key on a bill, such as "FTaxNetPrice" and "FLimitDownPrice".
 * Both constructors run InitDefaultValue, so a new instance starts with each of the first nineteen
 * keys set to the same string as its DefaultValue attribute. Callers can then override single
 * keys. The class only stores values and has no other logic.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    [Description("销售限价字段元数据类")]
    public class SalLimitDownPriceBusinessServiceMeta : FormBusinessService
    {
        public SalLimitDownPriceBusinessServiceMeta()
        {
            // DefaultValueAttribute only describes a default and never assigns it, so the values
            // have to be set explicitly here. Without this call every key property would start
            // null.
            InitDefaultValue();
        }

        public SalLimitDownPriceBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            // InitDefaultValue runs after the base constructor has handled baseService, so
            // ActionId ends up 49000 whatever the base constructor assigned.
            InitDefaultValue();
        }

        private void InitDefaultValue()
        {
            // Each assignment mirrors the DefaultValue attribute on the matching property. Keep
            // the two in step when changing a default, since the attribute alone sets nothing.
            this.ActionId = (long)49000;
            this.FBillTypeIdKey = "FBillTypeId";
            this.FIsFreeKey = "FIsFree";
            this.FTaxNetPriceKey = "FTaxNetPrice";
            this.FLimitDownPriceKey = "FLimitDownPrice";
            this.FMaterialIdKey = "FMaterialId";
            this.FUnitIdKey = "FUnitId";
            this.FPriceUnitIdKey = "FPriceUnitId";
            // The property name says currency, but the default points at the field key
            // FSettleCurrId.
            this.FCurrencyIdKey = "FSettleCurrId";
            this.FPriceCoefficientKey = "FPriceCoefficient";
            this.FPriceListIdKey = "FPriceListId";
            // FBillDateKey defaults to the key FDate, not to a key that contains BillDate.
            this.FBillDateKey = "FDate";
            this.FEntryTaxRateKey = "FEntryTaxRate";
            this.FQtyKey = "FQty";
            this.FAuxPropIdKey = "FAuxPropId";
            this.FSaleOrgIdKey = "FSaleOrgId";
            this.FPriceListEntryKey = "FPriceListEntry";
            this.FLotKey = "FLot";
            this.FBomIdKey = "FBomId";
            this.FRowTypeKey = "FRowType";
            this.FCustIdKey = "FCustId";
        }
        /// <summary>
        /// ActionId is overridden only to attach the 49000 default and SimpleProperty. The getter
        /// and setter pass straight through to the base property.
        /// </summary>
        [DefaultValue(49000)]
        [SimpleProperty]
        public override long ActionId
        {
            get { return base.ActionId; }
            set { base.ActionId = value; }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBillTypeId")]
        public string FBillTypeIdKey { get; set; }
        /// <summary>
        /// 是否赠品
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FIsFree")]
        public string FIsFreeKey { get; set; }
        /// <summary>
        /// 含税净价
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FTaxNetPrice")]
        public string FTaxNetPriceKey { get; set; }
        /// <summary>
        /// 最低限价
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FLimitDownPrice")]
        public string FLimitDownPriceKey { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FMaterialId")]
        public string FMaterialIdKey { get; set; }
        /// <summary>
        /// 单位内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FUnitId")]
        public string FUnitIdKey { get; set; }
        /// <summary>
        /// 价目单位内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceUnitId")]
        public string FPriceUnitIdKey { get; set; }
        /// <summary>
        /// 结算币别内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSettleCurrId")]
        public string FCurrencyIdKey { get; set; }
        /// <summary>
        /// 价目换算系数
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceCoefficient")]
        public string FPriceCoefficientKey { get; set; }
        /// <summary>
        /// 价目表内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceListId")]
        public string FPriceListIdKey { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDate")]
        public string FBillDateKey { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FEntryTaxRate")]
        public string FEntryTaxRateKey { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FQty")]
        public string FQtyKey { get; set; }
        /// <summary>
        /// 辅助属性内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FAuxPropId")]
        public string FAuxPropIdKey { get; set; }
        /// <summary>
        /// 销售组织内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSaleOrgId")]
        public string FSaleOrgIdKey { get; set; }
        /// <summary>
        /// 价目表明细
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceListEntry")]
        public string FPriceListEntryKey { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FLot")]
        public virtual string FLotKey { get; set; }
        /// <summary>
        /// BOM内码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBomId")]
        public virtual string FBomIdKey { get; set; }
        /// <summary>
        /// 行类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FRowType")]
        public string FRowTypeKey { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FCustId")]
        public string FCustIdKey { get; set; }

        /// <summary>
        /// This property and the five after it have no DefaultValue and are not set by
        /// InitDefaultValue, so they stay null until assigned. Like FLotKey and FBomIdKey, they are
        /// virtual.
        /// </summary>
        [SimpleProperty]
        public virtual string FDefBaseDataOKey { get; set; }

        [SimpleProperty]
        public virtual string FDefBaseDataTKey { get; set; }

        [SimpleProperty]
        public virtual string FDefAssistantOKey { get; set; }

        [SimpleProperty]
        public virtual string FDefAssistantTKey { get; set; }

        [SimpleProperty]
        public virtual string FDefTextOKey { get; set; }

        [SimpleProperty]
        public virtual string FDefTextTKey { get; set; }
    }
}
