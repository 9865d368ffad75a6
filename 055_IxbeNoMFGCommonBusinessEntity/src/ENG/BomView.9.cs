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
        /// Read-only view over a material quality-inspection data object; each property reads
        /// straight from the wrapped DataEntity, so values always reflect the current object state.
        /// </summary>
        public class MaterialQM : IdView
        {
            public MaterialQM(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// A null object converts to a null view rather than a wrapper around null, so callers
            /// can test the result for null after an implicit cast.
            /// </summary>
            public static implicit operator MaterialQM(DynamicObject obj) { return obj == null ? null : new MaterialQM(obj); }

            #region Properties

            /// <summary>
            /// Stored in a fixed-length string column but exposed as Boolean; the ORM maps between
            /// the two, and the cast below throws if the stored value is not a Boolean.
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
        /// Read-only view over a material's stock settings.
        /// </summary>
        public class MaterialStock : IdView
        {
            public MaterialStock(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// Null maps to null here as well, so a missing stock sub-object surfaces as a null
            /// view, not as an exception.
            /// </summary>
            public static implicit operator MaterialStock(DynamicObject obj) { return obj == null ? null : new MaterialStock(obj); }

            #region Properties

            /// <summary>
            /// Also held in a fixed-length string column and read back as Boolean.
            /// </summary>
            public static readonly DynamicProperty IsExpParToFlotProperty = MaterialStockType.RegisterSimpleProperty("IsExpParToFlot", typeof(Boolean), null, false, new SimplePropertyAttribute { Alias = "FISEXPPARTOFLOT", DbType = System.Data.DbType.StringFixedLength});
            public Boolean IsExpParToFlot => (Boolean)IsExpParToFlotProperty.GetValue(DataEntity);

            /// <summary>
            /// The unit object itself is marked DbIgnore and is never read from or written to a
            /// column; only the id below is persisted, in FSTOREUNITID.
            /// </summary>
            public static readonly DynamicProperty StoreUnitIDProperty = MaterialStockType.RegisterComplexProperty("StoreUnitID", BD_UNITType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            /// <summary>
            /// The double cast first unboxes the stored value to DynamicObject, then applies the
            /// BD_UNIT implicit conversion, so an unset unit yields null instead of throwing.
            /// </summary>
            public BD_UNIT StoreUnitID => (BD_UNIT)(DynamicObject)StoreUnitIDProperty.GetValue(DataEntity);

            /// <summary>
            /// Persisted key for StoreUnitID; the id and the referenced object are separate
            /// properties and are not kept in step by this class.
            /// </summary>
            public static readonly DynamicProperty StoreUnitID_IdProperty = MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FSTOREUNITID"});
            public Int64 StoreUnitID_Id => (Int64)StoreUnitID_IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region ORG_Organizations(NameNumberView)
        /// <summary>
        /// Organization view keyed by FOrgID; several tree-row fields (supply, owner and child
        /// supply org) are typed with this registration.
        /// </summary>
        public class ORG_Organizations : NameNumberView
        {
            public ORG_Organizations(DynamicObject obj) : base(obj) { }
            public static implicit operator ORG_Organizations(DynamicObject obj) { return obj == null ? null : new ORG_Organizations(obj); }

            #region Properties

            /// <summary>
            /// The true argument marks this as the primary key of the type, so Id is the identity
            /// column FOrgID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = ORG_OrganizationsType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FOrgID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region Organization(NameNumberView)
        /// <summary>
        /// Separate registration with the same key column as ORG_Organizations; both map FOrgID,
        /// but they are distinct types and one cannot be cast to the other.
        /// </summary>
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
        /// Read-only view over a production-line row.
        /// </summary>
        public class ORMENG_PrdLi : IdView
        {
            public ORMENG_PrdLi(DynamicObject obj) : base(obj) { }
            public static implicit operator ORMENG_PrdLi(DynamicObject obj) { return obj == null ? null : new ORMENG_PrdLi(obj); }

            #region Properties

            public static readonly DynamicProperty LocationCodeProperty = ORMENG_PrdLiType.RegisterSimpleProperty("LocationCode", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FLOCATIONCODE"});
            public String LocationCode => (String)LocationCodeProperty.GetValue(DataEntity);

            /// <summary>
            /// Locale-dependent name: it carries an alias yet is also DbIgnore, so it is not loaded
            /// through that column by this mapping.
            /// </summary>
            public static readonly DynamicProperty LocationNameProperty = ORMENG_PrdLiType.RegisterSimpleProperty("LocationName", typeof(LocaleValue), null, false, new SimplePropertyAttribute { Alias = "FLOCATIONNAME"},new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            public LocaleValue LocationName => (LocaleValue)LocationNameProperty.GetValue(DataEntity);

            /// <summary>
            /// Maps the FMasterId column; use the property name exactly as registered, since
            /// lookups go by this string.
            /// </summary>
            public static readonly DynamicProperty msterIDProperty = ORMENG_PrdLiType.RegisterSimpleProperty("msterID", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FMasterId"});
            public Int64 msterID => (Int64)msterIDProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region PLN_MANUFACTUREPOLICY(NameNumberView)
        /// <summary>
        /// Manufacture policy view keyed by FID; used as the type of the tree row's ReplacePolicy.
        /// </summary>
        public class PLN_MANUFACTUREPOLICY : NameNumberView
        {
            public PLN_MANUFACTUREPOLICY(DynamicObject obj) : base(obj) { }
            public static implicit operator PLN_MANUFACTUREPOLICY(DynamicObject obj) { return obj == null ? null : new PLN_MANUFACTUREPOLICY(obj); }

            #region Properties

            /// <summary>
            /// Primary key flag set, so Id is the identity column FID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = PLN_MANUFACTUREPOLICYType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region PLN_SUPPLYMANAGER(NameNumberView)
        /// <summary>
        /// Supply manager view, also keyed by FID.
        /// </summary>
        public class PLN_SUPPLYMANAGER : NameNumberView
        {
            public PLN_SUPPLYMANAGER(DynamicObject obj) : base(obj) { }
            public static implicit operator PLN_SUPPLYMANAGER(DynamicObject obj) { return obj == null ? null : new PLN_SUPPLYMANAGER(obj); }

            #region Properties

            public static readonly DynamicProperty IdProperty = PLN_SUPPLYMANAGERType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});
            public Int64 Id => (Int64)IdProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region StockFlexDetail(IdView)
        /// <summary>
        /// One flex value detail row inside a StockFlexItem's StockFlexDetail collection.
        /// </summary>
        public class StockFlexDetail : IdView
        {
            public StockFlexDetail(DynamicObject obj) : base(obj) { }
            public static implicit operator StockFlexDetail(DynamicObject obj) { return obj == null ? null : new StockFlexDetail(obj); }

            #region Properties

            /// <summary>
            /// Referenced flex value object is DbIgnore; only FlexEntryId_Id is stored, in
            /// FFLEXENTRYID.
            /// </summary>
            public static readonly DynamicProperty FlexEntryIdProperty = StockFlexDetailType.RegisterComplexProperty("FlexEntryId", BOS_FLEXVALUE_SELECTType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            public BOS_FLEXVALUE_SELECT FlexEntryId => (BOS_FLEXVALUE_SELECT)(DynamicObject)FlexEntryIdProperty.GetValue(DataEntity);

            public static readonly DynamicProperty FlexEntryId_IdProperty = StockFlexDetailType.RegisterSimpleProperty("FlexEntryId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FFLEXENTRYID"});
            public Int64 FlexEntryId_Id => (Int64)FlexEntryId_IdProperty.GetValue(DataEntity);

            /// <summary>
            /// Row order within the parent's collection, stored in FSEQ.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = StockFlexDetailType.RegisterSimpleProperty("Seq", typeof(Int32), null, false, new SimplePropertyAttribute { Alias = "FSEQ"});
            public Int32 Seq => (Int32)SeqProperty.GetValue(DataEntity);
            #endregion

        }
        #endregion

        #region StockFlexItem(IdView)
        /// <summary>
        /// One flex item of a stock, holding its own collection of StockFlexDetail rows.
        /// </summary>
        public class StockFlexItem : IdView
        {
            public StockFlexItem(DynamicObject obj) : base(obj) { }
            public static implicit operator StockFlexItem(DynamicObject obj) { return obj == null ? null : new StockFlexItem(obj); }

            #region Properties

            /// <summary>
            /// The flex value object is not stored; FlexId_Id below is the persisted key in
            /// FFLEXID.
            /// </summary>
            public static readonly DynamicProperty FlexIdProperty = StockFlexItemType.RegisterComplexProperty("FlexId", BOS_FLEXVALUEType, false, new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute());
            public BOS_FLEXVALUE FlexId => (BOS_FLEXVALUE)(DynamicObject)FlexIdProperty.GetValue(DataEntity);

            public static readonly DynamicProperty FlexId_IdProperty = StockFlexItemType.RegisterSimpleProperty("FlexId_Id", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FFLEXID"});
            public Int64 FlexId_Id => (Int64)FlexId_IdProperty.GetValue(DataEntity);

            /// <summary>
            /// The alias casing differs from StockFlexDetail's FSEQ; the name is kept as
            /// registered.
            /// </summary>
            public static readonly DynamicProperty SeqProperty = StockFlexItemType.RegisterSimpleProperty("Seq", typeof(Int32), null, false, new SimplePropertyAttribute { Alias = "FSeq"});
            public Int32 Seq => (Int32)SeqProperty.GetValue(DataEntity);

            private DynamicObjectViewCollection<StockFlexDetail> _StockFlexDetailList;
            public static readonly DynamicProperty StockFlexDetailListProperty = StockFlexItemType.RegisterCollectionProperty("StockFlexDetail", StockFlexDetailType, null);
            /// <summary>
            /// Wraps the underlying DynamicObjectCollection once; later reads return the same
            /// wrapper, so changes made to the collection through it are seen by the next caller.
            /// </summary>
            public DynamicObjectViewCollection<StockFlexDetail> StockFlexDetailList
            {
                get
                {
                    // Created lazily on first access; the cast throws if the stored value is not a
                    // DynamicObjectCollection.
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
            /// Wrapper for a BOM tree row built from the row object alone.
            /// </summary>
            public TreeEntity(DynamicObject obj) : base(obj) { }
            /// <summary>
            /// Null converts to null so tree-row lookups can be null-checked after casting.
            /// </summary>
            public static implicit operator TreeEntity(DynamicObject obj) { return obj == null ? null : new TreeEntity(obj); }
            /// <summary>
            /// Overload that also carries the form model, for callers working within an open form.
            /// </summary>
            public TreeEntity(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity) 
            {
            }

            #region Properties

            /// <summary>
            /// Tree-row properties below are registered without column aliases, so each is matched
            /// by its name string alone; renaming one breaks that match.
            /// </summary>
            public static readonly DynamicProperty ActualQtyProperty = TreeEntityType.RegisterSimpleProperty("ActualQty", typeof(Decimal), null, false);

            public static readonly DynamicProperty ALLOWOVERProperty = TreeEntityType.RegisterSimpleProperty("ALLOWOVER", typeof(String), null, false);

            /// <summary>
            /// Complex reference properties are paired with a separate _Id property holding the
            /// key; both must be registered under matching names.
            /// </summary>
            public static readonly DynamicProperty AuxPropIdProperty = TreeEntityType.RegisterComplexProperty("AuxPropId", BOS_ASSISTANTDATAENTRYType, false);

            public static readonly DynamicProperty AuxPropId_IdProperty = TreeEntityType.RegisterSimpleProperty("AuxPropId_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty BACKFLUSHTYPEProperty = TreeEntityType.RegisterSimpleProperty("BACKFLUSHTYPE", typeof(String), null, false);

            public static readonly DynamicProperty BaseDenominatorProperty = TreeEntityType.RegisterSimpleProperty("BaseDenominator", typeof(Decimal), null, false);

            public static readonly DynamicProperty BaseFixscrapQtyProperty = TreeEntityType.RegisterSimpleProperty("BaseFixscrapQty", typeof(Decimal), null, false);

            public static readonly DynamicProperty BaseNumeratorProperty = TreeEntityType.RegisterSimpleProperty("BaseNumerator", typeof(Decimal), null, false);

            /// <summary>
            /// Child collection of lot-based quantity rows; the field below caches its wrapper in
            /// the same way as StockFlexDetailList.
            /// </summary>
            public static readonly DynamicProperty BOMCHILDLOTBASEDQTYListProperty = TreeEntityType.RegisterCollectionProperty("BOMCHILDLOTBASEDQTY", BOMCHILDLOTBASEDQTYType, null);
            private DynamicObjectViewCollection<BOMCHILDLOTBASEDQTY> _BOMCHILDLOTBASEDQTYList;

            public static readonly DynamicProperty BOMEntrySRCProperty = TreeEntityType.RegisterSimpleProperty("BOMEntrySRC", typeof(Int64), null, false);

            public static readonly DynamicProperty BOMIDProperty = TreeEntityType.RegisterComplexProperty("BOMID", BOS_ASSISTANTDATAENTRYType, false);

            public static readonly DynamicProperty BOMID_IdProperty = TreeEntityType.RegisterSimpleProperty("BOMID_Id", typeof(Int64), null, false);

            /// <summary>
            /// Typed as Object because the stored key type is not fixed here; callers must cast to
            /// whatever the row actually holds.
            /// </summary>
            public static readonly DynamicProperty CfgBomEntryIdProperty = TreeEntityType.RegisterSimpleProperty("CfgBomEntryId", typeof(Object), null, false);

            public static readonly DynamicProperty CfgFeatureEntryIdProperty = TreeEntityType.RegisterSimpleProperty("CfgFeatureEntryId", typeof(Object), null, false);

            public static readonly DynamicProperty ChildBaseUnitIDProperty = TreeEntityType.RegisterComplexProperty("ChildBaseUnitID", BD_UNITType, false);

            public static readonly DynamicProperty ChildBaseUnitID_IdProperty = TreeEntityType.RegisterSimpleProperty("ChildBaseUnitID_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty ChildSupplyOrgIdProperty = TreeEntityType.RegisterComplexProperty("ChildSupplyOrgId", ORG_OrganizationsType, false);

            public static readonly DynamicProperty ChildSupplyOrgId_IdProperty = TreeEntityType.RegisterSimpleProperty("ChildSupplyOrgId_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty CHILDUNITIDProperty = TreeEntityType.RegisterComplexProperty("CHILDUNITID", BD_UNITType, false);

            public static readonly DynamicProperty CHILDUNITID_IdProperty = TreeEntityType.RegisterSimpleProperty("CHILDUNITID_Id", typeof(Int64), null, false);

            /// <summary>
            /// Paired with NUMERATOR to give a usage ratio; a zero denominator is not guarded here,
            /// so any division must check it first.
            /// </summary>
            public static readonly DynamicProperty DENOMINATORProperty = TreeEntityType.RegisterSimpleProperty("DENOMINATOR", typeof(Decimal), null, false);

            public static readonly DynamicProperty DISASSMBLERATEProperty = TreeEntityType.RegisterSimpleProperty("DISASSMBLERATE", typeof(Decimal), null, false);

            public static readonly DynamicProperty DOSAGETYPEProperty = TreeEntityType.RegisterSimpleProperty("DOSAGETYPE", typeof(String), null, false);

            public static readonly DynamicProperty EFFECTDATEProperty = TreeEntityType.RegisterSimpleProperty("EFFECTDATE", typeof(DateTime), null, false);

            /// <summary>
            /// Row identity for the tree; together with ParentRowId it links a child row to its
            /// parent row.
            /// </summary>
            public static readonly DynamicProperty EntryRowIdProperty = TreeEntityType.RegisterSimpleProperty("EntryRowId", typeof(Object), null, false);

            public static readonly DynamicProperty EXPIREDATEProperty = TreeEntityType.RegisterSimpleProperty("EXPIREDATE", typeof(DateTime), null, false);

            public static readonly DynamicProperty FISGETSCRAPProperty = TreeEntityType.RegisterSimpleProperty("FISGETSCRAP", typeof(Boolean), null, false);

            public static readonly DynamicProperty FIXSCRAPQTYProperty = TreeEntityType.RegisterSimpleProperty("FIXSCRAPQTY", typeof(Decimal), null, false);

            public static readonly DynamicProperty FSCRAPRATEProperty = TreeEntityType.RegisterSimpleProperty("FSCRAPRATE", typeof(Decimal), null, false);

            public static readonly DynamicProperty FTIMEUNITProperty = TreeEntityType.RegisterSimpleProperty("FTIMEUNIT", typeof(String), null, false);

            public static readonly DynamicProperty IsCanChooseProperty = TreeEntityType.RegisterSimpleProperty("IsCanChoose", typeof(Boolean), null, false);

            public static readonly DynamicProperty IsCanEditProperty = TreeEntityType.RegisterSimpleProperty("IsCanEdit", typeof(Boolean), null, false);

            public static readonly DynamicProperty IsCanReplaceProperty = TreeEntityType.RegisterSimpleProperty("IsCanReplace", typeof(Boolean), null, false);

            public static readonly DynamicProperty ISKEYCOMPONENTProperty = TreeEntityType.RegisterSimpleProperty("ISKEYCOMPONENT", typeof(Boolean), null, false);

            public static readonly DynamicProperty IskeyItemProperty = TreeEntityType.RegisterSimpleProperty("IskeyItem", typeof(Boolean), null, false);

            public static readonly DynamicProperty ISMinIssueQtyProperty = TreeEntityType.RegisterSimpleProperty("ISMinIssueQty", typeof(Boolean), null, false);

            public static readonly DynamicProperty ISSkipProperty = TreeEntityType.RegisterSimpleProperty("ISSkip", typeof(Boolean), null, false);

            public static readonly DynamicProperty ISSUETYPEProperty = TreeEntityType.RegisterSimpleProperty("ISSUETYPE", typeof(String), null, false);

            /// <summary>
            /// Child material of this BOM line; MATERIALIDCHILD_Id holds its key.
            /// </summary>
            public static readonly DynamicProperty MATERIALIDCHILDProperty = TreeEntityType.RegisterComplexProperty("MATERIALIDCHILD", BD_MATERIALType, false);

            public static readonly DynamicProperty MATERIALIDCHILD_IdProperty = TreeEntityType.RegisterSimpleProperty("MATERIALIDCHILD_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty MATERIALTYPEProperty = TreeEntityType.RegisterSimpleProperty("MATERIALTYPE", typeof(String), null, false);

            public static readonly DynamicProperty MEMOProperty = TreeEntityType.RegisterSimpleProperty("MEMO", typeof(String), null, false);

            public static readonly DynamicProperty MRPPriorityProperty = TreeEntityType.RegisterComplexProperty("MRPPriority", BOS_ASSISTANTDATAENTRYType, false);

            public static readonly DynamicProperty NUMERATORProperty = TreeEntityType.RegisterSimpleProperty("NUMERATOR", typeof(Decimal), null, false);

            public static readonly DynamicProperty OFFSETTIMEProperty = TreeEntityType.RegisterSimpleProperty("OFFSETTIME", typeof(Decimal), null, false);

            public static readonly DynamicProperty OPERIDProperty = TreeEntityType.RegisterComplexProperty("OPERID", ENG_ROUTINGOPERATIONType, false);

            public static readonly DynamicProperty OptQueueProperty = TreeEntityType.RegisterSimpleProperty("OptQueue", typeof(Int32), null, false);

            public static readonly DynamicProperty OverControlModeProperty = TreeEntityType.RegisterSimpleProperty("OverControlMode", typeof(String), null, false);

            public static readonly DynamicProperty OWNERIDProperty = TreeEntityType.RegisterComplexProperty("OWNERID", ORG_OrganizationsType, false);

            public static readonly DynamicProperty OWNERID_IdProperty = TreeEntityType.RegisterSimpleProperty("OWNERID_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty OWNERTYPEIDProperty = TreeEntityType.RegisterSimpleProperty("OWNERTYPEID", typeof(String), null, false);

            /// <summary>
            /// Refers to another row's RowId; a top-level row may carry no parent, so check for
            /// null before use.
            /// </summary>
            public static readonly DynamicProperty ParentRowIdProperty = TreeEntityType.RegisterSimpleProperty("ParentRowId", typeof(Object), null, false);

            public static readonly DynamicProperty PLMBOMEntryIdProperty = TreeEntityType.RegisterSimpleProperty("PLMBOMEntryId", typeof(Int64), null, false);

            public static readonly DynamicProperty POSITIONNOProperty = TreeEntityType.RegisterSimpleProperty("POSITIONNO", typeof(String), null, false);

            public static readonly DynamicProperty PROCESSIDProperty = TreeEntityType.RegisterComplexProperty("PROCESSID", ENG_PROCESSType, false);

            public static readonly DynamicProperty PROCESSID_IdProperty = TreeEntityType.RegisterSimpleProperty("PROCESSID_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty QtyProperty = TreeEntityType.RegisterSimpleProperty("Qty", typeof(Decimal), null, false);

            public static readonly DynamicProperty ReplaceGroupProperty = TreeEntityType.RegisterSimpleProperty("ReplaceGroup", typeof(String), null, false);

            /// <summary>
            /// Typed with the manufacture policy registration above.
            /// </summary>
            public static readonly DynamicProperty ReplacePolicyProperty = TreeEntityType.RegisterComplexProperty("ReplacePolicy", PLN_MANUFACTUREPOLICYType, false);

            public static readonly DynamicProperty ReplacePriorityProperty = TreeEntityType.RegisterSimpleProperty("ReplacePriority", typeof(String), null, false);

            public static readonly DynamicProperty ReplaceTypeProperty = TreeEntityType.RegisterComplexProperty("ReplaceType", BOS_ASSISTANTDATAENTRYType, false);

            public static readonly DynamicProperty RowExpandTypeProperty = TreeEntityType.RegisterSimpleProperty("RowExpandType", typeof(String), null, false);

            public static readonly DynamicProperty RowIdProperty = TreeEntityType.RegisterSimpleProperty("RowId", typeof(Object), null, false);

            public static readonly DynamicProperty SeqProperty = TreeEntityType.RegisterSimpleProperty("Seq", typeof(Int32), null, false);

            public static readonly DynamicProperty STOCKIDProperty = TreeEntityType.RegisterComplexProperty("STOCKID", BD_STOCKType, false);

            public static readonly DynamicProperty STOCKID_IdProperty = TreeEntityType.RegisterSimpleProperty("STOCKID_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty STOCKLOCIDProperty = TreeEntityType.RegisterComplexProperty("STOCKLOCID", BD_STOCKLOCType, false);

            public static readonly DynamicProperty STOCKLOCID_IdProperty = TreeEntityType.RegisterSimpleProperty("STOCKLOCID_Id", typeof(Int64), null, false);

            public static readonly DynamicProperty SUPPLYORGProperty = TreeEntityType.RegisterComplexProperty("SUPPLYORG", ORG_OrganizationsType, false);

            public static readonly DynamicProperty SUPPLYORG_IdProperty = TreeEntityType.RegisterSimpleProperty("SUPPLYORG_Id", typeof(Int64), null, false);

            /// <summary>
            /// Holds a backup copy of a tree entry id, kept apart from the live row ids.
            /// </summary>
            public static readonly DynamicProperty TreeEntryIdBakProperty = TreeEntityType.RegisterSimpleProperty("TreeEntryIdBak", typeof(Int64), null, false);
            #endregion

        }
        #endregion

    }
}
