/*
 * Exposes a material record's production settings, held in a dynamic, metadata-driven entity, as
 * typed properties. Every getter reads its value from the wrapped DataEntity through one of the
 * static DynamicProperty fields and casts it to the property's type. Those fields must therefore
 * be set before any accessor runs, because calling GetValue on a null field throws. Scalar and id
 * setters go through the inherited SetValue helper, together with the field key such as
 * "FBOMUnitId". Most reference fields come as a pair that shares one key: a read-only typed view
 * and a writable long id. PickBinId is the exception, since its view has a setter too. An implicit
 * operator turns a raw DynamicObject into this view.
 */
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial  class MaterialView : Kingdee.BOS.Core.Util.NameNumberMasterIdView
    {
        /// <summary>
        /// _MaterialProduce
        /// </summary>
        public partial class MaterialProduce : Kingdee.BOS.Core.Util.IdView
        {
    
            /// <summary>
            /// 倒冲时机
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BKFLTimeProperty;
            /// <summary>
            /// BOM单位
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BOMUnitIdProperty;
            /// <summary>
            /// BOM单位
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BOMUnitId_IdProperty;
            /// <summary>
            /// BOM换算率-分子
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BOMURNomProperty;
            /// <summary>
            /// BOM换算率-分母
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BOMURNumProperty;
            /// <summary>
            /// 消耗波动率
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ConsumVolatilityProperty;
            /// <summary>
            /// 默认工艺
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty DefaultRoutingProperty;
            /// <summary>
            /// 默认工艺
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty DefaultRouting_IdProperty;
            /// <summary>
            /// 完工入库超收率(%)
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FinishReceiptOverRateProperty;
            /// <summary>
            /// 完工入库欠收率(%)
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FinishReceiptShortRateProperty;
            /// <summary>
            /// 是否Coby件
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsCobyProperty;
            /// <summary>
            /// 是否齐套件
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsCompleteSetProperty;
            /// <summary>
            /// 是否齐备套件
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsKittingProperty;
            /// <summary>
            /// 可为主产品
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsMainPrdProperty;
            /// <summary>
            /// 领料方式
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IssueTypeProperty;
            /// <summary>
            /// 最小发料批量
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty MinIssueQtyProperty;
            /// <summary>
            /// 超发控制方式
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty OverControlModeProperty;
            /// <summary>
            /// 单台标准加工时间(小时)
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PerUnitStandHourProperty;
            /// <summary>
            /// 默认发料仓位
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PickBinIdProperty;
            /// <summary>
            /// 默认发料仓位
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PickBinId_IdProperty;
            /// <summary>
            /// Unlike its neighbours, this field has no label. It is the metadata handle for the
            /// FPickStockId reference, which PickStockId reads to get the related stock entity as a
            /// DynamicObject.
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PickStockIdProperty;
            /// <summary>
            /// Handle for the long key of the same FPickStockId reference. PickStockId_Id reads
            /// through it, and its setter passes it to SetValue with the key "FPickStockId". That
            /// setter is the only way this class offers to change the pick stock.
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PickStockId_IdProperty;
            /// <summary>
            /// 产品单位换算率-分子
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PrdURNomProperty;
            /// <summary>
            /// 产品单位换算率-分母
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty PrdURNumProperty;
            /// <summary>
            /// 生产计量单位
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ProduceUnitIdProperty;
            /// <summary>
            /// 生产计量单位
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ProduceUnitId_IdProperty;
            /// <summary>
            /// 人工准备时间
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StdLaborPrePareTimeProperty;
            /// <summary>
            /// 人工加工时间
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StdLaborProcessTimeProperty;
            /// <summary>
            /// __机调准备时间
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StdMachinePrepareTimeProperty;
            /// <summary>
            /// __机器加工时间
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StdMachineProcessTimeProperty;
            /// <summary>
            /// 默认生产车间
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty WorkShopIdProperty;
            /// <summary>
            /// 默认生产车间
            /// </summary>
            public static readonly global::Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty WorkShopId_IdProperty;
    
            /// <summary>
            /// Wraps an existing entity object without a form model. Every accessor below then
            /// reads and writes that object through the inherited DataEntity.
            /// </summary>
            public MaterialProduce(DynamicObject obj) : base(obj) { }
    
            /// <summary>
            /// Variant that also hands a form model to the base class along with the entity. The
            /// accessors in this class use only DataEntity and SetValue.
            /// </summary>
            public MaterialProduce(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }
    
            /// <summary>
            /// Lets a DynamicObject, such as a value read from a sub-entity property, be assigned
            /// straight to a MaterialProduce variable or returned where one is expected.
            /// </summary>
            public static implicit operator MaterialView.MaterialProduce(DynamicObject obj)
            {
                // Each non-null conversion builds a new wrapper. Converting the same object twice
                // gives two distinct views over one entity, so reference equality between such
                // views does not show they share data.
                if (obj != null)
                    return new MaterialView.MaterialProduce(obj);
                // A null entity maps to a null view rather than a wrapper around null. Callers
                // must test the result before reading any property, or the first access throws.
                return null;
            }
            /// <summary>
            /// 倒冲时机 (字段标识:FBKFLTime)
            /// </summary>
            public string BKFLTime
            {
                get
                { 
                   // The (string) cast passes a null value through as null, so an unset BKFLTime
                   // reads as null instead of throwing.
                   return (string)BKFLTimeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes through the inherited SetValue with the property handle and the field
                    // key "FBKFLTime". Every scalar setter below repeats this pattern with its own
                    // handle and key string.
                    this.SetValue(BKFLTimeProperty, "FBKFLTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// BOM单位 (字段标识:FBOMUnitId)
            /// </summary>
            public MaterialView.UNIT BOMUnitId
            {
                get
                { 
                   // The reference is first read as a raw DynamicObject. A stored value of another
                   // type makes this cast throw InvalidCastException, while null passes through
                   // unchanged.
                   DynamicObject dataEntity= (DynamicObject)BOMUnitIdProperty.GetValue(this.DataEntity);
                   // Casts to the typed UNIT view. BOMUnitId has no setter, so the unit is changed
                   // through BOMUnitId_Id, which uses the same key "FBOMUnitId".
                   return (MaterialView.UNIT)dataEntity;
                }
            }
            /// <summary>
            /// BOM单位 (字段标识:FBOMUnitId)
            /// </summary>
            public long BOMUnitId_Id
            {
                get
                { 
                   // Unboxing to long needs a boxed long in the entity. A null value throws
                   // NullReferenceException, and a boxed int throws InvalidCastException instead
                   // of widening.
                   return (long)BOMUnitId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Sets the id under the key "FBOMUnitId", which is also the key of the
                    // BOMUnitId view. This setter passes only the id handle and the key, not
                    // BOMUnitIdProperty.
                    this.SetValue(BOMUnitId_IdProperty, "FBOMUnitId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// BOM换算率-分子 (字段标识:FBOMURNom)
            /// </summary>
            public decimal BOMURNom
            {
                get
                { 
                   // Like every decimal getter here, this unboxing cast needs a boxed decimal. A
                   // null value or a boxed double or int throws instead of converting.
                   return (decimal)BOMURNomProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(BOMURNomProperty, "FBOMURNom", this.DataEntity, value);
                }
            }
            /// <summary>
            /// BOM换算率-分母 (字段标识:FBOMURNum)
            /// </summary>
            public decimal BOMURNum
            {
                get
                { 
                   // BOMURNum is the denominator of the BOM conversion pair and is stored apart
                   // from the numerator in BOMURNom. The two are read and written independently,
                   // and this class applies no range check or pairing to either value.
                   return (decimal)BOMURNumProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(BOMURNumProperty, "FBOMURNum", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 消耗波动率 (字段标识:FConsumVolatility)
            /// </summary>
            public decimal ConsumVolatility
            {
                get
                { 
                   return (decimal)ConsumVolatilityProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(ConsumVolatilityProperty, "FConsumVolatility", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 默认工艺 (字段标识:FDefaultRouting)
            /// </summary>
            public MaterialView.ENG_ROUTE DefaultRouting
            {
                get
                { 
                   DynamicObject dataEntity= (DynamicObject)DefaultRoutingProperty.GetValue(this.DataEntity);
                   // Same two-step read as BOMUnitId: a raw DynamicObject, then a cast to the
                   // ENG_ROUTE view. The routing has no setter here.
                   return (MaterialView.ENG_ROUTE)dataEntity;
                }
            }
            /// <summary>
            /// 默认工艺 (字段标识:FDefaultRouting)
            /// </summary>
            public long DefaultRouting_Id
            {
                get
                { 
                   return (long)DefaultRouting_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The only write path for the default routing, keyed "FDefaultRouting" like
                    // the DefaultRouting view above.
                    this.SetValue(DefaultRouting_IdProperty, "FDefaultRouting", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 完工入库超收率(%) (字段标识:FFinishReceiptOverRate)
            /// </summary>
            public decimal FinishReceiptOverRate
            {
                get
                { 
                   // The getter applies no scaling to this percentage and returns the stored
                   // decimal unchanged.
                   return (decimal)FinishReceiptOverRateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(FinishReceiptOverRateProperty, "FFinishReceiptOverRate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 完工入库欠收率(%) (字段标识:FFinishReceiptShortRate)
            /// </summary>
            public decimal FinishReceiptShortRate
            {
                get
                { 
                   return (decimal)FinishReceiptShortRateProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(FinishReceiptShortRateProperty, "FFinishReceiptShortRate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 是否Coby件 (字段标识:FIsCoby)
            /// </summary>
            public bool IsCoby
            {
                get
                { 
                   // Unboxing to bool throws on null, so each flag getter expects the entity to
                   // hold an actual true or false.
                   return (bool)IsCobyProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(IsCobyProperty, "FIsCoby", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 是否齐套件 (字段标识:FIsCompleteSet)
            /// </summary>
            public bool IsCompleteSet
            {
                get
                { 
                   return (bool)IsCompleteSetProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(IsCompleteSetProperty, "FIsCompleteSet", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 是否齐备套件 (字段标识:FIsKitting)
            /// </summary>
            public bool IsKitting
            {
                get
                { 
                   return (bool)IsKittingProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(IsKittingProperty, "FIsKitting", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 可为主产品 (字段标识:FIsMainPrd)
            /// </summary>
            public bool IsMainPrd
            {
                get
                { 
                   return (bool)IsMainPrdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(IsMainPrdProperty, "FIsMainPrd", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 领料方式 (字段标识:FIssueType)
            /// </summary>
            public string IssueType
            {
                get
                { 
                   // IssueType is kept as a string code. The getter returns it unchanged, or null
                   // if it is unset, and this class checks no allowed values.
                   return (string)IssueTypeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(IssueTypeProperty, "FIssueType", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 最小发料批量 (字段标识:FMinIssueQty)
            /// </summary>
            public decimal MinIssueQty
            {
                get
                { 
                   return (decimal)MinIssueQtyProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(MinIssueQtyProperty, "FMinIssueQty", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 超发控制方式 (字段标识:FOverControlMode)
            /// </summary>
            public string OverControlMode
            {
                get
                { 
                   return (string)OverControlModeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(OverControlModeProperty, "FOverControlMode", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 单台标准加工时间(小时) (字段标识:FPerUnitStandHour)
            /// </summary>
            public decimal PerUnitStandHour
            {
                get
                { 
                   // Hours per unit held as a plain decimal. Nothing in this class ties it to the
                   // four standard-time fields below.
                   return (decimal)PerUnitStandHourProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PerUnitStandHourProperty, "FPerUnitStandHour", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 默认发料仓位 (字段标识:FPickBinId)
            /// </summary>
            public MaterialView.BD_FLEXVALUESDETAIL PickBinId
            {
                get
                { 
                   // Read side of the only reference in this class whose view is writable. The raw
                   // DynamicObject is fetched from PickBinIdProperty before the cast to
                   // BD_FLEXVALUESDETAIL.
                   DynamicObject dataEntity= (DynamicObject)PickBinIdProperty.GetValue(this.DataEntity);
                   return (MaterialView.BD_FLEXVALUESDETAIL)dataEntity;
                }
                set
                {
                   // Assigning null clears the reference. Otherwise the value is cast to
                   // DynamicObjectView, and its DataEntity is stored rather than the view. This
                   // write goes straight to PickBinIdProperty, skips the keyed SetValue helper the
                   // other setters use, and leaves PickBinId_IdProperty untouched.
                   PickBinIdProperty.SetValue(this.DataEntity,value==null?null:((Kingdee.BOS.Orm.DataEntity.DynamicObjectView)value).DataEntity);
                }
            }
            /// <summary>
            /// 默认发料仓位 (字段标识:FPickBinId)
            /// </summary>
            public long PickBinId_Id
            {
                get
                { 
                   return (long)PickBinId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PickBinId_IdProperty, "FPickBinId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// _ (字段标识:FPickStockId)
            /// </summary>
            public MaterialView.BD_Stock PickStockId
            {
                get
                { 
                   // Same read pattern as BOMUnitId: a raw DynamicObject, then a cast to the
                   // BD_Stock view. There is no setter, so PickStockId_Id is the way to change the
                   // stock.
                   DynamicObject dataEntity= (DynamicObject)PickStockIdProperty.GetValue(this.DataEntity);
                   return (MaterialView.BD_Stock)dataEntity;
                }
            }
            /// <summary>
            /// _ (字段标识:FPickStockId)
            /// </summary>
            public long PickStockId_Id
            {
                get
                { 
                   // Reads the stock id as a boxed long. The entity must hold a long here, even
                   // when the id is unset, for this cast to succeed.
                   return (long)PickStockId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PickStockId_IdProperty, "FPickStockId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 产品单位换算率-分子 (字段标识:FPrdURNom)
            /// </summary>
            public decimal PrdURNom
            {
                get
                { 
                   return (decimal)PrdURNomProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PrdURNomProperty, "FPrdURNom", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 产品单位换算率-分母 (字段标识:FPrdURNum)
            /// </summary>
            public decimal PrdURNum
            {
                get
                { 
                   return (decimal)PrdURNumProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(PrdURNumProperty, "FPrdURNum", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 生产计量单位 (字段标识:FProduceUnitId)
            /// </summary>
            public MaterialView.UNIT ProduceUnitId
            {
                get
                { 
                   // Reads the production unit as a raw entity and casts it to UNIT, the same view
                   // type BOMUnitId uses. It goes through its own handle, ProduceUnitIdProperty,
                   // and its own key, "FProduceUnitId".
                   DynamicObject dataEntity= (DynamicObject)ProduceUnitIdProperty.GetValue(this.DataEntity);
                   return (MaterialView.UNIT)dataEntity;
                }
            }
            /// <summary>
            /// 生产计量单位 (字段标识:FProduceUnitId)
            /// </summary>
            public long ProduceUnitId_Id
            {
                get
                { 
                   return (long)ProduceUnitId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The key "FProduceUnitId" ties this id to the ProduceUnitId view above. This
                    // setter is the only way this class changes the production unit.
                    this.SetValue(ProduceUnitId_IdProperty, "FProduceUnitId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 人工准备时间 (字段标识:FStdLaborPrePareTime)
            /// </summary>
            public decimal StdLaborPrePareTime
            {
                get
                { 
                   // The four standard-time fields (labor and machine, preparation and processing)
                   // are independent decimals. Nothing here sums them or relates them to
                   // PerUnitStandHour.
                   return (decimal)StdLaborPrePareTimeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(StdLaborPrePareTimeProperty, "FStdLaborPrePareTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 人工加工时间 (字段标识:FStdLaborProcessTime)
            /// </summary>
            public decimal StdLaborProcessTime
            {
                get
                { 
                   return (decimal)StdLaborProcessTimeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(StdLaborProcessTimeProperty, "FStdLaborProcessTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// __机调准备时间 (字段标识:FStdMachinePrepareTime)
            /// </summary>
            public decimal StdMachinePrepareTime
            {
                get
                { 
                   return (decimal)StdMachinePrepareTimeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(StdMachinePrepareTimeProperty, "FStdMachinePrepareTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// __机器加工时间 (字段标识:FStdMachineProcessTime)
            /// </summary>
            public decimal StdMachineProcessTime
            {
                get
                { 
                   return (decimal)StdMachineProcessTimeProperty.GetValue(this.DataEntity);
                }
                set
                {
                    this.SetValue(StdMachineProcessTimeProperty, "FStdMachineProcessTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// 默认生产车间 (字段标识:FWorkShopId)
            /// </summary>
            public MaterialView.Department WorkShopId
            {
                get
                { 
                   // Reads the workshop reference as a raw entity and casts it to the Department
                   // view. Like the other read-only references, it has no setter.
                   DynamicObject dataEntity= (DynamicObject)WorkShopIdProperty.GetValue(this.DataEntity);
                   return (MaterialView.Department)dataEntity;
                }
            }
            /// <summary>
            /// 默认生产车间 (字段标识:FWorkShopId)
            /// </summary>
            public long WorkShopId_Id
            {
                get
                { 
                   // The workshop id is the writable side of the FWorkShopId pair and must be
                   // stored as a boxed long for this unboxing cast.
                   return (long)WorkShopId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Like every id setter here, this passes the shared reference key,
                    // "FWorkShopId", so the id and the WorkShopId view name one field.
                    this.SetValue(WorkShopId_IdProperty, "FWorkShopId", this.DataEntity, value);
                }
            }
        }
    }
}
