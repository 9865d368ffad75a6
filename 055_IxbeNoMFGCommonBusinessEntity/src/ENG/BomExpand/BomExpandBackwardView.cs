/*
 * Provides typed Kingdee BOS wrappers over DynamicObject data for a backward BOM expansion. The
 * header view holds an expand level, a form id, a table-name suffix and a validity date, plus
 * three child collections: result rows, source rows and substitution rows. The outer static
 * constructor builds one DynamicObjectType per entity and registers the header's properties; each
 * nested class's static constructor then registers its own properties on the type object the outer
 * class created, so those types are state shared by every instance. References follow one pattern:
 * a read-only complex property marked DbIgnore yields a MATERIAL, UNIT or ENG_BOM wrapper, and a
 * paired _Id long property carries the stored column. Every getter reads through
 * DynamicProperty.GetValue on DataEntity, and every setter except FFormId's writes through the
 * base SetValue with a form field key.
 */
using System;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    ///<summary>
    ///BomExpandBackwardView
    ///</summary>
    public class BomExpandBackwardView : IdView
    {
        /// <summary>
        /// Metadata type of the header entity, created once in the static constructor; it owns
        /// every header registration, including the three collection properties the list getters
        /// read.
        /// </summary>
        protected static readonly DynamicObjectType BomExpandBackwardViewType;
        /// <summary>
        /// Item type of the header's result collection; BomExpandResult's static constructor later
        /// adds all row properties to this same object rather than to a copy.
        /// </summary>
        protected static readonly DynamicObjectType BomExpandResultType;
        /// <summary>
        /// Item type of the source collection; BomExpandSource adds its three properties to it.
        /// </summary>
        protected static readonly DynamicObjectType BomExpandSourceType;
        /// <summary>
        /// Item type registered for the BomSubs collection property; nothing in this file registers
        /// properties on it.
        /// </summary>
        protected static readonly DynamicObjectType BomSubsType;
        /// <summary>
        /// Target type of BomExpandResult.BomId; ENG_BOM's static constructor registers its FID key
        /// on it.
        /// </summary>
        protected static readonly DynamicObjectType ENG_BOMType;
        /// <summary>
        /// Type behind the ENG_SUBSTITUTE wrapper; its Id is aliased FID, as on ENG_BOM.
        /// </summary>
        protected static readonly DynamicObjectType ENG_SUBSTITUTEType;
        /// <summary>
        /// Shared by three complex properties: BomChildMaterialId and MaterialId2 on result rows,
        /// and MaterialId on source rows.
        /// </summary>
        protected static readonly DynamicObjectType MATERIALType;
        /// <summary>
        /// Shared by the four unit references of a result row: ChildQtyUnitId, ChildUnitID, UnitId
        /// and UpperChildUnitId.
        /// </summary>
        protected static readonly DynamicObjectType UNITType;
        /// <summary>
        /// Item type of UNIT's own collection, so conversion-rate rows hang below each unit rather
        /// than below the header.
        /// </summary>
        protected static readonly DynamicObjectType UNITCONVERTRATEType;
        public static readonly DynamicProperty BomExpandResultListProperty;
        /// <summary>
        /// Null until BomExpandResultList is first read, then reused for the life of this view.
        /// </summary>
        private DynamicObjectViewCollection<BomExpandResult> _BomExpandResultList;
        public static readonly DynamicProperty BomExpandSourceListProperty;
        private DynamicObjectViewCollection<BomExpandSource> _BomExpandSourceList;
        public static readonly DynamicProperty BomSubsListProperty;
        private DynamicObjectViewCollection<BomSubs> _BomSubsList;
        public static readonly DynamicProperty ExpandLevelProperty;
        public static readonly DynamicProperty FFormIdProperty;
        public static readonly DynamicProperty TableLastNameProperty;
        public static readonly DynamicProperty ValidDateProperty;
        /// <summary>
        /// Wraps a bare DynamicObject; this is the overload the implicit conversion below calls.
        /// </summary>
        public BomExpandBackwardView(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Overload that also binds a form model. The header list getters hand base.Model on to
        /// DynamicObjectViewCollection4Model together with their entity keys.
        /// </summary>
        public BomExpandBackwardView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        ///<summary>
        ///从DynamicObject 转换为BomExpandBackwardView
        ///</summary>
        public static implicit operator BomExpandBackwardView(DynamicObject obj)
        {
            // A null object converts to a null view rather than to a wrapper around null, so a
            // cast of a null DynamicObject gives null and the caller must check before use.
            if (obj != null)
            {
                return new BomExpandBackwardView(obj);
            }
            return null;
        }

        #region Properties
        ///<summary>
        ///BomExpandResultList
        ///</summary>
        public DynamicObjectViewCollection<BomExpandResult> BomExpandResultList
        {
            get
            {
                // The ?? makes the wrapper lazy and single. The first call reads the collection
                // through BomExpandResultListProperty and binds it to the model under the key
                // FBomResult, which differs from the registered property name BomExpandResult.
                // Later calls return that same wrapper, still tied to the collection instance read
                // the first time. If the DataEntity property is later given a different
                // collection, this getter keeps returning the old one.
                _BomExpandResultList = _BomExpandResultList ?? new DynamicObjectViewCollection4Model<BomExpandResult>(base.Model, "FBomResult", (DynamicObjectCollection)BomExpandResultListProperty.GetValue(base.DataEntity));
                return _BomExpandResultList;
            }
        }

        ///<summary>
        ///BomExpandSourceList
        ///</summary>
        public DynamicObjectViewCollection<BomExpandSource> BomExpandSourceList
        {
            get
            {
                // Same lazy, cache-once pattern as BomExpandResultList. The model key is
                // FBomSource, while the property is registered as BomExpandSource.
                _BomExpandSourceList = _BomExpandSourceList ?? new DynamicObjectViewCollection4Model<BomExpandSource>(base.Model, "FBomSource", (DynamicObjectCollection)BomExpandSourceListProperty.GetValue(base.DataEntity));
                return _BomExpandSourceList;
            }
        }

        ///<summary>
        ///BomSubsList
        ///</summary>
        public DynamicObjectViewCollection<BomSubs> BomSubsList
        {
            get
            {
                // Keyed FSubsEntity. Items are BomSubs wrappers, which declare no typed properties
                // of their own.
                _BomSubsList = _BomSubsList ?? new DynamicObjectViewCollection4Model<BomSubs>(base.Model, "FSubsEntity", (DynamicObjectCollection)BomSubsListProperty.GetValue(base.DataEntity));
                return _BomSubsList;
            }
        }

        ///<summary>
        ///扩展层级
        ///</summary>
        public long ExpandLevel
        {
            get
            {
                // An unboxing cast: the stored value must be a boxed long, matching the
                // typeof(long) registration. A boxed int would throw InvalidCastException, and a
                // null value would throw NullReferenceException.
                return (long)ExpandLevelProperty.GetValue(base.DataEntity);
            }
            set
            {
                // The value goes through base.SetValue with the field key FExpandLevel, while the
                // static constructor registers the storage alias FINTEGER. The key and the alias
                // are separate strings, and renaming one does not change the other.
                base.SetValue(ExpandLevelProperty, "FExpandLevel", base.DataEntity, value);
            }
        }

        ///<summary>
        ///创建单据的formId
        ///</summary>
        public string FFormId
        {
            get
            {
                return (string)FFormIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Unlike every other setter in this file, this writes straight to the
                // DynamicProperty. It does not go through base.SetValue and passes no field key.
                FFormIdProperty.SetValue(base.DataEntity, value);
            }
        }

        ///<summary>
        ///用于存储BOM选用表后缀
        ///</summary>
        public string TableLastName
        {
            get
            {
                return (string)TableLastNameProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Field key FTableLastName; the registered alias is the generic FTEXT.
                base.SetValue(TableLastNameProperty, "FTableLastName", base.DataEntity, value);
            }
        }

        ///<summary>
        ///取基准时间
        ///</summary>
        public DateTime? ValidDate
        {
            get
            {
                // A nullable cast, so a null stored value comes back as null instead of throwing,
                // unlike the long and decimal getters.
                return (DateTime?)ValidDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Field key FValidDate; the registered alias is FDATETIME.
                base.SetValue(ValidDateProperty, "FValidDate", base.DataEntity, value);
            }
        }

        #endregion

        /// <summary>
        /// Runs once, before the first access to any static member or instance of this class. That
        /// includes a nested class reading one of these protected type fields, because an explicit
        /// static constructor makes the runtime initialize the class on first access. It creates
        /// all nine types but only the header's own properties; each nested type gains its
        /// properties later, when that nested class is first used.
        /// </summary>
        static BomExpandBackwardView()
        {
            // Each type gets a name, a base type and an alias. The header and the lookup types use
            // table-style aliases such as T_ENG_BomExpandHead, while the three child row types
            // reuse their own names as aliases.
            BomExpandBackwardViewType = new DynamicObjectType("BomExpandBackwardView", IdViewType, null, 0, new DataEntityTypeAttribute { Alias = "T_ENG_BomExpandHead" });
            BomExpandResultType = new DynamicObjectType("BomExpandResult", IdViewType, null, 0, new DataEntityTypeAttribute { Alias = "BomExpandResult" });
            BomExpandSourceType = new DynamicObjectType("BomExpandSource", IdViewType, null, 0, new DataEntityTypeAttribute { Alias = "BomExpandSource" });
            // BomSubs is registered with no base type, while the other types derive from
            // IdViewType or NameNumberMasterIdView.NameNumberMasterIdViewType. It also declares no fields of its own.
            BomSubsType = new DynamicObjectType("BomSubs", null, null, 0, new DataEntityTypeAttribute { Alias = "BomSubs" });
            // The lookup types derive from NameNumberMasterIdViewType, matching the
            // NameNumberMasterIdView base of their wrapper classes. UNITCONVERTRATE below derives
            // from IdViewType, like its IdView wrapper.
            ENG_BOMType = new DynamicObjectType("ENG_BOM", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new DataEntityTypeAttribute { Alias = "T_ENG_BOM" });
            ENG_SUBSTITUTEType = new DynamicObjectType("ENG_SUBSTITUTE", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new DataEntityTypeAttribute { Alias = "T_ENG_SUBSTITUTE" });
            MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new DataEntityTypeAttribute { Alias = "T_BD_MATERIAL" });
            UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new DataEntityTypeAttribute { Alias = "T_BD_UNIT" });
            UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdViewType, null, 0, new DataEntityTypeAttribute { Alias = "T_BD_UNITCONVERTRATE" });
            // Collection registrations use the row types created above, so they must come after
            // those assignments or they would receive null. The names registered here are not the
            // entity keys FBomResult, FBomSource and FSubsEntity that the list getters pass to the
            // model.
            BomExpandResultListProperty = BomExpandBackwardViewType.RegisterCollectionProperty("BomExpandResult", BomExpandResultType, null);
            BomExpandSourceListProperty = BomExpandBackwardViewType.RegisterCollectionProperty("BomExpandSource", BomExpandSourceType, null);
            BomSubsListProperty = BomExpandBackwardViewType.RegisterCollectionProperty("BomSubs", BomSubsType, null);
            // The simple header properties use generic column aliases (FINTEGER, FTEXT, FDATETIME)
            // rather than names echoing the property, except FFormId, whose alias equals its name.
            ExpandLevelProperty = BomExpandBackwardViewType.RegisterSimpleProperty("ExpandLevel", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FINTEGER" });
            FFormIdProperty = BomExpandBackwardViewType.RegisterSimpleProperty("FFormId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FFormId" });
            TableLastNameProperty = BomExpandBackwardViewType.RegisterSimpleProperty("TableLastName", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTEXT" });
            ValidDateProperty = BomExpandBackwardViewType.RegisterSimpleProperty("ValidDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FDATETIME" });
        }

        #region Local Type
        ///<summary>
        ///BomExpandResult
        ///</summary>
        public class BomExpandResult : IdView
        {
            public static readonly DynamicProperty AUXPROPIDProperty;
            public static readonly DynamicProperty BomChildMaterialIdProperty;
            /// <summary>
            /// Holds the stored FBOMCHILDMATERIALID column; BomChildMaterialIdProperty is its
            /// DbIgnore companion that carries the loaded MATERIAL object.
            /// </summary>
            public static readonly DynamicProperty BomChildMaterialId_IdProperty;
            public static readonly DynamicProperty BomEntryGuidProperty;
            public static readonly DynamicProperty BomEntryIdProperty;
            public static readonly DynamicProperty BomIdProperty;
            public static readonly DynamicProperty BomId_IdProperty;
            public static readonly DynamicProperty BomLevelProperty;
            public static readonly DynamicProperty ChildQtyProperty;
            public static readonly DynamicProperty ChildQtyUnitIdProperty;
            public static readonly DynamicProperty ChildQtyUnitId_IdProperty;
            public static readonly DynamicProperty ChildUnitIDProperty;
            public static readonly DynamicProperty ChildUnitID_IdProperty;
            public static readonly DynamicProperty DenominatorProperty;
            public static readonly DynamicProperty DosageTypeProperty;
            public static readonly DynamicProperty EffectDateProperty;
            public static readonly DynamicProperty ErpClsIdProperty;
            public static readonly DynamicProperty ExpireDateProperty;
            public static readonly DynamicProperty FixScrapQtyProperty;
            public static readonly DynamicProperty IsExpandedProperty;
            public static readonly DynamicProperty MaterialId2Property;
            public static readonly DynamicProperty MaterialId2_IdProperty;
            public static readonly DynamicProperty MaterialTypeProperty;
            public static readonly DynamicProperty NumeratorProperty;
            public static readonly DynamicProperty ParentEntryIdProperty;
            public static readonly DynamicProperty PathEntryIdProperty;
            public static readonly DynamicProperty ScrapRateProperty;
            public static readonly DynamicProperty UnitIdProperty;
            public static readonly DynamicProperty UnitId_IdProperty;
            public static readonly DynamicProperty UpperChildUnitIdProperty;
            public static readonly DynamicProperty UpperChildUnitId_IdProperty;
            public BomExpandResult(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Model-aware overload; the no-model overload above is the one the implicit conversion
            /// uses.
            /// </summary>
            public BomExpandResult(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为BomExpandResult
            ///</summary>
            public static implicit operator BomExpandResult(DynamicObject obj)
            {
                // Null in, null out: code that converts a missing row still gets a null to test
                // rather than an empty wrapper.
                if (obj != null)
                {
                    return new BomExpandResult(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///属性ID
            ///</summary>
            public long AUXPROPID
            {
                get
                {
                    // Unboxes to long, so the stored value must be exactly a boxed long.
                    return (long)AUXPROPIDProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Field key FAuxptyID, while the alias registered below is FAUXPROPID;
                    // BomExpandSource.AuxPropId passes FAUXPROPID as its key instead.
                    base.SetValue(AUXPROPIDProperty, "FAuxptyID", base.DataEntity, value);
                }
            }

            ///<summary>
            ///子项物料ID
            ///</summary>
            public MATERIAL BomChildMaterialId
            {
                get
                {
                    // A two-step cast: the raw value is cast to DynamicObject, then the implicit
                    // operator wraps it as MATERIAL, so an unloaded reference gives null. There is
                    // no setter here; the only writable side is BomChildMaterialId_Id, which sets
                    // the id alone.
                    return (MATERIAL)(DynamicObject)BomChildMaterialIdProperty.GetValue(base.DataEntity);
                }
            }

            public long BomChildMaterialId_Id
            {
                get
                {
                    return (long)BomChildMaterialId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Field key FBomChildMaterialId; alias FBOMCHILDMATERIALID.
                    base.SetValue(BomChildMaterialId_IdProperty, "FBomChildMaterialId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///BOM子项ID
            ///</summary>
            public string BomEntryGuid
            {
                get
                {
                    return (string)BomEntryGuidProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(BomEntryGuidProperty, "FBomEntryGuid", base.DataEntity, value);
                }
            }

            ///<summary>
            ///BOM分录ID
            ///</summary>
            public long BomEntryId
            {
                get
                {
                    return (long)BomEntryIdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(BomEntryIdProperty, "FBomEntryId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///BomId
            ///</summary>
            public ENG_BOM BomId
            {
                get
                {
                    // Wraps the referenced object as ENG_BOM, whose Id reads the FID key. This
                    // gives null when no object is loaded.
                    return (ENG_BOM)(DynamicObject)BomIdProperty.GetValue(base.DataEntity);
                }
            }

            public long BomId_Id
            {
                get
                {
                    return (long)BomId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Field key FBomId; its alias FBOMID differs only in letter case.
                    base.SetValue(BomId_IdProperty, "FBomId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///BOM层号
            ///</summary>
            public long BomLevel
            {
                get
                {
                    // Long unboxing; the class attaches no meaning or range to the level number.
                    return (long)BomLevelProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(BomLevelProperty, "FBomLevel", base.DataEntity, value);
                }
            }

            ///<summary>
            ///子项用量
            ///</summary>
            public decimal ChildQty
            {
                get
                {
                    // Decimal unboxing: the stored value must be a boxed decimal, not a double.
                    return (decimal)ChildQtyProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ChildQtyProperty, "FChildQty", base.DataEntity, value);
                }
            }

            ///<summary>
            ///子项用量单位ID
            ///</summary>
            public UNIT ChildQtyUnitId
            {
                get
                {
                    // One of the four UNIT references on a row, each a read-only wrapper over its
                    // own _Id column.
                    return (UNIT)(DynamicObject)ChildQtyUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long ChildQtyUnitId_Id
            {
                get
                {
                    return (long)ChildQtyUnitId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ChildQtyUnitId_IdProperty, "FChildQtyUnitId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///子项单位ID
            ///</summary>
            public UNIT ChildUnitID
            {
                get
                {
                    // Returns the object side of ChildUnitID; write it through ChildUnitID_Id.
                    return (UNIT)(DynamicObject)ChildUnitIDProperty.GetValue(base.DataEntity);
                }
            }

            public long ChildUnitID_Id
            {
                get
                {
                    return (long)ChildUnitID_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ChildUnitID_IdProperty, "FChildUnitID", base.DataEntity, value);
                }
            }

            ///<summary>
            ///分母
            ///</summary>
            public decimal Denominator
            {
                get
                {
                    // Paired with Numerator below. Both are plain stored decimals, and this class
                    // computes nothing from them, so any zero denominator passes through unchecked
                    // here.
                    return (decimal)DenominatorProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(DenominatorProperty, "FDenominator", base.DataEntity, value);
                }
            }

            ///<summary>
            ///用量类型
            ///</summary>
            public string DosageType
            {
                get
                {
                    // Stored as text under FDOSAGETYPE; the class does not check which values are
                    // allowed.
                    return (string)DosageTypeProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(DosageTypeProperty, "FDosageType", base.DataEntity, value);
                }
            }

            ///<summary>
            ///开始日期
            ///</summary>
            public DateTime? EffectDate
            {
                get
                {
                    // EffectDate and ExpireDate are both nullable. This class does not compare
                    // them or check that one precedes the other.
                    return (DateTime?)EffectDateProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(EffectDateProperty, "FEffectDate", base.DataEntity, value);
                }
            }

            ///<summary>
            ///物料属性ID
            ///</summary>
            public long ErpClsId
            {
                get
                {
                    // ErpClsId is a long, while MaterialType below is a string; the class relates
                    // the two in no way.
                    return (long)ErpClsIdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ErpClsIdProperty, "FErpClsId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///结束日期
            ///</summary>
            public DateTime? ExpireDate
            {
                get
                {
                    return (DateTime?)ExpireDateProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ExpireDateProperty, "FExpireDate", base.DataEntity, value);
                }
            }

            ///<summary>
            ///固定损耗数量
            ///</summary>
            public decimal FixScrapQty
            {
                get
                {
                    // Plain stored decimal, just like ScrapRate; neither is applied to ChildQty in
                    // this class.
                    return (decimal)FixScrapQtyProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(FixScrapQtyProperty, "FFixScrapQty", base.DataEntity, value);
                }
            }

            ///<summary>
            ///已展开
            ///</summary>
            public bool IsExpanded
            {
                get
                {
                    // The cast needs a boxed bool in memory, while the registration declares the
                    // column as DbType.StringFixedLength. Any mapping between bool and text
                    // happens outside this class.
                    return (bool)IsExpandedProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(IsExpandedProperty, "FIsExpanded", base.DataEntity, value);
                }
            }

            ///<summary>
            ///MaterialId2
            ///</summary>
            public MATERIAL MaterialId2
            {
                get
                {
                    // Second MATERIAL reference on the row, independent of BomChildMaterialId.
                    return (MATERIAL)(DynamicObject)MaterialId2Property.GetValue(base.DataEntity);
                }
            }

            public long MaterialId2_Id
            {
                get
                {
                    return (long)MaterialId2_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Field key FMaterialId2, while the alias registered below is FMATERIALID.
                    base.SetValue(MaterialId2_IdProperty, "FMaterialId2", base.DataEntity, value);
                }
            }

            ///<summary>
            ///物料属性
            ///</summary>
            public string MaterialType
            {
                get
                {
                    return (string)MaterialTypeProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(MaterialTypeProperty, "FMaterialType", base.DataEntity, value);
                }
            }

            ///<summary>
            ///分子
            ///</summary>
            public decimal Numerator
            {
                get
                {
                    return (decimal)NumeratorProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(NumeratorProperty, "FNumerator", base.DataEntity, value);
                }
            }

            ///<summary>
            ///父分录ID
            ///</summary>
            public long ParentEntryId
            {
                get
                {
                    // ParentEntryId is a long, while PathEntryId below is a string; the class does
                    // not build one from the other.
                    return (long)ParentEntryIdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ParentEntryIdProperty, "FParentEntryId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///路径ENTRYID
            ///</summary>
            public string PathEntryId
            {
                get
                {
                    return (string)PathEntryIdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(PathEntryIdProperty, "FPathEntryId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///比例损耗率(%)
            ///</summary>
            public decimal ScrapRate
            {
                get
                {
                    // Stored decimal under FSCRAPRATE; the class performs no percentage arithmetic
                    // on it.
                    return (decimal)ScrapRateProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(ScrapRateProperty, "FScrapRate", base.DataEntity, value);
                }
            }

            ///<summary>
            ///单位
            ///</summary>
            public UNIT UnitId
            {
                get
                {
                    // Read-only UNIT wrapper; UnitId_Id below is the writable column.
                    return (UNIT)(DynamicObject)UnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long UnitId_Id
            {
                get
                {
                    return (long)UnitId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(UnitId_IdProperty, "FUnitId", base.DataEntity, value);
                }
            }

            ///<summary>
            ///母项单位ID
            ///</summary>
            public UNIT UpperChildUnitId
            {
                get
                {
                    // Fourth UNIT reference, aliased FUPPERCHILDUNITID on its _Id side.
                    return (UNIT)(DynamicObject)UpperChildUnitIdProperty.GetValue(base.DataEntity);
                }
            }

            public long UpperChildUnitId_Id
            {
                get
                {
                    return (long)UpperChildUnitId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(UpperChildUnitId_IdProperty, "FUpperChildUnitId", base.DataEntity, value);
                }
            }

            #endregion
            /// <summary>
            /// Reads BomExpandResultType, MATERIALType, ENG_BOMType and UNITType from the outer
            /// class, whose static constructor therefore has already run. Until this constructor
            /// runs, BomExpandResultType has no row properties, so rows built from it before
            /// BomExpandResult is first touched lack them.
            /// </summary>
            static BomExpandResult()
            {
                AUXPROPIDProperty = BomExpandResultType.RegisterSimpleProperty("AUXPROPID", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FAUXPROPID" });
                // Each reference is registered twice: a complex property with DbIgnoreAttribute
                // for the object, then a long property whose alias names the stored column. The
                // same pair repeats for BomId, the four unit references and MaterialId2.
                BomChildMaterialIdProperty = BomExpandResultType.RegisterComplexProperty("BomChildMaterialId", MATERIALType, false, new DbIgnoreAttribute());
                BomChildMaterialId_IdProperty = BomExpandResultType.RegisterSimpleProperty("BomChildMaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMCHILDMATERIALID" });
                BomEntryGuidProperty = BomExpandResultType.RegisterSimpleProperty("BomEntryGuid", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYGUID" });
                BomEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("BomEntryId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMENTRYID" });
                BomIdProperty = BomExpandResultType.RegisterComplexProperty("BomId", ENG_BOMType, false, new DbIgnoreAttribute());
                BomId_IdProperty = BomExpandResultType.RegisterSimpleProperty("BomId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMID" });
                BomLevelProperty = BomExpandResultType.RegisterSimpleProperty("BomLevel", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FBOMLEVEL" });
                ChildQtyProperty = BomExpandResultType.RegisterSimpleProperty("ChildQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FCHILDQTY" });
                ChildQtyUnitIdProperty = BomExpandResultType.RegisterComplexProperty("ChildQtyUnitId", UNITType, false, new DbIgnoreAttribute());
                ChildQtyUnitId_IdProperty = BomExpandResultType.RegisterSimpleProperty("ChildQtyUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FCHILDQTYUNITID" });
                ChildUnitIDProperty = BomExpandResultType.RegisterComplexProperty("ChildUnitID", UNITType, false, new DbIgnoreAttribute());
                ChildUnitID_IdProperty = BomExpandResultType.RegisterSimpleProperty("ChildUnitID_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FCHILDUNITID" });
                DenominatorProperty = BomExpandResultType.RegisterSimpleProperty("Denominator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FDENOMINATOR" });
                DosageTypeProperty = BomExpandResultType.RegisterSimpleProperty("DosageType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FDOSAGETYPE" });
                EffectDateProperty = BomExpandResultType.RegisterSimpleProperty("EffectDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FEFFECTDATE" });
                ErpClsIdProperty = BomExpandResultType.RegisterSimpleProperty("ErpClsId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FERPCLSID" });
                ExpireDateProperty = BomExpandResultType.RegisterSimpleProperty("ExpireDate", typeof(DateTime?), null, false, new SimplePropertyAttribute { Alias = "FEXPIREDATE" });
                FixScrapQtyProperty = BomExpandResultType.RegisterSimpleProperty("FixScrapQty", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FFIXSCRAPQTY" });
                // The only registration in this file that sets a DbType; the bool property is
                // declared against a fixed-length string column.
                IsExpandedProperty = BomExpandResultType.RegisterSimpleProperty("IsExpanded", typeof(bool), null, false, new SimplePropertyAttribute { Alias = "FISEXPANDED", DbType = DbType.StringFixedLength });
                MaterialId2Property = BomExpandResultType.RegisterComplexProperty("MaterialId2", MATERIALType, false, new DbIgnoreAttribute());
                // FMATERIALID is also the alias of BomExpandSource.MaterialId_Id and of MATERIAL's
                // key property.
                MaterialId2_IdProperty = BomExpandResultType.RegisterSimpleProperty("MaterialId2_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FMATERIALID" });
                MaterialTypeProperty = BomExpandResultType.RegisterSimpleProperty("MaterialType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FMATERIALTYPE" });
                NumeratorProperty = BomExpandResultType.RegisterSimpleProperty("Numerator", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FNUMERATOR" });
                ParentEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("ParentEntryId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FPARENTENTRYID" });
                PathEntryIdProperty = BomExpandResultType.RegisterSimpleProperty("PathEntryId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FPATHENTRYID" });
                ScrapRateProperty = BomExpandResultType.RegisterSimpleProperty("ScrapRate", typeof(decimal), null, false, new SimplePropertyAttribute { Alias = "FSCRAPRATE" });
                UnitIdProperty = BomExpandResultType.RegisterComplexProperty("UnitId", UNITType, false, new DbIgnoreAttribute());
                UnitId_IdProperty = BomExpandResultType.RegisterSimpleProperty("UnitId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FUNITID" });
                UpperChildUnitIdProperty = BomExpandResultType.RegisterComplexProperty("UpperChildUnitId", UNITType, false, new DbIgnoreAttribute());
                UpperChildUnitId_IdProperty = BomExpandResultType.RegisterSimpleProperty("UpperChildUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FUPPERCHILDUNITID" });
            }
        }

        ///<summary>
        ///BomExpandSource
        ///</summary>
        public class BomExpandSource : IdView
        {
            public static readonly DynamicProperty AuxPropIdProperty;
            public static readonly DynamicProperty MaterialIdProperty;
            public static readonly DynamicProperty MaterialId_IdProperty;
            public BomExpandSource(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Model-aware overload, parallel to the row constructors of BomExpandResult.
            /// </summary>
            public BomExpandSource(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为BomExpandSource
            ///</summary>
            public static implicit operator BomExpandSource(DynamicObject obj)
            {
                // A null object yields a null wrapper, as with the other conversions in this file.
                if (obj != null)
                {
                    return new BomExpandSource(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///属性ID
            ///</summary>
            public long AuxPropId
            {
                get
                {
                    return (long)AuxPropIdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Here the field key equals the alias, FAUXPROPID, unlike the result row's
                    // AUXPROPID.
                    base.SetValue(AuxPropIdProperty, "FAUXPROPID", base.DataEntity, value);
                }
            }

            ///<summary>
            ///物料ID
            ///</summary>
            public MATERIAL MaterialId
            {
                get
                {
                    // Two-step cast into the MATERIAL wrapper; no setter exists, and MaterialId_Id
                    // is the writable side.
                    return (MATERIAL)(DynamicObject)MaterialIdProperty.GetValue(base.DataEntity);
                }
            }

            public long MaterialId_Id
            {
                get
                {
                    return (long)MaterialId_IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Field key FMaterialId; alias FMATERIALID.
                    base.SetValue(MaterialId_IdProperty, "FMaterialId", base.DataEntity, value);
                }
            }

            #endregion
            /// <summary>
            /// Registers three properties on BomExpandSourceType the first time BomExpandSource is
            /// used, after the outer static constructor has created that type.
            /// </summary>
            static BomExpandSource()
            {
                AuxPropIdProperty = BomExpandSourceType.RegisterSimpleProperty("AuxPropId", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FAUXPROPID" });
                MaterialIdProperty = BomExpandSourceType.RegisterComplexProperty("MaterialId", MATERIALType, false, new DbIgnoreAttribute());
                MaterialId_IdProperty = BomExpandSourceType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FMATERIALID" });
            }
        }

        ///<summary>
        ///BomSubs
        ///</summary>
        public class BomSubs : DynamicObjectView4Model
        {
            /// <summary>
            /// Declares only constructors and the conversion: no typed properties exist, since no
            /// property is registered on BomSubsType in this file.
            /// </summary>
            public BomSubs(DynamicObject obj) : base(obj)
            {
            }

            public BomSubs(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为BomSubs
            ///</summary>
            public static implicit operator BomSubs(DynamicObject obj)
            {
                // Keeps null as null instead of wrapping it.
                if (obj != null)
                {
                    return new BomSubs(obj);
                }
                return null;
            }

        }

        ///<summary>
        ///ENG_BOM
        ///</summary>
        public class ENG_BOM : NameNumberMasterIdView
        {
            /// <summary>
            /// Key property of the BOM lookup, aliased FID and exposed read-only.
            /// </summary>
            public static readonly DynamicProperty IdProperty;
            /// <summary>
            /// Only a DynamicObject overload exists; unlike the row classes, there is none that
            /// takes a form model.
            /// </summary>
            public ENG_BOM(DynamicObject obj) : base(obj)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为ENG_BOM
            ///</summary>
            public static implicit operator ENG_BOM(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new ENG_BOM(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///数据库中的主键
            ///</summary>
            public long Id
            {
                get
                {
                    // No setter, so the key can only be changed on the underlying DynamicObject.
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            #endregion
            static ENG_BOM()
            {
                // The four Id registrations in this file (ENG_BOM, ENG_SUBSTITUTE, MATERIAL, UNIT)
                // are the only ones built with SimplePropertyAttribute(true).
                IdProperty = ENG_BOMType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });
            }
        }

        ///<summary>
        ///ENG_SUBSTITUTE
        ///</summary>
        public class ENG_SUBSTITUTE : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;
            public ENG_SUBSTITUTE(DynamicObject obj) : base(obj)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为ENG_SUBSTITUTE
            ///</summary>
            public static implicit operator ENG_SUBSTITUTE(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new ENG_SUBSTITUTE(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///数据库中的主键
            ///</summary>
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            #endregion
            static ENG_SUBSTITUTE()
            {
                // Same FID alias as ENG_BOM, registered on its own type object, so the two types
                // do not share the property.
                IdProperty = ENG_SUBSTITUTEType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FID" });
            }
        }

        ///<summary>
        ///MATERIAL
        ///</summary>
        public class MATERIAL : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;
            public MATERIAL(DynamicObject obj) : base(obj)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为MATERIAL
            ///</summary>
            public static implicit operator MATERIAL(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new MATERIAL(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///数据库中的主键
            ///</summary>
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            #endregion
            static MATERIAL()
            {
                // The key alias is FMATERIALID rather than FID, the same string the result and
                // source rows use for their material columns.
                IdProperty = MATERIALType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FMATERIALID" });
            }
        }

        ///<summary>
        ///UNIT
        ///</summary>
        public class UNIT : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty;
            public static readonly DynamicProperty PrecisionProperty;
            public static readonly DynamicProperty RoundTypeProperty;
            public static readonly DynamicProperty UNITCONVERTRATEListProperty;
            /// <summary>
            /// Null until UNITCONVERTRATEList is first read on this UNIT wrapper; each UNIT
            /// instance caches its own list.
            /// </summary>
            private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;
            public UNIT(DynamicObject obj) : base(obj)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为UNIT
            ///</summary>
            public static implicit operator UNIT(DynamicObject obj)
            {
                if (obj != null)
                {
                    return new UNIT(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///数据库中的主键
            ///</summary>
            public long Id
            {
                get
                {
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            ///<summary>
            ///小数位数
            ///</summary>
            public long Precision
            {
                get
                {
                    // Long unboxing of FPRECISION; this class applies no rounding with it or with
                    // RoundType.
                    return (long)PrecisionProperty.GetValue(base.DataEntity);
                }
            }

            ///<summary>
            ///舍入方式
            ///</summary>
            public string RoundType
            {
                get
                {
                    // Returned as stored text; the class does not interpret its values.
                    return (string)RoundTypeProperty.GetValue(base.DataEntity);
                }
            }

            ///<summary>
            ///UNITCONVERTRATEList
            ///</summary>
            public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
            {
                get
                {
                    // Uses the plain DynamicObjectViewCollection, with no model and no entity key,
                    // unlike the header lists. It caches on first read in the same way and keeps
                    // the collection instance read at that time.
                    _UNITCONVERTRATEList = _UNITCONVERTRATEList ?? new DynamicObjectViewCollection<UNITCONVERTRATE>((DynamicObjectCollection)UNITCONVERTRATEListProperty.GetValue(base.DataEntity));
                    return _UNITCONVERTRATEList;
                }
            }

            #endregion
            /// <summary>
            /// Registers the key, two read-only scalars and the rate collection on UNITType. This
            /// happens when UNIT is first used, which need not precede use of BomExpandResult.
            /// </summary>
            static UNIT()
            {
                IdProperty = UNITType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) { Alias = "FUNITID" });
                PrecisionProperty = UNITType.RegisterSimpleProperty("Precision", typeof(long), null, false, new SimplePropertyAttribute { Alias = "FPRECISION" });
                RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FROUNDTYPE" });
                // The collection is registered on UNITType, so each loaded unit carries its own
                // rate rows typed by UNITCONVERTRATEType.
                UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE", UNITCONVERTRATEType, null);
            }
        }

        ///<summary>
        ///UNITCONVERTRATE
        ///</summary>
        public class UNITCONVERTRATE : IdView
        {
            /// <summary>
            /// Only property of a rate row; the row's id comes from the IdView base type.
            /// </summary>
            public static readonly DynamicProperty ConvertTypeProperty;
            public UNITCONVERTRATE(DynamicObject obj) : base(obj)
            {
            }

            ///<summary>
            ///从DynamicObject 转换为UNITCONVERTRATE
            ///</summary>
            public static implicit operator UNITCONVERTRATE(DynamicObject obj)
            {
                if (obj != null)
                {
                    // Wraps the rate row; a null object stays null.
                    return new UNITCONVERTRATE(obj);
                }
                return null;
            }

            #region Properties
            ///<summary>
            ///换算类型
            ///</summary>
            public string ConvertType
            {
                get
                {
                    // A string cast, so a null stored value comes back as null without throwing.
                    return (string)ConvertTypeProperty.GetValue(base.DataEntity);
                }
            }

            #endregion
            static UNITCONVERTRATE()
            {
                // Adds ConvertType to UNITCONVERTRATEType when UNITCONVERTRATE is first used; the
                // type itself was created by the outer static constructor.
                ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FCONVERTTYPE" });
            }
        }

        #endregion

    }
}
