/*
 * Exposes purchase and quality settings of a material data entity as typed C# properties through
 * two nested views, MaterialPurchase and MaterialQM. Most getters read their value from the
 * wrapped DataEntity through a static DynamicProperty and cast it to the property type. Most
 * setters pass that same DynamicProperty, a field key string and the new value to the inherited
 * SetValue. FirstQCControlType instead reads and writes the entity by indexer name. The two scheme
 * reference properties are read-only and turn the stored DynamicObject into a typed view, while
 * their matching _Id properties carry a settable long.
 */
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    /// <summary>
    /// 物料业务字段类（基于视图）
    /// <para>创建规则：基于原单据视图（属性名类型完全一致），视图名称=基本信息视图名称+业务信息名称+视图名称，视图类以V开头，即“V_基本信息属性名_业务信息属性名_名称_视图名称”</para>
    /// <para>创建目的：减少重复创建，将公用的逻辑抽象到视图层实现，并且新逻辑都必须实现视图</para>
    /// <para>此模块为对象模型，弱依赖于表单控件，直接操作数据实体</para>
    /// </summary>
    public partial class MaterialView : NameNumberMasterIdView
    {
        
        /// <summary>
        /// 物料采购
        /// </summary>
        public partial class MaterialPurchase : IdView
        {
            /// <summary>
            /// 额度方式
            /// </summary>
            public string QuotaType
            {
                get
                {
                    // The cast needs the stored value to be a string or null: null comes back as
                    // null, and any other runtime type throws InvalidCastException.
                    return (string)QuotaTypeProperty.GetValue(DataEntity);
                }
                set
                {
                    // Writes go through the inherited SetValue with the field key passed alongside
                    // the property, so when adding a property keep the key in step with the
                    // DynamicProperty the getter reads.
                    SetValue(QuotaTypeProperty, "FQuotaType", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 收货提前天数
            /// </summary>
            public long ReceiveAdvanceDays
            {
                get
                {
                    // The (long) cast unboxes, so it needs an exact boxed Int64: a boxed int 5
                    // throws InvalidCastException, and a null value throws NullReferenceException.
                    return (long)ReceiveAdvanceDaysProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(ReceiveAdvanceDaysProperty, "FReceiveAdvanceDays", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 收货延迟天数
            /// </summary>
            public long ReceiveDelayDays
            {
                get
                {
                    // Same unboxing rule as ReceiveAdvanceDays: the stored value must be a boxed
                    // long, not an int or null.
                    return (long)ReceiveDelayDaysProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(ReceiveDelayDaysProperty, "FReceiveDelayDays", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 收货上限比例
            /// </summary>
            public decimal ReceiveMaxScale
            {
                get
                {
                    // Unboxing to decimal needs a boxed decimal; a boxed double 0.5 throws
                    // InvalidCastException instead of converting.
                    return (decimal)ReceiveMaxScaleProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(ReceiveMaxScaleProperty, "FReceiveMaxScale", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 收货下限比例
            /// </summary>
            public decimal ReceiveMinScale
            {
                get
                {
                    return (decimal)ReceiveMinScaleProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(ReceiveMinScaleProperty, "FReceiveMinScale", this.DataEntity, value);
                }
            }
        }
        
        /// <summary>
        /// 物料质量信息
        /// </summary>
        public partial class MaterialQM : IdView
        {
            // Members that IxbeNo.MFG.PLN.App.Core reads.
            public string FirstQCControlType
            {
                // Convert.ToString turns a null field value into an empty string and calls
                // ToString on any other value, so this getter does not throw on an unset field the
                // way the casting getters do.
                get { return System.Convert.ToString(this.DataEntity["FirstQCControlType"]); }
                // The setter writes through the indexer directly rather than through SetValue, so
                // it stores whatever string it is given, including null.
                set { this.DataEntity["FirstQCControlType"] = value; }
            }

            /// <summary>
            /// 属性描述：进货检验
            /// </summary>
            public static readonly DynamicProperty CheckIncomingProperty;
            
            /// <summary>
            /// 属性描述：成品全检
            /// </summary>
            public static readonly DynamicProperty CheckProductProperty;
            
            /// <summary>
            /// 属性描述：首件检验
            /// </summary>
            public static readonly DynamicProperty IsFirstInspectProperty;
            
            /// <summary>
            /// 属性描述：入库检验
            /// </summary>
            public static readonly DynamicProperty CheckStockProperty;
            
            /// <summary>
            /// 属性描述：进料循环检验
            /// </summary>
            public static readonly DynamicProperty EnableCyclistQCSTKProperty;
            
            /// <summary>
            /// Backs EnableCyclistQCSTKEW; like the other static fields, it must hold a property
            /// before any getter runs, or GetValue is called on null.
            /// </summary>
            public static readonly DynamicProperty EnableCyclistQCSTKEWProperty;
            
            /// <summary>
            /// 属性描述：采购预留天数（提前期）
            /// </summary>
            public static readonly DynamicProperty EWLeadDayProperty;
            
            /// <summary>
            /// 属性描述：进货检验方案
            /// </summary>
            public static readonly DynamicProperty IncQcSchemeIdProperty;
            
            /// <summary>
            /// 属性id描述：进货检验方案
            /// </summary>
            public static readonly DynamicProperty IncQcSchemeId_IdProperty;
            
            /// <summary>
            /// 属性描述：进货抽样方案
            /// </summary>
            public static readonly DynamicProperty IncSampSchemeIdProperty;
            
            /// <summary>
            /// 属性id描述：进货抽样方案
            /// </summary>
            public static readonly DynamicProperty IncSampSchemeId_IdProperty;
            
            /// <summary>
            /// 属性描述：检验周期（天）
            /// </summary>
            public static readonly DynamicProperty StockCycleProperty;
            
            /// <summary>
            /// Wraps an entity without a form model; the implicit conversion below uses this
            /// overload.
            /// </summary>
            public MaterialQM(DynamicObject obj) : 
                    base(obj)
            {
            }
            
            /// <summary>
            /// Passes the form model to the base view along with the entity.
            /// </summary>
            public MaterialQM(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity)
            {
            }
            
            /// <summary>
            /// Lets a DynamicObject be assigned straight to a MaterialQM variable; a null entity
            /// gives a null view rather than a view around null.
            /// </summary>
            public static implicit operator MaterialQM(DynamicObject obj)
            {
                if ((null != obj))
                {
                    return new MaterialQM(obj);
                }
                else
                {
                    return null;
                }
            }
            
            /// <summary>
            /// 进货检验
            /// </summary>
            public bool CheckIncoming
            {
                get
                {
                    // Unboxing to bool needs a boxed bool in the entity; a null value throws
                    // NullReferenceException rather than reading as false.
                    return (bool)CheckIncomingProperty.GetValue(DataEntity);
                }
                set
                {
                    // The key "FCheckIncoming" pairs with CheckIncomingProperty; each setter in
                    // this class follows the same property-plus-key pattern.
                    SetValue(CheckIncomingProperty, "FCheckIncoming", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 成品全检
            /// </summary>
            public bool CheckProduct
            {
                get
                {
                    return (bool)CheckProductProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(CheckProductProperty, "FCheckProduct", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 首件检验
            /// </summary>
            public bool IsFirstInspect
            {
                get
                {
                    return (bool)IsFirstInspectProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(IsFirstInspectProperty, "FIsFirstInspect", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 入库检验
            /// </summary>
            public bool CheckStock
            {
                get
                {
                    return (bool)CheckStockProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(CheckStockProperty, "FCheckStock", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 进料循环检验
            /// </summary>
            public bool EnableCyclistQCSTK
            {
                get
                {
                    return (bool)EnableCyclistQCSTKProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(EnableCyclistQCSTKProperty, "FEnableCyclistQCSTK", this.DataEntity, value);
                }
            }
            
            public bool EnableCyclistQCSTKEW
            {
                get
                {
                    // Follows the same pattern as EnableCyclistQCSTK, but uses its own static
                    // property and the key "FEnableCyclistQCSTKEW".
                    return (bool)EnableCyclistQCSTKEWProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(EnableCyclistQCSTKEWProperty, "FEnableCyclistQCSTKEW", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 采购预留天数（提前期）
            /// </summary>
            public long EWLeadDay
            {
                get
                {
                    // The stored value must be a boxed long, or this cast throws.
                    return (long)EWLeadDayProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(EWLeadDayProperty, "FEWLeadDay", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 进货检验方案
            /// </summary>
            public ORMQM_QCSche IncQcSchemeId
            {
                get
                {
                    // The value is first cast to DynamicObject because C# applies a user-defined
                    // conversion only from the static source type. A direct cast from object to
                    // ORMQM_QCSche would be a plain runtime type check and would throw on a
                    // DynamicObject.
                    return (ORMQM_QCSche)(DynamicObject)IncQcSchemeIdProperty.GetValue(DataEntity);
                }
            }
            
            /// <summary>
            /// 进货检验方案Id
            /// </summary>
            public long IncQcSchemeId_Id
            {
                get
                {
                    // This reads through its own DynamicProperty, separate from the one that
                    // yields the scheme object above.
                    return (long)IncQcSchemeId_IdProperty.GetValue(DataEntity);
                }
                set
                {
                    // The key is "FIncQcSchemeId" with no _Id suffix, while the getter reads
                    // IncQcSchemeId_IdProperty. Because IncQcSchemeId has no setter, this long is
                    // the only settable form of the scheme in this view.
                    SetValue(IncQcSchemeId_IdProperty, "FIncQcSchemeId", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 进货抽样方案
            /// </summary>
            public BillHead IncSampSchemeId
            {
                get
                {
                    // Uses the same two-step cast as IncQcSchemeId, this time converting the
                    // DynamicObject to a BillHead.
                    return (BillHead)(DynamicObject)IncSampSchemeIdProperty.GetValue(DataEntity);
                }
            }
            
            /// <summary>
            /// 进货抽样方案Id
            /// </summary>
            public long IncSampSchemeId_Id
            {
                get
                {
                    return (long)IncSampSchemeId_IdProperty.GetValue(DataEntity);
                }
                set
                {
                    // As with the inspection scheme, the key drops the _Id suffix, and the
                    // reference property has no setter.
                    SetValue(IncSampSchemeId_IdProperty, "FIncSampSchemeId", this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// 检验周期（天）
            /// </summary>
            public long StockCycle
            {
                get
                {
                    // The stored value must be a boxed long; a null value throws
                    // NullReferenceException.
                    return (long)StockCycleProperty.GetValue(DataEntity);
                }
                set
                {
                    SetValue(StockCycleProperty, "FStockCycle", this.DataEntity, value);
                }
            }
        }
    }
}
