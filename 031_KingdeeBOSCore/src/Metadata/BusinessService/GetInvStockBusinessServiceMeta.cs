/*
 * Describes a form business service for inventory lookups. It records which bill field key
 * supplies each inventory dimension, such as stock organization, keeper, owner, stock, location,
 * material, lot, dates and units, and which keys the quantity results go to. Both constructors run
 * InitDefaultValue, so every mapping starts with a fixed key; only the parameterless constructor
 * also sets ActionId to 67. The twenty dimension mappings have a second form: CollapseFieldMap
 * copies them into FieldList as key/value pairs, and ExpendFieldMap reads FieldList back into the
 * properties, uppercasing each value. Quantity keys, delivery settings, flags and the plugin class
 * name are not part of FieldList and are only set directly.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
	[Serializable]
    public class GetInvStockBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Used when a new service is created: fills every default, then sets ActionId to 67, the
        /// same value its DefaultValue attribute declares.
        /// </summary>
        public GetInvStockBusinessServiceMeta() : base()
        {
            this.InitDefaultValue();
            this.ActionId = 67;
        }

        /// <summary>
        /// Builds from an existing FormBusinessService through the base constructor and then
        /// applies the defaults below. ActionId is not assigned here, so it keeps whatever the base
        /// constructor gives it.
        /// </summary>
        public GetInvStockBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            this.InitDefaultValue();
        }

        /// <summary>
        /// Assigns the starting value of each mapping. The DefaultValue attributes on the
        /// properties do not assign anything themselves, so the actual defaults come from here.
        /// Dimension keys are uppercase, while the quantity keys FInvQty, FAwaitQty and FAvbQty are
        /// mixed case.
        /// </summary>
        private void InitDefaultValue()
        {
            this.StockOrgField = "FSTOCKORGID";
            this.KeeperTypeField = "FKEEPERTYPEID";
            this.KeeperField = "FKEEPERID";
            this.OwnerTypeField = "FOWNERTYPEID";
            this.OwnerField = "FOWNERID";
            this.StockField = "FSTOCKID";
            this.StockPlaceField = "FSTOCKLOCID";
            this.MaterialField = "FMATERIALID";
            this.AuxPropertyField = "FAUXPROPID";
            this.StockStatusField = "FSTOCKSTATUSID";
            this.LotField = "FLOT";
            this.ProductDateField = "FPRODUCEDATE";
            this.ValidateToField = "FEXPIRYDATE";
            this.BomIdField = "FBOMID";
            this.MtoNoField = "FMTONO";
            this.ProjectNoField = "FPROJECTNO";
            this.BaseUnitIdField = "FBASEUNITID";
            this.UnitIdField = "FUNITID";
            this.StockQtyField = "FInvQty";
            this.AwaitQtyField = "FAwaitQty";
            this.AvailableQtyField = "FAvbQty";
            // Unlike the entries around them, these two defaults are not F-prefixed field keys.
            this.DeliQtyFrom = "SAL_DELIVERYNOTICE";
            this.DeliQtyBillStatus = "SAVE";
            // ReturnQtyField is set to the string "1" rather than to a field key.
            this.ReturnQtyField = "1";
            // PluginClassName and ExtAuxQtyField start as empty strings and have no DefaultValue
            // attribute.
            this.PluginClassName = "";
            this.ExtAuxQtyField = "";
            this.SecUnitIdField = "FSECUNITID";
            this.ExtAuxUnitIdField = "FEXTAUXUNITID";
        }

        /// <summary>
        /// Overridden only to attach the metadata attributes; get and set pass straight through to
        /// the base property.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(67)]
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

        /// <summary>
        /// Like AwaitQtyField and AvailableQtyField, this quantity key is absent from FieldList, so
        /// neither CollapseFieldMap nor ExpendFieldMap touches it.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FInvQty")]
        public virtual string StockQtyField
        {
            get;
            set;
        }

        [SimpleProperty]
        public virtual string ExtAuxQtyField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FAwaitQty")]
        public virtual string AwaitQtyField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FAvbQty")]
        public virtual string AvailableQtyField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("SAL_DELIVERYNOTICE")]
        public virtual string DeliQtyFrom
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("SAVE")]
        public virtual string DeliQtyBillStatus
        {
            get;
            set;
        }

        /// <summary>
        /// OnlyCurrentRow and FilterBlankMto start false because no constructor sets them.
        /// </summary>
        [SimpleProperty]
        public bool OnlyCurrentRow { get; set; }

        [SimpleProperty]
        [DefaultValue(1)]
        public string ReturnQtyField { get; set; }

        [SimpleProperty]
        public string PluginClassName { get; set; }

        [SimpleProperty]
        public bool FilterBlankMto { get; set; }

        /// <summary>
        /// The properties from here through ExtAuxUnitIdField are the twenty dimension mappings
        /// that round-trip through FieldList.
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKORGID")]
        public virtual string StockOrgField
        {
            get;
            set;
        }
        
        [SimpleProperty]
        [DefaultValue("FKEEPERTYPEID")]
        public virtual string KeeperTypeField
        {
            get;
            set;
        }

        [DefaultValue("FKEEPERID")]
        [SimpleProperty]
        public virtual string KeeperField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FOWNERTYPEID")]
        public virtual string OwnerTypeField
        {
            get;
            set;
        }

        [DefaultValue("FOWNERID")]
        [SimpleProperty]
        public virtual string OwnerField
        {
            get;
            set;
        }


        [DefaultValue("FSTOCKID")]
        [SimpleProperty]
        public virtual string StockField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FSTOCKLOCID")]
        public virtual string StockPlaceField
        {
            get;
            set;
        }

        [DefaultValue("FMATERIALID")]
        [SimpleProperty]
        public virtual string MaterialField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FAUXPROPID")]
        public virtual string AuxPropertyField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FSTOCKSTATUSID")]
        public virtual string StockStatusField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FLOT")]
        public virtual string LotField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FPRODUCEDATE")]
        public virtual string ProductDateField
        {
            get;
            set;
        }

        [DefaultValue("FEXPIRYDATE")]
        [SimpleProperty]
        public virtual string ValidateToField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FBOMID")]
        public virtual string BomIdField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FMTONO")]
        public virtual string MtoNoField
        {
            get;
            set;
        }

        [DefaultValue("FPROJECTNO")]
        [SimpleProperty]
        public virtual string ProjectNoField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FBASEUNITID")]
        public virtual string BaseUnitIdField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FUNITID")]
        public virtual string UnitIdField
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("FSECUNITID")]
        public virtual string SecUnitIdField
        {
            get;
            set;
        }

        [DefaultValue("FEXTAUXUNITID")]
        [SimpleProperty]
        public virtual string ExtAuxUnitIdField
        {
            get;
            set;
        }

		/// <summary>
		/// Key/value form of the dimension mappings, with mixed-case keys such as FStockOrgId. It
		/// is null until CollapseFieldMap builds it or a caller assigns it. Unlike the properties
		/// above, it carries no SimpleProperty attribute.
		/// </summary>
		public List<KeyValue> FieldList { get; set; }
        
        /// <summary>
        /// Copies FieldList back into the twenty dimension properties, so FieldList must be
        /// non-null before this is called. A key with no entry sets its property to an empty string
        /// instead of keeping the default, so a partial list clears the mappings it leaves out.
        /// Example: the entry ("FStockPlaceId", "fstocklocid") makes StockPlaceField "FSTOCKLOCID".
        /// </summary>
        public void ExpendFieldMap()
        {
            // Each key string here must match the one CollapseFieldMap writes. If they differ,
            // that property comes back empty after a round trip.
            this.StockOrgField = this.GetFieldKeyFromSetting("FStockOrgId", this.FieldList);
            this.KeeperTypeField = this.GetFieldKeyFromSetting("FKeeperTypeId", this.FieldList);
            this.KeeperField = this.GetFieldKeyFromSetting("FKeeperId", this.FieldList);
            this.OwnerTypeField = this.GetFieldKeyFromSetting("FOwnerTypeId", this.FieldList);
            this.OwnerField = this.GetFieldKeyFromSetting("FOwnerId", this.FieldList);
            this.StockField = this.GetFieldKeyFromSetting("FStockId", this.FieldList);
            this.StockPlaceField = this.GetFieldKeyFromSetting("FStockPlaceId", this.FieldList);
            this.MaterialField = this.GetFieldKeyFromSetting("FMaterialId", this.FieldList);
            this.AuxPropertyField = this.GetFieldKeyFromSetting("FAuxPropertyId", this.FieldList);
            this.StockStatusField = this.GetFieldKeyFromSetting("FStockStatusId", this.FieldList);
            this.LotField = this.GetFieldKeyFromSetting("FLot", this.FieldList);
            this.ProductDateField = this.GetFieldKeyFromSetting("FProductDate", this.FieldList);
            this.ValidateToField = this.GetFieldKeyFromSetting("FValidateTo", this.FieldList);
            this.BomIdField = this.GetFieldKeyFromSetting("FBOMId", this.FieldList);
            this.MtoNoField = this.GetFieldKeyFromSetting("FMtoNo", this.FieldList);
            this.ProjectNoField = this.GetFieldKeyFromSetting("FProjectNo", this.FieldList);
            this.BaseUnitIdField = this.GetFieldKeyFromSetting("FBaseUnitId", this.FieldList);
            this.UnitIdField = this.GetFieldKeyFromSetting("FUnitId", this.FieldList);
            this.SecUnitIdField = this.GetFieldKeyFromSetting("FSecUnitId", this.FieldList);
            this.ExtAuxUnitIdField = this.GetFieldKeyFromSetting("FExtAuxUnitId", this.FieldList);
        }
        
        /// <summary>
        /// Builds FieldList as twenty entries, one per dimension property, in a fixed order. Values
        /// are copied with no case change, so calling ExpendFieldMap afterwards returns the same
        /// values in uppercase, provided none of them is null.
        /// </summary>
        public void CollapseFieldMap()
        {
            // A new list is created on each call, so earlier entries, including any extra keys a
            // caller added, are dropped.
            this.FieldList = new List<KeyValue>();
            this.FieldList.Add(new KeyValue("FStockOrgId", this.StockOrgField));
            this.FieldList.Add(new KeyValue("FKeeperTypeId", this.KeeperTypeField));
            this.FieldList.Add(new KeyValue("FKeeperId", this.KeeperField));
            this.FieldList.Add(new KeyValue("FOwnerTypeId", this.OwnerTypeField));
            this.FieldList.Add(new KeyValue("FOwnerId", this.OwnerField));
            this.FieldList.Add(new KeyValue("FStockId", this.StockField));
            this.FieldList.Add(new KeyValue("FStockPlaceId", this.StockPlaceField));
            this.FieldList.Add(new KeyValue("FMaterialId", this.MaterialField));
            this.FieldList.Add(new KeyValue("FAuxPropertyId", this.AuxPropertyField));
            this.FieldList.Add(new KeyValue("FStockStatusId", this.StockStatusField));
            this.FieldList.Add(new KeyValue("FLot", this.LotField));
            this.FieldList.Add(new KeyValue("FProductDate", this.ProductDateField));
            this.FieldList.Add(new KeyValue("FValidateTo", this.ValidateToField));
            this.FieldList.Add(new KeyValue("FBOMId", this.BomIdField));
            this.FieldList.Add(new KeyValue("FMtoNo", this.MtoNoField));
            this.FieldList.Add(new KeyValue("FProjectNo", this.ProjectNoField));
            this.FieldList.Add(new KeyValue("FBaseUnitId", this.BaseUnitIdField));
            this.FieldList.Add(new KeyValue("FUnitId", this.UnitIdField));
			this.FieldList.Add(new KeyValue("FSecUnitId", this.SecUnitIdField));
            this.FieldList.Add(new KeyValue("FExtAuxUnitId", this.ExtAuxUnitIdField));
        }
        
        /// <summary>
        /// Scans keyValues for the first entry whose Key matches according to
        /// StringUtils.EqualsIgnoreCase. If keys are duplicated, the earliest one wins. Returns
        /// string.Empty when nothing matches; otherwise returns the matched Value converted with
        /// ToUpperInvariant, which needs that Value to be non-null.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            KeyValue keyValue = keyValues.FirstOrDefault((KeyValue item) => {
                return StringUtils.EqualsIgnoreCase(item.Key, key);
            });
            if (keyValue == null)
            {
                return string.Empty;
            }
            return keyValue.Value.ToUpperInvariant();
        }
    }
}
