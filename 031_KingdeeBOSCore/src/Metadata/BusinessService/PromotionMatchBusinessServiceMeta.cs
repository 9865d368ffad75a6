/*
 * Holds the settings of a promotion matching business service, mostly the field key strings it
 * works with, one per business value such as customer, material, quantity, price or discount. Both
 * constructors fill every key with a default, and the parameterless one also sets ActionId. Each
 * key stays settable and virtual, so a configuration or subclass can point it at other field keys.
 * Each default written in InitDefaultValue repeats the value of that property's DefaultValue
 * attribute, so the two must be changed together.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 促销策略自动匹配服务扩展属性
    /// </summary>
    [Serializable]
    public class PromotionMatchBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// 构造
        /// </summary>
        public PromotionMatchBusinessServiceMeta()
        {
            // Defaults are written in code because the DefaultValue attributes only describe a
            // default and assign nothing.
            this.InitDefaultValue();
            // Matches the DefaultValue(42) on the ActionId override; it is set after
            // InitDefaultValue, which does not touch ActionId.
            this.ActionId = 42;
        }

        /// <summary>
        /// 基础类型克隆到继承类型对象
        /// </summary>
        /// <param name="baseService">基础业务服务</param>
        public PromotionMatchBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            // This constructor does not set ActionId itself, so its value is whatever
            // base(baseService) leaves. The key properties declared in this class are all set to
            // their defaults here.
            this.InitDefaultValue();
        }

        /// <summary>
        /// 初始化扩展属性默认值
        /// </summary>
        private void InitDefaultValue()
        {
            // Each assignment below must stay equal to the matching DefaultValue attribute; a key
            // property left out here would start as null.
            this.FSaleOrgIdKey = "FSaleOrgId";
            this.FCustIdKey = "FCustId";
            this.FDateKey = "FDate";
            this.FSettleCurrIdKey = "FSettleCurrId";
            // Property names and default values differ in places: FMaterialKey defaults to
            // "FMaterialId" and FAmountKey to "FAllAmount", so a property's name does not always
            // give its field key.
            this.FMaterialKey = "FMaterialId";
            this.FAuxPropKey = "FAuxPropId";
            this.FUnitIdKey = "FUnitId";
            this.FBaseUnitIdKey = "FBaseUnitId";
            this.FIsFreeKey = "FIsFree";
            // FQtyKey and FDefaultQtyKey both default to "FQty", so until one of them is changed,
            // both point at the same field.
            this.FQtyKey = "FQty";
            this.FBaseQtyKey = "FBaseQty";
            this.FPriceKey = "FPrice";
            this.FAmountKey = "FAllAmount";
            this.FDiscountRateKey = "FDiscountRate";
            this.FDiscountKey = "FDiscount";
            this.FSeqKey = "FSeq";
            this.FPromotionMatchTypeKey = "FPromotionMatchType";
            this.FOrderOrgIdKey = "FOrderOrgId";
            this.FStockOrgIdKey = "FStockOrgId";
            this.FOwnerIdKey = "FOwnerId";
            this.FSettleOrgIdsKey = "FSettleOrgIds";
            this.FDeliveryDateKey = "FDeliveryDate";
            this.FEntryStatusKey = "FEntryStatus";
            // This is the only default here that is "1" rather than a field name.
            this.FMatchServiceTypeKey = FMatchServiceTypeKey = "1";
            this.FDefaultQtyKey = "FQty";
            // The price unit pair is kept as its own keys, separate from FUnitIdKey and FQtyKey,
            // so the two can name different fields.
            this.FPriceUnitIdKey = "FPriceUnitId";
            this.FPriceUnitQtyKey = "FPriceUnitQty";
            this.FTaxCombinationKey = "FTaxCombination";
            this.FLotKey = "FLot";
            // The last six keys point at generic slots, two base data, two text and two assist
            // data fields, whose defaults follow a numbered pattern: FBaseData1, FBaseData2 and so
            // on.
            this.FBaseData1Key = "FBaseData1";
            this.FBaseData2Key = "FBaseData2";
            this.FText1Key = "FText1";
            this.FText2Key = "FText2";
            this.FAssistData1Key = "FAssistData1";
            this.FAssistData2Key = "FAssistData2";
        }

        /// <summary>
        /// 自动匹配服务默认标识
        /// </summary>
        [SimpleProperty()]
        [DefaultValue(42)]
        public override long ActionId { get => base.ActionId; set => base.ActionId = value; }

        /// <summary>
        /// 销售组织键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FSaleOrgId")]
        public virtual string FSaleOrgIdKey { get; set; }

        /// <summary>
        /// 客户键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FCustId")]
        public virtual string FCustIdKey { get; set; }

        /// <summary>
        /// 日期键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FDate")]
        public virtual string FDateKey { get; set; }

        /// <summary>
        /// 结算币别键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FSettleCurrId")]
        public virtual string FSettleCurrIdKey { get; set; }

        /// <summary>
        /// 物料键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FMaterialId")]
        public virtual string FMaterialKey { get; set; }

        /// <summary>
        /// 辅助属性键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FAuxPropId")]
        public virtual string FAuxPropKey { get; set; }

        /// <summary>
        /// 单位键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FUnitId")]
        public virtual string FUnitIdKey { get; set; }

        /// <summary>
        /// 基本单位键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FBaseUnitId")]
        public virtual string FBaseUnitIdKey { get; set; }

        /// <summary>
        /// 是否赠品键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FIsFree")]
        public virtual string FIsFreeKey { get; set; }

        /// <summary>
        /// 单位数量键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FQty")]
        public virtual string FQtyKey { get; set; }

        /// <summary>
        /// 单位要货数量键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FQty")]
        public virtual string FDefaultQtyKey { get; set; }

        /// <summary>
        /// 基本单位数量键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FBaseQty")]
        public virtual string FBaseQtyKey { get; set; }

        /// <summary>
        /// 折扣率键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FDiscountRate")]
        public virtual string FDiscountRateKey { get; set; }

        /// <summary>
        /// 折扣额键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FDiscount")]
        public virtual string FDiscountKey { get; set; }

        /// <summary>
        /// 单价键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FPrice")]
        public virtual string FPriceKey { get; set; }

        /// <summary>
        /// 价税合计键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FAllAmount")]
        public virtual string FAmountKey { get; set; }

        /// <summary>
        /// 明细序号键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FSeq")]
        public virtual string FSeqKey { get; set; }

        /// <summary>
        /// 促销匹配类型键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FPromotionMatchType")]
        public virtual string FPromotionMatchTypeKey { get; set; }

        /// <summary>
        /// 下单组织键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FOrderOrgId")]
        public virtual string FOrderOrgIdKey { get; set; }

        /// <summary>
        /// 库存组织键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FStockOrgId")]
        public virtual string FStockOrgIdKey { get; set; }

        /// <summary>
        /// 货主键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FOwnerId")]
        public virtual string FOwnerIdKey { get; set; }

        /// <summary>
        /// 结算组织键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FSettleOrgIds")]
        public virtual string FSettleOrgIdsKey { get; set; }

        /// <summary>
        /// 核销状态键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FEntryStatus")]
        public virtual string FEntryStatusKey { get; set; }

        /// <summary>
        /// 交货日期键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FDeliveryDate")]
        public virtual string FDeliveryDateKey { get; set; }

        /// <summary>
        /// 是否分销使用促销匹配服务键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("1")]
        public virtual string FMatchServiceTypeKey { get; set; }

        /// <summary>
        /// 计价单位键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FPriceUnitId")]
        public virtual string FPriceUnitIdKey { get; set; }

        /// <summary>
        /// 计价单位数量键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FPriceUnitQty")]
        public virtual string FPriceUnitQtyKey { get; set; }

        /// <summary>
        /// 是否含税键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FTaxCombination")]
        public virtual string FTaxCombinationKey { get; set; }

        /// <summary>
        /// 批号键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FLot")]
        public virtual string FLotKey { get; set; }

        /// <summary>
        /// 基础资料1键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FBaseData1")]
        public virtual string FBaseData1Key { get; set; }

        /// <summary>
        /// 基础资料2键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FBaseData2")]
        public virtual string FBaseData2Key { get; set; }

        /// <summary>
        /// 文本1键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FText1")]
        public virtual string FText1Key { get; set; }

        /// <summary>
        /// 文本2键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FText2")]
        public virtual string FText2Key { get; set; }

        /// <summary>
        /// 辅助资料1键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FAssistData1")]
        public virtual string FAssistData1Key { get; set; }

        /// <summary>
        /// 辅助资料2键值
        /// </summary>
        [SimpleProperty()]
        [DefaultValue("FAssistData2")]
        public virtual string FAssistData2Key { get; set; }
    }
}
