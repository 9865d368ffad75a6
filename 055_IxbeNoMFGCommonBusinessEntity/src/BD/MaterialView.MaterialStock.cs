/*
 * Wraps one stock-settings row of a material, held as a Kingdee DynamicObject, in a typed view
 * nested under MaterialView. Every property reads its value through a static DynamicProperty
 * descriptor applied to the wrapped DataEntity, so those descriptors must be assigned before any
 * accessor runs. Referenced records come in pairs: an object property that returns another nested
 * view type, and an _Id property that holds the numeric key. StockPlaceId is the only reference
 * whose object can be written back; every other write goes through the inherited SetValue with a
 * field key string. A DynamicObject converts implicitly into this view, and null stays null.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    public partial class MaterialView : Kingdee.BOS.Core.Util.NameNumberMasterIdView
    {

        public partial class MaterialStock : Kingdee.BOS.Core.Util.IdView
        {
            /// <summary>
            /// Descriptor for the auxiliary-unit reference object. Like every descriptor below, it
            /// is static and shared by all MaterialStock instances, and it is only read here; a
            /// getter that runs while its descriptor is null fails with a NullReferenceException
            /// before the row is touched.
            /// </summary>
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty AuxUnitIDProperty;
            /// <summary>
            /// The _Id descriptors sit beside their reference descriptors. Each one reads the
            /// numeric key stored for the same reference, so the object property and the _Id
            /// property report the same record through two different descriptors.
            /// </summary>
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty AuxUnitID_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BatchRuleIDProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty BatchRuleID_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CountCycleProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CountDayProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CurrencyIdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty CurrencyId_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty EconReOrderQtyProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ExpPeriodProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ExpUnitProperty;
            /// <summary>
            /// FRadio and FRadio1 are the two descriptors whose property names do not match the
            /// field keys their setters pass on, which are FManageEachTranSN and FAdvanceGenerate.
            /// </summary>
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FRadioProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FRadio1Property;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsBatchManageProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsCycleCountingProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsEnableMaxStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsEnableMinStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsEnableReOrderProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsEnableSafeStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsExpParToFlotProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsKFPeriodProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsLockStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsMustCountingProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IsSNManageProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty MaxStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty MinStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty OnlineLifeProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty RefCostProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty ReOrderGoodProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SafeStockProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SNCodeRuleProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SNCodeRule_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SNGenerateTimeProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SNManageTypeProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SNUnitProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty SNUnit_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StockIdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StockId_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StockPlaceIdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StockPlaceId_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StoreUnitIDProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StoreUnitID_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StoreURNomProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty StoreURNumProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty UnitConvertDirProperty;
            /// <summary>
            /// Wraps an existing row and hands it to the IdView base. The implicit conversion below
            /// uses this overload, so anything added here also runs for every implicit cast.
            /// </summary>
            public MaterialStock(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
            {}
            /// <summary>
            /// Overload that also passes a dynamic form model to the base along with the row. Use
            /// it when the wrapper is created from inside a form rather than from a bare row.
            /// </summary>
            public MaterialStock(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(model, dataEntity)
            {}
            /// <summary>
            /// Lets a DynamicObject be assigned straight to a MaterialStock variable, as in
            /// MaterialStock s = row;. Each conversion builds a new wrapper around the same row
            /// instead of reusing an earlier one.
            /// </summary>
            public static implicit operator IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.MaterialStock(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            {
                // A null row becomes a null view rather than a wrapper around null. Code after the
                // assignment can therefore test the view itself for null.
                if ((obj != null))
                {
                    return new IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.MaterialStock(obj);
                }
                else
                {
                    // For example, when row is null, MaterialStock s = row; leaves s null, and
                    // reading s.MaxStock would then throw at the call site.
                    return null;
                }
            }
            /// <summary>
            /// Read-only reference to the auxiliary unit. To point it at another unit, assign
            /// AuxUnitID_Id instead.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT AuxUnitID
            {
                get
                {
                    // The stored value is first cast to DynamicObject and then converted to the
                    // UNIT view. A stored value of any other type makes the first cast throw an
                    // InvalidCastException.
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(AuxUnitIDProperty.GetValue(this.DataEntity))));
                }
            }
            /// <summary>
            /// Numeric key of the auxiliary unit, read through its own descriptor and written
            /// through SetValue.
            /// </summary>
            public long AuxUnitID_Id
            {
                get
                {
                    // This is an unboxing cast, so the stored value must be a boxed long. A null
                    // or a boxed int here throws instead of yielding 0. The same holds for every
                    // long, bool and decimal getter in this class.
                    return ((long)(AuxUnitID_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Writes go through the inherited SetValue with the reference field key
                    // FAuxUnitID, not through the descriptor alone. Every _Id setter in this class
                    // follows this pattern, passing the key of its reference field.
                    this.SetValue(AuxUnitID_IdProperty, "FAuxUnitID", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Read-only reference typed as BD_LOTCODERULE. SNCodeRule uses the same view type, so
            /// the two are told apart only by their descriptors.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_LOTCODERULE BatchRuleID
            {
                get
                {
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_LOTCODERULE)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(BatchRuleIDProperty.GetValue(this.DataEntity))));
                }
            }
            public long BatchRuleID_Id
            {
                get
                {
                    return ((long)(BatchRuleID_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // The key passed is FBatchRuleID, the name of the reference field, even though
                    // this property holds only its numeric key.
                    this.SetValue(BatchRuleID_IdProperty, "FBatchRuleID", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Held as a string and cast directly, so a null stored value comes back as null rather
            /// than throwing. This is also true of ExpUnit, FRadio, FRadio1, SNGenerateTime,
            /// SNManageType and UnitConvertDir.
            /// </summary>
            public string CountCycle
            {
                get
                {
                    return ((string)(CountCycleProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(CountCycleProperty, "FCountCycle", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Stored as a long, unlike CountCycle next to it, which is a string.
            /// </summary>
            public long CountDay
            {
                get
                {
                    // Unboxing cast: the row must hold a boxed long under this descriptor.
                    return ((long)(CountDayProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(CountDayProperty, "FCountDay", this.DataEntity, value);
                }
            }
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_CURRENCY CurrencyId
            {
                get
                {
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_CURRENCY)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(CurrencyIdProperty.GetValue(this.DataEntity))));
                }
            }
            public long CurrencyId_Id
            {
                get
                {
                    return ((long)(CurrencyId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(CurrencyId_IdProperty, "FCurrencyId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Decimal quantity. Its getter unboxes, so the stored value must be exactly a boxed
            /// decimal; a boxed double throws.
            /// </summary>
            public decimal EconReOrderQty
            {
                get
                {
                    return ((decimal)(EconReOrderQtyProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(EconReOrderQtyProperty, "FEconReOrderQty", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Long value paired with the string ExpUnit. The two are separate fields and are read
            /// and written independently.
            /// </summary>
            public long ExpPeriod
            {
                get
                {
                    return ((long)(ExpPeriodProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(ExpPeriodProperty, "FExpPeriod", this.DataEntity, value);
                }
            }
            public string ExpUnit
            {
                get
                {
                    return ((string)(ExpUnitProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(ExpUnitProperty, "FExpUnit", this.DataEntity, value);
                }
            }
            /// <summary>
            /// The property name and the field key differ, so code that looks the field up by key
            /// must use FManageEachTranSN, not FRadio.
            /// </summary>
            public string FRadio
            {
                get
                {
                    return ((string)(FRadioProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // The key here is FManageEachTranSN; renaming the property does not change it.
                    this.SetValue(FRadioProperty, "FManageEachTranSN", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Same pattern as FRadio: a string property whose setter passes a differently named
            /// key.
            /// </summary>
            public string FRadio1
            {
                get
                {
                    return ((string)(FRadio1Property.GetValue(this.DataEntity)));
                }
                set
                {
                    // The key here is FAdvanceGenerate.
                    this.SetValue(FRadio1Property, "FAdvanceGenerate", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Boolean flag unboxed from the row. A null stored value throws rather than reading as
            /// false, as with every bool property in this class.
            /// </summary>
            public bool IsBatchManage
            {
                get
                {
                    return ((bool)(IsBatchManageProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsBatchManageProperty, "FIsBatchManage", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Cycle-counting flag. It is stored apart from CountCycle and CountDay, and none of
            /// these setters changes the others.
            /// </summary>
            public bool IsCycleCounting
            {
                get
                {
                    return ((bool)(IsCycleCountingProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsCycleCountingProperty, "FIsCycleCounting", this.DataEntity, value);
                }
            }
            /// <summary>
            /// The enable flags for max, min, reorder and safe stock are plain booleans, each
            /// stored separately from its decimal quantity. Setting a flag leaves the matching
            /// quantity untouched, and the reverse also holds.
            /// </summary>
            public bool IsEnableMaxStock
            {
                get
                {
                    return ((bool)(IsEnableMaxStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsEnableMaxStockProperty, "FIsEnableMaxStock", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Setting this flag leaves MinStock unchanged.
            /// </summary>
            public bool IsEnableMinStock
            {
                get
                {
                    return ((bool)(IsEnableMinStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsEnableMinStockProperty, "FIsEnableMinStock", this.DataEntity, value);
                }
            }
            public bool IsEnableReOrder
            {
                get
                {
                    return ((bool)(IsEnableReOrderProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsEnableReOrderProperty, "FIsEnableReOrder", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Setting this flag leaves SafeStock unchanged.
            /// </summary>
            public bool IsEnableSafeStock
            {
                get
                {
                    return ((bool)(IsEnableSafeStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsEnableSafeStockProperty, "FIsEnableSafeStock", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Boolean stored under FIsExpParToFlot. Like the other flags, it does not depend on
            /// ExpPeriod or ExpUnit.
            /// </summary>
            public bool IsExpParToFlot
            {
                get
                {
                    return ((bool)(IsExpParToFlotProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsExpParToFlotProperty, "FIsExpParToFlot", this.DataEntity, value);
                }
            }
            public bool IsKFPeriod
            {
                get
                {
                    return ((bool)(IsKFPeriodProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsKFPeriodProperty, "FIsKFPeriod", this.DataEntity, value);
                }
            }
            public bool IsLockStock
            {
                get
                {
                    return ((bool)(IsLockStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsLockStockProperty, "FIsLockStock", this.DataEntity, value);
                }
            }
            public bool IsMustCounting
            {
                get
                {
                    return ((bool)(IsMustCountingProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsMustCountingProperty, "FIsMustCounting", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Boolean flag stored apart from the serial-number settings SNCodeRule, SNUnit,
            /// SNManageType and SNGenerateTime. Each of those has its own descriptor and setter.
            /// </summary>
            public bool IsSNManage
            {
                get
                {
                    return ((bool)(IsSNManageProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(IsSNManageProperty, "FIsSNManage", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Decimal quantity. Its getter throws unless the stored value is a boxed decimal.
            /// </summary>
            public decimal MaxStock
            {
                get
                {
                    return ((decimal)(MaxStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(MaxStockProperty, "FMaxStock", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Decimal quantity read and written through its own descriptor. No check against
            /// MaxStock is made here.
            /// </summary>
            public decimal MinStock
            {
                get
                {
                    return ((decimal)(MinStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(MinStockProperty, "FMinStock", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Long value that is unboxed on read, like the other long properties.
            /// </summary>
            public long OnlineLife
            {
                get
                {
                    return ((long)(OnlineLifeProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(OnlineLifeProperty, "FOnlineLife", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Decimal unboxed on read and written with the FRefCost key. It is stored apart from
            /// CurrencyId and CurrencyId_Id.
            /// </summary>
            public decimal RefCost
            {
                get
                {
                    return ((decimal)(RefCostProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(RefCostProperty, "FRefCost", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Decimal quantity written with the key FReOrderGood.
            /// </summary>
            public decimal ReOrderGood
            {
                get
                {
                    return ((decimal)(ReOrderGoodProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(ReOrderGoodProperty, "FReOrderGood", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Decimal quantity that pairs with IsEnableSafeStock only by name; neither property
            /// reads the other.
            /// </summary>
            public decimal SafeStock
            {
                get
                {
                    return ((decimal)(SafeStockProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(SafeStockProperty, "FSafeStock", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Read-only BD_LOTCODERULE reference. Like BatchRuleID, it can be changed only through
            /// its _Id property.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_LOTCODERULE SNCodeRule
            {
                get
                {
                    // Same double cast as the other reference getters: first to DynamicObject,
                    // then to the BD_LOTCODERULE view.
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_LOTCODERULE)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(SNCodeRuleProperty.GetValue(this.DataEntity))));
                }
            }
            public long SNCodeRule_Id
            {
                get
                {
                    return ((long)(SNCodeRule_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // The key passed is FSNCodeRule, the name of the reference field.
                    this.SetValue(SNCodeRule_IdProperty, "FSNCodeRule", this.DataEntity, value);
                }
            }
            /// <summary>
            /// String stored under FSNGenerateTime. A null stored value reads as null.
            /// </summary>
            public string SNGenerateTime
            {
                get
                {
                    return ((string)(SNGenerateTimeProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(SNGenerateTimeProperty, "FSNGenerateTime", this.DataEntity, value);
                }
            }
            /// <summary>
            /// String stored under FSNManageType.
            /// </summary>
            public string SNManageType
            {
                get
                {
                    return ((string)(SNManageTypeProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(SNManageTypeProperty, "FSNManageType", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Read-only UNIT reference for serial numbers. Assign SNUnit_Id to change it.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT SNUnit
            {
                get
                {
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(SNUnitProperty.GetValue(this.DataEntity))));
                }
            }
            /// <summary>
            /// Numeric key of the serial-number unit, written with the key FSNUnit.
            /// </summary>
            public long SNUnit_Id
            {
                get
                {
                    return ((long)(SNUnit_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(SNUnit_IdProperty, "FSNUnit", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Read-only reference typed as BD_Stock. StockId_Id is the writable counterpart.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_Stock StockId
            {
                get
                {
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_Stock)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(StockIdProperty.GetValue(this.DataEntity))));
                }
            }
            public long StockId_Id
            {
                get
                {
                    return ((long)(StockId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StockId_IdProperty, "FStockId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// The only reference property with a setter. It writes the referenced row directly
            /// rather than through the key-based SetValue path.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_FLEXVALUESDETAIL StockPlaceId
            {
                get
                {
                    // Converts the stored row into the BD_FLEXVALUESDETAIL view, as the other
                    // reference getters do for their types.
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_FLEXVALUESDETAIL)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(StockPlaceIdProperty.GetValue(this.DataEntity))));
                }
                set
                {
                    // Assigning null stores null, and any other view stores its underlying
                    // DataEntity. No field key is passed, unlike StockPlaceId_Id, whose setter
                    // passes FStockPlaceId.
                    StockPlaceIdProperty.SetValue(this.DataEntity, ((value == null) ? null : value.DataEntity));
                }
            }
            /// <summary>
            /// Numeric key of the stock place, read through a descriptor separate from
            /// StockPlaceId.
            /// </summary>
            public long StockPlaceId_Id
            {
                get
                {
                    return ((long)(StockPlaceId_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    // Passes FStockPlaceId, the key of the reference field, to the inherited
                    // SetValue.
                    this.SetValue(StockPlaceId_IdProperty, "FStockPlaceId", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Read-only UNIT reference, changed through StoreUnitID_Id.
            /// </summary>
            public IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT StoreUnitID
            {
                get
                {
                    return ((IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT)((Kingdee.BOS.Orm.DataEntity.DynamicObject)(StoreUnitIDProperty.GetValue(this.DataEntity))));
                }
            }
            public long StoreUnitID_Id
            {
                get
                {
                    return ((long)(StoreUnitID_IdProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StoreUnitID_IdProperty, "FStoreUnitID", this.DataEntity, value);
                }
            }
            /// <summary>
            /// StoreURNom and StoreURNum are two separate decimal fields, each unboxed on read and
            /// written with its own key.
            /// </summary>
            public decimal StoreURNom
            {
                get
                {
                    return ((decimal)(StoreURNomProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StoreURNomProperty, "FStoreURNom", this.DataEntity, value);
                }
            }
            /// <summary>
            /// Written with the key FStoreURNum, a different key from StoreURNom.
            /// </summary>
            public decimal StoreURNum
            {
                get
                {
                    return ((decimal)(StoreURNumProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(StoreURNumProperty, "FStoreURNum", this.DataEntity, value);
                }
            }
            /// <summary>
            /// String stored under FUnitConvertDir. Reading it does not involve StoreURNom or
            /// StoreURNum.
            /// </summary>
            public string UnitConvertDir
            {
                get
                {
                    // A plain cast of the stored object to string, so a null stored value comes
                    // back as null.
                    return ((string)(UnitConvertDirProperty.GetValue(this.DataEntity)));
                }
                set
                {
                    this.SetValue(UnitConvertDirProperty, "FUnitConvertDir", this.DataEntity, value);
                }
            }
        }
    }
}
