/*
 * Gives typed views over BOM data held in Kingdee DynamicObjects: flex value lookups, process plan
 * references, co-product entry rows (EntryBOMCOBY) and process-BOM rows (BopEntity). Each nested
 * class keeps no data of its own and reads and writes through the DynamicObject in DataEntity.
 * Static DynamicProperty fields, registered against BomView's dynamic types, carry each property's
 * name, CLR type and column alias for the getters and setters to use. Every reference field comes
 * as a pair: a complex property that returns another nested view, and a simple _Id property that
 * holds its Int64 key. Among those pairs, only AuxPropId has a setter on the complex side.
 * Implicit operators let a raw DynamicObject be used where a view is expected.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    /// <summary>
    /// 基础信息-BOM
    /// </summary>
    public partial class BomView : NameNumberMasterIdView
    {

        /// <summary>
        /// BOSINFO
        /// </summary>
        [Description("BOSINFO"), HotUpdate]
        public partial class BOS_FLEXVALUE : NameNumberView
        {
            /// <summary>
            /// Registers Id on BomView.BOS_FLEXVALUEType as an Int64 under the alias FID. It is
            /// static readonly, so registration runs once when the type initializes and every
            /// instance shares the same descriptor. The constructor argument true sets it apart
            /// from the parameterless SimplePropertyAttribute used for the entry fields below.
            /// </summary>
            public static readonly DynamicProperty IdProperty = BomView.BOS_FLEXVALUEType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});

            /// <summary>
            /// Only wraps the given object. Every property reads through DataEntity, so two views
            /// over one DynamicObject see the same values.
            /// </summary>
            public BOS_FLEXVALUE(DynamicObject obj) : base(obj) { }

            public static implicit operator BomView.BOS_FLEXVALUE(DynamicObject obj)
            {
                // A null DynamicObject converts to null rather than to a view around nothing, so
                // callers can keep null checks on the converted result.
                return obj == null ? null : new BomView.BOS_FLEXVALUE(obj);
            }
            /// <summary>
            /// ID
            /// </summary>
            [Description("ID"), HotUpdate]
            public Int64 Id
            {
                // The cast unboxes, so the value stored under this property must be a boxed Int64.
                // There is no setter, so the id can't be changed through this view.
                get { return (Int64)IdProperty.GetValue(this.DataEntity); }
            }
        }

        /// <summary>
        /// BOSINFO
        /// </summary>
        [Description("BOSINFO"), HotUpdate]
        public partial class BOS_FLEXVALUE_SELECT : NameNumberView
        {
            /// <summary>
            /// Same shape as BOS_FLEXVALUE.Id but aliased to FEntryID, so the key read here is the
            /// entry-level identifier rather than FID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = BomView.BOS_FLEXVALUE_SELECTType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FEntryID"});

            public BOS_FLEXVALUE_SELECT(DynamicObject obj) : base(obj) { }

            public static implicit operator BomView.BOS_FLEXVALUE_SELECT(DynamicObject obj)
            {
                // Same null-preserving conversion as BOS_FLEXVALUE. A non-null object is wrapped
                // as is, without any check of its dynamic type.
                return obj == null ? null : new BomView.BOS_FLEXVALUE_SELECT(obj);
            }
            /// <summary>
            /// ID
            /// </summary>
            [Description("ID"), HotUpdate]
            public Int64 Id
            {
                // Read-only and unboxed as Int64, as in BOS_FLEXVALUE.
                get { return (Int64)IdProperty.GetValue(this.DataEntity); }
            }
        }

        /// <summary>
        /// 工序计划信息
        /// </summary>
        [Description("工序计划信息"), HotUpdate]
        public partial class ENG_PROCESS : NameNumberMasterIdView
        {
            /// <summary>
            /// Aliased to FID on BomView.ENG_PROCESSType. TASKIDCOBY in EntryBOMCOBY is registered
            /// against this same type, so its referenced object exposes this Id.
            /// </summary>
            public static readonly DynamicProperty IdProperty = BomView.ENG_PROCESSType.RegisterSimpleProperty("Id", typeof(System.Int64), null, false, new SimplePropertyAttribute(true) { Alias = "FID"});

            public ENG_PROCESS(DynamicObject obj) : base(obj) { }

            public static implicit operator BomView.ENG_PROCESS(DynamicObject obj)
            {
                // A null object gives a null process view, so TASKIDCOBY can read as null when no
                // process is referenced.
                return obj == null ? null : new BomView.ENG_PROCESS(obj);
            }
            /// <summary>
            /// 内码
            /// </summary>
            [Description("内码"), HotUpdate]
            public Int64 Id
            {
                // Read-only key of the process, unboxed from the stored Int64.
                get { return (Int64)IdProperty.GetValue(this.DataEntity); }
            }
        }

        /// <summary>
        /// 工艺路线
        /// </summary>
        [Description("工艺路线"), HotUpdate]
        public partial class EntryBOMCOBY : IdView
        {

            /// <summary>
            /// First half of a pair. This complex property holds the referenced object of
            /// BomView.BD_FLEXSITEMDETAILVType, and the next line holds its Int64 key under
            /// FAuxPropIdCoby. The same object-plus-Id pairing repeats below for the base unit, the
            /// material, the task and the unit.
            /// </summary>
            public static readonly DynamicProperty AuxPropIdProperty = BomView.EntryBOMCOBYType.RegisterComplexProperty("AuxPropId", BomView.BD_FLEXSITEMDETAILVType, false);
            public static readonly DynamicProperty AuxPropId_IdProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("AuxPropId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FAuxPropIdCoby"});
            /// <summary>
            /// Decimal base quantity under FBaseQtyCoby. It is separate from QTYCOBY, which is
            /// stored under FQTYCOBY and sits beside the UNITIDCOBY reference rather than
            /// BaseUnitIdCoby.
            /// </summary>
            public static readonly DynamicProperty BaseQtyCobyProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("BaseQtyCoby", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FBaseQtyCoby"});
            public static readonly DynamicProperty BaseUnitIdCobyProperty = BomView.EntryBOMCOBYType.RegisterComplexProperty("BaseUnitIdCoby", BomView.UNITType, false);
            public static readonly DynamicProperty BaseUnitIdCoby_IdProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("BaseUnitIdCoby_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FBaseUnitIdCoby"});
            /// <summary>
            /// COBYTYPE is stored as a free string. No set of allowed values is enforced here.
            /// </summary>
            public static readonly DynamicProperty COBYTYPEProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("COBYTYPE", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias = "FCOBYTYPE"});
            public static readonly DynamicProperty COSTRATECOBYProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("COSTRATECOBY", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FCOSTRATECOBY"});
            /// <summary>
            /// Both dates are registered as nullable DateTime, so an unset effective or expiry date
            /// reads back as null rather than a default date.
            /// </summary>
            public static readonly DynamicProperty EFFECTDATECOBYProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("EFFECTDATECOBY", typeof(System.DateTime?), null, false, new SimplePropertyAttribute() { Alias = "FEFFECTDATECOBY"});
            public static readonly DynamicProperty EXPIREDATECOBYProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("EXPIREDATECOBY", typeof(System.DateTime?), null, false, new SimplePropertyAttribute() { Alias = "FEXPIREDATECOBY"});
            public static readonly DynamicProperty MATERIALIDCOBYProperty = BomView.EntryBOMCOBYType.RegisterComplexProperty("MATERIALIDCOBY", BomView.MATERIALType, false);
            public static readonly DynamicProperty MATERIALIDCOBY_IdProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("MATERIALIDCOBY_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FMATERIALIDCOBY"});
            public static readonly DynamicProperty NOTECOBYProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("NOTECOBY", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias = "FNOTECOBY"});
            /// <summary>
            /// OutPutOptQueue and PPROCESSID are strings, unlike TASKIDCOBY_Id, which is an Int64
            /// key into ENG_PROCESS.
            /// </summary>
            public static readonly DynamicProperty OutPutOptQueueProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("OutPutOptQueue", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias = "FOutPutOptQueue"});
            public static readonly DynamicProperty PPROCESSIDProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("PPROCESSID", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias = "FPPROCESSID"});
            public static readonly DynamicProperty QTYCOBYProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("QTYCOBY", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FQTYCOBY"});
            public static readonly DynamicProperty SeqProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("Seq", typeof(System.Int32), null, false, new SimplePropertyAttribute() { Alias = "FSeq"});
            /// <summary>
            /// Registered against BomView.ENG_PROCESSType, so TASKIDCOBY reads as the ENG_PROCESS
            /// view defined above.
            /// </summary>
            public static readonly DynamicProperty TASKIDCOBYProperty = BomView.EntryBOMCOBYType.RegisterComplexProperty("TASKIDCOBY", BomView.ENG_PROCESSType, false);
            public static readonly DynamicProperty TASKIDCOBY_IdProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("TASKIDCOBY_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FTASKIDCOBY"});
            public static readonly DynamicProperty UNITIDCOBYProperty = BomView.EntryBOMCOBYType.RegisterComplexProperty("UNITIDCOBY", BomView.UNITType, false);
            public static readonly DynamicProperty UNITIDCOBY_IdProperty = BomView.EntryBOMCOBYType.RegisterSimpleProperty("UNITIDCOBY_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FUNITIDCOBY"});

            /// <summary>
            /// Wraps only the data object. The constructor below also passes an IDynamicFormModel
            /// to the IdView base.
            /// </summary>
            public EntryBOMCOBY(DynamicObject obj) : base(obj) { }

            public EntryBOMCOBY(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

            public static implicit operator BomView.EntryBOMCOBY(DynamicObject obj)
            {
                // Null maps to null; any other DynamicObject is wrapped without checking that it
                // is an EntryBOMCOBY row.
                return obj == null ? null : new BomView.EntryBOMCOBY(obj);
            }
            /// <summary>
            /// 辅助属性
            /// </summary>
            [Description("辅助属性"), HotUpdate]
            public BomView.BD_FLEXSITEMDETAILV AuxPropId
            {
                get { return (BomView.BD_FLEXSITEMDETAILV)AuxPropIdProperty.GetValue(this.DataEntity); }
                // Stores the view's underlying DynamicObject, not the view itself, so the data
                // tree keeps only DynamicObjects; passing null clears the reference. No other
                // complex property in this file has a setter; the rest change through their _Id
                // counterparts.
                set { AuxPropIdProperty.SetValue(this.DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            /// <summary>
            /// AuxPropId_Id
            /// </summary>
            [Description("AuxPropId_Id"), HotUpdate]
            public Int64 AuxPropId_Id
            {
                get { return (Int64)AuxPropId_IdProperty.GetValue(this.DataEntity); }
                // Writes through the inherited SetValue, passing the field key FAuxPropIdCoby with
                // the property. This differs from Seq, which calls the property's SetValue
                // directly.
                set { this.SetValue(AuxPropId_IdProperty, "FAuxPropIdCoby", DataEntity, value); }
            }

            /// <summary>
            /// 基本数量
            /// </summary>
            [Description("基本数量"), HotUpdate]
            public Decimal BaseQtyCoby
            {
                get { return (Decimal)BaseQtyCobyProperty.GetValue(this.DataEntity); }
                // Any decimal is passed to SetValue as given; this setter does no rounding or
                // range check.
                set { this.SetValue(BaseQtyCobyProperty, "FBaseQtyCoby", DataEntity, value); }
            }
            /// <summary>
            /// 基本单位
            /// </summary>
            [Description("基本单位"), HotUpdate]
            public BomView.UNIT BaseUnitIdCoby
            {
                // Read-only. To change the base unit through this view, set BaseUnitIdCoby_Id
                // instead.
                get { return (BomView.UNIT)BaseUnitIdCobyProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// BaseUnitIdCoby_Id
            /// </summary>
            [Description("BaseUnitIdCoby_Id"), HotUpdate]
            public Int64 BaseUnitIdCoby_Id
            {
                get { return (Int64)BaseUnitIdCoby_IdProperty.GetValue(this.DataEntity); }
                // The key passed here, FBaseUnitIdCoby, matches the alias registered for this
                // property.
                set { this.SetValue(BaseUnitIdCoby_IdProperty, "FBaseUnitIdCoby", DataEntity, value); }
            }

            /// <summary>
            /// 联副产品类型
            /// </summary>
            [Description("联副产品类型"), HotUpdate]
            public String COBYTYPE
            {
                get { return (String)COBYTYPEProperty.GetValue(this.DataEntity); }
                set { this.SetValue(COBYTYPEProperty, "FCOBYTYPE", DataEntity, value); }
            }

            /// <summary>
            /// 分配率
            /// </summary>
            [Description("分配率"), HotUpdate]
            public Decimal COSTRATECOBY
            {
                get { return (Decimal)COSTRATECOBYProperty.GetValue(this.DataEntity); }
                // The allocation rate is a decimal with no range check here, so values outside any
                // expected percentage pass straight to SetValue.
                set { this.SetValue(COSTRATECOBYProperty, "FCOSTRATECOBY", DataEntity, value); }
            }

            /// <summary>
            /// 生效日期
            /// </summary>
            [Description("生效日期"), HotUpdate]
            public DateTime? EFFECTDATECOBY
            {
                get { return (DateTime?)EFFECTDATECOBYProperty.GetValue(this.DataEntity); }
                // A null date is accepted and handed to SetValue, since the property type is
                // DateTime?.
                set { this.SetValue(EFFECTDATECOBYProperty, "FEFFECTDATECOBY", DataEntity, value); }
            }

            /// <summary>
            /// 失效日期
            /// </summary>
            [Description("失效日期"), HotUpdate]
            public DateTime? EXPIREDATECOBY
            {
                get { return (DateTime?)EXPIREDATECOBYProperty.GetValue(this.DataEntity); }
                // As with EFFECTDATECOBY, no ordering between the effective and expiry dates is
                // checked here.
                set { this.SetValue(EXPIREDATECOBYProperty, "FEXPIREDATECOBY", DataEntity, value); }
            }
            /// <summary>
            /// 联副产品
            /// </summary>
            [Description("联副产品"), HotUpdate]
            public BomView.MATERIAL MATERIALIDCOBY
            {
                // Read-only. MATERIALIDCOBY_Id is the writable side of this reference.
                get { return (BomView.MATERIAL)MATERIALIDCOBYProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// MATERIALIDCOBY_Id
            /// </summary>
            [Description("MATERIALIDCOBY_Id"), HotUpdate]
            public Int64 MATERIALIDCOBY_Id
            {
                get { return (Int64)MATERIALIDCOBY_IdProperty.GetValue(this.DataEntity); }
                // Passes the key FMATERIALIDCOBY, the same as the alias on
                // MATERIALIDCOBY_IdProperty.
                set { this.SetValue(MATERIALIDCOBY_IdProperty, "FMATERIALIDCOBY", DataEntity, value); }
            }
            /// <summary>
            /// 备注
            /// </summary>
            [Description("备注"), HotUpdate]
            public String NOTECOBY
            {
                get { return (String)NOTECOBYProperty.GetValue(this.DataEntity); }
                set { this.SetValue(NOTECOBYProperty, "FNOTECOBY", DataEntity, value); }
            }
            /// <summary>
            /// OutPutOptQueue
            /// </summary>
            [Description("OutPutOptQueue"), HotUpdate]
            public String OutPutOptQueue
            {
                get { return (String)OutPutOptQueueProperty.GetValue(this.DataEntity); }
                set { this.SetValue(OutPutOptQueueProperty, "FOutPutOptQueue", DataEntity, value); }
            }
            /// <summary>
            /// PPROCESSID
            /// </summary>
            [Description("PPROCESSID"), HotUpdate]
            public String PPROCESSID
            {
                get { return (String)PPROCESSIDProperty.GetValue(this.DataEntity); }
                // PPROCESSID is handled as a string value with no lookup or conversion.
                set { this.SetValue(PPROCESSIDProperty, "FPPROCESSID", DataEntity, value); }
            }

            /// <summary>
            /// 数量
            /// </summary>
            [Description("数量"), HotUpdate]
            public Decimal QTYCOBY
            {
                get { return (Decimal)QTYCOBYProperty.GetValue(this.DataEntity); }
                // Sets the quantity alone; BaseQtyCoby is not recalculated by this setter.
                set { this.SetValue(QTYCOBYProperty, "FQTYCOBY", DataEntity, value); }
            }

            /// <summary>
            /// 序号
            /// </summary>
            [Description("序号"), HotUpdate]
            public Int32 Seq
            {
                get { return (Int32)SeqProperty.GetValue(this.DataEntity); }
                // Bypasses SetValue and writes straight into DataEntity, with no field key.
                set { SeqProperty.SetValue(this.DataEntity, value); }
            }
            /// <summary>
            /// 工序
            /// </summary>
            [Description("工序"), HotUpdate]
            public BomView.ENG_PROCESS TASKIDCOBY
            {
                // Returns the ENG_PROCESS view for the referenced process. TASKIDCOBY_Id is its
                // writable counterpart.
                get { return (BomView.ENG_PROCESS)TASKIDCOBYProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// TASKIDCOBY_Id
            /// </summary>
            [Description("TASKIDCOBY_Id"), HotUpdate]
            public Int64 TASKIDCOBY_Id
            {
                get { return (Int64)TASKIDCOBY_IdProperty.GetValue(this.DataEntity); }
                // Passes the key FTASKIDCOBY, the same as the alias registered for this property.
                set { this.SetValue(TASKIDCOBY_IdProperty, "FTASKIDCOBY", DataEntity, value); }
            }
            /// <summary>
            /// 单位
            /// </summary>
            [Description("单位"), HotUpdate]
            public BomView.UNIT UNITIDCOBY
            {
                // Read-only. Change the unit through UNITIDCOBY_Id.
                get { return (BomView.UNIT)UNITIDCOBYProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// UNITIDCOBY_Id
            /// </summary>
            [Description("UNITIDCOBY_Id"), HotUpdate]
            public Int64 UNITIDCOBY_Id
            {
                get { return (Int64)UNITIDCOBY_IdProperty.GetValue(this.DataEntity); }
                // Passes the key FUNITIDCOBY, the same as the registered alias.
                set { this.SetValue(UNITIDCOBY_IdProperty, "FUNITIDCOBY", DataEntity, value); }
            }

        }

        /// <summary>
        /// 工艺BOM
        /// </summary>
        public partial class BopEntity : IdView
        {
            /// <summary>
            /// Unlike the classes above, BopEntity registers its properties in a static
            /// constructor. C# runs it before the first instance is created or any static member is
            /// accessed, so the getters below always see assigned descriptors. The base and
            /// ordinary numerator and denominator decimals are registered here too, next to the
            /// unit references.
            /// </summary>
            static BopEntity()
            {
                BaseBopDenominatorProperty = BomView.BopEntityType.RegisterSimpleProperty("BaseBopDenominator", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FBASEBOPDENOMINATOR"});
                BaseBopNumeratorProperty = BomView.BopEntityType.RegisterSimpleProperty("BaseBopNumerator", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FBASEBOPNUMERATOR"});
                // Each complex reference here (base unit, material, unit, production line
                // location, product line) carries DbIgnoreAttribute. Its paired _Id property
                // carries the column alias, such as FBOPBASEUNITID, so the key rather than the
                // object maps to a column.
                BopBaseUnitIDProperty = BomView.BopEntityType.RegisterComplexProperty("BopBaseUnitID", BomView.UNITType, false, new DbIgnoreAttribute());
                BopBaseUnitID_IdProperty = BomView.BopEntityType.RegisterSimpleProperty("BopBaseUnitID_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FBOPBASEUNITID"});
                BopDenominatorProperty = BomView.BopEntityType.RegisterSimpleProperty("BopDenominator", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FBOPDENOMINATOR"});
                // BopDosageType is a plain string, and the numerator and denominator on either
                // side of it are separate decimals. Nothing here ties them to that type.
                BopDosageTypeProperty = BomView.BopEntityType.RegisterSimpleProperty("BopDosageType", typeof(System.String), null, false, new SimplePropertyAttribute() { Alias = "FBOPDOSAGETYPE"});
                BopMaterialIdProperty = BomView.BopEntityType.RegisterComplexProperty("BopMaterialId", BomView.MATERIALType, false, new DbIgnoreAttribute());
                BopMaterialId_IdProperty = BomView.BopEntityType.RegisterSimpleProperty("BopMaterialId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FBOPMATERIALID"});
                BopNumeratorProperty = BomView.BopEntityType.RegisterSimpleProperty("BopNumerator", typeof(System.Decimal), null, false, new SimplePropertyAttribute() { Alias = "FBOPNUMERATOR"});
                BopUnitIdProperty = BomView.BopEntityType.RegisterComplexProperty("BopUnitId", BomView.UNITType, false, new DbIgnoreAttribute());
                BopUnitId_IdProperty = BomView.BopEntityType.RegisterSimpleProperty("BopUnitId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FBOPUNITID"});
                PrdLineLocIdProperty = BomView.BopEntityType.RegisterComplexProperty("PrdLineLocId", BomView.ORMENG_PrdLiType, false, new DbIgnoreAttribute());
                PrdLineLocId_IdProperty = BomView.BopEntityType.RegisterSimpleProperty("PrdLineLocId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FPRDLINELOCID"});
                ProductLineIdProperty = BomView.BopEntityType.RegisterComplexProperty("ProductLineId", BomView.WORKCENTERType, false, new DbIgnoreAttribute());
                // The alias is FPRODUCTLINE, but the ProductLineId_Id setter passes the key
                // FProductLineId. The SetValue key and the registered alias therefore need not be
                // the same string.
                ProductLineId_IdProperty = BomView.BopEntityType.RegisterSimpleProperty("ProductLineId_Id", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FPRODUCTLINE"});
                // ReplaceGroupBop is a bare Int64, not a reference pair, so there is no complex
                // object to read for it.
                ReplaceGroupBopProperty = BomView.BopEntityType.RegisterSimpleProperty("ReplaceGroupBop", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FREPLACEGROUPBOP"});
                SeqProperty = BomView.BopEntityType.RegisterSimpleProperty("Seq", typeof(System.Int32), null, false, new SimplePropertyAttribute() { Alias = "FSeq"});
                // TreeEntryId is also a bare Int64, under FTREEENTRYID, with no complex reference
                // registered for it.
                TreeEntryIdProperty = BomView.BopEntityType.RegisterSimpleProperty("TreeEntryId", typeof(System.Int64), null, false, new SimplePropertyAttribute() { Alias = "FTREEENTRYID"});
            }

            /// <summary>
            /// 单位
            /// </summary>
            [Description("单位"), HotUpdate]
            public BomView.UNIT BopUnitId
            {
                // Read-only. Set BopUnitId_Id to change the unit.
                get { return (BomView.UNIT)BopUnitIdProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// 单位
            /// </summary>
            [Description("单位"), HotUpdate]
            public Int64 BopUnitId_Id
            {
                get { return (Int64)BopUnitId_IdProperty.GetValue(this.DataEntity); }
                // Passes the mixed-case key FBopUnitId, while the registered alias is FBOPUNITID.
                set { this.SetValue(BopUnitId_IdProperty, "FBopUnitId", DataEntity, value); }
            }
            /// <summary>
            /// 适用生产线
            /// </summary>
            [Description("适用生产线"), HotUpdate]
            public BomView.ORMENG_PrdLi PrdLineLocId
            {
                // Returns the ORMENG_PrdLi view. It has no setter; PrdLineLocId_Id is the writable
                // side.
                get { return (BomView.ORMENG_PrdLi)PrdLineLocIdProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// 适用生产线
            /// </summary>
            [Description("适用生产线"), HotUpdate]
            public Int64 PrdLineLocId_Id
            {
                get { return (Int64)PrdLineLocId_IdProperty.GetValue(this.DataEntity); }
                // Passes FPrdLineLocId as the key, while the alias is FPRDLINELOCID.
                set { this.SetValue(PrdLineLocId_IdProperty, "FPrdLineLocId", DataEntity, value); }
            }
            /// <summary>
            /// 工作中心/生产线
            /// </summary>
            [Description("工作中心/生产线"), HotUpdate]
            public BomView.WORKCENTER ProductLineId
            {
                // Returns the WORKCENTER view for the work center or production line. Change it
                // through ProductLineId_Id.
                get { return (BomView.WORKCENTER)ProductLineIdProperty.GetValue(this.DataEntity); }
            }
            /// <summary>
            /// 工作中心/生产线
            /// </summary>
            [Description("工作中心/生产线"), HotUpdate]
            public Int64 ProductLineId_Id
            {
                get { return (Int64)ProductLineId_IdProperty.GetValue(this.DataEntity); }
                // The key FProductLineId differs from the FPRODUCTLINE alias in more than case.
                set { this.SetValue(ProductLineId_IdProperty, "FProductLineId", DataEntity, value); }
            }

            /// <summary>
            /// 替代组
            /// </summary>
            [Description("替代组"), HotUpdate]
            public Int64 ReplaceGroupBop
            {
                get { return (Int64)ReplaceGroupBopProperty.GetValue(this.DataEntity); }
                // Writes the group number as given; no grouping rule is checked here.
                set { this.SetValue(ReplaceGroupBopProperty, "FReplaceGroupBop", DataEntity, value); }
            }

            /// <summary>
            /// 序号
            /// </summary>
            [Description("序号"), HotUpdate]
            public Int32 Seq
            {
                get { return (Int32)SeqProperty.GetValue(this.DataEntity); }
                // Same direct write as EntryBOMCOBY.Seq, with no SetValue call and no field key.
                set { SeqProperty.SetValue(this.DataEntity, value); }
            }

            /// <summary>
            /// 工艺BOM
            /// </summary>
            [Description("工艺BOM"), HotUpdate]
            public Int64 TreeEntryId
            {
                get { return (Int64)TreeEntryIdProperty.GetValue(this.DataEntity); }
                // Passes FTreeEntryId as the key, while the alias registered in the static
                // constructor is FTREEENTRYID.
                set { this.SetValue(TreeEntryIdProperty, "FTreeEntryId", DataEntity, value); }
            }

        }
    }
}
