/*
 * Defines two nested parts of the material view: a production part whose static constructor
 * registers its dynamic properties, and a purchase part that gives typed access to a
 * DynamicObject. In MaterialProduce, every simple value is tied to a column alias. Every reference
 * becomes a DbIgnore complex property plus a long _Id property that holds the stored key.
 * MaterialPurchase wraps a DynamicObject: getters read through a static DynamicProperty and cast
 * the boxed value, and setters pass the property, a field key string, the entity and the value to
 * SetValue. Reference properties here have no setter and change only through their _Id key.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.Common.BusinessEntity.BD
{
    /// <summary>
    /// 物料
    /// </summary>
    public partial class MaterialView : NameNumberMasterIdView
	{
        /// <summary>
        /// 物料-生产
        /// </summary>
        public partial class MaterialProduce : IdView
		{
            /// <summary>
            /// The static constructor runs once, before the first use of MaterialProduce, so every
            /// property below is registered on MaterialView.MaterialProduceType before any instance
            /// reads a value. Adding a property means adding its registration here, and its field,
            /// under the same name string.
            /// </summary>
            static MaterialProduce()
            {
                // Simple registration: the first argument is the property name, the second its CLR
                // type, and the SimplePropertyAttribute Alias names the column the value maps to,
                // here FBKFLTIME for a string.
                BKFLTimeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("BKFLTime", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBKFLTIME" } });
                // Reference registration: the complex property points at MaterialView.UNITType and
                // carries DbIgnoreAttribute, so the related object itself has no column of its
                // own. The key is kept by the BOMUnitId_Id property on the next line.
                BOMUnitIdProperty = MaterialView.MaterialProduceType.RegisterComplexProperty("BOMUnitId", MaterialView.UNITType, false, new object[] { new DbIgnoreAttribute() });
                // This long property is the stored half of BOMUnitId and maps to the FBOMUNITID
                // column. It must stay paired with the complex property above, and keep the same
                // name with an _Id suffix.
                BOMUnitId_IdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("BOMUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBOMUNITID" } });
                // BOMURNom and the next line's BOMURNum are separate decimal columns; nothing in
                // this constructor links or checks them.
                BOMURNomProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("BOMURNom", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBOMURNOM" } });
                BOMURNumProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("BOMURNum", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBOMURNUM" } });
                // The alias is used exactly as written here; the property name and the column
                // alias are spelled differently, so a lookup by column must use this alias.
                ConsumVolatilityProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("ConsumVolatility", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCONSUMVOLATITITY" } });
                // DefaultRouting refers to ENG_ROUTEType and follows the same split: an ignored
                // complex property, then DefaultRouting_Id with the FDEFAULTROUTING key column.
                DefaultRoutingProperty = MaterialView.MaterialProduceType.RegisterComplexProperty("DefaultRouting", MaterialView.ENG_ROUTEType, false, new object[] { new DbIgnoreAttribute() });
                DefaultRouting_IdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("DefaultRouting_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDEFAULTROUTING" } });
                // The over and short receipt rates are registered as two independent decimals; no
                // range or ordering between them is enforced at registration.
                FinishReceiptOverRateProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("FinishReceiptOverRate", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFINISHRECEIPTOVERRATE" } });
                FinishReceiptShortRateProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("FinishReceiptShortRate", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFINISHRECEIPTSHORTRATE" } });
                // Boolean properties declare DbType.StringFixedLength, so the stored column is a
                // fixed-length string even though the entity value is typed as bool. The same
                // setting is repeated on each of the boolean registrations that follow.
                IsCobyProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("IsCoby", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISCOBY", DbType = DbType.StringFixedLength } });
                IsCompleteSetProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("IsCompleteSet", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISCOMPLETESET", DbType = DbType.StringFixedLength } });
                IsKittingProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("IsKitting", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISKITTING", DbType = DbType.StringFixedLength } });
                IsMainPrdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("IsMainPrd", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISMAINPRD", DbType = DbType.StringFixedLength } });
                // IssueType is a plain string column; no allowed set of values is declared here.
                IssueTypeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("IssueType", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FISSUETYPE" } });
                MinIssueQtyProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("MinIssueQty", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FMINISSUEQTY" } });
                // OverControlMode is also registered as a free string with no value list at this
                // level.
                OverControlModeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("OverControlMode", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FOVERCONTROLMODE" } });
                PerUnitStandHourProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("PerUnitStandHour", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPERUNITSTANDHOUR" } });
                // PickBinId refers to BD_FLEXVALUESDETAILType rather than a stock or location
                // type, and its key is kept in FPICKBINID.
                PickBinIdProperty = MaterialView.MaterialProduceType.RegisterComplexProperty("PickBinId", MaterialView.BD_FLEXVALUESDETAILType, false, new object[] { new DbIgnoreAttribute() });
                PickBinId_IdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("PickBinId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPICKBINID" } });
                // PickStockId refers to BD_StockType; like every reference in this constructor,
                // only the _Id on the next line maps to a column.
                PickStockIdProperty = MaterialView.MaterialProduceType.RegisterComplexProperty("PickStockId", MaterialView.BD_StockType, false, new object[] { new DbIgnoreAttribute() });
                PickStockId_IdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("PickStockId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPICKSTOCKID" } });
                PrdURNomProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("PrdURNom", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRDURNOM" } });
                PrdURNumProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("PrdURNum", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRDURNUM" } });
                // ProduceUnitId refers to the same UNITType as BOMUnitId but has its own key
                // column, FPRODUCEUNITID, so the two units are set independently.
                ProduceUnitIdProperty = MaterialView.MaterialProduceType.RegisterComplexProperty("ProduceUnitId", MaterialView.UNITType, false, new object[] { new DbIgnoreAttribute() });
                ProduceUnitId_IdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("ProduceUnitId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FPRODUCEUNITID" } });
                // The four standard preparation and processing times below are separate decimal
                // columns, registered one after another with no relation between them.
                StdLaborPrePareTimeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("StdLaborPrePareTime", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSTDLABORPREPARETIME" } });
                StdLaborProcessTimeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("StdLaborProcessTime", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSTDLABORPROCESSTIME" } });
                StdMachinePrepareTimeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("StdMachinePrepareTime", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSTDMACHINEPREPARETIME" } });
                StdMachineProcessTimeProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("StdMachineProcessTime", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute { Alias = "FSTDMACHINEPROCESSTIME" } });
                // WorkShopId refers to DepartmentType, and WorkShopId_Id on the last line stores
                // its key in FWORKSHOPID.
                WorkShopIdProperty = MaterialView.MaterialProduceType.RegisterComplexProperty("WorkShopId", MaterialView.DepartmentType, false, new object[] { new DbIgnoreAttribute() });
                WorkShopId_IdProperty = MaterialView.MaterialProduceType.RegisterSimpleProperty("WorkShopId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FWORKSHOPID" } });
            }
		}

		/// <summary>
		/// 物料-采购
		/// </summary>
		public partial class MaterialPurchase : IdView
		{

            /// <summary>
            /// 【实体Key:AgentPurPlusRate类型: decimal 描述: 代采超差*/ 
            /// </summary>
            public static readonly DynamicProperty AgentPurPlusRateProperty;

            /// <summary>
            /// 【实体Key:BaseMinSplitQty类型: decimal 描述: 基本最小拆分量*/ 
            /// </summary>
            public static readonly DynamicProperty BaseMinSplitQtyProperty;

            /// <summary>
            /// 【实体Key:ChargeID
            ///类型:  IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.Expense 描述: 费用*/ 
            /// </summary>
            public static readonly DynamicProperty ChargeIDProperty;

            /// <summary>
            /// 【实体Key:ChargeID_Id类型: long 描述: 费用
            ///内码*/ 
            /// </summary>
            public static readonly DynamicProperty ChargeID_IdProperty;

            /// <summary>
            /// 【实体Key:DefaultVendor
            ///类型:  IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.Supplier 描述: 默认供应商*/ 
            /// </summary>
            public static readonly DynamicProperty DefaultVendorProperty;

            /// <summary>
            /// 【实体Key:DefaultVendor_Id类型: long 描述: 默认供应商
            ///内码*/ 
            /// </summary>
            public static readonly DynamicProperty DefaultVendor_IdProperty;

            /// <summary>
            /// 【实体Key:IsPR类型: bool 描述: 允许请购*/ 
            /// </summary>
            public static readonly DynamicProperty IsPRProperty;

            /// <summary>
            /// 【实体Key:IsQuota类型: bool 描述: 按定额*/ 
            /// </summary>
            public static readonly DynamicProperty IsQuotaProperty;

            /// <summary>
            /// 【实体Key:IsSourceControl类型: bool 描述: 源头质量管控*/ 
            /// </summary>
            public static readonly DynamicProperty IsSourceControlProperty;

            /// <summary>
            /// 【实体Key:IsVendorQualification类型: bool 描述: 启用供应商资质*/ 
            /// </summary>
            public static readonly DynamicProperty IsVendorQualificationProperty;

            /// <summary>
            /// 【实体Key:IsVmiBusiness类型: bool 描述: 允许启用VMI业务*/ 
            /// </summary>
            public static readonly DynamicProperty IsVmiBusinessProperty;

            /// <summary>
            /// 【实体Key:MinSplitQty类型: decimal 描述: 最小拆分量*/ 
            /// </summary>
            public static readonly DynamicProperty MinSplitQtyProperty;

            /// <summary>
            /// 【实体Key:PurchaseGroupId
            ///类型:  IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.V_BD_OPERATORGROUP 描述: 采购组*/ 
            /// </summary>
            public static readonly DynamicProperty PurchaseGroupIdProperty;

            /// <summary>
            /// 【实体Key:PurchaseGroupId_Id类型: long 描述: 采购组
            ///内码*/ 
            /// </summary>
            public static readonly DynamicProperty PurchaseGroupId_IdProperty;

            /// <summary>
            /// 【实体Key:PurchasePriceUnitId
            ///类型:  IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT 描述: 采购计价单位*/ 
            /// </summary>
            public static readonly DynamicProperty PurchasePriceUnitIdProperty;

            /// <summary>
            /// 【实体Key:PurchasePriceUnitId_Id类型: long 描述: 采购计价单位
            ///内码*/ 
            /// </summary>
            public static readonly DynamicProperty PurchasePriceUnitId_IdProperty;

            /// <summary>
            /// 【实体Key:PurchaserId
            ///类型:  IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_BUYER 描述: 采购员*/ 
            /// </summary>
            public static readonly DynamicProperty PurchaserIdProperty;

            /// <summary>
            /// 【实体Key:PurchaserId_Id类型: long 描述: 采购员
            ///内码*/ 
            /// </summary>
            public static readonly DynamicProperty PurchaserId_IdProperty;

            /// <summary>
            /// 【实体Key:PurchaseUnitID
            ///类型:  IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT 描述: 采购单位*/ 
            /// </summary>
            public static readonly DynamicProperty PurchaseUnitIDProperty;

            /// <summary>
            /// 【实体Key:PurchaseUnitID_Id类型: long 描述: 采购单位
            ///内码*/ 
            /// </summary>
            public static readonly DynamicProperty PurchaseUnitID_IdProperty;

            /// <summary>
            /// 【实体Key:PurPriceURNom类型: decimal 描述: 采购计价分母*/ 
            /// </summary>
            public static readonly DynamicProperty PurPriceURNomProperty;

            /// <summary>
            /// 【实体Key:PurPriceURNum类型: decimal 描述: 采购计价分子*/ 
            /// </summary>
            public static readonly DynamicProperty PurPriceURNumProperty;

            /// <summary>
            /// 【实体Key:PurURNom类型: decimal 描述: 采购分母*/ 
            /// </summary>
            public static readonly DynamicProperty PurURNomProperty;

            /// <summary>
            /// 【实体Key:PurURNum类型: decimal 描述: 采购分子*/ 
            /// </summary>
            public static readonly DynamicProperty PurURNumProperty;

            /// <summary>
            /// 【实体Key:QuotaType 描述: 定额类型*/ 
            /// </summary>
            public static readonly DynamicProperty QuotaTypeProperty;

            /// <summary>
            /// 【实体Key:ReceiveAdvanceDays 描述: 到料提前天数*/ 
            /// </summary>
            public static readonly DynamicProperty ReceiveAdvanceDaysProperty;

            /// <summary>
            /// 【实体Key:ReceiveDelayDays 描述: 到料延期天数*/ 
            /// </summary>
            public static readonly DynamicProperty ReceiveDelayDaysProperty;

            /// <summary>
            /// 【实体Key:ReceiveMaxScale 描述: 收料最高比例*/ 
            /// </summary>
            public static readonly DynamicProperty ReceiveMaxScaleProperty;

            /// <summary>
            /// 【实体Key:ReceiveMinScale 描述: 收料最低比例*/ 
            /// </summary>
            public static readonly DynamicProperty ReceiveMinScaleProperty;
            /// <summary>
            /// Wraps an existing DynamicObject; the accessors below read and write through
            /// DataEntity, which this constructor hands to IdView.
            /// </summary>
            public MaterialPurchase(DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Model-aware constructor; both the form model and the entity are passed to IdView
            /// unchanged.
            /// </summary>
            public MaterialPurchase(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Lets a DynamicObject be used wherever a MaterialPurchase is expected, for example in
            /// the reference getters' cast pattern.
            /// </summary>
            public static implicit operator MaterialPurchase(DynamicObject obj)
            {
                // A null object converts to null rather than to an empty wrapper. Any other object
                // gets a new wrapper on each conversion, so two conversions of the same entity
                // give distinct wrapper instances over the same DynamicObject.
                return (obj == null) ? null : (new MaterialPurchase(obj));
            }

            /// <summary>
            /// 【实体Key:AgentPurPlusRate类型:System.Decimal
            ///属性描述:代采超差*/ 
            /// </summary>
            public decimal AgentPurPlusRate
            {
                // Reads the value registered for AgentPurPlusRateProperty from DataEntity.
                get
                {
                    // GetValue returns object, so this is an unboxing cast; if the stored value is
                    // null or is not a boxed decimal, the cast throws instead of returning zero.
                    return (decimal)AgentPurPlusRateProperty.GetValue(this.DataEntity);
                }
                // Writes go through SetValue rather than directly through the DynamicProperty, so
                // whatever SetValue adds happens for every property set in this class.
                set
                {
                    // The second argument is the field key string, built as F plus the entity key;
                    // each setter below passes its own key in the same position.
                    SetValue(AgentPurPlusRateProperty, "FAgentPurPlusRate", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:BaseMinSplitQty类型:System.Decimal
            ///属性描述:基本最小拆分量*/ 
            /// </summary>
            public decimal BaseMinSplitQty
            {
                get
                {
                    // Same unboxing rule as above: a null or non-decimal stored value throws here.
                    return (decimal)BaseMinSplitQtyProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // BaseMinSplitQty and MinSplitQty are written separately; setting one does not
                    // derive or update the other in this class.
                    SetValue(BaseMinSplitQtyProperty, "FBaseMinSplitQty", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:ChargeID类型:IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.Expense
            ///属性描述:费用*/ 
            /// </summary>
            public Expense ChargeID
            {
                get
                {
                    // The value is first cast to DynamicObject because C# does not apply a
                    // user-defined conversion from object. The second cast then uses Expense's
                    // conversion from DynamicObject. There is no setter; to change the charge, set
                    // ChargeID_Id.
                    return (Expense)(DynamicObject)ChargeIDProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 【实体Key:ChargeID[Key]类型:System.Int64
            ///属性描述:费用内码*/ 
            /// </summary>
            public long ChargeID_Id
            {
                get
                {
                    // Returns the stored key of the charge; a null stored value makes the unboxing
                    // throw.
                    return (long)ChargeID_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Only the key is written here, under field key FChargeID. Whether ChargeID
                    // then returns the matching object depends on SetValue, not on this property.
                    SetValue(ChargeID_IdProperty, "FChargeID", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:DefaultVendor类型:IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.Supplier
            ///属性描述:默认供应商*/ 
            /// </summary>
            public Supplier DefaultVendor
            {
                get
                {
                    // Same double cast as ChargeID, converting through Supplier's conversion from
                    // DynamicObject. The property is read-only, and the default vendor is changed
                    // through DefaultVendor_Id.
                    return (Supplier)(DynamicObject)DefaultVendorProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 【实体Key:DefaultVendor[Key]类型:System.Int64
            ///属性描述:默认供应商内码*/ 
            /// </summary>
            public long DefaultVendor_Id
            {
                get
                {
                    // The long key of the default vendor, read by unboxing; it is the value behind
                    // DefaultVendor.
                    return (long)DefaultVendor_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Writes the vendor key under field key FDefaultVendor; the DefaultVendor
                    // object is not touched directly here.
                    SetValue(DefaultVendor_IdProperty, "FDefaultVendor", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:IsPR类型:System.Boolean
            ///属性描述:允许请购*/ 
            /// </summary>
            public bool IsPR
            {
                get
                {
                    // Boolean getters unbox the stored value; the stored value must already be a
                    // bool, whatever column type the registration declares.
                    return (bool)IsPRProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Each flag setter passes its own field key, here FIsPR, with the bool value.
                    SetValue(IsPRProperty, "FIsPR", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:IsQuota类型:System.Boolean
            ///属性描述:按定额*/ 
            /// </summary>
            public bool IsQuota
            {
                get
                {
                    // IsQuota is read on its own; no check against QuotaTypeProperty is made in
                    // this class.
                    return (bool)IsQuotaProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Setting IsQuota does not clear or set any quota type value here.
                    SetValue(IsQuotaProperty, "FIsQuota", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:IsSourceControl类型:System.Boolean
            ///属性描述:源头质量管控*/ 
            /// </summary>
            public bool IsSourceControl
            {
                get
                {
                    // Reads the source control flag as a boxed bool.
                    return (bool)IsSourceControlProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FIsSourceControl.
                    SetValue(IsSourceControlProperty, "FIsSourceControl", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:IsVendorQualification类型:System.Boolean
            ///属性描述:启用供应商资质*/ 
            /// </summary>
            public bool IsVendorQualification
            {
                get
                {
                    // Reads the vendor qualification flag; a null stored value throws on unboxing.
                    return (bool)IsVendorQualificationProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FIsVendorQualification.
                    SetValue(IsVendorQualificationProperty, "FIsVendorQualification", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:IsVmiBusiness类型:System.Boolean
            ///属性描述:允许启用VMI业务*/ 
            /// </summary>
            public bool IsVmiBusiness
            {
                get
                {
                    // Reads the VMI flag as a boxed bool.
                    return (bool)IsVmiBusinessProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FIsVmiBusiness.
                    SetValue(IsVmiBusinessProperty, "FIsVmiBusiness", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:MinSplitQty类型:System.Decimal
            ///属性描述:最小拆分量*/ 
            /// </summary>
            public decimal MinSplitQty
            {
                get
                {
                    // MinSplitQty is read as a decimal by unboxing, independently of
                    // BaseMinSplitQty.
                    return (decimal)MinSplitQtyProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // No lower bound or sign check is applied before the value is handed to
                    // SetValue.
                    SetValue(MinSplitQtyProperty, "FMinSplitQty", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurchaseGroupId类型:IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.V_BD_OPERATORGROUP
            ///属性描述:采购组*/ 
            /// </summary>
            public V_BD_OPERATORGROUP PurchaseGroupId
            {
                get
                {
                    // Converts through DynamicObject into V_BD_OPERATORGROUP, in the same way as
                    // the other read-only references.
                    return (V_BD_OPERATORGROUP)(DynamicObject)PurchaseGroupIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 【实体Key:PurchaseGroupId[Key]类型:System.Int64
            ///属性描述:采购组内码*/ 
            /// </summary>
            public long PurchaseGroupId_Id
            {
                get
                {
                    // The purchase group key, read by unboxing the stored long.
                    return (long)PurchaseGroupId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FPurchaseGroupId; the PurchaseGroupId object is
                    // changed only through this key.
                    SetValue(PurchaseGroupId_IdProperty, "FPurchaseGroupId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurchasePriceUnitId类型:IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT
            ///属性描述:采购计价单位*/ 
            /// </summary>
            public UNIT PurchasePriceUnitId
            {
                get
                {
                    // The pricing unit and the purchase unit both convert to UNIT but read
                    // different properties, so they can hold different units.
                    return (UNIT)(DynamicObject)PurchasePriceUnitIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 【实体Key:PurchasePriceUnitId[Key]类型:System.Int64
            ///属性描述:采购计价单位内码*/ 
            /// </summary>
            public long PurchasePriceUnitId_Id
            {
                get
                {
                    // Key of the pricing unit, which is separate from PurchaseUnitID_Id.
                    return (long)PurchasePriceUnitId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FPurchasePriceUnitId.
                    SetValue(PurchasePriceUnitId_IdProperty, "FPurchasePriceUnitId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurchaserId类型:IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.BD_BUYER
            ///属性描述:采购员*/ 
            /// </summary>
            public BD_BUYER PurchaserId
            {
                get
                {
                    // Converts the stored buyer entity to BD_BUYER; there is no setter, and the
                    // buyer is changed through PurchaserId_Id.
                    return (BD_BUYER)(DynamicObject)PurchaserIdProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 【实体Key:PurchaserId[Key]类型:System.Int64
            ///属性描述:采购员内码*/ 
            /// </summary>
            public long PurchaserId_Id
            {
                get
                {
                    // The buyer key, read by unboxing.
                    return (long)PurchaserId_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FPurchaserId.
                    SetValue(PurchaserId_IdProperty, "FPurchaserId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurchaseUnitID类型:IxbeNo.MFG.Common.BusinessEntity.BD.MaterialView.UNIT
            ///属性描述:采购单位*/ 
            /// </summary>
            public UNIT PurchaseUnitID
            {
                get
                {
                    // Reads the purchase unit reference; the property name ends in ID in capitals.
                    return (UNIT)(DynamicObject)PurchaseUnitIDProperty.GetValue(this.DataEntity);
                }
            }

            /// <summary>
            /// 【实体Key:PurchaseUnitID[Key]类型:System.Int64
            ///属性描述:采购单位内码*/ 
            /// </summary>
            public long PurchaseUnitID_Id
            {
                get
                {
                    // The purchase unit key, read by unboxing.
                    return (long)PurchaseUnitID_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // The field key passed here is FPurchaseUnitId, ending in a lowercase d, while
                    // the property name ends in ID; code that matches on field keys must use this
                    // exact spelling.
                    SetValue(PurchaseUnitID_IdProperty, "FPurchaseUnitId", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurPriceURNom类型:System.Decimal
            ///属性描述:采购计价分母*/ 
            /// </summary>
            public decimal PurPriceURNom
            {
                get
                {
                    // PurPriceURNom and PurPriceURNum are stored separately; this class never
                    // divides one by the other, so a zero here is not rejected.
                    return (decimal)PurPriceURNomProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Setting this value does not adjust PurPriceURNum or any unit.
                    SetValue(PurPriceURNomProperty, "FPurPriceURNom", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurPriceURNum类型:System.Decimal
            ///属性描述:采购计价分子*/ 
            /// </summary>
            public decimal PurPriceURNum
            {
                get
                {
                    // Reads the pricing numerator by unboxing a decimal.
                    return (decimal)PurPriceURNumProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FPurPriceURNum, independently of PurPriceURNom.
                    SetValue(PurPriceURNumProperty, "FPurPriceURNum", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurURNom类型:System.Decimal
            ///属性描述:采购分母*/ 
            /// </summary>
            public decimal PurURNom
            {
                get
                {
                    // PurURNom and PurURNum form a second pair, separate from the pricing pair;
                    // neither pair is checked against the other.
                    return (decimal)PurURNomProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // No zero check is made before the value is handed to SetValue.
                    SetValue(PurURNomProperty, "FPurURNom", this.DataEntity, value);
                }
            }

            /// <summary>
            /// 【实体Key:PurURNum类型:System.Decimal
            ///属性描述:采购分子*/ 
            /// </summary>
            public decimal PurURNum
            {
                get
                {
                    // Reads the purchase numerator by unboxing a decimal.
                    return (decimal)PurURNumProperty.GetValue(this.DataEntity);
                }
                set
                {
                    // Written under field key FPurURNum; changing it leaves PurURNom as it was.
                    SetValue(PurURNumProperty, "FPurURNum", this.DataEntity, value);
                }
            }
        }
    }
}
