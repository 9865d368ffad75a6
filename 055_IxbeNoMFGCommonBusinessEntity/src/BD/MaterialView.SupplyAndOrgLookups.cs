/*
 * Typed read views over the nested data objects of a material: supply-chain parameters, inspection
 * scheme, priority option, stock flex items and their details, unit, organizations, supplier, plan
 * area and subcontract settings. Each nested class registers its properties once, in static
 * fields, on a matching MaterialView dynamic type. Each registration pairs a property name with a
 * column alias, and each getter reads that property from the wrapped DataEntity and then unboxes
 * or casts the result. References come in pairs: a complex property marked DbIgnoreAttribute that
 * yields another view, and a simple _Id property that carries the key column. Collections are
 * wrapped lazily and cached per view instance, and only MaterialSubcon writes values back, through
 * the base SetValue.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using IxbeNo.MFG.Common.BusinessEntity.BD;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{    /// <summary>
     ///物料
     ///</summary>
    public partial class MaterialView:NameNumberMasterIdView
    {
        /// <summary>
        ///供应链管理参数
        ///</summary>
        public class SUPPLYMANAGE:NameNumberView
        {       
            /// <summary>
            /// Complex reference to the demand organization, typed by ORG_OrganizationsType.
            /// DbIgnoreAttribute keeps it off any column, so the stored key lives in DemandOrgId_Id
            /// below.
            /// </summary>
            public static readonly DynamicProperty DemandOrgIdProperty = MaterialView.SUPPLYMANAGEType.RegisterComplexProperty("DemandOrgId", MaterialView.ORG_OrganizationsType, false, new object[] {
                new DbIgnoreAttribute()});
            /// <summary>
            /// Key column FDEMANDORGID for the demand organization, registered as long with no
            /// default value, so its getter unboxes the value directly.
            /// </summary>
            public static readonly DynamicProperty DemandOrgId_IdProperty = MaterialView.SUPPLYMANAGEType.RegisterSimpleProperty("DemandOrgId_Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FDEMANDORGID" }});
            /// <summary>
            /// FID is registered with the true flag of SimplePropertyAttribute, unlike the demand
            /// organization column above, and it backs the Id getter.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.SUPPLYMANAGEType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FID" }});

            
            /// <summary>
            /// Hands the object to the base view, whose DataEntity every getter below reads;
            /// nothing is read or checked at construction.
            /// </summary>
            public SUPPLYMANAGE(DynamicObject obj) : base(obj)
            {}

            /// <summary>
            /// Lets a DynamicObject be used wherever a SUPPLYMANAGE is expected. A null object
            /// gives a null view rather than a wrapper around null, so callers can test the result
            /// with a plain null check.
            /// </summary>
            public static implicit operator SUPPLYMANAGE(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                else
                    return new SUPPLYMANAGE(obj);
            }
            /// <summary>
            ///需求组织
            ///</summary>
            public MaterialView.ORG_Organizations DemandOrgId
            {
                get
                {
                    // Casts the raw value to DynamicObject first so that ORG_Organizations'
                    // implicit conversion applies. That conversion returns null for null, so a
                    // missing organization object comes back as null rather than throwing.
                    return (MaterialView.ORG_Organizations)(DynamicObject)(DemandOrgIdProperty.GetValue(base.DataEntity));
                }
            }

            /// <summary>
            ///需求组织
            ///</summary>
            public long DemandOrgId_Id
            {
                get
                {
                    // Unboxing to long needs the stored value to be a boxed long. A null value, or
                    // a value boxed as int, would throw here instead of returning zero.
                    return (long)(DemandOrgId_IdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            ///内码
            ///</summary>
            public long Id
            {
                get
                {
                    // Reads this object's own FID-aliased key, not the key of the demand
                    // organization.
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///检验方案
        ///</summary>
        public class ORMQM_QCSche:NameNumberMasterIdView
        {       
            /// <summary>
            /// Same key pattern as SUPPLYMANAGE: FID with the true flag, registered this time on
            /// ORMQM_QCScheType.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.ORMQM_QCScheType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FID" }});

            
            public ORMQM_QCSche(DynamicObject obj) : base(obj)
            {}

            public static implicit operator ORMQM_QCSche(DynamicObject obj)
            {
                // A null object yields a null view, matching the other conversions in this file.
                if (obj == null)
                    return null;
                else
                    return new ORMQM_QCSche(obj);
            }
            /// <summary>
            ///内码
            ///</summary>
            public long Id
            {
                get
                {
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///优先级选项
        ///</summary>
        public class PriorityOptionView:NameNumberMasterIdView
        {       
            /// <summary>
            /// Registered on PriorityOptionViewType. Apart from this key, the class only adds what
            /// NameNumberMasterIdView provides.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.PriorityOptionViewType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FID" }});

            
            public PriorityOptionView(DynamicObject obj) : base(obj)
            {}

            public static implicit operator PriorityOptionView(DynamicObject obj)
            {
                // A null object converts to null, so callers never receive a view over a missing
                // entity.
                if (obj == null)
                    return null;
                else
                    return new PriorityOptionView(obj);
            }
            /// <summary>
            ///内码
            ///</summary>
            public long Id
            {
                get
                {
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///明细
        ///</summary>
        public class StockFlexDetail:IdView
        {       
            /// <summary>
            /// Reference to the selected flex value, typed by BOS_FLEXVALUE_SELECTType and kept off
            /// columns. FlexEntryId_Id holds its FFLEXENTRYID key.
            /// </summary>
            public static readonly DynamicProperty FlexEntryIdProperty = MaterialView.StockFlexDetailType.RegisterComplexProperty("FlexEntryId", MaterialView.BOS_FLEXVALUE_SELECTType, false, new object[] {
                new DbIgnoreAttribute()});
            public static readonly DynamicProperty FlexEntryId_IdProperty = MaterialView.StockFlexDetailType.RegisterSimpleProperty("FlexEntryId_Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FFLEXENTRYID" }});
            /// <summary>
            /// Position of this row within the parent item's detail collection, read from FSEQ as
            /// an int.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = MaterialView.StockFlexDetailType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FSEQ" }});

            
            public StockFlexDetail(DynamicObject obj) : base(obj)
            {}

            public static implicit operator StockFlexDetail(DynamicObject obj)
            {
                // A null object yields a null view, so the rows of a StockFlexDetailList that wrap
                // entities stay non-null.
                if (obj == null)
                    return null;
                else
                    return new StockFlexDetail(obj);
            }
            public MaterialView.BOS_FLEXVALUE_SELECT FlexEntryId
            {
                get
                {
                    // The cast through DynamicObject hands the value to BOS_FLEXVALUE_SELECT's
                    // conversion from DynamicObject.
                    return (MaterialView.BOS_FLEXVALUE_SELECT)(DynamicObject)(FlexEntryIdProperty.GetValue(base.DataEntity));
                }
            }

            public long FlexEntryId_Id
            {
                get
                {
                    return (long)(FlexEntryId_IdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            ///序列号
            ///</summary>
            public int Seq
            {
                get
                {
                    // The cast is to int because Seq was registered as typeof(int), unlike the
                    // long key columns. A boxed long here would throw.
                    return (int)(SeqProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///StockFlexItem
        ///</summary>
        public class StockFlexItem:IdView
        {       
            /// <summary>
            /// Reference to the flex value itself, typed by BOS_FLEXVALUEType. FlexId_Id carries
            /// its FFLEXID key.
            /// </summary>
            public static readonly DynamicProperty FlexIdProperty = MaterialView.StockFlexItemType.RegisterComplexProperty("FlexId", MaterialView.BOS_FLEXVALUEType, false, new object[] {
                new DbIgnoreAttribute()});
            public static readonly DynamicProperty FlexId_IdProperty = MaterialView.StockFlexItemType.RegisterSimpleProperty("FlexId_Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FFLEXID" }});
            /// <summary>
            /// Ordering value of this item, registered as int against the alias FSeq.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = MaterialView.StockFlexItemType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FSeq" }});
            /// <summary>
            /// Collection property named StockFlexDetail whose rows are typed by
            /// StockFlexDetailType, so each row can be wrapped as a MaterialView.StockFlexDetail.
            /// </summary>
            public static readonly DynamicProperty StockFlexDetailListProperty = MaterialView.StockFlexItemType.RegisterCollectionProperty("StockFlexDetail", MaterialView.StockFlexDetailType, null, new object[0]);
    /// <summary>
    /// Cache for the wrapper that StockFlexDetailList builds. It starts null and is filled on the
    /// first access.
    /// </summary>
    private DynamicObjectViewCollection<MaterialView.StockFlexDetail> _StockFlexDetailList;

            public StockFlexItem(DynamicObject obj) : base(obj)
            {}

            public static implicit operator StockFlexItem(DynamicObject obj)
            {
                // A null object converts to null rather than to an empty view.
                if (obj == null)
                    return null;
                else
                    return new StockFlexItem(obj);
            }
            public MaterialView.BOS_FLEXVALUE FlexId
            {
                get
                {
                    // BOS_FLEXVALUE's conversion from DynamicObject decides what a missing flex
                    // value turns into.
                    return (MaterialView.BOS_FLEXVALUE)(DynamicObject)(FlexIdProperty.GetValue(base.DataEntity));
                }
            }

            public long FlexId_Id
            {
                get
                {
                    return (long)(FlexId_IdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            ///序列号
            ///</summary>
            public int Seq
            {
                get
                {
                    return (int)(SeqProperty.GetValue(base.DataEntity));
                }
            }
            public DynamicObjectViewCollection<MaterialView.StockFlexDetail> StockFlexDetailList
            {
                get
                {
                    // The ?? operator builds the wrapper only on the first read and keeps it.
                    // Later reads return that same wrapper over the collection object fetched
                    // then, and the property is not read again even if DataEntity later holds a
                    // different collection. The cast throws if the property holds something other
                    // than a DynamicObjectCollection.
                    this._StockFlexDetailList = this._StockFlexDetailList ?? new DynamicObjectViewCollection<MaterialView.StockFlexDetail>((DynamicObjectCollection)(StockFlexDetailListProperty.GetValue(base.DataEntity)));
                    return this._StockFlexDetailList;
                }
            }

        }
        /// <summary>
        ///单位
        ///</summary>
        public partial class UNIT:NameNumberMasterIdView
        {       
            /// <summary>
            /// Here Id maps FMASTERID and is registered without the true flag. UNIT's Id is
            /// therefore the master key column rather than an FID column.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FMASTERID" }});
            /// <summary>
            /// Flag telling whether this unit is the base unit. The getter unboxes to bool, so the
            /// stored value must be a non-null bool.
            /// </summary>
            public static readonly DynamicProperty IsBaseUnitProperty = MaterialView.UNITType.RegisterSimpleProperty("IsBaseUnit", typeof(bool), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FIsBaseUnit" }});
            /// <summary>
            /// Number of decimal places, registered as long rather than int, so its getter unboxes
            /// to long.
            /// </summary>
            public static readonly DynamicProperty PrecisionProperty = MaterialView.UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FPrecision" }});
            /// <summary>
            /// Rounding mode stored as a string. The getter uses a reference cast, so a null value
            /// stays null without throwing.
            /// </summary>
            public static readonly DynamicProperty RoundTypeProperty = MaterialView.UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FROUNDTYPE" }});
            /// <summary>
            /// Conversion-rate rows under this unit, typed by UNITCONVERTRATEType and exposed
            /// through UNITCONVERTRATEList.
            /// </summary>
            public static readonly DynamicProperty UNITCONVERTRATEListProperty = MaterialView.UNITType.RegisterCollectionProperty("UNITCONVERTRATE", MaterialView.UNITCONVERTRATEType, null, new object[0]);
    /// <summary>
    /// Cache for the UNITCONVERTRATEList wrapper, filled on the first access.
    /// </summary>
    private DynamicObjectViewCollection<MaterialView.UNITCONVERTRATE> _UNITCONVERTRATEList;
            /// <summary>
            /// Unit group reference, kept off columns. UnitGroupId_Id carries its FUNITGROUPID key.
            /// </summary>
            public static readonly DynamicProperty UnitGroupIdProperty = MaterialView.UNITType.RegisterComplexProperty("UnitGroupId", MaterialView.BD_UNITGROUPType, false, new object[] {
                new DbIgnoreAttribute()});
            public static readonly DynamicProperty UnitGroupId_IdProperty = MaterialView.UNITType.RegisterSimpleProperty("UnitGroupId_Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute() { Alias = "FUNITGROUPID" }});

            
            public UNIT(DynamicObject obj) : base(obj)
            {}

            public static implicit operator UNIT(DynamicObject obj)
            {
                // A null object converts to null. MaterialSubcon's unit getters rely on this when
                // no unit object is attached.
                if (obj == null)
                    return null;
                else
                    return new UNIT(obj);
            }
            /// <summary>
            ///内码
            ///</summary>
            public long Id
            {
                get
                {
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            ///是否基本单位
            ///</summary>
            public bool IsBaseUnit
            {
                get
                {
                    return (bool)(IsBaseUnitProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            ///小数位数
            ///</summary>
            public long Precision
            {
                get
                {
                    return (long)(PrecisionProperty.GetValue(base.DataEntity));
                }
            }
            /// <summary>
            ///舍入方式
            ///</summary>
            public string RoundType
            {
                get
                {
                    return (string)(RoundTypeProperty.GetValue(base.DataEntity));
                }
            }
            public DynamicObjectViewCollection<MaterialView.UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // The wrapper is built once per UNIT view and then reused. Two separate UNIT
                    // views over the same DynamicObject each build their own wrapper.
                    this._UNITCONVERTRATEList = this._UNITCONVERTRATEList ?? new DynamicObjectViewCollection<MaterialView.UNITCONVERTRATE>((DynamicObjectCollection)(UNITCONVERTRATEListProperty.GetValue(base.DataEntity)));
                    return this._UNITCONVERTRATEList;
                }
            }
            public MaterialView.BD_UNITGROUP UnitGroupId
            {
                get
                {
                    // Goes through BD_UNITGROUP's conversion from DynamicObject.
                    return (MaterialView.BD_UNITGROUP)(DynamicObject)(UnitGroupIdProperty.GetValue(base.DataEntity));
                }
            }

            public long UnitGroupId_Id
            {
                get
                {
                    // Unboxes to long, so the key must be stored as a boxed long and must not be
                    // null.
                    return (long)(UnitGroupId_IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///组织结构
        ///</summary>
        public class Organization:NameNumberView
        {       
            /// <summary>
            /// Organization and ORG_Organizations each register Id against FOrgID with the true
            /// flag, on separate dynamic types, so two view classes read the same column name.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FOrgID" }});

            
            public Organization(DynamicObject obj) : base(obj)
            {}

            public static implicit operator Organization(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                else
                    return new Organization(obj);
            }
            public long Id
            {
                get
                {
                    // Reads FOrgID through OrganizationType's registration, not
                    // ORG_OrganizationsType's.
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///供应商基本资料
        ///</summary>
        public class Supplier:NameNumberMasterIdView
        {       
            /// <summary>
            /// Supplier key column FSupplierId, flagged true like every other Id in this file
            /// except UNIT's.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.SupplierType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FSupplierId" }});

            
            public Supplier(DynamicObject obj) : base(obj)
            {}

            public static implicit operator Supplier(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                else
                    return new Supplier(obj);
            }
            public long Id
            {
                get
                {
                    // Unboxes the FSupplierId value to long.
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///工厂计划区域
        ///</summary>
        public class PLN_PLANAREA:NameNumberMasterIdView
        {       
            /// <summary>
            /// Entity rows of the plan area, typed by EntityType and exposed through EntityList.
            /// </summary>
            public static readonly DynamicProperty EntityListProperty = MaterialView.PLN_PLANAREAType.RegisterCollectionProperty("Entity", MaterialView.EntityType, null, new object[0]);
    /// <summary>
    /// Cache for the EntityList wrapper. It stays null until EntityList is first read.
    /// </summary>
    private DynamicObjectViewCollection<MaterialView.Entity> _EntityList;
            /// <summary>
            /// Plan area key, read from FPLANAREAID and flagged true.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.PLN_PLANAREAType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FPLANAREAID" }});

            
            public PLN_PLANAREA(DynamicObject obj) : base(obj)
            {}

            public static implicit operator PLN_PLANAREA(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                else
                    return new PLN_PLANAREA(obj);
            }
            public DynamicObjectViewCollection<MaterialView.Entity> EntityList
            {
                get
                {
                    // The collection is read from DataEntity only on the first access. Afterwards
                    // the cached wrapper is returned as it is.
                    this._EntityList = this._EntityList ?? new DynamicObjectViewCollection<MaterialView.Entity>((DynamicObjectCollection)(EntityListProperty.GetValue(base.DataEntity)));
                    return this._EntityList;
                }
            }
            public long Id
            {
                get
                {
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        /// <summary>
        ///ORG_Organizations
        ///</summary>
        public class ORG_Organizations:NameNumberView
        {       
            /// <summary>
            /// Key read from FOrgID with the true flag. This is the type that
            /// SUPPLYMANAGE.DemandOrgId returns.
            /// </summary>
            public static readonly DynamicProperty IdProperty = MaterialView.ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                new SimplePropertyAttribute(true) { Alias = "FOrgID" }});

            
            public ORG_Organizations(DynamicObject obj) : base(obj)
            {}

            public static implicit operator ORG_Organizations(DynamicObject obj)
            {
                if (obj == null)
                    return null;
                else
                    return new ORG_Organizations(obj);
            }
            public long Id
            {
                get
                {
                    return (long)(IdProperty.GetValue(base.DataEntity));
                }
            }

        }
        public partial class MaterialSubcon:IdView
        {       
            /// <summary>
            /// The static constructor assigns every property field of MaterialSubcon. C# runs it
            /// before the first instance is created or any static member is used, so the getters
            /// and setters below never see an unassigned field. The price unit and the subcontract
            /// unit both use UNITType, each with its own key column.
            /// </summary>
            static MaterialSubcon()
            {
                SubconPriceUnitIdProperty = MaterialView.MaterialSubconType.RegisterComplexProperty("SubconPriceUnitId", MaterialView.UNITType, false, new object[] {
                    new DbIgnoreAttribute()});
                SubconPriceUnitId_IdProperty = MaterialView.MaterialSubconType.RegisterSimpleProperty("SubconPriceUnitId_Id", typeof(long), null, false, new object[] {
                    new SimplePropertyAttribute() { Alias = "FSUBCONPRICEUNITID" }});
                // SUBCONPRICEURNOM and SUBCONPRICEURNUM are registered as decimals. The doc
                // comment labels SUBCONPRICEURNUM as the denominator of the pricing conversion
                // rate.
                SUBCONPRICEURNOMProperty = MaterialView.MaterialSubconType.RegisterSimpleProperty("SUBCONPRICEURNOM", typeof(decimal), null, false, new object[] {
                    new SimplePropertyAttribute() { Alias = "FSUBCONPRICEURNOM" }});
                SUBCONPRICEURNUMProperty = MaterialView.MaterialSubconType.RegisterSimpleProperty("SUBCONPRICEURNUM", typeof(decimal), null, false, new object[] {
                    new SimplePropertyAttribute() { Alias = "FSUBCONPRICEURNUM" }});
                // Second UNITType reference, for the subcontract unit, again kept off columns. Its
                // key goes through SubconUnitId_Id.
                SubconUnitIdProperty = MaterialView.MaterialSubconType.RegisterComplexProperty("SubconUnitId", MaterialView.UNITType, false, new object[] {
                    new DbIgnoreAttribute()});
                SubconUnitId_IdProperty = MaterialView.MaterialSubconType.RegisterSimpleProperty("SubconUnitId_Id", typeof(long), null, false, new object[] {
                    new SimplePropertyAttribute() { Alias = "FSUBCONUNITID" }});
                // SUBCONURNOM and SUBCONURNUM form the decimal pair that the doc comments label as
                // the numerator and denominator of the process conversion rate.
                SUBCONURNOMProperty = MaterialView.MaterialSubconType.RegisterSimpleProperty("SUBCONURNOM", typeof(decimal), null, false, new object[] {
                    new SimplePropertyAttribute() { Alias = "FSUBCONURNOM" }});
                SUBCONURNUMProperty = MaterialView.MaterialSubconType.RegisterSimpleProperty("SUBCONURNUM", typeof(decimal), null, false, new object[] {
                    new SimplePropertyAttribute() { Alias = "FSUBCONURNUM" }});
            }

            /// <summary>
            ///计价换算率(分母)
            ///</summary>
            public decimal SUBCONPRICEURNUM
            {
                get
                {
                    // Unboxes to decimal, so a null value or a value boxed as another type would
                    // throw.
                    return (decimal)(SUBCONPRICEURNUMProperty.GetValue(base.DataEntity));
                }
                set
                {
                    // Writes through the base SetValue, passing the registered property, a field
                    // key string, the entity and the new value. The getter reads the same property
                    // back.
                    base.SetValue(SUBCONPRICEURNUMProperty, "FSUBCONPRICEURNUM", base.DataEntity, value);
                }
            }
            public MaterialView.UNIT SubconUnitId
            {
                get
                {
                    // Returns the subcontract unit as a UNIT view. UNIT's implicit conversion
                    // turns a null object into a null view.
                    return (MaterialView.UNIT)(DynamicObject)(SubconUnitIdProperty.GetValue(base.DataEntity));
                }
            }

            public long SubconUnitId_Id
            {
                get
                {
                    return (long)(SubconUnitId_IdProperty.GetValue(base.DataEntity));
                }
                set
                {
                    // This setter names only SubconUnitId_IdProperty. It passes nothing for
                    // SubconUnitIdProperty, so the reference object is left to SetValue and the
                    // entity.
                    base.SetValue(SubconUnitId_IdProperty, "FSubconUnitId", base.DataEntity, value);
                }
            }
            /// <summary>
            ///工艺换算率(分子)
            ///</summary>
            public decimal SUBCONURNOM
            {
                get
                {
                    return (decimal)(SUBCONURNOMProperty.GetValue(base.DataEntity));
                }
                set
                {
                    // Stored as decimal, so a value such as 2.5 is kept exactly rather than
                    // rounded to a binary fraction.
                    base.SetValue(SUBCONURNOMProperty, "FSUBCONURNOM", base.DataEntity, value);
                }
            }
            /// <summary>
            ///工艺换算率(分母)
            ///</summary>
            public decimal SUBCONURNUM
            {
                get
                {
                    return (decimal)(SUBCONURNUMProperty.GetValue(base.DataEntity));
                }
                set
                {
                    // Same write path as the other setters: property, field key, entity, then
                    // value.
                    base.SetValue(SUBCONURNUMProperty, "FSUBCONURNUM", base.DataEntity, value);
                }
            }

        }
    }    
}
