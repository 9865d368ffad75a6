/*
 * Typed read-only views, nested in BomView, that wrap a DynamicObject and expose fields of related
 * base data: material quality and stock settings, organizations, production lines, planning policy
 * and supply manager records, flex values, and BOM tree rows. Each view registers its
 * DynamicProperty descriptors once, as static fields, on the type descriptor it names, and each
 * getter reads its value back out of the wrapped DataEntity. Reference fields come in pairs: a
 * complex property marked DbIgnore that holds the loaded object, plus a simple "_Id" property
 * mapped to the column that stores the key. StockFlexItem nests StockFlexDetail rows through a
 * collection property, and TreeEntity adds a decimal read by field name.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

    /// <summary>
    /// _Description:BOM
    /// </summary>
    public partial class BomView : NameNumberMasterIdView
    {
        #region MaterialQM(IdView)
        /// <summary>
        /// Exposes two quality-check flags of a material, each stored in a column named by its
        /// alias.
        /// </summary>
        public class MaterialQM : IdView
        {
            public MaterialQM(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// A null DynamicObject converts to null rather than to a wrapper around nothing, so an
            /// unloaded reference can be tested with a plain null check.
            /// </summary>
            public static implicit operator MaterialQM(DynamicObject obj) { return obj == null ? null : new MaterialQM(obj); }

            #region Properties

            /// <summary>
            /// The column is declared StringFixedLength while the property is typed Boolean, so the
            /// ORM converts between the two. The getter unboxes directly and so needs a non-null
            /// Boolean value.
            /// </summary>
            public static readonly DynamicProperty CheckIncomingProperty = MaterialQMType.RegisterSimpleProperty("CheckIncoming", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FCHECKINCOMING", DbType = System.Data.DbType.StringFixedLength});
            public Boolean CheckIncoming => (Boolean)CheckIncomingProperty.GetValue(DataEntity);

            public static readonly DynamicProperty CheckProductProperty = MaterialQMType.RegisterSimpleProperty("CheckProduct", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FCHECKPRODUCT", DbType = System.Data.DbType.StringFixedLength});
            public Boolean CheckProduct => (Boolean)CheckProductProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region MaterialStock(IdView)
        /// <summary>
        /// Exposes a material's stock settings, including the storage unit reference.
        /// </summary>
        public class MaterialStock : IdView
        {
            public MaterialStock(DynamicObject obj) : base(obj) { }
            public static implicit operator MaterialStock(DynamicObject obj) { return obj == null ? null : new MaterialStock(obj); }

            #region Properties

            public static readonly DynamicProperty IsExpParToFlotProperty = MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FISEXPPARTOFLOT", DbType = System.Data.DbType.StringFixedLength});
            public Boolean IsExpParToFlot => (Boolean)IsExpParToFlotProperty.GetValue(DataEntity);

            /// <summary>
            /// Marked DbIgnore, so no column is mapped for the unit object itself; its key is kept
            /// by StoreUnitID_Id in FSTOREUNITID.
            /// </summary>
            public static readonly DynamicProperty StoreUnitIDProperty = MaterialStockType.RegisterComplexProperty("StoreUnitID", BD_UNITType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            /// <summary>
            /// The intermediate cast to DynamicObject lets the conversion to BD_UNIT apply, since
            /// C# allows no user-defined conversion from object.
            /// </summary>
            public BD_UNIT StoreUnitID => (BD_UNIT)(DynamicObject)StoreUnitIDProperty.GetValue(DataEntity);

            public static readonly DynamicProperty StoreUnitID_IdProperty = MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FSTOREUNITID"});
            public Int64 StoreUnitID_Id => (Int64)StoreUnitID_IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region ORG_Organizations(NameNumberView)
        /// <summary>
        /// Same shape as Organization below: both map Id to the FOrgID column and inherit name and
        /// number from NameNumberView.
        /// </summary>
        public class ORG_Organizations : NameNumberView
        {
            public ORG_Organizations(DynamicObject obj) : base(obj) { }
            public static implicit operator ORG_Organizations(DynamicObject obj) { return obj == null ? null : new ORG_Organizations(obj); }

            #region Properties

            /// <summary>
            /// Id is registered here with its own alias, FOrgID, instead of being inherited.
            /// </summary>
            public static readonly DynamicProperty IdProperty = ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FOrgID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region Organization(NameNumberView)
        public class Organization : NameNumberView
        {
            public Organization(DynamicObject obj) : base(obj) { }
            public static implicit operator Organization(DynamicObject obj) { return obj == null ? null : new Organization(obj); }

            #region Properties

            public static readonly DynamicProperty IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FOrgID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region ORMENG_PrdLi(IdView)
        /// <summary>
        /// Exposes a production line's location fields and the value stored in FMasterId.
        /// </summary>
        public class ORMENG_PrdLi : IdView
        {
            public ORMENG_PrdLi(DynamicObject obj) : base(obj) { }
            public static implicit operator ORMENG_PrdLi(DynamicObject obj) { return obj == null ? null : new ORMENG_PrdLi(obj); }

            #region Properties

            public static readonly DynamicProperty LocationCodeProperty = ORMENG_PrdLiType.RegisterSimpleProperty("LocationCode", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FLOCATIONCODE"});
            public String LocationCode => (String)LocationCodeProperty.GetValue(DataEntity);

            /// <summary>
            /// LocationName is a LocaleValue and is marked DbIgnore, so it has no direct column
            /// mapping of its own even though it carries an alias.
            /// </summary>
            public static readonly DynamicProperty LocationNameProperty = ORMENG_PrdLiType.RegisterSimpleProperty("LocationName", typeof(LocaleValue), null, false, new SimplePropertyAttribute { Alias = "FLOCATIONNAME"},new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            public LocaleValue LocationName => (LocaleValue)LocationNameProperty.GetValue(DataEntity);

            /// <summary>
            /// The name msterID is kept as registered, because the registered property name is what
            /// the ORM looks up.
            /// </summary>
            public static readonly DynamicProperty msterIDProperty = ORMENG_PrdLiType.RegisterSimpleProperty("msterID", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FMasterId"});
            public Int64 msterID => (Int64)msterIDProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region PLN_MANUFACTUREPOLICY(NameNumberView)
        public class PLN_MANUFACTUREPOLICY : NameNumberView
        {
            public PLN_MANUFACTUREPOLICY(DynamicObject obj) : base(obj) { }
            public static implicit operator PLN_MANUFACTUREPOLICY(DynamicObject obj) { return obj == null ? null : new PLN_MANUFACTUREPOLICY(obj); }

            #region Properties

            /// <summary>
            /// The key here is read from the FID column, not FOrgID as in the organization views.
            /// </summary>
            public static readonly DynamicProperty IdProperty = PLN_MANUFACTUREPOLICYType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region PLN_SUPPLYMANAGER(NameNumberView)
        public class PLN_SUPPLYMANAGER : NameNumberView
        {
            public PLN_SUPPLYMANAGER(DynamicObject obj) : base(obj) { }
            public static implicit operator PLN_SUPPLYMANAGER(DynamicObject obj) { return obj == null ? null : new PLN_SUPPLYMANAGER(obj); }

            #region Properties

            /// <summary>
            /// Same FID key mapping as PLN_MANUFACTUREPOLICY.
            /// </summary>
            public static readonly DynamicProperty IdProperty = PLN_SUPPLYMANAGERType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region StockFlexDetail(IdView)
        /// <summary>
        /// One detail row under a StockFlexItem, pointing at a flex value entry and ordered by Seq.
        /// </summary>
        public class StockFlexDetail : IdView
        {
            public StockFlexDetail(DynamicObject obj) : base(obj) { }
            public static implicit operator StockFlexDetail(DynamicObject obj) { return obj == null ? null : new StockFlexDetail(obj); }

            #region Properties

            /// <summary>
            /// The loaded flex value entry, marked DbIgnore; its key is stored through
            /// FlexEntryId_Id in FFLEXENTRYID.
            /// </summary>
            public static readonly DynamicProperty FlexEntryIdProperty = StockFlexDetailType.RegisterComplexProperty("FlexEntryId", BOS_FLEXVALUE_SELECTType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            public BOS_FLEXVALUE_SELECT FlexEntryId => (BOS_FLEXVALUE_SELECT)(DynamicObject)FlexEntryIdProperty.GetValue(DataEntity);

            public static readonly DynamicProperty FlexEntryId_IdProperty = StockFlexDetailType.RegisterSimpleProperty("FlexEntryId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FFLEXENTRYID"});
            public Int64 FlexEntryId_Id => (Int64)FlexEntryId_IdProperty.GetValue(DataEntity);

            public static readonly DynamicProperty SeqProperty = StockFlexDetailType.RegisterSimpleProperty("Seq", typeof(Int32), null, false, new SimplePropertyAttribute { Alias = "FSEQ"});
            public Int32 Seq => (Int32)SeqProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region StockFlexItem(IdView)
        /// <summary>
        /// A flex item row with its own flex value reference, a sequence number and a nested list
        /// of StockFlexDetail rows.
        /// </summary>
        public class StockFlexItem : IdView
        {
            public StockFlexItem(DynamicObject obj) : base(obj) { }
            public static implicit operator StockFlexItem(DynamicObject obj) { return obj == null ? null : new StockFlexItem(obj); }

            #region Properties

            /// <summary>
            /// The same object-plus-key pairing as FlexEntryId, with the key kept in FFLEXID.
            /// </summary>
            public static readonly DynamicProperty FlexIdProperty = StockFlexItemType.RegisterComplexProperty("FlexId", BOS_FLEXVALUEType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            public BOS_FLEXVALUE FlexId => (BOS_FLEXVALUE)(DynamicObject)FlexIdProperty.GetValue(DataEntity);

            public static readonly DynamicProperty FlexId_IdProperty = StockFlexItemType.RegisterSimpleProperty("FlexId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FFLEXID"});
            public Int64 FlexId_Id => (Int64)FlexId_IdProperty.GetValue(DataEntity);

            public static readonly DynamicProperty SeqProperty = StockFlexItemType.RegisterSimpleProperty("Seq", typeof(Int32), null, false, new SimplePropertyAttribute { Alias = "FSeq"});
            public Int32 Seq => (Int32)SeqProperty.GetValue(DataEntity);

            /// <summary>
            /// Cache for the typed wrapper around the nested detail collection, filled on first
            /// access.
            /// </summary>
            private DynamicObjectViewCollection<StockFlexDetail> _StockFlexDetailList;
            /// <summary>
            /// Registered under the name "StockFlexDetail", while the C# accessor is
            /// StockFlexDetailList.
            /// </summary>
            public static readonly DynamicProperty StockFlexDetailListProperty = StockFlexItemType.RegisterCollectionProperty("StockFlexDetail", StockFlexDetailType, null);
            public DynamicObjectViewCollection<StockFlexDetail> StockFlexDetailList
            {
                get
                {
                    // The wrapper is built once and then reused, so it stays bound to the
                    // collection instance found at first read. A collection that is later swapped
                    // on DataEntity would not be seen through this property.
                    _StockFlexDetailList = _StockFlexDetailList ?? new DynamicObjectViewCollection<StockFlexDetail>((DynamicObjectCollection)StockFlexDetailListProperty.GetValue(this.DataEntity));
                    return _StockFlexDetailList;
                }
            }
            #endregion

        }
        #endregion

        #region TreeEntity(IdView)
        public partial class TreeEntity : IdView
        {
            /// <summary>
            /// Wraps a row object alone, with no form model.
            /// </summary>
            public TreeEntity(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// Null stays null, as in the other views.
            /// </summary>
            public static implicit operator TreeEntity(DynamicObject obj) { return obj == null ? null : new TreeEntity(obj); }
            /// <summary>
            /// Overload for use inside a form: the model is passed on to the base view together
            /// with the row.
            /// </summary>
            public TreeEntity(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity) 
            {
            }

            // TreeEntity row properties are registered in BomView.TreeEntityProperties.cs (aliased, typed as BomView.TreeEntity.cs reads them).


     public decimal NETDEMANDRATE
     {
         // Returns 0 when the field is null or DBNull, so an empty cell reads as zero; otherwise
         // any convertible value is converted, for example a stored double 1.5 gives 1.5m. The
         // field is looked up by name twice before conversion.
         get { return this.DataEntity["NETDEMANDRATE"] == null || this.DataEntity["NETDEMANDRATE"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["NETDEMANDRATE"]); }
         // Writes the decimal by name directly into the row, with no conversion or range check.
         set { this.DataEntity["NETDEMANDRATE"] = value; }
     }
        }
        #endregion

    }
}
