/*
 * Gives typed access to the dynamic records that BOM expansion works with: BOM headers, flex
 * values and their entries, processes, items, materials with their sub-tables, and the expansion
 * option set. Each nested class wraps one DynamicObject and registers its fields once, in a static
 * constructor, against that class's type descriptor (ENG_BOMType, MATERIALType and so on). Each
 * registration pairs a property name with a database alias and stores the returned DynamicProperty
 * in a static field. Instance properties then read or write that field's value on the wrapped
 * DataEntity. Implicit conversions let callers assign a raw DynamicObject straight to a wrapper
 * variable, with null staying null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand {
    public partial class BomExpandView:IdView {
        
        /// <summary>
        /// Read-only view of a BOM header that exposes category, use, yield rate, key and using
        /// organization; values are read through the static DynamicProperty fields below.
        /// </summary>
        public class ENG_BOM: NameNumberMasterIdView {
            
            public ENG_BOM(DynamicObject obj):
            base(obj) {
            }
            
            /// <summary>
            /// Lets a DynamicObject be assigned where an ENG_BOM is expected; a null record gives a
            /// null view instead of a wrapper around null, so callers can test the result directly.
            /// </summary>
            public static implicit operator ENG_BOM(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new ENG_BOM(obj);
            }

            /// <summary>
            /// Set only by the static constructor; the getters below depend on it, and C# runs that
            /// constructor before any member of ENG_BOM is first used.
            /// </summary>
            public static readonly DynamicProperty BOMCATEGORYProperty;
            
            public string BOMCATEGORY {
                get {
                    return ((string)(BOMCATEGORYProperty.GetValue(this.DataEntity)));
                }
            }

            public static readonly DynamicProperty BOMUSEProperty;
            
            public string BOMUSE {
                get {
                    return ((string)(BOMUSEProperty.GetValue(this.DataEntity)));
                }
            }

            public static readonly DynamicProperty IdProperty;
            
            public long Id {
                get {
                    // Unboxes straight to long, so the stored value must be a boxed long; a null
                    // or a boxed int would make this cast throw instead of returning zero.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }

            /// <summary>
            /// Holds the organization as a whole referenced object. It is registered with
            /// DbIgnoreAttribute, while the key itself comes from UseOrgId_Id, so the two
            /// properties are paired views of one reference.
            /// </summary>
            public static readonly DynamicProperty UseOrgIdProperty;
            
            public ORG_Organizations UseOrgId {
                get {
                    // Casts to DynamicObject first so that the user-defined conversion to
                    // ORG_Organizations applies; a value that is not a DynamicObject fails at that
                    // first cast.
                    return ((ORG_Organizations)((DynamicObject)(UseOrgIdProperty.GetValue(this.DataEntity))));
                }
            }

            public static readonly DynamicProperty UseOrgId_IdProperty;
            
            /// <summary>
            /// Numeric key of the using organization, read from alias FUSEORGID; use this when only
            /// the id is needed rather than the whole organization object.
            /// </summary>
            public long UseOrgId_Id {
                get {
                    return ((long)(UseOrgId_IdProperty.GetValue(this.DataEntity)));
                }
            }

            public static readonly DynamicProperty YIELDRATEProperty;
            
            public decimal YIELDRATE {
                get {
                    // Read as decimal, so the stored value must already be a boxed decimal; a
                    // double or int in the record would make the unboxing cast throw.
                    return ((decimal)(YIELDRATEProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Registration order here has no effect on the getters, because each property keeps
            /// its own handle. Each alias must match the column name the descriptor expects, or
            /// reads of that property will not find their data.
            /// </summary>
            static ENG_BOM() {
                BOMCATEGORYProperty = ENG_BOMType.RegisterSimpleProperty("BOMCATEGORY", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FBOMCATEGORY"}});
                BOMUSEProperty = ENG_BOMType.RegisterSimpleProperty("BOMUSE", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FBOMUSE"}});
                // The Id registrations in this file are the only ones that pass true to
                // SimplePropertyAttribute; FID is the alias for this key.
                IdProperty = ENG_BOMType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FID"}});
                // Complex property typed by ORG_OrganizationsType; the DbIgnoreAttribute is what
                // sets it apart from the FUSEORGID registration that follows.
                UseOrgIdProperty = ENG_BOMType.RegisterComplexProperty("UseOrgId", ORG_OrganizationsType, false, new object[] {
                            new DbIgnoreAttribute()});
                UseOrgId_IdProperty = ENG_BOMType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FUSEORGID"}});
                YIELDRATEProperty = ENG_BOMType.RegisterSimpleProperty("YIELDRATE", typeof(decimal), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FYIELDRATE"}});
            }
        }
        
        /// <summary>
        /// Minimal view of a flex value record that adds only the key Id (alias FID) to what
        /// NameNumberView provides.
        /// </summary>
        public class BOS_FLEXVALUE: NameNumberView {
            
            public BOS_FLEXVALUE(DynamicObject obj):
            base(obj) {
            }
            
            /// <summary>
            /// Same null-preserving conversion as the other views: a null DynamicObject maps to a
            /// null BOS_FLEXVALUE.
            /// </summary>
            public static implicit operator BOS_FLEXVALUE(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new BOS_FLEXVALUE(obj);
            }

            public static readonly DynamicProperty IdProperty;
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Registers only the key; any other field of the record must be reached through the
            /// base view or the raw DataEntity.
            /// </summary>
            static BOS_FLEXVALUE() {
                IdProperty = BOS_FLEXVALUEType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FID"}});
            }
        }
        
        /// <summary>
        /// Minimal read-only view of a process record, keyed by FID; it follows the same
        /// registration and conversion pattern as ENG_BOM.
        /// </summary>
        public class ENG_PROCESS: NameNumberMasterIdView {
            
            public ENG_PROCESS(DynamicObject obj):
            base(obj) {
            }
            
            public static implicit operator ENG_PROCESS(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new ENG_PROCESS(obj);
            }

            public static readonly DynamicProperty IdProperty;
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            static ENG_PROCESS() {
                IdProperty = ENG_PROCESSType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FID"}});
            }
        }
        
        /// <summary>
        /// View of one entry row under a flex value; unlike the header views, its key can be
        /// written and it can be built with a form model.
        /// </summary>
        public class FLEXVALUESENTRY: NameNumberView {
            
            public FLEXVALUESENTRY(DynamicObject obj):
            base(obj) {
            }
            
            /// <summary>
            /// Passes the form model through to the base view together with the row, for use when
            /// the entry is bound to an open form rather than a bare record.
            /// </summary>
            public FLEXVALUESENTRY(IDynamicFormModel model, DynamicObject dataEntity):
            base(model, dataEntity) {
            }
            
            public static implicit operator FLEXVALUESENTRY(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new FLEXVALUESENTRY(obj);
            }

            public static readonly DynamicProperty IdProperty;
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
                // Writes straight through IdProperty.SetValue, without the field-key string that
                // BomExpandOption's setters pass to this.SetValue.
                set {
                    IdProperty.SetValue(this.DataEntity, value);
                }
            }
            static FLEXVALUESENTRY() {
                IdProperty = FLEXVALUESENTRYType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                // Entry rows use FEntryID as their key alias, not the FID used by
                                // the header records above.
                                Alias="FEntryID"}});
            }
        }
        
        /// <summary>
        /// Read-only view of an item record whose key is mapped to FItemID.
        /// </summary>
        public class Item: NameNumberMasterIdView {
            
            public Item(DynamicObject obj):
            base(obj) {
            }
            
            public static implicit operator Item(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new Item(obj);
            }

            public static readonly DynamicProperty IdProperty;
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            static Item() {
                IdProperty = ItemType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FItemID"}});
            }
        }
        
        /// <summary>
        /// View of a material record that exposes its key, using organization and eight sub-tables;
        /// each sub-table is registered as a collection property and wrapped on first access.
        /// </summary>
        public class MATERIAL: NameNumberMasterIdView {
            
            public MATERIAL(DynamicObject obj):
            base(obj) {
            }
            
            public static implicit operator MATERIAL(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new MATERIAL(obj);
            }

            public static readonly DynamicProperty IdProperty;
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }

            /// <summary>
            /// Handle for the MaterialAuxPty collection registered in the static constructor; the
            /// list property below reads the raw DynamicObjectCollection through it.
            /// </summary>
            public static readonly DynamicProperty MaterialAuxPtyListProperty;
            
            /// <summary>
            /// Caches the typed wrapper so that repeated reads of MaterialAuxPtyList return the
            /// same collection object for this view instance.
            /// </summary>
            private DynamicObjectViewCollection<MaterialAuxPty> _MaterialAuxPtyList;

            public DynamicObjectViewCollection<MaterialAuxPty> MaterialAuxPtyList {
                get {
                    // The wrapper is built on the first read from whatever collection the record
                    // holds at that moment. Later reads reuse it, even if the record's collection
                    // is replaced afterwards. If the stored value is not a
                    // DynamicObjectCollection, the cast throws on that first read.
                    this._MaterialAuxPtyList = (this._MaterialAuxPtyList ?? new DynamicObjectViewCollection<MaterialAuxPty>(((DynamicObjectCollection)(MaterialAuxPtyListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialAuxPtyList;
                }
            }

            public static readonly DynamicProperty MaterialBaseListProperty;
            
            private DynamicObjectViewCollection<MaterialBase> _MaterialBaseList;

            public DynamicObjectViewCollection<MaterialBase> MaterialBaseList {
                get {
                    // Same lazy, cached wrapping as MaterialAuxPtyList, here over the MaterialBase
                    // rows; the other sub-table properties below follow this pattern too.
                    this._MaterialBaseList = (this._MaterialBaseList ?? new DynamicObjectViewCollection<MaterialBase>(((DynamicObjectCollection)(MaterialBaseListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialBaseList;
                }
            }

            public static readonly DynamicProperty MaterialPlanListProperty;
            
            private DynamicObjectViewCollection<MaterialPlan> _MaterialPlanList;

            public DynamicObjectViewCollection<MaterialPlan> MaterialPlanList {
                get {
                    this._MaterialPlanList = (this._MaterialPlanList ?? new DynamicObjectViewCollection<MaterialPlan>(((DynamicObjectCollection)(MaterialPlanListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialPlanList;
                }
            }

            public static readonly DynamicProperty MaterialProduceListProperty;
            
            private DynamicObjectViewCollection<MaterialProduce> _MaterialProduceList;

            public DynamicObjectViewCollection<MaterialProduce> MaterialProduceList {
                get {
                    this._MaterialProduceList = (this._MaterialProduceList ?? new DynamicObjectViewCollection<MaterialProduce>(((DynamicObjectCollection)(MaterialProduceListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialProduceList;
                }
            }

            public static readonly DynamicProperty MaterialPurchaseListProperty;
            
            private DynamicObjectViewCollection<MaterialPurchase> _MaterialPurchaseList;

            public DynamicObjectViewCollection<MaterialPurchase> MaterialPurchaseList {
                get {
                    this._MaterialPurchaseList = (this._MaterialPurchaseList ?? new DynamicObjectViewCollection<MaterialPurchase>(((DynamicObjectCollection)(MaterialPurchaseListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialPurchaseList;
                }
            }

            public static readonly DynamicProperty MaterialQMListProperty;
            
            private DynamicObjectViewCollection<MaterialQM> _MaterialQMList;

            public DynamicObjectViewCollection<MaterialQM> MaterialQMList {
                get {
                    this._MaterialQMList = (this._MaterialQMList ?? new DynamicObjectViewCollection<MaterialQM>(((DynamicObjectCollection)(MaterialQMListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialQMList;
                }
            }

            public static readonly DynamicProperty MaterialSaleListProperty;
            
            private DynamicObjectViewCollection<MaterialSale> _MaterialSaleList;

            public DynamicObjectViewCollection<MaterialSale> MaterialSaleList {
                get {
                    this._MaterialSaleList = (this._MaterialSaleList ?? new DynamicObjectViewCollection<MaterialSale>(((DynamicObjectCollection)(MaterialSaleListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialSaleList;
                }
            }

            public static readonly DynamicProperty MaterialStockListProperty;
            
            private DynamicObjectViewCollection<MaterialStock> _MaterialStockList;

            public DynamicObjectViewCollection<MaterialStock> MaterialStockList {
                get {
                    this._MaterialStockList = (this._MaterialStockList ?? new DynamicObjectViewCollection<MaterialStock>(((DynamicObjectCollection)(MaterialStockListProperty.GetValue(this.DataEntity)))));
                    return this._MaterialStockList;
                }
            }

            public static readonly DynamicProperty UseOrgIdProperty;
            
            /// <summary>
            /// Same two-step cast as ENG_BOM.UseOrgId: the stored value is taken as a
            /// DynamicObject, then converted to the organization view.
            /// </summary>
            public ORG_Organizations UseOrgId {
                get {
                    return ((ORG_Organizations)((DynamicObject)(UseOrgIdProperty.GetValue(this.DataEntity))));
                }
            }

            public static readonly DynamicProperty UseOrgId_IdProperty;
            
            public long UseOrgId_Id {
                get {
                    return ((long)(UseOrgId_IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Registers the key, the eight sub-table collections and the organization pair; each
            /// collection is registered under its sub-table name with that table's item type and no
            /// extra attributes.
            /// </summary>
            static MATERIAL() {
                IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FMATERIALID"}});
                // The name MaterialAuxPty here is the registered collection name, while the C#
                // property is MaterialAuxPtyList. Code that looks the collection up by name must
                // use the registered form.
                MaterialAuxPtyListProperty = MATERIALType.RegisterCollectionProperty("MaterialAuxPty", MaterialAuxPtyType, null, new object[0]);
                MaterialBaseListProperty = MATERIALType.RegisterCollectionProperty("MaterialBase", MaterialBaseType, null, new object[0]);
                MaterialPlanListProperty = MATERIALType.RegisterCollectionProperty("MaterialPlan", MaterialPlanType, null, new object[0]);
                MaterialProduceListProperty = MATERIALType.RegisterCollectionProperty("MaterialProduce", MaterialProduceType, null, new object[0]);
                MaterialPurchaseListProperty = MATERIALType.RegisterCollectionProperty("MaterialPurchase", MaterialPurchaseType, null, new object[0]);
                MaterialQMListProperty = MATERIALType.RegisterCollectionProperty("MaterialQM", MaterialQMType, null, new object[0]);
                MaterialSaleListProperty = MATERIALType.RegisterCollectionProperty("MaterialSale", MaterialSaleType, null, new object[0]);
                MaterialStockListProperty = MATERIALType.RegisterCollectionProperty("MaterialStock", MaterialStockType, null, new object[0]);
                // Organization reference and FUSEORGID key are registered as a pair, exactly as in
                // ENG_BOM.
                UseOrgIdProperty = MATERIALType.RegisterComplexProperty("UseOrgId", ORG_OrganizationsType, false, new object[] {
                            new DbIgnoreAttribute()});
                UseOrgId_IdProperty = MATERIALType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FUSEORGID"}});
            }
        }
        
        /// <summary>
        /// Read-write view of the options that steer a BOM expansion: expansion depth, whether to
        /// expand or delete virtual materials, whether to delete expired ones, scrap-rate type,
        /// validity date and a plug-in list.
        /// </summary>
        public class BomExpandOption: IdView {
            
            public BomExpandOption(DynamicObject obj):
            base(obj) {
            }
            
            /// <summary>
            /// Model-aware constructor; the setters below pass this view, a field key and the
            /// record to the inherited SetValue method.
            /// </summary>
            public BomExpandOption(IDynamicFormModel model, DynamicObject dataEntity):
            base(model, dataEntity) {
            }
            
            /// <summary>
            /// Null-preserving conversion, so a missing option record yields a null BomExpandOption
            /// rather than an empty one.
            /// </summary>
            public static implicit operator BomExpandOption(DynamicObject obj) {
                if ((obj == null)) {
                    return null;
                }
                return new BomExpandOption(obj);
            }

            public static readonly DynamicProperty DeleteExpireMaterialProperty;
            
            /// <summary>
            /// Read by unboxing to bool, so the record must hold a real boolean even though the
            /// column is registered with a fixed-length string DbType.
            /// </summary>
            public bool DeleteExpireMaterial {
                get {
                    return ((bool)(DeleteExpireMaterialProperty.GetValue(this.DataEntity)));
                }
                set {
                    // Writes through the inherited SetValue, passing the field key
                    // FDeleteExpireMaterial alongside the property. That key differs in case from
                    // the registered alias FDELETEEXPIREMATERIAL.
                    this.SetValue(DeleteExpireMaterialProperty, "FDeleteExpireMaterial", this.DataEntity, value);
                }
            }

            public static readonly DynamicProperty DeleteVirtualMaterialProperty;
            
            public bool DeleteVirtualMaterial {
                get {
                    return ((bool)(DeleteVirtualMaterialProperty.GetValue(this.DataEntity)));
                }
                set {
                    this.SetValue(DeleteVirtualMaterialProperty, "FDeleteVirtualMaterial", this.DataEntity, value);
                }
            }

            public static readonly DynamicProperty ExpandLevelProperty;
            
            /// <summary>
            /// Expansion depth stored as a long; a null in the record makes the unboxing cast throw
            /// rather than return zero.
            /// </summary>
            public long ExpandLevel {
                get {
                    return ((long)(ExpandLevelProperty.GetValue(this.DataEntity)));
                }
                set {
                    this.SetValue(ExpandLevelProperty, "FExpandLevel", this.DataEntity, value);
                }
            }

            public static readonly DynamicProperty ExpandVirtualMaterialProperty;
            
            public bool ExpandVirtualMaterial {
                get {
                    return ((bool)(ExpandVirtualMaterialProperty.GetValue(this.DataEntity)));
                }
                set {
                    this.SetValue(ExpandVirtualMaterialProperty, "FExpandVirtualMaterial", this.DataEntity, value);
                }
            }

            public static readonly DynamicProperty PlugInListProperty;
            
            /// <summary>
            /// Plug-in list kept as one string with alias FPLUGINLIST; these views do not split or
            /// parse it.
            /// </summary>
            public string PlugInList {
                get {
                    return ((string)(PlugInListProperty.GetValue(this.DataEntity)));
                }
                set {
                    this.SetValue(PlugInListProperty, "FPlugInList", this.DataEntity, value);
                }
            }

            public static readonly DynamicProperty ScrapRateTypeProperty;
            
            public string ScrapRateType {
                get {
                    return ((string)(ScrapRateTypeProperty.GetValue(this.DataEntity)));
                }
                set {
                    this.SetValue(ScrapRateTypeProperty, "FScrapRateType", this.DataEntity, value);
                }
            }

            public static readonly DynamicProperty ValidDateProperty;
            
            /// <summary>
            /// Nullable date, so a null in the record reads back as null rather than throwing,
            /// unlike the long and bool options above.
            /// </summary>
            public Nullable<DateTime> ValidDate {
                get {
                    return ((Nullable<DateTime>)(ValidDateProperty.GetValue(this.DataEntity)));
                }
                set {
                    this.SetValue(ValidDateProperty, "FValidDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// The three boolean options are registered with DbType.StringFixedLength, while the
            /// depth, scrap-rate type, plug-in list and date use only an alias.
            /// </summary>
            static BomExpandOption() {
                DeleteExpireMaterialProperty = BomExpandOptionType.RegisterSimpleProperty("DeleteExpireMaterial", typeof(bool), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                // Sets a fixed-length string DbType for a bool property; the other
                                // two boolean flags use the same DbType, so they should be changed
                                // together.
                                Alias="FDELETEEXPIREMATERIAL", DbType=DbType.StringFixedLength}});
                DeleteVirtualMaterialProperty = BomExpandOptionType.RegisterSimpleProperty("DeleteVirtualMaterial", typeof(bool), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FDELETEVIRTUALMATERIAL", DbType=DbType.StringFixedLength}});
                ExpandLevelProperty = BomExpandOptionType.RegisterSimpleProperty("ExpandLevel", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FEXPANDLEVEL"}});
                ExpandVirtualMaterialProperty = BomExpandOptionType.RegisterSimpleProperty("ExpandVirtualMaterial", typeof(bool), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FEXPANDVIRTUALMATERIAL", DbType=DbType.StringFixedLength}});
                PlugInListProperty = BomExpandOptionType.RegisterSimpleProperty("PlugInList", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FPLUGINLIST"}});
                ScrapRateTypeProperty = BomExpandOptionType.RegisterSimpleProperty("ScrapRateType", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FSCRAPRATETYPE"}});
                // Registered as Nullable<DateTime>, which is what makes the nullable cast in the
                // ValidDate getter succeed when no date is set.
                ValidDateProperty = BomExpandOptionType.RegisterSimpleProperty("ValidDate", typeof(Nullable<DateTime>), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias="FVALIDDATE"}});
            }
        }
    }
}
