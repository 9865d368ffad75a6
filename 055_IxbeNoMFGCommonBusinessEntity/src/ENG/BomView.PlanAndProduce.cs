/*
 * Maps the planning and production parts of a bill of materials record onto typed C# views over
 * Kingdee dynamic objects. The static constructor of each nested class registers named properties
 * on that class's dynamic object type, gives most of them a database column alias, and keeps the
 * returned DynamicProperty handles in static fields. An instance wraps a DynamicObject, and its
 * read-only properties fetch values from this.DataEntity through those handles, then cast them to
 * the CLR type used at registration. Each reference field is registered twice: once as a complex
 * property the ORM leaves out of the database, and once as a long _Id property bound to the key
 * column.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG 
{
	/// <summary>
	/// 物料清单View模型
	/// </summary>
	public partial class BomView : NameNumberMasterIdView
   {
        public partial class MaterialPlan : IdView
        {
             /// <summary>
             /// Runs once, before MaterialPlan is first used, and registers each planning field on
             /// MaterialPlanType. Every call here passes a null default value and false as the
             /// fourth argument. The name string has to match the name used when reading the value,
             /// and the Alias has to match the column, or the mapping no longer lines up.
             /// </summary>
             static MaterialPlan()
            {
                // The time fields come in pairs: a long amount and a string ...Type field, each on
                // its own column. The pairs are CheckLeadTime, FixLeadTime, OrderIntervalTime,
                // PlanOffsetTime and VarLeadTime.
                CheckLeadTimeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "CheckLeadTime", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FCHECKLEADTIME"});
                CheckLeadTimeTypeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "CheckLeadTimeType", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FCHECKLEADTIMETYPE"});
                // Quantity-like fields (EOQ, IncreaseQty, MaxPOQty, MinPOQty and
                // VarLeadTimeLotSize) are registered as decimal. Any getter reading them must
                // therefore unbox to decimal, not to double.
                EOQProperty = MaterialPlanType.RegisterSimpleProperty(
                    "EOQ", 
                    typeof(decimal),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FEOQ"});
                FixLeadTimeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "FixLeadTime", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FFIXLEADTIME"});
                FixLeadTimeTypeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "FixLeadTimeType", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FFIXLEADTIMETYPE"});
                IncreaseQtyProperty = MaterialPlanType.RegisterSimpleProperty(
                    "IncreaseQty", 
                    typeof(decimal),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FINCREASEQTY"});
                MaxPOQtyProperty = MaterialPlanType.RegisterSimpleProperty(
                    "MaxPOQty", 
                    typeof(decimal),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FMAXPOQTY"});
                // MfgPolicyId is typed by PLN_MANUFACTUREPOLICYType and carries DbIgnoreAttribute,
                // so the ORM maps it to no column of its own. The stored key sits in
                // MfgPolicyId_Id, which is bound to FMFGPOLICYID.
                MfgPolicyIdProperty = MaterialPlanType.RegisterComplexProperty(
                    "MfgPolicyId", 
                    PLN_MANUFACTUREPOLICYType,
                     false,
                     new DbIgnoreAttribute());
                // The long key that backs MfgPolicyId. Keep these two registrations in step,
                // because only this one has a column.
                MfgPolicyId_IdProperty = MaterialPlanType.RegisterSimpleProperty(
                    "MfgPolicyId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FMFGPOLICYID"});
                MinPOQtyProperty = MaterialPlanType.RegisterSimpleProperty(
                    "MinPOQty", 
                    typeof(decimal),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FMINPOQTY"});
                OrderIntervalTimeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "OrderIntervalTime", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FORDERINTERVALTIME"});
                OrderIntervalTimeTypeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "OrderIntervalTimeType", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FORDERINTERVALTIMETYPE"});
                OrderPolicyProperty = MaterialPlanType.RegisterSimpleProperty(
                    "OrderPolicy", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FORDERPOLICY"});
                PlanningStrategyProperty = MaterialPlanType.RegisterSimpleProperty(
                    "PlanningStrategy", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FPLANNINGSTRATEGY"});
                PlanOffsetTimeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "PlanOffsetTime", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FPLANOFFSETTIME"});
                PlanOffsetTimeTypeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "PlanOffsetTimeType", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FPLANOFFSETTIMETYPE"});
                // Same two-part pattern as MfgPolicyId: a DbIgnore complex property typed by
                // PLN_SUPPLYMANAGERType, backed by the long SupplySourceId_Id on FSUPPLYSOURCEID.
                SupplySourceIdProperty = MaterialPlanType.RegisterComplexProperty(
                    "SupplySourceId", 
                    PLN_SUPPLYMANAGERType,
                     false,
                     new DbIgnoreAttribute());
                SupplySourceId_IdProperty = MaterialPlanType.RegisterSimpleProperty(
                    "SupplySourceId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FSUPPLYSOURCEID"});
                VarLeadTimeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "VarLeadTime", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FVARLEADTIME"});
                VarLeadTimeLotSizeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "VarLeadTimeLotSize", 
                    typeof(decimal),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FVARLEADTIMELOTSIZE"});
                VarLeadTimeTypeProperty = MaterialPlanType.RegisterSimpleProperty(
                    "VarLeadTimeType", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FVARLEADTIMETYPE"});
            }
        }
        /// <summary>
        /// Read-only typed view over the production settings of a material entry. Every handle,
        /// getter and conversion it uses is declared within this class.
        /// </summary>
        public class MaterialProduce : IdView
        {
             /// <summary>
             /// Fills all 19 static handles declared at the end of the class. Because they are
             /// static readonly, only this constructor can assign them. It runs before any getter
             /// or the implicit conversion first touches the class, so the getters never see an
             /// unassigned handle.
             /// </summary>
             static MaterialProduce()
            {
                // BKFLTime, IssueType and OverControlMode are plain strings stored under their own
                // columns. Their getters return whatever string is stored, including null.
                BKFLTimeProperty = MaterialProduceType.RegisterSimpleProperty(
                    "BKFLTime", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FBKFLTIME"});
                // BOMUnitId and ProduceUnitId are both typed by BD_UNITType, yet they are separate
                // references with separate keys (FBOMUNITID and FPRODUCEUNITID). Swapping their
                // handles would silently swap the two units.
                BOMUnitIdProperty = MaterialProduceType.RegisterComplexProperty(
                    "BOMUnitId", 
                    BD_UNITType,
                     false,
                     new DbIgnoreAttribute());
                BOMUnitId_IdProperty = MaterialProduceType.RegisterSimpleProperty(
                    "BOMUnitId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FBOMUNITID"});
                // The property type is bool, while DbType marks the column as a fixed-length
                // string. Conversion between the two is left to the ORM mapping, and the getter
                // only unboxes the result. IsKitting, IsMainPrd, ISMinIssueQty and IsProductLine
                // follow the same rule.
                IsCobyProperty = MaterialProduceType.RegisterSimpleProperty(
                    "IsCoby", 
                    typeof(bool),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FISCOBY",DbType = System.Data.DbType.StringFixedLength});
                IsKittingProperty = MaterialProduceType.RegisterSimpleProperty(
                    "IsKitting", 
                    typeof(bool),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FISKITTING",DbType = System.Data.DbType.StringFixedLength});
                IsMainPrdProperty = MaterialProduceType.RegisterSimpleProperty(
                    "IsMainPrd", 
                    typeof(bool),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FISMAINPRD",DbType = System.Data.DbType.StringFixedLength});
                ISMinIssueQtyProperty = MaterialProduceType.RegisterSimpleProperty(
                    "ISMinIssueQty", 
                    typeof(bool),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FISMINISSUEQTY",DbType = System.Data.DbType.StringFixedLength});
                IsProductLineProperty = MaterialProduceType.RegisterSimpleProperty(
                    "IsProductLine", 
                    typeof(bool),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FISPRODUCTLINE",DbType = System.Data.DbType.StringFixedLength});
                IssueTypeProperty = MaterialProduceType.RegisterSimpleProperty(
                    "IssueType", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FISSUETYPE"});
                MinIssueQtyProperty = MaterialProduceType.RegisterSimpleProperty(
                    "MinIssueQty", 
                    typeof(decimal),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FMINISSUEQTY"});
                OverControlModeProperty = MaterialProduceType.RegisterSimpleProperty(
                    "OverControlMode", 
                    typeof(string),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FOVERCONTROLMODE"});
                // PickBinId uses BD_FLEXVALUESDETAILType, PickStockId uses BD_STOCKType and
                // WorkShopId uses BD_DepartmentType. Each is paired with a long _Id property that
                // holds the column.
                PickBinIdProperty = MaterialProduceType.RegisterComplexProperty(
                    "PickBinId", 
                    BD_FLEXVALUESDETAILType,
                     false,
                     new DbIgnoreAttribute());
                PickBinId_IdProperty = MaterialProduceType.RegisterSimpleProperty(
                    "PickBinId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FPICKBINID"});
                PickStockIdProperty = MaterialProduceType.RegisterComplexProperty(
                    "PickStockId", 
                    BD_STOCKType,
                     false,
                     new DbIgnoreAttribute());
                PickStockId_IdProperty = MaterialProduceType.RegisterSimpleProperty(
                    "PickStockId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FPICKSTOCKID"});
                ProduceUnitIdProperty = MaterialProduceType.RegisterComplexProperty(
                    "ProduceUnitId", 
                    BD_UNITType,
                     false,
                     new DbIgnoreAttribute());
                ProduceUnitId_IdProperty = MaterialProduceType.RegisterSimpleProperty(
                    "ProduceUnitId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FPRODUCEUNITID"});
                WorkShopIdProperty = MaterialProduceType.RegisterComplexProperty(
                    "WorkShopId", 
                    BD_DepartmentType,
                     false,
                     new DbIgnoreAttribute());
                WorkShopId_IdProperty = MaterialProduceType.RegisterSimpleProperty(
                    "WorkShopId_Id", 
                    typeof(long),
                    null,
                     false,
                     new SimplePropertyAttribute{Alias = "FWORKSHOPID"});
            }
            /// <summary>
            /// Does no work beyond the base constructor. The getters read all state through
            /// this.DataEntity on demand, so the view keeps no copies of field values and always
            /// reflects the current object.
            /// </summary>
            public MaterialProduce(DynamicObject obj) : base(obj) {
            }
             /// <summary>
             /// Lets a DynamicObject be used wherever a MaterialProduce is expected. A null input
             /// yields null rather than a view over nothing, so assigning (DynamicObject)null gives
             /// a null MaterialProduce. A non-null input creates a new wrapper on each conversion,
             /// so two conversions of the same object are different instances.
             /// </summary>
             public static implicit operator MaterialProduce(DynamicObject obj) {
                return obj==null ? null : new MaterialProduce(obj);
            }
            /// <summary>
            /// None of the properties has a setter, so changes have to be made on the underlying
            /// DynamicObject rather than through this view.
            /// </summary>
            public string BKFLTime
            {
                // A reference cast from object: a stored null comes back as null, and any
                // non-string value throws InvalidCastException.
                get { return (string)BKFLTimeProperty.GetValue(this.DataEntity);}
            }
            public BD_UNIT BOMUnitId
            {
                // The inner cast to DynamicObject is needed because C# applies no user-defined
                // conversion from object. The outer cast then uses BD_UNIT's conversion from
                // DynamicObject, and that conversion decides what a null reference becomes.
                get { return (BD_UNIT)(DynamicObject)BOMUnitIdProperty.GetValue(this.DataEntity);}
            }
            public long BOMUnitId_Id
            {
                // Unboxing to long requires the stored value to be a boxed long. A stored null
                // throws NullReferenceException, and a boxed int throws InvalidCastException. The
                // same holds for every long, bool and decimal getter below.
                get { return (long)BOMUnitId_IdProperty.GetValue(this.DataEntity);}
            }
            public bool IsCoby
            {
                get { return (bool)IsCobyProperty.GetValue(this.DataEntity);}
            }
            public bool IsKitting
            {
                get { return (bool)IsKittingProperty.GetValue(this.DataEntity);}
            }
            public bool IsMainPrd
            {
                get { return (bool)IsMainPrdProperty.GetValue(this.DataEntity);}
            }
            public bool ISMinIssueQty
            {
                get { return (bool)ISMinIssueQtyProperty.GetValue(this.DataEntity);}
            }
            public bool IsProductLine
            {
                get { return (bool)IsProductLineProperty.GetValue(this.DataEntity);}
            }
            public string IssueType
            {
                get { return (string)IssueTypeProperty.GetValue(this.DataEntity);}
            }
            public decimal MinIssueQty
            {
                // Unboxes to decimal, matching the decimal type given when MinIssueQty was
                // registered. A value stored as double would make this cast throw.
                get { return (decimal)MinIssueQtyProperty.GetValue(this.DataEntity);}
            }
            public string OverControlMode
            {
                get { return (string)OverControlModeProperty.GetValue(this.DataEntity);}
            }
            public BD_FLEXVALUESDETAIL PickBinId
            {
                // Same two-step cast as BOMUnitId, here going through BD_FLEXVALUESDETAIL's
                // conversion from DynamicObject. PickBinId_Id below reads only the key, not the
                // referenced object.
                get { return (BD_FLEXVALUESDETAIL)(DynamicObject)PickBinIdProperty.GetValue(this.DataEntity);}
            }
            public long PickBinId_Id
            {
                get { return (long)PickBinId_IdProperty.GetValue(this.DataEntity);}
            }
            public BD_STOCK PickStockId
            {
                get { return (BD_STOCK)(DynamicObject)PickStockIdProperty.GetValue(this.DataEntity);}
            }
            public long PickStockId_Id
            {
                get { return (long)PickStockId_IdProperty.GetValue(this.DataEntity);}
            }
            public BD_UNIT ProduceUnitId
            {
                get { return (BD_UNIT)(DynamicObject)ProduceUnitIdProperty.GetValue(this.DataEntity);}
            }
            public long ProduceUnitId_Id
            {
                get { return (long)ProduceUnitId_IdProperty.GetValue(this.DataEntity);}
            }
            public BD_Department WorkShopId
            {
                get { return (BD_Department)(DynamicObject)WorkShopIdProperty.GetValue(this.DataEntity);}
            }
            public long WorkShopId_Id
            {
                get { return (long)WorkShopId_IdProperty.GetValue(this.DataEntity);}
            }
            /// <summary>
            /// Handles assigned once by the static constructor and shared by every instance. Each
            /// getter reads DataEntity through its matching handle, so pairing a getter with the
            /// wrong handle returns another field's value or fails its cast.
            /// </summary>
            public static readonly DynamicProperty BKFLTimeProperty;
            public static readonly DynamicProperty BOMUnitIdProperty;
            public static readonly DynamicProperty BOMUnitId_IdProperty;
            public static readonly DynamicProperty IsCobyProperty;
            public static readonly DynamicProperty IsKittingProperty;
            public static readonly DynamicProperty IsMainPrdProperty;
            public static readonly DynamicProperty ISMinIssueQtyProperty;
            public static readonly DynamicProperty IsProductLineProperty;
            public static readonly DynamicProperty IssueTypeProperty;
            public static readonly DynamicProperty MinIssueQtyProperty;
            public static readonly DynamicProperty OverControlModeProperty;
            /// <summary>
            /// Complex handle registered with DbIgnoreAttribute. The key handle after it is the one
            /// bound to FPICKBINID.
            /// </summary>
            public static readonly DynamicProperty PickBinIdProperty;
            public static readonly DynamicProperty PickBinId_IdProperty;
            public static readonly DynamicProperty PickStockIdProperty;
            public static readonly DynamicProperty PickStockId_IdProperty;
            public static readonly DynamicProperty ProduceUnitIdProperty;
            public static readonly DynamicProperty ProduceUnitId_IdProperty;
            /// <summary>
            /// Complex handle for the workshop reference, typed by BD_DepartmentType and ignored
            /// for the database. WorkShopId_IdProperty, the next handle, is bound to FWORKSHOPID
            /// and backs the long WorkShopId_Id getter.
            /// </summary>
            public static readonly DynamicProperty WorkShopIdProperty;
            public static readonly DynamicProperty WorkShopId_IdProperty;
        }
    }
}
