/*
 * Holds the settings of a pricing form business service. Its properties name the bill field key
 * the service uses for each pricing input and output: material, price list, date, unit and
 * quantity, tax, the various prices, sales and purchase organizations, customer, supplier, lot and
 * BOM. Both constructors call InitDefaultValue, which gives each string property that has a
 * DefaultValue attribute the same value as its attribute. The parameterless constructor also sets
 * ActionId to 42. The FDef* keys start null and the boolean options start false. Nothing in the
 * class reads or transforms these values; it only carries them.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	[Serializable]
    public class GetPriceBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Used for a new service: applies the defaults, then sets ActionId to 42 to match its
        /// attribute.
        /// </summary>
        public GetPriceBusinessServiceMeta() : base()
        {
            this.InitDefaultValue();
            this.ActionId = 42;
        }

        /// <summary>
        /// Copies from a base service through the base constructor, then applies the defaults.
        /// ActionId is left as the base constructor sets it.
        /// </summary>
        public GetPriceBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            this.InitDefaultValue();
        }

        /// <summary>
        /// The assignments are grouped as general and sales keys, then lot and BOM, then
        /// purchase-side organization and supplier, then the price list entry id key. Several
        /// properties default to a key whose name differs from the property name, so look up the
        /// value here rather than inferring it from the name.
        /// </summary>
        private void InitDefaultValue()
        {
            this.FMapKey = "FMapId";
            this.FMaterialKey = "FMaterialId";
            this.FPriceCategoryKey = "FPriceListId";
            this.FDateKey = "FDate";
            this.FPricePointKey = "FPriceTimePoint";
            this.FIsFreeKey = "FIsFree";
            this.FIsAwayKey = "FGiveAway";
            // FUnitIdKey defaults to FPriceUnitId, while the separate FPriceUnitIdKey defaults to
            // FSetPriceUnitID.
            this.FUnitIdKey = "FPriceUnitId";
            this.FQtyKey = "FPriceUnitQty";
            this.FAuxPropKey = "FAuxPropId";
            this.FTaxRateKey = "FEntryTaxRate";
            this.FPriceRatioKey = "FPriceCoefficient";
            this.FPriceKey = "FPrice";
            this.FTaxPriceKey = "FTaxPrice";
            this.FUpperPriceKey = "FUpPrice";
            this.FLowerPriceKey = "FLimitDownPrice";
            this.FDefPriceKey = "FSysPrice";
            this.FPriceUnitIdKey = "FSetPriceUnitID";
            this.FSaleOrgIdKey = "FSaleOrgId";
            this.FSettleCurrIdKey = "FSettleCurrId";
            this.FCustIdKey = "FCustId";
            this.FSaleDeptIdKey = "FSaleDeptId";
            this.FSaleGroupIdKey = "FSaleGroupId";
            this.FSalerIdKey = "FSalerId";
            this.FDiscountListIdKey = "FDiscountListId";
            this.FPriceListEntryKey = "FPriceListEntry";
            this.FIsIncludedTaxKey = "FIsIncludedTax";
            this.FIsSumQtyTagKey = "FIsSumQtyTag";
            this.FIsPriceExcludeTaxKey = "FIsPriceExcludeTax";

            this.FLotKey = "FLot";
            this.FBomIdKey = "FBomId";

            this.FPurchaseOrgKey = "FPurchaseOrgId";
            this.FRequireOrgKey = "FRequireOrgId";
            this.FSupplierKey = "FSupplierId";

            this.FPriLstEntryIdKey = "FPriLstEntryId";
        }

        /// <summary>
        /// Overridden only to attach attributes; both accessors forward to the base property.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(42)]
        public override long ActionId
        {
            get
            {
                return base.ActionId;
            }
            set
            {
                base.ActionId = value;
            }
        }

        [SimpleProperty]
        [DefaultValue("FMapId")]
        public virtual string FMapKey
        {
            get;
            set;
        }

        [DefaultValue("FMaterialId")]
        [SimpleProperty]
        public virtual string FMaterialKey
        {
            get;
            set;
        }

        /// <summary>
        /// The property is named for a price category but defaults to the key FPriceListId.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriceListId")]
        public virtual string FPriceCategoryKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FDate")]
        public virtual string FDateKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FPriceTimePoint")]
        public virtual string FPricePointKey
        {
            get;
            set;
        }

        [DefaultValue("FIsFree")]
        [SimpleProperty]
        public virtual string FIsFreeKey
        {
            get;
            set;
        }

        /// <summary>
        /// FIsAwayKey defaults to the key FGiveAway.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FGiveAway")]
        public virtual string FIsAwayKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FPriceUnitId")]
        public virtual string FUnitIdKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FPriceUnitQty")]
        public virtual string FQtyKey
        {
            get;
            set;
        }

        [DefaultValue("FAuxPropId")]
        [SimpleProperty]
        public virtual string FAuxPropKey
        {
            get;
            set;
        }

        /// <summary>
        /// FTaxRateKey points at the entry-level tax rate key FEntryTaxRate by default.
        /// </summary>
        [DefaultValue("FEntryTaxRate")]
        [SimpleProperty]
        public virtual string FTaxRateKey
        {
            get;
            set;
        }

        /// <summary>
        /// FPriceRatioKey defaults to FPriceCoefficient.
        /// </summary>
        [DefaultValue("FPriceCoefficient")]
        [SimpleProperty]
        public virtual string FPriceRatioKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FPrice")]
        public virtual string FPriceKey
        {
            get;
            set;
        }
        
        [SimpleProperty]
        [DefaultValue("FTaxPrice")]
        public virtual string FTaxPriceKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FUpPrice")]
        public virtual string FUpperPriceKey
        {
            get;
            set;
        }

        /// <summary>
        /// FLowerPriceKey defaults to FLimitDownPrice, and FUpperPriceKey above defaults to
        /// FUpPrice.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FLimitDownPrice")]
        public virtual string FLowerPriceKey
        {
            get;
            set;
        }

        /// <summary>
        /// FDefPriceKey defaults to FSysPrice.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSysPrice")]
        public virtual string FDefPriceKey
        {
            get;
            set;
        }



        [DefaultValue("FSetPriceUnitID")]
        [SimpleProperty]
        public virtual string FPriceUnitIdKey
        {
            get;
            set;
        }


        [SimpleProperty]
        [DefaultValue("FPriceListEntry")]
        public virtual string FPriceListEntryKey
        {
            get;
            set;
        }

        [DefaultValue("FSaleOrgId")]
        [SimpleProperty]
        public virtual string FSaleOrgIdKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FSettleCurrId")]
        public virtual string FSettleCurrIdKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FCustId")]
        public virtual string FCustIdKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FSaleDeptId")]
        public virtual string FSaleDeptIdKey
        {
            get;
            set;
        }

        [DefaultValue("FSaleGroupId")]
        [SimpleProperty]
        public virtual string FSaleGroupIdKey
        {
            get;
            set;
        }

        [DefaultValue("FSalerId")]
        [SimpleProperty]
        public virtual string FSalerIdKey
        {
            get;
            set;
        }

        [DefaultValue("FDiscountListId")]
        [SimpleProperty]
        public virtual string FDiscountListIdKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FIsIncludedTax")]
        public virtual string FIsIncludedTaxKey
        {
            get;
            set;
        }

        [DefaultValue("FIsPriceExcludeTax")]
        [SimpleProperty]
        public virtual string FIsPriceExcludeTaxKey
        {
            get;
            set;
        }


        [DefaultValue("FLot")]
        [SimpleProperty]
        public virtual string FLotKey
        {
            get;
            set;
        }


        [SimpleProperty]
        [DefaultValue("FBomId")]
        public virtual string FBomIdKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FPurchaseOrgId")]
        public virtual string FPurchaseOrgKey
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FRequireOrgId")]
        public virtual string FRequireOrgKey
        {
            get;
            set;
        }

        [DefaultValue("FSupplierId")]
        [SimpleProperty]
        public virtual string FSupplierKey
        {
            get;
            set;
        }

        /// <summary>
        /// The FDef*OKey and FDef*TKey pairs below have no DefaultValue attribute and are not set
        /// by InitDefaultValue, so they stay null unless configured.
        /// </summary>
        [SimpleProperty]
        public virtual string FDefBaseDataOKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefBaseDataTKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefAssistantOKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefAssistantTKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefTextOKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefTextTKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefaultPriceOKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual string FDefaultPriceTKey
        {
            get;
            set;
        }
        /// <summary>
        /// FIsReserveOldPriceKey and FIsSumQtyKey are boolean options despite the Key suffix, and
        /// they start false.
        /// </summary>
        [SimpleProperty]
        public virtual bool FIsReserveOldPriceKey
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual bool FIsSumQtyKey
        {
            get;
            set;
        }

        /// <summary>
        /// The string key that accompanies FIsSumQtyKey; unlike that flag, it has a default.
        /// </summary>
        [DefaultValue("FIsSumQtyTag")]
        [SimpleProperty]
        public virtual string FIsSumQtyTagKey
        {
            get;
            set;
        }

        /// <summary>
        /// Six boolean flags paired by name with the FDef* keys above; all of them start false.
        /// </summary>
        [SimpleProperty]
        public virtual bool FIsBaseDataOToBill
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual bool FIsBaseDataTToBill
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual bool FIsAssistantOToBill
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual bool FIsAssistantTToBill
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual bool FIsTextOToBill
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual bool FIsTextTToBill
        {
            get;
            set;
        }


        /// <summary>
        /// Last default applied by InitDefaultValue.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPriLstEntryId")]
        public virtual string FPriLstEntryIdKey
        {
            get;
            set;
        }
    }
}
