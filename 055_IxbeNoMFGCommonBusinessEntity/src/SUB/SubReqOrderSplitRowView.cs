/*
 * Gives typed, property-style access to a dynamic header record for splitting one request row,
 * along with its row collection and the material, organization, unit and unit-conversion records
 * it refers to. One static DynamicObjectType per record shape is declared at the top of the outer
 * class. Static readonly DynamicProperty fields in the outer and nested classes register fields on
 * those shapes, so the metadata is built once during static initialization and shared by every
 * instance. Apart from cached collection views, instances hold no data of their own: getters read
 * from the wrapped DataEntity and cast, and setters hand the property plus a form field key to
 * SetValue. Reference fields come in pairs: a read-only complex property that yields a wrapper
 * view, and a writable _Id property holding the key.
 */
namespace IxbeNo.MFG.Common.BusinessEntity.SUB
{
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using System;
    
    
    #region -- kscopy --
    /// <summary>
    /// Header view. It can be built from a bare DynamicObject or from a form model plus data
    /// entity, and the difference matters because EntityList passes this.Model on to its row
    /// collection.
    /// </summary>
    public class SubReqOrderSplitRowView : IdView
    {
        /// <summary>
        /// Header shape, built on IdViewType as its base type. The header's own fields and the
        /// Entity collection are registered on this instance by the static fields below.
        /// </summary>
        protected static readonly DynamicObjectType BillHeadType = new DynamicObjectType("SubReqOrderSplitRowView", IdViewType, null, default(DataEntityTypeFlag), new object[] {
                    new DataEntityTypeAttribute()});
        
        /// <summary>
        /// Row shape with no base type. It gets its fields only from the registrations in the
        /// nested Entity class, and EntityListProperty attaches it to the header. Those
        /// registrations sit in Entity's static fields, so they are added when that class is
        /// initialized, not when this field is created.
        /// </summary>
        protected static readonly DynamicObjectType EntityType = new DynamicObjectType("Entity", null, null, default(DataEntityTypeFlag), new object[] {
                    new DataEntityTypeAttribute()});
        
