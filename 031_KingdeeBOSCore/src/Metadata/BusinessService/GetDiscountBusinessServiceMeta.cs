/*
 * Carries the settings of the material price, quantity-discount and price-offer business service:
 * an ActionId of 43 and 27 strings, each naming a form field. The fields include sales
 * organization, material, customer, quantity, unit, price, tax price, discount, discount rate and
 * the price and discount lists. Both constructors call InitDefaultValue, which gives every string
 * the same text its DefaultValue attribute shows.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 获取材料的价目、数量折扣及价格优惠业务服务描述信息
    /// </summary>
    [Serializable]
    public class GetDiscountBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Only this constructor sets ActionId to 43, matching the DefaultValue attribute on the
        /// override below.
        /// </summary>
        public GetDiscountBusinessServiceMeta()
            : base()
        {
            // The order against InitDefaultValue does not matter, since InitDefaultValue leaves
            // ActionId alone.
            ActionId = 43;
            InitDefaultValue();
        }

        /// <summary>
        /// This constructor does not assign ActionId, so its value is whatever the base constructor
        /// leaves after taking baseService.
        /// </summary>
        public GetDiscountBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            InitDefaultValue();
        }

        /// <summary>
        /// The DefaultValue attributes only describe a default, so these assignments are what
        /// actually give a new instance its keys. Each string must stay equal to its property's
        /// attribute text, and a key property added without a line here starts null.
        /// </summary>
        private void InitDefaultValue()
        {
            FSaleOrgIdKey = "FSaleOrgId";
            FMaterialKey = "FMaterialId";
            FDiscountListKey = "FDiscountListId";
            FDateKey = "FDate";
            // Several property names differ from their defaults. FPricePointKey holds
            // FPriceTimePoint, FIncludeTaxKey holds FIsIncludedTax, FIsAwayKey holds FGiveAway,
            // FPriceRatioKey holds FPriceCoefficient, and FEntryDiscountListKey's value has no Id
            // suffix.
            FPricePointKey = "FPriceTimePoint";
            FIsFreeKey = "FIsFree";
            FUnitIdKey = "FUnitId";
            FQtyKey = "FQty";
            FAuxPropKey = "FAuxPropId";
            FIncludeTaxKey = "FIsIncludedTax";
            FIsAwayKey = "FGiveAway";
            FPriceRatioKey = "FPriceCoefficient";
            FPriceKey = "FPrice";
            FTaxPriceKey = "FTaxPrice";
            FDiscountKey = "FDiscount";
            FDiscountRateKey = "FDiscountRate";
            FLotKey = "FLot";
            FBomIdKey = "FBomId";
            FEntryPriceListKey = "FEntryPriceListId";
            FPriceDiscountKey = "FPriceDiscount";
            FPriceListKey = "FPriceListId";
            FSettleCurrIdKey = "FSettleCurrId";
            FCustIdKey = "FCustId";
            FSaleDeptIdKey = "FSaleDeptId";
            FSaleGroupIdKey = "FSaleGroupId";
            FSalerIdKey = "FSalerId";
            FEntryDiscountListKey = "FEntryDiscountList";
        }

        /// <summary>
        /// 业务操作ID
        /// </summary>
        [System.ComponentModel.DefaultValue(43)]
        [SimpleProperty()]
        public override long ActionId
        {
            // Both accessors only forward to base.ActionId; the override differs from the base
            // member only by the DefaultValue(43) and SimpleProperty attributes it carries.
            get
            {
                return base.ActionId;
            }

            set
            {
                base.ActionId = value;
            }
        }

        [System.ComponentModel.DefaultValue("FSaleOrgId")]
        [SimpleProperty()]
        public virtual string FSaleOrgIdKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FMaterialId")]
        [SimpleProperty()]
        public virtual string FMaterialKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FDate")]
        [SimpleProperty()]
        public virtual string FDateKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FPriceTimePoint")]
        [SimpleProperty()]
        public virtual string FPricePointKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FIsIncludedTax")]
        [SimpleProperty()]
        public virtual string FIncludeTaxKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FIsFree")]
        [SimpleProperty()]
        public virtual string FIsFreeKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FGiveAway")]
        [SimpleProperty()]
        public virtual string FIsAwayKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FQty")]
        [SimpleProperty()]
        public virtual string FQtyKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FUnitId")]
        [SimpleProperty()]
        public virtual string FUnitIdKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FAuxPropId")]
        [SimpleProperty()]
        public virtual string FAuxPropKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FPriceCoefficient")]
        [SimpleProperty()]
        public virtual string FPriceRatioKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FPrice")]
        [SimpleProperty()]
        public virtual string FPriceKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FTaxPrice")]
        [SimpleProperty()]
        public virtual string FTaxPriceKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FDiscount")]
        [SimpleProperty()]
        public virtual string FDiscountKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FDiscountRate")]
        [SimpleProperty()]
        public virtual string FDiscountRateKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FDiscountListId")]
        [SimpleProperty()]
        public virtual string FDiscountListKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FLot")]
        [SimpleProperty()]
        public virtual string FLotKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FBomId")]
        [SimpleProperty()]
        public virtual string FBomIdKey
        {
            get;
            set;
        }

        /// <summary>
        /// FEntryPriceListKey and FPriceListKey default to different fields, FEntryPriceListId and
        /// FPriceListId, and are set independently of each other.
        /// </summary>
        [System.ComponentModel.DefaultValue("FEntryPriceListId")]
        [SimpleProperty()]
        public virtual string FEntryPriceListKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FPriceDiscount")]
        [SimpleProperty()]
        public virtual string FPriceDiscountKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FPriceListId")]
        [SimpleProperty()]
        public virtual string FPriceListKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FSettleCurrId")]
        [SimpleProperty()]
        public virtual string FSettleCurrIdKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FCustId")]
        [SimpleProperty()]
        public virtual string FCustIdKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FSaleDeptId")]
        [SimpleProperty()]
        public virtual string FSaleDeptIdKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FSaleGroupId")]
        [SimpleProperty()]
        public virtual string FSaleGroupIdKey
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue("FSalerId")]
        [SimpleProperty()]
        public virtual string FSalerIdKey
        {
            get;
            set;
        }

        /// <summary>
        /// Not to be confused with FDiscountListKey: this one defaults to FEntryDiscountList, the
        /// other to FDiscountListId, and each names its own field.
        /// </summary>
        [System.ComponentModel.DefaultValue("FEntryDiscountList")]
        [SimpleProperty()]
        public virtual string FEntryDiscountListKey
        {
            get;
            set;
        }
    }
}
