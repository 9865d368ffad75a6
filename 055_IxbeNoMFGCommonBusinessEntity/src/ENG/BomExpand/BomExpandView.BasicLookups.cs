/*
 * Defines typed wrapper classes nested in BomExpandView, each of which exposes the fields of a
 * DynamicObject as ordinary C# properties. A class's static constructor registers its properties
 * on a dynamic type object and keeps the returned DynamicProperty handles in static readonly
 * fields. Instance getters and setters then read and write the wrapped DataEntity through those
 * handles. The runtime runs a static constructor before any static field is read or an instance is
 * built, so every handle is set before an accessor uses it. Complex properties such as F100001
 * wrap a referenced object in another view class from this file. Implicit conversions let a raw
 * DynamicObject be used where a view is expected, and a null object stays null.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
// IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView
namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    public partial class BomExpandView : IdView
    {
        /// <summary>
        /// Wraps a DynamicObject laid out by ASSISTANTDATAENTRYSELECTType, with a LocaleValue
        /// FDataValue, a string FNumber and a string Id; the F100001 and F100002 slots of
        /// BD_FLEXSITEMDETAILV hold objects of this shape.
        /// </summary>
        public class ASSISTANTDATAENTRYSELECT : DynamicObjectView4Model
        {
            #region constructors
            /// <summary>
            /// Builds the view from the entity alone; every accessor in this class goes through
            /// DataEntity only, so they read and write the same way whichever constructor was used.
            /// </summary>
            public ASSISTANTDATAENTRYSELECT(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// Hands the form model to the DynamicObjectView4Model base along with dataEntity; the
            /// accessors below still touch only DataEntity.
            /// </summary>
            public ASSISTANTDATAENTRYSELECT(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }
            
            /// <summary>
            /// Each conversion creates a new wrapper, so converting the same object twice gives two
            /// distinct views over one shared DynamicObject. A null input returns null rather than
            /// a view around null, which lets the complex getters in BD_FLEXSITEMDETAILV pass an
            /// empty slot straight through.
            /// </summary>
            public static implicit operator BomExpandView.ASSISTANTDATAENTRYSELECT(DynamicObject obj) { return obj == null ? null : new BomExpandView.ASSISTANTDATAENTRYSELECT(obj); }
            #endregion

            #region static constructors
            /// <summary>
            /// Runs once per AppDomain, before the first static field access or instance creation.
            /// The three registrations on ASSISTANTDATAENTRYSELECTType therefore happen once, and
            /// the static handles are never read while still null.
            /// </summary>
            static ASSISTANTDATAENTRYSELECT()
            {
                // FDataValue is typed LocaleValue and is the only simple property in this class
                // marked with DbIgnoreAttribute; FNumber and Id get only a column alias.
                FDataValueProperty = ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty("FDataValue", typeof(LocaleValue), null, false, new SimplePropertyAttribute { Alias = "FDATAVALUE" }, new DbIgnoreAttribute());
                FNumberProperty = ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty("FNumber", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FNUMBER" });
                // In this file the true argument to SimplePropertyAttribute appears only on Id
                // registrations. Here Id is a string aliased to FEntryID and mapped as
                // DbType.AnsiString, a non-Unicode string type, where every other class in this
                // file registers an Int64 Id.
                IdProperty = ASSISTANTDATAENTRYSELECTType.RegisterSimpleProperty("Id", typeof(String), null, false, new SimplePropertyAttribute(true) { Alias = "FEntryID", DbType = System.Data.DbType.AnsiString });
            }
            #endregion

            #region static properties
            /// <summary>
            /// A handle describes the property on the shared type, not a value, so one static field
            /// serves every instance and the value always comes from the DataEntity passed to
            /// GetValue or SetValue.
            /// </summary>
            public readonly static DynamicProperty FDataValueProperty;
            public readonly static DynamicProperty FNumberProperty;
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            
            public LocaleValue FDataValue
            {
                // The cast throws at run time if the stored value is some other type; a null value
                // comes back as null.
                get { return (LocaleValue)FDataValueProperty.GetValue( DataEntity); }
                set { FDataValueProperty.SetValue( DataEntity, value); }
            }
            
            public String FNumber
            {
                get { return (String)FNumberProperty.GetValue( DataEntity); }
                set { FNumberProperty.SetValue( DataEntity, value); }
            }

            #region native code

			#endregion //native code
            
            /// <summary>
            /// Settable here, unlike the get-only Int64 Id of the NameNumberMasterIdView wrappers
            /// below.
            /// </summary>
            public String Id
            {
                get { return (String)IdProperty.GetValue( DataEntity); }
                set { IdProperty.SetValue( DataEntity, value); }
            }
            #endregion
            
        }

        /// <summary>
        /// Like the other NameNumberMasterIdView wrappers in this file, this class adds an Int64 Id
        /// registered under its own column alias; BD_Stock is the only one that adds anything more.
        /// </summary>
        public class BD_AuxPty_Select : NameNumberMasterIdView
        {
            #region constructors
            /// <summary>
            /// Only an entity constructor is offered; unlike the IdView classes here, there is no
            /// overload that takes a form model.
            /// </summary>
            public BD_AuxPty_Select(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_AuxPty_Select(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_AuxPty_Select(obj); }
            #endregion

            #region static constructors
            static BD_AuxPty_Select()
            {
                // Aliased FID, the same alias BD_BUYER uses; other wrappers map Id to their own
                // names such as FDEPTID or FUNITID.
                IdProperty = BD_AuxPty_SelectType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                // Get-only; the cast unboxes, so the stored value must be a boxed Int64. A null
                // value throws NullReferenceException and a boxed Int32 throws
                // InvalidCastException.
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            
        }

        public class BD_BUYER : NameNumberMasterIdView
        {
            #region constructors
            public BD_BUYER(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_BUYER(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_BUYER(obj); }
            #endregion

            #region static constructors
            static BD_BUYER()
            {
                // Same FID alias and Int64 type as BD_AuxPty_Select.
                IdProperty = BD_BUYERType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                // Unboxing cast: a stored value that is null or not an Int64 throws instead of
                // returning 0.
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            
        }

        public class BD_Department : NameNumberMasterIdView
        {
            #region constructors
            public BD_Department(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_Department(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_Department(obj); }
            #endregion

            #region static constructors
            static BD_Department()
            {
                // Unlike the FID classes above, Id maps to the column alias FDEPTID.
                IdProperty = BD_DepartmentType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FDEPTID" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            
        }

        /// <summary>
        /// Wraps a record with two reference slots, F100001 and F100002, each holding an
        /// ASSISTANTDATAENTRYSELECT, plus a string OPCODE. Each slot is backed by two separate
        /// registrations: the complex object and a string companion named with an _Id suffix.
        /// </summary>
        public class BD_FLEXSITEMDETAILV : IdView
        {
            #region constructors
            public BD_FLEXSITEMDETAILV(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// Same pair of constructors as ASSISTANTDATAENTRYSELECT, one of which also passes the
            /// form model to the IdView base.
            /// </summary>
            public BD_FLEXSITEMDETAILV(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }
            
            public static implicit operator BomExpandView.BD_FLEXSITEMDETAILV(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_FLEXSITEMDETAILV(obj); }
            #endregion

            #region static constructors
            static BD_FLEXSITEMDETAILV()
            {
                // The complex property is typed by ASSISTANTDATAENTRYSELECTType and carries
                // DbIgnoreAttribute. Its companion F100001_Id gets the column alias FF100001 and
                // is a string, matching the string Id of ASSISTANTDATAENTRYSELECT.
                F100001Property = BD_FLEXSITEMDETAILVType.RegisterComplexProperty("F100001", BomExpandView.ASSISTANTDATAENTRYSELECTType, false, new DbIgnoreAttribute());
                F100001_IdProperty = BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("F100001_Id", typeof(System.String), null, false, new SimplePropertyAttribute { Alias = "FF100001" });
                F100002Property = BD_FLEXSITEMDETAILVType.RegisterComplexProperty("F100002", BomExpandView.ASSISTANTDATAENTRYSELECTType, false, new DbIgnoreAttribute());
                F100002_IdProperty = BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("F100002_Id", typeof(System.String), null, false, new SimplePropertyAttribute { Alias = "FF100002" });
                // OPCODE is a plain string aliased FOPCODE, with no referenced object behind it.
                OPCODEProperty = BD_FLEXSITEMDETAILVType.RegisterSimpleProperty("OPCODE", typeof(System.String), null, false, new SimplePropertyAttribute { Alias = "FOPCODE" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty F100001Property;
            public readonly static DynamicProperty F100001_IdProperty;
            public readonly static DynamicProperty F100002Property;
            public readonly static DynamicProperty F100002_IdProperty;
            public readonly static DynamicProperty OPCODEProperty;
            #endregion

            #region complex properties
            
            public ASSISTANTDATAENTRYSELECT F100001
            {
                // GetValue returns object, so the value is first cast to DynamicObject and then
                // wrapped by the implicit operator. An empty slot yields null, and a value that is
                // not a DynamicObject throws InvalidCastException.
                get { return (ASSISTANTDATAENTRYSELECT)(DynamicObject)F100001Property.GetValue( this.DataEntity); }
                // Stores the view's underlying DataEntity rather than the view, reached through
                // the DynamicObjectView base type, so the slot holds a DynamicObject or null. The
                // setter writes only F100001Property and leaves F100001_Id as it was.
                set { F100001Property.SetValue( DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            
            public ASSISTANTDATAENTRYSELECT F100002
            {
                get { return (ASSISTANTDATAENTRYSELECT)(DynamicObject)F100002Property.GetValue( this.DataEntity); }
                // As with F100001, assigning here does not touch F100002_Id in this class.
                set { F100002Property.SetValue( DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            /// <summary>
            /// Kept separately from the F100001 object; setting one of them here does not update
            /// the other.
            /// </summary>
            public System.String F100001_Id
            {
                get { return (System.String)F100001_IdProperty.GetValue( DataEntity); }
                set { F100001_IdProperty.SetValue( DataEntity, value); }
            }

			#region native code

			#endregion //native code
            
            public System.String F100002_Id
            {
                get { return (System.String)F100002_IdProperty.GetValue( DataEntity); }
                set { F100002_IdProperty.SetValue( DataEntity, value); }
            }

			#region native code

			#endregion //native code
            
            /// <summary>
            /// Reads back whatever string or null the entity holds; the property has no default of
            /// its own.
            /// </summary>
            public string OPCODE
            {
                get { return (string)OPCODEProperty.GetValue( DataEntity); }
                set { OPCODEProperty.SetValue( DataEntity, value); }
            }
            #endregion
            
        }

        /// <summary>
        /// Same layout as BD_FLEXSITEMDETAILV but with four slots, F100001 to F100004. The slots
        /// refer to FLEXVALUESENTRY objects, and their _Id companions are Int64 instead of string.
        /// </summary>
        public class BD_FLEXVALUESDETAIL : IdView
        {
            #region constructors
            public BD_FLEXVALUESDETAIL(DynamicObject obj) : base(obj) { }
            public BD_FLEXVALUESDETAIL(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }
            
            public static implicit operator BomExpandView.BD_FLEXVALUESDETAIL(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_FLEXVALUESDETAIL(obj); }
            #endregion

            #region static constructors
            static BD_FLEXVALUESDETAIL()
            {
                F100001Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100001", BomExpandView.FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                // The companion is Int64 here, so F100001_Id below unboxes and needs a boxed Int64
                // in the entity.
                F100001_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100001_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FF100001" });
                F100002Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100002", BomExpandView.FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                F100002_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100002_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FF100002" });
                F100003Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100003", BomExpandView.FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                F100003_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100003_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FF100003" });
                F100004Property = BD_FLEXVALUESDETAILType.RegisterComplexProperty("F100004", BomExpandView.FLEXVALUESENTRYType, false, new DbIgnoreAttribute());
                F100004_IdProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("F100004_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FF100004" });
                // OPCODE keeps the same string type and FOPCODE alias as in BD_FLEXSITEMDETAILV.
                OPCODEProperty = BD_FLEXVALUESDETAILType.RegisterSimpleProperty("OPCODE", typeof(System.String), null, false, new SimplePropertyAttribute { Alias = "FOPCODE" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty F100001Property;
            public readonly static DynamicProperty F100001_IdProperty;
            public readonly static DynamicProperty F100002Property;
            public readonly static DynamicProperty F100002_IdProperty;
            public readonly static DynamicProperty F100003Property;
            public readonly static DynamicProperty F100003_IdProperty;
            public readonly static DynamicProperty F100004Property;
            public readonly static DynamicProperty F100004_IdProperty;
            public readonly static DynamicProperty OPCODEProperty;
            #endregion

            #region complex properties
            
            public FLEXVALUESENTRY F100001
            {
                // Casts to DynamicObject first so the FLEXVALUESENTRY implicit conversion can wrap
                // it; an empty slot returns null.
                get { return (FLEXVALUESENTRY)(DynamicObject)F100001Property.GetValue( this.DataEntity); }
                // Writes the wrapped DynamicObject, or null, into F100001 only; F100001_Id is set
                // through its own property.
                set { F100001Property.SetValue( DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            
            public FLEXVALUESENTRY F100002
            {
                get { return (FLEXVALUESENTRY)(DynamicObject)F100002Property.GetValue( this.DataEntity); }
                set { F100002Property.SetValue( DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            
            public FLEXVALUESENTRY F100003
            {
                get { return (FLEXVALUESENTRY)(DynamicObject)F100003Property.GetValue( this.DataEntity); }
                set { F100003Property.SetValue( DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            
            public FLEXVALUESENTRY F100004
            {
                get { return (FLEXVALUESENTRY)(DynamicObject)F100004Property.GetValue( this.DataEntity); }
                set { F100004Property.SetValue( DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 F100001_Id
            {
                // Unboxing cast, so a null or non-Int64 stored value throws rather than returning
                // 0.
                get { return (Int64)F100001_IdProperty.GetValue( DataEntity); }
                // Boxes the Int64 into the entity; it does not load or replace the F100001 object.
                set { F100001_IdProperty.SetValue( DataEntity, value); }
            }

			#region native code

			#endregion //native code
            
            public Int64 F100002_Id
            {
                get { return (Int64)F100002_IdProperty.GetValue( DataEntity); }
                set { F100002_IdProperty.SetValue( DataEntity, value); }
            }

			#region native code

			#endregion //native code
            
            public Int64 F100003_Id
            {
                get { return (Int64)F100003_IdProperty.GetValue( DataEntity); }
                set { F100003_IdProperty.SetValue( DataEntity, value); }
            }

			#region native code

			#endregion //native code
            
            public Int64 F100004_Id
            {
                get { return (Int64)F100004_IdProperty.GetValue( DataEntity); }
                // Same unboxing rule as the other three Int64 companions.
                set { F100004_IdProperty.SetValue( DataEntity, value); }
            }

			#region native code

			#endregion //native code
            
            public string OPCODE
            {
                get { return (string)OPCODEProperty.GetValue( DataEntity); }
                set { OPCODEProperty.SetValue( DataEntity, value); }
            }
            #endregion
            
        }

        /// <summary>
        /// Another Id-only NameNumberMasterIdView wrapper, with Id mapped to FCATEGORYID.
        /// </summary>
        public class BD_MATERIALCATEGORY : NameNumberMasterIdView
        {
            #region constructors
            public BD_MATERIALCATEGORY(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_MATERIALCATEGORY(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_MATERIALCATEGORY(obj); }
            #endregion

            #region static constructors
            static BD_MATERIALCATEGORY()
            {
                IdProperty = BD_MATERIALCATEGORYType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FCATEGORYID" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            
        }

        /// <summary>
        /// Besides the Int64 Id aliased FStockId, this wrapper exposes the StockFlexItem collection
        /// of the entity as typed StockFlexItem views.
        /// </summary>
        public class BD_Stock : NameNumberMasterIdView
        {
            #region constructors
            public BD_Stock(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_Stock(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_Stock(obj); }
            #endregion

            #region static constructors
            static BD_Stock()
            {
                IdProperty = BD_StockType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FStockId" });
                // The (Type)null cast picks the RegisterCollectionProperty overload whose last
                // parameter is a Type; each item in the collection is laid out by
                // StockFlexItemType.
                StockFlexItemListProperty = BD_StockType.RegisterCollectionProperty("StockFlexItem", StockFlexItemType, (Type)null);
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            public readonly static DynamicProperty StockFlexItemListProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            #region view properties

			#region field StockFlexItemList

			/// <summary>
			/// Per-instance cache of the collection wrapper; it stays null until the first read of
			/// StockFlexItemList.
			/// </summary>
			private DynamicObjectViewCollection<StockFlexItem> _StockFlexItemList;
			
			#region native code

			#endregion //native code
            
			/// <summary>
			/// No setter: callers reach the items only through the wrapper this getter returns.
			/// </summary>
			public DynamicObjectViewCollection<StockFlexItem> StockFlexItemList
			{
				get
				{
					// On the first read, wraps the DynamicObjectCollection held in DataEntity;
					// later reads return that same wrapper. If the entity's property is later
					// given a different collection object, this view keeps showing the one present
					// at the first read. If the entity holds null, the cast passes null to the
					// wrapper constructor.
					_StockFlexItemList = _StockFlexItemList==null? new DynamicObjectViewCollection<StockFlexItem>((DynamicObjectCollection)StockFlexItemListProperty.GetValue( this.DataEntity)):_StockFlexItemList;
                    return _StockFlexItemList;
				}
			}

			#endregion

			#endregion
        }

        public class BD_Supplier : NameNumberMasterIdView
        {
            #region constructors
            public BD_Supplier(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_Supplier(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_Supplier(obj); }
            #endregion

            #region static constructors
            static BD_Supplier()
            {
                // Id maps to the column alias FSupplierId.
                IdProperty = BD_SupplierType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FSupplierId" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            
        }

        public class BD_UNIT : NameNumberMasterIdView
        {
            #region constructors
            public BD_UNIT(DynamicObject obj) : base(obj) { }
            
            public static implicit operator BomExpandView.BD_UNIT(DynamicObject obj) { return obj == null ? null : new BomExpandView.BD_UNIT(obj); }
            #endregion

            #region static constructors
            static BD_UNIT()
            {
                // Id maps to the column alias FUNITID.
                IdProperty = BD_UNITType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FUNITID" });
            }
            #endregion

            #region static properties
            public readonly static DynamicProperty IdProperty;
            #endregion

            #region simple properties
            #region native code

			#endregion //native code
            
            public Int64 Id
            {
                // Unboxing cast, so the stored value must be a boxed Int64.
                get { return (Int64)IdProperty.GetValue( this.DataEntity); }
            }
            #endregion
            
        }
    }
}