        /// <summary>
        /// Material reference shape built on the name/number/master-id base shape, with its table
        /// as the alias. Both the header's SubReqMaterialId and the row's MaterialId reuse this one
        /// instance, and the nested MATERIAL class registers its Id on it.
        /// </summary>
        protected static readonly DynamicObjectType MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] {
                    new DataEntityTypeAttribute { Alias = "T_BD_MATERIAL" }});
        
        /// <summary>
        /// Organization reference shape, built on the name/number base shape rather than the
        /// master-id one used for material and unit. Only SubOrgIdProperty uses it.
        /// </summary>
        protected static readonly DynamicObjectType OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new object[] {
                    new DataEntityTypeAttribute { Alias = "T_ORG_Organizations" }});
        
        /// <summary>
        /// Unit reference shape shared by the header unit and by both the UnitID and BaseUnitId row
        /// fields, so any field registered on it through the nested UNIT class shows up on all
        /// three.
        /// </summary>
        protected static readonly DynamicObjectType UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new object[] {
                    new DataEntityTypeAttribute { Alias = "T_BD_UNIT" }});
        
        /// <summary>
        /// Conversion-rate shape. It is reached only through UNIT.UNITCONVERTRATEListProperty, so
        /// it appears as a child collection of each unit and never directly on the header.
        /// </summary>
        protected static readonly DynamicObjectType UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdViewType, null, default(DataEntityTypeFlag), new object[] {
                    new DataEntityTypeAttribute { Alias = "T_BD_UNITCONVERTRATE" }});
        
        /// <summary>
        /// Registers the row collection under the name Entity. This field must stay below
        /// BillHeadType and EntityType, because C# runs static field initializers in textual order
        /// and an earlier position would pass null shapes.
        /// </summary>
        public static readonly DynamicProperty EntityListProperty = BillHeadType.RegisterCollectionProperty("Entity", EntityType, null, new object[0]);
        
        /// <summary>
        /// Row view cache. It is created on the first read of EntityList and then reused for the
        /// life of this wrapper.
        /// </summary>
        private DynamicObjectViewCollection<Entity> _EntityList;
        
        /// <summary>
        /// The decimal fields register with a null default. Their getters unbox straight to
        /// decimal, so if GetValue returns null the cast throws NullReferenceException instead of
        /// reading as zero.
        /// </summary>
        public static readonly DynamicProperty FSubReqEntryQtyProperty = BillHeadType.RegisterSimpleProperty("FSubReqEntryQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
        
        public static readonly DynamicProperty PurSelQtyProperty = BillHeadType.RegisterSimpleProperty("PurSelQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
        
        /// <summary>
        /// Complex property for the organization object. It carries DbIgnoreAttribute, while the
        /// alias sits on SubOrgId_Id. The matching getter has no setter, so the organization can
        /// only be changed through the key property.
        /// </summary>
        public static readonly DynamicProperty SubOrgIdProperty = BillHeadType.RegisterComplexProperty("SubOrgId", OrganizationType, false, new DbIgnoreAttribute());
        
        public static readonly DynamicProperty SubOrgId_IdProperty = BillHeadType.RegisterSimpleProperty("SubOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FSUBORGID" });
        
        /// <summary>
        /// String fields use reference casts, so an unset value reads as null rather than throwing,
        /// unlike the decimal and long fields.
        /// </summary>
        public static readonly DynamicProperty SubReqBillNoProperty = BillHeadType.RegisterSimpleProperty("SubReqBillNo", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTEXT" });
        
        public static readonly DynamicProperty SubReqEntitySeqProperty = BillHeadType.RegisterSimpleProperty("SubReqEntitySeq", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTEXT" });
        
        /// <summary>
        /// Header unit object, read-only like the other complex properties. Its key lives in
        /// SubReqEntryUnitID_Id.
        /// </summary>
        public static readonly DynamicProperty SubReqEntryUnitIDProperty = BillHeadType.RegisterComplexProperty("SubReqEntryUnitID", UNITType, false, new DbIgnoreAttribute());
        
        /// <summary>
        /// This key has no alias and also carries DbIgnoreAttribute, unlike the material and
        /// organization keys. Both halves of the header unit reference are therefore marked
        /// DbIgnore.
        /// </summary>
        public static readonly DynamicProperty SubReqEntryUnitID_IdProperty = BillHeadType.RegisterSimpleProperty("SubReqEntryUnitID_Id", typeof(long), null, false, new Attribute[] {
                    new SimplePropertyAttribute(),
                    new DbIgnoreAttribute()});
        
        /// <summary>
        /// Header material object, marked DbIgnore. The aliased key is SubReqMaterialId_Id just
        /// below.
        /// </summary>
        public static readonly DynamicProperty SubReqMaterialIdProperty = BillHeadType.RegisterComplexProperty("SubReqMaterialId", MATERIALType, false, new DbIgnoreAttribute());
        
        public static readonly DynamicProperty SubReqMaterialId_IdProperty = BillHeadType.RegisterSimpleProperty("SubReqMaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBASE" });
        
        public static readonly DynamicProperty TotalSplitQtyProperty = BillHeadType.RegisterSimpleProperty("TotalSplitQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
        
        /// <summary>
        /// Model-less constructor, used by the implicit conversion. Only the other constructor
        /// supplies a form model.
        /// </summary>
        public SubReqOrderSplitRowView(DynamicObject obj) : 
                base(obj)
        {
        }
        
        /// <summary>
        /// Form-bound constructor. The model given here is what EntityList later passes to
        /// DynamicObjectViewCollection4Model together with the FEntity key.
        /// </summary>
        public SubReqOrderSplitRowView(IDynamicFormModel model, DynamicObject dataEntity) : 
                base(model, dataEntity)
        {
        }
        
        /// <summary>
        /// Lets a DynamicObject stand where this view is expected. A non-null object is wrapped
        /// through the model-less constructor, so every conversion creates a fresh instance with an
        /// empty EntityList cache.
        /// </summary>
        public static implicit operator SubReqOrderSplitRowView(DynamicObject obj)
        {
            // A null object yields a null view instead of a wrapper around nothing. This is what
            // makes the complex-property getters return null when no reference is attached.
            if (((object)obj == null))
            {
                return null;
            }
            return new SubReqOrderSplitRowView(obj);
        }
        
        /// <summary>
        /// Row collection view tied to this wrapper's model and the FEntity field key.
        /// </summary>
        public DynamicObjectViewCollection<Entity> EntityList
        {
            get
            {
                // The ?? means creation happens once. The first read wraps the
                // DynamicObjectCollection currently stored under EntityListProperty, and later
                // reads return that same view without reading the property again. The cast throws
                // InvalidCastException if the stored value is not a DynamicObjectCollection.
                _EntityList = (_EntityList ?? new DynamicObjectViewCollection4Model<Entity>(this.Model, "FEntity", ((DynamicObjectCollection)(EntityListProperty.GetValue(this.DataEntity)))));
                return _EntityList;
            }
        }
        
        public decimal FSubReqEntryQty
        {
            get
            {
                // Unboxing cast. It requires the stored value to be a boxed decimal exactly; any
                // other boxed numeric type throws InvalidCastException.
                return ((decimal)(FSubReqEntryQtyProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Setters pass both the property and a form field key. Usually the key is the
                // property name with an F prefix (PurSelQty becomes FPurSelQty); for the key
                // properties the _Id suffix is dropped, as in FSubOrgId. This property's name
                // already starts with F and is passed unchanged.
                this.SetValue(FSubReqEntryQtyProperty, "FSubReqEntryQty", this.DataEntity, value);
            }
        }
        
        public decimal PurSelQty
        {
            get
            {
                return ((decimal)(PurSelQtyProperty.GetValue(this.DataEntity)));
            }
            set
            {
                this.SetValue(PurSelQtyProperty, "FPurSelQty", this.DataEntity, value);
            }
        }
        
        public Organization SubOrgId
        {
            get
            {
                // With no organization attached, the DynamicObject cast passes null through and
                // the implicit operator maps it to null. With one present, each read builds a new
                // Organization wrapper, so two reads give different instances.
                return ((DynamicObject)(SubOrgIdProperty.GetValue(this.DataEntity)));
            }
        }
        
        public long SubOrgId_Id
        {
            get
            {
                // Unboxed to long, so a null stored key throws rather than reading as zero.
                return ((long)(SubOrgId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // The field key drops the _Id suffix. Because SubOrgId has no setter, this is the
                // only way this class changes the organization.
                this.SetValue(SubOrgId_IdProperty, "FSubOrgId", this.DataEntity, value);
            }
        }
        
        public string SubReqBillNo
        {
            get
            {
                return ((string)(SubReqBillNoProperty.GetValue(this.DataEntity)));
            }
            set
            {
                this.SetValue(SubReqBillNoProperty, "FSubReqBillNo", this.DataEntity, value);
            }
        }
        
        public string SubReqEntitySeq
        {
            get
            {
                return ((string)(SubReqEntitySeqProperty.GetValue(this.DataEntity)));
            }
            set
            {
                this.SetValue(SubReqEntitySeqProperty, "FSubReqEntitySeq", this.DataEntity, value);
            }
        }
        
        public UNIT SubReqEntryUnitID
        {
            get
            {
                // Same null pass-through as SubOrgId: returns null when no unit object is
                // attached, otherwise a new UNIT wrapper on each read.
                return ((DynamicObject)(SubReqEntryUnitIDProperty.GetValue(this.DataEntity)));
            }
        }
        
        public long SubReqEntryUnitID_Id
        {
            get
            {
                return ((long)(SubReqEntryUnitID_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Written under the key FSubReqEntryUnitID, which again drops the _Id suffix.
                this.SetValue(SubReqEntryUnitID_IdProperty, "FSubReqEntryUnitID", this.DataEntity, value);
            }
        }
        
        public MATERIAL SubReqMaterialId
        {
            get
            {
                // Returns null or a fresh MATERIAL wrapper, following the same pattern as the
                // other reference getters.
                return ((DynamicObject)(SubReqMaterialIdProperty.GetValue(this.DataEntity)));
            }
        }
        
        public long SubReqMaterialId_Id
        {
            get
            {
                return ((long)(SubReqMaterialId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Key setter for the header material, addressed by FSubReqMaterialId.
                this.SetValue(SubReqMaterialId_IdProperty, "FSubReqMaterialId", this.DataEntity, value);
            }
        }
        
        public decimal TotalSplitQty
        {
            get
            {
                return ((decimal)(TotalSplitQtyProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // TotalSplitQty is stored and written on its own. Nothing in this class derives it
                // from the rows' SplitQty values.
                this.SetValue(TotalSplitQtyProperty, "FTotalSplitQty", this.DataEntity, value);
            }
        }
        
        /// <summary>
        /// One split row. Its static fields register every row field on the outer EntityType, so
        /// that shape is only complete once this class has been initialized. It offers both a
        /// model-less and a model-bound constructor, like the header.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            /// <summary>
            /// The base-unit quantity and both base limits carry DbIgnoreAttribute and no alias,
            /// unlike SplitQty and the StockInLimit pair, which carry an alias.
            /// </summary>
            public static readonly DynamicProperty BaseQtyProperty = EntityType.RegisterSimpleProperty("BaseQty", typeof(decimal), null, false, new Attribute[] {
                    new SimplePropertyAttribute(),
                    new DbIgnoreAttribute()});
            
            public static readonly DynamicProperty BaseStockInLimitHProperty = EntityType.RegisterSimpleProperty("BaseStockInLimitH", typeof(decimal), null, false, new Attribute[] {
                    new SimplePropertyAttribute(),
                    new DbIgnoreAttribute()});
            
            public static readonly DynamicProperty BaseStockInLimitLProperty = EntityType.RegisterSimpleProperty("BaseStockInLimitL", typeof(decimal), null, false, new Attribute[] {
                    new SimplePropertyAttribute(),
                    new DbIgnoreAttribute()});
            
            /// <summary>
            /// Base unit object for the row, marked DbIgnore. Its key, BaseUnitId_Id, is also
            /// DbIgnore and has no alias.
            /// </summary>
            public static readonly DynamicProperty BaseUnitIdProperty = EntityType.RegisterComplexProperty("BaseUnitId", UNITType, false, new DbIgnoreAttribute());
            
            public static readonly DynamicProperty BaseUnitId_IdProperty = EntityType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new Attribute[] {
                    new SimplePropertyAttribute(),
                    new DbIgnoreAttribute()});
            
            public static readonly DynamicProperty MaterialIdProperty = EntityType.RegisterComplexProperty("MaterialId", MATERIALType, false, new DbIgnoreAttribute());
            
            /// <summary>
            /// Row material key. Together with SubReqMaterialId_Id on the header, these are the
            /// only properties in this class with the FBASE alias.
            /// </summary>
            public static readonly DynamicProperty MaterialId_IdProperty = EntityType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBASE" });
            
            /// <summary>
            /// The plan dates are nullable, so an empty value unboxes to null and the getter does
            /// not throw, unlike the decimal row fields.
            /// </summary>
            public static readonly DynamicProperty PlanFinishDateProperty = EntityType.RegisterSimpleProperty("PlanFinishDate", typeof(Nullable<DateTime>), null, false, new SimplePropertyAttribute { Alias = "FDATETIME1" });
            
            public static readonly DynamicProperty PlanStartDateProperty = EntityType.RegisterSimpleProperty("PlanStartDate", typeof(Nullable<DateTime>), null, false, new SimplePropertyAttribute { Alias = "FDATETIME" });
            
            /// <summary>
            /// Seq is the only row field aliased to FSeq and the only one whose setter bypasses
            /// this.SetValue.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = EntityType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute { Alias = "FSeq" });
            
            public static readonly DynamicProperty SplitQtyProperty = EntityType.RegisterSimpleProperty("SplitQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
            
            public static readonly DynamicProperty StockInLimitHProperty = EntityType.RegisterSimpleProperty("StockInLimitH", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
            
            public static readonly DynamicProperty StockInLimitLProperty = EntityType.RegisterSimpleProperty("StockInLimitL", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FQTY" });
            
            public static readonly DynamicProperty UnitIDProperty = EntityType.RegisterComplexProperty("UnitID", UNITType, false, new DbIgnoreAttribute());
            
            public static readonly DynamicProperty UnitID_IdProperty = EntityType.RegisterSimpleProperty("UnitID_Id", typeof(long), null, false, new Attribute[] {
                    new SimplePropertyAttribute(),
                    new DbIgnoreAttribute()});
            
            public Entity(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            public Entity(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity)
            {
            }
            
            /// <summary>
            /// Same conversion rule as the header: null maps to null, otherwise a new model-less
            /// row wrapper.
            /// </summary>
            public static implicit operator Entity(DynamicObject obj)
            {
                if (((object)obj == null))
                {
                    return null;
                }
                return new Entity(obj);
            }
            
            public decimal BaseQty
            {
                get
                {
                    return ((decimal)(BaseQtyProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Row setters follow the header pattern, pairing the property with an
                    // F-prefixed field key, here FBaseQty.
                    this.SetValue(BaseQtyProperty, "FBaseQty", this.DataEntity, value);
                }
            }
            
            public decimal BaseStockInLimitH
            {
                get
                {
                    return ((decimal)(BaseStockInLimitHProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(BaseStockInLimitHProperty, "FBaseStockInLimitH", this.DataEntity, value);
                }
            }
            
            public decimal BaseStockInLimitL
            {
                get
                {
                    return ((decimal)(BaseStockInLimitLProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(BaseStockInLimitLProperty, "FBaseStockInLimitL", this.DataEntity, value);
                }
            }
            
            public UNIT BaseUnitId
            {
                get
                {
                    // Returns null or a fresh UNIT wrapper around the base unit object.
                    return ((DynamicObject)(BaseUnitIdProperty.GetValue(this.DataEntity)));
                }
            }
            
            public long BaseUnitId_Id
            {
                get
                {
                    return ((long)(BaseUnitId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(BaseUnitId_IdProperty, "FBaseUnitId", this.DataEntity, value);
                }
            }
            
            public MATERIAL MaterialId
            {
                get
                {
                    // Returns null or a fresh MATERIAL wrapper around the row's material object.
                    return ((DynamicObject)(MaterialIdProperty.GetValue(this.DataEntity)));
                }
            }
            
            public long MaterialId_Id
            {
                get
                {
                    return ((long)(MaterialId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(MaterialId_IdProperty, "FMaterialId", this.DataEntity, value);
                }
            }
            
            public Nullable<DateTime> PlanFinishDate
            {
                get
                {
                    // Cast to Nullable<DateTime>, so a missing start or finish date comes back as
                    // null, not as DateTime.MinValue.
                    return ((Nullable<DateTime>)(PlanFinishDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(PlanFinishDateProperty, "FPlanFinishDate", this.DataEntity, value);
                }
            }
            
            public Nullable<DateTime> PlanStartDate
            {
                get
                {
                    return ((Nullable<DateTime>)(PlanStartDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(PlanStartDateProperty, "FPlanStartDate", this.DataEntity, value);
                }
            }
            
            public int Seq
            {
                get
                {
                    return ((int)(SeqProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Writes through the property directly, with no form field key. Whatever
                    // this.SetValue does with a key for the other fields does not happen for Seq.
                    SeqProperty.SetValue(this.DataEntity, value);
                }
            }
            
            public decimal SplitQty
            {
                get
                {
                    return ((decimal)(SplitQtyProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // SplitQty is written without any check against the row's stock-in limits or
                    // the header totals. This class keeps no relation between those values.
                    this.SetValue(SplitQtyProperty, "FSplitQty", this.DataEntity, value);
                }
            }
            
            public decimal StockInLimitH
            {
                get
                {
                    return ((decimal)(StockInLimitHProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StockInLimitHProperty, "FStockInLimitH", this.DataEntity, value);
                }
            }
            
            public decimal StockInLimitL
            {
                get
                {
                    return ((decimal)(StockInLimitLProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StockInLimitLProperty, "FStockInLimitL", this.DataEntity, value);
                }
            }
            
            public UNIT UnitID
            {
                get
                {
                    // Returns null or a fresh UNIT wrapper around the row unit object.
                    return ((DynamicObject)(UnitIDProperty.GetValue(this.DataEntity)));
                }
            }
            
            public long UnitID_Id
            {
                get
                {
                    return ((long)(UnitID_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Row unit key, written under FUnitID. Its property has no alias and is marked
                    // DbIgnore, like the base unit key.
                    this.SetValue(UnitID_IdProperty, "FUnitID", this.DataEntity, value);
                }
            }
        }
        
        /// <summary>
        /// Read-only view of a material reference. Only Id is registered here, on the shared
        /// MATERIALType, and everything else comes from NameNumberMasterIdView.
        /// </summary>
        public class MATERIAL : NameNumberMasterIdView
        {
            /// <summary>
            /// The true argument to SimplePropertyAttribute appears only on these Id registrations
            /// of the reference shapes, and the alias names the key column.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FMATERIALID" });
            
            public MATERIAL(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// Null maps to null. Otherwise each conversion builds a new MATERIAL wrapper.
            /// </summary>
            public static implicit operator MATERIAL(DynamicObject obj)
            {
                if (((object)obj == null))
                {
                    return null;
                }
                return new MATERIAL(obj);
            }
            
            public long Id
            {
                get
                {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
        }
        
        public class Organization : NameNumberView
        {
            /// <summary>
            /// Organization key, aliased to FOrgID and read-only through the Id getter below.
            /// </summary>
            public static readonly DynamicProperty IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FOrgID" });
            
            public Organization(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// Null maps to null. Otherwise each conversion builds a new Organization wrapper.
            /// </summary>
            public static implicit operator Organization(DynamicObject obj)
            {
                if (((object)obj == null))
                {
                    return null;
                }
                return new Organization(obj);
            }
            
            public long Id
            {
                get
                {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
        }
        
        /// <summary>
        /// Unit reference exposing its id, precision, rounding type and conversion rates. Every
        /// member is read-only, so changing a unit goes through the owning record's _Id setter
        /// instead.
        /// </summary>
        public class UNIT : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty = UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FUNITID" });
            
            /// <summary>
            /// Precision is registered and returned as long, and RoundType as text. Nothing in this
            /// class applies them to any quantity.
            /// </summary>
            public static readonly DynamicProperty PrecisionProperty = UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FPRECISION" });
            
            public static readonly DynamicProperty RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FROUNDTYPE" });
            
            /// <summary>
            /// Conversion rates hang under each unit as a child collection shaped by
            /// UNITCONVERTRATEType.
            /// </summary>
            public static readonly DynamicProperty UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE", UNITCONVERTRATEType, null, new object[0]);
            
            /// <summary>
            /// Conversion-rate view cache, filled on the first read of UNITCONVERTRATEList.
            /// </summary>
            private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;
            
            public UNIT(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// Null maps to null. Because each conversion builds a new UNIT, its conversion-rate
            /// cache starts empty every time.
            /// </summary>
            public static implicit operator UNIT(DynamicObject obj)
            {
                if (((object)obj == null))
                {
                    return null;
                }
                return new UNIT(obj);
            }
            
            public long Id
            {
                get
                {
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            
            public long Precision
            {
                get
                {
                    return ((long)(PrecisionProperty.GetValue(this.DataEntity)));
                }
            }
            
            public string RoundType
            {
                get
                {
                    return ((string)(RoundTypeProperty.GetValue(this.DataEntity)));
                }
            }
            
            public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // Cached like EntityList, but wrapped in the plain DynamicObjectViewCollection
                    // with no model or field key. The element type exposes only a getter, so these
                    // rows are read-only through this view.
                    _UNITCONVERTRATEList = (_UNITCONVERTRATEList ?? new DynamicObjectViewCollection<UNITCONVERTRATE>(((DynamicObjectCollection)(UNITCONVERTRATEListProperty.GetValue(this.DataEntity)))));
                    return _UNITCONVERTRATEList;
                }
            }
        }
        
        /// <summary>
        /// Conversion-rate row built on IdView, exposing only ConvertType as text.
        /// </summary>
        public class UNITCONVERTRATE : IdView
        {
            public static readonly DynamicProperty ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FCONVERTTYPE" });
            
            public UNITCONVERTRATE(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// Null maps to null. Otherwise each conversion builds a new UNITCONVERTRATE wrapper.
            /// </summary>
            public static implicit operator UNITCONVERTRATE(DynamicObject obj)
            {
                if (((object)obj == null))
                {
                    return null;
                }
                return new UNITCONVERTRATE(obj);
            }
            
            public string ConvertType
            {
                get
                {
                    // A reference cast, so an unset conversion type reads as null.
                    return ((string)(ConvertTypeProperty.GetValue(this.DataEntity)));
                }
            }
        }
    }
    #endregion
}
