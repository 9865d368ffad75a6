/*
 * Registers the fields of EntryBOMCOBY rows against dynamic entity types, mapping each field to a
 * database column alias. It also defines typed views over DynamicObject for flex value entries,
 * form groups, items, materials and material auxiliary properties. Each view keeps the wrapped
 * object as DataEntity and reads values through static DynamicProperty handles, so a getter
 * returns whatever the underlying object holds at that moment. Implicit operators let a raw
 * DynamicObject be assigned straight to a view type. The material view also wraps its child
 * collections in view collections, building each one on first read and caching it per instance.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    public partial class BomView:  Kingdee.BOS.Core.Util.NameNumberMasterIdView
    {
		public partial class EntryBOMCOBY:  Kingdee.BOS.Core.Util.IdView
        {
            /// <summary>
            /// Runs once, before the first use of EntryBOMCOBY, so every handle below is assigned a
            /// single time per application domain, before any other member of the class can run.
            /// </summary>
            static EntryBOMCOBY()
            {
                // Reference fields come in pairs. The complex property is typed by another entity
                // type and carries DbIgnoreAttribute, so it has no column of its own, while the
                // matching _Id simple property keeps the long key in an aliased column. For
                // example, MATERIALIDCOBY is typed by MATERIALType and its key is stored in
                // FMATERIALID through MATERIALIDCOBY_Id.
                AuxPropIdProperty = EntryBOMCOBYType.RegisterComplexProperty("AuxPropId", BD_FLEXSITEMDETAILVType, false, new DbIgnoreAttribute());
                AuxPropId_IdProperty = EntryBOMCOBYType.RegisterSimpleProperty("AuxPropId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = @"FAUXPROPID" });
                // Quantities and the cost rate are registered as decimal, so stored amounts keep
                // exact base-10 values instead of binary floating-point rounding.
                BaseQtyCobyProperty = EntryBOMCOBYType.RegisterSimpleProperty("BaseQtyCoby", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = @"FBASEQTY" });
                // BaseUnitIdCoby and UNITIDCOBY both use UNITType, yet they are separate
                // references with separate ids in FBASEUNITID and FUNITID.
                BaseUnitIdCobyProperty = EntryBOMCOBYType.RegisterComplexProperty("BaseUnitIdCoby", UNITType, false, new DbIgnoreAttribute());
                BaseUnitIdCoby_IdProperty = EntryBOMCOBYType.RegisterSimpleProperty("BaseUnitIdCoby_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = @"FBASEUNITID" });
                // COBYTYPE, PPROCESSID and OutPutOptQueue are plain strings rather than
                // references, so no complex counterpart is registered for them.
                COBYTYPEProperty = EntryBOMCOBYType.RegisterSimpleProperty("COBYTYPE", typeof(string), null, false, new SimplePropertyAttribute { Alias = @"FCOBYTYPE" });
                COSTRATECOBYProperty = EntryBOMCOBYType.RegisterSimpleProperty("COSTRATECOBY", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = @"FCOSTRATE" });
                // Both date fields are registered as DateTime?, so a row may hold no effective or
                // expire date, and readers must handle null.
                EFFECTDATECOBYProperty = EntryBOMCOBYType.RegisterSimpleProperty("EFFECTDATECOBY", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = @"FEFFECTDATE" });
                EXPIREDATECOBYProperty = EntryBOMCOBYType.RegisterSimpleProperty("EXPIREDATECOBY", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = @"FEXPIREDATE" });
                MATERIALIDCOBYProperty = EntryBOMCOBYType.RegisterComplexProperty("MATERIALIDCOBY", MATERIALType, false, new DbIgnoreAttribute());
                MATERIALIDCOBY_IdProperty = EntryBOMCOBYType.RegisterSimpleProperty("MATERIALIDCOBY_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = @"FMATERIALID" });
                NOTECOBYProperty = EntryBOMCOBYType.RegisterSimpleProperty("NOTECOBY", typeof(string), null, false, new SimplePropertyAttribute { Alias = @"FNOTE" });
                OutPutOptQueueProperty = EntryBOMCOBYType.RegisterSimpleProperty("OutPutOptQueue", typeof(string), null, false, new SimplePropertyAttribute { Alias = @"FOUTPUTOPTQUEUE" });
                PPROCESSIDProperty = EntryBOMCOBYType.RegisterSimpleProperty("PPROCESSID", typeof(string), null, false, new SimplePropertyAttribute { Alias = @"FPPROCESSID" });
                QTYCOBYProperty = EntryBOMCOBYType.RegisterSimpleProperty("QTYCOBY", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = @"FQTY" });
                // Seq is the only int-typed field in this row and maps to FSEQ.
                SeqProperty = EntryBOMCOBYType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute { Alias = @"FSEQ" });
                TASKIDCOBYProperty = EntryBOMCOBYType.RegisterComplexProperty("TASKIDCOBY", ENG_PROCESSType, false, new DbIgnoreAttribute());
                TASKIDCOBY_IdProperty = EntryBOMCOBYType.RegisterSimpleProperty("TASKIDCOBY_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = @"FTASKID" });
                UNITIDCOBYProperty = EntryBOMCOBYType.RegisterComplexProperty("UNITIDCOBY", UNITType, false, new DbIgnoreAttribute());
                UNITIDCOBY_IdProperty = EntryBOMCOBYType.RegisterSimpleProperty("UNITIDCOBY_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = @"FUNITID" });
            }
        }
        
		public class FLEXVALUESENTRY:  Kingdee.BOS.Core.Util.NameNumberView
        {
            /// <summary>
            /// Each Id registration in these views passes true to the SimplePropertyAttribute
            /// constructor, which no other simple property here does. Each view maps Id to its own
            /// column, here FEntryID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = FLEXVALUESENTRYType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = @"FEntryID" });
            
			public FLEXVALUESENTRY(DynamicObject obj) : base(obj) {}
            /// <summary>
            /// Converts a raw DynamicObject into the view. A null input yields null rather than a
            /// view wrapping null, so callers can assign a possibly absent reference directly. Each
            /// conversion creates a new wrapper, so two conversions of the same object give
            /// distinct instances.
            /// </summary>
            public static implicit operator BomView.FLEXVALUESENTRY(DynamicObject obj)
            {
                return obj == null ? null: new FLEXVALUESENTRY(obj);
            }
            
			public Int64 Id
            {
                get
                {
                    // Unboxes the stored value to Int64. If GetValue returns null, or a boxed type
                    // other than long, the cast throws at runtime.
                    return (Int64)IdProperty.GetValue(this.DataEntity);
                }
            }
        }
        
		public class FormGroup:  Kingdee.BOS.Core.Util.NameNumberView
        {
            /// <summary>
            /// Same shape as FLEXVALUESENTRY, but Id maps to FID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = FormGroupType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = @"FID" });
            
			public FormGroup(DynamicObject obj) : base(obj) {}
            public static implicit operator BomView.FormGroup(DynamicObject obj)
            {
                return obj == null ? null: new FormGroup(obj);
            }
            
			public Int64 Id
            {
                get
                {
                    return (Int64)IdProperty.GetValue(this.DataEntity);
                }
            }
        }
        
		/// <summary>
		/// Derives from NameNumberMasterIdView rather than NameNumberView, as MATERIAL and BomView
		/// also do.
		/// </summary>
		public class Item:  Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty = ItemType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = @"FItemID" });
            
			public Item(DynamicObject obj) : base(obj) {}
            public static implicit operator BomView.Item(DynamicObject obj)
            {
                return obj == null ? null: new Item(obj);
            }
            
			public Int64 Id
            {
                get
                {
                    return (Int64)IdProperty.GetValue(this.DataEntity);
                }
            }
        }
        
		/// <summary>
		/// Combines seven child collections, each exposed through a registered collection property
		/// and a cached view wrapper. It also has scalar fields for document status, specification
		/// and the using organization.
		/// </summary>
		public class MATERIAL:  Kingdee.BOS.Core.Util.NameNumberMasterIdView
        {
            public static readonly DynamicProperty DocumentStatusProperty = MATERIALType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new SimplePropertyAttribute { Alias = @"FDOCUMENTSTATUS" });
            public static readonly DynamicProperty IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = @"FMATERIALID" });
            /// <summary>
            /// Each collection handle is registered with the element type its view list wraps.
            /// MaterialAuxPty pairs with MaterialAuxPtyType, and the other six follow the same
            /// naming.
            /// </summary>
            public static readonly DynamicProperty MaterialAuxPtyListProperty = MATERIALType.RegisterCollectionProperty("MaterialAuxPty", MaterialAuxPtyType);

			/// <summary>
			/// Stays null until MaterialAuxPtyList is first read, and after that holds the wrapper
			/// for the life of this view.
			/// </summary>
			private DynamicObjectViewCollection<MaterialAuxPty> _MaterialAuxPtyList;

            public static readonly DynamicProperty MaterialBaseListProperty = MATERIALType.RegisterCollectionProperty("MaterialBase", MaterialBaseType);

			private DynamicObjectViewCollection<MaterialBase> _MaterialBaseList;

            public static readonly DynamicProperty MaterialInvPtyListProperty = MATERIALType.RegisterCollectionProperty("MaterialInvPty", MaterialInvPtyType);

			private DynamicObjectViewCollection<MaterialInvPty> _MaterialInvPtyList;

            public static readonly DynamicProperty MaterialPlanListProperty = MATERIALType.RegisterCollectionProperty("MaterialPlan", MaterialPlanType);

			private DynamicObjectViewCollection<MaterialPlan> _MaterialPlanList;

            public static readonly DynamicProperty MaterialProduceListProperty = MATERIALType.RegisterCollectionProperty("MaterialProduce", MaterialProduceType);

			private DynamicObjectViewCollection<MaterialProduce> _MaterialProduceList;

            public static readonly DynamicProperty MaterialQMListProperty = MATERIALType.RegisterCollectionProperty("MaterialQM", MaterialQMType);

			private DynamicObjectViewCollection<MaterialQM> _MaterialQMList;

            public static readonly DynamicProperty MaterialStockListProperty = MATERIALType.RegisterCollectionProperty("MaterialStock", MaterialStockType);

			private DynamicObjectViewCollection<MaterialStock> _MaterialStockList;

            /// <summary>
            /// Specification is a LocaleValue registered with both an FSPECIFICATION alias and
            /// DbIgnoreAttribute.
            /// </summary>
            public static readonly DynamicProperty SpecificationProperty = MATERIALType.RegisterSimpleProperty("Specification", typeof(LocaleValue), null, false, new SimplePropertyAttribute { Alias = @"FSPECIFICATION" }, new DbIgnoreAttribute());
            public static readonly DynamicProperty UseOrgIdProperty = MATERIALType.RegisterComplexProperty("UseOrgId", ORG_OrganizationsType, false, new DbIgnoreAttribute());
            /// <summary>
            /// As in the row registrations, UseOrgId is a DbIgnore complex reference, while
            /// UseOrgId_Id keeps the long key in FUSEORGID.
            /// </summary>
            public static readonly DynamicProperty UseOrgId_IdProperty = MATERIALType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = @"FUSEORGID" });
            
			public MATERIAL(DynamicObject obj) : base(obj) {}
            public static implicit operator BomView.MATERIAL(DynamicObject obj)
            {
                return obj == null ? null: new MATERIAL(obj);
            }
            
			public String DocumentStatus
            {
                get
                {
                    return (String)DocumentStatusProperty.GetValue(this.DataEntity);
                }
            }
            public Int64 Id
            {
                get
                {
                    return (Int64)IdProperty.GetValue(this.DataEntity);
                }
            }
            public DynamicObjectViewCollection<MaterialAuxPty> MaterialAuxPtyList
            {
                get
                {
                    // The null-coalescing assignment builds the wrapper only on first access, and
                    // later reads return the same instance. That wrapper stays bound to the
                    // DynamicObjectCollection present at first access, so replacing the collection
                    // on DataEntity later is not seen here. The six lists below repeat this
                    // pattern.
                    _MaterialAuxPtyList = _MaterialAuxPtyList ?? new DynamicObjectViewCollection<MaterialAuxPty>((DynamicObjectCollection)MaterialAuxPtyListProperty.GetValue(this.DataEntity));
                    return _MaterialAuxPtyList;
                }
            }
            public DynamicObjectViewCollection<MaterialBase> MaterialBaseList
            {
                get
                {
                    _MaterialBaseList = _MaterialBaseList ?? new DynamicObjectViewCollection<MaterialBase>((DynamicObjectCollection)MaterialBaseListProperty.GetValue(this.DataEntity));
                    return _MaterialBaseList;
                }
            }
            public DynamicObjectViewCollection<MaterialInvPty> MaterialInvPtyList
            {
                get
                {
                    _MaterialInvPtyList = _MaterialInvPtyList ?? new DynamicObjectViewCollection<MaterialInvPty>((DynamicObjectCollection)MaterialInvPtyListProperty.GetValue(this.DataEntity));
                    return _MaterialInvPtyList;
                }
            }
            public DynamicObjectViewCollection<MaterialPlan> MaterialPlanList
            {
                get
                {
                    _MaterialPlanList = _MaterialPlanList ?? new DynamicObjectViewCollection<MaterialPlan>((DynamicObjectCollection)MaterialPlanListProperty.GetValue(this.DataEntity));
                    return _MaterialPlanList;
                }
            }
            public DynamicObjectViewCollection<MaterialProduce> MaterialProduceList
            {
                get
                {
                    _MaterialProduceList = _MaterialProduceList ?? new DynamicObjectViewCollection<MaterialProduce>((DynamicObjectCollection)MaterialProduceListProperty.GetValue(this.DataEntity));
                    return _MaterialProduceList;
                }
            }
            public DynamicObjectViewCollection<MaterialQM> MaterialQMList
            {
                get
                {
                    _MaterialQMList = _MaterialQMList ?? new DynamicObjectViewCollection<MaterialQM>((DynamicObjectCollection)MaterialQMListProperty.GetValue(this.DataEntity));
                    return _MaterialQMList;
                }
            }
            public DynamicObjectViewCollection<MaterialStock> MaterialStockList
            {
                get
                {
                    _MaterialStockList = _MaterialStockList ?? new DynamicObjectViewCollection<MaterialStock>((DynamicObjectCollection)MaterialStockListProperty.GetValue(this.DataEntity));
                    return _MaterialStockList;
                }
            }
            public LocaleValue Specification
            {
                get
                {
                    return (LocaleValue)SpecificationProperty.GetValue(this.DataEntity);
                }
            }
            public ORG_Organizations UseOrgId
            {
                get
                {
                    // GetValue returns object, so it is first cast to DynamicObject. Only then can
                    // a conversion to ORG_Organizations apply, because C# picks user-defined
                    // conversions from the static source type.
                    return (ORG_Organizations)(DynamicObject)UseOrgIdProperty.GetValue(this.DataEntity);
                }
            }
            public Int64 UseOrgId_Id
            {
                get
                {
                    return (Int64)UseOrgId_IdProperty.GetValue(this.DataEntity);
                }
            }
        }
        
        public partial class MaterialAuxPty : Kingdee.BOS.Core.Util.IdView
        {
            /// <summary>
            /// Static handles shared by every MaterialAuxPty view; each getter below passes its own
            /// DataEntity to one of them.
            /// </summary>
            public static readonly DynamicProperty AuxPropertyIdProperty;
            public static readonly DynamicProperty AuxPropertyId_IdProperty;
            public static readonly DynamicProperty IsAffectPlanProperty;
            public static readonly DynamicProperty IsComControlProperty;
            public static readonly DynamicProperty IsEnable1Property;
            
			public MaterialAuxPty(DynamicObject obj) : base(obj) {}
            public static implicit operator BomView.MaterialAuxPty(DynamicObject obj)
            {
                // Same null-to-null conversion as the other views, creating a fresh wrapper for
                // each non-null object.
                return obj == null ? null: new MaterialAuxPty(obj);
            }
            
			public BD_AuxPty_Select AuxPropertyId
            {
                get
                {
                    // Same two-step cast as UseOrgId: first object to DynamicObject, then to
                    // BD_AuxPty_Select.
                    return (BD_AuxPty_Select)(DynamicObject)AuxPropertyIdProperty.GetValue(this.DataEntity);
                }
            }
            public Int64 AuxPropertyId_Id
            {
                get
                {
                    // Throws on unboxing if the stored id is null rather than a boxed long.
                    return (Int64)AuxPropertyId_IdProperty.GetValue(this.DataEntity);
                }
            }
            public Boolean IsAffectPlan
            {
                get
                {
                    // Unboxing to Boolean throws if the stored value is null, so these flags offer
                    // no third, unset reading.
                    return (Boolean)IsAffectPlanProperty.GetValue(this.DataEntity);
                }
            }
            public Boolean IsComControl
            {
                get
                {
                    return (Boolean)IsComControlProperty.GetValue(this.DataEntity);
                }
            }
            public Boolean IsEnable1
            {
                get
                {
                    return (Boolean)IsEnable1Property.GetValue(this.DataEntity);
                }
            }
        }
    }
}
