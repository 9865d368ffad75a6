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
            /// The Id maps to the column FID, and the SimplePropertyAttribute(true) flag sets it
            /// apart from the other properties.
            /// </summary>
            public static readonly DynamicProperty IdProperty = RegisterProperty("Id", typeof(System.Int64), BomView.BOS_FLEXVALUEType, false, new SimplePropertyAttribute(true) { Alias = "FID"});

            public BOS_FLEXVALUE(DynamicObject obj) : base(obj) { }

            public static implicit operator BomView.BOS_FLEXVALUE(DynamicObject obj)
            {
                // A null record converts to a null view, so callers must check for null rather
                // than expect an empty wrapper.
                return obj == null ? null : new BomView.BOS_FLEXVALUE(obj);
            }
            /// <summary>
            /// ID
            /// </summary>
            [Description("ID"), HotUpdate]
            public Int64 Id
            {
                // Read-only. The Id can only be read here, and the unboxing cast throws if the
                // stored value is not an Int64.
                get { return (Int64)this.GetValue(IdProperty); }
            }
        }

        /// <summary>
        /// BOSINFO
        /// </summary>
        [Description("BOSINFO"), HotUpdate]
        public partial class BOS_FLEXVALUE_SELECT : NameNumberView
        {
            /// <summary>
            /// Unlike BOS_FLEXVALUE, this Id maps to FEntryID and not to FID.
            /// </summary>
            public static readonly DynamicProperty IdProperty = RegisterProperty("Id", typeof(System.Int64), BomView.BOS_FLEXVALUE_SELECTType, false, new SimplePropertyAttribute(true) { Alias = "FEntryID"});

            public BOS_FLEXVALUE_SELECT(DynamicObject obj) : base(obj) { }

            public static implicit operator BomView.BOS_FLEXVALUE_SELECT(DynamicObject obj)
            {
                // A null record converts to a null view.
                return obj == null ? null : new BomView.BOS_FLEXVALUE_SELECT(obj);
            }
            /// <summary>
            /// ID
            /// </summary>
            [Description("ID"), HotUpdate]
            public Int64 Id
            {
                get { return (Int64)this.GetValue(IdProperty); }
            }
        }

        /// <summary>
        /// 工序计划信息
        /// </summary>
        [Description("工序计划信息"), HotUpdate]
        public partial class ENG_PROCESS : NameNumberMasterIdView
        {
            public static readonly DynamicProperty IdProperty = RegisterProperty("Id", typeof(System.Int64), BomView.ENG_PROCESSType, false, new SimplePropertyAttribute(true) { Alias = "FID"});

            public ENG_PROCESS(DynamicObject obj) : base(obj) { }

            public static implicit operator BomView.ENG_PROCESS(DynamicObject obj)
            {
                // A null record converts to a null view.
                return obj == null ? null : new BomView.ENG_PROCESS(obj);
            }
            /// <summary>
            /// 内码
            /// </summary>
            [Description("内码"), HotUpdate]
            public Int64 Id
            {
                get { return (Int64)this.GetValue(IdProperty); }
            }
        }

        /// <summary>
        /// 工艺路线
        /// </summary>
        [Description("工艺路线"), HotUpdate]
        public partial class EntryBOMCOBY : IdView
        {

            /// <summary>
            /// Each reference property is paired with an *_Id property that holds its column alias.
            /// The reference itself registers no alias.
            /// </summary>
            public static readonly DynamicProperty AuxPropIdProperty = RegisterProperty("AuxPropId", typeof(BomView.BD_FLEXSITEMDETAILV), BomView.EntryBOMCOBYType, false);
            public static readonly DynamicProperty AuxPropId_IdProperty = RegisterProperty("AuxPropId_Id", typeof(System.Int64), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FAuxPropIdCoby"});
            public static readonly DynamicProperty BaseQtyCobyProperty = RegisterProperty("BaseQtyCoby", typeof(System.Decimal), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FBaseQtyCoby"});
            public static readonly DynamicProperty BaseUnitIdCobyProperty = RegisterProperty("BaseUnitIdCoby", typeof(BomView.UNIT), BomView.EntryBOMCOBYType, false);
            public static readonly DynamicProperty BaseUnitIdCoby_IdProperty = RegisterProperty("BaseUnitIdCoby_Id", typeof(System.Int64), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FBaseUnitIdCoby"});
            public static readonly DynamicProperty COBYTYPEProperty = RegisterProperty("COBYTYPE", typeof(System.String), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FCOBYTYPE"});
            public static readonly DynamicProperty COSTRATECOBYProperty = RegisterProperty("COSTRATECOBY", typeof(System.Decimal), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FCOSTRATECOBY"});
            public static readonly DynamicProperty EFFECTDATECOBYProperty = RegisterProperty("EFFECTDATECOBY", typeof(System.DateTime?), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FEFFECTDATECOBY"});
            public static readonly DynamicProperty EXPIREDATECOBYProperty = RegisterProperty("EXPIREDATECOBY", typeof(System.DateTime?), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FEXPIREDATECOBY"});
            public static readonly DynamicProperty MATERIALIDCOBYProperty = RegisterProperty("MATERIALIDCOBY", typeof(BomView.MATERIAL), BomView.EntryBOMCOBYType, false);
            public static readonly DynamicProperty MATERIALIDCOBY_IdProperty = RegisterProperty("MATERIALIDCOBY_Id", typeof(System.Int64), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FMATERIALIDCOBY"});
            public static readonly DynamicProperty NOTECOBYProperty = RegisterProperty("NOTECOBY", typeof(System.String), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FNOTECOBY"});
            public static readonly DynamicProperty OutPutOptQueueProperty = RegisterProperty("OutPutOptQueue", typeof(System.String), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FOutPutOptQueue"});
            public static readonly DynamicProperty PPROCESSIDProperty = RegisterProperty("PPROCESSID", typeof(System.String), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FPPROCESSID"});
            public static readonly DynamicProperty QTYCOBYProperty = RegisterProperty("QTYCOBY", typeof(System.Decimal), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FQTYCOBY"});
            public static readonly DynamicProperty SeqProperty = RegisterProperty("Seq", typeof(System.Int32), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FSeq"});
            public static readonly DynamicProperty TASKIDCOBYProperty = RegisterProperty("TASKIDCOBY", typeof(BomView.ENG_PROCESS), BomView.EntryBOMCOBYType, false);
            public static readonly DynamicProperty TASKIDCOBY_IdProperty = RegisterProperty("TASKIDCOBY_Id", typeof(System.Int64), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FTASKIDCOBY"});
            public static readonly DynamicProperty UNITIDCOBYProperty = RegisterProperty("UNITIDCOBY", typeof(BomView.UNIT), BomView.EntryBOMCOBYType, false);
            public static readonly DynamicProperty UNITIDCOBY_IdProperty = RegisterProperty("UNITIDCOBY_Id", typeof(System.Int64), BomView.EntryBOMCOBYType, false, new SimplePropertyAttribute() { Alias = "FUNITIDCOBY"});

            public EntryBOMCOBY(DynamicObject obj) : base(obj) { }

            /// <summary>
            /// This overload also binds the form model, which the implicit conversion does not
            /// supply.
            /// </summary>
            public EntryBOMCOBY(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

            public static implicit operator BomView.EntryBOMCOBY(DynamicObject obj)
            {
                // A null record converts to a null view. The model-aware constructor is never used
                // by this conversion.
                return obj == null ? null : new BomView.EntryBOMCOBY(obj);
            }
            /// <summary>
            /// 辅助属性
            /// </summary>
            [Description("辅助属性"), HotUpdate]
            public BomView.BD_FLEXSITEMDETAILV AuxPropId
            {
                get { return (BomView.BD_FLEXSITEMDETAILV)this.GetValue(AuxPropIdProperty); }
                // The view is unwrapped to its DataEntity before storing, because the property
                // holds raw DynamicObjects and not view wrappers. A null value clears the
                // reference.
                set { AuxPropIdProperty.SetValue(this.DataEntity, value == null ? null : ((DynamicObjectView)value).DataEntity); }
            }
            /// <summary>
            /// AuxPropId_Id
            /// </summary>
            [Description("AuxPropId_Id"), HotUpdate]
            public Int64 AuxPropId_Id
            {
                get { return (Int64)this.GetValue(AuxPropId_IdProperty); }
                // The key given here must equal the alias "FAuxPropIdCoby" registered for
                // AuxPropId_IdProperty. Each keyed setter in this class passes its own alias in
                // the same way, so a renamed column has to be changed in both places.
                set { this.SetValue(AuxPropId_IdProperty, "FAuxPropIdCoby", DataEntity, value); }
            }

            /// <summary>
            /// 基本数量
            /// </summary>
            [Description("基本数量"), HotUpdate]
            public Decimal BaseQtyCoby
            {
                get { return (Decimal)this.GetValue(BaseQtyCobyProperty); }
                set { this.SetValue(BaseQtyCobyProperty, "FBaseQtyCoby", DataEntity, value); }
            }
            /// <summary>
            /// 基本单位
            /// </summary>
            [Description("基本单位"), HotUpdate]
            public BomView.UNIT BaseUnitIdCoby
            {
                // Read-only reference. Change the unit by setting BaseUnitIdCoby_Id, and the
                // reference is then resolved from that key.
                get { return (BomView.UNIT)this.GetValue(BaseUnitIdCobyProperty); }
            }
            /// <summary>
            /// BaseUnitIdCoby_Id
            /// </summary>
            [Description("BaseUnitIdCoby_Id"), HotUpdate]
            public Int64 BaseUnitIdCoby_Id
            {
                get { return (Int64)this.GetValue(BaseUnitIdCoby_IdProperty); }
                set { this.SetValue(BaseUnitIdCoby_IdProperty, "FBaseUnitIdCoby", DataEntity, value); }
            }

            /// <summary>
            /// 联副产品类型
            /// </summary>
            [Description("联副产品类型"), HotUpdate]
            public String COBYTYPE
            {
                get { return (String)this.GetValue(COBYTYPEProperty); }
                set { this.SetValue(COBYTYPEProperty, "FCOBYTYPE", DataEntity, value); }
            }

            /// <summary>
            /// 分配率
            /// </summary>
            [Description("分配率"), HotUpdate]
            public Decimal COSTRATECOBY
            {
                get { return (Decimal)this.GetValue(COSTRATECOBYProperty); }
                set { this.SetValue(COSTRATECOBYProperty, "FCOSTRATECOBY", DataEntity, value); }
            }

            /// <summary>
            /// 生效日期
            /// </summary>
            [Description("生效日期"), HotUpdate]
            public DateTime? EFFECTDATECOBY
            {
                // The date is nullable, so an empty effective date comes back as null rather than
                // as a default DateTime.
                get { return (DateTime?)this.GetValue(EFFECTDATECOBYProperty); }
                set { this.SetValue(EFFECTDATECOBYProperty, "FEFFECTDATECOBY", DataEntity, value); }
            }

            /// <summary>
            /// 失效日期
            /// </summary>
            [Description("失效日期"), HotUpdate]
            public DateTime? EXPIREDATECOBY
            {
                // The date is nullable, so an empty expiry date comes back as null.
                get { return (DateTime?)this.GetValue(EXPIREDATECOBYProperty); }
                set { this.SetValue(EXPIREDATECOBYProperty, "FEXPIREDATECOBY", DataEntity, value); }
            }
            /// <summary>
            /// 联副产品
            /// </summary>
            [Description("联副产品"), HotUpdate]
            public BomView.MATERIAL MATERIALIDCOBY
            {
                // Read-only reference. Set MATERIALIDCOBY_Id to change the stored material.
                get { return (BomView.MATERIAL)this.GetValue(MATERIALIDCOBYProperty); }
            }
            /// <summary>
            /// MATERIALIDCOBY_Id
            /// </summary>
            [Description("MATERIALIDCOBY_Id"), HotUpdate]
            public Int64 MATERIALIDCOBY_Id
            {
                get { return (Int64)this.GetValue(MATERIALIDCOBY_IdProperty); }
                set { this.SetValue(MATERIALIDCOBY_IdProperty, "FMATERIALIDCOBY", DataEntity, value); }
            }
            /// <summary>
            /// 备注
            /// </summary>
            [Description("备注"), HotUpdate]
            public String NOTECOBY
            {
                get { return (String)this.GetValue(NOTECOBYProperty); }
                set { this.SetValue(NOTECOBYProperty, "FNOTECOBY", DataEntity, value); }
            }
            /// <summary>
            /// OutPutOptQueue
            /// </summary>
            [Description("OutPutOptQueue"), HotUpdate]
            public String OutPutOptQueue
            {
                get { return (String)this.GetValue(OutPutOptQueueProperty); }
                set { this.SetValue(OutPutOptQueueProperty, "FOutPutOptQueue", DataEntity, value); }
            }
            /// <summary>
            /// PPROCESSID
            /// </summary>
            [Description("PPROCESSID"), HotUpdate]
            public String PPROCESSID
            {
                get { return (String)this.GetValue(PPROCESSIDProperty); }
                set { this.SetValue(PPROCESSIDProperty, "FPPROCESSID", DataEntity, value); }
            }

            /// <summary>
            /// 数量
            /// </summary>
            [Description("数量"), HotUpdate]
            public Decimal QTYCOBY
            {
                get { return (Decimal)this.GetValue(QTYCOBYProperty); }
                set { this.SetValue(QTYCOBYProperty, "FQTYCOBY", DataEntity, value); }
            }

            /// <summary>
            /// 序号
            /// </summary>
            [Description("序号"), HotUpdate]
            public Int32 Seq
            {
                get { return (Int32)this.GetValue(SeqProperty); }
                // Seq is written straight to the property, unlike the other setters, so no field
                // key goes with the write.
                set { SeqProperty.SetValue(this.DataEntity, value); }
            }
            /// <summary>
            /// 工序
            /// </summary>
            [Description("工序"), HotUpdate]
            public BomView.ENG_PROCESS TASKIDCOBY
            {
                // Read-only reference. Set TASKIDCOBY_Id to change the stored process.
                get { return (BomView.ENG_PROCESS)this.GetValue(TASKIDCOBYProperty); }
            }
            /// <summary>
            /// TASKIDCOBY_Id
            /// </summary>
            [Description("TASKIDCOBY_Id"), HotUpdate]
            public Int64 TASKIDCOBY_Id
            {
                get { return (Int64)this.GetValue(TASKIDCOBY_IdProperty); }
                set { this.SetValue(TASKIDCOBY_IdProperty, "FTASKIDCOBY", DataEntity, value); }
            }
            /// <summary>
            /// 单位
            /// </summary>
            [Description("单位"), HotUpdate]
            public BomView.UNIT UNITIDCOBY
            {
                // Read-only reference. Set UNITIDCOBY_Id to change the stored unit.
                get { return (BomView.UNIT)this.GetValue(UNITIDCOBYProperty); }
            }
            /// <summary>
            /// UNITIDCOBY_Id
            /// </summary>
            [Description("UNITIDCOBY_Id"), HotUpdate]
            public Int64 UNITIDCOBY_Id
            {
                get { return (Int64)this.GetValue(UNITIDCOBY_IdProperty); }
                set { this.SetValue(UNITIDCOBY_IdProperty, "FUNITIDCOBY", DataEntity, value); }
            }

        }

        /// <summary>
        /// 工艺BOM
        /// </summary>
        public partial class BopEntity : IdView
        {
            static BopEntity()
            {
                // Only BopEntity registers its properties in a static constructor. Each *Property
                // field must be assigned there before any accessor reads it, so a new property
                // needs a registration line here as well as a declaration.
                BaseBopDenominatorProperty = RegisterProperty("BaseBopDenominator", typeof(System.Decimal), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBASEBOPDENOMINATOR"});
                BaseBopNumeratorProperty = RegisterProperty("BaseBopNumerator", typeof(System.Decimal), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBASEBOPNUMERATOR"});
                // Reference properties in this block carry DbIgnoreAttribute and no column alias,
                // so only the matching *_Id property maps to a column. Set the *_Id value to
                // change the stored key, because the reference objects are read-only here.
                BopBaseUnitIDProperty = RegisterProperty("BopBaseUnitID", typeof(BomView.UNIT), BomView.BopEntityType, false, new DbIgnoreAttribute());
                BopBaseUnitID_IdProperty = RegisterProperty("BopBaseUnitID_Id", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBOPBASEUNITID"});
                BopDenominatorProperty = RegisterProperty("BopDenominator", typeof(System.Decimal), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBOPDENOMINATOR"});
                BopDosageTypeProperty = RegisterProperty("BopDosageType", typeof(System.String), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBOPDOSAGETYPE"});
                BopMaterialIdProperty = RegisterProperty("BopMaterialId", typeof(BomView.MATERIAL), BomView.BopEntityType, false, new DbIgnoreAttribute());
                BopMaterialId_IdProperty = RegisterProperty("BopMaterialId_Id", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBOPMATERIALID"});
                BopNumeratorProperty = RegisterProperty("BopNumerator", typeof(System.Decimal), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBOPNUMERATOR"});
                BopUnitIdProperty = RegisterProperty("BopUnitId", typeof(BomView.UNIT), BomView.BopEntityType, false, new DbIgnoreAttribute());
                BopUnitId_IdProperty = RegisterProperty("BopUnitId_Id", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FBOPUNITID"});
                PrdLineLocIdProperty = RegisterProperty("PrdLineLocId", typeof(BomView.ORMENG_PrdLi), BomView.BopEntityType, false, new DbIgnoreAttribute());
                PrdLineLocId_IdProperty = RegisterProperty("PrdLineLocId_Id", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FPRDLINELOCID"});
                ProductLineIdProperty = RegisterProperty("ProductLineId", typeof(BomView.WORKCENTER), BomView.BopEntityType, false, new DbIgnoreAttribute());
                ProductLineId_IdProperty = RegisterProperty("ProductLineId_Id", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FPRODUCTLINE"});
                ReplaceGroupBopProperty = RegisterProperty("ReplaceGroupBop", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FREPLACEGROUPBOP"});
                SeqProperty = RegisterProperty("Seq", typeof(System.Int32), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FSeq"});
                TreeEntryIdProperty = RegisterProperty("TreeEntryId", typeof(System.Int64), BomView.BopEntityType, false, new SimplePropertyAttribute() { Alias = "FTREEENTRYID"});
            }

            /// <summary>
            /// 单位
            /// </summary>
            [Description("单位"), HotUpdate]
            public BomView.UNIT BopUnitId
            {
                get { return (BomView.UNIT)this.GetValue(BopUnitIdProperty); }
            }
            /// <summary>
            /// 单位
            /// </summary>
            [Description("单位"), HotUpdate]
            public Int64 BopUnitId_Id
            {
                get { return (Int64)this.GetValue(BopUnitId_IdProperty); }
                // The key passed to SetValue is "FBopUnitId", but the registered alias is
                // "FBOPUNITID". The two differ only in letter case, so any comparison of this key
                // with the alias has to ignore case, or the write will target a field the model
                // does not list.
                set { this.SetValue(BopUnitId_IdProperty, "FBopUnitId", DataEntity, value); }
            }
            /// <summary>
            /// 适用生产线
            /// </summary>
            [Description("适用生产线"), HotUpdate]
            public BomView.ORMENG_PrdLi PrdLineLocId
            {
                get { return (BomView.ORMENG_PrdLi)this.GetValue(PrdLineLocIdProperty); }
            }
            /// <summary>
            /// 适用生产线
            /// </summary>
            [Description("适用生产线"), HotUpdate]
            public Int64 PrdLineLocId_Id
            {
                get { return (Int64)this.GetValue(PrdLineLocId_IdProperty); }
                // The key passed here is "FPrdLineLocId" while the alias is "FPRDLINELOCID". These
                // match only if keys are compared without regard to case.
                set { this.SetValue(PrdLineLocId_IdProperty, "FPrdLineLocId", DataEntity, value); }
            }
            /// <summary>
            /// 工作中心/生产线
            /// </summary>
            [Description("工作中心/生产线"), HotUpdate]
            public BomView.WORKCENTER ProductLineId
            {
                get { return (BomView.WORKCENTER)this.GetValue(ProductLineIdProperty); }
            }
            /// <summary>
            /// 工作中心/生产线
            /// </summary>
            [Description("工作中心/生产线"), HotUpdate]
            public Int64 ProductLineId_Id
            {
                get { return (Int64)this.GetValue(ProductLineId_IdProperty); }
                // The key passed here is "FProductLineId", but the alias registered for this
                // property is "FPRODUCTLINE". The two are different names, not just a difference
                // in letter case, so keep them in step with the form's field key whenever either
                // one is renamed.
                set { this.SetValue(ProductLineId_IdProperty, "FProductLineId", DataEntity, value); }
            }

            /// <summary>
            /// 替代组
            /// </summary>
            [Description("替代组"), HotUpdate]
            public Int64 ReplaceGroupBop
            {
                get { return (Int64)this.GetValue(ReplaceGroupBopProperty); }
                // The key passed here is "FReplaceGroupBop" while the alias is "FREPLACEGROUPBOP".
                // These match only if keys are compared without regard to case.
                set { this.SetValue(ReplaceGroupBopProperty, "FReplaceGroupBop", DataEntity, value); }
            }

            /// <summary>
            /// 序号
            /// </summary>
            [Description("序号"), HotUpdate]
            public Int32 Seq
            {
                get { return (Int32)this.GetValue(SeqProperty); }
                // Seq is written straight to the property and skips the keyed SetValue path.
                // Setting it therefore raises none of the field-key handling that the other
                // setters pass through.
                set { SeqProperty.SetValue(this.DataEntity, value); }
            }

            /// <summary>
            /// 工艺BOM
            /// </summary>
            [Description("工艺BOM"), HotUpdate]
            public Int64 TreeEntryId
            {
                get { return (Int64)this.GetValue(TreeEntryIdProperty); }
                // The key passed here is "FTreeEntryId" while the alias is "FTREEENTRYID". These
                // match only if keys are compared without regard to case.
                set { this.SetValue(TreeEntryIdProperty, "FTreeEntryId", DataEntity, value); }
            }

        }
    }
}
