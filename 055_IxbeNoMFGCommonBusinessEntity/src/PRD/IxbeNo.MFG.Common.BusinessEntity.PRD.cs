/*
 * Maps an order-scheduling form onto typed C# views over Kingdee.BOS DynamicObject data. A header
 * view holds filter fields (a date range, material and resource bounds, a plan workshop and a form
 * id) plus two entry collections: one of orders and one of schedule results. The outer static
 * constructor creates every shared DynamicObjectType and registers the header's properties; each
 * nested class's static constructor then adds its own properties to the matching shared type, and
 * C# runs it on that class's first use. Getters read through the registered DynamicProperty
 * objects against DataEntity. Implicit conversions turn raw DynamicObjects into these views and
 * map null to null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{

    /// <summary>
    /// Orders schedule data model which was mapping with table.
    /// </summary>
    public class OrderScedulingView : Kingdee.BOS.Core.Util.IdView
    {
        // Metadata info of data model.
        protected static readonly DynamicObjectType FilterHeadType;
        /// <summary>
        /// Shared metadata for bill-type references: OrderTypeR, OrderType and TopOrderFormId are
        /// all registered against this one type, and BILLTYPE's static constructor adds its string
        /// Id to it.
        /// </summary>
        protected static readonly DynamicObjectType BILLTYPEType;
        // Metadata info of table
        protected static readonly DynamicObjectType ScheduleResultEntityType;
        /// <summary>
        /// One material type serves BeginMaterialId, EndMaterialId and the material references in
        /// both entries, so the Id that MATERIAL's static constructor registers on it is shared by
        /// all of them.
        /// </summary>
        protected static readonly DynamicObjectType MATERIALType;
        // Metadata info of table
        protected static readonly DynamicObjectType OrdersEntityType;
        protected static readonly DynamicObjectType PLN_PLANWORKSHOPType;
        /// <summary>
        /// Shared by BeginResourceId and EndResourceId; RESOURCE's static constructor gives its Id
        /// the column alias FID, not a name built from the table like the other reference Ids.
        /// </summary>
        protected static readonly DynamicObjectType RESOURCEType;
        /// <summary>
        /// Shared by the unit and base-unit references of both entry types; UNIT's static
        /// constructor registers Id, Precision, RoundType and a child collection of conversion
        /// rates on it.
        /// </summary>
        protected static readonly DynamicObjectType UNITType;
        /// <summary>
        /// Element type of the collection that UNIT's static constructor registers on UNITType, so
        /// conversion-rate rows are reached only through a UNIT view.
        /// </summary>
        protected static readonly DynamicObjectType UNITCONVERTRATEType;
        // Metadata info of property.
        public static readonly DynamicProperty BeginDateProperty;
        /// <summary>
        /// Complex material reference registered with DbIgnoreAttribute; the stored key lives in
        /// BeginMaterialId_IdProperty, which carries the FBEGINMATERIALID column alias.
        /// </summary>
        public static readonly DynamicProperty BeginMaterialIdProperty;
        // Metadata info of field.
        public static readonly DynamicProperty BeginMaterialId_IdProperty;
        /// <summary>
        /// Object half of the begin-resource pair; like the material reference it is registered
        /// with DbIgnoreAttribute, and the key is kept in BeginResourceId_IdProperty.
        /// </summary>
        public static readonly DynamicProperty BeginResourceIdProperty;
        // Metadata info of field.
        public static readonly DynamicProperty BeginResourceId_IdProperty;
        // Metadata info of property.
        public static readonly DynamicProperty EndDateProperty;
        /// <summary>
        /// Material reference for the upper bound; it points at the same MATERIALType as
        /// BeginMaterialIdProperty, so both expose the same nested properties.
        /// </summary>
        public static readonly DynamicProperty EndMaterialIdProperty;
        // Metadata info of field.
        public static readonly DynamicProperty EndMaterialId_IdProperty;
        /// <summary>
        /// Resource reference for the upper bound, sharing RESOURCEType with
        /// BeginResourceIdProperty; its key is stored under EndResourceId_IdProperty.
        /// </summary>
        public static readonly DynamicProperty EndResourceIdProperty;
        // Metadata info of field.
        public static readonly DynamicProperty EndResourceId_IdProperty;
        // Metadata info of entry
        public static readonly DynamicProperty ScheduleResultEntityListProperty;
        // Sub data collection model of ScheduleResultEntity
        private DynamicObjectViewCollection<ScheduleResultEntity> _ScheduleResultEntityList;
        // Metadata info of field.
        public static readonly DynamicProperty FFormIdProperty;
        // Metadata info of entry
        public static readonly DynamicProperty OrdersEntityListProperty;
        // Sub data collection model of OrdersEntity
        private DynamicObjectViewCollection<OrdersEntity> _OrdersEntityList;
        /// <summary>
        /// Workshop reference registered with DbIgnoreAttribute; PlanWorkshopId_IdProperty holds
        /// the key under the FPLANWORKSHOPID alias.
        /// </summary>
        public static readonly DynamicProperty PlanWorkshopIdProperty;
        // Metadata info of field.
        public static readonly DynamicProperty PlanWorkshopId_IdProperty;
        /// <summary>
        /// Orders schedule data model constructor.
        /// </summary>
        public OrderScedulingView(DynamicObject obj) : 
                base(obj)
        {
        }
        /// <summary>
        /// Orders schedule data model constructor.
        /// </summary>
        public OrderScedulingView(IDynamicFormModel model, DynamicObject dataEntity) : 
                base(model, dataEntity)
        {
        }
        /// <summary>
        /// Start date. the query start date of orders.
        ///
        /// </summary>
        public DateTime? BeginDate
        {
            // Casts to DateTime?, so an unset date stored as null comes back as null instead of
            // throwing.
            get
            {
                return ((DateTime?)(BeginDateProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // The field key FBeginDate passed to the base SetValue is a separate string from
                // the FBEGINDATE column alias given at registration; a rename has to touch both.
                // Null is accepted because the property is registered as DateTime?.
                this.SetValue(BeginDateProperty, "FBeginDate", this.DataEntity, value);
            }
        }
        /// <summary>
        /// Material. the query to material of feeding.
        ///
        /// </summary>
        public MATERIAL BeginMaterialId
        {
            // No setter: callers change the selection through BeginMaterialId_Id. The reference
            // cast yields null when DataEntity holds no material object.
            get
            {
                return ((MATERIAL)(BeginMaterialIdProperty.GetValue(this.DataEntity)));
            }
        }
        /// <summary>
        /// Material identity. The property value of Material can be readonly.
        ///
        /// </summary>
        public long BeginMaterialId_Id
        {
            get
            {
                // Unboxes to long, so the entity must hold a boxed long here: a null value makes
                // the cast throw NullReferenceException, and a boxed int such as 5 throws
                // InvalidCastException, because unboxing needs the exact type.
                return ((long)(BeginMaterialId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Writes the key with field key FBeginMaterialId; the registered column alias is
                // FBEGINMATERIALID.
                this.SetValue(BeginMaterialId_IdProperty, "FBeginMaterialId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// Resource. the query to resource of feeding point.
        ///
        /// </summary>
        public RESOURCE BeginResourceId
        {
            get
            {
                // Returns the resource object, or null when none is held; the reference itself has
                // no setter.
                return ((RESOURCE)(BeginResourceIdProperty.GetValue(this.DataEntity)));
            }
        }
        /// <summary>
        /// Resource identity. The property value of Resource can be readonly.
        ///
        /// </summary>
        public long BeginResourceId_Id
        {
            get
            {
                // Same long unboxing rule as BeginMaterialId_Id: a missing or non-long value makes
                // the cast throw.
                return ((long)(BeginResourceId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Key FBeginResourceId goes to the base SetValue along with the property and the
                // entity.
                this.SetValue(BeginResourceId_IdProperty, "FBeginResourceId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// End date. the query end date of orders.
        ///
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                // Upper bound of the date filter; like BeginDate it reads as null when unset.
                // Nothing here checks that it is not earlier than BeginDate.
                return ((DateTime?)(EndDateProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Passes field key FEndDate; the column alias registered for this property is
                // FENDDATE.
                this.SetValue(EndDateProperty, "FEndDate", this.DataEntity, value);
            }
        }
        /// <summary>
        /// Material. the query to material of feeding.
        ///
        /// </summary>
        public MATERIAL EndMaterialId
        {
            get
            {
                // Read-only material object for the upper bound; it shares MATERIALType with
                // BeginMaterialId.
                return ((MATERIAL)(EndMaterialIdProperty.GetValue(this.DataEntity)));
            }
        }
        /// <summary>
        /// Material identity. The property value of Material can be readonly.
        ///
        /// </summary>
        public long EndMaterialId_Id
        {
            get
            {
                // Needs a boxed long in the entity; otherwise the unboxing cast throws.
                return ((long)(EndMaterialId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Field key FEndMaterialId pairs with the FENDMATERIALID alias used at
                // registration.
                this.SetValue(EndMaterialId_IdProperty, "FEndMaterialId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// Resource. the query to resource of feeding point.
        ///
        /// </summary>
        public RESOURCE EndResourceId
        {
            get
            {
                // Read-only resource object for the upper bound, null when none is held.
                return ((RESOURCE)(EndResourceIdProperty.GetValue(this.DataEntity)));
            }
        }
        /// <summary>
        /// Resource identity. The property value of Resource can be readonly.
        ///
        /// </summary>
        public long EndResourceId_Id
        {
            get
            {
                // Unboxes the stored key, so it needs a boxed long to be present.
                return ((long)(EndResourceId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Field key FEndResourceId is passed to the base SetValue.
                this.SetValue(EndResourceId_IdProperty, "FEndResourceId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// Result entry. the entry of schedule result
        ///
        /// </summary>
        public DynamicObjectViewCollection<ScheduleResultEntity> ScheduleResultEntityList
        {
            get
            {
                // Builds the wrapper on first access and caches it in _ScheduleResultEntityList.
                // It passes this.Model, the entry key FScheduleResultEntity and the
                // DynamicObjectCollection read from DataEntity at that moment. Trace: first call,
                // the field is null, so the wrapper is built and stored; second call, the field is
                // set, so the same instance comes back and DataEntity is not read again. A stored
                // value that is not a DynamicObjectCollection makes the cast throw.
                this._ScheduleResultEntityList = (this._ScheduleResultEntityList ?? new DynamicObjectViewCollection4Model<ScheduleResultEntity>(this.Model, "FScheduleResultEntity", ((DynamicObjectCollection)(ScheduleResultEntityListProperty.GetValue(this.DataEntity)))));
                return this._ScheduleResultEntityList;
            }
        }
        /// <summary>
        /// Form Number. the form number.
        ///
        /// </summary>
        public string FFormId
        {
            get
            {
                // Plain string cast, so a null value simply returns null.
                return ((string)(FFormIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Unlike every other setter in this file, this one writes through the
                // DynamicProperty directly, without the base SetValue and without a form field
                // key.
                FFormIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Scheduling list. multiple orders to be scheduled
        ///
        /// </summary>
        public DynamicObjectViewCollection<OrdersEntity> OrdersEntityList
        {
            get
            {
                // Same lazy caching as ScheduleResultEntityList, using entry key FOrdersEntity and
                // the collection registered under the name OrdersEntity. After the first call the
                // cached wrapper is returned without reading DataEntity again.
                this._OrdersEntityList = (this._OrdersEntityList ?? new DynamicObjectViewCollection4Model<OrdersEntity>(this.Model, "FOrdersEntity", ((DynamicObjectCollection)(OrdersEntityListProperty.GetValue(this.DataEntity)))));
                return this._OrdersEntityList;
            }
        }
        /// <summary>
        /// Plan workshop. the choice of plan workshop of feeding.
        ///
        /// </summary>
        public PLN_PLANWORKSHOP PlanWorkshopId
        {
            get
            {
                // Workshop object without a setter; it is null when DataEntity holds none.
                return ((PLN_PLANWORKSHOP)(PlanWorkshopIdProperty.GetValue(this.DataEntity)));
            }
        }
        /// <summary>
        /// Plan workshop identity. The property value of Plan workshop can be readonly.
        ///
        /// </summary>
        public long PlanWorkshopId_Id
        {
            get
            {
                // Unboxes the workshop key, so the entity must hold a boxed long.
                return ((long)(PlanWorkshopId_IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                // Field key FPlanWorkshopId pairs with the FPLANWORKSHOPID alias at registration.
                this.SetValue(PlanWorkshopId_IdProperty, "FPlanWorkshopId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// Maps null to null and otherwise wraps the object with the single-argument constructor,
        /// so views made this way get no IDynamicFormModel. The object's DynamicObjectType is not
        /// checked.
        /// </summary>
        public static implicit operator OrderScedulingView(DynamicObject obj)
        {
            if ((obj != null))
            {
                return new OrderScedulingView(obj);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Runs once, before OrderScedulingView is first used or any of its static fields is read.
        /// The nested classes' static constructors read these type fields, so it also runs before
        /// them. It creates all nine DynamicObjectTypes first and then registers header properties
        /// on FilterHeadType; the types must exist first because the complex and collection
        /// registrations take them as arguments.
        /// </summary>
        static OrderScedulingView()
        {
            // The header type derives from IdViewType and carries a DataEntityTypeAttribute with
            // no alias, unlike the reference types below, which each name a table.
            FilterHeadType = new DynamicObjectType("FilterHead", Kingdee.BOS.Core.Util.IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute());
            // Built on NameNumberViewType, whereas the material, workshop, resource and unit types
            // use NameNumberMasterIdViewType.
            BILLTYPEType = new DynamicObjectType("BILLTYPE", Kingdee.BOS.Core.Util.NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[] {
                        new DataEntityTypeAttribute() {
                            Alias="T_BAS_BILLTYPE"}});
            // Entry types get a null base type and an alias-less attribute; they are tied to the
            // header only by the collection registrations further down.
            ScheduleResultEntityType = new DynamicObjectType("ScheduleResultEntity", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute());
            // Material reference type; its Id property is registered later by MATERIAL's own
            // static constructor, not here.
            MATERIALType = new DynamicObjectType("MATERIAL", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[] {
                        new DataEntityTypeAttribute() {
                            Alias="T_BD_MATERIAL"}});
            // Second entry type, built the same way as ScheduleResultEntityType and attached later
            // through OrdersEntityListProperty.
            OrdersEntityType = new DynamicObjectType("OrdersEntity", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute());
            // Workshop type on the master-id base; PLN_PLANWORKSHOP adds its Id later.
            PLN_PLANWORKSHOPType = new DynamicObjectType("PLN_PLANWORKSHOP", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[] {
                        new DataEntityTypeAttribute() {
                            Alias="T_PLN_PLANWORKSHOP"}});
            // Resource type; RESOURCE's static constructor adds an Id whose alias is FID.
            RESOURCEType = new DynamicObjectType("RESOURCE", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[] {
                        new DataEntityTypeAttribute() {
                            Alias="T_ENG_RESOURCE"}});
            // Unit type; UNIT's static constructor adds a collection whose element type is
            // UNITCONVERTRATEType, so that type is created right after this one.
            UNITType = new DynamicObjectType("UNIT", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[] {
                        new DataEntityTypeAttribute() {
                            Alias="T_BD_UNIT"}});
            // Conversion-rate type built on IdViewType rather than a name-number base; it is used
            // only as UNIT's child collection element.
            UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", Kingdee.BOS.Core.Util.IdView.IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[] {
                        new DataEntityTypeAttribute() {
                            Alias="T_BD_UNITCONVERTRATE"}});
            // The registered type typeof(DateTime?) must match the DateTime? cast in BeginDate;
            // changing one without the other breaks the getter.
            BeginDateProperty = FilterHeadType.RegisterSimpleProperty("BeginDate", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FBEGINDATE"}});
            // Each reference is registered as a complex property marked DbIgnoreAttribute and then
            // as a long _Id property carrying the column alias. The view exposes the object
            // read-only and the _Id value read-write.
            BeginMaterialIdProperty = FilterHeadType.RegisterComplexProperty("BeginMaterialId", MATERIALType, false, new DbIgnoreAttribute());
            BeginMaterialId_IdProperty = FilterHeadType.RegisterSimpleProperty("BeginMaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FBEGINMATERIALID"}});
            // Same object-plus-key pairing as the begin material, with RESOURCEType as the complex
            // type.
            BeginResourceIdProperty = FilterHeadType.RegisterComplexProperty("BeginResourceId", RESOURCEType, false, new DbIgnoreAttribute());
            BeginResourceId_IdProperty = FilterHeadType.RegisterSimpleProperty("BeginResourceId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FBEGINRESOURCEID"}});
            // Upper date bound, registered as DateTime? like BeginDate so both getters can return
            // null.
            EndDateProperty = FilterHeadType.RegisterSimpleProperty("EndDate", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FENDDATE"}});
            // Reuses MATERIALType, so BeginMaterialId and EndMaterialId expose identical nested
            // properties.
            EndMaterialIdProperty = FilterHeadType.RegisterComplexProperty("EndMaterialId", MATERIALType, false, new DbIgnoreAttribute());
            EndMaterialId_IdProperty = FilterHeadType.RegisterSimpleProperty("EndMaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FENDMATERIALID"}});
            // Resource reference for the upper bound, registered like BeginResourceIdProperty.
            EndResourceIdProperty = FilterHeadType.RegisterComplexProperty("EndResourceId", RESOURCEType, false, new DbIgnoreAttribute());
            EndResourceId_IdProperty = FilterHeadType.RegisterSimpleProperty("EndResourceId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FENDRESOURCEID"}});
            // Collection named ScheduleResultEntity with rows of ScheduleResultEntityType;
            // ScheduleResultEntityList wraps the DynamicObjectCollection stored under it.
            ScheduleResultEntityListProperty = FilterHeadType.RegisterCollectionProperty("ScheduleResultEntity", ScheduleResultEntityType, null, new object[0]);
            // String property whose column alias is written in the same mixed case as its name,
            // unlike the upper-case aliases used elsewhere.
            FFormIdProperty = FilterHeadType.RegisterSimpleProperty("FFormId", typeof(string), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FFormId"}});
            // Collection named OrdersEntity with rows of OrdersEntityType, read by
            // OrdersEntityList.
            OrdersEntityListProperty = FilterHeadType.RegisterCollectionProperty("OrdersEntity", OrdersEntityType, null, new object[0]);
            // Workshop reference and its key property close the header registrations.
            PlanWorkshopIdProperty = FilterHeadType.RegisterComplexProperty("PlanWorkshopId", PLN_PLANWORKSHOPType, false, new DbIgnoreAttribute());
            PlanWorkshopId_IdProperty = FilterHeadType.RegisterSimpleProperty("PlanWorkshopId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                        new SimplePropertyAttribute() {
                            Alias="FPLANWORKSHOPID"}});
        }
        /// <summary>
        /// View over a bill-type reference. Its identifier is a string, matching the string
        /// OrderType_Id, OrderTypeR_Id and TopOrderFormId_Id properties in the entries.
        /// </summary>
        public class BILLTYPE : Kingdee.BOS.Core.Util.NameNumberView
        {
            // Metadata info of property.
            public static readonly DynamicProperty IdProperty;
            public BILLTYPE(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Number
            ///
            /// </summary>
            public string Id
            {
                get
                {
                    // A string cast, so an absent Id reads as null without an exception.
                    return ((string)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Null stays null; any other object is wrapped without a type check.
            /// </summary>
            public static implicit operator BILLTYPE(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new BILLTYPE(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Registers Id on the shared BILLTYPEType. Reading that field triggers
            /// OrderScedulingView's static constructor if it has not run yet, so the type has been
            /// created by then.
            /// </summary>
            static BILLTYPE()
            {
                // Each reference type's Id in this file uses SimplePropertyAttribute(true), while
                // ordinary fields use the parameterless form; FBILLTYPEID is the column alias.
                IdProperty = BILLTYPEType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FBILLTYPEID"}});
            }
        }
        /// <summary>
        /// Row view for the result entry, derived from DynamicObjectView4Model so a row can be
        /// built with the form model. Several fields parallel OrdersEntity's, with an R suffix
        /// (OrderId and OrderIdR, Qty and QtyR).
        /// </summary>
        public class ScheduleResultEntity : Kingdee.BOS.Core.Util.DynamicObjectView4Model
        {
            /// <summary>
            /// Base-unit object for a result row, registered with DbIgnoreAttribute; the key sits
            /// in BaseUnitIdR_IdProperty under the FBASEUNITIDR alias.
            /// </summary>
            public static readonly DynamicProperty BaseUnitIdRProperty;
            // Metadata info of field.
            public static readonly DynamicProperty BaseUnitIdR_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty EndTimeProperty;
            // Metadata info of property.
            public static readonly DynamicProperty FBaseQtyRProperty;
            /// <summary>
            /// Material object for a result row; it shares MATERIALType with the header bounds and
            /// with OrdersEntity.MaterialId.
            /// </summary>
            public static readonly DynamicProperty MaterialIdRProperty;
            // Metadata info of field.
            public static readonly DynamicProperty MaterialIdR_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderEntryIdRProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderEntrySeqRProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderIdRProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderNoRProperty;
            /// <summary>
            /// Bill-type object for a result row; its key property OrderTypeR_IdProperty is
            /// registered without a column alias.
            /// </summary>
            public static readonly DynamicProperty OrderTypeRProperty;
            // Metadata info of field.
            public static readonly DynamicProperty OrderTypeR_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty QtyRProperty;
            // Metadata info of property.
            public static readonly DynamicProperty StartTimeProperty;
            // Metadata info of property.
            public static readonly DynamicProperty StatusRProperty;
            /// <summary>
            /// Unit object for a result row, on the shared UNITType; the key is in
            /// UnitIdR_IdProperty.
            /// </summary>
            public static readonly DynamicProperty UnitIdRProperty;
            // Metadata info of field.
            public static readonly DynamicProperty UnitIdR_IdProperty;
            /// <summary>
            /// Used by the implicit conversion; a row built this way is given no form model.
            /// </summary>
            public ScheduleResultEntity(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Passes the form model through to DynamicObjectView4Model along with the row object.
            /// </summary>
            public ScheduleResultEntity(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity)
            {
            }
            /// <summary>
            /// Unit. the base unit of orders.
            ///
            /// </summary>
            public UNIT BaseUnitIdR
            {
                get
                {
                    // Read-only unit object; null when the row holds none.
                    return ((UNIT)(BaseUnitIdRProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Identity of UNIT. The property value of UNIT can be readonly.
            ///
            /// </summary>
            public long BaseUnitIdR_Id
            {
                get
                {
                    // Unboxes the stored key, so a null or non-long value throws.
                    return ((long)(BaseUnitIdR_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FBaseUnitIdR is passed to the base SetValue.
                    this.SetValue(BaseUnitIdR_IdProperty, "FBaseUnitIdR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// End time
            ///
            /// </summary>
            public DateTime? EndTime
            {
                get
                {
                    // Nullable, so a row without an end time returns null.
                    return ((DateTime?)(EndTimeProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Accepts null because the property is registered as DateTime?.
                    this.SetValue(EndTimeProperty, "FEndTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Base scheduling quantity. The finished product quantity converted to the base unit.
            ///
            /// </summary>
            public decimal FBaseQtyR
            {
                get
                {
                    // Unboxes to decimal, which needs an exact boxed decimal: a boxed double 2.5
                    // would throw InvalidCastException.
                    return ((decimal)(FBaseQtyRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // The property name already begins with F, so its field key FBaseQtyR matches
                    // the property name itself.
                    this.SetValue(FBaseQtyRProperty, "FBaseQtyR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Number. the product of orders.
            ///
            /// </summary>
            public MATERIAL MaterialIdR
            {
                get
                {
                    // Read-only material object of the result row.
                    return ((MATERIAL)(MaterialIdRProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Finished product id identity of the Number. The property value of productid can be readonly.
            ///
            /// </summary>
            public long MaterialIdR_Id
            {
                get
                {
                    // Long key of the row's material; it needs a boxed long in the row.
                    return ((long)(MaterialIdR_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FMaterialIdR pairs with the FMATERIALIDR alias.
                    this.SetValue(MaterialIdR_IdProperty, "FMaterialIdR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order entry id is the detail id of the orders from the work order or transfer order
            ///
            /// </summary>
            public long OrderEntryIdR
            {
                get
                {
                    // Links the result row to an order entry by id; nothing here checks that a
                    // matching OrdersEntity row exists.
                    return ((long)(OrderEntryIdRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FOrderEntryIdR is passed with the value.
                    this.SetValue(OrderEntryIdRProperty, "FOrderEntryIdR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order entry sequence is the detail row No. of the order from the work order or transfer order
            ///
            /// </summary>
            public long OrderEntrySeqR
            {
                get
                {
                    // Stored as long, like the other sequence and id fields in this file.
                    return ((long)(OrderEntrySeqRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FOrderEntrySeqR is passed to the base SetValue.
                    this.SetValue(OrderEntrySeqRProperty, "FOrderEntrySeqR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order Id is the id of the orders from the work order or transfer order
            ///
            /// </summary>
            public long OrderIdR
            {
                get
                {
                    // Unboxes to long, so the row must hold a boxed long.
                    return ((long)(OrderIdRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FOrderIdR, alias FORDERIDR.
                    this.SetValue(OrderIdRProperty, "FOrderIdR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order No. is the No. of the orders from the work order or transfer order
            ///
            /// </summary>
            public string OrderNoR
            {
                get
                {
                    // A string cast, so an empty value reads as null.
                    return ((string)(OrderNoRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FOrderNoR is passed with the new number.
                    this.SetValue(OrderNoRProperty, "FOrderNoR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order type. the bill type of orders.
            ///
            /// </summary>
            public BILLTYPE OrderTypeR
            {
                get
                {
                    // Read-only bill-type object of the result row.
                    return ((BILLTYPE)(OrderTypeRProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Type identity. The property value of Type can be readonly.
            ///
            /// </summary>
            public string OrderTypeR_Id
            {
                get
                {
                    // String key, unlike the long keys of the unit and material references. Its
                    // registration gives no column alias and adds DbIgnoreAttribute.
                    return ((string)(OrderTypeR_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FOrderTypeR is passed to the base SetValue.
                    this.SetValue(OrderTypeR_IdProperty, "FOrderTypeR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Quantity
            ///
            /// </summary>
            public decimal QtyR
            {
                get
                {
                    // Decimal unboxing: the row must hold a boxed decimal for this cast to
                    // succeed.
                    return ((decimal)(QtyRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FQtyR, alias FQTYR.
                    this.SetValue(QtyRProperty, "FQtyR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Start time
            ///
            /// </summary>
            public DateTime? StartTime
            {
                get
                {
                    // Nullable start time; null when unset.
                    return ((DateTime?)(StartTimeProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FStartTime is passed with the value.
                    this.SetValue(StartTimeProperty, "FStartTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Status
            ///
            /// </summary>
            public string StatusR
            {
                get
                {
                    // Status is held as free text; nothing here restricts its values.
                    return ((string)(StatusRProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FStatusR is passed with the value.
                    this.SetValue(StatusRProperty, "FStatusR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Unit. the unit of orders.
            ///
            /// </summary>
            public UNIT UnitIdR
            {
                get
                {
                    // Read-only unit object; null when the row holds none.
                    return ((UNIT)(UnitIdRProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Identity of UNIT. The property value of UNIT can be readonly.
            ///
            /// </summary>
            public long UnitIdR_Id
            {
                get
                {
                    // Unboxes the unit key, so the stored value must be a boxed long.
                    return ((long)(UnitIdR_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FUnitIdR pairs with the FUNITIDR alias.
                    this.SetValue(UnitIdR_IdProperty, "FUnitIdR", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Null maps to null; any other object becomes a model-less row view.
            /// </summary>
            public static implicit operator ScheduleResultEntity(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new ScheduleResultEntity(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Runs on first use of ScheduleResultEntity; until then ScheduleResultEntityType
            /// carries none of these row properties. Reading ScheduleResultEntityType here forces
            /// the outer static constructor first.
            /// </summary>
            static ScheduleResultEntity()
            {
                // Unit references follow the same object-plus-long-key pattern as the header, with
                // UNITType as the complex type.
                BaseUnitIdRProperty = ScheduleResultEntityType.RegisterComplexProperty("BaseUnitIdR", UNITType, false, new DbIgnoreAttribute());
                BaseUnitIdR_IdProperty = ScheduleResultEntityType.RegisterSimpleProperty("BaseUnitIdR_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FBASEUNITIDR"}});
                EndTimeProperty = ScheduleResultEntityType.RegisterSimpleProperty("EndTime", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FENDTIME"}});
                // The registered name FBaseQtyR keeps the leading F, unlike the other row
                // properties, and the getter casts to decimal to match typeof(decimal).
                FBaseQtyRProperty = ScheduleResultEntityType.RegisterSimpleProperty("FBaseQtyR", typeof(decimal), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FBASEQTYR"}});
                MaterialIdRProperty = ScheduleResultEntityType.RegisterComplexProperty("MaterialIdR", MATERIALType, false, new DbIgnoreAttribute());
                MaterialIdR_IdProperty = ScheduleResultEntityType.RegisterSimpleProperty("MaterialIdR_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FMATERIALIDR"}});
                OrderEntryIdRProperty = ScheduleResultEntityType.RegisterSimpleProperty("OrderEntryIdR", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERENTRYIDR"}});
                OrderEntrySeqRProperty = ScheduleResultEntityType.RegisterSimpleProperty("OrderEntrySeqR", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERENTRYSEQR"}});
                OrderIdRProperty = ScheduleResultEntityType.RegisterSimpleProperty("OrderIdR", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERIDR"}});
                OrderNoRProperty = ScheduleResultEntityType.RegisterSimpleProperty("OrderNoR", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERNOR"}});
                // Bill-type reference on the shared BILLTYPEType, whose Id is a string.
                OrderTypeRProperty = ScheduleResultEntityType.RegisterComplexProperty("OrderTypeR", BILLTYPEType, false, new DbIgnoreAttribute());
                // No alias is given, and DbIgnoreAttribute accompanies the
                // SimplePropertyAttribute, so this key has no named column, unlike the long keys
                // nearby.
                OrderTypeR_IdProperty = ScheduleResultEntityType.RegisterSimpleProperty("OrderTypeR_Id", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute(), 
                            new DbIgnoreAttribute()});
                QtyRProperty = ScheduleResultEntityType.RegisterSimpleProperty("QtyR", typeof(decimal), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FQTYR"}});
                StartTimeProperty = ScheduleResultEntityType.RegisterSimpleProperty("StartTime", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FSTARTTIME"}});
                StatusRProperty = ScheduleResultEntityType.RegisterSimpleProperty("StatusR", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FSTATUSR"}});
                // Last reference pair of the row: a unit object plus its FUNITIDR key.
                UnitIdRProperty = ScheduleResultEntityType.RegisterComplexProperty("UnitIdR", UNITType, false, new DbIgnoreAttribute());
                UnitIdR_IdProperty = ScheduleResultEntityType.RegisterSimpleProperty("UnitIdR_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FUNITIDR"}});
            }
        }
        /// <summary>
        /// View over a material reference; the header bounds and both entry types all wrap
        /// MATERIALType objects with it.
        /// </summary>
        public class MATERIAL : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            // Metadata info of property.
            public static readonly DynamicProperty IdProperty;
            public MATERIAL(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Id
            ///
            /// </summary>
            public long Id
            {
                get
                {
                    // Unboxes to long, so the material object must hold a boxed long Id.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Null maps to null; any other object is wrapped as a material view.
            /// </summary>
            public static implicit operator MATERIAL(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new MATERIAL(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Adds Id to MATERIALType on first use of MATERIAL; until then the shared type has
            /// only what its base view type and the outer static constructor gave it.
            /// </summary>
            static MATERIAL()
            {
                // Alias FMATERIALID is also used by OrdersEntity's MaterialId_Id, but there it
                // sits on OrdersEntityType, a different type.
                IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FMATERIALID"}});
            }
        }
        /// <summary>
        /// Row view for the order entry: one order line with its quantities, dates, grouping and
        /// queue fields, and references to its top-level order.
        /// </summary>
        public class OrdersEntity : Kingdee.BOS.Core.Util.DynamicObjectView4Model
        {
            // Metadata info of property.
            public static readonly DynamicProperty BaseQtyProperty;
            /// <summary>
            /// Base-unit object of the order row, paired with BaseUnitId_IdProperty under alias
            /// FBASEUNITID.
            /// </summary>
            public static readonly DynamicProperty BaseUnitIdProperty;
            // Metadata info of field.
            public static readonly DynamicProperty BaseUnitId_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty CanDelayDaysProperty;
            // Metadata info of property.
            public static readonly DynamicProperty CanLeadDaysProperty;
            // Metadata info of property.
            public static readonly DynamicProperty DeliveryDateProperty;
            // Metadata info of property.
            public static readonly DynamicProperty DeliveryDateRealProperty;
            // Metadata info of property.
            public static readonly DynamicProperty EarlyScheduleDateProperty;
            // Metadata info of property.
            public static readonly DynamicProperty GroupFlagProperty;
            // Metadata info of property.
            public static readonly DynamicProperty IsScheduleProperty;
            // Metadata info of property.
            public static readonly DynamicProperty LateFinishDateProperty;
            // Metadata info of property.
            public static readonly DynamicProperty LowestBomCodeProperty;
            /// <summary>
            /// Material object of the order row, on the shared MATERIALType.
            /// </summary>
            public static readonly DynamicProperty MaterialIdProperty;
            // Metadata info of field.
            public static readonly DynamicProperty MaterialId_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderEntryIdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderEntrySeqProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderIdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty OrderNoProperty;
            /// <summary>
            /// Bill-type object of the order row; its OrderType_IdProperty key is registered
            /// without an alias and with DbIgnoreAttribute.
            /// </summary>
            public static readonly DynamicProperty OrderTypeProperty;
            // Metadata info of field.
            public static readonly DynamicProperty OrderType_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty PlanFinishDateProperty;
            // Metadata info of property.
            public static readonly DynamicProperty PlanStartDateProperty;
            // Metadata info of property.
            public static readonly DynamicProperty PriorityProperty;
            // Metadata info of property.
            public static readonly DynamicProperty QtyProperty;
            // Metadata info of property.
            public static readonly DynamicProperty QueueSeqProperty;
            // Metadata info of property.
            public static readonly DynamicProperty RealCompleteSetDateProperty;
            // Metadata info of property.
            public static readonly DynamicProperty StatusProperty;
            // Metadata info of property.
            public static readonly DynamicProperty SuccessStatusProperty;
            // Metadata info of property.
            public static readonly DynamicProperty TopOrderEntryIdProperty;
            /// <summary>
            /// Bill-type object for the top order; unlike OrderType, its key property carries a
            /// column alias, FTOPORDERFORMID.
            /// </summary>
            public static readonly DynamicProperty TopOrderFormIdProperty;
            // Metadata info of field.
            public static readonly DynamicProperty TopOrderFormId_IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty TopOrderIdProperty;
            /// <summary>
            /// Unit object of the order row, paired with UnitId_IdProperty under alias FUNITID.
            /// </summary>
            public static readonly DynamicProperty UnitIdProperty;
            // Metadata info of field.
            public static readonly DynamicProperty UnitId_IdProperty;
            /// <summary>
            /// Used by the implicit conversion; rows built this way receive no form model.
            /// </summary>
            public OrdersEntity(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Builds a row view with the form model, the way the model-based collection wrapper is
            /// set up to supply one.
            /// </summary>
            public OrdersEntity(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity)
            {
            }
            /// <summary>
            /// Base qty
            ///
            /// </summary>
            public decimal BaseQty
            {
                get
                {
                    // Decimal unboxing: the row needs an exact boxed decimal, so a boxed int 10
                    // would throw InvalidCastException.
                    return ((decimal)(BaseQtyProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(BaseQtyProperty, "FBaseQty", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Unit. the base unit of orders.
            ///
            /// </summary>
            public UNIT BaseUnitId
            {
                get
                {
                    // Read-only base-unit object; null when absent.
                    return ((UNIT)(BaseUnitIdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Identity of UNIT. The property value of UNIT can be readonly.
            ///
            /// </summary>
            public long BaseUnitId_Id
            {
                get
                {
                    // Base-unit key; a null stored value makes the unboxing cast throw.
                    return ((long)(BaseUnitId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(BaseUnitId_IdProperty, "FBaseUnitId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Can delay days. is the latest finish time minus the plan finish time
            ///
            /// </summary>
            public long CanDelayDays
            {
                get
                {
                    // Held as a whole-day long; nothing here derives it from the dates, so it
                    // changes only through this setter or the entity itself.
                    return ((long)(CanDelayDaysProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(CanDelayDaysProperty, "FCanDelayDays", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Can lead days. is the plan finish time minus the earliest start time
            ///
            /// </summary>
            public long CanLeadDays
            {
                get
                {
                    // Also a long day count; it is stored, not computed from PlanFinishDate and
                    // EarlyScheduleDate here.
                    return ((long)(CanLeadDaysProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(CanLeadDaysProperty, "FCanLeadDays", this.DataEntity, value);
                }
            }
            /// <summary>
            /// delivery date. the field value of orders.
            ///
            /// </summary>
            public DateTime? DeliveryDate
            {
                get
                {
                    // Nullable delivery date; null when unset.
                    return ((DateTime?)(DeliveryDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(DeliveryDateProperty, "FDeliveryDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Real delivery date.
            ///
            /// </summary>
            public DateTime? DeliveryDateReal
            {
                get
                {
                    // A second nullable delivery date, kept separately from DeliveryDate with its
                    // own column alias.
                    return ((DateTime?)(DeliveryDateRealProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(DeliveryDateRealProperty, "FDeliveryDateReal", this.DataEntity, value);
                }
            }
            /// <summary>
            /// earliest schedule date. the calculated earliest schedule date.
            ///
            /// </summary>
            public DateTime? EarlyScheduleDate
            {
                get
                {
                    // Returns the stored value as DateTime?; no calculation happens in this
                    // getter.
                    return ((DateTime?)(EarlyScheduleDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(EarlyScheduleDateProperty, "FEarlyScheduleDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Grouping mark. the lns grouping mark which group by
            ///
            /// </summary>
            public long GroupFlag
            {
                get
                {
                    // Long grouping value; rows holding equal values are not grouped by anything
                    // in this view.
                    return ((long)(GroupFlagProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(GroupFlagProperty, "FGroupFlag", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Whether need to scheduling is ture or false
            ///
            /// </summary>
            public bool IsSchedule
            {
                get
                {
                    // Unboxes to bool, although the registration gives the column
                    // DbType.StringFixedLength, so the entity must hold a boxed bool when this
                    // getter runs.
                    return ((bool)(IsScheduleProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FIsSchedule is passed with the bool value.
                    this.SetValue(IsScheduleProperty, "FIsSchedule", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Latest finish date. the finish time not affect the order delivery time.
            ///
            /// </summary>
            public DateTime? LateFinishDate
            {
                get
                {
                    // Nullable date; null when unset.
                    return ((DateTime?)(LateFinishDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(LateFinishDateProperty, "FLateFinishDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Lowest bom code. the lowest bom code which group by.
            ///
            /// </summary>
            public long LowestBomCode
            {
                get
                {
                    // Long value read as stored; this view does not derive it.
                    return ((long)(LowestBomCodeProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(LowestBomCodeProperty, "FLowestBomCode", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Product id. the field value of orders.
            ///
            /// </summary>
            public MATERIAL MaterialId
            {
                get
                {
                    // Read-only material object of the order row.
                    return ((MATERIAL)(MaterialIdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Material identity. The property value of Material can be readonly.
            ///
            /// </summary>
            public long MaterialId_Id
            {
                get
                {
                    // Unboxes the material key; a null or non-long value throws.
                    return ((long)(MaterialId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Field key FMaterialId, alias FMATERIALID.
                    this.SetValue(MaterialId_IdProperty, "FMaterialId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order entry id. the field value of orders.
            ///
            /// </summary>
            public long OrderEntryId
            {
                get
                {
                    // Long id of the order line; result rows link back to it through
                    // OrderEntryIdR.
                    return ((long)(OrderEntryIdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(OrderEntryIdProperty, "FOrderEntryId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order entry sequence. the field value of orders.
            ///
            /// </summary>
            public long OrderEntrySeq
            {
                get
                {
                    // Long sequence, matching the long OrderEntrySeqR of the result row.
                    return ((long)(OrderEntrySeqProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(OrderEntrySeqProperty, "FOrderEntrySeq", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order id. the field value of orders.
            ///
            /// </summary>
            public long OrderId
            {
                get
                {
                    // Long id, mirrored by OrderIdR on the result row.
                    return ((long)(OrderIdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(OrderIdProperty, "FOrderId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order Number. the field value of orders.
            ///
            /// </summary>
            public string OrderNo
            {
                get
                {
                    // A string cast, so a missing number reads as null.
                    return ((string)(OrderNoProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(OrderNoProperty, "FOrderNo", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order type. the field value of orders.
            ///
            /// </summary>
            public BILLTYPE OrderType
            {
                get
                {
                    // Read-only bill-type object of the order row.
                    return ((BILLTYPE)(OrderTypeProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Order type identity. The property value of Order type can be readonly.
            ///
            /// </summary>
            public string OrderType_Id
            {
                get
                {
                    // String key with no column alias and a DbIgnoreAttribute, per its
                    // registration.
                    return ((string)(OrderType_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(OrderType_IdProperty, "FOrderType", this.DataEntity, value);
                }
            }
            /// <summary>
            /// The finished date of order
            ///
            /// </summary>
            public DateTime? PlanFinishDate
            {
                get
                {
                    // Registered with DbIgnoreAttribute and no alias, so this date is held on the
                    // entity without a column of its own.
                    return ((DateTime?)(PlanFinishDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(PlanFinishDateProperty, "FPlanFinishDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// The start date of order.
            ///
            /// </summary>
            public DateTime? PlanStartDate
            {
                get
                {
                    // Same registration as PlanFinishDate: DateTime?, no alias, DbIgnoreAttribute.
                    return ((DateTime?)(PlanStartDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(PlanStartDateProperty, "FPlanStartDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Priority. the field value of orders.
            ///
            /// </summary>
            public long Priority
            {
                get
                {
                    // Long priority; this view imposes no ordering or range on it.
                    return ((long)(PriorityProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(PriorityProperty, "FPriority", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Order qty
            ///
            /// </summary>
            public decimal Qty
            {
                get
                {
                    // Decimal unboxing, like BaseQty.
                    return ((decimal)(QtyProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(QtyProperty, "FQty", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Queue sequence. the lns queue sequence
            ///
            /// </summary>
            public long QueueSeq
            {
                get
                {
                    // Long queue position, stored as given; nothing here keeps values unique.
                    return ((long)(QueueSeqProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(QueueSeqProperty, "FQueueSeq", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Real complete set date. real complete time of top order from the work center operation
            ///
            /// </summary>
            public DateTime? RealCompleteSetDate
            {
                get
                {
                    // Nullable date; null when unset.
                    return ((DateTime?)(RealCompleteSetDateProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(RealCompleteSetDateProperty, "FRealCompleteSetDate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Status. the field value of billstatus.
            ///
            /// </summary>
            public string Status
            {
                get
                {
                    // Free-text status; no set of allowed values is enforced here.
                    return ((string)(StatusProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StatusProperty, "FStatus", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Success status. the success status of each orders.
            ///
            /// </summary>
            public string SuccessStatus
            {
                get
                {
                    // String result per order row, separate from Status.
                    return ((string)(SuccessStatusProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(SuccessStatusProperty, "FSuccessStatus", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Top order entry id. the field value of orders.
            ///
            /// </summary>
            public long TopOrderEntryId
            {
                get
                {
                    // Long id of the top order's entry; it has no object reference paired with it.
                    return ((long)(TopOrderEntryIdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(TopOrderEntryIdProperty, "FTopOrderEntryId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Top order type. the top order resource type.
            ///
            /// </summary>
            public BILLTYPE TopOrderFormId
            {
                get
                {
                    // Read-only bill-type object for the top order.
                    return ((BILLTYPE)(TopOrderFormIdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Top order type identity. The property value of Top order type can be readonly.
            ///
            /// </summary>
            public string TopOrderFormId_Id
            {
                get
                {
                    // String key of the top order's bill type; unlike OrderType_Id it is
                    // registered with a column alias.
                    return ((string)(TopOrderFormId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(TopOrderFormId_IdProperty, "FTopOrderFormId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Top order id. the field value of orders.
            ///
            /// </summary>
            public long TopOrderId
            {
                get
                {
                    // Long id of the top order, a plain value with no reference object.
                    return ((long)(TopOrderIdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(TopOrderIdProperty, "FTopOrderId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Unit. the field value of orders.
            ///
            /// </summary>
            public UNIT UnitId
            {
                get
                {
                    // Read-only unit object; null when absent.
                    return ((UNIT)(UnitIdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Identity of UNIT. The property value of UNIT can be readonly.
            ///
            /// </summary>
            public long UnitId_Id
            {
                get
                {
                    // Unboxes the unit key; it needs a boxed long.
                    return ((long)(UnitId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(UnitId_IdProperty, "FUnitID", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Null maps to null; other objects become model-less order rows.
            /// </summary>
            public static implicit operator OrdersEntity(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new OrdersEntity(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Runs on first use of OrdersEntity and adds every order-row property to
            /// OrdersEntityType; reading that field runs the outer static constructor first if
            /// needed.
            /// </summary>
            static OrdersEntity()
            {
                BaseQtyProperty = OrdersEntityType.RegisterSimpleProperty("BaseQty", typeof(decimal), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FBASEQTY"}});
                // Base-unit pair: the object is DbIgnore-marked, and the key follows with alias
                // FBASEUNITID.
                BaseUnitIdProperty = OrdersEntityType.RegisterComplexProperty("BaseUnitId", UNITType, false, new DbIgnoreAttribute());
                BaseUnitId_IdProperty = OrdersEntityType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FBASEUNITID"}});
                CanDelayDaysProperty = OrdersEntityType.RegisterSimpleProperty("CanDelayDays", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FCANDELAYDAYS"}});
                CanLeadDaysProperty = OrdersEntityType.RegisterSimpleProperty("CanLeadDays", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FCANLEADDAYS"}});
                DeliveryDateProperty = OrdersEntityType.RegisterSimpleProperty("DeliveryDate", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FDELIVERYDATE"}});
                DeliveryDateRealProperty = OrdersEntityType.RegisterSimpleProperty("DeliveryDateReal", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FDELIVERYDATEREAL"}});
                EarlyScheduleDateProperty = OrdersEntityType.RegisterSimpleProperty("EarlyScheduleDate", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FEARLYSCHEDULEDATE"}});
                GroupFlagProperty = OrdersEntityType.RegisterSimpleProperty("GroupFlag", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FGROUPFLAG"}});
                // Registered as bool but with DbType.StringFixedLength on its column.
                IsScheduleProperty = OrdersEntityType.RegisterSimpleProperty("IsSchedule", typeof(bool), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FISSCHEDULE", DbType=System.Data.DbType.StringFixedLength}});
                LateFinishDateProperty = OrdersEntityType.RegisterSimpleProperty("LateFinishDate", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FLATEFINISHDATE"}});
                LowestBomCodeProperty = OrdersEntityType.RegisterSimpleProperty("LowestBomCode", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FLOWESTBOMCODE"}});
                // Material pair on the shared MATERIALType; the key alias FMATERIALID is the same
                // as MATERIAL's own Id alias.
                MaterialIdProperty = OrdersEntityType.RegisterComplexProperty("MaterialId", MATERIALType, false, new DbIgnoreAttribute());
                MaterialId_IdProperty = OrdersEntityType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FMATERIALID"}});
                OrderEntryIdProperty = OrdersEntityType.RegisterSimpleProperty("OrderEntryId", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERENTRYID"}});
                OrderEntrySeqProperty = OrdersEntityType.RegisterSimpleProperty("OrderEntrySeq", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERENTRYSEQ"}});
                OrderIdProperty = OrdersEntityType.RegisterSimpleProperty("OrderId", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERID"}});
                OrderNoProperty = OrdersEntityType.RegisterSimpleProperty("OrderNo", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FORDERNO"}});
                // Bill-type pair for the order type; its key is registered in the next statement.
                OrderTypeProperty = OrdersEntityType.RegisterComplexProperty("OrderType", BILLTYPEType, false, new DbIgnoreAttribute());
                // Unlike the long keys in this entry, this string key gets no alias and is marked
                // DbIgnoreAttribute.
                OrderType_IdProperty = OrdersEntityType.RegisterSimpleProperty("OrderType_Id", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute(), 
                            new DbIgnoreAttribute()});
                // The plan dates have no column alias and carry DbIgnoreAttribute, unlike the
                // other date fields of this entry, which all name a column.
                PlanFinishDateProperty = OrdersEntityType.RegisterSimpleProperty("PlanFinishDate", typeof(DateTime?), null, false, new object[] {
                            new SimplePropertyAttribute(), 
                            new DbIgnoreAttribute()});
                // Registered the same way as PlanFinishDate.
                PlanStartDateProperty = OrdersEntityType.RegisterSimpleProperty("PlanStartDate", typeof(DateTime?), null, false, new object[] {
                            new SimplePropertyAttribute(), 
                            new DbIgnoreAttribute()});
                PriorityProperty = OrdersEntityType.RegisterSimpleProperty("Priority", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FPRIORITY"}});
                QtyProperty = OrdersEntityType.RegisterSimpleProperty("Qty", typeof(decimal), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FQTY"}});
                QueueSeqProperty = OrdersEntityType.RegisterSimpleProperty("QueueSeq", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FQUEUESEQ"}});
                RealCompleteSetDateProperty = OrdersEntityType.RegisterSimpleProperty("RealCompleteSetDate", typeof(DateTime?), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FREALCOMPLETESETDATE"}});
                StatusProperty = OrdersEntityType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FSTATUS"}});
                SuccessStatusProperty = OrdersEntityType.RegisterSimpleProperty("SuccessStatus", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FSUCCESSSTATUS"}});
                TopOrderEntryIdProperty = OrdersEntityType.RegisterSimpleProperty("TopOrderEntryId", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FTOPORDERENTRYID"}});
                // Second bill-type reference in the row, also on BILLTYPEType.
                TopOrderFormIdProperty = OrdersEntityType.RegisterComplexProperty("TopOrderFormId", BILLTYPEType, false, new DbIgnoreAttribute());
                // Aliased key FTOPORDERFORMID, in contrast with OrderType_Id's alias-less,
                // DbIgnore registration.
                TopOrderFormId_IdProperty = OrdersEntityType.RegisterSimpleProperty("TopOrderFormId_Id", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FTOPORDERFORMID"}});
                TopOrderIdProperty = OrdersEntityType.RegisterSimpleProperty("TopOrderId", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FTOPORDERID"}});
                // Unit pair closes the entry: the object plus a long key aliased FUNITID.
                UnitIdProperty = OrdersEntityType.RegisterComplexProperty("UnitId", UNITType, false, new DbIgnoreAttribute());
                UnitId_IdProperty = OrdersEntityType.RegisterSimpleProperty("UnitId_Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FUNITID"}});
            }
        }
        /// <summary>
        /// View over a plan-workshop reference, used only by the header's PlanWorkshopId.
        /// </summary>
        public class PLN_PLANWORKSHOP : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            // Metadata info of property.
            public static readonly DynamicProperty IdProperty;
            public PLN_PLANWORKSHOP(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Id
            ///
            /// </summary>
            public long Id
            {
                get
                {
                    // Unboxes the workshop Id; it needs a boxed long.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Null maps to null; other objects are wrapped as workshop views.
            /// </summary>
            public static implicit operator PLN_PLANWORKSHOP(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new PLN_PLANWORKSHOP(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Adds Id to PLN_PLANWORKSHOPType on first use of this class.
            /// </summary>
            static PLN_PLANWORKSHOP()
            {
                // FPLANWORKSHOPID is also the alias of the header's PlanWorkshopId_Id, though on a
                // different type.
                IdProperty = PLN_PLANWORKSHOPType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FPLANWORKSHOPID"}});
            }
        }
        /// <summary>
        /// View over a resource reference, wrapped by the header's BeginResourceId and
        /// EndResourceId.
        /// </summary>
        public class RESOURCE : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            // Metadata info of property.
            public static readonly DynamicProperty IdProperty;
            public RESOURCE(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Id
            ///
            /// </summary>
            public long Id
            {
                get
                {
                    // Unboxes the resource Id; a null or non-long value throws.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Null maps to null; other objects become resource views.
            /// </summary>
            public static implicit operator RESOURCE(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new RESOURCE(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Adds Id to RESOURCEType on first use of RESOURCE.
            /// </summary>
            static RESOURCE()
            {
                // The column alias is FID, whereas the header keys that point at a resource use
                // FBEGINRESOURCEID and FENDRESOURCEID.
                IdProperty = RESOURCEType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FID"}});
            }
        }
        /// <summary>
        /// View over a unit reference, with its precision, rounding and a child collection of
        /// conversion rates.
        /// </summary>
        public class UNIT : Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            // Metadata info of property.
            public static readonly DynamicProperty IdProperty;
            // Metadata info of property.
            public static readonly DynamicProperty PrecisionProperty;
            // Metadata info of property.
            public static readonly DynamicProperty RoundTypeProperty;
            // Metadata info of entry
            public static readonly DynamicProperty UNITCONVERTRATEListProperty;
            // Sub data collection model of UNITCONVERTRATE
            private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;
            public UNIT(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Id
            ///
            /// </summary>
            public long Id
            {
                get
                {
                    // Unboxes the unit Id; it needs a boxed long.
                    return ((long)(IdProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Precision
            ///
            /// </summary>
            public long Precision
            {
                get
                {
                    // Precision is a long read-only value; nothing here applies it to quantities.
                    return ((long)(PrecisionProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Round type. the round type.
            ///
            /// </summary>
            public string RoundType
            {
                get
                {
                    // Rounding setting kept as a string; it is exposed read-only.
                    return ((string)(RoundTypeProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// unit convert list which for query the convert qty.
            ///
            /// </summary>
            public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // Caches the wrapper on first access, like the header's lists, but uses plain
                    // DynamicObjectViewCollection with no form model or entry key. The collection
                    // is read from DataEntity only on that first call.
                    this._UNITCONVERTRATEList = (this._UNITCONVERTRATEList ?? new DynamicObjectViewCollection<UNITCONVERTRATE>(((DynamicObjectCollection)(UNITCONVERTRATEListProperty.GetValue(this.DataEntity)))));
                    return this._UNITCONVERTRATEList;
                }
            }
            /// <summary>
            /// Null maps to null; other objects become unit views.
            /// </summary>
            public static implicit operator UNIT(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new UNIT(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// On first use of UNIT, registers Id, Precision and RoundType, then the
            /// UNITCONVERTRATE collection, all on the shared UNITType.
            /// </summary>
            static UNIT()
            {
                IdProperty = UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute(true) {
                                Alias="FUNITID"}});
                PrecisionProperty = UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FPRECISION"}});
                RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FROUNDTYPE"}});
                // Collection named UNITCONVERTRATE whose rows use UNITCONVERTRATEType;
                // UNITCONVERTRATEList wraps the collection stored under this property.
                UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE", UNITCONVERTRATEType, null, new object[0]);
            }
        }
        /// <summary>
        /// Row view for a unit conversion rate, reachable only through UNIT.UNITCONVERTRATEList; it
        /// exposes only the conversion type.
        /// </summary>
        public class UNITCONVERTRATE : Kingdee.BOS.Core.Util.IdView
        {
            // Metadata info of property.
            public static readonly DynamicProperty ConvertTypeProperty;
            public UNITCONVERTRATE(DynamicObject obj) : 
                    base(obj)
            {
            }
            /// <summary>
            /// Convert type. the field value.
            ///
            /// </summary>
            public string ConvertType
            {
                get
                {
                    // A string cast, so an unset value reads as null.
                    return ((string)(ConvertTypeProperty.GetValue(this.DataEntity)));
                }
            }
            /// <summary>
            /// Null maps to null; other objects become conversion-rate views.
            /// </summary>
            public static implicit operator UNITCONVERTRATE(DynamicObject obj)
            {
                if ((obj != null))
                {
                    return new UNITCONVERTRATE(obj);
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Adds ConvertType to UNITCONVERTRATEType on first use of this class; UNIT's static
            /// constructor only attaches the type as a collection element.
            /// </summary>
            static UNITCONVERTRATE()
            {
                ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(string), null, false, new SimplePropertyAttribute[] {
                            new SimplePropertyAttribute() {
                                Alias="FCONVERTTYPE"}});
            }
        }
    }
}
